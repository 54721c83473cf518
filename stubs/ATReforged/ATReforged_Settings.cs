// Stand-in for Android Tiers' settings class (another mod): only the member the mods call.
using System.Collections.Generic;

namespace ATReforged
{
    public static class ATReforged_Settings
    {
        public static HashSet<string> isConsideredMechanical = new HashSet<string>();
    }
}
