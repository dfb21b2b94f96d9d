/*
 * Fills a player overview entry with the model's name and four stats. A 1.5 multiplier is passed
 * to the stats display only when the entry is the local player and that player's SpaTreatment
 * booster is active; every other entry, including friends, uses 1.0.
 */
using Fashionista.GUI.Extensions;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;

namespace Fashionista.GUI.Buttons
{
	public class BasicOverviewButton : MonoBehaviour
	{
		public GUIStats Stats;
		public Text Title;			// Friendslist = FriendName
		public Image Image;			// Profile Image
		public Button MainButton;
		public Button SecondaryButton;

		public ExtendedToggleButton MainToggle;


		void Start()
		{
		}

		public virtual void SetupButton(User model, UnityAction callback = null)
		{
			Title.text = model.Stats.Name;

			const float FRIEND_BOOSTER = 1.0f;
			const float LOCAL_BOOSTER = 1.5f;

			float boosterMultiplier = FRIEND_BOOSTER;
			// Players are matched by Stats.ID, so another User object for the local player still
			// counts.
			bool isLocalPlayer = model.Stats.ID == UserManager.LocalPlayer.Stats.ID;
			if(isLocalPlayer && UserManager.LocalPlayer.Boosters.IsBoosterActive(PlayerResources.BoosterType.SpaTreatment))
			{
				boosterMultiplier = LOCAL_BOOSTER;
			}

			Stats.SetTexts(model.Stats.Stat01, model.Stats.Stat02, model.Stats.Stat03, model.Stats.Stat04, boosterMultiplier);
		}       
	}       
}
