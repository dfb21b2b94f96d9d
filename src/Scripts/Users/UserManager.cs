using Backend.IO;
using Fashionista.States;
using UnityEngine;

namespace Fashionista.Users
{
    /// <summary>
    /// Holds the local player: loads it from the save files or creates a new one.
    /// </summary>
    public class UserManager : MonoBehaviour
    {
        public static UserManager Instance { get; private set; }

        public static Player LocalPlayer { get; private set; }

        private void Awake()
        {
            if (Instance != null)
            {
                Debug.LogError("[UserManager] Already exists...");
                Destroy(this);
                return;
            }

            Instance = this;
        }

        /// <summary>
        /// Loads the local player from the save files; if there is none, creates a new one.
        /// </summary>
        public PlayerCreationResult LoadOrCreatePlayer(out Player player)
        {
            player = new Player();
            if (SaveManager.Instance.LoadObject(player))
            {
                Debug.Log("[UserManager] Loaded the local player");
                SetLocalPlayer(player);
                return PlayerCreationResult.Loaded;
            }

            CreatePlayer(out player);
            return PlayerCreationResult.Created;
        }

        /// <summary>
        /// Replaces the local player with a new one and saves it.
        /// </summary>
        public void CreatePlayer(out Player player)
        {
            Debug.Log("[UserManager] Creating a new local player");
            player = Player.CreateDefault();
            SetLocalPlayer(player);
            SaveManager.Instance.ManualSave(player);
        }

        private void SetLocalPlayer(Player player)
        {
            if (LocalPlayer != null)
            {
                SaveManager.Instance.Unregister(LocalPlayer);
            }

            LocalPlayer = player;
            SaveManager.Instance.Register(player);
        }
    }
}
