/*
 * Opens an alert popup with a localized help text for the guidance topic chosen in the inspector.
 * Awake registers the handler on the required Button, and each tap maps the topic to its text and
 * creates a new popup.
 */
using Fashionista.GUI.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI
{
    [RequireComponent(typeof(Button))]
    public class GuidanceButton : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector; picks which help text a tap shows.
        /// </summary>
        [SerializeField]
        private GuidanceType TypeOfGuidance;

        private Button Button;



        private void Awake()
        {
            // RequireComponent makes Unity add a Button to the object, so this normally finds one.
            Button = GetComponent<Button>();
            if(Button)
            {
                // Registered once in Awake, so each tap runs the handler a single time.
                Button.onClick.AddListener(CreateInfoPopup);
            }
        }

        private void CreateInfoPopup()
        {
            string text = string.Empty;
            switch (TypeOfGuidance)
            {
                case GuidanceType.HudStar:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_level;
                    break;

                case GuidanceType.HudRank:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_rank;
                    break;

                case GuidanceType.OverlayFans:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_fans;
                    break;

                case GuidanceType.OverlayLikes:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_likes;
                    break;

                case GuidanceType.OverlayName:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_username;
                    break;

                case GuidanceType.OverlayEmptyReward:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_emptyevent;
                    break;

                case GuidanceType.OverlayStarSlider:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_stars;
                    break;

                case GuidanceType.EventDressup:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_dresscode;
                    break;

                case GuidanceType.EventMatch:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_successrate;
                    break;

                case GuidanceType.NavigationStar:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_worldstars;
                    break;

                case GuidanceType.CovergirlCrown:
                    text = I2.Loc.ScriptLocalization.GuidanceButtons.guidance_crowns;
                    break;

                // A topic without a case shows nothing.
                default:
                    return;
            }
            // An empty localized text also shows no popup.
            if(string.IsNullOrEmpty(text))
            {
                return;
            }

            // Creates a new alert on every tap; nothing here stops a second one from opening.
            BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
            popup.MainText.text = text;
        }
    }
}
