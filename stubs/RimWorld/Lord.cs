// Part of the stand-in for the game: the lord that TransporterUtility makes.
using System.Collections.Generic;

namespace Verse.AI.Group;

public class Lord
{
    public List<Pawn> ownedPawns;
}
