/*
 * Serializable list of levels, written after the base-class data under "lvs"; each Level stores an
 * id, fame, base fans and a revision under short keys.
 */
using System.Collections.Generic;
using Backend.Serialization;


namespace Fashionista.Database
{
	public class LevelsDatabase : DatabaseBaseData
	{
		/// <summary>
		/// 200 sets the initial capacity only; the list grows past it.
		/// </summary>
		public List<Level> Levels = new List<Level>(200);


		public LevelsDatabase() { }


		public override int LatestVersion => 1;


		public override void Serialize(IJsonSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.WriteObject("lvs", Levels);
		}

		public override void Deserialize(SerializedObject jsonObject)
		{
			base.Deserialize(jsonObject);

			jsonObject.TrySetArray("lvs", ref Levels);
		}


		// Sub-Classes
		public class Level : IJsonSerializable
		{
			public int Id;
			/// <summary>
			/// Fame is a long, unlike the int fields, so it can hold values above int.MaxValue.
			/// </summary>
			public long Fame;
			public int BaseFans;
			public int Revision;


			public Level() { }


			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue("id", Id);
				serializer.WriteValue("f", Fame);
				serializer.WriteValue("fb", BaseFans);
				serializer.WriteValue("r", Revision);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue("id", ref Id);
				jsonObject.TrySetValue("f", ref Fame);
				jsonObject.TrySetValue("fb", ref BaseFans);
				jsonObject.TrySetValue("r", ref Revision);
			}

		}

	}
}
