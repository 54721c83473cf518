/*
 * Once at startup, a Harmony prefix on SkillRecord.Learn turns any negative xp into zero, so
 * skills gain but never lose experience.
 */
using HarmonyLib;
using RimWorld;
using Verse;
using System.Reflection;

namespace RimworldNoSkillDecay
{
    [StaticConstructorOnStartup]
    public class NoSkillDecay
    {
        static NoSkillDecay()
        {
            var harmony = new Harmony("DaltaTia.NoSkillDecay");

            var originalMethod = AccessTools.Method(typeof(SkillRecord), "Learn");
            // GetMethod without flags finds only public methods, and Harmony matches the xp
            // parameter to Learn's by name.
            var prefixMethod = new HarmonyMethod(typeof(NoSkillDecay).GetMethod(nameof(PreventSkillLoss)));

            harmony.Patch(originalMethod, prefix: prefixMethod);

            Log.Message("No Skill Loss mod loaded v.1.0.0.3.");
        }

        public static void PreventSkillLoss(ref float xp, bool direct)
        {
            // Prevent negative XP changes (losses)
            if (xp < 0)
            {
                // Learn still runs afterwards, so -0.5 arrives as 0.
                xp = 0;
            }
        }
    }
}
