// Stand-in for the Google Play Games plugin (GooglePlayGames): one achievement of the signed-in account, as
// LoadAchievements answers it; complete at 100 percent.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	class PlayGamesAchievement : IAchievement
	{
		public PlayGamesAchievement(string id, double percentCompleted)
		{
			this.id = id;
			this.percentCompleted = percentCompleted;
		}

		public string id { get; set; }
		public double percentCompleted { get; set; }

		public bool completed
		{
			get { return percentCompleted >= 100.0; }
		}
	}
}
