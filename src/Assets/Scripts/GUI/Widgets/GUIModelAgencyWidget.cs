/*
 * Runs the model agency screen, which has two modes: rating doll entries with stars, and
 * collecting the stars earned from rated entries. Rating is a small state machine driven from
 * Update. Hover and click set rating through SelectStar, and a pointer release sets ready. Update
 * then waits for the star grow animations to settle, swipes the card, and calls NextEntry at the
 * halfway point to store the rating and show the next entry. Collecting starts in CollectStars and
 * is ticked by Update, while LateUpdate steers the sparkle particles toward StarCollect;
 * AwardStars ends the run. The delay, ready and Swiping fields block star input while an entry is
 * changing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Fashionista.Assets;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Game.Agency;
using Fashionista.GUI.Helpers;
using Foundation.Events;
using Fashionista.Onboarding;
using Fashionista.Users;
using I2.Loc;

namespace Fashionista.GUI.Widgets
{
	public class GUIModelAgencyWidget : Foundation.GUI.GUIWidgetBase
	{
		public ModelAgencyProgress ProgressInterface;
        public ModelAgencyRatingInterface RatingInterface;
		public ModelAgencyStar[] Stars;
		public ModelAgencyCollectInterface CollectInterface;

		public RectTransform NoEntriesBackground;
		public Text NoEntriesText;

		public Transform Swipe;

		public Transform StarCollect;
		public AnimationCurve MovementCurve;
		public AnimationCurve ParticleCurve;

		public ParticleSystem Sparkles;

        private MeshDollAsset spawnedModel;
		/// <summary>
		/// Queue of entries still to rate. Index 0 is the entry on screen, and NextEntry removes it
		/// once its rating is stored.
		/// </summary>
		private List<AgencyVoteEntry> currentUnratedEntries;
		private List<AgencyRatedEntry> currentRatedEntries;
		private Action onBatchRatingFinished;

		/// <summary>
		/// Number of stars chosen, from 0 for none up to Stars.Length, because SelectStar(i) stores
		/// i + 1.
		/// </summary>
		private int rating;
		/// <summary>
		/// Set on pointer release once a rating exists and cleared at the swipe midpoint; while it
		/// is set, hover and click are ignored.
		/// </summary>
		private bool ready;
		/// <summary>
		/// Seconds left during which pointer input is ignored. It counts down in Update and is set
		/// to 0.5 whenever a new entry appears.
		/// </summary>
		private float delay;

		/// <summary>
		/// Swipe progress from 0 to 1. At 0.5 the card is centred and the entry is swapped.
		/// </summary>
		private float SwipeAnimation;
		private bool Swiping;

		private Action<User> goToProfile;

		private bool collectStars;
		private int starAmount;
		/// <summary>
		/// Collect progress from 0 to 1. collectFraction is the share of that progress each star
		/// takes, and lastCollect is where the previous star was moved.
		/// </summary>
		private float collectAnimation;
		private float collectFraction;
		private float lastCollect;
		private Action collectCallback;
		/// <summary>
		/// Random seed picked once per collect run, so the particle offsets stay identical from
		/// frame to frame.
		/// </summary>
		private int seed;

		public bool AnimatingCollect { get { return collectStars; } }

		void Start()
		{
			SelectStar(-1);
		}

		/// <summary>
		/// Eased interpolation that passes the end and settles back. The factor is (sin(v·π·(bounce
		/// + 2.5v³))·(1−v)^2.2 + v)·(1 + 1.2(1−v)), which is 0 at v = 0 and 1 at v = 1. With bounce
		/// 0.4 and v = 0.5 it comes to about 1.11, so a star briefly grows past full size.
		/// </summary>
		private float Berp(float start, float end, float value, float bounce = 0.2f)
		{
			value = Mathf.Clamp01(value);
			value = (Mathf.Sin(value * Mathf.PI * (bounce + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
			return start + ((end - start) * value);
		}

		private void LateUpdate()
        {
            if (collectStars)
            {
                // A fresh buffer sized by maxParticles is allocated each frame; GetParticles fills
                // it and returns how many particles are alive.
                var particles = new ParticleSystem.Particle[Sparkles.maxParticles];
                var count = Sparkles.GetParticles(particles);
                var initialPos = Sparkles.transform.position;
                var quaternion = Quaternion.AngleAxis(90, Vector3.forward);

                for (int i = 0; i < count; i++)
                {
                    particles[i].position = Vector3.Lerp(Sparkles.transform.position, StarCollect.position, 
                        1f - particles[i].remainingLifetime / particles[i].startLifetime);

                    var fraction = 0f;

                    // Life fraction of the particle, 0 at birth and 1 at death, reshaped by
                    // MovementCurve.
                    fraction = 1f - particles[i].remainingLifetime / particles[i].startLifetime;
					fraction = MovementCurve.Evaluate(fraction);

                    var direction = Vector3.Lerp(initialPos, StarCollect.position, fraction);
                    // The direction to the target rotated 90 degrees about z, which gives a
                    // sideways axis in the screen plane.
                    var perpendicular = quaternion * Vector3.Normalize(StarCollect.position - direction);
					// Even and odd particles bend to opposite sides of the straight path.
					var operation = i % 2 == 0 ? -1 : 1;

                    // Reseeding with the same value makes Random.Range return the same number for
                    // every particle on every frame of one run. Each particle's spread therefore
                    // depends only on i and does not jitter. The PingPong term falls between 0.5
                    // and 2.5 and is scaled by ParticleCurve at the current progress.
                    UnityEngine.Random.seed = seed;
                    var thirdPointFraction = ParticleCurve.Evaluate(fraction) * (Mathf.PingPong(i * i * UnityEngine.Random.Range(1f, 100f), 2f) + 0.5f);
					particles[i].position =  direction + (operation * perpendicular * thirdPointFraction);
                }
                Sparkles.SetParticles(particles, count);
            }
        }

		void Update()
		{
            if (delay > 0)
            {
                delay = Mathf.MoveTowards(delay, 0, Time.deltaTime);
            }

			if (collectStars)
			{
				// Progress moves half a unit per second, so a collect run lasts two seconds.
				collectAnimation = Mathf.MoveTowards(collectAnimation, 1f, Time.deltaTime / 2f);

				// With 4 stars, collectFraction is 0.25, so a star moves into the slider at
				// progress 0.25, 0.5, 0.75 and 1.0. At most one star moves per frame. With zero
				// stars the fraction is infinite, so no step fires and only the final award runs.
				if (collectAnimation >= lastCollect + collectFraction)
				{
					CollectInterface.Stars.OverrideSlider(CollectInterface.Stars.LastValue + 1);
					starAmount--;
					CollectInterface.ReceivedStarsText.text = string.Format(ScriptLocalization.GUIGenericText.gui_t_receivedStars, starAmount);
					lastCollect += collectFraction;
				}

				// MoveTowards lands exactly on 1, so this test is met, in the same frame as the
				// last step.
				if (collectAnimation == 1f)
				{
					AwardStars();
				}
			}

			// Stars below rating grow to 1 and the rest shrink to 0, at 8 units per second. A star
			// inside the rating starts growing only once the star before it is full, so selected
			// stars pop in one after another. Shrinking is not held back this way.
			for (int i = 0; i < Stars.Length; i++)
			{
				var ok = true;
				if (i > 0 && i < rating)
				{
					ok = Stars[i - 1].Size == 1;
				}
				if (ok)
				{
					Stars[i].Size = Mathf.MoveTowards(Stars[i].Size, i < rating ? 1 : 0, Time.deltaTime * 8);
					Stars[i].Image.localScale = Vector3.one * Berp(0, 1, Stars[i].Size, 0.4f);

				}
			}

			// After release, the swipe starts only when every star has reached its target size.
			// rating is at least 1 here because OnPointerUp sets ready only when rating ≥ 1.
			if (ready && !Swiping)
			{
				var ok = true;
				for (int i = 0; i < Stars.Length; i++)
				{
                    ok = i < rating ? Stars[i].Size == 1 : Stars[i].Size == 0;
					if (!ok) break;
				}
				if (ok)
                {
					Stars[rating - 1].Particles.Play();
					Swiping = true;
				}
			}
			else if (Swiping)
			{
                if (spawnedModel != null)
                {
                    int layerAmount;
                    // The swipe advances only while the current doll reports it is ready to
                    // render, so the card waits for the model.
                    if (spawnedModel.ReadyToRender(out layerAmount))
                    {
                        SwipeAnimation = Mathf.MoveTowards(SwipeAnimation, 1f, Time.deltaTime / .7f);
                        // Maps progress to x: 0 gives −2000, 0.5 gives 0 and 1 gives 2000. A full
                        // run takes 0.7 s.
                        var actualPos = (-1f + SwipeAnimation * 2f) * 2000f;
                        Swipe.localPosition = new Vector3(actualPos, 0f);
                    }
                }

				// ready is still set during the first half. At the midpoint the card snaps to
				// centre, ready is cleared, input is blocked for 0.5 s and the entry is swapped.
				// The second half then runs until progress reaches 1, and the swipe resets.
				if (SwipeAnimation >= .5f && ready)
				{
					SwipeAnimation = .5f;
					Swipe.localPosition = new Vector3(0, 0, 0);
					ready = false;
					delay = .5f;
					NextEntry();
				}
				else if (SwipeAnimation == 1f)
				{
					Swiping = false;
					SwipeAnimation = 0f;
				}
			}
		}

		/// <summary>
		/// Shows the rating panel, stores both callbacks and appends click, hover and release
		/// handlers to each star's existing EventTrigger list.
		/// </summary>
		public void SetupVoting(Action onBatchRatingFinished, Action<User> goToProfile)
		{
			ActiveGameObjectManager.Instance.SetActive(RatingInterface.Container, true);
			ActiveGameObjectManager.Instance.SetActive(CollectInterface.Container, false);

			Foundation.Events.EventManager.Instance.Trigger(new UpdateBackground(RatingInterface.BackgroundAsset));

			this.onBatchRatingFinished = onBatchRatingFinished;
			this.goToProfile = goToProfile;
			for (int i = 0; i < Stars.Length; i++)
			{
				// A per-iteration copy, so each lambda captures its own star rather than the
				// shared loop variable.
				var starIndex = i;
				var triggers = Stars[i].EventTrigger.triggers;
				var entryClick = CreateEventTriggerEvent(
					EventTriggerType.PointerClick,
					(eventData) =>
					{
						OnStarClicked(eventData, starIndex);
					});
				triggers.Add(entryClick);
				var entryHover = CreateEventTriggerEvent(
					EventTriggerType.PointerEnter,
					(eventData) =>
					{
						OnPointerEnter(eventData, starIndex);
					});
				triggers.Add(entryHover);
				var entryUp = CreateEventTriggerEvent(
					EventTriggerType.PointerUp,
					OnPointerUp);
				triggers.Add(entryUp);
			}
			SelectStar(-1);
			ShowNoUnratedEntriesText(false);

			Foundation.Events.EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "CloseAgencyNodes"));
			Foundation.Events.EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "EnteredVoting"));
		}

		public void SetupCollect()
		{
			ActiveGameObjectManager.Instance.SetActive(CollectInterface.Container, true);
			ActiveGameObjectManager.Instance.SetActive(RatingInterface.Container, false);

			Foundation.Events.EventManager.Instance.Trigger(new UpdateBackground(CollectInterface.BackgroundAsset));

			CollectInterface.Stars.SetupSlider(UserManager.LocalPlayer, -1);

			Foundation.Events.EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "CloseAgencyNodes"));
			Foundation.Events.EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "EnteredCollect"));
		}

		/// <summary>
		/// Does nothing until SetRatedEntries has supplied a list. The star total is the sum of
		/// StarRating, the same figure SetupRatedEntries shows.
		/// </summary>
		public void CollectStars(Action callback)
		{
			if (currentRatedEntries == null)
				return;

			Sparkles.Play();

			seed = UnityEngine.Random.Range(0, 9999);
			starAmount = currentRatedEntries.Sum(ratedEntry => ratedEntry.StarRating);
			collectFraction = 1f / starAmount;
			collectCallback = callback;

			collectStars = true;
			lastCollect = 0f;
		}

		/// <summary>
		/// Stops the sparkles and resets progress. The callback is cleared after it runs, so it
		/// fires at most once per CollectStars.
		/// </summary>
		public void AwardStars()
        {
			Sparkles.Stop();
			collectStars = false;
            collectAnimation = 0;

            if (collectCallback != null)
            {
                collectCallback();
                collectCallback = null;
            }
        }

		public void SetupProgressBar(int current, int max, RewardType reward)
		{
			ProgressInterface.SetProgress(current, max, reward);
		}

		EventTrigger.Entry CreateEventTriggerEvent(EventTriggerType triggerType, UnityAction<BaseEventData> callback)
		{
			var entry = new EventTrigger.Entry();
			entry.eventID = triggerType;
			entry.callback.AddListener(callback);
			return entry;
		}

		/// <summary>
		/// Commits the chosen rating. It is ignored while swiping, during the post-swap delay, when
		/// a rating is already committed, or when no star is chosen.
		/// </summary>
		void OnPointerUp(BaseEventData evnt)
		{
			if (Swiping || delay > 0 || ready || rating < 1)
				return;
			
			ready = true;
		}

		/// <summary>
		/// Hover previews a rating by selecting the star under the pointer, under the same gating
		/// as a click.
		/// </summary>
		void OnPointerEnter(BaseEventData evnt, int starIndex)
		{
			if (delay > 0  || Swiping || ready)
				return;

			var evntNative = evnt as PointerEventData;
			SelectStar(starIndex);

		}

		void OnStarClicked(BaseEventData evnt, int starIndex)
		{
			if (delay > 0 || Swiping || ready)
				return;

			SelectStar(starIndex);

			EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "StarSelected"));
		}

		/// <summary>
		/// Index −1 sets rating to 0, which lights no star.
		/// </summary>
		void SelectStar(int index)
		{
			rating = index + 1;
		}

		/// <summary>
		/// Runs at the swipe midpoint. It stores the rating on the entry on screen, drops that
		/// entry from the queue, then shows the next entry or, once the queue is empty, calls the
		/// batch-finished callback.
		/// </summary>
		void NextEntry()
		{
			EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "AgencyRate"));

			if (currentUnratedEntries == null || currentUnratedEntries.Count == 0 || currentUnratedEntries[0] == null)
				return;

			currentUnratedEntries[0].SetStars(rating);
			currentUnratedEntries.RemoveAt(0);

			var nextEntry = currentUnratedEntries.FirstOrDefault();
			if (nextEntry != null)
			{
				SetupUnratedEntry(nextEntry);
			}
			else if (onBatchRatingFinished != null)
			{
				onBatchRatingFinished();
			}
		}

		/// <summary>
		/// Showing the message hides the rating panel and calls Clear, which despawns the doll and
		/// removes the profile listeners.
		/// </summary>
		void ShowNoUnratedEntriesText(bool show)
		{
			ActiveGameObjectManager.Instance.SetActive(NoEntriesBackground.gameObject, show);
			ActiveGameObjectManager.Instance.SetActive(RatingInterface.Container, !show);

			if (show)
			{
				NoEntriesText.text = ScriptLocalization.GUIGenericText.gui_t_agencyNoEntries;
				Clear();
			}
		}

		void ShowNoRatedEntriesText(bool show)
		{
			ActiveGameObjectManager.Instance.SetActive(NoEntriesBackground.gameObject, show);
			ActiveGameObjectManager.Instance.SetActive(CollectInterface.EntryContainer, !show);

			if (show)
			{
				NoEntriesText.text = ScriptLocalization.GUIGenericText.gui_agencyComeback;
				CollectInterface.ScrollView.Clear();
			}
		}

		/// <summary>
		/// Clear despawns the previous doll and removes the previous entry's listener, so the
		/// profile button opens only the current owner's profile.
		/// </summary>
		void SetupUnratedEntry(AgencyVoteEntry entry)
		{
			Clear();

			RatingInterface.ProfileButton.onClick.AddListener(() =>
			{
				goToProfile(entry.Owner);
			});
			
			var model = entry.Model;
            var mesh = AssetManager.Instance.SpawnDoll("FeedModel0", model.ActiveLookSlot, true, false);
			mesh.transform.SetParent(RatingInterface.ModelPositon, false);
			mesh.PrepareForUI(1);

			// Fixed layout for the doll inside ModelPositon: scale 370 on x and z with y left at
			// 1, moved 50 units down.
			var modelScale = 370;
			var modelYOffset = -50;
			mesh.transform.localScale = new Vector3(modelScale, 1, modelScale);
			mesh.transform.localPosition = new Vector3(0, modelYOffset, 0);
            spawnedModel = mesh;

			RatingInterface.ShowcaseOwnerText.text = string.Format(ScriptLocalization.GUIGenericText.gui_t_agencyStyledYou, entry.GetOwnerName());
			// Each new entry starts with no stars lit.
			SelectStar(- 1);
		}

		void SetupRatedEntries()
		{
			ShowNoRatedEntriesText(false);
			var moneyEarned = currentRatedEntries.Sum(ratedEntry => ratedEntry.StarRating);

			CollectInterface.ReceivedStarsText.text = 
				string.Format(ScriptLocalization.GUIGenericText.gui_t_receivedStars, moneyEarned);
			CollectInterface.ScrollView.Setup(currentRatedEntries);
		}

		/// <summary>
		/// Copies the array into the queue. An empty batch shows the no-entries message; otherwise
		/// the first entry is shown and input is held off for 0.5 s.
		/// </summary>
		public void SetVoteBatch(AgencyVoteEntry[] entries)
		{
			currentUnratedEntries = new List<AgencyVoteEntry>(entries);
			if (currentUnratedEntries.Count == 0)
			{
				ActiveGameObjectManager.Instance.SetActive(RatingInterface.Container, false);
				ShowNoUnratedEntriesText(true);
				return;
			}

			ActiveGameObjectManager.Instance.SetActive(RatingInterface.Container, true);
			SetupUnratedEntry(currentUnratedEntries[0]);
			delay = .5f;
		}

		public void SetRatedEntries(AgencyRatedEntry[] entries)
		{
			currentRatedEntries = new List<AgencyRatedEntry>(entries);
			if (currentRatedEntries.Count == 0)
			{
				ShowNoRatedEntriesText(true);
				return;
			}

			SetupRatedEntries();
		}

		/// <summary>
		/// Runs the callback straight away.
		/// </summary>
		public void OnVoteRewardReceived(int fans, Action finishCallback)
		{
            finishCallback();
		}

		/// <summary>
		/// Despawns the doll only when one is held, then removes every profile-button listener.
		/// </summary>
		public void Clear()
		{
			if (spawnedModel)
            {
				AssetManager.Instance.DespawnAsset(spawnedModel);
				spawnedModel = null;
			}
            RatingInterface.ProfileButton.onClick.RemoveAllListeners();
        }

		public override void Shutdown()
		{
			base.Shutdown();
			Clear();
			CollectInterface.ScrollView.Reset();
		}
	}

	[Serializable]
	public class ModelAgencyProgress
	{
		public Slider ProgressSlider;
		public Text ProgressText;

		public GameObject CashReward;
		public GameObject GemReward;

		/// <summary>
		/// With current 3 and max 10, the slider shows 0.3 and the text reads "7/10", the amount
		/// left over the max. Reward types other than Small and Big hide both icons.
		/// </summary>
		public void SetProgress(float current, float max, RewardType reward)
		{
			ProgressSlider.value = current / max;
			ProgressText.text = string.Format("{0}/{1}", max - current, max);

			ActiveGameObjectManager.Instance.SetActive(CashReward, reward == RewardType.Small);
			ActiveGameObjectManager.Instance.SetActive(GemReward, reward == RewardType.Big);
		}
	}

    [Serializable]
    public class ModelAgencyRatingInterface
    {
		public GameObject Container;
		public WebpAsset BackgroundAsset;
        public GameObject Stars;
        public Text ShowcaseOwnerText;
        public Button ProfileButton;
        public RectTransform ModelPositon;
    }

    [Serializable]
	public class ModelAgencyStar
	{
		public Button Button;
		public Transform Image;

		public ParticleSystem Particles;
		public EventTrigger EventTrigger;
 
		[HideInInspector]
		public bool Selected;
		/// <summary>
		/// Animated star scale from 0 to 1, stepped in Update and passed through Berp.
		/// </summary>
		[HideInInspector]
		public float Size;
	}

	[Serializable]
	public class ModelAgencyCollectInterface
	{
        public GameObject Container;
        public GameObject EntryContainer;
        public WebpAsset BackgroundAsset;
        public ModelAgencyScrollView ScrollView;
        public LayoutElement ScrollViewItemsLayout;
        public RectTransform ScrollViewContent;
		public Text ReceivedStarsText;
		public GUIStars Stars;
		public Button CollectButton;
	}
}
