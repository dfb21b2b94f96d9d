/*
 * Implements IRequest without a network: Execute starts a random countdown, Process is called each
 * frame until IsReady, then OnReady hands the stored JSON to the callback. Result reports OK in
 * every case.
 */
using UnityEngine;
using Newtonsoft.Json;
using Backend.Json;

namespace Backend.Requests {
    /// <summary>
    /// An implementation of the Request interface that completes with a predefined
    /// response after a short random delay.
    /// </summary>
    public class FakeRequest : IRequest {

        private string json_result;
        private RequestResultCallback callback;
        private RequestResult result;

        private int requestID;
        private float requestCompleteTime;

        #region IRequest implementation
        public FakeRequest(int requestID, string json_result, RequestResultCallback callback)
        {
            this.requestID = requestID;
            this.json_result = json_result;
            this.callback = callback;
        }
        public int RequestID
        {
            get
            {
                return requestID;
            }
        }
        public bool IsReady
        {
            get;
            private set;
        }
        public RequestError Result
        {
            get
            {
                return RequestError.OK;
            }
        }
        public string Response
        {
            get
            {
                return json_result;
            }
        }

        public void Execute()
        {
            // The nested range skews delays short: the inner draw picks an upper bound from 0.5 to
            // 2 seconds and the outer draw picks from 0.5 to that bound, so an inner 1.2 gives a
            // delay between 0.5 and 1.2.
            requestCompleteTime = Random.Range(0.5f, Random.Range(0.5f, 2.0f));
        }
        public void Process()
        {
            // Unscaled time keeps the countdown running when Time.timeScale is 0. If Execute was
            // never called the timer starts at 0 and the first Process completes.
            requestCompleteTime -= Time.unscaledDeltaTime;
            bool complete = requestCompleteTime <= 0.0f;

            if (complete)
            {
                RequestError error = RequestError.OK;
                result = new RequestResult(error, json_result);
                IsReady = true;
            }
        }
        public void Retry(float timeout)
        {
        }
        /// <summary>
        /// Does nothing until Process has marked the request ready; afterwards it fires the
        /// callback once and clears it, so repeated calls do not invoke it again.
        /// </summary>
        public void OnReady()
        {
            if (!IsReady)
                return;

            if (callback != null)
                callback(result);

            result = null;
            callback = null;
        }
        #endregion IRequest implementation
    }
}
