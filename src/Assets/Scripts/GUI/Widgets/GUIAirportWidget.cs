/*
 * Holds the airport's destination buttons. CreateDestinationButton clones the prefab whose
 * DestinationName matches the given name, parents the copy under DestinationHolder, sets its text,
 * costs and lock flag, and records it in DestinationButtons. Awake creates that list and tells the
 * background to show BackgroundAsset.
 */
using System.Collections.Generic;
using Fashionista.Assets;
using Fashionista.Events;
using Foundation;
using Foundation.GUI;
using Foundation.Events;
using Fashionista.GUI.Buttons;
using UnityEngine;

namespace Fashionista.GUI.Widgets
{
	public class GUIAirportWidget : GUIWidgetBase
	{
		public Transform DestinationHolder;
		public List<AirportDestinationButton> DestinationButtonPrefabs;
		public WebpAsset	BackgroundAsset;

		//List of all the destination buttons available in the airport
		public List<AirportDestinationButton> DestinationButtons { get; private set; }

		void Awake()
		{
			DestinationButtons = new List<AirportDestinationButton>();

			//Update background
			EventManager.Instance.Trigger(new UpdateBackground(BackgroundAsset));
		}

		public AirportDestinationButton CreateDestinationButton(string destinationName, int energyCost, bool locked, int cashCost)
		{
			// Case is ignored and the first matching prefab wins.
			AirportDestinationButton destinationButtonPrefab = DestinationButtonPrefabs.Find(x => x.DestinationName.ToLower() == destinationName.ToLower());
			if (destinationButtonPrefab != null)
			{
				AirportDestinationButton newButton = Object.Instantiate(destinationButtonPrefab);
				newButton.transform.SetParent(DestinationHolder, false);

				newButton.MainText.text = destinationName;
				newButton.CashCost = cashCost;
				newButton.IsLocked = locked;

				// Only created buttons are tracked; an unknown name logs an error and returns
				// null, so callers must check the result.
				DestinationButtons.Add(newButton);

				return newButton;
			}

			Debug.LogError("COULD NOT FIND A BUTTON WITH NAME: " + destinationName);
			return null;
		}
	}
}
