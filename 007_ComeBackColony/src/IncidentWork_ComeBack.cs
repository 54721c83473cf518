/*
 * Returns a colonist held by another faction to the player's map as a random incident, either by a
 * skip ability or by a skill roll that may bring gifts. RandomKidnappedColonist picks the colonist
 * and records how they escape in a PawnBackData entry in the shared candidates list. CanFireNowSub
 * and TryExecuteWorker both call it, and the cached entry makes the execute step act on the
 * colonist the fire check already chose. TryExecuteWorker then frees the colonist from their
 * captors, drops their ransom letters, cheers the free colonists and sends them to ComeBack or
 * ComeBackBySkip.
 */
using RimWorld;
using RimWorld.Planet;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Verse;
using Verse.AI.Group;

namespace ComeBackColony
{
    /// <summary>
    /// An incident worker that can only fire while some humanlike player-faction pawn is in a
    /// faction's kidnapped list and a random roll picks one of them.
    /// </summary>
    public class IncidentWork_ComeBack : IncidentWorker
    {
        /// <summary>
        /// Holds the candidates from the last selection pass, and an entry marked back is reused as
        /// the cached choice by later calls until TryExecuteWorker clears the list.
        /// </summary>
        private static List<PawnBackData> candidates = new();

        /// <summary>
        /// Number of ticks the skip entry effecter is maintained after the colonist arrives.
        /// </summary>
        private const int TimeoutTicks = 60000;

        /// <summary>
        /// Calling RandomKidnappedColonist here both tests and caches the choice, so a failed roll
        /// blocks the incident for this check.
        /// </summary>
        protected override bool CanFireNowSub(IncidentParms parms)
        {
            return RandomKidnappedColonist() != null && base.CanFireNowSub(parms);
        }

        /// <summary>
        /// Gives zero weight when no faction holds a humanlike player-faction pawn, using the same
        /// filter as the candidate scan, so the incident is not drawn with nobody to return.
        /// </summary>
        public override float BaseChanceThisGame
        {
            get
            {
                List<Pawn> list = new List<Pawn>();
                
                var allFactions = Find.FactionManager.AllFactionsListForReading;
                for (int i = 0; i < allFactions.Count; i++)
                {
                    var kidnappedPawns = allFactions[i].kidnapped.KidnappedPawnsListForReading;
                    for (int j = 0; j < kidnappedPawns.Count; j++)
                    {
                        var pawn = kidnappedPawns[j];
                        if (pawn.Faction == Faction.OfPlayer && pawn.RaceProps.Humanlike)
                        {
                            list.Add(pawn);
                        }
                    }
                }

                if (!list.Any())
                {
                    return 0f;
                }

                return base.BaseChanceThisGame;
            }
        }

        /// <summary>
        /// The colonist is only taken out of the captor's list after an entry cell is confirmed, so
        /// every later step works on a pawn no faction still holds.
        /// </summary>
        protected override bool TryExecuteWorker(IncidentParms parms)
        {
            Map map = (Map)parms.target;
            PawnBackData pawnData = RandomKidnappedColonist();
            if (pawnData == null || pawnData.pawn == null) return false;
            // Without an entry cell the colonist stays held, so no one is lost.
            if (!RCellFinder.TryFindRandomPawnEntryCell(out _, map, 0.6f, false, null)) return false;
            // Clearing drops the cached entry so the next incident rolls a fresh colonist;
            // pawnData is already held locally.
            candidates.Clear();
            
            // Not null here, because RandomKidnappedColonist only returns the cached entry while a
            // captor holds it and otherwise builds the list from kidnapped lists.
            Faction faction = FactionWhichKidnapped(pawnData.pawn);
            faction.kidnapped.RemoveKidnappedPawn(pawnData.pawn);
            // Ransom letters are removed only once the colonist is really freed.
            var letters = Find.LetterStack.LettersListForReading;
            for (int k = 0; k < letters.Count; k++)
            {
                if (letters[k] is ChoiceLetter_RansomDemand letter && letter.kidnapped == pawnData.pawn)
                {
                    Find.LetterStack.RemoveLetter(letter);
                }
            }
            var pawns = map.mapPawns.FreeColonists;
            foreach (var item in pawns)
            {
                // Each free colonist on this map gains the CBC_HappyWithComing memory, including
                // on the skip path.
                item.needs.mood.thoughts.memories.TryGainMemory(ThoughtDef.Named("CBC_HappyWithComing"));
            }
            
            // A skill is set only by a successful Come roll, so a null skill means the Royalty
            // skip ability was chosen.
            if (pawnData.skill != null)
            {
                ComeBack(pawnData.pawn, pawnData.skill, map);
            }
            else
            {
                ComeBackBySkip(pawnData.pawn, pawnData.ability, map);
            }

            return true;
        }

