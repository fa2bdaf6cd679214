/*
 * Builds moves in two stages. GeneratePseudoMoves scans the side to move's pieces; Steps covers
 * both leaping and sliding pieces, and Castle adds castling. GenerateLegalMoves then plays each
 * move on a copy and keeps it only when the mover's king is not attacked afterwards.
 */
using System;
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.Chess2.Engine
{
    /// <summary>
    /// The moves of the side to move: castling, en passant and promotion (always to a queen) included; the legal
    /// ones leave the mover's king out of check. Taking the king always counts, so a check can be seen as a move.
    /// </summary>
    public class MoveGenerator
    {
        private Board board;

        public MoveGenerator(Board board)
        {
            this.board = board;
        }

        public List<Move> GenerateLegalMoves()
        {
            List<Move> legal = new List<Move>();
            PieceColor side = board.sideToMove;
            foreach (Move move in GeneratePseudoMoves())
            {
                // A move onto a king is kept without being played; AlphaBetaSearcher.Search scores
                // it as Mate - ply.
                if (Math.Abs(board.squares[move.getTo()]) == Board.King)
                {
                    legal.Add(move);
                    continue;
                }
                // The copy keeps this board unchanged. make flips the side, so the check uses the
                // mover saved before the loop.
                Board after = new Board(board);
                after.make(move);
                if (!after.isInCheck(side))
                    legal.Add(move);
            }
            return legal;
        }

        List<Move> GeneratePseudoMoves()
        {
            List<Move> moves = new List<Move>();
            sbyte[] sq = board.squares;
            int sign = board.sideToMove == PieceColor.White ? 1 : -1;
            for (int from = 21; from <= 98; from++)
            {
                // Multiplying by sign makes the mover's pieces positive, so empty squares, enemy
                // pieces and border squares are skipped.
                int piece = sq[from] * sign;
                if (piece <= 0 || piece == Board.Off || sq[from] == Board.Off)
                    continue;
                switch (piece)
                {
                    case Board.Pawn:
                        // White pawns move towards row 0 (minus 10), black pawns plus 10.
                        int ahead = from - 10 * sign;
                        if (sq[ahead] == 0)
                        {
                            moves.Add(new Move(from, ahead, 0));
                            // White starts on 81 to 88 and black on 31 to 38, the only rows where
                            // a double step is allowed.
                            bool onStartRow = sign > 0 ? from > 80 : from < 40;
                            if (onStartRow && sq[ahead - 10 * sign] == 0)
                                moves.Add(new Move(from, ahead - 10 * sign, 0));
                        }
                        foreach (int side in new[] { -1, 1 })
                        {
                            int to = ahead + side;
                            // The Off test is needed because for black Off times sign is -7, which
                            // would look like an enemy piece.
                            if (sq[to] != Board.Off && sq[to] * sign < 0)
                                moves.Add(new Move(from, to, to));
                            else if (to == board.enPassant && board.enPassant != 0)
                                moves.Add(new Move(from, to, to + 10 * sign));
                        }
                        break;
                    case Board.Knight:
                        Steps(moves, from, Board.KnightSteps, sign, false);
                        break;
                    case Board.Bishop:
                        Steps(moves, from, Board.BishopSteps, sign, true);
                        break;
                    case Board.Rook:
                        Steps(moves, from, Board.RookSteps, sign, true);
                        break;
                    case Board.Queen:
                        Steps(moves, from, Board.BishopSteps, sign, true);
                        Steps(moves, from, Board.RookSteps, sign, true);
                        break;
                    case Board.King:
                        Steps(moves, from, Board.KingSteps, sign, false);
                        Castle(moves, from, sign);
                        break;
                }
            }
            return moves;
        }

        /// <summary>
        /// A ray stops at Off or at the mover's own piece. It records the target square as the
        /// capture, and leapers stop after one step.
        /// </summary>
        void Steps(List<Move> moves, int from, int[] steps, int sign, bool slide)
        {
            foreach (int step in steps)
                for (int to = from + step; board.squares[to] != Board.Off; to += step)
                {
                    int target = board.squares[to] * sign;
                    if (target > 0)
                        break;
                    moves.Add(new Move(from, to, target < 0 ? to : 0));
                    if (target < 0 || !slide)
                        break;
                }
        }

        // Castling: the right kept, the squares between empty, the king not in check and not crossing an attacked square.
        void Castle(List<Move> moves, int from, int sign)
        {
            // Black's bits are shifted down, so bit 1 is king side and bit 2 queen side for both
            // colours.
            int rights = sign > 0 ? board.castling & 3 : board.castling >> 2 & 3;
            PieceColor enemy = sign > 0 ? PieceColor.Black : PieceColor.White;
            // A king in check has no castling move.
            if (rights == 0 || board.isAttacked(from, enemy))
                return;
            sbyte[] sq = board.squares;
            // The crossed square is tested here; the landing square is tested by
            // GenerateLegalMoves' check test.
            if ((rights & 1) != 0 && sq[from + 1] == 0 && sq[from + 2] == 0 && sq[from + 3] == sign * Board.Rook && !board.isAttacked(from + 1, enemy))
                moves.Add(new Move(from, from + 2, 0));
            // Queen side needs three empty squares and the rook four columns away, but only the
            // square next to the king is tested for attack.
            if ((rights & 2) != 0 && sq[from - 1] == 0 && sq[from - 2] == 0 && sq[from - 3] == 0 && sq[from - 4] == sign * Board.Rook && !board.isAttacked(from - 1, enemy))
                moves.Add(new Move(from, from - 2, 0));
        }
    }
}
