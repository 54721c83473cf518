/*
 * Runs the FindAGunDamnIt think tree for colonists on row z=5 and checks which job comes out.
 * Think writes the global tick before each call, so the tests set time by hand; a rifle lies at
 * (20,0,5) in both tests.
 */
using RimWorld;
using Verse;
using Verse.AI;
using Xunit;

[Collection("host")]
public class FindAGunTests
{
    private static Pawn Colonist(int x)
    {
        var pawn = PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, Faction.OfPlayer);
        GenSpawn.Spawn(pawn, new IntVec3(x, 0, 5), Find.CurrentMap);
        return pawn;
    }

    private static Job Think(Pawn pawn, int tick)
    {
        Find.TickManager.TicksGame = tick;
        return DefDatabase<ThinkTreeDef>.GetNamed("FindAGunDamnIt").thinkRoot.TryIssueJobPackage(pawn, default).Job;
    }

    [Fact]
    public void F1_WeaponlessPawnPicksUpTheRifleOnlyAfterItsOwnWait()
    {
        Current.Game = new Game();
        var rifle = GenSpawn.Spawn(ThingDef.Named("Gun_Rifle"), new IntVec3(20, 0, 5), Find.CurrentMap);
        Pawn first = Colonist(1), second = Colonist(2);
        // Each pawn's wait is expected to count on its own: first gets nothing at 0 and 999,
        // second nothing at 2001, first the Equip job at 2001 and nothing again at 2002.
        Assert.Null(Think(first, 0));
        Assert.Null(Think(first, 999));
        Assert.Null(Think(second, 2001));
        var job = Think(first, 2001);
        Assert.Equal((JobDefOf.Equip, rifle), (job.def, job.targetA.Thing));
        Assert.Null(Think(first, 2002));
    }

    [Fact]
    public void F2_SubnodesRunOnlyOnceTheHunterLacksAHuntingWeapon()
    {
        Current.Game = new Game();
        GenSpawn.Spawn(ThingDef.Named("Gun_Rifle"), new IntVec3(20, 0, 5), Find.CurrentMap);
        var hunter = Colonist(1);
        hunter.equipment.AddEquipment((ThingWithComps)ThingMaker.MakeThing(ThingDef.Named("Gun_Rifle")));
        Assert.Null(Think(hunter, 0));
        hunter.equipment.Primary = null;
        Assert.Null(Think(hunter, 5000));
        Assert.NotNull(Think(hunter, 7001));
    }
}
