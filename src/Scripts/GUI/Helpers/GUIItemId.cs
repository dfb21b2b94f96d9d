/*
 * Shows an item's ID label when GUIHelper.ShowItemId is on, and switches the background only when
 * its active state differs from that flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers {
	public class GUIItemId : MonoBehaviour {
		[SerializeField]
		private GameObject background;
		[SerializeField]
		private Text idText;

		public void SetId(int itemId) {
			if (GUIHelper.ShowItemId) {
				idText.text = string.Format("ID. {0}", itemId);
			}

			if (background.activeInHierarchy != GUIHelper.ShowItemId) {
				Game.ActiveGameObjectManager.Instance.SetActive(background, GUIHelper.ShowItemId);
			}
		}
	}
}
