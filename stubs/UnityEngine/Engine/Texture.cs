// Stand-in for Unity: Texture and RenderTexture. They hold their size; nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		int textureWidth;
		int textureHeight;

		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public virtual int width
		{
			get { return textureWidth; }
			set { textureWidth = value; }
		}

		public virtual int height
		{
			get { return textureHeight; }
			set { textureHeight = value; }
		}
	}

	public class RenderTexture : Texture
	{
		bool created;

		public int depth;

		/// <summary>The texture that ReadPixels reads from; null means the screen.</summary>
		public static RenderTexture active { get; set; }

		public RenderTexture()
			: this(256, 256, 0)
		{
		}

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public bool Create()
		{
			created = true;
			return true;
		}

		public bool IsCreated()
		{
			return created;
		}

		public void Release()
		{
			created = false;
		}

		public void DiscardContents()
		{
		}
	}
}
