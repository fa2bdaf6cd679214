using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.OfflineGames.Game
{
    /// <summary>
    /// The top bar's choice of the language a word game plays in.
    /// </summary>
    public class LanguageSelect : MonoBehaviour
    {
        public Language language;
    }
}
