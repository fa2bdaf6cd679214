using System;
using System.Text;
using System.Linq;
using TMPro;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using CalveNor.SyviRex;

namespace CalveNor.Games.Wordfinder
{
    /// <summary>
    /// Plain int pair so Json.NET writes just x and y instead of every Vector2Int property.
    /// </summary>
    public class Vec2I {
        public int x, y;
        public static implicit operator Vector2Int(Vec2I v) => new(v.x, v.y);
        public static implicit operator Vec2I(Vector2Int v) => new Vec2I { x = v.x, y = v.y };
    }

    public record LetterAndPos(char c, Vector2Int pos);
  

    [JsonObject(MemberSerialization.OptIn)]
    public class WordPlacement
    {
        [JsonProperty]    public string word;
        /// <summary>
        /// Not serialized directly; saved through the Pos and Dir wrappers below.
        /// </summary>
        public Vector2Int pos, dir;// Position and direction.

        [JsonProperty]
        public Vec2I Pos { get => pos; set => pos = value; }

        [JsonProperty]
        public Vec2I Dir { get => dir; set => dir = value; }

        /// <summary>
        /// Found by the player yet; and where it lies in the tile grid (rows from the top): across or down,
        /// its start along that line, and the line's own row or column.
        /// </summary>
        [JsonProperty] public bool guessed;
        [JsonProperty] public bool horiz;
        [JsonProperty] public int index, indexOriginal;

        
        public IEnumerable<LetterAndPos> AllLetters {
            get {
                // Local copy, so walking the letters never moves the placement itself.
                Vector2Int pos = this.pos;
                foreach (char c in word) {
                    yield return new LetterAndPos(c, pos);
                    pos += dir;
                }
            }
        }

        public override string ToString() => $"'{word}' at {pos} heading {dir}";

