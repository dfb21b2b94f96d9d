/*
 * Serializable list of game events. The database writes base-class data and then the list under
 * "evn", and each Event maps its fifteen fields to short JSON keys. Serialize and Deserialize use
 * the same key for each field, so renaming a key on only one side would stop that field from
 * reading back.
 */
using System.Collections.Generic;
using Backend.Serialization;


namespace Fashionista.Database
{
	public class EventsDatabase : DatabaseBaseData
	{
		/// <summary>
		/// 50 is an initial capacity, not a limit.
		/// </summary>
		public List<Event> Events = new List<Event>(50);


		public EventsDatabase() { }


		public override int LatestVersion => 1;


		public override void Serialize(IJsonSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.WriteObject("evn", Events);
		}

		public override void Deserialize(SerializedObject jsonObject)
		{
			base.Deserialize(jsonObject);

			jsonObject.TrySetArray("evn", ref Events);
		}


		// Sub-classes
		public class Event : IJsonSerializable
		{
			public int Id;
			public int CityId;
			public int TypeId;
			public string Key;
			public int Location;
			public string Image;
			public int Level;
			public int UnlockLevel;
			public int Lifetime;
			public int CompletionTime;
			public int DressCode1;
			public int DressCode2;
			public int DressCode3;
			public int DressCode4;
			/// <summary>
			/// Per-entry revision; EventModule raises the database revision to the highest of
			/// these.
			/// </summary>
			public int Revision;


			public Event() { }


			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue("id", Id);
				serializer.WriteValue("ci", CityId);
				serializer.WriteValue("ti", TypeId);
				serializer.WriteValue("k", Key);
				serializer.WriteValue("l", Location);
				serializer.WriteValue("img", Image);
				// Level is stored under "sl" because "l" is already taken by Location, and keys
				// must stay unique within one object.
				serializer.WriteValue("sl", Level);
				serializer.WriteValue("ul", UnlockLevel);
				serializer.WriteValue("lt", Lifetime);
				serializer.WriteValue("ct", CompletionTime);
				serializer.WriteValue("d1", DressCode1);
				serializer.WriteValue("d2", DressCode2);
				serializer.WriteValue("d3", DressCode3);
				serializer.WriteValue("d4", DressCode4);
				serializer.WriteValue("r", Revision);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue("id", ref Id);
				jsonObject.TrySetValue("ci", ref CityId);
				jsonObject.TrySetValue("ti", ref TypeId);
				jsonObject.TrySetValue("k", ref Key);
				jsonObject.TrySetValue("l", ref Location);
				jsonObject.TrySetValue("img", ref Image);
				jsonObject.TrySetValue("sl", ref Level);
				jsonObject.TrySetValue("ul", ref UnlockLevel);
				jsonObject.TrySetValue("lt", ref Lifetime);
				jsonObject.TrySetValue("ct", ref CompletionTime);
				jsonObject.TrySetValue("d1", ref DressCode1);
				jsonObject.TrySetValue("d2", ref DressCode2);
				jsonObject.TrySetValue("d3", ref DressCode3);
				jsonObject.TrySetValue("d4", ref DressCode4);
				jsonObject.TrySetValue("r", ref Revision);
			}
		}

	}
}
