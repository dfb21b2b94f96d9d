using System.Linq;
using System.Threading;
using Default.Namespace;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Offer;
using Fashionista.PlayerResources;
using Fashionista.States;
using Fashionista.Syncing;
using Fashionista.Users;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>
	/// The economy's jobs, played from the city map after the first run: buying cash, gems and VIP (32), boosters (33),
	/// offers (34), levelling up (35), the reward popup and its ad (39), the developers' cheats (42).
	/// </summary>
	public class EconomyJobTests : GameTest
	{
		const string CASH_PACK = "500 x <quad class=\"cash\">";
		const string FIRST_GEM_PACK = "100 x <quad class=\"gems\">";
		const string VIP_WEEK = "100<quad class=\"gems\">";
		const string VIP_MONTH = "300<quad class=\"gems\">";

		/// <summary>Opens the resource shop with the HUD's gem or cash button.</summary>
		static void OpenShop(IngameState ingame, string hudButton)
		{
			Device.Tap(hudButton);
			Assert.True(Engine.RunUntil(() => ingame.HUDSubStateManager.CurrentState is HUDBuyResourcesState, Device.MAX_FRAMES));
		}

		/// <summary>The developers' cheats popup, as the HUD's cheats button (hidden in this build) opened it.</summary>
		static CheatsScript OpenCheats()
		{
			BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Cheats);
			Device.Settle();
			return popup.GetComponent<CheatsScript>();
		}

		/// <summary>Goes into a city store (NY1) and back to the city map, as the player does (the stores open from level 2).</summary>
		static void VisitStore(IngameState ingame)
		{
			Device.Tap("NY1");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is StoreState, Device.MAX_FRAMES));
			Device.Tap("BottombarScrollView/BackButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is WorldState, Device.MAX_FRAMES));
			Device.Settle();
		}

		#region 32: buy gems, cash, VIP

		[Fact]
		public void CashPackIsBoughtWithGemsAndSynced()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;
			int cash = player.Cash, gems = player.Gems;

			OpenShop(ingame, "BuyCash");
			Device.Tap(CASH_PACK);
			Device.Tap("PromptPopup(Clone)/Button1");
			Device.Settle();

			Assert.Equal(cash + 500, player.Cash);
			Assert.Equal(gems - 10, player.Gems);
			Assert.False(SyncManager.HasAnyChange());
			Assert.False(PopupManager.Instance.HasPopup(PopupType.Loading));
		}

		[Fact]
		public void GemPackPurchaseEndsUnpaidWithoutGems()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			OpenShop(ingame, "BuyGems");
			Device.Tap(FIRST_GEM_PACK);
			Device.Settle();

			Assert.Equal(gems, player.Gems);
			Assert.False(player.HasMadePurchases);
			Assert.True(PopupManager.Instance.HasPopup(PopupType.Alert));
			Assert.False(PopupManager.Instance.HasPopup(PopupType.Loading));
		}

		[Fact]
		public void VipIsBoughtWithGems()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			OpenShop(ingame, "BuyGems");
			Device.Tap(VIP_WEEK);
			Device.Tap("PromptPopup(Clone)/Button1");
			Device.Settle();

			Assert.True(player.Stats.IsVIP);
			Assert.Equal(gems - 100, player.Gems);
			Assert.False(SyncManager.HasAnyChange());
		}

		[Fact]
		public void CashPackIsRefusedWithoutEnoughGems()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;
			OpenShop(ingame, "BuyGems");
			Device.Tap(VIP_MONTH);
			Device.Tap("PromptPopup(Clone)/Button1");
			Device.Settle();
			int cash = player.Cash, gems = player.Gems;

			Device.Tap(CASH_PACK);
			Device.Settle();

			Assert.True(gems < 10);
			Assert.Equal(cash, player.Cash);
			Assert.Equal(gems, player.Gems);
			Assert.True(PopupManager.Instance.HasPopup(PopupType.OutOfResources));
		}

		#endregion

		#region 33: boosters

		[Fact]
		public void BoosterIsActiveOnceSynced()
		{
			Device.InWorld(Device.PlayFirstRun());
			Boosters boosters = UserManager.LocalPlayer.Boosters;

			boosters.ActivateBooster(BoosterType.SpaTreatment);
			Device.Settle();

			Assert.True(boosters.IsBoosterActive(BoosterType.SpaTreatment));
			Assert.False(boosters.IsBoosterActive(BoosterType.Feed));
			Assert.False(SyncManager.HasAnyChange());
		}

		#endregion

		#region 34: offers

		[Fact]
		public void LimitedOfferShowsWhenGemsRunLowAndLeadsToTheGemShop()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			OpenCheats().LevelUp();
			PopupManager.Instance.RemoveAllPopups();
			OpenShop(ingame, "BuyGems");
			Device.Tap(VIP_MONTH);
			Device.Tap("PromptPopup(Clone)/Button1");
			Device.Tap("BuyResources(Clone)/BackgroundButton");
			LimitedOffer offer = OfferManager.Instance.LimitedOffers.Single();
			// The offers look at the clock once a second
			Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return offer.State == LimitedOfferState.Spawned; }, Device.MAX_FRAMES));

			VisitStore(ingame);
			Assert.True(PopupManager.Instance.CurrentPopup is LimitedOfferPopup);
			Device.Tap("LimitedOfferPopup(Clone)/ResourceButton/BuyButton");

			Assert.True(Engine.RunUntil(() => ingame.HUDSubStateManager.CurrentState is HUDBuyResourcesState, Device.MAX_FRAMES));
			Assert.True(offer.DisplayedPopup);
			Assert.Equal(LimitedOfferState.Spawned, offer.State);
		}

		[Fact]
		public void FirstTimeOfferPopupShowsOnce()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			OpenCheats().LevelUp();
			PopupManager.Instance.RemoveAllPopups();

			VisitStore(ingame);
			Assert.True(PopupManager.Instance.CurrentPopup is FirstTimeOfferPopup);
			PopupManager.Instance.RemovePopup(PopupManager.Instance.CurrentPopup);
			VisitStore(ingame);

			Assert.False(PopupManager.Instance.HasPopup(PopupType.FirstTimeOffer));
			Assert.True(OfferManager.Instance.FirstTimeOffers.Single().DisplayedPopup);
		}

		#endregion

		#region 35: level up

		[Fact]
		public void LevelUpShowsItsPopups()
		{
			Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;

			OpenCheats().LevelUp();
			var shown = new System.Collections.Generic.List<string>();
			for (BasicPopup popup = PopupManager.Instance.CurrentPopup; popup != null; popup = PopupManager.Instance.CurrentPopup)
			{
				shown.Add(popup.type + " " + popup.Title.text);
				PopupManager.Instance.RemovePopup(popup);
				Device.Settle();
			}

			Assert.Equal(2, player.Stats.FameLevel);
			Assert.Contains(PopupType.Levelup + " LV. 2", shown);
			Assert.Contains(shown, text => text.StartsWith(PopupType.NewRank.ToString()));
			Assert.Contains(shown, text => text.StartsWith(PopupType.Unlocked.ToString()));
		}

		#endregion

		#region 39: reward popup, ads

		[Fact]
		public void FeedRewardPopupShowsTheRewardWithoutAnAd()
		{
			Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;
			CheatsScript cheats = OpenCheats();
			cheats.LevelUp();
			cheats.LevelUp();
			PopupManager.Instance.RemoveAllPopups();
			Device.Settle();
			int gems = player.Gems;

			Device.Tap("FeedButton");
			Device.Tap("Slot0/LikeButton");
			Assert.True(Engine.RunUntil(() => PopupManager.Instance.CurrentPopup is RewardPopup, Device.MAX_FRAMES));
			Device.Settle();

			RewardPopup popup = (RewardPopup)PopupManager.Instance.CurrentPopup;
			Assert.True(player.Stats.FameLevel >= DynamicGameSettings.Misc.AdsStartingLevel);
			Assert.Equal(RewardPopup.RewardType.FeedReward, popup.TypeOfReward);
			Assert.False(popup.AdsParent.activeSelf);
			Assert.True(player.Gems > gems);
		}

		[Fact]
		public void AdRewardPopupGivesUpWhenNoAdWasWatched()
		{
			Device.InWorld(Device.PlayFirstRun());
			Device.Settle();
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			RewardPopup popup = RewardPopup.CreateRewardPopup(string.Empty, string.Empty, RewardPopup.RewardType.AdReward, AdHelper.DailyPlacementName);
			Assert.True(Engine.RunUntil(() => popup == null, Device.MAX_FRAMES));
			Device.Settle();

			Assert.Equal(gems, player.Gems);
			Assert.True(PopupManager.Instance.HasPopup(PopupType.Message));
		}

		#endregion

		#region 42: cheats

		[Fact]
		public void CheatsGiveResources()
		{
			Device.InWorld(Device.PlayFirstRun());
			Player player = UserManager.LocalPlayer;
			int cash = player.Cash, gems = player.Gems;

			CheatsScript cheats = OpenCheats();
			cheats.GiveCash(1000);
			cheats.GiveGems(50);
			cheats.GiveEnergy();
			cheats.GiveTickets();

			Assert.Equal(cash + 1000, player.Cash);
			Assert.Equal(gems + 50, player.Gems);
			Assert.Equal(player.MaxEnergy, player.Energy);
			Assert.Equal(3, player.RunwayTickets);
		}

		#endregion
	}
}
