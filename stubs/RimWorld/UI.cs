// Part of the stand-in for the game: widgets that record what they would draw, input hooks, and the schedule tab.
using System.Collections.Generic;
using System.Globalization;
using System;
using UnityEngine;

namespace Verse;

public enum GameFont { Small }

public static class Text
{
    public static GameFont Font = GameFont.Small;
}

public struct TextBlock : IDisposable
{
    private readonly GameFont oldFont;
    public TextBlock(GameFont font) { oldFont = Text.Font; Text.Font = font; }
    public void Dispose() => Text.Font = oldFont;
}

public struct RectDivider
{
    private Rect rect;
    public RectDivider(Rect rect, int id) { this.rect = rect; }
    public Rect Rect => rect;
    public static implicit operator Rect(RectDivider d) => d.rect;
    public RectDivider NewCol(float width)
    {
        var col = new Rect(rect.x, rect.y, width, rect.height);
        rect.xMin = Math.Min(rect.xMax, rect.x + width + 4f);
        return new RectDivider(col, 0);
    }
    public RectDivider NewRow(float height)
    {
        var row = new Rect(rect.x, rect.y, rect.width, height);
        rect.yMin = Math.Min(rect.yMax, rect.y + height + 4f);
        return new RectDivider(row, 0);
    }
}

public class Drawn
{
    public string kind, text;
    public Rect rect;
    public Color color;
}

public static class Widgets
{
    public static readonly List<Drawn> Recorded = new List<Drawn>();
    // The input hooks: what a user types into the n-th text field, where the n-th slider is moved, which checkboxes
    // are clicked and where the n-th colour wheel is dragged, in the next frame.
    public static readonly Dictionary<int, string> TypeInto = new Dictionary<int, string>();
    public static readonly Dictionary<int, float> SlideTo = new Dictionary<int, float>();
    public static readonly HashSet<int> Click = new HashSet<int>();
    public static readonly Dictionary<int, Color> DragTo = new Dictionary<int, Color>();
    private static int fields, sliders, checkboxes, wheels;

    public static void NewFrame()
    {
        Recorded.Clear();
        fields = sliders = checkboxes = wheels = 0;
    }

    public static void Record(string kind, Rect rect, string text = null) => Recorded.Add(new Drawn { kind = kind, rect = rect, text = text, color = GUI.color });

    public static void Label(Rect rect, string label) => Record("Label", rect, label);

    public static void CheckboxLabeled(Rect rect, string label, ref bool checkOn)
    {
        if (Click.Remove(checkboxes++)) checkOn = !checkOn;
        Record("Checkbox", rect, label + ": " + checkOn);
    }

    public static void TextFieldNumeric<T>(Rect rect, ref T val, ref string buffer, float min = 0f, float max = 1e9f) where T : struct
    {
        // The field shows its buffer and reads it back into the value each frame, clamped.
        if (TypeInto.Remove(fields++, out string typed)) buffer = typed;
        buffer ??= Convert.ToString(val, CultureInfo.InvariantCulture);
        if (float.TryParse(buffer, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            val = (T)Convert.ChangeType(Math.Clamp(f, min, max), typeof(T), CultureInfo.InvariantCulture);
        Record("TextField", rect, buffer);
    }

    public static float HorizontalSlider(Rect rect, float value, float min, float max)
    {
        if (SlideTo.Remove(sliders++, out float moved)) value = Math.Clamp(moved, min, max);
        Record("Slider", rect, value.ToString(CultureInfo.InvariantCulture));
        return value;
    }

    public static void HSVColorWheel(Rect rect, ref Color color, ref bool currentlyDragging, float? colorValue = null, string controlName = null)
    {
        currentlyDragging = DragTo.Remove(wheels++, out Color dragged);
        if (currentlyDragging) color = dragged;
        Record("ColorWheel", rect, color.ToString());
    }

    /// <summary>
    /// Records only the solid box and ignores the outline colour, which the game draws as a border
    /// around it.
    /// </summary>
    public static void DrawBoxSolidWithOutline(Rect rect, Color solidColor, Color outlineColor)
    {
        var old = GUI.color;
        GUI.color = solidColor;
        Record("Box", rect);
        GUI.color = old;
    }

    public static void DrawTexturePart(Rect drawRect, Rect uvRect, Texture2D tex) => Record("Texture", drawRect, tex?.name);
}

public static class GenColor
{
    public static Color FromHex(string hex)
    {
        float F(int i) => Convert.ToInt32(hex.Substring(i, 2), 16) / 255f;
        return new Color(F(0), F(2), F(4));
    }
}

public static class BaseContent
{
    public static readonly Texture2D WhiteTex = new Texture2D { name = "WhiteTex" };
}

public static class GenLocalDate
{
    /// <summary>
    /// Ignores the map and takes the hour from the absolute game tick, unlike the game, which
    /// shifts local time by the map's longitude.
    /// </summary>
    public static float HourFloat(Map map) => Find.TickManager.TicksGame % 60000 / 2500f;
}
