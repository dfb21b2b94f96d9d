namespace Fashionista.States
{
    /// <summary>
    /// How UserManager.LoadOrCreatePlayer came by the local player.
    /// </summary>
    public enum PlayerCreationResult
    {
        Loaded,     // from the save files
        Created     // new, as none was saved
    }
}
