// Stand-in for Unity: UnityEngine.Audio's AudioMixer and AudioMixerSnapshot. The mixer keeps its exposed values; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

		/// <summary>The snapshot of that name (the same object for the same name).</summary>
		public AudioMixerSnapshot FindSnapshot(string name)
		{
			AudioMixerSnapshot snapshot;
			if (name == null)
			{
				return null;
			}
			if (!snapshots.TryGetValue(name, out snapshot) || snapshot == null)
			{
				snapshot = new AudioMixerSnapshot(this);
				snapshot.name = name;
				snapshots[name] = snapshot;
			}
			return snapshot;
		}

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return values.TryGetValue(name, out value);
		}

		public bool ClearFloat(string name)
		{
			return values.Remove(name);
		}
	}

	public class AudioMixerSnapshot : Object
	{
		AudioMixer mixer;

		public AudioMixerSnapshot()
		{
		}

		internal AudioMixerSnapshot(AudioMixer mixer)
		{
			this.mixer = mixer;
		}

		public AudioMixer audioMixer
		{
			get { return mixer; }
		}

		public void TransitionTo(float timeToReach)
		{
		}
	}
}
