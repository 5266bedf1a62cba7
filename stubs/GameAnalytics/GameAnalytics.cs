// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): nothing is sent anywhere; each event is recorded
// in Events as one line in GameAnalytics' own "part:part:..." form, e.g. "Progression:Start:Normal:stage01:Level_0001".
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public static bool IsInitialized { get; private set; }

        public static readonly List<string> Events = new List<string>();

        static GameAnalytics()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                Events.Clear();
            };
        }

        public static void Initialize()
        {
            // Only sets the flag, and events are accepted whether or not it was called; the real
            // SDK's Initialize reads the project's GameAnalytics settings and sets the SDK up
            // before events are sent.
            IsInitialized = true;
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            // The receipt and signature are dropped here; the real SDK sends them with the
            // business event so the purchase can be validated.
            Record("Business", currency, amount.ToString(CultureInfo.InvariantCulture), itemType, itemId, cartType);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Record("Progression", progressionStatus.ToString(), progression01, progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Record("Progression", progressionStatus.ToString(), progression01, progression02, score.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Record("Progression", progressionStatus.ToString(), progression01, progression02, progression03);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Record("Progression", progressionStatus.ToString(), progression01, progression02, progression03, score.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewDesignEvent(string eventName)
        {
            Record("Design", eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("Design", eventName, eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("Resource", flowType.ToString(), currency, amount.ToString(CultureInfo.InvariantCulture), itemType, itemId);
        }

        private static void Record(params string[] parts)
        {
            Events.Add(string.Join(":", parts));
        }
    }
}
