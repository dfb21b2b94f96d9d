/*
 * A half-width tile whose button opens the game's page on a social network; Validate returns Valid
 * unchanged, so visibility rests on whatever sets Valid.
 */
using UnityEngine;
using Fashionista.States;

namespace Fashionista.GUI.News
{
    public class FacebookNews : TextAndButtonNews
	{
		public override void OnEnter(Users.Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
		{
			base.OnEnter(player, state, widget, context);
			SetButtonListener(OpenURL);
		}

		private void OpenURL()
		{
			Application.OpenURL("https://www.facebook.com/examplegamepage/");
		}

		public override NewsElementSizeType SizeType()
		{
			return NewsElementSizeType.HalfWidth;
		}

		public override void UpdateGui() { }

		public override bool Validate()
		{
			return Valid;
		}
	}
}
