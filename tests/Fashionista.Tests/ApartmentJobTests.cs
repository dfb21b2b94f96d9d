using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Assets;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.States;
using Fashionista.Syncing;
using Fashionista.Syncing.Internal;
using Fashionista.Users;
using Foundation.Events;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>
	/// The apartment's jobs, played from the city map after the first run: the apartment and its look slots, the dressing
	/// room (dressing, recycling), the interior and the apartment for sale, the make-up room and the customization's presets.
	/// </summary>
	public class ApartmentJobTests : GameTest
	{
		/// <summary>The server's answers to the syncs, in order.</summary>
		readonly List<SyncComplete> syncs = new List<SyncComplete>();

		/// <summary>The backgrounds the game has shown, in order.</summary>
		readonly List<WebpAsset> backgrounds = new List<WebpAsset>();

		#region Jobs

		[Fact]
		public void HomeShowsTheApartmentWhereTheLooksSwitchAndTheDollZooms()
		{
			ApartmentState apartment = Home(Device.InWorld(Device.PlayFirstRun()));
			Player player = UserManager.LocalPlayer;
			MeshDollAsset doll = apartment.WidgetManager.WidgetByName<GUIApartmentWidget>("Apartment").GetComponentInChildren<MeshDollAsset>();

			Assert.Same(player.ActiveLookSlot, doll.AssignedLookSlot);
			Assert.Equal("apartment_01", backgrounds.Last().Name);

			BuyThirdLook();
			PlayerLookSlot third = (PlayerLookSlot)player.GetLookSlots()[2];
			Device.Tap("LookSlot2/ProfileButton");

			Assert.Same(third, player.ActiveLookSlot);
			Assert.Same(third, doll.AssignedLookSlot);
			Assert.Contains(SyncManager.RequestBuilder.CurrentRequest.Changes, change => change.Type == SyncChangesType.ActiveLookSlot);

			// The zoom is called from the apartment prefab's own events
			apartment.ZoomInDoll();
			Assert.Equal(1900f, doll.transform.localScale.x);
			apartment.ZoomOutDoll();
			Assert.Equal(440f, doll.transform.localScale.x);
		}

		[Fact]
		public void TheDressingRoomChangesTheActiveLookAndTheCitySyncsIt()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Home(ingame);
			PlayerLookSlot look = (PlayerLookSlot)UserManager.LocalPlayer.ActiveLookSlot;
			int[] before = Outfit(look);

			Device.Tap("DressingRoomButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is DressUpState, Device.MAX_FRAMES));
			Device.Tap("ItemButton/Button");
			int[] dressed = Outfit(look);

			Assert.NotEqual(before, dressed);
			Assert.Contains(SyncManager.RequestBuilder.CurrentRequest.Changes, change => change.Type == SyncChangesType.LookSlotOutfit && change.ObjectID == look.SlotID);

			Device.Tap("BottombarScrollView/BackButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is ApartmentState, Device.MAX_FRAMES));
			BackToCity(ingame);

			Assert.Equal(dressed, Outfit(look));
		}

		[Fact]
		public void RecyclingAWardrobeItemRemovesItAndPays()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Home(ingame);
			Player player = UserManager.LocalPlayer;
			List<UserItem> before = player.Wardrobe.GetItems().ToList();
			int cash = player.Cash;

			Device.Tap("DressingRoomButton");
			Device.Tap("ItemButton/Subbutton");
			Device.Tap("Button1");

			Assert.True(Engine.RunUntil(() => player.Wardrobe.GetItems().Count == before.Count - 1, Device.MAX_FRAMES));
			UserItem recycled = before.Except(player.Wardrobe.GetItems()).Single();
			Assert.False(player.IsItemUsedInOutfit(recycled));
			Assert.True(player.Cash > cash);
		}

		[Fact]
		public void ALookSlotIsBoughtWithGemsOnceTheServerHasIt()
		{
			Home(Device.InWorld(Device.PlayFirstRun()));
			Player player = UserManager.LocalPlayer;
			PlayerLookSlot third = (PlayerLookSlot)player.GetLookSlots()[2];
			int gems = player.Gems;
			Assert.True(third.IsLocked);

			BuyThirdLook();

			Assert.Contains(syncs, sync => !sync.HasError && sync.ResultData.Purchases.LookSlots.Any(slot => slot.SlotId == third.SlotID));
			Assert.False(third.IsLocked);
			Assert.Equal(gems - third.GemCost, player.Gems);
		}

		[Fact]
		public void TheInteriorBuysAnApartmentBackgroundAndShowsIt()
		{
			Home(Device.InWorld(Device.PlayFirstRun()));
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			Device.Tap("InteriorButton");
			Device.Tap("BackgroundButton/BuyButton");
			Device.Tap("Button1");

			Assert.True(Engine.RunUntil(() => syncs.Any(sync => sync.ResultData.Purchases.ApartmentBackgrounds.Any(background => background.Id == 3)), Device.MAX_FRAMES));
			Assert.Equal(3, player.CurrentApartmentBackgroundId);
			Assert.True(player.Apartments.HasApartment(3));
			Assert.Equal(gems - 120, player.Gems);
			Assert.Equal("apartment_03", backgrounds.Last().Name);
		}

		[Fact]
		public void TheApartmentForSaleIsBoughtWithGems()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Watch();
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;
			Assert.Equal(0, player.CurrentApartmentTier);

			// The city's "for sale" sign called this from the scene
			((WorldState)ingame.SubStateManager.CurrentState).GotoNewApartmentLocation();
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is NewApartmentState, Device.MAX_FRAMES));
			Device.Tap("BuyButton");
			Device.Tap("Button1");

			Assert.True(Engine.RunUntil(() => syncs.Any(sync => sync.ResultData.Purchases.Apartments.Any(bought => bought.ApartmentTier == 1 && bought.CityId == player.CurrentCityID)), Device.MAX_FRAMES));
			Assert.Equal(1, player.CurrentApartmentTier);
			Assert.Equal(gems - 250, player.Gems);
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is WorldState, Device.MAX_FRAMES));
		}

		[Fact]
		public void TheMakeUpRoomPaintsTheActiveLook()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Home(ingame);
			Player player = UserManager.LocalPlayer;
			PlayerLookSlot look = (PlayerLookSlot)player.ActiveLookSlot;

			Device.Tap("MakeupRoomButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is MakeUpState, Device.MAX_FRAMES));
			Device.Tap("GUIGenericText/Lips");
			Device.Tap("ColorButton/Button");
			Assert.Equal(193, look.PresetData.GetColorPreset(ItemType.Lips, (int)ItemSubTypeLips.Lipstick));
			Assert.Contains(SyncManager.RequestBuilder.CurrentRequest.Changes, change => change.Type == SyncChangesType.LookSlotPreset && change.ObjectID == look.SlotID);

			// An eyeshadow for gems: bought, then worn
			Device.Tap("BottombarScrollView/BackButton");
			Device.Tap("GUIGenericText/Eyes");
			Device.Tap("3<quad class=\"gems\">");
			Device.Tap("Button1");
			Assert.Equal(203, look.PresetData.GetItemPreset(ItemType.Eyes, (int)ItemSubTypeEyes.Eyeshadow));
			Assert.Contains(203, player.Wardrobe.GetLookPresets(ItemType.Eyes, (int)ItemSubTypeEyes.Eyeshadow));

			Device.Tap("BottombarScrollView/BackButton");
			Device.Tap("BottombarScrollView/BackButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is ApartmentState, Device.MAX_FRAMES));
			BackToCity(ingame);

			Assert.Contains(syncs, sync => sync.ResultData.Purchases.Presets.Any(preset => preset.PresetID == 203));
		}

		[Fact]
		public void ALookPresetIsBoughtInTheCustomizationAndSynced()
		{
			IngameState ingame = Device.InWorld(Device.PlayFirstRun());
			Home(ingame);
			Player player = UserManager.LocalPlayer;
			int gems = player.Gems;

			Device.Tap("AvatarCustomization");
			Device.Tap("GUIGenericText/Body");
			Device.Tap("GUIGenericText/UnderwearColor");
			Device.Tap("10<quad class=\"gems\">");
			Device.Tap("Button1");

			Assert.Equal(gems - 10, player.Gems);
			Assert.Contains(123, player.Wardrobe.GetColorPresets(ItemType.Body, (int)ItemSubTypeBody.UnderwearColor));
			Assert.Equal(123, player.ActiveLookSlot.PresetData.GetColorPreset(ItemType.Body, (int)ItemSubTypeBody.UnderwearColor));
			Assert.Contains(SyncManager.RequestBuilder.CurrentRequest.Changes, change => change.Type == SyncChangesType.LookSlotPreset && change.ObjectID == player.ActiveLookSlot.SlotID);

			Device.Tap("BottombarScrollView/BackButton");
			Device.Tap("BottombarScrollView/BackButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is ApartmentState, Device.MAX_FRAMES));
			BackToCity(ingame);

			Assert.Contains(syncs, sync => sync.ResultData.Purchases.Presets.Any(preset => preset.PresetID == 123));
		}

		#endregion

		#region Rules the jobs rest on

		[Fact]
		public void ALookSlotBeyondThePlayersGemsStaysLocked()
		{
			Home(Device.InWorld(Device.PlayFirstRun()));
			Player player = UserManager.LocalPlayer;
			BuyThirdLook();
			PlayerLookSlot fourth = (PlayerLookSlot)player.GetLookSlots()[3];
			int gems = player.Gems;
			Assert.True(gems < fourth.GemCost);

			Device.Tap("LookSlot3/ProfileButton");
			Device.Tap("Button1");

			Assert.True(Engine.RunUntil(() => Device.Shown().Any(go => go.GetComponent<OutOfResourcesPopup>() != null), Device.MAX_FRAMES));
			Assert.True(fourth.IsLocked);
			Assert.Equal(gems, player.Gems);
		}

		[Fact]
		public void AWornItemIsNotRecycled()
		{
			Home(Device.InWorld(Device.PlayFirstRun()));
			Player player = UserManager.LocalPlayer;
			Device.Tap("DressingRoomButton");
			Device.Tap("ItemButton/Button");
			int items = player.Wardrobe.GetItems().Count;
			int cash = player.Cash;

			Device.Tap("ItemButton/Subbutton");
			Device.Tap("Button1");

			Assert.True(Engine.RunUntil(() => Device.Shown().Any(go => go.GetComponent<MessagePopup>() != null), Device.MAX_FRAMES));
			Device.Settle();
			Assert.Equal(items, player.Wardrobe.GetItems().Count);
			Assert.Equal(cash, player.Cash);
		}

		[Fact]
		public void RecyclingSyncsTheChangesMadeBeforeIt()
		{
			Home(Device.InWorld(Device.PlayFirstRun()));
			Player player = UserManager.LocalPlayer;
			Device.Tap("ModelPoseButton");
			Assert.True(SyncManager.HasAnyChange());
			int items = player.Wardrobe.GetItems().Count;

			Device.Tap("DressingRoomButton");
			Device.Tap("ItemButton/Subbutton");
			Device.Tap("Button1");

			Assert.True(Engine.RunUntil(() => player.Wardrobe.GetItems().Count == items - 1, Device.MAX_FRAMES));
			Assert.Contains(syncs, sync => !sync.HasError);
			Assert.False(SyncManager.HasAnyChange());
		}

		#endregion

		#region Hands

		/// <summary>Records the server's sync answers and the backgrounds shown from now on.</summary>
		void Watch()
		{
			EventManager.Instance.Subscribe(SyncComplete.Name, e => syncs.Add((SyncComplete)e));
			EventManager.Instance.Subscribe(UpdateBackground.Name, e => backgrounds.Add(((UpdateBackground)e).BackgroundAsset));
		}

		/// <summary>From the city map to the apartment, by the HUD's Home button.</summary>
		ApartmentState Home(IngameState ingame)
		{
			Watch();
			Device.Tap("HomeButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is ApartmentState, Device.MAX_FRAMES));
			Device.Settle();
			return (ApartmentState)ingame.SubStateManager.CurrentState;
		}

		/// <summary>Buys the third look slot, the first one for sale, and waits for the server's answer.</summary>
		void BuyThirdLook()
		{
			PlayerLookSlot third = (PlayerLookSlot)UserManager.LocalPlayer.GetLookSlots()[2];
			Device.Tap("LookSlot2/ProfileButton");
			Device.Tap("Button1");
			Assert.True(Engine.RunUntil(() => !third.IsLocked && !Device.Shown().Any(go => go.GetComponent<LoadingPopup>() != null), Device.MAX_FRAMES));
			Device.Settle();
		}

		/// <summary>From the apartment back to the city map, which syncs what changed.</summary>
		void BackToCity(IngameState ingame)
		{
			Device.Tap("BottombarScrollView/BackButton");
			Assert.True(Engine.RunUntil(() => ingame.SubStateManager.CurrentState is WorldState && !SyncManager.IsSyncing && !SyncManager.HasAnyChange(), Device.MAX_FRAMES));
			Assert.Contains(syncs, sync => !sync.HasError);
		}

		static int[] Outfit(PlayerLookSlot look)
		{
			return look.ClothOutfit.ToArray().Select(item => item.WardrobeID).OrderBy(id => id).ToArray();
		}

		#endregion
	}
}
