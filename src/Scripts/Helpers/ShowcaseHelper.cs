using UnityEngine;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.Users;
using Fashionista.Collections;
using Fashionista.Database;
using System.Collections.ObjectModel;
using Fashionista.GUI;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Fashionista.Events;

namespace Fashionista.Helpers
{
	public static class ShowcaseHelper
	{
		/// <summary>
		/// Walks the pairs in enumeration order and keeps the value of the first key at or above
		/// the seconds left. Past every key the last value stays, and no pairs gives 0. With pairs
		/// 60:1, 3600:5, 86400:20 and 120 seconds left the cost is 5. The keys must enumerate in
		/// ascending order for the right tier to be picked.
		/// </summary>
		public static int CalculateHurryGemCost(ShowcaseEvent showcase)
		{
			Dictionary<int, int> pairs = DynamicGameSettings.EventSettings.DynamicHurryPairs;

			// Clamped so an overdue showcase counts as zero seconds and costs the first tier.
			int secondsLeft = Mathf.Max(0, (int)(showcase.CompletionTime - DateTime.UtcNow).TotalSeconds);
			int hurryGems = 0;

			foreach (var seconds in pairs)
			{
				hurryGems = seconds.Value;
				if (secondsLeft <= seconds.Key)
					break;
			}

			return hurryGems;
		}

		/// <summary>
		/// Picks the index of the first threshold at or above the base time, else the last index,
		/// and empty thresholds give 0. With thresholds 300, 3600, 14400 a base time of 1000 gives
		/// 1 and 20000 gives 2. The index is cast straight to the box type.
		/// </summary>
		public static ShowcaseBoxType GetRewardType(float baseCompletionTime)
		{
			int[] thresholds = DynamicGameSettings.EventSettings.GiftboxThresholds;

			int type = 0;
			for (int i = 0; i < thresholds.Length; i++)
			{
				type = i;
				if (baseCompletionTime <= thresholds[i])
					break;
			}
			return (ShowcaseBoxType)type;
		}

