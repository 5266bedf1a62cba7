// Stand-in for the Adjust attribution SDK (com.adjust.sdk): nothing is sent anywhere; each tracked event's token is recorded in TrackedEvents.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public string eventToken { get; private set; }
    }

    public class Adjust
    {
        public static readonly List<string> TrackedEvents = new List<string>();

        static Adjust()
        {
            Engine.Resetting += () => TrackedEvents.Clear();
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            TrackedEvents.Add(adjustEvent.eventToken);
        }
    }
}
