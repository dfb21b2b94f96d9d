namespace Fashionista.Game.Showcase
{
	public enum ShowcaseEventState
	{
		None,
		Created,
		Spawned,
		InPreparation,
		Active,
		Done
	}
}
