namespace Fashionista.SocialPlatform
{
    /// <summary>
    /// The outcome of connecting a social account to the game user.
    /// </summary>
    public enum SocialConnectStatus
    {
        UserConnected,
        SwitchUser,
        AlreadyConnected,
        AuthFailed,
        ErrorRequest,
        ErrorBackend,
        ErrorPlatform,
        Connected = UserConnected,
        Success = UserConnected,
        Failed = ErrorPlatform
    }
}
