/*
 * Holds an energy pool's capacity, extra capacity, current energy and last refill time, saved
 * through IJsonSerializer under JsonFields keys. ExportData instead goes through JsonParser,
 * producing an indented one-element JSON array with every field included.
 */
using Backend.Json;
using Backend.Serialization;
using System;

namespace Backend.PlayerResources {
	public class EnergyPoolData : IJsonSerializable {
		public int maxSize;
		public int additionalSize;
		public int energy;
		public DateTime lastRefill;

		public EnergyPoolData() {

		}

		/// <summary>
		/// additionalSize is left at 0 and the refill time is stamped in UTC.
		/// </summary>
		public EnergyPoolData(int maxSize, int startEnergy) {
			this.maxSize = maxSize;
			this.lastRefill = DateTime.UtcNow;
			this.energy = startEnergy;
		}

		/// <summary>
		/// Capacity 60, energy 60, no extra capacity, refill time now.
		/// </summary>
		public static EnergyPoolData CreateDefault() {
			return new EnergyPoolData(60, 60);
		}

		public string ExportData() {
			var energyPoolString = JsonParser<EnergyPoolData>.Serialize(this);
			return energyPoolString;
		}

		public void Serialize(IJsonSerializer serializer) {
			serializer.WriteValue(JsonFields.MAX_SIZE, maxSize);
			serializer.WriteValue(JsonFields.ADD_SIZE, additionalSize);
			serializer.WriteValue(JsonFields.ENERGY_POOL_ENERGY, energy);
			serializer.WriteValue(JsonFields.ENERGY_POOL_LAST_REFILL, lastRefill);
		}

		public void Deserialize(SerializedObject jsonObject) {
			jsonObject.TrySetValue(JsonFields.MAX_SIZE, ref maxSize);
			jsonObject.TrySetValue(JsonFields.ADD_SIZE, ref additionalSize);
			jsonObject.TrySetValue(JsonFields.ENERGY_POOL_ENERGY, ref energy);
			jsonObject.TrySetValue(JsonFields.ENERGY_POOL_LAST_REFILL, ref lastRefill);
		}
	}
}
