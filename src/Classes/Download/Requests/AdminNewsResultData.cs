using Backend.Serialization;

namespace Backend.Requests
{
	public class AdminNewsResultData : IJsonSerializable
	{
		public string News;

		public AdminNewsResultData()
		{
			News = string.Empty;
		}

		public AdminNewsResultData(string news)
		{
			News = news;
		}

		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.NEWS, News);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.NEWS, ref News);
		}
		#endregion
	}
}
