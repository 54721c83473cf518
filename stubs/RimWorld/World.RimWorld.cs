// Part of the stand-in for the game: the game state behind Find, factions, letters, windows, needs.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Verse;

namespace RimWorld;

public class FactionDef : Def
{
    public bool isPlayer, rescueesCanJoin;
}

public class Faction
{
    public FactionDef def;
    public string Name;
    public bool hostile;
    public KidnappedPawnsTracker kidnapped = new KidnappedPawnsTracker();
    public bool IsPlayer => def != null && def.isPlayer;
    public static Faction OfPlayer => Find.FactionManager.OfPlayer;
    /// <summary>
    /// Hostility comes from one flag on either side, unlike the game, which reads the goodwill
    /// relation between the two factions.
    /// </summary>
    public bool HostileTo(Faction other) => other != null && other != this && (hostile || other.hostile);
    public override string ToString() => Name;
}

public class FactionManager
{
    private readonly List<Faction> factions = new List<Faction>();
    public List<Faction> AllFactionsListForReading => factions;
    public Faction OfPlayer => factions.Find(f => f.IsPlayer);
    public void Add(Faction f) => factions.Add(f);
    public Faction RandomNonHostileFaction() => factions.Where(f => !f.IsPlayer && !f.HostileTo(OfPlayer)).RandomElement();
}

public class KidnappedPawnsTracker
{
    private readonly List<Pawn> kidnappedPawns = new List<Pawn>();
    public List<Pawn> KidnappedPawnsListForReading => kidnappedPawns;
    public void Kidnap(Pawn pawn)
    {
        if (pawn.Spawned) pawn.DeSpawn();
        kidnappedPawns.Add(pawn);
    }
    public void RemoveKidnappedPawn(Pawn pawn) => kidnappedPawns.Remove(pawn);
}

public static class FactionUtility
{
    public static bool IsPlayerSafe(this Faction faction) => faction != null && faction.IsPlayer;
}

public class LetterDef : Def { }

public class Letter
{
    public TaggedString label;
    public LookTargets lookTargets;
}

public class ChoiceLetter : Letter
{
    public TaggedString text;
}

public class ChoiceLetter_RansomDemand : ChoiceLetter
{
    public Pawn kidnapped;
}

public class LetterStack
{
    private readonly List<Letter> letters = new List<Letter>();
    public List<Letter> LettersListForReading => letters;
    public void ReceiveLetter(Letter let) => letters.Add(let);
    /// <summary>
    /// Ignores the letter def and always builds a plain ChoiceLetter, unlike the game, whose def
    /// picks the letter's class.
    /// </summary>
    public void ReceiveLetter(TaggedString label, TaggedString text, LetterDef textLetterDef, LookTargets lookTargets = null) =>
        ReceiveLetter(new ChoiceLetter { label = label, text = text, lookTargets = lookTargets });
    public void RemoveLetter(Letter let) => letters.Remove(let);
}

public class MessageTypeDef : Def { }

public class Message
{
    public LookTargets lookTargets;
}

public static class Messages
{
    public static readonly List<Message> Live = new List<Message>();
    /// <summary>
    /// Keeps only the look targets and drops the text, type and history flag, unlike the game,
    /// which shows the text on screen.
    /// </summary>
    public static void Message(string text, LookTargets lookTargets, MessageTypeDef def, bool historical = true) =>
        Live.Add(new Message { lookTargets = lookTargets });
}

public class ThoughtStage
{
    public float baseMoodEffect;
}

public class ThoughtDef : Def
{
    public List<ThoughtStage> stages = new List<ThoughtStage>();
    public static ThoughtDef Named(string defName) => DefDatabase<ThoughtDef>.GetNamed(defName);
}

public class Thought_Memory
{
    public ThoughtDef def;
}

public class MemoryThoughtHandler
{
    public List<Thought_Memory> Memories = new List<Thought_Memory>();
    public void TryGainMemory(ThoughtDef def, Pawn otherPawn = null) => Memories.Add(new Thought_Memory { def = def });
}

public class ThoughtHandler
{
    public MemoryThoughtHandler memories = new MemoryThoughtHandler();
}

public class Need_Mood
{
    public ThoughtHandler thoughts = new ThoughtHandler();
}

public class Pawn_NeedsTracker
{
    private Pawn pawn;
    public Need_Mood mood = new Need_Mood();
    public Pawn_NeedsTracker(Pawn pawn) { this.pawn = pawn; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool EnjoysOutdoors() => pawn == null || !pawn.story.traits.HasTrait(TraitDefOf.Undergrounder);
}

public class EffecterDef : Def
{
    public Effecter Spawn(IntVec3 target, Map map, float scale = 1f) => new Effecter { def = this, cell = target };
}

public class Ability
{
    public AbilityDef def;
    public List<(Effecter effecter, IntVec3 cell, int ticks)> maintainedEffecters = new List<(Effecter, IntVec3, int)>();
    public void AddEffecterToMaintain(Effecter eff, IntVec3 target, int ticks, Map map = null) => maintainedEffecters.Add((eff, target, ticks));
}
