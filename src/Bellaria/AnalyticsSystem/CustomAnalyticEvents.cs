/*
 * Forwards custom events, user gender and birth year, and purchase receipts to Unity Analytics.
 * Every public method returns without sending anything when not running on a mobile platform, so
 * editor and desktop sessions report nothing.
 */
using BestHTTP.JSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;


namespace Bellaria.AnalyticsSystem
{
    public class CustomAnalyticEvents
    {
        public static void SendCustomData(string customEventName, Dictionary<string, object> eventData)
        {
            if (!Application.isMobilePlatform)
                return;
            Analytics.CustomEvent(customEventName, eventData);
        }

        public static void SendCustomData(string customEventName,string param, string value)
        {
            if (!Application.isMobilePlatform)
                return;
            Analytics.CustomEvent(customEventName, new Dictionary<string, object>() { { param, value } });
        }

        public static void SendUserAtributes(string gender, string date)
        {
            if (!Application.isMobilePlatform)
                return;

            if (gender != null)
            {
                // Female is tested first because any string containing "emale" also contains
                // "ale". So "Female" gives Female, "Male" gives Male, and "Other" gives Unknown. A
                // null gender sends no gender.
                if (gender.Contains("emale"))
                {
                    Analytics.SetUserGender(Gender.Female);
                }
                else if (gender.Contains("ale"))
                {
                    Analytics.SetUserGender(Gender.Male);
                }
                else
                {
                    Analytics.SetUserGender(Gender.Unknown);
                }
            }

            if (date != null)
            {
                // The third slash-separated field is read as the birth year; for example,
                // "04/21/1990" gives 1990. If that field isn't a number, int.Parse throws a
                // FormatException. With fewer than three fields, no year is sent.
                var split = date.Split('/');
                if (split.Length > 2)
                {
                    if (split[2] != null)
                    {
                        Analytics.SetUserBirthYear(int.Parse(split[2]));
                    }
                }
            }
        }
        public static void VerifyPurchase(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            // The receipt is JSON whose Payload field holds a second JSON string. That inner
            // object must carry both json and signature, and those two values are passed on to
            // Analytics.Transaction.
            Dictionary<string, object> dict = Json.Decode(receiptPurchaseData) as Dictionary<string, object>;

            if (dict != null)
            {
                var payLoad =  Json.Decode(dict["Payload"].ToString()) as Dictionary<string,object>;
                if (dict.ContainsKey("this"))
                    return;
                if (payLoad != null)
                {
                    Debug.Log("Payload recipe parsed " + payLoad.ToString());
                    if (!payLoad.ContainsKey("json"))
                        return;
                    if (!payLoad.ContainsKey("signature"))
                        return;
                    string json = payLoad["json"].ToString();
                    string payloadSignature = payLoad["signature"].ToString();
                    // The platform check comes after parsing, so on non-mobile platforms the
                    // payload is still decoded and logged but not sent.
                    if (!Application.isMobilePlatform)
                        return;

                        Analytics.Transaction(productId, amount, currency, json, payloadSignature);
                }
            }

        }
    }
}
