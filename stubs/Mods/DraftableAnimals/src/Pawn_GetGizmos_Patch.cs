// Stand-in for the DraftableAnimals mod (another product): only the gizmo postfix whose closure SelfMod rewrites.
using System.Collections.Generic;
using System.Linq;
using Verse;
using Verse.AI;

namespace DraftableAnimals;

public static class Pawn_GetGizmos_Patch
{
    public static void Postfix(ref IEnumerable<Gizmo> __result, Pawn __instance)
    {
        Pawn master = __instance.Map.mapPawns.FreeColonists.FirstOrDefault();
        __result = __result
            // Filler command: its closure comes first, so "Go to" is the one SelfMod's transpiler finds (<Postfix>b__1).
            .Append(new Command_Action { defaultLabel = "Follow", action = () => __instance.pather.StartPath(master, PathEndMode.Touch) })
            .Append(new Command_Action { defaultLabel = "Go to", action = () => __instance.pather.StartPath(master.Position, PathEndMode.OnCell) });
    }
}
