/*
 * Holds one agency vote: the owner, the model and the showcase id, plus a star rating that callers
 * set later with SetStars. Serialize and Deserialize move only the showcase id, owner and model
 * through JSON. The rating lives in memory only, so an entry built by Deserialize starts at 0 and
 * reports HasRated as false.
 */
using Backend.Serialization;
using Fashionista.Users;
namespace Fashionista.Game.Agency
{
	public class AgencyVoteEntry : IJsonSerializable
	{
		#region JSON Fields
		private int rating = 0;
		private User owner;
        private User model;
        private int showcaseId;
		#endregion

		public AgencyVoteEntry() { }
        public AgencyVoteEntry(User owner, User model, int showcaseId) { this.owner = owner; this.model = model; this.showcaseId = showcaseId; }

        public User Model { get { return model; } }
		public User Owner { get { return owner; }}
		public int ShowcaseId { get { return showcaseId; }}
		/// <summary>
		/// Any rating above zero counts as rated; for example SetStars(3) gives true, and
		/// SetStars(0) gives false again.
		/// </summary>
		public bool HasRated { get { return rating > 0; }}

		/// <summary>
		/// Reads the name from the owner's stats, so an owner must be set before this is called.
		/// </summary>
		public string GetOwnerName() { return Owner.Stats.Name; }
		public void SetStars(int rating) { this.rating = rating; }
		public int GetRating() { return rating; }
		#region JSON Serialization
		public void Serialize(IJsonSerializer serializer)
		{
            serializer.WriteValue(JsonFields.AGENCY_SHOWCASE_ID, showcaseId);
            serializer.WriteObject(JsonFields.AGENCY_OWNER, owner);
            serializer.WriteObject(JsonFields.AGENCY_MODEL, model);
        }

		public void Deserialize(SerializedObject jsonObject)
		{
            jsonObject.TrySetValue(JsonFields.AGENCY_SHOWCASE_ID, ref showcaseId);
            jsonObject.TrySetObject(JsonFields.AGENCY_OWNER, ref owner, false);
            jsonObject.TrySetObject(JsonFields.AGENCY_MODEL, ref model, false);
        }
        #endregion
    }
}
