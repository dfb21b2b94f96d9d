namespace Fashionista.Transition.Internal
{
	public delegate void FadeCallback();
}
