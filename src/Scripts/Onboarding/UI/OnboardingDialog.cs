/*
 * Shows a text dialog that animates in, can fade itself out after FadeOutAfter seconds, and
 * toggles between in and out when its background is clicked. State holds the last animation
 * requested. Once it is Exit, AnimateOut is ignored and AnimateIn works only when forced. A
 * FadeOutAfter of zero turns off both the automatic fade and the click toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Fashionista.Onboarding {
	public class OnboardingDialog : MonoBehaviour {
		public Button BackgroundButton;
		public Text DialogText;

		enum AnimationState { None, In, Out, Exit }

		[SerializeField]
		private Animator Animator;

		[SerializeField]
		private float FadeOutAfter;

		private float timer;
		private AnimationState State;
		private Action AnimationCallback;

		private void Awake() {
			if (BackgroundButton) {
				BackgroundButton.onClick.AddListener(OnBackgroundClick);
			}
		}

		private void OnBackgroundClick() {
			if (FadeOutAfter == 0f) {
				return;
			}

			if (State == AnimationState.Out) {
				AnimateIn(false);
			} else {
				AnimateOut();
			}
		}

		private void OnEnable() {
			ResetFade();
		}

		void ResetFade() {
			timer = 0f;
		}

		private void Update() {
			// The timer runs only while the state is In. With a FadeOutAfter of 3, the dialog
			// animates out about three seconds after AnimateIn resets the timer.
			if ((State != AnimationState.In) || (FadeOutAfter == 0f)) {
				return;
			}

			if (timer >= FadeOutAfter) {
				if (State == AnimationState.In) {
					AnimateOut();
				}
			} else {
				timer += Time.deltaTime;
			}
		}

		public void AnimateIn(bool forceAnimate = false) {
			if ((State == AnimationState.Exit) && !forceAnimate) {
				return;
			}

			ResetFade();

			Animator.CrossFade("In", 0.2f);
			State = AnimationState.In;
		}

		public void AnimateOut() {
			if (State == AnimationState.Exit) {
				return;
			}
			Animator.CrossFade("Out", 0.2f);
			State = AnimationState.Out;
		}

		public void AnimateExit(Action callback) {
			AnimationCallback = callback;

			var name = "Exit";
			ResetFade();

			// With a callback but no Exit state on layer 0, the callback runs at once and State
			// stays as it was. Otherwise State becomes Exit and the callback waits for
			// OnAnimationDone.
			if (AnimationCallback != null && !Animator.HasState(0, Animator.StringToHash(name))) {
				AnimationCallback.Invoke();
			} else {
				Animator.CrossFade(name, 0.2f);
				State = AnimationState.Exit;
			}
		}

		void OnAnimationDone() {
			if (AnimationCallback != null) {
				AnimationCallback.Invoke();
				// Cleared after it is invoked, so each stored callback runs at most once.
				AnimationCallback = null;
			}
		}
		
		public void SetText(string text) {
			if (DialogText) {
				DialogText.text = text;
			}
		}
	}
}
