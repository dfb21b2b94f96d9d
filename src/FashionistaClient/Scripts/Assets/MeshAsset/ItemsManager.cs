/*
 * Builds a UserItem for each item template and caches the results three ways: as a list, by
 * template id, and by category. A single instance registers itself as Instance in Awake. In Start
 * it subscribes to "ItemsDatabaseUpdated" and then does the first build, so lookups only return
 * data after Start has run. On each update event the caches are cleared and rebuilt, unless the
 * number of templates has stayed the same.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Backend.Assets;
using Foundation.Events;
using Fashionista.Database;
using Fashionista.Collections;

namespace Fashionista.Assets
{
	/// <summary>
	/// Manager responsible for caching items by their Id and item type
	/// </summary>
	public class ItemsManager : MonoBehaviour
	{
		/// <summary>
		/// Holds the UserItems in template order; stays null until SetupItems first runs and is
		/// replaced by a new list on every rebuild.
		/// </summary>
		private List<UserItem> itemList;

		/// <summary>
		/// Cached items by item id
		/// </summary>
		private Dictionary<int, UserItem> resourceById = new Dictionary<int, UserItem>();
		
		/// <summary>
		/// Cached items by item type
		/// </summary>
		private Dictionary<ItemType, List<UserItem>> resourceByItemType = new Dictionary<ItemType, List<UserItem>>();

		public static ItemsManager Instance { get; private set; } 
		
		// --------------------------------------
		// Unity MonoBehaviour Functions

		private void Awake()
		{
			// Only the first instance becomes Instance; any later one logs an error and removes
			// just this component, leaving its GameObject in place.
			if (Instance == null)
			{
				Instance = this;
				
				// Make sure this object is not destroyed
				if (gameObject.transform.parent == null)
				{
					// Unity keeps only root objects across scene loads, which is why the parent is
					// checked first.
					DontDestroyOnLoad(this);
				}
			}
			else
			{
				Debug.LogError ("[ItemsManager] Multiple instances detected!");
				Destroy(this);
				return;
			}
		}
		
		// Use this for initialization
		private void Start()
		{
			Setup();
		}
		
		private void Setup()
		{
            EventManager.Instance.Subscribe("ItemsDatabaseUpdated", OnItemDatabaseUpdate);
			SetupItems();
		}
		
		private void SetupItems()
		{
			ItemTemplate[] items = ItemModule.AllItemTemplates();
			itemList = new List<UserItem> (items != null ? items.Length : 0);
			
			// Create UserItems and cache them by id and by item type
			if (items != null)
			{
				for (int i = 0; i < items.Length; i++)
				{
					UserItem userItem = new UserItem(items[i]);

					itemList.Add(userItem);
					
					// Dictionary.Add throws on a repeated template Id, so every template id must
					// be unique.
					resourceById.Add(items[i].Id, userItem);
					
					ItemType itemType = items[i].Category;
					
					if (resourceByItemType.ContainsKey(itemType))
					{
						resourceByItemType[itemType].Add(userItem);
					}
					else
					{
						resourceByItemType.Add(itemType, new List<UserItem>() { userItem});
					}
				}
			}
		}

        private void OnItemDatabaseUpdate(EventBase e) {
			// Only the counts are compared: with 40 items cached and 40 templates in the module,
			// it returns early and keeps the old items.
			if (itemList != null && itemList.Count == ItemModule.NumItemTemplates())
			{
				return;
			}
			
			// Clearing first is required because SetupItems uses Add, which would throw on ids and
			// types that are already present.
			Clear();
			SetupItems();
        }
		
		private void Clear()
		{
			if (itemList != null)
			{
				itemList.Clear();
			}

			resourceById.Clear();
			resourceByItemType.Clear();
		}
		
		public UserItem GetItemById(int id)
		{
            UserItem temp = null;		
			if (resourceById.TryGetValue(id, out temp))
			{
				return temp;
			}

			Debug.LogErrorFormat("ItemsManager:GetItemById] Couldn't find item id : {0}", id);
			return null;
		}

		public UserItem[] GetItemsById(int[] ids)
		{
			UserItem[] temp_array = new UserItem[ids.Length];

			UserItem temp;
			
			for (int i = 0; i < ids.Length; i++)
			{
				if (resourceById.TryGetValue(ids[i], out temp))
				{
					temp_array[i] = temp;
				}
				else
				{
					// A missing id leaves a null at that index, so the result always has
					// ids.Length entries.
					Debug.LogErrorFormat("ItemsManager:GetItemsById2] Couldn't find item id : {0}", ids[i]);
				}
			}

			return temp_array;
		}

		public ReadOnlyCollection<UserItem> GetItemsByItemType(ItemType type)
		{
			List<UserItem> temp = null;
			
			if (resourceByItemType.TryGetValue(type, out temp))
			{
				// The read-only wrapper views the cached list itself, not a copy; an unknown type
				// gives null rather than an empty collection.
				return new ReadOnlyCollection<UserItem>(temp);
			}

			Debug.LogErrorFormat("ItemsManager:GetItemsByItemType] Couldn't find items of type {0}", type);
			return null;
		}

		public ReadOnlyCollection<UserItem> AllItems { get { return new ReadOnlyCollection<UserItem>(itemList); } }
	}
}
