/*
 * Fills an apartment purchase popup: the localized title, the address looked up under the
 * Apartments/ key, the wardrobe slot count, and the gem price on the buy button.
 * SetupEnergyBarLines separately rebuilds divider marks across EnergyRect, one segment per 15
 * energy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Assets;
using Fashionista.GUI.Widgets;
using Foundation.GUI;
using Fashionista.Game;
using Foundation.Events;
using Fashionista.Events;
using Fashionista.Users;
using I2.Loc;

namespace Fashionista.GUI.Widgets
{
    public class GUINewApartmentWidget : GUIWidgetBase
    {
        public Button BuyButton;
        public Text ButtonText;
        public Text MaxSlotsIncrease;
        public Text MaxEnergyIncrease;
        public Text TitleText;
        public Text AdressText;
        public Text MaxSlotsText;
        public Text MaxEnergyText;
        public RectTransform EnergyRect;
        public GameObject EnergyLinePrefab;
        
        private List<GameObject> energyBarLines = new List<GameObject>();

        public void SetupApartmentInfo(ApartmentInfo apartmentInfo)
        {
            TitleText.text = ScriptLocalization.GUIGenericText.gui_t_newapartment;
            AdressText.text = ScriptLocalization.Get("Apartments/" + apartmentInfo.Address);
            MaxSlotsIncrease.text = apartmentInfo.Wardrobe.ToString();
            MaxSlotsText.text = ScriptLocalization.GUIGenericText.gui_t_wardrobeslots;
            // The price is followed by an inline quad tag of class gems for the currency icon.
            ButtonText.text = apartmentInfo.PurchaseCost + "<quad class=\"gems\">";
        }

        /// <summary>
        /// Earlier lines are destroyed first so repeated calls don't stack them. Energy is split
        /// into segments of 15 by integer division, and amount − 1 dividers sit on the boundaries.
        /// For example, 60 energy over a 300-wide rect gives 4 segments of 75 and lines at x = 75,
        /// 150 and 225. Below 30 energy no line is drawn.
        /// </summary>
        void SetupEnergyBarLines(int energy)
        {
            for (int i = 0; i < energyBarLines.Count; i++)
            {
                Destroy(energyBarLines[i]);
            }
            energyBarLines.Clear();

            var amount = energy / 15;
            var rectWidth = EnergyRect.rect.width;
            var perLine = rectWidth / amount;

            for (int i = 0; i < amount - 1; i++)
            {
                var line = Instantiate(EnergyLinePrefab);
                line.transform.SetParent(EnergyRect, false);
                line.transform.localPosition = new Vector3((i + 1) * perLine, 0, 0);
                energyBarLines.Add(line);
            }
        }
    }
}
