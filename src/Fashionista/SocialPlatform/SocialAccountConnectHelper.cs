/*
 * Links a social platform account to the current game user on the backend. ConnectRequest first
 * switches authentication to the device identity of the given user, then sends the
 * platform-specific connect request. The completion handler checks the transport error, parses the
 * response with the matching parser, and reports a request error, a backend error or success.
 * Whenever the caller's callback is invoked, it gets the doAuthOnFailure flag back unchanged, so
 * it can decide how to handle a failure.
 */
using Backend.Credentials;
using Backend.Requests;
using Backend.Users;
using Fashionista.Facebook;
using Fashionista.Helpers;
using System;
using UnityEngine;

namespace Fashionista.SocialPlatform {

    public static class SocialAccountConnectHelper {

        public static void ConnectRequest(int currentUserId, ISocialAccount socialAccount, Action<RequestCallbackResult, bool> callback, bool doAuthOnFailure) {
            // Set before any request is built, so the connect calls below go out under device
            // authentication for currentUserId.
            RequestHeader.SetActiveAuthentication(AuthType.Device, currentUserId);

            // The platform id and token are read once here; the Facebook case ignores them and
            // connects through FacebookManager instead.
            AuthType auth = socialAccount.PlatformAuthType;
            string id = socialAccount.UserId;
            string accessToken = socialAccount.CurrentAccessToken;

            switch(auth) {
                case AuthType.Facebook:
                    FacebookManager.Instance.Connect((result) => OnRequestCompleteCallback(auth, result, callback, doAuthOnFailure));
                    break;
                case AuthType.GameCenter:
                    var gameCenter = new UserConnectGameCenterSendData(id, accessToken);
                    RequestBuilder.UserConnectGameCenter(gameCenter, (result) => OnRequestCompleteCallback(auth, result, callback, doAuthOnFailure));
                    break;
                case AuthType.GooglePlay:
                    var googlePlay = new UserConnectGooglePlaySendData(id, accessToken);
                    RequestBuilder.UserConnectGooglePlay(googlePlay, (result) => OnRequestCompleteCallback(auth, result, callback, doAuthOnFailure));
                    break;
                // An unhandled auth type is only logged, and the callback is never invoked.
                default:
                    Debug.LogErrorFormat("[SocialAccountConnectHelper]: Tried to connect with unhandled AuthType: {0}", auth);
                    break;
            }
        }

        private static void OnRequestCompleteCallback(AuthType auth, RequestResult result, Action<RequestCallbackResult, bool> callback, bool doAuthOnFailure) {
            RequestError requestError = result.Error;

            if(requestError != RequestError.OK) {
                ExecuteCallback(callback, RequestCallbackResult.RequestError(requestError), doAuthOnFailure);
                return;
            }

            // Stays OK if the auth type is unhandled, so that case is reported to the callback as
            // success after the log.
            BackendError parseResult = BackendError.OK;

            switch(auth) {
                case AuthType.Facebook:
                    // The parsed result objects are discarded; only the parse status is used.
                    UserConnectFacebookResultData connectFacebookResult = null;
                    parseResult = RequestParser.UserConnectFacebook(result.Json, out connectFacebookResult);
                    break;
                case AuthType.GameCenter:
                    UserConnectGameCenterResultData connectGameCenterResult = null;
                    parseResult = RequestParser.UserConnectGameCenter(result.Json, out connectGameCenterResult);
                    break;
                case AuthType.GooglePlay:
                    UserConnectGooglePlayResultData connectGooglePlayResult = null;
                    parseResult = RequestParser.UserConnectGooglePlay(result.Json, out connectGooglePlayResult);
                    break;
                default:
                    Debug.LogErrorFormat("[SocialAccountConnectHelper]: Got request callback with unhandled AuthType: {0}", auth);
                    break;
            }

            if(parseResult != BackendError.OK) {
                ExecuteCallback(callback, RequestCallbackResult.BackendError(parseResult), doAuthOnFailure);
                return;
            }

            ExecuteCallback(callback, RequestCallbackResult.Ok, doAuthOnFailure);
        }

        /// <summary>
        /// A null callback logs a warning instead of throwing.
        /// </summary>
        private static void ExecuteCallback(Action<RequestCallbackResult, bool> callback, RequestCallbackResult result, bool doAuthOnFailure) {
            if(callback == null) {
                Debug.LogWarningFormat("[SocialAccountConnectHelper]: Callback is null!");
                return;
            }

            callback(result, doAuthOnFailure);
        }
    }
}
