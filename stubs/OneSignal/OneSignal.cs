// Stand-in for the OneSignal push SDK: records how the game set it up; no push service here, so no notification ever opens.
using System.Collections.Generic;
using UnityEngine;

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
    public const string kOSSettingsAutoPrompt = "kOSSettingsAutoPrompt";
    public const string kOSSettingsInAppLaunchURL = "kOSSettingsInAppLaunchURL";

    public enum OSInFocusDisplayOption
    {
        InAppAlert,
        Notification,
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    // What the game set up: the app id, its settings and its handler, once EndInit has been called.
    public static string AppId { get; private set; }
    public static Dictionary<string, bool> InitSettings { get; private set; }
    public static NotificationOpened NotificationOpenedHandler { get; private set; }
    public static bool IsInitialized { get; private set; }

    static OneSignal()
    {
        Engine.Resetting += () =>
        {
            inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
            AppId = null;
            InitSettings = null;
            NotificationOpenedHandler = null;
            IsInitialized = false;
        };
    }

    public static UnityBuilder StartInit(string appId)
    {
        return new UnityBuilder(appId);
    }

    public class UnityBuilder
    {
        private readonly string appID;
        private NotificationOpened notificationOpenedDelegate;
        private Dictionary<string, bool> iOSSettings;

        public UnityBuilder(string appId)
        {
            appID = appId;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            iOSSettings = settings;
            return this;
        }

        /// <summary>
        /// Only records the builder's values. The OneSignal SDK's EndInit starts the SDK and
        /// registers the device for push, but nothing is sent here, so the stored handler is never
        /// called.
        /// </summary>
        public void EndInit()
        {
            AppId = appID;
            InitSettings = iOSSettings;
            NotificationOpenedHandler = notificationOpenedDelegate;
            IsInitialized = true;
        }
    }
}
