/*
 * Shows a limited gem offer with a countdown and closes when that offer leaves the Spawned state.
 * Setup fills the buy button and subscribes to LimitedOfferChanged. Update refreshes the time left
 * every frame, and Shutdown removes the subscription.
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
	public class LimitedOfferPopup : BasicPopup
	{
		public BuyResourceButton ResourceButton;

		public void Setup(LimitedOffer offer)
		{
			PackageTemplate[] gemPackages = PackageManager.Instance.PackagesByType(PackageType.GemPack);
			// Looks for another gem pack with the same quantity but a different ID. Its price is
			// shown as the button price, while the offer's own price goes to the limited offer
			// display.
			PackageTemplate differentPackage = Array.Find<PackageTemplate>(gemPackages, (PackageTemplate x) => x.PackageId != offer.PackageId && x.Quantity == offer.Package.Quantity);
			string realPrice = PackageManager.Instance.PackageIAPCost(offer.Package);
			// If no such pack exists, both prices are the offer's own price.
			string discountRealPrice = differentPackage != null ? PackageManager.Instance.PackageIAPCost(differentPackage) : realPrice;
			RectTransform rectTransform = this.transform as RectTransform;

			// Clicking opens the gem store through OpenShop rather than buying directly.
			ResourceButton.SetButton(null, offer.Package.Quantity.ToString() + " x <quad class=\"gems\">", discountRealPrice, ScriptLocalization.GUIGenericText.gui_t_buy, new UnityEngine.Events.UnityAction(OpenShop), rectTransform.sizeDelta.x, false, false);
			ResourceButton.LimitedOffer.SetupLimited(offer.PackageId, realPrice, offer.DespawnTime);

			EventManager.Instance.Subscribe("LimitedOfferChanged", OnLimitedOfferChanged);
		}

		public override void Shutdown()
		{
			base.Shutdown();
			EventManager.Instance.Unsubscribe("LimitedOfferChanged", OnLimitedOfferChanged);
		}

		private void OpenShop()
		{
			EventManager.Instance.Trigger(OpenBuyResources.OpenGems());
			PopupManager.Instance.RemovePopup(this, false);
		}

		protected override void Update()
		{
			base.Update();

			// Called every frame so the countdown text keeps up with DespawnTime.
			ResourceButton.LimitedOffer.UpdateTimeleft();
		}

		private void OnLimitedOfferChanged(EventBase e)
		{
			LimitedOfferChanged casted_offer = e as LimitedOfferChanged;
			// Closes only for a change to the offer shown here that leaves the Spawned state.
			if (ResourceButton.LimitedOffer.Id == casted_offer.Offer.PackageId && casted_offer.Offer.State != LimitedOfferState.Spawned)
			{
				PopupManager.Instance.RemovePopup(this, false);
			}
		}
	}
}
