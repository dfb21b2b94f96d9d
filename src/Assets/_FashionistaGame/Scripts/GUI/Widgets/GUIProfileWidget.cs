/*
 * Shows a user's profile. SetupWidget stores the user, then fills the friend icon, crown awards,
 * background, fame level, top-list info, doll and like button from it. The widget switches between
 * a fashion view, with a 3D mesh doll and fashion crown counts, and a beauty view, with a UI
 * portrait and beauty crown counts. showingFashion records which view is shown and decides what
 * SetupDoll and SetupCrownAwards build. Liking sends a backend request guarded by a loading popup,
 * and its callback updates the like cache and the displayed count.
 */
namespace Fashionista.GUI.Widgets
{
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    using Foundation.GUI;
    using Foundation.Events;

    using Fashionista.Users;
    using Fashionista.Assets;
    using Fashionista.GUI.Helpers;
    using Fashionista.GUI.Buttons;
    using Fashionista.GUI.Popups;
    using Fashionista.Collections;

    public class GUIProfileWidget : GUIWidgetBase
    {
        public GUIToplistInfo toplistInfo;
        public Text LevelText;
        public Transform DollHolder;
        public FriendIconButton FriendIconButton;
        public Button LikeButton;
        public GameObject BackgroundObject;
        public Webp.WebpSpriteRenderer BackgroundSpriteRenderer;
        public AspectRatioFitter BackgroundFitter;
        public Image BackgroundImage;
        public GUICrownAwards Daily;
        public GUICrownAwards Weekly;
        public GUICrownAwards Monthly;
        public GUICrownAwards AllTime;
        public WebpAsset VIPBackground;
        public GameObject VIPBadge;
        public GameObject GuiElements;
        public RectTransform BeautyDollRect;

        /// <summary>
        /// SetupDoll despawns the other view's doll before building its own, and Shutdown despawns
        /// whichever one is present.
        /// </summary>
        UIAsset modelDollUI;
        MeshDollAsset modelDollMesh;
        /// <summary>
        /// Starts true, which is why SetupWidget forces SwitchToFashion: an unforced call would
        /// return early and spawn no doll.
        /// </summary>
        bool showingFashion = true;
        /// <summary>
        /// Non-null while a like request is outstanding, and doubles as the guard against sending a
        /// second one.
        /// </summary>
        BasicPopup loadingPopup;
        User model;

        public void SetupWidget(User model)
        {
            // Stored first, because SetupCrownAwards, SetupDoll and the like handlers all read
            // this field.
            this.model = model;

            // Matching stats IDs identify the local player's own profile, where the befriend and
            // like buttons are hidden.
            bool myProfile = model.Stats.ID == UserManager.LocalPlayer.Stats.ID;
            if (myProfile)
            {
                Game.ActiveGameObjectManager.Instance.SetActive(FriendIconButton.gameObject, false);
                Game.ActiveGameObjectManager.Instance.SetActive(LikeButton.gameObject, false);
            }
            else
            {
                // friend icon
                Game.ActiveGameObjectManager.Instance.SetActive(FriendIconButton.gameObject, true);

                FriendStatus friendStatus;
                Cache.FriendCache.TryGetFriendStatus(model.Stats.ID, out friendStatus);

                FriendIconButton.SetupFriend(model, friendStatus);
            }

            SetupCrownAwards();
           
            bool isVIP = model.Stats.IsVIP;
            SetBackground(model, false); // don't use vip background
            Game.ActiveGameObjectManager.Instance.SetActive(VIPBadge, isVIP);

            LevelText.text = model.Stats.FameLevel.ToString();

            toplistInfo.SetUserInfo(model, true);

            SwitchToFashion(true);

            SetupLikeButton(model.ID);
        }

        /// <summary>
        /// Falls back in steps. A missing apartment template is logged and the method returns,
        /// leaving the previous background. If CityManager cannot supply the template's image, the
        /// VIP background is used when vip is set. Otherwise the apartment for the user's city and
        /// tier is used, or a fixed default apartment when that lookup fails.
        /// </summary>
        private void SetBackground(User model, bool vip)
        {
            var apartmentData = Database.ApartmentModule.GetApartmentTemplate(model.CurrentApartmentBackgroundId);
            if(apartmentData == null)
            {
                Debug.LogErrorFormat("[GUIProfileWidget] Background Template of background id '{0}' not found", model.CurrentApartmentBackgroundId);
                return;
            }

            WebpAsset background = Game.CityManager.Instance.GetApartmentBackground(apartmentData.Image);

            if (background == null)
            {
                if (vip)
                {
                    background = VIPBackground;
                }
                else
                {
                    Game.ApartmentInfo info = Game.CityManager.Instance.Apartment(model.CurrentCityID, model.CurrentApartmentTier);

                    //Default Apartment if fail
                    if (info == null)
                    {
                        info = Game.CityManager.Instance.Apartment(2, 1);
                    }

                    background = info.Background;
                }
            }

            BackgroundSpriteRenderer.ExternalSetImage(background);

            // The fitter is set from a coroutine that waits until the image has a sprite.
            StartCoroutine(SetBackgroundAspect(BackgroundImage, BackgroundFitter));
        }

