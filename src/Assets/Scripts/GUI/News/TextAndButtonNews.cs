/*
 * Base class for news elements with localized labels and one button. OnEnter fills each configured
 * Text from its I2 Localization key, and subclasses attach the button action through
 * SetButtonListener.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI.News
{
    public abstract class TextAndButtonNews : NewsElementBase
    {
        [System.Serializable]
        public class LocalizedText
        {
            public string localizationKey;
            public Text Text;
        }

        [UnityEngine.SerializeField] private LocalizedText[] texts;
        [UnityEngine.SerializeField] private Button button;

        public override void OnEnter(Users.Player player, States.HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
        {
            base.OnEnter(player, state, widget, context);
            SetLocalizedTexts();
        }

        protected void SetLocalizedTexts()
        {
            if(texts != null)
            {
                for(int i = 0; i < texts.Length; ++i)
                {
                    LocalizedText element = texts[i];
                    // Entries without a key keep the text set on their Text component.
                    if(string.IsNullOrEmpty(element.localizationKey) == false)
                    {
                        string text = I2.Loc.ScriptLocalization.Get(element.localizationKey);
                        element.Text.text = text;
                    }
                }
            }
        }

        public void SetButtonListener(UnityAction callback)
        {
            // Replaces rather than adds listeners; a null callback leaves the button with none.
            button.onClick.RemoveAllListeners();

            if (callback != null)
            {
                button.onClick.AddListener(callback);
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Removes listeners so that no callback from an earlier use remains.
            button.onClick.RemoveAllListeners();
        }
    }
}
