/*
 * Shows one apartment wallpaper choice as a list button with a thumbnail, gem cost and selected
 * marker, and lets the player apply, preview or buy it. Setup stores the template and toggle
 * callback and wires a click listener. The listener, the two popup helpers and BuyApartment share
 * those fields, and each reports back through the callback with this button's id.
 * UpdateApartmentBackground shows a preview behind the popups and restores the current background
 * when a popup closes. Reset clears the listener and stored state, so a pooled button must be
 * reset before Setup runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Foundation.Events;
using Fashionista.Assets;
using Fashionista.Database;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.PlayerResources;
using Fashionista.Metrics;
using Fashionista.Syncing;
using Fashionista.Users;

// Contains apartment wallpaper and cost of a background
namespace Fashionista.GUI.Buttons
{
	public class BackgroundButton : MonoBehaviour, IScrollViewTemplate, Fashionista.Helpers.IResetable
	{	
		/// <summary>
		/// Receives the id of the button that just became the current background.
		/// </summary>
		public delegate void OnToggleButtons(int id);
		
		public Webp.WebpSpriteRenderer BackgroundSpriteRenderer;
		public GameObject CostElement;
		public Text CostText;

		public Button BuyButton;
		public GameObject SelectedState;

		private ApartmentTemplate apartmentInfoToBuy;
		private OnToggleButtons onToggleButtons;
		
		private int buttonId;

		public bool IsUnlocked;
		
		/// <summary>
		/// Shows or hides the selected marker through ActiveGameObjectManager rather than setting
		/// it directly.
		/// </summary>
		public void Selected(bool selected)
		{
			ActiveGameObjectManager.Instance.SetActive(SelectedState, selected);
		}

		public void Setup(User model, bool vip, ApartmentTemplate apartmentInfo, OnToggleButtons onToggleButtons, int buttonId)
		{
			this.onToggleButtons = onToggleButtons;
			this.buttonId = buttonId;
			
			// For selection when initialize list and buttons
			apartmentInfoToBuy = apartmentInfo;
			// With no template the method returns before the click listener is added, so the
			// button does nothing when pressed.
			if(apartmentInfoToBuy == null)
			{
				Debug.LogErrorFormat("[BackgroundButton:Setup] Apartmentinfo is null");
				return;
			}
			
			Player player = UserManager.LocalPlayer;

			bool hasApartment = player.Apartments.HasApartment(apartmentInfoToBuy.Id);
			// Records ownership as it was at setup time, while the click handler looks ownership
			// up again on each press.
			IsUnlocked = hasApartment;
			CostElement.SetActive(!hasApartment);

			Selected(apartmentInfoToBuy.Id == player.CurrentApartmentBackgroundId);
			// A wallpaper that is not owned and costs 0 is applied and synced at once. Its cost
			// label is hidden, the toggle callback marks it current, and the room shows it.
			if(!hasApartment && apartmentInfoToBuy.Cost == 0)
			{
				player.SetApartmentBackground(apartmentInfoToBuy.Id);
				int toSyncLater;
				SyncManager.SyncChanges(out toSyncLater);
				CostElement.SetActive(false);
				onToggleButtons(buttonId);
				UpdateApartmentBackground(apartmentInfoToBuy);
			}

			CostText.text = apartmentInfoToBuy.Cost + "<quad class=\"gems\">";
			UpdateButtonBackground(apartmentInfoToBuy);
			
			#region onBuyButton click
			// Setup adds one more listener on each call, and only Reset removes listeners.
			BuyButton.onClick.AddListener(
				() =>
				{
					// Ownership is read at click time, so a purchase made after Setup counts.
					bool hasBackground = player.Apartments.HasApartment(apartmentInfoToBuy.Id);
					
					// Player has purchased wallpaper
					if(hasBackground)
					{
						EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization, 1));
						
						// Pressing the wallpaper that is already current only raises the click
						// event and changes nothing.
						if(apartmentInfoToBuy.Id != player.CurrentApartmentBackgroundId)
						{
							onToggleButtons(buttonId);
							UpdateApartmentBackground(apartmentInfoToBuy);

							player.SetApartmentBackground(apartmentInfoToBuy.Id);
							int toSync = 0;
							SyncManager.SyncChanges(out toSync);
						}
					}
					else if (apartmentInfoToBuy.Cost > player.Gems)
					{
						CreateOutOfResourcePopup();
					}
					else
					{
						CreateBuyPopup();
					}
				}
			);
			#endregion
		}
		
		/// <summary>
		/// Previews the unaffordable wallpaper behind the popup. Both the background tap and
		/// Button1 restore the player's current background.
		/// </summary>
		private void CreateOutOfResourcePopup()
		{
			var popup = OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_NewApartment);
			UpdateApartmentBackground(apartmentInfoToBuy);
			popup.BackgroundButton.onClick.AddListener(() => 
			{
				UpdateApartmentBackground(null);
			});
			popup.Button1.onClick.AddListener(() => 
			{
				UpdateApartmentBackground(null);
			});
		}

		private void CreateBuyPopup()
		{
			User player = UserManager.LocalPlayer;
			
			UpdateApartmentBackground(apartmentInfoToBuy);

			// Confirming marks this button current and then buys, and the gem check has already
			// happened in the click handler.
			UnityEngine.Events.UnityAction purchase = () =>
			{
				onToggleButtons(buttonId);
				BuyApartment();
			};

			UnityEngine.Events.UnityAction onCancel = () =>
			{
				UpdateApartmentBackground(null);
			};

			// The cost is placed into the localized confirm text on a new line at size 90, for
			// example "\n<size=90>50<quad class="gems"></size>".
			string PromptMessage = string.Format(ScriptLocalization.GUI___Popups.gui_p_appartmentConfirm, "\n<size=90>" + apartmentInfoToBuy.Cost + "<quad class=\"gems\"></size>");

			var popup = PromptPopup.Create(PromptMessage, purchase, onCancel, true, false);
			// Tapping outside the prompt is treated the same as cancelling, so the preview is
			// reverted.
			popup.BackgroundButton.onClick.AddListener(onCancel);
		}

		/// <summary>
		/// A null template means "revert": it is resolved from the player's current background id.
		/// If that lookup fails, no event is sent.
		/// </summary>
		private void UpdateApartmentBackground(ApartmentTemplate apartmentTemplate)
		{
			// If you want to reset back
			if (apartmentTemplate == null)
			{
				User user = UserManager.LocalPlayer;
				int id = user.CurrentApartmentBackgroundId;
				apartmentTemplate = ApartmentModule.GetApartmentTemplate(id);

				if(apartmentTemplate == null)
					return;
			}

			WebpAsset asset = CityManager.Instance.GetApartmentBackground(apartmentTemplate.Image);
			
			if(asset == null)
			{
				Debug.LogErrorFormat("[BackgroundButton:UpdateApartmentBackground] trying to set background asset that doesn't exists: {0}", apartmentTemplate.Image);
				return;
			}
			
			// The room background is not changed here; it is requested through an UpdateBackground
			// event carrying the asset and 0.
			EventManager.Instance.Trigger(new UpdateBackground(asset, 0));
		}

		/// <summary>
		/// Sets only the button's own thumbnail and cost label and does not touch the room
		/// background.
		/// </summary>
		private void UpdateButtonBackground(ApartmentTemplate apartmentTemplate)
		{
			WebpAsset asset = CityManager.Instance.GetApartmentBackground(apartmentTemplate.Image);
			BackgroundSpriteRenderer.ExternalSetImage(asset);
			
			CostText.text = apartmentTemplate.Cost + "<quad class=\"gems\">";
		}
		
		private void BuyApartment()
		{
			Player player = UserManager.LocalPlayer;
			// The background is set before gems are removed, and the change is then synced once.
			player.SetApartmentBackground(apartmentInfoToBuy.Id);
			player.RemoveGems(apartmentInfoToBuy.Cost);
			
			int toSync = 0;
			SyncManager.SyncChanges(out toSync);
			CostElement.SetActive(false);
		}
		
		/// <summary>
		/// IScrollViewTemplate implementation
		/// </summary>
		#region Implements IScrollViewTemplate
		public GameObject GameObject
		{
			get { return gameObject; }
		}
		
		public string Name
		{
			get { return gameObject.name; }
		}
		
		public int SortId
		{
			get; set;
		}

		public Transform Transform
		{
			get { return transform; }
		}
		#endregion

		/// <summary>
		/// IResetable implementation
		/// </summary>
		#region Implements IResetable
		public void Reset()
		{
			BuyButton.onClick.RemoveAllListeners();

			CostText.text = string.Empty;

			onToggleButtons = null;
			apartmentInfoToBuy = null;
			
			// -1 marks the pooled button as unsorted until the list assigns a new id.
			SortId = -1;
		}
		#endregion
	}
}
