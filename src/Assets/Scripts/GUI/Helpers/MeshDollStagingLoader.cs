/*
 * Shows a loading indicator over a mesh doll while the doll reports staging items, without hiding
 * the doll itself. Awake instantiates the loader prefab as a hidden child and sets Initialized.
 * After SetUseLoader(true), Update asks meshDoll.CheckStagingItems each frame and shows the loader
 * exactly while it returns true. ShowLoader caches the last state, so the loader is toggled only
 * on changes. PrepareForUI and RestoreAfterUI switch the hierarchy's layers only while UseStaging
 * holds.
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
    public class MeshDollStagingLoader : MonoBehaviour
    {
        [SerializeField] private MeshDollAsset      meshDoll;
        [SerializeField] private GameObject         loaderPrefab;

		public bool			Initialized		{get; private set;}
		/// <summary>
		/// Needs both the flag set through SetUseLoader and a successful Awake.
		/// </summary>
		public bool			UseStaging		{get {return this.useStaging && Initialized;}}
		
        private GameObject  loader;
        private bool        useStaging = false;
        private bool        isLoaderShowing = false;
        private int         defaultLayer;

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void Awake()
        {
            if (this.meshDoll == null || this.loaderPrefab == null)
            {
                // With a missing reference the component disables its object and stays
                // uninitialised, so UseStaging remains false and Update returns at once.
                this.Initialized = false;
                ActiveGameObjectManager.Instance.SetActive(this.gameObject, false);
                Debug.LogError("[MeshDollGUILoader] Loader is not setup. Disabling...");
                return;
            }

            this.loader = GameObject.Instantiate(this.loaderPrefab);
            this.loader.transform.SetParent(this.transform, false);
			ActiveGameObjectManager.Instance.SetActive(this.loader, false);

            this.defaultLayer = this.gameObject.layer;
            this.Initialized = true;
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void OnEnable()
        {
            // The loader is hidden whenever the component is enabled or disabled. If staging items
            // remain, Update shows it again on the next frame.
            this.ShowLoader(false);
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void OnDisable()
        {
			this.ShowLoader(false);
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void SetUseLoader(bool use)
        {
            this.useStaging = use;
			// Turning staging on does not show the loader immediately; Update decides on its next
			// run.
			if(!this.useStaging)
			{
				this.ShowLoader(false);
			}
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void Update()
        {
            if (!this.UseStaging)
            {
                return;
            }

			bool hasStagingItems = this.meshDoll.CheckStagingItems();
            this.ShowLoader(hasStagingItems);
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        private void ShowLoader(bool show)
        {
			// Skips when the requested state is already applied, so repeated true results from
			// Update activate the loader only once. It also skips when no loader was created.
			if(this.loader == null || this.isLoaderShowing == show)
            {
                return;
            }

            ActiveGameObjectManager.Instance.SetActive(loader, show);
			this.isLoaderShowing = show;
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void PrepareForUI(int renderSortingLayer = 1)
        {
            if (!this.UseStaging)
            {
                return;
            }

            GameObjectUtility.SetLayerRecursively(this.gameObject, LayerType.UI);
            GameObjectUtility.SetRenderSortingLayerRecursively(this.gameObject, renderSortingLayer);
        }

        //-----------------------------------------------------------------------------
        //-----------------------------------------------------------------------------
        public void RestoreAfterUI()
        {
            if (!this.UseStaging)
            {
                return;
            }

            // Returns the hierarchy to the layer captured in Awake and resets the sorting layer to
            // 0.
            GameObjectUtility.SetLayerRecursively(this.gameObject, defaultLayer);
            GameObjectUtility.SetRenderSortingLayerRecursively(this.gameObject, 0);
        }
    }
}
