using System;
using System.IO;
using CalveNor.SyviRex.Functional;
using System.Linq;

namespace CalveNor.NPlayers.CardParty.Core
{
    /// <summary>
    /// An event that occurs in response to an a game state monitor selecting a suit.<br/>
    /// <br/>
    /// Callers must check the <see cref="CpEvent.Success"/> member before accessing any other members. If that property is <c>false</c> it means the selection failed due to some violation of the rules.
    /// </summary>
    public partial class CpSelectedSuitEvent : CpEvent
    {
        public readonly CpSuit Suit;
        public readonly CpPlayer Player;

        /// <summary>
        /// Reads one selected-suit event: the player id comes first, then the suit, which is the
        /// order Write emits them in.
        /// </summary>
        public static Result<CpEvent> ReadSelectedSuit(CpGame game, BinaryReader reader)
        {
            var player = game.Players[CpPlayerId.Read(reader)];
            var suit = CpSuit.Read(reader);
            var evt = new CpSelectedSuitEvent(player, suit);

            // The rules guard runs only for a local player's selection; events for other player
            // kinds are accepted as read. No suit may be selected while any player still owes
            // draws or has a challenged outcome.
            return player.Kind == CpPlayerKind.Local
                ? game.GuardedExecution<CpEvent>(
                    () => !game.Players.Any((p) => p.MustDrawCards || p.OutcomeChallenged),
                    CpPhaseAction.ChangeSuit,
                    evt
                )
                : Success<CpEvent>(evt);
        }

        public override string ToString()
        {
            return $"{Player.Name} has selected {Suit}";
        }

        protected override void Write(BinaryWriter writer)
        {
            Player.Id.Write(writer);
            Suit.Write(writer);
        }
    }

    /// <summary>
    /// An event that occurs in response to a player declaring their last card.
    /// </summary>
    public partial class CpDeclaredLastCard : CpEvent
    {
        public readonly CpPlayer Player;

        /// <summary>
        /// Replaying a declaration goes through the same phase guard as a live one, so it fails
        /// while any player must draw or has a challenged outcome.
        /// </summary>
        public static Result<CpEvent> ReadDeclaredLastCard(CpGame game, BinaryReader reader)
        {
            var player = game.Players[CpPlayerId.Read(reader)];

            return game.GuardedExecution<CpEvent>(
                () => !game.Players.Any((p) => p.MustDrawCards || p.OutcomeChallenged),
                CpPhaseAction.DeclareLast,
                new CpDeclaredLastCard(player)
            );
        }

        public override string ToString()
        {
            return $"{Player.Name} declared their last card";
        }

        protected override void Write(BinaryWriter writer)
        {
            Player.Id.Write(writer);
        }
    }

    /// <summary>
    /// An event that occurs in response to a player challenging another player's last card declaration.<br/>
    /// <br/>
    /// Callers must check the <see cref="CpEvent.Success"/> member before accessing any other members. If that property is <c>false</c> it means the last card declaration was correct and the challenging player lost the challenge.
    /// </summary>
    public partial class CpLostLastCardChallenge : CpEvent
    {
        public readonly CpPlayer Challenger;
        public readonly CpPlayer Loser;

        /// <summary>
        /// The challenger's id is read before the loser's, matching the order in Write.
        /// </summary>
        public static Result<CpEvent> ReadLostLastCardChallenge(CpGame game, BinaryReader reader)
        {
            var challenger = game.Players[CpPlayerId.Read(reader)];
            var loser = game.Players[CpPlayerId.Read(reader)];

            return game.GuardedExecution<CpEvent>(
                () => !game.Players.Any((p) => p.MustDrawCards || p.OutcomeChallenged),
                CpPhaseAction.ChallengeLastCard,
                new CpLostLastCardChallenge(challenger, loser)
            );
        }

        public override string ToString()
        {
            return $"{Challenger.Name} lost a challenge against {Loser.Name}, who successfully first called their last card";
        }

        protected override void Write(BinaryWriter writer)
        {
            Challenger.Id.Write(writer);
            Loser.Id.Write(writer);
        }
    }

    /// <summary>
    /// An event that occurs in response to the discard pile being reclaimed when the draw pile is exhausted.
    /// </summary>
    public partial class CpDiscardsReclaimed : CpEvent
    {
        public readonly CpCard[] Reclaimed;

        public static Result<CpEvent> ReadDiscardsReclaimed(CpGame game, BinaryReader reader)
        {
            // The count comes from the stream, so it is bounded by the card list size before any
            // array is allocated. A negative or oversized count fails instead of throwing.
            int count = reader.ReadInt32();
            if (count < 0 || count > CpCardList.Count) { return Failure<CpEvent>("invalid count"); }
            var reclaimed = new CpCard[count];
            for (int i = 0; i < count; i++) { reclaimed[i] = CpCard.Read(reader); }

            return Success<CpEvent>(new CpDiscardsReclaimed(reclaimed));
        }

        protected override void Write(BinaryWriter writer)
        {
            // Length goes first so the reader can size its array before reading the cards.
            writer.Write(Reclaimed.Length);
            foreach (var card in Reclaimed) { card.Write(writer); }
        }
    }

    /// <summary>
    /// An event that occurs in response to a player winning the game.
    /// </summary>
    public partial class CpWonGameEvent : CpEvent
    {
        public readonly CpPlayer Winner;

        public static Result<CpEvent> ReadWonGame(CpGame game, BinaryReader reader)
        {
            var winner = game.Players[CpPlayerId.Read(reader)];
            return Success<CpEvent>(new CpWonGameEvent(winner));
        }

        public override string ToString()
        {
            return $"{Winner.Name} won the game!";
        }

        protected override void Write(BinaryWriter writer)
        {
            Winner.Id.Write(writer);
        }
    }
}
