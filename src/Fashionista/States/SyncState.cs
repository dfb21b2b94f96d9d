/*
 * Holds the game on a loading step until three things finish: pending sync changes sent, prefetch
 * flushed and any triggered restore completed. OnEnter validates the local player and may trigger
 * a restore; without one it starts syncing and prefetching at once, and with one it marks sync
 * done and sends the restore. The restore callback resets data, notifies IngameState, flushes
 * prefetch and may create a fresh player. Each completion sets its flag and calls
 * CheckStateComplete, which moves on according to SyncType.
 */
using System;
using UnityEngine;
using Backend.Requests;
using Fashionista.GUI;
using Fashionista.States;
using Fashionista.Helpers;
using Fashionista.Syncing;
using Fashionista.Onboarding;
using Fashionista.Users;
using Fashionista.Restore;
using Foundation;
using Foundation.Events;
using Foundation.Time;
using Foundation.States;
using Fashionista.GUI.Popups;
using Fashionista.IAP;
using Fashionista.Game;
using Fashionista.Collections;
using Backend.Assets;

namespace Fashionista.States
{
	public class SyncState : StateBase
	{
		public class Params : StateParams
		{
			public SyncType SyncType;

			public LoadingPopup LoadingPopup;

			public Params(SyncType syncType, LoadingPopup loadingPopup = null)
			{
				SyncType = syncType;
				LoadingPopup = loadingPopup;
			}
		}

		public enum SyncType
		{
			BootSync,

			WorldStateSync,

			TransitStateSync
		}

		/// <summary>
		/// The three flags CheckStateComplete requires; OnEnter resets all of them on each entry.
		/// </summary>
		private bool syncComplete;

		private bool prefetchComplete;

		private bool restoreDone;

		private SyncType syncType;

		private LoadingPopup loadingPopup;

		public override void OnEnter(StateParams stateParams)
		{
			syncComplete = false;
			prefetchComplete = false;
			restoreDone = false;
			Params @params = stateParams as Params;
			// Callers must pass a SyncState.Params, since its fields are read here.
			syncType = @params.SyncType;
			loadingPopup = (@params.LoadingPopup ?? LoadingPopup.Create());

			EventManager.Instance.Subscribe("SyncComplete", OnDataSynced);
			PrefetchManager.Activate();

			UserRestoreSendData restoreData = null;
			// A player that fails Validate triggers a restore with the data Validate produced.
			if (!RestoreManager.RestoreTriggered && !UserManager.LocalPlayer.Validate(out restoreData))
			{
				RestoreManager.TriggerRestore(restoreData);
			}

			// For an unnamed player, one never synced (LastSync at or before Unix zero) is
			// replaced by a fresh player with the same ID; otherwise a full restore is requested.
			if (!RestoreManager.RestoreTriggered && string.IsNullOrEmpty(UserManager.LocalPlayer.Stats.Name))
			{
				SyncManager.ClearCurrentChanges();
				if (UserManager.LocalPlayer.LastSync <= DateTimeUtility.UnixZero())
				{
					int playerId = UserManager.LocalPlayer.ID;
					Player newPlayer;
					UserManager.Instance.CreatePlayer(out newPlayer);
					newPlayer.SetID(playerId);
				}
				else
				{
					RestoreManager.TriggerRestore(UserRestoreSendData.RestoreAll());
				}
			}

			if (@params != null)
			{
				if (!RestoreManager.RestoreTriggered)
				{
					restoreDone = true;
					SyncManager.Activate();
					SyncManager.SetCanSync(true);

					// A false return means nothing was queued to prefetch, so the flag is set now
					// instead of by OnPrefetchDone; the sync flag works the same way.
					if (!PrefetchManager.Flush(OnPrefetchDone))
					{
						prefetchComplete = true;
					}

					if (SyncManager.HasAnyChange())
					{
						int count;

						if (!SyncManager.SyncChanges(out count))
						{
							syncComplete = true;
						}
					}
					else
					{
						syncComplete = true;
					}

					CheckStateComplete();
				}
				else
				{
					// On the restore path sync counts as done, and restoreDone comes from
					// SendRestore or its callback.
					syncComplete = true;
					SendRestore();
				}
			}
		}

		public override void OnExit()
		{
			if (loadingPopup != null)
				loadingPopup.SetPercentageImmediately(100);
			PopupManager.Instance.RemovePopup(loadingPopup);

			EventManager.Instance.Unsubscribe("SyncComplete", OnDataSynced);
		}

		private void CheckStateComplete()
		{
			// Runs after each flag change and moves on once all three are true: BootSync enters
			// IngameState through BootState, WorldStateSync changes to WorldState and
			// TransitStateSync reports to TransitState.
			if (syncComplete && prefetchComplete && restoreDone)
			{
				switch (syncType)
				{
					case SyncType.BootSync:
						ParentStateAs<BootState>().GotoIngameState();
						break;

					case SyncType.WorldStateSync:
						CreateAndChangeState("WorldState", null);
						break;

					case SyncType.TransitStateSync:
						ParentStateAs<TransitState>().SubStateDone();
						break;

					default:
						break;
				}
			}
		}

		private void RemoveLoadingPopup()
		{
			if (loadingPopup == null)
			{
				return;
			}

			PopupManager.Instance.RemovePopup(loadingPopup);
			loadingPopup = null;
		}

		private void SendRestore()
		{
			if (loadingPopup == null)
			{
				loadingPopup = LoadingPopup.Create();
			}

			// A false return means no restore was sent, so restoreDone is set directly.
			if (!RestoreManager.SendRestore(OnRestoreComplete))
			{
				restoreDone = true;
			}
		}

		private void OnRestoreComplete(RequestCallbackResult callbackResult)
		{
			// On failure the loading popup is removed and an error popup offers SendRestore as
			// retry, which creates a new loading popup.
			if (callbackResult != RequestCallbackResult.Ok)
			{
				RemoveLoadingPopup();
				RequestErrorPopups.CreateErrorPopup(callbackResult, SendRestore);
				return;
			}

			restoreDone = true;

			SyncManager.OnDataRestored();
			ResetManager.Reset();

			var currentState = ParentStateAs<IngameState>();
			if (currentState != null)
			{
				currentState.RestoreDone();
			}

			if (!PrefetchManager.Flush(OnPrefetchDone))
			{
				prefetchComplete = true;
			}

			UserManager userManager = UserManager.Instance;
			Player localPlayer = UserManager.LocalPlayer;
			// A never-synced, unnamed player is recreated with the same ID and synced at once;
			// syncComplete is true only when SyncChanges sends nothing, otherwise OnDataSynced
			// sets it.
			if (localPlayer.LastSync <= DateTimeUtility.UnixZero() && string.IsNullOrEmpty(localPlayer.Stats.Name))
			{
				int playerId = UserManager.LocalPlayer.ID;
				userManager.CreatePlayer(out localPlayer);
				localPlayer.SetID(playerId);

				int count;
				syncComplete = !SyncManager.SyncChanges(out count);

				DevLog.Print("SyncState", "Restore done.. Created new user..");
				CheckStateComplete();
				return;
			}

			DevLog.Print("SyncState", "Restore done..");
			CheckStateComplete();
		}

		private void OnDataSynced(EventBase e)
		{
			DevLog.Print("SyncState", "Sync done..");
			syncComplete = true;
			CheckStateComplete();
		}

		private void OnPrefetchDone()
		{
			DevLog.Print("SyncState", "Prefetching done..");
			prefetchComplete = true;
			CheckStateComplete();
		}
	}
}
