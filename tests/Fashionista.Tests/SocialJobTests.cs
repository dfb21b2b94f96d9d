using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Backend.Credentials;
using Backend.Requests;
using Backend.Requests.Internal;
using Backend.Serialization;
using Fashionista.BeautyFeed;
using Fashionista.Cache;
using Fashionista.Feed;
using Fashionista.Game;
using Fashionista.Game.Agency;
using Fashionista.Game.Audio;
using Fashionista.GUI;
using Fashionista.GUI.News;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.SocialPlatform;
using Fashionista.States;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.States;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>The social jobs: the feeds, toplists and covergirls, friends, profiles, news, the model agency, settings, sign-in and consent.</summary>
	public class SocialJobTests : GameTest
	{
		/// <summary>Fame that takes a new player to level 3, where news, the agency and the runway open.</summary>
		const long LEVEL_3_FAME = 400;

		#region Hands

		/// <summary>The first run, then the city map with its introduction done.</summary>
		static IngameState InCity(out StateManager root)
		{
			root = Device.PlayFirstRun();
			IngameState ingame = Device.InWorld(root);
			Device.Tap("introductionCityButton");
			return ingame;
		}

		/// <summary>The city map of a player at level 3, its level-up and new rank popups closed.</summary>
		static IngameState InCityAtLevel3(out StateManager root)
		{
			IngameState ingame = InCity(out root);
			UserManager.LocalPlayer.AddFame(LEVEL_3_FAME);
			Device.Tap("LevelupPopup(Clone)/Button1");
			Device.Tap("NewRankPopup(Clone)/Button1");
			return ingame;
		}

		static bool InHudState<T>(IngameState ingame)
		{
			return ingame.HUDSubStateManager.CurrentState is T;
		}

		static bool InState<T>(IngameState ingame)
		{
			return ingame.SubStateManager.CurrentState is T;
		}

		static void WaitFor(Func<bool> condition)
		{
			Assert.True(Engine.RunUntil(condition, Device.MAX_FRAMES));
		}

		/// <summary>Presses a shown object as Device.Tap does, for objects that share their name with others.</summary>
		static void Press(GameObject button)
		{
			Device.Settle();
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.pointerPress = button;
			foreach (IPointerClickHandler handler in button.GetComponents<IPointerClickHandler>())
			{
				handler.OnPointerClick(pointer);
			}
		}

		/// <summary>A finger on a touch screen: it enters the object, goes down, comes up and clicks, as Unity's input module sends them.</summary>
		static IEnumerable<GameObject> ShownNamed(string name)
		{
			return Device.Shown().Where(go => go.name == name);
		}

		/// <summary>The texts shown in objects of that name, in the order they are shown.</summary>
		static string[] Texts(string name)
		{
			Device.Settle();
			return ShownNamed(name).Select(go => go.GetComponent<Text>()).Where(t => t != null).Select(t => t.text).ToArray();
		}

		/// <summary>The text of the one shown object at the end of that path.</summary>
		static string TextAt(string path)
		{
			Device.Settle();
			return Device.Shown().Single(go => Device.PathOf(go.transform).EndsWith("/" + path)).GetComponent<Text>().text;
		}

		/// <summary>The shown list entry (a friend, a toplist entry) holding a user name label with that text.</summary>
		static Transform EntryOf(string userName, string entry)
		{
			Device.Settle();
			Transform label = ShownNamed("UserName").First(go => go.GetComponent<Text>().text == userName).transform;
			while (label.name != entry)
			{
				label = label.parent;
			}
			return label;
		}

		#endregion

		[Fact]
		public void VotingInTheFashionAndBeautyFeedsIsRewarded()
		{
			IngameState ingame = InCity(out _);
			Player player = UserManager.LocalPlayer;
			int cash = player.Cash;
			int gems = player.Gems;

			Device.Tap("FeedButton");
			WaitFor(() => InHudState<HUDFeedState>(ingame));
			// The onboarding batch leaves one pair to vote on, which sends the batch off
			Device.Tap("Slot0/LikeButton");
			WaitFor(() => FeedManager.Instance.RewardCount > 0);
			Device.Tap("BackgroundButton");

			// The first batch of the day pays gems, cash and fans at level 1
			int firstCash = GameSettings.FeedSettings.FirstBatchCashBaseReward + (int)GameSettings.FeedSettings.FirstBatchCashRewardMultiplier;
			Assert.Equal(cash + firstCash, player.Cash);
			Assert.Equal(gems + GameSettings.FeedSettings.FirstBatchGemReward, player.Gems);

			Device.Tap("GUIGENERICTEXT/GUI_T_BEAUTY");
			Device.Tap("BeautySlot1/LikeButton");
			WaitFor(() => BeautyFeedManager.Instance.RewardCount > 0);

			Assert.Equal(cash + 2 * firstCash, player.Cash);
			Assert.Equal(gems + 2 * GameSettings.FeedSettings.FirstBatchGemReward, player.Gems);

			// Opened from the HUD menu, the feed goes back to the city under it
			Device.Tap("BackgroundButton");
			Device.Tap("MainBar/BottombarScrollView/BackButton");
			WaitFor(() => ingame.HUDSubStateManager.CurrentState == null);
			Assert.True(InState<WorldState>(ingame));

			// The feed's bottombar with the default back callback, which the feed leaves out, goes back to the pool from its back button
			ExtendedBottombarScrollView bottombar = ExtendedBottombarScrollView.GetBottombar(WidgetType.Feed);
			bottombar.Initialize();
			bottombar.BackButton.onClick.Invoke();
			Assert.False(bottombar.gameObject.activeSelf);
		}

		[Fact]
		public async Task ShuffledFriendListsOfAnySizeKeepTheirFriends()
		{
			// as the style friends news shuffles the player's friends
			List<int> friends = Enumerable.Range(1, 300).ToList();
			Task shuffle = Task.Run(() => friends.Shuffle());
			Assert.Same(shuffle, await Task.WhenAny(shuffle, Task.Delay(10000)));
			Assert.Equal(Enumerable.Range(1, 300), friends.OrderBy(id => id));
		}

		[Fact]
		public void ASecondFeedBatchOnTheSameDayPaysNoGems()
		{
			IngameState ingame = InCity(out _);
			Player player = UserManager.LocalPlayer;
			Device.Tap("FeedButton");
			Device.Tap("Slot0/LikeButton");
			WaitFor(() => FeedManager.Instance.RewardCount == 1);
			Device.Tap("BackgroundButton");
			int cash = player.Cash;
			int gems = player.Gems;

			Device.Tap("Slot1/LikeButton");
			WaitFor(() => FeedManager.Instance.RewardCount == 2);

			int smallCash = GameSettings.FeedSettings.BatchCashBaseReward + (int)GameSettings.FeedSettings.BatchCashRewardMultiplier;
			Assert.Equal(cash + smallCash, player.Cash);
			Assert.Equal(gems, player.Gems);
		}

		[Fact]
		public void TheToplistShowsTheCovergirlsAndTheTopModels()
		{
			IngameState ingame = InCity(out _);

			Device.Tap("TopListButton");
			WaitFor(() => InHudState<HUDCovergirlState>(ingame));

			// The daily covergirls: the winner on top, the others listed by rank
			var covergirls = CovergirlHelper.GetCovergirls(CovergirlType.FashionDaily).OrderBy(c => c.Rank).Select(c => c.User.Stats.Name).ToArray();
			Assert.NotEmpty(covergirls);
			Assert.Equal(covergirls[0], TextAt("topUser/UserName"));
			Assert.Equal(covergirls.Skip(1), Texts("UserName").Where(name => name != TextAt("topUser/UserName")));

			Device.Tap("GUI - Buttons/gui_b_models");
			var models = ToplistCache.ModelTop100().Select(m => m.User.Stats.Name).ToArray();
			Assert.NotEmpty(models);
			Device.Settle();
			var shown = Device.Shown().Where(go => go.GetComponent<CovergirlScrollViewTemplate>() != null).Select(go => go.transform.Find("UserName").GetComponent<Text>().text);
			Assert.Equal(models.OrderBy(n => n), shown.OrderBy(n => n));
		}

		[Fact]
		public void TheCityCovergirlShowsTheDailyWinner()
		{
			StateManager root;
			IngameState ingame = InCity(out root);
			// The covergirls show on the city once the runway was visited
			Device.Tap("Runway/Button");
			WaitFor(() => InState<HUDFeedState>(ingame));
			Device.Tap("MainBar/BottombarScrollView/BackButton");
			Device.InWorld(root);

			Device.Tap("CovergirlFashionButton");
			WaitFor(() => InHudState<HUDPlaceholderState>(ingame));

			Assert.Equal(CovergirlHelper.GetFirstCovergirl(CovergirlType.FashionDaily).User.Stats.Name, TextAt("CovergirlDisplay(Clone)/Username"));
		}

		[Fact]
		public void CovergirlRewardsArePaidOnTheCityMap()
		{
			InCity(out _);
			Player player = UserManager.LocalPlayer;
			int cash = player.Cash;
			int gems = player.Gems;

			// The server crowned the player; the next prefetch (every minute) brings the daily, weekly, monthly and all-time rewards
			FakeUserRequestModule.TriggerCovergirlFashionReward = true;
			PrefetchManager.Flush(null);
			WaitFor(() => PopupManager.Instance.HasPopup(PopupType.CovergirlReward));
			Device.Settle();

			var rewards = CovergirlRewardCache.FashionRewards();
			Assert.Equal(4, rewards.Count);
			Assert.Equal(cash + rewards.Sum(r => r.Cash), player.Cash);
			Assert.Equal(gems + rewards.Sum(r => r.Gems), player.Gems);
			Assert.Equal(1, player.Data.covergirlFashionDailyWins);
			Assert.Equal("GUIGenericText/gui_t_YouWon", Texts("Title").Single());
		}

		[Fact]
		public void FriendsAreFoundAddedAndRemoved()
		{
			IngameState ingame = InCity(out _);
			Device.Tap("FriendsButton");
			WaitFor(() => InHudState<HUDFriendsState>(ingame));

			Device.Tap("GUI - Buttons/gui_b_findfriend");
			Device.Type("SearchField", "gra");
			WaitFor(() => Device.Shown().Any(go => go.name == "UserName" && go.GetComponent<Text>().text == "Grace"));
			Assert.Equal(new[] { "Grace" }, Texts("UserName"));

			// Add: the server keeps the friend, the list shows her
			Press(EntryOf("Grace", "FriendPrefab").Find("IconButton/button").gameObject);
			Device.Tap("PromptPopup(Clone)/Button1");
			WaitFor(() => FriendCache.NumFriends == 1);
			User grace = FriendCache.Friends().Single();
			Assert.Equal("Grace", grace.Stats.Name);
			Assert.Equal(grace.ID, FakeRequestDatabase.Friends.Single().UserData.id);
			Device.Tap("GUI - Buttons/gui_b_allFriends");
			Assert.Equal(new[] { "Grace" }, Texts("UserName"));

			// Remove: a pending request is taken back at once
			Press(EntryOf("Grace", "FriendPrefab").Find("IconButton/button").gameObject);
			WaitFor(() => !FriendCache.HasFriend(grace.ID));
			Assert.Empty(FakeRequestDatabase.Friends);
		}

		[Fact]
		public void AProfileFromTheToplistIsLikedOnce()
		{
			IngameState ingame = InCity(out _);
			Device.Tap("TopListButton");
			Device.Tap("GUI - Buttons/gui_b_models");
			TopListEntryInfo model = ToplistCache.ModelTop100().First(m => m.User.ID != UserManager.LocalPlayer.ID);

			Press(EntryOf(model.User.Stats.Name, "CovergirlScrollViewTemplate").Find("ModelAvatar/ProfileButton").gameObject);
			WaitFor(() => InHudState<HUDProfileState>(ingame));
			Assert.Equal(model.User.Stats.Name, Texts("UserName").Single());
			int likes = model.User.Stats.Likes;

			Device.Tap("Profile(Clone)/LikeButton");
			WaitFor(() => LikedUserCache.HasLikedUser(model.User.ID));

			Device.Settle();
			Assert.Equal("<quad class=\"like\"> " + (likes + 1), Texts("Likes").Single());
			Assert.False(ShownNamed("LikeButton").Single().GetComponent<Button>().interactable);
		}

		[Fact]
		public void NewsItemsLeadToTheirJobs()
		{
			IngameState ingame = InCityAtLevel3(out _);

			Device.Tap("NewsButton");
			WaitFor(() => InHudState<HUDNewsState>(ingame));
			// No admin news on the fake server; the feed's daily reward is still to be voted for
			Assert.DoesNotContain(Device.Shown(), go => go.GetComponent<AdminNews>() != null);
			Device.Tap("VoteOnRunwayNews/button");

			WaitFor(() => InState<HUDFeedState>(ingame));
			Assert.Null(ingame.HUDSubStateManager.CurrentState);
		}

		[Fact]
		public void AdministrativeNewsOfTheServerIsShownAmongTheNews()
		{
			Environment.SetEnvironmentVariable("FASHIONISTA_ADMIN_NEWS", "Sale today");
			try
			{
				IngameState ingame = InCityAtLevel3(out _);

				Device.Tap("NewsButton");
				WaitFor(() => InHudState<HUDNewsState>(ingame));

				Assert.Equal("Sale today", TextAt("AdminNews/news"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("FASHIONISTA_ADMIN_NEWS", null);
			}
		}

		[Fact]
		public void TheModelAgencyCollectsStarsAndRewardsRatings()
		{
			IngameState ingame = InCityAtLevel3(out _);
			Player player = UserManager.LocalPlayer;
			Device.Tap("NewsButton");

			// The stars the other stylistas gave the player's looks
			Device.Tap("EarnedStarsNews/button");
			WaitFor(() => InState<ModelAgencyState>(ingame));
			WaitFor(() => ShownNamed("ModelAgencyRatedItem").Any());
			int received = FakeRequestDatabase.AgencyRatings.Values.Sum(), stars = player.Stars + received;
			Assert.Equal("You received " + received + " stars", TextAt("ReceivedStarsText"));
			Device.Tap("CollectButton");
			WaitFor(() => player.Stars == stars);
			Assert.Empty(FakeRequestDatabase.AgencyRatings);

			// Rating each model of the batch brings a fan; the stylista of each is named
			Device.Tap("GUI - Buttons/gui_b_rateIt");
			WaitFor(() => AgencyManager.Instance.EntriesCount > 0);
			Assert.Contains(TextAt("ShowcaseOwnerText"), FakeRequestDatabase.Users.Select(user => user.Stats.Name + " styled you"));
			int entries = AgencyManager.Instance.EntriesCount;
			long fans = player.Stats.Fans;
			for (int i = 0; i < entries; i++)
			{
				int rated = AgencyManager.Instance.GetProgress();
				Device.Tap("Star4/Button");
				WaitFor(() => AgencyManager.Instance.GetProgress() > rated || player.Stats.Fans > fans);
			}
			WaitFor(() => player.Stats.Fans == fans + entries);
		}

		[Fact]
		public void MutingJustBeforeQuittingIsKept()
		{
			IngameState ingame = InCity(out _);
			Device.Tap("SettingsButton");
			WaitFor(() => InHudState<HUDSettingsState>(ingame));

			Device.Tap("toggleMusicOff");
			Device.Tap("toggleSFXOff");
			Assert.True(AudioManager.Instance.MusicMuted);
			Assert.True(AudioManager.Instance.SFXMuted);
			Assert.False(ShownNamed("toggleMusicOff").Single().GetComponent<Button>().interactable);

			// The player leaves the app at once, and starts it again
			Device.Quit();
			Engine.Reset();
			Device.InWorld(GameStart.LoadFirstScene());

			Assert.True(AudioManager.Instance.MusicMuted);
			Assert.True(AudioManager.Instance.SFXMuted);
		}

		[Fact]
		public void VolumesSlidAreKeptOverARestart()
		{
			IngameState ingame = InCity(out _);
			Device.Tap("SettingsButton");
			WaitFor(() => InHudState<HUDSettingsState>(ingame));

			Device.Slide("musicVolume", 0.5f);
			Device.Slide("sfxVolume", 0.25f);
			Assert.Equal(0.5f, AudioManager.Instance.MusicVolume);
			Assert.Equal(0.25f, AudioManager.Instance.SFXVolume);

			// The game saves on its own within a minute; the app is then closed and started again
			Engine.RunSeconds(60);
			Engine.Reset();
			Device.InWorld(GameStart.LoadFirstScene());

			Assert.Equal(0.5f, AudioManager.Instance.MusicVolume);
			Assert.Equal(0.25f, AudioManager.Instance.SFXVolume);
		}

		[Fact]
		public void FacebookAndGooglePlayAreConnectedFromTheSettings()
		{
			Environment.SetEnvironmentVariable("FASHIONISTA_FACEBOOK_USER", "alice.fb");
			Environment.SetEnvironmentVariable("FASHIONISTA_GOOGLEPLAY_USER", "alice.gp");
			IngameState ingame = InCity(out _);
			Device.Tap("SettingsButton");

			Device.Tap("socialAccountSignInButton");
			Device.Tap("Facebook/Button");
			WaitFor(() => CredentialManager.HasCredential(AuthType.Facebook));

			Device.Tap("socialAccountSignInButton");
			Device.Tap("GooglePlay/Button");
			WaitFor(() => CredentialManager.HasCredential(AuthType.GooglePlay));
			Assert.Equal(UserManager.LocalPlayer.ID, FakeRequestDatabase.Player.ID);

			// Signing in with Facebook once the server refuses the token: the token is refreshed and the player's data still arrives
			FieldInfo handler = typeof(RequestManager).GetField("handler", BindingFlags.Instance | BindingFlags.NonPublic);
			handler.SetValue(RequestManager.Instance, new TokenRefusingBackend((IRequestHandler)handler.GetValue(RequestManager.Instance)));
			LoginResult login = null;
			CredentialManager.GetLoginHandler(AuthType.Facebook).Login(result => login = result, LoginOptions.None);
			WaitFor(() => login != null);
			Assert.Equal(LoginResultType.Success, login.Result);
			Assert.Equal(UserManager.LocalPlayer.ID, login.PlayerData.id);
		}

		/// <summary>The fake backend on a server that knows the player's accounts, and that refuses the next authentication's token once.</summary>
		class TokenRefusingBackend : IRequestHandler
		{
			readonly IRequestHandler fake;
			bool refused;

			public TokenRefusingBackend(IRequestHandler fake)
			{
				this.fake = fake;
			}

			public RequestStatus Request(RequestParams requestParams, out IRequest request)
			{
				string answer = null;
				if (requestParams.Name == Endpoints.User.WHO_AM_I)
				{
					answer = "{\"result\":" + JsonSerializer.SerializeAsString(new UserWhoAmIResultData(UserManager.LocalPlayer.ID)) + "}";
				}
				else if (requestParams.Name == Endpoints.User.ME && !refused)
				{
					refused = true;
					answer = "{\"error\":" + (int)BackendError.IncorrectAuthToken + "}";
				}
				if (answer == null)
				{
					return fake.Request(requestParams, out request);
				}
				request = new FakeRequest(requestParams.RequestID, answer, requestParams.Callback);
				return RequestStatus.OK;
			}
		}

		[Fact]
		public void ACancelledSignInConnectsNothing()
		{
			Environment.SetEnvironmentVariable("FASHIONISTA_FACEBOOK_USER", "");
			IngameState ingame = InCity(out _);
			Device.Tap("SettingsButton");

			Device.Tap("socialAccountSignInButton");
			Device.Tap("Facebook/Button");
			WaitFor(() => PopupManager.Instance.HasPopup(PopupType.Message));

			Assert.False(CredentialManager.HasCredential(AuthType.Facebook));
			Assert.True(CredentialManager.HasCredential(AuthType.Device));
		}

		[Fact]
		public void TargetedAdsConsentIsAskedAfterTheNewsAndKept()
		{
			IngameState ingame = InCityAtLevel3(out _);
			Assert.Equal(-1, PlayerPrefs.GetInt("consent_gdpr", -1));

			// The privacy news opens the policy and is read
			Device.Tap("NewsButton");
			Device.Tap("GDPRNews/button");
			Assert.Equal(1, PlayerPrefs.GetInt("belrivex_gdpr", 0));

			// Leaving the news asks for the consent that isn't given yet
			Device.Tap("BottombarScrollView/BackButton");
			Device.Tap("TargetedAdsConsentPopup(Clone)/Button2");
			Assert.Equal(0, PlayerPrefs.GetInt("consent_gdpr", -1));

			// The settings ask again; the answer is kept
			Device.Tap("SettingsButton");
			Device.Tap("adsConsentLink");
			Device.Tap("TargetedAdsConsentPopup(Clone)/Button1");
			Assert.Equal(1, PlayerPrefs.GetInt("consent_gdpr", -1));
		}

		public override void Dispose()
		{
			Environment.SetEnvironmentVariable("FASHIONISTA_FACEBOOK_USER", null);
			Environment.SetEnvironmentVariable("FASHIONISTA_GOOGLEPLAY_USER", null);
			base.Dispose();
		}
	}
}
