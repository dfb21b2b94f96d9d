// Stand-in for Unity: Animator and AnimatorStateInfo. Nothing is animated: the animator keeps its parameters and the state
// last set through Play or CrossFade, and knows only the states set that way.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int fullPathHash;
		public int shortNameHash;
		public float normalizedTime;
		public float length;
		public float speed;
		public bool loop;

		public int nameHash
		{
			get { return fullPathHash; }
		}

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == fullPathHash || hash == shortNameHash;
		}

		public bool IsTag(string tag)
		{
			return false;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> integers = new Dictionary<int, int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly HashSet<int> knownStates = new HashSet<int>();
		readonly Dictionary<int, AnimatorStateInfo> current = new Dictionary<int, AnimatorStateInfo>();

		public float speed = 1f;
		public bool applyRootMotion;

		/// <summary>A stable hash of the name: its CRC-32, as Unity computes it.</summary>
		public static int StringToHash(string name)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(name ?? string.Empty);
			return (int)Crc32.Compute(bytes, 0, bytes.Length);
		}

		public bool isInitialized
		{
			get { return true; }
		}

		#region Parameters

		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
		}

		public void SetTrigger(int id)
		{
			triggers.Add(id);
		}

		public void ResetTrigger(string name)
		{
			ResetTrigger(StringToHash(name));
		}

		public void ResetTrigger(int id)
		{
			triggers.Remove(id);
		}

		/// <summary>Whether the trigger is set (the stand-in's, for tests: nothing consumes triggers here).</summary>
		public bool IsTriggerSet(string name)
		{
			return triggers.Contains(StringToHash(name));
		}

		public void SetBool(string name, bool value)
		{
			SetBool(StringToHash(name), value);
		}

		public void SetBool(int id, bool value)
		{
			bools[id] = value;
		}

		public bool GetBool(string name)
		{
			return GetBool(StringToHash(name));
		}

		public bool GetBool(int id)
		{
			bool value;
			return bools.TryGetValue(id, out value) && value;
		}

		public void SetInteger(string name, int value)
		{
			SetInteger(StringToHash(name), value);
		}

		public void SetInteger(int id, int value)
		{
			integers[id] = value;
		}

		public int GetInteger(string name)
		{
			return GetInteger(StringToHash(name));
		}

		public int GetInteger(int id)
		{
			int value;
			return integers.TryGetValue(id, out value) ? value : 0;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(StringToHash(name), value);
		}

		public void SetFloat(int id, float value)
		{
			floats[id] = value;
		}

		public float GetFloat(string name)
		{
			return GetFloat(StringToHash(name));
		}

		public float GetFloat(int id)
		{
			float value;
			return floats.TryGetValue(id, out value) ? value : 0f;
		}

		#endregion

		#region States

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			layer = layer < 0 ? 0 : layer;
			string shortName = stateName ?? string.Empty;
			int dot = shortName.LastIndexOf('.');
			string fullPath = dot >= 0 ? shortName : (layer == 0 ? "Base Layer." : string.Empty) + shortName;
			shortName = dot >= 0 ? shortName.Substring(dot + 1) : shortName;
			SetState(layer, StringToHash(fullPath), StringToHash(shortName), normalizedTime);
		}

		public void Play(int stateNameHash)
		{
			Play(stateNameHash, -1, float.NegativeInfinity);
		}

		public void Play(int stateNameHash, int layer)
		{
			Play(stateNameHash, layer, float.NegativeInfinity);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			SetState(layer < 0 ? 0 : layer, stateNameHash, stateNameHash, normalizedTime);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
		{
			Play(stateName, layer, normalizedTimeOffset);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration)
		{
			Play(stateHashName, -1, float.NegativeInfinity);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer)
		{
			Play(stateHashName, layer, float.NegativeInfinity);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
		{
			Play(stateHashName, layer, normalizedTimeOffset);
		}

		void SetState(int layer, int fullPathHash, int shortNameHash, float normalizedTime)
		{
			knownStates.Add(fullPathHash);
			knownStates.Add(shortNameHash);
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.fullPathHash = fullPathHash;
			info.shortNameHash = shortNameHash;
			info.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			info.speed = 1f;
			current[layer] = info;
		}

		/// <summary>True only for a state that was set through Play or CrossFade: no controller is loaded here.</summary>
		public bool HasState(int layerIndex, int stateID)
		{
			return knownStates.Contains(stateID);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			return current.TryGetValue(layerIndex, out info) ? info : new AnimatorStateInfo();
		}

		#endregion

		public void Update(float deltaTime)
		{
		}

		public void Rebind()
		{
		}
	}
}
