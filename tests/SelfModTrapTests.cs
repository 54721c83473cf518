/*
 * Checks trap rearming, the startup log, and SafePatch. SprungTrap starts a fresh game, places a
 * spike trap at (5,0,5) and sends a hostile colonist from (9,0,9) onto it. It returns the trap, a
 * player colonist at (20,0,20) and the RearmTraps scanner. Armed reads the trap's non-public Armed
 * property through Traverse. The startup test only reads Log.Messages and def values, so it needs
 * no game of its own. The SafePatch test patches a local method with its own Harmony id and
 * removes the patches in a finally block.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using HarmonyLib;
using RimWorld;
using Verse;
using Verse.AI;
using Xunit;

[Collection("host")]
public class SelfModTrapTests
{
    private static T D<T>(string name) where T : Def => DefDatabase<T>.GetNamed(name);
    private static Pawn Spawn(Faction f, int x) => (Pawn)GenSpawn.Spawn(PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, f), new IntVec3(x, 0, x), Find.CurrentMap);

    private static (Thing trap, Pawn pawn, WorkGiver_Scanner giver) SprungTrap()
    {
        Current.Game = new Game();
        var trap = GenSpawn.Spawn(ThingDef.Named("TrapSpike"), new IntVec3(5, 0, 5), Find.CurrentMap);
        // Takes the first faction flagged hostile; the hostile pawn walking onto the trap cell is
        // what springs it.
        Spawn(Find.FactionManager.AllFactionsListForReading.Find(f => f.hostile), 9).pather.StartPath(trap, PathEndMode.OnCell);
        return (trap, Spawn(Faction.OfPlayer, 20), (WorkGiver_Scanner)D<WorkGiverDef>("RearmTraps").Worker);
    }

    private static bool Armed(Thing trap) => Traverse.Create(trap).Property<bool>("Armed").Value;

    [Fact]
    public void S1_SprungTrapStaysMarkedAndIsRearmed()
    {
        var (trap, pawn, giver) = SprungTrap();
        // The same list object is checked again after the job, so the later Count == 0 relies on
        // the manager updating that list in place.
        var marks = trap.Map.designationManager.AllDesignations;
        // The player colonist walks onto the sprung trap; it must stay spawned and unarmed, with
        // exactly one RearmTrap designation.
        pawn.pather.StartPath(trap, PathEndMode.OnCell);
        Assert.True(trap.Spawned && !Armed(trap) && marks.Single().def == D<DesignationDef>("RearmTrap"));
        // Single() requires the scanner to find exactly one potential work thing, which is the
        // marked trap.
        pawn.jobs.StartJob(giver.JobOnThing(pawn, giver.PotentialWorkThingsGlobal(pawn).Single()));
        Assert.True(Armed(trap) && marks.Count == 0);
        Assert.Equal(1f, pawn.records.GetValue(D<RecordDef>("TrapsRearmed")));
    }

    [Fact]
    public void S1_NoRearmWithoutMarkOrReservation()
    {
        var (trap, pawn, giver) = SprungTrap();
        var job = giver.JobOnThing(pawn, trap);
        // The job is made while the trap is marked, and the mark is deleted before the job starts,
        // so the job must end Incompletable.
        trap.Map.designationManager.AllDesignations.Single().Delete();
        pawn.jobs.StartJob(job);
        Assert.Equal(JobCondition.Incompletable, pawn.jobs.lastJobEnd);
        Assert.False(Armed(trap));

        (trap, pawn, giver) = SprungTrap();
        job = giver.JobOnThing(pawn, trap);
        // A second colonist reserves the trap first; the giver then offers no job, and starting
        // the earlier job leaves the trap unarmed.
        Assert.True(Spawn(Faction.OfPlayer, 30).Reserve(trap, job));
        Assert.Null(giver.JobOnThing(pawn, trap));
        pawn.jobs.StartJob(job);
        Assert.False(Armed(trap));
    }

    [Fact]
    public void S2_StartupReport()
    {
        var log = Log.Messages;
        // The report lists each patched method by signature; the two lines after it are the
        // "Prefixes ::" header and the patch entry.
        int i = log.IndexOf("System.Boolean RimWorld.Pawn_NeedsTracker::EnjoysOutdoors()");
        Assert.Equal("Prefixes ::", log[i + 1]);
        Assert.Contains("SelfMod.Patch.RimWorld__Pawn_NeedsTracker::Prefix(", log[i + 2]);
        Assert.True(log.Contains("Transpilers ::") && log.Contains("Postfixes ::"));
        // Startup must already have changed these def values before any test runs.
        Assert.Equal(100, IdeoFoundation.MemeCountRangeAbsolute.max);
        Assert.Equal(-1f, D<ThoughtDef>("IdeoRoleEmpty").stages[0].baseMoodEffect);
        // A comma-separated row is logged for Make_Vest, while no row starts with Make_Helmet.
        Assert.Contains("Make_Vest,make vest,33.6,4.2,100,Crafting", log);
        Assert.DoesNotContain(log, m => m.StartsWith("Make_Helmet"));
        Assert.Contains("Verse.HediffComp", log);
    }

    /// <summary>
    /// NoInlining keeps Seven a real call, so the Harmony postfix takes effect when the test calls
    /// it directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int Seven() => 7;
    /// <summary>
    /// Follows Harmony's __result convention: a postfix that takes the result by ref replaces the
    /// return value with 8.
    /// </summary>
    private static void Eight(ref int __result) => __result = 8;

    [Fact]
    public void S21_SafePatchPatchesFoundAndLogsMissing()
    {
        var harmony = new Harmony("test.safepatch");
        // AccessTools.Method gives null when no method of that name exists, so the "Missing" call
        // passes a null target to SafePatch.
        void SafePatch(string m, HarmonyMethod postfix) => Host.Call("SelfMod.Utility", "SafePatch", harmony, AccessTools.Method(GetType(), m), null, postfix, null, null);
        try
        {
            SafePatch(nameof(Seven), new HarmonyMethod(GetType(), nameof(Eight)));
            Assert.Equal(8, Seven());
            SafePatch("Missing", null);
            // The last log line must be an error whose trace runs through SafePatch, which shows
            // the missing target is logged.
            Assert.Matches(@"^Error: (.|\n)* at SelfMod\.Utility\.SafePatch", Log.Messages.Last());
        }
        finally
        {
            // Runs in finally so that Seven stays unpatched for other tests even when an assertion
            // fails.
            harmony.UnpatchAll(harmony.Id);
        }
    }
}
