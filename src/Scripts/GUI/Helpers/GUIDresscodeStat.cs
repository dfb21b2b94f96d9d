/*
 * Drives one dress-code stat badge: its stat icon, its match colors and the animations that play
 * when its match changes. Setup comes first. SetMatch then records a new match and recolors, and
 * StartAnimation kicks off the effects. LateUpdate blends the colors, may fly a particle trail
 * toward the target given in Setup, and calls the Setup callback once the animations it steps have
 * stopped. Reset returns the badge to an unmatched state.
 */
using System;
using Backend.Assets;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.Helpers;
using Foundation.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers {
	public class GUIDresscodeStat : MonoBehaviour, IResetable {
		public GameObject Alternative;
		public GameObject Cute;
		public GameObject Casual;
		public GameObject Chic;
		public GameObject HollowCircle;

		[SerializeField]
		private DressmatchItem[] colorizedItems;
		[SerializeField]
		private HudAnimation fadeAnimation;
		[SerializeField]
		private HudAnimation colorAnimation;
		[SerializeField]
		private VectorAnimation particleAnimation;
		[SerializeField]
		private RectTransform particleTransform;
		[SerializeField]
		private CanvasGroup tagCanvas;
		[SerializeField]
		private CanvasGroup canvasGroup;
		[SerializeField]
		private ParticleSystem particlePop;
		[SerializeField]
		private ParticleSystem particleTrail;

		private Vector3 particleTarget;
		private float tagTarget;
		private Transform parentTransform;
		private Action onAnimationDone;

		public StatType StatType { get; private set; }
		public CanvasGroup CanvasGroup { get { return canvasGroup; } }
		public bool IsAnimating { get { return fadeAnimation.IsActive || particleAnimation.IsActive || colorAnimation.IsActive; } }
		public bool HasChanged {get; private set;}
		public bool IsCompleted { get { return Match != DresscodeMatch.None; } }
		public DresscodeMatch Match { get; private set; }
		public DresscodeMatch LastMatch { get; private set; }

		public UserItem AssignedItem { get; set; }

		public void SetStat(StatType stat) {
			// Returning on an unchanged stat stops the second ActivateIcon call from hiding the
			// icon the first one just showed.
			if (stat == StatType) return;
			ActivateIcon(stat, true);
			ActivateIcon(StatType, false);
			StatType = stat;
		}

		private void ActivateIcon(StatType stat, bool enable) {
			switch (stat) {
			case StatType.Casual:
				ActiveGameObjectManager.Instance.SetActive(Casual, enable);
				break;
			case StatType.Chic:
				ActiveGameObjectManager.Instance.SetActive(Chic, enable);
				break;
			case StatType.Alternative:
				ActiveGameObjectManager.Instance.SetActive(Alternative, enable);
				break;
			case StatType.Cute:
				ActiveGameObjectManager.Instance.SetActive(Cute, enable);
				break;
			}
		}

		public void Setup(Action animationCallback, Vector3 particleTarget) {
			onAnimationDone = animationCallback;
			fadeAnimation.ToValue = 1f;
			parentTransform = transform.parent;
			this.particleTarget = particleTarget;
			// Reading transform.position is deferred to end of frame through GUIManager, so the
			// particle start is taken then rather than at call time.
			GUIManager.Instance.EndOfFrameCallback(InternalSetup);
		}

		private void InternalSetup() {
			particleAnimation.FromValue = transform.position;
			particleAnimation.ToValue = particleTarget;
		}

		public void SetMatch(DresscodeMatch match) {
			// Only this line raises HasChanged and only StartAnimation clears it, so setting the
			// same match twice does not replay the animation.
			if (Match != match) HasChanged = true;
			LastMatch = Match;
			Match = match;
			SetColor(match);
		}

		public void StartAnimation() {
			if (!HasChanged) return;
			HasChanged = false;
			if (Match != DresscodeMatch.None) {
				canvasGroup.alpha = 1f;
			} else {
				particleAnimation.EndAndReset();
				particleTrail.Clear();
				ResetParticles();
			}
			// Relies on the enum's ordering. Only a match ordered above Good and not below
			// LastMatch plays the pop, and LateUpdate uses the same test to start the particle
			// flight.
			if (Match > DresscodeMatch.Good && Match >= LastMatch) particlePop.Play();
			colorAnimation.StartAnimation(0f, 1f, false);
		}

		public void SetColor(DresscodeMatch match, bool immediate = false) {
			if (colorizedItems == null || colorizedItems.Length == 0) return;
			var lastColor = Color.white;
			for (int i = 0; i < colorizedItems.Length; i++) {
				var item = colorizedItems[i];
				item.SetColor(match, immediate);
				// Each pass overwrites lastColor, so the hollow circle ends up with the color of
				// the last item in the array.
				lastColor = item.GetColor(match);
			}
			HollowCircle.GetComponent<Graphic>().color = lastColor;
			ActiveGameObjectManager.Instance.SetActive(HollowCircle, match != DresscodeMatch.None);
		}


		void LateUpdate () {
			if (!IsAnimating) return;
			if (colorAnimation.IsActive) {
				colorAnimation.UpdateCurrentValue();
				for (int i = 0; i < colorizedItems.Length; i++) {
					var item = colorizedItems[i];
					item.Graphic.color = Color.Lerp(item.Previous, item.Current, colorAnimation.CurrentValue);
				}
				tagCanvas.alpha = colorAnimation.CurrentValue;
				// When the color blend ends, this frame returns before the steps below. The
				// completion callback then comes only from a later frame that still steps a fade
				// or particle animation.
				if (!colorAnimation.IsActive) {
					if (Match > DresscodeMatch.Good && Match >= LastMatch) {
						// A flight still running from an earlier change is cut off and its trail
						// cleared, then the flight restarts from the badge's current position
						// toward the stored target.
						if (particleAnimation.IsActive) {
							particleTrail.Clear();
							ResetParticles();
						}
						particleAnimation.StartAnimation(transform.position, particleAnimation.ToValue);
						particleTransform.position = particleAnimation.FromValue;
						particleTrail.Play();
					}
					return;
				}
			}
			if (fadeAnimation.IsActive) {
				fadeAnimation.UpdateCurrentValue();
				canvasGroup.alpha = fadeAnimation.CurrentValue;
			}
			if (particleAnimation.IsActive) {
				particleAnimation.UpdateCurrentValue();
				particleTransform.position = particleAnimation.CurrentValue;
			}
			// Everything stopped this frame, so the particles are stopped and the owner is
			// notified; GUIEventDresscode plays the showcase animation here.
			if (!IsAnimating) {
				ResetParticles();
				onAnimationDone();
			}
		}

		public void Reset() {
			ResetParticles();
			LastMatch = Match = DresscodeMatch.None;
			SetColor(DresscodeMatch.Super, true);
			AssignedItem = null;
			canvasGroup.alpha = 1f;

			// Drops click listeners, such as those GUIEventDresscode.SetDresscode adds, so a badge
			// set up again does not also fire earlier callbacks.
			if (GetComponent<Button>()) {
				gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
			}
		}

		private void ResetParticles() {
			particleTrail.Stop();
			particlePop.Stop();
		}

		public string Name {
			get { return gameObject.name; }
		}

		public GameObject GameObject {
			get { return gameObject; }
		}

		void Awake() {
			SetColor(DresscodeMatch.Super, true);
		}
	}
}
