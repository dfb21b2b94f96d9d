/*
 * Exposes a UI Text field for directive text; its Start and Update bodies are empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Tutorial {
    public class GUIDirective : MonoBehaviour {
        #region Const Declarations
        #endregion

        #region Vars
        public Text DirectiveTextField;
        #endregion
        
        private void Start() {
        }

        private void Update() {
        }
    }
}
