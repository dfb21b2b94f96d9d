/*
 * Maps a list of showcase events onto a fixed row of GUIShowcaseButton slots and keeps their
 * countdowns current. SetupButtons walks the events in order and fills slots from the first one.
 * It skips events that are not Normal, leaves a slot untouched when it already shows the same
 * showcase in the same state, and otherwise configures the slot and wires its click to
 * ShowShowcaseCallback. UpdateButtons only refreshes timers. While enabled, the fragment listens
 * for "TriggerOnboarding" and puts an arrow on the first Done slot. The play button pulsates while
 * fewer than three slots get filled.
 */
using System;
using System.Collections.ObjectModel;
using Fashionista.Events;
using Fashionista.Game.Showcase;
using Foundation.Events;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using EventType = Fashionista.Game.Showcase.ShowcaseEventType;

namespace Fashionista.GUI
{
    public class GUIShowcases : MonoBehaviour
    {
        public GUIShowcaseButton[] ShowcaseButtons;
        public Button PlayButton;
        /// <summary>
        /// The onboarding node whose trigger shows the arrow on a Done showcase.
        /// </summary>
        private const string OnboardingId = "node16";

        private Animator playAnimator;
        /// <summary>
        /// Remembers which animation was last triggered, so Pulsate or Idle is sent only when the
        /// wanted state changes.
        /// </summary>
        private bool animatingButton;

        /// <summary>
        /// Receives the clicked showcase. It must be assigned before an Active or Done slot is
        /// clicked, because the click handler calls it directly.
        /// </summary>
        public Action<ShowcaseEvent> ShowShowcaseCallback;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable means a disabled fragment does not react
        /// to onboarding triggers.
        /// </summary>
        private void OnEnable()
        {
            EventManager.Instance.Subscribe("TriggerOnboarding", OnOnboardingEvent);
        }

        private void OnDisable()
        {
            EventManager.Instance.Unsubscribe("TriggerOnboarding", OnOnboardingEvent);
        }

        private void OnOnboardingEvent(EventBase eventInstance)
        {
            TriggerOnboarding e = eventInstance as TriggerOnboarding;

            // Only the trigger for this fragment's node is handled; every other node id is
            // ignored.
            if (e.NodeId != OnboardingId)
            {
                return;
            }

            ShowOnboardingArrow();
        }

        /// <summary>
        /// Shows the arrow on the done showcase.
        /// </summary>
        private void ShowOnboardingArrow()
        {
            // Only the first Done slot in array order gets the arrow, because of the break.
            for (int i = 0; i < ShowcaseButtons.Length; ++i)
            {
                GUIShowcaseButton button = ShowcaseButtons[i];
                if (button.Status == ShowcaseEventState.Done)
                {
                    button.ShowOnboardingArrow();
                    break;
                }
            }
        }

        /// <summary>
        /// Checks the onboarding event.
        /// </summary>
        private void CheckOnboardingEvent()
        {
            // Covers the case where the node is already showing when the buttons are rebuilt,
            // since OnOnboardingEvent only hears triggers sent while the fragment is enabled.
            if (!Onboarding.OnboardingManager.Instance.IsNodeShowing(OnboardingId))
            {
                return;
            }

            ShowOnboardingArrow();
        }

