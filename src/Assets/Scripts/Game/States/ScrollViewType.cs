namespace Fashionista.States
{
    /// <summary>
    /// The canvas layer a state's bottom scroll view is placed on.
    /// </summary>
    public enum ScrollViewType
    {
        Store_Tailor = 2
    }
}
