/*
 * Database type with no content of its own; serialization only passes through the base-class data.
 */
using Backend.Serialization;


namespace Fashionista.Database
{
	public class CitiesDatabase : DatabaseBaseData
	{
		public CitiesDatabase() { }


		public override int LatestVersion => 1;


		public override void Serialize(IJsonSerializer serializer)
		{
			base.Serialize(serializer);
		}

		public override void Deserialize(SerializedObject jsonObject)
		{
			base.Deserialize(jsonObject);
		}

	}
}
