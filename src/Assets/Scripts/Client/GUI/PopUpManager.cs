using System;
using System.Collections.Generic;
using Fashionista.Events;
using Fashionista.GUI.Popups;
using Foundation.Events;
using Foundation.GUI;
using UnityEngine;

namespace Fashionista.GUI {

	/// <summary>
	/// Singleton queue of popups. Index 0 is the popup on screen; the others wait inactive until it
	/// is destroyed.
	/// </summary>
	public class PopupManager : MonoBehaviour {

		/// <summary>
		/// Handle to HudBlocker template
		/// </summary>
		public UnityEngine.UI.Button HudBlockerTemplate;

		/// <summary>
		/// Instance of the popup manager
		/// </summary>
		public static PopupManager Instance { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the PopupManager is currently showing a popup or not 
		/// </summary>
		public bool ShowingPopup { get { return popups.Count > 0 ? true : false; } }

		private UnityEngine.UI.Button hudBlocker;
		private List<BasicPopup> popups = new List<BasicPopup>();

		/// <summary>
		/// Popup templates
		/// </summary>
		public List<BasicPopup> PopupTemplates = new List<BasicPopup>();

		private string eventResult;
		private float popupLifeTimeTimer = 0;

		private static int popupOrderIndex = 0;
		/// <summary>
		/// Rank per type, taken from declaration order by the post-increment: Loading is 0, Reward
		/// 1, and so on, with None last. A lower rank sorts nearer the front. Every type queued
		/// without placeInFront must appear here, or Sort throws KeyNotFoundException.
		/// </summary>
		private static Dictionary<PopupType, int> popupOrder = new Dictionary<PopupType, int> {
			{ PopupType.Loading, popupOrderIndex++},
			{ PopupType.Reward, popupOrderIndex++},
			{ PopupType.ShowcaseReward, popupOrderIndex++},
			{ PopupType.CovergirlReward, popupOrderIndex++},
			{ PopupType.LaunchReward, popupOrderIndex++},
			{ PopupType.Levelup, popupOrderIndex++},
			{ PopupType.NewRank, popupOrderIndex++},
			{ PopupType.Unlocked, popupOrderIndex++},
			{ PopupType.StartEvent, popupOrderIndex++},
			{ PopupType.CollectionSize, popupOrderIndex++},
			{ PopupType.Confirm, popupOrderIndex++},
			{ PopupType.RunwayFBShare, popupOrderIndex++},
			{ PopupType.Cheats, popupOrderIndex++},
			{ PopupType.BuyItem, popupOrderIndex++},
			{ PopupType.InputField, popupOrderIndex++},
			{ PopupType.Prompt, popupOrderIndex++},
			{ PopupType.PromptChoices, popupOrderIndex++},
			{ PopupType.BuyStoreItem, popupOrderIndex++},
			{ PopupType.SocialAcounts, popupOrderIndex++},
			{ PopupType.FBConfirmationShare, popupOrderIndex++},
			{ PopupType.ActiveEvent, popupOrderIndex++},
			{ PopupType.StartRunwayEvent, popupOrderIndex++},
			{ PopupType.OutOfResources, popupOrderIndex++},
			{ PopupType.Banner, popupOrderIndex++ },
			{ PopupType.Message, popupOrderIndex++ },
			{ PopupType.LikesReward, popupOrderIndex++ },
			{ PopupType.LimitedOffer, popupOrderIndex++ },
			{ PopupType.Alert, popupOrderIndex++ },
			{ PopupType.TargetedAdsConsent, popupOrderIndex++ },
			{ PopupType.FirstTimeOffer, popupOrderIndex++ },
			{ PopupType.None, popupOrderIndex++},
		};

		private const int DEFAULT_LAYER = 4;
		/// <summary>
		/// Types not listed go on DEFAULT_LAYER 4. These three share canvas 7 with the HUD blocker.
		/// </summary>
		private static Dictionary<PopupType, int> popupLayer = new Dictionary<PopupType, int> {
			{ PopupType.Loading, 7}, // HUD_BLOCKER
			{ PopupType.Prompt, 7}, // HUD_BLOCKER
			{ PopupType.Message, 7} // HUD_BLOCKER
		};
		private const int HUD_BLOCKER_LAYER = 7;

		void Awake() {
			if (Instance == null) {
				Instance = this;
			} else {
				Debug.LogError("[PopupManager] Multiple instances detected!");
				// Destroys only this component, not its GameObject.
				Destroy(this);
			}
		}

		/// <summary>
		/// Creates a popup of the specified type
		/// </summary>
		/// <param name="popupType">Type of popup to create.</param>
		/// <param name="skipAnimation">If set to true, skips the entering animation</param>
		/// <param name="result">string which refers the player's result when finishing an event (corresponds to the sound it will play)</param>
		public BasicPopup CreatePopup(PopupType popupType, bool placeInFront = false, bool skipAnimation = false, string result = null) {
			// Kept only when given, so a later call without a result leaves a pending sound in
			// place. PopupSound clears it once it plays.
			if (result != null) {
				eventResult = result;
			}

			// The timer is shared, so creating any popup restarts the lifetime of the one
			// currently showing.
			popupLifeTimeTimer = 0;

			BasicPopup popupTemplate = PopupTemplates.Find(x => x.type == popupType);
			var popup = Instantiate<BasicPopup>(popupTemplate);

			int popupLayer;
			if (!PopupManager.popupLayer.TryGetValue(popupType, out popupLayer)) {
				popupLayer = DEFAULT_LAYER;
			}
			// Set before parenting, because the canvas is fetched by this id.
			popup.CanvasId = popupLayer;
			popup.SetupBasic();
			popup.transform.SetParent(Foundation.GUI.CanvasManager.Instance.FetchCanvas(popup.CanvasId).transform, false);

			// The blocker is created once, on the first popup that blocks the HUD. It starts
			// hidden and its canvas is returned straight away; OpenPopup fetches the canvas again
			// when it shows the blocker.
			if (popup.BlockHud && !hudBlocker) {
				hudBlocker = Instantiate<UnityEngine.UI.Button>(HudBlockerTemplate);
				hudBlocker.transform.SetParent(Foundation.GUI.CanvasManager.Instance.FetchCanvas(HUD_BLOCKER_LAYER).transform, false);
				// A tap on the blocker acts as a tap on the front popup's background button.
				hudBlocker.onClick.AddListener(InvokeCurrentBackgroundButton);
				Game.ActiveGameObjectManager.Instance.SetActive(hudBlocker.gameObject, false);
				CanvasManager.Instance.ReturnCanvas(HUD_BLOCKER_LAYER);
			}

			// Set the popup in front
			if (placeInFront) {
				// Sibling order only sets draw order on the canvas. Queue order is set further
				// down.
				popup.transform.SetAsLastSibling();
			} else {
				popup.transform.SetAsFirstSibling();
			}

			// A front Alert or Banner is dismissed without its exit animation when another popup
			// is created.
			RemoveCurrentAlertPopup(popupType);

			popup.SkipAnimation = skipAnimation;

			if (!placeInFront) {
				popups.Add(popup);
				// Ranks the whole queue, so a popup inserted in front by placeInFront can be moved
				// back by a later create. List.Sort is unstable, so popups of the same type may
				// swap.
				popups.Sort(delegate(BasicPopup x, BasicPopup y) {
					return popupOrder[x.type].CompareTo(popupOrder[y.type]);
				});
			} else {
				popups.Insert(0, popup);
			}

			// The new popup starts inactive. LateUpdate or DestroyPopup activates and opens
			// whatever reaches index 0.
			if (popups.Count != 0) {
				Game.ActiveGameObjectManager.Instance.SetActive(popup.gameObject, false);
			} else {
				if (placeInFront) {
					OpenPopup(popups[0]);
				} else {
					Game.ActiveGameObjectManager.Instance.SetActive(popup.gameObject, false);
				}
			}
			// Each button closes its popup by default. These listeners run before any a caller
			// adds later, and callers that want the popup to stay open remove them.
			if (popup.Button1 != null) {
				popup.Button1.onClick.AddListener(() => {
					RemovePopup(popup);
				});
			}

			if (popup.Button2 != null) {
				popup.Button2.onClick.AddListener(() => {
					RemovePopup(popup);
				});
			}

			if (popup.BackgroundButton != null) {
				popup.BackgroundButton.onClick.AddListener(() => {
					RemovePopup(popup);
				});
			}
		
			// Every type except Alert raises GUILock(true). DestroyPopup raises GUILock(false) for
			// every popup, Alerts included.
			if (UseGUILock(popupType)) {
				EventManager.Instance.Trigger(new GUILock(true));
			}

			return popup;
		}

		private void InvokeCurrentBackgroundButton() {
			BasicPopup popup = this.CurrentPopup;

			if (popup && popup.BackgroundButton) {
				popup.BackgroundButton.onClick.Invoke();
			}
		}
			
		private bool UseGUILock(PopupType popupType) {
			switch (popupType) {
				case PopupType.Alert:
					return false;
			}
			return true;
		}

		private void RemoveCurrentAlertPopup(PopupType popupType) {
			if (popupType != PopupType.Alert || popupType != PopupType.Banner) {
				if (popups.Count > 0) {
					BasicPopup popup = popups[0];
					if (popup.type == PopupType.Alert || popup.type == PopupType.Banner) {
						RemovePopup(popup, true);
					}
				}
			}
		}

		/// <summary>
		/// Removes the specified popup.
		/// </summary>
		/// <param name="popup">Popup to remove.</param>
		/// <param name="skipAnimation">If set to true, removes the popup without the exit animation</param>
		public void RemovePopup(BasicPopup popup, bool skipAnimation = false) {
			if (popup == null) {
				Debug.Log("PopupManager:RemovePopup] popup is null!");
				return;
			}

			if (popup.type == PopupType.Loading) {
				// Loading popups are reference counted and only close when the last reference is
				// released.
				var refCount = LoadingPopup.RemoveReference();
				if (refCount > 0) {
					// More than one caller asked for a loading popup, so don't delete it yet
					// since it's still in use.
					return;
				}
			}

			// Finish a running enter animation so the exit can start.
			if (popup.CurrentAnimation == PopupAnimation.Enter) {
				popup.OnAnimationDone();
			}

			// A false result means no exit animation played. In that case the popup is destroyed
			// here; otherwise the animation callback destroys it.
			bool removePopupInstantly = skipAnimation ? true : !popup.StartAnimation("exit", ()=>{
				this.DestroyPopup(popup);
			});

			// if no exit animation playes, then remove popup.
			if (removePopupInstantly) {
				popup.OnAnimationDone();
				this.DestroyPopup(popup);
			}
		}

		private void DestroyPopup(BasicPopup popup) {

			popupLifeTimeTimer = 0;

			// Remove fails for a popup already gone, so shutdown and the events below happen once
			// per popup.
			if (popups.Remove(popup)) {
				popup.Shutdown();
				if (popup.BlockHud) {
					// Hidden even if the next popup blocks the HUD; OpenPopup shows it again for
					// that one.
					Game.ActiveGameObjectManager.Instance.SetActive(hudBlocker.gameObject, false);
					CanvasManager.Instance.ReturnCanvas(HUD_BLOCKER_LAYER);
				}

				// The next popup is opened now rather than waiting for LateUpdate.
				if (popups.Count > 0) {
					BasicPopup newPopup = popups[0];
					Game.ActiveGameObjectManager.Instance.SetActive(newPopup.gameObject, true);
					OpenPopup(newPopup);
				}

				// Read before Destroy so the canvas can be returned after the object is gone.
				int popupLayer = popup.CanvasId;
				EventManager.Instance.Trigger(new GUILock(false));
				EventManager.Instance.Trigger(new OnboardingEvent(Onboarding.NodeConditionType.OnPopupExit, (int)popup.type));
				// The count is taken after removal, so this is true when the last popup closes.
				EventManager.Instance.Trigger(new OnboardingEvent(Onboarding.NodeConditionType.OnAllPopupsClosed, popups.Count == 0));

				Destroy(popup.gameObject);
				CanvasManager.Instance.ReturnCanvas(popupLayer);
			}
		}

		private void PopupSound(BasicPopup popup) {
			switch (popup.type) {
				case PopupType.Levelup:
					EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.LevelUp));
					break;

				case PopupType.Alert:
					EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.ErrorBeep));
					break;

