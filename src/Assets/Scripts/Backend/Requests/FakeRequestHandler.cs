using System.Collections.Generic;
using System.Globalization;
using Backend.Requests.Internal;

namespace Backend.Requests {
    /// <summary>
    /// The request handler of the fake backend: it answers each request with the Fake*RequestModule method
    /// of its name, wrapped the way the backend answers ("result" or the root object, or "error"),
    /// and hands it out as a FakeRequest. A name that has no fake method is not implemented.
    /// The state that a request may have changed is kept after it.
    /// </summary>
    public class FakeRequestHandler : IRequestHandler {

        private delegate BackendError FakeRequestMethod(string postJson, out string resultJson);

        private class FakeEndpoint
        {
            public FakeEndpoint(FakeRequestMethod method, bool answersAtRoot)
            {
                Method = method;
                AnswersAtRoot = answersAtRoot;
            }

            public FakeRequestMethod Method { get; private set; }

            /// <summary>
            /// Whether the backend answers this request with the result as the root object instead of under "result".
            /// </summary>
            public bool AnswersAtRoot { get; private set; }
        }

        private const string RESULT = "result";
        private const string ERROR = "error";

        private Dictionary<string, FakeEndpoint> endpoints = new Dictionary<string, FakeEndpoint>();

        public FakeRequestHandler()
        {
            Add(Endpoints.Application.VERSIONS, FakeApplicationRequestModule.Versions);

            Add(Endpoints.User.WHO_AM_I, FakeUserRequestModule.UserWhoAmI);
            Add(Endpoints.User.REGISTER_DEVICE, FakeUserRequestModule.UserRegisterDevice);
            Add(Endpoints.User.REGISTER_USERNAME, FakeUserRequestModule.UserRegisterUsername, true);
            Add(Endpoints.User.REPLACE_DEVICE_ID, FakeUserRequestModule.UserReplaceDeviceId, true);
            Add(Endpoints.User.ME, (string postJson, out string resultJson) => FakeUserRequestModule.UserMe(out resultJson));
            Add(Endpoints.User.SYNC, FakeUserRequestModule.UserSync);
            Add(Endpoints.User.PREFETCH, FakeUserRequestModule.UserPrefetch);
            Add(Endpoints.User.RESTORE, FakeUserRequestModule.UserRestore);
            Add(Endpoints.User.ADD_STAT, FakeUserRequestModule.UserAddStat, true);
            Add(Endpoints.User.CONNECT_FACEBOOK, FakeUserRequestModule.ConnectFacebook, true);
            Add(Endpoints.User.CONNECT_GAMECENTER, FakeUserRequestModule.ConnectGameCenter, true);
            Add(Endpoints.User.CONNECT_GOOGLE_PLAY, FakeUserRequestModule.ConnectGoolgePlay, true);
            Add(Endpoints.User.LIKE_USER, FakeUserRequestModule.UserLikeUser);

            Add(Endpoints.Friends.GET, (string postJson, out string resultJson) => FakeFriendRequestModule.FriendsGet(out resultJson));
            Add(Endpoints.Friends.RECOMMENDED, (string postJson, out string resultJson) => FakeFriendRequestModule.FriendsRecommended(out resultJson));
            Add(Endpoints.Friends.ADD, FakeFriendRequestModule.FriendsAdd);
            Add(Endpoints.Friends.REMOVE, FakeFriendRequestModule.FriendsRemove);
            Add(Endpoints.Friends.SEARCH, FakeFriendRequestModule.FriendsSearch);

            Add(Endpoints.Showcase.AVAILABLE_MODELS, (string postJson, out string resultJson) => FakeShowcaseRequestModule.ShowcaseGetAvailableModels(out resultJson));
            Add(Endpoints.Showcase.START, FakeShowcaseRequestModule.ShowcaseStart);
            Add(Endpoints.Showcase.COLLECT, FakeShowcaseRequestModule.ShowcaseCollect);
            Add(Endpoints.Showcase.NEW_EVENT, (string postJson, out string resultJson) => FakeShowcaseRequestModule.ShowcaseNewEvent(out resultJson), true);
            Add(Endpoints.Showcase.SHARE_FACEBOOK, FakeShowcaseRequestModule.ShowcaseShareFacebook);
            Add(Endpoints.Showcase.LIKES, FakeShowcaseRequestModule.ShowcaseLikes);

            Add(Endpoints.Feed.GET_BATCH, (string postJson, out string resultJson) => FakeFeedRequestModule.GetBatch(out resultJson));
            Add(Endpoints.Feed.SUBMIT, FakeFeedRequestModule.Submit);
            Add(Endpoints.Feed.GET_BATCH_BEAUTY, (string postJson, out string resultJson) => FakeFeedRequestModule.GetBatchBeauty(out resultJson));
            Add(Endpoints.Feed.SUBMIT_BEAUTY, FakeFeedRequestModule.SubmitBeauty);

            Add(Endpoints.Agency.GET_BATCH, (string postJson, out string resultJson) => FakeAgencyRequestModule.GetBatch(out resultJson));
            Add(Endpoints.Agency.SUBMIT, FakeAgencyRequestModule.Submit);
            Add(Endpoints.Agency.GET_RATED, (string postJson, out string resultJson) => FakeAgencyRequestModule.GetRated(out resultJson));
            Add(Endpoints.Agency.COLLECT, FakeAgencyRequestModule.Collect);

            Add(Endpoints.Collection.LAUNCH, FakeCollectionRequestModule.Launch);
            Add(Endpoints.Collection.COLLECT, FakeCollectionRequestModule.Collect);

            Add(Endpoints.Item.RECYCLE, FakeItemRequestModule.Recycle);
            Add(Endpoints.Item.UPGRADE, FakeItemRequestModule.Upgrade);

            Add(Endpoints.Payment.BUY_PACKAGE, FakePaymentRequestModule.BuyPackage);
            Add(Endpoints.Payment.REPORT_ERROR, FakePaymentRequestModule.ReportError);

            Add(Endpoints.News.ADMIN_NEWS, (string postJson, out string resultJson) => FakeNewsRequestModule.AdminNews(out resultJson));
            Add(Endpoints.Ad.POLL, FakeAdRequestModule.Poll);

            Add(Endpoints.Story.COLLECT, FakeStoryRequestModule.Collect);
        }

