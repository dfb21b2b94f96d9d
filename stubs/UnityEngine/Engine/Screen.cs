// Stand-in for Unity: Screen and TouchScreenKeyboard, a phone's portrait screen with no keyboard shown.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1080; }
		}

		public static int height
		{
			get { return 1920; }
		}

		public static float dpi
		{
			get { return 326f; }
		}
	}

	public sealed class TouchScreenKeyboard
	{
		public static bool visible
		{
			get { return false; }
		}

		public static bool isSupported
		{
			get { return false; }
		}
	}
}
