using System;
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Chess2.Engine;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.TwoPlayers.Chess2
{
    /// <summary>
    /// The engine's board and what its callers ask of it: the side to move, user moves, the CPU's choice and the
    /// opening book (Resources/Chess2/OpeningBook, the OpeningDatabase's entries as JSON).
    /// </summary>
    internal partial class ChessEngine
    {
        internal Difficulty difficulty;
        // In a puzzle the computer answers with this move ("e2e4") instead of searching.
        internal string puzzleMove;
        internal string startFEN;
        private OpeningDatabase opening_data;
        private bool isPuzzle;

        public ChessEngine(ChessControllerI controller, bool isPuzzle)
        {
            this.controller = controller;
            this.isPuzzle = isPuzzle;
        }

        public void init(bool loadOpeningBook, bool trackBotStats, bool initAlphaBeta)
        {
            SetBoard(Board.StartFEN);
            opening_data = ScriptableObject.CreateInstance<OpeningDatabase>();
            opening_data.allPositionsList = loadOpeningBook
                ? JsonConvert.DeserializeObject<List<OpeningDatabase.KVP>>(Resources.Load<TextAsset>("Chess2/OpeningBook").text)
                : new List<OpeningDatabase.KVP>();
            openingMoves = opening_data.AllPositions;
        }

        /// <summary>
        /// A new game from the position; its events reach this engine.
        /// </summary>
        internal void SetBoard(string fen)
        {
            startFEN = fen;
            board = new Board(fen) { handler = this };
        }

        public void OnDestroy()
        {
            Dispose();
        }

        public int SideToMove => (int) board.getSideToMove();

        public void SetSideToMove(PieceColor color)
        {
            board.setSideToMove(color);
        }

        public bool MakeSelectedMove(byte from, byte to)
        {
            return board.doMove((ushort) (from | to << 7));
        }

        /// <summary>
        /// Search depth by difficulty, one more with ten pieces or fewer left, less with the handicap (0 to 1).
        /// </summary>
        public int GetDepth(byte piecesOnBoard, Difficulty difficulty, float handicap)
        {
            int depth = difficulty == Difficulty.Easy ? 1 : difficulty == Difficulty.Medium ? 2 : 3;
            if (piecesOnBoard <= 10)
                depth++;
            return Math.Max(1, depth - (int) (handicap * 2f));
        }

        /// <summary>
        /// The CPU's move for the side to move (in a puzzle the one it is given), not yet made; null when it has none.
        /// </summary>
        internal Chess2Move? chooseMove(out ushort move, out int depth)
        {
            move = 0;
            depth = GetDepth((byte) board.countPiecesOnBoard(), difficulty, 0f);
            if (!HaveAnyMoves())
                return null;
            if (isPuzzle)
                move = (ushort) (Position.fromString(puzzleMove) | Position.fromString(puzzleMove.Substring(2)) << 7);
            else if (!ChooseCPUMove(0f, difficulty, ref move))
                return null;
            return new Chess2Move { from = GetChess2SqureFromSquare((byte) (move & 127)), to = GetChess2SqureFromSquare((byte) (move >> 7)), isValid = true };
        }
    }
}
