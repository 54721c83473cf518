// The start: boots the stand-in game with the ten mod folders, exactly as the tests do; the log prints as it goes.
using System;
using Verse;

Root.Boot(Root.TheTenMods);
Console.WriteLine($"Loaded {LoadedModManager.RunningMods.Count - 1} mods with {LoadedModManager.ModHandles.Count} Mod classes.");
