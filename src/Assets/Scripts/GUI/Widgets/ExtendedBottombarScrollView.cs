/*
 * Builds one widget holding two pooled BottombarScrollView instances, a main bar and a sub bar, on
 * a canvas layer fetched from CanvasManager. GetBottombar spawns the widget, parents it to that
 * canvas, and then SetupBottombars spawns the two child bars under MainBar and SubBar. Initialize
 * must be called after that, since it works on both children. Calls for buttons, focus lines and
 * clearing pick one child through ExtendedBottombarSlot. ReturnBottombar gives the canvas layer
 * back and despawns the widget, and the IResetable Reset despawns both children.
 */
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Foundation;
using Foundation.GUI;
using Fashionista.Helpers;
using Foundation.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Widgets {
	/// <summary>
	/// Used if you require more than one bottombar scrollview
	/// </summary>
    public class ExtendedBottombarScrollView : MonoBehaviour, IResetable {
		#region Vars
		/// <summary>
		/// MainBar and SubBar are the parents that SpawnBottombar attaches the two child bars to,
		/// so both must be assigned before GetBottombar runs.
		/// </summary>
		public RectTransform MainBar;
		public RectTransform SubBar;

		private BottombarScrollView mainBottombar;
		private BottombarScrollView subBottombar;

		/// <summary>
		/// Kept by SetupBottombars so that DestroyBottombars returns the same layer that
		/// GetBottombar fetched.
		/// </summary>
		private int canvasLayer;
		#endregion

		#region Accessors
		/// <summary>
		/// Only the main bar's back button is exposed here, because Initialize disables the sub
		/// bar's back button.
		/// </summary>
		public Button BackButton { get { return mainBottombar.BackButton; } }
		#endregion

		private void SetupBottombars(int canvasLayer) {
			this.canvasLayer = canvasLayer;

			mainBottombar = SpawnBottombar(MainBar);
			// The sub bar is spawned with its background hidden.
			subBottombar = SpawnBottombar(SubBar, true);
		}

		private BottombarScrollView SpawnBottombar(Transform parent, bool disableBackground = false) {
			BottombarScrollView bottombarScrollView = GUIManager.Instance.SpawnBottombarScrollView();

			bottombarScrollView.transform.SetParent(parent, false);

			if (disableBackground) {
				// If this child path is not found, the null check below skips the hiding step.
				Transform backgroundTransform = bottombarScrollView.transform.Find("ParentToDisable/Background");

				if (backgroundTransform != null) {
					backgroundTransform.gameObject.SetActive(false);
				}
			}

			// Adjust the anchored position to ensure anchor y is 0 and sizeDelta y is local
			RectTransform rectTransform = bottombarScrollView.transform as RectTransform;

			rectTransform.anchoredPosition = Vector2.zero;

			// With x at 0 the width equals the span between the horizontal anchors, while the
			// height keeps its existing value.
			rectTransform.sizeDelta = new Vector2(0f, rectTransform.sizeDelta.y);

			return bottombarScrollView;
		}

		private void DestroyBottombars() {
			CanvasManager.Instance.ReturnCanvas(canvasLayer);
			GUIManager.Instance.DespawnResetable(this);
		}

		/// <summary>
		/// Passes false to each child, so DefaultBehaviour is added only by this widget and only
		/// when addDefaultCallback is true.
		/// </summary>
		public void Initialize(bool addDefaultCallback = true) {
			mainBottombar.Initialize(false);
			subBottombar.Initialize(false);

			if (addDefaultCallback) {
				mainBottombar.BackButton.onClick.AddListener(DefaultBehaviour);
				subBottombar.BackButton.onClick.AddListener(DefaultBehaviour);
			}

			// This runs even when a listener was just added to the sub bar's back button.
			subBottombar.DisableBackButton();
		}

		private void DefaultBehaviour() {
			AddBackButtonSoundCallback();

			// Returns this widget, which gives its canvas layer back and despawns it.
			ReturnBottombar(this);
		}

		public void AddBackButtonSoundCallback() {
			mainBottombar.AddBackButtonSoundCallback();
		}

		public void SetFocusLine(ExtendedBottombarSlot slot, int index, bool enabled = true) {
			BottombarScrollView bottombar = BottombarBySlot(slot);

			bottombar.SetFocusLine(index, enabled);
		}

		public GenericButton AddGenericButton(ExtendedBottombarSlot slot, GenericButton newButton, string buttonText, UnityEngine.Events.UnityAction onClickCallback, int siblingIndex) {
			BottombarScrollView bottombar = BottombarBySlot(slot);

			return bottombar.AddGenericButton(newButton, buttonText, onClickCallback, siblingIndex);
		}

		public GenericButtonLevelLock AddGenericButtonLevelLock(ExtendedBottombarSlot slot, GenericButtonLevelLock newButton, string buttonText, int level, UnityEngine.Events.UnityAction onClickCallback, int siblingIndex) {
			BottombarScrollView bottombar = BottombarBySlot(slot);

			return bottombar.AddGenericButtonLevelLock(newButton, buttonText, level, onClickCallback, siblingIndex);
		}

		public void Clear(ExtendedBottombarSlot slot) {
			BottombarScrollView bottombar = BottombarBySlot(slot);

			bottombar.Clear();
		}

		private BottombarScrollView BottombarBySlot(ExtendedBottombarSlot slot) {
			// Any slot other than Main selects the sub bar.
			return slot == ExtendedBottombarSlot.Main ? mainBottombar : subBottombar;
		}

		/// <summary>
		/// Despawns only the two children, while DestroyBottombars despawns the widget itself.
		/// </summary>
		void IResetable.Reset() {
			GUIManager.Instance.DespawnResetable(mainBottombar);
			GUIManager.Instance.DespawnResetable(subBottombar);
		}

		string IResetable.Name { get { return gameObject.name; } }

		GameObject IResetable.GameObject { get { return gameObject; } }

		public static ExtendedBottombarScrollView GetBottombar(int canvasLayer) {
			ExtendedBottombarScrollView extendedBottombar = GUIManager.Instance.SpawnExtendedBottombarScrollView();

			var canvas = CanvasManager.Instance.FetchCanvas(canvasLayer);

			extendedBottombar.transform.SetParent(canvas.transform, false);
			
			RectTransform rectTransform = extendedBottombar.transform as RectTransform;

			rectTransform.anchoredPosition = Vector2.zero;

			// The height is 145 units smaller than the span between the vertical anchors, and the
			// width matches the horizontal anchor span.
			rectTransform.sizeDelta = new Vector2(0f, -145f);

			extendedBottombar.SetupBottombars(canvasLayer);

			return extendedBottombar;
		}

		/// <summary>
		/// This is the static counterpart to GetBottombar, and DefaultBehaviour also calls it.
		/// </summary>
		public static void ReturnBottombar(ExtendedBottombarScrollView extendedBottombar) {
			extendedBottombar.DestroyBottombars();
		}
    }
}
