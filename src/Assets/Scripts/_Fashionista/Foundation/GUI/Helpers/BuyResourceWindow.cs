/*
 * Holds the title text and button parent that are shared by purchase windows such as
 * BuyEnergyWindow.
 */
namespace Foundation.GUI.Helpers
{
    using UnityEngine;
    using UnityEngine.UI;


	public class BuyResourceWindow : MonoBehaviour 
	{
        public Text TitleText;
        public Transform ButtonHolder;
		
		void Start ()
		{
		
        }

		void Update () 
		{
		
		}
	}
}
