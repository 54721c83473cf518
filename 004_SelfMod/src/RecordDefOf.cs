/*
 * Binds TrapsRearmed to the record def of that name, tracked on each pawn's records.
 */
using RimWorld;

namespace SelfMod {
    [DefOf]
    public static class RecordDefOf {
        public static RecordDef TrapsRearmed;
        static RecordDefOf() => DefOfHelper.EnsureInitializedInCtor(typeof(RecordDefOf));
    }
}
