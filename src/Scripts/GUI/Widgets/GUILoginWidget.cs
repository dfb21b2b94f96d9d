/*
 * A login screen whose Done button replaces it with the PoseSelect widget.
 */
using UnityEngine;
using UnityEngine.UI;
using Foundation.GUI;

namespace Fashionista.GUI.Widgets
{
    public class GUILoginWidget : GUIWidgetBase {
        
        public Button buttonDone;
        public Text inputField;

        // Use this for initialization
        void Start()
        {
            buttonDone.onClick.AddListener(() =>
            {
                finishLogin();
            });
        }

        /// <summary>
        /// The next widget is created before this one is destroyed.
        /// </summary>
        void finishLogin()
        {
            if (inputField.text.Length >= 0)
            {
                Debug.Log("Login Succesful");
                widgetManager.CreateWidget("PoseSelect", 2, false);
                widgetManager.DestroyWidget(WidgetName);
            }
            else
            {
                Debug.Log("Name too short");
            }
        }

        /// <summary>
        /// Shutdown removes every Done listener, including the one added in Start.
        /// </summary>
        public override void Shutdown()
        {
            base.Shutdown();
            buttonDone.onClick.RemoveAllListeners();
        }
    }
}
