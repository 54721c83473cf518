/*
 * Reports whether a pawn's def name appears in ATReforged's mechanical-pawn settings list.
 */
using ATReforged;

namespace Androids.Utilities
{
    public static class ATR
    {
        public static bool IsATAndroid(Verse.Pawn pawn)
        {
            return ATReforged_Settings.isConsideredMechanical.Contains(pawn.def.defName);
        }
    }
}
