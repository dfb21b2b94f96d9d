/*
 * Text-only version of the star counter: it shows the player's star count and offers the same
 * conversion of stars into one runway ticket. SetupSlider redraws only on change and caches
 * lastValue. AnimateNew only raises the "StarsFull" onboarding event when the stars cover the
 * first RunwayTicket package's cost. The static RequestStarConversion deducts stars, adds a ticket
 * and submits the purchase. PurchaseCallback then refreshes the count and runs the one-shot
 * completion callback, with no invite popup.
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

namespace Fashionista.GUI
{
    public class GUIStars : MonoBehaviour
    {
        [SerializeField]
        Text Text = null;
        [SerializeField]
        RectTransform EffectTransform = null;

        int lastValue = -1;
        Action silentStarConversionCallback;

        public int LastValue { get { return lastValue; } }

        public void Clear()
        {
            Text.text = string.Empty;
        }

        public void OverrideSlider(int stars)
        {
            // Sets the text and lastValue with no change check, so a later SetupSlider compares
            // against this value.
            Text.text = GUIManager.Instance.FormatNumber(stars);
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
            if (player.Stars >= pt.CostStars)
            {
                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "StarsFull"));
            }
        }

        public void SetupSlider(Player player, int animatedValue = -1)
        {
            // With lastValue 7, 7 stars and no animatedValue, nothing is redrawn; animatedValue 4
            // redraws to 4. Negative values are shown as 0.
            if (lastValue != player.Stars || (animatedValue != -1 && lastValue != animatedValue))
            {
                Clear();

                if (animatedValue != -1)
                    lastValue = animatedValue;
                else
                    lastValue = player.Stars;

                lastValue = Mathf.Clamp(lastValue, 0, Int32.MaxValue);

                Text.text = GUIManager.Instance.FormatNumber(lastValue);
            }
        }
        public void RequestStarConversionSilent(Action completeCallback)
        {
            // The callback stays stored until a successful PurchaseCallback runs it. An early
            // return or a failed purchase leaves it for the next successful conversion.
            silentStarConversionCallback = completeCallback;
            RequestStarConversion(PurchaseCallback);
        }

        public void RequestStarConversion()
        {
            RequestStarConversion(PurchaseCallback);
        }

        public static void RequestStarConversion(Action<bool, PackageTemplate[]> callback)
        {
            PackageTemplate[] pts = PackageManager.Instance.PackagesByType(PackageType.RunwayTicket);
            if (pts.Length == 0)
            {
                return;
            }
            Player player = UserManager.LocalPlayer;
            PackageTemplate pt = pts[0];
            // Needs enough stars and fewer than 3 tickets. For example, 10 stars at CostStars 10
            // with 2 tickets leaves 0 stars and 3 tickets.
            if (player.Stars >= pt.CostStars)
            {
                if (player.RunwayTickets >= 3)
                {
                    BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
                    popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_t_inviteLimit;
                    return;
                }

                player.RemoveStars(pt.CostStars);
                player.AddRunwayTickets(1);
                PackageManager.Instance.PurchasePackage(pt, callback);
            }
            else
            {
                // When stars are short, fame level 3 or higher gets the out-of-stars popup, and
                // lower levels get a prompt that the feature unlocks at level 3.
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
            // Unity's overloaded null check skips the update on a destroyed component.
            if (this == null)
            {
                return;
            }
            SetupSlider(UserManager.LocalPlayer, -1);
            if (silentStarConversionCallback != null)
            {
                silentStarConversionCallback();
                silentStarConversionCallback = null;
            }

        }
    }
}
