/*
 * Plain data holders with no logic. FlowParameters carries settable flags and integers.
 * FlowDifficulties carries one Diff per difficulty, and each Diff is built with its own Params1
 * and Params2, so no two difficulties share them. Every member is public and mutable, so a reader
 * sees whatever a caller last wrote.
 */
using System;
using System.Collections.Generic;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.OfflineGames.Flow
{
    /// <summary>
    /// Flow's experiment values; these defaults are what the game plays with.
    /// </summary>
    public class FlowParameters
    {
        public bool ShuffleColors { get; set; }
        public bool HintEveryMaxAdd { get; set; }
        public int HintChoice { get; set; }
        public int PrevChosenSize { get; set; }
        /// <summary>
        /// Defaults to true, as ShowRestartButton does, while the other flags here start false.
        /// </summary>
        public bool GreyRestartButton { get; set; } = true;
        public bool ShowRestartButton { get; set; } = true;
        public bool ShowRestartToastOnStart { get; set; }
        public int RestartButtonAbValue { get; set; }
        public int LevelCountLimitAbValue { get; set; }
        /// <summary>
        /// Nullable, so null is a state apart from every number, zero included.
        /// </summary>
        public int? MaxLevel { get; set; }
        public int InBetweenAdsDelay { get; set; }
        public int PreferAlt { get; set; }
        public int DifficultyCurve { get; set; }
        public int PreferLargerDim { get; set; }
        public int PreferMorePieces { get; set; }
        public int PreferPiecesMatchDim { get; set; }
        public int PreferMaxZigs { get; set; }
        public int PreferAvZigs { get; set; }
        public int PreferDimMinusPiecesSmall { get; set; }
        public int LineLengthPenalty { get; set; }
        public int LoosenedEarlyLimits { get; set; }
        public int MaxCandidatesLimit { get; set; }
        public int PiecesLimit { get; set; }
        public int SizeLimit { get; set; }
        public int RepeatLastSize { get; set; }
        /// <summary>
        /// The only int property here with a non-zero default (3); the others start at 0.
        /// </summary>
        public int AltDiffAbValue { get; set; } = 3;
        public int AltDiffN { get; set; }
        public int SimilarityScoreAdj { get; set; }
        public int MinSize { get; set; }
        public int TouchAvoidOverwrite { get; set; }
        public int DoZigsAdj { get; set; }
    }

    /// <summary>
    /// Per difficulty: the level numbers played in order (rows of the difficulty's level file; null
    /// plays every row in order) and the hint budget.
    /// </summary>
    public class FlowDifficulties
    {
        public class Params1
        {
            public int startNumHints = 3;
            /// <summary>
            /// The array initializer runs once per instance, so each Params1 gets its own
            /// one-element array.
            /// </summary>
            public int[] extraHintEveryInitials = { 3 };
        }

        public class Params2
        {
            public int[] extraHintEveryMaxes = { 5 };
        }

        public class Diff
        {
            public List<int> levels;
            public Params1 params1 = new Params1();
            public Params2 params2 = new Params2();
            /// <summary>
            /// Left null until a caller assigns it; no default array is built.
            /// </summary>
            public Games.Flow.Flow.Settings[] additionalParams;
        }

        public Diff easy = new Diff(), medium = new Diff(), hard = new Diff(), extraHard = new Diff();
    }
}
