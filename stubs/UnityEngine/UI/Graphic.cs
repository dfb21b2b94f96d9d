// Stand-in for Unity UI: Graphic and MaskableGraphic, the base of everything visible. Nothing is drawn; they hold color and material.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Texture2D s_WhiteTexture;
		static Material s_DefaultGraphicMaterial;

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		/// <summary>What Unity hands out where a graphic has no texture of its own: a small white texture.</summary>
		protected static Texture2D whiteTexture
		{
			get
			{
				if (s_WhiteTexture == null)
				{
					s_WhiteTexture = new Texture2D(4, 4);
					s_WhiteTexture.name = "UnityWhite";
				}
				return s_WhiteTexture;
			}
		}

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultGraphicMaterial == null)
				{
					s_DefaultGraphicMaterial = new Material();
					s_DefaultGraphicMaterial.name = "Default UI Material";
				}
				return s_DefaultGraphicMaterial;
			}
		}

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Material defaultMaterial
		{
			get { return defaultGraphicMaterial; }
		}

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		public virtual Texture mainTexture
		{
			get { return whiteTexture; }
		}

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}

		public virtual void SetNativeSize()
		{
		}

		public virtual void SetAllDirty()
		{
		}

		public virtual void SetLayoutDirty()
		{
		}

		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;

		public bool maskable
		{
			get { return m_Maskable; }
			set { m_Maskable = value; }
		}
	}
}
