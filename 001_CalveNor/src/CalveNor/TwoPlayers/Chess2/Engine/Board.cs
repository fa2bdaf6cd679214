/*
 * Chess position code: FEN reading and writing, move making, attack tests and a Zobrist hash.
 * MoveGenerator reads a Board's squares to build legal moves. doMove looks a packed move up among
 * those moves before make applies it. make tells the handler about en passant captures and
 * castling rook moves so a view can follow. The copy constructor does not copy the handler, so
 * moves made on copies during a search raise no events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace CalveNor.TwoPlayers.Chess2.Engine
{
    public enum PieceColor
    {
        White, Black, Any
    }

    /// <summary>
    /// A move as the generator hands it out: the squares it goes from and to, and the square of the piece it takes
    /// (0 for none; it differs from the target only en passant). getMove packs from and to into a ushort.
    /// </summary>
    public struct Move
    {
        /// <summary>
        /// Bytes are enough for mailbox squares up to 119; getMove keeps 7 bits each.
        /// </summary>
        private byte from, to, captured;

        public Move(int from, int to, int captured)
        {
            this.from = (byte) from;
            this.to = (byte) to;
            this.captured = (byte) captured;
        }

        public int getFrom() => from;
        public int getTo() => to;
        public int getCapturedSquare() => captured;
        /// <summary>
        /// e2 (85) to e4 (65) packs to 85 | 65 &lt;&lt; 7 = 8405.
        /// </summary>
        public ushort getMove() => (ushort) (from | to << 7);
    }

    /// <summary>
    /// The last move made on a board, in board coordinates (row, column).
    /// </summary>
    public struct LastMove
    {
        public Vector2Int from, to;
        public bool capture, castle;
    }

    public enum MoveSound
    {
        Move, Capture, Castle
    }

    /// <summary>
    /// A chess position on a 10x12 mailbox: square 21 is a8, 28 h8, 91 a1, 98 h1; the rest is off the board.
    /// Pieces are numbered as Chess2Piece.TipoPezzo plus one (pawn, rook, knight, bishop, queen, king), white
    /// positive and black negative. Row r and column c of the board are square 21 + c + 10 r (row 0 is rank 8).
    /// </summary>
    public class Board
    {
        /// <summary>
        /// Off fills the border; as 7 it never equals the absolute value of a real piece (1 to 6).
        /// </summary>
        internal const sbyte Off = 7, Pawn = 1, Rook = 2, Knight = 3, Bishop = 4, Queen = 5, King = 6;
        internal const string StartFEN = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";
        /// <summary>
        /// Rows are 10 apart, columns 1. With two border rows above and below and a border column
        /// on each side, a knight step from any board square stays inside the array, and a step
        /// that wraps past a side lands on a border square.
        /// </summary>
        internal static readonly int[] KnightSteps = { -21, -19, -12, -8, 8, 12, 19, 21 };
        internal static readonly int[] KingSteps = { -11, -10, -9, -1, 1, 9, 10, 11 };
        internal static readonly int[] RookSteps = { -10, -1, 1, 10 };
        internal static readonly int[] BishopSteps = { -11, -9, 9, 11 };
        /// <summary>
        /// A lowered FEN letter's index plus one is its piece number: 'n' is 2, so a knight is 3.
        /// </summary>
        const string Letters = "prnbqk";
        /// <summary>
        /// Built on the first getZobristKey call and shared by all boards.
        /// </summary>
        static ulong[] zobrist;

        internal sbyte[] squares = new sbyte[120];
        internal PieceColor sideToMove;
        // Castling rights: 1 white king side, 2 white queen side, 4 black king side, 8 black queen side.
        internal int castling;
        /// <summary>
        /// enPassant is the mailbox square a pawn may capture onto, 0 when there is none.
        /// </summary>
        internal int enPassant, halfMoves, fullMoves = 1;
        /// <summary>
        /// Index 0 holds the white king's square, index 1 the black king's; isInCheck reads them,
        /// so they must track every king move.
        /// </summary>
        private int[] kings = new int[2];
        public LastMove lastMove;
        internal EventHandler handler;

        public Board(string fen = StartFEN)
        {
            // Fields are placement, side, castling and en passant; the halfmove and fullmove
            // counts may be left out.
            string[] parts = fen.Split(' ');
            // Every square starts as Off, and the placement field then clears the 64 board
            // squares.
            for (int i = 0; i < 120; i++)
                squares[i] = Off;
            int row = 0, col = 0;
            foreach (char c in parts[0])
            {
                if (c == '/')
                {
                    row++;
                    col = 0;
                }
                else if (char.IsDigit(c))
                {
                    // A digit is a run of empty squares; "8" clears a whole row.
                    for (int n = c - '0'; n > 0; n--)
                        squares[21 + col++ + 10 * row] = 0;
                }
                else
                {
                    // 'q' gives index 4 plus 1, Queen; lower case is black, so -5.
                    sbyte piece = (sbyte) (Letters.IndexOf(char.ToLower(c)) + 1);
                    squares[21 + col++ + 10 * row] = char.IsUpper(c) ? piece : (sbyte) -piece;
                }
            }
            sideToMove = parts[1] == "w" ? PieceColor.White : PieceColor.Black;
            castling = (parts[2].Contains("K") ? 1 : 0) | (parts[2].Contains("Q") ? 2 : 0) | (parts[2].Contains("k") ? 4 : 0) | (parts[2].Contains("q") ? 8 : 0);
            // "e3" becomes 21 + 4 + 10 * 5 = 75.
            enPassant = parts[3] == "-" ? 0 : Position.fromString(parts[3]);
            halfMoves = parts.Length > 4 ? int.Parse(parts[4]) : 0;
            fullMoves = parts.Length > 5 ? int.Parse(parts[5]) : 1;
            // A colour with no king keeps square 0.
            for (int s = 21; s <= 98; s++)
                if (Math.Abs(squares[s]) == King)
                    kings[squares[s] > 0 ? 0 : 1] = s;
        }

        /// <summary>
        /// The arrays are cloned so that moves made on the copy leave this board unchanged.
        /// </summary>
        public Board(Board other)
        {
            squares = (sbyte[]) other.squares.Clone();
            kings = (int[]) other.kings.Clone();
            sideToMove = other.sideToMove;
            castling = other.castling;
            enPassant = other.enPassant;
            halfMoves = other.halfMoves;
            fullMoves = other.fullMoves;
            lastMove = other.lastMove;
        }

        /// <summary>
        /// Row 0 is rank 8, written first.
        /// </summary>
        public string ToFEN()
        {
            StringBuilder sb = new StringBuilder();
            for (int row = 0; row < 8; row++)
            {
                int empty = 0;
                for (int col = 0; col < 8; col++)
                {
                    int piece = this[row, col];
                    if (piece == 0)
                    {
                        empty++;
                        continue;
                    }
                    // A pending run of empties is written as one digit before the next piece: two
                    // empties then a pawn give "2p".
                    if (empty > 0)
                        sb.Append(empty);
                    empty = 0;
                    char c = Letters[Math.Abs(piece) - 1];
                    sb.Append(piece > 0 ? char.ToUpper(c) : c);
                }
                if (empty > 0)
                    sb.Append(empty);
                if (row < 7)
                    sb.Append('/');
            }
            // With no rights left the field becomes "-".
            string rights = ((castling & 1) != 0 ? "K" : "") + ((castling & 2) != 0 ? "Q" : "") + ((castling & 4) != 0 ? "k" : "") + ((castling & 8) != 0 ? "q" : "");
            return sb + (sideToMove == PieceColor.White ? " w " : " b ") + (rights == "" ? "-" : rights) + " "
                + (enPassant == 0 ? "-" : Position.toString(enPassant)) + " " + halfMoves + " " + fullMoves;
        }

        /// <summary>
        /// The piece at row and column (0 when empty).
        /// </summary>
        public int this[int row, int col] => squares[21 + col + 10 * row];

        /// <summary>
        /// The raw signed code, which is Off for border squares.
        /// </summary>
        public int getPiece(int square) => squares[square];

        /// <summary>
        /// The colour of the piece on the square as an int; PieceColor.Any when it is empty.
        /// </summary>
        public int get(int square) => getPieceColor(square);

        /// <summary>
        /// Empty and border squares both report Any.
        /// </summary>
        public int getPieceColor(int square)
        {
            sbyte piece = squares[square];
            if (piece == 0 || piece == Off)
                return (int) PieceColor.Any;
            return (int) (piece > 0 ? PieceColor.White : PieceColor.Black);
        }

        public PieceColor getSideToMove() => sideToMove;

        public void setSideToMove(PieceColor color)
        {
            sideToMove = color;
        }

        public int getKingSquare(PieceColor color) => kings[(int) color];

        /// <summary>
        /// Each square names the king standing on it, whatever its colour.
        /// </summary>
        public void setKingLocations(int king1, int king2)
        {
            // A square without a king is ignored; the king's own sign picks the slot.
            foreach (int s in new[] { king1, king2 })
                if (Math.Abs(squares[s]) == King)
                    kings[squares[s] > 0 ? 0 : 1] = s;
        }

        public int countPiecesOnBoard()
        {
            int count = 0;
            for (int s = 21; s <= 98; s++)
                if (squares[s] != 0 && squares[s] != Off)
                    count++;
            return count;
        }

        /// <summary>
        /// Each call builds a new generator, which copies the board once for each pseudo-legal
        /// non-king-capture move.
        /// </summary>
        public List<Move> generateMoves() => new MoveGenerator(this).GenerateLegalMoves();

        /// <summary>
        /// Makes the move packed by Move.getMove when it is legal here; a pawn reaching the last row becomes a queen.
        /// </summary>
        public bool doMove(ushort move)
        {
            // 8405 unpacks to from 85 and to 65.
            int from = move & 127, to = move >> 7;
            foreach (Move m in generateMoves())
                if (m.getFrom() == from && m.getTo() == to)
                {
                    make(m);
                    return true;
                }
            return false;
        }

        internal void make(Move m)
        {
            int from = m.getFrom(), to = m.getTo(), captured = m.getCapturedSquare();
            sbyte piece = squares[from];
            int type = Math.Abs(piece), side = piece > 0 ? 0 : 1;
            // A king moving two columns is taken as castling. Coordinate gives (row, column).
            lastMove = new LastMove { from = Coordinate(from), to = Coordinate(to), capture = captured != 0, castle = type == King && Math.Abs(to - from) == 2 };
            // The halfmove clock resets on any pawn move or capture.
            halfMoves = type == Pawn || captured != 0 ? 0 : halfMoves + 1;
            // Only en passant takes a piece off a square other than the target; a normal capture
            // is overwritten at the target without an event.
            if (captured != 0 && captured != to)
            {
                squares[captured] = 0;
                handler?.OnCapturedPiece((byte) captured);
            }
            squares[to] = piece;
            squares[from] = 0;
            // Squares below 30 are row 0 (21 to 28) and above 90 row 7 (91 to 98).
            if (type == Pawn && (to < 30 || to > 90))
                squares[to] = (sbyte) (piece > 0 ? Queen : -Queen);
            if (lastMove.castle)
            {
                // King e1 (95) to g1 (97) moves the rook 98 to 96; to c1 (93) it moves the rook 91
                // to 94.
                int rookFrom = to > from ? from + 3 : from - 4, rookTo = (from + to) / 2;
                squares[rookTo] = squares[rookFrom];
                squares[rookFrom] = 0;
                handler?.OnMovePiece((byte) rookFrom, (byte) rookTo);
            }
            if (type == King)
                kings[side] = to;
            // A double step from 85 to 65 marks 75; any other move clears it.
            enPassant = type == Pawn && Math.Abs(to - from) == 20 ? (from + to) / 2 : 0;
            // A move from or onto a king or rook home square clears the matching rights: landing
            // on h8 (28) clears the black king side bit 4.
            castling &= CastlingKept(from) & CastlingKept(to);
            // The fullmove number advances after black's move.
            if (side == 1)
                fullMoves++;
            // The next side comes from the moved piece's colour, not from sideToMove.
            sideToMove = side == 0 ? PieceColor.Black : PieceColor.White;
        }

        static int CastlingKept(int square)
        {
            switch (square)
            {
                case 95: return ~3;
                case 98: return ~1;
                case 91: return ~2;
                case 25: return ~12;
                case 28: return ~4;
                case 21: return ~8;
                default: return ~0;
            }
        }

        /// <summary>
        /// Square 85 gives row 6, column 4.
        /// </summary>
        internal static Vector2Int Coordinate(int square) => new Vector2Int((square - 21) / 10, (square - 21) % 10);

        /// <summary>
        /// Whether a piece of the colour attacks the square.
        /// </summary>
        public bool isAttacked(int square, PieceColor by)
        {
            // sign turns each piece type into the attacker's signed code.
            int sign = by == PieceColor.White ? 1 : -1;
            // A white pawn attacks upwards (towards row 0), so it stands below the square.
            if (squares[square + 9 * sign] == sign * Pawn || squares[square + 11 * sign] == sign * Pawn)
                return true;
            // Knight steps are bounds-checked here; the other offsets stay inside the array from
            // any board square.
            foreach (int step in KnightSteps)
                if (square + step >= 0 && square + step < 120 && squares[square + step] == sign * Knight)
                    return true;
            foreach (int step in KingSteps)
                if (squares[square + step] == sign * King)
                    return true;
            // A queen is matched in both slide checks.
            return Slides(square, RookSteps, sign, Rook) || Slides(square, BishopSteps, sign, Bishop);
        }

        /// <summary>
        /// Each ray passes empty squares and stops at the first piece or Off; Off never matches a
        /// signed slider or queen.
        /// </summary>
        bool Slides(int square, int[] steps, int sign, int slider)
        {
            foreach (int step in steps)
            {
                int s = square + step;
                while (squares[s] == 0)
                    s += step;
                if (squares[s] == sign * slider || squares[s] == sign * Queen)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The answer depends on the kings array being current.
        /// </summary>
        public bool isInCheck(PieceColor color) => isAttacked(kings[(int) color], color == PieceColor.White ? PieceColor.Black : PieceColor.White);

        /// <summary>
        /// Seed 1 gives the same table each time it is built. The table holds 13 blocks of 120
        /// squares for piece codes -6 to 6, then 16 castling entries, 120 en passant entries and
        /// one black-to-move entry.
        /// </summary>
        public ulong getZobristKey()
        {
            if (zobrist == null)
            {
                System.Random random = new System.Random(1);
                zobrist = new ulong[13 * 120 + 16 + 120 + 1];
                byte[] bytes = new byte[8];
                for (int i = 0; i < zobrist.Length; i++)
                {
                    random.NextBytes(bytes);
                    zobrist[i] = BitConverter.ToUInt64(bytes, 0);
                }
            }
            ulong key = zobrist[13 * 120 + castling] ^ zobrist[13 * 120 + 16 + enPassant];
            if (sideToMove == PieceColor.Black)
                key ^= zobrist[zobrist.Length - 1];
            for (int s = 21; s <= 98; s++)
                if (squares[s] != 0 && squares[s] != Off)
                    key ^= zobrist[(squares[s] + 6) * 120 + s];
            return key;
        }

        public MoveSound GetMoveSoundEnum(string startFEN, LastMove move)
        {
            // Castling outranks capture, and capture outranks a plain move.
            return move.castle ? MoveSound.Castle : move.capture ? MoveSound.Capture : MoveSound.Move;
        }
    }
}
