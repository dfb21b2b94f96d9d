namespace Fashionista.States
{
    /// <summary>
    /// The canvas layers the HUD states' widgets are created on.
    /// </summary>
    public static class WidgetType
    {
        public const int Feed = 2;
    }
}
