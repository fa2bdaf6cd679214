/*
 * Stores a fixed width-by-height array of cells addressed as (x, y), with unchecked and
 * range-checked accessors, in-place mirror flips, transposed and shallow copies, and neighbour and
 * bounding-box queries. Get and Set index the array directly and throw when out of range, while
 * GetOrDefault, IsValid and InBounds test the range first, and InBounds also rejects null cells.
 * Enumerating the grid yields CellInf records starting from the highest row, and GetBounds
 * consumes them through AllCells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CalveNor.SyviRex {
    public partial class Grid2D<T> : IEnumerable<Grid2D<T>.CellInf> where T : new() {
        public int width, height;
        public T[,] grid;

        /// <summary>
        /// Array.Clone is shallow, so reference-type cells are shared between the copy and this
        /// grid.
        /// </summary>
        public T[,] CloneGrid() => (T[,])grid.Clone();
        public Grid2D<T> Clone() => new Grid2D<T>(width, height) { grid = CloneGrid() };

        /// <summary>
        /// Transposes: cell (x, y) lands at (y, x) in a grid whose width and height are swapped.
        /// </summary>
        public Grid2D<T> CloneWithFlippedXY() {
            var newGrid = new Grid2D<T>(height, width);
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    newGrid.Set(y, x, Get(x, y));
                }
            }

            return newGrid;
        }
        
        public void FlipVertical() {
            // Last row index to swap with its mirror: height 4 gives 1, swapping rows 0 and 3,
            // then 1 and 2; height 5 gives 2, so the middle row is swapped with itself.
            int half_height = (int)(height / 2f - 0.5f);
            for (int x = 0; x < width; x++)
            for (int y = 0; y <= half_height; y++) {
                var opp_y = height - 1 - y;
                // Both values are read before either Set, so the swap needs no temporary.
                var (new_y, new_opp_y) = (Get(x, opp_y), Get(x, y));
                Set(x, y, new_y);
                Set(x, opp_y, new_opp_y);
            }
        }
        public void FlipHorizontal() {
            int half_width = (int)(width / 2f - 0.5f);
            for (int y = 0; y < height; y++)
            for (int x = 0; x <= half_width; x++) {
                var opp_x = width - 1 - x;
                var (new_x, new_opp_x) = (Get(opp_x, y), Get(x, y));
                Set(x, y, new_x);
                Set(opp_x, y, new_opp_x);
            }
        }

        public T Get(int x, int y) => grid[x, y];
        public T Get(Vector2Int pos) => grid[pos.x, pos.y];

        public T GetOrNew(int x, int y) {
            var v = grid[x, y];
            // Only reference or nullable cells can be null, so for plain value types the stored
            // value is returned unchanged.
            if (v is null) {
                v = new();
                grid[x, y] = v;
            }

            return v;
        }

        public T GetOrNew(Vector2Int pos) => GetOrNew(pos.x, pos.y);

        public T GetOrDefault(int x, int y) {
            if (IsValid(x, y)) return Get(x, y);
            return default;
        }

        public T GetOrDefault(Vector2Int pos) => GetOrDefault(pos.x, pos.y);
        
        public void Set(int x, int y, T v) => grid[x, y] = v;
        public void Set(Vector2Int pos, T v) => grid[pos.x, pos.y] = v;
        public void Set(CellInf ci) => grid[ci.x, ci.y] = ci.cell;

        /// <summary>
        /// returns whether or not (x,y) is a valid spot in this grid
        /// </summary>
        public bool IsValid(int x, int y) => x >= 0 && y >= 0 && x < width && y < height;
        public bool IsValid(Vector2Int pos) => pos.x >= 0 && pos.y >= 0 && pos.x < width && pos.y < height;

        /// <summary>
        /// returns whether or not grid[x, y] is non-null
        /// </summary>
        public bool InBounds(int x, int y) => x >= 0 && y >= 0 && x < width && y < height && grid[x,y] != null;
        public bool InBounds(Vector2Int pos) => pos.x >= 0 && pos.y >= 0 && pos.x < width && pos.y < height
                                                && grid[pos.x, pos.y] != null;

        public IEnumerable<CellInf> AllCells => this;

        /// <summary>
        /// return all non-null neighbours of (x,y), including itself
        /// </summary>
        public IEnumerable<CellInf> AllNeighbours(int x, int y) {
            // Scans the 3x3 block around (x, y), skipping out-of-range and null cells; coordinates
            // are raw array indexes, unlike enumeration, which adds originX and originY.
            for (int i = -1; i <= 1; i++)
            for (int j = -1; j <= 1; j++) {
                if (InBounds(x + i, y + j)) {
                    yield return new CellInf(grid[x + i, y + j], x + i, y + j);
                }
            }
        }

        public (Vector2Int start, Vector2Int end) GetBounds(Predicate<T> condition) {
            // Starts inverted so the first match sets both corners; with no match the result stays
            // ((width, height), (-1, -1)). Matches at (1,3) and (4,0) give start (1,0) and end
            // (4,3), in the origin-offset coordinates that AllCells yields.
            var startPos = new Vector2Int(width, height);
            var endPos = new Vector2Int(-1, -1);
            foreach (var (cell, x, y) in AllCells) {
                if (condition(cell)) startPos = Vector2Int.Min(startPos, new(x, y));
                if (condition(cell)) endPos = Vector2Int.Max(endPos, new(x, y));
            }

            return (startPos, endPos);
        }

        // --- Enumeration --
        
        /// <summary>
        /// Returns an enumerator that iterates through the collection from top to bottom, left to right.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<CellInf> GetEnumerator() {
            // Highest y first, so row height-1 is produced before row 0.
            for (int y = height - 1; y >= 0; y--)
            for (int x = 0; x < width; x++) {
                yield return new CellInf(grid[x, y], x + originX, y + originY);
            }
        }

        System.Collections.IEnumerator GetEnumerator1() => GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator1();

        public partial record CellInf(T cell, int x, int y) {
            public T cell = cell;
            public int x = x;
            public int y = y;

            /// <summary>
            /// Lets foreach unpack cells as (cell, x, y), as GetBounds does.
            /// </summary>
            public void Deconstruct(out T Cell, out int X, out int Y) {
                Cell = cell;
                X = x;
                Y = y;
            }
        }
    }
}
