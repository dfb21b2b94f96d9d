/*
 * Defines the JSON payloads for the enlisted models list, showcase start, collect, likes and
 * sharing, new events, booster purchases, the stylista and model toplists, and the feed batch and
 * submit calls. Each class implements IJsonSerializable. Its Serialize writes fields under
 * JsonFields keys, and its Deserialize reads them back under the same keys, so the two methods
 * must change together. Nested entry classes go out as arrays of objects through WriteObject<T>
 * and come back through TrySetArray. Some entries write their BasicUserData into their own object
 * instead of under a separate key, which puts both sets of keys side by side in one JSON object.
 */
using Backend.Serialization;
using Backend.Users;
using Fashionista;
using Fashionista.Collections;
using System.Collections.Generic;

namespace Backend.Requests
{
	//-------------------------------------------------------------------------
	// Models Get List
	//-------------------------------------------------------------------------

	public class ShowcaseGetModelsResultData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// Travels under ENLISTED_USERS as an array of ModelEntry objects, each with its own
		/// enlistment id and user data; the key name differs from the field name, so match on the
		/// key when changing either side.
		/// </summary>
		public ModelEntry[] Users;

		#endregion

		//---------------------------------------------------------------------
		// Constructor
		
		public ShowcaseGetModelsResultData()
		{
		}

