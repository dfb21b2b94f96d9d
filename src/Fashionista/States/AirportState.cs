/*
 * Runs the airport screen as a location state. On entry it sets the background and builds the
 * airport widget. It also sets up a bottom bar whose back button returns to WorldState, and fills
 * the widget with one destination button per city other than the current one. Choosing an unlocked
 * destination moves the local player to that city, switches to WorldState and announces the city
 * change. While active it listens for player data changes to recolour cash text, and OnExit undoes
 * the subscription, bottom bar and widgets set up by OnEnter.
 */
using UnityEngine;
using Fashionista.Game;
using Foundation.States;
using Fashionista.GUI.Widgets;
using Fashionista.Users;
using Foundation.Events;
using Fashionista.Events;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Foundation.GUI;
using I2.Loc;
using UnityEngine.UI;

namespace Fashionista.States
{
    public class AirportState : LocationState
    {
        /// <summary>
        /// Sent with the UpdateBackground event on entry to set the screen background.
        /// </summary>
        public WebpAsset BackgroundAsset;

        /// <summary>
        /// Created in OnEnter and read by SetupDestinations and the player-data handler, so it is
        /// only usable between OnEnter and OnExit.
        /// </summary>
        GUIAirportWidget airportWidget;

        bool shouldDoTransit;
        BottombarScrollView bottombar;

        public AirportState()
        {
        }

        public override void OnEnter(StateParams stateParams)
        {
            EventManager.Instance.Trigger(new UpdateBackground(BackgroundAsset, 0));
            airportWidget = WidgetManager.CreateWidget("Airport", 2) as GUIAirportWidget;

            bottombar = BottombarScrollView.GetBottombar(gameObject, 2);
            bottombar.Initialize(false);

            bottombar.BackButton.onClick.AddListener(GoToCity);
            bottombar.AddBackButtonSoundCallback();

            bottombar.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Map_Locations.gui_l_airport);

            // Paired with the removal in OnExit; without it the handler would still run after the
            // state is left.
            UserManager.LocalPlayer.OnPlayerDataChanged += UpdateDestinationsAvailable;

            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Airport));

            SetupDestinations();
        }

        public override void OnExit()
        {
            BottombarScrollView.ReturnBottombar(gameObject);
            UserManager.LocalPlayer.OnPlayerDataChanged -= UpdateDestinationsAvailable;

            WidgetManager.DestroyAllWidgets();
        }

        void GotoDestination(CityInfo cityInfo, int cityID, int cashCost)
        {
            Player p = UserManager.LocalPlayer;
            // Read before SetCityId so it holds the city being left, which PlayerCityChange
            // reports alongside the new city's name.
            string lastCity = CityManager.Instance.CityName(p.CurrentCityID);
            shouldDoTransit = true;
            p.LocalLocation.SetCityId(cityID);
            GoToCity();
            p.RemoveCash(cashCost);

            EventManager.Instance.Trigger(new PlayerCityChange(cityInfo.Name, lastCity));
        }

        void SetupDestinations()
        {
            Player localPlayer = UserManager.LocalPlayer;
            CityInfo[] cities = CityManager.Instance.Cities();
            int currentCityId = localPlayer.LocalLocation.GetLocalCityId(localPlayer.CurrentCityID);
            for (int a = 0; a < cities.Length; a++)
            {
                CityInfo cityInfo = cities[a];
                int cityID = cityInfo.Id;
                // The player's current city gets no destination button.
                if (cityID == currentCityId)
                {
                    continue;
                }
                int cashCost = 0;
                // A city is locked when the player has not unlocked it or it is marked ComingSoon.
                bool locked = currentCityId == cityID || !localPlayer.IsCityUnlocked(cityID) || cityInfo.ComingSoon;
                AirportDestinationButton airportDestinationButton = airportWidget.CreateDestinationButton(cityInfo.Name, 0, locked, cashCost);
                ActiveGameObjectManager.Instance.SetActive(airportDestinationButton.Lock, locked);
                if (locked)
                {
                    airportDestinationButton.MainButton.States.SetState(ButtonState.Disabled);
                }
                else if (!localPlayer.HasCash(cashCost))
                {
                    airportDestinationButton.CashText.color = airportDestinationButton.InsufficentResourceColor;
                }
                // The delegate captures the loop-local cityInfo, cityID, locked and cashCost, so
                // each button acts on its own city. Cash is checked again at click time because
                // the balance can change after the button was built.
                airportDestinationButton.MainButton.onClick.AddListener(delegate
                {
                    if (locked)
                    {
                        PromptPopup.Create("Destination Locked", null, true);
                    }
                    else if (!localPlayer.HasCash(cashCost))
                    {
                        OutOfResourcesPopup.Create(OutOfResourceType.Cash);
                    }
                    else
                    {
                        GotoDestination(cityInfo, cityID, 0);
                    }
                    EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Airport, 0));
                });
            }
        }

        void UpdateDestinationsAvailable(PlayerDataChangedEventArgs e)
        {
            Player localPlayer = UserManager.LocalPlayer;
            for (int i = 0; i < airportWidget.DestinationButtons.Count; i++)
            {
                AirportDestinationButton destinationButton = airportWidget.DestinationButtons[i];
                if (!destinationButton.IsLocked)
                {
                    // Only unlocked buttons are recoloured: the insufficient colour when the
                    // player cannot pay the button's CashCost, the base colour otherwise.
                    destinationButton.CashText.color = ((!localPlayer.HasCash(destinationButton.CashCost)) ? destinationButton.InsufficentResourceColor : destinationButton.BaseResourceColor);
                }
            }
        }

        void GoToCity()
        {
            CreateAndChangeState("WorldState", null);
        }
    }
}
