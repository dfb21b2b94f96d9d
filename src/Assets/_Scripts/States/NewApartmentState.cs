namespace Fashionista.States
{
    using Foundation.Events;
    using Fashionista.GUI.Widgets;
    using Foundation.States;
    using I2.Loc;
    using Fashionista.Users;
    using Fashionista.Events;
    using Fashionista.GUI.Popups;
    using Fashionista.Syncing;
    using Fashionista.Game;
    using Fashionista.Metrics;
    using Fashionista.Onboarding;
    using Foundation.GUI;

    /// <summary>
    /// The apartment for sale: shows the next apartment tier of the current city and lets the player buy it with gems.
    /// </summary>
    public class NewApartmentState : LocationState
    {
        public enum PreviousState
        {
            World,
            Apartment
        }

        public class Params : StateParams
        {
            public PreviousState Previous;

            public Params(PreviousState previous)
            {
                Previous = previous;
            }
        }

        private GUINewApartmentWidget newApartmentWidget;
        private BottombarScrollView bottombar;
        private PreviousState previousState;
        private ApartmentInfo apartmentToBuy;

        public override void OnEnter(StateParams stateParams)
        {
            var parameters = stateParams as Params;
            previousState = parameters != null ? parameters.Previous : PreviousState.World;

            newApartmentWidget = WidgetManager.CreateWidget("NewApartment", 2) as GUINewApartmentWidget;

            bottombar = BottombarScrollView.GetBottombar(gameObject, 2);
            bottombar.Initialize(false);
            bottombar.BackButton.onClick.AddListener(GoBack);
            bottombar.AddBackButtonSoundCallback();
            bottombar.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Map_Locations.gui_l_forsale);

            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Home));

            SetupApartment();

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));
        }

        public override void OnExit()
        {
            BottombarScrollView.ReturnBottombar(gameObject);
            WidgetManager.DestroyAllWidgets();

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
        }

        private void SetupApartment()
        {
            Player player = UserManager.LocalPlayer;
            int nextTier = player.CurrentApartmentTier + 1;

            apartmentToBuy = CityManager.Instance.ValidApartment(player.CurrentCityID, nextTier) ? CityManager.Instance.Apartment(player.CurrentCityID, nextTier) : null;

            newApartmentWidget.BuyButton.onClick.RemoveAllListeners();
            if (apartmentToBuy == null)
            {
                // The player lives in the best apartment of this city already.
                ActiveGameObjectManager.Instance.SetActive(newApartmentWidget.BuyButton.gameObject, false);
                return;
            }

            newApartmentWidget.SetupApartmentInfo(apartmentToBuy);
            EventManager.Instance.Trigger(new UpdateBackground(apartmentToBuy.Background, 0));
            newApartmentWidget.BuyButton.onClick.AddListener(OnBuyClicked);
        }

        private void OnBuyClicked()
        {
            Player player = UserManager.LocalPlayer;

            if (!player.HasGems(apartmentToBuy.PurchaseCost))
            {
                OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_NewApartment);
                return;
            }

            string promptMessage = string.Format(ScriptLocalization.GUI___Popups.gui_p_appartmentConfirm, "\n<size=90>" + apartmentToBuy.PurchaseCost + "<quad class=\"gems\"></size>");
            PromptPopup.Create(promptMessage, BuyApartment, null);
        }

        private void BuyApartment()
        {
            Player player = UserManager.LocalPlayer;
            player.SetApartmentTier(apartmentToBuy.Tier);
            player.RemoveGems(apartmentToBuy.PurchaseCost);

            int toSync;
            SyncManager.SyncChanges(out toSync);

            GoBack();
        }

        private void GoBack()
        {
            if (previousState == PreviousState.Apartment)
            {
                CreateAndChangeState("ApartmentState", null);
            }
            else
            {
                CreateAndChangeState("WorldState", null);
            }
        }
    }
}
