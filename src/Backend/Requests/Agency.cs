/*
 * Defines the JSON payloads for the agency rating flow: fetching a batch of showcase entries,
 * submitting star ratings, getting rated entries, and collecting ratings, with fans or stars
 * counts returned. Outer classes hold arrays of nested element types; Serialize writes an array
 * through WriteObject and Deserialize reads it back through TrySetArray, while each element writes
 * its own scalar fields and user objects. Nested class names repeat across outer classes, two
 * AgencyEntry and two AgencyRating, with different fields, so from outside each must be named
 * through its enclosing class.
 */
using UnityEngine;
using Backend.Serialization;
using Backend.Users;

namespace Backend.Requests
{
    /// <summary>
    /// Response carrying a batch of entries; its nested AgencyEntry is a type of its own, distinct
    /// from AgencyGetRatedResultData.AgencyEntry.
    /// </summary>
    public class AgencyGetBatchResultData : IJsonSerializable
    {
        public AgencyEntry[] AgencyEntries;

        public AgencyGetBatchResultData() { }

        public AgencyGetBatchResultData(AgencyEntry[] agencyEntries)
        {
            AgencyEntries = agencyEntries;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.AGENCY_ENTRIES, AgencyEntries);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // Passes allowNull: true, so code iterating AgencyEntries after Deserialize should
            // check it for null first.
            jsonObject.TrySetArray(JsonFields.AGENCY_ENTRIES, ref AgencyEntries, allowNull: true);
        }

        /// <summary>
        /// One showcase with its event id, like count and two user records, owner and model, both
        /// BasicUserData written as nested objects.
        /// </summary>
        public class AgencyEntry : IJsonSerializable
        {
            public int ShowcaseId;
            public int EventId;
            public int Likes;
            public BasicUserData Owner;
            public BasicUserData Model;

            public AgencyEntry() { }

