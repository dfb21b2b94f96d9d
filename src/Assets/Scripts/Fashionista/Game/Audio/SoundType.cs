namespace Fashionista.Game.Audio
{
	/// <summary>
	/// The types of sounds.
	/// </summary>
	public enum SoundType
	{
		/// <summary>
		/// Ambience is 0, so an unset SoundType reads as Ambience.
		/// </summary>
		Ambience,
		Button,
		Music,
		SFX
	}
}
