/*
 * Shows the player's cash, gems, level, rank and XP on the HUD, and runs the slide-out HUD menu.
 * Stat changes arrive either as event-manager events (DisplayStatChange, TriggerParticle,
 * FriendsDataChange) or as direct calls to the public Update* methods. Those methods compute
 * target values and start HudAnimation instances, which Update then advances each frame through
 * the delegates wired in SetupAnimations. UpdateLevelText, PlayerChangedLevel, UpdateXpBar and the
 * per-frame XP updater share the level-up state (playerHasLevelUp, levelStepModifier,
 * lowestLevelHad), so a level-up must be flagged before UpdateXpBar runs for the bar to fill to
 * the end and wrap. Opening the menu locks the GUI and registers a back-button callback, closing
 * it undoes both, and Shutdown removes the subscriptions made in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Foundation.GUI;
using System;
using Fashionista.Events;
using Fashionista.GUI.Helpers;
using Foundation.Events;
using I2.Loc;
using Fashionista.Users;
using Foundation;
using Fashionista.Game;
using Fashionista.Helpers;
using Fashionista.Leveling;
using Fashionista.FX;

namespace Fashionista.GUI.Widgets 
{
    public class GUIHUDWidget : GUIWidgetBase
    {
        public Slider EnergySlider;
		public Slider XpSlider;
		public RectTransform EnergyRect;
		public GameObject EnergyLinePrefab;
		public Text CashText;
		public Text GemsText;
		public Text FansText;
		public Text LevelText;
		public Text EnergyGainText;
		public Text RankText;

	/// <summary>
	/// Cash and Gems hold the last target values handed to the cash and gems animations; Xp holds
	/// the XP bar's target fill, as a fraction of the current level's span.
	/// </summary>
	int Cash;
	int Gems;
	float Xp;

	public Button HudMenuButton, CloseHudMenuButton;
	public Button BuyEnergy, BuyCash, BuyGems;
	public Animator CashAnimator, GemsAnimator;
	public ParticleSystem CashGain, GemsGain, XpGain;
	public ParticleSystem CashLoss, GemsLoss;
	public Text CashLowText, GemLowText;

	public GameObject HudMenu;
	public GameObject GemRibbon;

	public Button ProfileButton, FeedButton, TopListButton, NewsButton, FriendsButton, SettingsButton, HomeButton, CityButton, CheatsButton;
	public Image MenuAlert, ProfileAlert, TopListAlert, FriendsAlert, SettingsAlert, HomeAlert, CityAlert;

	public Transform HudLevel;
	public Transform LevelBar;

	public ParticleSystem XpSparkles;

	public string ParticleAnimationGain = string.Empty, ParticleAnimationLoss = string.Empty, ParticleAnimationCashLow = string.Empty,
			ParticleAnimationGemsLow = string.Empty;

	/// <summary>
	/// An animation is stepped by Update only while IsActive is set; its UpdateAnimation delegate
	/// is assigned in SetupAnimations.
	/// </summary>
	public HudAnimation CashAnimation = new HudAnimation(2f);
	public HudAnimation GemsAnimation = new HudAnimation(1f);
	public HudAnimation LevelAnimation = new HudAnimation(1f);
	/// <summary>
	/// Built once in SetupAnimations; Update and UpdateHUDImmediate iterate it, so it has to exist
	/// before the first frame.
	/// </summary>
	HudAnimation[] HudAnimations;

	/// <summary>
	/// The first level seen when the fame-derived level ran ahead of the stored FameLevel; 0 means
	/// no such gap is pending.
	/// </summary>
	int lowestLevelHad = 0;
	/// <summary>
	/// Seconds since the last ad-readiness poll; Update resets it after each poll.
	/// </summary>
	float CheckForAdsTimer;
	/// <summary>
	/// Set by UpdateLevelText or PlayerChangedLevel. Cleared by UpdateHudAnimation once the bar
	/// reaches 1, or by UpdateLevelText called with false.
	/// </summary>
	bool playerHasLevelUp;

	/// <summary>
	/// The normalized animation time at which the bar reaches 1 during a level-up; 0 means the
	/// animation is not split.
	/// </summary>
	float levelStepModifier;
	/// <summary>
	/// Progress of the level badge bounce. It starts at 1, so no bounce plays until a finished
	/// level animation resets it to 0.
	/// </summary>
	float LevelBounceAnimation = 1f;

	/// <summary>
	/// Tracks whether MenuIn was played, so that MenuOut plays only after it.
	/// </summary>
	bool isHudOpen = false;

        /// <summary>
        /// SetupAnimations runs first so the HudAnimations array exists before Update. The final
        /// OnFriendsChange(null) applies the current alert state without waiting for an event.
        /// </summary>
        void Awake()
        {
			SetupAnimations();

			HudMenuButton.onClick.AddListener(ToggleHudMenu);
            XpSlider.value = Xp = 0;

            EventManager.Instance.Subscribe ("TriggerParticle", OnTriggerParticle);
			EventManager.Instance.Subscribe("FriendsDataChange", OnFriendsChange);
			EventManager.Instance.Subscribe("DisplayStatChange", OnDisplayStat);

			SetupBasicCallbacks();

			OnFriendsChange(null);
        }

		/// <summary>
		/// The null check makes repeat calls do nothing, so the delegates are assigned only once.
		/// </summary>
		void SetupAnimations()
		{
			if (HudAnimations != null)
				return;
			
			CashAnimation.UpdateAnimation = UpdateCashAnimation;
			GemsAnimation.UpdateAnimation = UpdateGemsAnimation;
			LevelAnimation.UpdateAnimation = UpdateLevelAnimation;

			HudAnimations = new HudAnimation[] { CashAnimation, GemsAnimation, LevelAnimation };
		}

		/// <summary>
		/// Each navigation button closes the menu first, which unlocks the GUI, and then raises a
		/// ButtonClicked event with index 0.
		/// </summary>
		void SetupBasicCallbacks()
		{
			CloseHudMenuButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
			});
			ProfileButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.BuyResource, 0));
			});
			FeedButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.Feed, 0));
			});
			TopListButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.Toplist, 0));
			});
			NewsButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.News, 0));
			});
			FriendsButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.Friends, 0));
			});
			SettingsButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.Settings, 0));
			});
			HomeButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.Apartment, 0));
			});
			CityButton.onClick.AddListener(delegate
			{
				CloseHudMenu();
				EventManager.Instance.Trigger (new ButtonClicked (ButtonType.World, 0));
			});

			// The cheats button is optional on the prefab; when it is present, it is hidden.
			if (CheatsButton != null)
				ActiveGameObjectManager.Instance.SetActive (CheatsButton.gameObject, false);
		}

        /// <summary>
        /// Only active animations are stepped. The ad check polls about every 10 seconds, so the
        /// gem ribbon keeps its prefab state until the first poll.
        /// </summary>
        void Update()
        {
			for (int i = 0; i < HudAnimations.Length; i++)
			{
				var anim = HudAnimations[i];
				if (anim.IsActive)
					anim.UpdateAnimation();
			}

			CheckForAdsTimer += Time.deltaTime;
			if (CheckForAdsTimer > 10)
			{
				CheckForAdsTimer = 0;
				ShowGemRibbon(AdHelper.IsAnyAdReady());
			}
        }

		void UpdateCashAnimation()
		{
			HudAnimation.UpdateHudAnimation(CashAnimation, CashText);
		}

		void UpdateGemsAnimation()
		{
			HudAnimation.UpdateHudAnimation(GemsAnimation, GemsText);
		}

		void UpdateLevelAnimation()
		{
			UpdateHudAnimation(LevelAnimation, XpSlider, XpSparkles);
		}

		/// <summary>
		/// Progress is t = Timer / Duration. Once t reaches 1, the bar snaps to ToValue, the badge
		/// scale is reset, the sparkles are parked and stopped, and the level-up state is cleared.
		/// Otherwise t is passed through the animation curve to give newValue.
		/// </summary>
		void UpdateHudAnimation(HudAnimation animation, Slider slider, ParticleSystem particleSystem)
		{
			if (animation.Timer / animation.Duration >= 1)
			{
				animation.IsActive = false;
				animation.CurrentValue = animation.FromValue = animation.ToValue;
				slider.value = animation.CurrentValue;

				HudLevel.localScale = Vector3.one;

				var pos = particleSystem.transform.localPosition;
				pos.x = slider.fillRect.rect.xMax * 2f - ((float)Screen.width / (float)Screen.height * 960f);
				particleSystem.transform.localPosition = pos;

				levelStepModifier = 0;
				LevelBounceAnimation = 0;
				particleSystem.Stop();

				return;
			}

			animation.Timer += Time.deltaTime;
			float newValue = animation.Curve.Evaluate(animation.Timer / animation.Duration);

			// The bounce value moves toward 1 over 0.4 s. PingPong(x, 0.5) rises to 0.5 and then
			// falls back to 0, so the badge scale goes 1 → 1.25 → 1; for example, x = 0.5 gives a
			// scale of 1.25.
			LevelBounceAnimation = Mathf.MoveTowards(LevelBounceAnimation, 1f, Time.deltaTime / 0.4f);
			HudLevel.localScale = Vector3.one * ( 1f + (Mathf.PingPong(LevelBounceAnimation, 0.5f) * 0.5f));

			float fromValue;
			// In the normal path, after a level-up split at m, newValue is remapped from [m, 1] to
			// [0, 1]. Example: with m = 0.4 and a curve value of 0.7, the result is (0.7 − 0.4) /
			// 0.6 = 0.5, so the bar is halfway from 0 to the target.
			if (!playerHasLevelUp && animation.ToValue > animation.FromValue)
			{
				if (levelStepModifier != 0f)
					newValue = (newValue - levelStepModifier) / (1f - levelStepModifier);
				fromValue = Mathf.Lerp(animation.FromValue, animation.ToValue, newValue);
			}
			else // User has level upped.
			{
				fromValue = Mathf.Lerp(animation.CurrentValue, 1f, newValue / levelStepModifier);
				if (fromValue >= 1f)
				{
					levelStepModifier = newValue;
					animation.FromValue = 0f;
					playerHasLevelUp = false;
				}
			}

			slider.value = fromValue;
			if (particleSystem)
			{
				// The sparkles' x position comes from the fill rect's right edge and the screen
				// aspect ratio, using the same formula as the finish branch.
				var pos = particleSystem.transform.localPosition;
				pos.x = slider.fillRect.rect.xMax * 2f - ((float)Screen.width / (float)Screen.height * 960f);
				particleSystem.transform.localPosition = pos;
			}
		}

		public void UpdateRank()
		{
			Player player = UserManager.LocalPlayer;
			RankText.text = player.Stats.RankName;
		}

		/// <summary>
		/// A Fame change ignores the event value and recomputes the bar from the player. Cash and
		/// Gems values are truncated to int and applied as deltas.
		/// </summary>
		void OnDisplayStat(EventBase eventInstance)
		{
			DisplayStatChange e = eventInstance as DisplayStatChange;
			if (e == null) return;

			switch (e.Stat)
			{
			case Game.PlayerDataStat.Fame:
				UpdateXpBar ();
				break;
			case Game.PlayerDataStat.Cash:
				UpdateCash ((int)e.Value);
				break;
			case Game.PlayerDataStat.Gems:
				UpdateGems ((int)e.Value);
				break;
			}
		}

		/// <summary>
		/// Calling this with the default false clears any pending level-up flag.
		/// </summary>
		public void UpdateLevelText(bool hasLeveledUp = false)
		{   
			Player player = UserManager.LocalPlayer;
			LevelText.text = GUIManager.Instance.FormatNumber(player.Stats.FameLevel);

			playerHasLevelUp = hasLeveledUp;
		}

		/// <summary>
		/// The News button is shown only from level 2 upward.
		/// </summary>
		public void UpdateNewsButton(long newLevel)
		{
			ActiveGameObjectManager.Instance.SetActive (NewsButton.gameObject, newLevel >= 2);
		}

		/// <summary>
		/// Gets the level span from FameToNextLevel; a span of 0 empties the bar. When fame has run
		/// past the stored level, the bar measures from the first lagging level to the next level
		/// boundary. Example with assumed values FameForLevel(3) = 100 and FameForLevel(5) = 300, a
		/// fame of 200, received level 4 and lowest level 3: span = 200, so Xp = 0.5.
		/// </summary>
		public void UpdateXpBar()
		{
			Player player = UserManager.LocalPlayer;
			long xpTotal = PlayerResources.PlayerFameHelper.FameToNextLevel(player.Stats.FameLevel);
			if (xpTotal != 0)
			{
				int receivedLevel = PlayerResources.PlayerFameHelper.LevelFromFame(player.Stats.Fame);
				if (receivedLevel == player.Stats.FameLevel)
				{
					Xp = (float)(player.Stats.Fame - PlayerResources.PlayerFameHelper.FameForLevel(receivedLevel)) / (float)xpTotal;
					lowestLevelHad = 0;
				}
				else
				{
					if (lowestLevelHad == 0)
						lowestLevelHad = receivedLevel;

					long receivedLevelXp = PlayerResources.PlayerFameHelper.FameForLevel(lowestLevelHad);
					xpTotal = PlayerResources.PlayerFameHelper.FameForLevel((receivedLevel + 1)) - receivedLevelXp;
					Xp = (float)(player.Stats.Fame - receivedLevelXp) / (float)xpTotal;
				}

				// The animation starts from what the slider currently shows. When a level-up is
				// flagged, the split point is set; for example, a bar at 0.8 with a target of 0.2
				// gives (1 − 0.8) / 1.2 ≈ 0.167.
				if (Xp != XpSlider.value)
				{
					LevelAnimation.CurrentValue = XpSlider.value;
					LevelAnimation.StartAnimation(XpSlider.value, Xp);

					if (playerHasLevelUp)
						levelStepModifier = (1f - LevelAnimation.CurrentValue) / (1f + LevelAnimation.ToValue);

					XpSparkles.Play();
				}
			}
			else
			{
				XpSlider.value = Xp = 0;
			}
		}

		/// <summary>
		/// This only raises the flag; clearing it is left to UpdateHudAnimation and
		/// UpdateLevelText.
		/// </summary>
		public void PlayerChangedLevel(bool hasLeveledUp)
		{
			if (hasLeveledUp)
			{
				playerHasLevelUp = true; 
			}
		}

		/// <summary>
		/// −1 reloads the player's absolute cash. Any other value is added to the truncated
		/// animated value; for example, 120.6 plus 30 gives a target of 150. A delta of exactly −1
		/// is therefore read as a reload.
		/// </summary>
		public void UpdateCash(int cash = -1)
		{
			if (cash == -1)
			{
				Player player = UserManager.LocalPlayer;
				cash = player.Cash;
			}
			else
				cash = (int)CashAnimation.CurrentValue + cash;

			Cash = cash;

			CashAnimation.StartAnimation(CashAnimation.CurrentValue, Cash);

			// The low-cash threshold scales with level; at level 4, cash below 200 queues a
			// CashLow effect 3 seconds later.
			if (cash < 50 * Users.UserManager.LocalPlayer.UserData.fameLevel)
			{
				EventManager.Instance.TriggerDelayed (new TriggerParticle (TriggerParticle.Effects.CashLow), 3f);
			}
		}

		public void ShowGemRibbon(bool show)
		{
			ActiveGameObjectManager.Instance.SetActive (GemRibbon, show);
		}

		/// <summary>
		/// Same scheme as UpdateCash, but the low-gems threshold is a fixed 20.
		/// </summary>
		public void UpdateGems(int gems = -1)
		{
			if (gems == -1)
			{
				Player player = UserManager.LocalPlayer;
				gems = player.Gems;
			}
			else
				gems = (int)GemsAnimation.CurrentValue + gems;

			Gems = gems;

			GemsAnimation.StartAnimation(GemsAnimation.CurrentValue, Gems);

			if (gems < 20)
			{
				EventManager.Instance.TriggerDelayed (new TriggerParticle (TriggerParticle.Effects.GemsLow), 3f);
			}
		}

		/// <summary>
		/// Snaps the whole HUD to its current state. While rewards are pending, their cash and gems
		/// are subtracted from the totals, the results are clamped at 0 and then turned into deltas
		/// against the animated values. Example: cash 500, pending 200, animated 100 gives 300,
		/// then a delta of 200, so the target is 300. Without pending rewards, −1 makes the methods
		/// reload the totals.
		/// </summary>
		public void UpdateHUDImmediate()
		{
			bool pendingCrs = Cache.CovergirlRewardCache.NumFashionRewards > 0;
			Player player = UserManager.LocalPlayer;

			int baseCash = player.Cash;
			int baseGems = player.Gems;
			if (pendingCrs)
			{
				var crEntries = Cache.CovergirlRewardCache.FashionRewards();

				for (int i = 0; i < crEntries.Count; i++)
				{
					var entry = crEntries[i];
					baseCash -= entry.Cash;
					baseGems -= entry.Gems;
				}

				if (baseCash < 0)
					baseCash = 0;
				if (baseGems < 0)
					baseGems = 0;

				baseCash -= (int)CashAnimation.CurrentValue;
				baseGems -= (int)GemsAnimation.CurrentValue;
			}
			else
			{
				baseCash = -1;
				baseGems = -1;
			}

			UpdateRank();
			// UpdateLevelText runs before UpdateXpBar and clears any level-up flag, so the bar
			// does not take the split path.
			UpdateLevelText();
			UpdateNewsButton(player.Stats.FameLevel);
			UpdateXpBar();
			UpdateCash(baseCash);
			UpdateGems(baseGems);

			CashText.text = GUIManager.Instance.FormatNumber(Cash);
			GemsText.text = GUIManager.Instance.FormatNumber(Gems);
			XpSlider.value = Xp;

			// Setting Timer to Duration makes the next Update finish each animation at its
			// ToValue.
			for (int i = 0; i < HudAnimations.Length; i++)
			{
				var animation = HudAnimations[i];
				animation.Timer = animation.Duration;
			}
		}

		/// <summary>
		/// Gain effects spawn particles at the event position through the ParticleAnimation
		/// component. Loss effects fire the animator trigger and restart the loss particles with
		/// Stop followed by Play. Low effects copy the shown amount into the warning label before
		/// triggering.
		/// </summary>
		void OnTriggerParticle(EventBase e)
		{
			TriggerParticle e2 = e as TriggerParticle;
			switch (e2.EffectType)
			{
			case TriggerParticle.Effects.CashGain:
				ParticleAnimation pa1 = CashGain.GetComponent<ParticleAnimation> ();
				pa1.SpawnParticles (e2.Position);
				break;
			case TriggerParticle.Effects.CashLoss:
				CashAnimator.SetTrigger (ParticleAnimationLoss);
				CashLoss.Stop ();
				CashLoss.Play ();
				break;
			case TriggerParticle.Effects.GemsGain:
				ParticleAnimation pa2 = GemsGain.GetComponent<ParticleAnimation> ();
				pa2.SpawnParticles (e2.Position);
				break;
			case TriggerParticle.Effects.FameGain:
				ParticleAnimation pa3 = XpGain.GetComponent<ParticleAnimation> ();
				pa3.SpawnParticles (e2.Position);
				break;
			case TriggerParticle.Effects.GemsLoss:
				GemsAnimator.SetTrigger (ParticleAnimationLoss);
				GemsLoss.Stop ();
				GemsLoss.Play ();
				break;
			case TriggerParticle.Effects.FansGain:
				break;
			case TriggerParticle.Effects.CashLow:
				CashLowText.text = CashText.text;
				CashAnimator.SetTrigger (ParticleAnimationCashLow);
				break;
			case TriggerParticle.Effects.GemsLow:
				GemLowText.text = GemsText.text;
				GemsAnimator.SetTrigger (ParticleAnimationGemsLow);
				break;
			}
		}

		/// <summary>
		/// One flag drives both the menu-button alert and the friends alert.
		/// </summary>
		void OnFriendsChange(EventBase e)
		{
			bool hasFriendsAlert = UserManager.LocalPlayer.AlertData.FriendsChanged;
				
			ActiveGameObjectManager.Instance.SetActive (MenuAlert.gameObject, hasFriendsAlert);
			ActiveGameObjectManager.Instance.SetActive (FriendsAlert.gameObject, hasFriendsAlert);
		}

		/// <summary>
		/// The toggle follows HudMenu.activeSelf rather than isHudOpen.
		/// </summary>
		void ToggleHudMenu()
		{
			if (HudMenu.activeSelf) 
				CloseHudMenu ();
			else
				OpenHudMenu ();
		}

		public void OpenHud(bool animateIn)
		{
			if (animateIn)
				StartAnimation ("In");
			else
				StartAnimation ("Idle");
		}

		public void HideHud()
		{
			StartAnimation ("Hidden");
		}

		/// <summary>
		/// The unlock and the callback removal always happen, even when the menu was not open;
		/// MenuOut plays only if MenuIn played.
		/// </summary>
		public void CloseHudMenu()
        {
			EventManager.Instance.Trigger (new GUILock (false));
			GUIBackButtonManager.Instance.RemoveCallback (OnBackButtonPressed);

			if (isHudOpen)
				StartAnimation ("MenuOut");
			isHudOpen = false;
        }

        public void OpenHudMenu()
        {
			EventManager.Instance.Trigger (new TriggerSound(TriggerSound.SoundEvent.OpenMenu));
			EventManager.Instance.Trigger (new GUILock (true));
			GUIBackButtonManager.Instance.AddCallback (OnBackButtonPressed, true);
			StartAnimation ("MenuIn");

			isHudOpen = true;
        }

		/// <summary>
		/// The back button closes the menu only while the GUI is locked, which OpenHudMenu
		/// arranges.
		/// </summary>
		void OnBackButtonPressed()
		{
			if (GUILockManager.Instance.GUILocked)
			{
				CloseHudMenu ();
			}
		}

		/// <summary>
		/// Removes the same three event subscriptions that Awake made, plus the back-button
		/// callback.
		/// </summary>
		public override void Shutdown()
		{
			base.Shutdown ();
			EventManager.Instance.Unsubscribe("TriggerParticle", OnTriggerParticle);
			EventManager.Instance.Unsubscribe("FriendsDataChange", OnFriendsChange);
			EventManager.Instance.Unsubscribe("DisplayStatChange", OnDisplayStat);
			GUIBackButtonManager.Instance.RemoveCallback (OnBackButtonPressed);
		}
    }
}
