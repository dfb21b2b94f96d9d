using System;
using System.Collections.Generic;
using System.Linq;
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
			Device.InWorld(Device.PlayFirstRun());

			Engine.Reset();
			var errors = new List<string>();
			Application.LogCallback log = (condition, stackTrace, type) =>
			{
				if (type == LogType.Error && condition.StartsWith("[SaveManager"))
				{
					errors.Add(condition);
				}
			};
			Application.logMessageReceived += log;
			Device.InWorld(GameStart.LoadFirstScene());
			Application.logMessageReceived -= log;

			Assert.Empty(errors);
		}
	}
}
