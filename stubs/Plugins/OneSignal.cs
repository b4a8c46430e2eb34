// Stand-in for the OneSignal push-notification plug-in: keeps the app id and the opened-handler
// it is given and prints that push started. No notification ever arrives.

public class OSNotificationOpenedResult { }

public static class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    // Records for tests.
    public static string AppId { get; private set; }
    public static NotificationOpened OpenedHandler { get; private set; }

    public static Builder StartInit(string appId)
    {
        AppId = appId;
        return new Builder();
    }

    public class Builder
    {
        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            OpenedHandler = handler;
            return this;
        }
        public void EndInit() { UnityEngine.Engine.Print("[OneSignal] push started for app " + AppId); }
    }
}
