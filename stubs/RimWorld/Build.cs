// Part of the stand-in for the game: placing a building (ShowStorageOnBuilding's target).
using Verse;

namespace RimWorld;

public class Designator_Build
{
    public BuildableDef entDef;
    public Designator_Build(BuildableDef entDef) { this.entDef = entDef; }

    protected void DrawPlaceMouseAttachments(float curX, ref float curY)
    {
        foreach (var cost in entDef.costList)
        {
            Widgets.Label(new UnityEngine.Rect(curX, curY, 100f, 29f), cost.count.ToString());
            curY += 29f;
        }
    }
}
