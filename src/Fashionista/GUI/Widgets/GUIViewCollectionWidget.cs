/*
 * Spawns one mannequin per outfit in a collection slot, parents each under a placement object, and
 * dresses it. Shutdown despawns every mannequin in spawnedModels.
 */
using System.Collections.Generic;

using Foundation.GUI;
using Fashionista.Assets;
using Fashionista.Collections;
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Game;

namespace Fashionista.GUI.Widgets
{
    public class GUIViewCollectionWidget : GUIWidgetBase
    {
        public List<GameObject> ModelListSmall;
        public List<GameObject> ModelList;

        /// <summary>
        /// Holds every mannequin SetupModels spawns, so Shutdown can return them to the
        /// AssetManager.
        /// </summary>
        private List<MeshDollAsset> spawnedModels = new List<MeshDollAsset>();

        private void Start()
        {
        }

        public void SetupModels(UserCollectionSlot outfits, int layer = 1)
        {
            // With 2 outfits, the dolls go under ModelListSmall[0] and [1]. With 3, they go under
            // ModelList[0..2]. With a single outfit, the doll goes under ModelList[1].
            List<GameObject> modelList = (outfits.NumOutfits == 2) ? ModelListSmall : ModelList;

            for (int i = 0; i < outfits.NumOutfits; ++i)
            {
                MeshDollAsset doll = AssetManager.Instance.SpawnMannequin("Mannequin" + i, true);

                // Place outfit around if there are 2 or 3, if there is only 1 use the default position
                var container = (outfits.NumOutfits == 1) ? ModelList[1].gameObject : modelList[i].gameObject;
                doll.transform.SetParent(container.transform);
                float scale = 370.0f;
                doll.transform.localScale = new Vector3(scale, 1, scale);
                // Each doll is placed at the same local offset in its container, so its position
                // comes only from the container.
                doll.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);

                doll.PrepareForUI(layer);

                spawnedModels.Add(doll);

                UserOutfit collectionData = outfits.AllOutfits[i];
                // Outfit i is applied to doll i, so the order of AllOutfits decides placement.
                doll.SetOutfit(collectionData.ToArray());
            }
        }

        public override void Shutdown()
        {
            base.Shutdown();

            for (int i = 0; i < spawnedModels.Count; i++)
            {
                var item = spawnedModels[i];
                AssetManager.Instance.DespawnAsset(item);
            }
        }
    }
}
