/*
 * Shows the summed star rating of the player's rated agency entries on a half-width tile and opens
 * the model agency when pressed. OnEnter requests the rated entries. The callback either sums them
 * or sets currentValue to 0 and marks the tile invalid on an empty or failed result.
 */
using System.Linq;
using Backend.Requests;
using Fashionista.Game;
using Fashionista.Game.Agency;
using Fashionista.Game.Showcase;
using Fashionista.States;
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Users;
using Fashionista.Leveling;

namespace Fashionista.GUI.News
{
    public class EarnedStarsNews : TextAndButtonNews
    {
		[SerializeField]
		private Text starsEarned = null;

		private int lastValue = 0;
		private int currentValue = 0;
		private Player player;

		public override void OnEnter(Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
		{
			base.OnEnter(player, state, widget, context);
			this.player = player;

			// -1 means not loaded yet; being non-zero, it lets Validate pass while the request is
			// pending.
			currentValue = -1;

			Validate();
			if ( Valid )
			{
				StartLoader(true);
				AgencyManager.Instance.GetRatedEntries(OnGetRatedComplete);
			}
			else
			{
				newsContext.UpdateElements();
			}
		}

		private void OnGetRatedComplete(Game.Agency.AgencyRatedEntry[] entries, RequestCallbackResult result)
		{
			if(this == null || !isActive)
			{
				return;
			}

			loader.ReadyToFade();

			if (entries == null || entries.Length == 0 || result != RequestCallbackResult.Ok)
			{
				Valid = false;
				currentValue = 0;
				newsContext.UpdateElements();
				return;
			}

			// UpdateGui writes the label only if the new sum differs from the previous one; for
			// example, ratings 3 and 4 give 7.
			lastValue = currentValue;

			currentValue = entries.Sum(entry => entry.StarRating);

			SetButtonListener(GoToAgency);

			UpdateGui();
		}

		private void GoToAgency()
		{
			newsState.GoToState("ModelAgencyState", new ModelAgencyState.Params(true));
			UnlockManager.Instance.AddPlaceVisited("modelAgency");
		}

		public override NewsElementSizeType SizeType()
		{
			return NewsElementSizeType.HalfWidth;
		}

		public override void UpdateGui()
		{
			if (lastValue == currentValue)
				return;
			
			starsEarned.text = currentValue.ToString();
		}

		public override bool Validate()
		{
			bool valid = UnlockManager.Instance.IsButtonUnlocked(ButtonType.Agency) && currentValue != 0;
			Valid = valid;
			return valid;
		}
	}
}