            public AgencyEntry(int showcaseId, int eventId, int likes, BasicUserData owner, BasicUserData model)
            {
                ShowcaseId = showcaseId;
                EventId = eventId;
                Likes = likes;
                Owner = owner;
                Model = model;
            }
            
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.AGENCY_SHOWCASE_ID, ShowcaseId);
                serializer.WriteValue(JsonFields.AGENCY_EVENT_ID, EventId);
                serializer.WriteValue(JsonFields.AGENCY_LIKES, Likes);
                serializer.WriteObject(JsonFields.AGENCY_OWNER, Owner);
                serializer.WriteObject(JsonFields.AGENCY_MODEL, Model);
            }
            
            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.AGENCY_SHOWCASE_ID, ref ShowcaseId);
                jsonObject.TrySetValue(JsonFields.AGENCY_EVENT_ID, ref EventId);
                jsonObject.TrySetValue(JsonFields.AGENCY_LIKES, ref Likes);
                // Owner and Model are read with allowNull: true, so either may be null after
                // Deserialize.
                jsonObject.TrySetObject(JsonFields.AGENCY_OWNER, ref Owner, allowNull: true);
                jsonObject.TrySetObject(JsonFields.AGENCY_MODEL, ref Model, allowNull: true);
            }
        }
    }

    public class AgencySubmitSendData : IJsonSerializable
    {
        public AgencyRating[] AgencyRatings;

        public AgencySubmitSendData() { }

        public AgencySubmitSendData(AgencyRating[] agencyRatings)
        {
            AgencyRatings = agencyRatings;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.AGENCY_RATINGS, AgencyRatings);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.AGENCY_RATINGS, ref AgencyRatings, allowNull: true);
        }

        /// <summary>
        /// One rating to submit, a showcase id and its star count; the count goes under
        /// AGENCY_RATING, the same key AgencyGetRatedResultData.AgencyEntry uses for StarRating.
        /// </summary>
        public class AgencyRating : IJsonSerializable
        {
            public int ShowcaseId;
            public int StarRating;

            public AgencyRating() { }

            public AgencyRating(int showcaseId, int starRating)
            {
                ShowcaseId = showcaseId;
                StarRating = starRating;
            }
            
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.AGENCY_SHOWCASE_ID, ShowcaseId);
                serializer.WriteValue(JsonFields.AGENCY_RATING, StarRating);
            }
            
            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.AGENCY_SHOWCASE_ID, ref ShowcaseId);
                jsonObject.TrySetValue(JsonFields.AGENCY_RATING, ref StarRating);
            }
        }
    }

    /// <summary>
    /// Response to a submission, holding a fans count read from AGENCY_FANS.
    /// </summary>
    public class AgencySubmitResultData : IJsonSerializable
    {
        public int Fans;

        public AgencySubmitResultData() { }

        public AgencySubmitResultData(int fans)
        {
            Fans = fans;
        }
        
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.AGENCY_FANS, Fans);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.AGENCY_FANS, ref Fans);
        }
    }

    /// <summary>
    /// Response listing rated entries; its element type reuses the name AgencyEntry but carries
    /// different fields from the batch version.
    /// </summary>
    public class AgencyGetRatedResultData : IJsonSerializable
    {
        public AgencyEntry[] AgencyEntries;

        public AgencyGetRatedResultData() { }

        public AgencyGetRatedResultData(AgencyEntry[] agencyEntries)
        {
            AgencyEntries = agencyEntries;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.AGENCY_ENTRIES, AgencyEntries);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.AGENCY_ENTRIES, ref AgencyEntries, allowNull: true);
        }

        /// <summary>
        /// Leaner than the batch entry: no event id, likes or owner, and StarRating in place of
        /// Likes.
        /// </summary>
        public class AgencyEntry : IJsonSerializable
        {
            public int ShowcaseId;
            public int StarRating;
            public BasicUserData Model;

            public AgencyEntry() { }

            public AgencyEntry(int showcaseId, int starRating, BasicUserData model)
            {
                ShowcaseId = showcaseId;
                StarRating = starRating;
                Model = model;
            }
            
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.AGENCY_SHOWCASE_ID, ShowcaseId);
                serializer.WriteValue(JsonFields.AGENCY_RATING,      StarRating);
                serializer.WriteObject(JsonFields.AGENCY_MODEL,      Model);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.AGENCY_SHOWCASE_ID, ref ShowcaseId);
                jsonObject.TrySetValue(JsonFields.AGENCY_RATING, ref StarRating);
                // Model is read with allowNull: true, so it may be null after Deserialize.
                jsonObject.TrySetObject(JsonFields.AGENCY_MODEL, ref Model, allowNull: true);
            }
        }
    }

    public class AgencyCollectSendData : IJsonSerializable
    {
        public AgencyRating[] AgencyRatings;

        public AgencyCollectSendData() { }

        public AgencyCollectSendData(AgencyRating[] agencyRatings)
        {
            AgencyRatings = agencyRatings;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.AGENCY_RATINGS, AgencyRatings);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.AGENCY_RATINGS, ref AgencyRatings, allowNull: true);
        }

        /// <summary>
        /// Names a rating by user and showcase id; unlike the submit variant it carries no star
        /// value.
        /// </summary>
        public class AgencyRating : IJsonSerializable
        {
            public int UserId;
            public int ShowcaseId;

            public AgencyRating() { }

            /// <summary>
            /// Arguments are showcase id first, then user id, while Serialize writes the user id
            /// first; positional callers must follow this parameter order.
            /// </summary>
            public AgencyRating(int showcaseId, int userId)
            {
                ShowcaseId = showcaseId;
                UserId = userId;
            }
            
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.AGENCY_USER_ID, UserId);
                serializer.WriteValue(JsonFields.AGENCY_SHOWCASE_ID, ShowcaseId);
            }
            
            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.AGENCY_USER_ID, ref UserId);
                jsonObject.TrySetValue(JsonFields.AGENCY_SHOWCASE_ID, ref ShowcaseId);
            }
        }
    }

    /// <summary>
    /// Response to a collect request, holding a stars count read from AGENCY_STARS.
    /// </summary>
    public class AgencyCollectResultData : IJsonSerializable
    {
        public int Stars;

        public AgencyCollectResultData() { }

        public AgencyCollectResultData(int stars)
        {
            Stars = stars;
        }
        
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.AGENCY_STARS, Stars);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.AGENCY_STARS, ref Stars);
        }
    }
}
