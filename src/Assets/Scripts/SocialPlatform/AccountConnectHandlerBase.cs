/*
 * Links a social-platform account (such as Facebook or GameCenter) to a game user on the backend
 * and reports one SocialConnectStatus through a single stored callback. Connect logs into the
 * platform if needed, then asks the platform for the game user behind it. Depending on the answer,
 * it authenticates as that user, offers a switch-user prompt, or sends a connect request for the
 * current user. RefreshAccessToken re-runs the connect request for the user found from the device
 * credential. The request callbacks share the user-id fields, the saved auth type and the loading
 * popup, so only one process should run on an instance at a time.
 */
using System;
using UnityEngine;
using Backend;
using Backend.Requests;
using Backend.Credentials;
using Fashionista.Helpers;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Users;

namespace Fashionista.SocialPlatform
{
    
/// <summary>
/// Result handed to the connect callback; NewUserId is non-zero only for SwitchUser, and ResultData
/// carries an error code, a platform login result or a request error depending on the status.
/// </summary>
public struct ConnectResult
{
    public int NewUserId;
    public object ResultData;

    public ConnectResult(int newUserId, object resultData)
    {
        NewUserId = newUserId;
        ResultData = resultData;
    }
}

/// <summary>
/// Subclasses supply only the localized strings; the whole request chain lives here and must be set
/// up with Initialize before Connect or RefreshAccessToken.
/// </summary>
public abstract class AccountConnectHandlerBase : IAccountConnectHandler
{
    /// <summary>
    /// Decides in UserSuccessfullyConnected whether a different found user is reported as a switch
    /// or as a plain connect.
    /// </summary>
    enum InternalAction
    {
        Connect,
        RefreshToken,
    }

    /// <summary>
    /// currentUserId is the game user the platform account should be linked to; foundUserId is the
    /// user the platform credentials are authenticated as.
    /// </summary>
    int currentUserId;
    int foundUserId;
    
    /// <summary>
    /// Auth type active before the process started, restored by CancelConnectProcess.
    /// </summary>
    private AuthType currenAuthType;
    private ConnectOptions connectOptions;
    private bool canSwitchUser = true;
    private InternalAction internalAction;

    /// <summary>
    /// Set on each Connect or RefreshAccessToken call; a second call before the first finishes
    /// replaces it.
    /// </summary>
    Action<SocialConnectStatus, ConnectResult> callback;
    ISocialAccount socialAccount;
    BasicPopup loadingPopup;



    public ISocialAccount SocialAccount
    {
        get { return socialAccount; }
    }

    public void Initialize(ISocialAccount socialAccount)
    {
        this.socialAccount = socialAccount;
    }

    /// <summary>
    /// Reads the active auth type and user from RequestHeader first, so later failures can restore
    /// them.
    /// </summary>
    public void Connect(Action<SocialConnectStatus, ConnectResult> completeCallback, ConnectOptions connectOptions = ConnectOptions.AllowSwitchUser)
    {
        if (!ReferenceEquals(socialAccount, null))
        {
            Debug.LogFormat("[AccountConnectHandler]: Starting Connect Process for {0}", socialAccount.PlatformAuthType);

            // Zero means no game user has been found for the platform account yet;
            // UserSuccessfullyConnected treats zero as a plain connect.
            foundUserId = 0;
            currenAuthType = RequestHeader.ActiveAuthType;
            currentUserId = RequestHeader.ActiveUserId;

            callback = completeCallback;
            this.connectOptions = connectOptions;
            internalAction = InternalAction.Connect;

            // Flags are tested bitwise, so a combination of options can be passed in one argument.
            if (HasConnectOption(ConnectOptions.CreateLoadingPopup))
            {
                loadingPopup = LoadingPopup.Create(false);
            }

            // Both branches end in OnGetUserIdComplete; a failed platform login reports
            // ErrorPlatform instead.
            if (!socialAccount.IsLoggedIn)
            {
                socialAccount.Login(SocialAccountLoginComplete, HasConnectOption(ConnectOptions.SilentLogin));
            }
            else
            {
                socialAccount.GetGameUserId(OnGetUserIdComplete);
            }
        }
        else
        {
            Debug.LogErrorFormat("[AccountConnectHandlerBase]: Not Initialized!");
        }
    }

