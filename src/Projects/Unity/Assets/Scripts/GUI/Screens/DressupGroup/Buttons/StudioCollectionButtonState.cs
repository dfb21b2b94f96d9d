/*
 * One visual state of a studio collection tile, holding its optional buttons, progress slider and
 * text; Reset removes listeners from whichever buttons are assigned and hides the state object.
 */
using Fashionista.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
	public class StudioCollectionButtonState : MonoBehaviour
	{
		public Button ViewButton;
		public Button EditButton;
		public Button FinishButton;
		public Slider ProgressBar;
		public Text TimeLeft;

		#region Public Functions

		public void Reset()
		{
			if(ViewButton)
			{
				ViewButton.onClick.RemoveAllListeners();
			}
			if (EditButton)
			{
				EditButton.onClick.RemoveAllListeners();
			}
			if (FinishButton)
			{
				FinishButton.onClick.RemoveAllListeners();
			}
			ActiveGameObjectManager.Instance.SetActive(this.gameObject, false);
		}

		#endregion
	}
}
