// Part of the stand-in for the game: the methods SelfMod's transpilers rewrite (S3, S4, S7, S8, S9, S18).
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;
using Verse.AI;

namespace RimWorld;

public partial class Bill
{
    public bool PawnAllowedToStartAnew(Pawn p) => true;
}

public static class FoodUtility
{
    // Filler members: the game's closure names number BestFoodSourceOnMap fifteenth in this class.
    private static int filler0, filler1, filler2, filler3, filler4, filler5, filler6, filler7, filler8, filler9, filler10, filler11, filler12, filler13;

    public static Thing BestFoodSourceOnMap(Pawn getter, Pawn eater)
    {
        Predicate<Thing> validator = t => t.def.ingestible != null && t.Map == getter.Map;
        return getter.Map.listerThings.FirstOrDefault(t => validator(t));
    }
}

public static class GenConstruct
{
    public static bool BlocksConstruction(Thing constructible, Thing t) => false;
    public static bool CanConstruct(Thing t, Pawn p, WorkTypeDef workType, bool forced = false)
    {
        if (!p.workSettings.WorkIsActive(workType)) return false;
        return p.CanReserve(t);
    }
}

public static class WorkGiver_InteractAnimal
{
    public static Job TakeFoodForAnimalInteractJob(Pawn pawn, Pawn tamee) => null;
}
