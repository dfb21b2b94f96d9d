using Backend.Serialization;
using Backend.Users;
using Fashionista.Collections;

namespace Backend.Requests
{
	/// <summary>
	/// Adds a fans count to the basic user and look-slot pair and writes it under the feed
	/// fans-reward key.
	/// </summary>
	public class SnapshotUserData : BasicUserData
	{
		public SnapshotUserData()
		{
		}

		public SnapshotUserData(UserData userData, UserLookSlot lookSlot) : base(userData, lookSlot)
		{
		}

		public int Fans;

		public override void Serialize(IJsonSerializer serializer)
		{
			base.Serialize(serializer);
            serializer.WriteValue(JsonFields.FEED_FANS_REWARD, Fans);
            // This runs after base.Serialize has already written UserData, so the new baseFans and
            // cleared additionalFans do not appear in this output. They show only in later uses of
            // the same UserData object.
            UserData.baseFans = Fans;
            UserData.additionalFans = 0;
		}

		public override void Deserialize(SerializedObject jsonObject)
		{
			base.Deserialize(jsonObject);
			jsonObject.TrySetValue(JsonFields.FEED_FANS_REWARD, ref Fans);
		}
	}
}
