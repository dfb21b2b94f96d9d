namespace Fashionista.SocialPlatform
{
    /// <summary>
    /// The outcome of looking up the game user id of a social account.
    /// </summary>
    public enum UserIdRequestResult
    {
        Ok,
        UserNotFound,
        ErrorRequest,
        ErrorBackend,
        Success = Ok
    }
}
