namespace Fashionista.GUI
{
    using System;
    using System.Collections.Generic;
    using Backend.Requests;
    using Cache;
    using Events;
    using Foundation.Events;
    using Foundation.GUI;
    using Fashionista.Assets;
    using Fashionista.Collections;
    using Fashionista.Game;
    using Fashionista.GUI.Widgets;
    using Fashionista.Helpers;
    using Fashionista.Onboarding;
    using Fashionista.States;
    using Fashionista.Transition;
    using Fashionista.Users;
    using I2.Loc;
    using UnityEngine;
    using UnityEngine.UI;
    using Webp;

    /// <summary>
    /// Displays the first ranked covergirl for fashion or beauty, for the daily, weekly or monthly list.
    /// </summary>
    public class GUICovergirlDisplayWidget : GUIWidgetBase, HUDPlaceholderState.IPlaceholderWidget
    {
        /// <summary>
        /// Holds a reference to the GameObject participating as the daily background.
        /// </summary>
        public GameObject BackgroundDaily;

        /// <summary>
        /// Holds a reference to the GameObject participating as the weekly background.
        /// </summary>
        public GameObject BackgroundWeekly;

        /// <summary>
        /// Holds a reference to the GameObject participating as the all time background.
        /// </summary>
        public GameObject BackgroundAllTime;

        /// <summary>
        /// Holds a reference to the GameObject participating as the black edition logo.
        /// </summary>
        public GameObject LogoBlack;

        /// <summary>
        /// Holds a reference to the GameObject participating as the pink edition logo.
        /// </summary>
        public GameObject LogoPink;

        /// <summary>
        /// Holds a reference to the GameObject participating as the daily crown.
        /// </summary>
        public GameObject CrownDaily;

        /// <summary>
        /// Holds a reference to the GameObject participating as the weekly crown.
        /// </summary>
        public GameObject CrownWeekly;

        /// <summary>
        /// Holds a reference to the GameObject participating as the all time crown.
        /// </summary>
        public GameObject CrownAllTime;

        /// <summary>
        /// Holds a reference to the covergirl button participating as the profile button.
        /// </summary>
        public Button ProfileButton;

        /// <summary>
        /// Holds a reference to the covergirl text participating as the best of fashion or beauty.
        /// </summary>
        public Text BestOf;

        /// <summary>
        /// Holds a reference to the covergirl text participating as the user's username.
        /// </summary>
        public Text Username;

        /// <summary>
        /// Holds a reference to the covergirl text participating as the user's current like count.
        /// </summary>
        public Text Likes;

        /// <summary>
        /// Holds a reference to the doll asset holder for fashion.
        /// </summary>
        public RectTransform dollAssetHolderFashion;

        /// <summary>
        /// Holds a reference to the doll asset holder for beauty.
        /// </summary>
        public RectTransform dollAssetHolderBeauty;

        /// <summary>
        /// A callback required by the model asset.
        /// </summary>
        private Action<User> profileCallback;

        private MeshDollAsset dollAssetMesh;
        private UIAsset dollAssetUI;
        private bool isFading = false;
        private CovergirlType currentCoverGirlType;
        private Action closeState;
        private bool isCurrentReady = true;
        private List<WebpRenderer> renderers = new List<WebpRenderer>();

        private bool isFashion = true;

