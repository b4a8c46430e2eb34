// Stand-in for the Ultimate Mobile / Mobile Native plug-ins (SA.Common.Pattern.Singleton, local
// notifications, native share, rate-us dialog). Nothing native is shown: calls are printed and
// kept; the rate dialog waits for Answer, which the Player's `answer CHOICE` line calls.
using System;
using System.Collections.Generic;

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance => instance ??= new T();
    }
}

public class UM_NotificationController
{
    // Record for tests: the notifications pending (CancelAllLocalNotifications empties it).
    public static readonly List<(string Title, string Message, int Seconds, int Id)> Scheduled = new List<(string, string, int, int)>();
    static int lastId;

    public void CancelAllLocalNotifications()
    {
        Scheduled.Clear();
        UnityEngine.Engine.Print("[Notifications] all cancelled");
    }

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        int id = ++lastId;
        Scheduled.Add((title, message, seconds, id));
        UnityEngine.Engine.Print($"[Notifications] #{id} in {seconds} s: {title} - {message}");
        return id;
    }
}

public static class UM_ShareUtility
{
    // Record for tests: every share asked.
    public static readonly List<(string Caption, string Message)> Shared = new List<(string, string)>();

    public static void ShareMedia(string caption, string message)
    {
        Shared.Add((caption, message));
        UnityEngine.Engine.Print("[Share] " + caption + " | " + message);
    }
}

public enum MNDialogResult { RATE, REMIND, DECLINED }

public class MobileNativeRateUs
{
    // The dialog on screen, if any (for the Player and tests).
    public static MobileNativeRateUs Open { get; private set; }

    public readonly string Title, Message, RateText, LaterText, DeclineText;
    public string AppleId { get; private set; }
    public string AndroidAppUrl { get; private set; }
    public event Action<MNDialogResult> OnComplete;

    public MobileNativeRateUs(string title, string message, string rate, string later, string decline)
    {
        Title = title; Message = message; RateText = rate; LaterText = later; DeclineText = decline;
    }

    public void SetAppleId(string id) { AppleId = id; }
    public void SetAndroidAppUrl(string url) { AndroidAppUrl = url; }

    public void Start()
    {
        Open = this;
        UnityEngine.Engine.Print($"[Dialog] {Title}: {Message} [RATE: {RateText}] [REMIND: {LaterText}] [DECLINED: {DeclineText}]");
    }

    // Answers the open dialog with the user's choice; false when no dialog is open.
    // RATE opens the store page, as the native dialog does.
    public static bool Answer(MNDialogResult choice)
    {
        var d = Open;
        if (d == null) return false;
        Open = null;
        UnityEngine.Engine.Print("[Dialog] answered " + choice);
        if (choice == MNDialogResult.RATE && !string.IsNullOrEmpty(d.AndroidAppUrl)) UnityEngine.Application.OpenURL(d.AndroidAppUrl);
        d.OnComplete?.Invoke(choice);
        return true;
    }
}
