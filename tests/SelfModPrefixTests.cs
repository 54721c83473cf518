/*
 * Checks prefix patches by calling game methods directly and asserting on the changed result, each
 * test starting from a fresh Current.Game. Pawns come from named PawnKindDefs, default to the
 * player faction and spawn at the default cell; Build places a named ThingDef at (5,0,5). Several
 * tests call the same method twice, once before and once after changing a single input, so the
 * patch's condition is tested on both sides.
 */
using System.Collections.Generic;
using RimWorld;
using Verse;
using Verse.AI;
using Xunit;

[Collection("host")]
public class SelfModPrefixTests
{
    private static Pawn Spawn(string kind, Faction f = null) =>
        (Pawn)GenSpawn.Spawn(PawnGenerator.GeneratePawn(DefDatabase<PawnKindDef>.GetNamed(kind), f ?? Faction.OfPlayer), default, Find.CurrentMap);

    private static Thing Build(string def) => GenSpawn.Spawn(ThingDef.Named(def), new IntVec3(5, 0, 5), Find.CurrentMap);

    [Fact]
    public void S6_MemeMaxIs100()
    {
        Current.Game = new Game();
        // MemeCountRangeAbsolute is static and outlives the test, so it is restored before the
        // assertion; a failing assert cannot leave the changed range behind.
        var saved = IdeoFoundation.MemeCountRangeAbsolute;
        IdeoFoundation.MemeCountRangeAbsolute = new IntRange(2, 5);
        var range = Dialog_ChooseMemes.MemeCountRangeAbsolute;
        IdeoFoundation.MemeCountRangeAbsolute = saved;
        // The minimum of 2 passes through from the foundation, while the maximum comes back as 100
        // instead of 5.
        Assert.Equal(new IntRange(2, 100), range);
    }

    [Fact]
    public void S11_NoDeconstructWithoutSkills()
    {
        Current.Game = new Game();
        // Runs the same deconstruct scenario without and with skills; the door should be destroyed
        // exactly when the pawn is skilled.
        foreach (bool skilled in new[] { false, true })
        {
            var pawn = Spawn("Colonist");
            if (!skilled) pawn.skills = null;
            var door = Build("Door");
            pawn.jobs.StartJob(JobMaker.MakeJob(DefDatabase<JobDef>.GetNamed("Deconstruct"), door));
            Assert.Equal(skilled, door.Destroyed);
        }
    }

    [Fact]
    public void S12_LoadJobForHumanlikeOrHaulers()
    {
        Current.Game = new Game();
        var pod = Build("TransportPod");
        var giver = new JobGiver_LoadTransporters();
        var dog = Spawn("Husky");
        // An untrained dog gets no load job; once it has learned Haul, both the dog and a colonist
        // get a job that targets the pod.
        Assert.Null(giver.TryIssueJobPackage(dog, default).Job);
        dog.training.learned.Add(DefDatabase<TrainableDef>.GetNamed("Haul"));
        foreach (var p in new[] { dog, Spawn("Colonist") })
            Assert.Equal(pod, giver.TryIssueJobPackage(p, default).Job.targetA.Thing);
    }

    [Fact]
    public void S15_OutdoorsRules()
    {
        Current.Game = new Game();
        var pawn = Spawn("Colonist");
        Assert.True(pawn.needs.EnjoysOutdoors());
        // An ideo precept that disables cramped-room thoughts turns outdoor enjoyment off.
        pawn.ideo.Ideo = new Ideo { precepts = { new PreceptDef { disablesCrampedRoomThoughts = true } } };
        Assert.False(pawn.needs.EnjoysOutdoors());
        // The ideo is cleared first so that the Undergrounder trait alone decides the last check.
        pawn.ideo.Ideo = null;
        pawn.story.traits.allTraits.Add(TraitDefOf.Undergrounder);
        Assert.False(pawn.needs.EnjoysOutdoors());
    }

    [Fact]
    public void S16_NoWanderToDoor()
    {
        Current.Game = new Game();
        var pawn = Spawn("Colonist");
        // The door's cell (5,0,5) is refused, while the open neighbour (6,0,5) is accepted.
        Assert.False(RCellFinder.CanWanderToCell(Build("Door").Position, pawn));
        Assert.True(RCellFinder.CanWanderToCell(new IntVec3(6, 0, 5), pawn));
    }

    [Fact]
    public void S17_LordKeepsNonRoamers()
    {
        Current.Game = new Game();
        var colonist = Spawn("Colonist");
        var dog = Spawn("Husky");
        var pawns = new List<Pawn> { colonist, Spawn("Colonist", new Faction()), dog, Spawn("Muffalo") };
        // From a player colonist, a colonist of a new faction, a husky and a player-faction
        // muffalo, only the colonist and the husky remain, in that order.
        Assert.Equal(new[] { colonist, dog }, TransporterUtility.MakeLordsAsAppropriate(pawns).ownedPawns);
    }

    [Fact]
    public void S19_FeverIsImmunizable()
    {
        Current.Game = new Game();
        var set = new HediffSet();
        Assert.False(set.HasImmunizableNotImmuneHediff());
        // A hediff whose def is named TP_Fever is enough for the set to count as having an
        // immunizable, not yet immune hediff.
        set.hediffs.Add(new Hediff { def = new HediffDef { defName = "TP_Fever" } });
        Assert.True(set.HasImmunizableNotImmuneHediff());
    }
}