        public void SetupButtons(ReadOnlyCollection<ShowcaseEvent> showcases)
        {
            if (ShowcaseButtons == null || ShowcaseButtons.Length == 0)
            {
                return;
            }

            // This is the index of the next slot to fill, and after the loop it is the number of
            // slots filled.
            int activeButton = 0;

            for (int i = 0; i < showcases.Count; ++i)
            {
                ShowcaseEvent showcase = showcases[i];
                // Once every slot is filled, the remaining events are skipped as well.
                if (showcase.Type != EventType.Normal || activeButton >= ShowcaseButtons.Length)
                {
                    // Skip, we are not handling these Types of showcases
                    continue;
                }
                GUIShowcaseButton showcaseButton = ShowcaseButtons[activeButton];
                // An unchanged slot is counted and left alone; its countdown is refreshed only by
                // UpdateButtons.
                if (
                    showcaseButton.ShowcaseId == showcase.ShowcaseId &&
                    showcase.EventState == showcaseButton.Status
                )
                {
                    ++activeButton;
                    continue;
                }


                switch (showcase.EventState)
                {
                    case ShowcaseEventState.Active:
                        // CompletionTime is set before UpdateTimer so that the countdown uses the
                        // new showcase's deadline.
                        showcaseButton.CompletionTime = showcase.CompletionTime;
                        showcaseButton.UpdateTimer();
                        showcaseButton.SetRewardBox(showcase.GetRewardType());
                        break;
                    case ShowcaseEventState.Done:
                        showcaseButton.SetDoneText(ScriptLocalization.GUI___Buttons.gui_b_collectrevenue);
                        showcaseButton.SetRewardBox(showcase.GetRewardType());
                        break;
                    case ShowcaseEventState.None:
                    case ShowcaseEventState.Created:
                    case ShowcaseEventState.Spawned:
                    case ShowcaseEventState.InPreparation:
                    // Not-yet-started events clear the slot to None. The continue then skips both
                    // the ShowcaseId assignment and the activeButton increment, so the next event
                    // reuses the same slot. For example, the events [Active, Created, Done] give
                    // slot 0 Active, then slot 1 is cleared and refilled with Done, and
                    // activeButton ends at 2.
                    default:
                        showcaseButton.SetStatus(ShowcaseEventState.None, null);
                        continue;
                }

                // forceUpdate is true when the slot switches to another showcase, so the listener
                // is rebound even if the state matches. The lambda captures the loop-local
                // showcase, so each slot's click passes its own event.
                showcaseButton.SetStatus(
                    showcase.EventState,
                    () =>
                    {
                        ShowShowcaseCallback(showcase);
                    },
                    showcaseButton.ShowcaseId != showcase.ShowcaseId);
                showcaseButton.ShowcaseId = showcase.ShowcaseId;

                ++activeButton;
            }

            // The threshold is the literal 3, not ShowcaseButtons.Length. For example, with two
            // slots filled, 2 < 3 asks the play button to pulsate, and with three filled it
            // returns to idle.
            AnimatePlayButton(activeButton < 3);

            CheckOnboardingEvent();
        }

        public void UpdateButtons(ReadOnlyCollection<ShowcaseEvent> showcases)
        {
            if (ShowcaseButtons == null || ShowcaseButtons.Length == 0)
            {
                return;
            }

            for (int i = 0; i < ShowcaseButtons.Length; ++i)
            {
                GUIShowcaseButton showcaseButton = ShowcaseButtons[i];
                // A ShowcaseId of 0 marks a slot that has never been given a showcase, so it is
                // skipped.
                if (showcaseButton.ShowcaseId == 0)
                {
                    continue;
                }

                switch (showcaseButton.Status)
                {
                    case ShowcaseEventState.Active:
                        showcaseButton.UpdateTimer();
                        break;
                    case ShowcaseEventState.Done:
                    case ShowcaseEventState.None:
                    case ShowcaseEventState.Created:
                    case ShowcaseEventState.Spawned:
                    case ShowcaseEventState.InPreparation:
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// A request to pulsate while PlayButton is not interactable becomes a request to idle if
        /// the button is already pulsating; otherwise it is dropped. After that, the animator is
        /// triggered only when the wanted state differs from animatingButton. The Animator is
        /// looked up once, on first use.
        /// </summary>
        private void AnimatePlayButton(bool animate)
        {
            if (animate && !PlayButton.interactable)
            {
                if (animatingButton)
                {
                    animate = false;
                }
                else
                {
                    return;
                }
            }

            if (animatingButton == animate)
            {
                return;
            }

            animatingButton = animate;

            if (!playAnimator)
            {
                playAnimator = PlayButton.GetComponent<Animator>();
            }

            if (animate)
            {
                playAnimator.SetTrigger(Animator.StringToHash("Pulsate"));
            }
            else
            {
                playAnimator.SetTrigger(Animator.StringToHash("Idle"));
            }
        }
    }
}
