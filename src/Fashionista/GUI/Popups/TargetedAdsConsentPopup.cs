using UnityEngine;

namespace Fashionista.GUI.Popups
{
    public class TargetedAdsConsentPopup : BasicPopup
    {
        public bool WaitingForConsent { get; set; }

        protected override void Awake()
        {
            WaitingForConsent = true;
            Button1.onClick.AddListener(() => Accept());
            Button2.onClick.AddListener(() => Deny());
        }

        public void Accept()
        {
            // Set the consent
            PlayerPrefs.SetInt("consent_gdpr", 1);

            // Can proceed to start the game
            WaitingForConsent = false;
        }

        public void Deny()
        {
            // Set the consent
            PlayerPrefs.SetInt("consent_gdpr", 0);

            // Can proceed to start the game
            WaitingForConsent = false;
        }
    }
}
