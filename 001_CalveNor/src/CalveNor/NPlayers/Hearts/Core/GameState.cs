/*
 * A fixed set of game states, each a shared instance that carries a readable description and a
 * flag saying whether the user may give input while the game is in it. The constructor is private,
 * so code elsewhere picks one of these static instances instead of building its own. Because no
 * equality override is declared here, states compare by reference. Of the states declared here,
 * only UserTurnWaiting, SelectingCardToLead and SelectingCardToFollow accept input. ToString
 * returns the description, which is the field name captured by nameof.
 */
namespace CalveNor.NPlayers.Hearts.Core
{
    public partial class GameState
    {
        public static readonly GameState Ready = new(nameof(Ready), false);
        public static readonly GameState Dealing = new(nameof(Dealing), false);
        public static readonly GameState SelectingPassCards = new(nameof(SelectingPassCards), false);
        public static readonly GameState PassingCards = new(nameof(PassingCards), false);
        public static readonly GameState AiTurn = new(nameof(AiTurn), false);
        /// <summary>
        /// The true flag lets the user act while the game waits for their play.
        /// </summary>
        public static readonly GameState UserTurnWaiting = new(nameof(UserTurnWaiting), true);
        public static readonly GameState UserTurnAnimating = new(nameof(UserTurnAnimating), false);
        public static readonly GameState DealerCollecting = new(nameof(DealerCollecting), false);
        public static readonly GameState RoundComplete = new(nameof(RoundComplete), false);
        public static readonly GameState ShowingStartPopup = new(nameof(ShowingStartPopup), false);
        public static readonly GameState ShowingRoundCompletePopup = new(nameof(ShowingRoundCompletePopup), false);
        public static readonly GameState ShowingGameCompletePopup = new(nameof(ShowingGameCompletePopup), false);
        public static readonly GameState StartingNewRound = new(nameof(StartingNewRound), false);
        public static readonly GameState DealCards = new(nameof(DealCards), false);
        public static readonly GameState PassLeft = new(nameof(PassLeft), false);
        public static readonly GameState PassRight = new(nameof(PassRight), false);
        public static readonly GameState PassAcross = new(nameof(PassAcross), false);
        public static readonly GameState PassSelection = new(nameof(PassSelection), false);
        public static readonly GameState FollowingFirstRoundTrick = new(nameof(FollowingFirstRoundTrick), false);
        public static readonly GameState StartTurn = new(nameof(StartTurn), false);
        public static readonly GameState WaitingForAi = new(nameof(WaitingForAi), false);
        public static readonly GameState PuttingCardIntoTrick = new(nameof(PuttingCardIntoTrick), false);
        public static readonly GameState PuttingCardIntoDiscardPile = new(nameof(PuttingCardIntoDiscardPile), false);
        public static readonly GameState TrickComplete = new(nameof(TrickComplete), false);
        public static readonly GameState DisplayingTrickComplete = new(nameof(DisplayingTrickComplete), false);
        public static readonly GameState LeadingNextTrick = new(nameof(LeadingNextTrick), false);
        public static readonly GameState RoundPointsAnimation = new(nameof(RoundPointsAnimation), false);
        public static readonly GameState SelectingCardForPassing = new(nameof(SelectingCardForPassing), false);
        /// <summary>
        /// Leading and following are the other two states declared here that accept user input.
        /// </summary>
        public static readonly GameState SelectingCardToLead = new(nameof(SelectingCardToLead), true);
        public static readonly GameState SelectingCardToFollow = new(nameof(SelectingCardToFollow), true);

        /// <summary>
        /// Private, so every state is one of the static instances and one state can be tested
        /// against another with a reference check.
        /// </summary>
        private GameState(string description, bool acceptsInput)
        {
            Description = description;
            AcceptsInput = acceptsInput;
        }

        /// <summary>
        /// Set only by the constructor, so a state's description and input flag never change after
        /// creation.
        /// </summary>
        public string Description { get; private set; }
        public bool AcceptsInput { get; private set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
