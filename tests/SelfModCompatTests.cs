/*
 * Checks compatibility patches against a hosted game: each test assigns a fresh Current.Game,
 * spawns pawns on Find.CurrentMap and asserts on game state afterwards. Two tests reach patch
 * methods by type and method name through Host.Call, passing an object array that mirrors the
 * patch's parameters and reading its slots back once the call returns. The helpers depend on
 * Current.Game and the current map, so each test assigns Current.Game before using them. The
 * "host" collection puts these classes in one xUnit collection, so their tests don't run in
 * parallel with one another.
 */
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using Verse;
using Verse.AI;
using Xunit;

[Collection("host")]
public class SelfModCompatTests
{
    static Pawn Spawn(Pawn p, int x) => (Pawn)GenSpawn.Spawn(p, new IntVec3(x, 0, 5), Find.CurrentMap);
    static Pawn Colonist() => PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, Faction.OfPlayer);
    /// <summary>
    /// Builds a pawn kind from an ad-hoc ThingDef with a bare RaceProperties instead of looking one
    /// up in the def database.
    /// </summary>
    static Pawn Animal() => PawnGenerator.GeneratePawn(new PawnKindDef { race = new ThingDef { thingClass = typeof(Pawn), race = new RaceProperties() } }, Faction.OfPlayer);

    [Fact]
    public void S5_PawnWithoutStoryPassesKijin2()
    {
        Current.Game = new Game();
        // The array mirrors the patch's parameters, and Host.Call can write changed values back
        // into it, so args[1] still being 0.5f shows the patch left the value alone for this pawn.
        var args = new object[] { null, 0.5f, Animal() };
        Host.Call("Kijin2.Kijin2DarkMatterPatch", "Kijin2DarkMatter_Patch", args);
        Assert.Equal(0.5f, args[1]);
    }

    [Fact]
    public void S10_FrameFinishesWithoutDroppingItsResources()
    {
        Current.Game = new Game();
        var wall = new ThingDef { defName = "Wall" };
        var frame = (Frame)GenSpawn.Spawn(new Frame { toBuild = wall }, new IntVec3(3, 0, 3), Find.CurrentMap);
        frame.resourceContainer.TryAdd(ThingMaker.MakeThing(ThingDefOf.Steel));
        // The assertions follow StartJob directly, so the construct-finish job is expected to
        // complete within this call.
        Spawn(Colonist(), 1).jobs.StartJob(JobMaker.MakeJob(new JobDef { driverClass = typeof(JobDriver_ConstructFinishFrame) }, frame));
        Assert.True(frame.Destroyed);
        // Only the wall may stand on the cell; a dropped Steel stack would add a second def to the
        // sequence and fail the comparison.
        Assert.Equal(new[] { wall }, frame.Position.GetThingList(Find.CurrentMap).Select(t => t.def));
    }

    [Fact]
    public void S13_DraftableAnimalsGoToStopsBesideTheColonist()
    {
        Current.Game = new Game();
        var colonist = Spawn(Colonist(), 5);
        var animal = Spawn(Animal(), 20);
        var args = new object[] { Enumerable.Empty<Gizmo>(), animal };
        // The postfix gets the empty gizmo list and the animal; its result lands in args[0], and
        // the last Command_Action in that result is the one invoked.
        Host.Call("DraftableAnimals.Pawn_GetGizmos_Patch", "Postfix", args);
        ((IEnumerable<Gizmo>)args[0]).OfType<Command_Action>().Last().action();
        // The colonist stands at (5,0,5), so the stop beside them is (6,0,5), reached from the
        // animal's start at x = 20.
        Assert.Equal(new IntVec3(6, 0, 5), animal.Position);
    }

    [Fact]
    public void S14_HumanlikeNonColonistIsSkippedLikeAColonist()
    {
        Current.Game = new Game();
        var animal = Animal();
        var transporter = new Transporter { leftToLoad = { Colonist(), PawnGenerator.GeneratePawn(PawnKindDefOf.Villager), animal } };
        // leftToLoad holds a player colonist, a villager and the animal in that order; getting the
        // animal back means both humanlike entries were skipped.
        Assert.Same(animal, LoadTransportersJobUtility.FindThingToLoad(Spawn(Colonist(), 1), transporter));
    }

    [Fact]
    public void S20_FemaleBodyTypeBecomesFemaleBB()
    {
        Current.Game = new Game();
        string Draw(BodyTypeDef body)
        {
            var pawn = Colonist();
            pawn.story.bodyType = body;
            var graphics = new PawnGraphicSet { pawn = pawn, apparel = { new ThingDef { defName = "Parka" } } };
            graphics.ResolveApparelGraphics();
            new PawnRenderer { pawn = pawn, graphics = graphics }.DrawBodyApparel();
            // Joins the resolved apparel graphic with the kind of the last recorded draw, so one
            // string covers both the graphic path and the body drawn.
            return graphics.apparelGraphics[0] + " " + Widgets.Recorded.Last().kind;
        }
        Assert.Equal("Parka_FemaleBB FemaleBB", Draw(BodyTypeDefOf.Female));
        Assert.Equal("Parka_Male Male", Draw(BodyTypeDefOf.Male));
    }
}
