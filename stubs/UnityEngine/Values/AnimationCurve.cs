// Stand-in for Unity: AnimationCurve and Keyframe; Evaluate interpolates linearly between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		List<Keyframe> curveKeys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return curveKeys.ToArray(); }
			set
			{
				curveKeys.Clear();
				if (value != null)
				{
					curveKeys.AddRange(value);
					curveKeys.Sort((a, b) => a.time.CompareTo(b.time));
				}
			}
		}

		public int length
		{
			get { return curveKeys.Count; }
		}

		public Keyframe this[int index]
		{
			get { return curveKeys[index]; }
		}

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		public int AddKey(Keyframe key)
		{
			for (int i = 0; i < curveKeys.Count; i++)
			{
				if (curveKeys[i].time == key.time)
				{
					return -1;
				}
				if (curveKeys[i].time > key.time)
				{
					curveKeys.Insert(i, key);
					return i;
				}
			}
			curveKeys.Add(key);
			return curveKeys.Count - 1;
		}

		public void RemoveKey(int index)
		{
			curveKeys.RemoveAt(index);
		}

		/// <summary>The value at time: clamped to the first and last key, linear in between; 0 without keys.</summary>
		public float Evaluate(float time)
		{
			if (curveKeys.Count == 0)
			{
				return 0f;
			}
			if (time <= curveKeys[0].time)
			{
				return curveKeys[0].value;
			}
			for (int i = 1; i < curveKeys.Count; i++)
			{
				Keyframe next = curveKeys[i];
				if (time <= next.time)
				{
					Keyframe prev = curveKeys[i - 1];
					float span = next.time - prev.time;
					float t = span > 0f ? (time - prev.time) / span : 1f;
					return prev.value + (next.value - prev.value) * t;
				}
			}
			return curveKeys[curveKeys.Count - 1].value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
		}
	}
}
