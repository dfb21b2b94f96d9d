/*
 * Simulates a social platform login for development by keeping a fixed user id and access token
 * per auth type in a file under the persistent data path. OnLogin loads or creates that pair,
 * marks the account logged in, and completes the base login callback half a second later. It does
 * this through a coroutine on the SocialAccountLoginTimer instance, which therefore must exist
 * first. The two subclasses only pick the auth type, the login and connect handlers, and a display
 * name.
 */
using Backend.Requests;
using Fashionista.Helpers;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Fashionista.SocialPlatform {

    public class SimulatedSocialAccountBase : SocialAccountBase {

        private bool isLoggedIn = false;
        private string userId = string.Empty;
        private string accessToken = string.Empty;

        public SimulatedSocialAccountBase(AuthType authType, IGameLoginHandler loginHandler, IAccountConnectHandler connectHandler)
            : base(authType, loginHandler, connectHandler) {
        }

        private IEnumerator DelayedLogin() {
            yield return new WaitForSeconds(0.5f);
            ExecuteLoginCallback(SocialAccountLoginResult.Ok());
        }

        /// <summary>
        /// The file name follows the auth type, e.g. dev_GooglePlay_id, so each simulated platform
        /// keeps its own identity across runs.
        /// </summary>
        public override void OnLogin(bool attemptSilentLogin) {
            string fileName = string.Format("dev_{0}_id", PlatformAuthType);
            string fileLocation = Path.Combine(FilePaths.PersistentDataPath, fileName);

            if(File.Exists(fileLocation)) {
                // Expects the id on the first line and the token on the second, as written in the
                // branch below.
                string[] data = File.ReadAllLines(fileLocation);
                userId = data[0];
                accessToken = data[1];
            } else {
                // A new id has six digits: Random.Range with int arguments excludes the upper
                // bound, giving 100000 to 999998.
                userId = Random.Range(100000, 999999).ToString();
                accessToken = System.Guid.NewGuid().ToString().Replace("-", string.Empty);

                string[] saveData = new string[2] { userId, accessToken };
                File.WriteAllLines(fileLocation, saveData);
            }

            isLoggedIn = true;
            SocialAccountLoginTimer.Instance.StartCoroutine(DelayedLogin());
        }
        public override string PlatformName {
            get {
                return string.Empty;
            }
        }
        public override bool IsAvailable {
            get {
                return true;
            }
        }
        /// <summary>
        /// Hands out the stored token passed through StringUtil.HashSHA256 on every read, not the
        /// raw token.
        /// </summary>
        public override string CurrentAccessToken {
            get {
                return StringUtil.HashSHA256(accessToken);
            }
        }
        public override string UserId {
            get {
                return userId;
            }
        }
        public override bool IsLoggedIn {
            get {
                return isLoggedIn;
            }
        }

        public override void Logout() {
        }
    }

    public class SimulatedGameCenterAccount : SimulatedSocialAccountBase {
        public SimulatedGameCenterAccount()
            : base(AuthType.GameCenter, new GameCenterGameLoginHandler(), new GameCenterConnectHandler()) {
        }

        public override string PlatformName {
            get {
                return "GameCenter (simulated";
            }
        }
    }

    public class SimulatedGooglePlayAccount : SimulatedSocialAccountBase {
        public SimulatedGooglePlayAccount()
            : base(AuthType.GooglePlay, new GooglePlayGameLoginHandler(), new GooglePlayAccountConnectHandler()) {
        }

        public override string PlatformName {
            get {
                return "GooglePlay (simulated";
            }
        }
    }
}
