/*
 * Collects players through a nested builder and exposes them as a fixed read-only list, looked up
 * either by a wrapping integer index or by player id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex.Functional;

namespace CalveNor.NPlayers.CardParty.Core
{
    public partial class CpPlayerList : IReadOnlyList<CpPlayer>
    {
        public const int MinPlayerCount = 2;
        public const int MaxPlayerCount = 10;
        public class Builder
        {
            public void AddPlayer(CpPlayerKind kind, string name)
            {
                // Additions past MaxPlayerCount are dropped without any error, and nothing here
                // enforces MinPlayerCount.
                if (_players.Count < MaxPlayerCount) _players.Add(CpPlayer.Create(kind, name));
            }

            public void AddPlayer(CpPlayer player)
            {
                if (_players.Count < MaxPlayerCount) _players.Add(player);
            }

            public CpPlayerList Build() => new(_players.AsReadOnly());

            List<CpPlayer> _players = new();
        }

        public IEnumerator<CpPlayer> GetEnumerator() => _players.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _players.GetEnumerator();

        public int Count => _players.Count;

        /// <summary>
        /// The index wraps in both directions: with 4 players, index 5 gives the player at 1 and
        /// index -1 gives the player at 3.
        /// </summary>
        public CpPlayer this[int index] => _players[(index % _players.Count + _players.Count) % _players.Count];

        /// <summary>
        /// A linear scan by Id, so if two players share an id the earlier one wins.
        /// </summary>
        public CpPlayer this[CpPlayerId id] => _players[_players
            .Index()
            .Where(tup => tup.Item.Id == id)
            .Select(tup => tup.Index)
            .First()]; // This still throws if the player id is bad

        readonly IReadOnlyList<CpPlayer> _players;
    }
}
