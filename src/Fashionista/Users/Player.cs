/*
 * Holds a player's game state on top of the shared user data record and keeps it consistent:
 * currency counters, stats, fame and level, look and collection slots, unlocked cities, launched
 * collections, wardrobe, energy pool, showcases and apartments. Setter methods write into the
 * PlayerUserData record. When a value actually changes, they stamp LastModified and raise
 * OnPlayerDataChanged, and the public Add and Remove wrappers drop non-positive amounts and add
 * sound or particle events. State enters through CreateDefault for a new player, Load or
 * Deserialize from saved JSON, or LoginSuccess and Restore from server data, and each path
 * rebuilds the stats view and binds slots to their settings and the wardrobe. Validate only
 * reports which parts need a server restore, while Restore replaces the data and then runs the
 * same checks in repair mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Foundation.Events;
using UnityEngine;
using Backend.Requests;
using Backend.Serialization;
using Backend.IO;
using Backend.Users;
using Backend.PlayerResources;
using Backend.Collections;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using PlayerSettings = Fashionista.Game.GameSettings.PlayerSettings;
using Fashionista.Game.Showcase;
using Fashionista.GUI;
using Fashionista.Helpers;
using Fashionista.Leveling;
using Fashionista.Location;
using Fashionista.PlayerResources;
using Fashionista.SocialPlatform;
using Fashionista.Syncing;

namespace Fashionista.Users
{
    /// <summary>
    /// A player contains persistent and temporal data and is meant to be Serializable
    /// </summary>
    public class Player : User, IJsonSerializable, ISavable
    {
        /// <summary>
        /// Handlers receive one argument object carrying the changed stat, its old and new values
        /// widened to long, and whether the fan rank changed; it is raised only from
        /// TriggerPlayerDataChangedCallback.
        /// </summary>
        public delegate void PlayerDataChanged(PlayerDataChangedEventArgs e);
        /// <summary>
        /// Handlers run synchronously inside the setters after the new value is stored, so reading
        /// the player from a handler already sees the updated value.
        /// </summary>
        public event PlayerDataChanged OnPlayerDataChanged;

        /// <summary>
        /// Item count every unlocked look outfit must hold to pass ValidateLookSlots; on repair, a
        /// first outfit with any other count is rebuilt from the default doll preset, and other
        /// slots copy the first slot.
        /// </summary>
        public const int EXPECTED_ITEMS_IN_LOOKOUTFIT = 7;

        #region Private members

        //new variables
        EnergyPool energyPool;
        /// <summary>
        /// Owns the player's items. Slots are connected to it in SetupSlots after loading, and its
        /// bonus size comes from the unlocked cities through CalculateWardrobeAndEnergySize.
        /// </summary>
        Wardrobe wardrobe;
        /// <summary>
        /// Launch records created by AddLaunchedCollection; entries leave only through
        /// RemoveLaunchedCollection once their collection has ended, or when Restore replaces the
        /// whole list.
        /// </summary>
        List<CollectionLaunch> launchedCollections;
        Enlistment enlistment;
        Apartments apartments;
        PlayerShowcases showcases;
        /// <summary>
        /// Cities the player may enter; a new player starts with city ID 2 only, and UnlockCity
        /// refuses an ID already in the list, so each ID appears at most once through that path.
        /// </summary>
        List<City> unlockedCities;
        Boosters boosters;
        /// <summary>
        /// Places visited, menu data and local location each live in their own save file, and Load
        /// swaps in new empty objects when any of them cannot be read, so these three are never
        /// required for a successful load.
        /// </summary>
        PlacesVisitedData placesVisitedData;
        /// <summary>
        /// Holds a level-up found during LoginSuccess until TriggerPendingFlow plays it; it is
        /// created in the constructor, so every load path has one.
        /// </summary>
        PlayerPendingFlowTriggers pendingFlowTriggers;
        MenuData menuData;
        LocalLocation localLocation;

        #endregion

        #region Static
        static Action<ShowcaseEvent> avt;
        #endregion

        #region constructor
        /// <summary>
        /// Starts from the default PlayerUserData record and wraps it in a PlayerStats view. The
        /// remaining parts stay null here, so a usable player comes from CreateDefault, Load,
        /// Deserialize or Restore.
        /// </summary>
        public Player() : base(PlayerUserData.CreateDefault())
        {
            stats = new PlayerStats(userData);
            pendingFlowTriggers = new PlayerPendingFlowTriggers();
        }
        #endregion

        #region Properties

        public Apartments Apartments { get { return apartments; } }
        public Wardrobe Wardrobe { get { return wardrobe; } }
        public EnergyPool EnergyPool { get { return energyPool; } }
        public Enlistment Enlistment { get { return enlistment; } }
        public Boosters Boosters { get { return boosters; } }
        /// <summary>
        /// Kept in the user data record rather than on the player, so it is saved, loaded and
        /// restored together with that record.
        /// </summary>
        public DateTime LastSync { get { return userData.lastSync; } set { userData.lastSync = value; } }

        public int Energy { get { return energyPool.Energy; } }
        /// <summary>
        /// Both operands are cast to float so the result is a fraction: 30 energy in a pool of 50
        /// gives 0.6 instead of the integer result 0.
        /// </summary>
        public float EnergyFraction { get { return (float)energyPool.Energy / (float)energyPool.MaxSize; } }
        public int MaxEnergy { get { return energyPool.MaxSize; } }
        /// <summary>
        /// These counters exist only on PlayerUserData, so each getter casts the base userData
        /// field with as before reading.
        /// </summary>
        public int NumberOfEnergyRefills { get { return (userData as PlayerUserData).energyRefills; } }
        public int Cash { get { return (userData as PlayerUserData).cash; } }
        public int Gems { get { return (userData as PlayerUserData).gems; } }
        public int RunwayTickets { get { return (userData as PlayerUserData).runwayTickets; } }
        public int Stars { get { return (userData as PlayerUserData).stars; } }
        /// <summary>
        /// hasStartedGame is a counter, not a flag: SetGameStarted adds one per start, so
        /// HasStartedGame is true once it is nonzero and StartedGameCount gives the number of
        /// starts.
        /// </summary>
        public bool HasStartedGame { get { return (userData as PlayerUserData).hasStartedGame != 0; } }
        public uint StartedGameCount { get { return (userData as PlayerUserData).hasStartedGame; } }
        /// <summary>
        /// Stored as an int and cast back to the enum here; UnlockCollectionSize writes the reverse
        /// cast.
        /// </summary>
        public ClothCollectionSize UnlockedCollectionSize { get { return (ClothCollectionSize)(userData as PlayerUserData).unlockedCollectionSize; } }
        public bool HasMadePurchases { get { return (userData as PlayerUserData).hasMadePurchases; } }
        public PlayerUserData UserData { get { return userData as PlayerUserData; } }
        public PlacesVisitedData PlacesVisitedData { get { return placesVisitedData; } }
        /// <summary>
        /// Exposes the menuData field under the AlertData name; Save writes it to the alert data
        /// file and Load reads it from there.
        /// </summary>
        public MenuData AlertData { get { return menuData; } }
        public LocalLocation LocalLocation { get { return localLocation; } }
        /// <summary>
        /// Hides the base property with new, so code holding a User reference gets the base type,
        /// while Player callers get the PlayerLookSlot cast, which is null for any other slot type.
        /// </summary>
        public new PlayerLookSlot ActiveLookSlot { get { return base.ActiveLookSlot as PlayerLookSlot; } }
        #endregion

        /// <summary>
        /// Builds a fresh player from each part's default factory, unlocks city 2 and the free
        /// slots, and reports the starting apartment and background to the sync request builder so
        /// the server records the same starting state.
        /// </summary>
        public static Player CreateDefault()
        {
            Player newPlayerObject = new Player();

            // Every part starts from its own default data, so a following Save writes a complete
            // set of files for a new player.
            newPlayerObject.wardrobe = new Wardrobe(WardrobeData.CreateDefault());
            newPlayerObject.enlistment = new Enlistment(EnlistmentData.CreateDefault());
            newPlayerObject.energyPool = new EnergyPool(EnergyPoolData.CreateDefault());
            newPlayerObject.launchedCollections = new List<CollectionLaunch>();
            newPlayerObject.showcases = PlayerShowcases.CreateDefault();
            // City ID 2 is the only starting city; Restore also makes sure this same ID is present
            // after replacing the city list.
            newPlayerObject.unlockedCities = new List<City>() { new City(2) };
            newPlayerObject.boosters = new Boosters();
            // Must come after the constructor has set userData, because activating slot 0 writes
            // the active index into that record and sends a sync request.
            newPlayerObject.CreateLookSlots(true);
            newPlayerObject.CreateCollectionSlots();
            newPlayerObject.placesVisitedData = new PlacesVisitedData();
            newPlayerObject.menuData = new MenuData();
            newPlayerObject.localLocation = new LocalLocation();
            newPlayerObject.apartments = Apartments.CreateDefault();
            
            // Reports apartment tier 0 in city 2 and background 1 to the sync request builder,
            // matching the defaults above; ValidateApartmentBackgrounds later treats background 1
            // as one every player must own.
            SyncManager.RequestBuilder.PurchaseApartment(0, 2);
            SyncManager.RequestBuilder.PurchaseApartmentBackground(1);

            return newPlayerObject;
        }

        #region Slots creation
        /// <summary>
        /// Replaces lookSlots with one slot per look slot setting, in settings order, so index i
        /// always matches settings index i, which SetupSlots and the validators rely on. With
        /// unlockAndSetActive false, as Restore uses it, every slot stays locked and the active
        /// index is not touched.
        /// </summary>
        protected void CreateLookSlots(bool unlockAndSetActive = true)
        {
            var lookSlotSettings = PlayerSettings.LookSlotSettings;
            var numLookSlots = lookSlotSettings.Length;
            lookSlots = new PlayerLookSlot[numLookSlots];

            for (int lookSlotIndex = 0; lookSlotIndex < numLookSlots; ++lookSlotIndex)
            {
                PlayerSettings.LookSlotSetting setting = lookSlotSettings[lookSlotIndex];
                PlayerLookSlot lookSlot = new PlayerLookSlot(setting.ID, setting);

                // Only slots that are not for sale and need level 1 or lower start unlocked. For
                // example, CanBuy false with LevelRequirement 1 unlocks now, while
                // LevelRequirement 5 waits for CheckUnlockLookSlots.
                if (unlockAndSetActive && !setting.CanBuy && setting.LevelRequirement <= 1)
                {
                    lookSlot.Unlock();
                }

                lookSlots[lookSlotIndex] = lookSlot;
            }

            if (unlockAndSetActive && lookSlots != null && lookSlots.Length > 0)
            {
                // Activating slot 0 also sends ActiveLookSlotChanged with that slot's SlotID.
                SetActiveLookSlot(0);
            }
        }

        /// <summary>
        /// Builds one collection slot per collection slot setting, in settings order. Only settings
        /// with Cost 0 unlock here; all others stay locked.
        /// </summary>
        protected void CreateCollectionSlots()
        {
            var collectionSlotSettings = PlayerSettings.CollectionSlotSettings;
            var numCollectionSlots = collectionSlotSettings.Length;
            collectionSlots = new PlayerCollectionSlot[numCollectionSlots];

            for (int i = 0; i < numCollectionSlots; ++i)
            {
                PlayerSettings.CollectionSlotSetting setting = collectionSlotSettings[i];
                PlayerCollectionSlot collectionSlot = new PlayerCollectionSlot(setting.ID, setting);

                if (setting.Cost == 0)
                {
                    collectionSlot.Unlock();
                }

                collectionSlots[i] = collectionSlot;
            }
        }
        #endregion

        #region Public Methods
        //Setters


        public void SetGameStarted(bool reset = false)
        {
            // Each call without reset adds one to the start counter, and reset returns it to 0 so
            // HasStartedGame reads false again; Restore calls this once per restore for any player
            // with a name.
            PlayerUserData userData = this.userData as PlayerUserData;

            if (reset)
            {
                userData.hasStartedGame = 0;
            }
            else
            {
                userData.hasStartedGame += 1;
            }
        }

        /// <summary>
        /// The allowance is fame level plus 3 across the four stats, and the method returns what is
        /// left. For example, level 4 allows 7, stats 2, 1, 1, 1 sum to 5, and 2 points remain. The
        /// result is negative if the stats exceed the allowance.
        /// </summary>
        public int CalculateAvailableStatPoints()
        {
            int fameLevel = stats.FameLevel;
            int statSum = stats.Stat01 + stats.Stat02 + stats.Stat03 + stats.Stat04;
            int maxStatSum = fameLevel + 3;

            return maxStatSum - statSum;
        }        
        #endregion

        public PlayerShowcases Showcases { get { return showcases; } }

        /// <summary>
        /// IDs unknown to CityManager are rejected with an error. A known city is stored only if it
        /// is unlocked, except city ID 1, which is accepted even when it is not in the unlocked
        /// list. No change event is raised for a city change.
        /// </summary>
        public void SetCurrentCity(int newCityID)
        {
            if (!CityManager.Instance.ValidCity(newCityID))
            {
                Debug.LogErrorFormat("[Player] Trying set non-existing city '{0}'", newCityID);
                return;
            }

            if (!IsCityUnlocked(newCityID) && newCityID != 1)
            {
                Debug.LogErrorFormat("[Player] Trying set locked city '{0}'", newCityID);
            }
            else
            {
                userData.currentCityId = newCityID;
            }
        }

        /// <summary>
        /// Wraps the live list, so the caller sees later unlocks but cannot add or remove cities
        /// through it.
        /// </summary>
        public ReadOnlyCollection<City> GetUnlockedCities()
         {
            return new ReadOnlyCollection<City>(unlockedCities);
         }

        /// <summary>
        /// Returns null when the city is not unlocked; UnlockStore, SetApartmentTier and
        /// IsStoreUnlocked test for that.
        /// </summary>
        public City GetUnlockedCity(int cityID)
        {
            return unlockedCities.Find(x => x.CityId == cityID);
        }

        /// <summary>
        /// Returns false without side effects for an unknown or already unlocked ID. On success it
        /// reports apartment tier 0 for that city to the sync request builder and appends a City
        /// built from fresh CityData, so the new city starts with that data's defaults.
        /// </summary>
        public bool UnlockCity(int cityID)
        {
            if (!CityManager.Instance.ValidCity(cityID))
            {
                Debug.LogErrorFormat("[Player] Trying to unlock non-existing city '{0}'", cityID);
                return false;
            }

            if (unlockedCities.Exists(a => a.CityId == cityID))
            {
                Debug.LogWarningFormat("[Player] City '{0}' already unlocked", cityID);
                return false;
            }

            SyncManager.RequestBuilder.PurchaseApartment(0, cityID);

            CityData cityData = new CityData(cityID);
            unlockedCities.Add(new City(cityData));
            return true;
        }

        public bool IsCityUnlocked(int cityID)
        {
            return unlockedCities.Exists(a => a.CityId == cityID);
        }

        /// <summary>
        /// Recomputes the bonus capacity from scratch: each unlocked city adds into the two running
        /// totals through its ref parameters, and the totals then replace, not add to, the previous
        /// bonus on the wardrobe and energy pool. Call it again after the city list changes.
        /// </summary>
        public void CalculateWardrobeAndEnergySize()
        {
            int additionalWardrobeSize = 0;
            int additionalEnergySize = 0;

            for (int i = 0; i < unlockedCities.Count; i++)
            {
                unlockedCities[i].WardrobeAndEnergySize(ref additionalWardrobeSize, ref additionalEnergySize);
            }

            wardrobe.SetAdditionalSize(additionalWardrobeSize);
            energyPool.SetAdditionalSize(additionalEnergySize);
        }

        /// <summary>
        /// Throws if the index is outside lookSlots. The stored value is the array index, while the
        /// sync request carries the slot's own SlotID, which need not equal the index.
        /// </summary>
        public void SetActiveLookSlot(int lookSlotIndex)
        {
            userData.activeLookSlotIndex = lookSlotIndex;
            SyncManager.RequestBuilder.ActiveLookSlotChanged(lookSlots[lookSlotIndex].SlotID);
        }

        /// <summary>
        /// A property despite the Get prefix; it reads the clothing outfit of the active look slot
        /// through the PlayerLookSlot cast.
        /// </summary>
        public UserOutfit GetPersonalOutfit
        {
            get { return ActiveLookSlot.ClothOutfit; }
        }

        #region HasResource methods

        /// <summary>
        /// These checks are inclusive: holding exactly the requested amount counts as enough.
        /// </summary>
        public bool HasEnergy(int amount)
        {
            return energyPool.Energy >= amount;
        }

        public bool HasGems(int amount)
        {
            return Gems >= amount;
        }

        public bool HasCash(int amount)
        {
            return Cash >= amount;
        }

        #endregion

        #region Value changes

        /// <summary>
        /// Besides storing the ID, it tells RequestHeader which user is active, which is why Load
        /// and Restore call it again after userData is replaced.
        /// </summary>
        public void SetID(int playerID)
        {
            userData.id = playerID;
            RequestHeader.SetActiveUser(playerID);
        }

        public void SetName(string newName)
        {
            userData.name = newName;
        }

        #region stats

        /// <summary>
        /// The four stat setters share one pattern: store the value, then raise a change event only
        /// if it differs, so setting the same value again is silent and leaves LastModified
        /// unchanged.
        /// </summary>
        public void SetStat01(int stat01)
        {
            int oldValue = userData.stat01;
            userData.stat01 = stat01;

            if (oldValue != userData.stat01)
            {
                TriggerPlayerDataChangedCallback(PlayerDataStat.Stat01, oldValue, userData.stat01);
            }
        }

        public void SetStat02(int stat02)
        {
            int oldValue = userData.stat02;
            userData.stat02 = stat02;

            if (oldValue != userData.stat02)
            {
                TriggerPlayerDataChangedCallback(PlayerDataStat.Stat02, oldValue, userData.stat02);
            }
        }

        public void SetStat03(int stat03)
        {
            int oldValue = userData.stat03;
            userData.stat03 = stat03;

            if (oldValue != userData.stat03)
            {
                TriggerPlayerDataChangedCallback(PlayerDataStat.Stat03, oldValue, userData.stat03);
            }
        }

        public void SetStat04(int stat04)
        {
            int oldValue = userData.stat04;
            userData.stat04 = stat04;

            if (oldValue != userData.stat04)
            {
                TriggerPlayerDataChangedCallback(PlayerDataStat.Stat04, oldValue, userData.stat04);
            }
        }

        #endregion stats

        /// <summary>
        /// Compares the pool's energy before and after rather than trusting the argument, since the
        /// pool decides what it keeps. If nothing changed, for example when adding to a pool that
        /// holds no more, no event or particle fires. The gain particle is only for positive
        /// amounts.
        /// </summary>
        public void AddEnergy(int energyToAdd)
        {
            int oldValue = energyPool.Energy;
            energyPool.AddEnergy(energyToAdd);

            if (oldValue != energyPool.Energy)
            {
                TriggerPlayerDataChangedCallback(PlayerDataStat.Energy, oldValue, energyPool.Energy);
                if (energyToAdd > 0)
                {
                    EventManager.Instance.Trigger(new TriggerParticle(TriggerParticle.Effects.EnergyGain));
                }
            }
        }

        /// <summary>
        /// Same before-and-after comparison as AddEnergy: if the pool's value does not move, no
        /// change event is raised.
        /// </summary>
        public void RemoveEnergy(int energyToDecrease)
        {
            int oldValue = energyPool.Energy;
            energyPool.RemoveEnergy(energyToDecrease);

            if (oldValue != energyPool.Energy)
            {
                TriggerPlayerDataChangedCallback(PlayerDataStat.Energy, oldValue, energyPool.Energy);
                if (energyToDecrease < 0)
                {
                    EventManager.Instance.Trigger(new TriggerParticle(TriggerParticle.Effects.EnergyLoss));
                }
            }
        }

        /// <summary>
        /// Writes only when the value differs and then raises the Cash event. The public AddCash
        /// and RemoveCash pass a computed total, and nothing here bounds it. For example,
        /// RemoveCash(50) with 30 held stores -20.
        /// </summary>
        private void SetCash(int cash)
        {
            PlayerUserData playerUserData = userData as PlayerUserData;
            int oldCash = playerUserData.cash;
            if (oldCash != cash)
            {
                playerUserData.cash = cash;
                TriggerPlayerDataChangedCallback(PlayerDataStat.Cash, oldCash, cash);
            }
        }

        /// <summary>
        /// The achievement check runs on every call, even when the value did not change, whenever
        /// the stored gem count is 13000 or more.
        /// </summary>
        private void SetGems(int gems)
        {
            PlayerUserData playerUserData = userData as PlayerUserData;
            int oldGems = playerUserData.gems;
            if (oldGems != gems)
            {
                playerUserData.gems = gems;
                TriggerPlayerDataChangedCallback(PlayerDataStat.Gems, oldGems, gems);
            }

            if (playerUserData.gems >= 13000)
            {
                SocialAccounts.GrantAchievement(AuthType.GooglePlay, "ACHIEVEMENT_ID_PLACEHOLDER");
            }
        }

        /// <summary>
        /// Fans feed the player's rank, so after storing the new count it asks PlayerStats to
        /// recompute the rank and passes whether the rank changed into the event args.
        /// </summary>
        private void SetBaseFans(long baseFans)
        {
            long oldValue = userData.baseFans;
            if (oldValue != baseFans)
            {
                userData.baseFans = baseFans;
                bool rankChanged = (stats as PlayerStats).UpdateRank();
                TriggerPlayerDataChangedCallback(PlayerDataStat.BaseFans, oldValue, baseFans, rankChanged);
            }
        }

        /// <summary>
        /// Same flow as SetBaseFans for the additional fan count: store, recompute rank, then raise
        /// the event with the rank flag.
        /// </summary>
        private void SetAdditionalFans(long additionalFans)
        {
            long oldValue = userData.additionalFans;
            if (oldValue != additionalFans)
            {
                userData.additionalFans = additionalFans;
                bool rankChanged = (stats as PlayerStats).UpdateRank();
                TriggerPlayerDataChangedCallback(PlayerDataStat.AdditionalFans, oldValue, additionalFans, rankChanged);
            }
        }

        private void SetRunwayTickets(int runwayTickets)
        {
            PlayerUserData playerUserData = userData as PlayerUserData;
            int oldRunwayTickets = playerUserData.runwayTickets;
            if (oldRunwayTickets != runwayTickets)
            {
                playerUserData.runwayTickets = runwayTickets;
                TriggerPlayerDataChangedCallback(PlayerDataStat.RunwayTickets, oldRunwayTickets, runwayTickets);
            }
        }

        private void SetStars(int stars)
        {
            PlayerUserData playerUserData = userData as PlayerUserData;
            int oldStars = playerUserData.stars;
            if (oldStars != stars)
            {
                playerUserData.stars = stars;
                TriggerPlayerDataChangedCallback(PlayerDataStat.Stars, oldStars, stars);
            }
        }

        /// <summary>
        /// Writes the refill count without raising a change event or updating LastModified, unlike
        /// the currency setters above.
        /// </summary>
        private void SetEnergyRefills(int refills)
        {
            var playerUserData = userData as PlayerUserData;
            playerUserData.energyRefills = refills;
        }

        /// <summary>
        /// Stores the new fame, derives the level from the stored fame rather than from the
        /// argument, and runs the full level-up flow only when that level is higher than the
        /// current one.
        /// </summary>
        private bool SetFame(long newFame)
        {
            SetFameSimple(newFame);

            int oldLevel;
            // Reads userData.fame after SetFameSimple. That call does not write once the player is
            // at the maximum level, so in that case the level is derived from the unchanged fame.
            int newLevel = PlayerFameHelper.LevelFromFame(userData.fame);
            if (SetLevel(newLevel, out oldLevel))
            {
                OnLevelUp(oldLevel, newLevel);
            }
            return false;
        }

        /// <summary>
        /// Once the fame level reaches the configured maximum, fame is frozen, and any later call
        /// returns before writing or raising an event.
        /// </summary>
        private void SetFameSimple(long newFame)
        {
            if (Stats.FameLevel >= DynamicGameSettings.PlayerSettings.MaxLevel)
            {
                return;
            }

            long oldFame = Stats.Fame;
            if (oldFame != newFame)
            {
                userData.fame = newFame;
                TriggerPlayerDataChangedCallback(PlayerDataStat.Fame, oldFame, userData.fame);
            }
        }

        /// <summary>
        /// Returns true only for an increase that stays within the maximum level. An unchanged or
        /// lower level writes nothing and returns false, and oldLevel always receives the current
        /// level. On an increase it stores the new level, adds the base fans granted for the levels
        /// passed, then raises the FameLevel event.
        /// </summary>
        private bool SetLevel(int newLevel, out int oldLevel)
        {
            if (newLevel > DynamicGameSettings.PlayerSettings.MaxLevel)
            {
                // Player can only level up to max level defined in DynamicGameSettings
                oldLevel = Stats.FameLevel;
                return false;
            }

            oldLevel = Stats.FameLevel;
            if (oldLevel != newLevel)
            {
                bool leveledUp = newLevel > oldLevel;
                if (leveledUp)
                {
                    userData.fameLevel = newLevel;

                    // Add base fans defined for current level
                    int oldTotalBaseFans = PlayerFameHelper.BaseFansForLevels(oldLevel, newLevel);
                    // PlayerFameHelper supplies the base fans for the span from the old to the new
                    // level; AddBaseFans ignores a zero or negative amount, so a span worth
                    // nothing changes no fans.
                    AddBaseFans(oldTotalBaseFans);

                    TriggerPlayerDataChangedCallback(PlayerDataStat.FameLevel, oldLevel, newLevel);
                }
                return leveledUp;
            }
            return false;
        }

       

        /// <summary>
        /// Both arrays are read by position, with 0 as daily, 1 weekly, 2 monthly and 3 all-time,
        /// so each must have at least four entries. No change events are raised.
        /// </summary>
        private void SetCovergirlWins(int[] fashionWins, int[] beautyWins)
        {
            userData.covergirlFashionDailyWins = fashionWins[0];
            userData.covergirlFashionWeeklyWins = fashionWins[1];
            userData.covergirlFashionMonthlyWins = fashionWins[2];
            userData.covergirlFashionAlltimeWins = fashionWins[3];
            userData.covergirlBeautyDailyWins = beautyWins[0];
            userData.covergirlBeautyWeeklyWins = beautyWins[1];
            userData.covergirlBeautyMonthlyWins = beautyWins[2];
            userData.covergirlBeautyAlltimeWins = beautyWins[3];
        }

        private void SetLikes(int likes)
        {
            int oldValue = userData.likes;
            if (oldValue != likes)
            {
                userData.likes = likes;
                TriggerPlayerDataChangedCallback(PlayerDataStat.Likes, oldValue, likes);
            }
        }

        /// <summary>
        /// Stores the VIP value silently; no change event is raised and LastModified is not
        /// updated.
        /// </summary>
        private void SetVIP(int vip)
        {
            int oldValue = userData.vip;

            if (oldValue != vip)
            {
                userData.vip = vip;
            }
        }
        #endregion

        #region Values Additions
        /// <summary>
        /// The Add and Remove wrappers from here on ignore zero or negative amounts, so they never
        /// move a value the opposite way; for example, AddLikes(-5) does nothing.
        /// </summary>
        public void AddLikes(int likesToAdd)
        {
            if (likesToAdd <= 0)
            {
                return;
            }            

            // Builds the new total from Stats.Likes, which reads the same record that SetLikes
            // writes.
            SetLikes(Stats.Likes + likesToAdd);
        }

        /// <summary>
        /// Unlike the other Add methods it has no positive check. The sum goes to SetFame, which
        /// can lead to level rewards, a level-up event and a save.
        /// </summary>
        public void AddFame(long fameToAdd)
        {
            SetFame(Stats.Fame + fameToAdd);
        }

        /// <summary>
        /// Grants the rewards for the new level, announces the level-up on the event manager, and
        /// then saves the player at once through ManualSave, so the new level and rewards reach
        /// disk right away.
        /// </summary>
        private void OnLevelUp(int oldLevel, int newLevel)
        {
            LevelRewardManager.OnPlayerLevelUp(this, newLevel, false);

            EventManager.Instance.Trigger(new PlayerLevelUp(oldLevel, newLevel));
            SaveManager.Instance.ManualSave(this);
        }

        public void AddCash(int cashToAdd)
        {
            if (cashToAdd <= 0)
            {
                return;
            }
            SetCash(Cash + cashToAdd);
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.GetCash));
        }

        public void RemoveCash(int cashToRemove)
        {
            if (cashToRemove <= 0)
            {
                return;
            }
            SetCash(Cash - cashToRemove);
            EventManager.Instance.Trigger(new TriggerParticle(TriggerParticle.Effects.CashLoss));
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.SpendCash));
        }

        /// <summary>
        /// SetLevel uses this for level rewards; unlike AddAdditionalFans it plays no particle or
        /// sound.
        /// </summary>
        public void AddBaseFans(long fansToAdd)
        {
            if (fansToAdd <= 0)
            {
                return;
            }

            SetBaseFans(userData.baseFans + fansToAdd);
        }

        public void AddAdditionalFans(long fansToAdd)
        {
            if (fansToAdd <= 0)
            {
                return;
            }

            // Additional fans also recompute the rank through SetAdditionalFans before the fan
            // gain particle and sound are triggered.
            SetAdditionalFans(userData.additionalFans + fansToAdd);
            EventManager.Instance.Trigger(new TriggerParticle(TriggerParticle.Effects.FansGain));
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.GetFans));
        }

        public void AddGems(int gemsToAdd)
        {
            if (gemsToAdd <= 0)
            {
                return;
            }

            SetGems(Gems + gemsToAdd);
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.GetGems));
        }

        public void RemoveGems(int gemsToRemove)
        {
            if (gemsToRemove <= 0)
            {
                return;
            }

            SetGems(Gems - gemsToRemove);
            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.SpendGems));
            EventManager.Instance.Trigger(new TriggerParticle(TriggerParticle.Effects.GemsLoss));
        }

        /// <summary>
        /// Same deduction and change event as RemoveGems, but without the spend sound and the loss
        /// particle.
        /// </summary>
        public void RemoveGemsSilent(int gemsToRemove)
        {
            if (gemsToRemove <= 0)
            {
                return;
            }

            SetGems(Gems - gemsToRemove);
        }

        /// <summary>
        /// Tickets and stars follow the same pattern as cash, with a positive check and an event on
        /// change, but with no sound or particle effects.
        /// </summary>
        public void AddRunwayTickets(int ticketsToAdd)
        {
			if (ticketsToAdd <= 0)
			{
				return;
			}

            SetRunwayTickets(RunwayTickets + ticketsToAdd);
        }

        public void RemoveRunwayTickets(int ticketsToRemove)
        {
			if (ticketsToRemove <= 0)
            {
                return;
            }

            SetRunwayTickets(RunwayTickets - ticketsToRemove);
        }

        public void AddStars(int starsToAdd)
        {
			if (starsToAdd <= 0)
			{
				return;
			}

            SetStars(Stars + starsToAdd);
        }

        public void RemoveStars(int starsToRemove)
        {
			if (starsToRemove <= 0)
			{
				return;
			}

            SetStars(Stars - starsToRemove);
        }

        /// <summary>
        /// Writes the field directly, so no OnPlayerDataChanged event fires and LastModified is not
        /// updated; only the sound event is raised.
        /// </summary>
        public void AddEnergyRefills(int refillsToAdd)
        {
            if (refillsToAdd <= 0)
            {
                return;
            }

            var playerUserData = userData as PlayerUserData;
            playerUserData.energyRefills += refillsToAdd;

            EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.GetLushie));
        }

        /// <summary>
        /// Subtracts the given amount directly, with no check and no change event.
        /// </summary>
        public void RemoveEnergyRefills(int refillsToRemove)
        {
            var playerUserData = userData as PlayerUserData;
            playerUserData.energyRefills -= refillsToRemove;
        }

        /// <summary>
        /// Reads the current value through stats.VIP, which wraps the same record, and stores the
        /// sum through SetVIP.
        /// </summary>
        public void AddVIP(int vipToAdd)
        {
            if (vipToAdd <= 0)
            {
                return;
            }

            SetVIP(stats.VIP + vipToAdd);
        }

        /// <summary>
        /// Consumes one refill and adds energy equal to the pool's maximum size. For example, with
        /// 10 of 50 energy it adds 50, and the pool decides how much it keeps. Returns false and
        /// changes nothing when no refill is left.
        /// </summary>
        public bool UseEnergyRefill()
        {
            var playerUserData = userData as PlayerUserData;
            if (playerUserData.energyRefills > 0)
            {
                playerUserData.energyRefills--;
                this.AddEnergy(energyPool.MaxSize);

                EventManager.Instance.Trigger(new TriggerSound(TriggerSound.SoundEvent.SpendLushie));
                EventManager.Instance.Trigger(new ResourceUsed(Metrics.PlayerResource.EnergyRefill));
                return true;
            }

            return false;
        }
        #endregion

        #region Launched Collections
        /// <summary>
        /// Returns a copy, so callers can iterate over it while collections are added or removed.
        /// </summary>
        public CollectionLaunch[] GetLaunchedCollections()
        {
            return launchedCollections.ToArray();
        }
        /// <summary>
        /// Turns a launchable collection slot into a launch record dated with the given time, then
        /// empties the slot and sets its server ID to 0 so the slot can be filled again. Returns
        /// null without changes if the slot is not launchable. The event's old and new values are
        /// both 0 because only the stat type is reported.
        /// </summary>
        public CollectionLaunch AddLaunchedCollection(PlayerCollectionSlot collection, DateTime dateTime)
        {
            if (!collection.IsLaunchable())
            {
                Debug.LogError("[Player:AddLaunchedCollection] Tried to launch a unlaunchable collection!");
                return null;
            }
            var collectionLaunchData = new CollectionLaunchData(dateTime);
            var newLaunchedCollection = new CollectionLaunch(collectionLaunchData, collection);
            launchedCollections.Add(newLaunchedCollection);
            // clear collection-slot and rebuild
            collection.ClearSlot(false);
            collection.SetCollectionServerID(0);
            TriggerPlayerDataChangedCallback(PlayerDataStat.CollectionLaunch, 0, 0);
            return newLaunchedCollection;
        }

        /// <summary>
        /// Refuses null or a record whose collection has not ended. It matches by reference, so an
        /// equal but distinct record is not removed, and a record not in the list is ignored
        /// without a message.
        /// </summary>
        public void RemoveLaunchedCollection(CollectionLaunch launchedCollection)
        {
            if (launchedCollection == null || !launchedCollection.HasCollectionEnded())
            {
                Debug.LogError("[Player:RemoveLaunchedCollection] Tried to remove launched collection that had not yet ended!");
                return;
            }
            var index = launchedCollections.FindIndex(a => object.ReferenceEquals(a, launchedCollection));
            if(index != -1)
            {
                launchedCollections.RemoveAt(index);
            }
        }

        #endregion

        #region Location methods

        /// <summary>
        /// Updates the tier on the current city's City object, if that city is unlocked, and on the
        /// user data. A purchase request is sent only when the tier rises. For example, going from
        /// 2 to 1 stores 1 and reports nothing, while going from 1 to 3 reports tier 3 for the
        /// current city.
        /// </summary>
        public void SetApartmentTier(int apartmentTier)
        {
            var city = GetUnlockedCity(CurrentCityID);
            if (city != null)
            {
                city.SetApartmentTier(apartmentTier);
            }
            int playerApartmentTier = userData.currentApartmentTier;
            userData.currentApartmentTier = apartmentTier;

            //This is to only trigger the reqeust when the tier has increased.
            if (apartmentTier > playerApartmentTier)
            {
                SyncManager.RequestBuilder.PurchaseApartment(apartmentTier, CurrentCityID);
            }
        }

        /// <summary>
        /// Records the outgoing background in Apartments before switching. A background not yet
        /// owned is added and reported as a purchase, an owned one is reported only as a change,
        /// and choosing the current one reports nothing.
        /// </summary>
        public void SetApartmentBackground(int id)
        {
            int previousId = userData.currentApartmentBackground;
            userData.currentApartmentBackground = id;
            apartments.SetPreviousApartment(previousId);

            if (id != previousId)
            {
                // either not bought, or bought before
                if (!apartments.HasApartment(id))
                {
                    apartments.AddApartment(id);
                    SyncManager.RequestBuilder.PurchaseApartmentBackground(id);
                }
                else
                {
                    SyncManager.RequestBuilder.ApartmentBackgroundChange(id);
                }
            }
        }
        #endregion

        #region Unlockable methods

        /// <summary>
        /// Checks the store name against CityManager for that city, then requires the city to be
        /// unlocked; either failure logs an error and returns without unlocking.
        /// </summary>
        public void UnlockStore(int cityID, string storeName)
        {
            if (!CityManager.Instance.ValidStore(cityID, storeName))
            {
                Debug.LogErrorFormat("[Player] Trying unlock non-existing store '{0}' in city '{1}'", storeName, CityManager.Instance.CityName(cityID));
                return;
            }

            City city = GetUnlockedCity(cityID);

            if (city == null)
            {
                Debug.LogErrorFormat("[Player] City {0} is not unlocked", cityID);
                return;
            }

            city.UnlockStore(storeName);
        }

        /// <summary>
        /// Looks only at the current city, and returns false if that city is not unlocked.
        /// </summary>
        public bool IsStoreUnlocked(string storeName)
        {
            City city = GetUnlockedCity(CurrentCityID);
            return (city != null) && city.IsStoreUnlocked(storeName);
        }
        #endregion

        #region Item & collection methods

        /// <summary>
        /// Unlocks every locked look slot that is not for sale and whose level requirement the
        /// current fame level meets, seeding each one from the active slot's preset and outfit. If
        /// any slot was unlocked, pending changes are pushed to the server at once.
        /// </summary>
        public void CheckUnlockLookSlots()
        {
            bool lookSlotsUnlocked = false;
            for (int i = 0; i < lookSlots.Length; ++i)
            {
                var lookSlot = lookSlots[i] as PlayerLookSlot;
                if (lookSlot.IsLocked && lookSlot.LevelRequirement <= stats.FameLevel && !lookSlot.CanBuy)
                {
                    lookSlot.Unlock();
                    lookSlot.SetInheritedData(ActiveLookSlot.PresetData, ActiveLookSlot.LookOutfit);
                    lookSlotsUnlocked = true;
                }
            }

            if (lookSlotsUnlocked)
            {
                int requestsPushed;
                // The count of pushed requests is not used here.
                SyncManager.SyncChanges(out requestsPushed);
            }
        }

        public void UnlockCollectionSize(ClothCollectionSize size)
        {
            (userData as PlayerUserData).unlockedCollectionSize = (int)size;
        }

        /// <summary>
        /// LastModified is stamped in UTC by TriggerPlayerDataChangedCallback, so pass a UTC time.
        /// Writes that bypass that callback, such as the name, VIP or energy refills, do not move
        /// it.
        /// </summary>
        public bool HasBeenModifiedSince(DateTime dateTime)
        {
            var playerUserData = userData as PlayerUserData;
            return playerUserData.LastModified > dateTime;
        }

        /// <summary>
        /// Checks collection slots first and look slots second, by the item's wardrobe ID, and
        /// returns at the first hit; an item found in no slot returns false.
        /// </summary>
        public bool IsItemUsedInOutfit(UserItem item)
        {
            ReadOnlyCollection<UserCollectionSlot> colSlots = GetCollectionSlots();

            for (int i = 0; i < colSlots.Count; ++i)
            {
                var playerSlot = colSlots[i] as PlayerCollectionSlot;
                if (playerSlot.HasWardrobeItem(item.WardrobeID))
                {
                    return true;
                }
            }

            ReadOnlyCollection<UserLookSlot> loSlots = GetLookSlots();

            for (int i = 0; i < loSlots.Count; ++i)
            {
                var playerSlot = loSlots[i] as PlayerLookSlot;
                if (playerSlot.HasWardrobeItem(item.WardrobeID))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Stamps LastModified with the current UTC time even when no handler is subscribed, then
        /// raises the event with the old and new values and the rank flag.
        /// </summary>
        private void TriggerPlayerDataChangedCallback(PlayerDataStat stat, long oldValue, long newValue, bool rankChanged = false)
        {
            var playerUserData = userData as PlayerUserData;
            playerUserData.LastModified = DateTime.UtcNow;

            if (OnPlayerDataChanged != null)
            {
                OnPlayerDataChanged(
                    new PlayerDataChangedEventArgs(stat, oldValue, newValue, rankChanged)
                );
            }
        }

        #region serialization

        /// <summary>
        /// Writes the base user fields, then cities, launched collections, boosters, wardrobe,
        /// energy pool and enlistment. Showcases, apartments, places visited, menu data and local
        /// location are not part of this JSON; Save writes them to their own files.
        /// </summary>
        public override void Serialize(IJsonSerializer serializer)
        {
            base.Serialize(serializer);

            serializer.WriteObject(JsonFields.PLAYER_UNLOCKED_CITIES, unlockedCities);
            serializer.WriteObject(JsonFields.PLAYER_LAUNCHED_COLLECTIONS, launchedCollections);
            boosters.Serialize(serializer);

            serializer.WriteObject(JsonFields.WARDROBE, wardrobe);
            serializer.WriteObject(JsonFields.ENERGY_POOL, energyPool);
            serializer.WriteObject(JsonFields.ENLISTMENTS, enlistment);
        }

        /// <summary>
        /// Starts from a new PlayerUserData, so no value from the previous record carries over.
        /// Slot arrays are replaced only when present in the JSON, and only replaced slots are then
        /// bound to settings and the wardrobe.
        /// </summary>
        public override void Deserialize(SerializedObject jsonObject)
        {
            bool hasSetLookSlots = false, hasSetCollectionSlots = false;

            userData = new PlayerUserData();
            PlayerLookSlot[] deserializedLookSlots = null;
            PlayerCollectionSlot[] deserializedCollectionSlots = null;

            jsonObject.TrySetObject(JsonFields.USER_DATA, ref userData);
            if (jsonObject.TrySetArray(JsonFields.USER_LOOK_SLOTS, ref deserializedLookSlots))
            {
                lookSlots = deserializedLookSlots;
                hasSetLookSlots = true;
            }
            if (jsonObject.TrySetArray(JsonFields.USER_COLLECTION_SLOTS, ref deserializedCollectionSlots))
            {
                collectionSlots = deserializedCollectionSlots;
                hasSetCollectionSlots = true;
            }

            // Must follow the userData read, since PlayerStats wraps that record and a view built
            // earlier would still point at the old one.
            stats = new PlayerStats(userData);

            jsonObject.TrySetArray(JsonFields.PLAYER_UNLOCKED_CITIES, ref unlockedCities);
            jsonObject.TrySetArray(JsonFields.PLAYER_LAUNCHED_COLLECTIONS, ref launchedCollections);
            jsonObject.TrySetObject(string.Empty, ref boosters);

            jsonObject.TrySetObject(JsonFields.WARDROBE, ref wardrobe);
            jsonObject.TrySetObject(JsonFields.ENERGY_POOL, ref energyPool);
            jsonObject.TrySetObject(JsonFields.ENLISTMENTS, ref enlistment);

            // Runs last because slot setup needs the wardrobe read just above.
            SetupSlots(wardrobe, hasSetCollectionSlots, hasSetLookSlots);
        }

        /// <summary>
        /// Gives each slot the settings entry at the same index and connects it to the wardrobe.
        /// Collection slots index the settings array directly, so it must be at least as long as
        /// collectionSlots, while look slots beyond the settings count are skipped and left
        /// unbound.
        /// </summary>
        private void SetupSlots(Wardrobe wardrobe, bool setupCollectionSlots, bool setupLookSlots)
        {
            if (setupCollectionSlots && collectionSlots != null)
            {
                for (int collectionSlotIndex = 0; collectionSlotIndex < collectionSlots.Length; ++collectionSlotIndex)
                {
                    var slot = collectionSlots[collectionSlotIndex] as PlayerCollectionSlot;
                    slot.SetSlotSetting(PlayerSettings.CollectionSlotSettings[collectionSlotIndex]);
                    slot.Setup(wardrobe);
                }
            }

            if (setupLookSlots && lookSlots != null)
            {
                for (int lookSlotIndex = 0; lookSlotIndex < lookSlots.Length; ++lookSlotIndex)
                {
                    //if deserialized player contains more look slots than settings they are skipped
                    if (lookSlotIndex > PlayerSettings.LookSlotSettings.Length - 1)
                        continue;

                    var slot = lookSlots[lookSlotIndex] as PlayerLookSlot;
                    var setting = PlayerSettings.LookSlotSettings[lookSlotIndex];
                    slot.SetSlotSetting(setting);
                    slot.Setup(wardrobe);
                }
            }
        }

        /// <summary>
        /// Reads the core parts from several files and counts as loaded only if every read
        /// succeeds. The &amp;&amp; chain stops at the first failure, so later fields keep their
        /// earlier values. Places visited, menu data and local location are optional. Slots, the
        /// active user ID and the rank are applied only on full success, and the return value tells
        /// the caller whether that happened.
        /// </summary>
        public bool Load(ISaveManager save)
        {
            PlayerUserData deserializedPlayerUserData = userData as PlayerUserData;
            PlayerLookSlot[] deserializedLookSlots = null;
            PlayerCollectionSlot[] deserializedCollectionSlots = null;
            // User data, slots, cities, launched collections and boosters all come from this one
            // file under different keys, matching how Save groups them.
            string playerDataFilePath = FilePaths.PlayerDataFilePath();

            bool playerDataLoaded =
                save.TryLoadFromFile(FilePaths.WardrobeDataFilePath(), JsonFields.WARDROBE, ref wardrobe) &&                
                save.TryLoadFromFile(FilePaths.EnergyPoolDataFilePath(), JsonFields.ENERGY_POOL, ref energyPool) &&
                save.TryLoadFromFile(FilePaths.EnlistmentDataFilePath(), JsonFields.ENLISTMENTS, ref enlistment) &&
                save.TryLoadFromFile(playerDataFilePath, JsonFields.USER_DATA, ref deserializedPlayerUserData) &&
                save.TryLoadFromFile(playerDataFilePath, JsonFields.USER_COLLECTION_SLOTS, ref deserializedCollectionSlots) &&
                save.TryLoadFromFile(playerDataFilePath, JsonFields.USER_LOOK_SLOTS, ref deserializedLookSlots) &&
                save.TryLoadFromFile(playerDataFilePath, JsonFields.PLAYER_UNLOCKED_CITIES, ref unlockedCities) &&
                save.TryLoadFromFile(playerDataFilePath, JsonFields.PLAYER_LAUNCHED_COLLECTIONS, ref launchedCollections) &&
                save.TryLoadFromFile(playerDataFilePath, JsonFields.BOOSTER_BOOSTERS, ref boosters) &&
                save.TryLoadFromFile(FilePaths.ShowcaseDataFilePath(), JsonFields.SHOWCASE_EVENT_DATA, ref showcases) &&
                save.TryLoadFromFile(FilePaths.ApartmentsDataFilePath(), JsonFields.APARTMENTS_DATA, ref apartments);

            if (!save.TryLoadFromFile(FilePaths.PlacesVisitedFilePath(), JsonFields.PLACES_VISITED, ref placesVisitedData))
            {
                placesVisitedData = new PlacesVisitedData();
            }

            if (!save.TryLoadFromFile(FilePaths.AlertDataFilePath(), JsonFields.MENU_ALERTS_DATA, ref menuData))
            {
                menuData = new MenuData();
            }

            if (!save.TryLoadFromFile(FilePaths.LocalLocationDataFilePath(), JsonFields.LOCAL_LOCATION, ref localLocation))
            {
                localLocation = new LocalLocation();
            }

            if (playerDataLoaded)
            {
                // Slots are assigned only now, after the whole chain succeeded, so a failed load
                // never leaves half-replaced slot arrays.
                lookSlots = deserializedLookSlots;
                collectionSlots = deserializedCollectionSlots;
                SetupSlots(wardrobe, true, true);
                // Registers the loaded ID with RequestHeader and recomputes the rank from the
                // loaded fan counts.
                SetID(userData.id);                
                (stats as PlayerStats).UpdateRank();
            }


            return playerDataLoaded;
        }

        /// <summary>
        /// Groups user data, slots, cities, launched collections and boosters in the player data
        /// file, and writes every other part to its own file, all with full backup. Load reads the
        /// same keys from the same paths, so a key or path changed here must also change there.
        /// </summary>
        public void Save(ISaveManager save)
        {
            SaveFile playerDataFile = new SaveFile(FilePaths.PlayerDataFilePath());
            playerDataFile.AddObject(JsonFields.USER_DATA, userData);
            playerDataFile.AddArray(JsonFields.USER_COLLECTION_SLOTS, collectionSlots);
            playerDataFile.AddArray(JsonFields.USER_LOOK_SLOTS, lookSlots);
            playerDataFile.AddArray(JsonFields.PLAYER_UNLOCKED_CITIES, unlockedCities);
            playerDataFile.AddArray(JsonFields.PLAYER_LAUNCHED_COLLECTIONS, launchedCollections);
            playerDataFile.AddObject(JsonFields.BOOSTER_BOOSTERS, boosters);

            // The player data file is written first; each remaining part then goes to its own path
            // with the same serializer mode and backup mode.
            save.SaveToFile(playerDataFile, JsonSerializerMode.Normal, BackupMode.Full);
            save.SaveToFile(FilePaths.WardrobeDataFilePath(), JsonFields.WARDROBE, wardrobe, JsonSerializerMode.Normal, BackupMode.Full);            
            save.SaveToFile(FilePaths.EnergyPoolDataFilePath(), JsonFields.ENERGY_POOL, energyPool, JsonSerializerMode.Normal, BackupMode.Full);
            save.SaveToFile(FilePaths.EnlistmentDataFilePath(), JsonFields.ENLISTMENTS, enlistment, JsonSerializerMode.Normal, BackupMode.Full);
            save.SaveToFile(FilePaths.PlacesVisitedFilePath(), JsonFields.PLACES_VISITED, placesVisitedData, JsonSerializerMode.Normal, BackupMode.Full);
            save.SaveToFile(FilePaths.AlertDataFilePath(), JsonFields.MENU_ALERTS_DATA, menuData, JsonSerializerMode.Normal, BackupMode.Full);
            save.SaveToFile(FilePaths.ApartmentsDataFilePath(), JsonFields.APARTMENTS_DATA, apartments, JsonSerializerMode.Normal, BackupMode.Full);
            save.SaveToFile(FilePaths.ShowcaseDataFilePath(), JsonFields.SHOWCASE_EVENT_DATA, showcases, JsonSerializerMode.Normal, BackupMode.Full);
            save.SaveToFile(FilePaths.LocalLocationDataFilePath(), JsonFields.LOCAL_LOCATION, localLocation, JsonSerializerMode.Normal, BackupMode.Full);
        }

        #endregion serialization

        /// <summary>
        /// Fails on combinations that should not occur together: a level above 1 with no name, or a
        /// level above 1 or a name while item 1 or item 201 is missing from the wardrobe. A fame
        /// level of 30 or more without city 3 also fails. A level 1 player with no name passes even
        /// without those items.
        /// </summary>
        public bool ValidateUser()
        {
            bool hasToRestoreWardrobe =
                !Wardrobe.HasItemByItemId(1) || !Wardrobe.HasItemByItemId(201);

            bool hasNoNameAndLevelMissing = Stats.FameLevel > 1 && string.IsNullOrEmpty(Stats.Name);
            bool hasLevelButNotUnderwear = Stats.FameLevel > 1 && hasToRestoreWardrobe;
            bool hasNameButNotUnderwear = !string.IsNullOrEmpty(Stats.Name) && hasToRestoreWardrobe;

            if (hasNoNameAndLevelMissing || hasLevelButNotUnderwear || hasNameButNotUnderwear)
            {
                return false;
            }

            if (userData.fameLevel >= 30 && !IsCityUnlocked(3))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With doRepair false it returns false at the first problem and changes nothing; with true
        /// it repairs every problem. It adds slots missing for setting IDs, unlocks locked free
        /// slots, and clears modifiable slots that hold more than one outfit or a finished
        /// collection. After a repair the result is false only if slots had to be added.
        /// </summary>
        public bool ValidateCollectionSlots(bool doRepair)
        {
            bool isValid = true;

            var collectionSlotSettings = PlayerSettings.CollectionSlotSettings;
            int numServerCollectionSlots = collectionSlotSettings.Length;
            int numLocalCollectionSlots = collectionSlots.Length;

            //Check if collectionslots on server exceeds locally
            if (numServerCollectionSlots > numLocalCollectionSlots)
            {
                if(doRepair)
                {
                    var newList = new List<UserCollectionSlot>(collectionSlots);
                    foreach (var setting in collectionSlotSettings)
                    {
                        // Matches by SlotID, so existing slots keep their state and position and
                        // new ones are appended in settings order. For example, local slots with
                        // IDs 1 to 3 and settings for IDs 1 to 4 gain one slot for ID 4.
                        if (!newList.Exists(slot => slot.SlotID == setting.ID))
                        {
                            newList.Add(new PlayerCollectionSlot(setting.ID, setting));
                        }
                    }
                    collectionSlots = newList.ToArray();
                    numLocalCollectionSlots = collectionSlots.Length;
                    isValid = false;
                }
                else
                {
                    return false;
                }
            }

            for (int i = 0; i < numLocalCollectionSlots; ++i)
            {
                // Slots beyond the settings count have no setting to compare against and are
                // skipped.
                if (i > collectionSlotSettings.Length - 1)
                    continue;

                var setting = collectionSlotSettings[i];
                PlayerCollectionSlot collectionSlot = collectionSlots[i] as PlayerCollectionSlot;

                if (collectionSlot.IsLocked && setting.Cost == 0)
                {
                    if(doRepair)
                    {
                        collectionSlot.Unlock();
                    }
                    else
                    {
                        return false;
                    }
                }

                if (collectionSlot.IsUnlocked && collectionSlot.IsCollectionModifiable)
                {
                    // In a modifiable unlocked slot, more than one outfit or a finished collection
                    // counts as a problem; repair clears the slot with argument true, where
                    // AddLaunchedCollection passes false.
                    if (collectionSlot.NumOutfits > 1)
                    {
                        if(doRepair) collectionSlot.ClearSlot(true);
                        else return false;
                    }

                    if (collectionSlot.IsCollectionFinished)
                    {
                        if(doRepair) collectionSlot.ClearSlot(true);
                        else return false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Uses the same report-or-repair pattern as ValidateCollectionSlots, in four steps. It
        /// adds slots missing for setting IDs, makes sure slot 0 is unlocked, unlocks free slots
        /// with no level requirement, and makes each unlocked outfit hold
        /// EXPECTED_ITEMS_IN_LOOKOUTFIT items. If slot 0 was locked, repair unlocks and activates
        /// it and returns false at once, so the later steps wait for another call.
        /// </summary>
        private bool ValidateLookSlots(bool doRepair)
        {
            bool isValid = true;

            var lookSlotSettings = PlayerSettings.LookSlotSettings;
            int numServerLookSlots = lookSlotSettings.Length;
            int numLocalLookSlots = lookSlots.Length;

            //Check if lookslots on server exceeds locally
            if (numServerLookSlots > numLocalLookSlots)
            {
                if (doRepair)
                {
                    var newList = new List<UserLookSlot>(lookSlots);
                    foreach (var setting in lookSlotSettings)
                    {
                        if (!newList.Exists(slot => slot.SlotID == setting.ID))
                        {
                            newList.Add(new PlayerLookSlot(setting.ID, setting));
                        }
                    }
                    lookSlots = newList.ToArray();
                    isValid = false;
                }
                else
                {
                    return false;
                }
            }

            // Slot 0 is the reference slot: it must be unlocked, and its preset and outfit are the
            // source copied into other slots.
            var firstLookSlot = lookSlots[0] as PlayerLookSlot;

            if (firstLookSlot.IsLocked)
            {
                if(doRepair)
                {
                    firstLookSlot.Unlock();
                    SetActiveLookSlot(0);
                }
                return false;
            }

            for (int i = 0; i < lookSlots.Length; ++i)
            {
                if (i > PlayerSettings.LookSlotSettings.Length - 1)
                    continue;

                var setting = lookSlotSettings[i];
                PlayerLookSlot lookSlot = lookSlots[i] as PlayerLookSlot;

                // Only settings with both Cost 0 and LevelRequirement 0 are forced open here;
                // slots gated by level are left to CheckUnlockLookSlots.
                if (lookSlot.IsLocked && setting.Cost == 0 && setting.LevelRequirement == 0)
                {
                    if (doRepair)
                    {
                        lookSlot.Unlock();
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            var firstLookOutfit = firstLookSlot.LookOutfit as PlayerOutfit;

            // Rebuilds the outfit from doll preset 0 of type Normal, replacing each preset item
            // with any wardrobe item of the same template. Templates the wardrobe lacks are logged
            // and left out, so the rebuilt outfit can still fall short of the expected count.
            if (firstLookOutfit.Count != EXPECTED_ITEMS_IN_LOOKOUTFIT)
            {
                if (doRepair)
                {
                    firstLookOutfit.Clear(false);
                    UserLookSlot defaultPreset = AssetPresetsManager.Instance.GetDollPresetAsLookSlot(0, DollPresetType.Normal, false);
                    foreach(var item in defaultPreset.LookOutfit)
                    {
                        UserItem matchingItem = Wardrobe.GetAnyItemByItemTemplate(item.ItemTemplate);
                        if(matchingItem != null)
                        {
                            firstLookOutfit.Add(matchingItem);
                        }
                        else
                        {
                            Debug.LogErrorFormat("[Player] Look-item {0} not found in wardrobe", item.ItemTemplate.Id);
                        }
                    }
                    firstLookSlot.SetPresetData(defaultPreset.PresetData);
                }
                else
                {
                    return false;
                }
            }

            // Runs after the first outfit has been handled, so slots repaired here copy slot 0's
            // current preset and outfit.
            for (int i = 0; i < lookSlots.Length; ++i)
            {
                var lookSlot = lookSlots[i] as PlayerLookSlot;

                if (!lookSlot.IsLocked && lookSlot.LookOutfit.Count != EXPECTED_ITEMS_IN_LOOKOUTFIT)
                {
                    if (doRepair)
                    {
                        lookSlot.SetInheritedData(firstLookSlot.PresetData, firstLookSlot.LookOutfit);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return isValid;
        }
        
        /// <summary>
        /// Checks that no wardrobe item maps to server ID 0, that every free item template is
        /// owned, and that every preset with Cost 0 is owned. Repair adds missing free items and
        /// presets; the server ID 0 case only makes the result false.
        /// </summary>
        private bool ValidateWardrobe(bool doRepair)
        {
            bool clean = true;

            // Any result other than -1 is treated as an item found with server ID 0.
            if (Wardrobe.GetWardrobeIdFromServerId(0) != -1)
            {
                if(doRepair) clean = false;
                else return false;
            }

            ReadOnlyCollection<UserItem> userItems = ItemsManager.Instance.AllItems;
            foreach (var userItem in userItems)
            {
                if (userItem.IsFree)
                {
                    if (!Wardrobe.HasItemTemplate(userItem.ItemTemplate))
                    {
                        if(doRepair)
                        {
                            Wardrobe.AddItem(userItem.ItemTemplate);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            ReadOnlyCollection<PresetTemplate> presetItems = AssetPresetsManager.Instance.GetAllPresets();
            foreach (var preset in presetItems)
            {
                // Presets with Cost 0 are handled like free items: every player must own them.
                if (preset.Cost == 0 && !Wardrobe.HasPresetItem(preset))
                {
                    if(doRepair)
                    {
                        Wardrobe.AddPresetItem(preset);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return clean;
        }
        
        /// <summary>
        /// A tier of -1 is invalid. Repair sets tier 0 through SetApartmentTier, which updates the
        /// current city and, because 0 is above -1, also reports a tier 0 purchase for that city.
        /// </summary>
        public bool ValidateApartment(bool doRepair)
        {
            bool clean = true;
            if (this.CurrentApartmentTier == -1)
            {
                if(doRepair)
                {
                    SetApartmentTier(0);
                }
                else
                {
                    clean = false;
                }
            }

            return clean;
        }

        /// <summary>
        /// The player must own both the current background and background 1. Repair switches to
        /// background 1, which adds it and reports a purchase if it was not owned, or reports a
        /// change otherwise.
        /// </summary>
        public bool ValidateApartmentBackgrounds(bool doRepair)
        {
            bool clean = true;
            if (!apartments.HasApartment(CurrentApartmentBackgroundId) || !apartments.HasApartment(1))
            {
                if(doRepair)
                {
                    SetApartmentBackground(1);
                }
                else
                {
                    clean = false;
                }
            }

            return clean;
        }

        /// <summary>
        /// Runs every check in report-only mode, so nothing changes, and folds the results into the
        /// restore request. A user data problem widens the restore to wardrobe, both slot kinds and
        /// apartments, a look slot problem also restores the wardrobe, and a collection slot
        /// problem also reverts unlocked cities. Returns true with null params when every check
        /// passes.
        /// </summary>
        public bool Validate(out UserRestoreSendData restoreParams)
        {
            bool userDataDirty = !ValidateUser();
            bool wardrobeDirty = !ValidateWardrobe(false);
            bool collectionSlotsDirty = !ValidateCollectionSlots(false);
            bool lookSlotsDirty = !ValidateLookSlots(false);
            bool apartmentsDirty = !ValidateApartment(false);
            bool apartmentsBackgroundDirty = !ValidateApartmentBackgrounds(false);

            if (userDataDirty || wardrobeDirty || collectionSlotsDirty || lookSlotsDirty || apartmentsDirty || apartmentsBackgroundDirty)
            {
                // For example, when only the look slots fail, the request restores look slots and
                // wardrobe but not collection slots, cities or apartments.
                wardrobeDirty = wardrobeDirty || lookSlotsDirty || userDataDirty;
                collectionSlotsDirty = collectionSlotsDirty || userDataDirty;
                lookSlotsDirty = lookSlotsDirty || userDataDirty;
                apartmentsDirty = apartmentsDirty || userDataDirty;
                apartmentsBackgroundDirty = apartmentsBackgroundDirty || userDataDirty;
                bool revertApartmentTier = apartmentsDirty;
                bool revertUnlockedCities = collectionSlotsDirty;

                // Arguments are positional and follow UserRestoreSendData's constructor order; the
                // constant true and false entries are fixed for every restore built here.
                restoreParams = new UserRestoreSendData(
                    true,
                    collectionSlotsDirty,
                    false,
                    lookSlotsDirty,
                    wardrobeDirty,
                    false,
                    false,
                    false,
                    revertUnlockedCities,
                    revertApartmentTier,
                    false,
                    apartmentsBackgroundDirty
                );

                return false;
            }

            restoreParams = null;
            return true;
        }

        /// <summary>
        /// Copies server values into the player through the setters, so each changed value raises
        /// its own event. The level goes first, through SetLevel, which also adds base fans for the
        /// levels gained; a level-up found here is only recorded for TriggerPendingFlow, not
        /// played.
        /// </summary>
        public void LoginSuccess(PlayerUserData loginData)
        {
            // set fame and level first
            int oldLevel;
            int newLevel = loginData.fameLevel;

            if (SetLevel(newLevel, out oldLevel))
            {
                RegisterLevelUpTrigger(oldLevel, newLevel);
            }

            SetFameSimple(loginData.fame);

            SetName(loginData.name);
            SetCash(loginData.cash);
            SetGems(loginData.gems);
            SetRunwayTickets(loginData.runwayTickets);
            SetStars(loginData.stars);
            SetBaseFans(loginData.baseFans);
            SetAdditionalFans(loginData.additionalFans);
            // SetCurrentCity checks the local unlocked list, which this method does not replace,
            // so a server city missing from that list is rejected, except ID 1.
            SetCurrentCity(loginData.currentCityId);
            SetLikes(loginData.likes);
            SetCovergirlWins(
                new int[4] {
                    loginData.covergirlFashionDailyWins,
                    loginData.covergirlFashionWeeklyWins,
                    loginData.covergirlFashionMonthlyWins,
                    loginData.covergirlFashionAlltimeWins
                },
                new int[4] {
                    loginData.covergirlBeautyDailyWins,
                    loginData.covergirlBeautyWeeklyWins,
                    loginData.covergirlBeautyMonthlyWins,
                    loginData.covergirlBeautyAlltimeWins
                }
            );
            SetVIP(loginData.vip);

            //set default location
            userData.currentApartmentTier = loginData.currentApartmentTier;
            // Tier and background are written straight into the record, so no purchase or change
            // request goes to the sync request builder.
            userData.currentApartmentBackground = loginData.currentApartmentBackground;
        }

        /// <summary>
        /// Replaces each part the server sent, and null parts keep the local state. The replacement
        /// runs between SyncManager.Deactivate and Activate, after cancelling any level-up recorded
        /// at login. It then rebuilds stats, binds replaced slots, runs every validator in repair
        /// mode, re-applies level rewards and saves everything.
        /// </summary>
        public void Restore(UserRestoreResultData restoreData)
        {
            SyncManager.Deactivate();
            UnregisterLevelUpTrigger();


            bool setWardrobe = false;
            bool setLookSlots = false;

            //set objects
            if (restoreData.UserData != null)
            {
                userData = restoreData.UserData;
                SetID(restoreData.UserData.id);
            }

            if (restoreData.Wardrobe != null)
            {
                wardrobe = restoreData.Wardrobe;
                wardrobe.SetMaxSize(400);
            }

            if (restoreData.CollectionSlots != null)
            {
                collectionSlots = restoreData.CollectionSlots;

                // Each non-empty slot gets client ID index plus one and its outfits get client IDs
                // 1, 2 and so on; for example, the third slot gets client ID 3.
                for (int i = 0; i < restoreData.CollectionSlots.Length; ++i)
                {
                    if (restoreData.CollectionSlots[i].CollectionStatus != PlayerCollectionSlot.CollectionStatusCode.EMPTY)
                    {
                        restoreData.CollectionSlots[i].SetCollectionClientID(i + 1);

                        UserOutfit[] collaborateOutfits = restoreData.CollectionSlots[i].AllOutfits;

                        for (int j = 0; j < collaborateOutfits.Length; ++j)
                        {
                            PlayerOutfit outfit = collaborateOutfits[j] as PlayerOutfit;
                            outfit.SetClientID(j + 1);
                        }
                    }
                }

                // This flag is passed to SetupSlots as its collection-slot switch, so restored
                // collection slots are bound to settings and the wardrobe.
                setWardrobe = true;
            }

            if (restoreData.LookSlots != null)
            {
                // Every fresh slot starts locked and the active index is untouched. Restored slots
                // then overwrite the entry with the same SlotID, so slots the server did not send
                // remain fresh locked slots.
                CreateLookSlots(false);  //since we are restoring, create to get slots in correct order

                for (int i = 0; i < restoreData.LookSlots.Length; ++i)
                {
                    //if restored player contains more look slots than settings they are skipped
                    if (i > PlayerSettings.LookSlotSettings.Length - 1)
                        continue;

                    //Validate slot index
                    if (restoreData.LookSlots[i].SlotID > 5)
                        continue;

                    // A restored slot with SlotID 3 lands wherever the settings placed ID 3, not
                    // at its position in the server array.
                    int restoredIndex = System.Array.FindIndex(lookSlots, a => a.SlotID == restoreData.LookSlots[i].SlotID);
                    lookSlots[restoredIndex] = restoreData.LookSlots[i];
                }

                setLookSlots = true;
            }

            if (restoreData.EnergyPool != null)
            {
                energyPool = restoreData.EnergyPool;
            }

            if (restoreData.Enlistment != null)
            {
                enlistment = restoreData.Enlistment;
            }

            if (restoreData.LaunchedCollections != null)
            {
                launchedCollections = new List<CollectionLaunch>(restoreData.LaunchedCollections);
            }

            if (restoreData.Showcases != null)
            {
                //We need to figure if any new showcases exist in restoreData, which we need to add to local showcases.
                ShowcaseEvent[] restoredShowcaseEvents = ShowcaseEvent.CreateFromRestoreData(restoreData.Showcases.Events);
                
                // Every server event is marked as restored from the backend before it is merged
                // with local events.
                System.Array.ForEach(restoredShowcaseEvents, showcas => showcas.SetRestored(ShowcaseEventRestore.Backend));

                List<ShowcaseEvent> missingEvents = new List<ShowcaseEvent>();
                if (showcases != null)  //was deserialized, so record local changes
                {
                    ReadOnlyCollection<ShowcaseEvent> localEvents = showcases.GetEvents();
                    for (int i = 0; i < localEvents.Count; ++i)
                    {
                        var showcase = localEvents[i];
                        
                        //does received data contain this showcase?
                        ShowcaseEvent restoredShowcase = System.Array.Find(restoredShowcaseEvents, x => x.EventId == showcase.EventId);

                        //we already have synced this showcase
                        if (restoredShowcase != null)
                        {
                            //update restored showcases with local localized locations
                            restoredShowcase.SetLocalizedLocation(showcase.LocalizedLocation);
                        }
                        //We have this locally but it was not synced
                        else if (showcase.EventState <= ShowcaseEventState.Open)
                        {
                            showcase.SetRestored(ShowcaseEventRestore.Local);
                            missingEvents.Add(showcase);   //mark for addition, so we dont modify collection enumeration (done below)
                        }
                        //else - skipping closed local showcases
                    }
                }

                // The new set holds all server events, which take the localized location from
                // their local match, plus local events the server lacks that are at most Open.
                // Local events the server lacks that are past Open are dropped.
                showcases = new PlayerShowcases(new ShowcaseData(restoredShowcaseEvents, restoreData.Showcases.StaticEventsCompleted));

                if (missingEvents.Count > 0)
                {
                    showcases.AddEvents(missingEvents);
                }
            }

            if (restoreData.UnlockedCities != null)
            {
                unlockedCities = new List<City>(restoreData.UnlockedCities);

                // City ID 2 must always be present: if the server list has it, each starting store
                // is unlocked in it, otherwise UnlockCity adds it afresh.
                int startingCityId = 2;
                City newYorkCity = unlockedCities.Find(a => a.CityId == startingCityId);
                if (newYorkCity != null)
                {
                    string[] startingStores = PlayerSettings.StartingStores;
                    for (int i = 0; i < startingStores.Length; i++)
                    {
                        if (!newYorkCity.IsStoreUnlocked(startingStores[i]))
                        {
                            newYorkCity.UnlockStore(startingStores[i]);
                        }
                    }
                }
                else
                {
                    UnlockCity(2);
                }
            }

            if (restoreData.Boosters != null)
            {
                boosters = restoreData.Boosters;
            }

            if (restoreData.ApartmentBackgrounds != null)
            {
                // Reads the current background from restoreData.UserData, so this branch expects
                // the restored user data to be present as well.
                apartments = new Apartments(restoreData.ApartmentBackgrounds, restoreData.UserData.currentApartmentBackground);
            }

            // set new stats object
            stats = new PlayerStats(userData);

            // Only slots replaced by this restore are bound here; slots left untouched keep their
            // existing setup.
            SetupSlots(wardrobe, setWardrobe, setLookSlots);

            // For a player with any fame, the places that count as visited for the current fame
            // level are added to PlacesVisitedData.
            if (Stats.Fame > 0u)
            {
                var restoreApartments = UnlockManager.GetVisitedRestoreData(stats.FameLevel);
                System.Array.ForEach(restoreApartments, a => PlacesVisitedData.AddPlaceVisited(a));
            }

            SyncManager.Activate();

            // A named player counts as started, so each restore adds one to the start counter.
            if (!string.IsNullOrEmpty(stats.Name))
            {
                SetGameStarted();
            }

            // Wardrobe repair runs before look slot repair because the look slot repair fills
            // outfits with wardrobe items. All validators run after Activate, so requests from the
            // apartment repairs go through the active sync manager.
            ValidateWardrobe(true);
            ValidateLookSlots(true);
            ValidateCollectionSlots(true);
            ValidateApartment(true);
            ValidateApartmentBackgrounds(true);

            // Re-applies the rewards for the current level with the third argument true, where a
            // live level-up through OnLevelUp passes false.
            LevelRewardManager.OnPlayerLevelUp(this, Stats.FameLevel, true);

            // Saves all data once the repairs are done, so the next Load reads the restored and
            // repaired state.
            SaveManager.Instance.SaveAll();
        }


        /// <summary>
        /// Plays a level-up recorded during LoginSuccess, if there is one, through the same
        /// OnLevelUp path as a live level-up: rewards, event and save.
        /// </summary>
        public void TriggerPendingFlow()
        {
            int oldLevel, newLevel;
            if(pendingFlowTriggers.HandleLevelUp(out oldLevel, out newLevel))
            {
                OnLevelUp(oldLevel, newLevel);
            }
        }
        /// <summary>
        /// LoginSuccess calls this instead of OnLevelUp, so the level-up waits until
        /// TriggerPendingFlow.
        /// </summary>
        void RegisterLevelUpTrigger(int oldLevel, int newLevel)
        {
            pendingFlowTriggers.LevelUp(oldLevel, newLevel);
        }

        /// <summary>
        /// Restore calls this before replacing the player data.
        /// </summary>
        void UnregisterLevelUpTrigger()
        {
            pendingFlowTriggers.CancelLevelUp();
        }
    }
}
