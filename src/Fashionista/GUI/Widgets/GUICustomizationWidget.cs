/*
 * Runs the character customization screen. It spawns a doll under the portrait, frames it for body
 * or face and hair, and passes color-picker calls to GUIColorSelectionWidget. Setup has to run
 * first, because it stores the game state that SetupColorWidget passes on and hooks the item list
 * drag so the color panel closes on drag. SetupModel must run before SetModelState or
 * SetupColorWidget, because both use the doll it creates. Shutdown despawns the doll and removes
 * the onboarding subscription.
 */
using System;
using Backend.Assets;
using Backend.Collections;
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.GUI.Extensions;
using Fashionista.States;
using Fashionista.Assets;
using Fashionista.Collections;
using Foundation.Events;
using Foundation.GUI;
using Fashionista.Game;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Widgets
{
	public class GUICustomizationWidget : GUIWidgetBase
	{
		[Serializable()]
		public enum WidgetState
		{
			Body,
			Face,
			Hair
		}
		
		public GUIGenericScrollViewWidget ItemWidget;
		public RectTransform UIPortrait;
		public GUIColorSelectionWidget ColorWidget;
		public WebpAsset BackgroundAsset;

		public MeshDollAsset CurrentMeshDollAsset { get; private set; }

		private IngameState ingameState;
		
		public VectorAnimation ZoomScaling;
		public VectorAnimation ZoomPositioning;
		
		private bool isAnimating = false;

		public GameObject OnBoardingNextButton;

		private float OnbordingButtonDelayTimer = 0.0f;
		private bool ShouldShowOnbordingButton = false;

		public void Setup (IngameState state)
		{
			ingameState = state;
			EventManager.Instance.Trigger(new UpdateBackground(BackgroundAsset));
			ColorWidget.HideWidget ();
			ColorWidget.SetCurrentType(ItemType.None, -1);
			this.ShowColorWidgetButton (false);
			
			(ItemWidget.GetScrollRect as ExtendedScrollRect).SetOnBeginDragCallback(() => {
				this.ShowColorWidget(false);
			});
		}
		
		/// <summary>
		/// Body framing puts the outfit from the assigned look slot back on and uses the default
		/// scale at height 126. Face and Hair both remove the outfit and zoom to scale 1900 at
		/// -1550, a value placed in the y component. The y scale always stays 1.
		/// </summary>
		public void SetModelState(WidgetState state, bool animate = true)
		{
			float defaultScale = 444.00003f;
			float faceScale = 1900;
			float faceHairPositionZ = -1550;
			float bodyHeight = 126;
			
			Vector3 targetPosition = Vector3.zero;
			Vector3 targetScale = Vector3.zero;
			
			switch(state)
			{
			case WidgetState.Body:
				CurrentMeshDollAsset.SetOutfit(CurrentMeshDollAsset.AssignedLookSlot.ClothOutfit.ToArray());
				targetPosition = new Vector3(0, bodyHeight, 0);
				targetScale = new Vector3(defaultScale, 1f, defaultScale);
				break;
			case WidgetState.Face:
				CurrentMeshDollAsset.ClearOutfit();
				targetPosition = new Vector3(0, faceHairPositionZ, 0);
				targetScale = new Vector3(faceScale, 1f, faceScale);
				break;
			case WidgetState.Hair:
				CurrentMeshDollAsset.ClearOutfit();
				targetPosition = new Vector3(0, faceHairPositionZ, 0);
				targetScale = new Vector3(faceScale, 1f, faceScale);
				break;
			default:
				break;
			}
			
			if (!animate)
			{
				CurrentMeshDollAsset.transform.localPosition = targetPosition;
				CurrentMeshDollAsset.transform.localScale = targetScale;
			}
			else
			{
				// An animated change only starts the two VectorAnimations from the doll's current
				// transform; Update applies their values each frame.
				isAnimating = true;
				ZoomPositioning.StartAnimation(CurrentMeshDollAsset.transform.localPosition, targetPosition);
				ZoomScaling.StartAnimation(CurrentMeshDollAsset.transform.localScale, targetScale);
			}
		}
		
		void Update()
		{
			if (!isAnimating)
				return;
			
			ZoomPositioning.UpdateCurrentValue ();
			CurrentMeshDollAsset.transform.localPosition = ZoomPositioning.CurrentValue;
			
			ZoomScaling.UpdateCurrentValue ();
			CurrentMeshDollAsset.transform.localScale = ZoomScaling.CurrentValue;
			
			// Applying the values stops only after both the position and the scale animation have
			// finished.
			isAnimating = ZoomPositioning.IsActive || ZoomScaling.IsActive;
		}
		
		public void SetupModel (UserLookSlot lookSlot)
		{
			MeshDollAsset newDoll = AssetManager.Instance.SpawnDoll ("MakeupDoll", lookSlot,true, true);
			newDoll.transform.SetParent (UIPortrait);
			newDoll.PrepareForUI(renderSortingLayer: 1);
			CurrentMeshDollAsset = newDoll;
			
			// A new doll is placed in face framing at once, with no zoom animation.
			this.SetModelState(WidgetState.Face, false);
		}

		public void ShowColorWidget(bool enable, UnityEngine.Events.UnityAction callback = null)
		{
			ColorWidget.ShowColorSelection (enable, callback, true);
		}

		public void ShowColorWidgetButton(bool enable)
		{
			ColorWidget.ShowColorWidgetButton (enable);
		}

		public bool IsShowColorButtonEnabled()
		{
			return ColorWidget.IsShowColorButtonEnabled ();
		}

		public virtual void SetupColorWidget (ItemType type, int subType, Action onUpdate, bool firstStart, bool resetPosition = true, bool makeupState = false)
		{
			ColorWidget.SetupColorWidget (type, subType, this.CurrentMeshDollAsset, onUpdate, ingameState, firstStart, resetPosition, makeupState);
		}

		public void ShowNextButton()
		{
			ShouldShowOnbordingButton = false;

			ActiveGameObjectManager.Instance.SetActive(OnBoardingNextButton, true);
			OnBoardingNextButton.GetComponent<OnbordingNextButton>().Show ();
		}

		private void OnOnboardingEvent(EventBase eventBase)
		{
			OnboardingEvent evt = eventBase as OnboardingEvent;
				
			// Only an onboarding event whose string value is "Assignment" shows the next button.
			if (evt.StringValue == "Assignment")
				ShowNextButton();
		}

		public void SetUpOnboarding(bool active, UnityEngine.Events.UnityAction callback = null)
		{
			// Nothing is subscribed or wired unless active is true and a callback is given; in
			// that case the callback is added to the next button's click listeners.
			if(active && callback != null)
			{
				EventManager.Instance.Subscribe("OnboardingEvent", this.OnOnboardingEvent);
				OnbordingButtonDelayTimer = 0.0f;
				ShouldShowOnbordingButton = true;

				OnBoardingNextButton.GetComponent<Button> ().onClick.AddListener (callback);
			}
		}
		
		/// <summary>
		/// Passing skipColors as true leaves the color buttons in place; otherwise the color widget
		/// is emptied.
		/// </summary>
		public void Clear (bool skipColors = false)
		{
			if (!skipColors)
				this.ColorWidget.Clear ();
		}
		
		public override void Shutdown ()
		{
			base.Shutdown ();
			
			if(this.CurrentMeshDollAsset != null)
				AssetManager.Instance.DespawnAsset (this.CurrentMeshDollAsset);

			// Unsubscribing here matches the subscription made in SetUpOnboarding, so the handler
			// is not called after the widget is shut down.
			EventManager.Instance.Unsubscribe ("OnboardingEvent", this.OnOnboardingEvent);
		}
	}
}
