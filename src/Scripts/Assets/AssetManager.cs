/*
 * Spawns and despawns all assets as a scene singleton. A template name is tried first against the
 * mesh pool, then the UI pool. When both fail, a blank mesh item is created if the name parses as
 * a mesh template type. The spawned object must carry an AssetBase, which gets its template and
 * display name and is tracked. Typed helpers then cast it and call the type-specific Setup.
 * DespawnAsset shuts an asset down, then sends it back to its pool, or destroys it if it was a
 * blank.
 */
using UnityEngine;
using System.Collections.Generic;
using Fashionista.Collections;
using Foundation.Spawn;
using Backend.Assets;

namespace Fashionista.Assets
{
	public class AssetManager : MonoBehaviour
	{
		public static AssetManager Instance { get; private set; }

		public PoolBase MeshTemplates;
		public PoolBase UITemplates;

		List<AssetBase> assets = new List<AssetBase>();
		/// <summary>
		/// Records blank items created outside the pools so ReturnToPool can destroy them instead
		/// of handing them to a pool.
		/// </summary>
		HashSet<GameObject> blankAssets = new HashSet<GameObject>();

		void Awake()
		{
			if(Instance == null)
				Instance = this;
			else
			{
				// Only this component is destroyed, not its GameObject, so the first instance
				// stays as Instance.
				Destroy(this);
				return;
			}
		}

		/// <summary>
		/// When every source fails, an error is logged and null is returned, because the last
		/// attempt clears the out value.
		/// </summary>
		private GameObject SpawnFromPool(string templateName, Vector3 position, Quaternion rotation)
		{
			GameObject gameObject;
			if(MeshTemplates.FetchObject(templateName, position, rotation, out gameObject)) {}
            else if(UITemplates.FetchObject(templateName, position, rotation, out gameObject)) {}
			else if(TrySpawnBlankItem(templateName, position, rotation, out gameObject)) {}
			else
			{
				Debug.LogErrorFormat("[TemplateManager] Failed to spawn '{0}'", templateName);
			}

			return gameObject;
		}

		/// <summary>
		/// The mesh art of item templates is missing here: a blank item stands in for it.
		/// </summary>
		private bool TrySpawnBlankItem(string templateName, Vector3 position, Quaternion rotation, out GameObject gameObject)
		{
			// Only names that parse as a mesh template type get a blank. Any other name fails here
			// and leaves gameObject null.
			MeshTemplateType templateType;
			if (!MeshAssetUtility.TryParseTemplateName(templateName, out templateType))
			{
				gameObject = null;
				return false;
			}

			gameObject = MeshItemAsset.CreateBlank(templateName, templateType).gameObject;
			gameObject.transform.SetParent(MeshTemplates.transform);
			gameObject.transform.position = position;
			gameObject.transform.rotation = rotation;
			// Registering here is what makes ReturnToPool destroy this object later.
			blankAssets.Add(gameObject);
			return true;
		}

		private void ReturnToPool(AssetBase asset)
		{
            // Blanks are checked first, and assets that are neither blanks, Mesh nor UI are not
            // returned anywhere.
            if (blankAssets.Remove(asset.gameObject))
            {
                Destroy(asset.gameObject);
                return;
            }
            if (asset.Type == AssetType.Mesh)
            {
                MeshTemplates.ReturnObject(asset.TemplateName, asset.gameObject);
            }
            else if(asset.Type == AssetType.UI)
            {
                UITemplates.ReturnObject(asset.TemplateName, asset.gameObject);
            }
        }

		private AssetBase SpawnAsset(string templateName, string assetName, Vector3 position, Quaternion rotation)
		{
			GameObject gameObject = SpawnFromPool(templateName, position, rotation);
			if(gameObject)
			{
				// A pooled object without an AssetBase is logged and null is returned. The object
				// itself is left as it is.
				AssetBase asset = gameObject.GetComponent<AssetBase>();
				if(asset)
				{
					/// Setup with a debug friendly name.
					asset.Setup(templateName, assetName);
					// Only assets that pass through here are tracked. DespawnAsset removes them
					// from this list.
					assets.Add(asset);

					return asset;
				}
				else
				{
					Debug.LogErrorFormat("[AssetManager] AssetTemplate {0} is missing AssetBase", templateName);
				}
			}
			return null;
		}

