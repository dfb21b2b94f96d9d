using UnityEngine;
using Foundation.GUI;
using UnityEngine.UI;
using Webp;
using System;

namespace Foundation.GUI
{
    /// <summary>
    /// Base for manager-driven widgets. It handles focus bookkeeping, named enter/exit animations
    /// with a completion callback, and WebP sprites held for the widget's lifetime.
    /// </summary>
    public class GUIWidgetBase : MonoBehaviour
    {
        public string WidgetName;
        public bool TakeFocus;
        public bool AlwaysInFront;
        public GameObject DefaultSelected;
        public string EnterAnimation; //the name of the animation state to transition to on an 'enter' call
        public string ExitAnimation; //the name of the animation state to transition to on an 'exit' call
        public bool LockTouchKit = true;
        public Button BackButton;

        public WebpAsset[] AssetsToLoad;
        private WebpSprite[] loadedAssets;

        protected GUIWidgetManager widgetManager;
        private CanvasGroup canvasGroup;
        private GameObject lastSelected;
        private Action onAnimationDoneCallback;

        public GUIWidgetManager WidgetManager { get { return widgetManager; } set { widgetManager = value; } }
        public CanvasGroup WidgetCanvasGroup { get { return canvasGroup; } }
        public GameObject LastSelected { get { return lastSelected; } }
        public Action OnAnimationDoneCallback { get { return onAnimationDoneCallback; } set { onAnimationDoneCallback = value; } }
        public int CanvasLayer { get; set; }

        void Awake()
        {
            // Guarantees a CanvasGroup, because GUIManager.UpdateFocus toggles it on every widget.
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

        public virtual bool StartAnimation(string animationID, Action finishedCallback = null)
        {
            //turn animation ID into string you can use because unity is stupid
            animationID = animationID == "enter" ? EnterAnimation : animationID;
            // "enter" and "exit" map to the configured state names, and any other ID is used as
            // given. The state must exist on layer 0 under "Base Layer.".
            animationID = animationID == "exit" ? ExitAnimation : animationID;

            var animatorComponent = GetComponent<Animator>();
            if (animatorComponent != null && !string.IsNullOrEmpty(animationID))
            {
                if (animatorComponent.HasState(0, Animator.StringToHash("Base Layer." + animationID)))
                {
                    animatorComponent.Play(animationID);
                    // Replaces any pending callback. OnAnimationDone fires it once and then clears
                    // it.
                    OnAnimationDoneCallback = finishedCallback;
                    return true;
                }
                else
                {
                    Debug.LogWarningFormat("{0} state is not present in the Animator controller on the [{1}] widget.", animationID, WidgetName);
                    return false;
                }
            }
            else if (animatorComponent == null)
            {
                Debug.LogWarningFormat("[{0}] Widget doesn't have an animator component attached.", WidgetName);
            }
            // With no animator or an empty state name, false is returned and the callback is never
            // stored, so it will not fire.
            return false;
        }

        //widgets will call this function through their WidgetManager when they are created in a state
        public virtual void Init()
        {
            LoadAssets();
        }

        //widgets will call this function when they are destroyed
        public virtual void Shutdown()
        {
            DestroyAssets();
        }

        //called in widget manager every time focus changes
        public virtual void OnLostFocus()
        {
            // Stores the selection at the moment focus is lost.
            lastSelected = GUIManager.Instance.eventSystem.currentSelectedGameObject;
        }

        /// <summary>
        /// Called in animator script on final frame of the animation.
        /// </summary>
        public virtual void OnAnimationDone()
        {
            if (OnAnimationDoneCallback != null)
            {
                OnAnimationDoneCallback();
                OnAnimationDoneCallback = null;
            }
        }

        #region Asset Loading/Unloading

        void LoadAssets()
        {
            // Slots whose CreateOrGetSprite call fails stay null and are still passed to
            // ReleaseSprite on shutdown.
            loadedAssets = new WebpSprite[AssetsToLoad.Length];
            for (int i = 0; i < AssetsToLoad.Length; i++)
            {
                WebpSprite retrievedSprite = null;
                if (WebpManager.Instance.CreateOrGetSprite(AssetsToLoad[i], out retrievedSprite))
                {
                    loadedAssets[i] = retrievedSprite;
                }
            }
        }

        void DestroyAssets()
        {
            if (loadedAssets == null)
                return;

            for (int i = 0; i < loadedAssets.Length; i++)
            {
                WebpManager.Instance.ReleaseSprite(loadedAssets[i]);
            }

            // Cleared so that a second Shutdown releases nothing more.
            loadedAssets = null;
        }

        #endregion
    }
}
