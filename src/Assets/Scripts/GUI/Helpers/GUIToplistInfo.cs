/*
 * Fills a leaderboard row or user panel with placement, name, rank and a likes count. The likes
 * label can tween: SetUserInfo starts LikesAnimation from its current value to the user's likes,
 * and Update advances it each frame while it is active. Every Text field is optional and is
 * skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Users;
using I2.Loc;
using Fashionista.Cache;
using Fashionista.Game;

namespace Fashionista.GUI.Helpers
{
	public class GUIToplistInfo : MonoBehaviour
	{
		public HudAnimation LikesAnimation = new HudAnimation(2f);

		[SerializeField] private Text Placement;
		[SerializeField] private Text UserName;
		[SerializeField] private Text Rank;
		[SerializeField] private Text Likes;

		private void Update()
		{
			if(LikesAnimation.IsActive)
			{
				HudAnimation.UpdateHudAnimation(LikesAnimation, Likes, false, "<quad class=\"like\"> {0}");			
			}
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetUserInfoImmediate(User user)
		{
			this.SetUserInfo(user, false);

			if( Likes )
			{
				// Pinning From, Current and To to the same value leaves the animation nothing to
				// tween, and the next animated SetUserInfo starts from this number.
				LikesAnimation.ToValue = LikesAnimation.CurrentValue = LikesAnimation.FromValue = user.Stats.Likes;
				Likes.text = "<quad class=\"like\"> " + LikesAnimation.CurrentValue;
			}
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetUserInfo(User user, bool useAnimations = true)
		{
			if(this.UserName)
			{
				this.UserName.text = user.Stats.Name;
			}
			if(this.Rank)
			{
				this.Rank.text = user.Stats.RankName;
			}

			// Without animations the likes label is not touched here; SetUserInfoImmediate writes
			// it itself.
			if(!useAnimations)	return;

			if( Likes )
			{
				LikesAnimation.StartAnimation(LikesAnimation.CurrentValue, user.Stats.Likes, false);
			}
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetUserInfo(TopListEntryInfo entryInfo, bool stylista)
		{
			// Only rank 1 in the stylista list counts as the winner. For the winner, Placement is
			// not written and the rank goes in front of the name instead, as "1. " plus the name.
			// Rank 3, by contrast, gives Placement "3.".
			bool isWinner = entryInfo.Rank == 1 && stylista;
			if(this.Placement && !isWinner)
			{
				this.Placement.text = entryInfo.Rank + ".";
			}
			if(this.UserName)
			{
				this.UserName.text = isWinner ? entryInfo.Rank + ". " + entryInfo.User.Stats.Name : entryInfo.User.Stats.Name;
			}
			if(this.Rank)
			{
				if(stylista)
				{
					this.Rank.text = entryInfo.User.Stats.RankName;
				}
				else
				{
					// Outside the stylista list, the rank label shows the entry's Value inside the
					// localised format string.
					this.Rank.text = string.Format(ScriptLocalization.GUIGenericText.gui_t_beenStyled, entryInfo.Value);
				}
			}
		}
	}
}
