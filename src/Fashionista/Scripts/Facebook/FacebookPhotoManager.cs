/*
 * Renders share photos one at a time from a FIFO queue of FacebookRequests and returns each
 * finished texture through a single callback set by Init. AddPhotoRequest starts work only when no
 * request is current; StartNextRequest clears the current one and dequeues the next, SetupRequest
 * spawns a render widget for it, and OnWidgetRenderDone reports the texture with a shutdown action
 * before moving on. A request that cannot be set up is skipped and the next one started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fashionista.Collections;
using Fashionista.Facebook.Internal;
using Fashionista.Game.Showcase;
using Foundation.GUI;
using Fashionista.GUI;
using Fashionista.Users;
using UnityEngine;

namespace Fashionista.Facebook.Internal
{
    [Serializable]
    class FacebookPhotoManager
    {
        private Queue<FacebookRequest> photoRequests = new Queue<FacebookRequest>();
        private Action<int, Texture2D, Action> textureCallback;

        /// <summary>
        /// Non-null while a request is being rendered; AddPhotoRequest uses it to decide whether to
        /// start at once.
        /// </summary>
        private FacebookRequest currentRequest;
        private FacebookRenderToTextureWidget currentWidget;

        /// <summary>
        /// Must run before any request is added, since OnWidgetRenderDone calls textureCallback
        /// without a null check.
        /// </summary>
        internal void Init(Action<int, Texture2D, Action> callback)
        {
            textureCallback = callback;
        }

        internal void AddPhotoRequest(FacebookRequest request)
        {
            photoRequests.Enqueue(request);
            if (currentRequest == null)
            {
                StartNextRequest();
            }
        }

        /// <summary>
        /// Clears currentRequest first, so with an empty queue the manager goes idle and the next
        /// AddPhotoRequest starts immediately.
        /// </summary>
        private void StartNextRequest()
        {
            this.Shutdown();

            if (photoRequests.Count > 0)
            {
                currentRequest = photoRequests.Dequeue();

                SetupRequest();
            }
        }

        private void SetupRequest()
        {
            FacebookRenderToTextureWidget renderToTextureWidget;
            switch (currentRequest.Type)
            {
                case RequestType.ShareShowcase:
                    // A showcase share needs the showcase event with this data id, its collection
                    // in Showcased status with outfits, and the shared look slot; any missing
                    // piece skips to the next request.
                    var showcaseEvent = ShowcaseManager.Instance.CurrentShowcaseEvents.FirstOrDefault(showcase => showcase.ShowcaseId == currentRequest.DataId);
                    var collectionSlot = showcaseEvent == null ? null : UserManager.LocalPlayer.GetCollectionByServerId(showcaseEvent.CollectionId);

                    if (collectionSlot == null || collectionSlot.CollectionStatus != CollectionStatus.Showcased || collectionSlot.AllOutfits == null)
                    {
                        Debug.LogErrorFormat("[FacebookPhotoManager:SetupRequest] Error in finding usable collection {0} for photo, request type {1}",
                            currentRequest.DataId, currentRequest.Type);
                        this.StartNextRequest();
                        break;
                    }

                    var look = ShowcaseManager.Instance.FBSharedLookSlot;
                    if (look == null)
                    {
                        Debug.LogErrorFormat("[FacebookPhotoManager:SetupRequest] Error in finding lookslot for photo, id: {0}, request type {1}",
                            currentRequest.DataId, currentRequest.Type);
                        this.StartNextRequest();
                        break;
                    }

                    bool isMerged = false;
                    // Beauty runways render a polaroid widget, runways a merged doll widget; any
                    // other event type is skipped.
                    if (showcaseEvent.Type == ShowcaseEventType.BeautyRunway)
                    {
                        // Beauty
                        renderToTextureWidget = GUIManager.Instance.SpawnFacebookPoloroidWidget();
                    }
                    else if (showcaseEvent.Type == ShowcaseEventType.Runway)
                    {
                        // Outfit
                        renderToTextureWidget = GUIManager.Instance.SpawnFacebookDollWidget();
                        isMerged = true;
                    }
                    else
                    {
                        Debug.LogErrorFormat("[FacebookPhotoManager:SetupRequest] Not supported type for photo, request type {0}", currentRequest.Type);
                        this.StartNextRequest();
                        return;
                    }

                    renderToTextureWidget.SetLookslot(look, isMerged);
                    renderToTextureWidget.Initialize(OnWidgetRenderDone);

                    currentWidget = renderToTextureWidget;
                    break;
                // Only ShareShowcase is rendered; every other type moves straight on to the next
                // request.
                default:
                    this.StartNextRequest();
                    break;
            }
        }

        private void OnWidgetRenderDone(Texture2D texture)
        {
            // On a null texture the widget is released here and the callback gets a null texture
            // and a null shutdown action.
            if(texture == null)
            {
                this.ShutdownRenderToTexture(currentWidget);
                textureCallback(currentRequest.InternalId, null, null);
                this.StartNextRequest();
                return;
            }

            // Captured before StartNextRequest, which can replace currentWidget while the receiver
            // still has to release this widget later.
            var finishedWidget = currentWidget;
            textureCallback(currentRequest.InternalId, texture, () => this.ShutdownRenderToTexture(finishedWidget));

            this.StartNextRequest();
        }

        private void ShutdownRenderToTexture(FacebookRenderToTextureWidget widget)
        {
            GUIManager.Instance.DespawnResetable(widget);
        }

        private void Shutdown()
        {
            // Only clears the current request; widgets are released through
            // ShutdownRenderToTexture.
            if (currentRequest == null)
            {
                return;
            }
            currentRequest = null;
        }
    }
}