        /// <summary>
        /// Setups the current cover girl by type, useful for changing widget states.
        /// </summary>
        /// <param name="type">The <see cref="CovergirlType"/> for determining the model to fetch.</param>
        /// <param name="forceChange">Whether to force change the type, even if their the same type.</param>
        /// <returns>False on error, otherwise true.</returns>
        public bool SetupCurrentCoverGirl(CovergirlType type, bool forceChange = false)
        {
            // The early return skips everything below, including the background activation and the
            // readiness reset. Passing forceChange redoes the full setup for an unchanged type,
            // which is what the first entry and cache updates rely on.
            if (!forceChange && type == this.currentCoverGirlType)
            {
                return true;
            }

            // Save the type.
            this.currentCoverGirlType = type;

            // Prepare the graphical background.
            if (type == CovergirlType.FashionDaily || type == CovergirlType.BeautyDaily)
            {
                // Only the pieces for the new period are switched on here. The previous period's
                // pieces stay visible until Update finds every renderer ready and hides them, so
                // the old background is never removed before the new one can draw.
                ActiveGameObjectManager.Instance.SetActive(this.BackgroundDaily, true);
                ActiveGameObjectManager.Instance.SetActive(this.CrownDaily, true);
                ActiveGameObjectManager.Instance.SetActive(this.LogoBlack, true);
            }
            else if (type == CovergirlType.FashionWeekly || type == CovergirlType.BeautyWeekly)
            {
                ActiveGameObjectManager.Instance.SetActive(this.BackgroundWeekly, true);
                ActiveGameObjectManager.Instance.SetActive(this.CrownWeekly, true);
                ActiveGameObjectManager.Instance.SetActive(this.LogoBlack, true);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(this.BackgroundAllTime, true);
                ActiveGameObjectManager.Instance.SetActive(this.CrownAllTime, true);
                ActiveGameObjectManager.Instance.SetActive(this.LogoPink, true);
            }

            // On failure the type is already saved and the new backgrounds are already active.
            // closeState is assigned in Initialize before the first call, so it must be set before
            // this method can reach the failure path.
            TopListEntryInfo covergirlData = CovergirlHelper.GetFirstCovergirl(type);
            if (covergirlData == null)
            {
                Debug.LogErrorFormat("[GUICovergirlDisplayWidget:SetupCurrentCoverGirl] Couldn't find rank 1 user for covergirl: {0}", type);
                RequestErrorPopups.CreateRequestErrorPopup(RequestError.Timeout, null);
                this.closeState();
                return false;
            }

            this.Username.text = covergirlData.User.Stats.Name;
            // The rich text quad tag stays in front of the value. For example, a value of 120
            // gives "<quad class=\"like\"> 120".
            this.Likes.text = "<quad class=\"like\"> " + covergirlData.Value;

            string prefix = "GUIGenericText/";          
            // The label follows the widget edition in isFashion, not the passed type. A fashion
            // widget always reads "GUIGenericText/gui_t_fashion", whatever period is shown.
            string text = prefix + (isFashion ? "gui_t_fashion" : "gui_t_beauty");
            
            this.BestOf.text = ScriptLocalization.Get(text);

            // Removing the listeners first leaves exactly one handler after repeated setups. The
            // lambda captures this call's covergirlData, so the button opens the user shown last.
            // profileCallback is read at click time, so assigning it later in Initialize still
            // works.
            this.ProfileButton.onClick.RemoveAllListeners();
            this.ProfileButton.onClick.AddListener(() =>
                {
                    this.profileCallback(covergirlData.User);
                });

            // Setup the the model on the model display.
            this.SetupDoll(covergirlData);

            // The list is rebuilt on every setup. The three backgrounds are added explicitly
            // because GetComponentsInChildren skips inactive objects by default, and two of them
            // may still be inactive here.
            this.renderers.Clear();
            this.renderers.AddRange(this.GetComponentsInChildren<WebpRenderer>());
            this.renderers.Add(this.BackgroundDaily.GetComponent<WebpRenderer>());
            this.renderers.Add(this.BackgroundWeekly.GetComponent<WebpRenderer>());
            this.renderers.Add(this.BackgroundAllTime.GetComponent<WebpRenderer>());

            // Only forced changes fade. The screen fades in here and fades out in Update once the
            // renderers are ready, while a tab switch swaps without fading.
            if (forceChange)
            {
                this.isFading = true;
                TransitionManager.Instance.ForceFadeIn();
            }

            // Clearing the flag makes Update poll IsReady every frame until the new images can
            // render.
            this.isCurrentReady = false;

            return true;
        }

