/*
 * Holds references and state for one airport destination button. Awake finds the ExtendedButton on
 * the same object and records EnergyText's starting color as BaseResourceColor, beside
 * InsufficentResourceColor; EnergyText must be assigned before Awake runs.
 */
using Fashionista.GUI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
    public class AirportDestinationButton : MonoBehaviour
    {
        public string DestinationName;
        public Text MainText;
        public Text EnergyText;
        public Text CashText;
        public GameObject Lock;
        public Color InsufficentResourceColor = Color.red;
        public Color BaseResourceColor { get; private set; }
        public ExtendedButton MainButton { get; private set; }
        public bool IsLocked { get; set; }
        public int CashCost { get; set; }

        private void Awake()
        {
            MainButton = this.GetComponent<ExtendedButton>();
            BaseResourceColor = EnergyText.color;
        }

        private void Start()
        {
        }

    }
}
