// Stand-in for Unity: the immediate-mode GUI (GUI, GUIStyle, GUIStyleState) and Gizmos. Nothing is drawn.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle = FontStyle.Normal;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public bool richText = true;
	}

	public static class GUI
	{
		/// <summary>Whether a control changed its value; no control takes input here, so it stays as last set.</summary>
		public static bool changed;

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name)
		{
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling)
		{
		}
	}
}
