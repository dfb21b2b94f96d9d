using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Backend.Serialization;
using Backend.Users;
using Fashionista.Collections;
using Fashionista.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Backend.Requests.Internal
{
    /// <summary>
    /// The state of the fake backend: the player (kept locally, as the fake backend keeps everything locally),
    /// the other stylistas, friends, enlistments and showcases. The stylistas are the game's NPCs as users,
    /// and the fake stylistas accept every friend request at once. The id counter outlives the app, so ids stay unique;
    /// so does what the backend was told and a later request looks up, kept in the data folder as a server keeps it.
    /// </summary>
    public static class FakeRequestDatabase
    {
        private const string NEXT_ID_KEY = "fake_backend_next_id";
        private const int FIRST_ID = 100;
        private const int USER_ID_OFFSET = 100000;
        private const string STATE_FILE = "fake_backend.json";

        private static NPCDatabase npcDatabase;
        private static List<User> users;
        private static Dictionary<int, NpcEnlistmentStoreData> npcEnlistments;

        private static State state;

        #region State
        /// <summary>
        /// What the backend was told and a later request looks up.
        /// </summary>
        private class State
        {
            public List<FriendStoreData> Friends = new List<FriendStoreData>();
            public Dictionary<int, EnlistmentStoreData> Enlistments = new Dictionary<int, EnlistmentStoreData>();
            public List<int> ExpiredEnlistments = new List<int>();
            public Dictionary<int, ShowcaseStoreData> Showcases = new Dictionary<int, ShowcaseStoreData>();
            public Dictionary<int, int> AgencyRatings = new Dictionary<int, int>();
            public DateTime LastFeedReward;
            public DateTime LastBeautyFeedReward;
        }

        /// <summary>
        /// Writes the game's own serializable objects (users, looks) inside the state with the game's serializer.
        /// </summary>
        private class GameObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(IJsonSerializable).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                writer.WriteRawValue(Backend.Serialization.JsonSerializer.SerializeAsString((IJsonSerializable)value));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var value = (IJsonSerializable)Activator.CreateInstance(objectType);
                value.Deserialize(new SerializedObject(JObject.Load(reader), string.Empty));
                return value;
            }
        }

        private static string StatePath
        {
            get { return Path.Combine(Application.persistentDataPath, STATE_FILE); }
        }

        /// <summary>
        /// The state, loaded from the data folder when a request first looks at it (its looks need the loaded items).
        /// </summary>
        private static State Data
        {
            get
            {
                if (state == null)
                {
                    state = File.Exists(StatePath) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(StatePath), new GameObjectConverter()) : new State();
                }
                return state;
            }
        }

        /// <summary>
        /// Keeps the state in the data folder once a request has looked at it, as the request may have changed it.
        /// </summary>
        public static void Save()
        {
            if (state != null)
            {
                File.WriteAllText(StatePath, JsonConvert.SerializeObject(state, new GameObjectConverter()));
            }
        }
        #endregion

        #region Ids
        /// <summary>
        /// A new id, unique among the ids this backend hands out.
        /// </summary>
        public static int NextID()
        {
            int id = PlayerPrefs.GetInt(NEXT_ID_KEY, FIRST_ID);
            PlayerPrefs.SetInt(NEXT_ID_KEY, id + 1);
            return id;
        }
        #endregion

        #region Users
        /// <summary>
        /// The player; the fake backend keeps its data locally.
        /// </summary>
        public static Player Player
        {
            get { return UserManager.LocalPlayer; }
        }

        /// <summary>
        /// The other stylistas.
        /// </summary>
        public static ReadOnlyCollection<User> Users
        {
            get
            {
                CreateUsers();
                return new ReadOnlyCollection<User>(users);
            }
        }

        /// <summary>
        /// Finds the player, a stylista or an NPC by id.
        /// </summary>
        public static bool TryGetUser(int userId, out User user)
        {
            Player player = Player;
            if (player != null && player.ID == userId)
            {
                user = player;
                return true;
            }

            CreateUsers();
            user = users.Find(a => a.ID == userId);
            if (user != null)
            {
                return true;
            }

            Npc npc;
            if (TryGetNpc(userId, out npc))
            {
                user = npc;
                return true;
            }

            user = null;
            return false;
        }

        public static bool TryGetNpc(int npcId, out Npc npc)
        {
            CreateUsers();
            npc = null;
            foreach (Npc found in npcDatabase.AllNpcs)
            {
                if (found.ID == npcId)
                {
                    npc = found;
                    return true;
                }
            }

            return false;
        }

        private static void CreateUsers()
        {
            if (users != null)
            {
                return;
            }

            npcDatabase = new NPCDatabase();
            users = new List<User>();
            npcEnlistments = new Dictionary<int, NpcEnlistmentStoreData>();

            foreach (Npc npc in npcDatabase.AllNpcs)
            {
                var lookSlots = new List<UserLookSlot>(npc.GetLookSlots()).ToArray();

                // The NPC enlists its look under its own id
                npcEnlistments[npc.ID] = new NpcEnlistmentStoreData(npc.ID, npc.ID, (ushort)npc.ActiveLookSlot.SlotID);

                // And plays a stylista on the server
                UserData data = JsonUtility.Copy<UserData>(npc.Data);
                data.id = USER_ID_OFFSET + npc.ID;
                data.type = UserTypes.Player;
                users.Add(new User(data, lookSlots));
            }
        }
        #endregion

        #region Friends
        public static ReadOnlyCollection<FriendStoreData> Friends
        {
            get { return new ReadOnlyCollection<FriendStoreData>(Data.Friends); }
        }

        public static bool TryGetFriend(int userId, out FriendStoreData friend)
        {
            friend = Data.Friends.Find(a => a.UserData.id == userId);
            return friend != null;
        }

        public static bool IsFriend(int userId)
        {
            FriendStoreData friend;
            return TryGetFriend(userId, out friend) && friend.Status == (int)FriendStatus.Friend;
        }

        /// <summary>
        /// Adds the user as a friend, or accepts the user's pending request.
        /// </summary>
        public static void AddOrAcceptFriend(User user)
        {
            FriendStoreData friend;
            if (TryGetFriend(user.ID, out friend))
            {
                friend.Status = (int)FriendStatus.Friend;
                return;
            }

            Data.Friends.Add(new FriendStoreData((int)FriendStatus.Friend, user.Data, user.ActiveLookSlot));
        }

        public static void RemoveFriend(FriendStoreData friend)
        {
            Data.Friends.Remove(friend);
        }
        #endregion

        #region Enlistments
        public static Dictionary<int, EnlistmentStoreData> Enlistments
        {
            get { return Data.Enlistments; }
        }

        public static Dictionary<int, NpcEnlistmentStoreData> NpcEnlistments
        {
            get
            {
                CreateUsers();
                return npcEnlistments;
            }
        }

        /// <summary>
        /// The ids of the player's enlistments that have ended and wait to be collected.
        /// </summary>
        public static ReadOnlyCollection<int> ExpiredEnlistments
        {
            get { return new ReadOnlyCollection<int>(Data.ExpiredEnlistments); }
        }

        public static bool TryGetEnlistment(int userId, RequestFilterType filter, UnlockType unlock, out EnlistmentStoreData enlistment)
        {
            enlistment = null;
            foreach (EnlistmentStoreData found in Data.Enlistments.Values)
            {
                if (found.UserId == userId)
                {
                    enlistment = found;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enlists the active look of the user in the player's city; null when there is no such user.
        /// </summary>
        public static EnlistmentStoreData AddEnlistment(int userId, RequestFilterType filter, UnlockType unlock)
        {
            User user;
            if (!TryGetUser(userId, out user))
            {
                return null;
            }

            int cityId = Player != null ? Player.CurrentCityID : 0;
            var enlistment = new EnlistmentStoreData(NextID(), userId, (ushort)user.ActiveLookSlot.SlotID, (ushort)cityId, DateTime.UtcNow);
            Data.Enlistments[enlistment.EnlistmentID] = enlistment;
            return enlistment;
        }

        public static bool TryGetNpcEnlistment(int enlistmentId, out NpcEnlistmentStoreData enlistment)
        {
            return NpcEnlistments.TryGetValue(enlistmentId, out enlistment);
        }
        #endregion

        #region Showcases
        /// <summary>
        /// Registers a started showcase; answers its id.
        /// </summary>
        public static int AddShowcase(BasicUserData[] selectedModels, int collectionId, int eventId)
        {
            int id = NextID();
            Data.Showcases[id] = new ShowcaseStoreData(id, selectedModels, collectionId, eventId, 0, DateTime.UtcNow);
            return id;
        }

        public static bool TryGetShowcase(int showcaseId, out ShowcaseStoreData showcase)
        {
            return Data.Showcases.TryGetValue(showcaseId, out showcase);
        }
        #endregion

        #region Feed
        /// <summary>
        /// When the player was last rewarded for a fashion feed batch.
        /// </summary>
        public static DateTime LastFeedReward
        {
            get { return Data.LastFeedReward; }
            set { Data.LastFeedReward = value; }
        }

        /// <summary>
        /// When the player was last rewarded for a beauty feed batch.
        /// </summary>
        public static DateTime LastBeautyFeedReward
        {
            get { return Data.LastBeautyFeedReward; }
            set { Data.LastBeautyFeedReward = value; }
        }
        #endregion

        #region Agency
        /// <summary>
        /// The star ratings the other stylistas gave to the player's models, by showcase id, until collected.
        /// </summary>
        public static Dictionary<int, int> AgencyRatings
        {
            get { return Data.AgencyRatings; }
        }
        #endregion
    }
}
