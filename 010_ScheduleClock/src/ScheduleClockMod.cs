/*
 * Holds the saved settings (enabled flag, line thickness, line colour) and draws their settings
 * window. The middle column holds the checkbox, the thickness field, a colour swatch, an HSV
 * wheel, a brightness slider and RGB text fields. The right column holds a preview of schedule
 * bars with the line placed by a slider. The colour is edited in a local copy passed by ref
 * through the drawing methods. It is written back to Settings only when a control reports a
 * change, and then the RGB text buffers and the brightness value are rebuilt from the new colour
 * so every control shows the same colour.
 */
using HarmonyLib;
using Verse;
using RimWorld;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using System.Collections.Generic;

namespace ScheduleClock
{
    public class ScheduleClockMod : Mod
    {
        public class ScheduleClockModSettings : ModSettings
        {
            public bool PluginEnabled = true;
            public int LineThickness = 3;
            public Color LineColor = new Color(0.8f, 0.8f, 0.8f);

            public override void ExposeData()
            {
                // These key strings are what the saved settings file uses, so renaming them stops
                // existing saved values from loading.
                Scribe_Values.Look(ref PluginEnabled, "Enabled");
                Scribe_Values.Look(ref LineThickness, "LineThickness");
                Scribe_Values.Look(ref LineColor, "LineColor");

                base.ExposeData();
            }
        }

        /// <summary>
        /// Static and built lazily by RecacheTimeAssignments, so the list is filled once and reused
        /// on every redraw of the window.
        /// </summary>
        private static List<TimeAssignmentDef> timeAssignments;

        private string lineThicknessBuffer;
        /// <summary>
        /// Text buffers for the numeric fields; after any colour change they are overwritten from
        /// the colour so typed text follows wheel and slider edits.
        /// </summary>
        private string colorBufferRed, colorBufferGrn, colorBufferBlu;
        
        /// <summary>
        /// Set by HSVColorWheel while the wheel is being dragged; DrawColorWheel uses it to mark
        /// the colour as changed every frame of a drag.
        /// </summary>
        private bool colorWheelDragging = false;
        private float previewSliderValue = 0f;

        /// <summary>
        /// HSV value (brightness) passed to the wheel; starts at 1, full brightness.
        /// </summary>
        private float luminositySliderValue = 1f;


        public static ScheduleClockModSettings Settings { get; private set; }

        public ScheduleClockMod(ModContentPack content) : base(content)
        {
            // Exposed statically so the Harmony postfixes can read the enabled flag, thickness and
            // colour without a mod instance.
            Settings = GetSettings<ScheduleClockModSettings>();
        }

        public override void DoSettingsWindowContents(Rect inRect)
        {
            using (new TextBlock(GameFont.Small))
            {
                bool colorChanged = false;

                Color rgb = Settings.LineColor;


                // Columns are taken from the left of inRect: 260 wide for the controls, then 580
                // wide for the preview.
                RectDivider left = new RectDivider(inRect, GetHashCode()),
                            middle = left.NewCol(260f),
                            right = left.NewCol(580f);


                // DrawBasicStuff must run before DrawColorWheel because both take rows from the
                // top of the same middle divider.
                DrawBasicStuff(ref middle, ref rgb);

                DrawColorWheel(ref middle, ref rgb, ref colorChanged);


                DrawPreview(ref right);

                if (colorChanged)
                { 
                    Settings.LineColor = rgb;

                    rgb.ToRGBInt(out int r, out int g, out int b);
                    // Only the V component is kept, so the brightness slider jumps to match a
                    // colour picked on the wheel or typed in.
                    Color.RGBToHSV(rgb, out _, out _, out luminositySliderValue);

                    colorBufferRed = r.ToString();
                    colorBufferGrn = g.ToString();
                    colorBufferBlu = b.ToString();
                }

            }
        }

