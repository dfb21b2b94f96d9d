using System;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Helpers;
using Fashionista.SocialPlatform;
using static Fashionista.SocialPlatform.SocialAccounts;
using UnityEngine;

namespace Backend.Credentials
{
    /// <summary>
    /// Single-instance component. Its static methods go through instance and throw
    /// NullReferenceException before Awake has run.
    /// </summary>
    public class CredentialManager : MonoBehaviour, ISavable
    {
        static CredentialManager instance { get; set; }

        private CredentialData credentialData;

        /// <summary>
        /// Array order is the strength order, with index 0 the strongest.
        /// GetStrongestCredentialType and GetStrongestFallback both depend on it.
        /// </summary>
        private AuthType[] authPrio = new AuthType[]
        {
            AuthType.GooglePlay, //prio 0 (highest authentication)
            AuthType.GameCenter, //prio 1
            AuthType.Facebook,   //prio 2
            AuthType.Device, //should always be the last (lowest) and shouldnt have a token
        };

        public void Awake()
        {
            // A second instance only logs; the first stays the one used by the static methods.
            if (instance != null)
            {
                Debug.LogErrorFormat("[CredentialManager]: Mutliple instances detected!");
                return;
            }

            instance = this;
        }

        public void Start()
        {
            SaveManager saveManager = SaveManager.Instance;

            // When no saved file loads, a fresh CredentialData with a new device id is created.
            if (!saveManager.TryLoadFromFile(FilePaths.CredentialsFilePath(), "credentials", ref credentialData))
                credentialData = new CredentialData();

            // Saves on every start, so the credentials file exists even after a failed load.
            saveManager.ManualSave(this);
        }

        /// <summary>
        /// Generic method for setting a specific credential value by its Request Authentication Type
        /// </summary>
        /// <param name="authType">Which credential need to be registered: ex. Device, Facebook, GameCenter, Google</param>
        /// <param name="value">The value of the credential</param>
        private void SetCredientialValue(AuthType authType, string value)
        {
            // Unlisted AuthTypes change nothing but still trigger a save.
            switch (authType)
            {
                case AuthType.Device: credentialData.DeviceID = value;
                    break;
                case AuthType.Facebook: credentialData.FacebookID = value;
                    break;
                case AuthType.GameCenter: credentialData.GameCenterID = value;
                    break;
                case AuthType.GooglePlay: credentialData.GooglePlayID = value;
                    break;
            }

            SaveManager.Instance.ManualSave(this);
        }

        /// <summary>
        /// Get the strongest credential type for this user. For example, if this user has a device, game center,
        /// and google play account, this will return AuthType.GooglePlay since its the strongest
        /// </summary>
        public static AuthType GetStrongestCredentialType()
        {
            // Returns the first type in authPrio with a stored ID. If none has one, the result is
            // default(AuthType).
            return Array.Find(instance.authPrio, HasCredential);
        }

        /// <summary>
        /// Returns the first weaker type than authType that has a stored ID. Example: from
        /// GameCenter with no Facebook ID, it returns Device. Device is also returned when authType
        /// is not listed, whether or not a device ID exists.
        /// </summary>
        public static AuthType GetStrongestFallback(AuthType authType)
        {
            AuthType[] AUTH_PRIO = instance.authPrio;

            int index = Array.FindIndex(AUTH_PRIO, a => a == authType);
            if (index == -1)
                return AuthType.Device;

            AuthType result = AuthType.Device;
            // Starting at index + 1 excludes authType itself and every stronger type.
            for (int i = index + 1; i < AUTH_PRIO.Length; i++)
            {
                if (HasCredential(AUTH_PRIO[i]))
                {
                    result = AUTH_PRIO[i];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Helper method to get the game login handler based on the request authentication type
        /// </summary>
        /// <param name="authType">Request authentication type. Used to get the appropiate game login handler</param>
        /// <returns>The appropriate game handler based on the passed in request authentication type</returns>
        public static IGameLoginHandler GetLoginHandler(AuthType authType)
        {
            switch (authType)
            {
                case AuthType.Device:
                    return GameLoginHandlerBase.Device;
                case AuthType.Facebook:
                    return Fashionista.SocialPlatform.SocialAccounts.Facebook.GameLoginHandler;
                case AuthType.GameCenter:
                    return GameCenter.GameLoginHandler;
                case AuthType.GooglePlay:
                    return GooglePlay.GameLoginHandler;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Retrieve what the access token should be for this particular AuthType. Access token is the ID of the device
        /// for device, and for Facebook and Google(playgames), it would be the returned access token from the Social
        /// API instead
        /// </summary>
        /// <param name="authType">Request authentication type; Used to tell what account we are trying to get the access token for</param>
        /// <returns>Access token as a string</returns>
        public static string GetAccessToken(AuthType authType)
        {
            switch (authType)
            {
                case AuthType.Device:
                    return instance.credentialData.DeviceID;
                case AuthType.Facebook:
                    return Fashionista.SocialPlatform.SocialAccounts.Facebook.CurrentAccessToken;
                case AuthType.GameCenter:
                    return GameCenter.CurrentAccessToken;
                case AuthType.GooglePlay:
                    return GooglePlay.CurrentAccessToken;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Retrieve the saved credential data for the specified AuthType from our CredentialData that we save locally.
        /// </summary>
        /// <param name="authType">The type of authentication to use. Has to be one of our supported AuthTypes</param>
        /// <returns>The ID of the credential, if one is available. Empty for an unsupported AuthType</returns>
        public static string GetCredentialID(AuthType authType)
        {
            CredentialData credData = instance.credentialData;

            switch (authType)
            {
                case AuthType.Device:
                    return credData.DeviceID;
                case AuthType.Facebook:
                    return credData.FacebookID;
                case AuthType.GameCenter:
                    return credData.GameCenterID;
                case AuthType.GooglePlay:
                    return credData.GooglePlayID;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Checks stored IDs only, not whether a current access token exists.
        /// </summary>
        public static bool HasCredential(AuthType authType)
        {
            return !string.IsNullOrEmpty(GetCredentialID(authType));
        }

        /// <summary>
        /// General method for registering a credential to our CredentialManager
        /// </summary>
        /// <param name="authType">The Request AuthType. Has to be Device, Facebook, GameCenter, or GooglePlay</param>
        /// <param name="identifier">The credential value, usually the accessToken</param>
        public static void Register(AuthType authType, string identifier)
        {
            // Registering a null or empty identifier leaves HasCredential false for that type.
            instance.SetCredientialValue(authType, identifier);
        }

        /// <summary>
        /// General method for unregistering a credential from our CredentialManager
        /// </summary>
        /// <param name="authType">The Request AuthType. Credentials of the given AuthType are removed.</param>
        /// <returns>True if credential is removed.</returns>
        public static bool Unregister(AuthType authType)
        {
            // Returns false and saves nothing when no ID is stored. Otherwise it stores an empty
            // string rather than null.
            string credentialID = GetCredentialID(authType);
            if (!string.IsNullOrEmpty(credentialID))
            {
                Debug.LogFormat("Unregistering Credential: {0}", authType);
                instance.SetCredientialValue(authType, string.Empty);
                return true;
            }

            return false;
        }

        public void Save(ISaveManager save)
        {
            save.SaveToFile(FilePaths.CredentialsFilePath(), "credentials", credentialData, JsonSerializerMode.Normal, BackupMode.Full);
        }

        public bool Load(ISaveManager save)
        {
            return save.TryLoadFromFile(FilePaths.CredentialsFilePath(), "credentials", ref credentialData);
        }
    }
}
