/*
 * Toggles a level node's objects. ActivateNode shows the Activate list and hides the Deactivate
 * list, or does the reverse when activate is false, and can reset the slider to zero.
 */
using UnityEngine;
using Fashionista.GUI;
using UnityEngine.UI;

namespace Fashionista.Game
{
	public class LevelActivator : MonoBehaviour
	{
        public GameObject[] Activate;
        public GameObject[] Deactivate;
        public Text LevelText;
        public int Level;
        public int SortId;
        public GUISimpleSlider Slider;

        public void ActivateNode(bool activate, bool resetSlider = true)
        {
            System.Action<GameObject, bool> activateAction = ActiveGameObjectManager.Instance.SetActive;
            
            for (int i = 0; i < Activate.Length; i++)
            {
                activateAction(Activate[i], activate);
            }
            
            for (int i = 0; i < Deactivate.Length; i++)
            {
                activateAction(Deactivate[i], !activate);
            }

            // The implicit bool check on Slider skips a missing or destroyed slider.
            if (resetSlider && Slider)
            {
                Slider.SetValue(0.0f);
            }
        }
	}
}