        public T SpawnAsset<T>(string templateName, string assetName) where T : AssetBase
		{
			T resultAsset = null;
            
            /// Spawn anywhere and turn the doll around in world space.
            /// Dolls are always spawned in its correct position inside the scene.
            /// Setup decides what should be done.
            AssetBase baseResult = SpawnAsset(templateName, assetName, Vector3.zero, Quaternion.identity);
            if (baseResult != null)
            {
                if (baseResult.Type == AssetType.Mesh)
                {
                    // Every mesh asset is spawned at the origin and turned by Euler(90, 180, 0).
                    // The type-specific Setup may then place it.
                    baseResult.transform.rotation = Quaternion.Euler(new Vector3(90, 180, 0));
                }
                resultAsset = baseResult as T;
                // When the spawned asset is not a T, it goes back to its pool and the caller gets
                // null.
                if(resultAsset == null)
                {
                    Debug.LogWarningFormat("[AssetManager] Template {0} couldn't be returned as {1}", templateName, typeof(T));
                    ReturnToPool(baseResult);
                }
            }

			return resultAsset;
		}

		public MeshItemAsset SpawnItem(UserItem item)
		{
			// The pool key is built from the item's template, and the template's Name becomes the
			// debug name.
			MeshItemAsset asset = SpawnAsset<MeshItemAsset>(MeshAssetUtility.BuildTemplateName(item.ItemTemplate), item.ItemTemplate.Name);
			if(asset != null)
			{
				asset.SetupItem(item);
			}
			return asset;
		}

		public MeshItemAsset CopyItem(MeshItemAsset assetToCopy)
		{
			if(assetToCopy == null)
			{
				Debug.LogError("[AssetManager] Missing asset to copy");
				return null;
			}

			// The copy reuses the source's template and name, and SetupFromAsset then copies its
			// state.
			MeshItemAsset asset = SpawnAsset<MeshItemAsset>(assetToCopy.TemplateName, assetToCopy.Name);
			if(asset != null)
			{
				asset.SetupFromAsset(assetToCopy);
			}
			return asset;
		}

		public UIItemAsset SpawnUIItem(UserItem item)
		{
			// Every UI item uses the single template "UIItem01". Only the Setup call differs
			// between the overloads.
			UIItemAsset asset = SpawnAsset<UIItemAsset>("UIItem01", item.ItemTemplate.Name);

            if (asset != null)
			{
				asset.SetupItem(item);
			}
			return asset;
		}

		public UIItemAsset SpawnUIItem(string name, MeshItemAsset asset)
		{
			UIItemAsset uiAsset = SpawnAsset<UIItemAsset>("UIItem01", name);
			// Assets whose TemplateType is among the face parts get a background. Every other
			// asset, including null, goes through SetupFromAsset.
			if(uiAsset != null)
			{
				/// Add background
				if(asset != null && System.Array.Exists(MeshAssetUtility.FaceParts(), x => x == asset.TemplateType))
				{
					uiAsset.SetupWithBackground(asset);
				}
				else
				{
					uiAsset.SetupFromAsset(asset);
				}
			}
			return uiAsset;
		}

		/// <summary>
		/// default doll
		/// </summary>
		/// <returns></returns>
		public MeshDollAsset SpawnDoll(bool useLoader = true, bool useStaging = false)
		{
			// All scene dolls and mannequins share the template "Doll01" and differ only in which
			// Setup method runs.
			string templateName = "Doll01";

			MeshDollAsset asset = SpawnAsset<MeshDollAsset>(templateName, "GenericDoll");
			if(asset != null)
			{
                asset.SetupDefaultDoll(useLoader, useStaging);
            }
			return asset;
		}

		public MeshDollAsset SpawnDoll(string name, UserLookSlot lookSlot, bool useLoader = true, bool useStaging = false)
		{
			string templateName = "Doll01";

            MeshDollAsset asset = SpawnAsset<MeshDollAsset>(templateName, name);
			if(asset != null)
			{
				asset.SetupDoll(lookSlot, useLoader, useStaging);
			}
			return asset;
		}

