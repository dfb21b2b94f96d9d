/*
 * Tracks the look-slot buttons spawned into one avatar slot container, returns them all to the GUI
 * manager on Clear, and shows or hides the container through the shared active-object manager.
 */
using Fashionista.GUI;
using Fashionista.Game;
using System;
using System.Collections.Generic;
using Fashionista.GUI.Helpers;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Fashionista.GUI.Widgets
{
	[Serializable]
	public class AvatarSlotHolder
	{
		public GameObject AvatarSlotContainer;
		public GameObject[] AvatarSlots;
		public List<LookSlotModelAvatar> lookSlotButtons = new List<LookSlotModelAvatar>();

		public void Clear() {
			for (int i = 0; i < lookSlotButtons.Count; i++) {
				GUIManager.Instance.DespawnResetable (lookSlotButtons [i]);
			}

			lookSlotButtons.Clear ();
		}


		public void SetActive(bool active) {
			ActiveGameObjectManager.Instance.SetActive (AvatarSlotContainer, active);
		}

		/// <summary>
		/// Reads activeSelf, so it reports the container's own flag even while a parent object is
		/// hidden.
		/// </summary>
		public bool GetActive() {
			return AvatarSlotContainer.activeSelf;
		}
	}
}
