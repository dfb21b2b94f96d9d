using Backend.Users;
using Backend.Serialization;
using Fashionista.Users;

namespace Fashionista.Game.Showcase
{
    /// <summary>
    /// Class is used to store and sort interesting game objects for Join the show request.
    /// </summary>
    public class EnlistedModel : IJsonSerializable
    {
        /// <summary>
        /// Used as the cache key together with the user's active look slot; 0 for fresh friend
        /// entries, -10 for the local player's own model.
        /// </summary>
        public int EnlistmentID;
        public int SortIndex;
        public User User;

        public EnlistedModel() { }

        // ctor for users with Join the show requests
        public EnlistedModel(int enlistmentID, Backend.Requests.BasicUserData basicUser)
        {
            this.EnlistmentID = enlistmentID;
            this.User = new User(basicUser.UserData, new Collections.UserLookSlot[] { basicUser.LookSlot });
            // Runs after User is assigned, because the sort index is read from the user's ID and
            // type.
            CalculateSortIndex();
        }

        // ctor for NPC's, there is not Join the show request
        public EnlistedModel(int enlistmentID, User user)
        {
            this.EnlistmentID = enlistmentID;
            this.User = user;
            CalculateSortIndex();
        }

        // ctor for inner showcase "models" (player only, including story and runway)
        public EnlistedModel(int enlistmentID, Player player)
        {
            // Does not call CalculateSortIndex; the player model is placed first directly below.
            this.EnlistmentID = enlistmentID;

            // force create lookslot copy for user
            var ud = Backend.Serialization.JsonUtility.Copy<UserData>(player.Data);
            // The copy holds only one look slot, so index 0 points at it, and the player's own
            // data keep their index.
            ud.activeLookSlotIndex = 0;
            User = new User(ud, new[] { player.ActiveLookSlot });

            // put first in sort
            SortIndex = 1;
        }

        /// <summary>
        /// Lower values sort first: 1 for the local player, 2 for a friend, otherwise type + 2.
        /// </summary>
        private void CalculateSortIndex()
        {
            Player player = UserManager.LocalPlayer;

            if (player != null && this.User.Stats.ID == player.Stats.ID) // player is always first
            {
                SortIndex = 1;
            }
            else if (Cache.FriendCache.HasFriend(this.User.Stats.ID)) // friends are second
            {
                SortIndex = 2;
            }
            else // followers and NPC's are last
            {
                // Example: type 1 gives 3, which sorts after friends at 2.
                SortIndex = User.Data.type + 2;
            }
        }

        public int GetSortValue()
        {
            return SortIndex;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.ENLISTMENT_ID, this.EnlistmentID);
            serializer.WriteValue(JsonFields.SORT_INDEX, this.SortIndex);
            // The user's fields are written into this same object beside the ID and sort index,
            // not nested.
            User.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.ENLISTMENT_ID, ref this.EnlistmentID);
            jsonObject.TrySetValue(JsonFields.SORT_INDEX, ref this.SortIndex);
            // Mirrors Serialize, where the user's fields share this object with the ID and sort
            // index.
            jsonObject.TrySetObject(string.Empty, ref this.User, false);
        }
    }
}
