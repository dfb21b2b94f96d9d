using UnityEngine;
using UnityEngine.Events;

namespace Fashionista.GUI.Helpers {
	/// <summary>
	/// This is not a component, so the owner must call Update every frame.
	/// </summary>
	public class GUILerp {
		// Tracker variable
		public bool IsLerping { get; private set; }

		public Vector2 LerpStart { get; set; }
		public Vector2 LerpTarget { get; set; }
		public UnityAction LerpCallback { get; set; }
		

		private RectTransform lerpRect;
		private float lerpDuration;
		private float lerpTime;

		public GUILerp(RectTransform rect, Vector2 start, Vector2 target, float duration, UnityAction callback = null) {
			lerpRect = rect;
			LerpStart = start;
			LerpTarget = target;
			lerpDuration = duration;
			LerpCallback = callback;
			lerpTime = 0f;
			IsLerping = true;
		}

		public void Update() {
			// Check if the object is currently lerping
			if (IsLerping == true) {

				lerpTime += Time.deltaTime;

				float t = lerpTime / lerpDuration;

				// Manage lerping for the x and y positions
				lerpRect.anchoredPosition = Vector2.Lerp(LerpStart, LerpTarget, t);

				// Finish lerping
				if (t >= 1f) {
					// Check for lerp callback
					if (LerpCallback != null) {
						// The callback runs before IsLerping is cleared, so IsLerping still reads
						// true inside it.
						LerpCallback();
					}

					// Turn off lerping
					IsLerping = false;
				}
			}
		}
	}
}
