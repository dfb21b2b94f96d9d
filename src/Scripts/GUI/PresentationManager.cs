/*
 * Holds stat changes back until something is ready to show them, then raises a DisplayStatChange
 * event for each through EventManager. Enqueue adds a change, Dequeue releases the oldest change
 * for one stat, and DequeueAll releases all of them in queue order and empties the list.
 * ResourcePopupItem calls Dequeue when its popup finishes.
 */
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Helpers;
using Foundation.Events;
using Foundation.GUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Fashionista.GUI
{
    public class PresentationManager : MonoBehaviour
    {
        public class QueuedChange
        {
            public PlayerDataStat Stat;
            public long StatValue;

            public QueuedChange() { }
            public QueuedChange(PlayerDataStat stat, long value)
            {
                Stat = stat;
                StatValue = value;
            }
        }

        List<QueuedChange> queuedPlayerChanges = new List<QueuedChange>();

        public static PresentationManager Instance { get; private set; }
        private void Awake()
        {
            // A second instance destroys only this component, not its GameObject, and the first
            // stays as Instance.
            if (Instance != default(PresentationManager))
            {
                Debug.LogError("[PresentationManager] Multiple instances detected!");
                Destroy(this);
                return;
            }
            Instance = this;
        }


        public void DequeueAll()
        {
            for (int i = 0; i < queuedPlayerChanges.Count; i++)
            {
                var playerChange = queuedPlayerChanges[i];
                EventManager.Instance.Trigger(new DisplayStatChange(playerChange.Stat, playerChange.StatValue));
            }

            queuedPlayerChanges.Clear();
        }

        public void Dequeue(PlayerDataStat stat)
        {
            // FindIndex returns the first match, so with two cash changes queued, each call
            // releases one, oldest first.
            var queuedChange = queuedPlayerChanges.FindIndex((x) => { return x.Stat == stat; });
            
            if(queuedChange == -1)
            {
                return;
            }
            
            var playerChange = queuedPlayerChanges[queuedChange];
            queuedPlayerChanges.RemoveAt(queuedChange);
            
            EventManager.Instance.Trigger(new DisplayStatChange(playerChange.Stat, playerChange.StatValue));
        }

        public void Enqueue(PlayerDataStat stat, long value)
        {
            // Zero changes are dropped and never raise an event.
            if (value == 0)
                return;

            queuedPlayerChanges.Add(new QueuedChange(stat, value));
        }

        public bool HasQueuedChange(PlayerDataStat stat)
        {
            return queuedPlayerChanges.Exists((x) => { return x.Stat == stat; });
        }
    }
}
