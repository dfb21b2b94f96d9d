/*
 * Contract for types that write themselves to a serializer and read themselves back from a parsed
 * object.
 */
namespace Backend.Serialization
{
	public interface IJsonSerializable
	{
		void Serialize(IJsonSerializer serializer);
		void Deserialize(SerializedObject jsonObject);
	}
}
