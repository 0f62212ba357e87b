using System;
using Newtonsoft.Json;

namespace EvraNia.ClientCreation
{
    /// <summary>JSON helpers of the client creation screens.</summary>
    public static class JSon
    {
        /// <summary>The JSON text read as an object of type T.</summary>
        public static object GetObjectJson(string json, Type T)
        {
            return JsonConvert.DeserializeObject(json, T);
        }
    }
}
