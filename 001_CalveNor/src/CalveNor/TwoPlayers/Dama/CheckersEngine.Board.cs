using System;
using System.Collections.Generic;
using System.Text;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.TwoPlayers.Dama
{
    /// <summary>
    /// The side to move, the board's score and the controller's entry: the board read from the
    /// pieces, then the best move. Side 1 is Blue (moving to row 0), side 2 Red.
    /// </summary>
    public partial class CheckersEngine
    {
        public static readonly CheckersEngine MyEngine = new CheckersEngine();

        public int player;
        public string fileDiLog = "checkers";
        public Move bestMove;

        /// <summary>
        /// With pezzoDaMuovere -1 the best move of the side to move; otherwise that piece's best move.
        /// bestMove is null when there is none.
        /// </summary>
        public void GetBestMove(List<PezzoDama> pieces, string fileDiLog, int pezzoDaMuovere)
        {
            board = new Grid2D<Piece>(8, 8);
            foreach (PezzoDama p in pieces)
                board[p.controller.GetSquare(pezzo: p).coordinates] = new Piece { player = p.player == Player.Blue ? 1 : 2, isQueen = p.isKing };
            player = pieces[0].controller.turno == Player.Blue ? 1 : 2;
            takesForced = GameSettingsPersist.Instance.GetCheckerTake();
            bestMove = null;
            if (pezzoDaMuovere < 0)
            {
                bestMove = GetGoodMoveForPlayer(player, null, out bool _);
            }
            else
            {
                Vector2Int from = pieces[pezzoDaMuovere].controller.GetSquare(pezzo: pieces[pezzoDaMuovere]).coordinates;
                foreach (MoveWithScore ms in GetBestMovesForPlayer(player, true))
                    if (bestMove == null && ms.move.from == from)
                        bestMove = ms.move;
            }
            this.fileDiLog = fileDiLog;
        }

        /// <summary>
        /// Ten for each of the side's pieces, fifteen for a queen.
        /// </summary>
        public int Score(int side)
        {
            int score = 0;
            foreach (Grid2D<Piece>.CellInf c in board)
                if (c.cell.player == side)
                    score += c.cell.isQueen ? 15 : 10;
            return score;
        }

        public bool CanTake(Vector2Int sq)
        {
            List<Move> jumps = new List<Move>();
            AddMovesForSquare(sq, ref jumps, true);
            return jumps.Count > 0;
        }

        /// <summary>
        /// The board as text, the last row first: '.' empty, b/r pieces, B/R queens, '*' marked.
        /// </summary>
        public string ToPrettyString(Func<string, string> line, Func<Vector2Int, bool> marked)
        {
            StringBuilder sb = new StringBuilder();
            for (int y = board.Height - 1; y >= 0; y--)
            {
                string row = "";
                for (int x = 0; x < board.Width; x++)
                {
                    Piece p = board[x, y];
                    row += marked(new Vector2Int(x, y)) ? '*' : p.player == 0 ? '.' : p.isQueen ? "BR"[p.player - 1] : "br"[p.player - 1];
                }
                sb.AppendLine(line(row));
            }
            return sb.ToString();
        }
    }
}
