/*
 * Declares the minesweeper engine surface: a static Engine class whose board methods take either a
 * Node list or a Matrix<Node> view, a stack-only Matrix<T> that views a flat Span<T> as rows of a
 * column count, and an immutable Node value holding an index, a mine flag, a mine count and a
 * NodeState. As written, each member returns its type's default value (false, null, zero or an
 * empty span), and each void method leaves its arguments unchanged.
 */
using System;
using System.Collections.Generic;

namespace CalveNor.Games.Minesweeper.Engine
{
    public static class Engine
    {
        public const byte MaxNodeEdges = 8;

        /// <summary>
        /// Returns false for any dimensions, mine count and node list, including a null list; no
        /// argument is read.
        /// </summary>
        public static bool IsBoardSolvable(int rows, int columns, int mineCount, List<Node> nodes)
        {
            return false;
        }

        public static Turn? NextMoveForBoard(int rows, int columns, int mineCount, List<Node> nodes)
        {
            return null;
        }

        /// <summary>
        /// Returns null rather than a list for every input, whatever onlySimpleLogic is, so callers
        /// must null-check the result.
        /// </summary>
        public static List<Node> GenerateSolvableBoard(int rows, int columns, int mineCount, int firstTurnNodeIndex, bool onlySimpleLogic = false)
        {
            return null;
        }

        /// <summary>
        /// The ref struct is passed by in, which avoids copying it; the body leaves matrix and
        /// mines unchanged.
        /// </summary>
        public static void FillCustomBoard(in Matrix<Node> matrix, Span<int> mines, int? safeNodeIndex = null)
        {
        }

        public static void EnsureValidBoardConfiguration(in Matrix<Node> matrix, Turn turn)
        {
        }

        public static void ComputeBoard(in Matrix<Node> matrix, Turn turn)
        {
        }

        internal static void Chord(in Matrix<Node> matrix, int nodeIndex)
        {
        }

        internal static void RevealHiddenMines(Span<Node> nodes)
        {
        }

        internal static void TriggerChainReaction(in Matrix<Node> matrix, int nodeIndex)
        {
        }
    }

    /// <summary>
    /// Being a ref struct, Matrix&lt;T&gt; lives only on the stack: it cannot be a class field,
    /// boxed or captured by a lambda. The T : struct constraint limits elements to value types such
    /// as Node.
    /// </summary>
    public readonly ref struct Matrix<T> where T : struct
    {
        private readonly Span<T> nodes;
        private readonly int columnCount;
        private readonly int rowCount;

        public Matrix(Span<T> nodes, int columnCount)
        {
            // Overwrites the whole struct with default, so the nodes and columnCount arguments are
            // not stored and every field stays empty or zero.
            this = default;
        }

        public Span<T> Nodes
        {
            get => default;
            // Setters discard their value; a readonly struct cannot assign its fields outside a
            // constructor.
            set { }
        }

        public int ColumnCount
        {
            get => 0;
            set { }
        }

        public int RowCount
        {
            get => 0;
            set { }
        }

        public Span<T> Vector(int row)
        {
            return null;
        }

        public Enumerator GetEnumerator()
        {
            return default;
        }

        public override string ToString()
        {
            return null;
        }

        public ref struct Enumerator
        {
            private int _row;
            private readonly Matrix<T> _matrix;

            internal Enumerator(in Matrix<T> matrix)
            {
                this = default;
            }

            /// <summary>
            /// Returns false at once, so a foreach over a Matrix runs zero times and Current is
            /// never read.
            /// </summary>
            public bool MoveNext()
            {
                return false;
            }

            public readonly Span<T> Current => null;
        }
    }

    /// <summary>
    /// All fields are readonly, so a different state means building a new Node, as the constructor
    /// taking an in Node plus a NodeState does.
    /// </summary>
    public readonly struct Node : IEquatable<Node>
    {
        private readonly int index;
        private readonly bool hasMine;
        private readonly byte mineCount;
        private readonly NodeState state;

        internal Node(int index, bool hasMine, byte mineCount)
        {
            this = default;
        }

        internal Node(in Node node, NodeState state)
        {
            this = default;
        }

        internal Node(int index, bool hasMine, byte mineCount, NodeState state)
        {
            this = default;
        }

        public int Index => 0;
        public bool HasMine => false;
        public byte MineCount => 0;
        public NodeState State => default;

        public override string ToString()
        {
            return null;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            return false;
        }

        public bool Equals(Node other)
        {
            return false;
        }

        /// <summary>
        /// Operands come by readonly reference; because Node is a readonly struct, no defensive
        /// copy is made.
        /// </summary>
        public static bool operator ==(in Node c1, in Node c2)
        {
            return false;
        }

        public static bool operator !=(in Node c1, in Node c2)
        {
            return false;
        }

        public string NewNodeCtor()
        {
            return null;
        }
    }
}
