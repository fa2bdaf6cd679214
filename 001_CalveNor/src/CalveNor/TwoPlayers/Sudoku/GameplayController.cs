using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.TwoPlayers.Sudoku
{
    /// <summary>
    /// The game's settings as the running Sudoku was started with: difficulty 1-3 (easy to hard),
    /// subdifficulty (3 leaves the fewest holes, 1 the most), one player on this device.
    /// </summary>
    public class GameplayController
    {
        public enum GameType
        {
            SINGLEPLAYER,
            TWOPLAYERS,
        }

        public class Player
        {
            public bool isActive;
            public int playerId;
        }

        public static readonly GameplayController instance = new GameplayController();

        private Difficulty Difficulty => SudokuController.instance.difficultySetting;
        public int gameDifficulty => Difficulty == Difficulty.Easy ? 1 : Difficulty == Difficulty.Medium ? 2 : 3;
        public int subdifficulty => 4 - gameDifficulty;
        public int realLevel => SudokuController.instance.level;
        public GameType gameType = GameType.SINGLEPLAYER;
        public List<Player> twoPlayersPlayers = new List<Player>();
    }

    /// <summary>
    /// Plays the game's clips on the app's sound player.
    /// </summary>
    public class SoundController
    {
        public static readonly SoundController instance = new SoundController();

        public void PlaySound(AudioClip clip)
        {
            if (AudioManager.Instance != null)
                AudioManager.Instance.Play(clip);
        }
    }

    /// <summary>
    /// The puzzles set up so far.
    /// </summary>
    public static class Setting
    {
        public static readonly List<SudokuPuzzle> sets = new List<SudokuPuzzle>();
    }

    /// <summary>
    /// Where a shared puzzle puts the player's part of the board.
    /// </summary>
    public class MultiplayerType : SudokuNumbers.SamePuzzleType
    {
        public MultiplayerType(int x, int y)
        {
            cellToAssign = new Vector2Int(x, y);
        }
    }

    public class StatisticsMessage
    {
        public int costs;
        public string meta;
        public int numberOfMoves;
        public int timeCount;
    }

    public class RestartGameMessage
    {
    }

    public class UpdateStatisticsMessage : StatisticsMessage
    {
        public bool updatedMoves;
    }

    public class SetOperationMessage : StatisticsMessage
    {
        public bool lastSucceeded;
    }

    public class WinMessage : StatisticsMessage
    {
        public bool success;
    }

    /// <summary>
    /// The game's link to the match: on this device it is host and only player. A finished game's
    /// time and moves go to the statistics; a restart builds a new board.
    /// </summary>
    public class Controllable
    {
        private readonly SudokuController game;
        public int Id;
        public int HostId;

        public Controllable(SudokuController game)
        {
            this.game = game;
        }

        public int LocalPlayerIndex() => 0;

        public void TakeMessage(object msg)
        {
            if (msg is RestartGameMessage)
                game.Rebuild();
            else if (msg is WinMessage || msg is SetOperationMessage s && s.lastSucceeded)
            {
                StatisticsMessage m = (StatisticsMessage)msg;
                Statistics.UpdateStatistics("sudoku", game.diff, new List<Statistic>
                {
                    new Statistic { key = "time", value = m.timeCount.ToString() },
                    new Statistic { key = "moves", value = m.numberOfMoves.ToString() },
                }, false);
            }
        }
    }
}
