/*
 * Drives the CBC_ComeBack incident worker on fresh games. Held puts a colonist into the captives
 * list of the second faction, Fire requires both CanFireNow and TryExecute to succeed, and the
 * tests then read the pawn's map, inventory, the captives list, mood memories and the newest
 * letter. The expected story follows the captive: melee 20 brings pemmican, a Skip ability with
 * Royalty active skips home, and social skill brings a recruit.
 */
using System.Linq;
using RimWorld;
using Verse;
using Xunit;

[Collection("host")]
public class ComeBackTests
{
    static IncidentWorker Worker => DefDatabase<IncidentDef>.GetNamed("CBC_ComeBack").Worker;
    static IncidentParms Parms => new IncidentParms { target = Find.CurrentMap };
    static string Text => ((ChoiceLetter)Find.LetterStack.LettersListForReading.Last()).text;

    static Pawn New() => PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, Faction.OfPlayer);

    static Pawn Held(SkillDef skill)
    {
        var p = New();
        if (skill != null) p.skills.GetSkill(skill).levelInt = 20;
        // Index 1 is Pirates, the second faction the Game constructor adds.
        Find.FactionManager.AllFactionsListForReading[1].kidnapped.Kidnap(p);
        return p;
    }

    static void Fire()
    {
        Assert.True(Worker.CanFireNow(Parms));
        Assert.True(Worker.TryExecute(Parms));
    }

    [Fact]
    public void C1_KidnappedFighterComesHomeWithPemmican()
    {
        Current.Game = new Game();
        Assert.Equal(0f, Worker.BaseChanceThisGame);
        Assert.False(Worker.CanFireNow(Parms));
        var home = (Pawn)GenSpawn.Spawn(New(), new IntVec3(9, 0, 9), Find.CurrentMap);
        var p = Held(SkillDefOf.Melee);
        // After firing, the comes-back letter must be the only one left, so the incident is
        // expected to remove this ransom demand.
        Find.LetterStack.ReceiveLetter(new ChoiceLetter_RansomDemand { kidnapped = p });
        Fire();
        Assert.Equal(Find.CurrentMap, p.Map);
        Assert.Equal((ThingDefOf.Pemmican, 75), p.inventory.innerContainer.Select(t => (t.def, t.stackCount)).Single());
        Assert.Empty(Find.FactionManager.AllFactionsListForReading[1].kidnapped.KidnappedPawnsListForReading);
        Assert.Equal("CBC_HappyWithComing", home.needs.mood.thoughts.memories.Memories.Single().def.defName);
        Assert.Equal(p.LabelShort + " comes back", Find.LetterStack.LettersListForReading.Single().label);
        Assert.Equal(p.LabelShort + " fought free of the captors and, helped by Outlanders, came home carrying food.", Text);
    }

    [Fact]
    public void C1_SkipperSkipsHomeWithRoyalty_SocialBringsRecruit()
    {
        Current.Game = new Game();
        var p = Held(null);
        p.abilities.GainAbility(DefDatabase<AbilityDef>.GetNamed("Skip"));
        // ModsConfig is static, so Royalty is reset in finally to keep it from leaking into the
        // other tests sharing the host.
        ModsConfig.RoyaltyActive = true;
        try { Fire(); }
        finally { ModsConfig.RoyaltyActive = false; }
        var (eff, cell, _) = p.abilities.abilities[0].maintainedEffecters.Single();
        Assert.Equal((EffecterDefOf.Skip_Entry, p.Position, p.Position), (eff.def, eff.cell, cell));
        Assert.Equal(p.LabelShort + " skipped out of captivity and straight home.", Text);

        var s = Held(SkillDefOf.Social);
        Fire();
        // The recruit is found as the other pawn on the social captive's cell.
        var v = s.Position.GetThingList(Find.CurrentMap).OfType<Pawn>().Single(x => x != s);
        Assert.Equal((Faction.OfPlayer, "Villager"), (v.Faction, v.kindDef.defName));
        Assert.Equal(s.LabelShort + " talked the way out and came home with " + v.LabelShort + ", who joins the colony.", Text);
    }

    [Fact]
    public void C1_CheckAloneKeepsLetter_FreedPickDropped_NoEntryCellKeepsCaptive()
    {
        Current.Game = new Game();
        var kidnapped = Find.FactionManager.AllFactionsListForReading[1].kidnapped;
        var p = Held(SkillDefOf.Melee);
        Find.LetterStack.ReceiveLetter(new ChoiceLetter_RansomDemand { kidnapped = p });
        Assert.True(Worker.CanFireNow(Parms));
        Assert.Single(Find.LetterStack.LettersListForReading);

        // p leaves the captives list but keeps its letter, and q is the one fired for: q must come
        // home while p stays unspawned.
        kidnapped.RemoveKidnappedPawn(p); // ransomed before the incident fires
        var q = Held(SkillDefOf.Melee);
        Fire();
        Assert.Equal((null, Find.CurrentMap), (p.Map, q.Map));

        var r = Held(SkillDefOf.Melee);
        // A size of 50 by 0 cells is expected to leave no entry cell, so TryExecute fails and r
        // stays captive.
        Find.CurrentMap.Size = new IntVec3(50, 1, 0);
        Assert.False(Worker.TryExecute(Parms));
        Assert.Contains(r, kidnapped.KidnappedPawnsListForReading);
    }
}
