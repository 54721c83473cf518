// Part of the stand-in for the game: the methods SelfMod's second set of transpilers rewrite (S10, S14, S20).
using System.Collections.Generic;
using Verse;
using Verse.AI;

namespace RimWorld;

public class Frame : Building
{
    public ThingOwner resourceContainer;
    public Frame() { resourceContainer = new ThingOwner(this); }
}

public class JobDriver_ConstructFinishFrame : JobDriver
{
    // Filler members: the game's closure names number MakeNewToils fifth in this class.
    private int filler0, filler1, filler2;

    public override bool TryMakePreToilReservations(bool errorOnFailed) => pawn.Reserve(job.targetA, job);

    protected override IEnumerable<Toil> MakeNewToils()
    {
        var build = new Toil();
        build.initAction = () => build.actor.records.Increment(null);
        build.tickAction = () => build.actor.jobs.curDriver.ReadyForNextToil();
        yield return build;
    }
}

public static class LoadTransportersJobUtility
{
    public static Thing FindThingToLoad(Pawn p, Thing transporter) => null;
}

public class PawnRenderer
{
    public Pawn pawn;
    public void DrawBodyApparel() { }
}

public class PawnGraphicSet
{
    public Pawn pawn;
    public void ResolveApparelGraphics() { }
}
