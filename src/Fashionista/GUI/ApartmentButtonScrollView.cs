/*
 * Fills a scroll view with one background button per apartment template from the database, reusing
 * a pool of buttons rather than creating one per template. Setup loads the template array, sizes
 * the scroll handling, and spawns only enough buttons into the inactive queue to cover the number
 * of items shown. The base ScrollView reaches SetupTemplate and RemoveTemplate through
 * createButtonCallback and destroyButtonCallback, which move buttons between the inactive queue
 * and the active list, keyed by sort id. Each button receives UpdateButtons as its toggle
 * callback, so one selection updates all shown buttons.
 */
namespace Fashionista.GUI
{
    using System.Collections.Generic;
    using UnityEngine;

    using Users;
    using Database;
    using Game;
    using Helpers;
    using Buttons;
    using Foundation.GUI;

    public class ApartmentButtonScrollView : ScrollView
    {
        /// <summary>
        /// Filled by the public Setup and indexed directly by the scroll item id, so ids must stay
        /// within 0..Length-1.
        /// </summary>
        private ApartmentTemplate[] apartmentTemplates;
        /// <summary>
        /// Spawned buttons not currently in use, parked under InactiveContainer until needed.
        /// </summary>
        private Queue<BackgroundButton> inactiveTemplates = new Queue<BackgroundButton>();
        /// <summary>
        /// Buttons currently in the scroll container; they are found by SortId, not by list
        /// position.
        /// </summary>
        private List<BackgroundButton> activeTemplates = new List<BackgroundButton>();

        #region Init

        public void Setup(RectTransform offsetTransform)
        {
            apartmentTemplates = Database.ApartmentModule.AllApartmentTemplates();
            int count = apartmentTemplates.Length;

            this.Setup(count, offsetTransform);
        }

        private void Setup(int count, RectTransform offsetTransform)
        {
            this.UpdateScrollHandling(count, false, offsetTransform);

            // Spawn objects while needed
            {
                // Only tops up the pool: with 8 items to show, 3 inactive and 2 active, diff is 3
                // and three buttons spawn; a repeat Setup with enough buttons spawns none.
                int diff = numberOfItemsToShow - (inactiveTemplates.Count + activeTemplates.Count);

                if (diff > 0)
                    ScrollViewHelper.SpawnItems<BackgroundButton>(inactiveTemplates, diff, GUIManager.Instance.SpawnBakgroundButton, InactiveContainer);
            }

            // Callbacks
            createButtonCallback = SetupTemplate;
            // The callbacks are assigned after the pool is filled, so items created through them
            // can take a button from the queue.
            destroyButtonCallback = RemoveTemplate;
        }

        #endregion

        #region Methods

        private ApartmentTemplate GetBackgroundData(int id) { return apartmentTemplates[id]; }

        private void SetupTemplate(int id, bool lastItem)
        {
            BackgroundButton template = ScrollViewHelper.GetAndAddToList<BackgroundButton>(inactiveTemplates, activeTemplates, currentScrollView.Container);
            // SortId ties the button to its template index; RemoveTemplate and UpdateButtons look
            // buttons up by this value.
            template.SortId = id;
            User localUser = UserManager.LocalPlayer;
            var apartment = GetBackgroundData(id);


            template.Setup(
                localUser,
                false,
                apartment,
                new BackgroundButton.OnToggleButtons(UpdateButtons),
                id
            );
        }

        /// <summary>
        /// Marks the button whose SortId equals id as selected and deselects every other active
        /// button; pooled inactive buttons are left unchanged.
        /// </summary>
        public void UpdateButtons(int id)
        {
            for (int i = 0; i < activeTemplates.Count; i++)
                activeTemplates[i].Selected(id == activeTemplates[i].SortId);
        }

        private void RemoveTemplate(int id)
        {
            // FindIndex yields -1 when no active button carries this id.
            int index = activeTemplates.FindIndex(x => x.SortId == id);

            ScrollViewHelper.ResetAndAddToQueue<BackgroundButton>(inactiveTemplates, activeTemplates, index, InactiveContainer);
        }

        #endregion

        #region Abstract ScrollView

        public override void Clear()
        {
            base.Clear();
            ScrollViewHelper.ClearTemplates<BackgroundButton>(inactiveTemplates, activeTemplates, InactiveContainer);
        }

        public override void Reset()
        {
            base.Reset();
            ScrollViewHelper.ResetScrollView<BackgroundButton>(inactiveTemplates, activeTemplates, GUIManager.Instance.DespawnResetable);
        }

        #endregion
    }
}
