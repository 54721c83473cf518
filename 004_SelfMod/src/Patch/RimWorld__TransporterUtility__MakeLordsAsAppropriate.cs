/*
 * Patches the nested delegate <MakeLordsAsAppropriate>b__7_0 in TransporterUtility with a prefix
 * that presets the result to true.
 */
using HarmonyLib;
using Verse;
using RimWorld;

namespace SelfMod.Patch
{
    [StaticConstructorOnStartup]
    internal static class RimWorld__TransporterUtility__MakeLordsAsAppropriate
    {
        static RimWorld__TransporterUtility__MakeLordsAsAppropriate()
        {
            var m = AccessTools.Method(AccessTools.TypeByName("RimWorld.TransporterUtility+<>c"), "<MakeLordsAsAppropriate>b__7_0");
            SMHarmonyBase.Harmony.Patch(m,new HarmonyMethod(typeof(RimWorld__TransporterUtility__MakeLordsAsAppropriate),"Prefix"));
        }
        internal static bool Prefix(Pawn x, ref bool __result)
        {
            __result = true;
            // A pawn that is neither humanlike nor a roamer skips the original and is reported
            // true. For any other pawn the original runs, and its return value replaces the preset
            // true.
            if (!x.RaceProps.Humanlike && !x.RaceProps.Roamer) return false;
            return true;
        }
    }
}
