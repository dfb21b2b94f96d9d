// Stand-in for Unity UI: canvas helpers, masks and text effects. They hold their settings; nothing is drawn or masked.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight,
			Expand,
			Shrink
		}

		[SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] float m_MatchWidthOrHeight;
		[SerializeField] float m_ReferencePixelsPerUnit = 100f;

		public ScaleMode uiScaleMode
		{
			get { return m_UiScaleMode; }
			set { m_UiScaleMode = value; }
		}

		public float scaleFactor
		{
			get { return m_ScaleFactor; }
			set { m_ScaleFactor = Mathf.Max(0.01f, value); }
		}

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}

		public ScreenMatchMode screenMatchMode
		{
			get { return m_ScreenMatchMode; }
			set { m_ScreenMatchMode = value; }
		}

		public float matchWidthOrHeight
		{
			get { return m_MatchWidthOrHeight; }
			set { m_MatchWidthOrHeight = value; }
		}

		public float referencePixelsPerUnit
		{
			get { return m_ReferencePixelsPerUnit; }
			set { m_ReferencePixelsPerUnit = value; }
		}
	}

	public class GraphicRaycaster : UIBehaviour
	{
		[SerializeField] bool m_IgnoreReversedGraphics = true;

		public bool ignoreReversedGraphics
		{
			get { return m_IgnoreReversedGraphics; }
			set { m_IgnoreReversedGraphics = value; }
		}
	}

	public class Mask : UIBehaviour
	{
		[SerializeField] bool m_ShowMaskGraphic = true;

		public bool showMaskGraphic
		{
			get { return m_ShowMaskGraphic; }
			set { m_ShowMaskGraphic = value; }
		}

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		public virtual bool MaskEnabled()
		{
			return IsActive();
		}
	}

	public class RectMask2D : UIBehaviour
	{
		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	public class Shadow : UIBehaviour
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; }
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set { m_EffectDistance = value; }
		}

		public bool useGraphicAlpha
		{
			get { return m_UseGraphicAlpha; }
			set { m_UseGraphicAlpha = value; }
		}

		public Graphic graphic
		{
			get { return GetComponent<Graphic>(); }
		}
	}

	public class Outline : Shadow
	{
	}
}
