using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Requests.Internal;
using Fashionista.Assets;
using Fashionista.Game.Agency;
using Fashionista.GUI;
using Fashionista.Helpers;
using Fashionista.RenderToTexture;
using Fashionista.States;
using Fashionista.Users;
using Foundation.GUI;
using Foundation.States;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Webp;
using Xunit;

namespace Fashionista.Tests
{
	public class GameStartTests : GameTest
	{
		[Fact]
		public void FirstRunIsTypedThroughToTheCityMap()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());

			Assert.Equal("WorldState", ingame.SubStateManager.CurrentStateName);
			Assert.True(ingame.WidgetManager.WidgetExists("HUD"));
			Assert.True(ingame.WidgetManager.WidgetByName<GUIWidgetBase>("HUD").gameObject.activeInHierarchy);
			Player player = UserManager.LocalPlayer;
			Assert.Equal(Device.USERNAME, player.Stats.Name);
			Assert.Equal(DynamicGameSettings.PlayerSettings.StartingCash, player.Cash);
			Assert.Equal(DynamicGameSettings.PlayerSettings.StartingGems, player.Gems);
			// The avatar keeps its body and the chosen hair through the first sync and the restore that follows it
			Assert.Contains(player.ActiveLookSlot.LookOutfit.ToArray(), item => item.ItemTemplate.Id == Device.BODY_ITEM);
			Assert.Contains(player.ActiveLookSlot.LookOutfit.ToArray(), item => item.ItemTemplate.Id == Device.MEDIUM_HAIR_ITEM);
		}

		[Fact]
		public void FirstRunTakesThePresetSwipedTo()
		{
			GameStart.LoadFirstScene();

			// A finger moving left shows the next page: the second doll preset
			Device.Swipe("SelectPreset", TKSwipeDirection.Left);
			Device.Tap("DoneButton");

			DollPreset second = AssetPresetsManager.Instance.GetDollPresets()[1];
			Assert.Equal(AssetPresetsManager.Instance.GetClothOutfitPreset(second.ClothPreset).Items.OrderBy(id => id),
				UserManager.LocalPlayer.ActiveLookSlot.ClothOutfit.Select(item => item.ItemTemplate.Id).OrderBy(id => id));
		}

		[Fact]
		public void ANewerBuildOnTheServerIsOfferedOnTheCityMapAndUpdatedFromTheStore()
		{
			var urls = new List<string>();
			Application.LogCallback log = (condition, stackTrace, type) =>
			{
				if (condition.StartsWith("[Application] OpenURL "))
				{
					urls.Add(condition.Substring("[Application] OpenURL ".Length));
				}
			};
			Environment.SetEnvironmentVariable("FASHIONISTA_LATEST_VERSION", "10001");
			Application.logMessageReceived += log;
			try
			{
				Device.InWorld(Device.PlayFirstRun());
				Assert.True(Engine.RunUntil(() => PopupManager.Instance.HasPopup(PopupType.Alert), Device.MAX_FRAMES));
				Assert.Equal(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_newVersion, PopupManager.Instance.CurrentPopup.MainText.text);
				Device.Tap("AlertPopup(Clone)/Button1");

				Assert.Equal(new[] { "market://details?id=" + Application.identifier }, urls);
			}
			finally
			{
				Application.logMessageReceived -= log;
				Environment.SetEnvironmentVariable("FASHIONISTA_LATEST_VERSION", null);
			}
		}

		[Fact]
		public void AnUnsupportedBuildStopsTheBootAtTheUpdatePrompt()
		{
			Environment.SetEnvironmentVariable("FASHIONISTA_UNSUPPORTED_VERSIONS", "9999,10000");
			try
			{
				StateManager root = GameStart.LoadFirstScene();
				Assert.True(Engine.RunUntil(() => PopupManager.Instance.HasPopup(PopupType.Prompt), Device.MAX_FRAMES));
				Device.Settle();

				Assert.Equal(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_newVersion, PopupManager.Instance.CurrentPopup.MainText.text);
				Assert.Equal("CheckVersionState", ((BootState)root.CurrentState).SubStateManager.CurrentStateName);
			}
			finally
			{
				Environment.SetEnvironmentVariable("FASHIONISTA_UNSUPPORTED_VERSIONS", null);
			}
		}

		[Fact]
		public void SecondStartReachesTheCityMapWithTheSavedPlayer()
		{
			Device.InWorld(Device.PlayFirstRun());
			int id = UserManager.LocalPlayer.ID;

			Engine.Reset();
			IngameState ingame = Device.InWorld(GameStart.LoadFirstScene());

			Assert.True(ingame.WidgetManager.WidgetExists("HUD"));
			Assert.Equal(id, UserManager.LocalPlayer.ID);
			Assert.Equal(Device.USERNAME, UserManager.LocalPlayer.Stats.Name);
		}

		[Fact]
		public void SecondStartLoadsWhatTheFirstSavedWithoutAnError()
		{
			// A player at level 3 whose News fetched the model agency's entries, other stylistas' looks, before leaving
			Device.InWorld(Device.PlayFirstRun());
			Device.Tap("introductionCityButton");
			UserManager.LocalPlayer.AddFame(400);
			Device.Tap("LevelupPopup(Clone)/Button1");
			Device.Tap("NewRankPopup(Clone)/Button1");
			Device.Tap("NewsButton");
			Assert.True(Engine.RunUntil(() => AgencyManager.Instance.EntriesCount > 0, Device.MAX_FRAMES));
			Device.Quit();

			Engine.Reset();
			var errors = new List<string>();
			Application.LogCallback log = (condition, stackTrace, type) =>
			{
				// A save that doesn't load, an item it names that isn't found, an image whose art can't be fetched for a doll
				if (type == LogType.Exception || type == LogType.Error)
				{
					errors.Add(condition);
				}
			};
			Application.logMessageReceived += log;
			Device.InWorld(GameStart.LoadFirstScene());
			Device.Tap("introductionCityButton");
			Device.Tap("NewsButton");
			Device.Tap("EarnedStarsNews/button");
			Assert.True(Engine.RunUntil(() => Device.Shown().Any(go => go.name == "ModelAgencyRatedItem"), Device.MAX_FRAMES));
			int stars = UserManager.LocalPlayer.Stars + FakeRequestDatabase.AgencyRatings.Values.Sum();
			Device.Tap("CollectButton");
			Assert.True(Engine.RunUntil(() => UserManager.LocalPlayer.Stars == stars, Device.MAX_FRAMES));
			// The saved looks are rated with the stars
			Device.Tap("GUI - Buttons/gui_b_rateIt");
			long fans = UserManager.LocalPlayer.Stats.Fans;
			Device.Tap("Star4/Button");
			Assert.True(Engine.RunUntil(() => AgencyManager.Instance.GetProgress() > 0 || UserManager.LocalPlayer.Stats.Fans > fans, Device.MAX_FRAMES));
			Application.logMessageReceived -= log;

			Assert.Empty(errors);
		}
	}
}
