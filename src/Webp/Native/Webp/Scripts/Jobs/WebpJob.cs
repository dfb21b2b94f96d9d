/*
 * Base for the steps of the WebP loading pipeline: Start begins the work, Poll checks progress,
 * FetchResult passes the outcome to resultCallback and Cleanup releases references.
 */
namespace Webp
{
    public class WebpJob
    {
        public WebpJob(WebpJobType type, JobResultDelegate resultCallback)
        {
            Type = type;
            // -1 means no error; the subclasses set positive codes on failure.
            Error = -1;
            Done = false;
            this.resultCallback = resultCallback;
        }

        public WebpJobType Type { get; private set; }

        public int Error { get; protected set; }

        public virtual bool Done { get; protected set; }

        protected JobResultDelegate resultCallback;

        public virtual void Start() { }

        public virtual void Poll() { }

        public virtual void FetchResult() { }

        public virtual void Cleanup() { }
    }
}
