/*
 * Basic popup variant that holds a third button plus medium and large collection text holders with
 * their labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
    public class CollectionSizePopup : BasicPopup
    {
        public Button Button3;
        public GameObject MediumCollectionTextHolder;
        public GameObject LargeCollectionTextHolder;
        public Text MediumCollectionText;
        public Text LargeCollectionText;
    }
}
