namespace Backend.Requests.Internal
{
    public static class FakeAdRequestModule
    {
        public static BackendError Poll(string postJson, out string resultJson)
        {
            // The ad networks report no watched ads to the fake backend, so there is no reward to give
            resultJson = string.Empty;
            return BackendError.AdsNotFound;
        }
    }
}
