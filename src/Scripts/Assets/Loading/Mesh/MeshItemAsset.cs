using UnityEngine;
using Backend.Assets;
using Fashionista.Collections;
using Webp;
using Fashionista.Animations;
using Fashionista.Helpers;

namespace Fashionista.Assets
{
    /// <summary>
    /// An asset that is invidually loaded for mix & match as one part of the player avatar.
    /// For example, player eyebrows, shirt, hair and similar may be their own assets depending on
    /// the template type.
    /// </summary>
    public class MeshItemAsset : MeshAsset
    {
        /// <summary>
        /// Serialized so a prefab can carry its template type; CreateBlank sets it directly
        /// instead.
        /// </summary>
        [SerializeField]
        private MeshTemplateType templateType;
        private WebpRenderer[] renderers;
        private Transform mainMesh;
        private Transform rootBone;

        public MeshTemplateType TemplateType => templateType;
        public WebpRenderer[] Renderers => renderers;
        public UserItem UserItem { get; private set; }

        private void Awake()
        {
            // The first WebpRenderer found becomes mainMesh, and CenterRootPosition centers on it.
            // Every Set* method below forwards to all renderers found here.
            renderers = GetComponentsInChildren<WebpRenderer>();
            if (renderers.Length > 0)
                mainMesh = renderers[0].transform;
            // rootBone may stay null, and then centering and restoring do nothing.
            AnimatorUtility.FindRootBone(gameObject, out rootBone);
            // The layer is captured once at Awake, so the restore methods return to the prefab's
            // own layer and not to whatever layer was set later.
            defaultLayer = gameObject.layer;
        }

        /// <summary>
        /// A blank item of a template whose mesh art is missing: one renderer without images.
        /// </summary>
        public static MeshItemAsset CreateBlank(string templateName, MeshTemplateType templateType)
        {
            // The child is built before AddComponent on purpose. On an active object, AddComponent
            // runs Awake at once, and Awake must already find the WebpRenderer.
            var blank = new GameObject(templateName);
            new GameObject("Mesh", typeof(SkinnedMeshRenderer), typeof(WebpRenderer)).transform.SetParent(blank.transform, false);
            var asset = blank.AddComponent<MeshItemAsset>();
            // Set after Awake has run, so Awake never sees the template type.
            asset.templateType = templateType;
            return asset;
        }

        public void SetupItem( UserItem item )
        {
            // A null item leaves the current UserItem, images and colors unchanged.
            if ( item == null )
                return;
                
            UserItem = item;
            var images = ImageManager.Instance.GetImagesData(item.ItemTemplate.Images);
            SetImages(images);
            SetColors(item.ItemTemplate.Colors);
        }

        public bool SetupFromAsset( MeshItemAsset asset )
        {
            // Both TemplateName and Name must match. A false return means no renderer was touched.
            if (asset.TemplateName != TemplateName || asset.Name != Name)
            {
                Debug.LogWarning("[MeshItemAsset] Asset mismatch");
                return false;
            }

            // Renderers are paired by index, so the source must have at least as many renderers as
            // this item.
            var colors = asset.Renderers;
            for ( int i = 0; i < renderers.Length; i++ )
                renderers[i].ExternalInheritFrom(colors[i]);

            return true;
        }

        public override void Shutdown()
        {
            // Cleared before the base shutdown so this item no longer refers to the user item.
            UserItem = null;
            base.Shutdown();
        }

        /// <summary>
        /// Sets the images of this item.
        /// </summary>
        /// <param name="images">An array of images, [ImageTemplate] class with the path of the image.</param>
        public void SetImages( ImageTemplate[] images )
        {
            // An item with no renderers ignores every setter silently.
            if( renderers == null || renderers.Length == 0 )
                return;

            for ( int i = 0; i < renderers.Length; i++ )
                renderers[i].ExternalSetImages(images);
        }

        /// <summary>
        /// Sets one of the item images at the given index position.
        /// </summary>
        /// <param name="index">Index of the image, could be 0, or 1.</param>
        /// <param name="image">Image object with the path of the image.</param>
        public void SetImage( int index, ImageTemplate image )
        {
            if( renderers == null || renderers.Length == 0 )
                return;
            
            for( int i = 0; i < renderers.Length; i++ )
                renderers[i].ExternalSetImage(index, image);
        }

        /// <summary>
        /// Sets all the colors of this item.
        /// </summary>
        /// <param name="colors">Array of colors.</param>
        public void SetColors( Color[] colors )
        {
            if ( renderers == null || renderers.Length == 0 )
                return;

            for (int i = 0; i < renderers.Length; i++)
                renderers[i].ExternalSetColors(colors);
         }

        /// <summary>
        /// Sets one of the color of this item at the given index.
        /// </summary>
        /// <param name="index">Index of hte color to set.</param>
        /// <param name="color">Color value.</param>
        public void SetColor(int index, Color color)
        {
            if (renderers == null || renderers.Length == 0)
                return;

            for (int i = 0; i < renderers.Length; i++)
                renderers[i].ExternalSetColor(index, color);
         }

