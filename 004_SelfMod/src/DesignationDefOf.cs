/*
 * Binds RearmTrap to the designation def of that name; the static constructor flags use before
 * defs load.
 */
using RimWorld;
using Verse;

namespace SelfMod {
    [DefOf]
    public static class DesignationDefOf {
        public static DesignationDef RearmTrap;
        static DesignationDefOf() => DefOfHelper.EnsureInitializedInCtor(typeof(DesignationDefOf));
    }
}
