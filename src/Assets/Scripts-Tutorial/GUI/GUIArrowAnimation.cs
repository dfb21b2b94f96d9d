/*
 * Loops a UI element through keyframes of scale and anchored-position offset, easing between each
 * pair along a smoothstep curve. Update advances one shared timer. When the timer passes the
 * current entry of intervals, it restarts, the interval index steps on, and SizeLogic and
 * PositionLogic each move to their next pair of keyframes. Sizes and positions wrap around their
 * own lengths independently, but they share the interval index and the timer.
 */
using UnityEngine;

namespace Fashionista.GUI.Tutorial {
    public class GUIArrowAnimation : MonoBehaviour {
        #region Const Declarations
        #endregion

        #region Vars
        [SerializeField]
        private bool local = false;
        [SerializeField]
        private Vector3[] sizes;
        [SerializeField]
        private Vector3[] positions;
        [SerializeField]
        private float[] intervals;

        /// <summary>
        /// Seconds since the current segment began. Once it passes the interval, it is zeroed
        /// before the lerp in the same frame, so the lerp fraction stays between 0 and 1.
        /// </summary>
        private float internalTimer = 0f;

        private int previousSizeIndex = 0;
        private int nextSizeIndex = 1;
        
        private int previousPositionIndex = 0;
        private int nextPositionIndex = 1;

        private int intervalIndex = 0;

        private bool update = false;

        private RectTransform myTransform;
        private Vector3 originalPosition;
        #endregion
        
        private void Start() {
            // We need to assume that we are a direct child of a canvas
            myTransform = transform as RectTransform;

            originalPosition = (Vector3)myTransform.anchoredPosition;

            // With local set, each position is converted once, at start, from this element's local
            // space into the parent's space, where anchored offsets are added.
            if (local) {
                for (int i = 0; i < positions.Length; i++) {
                    positions[i] = transform.parent.InverseTransformVector(transform.TransformVector(positions[i]));
                }
            }
        }

        private void Update() {
            if (intervals == null) {
                return;
            }

            internalTimer += Time.deltaTime;

            // Since we are using the ping-pong effect, we are restarting the animation
            // on both inputs e.g. previous input and next input
            // Meaning we can use the interval length as a base, not the interval length divided by two
            if (internalTimer > intervals[intervalIndex]) {
                // We reset the ping-pong effect now
                update = true;

                internalTimer = 0f;
            }

            if (update) {
                // Example: with intervals {1, 2}, once the timer passes 1 it restarts and the
                // index becomes 1. The next segment then lasts 2 seconds before the index wraps
                // back to 0.
                intervalIndex = (intervalIndex < intervals.Length - 1) ? intervalIndex + 1 : 0;
            }

            if (sizes != null) {
                SizeLogic();
            }
            
            if (positions != null) {
                PositionLogic();
            }

            update = false;
        }

        private void SizeLogic() {
            if (update) {
                previousSizeIndex = nextSizeIndex;
                nextSizeIndex = (nextSizeIndex < sizes.Length - 1) ? nextSizeIndex + 1 : 0;
            }

            myTransform.localScale = SmoothStep(sizes[previousSizeIndex], sizes[nextSizeIndex]);
        }

        private void PositionLogic() {
            if (update) {
                previousPositionIndex = nextPositionIndex;
                nextPositionIndex = (nextPositionIndex < positions.Length - 1) ? nextPositionIndex + 1 : 0;
            }

            // Keyframe positions are offsets from the starting anchored position. The Vector3 sum
            // loses z when it is assigned to the 2D anchored position.
            myTransform.anchoredPosition = originalPosition + SmoothStep(positions[previousPositionIndex], positions[nextPositionIndex]);
        }

        private Vector3 SmoothStep(Vector3 current, Vector3 next) {
            return Vector3.Lerp(current, next, Mathf.SmoothStep(0f, 1f, internalTimer/intervals[intervalIndex]));
        }
    }
}
