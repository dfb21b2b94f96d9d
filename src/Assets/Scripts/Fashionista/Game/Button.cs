/*
 * Defines a button sub-type enum for each button area, plus Zones and one sub-zone enum for each
 * zone other than Any. Every sub-zone enum has Any as 0. Several enums add alias names that share
 * a value with an existing member, so both names compare equal, and ToString on such a value may
 * print either name.
 */
using Fashionista.GUI.Buttons;
using Fashionista.States;
using Fashionista.Assets;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Packages;
using Fashionista.PlayerResources;
using Fashionista.Metrics;
using Fashionista.Offer;

namespace Fashionista.Game
{
    /// <summary>
    /// None is 0, so an unset sub type reads as None; Cash, Gems and Lushies follow as 1 to 3.
    /// </summary>
    public enum ButtonSubTypeBuyResource
    {
        None,
        Cash,
        Gems,
        Lushies
    };

    public enum ButtonSubTypeFeed
    {
        None
    };

    public enum ButtonSubTypeFriends
    {
        None,
        Profile,
        Name,
        FriendAccept,
        FriendRequest,
        FriendRemove
    };

    /// <summary>
    /// There is no None member, so a default value of this enum is CollectionSelect.
    /// </summary>
    public enum ButtonSubTypeShowcase
    {
        CollectionSelect,
        ModelSelect,
        Next,
        Reward
    };

    public enum ButtonSubTypeStore
    {
        Buy,
        Item
    };

    public enum ButtonSubTypeSettings
    {
        None
    };

    public enum ButtonSubTypeStudio
    {
        CollectionAdd,
        CollectionSize,
        CollectionRemove,
        CollectionEdit,
        CollectionFinish,
        CollectionView,
        CollectionSizeBackground,
        /// <summary>
        /// OngoingCollection equals CollectionView (5) and UnfinishedCollection equals
        /// CollectionEdit (3), so a switch with cases for both names of a pair does not compile.
        /// </summary>
        OngoingCollection = CollectionView,
        UnfinishedCollection = CollectionEdit
    };

    public enum ButtonSubTypeToplist
    {
        None
    };

    public enum ButtonSubTypeProfile
    {
        None,
        FriendRequest
    };

    public enum ButtonSubTypeModelingReward
    {
        None
    }

    public enum ButtonSubTypeAirport
    {
        Hometown,
        Newyork,
        London
    };

    public enum ButtonSubTypeApartment
    {
        Makeup,
        Customization,
        Dressup,
        LookSlot
    };

    public enum ButtonSubTypeAgency
    {
        Enlist,
        BuySpaTreatment,
        LookSlot
    };

    public enum ButtonSubTypeCustomization
    {
        ColorPicker,
        Item,
        SwitchColor,
        ColorPickerIn,
        ColorPickerout
    };

    /// <summary>
    /// Sixteen members valued 0 to 15 in declaration order, from Skin at 0 to Facemask at 15.
    /// </summary>
    public enum ButtonSubTypeColorSelection
    {
        Skin,
        Eye,
        Eyebrow,
        Hair,
        Underwear,
        Lipstick,
        Lipliner,
        LiplinerGradient,
        Lipglitter,
        Eyeshadow,
        Eyeliner,
        Eyepencil,
        Mascara,
        Eyeglitter,
        Rouge,
        Facemask,
    }

    public enum ButtonSubTypeMakeup
    {
        Color,
        Item
    };

    public enum ButtonSubTypeDressup
    {
        Item,
        Finalize
    };

    public enum ButtonSubTypeLevelUp
    {
        Selection,
        Done
    };

    public enum WorldButtonSubType
    {
        Apartment,
        Newapartment,
        Agency,
        Airport,
        Studio,
        Store,
        Showcase,
        Story,
        ModelingReward,
        Toplist,
        Tailor,
        /// <summary>
        /// Home equals Apartment (0), HomeShopping equals Newapartment (1), ModelAgency equals
        /// Agency (2), NormalEvent equals Showcase (6), TopModelList equals Toplist (9) and
        /// UpgradeOutfit equals Tailor (10).
        /// </summary>
        Home = Apartment,
        HomeShopping = Newapartment,
        ModelAgency = Agency,
        UpgradeOutfit = Tailor,
        TopModelList = Toplist,
        NormalEvent = Showcase
    };

    public enum ButtonSubTypeScrollView
    {
        Back,
        Selection
    };

    public enum ButtonSubTypeStory
    {
        Alternative1,
        Alternative2,
        Alternative3
    };

    /// <summary>
    /// Values differ from the same names in ButtonType and WorldButtonSubType, where Apartment is 0
    /// rather than 1, so an integer cast maps to different members; for example, Zones.Store (2)
    /// cast to ButtonType is Airport.
    /// </summary>
    public enum Zones
    {
        Any = 0,
        Apartment = 1,
        Store = 2,
        Studio = 3,
        World = 4,
        Story = 5,
        Airport = 6,
        NewApartment = 7,
        ModelAgency = 8,
        Showcase = 9,
        Profile = 10
    }

    public enum SubZonesApartment
    {
        Any = 0,
        Makeup = 1,
        Customization = 2,
        Dressup = 3,
        LookSlot = 4,
        Main = 5,
        TappedItem = 6,
        TappedHair = 7,
        TappedHairStepTwo = 8
    }

    public enum SubZonesStore
    {
        Any = 0,
        Buy = 1,
        Sell = 2,
        Dresses = 3,
        Main = 4,
        OtherCategory = 5
    }

    /// <summary>
    /// Only Any is explicit, and the rest count on from it, from CollectionSize at 1 to
    /// CollectionFinalizeDone at 4.
    /// </summary>
    public enum SubZonesStudio
    {
        Any = 0,
        CollectionSize,
        CollectionCreation,
        CollectionFinalize,
        CollectionFinalizeDone
    }

    /// <summary>
    /// Members count on from Any, from HomeTown at 1 to BoosterSelection at 6.
    /// </summary>
    public enum SubZonesWorld
    {
        Any = 0,
        HomeTown,
        NewYork,
        StoryEventCompleted,
        StoryEventReallyCompleted,
        EventPopup,
        BoosterSelection
    }

    /// <summary>
    /// Holds only Any at 0, as do the story, new apartment, model agency and profile sub-zone
    /// enums.
    /// </summary>
    public enum SubZonesAirport
    {
        Any = 0
    }

    public enum SubZonesStory
    {
        Any = 0
    }

    public enum SubZonesNewApartment
    {
        Any = 0
    }

    public enum SubZonesModelAgency
    {
        Any = 0
    }

    /// <summary>
    /// The showcase sub-zones are numbered explicitly from Start at 1 to OutfitAssignment at 4.
    /// </summary>
    public enum SubZonesShowcase
    {
        Any = 0,
        Start = 1,
        ModelSelection = 2,
        CollectionSelection = 3,
        OutfitAssignment = 4
    }

    public enum SubZonesProfile
    {
        Any = 0
    }
}
