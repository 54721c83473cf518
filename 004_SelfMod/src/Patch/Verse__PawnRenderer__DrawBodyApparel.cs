/*
 * Swaps the female body type for the FemaleBB body type during apparel drawing and apparel graphic
 * resolution. This happens only when mods whose names contain both OTY_NUDE and FemaleBB are
 * running. The static constructor patches PawnRenderer.DrawBodyApparel and
 * PawnGraphicSet.ResolveApparelGraphics with one shared transpiler, which routes each read of
 * Pawn_StoryTracker.bodyType through Check.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using Verse;
using System.Reflection;
using RimWorld;

namespace SelfMod.Patch
{
    [StaticConstructorOnStartup]
    internal static class Verse__PawnRenderer__DrawBodyApparel
    {
        internal static BodyTypeDef femaleBB;
        static Verse__PawnRenderer__DrawBodyApparel()
        {
            var runningMods = LoadedModManager.RunningModsListForReading;
            if (runningMods.Find(x => x.Name.IndexOf("OTY_NUDE", StringComparison.OrdinalIgnoreCase) != -1) != null && runningMods.Find(x => x.Name.IndexOf("FemaleBB", StringComparison.OrdinalIgnoreCase) != -1) != null)
            {
                List<MethodInfo> methods = new List<MethodInfo>
                {
                    AccessTools.DeclaredMethod(typeof(PawnRenderer),"DrawBodyApparel"),
                    AccessTools.DeclaredMethod(typeof(PawnGraphicSet),"ResolveApparelGraphics")


                };

                methods.ForEach(m => SMHarmonyBase.Harmony.Patch(
                m,
                transpiler: new HarmonyMethod(typeof(Verse__PawnRenderer__DrawBodyApparel), "Transpiler")));
                // The def is looked up only after loading finishes, so femaleBB holds null before
                // then.
                LongEventHandler.ExecuteWhenFinished(() => femaleBB = DefDatabase<BodyTypeDef>.GetNamed("FemaleBB"));


            }

        }
        internal static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var f_Pawn_StoryTracker_bodyType = AccessTools.DeclaredField(typeof(Pawn_StoryTracker),"bodyType");
            var m_Check = AccessTools.DeclaredMethod(typeof(Verse__PawnRenderer__DrawBodyApparel),"Check");

            foreach (var i in instructions)
            {
                yield return i;
                // Check is inserted right after the field load. It consumes the loaded BodyTypeDef
                // and leaves its replacement on the stack, which keeps the stack balanced.
                if (i.LoadsField(f_Pawn_StoryTracker_bodyType))
                    yield return new CodeInstruction(OpCodes.Call, m_Check);
            }
        }
        internal static BodyTypeDef Check(BodyTypeDef bodyType)
        {
            return bodyType == BodyTypeDefOf.Female ? femaleBB : bodyType;
        }
    }
}
