/*
 * Renders a doll or mannequin to a texture and shows the result as a UI image. Each Setup* variant
 * stores its mode, look slot, outfit and pose override, then calls SetupDoll. SetupDoll lets at
 * most two instances prepare at once through the static currentDolls list and queues the rest in
 * dollQueue. PrepareUIDoll spawns the doll, then either reuses a texture cached by
 * RenderToTextureManager or requests a render. The manager then drives the IRenderToTexture
 * members. Each finishing path despawns the doll, which frees a slot and prepares the oldest
 * queued instance.
 */
using System.Collections.Generic;
using Fashionista.Collections;
using Fashionista.RenderToTexture;
using Shader = UnityEngine.Shader;
using UnityEngine;
using UnityEngine.Profiling;

namespace Fashionista.Assets
{
	public class UIDollAsset : UIAsset, IRenderToTexture
	{
		/// <summary>
		/// Both lists are static and shared by all instances. currentDolls holds instances that own
		/// a preparation slot.
		/// </summary>
		private static List<UIDollAsset> currentDolls = new List<UIDollAsset>();
		private static List<UIDollAsset> dollQueue = new List<UIDollAsset>();

		private UIDollMode dollMode;
		private MeshDollAsset dollAsset;
		private UserLookSlot lookSlot;
		private UserOutfit userOutfit;
		/// <summary>
		/// -1 keeps the doll's own pose; any other value is passed to SetDollPose.
		/// </summary>
		private int overridePose = -1;

		// Setup
		public override void Setup(string templateName, string name)
		{
			bool isMaskable = true;
			SetupInternal(templateName, name, isMaskable);
		}

		public void SetupPortrait(UserLookSlot slot)
		{
			// Resetting the override stops a pose from an earlier setup of this instance carrying
			// over.
			overridePose = -1;
			SetupDoll(slot, UIDollMode.Portrait, null);
		}
		public void SetupNewsCloseupFashion(UserLookSlot slot)
		{
			overridePose = -1;
			SetupDoll(slot, UIDollMode.NewsCloseupFashion, null);
		}
		public void SetupNewsCloseupBeauty(UserLookSlot slot)
		{
			overridePose = -1;
			SetupDoll(slot, UIDollMode.NewsCloseupBeauty, null);
		}
		public void SetupPortraitLarge(UserLookSlot slot)
		{
			overridePose = -1;
			SetupDoll(slot, UIDollMode.PortraitLarge, null);
		}
		public void SetupFacebookPoloroid(UserLookSlot slot)
		{
			overridePose = -1;
			SetupDoll(slot, UIDollMode.FacebookPoloroid, null);
		}
		public void SetupFacebookDoll(UserLookSlot slot, int overridePose = -1, UserOutfit outfit = null)
		{
			this.overridePose = overridePose;
			SetupDoll(slot, UIDollMode.FacebookDoll, outfit);
		}
		public void SetupPose(UserLookSlot slot, int overridePose = -1, UserOutfit outfit = null)
		{
			this.overridePose = overridePose;
			SetupDoll(slot, UIDollMode.Pose, outfit);
		}
		public void SetupMannequin(int overridePose = -1, UserOutfit outfit = null)
		{
			this.overridePose = overridePose;
			SetupDoll(null, UIDollMode.Mannequin, outfit);
		}

		private void SetupDoll(UserLookSlot slot, UIDollMode mode, UserOutfit outfit = null)
		{
			if (uiImageComponent == null) { return; }

			dollMode = mode;
			lookSlot = slot;
			userOutfit = outfit;

			// For example, with two dolls in flight a third call only queues. It is prepared when
			// one of the two despawns.
			if (currentDolls.Count >= 2)
			{
				dollQueue.Add(this);
			}
			else
			{
				currentDolls.Add(this);
				PrepareUIDoll();
			}
		}

		private void PrepareUIDoll()
		{
			switch (dollMode)
			{
				case UIDollMode.Portrait:
				case UIDollMode.Pose:
				case UIDollMode.PortraitLarge:
				case UIDollMode.FacebookDoll:
				case UIDollMode.FacebookPoloroid:
				case UIDollMode.NewsCloseupFashion:
				case UIDollMode.NewsCloseupBeauty:
					// All non-mannequin modes spawn a doll for the look slot. They differ only in
					// framing (SetPositionAndScale) and texture size.
					dollAsset = AssetManager.Instance.SpawnDoll("", lookSlot, false);
					break;
				case UIDollMode.Mannequin:
					dollAsset = AssetManager.Instance.SpawnMannequin("");
					if (userOutfit != null)
					{
						dollAsset.SetOutfit(userOutfit.ToArray());
					}
					break;
			}

			if (overridePose != -1)
			{
				dollAsset.SetDollPose(overridePose);
			}

			Texture2D texture;
			// On a cache hit the doll is not needed, so it is despawned at once and the asset
			// becomes Ready without a render.
			if (RenderToTextureManager.Instance.TryGetTexture(this, out texture))
			{
				SetupImage(texture);
				DespawnDoll();
				SetStatus(AssetStatus.Ready);
			}
			else
			{
				RenderToTextureManager.Instance.RequestRender(this);
				// The doll is moved to x=100 until the manager renders it.
				dollAsset.transform.position = new Vector3(100.0f, 0.0f, 0.0f);
			}
		}

