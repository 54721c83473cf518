// Part of the stand-in for the game: the game state behind Find, factions, letters, windows, needs.
using System.Collections.Generic;
using System;
using RimWorld;
using UnityEngine;

namespace Verse;

public class Game
{
    public TickManager tickManager = new TickManager();
    public FactionManager factionManager = new FactionManager();
    public LetterStack letterStack = new LetterStack();
    public WindowStack windowStack = new WindowStack();
    public Map CurrentMap;

    // A new game: the player's faction, a hostile and a friendly one, and one map.
    public Game()
    {
        factionManager.Add(new Faction { def = DefDatabase<FactionDef>.GetNamedSilentFail("PlayerColony"), Name = "Colony" });
        factionManager.Add(new Faction { def = DefDatabase<FactionDef>.GetNamedSilentFail("Pirate"), Name = "Pirates", hostile = true });
        factionManager.Add(new Faction { def = DefDatabase<FactionDef>.GetNamedSilentFail("OutlanderCivil"), Name = "Outlanders" });
        CurrentMap = new Map();
    }
}

public static class Current
{
    public static Game Game = new Game();
}

public static class Find
{
    public static TickManager TickManager => Current.Game.tickManager;
    public static FactionManager FactionManager => Current.Game.factionManager;
    public static LetterStack LetterStack => Current.Game.letterStack;
    public static WindowStack WindowStack => Current.Game.windowStack;
    public static Map CurrentMap => Current.Game.CurrentMap;
}

public class TickManager
{
    /// <summary>
    /// A settable field here, where the game exposes the tick count read-only and advances it
    /// itself.
    /// </summary>
    public int TicksGame;
}

public class LookTargets
{
    public List<Thing> targets = new List<Thing>();
    public static implicit operator LookTargets(Thing t) => new LookTargets { targets = { t } };
}

public enum WindowLayer { Dialog }

public abstract class Window
{
    public virtual void DoWindowContents(Rect inRect) { }
    public void Close() => Find.WindowStack.Windows.Remove(this);
}

public class WindowStack
{
    public List<Window> Windows = new List<Window>();
    public void Add(Window window) => Windows.Add(window);
}

public class Dialog_MessageBox : Window
{
    public TaggedString text;
    public Action buttonAAction, buttonBAction;
    /// <summary>
    /// Keeps only the text and the two button actions; labels, title, accept and cancel actions and
    /// layer are ignored, where the game's box uses them.
    /// </summary>
    public Dialog_MessageBox(TaggedString text, string buttonAText = null, Action buttonAAction = null, string buttonBText = null, Action buttonBAction = null,
        string title = null, bool buttonADestructive = false, Action acceptAction = null, Action cancelAction = null, WindowLayer layer = WindowLayer.Dialog)
    {
        this.text = text; this.buttonAAction = buttonAAction; this.buttonBAction = buttonBAction;
    }

    // A click on a button runs its action and closes the box, as the game's window does.
    public void Click(bool buttonA)
    {
        (buttonA ? buttonAAction : buttonBAction)?.Invoke();
        Close();
    }
}

public abstract class Gizmo { }

public class Command : Gizmo
{
    public string defaultLabel, defaultDesc;
    public Texture2D icon;
}

public class Command_Action : Command
{
    public Action action;
}

public class Effecter
{
    public EffecterDef def;
    public IntVec3 cell;
}
