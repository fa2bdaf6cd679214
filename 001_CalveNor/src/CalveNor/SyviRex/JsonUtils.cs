using Newtonsoft.Json;

namespace CalveNor.SyviRex
{
    public static class JsonUtils
    {
        public static string DefaultSerialize(object obj) => JsonConvert.SerializeObject(obj);

        /// <summary>
        /// The text goes both to the result and to serialized; indented lays it out on lines.
        /// </summary>
        public static string DefaultSerialize(object obj, bool indented, out string serialized)
        {
            serialized = JsonConvert.SerializeObject(obj, indented ? Formatting.Indented : Formatting.None);
            return serialized;
        }

        public static T DefaultDeserialize<T>(string s) => s == null ? default : JsonConvert.DeserializeObject<T>(s);
    }
}
