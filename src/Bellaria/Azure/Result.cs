using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bellaria.Azure
{
    /// <summary>
    /// The answer of a backend call: the data on success, the error otherwise.
    /// </summary>
    public class Result<T>
    {
        public Result()
        {
        }

        public Result(T data)
        {
            Success = true;
            Data = data;
        }

        public Result(Exception ex)
        {
            Success = false;
            Error = new Error(ex);
        }

        /// <summary>
        /// Server JSON: {"Success":..,"Data":..} and on failure "Error":{"Message":..}.
        /// </summary>
        [JsonConstructor]
        private Result(bool success, T data, JObject error)
        {
            Success = success;
            Data = data;
            if (error != null)
                Error = new Error((string)error["Message"]);
        }

        public bool Success { get; set; }

        public T Data { get; set; }

        public Error Error { get; set; }
    }
}
