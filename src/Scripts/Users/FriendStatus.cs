namespace Fashionista.Users
{
    /// <summary>
    /// How another user stands to the local player.
    /// </summary>
    public enum FriendStatus
    {
        None,
        Pending,    // the local player asked them
        Requested,  // they asked the local player
        Friend,
        Self
    }
}
