/*
 * Shows one user's avatar tile: a portrait under ImageHolder, level and name text, a click
 * callback on ProfileButton, a VIP badge, look-slot highlights, and covergirl crown and rim
 * overlays. Each SetupFor method fills only the parts its screen needs, from a User, a look slot
 * or an EnlistedModel. Every picture method starts with Clear, which despawns the old portrait and
 * hides crown and rim, so overlays must be set after the picture. The live portrait is held in
 * uiAsset, which AvatarReady and Clear read.
 */
using Fashionista.Assets;
using Fashionista.Cache;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Fashionista.Users;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers
{
    public class ModelAvatar : MonoBehaviour
    {
        /// <summary>
        /// A set of overlay objects where this helper shows one at a time, picked by a 1-based
        /// number.
        /// </summary>
        [Serializable]
        class CovergirlAssets
        {
            [SerializeField]
            GameObject[] assets;
            /// <summary>
            /// Array position of the object last shown, or -1 when none is shown, so Reset needs to
            /// hide only that one.
            /// </summary>
            int lastActivated = -1;
            public void EnableGO(int index)
            {
                // Callers pass 1-based numbers, so 1 shows assets[0], while 0 or a number past the
                // array length shows nothing. The previous object is not hidden here, so callers
                // call Reset first.
                index--;
                if (index >= 0 && index < assets.Length)
                {
                    lastActivated = index;
                    assets[index].SetActive(true);
                }
            }

            public void Reset()
            {
                if (lastActivated != -1)
                {
                    assets[lastActivated].SetActive(false);
                    lastActivated = -1;
                }
            }

        }
        [SerializeField]
        RectTransform ImageHolder;
        [SerializeField]
        Text levelText;
        [SerializeField]
        Text Username;
        [SerializeField]
        Button ProfileButton;

        /// <summary>
        /// Portrait currently under ImageHolder, or null when none was created or creation failed.
        /// </summary>
        UIAsset uiAsset;
        
        [SerializeField]
        GameObject lookslotInactive;
        [SerializeField]
        GameObject lookslotActive;

        [SerializeField]
        GameObject vipBadge;

        [SerializeField]
        CovergirlAssets toplistCrown;

        [SerializeField]
        CovergirlAssets toplistFrames;

        public Button MainButton { get { return ProfileButton; } }
        /// <summary>
        /// Unity's overloaded equality treats an unassigned or destroyed Text as default, so this
        /// returns null rather than throwing.
        /// </summary>
        public GameObject LevelText { get { return levelText != default(Text) ? levelText.transform.gameObject : null; } }

        enum ModelAvatarState
        {
            Profile,
            Selected,
            NotSelected,
        };

        public void SetupForProfile(User user, UnityAction callback, bool showToplistCrown = false, bool player = false)
        {
            SetLevel(user.Stats.FameLevel);

            if (callback != null)
                SetCallback(callback);

            // For the player, an existing portrait is kept. Otherwise a new one is built, which
            // also clears crown and rim, so SetCovergirlRim must run after it.
            if (!player || (player && uiAsset == default(UIAsset)))
                SetPicture(user);

            ActiveGameObjectManager.Instance.SetActive(vipBadge, user.Stats.IsVIP);

            SetCovergirlRim(user.Stats);
        }

        public void SetupForVIP(User user)
        {
            SetPicture(user);

            ActiveGameObjectManager.Instance.SetActive(vipBadge, true);
        }

        public void SetupForModelAgency(string name, PlayerLookSlot lookSlot, UnityAction callback)
        {
            if (callback != null)
                SetCallback(callback);

            // A locked slot builds no portrait, so any earlier portrait stays shown.
            if (lookSlot.IsLocked == false)
            {
                SetPicture(name, lookSlot);
            }

            if (LevelText != default(GameObject))
                ActiveGameObjectManager.Instance.SetActive(LevelText, false);
        }
        public void SetupForStyleFriendsNews(string name, EnlistedModel model, UnityAction callback)
        {
            if (callback != null)
                SetCallback(callback);

            // The callback is wired before this return, so an empty entry is still clickable but
            // shows no picture, level or name.
            if (model == default(EnlistedModel))
                return;

            SetPicture(name, model.User.ActiveLookSlot);
           
            SetLevel(model.User.Stats.FameLevel);
            if (Username)
            {
                Username.text = model.User.Stats.Name ?? string.Empty;
            }
        }

        public void SetupForShowcase(User user, UnityAction callback)
        {
            SetLevel(user.Stats.FameLevel);

            if (callback != null)
                SetCallback(callback);

            SetPicture(user);

            if (Username)
            {
                Username.text = user.Stats.Name ?? string.Empty;
            }
        }

        public void SetupForCatwalk(User user, ShowcaseEvent showcase = null)
        {
            // With a showcase, the name becomes "name:id". For example, user name X with
            // ShowcaseId 7 gives "X:7".
            var name = showcase == default(ShowcaseEvent) ? user.Stats.Name : string.Format("{0}:{1}",user.Stats.Name, showcase.ShowcaseId);
            SetPictureLarge(name, user.ActiveLookSlot);

            ActiveGameObjectManager.Instance.SetActive(LevelText, false);
        }

        public void Selected(bool selected)
        {
            ActiveGameObjectManager.Instance.SetActive(lookslotInactive, !selected);
            ActiveGameObjectManager.Instance.SetActive(lookslotActive, selected);
        }

        public void SetCallback(UnityAction callback)
        {
            // Removing first leaves one runtime listener, so reusing an avatar does not stack
            // callbacks. Inspector-set listeners are not removed by this call.
            ProfileButton.onClick.RemoveAllListeners();
            ProfileButton.onClick.AddListener(callback);
        }

        public void SetCovergirlRim(UserStats stats)
        {
            // All-time wins outrank weekly wins, and weekly outrank daily. Beauty wins pick the
            // same fashion rim, so 0 all-time, 2 weekly and 5 daily wins gives FashionWeekly. With
            // no wins, nothing changes and any shown rim remains.
            if(stats.CovergirlFashionAlltimeWins > 0 || stats.CovergirlBeautyAlltimeWins > 0)
            {
                SetRim(CovergirlType.FashionAlltime);
            }
            else if(stats.CovergirlFashionWeeklyWins > 0 || stats.CovergirlBeautyWeeklyWins > 0)
            {
                SetRim(CovergirlType.FashionWeekly);
            }
            else if (stats.CovergirlFashionDailyWins > 0 || stats.CovergirlBeautyDailyWins > 0)
            {
                SetRim(CovergirlType.FashionDaily);
            }
        }

        public void SetRim(CovergirlType type)
        {
            toplistFrames.Reset();
            // The enum's numeric value serves as EnableGO's 1-based position.
            toplistFrames.EnableGO((int)type);
        }

        public void SetCrown(CovergirlType type)
        {
            SetCrown((int)type);
        }

        /// <summary>
        /// Rank 1 shows the first crown, while rank 0 only hides the current one.
        /// </summary>
        public void SetCrown(int rank)
        {
            toplistCrown.Reset();
            toplistCrown.EnableGO(rank);
        }

        public void SetPicture(User user)
        {
            SetPicture(user.Stats.Name ?? string.Empty, user.ActiveLookSlot);
        }

        public void SetPicture(string name, UserLookSlot lookSlot)
        {
            Clear();

            var uiAsset = GUIHelper.CreateUIPortrait(name, lookSlot, ImageHolder, null);

            // On failure, uiAsset stays null from Clear, so AvatarReady returns false.
            if (uiAsset == default(UIAsset))
                return;

            this.uiAsset = uiAsset;

            // Using the portrait's Image as target graphic makes the button's press and hover
            // tints apply to the picture.
            if (this.uiAsset != null && ProfileButton)
                ProfileButton.targetGraphic = this.uiAsset.GetComponent<Image>();
        }

        public void SetPictureLarge(string name, UserLookSlot lookSlot)
        {
            Clear();

            var uiAsset = GUIHelper.CreateUIPortraitLarge(name, lookSlot, ImageHolder, null);

            if (uiAsset == default(UIAsset))
                return;

            this.uiAsset = uiAsset;

            if (this.uiAsset != null && ProfileButton)
                ProfileButton.targetGraphic = this.uiAsset.GetComponent<Image>();
        }

        public void SetPicturePose(string name, UserLookSlot lookSlot)
        {
            Clear();

            var uiAsset = GUIHelper.CreateUIPose(name, lookSlot, ImageHolder, null);

            if (uiAsset == default(UIAsset))
                return;

            this.uiAsset = uiAsset;

            if (this.uiAsset != null && ProfileButton)
                ProfileButton.targetGraphic = this.uiAsset.GetComponent<Image>();
        }

        public void SetLevel(int level)
        {
            levelText.text = level.ToString();
        }

        public bool AvatarReady()
        {
            // With no portrait the avatar is not ready; otherwise readiness comes from the
            // portrait's ImageReady.
            if (uiAsset == default(UIAsset))
                return false;

            return uiAsset.ImageReady();

        }
        public void Clear()
        {
            // Unity's bool conversion treats a destroyed portrait as absent, so it is skipped
            // rather than despawned.
            if (uiAsset)
            {
                AssetManager.Instance.DespawnAsset(uiAsset);
                uiAsset = null;
            }

            toplistCrown.Reset();
            toplistFrames.Reset();
        }
    }
}