        public void DrawBasicStuff(ref RectDivider panel, ref Color color)
        {
            RectDivider
                enabled_row = panel.NewRow(26f),
                enabled_sector = enabled_row.NewCol(245f),

                thickness_row = panel.NewRow(26f),
                thickness_tlabel = thickness_row.NewCol(202f),
                thickness_box = thickness_row.NewCol(26f),

                color_row = panel.NewRow(26f),
                color_tlabel = color_row.NewCol(202f),
                color_box = color_row.NewCol(26f);


            Widgets.CheckboxLabeled(enabled_sector, "ScheduleClock_Enabled".Translate(), ref Settings.PluginEnabled);


            Widgets.Label(thickness_tlabel, "ScheduleClock_LineThickness".Translate());
            Widgets.TextFieldNumeric(thickness_box, ref Settings.LineThickness, ref lineThicknessBuffer, 1f, 10f);


            Widgets.Label(color_tlabel, "ScheduleClock_LineColor".Translate());
            Widgets.DrawBoxSolidWithOutline(color_box, color, Color.black);
        }


        public void DrawColorWheel(ref RectDivider panel, ref Color color, ref bool colorChanged)
        {
            RectDivider wheel_row = panel.NewRow(200f),
                        wheel_column = wheel_row.NewCol(100f),
                        wheel = wheel_column.NewRow(100f),

                        slider = wheel_column.NewRow(30f),

                        shift = wheel_row.NewCol(10f),

                        color_row = wheel_row.NewCol(110f),
                        red = color_row.NewRow(30f),
                        grn = color_row.NewRow(30f),
                        blu = color_row.NewRow(30f);

            Widgets.HSVColorWheel(wheel, ref color, ref colorWheelDragging, luminositySliderValue, "scheduleclocksettings_colorwheel");

            // Any frame in which the wheel is held counts as a change, so Settings follows the
            // drag live.
            if (colorWheelDragging)
                colorChanged = true;

            float tempSlider = Widgets.HorizontalSlider(slider, luminositySliderValue, 0f, 1f);
            // Moving the slider keeps hue and saturation and replaces only V: pure red (1,0,0) at
            // V=1 moved to 0.5 becomes (0.5,0,0).
            if (tempSlider != luminositySliderValue)
            {
                Color.RGBToHSV(color, out float hue, out float sat, out _);

                color = Color.HSVToRGB(hue, sat, tempSlider);

                luminositySliderValue = tempSlider;
                colorChanged = true;
            }

            // The current colour's integers are handed to the text fields, so a field only reports
            // a change when the user edits it.
            color.ToRGBInt(out int red_num, out int grn_num, out int blu_num);

            bool doColorChange = false;

            doColorChange |= DrawColorInputBox<int>(red, "ScheduleClock_Red".Translate(), ref red_num, ref colorBufferRed, 0f, 255f);
            doColorChange |= DrawColorInputBox<int>(grn, "ScheduleClock_Green".Translate(), ref grn_num, ref colorBufferGrn, 0f, 255f);
            doColorChange |= DrawColorInputBox<int>(blu, "ScheduleClock_Blue".Translate(), ref blu_num, ref colorBufferBlu, 0f, 255f);

            // Typed values are applied only when neither the wheel nor the slider changed the
            // colour this frame. Otherwise the stale text values would undo that change.
            if (doColorChange && !colorChanged && !colorWheelDragging)
            {
                color.FromRGBInt(red_num, grn_num, blu_num);

                colorChanged = true;
            }
        }

