/*
 * Builds the confirmation popup shown before a runway event and wires its Yes button from the
 * local player's runway tickets and stars. Create hides the given scene objects while the popup
 * exists, composes the cost line and stores the start callback. With a ticket, Yes starts the
 * event at once; with enough stars but no ticket, it first asks the star slider to convert stars,
 * and OnStarsConverted removes the popup and starts the event only if a ticket then exists.
 * Shutdown shows the hidden objects again.
 */
using System.Linq;

namespace Fashionista.GUI.Popups
{
    using UnityEngine;
    using UnityEngine.UI;
    using Users;
    using Fashionista.Helpers;

    public class StartRunwayPopup :     BasicPopup
    {
        public Image TicketImage;

        /// <summary>
        /// Set by Setup; HideObjects walks it, so Setup must have run before Shutdown.
        /// </summary>
        private GameObject[] objectsToDisable;

        /// <summary>
        /// Kept so OnStarsConverted can start the event after a successful conversion.
        /// </summary>
        private System.Action startRunwayCallback;


        public static StartRunwayPopup Create(System.Collections.Generic.IEnumerable<GameObject> objectsToDisable, System.Action buttonCallback)
        {
            var startPopup = PopupManager.Instance.CreatePopup(PopupType.StartRunwayEvent, false, false) as StartRunwayPopup;

            // Objects handling
            {
                startPopup.Setup(objectsToDisable.ToArray());
            }

            var player = UserManager.LocalPlayer;
            int amount = player.RunwayTickets;

            // Main Text
            {
                string text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_submitToRunway + "\n<size=90>";

                // Star price shows when the player holds a ticket or can afford one; with a cost
                // of 10 and no ticket, 12 stars shows the star price and 7 stars shows the gem
                // price.
                if (amount > 0 || player.Stars >= DynamicGameSettings.PlayerSettings.RunwayTicketStarCost)
                    text += DynamicGameSettings.PlayerSettings.RunwayTicketStarCost + "<quad class=\"star\"></size>";
                else
                    text += DynamicGameSettings.EventSettings.RunwayEventGemCost + "<quad class=\"gems\"></size>";
              
                startPopup.MainText.text = text;
                startPopup.startRunwayCallback = buttonCallback;
            }

            // Text
            {
                startPopup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_yes;
                startPopup.Button2Text.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_no;
            }

            // Buttons
            {
                // Same condition as the text above, so the button action matches the cost shown.
                if (amount > 0 || player.Stars >= DynamicGameSettings.PlayerSettings.RunwayTicketStarCost)
                {
                    if (amount > 0)
                        startPopup.Button1.onClick.AddListener(() => buttonCallback());
                    else
                        startPopup.Button1.onClick.AddListener(() => startPopup.OnRequestStarConversion());
                }
                else
                {
                    // Neither tickets nor stars suffice here; the start callback is attached
                    // directly while the text shows the gem cost.
                    startPopup.Button1.onClick.AddListener(() => buttonCallback());
                }
            }

            return startPopup;
        }

        private void OnRequestStarConversion()
        {
            GUIStarSlider.RequestStarConversion(OnStarsConverted);
        }

        private void OnStarsConverted(bool success, Packages.PackageTemplate[] packages)
        {
            // The ticket count is re-read after conversion, so success alone does not start the
            // event.
            if (success && UserManager.LocalPlayer.RunwayTickets > 0)
            {
                // When the player got the ticket
                // Close this popup and start the event
                PopupManager.Instance.RemovePopup(this);
                startRunwayCallback();
            }
            else
            {
                Debug.LogErrorFormat("[StartRunwayPopup]: Stars could not be converted to a ticket!");
            }
        }

        public void Setup(GameObject[] objectsToDisable)
        {
            this.objectsToDisable = objectsToDisable;
            HideObjects(true);
        }

        public override void OnAnimationDone()
        {
            base.OnAnimationDone();
        }

        public override void Shutdown()
        {
            base.Shutdown();

            // Enable Objects
            HideObjects(false);
        }


        private void HideObjects(bool hide)
        {
            // The flag is inverted: hide set to true deactivates each object and false reactivates
            // it.
            for (int i = 0; i < objectsToDisable.Length; i++)
                Game.ActiveGameObjectManager.Instance.SetActive(objectsToDisable[i], !hide);
        }
    }
}
