/*
 * Applies every Harmony patch in this assembly once, from a static constructor that RimWorld runs
 * at startup through the StaticConstructorOnStartup attribute.
 */
using HarmonyLib;
using System.Reflection;
using Verse;

namespace QualitySurgeon
{
    [StaticConstructorOnStartup]
    public class ModInitializer
    {
        static ModInitializer()
        {
            // Initialisiere Harmony
            var harmony = new Harmony("de.valvano.rimworld.mod.qualitysurgeron");

            // Patch alle Klassen in der Assembly
            harmony.PatchAll(Assembly.GetExecutingAssembly());
        }
    }
}
