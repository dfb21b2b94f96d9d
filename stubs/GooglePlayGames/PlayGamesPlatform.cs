// Stand-in for the Google Play Games plugin (GooglePlayGames): a sign-in service, not rebuilt. Authenticate succeeds
// as the account that the setting FASHIONISTA_GOOGLEPLAY_USER names, and fails when that setting is empty. The
// achievements are kept in memory, for each account.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		const string UserSetting = "FASHIONISTA_GOOGLEPLAY_USER";

		static PlayGamesPlatform instance;

		string userId;
		readonly Dictionary<string, Dictionary<string, double>> progressByUser = new Dictionary<string, Dictionary<string, double>>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			string user = Environment.GetEnvironmentVariable(UserSetting);
			userId = string.IsNullOrEmpty(user) ? null : user;
			if (callback != null)
			{
				callback(userId != null);
			}
		}

		public bool IsAuthenticated()
		{
			return userId != null;
		}

		public string GetUserId()
		{
			return userId ?? string.Empty;
		}

		public void SignOut()
		{
			userId = null;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool reported = IsAuthenticated() && !string.IsNullOrEmpty(achievementID);
			if (reported)
			{
				Dictionary<string, double> achievements = Progress();
				double old;
				achievements.TryGetValue(achievementID, out old);
				achievements[achievementID] = Math.Max(old, progress);
			}
			if (callback != null)
			{
				callback(reported);
			}
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] achievements = IsAuthenticated()
				? Progress().Select(p => (IAchievement)new PlayGamesAchievement(p.Key, p.Value)).ToArray()
				: new IAchievement[0];
			if (callback != null)
			{
				callback(achievements);
			}
		}

		Dictionary<string, double> Progress()
		{
			Dictionary<string, double> achievements;
			if (!progressByUser.TryGetValue(userId, out achievements))
			{
				achievements = new Dictionary<string, double>();
				progressByUser[userId] = achievements;
			}
			return achievements;
		}
	}
}
