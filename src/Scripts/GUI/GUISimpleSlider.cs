/*
 * Stretches a bar between two anchor transforms. The background and overlay rects are pivoted at
 * their left centre, placed on `from` and rotated to point at `target`. The background spans the
 * full distance, and the overlay's width is Value times that distance. Layout is deferred to the
 * end of the first frame so the anchors have settled positions.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI
{
    public class GUISimpleSlider : MonoBehaviour
    {
        [SerializeField]
        private RectTransform backgroundImage;
        [SerializeField]
        private RectTransform overlayImage;
        [SerializeField]
        private RectTransform from;
        [SerializeField]
        private RectTransform target;

        private float maxWidth;
        /// <summary>
        /// A fraction where 0 is empty and 1 is full. Mathf.Lerp clamps it, so values below 0 give
        /// width 0 and values above 1 give maxWidth.
        /// </summary>
        private float value;

        public float Value
        {
            get { return value; }
        }

        public int Index { get; set; } 

        private void Start()
        {
            StartCoroutine(InitAfterDelay());
        }

        private IEnumerator InitAfterDelay()
        {
            yield return new WaitForEndOfFrame();

            CalculateSizeAndPosition();
        }

        private void CalculateSizeAndPosition()
        {
            overlayImage.pivot = new Vector2(0, 0.5f);
            backgroundImage.pivot = new Vector2(0, 0.5f);

            Vector3 fromPos = from.position;
            Vector3 targetPos = target.position;

            overlayImage.position = fromPos;
            backgroundImage.position = fromPos;

            // The distance is measured in the overlay's local space, so maxWidth is in the same
            // units as sizeDelta.
            Vector3 localFrom = overlayImage.InverseTransformPoint(fromPos);
            Vector3 localTarget = overlayImage.InverseTransformPoint(targetPos);
            maxWidth = Vector2.Distance(localFrom, localTarget);

            // This is the screen-space angle from `from` to `target`. For example, dx = 10 and dy
            // = 10 gives 45 degrees, and a target straight to the right gives 0.
            float angle = Mathf.Atan2(targetPos.y - fromPos.y, targetPos.x - fromPos.x) * Mathf.Rad2Deg;
            overlayImage.localRotation = Quaternion.Euler(0, 0, angle);
            backgroundImage.localRotation = Quaternion.Euler(0, 0, angle);

            CalculateSize(backgroundImage, 1);
            CalculateSize(overlayImage, value);
        }

        /// <summary>
        /// Before the deferred layout runs, maxWidth is 0, so the overlay stays at width 0.
        /// CalculateSizeAndPosition then reapplies the stored value.
        /// </summary>
        public void SetValue(float value)
        {
            if (this.value == value)
            {
                return;
            }

            this.value = value;
            CalculateSize(overlayImage, value);
        }

        private void CalculateSize(RectTransform rect, float value)
        {
            Vector2 size = rect.sizeDelta;
            size.x = Mathf.Lerp(0f, maxWidth, value);
            rect.sizeDelta = size;
        }
    }
}
