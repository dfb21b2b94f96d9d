/*
 * Builds a dressable doll from a UserLookSlot. It spawns mesh items through AssetManager, parents
 * them under itemHolder, offsets them by layer and colours them from the slot's PresetData. Live
 * items sit in itemAssets. While staging is on, new items go to stagingAssets instead and stay
 * hidden until CheckStagingItems finds them ready to render and moves them across. The body asset
 * supplies the AnimatorController, and later pieces register their AnimatorSlave with it, so looks
 * are sorted to spawn the body first. Presentation mode (UI or render-to-texture) is stored so
 * that items spawned later are prepared the same way.
 */
using System;
using System.Collections.Generic;
using Backend;
using Backend.Assets;
using Backend.Collections;
using Fashionista.Animations;
using Fashionista.Collections;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using UnityEngine;

namespace Fashionista.Assets
{
    /// <summary>
    /// Pairs eye shader variables with an eye texture id. MeshAssetUtility.GetEyeVariables builds
    /// it and SetEyeVariables consumes it, where a TextureId of 0 means no texture is set.
    /// </summary>
    public struct EyeVariables
    {
        public float[] ShaderVariables;
        public int TextureId;

        /// <summary>
        /// Stores the array reference as given; later changes to the caller's array are seen
        /// through ShaderVariables.
        /// </summary>
        public EyeVariables(float[] variables, int textureId)
        {
            this.ShaderVariables = variables;
            this.TextureId = textureId;
        }
    }


    /// <summary>
    /// Handles doll items & looks with specific arrangement, includes functions for Mannequin or base colors
    /// </summary>
    public class MeshDollAsset : MeshAsset
    {
        /// <summary>
        /// Parent of every spawned item; ShowDoll and HideDoll move this one transform so all items
        /// move together.
        /// </summary>
        [SerializeField] Transform itemHolder;
        /// <summary>
        /// Scratch list for CheckStagingItems; it is emptied before that method uses the collected
        /// assets.
        /// </summary>
        private List<MeshItemAsset> tempStagingAssets = new List<MeshItemAsset>();
        /// <summary>
        /// Items spawned while UseStaging is true; they stay hidden here until CheckStagingItems
        /// promotes them.
        /// </summary>
        private List<MeshItemAsset> stagingAssets = new List<MeshItemAsset>();
        /// <summary>
        /// Live items; GetAsset, GetAssets, the presentation methods and ReadyToRender only look at
        /// this list.
        /// </summary>
        private List<MeshItemAsset> itemAssets = new List<MeshItemAsset>();
        /// <summary>
        /// Scratch list for GetAssets, emptied after each call.
        /// </summary>
        private List<MeshItemAsset> tempItemAssets = new List<MeshItemAsset>();
        /// <summary>
        /// Taken from a Body or MannequinBody asset in SetupItem and cleared in ShutdownItem when
        /// that body is removed.
        /// </summary>
        private AnimatorController AnimatorController { get; set; }
        private AnimatorDollPoses AnimatorDollPoses { get; set; }

        private MeshDollGUILoader loader;
        private MeshDollStagingLoader staging;
        /// <summary>
        /// Read at each spawn, so switching staging on or off only changes where later spawns are
        /// stored.
        /// </summary>
        private bool UseStaging { get { return staging != null && staging.UseStaging; } }
        // Holds all the user's looks, all the looks selected for this doll
        public UserLookSlot AssignedLookSlot { get; private set; }

        /// <summary>
        /// Builds a doll from the preset manager's default look slot.
        /// </summary>
        public void SetupDefaultDoll(bool useLoader = true, bool useStaging = false)
        {
            UserLookSlot defaultLookSlot = AssetPresetsManager.Instance.GetDefaultLookSlot(false);
            SetupDoll(defaultLookSlot, useLoader, useStaging);
        }
        /// <summary>
        /// Looks go before the outfit so the body and its AnimatorController exist before clothing
        /// registers slaves. SetBodyPresets comes after both, once enough items exist for its
        /// skin-colour check. SetupStaging runs last; on a fresh instance staging is still null
        /// during the spawns, so they all land in itemAssets.
        /// </summary>
        public void SetupDoll(UserLookSlot lookSlot, bool useLoader = true, bool useStaging = false)
        {
            SetupLoader(useLoader);
            SetLookSlot(lookSlot);
            SetLooks(lookSlot.LookOutfit.ToArray());
            SetOutfit(lookSlot.ClothOutfit.ToArray());
            SetBodyPresets();
            SetupStaging(useStaging);
        }

        /// <summary>
        /// Caches the child staging loader on first use; without one the doll never stages.
        /// </summary>
        private void SetupStaging(bool useStaging)
        {
            if (staging == null) staging = GetComponentInChildren<MeshDollStagingLoader>();
            if (staging == null) return;
            staging.SetUseLoader(useStaging);
        }

