// Part of the stand-in for the game: time assignments, pawn tables and the schedule tab.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Verse;

namespace RimWorld;

public class TimeAssignmentDef : Def
{
    /// <summary>
    /// Builds a fresh texture named after defName on each call, unlike the game, which gives a
    /// solid texture of the def's colour.
    /// </summary>
    public Texture2D ColorTexture => new Texture2D { name = defName };
}

public class PawnColumnDef : Def
{
    public int width = 100;
}

public class PawnTableDef : Def
{
    public List<PawnColumnDef> columns = new List<PawnColumnDef>();
}

public class PawnTable
{
    private readonly List<float> cachedColumnWidths = new List<float>();
    public List<PawnColumnDef> Columns;
    public float HeaderHeight = 50f;
    public Vector2 Size;
    public PawnTable(PawnTableDef def, float rowHeight, int rows)
    {
        Columns = def.columns;
        cachedColumnWidths.AddRange(Columns.Select(c => (float)c.width));
        Size = new Vector2(cachedColumnWidths.Sum(), HeaderHeight + rowHeight * rows);
    }
}

public abstract class MainTabWindow : Window { }

public abstract class MainTabWindow_PawnTable : MainTabWindow
{
    private PawnTable table;
    protected abstract PawnTableDef PawnTableDef { get; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetDirty() => table = null;
    public override void DoWindowContents(Rect fillRect)
    {
        table ??= new PawnTable(PawnTableDef, 30f, Find.CurrentMap.mapPawns.FreeColonists.Count);
        Widgets.Record("PawnTable", new Rect(fillRect.x, fillRect.y, table.Size.x, table.Size.y));
    }
}

public class MainTabWindow_Schedule : MainTabWindow_PawnTable
{
    protected override PawnTableDef PawnTableDef => DefDatabase<PawnTableDef>.GetNamed("Schedule");
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DoWindowContents(Rect fillRect) => base.DoWindowContents(fillRect);
}