        /// <summary>
        /// Fills the colonist's inventory with gifts chosen by skill, spawns them at a fresh entry
        /// cell and sends a letter whose text key is built from the skill name.
        /// </summary>
        public void ComeBack(PawnBackData pawn, SkillDef skill, Map map)
        {
            List<Thing> loots = GetLoots(skill);
            if (loots.Any())
            {
                // Gifts go into the inventory before spawning so the colonist carries them in.
                pawn.pawn.inventory.innerContainer.TryAddRangeOrTransfer(loots, true, false);
            }
            IntVec3 intVec;
            if (RCellFinder.TryFindRandomPawnEntryCell(out intVec, map, 0.6f, false, null))
            {
                GenSpawn.Spawn(pawn.pawn, intVec, map);
                
                Faction friend = Find.FactionManager.RandomNonHostileFaction();
                // A Social escape also spawns a new Villager of the player faction on the same
                // cell and names it in the letter; other skills name a random non-hostile faction
                // instead.
                if (skill == SkillDefOf.Social)
                {
                    var recruit = GenSpawn.Spawn(PawnGenerator.GeneratePawn(PawnKindDefOf.Villager, Find.FactionManager.OfPlayer), intVec, map);
                    Find.LetterStack.ReceiveLetter("PawnComeBackColony".Translate(pawn.pawn.Label), ("PawnBack_" + skill.defName).Translate().Formatted(pawn.pawn.Named("Backer"), recruit.Named("Backer2")), LetterDefOf.PositiveEvent, pawn.pawn);
                }
                else
                {
                    Find.LetterStack.ReceiveLetter("PawnComeBackColony".Translate(pawn.pawn.Label), ("PawnBack_" + skill.defName).Translate().Formatted(pawn.pawn.Named("Backer"), friend.Named("Faction")), LetterDefOf.PositiveEvent, pawn.pawn);
                }
            }
        }

        /// <summary>
        /// Builds the gift for a skill, and Social or any other skill gives an empty list. Mining
        /// picks one of five fixed stacks at random, for example 250 silver or 10 gold.
        /// </summary>
        public List<Thing> GetLoots(SkillDef skill)
        {
            List<Thing> loots = new List<Thing>();
            switch (skill.defName)
            {
                case "Melee":
                    var thing = ThingMaker.MakeThing(ThingDefOf.Pemmican);
                    thing.stackCount = 75;
                    loots.Add(thing);
                    break;
                case "Intellectual":
                    loots.Add(BookUtility.MakeBook(ArtGenerationContext.Outsider));
                    break;
                case "Mining":
                    List<ThingDefCountClass> stacks = new();
                    stacks.Add(new(ThingDefOf.Steel, 75));
                    stacks.Add(new(ThingDefOf.Silver, 250));
                    stacks.Add(new(ThingDefOf.ComponentIndustrial, 10));
                    stacks.Add(new(ThingDefOf.Plasteel, 20));
                    stacks.Add(new(ThingDefOf.Gold, 10));
                    var stack = stacks.RandomElement();
                    Thing loot = ThingMaker.MakeThing(stack.thingDef);
                    loot.stackCount = stack.count;
                    loots.Add(loot);
                    break;
            }
            return loots;
        }

        /// <summary>
        /// Spawns the colonist at an entry cell and attaches a skip entry effect to the chosen
        /// ability, held for TimeoutTicks, before sending the letter.
        /// </summary>
        public void ComeBackBySkip(PawnBackData pawn, Ability ability, Map map)
        {
            IntVec3 intVec;
            if (RCellFinder.TryFindRandomPawnEntryCell(out intVec, map, 0.6f, false, null))
            {
                GenSpawn.Spawn(pawn.pawn, intVec, map);
                ability.AddEffecterToMaintain(EffecterDefOf.Skip_Entry.Spawn(intVec, map, 1f), intVec, TimeoutTicks);
                Find.LetterStack.ReceiveLetter("PawnComeBackColony".Translate(pawn.pawn.Label), "PawnSkipToHome".Translate().Formatted(pawn.pawn.Named("Backer")), LetterDefOf.PositiveEvent, pawn.pawn);
            }
        }

