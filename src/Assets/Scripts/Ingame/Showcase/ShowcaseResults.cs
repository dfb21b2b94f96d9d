/*
 * Holds the rewards and judges' verdict of one finished showcase and moves them to and from JSON.
 * Values arrive either from server reward data through SetShowcaseResults or from one of the
 * static factories, which the local calculations in ShowcaseResultManager use. Each factory fills
 * only the fields its kind of showcase has. Judged showcases also derive Stars and EventResult
 * from the verdict, so those two always agree with JudgesVerdict.
 */
using UnityEngine;
using Backend.Serialization;
using Backend.Requests;
using Fashionista.Helpers;

namespace Fashionista.Game.Showcase
{
    /// <summary>
    /// Stores results of Showcase event.
    /// </summary>
    public class ShowcaseResults : IJsonSerializable
    {
        public int    Likes;
        public int    Cash;
        public int    Fans;
        public int    Fame;
        public int    Gems;
        public int    Tickets;
        public int    Stars;
        public int    FameToShow;
        /// <summary>
        /// Judges' score. GetJudgement yields 1 to 100, or -100 when a dresscode stat found no
        /// matching item.
        /// </summary>
        public int    JudgesVerdict;

        /// <summary>
        /// Judged results set this to 1 + verdict/100, so a verdict of 50 gives 1.5 and -100 gives
        /// 0. Legacy results store showcase strength divided by expectation instead.
        /// </summary>
        public float  EventResult;    // legacy val

        // collection progress
        public int    CollectionProgression;  // legacy val
        public float[]  CollectionStats;      // legacy val

        public ShowcaseResults()
        {
            // Starts as an empty array rather than null, so Serialize has an array to write even
            // when no legacy stats were set.
            this.CollectionStats = new float[0];
        }

        /// <summary>
        /// Copies the server's rewards and verdict. EventResult and the collection fields are left
        /// as they were, so a server result carries whatever values those fields already held.
        /// </summary>
        public void SetShowcaseResults(ShowcaseCollectResultData resultData)
        {
            // RewardInfo
            this.Likes = resultData.Rewards.Likes;
            this.Cash = resultData.Rewards.Cash;
            this.Fans = resultData.Rewards.Fans;
            this.Fame = resultData.Rewards.Fame;
            this.Gems = resultData.Rewards.Gems;
            this.Tickets = resultData.Rewards.Tickets;
            this.Stars = resultData.Rewards.Stars;
            this.FameToShow = resultData.Rewards.FameToShow;

            // Server results
            this.JudgesVerdict = resultData.JudgesVerdict;
        }

        public static ShowcaseResults CreateNormalResult(int cash, int fame, int judgesVerdict)
        {
            // Stars and EventResult are both derived from the verdict here, so they cannot drift
            // from JudgesVerdict.
            return new ShowcaseResults
            {
                Cash = cash,
                Fame = fame,
                JudgesVerdict = judgesVerdict,
                Stars = JudgesVerdictToStars(judgesVerdict),
                EventResult = 1 + (judgesVerdict / 100f)
            };
        }

        /// <summary>
        /// Same as a normal result, plus a gem reward.
        /// </summary>
        public static ShowcaseResults CreateStaticResult(int cash, int fame, int gems, int judgesVerdict)
        {
            return new ShowcaseResults
            {
                Cash = cash,
                Fame = fame,
                Gems = gems,
                JudgesVerdict = judgesVerdict,
                Stars = JudgesVerdictToStars(judgesVerdict),
                EventResult = 1 + (judgesVerdict / 100f),
            };
        }

        /// <summary>
        /// Runway results carry no verdict, so Fame, Stars, JudgesVerdict and EventResult stay 0.
        /// </summary>
        public static ShowcaseResults CreateRunwayResult(int cash, int fans, int likes)
        {
            return new ShowcaseResults
            {
                Cash  = cash,
                Fans  = fans,
                Likes = likes
            };
        }

        public static ShowcaseResults CreateLegacyResult(int likes, int cash, int fans, int progression, float[] collectionStats, float eventResult)
        {
            return new ShowcaseResults
            {
                Likes                 = likes,
                Cash                  = cash,
                Fans                  = fans,
                CollectionProgression = progression,
                CollectionStats       = collectionStats,
                EventResult           = eventResult,
            };
        }

        /// <summary>
        /// Maps the verdict to stars in quarter bands: up to 25 gives 2, 26 to 50 gives 3, 51 to 75
        /// gives 4, anything higher gives 5. The -100 failure value falls in the lowest band, so a
        /// failed show still shows 2 stars.
        /// </summary>
        private static int JudgesVerdictToStars(int judgesVerdict)
        {
            if (judgesVerdict <= 25)
                return 2;
            if (judgesVerdict <= 50)
                return 3;
            if (judgesVerdict <= 75)
                return 4;

            return 5;
        }

        /// <summary>
        /// Writes ten fields. Stars and FameToShow are not among them, so Deserialize does not
        /// restore them either.
        /// </summary>
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SHOWCASE_LIKES,             this.Likes);
            serializer.WriteValue(JsonFields.SHOWCASE_CASH,              this.Cash);
            serializer.WriteValue(JsonFields.SHOWCASE_FANS,              this.Fans);
            serializer.WriteValue(JsonFields.SHOWCASE_FAME,              this.Fame);
            serializer.WriteValue(JsonFields.SHOWCASE_GEMS,              this.Gems);
            serializer.WriteValue(JsonFields.SHOWCASE_TICKETS,           this.Tickets);
            serializer.WriteValue(JsonFields.SHOWCASE_JUDGES_VERDICT,    this.JudgesVerdict);
            serializer.WriteValue(JsonFields.SHOWCASE_RESULT,            this.EventResult);
            serializer.WriteValue(JsonFields.SHOWCASE_COLL_STATS,        this.CollectionStats);
            serializer.WriteValue(JsonFields.SHOWCASE_PROGRESSION,       this.CollectionProgression);
        }

        /// <summary>
        /// Reads the same keys Serialize writes, so any field added to one method needs a matching
        /// line in the other.
        /// </summary>
        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.SHOWCASE_LIKES,            ref this.Likes);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_CASH,             ref this.Cash);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_FANS,             ref this.Fans);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_FAME,             ref this.Fame);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_GEMS,             ref this.Gems);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_TICKETS,          ref this.Tickets);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_JUDGES_VERDICT,   ref this.JudgesVerdict);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_RESULT,           ref this.EventResult);
            jsonObject.TrySetArray(JsonFields.SHOWCASE_COLL_STATS,       ref this.CollectionStats, false);
            jsonObject.TrySetValue(JsonFields.SHOWCASE_PROGRESSION,      ref this.CollectionProgression);
        }
    }
}
