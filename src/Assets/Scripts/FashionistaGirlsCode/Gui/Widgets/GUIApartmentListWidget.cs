/*
 * Connects an apartment button scroll view to its ScrollRect. Init builds scroll settings from the
 * template layout's preferred width and a fixed 390 as the second size component, then fills the
 * view. Shutdown resets it.
 */
using UnityEngine;
using UnityEngine.UI;


using Fashionista.GUI;

using I2.Loc;
using Foundation.GUI;
using Fashionista.GUI.Helpers;

namespace Fashionista.GUI
{
    public class GUIApartmentListWidget : MonoBehaviour
    {
        public ApartmentButtonScrollView ScrollView;
        public ScrollRect ScrollRect;

        public LayoutElement TemplateLayout;

        public void Init()
        {
            RectTransform scrollRectTransform = ScrollRect.transform as RectTransform;
            ScrollViewSettings settings = new ScrollViewSettings(ScrollView.transform as RectTransform, scrollRectTransform, new Vector2(TemplateLayout.preferredWidth, 390.0f), new Vector2(0.0f, 0.0f), 0, false);

            // Scroll handling is set up before Setup, so the view already has its settings when it
            // is filled.
            ScrollView.SetupScrollViewHandling(ScrollRect, settings);
            ScrollView.Setup(null);
        }

        public void Shutdown()
        {
            ScrollView.Reset();
        }
    }
}
