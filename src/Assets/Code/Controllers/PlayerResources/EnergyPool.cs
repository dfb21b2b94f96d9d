using Backend.Connectivity;
using Backend.PlayerResources;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Helpers;
using Foundation.Events;
using System;
using UnityEngine;

namespace Fashionista.PlayerResources
{
	/// <summary>
	/// <para>The EnergyPool class stores the player's Energy and calculates the required amount of time needed to refill the pool by itself.</para>
	/// </summary>
	public class EnergyPool : IJsonSerializable
	{
		/// <summary>
		/// Seconds per refill: 600 s is one refill every 10 minutes.
		/// </summary>
		private const int EnergyRefillInterval = 600;

		private EnergyPoolData energyPoolData;
		private DateTime nextRefillTime;
		/// <summary>
		/// Set while an EnergyCollect request is in flight, so Update sends no second one.
		/// </summary>
		private bool requestPending = false;

		/// <summary>
		/// <para>Serializer constructor</para>
		/// </summary>
		public EnergyPool()
		{
		}

		/// <summary>
		/// <para>Constructor with initialisation values</para>
		/// </summary>
		/// <param name="energyPoolData">The energy pool data with the settings for the Energy Pool</param>
		public EnergyPool(EnergyPoolData energyPoolData)
		{
			this.energyPoolData = energyPoolData;
			// Writes into the passed data object, so the caller's instance also sees the reset
			// lastRefill.
			energyPoolData.lastRefill = DateTime.UtcNow;

			nextRefillTime = energyPoolData.lastRefill.AddSeconds(EnergyRefillInterval);
		}

		/// <summary>
		/// <para>The current amount of energy stored by the pool.</para>
		/// </summary>
		public int Energy
		{
			get { return energyPoolData.energy; }
		}

		/// <summary>
		/// <para>The maximum amount of energy the pool can store.</para>
		/// </summary>
		public int MaxSize
		{
			// maxSize plus additionalSize. For example, 50 + 10 gives a cap of 60.
			get { return energyPoolData.maxSize + energyPoolData.additionalSize; }
		}

		#region Logic

		/// <summary>
		/// <para>Checks if the energy pool is allowed to refill, and triggers it if required.</para>
		/// </summary>
		public void Update()
		{
			if(requestPending)
			{
				return;
			}

			// While offline nothing is requested. lastRefill stays put, so the missed intervals
			// are counted once connected.
			if(Connectivity.Status != InternetConnectionStatus.Connected)
			{
				return;
			}

			if(DateTime.UtcNow >= nextRefillTime)
			{
				TriggerCollectEnergy();
			}
		}

		/// <summary>
		/// <para>Adds the amount of energy to the pool.</para>
		/// </summary>
		/// <param name="energyToAdd">The amount of energy to add</param>
		public void AddEnergy(int energyToAdd)
		{
			// Clamped to MaxSize. With a cap of 60, 55 + 10 gives 60.
			energyPoolData.energy = Mathf.Min(energyPoolData.energy + energyToAdd, MaxSize);

			EventManager.Instance.Trigger(new EnergyPoolUpdated());
		}

		/// <summary>
		/// <para>Removes the amount of energy from the pool.</para>
		/// </summary>
		/// <param name="energyToRemove">The amount of energy to remove</param>
		public void RemoveEnergy(int energyToRemove)
		{
			// Floored at zero. For example, 3 - 5 gives 0.
			energyPoolData.energy = Mathf.Max(energyPoolData.energy - energyToRemove, 0);

			EventManager.Instance.Trigger(new EnergyPoolUpdated());
		}

		/// <summary>
		/// <para>Sets the energy pool to a certain amount of energy.</para>
		/// </summary>
		/// <param name="absolutEnergy">The amount of energy</param>
		public void SetEnergy(int absolutEnergy)
		{
			energyPoolData.energy = Mathf.Min(absolutEnergy, MaxSize);

			EventManager.Instance.Trigger(new EnergyPoolUpdated());
		}

		/// <summary>
		/// <para>Sets the energy pool's max size</para>
		/// </summary>
		/// <param name="newSize">The new amount of energy the pool can store</param>
		public void SetSize(int newSize)
		{
			// The current energy is not clamped to the new size, and no EnergyPoolUpdated is
			// fired.
			energyPoolData.maxSize = newSize;
		}

