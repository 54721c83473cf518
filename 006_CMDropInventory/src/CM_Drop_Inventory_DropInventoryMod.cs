using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using Verse;

namespace CM_Drop_Inventory
{
    // Main mod class
    public class DropInventoryMod : Mod
    {
        // Static reference to this mod instance
        private static DropInventoryMod _instance = null;
        public static DropInventoryMod Instance
        {
            get => _instance;
        }

        // Constructor
        public DropInventoryMod(ModContentPack content)
            : base(content)
        {
            // This id tags this mod's patches, so it must stay unique among loaded mods.
            var harmony = new Harmony("CM_Drop_Inventory");
            // Applies every [HarmonyPatch] class in this assembly, including the GetGizmos postfix
            // below; without it the button never appears.
            harmony.PatchAll();

            // Instance stays null until this constructor has run.
            _instance = this;
        }
    }

    [StaticConstructorOnStartup]
    public static class Pawn_InventoryTrackerPatches
    {
        // Patch a method from the Pawn_InventoryTracker class
        [HarmonyPatch(typeof(Pawn_InventoryTracker), nameof(Pawn_InventoryTracker.GetGizmos))]
        public static class Pawn_InventoryTracker_GetGizmos
        {
            // Execute after original method returns
            [HarmonyPostfix]
            public static IEnumerable<Gizmo> Postfix(IEnumerable<Gizmo> gizmos, Pawn_InventoryTracker __instance)
            {
                // Return original gizmos
                foreach (Gizmo gizmo in gizmos)
                    yield return gizmo;

                // Get pawn
                Pawn pawn = __instance.pawn;

                // Determine if pawn can have inventory managed by player
                bool playerControlsInventory = pawn.Faction != null &&
                    (((pawn.IsColonistPlayerControlled || pawn.IsPrisonerOfColony) ||
                    (pawn.AnimalOrWildMan() && pawn.Faction.IsPlayer)));

                // Check if player controls pawn inventory
                if (playerControlsInventory)
                {
                    // Check if pawn has anything to drop
                    bool canDropStuff = __instance.FirstUnloadableThing != default && pawn.SpawnedOrAnyParentSpawned;
                    // Offered only when something is unloadable and the pawn, or whatever holds
                    // it, is spawned. The drop uses PositionHeld, so a pawn inside a spawned
                    // container drops at that container's cell.
                    if (canDropStuff)
                    {
                        // New command action
                        Command_Action unloadInventoryAction = new Command_Action
                        {                            
                            action = () =>
                            {
                                // Drop all items near pawn
                                __instance.DropAllNearPawn(__instance.pawn.PositionHeld, false, false);
                            }
                        };

                        // Apply command action label, description and icon
                        unloadInventoryAction.defaultLabel = "CM_Drop_Inventory_DropLabel".Translate();
                        unloadInventoryAction.defaultDesc = "CM_Drop_Inventory_DropDescription".Translate();
                        // Passing true reports a missing texture at this path as an error.
                        unloadInventoryAction.icon = ContentFinder<Texture2D>.Get("UI/Down_Arrow", true);

                        // Return command action
                        yield return unloadInventoryAction;
                    }
                }

            }
        }
    }
}
