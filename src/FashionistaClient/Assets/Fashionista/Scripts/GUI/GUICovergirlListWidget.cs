namespace Fashionista.GUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Cache;
    using Events;
    using Fashionista.Game;
    using Fashionista.GUI.Helpers;
    using Fashionista.Helpers;
    using Fashionista.Onboarding;
    using Fashionista.States;
    using Fashionista.Users;
    using Foundation.Events;
    using Foundation.GUI;
    using I2.Loc;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Webp;
    using Random = UnityEngine.Random;

    /// <summary>
    /// Shows a ranked covergirl list over a background chosen by the matching entry in ListState.
    /// </summary>
    public class GUICovergirlListWidget : GUIWidgetBase
    {
        /// <summary>
        /// Holds a reference to <see cref="Image"/> dedicated to the background of the list.
        /// </summary>
        public Image BackgroundImage;

        /// <summary>
        /// Holds a reference to <see cref="WebpSpriteRenderer"/> dedicated to the background of the list.
        /// </summary>
        public WebpSpriteRenderer BackgroundRenderer;

        /// <summary>
        /// Holds a reference to <see cref="AspectRatioFitter"/> dedicated to the background of the list.
        /// </summary>
        public AspectRatioFitter AspectFitter;

        /// <summary>
        /// Holds a reference to the filter button for everyone.
        /// </summary>
        public FilterButton Everyone;

        /// <summary>
        /// Holds a reference to the filter button for friends.
        /// </summary>
        public FilterButton Friends;

        /// <summary>
        /// Entries are matched by Type and the first match wins. CovergirlType.None serves the top
        /// models list.
        /// </summary>
        public CovergirlState[] ListState;
        private CovergirlState currentState;

        /// <summary>
        /// Holds a reference to the top user.
        /// </summary>
        public CovergirlScrollViewTemplate topUser;

        /// <summary>
        /// Holds a reference to the friend scrollview.
        /// </summary>
        public CovergirlScrollView ScrollView;

        /// <summary>
        /// Holds a reference to the profile scroll rect.
        /// </summary>
        public ScrollRect ScrollRect;

        /// <summary>
        /// Holds a reference to the cache templateinfo.
        /// </summary>
        public LayoutElement TemplateLayout;

        public GameObject LoadingSpinner;

        /// <summary>
        /// Gets the current covergirl type.
        /// </summary>
        /// <value>The current covergirl type.</value>
        public CovergirlType CurrentType { get; private set; }

        /// <summary>
        /// Performs initial setup of the widget.
        /// </summary>
        /// <param name="profileCallback">The action to call when a profile is clicked</param>
        public void Init(Action<User> profileCallback)
        {
            RectTransform scrollRect = this.ScrollRect.transform as RectTransform;
            // Each row takes the scroll rect's width at the time of this call and the template's
            // preferred height.
            ScrollViewSettings settings = new ScrollViewSettings(this.ScrollView.transform as RectTransform, scrollRect, new Vector2(scrollRect.rect.width, this.TemplateLayout.preferredHeight), new Vector2(0f, 0f), 0);

            this.ScrollView.SetupScrollViewHandling(this.ScrollRect, settings);
            this.ScrollView.SetupCallback(profileCallback);

            // Trigger for the onboarding event system.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetEnter, this.WidgetName));
        }

        /// <summary>
        /// Setups the top models.
        /// </summary>
        /// <param name="topModels">Top models.</param>
        public void SetupTopModels(IEnumerable<TopListEntryInfo> topModels)
        {
            this.SetupState(CovergirlType.None, topModels);
        }

        /// <summary>
        /// Setups the covergirls.
        /// </summary>
        /// <param name="type">The targeted covergirl type.</param>
        /// <param name="covergirls">The covergirls.</param>
        /// <param name="topUser">The top user.</param>
        public void SetupCovergirls(CovergirlType type, IEnumerable<TopListEntryInfo> covergirls, TopListEntryInfo topUser)
        {
            this.SetupState(type, covergirls, topUser);
        }

        private void SetupState(CovergirlType type, IEnumerable<TopListEntryInfo> users, TopListEntryInfo topUser = null)
        {
            // Resetting first stops a pending background coroutine and hides the previous state's
            // objects.
            this.ResetState();
            this.CurrentType = type;

            CovergirlState state = Array.Find(this.ListState, x =>
            {
                return x.Type == type;
            });
            // This is stored even when null, so a missing type leaves no state active. The top
            // user, background and list then keep their previous content.
            this.currentState = state;
            if (state == null)
            {
                Debug.LogFormat("[GUICovergirlListWidget:SetupState] State with type: {0} doesn't exist", type);
                return;
            }
            if (topUser != null)
            {
                this.topUser.SetupCovergirl(topUser, type);
                this.topUser.SetCallbacks(this.ScrollView.ProfileCallback);
                ActiveGameObjectManager.Instance.SetActive(this.topUser.gameObject, true);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(this.topUser.gameObject, false);
            }

            this.BackgroundRenderer.ExternalSetImage(state.Texture);
            state.SetActive(true);
            // The last argument is true only for the top models list.
            this.ScrollView.Setup(users, state.Offset, type == CovergirlType.None);

            /*
             * New covergirls will have undefined proportions, so we find the width and height of the new texture
             * after it is set and fit the image accordingly
             */
            this.StartCoroutine(this.SetBackground(this.BackgroundImage, this.AspectFitter));
        }

        private IEnumerator SetBackground(Image image, AspectRatioFitter fitter)
        {
            do
            {
                // This waits at least one frame, then until a sprite is set. It ends only then or
                // when ResetState stops it. For example, a 1080×1920 texture gives an aspect ratio
                // of 0.5625.
                yield return null;
            } while (image.sprite == null);

            fitter.aspectRatio = (float)image.mainTexture.width / (float)image.mainTexture.height;
        }

        private void ResetState()
        {
            this.StopAllCoroutines();
            if (this.currentState != null)
            {
                this.currentState.SetActive(false);
            }
        }

        public override void Shutdown()
        {
            // Trigger for the onboarding event system.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, this.WidgetName));

            base.Shutdown();
            this.ResetState();
            this.ScrollView.Reset();
            this.topUser.Reset();
        }

        [Serializable]
        public class CovergirlState
        {
            /// <summary>
            /// The <see cref="CovergirlType"/> the state responds to;
            /// </summary>
            public CovergirlType Type;

            /// <summary>
            /// Offset applied to the model scroll view when this state is active.
            /// </summary>
            public RectTransform Offset;

            /// <summary>
            /// The covergirl background texture.
            /// </summary>
            public WebpAsset Texture;

            /// <summary>
            /// The covergirl GameObjects to activate/deactivate when switching states.
            /// </summary>
            public GameObject[] Objects;

            public void SetActive(bool enable)
            {
                // A state with no objects simply toggles nothing.
                if (this.Objects == null)
                {
                    return;
                }

                for (int i = 0; i < this.Objects.Length; i++)
                {
                    ActiveGameObjectManager.Instance.SetActive(this.Objects[i], enable);
                }
            }
        }

        [Serializable]
        public class FilterButton
        {
            public Text Text;
            public Button Button;
            public GameObject FocusLine;

            public void Setup(string text, UnityAction callback)
            {
                this.Text.text = text;
                // Setup adds a listener without removing earlier ones, so Clear is needed before
                // reuse or both callbacks fire.
                this.Button.onClick.AddListener(callback);
            }

            public void Clear()
            {
                this.Text.text = string.Empty;
                this.Button.onClick.RemoveAllListeners();
            }
        }
    }
}
