/*
 * On start, sets this Image to its native size and rescales it to the parent canvas width, keeping
 * the aspect ratio. It then moves TargetRect to the computed edge and lengthens it by the same
 * shift.
 */
namespace Fashionista.GUI.Helpers
{
    using UnityEngine;
    using UnityEngine.UI;
    using I2.Loc;

    public class FitInScreenAndResizeTarget : MonoBehaviour
    {
        public RectTransform TargetRect;

        private RectTransform rectTransform;
        private Canvas parentCanvas;
        private Image image;

        private void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            parentCanvas = GetComponentInParent<Canvas>();
            image = GetComponent<Image>();

            image.SetNativeSize();
            // Height over width at native size: a 400×200 sprite gives 0.5, so on a 1080-wide
            // canvas it becomes 1080×540.
            var aspectRatio = rectTransform.rect.height / rectTransform.rect.width; 
            var width = (parentCanvas.transform as RectTransform).rect.width;
            rectTransform.sizeDelta = new Vector2(width, width * aspectRatio);

            var topPosition = rectTransform.rect.position.y + rectTransform.anchoredPosition.y;
            var addedOffset = topPosition - TargetRect.anchoredPosition.y;
            TargetRect.anchoredPosition = new Vector2(0, topPosition);
            TargetRect.sizeDelta = new Vector2(TargetRect.sizeDelta.x, TargetRect.sizeDelta.y + addedOffset);
        }
    }
}
