// Part of the stand-in for the game: placing a building (ShowStorageOnBuilding's target).
using System.Runtime.CompilerServices;
using UnityEngine;
using Verse;

namespace RimWorld;

public class Designator_Build
{
    public BuildableDef entDef;
    public Designator_Build(BuildableDef entDef) { this.entDef = entDef; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void DrawPlaceMouseAttachments(float curX, ref float curY)
    {
        // Filler locals: ShowStorageOnBuilding's transpiler reads the cost text from local 9.
#pragma warning disable CS0168
        int f0, f1, f2, f3, f4, f5, f6;
#pragma warning restore CS0168
        foreach (var cost in entDef.costList)
        {
            string text = cost.count.ToString();
            int stored = Find.CurrentMap.resourceCounter.GetCount(cost.thingDef);
            GUI.color = stored < cost.count ? Color.red : Color.white;
            Widgets.Label(new Rect(curX, curY, 100f, 29f), text);
            curY += 29f;
        }
        GUI.color = Color.white;
    }
}