        /// <summary>
        /// Yields at least one frame, then keeps yielding each frame until a sprite is set, and
        /// finally sets the aspect to texture width over height; for example, 1024 by 768 gives
        /// about 1.33. If no sprite ever arrives, it waits until Shutdown stops all coroutines.
        /// </summary>
        IEnumerator SetBackgroundAspect(Image image, AspectRatioFitter fitter)
        {
            do
            {
                yield return null;
            }
            while (image.sprite == null);

            fitter.aspectRatio = (float)image.mainTexture.width / (float)image.mainTexture.height;
        }

        void SetupDoll()
        {
            if(showingFashion)
            {
                if (modelDollUI)
                {
                    AssetManager.Instance.DespawnAsset(modelDollUI);
                    modelDollUI = null;
                }
                
                // Mesh doll for the fashion view, parented without keeping its world position so
                // that it sits in DollHolder's space.
                modelDollMesh = AssetManager.Instance.SpawnDoll("ApartmentDoll", model.ActiveLookSlot, true, false);
                modelDollMesh.transform.SetParent(DollHolder, false);
                const float scale = 440f;
                const float yTran = 150f;
                // x and z are scaled by 440 while y stays at 1, and the doll is raised 150 units
                // from the position it got when parented.
                modelDollMesh.transform.localScale = new Vector3(scale, 1, scale);
                modelDollMesh.transform.localPosition = modelDollMesh.transform.localPosition + new Vector3(0f, yTran, 0f);
                modelDollMesh.PrepareForUI(3);
            }
            else
            {
                if (modelDollMesh)
                {
                    AssetManager.Instance.DespawnAsset(modelDollMesh);
                    modelDollMesh = null;
                }

                // The beauty view uses a large UI portrait placed in BeautyDollRect.
                modelDollUI = GUIHelper.CreateUIPortraitLarge("ProfileDollFashion", model.ActiveLookSlot, BeautyDollRect);
            }
        }

        /// <summary>
        /// The same four crown widgets show either fashion or beauty win counts, chosen by
        /// showingFashion, so this must run after the mode changes.
        /// </summary>
        public void SetupCrownAwards()
        {
            UserStats modelStats = model.Stats;
            if (showingFashion)
            {
                Daily.SetCrown(Fashionista.Cache.CovergirlType.FashionDaily, modelStats.CovergirlFashionDailyWins);
                Weekly.SetCrown(Fashionista.Cache.CovergirlType.FashionWeekly, modelStats.CovergirlFashionWeeklyWins);
                Monthly.SetCrown(Fashionista.Cache.CovergirlType.FashionMonthly, modelStats.CovergirlFashionMonthlyWins);
                AllTime.SetCrown(Fashionista.Cache.CovergirlType.FashionAlltime, modelStats.CovergirlFashionAlltimeWins);
            }
            else
            {
                Daily.SetCrown(Fashionista.Cache.CovergirlType.BeautyDaily, modelStats.CovergirlBeautyDailyWins);
                Weekly.SetCrown(Fashionista.Cache.CovergirlType.BeautyWeekly, modelStats.CovergirlBeautyWeeklyWins);
                Monthly.SetCrown(Fashionista.Cache.CovergirlType.BeautyMonthly, modelStats.CovergirlBeautyMonthlyWins);
                AllTime.SetCrown(Fashionista.Cache.CovergirlType.BeautyAlltime, modelStats.CovergirlBeautyAlltimeWins);
            }
        }

        public void SwitchToFashion(bool forceUpdate = false)
        {
            // A call for the mode already shown does nothing unless forced, which avoids
            // respawning the doll.
            if (!forceUpdate && showingFashion)
            {
                return;
            }

            showingFashion = true;
            SetupDoll();
            SetupCrownAwards();
        }

        public void SwitchToBeauty(bool forceUpdate = false)
        {
            // Same early return as SwitchToFashion, for the beauty view.
            if (!forceUpdate && !showingFashion)
            {
                return;
            }

            showingFashion = false;
            SetupDoll();
            SetupCrownAwards();
        }

