/*
 * Shows the runway entry button in one of three looks: not entered, event running with a
 * countdown, or event done with a reward to collect. Both Setup overloads first call Shutdown,
 * which removes listeners, despawns the model portrait and hides every state object. Setup with an
 * event builds a portrait from the model's active look and wires either the caller's callback or
 * reward collection. Update then ticks the timer each frame and switches to collection once the
 * event finishes.
 */
using System;
using Fashionista.Assets;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.Helpers;
using Fashionista.Users;
using Foundation.GUI;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI
{
    public class EnterRunwayButton : MonoBehaviour
    {
        public Text Timer;
        public Text Cost;
        public GameObject Active;
        public GameObject Inactive;
        public GameObject Done;
        public RectTransform LookSlotHolder;
        public Button Button;

        /// <summary>
        /// Portrait spawned for the event model and despawned in Shutdown.
        /// </summary>
        UIAsset dollAsset;

        public ShowcaseEvent ShowcaseEvent { get; private set; }

        private void Update()
        {
            if (ShowcaseEvent == null)
                return;

            switch (ShowcaseEvent.EventState)
            {
                case ShowcaseEventState.Active:
                {
                    // Counts down from the event's CompletionTime against UTC now, refreshed every
                    // frame while the event is active.
                    string span = GUIManager.Instance.LongFormatTime(ShowcaseEvent.CompletionTime - DateTime.UtcNow, true);
                    Timer.text = span;
                    break;
                }
                case ShowcaseEventState.Done:
                {
                    // The Done object doubles as a flag, so the click action is swapped to reward
                    // collection only on the first frame in the Done state.
                    if (!Done.activeSelf)
                    {
                        ActiveGameObjectManager.Instance.SetActive(Active, true);
                        ActiveGameObjectManager.Instance.SetActive(Done, true);

                        Button.onClick.RemoveAllListeners();

                        Button.onClick.AddListener(() =>
                        {
                            ShowcaseManager.Instance.CollectRewardOnEvent(ShowcaseEvent.EventId, false, false);
                        });
                    }

                    break;
                }
                default:
                    {
                        return;
                    }
            }
        }

        public void Setup(ShowcaseEvent showcaseEvent, UnityAction callback)
        {
            Shutdown();

            ShowcaseEvent = showcaseEvent;

            // The portrait name includes the ShowcaseId, for example "RunwayButton7".
            dollAsset = GUIHelper.CreateUIPortrait("RunwayButton" + showcaseEvent.ShowcaseId, showcaseEvent.Model.ActiveLookSlot, LookSlotHolder, null);

            ActiveGameObjectManager.Instance.SetActive(Active, true);
            ActiveGameObjectManager.Instance.SetActive(Done, showcaseEvent.EventState == ShowcaseEventState.Done);

            if (showcaseEvent.EventState == ShowcaseEventState.Done)
            {
                Button.onClick.AddListener(() =>
                {
                    ShowcaseManager.Instance.CollectRewardOnEvent(showcaseEvent.EventId, false, false);
                });
            }
            else
                Button.onClick.AddListener(callback);
        }

        public void Setup(UnityAction callback)
        {
            Shutdown();

            // Enter ticket cost if player has ticket
            Player player = UserManager.LocalPlayer;
            // A star price is shown when the player has a ticket or enough stars. For example,
            // with a ticket cost of 10, a player with 12 stars and no tickets sees "10" with a
            // star icon. Otherwise the gem price is shown.
            if(player.RunwayTickets > 0 || player.Stars >=  DynamicGameSettings.PlayerSettings.RunwayTicketStarCost)
            {
                Cost.text = DynamicGameSettings.PlayerSettings.RunwayTicketStarCost + "<quad class=\"star\">";
            }
            else
            {
                Cost.text = DynamicGameSettings.EventSettings.RunwayEventGemCost + "<quad class=\"gems\">";
            }
            Button.onClick.AddListener(callback);

            ActiveGameObjectManager.Instance.SetActive(Inactive, true);
        }

        /// <summary>
        /// Returns the button to a blank state: no event, no listeners, no portrait and every state
        /// hidden.
        /// </summary>
        public void Shutdown()
        {
            ShowcaseEvent = null;

            Button.onClick.RemoveAllListeners();

            if (dollAsset)
            {
                AssetManager.Instance.DespawnAsset(dollAsset);
                dollAsset = null;
            }

            ActiveGameObjectManager.Instance.SetActive(Active, false);
            ActiveGameObjectManager.Instance.SetActive(Inactive, false);
            ActiveGameObjectManager.Instance.SetActive(Done, false);
        }
    }
}
