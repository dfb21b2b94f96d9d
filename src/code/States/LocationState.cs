/*
 * Holds a location's enter transition open until webp resources and render-to-texture work are
 * ready, then fades the screen out and lets the transition finish. OnEnterTransitionStart raises
 * both wait flags. While the transition status is Enter, UpdateState polls the two managers each
 * frame, clearing the webp flag first and then the render flag. When the last flag clears, it
 * starts a fade out. The fade callbacks set fadeDone, which both the enter and exit checks read
 * and which is reset after each completes. OnFadeOutEarly and OnAbortTransition cut the wait
 * short.
 */
using UnityEngine;

using Foundation.States;
using Foundation.Events;

using Fashionista.Events;
using Fashionista.Transition;
using Fashionista.GUI;

namespace Fashionista.States
{
    public class LocationState : TransitionState
    {
        const float FADE_TIME = 0.2f;

        bool fadeDone;
        bool waitingForWebps;
        bool waitingForRenders;

        public LocationState() { }

        public override Foundation.States.StateTransition UpdateState()
        {
            if (stateTransition != null && stateTransition.Status == Foundation.States.TransitionStatus.Enter)
            {
                // Captured before the checks so that the fade out below starts only on the update
                // where the last wait clears, and not again on later frames.
                bool isWaiting = (waitingForWebps || waitingForRenders);

                // check webp
                if (waitingForWebps && AllWebpResourcesReady())
                {
                    waitingForWebps = false;
                }

                // check render to textures
                if (!waitingForWebps && waitingForRenders && AllRenderToTexturesReady())
                {
                    waitingForRenders = false;
                }

                // True when nothing is left to wait for.
                bool stillWaiting = !waitingForWebps && !waitingForRenders;
                if (isWaiting && stillWaiting)
                {
                    // The callback sets fadeDone, which with both cleared flags completes the
                    // enter transition.
                    TransitionManager.Instance.FadeOut(FADE_TIME, OnFadeOutDone);
                }
            }

            return base.UpdateState();
        }

        private void OnFadeInDone()
        {
            fadeDone = true;
        }

        private void OnFadeOutDone()
        {
            fadeDone = true;
        }

        public override void OnExitTransitionStart()
        {
            TransitionManager.Instance.FadeIn(FADE_TIME, OnFadeInDone);
        }

        public override bool IsExitTransitionDone()
        {
            return fadeDone;
        }

        public override void OnExitTransitionDone()
        {
            // fadeDone is shared by the exit and enter phases, so it must be reset here or the
            // enter check would pass on a stale value.
            fadeDone = false;
        }

        public override void OnEnterTransitionStart(bool semiTransition)
        {
            // A semi transition forces the fade in at once; the resource waits below apply either
            // way.
            if (semiTransition)
                TransitionManager.Instance.ForceFadeIn();

            // wait for webps and render to textures to be ready in next frame
            waitingForWebps = true;
            waitingForRenders = true;
        }

        public override bool IsEnterTransitionDone()
        {
            return fadeDone && !waitingForWebps && !waitingForRenders;
        }

        public override void OnEnterTransitionDone()
        {
            fadeDone = false;
        }

        public void OnFadeOutEarly()
        {
            // if waiting, then do early fade out while waiting for resources to be ready
            bool isWaiting = (waitingForWebps || waitingForRenders);
            if (isWaiting)
            {
                // Clearing both flags stops UpdateState from starting a second fade out, and
                // leaves IsEnterTransitionDone waiting only on this fade.
                fadeDone = false;
                waitingForWebps = false;
                waitingForRenders = false;

                TransitionManager.Instance.FadeOut(FADE_TIME, OnFadeOutDone);
            }
        }

        public override void OnAbortTransition()
        {
            // Returns the screen straight to the faded-out state and drops all waits, so a later
            // transition starts from a clean state.
            TransitionManager.Instance.ForceFadeOut();

            fadeDone = false;

            waitingForWebps = false;
            waitingForRenders = false;
        }

        private bool AllWebpResourcesReady()
        {
            var manager = Webp.WebpManager.Instance;
            return manager.AllReadyToRender();
        }

        private bool AllRenderToTexturesReady()
        {
            var manager = RenderToTexture.RenderToTextureManager.Instance;
            return manager.IsIdling;
        }
    }
}
