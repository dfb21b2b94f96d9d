/*
 * Swaps a mesh doll for a loading indicator while the doll is not ready to render. Awake
 * instantiates the loader prefab as a hidden child. Once SetUseLoader(true) is called,
 * UpdateStates polls meshDoll.ReadyToRender every frame. When the doll is ready it keeps the doll
 * shown and the loader hidden, and the reverse otherwise. The two showing flags remember what was
 * last applied, so Show and Hide run only when readiness changes. PrepareForUI and RestoreAfterUI
 * move the whole hierarchy to the UI layer and back. Like the polling, they act only while
 * UseLoader is true.
 */
using Fashionista.Assets;
using Fashionista.Game;
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers
{
    //-----------------------------------------------------------------------------
    //-----------------------------------------------------------------------------
    public class MeshDollGUILoader : MonoBehaviour
    {
        [SerializeField] private MeshDollAsset      meshDoll;
        [SerializeField] private GameObject         loaderPrefab;

        private GameObject  loader;
        private bool        useLoader = false;
        /// <summary>
        /// These record what this component last applied, so UpdateStates calls Show or Hide only
        /// on a change rather than every frame.
        /// </summary>
        private bool        isLoaderShowing = false;
        private bool        isDollShowing = false;
        /// <summary>
        /// Layer captured in Awake, before any PrepareForUI call, so RestoreAfterUI can return to
        /// it.
        /// </summary>
        private int         defaultLayer;

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public bool UseLoader
        {
            // True only after SetUseLoader(true) and a successful Awake. While it is false,
            // polling, HideAll and the layer methods do nothing.
            get { return this.useLoader && this.loader != null && this.meshDoll != null; }
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void Awake()
        {
            // Both references are required. Without them the object disables itself and loader
            // stays null, which keeps UseLoader false.
            if (this.meshDoll == null || this.loaderPrefab == null)
            {
                ActiveGameObjectManager.Instance.SetActive(this.gameObject, false);
                Debug.LogError("[MeshDollGUILoader] Loader is not setup. Disabling...");
                return;
            }

            // Awake runs before OnEnable, so the loader exists by the time OnEnable calls HideAll
            // and UpdateStates.
            this.loader = GameObject.Instantiate(this.loaderPrefab);
            this.loader.transform.SetParent(this.transform, false);
            ActiveGameObjectManager.Instance.SetActive(this.loader, false);

            this.defaultLayer = this.gameObject.layer;
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void OnEnable()
        {
            // Both are hidden and the flags cleared, then UpdateStates shows whichever one
            // readiness calls for. This keeps the flags matching the scene after re-enabling.
            this.HideAll();
            this.UpdateStates();
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void OnDisable()
        {
            this.HideAll();
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void SetUseLoader(bool use)
        {
            this.useLoader = use;
            // Turning loading off shows the doll unconditionally, whether or not it is ready.
            // Turning it on hides both first and lets UpdateStates choose.
            if (!this.useLoader)
            {
                this.HideLoader();
                this.ShowDoll();
            }
            else
            {
                this.HideAll();
            }

            this.UpdateStates();
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void Update()
        {
            this.UpdateStates();
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void UpdateStates()
        {
            if (!this.UseLoader)
            {
                return;
            }

            int missingItems;
			bool readyToRender = meshDoll.ReadyToRender(out missingItems);

            // Example: after HideAll, a doll that is not ready stays hidden and the loader is
            // shown. Once ReadyToRender returns true, the next call shows the doll and hides the
            // loader.
            if(this.isDollShowing)
            {
                if(!readyToRender)
                {
                    this.HideDoll();
                }
            }
            else
            {
                if(readyToRender)
                {
                    this.ShowDoll();
                }
            }

            if (this.isLoaderShowing)
            {
                if (readyToRender)
                {
                    this.HideLoader();
                }
            }
            else
            {
                if (!readyToRender)
                {
                    this.ShowLoader();
                }
            }
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void HideAll()
        {
			// Does nothing while loading is off, so disabling the component then leaves the doll
			// as it was.
			if (!this.UseLoader)
			{
				return;
			}

            this.HideLoader();
            this.HideDoll();
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void HideLoader()
        {
            if (this.loader == null)
            {
                return;
            }

            if (this.loader.activeSelf)
            {
                ActiveGameObjectManager.Instance.SetActive(loader, false);
            }

            this.isLoaderShowing = false;
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void ShowLoader()
        {
            // No null check is needed here: this is reached only from UpdateStates, after
            // UseLoader has confirmed the loader exists.
            if (!this.loader.activeSelf)
            {
                ActiveGameObjectManager.Instance.SetActive(loader, true);
            }

            this.isLoaderShowing = true;
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void HideDoll()
        {
            if (this.loader == null || this.meshDoll == null)
            {
                return;
            }

            this.meshDoll.HideDoll();
            this.isDollShowing = false;
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void ShowDoll()
        {
            this.meshDoll.ShowDoll();
            this.isDollShowing = true;
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void PrepareForUI(int renderSortingLayer = 1)
        {
            if (!this.UseLoader)
            {
                return;
            }

            // Layer and sorting layer are applied to every object under this one, the loader child
            // included.
            GameObjectUtility.SetLayerRecursively(this.gameObject, LayerType.UI);
            GameObjectUtility.SetRenderSortingLayerRecursively(this.gameObject, renderSortingLayer);
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void RestoreAfterUI()
        {
            if (!this.UseLoader)
            {
                return;
            }

            GameObjectUtility.SetLayerRecursively(this.gameObject, defaultLayer);
            // The layer returns to the value saved in Awake, while the sorting layer is set to 0.
            GameObjectUtility.SetRenderSortingLayerRecursively(this.gameObject, 0);
        }
    }
}
