// Stand-in for Unity: Canvas and CanvasGroup. They hold their settings; nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public int sortingOrder;
		public bool overrideSorting;
		public string sortingLayerName = "Default";
		public float planeDistance = 100f;
		public float scaleFactor = 1f;
		public float referencePixelsPerUnit = 100f;
		public bool pixelPerfect;

		/// <summary>The screen, or the camera's view when the canvas is drawn by one.</summary>
		public Rect pixelRect
		{
			get
			{
				if (renderMode != RenderMode.ScreenSpaceOverlay && worldCamera != null)
				{
					return worldCamera.pixelRect;
				}
				return new Rect(0f, 0f, Screen.width, Screen.height);
			}
		}

		public bool isRootCanvas
		{
			get { return transform == null || transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas[] canvases = GetComponentsInParent<Canvas>(true);
				return canvases.Length > 0 ? canvases[canvases.Length - 1] : this;
			}
		}

		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
