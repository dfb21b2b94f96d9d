/*
 * Carries a social platform login outcome as an integer error code and an error string, where 0
 * means success and -1 is the generic failure code used by the factories.
 */
namespace Fashionista.SocialPlatform {

    public class SocialAccountLoginResult {

        private const int OK = 0;
        private const int GENERIC_ERROR = -1;

        private SocialAccountLoginResult(int errorCode, string errorString) {
            this.ErrorCode = errorCode;
            this.ErrorString = errorString;
        }

        public static SocialAccountLoginResult Ok() {
            return new SocialAccountLoginResult(OK, string.Empty);
        }

        public static SocialAccountLoginResult FromErrorCode(int errorCode) {
            return new SocialAccountLoginResult(errorCode, string.Empty);
        }

        /// <summary>
        /// A null or empty string yields code 0 and any text yields -1, e.g. "cancelled" gives -1
        /// with that text kept.
        /// </summary>
        public static SocialAccountLoginResult FromErrorString(string errorString) {
            int errorCode = (string.IsNullOrEmpty(errorString)) ? OK : GENERIC_ERROR;
            return new SocialAccountLoginResult(errorCode, errorString);
        }

        /// <summary>
        /// A failure keeps the string as given, but success drops it and returns a plain Ok.
        /// </summary>
        public static SocialAccountLoginResult FromBool(bool success, string errorString) {
            if(!success) {
                return new SocialAccountLoginResult(GENERIC_ERROR, errorString);
            }

            return Ok();
        }

        public static SocialAccountLoginResult FromBool(bool success) {
            return FromBool(success, string.Empty);
        }

        public int ErrorCode {
            get;
            private set;
        }

        public string ErrorString {
            get;
            private set;
        }

        /// <summary>
        /// Either part counts as an error: FromErrorCode(5) has an error with an empty string,
        /// while FromErrorCode(0) has none.
        /// </summary>
        public bool HasError {
            get {
                return ErrorCode != OK || !string.IsNullOrEmpty(ErrorString);
            }
        }
    }
}
