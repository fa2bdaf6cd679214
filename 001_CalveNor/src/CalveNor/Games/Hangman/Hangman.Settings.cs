/*
 * Holds the inspector-tuned data for Hangman. A ColorScheme pairs the tile and keyboard-letter
 * states used to draw the word. A Settings block per difficulty sets how much help each new word
 * starts with. Hangman picks one ColorScheme from dark mode at start, and reads one Settings for
 * the current difficulty whenever it needs a value.
 */
using System;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.Games.Hangman
{
    public partial class Hangman : LevelControllerExt
    {
        // Tile States
        [Serializable]
        public class ColorScheme
        {
            [UnityEngine.Header("Tile States")]
            public TileState defaultState;
            public TileState wonState;
            public TileState lostState;

            [UnityEngine.Header("Keyboard Letter States")]
            [UnityEngine.Tooltip("Unused")] 
            public LetterState emptyState;

            public LetterState correctState;
            
            [UnityEngine.Tooltip("Unused")] 
            public LetterState incorrectState;
        }

        [Serializable]
        public class Settings
        {
            [SerializeField, UnityEngine.Range(0,10)] public int extraEasiness = 0;

            /// <summary>
            /// Index of the first gallows stage drawn for a new word. Stages 0 through this one are
            /// shown, so a higher value leaves fewer wrong guesses before the last stage ends the
            /// game.
            /// </summary>
            [SerializeField, UnityEngine.Range(0,4)] public int startStage = 0;
            
            [SerializeField, UnityEngine.Range(0,6),UnityEngine.Serialization.FormerlySerializedAs("startHints")] 
            public int numWrongLettersToGiveAtStartOfEachLevel = 0;
            
            [SerializeField, UnityEngine.Range(0,2)] public int startShowCorrectLetters = 0;
            [UnityEngine.Range(0,5), SerializeField] public int startNumHints = 0;
            [SerializeField, UnityEngine.Range(0,10), UnityEngine.Tooltip("Set to 0 to disable granting an extra hint every N levels")] 
            public int extraHintEvery = 0;
        }
    }
}
