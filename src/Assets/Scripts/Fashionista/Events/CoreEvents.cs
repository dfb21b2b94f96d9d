/*
 * Event types for player level changes, GUI locking, background swaps, city changes and language
 * changes. Each one passes its name to EventBase and carries its values in fields or properties.
 */
using Foundation.Events;
using Fashionista.PlayerResources;
using Fashionista.Assets;

namespace Fashionista.Events
{
    public class PlayerLevelUp : EventBase
    {
        /// <summary>
        /// A mutable static that is read in the constructor, so reassigning it changes the name
        /// given to every later PlayerLevelUp.
        /// </summary>
        public static string Name = "PlayerLevelUp";

        public PlayerLevelUp(int oldLevel, int newLevel)
            : base(Name)
        {
            OldLevel = oldLevel;
            NewLevel = newLevel;
        }

        public int OldLevel { get; set; }

        public int NewLevel { get; set; }
    }

    public class GUILock : EventBase
    {
        public static string Name = "GUILock";

        public GUILock(bool lockGUI) : base (Name)
        {
            LockGUI = lockGUI;
        }

        public bool LockGUI { get; private set; }
    }

    public class UpdateBackground : EventBase
    {
        public const string Name = "UpdateGUIBackground";

        public WebpAsset BackgroundAsset;
        public int CanvasLayer;

        /// <summary>
        /// Both arguments are optional: calling with none gives a null asset on layer 0. The
        /// literal passed to base matches Name and has to stay in step with it.
        /// </summary>
        public UpdateBackground(WebpAsset asset = null, int layer = 0) : base("UpdateGUIBackground")
        {
            BackgroundAsset = asset;
            CanvasLayer = layer;
        }
    }

    public class PlayerCityChange : EventBase
    {
        public const string Name = "PlayerCityChange";

        public string CityName;
        public string OldCityName;

        /// <summary>
        /// Takes the new city name first and the previous one second.
        /// </summary>
        public PlayerCityChange(string cityName, string oldCityName)
            : base("PlayerCityChange")
        {
            CityName = cityName;
            OldCityName = oldCityName;
        }
    }

    public class LanguageChange : EventBase
    {
        public const string Name = "LanguageChange";

        public string newLanguage;

        /// <summary>
        /// The language string is stored as given, with no check of its value.
        /// </summary>
        public LanguageChange(string language)
            : base("LanguageChange")
        {
            newLanguage = language;
        }

    }

}