        /// <summary>
        /// PrepareForUI runs before any spawn so presentationMode is already UI and
        /// SetupMeshItemAsset prepares each item for UI as it arrives. No cloth outfit is set; the
        /// pose is fixed to 1 and the mannequin parts are whitened.
        /// </summary>
        public void SetupMannequin(UserLookSlot lookSlot, bool useLoader = true)
        {
            SetupLoader(useLoader);
            PrepareForUI();
            SetLookSlot(lookSlot);
            SetLooks(lookSlot.LookOutfit.ToArray());
            SetDollPose(1);
            SetSkinColorMannequin();
        }

        /// <summary>
        /// Staged items are removed before live ones. Each loop runs backwards because RemoveItem
        /// deletes from the same list. The loader reference is dropped, but the staging loader is
        /// only disabled and stays cached for the next setup.
        /// </summary>
        public override void Shutdown()
        {
            base.Shutdown();
            for (int i = stagingAssets.Count - 1; i >= 0; i--)
            {
                RemoveItem(stagingAssets[i]);
            }
            stagingAssets.Clear();
            for (int i = itemAssets.Count - 1; i >= 0; i--)
            {
                RemoveItem(itemAssets[i]);
            }
            itemAssets.Clear();
            if (loader != null)
            {
                loader.SetUseLoader(false);
                loader = null;
            }
            if (staging != null)
            {
                staging.SetUseLoader(false);
            }
        }

        /// <summary>
        /// Looks the child loader up again on every call, replacing any earlier reference.
        /// </summary>
        private void SetupLoader(bool useLoader)
        {
            loader = GetComponentInChildren<MeshDollGUILoader>();
            if (loader != null)
            {
                loader.SetUseLoader(useLoader);
            }
        }

