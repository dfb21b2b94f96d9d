namespace Fashionista.Metrics
{
	/// <summary>
	/// All available checkpoints.
	/// </summary>
	public enum PlayerCheckpoint
	{
		/// <summary>
		/// SlidesComplete is 0, and values follow declaration order to TutorialNode at 5.
		/// </summary>
		SlidesComplete,
		AvatarPresetChosen,
		HairTutorial,
		WardrobeTutorial,
		UsernameChosen,
		TutorialNode,
	}
}
