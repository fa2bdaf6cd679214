using System.IO;
using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// ScriptableObjects saved as JSON files "{name}.asset" in the persistent data folder.
    /// </summary>
    public static class Save
    {
        private static string PathOf(string name) => Path.Combine(Application.persistentDataPath, name + ".asset");

        /// <summary>
        /// mhook names the caller in the log.
        /// </summary>
        public static void AsAsset(string name, string mhook, Object content)
        {
            File.WriteAllText(PathOf(name), JsonUtility.ToJson(content));
            Debug.Log($"{mhook}: saved {name}");
        }

        /// <summary>
        /// Null when nothing is saved under the name.
        /// </summary>
        public static T FromAssetOrDefault<T>(string name) where T : ScriptableObject
        {
            if (!File.Exists(PathOf(name)))
                return null;
            T asset = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(PathOf(name)), asset);
            return asset;
        }

        /// <summary>
        /// Saves made before the naming by key kept the English chunk as "en"; given a reason, that
        /// file is read, otherwise there is none.
        /// </summary>
        public static T FromAsset<T>(string applyOldNamingSchemeForEnLang) where T : ScriptableObject
        {
            return applyOldNamingSchemeForEnLang == null ? null : FromAssetOrDefault<T>("en");
        }
    }
}
