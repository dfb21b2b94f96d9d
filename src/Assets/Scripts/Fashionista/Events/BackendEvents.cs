/*
 * Base event type for backend notifications, plus an event carrying the new internet connection
 * status.
 */
using Foundation.Events;
using Backend.Connectivity;
using Backend;

namespace Fashionista.Events
{
    public class BackendEventBase : EventBase
    {
        public BackendEventBase(string name)
            : base(name)
        {
        }

        public bool Failed
        {
            // Not virtual, and it returns false for every instance.
            get
            {
                return false;
            }
        }
    }

    public class ConnectionStatusChanged : BackendEventBase
    {
        public static string Name = "ConnectionStatusChanged";

        public ConnectionStatusChanged(InternetConnectionStatus status)
            : base(Name)
        {
            CurrentStatus = status;
        }

        /// <summary>
        /// Set once in the constructor; the private setter keeps handlers from changing it.
        /// </summary>
        public InternetConnectionStatus CurrentStatus { get; private set; }
    }
}
