/*
 * Drives one studio collection slot tile: it picks a display state from the slot's emptiness, lock
 * and collection status, shows the matching StudioCollectionButtonState object and draws the
 * collection's doll image. Callers first run SetupStudioCollectionButton or
 * SetupStudioLaunchedButton, which parent the tile and call SetState, and then the Setup*State and
 * SetupDestroyButton methods, each of which does nothing unless SetState already activated its
 * object. Those methods only append click listeners, so Reset must run before a tile is reused: it
 * clears the listeners, hides every state object and despawns the doll assets. Clicks reach the
 * screen through the passed callbacks, or change the slot directly and then call setupCallback.
 */
using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
	public class StudioCollectionButton : BasicOverviewButton, IResetable
	{
		#region Fields
		
		/// <summary>
		/// Activated by SetState for Ongoing (unless the collection is showcased), Selectable and
		/// Unfinished tiles; SetupDestroyButton wires its click.
		/// </summary>
		public Button					DestroyButton;
		/// <summary>
		/// One child state object per display state; SetState activates the one for its state, with
		/// Locked using Buyable and Finished using Launched.
		/// </summary>
		public StudioCollectionButtonState Empty;
		public StudioCollectionButtonState Ongoing;
		public StudioCollectionButtonState Selectable;
		public StudioCollectionButtonState Unfinished;
		public StudioCollectionButtonState Launched;
		public StudioCollectionButtonState Buyable;
		public GameObject GeneralCollectionInfo;
		public GUIMainStat MainStat;
		
		/// <summary>
		/// Set by SetupStudioCollectionButton; launched tiles set collectionLaunch instead, and
		/// Reset clears both.
		/// </summary>
		private PlayerCollectionSlot	collectionSlot;
		private CollectionLaunch		collectionLaunch;
		/// <summary>
		/// Filled through ref by GUIHelper.CreateCollectionImage and emptied by DespawnAssets.
		/// </summary>
		private List<UIDollAsset>		dollAssets;
		
		public PlayerCollectionSlot AssignedCollectionSlot
		{
			get { return this.collectionSlot; }
			set { this.collectionSlot = value; }
		}
		
		public CollectionLaunch AssignedCollectionLaunch
		{
			get { return this.collectionLaunch; }
			set { this.collectionLaunch = value; }
		}
		#endregion
		#region Properties
		public StudioCollectionState InternalState { get; private set; } 
		#endregion
		
		#region Public Functions
		
		/// <summary>
		/// Clears both assignments, removes all listeners, hides every state object, the destroy
		/// button and the info panel, and returns the doll assets, so the next setup starts from
		/// nothing shown.
		/// </summary>
		public void Reset()
		{
			collectionLaunch = null;
			collectionSlot = null;
			
			DestroyButton.onClick.RemoveAllListeners();
			Empty.Reset();
			Ongoing.Reset();
			Unfinished.Reset();
			Launched.Reset();
			Buyable.Reset();
			Selectable.Reset();
			ActiveGameObjectManager.Instance.SetActive(Buyable.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(Ongoing.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(Empty.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(Selectable.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(Unfinished.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(Launched.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(DestroyButton.gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(GeneralCollectionInfo, false);
			DespawnAssets();
		}

		public string Name
		{
			get { return gameObject.name; }
		}

		public GameObject GameObject
		{
			get { return gameObject; }
		}
		
		/// <summary>
		/// Needs SetState to have shown DestroyButton first. The click opens a confirmation popup
		/// created with two empty strings; only Button2 (yes) gets a handler, which clears the slot
		/// read at click time and then calls setupCallback.
		/// </summary>
		public void SetupDestroyButton(Action setupCallback)
		{
			if (!DestroyButton.gameObject.activeSelf)
				return;
				
			DestroyButton.onClick.AddListener
			(
				() => 
				{
					ConfirmPopup confirmDestroyPopup = ConfirmPopup.CreateConfirmPopup(String.Empty, String.Empty);
					confirmDestroyPopup.Button2.onClick.AddListener(()	=> { DestroyCollection(AssignedCollectionSlot, setupCallback); });
					confirmDestroyPopup.Button1Text.text				= ScriptLocalization.GUI___Popups.gui_p_no;
					confirmDestroyPopup.Button2Text.text				= ScriptLocalization.GUI___Popups.gui_p_yes;
				}
			);
		}
		
		/// <summary>
		/// Every collection created from an empty tile is Small; the handler uses the slot read at
		/// click time.
		/// </summary>
		public void SetupEmptyState(Action<PlayerCollectionSlot> creationCallback)
		{
			if (!Empty.gameObject.activeSelf)
				return;
				
			Empty.EditButton.interactable = true;
			Empty.EditButton.onClick.AddListener(() => { CreateCollection(AssignedCollectionSlot, ClothCollectionSize.Small, creationCallback); });
		}

		/// <summary>
		/// Finish is enabled only when the total item count equals exactly twelve per outfit, e.g.
		/// 3 outfits need 36 items and 35 leaves it disabled. Finish uses the slot captured at
		/// setup, while Edit and View read AssignedCollectionSlot at click time.
		/// </summary>
		public void SetupUnfinishedState(Action<PlayerCollectionSlot> goToDressup, Action setupCallback, Action<PlayerCollectionSlot> goToViewCollection)
		{
			if (!Unfinished.gameObject.activeSelf)
				return;
				
			Unfinished.EditButton.onClick.AddListener(() => { goToDressup(AssignedCollectionSlot); });
			var collection = AssignedCollectionSlot;
			int numberOfItems = collection.TotalNumberOfItems;
			int numberOfOutfits = collection.NumOutfits * 12;
			Unfinished.FinishButton.interactable = numberOfItems == numberOfOutfits;
			Unfinished.FinishButton.onClick.AddListener
			(
				() => 
				{ 
					EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Studio, (int)ButtonSubTypeStudio.CollectionFinish));
					FinalizeCollection(collection, setupCallback); 
				}
			);
			Unfinished.ViewButton.onClick.AddListener(() => { goToViewCollection(AssignedCollectionSlot); });
		}

		/// <summary>
		/// Shows the progress bar; when the slot is launchable the bar is swapped for the edit
		/// button, which sends a CollectionLaunch request with the slot's server ID and passes the
		/// result to onCollectioLaunch.
		/// </summary>
		public void SetupOngoingState(Action<PlayerCollectionSlot> goToViewCollection, RequestResultCallback onCollectioLaunch)
		{
			if (!Ongoing.gameObject.activeSelf)
				return;
			
			Ongoing.ProgressBar.value = AssignedCollectionSlot.GetProgressionOnCollection();
			Ongoing.ViewButton.onClick.AddListener(() => { goToViewCollection(AssignedCollectionSlot); });

			if(AssignedCollectionSlot.IsLaunchable())
			{
				ActiveGameObjectManager.Instance.SetActive(Ongoing.ProgressBar.gameObject, false);
				ActiveGameObjectManager.Instance.SetActive(Ongoing.EditButton.gameObject, true);
				Ongoing.EditButton.onClick.AddListener(() => { RequestBuilder.CollectionLaunch(new CollectionLaunchSendData(AssignedCollectionSlot.CollectionServerID), onCollectioLaunch); });
			}
			else
			{
				ActiveGameObjectManager.Instance.SetActive(Ongoing.EditButton.gameObject, false);
			}
		}
		
		/// <summary>
		/// Hides timer and edit button and shows Finish, which hands the slot captured at setup to
		/// selectCollection; the progress bar is left to UpdateSelectionState.
		/// </summary>
		public void SetupSelectionState(Action<PlayerCollectionSlot> goToViewCollection, Action<PlayerCollectionSlot> selectCollection)
		{
			if (!Selectable.gameObject.activeSelf)
				return;
				
			ActiveGameObjectManager.Instance.SetActive(Selectable.TimeLeft.gameObject, false);
			PlayerCollectionSlot collection = AssignedCollectionSlot;
			ActiveGameObjectManager.Instance.SetActive(Selectable.FinishButton.gameObject, true);
			ActiveGameObjectManager.Instance.SetActive(Selectable.EditButton.gameObject, false);
			Selectable.FinishButton.onClick.AddListener(() => { selectCollection(collection); });
			Selectable.ViewButton.onClick.AddListener(() => { goToViewCollection(AssignedCollectionSlot); });
			UpdateSelectionState();
		}

		/// <summary>
		/// Has no activeSelf guard and removes its own listeners first, so it can be rerun on a
		/// tile. RevenueCheck is called before HasRevenue is read; with revenue the edit button
		/// replaces the timer row (TimeLeft's parent), otherwise the timer row shows.
		/// </summary>
		public void SetupLaunchedState()
		{
			Launched.EditButton.onClick.RemoveAllListeners();
			AssignedCollectionLaunch.RevenueCheck();
			if (AssignedCollectionLaunch.HasRevenue())
			{
				ActiveGameObjectManager.Instance.SetActive(Launched.EditButton.gameObject, true);
				ActiveGameObjectManager.Instance.SetActive(Launched.TimeLeft.transform.parent.gameObject, false);
			}
			else
			{
				ActiveGameObjectManager.Instance.SetActive(Launched.EditButton.gameObject, false);
				ActiveGameObjectManager.Instance.SetActive(Launched.TimeLeft.transform.parent.gameObject, true);
			}
			Launched.ViewButton.onClick.RemoveAllListeners();
			Launched.FinishButton.onClick.RemoveAllListeners();
		}
		
		/// <summary>
		/// Returns early when the Selectable object is hidden or no slot is assigned; the progress
		/// bar shows only for a Finished collection and hides for any other status.
		/// </summary>
		public void UpdateSelectionState()
		{
			if (!Selectable.gameObject.activeSelf || AssignedCollectionSlot == null)
			{
				return;
			}
			if (AssignedCollectionSlot.CollectionStatus == CollectionStatus.Finished)
			{
				ActiveGameObjectManager.Instance.SetActive(Selectable.ProgressBar.gameObject, true);
				Selectable.ProgressBar.value = AssignedCollectionSlot.GetProgressionOnCollection();
			}
			else
			{
				ActiveGameObjectManager.Instance.SetActive(Selectable.ProgressBar.gameObject, false);
			}
		}
		
		void FinalizeCollection(PlayerCollectionSlot collection, Action setupCallback)
		{
			collection.SetReady(true);
			setupCallback();
		}
		
		/// <summary>
		/// Raises the CollectionAdd click event, creates the collection on the slot, then reports
		/// the slot back.
		/// </summary>
		void CreateCollection(PlayerCollectionSlot collectionSlot, ClothCollectionSize size, Action<PlayerCollectionSlot> creationCallback)
		{
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Studio, (int)ButtonSubTypeStudio.CollectionAdd));
			collectionSlot.CreateCollection(size);
			creationCallback(collectionSlot);
		}
		
		/// <summary>
		/// A null slot only logs an error and skips the event and setupCallback.
		/// </summary>
		void DestroyCollection(PlayerCollectionSlot collectionSlot, Action setupCallback)
		{
			if(collectionSlot == null)
			{
				Debug.LogError("[StudioCollectionButton:DestroyCollection] collectionslot is null");
				return;
			}
			
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Studio, (int)ButtonSubTypeStudio.CollectionRemove));
			collectionSlot.ClearSlot(true);
			setupCallback();
		}
		
		/// <summary>
		/// Records the state, then only turns objects on, so it expects a tile that Reset has
		/// hidden. Every state except Locked and Empty also draws the doll image.
		/// </summary>
		public void SetState(StudioCollectionState state, UserCollectionSlot slot)
		{
			InternalState = state;
			switch(state)
			{
			case StudioCollectionState.Locked:
				ActiveGameObjectManager.Instance.SetActive(Buyable.gameObject, true);
				// Gem cost text is written only for player slots; other slot types leave the
				// Buyable text as it was.
				var playerCollectionSlot = (slot as PlayerCollectionSlot);
				if (playerCollectionSlot != null)
					Buyable.TimeLeft.text = I2.Loc.ScriptLocalization.Get("GUIGenericText/gui_t_buyStyleSlot") + " " + playerCollectionSlot.GemCost + "<quad class=\"gems\">";
				break;
			case StudioCollectionState.Empty:
				ActiveGameObjectManager.Instance.SetActive(Empty.gameObject, true);
				Empty.TimeLeft.text = I2.Loc.ScriptLocalization.Get("GUIGenericText/gui_t_createnew");
				break;
			case StudioCollectionState.Ongoing:
				ActiveGameObjectManager.Instance.SetActive(DestroyButton.gameObject, true);
				ActiveGameObjectManager.Instance.SetActive(GeneralCollectionInfo, true);
				ActiveGameObjectManager.Instance.SetActive(Ongoing.gameObject, true);
				// A showcased collection has the destroy button just shown hidden again.
				switch (AssignedCollectionSlot.CollectionStatus)
				{
					case CollectionStatus.Showcased:
						ActiveGameObjectManager.Instance.SetActive(DestroyButton.gameObject, false);
						break;
				}
				TryCreateCollectionImage();
				break;
			case StudioCollectionState.Selectable:
				ActiveGameObjectManager.Instance.SetActive(DestroyButton.gameObject, true);
				ActiveGameObjectManager.Instance.SetActive(GeneralCollectionInfo, true);
				ActiveGameObjectManager.Instance.SetActive(Selectable.gameObject, true);
				UpdateSelectionState();
				TryCreateCollectionImage();
				break;
			case StudioCollectionState.Unfinished:
				ActiveGameObjectManager.Instance.SetActive(DestroyButton.gameObject, true);
				ActiveGameObjectManager.Instance.SetActive(GeneralCollectionInfo, true);
				ActiveGameObjectManager.Instance.SetActive(Unfinished.gameObject, true);
				TryCreateCollectionImage();
				break;
			case StudioCollectionState.Finished:
				ActiveGameObjectManager.Instance.SetActive(GeneralCollectionInfo, true);
				ActiveGameObjectManager.Instance.SetActive(Launched.gameObject, true);
				TryCreateCollectionImage();
				break;
			}
		}
		
		/// <summary>
		/// Draws from the slot, the launch, or both when both are set, into the same ref list under
		/// the tile's Image, keyed by the prefix plus the slot ID or the launch's server ID.
		/// </summary>
		public void TryCreateCollectionImage()
		{
			if(AssignedCollectionSlot != null)
			{
				GUIHelper.CreateCollectionImage(ref this.dollAssets, "UIStudioCollectionImage:" + AssignedCollectionSlot.SlotID, AssignedCollectionSlot, this.Image.transform);
			}
			if(AssignedCollectionLaunch != null)
			{
				GUIHelper.CreateCollectionImage(ref this.dollAssets, "UIStudioCollectionImage:" + AssignedCollectionLaunch.CollectionServerID, AssignedCollectionLaunch.LaunchedCollection, this.Image.transform);
			}
		}
		
		/// <summary>
		/// A null or empty list does nothing; otherwise each asset goes back to the AssetManager
		/// and the list is cleared for refilling.
		/// </summary>
		public void DespawnAssets()
		{
			if(this.dollAssets == null || this.dollAssets.Count == 0)
			{
				return;
			}
			
			for(int i = 0; i < this.dollAssets.Count; ++i)
			{
				UIDollAsset uiDollAsset = this.dollAssets[i];
				AssetManager.Instance.DespawnAsset(uiDollAsset);
			}
			this.dollAssets.Clear();
		}

		/// <summary>
		/// State-specific Setup methods still have to be called on the returned tile.
		/// </summary>
		public static StudioCollectionButton CreateCollectionSlotButton(PlayerCollectionSlot collectionSlot, Transform parent, bool studioState = true)
		{
			StudioCollectionButton button = GUIManager.Instance.SpawnStudioCollectionButton();
			button.SetupStudioCollectionButton(collectionSlot, parent, studioState);
			return button;
		}

		/// <summary>
		/// A null slot stays Locked, and IsEmpty is tested before IsLocked, so an empty locked slot
		/// shows Empty. With studioState true WorkInProgress shows Unfinished and Finished shows
		/// Selectable; with false both become Ongoing, as Showcased and Launched always do.
		/// </summary>
		public void SetupStudioCollectionButton(UserCollectionSlot collectionSlot, Transform parent, bool studioState = true)
		{
			StudioCollectionState state = StudioCollectionState.Locked;
			if (collectionSlot != null)
			{
				if (collectionSlot.IsEmpty)
				{
					state = StudioCollectionState.Empty;
				}
				else if (collectionSlot.IsLocked)
				{
					state = StudioCollectionState.Locked;
				}
				else
				{
					switch (collectionSlot.CollectionStatus)
					{
						case CollectionStatus.WorkInProgress:
							state = studioState ? StudioCollectionState.Unfinished : StudioCollectionState.Ongoing;
							break;
						case CollectionStatus.Finished:
							state = studioState ? StudioCollectionState.Selectable : StudioCollectionState.Ongoing;
							break;
						case CollectionStatus.Showcased:
							state = StudioCollectionState.Ongoing;
							break;
						case CollectionStatus.Launched:
							state = StudioCollectionState.Ongoing;
							break;
						case CollectionStatus.None:
							state = StudioCollectionState.Empty;
							break;
					}
				}
				PlayerCollectionSlot playerCollectionSlot = collectionSlot as PlayerCollectionSlot;
				AssignedCollectionSlot = playerCollectionSlot;
			}
			SetupStudioButton(collectionSlot, null, parent, state, studioState);
		}
		
		/// <summary>
		/// Launched collections always use the Finished state, which shows the Launched object.
		/// </summary>
		public void SetupStudioLaunchedButton(CollectionLaunch launchedCollection, Transform parent)
		{
			AssignedCollectionLaunch = launchedCollection;
			SetupStudioButton(launchedCollection.LaunchedCollection, launchedCollection, parent, StudioCollectionState.Finished, true);
		}
		
		void SetupStudioButton(UserCollectionSlot collectionSlot, CollectionLaunch launchedCollection, Transform parent, StudioCollectionState slotStatus, bool studioState = true)
		{
			StudioCollectionButton button = this;
			// Passing false keeps the tile's local position, rotation and scale relative to the
			// new parent.
			button.transform.SetParent(parent, false);
			SetTitleText(collectionSlot, button);
			button.SetState(slotStatus, collectionSlot);
		}

		private void SetTitleText(UserCollectionSlot collectionSlot, StudioCollectionButton button)
		{
		}

		#endregion
	}
}