        /// <summary>
        /// Setup the selected cover girl for fashion or beauty.
        /// </summary>
        /// <param name="covergirlData">The <see cref="TopListEntryInfo"/> for determining what cover girl to setup.</param>
        public void SetupDoll(TopListEntryInfo covergirlData)
        {
            // Easy access to the look slot.
            UserLookSlot userLookSlot = covergirlData.User.ActiveLookSlot;

            // Fashion keeps one mesh doll, spawning it on first use and only re-dressing it
            // afterwards. The parent and scale are therefore set just once.
            if (this.isFashion)
            {
                if (this.dollAssetMesh == null)
                {
                    this.dollAssetMesh = AssetManager.Instance.SpawnDoll();
                    this.dollAssetMesh.PrepareForUI(2);
                    this.dollAssetMesh.transform.SetParent(this.dollAssetHolderFashion, false);

                    float dollSize = 500f;
                    this.dollAssetMesh.transform.localScale = new Vector3(dollSize, 1.0f, dollSize);
                }

                this.dollAssetMesh.SetupDoll(userLookSlot);
            }
            else
            {
                // Beauty respawns the portrait on every setup, so the previous portrait is
                // despawned first to keep only one under the holder.
                if (this.dollAssetUI)
                {
                    AssetManager.Instance.DespawnAsset(this.dollAssetUI);
                }

                // Create the new doll; The string argument is to avoid clones causing issues due to the cloned items animating in..
                // It's a small detail, but improves the graphical fidelity. Normally the user doll wouldn't animate in, but the assets are shared, and the cloned item does animate in..
                string uniqueID = "CovergirlBeauty" + covergirlData.User.ID;
                this.dollAssetUI = GUIHelper.CreateUIPortraitLarge(uniqueID, userLookSlot, this.dollAssetHolderBeauty);

                // The portrait may not be created. The loader is shifted 50 units down and doubled
                // in both axes only when it exists.
                if (this.dollAssetUI)
                {
                    this.dollAssetUI.UILoader.OffsetAndScaleLoader(Vector3.down * 50, new Vector2(2, 2));
                }
            }
        }

        private void OnCacheChange(EventBase eventInstance)
        {
            // The ranking may have changed under the same type, so the change is forced to
            // re-fetch it, and the redraw fades.
            this.SetupCurrentCoverGirl(this.currentCoverGirlType, true); //Force change of data.
        }

        private void OnFadeInComplete()
        {
        }

        private void OnFadeOutComplete()
        {
        }

        private void Awake()
        {
        }

        /// <summary>
        /// An empty list counts as ready. A renderer that is not ready holds the widget back only
        /// with status 0; any other status is passed over rather than waited on.
        /// </summary>
        public bool IsReady()
        {
            if (this.renderers == null)
            {
                return true;
            }

            int status;

            for (int i = 0; i < this.renderers.Count; i++)
            {
                WebpRenderer renderer = this.renderers[i];

                if (!renderer.ReadyToRender(out status))
                {
                    if (status != 0)
                    {
                        continue;
                    }

                    return false;
                }
            }

            return true;
        }

        private void Update()
        {
            if (this.isCurrentReady)
            {
                return;
            }

            if (this.IsReady())
            {
                this.isCurrentReady = true;

                // The current period's pieces were switched on in SetupCurrentCoverGirl. Here the
                // other two periods are hidden. Daily and weekly share LogoBlack, so only LogoPink
                // is hidden for them, and all-time hides LogoBlack.
                if (this.currentCoverGirlType == CovergirlType.FashionDaily || this.currentCoverGirlType == CovergirlType.BeautyDaily)
                {
                    ActiveGameObjectManager.Instance.SetActive(this.BackgroundWeekly, false);
                    ActiveGameObjectManager.Instance.SetActive(this.BackgroundAllTime, false);
                    ActiveGameObjectManager.Instance.SetActive(this.LogoPink, false);
                    ActiveGameObjectManager.Instance.SetActive(this.CrownWeekly, false);
                    ActiveGameObjectManager.Instance.SetActive(this.CrownAllTime, false);
                }
                else if (this.currentCoverGirlType == CovergirlType.FashionWeekly || this.currentCoverGirlType == CovergirlType.BeautyWeekly)
                {
                    ActiveGameObjectManager.Instance.SetActive(this.BackgroundDaily, false);
                    ActiveGameObjectManager.Instance.SetActive(this.BackgroundAllTime, false);
                    ActiveGameObjectManager.Instance.SetActive(this.LogoPink, false);
                    ActiveGameObjectManager.Instance.SetActive(this.CrownDaily, false);
                    ActiveGameObjectManager.Instance.SetActive(this.CrownAllTime, false);
                }
                else
                {
                    ActiveGameObjectManager.Instance.SetActive(this.BackgroundDaily, false);
                    ActiveGameObjectManager.Instance.SetActive(this.BackgroundWeekly, false);
                    ActiveGameObjectManager.Instance.SetActive(this.LogoBlack, false);
                    ActiveGameObjectManager.Instance.SetActive(this.CrownDaily, false);
                    ActiveGameObjectManager.Instance.SetActive(this.CrownWeekly, false);
                }

                // The fade out runs once, 0.2 seconds long, and only after a forced change that
                // faded in.
                if (this.isFading)
                {
                    TransitionManager.Instance.FadeOut(0.2f, this.OnFadeOutComplete);
                    this.isFading = false;
                }
            }
        }

