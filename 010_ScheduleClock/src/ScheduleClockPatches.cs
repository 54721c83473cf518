/*
 * Applies Harmony postfixes at startup so the schedule tab draws a vertical line across its
 * timetable column at the current local hour of the map. The column's horizontal offset, width,
 * header height and body height are read by reflection from the pawn table's private fields. They
 * are cached in statics until the SetDirty postfix clears the cache. validSignatures becomes true
 * only after both patches are applied, so drawing and recaching do nothing if patching threw.
 */
using HarmonyLib;
using Verse;
using RimWorld;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;

namespace ScheduleClock
{
    [StaticConstructorOnStartup]
    public static class ScheduleClockPatches
    {
        /// <summary>
        /// Private fields reached by reflection: the window's pawn table and its cached per-column
        /// widths.
        /// </summary>
        private static readonly FieldInfo
            fiTable = AccessTools.Field(typeof(MainTabWindow_PawnTable), "table"),
            fiColumnWidths = AccessTools.Field(typeof(PawnTable), "cachedColumnWidths");

        private static readonly bool validSignatures = false;
        
        private static bool cached = false;
        private static float
        // x position of timetable column
            positionX,
        // width of timetable column
            tableWidth,
        // height of table header for the column
            tableHeader,
        // height of the timetable column
            tableHeight;

        private static Color LineColor = new Color(0.8f, 0.8f, 0.8f);
        
        static ScheduleClockPatches()
        {
            Harmony harmony = new Harmony("rallatro.scheduleclock");

            harmony.Patch(
                AccessTools.Method(typeof(MainTabWindow_Schedule), nameof(MainTabWindow_Schedule.DoWindowContents)),
                postfix: new HarmonyMethod(typeof(ScheduleClockPatches), nameof(DoWindowContents))
            );
            harmony.Patch(
                AccessTools.Method(typeof(MainTabWindow_PawnTable), nameof(MainTabWindow_PawnTable.SetDirty)),
                postfix: new HarmonyMethod(typeof(ScheduleClockPatches), nameof(SetDirty))
            );
            
            validSignatures = true;
        }
        
        /// <summary>
        /// The postfix runs for every pawn-table tab, so the cache is cleared only when the
        /// schedule tab is marked dirty.
        /// </summary>
        public static void SetDirty(MainTabWindow_PawnTable __instance)
        {
            if (__instance is MainTabWindow_Schedule)
                cached = false;
        }


        public static void DoWindowContents(MainTabWindow_Schedule __instance, Rect fillRect)
        {
            if (!validSignatures || !ScheduleClockMod.Settings.PluginEnabled) return;
            
            if (!cached)
            { 
                Recache(__instance);
            }
            // Recache leaves cached false when no Timetable column exists, so nothing is drawn and
            // the lookup is tried again next frame.
            if (!cached) return;
            
            // Hour as a fraction of the day: 18.0 gives 0.75, so the line sits three quarters
            // across the column.
            float scale = GenLocalDate.HourFloat(Find.CurrentMap) / 24f;
            Rect line = new Rect
            (
                positionX + tableWidth * scale,
                fillRect.y + tableHeader,
                ScheduleClockMod.Settings.LineThickness,
                tableHeight
            );

            GUI.color = ScheduleClockMod.Settings.LineColor;
            GUI.DrawTexture(line, BaseContent.WhiteTex);
            GUI.color = Color.white;
        }
        
        public static void Recache(MainTabWindow_Schedule window)
        {
            if (!validSignatures) return;

            PawnTable table = fiTable.GetValue(window) as PawnTable;

            List<float> widths = fiColumnWidths.GetValue(table) as List<float>;
            List<PawnColumnDef> columns = table.Columns;
            int index = columns.FindIndex(x => x.defName == "Timetable");
            
            if (index < 0)
            {
                Log.Error("Could not find column of defName 'Timetable'");
            }
            else
            { 
                positionX = 0f;
                // The column's offset is the sum of the widths of every column before it.
                for (int i = 0; i < index; i++)
                {
                    positionX += widths[i];
                }
                
                tableWidth = widths[index];
                tableHeader = table.HeaderHeight;
                // The line covers the table body only, below the header.
                tableHeight = table.Size.y - tableHeader;
                cached = true;
            }
        }
    }
}
