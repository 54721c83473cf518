// Part of the stand-in for the game: recipes, bills, stats and the bill work giver.
using System.Collections.Generic;
using System.Linq;

namespace Verse;

public class RecipeDef : Def
{
    public List<IngredientCount> ingredients = new List<IngredientCount>();
    public List<ThingDefCountClass> products = new List<ThingDefCountClass>();
    public List<ThingDef> recipeUsers = new List<ThingDef>();
    public List<RimWorld.SkillRequirement> skillRequirements = new List<RimWorld.SkillRequirement>();
    public RimWorld.SkillDef workSkill;
    public float workAmount, surgerySuccessChanceFactor = 1f;
    public bool isSurgery;
    public bool IsSurgery => isSurgery;
    public IEnumerable<ThingDef> AllRecipeUsers => recipeUsers.Concat(DefDatabase<ThingDef>.AllDefs.Where(d => d.recipes.Contains(this))).Distinct();
    public float WorkAmountTotal(ThingDef stuffDef) => workAmount;
    public bool PawnSatisfiesSkillRequirements(Pawn pawn) => skillRequirements.All(r => pawn.skills != null && pawn.skills.GetSkill(r.skill).Level >= r.minLevel);
}

public class IngredientCount
{
    public ThingFilter filter = new ThingFilter();
    public float count = 1f;
    public float GetBaseCount() => count;
}

public class ThingFilter
{
    public List<ThingDef> thingDefs = new List<ThingDef>();
    public IEnumerable<ThingDef> AllowedThingDefs => thingDefs;
}
