/*
 * Shows a showcase event that has not started yet and lets the player attend it or request a new
 * one. The placeholder state builds a payload with CreatePayload and then calls Initialize.
 * Initialize runs Setup, which marks the event as being prepared, fills in the texts, dress code
 * and banner, and reports widget entry to onboarding. It then runs SetupCallbacks, which wires the
 * back, attend and new-event buttons to actions on the state. Shutdown clears the preparing mark
 * only if Showcase is still set, and reports widget exit to onboarding.
 */
using UnityEngine;
using UnityEngine.UI;
using Foundation.GUI;
using I2.Loc;
using Fashionista.Helpers;
using Fashionista.Game.Showcase;
using Fashionista.Events;
using Fashionista.States;
using Fashionista.Leveling;
using Fashionista.Users;
using Fashionista.Onboarding;
using System;
using Backend.Assets;
using Foundation.Events;
using Fashionista.PlayerResources;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Webp;

namespace Fashionista.GUI.Widgets
{
    public class GUIInactiveEventWidget : GUIWidgetBase, HUDPlaceholderState.IPlaceholderWidget
    {
        public Text Title;
        public Text WhereText;
        public Text Difficulty;
        public Text Time;
        public Text AttendText;
        public Text NewEventText;

        public Button Attend;
        public Button NewEvent;

		public RectTransform RewardParent;
		public GUIEventDresscode EventDresscode;

		public WebpSpriteRenderer EventRenderer;

		/// <summary>
		/// Set by Setup. The attend callback nulls it so that Shutdown leaves the preparing mark on
		/// the event handed to ShowcaseState.
		/// </summary>
		public ShowcaseEvent Showcase { get; private set; }

		/// <summary>
		/// The event is marked as preparing before the UI is filled; Shutdown or the back callback
		/// undoes this.
		/// </summary>
		public void Setup(ShowcaseEvent showcase, BottombarScrollView bottomBar)
		{
			Showcase = showcase;

			ShowcaseManager.Instance.SetPreparingEvent (showcase, true);
			ShowcaseManager.Instance.PreparationManager.OnPreparationBegin (showcase);

			EventManager.Instance.Trigger (new OnboardingEvent (NodeConditionType.OnWidgetEnter, WidgetName));

			SetupBottombar (bottomBar);

			EventDresscode.SetDresscode (showcase.DressCode, DresscodeMatch.None, null);

			// The remaining time is measured in UTC against the completion time. An Hours
			// component of 1 or more picks the long format; otherwise the short format is used.
			TimeSpan t = ShowcaseHelper.ShowcaseCompletionTime(showcase) - DateTime.UtcNow;

			string remainingTime = t.Hours >= 1
					? GUIManager.Instance.LongFormatTime(t, true)
					: GUIManager.Instance.ShortFormatTime(t, true);

			Time.text = remainingTime;

			string where = ShowcaseHelper.GetLocalizedLocation (showcase.LocalizedLocation);
			Title.text = ScriptLocalization.Get("Events/" +showcase.UIName);
			// A null or empty location is normalized to an empty label.
			WhereText.text = string.IsNullOrEmpty (where) ? string.Empty : where;

			Difficulty.text = string.Format ("{0} {1} {2}", ScriptLocalization.GUIGenericText.gui_t_lv, showcase.EventLevel, ScriptLocalization.GUIGenericText.gui_t_eventpref);
			AttendText.text = ScriptLocalization.GUI___Buttons.gui_b_attend;
			NewEventText.text = ScriptLocalization.GUI___Buttons.gui_b_newevent.ToUpper();

			// Only static events can be blocked. Below the unlock level, attending is disabled and
			// the unlock level is shown. Once unlocked, attending is disabled while an earlier
			// static event still has to be completed, and that event's level is shown.
			if (showcase.Type == ShowcaseEventType.Static) {
				if (!showcase.IsUnlocked(UserManager.LocalPlayer.Data.fameLevel))
				{
					Attend.interactable = false;
					AttendText.text = string.Format(ScriptLocalization.GUIGenericText.gui_t_unlockedAt, showcase.EventLevel);
				} else
				{
					ShowcaseEvent event2Complete;
					if ((event2Complete = ShowcaseManager.Instance.GetStaticEventToComplete(showcase)) != null)
					{
						Attend.interactable = false;
						AttendText.text = string.Format(ScriptLocalization.GUIGenericText.gui_t_previousEvent, event2Complete.EventLevel);
					}
				}
			}

			EventRenderer.ExternalSetImage (showcase.UIBanner);
		}

		void SetupBottombar(BottombarScrollView bottombar)
		{
			bottombar.AddBackButtonSoundCallback();
			bottombar.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_event);
		}

		/// <summary>
		/// The new-event button works only for Normal events once the world is unlocked; in every
		/// other case it is hidden.
		/// </summary>
		public void SetupCallbacks(ShowcaseEvent showcase, BottombarScrollView bottomBar, UnityEngine.Events.UnityAction shutdown, UnityEngine.Events.UnityAction attendCallback,
		                           UnityEngine.Events.UnityAction newEventPopup)
		{
			bottomBar.BackButton.onClick.AddListener (shutdown);
			Attend.onClick.AddListener (attendCallback);

			if (showcase.Type == ShowcaseEventType.Normal
				&& UnlockManager.Instance.IsWorldUnLocked ())
			{
				NewEvent.onClick.AddListener (newEventPopup);
			} else
			{
				ActiveGameObjectManager.Instance.SetActive (NewEvent.gameObject, false);
			}
			}

		/// <summary>
		/// Both null checks let Shutdown run even when Setup never ran or attend cleared Showcase.
		/// </summary>
		public override void Shutdown()
		{
			base.Shutdown ();

			if (EventDresscode)
				EventDresscode.Reset ();

			if (Showcase != null)
				ShowcaseManager.Instance.SetPreparingEvent (Showcase, false);

			EventManager.Instance.Trigger (new OnboardingEvent (NodeConditionType.OnWidgetExit, WidgetName));
		}

		public static HUDPlaceholderState.WidgetPayload CreatePayload(ShowcaseEvent showcase)
		{
			return new InactiveShowcasePayload { Showcase = showcase };
		}

		/// <summary>
		/// The payload is cast to InactiveShowcasePayload. The back callback destroys the widget,
		/// clears the preparing mark and closes the placeholder. Attend nulls Showcase before
		/// switching states.
		/// </summary>
		public void Initialize(HUDPlaceholderState state, HUDPlaceholderState.WidgetPayload payload)
		{
			InactiveShowcasePayload p = payload as InactiveShowcasePayload;
			var showcase = p.Showcase;
			var bottombar = p.Bottombar;

			Setup (showcase, bottombar);
			SetupCallbacks(showcase, bottombar, delegate 
			{
				state.WidgetManager.DestroyWidget(WidgetName, false);

				ShowcaseManager.Instance.SetPreparingEvent (showcase, false);

				state.ClosePlaceholder();
			}, delegate 
			{
				Showcase = null;
				state.GoToState("ShowcaseState", new ShowcaseState.Params(showcase));
			}, delegate 
			{
				state.PromtForNewEventPopup(showcase, this, bottombar);
			});
		}

        /// <summary>
        /// Carries the event from CreatePayload to Initialize; the bottom bar also comes from the
        /// payload.
        /// </summary>
        public class InactiveShowcasePayload : HUDPlaceholderState.WidgetPayload
        {
            public ShowcaseEvent Showcase;
        }
    }
}
