/*
 * Draws one crown badge for a covergirl period and win count. It picks the slot background and
 * crown art by period and shows a localized period label. A count of zero greys the crown and
 * swaps in the empty art. The counter appears only above one. SetCrown skips all work when the
 * type and count are unchanged, and Reset, which Awake calls, makes the next call redraw.
 */
using Fashionista.Cache;
using Fashionista.GUI;
using Fashionista.Game;
using UnityEngine;
using UnityEngine.UI;
using Webp;

namespace Fashionista.GUI
{
    public class GUICrownAwards : MonoBehaviour
    {
        [System.Serializable]
        public class CrownComponents
        {
            public CanvasGroup CanvasGroup;
            public Image CrownImage;
            public WebpSpriteRenderer CrownRenderer;
            public WebpAsset CrownAssetEmpty;
            public WebpAsset CrownAssetDaily;
            public WebpAsset CrownAssetWeekly;
            public WebpAsset CrownAssetAllTime;
            public WebpSpriteRenderer BackgroundRenderer;
            public WebpAsset GoldSlot;
            public WebpAsset Slot;
            public Text Counter;
            public Text TypeText;
            public float InactiveAlpha = 0.4f;
            public Color InactiveColor = Color.grey;
        }

        [SerializeField] private CrownComponents Components;

        public CovergirlType CurrentType { get; private set; }
        public int CurrentCount { get; private set; }


        private void Awake()
        {
            Reset();
        }

        public void SetCrown(CovergirlType type, int count)
        {
            // Early return when nothing changed, so repeated calls with the same values do not
            // reassign images or text.
            if(CurrentType == type && count == CurrentCount)
            {
                return;
            }

            CurrentType = type;
            CurrentCount = count;

            string typeText = string.Empty;
            // Only all-time types hide the whole badge at zero count. Other periods stay visible
            // with the empty crown.
            if(type == CovergirlType.FashionAlltime || type == CovergirlType.BeautyAlltime)
            {
                if (count == 0)
                {
                    ActiveGameObjectManager.Instance.SetActive(gameObject, false);
                    return;
                }
                else ActiveGameObjectManager.Instance.SetActive(gameObject, true);
            }

            if(type == CovergirlType.FashionDaily || type == CovergirlType.BeautyDaily)
            {
                typeText = "Daily";
                Components.BackgroundRenderer.ExternalSetImage(Components.Slot);
                Components.CrownRenderer.ExternalSetImage(Components.CrownAssetDaily);
            }
            else if(type == CovergirlType.FashionWeekly || type == CovergirlType.BeautyWeekly)
            {
                typeText = "Weekly";
                Components.BackgroundRenderer.ExternalSetImage(Components.Slot);
                Components.CrownRenderer.ExternalSetImage(Components.CrownAssetWeekly);
            }
            else if(type == CovergirlType.FashionMonthly || type == CovergirlType.BeautyMonthly)
            {
                typeText = "Monthly";
                Components.BackgroundRenderer.ExternalSetImage(Components.GoldSlot);
                Components.CrownRenderer.ExternalSetImage(Components.CrownAssetAllTime);
            }
            else if(type == CovergirlType.FashionAlltime || type == CovergirlType.BeautyAlltime)
            {
                typeText = "Alltime";
                Components.BackgroundRenderer.ExternalSetImage(Components.GoldSlot);
                Components.CrownRenderer.ExternalSetImage(Components.CrownAssetAllTime);
            }

            // The label key is built from the period word, for example "GUIGenericText/Weekly".
            // For type None no branch matches: the renderers keep their previous images and the
            // key has no period word.
            Components.TypeText.text = I2.Loc.ScriptLocalization.Get("GUIGenericText/" + typeText);

            // This check comes after the period branch so that the empty crown art overrides the
            // period crown chosen above.
            if(count == 0)
            {
                Components.CrownImage.color = Components.InactiveColor;
                Components.CrownRenderer.ExternalSetImage(Components.CrownAssetEmpty);
            }
            else
            {
                Components.CrownImage.color = Color.white;
            }

            // Counts of 0 and 1 hide the counter's parent. A count of 3 shows the parent with the
            // text "3".
            if(count <= 1)
            {
                ActiveGameObjectManager.Instance.SetActive(Components.Counter.transform.parent.gameObject, false);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(Components.Counter.transform.parent.gameObject, true);
                Components.Counter.text = count.ToString();
            }
        }

        public void Reset()
        {
            CurrentType = CovergirlType.None;
            // -1 cannot match any count of zero or more, so the next such SetCrown call always
            // passes the early return.
            CurrentCount = -1;
            // Makes the canvas group fully opaque again.
            Components.CanvasGroup.alpha = 1f;
        }
    }
}
