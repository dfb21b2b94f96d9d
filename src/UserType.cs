/*
 * Kinds of user record; None is the zero default.
 */
namespace Backend.Users
{
	public enum UserType
	{
		None,
		User,
		Npc,
		StoryNpc
	}
}
