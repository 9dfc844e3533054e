// Stands in for the Unity engine: UnityEngine.Analytics (nothing is sent; every call answers Ok).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Unity's AnalyticsResult has further values, such as TooManyItems and InvalidData, which this
    /// stub lacks.
    /// </summary>
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }
    public enum Gender { Male, Female, Unknown }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) { return AnalyticsResult.Ok; }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserBirthYear(int birthYear) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserId(string userId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            return AnalyticsResult.Ok;
        }
    }
}
