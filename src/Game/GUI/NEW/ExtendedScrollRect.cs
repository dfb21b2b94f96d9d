/*
 * A ScrollRect that runs one optional callback each time a drag begins, after the base scroll
 * handling. Setting a new callback replaces the old one, and setting null turns it off.
 */
using Foundation.GUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Fashionista.GUI.Extensions
{
	public class ExtendedScrollRect : ScrollRect
	{
		private UnityAction onBeginDragCallback;
		public void SetOnBeginDragCallback(UnityAction callback)
		{
			onBeginDragCallback = callback;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);

			// Invoke our event
			if (onBeginDragCallback != null)
			{
				onBeginDragCallback();
			}
		}
	}
}
