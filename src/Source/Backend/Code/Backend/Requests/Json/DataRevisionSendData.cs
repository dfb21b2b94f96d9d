/*
 * Sends the client's revision number for each kind of game data, each under its own short JSON
 * key. Apartments is not set by the constructor, so it is written as 0 unless assigned separately.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class DataRevisionSendData : IJsonSerializable
	{
		public DataRevisionSendData()
		{
		}

		public DataRevisionSendData(int items, int presets, int events, int cities, int levels, int packages, int slots,
			int gameSettings)
		{
			Items = items;
			Presets = presets;
			Events = events;
			Cities = cities;
			Levels = levels;
			Packages = packages;
			Slots = slots;
			GameSettings = gameSettings;
		}

		public int Items;
		public int Presets;
		public int Events;
		public int Cities;
		public int Levels;
		public int Packages;
		public int Slots;
		public int GameSettings;
        public int Apartments;

		/// <summary>
		/// Writes all nine revisions, in field order.
		/// </summary>
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue("itmr", Items);
			serializer.WriteValue("prsr", Presets);
			serializer.WriteValue("evnr", Events);
			serializer.WriteValue("ctsr", Cities);
			serializer.WriteValue("lvsr", Levels);
			serializer.WriteValue("pgsr", Packages);
			serializer.WriteValue("slsr", Slots);
			serializer.WriteValue("gsr", GameSettings);
            serializer.WriteValue("apts", Apartments);
        }

		public void Deserialize(SerializedObject jsonObject)
		{
		}
	}
}
