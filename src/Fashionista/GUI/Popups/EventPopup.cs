/*
 * Shows an event popup that can put a runway portrait in place of the event's webp image, and can
 * reveal a second button bound to a caller's action. SetRunwayEventImage builds the portrait under
 * ParentRect, hides the image renderer and keeps the portrait in lookSlotImage. Shutdown despawns
 * that portrait, if one was made, before the base popup teardown runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Database;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Packages;
using Fashionista.Users;
using Fashionista.Metrics;
using Foundation.Events;
using Backend.Requests;
using Fashionista.Helpers;
using Foundation;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Extensions;

namespace Fashionista.GUI.Popups
{
	public class EventPopup : BasicPopup
	{
		public Text ExpectationLevel;
		public Text TimeText;
		public Text ExtraLevelText;
		public GUIEventDresscode EventDresscode;
		public Webp.WebpSpriteRenderer EventImageRenderer;
		public Image EventImage;
		public RectTransform ParentRect;
		public Text TimeLeftText;

		private UIAsset lookSlotImage;

		public void SetRunwayEventImage(UserLookSlot lookslot, UserCollectionSlot collectionSlot)
		{
			// A null look slot falls back to the doll preset named "Mannequin01", so a portrait
			// can still be built.
			if (lookslot == null)
			{
				lookslot = AssetPresetsManager.Instance.GetDollPresetAsLookSlot("Mannequin01", true);
            }

			// The portrait takes its data and look outfit from the look slot and its third outfit
			// from the collection slot's first entry, so AllOutfits must hold at least one outfit;
			// the asset name is "runwaySlot" plus the slot ID.
			UIAsset uiDoll = GUIHelper.CreateUIPortrait("runwaySlot" + collectionSlot.SlotID, new UserLookSlot(lookslot.Data, lookslot.LookOutfit, collectionSlot.AllOutfits[0]), this.ParentRect, null);
			RectTransform rectTransform = uiDoll.transform as RectTransform;
			rectTransform.anchoredPosition = Vector2.zero;

			lookSlotImage = uiDoll;
			// Hides the webp renderer so only the portrait shows in its place.
			ActiveGameObjectManager.Instance.SetActive(this.EventImageRenderer.gameObject, false);
		}

		public void ShowAdButton(UnityAction callback)
		{
			ActiveGameObjectManager.Instance.SetActive(this.Button2.gameObject, true);
			this.Button2Text.text = ScriptLocalization.GUI___Buttons.gui_b_freeDiamonds;
			// AddListener appends, so each call to ShowAdButton adds one more listener to Button2.
			Button2.onClick.AddListener(callback);
		}

		public override void Shutdown()
		{
			// A Unity object tests false when it is null or destroyed, so there is nothing to
			// despawn if no portrait was made.
			if (lookSlotImage) AssetManager.Instance.DespawnAsset(lookSlotImage);
			base.Shutdown();
		}
	}
}
