/*
 * A full-width tile that opens the privacy policy page and stores a PlayerPrefs flag set to 1.
 * Validate shows the tile only while that flag still reads its default 0, so one press hides it
 * from later validations.
 */
using UnityEngine;
using Fashionista.States;

namespace Fashionista.GUI.News
{
    public class GDPRNews : TextAndButtonNews
	{
		public override void OnEnter(Users.Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
		{
			base.OnEnter(player, state, widget, context);
			SetButtonListener(OpenURL);
		}

		private void OpenURL()
		{
			Application.OpenURL("https://www.company.example/en/help/gdprPrivacyPolicy.php");
			PlayerPrefs.SetInt("belrivex_gdpr", 1);
		}

		public override NewsElementSizeType SizeType()
		{
			return NewsElementSizeType.FullWidth;
		}

		public override void UpdateGui() { }

		public override bool Validate()
		{
			int gdprKey = PlayerPrefs.GetInt("belrivex_gdpr", 0);

			bool valid = gdprKey == 0;
			
			return valid;
		}
	}
}
