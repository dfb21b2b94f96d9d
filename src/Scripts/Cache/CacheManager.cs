/*
 * Manages loading, saving and resetting a set of static caches. When a prefetch event arrives, it
 * feeds each cache its part of the data, raises CacheDataUpdated and queues a save. Five caches
 * also queue saves through change callbacks. Update batches queued saves into at most one per
 * frame. As ISavable it writes all caches into one file and loads them back; as IResetable it
 * clears them.
 */
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Helpers;
using Foundation.Events;
using UnityEngine.SceneManagement;

using UnityEngine;

namespace Fashionista.Cache
{
	public class CacheManager : MonoBehaviour, ISavable, IResetable
	{
		private void Awake()
		{
			// Subscribing in Awake, which runs before Start, catches prefetch events raised before
			// this object's first frame.
			EventManager.Instance.Subscribe("PrefetchData", OnPrefetchData);
		}

		private void Start()
		{
			// Saved cache data is loaded before the change callbacks below are registered.
			// EnlistedModelCache and ToplistCache get no callback here.
			SaveManager.Instance.LoadObject(this);
			ResetManager.Register(this);

			FriendCache.SetDataChangedCallback(QueueSave);
			LikedUserCache.SetDataChangedCallback(QueueSave);
			EnlistmentCollectCache.SetDataChangedCallback(QueueSave);
			AgencyCollectCache.SetDataChangedCallback(QueueSave);
			CovergirlRewardCache.SetDataChangedCallback(QueueSave);
			AdminNewsCache.Create();
		}

		private void OnDestroy()
		{
			// While the application quits, this returns without unsubscribing or unregistering.
			if (ApplicationUtility.IsQuitting)
			{
				return;
			}
			EventManager.Instance.Unsubscribe("PrefetchData", OnPrefetchData);
			SaveManager.Instance.Unregister(this);
			ResetManager.Unregister(this);
			AdminNewsCache.Destroy();
		}

		private bool shouldSave;

		private void Update()
		{
			//If save flag is pending
			if (shouldSave)
			{
				// The flag is cleared before saving, so a change raised during the save queues
				// another save for the next frame.
				shouldSave = false;

				ManualSave();
			}
		}

		private void OnPrefetchData(EventBase e)
		{
			// The name check guards the cast below; an event with this name is assumed to be a
			// PrefetchDataReceived.
			if (!e.Is("PrefetchData")) { return; }

			PrefetchDataReceived dataReceivedEvent = e as PrefetchDataReceived;
			UserPrefetchResultData data = dataReceivedEvent.Data;
			if (data == null)
			{
				Debug.LogWarning("[CacheManager:OnPrefetchData] Null data");
				return;
			}

			FriendCache.OnDataReceived(data.FriendList.FriendData, data.RecommendedFriends.FriendData);
			LikedUserCache.OnDataReceived(data.LikedUsers);
			EnlistedModelCache.OnDataReceived(data.EnlistedFriends.ModelData, data.EnlistedRecommendedFriends.ModelData, data.EnlistedNPCs.ModelData);
			EnlistmentCollectCache.OnDataReceived(data.EnlistmentsToCollect);
			ToplistCache.OnDataReceived(data.GlobalToplists, data.SocialToplists,
				data.CovergirlToplistFashionDaily,
				data.CovergirlToplistFashionWeekly,
				data.CovergirlToplistFashionMonthly,
				data.CovergirlToplistFashionAlltime,
				data.CovergirlToplistBeautyDaily,
				data.CovergirlToplistBeautyWeekly,
				data.CovergirlToplistBeautyMonthly,
				data.CovergirlToplistBeautyAlltime
			);
			AgencyCollectCache.OnDataReceived(data.AgencyRatingsToCollect);
			CovergirlRewardCache.OnDataReceived(data.CovergirlFashionReward, data.CovergirlBeautyReward);

			// The event is raised only after every cache is updated, so listeners see all the new
			// data together.
			EventManager.Instance.Trigger(new CacheDataUpdated());
			QueueSave();
		}

		private void QueueSave()
		{
			shouldSave = true;
		}

		// Saving / Loading

		private void ManualSave()
		{
			SaveManager.Instance.ManualSave(this);
		}
		void ISavable.Save(ISaveManager save)
		{
			// All caches write into one SaveFile at the cached-data path, which is then saved once
			// with a full backup.
			SaveFile file = new SaveFile(FilePaths.CachedDataFilePath());

			FriendCache.Save(file);
			LikedUserCache.Save(file);
			EnlistedModelCache.Save(file);
			EnlistmentCollectCache.Save(file);
			ToplistCache.Save(file);
			AgencyCollectCache.Save(file);
			CovergirlRewardCache.Save(file);

			save.SaveToFile(file, JsonSerializerMode.Normal, BackupMode.Full);
		}

		bool ISavable.Load(ISaveManager save)
		{
			FriendCache.Load(save);
			LikedUserCache.Load(save);
			EnlistedModelCache.Load(save);
			EnlistmentCollectCache.Load(save);
			ToplistCache.Load(save);
			AgencyCollectCache.Load(save);
			CovergirlRewardCache.Load(save);
			// Load reports success without checking any cache's result.
			return true;
		}

		void IResetable.Reset()
		{
			FriendCache.Reset();
			LikedUserCache.Reset();
			EnlistedModelCache.Reset();
			EnlistmentCollectCache.Reset();
			ToplistCache.Reset();
			AgencyCollectCache.Reset();
			CovergirlRewardCache.Reset();
		}
	}
}
