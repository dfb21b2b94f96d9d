/*
 * Holds an outfit as two views kept side by side: a list of template IDs, which is what gets
 * serialized, and a cache of resolved UserItem objects used by the indexer, enumeration and
 * lookups. Building from items fills both views. Deserializing reads the ID list and resolves the
 * cache through the items manager. Client and server IDs travel with the outfit, and a flag can
 * leave the ID list out of the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Backend.Assets;
using Backend.Serialization;

namespace Fashionista.Collections
{
    public class UserOutfit : IEnumerable<UserItem>, IJsonSerializable
    {
        protected List<int> items;
        protected int clientID;
        protected int serverID;
        protected List<UserItem> cachedItemInfo;
        protected bool serializeItemList = true;

        public UserOutfit(IEnumerable<UserItem> userItems)
        {
            items = new List<int>();
            // The input is copied into a new list, so later changes to the caller's collection do
            // not reach this outfit.
            cachedItemInfo = new List<UserItem>(userItems);

            for(int i = 0; i < cachedItemInfo.Count; ++i)
            {
                items.Add(cachedItemInfo[i].ItemTemplate.Id);
            }
        }

        public UserOutfit()
        {
            items = new List<int>();
            cachedItemInfo = new List<UserItem>();
        }

        public UserOutfit(int clientID)
            : this()
        {
            // The server ID stays 0 until Deserialize reads one.
            this.clientID = clientID;
        }

        public UserItem this[int index]
        {
            get { return cachedItemInfo[index]; }
        }

        public IEnumerator<UserItem> GetEnumerator()
        {
            return cachedItemInfo.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return cachedItemInfo.GetEnumerator();
        }

        public int ClientID
        {
            get { return clientID; }
        }

        public int ServerID
        {
            get { return serverID; }
        }

        public int Count
        {
            // Counts the ID list, while the indexer and enumeration read the cached items.
            get { return items.Count; }
        }

        public int MaxSize
        {
            // Fixed at 12 and not read from any settings.
            get { return 12; }
        }

        public bool SerializeItemList
        {
            get { return serializeItemList; }
            set { serializeItemList = value; }
        }

        public UserItem[] ToArray()
        {
            return cachedItemInfo.ToArray();
        }

        public int[] GetItemIDS()
        {
            // Builds the IDs from the cached items rather than returning the stored ID list.
            return cachedItemInfo.ConvertAll((a) => { return a.ItemTemplate.Id; }).ToArray();
        }
        
        public UserItem GetFirstItemOfType(MeshTemplateType type)
        {
            return cachedItemInfo.Find((a) => { return a.ItemTemplate.TemplateType == type; });
        }

        public bool HasItemOfType(MeshTemplateType type)
        {
            return cachedItemInfo.Exists((a) => { return a.ItemTemplate.TemplateType == type; } );
        }

        public UserItem GetSubItemType(ItemType type, int subtype)
        {
            return cachedItemInfo.Find((a) => { return a.ItemTemplate.Category == type && a.ItemTemplate.Subcategory == subtype; });
        }

        public bool Contains(UserItem item)
        {
            // Matches by template ID, so any item of the same template counts, not only this exact
            // instance.
            return this.Contains(item.ItemTemplate.Id);
        }

        public bool Contains(int itemID)
        {
            return items.Contains(itemID);
        }

        public bool ContainsWardrobeItem(int wardrobeId)
        {
            // Matches by wardrobe ID. Template-only items report -1, so asking for -1 matches any
            // of them.
            return cachedItemInfo.Find(x => x.WardrobeID == wardrobeId) != null;
        }

        public virtual void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.CLIENT_ID, clientID);
            serializer.WriteValue(JsonFields.SERVER_ID, serverID);

            // With the flag off, only the client and server IDs are written.
            if (SerializeItemList)
            {
                serializer.WriteValue(JsonFields.ITEMS_LIST, items);
            }
        }

        public virtual void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.CLIENT_ID, ref clientID);
            jsonObject.TrySetValue(JsonFields.SERVER_ID, ref serverID);

            // The cache is rebuilt from the items manager only when TrySetArray reports success;
            // otherwise the cached items are kept unchanged.
            if (jsonObject.TrySetArray(JsonFields.ITEMS_LIST, ref items))
            {
                UserItem[] itemInfo = Assets.ItemsManager.Instance.GetItemsById(items.ToArray());
                cachedItemInfo = new List<UserItem>(itemInfo);
            }            
        }
    }
}
