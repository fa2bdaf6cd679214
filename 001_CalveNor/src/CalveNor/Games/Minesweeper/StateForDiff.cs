using Newtonsoft.Json;
using CalveNor.SyviRex;

namespace CalveNor.Games.Minesweeper
{
    /// <summary>
    /// OptOut serializes every public member not marked JsonIgnore, so any new public field joins
    /// the saved and compared state.
    /// </summary>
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

        /// <summary>
        /// Excluded from JSON, unlike the public AllCells64 property, which is serialized.
        /// </summary>
        [JsonIgnore] public Grid2D<Cell> boardState;

        public string AllCells64
        {
            get => null;
            set { }
        }

        public StateForDiff()
        {
        }

        public StateForDiff(Settings settings)
        {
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
