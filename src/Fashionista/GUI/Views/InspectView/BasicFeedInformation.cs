/*
 * Base for a feed entry's summary panel, with player, likes and event text plus an avatar that
 * Clear releases.
 */
namespace Fashionista.GUI.Other
{
    using Helpers;
    using UnityEngine;
    using UnityEngine.UI;

    public class BasicFeedInformation : MonoBehaviour
    {
        public Text PlayerName;
        public Text PlayerLikes;
        public Text EventName;
        public ModelAvatar PlayerAvatar;

        private void Start()
        {
        }

        private void Update()
        {
        }
        public virtual void Clear() 
        {
            if (PlayerAvatar != null)
            {
                PlayerAvatar.Clear();
                // Nulling the reference makes a second Clear skip the avatar.
                PlayerAvatar = null;
            }
        }
    }

}
