/*
 * Shows a few randomly chosen model avatars on a half-width tile: friends' models when there are
 * enough, otherwise the user's own. Pressing an avatar starts preparing the next inactive showcase
 * with that model. CreateAvatars despawns and respawns every avatar, and UpdateGui rebuilds only
 * after a minute has passed since the last build. Validate needs fame level above 1, an inactive
 * showcase, and at least one friend or recommended friend.
 */
using System.Collections.Generic;
using System.Linq;
using Fashionista.Cache;
using Fashionista.Game.Agency;
using Fashionista.Game.Showcase;
using Fashionista.States;
using UnityEngine;
using Fashionista.Leveling;
using Fashionista.Users;
using Foundation.GUI;

namespace Fashionista.GUI.News
{
    public class StyleFriendsNews : NewsElementBase
    {
		[SerializeField]
		private int numberOfAvatars = 2;
		[SerializeField]
		private RectTransform avatarHolder = null;

		private List<EnlistedModel> models = new List<EnlistedModel>();
		private List<StyleFriendAvatar> avatars = new List<StyleFriendAvatar>();
		private System.DateTime lastUpdate;

		public override void OnEnter(Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
		{
			base.OnEnter(player, state, widget, context);

			Validate();
			if (Valid)
			{
				CreateAvatars();
			}
			else
			{
				newsContext.UpdateElements();
			}
		}
		
		private void CreateAvatars()
		{
			RemoveAvatars();
			var numFriends = EnlistedModelCache.NumFriends >= numberOfAvatars;
			if (numFriends)
			{
				var models = EnlistedModelCache.Friends();
				// ToList makes a new list, so shuffling does not reorder the collection the cache
				// returned.
				var copy = models.ToList();
				ListExtensions.Shuffle(copy);
				this.models.AddRange(copy.Take(numberOfAvatars));
			}
			else
			{
				var models = EnlistedModelCache.UserModels();
				var copy = models.ToList();
				ListExtensions.Shuffle(copy);
				this.models.AddRange(copy.Take(numberOfAvatars));
				// The user's own models are picked at random and then shown in SortIndex order;
				// friends' models keep their shuffled order.
				this.models.Sort((x, y) => x.SortIndex.CompareTo(y.SortIndex));
			}
			
			// The count is read before the loop because CreateAvatar also appends to this list, so
			// the loop bound stays at the number picked.
			var numModels = models.Count;
			// With nothing picked, the tile is invalidated and lastUpdate is left unchanged.
			if (numModels == 0)
			{
				Valid = false;	
				newsContext.UpdateElements();
				return;
			}
			else
			{
				for (int i = 0; i < numModels; i++)
				{
					CreateAvatar(models[i]);
				}
			}

			lastUpdate = System.DateTime.UtcNow;
		}
		
		private void CreateAvatar(EnlistedModel model)
		{
			if (model != null)
			{
				models.Add(model);

				var avatar = GUIManager.Instance.SpawnStyleFriendAvatar();
				avatar.transform.SetParent(avatarHolder, false);
				avatars.Add(avatar);

				// The lambda captures this model, so each avatar opens the showcase with its own
				// model.
				avatar.SetupForStyleFriendsNews(model.User.Data.name, model, () => OpenShowcaseWithModel(model));
			}
		}

		/// <summary>
		/// When no inactive showcase is left, an alert popup is shown instead of navigating.
		/// </summary>
		private void OpenShowcaseWithModel(EnlistedModel model)
		{
			var inactiveShowcase = Fashionista.Helpers.ShowcaseHelper.GetInactiveShowcase();
			if (inactiveShowcase == null)
			{
				var popup = PopupManager.Instance.CreatePopup(PopupType.Alert, false, false);
				popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_noMoreEvents;
			}
			else
			{
				ShowcaseManager.Instance.SetPreparingEvent(inactiveShowcase, true);
				ShowcaseManager.Instance.PreparationManager.OnPreparationBegin(inactiveShowcase);

				newsState.GoToState("ShowcaseState", new ShowcaseState.Params(inactiveShowcase, model));
			}
		}

		/// <summary>
		/// Despawns every avatar through GUIManager, and clears the model list even when there were
		/// no avatars.
		/// </summary>
		private void RemoveAvatars()
		{
			var numberAvatars = avatars.Count;
			if (numberAvatars > 0)
			{
				for (var i = 0; i < numberAvatars; i++)
				{	
					GUIManager.Instance.DespawnResetable(avatars[i]);	
				}	
				avatars.Clear();
			}

			models.Clear();
		}

		public override NewsElementSizeType SizeType()
		{
			return NewsElementSizeType.HalfWidth;
		}

		public override void Reset()
		{
			base.Reset();
			RemoveAvatars();
		}

		public override void UpdateGui()
		{
			// lastUpdate defaults to DateTime.MinValue when no build has finished, so the elapsed
			// time is then huge and the rebuild runs at once.
			var minutes = (System.DateTime.UtcNow - lastUpdate).TotalMinutes;
			if (minutes < 1)
			{	
				return;
			}

			CreateAvatars();
		}

		public override bool Validate()
		{
			bool valid = UserManager.LocalPlayer.Stats.FameLevel > 1 && ShowcaseValidation() && FriendsValidation();
			Valid = valid;
			return valid;
		}

		private bool ShowcaseValidation()
		{
			var inactiveShowcase = Fashionista.Helpers.ShowcaseHelper.GetInactiveShowcase();
			return inactiveShowcase != null;
		}

		private bool FriendsValidation()
		{
			var numFriends = EnlistedModelCache.NumFriends > 0;			
			// Either a friend or a recommended friend is enough to pass.
			return numFriends || EnlistedModelCache.NumRecommendedFriends > 0;
		}
	}
}
