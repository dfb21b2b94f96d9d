/*
 * Scroll list of rated agency entries that reuses a pool of AgencyRatedItem buttons instead of
 * spawning one button per entry. Setup copies the entries, registers CreateAgencyItem and
 * RemoveAgencyItem as the base ScrollView's create and destroy callbacks, and tops up the pool.
 * Those callbacks receive entry indices and move buttons between inactiveQueue and activeItems.
 * SetupCallback must be called before items are created, because each button takes the profile
 * callback at creation time.
 */
using System;
using System.Collections.Generic;
using Fashionista.Game;
using Fashionista.Game.Agency;
using Fashionista.GUI.Extensions;
using Fashionista.GUI.Popups;
using Fashionista.Users;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers
{
    //-----------------------------------------------------------------------------
    //-----------------------------------------------------------------------------
    public class ModelAgencyScrollView : ScrollView
    {
        public ScrollRect               ScrollRect;

		/// <summary>
		/// Buttons waiting in the pool. Together with activeItems, this is every spawned button.
		/// </summary>
		private Queue<AgencyRatedItem>	inactiveQueue = new Queue<AgencyRatedItem>();
		private List<AgencyRatedItem>	activeItems = new List<AgencyRatedItem>();
        private List<AgencyRatedEntry>  ratedEntries = new List<AgencyRatedEntry>();

		private Action<User> 			profileCallback = null;

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void Setup(IEnumerable<AgencyRatedEntry> items)
        {
            this.Clear();

			this.ratedEntries.Clear();
			if(items != null)
			{
            	this.ratedEntries.AddRange(items);
			}
            this.createButtonCallback = this.CreateAgencyItem;
            this.destroyButtonCallback = this.RemoveAgencyItem;
			
			// The pool is only ever grown here. For example, with numberOfItemsToShow 8 and 3
			// buttons already spawned, 5 more are spawned; with 10 already spawned, none are.
			int itemCount = this.inactiveQueue.Count + this.activeItems.Count;
			if(itemCount < this.numberOfItemsToShow)
			{
				this.SpawnButtons(this.numberOfItemsToShow - itemCount);
			}
			// The base view is given the full entry count, even though only the pooled buttons
			// exist.
			this.UpdateScrollHandling(this.ratedEntries.Count, false, null);
        }

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetupCallback(Action<User> profileCallback)
		{
			this.profileCallback = profileCallback;
		}

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void RemoveAgencyItem(int index)
        {
			if(this.activeItems.Count == 0)
			{
				return;
			}

            // Find button that is using this sort id
			int buttonSortIndex = this.activeItems.FindIndex(x => x.SortId == index);

            // Buttons are matched by the SortId set in CreateAgencyItem, so an index with no
            // active button is ignored.
            if (buttonSortIndex != -1)
            {
                ScrollViewHelper.ResetAndAddToQueue<AgencyRatedItem>(this.inactiveQueue, 
																	this.activeItems, 
																	buttonSortIndex, 
                                                                    InactiveContainer);
            }
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void CreateAgencyItem(int index, bool lastItem)
        {
			// With no entries the index is never used to look anything up.
			if(this.ratedEntries.Count == 0)
			{
				return;
			}

			// Get and initialize next button
            AgencyRatedEntry model = this.ratedEntries[index];

			// The button is taken from inactiveQueue into activeItems under the current container.
			// Its SortId is set to the entry index so RemoveAgencyItem can find it later.
			AgencyRatedItem item = ScrollViewHelper.GetAndAddToList<AgencyRatedItem>(this.inactiveQueue, 
																						this.activeItems, 
																						this.currentScrollView.Container);

            item.Setup(model.Model, this.profileCallback, model.StarRating);
            item.SortId = index;

			// Sorting happens only once per batch, on the last item created.
			if(lastItem)
			{
				// Re-sort the buttons
				ScrollViewHelper.SortScrollViewTemplates<AgencyRatedItem>(this.activeItems);
			}
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void SpawnButtons(int numberOfButtons)
		{
			ScrollViewHelper.SpawnItems<AgencyRatedItem>(this.inactiveQueue, numberOfButtons, GUIManager.Instance.SpawnAgencyRatedItem, InactiveContainer);
		}

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public override void Reset()
        {
            // Without a GUIManager there is nothing to despawn through, so the whole reset is
            // skipped, including the base reset.
            if (GUIManager.Instance == null)
            {
                // Bailing
                return;
            }

            base.Reset();
            // Every button, active or queued, goes to GUIManager.DespawnResetable, and the entry
            // list is emptied.
            ScrollViewHelper.ResetScrollView<AgencyRatedItem>(this.inactiveQueue, this.activeItems, GUIManager.Instance.DespawnResetable);
            this.ratedEntries.Clear();
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public override void Clear()
        {
            base.Clear();
            // Unlike Reset, the buttons stay spawned and are returned to InactiveContainer for
            // reuse.
            ScrollViewHelper.ClearTemplates<AgencyRatedItem>(this.inactiveQueue, this.activeItems, InactiveContainer);
        }
    }
}
