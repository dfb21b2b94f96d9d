/*
 * Shows the icon for one main stat, picked from four serialized WebP assets. It also tints the
 * colorized items for a match and can set the localized stat name.
 */
using Backend.Assets;
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers {
	public class GUIMainStat : MonoBehaviour {
		public Image Image;
		public Webp.WebpSpriteRenderer SpriteRenderer;
		public Text StatText;

		public StatAsset[] WebpAssets;
		public DressmatchItem[] ColorizedItems;

		private void SetColor(DresscodeMatch match = DresscodeMatch.Great) {
			for (int i = 0; i < ColorizedItems.Length; i++) {
				ColorizedItems[i].SetColor(match, true);
			}
		}

		public void SetMainStat(StatType stat, bool setText = false) {
			SetMainStat(stat, DresscodeMatch.Great, setText);
		}

		public void SetMainStat(StatType stat, DresscodeMatch match = DresscodeMatch.Great, bool setText = false) {
			// Colors are applied before the checks below, so they change even when the stat is
			// rejected.
			SetColor(match);
			if (stat == StatType.None) {
				Debug.LogError("[GUIMainStat:SetMainStat] Stat is StatType.None");
				return;
			}

			if (WebpAssets == null || WebpAssets.Length != 4) {
				Debug.LogError("[GUIMainStat:SetMainStat] WebpAssets is either null or not the correct length!");
				return;
			}

			// The first asset whose Stat matches is shown; if none matches, the current image
			// stays.
			for (int i = 0; i < WebpAssets.Length; i++) {
				var item = WebpAssets[i];
				if (item.Stat == stat) {
					SpriteRenderer.ExternalSetImage(item.Asset);
					break;
				}
			}

			if (setText && StatText != null) {
				// The key ends in the stat's integer value, e.g. gui_s_stat2 for a stat whose
				// value is 2.
				StatText.text = I2.Loc.ScriptLocalization.Get("GUI - Stats/gui_s_stat" + (int)stat);
			}
		}

		[System.Serializable]
		public class StatAsset {
			public StatType Stat;
			public WebpAsset Asset;
		}

	}
}
