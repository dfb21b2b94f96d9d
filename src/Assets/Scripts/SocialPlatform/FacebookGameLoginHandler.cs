/*
 * Finishes a Facebook game login after the backend user check. Success passes the user data to the
 * callback. An incorrect auth token first refreshes the access token and then authenticates the
 * active user again. Any other error, or a refresh that does not leave the user connected, ends
 * the login with a backend error.
 */
using UnityEngine;

using Backend.Requests;
using Fashionista.SocialPlatform;

namespace Fashionista.SocialPlatform
{
    public class FacebookGameLoginHandler : GameLoginHandlerBase
    {
        void RefreshAccessToken(System.Action<SocialConnectStatus, ConnectResult> onAccessTokenRefreshed)
        {
            SocialAccount.ConnectHandler.RefreshAccessToken(onAccessTokenRefreshed);
        }

        void OnAccessTokenRefreshComplete(SocialConnectStatus connectStatus, ConnectResult connectResult)
        {
            // Only a UserConnected status retries authentication. Any other status is reported as
            // IncorrectAuthToken.
            if (connectStatus == SocialConnectStatus.UserConnected)
            {
                DoUserAuthentication(RequestHeader.ActiveUserId);
            }
            else
            {
                ExecuteCallback(LoginResult.BackendError(BackendError.IncorrectAuthToken));
            }
        }

        protected override void OnAuthenticationFinished(BackendError error, UserMeResultData resultData)
        {
            if(error == BackendError.None)
            {
                ExecuteCallback(LoginResult.Success(resultData.UserData));
            }
            else
            {
                Debug.LogFormat("[GameLoginHandler]: UserMe failed! Error: {0}", error);
                // Only an expired or wrong token is recoverable here. Other errors go straight to
                // the callback.
                if (error == BackendError.IncorrectAuthToken)
                    RefreshAccessToken(OnAccessTokenRefreshComplete);
                else
                    ExecuteCallback(LoginResult.BackendError(error));
            }
        }

    }
}
