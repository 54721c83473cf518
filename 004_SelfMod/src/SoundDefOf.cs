/*
 * Binds three designation sound defs by field name. The static constructor call flags any use
 * before the defs load.
 */
using RimWorld;
using Verse;

namespace SelfMod {
    [DefOf]
    public static class SoundDefOf {
        public static SoundDef DesignateDragStandard;
        public static SoundDef DesignateDragStandardChanged;
        public static SoundDef DesignateClaim;
        static SoundDefOf() => DefOfHelper.EnsureInitializedInCtor(typeof(SoundDefOf));
    }
}
