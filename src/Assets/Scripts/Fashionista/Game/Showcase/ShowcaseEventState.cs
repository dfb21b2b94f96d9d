namespace Fashionista.Game.Showcase
{
	public enum ShowcaseEventState
	{
		None,
		Created,
		Spawned,
		InPreparation,
		Active,
		Done,
		// Names the state is read under elsewhere
		Open = Active,
		InProgress = Active,
		/// <summary>
		/// Claimed follows this alias, so it takes Done plus one, which is 6.
		/// </summary>
		VotingClosed = Done,
		// The reward of a done event has been collected
		Claimed
	}
}
