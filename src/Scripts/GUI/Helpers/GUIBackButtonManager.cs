/*
 * Keeps a scene-wide list of back-button handlers. On each Escape key release it runs only the
 * entry that LastItem yields, skipping a null result, and then raises a button-click event.
 * Screens register with AddCallback and unregister with RemoveCallback. An entry added with
 * blockOthers set is also dropped from the list after it fires.
 */
using System.Collections.Generic;
using Fashionista.Events;
using Fashionista.Game;
using Foundation.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Fashionista.GUI.Helpers {
	public class GUIBackButtonManager : MonoBehaviour {

		public static GUIBackButtonManager Instance { get; private set; }

		private List<BackButtonCallback> callbacks = new List<BackButtonCallback>();

		private void Awake() {
			if (Instance == null) {
				Instance = this;
			} else {
				Debug.LogError("[GUIBackButtonManager] Multiple instances detected!");
			}
		}

		public void AddCallback(UnityAction callback, bool blockOthers = false) {
			callbacks.Add(new BackButtonCallback(callback, blockOthers));
		}

		public void RemoveCallback(UnityAction callback) {
			// Removes only the first entry wrapping this delegate; a delegate that was never added
			// is ignored.
			var match = callbacks.Find(x => x.Callback == callback);
			if (match != null) {
				callbacks.Remove(match);
			}
		}

		void Update () {
			if (Input.GetKeyUp(KeyCode.Escape)) {
				OnBackButtonPressed();
			}
		}

		private void OnBackButtonPressed() {
			var last = callbacks.LastItem();
			if (last != null) {
				last.Callback.Invoke();
				EventManager.Instance.Trigger(new ButtonClicked(ButtonType.ScrollView, 0));
				if (last.BlockOthers) {
					callbacks.Remove(last);
				}
			}
		}

		private class BackButtonCallback {
			public UnityAction Callback;
			public bool BlockOthers;

			public BackButtonCallback(UnityAction callback, bool blockOthers) {
				this.Callback = callback;
				this.BlockOthers = blockOthers;
			}
		}
	}
}
