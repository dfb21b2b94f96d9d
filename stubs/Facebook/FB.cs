// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in service, not rebuilt. Init completes at once. A login
// answers as the account that the setting FASHIONISTA_FACEBOOK_USER names (its user id and token are made from that
// name), or as cancelled when the setting is empty. Graph calls (API) answer with an error: there is no network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		POST
	}

	public static class FB
	{
		const string UserSetting = "FASHIONISTA_FACEBOOK_USER";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string user = Environment.GetEnvironmentVariable(UserSetting);
			LoginResult result;
			if (string.IsNullOrEmpty(user))
			{
				result = new LoginResult(null);
				result.Cancelled = true;
				result.Set("cancelled", true);
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken(user, permissions);
				result = new LoginResult(AccessToken.CurrentAccessToken);
				result.Set("user_id", result.AccessToken.UserId);
				result.Set("access_token", result.AccessToken.TokenString);
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			GraphResult result = new GraphResult();
			result.Error = "The Facebook stand-in makes no Graph calls: " + method + " " + query;
			result.Set("error", result.Error);
			if (callback != null)
			{
				callback(result);
			}
		}
	}
}
