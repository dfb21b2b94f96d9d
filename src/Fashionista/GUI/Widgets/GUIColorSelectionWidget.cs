/*
 * Runs the color picker for the current makeup or hair slot. SetupColorWidget fills the scroll
 * view with one ColorButton per preset. Presets the player owns apply at once; the others show
 * their gem cost, preview the color and open a purchase popup. Selecting a preset writes its id
 * into the active look slot, refreshes the doll mesh and calls the onUpdate callback the caller
 * passed in. ShowColorSelection opens and closes the panel with two GUILerp animations, one for
 * the toggle button and one for the content. Update advances both animations each frame and drops
 * each one when it finishes.
 */
using System;
using System.Collections.ObjectModel;
using Backend.Assets;
using Backend.Collections;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Foundation.GUI;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.States;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Fashionista.GUI.Widgets
{
	public class GUIColorSelectionWidget : GUIGenericScrollViewWidget
	{
		public Button ShowButton;
		public GameObject ScrollView;
		public MeshDollAsset CurrentDollAsset;
		public WebpAsset EmptyPresetAsset;
		public ItemType CurrentType { get; private set;}
		public int CurrentSubType { get; private set;}
		
		/// <summary>
		/// Tracks whether the panel is open or opening; ShowColorSelection compares against it so
		/// that repeated calls with the same value do not restart the animation.
		/// </summary>
		public bool ShowingColorWidget { get; private set;}

		public ColorButton CurrentSelectedButton {get; private set;}
		
		/// <summary>
		/// Set by SetupColorWidget and called without a null check at the end of
		/// SetColorToCurrentType, so it must be set before any color is applied.
		/// </summary>
		private Action ColorsUpdated;

		private IngameState ingameState;

		/// <summary>
		/// Content x position saved when an unowned preset is clicked, so cancelling the purchase
		/// can reopen the panel at the same scroll spot.
		/// </summary>
		private float lastScrollPos = 0.0f;
		
		private GUILerp widgetLerp;
		private GUILerp buttonLerp;
		/// <summary>
		/// Duration values handed to GUILerp: the first for the content slide, the second for the
		/// toggle button slide.
		/// </summary>
		private float lerpDuration = 0.1f;
		private float buttonLerpDuration = 0.06f;
		
		/// <summary>
		/// Called with the clicked preset before the purchase popup opens. It is invoked without a
		/// null check, so it must be assigned before an unowned color is clicked.
		/// </summary>
		public Action<PresetTemplate> PreviewColor{private get {return previewColor;} set {previewColor = value;}}
		private Action<PresetTemplate> previewColor;
		
		/// <summary>
		/// Invoked with no null check both after a color is applied and after a purchase is
		/// cancelled, so it must always be assigned.
		/// </summary>
		public Action RemovePreview{private get; set;}

		public void SetCurrentType(ItemType type, int subType)
		{
			this.CurrentType = type;
			this.CurrentSubType = subType;
		}

		public bool IsShowColorButtonEnabled()
		{
			return ShowButton.gameObject.activeSelf;
		}
		
		public void ShowColorWidgetButton (bool enable)
		{
			ActiveGameObjectManager.Instance.SetActive(ShowButton.gameObject, enable);
			(ShowButton.transform as RectTransform).anchoredPosition = new Vector2(0, (ShowButton.transform as RectTransform).anchoredPosition.y);
			UpdateShowColorWidgetButton();
			if (!enable)
				ActiveGameObjectManager.Instance.SetActive(ScrollView, false);
		}
		
		/// <summary>
		/// Copies the colors and fill amounts of the selected preset button onto the ColorButton
		/// inside the toggle button, so the toggle shows the current color. Nothing is copied while
		/// no button is selected.
		/// </summary>
		private void UpdateShowColorWidgetButton()
		{
			ColorButton showColorButton = ShowButton.GetComponentInChildren<ColorButton>();
			
			if(showColorButton != null && CurrentSelectedButton)
			{
				showColorButton.SecondaryImage.color = CurrentSelectedButton.SecondaryImage.color;
				showColorButton.SecondaryImage.fillAmount = CurrentSelectedButton.SecondaryImage.fillAmount;
				
				showColorButton.SubImage.color = CurrentSelectedButton.SubImage.color;
				showColorButton.SubImage.fillAmount = CurrentSelectedButton.SubImage.fillAmount;
			}
		}

		public void HideWidget()
		{
			// Moves the content far off to the side without deactivating it; SetupColorWidget with
			// resetPosition moves it to the other side.
			ContentTransform.anchoredPosition = new Vector2(-9999, ContentTransform.anchoredPosition.y);
			
			this.ResetRegisteredButtons();
		}

		public void ShowColorSelection (bool enable, UnityAction callback = null, bool lerpShowButton = true, bool resetToLastPos = false)
		{
			// A call that asks for the state already shown does not animate. Any callback is
			// attached to the content lerp if one is still running, so it runs when the slide
			// ends; otherwise it runs at once.
			if (ShowingColorWidget == enable) 
			{
				if (callback != null)
				{
					if (widgetLerp != null && widgetLerp.IsLerping) 
						widgetLerp.LerpCallback += callback;
					else
						callback.Invoke ();
				}
				
				return;
			}
			
			if (enable)
				ResetRegisteredButtons();
			
			if (ScrollView)
				ActiveGameObjectManager.Instance.SetActive(ScrollView, enable);
			
			ShowingColorWidget = enable;
			
			// Stops any scroll momentum so the inertia of the ScrollRect does not move the content
			// while it is being animated.
			GetScrollRect.velocity = Vector2.zero;
			
			RectTransform buttonTransform = ShowButton.transform as RectTransform;
			float buttonHeight = buttonTransform.anchoredPosition.y;
			
			// Opening is done in sequence: the toggle button first slides from x 0 to its own
			// width, and only its completion starts the content slide in LerpIn. Closing goes the
			// other way, because LerpOut queues LerpButtonOut after the content slide.
			if(ShowingColorWidget)
				buttonLerp = new GUILerp(buttonTransform, new Vector2(0, buttonHeight), new Vector2(buttonTransform.rect.width, buttonHeight), buttonLerpDuration, () => {LerpIn(callback, resetToLastPos);});
			else
				LerpOut(callback, true);
		}
		
		private void LerpButtonIn()
		{
		}
		
		private void LerpButtonOut(UnityAction callback = null)
		{
			RectTransform buttonTransform = ShowButton.transform as RectTransform;
			float buttonHeight = buttonTransform.anchoredPosition.y;
			
			buttonLerp = new GUILerp(buttonTransform, new Vector2(buttonTransform.rect.width, buttonHeight), new Vector2(0, buttonHeight), buttonLerpDuration, callback);
		}
		
		/// <summary>
		/// The content starts one content-width away and slides to its resting x. For example, with
		/// content 1500 wide on a 1080-wide canvas the target is 1500 - 1080 = 420; content
		/// narrower than the canvas goes to 0. When resetToLastPos is set, the saved scroll
		/// position replaces this target.
		/// </summary>
		private void LerpIn(UnityAction callback = null, bool resetToLastPos = false)
		{
			Vector2 lerpStart = new Vector2(this.ContentTransform.rect.width, this.ContentTransform.anchoredPosition.y);
			
			Vector2 canvasSize = CanvasManager.Instance.CanvasSize();
			float canvasWidth = canvasSize.x;
			
			float xTarget = this.ContentTransform.rect.width < canvasWidth ? 0 : this.ContentTransform.rect.width - canvasWidth;
			
			if (resetToLastPos)
				xTarget = this.lastScrollPos;
			
			Vector2 lerpTarget = new Vector2 (xTarget, this.ContentTransform.anchoredPosition.y);
			
			// The back button only becomes active once the slide has finished, because it is added
			// to the completion callback.
			callback += () => {ActiveGameObjectManager.Instance.SetActive(BackButton.gameObject, true);};
			
			GetScrollRect.enabled = true;
			
			// A lerp that is still running is reused: it gets the new start and target and the
			// extra callback, instead of a second lerp being created on the same transform.
			if (widgetLerp == null) 
				widgetLerp = new GUILerp (this.ContentTransform, lerpStart, lerpTarget, lerpDuration, callback);
			else 
			{
				widgetLerp.LerpStart = lerpStart;
				widgetLerp.LerpTarget = lerpTarget;
				widgetLerp.LerpCallback += callback;
			}
		}
		
		/// <summary>
		/// Slides the content from its current x out to one content-width. The back button is
		/// hidden and scrolling turned off right away, before the animation runs.
		/// </summary>
		private void LerpOut(UnityAction callback = null, bool lerpButton = true)
		{
			Vector2 lerpStart = new Vector2(this.ContentTransform.anchoredPosition.x, this.ContentTransform.anchoredPosition.y);
			Vector2 lerpTarget = new Vector2 (this.ContentTransform.rect.width, this.ContentTransform.anchoredPosition.y);
			
			ActiveGameObjectManager.Instance.SetActive(BackButton.gameObject, false);
			
			GetScrollRect.enabled = false;
			
			UnityAction widgetLerpCallback;
			// With lerpButton set, the toggle button slide is chained after the content slide, and
			// callback is replaced so the reused-lerp branch below also gets that chaining.
			if (lerpButton) 
			{
				widgetLerpCallback = callback;
				widgetLerpCallback += () =>
				{
					LerpButtonOut();
				};
				callback = widgetLerpCallback;
			} 
			else
				widgetLerpCallback = callback;
			
			if (widgetLerp == null) 
				widgetLerp = new GUILerp (this.ContentTransform, lerpStart, lerpTarget, lerpDuration, widgetLerpCallback);
			else 
			{
				widgetLerp.LerpStart = lerpStart;
				widgetLerp.LerpTarget = lerpTarget;
				widgetLerp.LerpCallback += callback;
			}
		}
		
		void Update()
		{
			if (widgetLerp != null) 
			{
				widgetLerp.Update();
				
				// A finished lerp is set to null, so the next open or close creates a new one
				// rather than changing a finished instance.
				if (!widgetLerp.IsLerping)
					widgetLerp = null;
			}
			
			if (buttonLerp != null) 
			{
				buttonLerp.Update();
				
				if (!buttonLerp.IsLerping)
					buttonLerp = null;
			}
		}
		
		/// <summary>
		/// Returns the preset id saved in the active look slot for this type and subtype. A stored
		/// 0 is replaced by the default preset's id when one exists; for example, a stored 0 and a
		/// default with id 12 give 12. If there is no default, 0 is returned and no button gets
		/// marked as selected.
		/// </summary>
		private int GetColorCompareValue(ItemType type, int subType)
		{
			Player player = UserManager.LocalPlayer;
			
			LookPresets presets = player.ActiveLookSlot.PresetData;
			
			int currentColor = presets.GetColorPreset(type, subType);
			
			PresetTemplate defaultColor;
			
			if(currentColor == 0 && AssetPresetsManager.Instance.TryGetDefaultItem (type, subType, out defaultColor))
				currentColor = defaultColor.Id;
				
			return currentColor;
		}

		public void SetupColorWidget (ItemType type, int subType, MeshDollAsset dollAsset, Action onUpdate, IngameState state, bool firstStart = false, bool resetPosition = true, bool makeupState = false)
		{
			// The state is stored before the validity check, so even rejected types update the
			// state passed on to the purchase popup.
			this.ingameState = state;
			
			if (!IsTypeValid(type, subType))
				return;
			
			this.ColorsUpdated = onUpdate;
			this.CurrentType = type;
			
			// Hair colors are handled under subtype 0 whatever subtype is passed in, both when
			// stored and when looked up.
			if (type == ItemType.Hair)
				subType = 0;
			
			this.CurrentSubType = subType;
			this.CurrentDollAsset = dollAsset;
			
			this.Clear ();
			
			int compareValue = this.GetColorCompareValue(type, subType);
			
			Player player = UserManager.LocalPlayer;
			
			ReadOnlyCollection<int> playerColorList = player.Wardrobe.GetColorPresets(type, subType);
			
			ReadOnlyCollection<PresetTemplate> presetList = AssetPresetsManager.Instance.GetPresetItems (type, subType, true);
			
			// On a first start only presets with Cost 0 are offered.
			if (firstStart && presetList != null) 
			{
				var tempList = new System.Collections.Generic.List<PresetTemplate>();
				for (int i = 0; i < presetList.Count; i++) {
					if (presetList[i].Cost == 0) {
						tempList.Add(presetList[i]);
					}
				}
				presetList = new ReadOnlyCollection<PresetTemplate>(tempList);
			}
			
			if (presetList != null) 
			{
				for (int i = 0; i < presetList.Count; i++) 
				{
					PresetTemplate presetItem = presetList [i];
					
					// Ownership decides the button: owned presets apply directly, while unowned
					// ones show the cost label and go through the purchase popup.
					bool enableButton = playerColorList.Contains (presetItem.Id);
					
					ColorButton newButton = null;
					
					if (enableButton) 
					{
						// Listeners are added after the button is created, and each lambda
						// captures the loop-local presetItem and newButton, so every button
						// applies its own preset.
						newButton = this.AddGenericButton (GUIManager.Instance.SpawnColorButton(), string.Empty, null, sortId: presetItem.SortId) as ColorButton;
						newButton.Button.onClick.AddListener (() => {this.SetColorToCurrentType(presetItem, newButton);});
					} 
					else 
					{
						newButton = this.AddGenericButton (GUIManager.Instance.SpawnColorButton (), presetItem.Cost + "<quad class=\"gems\">", null, sortId: presetItem.SortId) as ColorButton;
						newButton.Button.onClick.AddListener (() => {
							this.lastScrollPos = this.ContentTransform.anchoredPosition.x;
							
							PreviewColor(presetItem);
							
							// Confirming the purchase applies the color. Cancelling removes the
							// preview and asks to reopen the panel at the saved scroll position.
							GUIHelper.WantToBuyColorPresetPopup(presetItem, () => {
								this.SetColorToCurrentType(presetItem, newButton);
							}, () => 
							{
								RemovePreview();
								
								this.ShowColorSelection(true, null, true, true);
							}, this.ingameState);
						});
					}
					
					newButton.CurrentPreset = presetItem;
					newButton.SubImage.enabled = true;
					
					// Colors[0] is read with no length check, so every preset needs at least one
					// color.
					newButton.SubImage.color = presetItem.Colors[0];
					
					// A second color with alpha above 0 makes the swatch two-tone: the secondary
					// image is fully filled with the first color made opaque, and the sub image
					// shows the second color over half of it. Otherwise the sub image alone, fully
					// filled, shows one color.
					if (presetItem.Colors.Length > 1 && presetItem.Colors[1].a > 0)
					{
						newButton.SecondaryImage.enabled = true;
						
						Color color = presetItem.Colors[0];
						color.a = 1;
						
						newButton.SecondaryImage.color = color;
						newButton.SubImage.color = presetItem.Colors[1];
						newButton.SecondaryImage.fillAmount = 1.0f;
						newButton.SubImage.fillAmount = 0.5f;
					}
					else
					{
						newButton.SecondaryImage.enabled = false;
						newButton.SubImage.fillAmount = 1.0f;
					}

					// The preset matching the look's current or default color is marked as
					// selected as it is created, which also clears the cost label of that button.
					if (compareValue == presetItem.Id)
						this.UpdateSelectedButton(newButton, presetItem);
				}
			}
			
			// The content is placed far off to the side, so the panel stays out of view until
			// LerpIn slides it in from its start position.
			if (resetPosition)
			ContentTransform.anchoredPosition = new Vector2(9999, ContentTransform.anchoredPosition.y);
			
			this.UpdateShowColorWidgetButton();
		}
		
		/// <summary>
		/// The selected button is made non-interactable, gets its selected marker and an empty
		/// label, and has its listeners replaced so it applies the preset directly with no purchase
		/// popup. After that, every other button is made interactable again with its marker hidden.
		/// </summary>
		private void UpdateSelectedButton (ColorButton button, PresetTemplate presetItem)
		{
			this.CurrentSelectedButton = button;
			this.CurrentSelectedButton.Button.interactable = false;
			
			ActiveGameObjectManager.Instance.SetActive(CurrentSelectedButton.SelectedImage.gameObject, true);
			
			this.CurrentSelectedButton.ButtonText.text = string.Empty;
			this.CurrentSelectedButton.Button.onClick.RemoveAllListeners();
			this.CurrentSelectedButton.Button.onClick.AddListener(() => {this.SetColorToCurrentType(presetItem, button);});
			
			this.ResetRegisteredButtons ();
		}
		
		private void ResetRegisteredButtons()
		{
			for (int i = 0; i < registeredButtons.Count; i++)
			{
				// Every registered button is expected to be a ColorButton, since the result of the
				// cast is used without a null check.
				ColorButton currentButton = registeredButtons[i] as ColorButton;
				
				if(currentButton != this.CurrentSelectedButton)
				{
					currentButton.Button.interactable = true;
					ActiveGameObjectManager.Instance.SetActive(currentButton.SelectedImage.gameObject, false);
				}
			}
		}
		
		private void SetColorToCurrentType (PresetTemplate presetItem, ColorButton colorButton = null)
		{
			Player player = UserManager.LocalPlayer;
			
			if (colorButton != null)
				this.UpdateSelectedButton(colorButton, presetItem);

			this.UpdateShowColorWidgetButton ();

			MeshTemplateType meshTemplateType = MeshTemplateType.Eyes;

			// The new preset id is written to the active look slot before the mesh is refreshed,
			// so the refresh reads the new value.
			player.ActiveLookSlot.PresetData.SetColorPreset (this.CurrentType, this.CurrentSubType, presetItem.Id);

			meshTemplateType = MeshAssetUtility.ItemTypeToMeshTemplateType (CurrentType, this.CurrentSubType);
			
			// Bag items are left out of the mesh preset refresh.
			if (meshTemplateType != MeshTemplateType.Bag)
				this.CurrentDollAsset.UpdatePresetsOnMeshItem (meshTemplateType);
			
			RemovePreview();
			
			this.ColorsUpdated();
		}

		/// <summary>
		/// Lists the type and subtype pairs that have a color picker: all Hair, five Face subtypes,
		/// Lipstick and Lipliner for Lips, and five Eyes subtypes. Lip glitter and any other pair
		/// return false, which makes SetupColorWidget return early.
		/// </summary>
		private bool IsTypeValid (ItemType type, int subType)
		{
			switch (type) {
			case ItemType.Face:
				switch ((ItemSubTypeFace)subType) {
				case ItemSubTypeFace.Eyes:
				case ItemSubTypeFace.Eyebrows:
				case ItemSubTypeFace.Rouge:
				case ItemSubTypeFace.Bronzer:
				case ItemSubTypeFace.Highlight:
					return true;
				}
				break;
			case ItemType.Hair:
				return true;
			case ItemType.Lips:
				switch ((ItemSubTypeLips)subType) {
				case ItemSubTypeLips.Lipstick:
				case ItemSubTypeLips.Lipliner:
					return true;
				case ItemSubTypeLips.Glitter:
					return false;
				}
				break;
			case ItemType.Eyes:
				switch ((ItemSubTypeEyes)subType) {
				case ItemSubTypeEyes.Eyeshadow:
				case ItemSubTypeEyes.Eyeliner:
				case ItemSubTypeEyes.Mascara:
				case ItemSubTypeEyes.Glitter:
				case ItemSubTypeEyes.Eyepencil:
					return true;
				}
				break;
			}
			
			return false;
		}
	}
}
