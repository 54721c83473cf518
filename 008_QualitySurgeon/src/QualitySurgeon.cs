/*
 * Patches WorkGiver_DoBill.JobOnThing so that only the best available surgeon gets surgery jobs.
 * After the original method builds a job, the postfix checks whether the job's bill is surgery on
 * a non-mechanoid patient. It then ranks the player-faction pawns who can do doctor work by
 * surgery success chance, logs the ranked list, and cancels the job when the asking pawn is not
 * first. Jobs the player forces are never changed.
 */
using System;
using System.Linq;
using System.Text;
using HarmonyLib;
using RimWorld;
using Verse;
using Verse.AI;

namespace QualitySurgeon
{
    [HarmonyPatch(typeof(WorkGiver_DoBill), nameof(WorkGiver_DoBill.JobOnThing))]
    public static class QualitySurgeon
    {
        /// <summary>
        /// A null __result means the original found no job. Setting it to null cancels the job.
        /// </summary>
        public static void Postfix(ref Job __result, Pawn pawn, Thing thing, bool forced = false)
        {
            if (__result == null || pawn == null || thing == null || forced)
            {
                return;
            }

            if (!(thing is IBillGiver billGiver))
            {
                return;
            }

            var bill = __result.bill;
            if (bill == null)
            {
                return;
            }

            var recipe = bill.recipe;
            // Only surgery bills lead to a ranking. Jobs from any other bill stay as they are.
            if (isSurgery(recipe))
            {
                var shouldPrevent = checkForDoc(pawn, billGiver, recipe);
                if (shouldPrevent)
                {
                    __result = null;
                }
            }
        }

        private static bool isSurgery(RecipeDef recipe)
        {
            // Only recipes whose surgerySuccessChanceFactor lies strictly between 0 and 999 count.
            // For example, a factor of 1 passes, while 0 or 999 does not.
            return recipe != null && recipe.IsSurgery && recipe.surgerySuccessChanceFactor > 0f && recipe.surgerySuccessChanceFactor < 999f;
        }

        /// <summary>
        /// Returns true when the job should be cancelled. If no pawn qualifies, bestDoctor is null
        /// and any pawn differs from it, so the job is cancelled then too.
        /// </summary>
        private static bool checkForDoc(Pawn pawn, IBillGiver billGiver, RecipeDef recipe)
        {
            if (recipe == null || !recipe.IsSurgery)
            {
                return false;
            }

            var patient = GiverPawn(billGiver);
            if (patient == null || patient.RaceProps.IsMechanoid)
            {
                return false;
            }

            var map = pawn.Map;

            var bestDoctor = getBestDoctorOnMap(map, recipe, patient);

            // A pawn that fails the skill, work or capability checks never appears in the ranking,
            // so it can never be the best doctor.
            if (pawn != bestDoctor)
            {
                return true;
            }

            return false;
        }

        private static Pawn getBestDoctorOnMap(Map currentMap, RecipeDef recipe, Pawn patient)
        {
            // The query is lazy, so the loop, each Count call and FirstOrDefault evaluate it
            // again. Ties keep faction list order. The patient can't operate, so never counts.
            var pawns = currentMap.mapPawns.PawnsInFaction(Faction.OfPlayer)
                .Where(p => p != patient && recipe.PawnSatisfiesSkillRequirements(p) && checkPawn(p))
                .OrderByDescending(p => p.GetStatValue(StatDefOf.MedicalSurgerySuccessChance));

            var sb = new StringBuilder();

            foreach (var p in pawns)
            {
                sb.AppendLine($"Pawn '{p.Name.ToStringShort}' has '{p.GetStatValue(StatDefOf.MedicalSurgerySuccessChance)}' % surgery successChance. Pawn count {pawns.Count()}");
            }

            // Writes one message per call, even when the ranking is empty.
            Log.Message(sb.ToString());

            // The highest success chance comes first, or null when no pawn qualifies.
            return pawns.FirstOrDefault();
        }

        private static bool checkPawn(Pawn pawn)
        {
            // A humanlike pawn needs skills, active Doctor work, and the ability to both
            // manipulate and move.
            if (pawn.RaceProps.Humanlike && pawn.skills != null && pawn.workSettings.WorkIsActive(WorkTypeDefOf.Doctor) && pawnCapable(pawn))
            {
                return true;
            }

            // A colony mech counts only if it has an overseer and its race enables Doctor work.
            if (pawn.IsColonyMech && MechanitorUtility.GetOverseer(pawn) != null && pawn.RaceProps.mechEnabledWorkTypes.Contains(WorkTypeDefOf.Doctor))
            {
                return true;
            }

            return false;
        }

        private static bool pawnCapable(Pawn p)
        {
            var health = p.health;
            var capacities = health.capacities;
            return capacities.CapableOf(PawnCapacityDefOf.Manipulation) && capacities.CapableOf(PawnCapacityDefOf.Moving);
        }

        /// <summary>
        /// Returns the bill stack's owner if it is a pawn, the inner pawn if it is a corpse, and
        /// null for anything else, such as a workbench.
        /// </summary>
        private static Pawn GiverPawn(IBillGiver billGiver)
        {
            var asPawn = billGiver.BillStack.billGiver as Pawn;

            var asCorpse = billGiver.BillStack.billGiver as Corpse;
            if (asCorpse != null)
            {
                asPawn = asCorpse.InnerPawn;
            }

            if (asPawn == null)
            {
                return null;
            }
            return asPawn;
        }
    }
}
