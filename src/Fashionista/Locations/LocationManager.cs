/*
 * Spawns named location prefabs, parents each one under a canvas fetched from CanvasManager, and
 * records it by name so that later lookups and removals use the same name. DestroyLocation pairs
 * Destroy with ReturnCanvas(0), which matches the FetchCanvas(0) done at spawn.
 */
using Foundation;
using System.Collections.Generic;
using UnityEngine;
using Foundation.GUI;
using Foundation.Spawn;

namespace Fashionista.Locations
{
    public class LocationManager : FactoryBase
    {
        public static LocationManager Instance { get; private set; }

        private Dictionary<string, GameObject> locations = new Dictionary<string, GameObject>();

        /// <summary>
        /// The first instance becomes the singleton. A later one removes only this component, not
        /// its GameObject, and skips base.Awake.
        /// </summary>
        protected override void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                // Unity's DontDestroyOnLoad works only on root objects, so a parented manager
                // lives and dies with its scene.
                if (gameObject.transform.parent == null)
                {
                    DontDestroyOnLoad(this);
                }
            }
            else
            {
                Debug.LogError("[LocationManager] Duplicated instance detected!");
                Destroy(this);
                return;
            }

            base.Awake();
        }

        public GameObject SpawnLocation(string name, Vector3 position, Quaternion rotation)
        {
            var go =  Instance.SpawnPrefab(name, position, rotation);
            go.transform.SetParent(CanvasManager.Instance.FetchCanvas(0).transform, false);

            if (go)
            {
                // Dictionary.Add throws when the name is already present, so a location must be
                // destroyed before the same name is spawned again.
                locations.Add(name, go);
                return go;
            }

            return go;
        }

        public void DestroyLocation(string locationName)
        {
            var go = GetLocation(locationName);
            if (go)
            {
                Destroy(go);
                locations.Remove(locationName);
                CanvasManager.Instance.ReturnCanvas(0);
            }
        }

        public GameObject GetLocation(string locationName)
        {
            GameObject go = null;
            if (locations.TryGetValue(locationName, out go))
            {
               return go; 
            }

            return null;
        }

        public void DestroyAllLocations()
        {
            foreach (var element in locations)
            {
                Destroy(element.Value);
            }

            locations.Clear();
        }
    }
}
