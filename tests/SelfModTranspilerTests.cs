/*
 * Checks transpiled game methods by calling them directly from a fresh Current.Game and asserting
 * results that depend on the inserted branches. Pawns spawn by PawnKindDef name for the player
 * faction at (x,0,5), so tests can place two pawns a known distance apart. Several tests make the
 * same call twice, before and after nulling a pawn tracker, so one test covers both the guarded
 * path and the unguarded one.
 */
using System.Linq;
using RimWorld;
using Verse;
using Verse.AI;
using Xunit;

[Collection("host")]
public class SelfModTranspilerTests
{
    private static Pawn Spawn(string kind, int x = 5) =>
        (Pawn)GenSpawn.Spawn(PawnGenerator.GeneratePawn(DefDatabase<PawnKindDef>.GetNamed(kind), Faction.OfPlayer), new IntVec3(x, 0, 5), Find.CurrentMap);

    [Fact]
    public void S3_PawnWithoutSkillsMayStartABill()
    {
        Current.Game = new Game();
        var bill = new Bill(DefDatabase<RecipeDef>.GetNamed("Make_Pemmican")) { allowedSkillRange = new IntRange(3, 20) };
        var pawn = Spawn("Colonist");
        // The generated colonist falls outside the 3 to 20 skill range and is refused; once skills
        // is null, the same bill is allowed.
        Assert.False(bill.PawnAllowedToStartAnew(pawn));
        pawn.skills = null;
        Assert.True(bill.PawnAllowedToStartAnew(pawn));
    }

    [Fact]
    public void S4_PawnWithoutSkillsFinishesARecipeWithoutLearning()
    {
        Current.Game = new Game();
        var pawn = Spawn("Colonist");
        var recipe = DefDatabase<RecipeDef>.GetNamed("Make_Pemmican");
        // The toil reads the bill from the actor's current job, so curJob and actor are both set
        // before initAction is invoked directly.
        pawn.jobs.curJob = new Job { bill = new Bill(recipe) };
        var toil = Toils_Recipe.FinishRecipeAndStartStoringProduct();
        toil.actor = pawn;
        toil.initAction();
        // The first run, with skills present, grants the recipe's work skill 700 xp.
        Assert.Equal(700f, pawn.skills.GetSkill(recipe.workSkill).xpSinceLastLevel);
        pawn.skills = null;
        // The second run has no skills to train; it must still finish, and the count of 2 covers
        // the product of both runs.
        toil.initAction();
        Assert.Equal(2, Find.CurrentMap.listerThings.Count(t => t.def == ThingDefOf.Pemmican));
    }

    [Fact]
    public void S7_AnimalIsOfferedFoodFromABuilding()
    {
        Current.Game = new Game();
        var animal = Spawn("Alpaca");
        var dispenser = GenSpawn.Spawn(ThingDef.Named("FoodDispenser"), new IntVec3(9, 0, 9), Find.CurrentMap);
        // The dispenser at (9,0,9) is the only food on the map, and the animal must be offered it
        // as its own best source.
        Assert.Same(dispenser, FoodUtility.BestFoodSourceOnMap(animal, animal));
    }

    [Fact]
    public void S8_OnlyTreesBlockConstructionAmongPlants()
    {
        Current.Game = new Game();
        // An oak tree blocks construction, while the bush on the next check does not.
        Assert.True(GenConstruct.BlocksConstruction(null, ThingMaker.MakeThing(ThingDef.Named("Plant_TreeOak"))));
        // The bush is the original's measure: unpatched, it blocks.
        Assert.False(GenConstruct.BlocksConstruction(null, ThingMaker.MakeThing(ThingDef.Named("Plant_Bush"))));
    }

    [Fact]
    public void S9_PawnWithoutWorkSettingsSkipsTheWorkCheck()
    {
        Current.Game = new Game();
        var pawn = Spawn("Colonist");
        var steel = ThingMaker.MakeThing(ThingDefOf.Steel);
        // The colonist is not assigned to a blank WorkTypeDef, so it is refused; with workSettings
        // null, that work check is skipped.
        Assert.False(GenConstruct.CanConstruct(steel, pawn, new WorkTypeDef()));
        pawn.workSettings = null;
        Assert.True(GenConstruct.CanConstruct(steel, pawn, new WorkTypeDef()));
    }

    [Fact]
    public void S18_TakesSevenFoodForAnAnimal()
    {
        Current.Game = new Game();
        // One stack of 10 pemmican sits at (9,0,9), so the job can take from a single source.
        GenSpawn.Spawn(ThingMaker.MakeThing(ThingDefOf.Pemmican), new IntVec3(9, 0, 9), Find.CurrentMap).stackCount = 10;
        var job = WorkGiver_InteractAnimal.TakeFoodForAnimalInteractJob(Spawn("Colonist"), Spawn("Alpaca", 7));
        // With the colonist at x = 5 and the alpaca at x = 7, the job is TakeInventory for 7 of
        // the 10.
        Assert.Equal((JobDefOf.TakeInventory, 7), (job.def, job.count));
    }
}
