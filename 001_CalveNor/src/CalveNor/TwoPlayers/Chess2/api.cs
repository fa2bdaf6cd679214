/*
 * Links the scene chess board, which is made of Chess2Square and Chess2Piece objects held by a
 * controller, to the numeric engine board. Engine callbacks for a capture, a move or a promotion
 * update the matching scene squares and pieces. User moves are turned from square coordinates into
 * engine square indices before they are applied. CPU moves come either from an opening book keyed
 * by the board's Zobrist key and weighted by popularity, or from one of three alpha-beta searchers
 * chosen by difficulty. UpdateState turns checkmate and stalemate into the controller's end
 * result. The board and openingMoves fields must be set before use; Dispose clears both.
 */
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
    /// <summary>
    /// A move between two scene squares; ToString shows only the destination's coordinate.
    /// </summary>
    public struct Chess2Move
    {
        public Chess2Square from, to;
        public bool isValid;

        public override string ToString()
        {
            return to.ToString();
        }

    }

    /// <summary>
    /// This class is an object of Engine.EventHandler.
    /// </summary>
    internal partial class ChessEngine : Engine.EventHandler
    {
        private ChessControllerI controller;
        public Engine.Board board;
        private int botDepthSum;
        private long botTimeSum;
        private int botCount;
        private AlphaBeta2 alphaBeta2;
        private Dictionary<ulong, PositionCompact> openingMoves;
        /// <summary>
        /// Chance per difficulty that ChooseCPUMove tries the opening book before searching; easier
        /// levels try it more often, e.g. Easy 0.71 against ExtraHard 0.03.
        /// </summary>
        public static Dictionary<Difficulty, float> useOpeningMoveProbs = new Dictionary<Difficulty, float>
        {
            {Difficulty.ExtraHard, 0.03f}, {Difficulty.Hard, 0.21f}, {Difficulty.Medium, 0.42f}, {Difficulty.Easy, 0.71f}
        };
        /// <summary>
        /// Created on first use in GetOpeningMove.
        /// </summary>
        private System.Random rand;


        internal void Dispose()
        {
            board = null;
            openingMoves = null;
        }

        /// <summary>
        /// Plays the death effect on the piece at the captured square and empties that square; the
        /// piece object itself is not destroyed here.
        /// </summary>
        public void OnCapturedPiece(byte square)
        {
            DispatchEvent(() => {
                var chess2Square = GetChess2SqureFromSquare(square);
                var piece = chess2Square.piece;
                controller._vfx.dieVFX(piece.gameObject);
                chess2Square.piece = null;
            });
        }

        /// <summary>
        /// Moves the piece reference from one scene square to the other and clears maiMosso. A pawn
        /// that changes row by more than one gets avanzatoDiDueCase set, e.g. y 1 to y 3 gives a
        /// difference of 2. CollecteWhiteBlackControl runs after every move.
        /// </summary>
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
                    controller.MyPlayers[0].piece.avanzatoDiDueCase = false;
                    controller.MyPlayers[1].piece.avanzatoDiDueCase = false;
                }

                controller.CollecteWhiteBlackControl();
            });
        }

        /// <summary>
        /// Promotion always sets the type to Regina, and the look is rebuilt through the
        /// instantiateMaterial of MyPlayers[1].
        /// </summary>
        public void OnPromotion(byte square)
        {
            DispatchEvent(() => {
                var chess2Square = GetChess2SqureFromSquare(square);
                var piece = chess2Square.piece;
                piece.tipoPezzo = Chess2Piece.TipoPezzo.Regina;
                controller.MyPlayers[1].instantiateMaterial.InstantiateMaterialByChess2Piece(piece);
            });
        }

        /// <summary>
        /// Runs the action at once on the calling thread; all three engine callbacks pass through
        /// here.
        /// </summary>
        private void DispatchEvent(Action action)
        {
            action();
        }

        internal void SetSideToMove(Player player)
        {
            // Blue maps to White and every other player to Black.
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
            // Only legal moves count: a move that leaves the own king in check is none.
            return board.generateMoves().Count > 0;
        }

        ///<summary>
        /// checks for check validity
        ///</summary>
        public bool IsInCheck(int sideToCheck)
        {
            // Works on a copy so the live board is untouched. The copy gets both king squares from
            // the live board, and the move is handed to the opponent. The side is in check if any
            // of the opponent's legal moves captures its king square.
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



        /// <summary>
        /// IsEnd holds a single winner on checkmate, an empty array on stalemate (a draw), and null
        /// while play goes on.
        /// </summary>
        public void UpdateState()
        {
            // On checkmate the winner is the side that is not to move.
            if (IsCheckmated())
                controller.IsEnd = new[]{SideToMove == (int) PieceColor.White ? Player.Red : Player.Blue};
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
            // Returns an empty list unless the piece on this square belongs to the side to move.
            // Otherwise it filters the full legal move list down to the moves that start here.
            byte square = GetSquareFromChess2Square(chess2Square);
            List<Chess2Move> ret = new List<Chess2Move>();

            int colorToMove = board.getPieceColor(square);
            if (colorToMove == (int) SideToMove)
            {
                foreach (var move in board.generateMoves())
                    if (move.getFrom() == square)
                        ret.Add(new Chess2Move(){from = chess2Square, to = GetChess2SqureFromSquare((byte) move.getTo()), isValid = true});
            }

            return ret;
        }

        private byte GetSquareFromChess2Square(Chess2Square chess2Square)
        {
            // Row x and column y of the board; e.g. coordinate (0,0) is a8, square 21, and (7,7) h1, square 98.
            var square = (byte) (21 + chess2Square.coordinate.y + chess2Square.coordinate.x * 10);
            return square;
        }

        private Chess2Square GetChess2SqureFromSquare(byte square)
        {
            // Inverse of GetSquareFromChess2Square: the controller's square at that coordinate.
            Chess2Square chess2Square = controller.GetSquare(Engine.Board.Coordinate(square));

            return chess2Square;
        }



        ///<summary>
        /// user move processing
        ///</summary>

        public bool MakeUserMove(Chess2Square chess2SquareFrom, Chess2Square chess2SquareTo)
        {
            // Returns whatever MakeSelectedMove reports for the converted squares.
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

        /// <summary>
        /// Picks a book move at random, weighted by pop. With pops 3 and 1 the total is 4 and pick
        /// is 0 to 3: picks 0, 1 and 2 go below zero on the first move, and 3 on the second.
        /// Returns null when there is no book or board, no entry for this position, an empty list
        /// or a total of zero or less.
        /// </summary>
        private string GetOpeningMove(Difficulty difficulty)
        {
            if (openingMoves == null || board == null)
                return null;

            if (!openingMoves.TryGetValue(board.getZobristKey(), out var position) || position.moves == null || position.moves.Count == 0)
                return null;

            if (rand == null)
                rand = new System.Random();

            long total = position.moves.Sum(m => (long) m.pop);
            if (total <= 0)
                return null;

            // NextDouble is below 1, so pick lies in 0 to total−1.
            long pick = (long) (rand.NextDouble() * total);
            foreach (var bookMove in position.moves)
            {
                pick -= bookMove.pop;
                if (pick < 0)
                    return bookMove.uci;
            }

            return null;
        }

        /////////////////////
        ///ChooseCPUMove

        public bool ChooseCPUMove(float floatHandicap, Difficulty difficulty, ref ushort move)
        {
            // Every listed difficulty uses the same formula: the book size times (1 −
            // floatHandicap), truncated. The book is tried only when the result is above 1, e.g.
            // 100 positions with a handicap of 0.99 give 1 and skip the book.
            int openingProb;
            switch (difficulty)
            {
                case Difficulty.ExtraHard:
                case Difficulty.Hard:
                case Difficulty.Medium:
                case Difficulty.Easy:
                    openingProb = (int) (opening_data.allPositionsList.Count * (1.0f - floatHandicap));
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
                        // Maps each square name to the index of the last legal move that starts
                        // there and the last one that ends there. The book move is played when the
                        // lookups for its start and end give the same index.
                        var AvailableMovesMapFrom = new Dictionary<string, int>();
                        var AvailableMovesMapTo = new Dictionary<string, int>();
                        for (var i = 0; i < available.Count; i++)
                        {
                            var moveFrom = Position.toString(available[i].getFrom());
                            AvailableMovesMapFrom[moveFrom] = i;
                            var moveTo = Position.toString(available[i].getTo());
                            AvailableMovesMapTo[moveTo] = i;
                        }

                        AvailableMovesMapFrom.TryGetValue(openistr.StartPosition, out var fromKey);
                        AvailableMovesMapTo.TryGetValue(openistr.EndPosition, out var toKey);
                        if (fromKey == toKey)
                        {
                            move = available[fromKey].getMove();

                            return true;
                        }
                    }
                }
            }

            // Each searcher gets a depth from the piece count, the difficulty and the handicap.
            // ExtraHard and Hard use AlphaBeta2, which is kept in a field, Medium uses
            // AlphaBetaSearcher, and Easy uses AlphaBetaSearcher3.
            var alphaBetaSearcher = new AlphaBetaSearcher(board, GetDepth((byte) board.countPiecesOnBoard(), difficulty, floatHandicap));
            var alphaBetaSearcher3 = new AlphaBetaSearcher3(board, GetDepth((byte) board.countPiecesOnBoard(), difficulty, floatHandicap));

            float valueOfMove;
            // ExtraHard passes false here and every other level true, changing how the search
            // picks its move.
            var flag = difficulty != Difficulty.ExtraHard;

            switch (difficulty)
            {
                case Difficulty.ExtraHard:
                case Difficulty.Hard:
                    alphaBeta2 = new AlphaBeta2(board, GetDepth((byte)board.countPiecesOnBoard(), difficulty, floatHandicap));
                    valueOfMove = alphaBeta2.getValueOfMove(out var moveInCpu2, flag);
                    move = moveInCpu2.getMove();
                    break;
                case Difficulty.Medium:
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


            // The ref move now holds the engine's packed ushort move.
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
                return board.doMove(move);
            }
        }

        /// <summary>
        /// ChooseCPUMove either returns true or throws, so the chosen move is applied whenever the
        /// call returns.
        /// </summary>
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