		private void DespawnDoll(bool cancelled = false)
		{
			// A cancelled doll, or one never spawned because it is still queued, is taken out of
			// the queue so it is not prepared later.
			if (cancelled || dollAsset == null)
			{
				dollQueue.Remove(this);
			}

			if (dollAsset != null)
			{
				AssetManager.Instance.DespawnAsset(dollAsset);
				dollAsset = null;
			}

			// If we were one of the current dolls, get next doll to prepare
			if (currentDolls.Remove(this) && dollQueue.Count > 0)
			{
				UIDollAsset doll = dollQueue[0];
				dollQueue.RemoveAt(0);
				currentDolls.Add(doll);
				doll.PrepareUIDoll();
			}
		}


		// Shutdown
		public override void Shutdown()
		{
			base.Shutdown();

			ShutdownImage(this);
			// If this instance is still queued, dollAsset is null, so DespawnDoll dequeues it.
			DespawnDoll();
		}

		public override bool ReadyToRender(out int error)
		{
			// With no doll (queued or already despawned) the asset is not ready and error is 0.
			if (dollAsset == null)
			{
				error = 0;
				return false;
			}

			return dollAsset.ReadyToRender(out error);
		}

		/// <summary>
		/// Frames the doll per mode before rendering: y is set to a fixed value (or raised by 0.2
		/// for FacebookDoll), z moves by +50 for the close modes, and x/z get a uniform scale with
		/// y scale 0.05. For example, Portrait gives y=-11.66, z+50 and scale (14,0.05,14).
		/// </summary>
		private void SetPositionAndScale(MeshDollAsset asset)
		{
			switch (dollMode)
			{
				case UIDollMode.Portrait:
				{
					Vector3 pos = asset.transform.position;
					pos.y = -11.66f;
					pos.z += 50.0f;
					asset.transform.position = pos;
					asset.transform.localScale = new Vector3(14.0f, 0.05f, 14.0f);
				}
				break;
				case UIDollMode.NewsCloseupFashion:
				{
					Vector3 pos = asset.transform.position;
					pos.y = -5.3f;
					pos.z += 50.0f;
					asset.transform.position = pos;
					asset.transform.localScale = new Vector3(8.6f, 0.05f, 8.6f);
				}
				break;
				case UIDollMode.NewsCloseupBeauty:
				{
					Vector3 pos = asset.transform.position;
					pos.y = -19.6f;
					pos.z += 50.0f;
					asset.transform.position = pos;
					asset.transform.localScale = new Vector3(21.0f, 0.05f, 21.0f);
				}
				break;
				case UIDollMode.PortraitLarge:
				case UIDollMode.FacebookPoloroid:
				{
					Vector3 pos = asset.transform.position;
					pos.y = -16.5f;
					pos.z += 50.0f;
					asset.transform.position = pos;
					asset.transform.localScale = new Vector3(18.0f, 0.05f, 18.0f);
				}
				break;
				case UIDollMode.FacebookDoll:
				{
					Vector3 pos = asset.transform.position;
					pos.y += 0.2f;
					asset.transform.position = pos;
					asset.transform.localScale = new Vector3(3.75f, 0.05f, 3.75f);
				}
				break;
				case UIDollMode.Pose:
				case UIDollMode.Mannequin:
				{
					asset.transform.localScale = new Vector3(3.0f, 0.05f, 3.0f);
				}
				break;
			}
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
			// cancelled=true forces a dequeue even when a doll exists.
			DespawnDoll(true);
			SetStatus(AssetStatus.Cancelled);
		}

		bool IRenderToTexture.PrepareForRender(out Vector2 textureSize)
		{
			MeshDollAsset asset = dollAsset;
			asset.PrepareForRenderToTexture();

			// Framing is applied only when the manager accepts the object. Otherwise the doll is
			// not moved and false is returned.
			if (RenderToTextureManager.Instance.PrepareObjectForRender(asset.gameObject, RenderToTextureScaleMode.None, out textureSize))
			{
				SetPositionAndScale(asset);
				return true;
			}
			return false;
		}

		void IRenderToTexture.RenderDone(Texture2D texture)
		{
			SetupImage(texture);
			DespawnDoll();
			SetStatus(AssetStatus.Ready);
		}

		/// <summary>
		/// PortraitLarge and FacebookPoloroid map to LargeSquare, FacebookDoll maps to Large, and
		/// every other mode maps to Small.
		/// </summary>
		public RenderToTextureSize TextureTargetSize()
		{
			switch (dollMode)
			{
				case UIDollMode.PortraitLarge:
				case UIDollMode.FacebookPoloroid:
					return RenderToTextureSize.LargeSquare;

				case UIDollMode.FacebookDoll:
					return RenderToTextureSize.Large;

				default:
					return RenderToTextureSize.Small;
			}
		}
	}
}
