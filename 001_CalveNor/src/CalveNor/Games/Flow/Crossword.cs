using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using CalveNor.SyviRex;
using NaughtyAttributes;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Games.Flow
{
    using ls  = List<string>;
    using lwp = List<WordPlacement>;
    using lvp = List<Vector2Int>;

    public class Vec2I
    {
        public int x;
        public int y;
        [PublicAPI] public static implicit operator UnityEngine.Vector2Int(Vec2I v) => new (v.x, v.y);
        [PublicAPI] public static implicit operator Vec2I(UnityEngine.Vector2Int v) => new () { x = v.x, y = v.y };
    }

    public record LetterAndPos(char c, Vector2Int pos);
    
    [JsonObject(MemberSerialization.OptIn)]
    public class WordPlacement
    {
        [JsonProperty] public                  string word;
        public                                 Vector2Int pos;
        public                                 Vector2Int dir;

        /// <summary>
        /// Vector2Int is not serialized directly; these Vec2I wrappers carry pos and dir to JSON,
        /// converting on every get and set.
        /// </summary>
        [JsonProperty] public Vec2I Pos {get => pos; set => pos = value;}
        [JsonProperty] public Vec2I Dir {get => dir; set => dir = value;}

        public IEnumerable<LetterAndPos> AllLetters
        {
            get
            {
                var cur = pos;
                foreach (char c in word)
                {
                    yield return new (c, cur);
                    cur += dir;
                }
            }
        }

        public override string ToString() => $"{word} at {pos} dir {dir}";

        [PublicAPI]
        public string AsString()                                                => JsonConvert.SerializeObject(this);
    }
    
    [JsonObject(MemberSerialization.OptIn)]
    public partial class Crossword
    {
        [JsonProperty] public int difficulty;
        [JsonProperty] public double awesomeness;
        [JsonProperty] public lwp words = new ();
        public Grid2D<char> grid;

        public Crossword()
        {
        }

        /// <summary>
        /// A copy whose words and grid change apart from other's.
        /// </summary>
        public Crossword(Crossword other)
        {
            difficulty = other.difficulty;
            awesomeness = other.awesomeness;
            words = other.words.Select(wp => new WordPlacement { word = wp.word, pos = wp.pos, dir = wp.dir }).ToList();
            grid = other.grid?.Copy();
        }

        public ls Words => words.Select(wp => wp.word).ToList();

        // Set grid based on words. Called after loading.
        public void SetupFollowingLoad()
        {
            // ToList snapshots the list so the loop does not iterate the same list it reads from;
            // the grid is rebuilt purely from stored placements, so a word placed later overwrites
            // any differing letter at a shared cell.
            foreach (var wp in words.ToList())
                PlaceWord(wp);
        }

        public IEnumerable<Grid2D<char>.CellInf> AllNonEmptyCells =>
            from i in Enumerable.Range(0, grid.NumCells)
            where grid.values[i] != Grid2D<char>.Empty
            select new Grid2D<char>.CellInf(grid.CellIndexToCellPos(i), grid.values[i]);
        
        public int NumLetters
        {
            get
            {
                var cnt = 0;
                foreach (var ci in AllNonEmptyCells)
                    ++cnt;
                return cnt;
            }
        }

        // Get string of the letters that appear on the grid, in horizontal then vertical order.
        public string GetLetters()
        {
            StringBuilder sb = new();
            // Scanning starts at -1 so letters in a border row or column left by Crop are still
            // included; letters come out row by row, x increasing within each row.
            for (var y = -1; y <= grid.MaxY; ++y)
            {
                for (var x = -1; x <= grid.MaxX; ++x)
                {
                    var ch = grid[x, y];
                    if (ch != Grid2D<char>.Empty)
                        sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Flips this crossword along the line x=y, affecting positions and direction vectors of words and positions and value of the grid.
        /// </summary>
        public void FlipXY()
        {
            // Flip the words
            foreach (var wp in words)
            {
                (wp.pos.x, wp.pos.y) = (wp.pos.y, wp.pos.x);
                (wp.dir.x, wp.dir.y) = (wp.dir.y, wp.dir.x);
            }

            // And the sub grid
            grid.FlipXY();
        }

        /// <summary>
        /// Create a copy of this crossword flipped with regards to x = y.
        /// </summary>
        public Crossword WithFlippedXY()
        {
            // Works on a copy so the original crossword's word positions and grid stay unflipped.
            var xw = new Crossword(this);
            xw.FlipXY();
            return xw;
        }

        public void Crop()
        {
            // Easy crop that only crops to have x and y lower bounds at 1, but can later be improved....
            var minX = grid.MinX;
            // Words are shifted so the smallest occupied x and y become 1, leaving a one-cell
            // empty border at 0; the same offsets must match what grid.Crop does or stored
            // positions and the grid disagree.
            foreach (var word in words) 
                word.pos.x -= minX - 1;
            var minY = grid.MinY;
            foreach (var word in words)
                word.pos.y -= minY - 1;
            grid.Crop();
        }
        
        void PlaceWord(WordPlacement wp)
        {
            for (var i = 0; i < wp.word.Length; ++i)
            {
                var c = wp.word[i];
                // Each letter steps by dir from pos, matching AllLetters; dir is expected to be a
                // unit vector.
                var x = wp.pos.x + wp.dir.x * i;
                var y = wp.pos.y + wp.dir.y * i;
                grid[x, y] = c;
            }
        }

        public void AddWord(WordPlacement wp)
        {
            words.Add(wp);
            PlaceWord(wp);
        }

        public void AddWord(string word, Vector2Int pos, Vector2Int dir) => 
            AddWord(new WordPlacement() {word = word, dir = dir, pos = pos});

        // Check if word will fit in grid if placed at startPos moving in dir and having letters going in crossDir 
        // where there is a letter in word.
        bool CheckFits(string word, Vector2Int startPos, Vector2Int dir, Vector2Int crossDir)
        {
            for (var i = 0; i < word.Length; ++i)
            {
                var p = startPos + dir * i;
                // Have to end or space after.
                if (i == word.Length - 1)
                    if (grid[p + dir] != Grid2D<char>.Empty)
                        return false;
                // No word to start.
                if (i == 0)
                    if (grid[p - dir] != Grid2D<char>.Empty)
                        return false;
                
                // No adjacent letters in stritly cross dir
                if (grid[p] == Grid2D<char>.Empty &&
                    (grid[p + crossDir] != Grid2D<char>.Empty || grid[p - crossDir] != Grid2D<char>.Empty))
                    return false;
                // An occupied cell is accepted only if it already holds the same letter, which is
                // what makes a crossing legal.
                if (word[i] != grid[p] && grid[p] != Grid2D<char>.Empty)
                    return false;

            }

            return true;
        }

        // Try place a word making sure it intersects with other words
        public bool TryToPlace(string word)
        {
            // What do I need. 
            // Letters already in grid I can intersect with.
            // Cross directions for each existing letter(above letter or below letter).
            // Way to index the letters in grid by position
            // Way to see whether letter can cross word in direction.

            var dirs = new Vector2Int[4] {Vector2Int.up, Vector2Int.right, Vector2Int.down, Vector2Int.left};

            for (var j = 0; j < word.Length; ++j)
            {
                var chW = word[j];
                for (var i = 0; i < 4; ++i)
                {
                    var dir      = dirs[i];
                    // Cross direction is perpendicular to dir: vertical words check left and
                    // right, horizontal words check up and down.
                    var crossDir = dir.x == 0 ? Vector2Int.right : Vector2Int.up;
                    
                    // ToArray snapshots the cells because AddWord writes to the grid inside this
                    // loop; the method returns after the first fit, trying word letters in order,
                    // then directions up, right, down, left.
                    foreach (var ci in grid.AllCells.ToArray())
                    {
                        var ch = ci.val;
                        if (ch != chW) continue;
                        var pos = ci.pos;
                        // Back up j steps so that letter j of the word lands on the matching grid
                        // cell; e.g. j = 2, pos (5,3), dir right gives a start of (3,3).
                        var lowPos = pos - dir * j;
                        var doesFit = true;

                        doesFit = CheckFits(word, lowPos, dir, crossDir);
                        if (!doesFit) continue;

                        AddWord(word, lowPos, dir);
                        return true;
                    }
                }
            }

            return false;
        }

        public string AsString()                                                => JsonConvert.SerializeObject(this);
    }
}
