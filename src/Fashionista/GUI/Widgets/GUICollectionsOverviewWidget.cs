/*
 * Sets up the screen that shows the player's collection slots. On Start it hides the
 * launched-collections content and sends an UpdateBackground event with this widget's background
 * asset. Callers build one button per slot through CreateCollectionSlotButton.
 */
using Fashionista.Collections;
using Fashionista.Events;
using Foundation.GUI;
using Fashionista.Game;
using Fashionista.GUI.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Widgets
{
	public class GUICollectionsOverviewWidget : GUIWidgetBase
	{
		public ScrollRect ScrollRect;
		public StudioCollectionButton CollectionSlotButtonPrefab;
		public Transform OngoingCollectionsHolder;
		public Transform LaunchedCollectionsHolder;
		public GameObject OngoingContent;
		public GameObject LaunchedContent;
		public GameObject TextHolder;
		public WebpAsset BackgroundAsset;
		
		void Start()
		{
			ActiveGameObjectManager.Instance.SetActive(LaunchedContent, false);
			Foundation.Events.EventManager.Instance.Trigger(new Fashionista.Events.UpdateBackground(BackgroundAsset));
		}
		
		public StudioCollectionButton CreateCollectionSlotButton(PlayerCollectionSlot collectionSlot)
		{
			// Every button created here is parented under the ongoing-collections holder, never
			// the launched one, and is created with studioState set to true.
			return StudioCollectionButton.CreateCollectionSlotButton(collectionSlot, OngoingCollectionsHolder, studioState: true);
		}
	}
}
