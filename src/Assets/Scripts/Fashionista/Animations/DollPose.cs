/*
 * Numbers the fifteen doll poses from 1 to 15; zero names no pose.
 */
namespace Fashionista.Animations
{
	public enum DollPose
	{
		Pose01 = 1,
		Pose02,
		Pose03,
		Pose04,
		Pose05,
		Pose06,
		Pose07,
		Pose08,
		Pose09,
		Pose10,
		Pose11,
		Pose12,
		Pose13,
		Pose14,
		Pose15
	}
}
