using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Fashionista.Events;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Helpers;
using Fashionista.Game;
using Foundation;
using Foundation.GUI;
using Fashionista.Helpers;
using Foundation.Events;
using GenericButton = Fashionista.GUI.Buttons.GenericButton;

namespace Fashionista.GUI.Widgets {
	public class BottombarScrollView : MonoBehaviour, IResetable {
		#region Inspector Helper
		[System.Serializable]
		internal class RequiredComponents {
			#region Vars
			public ScrollRect ScrollRect;
			public RectTransform ContentTransform;
			public Button BackButton;
			public GameObject ScrollView;
			public HorizontalOrVerticalLayoutGroup LayoutGroup;
			public AnimationCurve LineAnimationCurve;
			public RectTransform FocusLine;
			public CanvasGroup TextGroup;
			public HudAnimation TextAnimation;
			#endregion
		}
		#endregion
		
		#region Nested Classes
		private class InternalHandle {
			#region Vars
			private int canvasLayer;
			private GameObject owner;
			private BottombarScrollView bottombar;
			#endregion
			
			public InternalHandle(BottombarScrollView bottombar, GameObject owner, int canvasLayer) {
				this.bottombar = bottombar;
				this.owner = owner;
				this.canvasLayer = canvasLayer;
			}
			
			public bool IsBottombarOwner(GameObject go) {
				return go == owner;
			}
			
			public bool Contains(BottombarScrollView bottombar) {
				return this.bottombar == bottombar;
			}
			
			public void Return() {
				CanvasManager.Instance.ReturnCanvas(canvasLayer);
				GUIManager.Instance.DespawnResetable(bottombar);
			}
		}
		#endregion
		
		#region Vars
		private static List<InternalHandle> internalHandles = new List<InternalHandle>();
		
		[SerializeField] private RequiredComponents components;
		[SerializeField] private float SpacingMultiplier = 1f;
		
		private List<GenericButton> registeredButtons = new List<GenericButton>();
		private List<RectTransform> buttonRects = new List<RectTransform>();
		
		private RectTransform lastButton;
		private Camera mainCamera;
		
		private bool fitsInScrollView = true;
		private bool waitingForTransform;
		private bool animateText = true;
		
		private float lineWidthAnimation = 1f;
		
		private GenericButton lastFocusedButton;
		#endregion
		
		#region Properties
		#region Accessors
		public int NumberOfButtons { get { return registeredButtons.Count; } }
		
		public Button BackButton { get { return components.BackButton; } }
		private RectTransform focusLine { get { return components.FocusLine; } }
		private HorizontalOrVerticalLayoutGroup layoutGroup { get { return components.LayoutGroup; } }
		private AnimationCurve lineAnimationCurve { get { return components.LineAnimationCurve; } }
		private HudAnimation textAnimation { get { return components.TextAnimation; } }
		private CanvasGroup textGroup { get { return components.TextGroup; } }
		private ScrollRect scrollRect { get { return components.ScrollRect; } }
		private RectTransform content { get { return components.ContentTransform; } }
		#endregion
		#endregion
		
		private void OnBackButtonPressed() {
			if (!PopupManager.Instance.ShowingPopup && gameObject.activeSelf) {
				BackButton.onClick.Invoke();
			}
		}
		
		public void Initialize(bool addDefaultCallback = true) {
			GUIBackButtonManager.Instance.AddCallback(OnBackButtonPressed, false);
			
			if (addDefaultCallback) {
				BackButton.onClick.AddListener(DefaultBehaviour);
			}
		}
		
		private void DefaultBehaviour() {
			AddBackButtonSoundCallback();
			
			ReturnBottombar(this);
		}
		
		public void AddBackButtonSoundCallback() {
			EventManager.Instance.Trigger(new ButtonClicked(ButtonType.ScrollView, (int)ButtonSubTypeScrollView.Back));
		}
		
		public void Reset() {
			Clear();
			
			BackButton.onClick.RemoveAllListeners();
		}
		
		public void Clear() {
			fitsInScrollView = true;
			
			focusLine.SetParent(transform);
			
			ActiveGameObjectManager.Instance.SetActive(focusLine.gameObject, false);
			
			buttonRects.Clear();
			
			for (int i = 0; i < registeredButtons.Count; i++) {
				if (GUIManager.Instance != null) {
					GUIManager.Instance.DespawnButton(registeredButtons[i]);
				}
			}
			
			registeredButtons.Clear();
		}
		
