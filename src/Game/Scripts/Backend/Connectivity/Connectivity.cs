using Foundation.Events;
using UnityEngine;
using Fashionista.Events;

namespace Backend.Connectivity
{
    /// <summary>
    /// Diagnostic class that checks internet connection by periodically going through a list of IP addresses then
    /// pinging them to retrieve round trip times. Timeouts trigger a connection change event. Also manages a state
    /// machine of current connection status and handles sending EventManager messages on different connection
    /// status changes. 
    /// </summary>
    public static class Connectivity
    {
        public static bool DEBUG_LOGGING = false;

        //IP Address to always ping since we know its going to be valid for most of the world
        private static readonly string[] PING_ADDRESS = { "8.8.8.8", "8.8.4.4" };

        /// <summary>
        /// Both values are seconds of Time.unscaledTime, so changing Time.timeScale does not slow
        /// the checks.
        /// </summary>
        private const float TIMEOUT = 5.0f; // 5 seconds
        private const float PING_INTERVAL = 60f; //how often we ping to check the connection

        public static InternetConnectionStatus Status { get { return currentStatus; } }
        /// <summary>
        /// Starts as None, so the first ping result always differs and fires
        /// ConnectionStatusChanged.
        /// </summary>
        private static InternetConnectionStatus currentStatus = InternetConnectionStatus.None;

        private static int ipAddressIndex = 0;
        private static Ping ping;
        private static bool IsPinging { get { return ping != null; } }

        private static float lastPingStartTime = 0;
        private static float lastPingTime = 0;

        /// <summary>
        /// Override the Connectivity class to set a specific status
        /// </summary>
        /// <param name="status">The status to set the connection status flag to</param>
        public static void ExternalSetConnectionStatus(InternetConnectionStatus status)
        {
            SetConnectionStatus(status);
            DestroyPing();
            //Force an immediate Ping so we don't need to wait for the ping interval to check again
            lastPingTime = 0;
            // With lastPingTime at 0, the next ping starts PING_INTERVAL seconds after this call.
            lastPingStartTime = Time.unscaledTime;
        }

        /// <summary>
        /// Sets the connection status a specific status and fire the eventManager event to let others know
        /// </summary>
        /// <param name="status">The status to set the connection status flag to</param>
        private static void SetConnectionStatus(InternetConnectionStatus status)
        {
            if (DEBUG_LOGGING)
                Debug.LogFormat("[Connectivity]: SetConnectionStatus: {0}", status);

            if (status != currentStatus)
            {
                //An event that other classes can listen for to handle connection change in their own ways if needed
                EventManager.Instance.Trigger(new ConnectionStatusChanged(status));
                currentStatus = status; //now update the status variable since we fired the event using the old status
            }
        }

        /// <summary>
        /// Called as often as possible (every tick). Checks if there is an active Ping process by checking the global
        /// variable ping and calling the HandlePingResults if there is. If there is not an active Ping process it will
        /// check if the last time it ran it has surpassed the PING_INTERVAL, and if it has it will call DoPing.
        /// </summary>
        public static void Update()
        {
            //Get current time, used to check Ping timeout as well as Ping Interval
            var currentTime = Time.unscaledTime;

            //Check if there is an active Ping process
            if (IsPinging)
            {
                // Ping.time is -1 until a reply arrives. A finished ping with -1 is left to the
                // timeout branch below.
                if (ping.isDone && ping.time >= 0)
                {
                    //did not timeout and returned an address, only way to know whether wifi or data enabled rn
                    SetConnectionStatus(InternetConnectionStatus.Connected);
                    lastPingTime = ping.time;

                    DestroyPing();
                }
                else if (currentTime - lastPingStartTime > TIMEOUT) //check time and see if we passed the timeout for this ping
                {
                    // Disconnected is reported on the first timeout, before the next address is
                    // tried.
                    SetConnectionStatus(InternetConnectionStatus.Disconnected); //timeout, distconected
                    lastPingTime = 0;

                    //Now go to next address in list
                    ipAddressIndex = (ipAddressIndex + 1) % PING_ADDRESS.Length;

                    //now we can check if we looped back around to the beginning
                    if (ipAddressIndex == 0) //we looped back around, all IP addresses timed out, can't connect :(
                    {
                        // The index is back at 0, so the next round starts with the first address
                        // after PING_INTERVAL.
                        DestroyPing();
                    }
                    else //didnt loop around yet, do next address ping
                    {
                        DoPing();
                    }
                }
            }
            else if (currentTime - (lastPingStartTime + lastPingTime) >= PING_INTERVAL)
            {
                DoPing();
            }
        }

        /// <summary>
        /// Starts a new ping process. Also gets the timestamp when called (Used for checking when a ping timed out)
        /// </summary>
        public static void DoPing()
        {
            DestroyPing();
            //Start a new ping with the current index of our IP address.
            if (DEBUG_LOGGING)
                Debug.LogFormat("[Connectivity]: Starting Ping to address: {0}", PING_ADDRESS[ipAddressIndex]);

            lastPingStartTime = Time.unscaledTime; //Set start ping time to the current time
            ping = new Ping(PING_ADDRESS[ipAddressIndex]);
        }

        /// <summary>
        /// Handles destroying any active ping object as well as setting to null
        /// </summary>
        private static void DestroyPing()
        {
            if (ping != null)
            {
                ping.DestroyPing();
                ping = null;
            }
        }
    }
}
