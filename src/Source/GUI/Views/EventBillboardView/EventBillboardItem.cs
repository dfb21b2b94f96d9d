/*
 * One card in the event billboard list, shown in one of two modes. SetupEnterEvent shows an event
 * the player can attend, with its dress code, a giftbox countdown and a level lock.
 * SetupActiveEvent shows an event that is running or done, with either a finish button and timer
 * or a collect button. Both store the event, the hurry callback and its state. Update polls that
 * state every frame, refreshing the active timer and rebuilding the card when it changes to Active
 * or Done. The IResetable Reset clears the wrappers and drops the event, which stops Update.
 */
namespace Fashionista.GUI
{
    using System;
    using Backend.Assets;

    using Foundation.GUI;

    using Game;
    using Game.Showcase;

    using Helpers;
    using Fashionista.Helpers;

    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    using Users;
    using Webp;

    public class EventBillboardItem : MonoBehaviour,IResetable
    {
        public WebpSpriteRenderer EventBackground;
        public Text               EventName;
        public GameObject         EventDresscodeObj;
        public GUIEventDresscode  EventDresscode;

        [SerializeField]
        private MainButtonWrapper MainButton;

        public GameObject ActiveEventObj;

        [SerializeField]
        private ActiveEventWrapper ActiveEvent;

        public GameObject LevelLocked;
        public Text       LevelText;

        /// <summary>
        /// The event shown by this card. It is null after Shutdown, which makes Update return at
        /// once.
        /// </summary>
        private ShowcaseEvent                  showcase;
        /// <summary>
        /// Kept so Update can rebuild the active layout with the same hurry handler.
        /// </summary>
        private UnityAction<ShowcaseEvent>     hurryEvent;
        /// <summary>
        /// The state seen at the last setup or Update, compared each frame to detect a change.
        /// </summary>
        private ShowcaseEventState             lastState;
        public ShowcaseEvent Showcase => showcase;

        public void SetupEnterEvent(ShowcaseEvent showcase, UnityAction<ShowcaseEvent> attendEvent, UnityAction<ShowcaseEvent> hurryEvent)
        {
            ActiveGameObjectManager.Instance.SetActive(EventDresscodeObj, true);
            ActiveGameObjectManager.Instance.SetActive(ActiveEventObj, false);

            SetupEvent(showcase, setupDresscode: true);

            // Static events show the gems reward, and only static events get a disabled button
            // while locked.
            bool staticShowcase = showcase.Type == ShowcaseEventType.Static;
           
            MainButton.ShowGiftboxAndReward(show: true, showGemsReward: staticShowcase);
            MainButton.ShowGiftboxTimer(true);

            // A completion time already past gives a zero or negative span, which SetGiftboxTimer
            // ignores, so the text is not updated.
            MainButton.SetGiftboxTimer(ShowcaseHelper.ShowcaseCompletionTime(showcase) - DateTime.UtcNow);
            MainButton.SetupButton(I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_attend, () => attendEvent(showcase));

            var player     = UserManager.LocalPlayer;
            bool notUnlocked = !showcase.IsUnlocked(player.Stats.FameLevel);

            ActiveGameObjectManager.Instance.SetActive(LevelLocked, notUnlocked);

            // The lock badge shows for any locked event, but only a static one also gets a
            // disabled button and level text such as "LV.7".
            if (staticShowcase && notUnlocked)
            {
                MainButton.SetInteractable(interactable: false);
                LevelText.text = "LV." + showcase.EventLevel;
            }
            // Stored last, so the first Update compares against the state at setup time and does
            // not rebuild straight away.
            this.showcase   = showcase;
            this.hurryEvent = hurryEvent;
            this.lastState  = showcase.EventState;
        }

        public void SetupActiveEvent(ShowcaseEvent showcase, UnityAction<ShowcaseEvent> hurryEvent)
        {
            ActiveGameObjectManager.Instance.SetActive(EventDresscodeObj, false);
            ActiveGameObjectManager.Instance.SetActive(LevelLocked, false);
            ActiveGameObjectManager.Instance.SetActive(ActiveEventObj, true);

            SetupEvent(showcase, setupDresscode: false);

            // A finished event gets a collect action on both the main button and the giftbox. Any
            // other state gets the finish action and a countdown.
            if(showcase.EventState == ShowcaseEventState.Done)
            {
                UnityAction onClick = () => ShowcaseManager.Instance.CollectRewardOnEvent(showcase.EventId, false, false);

                MainButton.SetupButton(I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_collect, onClick);
                MainButton.ShowGiftboxAndReward(show: false, showGemsReward: false);
                ActiveEvent.SetupCollect(onClick);
            }
            else
            {
                UnityAction onClick = () => hurryEvent(showcase);

                MainButton.SetupButton(I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_finish, onClick);
                MainButton.ShowGiftboxAndReward(show: false, showGemsReward: false);
                ActiveEvent.SetupActive(onClick);
                ActiveEvent.SetTimer(showcase.CompletionTime - DateTime.UtcNow);
            }

            this.showcase   = showcase;
            this.hurryEvent = hurryEvent;
            this.lastState  = showcase.EventState;
        }

        private void SetupEvent(ShowcaseEvent showcase, bool setupDresscode)
        {
            // The title is the localized event name upper-cased plus its level. For example,
            // localized text "Gala" at level 4 gives "GALA: LV.4".
            EventName.text = I2.Loc.ScriptLocalization.Get("Events/" + showcase.UIName).ToUpper() + ": LV." + showcase.EventLevel;
            EventBackground.ExternalSetImage(showcase.UIBanner);

            if (setupDresscode)
            {
                EventDresscode.SetDresscode(showcase.DressCode, DresscodeMatch.None, null);
            }
        }

