using Fashionista.Collections;
using Fashionista.Users;
using Backend.Requests;
using Backend.Users;
using Backend.Serialization;
using Fashionista.Database;

namespace Fashionista.Helpers
{
	public static class UserUtility
	{
		/// <summary>
		/// Create a new User readonly data instance with the given UserData and a LookSlot
		/// </summary>
		public static User CreateUser(BasicUserData basicUser)
		{
			// The new User holds only the given look slot.
			return new User(basicUser.UserData, new UserLookSlot[] { basicUser.LookSlot });
		}

		/// <summary>
		/// Copy the provided user data (minus all the battle data) to a new User instance
		/// and replace the LookSlot with the one specified in the argument.
		/// </summary>
		public static User CopyUser(UserData data, UserLookSlot lookslot)
		{
			UserData newData = JsonUtility.Copy(data);
			UserLookSlot newLookslot = JsonUtility.Copy(lookslot);

			// The copy carries a single look slot, so the active index must point at 0.
			newData.activeLookSlotIndex = 0;

			return new User(newData, new UserLookSlot[] { newLookslot });
		}

		/// <summary>
		/// Copy the provided user data (minus all the battle data) to a new User instance.
		/// </summary>
		public static User CopyUser(Player player)
		{
			return CopyUser(player.Data, player.ActiveLookSlot);
		}
	}
}
