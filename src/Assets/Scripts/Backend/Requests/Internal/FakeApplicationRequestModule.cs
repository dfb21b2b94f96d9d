using System;

namespace Backend.Requests.Internal
{
    public static class FakeApplicationRequestModule
    {
        // The build the fake backend knows as current unless a setting says otherwise: the client's own (see CheckVersionState)
        private const int CURRENT_BUILD = 10000;

        // The settings that choose the answer: the newest build announced, and the builds announced as unsupported (comma-separated; default none)
        private const string LATEST_VERSION_SETTING = "FASHIONISTA_LATEST_VERSION";
        private const string UNSUPPORTED_VERSIONS_SETTING = "FASHIONISTA_UNSUPPORTED_VERSIONS";

        public static BackendError Versions(string postJson, out string resultJson)
        {
            string latest = Environment.GetEnvironmentVariable(LATEST_VERSION_SETTING);
            int latestBuild = string.IsNullOrEmpty(latest) ? CURRENT_BUILD : int.Parse(latest);
            string unsupported = Environment.GetEnvironmentVariable(UNSUPPORTED_VERSIONS_SETTING) ?? string.Empty;
            int[] unsupportedBuilds = Array.ConvertAll(unsupported.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);

            var currentVersion = new ApplicationVersionsResultData.BuildData.CurrentVersionData(latestBuild, latestBuild);
            var unsupportedVersions = new ApplicationVersionsResultData.BuildData.UnsupportedVersionData(unsupportedBuilds, unsupportedBuilds);
            var builds = new ApplicationVersionsResultData.BuildData(currentVersion, unsupportedVersions);

            // The fake backend serves no downloadable resources
            var resultData = new ApplicationVersionsResultData(builds, null);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }
    }
}
