/*
 * Turns rows of a level text file into playable FlowLevel objects. LazyLoadToTargetWithCurrentPath
 * must run first: it reads the rows and maps each level number to candidate rows in ranges, which
 * LoadLevel dereferences without a null check. LoadLevel wraps the level number into range, and
 * GetLevel parses the chosen row's data token into a square colour grid.
 * ExtractLevelFromModifiedRGFlex then traces each colour into a solution pipe and its two end dots
 * before onLoaded fires. A second path, chosen by altEasy or by row text, builds levels from JSON
 * arrays instead, and static helpers compute score adjustments from size, piece count and
 * similarity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex;
using CalveNor.Shared;
using CalveNor.Shared.NPlayers;
using CalveNor.Games.WaterSort;
using Newtonsoft.Json.Linq;
using Random = System.Random;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Gameboard = CalveNor.SyviRex.Grid2D<int>;

namespace CalveNor.Games.Flow;

public class FlowLevelLoader : NewLevelLoader<FlowLevel>
{
    /// <summary>
    /// When set, GetLevel can build the level from the JSON-parsed sections instead of from the
    /// row's data.
    /// </summary>
    private readonly bool altEasy;
    private readonly int altEasyN;
    /// <summary>
    /// Picks the alternate file for LoadLevelsOld and is written into the level string of the
    /// second alternate path.
    /// </summary>
    private readonly int altDiffN;
    private List<FlowLevel> oldLevels;
    public string lastPrevChosenString;
    private const int nBuckets = 8;
    private const int allLevelsCount = 23191;

    /// <summary>
    /// Returns the fixed count whatever is loaded; a mismatch with the loaded level numbers is only
    /// logged, and GetLevel returns null for numbers above it.
    /// </summary>
    public int NumLevels {
        get {
            if (allLevelsCount != ranges.Levels.length) {
                LogComponent.Error($"levels count does not equal allLevelsCount: {ranges.Levels.length} != {allLevelsCount}");
            }
            return allLevelsCount;
        }
    }

    private string AltDiffSuffix => $"-alt=0{altEasyN}-diff={altDiffN}";

    private class CandidateInf {
        public FlowLevel level;
        public float similarityScore;
    }
    
    /// <summary>
    /// Attempt to load the level.
    /// This method also loads the section for this level.
    /// levelN is 1 based.
    /// </summary>
    public FlowLevel GetLevelSafe(int levelN) {
        // Gives null when ranges is unset or levelN exceeds NumLevels; a level number with no
        // entry in ranges throws instead.
        return GetLevel(levelN);
    }
    
    public static void GetMinMaxCandidatesForNewWay(Difficulty diff, int level, ref int minCandidates,
        ref int maxCandidates) {
    }
    
    public FlowLevel GetLevel(int level, int maxCandidatesLimit, bool verbose, int preferMorePieces,
        int preferPiecesMatchDim, int preferLargerDim, int loosenedEarlyLimits, int preferDimMinusPiecesSmall,
        int lineLengthPenalty, int piecesLimit, int sizeLimit, int similarityScoreAdj,
        int minSize, int preferAlt, int preferMaxZigs, int preferAvZigs, bool logStatsIfDoing) {
        return null;
    }
    private FlowLevel GetLevel(int levelN) {
        if (ranges == null) {
            return null;
        }

        LoadSectionFor(levelN);
        
        Dictionary<int, int> easyAltLevels = new Dictionary<int, int>();
        Dictionary<int, int> diffAltLevels = new Dictionary<int, int>();
        Debug.Assert(sections != null);
        Debug.Assert(levelN >= 1);
        Debug.Assert(ranges != null);
        Debug.Assert(ranges.Levels != null);

        // Counts rows across every level number, all under the key levelN, that start with "Easy"
        // or contain the alt marker; an alternate path is taken only when exactly one such row is
        // found.
        foreach (var kvp in ranges.Levels) {
            var listAndSet = kvp.Value;
            foreach (var s in listAndSet.list.Select(GetStringForLevel)) {
                if (s.StartsWith(Easy)) {
                    easyAltLevels[levelN] = easyAltLevels.GetValueOrI(levelN) + 1;
                }
                if (s.Contains("-alt=0" + altEasyN + "_")) {
                    diffAltLevels[levelN] = diffAltLevels.GetValueOrI(levelN) + 1;
                }
            }
        }
        
        if (altEasy && oldLevels == null) {
            // manually copy level into oldLevels
            oldLevels = new List<FlowLevel>();
            
            // Each section is parsed as a JSON array of objects with "difficulty" and "data"; the
            // square root of the data length gives the side of the square grid.
            for (var i = 0; i < sections!.Count; i++) {
                var mastergame = sections[i];
                var master = JToken.Parse(mastergame);
                foreach (var level in master) {
                    var levelParams = CalveNor.Shared.JTokenExtension.AsJObject(level);
                    var difficulty = levelParams.GetCalveNorDifficultyFor("difficulty");
                    string[] data = level["data"].ToString().SplitNoEmptyItems(',');
                    int[,] vs = new int[(int) Mathf.Sqrt(data.Length), (int) Mathf.Sqrt(data.Length)];
                    for (int j = 0; j < data.Length; j++)
                        vs[j / (int) Mathf.Sqrt(data.Length), j % (int) Mathf.Sqrt(data.Length)] = int.Parse(data[j]);
                    var flowLevel = new FlowLevel {
                        grid = new(vs), difficulty = (uint)difficulty, isAlt = true
                    };
                    
                    oldLevels.Add(flowLevel);
                }
            }

        }
        string levelString = "";
        // Takes the easy alternate only with exactly one matching row; zero, two or more fall
        // through to the checks below.
        if (altEasy && easyAltLevels.GetValueOrI(levelN) == 1) {
            var easyFlowLevels = oldLevels!.Where(lvl => lvl.isAlt).ToList();
            var (oldFlowLevel, alternateEasyN) = easyFlowLevels.RandomElement2WithIndex();
            levelString = $"Easy-flow level={levelN.ToString()} alt=0?_{alternateEasyN} 2={randomSeed}";
            FlowLevel flowLevel = ExtractLevelFromModifiedRGFlex(oldFlowLevel, levelString);
            return flowLevel;
        }
        else if (diffAltLevels.GetValueOrI(levelN) == 1) {
            levelString = $"flow level={levelN} alt=0{altDiffN}_-1 diff=0{(int) ranges.Diff} 2={randomSeed}";
            // Reads the alternate file from disk through LoadLevelsOld on every such call and
            // picks one of its levels.
            var oldFlowLevel = LoadLevelsOld(ranges.Diff, 0, true, altDiffN).RandomElement2();
            FlowLevel flowLevel = ExtractLevelFromModifiedRGFlex(oldFlowLevel, levelString);
            return flowLevel;
        } else if (levelN > NumLevels) {
            return null;
        } else {
            // Throws KeyNotFoundException when the number has no entry in ranges.
            var candidates = ranges.Levels[levelN.ToString()].list;
            var stringVal = candidates.RandomElement2();

            levelString = GetStringForLevel(stringVal);
            // Takes the space-separated token beginning "data=" and drops its five-character
            // prefix; First throws if the row has no such token.
            string[] data = levelString.Split(' ').First(t => t.StartsWith("data=")).Substring(5).SplitNoEmptyItems(',');
            // Values fill the grid row by row: with 25 values, side is 5 and j = 7 lands at [1,
            // 2]. A count that is not a perfect square overruns the array.
            int side = (int) Mathf.Sqrt(data.Length);
            int[,] vs = new int[side, side];
            for (int j = 0; j < data.Length; j++)
                vs[j / side, j % side] = int.Parse(data[j]);
            FlowLevel flowLevel = ExtractLevelFromModifiedRGFlex(new FlowLevel { grid = new(vs) }, levelString);
            // The row's own level= number is checked against the one asked for; a mismatch is only
            // logged.
            var level = GetValFor(levelString, "level", 0);
            if (level != levelN) {
                LogComponent.Error($"1. Grid level does not match its name: {levelN}");
            }
            Debug.Assert(flowLevel != null);
            return flowLevel;
        }
    }
    
    /// <summary>
    /// The level numbers and the rows of the level file that may be played as each.
    /// </summary>
    protected class Ranges {
        /// <summary>
        /// Keys are level numbers as decimal strings from "1" upward; values are the row indices
        /// that may be played as that number.
        /// </summary>
        public LevelsByNumber Levels = new LevelsByNumber();
        public Difficulty Diff;
    }

    protected class LevelsByNumber : Dictionary<string, ListAndSet<int>> {
        /// <summary>
        /// The count of level numbers, used by LoadLevel to wrap and by NumLevels to compare.
        /// </summary>
        public int length => Count;
    }

    protected const string Easy = "Easy";
    protected Ranges ranges;
    // The level file's rows ("level=N data=..."); all of it is one section.
    protected List<string> sections;
    protected int randomSeed;
    private FlowLevel currentLevel;

    // A Resources text file, one level a row: "level=N data=c,c,..." a square grid of pipe colours.
    public string csvPath;
    // The rows played as levels 1, 2, ...; null plays the rows in order.
    public List<int> list;
    // The level number LoadLevel loads.
    public int level = 1;
    public Action<FlowLevelLoader> onLoaded;

    public bool IsLoaded => ranges != null;

    /// <summary>
    /// Reads csvPath and lays out which rows each level number may be; kept if already read, unless
    /// forced.
    /// </summary>
    public void LazyLoadToTargetWithCurrentPath(bool forceReloadIfAlreadyLoaded) {
        // Without forcing, a second call keeps the rows and ranges already built, even if csvPath
        // or list has changed.
        if (IsLoaded && !forceReloadIfAlreadyLoaded) {
            return;
        }
        // Carriage returns are removed so that files with Windows line ends split into the same
        // rows.
        sections = Resources.Load<TextAsset>(csvPath).text.Replace("\r", "").SplitNoEmptyItems('\n').ToList();
        ranges = new Ranges { Diff = diff };
        // Level i + 1 gets the single row rows[i]: with list {4, 2}, level 1 plays row 4 and level
        // 2 plays row 2.
        List<int> rows = list ?? Enumerable.Range(0, sections.Count).ToList();
        for (int i = 0; i < rows.Count; i++) {
            ListAndSet<int> candidates = new ListAndSet<int>();
            candidates.Add(rows[i]);
            ranges.Levels[(i + 1).ToString()] = candidates;
        }
    }

    /// <summary>
    /// Loads level number level; after the last one the first comes again.
    /// </summary>
    public void LoadLevel(bool verbose) {
        // Wraps past the last level: with 10 levels, level 23 gives 22 % 10 + 1 = 3. The C#
        // remainder keeps its sign, so level 0 gives 0, which matches no key; with no levels
        // loaded, the modulo divides by zero.
        int n = (level - 1) % ranges.Levels.length + 1;
        currentLevel = GetLevelSafe(n);
        if (verbose) {
            LogComponent.Info($"level {level}: {currentLevel}");
        }
        // Fires even when GetLevelSafe returned null, so listeners may see a null current level.
        onLoaded?.Invoke(this);
    }

    public FlowLevel GetCurrentLevel() => currentLevel;

    /// <summary>
    /// Row index into sections; an index past the end throws.
    /// </summary>
    protected string GetStringForLevel(int row) => sections[row];

    /// <summary>
    /// The number after "key=" in s, or def.
    /// </summary>
    protected static int GetValFor(string s, string key, int def) {
        // For "level=12 data=..." and the key "level" this gives 12; a missing token or a
        // non-integer value gives def.
        string token = s.Split(' ').FirstOrDefault(t => t.StartsWith(key + "="));
        return token != null && int.TryParse(token.Substring(key.Length + 1), out int v) ? v : def;
    }

    /// <summary>
    /// Reads the pipes out of the level's grid of colours: each colour's cells walked from one end
    /// (a cell with one neighbour of its colour) to the other. The ends are the dots to join.
    /// </summary>
    protected static FlowLevel ExtractLevelFromModifiedRGFlex(FlowLevel level, string levelString) {
        Gameboard g = level.grid;
        List<FlowLevel.Line> solution = new List<FlowLevel.Line>();
        HashSet<Vector2Int> seen = new HashSet<Vector2Int>();
        List<Vector2Int> dirs = new List<Vector2Int> { Vector2Int.left, Vector2Int.up, Vector2Int.right, Vector2Int.down };
        // Cells are visited in ascending colour, so pipes are listed in colour order. A cell
        // starts a walk only if it is coloured, unvisited and an end, with exactly one in-bounds
        // neighbour of its colour; a lone cell, or a colour whose every cell has two or more like
        // neighbours, yields no pipe.
        foreach (var (pos, c) in g.Enumerate1().OrderBy(pv => pv.val)) {
            if (c < 0 || seen.Contains(pos) || dirs.Count(d => g.IsValid(pos + d) && g[pos + d] == c) != 1) {
                continue;
            }
            List<FlowLevel.Point> path = new List<FlowLevel.Point>();
            // Follows the first unseen same-colour neighbour in dirs order until none is left. For
            // an end A with path A, B, C the points get num 0, 1, 2, and the far end C is marked
            // seen so it does not start a second walk.
            for (Vector2Int p = pos; ; ) {
                seen.Add(p);
                // p.x is stored as row and p.y as col.
                path.Add(new FlowLevel.Point { row = p.x, col = p.y, color = c, num = path.Count });
                Vector2Int[] next = dirs.Select(d => p + d).Where(q => g.IsValid(q) && g[q] == c && !seen.Contains(q)).ToArray();
                if (next.Length == 0) {
                    break;
                }
                p = next[0];
            }
            solution.Add(new FlowLevel.Line { points = path.ToArray() });
        }
        // id is 0 when the string has no level= token; nPieces counts the traced pipes.
        level.id = (ushort) GetValFor(levelString, "level", 0);
        level.nPieces = solution.Count;
        level.solution = solution.ToArray();
        // Each dot pair is the first and last point of a traced pipe; the Point objects are shared
        // with the solution, not copied.
        level.lines = solution.Select(l => new FlowLevel.Line { points = new[] { l.points[0], l.points[^1] } }).ToArray();
        return level;
    }

    protected override string GetRangesFilename() => Path.Combine("Flow", "flrsupp.txt");

    /// <summary>
    /// levelN is 1 based
    /// </summary>
    private void LoadSectionFor(int levelN) {
        if (ranges == null) {
            return;
        }
    }

    public static bool SizeOk(
        int nPieces,
        int height,
        int width,
        int listCount,
        Difficulty diff,
        int diffCurve,
        bool includeExtraHard,
        ref int sizeTooBig,
        ref int sizeTooSmall,
        int loosenedEarlyLimits,
        int piecesLimit,
        int sizeLimit,
        int minSize
    ) {
        return true;
    }

    /// <summary>
    /// returns a value for isAlt in [-0.1, 0.1]
    /// </summary>
    public static float GetAdjustmentForAlt(bool isAlt, int preferAlt) {
        return 0F;
    }

    public static float GetAdjustmentForNPieces(int nPieces, float avgDim, int preferMorePieces, 
        int preferPiecesMatchDim, int preferDimMinusPiecesSmall) {
        var adj = 0F;
        // Each term is linear in its weight. With nPieces 10 and preferMorePieces 960, the first
        // term is 2 * 960 / 9600 = 0.2. The second peaks when the piece count equals avgDim and
        // falls by a fifteenth for each unit apart. The third peaks at avgDim 12 and turns
        // negative beyond 8 away.
        adj += (nPieces - 8) * preferMorePieces / 9600F;
        adj += (1 - (float) Math.Abs(avgDim - nPieces) / 15F) * (preferPiecesMatchDim) / 2400.0F;
        adj += (1 - Math.Abs(avgDim - 12F) / 8F) * (preferDimMinusPiecesSmall) / 1920.0F;
        
        LogComponent.Info($"np={nPieces} avgDim={avgDim} adj={adj}");
        return adj;
    }
    
    public static float GetAdjustmentForWH(int width, int height, int preferLargerDim) {
        var avgDim = (width + height) / 2F;
        // p is 1 at an average side of 15 and falls to 0 at 0 or 30; a negative preference uses 1
        // - p, favouring sizes away from 15. For 10 by 20 with preferLargerDim 265, the result is
        // 1.
        var p =  (15 - Math.Abs(avgDim - 15)) / 15F;
        if (preferLargerDim < 0) {
            p = (1 - p);
        }
        LogComponent.Info($"width={width} h={height} avgDim={avgDim} p={p}");
        return p * (Math.Abs(preferLargerDim)) / 265.0F;
    }

    public static List<FlowLevel> LoadLevelsOld(
        Difficulty diff,
        int difficultyCurve,
        bool altEasy = false,
        int altEasyN = -1
    ) {
        // Maps difficulty to a JSON file name; any value other than Easy, Medium or Hard uses the
        // extra-hard file.
        var filename = diff switch {
            Difficulty.Easy => altEasy
                ? $"flow_easy_v2_alt_0_{altEasyN}"
                : $"flow_easy_v2",
            Difficulty.Medium => "flow_medium",
            Difficulty.Hard => "flow_hard",
            _ => "flow_extra_hard"
        };
        // Read from disk under Application.dataPath with File.ReadAllText, not through
        // Resources.Load.
        var fileContent = File.ReadAllText($"{Application.dataPath}/Resources/Flow/{filename}.json");
        var master = JToken.Parse(fileContent);
        List<FlowLevel> flowLevels = new();
        foreach (var level in master) {
            var levelParams = level.AsJObject();
            // With a non-zero curve, only levels whose difficulty Utilities.WasAdded accepts are
            // kept; a zero curve keeps them all.
            if (difficultyCurve != 0) {
                var difficulty = levelParams.GetCalveNorDifficultyFor("difficulty");
                if (!Utilities.WasAdded(difficulty, difficultyCurve)) {
                    continue;
                }
            }

            string[] data = level["data"].ToString().SplitNoEmptyItems(',');
            int[,] vs = new int[(int) Mathf.Sqrt(data.Length), (int) Mathf.Sqrt(data.Length)];
            for (int j = 0; j < data.Length; j++)
                vs[j / (int) Mathf.Sqrt(data.Length), j % (int) Mathf.Sqrt(data.Length)] = int.Parse(data[j]);
            // Only grid and isAlt are set; difficulty, id, lines and solution keep their defaults
            // until a caller fills them.
            var flowLevel = new FlowLevel {
                grid = new(vs), isAlt=true
            };
            flowLevels.Add(flowLevel);
        }

        LogComponent.Info($"loadedLevels={flowLevels}");
        return flowLevels;
    }
    
    /// <summary>
    /// Same parsing as the overload above, with the file named directly and no difficulty filter.
    /// </summary>
    public static List<FlowLevel> LoadLevelsOld(string filename) {
        var fileContent = File.ReadAllText($"{Application.dataPath}/Resources/Flow/{filename}.json");
        var master = JToken.Parse(fileContent);
        List<FlowLevel> flowLevels = new();
        foreach (var level in master) {
            string[] data = level["data"].ToString().SplitNoEmptyItems(',');
            int[,] vs = new int[(int) Mathf.Sqrt(data.Length), (int) Mathf.Sqrt(data.Length)];
            for (int j = 0; j < data.Length; j++)
                vs[j / (int) Mathf.Sqrt(data.Length), j % (int) Mathf.Sqrt(data.Length)] = int.Parse(data[j]);
            var flowLevel = new FlowLevel {
                grid = new(vs), isAlt=true
            };
            flowLevels.Add(flowLevel);
        }
        LogComponent.Info($"loadedLevels={flowLevels}");
        return flowLevels;
    }
    
    public static float GetLineLengthFactor(int lineLengthPenalty) {
        // Falls by a tenth of the penalty's size, whatever its sign: 500 or -500 both give 750.
        return 800F - Math.Abs(lineLengthPenalty) / 10F;
    }

    /// <summary>
    /// Adding this value will penalize levels that are too much like ones we already have.
    /// </summary>
    public static float AdjustSimilarityScore(float similarityScore, int similarityScoreAdj) {
        // A positive adjustment is added; a negative one replaces the score with its square root
        // whatever its amount, so 16 becomes 4; zero leaves the score unchanged.
        if (similarityScoreAdj > 0) {
            similarityScore += similarityScoreAdj;
        }
        if (similarityScoreAdj < 0) {
            similarityScore = (float) Math.Sqrt((double) similarityScore);
        }
        return similarityScore;
    }

    public static float GetAdjustmentForMaxZigs(float maxZigs, int preferMaxZigs) {
        return 0F;
    }
    
    public static float GetAdjustmentForAvZigs(float avZigs, int preferAvZigs) {
        return 0F;
    }
}

/// <summary>
/// The level loader Flow plays with: the lists come from remote config (its defaults here), the
/// levels from the files in Resources.
/// </summary>
public class GDriveRemoteConfigFlowLevelLoader : FlowLevelLoader {
}
