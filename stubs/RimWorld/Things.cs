// Part of the stand-in for the game: things, their defs, maps and cells, as plain data.
using System.Collections.Generic;
using System.Linq;
using System;
using RimWorld;
using Verse.AI;

namespace Verse;

public struct IntVec3 : IEquatable<IntVec3>
{
    public int x, y, z;
    public IntVec3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
    public static IntVec3 Invalid => new IntVec3(-1000, -1000, -1000);
    public bool Equals(IntVec3 o) => x == o.x && y == o.y && z == o.z;
    public override bool Equals(object o) => o is IntVec3 v && Equals(v);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => $"({x}, {y}, {z})";
}

public static class GridsUtility
{
    public static List<Thing> GetThingList(this IntVec3 c, Map map) =>
        map.thingGrid.TryGetValue(c, out var list) ? list : new List<Thing>();
}

public partial class ThingDef : BuildableDef
{
    public Type thingClass = typeof(Thing);
    public ThingCategory category;
    public RaceProperties race;
    public PlantProperties plant;
    public IngestibleProperties ingestible;
    public BuildingProperties building;
    public List<RecipeDef> recipes = new List<RecipeDef>();
    public bool rangedWeapon;
    public float baseMarketValue;
    public int costStuffCount;
    public static ThingDef Named(string defName) => DefDatabase<ThingDef>.GetNamed(defName);
    public bool IsWeapon => category == ThingCategory.Weapon;
    public bool IsRangedWeapon => IsWeapon && rangedWeapon;
}

public enum ThingCategory { None, Pawn, Item, Building, Plant, Weapon }

public class BuildableDef : Def
{
    public List<ThingDefCountClass> costList = new List<ThingDefCountClass>();
}

public class ThingDefCountClass
{
    public ThingDef thingDef;
    public int count;
    public ThingDefCountClass() { }
    public ThingDefCountClass(ThingDef thingDef, int count) { this.thingDef = thingDef; this.count = count; }
}

public class BuildingProperties
{
    public bool trapDestroyOnSpring = true;
}

public partial class Thing
{
    private static int nextID = 1;
    public ThingDef def;
    public int thingIDNumber = nextID++;
    public int stackCount = 1;
    public Map mapIndexOrState;
    public ThingOwner holdingOwner;
    private IntVec3 position = IntVec3.Invalid;
    private Faction factionInt;

    public IntVec3 Position { get => position; set => position = value; }
    public Map Map => mapIndexOrState;
    public bool Spawned => mapIndexOrState != null;
    public Thing ParentHolder => holdingOwner?.owner;
    public IntVec3 PositionHeld => Spawned ? position : ParentHolder?.PositionHeld ?? IntVec3.Invalid;
    public Map MapHeld => Spawned ? Map : ParentHolder?.MapHeld;
    public bool SpawnedOrAnyParentSpawned => MapHeld != null;
    public Faction Faction => factionInt;
    public bool Destroyed { get; private set; }
    public virtual string LabelShort => def?.label ?? def?.defName;
    public virtual string Label => stackCount > 1 ? $"{LabelShort} x{stackCount}" : LabelShort;
    public string GetUniqueLoadID() => "Thing_" + def?.defName + thingIDNumber;
    public override string ToString() => GetUniqueLoadID();

    public virtual void SetFaction(Faction newFaction, Pawn recruiter = null) => factionInt = newFaction;

    public virtual void SpawnSetup(Map map, bool respawningAfterLoad)
    {
        mapIndexOrState = map;
        map.listerThings.Add(this);
        if (!map.thingGrid.TryGetValue(position, out var list)) map.thingGrid[position] = list = new List<Thing>();
        list.Add(this);
    }

    public virtual void DeSpawn()
    {
        Map.listerThings.Remove(this);
        Map.thingGrid[position].Remove(this);
        mapIndexOrState = null;
    }

