namespace Fashionista.GUI.Widgets
{
    using Fashionista.GUI;
    using Fashionista.GUI.News;
    using Fashionista.GUI.Popups;
    using Foundation.GUI;
    using UnityEngine;

    public class GUINewsWidget : GUIWidgetBase
    {
        /// <summary>
        /// Holds a reference to the placement the news item should be instatiated into.
        /// </summary>
        public Transform NewsItemHolder;
        public NewsContextBase News;
        public NewsContextBase You;

        public override void Shutdown()
        {
            base.Shutdown();

            // User has not yet made a choice
            if (PlayerPrefs.GetInt("consent_gdpr", -1) == -1)
            {
                TargetedAdsConsentPopup consentPopup = PopupManager.Instance.CreatePopup(PopupType.TargetedAdsConsent) as TargetedAdsConsentPopup;
            }
        }
    }
}
