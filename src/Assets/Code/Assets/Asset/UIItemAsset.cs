/*
 * Shows a clothing item as a UI image by rendering its mesh to a texture. SetupItem spawns the
 * mesh from a UserItem when no cached texture exists. SetupFromAsset and SetupWithBackground take
 * a mesh that is already spawned; the latter also places a shared sphere behind it, tinted with
 * the local player's skin colour. InitTextureCapture reuses a cached texture or requests a render.
 * RenderDone, RenderCancelled and Shutdown despawn the mesh.
 */
using Fashionista.Collections;
using Fashionista.RenderToTexture;
using UnityEngine;
using Fashionista.Users;
using Fashionista.GUI;

namespace Fashionista.Assets
{
	public class UIItemAsset : UIAsset, IRenderToTexture
	{
		// Setup
		public override void Setup(string templateName, string name)
		{
			bool isMaskable = true;
			SetupInternal(templateName, name, isMaskable);
		}

		public void SetupItem(UserItem item)
		{
			if (uiImageComponent == null) { return; }

			userItem = item;
			uiMode = UIItemMode.Normal;

			InitTextureCapture();
		}

		public void SetupFromAsset(MeshItemAsset asset)
		{
			if (uiImageComponent == null) { return; }

			itemAsset = asset;
			uiMode = UIItemMode.Normal;

			InitTextureCapture();
		}

		public void SetupWithBackground(MeshItemAsset asset)
		{
			if (uiImageComponent == null) { return; }

			itemAsset = asset;
			uiMode = UIItemMode.Background;

			if (background == null)
			{
				// The sphere and its renderer are static, created once and shared by all
				// instances. The sphere is parked at y=-10000 while not rendering.
				background = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				background.transform.localScale = new Vector3(100.0f, 100.0f, 100.0f);
				background.transform.position = new Vector3(100.0f, -10000.0f, 100.0f);
				background.layer = 8;
				backgroundRenderer = background.GetComponent<MeshRenderer>();
				// This changes the sphere's shared material, so the latest colour and shader apply
				// to every use.
				backgroundRenderer.sharedMaterial.shader = Shader.Find("Sprites/Custom");
			}

			Color skinColor;
			// If no skin colour is found, the previous tint stays.
			if (GUIHelper.TryGetLerpedSkinColor(UserManager.LocalPlayer.ActiveLookSlot.PresetData, out skinColor))
			{
				backgroundRenderer.sharedMaterial.color = skinColor;
			}

			InitTextureCapture();
		}

		private void DespawnAsset()
		{
			if (itemAsset != null)
			{
				if (uiMode == UIItemMode.Background && background != null)
				{
					// The background is parked again so it does not show in other renders.
					background.transform.position = new Vector3(100.0f, -10000.0f, 100.0f);
				}

				AssetManager.Instance.DespawnAsset(itemAsset);
				itemAsset = null;
			}
		}

		private void InitTextureCapture()
		{
			Texture2D texture;
			if (RenderToTextureManager.Instance.TryGetTexture(this, out texture))
			{
				SetupImage(texture);
				DespawnAsset();
				SetStatus(AssetStatus.Ready);
			}
			else
			{
				if (userItem != null)
				{
					// Only the SetupItem path spawns a mesh here; the other setups supply
					// itemAsset.
					itemAsset = AssetManager.Instance.SpawnItem(userItem);
				}

				// If nothing was spawned, no render is requested and the status stays unchanged.
				if (itemAsset)
				{
					RenderToTextureManager.Instance.RequestRender(this);
					itemAsset.transform.position = new Vector3(100.0f, 0.0f, 0.0f);
				}
			}
		}

		// Shutdown
		public override void Shutdown()
		{
			base.Shutdown();

			ShutdownImage(this);
			DespawnAsset();
			userItem = null;
		}

		public override bool ReadyToRender(out int error)
		{
			if (itemAsset == null)
			{
				// With no mesh the asset is not ready and error is 1.
				error = 1;
				return false;
			}

			return itemAsset.ReadyToRender(out error);
		}

		// RTT Interface
		string IRenderToTexture.UniqueName { get { return this.Name; } }

		bool IRenderToTexture.CanRender(out int error)
		{
			return ReadyToRender(out error);
		}

		void IRenderToTexture.RenderCancelled()
		{
			ShutdownImage(this);
			DespawnAsset();
			SetStatus(AssetStatus.Cancelled);
		}

		bool IRenderToTexture.PrepareForRender(out Vector2 textureSize)
		{
			if (uiMode == UIItemMode.Background && background != null)
			{
				// The background moves to the render position (x=100, z=100) only for this item's
				// render.
				background.transform.position = new Vector3(100.0f, 0.0f, 100.0f);
			}

			itemAsset.PrepareForRenderToTexture();
			// Items use the Fit scale mode, while dolls use None.
			return RenderToTextureManager.Instance.PrepareObjectForRender(itemAsset.gameObject, RenderToTextureScaleMode.Fit, out textureSize);
		}

		void IRenderToTexture.RenderDone(Texture2D texture)
		{
			SetupImage(texture);
			DespawnAsset();
			SetStatus(AssetStatus.Ready);
		}

		public RenderToTextureSize TextureTargetSize()
		{
			return RenderToTextureSize.Small;
		}

		// Members
		private MeshItemAsset itemAsset;
		private UserItem userItem;
		private UIItemMode uiMode;
		private static GameObject background;
		private static MeshRenderer backgroundRenderer;

		private enum UIItemMode
		{
			Normal,
			Background
		}
	}
}
