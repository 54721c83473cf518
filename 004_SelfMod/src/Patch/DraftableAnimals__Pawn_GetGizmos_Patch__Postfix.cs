/*
 * Changes behaviour inside another mod's gizmo code: the delegate method <Postfix>b__1 in that
 * mod's Pawn_GetGizmos_Patch closure class gets a transpiler that turns its first constant 1 into
 * a constant 0. If that mod isn't loaded, TypeByName returns null and nothing is patched.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using Verse;

namespace SelfMod.Patch
{
    [StaticConstructorOnStartup]
    internal static class DraftableAnimals__Pawn_GetGizmos_Patch__Postfix
    {
        static DraftableAnimals__Pawn_GetGizmos_Patch__Postfix()
        {
            var c = AccessTools.TypeByName("DraftableAnimals.Pawn_GetGizmos_Patch+<>c__DisplayClass0_0");
            if(c == null) return;
            var m = AccessTools.Method(c, "<Postfix>b__1");
            SMHarmonyBase.Harmony.Patch(m, transpiler: new HarmonyMethod(typeof(DraftableAnimals__Pawn_GetGizmos_Patch__Postfix), "Transpiler"));
        }
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var list = instructions.ToList();
            bool replaced = false;
            for (int i = 0; i < list.Count; i++)
            {
                var cur = list[i];
                // Only the first ldc.i4.1 is swapped, because the flag stops further matches. With
                // two such loads, the first becomes ldc.i4.0 and the second is emitted unchanged.
                if (!replaced && cur.opcode == OpCodes.Ldc_I4_1)
                {
                    replaced = true;
                    yield return new CodeInstruction(OpCodes.Ldc_I4_0, null);
                }
                else
                {
                    yield return cur;
                }
            }
        }
    }
}
