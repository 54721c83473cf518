// Part of the stand-in for the game: hunting weapons and picking up a weapon (FindAGunDamnIt's think nodes).
using System.Linq;
using Verse.AI;
using Verse;

namespace RimWorld;

public class WorkGiver_HunterHunt
{
    public static bool HasHuntingWeapon(Pawn p) => p.equipment?.Primary != null && p.equipment.Primary.def.IsRangedWeapon;
}

public class JobGiver_PickUpOpportunisticWeapon : ThinkNode_JobGiver
{
    protected override Job TryGiveJob(Pawn pawn)
    {
        if (pawn.equipment == null || pawn.equipment.Primary != null || !pawn.Spawned) return null;
        var weapon = pawn.Map.listerThings.Where(t => t.def.IsWeapon && t.Spawned)
            .OrderBy(t => System.Math.Abs(t.Position.x - pawn.Position.x) + System.Math.Abs(t.Position.z - pawn.Position.z)).FirstOrDefault();
        return weapon == null ? null : JobMaker.MakeJob(JobDefOf.Equip, weapon);
    }
}
