/*
 * Showcase event screen. SetupInfoBox fills the banner, the localized event name, and a line
 * giving level and difficulty, with the difficulty key taken from the showcase for the local
 * player's fame level. GotoWidgetState chooses the visible panel: it hides both the collection and
 * model holders, then shows the one that belongs to the new state. The confirmation and outfit
 * states show neither holder. Awake opens the widget in model selection.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using Foundation.Events;
using Fashionista.Events;
using Fashionista.Assets;
using I2.Loc;

namespace Fashionista.GUI.Widgets
{
    public class GUIShowcaseWidget : Foundation.GUI.GUIWidgetBase
    {
        public GridLayoutGroup gridLayout;
        public GameObject CollectionHolder;
        public Transform CollectionList;
        public GameObject ModelHolder;
        public Transform ModelList;
        public Text EventNameText;
        public Text InfoBoxText;
        public Webp.WebpSpriteRenderer Banner;
        public ModelScrollView ModelScrollView;
        public ScrollRect ScrollRect;
        public GameObject LoadingSpinner;

        /// <summary>
        /// Last state passed to GotoWidgetState.
        /// </summary>
        ShowcaseWidgetStates widgetState;

        void Awake()
        {
            GotoWidgetState(ShowcaseWidgetStates.ModelSelection);
        }

        public void SetupInfoBox(ShowcaseEvent showcase)
        {
            Banner.ExternalSetImage(showcase.UIBanner);
            EventNameText.text = ScriptLocalization.Get("Events/" + showcase.UIName, false);
            // Builds "<level label> <EventLevel>: <difficulty>", where the difficulty text is
            // looked up under GUIGenericText/ using the name the showcase returns.
            InfoBoxText.text = string.Format("{0} {1}: {2}", ScriptLocalization.GUIGenericText.gui_t_lv, 
                showcase.EventLevel, ScriptLocalization.Get("GUIGenericText/" + showcase.Difficulty(UserManager.LocalPlayer.Stats.FameLevel),false));
        }

        public void GotoWidgetState(ShowcaseWidgetStates newState)
        {
            widgetState = newState;
            // Both holders are hidden before the switch, so at most one is active afterwards.
            ActiveGameObjectManager.Instance.SetActive(CollectionHolder, false);
            ActiveGameObjectManager.Instance.SetActive(ModelHolder, false);
            
            switch (widgetState)
            {
                case ShowcaseWidgetStates.CollectionSelection:
                    ActiveGameObjectManager.Instance.SetActive(CollectionHolder, true);
                    break;
                case ShowcaseWidgetStates.ModelSelection:
                    ActiveGameObjectManager.Instance.SetActive(ModelHolder, true);
                    break;
                case ShowcaseWidgetStates.ModelsConfirmation: break;
                case ShowcaseWidgetStates.OutfitAssignment: break;
                default: break;
            }
        }
    }
}