		/// <summary>
		/// For backup doll slots.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="useLoader"></param>
		/// <returns></returns>
		public MeshDollAsset SpawnMannequin(string name, bool useLoader = true)
		{
			// The look slot comes from the doll preset named "Mannequin01".
			return SpawnMannequin(name, AssetPresetsManager.Instance.GetDollPresetAsLookSlot("Mannequin01", true), useLoader);
		}

		public MeshDollAsset SpawnMannequin(string name, UserLookSlot slot, bool useLoader = true)
		{
			string templateName = "Doll01";

			MeshDollAsset asset = SpawnAsset<MeshDollAsset>(templateName, name);
			if(asset != null)
			{
				asset.SetupMannequin(slot, useLoader);
			}

			return asset;
		}

		/// <summary>
		/// Looks 1:1 of how doll really would look, but without using Doll timers so that it can be used
		/// multi purpose in UI, without a strict rule (timers, animation).
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="slot">Slot.</param>
		public UIDollAsset SpawnUIDoll(string name, UserLookSlot slot, int overridePose = -1, UserOutfit outfit = null, bool useMannequin = false)
		{
			// All UI doll variants share the template "UIDoll01"; the calling method decides which
			// Setup variant fills it.
			UIDollAsset asset = SpawnAsset<UIDollAsset>("UIDoll01", name);
			if(asset != null)
			{
                // With useMannequin, the slot argument is not passed on; only the pose override
                // and outfit reach the asset.
                if (useMannequin)
                {
                    asset.SetupMannequin(overridePose, outfit);
                }
                else
                {
                    asset.SetupPose(slot, overridePose, outfit);
                }
			}

			return asset;
		}

		public UIDollAsset SpawnUIPortrait(string name, UserLookSlot slot)
		{
			UIDollAsset asset = SpawnAsset<UIDollAsset>("UIDoll01", name);
			if(asset != null)
			{
				asset.SetupPortrait(slot);
			}

			return asset;
		}

		public UIDollAsset SpawnUIPortraitLarge(string name, UserLookSlot slot)
		{
			UIDollAsset asset = SpawnAsset<UIDollAsset>("UIDoll01", name);
			if(asset != null)
			{
				asset.SetupPortraitLarge(slot);
			}

			return asset;
		}

		/// <summary>
		/// Spwans UI asset showing upper part of user look.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="slot">Slot.</param>
		/// <returns></returns>
		public UIDollAsset SpawnUINewsCloseupFashion(string name, UserLookSlot slot)
		{
			UIDollAsset asset = SpawnAsset<UIDollAsset>("UIDoll01", name);
			if(asset != null)
			{
				asset.SetupNewsCloseupFashion(slot);
			}

			return asset;
		}

		/// <summary>
		/// Spwans UI asset showing lower part of user look.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="slot">Slot.</param>
		/// <returns></returns>
		public UIDollAsset SpawnUINewsCloseupBeauty(string name, UserLookSlot slot)
		{
			UIDollAsset asset = SpawnAsset<UIDollAsset>("UIDoll01", name);
			if(asset != null)
			{
				asset.SetupNewsCloseupBeauty(slot);
			}

			return asset;
		}

		public UIDollAsset SpawnUIFacebookDoll(string name, UserLookSlot slot, int overridePose = -1, UserOutfit outfit = null, bool useMannequin = false)
		{
			UIDollAsset asset = SpawnAsset<UIDollAsset>("UIDoll01", name);
			if(asset != null)
			{
				asset.SetupFacebookDoll(slot, overridePose, outfit);
			}
			return asset;
		}

		public UIDollAsset SpawnUIFacebookPoloroid(string name, UserLookSlot slot)
		{
			UIDollAsset asset = SpawnAsset<UIDollAsset>("UIDoll01", name);
			if(asset != null)
			{
				asset.SetupFacebookPoloroid(slot);
			}
			return asset;
		}

		public void DespawnAsset(AssetBase asset)
		{
			// A null asset, or one whose Unity object is already destroyed, is logged and ignored.
			if(!asset)
			{
				Debug.LogError("[TemplateManager] No asset to despawn", this);
				return;
			}

			// Shutdown runs while the object is still active, before it leaves the tracked list
			// and goes back to its pool or is destroyed.
			asset.Shutdown();

			assets.Remove(asset);
			ReturnToPool(asset);
		}
	}
}
