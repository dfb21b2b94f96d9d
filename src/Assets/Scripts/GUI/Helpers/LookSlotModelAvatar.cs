/*
 * Model avatar for a look slot that adds lock, cost and level-requirement badges and can be reset
 * for reuse through IResetable. SetupForApartmentLookSlot runs the model-agency setup, hides every
 * badge, then shows at most one badge group based on the slot's lock state.
 */
using Fashionista.Collections;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Fashionista.Game;
using Foundation.GUI;
using Fashionista.Helpers;

namespace Fashionista.GUI.Helpers
{
	public class LookSlotModelAvatar : ModelAvatar, IResetable
	{
		public Text			LevelRequirementText;
		public GameObject 	LevelReqImage;
		public GameObject 	LockedImage;
		public GameObject 	CostGameObject;
		public Text			CostText;

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetupForApartmentLookSlot(string name, PlayerLookSlot lookSlot, UnityAction callback, int cost)
		{
			this.SetupForModelAgency(name, lookSlot, callback);

			// Hide Cost
			ActiveGameObjectManager.Instance.SetActive(this.LevelReqImage, false);
            ActiveGameObjectManager.Instance.SetActive(this.LockedImage, false);
			ActiveGameObjectManager.Instance.SetActive(this.CostGameObject, false);

			// Clear textfield
			this.LevelRequirementText.text = string.Empty;
			// Unlocked slots keep all badges hidden. A locked slot that can be bought shows the
			// lock and the gem cost. Otherwise the level badge appears only if the player's
			// FameLevel is below the requirement: level 4 against requirement 6 shows "LV. 6". A
			// locked slot that matches neither case shows no badge.
			if(lookSlot.IsLocked)
			{
				Player player = UserManager.LocalPlayer;

				if(lookSlot.CanBuy)
				{
					ActiveGameObjectManager.Instance.SetActive(this.LockedImage, true);

					// Display cost text
					ActiveGameObjectManager.Instance.SetActive(this.CostGameObject, true);
					this.CostText.text = cost + "<quad class=\"gems\">";
				}
				else if (player.Stats.FameLevel < lookSlot.LevelRequirement)
				{
					ActiveGameObjectManager.Instance.SetActive(this.LevelReqImage, true);

					// Display levelrequirement
					this.LevelRequirementText.text = "LV. " + lookSlot.LevelRequirement.ToString();
				}
			}
		}

        string IResetable.Name
        {
            get
            {
                return gameObject.name;
            }
        }
        
        GameObject IResetable.GameObject
        {
            get
            {
                return gameObject;
            }
        }
        /// <summary>
        /// Clears the avatar, drops the main button's click listeners and zeroes sizeDelta, so a
        /// reused instance carries nothing over from its last setup.
        /// </summary>
        void IResetable.Reset()
        {
            Clear();
            MainButton.onClick.RemoveAllListeners();
            ((RectTransform)transform).sizeDelta = Vector2.zero;
        }
	}
}
