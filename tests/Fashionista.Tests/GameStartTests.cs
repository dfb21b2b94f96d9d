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
		private const int MAX_FRAMES = 30 * 120;
		private const int IDLE_FRAMES = 60;
		private const string USERNAME = "Alice";
		private const int BODY_ITEM = 1;
		private const int MEDIUM_HAIR_ITEM = 302;

		#region Device

		/// <summary>Runs frames until images and renders have been done for a while, as the device waits before a tap.</summary>
		private static void Settle()
		{
			int idle = 0;
			Engine.RunUntil(() => (idle = Idle() ? idle + 1 : 0) >= IDLE_FRAMES, MAX_FRAMES);
		}

		private static bool Idle()
		{
			return (WebpManager.Instance == null || WebpManager.Instance.AllReadyToRender())
				&& (RenderToTextureManager.Instance == null || RenderToTextureManager.Instance.IsIdling);
		}

		private static IEnumerable<GameObject> Shown()
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => go.activeInHierarchy);
		}

		private static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		/// <summary>The click handler shown under that name or path, or the one button that the label showing that text sits on.</summary>
		private static GameObject Button(string name)
		{
			GameObject named = Shown().LastOrDefault(go => (go.name == name || PathOf(go.transform).EndsWith("/" + name)) && go.GetComponent<IPointerClickHandler>() != null);
			if (named != null)
			{
				return named;
			}
			GameObject label = Shown().LastOrDefault(go => go.GetComponent<Text>() != null && go.GetComponent<Text>().text == name);
			for (Transform holder = label != null ? label.transform : null; holder != null; holder = holder.parent)
			{
				IPointerClickHandler[] handlers = holder.GetComponentsInChildren<IPointerClickHandler>();
				if (handlers.Length > 0)
				{
					return handlers.Length == 1 ? ((Component)handlers[0]).gameObject : null;
				}
			}
			return null;
		}

		/// <summary>Waits until the button is shown and the screen is idle, then presses it through its click handlers.</summary>
		private static void Tap(string name)
		{
			Assert.True(Engine.RunUntil(() => Button(name) != null, MAX_FRAMES), name + " isn't shown");
			Settle();
			GameObject button = Button(name);
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.pointerPress = button;
			foreach (IPointerClickHandler handler in button.GetComponents<IPointerClickHandler>())
			{
				handler.OnPointerClick(pointer);
			}
		}

		private static void Type(string name, string text)
		{
			Func<InputField> input = () => Shown().Where(go => go.name == name).Select(go => go.GetComponent<InputField>()).LastOrDefault(i => i != null);
			Assert.True(Engine.RunUntil(() => input() != null, MAX_FRAMES), name + " isn't shown");
			Settle();
			input().SimulateTyping(text);
		}

		#endregion

		/// <summary>The first run as a player types it: a preset, a hairstyle, a piece of clothing in the dressing room, a username.</summary>
		private static StateManager PlayFirstRun()
		{
			StateManager root = GameStart.LoadFirstScene();
			Tap("DoneButton");
			Tap("GUIGenericText/Hair");
			Tap("GUIGenericText/Medium");
			Tap("ItemButton/Button");
			Tap("Customization(Clone)/OnBoardingNextButton");
			Tap("ItemButton/Button");
			Tap("DressingRoom(Clone)/OnBoardingNextButton");
			Type("InputField", USERNAME);
			Tap("Button1");
			return root;
		}

		private static IngameState InWorld(StateManager root)
		{
			Assert.True(Engine.RunUntil(() => root.CurrentState is IngameState && ((IngameState)root.CurrentState).SubStateManager.CurrentState is WorldState, MAX_FRAMES));
			return (IngameState)root.CurrentState;
		}

		[Fact]
		public void FirstRunIsTypedThroughToTheCityMap()
		{
			IngameState ingame = InWorld(PlayFirstRun());

			Assert.Equal("WorldState", ingame.SubStateManager.CurrentStateName);
			Assert.True(ingame.WidgetManager.WidgetExists("HUD"));
			Assert.True(ingame.WidgetManager.WidgetByName<GUIWidgetBase>("HUD").gameObject.activeInHierarchy);
			Player player = UserManager.LocalPlayer;
			Assert.Equal(USERNAME, player.Stats.Name);
			Assert.Equal(DynamicGameSettings.PlayerSettings.StartingCash, player.Cash);
			Assert.Equal(DynamicGameSettings.PlayerSettings.StartingGems, player.Gems);
			// The avatar keeps its body and the chosen hair through the first sync and the restore that follows it
			Assert.Contains(player.ActiveLookSlot.LookOutfit.ToArray(), item => item.ItemTemplate.Id == BODY_ITEM);
			Assert.Contains(player.ActiveLookSlot.LookOutfit.ToArray(), item => item.ItemTemplate.Id == MEDIUM_HAIR_ITEM);
		}

		[Fact]
		public void SecondStartReachesTheCityMapWithTheSavedPlayer()
		{
			InWorld(PlayFirstRun());
			int id = UserManager.LocalPlayer.ID;

			Engine.Reset();
			IngameState ingame = InWorld(GameStart.LoadFirstScene());

			Assert.True(ingame.WidgetManager.WidgetExists("HUD"));
			Assert.Equal(id, UserManager.LocalPlayer.ID);
			Assert.Equal(USERNAME, UserManager.LocalPlayer.Stats.Name);
		}
	}
}
