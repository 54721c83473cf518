// Part of the stand-in for the game: the DefOf classes the mods name, bound by field name at startup.
using Verse;

namespace RimWorld;

[DefOf] public static class ThingDefOf { public static ThingDef Pemmican, Steel, Silver, ComponentIndustrial, Plasteel, Gold; }
[DefOf] public static class SkillDefOf { public static SkillDef Melee, Intellectual, Mining, Social, Medicine, Construction; }
[DefOf] public static class ThoughtDefOf { public static ThoughtDef Rescued, RescuedMeByOfferingHelp; }
[DefOf] public static class PawnKindDefOf { public static PawnKindDef Colonist, Villager; }
[DefOf] public static class LetterDefOf { public static LetterDef PositiveEvent; }
[DefOf] public static class MessageTypeDefOf { public static MessageTypeDef NeutralEvent; }
[DefOf] public static class EffecterDefOf { public static EffecterDef Skip_Entry; }
[DefOf] public static class StatDefOf { public static StatDef MedicalSurgerySuccessChance; }
[DefOf] public static class WorkTypeDefOf { public static WorkTypeDef Doctor; }
[DefOf] public static class PawnCapacityDefOf { public static PawnCapacityDef Manipulation, Moving; }
[DefOf] public static class GameConditionDefOf { public static GameConditionDef ToxicFallout, NoxiousHaze; }
[DefOf] public static class TraitDefOf { public static TraitDef Undergrounder; }
[DefOf] public static class HediffDefOf { public static HediffDef Hypothermia; }
[DefOf] public static class BodyTypeDefOf { public static BodyTypeDef Male, Female; }
[DefOf] public static class TimeAssignmentDefOf { public static TimeAssignmentDef Anything, Work, Joy, Sleep, Meditate; }
