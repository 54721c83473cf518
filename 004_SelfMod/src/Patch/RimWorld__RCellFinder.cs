/*
 * Makes RCellFinder.CanWanderToCell return false for any cell holding a door and skips the
 * original for it. Other cells run the original check unchanged.
 */
using HarmonyLib;
using Verse;

namespace SelfMod.Patch
{
    [HarmonyPatch(typeof(RimWorld.RCellFinder), "CanWanderToCell")]
    public static class RimWorld__RCellFinder
    {
        internal static bool Prefix(IntVec3 c, Pawn pawn, ref bool __result)
        {
            if (c.GetThingList(pawn.Map).Find(x => x is RimWorld.Building_Door) != null)
            {
                __result = false;
                return false;
            }
            return true;
        }
    }
}