        /// <summary>
        /// Restores the holder to the origin, undoing HideDoll.
        /// </summary>
        public void ShowDoll()
        {
            if (itemHolder == null) return;
            itemHolder.localPosition = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Hides by pushing the holder 999 units along local z rather than deactivating it, so the
        /// items keep their state.
        /// </summary>
        public void HideDoll()
        {
            if (itemHolder == null) return;
            itemHolder.localPosition = new Vector3(0, 0, 999);
        }
		
		/// <summary>
		/// Changes only z, keeping the x and y that SetupMeshItemAsset set for layering.
		/// </summary>
		public void HideItem(MeshItemAsset asset)
		{
			Vector3 pos = asset.transform.localPosition;
            pos.z = 999.0f;
			asset.transform.localPosition = pos;
		}
		/// <summary>
		/// Returns the item to z 0 without touching its layer offset.
		/// </summary>
		public void ShowItem(MeshItemAsset asset)
		{
            Vector3 pos = asset.transform.localPosition;
            pos.z = 0.0f;
            asset.transform.localPosition = pos;
		}


        public void SetLookSlot(UserLookSlot lookSlot)
        {
            AssignedLookSlot = lookSlot;
        }

        /// <summary>
        /// Spawns by template and name; a successful spawn is filed under staging or live items by
        /// the current UseStaging, then parented and linked to the animator.
        /// </summary>
        private MeshItemAsset SpawnItem(string templateName, string name)
        {
            MeshItemAsset newAsset = AssetManager.Instance.SpawnAsset<MeshItemAsset>(templateName, name);
            if (newAsset)
            {
                if (UseStaging) stagingAssets.Add(newAsset);
                else itemAssets.Add(newAsset);

                SetupItem(newAsset);
            }
            return newAsset;
        }
        /// <summary>
        /// Same as the template overload but spawns from a UserItem; used by SetMeshItem.
        /// </summary>
        private MeshItemAsset SpawnItem(UserItem item)
        {
            MeshItemAsset newAsset = AssetManager.Instance.SpawnItem(item);
            if (newAsset)
            {
                if (UseStaging) stagingAssets.Add(newAsset);
                else itemAssets.Add(newAsset);

                SetupItem(newAsset);
            }
            return newAsset;
        }

        /// <summary>
        /// An asset is shut down and despawned only if it is found in one of the two lists; one in
        /// neither list is left untouched.
        /// </summary>
        private void RemoveItem(MeshItemAsset asset)
        {
            // Either remove the staging asset that was passed or the current one, not both
            if (stagingAssets.Count > 0 && stagingAssets.Remove(asset))
            {
                ShutdownItem(asset);
                AssetManager.Instance.DespawnAsset(asset);
            }
            else if (itemAssets.Remove(asset))
            {
                ShutdownItem(asset);
                AssetManager.Instance.DespawnAsset(asset);
            }
        }

        /// <summary>
        /// Parenting with worldPositionStays false and then resetting the transform makes every
        /// item share the holder's space. A body asset takes over the animator fields. Any other
        /// asset is registered as a slave only if a body is already present, so pieces spawned
        /// before the body are never registered.
        /// </summary>
        private void SetupItem(MeshItemAsset asset)
        {
            // Assets are either Body/Head or pieces that use the same bones
            asset.transform.SetParent(itemHolder, false);
            asset.transform.localPosition = Vector3.zero;
            asset.transform.localRotation = Quaternion.identity;
            asset.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            if (asset.TemplateType == MeshTemplateType.Body || asset.TemplateType == MeshTemplateType.MannequinBody)
            {
                AnimatorController = asset.GetComponent<AnimatorController>();
                AnimatorDollPoses = asset.GetComponent<AnimatorDollPoses>();
            }
            else if (AnimatorController != null)
            {
                AnimatorSlave animatorSlave = asset.GetComponent<AnimatorSlave>();
                if (animatorSlave != null) AnimatorController.RegisterSlave(animatorSlave);
            }
        }

        /// <summary>
        /// Removing a body resets and drops the controller, so pieces spawned after that are not
        /// registered until a new body arrives.
        /// </summary>
        private void ShutdownItem(MeshItemAsset asset)
        {
            if (AnimatorController == null) return;

            if (asset.TemplateType == MeshTemplateType.Body || asset.TemplateType == MeshTemplateType.MannequinBody)
            {
                AnimatorController.Reset();
                AnimatorController = null;
            }
            else
            {
                AnimatorSlave animatorSlave = asset.GetComponent<AnimatorSlave>();
                if (animatorSlave != null) AnimatorController.UnregisterSlave(animatorSlave);
            }
        }

        /// <summary>
        /// Casts the int straight to DollPose; does nothing when no body supplied an
        /// AnimatorDollPoses.
        /// </summary>
        public void SetDollPose(int dollPose)
        {
            if (AnimatorDollPoses != null)
            {
                AnimatorDollPoses.SetPose((DollPose)dollPose);
            }
        }

        /// <summary>
        /// Sets different doll assets with appropriate ids into our itemAssets
        /// </summary>
        public void SetOutfit(UserItem[] outfitItems)
        {
            // Clothing that is already worn is filtered out first, and worn clothing that is not
            // requested is despawned, so only new pieces are spawned.
            outfitItems = RemoveExistingItems(outfitItems);

            // Loop through our sorted out items
            for(int i = 0; i < outfitItems.Length; i++)
            {
                UserItem item = outfitItems[i];
                // Skips empty outfit slots.
                if (item == null) continue;
				
                SetMeshItem(item);
            }
        }

        /// <summary>
        /// Returns the new items minus those already spawned, and despawns spawned items not asked
        /// for. Assets whose type is in the ignore list (body parts for a cloth outfit) are never
        /// touched. Example: live [Body, Head, Dress A, Shoes B] and new [Dress A, Hat C]: Body and
        /// Head are skipped, Dress A matches and is taken out of the list, Shoes B is removed, so
        /// the result is [Hat C]. Null input returns null.
        /// </summary>
        private UserItem[] RemoveExistingItems(UserItem[] newItems, bool clothOutfit = true)
        {
            if (newItems == null) return null;

            List<UserItem> outfitItems = new List<UserItem>(newItems);

            // Loop through existing itemAssets but ignore DollBodyParts in the ClothOutfit
            // Why, because the existingItems that we aren't keeping should be removed
            MeshTemplateType[] types = clothOutfit ? MeshAssetUtility.DollBodyParts() : MeshAssetUtility.ClothParts();
            // Runs backwards because RemoveItem can shrink itemAssets mid-loop.
            for (int i = itemAssets.Count - 1; i >= 0; i--)
            {
                MeshItemAsset asset = itemAssets[i];

                // In Doll Body list? Doesn't matter then, we keep Body parts for Cloth outfit
                if (Array.Exists(types, x => x == asset.TemplateType)) continue;


                // Each live asset takes out at most one matching UserItem, so a duplicate request
                // still leaves one copy to spawn.
                if (outfitItems.Remove(asset.UserItem) == false)
                {
                    // Previous look asset isn't in the new outfit, remove it
                    RemoveItem(asset);
                }
            }
            return outfitItems.ToArray();
        }

        /// <summary>
        /// Remove all Clothes, but ignore the Body and Head parts
        /// </summary>
        public void ClearOutfit()
        {
            // Body-part types are passed as the types to keep, so only clothing is removed.
            ClearAssets(MeshAssetUtility.DollBodyParts());
        }

        /// <summary>
        /// Clear out itemAssets except for those that have their type passed
        /// </summary>
        private void ClearAssets(MeshTemplateType[] templatesToIgnore)
        {
            // Runs backwards because RemoveItem removes from itemAssets.
            for (int i = itemAssets.Count - 1; i >= 0; i--)
            {
                MeshItemAsset asset = itemAssets[i];
                MeshTemplateType type = asset.TemplateType;

                // Loop through our provided template list
                bool ignoreAndremove = true;
                for (int j = 0; j < templatesToIgnore.Length; j++)
                {
                    // Check for a match
                    if(templatesToIgnore[j] == type)
                    {
                        // Match, keep this asset
                        ignoreAndremove = false;
                        break;
                    }
                }
                // Reached only when the type matched none of the kept types.
                if (ignoreAndremove) RemoveItem(asset);
            }
        }

        /// <summary>
        /// Sorts the body to the front, then passes each item as a look item, so it replaces any
        /// live asset of the same type.
        /// </summary>
        public void SetLooks(UserItem[] lookItems)
        {
            SortLookItems(lookItems);

            for(int i = 0; i < lookItems.Length; i++)
            {
                UserItem item = lookItems[i];
                if (item == null) continue;

                SetMeshItem(item, true);
            }
        }

        /// <summary>
        /// Swaps the item with template id 1 into index 0, in place. Example: [Head, Eyes, Body]
        /// becomes [Body, Eyes, Head]. If none is found it logs an error and leaves the order
        /// unchanged, and SetLooks still goes on.
        /// </summary>
        private static void SortLookItems(UserItem[] lookItems)
        {
            int bodyIndex = Array.FindIndex(lookItems, x => x.ItemTemplate.Id == 1);
            if (bodyIndex == -1)
            {
                Debug.LogError("[MeshDollAsset:SetLooks] Tried to set looks with no BODY! Most likely a CORRUPT lookslot!");
                return;
            }
            if (bodyIndex != 0)
            {
                UserItem body = lookItems[bodyIndex];
                UserItem asset = lookItems[0];

                lookItems[0] = body;
                lookItems[bodyIndex] = asset;
            }
        }

        /// <summary>
        /// Places one item and returns the asset that now serves it, or null. A present Body or
        /// MannequinBody is never replaced. Without staging, a live asset with the same template id
        /// is reused. Otherwise a new asset is spawned. Without staging, a look item replaces the
        /// old asset of its type, while clothing leaves the old one in place. With staging, the new
        /// asset waits hidden and replaces any older staged request for the same slot.
        /// </summary>
        public MeshItemAsset SetMeshItem(UserItem item, bool isLookItem = false)
        {
            // Only live items are checked; a staged asset of the same type is not found here.
            MeshItemAsset existingAsset = GetAsset(item.ItemTemplate.TemplateType);

            // A body item is already setup, worry about looks when setting the Look's MeshItemAsset
            if (existingAsset && item.ItemTemplate.TemplateType == MeshTemplateType.Body) return null;
            if (existingAsset && item.ItemTemplate.TemplateType == MeshTemplateType.MannequinBody) return null;

            // No staging, but they are the same item, so the current asset is good
            if (!UseStaging && existingAsset && existingAsset.UserItem.ItemTemplate.Id == item.ItemTemplate.Id)
            {
                return SetupMeshItemAsset(existingAsset);
            }

            // SpawnItem files the asset under stagingAssets or itemAssets by the current
            // UseStaging.
            MeshItemAsset newAsset = SpawnItem(item);

            if (!UseStaging)
            {
                if (newAsset != null)
                {
                    // If the spawn failed, the existing asset (possibly null) is set up again in
                    // its place.
                    if (isLookItem && existingAsset) RemoveItem(existingAsset);
                }
                else
                {
                    newAsset = existingAsset;
                }
                SetupMeshItemAsset(newAsset);
            }
            else
            {
                // Passing newAsset as the exclusion stops the lookup from finding the asset just
                // spawned. Clothing matches by the same template and looks by the same type, so
                // only the latest request per slot stays staged.
                MeshItemAsset stagingAsset = GetStagingAsset(item.ItemTemplate, isLookItem, newAsset);
                if (stagingAsset)
                {
                    RemoveItem(stagingAsset);
                }
                SetupMeshItemAsset(newAsset);

                // Must follow SetupMeshItemAsset, which resets z to 0 and would otherwise show the
                // item at once.
                if (newAsset) HideItem(newAsset);
            }


            return newAsset;
        }

        /// <summary>
        /// Gives the item its depth and presentation, then its presets. Example: layer 4 gives a
        /// local y of 0.5 × 4 = 2. x and z are reset to 0. Null input returns null without side
        /// effects.
        /// </summary>
        private MeshItemAsset SetupMeshItemAsset(MeshItemAsset newAsset)
        {
            if (!newAsset) return null;

            int layer;
            // Template types with a fixed avatar layer use it; all others fall back to a layer
            // from the item's category and subcategory.
            if (!MeshAssetUtility.TryGetAvatarLayer(newAsset.TemplateType, out layer))
            {
                ItemTemplate itemTemplate = newAsset.UserItem.ItemTemplate;
                layer = MeshAssetUtility.GetItemLayer(itemTemplate.Category, itemTemplate.Subcategory);
            }

            float zScaling = 0.5f * layer;

            newAsset.transform.localPosition = new Vector3(0, zScaling, 0);

            StaticPieceLayering(newAsset);


            // Uses the doll's stored mode and sorting layer, so items spawned after PrepareForUI
            // match the rest of the doll.
            if (presentationMode == PresentationMode.UI)
            {
                newAsset.PrepareForUI(renderSortingLayer);
            }
            else if (presentationMode == PresentationMode.RenderToTexture)
            {
                newAsset.PrepareForRenderToTexture();
            }
            SetPresets(newAsset);
            return newAsset;
        }

        /// <summary>
        /// Sets the y scale, the same axis as the layer offset, for some pieces. Multi-renderer
        /// Hair gets 3 and multi-renderer Hat gets 13. A single-renderer Accessories item of
        /// subcategory 3 gets 13. Everything else keeps its scale from SetupItem.
        /// </summary>
        private void StaticPieceLayering(MeshItemAsset newAsset)
        {
            // Multiple objects, specific types!
            if (newAsset.Renderers.Length > 1)
            {
                if (newAsset.TemplateType == MeshTemplateType.Hair)
                {
                    newAsset.transform.localScale = new Vector3(newAsset.transform.localScale.x, 3.0f, newAsset.transform.localScale.z);
                }
                else if (newAsset.TemplateType == MeshTemplateType.Hat)
                {
                    newAsset.transform.localScale = new Vector3(newAsset.transform.localScale.x, 13.0f, newAsset.transform.localScale.z);
                }
            }
            else // Single object, maybe 1/2 pairs!
            {
                ItemTemplate itemTemplate = newAsset.UserItem.ItemTemplate;
                if (itemTemplate.Category == ItemType.Accessories && itemTemplate.Subcategory == 3)
                {
                    newAsset.transform.localScale = new Vector3(newAsset.transform.localScale.x, 13.0f, newAsset.transform.localScale.z);
                }
            }
        }

        /// <summary>
        /// Without staging, presets are reapplied to the live asset in place. With staging, the
        /// item is spawned again through SetMeshItem so the recoloured copy waits hidden and swaps
        /// in later. Body-part types count as look items so that the copy replaces the old one. A
        /// Body or MannequinBody type returns early inside SetMeshItem.
        /// </summary>
        public void UpdatePresetsOnMeshItem(MeshTemplateType type)
        {
            MeshItemAsset existingAsset = GetAsset(type);
            if (existingAsset == null) return;

            if (!UseStaging)
            {
                SetPresets(existingAsset);
            }
            else
            {
                bool isLookItem = Array.Exists(MeshAssetUtility.DollBodyParts(), x => x == type);
                SetMeshItem(existingAsset.UserItem, isLookItem);
            }
        }

        /// <summary>
        /// Use the DollAsset's Look Presets to update the MeshItemAsset's colors and variables
        /// </summary>
        public void SetPresets(MeshItemAsset asset)
        {
            if (asset == null)
            {
                Debug.Log("[MeshDollAsset:SetPresets] Could not find asset, asset is null");
                return;
            }
            LookPresets lookPresets = AssignedLookSlot.PresetData;

            switch(asset.TemplateType)
            {
                case MeshTemplateType.Eyebrows:
                    SetEyebrowColors(lookPresets, asset);
                    break;
                case MeshTemplateType.Eyes:
                    SetEyeColors(lookPresets, asset);
                    SetEyeVariables(lookPresets, asset);
                    break;
                case MeshTemplateType.Hair:
                    SetHairPreset(lookPresets, asset);
                    break;
                case MeshTemplateType.Nose:
                    SetNoseColors(lookPresets, asset);
                    break;
                case MeshTemplateType.Lips:
                    SetLipColors(lookPresets, asset);
                    SetLipVariables(lookPresets, asset);
                    break;
                case MeshTemplateType.Head:
                    SetFaceColors(lookPresets, asset);
                    SetFaceItemPresets(lookPresets, asset);
                    break;
                case MeshTemplateType.Body:
                    // Works on the whole doll and ignores the passed asset.
                    SetBodyPresets();
                    break;
            }
        }

        /// <summary>
        /// The pose comes from the body item preset with id 1. Skin colour is applied only once
        /// itemAssets holds at least 7 items.
        /// </summary>
        public void SetBodyPresets()
        {
            PresetTemplate presetTemplate;
            if (AssetPresetsManager.Instance.TryGetPresetItem(AssignedLookSlot.PresetData.GetItemPreset(ItemType.Body, 1), out presetTemplate,
                ItemType.Body, 1))
            {
                SetDollPose(presetTemplate.Pose);
            }

            if (itemAssets.Count >= 7) SetSkinColor(AssignedLookSlot.PresetData);
        }

        /// <summary>
        /// Whitens all three colour channels on whichever mannequin body and head parts are live;
        /// missing parts are skipped.
        /// </summary>
        public void SetSkinColorMannequin()
        {
            Color[] mannequinColors = new Color[3] { Color.white, Color.white, Color.white };
            MeshItemAsset[] bodyParts = GetAssets(new MeshTemplateType[2] { MeshTemplateType.MannequinBody,
                MeshTemplateType.MannequinHead });
            for (int i = 0; i < bodyParts.Length; i++)
            {
                bodyParts[i].SetColors(mannequinColors);
            }
        }

        /// <summary>
        /// Needs Body, Head and Nose all live (GetAssets returns one per found type) plus Lips;
        /// otherwise it logs and returns. The three parts share the body skin colours, and the lips
        /// get the first face skin colour on channel 4.
        /// </summary>
        public void SetSkinColor(LookPresets lookPresets)
        {
            MeshItemAsset[] bodyParts = GetAssets(new MeshTemplateType[3] { MeshTemplateType.Body, MeshTemplateType.Head, MeshTemplateType.Nose });
            MeshItemAsset lips = GetAsset(MeshTemplateType.Lips);
            if (bodyParts.Length != 3 || lips == null)
            {
                Debug.Log("[MeshDollAsset:SetSkinColor] To few bodyparts to colorize, most likely a mannequin");
                return;
            }

            // Loop through our body parts and set their colours to the correct preset
            Color[] skinBodyColors = MeshAssetUtility.GetSkinBodyColors(lookPresets);
            for (int i = 0; i < bodyParts.Length; i++)
            {
                bodyParts[i].SetColors(skinBodyColors);
            }

            Color[] skinFaceColors = MeshAssetUtility.GetSkinFaceColors(lookPresets);
            lips.SetColor(4, skinFaceColors[0]);
        }

        /// <summary>
        /// Reads the Hair colour preset at index 0. Two colours are taken from the preset's group
        /// 2, and shader variables are applied only when the preset is valid for 3. A missing
        /// preset only logs.
        /// </summary>
        public void SetHairPreset(LookPresets lookPresets, MeshItemAsset newItem = null)
        {
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Hair) : newItem;
            PresetTemplate presetTemplate;
            if(AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(ItemType.Hair, 0), out presetTemplate, ItemType.Hair, 0, true))
            {
                asset.SetColors(new Color[] { presetTemplate.GetColor((byte)2, (byte)0), presetTemplate.GetColor((byte)2, (byte)1) });

                if(presetTemplate.ValidItemPreset(3))
                {
                    asset.SetVariables(presetTemplate.Variables);
                }
				
            }
            else
            {
                Debug.Log("[MeshDollAsset:SetHairColor] Couldn't find hair preset, id: " + lookPresets.GetColorPreset(ItemType.Hair, 0));
            }
        }