		/// <summary>
		/// Stores the caller's array reference, so later changes to that array show up when this
		/// object is serialized.
		/// </summary>
		public ShowcaseGetModelsResultData(ModelEntry[] users)
		{
			Users = users;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			// Serialize and Deserialize must name the same key; renaming ENLISTED_USERS on one
			// side only breaks the round trip.
			serializer.WriteObject<ModelEntry>(JsonFields.ENLISTED_USERS, Users);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.ENLISTED_USERS, ref Users, false);
		}

		#region Data classes
		
		/// <summary>
		/// One enlisted user: the enlistment id sits beside the BasicUserData fields in one flat
		/// JSON object, not under a nested key.
		/// </summary>
		public class ModelEntry : IJsonSerializable
		{
			#region Public data

			public int EnlistmentID;
			public BasicUserData BasicUser;

			#endregion

			//-----------------------------------------------------------------
			// Constructor
			
			public ModelEntry()
			{
			}

			/// <summary>
			/// Builds the basic user view from the full UserData and the chosen look slot; the
			/// enlistment id is passed through unchanged.
			/// </summary>
			public ModelEntry(UserData userData, UserLookSlot lookSlot, int enlistmentID)
			{
				EnlistmentID = enlistmentID;
				BasicUser = new BasicUserData(userData, lookSlot);
			}
			
			//-----------------------------------------------------------------
			// Public methods
			
			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue(JsonFields.ENLISTMENT_ID, EnlistmentID);
				// BasicUser writes its fields into the same serializer as ENLISTMENT_ID, so its
				// keys share this object and none of them may reuse ENLISTMENT_ID.
				BasicUser.Serialize(serializer);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.ENLISTMENT_ID, ref EnlistmentID);
				// A fresh BasicUserData is created on every call and filled from the same object
				// that holds ENLISTMENT_ID, mirroring the flat layout Serialize produces; any
				// earlier BasicUser reference is dropped.
				BasicUser = new BasicUserData();
				BasicUser.Deserialize(jsonObject);
			}

		}

		#endregion
	}

	//-------------------------------------------------------------------------
	// Start showcase
	//-------------------------------------------------------------------------

	public class ShowcaseStartSendData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// Each entry ties a user to an outfit and an enlistment.
		/// </summary>
		public ShowcaseUser[] ShowcaseUsers;
		/// <summary>
		/// The parameterized constructor starts both booster flags as false; set them after
		/// construction to request a booster along with the start.
		/// </summary>
		public bool BuySocialBooster;
		public bool BuyFeedBooster;
		public int EventID;
		public int EventLevel;
		public int CollectionServerID;

		#endregion
		
		//---------------------------------------------------------------------
		// Constructor
		
		public ShowcaseStartSendData()
		{
		}

		/// <summary>
		/// Parameter order is users, event id, event level, then collection server id; the booster
		/// flags are not parameters.
		/// </summary>
		public ShowcaseStartSendData(ShowcaseUser[] users, int eventID, int eventLevel, int collectionServerId)
		{
			EventID = eventID;
			EventLevel = eventLevel;
			CollectionServerID = collectionServerId;

			ShowcaseUsers = users;
			// Explicitly false, although that is already the default for bool fields, so a
			// purchase has to be opted into after construction.
			BuySocialBooster = false;
			BuyFeedBooster = false;
		}

		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			// Each ShowcaseUser becomes its own nested JSON object inside the array.
			serializer.WriteObject<ShowcaseUser>(JsonFields.SHOWCASE_USERS, ShowcaseUsers);
			serializer.WriteValue(JsonFields.SHOWCASE_BUY_SOCIAL_BOOSTER, BuySocialBooster);
			serializer.WriteValue(JsonFields.SHOWCASE_BUY_FEED_BOOSTER, BuyFeedBooster);
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_ID, EventID);
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_LEVEL, EventLevel);
			// CollectionServerID goes out under COLLECTION_ID, not under a SHOWCASE_ prefixed key.
			serializer.WriteValue(JsonFields.COLLECTION_ID, CollectionServerID);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			// Reads the same keys Serialize writes, in the same order.
			jsonObject.TrySetArray(JsonFields.SHOWCASE_USERS, ref ShowcaseUsers, false);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_BUY_SOCIAL_BOOSTER, ref BuySocialBooster);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_BUY_FEED_BOOSTER, ref BuyFeedBooster);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_ID, ref EventID);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_LEVEL, ref EventLevel);
			jsonObject.TrySetValue(JsonFields.COLLECTION_ID, ref CollectionServerID);
		}

		#region Data classes

		/// <summary>
		/// One participant in a started showcase; unlike ModelEntry it carries only ids and no user
		/// data.
		/// </summary>
		public class ShowcaseUser : IJsonSerializable
		{
			#region Public data

			public int UserID;
			public int MappedOutfit;
			public int EnlistmentID;

			#endregion

			//-----------------------------------------------------------------
			// Constructor

			public ShowcaseUser()
			{
			}

			public ShowcaseUser(int userID, int mappedOutfit, int enlistmentID)
			{
				UserID = userID;
				MappedOutfit = mappedOutfit;
				EnlistmentID = enlistmentID;
			}

			//-----------------------------------------------------------------
			// Public methods
			
			public void Serialize(IJsonSerializer serializer)
			{
				// The user id uses the generic ID key, which PurchaseResultEntry also uses for its
				// booster id.
				serializer.WriteValue(JsonFields.ID, UserID);
				serializer.WriteValue(JsonFields.SHOWCASE_OUTFIT, MappedOutfit);
				serializer.WriteValue(JsonFields.ENLISTMENT_ID, EnlistmentID);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.ID, ref UserID);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_OUTFIT, ref MappedOutfit);
				jsonObject.TrySetValue(JsonFields.ENLISTMENT_ID, ref EnlistmentID);
			}
		}

		#endregion
	}

	/// <summary>
	/// ShowcaseID travels under SHOWCASE_ID, the same key the collect, share and likes classes use
	/// for their showcase id.
	/// </summary>
	public class ShowcaseStartResultData : IJsonSerializable
	{
		#region Public data
		
		public int ShowcaseID;
		public int EventID;

		#endregion

		//---------------------------------------------------------------------
		// Constructor
		
		public ShowcaseStartResultData()
		{
		}

		/// <summary>
		/// Parameters come as showcase id then event id, the reverse of the assignment order below;
		/// that order has no effect.
		/// </summary>
		public ShowcaseStartResultData(int showcaseID, int eventID)
		{
			EventID = eventID;
			ShowcaseID = showcaseID;
		}

		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseID);
			// The event id uses SHOWCASE_EVENT_ID, the same key ShowcaseStartSendData writes, so
			// both sides of the start exchange agree on it.
			serializer.WriteValue(JsonFields.SHOWCASE_EVENT_ID, EventID);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseID);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_EVENT_ID, ref EventID);
		}
	}
		
	//-------------------------------------------------------------------------
	// Collect showcase
	//-------------------------------------------------------------------------

	public class ShowcaseCollectSendData : IJsonSerializable
	{
		#region Public data
		
		public int ShowcaseId;
		/// <summary>
		/// Hurry and WatchAd are independent flags written as separate booleans; nothing here
		/// prevents both from being true.
		/// </summary>
		public bool Hurry;
		public bool WatchAd;

		#endregion

		//---------------------------------------------------------------------
		// Constructor

		public ShowcaseCollectSendData()
		{
		}

		/// <summary>
		/// Parameters map one to one onto the fields in declaration order.
		/// </summary>
		public ShowcaseCollectSendData(int showcaseId, bool hurry, bool watchAd)
		{
			ShowcaseId = showcaseId;
			Hurry = hurry;
			WatchAd = watchAd;
		}

		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseId);
			serializer.WriteValue(JsonFields.SHOWCASE_HURRY, Hurry);
			serializer.WriteValue(JsonFields.SHOWCASE_WATCH_AD, WatchAd);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseId);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_HURRY, ref Hurry);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_WATCH_AD, ref WatchAd);
		}
	}
	
	/// <summary>
	/// The collect reply holds the showcase id, the judges' verdict as a plain int, and a nested
	/// RewardData object.
	/// </summary>
	public class ShowcaseCollectResultData : IJsonSerializable
	{
		#region Public data
		
		public int ShowcaseId;
		/// <summary>
		/// A plain int with no range check here; its meaning is set by whoever produces it.
		/// </summary>
		public int JudgesVerdict;
		public RewardData Rewards;

		#endregion
		
		//---------------------------------------------------------------------
		// Constructor

		public ShowcaseCollectResultData()
		{
		}

		/// <summary>
		/// The parameter named showcaseIds is a single int stored into ShowcaseId.
		/// </summary>
		public ShowcaseCollectResultData(int showcaseIds, int judgesVerdict, RewardData rewards)
		{
			ShowcaseId = showcaseIds;
			JudgesVerdict = judgesVerdict;
			Rewards = rewards;
		}

		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseId);
			serializer.WriteValue(JsonFields.SHOWCASE_JUDGES_VERDICT, JudgesVerdict);
			// Rewards is written as a nested object under REWARDS, unlike the flattened user data
			// in ModelEntry, and Deserialize reads it back with TrySetObject under the same key.
			serializer.WriteObject(JsonFields.REWARDS, Rewards);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseId);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_JUDGES_VERDICT, ref JudgesVerdict);
			jsonObject.TrySetObject(JsonFields.REWARDS, ref Rewards, false);
		}

		#region Data classes

		/// <summary>
		/// Has only a parameterless constructor, so producers fill the public fields directly
		/// before calling Serialize.
		/// </summary>
		public class RewardData : IJsonSerializable
		{
			#region Public data

			public int	Likes;
			public int	Cash;
			public int	Fans;
			public int	Fame;
			public int	Gems;
			public int	Tickets;
			public int	Stars;
			/// <summary>
			/// FameToShow is a separate field from Fame with its own key; neither is derived from
			/// the other here.
			/// </summary>
			public int 	FameToShow;

			#endregion

			//-----------------------------------------------------------------
			// Constructor

			public RewardData()
			{
			}

			public void Serialize(IJsonSerializer serializer)
			{
				// All eight amounts use SHOWCASE_ prefixed keys; SHOWCASE_LIKES is also the key
				// ShowcaseLikesResultData and FeedShowcase use for like counts.
				serializer.WriteValue(JsonFields.SHOWCASE_LIKES, Likes);
				serializer.WriteValue(JsonFields.SHOWCASE_CASH, Cash);
				serializer.WriteValue(JsonFields.SHOWCASE_FANS, Fans);
				serializer.WriteValue(JsonFields.SHOWCASE_FAME, Fame);
				serializer.WriteValue(JsonFields.SHOWCASE_GEMS, Gems);
				serializer.WriteValue(JsonFields.SHOWCASE_TICKETS, Tickets);
				serializer.WriteValue(JsonFields.SHOWCASE_STARS, Stars);
				serializer.WriteValue(JsonFields.SHOWCASE_FAME_TO_SHOW, FameToShow);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.SHOWCASE_LIKES, ref Likes);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_CASH, ref Cash);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_FANS, ref Fans);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_FAME, ref Fame);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_GEMS, ref Gems);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_TICKETS, ref Tickets);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_STARS, ref Stars);
				jsonObject.TrySetValue(JsonFields.SHOWCASE_FAME_TO_SHOW, ref FameToShow);
			}
		}
		
		#endregion
	}
		
	//-------------------------------------------------------------------------
	// New Event
	//-------------------------------------------------------------------------

	public class ShowcaseNewEventResultData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// The single flag travels under the generic REQUEST_RESULT key, not a showcase-specific
		/// one.
		/// </summary>
		public bool Success;

		#endregion

		//---------------------------------------------------------------------
		// Constructor

		public ShowcaseNewEventResultData()
		{
		}

		public ShowcaseNewEventResultData(bool success)
		{
			Success = success;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.REQUEST_RESULT, Success);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.REQUEST_RESULT, ref Success);
		}
	}

	//-------------------------------------------------------------------------
	// Share Facebook
	//-------------------------------------------------------------------------
	
	public class ShowcaseShareFacebookSendData : IJsonSerializable
	{
		#region Public data
		
		public int ShowcaseId;
		/// <summary>
		/// Stored exactly as passed to the constructor and written as a plain string value.
		/// </summary>
		public string FacebookPostId;

		#endregion

		//---------------------------------------------------------------------
		// Constructor

		public ShowcaseShareFacebookSendData()
		{
		}

		public ShowcaseShareFacebookSendData(int showcaseId, string facebookPostId)
		{
			ShowcaseId = showcaseId;
			FacebookPostId = facebookPostId;
		}
		
		//---------------------------------------------------------------------
		// Public methods

		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseId);
			serializer.WriteValue(JsonFields.FACEBOOK_POST_ID, FacebookPostId);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseId);
			jsonObject.TrySetValue(JsonFields.FACEBOOK_POST_ID, ref FacebookPostId);
		}
	}
	
	public class ShowcaseShareFacebookResultData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// The reply echoes only the showcase id, under SHOWCASE_ID.
		/// </summary>
		public int ShowcaseId;

		#endregion

		//---------------------------------------------------------------------
		// Constructor

		public ShowcaseShareFacebookResultData()
		{
		}

		public ShowcaseShareFacebookResultData(int showcaseId)
		{
			ShowcaseId = showcaseId;
		}

		//---------------------------------------------------------------------
		// Public methods

		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseId);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseId);
		}
	}
	
	//-------------------------------------------------------------------------
	// Likes
	//-------------------------------------------------------------------------
	
	public class ShowcaseLikesSendData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// The request carries nothing but the showcase id.
		/// </summary>
		public int ShowcaseId;

		#endregion

		//---------------------------------------------------------------------
		// Constructor

		public ShowcaseLikesSendData()
		{
		}

		public ShowcaseLikesSendData(int showcaseId)
		{
			ShowcaseId = showcaseId;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseId);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseId);
		}
	}
		
	public class ShowcaseLikesResultData : IJsonSerializable
	{
		#region Public data
		
		public int ShowcaseId;
		/// <summary>
		/// The like count goes under SHOWCASE_LIKES, the key RewardData.Likes also uses.
		/// </summary>
		public int Likes;

		#endregion

		//---------------------------------------------------------------------
		// Constructor

		public ShowcaseLikesResultData()
		{
		}

		public ShowcaseLikesResultData(int showcaseId, int likes)
		{
			ShowcaseId = showcaseId;
			Likes = likes;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseId);
			serializer.WriteValue(JsonFields.SHOWCASE_LIKES, Likes);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseId);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_LIKES, ref Likes);
		}
	}
	
	//-------------------------------------------------------------------------
	// Purchase booster
	//-------------------------------------------------------------------------

	public class BoosterPurchaseSendData : IJsonSerializable
	{
		#region Public data

		/// <summary>
		/// Both parameterized constructors set this to an array, so a single purchase still goes
		/// out as an array.
		/// </summary>
		public int[] BoosterIds;

		#endregion
		
		//---------------------------------------------------------------------
		// Constructor
		
		public BoosterPurchaseSendData()
		{
		}

		/// <summary>
		/// Wraps one id in a one-element array, so boosterId 7 goes out as [7] under BOOSTER_IDS,
		/// the same shape the array constructor produces.
		/// </summary>
		public BoosterPurchaseSendData(int boosterId)
		{
			BoosterIds = new int[] { boosterId };
		}

		/// <summary>
		/// Keeps the caller's array reference; later changes to that array change what is
		/// serialized.
		/// </summary>
		public BoosterPurchaseSendData(int[] boosterIds)
		{
			BoosterIds = boosterIds;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			// A primitive int array, so it goes through WriteValue and not WriteObject<T>.
			serializer.WriteValue(JsonFields.BOOSTER_IDS, BoosterIds);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.BOOSTER_IDS, ref BoosterIds, false);
		}
	}

	public class BoosterPurchaseResultData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// One entry per booster result, sent under BOOSTER_BOOSTERS, a different key from the
		/// BOOSTER_IDS of the request.
		/// </summary>
		public PurchaseResultEntry[] Purchases;

		#endregion

		//---------------------------------------------------------------------
		// Constructor
		
		public BoosterPurchaseResultData()
		{
		}

		public BoosterPurchaseResultData(PurchaseResultEntry[] purchases)
		{
			Purchases = purchases;
		}

		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteObject<PurchaseResultEntry>(JsonFields.BOOSTER_BOOSTERS, Purchases);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.BOOSTER_BOOSTERS, ref Purchases, false);
		}

		#region Data classes

		/// <summary>
		/// Pairs a booster id with its error so that one batch can report an outcome for each
		/// booster.
		/// </summary>
		public class PurchaseResultEntry : IJsonSerializable
		{
			#region Public data

			public BackendError Error;
			public int BoosterId;

			#endregion
			
			//-----------------------------------------------------------------
			// Constructor

			public PurchaseResultEntry()
			{
			}

			/// <summary>
			/// Parameter order is booster id then error, the opposite of the field declaration
			/// order.
			/// </summary>
			public PurchaseResultEntry(int boosterId, BackendError error)
			{
				Error = error;
				BoosterId = boosterId;
			}

			//-----------------------------------------------------------------
			// Public methods
			
			public void Serialize(IJsonSerializer serializer)
			{
				// The error is written as its integer value, while Deserialize reads it straight
				// into the BackendError field through TrySetValue.
				serializer.WriteValue(JsonFields.ERROR, (int)Error);
				serializer.WriteValue(JsonFields.ID, BoosterId);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.ERROR, ref Error);
				jsonObject.TrySetValue(JsonFields.ID, ref BoosterId);
			}
		}

		#endregion
	}

	//-------------------------------------------------------------------------
	// Toplist stylista
	//-------------------------------------------------------------------------
	
	public class ToplistStylistaRankResultData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// Each ranked user carries rank, course and fan count plus flattened user data; the array
		/// goes under USER_LIST, the same key the model toplist uses.
		/// </summary>
		public UserResultEntry[] RankedUsers;

		#endregion

		//---------------------------------------------------------------------
		// Constructor
		
		public ToplistStylistaRankResultData()
		{
		}

		public ToplistStylistaRankResultData(UserResultEntry[] rankedUsers)
		{
			RankedUsers = rankedUsers;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteObject<UserResultEntry>(JsonFields.USER_LIST, RankedUsers);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.USER_LIST, ref RankedUsers, false);
		}

		#region Data classes

		/// <summary>
		/// A different type from ToplistModelRankResultData.UserResultEntry despite the shared
		/// name; this one holds Fans where the other holds TimesUsed.
		/// </summary>
		public class UserResultEntry : IJsonSerializable
		{
			#region Public data

			public int Rank;
			public int Course;
			public int Fans;
			
			public BasicUserData BasicUser;

			#endregion

			//-----------------------------------------------------------------
			// Constructor
			
			public UserResultEntry()
			{
			}

			/// <summary>
			/// BasicUser is built from the full user data and look slot, as in ModelEntry.
			/// </summary>
			public UserResultEntry(int rank, int course, int fans, UserData userData, UserLookSlot lookSlot)
			{
				Rank = rank;
				Course = course;
				Fans = fans;
				BasicUser = new BasicUserData(userData, lookSlot);
			}
			
			//-----------------------------------------------------------------
			// Public methods
			
			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue(JsonFields.TOPLIST_RANK, Rank);
				serializer.WriteValue(JsonFields.TOPLIST_COURSE, Course);
				serializer.WriteValue(JsonFields.TOPLIST_STYLISTA_FANS, Fans);
				
				// Writes the user data into this same object after the three toplist keys, so it
				// shares the object with TOPLIST_RANK, TOPLIST_COURSE and TOPLIST_STYLISTA_FANS.
				BasicUser.Serialize(serializer);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.TOPLIST_RANK, ref Rank);
				jsonObject.TrySetValue(JsonFields.TOPLIST_COURSE, ref Course);
				jsonObject.TrySetValue(JsonFields.TOPLIST_STYLISTA_FANS, ref Fans);
				
				// Replaced with a fresh instance filled from the same flat object.
				BasicUser = new BasicUserData();
				BasicUser.Deserialize(jsonObject);
			}
		}

		#endregion
	}
	
	//-------------------------------------------------------------------------
	// Toplist model
	//-------------------------------------------------------------------------
	
	public class ToplistModelRankResultData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// Uses the same USER_LIST key as the stylista toplist; the two result types differ only in
		/// the third field of their entries.
		/// </summary>
		public UserResultEntry[] RankedUsers;

		#endregion

		//---------------------------------------------------------------------
		// Constructor
		
		public ToplistModelRankResultData()
		{
		}

		public ToplistModelRankResultData(UserResultEntry[] rankedUsers)
		{
			RankedUsers = rankedUsers;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteObject<UserResultEntry>(JsonFields.USER_LIST, RankedUsers);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.USER_LIST, ref RankedUsers, false);
		}

		#region Data classes

		/// <summary>
		/// Same layout as the stylista entry, with TimesUsed in place of Fans under
		/// TOPLIST_MODEL_TIMES_USED.
		/// </summary>
		public class UserResultEntry : IJsonSerializable
		{
			#region Public data

			public int Rank;
			public int Course;
			public int TimesUsed;
			
			public BasicUserData BasicUser;

			#endregion

			//-----------------------------------------------------------------
			// Constructor
			
			public UserResultEntry()
			{
			}

			public UserResultEntry(int rank, int course, int timesUsed, UserData userData, UserLookSlot lookSlot)
			{
				Rank = rank;
				Course = course;
				TimesUsed = timesUsed;
				BasicUser = new BasicUserData(userData, lookSlot);
			}
			
			//-----------------------------------------------------------------
			// Public methods
			
			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue(JsonFields.TOPLIST_RANK, Rank);
				serializer.WriteValue(JsonFields.TOPLIST_COURSE, Course);
				serializer.WriteValue(JsonFields.TOPLIST_MODEL_TIMES_USED, TimesUsed);
				
				// Flattened into this entry's object, as in the stylista toplist.
				BasicUser.Serialize(serializer);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.TOPLIST_RANK, ref Rank);
				jsonObject.TrySetValue(JsonFields.TOPLIST_COURSE, ref Course);
				jsonObject.TrySetValue(JsonFields.TOPLIST_MODEL_TIMES_USED, ref TimesUsed);
				
				BasicUser = new BasicUserData();
				BasicUser.Deserialize(jsonObject);
			}
		}

		#endregion
	}
	
	//-------------------------------------------------------------------------
	// Feed get batch
	//-------------------------------------------------------------------------

	public class FeedGetBatchResultData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// The batch is an array of FeedEntry objects under FEED_ENTRIES.
		/// </summary>
		public FeedEntry[] FeedEntries;

		#endregion

		//---------------------------------------------------------------------
		// Constructor
		
		public FeedGetBatchResultData()
		{
		}

		public FeedGetBatchResultData(FeedEntry[] feedEntry)
		{
			FeedEntries = feedEntry;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteObject<FeedEntry>(JsonFields.FEED_ENTRIES, FeedEntries);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.FEED_ENTRIES, ref FeedEntries, false);
		}

		#region Data classes

		/// <summary>
		/// Nesting goes three levels deep: a batch of entries, each entry an array of showcases,
		/// and each showcase with its owner and snapshot users.
		/// </summary>
		public class FeedEntry : IJsonSerializable
		{
			#region Public data

			/// <summary>
			/// Nothing in this class fixes the array's length; it is written and read as a plain
			/// array of FeedShowcase under FEED_SHOWCASE_PAIR.
			/// </summary>
			public FeedShowcase[] ShowcasePair;

			#endregion

			//-----------------------------------------------------------------
			// Constructor
			
			public FeedEntry()
			{
			}

			public FeedEntry(FeedShowcase[] showcasePair)
			{
				ShowcasePair = showcasePair;
			}
			
			//-----------------------------------------------------------------
			// Public methods
			
			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteObject<FeedShowcase>(JsonFields.FEED_SHOWCASE_PAIR, ShowcasePair);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetArray(JsonFields.FEED_SHOWCASE_PAIR, ref ShowcasePair, false);
			}

			#region Data classes

			public class FeedShowcase : IJsonSerializable
			{
				#region Public data

				/// <summary>
				/// The owner is a nested object under SHOWCASE_OWNER, unlike the flattened
				/// BasicUserData in ModelEntry and the toplist entries.
				/// </summary>
				public BasicUserData ShowcaseOwner;
				public int ShowcaseID;
				public int ShowcaseLikes;
				public int EventID;
				/// <summary>
				/// Snapshot data for the users shown in this showcase, written as an array of
				/// objects under FEED_USERS.
				/// </summary>
				public SnapshotUserData[] Users;

				#endregion

				//-------------------------------------------------------------
				// Constructor
				
				public FeedShowcase()
				{
				}

				/// <summary>
				/// Takes an already built BasicUserData, not UserData and a look slot as the other
				/// entry constructors here do.
				/// </summary>
				public FeedShowcase(BasicUserData showcaseOwner, int showcaseID, int showcaseLikes, int eventID, SnapshotUserData[] users)
				{
					ShowcaseOwner = showcaseOwner;
					ShowcaseID = showcaseID;
					ShowcaseLikes = showcaseLikes;
					EventID = eventID;
					Users = users;
					EventID = eventID;
				}
				
				//-------------------------------------------------------------
				// Public methods
				
				public void Serialize(IJsonSerializer serializer)
				{
					serializer.WriteObject(JsonFields.SHOWCASE_OWNER, ShowcaseOwner);
					serializer.WriteValue(JsonFields.SHOWCASE_ID, ShowcaseID);
					serializer.WriteValue(JsonFields.SHOWCASE_LIKES, ShowcaseLikes);
					// The event id uses FEED_EVENT_ID here, not SHOWCASE_EVENT_ID as in the start
					// classes, so feed and start payloads name it differently.
					serializer.WriteValue(JsonFields.FEED_EVENT_ID, EventID);
					serializer.WriteObject<SnapshotUserData>(JsonFields.FEED_USERS, Users);
				}

				public void Deserialize(SerializedObject jsonObject)
				{
					jsonObject.TrySetObject(JsonFields.SHOWCASE_OWNER, ref ShowcaseOwner, false);
					jsonObject.TrySetValue(JsonFields.SHOWCASE_ID, ref ShowcaseID);
					jsonObject.TrySetValue(JsonFields.SHOWCASE_LIKES, ref ShowcaseLikes);
					jsonObject.TrySetValue(JsonFields.FEED_EVENT_ID, ref EventID);
					jsonObject.TrySetArray(JsonFields.FEED_USERS, ref Users, false);
				}
			}

			#endregion

		}

		#endregion
	}

	//-------------------------------------------------------------------------
	// Feed submit
	//-------------------------------------------------------------------------

	public class FeedSubmitSendData : IJsonSerializable
	{
		#region Public data
		
		/// <summary>
		/// Showcase ids sent as a primitive int array.
		/// </summary>
		public int[] ShowcaseIds;

		#endregion

		//---------------------------------------------------------------------
		// Constructor
		
		public FeedSubmitSendData()
		{
		}

		public FeedSubmitSendData(int[] showcaseIds)
		{
			ShowcaseIds = showcaseIds;
		}
		
		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			// WriteValue handles the int array directly, and Deserialize reads it with TrySetArray
			// under the same FEED_SUBMIT_ENTRIES key.
			serializer.WriteValue(JsonFields.FEED_SUBMIT_ENTRIES, ShowcaseIds);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetArray(JsonFields.FEED_SUBMIT_ENTRIES, ref ShowcaseIds, false);
		}
	}

	/// <summary>
	/// Rewards for a feed submit, kept as five flat ints with FEED_ prefixed keys instead of
	/// reusing RewardData.
	/// </summary>
	public class FeedSubmitResultData : IJsonSerializable
	{
		#region Public data
		
		public int FansReward;
		public int CashReward;
		public int GemsReward;
		public int FameReward;
		public int RunwayTicketsReward;

		#endregion

		//---------------------------------------------------------------------
		// Constructor

		public FeedSubmitResultData()
		{
		}

		/// <summary>
		/// All five parameters are ints, so the order matters: fans, cash, gems, fame, runway
		/// tickets; swapping two still compiles but mislabels the rewards.
		/// </summary>
		public FeedSubmitResultData(int fansReward, int cashReward, int gemsReward, int fameReward, int runwayTicketsReward)
		{
			FansReward = fansReward;
			CashReward = cashReward;
			GemsReward = gemsReward;
			FameReward = fameReward;
			RunwayTicketsReward = runwayTicketsReward;
		}

		//---------------------------------------------------------------------
		// Public methods
		
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.FEED_FANS_REWARD, FansReward);
			serializer.WriteValue(JsonFields.FEED_CASH_REWARD, CashReward);
			serializer.WriteValue(JsonFields.FEED_GEMS_REWARD, GemsReward);
			serializer.WriteValue(JsonFields.FEED_FAME_REWARD, FameReward);
			serializer.WriteValue(JsonFields.FEED_RUNWAY_TICKETS_REWARD, RunwayTicketsReward);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			// Reads the same keys Serialize writes, in the same order.
			jsonObject.TrySetValue(JsonFields.FEED_FANS_REWARD, ref FansReward);
			jsonObject.TrySetValue(JsonFields.FEED_CASH_REWARD, ref CashReward);
			jsonObject.TrySetValue(JsonFields.FEED_GEMS_REWARD, ref GemsReward);
			jsonObject.TrySetValue(JsonFields.FEED_FAME_REWARD, ref FameReward);
			jsonObject.TrySetValue(JsonFields.FEED_RUNWAY_TICKETS_REWARD, ref RunwayTicketsReward);
		}
	}
}
