/*
 * Shows an item's level and tints its color items for a match right away; the level-only overload
 * tints them as a Great match.
 */
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers {
	public class GUIItemLevel : MonoBehaviour {
		[SerializeField]
		private Text smallLevelText;
		[SerializeField]
		private DressmatchItem[] colorItems;


		public void SetLevel(int level, DresscodeMatch match) {
			smallLevelText.text = level.ToString();
			for (int i = 0; i < colorItems.Length; i++) {
				colorItems[i].SetColor(match, true);
			}
		}

		public void SetLevel(int level) {
			SetLevel(level, DresscodeMatch.Great);
		}
	}
}
