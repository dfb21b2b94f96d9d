/*
 * Applies a shared font setting to the Text component on the same object when the object wakes.
 * FontHandler looks up a FontSettings entry in FontManager by the id in FontOverrides and copies
 * only the properties whose flags are set. It then asks FontManager whether the resulting font has
 * an override entry, and if so swaps in that entry's font and style. It reads
 * FontManager.Instance, so FontManager's Awake must already have run.
 */
namespace Fashionista.GUI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class FontHandler : MonoBehaviour
    {
        //==================================================
        // Fields
        //==================================================
        [SerializeField] private FontOverrides fontOverrides;

        private Text textComponent = null;

        private void Awake()
        {
            textComponent = GetComponent<Text>();

            // Objects without a Text component are left untouched.
            if (textComponent)
            {
                ApplyFontSetting();
            }
        }

        private void ApplyFontSetting()
        {
            var fontSettings = FontManager.Instance.FontSettingById(fontOverrides.FontSettingsId);
            if (fontSettings == null)
            {
                ValidateFont();
                return;
            }

            // A Text with no font gets the setting's font even when the Font flag is off.
            if (fontOverrides.Font || textComponent.font == null)
            {
                textComponent.font = fontSettings.Font;
            }

            if (fontOverrides.Color)
            {
                textComponent.color = fontSettings.Color;
            }

            if (fontOverrides.FontSize)
            {
                textComponent.fontSize = fontSettings.FontSize;
            }

            if (fontOverrides.BestFit)
            {
                textComponent.resizeTextForBestFit = fontSettings.BestFit;
            }

            if (fontOverrides.Alignment)
            {
                textComponent.alignment = fontSettings.TextAlignment;
            }

            // Runs after the font is assigned so the setting's own font can be remapped too: if
            // the setting assigns font X and an override entry targets X, the text ends with that
            // entry's font and style.
            ValidateFont();
        }

        private void ValidateFont()
        {
            var fontSettings = FontManager.Instance.FontSettingByOverrideFont(textComponent.font);
            if (fontSettings == null)
            {
                return;
            }

            textComponent.font = fontSettings.Font;
            textComponent.fontStyle = fontSettings.Style;
        }
    }

    /// <summary>
    /// Per-object flags choosing which properties come from the setting; FontSettingsId defaults to
    /// the same string as FontSettings.DefaultId.
    /// </summary>
    [System.Serializable]
    public class FontOverrides
    {
        public bool Font;
        public bool Color;
        public bool FontSize;
        public bool BestFit;
        public bool Alignment;

        public string FontSettingsId = "Default";
    }
}
