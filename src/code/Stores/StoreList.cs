/*
 * Serializable bindings from each store's button, label and radial timer image to the store it
 * shows, exposed as an array on a MonoBehaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Fashionista.Collections;
using Newtonsoft.Json;


namespace Fashionista.Stores
{
    [Serializable]
    public class StoreListItem
    {
        public string Name;
        public Button Button;
        public Text ButtonText;
        public Image TimerRadial;

        /// <summary>
        /// As a property it is not serialized by Unity, so it is empty until assigned at runtime.
        /// </summary>
        public ItemStore ItemStore { get; set; }
    }

    public class StoreList : MonoBehaviour
    {
        public StoreListItem[] Stores;

        public StoreList() { }
    }
}
