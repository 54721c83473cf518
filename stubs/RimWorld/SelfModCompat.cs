// Part of the stand-in for the game: the methods SelfMod's second set of transpilers rewrite (S10, S14, S20).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Verse.AI;
using Verse;

namespace RimWorld;

public class Frame : Building
{
    public ThingOwner resourceContainer;
    public ThingDef toBuild;
    public Frame() { resourceContainer = new ThingOwner(this); }
}

public class JobDriver_ConstructFinishFrame : JobDriver
{
    // Filler members: the game's closure names number MakeNewToils fifth in this class.
    private int filler0, filler1, filler2;

    public override bool TryMakePreToilReservations(bool errorOnFailed) => pawn.Reserve(job.targetA, job);

    protected override IEnumerable<Toil> MakeNewToils()
    {
        var build = Toils_General.Wait(100);
        build.tickAction = () => build.actor.skills?.GetSkill(SkillDefOf.Construction).Learn(1f);
        yield return build;
        var finish = new Toil();
        finish.initAction = () =>
        {
            Pawn actor = finish.actor;
            var frame = (Frame)actor.jobs.curJob.targetA.Thing;
            Map map = frame.Map;
            IntVec3 cell = frame.Position;
            // What is left in the frame drops where it stood.
            frame.resourceContainer.TryDropAll(cell, map);
            frame.Destroy();
            GenSpawn.Spawn(frame.toBuild, cell, map).SetFaction(actor.Faction);
        };
        yield return finish;
    }
}

public class Transporter : Building
{
    public List<Thing> leftToLoad = new List<Thing>();
}

public static class LoadTransportersJobUtility
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Thing FindThingToLoad(Pawn p, Transporter transporter)
    {
        // Filler locals: the patch reads the candidate pawn from local 14.
#pragma warning disable CS0219
        int f0 = 0, f1 = 0, f2 = 0, f3 = 0, f4 = 0, f5 = 0, f6 = 0, f7 = 0, f8 = 0, f9 = 0, f10 = 0, f11 = 0;
        foreach (Thing t in transporter.leftToLoad)
        {
            // Colonists and the colony's mechs board on their own.
            if (t is Pawn pawn && (pawn.IsColonist || pawn.IsColonyMech)) continue;
            if (p.CanReserve(t)) return t;
        }
        return null;
    }
}

public class PawnGraphicSet
{
    public Pawn pawn;
    public List<ThingDef> apparel = new List<ThingDef>();
    public List<string> apparelGraphics = new List<string>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResolveApparelGraphics()
    {
        apparelGraphics.Clear();
        foreach (ThingDef a in apparel) apparelGraphics.Add(a.defName + "_" + pawn.story.bodyType.defName);
    }
}

public class PawnRenderer
{
    public Pawn pawn;
    public PawnGraphicSet graphics;

    // Each apparel graphic is drawn on the mesh of the pawn's body type.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DrawBodyApparel()
    {
        foreach (string path in graphics.apparelGraphics) Widgets.Record(pawn.story.bodyType.defName, default, path);
    }
}
