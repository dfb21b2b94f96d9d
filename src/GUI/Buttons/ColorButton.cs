/*
 * Colour swatch button that also holds its PresetTemplate. On reset it drops the preset and turns
 * its optional secondary and selected images back to white.
 */
using Fashionista.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
    public class ColorButton : GenericButton
    {
        public Image SecondaryImage;
        public Image SelectedImage;

        public PresetTemplate CurrentPreset { get; set; }
        public override void OnReset()
        {
            base.OnReset();

            CurrentPreset = null;

            if (SecondaryImage)
            {
                SecondaryImage.color = Color.white;
            }

            if (SelectedImage)
            {
                SelectedImage.color = Color.white;
            }
        }
    }
}
