using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend.IO;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Database;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Leveling;
using Fashionista.PlayerResources;
using Fashionista.States;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>
	/// The player, its save files and the game's databases, on the managers the first scene held
	/// (the "Managers" object is switched on after the data folders exist, as BootState does).
	/// </summary>
	public class UserTests : GameTest
	{
		const int StoreItemId = 1001;

		/// <summary>The popups a level up shows: the canvas layers and the popup manager with an "unlocked" popup template.</summary>
		PopupManager StartPopups()
		{
			StartCanvases(8);
			UnlockedPopup unlocked = Template<UnlockedPopup>("Unlocked", p => p.type = PopupType.Unlocked);
			FillPrefabParts(unlocked, "Components");

			PopupManager popups = new GameObject("PopupManager").AddComponent<PopupManager>();
			popups.PopupTemplates.Add(unlocked);
			return popups;
		}

		/// <summary>Gives the objects of a nested part of a popup prefab, as the prefab held them.</summary>
		static void FillPrefabParts(Component popup, string partName)
		{
			object part = popup.GetType().GetField(partName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);
			foreach (FieldInfo field in part.GetType().GetFields())
			{
				GameObject child = new GameObject(field.Name);
				child.transform.SetParent(popup.transform, false);
				field.SetValue(part, field.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(field.FieldType));
			}
		}

		static Player NewPlayer()
		{
			Player player;
			UserManager.Instance.LoadOrCreatePlayer(out player);
			return player;
		}

		[Fact]
		public void SavedPlayerLoadsBackWithItsResourcesWardrobeAndLookSlots()
		{
			StartManagers();
			Player player = NewPlayer();
			player.AddCash(250);
			player.RemoveGems(20);
			player.AddFame(PlayerFameHelper.FameForLevel(3));
			player.Wardrobe.AddItem(ItemsManager.Instance.GetItemById(StoreItemId).ItemTemplate);
			UserItem bought = player.Wardrobe.GetLastItem();
			Assert.True(((PlayerOutfit)player.ActiveLookSlot.ClothOutfit).Replace(bought));
			int cash = player.Cash, gems = player.Gems, level = player.Stats.FameLevel, wardrobeSize = player.Wardrobe.Size;
			int[] looks = player.GetLookSlots().Select(a => a.IsLocked ? 0 : a.SlotID).ToArray();
			SaveManager.Instance.SaveAll();
			Engine.RunFrames(1);

			Engine.Reset();
			StartManagers();
			Player loaded;
			Assert.Equal(PlayerCreationResult.Loaded, UserManager.Instance.LoadOrCreatePlayer(out loaded));

			Assert.Equal(cash, loaded.Cash);
			Assert.Equal(gems, loaded.Gems);
			Assert.Equal(3, level);
			Assert.Equal(level, loaded.Stats.FameLevel);
			Assert.Equal(wardrobeSize, loaded.Wardrobe.Size);
			Assert.True(loaded.Wardrobe.HasItemByItemId(StoreItemId));
			Assert.Equal(looks, loaded.GetLookSlots().Select(a => a.IsLocked ? 0 : a.SlotID).ToArray());
			Assert.Contains(StoreItemId, loaded.ActiveLookSlot.ClothOutfit.Select(a => a.ItemTemplate.Id));

			// Settings that define fewer collection slots than the saved player holds: the slot past them is left as it is
			GameSettings.PlayerSettings.CollectionSlotSetting[] slotSettings = GameSettings.PlayerSettings.CollectionSlotSettings;
			GameSettings.PlayerSettings.CollectionSlotSettings = slotSettings.Take(slotSettings.Length - 1).ToArray();
			try
			{
				Assert.True(loaded.ValidateCollectionSlots(false));
			}
			finally
			{
				GameSettings.PlayerSettings.CollectionSlotSettings = slotSettings;
			}
		}

		[Fact]
		public void LoadOrCreatePlayerCreatesOnAnEmptyDataFolderAndLoadsAfterwards()
		{
			StartManagers();
			Player created;
			Assert.Equal(PlayerCreationResult.Created, UserManager.Instance.LoadOrCreatePlayer(out created));
			Assert.Same(created, UserManager.LocalPlayer);
			Assert.Equal(DynamicGameSettings.PlayerSettings.StartingCash, created.Cash);
			Assert.Equal(DynamicGameSettings.PlayerSettings.StartingGems, created.Gems);
			Assert.Equal(1, created.Stats.FameLevel);
			Assert.True(created.IsCityUnlocked(CityManager.Instance.CityID("NewYork")));
			Assert.True(File.Exists(FilePaths.PlayerDataFilePath()));

			Player loaded;
			Assert.Equal(PlayerCreationResult.Loaded, UserManager.Instance.LoadOrCreatePlayer(out loaded));
			Assert.NotSame(created, loaded);
			Assert.Same(loaded, UserManager.LocalPlayer);
			Assert.Equal(created.Cash, loaded.Cash);
			Assert.Equal(created.ActiveLookSlot.SlotID, loaded.ActiveLookSlot.SlotID);
		}

		[Fact]
		public void DatabasesAreCopiedOnTheFirstStartAndTheModulesAnswerFromThem()
		{
			StartManagers();

			Assert.True(File.Exists(FilePaths.DatabaseFilePath("versions")));
			Assert.True(File.Exists(FilePaths.DatabaseFilePath("itemsx")));
			ItemTemplate storeItem = ItemModule.AllItemTemplates().Single(a => a.Id == StoreItemId);
			Assert.Equal(1, storeItem.StoreId);
			Assert.True(storeItem.Cash > 0);
			Assert.Contains(ItemModule.AllItemTemplates(), a => a.Category == Backend.Assets.ItemType.Shoes);
			LevelTemplate levelTwo = LevelModule.AllLevelTemplates()[1];
			Assert.Equal(2, levelTwo.Level);
			Assert.True(levelTwo.Fame > 0);
			Assert.Equal(10, levelTwo.BaseFans);
			Assert.Equal(500, DynamicGameSettings.PlayerSettings.StartingCash);
		}

		[Fact]
		public void FamePastALevelRaisesTheLevelOnceAndGivesItsReward()
		{
			StartManagers();
			PopupManager popups = StartPopups();
			Player player = NewPlayer();
			List<int> levelUps = new List<int>();
			EventManager.Instance.Subscribe(PlayerLevelUp.Name, e => levelUps.Add(((PlayerLevelUp)e).NewLevel));
			long fameForLevelTwo = PlayerFameHelper.FameForLevel(2);

			player.AddFame(fameForLevelTwo - 1);
			Assert.Equal(1, player.Stats.FameLevel);
			player.AddFame(1);

			Assert.Equal(2, player.Stats.FameLevel);
			Assert.Equal(new[] { 2 }, levelUps);
			Assert.True(player.IsStoreUnlocked("NY1"));
			Assert.Equal(PlayerFameHelper.BaseFansForLevel(2), player.Stats.Fans);
			Assert.True(popups.HasPopup(PopupType.Unlocked));
		}

		[Fact]
		public void PlayerWhoseSaveIsIncompleteIsCreatedAnew()
		{
			StartManagers();
			NewPlayer().AddCash(250);
			SaveManager.Instance.SaveAll();
			Engine.RunFrames(1);
			File.Delete(FilePaths.WardrobeDataFilePath());
			File.Delete(FileUtil.GetBackupFileName(FilePaths.WardrobeDataFilePath()));

			Engine.Reset();
			StartManagers();
			Player player;
			Assert.Equal(PlayerCreationResult.Created, UserManager.Instance.LoadOrCreatePlayer(out player));
			Assert.Equal(DynamicGameSettings.PlayerSettings.StartingCash, player.Cash);
			Assert.NotNull(player.Wardrobe);
		}

		[Fact]
		public void DatabaseUpdatesFromTheBackendOutliveARestart()
		{
			StartManagers();
			Backend.Requests.DataRevisionResultData update = Backend.Serialization.SerializedObject.DeserializeString<Backend.Requests.DataRevisionResultData>(
				"{\"lvs\": [{\"id\": 2, \"f\": 150, \"fb\": 25, \"r\": 2}]}");
			EventManager.Instance.Trigger(new DataRevisionDataReceived(update));

			Engine.Reset();
			StartManagers();
			LevelTemplate levelTwo = LevelModule.AllLevelTemplates()[1];
			Assert.Equal(150, levelTwo.Fame);
			Assert.Equal(25, levelTwo.BaseFans);
			Assert.Equal(2, DatabaseManager.Instance.CreateSendDataObject().Levels);
		}

		[Fact]
		public void FansPastARankThresholdChangeTheRankOnce()
		{
			StartManagers();
			Player player = NewPlayer();
			List<PlayerDataChangedEventArgs> changes = new List<PlayerDataChangedEventArgs>();
			player.OnPlayerDataChanged += changes.Add;

			player.AddAdditionalFans(GameSettings.PlayerSettings.StaticRanks[1].FansRequirement - 1);
			player.AddAdditionalFans(1);
			player.AddAdditionalFans(1);

			Assert.Equal(new[] { false, true, false }, changes.Select(a => a.RankChanged).ToArray());
			Assert.Equal(2, player.Stats.Rank);
			Assert.Equal(2, new UserStats(player.Data).Rank);
		}
	}
}
