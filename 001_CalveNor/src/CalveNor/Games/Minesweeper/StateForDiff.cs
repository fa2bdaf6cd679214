/*
 * Holds a minesweeper save state for Newtonsoft.Json: the hint, life, move and time counters
 * serialise as public fields. The grid is skipped and carried instead as AllCells64, Base64 of the
 * JSON of its cells plus width and height. Setting AllCells64 rebuilds the grid and places each
 * cell at its own x and y.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using CalveNor.SyviRex;

namespace CalveNor.Games.Minesweeper
{
    [JsonObject(MemberSerialization.OptOut)]
    internal class StateForDiff : BaseStatistics
    {
        public int numHintsRemaining;
        public bool gameIsFinished;
        public int moveN;
        public int numSolvedSinceLastHintGift;
        public int extraLifesUsed;
        public long timeSoFarOnThisPuzzleMs;
        public int hintsUsed;
        public int currentExtraHintEvery;
        public SerializableVector2Int firstMove;

        [JsonIgnore] public Grid2D<Cell> boardState;

        public string AllCells64
        {
            get
            {
                // A null grid reads as null, and setting null clears the grid, so an absent board
                // round-trips.
                if (boardState == null)
                    return null;
                // Only each cell's data is kept, so the rebuild relies on every Cell carrying its
                // own x and y.
                var sg = new SerializableGrid { cells = boardState.All.Select(ci => ci.data).ToList(), width = boardState.width, height = boardState.height };
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sg)));
            }
            set
            {
                if (value == null)
                {
                    boardState = null;
                    return;
                }
                var sg = JsonConvert.DeserializeObject<SerializableGrid>(Encoding.UTF8.GetString(Convert.FromBase64String(value)));
                boardState = new Grid2D<Cell>(sg.width, sg.height);
                foreach (var cell in sg.cells)
                    boardState.SetCell(cell.x, cell.y, cell);
            }
        }

        public StateForDiff()
        {
        }

        /// <summary>
        /// Starting values come from settings. The parameterless constructor leaves every field at
        /// zero or null for the deserialiser to fill.
        /// </summary>
        public StateForDiff(Minesweeper.Settings settings)
        {
            numHintsRemaining = settings.startNumHints;
            currentExtraHintEvery = settings.extraHintEveryInitial;
            moveN = -1;
        }

        [JsonObject(MemberSerialization.OptOut)]
        public class SerializableGrid
        {
            public System.Collections.Generic.List<Cell> cells;
            public int width;
            public int height;
        }
    }
}
