/*
 * Drives one showcase slot's on-screen look. Exactly one of the Inactive, Active or Done child
 * objects is shown for the current state, the button's click listener is replaced with the
 * caller's callback, and the reward-box artwork and countdown text are filled in. SetStatus always
 * runs ResetStatus first, so the previous state's object, listeners, animator flag and onboarding
 * arrow are undone before the new state is applied. ShowcaseId and CompletionTime are written from
 * outside; GUIShowcases reads ShowcaseId back to decide whether the slot needs rebuilding.
 */
using System;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.UI;
using Webp;

namespace Fashionista.GUI
{
    public class GUIShowcaseButton : MonoBehaviour
    {
        public GameObject Inactive;
        public GameObject Active;
        public GameObject Done;

        public WebpSpriteRenderer ActiveRenderer;
        public WebpSpriteRenderer DoneRenderer;
        public WebpAsset[] RewardBoxes;
        public Text Timer;
        public Text DoneText;
        public Button Button;
        public GameObject OnboardingArrow;

        public ShowcaseEventState Status { get; private set; }

        public int ShowcaseId { get; set; }

        public DateTime CompletionTime { get; set; }

        /// <summary>
        /// Returns early when the state is unchanged unless forceUpdate is set, which lets a slot
        /// that moves to a different showcase in the same state still get the new callback. The
        /// callback is attached only for Active and Done; the four preparation states just show
        /// Inactive and ignore it.
        /// </summary>
        public void SetStatus(ShowcaseEventState status, UnityEngine.Events.UnityAction callback, bool forceUpdate = false)
        {
            if (Status == status && !forceUpdate)
            {
                return;
            }

            // Must run before Status is overwritten, because ResetStatus switches on the old state
            // to decide which object to hide.
            ResetStatus();

            Status = status;

            switch (Status)
            {
                case ShowcaseEventState.None:
                case ShowcaseEventState.Created:
                case ShowcaseEventState.Spawned:
                case ShowcaseEventState.InPreparation:
                    ActiveGameObjectManager.Instance.SetActive(Inactive.gameObject, true);
                    break;

                case ShowcaseEventState.Active:
                    Button.onClick.RemoveAllListeners();
                    Button.onClick.AddListener(callback);
                    ActiveGameObjectManager.Instance.SetActive(Active.gameObject, true);
                    break;

                case ShowcaseEventState.Done:
                    Button.onClick.RemoveAllListeners();
                    Button.onClick.AddListener(callback);
                    ActiveGameObjectManager.Instance.SetActive(Done.gameObject, true);
                    // The "New" animator bool is raised only in Done and is lowered again by
                    // ResetStatus when leaving Done.
                    Button.gameObject.GetComponent<Animator>().SetBool(Animator.StringToHash("New"), true);
                    break;
            }
        }

        /// <summary>
        /// The enum value is used directly as the RewardBoxes index, and entry 0 is the fallback.
        /// For example, with three assets a type value of 5 (past the end) or 0 or below shows
        /// RewardBoxes[0], while a value of 2 shows RewardBoxes[2]. Both the Active and Done
        /// renderers get the same image.
        /// </summary>
        public void SetRewardBox(ShowcaseBoxType type)
        {
            int index = (int) type;
            WebpAsset asset = null;

            if (index <= 0 || index >= RewardBoxes.Length)
            {
                asset = RewardBoxes[0];
            }
            else
            {
                asset = RewardBoxes[index];
            }

            DoneRenderer.ExternalSetImage(asset);
            ActiveRenderer.ExternalSetImage(asset);
        }

        /// <summary>
        /// Turns off only what the current state turned on. Leaving Done also hides the onboarding
        /// arrow. Status always ends as None, so a following SetStatus with None is treated as
        /// unchanged.
        /// </summary>
        public void ResetStatus()
        {
            switch (Status)
            {
                case ShowcaseEventState.None:
                case ShowcaseEventState.Created:
                case ShowcaseEventState.Spawned:
                case ShowcaseEventState.InPreparation:
                    ActiveGameObjectManager.Instance.SetActive(Inactive.gameObject, false);
                    break;

                case ShowcaseEventState.Active:
                    Button.onClick.RemoveAllListeners();
                    ActiveGameObjectManager.Instance.SetActive(Active.gameObject, false);
                    break;

                case ShowcaseEventState.Done:
                    Button.onClick.RemoveAllListeners();
                    Button.gameObject.GetComponent<Animator>().SetBool(Animator.StringToHash("New"), false);
                    ActiveGameObjectManager.Instance.SetActive(Done.gameObject, false);
                    ActiveGameObjectManager.Instance.SetActive(OnboardingArrow, false);
                    break;
            }

            Status = ShowcaseEventState.None;
        }

        /// <summary>
        /// CompletionTime is compared with DateTime.UtcNow, so it is expected in UTC. The test uses
        /// the Hours component, not the total hours: 45 minutes left gives the short format, but so
        /// does 1 day 0 hours 30 minutes. This method runs only when called; UpdateButtons calls it
        /// for Active slots.
        /// </summary>
        public void UpdateTimer()
        {
            TimeSpan timeSpan = CompletionTime - DateTime.UtcNow;

            string text;
            if (timeSpan.Hours == 0)
            {
                text = GUIManager.Instance.ShortFormatTime(timeSpan, true);
            }
            else
            {
                text = GUIManager.Instance.LongFormatTime(timeSpan, true);
            }

            Timer.text = text;
        }

        public void SetDoneText(string text)
        {
            DoneText.text = text;
        }

        /// <summary>
        /// Once shown, the arrow stays visible until ResetStatus runs while the slot is in Done.
        /// </summary>
        public void ShowOnboardingArrow()
        {
            ActiveGameObjectManager.Instance.SetActive(OnboardingArrow, true);
        }
    }
}
