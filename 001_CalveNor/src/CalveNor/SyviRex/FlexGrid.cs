/*
 * Treats a vertical layout as a 2D grid of TileType components. Each HorizontalLayoutGroup that is
 * a direct child is a row, and that row's direct TileType children are its tiles, addressed as
 * [y][x] with y the row index and x the column. FetchTiles builds this list on Awake and again at
 * the start of SetNumTiles. The bounds, neighbour and lookup helpers read that list. SetNumTiles
 * shows or hides tiles to fit a requested size and can destroy the surplus rows and columns.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Must be decorated with [RequireComponent(typeof(VerticalLayoutGroup))]
    /// </summary>
    [RequireComponent(typeof(VerticalLayoutGroup))]
    public class FlexGrid<TileType> : MonoBehaviour where TileType : MonoBehaviour
    {
        private int width;
        private int height;
        /// <summary>
        /// Rows in the order FetchTiles found them; stays null until FetchTiles runs.
        /// </summary>
        protected List<FlexGridRow> tiles;

        /// <summary>
        /// Width is taken from row 0 alone, so it needs at least one row and assumes all rows are
        /// as long as the first.
        /// </summary>
        public int Width => tiles[0].tiles.Length;
        public int Height => tiles.Count;

        public List<FlexGridRow> Rows => tiles;
        /// <summary>
        /// Row-major order: every tile of row 0 comes first, each paired with its column as x and
        /// its row index as y.
        /// </summary>
        public IEnumerable<TileWithPos> AllTilesWithPos => tiles.SelectMany((row, rowIndex) => row.tiles.Select((tile, columnIndex) => new TileWithPos(tile, columnIndex, rowIndex)));
        public IEnumerable<TileType> AllTiles => tiles.SelectMany(row => row.tiles);

        /// <summary>
        /// Gets all neighbours around a given point, including ones that don't exist.
        /// </summary>
        public IEnumerable<TileWithPos> AllNeighbours(int x, int y, bool includeDiagonal = true)
        {
            // The Take(4) only works because AllNeighbours(Vector2Int) adds the four non-diagonal
            // neighbours first.
            IEnumerable<TileWithPos> neighbours = AllNeighbours(new Vector2Int(x, y));
            // the first four are the non-diagonal neighbours
            return includeDiagonal ? neighbours : neighbours.Take(4);
        }

        /// <summary>
        /// Gets all neighbours around a given point, including ones that don't exist.
        /// </summary>
        public IEnumerable<TileWithPos> AllNeighbours(Vector2Int pos)
        {
            // Always returns eight entries, with off-grid positions keeping their coordinates but
            // holding a null tile; for (0,0), "down" is (0,-1) with tile null. "Up" means y+1,
            // which is the next row in the list.
            List<TileWithPos> tilesWithPos = new List<TileWithPos>();

            tilesWithPos.Add(new(GetOrDefault(pos.x, pos.y + 1), pos.x, pos.y + 1)); // up
            tilesWithPos.Add(new(GetOrDefault(pos.x, pos.y - 1), pos.x, pos.y - 1)); // down
            tilesWithPos.Add(new(GetOrDefault(pos.x - 1, pos.y), pos.x - 1, pos.y)); // left
            tilesWithPos.Add(new(GetOrDefault(pos.x + 1, pos.y), pos.x + 1, pos.y)); // right

            /////////////////// diagonals
            tilesWithPos.Add(new(GetOrDefault(pos.x - 1, pos.y + 1), pos.x - 1, pos.y + 1)); // left up
            tilesWithPos.Add(new(GetOrDefault(pos.x + 1, pos.y + 1), pos.x + 1, pos.y + 1)); // right up

            tilesWithPos.Add(new(GetOrDefault(pos.x - 1, pos.y - 1), pos.x - 1, pos.y - 1)); // left down
            tilesWithPos.Add(new(GetOrDefault(pos.x + 1, pos.y - 1), pos.x + 1, pos.y - 1)); // right down

            return tilesWithPos;
        }

        /// <summary>
        /// Gets tiles around the given point, including ones that don't exist (will be null).
        /// </summary>
        public IEnumerable<TileWithPos> AllNonDiagonalNeighbours(int x, int y)
        {
            return AllNonDiagonalNeighbours(new Vector2Int(x, y));
        }

        /// <summary>
        /// Gets tiles around the given point, including ones that don't exist (will be null).
        /// </summary>
        public IEnumerable<TileWithPos> AllNonDiagonalNeighbours(Vector2Int pos)
        {
            return AllNeighbours(pos.x, pos.y, includeDiagonal: false);
        }

        public bool InBounds(int x, int y)
        {
            // The y < tiles.Count test runs before tiles[0] is read, so a grid with no rows
            // returns false instead of throwing.
            return x >= 0 && y >= 0 && y < tiles.Count && x < tiles[0].tiles.Length;
        }

        public bool InBounds(Vector2Int pos)
        {
            return InBounds(pos.x, pos.y);
        }

        /// <summary>
        /// Returns tile if exists, otherwise returns null.
        /// </summary>
        public TileType GetOrDefault(int x, int y)
        {
            // default for a MonoBehaviour type is null.
            if (!InBounds(x, y))
                return default;

            return GetTile(x, y);
        }

        /// <summary>
        /// Returns tile if exists, otherwise returns null.
        /// </summary>
        public TileType GetOrDefault(Vector2Int pos)
        {
            return GetOrDefault(pos.x, pos.y);
        }

        public TileType GetTile(int x, int y)
        {
            // No bounds check: an out-of-range x or y throws, so use GetOrDefault when the
            // position may be off-grid.
            return tiles[y].tiles[x];
        }

        public TileType GetTile(Vector2Int pos)
        {
            return GetTile(pos.x, pos.y);
        }

        protected virtual void Awake()
        {
            FetchTiles();
        }

        public void FetchTiles(bool includeInactive = true)
        {
            // Rebuilds from scratch, so tiles added or removed in the hierarchy since the last
            // fetch are picked up.
            tiles = new List<FlexGridRow>();
            HorizontalLayoutGroup[] horiz = GetComponentsInChildren<HorizontalLayoutGroup>(includeInactive);
            foreach (HorizontalLayoutGroup horizontalLayoutGroup in horiz)
            {
                // GetComponentsInChildren also returns the groups of nested descendants; this
                // filter keeps only direct children as rows, and the Where below does the same for
                // tiles.
                if (horizontalLayoutGroup.transform.parent != this.transform)
                    continue;

                tiles.Add(new FlexGridRow()
                {
                    horizLayout = horizontalLayoutGroup,
                    tiles = horizontalLayoutGroup.GetComponentsInChildren<TileType>(includeInactive)
                        .Where(t => t.transform.parent == horizontalLayoutGroup.transform)
                        .ToArray(),
                });
            }
        }

        /// <summary>
        /// Example: a 5x4 grid with SetNumTiles(3, 2) hides columns 3 and 4 in rows 0 and 1, hides
        /// rows 2 and 3 entirely, and activates columns 0 to 2 of rows 0 and 1. No new rows or
        /// tiles are ever created, so a request larger than the grid only activates what already
        /// exists.
        /// </summary>
        public void SetNumTiles(int width, int height, bool removeInactive = false)
        {
            // refetch tiles in case not up to date does nothing if awake called after this for some reason.
            FetchTiles(includeInactive: true); 

            if (width < Width)
            {
                for (int x = width; x < Width; x++)
                {
                    // Only rows below the new height are walked here; rows at or past it are
                    // hidden whole by the next block. InBounds guards against a height larger than
                    // the grid.
                    for(int y = 0; y < height; y++)
                    {
                        if (InBounds(x, y))
                            GetTile(x, y).gameObject.SetActive(false);
                    }
                }
            }

            if (height < Height)
            {
                for (int x = 0; x < Width; x++)
                {
                    for(int y = height; y < Height; y++)
                    {
                        if (InBounds(x, y))
                            GetTile(x, y).gameObject.SetActive(false);
                    }
                }
            }

            for (int y = 0; y < height && y < Height; y++)
            {
                // Take clamps to the row's length, so a width larger than the row activates the
                // whole row.
                List<TileType> enabledTiles = tiles[y].tiles.Take(width).ToList();
                for (int x = 0; x < enabledTiles.Count; x++)
                {
                    enabledTiles[x].gameObject.SetActive(true);
                }
            }

            if (removeInactive)
            {
                // Height counts list entries, which RemoveAt shrinks right away, so the loop ends
                // even if Destroy itself takes effect later.
                while(height < Height)
                {
                    foreach(TileType tile in this.tiles.Last().tiles)
                        Destroy(tile.gameObject);

                    Destroy(this.tiles.Last().horizLayout.gameObject);

                    this.tiles.RemoveAt(this.tiles.Count - 1);
                }

                // Each pass trims one tile from the end of every row until row 0 matches width.
                // The Count check stops Width from reading a missing row 0 when every row was
                // removed above, for example with height 0.
                while(this.tiles.Count > 0 && width < Width)
                {
                    for (int i = 0; i < this.tiles.Count; i++)
                    {
                        var row = this.tiles[i];
                        Destroy(row.tiles.Last().gameObject);
                        row.tiles = row.tiles.Take(row.tiles.Length - 1).ToArray();
                        
                        this.tiles[i] = row;
                    }
                }
            }
        }

        public class FlexGridRow
        {
            /// <summary>
            /// Kept so SetNumTiles can destroy the row object itself.
            /// </summary>
            public HorizontalLayoutGroup horizLayout;
            public TileType[] tiles;
        }

        /// <summary>
        /// Being a record, two entries with the same tile and coordinates compare equal; value and
        /// position are convenience views of the same data.
        /// </summary>
        public record TileWithPos(TileType tile, int x, int y)
        {
            public TileType value => tile;
            public Vector2Int position => new Vector2Int(x, y);
        }
    }
}