        /// <summary>
        /// MainButton.Reset re-enables a button that a locked static event disabled. Nulling
        /// showcase stops Update until the next setup.
        /// </summary>
        private void Shutdown()
        {
            EventDresscode.Reset();
            MainButton.Reset();
            ActiveEvent.Reset();

            lastState = ShowcaseEventState.None;
            showcase  = null;
        }

        [Serializable]
        internal class MainButtonWrapper
        {
            public Button Button;
            public Text   ButtonName;

            public GameObject Giftbox;
            public GameObject GiftboxTimer;
            public Text       GiftboxTimerText;

            public GameObject GemsReward;

            /// <summary>
            /// Earlier listeners are removed before adding, so repeated setups on a reused card
            /// leave exactly one click action.
            /// </summary>
            public void SetupButton(string name, UnityAction onClickCallback)
            {
                ButtonName.text = name.ToUpper();
                Button.onClick.RemoveAllListeners();
                Button.onClick.AddListener(onClickCallback);
            }

            public void SetInteractable(bool interactable)
            {
                Button.interactable = interactable;
            }

            public void Reset()
            {
                Button.interactable = true;
                Button.onClick.RemoveAllListeners();
            }

            public void ShowGiftboxAndReward(bool show, bool showGemsReward)
            {
                ActiveGameObjectManager.Instance.SetActive(Giftbox, show);
                ActiveGameObjectManager.Instance.SetActive(GemsReward, showGemsReward);
            }

            public void ShowGiftboxTimer(bool show)
            {
                ActiveGameObjectManager.Instance.SetActive(GiftboxTimer, show);
            }

            /// <summary>
            /// A span of an hour or more uses the long format, and a positive span under an hour
            /// uses the short one. A span of zero or less leaves the text unchanged.
            /// </summary>
            public void SetGiftboxTimer(TimeSpan time)
            {
                if (time.TotalHours >= 1)
                {
                    GiftboxTimerText.text = GUIManager.Instance.LongFormatTime(time, true);
                }
                else if (time.TotalSeconds > 0)
                {
                    GiftboxTimerText.text = GUIManager.Instance.ShortFormatTime(time, true);
                }
            }
        }

        [Serializable]
        internal class ActiveEventWrapper
        {
            public GameObject WhiteOverlay;
            public GameObject Giftbox;

            public GameObject Timer;

            public Button     GiftboxButton;
            public Text       TimerText;
            
            /// <summary>
            /// Active mode replaces the giftbox listener with the hurry action, shows the timer and
            /// keeps the giftbox idle.
            /// </summary>
            public void SetupActive(UnityAction hurryEvent)
            {
                ActiveGameObjectManager.Instance.SetActive(WhiteOverlay, true);
                ActiveGameObjectManager.Instance.SetActive(Timer, true);

                GiftboxButton.onClick.RemoveAllListeners();
                GiftboxButton.onClick.AddListener(hurryEvent);
                AnimateGiftbox(animate: false);
            }

            /// <summary>
            /// Collect mode replaces the giftbox listener with the collect action, hides the timer
            /// and sets the giftbox bouncing.
            /// </summary>
            public void SetupCollect(UnityAction collectEvent)
            {
                ActiveGameObjectManager.Instance.SetActive(WhiteOverlay, true);
                ActiveGameObjectManager.Instance.SetActive(Timer, false);

                GiftboxButton.onClick.RemoveAllListeners();
                GiftboxButton.onClick.AddListener(collectEvent);
                AnimateGiftbox(animate: true);
            }

            public void Reset()
            {
                ActiveGameObjectManager.Instance.SetActive(WhiteOverlay, false);
                ActiveGameObjectManager.Instance.SetActive(Timer, false);
            }

            /// <summary>
            /// Uses the same thresholds as SetGiftboxTimer: 30 minutes left uses the short format
            /// and 90 minutes the long one. Once time runs out, the last text stays.
            /// </summary>
            public void SetTimer(TimeSpan time)
            {
                if(time.TotalHours >= 1)
                {
                    TimerText.text = GUIManager.Instance.LongFormatTime(time, true);
                }
                else if(time.TotalSeconds > 0)
                {
                    TimerText.text = GUIManager.Instance.ShortFormatTime(time, true);
                }
            }

            /// <summary>
            /// Bounce is true only in collect mode and Idle only in active mode; the Force trigger
            /// is fired in both.
            /// </summary>
            private void AnimateGiftbox(bool animate)
            {
                var animator = Giftbox.GetComponent<Animator>();

                animator.SetBool(Animator.StringToHash("Bounce"), animate);
                animator.SetBool(Animator.StringToHash("Idle"), !animate);

                animator.SetTrigger(Animator.StringToHash("Force"));
            }
        }

        // For updating the timer text display
        public void Update()
        {
            if (showcase == null)
                return;

            var state = showcase.EventState;

            // Only Active events tick the countdown each frame.
            if (state == ShowcaseEventState.Active)
            {
                ActiveEvent.SetTimer(showcase.CompletionTime - DateTime.UtcNow);
            }

            // A change from any state into Active or Done switches the card to the active layout.
            // A change into any other state only updates lastState.
            if(lastState != state)
            {
                if (state == ShowcaseEventState.Active || state == ShowcaseEventState.Done)
                {
                    SetupActiveEvent(showcase, hurryEvent);
                }
            }

            lastState = state;
        }

        string IResetable.Name => gameObject.name;
        GameObject IResetable.GameObject => gameObject;
        void IResetable.Reset()
        {
            Shutdown();
        }
    }
}
