namespace Fashionista.Transition.Internal
{
	/// <summary>
	/// The CanvasManager layers the TransitionManager puts its objects on.
	/// </summary>
	internal static class CanvasID
	{
		/// Above the HUD and the popups, below the HUD blocker layer (7)
		public const int TransitionCanvas = 6;
	}
}
