// Stand-in for Unity: the life cycle of components (Awake, OnEnable, OnDisable), messages found by reflection as Unity finds them,
// and the prefab wiring of null serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Lifecycle
	{
		const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			var key = (type, name, parameterCount);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(InstanceMembers).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
				if (found != null)
				{
					break;
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message on a component, as Unity does: missing methods are skipped, exceptions are logged.</summary>
		internal static object Call(object c, string message, params object[] args)
		{
			MethodInfo method = FindMethod(c.GetType(), message, args.Length);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(c, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void SendMessage(GameObject go, string message, object value)
		{
			foreach (Component c in go.components.ToList())
			{
				if (value == null)
				{
					Call(c, message);
				}
				else
				{
					Call(c, message, value);
				}
			}
		}

		#region Components

		internal static Component AddComponent(GameObject go, Type type, bool wire)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + type.Name);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return go.transform;
			}
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && go.GetComponent(required) == null)
					{
						AddComponent(go, required, wire);
					}
				}
			}
			Component component = Create(go, type);
			if (wire)
			{
				Prefab.Wire(component);
			}
			if (go.activeInHierarchy)
			{
				Awake(component);
				Enable(component);
			}
			return component;
		}

		/// <summary>Makes a component and attaches it, without any message.</summary>
		internal static Component Create(GameObject go, Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.Attach(go);
			go.components.Add(component);
			if (component is MonoBehaviour)
			{
				Scene.RegisterBehaviour(component);
			}
			return component;
		}

		static void Awake(Component c)
		{
			if (c.awoken || c.destroyed)
			{
				return;
			}
			c.awoken = true;
			Call(c, "Awake");
		}

		static void Enable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || c.destroyed || !b.enabled || c.enabledCalled || !c.gameObject.activeInHierarchy)
			{
				return;
			}
			c.enabledCalled = true;
			Call(c, "OnEnable");
		}

		internal static void Disable(Component c)
		{
			if (!c.enabledCalled)
			{
				return;
			}
			c.enabledCalled = false;
			Call(c, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				Awake(b);
				Enable(b);
			}
			else
			{
				Disable(b);
			}
		}

		/// <summary>Sends Awake/OnEnable or OnDisable through a hierarchy whose activity changed.</summary>
		internal static void ActiveChanged(GameObject root, bool wasActive)
		{
			bool nowActive = root.activeInHierarchy;
			if (nowActive == wasActive)
			{
				return;
			}
			foreach (GameObject go in Scene.Subtree(root).ToList())
			{
				foreach (Component c in go.components.ToList())
				{
					if (nowActive)
					{
						if (go.activeInHierarchy)
						{
							Awake(c);
							Enable(c);
						}
					}
					else
					{
						Disable(c);
					}
				}
				if (!nowActive)
				{
					foreach (MonoBehaviour mono in go.components.OfType<MonoBehaviour>())
					{
						Scene.StopCoroutines(mono, x => true);
					}
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Prefabs aren't here. When a component is created, each null serialized field whose type is an engine component or a GameObject
	/// gets a blank child object carrying that component, named after the field; arrays and lists start empty, strings empty,
	/// and serializable classes get an instance, as Unity's serializer gives them.
	/// </summary>
	static class Prefab
	{
		internal static void Wire(Component component)
		{
			Wire(component, component.transform, 0);
		}

		/// <summary>Fills the fields of a component, or of a serializable class inside it, with children under the component.</summary>
		static void Wire(object target, Transform parent, int depth)
		{
			foreach (FieldInfo field in SerializedFields.Fields(target.GetType()))
			{
				if (field.DeclaringType.Assembly == typeof(Object).Assembly)
				{
					continue;
				}
				Type type = field.FieldType;
				object value = field.GetValue(target);
				if (value != null)
				{
					if (!(value is Object) && !(value is string) && !(value is IEnumerable) && !type.IsValueType && depth < 7)
					{
						Wire(value, parent, depth + 1);
					}
				}
				else if (type == typeof(GameObject))
				{
					GameObject child = new GameObject(field.Name);
					child.transform.SetParent(parent, false);
					field.SetValue(target, child);
				}
				else if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract)
				{
					GameObject child = new GameObject(field.Name);
					child.transform.SetParent(parent, false);
					field.SetValue(target, typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type));
				}
				else if (!typeof(Object).IsAssignableFrom(type))
				{
					value = SerializedFields.DefaultValue(type, depth);
					field.SetValue(target, value);
					if (value != null && !(value is string) && !(value is IEnumerable) && depth < 7)
					{
						Wire(value, parent, depth + 1);
					}
				}
			}
		}
	}

	/// <summary>Which fields Unity serializes, and the values its serializer gives them.</summary>
	static class SerializedFields
	{
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (fields.TryGetValue(type, out found))
			{
				return found;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f))
					{
						list.Add(f);
					}
				}
			}
			found = list.ToArray();
			fields[type] = found;
			return found;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
			{
				return false;
			}
			return IsSerializable(f.FieldType);
		}

		internal static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericTypeDefinition || type.Assembly == typeof(object).Assembly)
			{
				return false;
			}
			if (type.IsValueType)
			{
				return type.Assembly == typeof(Object).Assembly || type.IsSerializable;
			}
			return type.IsSerializable;
		}

		/// <summary>A new instance as Unity's serializer makes it: through the parameterless constructor where there is one.</summary>
		internal static object NewInstance(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>The value Unity's serializer gives a field that holds nothing.</summary>
		internal static object DefaultValue(Type type, int depth)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsValueType || typeof(Object).IsAssignableFrom(type) || depth > 7)
			{
				return null;
			}
			object value = NewInstance(type);
			if (!(value is IList))
			{
				foreach (FieldInfo f in Fields(type))
				{
					if (f.GetValue(value) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(value, DefaultValue(f.FieldType, depth + 1));
					}
				}
			}
			return value;
		}
	}
}
