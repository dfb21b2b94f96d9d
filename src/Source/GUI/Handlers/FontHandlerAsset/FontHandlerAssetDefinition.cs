/*
 * Defines an asset-menu ScriptableObject holding a list of named entries, each pairing a font with
 * a style and size.
 */
namespace Fashionista.GUI.Other
{ 
    using UnityEngine;
    using System.Collections.Generic;

    [System.Serializable]
    public class FontEntry
    {
        public string Name;
        public Font Font;
        public FontStyle FontStyle;
        public int FontSize;
    }

    [CreateAssetMenu()]
    public class FontHandlerAsset : ScriptableObject
    {
        public List<FontEntry> FontEntries;

        private void Start()
        {

        }

        private void Update()
        {
        }
    }

}
