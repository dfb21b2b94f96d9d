/*
 * A User that also carries a FriendStatus, which it writes to and reads from JSON under
 * JsonFields.STATUS before the base user fields. Both full constructors build the base from user
 * data and a single look slot.
 */
using System;
using Backend.Serialization;
using JetBrains.Annotations;
using Fashionista.Collections;

namespace Fashionista.Users
{
    [UsedImplicitly]
    public class Friend : User, IJsonSerializable
    {
        public FriendStatus Status { get; private set; }

        public Friend()
        {
        }

        public Friend(FriendStatus status, Backend.Users.UserData userData, UserLookSlot lookSlot)
            : base(userData, new[] { lookSlot })
        {
            Status = status;
        }

        /// <summary>
        /// Copies only look slot 1 from the source user into the new friend.
        /// </summary>
        public Friend(FriendStatus status, User user)
            : base(user.Data, new[] { user.GetLookSlot(1) })
        {
            Status = status;
        }

        public void SetStatus(FriendStatus status)
        {
            Status = status;
        }

        public override void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.STATUS, (Int32)Status);
            base.Serialize(serializer);
        }

        /// <summary>
        /// A missing STATUS field leaves intStatus at 0, so Status becomes the enum's zero value.
        /// </summary>
        public override void Deserialize(SerializedObject jsonObject)
        {
            int intStatus = 0;
            jsonObject.TrySetValue(JsonFields.STATUS, ref intStatus);
            Status = (FriendStatus) intStatus;
            
            base.Deserialize(jsonObject);
        }
    }
}
