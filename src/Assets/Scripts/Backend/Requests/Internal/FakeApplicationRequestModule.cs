namespace Backend.Requests.Internal
{
    public static class FakeApplicationRequestModule
    {
        // The build the fake backend knows as current: the client's own (see CheckVersionState). No build is unsupported.
        private const int CURRENT_BUILD = 10000;

        public static BackendError Versions(string postJson, out string resultJson)
        {
            var currentVersion = new ApplicationVersionsResultData.BuildData.CurrentVersionData(CURRENT_BUILD, CURRENT_BUILD);
            var unsupportedVersions = new ApplicationVersionsResultData.BuildData.UnsupportedVersionData(new int[0], new int[0]);
            var builds = new ApplicationVersionsResultData.BuildData(currentVersion, unsupportedVersions);

            // The fake backend serves no downloadable resources
            var resultData = new ApplicationVersionsResultData(builds, null);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }
    }
}
