/*
 * Owns the shared Harmony instance and applies every attribute-declared patch in this assembly at
 * startup. Classes that patch by hand read SMHarmonyBase.Harmony, which runs this static
 * constructor first, so the instance exists before they use it. Once loading finishes, a deferred
 * action logs each patched method with its prefixes, transpilers and postfixes. It also raises the
 * meme count limit, softens the empty-role thought, and logs value and work figures for tailoring
 * recipes that accept human leather.
 */
using HarmonyLib;
using RimWorld;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Verse;

namespace SelfMod.Patch
{
    [StaticConstructorOnStartup]
    internal static class SMHarmonyBase
    {
        public static Harmony Harmony { get; private set; }
        static SMHarmonyBase()
        {
            Harmony = new Harmony("SelfMode");
            Harmony.PatchAll(Assembly.GetExecutingAssembly());
            LongEventHandler.ExecuteWhenFinished(() =>
            {
                var patches = Harmony.GetAllPatchedMethods();
                foreach (var i in patches)
                {
                    // The message count is reset before each method so the log doesn't hit its
                    // message cap partway through the listing.
                    Log.ResetMessageCount();
                    Log.Message(i.FullDescription());
                    var info = Harmony.GetPatchInfo(i);
                    if (info.Prefixes.Count > 0)
                    {
                        Log.Message("Prefixes ::");
                        info.Prefixes.ToList().ForEach(x => Log.Message(x.PatchMethod.FullDescription()));
                    }
                    if (info.Transpilers.Count > 0)
                    {
                        Log.Message("Transpilers ::");
                        info.Transpilers.ToList().ForEach(x => Log.Message(x.PatchMethod.FullDescription()));
                    }
                    if (info.Postfixes.Count > 0)
                    {
                        Log.Message("Postfixes ::");
                        info.Postfixes.ToList().ForEach(x => Log.Message(x.PatchMethod.FullDescription()));
                    }
                    Log.Message("------------------------");
                }
                // IntRange is a struct, so GetValue returns a boxed copy. max is set on that box
                // and the box is written back; otherwise the static field would keep its old max.
                var fieldMemeCountRangeAbsolute = AccessTools.DeclaredField(typeof(IdeoFoundation), nameof(IdeoFoundation.MemeCountRangeAbsolute));
                object memeCountRangeAbsolute = fieldMemeCountRangeAbsolute.GetValue(null);
                AccessTools.DeclaredField(typeof(IntRange), nameof(IntRange.max)).SetValue(memeCountRangeAbsolute, 100);
                fieldMemeCountRangeAbsolute.SetValue(null, memeCountRangeAbsolute);

                DefDatabase<ThoughtDef>.GetNamed("IdeoRoleEmpty").stages[0].baseMoodEffect = -1;


                var humanLeather = DefDatabase<ThingDef>.GetNamed("Leather_Human");

                foreach (var i in DefDatabase<RecipeDef>.AllDefsListForReading)
                    if (i.AllRecipeUsers.Any(x => x.defName.Contains("Tailoring")))
                        if (i.ingredients.All(x => x.filter.AllowedThingDefs.Contains(humanLeather)))
                        {
                            // Each matching recipe is logged as a CSV row: defName, label, total
                            // product value when made from human leather, that value per
                            // ingredient unit, work per ingredient unit and the work skill. For
                            // example, products worth 300 from 60 units give 5.
                            var product = i.products.Sum(def => StatWorker_MarketValue.CalculatedBaseMarketValue(def.thingDef, humanLeather) * def.count);
                            var cost = i.ingredients.Sum(x => x.GetBaseCount());
                            Log.Message(
                                $"{i.defName},{i.label},{product.ToString()},{(product / cost).ToString()},{(i.WorkAmountTotal(humanLeather) / cost).ToString()},{i.workSkill?.defName}");
                        }

                foreach(var i in HediffDefOf.Hypothermia.comps)
                {
                    Log.Message(i.compClass.FullName);
                }

            });
        }
    }
}