				case PopupType.Loading:
					// No sound for this popup
					break;

				case PopupType.Banner:
					// No sound for this popup
					break;

				case PopupType.ShowcaseReward:
					// Zero cheering, poor score
					switch(eventResult) {
						case "EventPoor":
							EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.EventPoor));
							eventResult = null;
							break;

						// Alright cheering, decent score
						case "EventGood":
							EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.EventGood));
							eventResult = null;
							break;

						// App cheering, good score
						case "EventGreat":
							EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.EventGreat));
							eventResult = null;
							break;

						// Super cheering, good score
						case "EventSuper":
							EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.EventSuper));
							eventResult = null;
							break;

						// Super duper cheering, superb score
						case "EventPerfect":
							EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.EventPerfect));
							eventResult = null;
							break;

						default:
							break;
					}
					break;

				case PopupType.LaunchReward:
					EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.LaunchCollection));
					break;

				case PopupType.Reward:
					// No sound for this popup
					break;
				default:
					EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Pop));
					break;
			}
		}

		/// <summary>
		/// Gets the currently showing popup
		/// </summary>
		/// <value>The current popup.</value>
		public BasicPopup CurrentPopup { get { return popups.Count > 0 ? popups[0] : null; } }

		/// <summary>
		/// Gets a value indicating whether the popup manager is paused or not.
		/// </summary>
		/// <value><c>true</c> if this instance is paused; otherwise, <c>false</c>.</value>
		public bool IsPaused { get; private set; }

		/// Pauses the popup manager. When paused, no popup timer or animation can run. 
		public void Pause(bool pause) {
			if (IsPaused != pause) {
				// Pausing hides the front popup unless it is Loading. On resume, LateUpdate finds
				// it inactive and opens it again, replaying its sound and enter animation.
				if (pause && popups.Count > 0) {
					BasicPopup popup = popups[0];
					Game.ActiveGameObjectManager.Instance.SetActive(popup.gameObject, popup.type == PopupType.Loading);
				}
				IsPaused = pause;
			}
		}

		void LateUpdate() {
			if (popups.Count <= 0) {
				return;
			}

			BasicPopup popup = popups[0];
			if (IsPaused && popup.type != PopupType.Loading) {
				return;
			}

			if (popup.gameObject.activeSelf) {
				// A LifeTime of 0 means the popup stays until closed. The timer stops while the
				// exit animation plays.
				if (popup.LifeTime != 0f) {
					if (popup.CurrentAnimation != PopupAnimation.Exit) {
						popupLifeTimeTimer += Time.deltaTime;
						
						if (popupLifeTimeTimer >= popup.LifeTime) {
							RemovePopup(popup);
						}
					}
				}
			} else {
				// waiting to be activated:
				Game.ActiveGameObjectManager.Instance.SetActive(popup.gameObject, true);
				OpenPopup(popup);
			}
		}

		private void OpenPopup(BasicPopup popup) {
			// A popup that is already leaving is not reopened.
			if (popup.CurrentAnimation == PopupAnimation.Exit) {
				return;
			}

			PopupSound(popup);
			if (popup.BlockHud) {
				// Pairs with the ReturnCanvas in DestroyPopup and RemoveAllPopups.
				Foundation.GUI.CanvasManager.Instance.FetchCanvas(HUD_BLOCKER_LAYER);
				Game.ActiveGameObjectManager.Instance.SetActive(hudBlocker.gameObject, true);
			}

			if (popup.SkipAnimation) {
				popup.OnAnimationDone();
			} else {
				popup.StartAnimation("enter", null);
			}
			EventManager.Instance.Trigger(new OnboardingEvent(Onboarding.NodeConditionType.OnPopup, (int)popup.type));
		}

		/// <summary>
		/// Checks whether there is a popup of the given type.
		/// </summary>
		/// <returns><c>true</c>, if there is a popup open of the given popupType, <c>false</c> otherwise.</returns>
		public bool HasPopup(PopupType popupType) {
			return popups.Exists(a => a.type == popupType);
		}

		/// <summary>
		/// Removes all popups.
		/// </summary>
		/// <param name="popupsToKeep">Popups to keep.</param>
		public void RemoveAllPopups(params PopupType[] popupsToKeep) {
			BasicPopup popup;
			// Null or empty means remove everything.
			bool keepPopups = popupsToKeep != null ? popupsToKeep.Length > 0 : false;
			// Popups are shut down and destroyed in place, and the list is pruned only after the
			// loop, so indices stay valid. No exit animation plays and no onboarding events fire.
			for (int i = 0; i < popups.Count; i++) {
				popup = popups[i];
				if (keepPopups && Array.Exists(popupsToKeep, a => a == popup.type)) {
					// Skip this one
					continue;
				}

				popup.Shutdown();
				if (popup.BlockHud) {
					Game.ActiveGameObjectManager.Instance.SetActive(hudBlocker.gameObject, false);
					CanvasManager.Instance.ReturnCanvas(HUD_BLOCKER_LAYER);
				}

				Destroy(popup.gameObject);
			}

			if(keepPopups) {
				popups.RemoveAll(a => !Array.Exists(popupsToKeep, b => b == a.type));
			} else {
				popups.Clear();
			}

			popupLifeTimeTimer = 0;
			// A single unlock, however many popups were removed.
			EventManager.Instance.Trigger(new GUILock(false));
		}
	}
}