		public void DisableFocusImage() {
			focusLine.GetComponent<Image>().enabled = false;
		}
		
		public void EnableBackButton() {
			ActiveGameObjectManager.Instance.SetActive(BackButton.gameObject, true);
		}

		public void DisableBackButton() {
			ActiveGameObjectManager.Instance.SetActive(BackButton.gameObject, false);
		}
		
		public void SetFocusLine(int index, bool enabled = true) {
			var button = registeredButtons.Find(x => x.IndexId == index);
			if (button != null) {
				SetFocusLine(button, enabled);
			}
		}
		
		private void SetFocusLine(GenericButton button, bool enabled = true) {
			if (lastFocusedButton) {
				lastFocusedButton.ButtonText.color = Color.white;
			}
			
			lastFocusedButton = button;
			
			button.ButtonText.color = focusLine.GetComponent<Image>().color;
			
			focusLine.GetComponent<Image>().enabled = true;
			
			ActiveGameObjectManager.Instance.SetActive(focusLine.gameObject, enabled);
			
			focusLine.SetParent(button.transform, false);

			focusLine.anchoredPosition = new Vector2(0f, 0f);
			lastButton = button.transform as RectTransform;
			focusLine.sizeDelta = new Vector2(0f, focusLine.sizeDelta.y);
			focusLine.localScale = Vector2.one;

			lineWidthAnimation = 0f;
		}
		
		private void LateUpdate() {
			if (waitingForTransform) {
				waitingForTransform = false;

				return;
			}

			if (focusLine.gameObject.activeSelf && lastButton) {
				if (focusLine.sizeDelta.x != lastButton.rect.width) {
					lineWidthAnimation = Mathf.MoveTowards(lineWidthAnimation, 1f, Time.deltaTime * 4f);

					float width = Mathf.Lerp(0f, lastButton.rect.width, lineAnimationCurve.Evaluate(lineWidthAnimation));

					focusLine.sizeDelta = new Vector2(width, focusLine.sizeDelta.y);
				}
			}

			if (animateText) {
				AnimateText();
			}

			if (buttonRects.Count == 0) {
				return;
			}

			ResetScrollPosition();

			if (FitsInScrollView()) {
				float combinedWidth = CombinedWidthOfButtons();
				float spacing = SpacingMultiplier * layoutGroup.spacing;

				if (!mainCamera) {
					mainCamera = Array.Find(Camera.allCameras, x => x.transform.position.x == 0f);
				}

				Vector3 right = mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0f, mainCamera.nearClipPlane));

				float startX = buttonRects[0].InverseTransformPoint(right).x - (combinedWidth / 2f + (spacing * (buttonRects.Count - 1) / 2f));

				RectTransform button;
				float whereAmIX = startX;

				for (int i = 0; i < buttonRects.Count; i++) {
					button = buttonRects[i];

					button.localPosition = new Vector3(whereAmIX + (i != 0 ? spacing : 0f) + (button.rect.width / 2f), button.localPosition.y, button.localPosition.z);

					whereAmIX += button.rect.width + (i != 0 ? spacing : 0f);
				}
			}
			else {
				layoutGroup.enabled = true;
			}

