/*
 * Drives the bottom bar: a row of buttons with a focus underline and a label that fades in. When a
 * button is added, OnButtonAddition checks whether the buttons fit the scroll view; if they do, it
 * turns the layout group off and records their rects, and after one skipped LateUpdate the next
 * one centres them under the camera; otherwise the layout group positions them. Clicking a button
 * moves the focus line beneath it, and LateUpdate grows the line to that button's width. Enable
 * wires BackButton to Disable, which hides the bar and clears the buttons and listeners.
 */
using System.Collections.Generic;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Buttons;
using Foundation.Events;
using Foundation.GUI;
using Fashionista.Helpers;
using Fashionista.Events;
using Fashionista.Game;
using UnityEngine;
using UnityEngine.UI;
using Foundation;
using I2.Loc;

namespace Fashionista.GUI.Widgets
{
	public class GUIBottomScrollViewWidget : GUIGenericScrollViewWidget, IResetable
	{
		public GameObject ScrollView;
		public HorizontalOrVerticalLayoutGroup layoutGroup;

		[SerializeField]
		private RectTransform focusLine;

		/// <summary>
		/// Rects waiting to be centred, cleared once LateUpdate places them or when the buttons
		/// stop fitting.
		/// </summary>
		private List<RectTransform> buttonRects = new List<RectTransform>();

		/// <summary>
		/// Latches false: after one overflow FitsInScrollView keeps returning false until Clear
		/// resets it.
		/// </summary>
		private bool fitsInScrollView = true;

		public float SpacingMultiplier = 1f;

		public AnimationCurve LineAnimationCurve;

		/// <summary>
		/// The button under the focus line; its width is the target of the line animation.
		/// </summary>
		RectTransform lastButton;

		Camera mainCamera;

		/// <summary>
		/// Set on each addition so the next LateUpdate returns early and widths are read a frame
		/// later.
		/// </summary>
		bool waitingForTransform;

		public CanvasGroup TextGroup;
		public HudAnimation		TextAnimation;

		bool animateText = true;

		/// <summary>
		/// Progress of the line animation from 0 to 1, reset to 0 whenever the line moves.
		/// </summary>
		float lineWidthAnimation = 1f;

		private void OnBackButtonPressed()
		{
			// The device back action works only while no popup is showing and the bar is active.
			if (!PopupManager.Instance.ShowingPopup && gameObject.activeSelf)
			{
				BackButton.onClick.Invoke();
			}
		}

		public void Enable()
		{
			GUIBackButtonManager.Instance.AddCallback(OnBackButtonPressed);

			//Enable object.
			ActiveGameObjectManager.Instance.SetActive(gameObject, true);

			//Set callback.
			BackButton.onClick.AddListener(Disable);
			// Disable calls Reset, which removes every listener, including these two, so Enable
			// has to run again before the back button works.
			BackButton.onClick.AddListener(() => EventManager.Instance.Trigger( new ButtonClicked(ButtonType.ScrollView, 0) ));
		}

		public void Disable()
		{
			ActiveGameObjectManager.Instance.SetActive(gameObject, false);

			Reset();
		}

		public void Reset()
		{
			Clear();

			BackButton.onClick.RemoveAllListeners();
		}

		public override void Clear()
		{
			fitsInScrollView = true;

			// Moving the line back under the scroll view keeps it from hanging under a registered
			// button when base.Clear runs.
			focusLine.SetParent(ScrollView.transform, true);

			ActiveGameObjectManager.Instance.SetActive(focusLine.gameObject, false);

			buttonRects.Clear();

			base.Clear();
		}

		public void DisableFocusImage()
		{
			focusLine.GetComponent<Image>().enabled = false;
		}

		public void EnableBackButton()
		{
			ActiveGameObjectManager.Instance.SetActive(BackButton.gameObject, true);
		}

		public void DisableBackButton()
		{
			ActiveGameObjectManager.Instance.SetActive(BackButton.gameObject, false);
		}

		public void SetFocusLine(int index, bool enabled = true)
		{
			GenericButton foundButton = registeredButtons.Find(x => x.IndexId == index);
			if (foundButton != null)
			{
				SetFocusLine(foundButton, enabled);
			}
		}

		private void SetFocusLine(GenericButton button, bool enabled = true)
		{
			// The image is switched back on even if DisableFocusImage turned it off earlier.
			focusLine.GetComponent<Image>().enabled = true;
			
			ActiveGameObjectManager.Instance.SetActive(focusLine.gameObject, enabled);
			
			focusLine.SetParent(button.transform, false);

			//Center it.
			focusLine.anchoredPosition = new Vector2(0f, 0f);
			lastButton = button.transform as RectTransform;

			//Set the width to 0.f, and we'll animate that in the update.
			focusLine.sizeDelta = new Vector2(0f, focusLine.sizeDelta.y);
			focusLine.localScale = Vector2.one;

			//Reset
			lineWidthAnimation = 0f;
		}

