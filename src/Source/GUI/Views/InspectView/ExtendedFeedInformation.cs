namespace Fashionista.GUI.Other
{
    using System;

    using Fashionista.GUI.Helpers;
    using Fashionista.GUI.Extensions;

    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    [Serializable]
    public class FeedModelAvatar
    {
        /// <summary>
        /// the extra sub avatar read from inspector
        /// </summary>
        public ModelAvatar Avatar;
        
        /// <summary>
        /// the name text field for extra sub avatar
        /// </summary>
        public TextExtension NameTextField;
    }

    public class ExtendedFeedInformation : BasicFeedInformation
    {
        public List<FeedModelAvatar> ExtraUsers;

        /// <summary>
        /// Clears the base avatar, then every extra avatar, then empties ExtraUsers. Every entry
        /// needs an Avatar assigned, and a later Clear finds no extra entries.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            for(int i = 0; i < ExtraUsers.Count; ++i)
            {
                ExtraUsers[i].Avatar.Clear();
            }
            ExtraUsers.Clear();
        }
    }
}
