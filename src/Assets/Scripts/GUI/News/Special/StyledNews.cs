/*
 * Half-width news entry that, once the agency button is unlocked, fetches unrated agency vote
 * entries and shows the first unrated entry's model as a portrait doll, with a button to the
 * agency screen. Validation starts the request on its first call and reports valid while the
 * request is running. The callback either fills the entry or marks it invalid and asks the context
 * to remove it.
 */
using System.Linq;
using Fashionista.Assets;
using Fashionista.Game.Agency;
using Fashionista.GUI.Helpers;
using Fashionista.States;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Fashionista.GUI.News {
    public class StyledNews : TextAndButtonNews {
        [SerializeField]
        private RectTransform dollHolder;

        private UIAsset dollAsset;
        private AgencyVoteEntry voteEntry;
        private System.DateTime lastCheck;

        public override void OnEnter(Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context) {
            // Validate has to run first: it starts the loader with background fading turned off,
            // so the request callback decides when the loader fades.
            scaleBackgroundOnEnter = false;

            base.OnEnter(player, state, widget, context);

            Validate();

            ScaleBackground(true);

            // Removes the entry at once when the agency is still locked.
            if (!Valid) {
                newsContext.UpdateElements();
            }
        }

        private void OnGetUnratedComplete(AgencyVoteEntry[] entries, Backend.Requests.RequestCallbackResult result) {
            // Unity's overloaded null check catches a destroyed component; an inactive one is
            // skipped as well.
            if (this == null || !isActive) {
                return;
            }

            loader.ReadyToFade();

            // A missing or empty response, a result other than Ok, or every entry already rated
            // makes the entry invalid.
            var failed = entries == null || entries.Length == 0 || result != Backend.Requests.RequestCallbackResult.Ok;

            if (!failed) {
                voteEntry = entries.FirstOrDefault(x => !x.HasRated);
                failed = voteEntry == null;
            }

            if (failed) {
                Valid = false;
                newsContext.UpdateElements();
                return;
            }

            SetButtonListener(GoToAgency);

            CreateDoll(voteEntry.Model);

            lastCheck = System.DateTime.UtcNow;

            UpdateGui();
        }

        void GoToAgency() {
            newsState.GoToState("ModelAgencyState", null);
            Fashionista.Leveling.UnlockManager.Instance.AddPlaceVisited("modelAgency");
        }

        void CreateDoll(User user) {
            if (user == null) {
                return;
            }
            RemoveDoll();

            dollAsset = GUIHelper.CreateUINewsPortraitFashion(Name, user.ActiveLookSlot, dollHolder);
        }

        void RemoveDoll() {
            if (dollAsset) {
                AssetManager.Instance.DespawnAsset(dollAsset);
                dollAsset = null;
            }
        }

        public override NewsElementSizeType SizeType() {
            return NewsElementSizeType.HalfWidth;
        }

        /// <summary>
        /// Clearing voteEntry, together with the base despawning the loader, means the next
        /// Validate sends a fresh request.
        /// </summary>
        public override void Reset() {
            base.Reset();
            voteEntry = null;
            RemoveDoll();
        }

        public override void UpdateGui() {}

        public override bool Validate() {
            var result = Leveling.UnlockManager.Instance.IsButtonUnlocked(Game.ButtonType.Agency) && EntriesValidation();

            Valid = result;

            return result;
        }

        /// <summary>
        /// No loader means no request yet, so one is started and the entry counts as valid until it
        /// answers.
        /// </summary>
        private bool EntriesValidation() {
            if (!loader) {
                StartLoader();
                AgencyManager.Instance.GetUnratedEntries(OnGetUnratedComplete);
                return true;
            } else if (loader.IsLoading) {
                return true;
            }

            if (voteEntry != null) {
                return true;
            }
            
            return false;
        }
    }
}
