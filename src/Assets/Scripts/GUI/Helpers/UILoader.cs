/*
 * Puts a loading overlay over a parent rect and fades it out through its CanvasGroup. StartLoader
 * reparents this object, shows it and, at the end of the frame, sizes it to envelop
 * scaleTransform. ReadyToFade sets a flag that Update turns into a 1-to-0 alpha animation. When
 * that finishes, the loader is deactivated and stops blocking raycasts. Reset only stops work
 * through Shutdown.
 */
using Fashionista.Game;
using Foundation.GUI;
using Fashionista.Helpers;
using System.Collections;
using UnityEngine;

namespace Fashionista.GUI.Helpers
{
    public class UILoader : MonoBehaviour, IResetable
    {
        /// <summary>
        /// True from StartLoader until the fade completes and the loader object is deactivated.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return loader.activeSelf || isFading;
            }
        }

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        public string Name
        {
            get
            {
                return gameObject.name;
            }
        }

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private GameObject loader;
        [SerializeField] private HudAnimation loaderAnimation;

        private bool isReady;
        private bool isFading;
        private RectTransform loaderRect;

        private RectTransform parent;
        private RectTransform scaleTransform;

        private void Awake()
        {
            if (canvasGroup == false || loader == false || loaderAnimation == null)
            {
                ActiveGameObjectManager.Instance.SetActive(gameObject, false);
                Debug.LogError("[UILoader] prefab is not setup. Disabling...");
                return;
            }

            loaderAnimation.UpdateAnimation = new System.Action(AnimateLoader);
        }

        private void Update()
        {
            if (isReady)
            {
                Fade();
                isReady = false;
            }

            if (isFading == false)
            {
                return;
            }

            // Read before stepping, so hiding happens on the frame after the animation reports
            // that it is done.
            bool loaded = loaderAnimation.IsActive;
            loaderAnimation.UpdateAnimation();

            if (loaded == false)
            {
                isFading = false;
                HideLoader(true);
            }
        }

        /// <summary>
        /// While shown, the CanvasGroup blocks raycasts; after hiding, alpha stays at the
        /// animation's final value.
        /// </summary>
        private void HideLoader(bool hide)
        {
            ActiveGameObjectManager.Instance.SetActive(loader, !hide);
            canvasGroup.blocksRaycasts = !hide;

            if (!hide)
            {
                canvasGroup.alpha = 1.0f;
            }
        }

        private void AnimateLoader()
        {
            Fade(canvasGroup, loaderAnimation);
        }

        private void Fade(CanvasGroup group, HudAnimation animation)
        {
            if (animation.IsActive == false)
            {
                return;
            }

            // The check comes before the timer step, so the snap to ToValue lands one call after
            // the duration has passed.
            if (animation.Timer / animation.Duration >= 1.0f)
            {
                animation.IsActive = false;
                animation.CurrentValue = animation.ToValue;
                group.alpha = animation.ToValue;
                return; 
            }

            animation.Timer += Time.deltaTime;
            float value = animation.Curve.Evaluate(animation.Timer / animation.Duration);
            animation.CurrentValue = Mathf.Lerp(animation.FromValue, animation.ToValue, value);

            group.alpha = animation.CurrentValue;
        }

        public void Shutdown()
        {
            StopAllCoroutines();
            isReady = false;
            isFading = false;
            loaderAnimation.IsActive = false;
        }

        public void StartLoader(RectTransform parent,
                                RectTransform scaleTransform)
        {
            loaderRect = transform as RectTransform;

            this.parent = parent;
            this.scaleTransform = scaleTransform;

            loaderRect.SetParent(parent, false);
            loaderRect.anchoredPosition = Vector3.zero;

            HideLoader(false);
            StartCoroutine(SetScaleAfterDelay());
        }

        public void ReadyToFade()
        {
            isReady = true;
        }

        private void Fade()
        {
            isFading = true;
            loaderAnimation.StartAnimation(1.0f, 0.0f, false);
        }

        /// <summary>
        /// The size comes from GUIHelper.CalculateEnvelopeParentScale and is skipped if parent or
        /// scaleTransform was destroyed during the wait.
        /// </summary>
        private IEnumerator SetScaleAfterDelay()
        {
            yield return new WaitForEndOfFrame();

            if (parent == null || scaleTransform == null)
            {
                yield break;
            }

            Vector2 size = GUIHelper.CalculateEnvelopeParentScale(loaderRect, scaleTransform);
            loaderRect.sizeDelta = size;
        }

        public void Reset()
        {
            Shutdown();
        }
    }
}
