/*
 * Turns the preset scroller into a paged reel of full-size slides. Setup plays an event sound,
 * stores the finish callback and hooks the snap extension's selection updates. It sizes the
 * content to one parent-sized page per continue button and every child layout to one page, then
 * wires each button to NextReel. The reel finishes when a continue button is pressed on the last
 * slide, or when snapping keeps staying on the last slide past extraSlidesDelay updates.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using Fashionista.Events;
using Fashionista.Game;
using Foundation.Events;
using Fashionista.GUI.Helpers;

namespace Fashionista.GUI.Widgets
{
	public class GUIReelWidget : GUISelectPresetWidget
	{
		[SerializeField] Button[] continueButtons;
		private UnityAction onReelFinished;

		[SerializeField]
		private int extraSlidesDelay = 1;
		private int slideDelay;
		private int lastSlide;

		public void Setup(UnityAction callback)
        {
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Event));
			this.onReelFinished = callback;
            this.SnapExtension.OnUpdateSelection = OnSnapUpdate;
			if (continueButtons != null)
			{
				var rect = this.PresetsHolder as RectTransform;
				var parentRect = this.PresetsHolder.parent as RectTransform;
				
				// Three buttons in a 400-wide parent make the content 1200 wide.
				rect.sizeDelta = new Vector2(parentRect.rect.width * continueButtons.Length, parentRect.rect.height);
				
				var objectLayouts = PresetsHolder.GetComponentsInChildren<LayoutElement>();
				if (objectLayouts != null)
				{
					for (var index = 0; index < objectLayouts.Length; index++)
					{
						objectLayouts[index].preferredHeight = parentRect.rect.height;
						objectLayouts[index].preferredWidth = parentRect.rect.width;
					}
				}

				lastSlide = continueButtons.Length - 1;
				for (int i = 0; i < continueButtons.Length; i++)
				{
					continueButtons[i].onClick.AddListener(NextReel);
				}
			}
		}

		private void NextReel()  // Allows buttons to go to the next reel
		{
			if (SnapExtension.PaginationIndex != lastSlide)
			{
				SnapExtension.JumpToIndex(SnapExtension.PaginationIndex + 1);
			}
			else
			{
				onReelFinished();
			}
		}

		private void OnSnapUpdate(int previous, int newIndex)
        {
			if (previous != newIndex && newIndex <= lastSlide)
				EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.Swipe));

			if(previous == lastSlide && newIndex == lastSlide)
			{
				slideDelay++;
				if(slideDelay > extraSlidesDelay)
					onReelFinished();
            }
        }
	}
}
