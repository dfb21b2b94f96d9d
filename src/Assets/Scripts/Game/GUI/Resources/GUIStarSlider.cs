/*
 * Shows the player's stars against the runway ticket star cost as a slider with "stars / cost"
 * text, and converts stars into runway tickets. SetupSlider and OverrideSlider draw the bar and
 * cache lastValue. AnimateNew sets the invite animation and button state from whether the stars
 * cover the first RunwayTicket package. The static RequestStarConversion spends the stars and
 * submits the purchase. PurchaseCallback then redraws, shows the invite popup unless silent, and
 * runs a one-shot completion callback.
 */
using UnityEngine;
using Fashionista.Users;
using Fashionista.Helpers;
using Fashionista.Packages;
using Foundation.GUI;
using Fashionista.GUI.Extensions;
using Fashionista.Game;
using Fashionista.GUI.Popups;
using System;
using Foundation.Events;
using Fashionista.Events;
using Fashionista.Onboarding;
using Fashionista.GUI.Helpers;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Fashionista.GUI
{
    public class GUIStarSlider : MonoBehaviour
    {
        [SerializeField]
        Slider Slider = null;
        [SerializeField]
        Text Text = null;
        [SerializeField]
        ExtendedButton InviteButton = null;
        [SerializeField]
        Animator InviteAnimator = null;
        [SerializeField]
        Transform Letter = null;
        [SerializeField]
        Text RunwayTicketsText = null;
        [SerializeField]
        RectTransform EffectTransform = null;

        Transform letter;

        /// <summary>
        /// Caches the star count last drawn. -1 means nothing has been drawn yet, so the first
        /// SetupSlider always redraws.
        /// </summary>
        int lastValue = -1;

        bool showButton;

        Action silentStarConversionCallback;
        bool silent;

        public int LastValue { get { return lastValue; } }

        void UpdateButton() 
        {
            InviteButton.gameObject.SetActive(showButton);
            InviteButton.interactable = showButton;
        }

        public void Clear()
        {
            Slider.value = 0.0f;
            Text.text = string.Empty;
        }

        public void OverrideSlider(int stars)
        {
            // Mathf.Lerp clamps its factor to 0..1. For example, 15 stars against a cost of 10
            // fills the bar while the text still reads 15 / 10. Unlike SetupSlider, this redraws
            // without checking lastValue.
            float value = Mathf.Lerp(0.0f, 1.0f, stars / (float)DynamicGameSettings.PlayerSettings.RunwayTicketStarCost);
            Slider.value = value;
            Text.text = GUIManager.Instance.FormatNumber(stars) + " / " + DynamicGameSettings.PlayerSettings.RunwayTicketStarCost;
            lastValue = stars;
        }

        public void AnimateNew()
        {
            PackageTemplate[] pts = PackageManager.Instance.PackagesByType(PackageType.RunwayTicket);
            if (pts.Length == 0)
            {
                return;
            }
            PackageTemplate pt = pts[0];
            Player player = UserManager.LocalPlayer;
            // This check uses the first RunwayTicket package's CostStars, not the
            // RunwayTicketStarCost shown in the text.
            if (player.Stars >= pt.CostStars)
            {
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "StarsFull"));
                InviteAnimator.enabled = true;
                if (InviteAnimator.isInitialized == true)
                {
                    InviteAnimator.Play("New");
                }
                InviteButton.States.SetState(ButtonState.Active);
            }
            else
            {
                // Play is skipped when the animator is not initialized, but the button state is
                // still set.
                if (InviteAnimator.isInitialized == true)
                {
                    InviteAnimator.Play("Normal");
                }
                InviteButton.States.SetState(ButtonState.Disabled);
            }
        }

        public void SetupButtonCallback(UnityAction buttonCallback)
        {
            // A null callback leaves the existing listeners untouched. Otherwise all previous
            // listeners are replaced by this one.
            if (buttonCallback != null)
            {
                InviteButton.onClick.RemoveAllListeners();
                InviteButton.onClick.AddListener(buttonCallback);
                InviteButton.interactable = true;
            }
        }

        public void SetupSlider(Player player, int animatedValue = -1)
        {
            // Redraws only when the shown value would change. With lastValue 5 and 5 stars nothing
            // happens, while animatedValue 3 redraws to 3. Negative counts are clamped to 0.
            if (lastValue != player.Stars || (animatedValue != -1 && lastValue != animatedValue))
            {
                Clear();

                if (animatedValue != -1)
                    lastValue = animatedValue;
                else
                    lastValue = player.Stars;

                lastValue = Mathf.Clamp(lastValue, 0, Int32.MaxValue);

                float value = Mathf.Lerp(0.0f, 1.0f, lastValue / (float)DynamicGameSettings.PlayerSettings.RunwayTicketStarCost);
                Slider.value = value;

                Text.text = GUIManager.Instance.FormatNumber(lastValue) + " / " + DynamicGameSettings.PlayerSettings.RunwayTicketStarCost;
            }
        }

        public void RequestStarConversionSilent(Action completeCallback)
        {
            // silent and the callback stay set until a successful PurchaseCallback clears them. If
            // this conversion stops early or fails, they carry over to the next successful one.
            silentStarConversionCallback = completeCallback;
            silent = true;
            RequestStarConversion(PurchaseCallback);
        }
        
        public void RequestStarConversion()
        {
            RequestStarConversion(PurchaseCallback);
        }

        /// <summary>
        /// Converts stars into one runway ticket. With 12 stars, a CostStars of 10 and 1 ticket,
        /// stars drop to 2, tickets rise to 2 and the purchase is submitted. With 3 tickets an
        /// alert appears and nothing changes.
        /// </summary>
        public static void RequestStarConversion(Action<bool, PackageTemplate[]> callback)
        {
            PackageTemplate[] pts = PackageManager.Instance.PackagesByType(PackageType.RunwayTicket);
            if (pts.Length == 0)
            {
                return;
            }
            Player player = UserManager.LocalPlayer;
            PackageTemplate pt = pts[0];
            if (player.Stars >= pt.CostStars)
            {
                if (player.RunwayTickets >= 3)
                {
                    BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_t_inviteLimit;
                    return;
                }

                // Stars and tickets change locally before PurchasePackage is called, and callback
                // is passed on only on this path.
                player.RemoveStars(pt.CostStars);
                player.AddRunwayTickets(1);
                PackageManager.Instance.PurchasePackage(pt, callback);
            }
            else
            {
                // Below fame level 3 the player gets a prompt saying the feature unlocks at level
                // 3, instead of the out-of-stars popup.
                if (player.Stats.FameLevel >= 3)
                {
                    OutOfResourcesPopup.Create(OutOfResourceType.Star);
                }
                else
                {
                    PromptPopup.Create(string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_unlockedAt, 3), null, true);
                }
            }
        }

        void PurchaseCallback(bool success, PackageTemplate[] packages)
        {
            if (success == false)
            {
                return;
            }
            // Unity's overloaded null check catches a slider destroyed while the purchase was
            // pending.
            if (this == null)
            {
                return;
            }
            SetupSlider(UserManager.LocalPlayer, -1);
            if (silent == false)
            {
                OutOfResourcesPopup.Create(OutOfResourceType.Invite);
            }
            silent = false;
            if (silentStarConversionCallback != null)
            {       
                silentStarConversionCallback();
                silentStarConversionCallback = null;
            }

        }
    }
}
