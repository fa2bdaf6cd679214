/*
 * Holds the user's display name and a pool of NPC names. GetRandomNpcNames shuffles that pool by
 * sorting it on random keys and returns up to the requested number of names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.NPlayers.Hearts
{
    [CreateAssetMenu(fileName = "PlayerProfiles", menuName = "CalveNor/Hearts/Player Profiles", order = 0)]
    public class HeartsPlayerProfiles : ScriptableObject
    {
        [SerializeField] private string userName;

        /// <summary>
        /// Keeps the values saved under the old field name "names".
        /// </summary>
        [FormerlySerializedAs("names")] [SerializeField]
        private string[] npcNames;

        public string UserName => userName;

        public List<string> GetRandomNpcNames(int nNames)
        {
            // Returns fewer names when the pool is smaller than nNames; it repeats a name only if
            // the pool itself holds that name twice.
            return npcNames.OrderBy(n => Random.value).Take(nNames).ToList();
        }
    }
}
