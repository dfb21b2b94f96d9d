/*
 * Drives one overlay button on the world view. The same component can be set up as the home,
 * events, runway, news or agency button. Each setup method replaces the runtime click listeners
 * with the given action. currentType is set only by the home, events and runway setups, and it
 * decides both the resource icon in UpdateResource and the sub-icon shown by SetNotification. The
 * "New" animator flag and the notification plate follow UnlockManager's visited state and the
 * showcase events passed in. The home portrait asset lives until Shutdown despawns it.
 */
using Candlelight.UI;
using Fashionista.Assets;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI;
using Fashionista.Leveling;
using Fashionista.Users;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI
{
    public class WorldOverlayButton : MonoBehaviour
    {
        public enum Type
        {
            Home = 0,
            Events = 1,
            Runway = 2
        }

        public Text ButtonName;
        public HyperText ResourceText;
        public Animator Animator;
        public Button Button;
        public Webp.WebpSpriteRenderer ButtonBackground;
        public Transform AvatarHolder;
        public GameObject Notification, NotificationGiftbox, NotificationLike;
        public Text NotificationPlateText;

        private Type currentType;
        private Fashionista.Assets.UIAsset dollAsset;

        public void SetupHomeButton(UnityAction gotoHome)
        {
            currentType = Type.Home;
            Player player = UserManager.LocalPlayer;

            // The portrait is kept in dollAsset so Shutdown can despawn it later.
            dollAsset = GUIHelper.CreateUIPortrait("player", player.ActiveLookSlot, AvatarHolder as RectTransform);

            ActiveGameObjectManager.Instance.SetActive(Notification, false);
            ActiveGameObjectManager.Instance.SetActive(ButtonBackground.gameObject, false);
            ButtonName.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_home;
            // The player name is upper-cased and then bolded.
            ResourceText.text = GUIManager.FormatTextBold(player.Stats.Name.ToUpper());

            // RemoveAllListeners clears the listeners added at runtime, so a repeated setup does
            // not stack click handlers. Listeners set in the inspector are kept.
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(gotoHome);
        }

        public void SetupEventsButton(UnityAction gotoEvents, bool disableNewAnimation = false)
        {
            currentType = Type.Events;
            Player player = UserManager.LocalPlayer;

            ActiveGameObjectManager.Instance.SetActive(Notification, false);
            ActiveGameObjectManager.Instance.SetActive(ButtonBackground.gameObject, false);
            ButtonName.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_events;
            // The resource text is the star count followed by a yellow-star quad tag.
            ResourceText.text = GUIManager.FormatTextBold(player.Stars) + " <quad class=\"star_yellow\">";

            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(gotoEvents);
        }

        public void SetupRunwayButton(UnityAction gotoRunway)
        {
            currentType = Type.Runway;
            Player player = UserManager.LocalPlayer;

            ActiveGameObjectManager.Instance.SetActive(Notification, false);
            ActiveGameObjectManager.Instance.SetActive(ButtonBackground.gameObject, false);
            ButtonName.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_runway;
            ResourceText.text = GUIManager.FormatTextBold(player.Stats.Likes) + " <quad class=\"like\">";

            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(gotoRunway);
        }

        public void SetupNewsButton(UnityAction openNews)
        {
            Player player = UserManager.LocalPlayer;

            // The news button shows only from fame level 2. When it is hidden, its listeners and
            // status are left unchanged.
            bool enableNews = player.Stats.FameLevel >= 2;
            ActiveGameObjectManager.Instance.SetActive(Button.gameObject, enableNews);
            if (enableNews)
            {
                Button.onClick.RemoveAllListeners();
                Button.onClick.AddListener(openNews);
                UpdateNewsButtonStatus(false);
            }
        }

        public void SetupAgencyButton(UnityAction gotoAgency)
        {
            Player player = UserManager.LocalPlayer;

            // The agency button unlocks one level later, at fame level 3.
            bool enableNews = player.Stats.FameLevel >= 3;
            ActiveGameObjectManager.Instance.SetActive(Button.gameObject, enableNews);
            if (enableNews)
            {
                Button.onClick.RemoveAllListeners();
                Button.onClick.AddListener(gotoAgency);
                UpdateAgencyButtonStatus(false);
            }
        }

        public void UpdateNewsButtonStatus(bool placeIsVisited = false)
        {
            // Passing true marks the place as visited without asking UnlockManager, because ||
            // skips the second check.
            bool isNewsVisited = placeIsVisited || UnlockManager.Instance.IsPlaceVisited(ButtonType.News);

            if (!isNewsVisited)
            {
                Animator.SetBool("New", true);
            }
            else
            {
                Animator.SetBool("New", false);
            }
        }

        public void UpdateAgencyButtonStatus(bool placeIsVisited = false)
        {
            // The agency place is looked up by the string key "modelAgency". The visited state
            // shows through the Notification object when one is assigned, and through the animator
            // otherwise.
            bool isVisited = placeIsVisited || UnlockManager.Instance.IsPlaceVisited("modelAgency");

            if (!isVisited)
            {
                if (Notification)
                {
                    SetNotification(true);
                }
                else
                {
                    Animator.SetBool("New", true);
                }
            }
            else
            {
                if (Notification) SetNotification(false);
                else Animator.SetBool("New", false);
            }
        }

        public void UpdateEventButtonStatus(bool placeIsVisited = false)
        {
            // Returns early when no Animator is assigned. The news status method has no such
            // check.
            if (!Animator) return;

            bool isEventsVisited = placeIsVisited || UnlockManager.Instance.IsPlaceVisited(ButtonType.Events);


            if (!isEventsVisited)
            {
                Animator.SetBool("New", true);
            }
            else
            {
                Animator.SetBool("New", false);
            }
        }

        public void UpdateResource(int amount)
        {
            // The events type shows a star icon. Every other type, including home, shows the like
            // icon.
            string res = (currentType == Type.Events) ? "<quad class=\"star_yellow\">" : "<quad class=\"like\">";
            ResourceText.text = GUIManager.FormatTextBold(amount) + " " + res;
        }

        public void SetNotification(bool enable)
        {
            // Returns early when the notification is already in the requested state. Disabling
            // hides only the Notification object, and the gift and like sub-icons keep their last
            // state.
            if (Notification.activeSelf == enable) return;

            ActiveGameObjectManager.Instance.SetActive(Notification, enable);

            if (enable)
            {
                if (currentType == Type.Events || currentType == Type.Runway)
                {
                    // Events shows the giftbox and runway shows the like icon. Any other type
                    // turns on the notification without touching either sub-icon.
                    ActiveGameObjectManager.Instance.SetActive(NotificationGiftbox, (currentType == Type.Events) ? true : false);
                    ActiveGameObjectManager.Instance.SetActive(NotificationLike, (currentType == Type.Runway) ? true : false);
                }
            }
        }

        public void UpdateNotification(ShowcaseEvent[] events)
        {
            // Relies on enum order: every state at or after InProgress counts as ongoing, Done
            // included.
            ShowcaseEvent[] ongoingEvents = System.Array.FindAll(events, a => a.EventState >= ShowcaseEventState.InProgress);
            bool ongoing = (ongoingEvents.Length > 0);

            // Setup notification for event state done
            if (ongoing)
            {
                // A finished event takes priority over countdowns, so the plate asks the player to
                // collect.
                ShowcaseEvent doneEvent = System.Array.Find(ongoingEvents, a => a.EventState == ShowcaseEventState.Done);
                if (doneEvent != null)
                {
                    NotificationPlateText.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_collect.ToUpper();
                }
                // Setup time notification if no done events are found
                else
                {
                    // Make sure that the first event is equal to the first one running out
                    System.Array.Sort(ongoingEvents, (a, b) => a.TimeUntilCompletion.TotalSeconds.CompareTo(b.TimeUntilCompletion.TotalSeconds));
                    // After the ascending sort, index 0 is the event with the least time left. For
                    // example, with events at 50 and 10 minutes, the 10-minute one is shown.
                    ShowcaseEvent first = ongoingEvents[0];
                    System.TimeSpan difference = first.TimeUntilCompletion;
                    // 2h30m uses the long time format and 45m uses the short one. Zero or negative
                    // time leaves the previous plate text in place.
                    if (difference.TotalHours >= 1)
                    {
                        NotificationPlateText.text = GUIManager.Instance.LongFormatTime(difference, true);
                    }
                    else if (difference.TotalSeconds > 0)
                    {
                        NotificationPlateText.text = GUIManager.Instance.ShortFormatTime(difference, true);
                    }
                }
            }

            // The notification is shown exactly when at least one event is ongoing.
            SetNotification(ongoing);
        }

        public void Shutdown()
        {
            if (dollAsset)
            {
                AssetManager.Instance.DespawnAsset(dollAsset);
                // Set to null so a second Shutdown call despawns nothing.
                dollAsset = null;
            }
        }
    }
}
