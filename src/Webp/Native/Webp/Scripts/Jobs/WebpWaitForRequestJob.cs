/*
 * Holds a pipeline step until another WebpRequest is done, and carries no data of its own.
 */
using UnityEngine;

namespace Webp
{
    public class WebpWaitForRequestJob : WebpJob
    {
        WebpRequest pendingRequest;

        public WebpWaitForRequestJob(WebpRequest pendingRequest, JobResultDelegate resultCallback)
            : base(WebpJobType.WaitForRequest, resultCallback)
        {
            this.pendingRequest = pendingRequest;
        }

        public override void Start()
        {
            // With no request, the job is done at once.
            if (pendingRequest == null)
            {
                // Nothing to wait for
                Done = true;
            }
        }

        public override void Poll()
        {
            if (pendingRequest.Done)
            {
                // Any request Error other than -1 counts as failure and gives this job Error 1.
                if (pendingRequest.Error != -1)
                {
                    Error = 1;

                    Debug.LogError("[WebpWaitForRequestJob] Depending request failed");
                }
                Done = true;
            }
        }

        public override void FetchResult()
        {
            if (resultCallback != null)
            {
                // Passes null, since the job only gates the next step.
                resultCallback(null);
            }
        }

        public override void Cleanup()
        {
            pendingRequest = null;
        }
    }
}
