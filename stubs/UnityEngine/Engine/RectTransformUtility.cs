// Stand-in for Unity: RectTransformUtility. Canvases are at scale 1 here, so a rect needs no pixel adjusting.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas)
		{
			return rectTransform != null ? rectTransform.rect : new Rect();
		}
	}
}
