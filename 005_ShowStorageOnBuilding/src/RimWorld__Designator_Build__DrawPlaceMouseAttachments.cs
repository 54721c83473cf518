/*
 * Patches the build designator's mouse-attachment drawing so that, after every
 * ResourceCounter.GetCount call, a string local is rewritten with that count appended; the
 * transpiler passes the original instructions through unchanged and injects the rewrite sequence
 * after each such call.
 */
using HarmonyLib;
using RimWorld;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;

namespace ShowStorageOnBuilding
{
    [HarmonyPatch(typeof(Designator_Build), "DrawPlaceMouseAttachments")]
    static class RimWorld__Designator_Build__DrawPlaceMouseAttachments
    {
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, ILGenerator il)
        {
            var miGetCount = AccessTools.DeclaredMethod(typeof(ResourceCounter), nameof(ResourceCounter.GetCount));
            var miCombine = AccessTools.DeclaredMethod(typeof(RimWorld__Designator_Build__DrawPlaceMouseAttachments), nameof(Combine));

            var list = instructions.ToList();
            var count = il.DeclareLocal(typeof(int));
            for (var i = 0; i < list.Count; i++)
            {
                var code = list[i];
                yield return code;
                if (code.Calls(miGetCount))
                {
                    // The count is parked in a new local and pushed again at the end, so the
                    // original code still receives it; local slot 9 must hold a string to serve as
                    // Combine's first argument.
                    yield return new CodeInstruction(OpCodes.Stloc, count);
                    yield return new CodeInstruction(OpCodes.Ldloc_S, 9);
                    yield return new CodeInstruction(OpCodes.Ldloc, count);
                    yield return new CodeInstruction(OpCodes.Call, miCombine);
                    yield return new CodeInstruction(OpCodes.Stloc_S, 9);
                    yield return new CodeInstruction(OpCodes.Ldloc, count);
                }
            }
        }

        /// <summary>
        /// For example, "12" and 40 give "12/40".
        /// </summary>
        internal static string Combine(string a, int b)
        {
            return a + "/" + b;
        }
    }
}
