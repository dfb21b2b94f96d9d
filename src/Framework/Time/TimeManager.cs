/*
 * Single scene-wide owner of named timers arranged as a tree under a root named main. Only the
 * root is advanced, by Unity's frame delta in Update, and each timer passes its scaled delta to
 * its children, so registering under a parent is what makes a timer tick. Timers are found by
 * name, and a timer can be removed only once its children are gone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Foundation.Time
{
    public class TimeManager : MonoBehaviour
    {
        private const string MainTimer = "main";

        public static TimeManager Instance { get; private set; }

        private Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

        /// <summary>
        /// A second instance destroys only this component and returns before adding a main timer of
        /// its own.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Debug.LogError("[TimeManager] Multiple instances detected!");
                Destroy(this);
                return;
            }

            // Register main timer
            timers.Add(MainTimer, new Timer(MainTimer, null, 0));
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            Timer mainTimer;
            // When main is inactive the whole tree is skipped, so every timer keeps the DeltaTime
            // of its last update instead of reading zero.
            if (timers.TryGetValue(MainTimer, out mainTimer) && mainTimer.Active)
            {
                float dt = UnityEngine.Time.deltaTime;
                mainTimer.Update(dt);
            }
        }

        public Timer RegisterTimer(string name)
        {
            return RegisterTimer(name, MainTimer);
        }

        /// <summary>
        /// Logs and returns null for an empty name or parent, a name already in use or a parent not
        /// yet registered. startTime sets the new timer's initial Time.
        /// </summary>
        public Timer RegisterTimer(string name, string parentName, float startTime = 0)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(parentName)) { Debug.LogError("[TimeManager] Tried to register null timer"); return null; }
            if (timers.ContainsKey(name)) { Debug.LogErrorFormat("[TimeManager] Tried to add already registered timer '{0}'", name); return null; }

            Timer parent;
            if (!timers.TryGetValue(parentName, out parent)) { Debug.LogErrorFormat("[TimeManager] Not allowed to add timer with unregistered parent '{0}'", parentName); return null; }

            Timer timer = new Timer(name, parent, startTime);
            parent.AddChild(timer);

            timers.Add(name, timer);
            return timer;
        }

        /// <summary>
        /// Refuses a timer that still has children, so children must be unregistered first.
        /// </summary>
        public void UnregisterTimer(string name)
        {
            if (string.IsNullOrEmpty(name)) { Debug.LogError("[TimeManager] Tried to unregister null timer"); return; }

            Timer timer;
            if (!timers.TryGetValue(name, out timer)) { Debug.LogErrorFormat("[TimeManager] Tried to remove unregistered timer '{0}'", name); return; }
            if (timer.NumChildren != 0) { Debug.LogErrorFormat("[TimeManager] Not allowed to remove timer '{0}' with children", name); return; }

            Timer parent = timer.Parent;
            if (parent != null)
            {
                parent.RemoveChild(timer);
            }

            timers.Remove(name);
        }

        public bool HasTimer(string name)
        {
            if (string.IsNullOrEmpty(name)) { return false; }
            return timers.ContainsKey(name);
        }

        /// <summary>
        /// Returns null for an empty or unknown name.
        /// </summary>
        public Timer TimerByName(string name)
        {
            return HasTimer(name) ? timers[name] : null;
        }
    }
}
