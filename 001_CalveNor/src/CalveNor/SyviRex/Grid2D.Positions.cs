using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.SyviRex {
    /// <summary>
    /// The indexers and the position-based members take positions that may lie outside the grid:
    /// reads there give Empty and writes grow the grid to hold them. Positions count from an
    /// origin that is 0 until a write lands left of or below the grid, and that Crop sets back to
    /// 0; Get, Set, IsValid and InBounds use array places, the same while the origin is 0.
    /// </summary>
    public partial class Grid2D<T> {
        private int originX, originY;

        public static T Empty => default;

        public Grid2D() : this(0, 0) {
        }

        public Grid2D(int width, int height) {
            this.width = width;
            this.height = height;
            grid = new T[width, height];
        }

        /// <summary>
        /// A square grid filled row by row from the values, e.g. 9 values make 3x3.
        /// </summary>
        public Grid2D(IList<T> values) : this((int)Math.Round(Math.Sqrt(values.Count)), (int)Math.Round(Math.Sqrt(values.Count))) {
            for (int i = 0; i < NumCells; i++)
                grid[i % width, i / width] = values[i];
        }

        public Grid2D(T[,] values) : this(values.GetLength(0), values.GetLength(1)) {
            grid = values;
        }

        public int Width => width;
        public int Height => height;
        public int NumCells => width * height;

        public T this[int x, int y] {
            get => IsValidPos(x, y) ? grid[x - originX, y - originY] : Empty;
            set {
                Include(x, y);
                grid[x - originX, y - originY] = value;
            }
        }

        public T this[Vector2Int pos] {
            get => this[pos.x, pos.y];
            set => this[pos.x, pos.y] = value;
        }

        private bool IsValidPos(int x, int y) => IsValid(x - originX, y - originY);

        // Grows the array, keeping every cell at its position, so (x, y) is inside.
        private void Include(int x, int y) {
            if (IsValidPos(x, y))
                return;
            int minX = Math.Min(originX, x), minY = Math.Min(originY, y);
            int maxX = Math.Max(originX + width - 1, x), maxY = Math.Max(originY + height - 1, y);
            var newGrid = new T[maxX - minX + 1, maxY - minY + 1];
            for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
                newGrid[i + originX - minX, j + originY - minY] = grid[i, j];
            grid = newGrid;
            (originX, originY) = (minX, minY);
            (width, height) = (maxX - minX + 1, maxY - minY + 1);
        }

        /// <summary>
        /// All cells row by row from the lowest, as a flat array read with CellIndexToCellPos.
        /// </summary>
        public T[] values => Enumerable.Range(0, NumCells).Select(i => grid[i % width, i / width]).ToArray();

        public Vector2Int CellIndexToCellPos(int i) => new Vector2Int(i % width + originX, i / width + originY);

        public void ForEach(Action<T> action) { foreach (var ci in AllCells) action(ci.cell); }

        public T GetCell(int x, int y) => this[x, y];
        public void SetCell(int x, int y, T v) => this[x, y] = v;

        public bool IsCoordinateOutsideBoard(Vector2Int pos) => !IsValidPos(pos.x, pos.y);

        public Grid2D<T> Copy() {
            var copy = Clone();
            (copy.originX, copy.originY) = (originX, originY);
            return copy;
        }

        public IEnumerable<CellInf> All => AllCells;

        public IEnumerable<CellInf> AllWhere(Func<CellInf, bool> condition) => AllCells.Where(condition);

        public IEnumerable<T> IntIterConstBoard => AllCells.Select(ci => ci.cell);

        /// <summary>
        /// Each position and value, in the order of CellIndexToCellPos.
        /// </summary>
        public IEnumerable<(Vector2Int pos, T val)> Enumerate1() {
            for (int i = 0; i < NumCells; i++)
                yield return (CellIndexToCellPos(i), grid[i % width, i / width]);
        }

        /// <summary>
        /// Visits every cell in the order of CellIndexToCellPos until visit answers true.
        /// </summary>
        public void EnumerateAll(Func<CellInf, bool> visit) {
            for (int i = 0; i < NumCells; i++)
                if (visit(new CellInf(CellIndexToCellPos(i), grid[i % width, i / width])))
                    return;
        }

        public IEnumerable<CellInf> EnumerateNonEmpty(Func<CellInf, bool> isNonEmpty) {
            for (int i = 0; i < NumCells; i++) {
                var ci = new CellInf(CellIndexToCellPos(i), grid[i % width, i / width]);
                if (isNonEmpty(ci))
                    yield return ci;
            }
        }

        // Bounds of the cells that are not Empty; 0 when there are none.
        private IEnumerable<Vector2Int> NonEmptyPositions =>
            Enumerate1().Where(c => !EqualityComparer<T>.Default.Equals(c.val, Empty)).Select(c => c.pos);
        public int MinX => NonEmptyPositions.Select(p => p.x).DefaultIfEmpty().Min();
        public int MaxX => NonEmptyPositions.Select(p => p.x).DefaultIfEmpty().Max();
        public int MinY => NonEmptyPositions.Select(p => p.y).DefaultIfEmpty().Min();
        public int MaxY => NonEmptyPositions.Select(p => p.y).DefaultIfEmpty().Max();

        /// <summary>
        /// Moves the cells so the first non-empty column and row are at 1, with an empty border
        /// column and row at 0, and drops the empty space beyond the last ones.
        /// </summary>
        public void Crop() {
            int minX = MinX, minY = MinY, maxX = MaxX, maxY = MaxY;
            var cropped = new T[maxX - minX + 2, maxY - minY + 2];
            foreach (var (pos, val) in Enumerate1().ToList())
                if (pos.x >= minX && pos.x <= maxX && pos.y >= minY && pos.y <= maxY)
                    cropped[pos.x - minX + 1, pos.y - minY + 1] = val;
            grid = cropped;
            (originX, originY) = (0, 0);
            (width, height) = (maxX - minX + 2, maxY - minY + 2);
        }

        /// <summary>
        /// Mirrors the grid along x = y in place.
        /// </summary>
        public void FlipXY() {
            var flipped = CloneWithFlippedXY();
            grid = flipped.grid;
            (width, height) = (flipped.width, flipped.height);
            (originX, originY) = (originY, originX);
        }

        public partial record CellInf {
            public CellInf(Vector2Int pos, T val) : this(val, pos.x, pos.y) {
            }

            // The names the games read the value and position by.
            public T data => cell;
            public T content => cell;
            public T val => cell;
            public T block => cell;
            public Vector2Int pos => new Vector2Int(x, y);
        }
    }
}
