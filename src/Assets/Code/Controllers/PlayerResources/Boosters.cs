/*
 * Keeps the player's active boosters as entries with a type and an activation time.
 * ActivateBooster only queues a purchase with SyncManager and syncs. An entry is added or
 * refreshed when the BoostersSynced event reports success for that type. A booster counts as
 * active for 24 hours after its activation time, and the list is saved under
 * JsonFields.BOOSTER_ITEMS.
 */
using Backend.PlayerResources;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Syncing;
using Foundation.Events;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.PlayerResources
{
	/// <summary>
	/// <para> The Boosters class stores all the Boosters currently in use by the player</para>
	/// </summary>
	public class Boosters : IJsonSerializable
	{
		private List<BoosterData> activeBoosters;

		public Boosters()
		{
			activeBoosters = new List<BoosterData>();

			EventManager.Instance.Subscribe("BoostersSynced", OnBoostersSynced);
		}

		private void OnBoostersSynced(EventBase result)
		{
			BoostersSynced syncedResult = result as BoostersSynced;

			// A failed sync as a whole leaves every booster unchanged.
			if(syncedResult.HasError)
			{
				return;
			}

			for(int i = 0; i < syncedResult.SyncedBoosters.Count; i++)
			{
				UserSyncResultData.PlayerPurchases.Booster boosterData = syncedResult.SyncedBoosters[i];

				// A failed booster is logged, and the rest of the batch is still applied.
				if(boosterData.Error != BackendError.OK)
				{
					Debug.LogErrorFormat("[Boosters] Failed to activate booster of type: {0}", boosterData.BoosterType);
				}
				else 
				{
					SetBoosterActive((BoosterType)boosterData.BoosterType);
				}
			}
		}

		private void SetBoosterActive(BoosterType boosterType)
		{
			int boosterTypeInt = (int)boosterType;
			
			int existingBoosterIndex = activeBoosters.FindIndex(a => a.boosterType == boosterTypeInt);

			if(existingBoosterIndex != -1)
			{
				// Activating a type that is already listed restarts its 24-hour window instead of
				// adding a second entry.
				activeBoosters[existingBoosterIndex].activatedTime = System.DateTime.UtcNow;
			}
			else 
			{
				activeBoosters.Add(new BoosterData(boosterTypeInt));
			}
		}

		public void ActivateBooster(BoosterType boosterType)
		{
			// Local state does not change here; it changes in OnBoostersSynced when the sync
			// result arrives.
			SyncManager.RequestBuilder.PurchaseBooster((int)boosterType);

			int changesCount = 0;
			SyncManager.SyncChanges(out changesCount);
		}

		public bool DeactivateBooster(BoosterType boosterType)
		{
			int boosterTypeInt = (int)boosterType;
			int existingBoosterIndex = activeBoosters.FindIndex(a => a.boosterType == boosterTypeInt);

			if(existingBoosterIndex != -1)
			{
				activeBoosters.RemoveAt(existingBoosterIndex);

				return true;
			}

			return false;
		}

		public bool IsBoosterActive(BoosterType boosterType)
		{
			int boosterTypeInt = (int)boosterType;
			int existingBoosterIndex = activeBoosters.FindIndex(a => a.boosterType == boosterTypeInt);

			if(existingBoosterIndex != -1)
			{
				DateTime booterActivationTime = activeBoosters[existingBoosterIndex].activatedTime;
				double timeSinceActivation = (DateTime.UtcNow - booterActivationTime).TotalHours;

				// Example: a booster activated 23.5 hours ago is active, and one activated exactly
				// 24 hours ago is not. Expired entries stay in the list until DeactivateBooster
				// removes them.
				return  timeSinceActivation < 24d;
			}

			return false;
		}

		public DateTime GetActivatedTime(BoosterType boosterType)
		{
			int boosterTypeInt = (int)boosterType;
			int existingBoosterIndex = activeBoosters.FindIndex(a => a.boosterType == boosterTypeInt);

			if(existingBoosterIndex != -1)
			{
				return activeBoosters[existingBoosterIndex].activatedTime;
			}

			// An unknown type returns the current time, so elapsed time computed from the result
			// comes out near zero.
			return DateTime.UtcNow;
		}

		#region IJsonSerializable Implementation

		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteObject(JsonFields.BOOSTER_ITEMS, activeBoosters);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.BOOSTER_ITEMS, ref activeBoosters);
		}

		#endregion
	}
}
