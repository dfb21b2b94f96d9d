using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Foundation.Events {

    /// <summary>
    /// Dispatches events by name. Each name maps to one multicast delegate holding all of its
    /// subscribers.
    /// </summary>
    public class EventManager : MonoBehaviour {

        private Dictionary<string, EventCallback> subscriptions = new Dictionary<string, EventCallback>();

        /// <summary>
        /// Just quick access
        /// </summary>
        public static EventManager Instance {
            get;
            private set;
        }

        /// <summary>
        /// A second instance logs an error and leaves Instance on the first one.
        /// </summary>
        void Awake() {
            if(Instance == null) {
                Instance = this;
            } else {
                Debug.LogError("[EventManager] Multiple instances detected!");
            }
        }

        /// <summary>
        /// Subscribe to an event with a custom callback.
        /// </summary>
        public void Subscribe(string eventName, EventCallback callback) {
            // Subscribing the same callback twice adds it twice, so it runs twice per trigger.
            if(subscriptions.ContainsKey(eventName)) {
                subscriptions[eventName] += callback;
            } else {
                subscriptions.Add(eventName, callback);
            }
        }

        public void Unsubscribe(string eventName, EventCallback callback) {
            if(subscriptions.ContainsKey(eventName)) {
                // Removing a callback that was never added leaves the delegate unchanged.
                subscriptions[eventName] -= callback;
                // The key is dropped once the last subscriber leaves, so AnySubscriber stays
                // accurate.
                if(subscriptions[eventName] == null) {
                    subscriptions.Remove(eventName);
                }
            }
        }

        public void UnsubscribeAll() {
            subscriptions.Clear();
        }

        /// <summary>
        /// An event with no subscribers is ignored. If one subscriber throws, the ones after it do
        /// not run.
        /// </summary>
        public void Trigger(EventBase e) {
            string eventName = e.GetName();
            EventCallback callback;
            if(subscriptions.TryGetValue(eventName, out callback)) {
                if(callback != null) {
                    callback.Invoke(e);
                }
            }
        }

        /// <summary>
        /// Executes an event with a custom delay
        /// </summary>
        /// <param name="e">Event to trigger</param>
        /// <param name="delay">in seconds</param>
        public void TriggerDelayed(EventBase e, float delay) {
            // The coroutine runs on this component and uses scaled time, so disabling or
            // destroying the manager, or a timeScale of 0, holds back the event.
            StartCoroutine(TriggerDelay(e, delay));
        }

        private IEnumerator TriggerDelay(EventBase e, float delay) {
            yield return new WaitForSeconds(delay);
            Trigger(e);
        }

        /// <summary>
        /// Checks if any subscribers are listening for this event.
        /// </summary>
        public bool AnySubscriber(string eventName) {
            return subscriptions.ContainsKey(eventName);
        }

        /// <summary>
        /// A callback invoked on event
        /// </summary>
        public delegate void EventCallback(EventBase e);
    }
}
