// Stand-in for the Kijin2 mod (another product): only the method SelfMod's compatibility patch rewrites.
using RimWorld;
using Verse;

namespace Kijin2;

public static class Kijin2DarkMatterPatch
{
    public static bool Kijin2DarkMatter_Patch(Thing __instance, ref float __result, ref Pawn pawn)
    {
        if (pawn.story.traits.HasTrait(TraitDefOf.Undergrounder)) __result = 0f;
        else __result = 1f;
        return false;
    }
}
