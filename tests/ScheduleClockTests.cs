/*
 * Tests ScheduleClockMod's settings window, its saved settings and the hour line on the schedule
 * tab by reading what the recording widgets drew. Run gives each test a fresh game, a temporary
 * config folder and a new settings object, then restores the old ones, since the settings sit in a
 * static property shared across tests. Draw opens a frame and keeps only the textures.
 */
using System;
using System.IO;
using System.Linq;
using RimWorld;
using UnityEngine;
using Verse;
using Xunit;

[Collection("host")]
public class ScheduleClockTests
{
    static readonly Mod mod = LoadedModManager.ModHandles.Single(m => m.GetType().Name == "ScheduleClockMod");
    static readonly System.Reflection.PropertyInfo settings = mod.GetType().GetProperty("Settings");
    static dynamic S => settings.GetValue(null);
    static Mod NewMod() => (Mod)Activator.CreateInstance(mod.GetType(), mod.Content);

    /// <summary>
    /// Its blank table def has no 'Timetable' column, so the tab is expected to draw nothing and
    /// log a line naming it.
    /// </summary>
    class NoTimetable : MainTabWindow_Schedule { protected override PawnTableDef PawnTableDef => new(); }

    // A fresh game, settings and settings folder, restored after.
    static void Run(Action test)
    {
        Current.Game = new Game();
        var (boot, folder) = (S, GenFilePaths.ConfigFolderPath);
        GenFilePaths.ConfigFolderPath = Directory.CreateTempSubdirectory().FullName;
        settings.SetValue(null, Activator.CreateInstance(settings.PropertyType));
        try { test(); }
        finally { Directory.Delete(GenFilePaths.ConfigFolderPath, true); GenFilePaths.ConfigFolderPath = folder; settings.SetValue(null, boot); }
    }

    static Drawn[] Draw(Action<Rect> contents)
    {
        Widgets.NewFrame();
        contents(new Rect(0, 10, 900, 600));
        return Widgets.Recorded.Where(d => d.kind == "Texture").ToArray();
    }

    [Fact]
    public void K1_SettingsWindow() => Run(() =>
    {
        (Widgets.TypeInto[0], Widgets.TypeInto[1], Widgets.TypeInto[2], Widgets.TypeInto[3]) = ("20", "255", "0", "0");
        Widgets.Click.Add(0);
        Draw(mod.DoSettingsWindowContents);
        Assert.Equal((false, 10, new Color(1, 0, 0)), ((bool)S.PluginEnabled, (int)S.LineThickness, (Color)S.LineColor));
        (Widgets.SlideTo[0], Widgets.SlideTo[1]) = (0.5f, 0.25f);
        Draw(mod.DoSettingsWindowContents);
        var bar = Draw(mod.DoSettingsWindowContents);
        Assert.Equal("JoySleepWorkAnythingWhiteTex", string.Concat(bar.Select(d => d.text).Distinct()));
        Assert.Equal(bar[0].rect.xMax, bar[^2].rect.x, 3);
        // The marker is expected 10 wide, a quarter of the first segment in, and half red, after
        // slider 0 moves to 0.5 and slider 1 to 0.25.
        Assert.Equal((new Rect(bar[0].rect.x + bar[0].rect.width / 4, 66, 10, 100), new Color(0.5f, 0, 0)), (bar[^1].rect, bar[^1].color));
        (Widgets.DragTo[0], Widgets.TypeInto[1]) = (new Color(0, 0, 1), "9");
        Draw(mod.DoSettingsWindowContents);
        Assert.Equal(new Color(0, 0, 1), (Color)S.LineColor);
    });

    [Fact]
    public void K2_SettingsPersist() => Run(() =>
    {
        var (writer, c) = (NewMod(), new Color(0.2f, 0.4f, 0.6f));
        (S.PluginEnabled, S.LineThickness, S.LineColor) = (false, 7, c);
        writer.WriteSettings();
        Assert.Matches("(?s)<Enabled>.*<LineThickness>.*<LineColor>", File.ReadAllText(Directory.GetFiles(GenFilePaths.ConfigFolderPath).Single()));
        NewMod();
        Assert.Equal((false, 7, c), ((bool)S.PluginEnabled, (int)S.LineThickness, (Color)S.LineColor));
    });

    [Fact]
    public void K3_ScheduleLine() => Run(() =>
    {
        var w = new MainTabWindow_Schedule();
        w.SetDirty();
        Assert.Empty(Draw(new NoTimetable().DoWindowContents));
        Assert.Contains("'Timetable'", Log.Messages.Last());
        (Find.TickManager.TicksGame, S.LineThickness, S.LineColor) = (45000, 4, Color.black);
        Draw(w.DoWindowContents);
        GenSpawn.Spawn(PawnGenerator.GeneratePawn(PawnKindDefOf.Colonist, Faction.OfPlayer), default, Find.CurrentMap);
        w.SetDirty();
        var line = Assert.Single(Draw(w.DoWindowContents));
        // At tick 45000 the hour is 45000 % 60000 / 2500 = 18, so x = 140 + 480 * 18 / 24 = 500;
        // height 30 is the one 30-high row for the spawned colonist, after SetDirty rebuilt the
        // table.
        Assert.Equal((new Rect(140 + 480 * 18 / 24, 60, 4, 30), Color.black), (line.rect, line.color));
        S.PluginEnabled = false;
        Assert.Empty(Draw(w.DoWindowContents));
    });
}
