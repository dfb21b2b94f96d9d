namespace Webp
{
    /** A reference counted resource made from a WebpAsset by a WebpRequest. */
    public abstract class WebpResource
    {
        private int refCount;

        protected WebpResource(WebpResourceType type, WebpAsset asset)
        {
            Type = type;
            Asset = asset;
        }

        public WebpResourceType Type { get; private set; }

        public WebpAsset Asset { get; private set; }

        /** The pending request that makes this resource; null once it is done. */
        public WebpRequest Request { get; internal set; }

        public void AddRef()
        {
            refCount++;
        }

        /** Releases one reference; returns true if it was the last one. */
        public bool Release()
        {
            if (--refCount > 0)
                return false;

            CancelRequest();
            OnRelease();
            return true;
        }

        /** Ready once its request is done (a request that failed leaves a blank placeholder). */
        public bool ReadyToRender(out int errorLevel)
        {
            errorLevel = 0;
            return Request == null;
        }

        /** Cancels and cleans up a pending request. */
        public virtual void Shutdown()
        {
            var request = Request;
            CancelRequest();
            if (request != null)
                request.Cleanup();
        }

        protected virtual void OnRelease()
        {
        }

        void CancelRequest()
        {
            if (Request != null)
                Request.Cancel();
        }
    }
}
