using System;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Conversions between dates and the unix time (seconds since 1970-01-01 UTC) that the backend and the save files use.
	/// </summary>
	public static class DateTimeUtility
	{
		private static readonly DateTime unixZero = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// The start of unix time; stands for "never" in the game's data.
		/// </summary>
		public static DateTime UnixZero()
		{
			return unixZero;
		}

		public static DateTime FromUnixTime(long seconds)
		{
			return unixZero.AddSeconds(seconds);
		}

		public static long ToUnixTime(DateTime dateTime)
		{
			if (dateTime.Kind == DateTimeKind.Local)
			{
				dateTime = dateTime.ToUniversalTime();
			}

			return (long)Math.Floor((dateTime - unixZero).TotalSeconds);
		}
	}
}
