namespace Foundation.GUI
{
	/// <summary>
	/// CanvasManager layers, named by what they are drawn in front of.
	/// </summary>
	public static class GUIDepth
	{
		public const int INFRONT_OF_WORLD = 1;
		public const int INFRONT_OF_WIDGETS = 3;
	}
}
