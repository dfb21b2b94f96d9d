using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Onboarding;
using Fashionista.Users;
using Foundation.Events;
using System;
using Fashionista.Game;
using Fashionista.Events;

namespace Fashionista.Leveling
{
	/// <summary>
	/// LEVEL is the fame level a reward belongs to, and either callback may be null.
	/// </summary>
	public class LevelReward
	{
		public int LEVEL;                       // Auto filled variables
		public Action<Player> UNLOCKCALLBACK;   // [CALLBACK]   Callback when player has leveled and condition is met.
		public Action POPUPCALLBACK;            // [POPUP]      Popup that is called when the user levels up to the specified level.
	}

	public static class LevelRewardManager
	{
		/// <summary>
		/// Called every time the player levels up, will check if any level functionality should be applied to his profile.
		/// </summary>
		public static void OnPlayerLevelUp(Player player, int newLevel, bool restore = false)
		{
			// Self-adjust look slot checking (makes sure there is a spare slot available)
			player.CheckUnlockLookSlots();

			for (int i = 0; i < Rewards.Length; i++)
			{
				LevelReward reward = Rewards[i];
				// Restore replays the unlock callbacks of every reward at or below newLevel and
				// shows no popups.
				if (restore)
				{
					if (reward.LEVEL <= newLevel)
					{
                        if (reward.UNLOCKCALLBACK != null)
                            reward.UNLOCKCALLBACK(player);
					}
					continue;
				}

				// Outside restore only an exact level match fires, so a jump of several levels in
				// one call skips the levels in between.
				if (reward.LEVEL == newLevel)
				{
					// Unlock method
					if (reward.UNLOCKCALLBACK != null)
						reward.UNLOCKCALLBACK(player);

					// Popup is to be called
					if (reward.POPUPCALLBACK != null)
						reward.POPUPCALLBACK();
				}
			}
		}

		/// <summary>
		/// Entries are not sorted by level, and the order only decides which callbacks run first
		/// during a restore. Unlock callbacks must tolerate running again, since every restore
		/// replays them.
		/// </summary>
		public static LevelReward[] Rewards = new LevelReward[]
		{
			new LevelReward {
				LEVEL = 2,
				UNLOCKCALLBACK = new Action<Player>(a => {
                    // Unlock store NY1
                    a.UnlockStore(CityManager.Instance.CityID("NewYork"), "NY1");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NY1"));
				})
			},
			new LevelReward {
				LEVEL = 5,
				POPUPCALLBACK = new Action(() => {
					// Unlock tailor popup
					UnlockedPopup.TailorUnlocked();
				})
			},
			new LevelReward {
				LEVEL = 3,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Dispatch an onboarding event: player has now unlocked stuff
					EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.IsUnlocked, 26));
				}),
			},
			new LevelReward {
				LEVEL = 4,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NY2
                    a.UnlockStore(CityManager.Instance.CityID("NewYork"), "NY2");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NY2"));
				})
			},
			new LevelReward {
				LEVEL = 6,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NYXD1
                    a.UnlockStore(CityManager.Instance.CityID("NewYork"), "NYXD1");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NYXD1"));
				})
			},
			new LevelReward {
				LEVEL = 7,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NY3
                    a.UnlockStore(CityManager.Instance.CityID("NewYork"), "NY3");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NY3"));
				})
			},
			new LevelReward {
				LEVEL = 8,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Check if look slots are to be unlocked
					a.CheckUnlockLookSlots();
				}),
				POPUPCALLBACK = new Action(() => {
					// The level 8 unlock repeats the look slot check already made at the start of
					// OnPlayerLevelUp.
					UnlockedPopup.LookSlotUnlocked();
				})
			},
			new LevelReward {
				LEVEL = 10,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NYXD2
                    a.UnlockStore(CityManager.Instance.CityID("NewYork"), "NYXD2");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NYXD2"));
				})
			},
			new LevelReward {
				LEVEL = 30,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock a new city
					a.UnlockCity(3);
				}),
				POPUPCALLBACK = new Action(() => {
					// Level 30 matches the Airport button's unlock level in UnlockManager.
					UnlockedPopup.AirportUnlocked();
				})
			},
			new LevelReward {
				LEVEL = 31,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NY4
                    a.UnlockStore(CityManager.Instance.CityID("London"), "NY4");
				}),
				POPUPCALLBACK = new Action(() => {
					// From level 31 the stores are unlocked in the London city.
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NY4"));
				})
			},
			new LevelReward {
				LEVEL = 32,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NY5
                    a.UnlockStore(CityManager.Instance.CityID("London"), "NY5");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NY5"));
				})
			},
			new LevelReward {
				LEVEL = 33,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NYXD3
                    a.UnlockStore(CityManager.Instance.CityID("London"), "NYXD3");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NYXD3"));
				})
			},
			new LevelReward {
				LEVEL = 34,
				UNLOCKCALLBACK = new Action<Player>(a => {
					// Unlock store NY6
                    a.UnlockStore(CityManager.Instance.CityID("London"), "NY6");
				}),
				POPUPCALLBACK = new Action(() => {
					UnlockedPopup.StoreUnlocked(I2.Loc.ScriptLocalization.Get("Stores/NY6"));
				})
			},
		};
	}
}
