// Part of the stand-in for the game: the few UnityEngine types the mods use, as plain data.
using System;

namespace UnityEngine;

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color black => new Color(0f, 0f, 0f);
    public static Color white => new Color(1f, 1f, 1f);
    public static Color red => new Color(1f, 0f, 0f);
    /// <summary>
    /// Prints each channel with the default float format, unlike Unity, which rounds each to three
    /// decimals.
    /// </summary>
    public override string ToString() => FormattableString.Invariant($"RGBA({r}, {g}, {b}, {a})");

    public static void RGBToHSV(Color c, out float h, out float s, out float v)
    {
        float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b)), d = max - min;
        v = max;
        s = max == 0f ? 0f : d / max;
        if (d == 0f) h = 0f;
        else if (max == c.r) h = ((c.g - c.b) / d + 6f) % 6f / 6f;
        else if (max == c.g) h = ((c.b - c.r) / d + 2f) / 6f;
        else h = ((c.r - c.g) / d + 4f) / 6f;
    }

    public static Color HSVToRGB(float h, float s, float v)
    {
        float f = h * 6f % 6f, c = v * s, x = c * (1f - Math.Abs(f % 2f - 1f)), m = v - c;
        (float r, float g, float b) = (int)f switch { 0 => (c, x, 0f), 1 => (x, c, 0f), 2 => (0f, c, x), 3 => (0f, x, c), 4 => (x, 0f, c), _ => (c, 0f, x) };
        return new Color(r + m, g + m, b + m);
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMin { get => x; set { width += x - value; x = value; } }
    public float xMax { get => x + width; set => width = value - x; }
    public float yMin { get => y; set { height += y - value; y = value; } }
    public float yMax { get => y + height; set => height = value - y; }
}

public class Texture { public string name; }
public class Texture2D : Texture { }

public static class GUI
{
    public static Color color = Color.white;
    public static void DrawTexture(Rect rect, Texture image) => Verse.Widgets.Record("Texture", rect, image?.name);
}
