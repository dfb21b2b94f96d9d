/*
 * Loads WebP sprites for a Button's highlighted, pressed and disabled states through WebpManager,
 * then writes them into the Button's SpriteState once every requested sprite is ready. Start
 * creates or reuses a sprite handle for each asset and hooks a completion callback on its pending
 * request, or calls the callback at once if there is none. ResourceRequestDone counts completions
 * against the handles added so far, and OnDestroy releases every handle held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Webp
{
    using Webp.Internal;

    public class WebpButtonSpriteSwap : MonoBehaviour
    {
        public Button Button;
        public WebpAsset HighlightedAsset;
        public WebpAsset PressedAsset;
        public WebpAsset DisabledAsset;

        private int numRequestCallbacks = 0;
        private List<SpriteHolder> spriteHolders = new List<SpriteHolder>();

        void Start()
        {
            if (Button == null)
            {
                Debug.LogWarning("[WebpButtonSpriteSwap] Missing Button reference");
                return;
            }

            // Sprites are applied only to a Button that uses SpriteSwap; with any other transition
            // nothing is loaded.
            if (Button.transition != Selectable.Transition.SpriteSwap)
            {
                Debug.LogWarning("[WebpButtonSpriteSwap] Incorrect transition in Button");
                return;
            }

            // Create sprite handles
            WebpSprite sprite;
            // A holder is added only when the manager returns true, so the expected completion
            // count is the number of successful handles.
            if (CreateOrGetSprite(HighlightedAsset, out sprite))
            {
                spriteHolders.Add(new SpriteHolder(sprite, SpriteStateType.Highlighted));
                // The hook may fire at once, before the later holders are added.
                RegisterRequestDoneHook(sprite, ResourceRequestDone);
            }
            if (CreateOrGetSprite(PressedAsset, out sprite))
            {
                spriteHolders.Add(new SpriteHolder(sprite, SpriteStateType.Pressed));
                RegisterRequestDoneHook(sprite, ResourceRequestDone);
            }
            if (CreateOrGetSprite(DisabledAsset, out sprite))
            {
                spriteHolders.Add(new SpriteHolder(sprite, SpriteStateType.Disabled));
                RegisterRequestDoneHook(sprite, ResourceRequestDone);
            }
        }

        /// <summary>
        /// Releases each handle through WebpManager. After an early return from Start the list is
        /// empty and nothing is released.
        /// </summary>
        void OnDestroy()
        {
            // Release sprite handles
            for (int i = 0, l = spriteHolders.Count; i < l; ++i)
            {
                ReleaseSprite(spriteHolders[i].WebpSprite);
            }

            spriteHolders.Clear();
        }

        /// <summary>
        /// Applies when completions equal the handles added so far. Because Start adds a handle and
        /// then hooks it, an early apply can happen with fewer sprites, and the last completion
        /// reapplies with all of them. For example, if highlighted is ready at once, 1 of 1 applies
        /// it alone. With pressed and disabled pending, the count stands at 1 of 3 and waits, and
        /// their callbacks reach 3 of 3 and apply all three.
        /// </summary>
        private void ResourceRequestDone(WebpResource webpResource)
        {
            // Wait for all requests to complete
            bool allCallbacksCalled = ++numRequestCallbacks == spriteHolders.Count;
            if(allCallbacksCalled)
            {
                // A fresh SpriteState, so slots without a holder end up null on the Button,
                // replacing any sprite set there before.
                SpriteState spriteState = new SpriteState();

                // Set sprites in button SpriteState
                for (int i = 0, l = spriteHolders.Count; i < l; ++i)
                {
                    SpriteHolder holder = spriteHolders[i];
                    switch (holder.StateType)
                    {
                        case SpriteStateType.Highlighted:
                            spriteState.highlightedSprite = holder.WebpSprite.Sprite;
                            break;
                        case SpriteStateType.Pressed:
                            spriteState.pressedSprite = holder.WebpSprite.Sprite;
                            break;
                        case SpriteStateType.Disabled:
                            spriteState.disabledSprite = holder.WebpSprite.Sprite;
                            break;
                    }
                }

                // Apply sprites to button
                Button.spriteState = spriteState;
            }
        }

        bool CreateOrGetSprite(WebpAsset asset, out WebpSprite webpSprite)
        {
            return WebpManager.Instance.CreateOrGetSprite(asset, out webpSprite);
        }

        void ReleaseSprite(WebpSprite webpSprite)
        {
            WebpManager.Instance.ReleaseSprite(webpSprite);
        }

        /// <summary>
        /// A resource with no pending Request is treated as ready and reported synchronously. A
        /// null resource is skipped.
        /// </summary>
        void RegisterRequestDoneHook(WebpResource webpResource, WebpRequestDelegate doneCallback)
        {
            if (webpResource == null)
            {
                return;
            }
            if (webpResource.Request != null)
            {
                webpResource.Request.RegisterCallback(doneCallback);
            }
            else
            {
                doneCallback(webpResource);
            }
        }


    }
}
