/*
 * Groups the inspector-assigned references for an item inspection window as public fields: back
 * and buy buttons, the cost label, a GUIStats panel and the RectTransform holding the model. Its
 * Start and Update bodies are empty, so the component adds no behaviour of its own.
 */
using Fashionista.GUI.Helpers;
using UnityEngine;
using Fashionista.GUI.Popups;
using Foundation.GUI;
using Fashionista.Assets;
using I2.Loc;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Foundation.GUI.Helpers
{
    public class InspectItemWindow : MonoBehaviour
	{
		public UnityEngine.UI.Button 	BackButton;
		public UnityEngine.UI.Button    BuyButton;
		public UnityEngine.UI.Text    	CostTextField;
		public GUIStats 				Stats;
		public RectTransform			ModelHolder;
		
		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		private void Start()
		{
		}
		
		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		private void Update()
		{
		}
	}
}
