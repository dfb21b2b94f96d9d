/*
 * Shows the first daily covergirl, fashion or beauty as chosen by isFashion, as a name plus a
 * spawned portrait, and opens the covergirl widget when the button is pressed. CreateDoll runs on
 * enter and on every UpdateGui. Validate requires the portrait to exist, so it has to run after
 * CreateDoll.
 */
using Fashionista.Assets;
using Fashionista.Cache;
using Fashionista.Helpers;
using Fashionista.States;
using UnityEngine;
using UnityEngine.UI;
using Foundation.GUI;
using Fashionista.Leveling;

namespace Fashionista.GUI.News
{
	public class CovergirlNews : TextAndButtonNews
	{
		[SerializeField]
		private Text username = null;

		[SerializeField]
		private RectTransform dollHolder = null;

		public bool isFashion;

		/// <summary>
		/// Spawned portrait, handed back to AssetManager in RemoveDoll; Validate treats null as
		/// invalid.
		/// </summary>
		private UIAsset dollAsset = null;
		private TopListEntryInfo dollUser;

		public override void OnEnter(Users.Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
		{
			base.OnEnter(player, state, widget, context);

			CreateDoll();

		    SetButtonListener(GoToCovergirl);

			Validate();

			if(!Valid)
			{
				newsContext.UpdateElements();
			}
		}

		private void CreateDoll()
		{
			TopListEntryInfo tle = null;
			if(isFashion)
			{
				tle = CovergirlHelper.GetFirstCovergirl(CovergirlType.FashionDaily);
			}
			else
			{
				tle = CovergirlHelper.GetFirstCovergirl(CovergirlType.BeautyDaily);
			}

			if(tle != null)
			{
				// Reference check: the same entry object as last time keeps the current portrait,
				// and a null entry leaves the old name and portrait as they are.
				if(tle != dollUser)
				{
					RemoveDoll();
					username.text = tle.User.Stats.Name;

					dollUser = tle;

					if (isFashion)
					{
						dollAsset = GUIHelper.CreateUINewsPortraitFashion(Name, dollUser.User.ActiveLookSlot, dollHolder);
					}
					else
					{
						dollAsset = GUIHelper.CreateUINewsPortraitBeauty(Name, dollUser.User.ActiveLookSlot, dollHolder);
					}
				}
			}
		}

		private void RemoveDoll()
		{
			if (dollAsset)
			{
				AssetManager.Instance.DespawnAsset(dollAsset);
			}
			dollAsset = null;
		}

		private void GoToCovergirl()
		{
			var ingameState = newsState.ParentState as IngameState;
			ingameState.ClearHudStates();
			ingameState.CreateCovergirlWidget(isFashion);
		}

		public override NewsElementSizeType SizeType()
		{
			return NewsElementSizeType.FullWidth;
		}

		public override void Reset()
		{
			base.Reset();

			RemoveDoll();
			// Clearing dollUser makes the next CreateDoll rebuild even if the same entry object
			// comes back.
			dollUser = null;
		}

		public override void UpdateGui()
		{
			CreateDoll();
		}

		public override bool Validate()
		{
			bool isValid = UnlockManager.Instance.IsWorldUnLocked() && dollAsset != null;
			Valid = isValid;
			return isValid;
		}
	}
}
