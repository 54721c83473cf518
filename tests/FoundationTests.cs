/*
 * Checks two mods through the shared host: ATReforged's android test and the skill-loss patch.
 */
using ATReforged;
using RimWorld;
using Verse;
using Xunit;

[Collection("host")]
public class FoundationTests
{
    [Fact]
    public void A1_AndroidIsTheRaceOnAndroidTiersMechanicalList()
    {
        Current.Game = new Game();
        var pawn = PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, Faction.OfPlayer);
        Assert.False((bool)Host.Call("Androids.Utilities.ATR", "IsATAndroid", pawn));
        // Human, the generated colonist's race, is listed as mechanical; finally clears the static
        // list for the other tests.
        ATReforged_Settings.isConsideredMechanical.Add("Human");
        try
        {
            Assert.True((bool)Host.Call("Androids.Utilities.ATR", "IsATAndroid", pawn));
        }
        finally
        {
            ATReforged_Settings.isConsideredMechanical.Clear();
        }
    }

    [Fact]
    public void N1_DecayChangesNothingWhileGainStillCounts()
    {
        Assert.Contains("No Skill Loss mod loaded v.1.0.0.3.", Log.Messages);
        var skill = new SkillRecord { def = SkillDefOf.Melee, levelInt = 5, xpSinceLastLevel = 100f };
        skill.Learn(-500f);
        Assert.Equal((5, 100f), (skill.Level, skill.xpSinceLastLevel));
        skill.Learn(7000f);
        // Learn(-500) is expected to change nothing; 100 xp plus 7000 ending at level 6 with 1100
        // left means 6000 xp went to reaching level 6.
        Assert.Equal((6, 1100f), (skill.Level, skill.xpSinceLastLevel));
    }
}