			buttonRects.Clear();
		}
		
		private void AnimateText() {
			textAnimation.UpdateCurrentValue();

			textGroup.alpha = textAnimation.CurrentValue;

			if (!textAnimation.IsActive) {
				animateText = false;
			}
		}
		
		private bool FitsInScrollView() {
			RectTransform scrollRectTransform = scrollRect.transform as RectTransform;

			return fitsInScrollView ? (fitsInScrollView = (CombinedWidthOfButtons() + (layoutGroup.spacing * SpacingMultiplier * buttonRects.Count - 1f)) < scrollRectTransform.rect.width) : false;
		}
		
		private float CombinedWidthOfButtons() {
			if (buttonRects.Count > 0) {
				float width = 0f;
				
				for (int i = 0; i < buttonRects.Count; i++) {
					width += buttonRects[i].rect.width;
				}
				
				return width;
			}
			
			return 0f;
		}
		
		public GenericButton AddGenericButton(GenericButton newButton, string buttonText, UnityEngine.Events.UnityAction onClickCallback = null, int siblingIndex = 0) {
			registeredButtons.Add(newButton);
			
			newButton.transform.SetParent(content, false);
			
			newButton.IndexId = siblingIndex;
			
			OnButtonAddition(newButton);
			
			GUIHelper.SetupGenericButton(newButton, buttonText, onClickCallback, null, false, null);

			return newButton;
		}

		public GenericButtonLevelLock AddGenericButtonLevelLock(GenericButtonLevelLock newButton, string buttonText, int level, UnityEngine.Events.UnityAction onClickCallback, int siblingIndex) {
			registeredButtons.Add(newButton);

			newButton.transform.SetParent(content, false);

			newButton.IndexId = siblingIndex;

			OnButtonAddition(newButton);

			GUIHelper.SetupGenericButtonLevelLock(newButton, buttonText, level, onClickCallback, null, false, null);

			return newButton;
		}
		
		private void OnButtonAddition(GenericButton button) {
			button.Button.onClick.AddListener(() => {
				EventManager.Instance.Trigger(new ButtonClicked(ButtonType.ScrollView, (int)ButtonSubTypeScrollView.Selection));

				SetFocusLine(button, true);
			});

			waitingForTransform = true;

			ContentSizeFitter contentSizeFitter = button.GetComponent<ContentSizeFitter>();

			if (contentSizeFitter != null) {
				contentSizeFitter.SetLayoutHorizontal();
			}

			if (FitsInScrollView()) {
				layoutGroup.enabled = false;

				buttonRects.Add(button.transform as RectTransform);
			}
			else {
				layoutGroup.enabled = true;

				if (buttonRects.Count > 0) {
					buttonRects.Clear();
				}
			}

			if (!focusLine.gameObject.activeSelf) {
				SetFocusLine(button, true);
			}
			
			animateText = true;

			textGroup.alpha = 0f;

			textAnimation.StartAnimation(0f, 1f, false);
		}
		
		public void ResetScrollPosition() {
			scrollRect.StopMovement();

			scrollRect.normalizedPosition = new Vector2(0f, 0f);
		}
		
		protected void OnAnimationDone() { }
		
		public static BottombarScrollView GetBottombar(GameObject owner, int canvasLayer = 2) {
			BottombarScrollView bottombar = GUIManager.Instance.SpawnBottombarScrollView();

			var canvas = CanvasManager.Instance.FetchCanvas(canvasLayer);

			bottombar.transform.SetParent(canvas.transform, false);

			// Adjust the anchored position to ensure anchor y is 0 and sizeDelta y is local
			RectTransform rectTransform = bottombar.transform as RectTransform;

			rectTransform.anchoredPosition = Vector2.zero;

			rectTransform.sizeDelta = new Vector2(0f, rectTransform.sizeDelta.y);

			InternalHandle handle = new InternalHandle(bottombar, owner, canvasLayer);
			
			internalHandles.Add(handle);

			return bottombar;
		}
		
		public static void ReturnBottombar(GameObject owner) {
			int index = internalHandles.FindIndex(x => x.IsBottombarOwner(owner));
			
			if (index == -1) {
				Fashionista.Helpers.DevLog.Print("BottombarScrollView:ReturnBottombar", "Couldn't find {0}'s bottombar!", owner);
				
				return;
			}
			
			InternalHandle handle = internalHandles[index];
			
			internalHandles.RemoveAt(index);
			
			handle.Return();
		}
		
		private static void ReturnBottombar(BottombarScrollView bottombar) {
			int index = internalHandles.FindIndex(x => x.Contains(bottombar));
			
			if (index == -1) {
				Fashionista.Helpers.DevLog.Print("BottombarScrollView:ReturnBottombar", "Couldn't find {0}'s internal handle!", bottombar);
				
				return;
			}
			
			InternalHandle handle = internalHandles[index];
			
			internalHandles.RemoveAt(index);
			
			handle.Return();
		}
		void IResetable.Reset() {
			EnableBackButton();
			
			Reset();
		}
		
		string IResetable.Name { get { return gameObject.name; } }
		GameObject IResetable.GameObject { get { return gameObject; } }
	}	
}
