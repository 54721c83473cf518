/*
 * Harmony patches that let pawns with a null skills, workSettings or story field run game code,
 * plus a few rule changes: a larger meme limit, no tool-user check when looking for food, a tree
 * food-type test in BlocksConstruction and a Haul requirement for loading transporters. Classes
 * marked StaticConstructorOnStartup patch a method looked up by name through SMHarmonyBase.Harmony
 * when the game runs their static constructors at startup. Three transpilers share one shape:
 * after a field load they compare the value with null and branch away if it is equal, otherwise
 * they load the field again because beq consumed it.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Verse;

namespace SelfMod.Patch {
    /// <summary>
    /// After every load of Pawn.skills, a null value jumps to the label placed on ldloc.0, so a
    /// pawn without skills skips the skill-dependent code.
    /// </summary>
    [HarmonyPatch(typeof(RimWorld.Bill), "PawnAllowedToStartAnew")]
    public static class RimWorld__Bill__PawnAllowedToStartAnew {
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, ILGenerator il) {
                var f_Pawn_skills = AccessTools.DeclaredField(typeof(Pawn), "skills");
                Label label = il.DefineLabel();
                var once = true;
                foreach (var code in instructions) {
                    if (code.opcode == OpCodes.Ldloc_0 && once) {
                        yield return code.WithLabels(label);
                    } else {
                        yield return code;
                    }
                    if (code.LoadsField(f_Pawn_skills)) {
                        yield return new CodeInstruction(OpCodes.Ldnull);
                        yield return new CodeInstruction(OpCodes.Beq, label);
                        // beq popped both the field and the null, so argument 1's skills is read
                        // again to leave the stack as the next original instruction expects.
                        yield return new CodeInstruction(OpCodes.Ldarg_1);
                        yield return new CodeInstruction(OpCodes.Ldfld, f_Pawn_skills);
                    }
                }
            }
        }

    /// <summary>
    /// The target is a method on a nested type resolved by its name string, so it is patched by
    /// hand here rather than through an attribute.
    /// </summary>
    [StaticConstructorOnStartup]
    internal static class Verse__AI__Toils_Recip__FinishRecipeAndStartStoringProduct {
        static Verse__AI__Toils_Recip__FinishRecipeAndStartStoringProduct() {
                var original = AccessTools.Method(AccessTools.TypeByName("Verse.AI.Toils_Recipe+<>c__DisplayClass3_0"), "<FinishRecipeAndStartStoringProduct>b__0");
                var transpiler = new HarmonyMethod(typeof(Verse__AI__Toils_Recip__FinishRecipeAndStartStoringProduct), "Transpiler");
                SMHarmonyBase.Harmony.Patch(original, transpiler: transpiler);
            }
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, ILGenerator il) {
                var f_Pawn_skills = AccessTools.DeclaredField(typeof(Pawn), "skills");
                var mi_SkillRecord_Learn = AccessTools.DeclaredMethod(typeof(RimWorld.SkillRecord), "Learn");
                Label label = il.DefineLabel();
                var list = instructions.ToList();
                for (var i = 0; i < list.Count; i++) {
                    var code = list[i];
                    // The label sits on the instruction right after each SkillRecord.Learn call,
                    // so a null skills value jumps past the Learn call.
                    if (i > 0 && list[i - 1].Calls(mi_SkillRecord_Learn)) {
                        yield return code.WithLabels(label);
                    } else {
                        yield return code;
                    }
                    if (code.LoadsField(f_Pawn_skills)) {
                        yield return new CodeInstruction(OpCodes.Ldnull);
                        yield return new CodeInstruction(OpCodes.Beq, label);
                        // Local 0 supplies the pawn again, and its skills field is reloaded to
                        // replace the value beq consumed.
                        yield return new CodeInstruction(OpCodes.Ldloc_0);
                        yield return new CodeInstruction(OpCodes.Ldfld, f_Pawn_skills);
                    }
                }
            }
        }

    /// <summary>
    /// Patches another mod's method if that mod is loaded. When the type or method is not found,
    /// original is null and nothing is patched.
    /// </summary>
    [StaticConstructorOnStartup]
    internal static class Kijin2__Kijin2DarkMatterPatch__Kijin2DarkMatter_Patch {
        static Kijin2__Kijin2DarkMatterPatch__Kijin2DarkMatter_Patch() {
                var original = AccessTools.Method(AccessTools.TypeByName("Kijin2.Kijin2DarkMatterPatch"), "Kijin2DarkMatter_Patch");
                if (original == null) {
                    return;
                }
                var transpiler = new HarmonyMethod(typeof(Kijin2__Kijin2DarkMatterPatch__Kijin2DarkMatter_Patch), "Transpiler");
                SMHarmonyBase.Harmony.Patch(original, transpiler: transpiler);
            }
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) {
                var f_Pawn_story = AccessTools.DeclaredField(typeof(Pawn), "story");
                var list = instructions.ToList();
                for (var i = 0; i < list.Count; i++) {
                    var code = list[i];
                    yield return code;
                    if (code.LoadsField(f_Pawn_story)) {
                        // Scans forward from the story load for the first Br_S and uses its target
                        // as the null-case branch. For example, if a br.s to label L follows, a
                        // null story jumps to L.
                        for (int j = i; j < list.Count; j++) {
                            if (list[j].opcode == OpCodes.Br_S) {
                                yield return new CodeInstruction(OpCodes.Ldnull);
                                yield return new CodeInstruction(OpCodes.Beq, list[j].operand);
                                break;
                            }
                        }
                        // Argument 2 is passed by reference, so ldind.ref dereferences it before
                        // story is read again for the original code.
                        yield return new CodeInstruction(OpCodes.Ldarg_2);
                        yield return new CodeInstruction(OpCodes.Ldind_Ref);
                        yield return new CodeInstruction(OpCodes.Ldfld, f_Pawn_story);
                    }
                }
            }
        }

    [HarmonyPatch(typeof(RimWorld.Dialog_ChooseMemes), "get_MemeCountRangeAbsolute")]
    public static class Rimworld__Dialog_ChooseMemes__MemeCountRangeAbsolute {
        /// <summary>
        /// Only the upper bound changes. For example, a range of 1~4 becomes 1~100 and its minimum
        /// stays the same.
        /// </summary>
        private static void Postfix(ref IntRange __result) => __result.max = 100;
    }

    [HarmonyPatch(typeof(RimWorld.FoodUtility), "BestFoodSourceOnMap")]
    internal static class RimWorld__FoodUtility__BestFoodSourceOnMap {
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) {
                var f_Local_getter = AccessTools.Field(AccessTools.TypeByName("RimWorld.FoodUtility+<>c__DisplayClass14_0"), "getter");
                var mi_Pawn_RaceProps = AccessTools.PropertyGetter(typeof(Pawn), "RaceProps");
                var mi_RaceProps_ToolUser = AccessTools.PropertyGetter(typeof(RaceProperties), "ToolUser");
                var list = instructions.ToList();
                for (var i = 0; i < list.Count; i++) {
                    // Matches ldloc.0, ldfld getter, call RaceProps, call ToolUser and emits a
                    // constant true in their place, so the ToolUser test always passes. Adding 3
                    // plus the loop's own increment skips all four instructions.
                    if (i + 3 < list.Count && list[i].opcode == OpCodes.Ldloc_0 && list[i + 1].LoadsField(f_Local_getter)
                        && list[i + 2].Calls(mi_Pawn_RaceProps) && list[i + 3].Calls(mi_RaceProps_ToolUser)) {
                        yield return new CodeInstruction(OpCodes.Ldc_I4_1);
                        i += 3;
                    } else {
                        yield return list[i];
                    }
                }
            }
        }

    [HarmonyPatch(typeof(RimWorld.GenConstruct), "BlocksConstruction")]
    public static class RimWorld__GenConstruct__BlocksConstruction
    {
        /// <summary>
        /// Drops everything from the first plant.harvestWork pair through the second pair. The
        /// second pair and the instruction after it become a call to IsTree and a brfalse.s. Trace:
        /// A, plant, harvestWork, X, Y, plant, harvestWork, B, C becomes A, call IsTree, brfalse.s
        /// (B's target), C. IsTree consumes the ThingDef that A left on the stack.
        /// </summary>
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            FieldInfo f_ThingDef_plant = AccessTools.DeclaredField(typeof(ThingDef), "plant");
            FieldInfo f_PlantProperties_harvestWork = AccessTools.DeclaredField(typeof(RimWorld.PlantProperties), "harvestWork");
            MethodInfo m_IsTree = AccessTools.DeclaredMethod(typeof(RimWorld__GenConstruct__BlocksConstruction), nameof(IsTree));
            bool inIf = false;
            var list = instructions.ToList();
            for(var i=0;i<list.Count;i++) {
                var code = list[i];
                if(i+1 < list.Count && code.LoadsField(f_ThingDef_plant)&& list[i+1].LoadsField(f_PlantProperties_harvestWork)) {
                    i++;
                    if (inIf) {
                        inIf = false;
                        yield return new CodeInstruction(OpCodes.Call, m_IsTree);
                        // ++i consumes the instruction after the second pair, and its operand
                        // becomes the branch target.
                        yield return new CodeInstruction(OpCodes.Brfalse_S, list[++i].operand);
                        continue;
                    }
                    else {
                        inIf = true;
                        continue;
                    }
                }
                // While inIf is set, the instructions between the two pairs are not emitted.
                if (!inIf) yield return code;
            }
        }

        /// <summary>
        /// A null def or a null ingestible gives a null foodType, which does not equal Tree, so the
        /// result is false.
        /// </summary>
        internal static bool IsTree(ThingDef instance) => instance?.ingestible?.foodType == RimWorld.FoodTypeFlags.Tree;
    }

    [HarmonyPatch(typeof(RimWorld.GenConstruct), "CanConstruct", typeof(Thing), typeof(Pawn), typeof(WorkTypeDef), typeof(bool))]
    internal static class RimWorld__GenConstruct__CanConstruct {
        /// <summary>
        /// CanConstruct is static, so argument 1 is the Pawn. A check added at the start jumps past
        /// the first return when the pawn's workSettings is null, and the code after that return
        /// runs instead.
        /// </summary>
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, ILGenerator il) {
            var f_Pawn_workSettings = AccessTools.DeclaredField(typeof(Pawn), "workSettings");
            Label label = il.DefineLabel();
            yield return new CodeInstruction(OpCodes.Ldarg_1);
            yield return new CodeInstruction(OpCodes.Ldfld, f_Pawn_workSettings);
            yield return new CodeInstruction(OpCodes.Ldnull);
            yield return new CodeInstruction(OpCodes.Beq, label);
            var firstRet = false;
            var prevRet = false;
            foreach (var code in instructions) {
                // Only the instruction immediately after the first ret gets the label. firstRet
                // keeps later returns from being considered.
                if (prevRet) {
                    yield return code.WithLabels(label);
                    prevRet = false;
                } else {
                    if (!firstRet && code.opcode == OpCodes.Ret) {
                        firstRet = true;
                        prevRet = true;
                    }
                    yield return code;
                }
            }
        }
    }

    [StaticConstructorOnStartup]
    public static class RimWorld__JobDriver_ConstructFinishFrame__MakeNewToils {
        /// <summary>
        /// The target is a method on a nested type found by name, so it is patched by hand when the
        /// static constructor runs at startup.
        /// </summary>
        static RimWorld__JobDriver_ConstructFinishFrame__MakeNewToils() {
                SMHarmonyBase.Harmony.Patch(
                        AccessTools.Method(AccessTools.TypeByName("RimWorld.JobDriver_ConstructFinishFrame+<>c__DisplayClass4_0"), "<MakeNewToils>b__1"),
                        transpiler: new HarmonyMethod(typeof(RimWorld__JobDriver_ConstructFinishFrame__MakeNewToils), "DisplayClass4_0_b__1__Transpiler"));
            }
        private static IEnumerable<CodeInstruction> DisplayClass4_0_b__1__Transpiler(IEnumerable<CodeInstruction> instructions) {
                var f_Frame_resourceContainer = AccessTools.DeclaredField(typeof(RimWorld.Frame), "resourceContainer");
                var list = instructions.ToList();
                for (var i = 0; i < list.Count;) {
                    var code = list[i];
                    // Removes each five-instruction run that starts with ldloc.1 followed by ldfld
                    // resourceContainer. The i + 4 bound makes sure all five exist. The
                    // instruction after a removed run is emitted without being checked as the
                    // start of a new run.
                    if (i + 4 < list.Count && code.opcode == OpCodes.Ldloc_1 && list[i + 1].LoadsField(f_Frame_resourceContainer)) {
                        i += 5;
                    }
                    yield return list[i++];
                }
            }
        }

    [HarmonyPatch(typeof(RimWorld.JobDriver_Deconstruct), "TickAction")]
    public static class RimWorld__JobDriver_Deconstruct__TickAction {
        /// <summary>
        /// Returning false skips the original TickAction, so a pawn with null skills makes no
        /// deconstruction progress.
        /// </summary>
        internal static bool Prefix(ref RimWorld.JobDriver_Deconstruct __instance) => __instance.pawn.skills != null;
    }

    [HarmonyPatch(typeof(RimWorld.JobGiver_LoadTransporters), "TryGiveJob")]
    internal static class RimWorld__JobGiver_LoadTransporters__TryGiveJob {
        internal static RimWorld.TrainableDef haul;
        /// <summary>
        /// ExecuteWhenFinished delays the lookup until the long loading event has finished, so the
        /// Haul def is in the database by then.
        /// </summary>
        static RimWorld__JobGiver_LoadTransporters__TryGiveJob() => LongEventHandler.ExecuteWhenFinished(() => haul = DefDatabase<RimWorld.TrainableDef>.GetNamed("Haul"));
        /// <summary>
        /// Humanlike pawns always pass. Other pawns pass only if they have learned Haul. Otherwise
        /// the original TryGiveJob is skipped and its result stays at its default.
        /// </summary>
        internal static bool Prefix(Pawn pawn) => pawn.RaceProps.Humanlike || pawn.training.HasLearned(haul);
    }
}
