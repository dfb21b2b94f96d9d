/*
 * Stores a booster's type number and activation time, reading and writing both under the same
 * JsonFields keys. The empty constructor satisfies the new() constraint of the save and load
 * helpers; the other stamps activation with the current UTC time.
 */
using System;
using Backend.Serialization;

namespace Backend.PlayerResources {
	public class BoosterData : IJsonSerializable {
		public int boosterType;
		public DateTime activatedTime;

		public BoosterData() {

		}
		public BoosterData(int boosterType) {
			this.boosterType = boosterType;
			this.activatedTime = DateTime.UtcNow;
		}

		public void Serialize(IJsonSerializer serializer) {
			serializer.WriteValue(JsonFields.BOOSTER_TYPE, boosterType);
			serializer.WriteValue(JsonFields.BOOSTER_TIME, activatedTime);
		}

		public void Deserialize(SerializedObject jsonObject) {
			jsonObject.TrySetValue<int>(JsonFields.BOOSTER_TYPE, ref boosterType);
			jsonObject.TrySetValue(JsonFields.BOOSTER_TIME, ref activatedTime);
		}
	}
}
