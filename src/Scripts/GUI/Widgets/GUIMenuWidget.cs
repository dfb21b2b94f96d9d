/*
 * A menu whose Toplist, Feed, Friends and Profile buttons each destroy this widget and then create
 * the matching target widget, passing 2 as the second argument.
 */
using UnityEngine;
using UnityEngine.UI;
using Foundation.GUI;
using Fashionista.GUI.Helpers;
using Fashionista.Events;
using Foundation.Events;
using Backend;
using Fashionista.Users;
using I2.Loc;

namespace Fashionista.GUI.Widgets
{
    public class GUIMenuWidget : GUIWidgetBase
    {
		public Button NewsButton;
		public Button ToplistButton, FeedButton, FriendsButton, BoostersButton, SettingsButton, ProfileButton;

        /// <summary>
        /// Listeners are added in Start. Only four of the buttons get one here.
        /// </summary>
        void Start()
        {
			ToplistButton.onClick.AddListener(delegate { GoToToplist(); });
			FeedButton.onClick.AddListener(delegate { GoToFeed(); });
			FriendsButton.onClick.AddListener(delegate { GoToFriends(); });
			ProfileButton.onClick.AddListener(delegate { GoToProfile(); });
        }

		/// <summary>
		/// The menu is destroyed before the target is created; the other three handlers follow the
		/// same order.
		/// </summary>
		void GoToToplist()
		{
			widgetManager.DestroyWidget(WidgetName);

			widgetManager.CreateWidget ("TopList", 2);
		}

		void GoToFeed()
		{
			widgetManager.DestroyWidget(WidgetName);
			widgetManager.CreateWidget ("Feed", 2);
		}

		void GoToFriends()
		{
			widgetManager.DestroyWidget(WidgetName);
			widgetManager.CreateWidget ("Friends", 2);
		}

		void GoToProfile()
		{
			widgetManager.DestroyWidget(WidgetName);
			widgetManager.CreateWidget ("Profile", 2);
		}

    }
}
