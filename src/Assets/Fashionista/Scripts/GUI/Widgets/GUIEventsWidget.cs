using System;
using System.Collections.Generic;
using System.Linq;
using Fashionista.Game.Showcase;
using Fashionista.GUI;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.Widgets
{
	/// <summary>
	/// Events widget for handling all the event billboards
	/// </summary>
	public class GUIEventsWidget : GUIWidgetBase
	{
		/// <summary>
		/// The game object parent transform for where the items should be added
		/// </summary>
		public GameObject EventContainer;

		/// <summary>
		/// List of all the spawned EventBillboardItems
		/// </summary>
		private List<EventBillboardItem> spawnedEvents = new List<EventBillboardItem>(5);

		/// <summary>
		/// Setup the ui from the showcase list
		/// </summary>
		/// <param name="attendEvent">Attend event callback</param>
		/// <param name="hurryEvent">Hurry event callback</param>
		public void Setup(UnityAction<ShowcaseEvent> attendEvent, UnityAction<ShowcaseEvent> hurryEvent)
		{
			// Clears earlier billboards so that calling Setup again does not duplicate items.
			Shutdown();

			var es = SortedShowcaseEvents();

			ShowcaseEvent es_tmp = null;
			for (int i = 0; i < es.Count; ++i)
			{
				es_tmp = es[i];

				var _eventItem = GUIManager.Instance.SpawnEventBillboardItem();

				// Depends on enum order. States before Active get the attend and hurry options,
				// and Active or later states get hurry only.
				if ((int) es_tmp.EventState < (int) ShowcaseEventState.Active)
				{
					_eventItem.SetupEnterEvent(es_tmp, attendEvent, hurryEvent);
				}
				else
				{
					_eventItem.SetupActiveEvent(es_tmp, hurryEvent);
				}

				_eventItem.transform.SetParent(EventContainer.transform, false);

				spawnedEvents.Add(_eventItem);
			}
		}

		/// <summary>
		/// Shutdown and despawns and clears all spawned EventBillboardItems
		/// </summary>
		public override void Shutdown()
		{
			base.Shutdown();

			for (int i = 0; i < spawnedEvents.Count; i++)
				GUIManager.Instance.DespawnResetable(spawnedEvents[i]);

			spawnedEvents.Clear();
		}

		/// <summary>
		/// Updates the order of the EventBillboardItem objects based on
		/// their showcase EventState and EventLevel
		/// </summary>
		public void UpdateEventOrder()
		{
			var events = SortedShowcaseEvents();

			EventBillboardItem eb = null;
			for (int i = 0; i < spawnedEvents.Count; ++i)
			{
				eb = spawnedEvents[i];

				// Sibling order follows the sorted position. Billboards whose showcase is no
				// longer listed keep their place.
				var index = events.FindIndex(a => a == eb.Showcase);
				if (index != -1)
				{
					var rectTransform = eb.transform as RectTransform;
					rectTransform.SetSiblingIndex(index);
					LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
				}
			}
		}

		/// <summary>
		/// Fetch all the showcase events and sort them by priority
		/// </summary>
		/// <returns>The list of showcase events</returns>
		private List<ShowcaseEvent> SortedShowcaseEvents()
		{
			var events = ShowcaseManager.Instance.CurrentShowcaseEvents;

			// Only Normal and Static events get a billboard.
			var finalist = events.Where(a => a.Type == ShowcaseEventType.Normal || a.Type == ShowcaseEventType.Static);
			var eList = finalist.ToList();

			// List.Sort is unstable, so events with equal sort indexes may swap places between
			// calls.
			eList.Sort((a, b) => CalculateSortIndex(a).CompareTo(CalculateSortIndex(b)));

			return eList;
		}

		/// <summary>
		/// Returns the calculated sort index based on showcase Event State and Event Level
		/// </summary>
		/// <param name="showcase">The showcase to calculate the sort index from</param>
		private int CalculateSortIndex(ShowcaseEvent showcase)
		{
			// Done events sort first by level, then Active (100 + level), then the rest (200 +
			// level). For example, Active level 3 gives 103, which sorts after Done level 50 and
			// before upcoming level 1 (201). Levels of 100 or more would mix the groups.
			const int UpcomingOffset = 200, ActiveOffset = 100;

			return showcase.EventState == ShowcaseEventState.Done ? showcase.EventLevel :
				showcase.EventState == ShowcaseEventState.Active ?
					ActiveOffset + showcase.EventLevel : UpcomingOffset + showcase.EventLevel;
		}
	}
}
