namespace Fashionista.Stores
{
    /// <summary>
    /// The kinds of stores (StorePreset.Type).
    /// </summary>
    public enum StoreType
    {
        None,
        BasicStore,
        CityStore,
        Exclusive,
        Unknown
    }
}
