// Stand-in for Unity: Instantiate's deep clone. The whole child hierarchy and every component are copied, serialized fields
// with them, and references to objects inside the copied hierarchy are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				return CloneAsset(original);
			}
			GameObject sourceRoot = go ?? component.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject root = CopyHierarchy(sourceRoot, map);
			root.name = sourceRoot.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				Component source = pair.Key as Component;
				if (source != null)
				{
					CopyFields(source, pair.Value, map);
				}
			}
			if (parent != null)
			{
				root.transform.SetParent(parent, false);
			}
			if (sourceRoot.activeSelf)
			{
				root.SetActive(true);
			}
			return go != null ? root : map[component];
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.SetActive(false);
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
			CopyFields(from, to, map);
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					map[c] = Lifecycle.Create(copy, c.GetType());
					Behaviour b = c as Behaviour;
					if (b != null)
					{
						((Behaviour)map[c]).SetEnabledSilently(b.enabled);
					}
				}
			}
			foreach (Transform child in source.transform.Children)
			{
				if (child.gameObject.destroyed)
				{
					continue;
				}
				GameObject childCopy = CopyHierarchy(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
				if (child.gameObject.activeSelf)
				{
					childCopy.SetActive(true);
				}
			}
			return copy;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceComparer.Instance));
			copy.name = original.name + "(Clone)";
			Scene.RegisterAsset(copy);
			return copy;
		}

		/// <summary>Copies fields: for the game's types the serialized ones, for the engine's own types all of them.</summary>
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (engineBases.Contains(t) && t != typeof(RectTransform) && t != typeof(Transform))
				{
					continue;
				}
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || (t == typeof(Transform) && !f.IsPublic))
					{
						continue;
					}
					if (!engineType && !SerializedFields.Fields(source.GetType()).Contains(f))
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, 0));
				}
			}
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if (obj != null || value is Object)
			{
				Object mapped;
				return obj != null && map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			Type actual = value.GetType();
			if (actual.IsPrimitive || actual.IsEnum || value is string || value is Delegate)
			{
				return value is Delegate ? null : value;
			}
			if (value is Events.UnityEventBase)
			{
				return Activator.CreateInstance(actual, true);
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(actual.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), actual.GetElementType(), map, depth + 1), i);
				}
				return copy;
			}
			if (actual.IsGenericType && actual.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(actual);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, actual.GetGenericArguments()[0], map, depth + 1));
				}
				return list;
			}
			if (actual.IsValueType || depth > 7 || !SerializedFields.IsSerializable(actual))
			{
				return value;
			}
			object clone = SerializedFields.NewInstance(actual);
			foreach (FieldInfo f in SerializedFields.Fields(actual))
			{
				f.SetValue(clone, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
			}
			return clone;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object x, Object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(Object obj)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
