namespace Fashionista.States
{
	public enum HUDMenuStates
	{
		Profile,
		Feed,
		TopList,
		News,
		Friends,
		Settings,
		BuyResources,
		Placeholder
	}
}
