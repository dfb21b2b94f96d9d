/*
 * Holds the state of one pending Facebook SDK request and adapts the SDK's typed result callbacks
 * to one handler keyed by request id. FacebookRequest pairs an internal id, used as the manager's
 * dictionary key, with a data id that is handed back to the caller. FacebookCallback captures that
 * internal id so its share, graph and login delegates all forward to the same Action<int,
 * IResult>.
 */
using System;
using Facebook.Unity;

namespace Fashionista.Facebook.Internal
{
    class FacebookRequest
    {
        public IResult Result;
        public int DataId;
        public int InternalId;
        public RequestType Type;
        public FacebookRequestCallback Callback;

        public FacebookRequest()
        {
        }

        public FacebookRequest(int internalId, int id, RequestType type, FacebookRequestCallback callback)
        {
            this.InternalId = internalId;
            this.DataId = id;
            this.Type = type;
            this.Callback = callback;
            this.Result = null;
        }
    }

    class FacebookCallback
    {
        private int id;
        private Action<int, IResult> callback;

        public FacebookCallback(int id, Action<int, IResult> callback)
        {
            this.id = id;
            this.callback = callback;
        }

        public void ShareCallback(IShareResult result)
        {
            this.callback(this.id, result);
        }

        public void GraphCallback(IGraphResult result)
        {
            this.callback(this.id, result);
        }

        public void LoginCallback(ILoginResult result)
        {
            this.callback(this.id, result);
        }
    }
}
