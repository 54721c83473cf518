using RimWorld;
using System.Collections.Generic;
using System.Linq;
using Verse;
using Verse.AI;

namespace SelfMod {
    /// <summary>
    /// Gives a pawn the job of rearming a trap marked for it, if the pawn can reserve the trap.
    /// </summary>
    public class WorkGiver_RearmTraps : WorkGiver_Scanner {
        public override IEnumerable<Thing> PotentialWorkThingsGlobal(Pawn pawn) =>
            pawn.Map.designationManager.SpawnedDesignationsOfDef(DesignationDefOf.RearmTrap).Select(d => d.target.Thing);

        public override Job JobOnThing(Pawn pawn, Thing t, bool forced = false) =>
            pawn.CanReserve(t) ? JobMaker.MakeJob(JobDefOf.RearmTrap, t) : null;
    }
}