        /// <summary>
        /// Reads the Face colour preset with id 3. The target channel is looked up through
        /// GetColorChannel, and nothing changes if the preset is missing.
        /// </summary>
        public void SetEyebrowColors(LookPresets lookPresets, MeshItemAsset newItem = null)
        {
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Eyebrows) : newItem;
            ItemType faceItemType = ItemType.Face;
            int faceId = 3;
            PresetTemplate presetTemplate;
            if (AssetPresetsManager.Instance.TryGetPresetItem(lookPresets.GetColorPreset(faceItemType, faceId), out presetTemplate, faceItemType, faceId, true))
            {
                asset.SetColor(MeshAssetUtility.GetColorChannel(faceItemType, faceId), presetTemplate.GetColor((byte)1, (byte)0));
            }

        }

        public void SetEyeColors(LookPresets lookPresets, MeshItemAsset newItem = null)
        {
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Eyes) : newItem;
            asset.SetColors(MeshAssetUtility.GetEyeColors(lookPresets));
        }

        /// <summary>
        /// The variables are read from AssignedLookSlot.PresetData, not from the itemData argument.
        /// </summary>
        public void SetEyeVariables(LookPresets itemData, MeshItemAsset newItem = null)
        {
            // Setup our item for the shader's Variables and images for the the reusable eye textures
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Eyes) : newItem;

            // Get the variables from the user's parameters
            EyeVariables eyeVariables = MeshAssetUtility.GetEyeVariables(AssignedLookSlot.PresetData);

            // A TextureId of 0, or an unknown image, leaves the eye texture as it is; the
            // variables are still applied.
            if(eyeVariables.TextureId != 0)
            {
                ImageTemplate imageTemplate = ImageManager.Instance.GetImageData(eyeVariables.TextureId);
                if (imageTemplate != null)
                {
                    asset.SetImage(MeshAssetUtility.GetTextureChannel(ItemType.Eyes, 1), imageTemplate);
                }
            }

            asset.SetVariables(eyeVariables.ShaderVariables);
        }

        /// <summary>
        /// Update the Color of our Nose with the skin preset
        /// </summary>
        public void SetNoseColors(LookPresets lookPresets, MeshItemAsset newItem = null)
        {
            // Uses the same skin colours as SetSkinColor gives the body, so the nose matches it.
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Nose) : newItem;
            asset.SetColors(MeshAssetUtility.GetSkinBodyColors(lookPresets));
        }

        /// <summary>
        /// Update the Color of our Lips
        /// </summary>
        public void SetLipColors(LookPresets lookPresets, MeshItemAsset newItem = null)
        {
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Lips) : newItem;
            asset.SetColors(MeshAssetUtility.GetLipColors(lookPresets));
        }

        /// <summary>
        /// Like SetEyeVariables, this reads AssignedLookSlot.PresetData and not the itemData
        /// argument.
        /// </summary>
        public void SetLipVariables(LookPresets itemData, MeshItemAsset newItem = null)
        {
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Lips) : newItem;
            asset.SetVariables(MeshAssetUtility.GetLipsVariables(AssignedLookSlot.PresetData));
        }

        /// <summary>
        /// Update the Color of our Face
        /// </summary>
        public void SetFaceColors(LookPresets lookPresets, MeshItemAsset newItem = null)
        {
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Head) : newItem;
            asset.SetColors(MeshAssetUtility.GetFaceColors(lookPresets));
        }

        /// <summary>
        /// Update our Face item channel with our Bronzer/Highlighter/Rouge textures
        /// </summary>
        public void SetFaceItemPresets(LookPresets lookPresets, MeshItemAsset newItem = null)
        {
            MeshItemAsset asset = newItem == null ? GetAsset(MeshTemplateType.Head) : newItem;
            ImageTemplate imageTemplate;
            PresetTemplate presetTemplate;
            int presetId;


            ItemType faceItemType = ItemType.Face;
            int faceId = 6;
            presetId = lookPresets.GetItemPreset(faceItemType, faceId);
            if (AssetPresetsManager.Instance.TryGetPresetItem(presetId, out presetTemplate, faceItemType, faceId) &&
                ImageManager.Instance.TryGetImageData(presetTemplate.TextureIds[0], out imageTemplate))
            {
                asset.SetImage(2, imageTemplate);
            }
            else
            {
                Debug.Log("[MeshDollAsset:SetFaceItemPresets] Couldn't find bronzer preset, id: " + presetId);
            }

            faceId = 7;
            presetId = lookPresets.GetItemPreset(faceItemType, faceId);
            if (AssetPresetsManager.Instance.TryGetPresetItem(presetId, out presetTemplate, faceItemType, faceId) &&
                ImageManager.Instance.TryGetImageData(presetTemplate.TextureIds[0], out imageTemplate))
            {
                asset.SetImage(3, imageTemplate);
            }
            else
            {
                Debug.Log("[MeshDollAsset:SetFaceItemPresets] Couldn't find highlight preset, id: " + presetId);
            }

            faceId = 8;
            presetId = lookPresets.GetItemPreset(faceItemType, faceId);
            if (AssetPresetsManager.Instance.TryGetPresetItem(presetId, out presetTemplate, faceItemType, faceId) &&
                ImageManager.Instance.TryGetImageData(presetTemplate.TextureIds[0], out imageTemplate))
            {
                asset.SetImage(4, imageTemplate);
            }
            else
            {
                Debug.Log("[MeshDollAsset:SetFaceItemPresets] Couldn't find rouge preset, id: " + presetId);
            }
        }
        #region Render Functions
        /// <summary>
        /// Returns early if already in UI mode. It forwards to both loaders, moves the whole
        /// hierarchy to the UI layer and stores the sorting layer for items spawned later. Only
        /// live items are prepared now; staged ones were set up under whatever mode was current
        /// when they spawned.
        /// </summary>
        public override void PrepareForUI(int renderSortingLayer = 1)
        {
            if (presentationMode == PresentationMode.UI) return;

            if (loader) loader.PrepareForUI(renderSortingLayer);
            if (staging) staging.PrepareForUI(renderSortingLayer);
            presentationMode = PresentationMode.UI;

            GameObjectUtility.SetLayer(gameObject, LayerType.UI);
            this.renderSortingLayer = renderSortingLayer;

            for (int i = 0; i < itemAssets.Count; i++)
            {
                itemAssets[i].PrepareForUI(renderSortingLayer);
            }
        }

        /// <summary>
        /// Only acts in UI mode. It undoes PrepareForUI on loaders, layer and live items, then
        /// returns to Default.
        /// </summary>
        public override void RestoreAfterUI()
        {
            if (presentationMode != PresentationMode.UI) return;

            if (loader) loader.RestoreAfterUI();
            if (staging) staging.RestoreAfterUI();

            GameObjectUtility.SetLayer(gameObject, defaultLayer);

            for (int i = 0; i < itemAssets.Count; i++)
            {
                itemAssets[i].RestoreAfterUI();
            }

            presentationMode = PresentationMode.Default;
        }

        /// <summary>
        /// The loaders are restored from UI rather than prepared for render-to-texture. The live
        /// items and the whole hierarchy are switched to the render-to-texture layer.
        /// </summary>
        public override void PrepareForRenderToTexture()
        {
            if (presentationMode == PresentationMode.RenderToTexture) return;

            if (loader) loader.RestoreAfterUI();
            if (staging) staging.RestoreAfterUI();
            presentationMode = PresentationMode.RenderToTexture;

            GameObjectUtility.SetLayer(gameObject, LayerType.RenderToTexture);

            for (int i = 0; i < itemAssets.Count; i++)
            {
                itemAssets[i].PrepareForRenderToTexture();
            }
        }

        /// <summary>
        /// Only acts in render-to-texture mode; loaders are not called here.
        /// </summary>
        public override void RestoreAfterRenderToTexture()
        {
            if (presentationMode != PresentationMode.RenderToTexture) return;

            GameObjectUtility.SetLayer(gameObject, defaultLayer);

            for (int i = 0; i < itemAssets.Count; i++)
            {
                itemAssets[i].RestoreAfterRenderToTexture();
            }

            presentationMode = PresentationMode.Default;
        }

        /// <summary>
        /// Error 1 means the doll has no live items. Otherwise the first live item that is not
        /// ready supplies the error. Staged items are not checked.
        /// </summary>
        public override bool ReadyToRender(out int error)
        {
            if (itemAssets == null || itemAssets.Count == 0)
            {
                error = 1;
                return false;
            }
            for (int i = 0; i < itemAssets.Count; i++)
            {
                if (!itemAssets[i].ReadyToRender(out error))
                {
                    return false;
                }
            }
            error = 0;
            return true;
        }

        /// <summary>
        /// Promotes staged items that are ready to render and returns true only when none are left
        /// waiting. An empty staging list returns false. Example: three staged and two ready: two
        /// are promoted and it returns false; a later call that promotes the third returns true.
        /// </summary>
        public bool CheckStagingItems()
        {
            if (stagingAssets == null || stagingAssets.Count == 0)
            {
                return false;
            }
            
            for (int i = 0; i < stagingAssets.Count; i++)
            {
                MeshItemAsset asset = stagingAssets[i];

                int imageerror;
                if (asset.ReadyToRender(out imageerror))
                {
                    tempStagingAssets.Add(asset);
                }

            }
            if (tempStagingAssets.Count > 0)
            {
                // Copied out so stagingAssets can be changed while the promoted assets are walked.
                MeshItemAsset[] assetsToMove = tempStagingAssets.ToArray();
                tempStagingAssets.Clear();



                for (int i = 0; i < assetsToMove.Length; i++)
                {
                    MeshItemAsset asset = assetsToMove[i];

                    // Types of the doll's body parts
                    MeshTemplateType[] DollBodyParts = MeshAssetUtility.DollBodyParts();

                    // We are a Doll Body part, remove the current one of the same type
                    if (Array.Exists(DollBodyParts, x => x == asset.UserItem.ItemTemplate.TemplateType))
                    {
                        // Remove the CURRENT MeshItemAsset For THE CURRENT BODY TYPE
                        MeshItemAsset assetTypeItemAsset = GetAsset(asset.UserItem.ItemTemplate.TemplateType);
                        if (assetTypeItemAsset)
                        {
                            this.RemoveItem(assetTypeItemAsset);
                        }
                    }

                    // Undoes the hide from SetMeshItem while keeping the layer offset.
                    this.ShowItem(asset);
                    itemAssets.Add(asset);
                    stagingAssets.Remove(asset);
                }
            }
            if (stagingAssets.Count > 0) { return false; }
            return true;
        }
        #endregion

        #region Item Functions
        // Make another MeshItemAsset using our AssetManager instead of New-ing
        public MeshItemAsset CopyItem(MeshTemplateType type)
        {
            // Copies the first live asset of the type, which is null if there is none.
            MeshItemAsset itemAsset = GetAsset(type);
            return AssetManager.Instance.CopyItem(itemAsset);
        }

        /// <summary>
        /// Returns at most one asset per requested type, in the order of types. Missing types are
        /// skipped, so a shorter result shows that a part is absent.
        /// </summary>
        private MeshItemAsset[] GetAssets(MeshTemplateType[] types)
        {
            // Loop through all of our passed types
            for (int i = 0; i < types.Length; i++)
            {
                // Loop through all of our available MeshItemAssets
                MeshTemplateType type = types[i];
                for (int j = 0; j < itemAssets.Count; j++)
                {
                    // If we found a matching type with the current MeshItemAsset, add it
                    MeshItemAsset asset = itemAssets[j];
                    if (asset.TemplateType == type)
                    {
                        tempItemAssets.Add(asset);
                        break;
                    }
                }
            }
            MeshItemAsset[] assets = tempItemAssets.ToArray();
            tempItemAssets.Clear();
            return assets;
        }
        /// <summary>
        /// Returns our first used MeshItemAsset matching the passed MeshTemplateType
        /// </summary>
        private MeshItemAsset GetAsset(MeshTemplateType type)
        {
            for (int i = 0; i < itemAssets.Count; i++)
            {
                MeshItemAsset asset = itemAssets[i];
                if (asset.TemplateType == type)
                {
                    return asset;
                }
            }
            return null;
        }

        /// <summary>
        /// Clothing matches when the template compares equal with ==, and looks match on the
        /// template type alone.
        /// </summary>
        private MeshItemAsset GetStagingAsset(ItemTemplate item, bool isLookItem, MeshItemAsset toExclude)
        {
            for (int j = 0; j < stagingAssets.Count; j++)
            {
                MeshItemAsset asset = stagingAssets[j];
                if (asset == toExclude) continue;
                if (!isLookItem && item == asset.UserItem.ItemTemplate) return asset;
                if (isLookItem && asset.TemplateType == item.TemplateType) return asset;
            }
            return null;
        }
        /// <summary>
        /// Returns the number of used MeshItemAssets matching the passed MeshTemplateType
        /// </summary>
        private int GetAssetCount(MeshTemplateType type)
        {
            int count = 0;
            for (int i = 0; i < itemAssets.Count; i++)
            {
                MeshItemAsset asset = itemAssets[i];
                if (asset.TemplateType == type)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Maps the item type through ItemTypeToMeshTemplateType with index 1, then searches live
        /// items.
        /// </summary>
        private MeshItemAsset GetAsset(ItemType type)
        {
            return GetAsset(MeshAssetUtility.ItemTypeToMeshTemplateType(type, 1));
        }
        #endregion
    }
}
