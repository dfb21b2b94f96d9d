/*
 * Serializer modes; Normal is zero and is ISaveManager's default save mode.
 */
namespace Backend.Serialization
{
	public enum JsonSerializerMode
	{
		Normal,
		SkipWriteRoot
	}
}
