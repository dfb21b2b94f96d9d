/*
 * Asks the backend for application versions, stores the latest version for this platform, and
 * checks whether 10000 appears in the platform's unsupported list. If it does, the loading popup
 * is replaced by an update prompt and the state goes no further. Otherwise it moves to
 * LoadDataState and hands over the same loading popup. Request and parse errors remove the loading
 * popup and show an error popup whose retry runs StartCheck, which creates a new loading popup.
 */
using Backend;
using Backend.Requests;
using Fashionista.GUI.Popups;
using Fashionista.GUI;
using Fashionista.Helpers;
using Foundation.States;
using UnityEngine;
using Foundation.Events;
using System;
using UnityEngine.Events;
using I2.Loc;

namespace Fashionista.States
{
    public class CheckVersionState : StateBase
    {
        private LoadingPopup loadingPopup;

        public override void OnEnter(StateParams stateParams)
        {
            StartCheck();
        }

        public override void OnExit()
        {
            base.OnExit();
            // Sets the loading bar to 25 as the popup is passed on; LoadDataState receives the
            // same popup through its Params.
            this.loadingPopup.SetTargetPercentage(25);
        }

        private void StartCheck()
        {
            this.loadingPopup = LoadingPopup.Create(true);

            RequestBuilder.ApplicationVersions(OnCheckResponse);
        }

        private void OnCheckResponse(RequestResult result)
        {
            if (result.Error != RequestError.None)
            {
                ShowRequestErrorPopup(result.Error);
                return;
            }

            ApplicationVersionsResultData resultData = null;
            BackendError error = RequestParser.ApplicationVersions(result.Json, out resultData);
            if (error != BackendError.None)
            {
                ShowBackendErrorPopup(error);
                return;
            }

            int latestVersion = 0;
            int[] unsupportedVersions = null;

            if (BuildInfo.Platform == PlatformId.Android)
            {
                latestVersion = resultData.Builds.CurrentVersion.Android;
                unsupportedVersions = resultData.Builds.UnsupportedVersions.Android;
            }
            else if (BuildInfo.Platform == PlatformId.iOS)
            {
                latestVersion = resultData.Builds.CurrentVersion.IOS;
                unsupportedVersions = resultData.Builds.UnsupportedVersions.IOS;
            }
            else
            {
                // Platforms other than Android and iOS get 10000 as the latest version and an
                // empty unsupported list, so they always pass the check.
                latestVersion = 10000;
                unsupportedVersions = new int[0];
            }

            AppUpdateHelper.SetLatestVersion(latestVersion);

            bool isUnsupportedVersion = false;
            // A null list from the backend counts as supported. For example, an Android list of
            // 9990 and 10000 matches and shows the update prompt, while a list holding only 9990
            // lets boot continue.
            if (unsupportedVersions != null)
            {
                isUnsupportedVersion = Array.Exists(unsupportedVersions, (int a) =>
                {
                    return a == 10000;
                });
            }

            Debug.LogFormat("[CheckVersionState] Platform: {0} Current-version: {1} Latest-version: {2} Unsupported-version: {3}", BuildInfo.Platform, 10000, latestVersion, isUnsupportedVersion);

            if (isUnsupportedVersion == true)
            {
                ShowUnsupportedVersionPopup();
            }
            else
            {
                LoadDataState.Params nextParams = new LoadDataState.Params(this.loadingPopup);
                CreateAndChangeState("LoadDataState", nextParams);
            }
        }

        private void ShowUnsupportedVersionPopup()
        {
            // Unity's bool conversion is false for a destroyed popup, so only a live one is
            // removed.
            if ((bool)this.loadingPopup)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup);
            }

            var popup = PromptPopup.Create(ScriptLocalization.GUIGenericText.gui_t_newVersion, ScriptLocalization.GUI___Buttons.gui_b_update, () =>
            {
                AppUpdateHelper.OpenStorePage();
            }, false, false);

            // Strips every listener from the background button, leaving the update button as the
            // prompt's action.
            popup.BackgroundButton.onClick.RemoveAllListeners();
        }

        private void ShowRequestErrorPopup(RequestError error)
        {
            if (this.loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup);
            }
            RequestErrorPopups.CreateRequestErrorPopup(error, StartCheck);
        }

        private void ShowBackendErrorPopup(BackendError error)
        {
            if (this.loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(this.loadingPopup);
            }
            RequestErrorPopups.CreateBackendErrorPopup(error, StartCheck);
        }
    }
}
