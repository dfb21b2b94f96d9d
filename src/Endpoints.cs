/*
 * String constants naming backend endpoints, one nested static class per area, with values in a
 * dotted area.action form. The prefix does not always echo the class name: Application uses app
 * and Friends uses friend. Each value is const, so it is compiled into the code that reads it, and
 * callers in other assemblies must be rebuilt after a value changes.
 */
namespace Backend.Requests
{
	public static class Endpoints
	{
		public static class Ad
		{
			public const string POLL = "ad.poll";
		}

		public static class Agency
		{
			public const string GET_BATCH = "agency.get_batch";
			public const string SUBMIT = "agency.submit";
			public const string GET_RATED = "agency.get_rated";
			public const string COLLECT = "agency.collect";
		}

		/// <summary>
		/// The prefix here is app, not application.
		/// </summary>
		public static class Application
		{
			public const string VERSIONS = "app.versions";
		}

		public static class Collection
		{
			public const string LAUNCH = "collection.launch";
			public const string COLLECT = "collection.collect";
		}

		public static class Energy
		{
            public const string COLLECT = "energy.collect";
			public const string USE_REFILL = "energy.use_refill";
		}

		public static class Enlistment
		{
			public const string ENLIST = "enlistment.enlist";
			public const string COLLECT = "enlistment.collect";
		}
		/// <summary>
		/// The beauty variants mirror GET_BATCH and SUBMIT with a _beauty suffix.
		/// </summary>
		public static class Feed
		{
			public const string GET_BATCH = "feed.get_batch";
			public const string SUBMIT = "feed.submit";
			public const string GET_BATCH_BEAUTY = "feed.get_batch_beauty";
			public const string SUBMIT_BEAUTY = "feed.submit_beauty";
		}

		/// <summary>
		/// These values use the singular prefix friend.
		/// </summary>
		public static class Friends
		{
			public const string RECOMMENDED = "friend.recommended";
			public const string ADD = "friend.add";
			public const string REMOVE = "friend.remove";
			public const string GET = "friend.get";
			public const string SEARCH = "friend.search";
		}

		public static class Item
		{
			public const string RECYCLE = "item.recycle";
			public const string UPGRADE = "item.upgrade";
		}

		public static class News
		{
			/// <summary>
			/// The constant is named ADMIN_NEWS, but its value's action is get.
			/// </summary>
			public const string ADMIN_NEWS = "news.get";
		}

		public static class Payment
		{
			public const string BUY_PACKAGE = "payment.buy_package";
			/// <summary>
			/// REPORT_ERROR maps to payment.error, not payment.report_error.
			/// </summary>
			public const string REPORT_ERROR = "payment.error";
		}

		public static class Showcase
		{
			public const string AVAILABLE_MODELS = "showcase.available_models";
			public const string START = "showcase.start";
			public const string COLLECT = "showcase.collect";
			/// <summary>
			/// This is the only value with three dotted parts, and it extends showcase.collect.
			/// Code that splits these values on dots must not assume two parts.
			/// </summary>
			public const string COLLECT_AD = "showcase.collect.ad";
			public const string NEW_EVENT = "showcase.new_event";
			public const string SHARE_FACEBOOK = "showcase.share_facebook";
			public const string LIKES = "showcase.likes";
		}

        public static class Story
        {
			public const string COLLECT = "story.collect";
        }

		/// <summary>
		/// This is the largest group, and the CONNECT values share names with AuthType's Facebook,
		/// GameCenter and GooglePlay, though nothing here links them.
		/// </summary>
		public static class User
		{
			public const string WHO_AM_I = "user.who_am_i";
			public const string REGISTER_DEVICE = "user.register_device";
			public const string REGISTER_USERNAME = "user.register_username";
			public const string REPLACE_DEVICE_ID = "user.replace_device_id";
			public const string ME = "user.me";
			public const string SYNC = "user.sync";
			public const string PREFETCH = "user.prefetch";
			public const string RESTORE = "user.restore";
			public const string ADD_STAT = "user.add_stat";
			public const string CONNECT_FACEBOOK = "user.connect_facebook";
			public const string CONNECT_GAMECENTER = "user.connect_gamecenter";
            /// <summary>
            /// The value joins googleplay into one word, unlike the constant's name.
            /// </summary>
            public const string CONNECT_GOOGLE_PLAY = "user.connect_googleplay";
			public const string LIKE_USER = "user.like_user";
		}

	}
}
