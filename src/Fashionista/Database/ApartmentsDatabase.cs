/*
 * Holds the apartment list as a serializable database and converts it to and from JSON, writing
 * the base-class data first and then the list under the "apts" key. Each Apartment writes and
 * reads its four fields under short keys, which must match between Serialize and Deserialize for a
 * saved file to read back.
 */
using System.Collections.Generic;
using Backend.Serialization;


namespace Fashionista.Database
{
	public class ApartmentsDatabase : DatabaseBaseData
	{
		/// <summary>
		/// Capacity 10 is only a starting allocation; the list grows as entries are added.
		/// </summary>
		public List<Apartment> Apartments = new List<Apartment>(10);


		public ApartmentsDatabase() { }


		public override int LatestVersion => 1;


		public override void Serialize(IJsonSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.WriteObject("apts", Apartments);
		}

		public override void Deserialize(SerializedObject jsonObject)
		{
			base.Deserialize(jsonObject);

			jsonObject.TrySetArray("apts", ref Apartments);
		}


		public class Apartment : IJsonSerializable
		{
			public int Id;
			public string Image;
			public int Cost;
			public int Revision;


			public Apartment() { }


			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue("id", Id);
				serializer.WriteValue("img", Image);
				serializer.WriteValue("c", Cost);
				serializer.WriteValue("r", Revision);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue("id", ref Id);
				jsonObject.TrySetValue("img", ref Image);
				jsonObject.TrySetValue("c", ref Cost);
				jsonObject.TrySetValue("r", ref Revision);
			}
		}

	}
}
