// Stands in for the result types, AccessToken and Utilities of the Facebook SDK for Unity (Facebook.Unity).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult
    {
        public Result(string error, Dictionary<string, object> values)
        {
            Error = error;
            ResultDictionary = values ?? new Dictionary<string, object>();
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public AccessToken(string userId)
        {
            UserId = userId;
        }

        /// <summary>The signed-in user's token; null when signed out.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
    }

    public static class Utilities
    {
        /// <summary>False when key is missing or its value is not a T.</summary>
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary.TryGetValue(key, out found) && found is T)
            {
                value = (T)found;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
