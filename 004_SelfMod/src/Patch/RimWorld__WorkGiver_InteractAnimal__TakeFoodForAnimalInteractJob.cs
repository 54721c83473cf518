/*
 * Transpiler for WorkGiver_InteractAnimal.TakeFoodForAnimalInteractJob that rewrites every
 * ldc.i4.5 constant load into ldc.i4.7. Each matching instruction is edited in place, and all
 * others pass through unchanged.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace SelfMod.Patch
{
    [HarmonyPatch(typeof(RimWorld.WorkGiver_InteractAnimal), "TakeFoodForAnimalInteractJob")]
    internal static class RimWorld__WorkGiver_InteractAnimal__TakeFoodForAnimalInteractJob
    {
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            foreach (var i in instructions)
            {
                if (i.opcode == OpCodes.Ldc_I4_5)
                    i.opcode = OpCodes.Ldc_I4_7;
                yield return i;
            }
        }
    }
}
