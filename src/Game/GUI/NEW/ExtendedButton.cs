/*
 * A Button that holds its ButtonStates component. RequireComponent guarantees the component is
 * present, and Awake fetches it.
 */
using Fashionista.GUI.Helpers;
using Foundation.GUI;
using UnityEngine.UI;
using UnityEngine;

namespace Fashionista.GUI.Extensions
{
	[RequireComponent(typeof(ButtonStates))]
	public class ExtendedButton : Button
	{
		public ButtonStates States;

		private void Awake()
		{
			States = GetComponent<ButtonStates>();
		}
	}
}
