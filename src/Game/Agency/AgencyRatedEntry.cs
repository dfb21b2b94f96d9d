/*
 * Holds one rated agency showcase entry: the model user, the showcase id and a star rating. The
 * values are set only by the constructor or Deserialize and are exposed read-only. The same three
 * values go to and come from JSON under the agency field keys.
 */
using Backend.Serialization;
using Fashionista.Users;
namespace Fashionista.Game.Agency
{
	public class AgencyRatedEntry : IJsonSerializable
	{
		private User model;
		private int showcaseId;
		private int starRating;

		public AgencyRatedEntry() { }
		public AgencyRatedEntry(User model, int starRating, int showcaseId) { this.model = model; this.showcaseId = showcaseId; this.starRating = starRating; }

		public User Model { get { return model; }}
		public int ShowcaseId { get { return showcaseId; }}
		public int StarRating { get { return starRating; }}
		#region JSON Serialization
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.AGENCY_SHOWCASE_ID, showcaseId);
			serializer.WriteObject(JsonFields.AGENCY_MODEL, model);
			serializer.WriteValue(JsonFields.AGENCY_RATING, starRating);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			// Each TrySet call fills its field only when the key can be read, so fields from the
			// constructor or from defaults stay as they are when a key is absent.
			jsonObject.TrySetValue(JsonFields.AGENCY_SHOWCASE_ID, ref showcaseId);
			jsonObject.TrySetObject(JsonFields.AGENCY_MODEL, ref model, false);
			jsonObject.TrySetValue(JsonFields.AGENCY_RATING, ref starRating);
		}
		#endregion
	}
}
