/*
 * Drives the feed screen's two pairwise voting views (fashion dolls and beauty avatars) and its
 * runway-shows tab. Setup and SetupBeauty store the state's callbacks, then SetupFeedEntry or
 * SetupFeedEntryBeauty fill the two slots. OnVote or OnVoteBeauty record the chosen slot, and
 * Update plays the scale-and-swipe animation frame by frame. Halfway through the swipe, Update
 * asks for the next batch through the stored callback and waits for the new content to report
 * ready. The runway part builds event buttons and look-slot pickers from ShowcaseManager and the
 * local player, and keeps one shared runway doll and the selected event in fields.
 */
using Fashionista.Assets;
using Fashionista.BeautyFeed;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Feed;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Foundation.GUI;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.States;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Backend.Requests;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI.Widgets {
	/// <summary>
	/// Unity widget whose public fields are scene references. Setup must run before a fashion vote
	/// and SetupBeauty before a beauty vote, because Update calls getNewBatch and beautyGetNewBatch
	/// without null checks.
	/// </summary>
	public class GUIFeedWidget : GUIWidgetBase {
		public GameObject BlackBackground;
		public GameObject Container;
		public GameObject BeautyContainer;
		public GameObject BeautyModelSlotsContainer;
		public GameObject BeautyOpaqueBackground;
		public FeedSlot[] Slots;
		public BeautyFeedSlot[] BeautySlots;
		public FeedProgress ProgressInterface;
		public FeedProgress BeautyProgressInterface;
		public FeedVersus VersusInterface;
		public BeautyFeedVersus BeautyVersusInterface;
		public GameObject NoEntriesText;
		public GameObject NoBeautyEntriesText;
		public WebpAsset BackgroundAsset;
		public Transform Swipe;
		public Transform BeautySwipe;
		public Transform VersusBar;
		public GameObject FashionTab;
		public GameObject BeautyTab;
		public AnimationCurve VoteAnimationCurve;
		public GameObject YourShowsTab;
		public GameObject RunwayEventStatus;
		public GameObject RunwayEventEnter;
		public RunwayEventButton[] RunwayEventButtons;
		public RunwayEventButton[] FashionRunwayEventButtons;
		public RunwayEventButton[] BeautyRunwayEventButtons;
		public GameObject[] EventButtonArrows;
		public AvatarSlotHolder BeautyAvatarSlotHolder;
		public AvatarSlotHolder FashionAvatarSlotHolder;
		/// <summary>
		/// Enter button whose look-slot picker was opened last, set by the SelectEnterRunwayEvent*
		/// methods and used when a look slot is picked.
		/// </summary>
		RunwayEventButton CurrentLookSlot;
		public Button LookSlotHiderButton;
		public Button RunwayEventEditLookButton;
		public Button RunwayEventEnterButton;
		public Candlelight.UI.HyperText RunwayEventLikes;
		public Candlelight.UI.HyperText RunwayEnterCost;
		HUDFeedState.RunwayType runwayType;
		UnityAction<HUDFeedState.RunwayType> startRunway;
		UnityAction<int> assignLookSlot;
		UnityAction<PlayerLookSlot> buyLookSlot;
		UnityAction gotoApartment;
		/// <summary>
		/// Showcase chosen in the active view. SelectEnterRunwayEvent sets it back to null so late
		/// likes responses are ignored.
		/// </summary>
		ShowcaseEvent activeRunwayEvent = null;
		MeshDollAsset activeRunwayDoll = null;
		Action<User> profileCallback;
		Action<int> voteCallback;
		Action<int> getNewBatch;
		Action<User> beautyProfileCallback;
		Action<int> beautyVoteCallback;
		Action<int> beautyGetNewBatch;
		float BeautyVoteAnimation = 0f;
		float BeautySwipeAnimation = 0f;
		float BeautySwipingDirection = 0f;
		bool BeautySwiping = false;
		float VoteAnimation = 0f;
		float SwipeAnimation = 0f;
		float SwipingDirection = 0f;
		bool Swiping = false;
		float VoteAnimationDelay = 0f;
		bool Delaying = false;
		/// <summary>
		/// Dolls in slot order, so index i matches VoteId i in Update and in ReadyToVote.
		/// </summary>
		List<MeshDollAsset> spawnedModels = new List<MeshDollAsset>();
		List<ModelAvatar> spawnedAvatars = new List<ModelAvatar>();
		/// <summary>
		/// -1 means no beauty vote is animating; 0 or 1 is the voted slot.
		/// </summary>
		int BeautyVoteId = -1;
		/// <summary>
		/// -1 means no fashion vote is animating; 0 or 1 is the voted slot.
		/// </summary>
		int VoteId = -1;
		void Update() {
			// fashion voting animations
			if(VoteId >= 0) {
				// Goes from 0 to 1 in 0.5 s whatever the frame rate.
				VoteAnimation = Mathf.MoveTowards(VoteAnimation, 1f, Time.deltaTime / 0.5f);
				for(int i = 0; i < spawnedModels.Count; i++) {
					float s = VoteAnimationCurve.Evaluate(VoteAnimation) * 0.2f;
					// The voted doll grows and the other shrinks by the same curve amount. For
					// example, a curve value of 0.5 gives s=0.1, so the scales are 1.1·370=407 and
					// 0.9·370=333.
					Vector3 scale = (1f + ((i == VoteId) ? s : -s)) * Vector3.one * 370f;
					// Y stays 1, the same flat depth SetupFeedEntry gives the doll, so only X and
					// Z follow the curve.
					scale.y = 1f;
					spawnedModels[i].transform.localScale = scale;
				}
				// The swipe starts once the vote animation passes a quarter (about 0.125 s in).
				// Voting slot 0 sets direction -1, and slot 1 sets +1.
				if(VoteAnimation > 0.25f && Swiping == false) {
					Swiping = true;
					SwipingDirection = VoteId == 0 ? -1 : 1;
				}
			}
			if(Swiping) {
				bool checkReady = true;
				// After the batch request VoteId is -1, so the second half waits until the new
				// dolls are ready. The wait is skipped when the no-entries text is shown, because
				// there may be nothing to load.
				if(VoteId == -1 && !ReadyToVote() && !NoEntriesText.activeSelf) {
					// Wait for models to be ready.
					checkReady = false;
				}
				// The delay is at least 1 s of real time, counted only while checkReady allows
				// progress or not.
				if(Delaying) {
					VoteAnimationDelay += Time.deltaTime;
					Delaying = VoteAnimationDelay < 1f;
				}
				if(checkReady && !Delaying) {
					SwipeAnimation = Mathf.MoveTowards(SwipeAnimation, 1f, Time.deltaTime / 0.5f);
					// Maps progress 0..1 to X from -2000·dir through 0 at 0.5 to +2000·dir at 1.
					// For dir=1 at progress 0.25, X = (-1+0.5)·2000 = -1000.
					float xPosition = (-1f + SwipeAnimation * 2f) * 2000f * SwipingDirection;
					Swipe.localPosition = new Vector3(xPosition, 0f, 0f);
					// Avatar scale rises from 0 to 1 over the first half and falls back to 0 over
					// the second. For example, progress 0.75 gives 1-(0.25·2)=0.5.
					if(SwipeAnimation >= 0.5f)
						VersusInterface.SetAvatarScale(1f - (SwipeAnimation - 0.5f) * 2f);
					else
						VersusInterface.SetAvatarScale(SwipeAnimation * 2f);
				}
				// Midpoint with a vote pending: clamp at the centre, request the next batch, and
				// reset the vote state so later frames take the waiting branch above. The 1 s
				// delay is armed here.
				if(SwipeAnimation >= 0.5f && VoteId >= 0) {
					SwipeAnimation = 0.5f;
					Swipe.localPosition = new Vector3(0f, 0f, 0f);
					VersusInterface.SetAvatarScale(1f);
					getNewBatch(VoteId);
					VoteAnimation = 0f;
					VoteId = -1;
					Delaying = true;
					VoteAnimationDelay = 0f;
				} else if(SwipeAnimation == 1f) {
					VersusBar.localPosition = new Vector3(0f, 0f, 0f);
					VersusInterface.Clear();
					VersusInterface.ApplyUsers(profileCallback);
					VersusInterface.SetAvatarScale(0f);
					Swiping = false;
					SwipeAnimation = 0f;
					VoteAnimationDelay = 0f;
				}
			}
			// beauty voting animations
			if(BeautyVoteId >= 0) {
				// Same timing as the fashion vote, but it scales each beauty slot's whole image
				// and keeps Z at 1 instead of Y.
				BeautyVoteAnimation = Mathf.MoveTowards(BeautyVoteAnimation, 1f, Time.deltaTime / 0.5f);
				for(int i = 0; i < BeautySlots.Length; i++) {
					float s = VoteAnimationCurve.Evaluate(BeautyVoteAnimation) * 0.2f;
					Vector3 scale = (1f + ((i == BeautyVoteId) ? s : -s)) * Vector3.one;
					scale.z = 1f;
					BeautySlots[i].wholeImage.transform.localScale = scale;
				}
				if(BeautyVoteAnimation > 0.25f && BeautySwiping == false) {
					BeautySwiping = true;
					BeautySwipingDirection = BeautyVoteId == 0 ? -1 : 1;
				}
			}
			if(BeautySwiping) {
				bool checkReady = true;
				// Unlike fashion, the beauty swipe has no 1 s delay and no no-entries bypass, so
				// it waits until the beauty avatars are ready.
				if (BeautyVoteId == -1 && !BeautyReadyToVote()) {
					checkReady = false;
				}
				if(checkReady) {
					// Dividing by 0.7 makes the full beauty swipe take 0.7 s, compared with 0.5 s
					// for fashion.
					BeautySwipeAnimation = Mathf.MoveTowards(BeautySwipeAnimation, 1f, Time.deltaTime / 0.7f);
					float xPosition = (-1f + BeautySwipeAnimation * 2f) * 2000f * BeautySwipingDirection;
                    BeautySwipe.localPosition = new Vector3(xPosition, 0f, 0f);
				}
				// ClearBeauty resets the image scales and the avatar list before the new batch is
				// requested, so BeautyReadyToVote waits for the new avatars.
				if(BeautySwipeAnimation >= 0.5f && BeautyVoteId >= 0) {
					BeautySwipeAnimation = 0.5f;
					BeautySwipe.localPosition = new Vector3(0f, 0f, 0f);
					ClearBeauty();
					beautyGetNewBatch(BeautyVoteId);
					BeautyVoteId = -1;
					BeautyVoteAnimation = 0f;
				} else if(BeautySwipeAnimation == 1f) {
                    BeautySwiping = false;
					BeautySwipeAnimation = 0f;
				}
			}
        }
		/// <summary>
		/// Stores the fashion callbacks and resets the background and versus bar. getNewBatch
		/// receives the voted slot index.
		/// </summary>
		public void Setup(Action<User> profileCallback, Action<int> voteCallback, Action<int> getNewBatch) {
			this.profileCallback = profileCallback;
			this.voteCallback = voteCallback;
			this.getNewBatch = getNewBatch;
			// Background is switched through the event system rather than set directly.
			EventManager.Instance.Trigger(new UpdateBackground(BackgroundAsset, 0));
			VersusBar.localPosition = new Vector3(0f, 0f, 0f);
			VersusInterface.SetAvatarScale(0f);
			VersusInterface.Clear();
		}
		public void SetupBeauty(Action<User> profileCallback, Action<int> voteCallback, Action<int> getNewBatch) {
			this.beautyProfileCallback = profileCallback;
			this.beautyVoteCallback = voteCallback;
			this.beautyGetNewBatch = getNewBatch;
		}
		/// <summary>
		/// Shows or hides the no-entries message in place of the voting container. Showing it also
		/// despawns any dolls.
		/// </summary>
		public void ShowNoEntriesText(bool show) {
			ActiveGameObjectManager.Instance.SetActive(NoEntriesText, show);
			ActiveGameObjectManager.Instance.SetActive(Container, !show);
			if(show)
				Clear();
        }
		public void ShowNoBeautyEntriesText(bool show) {
			ActiveGameObjectManager.Instance.SetActive(NoBeautyEntriesText, show);
			ActiveGameObjectManager.Instance.SetActive(BeautyContainer, !show);
			if(show) {
				ClearBeauty();
				// Hides the slot container and opaque background, and parks the swipe at X -2000,
				// the same offset Update uses at the start of a swipe.
				ActiveGameObjectManager.Instance.SetActive(BeautyModelSlotsContainer, !show);
				ActiveGameObjectManager.Instance.SetActive(BeautyOpaqueBackground, !show);
				BeautySwipe.localPosition = new Vector3(-2000f, 0f, 0f);
			}
        }
		/// <summary>
		/// Assumes the entry has at least two showcases and Slots has at least two elements,
		/// because it indexes 0 and 1 without checks. Clear runs first so spawnedModels never holds
		/// more than one batch.
		/// </summary>
		public void SetupFeedEntry(FeedGameEntry feedGameEntry) {
			Clear();
			FeedGameEntry.FeedShowcase[] showcasePair = feedGameEntry.ShowcasePair;
			User[] users = new User[2];
			for(int i = 0; i < 2; i++) {
				users[i] = showcasePair[i].Owner;
				FeedSlot slot = Slots[i];
				// The vote listener gets the slot index, which voteCallback receives and which
				// becomes VoteId when it reaches OnVote.
				slot.RegisterVoteListener(i, voteCallback);
				User user = showcasePair[i].Model;
				MeshDollAsset doll = AssetManager.Instance.SpawnDoll("FeedModel" + i, user.ActiveLookSlot, true);
				doll.transform.SetParent(slot.ModelPosition);
				doll.PrepareForUI(1);
				// Scale 370 must match the base scale used by the vote animation in Update, or the
				// first animated frame would jump.
				float scale = 370f;
				float offsetY = 0f;
				doll.transform.localScale = new Vector3(scale, 1f, scale);
				doll.transform.localPosition = new Vector3(0, offsetY, 0f);
				spawnedModels.Add(doll);
			}
			VersusInterface.Users = users;
			// If the versus avatars are already applied, Update applies the new users at the end
			// of the swipe instead.
			if(!VersusInterface.HasAppliedAvatars)
				VersusInterface.ApplyUsers(profileCallback);
		}
		/// <summary>
		/// Reuses the avatar components already in BeautySlots rather than spawning assets, so
		/// ClearBeauty only clears them.
		/// </summary>
		public void SetupFeedEntryBeauty(BeautyFeedGameEntry feedGameEntry) {
			ClearBeauty();
			BeautyFeedGameEntry.FeedShowcase[] showcasePair = feedGameEntry.ShowcasePair;
			User[] users = new User[2];
			for(int i = 0; i < 2; i++) {
				User user = showcasePair[i].Model;
				BeautySlots[i].avatar.SetupForCatwalk(user);
				BeautySlots[i].RegisterVoteListener(i, beautyVoteCallback);
				users[i] = user;
				spawnedAvatars.Add(BeautySlots[i].avatar);
			}
			BeautyVersusInterface.Setup(users, beautyProfileCallback);
		}
		/// <summary>
		/// Moving the versus bar to (-2000, 800) hides it during the animation, and Update moves it
		/// back to the origin when the swipe ends.
		/// </summary>
		public void OnVote(int slotId) {
			VoteId = slotId;
			Slots[slotId].Play();
			EventManager.Instance.Trigger(new OnboardingEvent(Onboarding.NodeConditionType.OnEvent, "VotingDoneFashion"));
			VersusBar.localPosition = new Vector3(-2000f, 800f, 0f);
		}
		/// <summary>
		/// Beauty has no versus bar to hide; Update handles the rest from BeautyVoteId.
		/// </summary>
		public void OnVoteBeauty(int slotId) {
			BeautyVoteId = slotId;
			BeautySlots[slotId].Play();
			EventManager.Instance.Trigger(new OnboardingEvent(Onboarding.NodeConditionType.OnEvent, "VotingDoneBeauty"));
		}
		/// <summary>
		/// Resets the fashion bar by default and the beauty bar when beauty is true.
		/// </summary>
		public void ResetProgressBar(bool beauty=false) {
			if(beauty==false)
				ProgressInterface.SetProgress(0f, 0f, RewardType.None);
			else
				BeautyProgressInterface.SetProgress(0f, 0f, RewardType.None);
		}
		public void SetupProgressBar(int current, int max, RewardType reward, bool beauty=false) {
			if(beauty == false)
				ProgressInterface.SetProgress(current, max, reward);
			else
				BeautyProgressInterface.SetProgress(current, max, reward);
		}
		/// <summary>
		/// False while no dolls exist or a vote animation is still running. A doll that isn't ready
		/// blocks only if it reports priority 0; other priorities are skipped. With every doll
		/// passing, the versus avatars decide.
		/// </summary>
		public bool ReadyToVote() {
			if(spawnedModels.Count == 0)
				return false;
			if(VoteAnimation > 0f)
				return false;
			int priority;
			for(int i = 0; i < spawnedModels.Count; i++)
				if(!spawnedModels[i].ReadyToRender(out priority)) {
					if(priority == 0)
						return false;
					else
						continue;
				}
			return VersusInterface.AvatarsReady();
		}
		/// <summary>
		/// All avatars must be ready with no priority exception, and then the beauty versus avatars
		/// decide.
		/// </summary>
		public bool BeautyReadyToVote() {
			if(spawnedAvatars.Count == 0)
				return false;
			for(int i = 0; i < spawnedAvatars.Count; i++)
				if(!spawnedAvatars[i].AvatarReady()) {
					return false;
				}
			return BeautyVersusInterface.AvatarsReady();
		}
		/// <summary>
		/// Releases the fashion dolls, the beauty avatars and the runway shows when the widget
		/// shuts down.
		/// </summary>
		public override void Shutdown() {
			base.Shutdown();

			Clear();
			ClearBeauty();
			ClearShows();
		}
		/// <summary>
		/// Despawns through AssetManager, then empties the list so ReadyToVote returns false until
		/// the next entry.
		/// </summary>
		public void Clear() {
			for(int i = 0; i < spawnedModels.Count; i++)
				AssetManager.Instance.DespawnAsset(spawnedModels[i]);
			spawnedModels.Clear();
		}
		/// <summary>
		/// Resets every slot's image scale to one, undoing the vote animation's enlargement.
		/// </summary>
		public void ClearBeauty() {
			for(int i = 0; i < BeautySlots.Length; i++) {
				BeautySlots[i].avatar.Clear();
				BeautySlots[i].wholeImage.transform.localScale = Vector3.one;
			}
			spawnedAvatars.Clear();
			BeautyVersusInterface.Clear();
		}
		/// <summary>
		/// The runway doll is despawned and nulled so the next SetupRunwayDoll spawns a fresh one.
		/// </summary>
		public void ClearShows() {
			if(activeRunwayDoll) {
				AssetManager.Instance.DespawnAsset(activeRunwayDoll);
				activeRunwayDoll = null;
			}
			for(int i = 0; i < FashionRunwayEventButtons.Length; i++)
				FashionRunwayEventButtons[i].Shutdown();
			for(int i = 0; i < BeautyRunwayEventButtons.Length; i++)
				BeautyRunwayEventButtons[i].Shutdown();

			ClearSlotholders();
		}

		/// <summary>
		/// Removing the hider listeners here lets SetupRunwayShows add its single listener without
		/// duplicates.
		/// </summary>
		public void ClearSlotholders() {
			BeautyAvatarSlotHolder.Clear();
			FashionAvatarSlotHolder.Clear();
			LookSlotHiderButton.onClick.RemoveAllListeners();
		}
		/// <summary>
		/// ClearShows runs first so buttons, slot holders and listeners from a previous setup don't
		/// remain. The stored callbacks are captured by the button and slot closures built
		/// afterwards.
		/// </summary>
		public void SetupRunwayShows(HUDFeedState.RunwayType runwayType, UnityAction<HUDFeedState.RunwayType> startRunway, UnityAction<int> assignLookSlot, UnityAction<PlayerLookSlot> buyLookSlot, UnityAction gotoApartment) {
			ClearShows();
			this.runwayType = runwayType;
			this.startRunway = startRunway;
			this.assignLookSlot = assignLookSlot;
			this.buyLookSlot = buyLookSlot;
			this.gotoApartment = gotoApartment;
			UpdateRunwayButtons(0, BeautyRunwayEventButtons, HUDFeedState.RunwayType.Beauty);
			UpdateRunwayButtons(0, FashionRunwayEventButtons, HUDFeedState.RunwayType.Fashion);
			SetupAvatarSlotHolder(FashionAvatarSlotHolder);
			SetupAvatarSlotHolder(BeautyAvatarSlotHolder);
			SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, false);
			SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, false);
			// One tap on the hider closes both look-slot pickers.
			this.LookSlotHiderButton.onClick.AddListener(() => {
				SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, false);
				SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, false);
			});
            EnableEventEnterButtons(false);
			ActiveGameObjectManager.Instance.SetActive(RunwayEventStatus, false);
		}
		/// <summary>
		/// Shows the enter panel and hides every event-button arrow, or the reverse.
		/// </summary>
		public void EnableEventEnterButtons(bool enable) {
			ActiveGameObjectManager.Instance.SetActive(RunwayEventEnter, enable);
			for(int i = 0; i < EventButtonArrows.Length; i++)
				ActiveGameObjectManager.Instance.SetActive(EventButtonArrows[i], !enable);
		}
		/// <summary>
		/// Rebuilds both button rows and both slot holders. The row for the current runwayType is
		/// processed second.
		/// </summary>
		public void UpdateRunwayButtons(int showcaseIdToSelect = 0) {
			bool hasBeauty = runwayType == HUDFeedState.RunwayType.Beauty;
			UpdateRunwayButtons(showcaseIdToSelect, hasBeauty ? FashionRunwayEventButtons : BeautyRunwayEventButtons, hasBeauty ? HUDFeedState.RunwayType.Fashion : HUDFeedState.RunwayType.Beauty);
			UpdateRunwayButtons(showcaseIdToSelect, hasBeauty ? BeautyRunwayEventButtons : FashionRunwayEventButtons, hasBeauty ? HUDFeedState.RunwayType.Beauty : HUDFeedState.RunwayType.Fashion);
			SetupAvatarSlotHolder(FashionAvatarSlotHolder);
			SetupAvatarSlotHolder(BeautyAvatarSlotHolder);
		}
		public void UpdateSlotHolders() {
			SetupAvatarSlotHolder(FashionAvatarSlotHolder);
			SetupAvatarSlotHolder(BeautyAvatarSlotHolder);
		}
		/// <summary>
		/// Buttons are filled in order. The first showcase count of them show existing events of
		/// this type, and the rest become enter buttons. For example, 1 showcase and 4 buttons
		/// gives button 0 active, button 1 enter, and buttons 2 and 3 enter but disabled. Any
		/// showcases beyond the button count are ignored.
		/// </summary>
		public void UpdateRunwayButtons(int showcaseIdToSelect, RunwayEventButton[] buttons, HUDFeedState.RunwayType type) {
			UnityAction<RunwayEventButton> enterRunwayEventCallback;
			ReadOnlyCollection<ShowcaseEvent> showcasesReadOnly = ShowcaseManager.Instance.CurrentShowcaseEvents;
			var showcases = showcasesReadOnly.Where((a) => (type == HUDFeedState.RunwayType.Beauty ?
				a.Type == ShowcaseEventType.BeautyRunway : a.Type == ShowcaseEventType.Runway)).ToArray();
			RunwayEventButton[] showcaseButtons = buttons;
			if(type == HUDFeedState.RunwayType.Beauty) {
				enterRunwayEventCallback = SelectEnterRunwayEventBeauty;
			} else {
				enterRunwayEventCallback = SelectEnterRunwayEventFashion;
			}
			for(int i = 0; i < showcases.Length && i < showcaseButtons.Length; i++) {
				ShowcaseEvent showcase = showcases[i];
				RunwayEventButton button = showcaseButtons[i];
				// The showcase is captured per iteration, so each button selects its own event.
				button.SetupActive(showcase, () => {
					SelectActiveRunwayEvent(showcase, type);
				});
			}
			// Create enter events
			for(int i = showcases.Length; i < showcaseButtons.Length; i++) {
				RunwayEventButton button = showcaseButtons[i];
				// Picking a look slot from an enter button first records this button's type in
				// runwayType. It then assigns the slot and opens the enter view through the type's
				// select method.
				button.SetupEnter(enterRunwayEventCallback, (lookSlotIndex, runwayButton) => {
					this.runwayType = type;
					assignLookSlot(lookSlotIndex);
					enterRunwayEventCallback(runwayButton);
				}, buyLookSlot);
				// Only the first enter button after the active ones is left as SetupEnter made it;
				// later ones are disabled.
				if(i > showcases.Length)
					button.SetEnabled(false);
			}
		}
		/// <summary>
		/// Recounts the current type's showcases and enables only the enter button right after the
		/// last active one. Active buttons before it are not touched.
		/// </summary>
		public void UpdateEventButtons() {
			bool isBeauty = runwayType == HUDFeedState.RunwayType.Beauty;
			ReadOnlyCollection<ShowcaseEvent> showcasesReadOnly = ShowcaseManager.Instance.CurrentShowcaseEvents;
			var showcases = showcasesReadOnly.Where((a) => (isBeauty ?
				a.Type == ShowcaseEventType.BeautyRunway : a.Type == ShowcaseEventType.Runway)).ToArray();
			RunwayEventButton[] showcaseButtons = isBeauty ? BeautyRunwayEventButtons : FashionRunwayEventButtons;
			for(int i = showcases.Length; i < showcaseButtons.Length; i++) {
				if(i <= showcases.Length) showcaseButtons[i].SetEnabled(true);
				else showcaseButtons[i].SetEnabled(false);
			}
		}
		/// <summary>
		/// Compares each button's index with the active look slot's ID. This relies on
		/// SetupAvatarSlotHolder adding buttons in look-slot order.
		/// </summary>
		public void UpdateActiveLookSlot() {
			Player player = UserManager.LocalPlayer;
			var activeLookSlotID = player.GetLookSlotID((x) => x == player.ActiveLookSlot);
			for(int i = 0; i < FashionAvatarSlotHolder.lookSlotButtons.Count; i++) {
				var slotAvatar = FashionAvatarSlotHolder.lookSlotButtons[i];
				slotAvatar.Selected(i == activeLookSlotID);
			}
			for(int i = 0; i < BeautyAvatarSlotHolder.lookSlotButtons.Count; i++) {
				var slotAvatar = BeautyAvatarSlotHolder.lookSlotButtons[i];
				slotAvatar.Selected(i == activeLookSlotID);
			}
		}
		/// <summary>
		/// Rebuilds the holder from scratch, creating one avatar per look slot up to the number of
		/// AvatarSlots. Each avatar is stretched to fill its target slot through its anchors.
		/// </summary>
		private void SetupAvatarSlotHolder(AvatarSlotHolder slotHolder) {
			slotHolder.Clear();
			Player player = UserManager.LocalPlayer;
			PlayerLookSlot[] lookSlots = player.GetLookSlots().Cast<PlayerLookSlot>().ToArray();
			for(int i = 0; i < lookSlots.Length&&i< slotHolder.AvatarSlots.Length; i++) {
				PlayerLookSlot lookSlot = lookSlots[i];
				LookSlotModelAvatar slotAvatar = GUIManager.Instance.SpawnLookSlotAvatar();

				var LookSlotButton = slotAvatar.MainButton;
				var targetSlot = slotHolder.AvatarSlots[i];

				slotAvatar.SetupForApartmentLookSlot("LookSlot" + i, lookSlot, null, lookSlot.GemCost);
				slotAvatar.transform.SetParent(targetSlot.transform, false);
				var AvatarSlotRectTransform = slotAvatar.transform as RectTransform;
				AvatarSlotRectTransform.anchorMin = Vector2.zero;
				AvatarSlotRectTransform.anchorMax = Vector2.one;
				AvatarSlotRectTransform.sizeDelta = Vector2.zero;
				bool lookSlotVisible = true;
				PlayerLookSlot previousLookSlot = i > 0 ? lookSlots[i - 1] : null;

				// Picking an unlocked slot closes both pickers and makes it the active look. The
				// enter avatar is then respawned on CurrentLookSlot and the runway doll is shown
				// in the new look.
				if(lookSlot.IsLocked == false) {
					int lookSlotIndex = i;
					LookSlotButton.onClick.AddListener(() => {
						SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, false);
						SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, false);

						assignLookSlot(lookSlotIndex);
						UpdateActiveLookSlot();
                        CurrentLookSlot.SpawnEnterAvatar();
						SetupRunwayDoll(player.ActiveLookSlot);
					});
				} else if(lookSlot.IsLocked == true) {
					// A locked slot is shown only if the slot before it is unlocked or needs a
					// level above zero. The first slot has no predecessor and stays visible. For
					// example, [unlocked, locked, locked with previous LevelRequirement 0] shows
					// slots 0 and 1 and hides slot 2.
					if(previousLookSlot != null) {
						lookSlotVisible = previousLookSlot.IsLocked == false ||
							(previousLookSlot.IsLocked == true && previousLookSlot.LevelRequirement > 0);
					}
					if(lookSlot.CanBuy) {
						// After buying, both holders are rebuilt so the bought slot gets the
						// unlocked listener.
						LookSlotButton.onClick.AddListener(() => {
							buyLookSlot(lookSlot);

							SetupAvatarSlotHolder(FashionAvatarSlotHolder);
							SetupAvatarSlotHolder(BeautyAvatarSlotHolder);
						});
					} else if(lookSlot.LevelRequirement > player.Stats.FameLevel) {
						LookSlotButton.onClick.AddListener(() => {
							MessagePopup.Create(string.Format(ScriptLocalization.GUI___Popups.gui_p_lookSlotLocked_desc, lookSlot.LevelRequirement), 5.0f);
						});
					}
				}
				ActiveGameObjectManager.Instance.SetActive(targetSlot, lookSlotVisible);
				slotHolder.lookSlotButtons.Add(slotAvatar);
			}
			// Marks the active look slot's avatar as selected once all buttons are built.
			var activeLookSlotID = player.GetLookSlotID((x) => x == player.ActiveLookSlot);
			for(int i = 0; i < slotHolder.lookSlotButtons.Count; i++) {
				var slotAvatar = slotHolder.lookSlotButtons[i];
				slotAvatar.Selected(i == activeLookSlotID);
			}
		}
		/// <summary>
		/// Switches to the status view for an existing event. It marks the event's button as
		/// selected in both rows, closes pickers and shows the showcase model's look on the runway
		/// doll.
		/// </summary>
		private void SelectActiveRunwayEvent(ShowcaseEvent showcase, HUDFeedState.RunwayType type) {
			EnableEventEnterButtons(false);
			ActiveGameObjectManager.Instance.SetActive(RunwayEventStatus, true);
			RunwayEventButton[] showcaseButtons = type == HUDFeedState.RunwayType.Beauty ? BeautyRunwayEventButtons : FashionRunwayEventButtons;
			RunwayEventButton[] otherShowcaseButtons = type == HUDFeedState.RunwayType.Beauty ? FashionRunwayEventButtons : BeautyRunwayEventButtons;
			activeRunwayEvent = showcase;
			for(int i = 0; i < otherShowcaseButtons.Length; i++) {
				RunwayEventButton button = otherShowcaseButtons[i];
				button.SetSelected(button.Showcase == showcase);
				button.ShowLookSlots(false);
			}
            for (int i = 0; i < showcaseButtons.Length; i++)
            {
				RunwayEventButton button = showcaseButtons[i];
				button.SetSelected(button.Showcase == showcase);
				button.ShowLookSlots(false);
			}
			UserLookSlot lookSlot = showcase.Model.ActiveLookSlot;
			SetupRunwayDoll(lookSlot);
			// Likes arrive asynchronously. activeRunwayEvent is set first so the response handler
			// can match it.
			RequestBuilder.ShowcaseLikes(new ShowcaseLikesSendData(showcase.ShowcaseId), OnRunwayEventLikesReceived);

			SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, false);
			SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, false);

            // Fashion events show the whole doll; beauty events zoom in.
            if (type == HUDFeedState.RunwayType.Fashion)
            {
				ZoomOutRunwayDoll();
            }
            else
            {
				ZoomInRunwayDoll();
            }
        }

		/// <summary>
		/// Returns false when a current showcase of the same runwayType already uses the player's
		/// active look. Items are compared only when the outfit counts match, and each of the
		/// player's IDs must appear in the showcase's. For example, items {3,7} against {7,3}
		/// match.
		/// </summary>
		private bool CheckUniqueLook()
        {
			var activeOutfit = UserManager.LocalPlayer.ActiveLookSlot;
			ReadOnlyCollection<ShowcaseEvent> showcasesReadOnly = ShowcaseManager.Instance.CurrentShowcaseEvents;
			var showcases = showcasesReadOnly.Where((a) => (runwayType == HUDFeedState.RunwayType.Beauty ?
				a.Type == ShowcaseEventType.BeautyRunway : a.Type == ShowcaseEventType.Runway)).ToArray();
			var uniqueLook = true;
			if (runwayType == HUDFeedState.RunwayType.Beauty)
            {
				Debug.Log("Checking UserLookSlot.LookOutfit");
				var op = activeOutfit.LookOutfit;
				foreach(var sc in showcases)
                {
					if (sc.Model.ActiveLookSlot.LookOutfit.Count == op.Count)
					{
						bool outfitItemEquals = true;
						var items = op.GetItemIDS();
						foreach (int i in items)
						{
							bool found = false;
							foreach (int ii in sc.Model.ActiveLookSlot.LookOutfit.GetItemIDS())
							{
								if (i == ii)
								{
									found = true;
									break;
								}
							}
							if (!found)
							{
								outfitItemEquals = false;
								break;
							}
						}
						// Beauty looks must also share every preset ID to count as the same. This
						// check is not limited by count.
						bool outfitPresetsEquals = true;
						var presets = activeOutfit.PresetData.GetPresetIds();
						foreach (int i in presets)
						{
							bool found = false;
							foreach (int x in sc.Model.ActiveLookSlot.PresetData.GetPresetIds())
                            {
								if (i == x)
								{
									found = true;
									break;
								}
							}
							if (!found)
							{
								outfitPresetsEquals = false;
								break;
							}
						}
						if (outfitItemEquals && outfitPresetsEquals)
                        {
							uniqueLook = false;
							break;
                        }
					}
				}
			}
            else if (runwayType == HUDFeedState.RunwayType.Fashion)
            {
				Debug.Log("Checking UserLookSlot.ClothOutfit");
				// Fashion compares only cloth outfit item IDs; presets play no part.
				var op = activeOutfit.ClothOutfit;
				foreach (var sc in showcases)
				{
					if (sc.Model.ActiveLookSlot.ClothOutfit.Count == op.Count)
                    {
						bool outfitPresetsEquals = true;
						var items = op.GetItemIDS();
						foreach (int i in items)
						{
							bool found = false;
							foreach (int ii in sc.Model.ActiveLookSlot.ClothOutfit.GetItemIDS())
							{
								if (i == ii)
								{
									found = true;
									break;
								}
							}
							if (!found)
							{
								outfitPresetsEquals = false;
								break;
							}
						}
						if (outfitPresetsEquals)
						{
							uniqueLook = false;
							break;
						}
					}
				}
			}
			return uniqueLook;
        }
		/// <summary>
		/// A second tap on the same button while its picker is open closes it; any other tap opens
		/// it. runwayType must be set before SelectEnterRunwayEvent, which reads it to choose the
		/// button rows.
		/// </summary>
		private void SelectEnterRunwayEventBeauty(RunwayEventButton runwayButton) {
			if(CurrentLookSlot == runwayButton && BeautyAvatarSlotHolder.GetActive())
				SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, false);
            else
				SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, true);

			SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, false);
			CurrentLookSlot = runwayButton;
			runwayType = HUDFeedState.RunwayType.Beauty;

			SelectEnterRunwayEvent(runwayButton);
		}
		/// <summary>
		/// Same toggle as the beauty version, for the fashion picker, and it closes the beauty
		/// picker.
		/// </summary>
		private void SelectEnterRunwayEventFashion(RunwayEventButton runwayButton) {
			if(CurrentLookSlot == runwayButton && FashionAvatarSlotHolder.GetActive())
				SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, false);
			else
				SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, true);
			SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, false);
			CurrentLookSlot = runwayButton;
			runwayType = HUDFeedState.RunwayType.Fashion;
			SelectEnterRunwayEvent(runwayButton);
        }
		/// <summary>
		/// The hider button stays active while either picker is open, whichever type changed.
		/// </summary>
		public void SetLookSlotHolderActive(HUDFeedState.RunwayType type, bool active) {
			if(type == HUDFeedState.RunwayType.Beauty)
				BeautyAvatarSlotHolder.SetActive(active);
            else if(type == HUDFeedState.RunwayType.Fashion)
				FashionAvatarSlotHolder.SetActive(active);
			ActiveGameObjectManager.Instance.SetActive(LookSlotHiderButton.gameObject, FashionAvatarSlotHolder.GetActive() || BeautyAvatarSlotHolder.GetActive());
		}
		/// <summary>
		/// Switches to the enter view for the chosen button. Nulling activeRunwayEvent makes
		/// pending likes responses return early.
		/// </summary>
		private void SelectEnterRunwayEvent(RunwayEventButton runwayButton) {
			Player player = UserManager.LocalPlayer;

			EnableEventEnterButtons(true);
			ActiveGameObjectManager.Instance.SetActive(RunwayEventStatus, false);
			RunwayEventButton[] showcaseButtons = runwayType == HUDFeedState.RunwayType.Beauty ? BeautyRunwayEventButtons : FashionRunwayEventButtons;
			RunwayEventButton[] otherShowcaseButtons = runwayType == HUDFeedState.RunwayType.Fashion ? BeautyRunwayEventButtons : FashionRunwayEventButtons;

			activeRunwayEvent = null;
			for(int i = 0; i < otherShowcaseButtons.Length; i++) {
				otherShowcaseButtons[i].SetSelected(false);
				otherShowcaseButtons[i].ShowLookSlots(false);
			}
			for(int i = 0; i < showcaseButtons.Length; i++) {
				RunwayEventButton button = showcaseButtons[i];
				button.SetSelected(button == runwayButton);
			}

			// Listeners are removed before adding, so repeated selections don't stack callbacks.
			RunwayEventEditLookButton.onClick.RemoveAllListeners();
			RunwayEventEditLookButton.onClick.AddListener(gotoApartment);
			RunwayEventEnterButton.onClick.RemoveAllListeners();
			// Starts the runway for the type read when tapped, but only if CheckUniqueLook passes;
			// otherwise a prompt is shown.
			RunwayEventEnterButton.onClick.AddListener(() => {
				if (CheckUniqueLook())
				{
					startRunway(runwayType);

					SetLookSlotHolderActive(HUDFeedState.RunwayType.Fashion, false);
					SetLookSlotHolderActive(HUDFeedState.RunwayType.Beauty, false);
				}
                else
                {
					PromptPopup.Create("You have an identical look on the runway already! Try to make a new one!", "OK", null);
				}
			});
			// The star cost is shown when the player has tickets or enough stars; otherwise the
			// gem cost of the event is shown.
			if(player.RunwayTickets > 0 || player.Stars >= DynamicGameSettings.PlayerSettings.RunwayTicketStarCost) {
				RunwayEnterCost.text = GUIManager.FormatTextBold(DynamicGameSettings.PlayerSettings.RunwayTicketStarCost) + " <quad class=\"star\">";
			} else {
				RunwayEnterCost.text = GUIManager.FormatTextBold(DynamicGameSettings.EventSettings.RunwayEventGemCost) + " <quad class=\"gems\">";
			}
			SetupRunwayDoll(player.ActiveLookSlot);
			if(runwayType == HUDFeedState.RunwayType.Fashion) {
				ZoomOutRunwayDoll();
			} else {
				ZoomInRunwayDoll();
			}
		}
		/// <summary>
		/// Spawns the shared doll once under the shows tab at zoomed-out size. Later calls only
		/// re-dress it, so the zoom methods that follow always find a doll.
		/// </summary>
		private void SetupRunwayDoll(UserLookSlot lookSlot) {
			if(activeRunwayDoll == null) {
				float scale = 440f;
				float offsetY = 150f;
				activeRunwayDoll = AssetManager.Instance.SpawnDoll("ApartmentDoll", lookSlot, true);
				activeRunwayDoll.transform.SetParent(YourShowsTab.transform, false);
				activeRunwayDoll.transform.localScale = new Vector3(scale, 1f, scale);
				activeRunwayDoll.transform.localPosition = new Vector3(0, offsetY, 0f);
				activeRunwayDoll.PrepareForUI(1);
			} else {
				activeRunwayDoll.SetupDoll(lookSlot, true);
			}
		}
		/// <summary>
		/// Scale 1900 with Y offset -1550 enlarges the doll and moves it down.
		/// </summary>
		private void ZoomInRunwayDoll() {
			float scale = 1900f;
			float offsetY = -1550f;
			activeRunwayDoll.transform.localScale = new Vector3(scale, 1, scale);
			activeRunwayDoll.transform.localPosition = new Vector3(0, offsetY, 0f);
		}
		/// <summary>
		/// Same values as the first spawn in SetupRunwayDoll.
		/// </summary>
		private void ZoomOutRunwayDoll() {
			float scale = 440f;
			float offsetY = 150f;
			activeRunwayDoll.transform.localScale = new Vector3(scale, 1f, scale);
			activeRunwayDoll.transform.localPosition = new Vector3(0, offsetY, 0f);
		}
		/// <summary>
		/// this == null uses Unity's overloaded check, which is true once the widget has been
		/// destroyed. A null event means the view changed, so the result is dropped.
		/// </summary>
		private void OnRunwayEventLikesReceived(RequestResult result) {
			if(this == null) { return; }
			if(activeRunwayEvent == null) { return; }
			if(result.Error != RequestError.None) {
				Debug.LogErrorFormat("[GUIActiveRunwayWidget:OnShowcaseLikesReceived]: Request Error: {0}", result.Error);
				RequestErrorPopups.CreateRequestErrorPopup(result.Error);
				return;
			}
			ShowcaseLikesResultData data;
			BackendError ret = RequestParser.ShowcaseLikes(result.Json, out data);
			if(ret != BackendError.None) {
				Debug.LogFormat("[GUIActiveRunwayWidget:OnShowcaseLikesReceived]: Error when getting likes: {0} Json Result: {1}", ret, result.Json);
				RequestErrorPopups.CreateBackendErrorPopup(ret);
				return;
			}
			// Drops responses for a showcase that is no longer selected.
			if(data.ShowcaseId != activeRunwayEvent.ShowcaseId)
				return;
			RunwayEventLikes.text = data.Likes + " <quad class=\"like\">";
		}
	}
}
