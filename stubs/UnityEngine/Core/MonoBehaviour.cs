// Stand-in for Unity: MonoBehaviour, with coroutines and Invoke driven by the frame loop (Scene).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (gameObject == null || !gameObject.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			Scene.StartCoroutine(coroutine);
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scene.StopCoroutines(this, c => c.Runs(routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scene.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Scene.StopCoroutines(this, c => c.MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Scene.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			Scene.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scene.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Scene.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scene.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Scene.IsInvoking(this, methodName);
		}

		public bool IsInvoking()
		{
			return Scene.IsInvoking(this, null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
