namespace Fashionista.Helpers
{
    public interface IResetable
    {
        void Reset ();
    }
}