        /// <summary>
        /// Comma separated "word,x,y,dx,dy", e.g. "cat,0,0,1,0".
        /// </summary>
        public string AsString() {
            var sb = new StringBuilder();
            sb.Append($"{word},");
            sb.Append($"{pos.x},{pos.y},");
            sb.Append($"{dir.x},{dir.y}");
            return sb.ToString();
        }
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class Crossword
    {
        public int difficulty;
        public double awesomeness;
        [JsonProperty]
        public List<WordPlacement> words = new List<WordPlacement>();
        public Grid2D<char> grid = new Grid2D<char>();

        public List<string> Words => words.Select(wp => wp.word).ToList();

        // The grid of tiles that shows it, its size, and the tries at it.
        public CrosswordGrid TileGrid;
        public int width => grid.Width;
        public int height => grid.Height;
        public int Attempts { get; set; }

        /// <summary>
        /// A crossword from a level's lines, as AsString writes them: each "word,x,y,dx,dy" places a word (y up),
        /// other lines are skipped.
        /// </summary>
        public static Crossword CreateFromPuzzle(List<string> puzzle) {
            var crossword = new Crossword();
            foreach (string line in puzzle) {
                string[] f = line.Split(',');
                if (f.Length == 5)
                    crossword.AddWord(f[0], new Vector2Int(int.Parse(f[1]), int.Parse(f[2])), new Vector2Int(int.Parse(f[3]), int.Parse(f[4])));
            }
            crossword.Crop();
            return crossword;
        }

        /// <summary>
        /// The letters the keys need: each as many times as one word holds it at most.
        /// </summary>
        public string KeyLetters => new string(words.SelectMany(wp => wp.word.GroupBy(c => c).Select(g => (c: g.Key, n: g.Count())))
            .GroupBy(cn => cn.c).SelectMany(g => Enumerable.Repeat(g.Key, g.Max(cn => cn.n))).ToArray());

        /// <summary>
        /// When creating a crossword grid programatically,
        /// needs to be called after all words are completed
        /// to have it set up grid and stuff.
        /// </summary>
        public void SetupFollowingLoad()
        {
            // Rebuilt from scratch, so words must be filled in first, as after a JSON load.
            grid = new Grid2D<char>();
            foreach (WordPlacement wp in words)
                PlaceWord(wp);


            // Set all null spaces.
            grid.EnumerateAll(ci => {
                // Cells the grid holds with no letter get '_', which marks them as empty for later
                // checks.
                if (ci.content == 0) {
                    //_ = grid[..] would be too slow because setter calculates count.
                    grid[ci.pos] = '_';
                }
                return false;
            });

            Debug.Log("word list " + string.Join(", ", words.Select(wp => wp.word)));

        }

        /// <summary>'content' includes all non-empty cells.</summary>
        public IEnumerable<Grid2D<char>.CellInf> AllNonEmptyCells =>
            grid.EnumerateNonEmpty(ci => ci.content != '_');

        /// <summary>Num actual letters, with duplicates.</summary>
        public int NumLetters => AllNonEmptyCells.Count();

        // Used for the wordfinder minigame.
        public string GetLetters() {
            // Get all chars and sort them alphabetically
            IEnumerable<char> chars = AllNonEmptyCells
                .Select(ci => ci.content)
                .OrderBy(c => c);

            // Return the chars as a string
            return new string(chars.ToArray());
        }

        /// <summary>
        /// A way to rotate by 90 degrees.
        /// Helps gen compact crosswords.
        /// </summary>
        public void FlipXY() {
            // Swaps x and y of both position and direction, a mirror along the diagonal; the grid
            // is left unchanged until SetupFollowingLoad runs.
            foreach(WordPlacement wp in words)
                (wp.pos.x, wp.pos.y, wp.dir.x, wp.dir.y)
                = (wp.pos.y, wp.pos.x, wp.dir.y, wp.dir.x);
        }

        /// <summary>
        /// Create a flipped version.
        /// Potentially doesn't copy all the right data handled in SetupFollowingLoad and thus breaks after loading from save.
        /// </summary>
        public Crossword WithFlippedXY() {
            // Placements are copied, so flipping the copy leaves this crossword's words unchanged.
            Crossword cw = new Crossword {
                difficulty = difficulty,
                awesomeness = awesomeness,
                words = words.Select(wp => new WordPlacement { word = wp.word, pos = wp.pos, dir = wp.dir }).ToList()
            };
            cw.FlipXY();
            return cw;
        }
        
        /// <summary>
        /// Try to move the grid to its top-left corner.
        /// </summary>
        public void Crop() {

            // Range of x and y coordinates occupied by all words.
            int minx = int.MaxValue, maxx = int.MinValue, miny = int.MaxValue, maxy = int.MinValue;
            // Words with no letters still count as one cell at their start position.
            foreach (WordPlacement wp in words) {
                int wminx = wp.pos.x, wmaxx = wp.pos.x, wminy = wp.pos.y, wmaxy = wp.pos.y;
                // A word of length 4 at x=2 heading right spans x 2..5; heading left it spans
                // -1..2.
                if (wp.dir.x > 0) wmaxx += wp.word.Length - 1;
                if (wp.dir.x < 0) wminx -= wp.word.Length - 1;
                if (wp.dir.y > 0) wmaxy += wp.word.Length - 1;
                if (wp.dir.y < 0) wminy -= wp.word.Length - 1;
                minx = Mathf.Min(minx, wminx);
                maxx = Mathf.Max(maxx, wmaxx);
                miny = Mathf.Min(miny, wminy);
                maxy = Mathf.Max(maxy, wmaxy);
            }

            // Move all words such that minx and miny are 0.
            // I believe the following positions will always be in range:
            // minx..maxx, miny..maxy
            foreach (WordPlacement wp in words) {
                // With no words, minx stays int.MaxValue and this loop does nothing; e.g. minx=-3
                // shifts every word 3 to the right.
                wp.pos.x += -minx;
                wp.pos.y += -miny;
            }

            // Redo the grid.
            SetupFollowingLoad();
        }

        /// <summary>
        /// The first letter written to a cell wins; crossing words must already share that letter.
        /// </summary>
        void PlaceWord(WordPlacement wp) {
            foreach ((char c, Vector2Int pos) in wp.AllLetters) {
                //_ = grid[..] would be too slow because setter calculates count.
                if (grid[pos] == 0)
                    grid[pos] = c;
            }
        }

        public void AddWord(WordPlacement wp) {
            words.Add(wp);
            PlaceWord(wp);
        }

        public void AddWord(string word, Vector2Int pos, Vector2Int dir) =>
            AddWord(new WordPlacement { word = word, pos = pos, dir = dir });

        // Check if a {word} could start at {startPos} and go in 
        // {dir}, without any conflicts.
        // Crossing in {crossDir} direction is allowed.
        bool CheckFits(string word, Vector2Int startPos, Vector2Int dir, Vector2Int crossDir) {
            Vector2Int pos = startPos;
            foreach (char c in word) {
                char existingChar = grid[pos];
                // Empty and '_' cells accept any letter; an occupied cell only accepts the same
                // letter, only when dir equals crossDir, and only when no word there runs along dir.
                if (existingChar != 0 && // Occupied?
                    existingChar != '_' && // Placeholder?
                    (c != existingChar || dir != crossDir || RunsAlong(pos, dir))) // Conflicting char, not ok.
                    return false; // Doesn't fit.
                pos += dir;
            }
            return true; // All seems ok.
        }

        // Whether a placed word covering {pos} runs along the same axis as {dir}.
        bool RunsAlong(Vector2Int pos, Vector2Int dir) =>
            words.Any(wp => (wp.dir == dir || wp.dir == -dir) && wp.AllLetters.Any(l => l.pos == pos));

        /// <summary>
        /// Finds a place for the specified word.
        /// Returns whether there is a place.
        /// </summary>
        public bool TryToPlace(string word, System.Random rand) {
            
            // No words added yet - place immediately.
            if (words.Count <= 0) {
                // The first word goes at the origin, heading right or left at random.
                AddWord(word, Vector2Int.zero, Vector2Int.right * (rand.Next(2) * 2 - 1));
                return true;
            }

            // We're trying to place it crossing over a previous word.
            // Are there any spot anywhere we can go?
            List<Grid2D<char>.CellInf> cells;
          
            cells = AllNonEmptyCells.ToList();

            // Can only be reached when every placed word is empty.
            if (cells.Count == 0) return false;

            // Test all possible cells until we find a place that fits.
            foreach (int iWord in rand.AllIndices(cells.Count)) {
                var cellInf = cells[iWord];
                Debug.Assert(cellInf.content != 0);

                // Find a place nearby.
                foreach (int iOrient in rand.AllIndices(2)) {
                    // Orientation horizontal or vertical
                    Vector2Int orient = iOrient == 0 ? Vector2Int.right : Vector2Int.down;
                    
                    // Start somewhere along a word with the orietnation offset, and try to place word in direction {orient}.
                    int c = rand.Next(word.Length);
                    // Shifts the start back by c so the word's c-th letter falls on the chosen
                    // cell, e.g. c=2 with orient right starts two cells to its left.
                    Vector2Int start = cellInf.pos - c * orient;
                    // TryToPlace passes orient as both dir and crossDir, so a matching letter in
                    // an occupied cell counts as a fit unless a word there runs the same way.
                    if (CheckFits(word, start, orient, orient)) {
                        AddWord(word, start, orient); // Seems fine.
                        return true;
                    }
                }
            }

            return false;
        }

        public string AsString() {
            var sb = new StringBuilder();
            sb.Append($"difficulty={difficulty}\n");
            sb.Append($"Awesomeness={awesomeness}\n");
            sb.Append($"{words.Count} words\n");

            foreach (WordPlacement wp in words)
                sb.Append(wp.AsString() + "\n");

            return sb.ToString();
        }

        public static Crossword CreateCrossword(HashSet<string> words, int levelN) {
            var wordList = words.ToList(); // Copy

            // Seeded by level, so word order and picks repeat for the same levelN.
            System.Random rand = new System.Random(levelN);
            const int maxCrosswordWords = 500; // safeguard?? Could be too much for designer packs.
            // UnityEngine.Random is not seeded here, so this limit can differ between runs; at
            // level 5 it is 25 to 29.
            int maxLetters = 20 + levelN + UnityEngine.Random.Range(0, levelN); //By level X, each grid has about X letters, randomness is applied to each generated grid.

            // Filter all words to those that fulfill the condition.
            List<string> possibleWords = wordList.Where( w => w.Length <= maxLetters ).ToList();


            // Start to place word.
            var crossword = new Crossword();
            int placed = 0;
            // The counter rises for every attempt, so at most 500 words are tried, placed or not.
            foreach (string word in possibleWords) {
                if (placed++ >= maxCrosswordWords) break;

                crossword.TryToPlace(word, rand);
            }

            // Do some stuff to make the xword better
            crossword.Crop();
            
            return crossword;
        }
    }
}
