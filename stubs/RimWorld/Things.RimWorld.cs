// Part of the stand-in for the game: things, their defs, maps and cells, as plain data.
using System.Collections.Generic;
using System.Linq;
using System;
using Verse;

namespace RimWorld;

public class PlantProperties
{
    public float harvestWork;
}

[Flags]
public enum FoodTypeFlags { None = 0, Meal = 1, Tree = 2, Plant = 4 }

public class IngestibleProperties
{
    public FoodTypeFlags foodType;
}

public class ResourceCounter
{
    private readonly Map map;
    public ResourceCounter(Map map) { this.map = map; }
    /// <summary>
    /// Counts every stack of the def on the map, not only stored ones as the game does.
    /// </summary>
    public int GetCount(ThingDef rDef) => map.listerThings.Where(t => t.def == rDef).Sum(t => t.stackCount);
}

public class GameConditionManager
{
    public List<GameConditionDef> active = new List<GameConditionDef>();
    public bool ConditionIsActive(GameConditionDef def) => active.Contains(def);
}

public class GameConditionDef : Def { }

public class Building : ThingWithComps { }
public class Building_Door : Building { }
public class Building_Bed : Building { }
