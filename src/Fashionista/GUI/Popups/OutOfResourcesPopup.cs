/*
 * Tells the player they lack a resource, with a matching icon and text. Create picks the popup
 * through PopupManager and calls Setup, passing SPENDING_UNSPECIFIED when no spending type is
 * given. Cash and gems get a button that opens the matching store. Stars and invites hide that
 * button and turn off background raycasts. A spending metric is sent only when a spending type is
 * given.
 */
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Metrics;
using Foundation.Events;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Webp;

namespace Fashionista.GUI.Popups
{
	public class OutOfResourcesPopup : BasicPopup
	{
		public WebpSpriteRenderer SymbolImage;
		public WebpAsset CashIcon;
		public WebpAsset GemsIcon;
		public WebpAsset StarsIcon;
		public WebpAsset InviteIcon;
		public Image Background;

		public static OutOfResourcesPopup Create(OutOfResourceType type, Spending spendingType)
		{
			OutOfResourcesPopup popup = PopupManager.Instance.CreatePopup(PopupType.OutOfResources) as OutOfResourcesPopup;
			popup.Setup(type, spendingType);
			return popup;
		}

		public static OutOfResourcesPopup Create(OutOfResourceType type)
		{
			OutOfResourcesPopup popup = PopupManager.Instance.CreatePopup(PopupType.OutOfResources) as OutOfResourcesPopup;
			// This overload records no spending metric.
			popup.Setup(type, Spending.SPENDING_UNSPECIFIED);
			return popup;
		}

		private void Setup(OutOfResourceType type, Spending spendingType)
		{
			if (type == OutOfResourceType.Cash)
			{
				this.SymbolImage.ExternalSetImage(this.CashIcon);
				this.MainText.text = ScriptLocalization.GUIGenericText.gui_t_notEnoughCash;
				// AddListener appends to any listeners Button1 already has.
				this.Button1.onClick.AddListener(() => EventManager.Instance.Trigger(OpenBuyResources.OpenCash()));
				// With raycasts on, the background catches taps behind the popup.
				this.Background.raycastTarget = true;
			}
			else if (type == OutOfResourceType.Gems)
			{
				this.SymbolImage.ExternalSetImage(this.GemsIcon);
				this.MainText.text = ScriptLocalization.GUIGenericText.gui_t_notEnoughGems;
				this.Button1.onClick.AddListener(() => EventManager.Instance.Trigger(OpenBuyResources.OpenGems()));
				this.Background.raycastTarget = true;
			}
			else if (type == OutOfResourceType.Star)
			{
				this.SymbolImage.ExternalSetImage(this.StarsIcon);
				this.MainText.text = ScriptLocalization.GUIGenericText.gui_t_notEnoughStars;
				// Stars have no store, so the buy button is hidden and taps pass through the
				// background.
				ActiveGameObjectManager.Instance.SetActive(this.Button1.gameObject, false);
				this.Background.raycastTarget = false;
			}
			else if (type == OutOfResourceType.Invite)
			{
				this.SymbolImage.ExternalSetImage(this.InviteIcon);
				this.MainText.text = ScriptLocalization.GUIGenericText.gui_t_runwayInvite;
				ActiveGameObjectManager.Instance.SetActive(this.Button1.gameObject, false);
				// Any type outside these four leaves the icon, text and button unchanged.
				this.Background.raycastTarget = false;
			}

			if (spendingType != Spending.SPENDING_UNSPECIFIED)
			{
				// Reports the spending type with a value of 0.
				EventManager.Instance.Trigger(new SpendingMetric(spendingType, 0));
			}
		}
	}
}
