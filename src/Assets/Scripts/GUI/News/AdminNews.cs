/*
 * A news element that shows the first admin message from AdminNewsCache with a button that closes
 * it. It is valid only while the cache has unread messages. Every invalid outcome asks the news
 * context to update its elements.
 */
using Fashionista.Cache;
using Fashionista.GUI.Widgets;
using Fashionista.States;
using Fashionista.Users;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.News
{
    public class AdminNews : TextAndButtonNews
    {
        [SerializeField] private Text news;

        public override void OnEnter(Player player, 
                                     HUDNewsState state, 
                                     GUINewsWidget widget,
                                     INewsContext context)
        {
            // Set before the base call so background scaling is off while the base OnEnter runs;
            // Setup scales the background itself.
            scaleBackgroundOnEnter = false;
            base.OnEnter(player, state, widget, context);
            Validate();

            if (Valid)
            {
                Setup();
            }
            else
            {
                newsContext.UpdateElements();
            }
        }

        private void Setup()
        {
            var news = AdminNewsCache.NewsMessages();
            string first = news.FirstOrDefault();

            // An empty or missing first message is treated as no news.
            if (string.IsNullOrEmpty(first))
            {
                Valid = false;
                newsContext.UpdateElements();
                return;
            }
            
            this.news.text = first;

            ScaleBackground(true, true);
            SetButtonListener(CloseNews);
        }

        private void CloseNews()
        {
            // Valid is cleared before the context refreshes, so the element is treated as gone.
            Valid = false;

            AdminNewsCache.ClosedNews();
            newsContext.UpdateElements();
        }

        public override NewsElementSizeType SizeType()
        {
            return NewsElementSizeType.FullWidthAndPadding;
        }

        public override void UpdateGui()
        {
        }

        public override bool Validate()
        {
            bool valid = AdminNewsCache.NumNews > 0 && AdminNewsCache.HasReadNews == false;

            Valid = valid;
            return valid;
        }
    }
}
