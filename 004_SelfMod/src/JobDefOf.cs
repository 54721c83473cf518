/*
 * Binds RearmTrap to the job def of that name when defs load.
 */
using RimWorld;
using Verse;

namespace SelfMod {
    [DefOf]
    public static class JobDefOf {
        public static JobDef RearmTrap;
        static JobDefOf() => DefOfHelper.EnsureInitializedInCtor(typeof(JobDefOf));
    }
}
