// Stand-in for VoxelBusters NativePlugins local notifications: keeps the scheduled notifications; the host can launch the app from one with LaunchWith.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    [Flags]
    public enum NotificationType { BADGE = 1, SOUND = 2, ALERT = 4 }

    public enum eNotificationRepeatInterval { NONE }

    public class CrossPlatformNotification
    {
        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }

        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string TickerText { get; set; }
        }
    }

    public class NotificationService
    {
        public delegate void ReceivedNotificationResponse(CrossPlatformNotification _notification);

        public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;
        public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;

        public readonly Dictionary<string, CrossPlatformNotification> ScheduledNotifications = new Dictionary<string, CrossPlatformNotification>();
        private int lastID;

        public void RegisterNotificationTypes(NotificationType _notificationTypes) { }

        public string ScheduleLocalNotification(CrossPlatformNotification _notification)
        {
            string id = (++lastID).ToString();
            ScheduledNotifications[id] = _notification;
            Debug.Log("Notification " + id + " scheduled for " + _notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + ": " + _notification.AlertBody);
            return id;
        }

        public void CancelAllLocalNotification() { ScheduledNotifications.Clear(); }

        public void LaunchWith(CrossPlatformNotification _notification) { DidLaunchWithLocalNotificationEvent?.Invoke(_notification); }

        internal void Reset()
        {
            ScheduledNotifications.Clear();
            lastID = 0;
            DidLaunchWithLocalNotificationEvent = null;
            DidReceiveLocalNotificationEvent = null;
        }
    }
}
