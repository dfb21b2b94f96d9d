using System;
using System.Collections.Generic;
using System.Linq;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.Helpers;
using Fashionista.PlayerResources;
using Fashionista.States;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.Events;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>
	/// The city's jobs, played from the city map after the first run: browsing the map (8), buying in a store (11), the tailor
	/// (12), the airport (24), the update prompt (40), quitting (41) and the developers' city change (45).
	/// </summary>
	public class CityJobTests : GameTest
	{
		#region Hands

		/// <summary>The city map after its introduction, which shows on every entry (no onboarding node marks it done).</summary>
		static void EnterCity(IngameState ingame)
		{
			Assert.True(Engine.RunUntil(() => InState<WorldState>(ingame), Device.MAX_FRAMES));
			Device.Tap("introductionCityButton");
			Device.Settle();
		}

		static bool InState<T>(IngameState ingame)
		{
			return ingame.SubStateManager.CurrentState is T;
		}

		/// <summary>The player gains fame up to the level, one level at a time as events give it, and closes the popups that follow.</summary>
		static void LevelUpTo(int level)
		{
			Player player = UserManager.LocalPlayer;
			while (player.Stats.FameLevel < level)
			{
				player.AddFame(PlayerFameHelper.FameToNextLevel(player.Stats.FameLevel));
				ClosePopups();
			}
		}

		/// <summary>Closes each popup shown, with its first button.</summary>
		static void ClosePopups()
		{
			Device.Settle();
			for (int i = 0; i < 40 && PopupManager.Instance.CurrentPopup != null; i++)
			{
				Device.Tap(PopupManager.Instance.CurrentPopup.name + "/Button1");
				Device.Settle();
			}
			Assert.Null(PopupManager.Instance.CurrentPopup);
		}

		/// <summary>The errors and exceptions logged while the action runs.</summary>
		static List<string> ErrorsDuring(Action action)
		{
			var errors = new List<string>();
			Application.LogCallback log = (condition, stackTrace, type) =>
			{
				if (type == LogType.Exception)
				{
					errors.Add(condition);
				}
			};
			Application.logMessageReceived += log;
			try
			{
				action();
			}
			finally
			{
				Application.logMessageReceived -= log;
			}
			return errors;
		}

		#endregion

		#region 8: the city map

		[Fact]
		public void CityMapOpensItsLocations()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			LevelUpTo(2);

			List<string> errors = ErrorsDuring(() =>
			{
				EnterCity(ingame);
				Device.Tap("NY1");
				Assert.True(Engine.RunUntil(() => InState<StoreState>(ingame), Device.MAX_FRAMES));
				Device.Tap("BottombarScrollView/BackButton");
				EnterCity(ingame);
				Device.Tap("Home/Button");
				Assert.True(Engine.RunUntil(() => InState<ApartmentState>(ingame), Device.MAX_FRAMES));
				Device.Tap("CityButton");
				EnterCity(ingame);
			});

			Assert.Empty(errors);
			Assert.True(Device.Button("NY1") != null && Device.Button("TailorButton") != null && Device.Button("AirportButton") != null);
		}

		[Fact]
		public void LockedLocationsOnlyTellTheirLevel()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			EnterCity(ingame);

			Device.Tap("TailorButton");
			Device.Settle();

			Assert.True(InState<WorldState>(ingame));
			Assert.True(PopupManager.Instance.HasPopup(PopupType.Message));
			Assert.Equal("LV. 5", Device.Button("TailorButton").GetComponent<WorldButtonBase>().LockedText.text);
		}

		#endregion

		#region 11: buying in a store

		[Fact]
		public void StoreItemIsBoughtIntoTheWardrobe()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			LevelUpTo(2);
			EnterCity(ingame);
			Player player = UserManager.LocalPlayer;
			int cash = player.Cash;

			Device.Tap("NY1");
			Device.Settle();
			UserItem item = Device.Button("StoreItemButton/Button").GetComponentInParent<GenericButton>().AssignedUserItem;
			Device.Tap("StoreItemButton/Button");
			Device.Tap("BuyItemPopup(Clone)/Button1");
			Device.Settle();

			UserItem bought = player.Wardrobe.GetLastItem();
			Assert.Equal(item.ItemTemplate.Id, bought.ItemTemplate.Id);
			Assert.Equal(cash - item.ItemTemplate.Cash, player.Cash);
			Assert.NotEqual(0, bought.ItemData.ServerID);
			Assert.False(SyncManager.HasAnyChange());
			Assert.True(PopupManager.Instance.HasPopup(PopupType.Banner));
		}

		[Fact]
		public void StoreItemIsNotBoughtWithoutTheCash()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			LevelUpTo(2);
			EnterCity(ingame);
			Player player = UserManager.LocalPlayer;
			player.RemoveCash(player.Cash - 10);
			int items = player.Wardrobe.Size;

			Device.Tap("NY1");
			Device.Tap("StoreItemButton/Button");
			Device.Tap("BuyItemPopup(Clone)/Button1");
			Device.Settle();

			Assert.Equal(10, player.Cash);
			Assert.Equal(items, player.Wardrobe.Size);
			Assert.True(PopupManager.Instance.HasPopup(PopupType.OutOfResources));
		}

		#endregion

		#region 12: the tailor

		[Fact]
		public void TailorUpgradesAnItem()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			LevelUpTo(5);
			EnterCity(ingame);
			Player player = UserManager.LocalPlayer;
			int cash = player.Cash;

			Device.Tap("TailorButton");
			Assert.True(Engine.RunUntil(() => InState<TailorState>(ingame), Device.MAX_FRAMES));
			ClosePopups();
			UserItem item = Device.Button("TailorItemButton/Button").GetComponentInParent<GenericButton>().AssignedUserItem;
			int level = item.ItemData.CurrentLevel;
			int cost = ItemHelper.CalculateUpgradeCost(player.Stats.FameLevel, level);
			Device.Tap("TailorItemButton/Button");
			Device.Tap("BuyItemPopup(Clone)/Button1");
			Device.Tap("BuyItemPopup(Clone)/BackgroundButton");
			Device.Settle();

			Assert.Equal(level + 1, item.ItemData.CurrentLevel);
			Assert.Equal(cash - cost, player.Cash);
			Assert.True(PopupManager.Instance.HasPopup(PopupType.Banner));
		}

		#endregion

		#region 24: the airport

		[Fact]
		public void AirportTravelsToTheOtherCity()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;
			// Level 30 opens the airport and London
			player.AddFame(PlayerFameHelper.FameForLevel(30) - player.Stats.Fame);
			ClosePopups();
			EnterCity(ingame);
			int cash = player.Cash;

			Device.Tap("AirportButton");
			Assert.True(Engine.RunUntil(() => InState<AirportState>(ingame), Device.MAX_FRAMES));
			ClosePopups();
			Device.Tap("LondonDestination(Clone)");
			EnterCity(ingame);

			int london = CityManager.Instance.CityID("London");
			Assert.Equal(london, player.LocalLocation.GetLocalCityId(player.CurrentCityID));
			Assert.NotNull(GameObject.Find("London(Clone)"));
			Assert.True(Device.Button("NY4") != null);
			// The airport asks no fare: it passes a cost of 0 for every destination
			Assert.Equal(cash, player.Cash);
		}

		#endregion

		#region 40: the update prompt

		[Fact]
		public void NewerVersionPromptsToUpdateFromTheStore()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			EnterCity(ingame);
			// As CheckVersionState does when the backend announces a newer build
			AppUpdateHelper.SetLatestVersion(AppUpdateHelper.CURRENT_VERSION + 1);
			var urls = new List<string>();
			Application.LogCallback log = (condition, stackTrace, type) =>
			{
				if (condition.StartsWith("[Application] OpenURL "))
				{
					urls.Add(condition.Substring("[Application] OpenURL ".Length));
				}
			};
			Application.logMessageReceived += log;

			Device.Tap("Home/Button");
			Assert.True(Engine.RunUntil(() => InState<ApartmentState>(ingame), Device.MAX_FRAMES));
			Device.Tap("CityButton");
			Assert.True(Engine.RunUntil(() => PopupManager.Instance.HasPopup(PopupType.Alert), Device.MAX_FRAMES));
			Assert.Equal(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_newVersion, PopupManager.Instance.CurrentPopup.MainText.text);
			Device.Tap("AlertPopup(Clone)/Button1");
			Application.logMessageReceived -= log;

			Assert.Equal(new[] { "market://details?id=" + Application.identifier }, urls);
		}

		#endregion

		#region 41: quitting

		[Fact]
		public void BackButtonOnTheCityAsksThenStaysOrQuits()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			EnterCity(ingame);
			// Music muted just before leaving; the settings' back key order holds until the city is entered anew
			Device.Tap("SettingsButton");
			Device.Tap("toggleMusicOff");
			Device.Back();
			Device.Tap("HomeButton");
			Device.Tap("CityButton");
			EnterCity(ingame);

			Device.Back();
			Assert.True(Engine.RunUntil(() => PopupManager.Instance.HasPopup(PopupType.Prompt), Device.MAX_FRAMES));
			Device.Tap("PromptPopup(Clone)/Button2");
			Device.Settle();
			Assert.False(Application.IsQuitRequested);
			Assert.False(PopupManager.Instance.HasPopup(PopupType.Prompt));
			Assert.True(InState<WorldState>(ingame));

			Device.Back();
			Assert.True(Engine.RunUntil(() => PopupManager.Instance.HasPopup(PopupType.Prompt), Device.MAX_FRAMES));
			Assert.Equal(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_sureQuit, PopupManager.Instance.CurrentPopup.MainText.text);
			Device.Tap("PromptPopup(Clone)/Button1");

			Assert.True(Application.IsQuitRequested);
			// The phone paused the app as it ended, so the game saved the mute
			Engine.Reset();
			Device.InWorld(GameStart.LoadFirstScene());
			Assert.True(Fashionista.Game.Audio.AudioManager.Instance.MusicMuted);
		}

		#endregion

		#region 45: the developers' city change

		[Fact]
		public void CityChangeCheatResyncsAndComesBack()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			EnterCity(ingame);
			var states = new List<string>();

			EventManager.Instance.Trigger(new PlayerCityChange("London", "NewYork"));
			Engine.RunUntil(() =>
			{
				if (ingame.SubStateManager.CurrentState is TransitState)
				{
					var transit = (TransitState)ingame.SubStateManager.CurrentState;
					states.Add("TransitState/" + transit.SubStateManager.CurrentStateName);
				}
				return InState<WorldState>(ingame) && states.Count > 0;
			}, Device.MAX_FRAMES);

			Assert.True(InState<WorldState>(ingame));
			Assert.Contains("TransitState/SyncState", states);
			Assert.False(SyncManager.HasAnyChange());
		}

		[Fact]
		public void CityChangeCheatToTheSameCityStays()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			EnterCity(ingame);
			WorldState world = (WorldState)ingame.SubStateManager.CurrentState;

			EventManager.Instance.Trigger(new PlayerCityChange("NewYork", "NewYork"));
			Device.Settle();

			Assert.Same(world, ingame.SubStateManager.CurrentState);
		}

		#endregion
	}
}
