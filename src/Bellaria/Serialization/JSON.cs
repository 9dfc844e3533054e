/*
 * Static JSON helpers built on Newtonsoft.Json. Serialization leaves out null members, and string
 * deserialization accepts null input. HTTP responses become a Result holding either the parsed
 * value or an exception. SignalR messages are parsed from their first argument or from their
 * return value.
 */
using Bellaria.Azure;
using UnityEngine;
using BestHTTP;
using BestHTTP.SignalR.Messages;
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Bellaria.Serialization
{
    public class JSON
    {
        public static string SerializeObject<X>(X requestData)
        {
            var requestObject = (object)requestData;

            // NullValueHandling.Ignore leaves null properties out of the output instead of writing
            // them as null.
            var jsonResult = JsonConvert.SerializeObject(requestObject, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            return jsonResult;
        }

        public static T DeserializeObject<T>(string jsonData) where T : class
        {
            T result = null;
            // A null string yields null rather than being passed to JsonConvert, which throws on
            // null input.
            if (jsonData != null)
            {
                result = JsonConvert.DeserializeObject<T>(jsonData);
            }
            return result;
        }

        public static Result<T> DeserializeHttpResponse<T>(HTTPResponse httpResponse)
        {
            Result<T> resultObj;
            // There are three outcomes. A successful response has its body parsed. A failed
            // response carries its body text as the exception message. A missing response gets a
            // fixed message.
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

        public static T DeserializeSignalrResponse<T>(MethodCallMessage result) where T : class
        {
            // Only the first call argument is read, through ToString, and then parsed.
            var resultString = result.Arguments[0].ToString();
            return JsonConvert.DeserializeObject<T>(resultString);
        }

        public static T DeserializeSignalrResponse<T>(ResultMessage result) where T : class
        {
            string json = (result.ReturnValue as string);

            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
