/*
 * Generic button that can be locked until the local player's fame level reaches a given level.
 * While locked, its click is swapped for a message popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Game;
using Fashionista.GUI.Popups;

namespace Fashionista.GUI.Buttons
{
    public class GenericButtonLevelLock : GenericButton
    {
        [SerializeField]
        protected GameObject lockedOverlay;
        [SerializeField]
        protected Text unlockedLevelText;

        protected override void Awake()
        {
            base.Awake();
        }

        public void SetLevelLock(int unlockLevel)
        {
            // Locked only when the unlock level is above the current fame level: unlock 10 at fame
            // 8 locks, while at fame 10 the button is left as it is.
            if (unlockLevel > Users.UserManager.LocalPlayer.Stats.FameLevel)
            {
                ActiveGameObjectManager.Instance.SetActive(lockedOverlay, true);
                unlockedLevelText.text = "LV. " + unlockLevel.ToString();
                Button.onClick.RemoveAllListeners();
                Button.onClick.AddListener(() => MessagePopup.Create(string.Format(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_lookSlotLocked_desc, unlockLevel), 5f));
            }
        }

        public override void OnReset()
        {
            base.OnReset();
            ActiveGameObjectManager.Instance.SetActive(lockedOverlay, false);
            // Clears the locked-message listener so a reused button does not keep it.
            Button.onClick.RemoveAllListeners();
        }
    }
}
