using System;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Chess2.Engine;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CalveNor.TwoPlayers.Chess2
{
    public class Chess2Move
    {
        public Chess2Square square;
        public bool isValid;

        public override string ToString()
        {
            return square.ToString();
        }

    }

    /// <summary>
    /// This class is an object of Engine.EventHandler.
    /// </summary>
    internal class ChessEngine : Engine.EventHandler
    {
        private ChessControllerI controller;
        public Engine.Board board;
        private int botDepthSum;
        private long botTimeSum;
        private int botCount;
        private AlphaBeta2 alphaBeta2;
        private Dictionary<ulong, PositionCompact> openingMoves;
        /// <summary>
        /// Chance of trying the opening book on each CPU move; easier levels lean on the book more,
        /// Impossible almost never.
        /// </summary>
        public static Dictionary<Difficulty, float> useOpeningMoveProbs = new Dictionary<Difficulty, float>
        {
            {Difficulty.Impossible, 0.03f}, {Difficulty.Hard, 0.21f}, {Difficulty.Normal, 0.42f}, {Difficulty.Easy, 0.71f}
        };
        private System.Random rand;


        internal void Dispose()
        {
            board = null;
            openingMoves = null;
        }

        public void OnCapturedPiece(byte square)
        {
            DispatchEvent(() => {
                var chess2Square = GetChess2SqureFromSquare(square);
                var piece = chess2Square.piece;
                controller._vfx.dieVFX(piece.gameObject);
                chess2Square.piece = null;
            });
        }

        public void OnMovePiece(byte fromSquare, byte toSquare)
        {
            DispatchEvent(() => {
                var fromChess2Square = GetChess2SqureFromSquare(fromSquare);
                var chess2Square = GetChess2SqureFromSquare(toSquare);
                chess2Square.piece = fromChess2Square.piece;
                fromChess2Square.piece = null;

                chess2Square.piece.maiMosso = false;

                if (chess2Square.piece.tipoPezzo == Chess2Piece.TipoPezzo.Pedone
                    && Mathf.Abs(fromChess2Square.coordinate.y - chess2Square.coordinate.y) > 1)
                {
                    chess2Square.piece.avanzatoDiDueCase = true;
                }
                else
                {
                    // Any non-double-step move clears the double-step flag on both players'
                    // tracked pieces, so it lasts a single reply.
                    controller.MyPlayers[0].piece.avanzatoDiDueCase = false;
                    controller.MyPlayers[1].piece.avanzatoDiDueCase = false;
                }

                controller.CollecteWhiteBlackControl();
            });
        }

        public void OnPromotion(byte square)
        {
            DispatchEvent(() => {
                var chess2Square = GetChess2SqureFromSquare(square);
                var piece = chess2Square.piece;
                // Only the type and material change here; the GameObject is kept.
                piece.tipoPezzo = Chess2Piece.TipoPezzo.Regina;
                controller.MyPlayers[1].instantiateMaterial.InstantiateMaterialByChess2Piece(piece);
            });
        }

        private void DispatchEvent(Action action)
        {
            action();
        }

        internal void SetSideToMove(Player player)
        {
            // PlayerTwo maps to White and PlayerOne to Black.
            SetSideToMove(player == Player.Blue ? PieceColor.White : PieceColor.Black);
        }



        //////////////////////////////
        // CPU METHODS
        //////////////////////////////

        ///<summary>
        /// checks if the board is in a checkmate position
        ///</summary>

        public bool IsCheckmated()
        {
            // Checkmate means no move is available and the side to move is in check; stalemate is
            // the same with no check.
            return !HaveAnyMoves() && IsInCheck(SideToMove);
        }

        public bool IsStalemated()
        {
            return !HaveAnyMoves() && !IsInCheck(SideToMove);
        }


        ///<summary>
        /// checks if there is any legal move available within the position
        ///</summary>
        public bool HaveAnyMoves()
        {
            // Walks the 10-wide padded board; reaching 29 jumps to 80, so after the increment
            // scanning resumes at 81, skipping the squares in between.
            for (byte s = 21; s <= 98; s++)
            {
                if (s == 29)
                {
                    s = 80;
                    continue;
                }

                if (IsAlien(s))
                    continue;

                for (var direction = 0; direction < GetNumDirections(s); direction++)
                    if (GetPieceColor(s) == SideToMove)
                    {
                        var toSquare = s + GetDirectionValue(s, direction);
                        if (IsAlien(toSquare))
                            continue;

                        // An empty target or an enemy piece counts as a move; this checks piece
                        // geometry only, not whether the move leaves the king in check.
                        if (board.get(toSquare) == (int) PieceColor.Any)
                            return true;
                        if (GetPieceColor(s) != GetPieceColor(toSquare))
                            return true;
                    }
            }
            return false;
        }

        ///<summary>
        /// checks for check validity
        ///</summary>
        public bool IsInCheck(int sideToCheck)
        {
            // Works on a copy with the opponent to move, and reports check if any of the
            // opponent's legal moves captures this side's king square.
            var tempBoard = new Engine.Board(board);
            var temp = (PieceColor) sideToCheck;
            tempBoard.setKingLocations(board.getKingSquare(temp), board.getKingSquare(temp == PieceColor.White ? PieceColor.Black : PieceColor.White));
            tempBoard.setSideToMove(temp == PieceColor.White ? PieceColor.Black : PieceColor.White);
            var legalMoves = new MoveGenerator(tempBoard).GenerateLegalMoves();
            foreach (var move in legalMoves)
            {
                var complexMove = move;
                if (complexMove.getCapturedSquare() == board.getKingSquare(temp))
                    return true;
            }
            return false;
        }



        public void UpdateState()
        {
            if (IsCheckmated())
                controller.IsEnd = new[]{Player.Red, Player.Blue};
            else
            if (IsStalemated())
                controller.IsEnd = new Player[0];
            else
                controller.IsEnd = null;
        }


        /////////////////////////////////////////////////////////////////
        /// GetPossibleMoves
        internal List<Chess2Move> GetPossibleMoves(Chess2Square chess2Square)
        {
            // Only the side to move gets targets; other pieces return an empty list.
            byte square = GetSquareFromChess2Square(chess2Square);
            List<Chess2Move> ret = new List<Chess2Move>();

            int colorToMove = board.getPieceColor(square);
            if (colorToMove == (int) SideToMove)
            {
                for (int i = 0; i < GetNumDirections(square); i++)
                {
                    byte toSquare = (byte)(square + GetDirectionValue(square, i));

                    if (IsAlien(toSquare))
                        continue;

                    int toSquareColor = board.get(toSquare);

                    // Direction vuota
                    if (toSquareColor == (int) PieceColor.Any)
                        ret.Add(new Chess2Move(){square = GetChess2SqureFromSquare(toSquare), isValid = false});

                    // pezzo contro
                    if (toSquareColor != (int)SideToMove)
                        ret.Add(new Chess2Move(){square = GetChess2SqureFromSquare(toSquare), isValid = true});
                }
            }

            return ret;
        }

        private byte GetSquareFromChess2Square(Chess2Square chess2Square)
        {
            // Maps board coordinates to the padded 10-wide index: x shifts by 2, y is flipped;
            // e.g. coordinate (0,0) gives posX 2, posY 7, square 21+1+60 = 82.
            byte posX = (byte) (chess2Square.coordinate.x + 2);
            byte posY = (byte) (9 - (chess2Square.coordinate.y + 2));

            var square = (byte) (21 + (posX - 1) + ((posY - 1) * 10));
            return square;
        }

        private Chess2Square GetChess2SqureFromSquare(byte square)
        {
            // Inverse of GetSquareFromChess2Square; e.g. 82 gives posX 2, posY 7, coordinate
            // (0,0). The returned square is a new object with no piece attached.
            byte posX = (byte) ((square - 21) % 10 + 1);
            byte posY = (byte) ((square - 21) / 10 + 1);

            Chess2Square chess2Square = new Chess2Square();
            chess2Square.coordinate = new Vector2Int(posX - 2, (9 - posY) - 2);

            return chess2Square;
        }



        ///<summary>
        /// user move processing
        ///</summary>

        public bool MakeUserMove(Chess2Square chess2SquareFrom, Chess2Square chess2SquareTo)
        {
            byte from = GetSquareFromChess2Square(chess2SquareFrom);
            byte to = GetSquareFromChess2Square(chess2SquareTo);

            if (MakeSelectedMove(from, to))
            {
                return true;
            }
            return false;
        }

        ///////////////////////////
        /// GetAlgebraicNotion
        private string GetAlgebraicNotion(Chess2Square chess2Square)
        {
            int x = chess2Square.coordinate.x;
            int y = chess2Square.coordinate.y;

            int offsetX = 5;
            int offsetY = 5;

            string xComp = "";
            string yComp = "";
            // Pushes each component 5 away from zero with its sign kept; e.g. (-1, 2) gives "7-6",
            // row first.
            if (x < 0)
                xComp = (x - offsetX).ToString();
            else
                xComp = (x + offsetX).ToString();

            if (y < 0)
                yComp = (y - offsetY).ToString();
            else
                yComp = (y + offsetY).ToString();


            return yComp + xComp;
        }

        private string GetOpeningMove(Difficulty difficulty)
        {
            if (openingMoves == null || board == null)
                return null;

            if (!openingMoves.TryGetValue(board.getZobristKey(), out var position) || position.moves == null || position.moves.Count == 0)
                return null;

            if (rand == null)
                rand = new System.Random();

            // Weighted pick by book count: a random value in [0,total) is reduced by each count
            // until it goes negative; e.g. counts 3 and 1, pick 3.2 selects the second move.
            long total = position.moves.Sum(m => (long) m.count);
            // Positions whose counts sum to zero or less are treated as absent from the book.
            if (total <= 0)
                return null;

            long pick = (long) (rand.NextDouble() * total);
            foreach (var bookMove in position.moves)
            {
                pick -= bookMove.count;
                if (pick < 0)
                    return bookMove.move;
            }

            return null;
        }

        /////////////////////
        ///ChooseCPUMove

        public bool ChooseCPUMove(float floatHandicap, Difficulty difficulty, ref ushort move)
        {
            int openingProb;
            switch (difficulty)
            {
                case Difficulty.Impossible:
                case Difficulty.Hard:
                case Difficulty.Normal:
                case Difficulty.Easy:
                    // Book use needs openingProb above 1, so a handicap near 1 or a small book
                    // skips the opening lookup.
                    openingProb = (int) (opening_data.Moves.Count * (1.0f - floatHandicap));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(difficulty), difficulty, null);
            }

            var available = board.generateMoves();

            if (openingProb > 1 && available.Count > 0)
            {
                // floatHandicap 0 to 1.0f
                if (Random.value <= useOpeningMoveProbs[difficulty])
                {
                    var openingMove = GetOpeningMove(difficulty);
                    if (openingMove != null)
                    {
                        var openistr = AlgebraicNotationDecoder.Decode(openingMove);
                        var AvailableMovesMapFrom = new Dictionary<string, int>();
                        var AvailableMovesMapTo = new Dictionary<string, int>();
                        for (var i = 0; i < available.Count; i++)
                        {
                            var moveFrom = Position.toString(available[i].getFrom());
                            // Later moves from the same square overwrite earlier ones, so each map
                            // keeps only the last index per square.
                            AvailableMovesMapFrom[moveFrom] = i;
                            var moveTo = Position.toString(available[i].getTo());
                            AvailableMovesMapTo[moveTo] = i;
                        }

                        AvailableMovesMapFrom.TryGetValue(openistr.StartPosition, out var fromKey);
                        AvailableMovesMapTo.TryGetValue(openistr.EndPosition, out var toKey);
                        // Uses the book move only when its start and end map to the same generated
                        // move index; a square missing from either map leaves index 0, so two
                        // misses still match move 0.
                        if (fromKey == toKey)
                        {
                            move = available[fromKey].getMove();

                            return true;
                        }
                    }
                }
            }

            // Both searchers are built every call, though each difficulty uses at most one of
            // them.
            var alphaBetaSearcher = new AlphaBetaSearcher(board, GetDepth((byte) board.countPiecesOnBoard(), difficulty, floatHandicap));
            var alphaBetaSearcher3 = new AlphaBetaSearcher3(board, GetDepth((byte) board.countPiecesOnBoard(), difficulty, floatHandicap));

            float valueOfMove;
            // Impossible passes false here and every other level true, changing how the search
            // picks its move.
            var flag = difficulty != Difficulty.Impossible;

            switch (difficulty)
            {
                case Difficulty.Impossible:
                case Difficulty.Hard:
                    alphaBeta2 = new AlphaBeta2(board, GetDepth((byte)board.countPiecesOnBoard(), difficulty, floatHandicap));
                    valueOfMove = alphaBeta2.getValueOfMove(out var moveInCpu2, flag);
                    move = moveInCpu2.getMove();
                    break;
                case Difficulty.Normal:
                    valueOfMove = alphaBetaSearcher.getValueOfMove(out var moveInCpu, flag);
                    move = moveInCpu.getMove();
                    break;
                case Difficulty.Easy:
                    valueOfMove = alphaBetaSearcher3.getValueOfMove(out var moveInCpu3, flag);
                    move = moveInCpu3.getMove();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(difficulty), difficulty, null);
            }


            return true;
        }

        ///<summary>
        /// performs the selected cpu move
        ///</summary>
        public bool DoMove(ushort move)
        {
            try
            {
                return board.doMove(move);
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                // After a logged failure the same move is attempted once more; a second failure
                // propagates.
                return board.doMove(move);
            }
        }

        public void MakeCPUMove(float floatHandicap, Difficulty difficulty)
        {

            ushort move = 0;
            if (ChooseCPUMove(floatHandicap, difficulty, ref move))
            {
                TrackBotStats();
                DoMove(move);
            }
        }



        /////////////////////////////////////////////////////////
        /// alcune funzioni di supporto


        internal void TrackBotStats()
        {
        }
    }
}
