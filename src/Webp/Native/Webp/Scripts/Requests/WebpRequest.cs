using System.Collections.Generic;

namespace Webp
{
    /** Makes a WebpResource by running its jobs one after another, a step each frame. */
    public abstract class WebpRequest
    {
        private List<WebpJob> jobs = new List<WebpJob>();
        private List<WebpRequestDelegate> callbacks = new List<WebpRequestDelegate>();
        private int jobIndex;
        private bool jobStarted;
        private WebpResource resource;

        protected WebpRequest(WebpResource resource)
        {
            this.resource = resource;
            resource.Request = this;
            Error = -1;
        }

        public bool Done { get; private set; }

        public bool Cancelled { get; private set; }

        /** -1 while no job has failed, else the error of the job that failed. */
        public int Error { get; private set; }

        protected void AddJob(WebpJob job)
        {
            jobs.Add(job);
        }

        public void RegisterCallback(WebpRequestDelegate callback)
        {
            callbacks.Add(callback);
        }

        /** Starts or polls the current job, and moves on to the next once it is done. */
        public void Process()
        {
            while (!Done)
            {
                var job = jobs[jobIndex];
                if (!jobStarted)
                {
                    jobStarted = true;
                    job.Start();
                }
                else if (!job.Done)
                {
                    job.Poll();
                }

                if (!job.Done)
                    return;

                if (job.Error != -1)
                {
                    Error = job.Error;
                    Done = true;
                    OnFailed();
                    return;
                }

                job.FetchResult();
                jobIndex++;
                jobStarted = false;
                if (jobIndex == jobs.Count)
                    Done = true;
            }
        }

        public void Cancel()
        {
            Cancelled = true;
            Done = true;
        }

        public void TriggerCallbacks()
        {
            for (int i = 0; i < callbacks.Count; i++)
                callbacks[i](resource);
        }

        public void Cleanup()
        {
            for (int i = 0; i < jobs.Count; i++)
                jobs[i].Cleanup();
            jobs.Clear();
            callbacks.Clear();

            if (resource != null && resource.Request == this)
                resource.Request = null;
            resource = null;
        }

        /** Called when a job failed: the resource gets a blank placeholder. */
        protected virtual void OnFailed()
        {
        }
    }
}
