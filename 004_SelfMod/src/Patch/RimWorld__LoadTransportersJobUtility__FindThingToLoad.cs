/*
 * Adds a Humanlike test on the pawn in local 14 next to each IsColonist call in
 * LoadTransportersJobUtility.FindThingToLoad. The list is built up front so that instructions
 * ahead of the cursor can be read and edited before they are yielded.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Verse;

namespace SelfMod.Patch
{
    [HarmonyPatch(typeof(RimWorld.LoadTransportersJobUtility), "FindThingToLoad")]
    [HarmonyDebug]
    public static class RimWorld__LoadTransportersJobUtility__FindThingToLoad
    {
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            MethodInfo miIsColonist = AccessTools.PropertyGetter(typeof(Pawn), "IsColonist");
            MethodInfo miRaceProps = AccessTools.PropertyGetter(typeof(Pawn), "RaceProps");
            MethodInfo miHumanlike = AccessTools.PropertyGetter(typeof(RaceProperties), "Humanlike");

            List<CodeInstruction> il = instructions.ToList();
            int hook = -1;
            object hookLabel = null;

            for (int i = 0; i < il.Count; i++)
            {
                var cur = il[i];
                yield return cur;

                
                if (cur.Calls(miIsColonist))
                {
                    // The edited branch at i + 1 is yielded on the next pass, so its new opcode
                    // and operand are the ones emitted, and the inserted check follows it. At
                    // least four instructions must come after each IsColonist call.
                    hook = i + 1;

                    hookLabel = il[i + 1].operand;
                    il[i + 1].operand = il[i + 4].operand;
                    il[i + 1].opcode = OpCodes.Brtrue_S;
                }

                if (i == hook)
                {
                    // A colonist jumps to the target copied from instruction i + 4. A non-colonist
                    // whose local-14 pawn is humanlike jumps to the branch's old target. Any other
                    // pawn falls through.
                    yield return new CodeInstruction(OpCodes.Ldloc, 14);
                    yield return new CodeInstruction(OpCodes.Call, miRaceProps);
                    yield return new CodeInstruction(OpCodes.Call, miHumanlike);
                    yield return new CodeInstruction(OpCodes.Brtrue_S, hookLabel);

                }
            }
        }

        internal static bool NotIntelligentAnimal(Pawn pawn)
        {
            return !pawn.RaceProps.Humanlike && pawn.RaceProps.Roamer;
        }
    }
}
