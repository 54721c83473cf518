// Part of the stand-in for the game: recipes, bills, stats and the bill work giver.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Verse.AI;
using Verse;

namespace RimWorld;

public class SkillRequirement
{
    public SkillDef skill;
    public int minLevel;
}

public interface IBillGiver
{
    BillStack BillStack { get; }
}

public class BillStack
{
    public IBillGiver billGiver;
    public List<Bill> Bills = new List<Bill>();
    public BillStack(IBillGiver giver) { billGiver = giver; }
    public void AddBill(Bill bill) => Bills.Add(bill);
}

public partial class Bill
{
    public RecipeDef recipe;
    public IntRange allowedSkillRange = new IntRange(0, 20);
    public Bill(RecipeDef recipe) { this.recipe = recipe; }
}

public class Corpse : ThingWithComps, IBillGiver
{
    public Pawn InnerPawn;
    private BillStack bills;
    public BillStack BillStack => bills ??= new BillStack(this);
}

public class StatDef : Def
{
    public SkillDef skill;
    public float defaultBaseValue, perSkillLevel;
}

public static class StatExtension
{
    // A plain stat: the base value plus a share per level of the stat's skill.
    public static float GetStatValue(this Thing thing, StatDef stat, bool applyPostProcess = true, int cacheStaleAfterTicks = -1) =>
        stat.defaultBaseValue + ((thing as Pawn)?.skills?.GetSkill(stat.skill)?.Level ?? 0) * stat.perSkillLevel;
}

public static class StatWorker_MarketValue
{
    public static float CalculatedBaseMarketValue(BuildableDef def, ThingDef stuffDef) =>
        ((ThingDef)def).baseMarketValue + (stuffDef?.baseMarketValue ?? 0f) * ((ThingDef)def).costStuffCount;
}

public abstract class WorkGiver { }

public class WorkGiverDef : Def
{
    public System.Type giverClass;
    private WorkGiver worker;
    public WorkGiver Worker => worker ??= (WorkGiver)System.Activator.CreateInstance(giverClass);
}

public abstract class WorkGiver_Scanner : WorkGiver
{
    public virtual IEnumerable<Thing> PotentialWorkThingsGlobal(Pawn pawn) => Enumerable.Empty<Thing>();
    public virtual Job JobOnThing(Pawn pawn, Thing t, bool forced = false) => null;
}

public class WorkGiver_DoBill : WorkGiver_Scanner
{
    // The job for the first bill of the giver that the pawn may do.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Job JobOnThing(Pawn pawn, Thing thing, bool forced = false)
    {
        if (!(thing is IBillGiver giver)) return null;
        var bill = giver.BillStack.Bills.FirstOrDefault(b => b.recipe.PawnSatisfiesSkillRequirements(pawn));
        return bill == null ? null : new Job { def = JobDefOf.DoBill, targetA = thing, bill = bill };
    }
}

[DefOf] public static class JobDefOf { public static JobDef DoBill, Equip, TakeInventory; }
