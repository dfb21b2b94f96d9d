/*
 * Sets up the Confirm popup either as a plain title-and-message prompt or as a recycle
 * confirmation with an item preview. The recycle path spawns the preview into imageHolder. It then
 * attaches yes, no and background handlers that each despawn that preview; yes also passes the
 * item to the caller's callback.
 */
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Game;
using Foundation.Events;
using System;
using UnityEngine;
using UnityEngine.UI;
using Webp;

namespace Fashionista.GUI.Popups
{
    public class ConfirmPopup : BasicPopup
    {
        [SerializeField]
        private GameObject cirleImage;
        [SerializeField]
        private RectTransform imageHolder;
        [SerializeField]
        private WebpSpriteRenderer extraImage;
        [SerializeField]
        private Text extraTitleText;
        [SerializeField]
        private Text extraText;
        [SerializeField]
        private Color mainTextColor;

        /// <summary>
        /// worth goes into the extra text line, the main text is left empty and the extra title
        /// shows the recycle label.
        /// </summary>
        public static ConfirmPopup CreateRecyclePopup(UserItem item, Action<UserItem> callback, string worth)
        {
            var popup = (ConfirmPopup)PopupManager.Instance.CreatePopup(PopupType.Confirm, false);

            popup.SetupUserItemPopup(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_recycle, string.Empty, worth, item, callback);

            return popup;
        }

        /// <summary>
        /// Hides the circle image and clears both extra texts, so only the title and the message
        /// remain.
        /// </summary>
        public static ConfirmPopup CreateConfirmPopup(string title, string mainText)
        {
            var popup = (ConfirmPopup)PopupManager.Instance.CreatePopup(PopupType.Confirm, false);

            ActiveGameObjectManager.Instance.SetActive(popup.cirleImage, false);

            popup.extraText.text = string.Empty;
            popup.extraTitleText.text = string.Empty;
            popup.Title.text = title;
            popup.MainText.text = mainText;

            return popup;
        }

        /// <summary>
        /// All three listeners capture the preview asset, so it is despawned whichever way the
        /// popup is dismissed; on yes, it is despawned before callback runs.
        /// </summary>
        private void SetupUserItemPopup(string extraTitle, string mainText, string cost, UserItem item, Action<UserItem> callback)
        {
            var asset = GUIHelper.CreateUIItem(item, imageHolder);

            extraTitleText.text = extraTitle;
            MainText.text = mainText;
            // The serialized mainTextColor replaces the text color for this mode.
            MainText.color = mainTextColor;
            extraText.text = cost;

            Button1Text.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_yes;
            Button2Text.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_no;

            Button1.onClick.AddListener(() =>
            {
                AssetManager.Instance.DespawnAsset(asset);
                callback(item);
            });
            Button2.onClick.AddListener(() =>
            {
                AssetManager.Instance.DespawnAsset(asset);
            });

            BackgroundButton.onClick.AddListener(() =>
            {
                AssetManager.Instance.DespawnAsset(asset);
            });
        }
    }
}
