/*
 * A named key-value settings store built on ModelBase. The typed setters and getters for ints,
 * floats, bools and DateTime all go through the generic Set and Get, which call the base's SetB,
 * GetB and TryGetB; strings go to the base's own string methods. SetPref saves at once. SetInt,
 * SetFloat, SetBool, SetDateTime and Set do not call Save, so their values are written only when
 * Save runs SaveModelFields. Dark mode bypasses this store entirely and is written straight to
 * PlayerPrefs under a fixed key.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using CalveNor.Shared.Models;

namespace CalveNor.SyviRex
{
    class Model : ModelBase
    {
        private const string DARK_MODE_PREF = "JF_MD_DARK_MODE";

        public string Name { get; }

        /// <summary>
        /// Values are kept under "{name}.{key}".
        /// </summary>
        public Model(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Supplies the constructor's name to ModelBase as the storage name.
        /// </summary>
        private protected override string storageName => Name;

        /// <summary>
        /// A setting, saved at once.
        /// </summary>
        public void SetPref<T>(string key, T value)
        {
            Set(key, value);
            Save();
        }

        public T GetPref<T>(string key, T defaultValue)
        {
            return Get(key, defaultValue);
        }

        /// <summary>
        /// Kept where the user settings read it at start.
        /// </summary>
        public void SetDarkMode(bool darkMode)
        {
            // PlayerPrefs has no bool type, so the flag is stored as 1 or 0. PlayerPrefs.Save
            // writes it out right away.
            PlayerPrefs.SetInt(DARK_MODE_PREF, darkMode ? 1 : 0);
            PlayerPrefs.Save();
        }

        public override string ToString() => Name;
        public void Save()
        {
            SaveModelFields();
        }

        public void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            // The base. prefix is needed: without it, this same-named method would call itself
            // forever.
            base.SetString(key, value);
        }

        public string GetString(string key, string defaultValue)
        {
            return base.GetString(key, defaultValue);
        }

        public void SetBool(string key, bool value)
        {
            // Bools are stored as the int 1 or 0. GetBool treats any nonzero int as true, and maps
            // its default the same way.
            Set(key, value ? 1 : 0);
        }

        public bool GetBool(string key, bool defaultValue)
        {
            int v = Get(key, defaultValue ? 1 : 0);
            return v != 0;
        }

        public void SetDateTime(string key, DateTime value)
        {
            // Only the Ticks are stored, so DateTime.Kind is lost. GetDateTime rebuilds the value
            // with new DateTime(ticks), whose Kind is Unspecified.
            Set(key, value.Ticks);
        }

        public DateTime GetDateTime(string key, DateTime defaultValue)
        {
            long val = Get(key, defaultValue.Ticks);
            return new DateTime(val);
        }

        public void Set<T>(string key, T value)
        {
            SetB<T>(key, value);
        }

        public bool TryGet<T>(string key, out T result)
        {
            return TryGetB<T>(key, out result);
        }
        
        public T Get<T>(string key)
        {
            return GetB<T>(key);
        }
        public T Get<T>(string key, T defaultValue)
        {
            return GetB<T>(key, defaultValue);
        }

        public void Remove(string key)
        {
            DeleteKey(key);
        }
    }
}
