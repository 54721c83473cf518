// Part of the stand-in for the game: the methods SelfMod's transpilers rewrite (S3, S4, S7, S8, S9, S18).
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace Verse.AI;

public static class Toils_Recipe
{
    // Filler members: the game's closure names number FinishRecipeAndStartStoringProduct fourth in this class.
    private static int filler0, filler1, filler2;

    public static Toil FinishRecipeAndStartStoringProduct(TargetIndex productIndex = TargetIndex.A)
    {
        var toil = new Toil();
        toil.initAction = () => toil.actor.records.Increment(null);
        return toil;
    }
}
