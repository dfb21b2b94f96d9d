/*
 * Describes the outcome of a game login as a result type plus one of three payloads: an integer
 * error code, a social-platform result, or player data on success. Static factories build each
 * case. Backend and request error enums are stored as their integer values in ErrorCode and are
 * cast back only when Result matches, so each typed accessor reports OK for any other kind of
 * result.
 */
using Backend.Requests;
using Backend.Users;

namespace Fashionista.SocialPlatform {

    public class LoginResult {

        /// <summary>
        /// One shared instance backs every success, and Success overwrites its PlayerData, so a
        /// result kept from an earlier success shows the latest player data.
        /// </summary>
        private static readonly LoginResult loginResultOk = new LoginResult(LoginResultType.OK, 0);

        public LoginResult(LoginResultType result, int errorCode) {
            Result = result;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Leaves ErrorCode at 0; the platform failure is carried only by SocialAccountErrorResult.
        /// </summary>
        public LoginResult(LoginResultType result, SocialAccountLoginResult socialAccountLoginResult) {
            Result = result;
            SocialAccountErrorResult = socialAccountLoginResult;
        }

        public static LoginResult Success(PlayerUserData playerData) {
            loginResultOk.PlayerData = playerData;
            return loginResultOk;
        }

        public static LoginResult RequestError(RequestError result) {
            return new LoginResult(LoginResultType.RequestError, (int)result);
        }

        public static LoginResult BackendError(BackendError result) {
            return new LoginResult(LoginResultType.BackendError, (int)result);
        }

        public static LoginResult SocialAccountError(SocialAccountLoginResult socialAccountLoginResult) {
            return new LoginResult(LoginResultType.PlatformError, socialAccountLoginResult);
        }

        public LoginResultType Result {
            get;
            private set;
        }

        public SocialAccountLoginResult SocialAccountErrorResult {
            get;
            private set;
        }

        public PlayerUserData PlayerData {
            get;
            private set;
        }

        public Backend.Requests.BackendError BackendErrorCode {
            get {
                if (Result != LoginResultType.BackendError) {
                    return Backend.Requests.BackendError.OK;
                }

                return (Backend.Requests.BackendError)ErrorCode;
            }
        }

        public Backend.Requests.RequestError RequestErrorCode {
            get {
                if (Result != LoginResultType.RequestError) {
                    return Backend.Requests.RequestError.OK;
                }

                return (Backend.Requests.RequestError)ErrorCode;
            }
        }

        /// <summary>
        /// True only for a backend error of IncorrectAuthToken; a request error never counts,
        /// because BackendErrorCode returns OK unless Result is BackendError.
        /// </summary>
        public bool AuthFail {
            get {
                return BackendErrorCode == Backend.Requests.BackendError.IncorrectAuthToken;
            }
        }

        public bool UserNotFound {
            get {
                return BackendErrorCode == Backend.Requests.BackendError.ResourceDoesNotExist;
            }
        }

        public int ErrorCode {
            get;
            private set;
        }

        public bool HasError {
            get {
                return Result != LoginResultType.OK;
            }
        }
    }
}