    /// <summary>
    /// Both ids start as the active user, and internalAction makes the final status UserConnected
    /// even if the device lookup finds another user.
    /// </summary>
    public void RefreshAccessToken(Action<SocialConnectStatus, ConnectResult> completeCallback)
    {
        if (!ReferenceEquals(socialAccount, null))
        {
            currentUserId = RequestHeader.ActiveUserId;
            foundUserId = RequestHeader.ActiveUserId;
            currenAuthType = RequestHeader.ActiveAuthType;

            callback = completeCallback;
            internalAction = InternalAction.RefreshToken;

			// The device access token identifies the user that the platform account gets linked to
			// again.
			var uuid = CredentialManager.GetAccessToken(AuthType.Device);
            var requestData = new UserWhoAmISendData(AuthType.Device, uuid);
            RequestBuilder.UserWhoAmI(requestData, OnDeviceWhoAmIComplete);
        }
        else
        {
            Debug.LogErrorFormat("[AccountConnectHandlerBase]: Not Initialized!");
        }
    }

    private void SocialAccountLoginComplete(SocialAccountLoginResult loginResult)
    {
        DevLog.Print("AccountConnectHandler", "Social account login finished. Success: {0}", !loginResult.HasError);
        if (!loginResult.HasError)
        {
            socialAccount.GetGameUserId(OnGetUserIdComplete);
        }
        else
        {
            ExecuteCallback(SocialConnectStatus.ErrorPlatform, loginResult);
        }
    }

    /// <summary>
    /// currentUserId becomes the user the backend returns for the device, and the connect request
    /// runs with doAuthOnFail true so an already-linked account still gets authenticated.
    /// </summary>
    private void OnDeviceWhoAmIComplete(RequestResult result)
    {
        //check for HTTP error 
        if (RequestErrorAbort(result))
            return;

        //check for backend error
        UserWhoAmIResultData resultData;
        var error = RequestParser.UserWhoAmI(result.Json, out resultData);
        if (error != BackendError.None)
        {
            ExecuteCallback(SocialConnectStatus.ErrorBackend, (int)error);
            return;
        }

        currentUserId = resultData.UserId;
        DoAccountConnectRequest(true);
    }

    /// <summary>
    /// Switches the request header to the platform credentials before UserMe, so the backend checks
    /// the platform token for foundUserId.
    /// </summary>
    void TryToAuthenticateUser(bool doAuthOnFail = false)
    {
        DevLog.Print("AccountConnectHandler", "Doing Authentication with {0} Credentials. doAuthOnFail: {1}", socialAccount.PlatformAuthType, doAuthOnFail);

        RequestHeader.SetActiveAuthentication(socialAccount.PlatformAuthType, foundUserId);
        RequestBuilder.UserMe((result) => OnUserMeComplete(result, doAuthOnFail));
    }

    /// <summary>
    /// With doAuthOnFail true, a rejected token triggers one connect request; that request
    /// authenticates again with doAuthOnFail false, so the retry cannot repeat and a second
    /// rejection ends as AuthFailed.
    /// </summary>
    private void OnUserMeComplete(RequestResult result, bool doAuthOnFail = false)
    {
        //check for HTTP request error
        if (RequestErrorAbort(result)) return;

        UserMeResultData userMeResult;
        var backendError = RequestParser.UserMe(result.Json, out userMeResult);
        DevLog.Print("AccountConnectHandler", "Authentication completed. Status {0}. doAuthOnFail: {1}", backendError, doAuthOnFail);
        if (backendError == BackendError.None)
        {
            UserSuccessfullyConnected();
        }
        else if (backendError == BackendError.IncorrectAuthToken)
        {
            if (doAuthOnFail)
            {
                DoAccountConnectRequest(doAuthOnFail);
            }
            else
            {
                ExecuteCallback(SocialConnectStatus.AuthFailed, (int)backendError);
            }
        }
        else
        {
            ExecuteCallback(SocialConnectStatus.ErrorBackend, (int)backendError);
        }
    }

