/*
 * Converts Unity colours between 0–1 float channels and 0–255 integer channels. Reading truncates
 * rather than rounds. Writing builds a new Color and assigns it back through the ref receiver.
 */
using UnityEngine;

namespace ScheduleClock
{
    public static class ColorExtensions
    {
        public static void ToRGBInt(this Color color, out int red, out int green, out int blue)
        {
            // Truncation, not rounding: r = 0.5 gives 127.5, stored as 127, and FromRGBInt turns
            // that into 127/255 ≈ 0.498, so a round trip can drift down by one step.
            red = (int)(color.r * 0xff);
            green = (int)(color.g * 0xff);
            blue = (int)(color.b * 0xff);
        }

        public static void ToRGBAInt(this Color color, out int red, out int green, out int blue, out int alpha)
        {
            color.ToRGBInt(out red, out green, out blue);
            alpha = (int)(color.a * 0xff);
        }

        public static void FromRGBInt(this ref Color color, int red, int green, int blue)
        {
            float r, g, b, a;

            r = red / 255F;
            g = green / 255F;
            b = blue / 255F;
            // Alpha is carried over from the existing colour, so an RGB-only edit keeps its
            // transparency.
            a = color.a;

            color = new Color(r, g, b, a);
        }

        public static void FromRGBAInt(this ref Color color, int red, int green, int blue, int alpha)
        {
            float r, g, b, a;

            r = red / 255F;
            g = green / 255F;
            b = blue / 255F;
            a = alpha / 255F;

            color = new Color(r, g, b, a);
        }
    }
}
