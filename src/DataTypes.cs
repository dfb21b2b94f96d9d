/*
 * Tags for value kinds: numeric primitives, string, bool, date, time span, object.
 */
namespace Backend.Serialization
{
	public enum DataTypes
	{
		Byte,
		SByte,
		Int16,
		Int32,
		Int64,
		Uint16,
		Uint32,
		Uint64,
		Float,
		Double,
		Decimal,
		String,
		Bool,
		DateTime,
		TimeSpan,
		Object
	}
}
