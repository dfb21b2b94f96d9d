/*
 * Shows a first-time gem offer on a buy button and closes when that offer leaves the Spawned
 * state. Setup fills the button, and Shutdown drops the FirstTimeOfferChanged subscription that
 * Setup made. Setup must run before the change handler can compare offer IDs.
 */
using System;
using Backend.Requests;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Extensions;
using Fashionista.Metrics;
using Fashionista.Offer;
using Fashionista.Packages;
using Foundation.Events;
using I2.Loc;
using UnityEngine;

namespace Fashionista.GUI.Popups
{
	public class FirstTimeOfferPopup : BasicPopup
	{
		public BuyResourceButton ResourceButton;

		public void Setup(FirstTimeOffer offer)
		{
			PackageTemplate[] gemPackages = PackageManager.Instance.PackagesByType(PackageType.GemPack);
			// Looks for another gem pack that has a different package ID but the same Android and
			// iOS product IDs as the offer. Its quantity is shown on the button, while the offer's
			// own quantity goes to the first-time offer display.
			PackageTemplate differentPackage = Array.Find<PackageTemplate>(gemPackages, (PackageTemplate x) => x.PackageId != offer.PackageId && x.AndroidProductId == offer.Package.AndroidProductId && x.IOSProductId == offer.Package.IOSProductId);
			// The price comes from the offer's own package, not from the matched one.
			string realPrice = PackageManager.Instance.PackageIAPCost(offer.Package);

			RectTransform rectTransform = this.transform as RectTransform;

			// Clicking the button runs OpenShop, which opens the gem store rather than buying
			// directly.
			ResourceButton.SetButton(null, differentPackage.Quantity.ToString() + " x <quad class=\"gems\">", realPrice, ScriptLocalization.GUIGenericText.gui_t_buy, new UnityEngine.Events.UnityAction(OpenShop), rectTransform.sizeDelta.x, false, false);
			ResourceButton.FirstTimeOffer.SetupFirstTime(offer.PackageId, offer.Package.Quantity.ToString(), offer.DespawnTime);
            
			// Shutdown removes this subscription, so the handler stops firing once the popup is
			// gone.
			EventManager.Instance.Subscribe("FirstTimeOfferChanged", OnFirstTimeOfferChanged);
		}

		public override void Shutdown()
		{
			base.Shutdown();
			EventManager.Instance.Unsubscribe("FirstTimeOfferChanged", OnFirstTimeOfferChanged);
		}

		private void OpenShop()
		{
			EventManager.Instance.Trigger(OpenBuyResources.OpenGems());
			// The popup closes after the store-open event has been triggered.
			PopupManager.Instance.RemovePopup(this, false);
		}

		private void OnFirstTimeOfferChanged(EventBase e)
		{
			FirstTimeOfferChanged casted_offer = e as FirstTimeOfferChanged;
			// Closes only when the event is about the offer this button shows and that offer is no
			// longer Spawned. Changes to other offers are ignored.
			if (ResourceButton.FirstTimeOffer.Id == casted_offer.Offer.PackageId && casted_offer.Offer.State != FirstTimeOfferState.Spawned)
			{
				PopupManager.Instance.RemovePopup(this, false);
			}
		}
	}
}
