/*
 * Base for a single pooled news entry in a context. OnEnter stores the state, widget and context
 * and marks the entry valid. Unless a subclass turned it off, it also starts a coroutine that
 * shows a loader, waits for the background sprite and scales the background to the entry.
 * Subclasses decide size type, validity and GUI refresh. OnExit either plays an exit animation and
 * leaves the callback to OnAnimationDone, or calls back at once; Reset despawns the loader and
 * stops coroutines before reuse.
 */
using System.Collections;
using Fashionista.Assets;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Widgets;
using Fashionista.States;
using Fashionista.Users;
using Foundation.GUI;
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Webp;

namespace Fashionista.GUI.News {
    public abstract class NewsElementBase : MonoBehaviour, INewsElement, IResetable {

        [SerializeField]
        private LayoutElement layoutElement;

        [SerializeField]
        protected Image background;

        [SerializeField]
        protected WebpSpriteRenderer backgroundRenderer;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private string exitAnimation;


        protected HUDNewsState newsState { get; private set; }
        protected GUINewsWidget newsWidget { get; private set; }
        protected INewsContext newsContext { get; private set; }

        /// <summary>
        /// Held only while an exit animation plays; cleared after it fires, so it runs at most once
        /// per exit.
        /// </summary>
        private System.Action<INewsElement> exitCallback;

        protected bool isActive { get { return gameObject.activeSelf; } }

        protected UILoader loader;

        /// <summary>
        /// Whether the background coroutine fades the loader when done; StartLoader with its
        /// default argument clears it, leaving the fade to the subclass.
        /// </summary>
        bool removeLoaderOnBackgroundDone;
        /// <summary>
        /// Subclasses set this false before calling base.OnEnter when they scale the background
        /// themselves later.
        /// </summary>
        protected bool scaleBackgroundOnEnter = true;

        public GameObject GameObject { get { return gameObject; } }
        public string Name { get { return gameObject.name; } }
        public bool Valid { get; protected set; }

        public virtual void OnEnter(Player player, HUDNewsState state, GUINewsWidget widget, INewsContext context) {
            removeLoaderOnBackgroundDone = true;
            Valid = true;

            newsState = state;
            newsWidget = widget;
            newsContext = context;

            if (scaleBackgroundOnEnter) {
                ScaleBackground();
            }
        }

        protected void ScaleBackground(bool envelopeParent = true, bool scaleFromParent = false) {
            if (!background) {
                return;
            }

            StartCoroutine(ScaleBackgroundWhenReady(envelopeParent, scaleFromParent));
        }

        /// <summary>
        /// Waits for the sprite only when a Webp renderer is assigned, since that renderer fills it
        /// later. The end-of-frame wait lets layout settle before sizes are read. SetNativeSize
        /// resets to the sprite size before scaling to cover or to fit the parent.
        /// </summary>
        private IEnumerator ScaleBackgroundWhenReady(bool envelopeParent, bool scaleFromParent) {
            if (!loader) {
                // Passing false keeps removeLoaderOnBackgroundDone as it is, so this loader
                // belongs to the background step.
                StartLoader(false);
            }

            if (backgroundRenderer) {
                while (background.sprite == null) {
                    yield return null;
                }
            }

            yield return new WaitForEndOfFrame();

            var rectTransform = background.rectTransform;

            var parentTransform = scaleFromParent ? (RectTransform)rectTransform.parent : (RectTransform)transform;

            background.SetNativeSize();

            var size = envelopeParent
                ? GUIHelper.CalculateEnvelopeParentScale(rectTransform, parentTransform)
                : GUIHelper.CalculateScale(rectTransform, parentTransform);

            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

            if (removeLoaderOnBackgroundDone) {
                loader.ReadyToFade();
            }
        }

        public abstract NewsElementSizeType SizeType();

        public abstract void UpdateGui();
        public abstract bool Validate();

        /// <summary>
        /// Without an animation name or an animator, or when skipAnimation is true, exitCompleted
        /// runs before this method returns.
        /// </summary>
        public virtual void OnExit(System.Action<INewsElement> exitCompleted, bool skipAnimation) {
            if (!skipAnimation && !string.IsNullOrEmpty(exitAnimation) && animator) {
                animator.Play(Animator.StringToHash(exitAnimation));

                exitCallback = exitCompleted;
            } else {
                exitCompleted(this);
            }
        }

        protected virtual void OnAnimationDone() {
            if (exitCallback != null) {
                exitCallback(this);
            }

            exitCallback = null;
        }

        /// <summary>
        /// Stopping coroutines also ends a pending background scale, so a reused entry starts
        /// clean.
        /// </summary>
        public virtual void Reset() {
            if (loader) {
                GUIManager.Instance.DespawnResetable(loader);
                loader = null;
            }

            StopAllCoroutines();
        }

        public void SetSize(Vector2 size) {
            layoutElement.preferredHeight = size.y;
            layoutElement.preferredWidth = size.x;
        }

        /// <summary>
        /// Height comes from the current preferred height, so SetSize or the prefab must already
        /// have set it.
        /// </summary>
        public void SetWidth(float width) {
            layoutElement.preferredWidth = width;

            var rectTransform = (RectTransform)transform;
            rectTransform.sizeDelta = new Vector2(layoutElement.preferredWidth, layoutElement.preferredHeight);
        }

        /// <summary>
        /// An existing loader is reset and restarted on the same transform; if the pool returns
        /// none, the entry runs without a loader.
        /// </summary>
        protected void StartLoader(bool overrideBackgroundLoad = true) {
            if (overrideBackgroundLoad) {
                removeLoaderOnBackgroundDone = false;
            }

            var rectTransform = (RectTransform)transform;
            if (loader) {
                loader.Reset();
                loader.StartLoader(rectTransform, rectTransform);
                return;
            }

            loader = GUIManager.Instance.SpawnUILoader();

            if (!loader) {
                return;
            }

            loader.StartLoader(rectTransform, rectTransform);
        }

        /// <summary>
        /// The context's row height comes from this value.
        /// </summary>
        public float GetHeight() {
            return layoutElement.preferredHeight;
        }

        public void SetPosition(Vector2 elementPosition) {
            var rectTransform = (RectTransform)transform;
            rectTransform.anchoredPosition = elementPosition;
        }

        public RectTransform GetTransform() {
            return (RectTransform)transform;
        }
    }
}
