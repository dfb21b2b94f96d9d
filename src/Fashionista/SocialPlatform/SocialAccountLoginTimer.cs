/*
 * Runs a single login timeout on a scene object. StartTracking records the unscaled start time and
 * a callback, Update fires the callback once more than 30 seconds have passed, and StopTracking
 * ends tracking with or without firing it. The first instance to awake becomes the static
 * Instance, which other code also uses to run coroutines.
 */
using System;
using UnityEngine;

namespace Fashionista.SocialPlatform {
    public class SocialAccountLoginTimer : MonoBehaviour {

        public const float DEFAULT_LOGIN_TIMEOUT = 30f;

        private bool isTracking;
        private float startTime;
        private Action onTimerFinished;

        public static SocialAccountLoginTimer Instance {
            get;
            private set;
        }

        private void Awake() {
            if(Instance != null) {
                Debug.LogErrorFormat("[SocialAccountLoginTimer]: Multiple instances detected!");
                return;
            }

            Instance = this;
        }

        /// <summary>
        /// Calling again replaces the earlier callback and restarts the clock.
        /// </summary>
        public void StartTracking(Action onTimerFinished) {

            Debug.LogFormat("[SocialAccountLoginTimer]: Starting tracking!");

            this.onTimerFinished = onTimerFinished;
            this.isTracking = true;
            // Unscaled time keeps the timeout counting when the game's time scale is changed or
            // set to zero.
            this.startTime = Time.unscaledTime;
        }

        public void StopTracking(bool executeCallback) {
            Debug.LogFormat("[SocialAccountLoginTimer]: Stopping tracking!");

            isTracking = false;

            if(executeCallback) {
                this.ExecuteTimerFinishedCallback();
            }
        }

        private void OnApplicationPause(bool paused) {
            if(this.isTracking && !paused) {
                Debug.LogFormat("[SocialAccountLoginTimer]: Restarting LoginTimer!");

                // On resume, elapsed time is reset to half the timeout, e.g. 15 of 30 seconds, so
                // about 15 seconds remain however long the app was paused.
                startTime = Time.unscaledTime - (DEFAULT_LOGIN_TIMEOUT / 2);
            }
        }

        private void ExecuteTimerFinishedCallback() {
            Debug.LogFormat("[SocialAccountLoginTimer]: LoginTimer callback was executed");

            if(onTimerFinished != null) {
                onTimerFinished();
            } else {
                Debug.LogErrorFormat("[SocialAccountLoginTimer]: No LoginTimer callback!");
            }
        }

        private void Update() {

            if(isTracking) {

                if((Time.unscaledTime - startTime) > DEFAULT_LOGIN_TIMEOUT) {
                    StopTracking(true);
                }
            }
        }
    }
}
