/*
 * Applies every Harmony patch in this assembly once, when the game runs static constructors at
 * startup.
 */
using HarmonyLib;
using System.Reflection;
using Verse;

namespace ShowStorageOnBuilding
{
    [StaticConstructorOnStartup]
    internal static class HarmonyPatcher
    {
        static HarmonyPatcher()
        {
            Harmony = new Harmony("belnoro.ShowStorageOnBuilding");
            Harmony.PatchAll(Assembly.GetExecutingAssembly());
        }

        public static Harmony Harmony { get; private set; }
    }
}
