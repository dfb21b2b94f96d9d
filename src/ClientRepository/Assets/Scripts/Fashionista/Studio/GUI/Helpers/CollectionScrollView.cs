/*
 * Scroll list of launched collections that draws buttons from a pool of StudioCollectionButton
 * objects. Setup loads the list and spawns the pool on first use. Awake registers InternalSetup,
 * which wires the create and destroy callbacks so that items entering view take a pooled button
 * and items leaving return it. The Edit button sends a collect request; the response credits the
 * revenue, and a collection that has reached its collect limit is removed and the list rebuilt.
 * LateUpdate refreshes the countdowns once per unscaled second.
 */
namespace Fashionista.GUI.Helpers
{
	using System;
	using System.Collections.Generic;
	using Backend.Requests;
	using Fashionista.Collections;
	using Fashionista.GUI.Buttons;
	using Fashionista.GUI.Popups;
	using Fashionista.Users;
	using Foundation.GUI;
	using Fashionista.States;
	using Fashionista.Game;
	using Fashionista.Facebook;
	using I2.Loc;
	using Fashionista.Helpers;
	using UnityEngine;

	[Obsolete("This class only handles launched collections which are no longer used", false)]
	public class CollectionScrollView :ScrollView
	{
		/// <summary>
		/// Item indexes passed by the scroll callbacks refer to positions in this list.
		/// </summary>
		private List<CollectionLaunch> launchedCollections = new List<CollectionLaunch>();

		/// <summary>
		/// Spawned buttons start in this queue, move to the active list when shown and come back
		/// when hidden or cleared.
		/// </summary>
		private Queue<StudioCollectionButton>	inactiveStudioButtons	= new Queue<StudioCollectionButton>();
		private List<StudioCollectionButton>		activeStudioButtons		= new List<StudioCollectionButton>();
		private Transform activeContainer;

		private Action<UserCollectionSlot> goToViewCollection;

		/// <summary>
		/// Unscaled time before which LateUpdate skips its refresh.
		/// </summary>
		private float updateTimer;

		private StudioState studioState;

		/// <summary>
		/// Server id recorded by the Finish button; -1 means none.
		/// </summary>
		int collectionToShare = -1;

		/// <summary>
		/// True while a collect request is in flight; it suppresses countdown updates until the
		/// response arrives.
		/// </summary>
		bool pendingCollectRequest;

		private BasicPopup loadingPopup;

		/// <summary>
		/// Clear runs first, so every active button is back in the pool before the new list is
		/// applied. A null collections argument gives an empty list. The pool is spawned only when
		/// both containers are empty, which holds on the first call and after Reset, so rebuilds
		/// reuse the existing buttons.
		/// </summary>
		public void Setup(IEnumerable<CollectionLaunch> collections, Transform launchedParent, Action<UserCollectionSlot> goToViewCollection, StudioState state)
		{
			Clear();

			launchedCollections.Clear();
			if (collections != null)
			{
				launchedCollections.AddRange(collections);
			}

			UpdateScrollHandling(launchedCollections.Count, false);
			activeContainer = launchedParent;
			this.goToViewCollection = goToViewCollection;
			this.studioState = state;

			if (inactiveStudioButtons.Count == 0 && activeStudioButtons.Count == 0)
			{
				SpawnButtons(numberOfItemsToShow);
			}
		}

		void Awake()
		{
			setupCompleteCallback = InternalSetup;
		}

		/// <summary>
		/// The callbacks are assigned before the check, so a zero item count only logs an error.
		/// </summary>
		void InternalSetup()
		{
			createButtonCallback = ActivateStudioCollectionButton;
			destroyButtonCallback = InactiveButtonWithLaunched;

			if (numberOfItemsToShow == 0)
			{
				Debug.LogError("[CollectionScrollView:InternalSetup] SetupScrollViewHandling hasn't been run or the scrollview has been incorrectly setup");
				return;
			}
		}

