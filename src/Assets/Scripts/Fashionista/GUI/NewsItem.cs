/*
 * Fills one news list entry. SetupItem picks an icon by news type and sets the headline,
 * description and unread badge, while SetUnread later toggles only the badge, both through
 * ActiveGameObjectManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Webp;
using System.Collections.Generic;

namespace Fashionista.GUI.Other
{
    public class NewsItem : MonoBehaviour
    {
        public Text Headline;
        public Text Description;
        public Button MainButton;
        public LayoutElement SizeHandler;
        public Image UnreadImage;
        public WebpSpriteRenderer SpriteRenderer;
        public List<WebpAsset> NewsTypeAssets;
        
	    void Start ()
	    {
        
	    }

        public void SetupItem(NewsItemType newsType, string headline, string description, bool isUnread)
        {
            // The enum's integer value is used as the list index, so NewsTypeAssets must be
            // ordered to match NewsItemType.
            SpriteRenderer.Asset = NewsTypeAssets[(int)newsType];
            Headline.text = headline;
            Description.text = description;
            Game.ActiveGameObjectManager.Instance.SetActive(UnreadImage.gameObject, isUnread);
        }

        public void SetUnread(bool isUnread)
        {
            Game.ActiveGameObjectManager.Instance.SetActive(UnreadImage.gameObject, isUnread);
        }
    }
}
