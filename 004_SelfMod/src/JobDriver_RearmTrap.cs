/*
 * Job driver that walks a pawn to a trap marked with the RearmTrap designation, waits while a
 * progress bar fills, then clears the designation, rearms the trap and adds one to the pawn's
 * TrapsRearmed record. The toils run in the order they are yielded. The whole job fails if the
 * target despawns, becomes null or loses its designation, and the walk also fails if the target is
 * forbidden.
 */
using RimWorld;
using System.Collections.Generic;
using Verse;
using Verse.AI;

namespace SelfMod {
    public class JobDriver_RearmTrap : JobDriver {
        /// <summary>
        /// 1125 ticks is 18.75 seconds at the game's normal 60 ticks per second.
        /// </summary>
        private const int RearmTicks = 1125;

        /// <summary>
        /// Reserving target A up front stops a second pawn from taking the same trap at the same
        /// time.
        /// </summary>
        public override bool TryMakePreToilReservations(bool errorOnFailed) => pawn.Reserve(job.targetA, job);

        protected override IEnumerable<Toil> MakeNewToils() {
            this.FailOnDespawnedOrNull(TargetIndex.A);
            this.FailOnThingMissingDesignation(TargetIndex.A, DesignationDefOf.RearmTrap);
            Toil gotoThing = new() {
                initAction = delegate {
                    pawn.pather.StartPath(TargetThingA, PathEndMode.Touch);
                },
                defaultCompleteMode = ToilCompleteMode.PatherArrival
            };
            gotoThing.FailOnDespawnedNullOrForbidden(TargetIndex.A);
            yield return gotoThing;
            yield return Toils_General.Wait(RearmTicks).WithProgressBarToilDelay(TargetIndex.A);
            yield return new Toil {
                initAction = delegate {
                    Thing target = TargetThingA;
                    // The designation is removed before rearming, so the
                    // FailOnThingMissingDesignation check no longer applies once the work is done.
                    Map.designationManager.DesignationOn(target, DesignationDefOf.RearmTrap)?.Delete();
                    Building_TrapRearmable trap = target as Building_TrapRearmable;
                    trap.Rearm();
                    pawn.records.Increment(RecordDefOf.TrapsRearmed);
                },
                defaultCompleteMode = ToilCompleteMode.Instant
            };
        }
    }
}
