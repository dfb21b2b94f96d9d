/*
 * Shows one of three direction markers for a leaderboard entry by toggling the Positive, Neutral
 * and Negative objects through ActiveGameObjectManager.
 */
using Fashionista.Game;
using UnityEngine;

namespace Fashionista.GUI.Helpers
{
    public class ToplistDirection : MonoBehaviour
    {
        public enum ToplistDirectionState
        {
            Negative = -1,
            Neutral = 0,
            Positive = 1,
            NewEntry = 2
        }

        public GameObject Positive;
        public GameObject Neutral;
        public GameObject Negative;
        
        public void SetState(ToplistDirectionState state)
        {
            // All three are hidden first, so at most one is shown; a value outside the enum leaves
            // none visible.
            ActiveGameObjectManager.Instance.SetActive(Positive, false);
            ActiveGameObjectManager.Instance.SetActive(Neutral, false);
            ActiveGameObjectManager.Instance.SetActive(Negative, false);

            switch(state)
            {
                case ToplistDirectionState.Positive:
                    ActiveGameObjectManager.Instance.SetActive(Positive, true);
                    break;
                case ToplistDirectionState.Neutral:
                // A new entry uses the neutral marker.
                case ToplistDirectionState.NewEntry:
                    ActiveGameObjectManager.Instance.SetActive(Neutral, true);
                    break;
                case ToplistDirectionState.Negative:
                    ActiveGameObjectManager.Instance.SetActive(Negative, true);
                    break;
            }
        }

        /// <summary>
        /// Hides every marker without choosing a state.
        /// </summary>
        public void Reset()
        {
            ActiveGameObjectManager.Instance.SetActive(Positive, false);
            ActiveGameObjectManager.Instance.SetActive(Neutral, false);
            ActiveGameObjectManager.Instance.SetActive(Negative, false);
        }
    }
}
