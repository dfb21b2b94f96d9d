/*
 * Configures a sharing-options popup with two toggles, FeedToogle and FBToogle; FeedBooster and
 * FBBooster report whether each is Highlighted. The feed toggle is offered only once UnlockManager
 * reports the runway booster button unlocked; otherwise a locked button opens a prompt.
 * ToggleBooster flips a toggle between Disabled and Highlighted and plays the matching animator
 * state. It refuses to turn the feed booster on when the player has less than 15 cash.
 */
using Fashionista.Events;
using Fashionista.GUI.Extensions;
using Fashionista.GUI.Helpers;
using Fashionista.Game;
using Fashionista.States;
using Fashionista.Users;
using Foundation.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Fashionista.Leveling;

namespace Fashionista.GUI.Popups
{
    public class EventBoosterPopup : BasicPopup
    {
        public ExtendedToggleButton FeedToogle;
        public Button FeedLocked;
        public ExtendedToggleButton FBToogle;
        public Text FeedText;
        public Text FeedCost;
        public Text FeedLockedText;

        /// <summary>
        /// True only when the feed toggle is Highlighted; Active and Disabled both read false.
        /// </summary>
        public bool FeedBooster
        {
            get { return FeedToogle.States.State == ButtonState.Highlighted; }
        }

        public bool FBBooster
        {
            get { return FBToogle.States.State == ButtonState.Highlighted; }
        }

        private static UnityAction alg;

        public static EventBoosterPopup CreateBoosterPopup(IngameState ingameState)
        {
            var popup = PopupManager.Instance.CreatePopup(PopupType.RunwayFBShare, false) as EventBoosterPopup;

            if (UnlockManager.Instance.IsButtonUnlocked(ButtonType.WalkTheRunwayBooster))
            {
                ActiveGameObjectManager.Instance.SetActive(popup.FeedToogle.gameObject, true);
                ActiveGameObjectManager.Instance.SetActive(popup.FeedLocked.gameObject, false);
                // The click callback flips the feed toggle through ToggleBooster, which applies
                // the cash check.
                popup.FeedToogle.OnClickCallback = () =>
                {
                    EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization));
                    popup.ToggleBooster(true);
                };
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(popup.FeedToogle.gameObject, false);
                ActiveGameObjectManager.Instance.SetActive(popup.FeedLocked.gameObject, true);
                // The locked label and the locked prompt both append the fixed value 3 to the
                // unlocks-at text.
                popup.FeedLockedText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlocksAt + " " + 3;
                popup.FeedLocked.onClick.AddListener(() =>
                {
                    EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization));
                    var lockedPopup = PopupManager.Instance.CreatePopup(PopupType.Prompt);
                    lockedPopup.Title.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_locked;
                    lockedPopup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlocksAt + " " + 3;
                    lockedPopup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_ok;
                });
            }
            
            popup.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_sharingOptions;
            popup.FBToogle.OnClickCallback = () =>
            {
                popup.ToggleBooster(false);
            };
            // This method leaves Button1 with no listeners.
            popup.Button1.onClick.RemoveAllListeners();
            // Each setup call flips its toggle once and skips the cash check; a toggle that starts
            // Disabled ends Highlighted, and any other state ends Disabled.
            popup.ToggleBooster(false,true);
            popup.ToggleBooster(true,true);

            // Null-checked through Unity truthiness; the text shows the same 15 cash that
            // ToggleBooster checks for.
            if ( popup.FeedCost )
                popup.FeedCost.text = 15 + "<quad class=\"cash\">";

            return popup;
        }

        /// <summary>
        /// setup skips the cash check that applies to user clicks. That check only runs when the
        /// feed booster is being turned on from Disabled; with under 15 cash, the out-of-cash popup
        /// opens and the state stays unchanged.
        /// </summary>
        private void ToggleBooster(bool feedBooster, bool setup = false)
        {
            if (!setup && feedBooster && FeedToogle.States.State == ButtonState.Disabled && !UserManager.LocalPlayer.HasCash(15))
            {
                OutOfResourcesPopup.Create(OutOfResourceType.Cash);
                return;
            }

            var toggle = feedBooster ? FeedToogle : FBToogle;
            // Disabled turns Highlighted, while Active, Highlighted and any other state turn
            // Disabled, so an Active toggle is switched off.
            switch (toggle.States.State)
            {
                case ButtonState.Disabled:
                    EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization));
                    toggle.States.SetState(ButtonState.Highlighted);
                    break;
                case ButtonState.Active:
                case ButtonState.Highlighted:
                default:
                    EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization));
                    toggle.States.SetState(ButtonState.Disabled);
                    break;
            }

            var anim = toggle.GetComponent<Animator>();
            if (anim)
            {
                // Plays the animator state named after the new ButtonState from time 0; layer -1
                // picks the first layer that has a state with that name.
                anim.Play(toggle.States.State.ToString(), -1, 0.0f);
            }
        }
    }
}
