/*
 * Static helpers used for client setup. They build a three-letter lowercase code from a Unity
 * language name and a device description from SystemInfo. They make random player names and ids
 * from GUIDs. They also hold JSON and HTTP-response helpers matching those in
 * Bellaria.Serialization.JSON.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using RaceCentral.System;
using Bellaria.Azure;

using BestHTTP;
using Bellaria.System;

namespace Bellaria
{
    public class Utilities
    {
        public static string GetCountryCode(SystemLanguage language)
        {
            string result = language.ToString();
            // Takes the first three letters of the enum name; for example, SystemLanguage.English
            // gives "eng".
            result = result.Substring(0, 3).ToLower();
            return result;
        }

        public static DeviceInfo GenerateDeviceInfo()
        {
            DeviceInfo deviceInfo = new DeviceInfo
            {
                UniqueId = "provide",
                GraphicsMemory = SystemInfo.graphicsMemorySize,
                GraphicsDeviceName = SystemInfo.graphicsDeviceName,
                SystemMemory = SystemInfo.systemMemorySize,
                Manufacturer = SystemInfo.deviceName,
                Model = SystemInfo.deviceModel
            };

            return deviceInfo;
        }

        public static string GenerateName()
        {
            // The first three characters of a GUID string are hex digits, so names look like
            // Player_ followed by three of 0-9a-f, and two players can get the same name.
            var guid = global::System.Guid.NewGuid().ToString().Substring(0, 3);
            return "Player_" + guid;
        }

        public static string GenerateId()
        {
            return global::System.Guid.NewGuid().ToString();
        }

        private static string SerializeObject<X>(X requestData)
        {
            var requestObject = (object)requestData;

            var jsonResult = JsonConvert.SerializeObject(requestObject, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            return jsonResult;
        }

        private static Result<T> DeserializeObject<T>(HTTPResponse httpResponse)
        {
            // Same three outcomes as JSON.DeserializeHttpResponse: the parsed body on success, the
            // body text as the exception message on failure, and a fixed message when the response
            // is null.
            Result<T> resultObj;
            if (httpResponse != null && httpResponse.IsSuccess)
            {
                var deserializedResult = JsonConvert.DeserializeObject<T>(httpResponse.DataAsText);
                resultObj = new Result<T>(deserializedResult);
            }
            else if (httpResponse != null)
            {
                Debug.Log("Response not succesful: " + httpResponse.Data);
                resultObj = new Result<T>(new Exception(httpResponse.DataAsText));
            }
            else
            {
                resultObj = new Result<T>(new Exception("FATAL: HTTPResponse was null!"));
            }
            return resultObj;
        }

        public static string GetCommaSeparatedFromList(string[] array)
        {
            // Null returns an empty string, and an empty array also gives an empty string through
            // string.Join.
            if (array == null)
                return string.Empty;

            return string.Join(",", array);
        }
    }
}
