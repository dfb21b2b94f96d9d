/*
 * Moves the onboarding overlay onto the canvas for a node's rendering layer and skips the move
 * when the layer is unchanged. On layer 0 it becomes the first sibling, so it draws beneath that
 * canvas's other children.
 */
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Game;
using Fashionista.Onboarding;
using Foundation.Events;
using Fashionista.Events;
using Foundation.GUI;

namespace Fashionista.GUI.Widgets
{
	public class GUIOnboardingWidget : GUIWidgetBase
	{
		int currentLayer;

		void Awake()
		{
			
		}

		public void SetCanvasLayer(OnboardingNode node)
		{
			if (currentLayer == node.RenderingLayer)
				return;
			
			var layer = node.RenderingLayer;
			currentLayer = layer;
			transform.SetParent(CanvasManager.Instance.FetchCanvas(layer).transform, false);
			if (layer == 0)
            {
				transform.transform.SetAsFirstSibling();
			}
		}
	}
}
