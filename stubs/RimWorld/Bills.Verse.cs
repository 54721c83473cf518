// Part of the stand-in for the game: recipes, bills, stats and the bill work giver.
using RimWorld;

namespace Verse;

public partial class Pawn : IBillGiver
{
    private BillStack bills;
    public BillStack BillStack => bills ??= new BillStack(this);
}
