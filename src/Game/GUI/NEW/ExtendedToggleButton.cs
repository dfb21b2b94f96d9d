/*
 * A Toggle whose pointer click only runs OnClickCallback and does not call the base handler, so
 * clicking does not flip isOn by itself. Awake fetches ButtonStates from the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Fashionista.GUI.Helpers;

namespace Fashionista.GUI.Extensions
{
	public class ExtendedToggleButton : Toggle, IPointerClickHandler
	{
		public ButtonStates States { get; private set; }

		void Awake()
		{
			States = GetComponent<ButtonStates>();
		}

		public UnityAction OnClickCallback { private get; set; }

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (OnClickCallback != null)
			{
				OnClickCallback();
			}
		}
	}
}
