/*
 * Couples a user's data with one look slot and reads and writes both as JSON objects under their
 * own field keys. Subclasses can extend both methods.
 */
using Backend.Serialization;
using Backend.Users;
using Fashionista.Collections;

namespace Backend.Requests
{
	public class BasicUserData : IJsonSerializable
	{
		public BasicUserData()
		{
		}

		public BasicUserData(UserData userData, UserLookSlot lookSlot)
		{
			UserData = userData;
			LookSlot = lookSlot;
		}

		public UserData UserData;
		public UserLookSlot LookSlot;

		public virtual void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteObject(JsonFields.USER_DATA, UserData);
			serializer.WriteObject(JsonFields.LOOK_SLOT, LookSlot);
		}

		public virtual void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetObject(JsonFields.USER_DATA, ref UserData, false);
			jsonObject.TrySetObject(JsonFields.LOOK_SLOT, ref LookSlot, false);
			// After reading, the active look slot index is forced to 0. This dereferences
			// UserData, so the JSON must contain it.
			UserData.activeLookSlotIndex = 0;
		}
	}
}
