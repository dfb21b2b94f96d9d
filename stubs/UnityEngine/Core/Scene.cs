// Stand-in for Unity: the one loaded scene and its frame loop (Start, Update, coroutines, Invoke, LateUpdate, end of frame, destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Scene
	{
		class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Repeat;
		}

		class PendingDestroy
		{
			public Object Target;
			public float Time;
		}

		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<Component> behaviours = new List<Component>();
		static readonly List<Object> assets = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();

		#region Registry

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
		}

		internal static void RegisterBehaviour(Component component)
		{
			behaviours.Add(component);
		}

		internal static void RegisterAsset(Object asset)
		{
			assets.Add(asset);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			return gameObjects.Where(go => !go.destroyed).ToList();
		}

		internal static IEnumerable<GameObject> Roots()
		{
			return AllGameObjects().Where(go => go.transform.parent == null);
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			if (type == typeof(GameObject))
			{
				return AllGameObjects().Where(go => includeInactive || go.activeInHierarchy).Cast<Object>().ToList();
			}
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
			{
				return AllGameObjects()
					.Where(go => includeInactive || go.activeInHierarchy)
					.SelectMany(go => go.components)
					.Where(c => !c.destroyed && type.IsInstanceOfType(c))
					.Where(c => includeInactive || !(c is Behaviour) || ((Behaviour)c).enabled)
					.Cast<Object>().ToList();
			}
			return assets.Where(a => !a.destroyed && type.IsInstanceOfType(a)).ToList();
		}

		#endregion

		#region Frame

		internal static void Frame()
		{
			Time.Advance();

			foreach (Component c in behaviours.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (!c.destroyed && c.awoken && !c.started && b != null && b.isActiveAndEnabled)
				{
					c.started = true;
					object result = Lifecycle.Call(c, "Start");
					IEnumerator routine = result as IEnumerator;
					MonoBehaviour mono = c as MonoBehaviour;
					if (routine != null && mono != null)
					{
						mono.StartCoroutine(routine);
					}
				}
			}
			CallAll("Update");
			RunCoroutines(false);
			RunInvocations();
			CallAll("LateUpdate");
			Render();
			RunCoroutines(true);
			RunDestroys();
		}

		static void CallAll(string message)
		{
			foreach (Component c in behaviours.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (!c.destroyed && c.started && b != null && b.isActiveAndEnabled)
				{
					Lifecycle.Call(c, message);
				}
			}
		}

		/// <summary>Nothing is drawn, but each enabled camera's scripts hear OnPreRender and OnPostRender, as when it renders.</summary>
		static void Render()
		{
			foreach (Camera camera in Camera.allCameras)
			{
				foreach (string message in new[] { "OnPreRender", "OnPostRender" })
				{
					foreach (Component c in camera.gameObject.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (c is MonoBehaviour && !c.destroyed && b.isActiveAndEnabled)
						{
							Lifecycle.Call(c, message);
						}
					}
				}
			}
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (Component c in behaviours.ToArray())
			{
				if (!c.destroyed && c.awoken)
				{
					Lifecycle.Call(c, message, args);
				}
			}
		}

		#endregion

		#region Coroutines

		internal static void StartCoroutine(Coroutine coroutine)
		{
			coroutines.Add(coroutine);
			coroutine.Advance();
			if (coroutine.Done)
			{
				coroutines.Remove(coroutine);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
			{
				c.Stop();
				coroutines.Remove(c);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.Done)
				{
					coroutines.Remove(c);
					continue;
				}
				if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy)
				{
					c.Stop();
					coroutines.Remove(c);
					continue;
				}
				if (c.CanResume(endOfFrame))
				{
					c.Advance();
					if (c.Done)
					{
						coroutines.Remove(c);
					}
				}
			}
		}

		#endregion

		#region Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { Owner = owner, Method = method, Time = UnityEngine.Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.Owner == (object)owner && (method == null || i.Method == method));
		}

		static void RunInvocations()
		{
			foreach (Invocation invocation in invocations.ToArray())
			{
				if (invocation.Owner.destroyed)
				{
					invocations.Remove(invocation);
					continue;
				}
				if (UnityEngine.Time.time < invocation.Time || !invocations.Contains(invocation))
				{
					continue;
				}
				if (invocation.Repeat > 0f)
				{
					invocation.Time += invocation.Repeat;
				}
				else
				{
					invocations.Remove(invocation);
				}
				if (invocation.Owner.isActiveAndEnabled)
				{
					Lifecycle.Call(invocation.Owner, invocation.Method);
				}
			}
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object target, float delay)
		{
			pendingDestroys.Add(new PendingDestroy { Target = target, Time = UnityEngine.Time.time + delay });
		}

		static void RunDestroys()
		{
			foreach (PendingDestroy pending in pendingDestroys.ToArray())
			{
				if (pending.Time <= UnityEngine.Time.time)
				{
					pendingDestroys.Remove(pending);
					DestroyNow(pending.Target);
				}
			}
		}

		internal static void DestroyNow(Object target)
		{
			if (target.destroyed)
			{
				return;
			}
			GameObject go = target as GameObject;
			if (go != null)
			{
				Transform parent = go.transform.parent;
				foreach (GameObject member in Subtree(go).ToList())
				{
					foreach (Component c in member.components.ToList())
					{
						Lifecycle.Disable(c);
					}
				}
				foreach (GameObject member in Subtree(go).ToList())
				{
					foreach (Component c in member.components.ToList())
					{
						if (c.awoken)
						{
							Lifecycle.Call(c, "OnDestroy");
						}
					}
				}
				foreach (GameObject member in Subtree(go).ToList())
				{
					foreach (Component c in member.components)
					{
						Forget(c);
					}
					member.destroyed = true;
					gameObjects.Remove(member);
				}
				if (parent != null)
				{
					parent.RemoveChild(go.transform);
				}
				return;
			}
			Component component = target as Component;
			if (component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				Lifecycle.Disable(component);
				if (component.awoken)
				{
					Lifecycle.Call(component, "OnDestroy");
				}
				Forget(component);
				component.gameObject.components.Remove(component);
				return;
			}
			target.destroyed = true;
			assets.Remove(target);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			behaviours.Remove(c);
			MonoBehaviour mono = c as MonoBehaviour;
			if (mono != null)
			{
				StopCoroutines(mono, x => true);
				CancelInvokes(mono, null);
			}
		}

		internal static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.Children.ToList())
			{
				foreach (GameObject go in Subtree(child.gameObject))
				{
					yield return go;
				}
			}
		}

		#endregion

		internal static void Clear()
		{
			foreach (GameObject root in Roots().ToList())
			{
				DestroyNow(root);
			}
			gameObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invocations.Clear();
			pendingDestroys.Clear();
			foreach (Object asset in assets)
			{
				asset.destroyed = true;
			}
			assets.Clear();
		}
	}
}
