using System;

namespace Backend.Requests.Internal
{
    public static class FakeNewsRequestModule
    {
        // The setting that holds the administrative news; empty: there is none
        private const string ADMIN_NEWS_SETTING = "FASHIONISTA_ADMIN_NEWS";

        public static BackendError AdminNews(out string resultJson)
        {
            string news = Environment.GetEnvironmentVariable(ADMIN_NEWS_SETTING);
            if (string.IsNullOrEmpty(news))
            {
                resultJson = string.Empty;
                return BackendError.ResourceDoesNotExist;
            }

            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(new AdminNewsResultData(news), true);
            return BackendError.OK;
        }
    }
}
