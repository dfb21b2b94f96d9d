/*
 * Holds one toplist row: a user, a rank, a generic Value and a course. It is serialized as one
 * flat JSON object.
 */
using Backend.Serialization;
using Fashionista.Users;

namespace Fashionista.Cache
{
	public class TopListEntryInfo : IJsonSerializable
	{
		public User User;
		public int Rank;
		public int Value;
		public int Course;

		public TopListEntryInfo()
		{
		}

		public TopListEntryInfo(User user, int rank, int value, int course)
		{
			User = user;
			Rank = rank;
			Value = value;
			Course = course;
		}

		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.TOPLIST_RANK, Rank);
			serializer.WriteValue(JsonFields.TOPLIST_COURSE, Course);
			serializer.WriteValue(JsonFields.TOPLIST_GENERIC_VALUE, Value);

			// The user's fields go into the same JSON object as the rank fields, with no nested
			// key. User must be set before Serialize is called.
			User.Serialize(serializer);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.TOPLIST_RANK, ref Rank);
			jsonObject.TrySetValue(JsonFields.TOPLIST_COURSE, ref Course);
			jsonObject.TrySetValue(JsonFields.TOPLIST_GENERIC_VALUE, ref Value);

			jsonObject.TrySetObject(string.Empty, ref User, false);
		}
	}
}
