/*
 * Advertises the next inactive showcase event with its banner and localized name on a full-width
 * tile, and begins its preparation when pressed. Validate needs fame level above 1 and a showcase
 * in the Created or Spawned state. If the held showcase no longer qualifies, it fetches another
 * and sets updatedShowcase, and UpdateGui then reruns Setup to redraw the banner, text and button.
 */
using Fashionista.Game.Showcase;
using Fashionista.Helpers;
using Fashionista.States;
using I2.Loc;
using UnityEngine;
using Fashionista.GUI.Widgets;
using Fashionista.Leveling;
using Fashionista.Users;

namespace Fashionista.GUI.News
{
    public class EventNews : TextAndButtonNews
	{
		private ShowcaseEvent showcase;
		[SerializeField]
		private UnityEngine.UI.Text nextEvent = null;

		private bool updatedShowcase;

		public override void OnEnter(Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
		{
			// Scaling is left to Setup, which calls ScaleBackground after the banner image is
			// assigned.
			scaleBackgroundOnEnter = false;

			base.OnEnter(player, state, widget, context);
			showcase = ShowcaseHelper.GetInactiveShowcase();
			if (showcase == null)
			{
				Valid = false;
				newsContext.UpdateElements();
			}
			else
			{
				Setup();
			}
		}

		private void Setup()
		{
			backgroundRenderer.ExternalSetImage(showcase.UIBanner);
			ScaleBackground(true, false);
			nextEvent.text = $"{ScriptLocalization.GUI___Buttons.gui_b_next} :\n {ScriptLocalization.Get("Events/" + showcase.UIName)}";
			SetButtonListener(GoToShowcase);
		}

		private void GoToShowcase()
		{
			// Preparation for the showcase begins before switching to ShowcaseState.
			ShowcaseManager.Instance.PreparationManager.OnPreparationBegin(showcase);
			newsState.GoToState("ShowcaseState", new ShowcaseState.Params(showcase));
		}

		public override void Reset()
		{
			base.Reset();
			showcase = null;
		}

		public override NewsElementSizeType SizeType()
		{
			return NewsElementSizeType.FullWidthAndPadding;
		}

		public override void UpdateGui()
		{
			if (!updatedShowcase)
				return;

			Setup();
		}

		public override bool Validate()
		{
			bool valid = false;
			if (UserManager.LocalPlayer.Stats.FameLevel > 1)
			{
				valid = ValidateShowcase(showcase);
				if (!valid)
				{
					showcase = ShowcaseHelper.GetInactiveShowcase();
					valid = ValidateShowcase(showcase);
					// Marks that a replacement showcase was picked, so UpdateGui redraws it.
					updatedShowcase = valid;
				}
			}

			return valid;
		}

		private bool ValidateShowcase(ShowcaseEvent showcaseEvent)
		{
			return showcaseEvent != null && (showcaseEvent.EventState == ShowcaseEventState.Created || showcaseEvent.EventState == ShowcaseEventState.Spawned);
		}
	}
}