        public void DrawPreview(ref RectDivider panel)
        {
            using (new TextBlock(GameFont.Small))
            {
                // Two 26-high rows for the label and the position slider; the rest of the panel
                // holds the bars.
                RectDivider line_preview_top = panel.NewRow(26f),
                            line_preview_slider = panel.NewRow(26f),

                            bar_section = panel.NewCol(0f);

                Rect top_rect = line_preview_top.Rect;
                top_rect.x += 12f;

                Widgets.Label(top_rect, "ScheduleClock_LinePreview".Translate());

                previewSliderValue = Widgets.HorizontalSlider(line_preview_slider, previewSliderValue, 0f, 1f);

                RecacheTimeAssignments();

                float totalHeight = 0f;
                const float height = 20f;

                { 
                    // The assignment bars are drawn by taking rows from barareas rather than from
                    // panel.
                    RectDivider barareas = panel;

                    foreach (TimeAssignmentDef def in timeAssignments)
                    {
                        if (def == null)
                            continue;

                        // Each assignment gets a 20-high bar whose edges are shifted like the grid
                        // and line below, so all three line up horizontally.
                        Rect rect = barareas.NewRow(height).Rect;
                        rect.xMin -= 12f;
                        rect.xMax -= 6f;

                        Widgets.DrawTexturePart(rect, new Rect(0f, 0f, 1f, 1f), def.ColorTexture);

                        // Bar height plus 5 of spacing; the total sets how tall the hour lines and
                        // the clock line are drawn.
                        totalHeight += height + 5f;
                    }
                }

                { 
                    Rect schedule_rect = panel.Rect;
                    schedule_rect.xMin -= 12f;
                    schedule_rect.xMax -= 6f;

                    // A fixed hex colour for the hour separators; GUI.color tints the white
                    // texture drawn next.
                    GUI.color = GenColor.FromHex("15191d");

                    // The width split into 24 hours; i runs 0 to 24 inclusive, drawing 25 lines
                    // that include both outer edges.
                    float step = schedule_rect.width / 24f;

                    for (int i = 0; i <= 24; ++i)
                    {
                        float x = schedule_rect.x + step * i;

                        GUI.DrawTexture(new Rect(x, line_preview_slider.Rect.y + 26f, 4f, totalHeight), BaseContent.WhiteTex);
                    }
                }

                {
                    Rect schedule_rect = panel.Rect; 
                    schedule_rect.xMin -= 12f;
                    schedule_rect.xMax -= 6f;

                    // Slider value 0.5 places the line halfway across the width, the same position
                    // as hour 12 in the game's patch.
                    float x = schedule_rect.x + schedule_rect.width * previewSliderValue;

                    GUI.color = Settings.LineColor;

                    GUI.DrawTexture(new Rect(x, line_preview_slider.Rect.y + 26f, Settings.LineThickness, totalHeight), BaseContent.WhiteTex);
                }

                // Resets the tint so later widgets in the window are not drawn in the line colour.
                GUI.color = Color.white;
            }
        }

        /// <summary>
        /// Draws a 50-wide label and a 30-wide numeric field clamped to min..max, and returns true
        /// only when the field changed val this frame.
        /// </summary>
        public bool DrawColorInputBox<TNum>(RectDivider box, string label, ref TNum val, ref string buffer, float min, float max) where TNum : struct
        {
            
            Rect lRect = box.NewCol(50f).Rect;
            // Nudges the label down so its text sits level with the text field.
            lRect.y += 6f;
            Widgets.Label(lRect, label);

            RectDivider rCol = box.NewCol(30f);
            TNum oldVal = val;
            Widgets.TextFieldNumeric(rCol, ref val, ref buffer, min, max);

            return !EqualityComparer<TNum>.Default.Equals(val, oldVal);
        }

        public void RecacheTimeAssignments()
        {
            // Built only on first use and never rebuilt, so the Royalty check is made once.
            if (timeAssignments == null)
            {
                timeAssignments = new List<TimeAssignmentDef>
                {
                    TimeAssignmentDefOf.Joy,
                    TimeAssignmentDefOf.Sleep,
                    TimeAssignmentDefOf.Work
                };

                // Meditate is added only when the Royalty expansion is installed, and before
                // Anything, so Anything always stays last.
                if (ModLister.RoyaltyInstalled)
                { 
                    timeAssignments.Add(TimeAssignmentDefOf.Meditate);
                }

                timeAssignments.Add(TimeAssignmentDefOf.Anything);
            }
        }

        public override string SettingsCategory() => "ScheduleClockMod".Translate();
    }
}
