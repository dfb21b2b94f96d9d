// Stand-in for Unity: AudioClip, a sound asset without samples. Nothing is played.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length
		{
			get { return 0f; }
		}

		public int samples
		{
			get { return 0; }
		}

		public int channels
		{
			get { return 1; }
		}

		public int frequency
		{
			get { return 44100; }
		}
	}
}
