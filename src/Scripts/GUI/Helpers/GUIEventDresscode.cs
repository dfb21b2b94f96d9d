/*
 * Builds the dress-code panel of a dress-up screen and scores an outfit against it. SetDresscode
 * fetches one GUIDresscodeStat badge per requested stat from GUIManager, parents the badges here
 * and wires optional click callbacks. SetDressupMatch then assigns outfit items to badges,
 * animates the badges that changed, and folds their per-item matches into one overall match for
 * the showcase display. UpdateDoneButton and IsDressupComplete read badge completion for the done
 * button and onboarding events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Helpers;
using Fashionista.Onboarding;
using Foundation.Events;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers {

	public class GUIEventDresscode : MonoBehaviour {
		[SerializeField]
		private ShowcaseSuccess showcaseSuccess;

		public Text ProgressionLabel;

		public Animator DoneButtonAnimator;
		public Image DoneButtonBackgroundImage;
		public GameObject DoneButtonCircle;

		[SerializeField]
		private DressmatchItem[] colorizedOnDoneItems;

		/// <summary>
		/// Overall match from the latest SetDressupMatch; UpdateDoneButton reads it for the done
		/// circle and the done colors.
		/// </summary>
		private DresscodeMatch CurrentDressMatch;

		private StatType[] dresscode;
		private GUIDresscodeStat[] dresscodeStats;

		/// <summary>
		/// Each badge from SetDresscode sits in exactly one of these two lists: matched badges hold
		/// an AssignedItem and unmatched ones do not.
		/// </summary>
		private List<GUIDresscodeStat> matchedStats = new List<GUIDresscodeStat>();
		private List<GUIDresscodeStat> unmatchedStats = new List<GUIDresscodeStat>();

		public void SetDresscode(StatType[] stats, int showcaseLevel, UnityAction<StatType> callback) {
			enabled = true;
			showcaseSuccess.Initialize(showcaseLevel);
			SetDresscode(stats, DresscodeMatch.None, callback);
		}

		public void SetDresscode(StatType[] stats, DresscodeMatch defaultDresscode = DresscodeMatch.None, UnityAction<StatType> callback = null) {
			// Despawns the badges of any earlier dress code first, so both lists start empty.
			Reset();
			dresscode = stats;

			dresscodeStats = GUIManager.Instance.GetDresscodeStats(stats);

			if (dresscodeStats == null || dresscodeStats.Length == 0) {
				return;
			}

			unmatchedStats.AddRange(dresscodeStats);
			for (int i = 0; i < dresscodeStats.Length; i++) {
				var stat = dresscodeStats[i];
				stat.transform.SetParent(transform, false);
				// Every badge gets the same particle target: the showcase match text's position,
				// or the origin when there is no match text.
				stat.Setup(OnStatAnimationDone, showcaseSuccess.MatchText ? showcaseSuccess.MatchText.transform.position : Vector3.zero);
				if (callback != null) {
					stat.gameObject.GetComponent<Button>().onClick.AddListener(
						() => {
							EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "PressedDresscodeStat"));
							callback(stat.StatType);
						}
					);
				}
			}
			SetColors(defaultDresscode);
		}

		private bool SetColors(DresscodeMatch match) {
			if (dresscodeStats == null || dresscodeStats.Length == 0) return false;
			GUIDresscodeStat stat = null;
			for (int i = 0; i < dresscodeStats.Length; i++) {
				stat = dresscodeStats[i];
				stat.SetColor(match, true);
			}
			return true;
		}

		public void SetDressupMatch(bool animate, params UserOutfit[] outfits) {
			if (outfits == null || outfits.Length == 0) return;
			// Check if there are any currently matched stats where the AssignedItem is not in the list of new items
			// Note: This should only happen when an item is taken off
			var allItems = outfits.SelectMany(x => x.Where(item => dresscode.Contains(item.ItemTemplate.MainStat))).ToList();
			// Items kept from the last call are removed from allItems one occurrence at a time, so
			// after this pass the list holds only items that still need a badge.
			matchedStats.RemoveAll(
				x => {
					if (!allItems.Contains(x.AssignedItem)) {
						x.AssignedItem = null;
						x.SetMatch(DresscodeMatch.None);
						unmatchedStats.Add(x);
						return true;
					}
					allItems.Remove(x.AssignedItem);
					return false;
				}
			);

			// Sorting back into dress-code order makes FindIndex below fill the earliest free
			// badge of a stat first.
			unmatchedStats.Sort((x, y) => Array.IndexOf(dresscodeStats, x).CompareTo(Array.IndexOf(dresscodeStats, y)));

			for(int i = 0; i < allItems.Count; i++) {
				var item = allItems[i];
				GUIDresscodeStat stat = null;

				var index = unmatchedStats.FindIndex(x => x.StatType == item.ItemTemplate.MainStat);
				if (index != -1) {
					stat = unmatchedStats[index];
					unmatchedStats.RemoveAt(index);
					matchedStats.Add(stat);
				} else {
					// No free badge has this stat, so the item replaces the lowest-level assigned
					// item of the same stat whose level it at least equals. For example, with Chic
					// badges holding levels 3 and 5, a level-4 item takes the level-3 badge, while
					// a level-2 item gets no badge and is skipped. The displaced item is not
					// reassigned.
					int count = matchedStats.Count;
					GUIDresscodeStat highest = null;
					for (int j = 0; j < count; j++) {
						var matchedStat = matchedStats[j];
						if (matchedStat.StatType != item.ItemTemplate.MainStat || item.ItemData.CurrentLevel < matchedStat.AssignedItem.ItemData.CurrentLevel) {
							continue;
						}
						if (highest == null || matchedStat.AssignedItem.ItemData.CurrentLevel < highest.AssignedItem.ItemData.CurrentLevel) {
							highest = matchedStat;
						}
					}
					stat = highest;
				}

				if (stat) {
					stat.AssignedItem = item;
					stat.SetMatch(ShowcaseHelper.GetMatch(item, showcaseSuccess.Level));
				}
			}
			for (int i = 0; i < dresscodeStats.Length; i++) {
				var stat = dresscodeStats[i];
				if (stat.HasChanged) stat.StartAnimation();
			}

			// Unfilled badges add nothing to the score, yet NormalizeScore still divides by the
			// full badge count.
			int unusedItems = 0;
			int score = 0;
			for (int i = 0; i < matchedStats.Count; i++) {
				var stat = matchedStats[i];
				GetItemScore(stat.Match, ref score);
				var item = stat.AssignedItem;
				if (item.ItemData.NumberOfUses == 0) unusedItems++;
			}
			CurrentDressMatch = GetTotalMatch(score, unusedItems);
			showcaseSuccess.SetDressmatch(CurrentDressMatch);
		}

		private void OnStatAnimationDone() {
			if (showcaseSuccess != null) {
				showcaseSuccess.PlayAnimation();
			}
		}

		/// <summary>
		/// Low and Good subtract their penalties and Great and Super add their bonuses from
		/// EventSettings; any other match, such as None, leaves the score unchanged.
		/// </summary>
		private void GetItemScore(DresscodeMatch match, ref int score) {
			switch (match) {
			case DresscodeMatch.Low:
				score -= DynamicGameSettings.EventSettings.LowerLevelExtraPenalty;
				break;
			case DresscodeMatch.Good:
				score -= DynamicGameSettings.EventSettings.LowerLevelPenalty;
				break;
			case DresscodeMatch.Great:
				score += DynamicGameSettings.EventSettings.SameLevelBonus;
				break;
			case DresscodeMatch.Super:
				score += DynamicGameSettings.EventSettings.HighLevelBonus;
				break;
			}
		}

		/// <summary>
		/// Example with four badges, HighLevelBonus 10, SameLevelBonus 5 and LowerLevelPenalty 3:
		/// matches Super, Super, Great and Good score 22, which normalizes to 22 / 40 = 0.55. If
		/// two of the four items were never used, unused is 0.5, so freshBonus lies halfway between
		/// FreshBonusPercentageMin and FreshBonusPercentageMax. With 1 and 1.2 that is 1.1, and
		/// 0.605 goes to ShowcaseHelper.GetMatch.
		/// </summary>
		private DresscodeMatch GetTotalMatch(int score, int unusedItems) {
			int dresscodeCount = dresscodeStats.Length;
			var normalizedScore = NormalizeScore(score, dresscodeCount);
			var unused = (float)unusedItems / (float)dresscodeCount;
			var freshBonus = Mathf.Lerp(DynamicGameSettings.EventSettings.FreshBonusPercentageMin, DynamicGameSettings.EventSettings.FreshBonusPercentageMax, unused);
			normalizedScore *= freshBonus;
			return ShowcaseHelper.GetMatch(normalizedScore);
		}

		private float NormalizeScore(float score, int count) {
			// This is the score with every badge at Super, so an all-Super outfit normalizes to 1
			// before the fresh bonus.
			var maxPossibleScore = DynamicGameSettings.EventSettings.HighLevelBonus * count;
			return score / maxPossibleScore;
		}

		private bool ResetCompletedStats() {
			if (dresscodeStats == null || dresscodeStats.Length == 0) return false;
			for (int i = 0; i < dresscodeStats.Length; i++) {
				dresscodeStats[i].SetMatch(DresscodeMatch.None);
			}
			return true;
		}

		public void UpdateDoneButton() {
			if (dresscodeStats == null || dresscodeStats.Length == 0) return;
			int totalCompleted = 0;
			for (int i = 0; i < dresscodeStats.Length; i++) {
				if (dresscodeStats[i].IsCompleted) totalCompleted++;
			}
			// For example, 3 of 4 complete badges give a fill of 0.75 and the label 3/4.
			float fill = totalCompleted / (float)dresscodeStats.Length;
			if (DoneButtonBackgroundImage.type == Image.Type.Filled) DoneButtonBackgroundImage.fillAmount = fill;
			ProgressionLabel.text = totalCompleted + "/" + dresscodeStats.Length;
			var completed = totalCompleted == dresscodeStats.Length;
			// The circle shows only when every badge has a match and the last overall match was
			// Super.
			ActiveGameObjectManager.Instance.SetActive(DoneButtonCircle, CurrentDressMatch == DresscodeMatch.Super && completed);
			if (DoneButtonAnimator.isActiveAndEnabled) {
				DoneButtonAnimator.SetBool("Done", completed);
			}
			if (colorizedOnDoneItems != null && colorizedOnDoneItems.Length > 0) {
				for (int i = 0; i < colorizedOnDoneItems.Length; i++) {
					var item = colorizedOnDoneItems[i];
					item.SetColor(completed ? CurrentDressMatch : DresscodeMatch.None, true);
				}
			}
		}

		public bool IsDressupComplete() {
			if (dresscodeStats == null || dresscodeStats.Length == 0) {
				return false;
			}
			// Refreshes the done button before checking, so the button shows the same completion
			// state that the onboarding event reports.
			UpdateDoneButton();
			for (int i = 0; i < dresscodeStats.Length; i++) {
				if (!dresscodeStats[i].IsCompleted) {
					EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "DressupNotCompleted"));
					return false;
				}
			}
			EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "DressupCompleted"));
			return true;
		}

		public void AnimateUnfinished() {
			for (int i = 0; i < dresscodeStats.Length; i++) {
				if (!dresscodeStats[i].IsCompleted) {
					dresscodeStats[i].GetComponent<Animator>().SetTrigger("Bounce");
				}
			}
		}

		public CanvasGroup[] GetStatCanvases() {
			List<CanvasGroup> result = new List<CanvasGroup>(dresscodeStats.Length);
			for (int i = 0; i < dresscodeStats.Length; i++) {
				result.Add(dresscodeStats[i].CanvasGroup);
			}
			return result.ToArray();
		}

		public void Reset() {
			if (dresscodeStats == null || dresscodeStats.Length == 0 || GUIManager.Instance == null) return;

			for (int i = 0; i < dresscodeStats.Length; i++) {
				GUIManager.Instance.DespawnResetable(dresscodeStats[i]);
			}
			dresscodeStats = null;
			matchedStats.Clear();
			unmatchedStats.Clear();
		}
	}
}
