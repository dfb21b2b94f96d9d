/*
 * Sets up a store button on the world map. It clears the button text, shows the localized store
 * name and city icon, and looks up the store's unlock level in GameSettings. It then reuses the
 * base InternalSetup, so a click opens the given ItemStore, or shows an onboarding message popup
 * when the store is locked. Last, it registers the button with the animator under the store's
 * name.
 */
using UnityEngine;
using System;
using Fashionista.GUI;
using Fashionista.Leveling;
using Fashionista.Stores;
using Fashionista.Game;
using UnityEngine.UI;
using Webp;
using Fashionista.GUI.Popups;
using I2.Loc;

namespace Fashionista.GUI
{
public class WorldStoreButton : WorldButtonBase
{
    public WebpSpriteRenderer Icon;
    public Text StoreNameText;
    public Text ButtonText;
    public Image ButtonRadialTimer;

    public void SetupByStore(Action<ItemStore> callback, StoreInfo storeInfo, ItemStore itemStore, bool locked)
    {
        // Disable text and timer, until a Catwalk is entered
        if (ButtonText)
            ButtonText.text = string.Empty;

        if (StoreNameText)
            StoreNameText.text = ScriptLocalization.Get("Stores/" + storeInfo.Name);

        // Set the corresponding store button icon
        if (Icon)
            Icon.ExternalSetImage(storeInfo.CityIcon);

        int unlockLevel = 0;
        // When the store name has no entry, TryGetValue leaves unlockLevel at 0, so a locked label
        // falls back to the generic text.
        GameSettings.LevelUnlocks.StoreUnlocks.TryGetValue(itemStore.Name, out unlockLevel);

        // Setup interactive elements!
        InternalSetup(
            () => { 
                callback(itemStore); 
            }, 
            locked, 
            unlockLevel,
            () => { 
                MessagePopup.Create(ScriptLocalization.Onboarding.zoey_20, 5, null, false);
            } );

        // Check for tag animation!
        worldAnimator.CheckWorldButton(this, false, itemStore.Name);
    }
}
}
