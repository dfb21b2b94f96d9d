/*
 * Holds font settings configured as an inspector array and serves them to FontHandler. The first
 * FontManager to wake becomes Instance and indexes the array into two dictionaries. One is keyed
 * by Id; the other is keyed by the font an entry overrides, for entries whose OverrideFont flag is
 * set. Both lookups return null for unknown keys and pass found entries through Validate, which
 * swaps an incomplete entry for the "Default" one.
 */
namespace Fashionista.GUI
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    public class FontManager : MonoBehaviour
    {
        public static FontManager Instance { get; private set; }

        //==================================================
        // Fields
        //==================================================
        [SerializeField] private FontSettings[] settingsTemplates = new FontSettings[0];

        private Dictionary<string, FontSettings> fontSettingsById = new Dictionary<string, FontSettings>();
        private Dictionary<Font, FontSettings> overrideSettings = new Dictionary<Font, FontSettings>();

        private void Awake()
        {
            // The first instance wins; later ones log an error and remove only this component, not
            // its GameObject.
            if (Instance == null)
            {
                Instance = this;

                InitializeDictionaries();
            }
            else
            {
                Debug.LogError("[FontManager] Multiple instances detected!");
                Destroy(this);
            }
        }

        private void InitializeDictionaries()
        {
            for (int idx = 0; idx < settingsTemplates.Length; idx++)
            {
                var cachedFont = settingsTemplates[idx];
                // On a duplicate id the earlier array entry is kept and the later one is only
                // logged; the later one can still be registered as an override below.
                if (!fontSettingsById.ContainsKey(cachedFont.Id))
                {
                    fontSettingsById.Add(cachedFont.Id, cachedFont);
                }
                else
                {
                    Debug.LogFormat("[FontManager:InitializeDictionaries] Tried to add FontSetting with already existing id {0}", cachedFont.Id);
                }

                // Override entries are keyed by FontToOverride; when two target the same font, the
                // earlier one wins.
                if (cachedFont.OverrideFont)
                {
                    if (!overrideSettings.ContainsKey(cachedFont.FontToOverride))
                    {
                        overrideSettings.Add(cachedFont.FontToOverride, cachedFont);
                    }
                    else
                    {
                        Debug.LogFormat("[FontManager:InitializeDictionaries] Tried to add override FontSetting with already existing font {0}", cachedFont.Font.name);
                    }
                }
            }
        }

        public FontSettings FontSettingById(string id)
        {
            FontSettings fontSettings;
            if (!fontSettingsById.TryGetValue(id, out fontSettings))
            {
                return null;
            }

            Validate(ref fontSettings);

            return fontSettings;
        }

        public FontSettings FontSettingByOverrideFont(Font font)
        {
            FontSettings fontSettings;
            if (!overrideSettings.TryGetValue(font, out fontSettings))
            {
                return null;
            }

            Validate(ref fontSettings);

            return fontSettings;
        }

        /// <summary>
        /// An entry is invalid when its Id is empty or both Font and FontToOverride are null. An
        /// invalid entry is replaced by FontSettingById("Default"), which validates again. If no
        /// Default entry exists, the caller gets null.
        /// </summary>
        private void Validate(ref FontSettings fontSetting)
        {
            bool isValid = true;

            if (string.IsNullOrEmpty(fontSetting.Id))
                isValid = false;

            if (fontSetting.Font == null && fontSetting.FontToOverride == null)
                isValid = false;

            if (!isValid)
            {
                Debug.LogErrorFormat("[FontManager:Validate] FontSetting is missing either id ({0}) or a font ({1}), using default setting", fontSetting.Id, fontSetting.Font);
                // An invalid Default entry is logged and returned unchanged instead of looking
                // itself up again.
                if (fontSetting.Id == FontSettings.DefaultId)
                {
                    Debug.LogError("[FontManager:Validate] Default font setting is not valid!");
                    return;
                }

                fontSetting = FontSettingById(FontSettings.DefaultId);
            }
        }
    }

    /// <summary>
    /// FontHandler applies Style only when a font is matched through the override lookup in
    /// ValidateFont.
    /// </summary>
    [System.Serializable]
    public class FontSettings
    {
        public const string DefaultId = "Default";

        public string Id;
        public Font FontToOverride;

        public bool OverrideFont;
        public Font Font;
        public Color Color;
        public int FontSize;
        public bool BestFit;
        public FontStyle Style;
        public TextAnchor TextAlignment;
    }
}
