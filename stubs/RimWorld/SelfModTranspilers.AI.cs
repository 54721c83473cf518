// Part of the stand-in for the game: the methods SelfMod's transpilers rewrite (S3, S4, S7, S8, S9, S18).

namespace Verse.AI;

public static class Toils_Recipe
{
    // Filler members: the game's closure names number FinishRecipeAndStartStoringProduct fourth in this class.
    private static int filler0, filler1, filler2;

    // The recipe's worker learns its work skill; the products are made at its feet and the last becomes target B, to be stored.
    public static Toil FinishRecipeAndStartStoringProduct()
    {
        var toil = new Toil();
        toil.initAction = () =>
        {
            Pawn actor = toil.actor;
            RecipeDef recipe = actor.jobs.curJob.bill.recipe;
            if (recipe.workSkill != null) actor.skills.GetSkill(recipe.workSkill).Learn(recipe.workAmount);
            foreach (var p in recipe.products)
            {
                Thing product = ThingMaker.MakeThing(p.thingDef);
                product.stackCount = p.count;
                actor.jobs.curJob.targetB = GenSpawn.Spawn(product, actor.Position, actor.Map);
            }
        };
        return toil;
    }
}
