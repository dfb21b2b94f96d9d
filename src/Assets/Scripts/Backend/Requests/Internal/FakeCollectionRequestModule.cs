using System;
using Fashionista.Collections;
using Fashionista.Game;

namespace Backend.Requests.Internal
{
    public static class FakeCollectionRequestModule
    {
        public static BackendError Launch(string postJson, out string resultJson)
        {
            var launchData = Backend.Serialization.SerializedObject.DeserializeString<CollectionLaunchSendData>(postJson);
            resultJson = string.Empty;

            // The collection has to be registered
            var player = FakeRequestDatabase.Player;
            if (player == null || player.GetCollectionByServerId(launchData.CollectionServerId) == null)
            {
                return BackendError.ResourceDoesNotExist;
            }

            // Launching brings fame by the player's level
            int fame = (int)(GameSettings.CollectionSettings.FameGainBase + GameSettings.CollectionSettings.FameGainMultiplyer * player.Stats.FameLevel);

            var resultData = new CollectionLaunchResultData(launchData.CollectionServerId, fame);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }

        public static BackendError Collect(string postJson, out string resultJson)
        {
            var collectData = Backend.Serialization.SerializedObject.DeserializeString<CollectionCollectSendData>(postJson);
            resultJson = string.Empty;

            var player = FakeRequestDatabase.Player;
            CollectionLaunch launch = player != null ? Array.Find(player.GetLaunchedCollections(), a => a.CollectionServerID == collectData.CollectionServerId) : null;
            if (launch == null)
            {
                return BackendError.CollectionNotLaunched;
            }

            if (launch.HasCollectionEnded())
            {
                return BackendError.LaunchedCollectionExpired;
            }

            // The revenue of the launched collection, by its likes
            var resultData = new CollectionCollectResultData(collectData.CollectionServerId, launch.CalculateRevenue(), BackendError.OK);
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(resultData, true);
            return BackendError.OK;
        }
    }
}
