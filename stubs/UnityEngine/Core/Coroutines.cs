// Stand-in for Unity: coroutines and the yield instructions that the frame loop (Scene) understands.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;

		public WaitForSecondsRealtime(float time)
		{
			until = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < until; }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		public bool allowSceneActivation = true;

		public int priority;

		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			isDone = true;
			if (completed != null)
			{
				completed(this);
			}
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly IEnumerator root;
		object waitFor;
		int waitFrame;
		float waitUntilTime;

		internal bool Done { get; private set; }

		internal string MethodName
		{
			get
			{
				string n = root.GetType().Name;
				int start = n.IndexOf('<'), end = n.IndexOf('>');
				return start >= 0 && end > start ? n.Substring(start + 1, end - start - 1) : n;
			}
		}

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine)
		{
			return ReferenceEquals(root, routine) || stack.Contains(routine);
		}

		internal void Stop()
		{
			Done = true;
			stack.Clear();
		}

		/// <summary>True when the coroutine waits for the end of the frame.</summary>
		internal bool WaitsForEndOfFrame
		{
			get { return waitFor is WaitForEndOfFrame; }
		}

		/// <summary>Whether what the coroutine yielded is over, at this point of the frame.</summary>
		internal bool CanResume(bool endOfFrame)
		{
			if (Done)
			{
				return false;
			}
			if (waitFor is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (waitFor == null || waitFor is WaitForFixedUpdate)
			{
				return Time.frameCount > waitFrame;
			}
			WaitForSeconds seconds = waitFor as WaitForSeconds;
			if (seconds != null)
			{
				return Time.time >= waitUntilTime;
			}
			Coroutine other = waitFor as Coroutine;
			if (other != null)
			{
				return other.Done;
			}
			AsyncOperation operation = waitFor as AsyncOperation;
			if (operation != null)
			{
				return operation.isDone;
			}
			return Time.frameCount > waitFrame;
		}

		/// <summary>Runs the coroutine until its next yield.</summary>
		internal void Advance()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (Done)
				{
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				waitFor = current;
				waitFrame = Time.frameCount;
				WaitForSeconds seconds = current as WaitForSeconds;
				if (seconds != null)
				{
					waitUntilTime = Time.time + seconds.seconds;
				}
				return;
			}
			Done = true;
		}
	}
}
