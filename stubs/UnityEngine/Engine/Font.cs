// Stand-in for Unity: Font, a named font asset. Nothing is drawn.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public int fontSize
		{
			get { return 0; }
		}

		public bool dynamic
		{
			get { return true; }
		}
	}
}
