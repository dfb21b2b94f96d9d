/*
 * Runs the dressing room screen. It spawns one doll per user under the model buttons, enlarges the
 * selected doll, swaps outfits on dolls by index and drives a showcase fade plus an onboarding
 * next button. The position of each doll in spawnedModels matches its button in ModelButtons, and
 * UpdateDollAsset, GetOutfitIndex and the click callbacks depend on that. SetDone builds the fade
 * from FadeAnimations on first use, Update advances it every frame, and Shutdown despawns the
 * dolls and drops the onboarding subscription.
 */
using System;
using System.Collections.Generic;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Foundation;
using Foundation.Events;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI.Widgets
{
	public class GUIDressingRoomWidget : GUIWidgetBase
	{
		public Animator Animator;
		public ButtonScrollView ScrollView;
		public ScrollRect ScrollRect;
		public LayoutElement ItemButtonsLayout;
		public Transform StoreButtonsParent;
		public RectTransform ScrollViewOffset;

		public Button ShowStoresButton;
		public Button ShowStoresButtonWardrobe;

		public Button StoreBlocker;

		public ScrollRect StoreScroll;
		public Button[] ModelButtons;

		[SerializeField] private GUIEventDresscode eventDresscode;
		public GUIEventDresscode Dresscode => eventDresscode;

		public HorizontalLayoutGroup ButtonLayoutGroup;

		/// <summary>
		/// Filled by SetupModels in button order, so entry i is the doll parented to
		/// ModelButtons[i].
		/// </summary>
		private List<MeshDollAsset> spawnedModels = new List<MeshDollAsset>();
		public List<MeshDollAsset> SpawnedModels => spawnedModels;
		/// <summary>
		/// -1 means nothing is selected yet, so any first index is accepted by TrySetSelectedModel.
		/// </summary>
		public int SelectedModelButton { get; private set; }
		private MeshDollAsset currentSelectedModel;
		public MeshDollAsset CurrentSelectedModel => currentSelectedModel;


		#region Showcase Mode
		public Button FinishCollectionButton;
		public Button ShowcaseNextButton;

		public Animator ShowcaseAnimator;

		public CanvasGroup nextButtonCanvas;

		public AnimationHandler ShowcaseFade;
		public AnimationObject[] FadeAnimations;

		private float nextButtonSize;

		public GameObject OnBoardingNextButton;

		private CanvasGroup[] statCanvases;

		private bool complete;
		
		/// <summary>
		/// Both scales are set by SetupModels, e.g. scale 0.8 with modifier 1.25 gives a selected
		/// scale of 1.0.
		/// </summary>
		private float originalDollScale = 1;
		private float selectedScale = 1;

		private float OnbordingButtonDelayTimer;

		private bool ShouldShowOnbordingButton;

		public WebpAsset ApartmentBackgroundAsset;
		public WebpAsset StudioBackgroundAsset;

		/// <summary>
		/// Returns early only when the state is unchanged and the fade is already set up, so the
		/// first call always configures the animations.
		/// </summary>
		public void SetDone(bool done)
		{
			if (complete == done && ShowcaseFade.IsSetup) return;

			complete = done;

			if (statCanvases == null)
				statCanvases = eventDresscode.GetStatCanvases();

			if (!ShowcaseFade.IsSetup)
			{
				// Only entries named "button" or "stats" get values and update handlers; any other
				// entry is passed to Setup unchanged.
				for (int i = 0; i < FadeAnimations.Length; i++)
				{
					var anim = FadeAnimations[i];
					switch (anim.Name)
					{
						case "button":
							anim.FromValue = 0;
							anim.ToValue = 1;
							anim.OnUpdate = UpdateShowcaseButton;
							break;
						case "stats":
							anim.FromValue = 1;
							anim.ToValue = 1;
							anim.OnUpdate = UpdateDresscodeStats;
							break;
					}
				}

				ShowcaseFade.Setup(FadeAnimations);
			}

			// The flag passed is the inverse of complete.
			ShowcaseFade.StartAnimation(!complete);
		}


		private void Start()
		{
			GUIManager.Instance.EndOfFrameCallback(SetupDoneButton);
		}

		private void SetupDoneButton()
		{
			if (statCanvases == null) return;
		}

		void UpdateShowcaseButton(float value)
		{
			ShowcaseNextButton.transform.localScale = Vector3.one * ResourcePopupItem.Berp(0.9f, 1.1f, complete ? value : value, 0.9f);
		}

		void UpdateDresscodeStats(float value)
		{
			if (statCanvases != null)
				for (int i = 0; i < statCanvases.Length; i++)
				{
					var canvas = statCanvases[i];
					if (ShowcaseFade.IsActive == false)
					{
					}
				}
		}

		public void AnimateUnfinishedDresscodes()
		{
			eventDresscode.AnimateUnfinished();
		}

		/// <summary>
		/// This is the only place the fade animation is advanced, once per frame.
		/// </summary>
		private void Update()
		{
			ShowcaseFade.Update();
		}


		#endregion


		public override void Shutdown()
		{
			ClearList();
			eventDresscode.Reset();
			// Removes the handler added by SetUpOnboarding.
			EventManager.Instance.Unsubscribe("OnboardingEvent", OnOnboardingEvent);
		}

		public void ShowNextButton()
		{
			ShouldShowOnbordingButton = false;
			Game.ActiveGameObjectManager.Instance.SetActive(OnBoardingNextButton, true);
		}

		private void OnOnboardingEvent(EventBase eventBase)
		{
			var onboardingEvent = eventBase as OnboardingEvent;
			// Other onboarding string values are ignored.
			if (onboardingEvent.StringValue == "WardrobeAssignment")
			{
				ShowNextButton();
			}
		}

		public void SetUpOnboarding(bool active, UnityAction callback = null)
		{
			// Nothing happens unless onboarding is active and a callback is given; each such call
			// adds one more click listener.
			if (active && callback != null)
			{
				EventManager.Instance.Subscribe("OnboardingEvent", OnOnboardingEvent);

				OnbordingButtonDelayTimer = 0;
				ShouldShowOnbordingButton = true;

				// Adding a listener where the Onboarding Blocker is used to close a window.
				OnBoardingNextButton.GetComponent<Button>().onClick.AddListener(callback);
			}
		}
		
		public void SetupPlayer(Action<MeshDollAsset, int> callback, float scale, float scaleModifier, float yOffset, int xOffset)
		{
			SetupModels(new Users.Player[] { Users.UserManager.LocalPlayer }, callback, scale, scaleModifier, yOffset, xOffset);
		}

		/// <summary>
		/// Each model needs its own button, so models must not outnumber ModelButtons.
		/// </summary>
		public void SetupModels(Users.User[] models, Action<MeshDollAsset, int> callback, float scale, float scaleModifier, float yOffset, int xOffset)
		{
			if (models == null || models.Length == 0) return;

			originalDollScale = scale;
			selectedScale = scale * scaleModifier;

			ButtonLayoutGroup.padding.left = xOffset;

			for (int i = 0; i < models.Length; i++)
			{
				// The loop variable is copied so that each click lambda captures its own index.
				int index = i;
				var model = models[i];
				var btn = ModelButtons[index];
				var doll = AssetManager.Instance.SpawnDoll(model.Stats.Name, model.ActiveLookSlot);
				doll.transform.SetParent(btn.transform, false);
				doll.PrepareForUI();
				// Only X and Z are scaled; Y stays at 1.
				doll.transform.localScale = new Vector3(scale, 1, scale);
				doll.transform.localPosition = new Vector3(0, yOffset, 0);
				spawnedModels.Add(doll);
				btn.onClick.AddListener(() => { callback(doll, index); });
			}

			// Unused buttons are hidden, e.g. 2 models with 4 buttons deactivates buttons 2 and 3.
			for (int i = models.Length; i < ModelButtons.Length; i++)
			{
				var btn = ModelButtons[i];
				Game.ActiveGameObjectManager.Instance.SetActive(btn.gameObject, false);
			}

			// Selection is reset before the callback gets the first doll, so a TrySetSelectedModel
			// call for index 0 is not rejected as already selected.
			currentSelectedModel = null;
			SelectedModelButton = -1;
			callback(spawnedModels[0], 0);
		}

		public void UpdateDollAsset(int index, UserOutfit outfit)
		{
			// Out-of-range indices are ignored.
			if (index < 0 ||
				index >= spawnedModels.Count)
			{
				return;
			}

			spawnedModels[index].SetOutfit(outfit.ToArray());
		}
		
		public bool TrySetSelectedModel(MeshDollAsset doll, int index)
		{
			// Reselecting the current index returns false and leaves the scales unchanged.
			if (index == SelectedModelButton) return false;

			SetFocusScale(doll);

			currentSelectedModel = doll;
			SelectedModelButton = index;

			return true;
		}

		private void SetFocusScale(MeshDollAsset doll)
		{
			// The previous doll goes back to its original scale before the new one is enlarged.
			if (currentSelectedModel != null)
			{
				currentSelectedModel.transform.localScale = new Vector3(originalDollScale, 1, originalDollScale);
			}

			doll.transform.localScale = new Vector3(selectedScale, 1, selectedScale);
		}

		public int GetOutfitIndex()
		{
			for (int i = 0; i < spawnedModels.Count; i++)
			{
				if (currentSelectedModel == spawnedModels[i])
				{
					return i;
				}
			}

			// Returns 0 when no doll is selected or the selected one is not in the list.
			return 0;
		}
		
		public void ClearList()
		{
			// SelectedModelButton keeps its old value here; only SetupModels and
			// TrySetSelectedModel change it.
			currentSelectedModel = null;
			for (int i = 0; i < spawnedModels.Count; i++)
			{
				AssetManager.Instance.DespawnAsset(spawnedModels[i]);
			}
			spawnedModels.Clear();
		}
	}
}
