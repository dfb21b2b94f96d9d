/*
 * Extends HyperText with a fixed style sheet and font presets loaded from Resources;
 * ExecuteInEditMode makes Awake run in the editor too. Awake loads the styles and the font entry
 * list, then applies the entry stored in savedFontEntry.
 */
namespace Fashionista.GUI.Extensions
{
    using System.Collections.Generic;
    using UnityEngine;
    using Candlelight.UI;

    [ExecuteInEditMode]
    public class TextExtension : HyperText
    {
        [HideInInspector]
        public int savedFontEntry = 0;

        private List<Other.FontEntry> fontEntries = null;

        private void Awake()
        {
            this.Styles = Resources.Load<HyperTextStyles>("Game/GUI/FashionistaTextStyle");
            // These flags let the component's own style, size and color take precedence over the
            // loaded style sheet.
            this.ShouldOverrideStylesFontStyle = true;
            this.ShouldOverrideStylesFontSize = true;
            this.ShouldOverrideStylesFontColor = true;

            Other.FontHandlerAsset asset = Resources.Load<Other.FontHandlerAsset>("Game/GUI/FontHandler");
            fontEntries = asset.FontEntries;
            UpdateFontSettings(savedFontEntry);

            this.maskable = false;
        }

        public bool UpdateFontSettings(int entryIndex)
        {
            if (fontEntries[entryIndex] != null)
            {
                // Starts from GUI.changed, so a change already flagged this frame also counts.
                bool changeDetected = UnityEngine.GUI.changed;
                Other.FontEntry entry = fontEntries[entryIndex];
                if (this.font != entry.Font)
                {
                    this.font = entry.Font;
                    changeDetected = true;
                }

                if (this.fontSize != entry.FontSize)
                {
                    this.fontSize = entry.FontSize;
                    changeDetected = true;
                }

                if (this.fontStyle != entry.FontStyle)
                {
                    this.fontStyle = entry.FontStyle;
                    changeDetected = true;
                }

                // The index is stored only when a change is detected. If all three values already
                // match and GUI.changed is false, the method returns false and savedFontEntry
                // keeps its old index.
                if (changeDetected)
                {
                    this.savedFontEntry = entryIndex;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
    }
}
