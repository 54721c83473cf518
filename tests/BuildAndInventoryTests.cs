using System.Reflection;
using RimWorld;
using UnityEngine;
using Verse;
using Xunit;

[Collection("host")]
public class BuildAndInventoryTests
{
    static Pawn Holder(Faction faction, bool holding)
    {
        var pawn = PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, faction);
        GenSpawn.Spawn(pawn, new IntVec3(4, 0, 7), Find.CurrentMap);
        if (holding) pawn.inventory.innerContainer.TryAdd(ThingMaker.MakeThing(ThingDefOf.Steel));
        return pawn;
    }

    [Fact]
    public void B1_CostLineReadsNeededOverStored()
    {
        Current.Game = new Game();
        var steel = ThingMaker.MakeThing(ThingDefOf.Steel);
        steel.stackCount = 75;
        GenSpawn.Spawn(steel, new IntVec3(1, 0, 1), Find.CurrentMap);
        var wall = new ThingDef { costList = { new ThingDefCountClass(ThingDefOf.Steel, 10) } };
        Widgets.NewFrame();
        // The method is non-public, so reflection calls it with two zero floats; after NewFrame
        // the cost line must be the only widget recorded, reading the wall's 10 steel over the 75
        // lying on the map.
        typeof(Designator_Build).GetMethod("DrawPlaceMouseAttachments", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(new Designator_Build(wall), new object[] { 0f, 0f });
        Assert.Equal("10/75", Assert.Single(Widgets.Recorded).text);
    }

    [Fact]
    public void D1_DropInventoryGizmoDropsAllAtPositionHeld()
    {
        Current.Game = new Game();
        var pawn = Holder(Faction.OfPlayer, true);
        var drop = Assert.IsType<Command_Action>(Assert.Single(pawn.inventory.GetGizmos()));
        Assert.Equal("Drop inventory", drop.defaultLabel);
        Assert.Equal("UI/Down_Arrow", drop.icon.name);
        drop.action();
        Assert.Empty(pawn.inventory.innerContainer);
        Assert.Contains(new IntVec3(4, 0, 7).GetThingList(Find.CurrentMap), t => t.def == ThingDefOf.Steel);
    }

    [Fact]
    public void D1_NoGizmoForOtherFactionOrEmptyInventory()
    {
        Current.Game = new Game();
        // Find(f => f.hostile) yields the Pirates faction added by the Game constructor.
        Assert.Empty(Holder(Find.FactionManager.AllFactionsListForReading.Find(f => f.hostile), true).inventory.GetGizmos());
        Assert.Empty(Holder(Faction.OfPlayer, false).inventory.GetGizmos());
    }
}
