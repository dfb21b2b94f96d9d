// Stand-in for Unity: AudioSource and AudioListener. They keep their settings and whether they play; nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing;
		bool paused;

		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;

		/// <summary>True from Play until Stop (or Pause): the clip never ends by itself here.</summary>
		public bool isPlaying
		{
			get { return playing && !paused; }
		}

		public void Play()
		{
			playing = true;
			paused = false;
			time = 0f;
		}

		public void Play(ulong delay)
		{
			Play();
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		public void Pause()
		{
			paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
