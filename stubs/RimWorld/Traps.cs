// Part of the stand-in for the game: traps that spring on a pawn stepping on them.
using Verse;

namespace RimWorld;

public class Building_Trap : Building
{
    public virtual void Spring(Pawn p)
    {
        if (def.building == null || def.building.trapDestroyOnSpring) Destroy();
    }
}
