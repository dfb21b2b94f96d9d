namespace Fashionista
{
    /// <summary>
    /// The modes the dressing room (DressUpState) is opened in.
    /// </summary>
    public enum DressupType
    {
        None,
        Apartment,
        Onboarding,
        Studio,
        Showcase,
        Dressing = Apartment
    }
}
