using Backend.Serialization;

namespace Backend.Requests
{
	public class AdPollResultData : IJsonSerializable
	{
		/// <summary>
		/// The player's gems after the reward.
		/// </summary>
		public int GemsAbsolute;

		/// <summary>
		/// The player's cash after the reward.
		/// </summary>
		public int CashAbsolute;

		public AdPollResultData()
		{
		}

		public AdPollResultData(int gemsAbsolute, int cashAbsolute)
		{
			GemsAbsolute = gemsAbsolute;
			CashAbsolute = cashAbsolute;
		}

		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.USER_GEMS, GemsAbsolute);
			serializer.WriteValue(JsonFields.USER_CASH, CashAbsolute);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.USER_GEMS, ref GemsAbsolute);
			jsonObject.TrySetValue(JsonFields.USER_CASH, ref CashAbsolute);
		}
		#endregion
	}
}
