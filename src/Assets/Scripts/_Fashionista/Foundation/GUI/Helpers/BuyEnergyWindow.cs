/*
 * Holds an energy button and an energy count text on top of the shared purchase-window fields.
 */
namespace Foundation.GUI.Helpers
{
	using UnityEngine;
	using UnityEngine.UI;
	using I2.Loc;
    

	public class BuyEnergyWindow : BuyResourceWindow
	{
        public Button UseEnergyButton;
        public Text EnergyCountText; 

		void Start()
		{
           
        }

		void Update()
		{
            
        }
	}
}
