/*
 * A key with its text value, printed as "key: value". OptOut makes Json.NET write every public
 * field.
 */
using Newtonsoft.Json;

namespace CalveNor.SyviRex
{
    [JsonObject(MemberSerialization.OptOut)]
    public class Statistic
    {
        public string key;

        public string value;

        public override string ToString()
        {
            return key + ": " + value;
        }
    }
}
