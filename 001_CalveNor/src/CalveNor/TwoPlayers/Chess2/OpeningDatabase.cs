/*
 * Holds an opening book as a ScriptableObject, with positions stored as a serializable list of key
 * and compact-position pairs and exposed as a dictionary. Compact moves keep square bytes and a
 * popularity count, while the JSON shapes for moves and positions carry white, draw and black
 * counts whose sum is their popularity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

namespace CalveNor.TwoPlayers.Chess2 {
    [PreferBinarySerialization] public class OpeningDatabase : ScriptableObject {
        [Serializable] 
        public class KVP
        {
            public ulong key;
            public PositionCompact position;
        }
        public Dictionary<ulong, PositionCompact> AllPositions { 
            // Each get builds a new dictionary from the list, so a repeated key throws and changes
            // to the result are not stored back.
            get => allPositionsList.ToDictionary(kvp=>kvp.key, kvp=>kvp.position);
            set => allPositionsList = value.Select(kvp=>new KVP() {key = kvp.Key, position = kvp.Value}).ToList();
        }

        public List<KVP> allPositionsList;
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class MoveCompact {
        /// <summary>
        /// Kept out of JSON; only the uci text is written, and reading it sets both bytes.
        /// </summary>
        [JsonIgnore] public byte from, to;
        public int pop;
        [JsonIgnore] public long Popularity => pop;
        /// <summary>
        /// The move as "e2e4": from's square name, then to's.
        /// </summary>
        public string uci {
            get { return Engine.Position.toString(from) + Engine.Position.toString(to); }
            // to is parsed from the text after its first two characters.
            set { from = (byte) Engine.Position.fromString(value); to = (byte) Engine.Position.fromString(value.Substring(2)); }
        }
    }
    
    [JsonObject(MemberSerialization.OptOut)]
    public class MoveInf {
        
        public string uci, san;
        public int averageRating;
        public long white,draws,black;
        [JsonIgnore] public long Popularity => white + draws + black;
    }
    
    [JsonObject(MemberSerialization.OptOut)]
    public class PositionInf {
        public long white,draws,black;
        public List<MoveInf> moves;
        public string fenString;
        [JsonIgnore] public long Popularity => white + draws + black;
    }
}
