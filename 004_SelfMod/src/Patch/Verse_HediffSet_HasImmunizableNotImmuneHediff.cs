/*
 * Widens HediffSet.HasImmunizableNotImmuneHediff. When the original returns false, the postfix
 * still reports true if any hediff's def name is in the diseases set. A true result is never
 * turned false.
 */
using HarmonyLib;
using RimWorld;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace SelfMod.Patch
{
    [HarmonyPatch(typeof(Verse.HediffSet), "HasImmunizableNotImmuneHediff")]
    public static class Verse_HediffSet_HasImmunizableNotImmuneHediff
    {
        public static HashSet<string> diseases = new HashSet<string>(
            new string[]{
            "TP_Fever"
        });
        private static void Postfix(HediffSet __instance, ref bool __result)
        {
            if (!__result)
            {
                __result = __instance.hediffs.Find(x => diseases.Contains(x.def.defName)) != null;
            }
        }

    }
}
