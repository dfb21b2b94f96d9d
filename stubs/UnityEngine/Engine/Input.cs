// Stand-in for Unity: Input. No key is ever pressed, except through SimulateKeyDown (the stand-in's own, for the device
// stand-in and the tests); nothing touches the screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly Dictionary<KeyCode, int> pressedOnFrame = new Dictionary<KeyCode, int>();

		/// <summary>
		/// The stand-in's own: presses the key during the next frame (GetKeyDown and GetKey answer true then) and releases it
		/// the frame after (GetKeyUp answers true then).
		/// </summary>
		public static void SimulateKeyDown(KeyCode key)
		{
			pressedOnFrame[key] = Time.frameCount + 1;
		}

		/// <summary>The stand-in's own: forgets every simulated key.</summary>
		public static void ClearSimulatedKeys()
		{
			pressedOnFrame.Clear();
		}

		static int PressedFrame(KeyCode key)
		{
			int frame;
			return pressedOnFrame.TryGetValue(key, out frame) ? frame : -2;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return PressedFrame(key) == Time.frameCount;
		}

		public static bool GetKey(KeyCode key)
		{
			return PressedFrame(key) == Time.frameCount;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return PressedFrame(key) + 1 == Time.frameCount;
		}

		public static bool anyKeyDown
		{
			get
			{
				foreach (int frame in pressedOnFrame.Values)
				{
					if (frame == Time.frameCount)
					{
						return true;
					}
				}
				return false;
			}
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}
	}
}
