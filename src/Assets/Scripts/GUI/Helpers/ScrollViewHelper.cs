/*
 * Static helpers that move scroll-view templates between an inactive queue, parked under an
 * inactive container, and an active list under the visible content. They also keep sibling order
 * in line with each template's SortId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.GUI.Helpers {
	public class ScrollViewHelper {
		#region Public Methods
		public static void SpawnItems<T>(Queue<T> queue, int count, System.Func<T> spawnFunction, Transform container) where T : IScrollViewTemplate {
			for (int i = 0; i < count; i++) {
				T item = spawnFunction();

				queue.Enqueue(item);

				item.Transform.SetParent(container, false);
				item.Transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// When the queue is empty, this logs an error and returns the type's default value, so
		/// callers with reference templates get null.
		/// </summary>
		public static T GetAndAddToList<T>(Queue<T> queue, List<T> list, Transform container) where T : IScrollViewTemplate {
			if (queue.Count == 0) {
				Debug.LogErrorFormat("[ScrollViewHelper:GetAndAddToList] {0} queue has no queued items", typeof(T).Name);

				return default(T);
			}

			T item = queue.Dequeue();

			item.Transform.SetParent(container, false);

			list.Add(item);

			return item;
		}

		public static void ResetAndAddToQueue<T>(Queue<T> queue, List<T> list, int index, Transform inactiveContainer) where T : IScrollViewTemplate {
			if (index < 0 || index >= list.Count) {
				Debug.LogErrorFormat("[ScrollViewHelper:ResetAndAddToQueue] index was out of bounds, on type: {0}", typeof(T).Name);

				return;
			}

			T item = list[index];

			list.RemoveAt(index);

			queue.Enqueue(item);

			// The item is reset only after it has left the list and entered the queue, and is then
			// parked at the inactive container's origin.
			item.Reset();

			item.Transform.SetParent(inactiveContainer, false);
			item.Transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Sorting the list alone does not change draw order, so each template's sibling index is
		/// set to its sorted position.
		/// </summary>
		public static void SortScrollViewTemplates<T>(List<T> templates) where T : IScrollViewTemplate {
			templates.Sort(TemplateSort);

			for (int i = 0; i < templates.Count; i++) {
				templates[i].Transform.SetSiblingIndex(i);
			}
		}

		private static int TemplateSort<T>(T a, T b) where T : IScrollViewTemplate {
			return a.SortId.CompareTo(b.SortId);
		}

		public static void ClearTemplates<T>(Queue<T> queue, List<T> list, Transform inactiveContainer) where T : IScrollViewTemplate {
			// The count is read before the loop because each call removes index 0 and shrinks the
			// list.
			for (int i = list.Count, j = 0; j < i; j++) {
				ResetAndAddToQueue(queue, list, 0, inactiveContainer);
			}

			list.Clear();
		}

		public static void ResetScrollView<T>(Queue<T> queue, List<T> list, Action<T> returnToPool) where T : IScrollViewTemplate {
			// A null callback logs an error and leaves both collections untouched.
			if (returnToPool == null) {
				Debug.LogErrorFormat("[ScrollViewHelper:ResetScrollView] ReturnToPool callback was null, cancelling reset on type: {0}", typeof(T).Name);

				return;
			}

			for (int i = 0; i < list.Count; i++) {
				returnToPool(list[i]);
			}

			list.Clear();

			for (int i = queue.Count, j = 0; j < i; j++) {
				returnToPool(queue.Dequeue());
			}

			queue.Clear();
		}
		#endregion Public Methods
	}
}
