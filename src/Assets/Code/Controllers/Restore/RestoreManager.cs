/*
 * Runs a player restore in two steps through static state. TriggerRestore stores the send data and
 * raises RestoreTriggered without sending anything. SendRestore then calls
 * SyncManager.ClearCurrentChanges, sends the request with that data and sets IsRestoring, which
 * blocks both calls until the reply arrives. OnRestoreDataReceived parses the reply and restores
 * the local player on success. It always reports a RequestCallbackResult to the stored callback.
 */
using Backend.Requests;
using Fashionista.Helpers;
using Fashionista.Syncing;
using Fashionista.Users;
using System;
using UnityEngine;

namespace Fashionista.Restore
{
	/// <summary>
	/// <para>Triggers, Executes and handle the results for a restore request</para>
	/// </summary>
	public static class RestoreManager
	{
		#region Private fields

		/// <summary>
		/// Held across the asynchronous request so OnRestoreDataReceived and Retry can reach it.
		/// </summary>
		private static Action<RequestCallbackResult> restoreCallback;
		/// <summary>
		/// Kept after a failure so Retry or another SendRestore resends the same data; cleared only
		/// after a successful restore.
		/// </summary>
		private static UserRestoreSendData sendData;

		#endregion Private fields

		#region Properties

		public static bool RestoreTriggered { get; private set; }
		public static bool IsRestoring { get; private set; }

		#region Methods

		/// <summary>
		/// <para>Triggers the restore request</para>
		/// </summary>
		/// <param name="restoreParams">The restore send settings</param>
		/// <returns>True upon success</returns>
		public static bool TriggerRestore(UserRestoreSendData restoreParams)
		{
			if(IsRestoring)
			{
				Debug.LogErrorFormat("[RestoreManager]: Cannot do a restore while a restore is in progress");
				return false;
			}

			sendData = restoreParams;
			RestoreTriggered = true;
			return true;
		}

		/// <summary>
		/// <para>Send the restore request</para>
		/// </summary>
		/// <param name="callback">Callback handler to get the result</param>
		/// <returns>True upon success</returns>
		public static bool SendRestore(Action<RequestCallbackResult> callback)
		{
			if(IsRestoring)
			{
				Debug.LogErrorFormat("[RestoreManager]: Cannot do a restore while a restore is in progress");
				return false;
			}

			restoreCallback = callback;

			// Runs before the request is built, so local changes still pending at that moment are
			// cleared first.
			SyncManager.ClearCurrentChanges();
			RequestBuilder.UserRestore(sendData, OnRestoreDataReceived);

			RestoreTriggered = false;
			IsRestoring = true;
			return true;
		}
		#endregion Methods

		#endregion Properties

		#region Internal Request Handling

		private static void Retry()
		{
			SendRestore(restoreCallback);
		}

		#region Request callbacks

		private static void OnRestoreDataReceived(RequestResult result)
		{
			// Reset before any callback runs, so the callback may start another restore.
			IsRestoring = false;

			if(result.Error != RequestError.OK)
			{
				ExecuteCallback(result.Error, BackendError.OK);

				Debug.LogErrorFormat("[RestoreManager]: Restore failed with the request error: {0}", result.Error);
				return;
			}

			UserRestoreResultData resultData;
			BackendError error = RequestParser.UserRestore(result.Json, out resultData);

			if(error != BackendError.OK)
			{
				ExecuteCallback(RequestError.OK, error);
				
				Debug.LogErrorFormat("[RestoreManager]: Restore failed with the error: {0}", error);
				return;
			}

			sendData = null;

			Player localPlayer = UserManager.LocalPlayer;
			// The player is restored before the success callback, so the callback sees the
			// restored state.
			localPlayer.Restore(resultData);

			ExecuteCallback(RequestError.OK, BackendError.OK);
		}

		private static void ExecuteCallback(RequestError requestError, BackendError backendError)
		{
			if(restoreCallback == null)
			{
				return;
			}

			RequestCallbackResult requestResult = null;
			// A request error takes precedence over a backend error. With no callback stored,
			// nothing is reported.
			if(requestError != RequestError.OK)
			{
				requestResult = RequestCallbackResult.RequestError(requestError);
			}
			else if(backendError != BackendError.OK)
			{
				requestResult = RequestCallbackResult.BackendError(backendError);
			}
			else
			{
				requestResult = RequestCallbackResult.Ok;
			}

			restoreCallback(requestResult);
		}
		#endregion Request callbacks

		#endregion Internal Request Handling	
	}
}
