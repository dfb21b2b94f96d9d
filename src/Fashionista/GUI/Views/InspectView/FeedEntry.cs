/*
 * Drives one feed entry in the inspect view. It swaps between a basic and an extended information
 * panel, shows the banner of the local player's matching showcase event as background, and spawns
 * doll models under preset anchor objects. Each SetupModels call appends its dolls to
 * spawnedModels until Clear despawns them and clears both information panels.
 */
namespace Fashionista.GUI.Other
{
    using Assets;
    using Game;
    using Helpers;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Users;
    using Webp;

    public class FeedEntry : MonoBehaviour
    {
        public BasicFeedInformation FeedInformation;
        public ExtendedFeedInformation ExtraFeedInformation;

        public WebpSpriteRenderer Background;

        public Button LikeButton;
        public Button DislikeButton;
        public Button LikeButton2;
        public Button DislikeButton2;
        public Button ToggleInformationButton;
        public Button ToggleInformationButton2;

        public List<GameObject> ModelListSmall;
        public List<GameObject> ModelList;

        /// <summary>
        /// Dolls spawned by SetupModels, kept so Clear can hand them back to AssetManager.
        /// </summary>
        List<MeshDollAsset> spawnedModels = new List<MeshDollAsset>();

        /// <summary>
        /// The entry starts with the basic panel shown and the extended one hidden, and both toggle
        /// buttons share one handler.
        /// </summary>
        private void Awake()
        {
            ActiveGameObjectManager.Instance.SetActive(FeedInformation.gameObject, true);
            ActiveGameObjectManager.Instance.SetActive(ExtraFeedInformation.gameObject, false);

            ToggleInformationButton.onClick.AddListener(ToggleExtraInformation);
            ToggleInformationButton2.onClick.AddListener(ToggleExtraInformation);
        }

        private void ToggleExtraInformation()
        {
            // The basic panel's own active flag decides the direction, so after a toggle the two
            // panels are in opposite states.
            if (FeedInformation.gameObject.activeSelf)
            {
                ActiveGameObjectManager.Instance.SetActive(FeedInformation.gameObject, false);
                ActiveGameObjectManager.Instance.SetActive(ExtraFeedInformation.gameObject, true);
            }
            else
            {
                ActiveGameObjectManager.Instance.SetActive(FeedInformation.gameObject, true);
                ActiveGameObjectManager.Instance.SetActive(ExtraFeedInformation.gameObject, false);
            }
        }

        public void SetupBackground(int showcaseID)
        {
            var player = UserManager.LocalPlayer;
            var playerShowcases = player.Showcases;
            var eventObject = playerShowcases.GetEventByShowcaseId(showcaseID);
            // When the showcase id matches no event of the local player, Background is left
            // unchanged.
            if (eventObject != null)
            {
                Background.ExternalSetImage(eventObject.UIBanner);
            }
        }

        public void SetupModels(User[] models, int layer = 3)
        {
            // Exactly two models use the small anchor list, and any other count uses ModelList.
            var parentList = models.Length == 2 ? ModelListSmall : ModelList;
            for (int i = 0; i < models.Length; ++i)
            {
                var modelData = models[i];
                // The spawn name joins the prefix, model name and index; for example, a model
                // named Star at index 2 gives "FeedModelTop Star2".
                var modelDoll = AssetManager.Instance.SpawnDoll("FeedModelTop " + models[i].Stats.Name + i, modelData.ActiveLookSlot);
                // A single model goes under the second anchor, ModelList[1]. For other counts,
                // model i goes under anchor i, so the chosen list needs at least as many entries
                // as there are models.
                if(models.Length == 1)
                {
                    modelDoll.transform.SetParent(ModelList[1].transform);
                }
                else
                {
                    modelDoll.transform.SetParent(parentList[i].transform);
                }

                float scale_mult = 370f;
                float y_mult = -150f;
                // Scales x and z by 370 and leaves y at 1, then lowers the doll 150 units in its
                // anchor's local space.
                modelDoll.transform.localScale = new Vector3(scale_mult, 1f, scale_mult);
                modelDoll.transform.localPosition = new Vector3(0f, y_mult, 0f);

                spawnedModels.Add(modelDoll);
            }
        }

        public void Clear()
        {
            for(int i = 0; i < spawnedModels.Count; ++i)
            {
                var model = spawnedModels[i];
                AssetManager.Instance.DespawnAsset(model);
            }
            // Emptying the list after despawning keeps a later Clear from despawning the same
            // dolls again.
            spawnedModels.Clear();

            FeedInformation.Clear();
            ExtraFeedInformation.Clear();
        }

        private void Update()
        {
        }
    }

}