		private void SpawnButtons(int numberOfItemsToShow)
		{
			StudioCollectionButton button;
			for (int i = 0; i < numberOfItemsToShow; i++)
			{
				button = GUIManager.Instance.SpawnStudioCollectionButton();
				inactiveStudioButtons.Enqueue(button);
				button.transform.SetParent(this.InactiveContainer, false);
				button.transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Destroy callback that finds the button showing the collection at index. An out-of-range
		/// index leaves collection null, so only a button with no assigned launch could match.
		/// </summary>
		void InactiveButtonWithLaunched(int index)
		{
			CollectionLaunch collection = null;
			if (launchedCollections.Count > 0 && index >= 0 && index < launchedCollections.Count)
			{
				collection = launchedCollections[index];
			}

			var buttonIndex = activeStudioButtons.FindIndex(x => x.AssignedCollectionLaunch == collection);
			if (buttonIndex != -1)
			{
				InactivateButton(buttonIndex);
			}
		}

		/// <summary>
		/// Out-of-range indexes are ignored. The button is reset and parked at the origin of the
		/// inactive container.
		/// </summary>
		private void InactivateButton(int buttonIndex)
		{
			if (activeStudioButtons.Count == 0 || buttonIndex < 0 || buttonIndex >= activeStudioButtons.Count)
			{
				return;
			}

			StudioCollectionButton button = activeStudioButtons[buttonIndex];
			activeStudioButtons.RemoveAt(buttonIndex);
			inactiveStudioButtons.Enqueue(button);
			button.Reset();

			button.transform.SetParent(this.InactiveContainer, false);
			button.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Create callback. Dequeue throws when the queue is empty, so the pool must hold as many
		/// buttons as can be shown at once. After the last item the active buttons are sorted.
		/// </summary>
		void ActivateStudioCollectionButton(int index, bool lastItem)
		{
			CollectionLaunch collection = launchedCollections[index];
			StudioCollectionButton button = inactiveStudioButtons.Dequeue();
			activeStudioButtons.Add(button);

			SetupLaunchedCollectionButton(button, collection, index);

			if (lastItem)
			{
				SortItems();
			}
		}

		void SetupLaunchedCollectionButton(StudioCollectionButton button, CollectionLaunch collection, int index)
		{
			button.SetupStudioLaunchedButton(collection, activeContainer);
			button.SetupLaunchedState();
			// Setup callbacks
			SetupCollectionCallbacks(button);
			// Updated texts
			UpdateCollectionLaunchTexts(button);
		}

		/// <summary>
		/// Edit hides itself, opens a blocking loading popup and sends the collect request for the
		/// button's server id. Finish stays hidden and only records that id.
		/// </summary>
		void SetupCollectionCallbacks(StudioCollectionButton collectionButton)
		{
			collectionButton.Launched.EditButton.onClick.AddListener(() =>
			{
				ActiveGameObjectManager.Instance.SetActive(collectionButton.Launched.EditButton.gameObject, false);
				int collectionId = collectionButton.AssignedCollectionLaunch.CollectionServerID;
				loadingPopup = PopupManager.Instance.CreatePopup(PopupType.Loading, true, false);
				RequestBuilder.CollectionCollect(new CollectionCollectSendData(collectionId), OnCollectionLaunchCollect);
				pendingCollectRequest = true;
			});

			collectionButton.Launched.ViewButton.onClick.AddListener(() =>
			{
				goToViewCollection(collectionButton.AssignedCollectionLaunch.LaunchedCollection);
			});

			ActiveGameObjectManager.Instance.SetActive(collectionButton.Launched.FinishButton.gameObject, false);

			collectionButton.Launched.FinishButton.onClick.AddListener(() =>
			{
				collectionToShare = collectionButton.AssignedCollectionLaunch.CollectionServerID;
			});
		}

		/// <summary>
		/// The pending flag and the loading popup are cleared before the error checks, so a failure
		/// does not freeze the countdowns. The button and the collection are matched by the server
		/// id in the response, with the collection looked up in a fresh copy of the player's
		/// launched list.
		/// </summary>
		void OnCollectionLaunchCollect(RequestResult result)
		{
			pendingCollectRequest = false;

			if (loadingPopup != null)
			{
				PopupManager.Instance.RemovePopup(loadingPopup, false);
			}

			if (result.Error != RequestError.NoError)
			{
				Debug.LogError("[StudioState] OnCollectionLaunchCollect request failed");
				return;
			}

			CollectionCollectResultData resultData;
			BackendError error = RequestParser.CollectionCollect(result.Json, out resultData);
			if (error != BackendError.NoError)
			{
				RequestErrorPopups.CreateBackendErrorPopup(error);
				Debug.LogErrorFormat("[StudioState] OnCollectionLaunchCollect backend error {0}", error);
				return;
			}

			StudioCollectionButton button = activeStudioButtons.Find(x => x.AssignedCollectionLaunch.CollectionServerID == resultData.CollectionServerId);

			// Hides the collect button and shows the countdown's parent again until the next
			// revenue is ready.
			ActiveGameObjectManager.Instance.SetActive(((Component)button.Launched.EditButton).gameObject, false);
			ActiveGameObjectManager.Instance.SetActive(((Component)(((Component)button.Launched.TimeLeft).transform.parent)).gameObject, true);

			var launchedCollections = new List<CollectionLaunch>(UserManager.LocalPlayer.GetLaunchedCollections());
			var index = launchedCollections.FindIndex(a => a.CollectionServerID == resultData.CollectionServerId);
			CollectionLaunch collection = index >= 0 ? launchedCollections[index] : null;
			if (collection == null)
			{
				Debug.LogErrorFormat("[StudioState]: Tried to collect revenue from collection with ID: {0}, but no such collection exists!", resultData.CollectionServerId);
				return;
			}

			collection.CollectRevenue(resultData.Cash);

			var rewards = new List<RewardPopup.RewardTypeAndAmount>();
			rewards.Add(new RewardPopup.RewardTypeAndAmount(resultData.Cash, ResourceType.Cash));

			// At the collect limit the collection is removed from the player and Setup rebuilds
			// the whole list. Otherwise only this button is refreshed.
			if (collection.TimesCollected >= CollectionLaunch.NUM_TIMES_CAN_COLLECT)
			{
				PromptPopup popup = PopupManager.Instance.CreatePopup(PopupType.Prompt, false, false) as PromptPopup;
				popup.Button1Text.text = ScriptLocalization.GUI___Buttons.gui_b_ok;

				Player p = UserManager.LocalPlayer;
				p.RemoveLaunchedCollection(button.AssignedCollectionLaunch);

				Setup(p.GetLaunchedCollections(), activeContainer, goToViewCollection, studioState);
			}
			else
			{
				SetupLaunchedCollectionButton(button, collection, index);
			}

			studioState.UpdateShowTextHolder();
		}

		/// <summary>
		/// A NotLoggedIn error starts a login but still logs and returns, so nothing is shared in
		/// that call.
		/// </summary>
		void OnShareLaunchedCallback(FacebookError error, int id, string postId)
		{
			if (error != FacebookError.NoError)
			{
				if (error == FacebookError.NotLoggedIn)
				{
					FacebookManager.Instance.Login(OnFacebookLoginCallback);
				}
				Debug.LogErrorFormat("[ShowcaseManager:OnFacebookShareCallback] Facebook request had a error {0}, showcaseId: {1}", error, id);
				return;
			}

			Debug.LogFormat("[ShowcaseManager:OnShareLaunchedCallback] Launched collection was shared to fb, id: {1}, postId {0}", id, postId);
			PromptPopup popup = PopupManager.Instance.CreatePopup(PopupType.Prompt, false, false) as PromptPopup;
			popup.MainText.text = "You shared your launched collection to facebook!";
		}

		void OnFacebookLoginCallback(FacebookError error, int id, string userId)
		{
			if (error != FacebookError.NoError)
			{
				Debug.LogErrorFormat("[ShowcaseManager:OnFacebookLoginCallback] Facebook request had a error {0}, id: {1}", error, userId);
				return;
			}

			Debug.LogFormat("[ShowcaseManager:OnFacebookLoginCallback] User is logged in, id: {1}, error {0}", error, userId);
			if (collectionToShare != -1)
			{
			}
		}

		/// <summary>
		/// Throttled to once per unscaled second, so it keeps running when Time.timeScale is 0: a
		/// call at 10.3 runs, and calls are skipped until 11.3.
		/// </summary>
		protected override void LateUpdate()
		{
			base.LateUpdate();
			if (updateTimer > Time.unscaledTime)return;

			updateTimer = Time.unscaledTime + 1.0f;

			for (int i = 0; i < activeStudioButtons.Count; i++)
			{
				StudioCollectionButton button = activeStudioButtons[i];
				UpdateCollectionLaunchTexts(button);
			}
		}

		/// <summary>
		/// Skips a button whose collection is exhausted, and skips every button while a collect is
		/// pending. A SecondsToNextRevenue of -1 counts as finished: the timer shows 0, the
		/// collection is removed, a prompt opens and the list is rebuilt. Otherwise, once revenue
		/// is ready and the collect button is hidden, the button is labelled with the amount and
		/// shown in place of the countdown.
		/// </summary>
		private void UpdateCollectionLaunchTexts(StudioCollectionButton button)
		{
			if (pendingCollectRequest || button.AssignedCollectionLaunch.TimesCollected >= CollectionLaunch.NUM_TIMES_CAN_COLLECT)
			{
				return;
			}

			var timeSpan = TimeSpan.FromSeconds(button.AssignedCollectionLaunch.SecondsToNextRevenue());
			button.Launched.TimeLeft.text = timeSpan.TotalSeconds != -1.0d ? GUIManager.Instance.FormatTime(timeSpan, true) : "0";

			if (timeSpan.TotalSeconds == -1.0d)
			{
				Player p = UserManager.LocalPlayer;
				p.RemoveLaunchedCollection(button.AssignedCollectionLaunch);

				PromptPopup popup = PopupManager.Instance.CreatePopup(PopupType.Prompt, false, false) as PromptPopup;
				popup.Button1Text.text = ScriptLocalization.GUI___Buttons.gui_b_ok;

				studioState.UpdateShowTextHolder();

				Setup(p.GetLaunchedCollections(), activeContainer, goToViewCollection, studioState);
			}
			else
			{
				button.AssignedCollectionLaunch.RevenueCheck();
				if (button.AssignedCollectionLaunch.HasRevenue() && !button.Launched.EditButton.gameObject.activeSelf)
				{
					Candlelight.UI.HyperText editText = button.Launched.EditButton.GetComponentInChildren<Candlelight.UI.HyperText>();
					if (editText != null)
					{
						// The quad tag places a gems icon after the amount in the HyperText label.
						editText.text = string.Format(ScriptLocalization.GUI___Buttons.gui_b_collectrevenue + " {0} <quad class=\"gems\">", button.AssignedCollectionLaunch.CalculateRevenue());
					}
					ActiveGameObjectManager.Instance.SetActive(((Component)button.Launched.EditButton).gameObject, true);
					ActiveGameObjectManager.Instance.SetActive(((Component)(((Component)button.Launched.TimeLeft).transform.parent)).gameObject, false);
				}
			}
		}

		/// <summary>
		/// Oldest launch first. Sibling indexes are set to match, so the layout shows the same
		/// order.
		/// </summary>
		private void SortItems()
		{
			activeStudioButtons.Sort((x, y) =>
			{
				return x.AssignedCollectionLaunch.LaunchTime.CompareTo(y.AssignedCollectionLaunch.LaunchTime);
			});

			for (int i = 0; i < activeStudioButtons.Count; i++)
			{
				activeStudioButtons[i].transform.SetSiblingIndex(i);
			}
		}

		/// <summary>
		/// Removing index 0 until the list is empty returns every active button to the queue.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			while (activeStudioButtons.Count > 0)
			{
				InactivateButton(0);
			}

			pendingCollectRequest = false;
		}

		/// <summary>
		/// Despawns every pooled button, so the next Setup spawns a new pool. Skipped when
		/// GUIManager is gone.
		/// </summary>
		public override void Reset()
		{
			if (GUIManager.Instance == null)return;

			base.Reset();

			while (inactiveStudioButtons.Count > 0)
			{
				GUIManager.Instance.DespawnResetable(inactiveStudioButtons.Dequeue());
			}
			for (int i = 0; i < activeStudioButtons.Count; i++)
			{
				GUIManager.Instance.DespawnResetable(activeStudioButtons[i]);
			}

			activeStudioButtons.Clear();
		}
	}
}
