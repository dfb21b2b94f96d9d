/*
 * A scene-wide singleton that spawns simple message popups on a debug canvas. Awake registers the
 * first instance and only logs an error for later ones, which stay alive but unregistered.
 * OnDestroy clears the static only when it points to this object. CreatePopup clones the prefab,
 * puts the message into its first Text, and makes its first Button destroy that popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI
{
    public class GUIDebugPopup : MonoBehaviour
    {
        public GameObject DebugPopup;
        public Canvas DebugCanvas;

        private List<GameObject> popupList;

        public static GUIDebugPopup Instance { get; private set; }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Debug.LogError("[GUIDebugPopup] Multiple instances detected!");
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void CreatePopup(string message)
        {
            GameObject newPopup = Instantiate(DebugPopup);
            // Passing false keeps the prefab's local position and scale instead of its world
            // placement.
            newPopup.transform.SetParent(DebugCanvas.transform, false);

            Text displayText = newPopup.GetComponentInChildren<Text>();
            // A prefab without a Text still spawns with its default text. A prefab without a
            // Button stays until something else destroys it.
            if (displayText != null)
            {
                displayText.text = message;
            }

            Button okButton = newPopup.GetComponentInChildren<Button>();
            if (okButton != null)
            {
                okButton.onClick.AddListener(() =>
                {
                    Destroy(newPopup);
                });
            }
        }
    }
}
