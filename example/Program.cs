// The start: boots the stand-in game with the ten mod folders (the tests' host also loads stubs/Mods); the log prints as it goes.
using System;
using Verse;

Root.Boot(Root.TheTenMods);
Console.WriteLine($"Loaded {LoadedModManager.RunningMods.Count - 1} mods with {LoadedModManager.ModHandles.Count} Mod classes.");
