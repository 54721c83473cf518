// Part of the stand-in for the game: the methods SelfMod's transpilers rewrite (S3, S4, S7, S8, S9, S18).
using System.Linq;
using System.Runtime.CompilerServices;
using System;
using Verse.AI;
using Verse;

namespace RimWorld;

public partial class Bill
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool PawnAllowedToStartAnew(Pawn p)
    {
        bool allowed = true;
        if (recipe.workSkill != null)
        {
            int level = p.skills.GetSkill(recipe.workSkill).Level;
            allowed = level >= allowedSkillRange.min && level <= allowedSkillRange.max;
        }
        return allowed;
    }
}

public static class FoodUtility
{
    // Filler members: the game's closure names number BestFoodSourceOnMap fifteenth in this class.
    private static int filler0, filler1, filler2, filler3, filler4, filler5, filler6, filler7, filler8, filler9, filler10, filler11, filler12, filler13;

    // A food source that is a building (a dispenser) needs a tool user to work it.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Thing BestFoodSourceOnMap(Pawn getter, Pawn eater)
    {
        bool toolUser = getter.RaceProps.ToolUser;
        return getter.Map.listerThings.FirstOrDefault(t => t.def.ingestible != null && (toolUser || !(t is Building)) && getter.CanReserve(t));
    }
}

public static class GenConstruct
{
    // A plant blocks when cutting it is at least as much work as cutting a bush.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool BlocksConstruction(Thing constructible, Thing t)
    {
        if (t.def.plant != null && t.def.plant.harvestWork >= ThingDef.Named("Plant_Bush").plant.harvestWork) return true;
        return t != constructible && t.def.category == ThingCategory.Building;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CanConstruct(Thing t, Pawn p, WorkTypeDef workType, bool forced = false)
    {
        if (!p.workSettings.WorkIsActive(workType)) return false;
        return p.CanReserve(t);
    }
}

public static class WorkGiver_InteractAnimal
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Job TakeFoodForAnimalInteractJob(Pawn pawn, Pawn tamee)
    {
        var food = FoodUtility.BestFoodSourceOnMap(pawn, tamee);
        if (food == null) return null;
        var job = JobMaker.MakeJob(JobDefOf.TakeInventory, food);
        job.count = Math.Min(food.stackCount, 5);
        return job;
    }
}
