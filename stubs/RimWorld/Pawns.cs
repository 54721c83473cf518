// Part of the stand-in for the game: pawns, their races and the trackers the mods read.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RimWorld;
using Verse.AI;

namespace Verse;

public enum Intelligence { Animal, ToolUser, Humanlike }

public class RaceProperties
{
    public Intelligence intelligence;
    public bool roamer, mechanoid;
    public List<WorkTypeDef> mechEnabledWorkTypes = new List<WorkTypeDef>();
    public bool Humanlike => intelligence >= Intelligence.Humanlike;
    public bool ToolUser => intelligence >= Intelligence.ToolUser;
    public bool Animal => intelligence == Intelligence.Animal && !mechanoid;
    public bool Roamer => roamer;
    public bool IsMechanoid => mechanoid;
}

public class PawnKindDef : Def
{
    public ThingDef race;
}

public class Name
{
    public string first;
    public Name(string first) { this.first = first; }
    public string ToStringShort => first;
    public override string ToString() => first;
}

public partial class Pawn : ThingWithComps
{
    public PawnKindDef kindDef;
    public Name Name;
    public Pawn_StoryTracker story;
    public Pawn_SkillTracker skills;
    public Pawn_WorkSettings workSettings;
    public Pawn_NeedsTracker needs;
    public Pawn_MindState mindState;
    public Pawn_GuestTracker guest;
    public Pawn_InventoryTracker inventory;
    public Pawn_EquipmentTracker equipment;
    public Pawn_RecordsTracker records;
    public Pawn_TrainingTracker training;
    public Pawn_AbilityTracker abilities;
    public Pawn_HealthTracker health;
    public Pawn_PathFollower pather;
    public Pawn_JobTracker jobs;
    public Pawn_IdeoTracker ideo;
    public Pawn overseer;

    public RaceProperties RaceProps => def.race;
    public Ideo Ideo => ideo?.Ideo;
    public bool IsPrisoner => guest != null && guest.IsPrisoner;
    public bool IsColonist => Faction != null && Faction.IsPlayer && RaceProps.Humanlike && !IsPrisoner;
    public bool IsColonistPlayerControlled => Spawned && IsColonist;
    public bool IsPrisonerOfColony => IsPrisoner && guest.HostFaction == Faction.OfPlayer;
    public bool IsColonyMech => RaceProps.IsMechanoid && Faction == Faction.OfPlayer;
    public bool AnimalOrWildMan() => RaceProps.Animal || (kindDef?.defName == "WildMan");
    public override string LabelShort => Name?.ToStringShort ?? base.LabelShort;
}

public static class PawnGenerator
{
    public static Pawn GeneratePawn(PawnKindDef kindDef, Faction faction = null)
    {
        var pawn = (Pawn)ThingMaker.MakeThing(kindDef.race);
        pawn.kindDef = kindDef;
        // Names are the kind's label followed by the thing ID, so label colonist and ID 7 give
        // colonist7, whereas the game generates a name.
        pawn.Name = new Name(kindDef.label + pawn.thingIDNumber);
        pawn.SetFaction(faction);
        if (pawn.RaceProps.Humanlike)
        {
            pawn.story = new Pawn_StoryTracker();
            pawn.skills = new Pawn_SkillTracker();
            pawn.workSettings = new Pawn_WorkSettings();
            pawn.needs = new Pawn_NeedsTracker(pawn);
            pawn.guest = new Pawn_GuestTracker(pawn);
            pawn.abilities = new Pawn_AbilityTracker();
            pawn.ideo = new Pawn_IdeoTracker();
        }
        pawn.training = pawn.RaceProps.Animal ? new Pawn_TrainingTracker() : null;
        pawn.mindState = new Pawn_MindState(pawn);
        pawn.inventory = new Pawn_InventoryTracker(pawn);
        pawn.equipment = new Pawn_EquipmentTracker();
        pawn.records = new Pawn_RecordsTracker();
        pawn.health = new Pawn_HealthTracker();
        pawn.pather = new Pawn_PathFollower(pawn);
        pawn.jobs = new Pawn_JobTracker(pawn);
        return pawn;
    }
}

public class Pawn_InventoryTracker
{
    public Pawn pawn;
    public ThingOwner<Thing> innerContainer;
    public Pawn_InventoryTracker(Pawn pawn) { this.pawn = pawn; innerContainer = new ThingOwner<Thing>(pawn); }
    public Thing FirstUnloadableThing => innerContainer.FirstOrDefault();

    /// <summary>
    /// The forbid and unforbid flags are ignored and every item spawns on pos itself, whereas the
    /// game places each item near the cell and can forbid it.
    /// </summary>
    public void DropAllNearPawn(IntVec3 pos, bool forbid = false, bool unforbid = false)
    {
        innerContainer.TryDropAll(pos, pawn.MapHeld);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<Gizmo> GetGizmos()
    {
        yield break;
    }
}

public class Pawn_EquipmentTracker
{
    public ThingWithComps Primary;
    public void AddEquipment(ThingWithComps eq)
    {
        eq.holdingOwner?.Remove(eq);
        if (eq.Spawned) eq.DeSpawn();
        Primary = eq;
    }
}

public class Pawn_HealthTracker
{
    public PawnCapacitiesHandler capacities = new PawnCapacitiesHandler();
}

public class PawnCapacitiesHandler
{
    public List<PawnCapacityDef> lost = new List<PawnCapacityDef>();
    /// <summary>
    /// A capacity counts as present unless it is listed in lost, whereas the game works out
    /// capacities from the pawn's health.
    /// </summary>
    public bool CapableOf(PawnCapacityDef capacity) => !lost.Contains(capacity);
}

public class PawnCapacityDef : Def { }
public class WorkTypeDef : Def { }
public class SoundDef : Def { }

public class HediffDef : Def
{
    public bool makesImmune;
    public List<HediffCompProperties> comps = new List<HediffCompProperties>();
}

public class HediffCompProperties
{
    public System.Type compClass;
}

public class HediffComp { }

public class Hediff
{
    public HediffDef def;
}

public class HediffSet
{
    public List<Hediff> hediffs = new List<Hediff>();
    public List<HediffDef> immunities = new List<HediffDef>();
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasImmunizableNotImmuneHediff() => hediffs.Any(h => h.def.makesImmune && !immunities.Contains(h.def));
}