    public virtual void Destroy()
    {
        if (Spawned) DeSpawn();
        holdingOwner?.Remove(this);
        Destroyed = true;
    }
}

public class ThingWithComps : Thing { }

public class ThingOwner : List<Thing>
{
    public Thing owner;
    public ThingOwner(Thing owner) { this.owner = owner; }
    /// <summary>
    /// Always succeeds and never merges stacks, whereas the game's owner can refuse an item or
    /// absorb it into an existing stack.
    /// </summary>
    public bool TryAdd(Thing t)
    {
        if (t.Spawned) t.DeSpawn();
        t.holdingOwner = this;
        Add(t);
        return true;
    }
    /// <summary>
    /// Both flags are ignored and each item is added through TryAdd.
    /// </summary>
    public void TryAddRangeOrTransfer(IEnumerable<Thing> things, bool canMergeWithExistingStacks = true, bool destroyLeftover = false)
    {
        foreach (var t in things.ToList()) TryAdd(t);
    }
    /// <summary>
    /// The item spawns on cell itself, whereas the game places a dropped item near the cell.
    /// </summary>
    public bool TryDrop(Thing t, IntVec3 cell, Map map)
    {
        if (!Remove(t)) return false;
        t.holdingOwner = null;
        GenSpawn.Spawn(t, cell, map);
        return true;
    }
    public void TryDropAll(IntVec3 cell, Map map)
    {
        foreach (var t in this.ToList()) TryDrop(t, cell, map);
    }
}

public class ThingOwner<T> : ThingOwner where T : Thing
{
    public ThingOwner(Thing owner) : base(owner) { }
}

public static class ThingMaker
{
    /// <summary>
    /// The stuff argument is ignored and no setup runs after creation, unlike the game, which gives
    /// stuff-made things their stuff.
    /// </summary>
    public static Thing MakeThing(ThingDef def, ThingDef stuff = null)
    {
        var thing = (Thing)Activator.CreateInstance(def.thingClass);
        thing.def = def;
        return thing;
    }
}

public static class GenSpawn
{
    public static Thing Spawn(Thing thing, IntVec3 loc, Map map)
    {
        thing.holdingOwner?.Remove(thing);
        thing.holdingOwner = null;
        thing.Position = loc;
        thing.SpawnSetup(map, false);
        return thing;
    }
    public static Thing Spawn(ThingDef def, IntVec3 loc, Map map) => Spawn(ThingMaker.MakeThing(def), loc, map);
}

public partial class Map : IIncidentTarget
{
    /// <summary>
    /// Every map is 50 by 50 cells here, whereas the game sets the size when the map is generated.
    /// </summary>
    public IntVec3 Size = new IntVec3(50, 1, 50);
    public readonly List<Thing> listerThings = new List<Thing>();
    public readonly Dictionary<IntVec3, List<Thing>> thingGrid = new Dictionary<IntVec3, List<Thing>>();
    public MapPawns mapPawns;
    public DesignationManager designationManager = new DesignationManager();
    public ReservationManager reservationManager = new ReservationManager();
    public ResourceCounter resourceCounter;
    public MapTemperature mapTemperature = new MapTemperature();
    public GameConditionManager gameConditionManager = new GameConditionManager();
    public Map()
    {
        mapPawns = new MapPawns(this);
        resourceCounter = new ResourceCounter(this);
    }
}

public class MapPawns
{
    private readonly Map map;
    public MapPawns(Map map) { this.map = map; }
    public IEnumerable<Pawn> AllPawnsSpawned => map.listerThings.OfType<Pawn>();
    public List<Pawn> FreeColonists => AllPawnsSpawned.Where(p => p.IsColonist).ToList();
    public List<Pawn> PawnsInFaction(Faction f) => AllPawnsSpawned.Where(p => p.Faction == f).ToList();
}

public class MapTemperature
{
    /// <summary>
    /// Fixed at 21, whereas the game works out outdoor temperature as time passes.
    /// </summary>
    public float OutdoorTemp = 21f;
}
