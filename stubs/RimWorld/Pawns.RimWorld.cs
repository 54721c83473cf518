// Part of the stand-in for the game: pawns, their races and the trackers the mods read.
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RimWorld;

public class SkillDef : Def { }

public class SkillRecord
{
    public SkillDef def;
    public int levelInt;
    public float xpSinceLastLevel;
    public int Level => levelInt;
    public float XpRequiredForLevelUp => (levelInt + 1) * 1000f;

    /// <summary>
    /// The direct flag is ignored and xp is added exactly as given, unlike the game, which scales
    /// gained xp by the pawn's learning rate.
    /// </summary>
    public void Learn(float xp, bool direct = false)
    {
        xpSinceLastLevel += xp;
        while (xpSinceLastLevel >= XpRequiredForLevelUp && levelInt < 20) { xpSinceLastLevel -= XpRequiredForLevelUp; levelInt++; }
        while (xpSinceLastLevel < 0f && levelInt > 0) { levelInt--; xpSinceLastLevel += XpRequiredForLevelUp; }
        if (xpSinceLastLevel < 0f) xpSinceLastLevel = 0f;
    }
}

public class Pawn_SkillTracker
{
    public List<SkillRecord> skills = DefDatabase<SkillDef>.AllDefsListForReading.Select(d => new SkillRecord { def = d }).ToList();
    public SkillRecord GetSkill(SkillDef def) => skills.Find(s => s.def == def);
}

public class TraitDef : Def { }
public class BodyTypeDef : Def { }

public class TraitSet
{
    public List<TraitDef> allTraits = new List<TraitDef>();
    public bool HasTrait(TraitDef def) => allTraits.Contains(def);
}

public class Pawn_StoryTracker
{
    public TraitSet traits = new TraitSet();
    public BodyTypeDef bodyType;
}

public class Pawn_WorkSettings
{
    public List<WorkTypeDef> active = new List<WorkTypeDef>();
    public bool WorkIsActive(WorkTypeDef w) => active.Contains(w);
}

public class RecordDef : Def { }

public class Pawn_RecordsTracker
{
    private readonly Dictionary<RecordDef, float> records = new Dictionary<RecordDef, float>();
    public void Increment(RecordDef def) => records[def] = GetValue(def) + 1f;
    public float GetValue(RecordDef def) => records.TryGetValue(def, out float v) ? v : 0f;
}

public class TrainableDef : Def { }

public class Pawn_TrainingTracker
{
    public List<TrainableDef> learned = new List<TrainableDef>();
    public bool HasLearned(TrainableDef td) => learned.Contains(td);
}

public class AbilityDef : Def { }

public class Pawn_AbilityTracker
{
    public List<Ability> abilities = new List<Ability>();
    public void GainAbility(AbilityDef def) => abilities.Add(new Ability { def = def });
}

public class Ideo
{
    public List<PreceptDef> precepts = new List<PreceptDef>();
}

public class PreceptDef : Def
{
    public bool disablesCrampedRoomThoughts;
}

public class Pawn_IdeoTracker
{
    public Ideo Ideo;
}

public static class IdeoUtility
{
    public static bool IdeoDisablesCrampedRoomThoughts(Ideo ideo) => ideo != null && ideo.precepts.Any(p => p.disablesCrampedRoomThoughts);
}

public static class MechanitorUtility
{
    public static Pawn GetOverseer(this Pawn mech) => mech.overseer;
}
