// Part of the stand-in for the game: incidents, entry cells, books and temperatures.
using System.Linq;
using System;
using Verse;

namespace RimWorld;

public interface IIncidentTarget { }

public class IncidentParms
{
    public IIncidentTarget target;
}

public class IncidentDef : Def
{
    public Type workerClass;
    public float baseChance = 1f;
    private IncidentWorker worker;
    public IncidentWorker Worker
    {
        get
        {
            if (worker == null)
            {
                worker = (IncidentWorker)Activator.CreateInstance(workerClass);
                worker.def = this;
            }
            return worker;
        }
    }
}

public class IncidentWorker
{
    public IncidentDef def;
    public virtual float BaseChanceThisGame => def.baseChance;
    protected virtual bool CanFireNowSub(IncidentParms parms) => true;
    protected virtual bool TryExecuteWorker(IncidentParms parms) => false;
    public bool CanFireNow(IncidentParms parms) => CanFireNowSub(parms);
    public bool TryExecute(IncidentParms parms) => TryExecuteWorker(parms);
}

public static partial class RCellFinder
{
    // An edge cell of the map that nothing stands on.
    public static bool TryFindRandomPawnEntryCell(out IntVec3 result, Map map, float roadChance, bool allowFogged = false, Predicate<IntVec3> extraValidator = null)
    {
        var cells = Enumerable.Range(0, map.Size.z).Select(z => new IntVec3(0, 0, z))
            .Where(c => c.GetThingList(map).Count == 0 && (extraValidator == null || extraValidator(c))).ToList();
        result = cells.Count > 0 ? cells.RandomElement() : IntVec3.Invalid;
        return cells.Count > 0;
    }
}

public enum ArtGenerationContext { Outsider }

public static class BookUtility
{
    public static Thing MakeBook(ArtGenerationContext context) => ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed("TextBook"));
}

public static class GenTemperature
{
    public static FloatRange SafeTemperatureRange(this Pawn pawn) => new FloatRange(-10f, 40f);
}

public static class WildManUtility
{
    public static bool IsWildMan(this Pawn p) => p.kindDef?.defName == "WildMan";
}

public static class RestUtility
{
    public static bool InBed(this Pawn p) => CurrentBed(p) != null;
    public static Building_Bed CurrentBed(this Pawn p) => p.Spawned ? p.Position.GetThingList(p.Map).OfType<Building_Bed>().FirstOrDefault() : null;
}
