// Stand-in for Unity: Sprite, a rect of a texture with a pivot. Nothing is drawn.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D spriteTexture;
		Rect spriteRect;
		Vector2 spritePivot;
		float spritePixelsPerUnit = 100f;
		Vector4 spriteBorder;

		public Texture2D texture
		{
			get { return spriteTexture; }
		}

		public Rect rect
		{
			get { return spriteRect; }
		}

		public Rect textureRect
		{
			get { return spriteRect; }
		}

		public bool packed
		{
			get { return false; }
		}

		/// <summary>The pivot in pixels from the rect's lower left corner, as Unity gives it.</summary>
		public Vector2 pivot
		{
			get { return spritePivot; }
		}

		public float pixelsPerUnit
		{
			get { return spritePixelsPerUnit; }
		}

		public Vector4 border
		{
			get { return spriteBorder; }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			if (texture == null)
			{
				return null;
			}
			Sprite sprite = new Sprite();
			sprite.spriteTexture = texture;
			sprite.spriteRect = rect;
			sprite.spritePivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.spritePixelsPerUnit = pixelsPerUnit;
			sprite.spriteBorder = border;
			return sprite;
		}
	}
}
