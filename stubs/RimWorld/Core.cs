// Part of the stand-in for the game: defs, the def database, logging, translation and mod classes.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using RimWorld;

namespace Verse;

public class Def
{
    public string defName = "UnnamedDef", label;
    public override string ToString() => defName;
}

public static class DefDatabase<T> where T : Def
{
    private static readonly List<T> defs = new List<T>();
    public static List<T> AllDefsListForReading => defs;
    public static IEnumerable<T> AllDefs => defs;
    public static void Add(T def) => defs.Add(def);
    public static T GetNamedSilentFail(string defName) => defs.Find(d => d.defName == defName);
    public static T GetNamed(string defName, bool errorOnFail = true)
    {
        T def = GetNamedSilentFail(defName);
        if (def == null && errorOnFail) Log.Error($"Failed to find {typeof(T)} named {defName}.");
        return def;
    }
}

[AttributeUsage(AttributeTargets.Class)]
public class StaticConstructorOnStartup : Attribute { }

public static class Log
{
    public static readonly List<string> Messages = new List<string>();
    private static void Add(string kind, string text)
    {
        lock (Messages) Messages.Add(kind + text);
        Console.WriteLine(kind + text);
    }
    public static void Message(string text) => Add("", text);
    public static void Error(string text) => Add("Error: ", text);
    public static void ResetMessageCount() { }
}

public struct NamedArgument
{
    public object arg;
    public string label;
    public NamedArgument(object arg, string label) { this.arg = arg; this.label = label; }
    public static implicit operator NamedArgument(string s) => new NamedArgument(s, null);
}

public struct TaggedString
{
    private readonly string text;
    public TaggedString(string text) { this.text = text; }
    public static implicit operator string(TaggedString t) => t.text;
    public static implicit operator TaggedString(string s) => new TaggedString(s);
    public override string ToString() => text;
    public TaggedString Formatted(params NamedArgument[] args) => Translator.Fill(text, args);
    public TaggedString CapitalizeFirst() => string.IsNullOrEmpty(text) ? this : char.ToUpper(text[0]) + text.Substring(1);
    public TaggedString AdjustedFor(Pawn p, string pawnSymbol = "PAWN") => Formatted(p.Named(pawnSymbol));
}

public static class Translator
{
    public static readonly Dictionary<string, string> Keyed = new Dictionary<string, string>();
    public static TaggedString Translate(this string key, params NamedArgument[] args) =>
        Fill(Keyed.TryGetValue(key, out string s) ? s : key, args);

    // Fills {0}, {1} … by position and {NAME} or {NAME_label} by the argument's label.
    public static string Fill(string text, NamedArgument[] args) => Regex.Replace(text, @"\{(\w+?)(_\w+)?\}", m =>
    {
        string key = m.Groups[1].Value;
        int i = int.TryParse(key, out int n) ? n : Array.FindIndex(args, a => a.label != null && a.label.Equals(key, StringComparison.OrdinalIgnoreCase));
        return i >= 0 && i < args.Length ? NamedArgumentUtility.Text(args[i].arg) : m.Value;
    });
}

public static class NamedArgumentUtility
{
    public static NamedArgument Named(this object arg, string label) => new NamedArgument(arg, label);
    public static string Text(object o) => o switch { Thing t => t.LabelShort, Faction f => f.Name, _ => o?.ToString() };
}

public static class Rand
{
    private static Random random = new Random();
    public static float Value => (float)random.NextDouble();
    public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    public static bool Chance(float chance) => chance >= 1f || (chance > 0f && Value < chance);
    public static float ValueSeeded(int seed) => (float)new Random(seed).NextDouble();
    public static T RandomElement<T>(this IEnumerable<T> items)
    {
        var list = items.ToList();
        return list.Count == 0 ? default : list[Range(0, list.Count)];
    }
}

public struct IntRange
{
    public int min, max;
    public IntRange(int min, int max) { this.min = min; this.max = max; }
}

public struct FloatRange
{
    public float min, max;
    public FloatRange(float min, float max) { this.min = min; this.max = max; }
    public bool Includes(float f) => f >= min && f <= max;
}

public class ModContentPack
{
    public string RootDir, Name, PackageId;
    public List<System.Reflection.Assembly> assemblies = new List<System.Reflection.Assembly>();
}

public abstract class Mod
{
    private ModSettings modSettings;
    public ModContentPack Content { get; }
    public Mod(ModContentPack content) { Content = content; }
    public T GetSettings<T>() where T : ModSettings, new()
    {
        if (modSettings == null)
        {
            modSettings = new T { Mod = this };
            Scribe.LoadSettings(modSettings);
        }
        return (T)modSettings;
    }
    public virtual void WriteSettings() => modSettings?.Write();
    public virtual void DoSettingsWindowContents(UnityEngine.Rect inRect) { }
    public virtual string SettingsCategory() => "";
}

public abstract class ModSettings
{
    public Mod Mod;
    public virtual void ExposeData() { }
    public void Write() => Scribe.SaveSettings(this);
}

public static class LoadedModManager
{
    public static readonly List<ModContentPack> RunningMods = new List<ModContentPack>();
    public static readonly List<Mod> ModHandles = new List<Mod>();
    public static List<ModContentPack> RunningModsListForReading => RunningMods;
}

public static class ModsConfig
{
    public static bool RoyaltyActive, BiotechActive;
}

public static class ModLister
{
    public static bool RoyaltyInstalled => ModsConfig.RoyaltyActive;
}

public static class LongEventHandler
{
    internal static List<Action> queue;
    // While loading, actions wait for the end of loading; afterwards they run at once.
    public static void ExecuteWhenFinished(Action action)
    {
        if (queue != null) queue.Add(action);
        else action();
    }
}
