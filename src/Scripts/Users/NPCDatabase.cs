/*
 * Loads NPC definitions once, at construction, from a text resource. Each NpcData becomes an Npc
 * dressed in its doll preset look and goes into either the story characters or the regular pool.
 * Queries then search these lists: random picks, lookups by ID or name, and a fame-level window,
 * all over the regular pool unless storyCharacter is set. If loading fails the lists stay empty,
 * so queries return empty results or null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Fashionista.Assets;
using Backend.Users;
using Backend.Serialization;
using Backend.IO;
using Fashionista.Helpers;
using Fashionista.Collections;

namespace Fashionista.Users
{
    public class NPCDatabase
    {
        public ReadOnlyCollection<Npc> AllNpcs
        {
            // Each get returns a new read-only wrapper over the live list, so callers cannot add
            // or remove NPCs through it.
            get { return new ReadOnlyCollection<Npc>(npcList); }
        }
        public ReadOnlyCollection<Npc> StoryCharacters
        {
            get { return new ReadOnlyCollection<Npc>(storyCharacters); }
        }

        List<Npc> npcList = new List<Npc>();
        List<Npc> storyCharacters = new List<Npc>();
        List<NpcData> npcData = new List<NpcData>();

        public NPCDatabase()
        {
            Load();
        }

        void Load()
        {
            TextAsset file = Resources.Load<TextAsset>(FilePaths.NpcResourcePath());

            if (file == null)
            {
                Debug.LogError("[NPCDatabase] Failed to load NPCS");
                return;
            }

            // The file header is stripped before the array under the "npcs" key is deserialized.
            string rawData = FileHeaderInfo.RemoveHeader(file.text);
            if (!SerializedObject.DeserializeArray("npcs", rawData, out npcData))
            {
                Debug.LogError("[NPCDatabase] Failed to load NPCS");
                return;
            }

            AssetPresetsManager presetManager = AssetPresetsManager.Instance;
            for (int index = 0; index < npcData.Count; index++)
            {
                NpcData data = npcData[index];
                // Each Npc gets a single look slot built from its doll preset.
                UserLookSlot dollPreset = presetManager.GetDollPresetAsLookSlot(data.dollPreset, true);
                Npc npc = new Npc(data, new UserLookSlot[] { dollPreset });

                if (data.storyCharacter)
                {
                    storyCharacters.Add(npc);
                }
                else
                {
                    npcList.Add(npc);
                }
            }
        }

        public ReadOnlyCollection<Npc> GetRandomNpcs(int count)
        {
            // Draws without replacement from a copy, so no NPC appears twice. For example, count 5
            // with 3 NPCs returns all 3 in random order, and count 0 returns an empty list.
            List<Npc> npcsRemaining = new List<Npc>(npcList);
            List<Npc> randomNpcs = new List<Npc>();
            for (int index = 0; index < count && npcsRemaining.Count > 0; index++)
            {
                // Unity's integer Random.Range excludes the upper bound, so the index is always
                // within the list.
                int random = Random.Range(0, npcsRemaining.Count);
                randomNpcs.Add(npcsRemaining[random]);
                npcsRemaining.RemoveAt(random);
            }

            return new ReadOnlyCollection<Npc>(randomNpcs);
        }

        public Npc GetNpcByID(int id, bool storyCharacter = false)
        {
            if (storyCharacter)
            {
                // Returns null when no NPC has this ID.
                return storyCharacters.Find((Npc a) => { return (a.Stats.ID == id); });
            }
            else
            {
                return npcList.Find((Npc a) => { return (a.Stats.ID == id); });
            }
        }

        public Npc GetNpcByName(string name, bool storyCharacter = false)
        {
            if (storyCharacter)
            {
                return storyCharacters.Find((Npc a) => { return (a.Stats.Name == name); });
            }
            else
            {
                return npcList.Find((Npc a) => { return (a.Stats.Name == name); });            
            }
        }

        public ReadOnlyCollection<Npc> GetNpcsForLevel(int level)
        {
            // Inclusive window of two levels either side, so level 5 matches fame levels 3 through
            // 7. Story characters are never included.
            int minLevel = level - 2;
            int maxLevel = level + 2;

            var result = npcList.FindAll((Npc a) => { return (a.Stats.FameLevel >= minLevel 
                                        && a.Stats.FameLevel <= maxLevel); });

            return result != null 
                ? new ReadOnlyCollection<Npc>(result) 
                : new ReadOnlyCollection<Npc>(new List<Npc>());
        }
    }
}