        public override void Shutdown()
        {
            if (this.dollAssetMesh)
            {
                AssetManager.Instance.DespawnAsset(this.dollAssetMesh);
            }

            if (this.dollAssetUI)
            {
                AssetManager.Instance.DespawnAsset(this.dollAssetUI);
            }

            // This matches the Subscribe at the end of Initialize.
            EventManager.Instance.Unsubscribe("CacheDataUpdated", this.OnCacheChange);

            // Trigger for the onboarding event system.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, this.WidgetName));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.IsUnlocked, 25));

            base.Shutdown();
        }

        public void Initialize(HUDPlaceholderState state, HUDPlaceholderState.WidgetPayload payload)
        {
            // Support both Fashion and Beauty editions of this widget..
            CovergirlShowcasePayload pay = payload as CovergirlShowcasePayload;
            // The payload is cast with "as", so a payload of another type is null and throws here.
            // isFashion must be set before the first setup, because the label and SetupDoll read
            // it.
            this.isFashion = pay.EnterAsFashion;

            // We need to be able to close this state, even when the widget has loaded.
            this.closeState = () =>
            {
                state.ClosePlaceholder();
            };

            BottombarScrollView scrollView = pay.Bottombar;

            if (this.isFashion)
            {
                // On failure the placeholder is already closed, so no buttons, profile callback or
                // cache subscription are added.
                if (!this.SetupCurrentCoverGirl(CovergirlType.FashionDaily, true))
                {
                    return;
                }

                scrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Daily, () =>
                {
                    // The tab actions do not force, so tapping the tab already shown does nothing.
                    this.SetupCurrentCoverGirl(CovergirlType.FashionDaily);
                });

                scrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Weekly, () =>
                {
                    this.SetupCurrentCoverGirl(CovergirlType.FashionWeekly);
                }, 1);

                scrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Monthly, () =>
                {
                    this.SetupCurrentCoverGirl(CovergirlType.FashionMonthly);
                }, 2);
            }
            else
            {
                if (!this.SetupCurrentCoverGirl(CovergirlType.BeautyDaily, true))
                {
                    return;
                }

                scrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Daily, () =>
                {
                    this.SetupCurrentCoverGirl(CovergirlType.BeautyDaily);
                });

                scrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Weekly, () =>
                {
                    this.SetupCurrentCoverGirl(CovergirlType.BeautyWeekly);
                }, 1);

                scrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.Monthly, () =>
                {
                    this.SetupCurrentCoverGirl(CovergirlType.BeautyMonthly);
                }, 2);
            }

            this.profileCallback = (x) =>
            {
                state.GoToHudState(HUDMenuStates.Profile, new HUDProfileState.Params(x));
            };

            scrollView.AddBackButtonSoundCallback();
            scrollView.BackButton.onClick.AddListener(() =>
            {
                state.ClosePlaceholder();
            });

            // Entry uses an edition-suffixed ID, for example WidgetName + "Fashion", while
            // Shutdown reports exit with the bare WidgetName.
            string eventID = WidgetName + (this.isFashion ? "Fashion" : "Beauty");
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetEnter, eventID));
            // Subscribing last means the early failure returns leave no subscription behind.
            EventManager.Instance.Subscribe("CacheDataUpdated", this.OnCacheChange);
        }

        public static HUDPlaceholderState.WidgetPayload CreatePayload(bool enterAsFashion)
        {
            return new CovergirlShowcasePayload { EnterAsFashion = enterAsFashion };
        }

        public class CovergirlShowcasePayload : HUDPlaceholderState.WidgetPayload
        {
            public bool EnterAsFashion;
        }
    }
}
