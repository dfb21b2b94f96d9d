using Backend.Requests;
using Fashionista.Events;
using Fashionista.Game.Agency;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Onboarding;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.States
{
    /// <summary>
    /// The model agency: the player rates the looks other players styled for her models, and collects the stars her own looks were given.
    /// </summary>
    public class ModelAgencyState : LocationState
    {
        public class Params : StateParams
        {
            public bool StartWithCollect;

            public Params(bool startWithCollect)
            {
                StartWithCollect = startWithCollect;
            }
        }

        private GUIModelAgencyWidget agencyWidget;
        private BottombarScrollView bottombar;

        public override void OnEnter(StateParams stateParams)
        {
            var parameters = stateParams as Params;

            agencyWidget = WidgetManager.CreateWidget("ModelAgency", 2) as GUIModelAgencyWidget;
            agencyWidget.CollectInterface.CollectButton.onClick.AddListener(CollectStars);
            SetupRatedScrollView(agencyWidget.CollectInterface);

            bottombar = BottombarScrollView.GetBottombar(gameObject, 2);
            bottombar.Initialize(false);
            bottombar.BackButton.onClick.AddListener(GoToCity);
            bottombar.AddBackButtonSoundCallback();
            bottombar.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Buttons.gui_b_rateIt, SwitchToVoting, 0);
            bottombar.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_earnedStars, SwitchToCollect, 1);

            if (parameters != null && parameters.StartWithCollect)
            {
                SwitchToCollect();
            }
            else
            {
                SwitchToVoting();
            }

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, StateName));
        }

        public override void OnExit()
        {
            BottombarScrollView.ReturnBottombar(gameObject);
            WidgetManager.DestroyAllWidgets();

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
        }

        #region Voting

        private void SwitchToVoting()
        {
            bottombar.SetFocusLine(0, true);
            agencyWidget.SetupVoting(SubmitRatings, GoToProfileState);
            AgencyManager.Instance.GetUnratedEntries(OnGetUnratedEntriesComplete);
        }

        private void OnGetUnratedEntriesComplete(AgencyVoteEntry[] entries, RequestCallbackResult result)
        {
            if (agencyWidget == null)
            {
                return;
            }

            if (result != RequestCallbackResult.Ok)
            {
                RequestErrorPopups.CreateErrorPopup(result, GoToCity);
                return;
            }

            agencyWidget.SetVoteBatch(entries);
            agencyWidget.SetupProgressBar(AgencyManager.Instance.GetProgress(), AgencyManager.Instance.EntriesCount, RewardType.Small);
        }

        private void SubmitRatings()
        {
            AgencyManager.Instance.SubmitCurrentEntries(OnSubmitRatingsComplete);
        }

        private void OnSubmitRatingsComplete(int fans, RequestCallbackResult result)
        {
            if (agencyWidget == null)
            {
                return;
            }

            if (result != RequestCallbackResult.Ok)
            {
                RequestErrorPopups.CreateErrorPopup(result, GoToCity);
                return;
            }

            UserManager.LocalPlayer.AddAdditionalFans(fans);
            agencyWidget.OnVoteRewardReceived(fans, () => AgencyManager.Instance.GetUnratedEntries(OnGetUnratedEntriesComplete));
        }

        #endregion

        #region Collect

        private void SetupRatedScrollView(ModelAgencyCollectInterface collectInterface)
        {
            ScrollRect scrollRect = collectInterface.ScrollView.ScrollRect;
            RectTransform scrollRectTransform = scrollRect.transform as RectTransform;
            ScrollViewSettings settings = new ScrollViewSettings(collectInterface.ScrollViewContent, scrollRectTransform, new Vector2(scrollRectTransform.rect.width, collectInterface.ScrollViewItemsLayout.preferredHeight), Vector2.zero, 0);

            collectInterface.ScrollView.SetupScrollViewHandling(scrollRect, settings);
            collectInterface.ScrollView.SetupCallback(GoToProfileState);
        }

        private void SwitchToCollect()
        {
            bottombar.SetFocusLine(1, true);
            agencyWidget.SetupCollect();
            AgencyManager.Instance.GetRatedEntries(OnGetRatedEntriesComplete);
        }

        private void OnGetRatedEntriesComplete(AgencyRatedEntry[] entries, RequestCallbackResult result)
        {
            if (agencyWidget == null)
            {
                return;
            }

            if (result != RequestCallbackResult.Ok)
            {
                RequestErrorPopups.CreateErrorPopup(result, GoToCity);
                return;
            }

            agencyWidget.SetRatedEntries(entries);
        }

        private void CollectStars()
        {
            if (agencyWidget.AnimatingCollect)
            {
                return;
            }

            AgencyManager.Instance.CollectRatedRequests(OnCollectComplete);
        }

        private void OnCollectComplete(int stars, RequestCallbackResult result)
        {
            if (agencyWidget == null)
            {
                return;
            }

            if (result != RequestCallbackResult.Ok)
            {
                RequestErrorPopups.CreateErrorPopup(result, null);
                return;
            }

            agencyWidget.CollectStars(() =>
            {
                UserManager.LocalPlayer.AddStars(stars);
                agencyWidget.SetRatedEntries(new AgencyRatedEntry[0]);
            });
        }

        #endregion

        private void GoToProfileState(User user)
        {
            IngameState ingameState = ParentStateAs<IngameState>();
            ingameState.StartHUDState(HUDMenuStates.Profile, new HUDProfileState.Params(user, false), true);
        }

        private void GoToCity()
        {
            CreateAndChangeState("WorldState", null);
        }
    }
}
