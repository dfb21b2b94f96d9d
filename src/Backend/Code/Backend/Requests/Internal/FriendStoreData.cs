/*
 * Pairs a friend's status code with that friend's user data and look slot.
 */
using Backend.Users;
using Fashionista.Collections;

namespace Backend.Requests.Internal
{
	public class FriendStoreData
	{
		public FriendStoreData(int status, UserData userData, UserLookSlot lookSlot)
		{
			Status = status;
			UserData = userData;
			LookSlot = lookSlot;
		}

		public int Status;
		public UserData UserData;
		public UserLookSlot LookSlot;
	}
}