        private void Add(string name, FakeRequestMethod method, bool answersAtRoot = false)
        {
            endpoints[name] = new FakeEndpoint(method, answersAtRoot);
        }

        #region IRequestHandler implementation
        public RequestStatus Request(RequestParams requestParams, out IRequest request)
        {
            FakeEndpoint endpoint;
            if (!endpoints.TryGetValue(requestParams.Name, out endpoint))
            {
                request = new NotImplementedRequest(requestParams.RequestID, requestParams.Callback);
                return RequestStatus.NotImplemented;
            }

            string resultJson;
            BackendError error = endpoint.Method(requestParams.Json, out resultJson);
            FakeRequestDatabase.Save();

            request = new FakeRequest(requestParams.RequestID, CreateResponse(error, resultJson, endpoint.AnswersAtRoot), requestParams.Callback);
            return RequestStatus.OK;
        }
        #endregion IRequestHandler implementation

        /// <summary>
        /// Wraps a module's answer the way the backend sends it: an error code alone, or the result.
        /// </summary>
        private static string CreateResponse(BackendError error, string resultJson, bool answersAtRoot)
        {
            if (error != BackendError.OK)
            {
                return "{\"" + ERROR + "\":" + ((int)error).ToString(CultureInfo.InvariantCulture) + "}";
            }

            string result = string.IsNullOrEmpty(resultJson) ? "{}" : resultJson;
            if (answersAtRoot)
            {
                return result;
            }

            return "{\"" + RESULT + "\":" + result + "}";
        }
    }
}
