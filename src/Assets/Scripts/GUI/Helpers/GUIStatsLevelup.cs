/*
 * Drives the stat picker of a level-up popup: four stat buttons, of which the player selects one,
 * plus the popup's first button, which confirms the choice. SetCallback must run first. It rewires
 * the stat buttons, enables only stats below 20, and hooks the confirm button, which stays
 * disabled until SelectStat records a choice. SelectStat keeps one highlighted stat at a time and
 * moves the +1 marker with it. OnDonePressed passes the chosen index (0 Casual, 1 Chic, 2
 * Alternative, 3 Cute) and the popup to the stored callback. The SetText and SetTexts overloads
 * write the value labels through the same index mapping.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Fashionista.GUI.Popups;
using Foundation.GUI.Helpers;
using Fashionista.Users;
using Fashionista.Assets;
using Fashionista.Game;
using Foundation.Events;
using Fashionista.Events;

namespace Fashionista.GUI.Helpers
{
	public class GUIStatsLevelup : MonoBehaviour
	{
		/// <summary>
		/// Per-stat widgets assigned in the inspector: the selectable icon button, the +1 marker
		/// shown while the stat is selected, and the value label.
		/// </summary>
		[Serializable]
		public class Stat
		{
			public GUI.Extensions.ExtendedButton IconButton;
			public GUIMainStat MainStat;
			public GameObject PlusOneGO;

			public Text Text;
			public Text ButtonText;
		}

		[SerializeField] private Stat Casual;
		[SerializeField] private Stat Chic;
		[SerializeField] private Stat Alternative;
		[SerializeField] private Stat Cute;

		private Action<int, LevelupPopup> buttonCallback;

		private LevelupPopup statsPopup;
		private Stat selectedStat;
		/// <summary>
		/// -1 means no stat has been chosen yet; while it holds this value, OnDonePressed skips the
		/// callback.
		/// </summary>
		private int selectedStatIndex = -1;

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetCallback(UserStats userStats, Action<int, LevelupPopup> callback, LevelupPopup popup)
		{
			this.buttonCallback = callback;
			this.statsPopup = popup;

			// Listeners are cleared before new ones are added, so repeated setup does not stack
			// several SelectStat calls on one click.
			this.Casual.IconButton.onClick.RemoveAllListeners();
			this.Chic.IconButton.onClick.RemoveAllListeners();
			this.Alternative.IconButton.onClick.RemoveAllListeners();
			this.Cute.IconButton.onClick.RemoveAllListeners();

			// A stat at 20 or above cannot be picked. For example, Stat01 = 20 disables the Casual
			// button, while Stat01 = 19 leaves it clickable.
			this.Casual.IconButton.interactable = userStats.Stat01 < 20;
			this.Chic.IconButton.interactable = userStats.Stat02 < 20;
			this.Alternative.IconButton.interactable = userStats.Stat03 < 20;
			this.Cute.IconButton.interactable = userStats.Stat04 < 20;

			this.Casual.IconButton.onClick.AddListener(() => SelectStat(0, this.Casual));
			this.Chic.IconButton.onClick.AddListener(() => SelectStat(1, this.Chic));
			this.Alternative.IconButton.onClick.AddListener(() => SelectStat(2, this.Alternative));
			this.Cute.IconButton.onClick.AddListener(() => SelectStat(3, this.Cute));
			// Button1 is disabled here and only becomes clickable in SelectStat, so the popup
			// cannot be confirmed before a stat is chosen.
			popup.Button1.onClick.AddListener(this.OnDonePressed);
			popup.Button1.interactable = false;
			popup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_awesome;
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		private void OnDonePressed()
		{
			// The click event with value 1 is raised on every press, even when no stat is selected
			// and the callback is skipped.
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.LevelUp, 1));
			if(this.selectedStatIndex != -1)
			{
				this.buttonCallback.Invoke(this.selectedStatIndex, this.statsPopup);
			}
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		private void SelectStat(int stat, Stat statItem)
		{
			// Clicking the stat that is already selected does nothing: no event fires and no state
			// changes.
			if(statItem == this.selectedStat)
			{
				return;
			}

			// When switching stats, the earlier choice goes back to the Active state, loses its +1
			// marker, and raises a click event with value 0. The very first selection raises no
			// such event.
			if(this.selectedStat != null)
			{
				EventManager.Instance.Trigger(new ButtonClicked(ButtonType.LevelUp, 0));
				this.selectedStat.IconButton.States.SetState(ButtonState.Active);
				ActiveGameObjectManager.Instance.SetActive(this.selectedStat.PlusOneGO, false);
			}
			this.selectedStat = statItem;
			this.selectedStat.IconButton.States.SetState(ButtonState.Highlighted);
			ActiveGameObjectManager.Instance.SetActive(this.selectedStat.PlusOneGO, true);

			this.statsPopup.Button1.interactable = true;
			this.selectedStatIndex = stat;
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetText(int whichStat, string text)
		{
			// Same 0–3 mapping as SetCallback; any other index is ignored.
			Stat stat = null;
			switch (whichStat)
			{
				case 0: stat = Casual; break;
				case 1: stat = Chic; break;
				case 2: stat = Alternative; break;
				case 3: stat = Cute; break;
				default: return;
			}

			stat.Text.text = text;
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetTexts(string[] texts)
		{
			// Reads only texts[0] to texts[3]. Fewer than four entries throws
			// IndexOutOfRangeException after the earlier labels have been written.
			for (int i = 0; i < 4; i++)
			{
				SetText(i, texts[i]);
			}
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetTexts(int[] stats)
		{
            // Converts each value with ToString, so {3, 10, 0, 7} shows "3", "10", "0" and "7".
            // The array must hold at least four ints.
            SetTexts(stats[0].ToString(), stats[1].ToString(), stats[2].ToString(), stats[3].ToString());
		}

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void SetTexts(int stat1, int stat2, int stat3, int stat4)
        {
            SetTexts(stat1.ToString(), stat2.ToString(), stat3.ToString(), stat4.ToString());
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void SetTexts(string stat1, string stat2, string stat3, string stat4)
		{
			SetText(0, stat1);
			SetText(1, stat2);
			SetText(2, stat3);
			SetText(3, stat4);
		}
	}
}
