/*
 * Takes over the game's handling of a rescued humanlike pawn getting back up after being downed,
 * for pawns hosted by the player or for wild pawns lying in a player-owned bed. It can grant the
 * rescue thought. A pawn whose faction allows rescuees to join then rolls a join chance, and joins
 * the player only if the player answers Yes in a dialog. The prefix always returns false, so the
 * original method never runs. It clears the rescued-thought flag itself.
 */
using HarmonyLib;
using RimWorld;
using Verse;

namespace AskBeforeRecruit
{
    [HarmonyPatch(typeof(RimWorld.Pawn_GuestTracker), "Notify_PawnUndowned")]
    public static class Pawn_GuestTracker_Notify_PawnUndowned_Patch
    {
        public static bool Prefix(Pawn_GuestTracker __instance)
        {
            if (__instance.pawn.RaceProps.Humanlike && (__instance.HostFaction.IsPlayerSafe() || (__instance.pawn.IsWildMan() && __instance.pawn.InBed() && __instance.pawn.CurrentBed().Faction == Faction.OfPlayer)) && !__instance.IsPrisoner && __instance.pawn.SpawnedOrAnyParentSpawned)
            {
                // If thought needed, gain it immediately
                if (__instance.getRescuedThoughtOnUndownedBecauseOfPlayer && __instance.pawn.needs?.mood != null)
                {
                    __instance.pawn.needs.mood.thoughts.memories.TryGainMemory(ThoughtDefOf.Rescued);
                }
                // Only proceed if the pawn can join colony
                if (__instance.pawn.Faction == null || __instance.pawn.Faction.def.rescueesCanJoin)
                {
                    Map mapHeld = __instance.pawn.MapHeld;
                    // The chance is 0.5 when the outdoor temperature is safe for the pawn and no
                    // toxic fallout (or Biotech noxious haze) is active; otherwise it is 1, so the
                    // roll always passes.
                    float num = GenTemperature.SafeTemperatureRange(__instance.pawn).Includes(mapHeld.mapTemperature.OutdoorTemp) && !mapHeld.gameConditionManager.ConditionIsActive(GameConditionDefOf.ToxicFallout) && (!ModsConfig.BiotechActive || !mapHeld.gameConditionManager.ConditionIsActive(GameConditionDefOf.NoxiousHaze)) ? 0.5f : 1f;
                    // Seeding by the pawn's ID gives the same pawn the same roll every time, so
                    // repeat undownings cannot reroll the outcome.
                    if (Rand.ValueSeeded(__instance.pawn.thingIDNumber ^ 8976612) < num)
                    {
                        Find.WindowStack.Add(new Dialog_MessageBox("PawnJoinConfirmationMessage".Translate(__instance.pawn.Named("PAWN")), "Yes".Translate(), () =>
                        {
                            // Runs only when Yes is clicked, possibly long after this prefix has
                            // returned.
                            __instance.pawn.SetFaction(Faction.OfPlayer, null);
                            Find.LetterStack.ReceiveLetter("LetterLabelRescueeJoins".Translate(__instance.pawn.Named("PAWN")), "LetterRescueeJoins".Translate(__instance.pawn.Named("PAWN")), LetterDefOf.PositiveEvent, __instance.pawn);
                        }, "No".Translate(), null, null, false, null, null, WindowLayer.Dialog));
                    }
                    else
                    {
                        Messages.Message("MessageRescueeDidntJoin".Translate().AdjustedFor(__instance.pawn), __instance.pawn, MessageTypeDefOf.NeutralEvent);
                    }
                }
            }
            // Cleared on every path, so the thought is granted at most once per setting of the
            // flag.
            __instance.getRescuedThoughtOnUndownedBecauseOfPlayer = false;
            // Skip original method
            return false;
        }
    }
}
