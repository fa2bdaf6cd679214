using System;
using UnityEngine;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// The 2048 game model: the board (field[x, y], 0 is empty), the score, the undo allowance of
    /// the A/B test and the phrases the hints use. Moves run through Z048GameLogic.
    /// </summary>
    public class Z048GameModel
    {
        public class ActResult
        {
            public NGame.Result state;
            public Z048GameModel data;
        }

        public const int WinValue = 2048;

        public int AB1XP;
        public string ABExperimentName = "undos";
        public string ABPhrasKey = "swipe_for_free_hint";
        public string ABPhrasUX = "swipe_another_dir";
        public int size = 4;
        public int[,] field;
        public long score;
        public ScriptedFlags scripted = ScriptedFlags.None;
        public Action<long> onScore;
        public Action<bool> onEnd;

        public Z048GameModel(int[,] field)
        {
            this.field = field;
        }

        public long Score => score;

        public void SetScore(long value)
        {
            score = value;
            onScore?.Invoke(score);
        }

        public Z048GameModel Copy()
        {
            return new Z048GameModel((int[,])field.Clone()) { AB1XP = AB1XP, score = score, scripted = scripted };
        }

        /// <summary>
        /// Slides the board one way; a move that changes nothing is Notmatching. Reaching the win
        /// tile solves the game, and a board with no move left loses it.
        /// </summary>
        public ActResult Act(Vector2Int dir)
        {
            Z048GameLogic logic = new Z048GameLogic(field);
            (bool moved, int points) = logic.DoMove(dir);
            if (!moved)
                return new ActResult { state = NGame.Result.Notmatching, data = Copy() };
            SetScore(score + points);
            NGame.Result state = NGame.Result.Ongoing;
            foreach (int v in field)
                if (v >= WinValue)
                    state = NGame.Result.Solved;
            if (state == NGame.Result.Ongoing && !logic.IsAnyMovePossible())
                state = NGame.Result.Loser;
            return new ActResult { state = state, data = Copy() };
        }

        /// <summary>
        /// The copy handed out with a result keeps no cached view of the board, so there is
        /// nothing to release.
        /// </summary>
        public void UncapVirtualCache()
        {
        }

        public void IWin(bool firstRun)
        {
            onEnd?.Invoke(true);
        }

        public void ILose(Func<int[,]> finalField, Func<long> finalScore)
        {
            field = finalField();
            SetScore(finalScore());
            onEnd?.Invoke(false);
        }

        public string GetPlayer(string name) => name;

        /// <summary>
        /// A hash of the board; with shuffling disabled equal boards give equal hashes.
        /// </summary>
        public ulong FingerPrint(bool disableShuffling)
        {
            ulong hash = 14695981039346656037UL;
            foreach (int v in field)
                hash = (hash ^ (ulong)v) * 1099511628211UL;
            return hash;
        }

        public override string ToString() => Z048GameLogic.ArrToString(field) + " score " + score;
    }

    public enum ScriptedFlags
    {
        None,
        Scripted
    }
}
