/*
 * Shows an onboarding arrow for one node after a delay. It subscribes to "TriggerOnboarding"
 * events in Awake and reacts only to those carrying its NodeId. OnEnable also starts the arrow
 * when the manager reports the node is already showing.
 */
using UnityEngine;
using Foundation.Events;
using Fashionista.Events;
using Fashionista.Onboarding;
using Fashionista.Helpers;

namespace Fashionista.Game
{
	public class OnboardingActivator : MonoBehaviour
	{
        public GameObject Arrow;
        public string NodeId;
        public float ShowAfter = 2.0f;

        bool hasBeenDisabled;

		void Awake()
		{
            ActiveGameObjectManager.Instance.SetActive(Arrow, false);
            hasBeenDisabled = false;
            EventManager.Instance.Subscribe("TriggerOnboarding", Trigger);
		}

        void OnEnable()
        {
            if (OnboardingManager.Instance.IsNodeShowing(NodeId))
            {
                Activate(null);
            }
        }

        void OnDestroy()
        {
            if (ApplicationUtility.IsQuitting)
            { return; }
            EventManager.Instance.Unsubscribe("TriggerOnboarding", Trigger);
        }

        public void Trigger(EventBase eventBase = null)
        {
            TriggerOnboarding evt = eventBase as TriggerOnboarding;
            if (evt.NodeId != NodeId)
            { return; }

            Activate(evt);
        }

        /// <summary>
        /// The arrow is hidden first. An active or null trigger schedules ShowArrow after ShowAfter
        /// seconds, while an inactive trigger sets hasBeenDisabled so that an already scheduled
        /// ShowArrow does nothing.
        /// </summary>
        void Activate(TriggerOnboarding trigger)
        {
            ActiveGameObjectManager.Instance.SetActive(Arrow, false);
            if (trigger == null || trigger.Active)
            {
                hasBeenDisabled = false;
                Invoke("ShowArrow", ShowAfter);
            }
            else
            { hasBeenDisabled = true; }
        }

        public void ShowArrow()
        {
            // this == null uses Unity's overloaded check, which is true once the component has
            // been destroyed before the delayed call fires.
            if (this == null || hasBeenDisabled)
            { return; }
            ActiveGameObjectManager.Instance.SetActive(Arrow, true);
        }
	}
}
