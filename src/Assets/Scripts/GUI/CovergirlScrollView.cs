/*
 * Feeds a list of top-list entries into a recycling scroll view and fills pooled templates as rows
 * appear. Setup stores the entries, tops up the template pool to the number of visible items, and
 * registers SetupTemplate and RemoveTemplate as the create and destroy callbacks. Templates then
 * move between an inactive queue and an active list through ScrollViewHelper.
 */
using Fashionista.Cache;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using Foundation.GUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.GUI {
    public class CovergirlScrollView : ScrollView {
        #region Properties
        public Action<Fashionista.Users.User> ProfileCallback { get; private set; }
        #endregion Properties

        #region Member Variables
        /// <summary>
        /// Chooses whether each row is filled as a top model or as a covergirl with no covergirl
        /// type.
        /// </summary>
        private bool setupAsModels;
        private List<TopListEntryInfo> listUsers = new List<TopListEntryInfo>();
        private Queue<CovergirlScrollViewTemplate> inactiveTemplates = new Queue<CovergirlScrollViewTemplate>();
        private List<CovergirlScrollViewTemplate> activeTemplates = new List<CovergirlScrollViewTemplate>();
        #endregion Member Variables

        #region Public Methods
        public void SetupCallback(Action<User> profileCallback) {
            ProfileCallback = profileCallback;
        }

        public void Setup(IEnumerable<TopListEntryInfo> topModels, RectTransform offsetTransform, bool setupAsModels) {
            this.setupAsModels = setupAsModels;

            listUsers.Clear();

            if (topModels != null) {
                listUsers.AddRange(topModels);
            }

            Setup(listUsers.Count, offsetTransform);
        }

        private void Setup(int count, RectTransform offsetTransform) {
            UpdateScrollHandling(count, false, offsetTransform);
            
            // Only the missing templates are spawned. With 6 visible items, 2 queued and 3 active,
            // one template is spawned. Nothing is removed here, so the pool only grows.
            int shortage = numberOfItemsToShow - (inactiveTemplates.Count + activeTemplates.Count);

            if (shortage > 0) { 
                ScrollViewHelper.SpawnItems(inactiveTemplates, shortage, GUIManager.Instance.SpawnCovergirlTemplate, InactiveContainer);
            }

            createButtonCallback = SetupTemplate;
            destroyButtonCallback = RemoveTemplate;
        }

        private void SetupTemplate(int id, bool lastItem) {
            if (listUsers.Count == 0) {
                return;
            }

            var template = ScrollViewHelper.GetAndAddToList(inactiveTemplates, activeTemplates, currentScrollView.Container);
            template.SortId = id;

            // The id is both the row's index into listUsers and its SortId.
            TopListEntryInfo info = listUsers[id];

            if (setupAsModels) {
                template.SetupTopModel(info);
            }
            else {
                template.SetupCovergirl(info, CovergirlType.None);
            }

            template.SetCallbacks(ProfileCallback);
            
            // Sorting when the last item is set up makes the hierarchy order follow SortId.
            if (lastItem) {
                ScrollViewHelper.SortScrollViewTemplates(activeTemplates);
            }
        }
        
        private void RemoveTemplate(int id) {
            // An id with no active template gives -1, which the helper logs and ignores.
            int index = activeTemplates.FindIndex(x => x.SortId == id);

            ScrollViewHelper.ResetAndAddToQueue(inactiveTemplates, activeTemplates, index, InactiveContainer);
        }

        public override void Clear() {
            base.Clear();

            // Active templates go back to the inactive queue and stay pooled, while the stored
            // entries are kept.
            ScrollViewHelper.ClearTemplates(inactiveTemplates, activeTemplates, InactiveContainer);
        }

        public override void Reset() {
            base.Reset();

            // Unlike Clear, this hands every template back to the GUIManager pool and drops the
            // stored entries.
            ScrollViewHelper.ResetScrollView(inactiveTemplates, activeTemplates, GUIManager.Instance.DespawnResetable);

            listUsers.Clear();
        }
        #endregion Public Methods
    }
}
