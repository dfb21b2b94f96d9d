/*
 * Wraps the Facebook Unity SDK as a singleton that logs in, links the account to the game backend
 * and shares rendered photos. Public entry points check SDK and token state, take a fresh internal
 * id, and store a FacebookRequest in activeRequests. Login goes straight to the SDK, while share
 * types are queued in FacebookPhotoManager, which renders a texture and returns it through
 * OnRequestedPhotoComplete. The user confirms in a share popup, the PNG is posted to the Graph
 * API, and the login or photo callback finds the request by id, reports to the caller and removes
 * it.
 */
using System;
using System.Linq;
using Backend.Credentials;
using Backend.Requests;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using Fashionista.Facebook.Internal;
using RequestType = Fashionista.Facebook.Internal.RequestType;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Foundation.Events;
using Fashionista.Helpers;
using Fashionista.Syncing;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.Facebook
{
    public class FacebookManager : MonoBehaviour
    {
        public static FacebookManager Instance { get; private set; }
        [SerializeField]
        private FacebookPhotoManager PhotoManager = new FacebookPhotoManager();
        /// <summary>
        /// Only read through RequestId, so the first id handed out is 1.
        /// </summary>
        private int requestIdCounter = 0;

        /// <summary>
        /// Each read increments the counter, so two reads give two different ids; read it once per
        /// request. Example: counter 4 returns 5 and stores 5.
        /// </summary>
        private int RequestId
        {
            get
            {
                this.requestIdCounter++;
                return this.requestIdCounter;
            }
        }

        public bool IsLoggedIn
        {
            // FB.IsLoggedIn is only consulted after FB.IsInitialized is true.
            get { return FB.IsInitialized && FB.IsLoggedIn; }
        }

        public bool IsInitialized
        {
            get { return FB.IsInitialized; }
        }

        public string AccessTokenString
        {
            // Goes through the static Instance rather than this; before login it returns
            // string.Empty without touching CurrentAccessToken.
            get { return (FacebookManager.Instance.IsLoggedIn) ? AccessToken.CurrentAccessToken.TokenString : string.Empty; }
        }

        /// <summary>
        /// Pending requests keyed by internal id: added in StartRequest, removed by LoginCallback,
        /// PhotoPostCallback or the share popup's cancel button.
        /// </summary>
        private Dictionary<int, FacebookRequest> activeRequests = new Dictionary<int, FacebookRequest>();

        #region unity callbacks

        /// <summary>
        /// The first instance claims Instance, starts SDK initialization, gives the photo manager
        /// its texture callback and subscribes to token expiry; a later instance logs an error and
        /// destroys this component.
        /// </summary>
        private void Awake()
        {
            if (FacebookManager.Instance == null)
            {
                // Singleton initialization.
                FacebookManager.Instance = this;

                // Sets this to not be destroyed when reloading scene.
                if(this.gameObject.transform.parent == null)
                {
                    DontDestroyOnLoad(this);
                }

                FB.Init(InitCallback);
                PhotoManager.Init(OnRequestedPhotoComplete);

                EventManager.Instance.Subscribe("FacebookAccessTokenExpired", OnFacebookAccessTokenExpired);
            }
            else
            {
                Debug.LogError("[FacebookManager] Multiple instances detected!");
                Destroy(this);
            }
        }

        /// <summary>
        /// On resume (pauseStatus false) reports app activation to the SDK, running Init first when
        /// FB.IsInitialized is still false.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            // Check the pauseStatus to see if we are in the foreground
            // or background
            if (!pauseStatus)
            {
                //app resume
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else
                {
                    //Handle FB.Init
                    FB.Init(() => {
                        FB.ActivateApp();
                    });
                }
            }
        }

        #endregion

        #region Facebook Development Settings ######################################################################
        private void FacebookDevelopmentSettings()
        {
        }

        #endregion

        #region Facebook communication

        /// <summary>
        /// The request is registered before dispatch so its result callback can find it by
        /// InternalId. Returns false without dispatching when that id is already pending. Login
        /// goes to the SDK, the three share types join the photo queue, and any other type is only
        /// stored.
        /// </summary>
        private bool StartRequest(FacebookRequest request)
        {
            if (activeRequests.ContainsKey(request.InternalId))
            {
                // This shouldn't happen, but just in case
                return false;
            }

            activeRequests.Add(request.InternalId, request);

            switch (request.Type)
            {
                case RequestType.Login:
                    Login(request.InternalId);
                    break;
                case RequestType.ShareShowcase:
                case RequestType.ShareLaunched:
                case RequestType.ShareLookSlot:
                    PhotoManager.AddPhotoRequest(request);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Asks for read permissions only; callbackId is captured in a FacebookCallback so the
        /// SDK's ILoginResult reaches LoginCallback with the id the request was stored under.
        /// </summary>
        private void Login(int callbackId)
        {
            var readPermissions = new List<string>(new[] { 
                "public_profile",
                "email",
            });

            var fbCallback = new FacebookCallback(callbackId, LoginCallback);
            FB.LogInWithReadPermissions(readPermissions, fbCallback.LoginCallback);
        }
        #endregion

        #region Login/review

        /// <summary>
        /// Returns string.Empty when the key is missing, but null when the key holds a non-string
        /// value, because of the as cast.
        /// </summary>
        private string GetStringData(IDictionary<string, object> resultDictionary, string key)
        {
            string data = string.Empty;
            object temp;
            if (resultDictionary.TryGetValue(key, out temp)) {
                data = temp as string;
            }

            return data;
        }

        /// <summary>
        /// Reads the "id" field of a Graph response; PhotoPostCallback treats a null or empty value
        /// as failure.
        /// </summary>
        private string GetPostId(IDictionary<string, object> resultDictionary)
        {
            return GetStringData(resultDictionary, "id");
        }
        
        // External API

        #region generic

        public void Login(FacebookRequestCallback callback)
        {
            // Before Init completes the caller gets NotInitialized with data id -1 at once;
            // otherwise the request is stored with data id 0 and the outcome arrives later through
            // LoginCallback.
            if (!FB.IsInitialized)
            {
                callback(FacebookError.NotInitialized, -1, string.Empty);
                return;
            }

            this.StartRequest(new FacebookRequest(RequestId, 0, RequestType.Login, callback));
        }

        #endregion

        #region Backend connect and sign

        /// <summary>
        /// Registers Facebook credentials only when both the transport error and the parsed backend
        /// error are zero; the raw JSON is passed to callback in every case.
        /// </summary>
        private void FacebookConnectCallback(RequestResult result, Action<string> callback)
        {
            UserConnectFacebookResultData facebookResult;
            BackendError responseError = RequestParser.UserConnectFacebook(result.Json, out facebookResult);
            if (result.Error == 0 && responseError == 0)
            {
                CredentialManager.Register(AuthType.Facebook, AccessToken.CurrentAccessToken.UserId);
            }
            callback(result.Json);
        }

        /// <summary>
        /// Returns an error code synchronously and sends the backend request only when the SDK is
        /// initialized and a token exists; the backend response goes to callback, not to the return
        /// value.
        /// </summary>
        public FacebookError Connect(RequestResultCallback callback)
        {
            if (!FB.IsInitialized)
            {
                return FacebookError.NotInitialized;
            }

            if (AccessToken.CurrentAccessToken == null)
            {
                // Shouldn't not happen, we should always have userId
                return FacebookError.NoAccessToken;
            }

            // ulong.Parse throws FormatException or OverflowException instead of returning an
            // error code if UserId is not a decimal number within ulong range.
            var data = new UserConnectFacebookSendData(
                    facebookAccessToken: AccessToken.CurrentAccessToken.TokenString,
                    facebookUserId: ulong.Parse(AccessToken.CurrentAccessToken.UserId)); // should always work as userId is always there, even if user didnt choose to send it
            RequestBuilder.UserFacebookConnect(data,callback);

            return FacebookError.Ok;
        }

        /// <summary>
        /// Same guards as Connect, but sends the user id as a string with AuthType.Facebook and no
        /// token.
        /// </summary>
        public FacebookError FacebookWhoAmI(RequestResultCallback callback)
        {
            if (!FB.IsInitialized)
            {
                return FacebookError.NotInitialized;
            }

            if (AccessToken.CurrentAccessToken == null)
            {
                // Shouldn't not happen, we should always have userId
                return FacebookError.NoAccessToken;
            }

            var data = new UserWhoAmISendData(AuthType.Facebook, AccessToken.CurrentAccessToken.UserId);
            RequestBuilder.UserWhoAmI(data, callback);

            return FacebookError.Ok;
        }

        /// <summary>
        /// Registers credentials locally with no backend call; when not logged in it only logs an
        /// error.
        /// </summary>
        public void RegisterFacebookCredentials()
        {
            if (!IsLoggedIn)
            {
                Debug.LogError("[FacebookManager]: Can only call RegisterFacebookCredentials() when user is logged in!");
                return;
            }

            CredentialManager.Register(AuthType.Facebook, AccessToken.CurrentAccessToken.UserId);
        }

        public void UnregisterFacebookCredentials()
        {
            CredentialManager.Unregister(AuthType.Facebook);
        }

        #endregion


        #region continous sharing

        /// <summary>
        /// Checks login, then token presence, then the publish_actions permission, reporting the
        /// first failure synchronously; only then is a ShareLookSlot request queued. A NotLoggedIn
        /// failure reports -1 rather than lookId.
        /// </summary>
        public void ShareLook(int lookId, FacebookRequestCallback callback)
        {
            if (!IsLoggedIn)
            {
                callback(FacebookError.NotLoggedIn, -1, string.Empty);
                return;
            }

            if (AccessToken.CurrentAccessToken == null)
            {
                callback(FacebookError.NoAccessToken, lookId, string.Empty);
                return;
            }

            if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
            {
                callback(FacebookError.DeclinedAccess, lookId, string.Empty);
                return;
            }
            this.StartRequest(new FacebookRequest(RequestId, lookId, RequestType.ShareLookSlot, callback));
        }

        #endregion

        #region one time sharing

        /// <summary>
        /// Same checks as ShareLook, but every failure, NotLoggedIn included, reports showcaseId.
        /// </summary>
        public void ShareShowcase(int showcaseId, FacebookRequestCallback callback)
        {
            if (!IsLoggedIn)
            {
                callback(FacebookError.NotLoggedIn, showcaseId, string.Empty);
                return;
            }

            if (AccessToken.CurrentAccessToken == null)
            {
                callback(FacebookError.NoAccessToken, showcaseId, string.Empty);
                return;
            }

            if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
            {
                callback(FacebookError.DeclinedAccess, showcaseId, string.Empty);
                return;
            }
            this.StartRequest(new FacebookRequest(RequestId, showcaseId, RequestType.ShareShowcase, callback));
        }

        /// <summary>
        /// Same checks as ShareLook; NotLoggedIn reports -1, the other failures report launchedId.
        /// </summary>
        public void ShareLaunched(int launchedId, FacebookRequestCallback callback)
        {
            if (!IsLoggedIn)
            {
                callback(FacebookError.NotLoggedIn, -1, string.Empty);
                return;
            }

            if (AccessToken.CurrentAccessToken == null)
            {
                callback(FacebookError.NoAccessToken, launchedId, string.Empty);
                return;
            }

            if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
            {
                callback(FacebookError.DeclinedAccess, launchedId, string.Empty);
                return;
            }

            this.StartRequest(new FacebookRequest(RequestId, launchedId, RequestType.ShareLaunched, callback));
        }

        #endregion

        public void Logout()
        {
            // IsLoggedIn covers both initialization and login, so this is a no-op until both hold.
            if (IsLoggedIn)
            {
                FB.LogOut();
            }
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Runs once FB.Init completes; activation is reported here because the SDK was not ready
        /// when Awake started Init.
        /// </summary>
        private void InitCallback()
        {
            FB.ActivateApp();
            Debug.Log("[FacebookManager:InitCallback] Facebook plugin has finished it's initialization ");
        }

        private void OnFacebookAccessTokenExpired(EventBase e)
        {
        }

        /// <summary>
        /// Maps the connect status to a follow-up: a sync on Success, a backend auth-token popup on
        /// AuthFailed, a generic request popup on ErrorRequest, nothing for other statuses. The
        /// query id from SyncChanges is discarded.
        /// </summary>
        private void OnRefreshFacebookTokenCallback(SocialPlatform.SocialConnectStatus status, SocialPlatform.ConnectResult result)
        {
            if (status == SocialPlatform.SocialConnectStatus.Success)
            {
                int query;
                SyncManager.SyncChanges(out query);
            }
            else if(status == SocialPlatform.SocialConnectStatus.AuthFailed)
            {
                RequestErrorPopups.CreateBackendErrorPopup(BackendError.IncorrectAuthToken);
            }
            else if (status == SocialPlatform.SocialConnectStatus.ErrorRequest)
            {
                RequestErrorPopups.CreateRequestErrorPopup(RequestError.Unknown);
            }
        }

        /// <summary>
        /// Results for ids not in activeRequests are ignored. An error takes precedence over a
        /// cancel, then the SDK's login state decides: logged in passes the token's user id, not
        /// logged in passes the raw result. The request is removed after these checks.
        /// </summary>
        private void LoginCallback(int id, IResult result)
        {
            ILoginResult loginResult = result as ILoginResult;

            if (loginResult == null)
            {
                Debug.LogError("[Facebook:LoginCallback] Failed casting result");
                return;
            }

            FacebookRequest request;
            if (activeRequests.TryGetValue(id, out request))
            {
                if (!String.IsNullOrEmpty(loginResult.Error))
                {
                    request.Callback(FacebookError.Error, request.DataId, string.Empty);
                }
                else if (loginResult.Cancelled)
                {
                    request.Callback(FacebookError.Cancelled, request.DataId, string.Empty);
                }
                else
                {
                    if (FB.IsLoggedIn)
                    {
                        if (AccessToken.CurrentAccessToken != null)
                        {
                            request.Callback(FacebookError.Ok, request.DataId, loginResult.AccessToken.UserId);
                        }
                    }
                    else
                    {
                        Debug.Log("User cancelled login");
                        request.Callback(FacebookError.NotLoggedIn, request.DataId, loginResult.RawResult);
                    }
                }

                activeRequests.Remove(request.InternalId);
            }
        }

        /// <summary>
        /// Success requires a non-empty id in the graph response; an empty one is reported as Error
        /// with that empty id. Error and cancel pass the raw response text to the caller. The log
        /// line runs even when the id was not pending.
        /// </summary>
        private void PhotoPostCallback(int id, IResult result)
        {
            IGraphResult httpResult = result as IGraphResult;
            if (httpResult == null)
            {
                Debug.LogError("[Facebook:LoginCallback] Failed casting result");
                return;
            }

            FacebookRequest request;
            if (activeRequests.TryGetValue(id, out request))
            {
                if (!String.IsNullOrEmpty(httpResult.Error))
                {
                    request.Callback(FacebookError.Error, request.DataId, httpResult.RawResult);
                }
                else if (httpResult.Cancelled)
                {
                    request.Callback(FacebookError.Cancelled, request.DataId, httpResult.RawResult);
                }
                else
                {
                    string postId = GetPostId(httpResult.ResultDictionary);

                    if (string.IsNullOrEmpty(postId))
                    {
                        request.Callback(FacebookError.Error, request.DataId, postId);
                    }
                    else
                    {
                        request.Callback(FacebookError.Ok, request.DataId, postId);
                    }
                }

                activeRequests.Remove(request.InternalId);
            }

            Debug.LogFormat("PhotoPostCallback p: {0} e: {1}", result.RawResult, result.Error);
        }

        /// <summary>
        /// The PNG bytes are taken before renderToTextureShutdown runs, so the widget can be
        /// released while the image data is already held. The bytes go as multipart field "image"
        /// and the caption as "name".
        /// </summary>
        private void PostScreenshot(Texture2D texture, string name, FacebookDelegate<IGraphResult> callback, Action renderToTextureShutdown)
        {
            // Create a Web Form
            var bytes = texture.EncodeToPNG();

            renderToTextureShutdown();

            var wwwForm = new WWWForm();

            wwwForm.AddBinaryData("image", bytes);
            wwwForm.AddField("name", name);

            FB.API("/me/photos", HttpMethod.POST, callback, wwwForm);
        }

        /// <summary>
        /// Receives a rendered texture from the photo manager. An unknown id is logged and dropped,
        /// and a null texture reports InternalError; otherwise a confirmation popup shows the image
        /// and the rest of the setup waits a frame in SetupSharePopup.
        /// </summary>
        private void OnRequestedPhotoComplete(int id, Texture2D texture, Action renderToTextureShutdown)
        {
            FacebookRequest request;
            if (!activeRequests.TryGetValue(id, out request))
            {
                Debug.LogError("[Facebook:OnRequestedPhotoComplete] Couldn't find facebook request with id: " + id);
                return;
            }

            if (texture == null)
            {
                request.Callback(FacebookError.InternalError, request.DataId, string.Empty);
                return;
            }

            FBSharePopup fbPopup = PopupManager.Instance.CreatePopup(PopupType.FBConfirmationShare, true) as FBSharePopup;

            fbPopup.fbRawImage.texture = texture;

            StartCoroutine(SetupSharePopup(fbPopup, texture, renderToTextureShutdown, request));
        }

        /// <summary>
        /// Waits for end of frame so the layout has sized the image's parent rect before it is
        /// measured.
        /// </summary>
        private IEnumerator SetupSharePopup(FBSharePopup fbPopup, Texture2D texture, Action renderToTextureShutdown, FacebookRequest request)
        {

            yield return new WaitForEndOfFrame();

            var parentRect = (RectTransform)fbPopup.fbRawImage.rectTransform.parent;
            var boundsWidth = Math.Abs(texture.width);
            var boundsHeight = Math.Abs(texture.height);
            var buttonWidth = Math.Abs(parentRect.rect.width);
            var buttonHeight = Math.Abs(parentRect.rect.height);

            // Fits the image inside the parent and keeps its aspect: a 1024×512 texture in a
            // 300×200 rect gives scales 0.293 and 0.391, the minimum 0.293 yields about 300×150.
            var scaleX = buttonWidth / boundsWidth;
            var scaleY = buttonHeight / boundsHeight;
            var scale = Mathf.Min(scaleX, scaleY);

            fbPopup.fbRawImage.rectTransform.sizeDelta = new Vector2(boundsWidth * scale, boundsHeight * scale);

            fbPopup.Title.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_shareFacebook;
            fbPopup.Button2Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_cancel;
            fbPopup.Button1Text.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_share;

            // Cancel releases the render widget, drops the request and reports Cancelled with the
            // data id.
            fbPopup.Button2.onClick.AddListener(() =>
            {
                renderToTextureShutdown();
                activeRequests.Remove(request.InternalId);
                request.Callback(FacebookError.Cancelled, request.DataId, string.Empty);
            });

            // RemoveAllListeners leaves only this handler on the share button, so listeners added
            // to it earlier do not also run.
            fbPopup.Button1.onClick.RemoveAllListeners();
            fbPopup.Button1.onClick.AddListener(() =>
            {
                var text = fbPopup.InputField.text;

                // The internal id travels through FacebookCallback so PhotoPostCallback finds the
                // request, which stays registered until the Graph result arrives.
                var viewCallback = new FacebookCallback(request.InternalId, PhotoPostCallback);
                PostScreenshot(texture, text, viewCallback.GraphCallback, renderToTextureShutdown);

                // The share popup closes at once and a progress alert replaces it; the alert is
                // not closed here.
                PopupManager.Instance.RemovePopup(fbPopup);
                PopupManager popupManager = PopupManager.Instance;
                BasicPopup alert = popupManager.CreatePopup(PopupType.Alert);
                alert.MainText.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_sharingProgress;
            });
        }

        #endregion
    }
}
