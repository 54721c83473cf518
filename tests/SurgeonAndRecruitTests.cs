/*
 * Checks that surgery goes to the best doctor and that rescued or undowned guests are asked to
 * join. Villager makes a pawn of a random non-hostile faction and makes it a guest of the player.
 * Box expects exactly one open window, and Joined checks both the player faction and that the
 * latest letter points at the pawn. Each test assigns a fresh Current.Game before building pawns.
 */
using System.Linq;
using RimWorld;
using Verse;
using Xunit;

[Collection("host")]
public class SurgeonAndRecruitTests
{
    static Pawn Villager()
    {
        var p = PawnGenerator.GeneratePawn(PawnKindDefOf.Villager, Find.FactionManager.RandomNonHostileFaction());
        p.guest.SetGuestStatus(Faction.OfPlayer);
        return p;
    }
    static Pawn Colonist() => PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, Faction.OfPlayer);
    static Dialog_MessageBox Box() => (Dialog_MessageBox)Find.WindowStack.Windows.Single();
    static void Joined(Pawn p)
    {
        Assert.Same(Faction.OfPlayer, p.Faction);
        Assert.Same(p, Find.LetterStack.LettersListForReading.Last().lookTargets.targets.Single());
    }

    [Fact]
    public void Q1_SurgeryGoesOnlyToTheBestDoctor()
    {
        Current.Game = new Game();
        Pawn Doctor(int level)
        {
            var p = Colonist();
            // Each doctor differs only in Medicine level; Doctor work is enabled so that the work
            // setting never decides the outcome.
            p.skills.GetSkill(SkillDefOf.Medicine).levelInt = level;
            p.workSettings.active.Add(WorkTypeDefOf.Doctor);
            return (Pawn)GenSpawn.Spawn(p, default, Find.CurrentMap);
        }
        // The two doctors are at levels 5 and 10; a villager patient and a mech each get a Surgery
        // bill.
        Pawn poor = Doctor(5), good = Doctor(10), patient = Villager(), mech = (Pawn)ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed("Mech"));
        foreach (var p in new[] { patient, mech }) p.BillStack.AddBill(new Bill(DefDatabase<RecipeDef>.GetNamed("Surgery")));
        WorkGiver_DoBill giver = new();

        // The level 5 doctor is refused because a better doctor is available; the level 10 doctor
        // gets the job, and the log records its score.
        Assert.Null(giver.JobOnThing(poor, patient));
        Assert.NotNull(giver.JobOnThing(good, patient));
        Assert.StartsWith($"Pawn '{good.Name}' has '0.8", Log.Messages.Last());
        // The best doctor as the patient leaves the surgery to the next best.
        var best = Doctor(15);
        best.BillStack.AddBill(new Bill(DefDatabase<RecipeDef>.GetNamed("Surgery")));
        Assert.NotNull(giver.JobOnThing(good, best));

        // Left alone: forced, mech, no surgery.
        Assert.NotNull(giver.JobOnThing(poor, patient, true));
        Assert.NotNull(giver.JobOnThing(poor, mech));
        patient.BillStack.Bills.Insert(0, new Bill(DefDatabase<RecipeDef>.GetNamed("Cook")));
        Assert.NotNull(giver.JobOnThing(poor, patient));
    }

    static Pawn Rescue(Pawn by, bool yes)
    {
        var p = Villager();
        // Starts the join offer; the dialog must open with the pawn's name, and either answer
        // records both rescue thoughts in this order.
        p.mindState.JoinColonyBecauseRescuedBy(by);
        Assert.StartsWith(p.Name + " wants to join", Box().text);
        Box().Click(yes);
        Assert.Equal(new[] { ThoughtDefOf.Rescued, ThoughtDefOf.RescuedMeByOfferingHelp }, p.needs.mood.thoughts.memories.Memories.Select(m => m.def));
        return p;
    }

    [Fact]
    public void R1_RescueeAskedYesJoinsNoFrees()
    {
        Current.Game = new Game();
        var by = Colonist();
        var joined = Rescue(by, true);
        Joined(joined);
        var no = Rescue(by, false);
        // Declining leaves the pawn with neither a faction nor a host faction.
        Assert.Null(no.Faction ?? no.guest.HostFaction);

        // A pawn that has already joined is not asked again, so no window opens.
        joined.mindState.JoinColonyBecauseRescuedBy(by);
        Assert.Empty(Find.WindowStack.Windows);
    }

    [Fact]
    public void R2_UndownedGuestAskedOnSeededRoll()
    {
        Current.Game = new Game();
        var p = Villager();
        p.thingIDNumber = 4; // Rand.ValueSeeded(4 ^ 8976612) is 0.98
        GenSpawn.Spawn(p, default, Find.CurrentMap);
        p.guest.getRescuedThoughtOnUndownedBecauseOfPlayer = true;

        // At the default temperature, undowning yields only a message that points at the pawn,
        // with no dialog.
        p.guest.Notify_PawnUndowned();
        Assert.Same(p, Messages.Live.Last().lookTargets.targets.Single());

        Find.CurrentMap.mapTemperature.OutdoorTemp = 100f; // unsafe outdoors: chance 1
        p.guest.Notify_PawnUndowned();
        // Once the roll passes, the pawn gets only the Rescued thought, and the dialog opens to be
        // answered yes.
        Assert.Equal(ThoughtDefOf.Rescued, p.needs.mood.thoughts.memories.Memories.Single().def);
        Box().Click(true);
        Joined(p);
    }
}
