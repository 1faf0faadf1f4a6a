using Newtonsoft.Json;

namespace DesignData.JsonHelper
{
    /// <summary>
    /// JSON of the models' user data, written and read with Newtonsoft.Json.
    /// </summary>
    public static class JsonExtensions
    {
        // Strings that look like dates stay strings when read back.
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None
        };

        public static string AsJson(this object value) => JsonConvert.SerializeObject(value, Settings);

        public static T FromJson<T>(this string json) => JsonConvert.DeserializeObject<T>(json, Settings);
    }
}
