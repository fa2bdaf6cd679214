/*
 * Rules and move picker for checkers on a grid of Piece values, where player 0 marks an empty
 * square, the sides are 1 and 2, and 3 - player gives the opponent. AddMovesForSquare lists steps
 * and jumps, GetBestMovesForPlayer scores each one by playing it on a copy through GetMoveScore,
 * and GetGoodMoveForPlayer picks at random among the top scores. DoMove applies a move to this
 * engine, removes a jumped piece, promotes, and passes the turn unless the piece may capture
 * again. Scoring looks one opponent reply ahead, and that reply is itself chosen without
 * lookahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalveNor.SyviRex;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.TwoPlayers.Dama
{
    public partial class CheckersEngine
    {
        public Grid2D<Piece> board;
        /// <summary>
        /// With takesForced set, captures replace plain moves whenever any exist. DoMove sets
        /// canContinueMoveAfterPromotion when a move promotes and clears it on the next real move.
        /// </summary>
        private bool takesForced, canContinueMoveAfterPromotion;


        public override string ToString() => ToPrettyString((l) => l, (_) => false);

        /// <summary>
        /// The copy takes the board and the side to move, but its two flags start false, so
        /// lookahead on the copy never forces captures.
        /// </summary>
        private CheckersEngine CreateCopy()
        {
            CheckersEngine c = new CheckersEngine();
            c.board = board.Clone();
            c.player = player;
            return c;
        }


        /// <summary>
        /// Adds nothing for squares that do not hold the side to move. With mustBeJump set, only
        /// captures are listed.
        /// </summary>
        private void AddMovesForSquare(Vector2Int sq, ref List<Move> result, bool mustBeJump = false)
        {
            int x = sq.x, y = sq.y;
            // Empty squares hold player 0, so they are skipped here along with enemy squares.
            if (board[x, y].player != player)
            {
                return;
            }

            // move checks
            if (!mustBeJump)
            {
                // Ordinary side-1 pieces step toward lower y and side-2 pieces toward higher y,
                // while queens step along all four diagonals. The target must be empty and on the
                // board.
                if (x >= 1 && y >= 1 && board[x - 1, y - 1].player == 0 &&
                    (board[x, y].isQueen == false ? player == 1 : true))
                    result.Add(new Move(){ from = sq, to = new Vector2Int(x - 1, y - 1) });
                if (x <= board.Height - 2 && y >= 1 && board[x + 1, y - 1].player == 0 &&
                    (board[x, y].isQueen == false ? player == 1 : true))
                    result.Add(new Move(){ from = sq, to = new Vector2Int(x + 1, y - 1) });
                if (x >= 1 && y <= board.Width - 2 && board[x - 1, y + 1].player == 0 &&
                    (board[x, y].isQueen == false ? player == 2 : true))
                    result.Add(new Move(){ from = sq, to = new Vector2Int(x - 1, y + 1) });
                if (x <= board.Height - 2 && y <= board.Width - 2 && board[x + 1, y + 1].player == 0 &&
                    (board[x, y].isQueen == false ? player == 2 : true))
                    result.Add(new Move(){ from = sq, to = new Vector2Int(x + 1, y + 1) });
            }

            {
                // Each call names a diagonal neighbour, and AddJumps tests the square past it:
                // from (2,2), neighbour (3,3) gives target 2*3-2 = 4, so (4,4).
                AddJumps(ref result, x - 1, y - 1, false);
                AddJumps(ref result, x + 1, y - 1, false);
                AddJumps(ref result, x - 1, y + 1, false);
                AddJumps(ref result, x + 1, y + 1, false);
            }

            void AddJumps(ref List<Move> moves, int x, int y, bool alreadyJumping)
            {
                // A piece (never a queen) jumps the enemy on (x, y), in any direction, onto the
                // empty square beyond it.
                int tx = 2 * x - sq.x, ty = 2 * y - sq.y;
                if (tx >= 0 && ty >= 0 && tx < board.Height && ty < board.Width && !board[sq].isQueen &&
                    board[x, y].player == 3 - player && board[tx, ty].player == 0)
                    moves.Add(new Move() { from = sq, to = new Vector2Int(tx, ty) });
            }
        }

        /// <summary>
        /// AddMovesForSquare decides whose pieces move from the engine's player field. The result
        /// is every candidate with its GetMoveScore value, best first, and it is empty when that
        /// side has no step or jump.
        /// </summary>
        public List<MoveWithScore> GetBestMovesForPlayer(int player, bool andFactorInResponse,
            Vector2Int? mustContinueFrom = null)
        {
            List<Move> moves = new List<Move>();
            List<MoveWithScore> result = new List<MoveWithScore>();
            for (int y = 0; y < board.Height; y++)
            {
                for (int x = 0; x < board.Width; x++)
                {
                    AddMovesForSquare(new Vector2Int(x, y), ref moves);
                }
            }
            
            // Shuffling before the stable descending sort at the end leaves equal-scored moves in
            // random order.
            moves = moves.Shuffled();

            if (takesForced)
            {
                if (mustContinueFrom.HasValue)
                {
                    // Only the capture moves from mustContinueFrom are left.
                    moves.Clear();
                    // Only jumps from the given square count, and if it has none the result is
                    // empty.
                    AddMovesForSquare(mustContinueFrom.Value, ref moves, true);
                }
                else
                {
                    var newMoves = new List<Move>();
                    for (int y = 0; y < board.Height; y++)
                    {
                        for (int x = 0; x < board.Width; x++)
                        {
                            AddMovesForSquare(new Vector2Int(x, y), ref newMoves, true);
                        }
                    }
                    
                    moves = moves.Shuffled();
                    
                    // Plain moves are kept only when no square on the board offers a capture.
                    if (newMoves.Count > 0)
                    {
                        moves = newMoves;
                    }
                }
            }

            foreach (var m in moves)
            {
                result.Add(new MoveWithScore()
                {
                    move = m,
                    score = GetMoveScore(m, andFactorInResponse)
                });
            }


            result = result.OrderByDescending((ms) => ms.score).ToList();
            return result;
        }

        /// <summary>
        /// Returns null both when no move exists and when the side ends its turn, and justEndTurn
        /// tells these two cases apart.
        /// </summary>
        public Move GetGoodMoveForPlayer(int player, Vector2Int? mustContinueFrom, out bool justEndTurn, bool andFactorInResponse = true)
        {
            var bestMoves = GetBestMovesForPlayer(player, andFactorInResponse, mustContinueFrom);
            const float chanceIfNotEndTurn = 0.95f;
            float chanceIfEndTurn = 1f - chanceIfNotEndTurn;

            var endTurnMove = bestMoves.FirstOrDefault((l) => l.move is null);
            bool capable = endTurnMove != null;
            if (capable)
            {
                // chanceIfEndTurn is 1 - 0.95 = 0.05, so when a null end-turn entry is offered,
                // the turn ends about one time in twenty.
                justEndTurn = UnityEngine.Random.value < chanceIfEndTurn;
            }
            else
            {
                justEndTurn = false;
            }

            MoveWithScore mayBeMs = null;
            if (justEndTurn == false && bestMoves.Count > 0)
            {
                var bestScore = bestMoves.Max((ms) => ms.score);
                var maxScoreMoves = bestMoves.Where((ms) => ms.score == bestScore).ToArray();
                if (maxScoreMoves.Length > 0)
                {
                    // Integer Random.Range excludes its upper bound, so with three moves tied at
                    // 40, each is picked a third of the time.
                    mayBeMs = maxScoreMoves[UnityEngine.Random.Range(0, maxScoreMoves.Length)];
                }
            }

            return mayBeMs is null ? null : mayBeMs.move;
        }

        private bool IsPromotion(Move m, Piece piece)
        {
            // The promotion row follows the move direction: side 1 heads for y = 0 and side 2 for
            // y = Width - 1.
            return m.to.y == (piece.player == 1 ? 0 : board.Width - 1);
        }
        
        public void DoMove(Move m)
        {
            if (m is null)
            {
                if (canContinueMoveAfterPromotion)
                    player = 3 - player;
            }
            else
            {
                bool promoted = false;
                var piece = board[m.from];
                // default(Piece) has player 0, so this empties the origin before the piece lands.
                board[m.from] = default;
                canContinueMoveAfterPromotion = false;
                if (piece.isQueen == false && IsPromotion(m, piece))
                {
                    piece.isQueen = true;
                    canContinueMoveAfterPromotion = true;
                    promoted = true;
                }

                board[m.to] = piece;
                // A move of two squares on both axes is a jump. Halving from + to in integers
                // gives the captured square, so (2,2) to (4,4) clears (3,3).
                if (Mathf.Abs(m.to.x - m.from.x) == 2 && Mathf.Abs(m.to.y - m.from.y) == 2)
                {
                    board[(m.from + m.to) / 2] = default;
                    // Returning here skips the turn flip below, so the same side moves again. This
                    // does not happen when the jump just promoted.
                    if (CanTake(m.to) && !promoted)
                    {
                        return;
                    }
                }
            }

            player = 3 - player;
        }

        // Ending the turn leaves the board as it is: the side's own score.
        private int GetNonMoveScore(int player, bool andFactorInResponse)
        {
            return Score(player);
        }

        /// <summary>
        /// A null move scores the board as it stands. Otherwise the move is played on a copy,
        /// promotion adds 15, and the mover's Score after the move is added.
        /// </summary>
        public int GetMoveScore(Move m, bool andFactorInResponse = true)
        {
            if (m is null)
            {
                return GetNonMoveScore(player, andFactorInResponse);
            }

            var piece = board[m.from];
            var next = CreateCopy();
            next.DoMove(m);

            int r = 0;
            bool promoted = IsPromotion(m, piece);
            if (promoted)
            {
                r += 15;
            }

            r += next.Score(player);
            // The reply is picked with lookahead off, so scoring never recurses deeper than one
            // reply.
            var oppBest = andFactorInResponse ? next.GetGoodMoveForPlayer(3 - player, null, out bool __, false) : null;
            if (andFactorInResponse && !ReferenceEquals(oppBest, null))
            {
                next.DoMove(oppBest);
                int ability = next.Score(3 - player);
                // The reply's Score is taken as a ratio to r, scaled by 70 and subtracted. For
                // example, r = 40 and ability = 20 give 20 / 40 * 70 = 35, so r drops to 5.
                r -= (int)((((float)ability / (float)r)) * 70);
            }

            // The jump bonus is added after the penalty, so it stays out of the ratio above.
            if (Mathf.Abs(m.to.x - m.from.x) == 2 && Mathf.Abs(m.to.y - m.from.y) == 2)
            {
                r += 17;
            }

            return r;
        }

        [JsonObject]
        public class Move
        {
            /// <summary>
            /// A null Move stands for ending the turn in GetMoveScore, DoMove and
            /// GetGoodMoveForPlayer.
            /// </summary>
            public SerializableVector2Int from, to;
        }

        [JsonObject]
        public class MoveWithScore
        {
            public Move move;
            public int score;
        }

        public struct Piece
        {
            public int player;
            public bool isQueen;
        }
    }
}
