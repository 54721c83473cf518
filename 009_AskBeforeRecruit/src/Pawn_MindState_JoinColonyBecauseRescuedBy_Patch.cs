/*
 * Takes over the routine that makes a rescued pawn join the colony, asking the player first. Yes
 * recruits the pawn through the recruit-attempt helper and sends a rescue-finished letter. No
 * clears the pawn's guest status and faction. Both answers grant the same two rescue memories, and
 * the original method is always skipped.
 */
using HarmonyLib;
using RimWorld;
using Verse;
using Verse.AI;

namespace AskBeforeRecruit
{
    [HarmonyPatch(typeof(Pawn_MindState), "JoinColonyBecauseRescuedBy")]
    public static class Pawn_MindState_JoinColonyBecauseRescuedBy_Patch
    {
        public static bool Prefix(Pawn_MindState __instance, Pawn by)
        {
            // Cleared at once, whether or not the dialog appears and whatever the player answers.
            __instance.WillJoinColonyIfRescued = false;
            if (!__instance.AnythingPreventsJoiningColonyIfRescued)
            {
                Find.WindowStack.Add(new Dialog_MessageBox("PawnJoinConfirmationMessage".Translate(__instance.pawn.Named("PAWN")), "Yes".Translate(), () =>
                {
                    InteractionWorker_RecruitAttempt.DoRecruit(by, __instance.pawn, false);
                    if (__instance.pawn.needs != null && __instance.pawn.needs.mood != null)
                    {
                        __instance.pawn.needs.mood.thoughts.memories.TryGainMemory(ThoughtDefOf.Rescued);
                        // This memory is tied to the rescuer passed in as by.
                        __instance.pawn.needs.mood.thoughts.memories.TryGainMemory(ThoughtDefOf.RescuedMeByOfferingHelp, by);
                    }
                    Find.LetterStack.ReceiveLetter("LetterLabelRescueQuestFinished".Translate(), "LetterRescueQuestFinished".Translate(__instance.pawn.Named("PAWN")).AdjustedFor(__instance.pawn).CapitalizeFirst(), LetterDefOf.PositiveEvent, __instance.pawn);
                }, "No".Translate(), () =>
                {
                    if (__instance.pawn.needs != null && __instance.pawn.needs.mood != null)
                    {
                        __instance.pawn.needs.mood.thoughts.memories.TryGainMemory(ThoughtDefOf.Rescued);
                        __instance.pawn.needs.mood.thoughts.memories.TryGainMemory(ThoughtDefOf.RescuedMeByOfferingHelp, by);
                    }
                    // Guest status is cleared first, then the faction is set to null.
                    __instance.pawn.guest.SetGuestStatus(null);
                    __instance.pawn.SetFaction(null);
                }, null, false, null, null, WindowLayer.Dialog));
            }
            // Skip original method
            return false;
        }
    }
}
