/*
 * Hides and shows scene objects while keeping their spot in the hierarchy. On hiding, SetActive
 * moves an object under a private root and leaves a disabled placeholder at its old parent and
 * sibling index; on showing, it moves the object back to that parent and takes the placeholder's
 * current index. Three dictionaries keyed by the managed object hold the parent, placeholder and
 * index. GarbageCollection drops entries whose placeholder is gone, and CleanUpObject releases one
 * object's entries. Awake builds the single shared instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fashionista.Game
{

    // Management class to avoid dirty state issue with transform parent/siblingindex/localposition aka manages active state without changing active state
    public class ActiveGameObjectManager : MonoBehaviour
    {
        /// <summary>
        /// Holding object for hidden items; created once in Awake, so SetActive needs Awake to have
        /// run first.
        /// </summary>
        private GameObject root;
        private Dictionary<GameObject, GameObject> parentMap = new Dictionary<GameObject, GameObject>();
        private Dictionary<GameObject, GameObject> siblingMap = new Dictionary<GameObject, GameObject>();
        private Dictionary<GameObject, int> siblingIndexMap = new Dictionary<GameObject, int>();


        public static ActiveGameObjectManager Instance { get; private set; }



        /// <summary>
        /// The first instance becomes Instance; a later one logs and destroys only this component,
        /// leaving its GameObject alive.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Debug.LogError("[ActiveGameObjectManagement] Already exists");
                Destroy(this);
                return;
            }

            if (root == null)
            {
                root = new GameObject("disabledGameObjectRoot");
            }
        }


        /// <summary>
        /// Activation restores a recorded placement, then clears the three entries; deactivation
        /// records the placement only when the object is active in the hierarchy and its parent is
        /// not the root. The plain SetActive at the end runs in every case past the null check.
        /// </summary>
        public void SetActive(GameObject gameObject, bool active)
        {
            if (gameObject == null)
            {
                Debug.LogError("[ActiveGameObjectManager:SetActive] gameObject is a null reference!");
                return;
            }

            if (active)
            {
                //clean references
                GameObject parent = parentMap.ContainsKey(gameObject) ? parentMap[gameObject] : null;
                if (parent)
                {
                    // The object goes back to its recorded parent only while it still sits under
                    // root; worldPositionStays false keeps its local position, rotation and scale
                    // values as they were.
                    if (gameObject.transform.parent.gameObject == root)
                    {
                        gameObject.transform.SetParent(parent.transform, false);
                    }
                    // The placeholder's index is read now, not at hide time, so siblings added or
                    // moved since then keep the object's relative position. The placeholder leaves
                    // the parent before SetSiblingIndex so that it no longer occupies a slot.
                    GameObject sibling = siblingMap[gameObject];
                    int siblingIndex = sibling.transform.GetSiblingIndex();
                    sibling.transform.SetParent(root.transform);
                    gameObject.transform.SetSiblingIndex(siblingIndex);
                    Destroy(sibling);
                }

                siblingMap.Remove(gameObject);
                parentMap.Remove(gameObject);
                siblingIndexMap.Remove(gameObject);
            }
            else
            {
                // An object already inactive in the hierarchy is only deactivated; no placement is
                // recorded and it is not moved.
                if (gameObject.activeInHierarchy)
                {
                    // Store old indexes
                    Transform parent = gameObject.transform.parent;
                    if (parent != null && parent.gameObject != root)
                    {
                        parentMap[gameObject] = parent.gameObject;
                        int siblingIndex = gameObject.transform.GetSiblingIndex();
                        siblingIndexMap[gameObject] = siblingIndex;
                        // The placeholder starts disabled and takes the object's exact index under
                        // the same parent.
                        var siblingGO = new GameObject("pooledDisabledGO");
                        siblingGO.SetActive(false);
                        siblingMap[gameObject] = siblingGO;
                        siblingGO.transform.SetParent(parent);
                        siblingGO.transform.SetSiblingIndex(siblingIndex);
                    }

                    // Clear transfrom caches
                    Transform rootTransform = root.transform;
                    Transform t = gameObject.transform;
                    t.SetParent(rootTransform, false);
                }
            }

            gameObject.SetActive(active);
        }


        /// <summary>
        /// Collects keys first and removes them after, since a Dictionary cannot change while being
        /// enumerated. A destroyed placeholder compares equal to null in Unity, which marks an
        /// entry as stale.
        /// </summary>
        public void GarbageCollection()
        {
            List<GameObject> toRemove = new List<GameObject>();

            foreach (var pair in siblingMap)
            {
                if (pair.Value == null)
                {
                    toRemove.Add(pair.Key);
                }
            }

            for (int i = 0; i < toRemove.Count; i++)
            {
                GameObject go = toRemove[i];
                siblingMap.Remove(go);
                // The managed object itself is destroyed only when both the parent and index
                // entries were present and removed.
                if (parentMap.Remove(go) && siblingIndexMap.Remove(go))
                {
                    Destroy(go);
                }
            }
        }

        /// <summary>
        /// Destroys the object's placeholder if one exists and forgets the object; the object
        /// itself and its parent are left as they are.
        /// </summary>
        public void CleanUpObject(GameObject go)
        {
            GameObject sibling;
            if (siblingMap.TryGetValue(go, out sibling))
            {
                Destroy(sibling);
            }

            siblingMap.Remove(go);
            parentMap.Remove(go);
            siblingIndexMap.Remove(go);
        }
    }
}
