/*
 * Scroll view widget that keeps its own list of generic buttons placed under ContentTransform.
 * Buttons are parented, tagged with a sort id and set up as they are added. They can be looked up
 * or removed by user item, sort id or list position, and are returned to the GUI manager on
 * removal or Clear. Awake must run before ResetScrollPosition, which uses the ScrollRect that
 * Awake finds.
 */
using Fashionista.GUI;
using Foundation.GUI;
using System.Collections.Generic;
using UnityEngine;
using Fashionista.Collections;

using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.Users;

using Fashionista.Game;
using I2.Loc;


namespace Fashionista.GUI.Widgets
{
	public class GUIGenericScrollViewWidget : GUIWidgetBase
	{
		public RectTransform ContentTransform;

		[SerializeField]
		private ScrollView scrollView;

		private ScrollRect scrollRect;

		protected List<GenericButton> registeredButtons = new List<GenericButton>();

		private void Awake() {
			scrollRect = GetComponentInChildren<ScrollRect>();
		}

		public ScrollView ScrollViewHandler {
			get { return scrollView; }
		}

		public ScrollRect GetScrollRect {
			get {
				return scrollRect;
			}
		}

		public GenericButton GetLastButton {
			get;
			private set;
		}

		/// <summary>
		/// Registers the button and reparents it with worldPositionStays false so it takes the
		/// content's layout space. It then stores sortId as IndexId, runs the OnButtonAddition hook
		/// before GUIHelper fills in text, callback and item, and records the button as the last
		/// one added.
		/// </summary>
		public GenericButton AddGenericButton(GenericButton newButton, string buttonText, UnityAction onClickCallback, int sortId = 0, UserItem item = null, bool showImage = false) {
			registeredButtons.Add (newButton);

			newButton.transform.SetParent (ContentTransform, false);

			newButton.IndexId = sortId;

			OnButtonAddition (newButton);

			GUIHelper.SetupGenericButton (newButton, buttonText, onClickCallback, item, showImage);

			GetLastButton = newButton;

			return newButton;
		}

		/// <summary>
		/// Override point for subclasses, called after parenting and IndexId are set but before the
		/// button's text and click callback.
		/// </summary>
		protected virtual void OnButtonAddition(GenericButton button) {}

		public GenericButton[] GetButtons {
			get {
				// Returns a copy, so changes to the array do not touch the registered list.
				return registeredButtons.ToArray ();
			}
		}

		public virtual void Clear() {
			for (int i = 0; i < registeredButtons.Count; i++) {
				// Buttons are despawned only while a GUI manager exists, but the list is emptied
				// either way.
				if (GUIManager.Instance != null) {
					GUIManager.Instance.DespawnButton (registeredButtons [i]);
				}
			}

			registeredButtons.Clear ();
		}

		/// <summary>
		/// List.Sort is not stable, so buttons with equal IndexId may swap. Sibling indices are
		/// then rewritten so display order follows the list, e.g. IndexIds 5, 2, 9 end up shown as
		/// 2, 5, 9.
		/// </summary>
		public void SortIndexedButtons() {
			registeredButtons.Sort (delegate(GenericButton x, GenericButton y) {
				return x.IndexId.CompareTo(y.IndexId);
			});
			for (int i = 0; i < registeredButtons.Count; i++) {
				registeredButtons [i].transform.SetSiblingIndex (i);
			}
		}

		public int NumberOfButtons {
			get {
				return registeredButtons.Count;
			}
		}

		public GenericButton GetButton(UserItem userItem) {
			for (int i = 0; i < registeredButtons.Count; i++) {
				if (registeredButtons [i].AssignedUserItem == userItem) {
					return registeredButtons [i];
				}
			}
			return null;
		}

		/// <summary>
		/// Despawns and removes only the first button whose item matches by reference; returns
		/// false if none does.
		/// </summary>
		public bool RemoveButton(UserItem userItem) {
			for (int i = 0; i < registeredButtons.Count; i++) {
				if (registeredButtons [i].AssignedUserItem == userItem) {
					GUIManager.Instance.DespawnButton (registeredButtons[i]);
					registeredButtons.RemoveAt (i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Matches on IndexId, not list position, and stops at the first match.
		/// </summary>
		public bool RemoveButton(int indexId) {
			for (int i = 0; i < registeredButtons.Count; i++) {
				if (registeredButtons [i].IndexId == indexId) {
					GUIManager.Instance.DespawnButton (registeredButtons [i]);
					registeredButtons.RemoveAt (i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses list position, unlike RemoveButton(int); returns null past the end.
		/// </summary>
		public GenericButton GetButton(int presetIndex) {
			if (registeredButtons.Count > presetIndex) {
				return registeredButtons[presetIndex];
			}
			return null;
		}

		public void ResetScrollPosition() {
			scrollRect.StopMovement ();
			// A zero normalized position is the bottom-left corner of the scrollable content.
			scrollRect.normalizedPosition = Vector2.zero;
		}

		/// <summary>
		/// Hides each button's selected-sprite holder; a missing holder is logged with its index
		/// and skipped.
		/// </summary>
		public void EnableAllButtons() {
			for (int i = 0; i < registeredButtons.Count; i++) {
				GenericItemButton button = registeredButtons[i] as GenericItemButton;
				if (button.SelectedSpriteHolder != null) {
					ActiveGameObjectManager.Instance.SetActive (button.SelectedSpriteHolder, false);
				} else {
					Debug.LogErrorFormat ("[GUIGenericScrollViewWidget:EnableAllButtons] registeredButtons[{0}].SelectedSpriteHolder is null",i);
				}
			}
		}
	}
}
