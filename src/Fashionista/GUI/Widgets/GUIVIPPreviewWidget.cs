/*
 * Shows a VIP preview: an avatar set up from a user, a buy button with its cost, and two perk
 * labels. A separate call prepares the bottom bar with a back button and a single VIP entry.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Foundation.GUI;
using Fashionista.Assets;
using Fashionista.States;
using Fashionista.Users;
using Fashionista.GUI.Helpers;

namespace Fashionista.GUI.Widgets
{
    public class GUIVIPPreviewWidget 
        : GUIWidgetBase 
    {
        public Button BuyButton;
        public Text ButtonText;
        public Text CostText;
        public Text BadgeText;
        public Text HomeText;
         
        public ModelAvatar Avatar;

        public void Setup(User user, string cost, UnityEngine.Events.UnityAction buttonCallback)
        {
            Avatar.SetupForVIP(user);

            ButtonText.text = ScriptLocalization.GUIGenericText.gui_t_buy;
            CostText.text = cost;

            // Listeners are added, never removed, so each Setup call adds another buttonCallback
            // to the button.
            BuyButton.onClick.AddListener(buttonCallback);

            BadgeText.text = "+" + ScriptLocalization.GUIGenericText.gui_t_vip_badge;
            HomeText.text = "+" + ScriptLocalization.GUIGenericText.gui_t_vip_home;
        }

        public void SetupBottombar(UnityEngine.Events.UnityAction backCallback, BottombarScrollView bottombar)
        {
            // The bar is reset before Initialize so that buttons from an earlier screen do not
            // remain next to the VIP entry.
            bottombar.Reset();
            bottombar.Initialize(false);
            bottombar.AddBackButtonSoundCallback();
            bottombar.BackButton.onClick.AddListener(backCallback);
            // The VIP entry is a fixed label with a null click action.
            bottombar.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), "VIP", null);
        }
    }
}