        void ShowCollection(UserCollectionSlot collection)
        {
            // Any existing ViewCollection widget is destroyed first so only one exists at a time;
            // the back button destroys the new one.
            string widgetname = "ViewCollection";
            if (widgetManager.WidgetExists(widgetname))
            {
                widgetManager.DestroyWidget(widgetname);
            }
            var widget = WidgetManager.CreateWidget(widgetname, 3) as GUIViewCollectionWidget;

            widget.SetupModels(collection, 4);
            widget.BackButton.onClick.AddListener(() =>
            {
                WidgetManager.DestroyWidget(widget.WidgetName);
            });
        }

        void SetupLikeButton(int userId)
        {
            // Disabled when the cache already lists this user as liked. Old listeners are removed
            // so that calling SetupWidget again does not send one request per call.
            LikeButton.interactable = !Cache.LikedUserCache.HasLikedUser(userId);
            LikeButton.onClick.RemoveAllListeners();
            LikeButton.onClick.AddListener(() =>
            {
                StartLikeRequest(userId);
            });
        }

        void StartLikeRequest(int userId)
        {
            // A tap while a request is still outstanding is ignored.
            if(loadingPopup != null)
            {
                return;
            }

            loadingPopup = LoadingPopup.Create(false);
            // loadingPopup stays set until OnLikeRequestCallback runs.
            Fashionista.Helpers.RequestBuilder.UserLikeUser(new Backend.Requests.UserLikeUserSendData(userId), OnLikeRequestCallback);
        }

        void OnLikeRequestCallback(Backend.Requests.RequestResult result)
        {
            // Removing the popup first clears the guard on every path, including the early error
            // returns below.
            if(loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(loadingPopup);
                loadingPopup = null;
            }

            // A transport error and a backend error in the parsed reply each show their own popup
            // and stop processing.
            if(result.Error != Backend.Requests.RequestError.NoError)
            {
                Debug.LogErrorFormat("[GUIProfileWidget:OnLikeRequestCallback]: Request Error: {0}", result.Error);
                Fashionista.Helpers.RequestErrorPopups.CreateRequestErrorPopup(result.Error);
                return;
            }

            Backend.Requests.UserLikeUserResultData resultData;
            var backendError = Fashionista.Helpers.RequestParser.UserLikeUser(result.Json, out resultData);

            if(backendError != Backend.Requests.BackendError.NoError)
            {
                Debug.LogFormat("[GUIProfileWidget:OnLikeRequestCallback]: Error when liking user, Error: {0} Json Result: {1}", backendError, result.Json);
                Fashionista.Helpers.RequestErrorPopups.CreateBackendErrorPopup(backendError);
                return;
            }

            var results = resultData.Results;
            if(results == null)
            {
                return;
            }

            // A reply can hold several per-user results; null entries are skipped.
            for(int i = 0; i < results.Length; ++i)
            {
                var singleResult = results[i];
                if (singleResult == null) continue;

                // AlreadyLiked counts as success for the cache, so the button stays disabled, but
                // only a fresh like adds to the shown count. A user with 10 likes shows 11 after
                // NoError and still 10 after AlreadyLiked.
                if (singleResult.Error == Backend.Requests.BackendError.NoError || singleResult.Error == Backend.Requests.BackendError.AlreadyLiked)
                {
                    Cache.LikedUserCache.AddUserLike(singleResult.UserId);

                    // The display is updated only when the result is for the user held by the
                    // friend icon.
                    if(FriendIconButton && FriendIconButton.AssignedFriend != null && FriendIconButton.AssignedFriend.ID == singleResult.UserId)
                    {
                        if (singleResult.Error == Backend.Requests.BackendError.NoError)
                        {
                            ++FriendIconButton.AssignedFriend.Data.likes;
                        }

                        LikeButton.interactable = false;

                        toplistInfo.SetUserInfo(FriendIconButton.AssignedFriend, true);
                    }
                }
                else
                {
                    Debug.LogFormat("[GUIProfileWidget:OnLikeRequestCallback]: Error when liking user: {1}, Error: {0}", singleResult.Error, singleResult.UserId);
                }
            }
        }
        
        public override void Shutdown()
        {
            // After the base shutdown, stopping coroutines ends an aspect wait that may still be
            // running, and whichever doll exists is despawned.
            base.Shutdown();

            StopAllCoroutines();

            if (modelDollMesh)
            {
                AssetManager.Instance.DespawnAsset(modelDollMesh);
            }
            if (modelDollUI)
            {
                AssetManager.Instance.DespawnAsset(modelDollUI);
            }
        }
    }
}
