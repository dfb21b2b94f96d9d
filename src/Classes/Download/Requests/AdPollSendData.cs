using Backend.Serialization;

namespace Backend.Requests
{
	public class AdPollSendData : IJsonSerializable
	{
		public int Reward;
		public string Currency;

		public AdPollSendData()
		{
		}

		public AdPollSendData(int reward, string currency)
		{
			Reward = reward;
			Currency = currency;
		}

		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.AD_REWARD, Reward);
			serializer.WriteValue(JsonFields.AD_CURRENCY, Currency);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.AD_REWARD, ref Reward);
			jsonObject.TrySetValue(JsonFields.AD_CURRENCY, ref Currency);
		}
		#endregion
	}
}
