/*
 * Runs screen fades through one persistent MonoBehaviour singleton that owns a full-screen colored
 * overlay and a loading popup, both built from templates at startup and kept hidden. FadeIn shows
 * the overlay and raises its alpha to 1 over the given seconds, then shows the loading popup.
 * FadeOut hides the popup first and lowers the alpha to 0, then hides the overlay. Update drives
 * each fade on unscaled time and calls the stored callback once the alpha reaches either end.
 * ForceFadeIn and ForceFadeOut jump straight to the final state.
 */
using Fashionista.Game;
using Fashionista.Transition.Internal;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.Transition
{
    public class TransitionManager : MonoBehaviour
    {
        public GameObject FadeOverlayTemplate;
        public GameObject LoadingPopupTemplate;
        public Color FadeColor;

        public static TransitionManager Instance { get; private set; }

        private GameObject overlay;
        private GameObject loadingPopup;
        private Image fadeOverlay;
        private float fadeAlpha;
        private float fadeSpeed;
        private TransitionState state;
        /// <summary>
        /// Holds one pending callback at a time; starting the opposite fade mid-way replaces it,
        /// and the earlier one is then never called.
        /// </summary>
        private FadeCallback callback;

        private void Awake()
        {
            if (Instance == null)
            {
                SetupOverlay();
                SetupLoadingPopup();

                Instance = this;
            }
            else
            {
                // Destroys only this duplicate component, not its GameObject, so the first
                // instance stays the singleton.
                Destroy(this);
                return;
            }
        }

        private void SetupOverlay()
        {
            overlay = Instantiate(FadeOverlayTemplate);
            fadeOverlay = overlay.GetComponent<Image>();

            fadeOverlay.color = FadeColor;
            ActiveGameObjectManager.Instance.SetActive(overlay, false);
        }

        private void SetupLoadingPopup()
        {
            loadingPopup = Instantiate(LoadingPopupTemplate);
            ActiveGameObjectManager.Instance.SetActive(loadingPopup, false);
        }

        /// <summary>
        /// Showing an object parents it under the fetched transition canvas, keeping world position
        /// off; hiding returns that canvas. Each show is matched by a fetch and each hide by a
        /// return.
        /// </summary>
        private void InternalSetObjectActive(GameObject gameObject, bool active)
        {
            if(active)
            {
                gameObject.transform.SetParent(CanvasManager.Instance.FetchCanvas(CanvasID.TransitionCanvas).transform, false);
            } else
            {
                CanvasManager.Instance.ReturnCanvas(CanvasID.TransitionCanvas);
            }

            ActiveGameObjectManager.Instance.SetActive(gameObject, active);
        }

        private void SetOverlayActive(bool active)
        {
            InternalSetObjectActive(overlay, active);
        }

        private void SetLoadingPopupActive(bool active)
        {
            InternalSetObjectActive(loadingPopup, active);
        }

        private void Update()
        {
            if (state == TransitionState.None)
                return;

            // Unscaled delta keeps fades moving while Time.timeScale is 0. With a 0.5 second
            // FadeIn, fadeSpeed is 2, so alpha goes from 0 to 1 in half a second.
            fadeAlpha = Mathf.Clamp01(fadeAlpha + fadeSpeed * Time.unscaledDeltaTime);
            FadeColor.a = fadeAlpha;

            fadeOverlay.color = FadeColor;
            // Clamp01 makes the exact end values reachable; a FadeIn started at alpha 1 therefore
            // completes on the very next frame.
            if (fadeAlpha == 0.0f || fadeAlpha == 1.0f)
            {
                if (state == TransitionState.Out)
                {
                    SetOverlayActive(false);
                }
                else if (state == TransitionState.In)
                {
                    SetLoadingPopupActive(true);
                }
                state = TransitionState.None;

                if (callback != null)
                {
                    // The field is cleared before the call, so a callback that starts another fade
                    // can store its own callback without it being wiped.
                    FadeCallback pending = callback;
                    callback = null;
                    pending();
                }
            }
        }

        private bool InternalFade(TransitionState state, float time, FadeCallback callback)
        {
            // Only asking for the fade already running is refused; asking for the other direction
            // turns the current fade around from its present alpha.
            if (this.state == state)
            {
                Debug.LogWarning("[TransitionManager] Busy");
                return false;
            }

            // The sign sets the direction: time 2 gives +0.5 per second for In and -0.5 for Out.
            fadeSpeed = 1.0f / (state == TransitionState.In ? time : -time);
            this.state = state;
            this.callback = callback;
            return true;
        }

        public bool FadeIn(float time, FadeCallback callback)
        {
            SetOverlayActive(true);
            return InternalFade(TransitionState.In, time, callback);
        }

        public bool FadeOut(float time, FadeCallback callback)
        {
            SetLoadingPopupActive(false);
            return InternalFade(TransitionState.Out, time, callback);
        }

        private void InternalForceFade(float fadeAlpha)
        {
            state = TransitionState.None;
            fadeSpeed = 0.0f;
            this.fadeAlpha = fadeAlpha;
            FadeColor.a = fadeAlpha;
            fadeOverlay.color = FadeColor;

            // Any pending callback fires at once, before the overlay and popup visibility is
            // changed by the caller.
            if (callback != null)
            {
                callback();
                callback = null;
            }
        }

        /// <summary>
        /// Leaves the screen fully covered with the loading popup shown, the same end state as a
        /// finished FadeIn.
        /// </summary>
        public void ForceFadeIn()
        {
            InternalForceFade(1.0f);
            SetOverlayActive(true);
            SetLoadingPopupActive(true);
        }

        public void ForceFadeOut()
        {
            InternalForceFade(0.0f);
            SetOverlayActive(false);
            SetLoadingPopupActive(false);
        }
    }

}
