using System.Collections.Generic;
using Fashionista.Events;
using Foundation.Events;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	public class EventTests : GameTest
	{
		[Fact]
		public void TriggeredEventReachesSubscribersUntilUnsubscribed()
		{
			EventManager events = new GameObject("EventManager").AddComponent<EventManager>();
			List<int> levels = new List<int>();
			EventManager.EventCallback callback = e => levels.Add(((PlayerLevelUp)e).NewLevel);
			events.Subscribe(PlayerLevelUp.Name, callback);

			EventManager.Instance.Trigger(new PlayerLevelUp(1, 2));
			EventManager.Instance.Trigger(new GUILock(true));
			events.Unsubscribe(PlayerLevelUp.Name, callback);
			EventManager.Instance.Trigger(new PlayerLevelUp(2, 3));

			Assert.Equal(new[] { 2 }, levels);
			Assert.False(events.AnySubscriber(PlayerLevelUp.Name));
		}

		[Fact]
		public void DelayedEventArrivesAfterItsDelay()
		{
			EventManager events = new GameObject("EventManager").AddComponent<EventManager>();
			int received = 0;
			events.Subscribe(GUILock.Name, e => received++);

			events.TriggerDelayed(new GUILock(true), 1f);
			Engine.RunSeconds(0.5f);
			Assert.Equal(0, received);
			Engine.RunSeconds(0.6f);
			Assert.Equal(1, received);
		}
	}
}
