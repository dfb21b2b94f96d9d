/*
 * Widget whose Done button, wired up in Start, closes it by asking widgetManager to destroy the
 * widget registered under its own WidgetName.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fashionista.Assets;
using Fashionista.Events;
using Fashionista.GUI.Helpers;
using Foundation.Events;
using Fashionista.Game;

namespace Fashionista.GUI.Widgets
{
	public class GUIPoseSelectWidget : Foundation.GUI.GUIWidgetBase
	{
		public Button AdvancedButton;
		public Button DoneButton;

		void Start()
		{
			DoneButton.onClick.AddListener(() =>
			{
				GoToApartment();
			});
		}

		void GoToApartment()
		{
			widgetManager.DestroyWidget(WidgetName);
		}
	}
}
