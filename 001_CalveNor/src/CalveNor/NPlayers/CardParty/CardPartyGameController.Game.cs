/*
 * Exposes the controller's current game and builds game-over arguments that hold a given game.
 */
using CalveNor.NPlayers.CardParty.Core;

namespace CalveNor.NPlayers.CardParty
{
    public partial class CardPartyGameController
    {
        public partial class GameOverArgs
        {
            /// <summary>
            /// Keeps the same game object rather than a snapshot.
            /// </summary>
            public GameOverArgs(CpGame game)
            {
                Game = game;
            }
        }

        // The game being played; null until Play
        public CpGame Game => _game;
    }
}
