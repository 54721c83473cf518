/*
 * Replaces Pawn_NeedsTracker.EnjoysOutdoors outright: the prefix returns false, so the original
 * never runs. The result is true unless the pawn has the Undergrounder trait or its ideoligion
 * disables cramped-room thoughts.
 */
using HarmonyLib;
using RimWorld;
using System.Reflection;
using Verse;

namespace SelfMod.Patch
{
    [HarmonyPatch(typeof(Pawn_NeedsTracker), "EnjoysOutdoors")]
    public static class RimWorld__Pawn_NeedsTracker
    {
        internal static bool Prefix(ref bool __result, ref Pawn_NeedsTracker __instance)
        {
            // The pawn field is private, so it is read through the FieldInfo cached below. A null
            // pawn yields true.
            Pawn pawn = field__pawn.GetValue(__instance) as Pawn;
            if (!(pawn?.story?.traits.HasTrait(RimWorld.TraitDefOf.Undergrounder) ?? false)
                && !(pawn != null && IdeoUtility.IdeoDisablesCrampedRoomThoughts(pawn.Ideo)))
                __result = true;
            else
                __result = false;
            return false;
        }
        internal static FieldInfo field__pawn = AccessTools.DeclaredField(typeof(Pawn_NeedsTracker), "pawn");
    }
}
