/*
 * Shows a loading indicator over a UI image until its UIAsset reports it is ready, then sizes the
 * image and cross-fades it in while the indicator fades out. Initialize must come before
 * StartLoading, which reparents the image given there. The ready callback only sets a flag. Update
 * starts the scaling coroutine and arms both animations once the asset is active, and the fade
 * runs only after the coroutine has scaled the image. cachedColor stays white with a changing
 * alpha and is written to both images.
 */
using Fashionista.Assets;
using Fashionista.Game;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers
{
    public class UIAssetLoader : MonoBehaviour
    {
        public bool UseLoader { get; private set; }
        public bool HasScaledAsset { get; private set; }

        [SerializeField] private Image loadingImage;
        [SerializeField] private GameObject loader;
        [SerializeField] private HudAnimation assetAnimation;
        [SerializeField] private HudAnimation loaderAnimation;

        private bool isReady;
        private bool isFading;

        private UIAsset uiAsset;
        private Image assetImage;

        private RectTransform parent;
        private RectTransform scaleTransform;

        private Color cachedColor = Color.white;

        private void Awake()
        {
            // Unity's bool conversion also treats destroyed objects as missing. Without every
            // reference, the object is disabled and the animations are never wired.
            if (loadingImage == false || loader == false || assetAnimation == null || loaderAnimation == null)
            {
                ActiveGameObjectManager.Instance.SetActive(gameObject, false);
                Debug.LogError("[UIAssetLoader] UILoader is not setup. Disabling...");
                return;
            }

            assetAnimation.UpdateAnimation = new Action(AnimateAsset);
            loaderAnimation.UpdateAnimation = new Action(AnimateLoader);
        }

        public void Initialize(UIAsset uiAsset,
                               Image assetImage)
        {
            this.uiAsset = uiAsset;
            this.assetImage = assetImage;

            uiAsset.RegisterReadyCallback(OnReadyToRender);
        }

        private void Update()
        {
            // With the loader off, HideLoader already gave the asset full alpha and nothing is
            // animated.
            if (UseLoader == false)
            {
                return;
            }

            if (isReady && uiAsset.isActiveAndEnabled)
            {
                ScaleAndFade();
                isReady = false;
            }

            if (isFading == false)
            {
                return;
            }

            // Activity is read before stepping, so fading ends on the frame after both animations
            // finish, and then the loader is hidden.
            bool loaded = assetAnimation.IsActive || loaderAnimation.IsActive;
            assetAnimation.UpdateAnimation();
            loaderAnimation.UpdateAnimation();

            if (loaded == false)
            {
                isFading = false;
                HideLoader(true);
            }
        }

        /// <summary>
        /// Hiding also undoes any offset or scale from OffsetAndScaleLoader; showing resets the
        /// loading image's alpha to 1.
        /// </summary>
        private void HideLoader(bool hide)
        {
            ActiveGameObjectManager.Instance.SetActive(loader, !hide);
            ResetLoaderTransform();
            
            if (hide)
            {
                if (UseLoader == false)
                {
                    cachedColor.a = 1.0f;
                    assetImage.color = cachedColor;
                }
            }
            else
            {
                cachedColor.a = 1.0f;
                loadingImage.color = cachedColor;
            }
        }

        private void AnimateAsset()
        {
            Fade(assetImage, assetAnimation);
        }

        private void AnimateLoader()
        {
            Fade(loadingImage, loaderAnimation);
        }

        /// <summary>
        /// The timer is checked before it advances, so the last step may evaluate the curve
        /// slightly past 1, and the snap to ToValue comes on the next call. Example: with Duration
        /// 0.5 and Timer 0.25, the curve is read at 0.5.
        /// </summary>
        private void Fade(Image image,
                          HudAnimation animation)
        {
            if (animation.IsActive == false)
            {
                return;
            }

            if (animation.Timer / animation.Duration >= 1.0f)
            {
                animation.IsActive = false;
                animation.CurrentValue = animation.ToValue;
                cachedColor.a = animation.ToValue;
                image.color = cachedColor;
                return;
            }

            animation.Timer += Time.deltaTime;
            float value = animation.Curve.Evaluate(animation.Timer / animation.Duration);
            animation.CurrentValue = Mathf.Lerp(animation.FromValue, animation.ToValue, value);
            cachedColor.a = animation.CurrentValue;

            image.color = cachedColor;
        }

        /// <summary>
        /// Stops a pending scale coroutine and freezes both animations; the loader's visibility is
        /// left as it is.
        /// </summary>
        public void Shutdown()
        {
            StopAllCoroutines();
            isReady = false;
            isFading = false;
            assetAnimation.IsActive = false;
            loaderAnimation.IsActive = false;
        }

        public void StartLoading(RectTransform parent, RectTransform scaleTransform, bool useLoader = true)
        {
            this.UseLoader = useLoader;

            this.parent = parent;
            this.scaleTransform = scaleTransform;

            assetImage.rectTransform.SetParent(parent, false);
            assetImage.rectTransform.localPosition = Vector3.zero;

            HideLoader(!this.UseLoader);
        }

        public void OffsetAndScaleLoader(Vector3 posOffset, Vector2 scale)
        {
            var rect = loader.GetComponent<RectTransform>();
            
            rect.localPosition += posOffset;
            rect.localScale = scale;
        }

        private void ResetLoaderTransform()
        {
            var rect = loader.GetComponent<RectTransform>();

            rect.localPosition = new Vector3(0.0f, 0.0f);
            rect.localScale = new Vector2(1.0f, 1.0f);
        }

        private void OnReadyToRender(UIAsset asset)
        {
            isReady = true;
        }

        private void ScaleAndFade()
        {
            StartCoroutine(SetScaleAfterDelay(assetImage.rectTransform, parent, scaleTransform));

            // Both animations are armed here but only stepped once the coroutine sets isFading.
            assetAnimation.StartAnimation(0.0f, 1.0f, false);
            loaderAnimation.StartAnimation(1.0f, 0.0f, false);
        }

        private IEnumerator SetScaleAfterDelay(RectTransform assetTransform, 
                                               RectTransform parent, 
                                               RectTransform scaleTransform)
        {
            // Resumes at the end of the frame. If any transform was destroyed meanwhile, the image
            // stays unscaled and no fade starts.
            yield return new WaitForEndOfFrame();

            if (assetTransform == null || parent == null || scaleTransform == null)
            {
                yield break;
            }

            Vector2 size = GUIHelper.CalculateScale(assetTransform, scaleTransform);
            assetTransform.sizeDelta = size;

            HasScaledAsset = true;
            isFading = true;
        }
    }
}
