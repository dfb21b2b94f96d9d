using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Assets;
using Backend.Requests.Internal;
using Backend.Users;
using Fashionista.Collections;
using Fashionista.Game.Showcase;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.States;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>The event jobs: attending showcases with hired models, collecting, hurrying and replacing them, runway shows and their likes.</summary>
	public class EventJobTests : GameTest
	{
		/// <summary>ABTesting's groups: 1 hurries an event with gems alone, 2 also offers an ad.</summary>
		const string AB_TYPE_KEY = "ab_testing_type";

		/// <summary>The account the Facebook sign-in stand-in logs in as; empty: the sign-in is cancelled.</summary>
		const string FACEBOOK_USER = "FASHIONISTA_FACEBOOK_USER";

		public override void Dispose()
		{
			Environment.SetEnvironmentVariable(FACEBOOK_USER, null);
			base.Dispose();
		}

		#region Hands

		/// <summary>The first run, in the test group given, then the city map with its introduction done.</summary>
		static IngameState InCity(int abType)
		{
			PlayerPrefs.SetInt(AB_TYPE_KEY, abType);
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Device.Tap("introductionCityButton");
			return ingame;
		}

		/// <summary>Presses a shown object as Device.Tap does, for objects that share their name with others.</summary>
		static ShowcaseEvent FirstEvent
		{
			get { return ShowcaseManager.Instance.CurrentShowcaseEvents.First(e => e.EventId == 1); }
		}

		static bool InState<T>(IngameState ingame)
		{
			return ingame.SubStateManager.CurrentState is T;
		}

		/// <summary>Events, Attend on the first event: the models to hire.</summary>
		static void OpenFirstEvent(IngameState ingame)
		{
			Device.Tap("Events/Button");
			Device.Tap("EventBillboardItem/Button");
			Assert.True(Engine.RunUntil(() => InState<ShowcaseState>(ingame), Device.MAX_FRAMES));
		}

		static HireModelButton[] ModelButtons()
		{
			Device.Settle();
			return Device.Shown().Select(go => go.GetComponent<HireModelButton>()).Where(b => b != null).OrderBy(b => b.SortId).ToArray();
		}

		/// <summary>In the dressing room: a top, a bottom and shoes, each matching a stat of the dress code while one is left.</summary>
		static void DressForDresscode(IngameState ingame, ShowcaseEvent showcase)
		{
			Assert.True(Engine.RunUntil(() => InState<DressUpState>(ingame), Device.MAX_FRAMES));
			List<StatType> missing = showcase.DressCode.ToList();
			foreach (string category in new[] { "GUIGenericText/Tops", "GUIGenericText/Bottoms", "GUIGenericText/Shoes" })
			{
				Device.Tap(category);
				Device.Settle();
				GenericButton[] items = Device.Shown().Select(go => go.GetComponent<GenericButton>())
					.Where(b => b != null && b.AssignedUserItem != null).OrderBy(b => b.transform.GetSiblingIndex()).ToArray();
				GenericButton item = items.FirstOrDefault(b => missing.Contains(b.AssignedUserItem.ItemTemplate.MainStat)) ?? items.First();
				missing.Remove(item.AssignedUserItem.ItemTemplate.MainStat);
				Device.Touch(item.transform.Find("Button").gameObject);
			}
			Assert.Empty(missing);
		}

		/// <summary>The whole attendance: Events, Attend, a model hired, dressed for the dress code, submitted; back on the events.</summary>
		static ShowcaseEvent AttendFirstEvent(IngameState ingame)
		{
			OpenFirstEvent(ingame);
			return HireDressAndSubmit(ingame, 0);
		}

		/// <summary>In the event's preparation (the first event's, unless given): hires the model, dresses for the dress code, submits; back on the events.</summary>
		static ShowcaseEvent HireDressAndSubmit(IngameState ingame, int model, ShowcaseEvent showcase = null)
		{
			showcase = showcase ?? FirstEvent;
			Device.Touch(ModelButtons()[model].ModelPicture.MainButton.gameObject);
			DressForDresscode(ingame, showcase);
			Device.Tap("ShowcaseNextButton");
			Assert.True(Engine.RunUntil(() => InState<EventState>(ingame) && showcase.EventState == ShowcaseEventState.Active, Device.MAX_FRAMES));
			Device.Settle();
			return showcase;
		}

		/// <summary>Uses the developers' cheat panel, then closes it.</summary>
		static void Cheat(Action<Default.Namespace.CheatsScript> use)
		{
			BasicPopup panel = PopupManager.Instance.CreatePopup(PopupType.Cheats);
			Device.Settle();
			use(panel.GetComponent<Default.Namespace.CheatsScript>());
			PopupManager.Instance.RemovePopup(panel);
			Device.Settle();
		}

		/// <summary>Closes the popups that queue up (a level up, its rank and unlocks) with their first button, as the player does.</summary>
		static void DismissPopups()
		{
			Device.Settle();
			for (BasicPopup popup = Popup<BasicPopup>(); popup != null; popup = Popup<BasicPopup>())
			{
				Device.Touch(popup.Button1.gameObject);
				Device.Settle();
			}
		}

		/// <summary>The text of the billboard's part of that name while it shows, or null.</summary>
		static string Shows(EventBillboardItem billboard, string part)
		{
			UnityEngine.UI.Text text = billboard.GetComponentsInChildren<UnityEngine.UI.Text>().FirstOrDefault(t => t.name == part && t.gameObject.activeInHierarchy);
			return text != null ? text.text : null;
		}

		static T Popup<T>() where T : BasicPopup
		{
			return Device.Shown().Select(go => go.GetComponent<T>()).LastOrDefault(p => p != null);
		}

		#endregion

		#region Attend an event (14), hire models (26)

		[Fact]
		public void AttendingAnEventStartsItsShowOnTheServerWithItsTimer()
		{
			IngameState ingame = InCity(1);

			ShowcaseEvent showcase = AttendFirstEvent(ingame);

			Assert.NotEqual(0, showcase.ShowcaseId);
			Assert.True(showcase.CompletionTime > DateTime.UtcNow);
			ShowcaseStoreData show;
			Assert.True(FakeRequestDatabase.TryGetShowcase(showcase.ShowcaseId, out show));
			Assert.Equal(showcase.EventId, show.EventID);
			Assert.Equal(showcase.CollectionId, show.CollectionId);
			// The billboard now offers to finish the running event, with its timer
			Assert.Equal(I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_finish.ToUpper(), Device.Button("EventBillboardItem/Button").transform.parent.Find("ButtonName").GetComponent<UnityEngine.UI.Text>().text);
		}

		[Fact]
		public void TwoEventsAreAttendedOneAfterTheOtherFromTheirBillboards()
		{
			IngameState ingame = InCity(1);
			UserManager.LocalPlayer.AddFame(400);
			DismissPopups();
			Device.Tap("Events/Button");

			foreach (string attend in new[] { "EventBillboardItem/Button#1", "EventBillboardItem/Button#2" })
			{
				Assert.True(Engine.RunUntil(() => Device.Button(attend) != null, Device.MAX_FRAMES));
				ShowcaseEvent showcase = Device.Button(attend).GetComponentInParent<EventBillboardItem>().Showcase;
				Device.Tap(attend);
				Assert.True(Engine.RunUntil(() => InState<ShowcaseState>(ingame), Device.MAX_FRAMES));
				HireDressAndSubmit(ingame, 0, showcase);
			}

			// Both run with their timers and without the gift box's; a waiting one shows its duration by its gift box
			Func<EventBillboardItem[]> billboards = () => Device.Shown().Select(go => go.GetComponent<EventBillboardItem>()).Where(b => b != null).ToArray();
			string finish = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_finish.ToUpper(), collect = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_collect.ToUpper();
			Assert.Equal(2, billboards().Count(b => Shows(b, "ButtonName") == finish && !string.IsNullOrEmpty(Shows(b, "TimerText")) && Shows(b, "GiftboxTimerText") == null));
			Assert.Contains(billboards(), b => Shows(b, "ButtonName") == I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_attend.ToUpper() && !string.IsNullOrEmpty(Shows(b, "GiftboxTimerText")));
			// Once ended, both offer to collect, still without it
			Cheat(cheats => cheats.FinishAllActiveShowcases());
			Assert.True(Engine.RunUntil(() => billboards().Count(b => Shows(b, "ButtonName") == collect && Shows(b, "GiftboxTimerText") == null) == 2, Device.MAX_FRAMES));
		}

		[Fact]
		public void HiredStylistaWalksTheShowThroughAnEnlistment()
		{
			IngameState ingame = InCity(1);
			OpenFirstEvent(ingame);

			// The models on offer are the prefetched stylistas and NPCs
			HireModelButton[] buttons = ModelButtons();
			Assert.Equal(ShowcaseManager.Instance.PreparationManager.AvailableModels.Select(m => m.User.ID), buttons.Select(b => b.CurrentModel.ID));
			int stylista = Array.FindIndex(buttons, b => b.CurrentModel.Type == UserType.User);
			Assert.True(stylista >= 0);
			User hired = buttons[stylista].CurrentModel;
			Assert.DoesNotContain(FakeRequestDatabase.Enlistments.Values, e => e.UserId == hired.ID);

			ShowcaseEvent showcase = HireDressAndSubmit(ingame, stylista);

			ShowcaseStoreData show;
			Assert.True(FakeRequestDatabase.TryGetShowcase(showcase.ShowcaseId, out show));
			Assert.Equal(new[] { hired.ID }, show.SelectedModels.Select(m => m.UserData.id));
			Assert.Contains(FakeRequestDatabase.Enlistments.Values, e => e.UserId == hired.ID && e.ShowcaseIds.Contains(showcase.ShowcaseId));
		}

		[Fact]
		public void AnUnmetDresscodeKeepsTheShowInTheDressingRoom()
		{
			IngameState ingame = InCity(1);
			OpenFirstEvent(ingame);
			ShowcaseEvent showcase = FirstEvent;
			Device.Touch(ModelButtons()[0].ModelPicture.MainButton.gameObject);
			Assert.True(Engine.RunUntil(() => InState<DressUpState>(ingame), Device.MAX_FRAMES));

			// Shoes alone, in none of the dress code's styles
			Device.Tap("GUIGenericText/Shoes");
			Device.Settle();
			GenericButton offCode = Device.Shown().Select(go => go.GetComponent<GenericButton>())
				.First(b => b != null && b.AssignedUserItem != null && !showcase.DressCode.Contains(b.AssignedUserItem.ItemTemplate.MainStat));
			Device.Touch(offCode.transform.Find("Button").gameObject);
			Device.Tap("ShowcaseNextButton");
			Device.Settle();

			Assert.True(InState<DressUpState>(ingame));
			Assert.Equal(ShowcaseEventState.InPreparation, showcase.EventState);
			Assert.Equal(0, showcase.ShowcaseId);
		}

		#endregion

		#region Collect an event's reward, hurry it (15)

		[Fact]
		public void ASecondModelWithoutTheDresscodeLeavesTheJudgesVerdictAsTheFirstAlone()
		{
			InCity(1);
			Player player = UserManager.LocalPlayer;
			ShowcaseEvent showcase = FirstEvent;
			UserItem[] clothes = player.Wardrobe.GetAllClothes();
			UserOutfit dressed = new PlayerOutfit(showcase.DressCode.Select(stat => clothes.First(item => item.ItemTemplate.MainStat == stat)));

			ShowcaseResults alone = ShowcaseResultManager.GetNormalShowcaseResults(showcase.EventLevel, showcase.DressCode, player, new[] { dressed });
			ShowcaseResults withSecond = ShowcaseResultManager.GetNormalShowcaseResults(showcase.EventLevel, showcase.DressCode, player, new UserOutfit[] { dressed, new PlayerOutfit() });

			Assert.InRange(alone.JudgesVerdict, 2, 99);
			Assert.Equal(alone.JudgesVerdict, withSecond.JudgesVerdict);
		}

		[Fact]
		public void HurryingARunningEventWithGemsCollectsItsReward()
		{
			IngameState ingame = InCity(1);
			ShowcaseEvent showcase = AttendFirstEvent(ingame);
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems, cash = player.Cash;
			long fame = player.Stats.Fame;
			int hurryCost = ShowcaseHelper.CalculateHurryGemCost(showcase);

			Device.Tap("EventBillboardItem/Button");
			Device.Tap("PromptPopup(Clone)/Button1");
			Assert.True(Engine.RunUntil(() => Popup<ShowcaseRewardPopup>() != null, Device.MAX_FRAMES));

			Assert.Equal(gems - hurryCost, player.Gems);
			Assert.True(player.Cash > cash);
			Assert.True(player.Stats.Fame > fame);
			Assert.Equal("+" + (player.Cash - cash), Popup<ShowcaseRewardPopup>().transform.Find("CashReward/Text").GetComponent<UnityEngine.UI.Text>().text);
			Assert.DoesNotContain(showcase, ShowcaseManager.Instance.CurrentShowcaseEvents);
		}

		[Fact]
		public void AFinishedEventIsCollectedWithoutGems()
		{
			IngameState ingame = InCity(1);
			ShowcaseEvent showcase = AttendFirstEvent(ingame);
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems, cash = player.Cash;

			// The developers' cheat ends the event's time; the billboard then offers to collect it
			Cheat(cheats => cheats.FinishAllActiveShowcases());
			Assert.True(Engine.RunUntil(() => showcase.EventState == ShowcaseEventState.Done, Device.MAX_FRAMES));
			Device.Tap("EventBillboardItem/Button");
			Assert.True(Engine.RunUntil(() => Popup<ShowcaseRewardPopup>() != null, Device.MAX_FRAMES));

			Assert.Equal(gems, player.Gems);
			Assert.True(player.Cash > cash);
			Assert.DoesNotContain(showcase, ShowcaseManager.Instance.CurrentShowcaseEvents);
		}

		[Fact]
		public void AnEventStartedBeforeARestartIsCollectedAfterIt()
		{
			int showcaseId = AttendFirstEvent(InCity(1)).ShowcaseId;

			// The player leaves and comes back; the server still knows the show
			Engine.Reset();
			Device.InWorld(GameStart.LoadFirstScene());
			Device.Tap("introductionCityButton");
			ShowcaseEvent showcase = FirstEvent;
			Assert.Equal(showcaseId, showcase.ShowcaseId);
			Player player = UserManager.LocalPlayer;
			int cash = player.Cash;

			Cheat(cheats => cheats.FinishAllActiveShowcases());
			Device.Tap("Events/Button");
			Assert.True(Engine.RunUntil(() => showcase.EventState == ShowcaseEventState.Done, Device.MAX_FRAMES));
			Device.Tap("EventBillboardItem/Button");
			Assert.True(Engine.RunUntil(() => Popup<ShowcaseRewardPopup>() != null, Device.MAX_FRAMES));

			Assert.True(player.Cash > cash);
			Assert.DoesNotContain(showcase, ShowcaseManager.Instance.CurrentShowcaseEvents);
		}

		[Fact]
		public void WithoutGemsForTheHurryTheEventKeepsRunning()
		{
			IngameState ingame = InCity(1);
			ShowcaseEvent showcase = AttendFirstEvent(ingame);
			Player player = UserManager.LocalPlayer;
			player.RemoveGems(player.Gems - ShowcaseHelper.CalculateHurryGemCost(showcase) + 1);
			int cash = player.Cash;

			Device.Tap("EventBillboardItem/Button");
			Device.Tap("PromptPopup(Clone)/Button1");
			Device.Settle();

			Assert.NotNull(Popup<OutOfResourcesPopup>());
			Assert.Null(Popup<ShowcaseRewardPopup>());
			Assert.Equal(ShowcaseEventState.Active, showcase.EventState);
			Assert.Equal(cash, player.Cash);
		}

		[Fact]
		public void TheAdChoiceFindsNoAdAndTheGemsStillHurry()
		{
			IngameState ingame = InCity(2);
			ShowcaseEvent showcase = AttendFirstEvent(ingame);
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			// No ad is ever ready: watching one closes the choice and the event keeps running
			Device.Tap("EventBillboardItem/Button");
			Device.Tap("PromptChoicesPopup(Clone)/Button1Choice");
			Device.Settle();
			Assert.Null(Popup<PromptChoicesPopup>());
			Assert.Equal(ShowcaseEventState.Active, showcase.EventState);
			Assert.Equal(gems, player.Gems);

			Device.Tap("EventBillboardItem/Button");
			Device.Tap("PromptChoicesPopup(Clone)/Button1");
			Assert.True(Engine.RunUntil(() => Popup<ShowcaseRewardPopup>() != null, Device.MAX_FRAMES));
			Assert.True(player.Gems < gems);
		}

		#endregion

		#region Buy a new event (16)

		[Fact]
		public void BuyingANewEventReplacesTheInactiveOne()
		{
			IngameState ingame = InCity(1);
			// New events are offered past the first level
			Cheat(cheats => cheats.LevelUp());
			DismissPopups();
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;
			ShowcaseEvent showcase = ShowcaseHelper.GetInactiveShowcase();
			int[] before = ShowcaseManager.Instance.CurrentShowcaseEvents.Select(e => e.EventId).ToArray();

			// What a showcase button of the city opened: the inactive event's card
			ingame.CreateInactiveShowcaseWidget(showcase);
			Device.Tap("NewEvent");
			Device.Tap("PromptPopup(Clone)/Button1");
			Assert.True(Engine.RunUntil(() => !ShowcaseManager.Instance.CurrentShowcaseEvents.Contains(showcase), Device.MAX_FRAMES));
			Device.Settle();

			Assert.Equal(gems - DynamicGameSettings.EventSettings.NewEventGemCost, player.Gems);
			Assert.Contains(ShowcaseManager.Instance.CurrentShowcaseEvents, e => !before.Contains(e.EventId) && e.Type == ShowcaseEventType.Normal && e.EventState >= ShowcaseEventState.Spawned);
		}

		#endregion

		#region Start a runway and share it (17), likes on the shows (19)

		/// <summary>At level 3, the runway's Your Shows: the first show's slot (of the fashion or the beauty shows) entered with the active look, confirmed; the show starts.</summary>
		static ShowcaseEvent StartRunway(string slot = "FashionRunway0", ShowcaseEventType type = ShowcaseEventType.Runway)
		{
			Cheat(cheats => cheats.LevelUp());
			DismissPopups();
			Cheat(cheats => cheats.LevelUp());
			DismissPopups();
			Device.Tap("Runway/Button");
			Device.Tap("GUIGenericText/gui_t_yourShows");
			Device.Tap(slot + "/Button");
			Device.Tap("RunwayEventEnterButton");
			Device.Tap("StartRunwayEventPopup(Clone)/Button1");
			Assert.True(Engine.RunUntil(() => Popup<EventBoosterPopup>() != null, Device.MAX_FRAMES));
			return ShowcaseManager.Instance.CurrentShowcaseEvents.Single(e => e.Type == type);
		}

		[Fact]
		public void BeautyRunwayStartsFromYourShowsForGems()
		{
			InCity(1);
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			ShowcaseEvent runway = StartRunway("BeautyRunway0", ShowcaseEventType.BeautyRunway);

			Assert.Equal(ShowcaseEventState.Active, runway.EventState);
			Assert.Equal(gems - DynamicGameSettings.EventSettings.RunwayEventGemCost, player.Gems);
			// The show walks in the clothes of the active look
			Assert.NotEmpty(player.ActiveLookSlot.ClothOutfit);
			Assert.Equal(player.ActiveLookSlot.ClothOutfit.Select(item => item.WardrobeID), player.GetCollectionByServerId(runway.CollectionId).AllOutfits[0].Select(item => item.WardrobeID));
			ShowcaseStoreData show;
			Assert.True(FakeRequestDatabase.TryGetShowcase(runway.ShowcaseId, out show));
		}

		[Fact]
		public void StartedRunwayIsSharedThroughTheLinkedFacebookAccount()
		{
			InCity(1);
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			ShowcaseEvent runway = StartRunway();

			Assert.Equal(ShowcaseEventState.Active, runway.EventState);
			Assert.Equal(gems - DynamicGameSettings.EventSettings.RunwayEventGemCost, player.Gems);
			ShowcaseStoreData show;
			Assert.True(FakeRequestDatabase.TryGetShowcase(runway.ShowcaseId, out show));
			Assert.Equal(new[] { player.ID }, show.SelectedModels.Select(m => m.UserData.id));

			// Sharing links the Facebook account first; Facebook then declines to post for an app that asked only to read
			Environment.SetEnvironmentVariable(FACEBOOK_USER, "alice.facebook");
			Device.Tap("RunwayFBSharePopup(Clone)/Button1");
			Device.Tap("PromptPopup(Clone)/Button1");
			Assert.True(Engine.RunUntil(() => Popup<BasicPopup>() != null && Popup<BasicPopup>().type == PopupType.Alert, Device.MAX_FRAMES));

			Assert.True(Backend.Credentials.CredentialManager.HasCredential(Backend.Requests.AuthType.Facebook));
			Assert.Equal(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_sharingFailed, Popup<BasicPopup>().MainText.text);
			Assert.Null(show.FacebookPostId);
		}

		[Fact]
		public void CancelledFacebookSignInSharesNothing()
		{
			InCity(1);
			ShowcaseEvent runway = StartRunway();

			Environment.SetEnvironmentVariable(FACEBOOK_USER, "");
			Device.Tap("RunwayFBSharePopup(Clone)/Button1");
			Device.Tap("PromptPopup(Clone)/Button1");
			Device.Settle();

			Assert.False(Backend.Credentials.CredentialManager.HasCredential(Backend.Requests.AuthType.Facebook));
			Assert.Null(Popup<BasicPopup>());
			Assert.Equal(ShowcaseEventState.Active, runway.EventState);
		}

		[Fact]
		public void RunwayShowCollectsTheLikesItEarned()
		{
			InCity(1);
			ShowcaseEvent runway = StartRunway();
			Device.Touch(Popup<EventBoosterPopup>().Button2.gameObject);
			Player player = UserManager.LocalPlayer;
			int likes = player.Stats.Likes;

			// The running show asks the server for its likes
			Device.Tap("FashionRunway0/Button");
			Candlelight.UI.HyperText likesText = Device.Shown().Single(go => go.name == "RunwayEventLikes").GetComponent<Candlelight.UI.HyperText>();
			Assert.True(Engine.RunUntil(() => likesText.text != "", Device.MAX_FRAMES));
			ShowcaseStoreData show;
			Assert.True(FakeRequestDatabase.TryGetShowcase(runway.ShowcaseId, out show));
			Assert.Equal(show.Likes + " <quad class=\"like\">", likesText.text);

			// Once the show is over, its button collects them (the button looks at the clock once a second)
			Cheat(cheats => cheats.FinishAllActiveShowcases());
			UnityEngine.UI.Text plate = Device.Shown().Single(go => go.name == "StartedPlateText" && go.transform.parent.parent.name == "FashionRunway0").GetComponent<UnityEngine.UI.Text>();
			Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return plate.text == I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_collect.ToUpper(); }, Device.MAX_FRAMES));
			Device.Tap("FashionRunway0/Button");
			Assert.True(Engine.RunUntil(() => Popup<RewardPopup>() != null, Device.MAX_FRAMES));

			Assert.Equal(likes + show.Likes, player.Stats.Likes);
			Assert.DoesNotContain(runway, ShowcaseManager.Instance.CurrentShowcaseEvents);
		}

		#endregion
	}
}