    /// <summary>
    /// doAuthOnFail goes to the helper together with OnAccountConnectComplete, which branches on a
    /// flag of the same meaning.
    /// </summary>
    protected void DoAccountConnectRequest(bool doAuthOnFail)
    {
        DevLog.Print("AccountConnectHandler", "Doing Connect. doAuthOnFail: {0}", doAuthOnFail);
        SocialAccountConnectHelper.ConnectRequest(currentUserId, socialAccount, OnAccountConnectComplete, doAuthOnFail);
    }

    /// <summary>
    /// On success the platform account now belongs to currentUserId, so authentication targets that
    /// user.
    /// </summary>
    private void OnAccountConnectComplete(RequestCallbackResult callbackResult, bool doAuthOnFailure)
    {
        if (callbackResult.ErrorRequest == RequestError.None)
        {
            var result = callbackResult.ErrorBackend;
            DevLog.Print("AccountConnectHandler", "Connect returned status: {0}. doAuthOnFailure: {1}", result, doAuthOnFailure);
            //everything checks out!
            if (result == BackendError.None)
            {
                foundUserId = currentUserId;
                TryToAuthenticateUser();
            }
            //an account with this platform already exists
            else
            {
                // With doAuthOnFailure set, an account already taken or a rejected token is not
                // final: authentication is tried once with the platform credentials.
                if (doAuthOnFailure &&
                    (result == BackendError.ExternalServiceIDTaken ||
                     result == BackendError.IncorrectAuthToken))
                {
                    TryToAuthenticateUser();
                }
                else
                {
                    // Undoes the platform login and restores the previous auth before reporting,
                    // so the game stays on its earlier credentials.
                    CancelConnectProcess();
                    var statusValue = SocialConnectStatus.ErrorBackend;
                    if (result == BackendError.IncorrectAuthToken)
                    {
                        statusValue = SocialConnectStatus.AuthFailed;
                    }

                    ExecuteCallback(statusValue, (int)result);
                    Debug.LogErrorFormat("[AccountConnectHandler]: Connect Failed! Error: {0}", result);
                }
            }
        }
        else
        {
            CancelConnectProcess();
            ExecuteCallback(SocialConnectStatus.ErrorRequest, callbackResult.ErrorRequest);
        }
    }

    /// <summary>
    /// Success with the local player's id only needs authentication; success with another id means
    /// the platform account belongs to a different user; UserNotFound links the account to
    /// currentUserId.
    /// </summary>
    private void OnGetUserIdComplete(UserIdRequestResult result, int userId, int errorCode)
    {
        var localPlayer = UserManager.LocalPlayer;
        DevLog.Print("AccountConnectHandler", "GetUserId Completed with result: {0}, UserId: {1}", result, userId);
        if (result == UserIdRequestResult.Success)
        {
            foundUserId = userId;
            // Authenticating with doAuthOnFail true lets a stale platform token be repaired
            // through a connect request.
            if (userId == localPlayer.ID)
            {
                TryToAuthenticateUser(doAuthOnFail: true);
            }
            else if (HasConnectOption(ConnectOptions.AllowSwitchUser))
            {
                CreateSwitchUserPopup();
            }
            else
            {
                ExecuteCallback(SocialConnectStatus.AlreadyConnected, 0);
            }
        }
        else if (result == UserIdRequestResult.UserNotFound)
        {
            DoAccountConnectRequest(false);
        }
        else if (result == UserIdRequestResult.ErrorRequest)
        {
            ExecuteCallback(SocialConnectStatus.ErrorRequest, errorCode);
        }
        else if (result == UserIdRequestResult.ErrorBackend)
        {
            ExecuteCallback(SocialConnectStatus.ErrorBackend, errorCode);
        }
    }

