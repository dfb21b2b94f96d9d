/*
 * Lists the screens, from initial loading to friends, by underscored names; values follow
 * declaration order, so inserting a member renumbers every member after it.
 */
namespace Fashionista.Metrics
{
	public enum Screens
	{
		Initial_Loading_Screen,
		Initial_Avatar_Selection,
		Tutorial_Town_City_View,
		Tutorial_Town_Dialogue,
		Tutorial_Town_Studio,
		Tutorial_Town_Basic_Store,
		Tutorial_Town_Event_Preparation,
		Tutorial_Town_Apartment,
		Tutorial_Town_Apartment_DressingRoom,
		Tutorial_Town_Apartment_MakeupRoom,
		Tutorial_Town_Apartment_Avatar_Customization,
		City_View,
		NY_Store,
		Studio,
		Apartment,
		Apartment_DressingRoom,
		Apartment_MakeupRoom,
		Apartment_Avatar_Customization,
		Event_Preparation,
		Feed,
		Friends
	}
}
