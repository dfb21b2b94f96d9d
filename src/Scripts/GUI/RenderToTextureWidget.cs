/*
 * Base class for UI widgets that are rendered into a Texture2D through RenderToTextureManager.
 * Initialize stores the callback, and StartRequest lets the subclass load assets before
 * registering the widget. CanRender moves from WaitingForAssets to WaitingForEndOfFrame once every
 * renderer and asset is ready. PrepareForRender then waits for the frame end, lets the subclass
 * lay out with PrepareUI, and marks the widget Ready. RenderDone or RenderCancelled hands the
 * texture (null on cancel) to the callback, despawns the pooled objects and assets, and unparents
 * the widget.
 */
using System.Collections;
using System.Collections.Generic;
using Fashionista.Assets;
using Fashionista.RenderToTexture;
using Foundation.GUI;
using Fashionista.Helpers;
using UnityEngine;
using Webp;

namespace Fashionista.GUI
{
    public abstract class RenderToTextureWidget : MonoBehaviour, IRenderToTexture, IResetable
    {
        protected enum State
        {
            None,
            Initializing,
            WaitingForAssets,
            WaitingForEndOfFrame,
            Ready,
            Done,
        }

        /// <summary>
        /// Every renderer listed here must report ReadyToRender before CanRender can succeed.
        /// </summary>
        [SerializeField] protected List<WebpRenderer> webpRenderers = new List<WebpRenderer>();
        /// <summary>
        /// Entries here must reach AssetStatus.Ready before rendering, and each one is despawned
        /// through AssetManager in Clear.
        /// </summary>
        protected List<UIAsset> assets = new List<UIAsset>();
        /// <summary>
        /// Each entry is returned to GUIManager's pool in Clear.
        /// </summary>
        protected List<IResetable> pooledObjects = new List<IResetable>();
        protected RenderToTextureWidget.State currentState;
        protected System.Action<Texture2D> textureCallback;

        protected abstract RenderToTextureSize TextureSize { get; }

        protected abstract string WidgetName { get; }
        protected abstract void InitializeAssets();
        protected abstract void PrepareUI(Vector2 textureSize);

        public virtual void Initialize(System.Action<Texture2D> callback)
        {
            textureCallback = callback;
            StartRequest();
        }

        protected void StartRequest()
        {
            // The state is Initializing while InitializeAssets and RequestRender run, and becomes
            // WaitingForAssets only after both return.
            currentState = State.Initializing;
            InitializeAssets();
            RenderToTextureManager.Instance.RequestRender(this);
            currentState = State.WaitingForAssets;
        }

        private IEnumerator WaitForEndOfFrame(Vector2 textureSize)
        {
            yield return new WaitForEndOfFrame();
            PrepareUI(textureSize);
            currentState = State.Ready;
        }

        /// <summary>
        /// A null texture means the render was cancelled, so the texture slot is released and the
        /// request cancelled before the callback. The callback runs before Clear, so the subclass's
        /// pooled content is still alive while the caller handles the texture.
        /// </summary>
        protected virtual void OnRequestDone(Texture2D texture)
        {
            if (texture == null)
            {
                RenderToTextureManager.Instance.ReleaseTexture(this);
                RenderToTextureManager.Instance.CancelRender(this);
            }

            textureCallback(texture);
            Clear();
            transform.SetParent(null, false);
        }

        private void Clear()
        {
            currentState = State.None;

            for (int i = 0; i < pooledObjects.Count; ++i)
            {
                GUIManager.Instance.DespawnResetable(pooledObjects[i]);
            }

            for (int i = 0; i < assets.Count; ++i)
            {
                AssetManager.Instance.DespawnAsset(assets[i]);
            }

            pooledObjects.Clear();
            assets.Clear();
        }

        /// <summary>
        /// Returns false at the first renderer that is not ready, carrying that renderer's error
        /// code. An asset that is not yet Ready also returns false, with error left at whatever the
        /// renderers set. A renderer that reports ready but sets a nonzero error still makes the
        /// final result false.
        /// </summary>
        private bool AssetsReady(out int error)
        {
            error = 0;

            for (int i = 0; i < webpRenderers.Count; ++i)
            {
                if (!webpRenderers[i].ReadyToRender(out error))
                {
                    return false;
                }
            }

            for (int i = 0; i < assets.Count; ++i)
            {
                if (assets[i].Status != AssetStatus.Ready)
                {
                    return false;
                }
            }

            return error == 0;
        }

        #region IRenderToTexture implementation

        string IRenderToTexture.UniqueName
        {
            get { return WidgetName; }
        }

        /// <summary>
        /// Returns true in two cases: on the call that finds the assets ready, which moves the
        /// state to WaitingForEndOfFrame, and whenever the state is Ready. Any error from
        /// AssetsReady is overwritten below. The reported error is 1 only when the state is past
        /// Ready, which means Done.
        /// </summary>
        bool IRenderToTexture.CanRender(out int error)
        {
            if (currentState == RenderToTextureWidget.State.WaitingForAssets && AssetsReady(out error))
            {
                currentState = RenderToTextureWidget.State.WaitingForEndOfFrame;
                return true;
            }

            error = currentState > State.Ready ? 1 : 0;
            return currentState == State.Ready;
        }

        void IRenderToTexture.RenderCancelled()
        {
            OnRequestDone(null);
        }

        bool IRenderToTexture.PrepareForRender(out Vector2 textureSize)
        {
            bool success = RenderToTextureManager.Instance.PrepareUIForRender(gameObject, this.transform as RectTransform, RenderToTextureScaleMode.None, out textureSize);

            if (success)
            {
                StartCoroutine(WaitForEndOfFrame(textureSize));
            }

            return success;
        }

        void IRenderToTexture.RenderDone(Texture2D texture)
        {
            OnRequestDone(texture);
        }

        RenderToTextureSize IRenderToTexture.TextureTargetSize()
        {
            return TextureSize;
        }

        #endregion

        #region IResetable implementation

        /// <summary>
        /// Used when the widget goes back to a pool. It despawns the content and then drops both
        /// the texture and any pending render request.
        /// </summary>
        void IResetable.Reset()
        {
            Clear();
            RenderToTextureManager.Instance.ReleaseTexture(this);
            RenderToTextureManager.Instance.CancelRender(this);
        }

        string IResetable.Name
        {
            get { return gameObject.name; }
        }

        GameObject IResetable.GameObject
        {
            get { return gameObject; }
        }

        #endregion
    }
}
