/*
 * Runs the world map overlay with its Home, Events, Runway, News and Agency buttons. Setup wires
 * each button to its action. UpdatePlayerInformation and UpdateEvents refresh the counts and
 * notifications. In the introduction mode, Animator triggers play the steps in sequence. Shutdown
 * shuts down every button after the base widget.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Foundation.GUI;
using Foundation.Events;
using System.Collections.ObjectModel;
using Fashionista.Events;
using Fashionista.Users;
using System;
using System.Linq;
using Fashionista.Game.Showcase;
using Fashionista.Stores;
using Fashionista.Game;
using Fashionista.Onboarding;
using Backend.Requests;
using Fashionista.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.Metrics;
using Fashionista.Syncing;

namespace Fashionista.GUI.Widgets
{
    public class GUIWorldOverlayWidget 
        : GUIWidgetBase
    {
        public WorldOverlayButton Home;
        public WorldOverlayButton Events;
        public WorldOverlayButton Runway;
        public WorldOverlayButton News;
        public WorldOverlayButton Agency;

        [SerializeField] private Animator animator;

        [SerializeField] 
        private Button introductionCityButton;

        public void Setup(UnityEngine.Events.UnityAction gotoHome, UnityEngine.Events.UnityAction gotoEvents, UnityEngine.Events.UnityAction gotoRunway, UnityEngine.Events.UnityAction openNews, UnityEngine.Events.UnityAction gotoAgency, bool disableNewAnimation = false)
        {
            Home.SetupHomeButton(gotoHome);
            Events.SetupEventsButton(gotoEvents, disableNewAnimation);
            Runway.SetupRunwayButton(gotoRunway);
            News.SetupNewsButton(openNews);
            Agency.SetupAgencyButton(gotoAgency);
        }

        public void SetupWithIntroduction(UnityEngine.Events.UnityAction onDone)
        {
            TriggerIntroductionHome();
            // The callbacks shift by one slot to form a chain. SetupWithIntroduction plays the
            // apartment step, then tapping Home plays Events, tapping Events plays Runway, and
            // tapping Runway plays City. News and Agency get null actions, and the events button's
            // new-animation is disabled.
            Setup(TriggerIntroductionEvents, TriggerIntroductionRunway, TriggerIntroductionCity, null, null, true);

            // The last step ends on introductionCityButton, which plays the done trigger, raises
            // the onboarding event and then calls onDone.
            introductionCityButton.onClick.AddListener(() =>
            {
                TriggerIntroductionDone();
                onDone();
            });
        }

        public void TriggerIntroductionHome()
        {
            animator.SetTrigger("IntroductionApartment");
        }

        public void TriggerIntroductionEvents()
        {
            animator.SetTrigger("IntroductionEvents");
        }

        public void TriggerIntroductionRunway()
        {
            animator.SetTrigger("IntroductionRunway");
        }

        public void TriggerIntroductionCity()
        {
            animator.SetTrigger("IntroductionCity");
        }

        public void TriggerIntroductionDone()
        {
            animator.SetTrigger("IntroductionDone");
            // Raises the onboarding event that onboarding conditions can wait on, keyed by the
            // name IntroductionDone.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "IntroductionDone"));
        }

        public void UpdatePlayerInformation()
        {
            Player player = UserManager.LocalPlayer;
            Events.UpdateResource(player.Stars);
            Runway.UpdateResource(player.Stats.Likes);
        }

        public void UpdateEvents()
        { 
            ReadOnlyCollection<ShowcaseEvent> events = ShowcaseManager.Instance.CurrentShowcaseEvents;

            // Splits the current showcase events by type: Normal and Static go to the Events
            // button, and BeautyRunway and Runway go to the Runway button. Events of any other
            // type reach neither button.
            ShowcaseEvent[] showcaseEvents = events.Where(a => a.Type == ShowcaseEventType.Normal || a.Type == ShowcaseEventType.Static).ToArray();
            ShowcaseEvent[] runwayEvents = events.Where(a => a.Type == ShowcaseEventType.BeautyRunway || a.Type == ShowcaseEventType.Runway).ToArray();

            Events.UpdateNotification(showcaseEvents);
            Runway.UpdateNotification(runwayEvents);
        }

        public void UpdateNewsButtonStatus()
        {
            News.UpdateNewsButtonStatus(true);
        }

        public override void Shutdown()
        {
            base.Shutdown();

            Home.Shutdown();
            Events.Shutdown();
            Runway.Shutdown();
            News.Shutdown();
            Agency.Shutdown();           
        }
    }
}
