/*
 * Full-width-with-padding news entry shown only to players above fame level 1 while the feed or
 * the beauty feed has diamond rewards. Its button opens the vote feed and records the feed as
 * visited. OnEnter sets the button, validates, and asks the context to remove the entry if
 * validation fails.
 */
using Fashionista.Users;
using Fashionista.Game.Agency;
using Fashionista.Feed;
using Fashionista.BeautyFeed;
using Fashionista.States;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Fashionista.GUI.News {
    public class VoteOnRunwayNews : TextAndButtonNews {
        public override void OnEnter(Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context) {
            base.OnEnter(player, state, widget, context);

            SetButtonListener(GoToRunway);

            Validate();

            if (!Valid) {
                newsContext.UpdateElements();
            }
        }

        void GoToRunway() {
            var hasCoins = FeedManager.Instance.HasDiamondRewards;
            // Opens the Diamonds runway when the main feed has diamond rewards; otherwise, as when
            // only the beauty feed has them, the Coins runway.
            var type = hasCoins ? HUDFeedState.RunwayType.Diamonds : HUDFeedState.RunwayType.Coins;

            newsState.GoToState("HUDFeedState", new HUDFeedState.Params(HUDFeedState.FeedType.Vote, type));
            Leveling.UnlockManager.Instance.AddPlaceVisited(Game.ButtonType.Feed);
        }

        public override NewsElementSizeType SizeType() {
            return NewsElementSizeType.FullWidthAndPadding;
        }

        public override void UpdateGui() {}

        public override bool Validate() {
            Valid = UserManager.LocalPlayer.Stats.FameLevel > 1;
            Valid &= (FeedManager.Instance.HasDiamondRewards || BeautyFeedManager.Instance.HasDiamondRewards);
            return Valid;
        }
    }
}
