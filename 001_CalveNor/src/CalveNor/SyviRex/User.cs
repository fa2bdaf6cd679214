using CalveNor.Shared.Models;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// A saved user profile; subclasses load and save their own settings through these.
    /// </summary>
    internal class User : ModelBase
    {
        private protected bool GetBool(string key, bool defaultValue)
        {
            return GetB(key, defaultValue);
        }

        private protected void SetBool(string key, bool value)
        {
            SetB(key, value);
        }
    }
}
