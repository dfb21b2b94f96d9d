/*
 * Decodes WebP bytes on a thread-pool worker, so the calling thread only has to poll Done. Done
 * and the deferred-cleanup flag are read under a lock, because the worker writes them while the
 * main thread reads them. The decoded data passes to the result callback in FetchResult; otherwise
 * Cleanup frees it, and only once the worker has finished.
 */
using System;
using System.Threading;
using UnityEngine;

namespace Webp
{
    public class WebpDecodeJob : WebpJob
    {
        public WebpDecodeJob(WebpAsset asset, JobResultDelegate resultCallback)
            : base(WebpJobType.Decode, resultCallback)
        {
            // Keeps a reference to the asset's byte array, not to the asset.
            bytesToDecode = asset.ImageData;
        }

        public WebpDecodeJob(byte[] bytesToDecode, JobResultDelegate resultCallback)
            : base(WebpJobType.Decode, resultCallback)
        {
            this.bytesToDecode = bytesToDecode;
        }

        public override bool Done
        {
            get { lock (lockObject) { return done; } }
            protected set { lock (lockObject) { done = value; } }
        }

        private bool NeedsCleanup
        {
            get { lock (lockObject) { return needsCleanup; } }
            set { lock (lockObject) { needsCleanup = value; } }
        }

        public WebpDecodeResult DecodeResult
        {
            get { return decodeResult; }
        }

        private WebpDecodeResult decodeResult;
        private byte[] bytesToDecode;
        private bool done = false;
        private bool needsCleanup = false;
        private object lockObject = new object();

        /// <summary>
        /// Null or empty input fails at once with Error 1 and starts no worker. Otherwise Start
        /// returns right away and Done turns true later on the worker thread.
        /// </summary>
        public override void Start()
        {
            if (bytesToDecode == null || bytesToDecode.Length == 0)
            {
                Debug.LogError("[WebpDecodeJob] No bytes to decode");
                Error = 1;
                Done = true;
                return;
            }

            // Run decoding in a thread pool
            ThreadPool.QueueUserWorkItem(ThreadEntry);
        }

        /// <summary>
        /// Nulling decodeResult after the callback hands the data over to the receiver, so a later
        /// Cleanup does not free data still in use.
        /// </summary>
        public override void FetchResult()
        {
            if (resultCallback != null)
            {
                resultCallback(decodeResult);
            }
            decodeResult = null;
        }

        /// <summary>
        /// Only WebpInternalError is retried. The decode runs at most three times with 250 ms
        /// pauses between runs, so a lasting internal error costs about half a second before ending
        /// with Error 2. Any other failure stops at once with Error 2.
        /// </summary>
        private void ThreadEntry(System.Object state)
        {
            int retryCount = 0;
            WebpDecodeError decodeError;
            while ((decodeError = WebpUtility.Decode(bytesToDecode, out decodeResult)) == WebpDecodeError.WebpInternalError)
            {
                // Internal error
                if (++retryCount == 3)
                {
                    // Give up
                    break;
                }
                else
                {
                    // Sleep some time
                    Thread.Sleep(250);
                }
            }

            if (decodeError != WebpDecodeError.WebpSuccess)
            {
                Error = 2;
                Debug.LogErrorFormat("[WebpDecodeJob] Decode error {0}", decodeError);
            }
            // Done is set before the cleanup check, so the Cleanup called below takes its freeing
            // path instead of deferring again.
            Done = true;

            // Cleanup if job was cancelled and thread is finally done
            if (NeedsCleanup)
            {
                Cleanup();
            }
        }

        /// <summary>
        /// When called before the worker is done, it only sets NeedsCleanup, and the worker runs
        /// Cleanup itself when it finishes.
        /// </summary>
        public override void Cleanup()
        {
            if (Done)
            {
                // Free decode data
                if (decodeResult != null)
                {
                    WebpUtility.Free(decodeResult);
                    decodeResult = null;
                }

                bytesToDecode = null;
            }
            else
            {
                NeedsCleanup = true;
            }
        }
    }
}
