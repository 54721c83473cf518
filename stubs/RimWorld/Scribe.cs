// Part of the stand-in for the game: mod settings saved to and read from an XML file per mod.
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Verse;

public enum LoadSaveMode { Inactive, Saving, LoadingVars }

public static class GenFilePaths
{
    // A setting of the stand-in: where mod settings files go.
    public static string ConfigFolderPath = Path.Combine(Path.GetTempPath(), "RimWorldStandIn", "Config");
    public static string SettingsFile(ModSettings s) => Path.Combine(ConfigFolderPath, $"Mod_{s.Mod.Content.PackageId}_{s.GetType().Name}.xml");
}

public static class Scribe
{
    public static LoadSaveMode mode;
    internal static XmlElement node;

    internal static void SaveSettings(ModSettings settings)
    {
        var doc = new XmlDocument();
        node = (XmlElement)doc.AppendChild(doc.CreateElement("SettingsBlock"));
        mode = LoadSaveMode.Saving;
        settings.ExposeData();
        mode = LoadSaveMode.Inactive;
        Directory.CreateDirectory(GenFilePaths.ConfigFolderPath);
        doc.Save(GenFilePaths.SettingsFile(settings));
    }

    internal static void LoadSettings(ModSettings settings)
    {
        string file = GenFilePaths.SettingsFile(settings);
        if (!File.Exists(file)) return;
        var doc = new XmlDocument();
        doc.Load(file);
        node = doc.DocumentElement;
        mode = LoadSaveMode.LoadingVars;
        settings.ExposeData();
        mode = LoadSaveMode.Inactive;
    }
}

public static class Scribe_Values
{
    public static void Look<T>(ref T value, string label, T defaultValue = default)
    {
        if (Scribe.mode == LoadSaveMode.Saving)
        {
            // Every value is written even when it equals defaultValue, unlike the game, which
            // leaves such values out unless forced.
            Scribe.node.AppendChild(Scribe.node.OwnerDocument.CreateElement(label)).InnerText = System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        else if (Scribe.mode == LoadSaveMode.LoadingVars)
        {
            string text = Scribe.node[label]?.InnerText;
            if (text == null) value = defaultValue;
            else if (typeof(T) == typeof(Color))
            {
                var p = text.Trim('R', 'G', 'B', 'A', '(', ')').Split(',');
                float F(int i) => float.Parse(p[i], CultureInfo.InvariantCulture);
                value = (T)(object)new Color(F(0), F(1), F(2), F(3));
            }
            else value = (T)System.Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
