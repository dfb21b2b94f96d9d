/*
 * Pooled model avatar whose reset for reuse only calls Clear.
 */
using Fashionista.GUI.Helpers;
using Foundation.GUI;
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI {
    public class StyleFriendAvatar : ModelAvatar, IResetable {
        public GameObject GameObject { get { return gameObject; } }

        public string Name { get { return gameObject.name; } }

        public void Reset() {
            Clear();
        }
    }
}
