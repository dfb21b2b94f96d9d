/*
 * One hourly feed entry from the server, holding an array of FeedShowcase records that each read
 * and write their own JSON fields.
 */
using Backend.Requests;
using Backend.Serialization;

namespace Backend.Feed
{
    /// <summary>
    /// Server response to the Hourly Feed Request.
    /// </summary>
    public class FeedDataEntry : IJsonSerializable
    {
        /// <summary>
        /// Written and read as an array of nested objects under FEED_SHOWCASE_PAIR.
        /// </summary>
        public FeedShowcase[] ShowcasePair;
        public FeedDataEntry() { }

        public FeedDataEntry(FeedShowcase[] showcasePair)
        {
            ShowcasePair = showcasePair;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.FEED_SHOWCASE_PAIR, ShowcasePair);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.FEED_SHOWCASE_PAIR, ref ShowcasePair, false);
        }


        /// <summary>
        /// Single Feed Entry that contains the necessary data to display the individual thumbnail, title
        /// descriptions and user thumbnails.
        /// </summary>
        public class FeedShowcase : IJsonSerializable
        {
            public int ShowcaseID;
            public int EventID;
            /// <summary>
            /// Written as an array of objects under FEED_USERS; ShowcaseOwner is a separate single
            /// object.
            /// </summary>
            public BasicUserData[] ShowcaseUsers;
            public BasicUserData ShowcaseOwner;
            public int ShowcaseLikes;
            public bool Liked;

            public FeedShowcase() { }

            /// <summary>
            /// Liked starts false here and changes only through Deserialize or direct assignment.
            /// </summary>
            public FeedShowcase(int showcaseID, int eventID, BasicUserData[] showcaseUsers, BasicUserData showcaseOwner, int showCaseLikes)
            {
                ShowcaseID = showcaseID;
                EventID = eventID;
                ShowcaseUsers = showcaseUsers;
                ShowcaseOwner = showcaseOwner;
                ShowcaseLikes = showCaseLikes;
                Liked = false;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.SHOWCASE_OWNER, ShowcaseOwner);
                serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseID);
                serializer.WriteValue(JsonFields.SHOWCASE_LIKES, ShowcaseLikes);
                serializer.WriteValue(JsonFields.FEED_EVENT_ID, EventID);
                serializer.WriteObject(JsonFields.FEED_USERS, ShowcaseUsers);
                // EventID is written under two keys, FEED_EVENT_ID and SHOWCASE_EVENT_ID, so
                // either field name can be read back.
                serializer.WriteValue(JsonFields.SHOWCASE_EVENT_ID, EventID);
                serializer.WriteValue(JsonFields.FEED_HAS_LIKED, Liked);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetObject(JsonFields.SHOWCASE_OWNER, ref ShowcaseOwner, false);
                jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseID);
                jsonObject.TrySetValue(JsonFields.SHOWCASE_LIKES, ref ShowcaseLikes);
                jsonObject.TrySetValue(JsonFields.FEED_EVENT_ID, ref EventID);
                jsonObject.TrySetArray(JsonFields.FEED_USERS, ref ShowcaseUsers, false);
                // Read after FEED_EVENT_ID, so when both keys are present this value is applied
                // last.
                jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_ID, ref EventID);
                jsonObject.TrySetValue(JsonFields.FEED_HAS_LIKED, ref Liked);
            }
        }
    }
}