        /// <summary>
        /// Returns the chosen colonist with back set and either ability or skill filled in, or null
        /// when every roll fails.
        /// </summary>
        private PawnBackData RandomKidnappedColonist()
        {
            // A candidate already marked back is reused while still held, so repeated calls return
            // the same colonist until the list is cleared or the colonist is freed another way.
            var cache = candidates.Find(c => c.back);
            if (cache != null && cache.pawn != null && FactionWhichKidnapped(cache.pawn) != null)
            {
                return cache;
            }

            // A fresh pass rebuilds the list from every faction's kidnapped pawns; the implicit
            // operator wraps each Pawn as an entry with back false.
            candidates.Clear();
            var allFactions = Find.FactionManager.AllFactionsListForReading;
            for (int i = 0; i < allFactions.Count; i++)
            {
                var kidnappedPawns = allFactions[i].kidnapped.KidnappedPawnsListForReading;
                for (int j = 0; j < kidnappedPawns.Count; j++)
                {
                    var pawn = kidnappedPawns[j];
                    if (pawn.Faction == Faction.OfPlayer && pawn.RaceProps.Humanlike)
                    {
                        candidates.Add(pawn);
                    }
                }
            }
            
            PawnBackData result = null;
            // With Royalty active, the first candidate owning Farskip or Skip is taken at once and
            // the skill rolls are skipped.
            if (ModsConfig.RoyaltyActive)
            {
                foreach (var item in candidates)
                {
                    Ability ability = item.pawn.abilities.abilities.Find(a => a.def.defName == "Farskip" || a.def.defName == "Skip");
                    if (ability != null)
                    {
                        result = item;
                        item.back = true;
                        item.ability = ability;
                        break;
                    }
                }
            }
            
            // The skills are tried in this order, each against every candidate in turn, and the
            // first success ends the search. A colonist with level 10 Melee therefore has a 50%
            // chance before any Intellectual roll happens.
            List<SkillDef> skills = new List<SkillDef>();
            skills.Add(SkillDefOf.Melee);
            skills.Add(SkillDefOf.Intellectual);
            skills.Add(SkillDefOf.Mining);
            skills.Add(SkillDefOf.Social);
            foreach (var skill in skills)
            {
                if(result == null)
                {
                    foreach (var item in candidates)
                    {
                        if (Come(item, skill))
                        {
                            result = item;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Rolls a chance of level times 0.05, so level 0 never succeeds, level 10 succeeds half
        /// the time and level 20 always succeeds. On success it stores the skill and marks the
        /// entry back.
        /// </summary>
        public bool Come(PawnBackData pawn, SkillDef skill)
        {
            if (Rand.Chance(pawn.pawn.skills.GetSkill(skill).Level * 0.05f))
            {
                pawn.skill = skill;
                pawn.back = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the faction whose kidnapped list holds the pawn, or null when none does.
        /// </summary>
        private Faction FactionWhichKidnapped(Pawn pawn)
        {
            return Find.FactionManager.AllFactionsListForReading.Find(x => x.kidnapped.KidnappedPawnsListForReading.Contains(pawn));
        }
    }

    /// <summary>
    /// Records one candidate and how they return; skill and ability stay null until a roll or
    /// ability check fills them.
    /// </summary>
    public class PawnBackData
    {
        public Pawn pawn;

        public SkillDef skill;

        public Ability ability;

        /// <summary>
        /// Marks the entry chosen, which is what the cache lookup in RandomKidnappedColonist
        /// searches for.
        /// </summary>
        public bool back = false;

        /// <summary>
        /// Lets a bare Pawn be used where an entry is expected, such as in candidates.Add and the
        /// ComeBack calls, by making a new entry with only pawn set.
        /// </summary>
        public static implicit operator PawnBackData(Pawn p) => new()
        {
            pawn = p
        };
    }
}