		void LateUpdate()
		{
			if (waitingForTransform)
			{
				waitingForTransform = false;
				return;
			}

			//Animate the line width!
			if (focusLine.gameObject.activeSelf && lastButton)
			{
				// Progress rises by four times the frame time, so the line reaches full width
				// after about a quarter second; at 60 fps that is about 0.067 per frame.
				if (focusLine.sizeDelta.x != lastButton.rect.width)
				{
					lineWidthAnimation = Mathf.MoveTowards(lineWidthAnimation, 1f, Time.deltaTime * 4f);
					float evalWidth = Mathf.Lerp(0f, lastButton.rect.width, LineAnimationCurve.Evaluate(lineWidthAnimation));
					focusLine.sizeDelta = new Vector2(evalWidth, focusLine.sizeDelta.y);
				}
			}

			if (animateText)
			{
				AnimateText();
			}

			if (buttonRects.Count == 0)
			{
				//We can exit!
				return;
			}
			
			ResetScrollPosition();

			if (FitsInScrollView())
			{
				//Get the width of the entire group.
				float totalWidth = CombinedWidthOfButtons();

				float spacingWidth = SpacingMultiplier * layoutGroup.spacing;

				// Cached after the first lookup, which takes the first camera whose x position is
				// exactly 0.
				if (mainCamera == null)
				{
					//Get the main camera.
					mainCamera = System.Array.Find(Camera.allCameras, x => x.transform.position.x == 0);
				}

				//Find the x position to place the first button at.
				Vector3 pos = mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0f, mainCamera.nearClipPlane));

				// Starts left of centre by half the total width plus half the total spacing; e.g.
				// widths 100 and 200 with spacing 10 start 155 to the left, putting the centres at
				// -105 and +55, so the pair spans -155 to +155.
				float x = buttonRects[0].InverseTransformPoint(pos).x - ((totalWidth / 2f) + (spacingWidth * (buttonRects.Count - 1) / 2f));

				for (int i = 0; i < buttonRects.Count; i++)
				{
					var rect = buttonRects[i];

					rect.localPosition = new Vector3(x + (i != 0 ? spacingWidth : 0) + (rect.rect.width / 2f), rect.localPosition.y, rect.localPosition.z);

					x += rect.rect.width + (i != 0 ? spacingWidth : 0);
				}
			}
			else
			{
				// Once the buttons overflow, the layout group positions them instead.
				layoutGroup.enabled = true;
			}

			// Rects are placed once and then dropped until more buttons are added.
			buttonRects.Clear();
		}

		private void AnimateText()
		{
			TextAnimation.UpdateCurrentValue();

			TextGroup.alpha = TextAnimation.CurrentValue;
			// The fade stops once the animation reports it has finished.
			if (!TextAnimation.IsActive)
				animateText = false;
		}

		/// <summary>
		/// Fits when the button widths plus one spacing per button, minus 1, are narrower than the
		/// scroll rect; e.g. widths 100 and 200 with spacing 10 and multiplier 1 give 319.
		/// </summary>
		private bool FitsInScrollView()
		{
			var rect = GetScrollRect.transform as RectTransform;
			if (fitsInScrollView)
				return fitsInScrollView = CombinedWidthOfButtons() + (layoutGroup.spacing * SpacingMultiplier * buttonRects.Count) - 1f < rect.rect.width;
			return false;
		}

		private float CombinedWidthOfButtons()
		{
			if ( buttonRects.Count > 0 )
			{
				float total = 0;
				for ( int i = 0; i < buttonRects.Count; ++i )
				{
					total += buttonRects[i].rect.width;
				}
				return total;
			}
			return 0;
		}

		protected override void OnButtonAddition(GenericButton button)
		{
			button.Button.onClick.AddListener(() =>
			{
				EventManager.Instance.Trigger(new ButtonClicked(ButtonType.ScrollView, 1));
				SetFocusLine(button);
			});

			waitingForTransform = true;

			//Re-layout the scroll rect.
			var fitter = button.GetComponent<ContentSizeFitter>();
			// Sizes the button's width now so the fit check below uses it.
			if ( fitter != null )
			{
				fitter.SetLayoutHorizontal();
			}

			if (FitsInScrollView())
			{
				//Disable the scroll rect.
				layoutGroup.enabled = false;

				//Save button rectransform
				buttonRects.Add(button.transform as RectTransform);
			}
			else
			{
				//Force the layout to happen after 1 frame.
				layoutGroup.enabled = true;

				//Flush the cached rects
				if ( buttonRects.Count > 0 )
				{
					buttonRects.Clear();
				}
			}

			//Set focus if not set.
			if ( !focusLine.gameObject.activeSelf )
			{
				// The first added button gets the focus line when none is showing.
				SetFocusLine(button);
			}

			//Reset animating text.
			animateText = true;
			// Each addition restarts the label fade from transparent to opaque, which AnimateText
			// runs from LateUpdate.
			TextGroup.alpha = 0.0f;
			TextAnimation.StartAnimation(0f, 1f);


		}

		/// <summary>
		/// These explicit interface members forward to the widget's own Reset, name and game
		/// object.
		/// </summary>
		void IResetable.Reset()
		{
			Reset();
		}

		#region Implementation of IResetable

		string IResetable.Name
		{
			get
			{
				return name;
			}
		}

		GameObject IResetable.GameObject
		{
			get
			{
				return gameObject;
			}
		}

		#endregion
	}
}
