using RimWorld;
using Verse;

namespace SelfMod {
    /// <summary>
    /// A trap that stays in place when sprung, disarmed and marked for rearming, until Rearm arms it
    /// again.
    /// </summary>
    public class Building_TrapRearmable : Building_Trap {
        private bool armed = true;

        public bool Armed => armed;

        public override void Spring(Pawn p) {
            // A disarmed trap does not spring.
            if (!armed) return;
            base.Spring(p);
            armed = false;
            Map.designationManager.AddDesignation(new Designation(this, DesignationDefOf.RearmTrap));
        }

        public void Rearm() {
            armed = true;
        }
    }
}