		/// <summary>
		/// <para>Sets the additional energy of the pool</para>
		/// </summary>
		/// <param name="newSize">The new amount of additional energy</param>
		public void SetAdditionalSize(int newSize)
		{
			energyPoolData.additionalSize = newSize;
		}

		#endregion Logic

		#region Refill logic

		/// <summary>
		/// <para>Trigger a request to give u your energy</para>
		/// </summary>
		private void TriggerCollectEnergy()
		{
			// Sends only once at least one whole interval has passed since lastRefill.
			if(TimesToRefillSinceLastRefill() > 0)
			{
				RequestBuilder.EnergyCollect(OnEnergyCollectCallback);
				requestPending = true;
			}
		}

		/// <summary>
		/// <para>Handle the result for requesting energy</para>
		/// </summary>
		/// <param name="result">The request result data</param>
		private void OnEnergyCollectCallback(RequestResult result)
		{
			if(result.Error != RequestError.OK)
			{
				Debug.LogErrorFormat("[EnergyPool] Request error {0}", result.Error);
			}
			else
			{
				EnergyCollectResultData resultData;
				BackendError errorResult = RequestParser.EnergyCollect(result.Json, out resultData);

				if(errorResult != BackendError.OK)
				{
					Debug.LogWarningFormat("[EnergyPool] Failed to give energy.. {0}", errorResult);
				}
				else
				{
					// This cause event to to be dispatched
					SetEnergy(resultData.Energy);
				}
			}	

			// Runs on success and failure alike, so a failed request still advances the schedule
			// and clears requestPending. With lastRefill 12:00 and now 12:25, timesToRefill is 2,
			// nextRefillTime becomes 12:30 and lastRefill 12:20, keeping the 5-minute remainder.
			int timesToRefill = TimesToRefillSinceLastRefill();

			// Calculate the next time and check again

			nextRefillTime = energyPoolData.lastRefill.AddSeconds((timesToRefill + 1) * EnergyRefillInterval);
			// Must follow the nextRefillTime line, which reads the old lastRefill.
			energyPoolData.lastRefill = energyPoolData.lastRefill.AddSeconds(timesToRefill * EnergyRefillInterval);
			requestPending = false;
		}

		/// <summary>
		/// <para>Calculates the time until the next refill by using the nextRefillTime as the base.</para>
		/// </summary>
		/// <remarks>If nextRefillTime is > than the current time, it'll return a negatif timespan</remarks>
		/// <returns>Timespan containing the time left until the pool tries to refill itself</returns>
		public TimeSpan TimeUntilNextRefill()
		{
			// Negative while the refill is still ahead. With 4 minutes left this gives -00:04:00.
			TimeSpan untilNextRefillTime = DateTime.UtcNow - nextRefillTime;

			if(untilNextRefillTime.TotalSeconds < 0)
			{
				return untilNextRefillTime;
			}

			//If the nextRefillTime has already passed, just return a 0 timespan 
			return TimeSpan.Zero;
		}

		public int TimesToRefillSinceLastRefill()
		{
			// Whole intervals elapsed, truncated by integer division: 1,250 s gives 2.
			return (int)(DateTime.UtcNow - energyPoolData.lastRefill).TotalSeconds / EnergyRefillInterval;
		}

		#endregion Refill logic

		#region IJsonSerializable

		public void Serialize(IJsonSerializer serializer)
		{
			energyPoolData.Serialize(serializer);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetObject(string.Empty, ref energyPoolData);

			// A save without lastRefill counts from now. Counting from DateTime.MinValue would
			// report a huge number of elapsed intervals.
			if(energyPoolData.lastRefill == DateTime.MinValue)
			{
				energyPoolData.lastRefill = DateTime.UtcNow;
			}

			int timesToRefill = TimesToRefillSinceLastRefill();

			// Refill is up
			if(timesToRefill > 0)
			{
				// Overdue, so the next Update requests a collect at once.
				nextRefillTime = DateTime.UtcNow;
				return;
			}

			// Calculate the next time and check again
			nextRefillTime = energyPoolData.lastRefill.AddSeconds((timesToRefill + 1) * EnergyRefillInterval);
		}

		#endregion IJsonSerializable
	}
}
