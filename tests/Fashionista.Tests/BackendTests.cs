using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Backend.Assets;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Backend.Users;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Database;
using Fashionista.Events;
using Fashionista.Feed;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	public class BackendTests : GameTest
	{
		private const string BACKEND_URL_SETTING = "FASHIONISTA_BACKEND_URL";

		// The fake backend answers after 0.5 to 2 seconds
		private const int ANSWER_FRAMES = 120;

		public override void Dispose()
		{
			Environment.SetEnvironmentVariable(BACKEND_URL_SETTING, null);
			base.Dispose();
		}

		private static RequestResult RunUntilAnswered(Func<RequestResult> received, int maxFrames = ANSWER_FRAMES)
		{
			Engine.RunUntil(() => received() != null, maxFrames);
			return received();
		}

		/// <summary>
		/// The managers a backend job goes through, as the first scene held them, and a new local player.
		/// </summary>
		private static Player StartBackend()
		{
			new GameObject("EventManager").AddComponent<EventManager>();
			FilePaths.CreateAppDataDirectories();
			new GameObject("SaveManager").AddComponent<SaveManager>();
			new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
			new GameObject("RequestManager").AddComponent<RequestManager>();
			new GameObject("SyncManager").AddComponent<SyncManager>();
			UserManager users = new GameObject("UserManager").AddComponent<UserManager>();
			Engine.RunFrames(1);
			Player player;
			users.CreatePlayer(out player);
			return player;
		}

		/// <summary>
		/// The canvas layers and the popup manager with the loading popup that requests show.
		/// </summary>
		private void StartLoadingPopups()
		{
			new GameObject("ActiveGameObjectManager").AddComponent<ActiveGameObjectManager>();
			StartCanvases(8);
			LoadingPopup loading = Template<LoadingPopup>("Loading", p => p.type = PopupType.Loading);
			new GameObject("PopupManager").AddComponent<PopupManager>().PopupTemplates.Add(loading);
		}

		private static FeedReward VoteThroughBatch(FeedManager feed)
		{
			FeedBatch batch = null;
			feed.RequestBatch((b, requestError, backendError) => batch = b);
			Assert.True(Engine.RunUntil(() => batch != null, ANSWER_FRAMES));
			Assert.True(batch.Count > 0);
			while (batch.VoteAndProceed(0))
			{
			}

			FeedReward reward = null;
			feed.SubmitBatch((r, success) => reward = r);
			Assert.True(Engine.RunUntil(() => reward != null, ANSWER_FRAMES));
			return reward;
		}

		[Fact]
		public void RegisterDeviceIsAnsweredByItsFakeInALaterFrame()
		{
			new GameObject("RequestManager").AddComponent<RequestManager>();
			RequestResult received = null;

			RequestBuilder.RegisterDevice(new UserRegisterDeviceSendData(RequestSettings.GetDeviceID(), 100, 10, 20), r => received = r);
			Engine.RunFrame();
			Assert.Null(received);

			Assert.NotNull(RunUntilAnswered(() => received));
			Assert.Equal(RequestError.OK, received.Error);
			UserRegisterDeviceResultData data;
			Assert.Equal(BackendError.OK, RequestParser.UserRegisterDevice(received.Json, out data));
			Assert.Equal(1, data.UserID);
		}

		[Fact]
		public void FakeBackendErrorReachesTheCallbackAsThatError()
		{
			new GameObject("RequestManager").AddComponent<RequestManager>();
			RequestResult received = null;

			RequestBuilder.UserWhoAmI(new UserWhoAmISendData(AuthType.Device, "unknown-device"), r => received = r);

			Assert.NotNull(RunUntilAnswered(() => received));
			Assert.Equal(RequestError.OK, received.Error);
			UserWhoAmIResultData data;
			Assert.Equal(BackendError.ResourceDoesNotExist, RequestParser.UserWhoAmI(received.Json, out data));
			Assert.Null(data);
		}

		[Fact]
		public void RequestWithoutFakeIsAnsweredAsNotImplemented()
		{
			new GameObject("RequestManager").AddComponent<RequestManager>();
			RequestResult received = null;

			RequestBuilder.EnergyCollect(r => received = r);

			Assert.NotNull(RunUntilAnswered(() => received, 3));
			Assert.Equal(RequestError.Timeout, received.Error);
		}

		[Fact]
		public void SavedObjectLoadsBackEqual()
		{
			SaveManager save = new GameObject("SaveManager").AddComponent<SaveManager>();
			UserData saved = new UserData();
			saved.id = 42;
			saved.name = "Stylista";
			saved.fame = 12345678901L;
			saved.fameLevel = 7;
			saved.lastSync = new DateTime(2020, 5, 17, 10, 30, 15, DateTimeKind.Utc);

			save.SaveToFile(FilePaths.PlayerDataFilePath(), JsonFields.USER_DATA, saved);
			UserData loaded = null;

			Assert.True(save.TryLoadFromFile(FilePaths.PlayerDataFilePath(), JsonFields.USER_DATA, out loaded));
			Assert.Equal(JsonSerializer.SerializeAsString(saved), JsonSerializer.SerializeAsString(loaded));
			Assert.Equal(saved.lastSync, loaded.lastSync);
		}

		[Fact]
		public void AnEnlistmentTheServerRefusedKeepsItsErrorThroughTheParser()
		{
			EnlistResultData.EnlistResultEntry refused = new EnlistResultData.EnlistResultEntry(0, 2, 1, BackendError.ResourceIsLocked);
			string answer = "{\"result\":" + JsonSerializer.SerializeAsString(new EnlistResultData(new[] { refused })) + "}";

			EnlistResultData parsed;
			Assert.Equal(BackendError.None, RequestParser.EnlistmentEnlist(answer, out parsed));
			Assert.Equal(BackendError.ResourceIsLocked, parsed.Enlistments.Single().Error);
		}

		[Fact]
		public void SaveInterruptedAfterMovingTheOldFileLoadsTheBackup()
		{
			SaveManager save = new GameObject("SaveManager").AddComponent<SaveManager>();
			string path = FilePaths.PlayerDataFilePath();
			UserData first = new UserData();
			first.name = "first";
			UserData second = new UserData();
			second.name = "second";
			save.SaveToFile(path, JsonFields.USER_DATA, first);
			save.SaveToFile(path, JsonFields.USER_DATA, second);

			// A third save dies after the writer moved the current file to the backup, before the new one took its place
			File.Delete(FileUtil.GetBackupFileName(path));
			File.Move(path, FileUtil.GetBackupFileName(path));
			File.WriteAllText(FileUtil.GetTempFileName(path), "FDATA_18\n{\"user_da");

			UserData loaded = null;
			Assert.True(save.TryLoadFromFile(path, JsonFields.USER_DATA, ref loaded));
			Assert.Equal("second", loaded.name);
		}

		[Fact]
		public void DamagedSaveWithoutBackupDoesNotLoad()
		{
			SaveManager save = new GameObject("SaveManager").AddComponent<SaveManager>();
			string path = FilePaths.PlayerDataFilePath();
			File.WriteAllText(path, "{\"user_data\":{\"user_name\":\"no header\"}}");

			UserData loaded = null;
			Assert.False(save.TryLoadFromFile(path, JsonFields.USER_DATA, ref loaded));
		}

		[Fact]
		public void PurchaseIsSyncedAsUserSyncAndHandled()
		{
			Player player = StartBackend();
			SyncComplete completed = null;
			EventManager.Instance.Subscribe(SyncComplete.Name, e => completed = (SyncComplete)e);

			// Bought in a store: the wardrobe records the purchase with the sync request builder
			Assert.True(player.Wardrobe.AddItem(ItemModule.AllItemTemplates().First(a => a.Group == ItemGroup.Clothing)));
			UserItem item = player.Wardrobe.GetItems().OrderBy(a => a.WardrobeID).Last();
			int requestId;
			Assert.True(SyncManager.SyncChanges(out requestId));
			Assert.True(SyncManager.IsSyncing);

			Assert.True(Engine.RunUntil(() => completed != null, ANSWER_FRAMES));
			Assert.Equal(SyncResult.Ok, completed.Result);
			Assert.Equal(requestId, completed.RequestID);
			Assert.False(SyncManager.HasAnyChange());
			Assert.NotEqual(0, item.ItemData.ServerID);
			Assert.True(player.LastSync > DateTimeUtility.UnixZero());
		}

		[Fact]
		public void VotingThroughFeedBatchesRewardsGemsOnlyForTheFirstOfTheDay()
		{
			Player player = StartBackend();
			StartLoadingPopups();
			new GameObject("ItemsManager").AddComponent<ItemsManager>();
			new GameObject("AssetPresetsManager").AddComponent<AssetPresetsManager>();
			new GameObject("PresentationManager").AddComponent<PresentationManager>();
			FeedManager feed = new GameObject("FeedManager").AddComponent<FeedManager>();
			Engine.RunFrames(1);
			int gems = player.Gems;
			int cash = player.Cash;

			FeedReward first = VoteThroughBatch(feed);
			Assert.Equal(GameSettings.FeedSettings.FirstBatchGemReward, first.GemsReward);
			Assert.True(first.CashReward > 0);
			Assert.Equal(gems + first.GemsReward, player.Gems);
			Assert.Equal(cash + first.CashReward, player.Cash);

			FeedReward second = VoteThroughBatch(feed);
			Assert.Equal(0, second.GemsReward);
			Assert.True(second.CashReward > 0);
			Assert.Equal(gems + first.GemsReward, player.Gems);
		}

		[Fact]
		public void RealRequestIsAnsweredByTheBackendAtTheSetAddress()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Environment.SetEnvironmentVariable(BACKEND_URL_SETTING, "http://127.0.0.1:" + port + "/");
			string answer = "{\"result\":" + JsonSerializer.SerializeAsString(new UserRegisterDeviceResultData(7)) + "}";
			Task<string> served = Task.Run(() => ServeOnce(listener, answer));

			GameObject go = new GameObject("RequestManager");
			go.SetActive(false);
			go.AddComponent<RequestManager>().Backend = BackendType.Live_Backend;
			go.SetActive(true);
			RequestResult received = null;

			RequestBuilder.RegisterDevice(new UserRegisterDeviceSendData("device-1", 100, 10, 20), r => received = r);
			Engine.RunUntil(() =>
			{
				if (received == null)
				{
					Thread.Sleep(5);
				}
				return received != null;
			}, 2000);
			listener.Stop();

			Assert.NotNull(received);
			Assert.Equal(RequestError.OK, received.Error);
			UserRegisterDeviceResultData data;
			Assert.Equal(BackendError.OK, RequestParser.UserRegisterDevice(received.Json, out data));
			Assert.Equal(7, data.UserID);
			string request = served.Result;
			Assert.StartsWith("POST / ", request);
			Assert.Contains("X-Request: user.register_device", request);
			Assert.Contains("\"device_id\":\"device-1\"", request);
		}

		/// <summary>
		/// Answers one HTTP request with the json; returns the request as it came.
		/// </summary>
		private static string ServeOnce(TcpListener listener, string json)
		{
			using (TcpClient client = listener.AcceptTcpClient())
			using (NetworkStream stream = client.GetStream())
			{
				StringBuilder request = new StringBuilder();
				byte[] buffer = new byte[4096];
				int contentLength = -1;
				int headerEnd = -1;
				while (headerEnd < 0 || request.Length < headerEnd + contentLength)
				{
					int read = stream.Read(buffer, 0, buffer.Length);
					if (read == 0)
					{
						break;
					}
					request.Append(Encoding.UTF8.GetString(buffer, 0, read));
					string text = request.ToString();
					if (headerEnd < 0 && (headerEnd = text.IndexOf("\r\n\r\n", StringComparison.Ordinal)) >= 0)
					{
						headerEnd += 4;
						contentLength = 0;
						foreach (string line in text.Substring(0, headerEnd).Split("\r\n"))
						{
							if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
							{
								contentLength = int.Parse(line.Substring("Content-Length:".Length).Trim());
							}
						}
					}
				}

				byte[] body = Encoding.UTF8.GetBytes(json);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
				return request.ToString();
			}
		}
	}
}
