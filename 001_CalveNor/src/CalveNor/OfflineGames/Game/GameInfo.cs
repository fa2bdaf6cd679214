/*
 * Serializable per-game settings asset, created from the editor's asset menu, that the game
 * screens read for a game's identity, localized title and description, icons, colour, player
 * count, score style, layout, restart and resume texts and tutorial options. Its fields are plain
 * data with no behaviour. The only derived values are the player count and the read-only tutorial
 * flag.
 */
using CalveNor.OfflineGames.Loader;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.OfflineGames.Game
{
    [CreateAssetMenu(fileName = "GameInfo", menuName = "GameInfo", order = 1)]
    public class GameInfo : ScriptableObject
    {
        [Header("Game ID, i.e. name of folder and prefab")]
        public string id;
        public bool includeInRelease = false;
        public StringaTradotta title;
        public StringaTradotta description;
        public Sprite gameIcon;
        /// <summary>
        /// The settings popup's picture: its mask and the icons it picks one of at random (at least one).
        /// </summary>
        public Sprite graphicMaskSingle;
        public Sprite[] graphicIconsSingle;
        public Color gameColor;
        public bool isTwoPlayer;
        public bool hasLanguage;
        public bool hasSinglePlayerScoreWithHighScore;
        /// <summary>
        /// The FormerlySerializedAs attributes here and below let assets saved under the older
        /// field name load their value into the renamed field.
        /// </summary>
        [FormerlySerializedAs("hasPlayerVsEngineScore")]
        public bool hasTwoPlayerScore;
        public bool hasStreakAsScore;
        public bool isLevelBased;
        public bool closeNeedsConfirmation = true;
        public bool hasStatistics = true;
        [FormerlySerializedAs("usePvPLayoutEvenWhenPvE")]
        public bool usePvpLayoutEvenWhenPve;
        /// <summary>
        /// The PvP score panel's Setup reads this, and pvpExitPosition below, to decide which of
        /// its top, middle or bottom score and exit objects stays active.
        /// </summary>
        public LayoutPosition pvpScorePosition;
        public LayoutPosition pvpExitPosition;
        public bool instantInit = false;
        public string restartTitle;
        public string restartDescription;
        public string restartDescriptionWhenWillEndStreak;
        [Tooltip("If set, override the restart pop-up's yes button text with the given string.")]
        public string restartYesText;
        [Tooltip("If set, override the resume pop-up's title with the given string.")]
        public string resumeTitle;
        /// <summary>
        /// The key the chosen difficulty is kept under; empty for a game with no difficulty to choose.
        /// </summary>
        public string difficultyKey;
        /// <summary>
        /// Derived from isTwoPlayer: 2 when it is set, otherwise 1.
        /// </summary>
        public int MaxPlayers => isTwoPlayer ? 2 : 1;

        #region Tutorial

        [Tooltip(
            "If this is true, then it will load the prefab GAME_ID_TUTORIAL, which should then exist in the game under Resources/")]
        [SerializeField] private bool hasTutorial;

        public bool HasTutorial => hasTutorial;

        public bool tutorialIsPaged;
        public int tutorialNumPages;

        [Tooltip("When the instructions are paged and using a PlayableDirector, this defines which marker indexes to use as the pages/steps.")]
        public int[] tutorialPagesMarkerIndexes;

        public bool excludeTutorialFromRelease;

        #endregion
    }
}
