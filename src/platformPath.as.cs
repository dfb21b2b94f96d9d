/// <summary>
/// Platform identifiers; Undefined is zero, the default value.
/// </summary>
public enum PlatformId
{
	Undefined,
	Android,
	iOS,
	Windows,
	Mac
}
