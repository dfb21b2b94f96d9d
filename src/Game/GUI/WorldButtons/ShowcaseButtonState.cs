/*
 * Serializable group holding one showcase button state's root object, its date label and an
 * animation name.
 */
using UnityEngine;
using UnityEngine.UI;
using Webp;

namespace Fashionista.GUI.Buttons
{
	[System.Serializable]
	public class ShowcaseButtonState
	{
		public GameObject gameObject;
		public Text DateText;
		public string Animation;
	}
}
