/*
 * Carries one SystemTrayNotificationEventType, fixed by the constructor and read through
 * EventType; nothing can change it afterwards, so every subscriber of one raise sees the same
 * value.
 */
using System;

namespace Saturn
{
    /// <summary>
    /// What NotifyIconApp reports to the subscribers of OnStatusChanged.
    /// </summary>
    public enum SystemTrayNotificationEventType
    {
        Disposing,
        Hiding,
        Showing,
        StartingAnimation,
        StopingAnimation,
        IconChanged
    }

    public class SystemTrayNotificationEventArgs : EventArgs
    {
        private SystemTrayNotificationEventType eventType;

        public SystemTrayNotificationEventArgs(SystemTrayNotificationEventType type)
        {
            eventType = type;
        }

        public SystemTrayNotificationEventType EventType
        {
            get { return eventType; }
        }
    }
}
