namespace Backend.Requests.Internal
{
    public static class FakeNewsRequestModule
    {
        public static BackendError AdminNews(out string resultJson)
        {
            // The fake backend has no administrative news to give
            resultJson = string.Empty;
            return BackendError.ResourceDoesNotExist;
        }
    }
}
