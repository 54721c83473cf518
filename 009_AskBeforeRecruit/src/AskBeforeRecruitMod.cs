/*
 * Registers the mod and applies every Harmony patch attribute in this assembly at load.
 */
using HarmonyLib;
using RimWorld;
using Verse;

namespace AskBeforeRecruit;

public class AskBeforeRecruitMod: Mod
{
    public AskBeforeRecruitMod(ModContentPack pack) : base(pack)
    {
        var harmony = new Harmony("AskBeforeRecruitMod");
        harmony.PatchAll();
    }
}
