// Stand-in for the local notification plugin (LocalNotification): no device here to show them; it holds the notifications
// that are scheduled and not cancelled.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Notification
    {
        public int Id;
        public long DelayInSeconds;
        public string Title;
        public string Message;
    }

    // Scheduled notifications by id; scheduling an id again replaces it.
    public static readonly Dictionary<int, Notification> Scheduled = new Dictionary<int, Notification>();

    static LocalNotification()
    {
        Engine.Resetting += () => Scheduled.Clear();
    }

    public static void SendNotification(int id, long delayInSeconds, string title, string message)
    {
        Scheduled[id] = new Notification { Id = id, DelayInSeconds = delayInSeconds, Title = title, Message = message };
    }

    public static void CancelNotification(int id)
    {
        Scheduled.Remove(id);
    }
}