        /// <summary>
        /// Sets all the variables of this item.
        /// </summary>
        /// <param name="values">Float array of variables values.</param>
         public virtual void SetVariables( float[] values )
         {
            if (renderers == null || renderers.Length == 0)
                return;

            for(int i = 0; i < renderers.Length; i++) {
                renderers[i].ExternalSetVariables(values);
            }
         }

        /// <summary>
        /// Sets a variable at the given index position.
        /// </summary>
        /// <param name="index">Index of the variable that needs to be changed.</param>
        /// <param name="value">New value.</param>
         public virtual void SetVariable( int index, float value )
         {
            if ( renderers == null || renderers.Length == 0 ) {
                return;
            }

            for ( int i = 0; i < renderers.Length; i++ )
                renderers[i].ExternalSetVariable(index, value);
         }

        /// <summary>
        /// Returns true if the asset is ready to be showned.
        /// </summary>
        /// <param name="error">Any error would be printed in logs and inside this out value.</param>
        /// <returns>True if the asset can be shown.</returns>
        public override bool ReadyToRender(out int error)
        {

            // Error 1 means no renderers. Otherwise the first renderer that is not ready supplies
            // the error code, and later renderers are not checked.
            if (renderers == null || renderers.Length == 0)
            {
                error = 1;
                return false;
            }

            for ( int i = 0; i < renderers.Length; i++ )
            {
                if ( !renderers[i].ReadyToRender(out error) )
                    return false;
            }


            error = 0;
            return true;
        }

        /// <summary>
        /// Change to UI presentation.
        /// </summary>
        public override void PrepareForUI( int renderSortingLayer = 1 )
        {
            // The early return needs both the same mode and the same sorting layer. Calling again
            // with a different layer re-applies everything.
            if( presentationMode == PresentationMode.UI && renderSortingLayer == this.renderSortingLayer )
                return;

            // Change presentation mode
            presentationMode = PresentationMode.UI;

            // Change LAYER
            GameObjectUtility.SetLayerRecursively(gameObject, LayerType.UI);

            // Change to the given renderer order
            GameObjectUtility.SetRenderSortingLayerRecursively(gameObject, renderSortingLayer);
            this.renderSortingLayer = renderSortingLayer;

            // Center avatar if it is needed
            CenterRootPosition();

        }

        /// <summary>
        /// Restoring the items after they are in a Canvas.
        /// </summary>
        public override void RestoreAfterUI()
        {
            // This only undoes PrepareForUI. Calling it in any other mode does nothing.
            if( presentationMode != PresentationMode.UI )
                return;

            GameObjectUtility.SetLayerRecursively(gameObject, defaultLayer);

            // The sorting layer always returns to 0, whatever it was before PrepareForUI.
            if ( renderSortingLayer != 0 )
            {
                GameObjectUtility.SetRenderSortingLayerRecursively(gameObject, 0);
                renderSortingLayer = 0;
            }

            RestoreRootPosition();

            presentationMode = PresentationMode.Default;
        }

        /// <summary>
        /// Change to dedicated Render Texture presentation, having the best lighting.
        /// </summary>
        public override void PrepareForRenderToTexture()
        {
            // Render-to-texture changes only the layer and the root position. The sorting layer is
            // left as it is.
            if (presentationMode == PresentationMode.RenderToTexture)
                return;
            presentationMode = PresentationMode.RenderToTexture;
            GameObjectUtility.SetLayerRecursively(gameObject, LayerType.RenderToTexture);
            CenterRootPosition();
        }

        /// <summary>
        /// Restore presentation after render texture.
        /// </summary>
        public override void RestoreAfterRenderToTexture()
        {
            if (presentationMode != PresentationMode.RenderToTexture)
                return;
            GameObjectUtility.SetLayerRecursively(gameObject, defaultLayer);
            RestoreRootPosition();
            presentationMode = PresentationMode.Default;
        }

        /// <summary>
        /// This cancels the main mesh's horizontal offset and keeps the root bone's height. For
        /// example, with mainMesh at (0.4, 1, -0.2), the root bone x becomes -0.4 and z becomes
        /// 0.2.
        /// </summary>
        private void CenterRootPosition()
        {
            if ( mainMesh && rootBone )
            {
                Vector3 pos = rootBone.localPosition;
                var p2 = mainMesh.localPosition;
                pos.x = -p2.x;
                pos.z = -p2.z;
                rootBone.localPosition = pos;
            }
        }

        /// <summary>
        /// Resets to the local origin, not to a saved position, so the root bone is expected to
        /// rest at zero.
        /// </summary>
        private void RestoreRootPosition()
        {
            if ( rootBone )
                rootBone.localPosition = Vector3.zero;
        }
    }
}
