// Stand-in for Unity: UnityEngine.SocialPlatforms.IAchievement, what a social platform reports of an achievement.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}
}
