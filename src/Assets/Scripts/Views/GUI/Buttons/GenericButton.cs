/*
 * Makes a reusable list button that holds an assigned user item and UI asset, and can be returned
 * to a blank state. Reset clears click listeners, sets colours to white and the text to empty,
 * shows the text holder again, despawns the assigned UI asset, clears both references and sets
 * IndexId to -1. It then calls the OnReset hook.
 */
using Fashionista.Assets;
using Fashionista.Cache;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Fashionista.States;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
    /// <summary>
    /// Generic button to be used in lists etc.
    /// </summary>
    public class GenericButton : AbstractButton, IScrollViewTemplate, Fashionista.Helpers.IResetable
    {
        public Button Button;
        public Text ButtonText;
        public Image SubImage;
        public GameObject TextHolder;
        public GameObject ItemImageHolder;

        public UserItem AssignedUserItem { get; set; }
        public UIAsset AssignedUIAsset { get; set; }

        public int IndexId { get; set; }

        public int SortId { get; set; }

        public GenericButtonType Type { get; set; }

        Transform IScrollViewTemplate.Transform { get { return transform; } }

        protected virtual void Awake()
        {

        }

        public void Reset()
        {
            // Listeners from an earlier use would otherwise still fire after reuse.
            Button.onClick.RemoveAllListeners();

            if (SubImage)
            {
                SubImage.color = Color.white;
            }           

            if (ButtonText)
            {
                ButtonText.color = Color.white;
                ButtonText.text = string.Empty;
            }

            if (TextHolder)
            {
                ActiveGameObjectManager.Instance.SetActive(TextHolder.gameObject, true);
            }          

            if (AssignedUIAsset)
            {
               // The asset is despawned before its reference is cleared below, which would lose
               // it.
               AssetManager.Instance.DespawnAsset(AssignedUIAsset);
            }

            AssignedUIAsset = null;
            AssignedUserItem = null;

            IndexId = -1;
            // Called last, so an override sees the base fields already cleared.
            OnReset();
        }

        public override void OnReset()
        {
           
        }

        /// <summary>
        /// Setup has no body here, so the item and showcase are ignored.
        /// </summary>
        public override void Setup(UserItem item, Game.Showcase.ShowcaseEvent showcase)
        {
           
        }

        #region IResetable
        string Fashionista.Helpers.IResetable.Name 
        { 
            get { return string.Empty; }
        }

        GameObject Fashionista.Helpers.IResetable.GameObject
        {
            get { return gameObject; }
        } 
        #endregion
    }
}
