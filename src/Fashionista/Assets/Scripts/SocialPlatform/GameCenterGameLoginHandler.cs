/*
 * Logs into the game with GameCenter. Without a stored GameCenter credential, it signs into the
 * platform and asks which game user the GameCenter account belongs to; otherwise it runs the
 * shared login flow. A found user gets its GameCenter id registered and becomes the local player
 * before authentication. An unknown account falls back to another auth type when AllowFallback is
 * set. Failed authentication is reported without any retry.
 */
using UnityEngine;

using Backend.Credentials;
using Backend.Requests;

namespace Fashionista.SocialPlatform
{
    public class GameCenterGameLoginHandler : GameLoginHandlerBase
    {
        protected override void OnLoginStart()
        {
            Debug.LogFormat("[GameCenterGameLoginHandler]: Login started!");

            if (!CredentialManager.HasCredential(AuthType.GameCenter))
            {
                Debug.LogFormat("[GameCenterGameLoginHandler]: No GameCenter credentials found!");
                SocialAccount.Login(OnSocialAccountLoginComplete, HasLoginOptions(LoginOptions.AttemptSilent));
            }
            else
            {
                base.OnLoginStart();
            }
        }

        private void OnSocialAccountLoginComplete(SocialAccountLoginResult socialAccountLoginResult)
        {
            bool success = !socialAccountLoginResult.HasError;
            Debug.LogFormat("[GameCenterGameLoginHandler]: Login completed with result: {0}", success);
            if (success)
            {
                // The game user comes from the platform account itself, not from a who_am_i
                // request.
                SocialAccount.GetGameUserId(OnGameCenterGetUserIdComplete);
            }
            else
            {
                Debug.LogErrorFormat("[GameCenterGameLoginHandler]: GameCenter login failed!");
                ExecuteCallback(LoginResult.SocialAccountError(socialAccountLoginResult));
            }
        }

        private void OnGameCenterGetUserIdComplete(UserIdRequestResult result, int userId, int errorCode)
        {
            Debug.LogFormat("[GameCenterGameLoginHandler]: OnGameCenterGetUserIdComplete. Result: {0} UserId: {1} ErrorCode: {2}", result, userId, errorCode);
            if (result == UserIdRequestResult.Success)
            {
                // The GameCenter user id becomes the stored credential and the local player takes
                // the found game user id before authentication.
                var gameCenterId = SocialAccount.UserId;
                CredentialManager.Register(AuthType.GameCenter, gameCenterId);
                Users.UserManager.LocalPlayer.SetID(userId);
                DoUserAuthentication(userId);
            }
            else if (result == UserIdRequestResult.UserNotFound)
            {
                if (HasLoginOptions(LoginOptions.AllowFallback))
                {
                    FallbackLogin();
                }
                else
                {
                    ExecuteCallback(LoginResult.BackendError(BackendError.ResourceDoesNotExist));
                }
            }
            else if (result == UserIdRequestResult.ErrorBackend)
            {
                // errorCode is cast back to the backend or request error enum matching the result
                // kind.
                ExecuteCallback(LoginResult.BackendError((BackendError)errorCode));
            }
            else if (result == UserIdRequestResult.ErrorRequest)
            {
                ExecuteCallback(LoginResult.RequestError((RequestError)errorCode));
            }
        }

        protected override void OnAuthenticationFinished(BackendError error, UserMeResultData resultData)
        {
            Debug.LogFormat("[GameCenterGameLoginHandler]: OnAuthenticationFinished: {0}", error);
            if (error == BackendError.None)
            {
                ExecuteCallback(LoginResult.Success(resultData.UserData));
            }
            else
            {
                Debug.LogFormat("[GameLoginHandler]: UserMe failed! Error: {0}", error);
                ExecuteCallback(LoginResult.BackendError(error));
            }
        }
    }
}
