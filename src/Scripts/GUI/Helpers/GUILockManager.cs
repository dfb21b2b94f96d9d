/*
 * Counts GUI lock and unlock events from the event manager and reports the GUI as locked while at
 * least one lock is outstanding.
 */
using Fashionista.Events;
using Foundation.Events;
using UnityEngine;

namespace Fashionista.GUI.Helpers {
	public class GUILockManager : MonoBehaviour {

		public static GUILockManager Instance { get; private set; }

		public bool GUILocked { get; private set; }

		int numberOfLocks = 0;

		void Awake() {
			if (Instance == null) {
				Instance = this;
				GUILocked = false;
			} else {
				Debug.LogError("[GUILockManager] Multiple instances detected!");
				return;
			}
		}

		void Start() {
			EventManager.Instance.Subscribe(GUILock.Name, UpdateGUILock);
		}

		private void UpdateGUILock(EventBase e) {
			GUILock a = e as GUILock;
			// Unlocks are floored at zero, so an extra unlock leaves no negative count that would
			// swallow the next lock.
			if (a.LockGUI == true) {
				// Create a lock on the GUI
				numberOfLocks = System.Math.Max(0, numberOfLocks + 1);
			} else {
				// Remove the lock on the GUI
				numberOfLocks = System.Math.Max(0, numberOfLocks - 1);
			}

			// Update GUILocked
			if (numberOfLocks == 0) {
				GUILocked = false;
			} else {
				GUILocked = true;
			}
		}
	}
}
