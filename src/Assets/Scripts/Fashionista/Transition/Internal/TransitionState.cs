namespace Fashionista.Transition.Internal
{
	/// <summary>
	/// The direction the TransitionManager is fading in, if any.
	/// </summary>
	internal enum TransitionState
	{
		None,
		In,
		Out
	}
}
