using CalveNor.Shared.NPlayers;
using Newtonsoft.Json.Linq;

namespace CalveNor.Shared
{
    public static class JTokenExtension
    {
        public static JObject AsJObject(this JToken token) => (JObject)token;

        /// <summary>
        /// The difficulty under key, written as its number or its name.
        /// </summary>
        public static Difficulty GetCalveNorDifficultyFor(this JObject o, string key)
        {
            JToken v = o[key];
            return v.Type == JTokenType.Integer ? (Difficulty)(int)v : System.Enum.Parse<Difficulty>(v.ToString(), true);
        }
    }
}
