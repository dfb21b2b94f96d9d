// Stand-in for the Facebook SDK (Facebook.Unity): the token of the signed-in account, made from the name that the
// setting FASHIONISTA_FACEBOOK_USER gives. UserId is digits, as the game parses it as a number: the name itself when
// it is a number, else a number made from the name.
using System.Collections.Generic;
using System.Text;

namespace Facebook.Unity
{
	public class AccessToken
	{
		internal AccessToken(string user, IEnumerable<string> permissions)
		{
			ulong id;
			UserId = ulong.TryParse(user, out id) ? id.ToString() : NumberFrom(user).ToString();
			TokenString = "stand-in-token-" + user;
			Permissions = new List<string>(permissions ?? new string[0]);
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		/// <summary>FNV-1a of the name, kept positive as a long.</summary>
		static ulong NumberFrom(string user)
		{
			ulong hash = 14695981039346656037UL;
			foreach (byte b in Encoding.UTF8.GetBytes(user))
			{
				hash = (hash ^ b) * 1099511628211UL;
			}
			return hash & long.MaxValue;
		}
	}
}
