// Part of the stand-in for the game: the methods SelfMod's prefixes and postfixes patch (S6, S11, S12, S15-S17, S19).
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System;
using Verse.AI;
using Verse;

namespace RimWorld;

public static class IdeoFoundation
{
    public static IntRange MemeCountRangeAbsolute = new IntRange(1, 4);
}

public class Dialog_ChooseMemes : Window
{
    public static IntRange MemeCountRangeAbsolute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => IdeoFoundation.MemeCountRangeAbsolute;
    }
}

public class JobDriver_Deconstruct : JobDriver
{
    public float workDone;
    public override bool TryMakePreToilReservations(bool errorOnFailed) => pawn.Reserve(job.targetA, job);
    protected override IEnumerable<Toil> MakeNewToils()
    {
        yield return new Toil { defaultCompleteMode = ToilCompleteMode.Never, tickAction = TickAction };
    }
    // Each tick adds work; the building comes down once the work reaches its total.
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void TickAction()
    {
        if (++workDone < 10f) return;
        TargetThingA.Destroy();
        ReadyForNextToil();
    }
}

public class JobGiver_LoadTransporters : ThinkNode_JobGiver
{
    protected override Job TryGiveJob(Pawn pawn)
    {
        var pod = pawn.Map.listerThings.Find(t => t.def == ThingDef.Named("TransportPod"));
        return pod == null ? null : JobMaker.MakeJob(DefDatabase<JobDef>.GetNamed("LoadTransporters"), pod);
    }
}

public static partial class RCellFinder
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CanWanderToCell(IntVec3 c, Pawn pawn, IntVec3 root = default, Func<Pawn, IntVec3, IntVec3, bool> validator = null, int tryIndex = 0, Danger maxDanger = Danger.Some) =>
        c.x >= 0 && c.z >= 0 && c.x < pawn.Map.Size.x && c.z < pawn.Map.Size.z;
}

public enum Danger { Some }

public static class TransporterUtility
{
    // Filler members: the game's closure names number MakeLordsAsAppropriate eighth in this class.
    private static int filler0, filler1, filler2, filler3, filler4, filler5, filler6;

    public static Verse.AI.Group.Lord MakeLordsAsAppropriate(List<Pawn> pawns) => new Verse.AI.Group.Lord { ownedPawns = pawns.Where(x => x.IsColonist).ToList() };
}
