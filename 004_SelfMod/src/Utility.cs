/*
 * Harmony extension that applies a patch only when the target was found. A null method logs an
 * error with the current stack trace and returns instead of reaching Harmony.Patch.
 */
using HarmonyLib;
using System.Reflection;
using Verse;

namespace SelfMod {
    public static class Utility {

        public static void SafePatch(
                this Harmony harmony,
                MethodBase m,
                HarmonyMethod prefix = null,
                HarmonyMethod postfix = null,
                HarmonyMethod transpiler = null,
                HarmonyMethod finalizer = null) {
            if (m == null) {
                Log.Error($"Cannot Find Method To Patch For \n" + System.Environment.StackTrace);
                return;
            }
            harmony.Patch(m, prefix, postfix, transpiler, finalizer);
        }
    }
}
