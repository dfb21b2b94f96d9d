/*
 * Numbers button kinds explicitly, with None at -1 so that 0 is Apartment; CovergirlBeauty is 28,
 * after Events, not next to CovergirlFashion at 23.
 */
namespace Fashionista.Game
{
	public enum ButtonType
	{
		None = -1,
		Apartment = 0,
		Agency = 1,
		Airport = 2,
		Customization = 3,
		ColorSelection = 4,
		Dressup = 5,
		Makeup = 6,
		Studio = 7,
		Store = 8,
		Showcase = 9,
		Story = 10,
		World = 11,
		BuyResource = 12,
		Feed = 13,
		Friends = 14,
		News = 15,
		Profile = 16,
		Settings = 17,
		Toplist = 18,
		ScrollView = 19,
		LevelUp = 20,
		WalkTheRunwayBooster = 21,
		ModelingReward = 22,
		CovergirlFashion = 23,
		Tailor = 24,
		BasicStore = 25,
		RunwayParticipation = 26,
		Events = 27,
		CovergirlBeauty = 28
	}
}