    /// <summary>
    /// Stores the platform credentials and makes them active for foundUserId before deciding the
    /// status.
    /// </summary>
    private void UserSuccessfullyConnected()
    {
        DevLog.Print("AccountConnectHandler", "User is connected!");
        socialAccount.RegisterPlatformCredentials();

        RequestHeader.SetActiveAuthentication(socialAccount.PlatformAuthType, foundUserId);

        // Example: currentUserId 10 and foundUserId 42 during Connect gives SwitchUser, and
        // ExecuteCallback sets NewUserId to 42; foundUserId 10, or any value during a refresh,
        // gives UserConnected.
        if (foundUserId == 0 ||
            foundUserId == currentUserId ||
            internalAction == InternalAction.RefreshToken)
        {
            ExecuteCallback(SocialConnectStatus.UserConnected, 0);
        }
        else if (foundUserId != currentUserId)
        {
            ExecuteCallback(SocialConnectStatus.SwitchUser, 0);
        }
    }

    /// <summary>
    /// The loading popup is removed first so the prompt is not hidden behind it.
    /// </summary>
    private void CreateSwitchUserPopup()
    {
        if (canSwitchUser)
        {
            if (loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(loadingPopup, skipAnimation: true);
            }

            var popup = PromptPopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_switchUser + "\n" + LocalizedSwitchUserString, I2.Loc.ScriptLocalization.GUI___Popups.gui_p_yes, null, true, false);
            // Dismissing through the background restores the previous auth but does not invoke the
            // connect callback.
            popup.BackgroundButton.onClick.AddListener(CancelConnectProcess);
            // Confirming shows a new loading popup and authenticates as the found user, allowing
            // one connect retry if the token is rejected.
            popup.Button1.onClick.AddListener(() =>
            {
                loadingPopup = LoadingPopup.Create(false);
                TryToAuthenticateUser(true);
            });
        }
    }

    /// <summary>
    /// Every outcome of the process passes through here, so the loading popup is removed on success
    /// and failure alike.
    /// </summary>
    protected void ExecuteCallback(SocialConnectStatus status, object resultData)
    {
        if (loadingPopup != null)
        {
            PopupManager.Instance.RemovePopup(loadingPopup, skipAnimation: false);
        }

        if (callback != null)
        {
            var newUserId = status == SocialConnectStatus.SwitchUser ? foundUserId : 0;
            var connectResult = new ConnectResult(newUserId, resultData);
            callback(status, connectResult);
        }
    }

    /// <summary>
    /// Restores currenAuthType together with the local player's id, not currentUserId.
    /// </summary>
    private void CancelConnectProcess()
    {
        CredentialManager.Unregister(socialAccount.PlatformAuthType);
        socialAccount.Logout();

        RequestHeader.SetActiveAuthentication(currenAuthType, UserManager.LocalPlayer.ID);
    }

    /// <summary>
    /// Returns true after reporting ErrorRequest, so callers must return right away and skip
    /// parsing the response.
    /// </summary>
    bool RequestErrorAbort(RequestResult result)
    {
        if (result.Error != RequestError.None)
        {
            ExecuteCallback(SocialConnectStatus.ErrorRequest, (int)result.Error);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when every bit of option is set in connectOptions.
    /// </summary>
    bool HasConnectOption(ConnectOptions option)
    {
        return (connectOptions & option) == option;
    }

    /// <summary>
    /// Supplied per platform; the switch-user text is appended under the shared switch prompt.
    /// </summary>
    public abstract string LocalizedSwitchUserString { get; }
    public abstract string LocalizedUserConnectedString { get; }
}
}
