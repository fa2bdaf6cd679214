/*
 * Typed values go through SetB and TryGetB, which turn them into Json.NET text stored under
 * StorageKey, so every getter returns its default when the key was never written; Save only
 * flushes PlayerPrefs.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Shared.Models
{
    /// <summary>
    /// Base of the saved models: values are kept as JSON in PlayerPrefs under "storageName.key".
    /// Subclasses with their own fields override Load and Save.
    /// </summary>
    internal abstract class ModelBase
    {
        /// <summary>
        /// This defaults to the runtime class name, so renaming a subclass without overriding it
        /// leaves its saved values under the old prefix.
        /// </summary>
        private protected virtual string storageName { get { return GetType().Name; } }

        internal virtual void Load()
        {
        }

        internal virtual void Save()
        {
            SaveModelFields();
        }

        private protected void SaveModelFields()
        {
            PlayerPrefs.Save();
        }

        private protected void SetString(string key, string value)
        {
            SetB(key, value);
        }

        /// <summary>
        /// SetString stores JSON, so a string is kept in quotes; GetString strips them by
        /// deserializing, while a plain PlayerPrefs.GetString would see them.
        /// </summary>
        private protected string GetString(string key, string defaultValue)
        {
            return GetB(key, defaultValue);
        }

        private protected void SetB<T>(string key, T value)
        {
            PlayerPrefs.SetString(StorageKey(key), JsonConvert.SerializeObject(value));
        }

        private protected bool TryGetB<T>(string key, out T result)
        {
            if (!PlayerPrefs.HasKey(StorageKey(key)))
            {
                result = default;
                return false;
            }
            // A stored text that is not valid JSON for T makes DeserializeObject throw rather than
            // return false.
            result = JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(StorageKey(key)));
            return true;
        }

        private protected T GetB<T>(string key)
        {
            return GetB(key, default(T));
        }

        private protected T GetB<T>(string key, T defaultValue)
        {
            return TryGetB(key, out T result) ? result : defaultValue;
        }

        private protected void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(StorageKey(key));
        }

        private string StorageKey(string key)
        {
            // Example: storageName "Settings" and key "sound" give "Settings.sound".
            return storageName + "." + key;
        }
    }
}
