using System;
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.Chess2.Engine
{
    /// <summary>
    /// Negamax search with alpha-beta cuts to a fixed depth over material and a little centre play. With
    /// pickAmongBest the move is drawn among those scoring within a tenth of a pawn of the best.
    /// </summary>
    public class AlphaBetaSearcher
    {
        const float Mate = 100000f;
        static readonly float[] Values = { 0f, 100f, 500f, 320f, 330f, 900f, 0f };
        private Board board;
        private int depth;

        public AlphaBetaSearcher(Board board, int depth)
        {
            this.board = board;
            this.depth = Math.Max(1, depth);
        }

        public float getValueOfMove(out Move move, bool pickAmongBest)
        {
            List<Move> moves = board.generateMoves();
            List<(Move move, float value)> scored = new List<(Move, float)>();
            float best = -Mate * 2;
            foreach (Move m in moves)
            {
                Board after = new Board(board);
                after.make(m);
                float value = -Search(after, depth - 1, -Mate * 2, -best + (pickAmongBest ? 10f : 0f) + 1f, 1);
                scored.Add((m, value));
                best = Math.Max(best, value);
            }
            move = default;
            List<Move> candidates = scored.FindAll(s => s.value >= best - (pickAmongBest ? 10f : 0f)).ConvertAll(s => s.move);
            if (candidates.Count > 0)
                move = candidates[UnityEngine.Random.Range(0, candidates.Count)];
            return best;
        }

        float Search(Board position, int depthLeft, float alpha, float beta, int ply)
        {
            if (depthLeft <= 0)
                return Evaluate(position);
            List<Move> moves = position.generateMoves();
            if (moves.Count == 0)
                return position.isInCheck(position.sideToMove) ? -Mate + ply : 0f;
            foreach (Move m in moves)
            {
                if (Math.Abs(position.squares[m.getTo()]) == Board.King)
                    return Mate - ply;
                Board after = new Board(position);
                after.make(m);
                float value = -Search(after, depthLeft - 1, -beta, -alpha, ply + 1);
                if (value >= beta)
                    return value;
                alpha = Math.Max(alpha, value);
            }
            return alpha;
        }

        // Material and a bonus for pieces near the centre, from the side to move's view.
        static float Evaluate(Board position)
        {
            float score = 0f;
            for (int s = 21; s <= 98; s++)
            {
                int piece = position.squares[s];
                if (piece == 0 || piece == Board.Off)
                    continue;
                int row = (s - 21) / 10, col = (s - 21) % 10;
                float centre = 7f - Math.Abs(2 * row - 7) / 2f - Math.Abs(2 * col - 7) / 2f;
                float value = Values[Math.Abs(piece)] + (Math.Abs(piece) == Board.King ? 0f : centre * 3f);
                score += piece > 0 ? value : -value;
            }
            return position.sideToMove == PieceColor.White ? score : -score;
        }
    }

    public class AlphaBeta2 : AlphaBetaSearcher
    {
        public AlphaBeta2(Board board, int depth) : base(board, depth)
        {
        }
    }

    public class AlphaBetaSearcher3 : AlphaBetaSearcher
    {
        public AlphaBetaSearcher3(Board board, int depth) : base(board, depth)
        {
        }
    }

    /// <summary>
    /// Squares by name: "e2" for the mailbox square of e2 and back.
    /// </summary>
    public static class Position
    {
        public static string toString(int square) => "" + (char) ('a' + (square - 21) % 10) + (char) ('8' - (square - 21) / 10);

        public static int fromString(string name) => 21 + (name[0] - 'a') + 10 * ('8' - name[1]);
    }

    /// <summary>
    /// A move in long algebraic notation ("e2e4") split into the names of its two squares.
    /// </summary>
    public static class AlgebraicNotationDecoder
    {
        public static (string StartPosition, string EndPosition) Decode(string move) => (move.Substring(0, 2), move.Substring(2, 2));
    }
}
