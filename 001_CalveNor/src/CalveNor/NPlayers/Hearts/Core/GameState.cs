namespace CalveNor.NPlayers.Hearts.Core
{
    public partial class GameState
    {
        /// <summary>
        /// Fixed set of named states compared by reference; no other instances are created.
        /// </summary>
        public static readonly GameState Ready = new(nameof(Ready), false);
        public static readonly GameState Dealing = new(nameof(Dealing), false);
        public static readonly GameState SelectingPassCards = new(nameof(SelectingPassCards), false);
        public static readonly GameState PassingCards = new(nameof(PassingCards), false);
        public static readonly GameState AiTurn = new(nameof(AiTurn), false);
        /// <summary>
        /// The only state that takes user input; every other state blocks taps, including during
        /// animations.
        /// </summary>
        public static readonly GameState UserTurnWaiting = new(nameof(UserTurnWaiting), true);
        /// <summary>
        /// The user has played a card and its animation is running, so input stays off until it
        /// finishes.
        /// </summary>
        public static readonly GameState UserTurnAnimating = new(nameof(UserTurnAnimating), false);
        public static readonly GameState DealerCollecting = new(nameof(DealerCollecting), false);
        public static readonly GameState RoundComplete = new(nameof(RoundComplete), false);

        public string Description { get; private set; }
        public bool AcceptsInput { get; private set; }

        public override string ToString()
        {
            return default;
        }
    }
}