		public static DateTime ShowcaseCompletionTime(ShowcaseEvent showcase)
		{
			// Runway and every type other than Normal use the base time unscaled.
			if (showcase.Type == ShowcaseEventType.Runway)
			{
				return DateTime.UtcNow.AddSeconds(showcase.BaseCompletionTime);
			}
			else if (showcase.Type == ShowcaseEventType.Normal)
			{
				// One timescale entry covers four fame levels and the index is capped at the last
				// entry, so fame level 9 uses index 2.
				int level = UserManager.LocalPlayer.Data.fameLevel / 4;
				float[] timescales = DynamicGameSettings.EventSettings.Timescales;
				if (level >= timescales.Length)
					level = timescales.Length - 1;

				// This is only false when timescales is empty or the fame level is negative, and
				// that case falls through to DateTime.MinValue.
				if (level >= 0)
					return DateTime.UtcNow.AddSeconds(showcase.BaseCompletionTime * timescales[level]);
			}
			else
			{
				return DateTime.UtcNow.AddSeconds(showcase.BaseCompletionTime);
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Searches for a slot with work in progress, then an empty slot, then a finished slot. The
		/// last two get a new small collection, and a finished slot is cleared first. So a finished
		/// collection is only discarded when no empty slot exists. Returns null when no slot
		/// qualifies.
		/// </summary>
		public static PlayerCollectionSlot GetUsableCollection(PlayerCollectionSlot reuseSlot = null)
		{
			// ==> Code optimization. Only for did we reuse.
			if (reuseSlot != null)
			{
				// The hint is only taken while its work is still in progress; otherwise the full
				// search runs.
				if (reuseSlot.IsUsed && reuseSlot.IsCollectionWorkInProgress)
					return reuseSlot;
			}


			Player player = UserManager.LocalPlayer;
			ReadOnlyCollection<UserCollectionSlot> slots = player.UnlockedCollectionSlots;
			PlayerCollectionSlot usableSlot = null;

			// Early out. At first check if a showcase/race is in progress, if so continue it
			for (int t = 0; t < 3; t++)
			{
				for (int i = 0; i < slots.Count; i++)
				{
					// Every unlocked slot must be a PlayerCollectionSlot or the cast throws.
					usableSlot = (PlayerCollectionSlot)slots[i];

					if (t == 0 && (usableSlot.IsUsed && usableSlot.IsCollectionWorkInProgress))
						break;
					else if (t == 1 && usableSlot.IsEmpty)
					{
						usableSlot.CreateCollection(ClothCollectionSize.Small);
						break;
					}
					else if (t == 2 && (usableSlot.IsUsed && usableSlot.IsCollectionFinished)) // Clear any remaining item
					{
						usableSlot.ClearSlot(true);
						usableSlot.CreateCollection(ClothCollectionSize.Small);
						break;
					}

					// We didn't find anything 
					usableSlot = null;
				}

				// Break out
				if (usableSlot != null)
					break;
			}

			return usableSlot;
		}

		public static string GetLocalizedLocation(int localizedLocation)
		{
			Player player = UserManager.LocalPlayer;
			int currentLocation = player.LocalLocation.GetLocalCityId(player.CurrentCityID);

			// The key is built from the lower-cased city name and the number, so a city named
			// NewYork and 3 give "RandomizedLocations/newyork3".
			return I2.Loc.ScriptLocalization.Get("RandomizedLocations/" + CityManager.Instance.CityName(currentLocation).ToLower() + localizedLocation);
		}

		/// <summary>
		/// Calculate the level difference between item level and showcase level and get DresscodeMatch typing
		/// </summary>
		public static DresscodeMatch GetMatch(UserItem item, int showcaseLevel)
		{
			return GetMatch(item.ItemData.CurrentLevel, showcaseLevel);
		}

		public static DresscodeMatch GetMatch(int itemLevel, int showcaseLevel)
		{
			// itemLevel - showcaseLevel
			// =========================
			// if result == 0 ... great
			// if result > 0 ... super
			// if result < 0 ... good
			// if -result >= penalty threshold ... low

			DresscodeMatch match;

			// Low applies only to negative differences. With a threshold of 3, item level 5
			// against showcase level 8 is Low, and item level 6 is Good.
			int result = itemLevel - showcaseLevel;
			if (result == 0)
			{
				match = DresscodeMatch.Great;
			}
			else if (result > 0)
			{
				match = DresscodeMatch.Super;
			}
			else if (Mathf.Abs(result) >= DynamicGameSettings.EventSettings.LowerLevelExtraPenaltyThreshold)
			{
				match = DresscodeMatch.Low;
			}
			else
			{
				match = DresscodeMatch.Good;
			}

			return match;
		}

		/// <summary>
		/// The scaled value is truncated: 0.24 gives 1, 0.5 gives 3, and 0.75 and above reach 4.
		/// Negative scores clamp to 1.
		/// </summary>
		public static DresscodeMatch GetMatch(float normalizedScore)
		{
			// Assumes a range such as 0.0f (bad - DresscodeMatch.Low) - 1f (good - DresscodeMatch.Super)
			return (DresscodeMatch)Mathf.Clamp((int)(normalizedScore * 4 + 1), 1, 4);
		}

		public static string GetMatchLocalized(DresscodeMatch match)
		{
			// Great shares the Good text, and the key ends in the enum's integer value.
			if (match == DresscodeMatch.Great)
				match = DresscodeMatch.Good;
			return I2.Loc.ScriptLocalization.Get("SuccessChance/chance_0" + (int)match);
		}

		public static ShowcaseEvent GetInactiveShowcase()
		{
			// Returns the first Normal showcase still Created or Spawned, in list order, or null
			// if there is none.
			ReadOnlyCollection<ShowcaseEvent> showcases = ShowcaseManager.Instance.CurrentShowcaseEvents;
			for (int i = 0; i < showcases.Count; i++)
			{
				ShowcaseEvent showcase = showcases[i];

				// Is not runway, is not onboarding
				if (showcase.Type == ShowcaseEventType.Normal)
				{
					if (showcase.EventState == ShowcaseEventState.Created || showcase.EventState == ShowcaseEventState.Spawned)
					{
						return showcase;
					}
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Class is responsible for matching an icon/object/etc. to a certain "dressmatch state", which can be one of:
	///		- DresscodeMatch.Low
	///		- DresscodeMatch.Good
	///		- DresscodeMatch.Great
	///		- DresscodeMatch.Super
	/// </summary>
	[System.Serializable]
	public class DressmatchColor
	{
		public DresscodeMatch Dressmatch;
		public Color Color;
	}

	[System.Serializable]
	public class DressmatchItem
	{
		public UnityEngine.UI.Graphic Graphic;
		public DressmatchColor[] Colors;

		// ==> Properties
		public DresscodeMatch Match { get; private set; }
		public Color Current { get; set; }
		public Color Previous { get; set; }

		/// <summary>
		/// Set the graphic that was given by the configuration ctor of this instance to a 
		/// coloring according to the provided DressmatchColor set.
		/// </summary>
		public void SetColor(DresscodeMatch match, bool immediate = false)
		{
			// Match starts at the enum default, so a first call with that value does nothing.
			if (Match == match)
				return;
			else
				Match = match;

			// Colors needs an entry for every match passed in; otherwise Array.Find yields null
			// and reading Color throws.
			DressmatchColor color = Array.Find(Colors, x => x.Dressmatch == match);

			// Previous holds the graphic's color before the change. Without immediate, the graphic
			// is left as is and only Current takes the new color.
			Previous = Graphic.color;
			if (immediate)
				Graphic.color = color.Color;
			else
				Current = color.Color;
		}

		/// <summary>
		/// Get the color of the given dressmatch from the color set.
		/// </summary>
		public Color GetColor(DresscodeMatch match)
		{
			DressmatchColor color = Array.Find(Colors, x => x.Dressmatch == match);
			return color.Color;
		}
	}

	[Serializable]
	public class ShowcaseSuccess
	{
		public Text LevelText;
		public Text Title;
		public Text MatchText;
		public DressmatchItem[] ColorizedItems;
		public Animator TextAnimator;

		// ==> Properties
		public DresscodeMatch Match { get; private set; }
		public int Level { get; private set; }

		private bool titleSet = false;

		// ==> Animation variables
		private bool HasAnimated = false;
		private bool positiveResponse = false;

		/// <summary>
		/// Initializes the title, level of the showcase (this function must be called before we can interact with any other functions)
		/// </summary>
		public void Initialize(int eventLevel)
		{
			Level = eventLevel;
			LevelText.text = string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_eventLV, eventLevel);
			Title.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_successRate;
		}

		/// <summary>
		/// Sets the dress-match of the current showcase. This colors the additional matched items and texts.
		/// This will request an animation next time an item is set to the scene.
		/// </summary>
		public void SetDressmatch(DresscodeMatch match)
		{
			if (Match == match)
				return;

			// A request to play animation is set to being available!
			HasAnimated = false;

			// This compares against the old Match, so it must run before Match is overwritten. A
			// drop animates at once, while a rise waits for PlayAnimation.
			positiveResponse = (int)match > (int)Match;
			if (!positiveResponse)
				PlayAnimation();

			Match = match;

			MatchText.text = ShowcaseHelper.GetMatchLocalized(match);
			SetColor();
		}

		private void SetColor()
		{
			for (int i = 0; i < ColorizedItems.Length; i++)
			{
				ColorizedItems[i].SetColor(Match, true);
			}
		}

		public void PlayAnimation()
		{
			// Plays once per change, and a missing animator still uses up the request.
			if (!HasAnimated)
			{
				HasAnimated = true;

				if (TextAnimator != null)
					TextAnimator.CrossFade(positiveResponse ? "Good" : "Bad", 0.1f, 0, 0f);
			}
		}
	}
}
