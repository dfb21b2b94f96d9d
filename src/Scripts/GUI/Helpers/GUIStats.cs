/*
 * Fills the four stat rows, indexed 0 to 3 as Casual, Chic, Alternative and Cute, with text, and
 * greys out any row whose text is exactly "0". The integer overloads turn numbers into text,
 * optionally scaled by a modifier, and every overload ends in SetText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers {

	public class GUIStats : MonoBehaviour {
		[System.Serializable]
		public class Stat {
			public Image Icon;
			public Image Background;
			public Text Text;
		}

		[SerializeField]
		private Stat Casual;
		[SerializeField]
		private Stat Chic;
		[SerializeField]
		private Stat Alternative;
		[SerializeField]
		private Stat Cute;
		public Color BackgroundColor;
		public Color OriginalColor;
		public Color GreyoutColor;

		public void SetText(int whichStat, string text) {
			Stat selectedStat = null;
			switch (whichStat) {
				case 0:
					selectedStat = Casual;
					break;
				case 1:
					selectedStat = Chic;
					break;
				case 2:
					selectedStat = Alternative;
					break;
				case 3:
					selectedStat = Cute;
					break;
				default:
					// Indices outside 0 to 3 are ignored.
					return;
			}

			selectedStat.Text.text = text;
			SetStatColors(selectedStat, text == "0");
		}

		public void SetTexts(string[] texts) {
			// The array needs at least four entries; any extra ones are ignored.
			for (int i = 0; i < 4; i++) {
				SetText(i, texts[i]);
			}
		}

		public void SetTexts(int[] stats) {
			SetTexts(stats[0].ToString(), stats[1].ToString(), stats[2].ToString(), stats[3].ToString());
		}

		public void SetTexts(int stat1, int stat2, int stat3, int stat4, float modifier = 1f) {
			SetTexts(CalculateModifiedValue(stat1, modifier).ToString(), CalculateModifiedValue(stat2, modifier).ToString(), CalculateModifiedValue(stat3, modifier).ToString(), CalculateModifiedValue(stat4, modifier).ToString());
		}

		public void SetTexts(string stat1, string stat2, string stat3, string stat4) {
			SetText(0, stat1);
			SetText(1, stat2);
			SetText(2, stat3);
			SetText(3, stat4);
		}

		private float CalculateModifiedValue(int stat, float modifier) {
			// Rounds up, e.g. 7 with modifier 1.5 gives 10.5 and shows 11; a zero stat stays 0 and
			// greys out.
			float result = Mathf.Ceil(stat * modifier);
			return result;
		}

		private void SetStatColors(Stat stat, bool greyout) {
			if (greyout) {
				stat.Icon.color = GreyoutColor;
				// The greyout color replaces the background's RGB, but the background keeps its
				// own alpha.
				stat.Background.color = new Color(GreyoutColor.r, GreyoutColor.g, GreyoutColor.b, stat.Background.color.a);
			} else {
				stat.Icon.color = OriginalColor;
				stat.Background.color = BackgroundColor;
			}
		}
	}
}
