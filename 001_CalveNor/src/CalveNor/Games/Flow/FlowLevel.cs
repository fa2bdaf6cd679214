/*
 * Holds one Flow puzzle: a grid of colour numbers (negative for none), the dot pairs, the pipes
 * that solve it, and statistics worked out from the grid on first use. CalcLineLengths and
 * CalcZigs each scan the grid and start a walk at the first unseen cell of a colour. The walk goes
 * through CalcZig, which recurses one cell at a time and records visited cells so that later scan
 * steps skip them. Results are cached in fields where zero means not yet computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using Newtonsoft.Json;
using UnityEngine;

using Vector2Int = UnityEngine.Vector2Int;

namespace CalveNor.Games.Flow;

public class FlowLevel {
    public ushort id;
    public int nPieces;
    public int width {
        get { return grid.width; }
    }

    public int height {
        get { return grid.height;}
    }


    // Not saved: a Grid2D does not read back from JSON, and a resumed level is loaded again.
    [JsonIgnore]
    public Grid2D<int> grid;

    /// <summary>
    /// One pipe: its cells in order from one dot to the other.
    /// </summary>
    public class Line {
        public Point[] points;
    }

    public class Point {
        public int row, col, color, num;
    }

    // The dot pairs to join (each line's two ends) and the full pipes that join them.
    public Line[] lines;
    public Line[] solution;

    /// <summary>
    /// Settable from outside but readable only through Hash, which gives 0 when unset.
    /// </summary>
    public uint? hash { private get; set; }
    public uint Hash => hash.GetValueOrDefault();

    public uint difficulty;
    public bool isAlt;

    /// <summary>
    /// Writes the grid values comma-separated in enumeration order, each colour only at its first
    /// cell and -1 at its repeats; values 2, 2, 0 give "2,-1,0".
    /// </summary>
    public string ToShortString() {
        var lines = new StringBuilder();
        HashSet<int> found = new HashSet<int>();
        foreach (var (pos, num) in grid.Enumerate1()) {
            if (lines.Length > 0) {
                lines.Append(",");
            }
            if (found.Contains(num)) {
                lines.Append("-1");
            }
            else {
                lines.Append(num.ToString());
                found.Add(num);
            }
        }
        return lines.ToString();
    }
    public override string ToString() {
        var lines = new StringBuilder();
        var sb2 =  new StringBuilder();
        foreach (var (pos, num) in grid.Enumerate1()) {
            if (lines.Length > 0) {
                lines.Append(",");
            }
            lines.Append(num.ToString());
            // When pos.x is 0, the id (and nPieces if positive) is appended to sb2, and sb2's
            // whole text then follows the value along with a line break.
            if (pos.x == 0) {
                sb2.Append($"line={id}");
                if (nPieces > 0) {
                    sb2.Append($" nC={nPieces}");
                }
                lines.AppendLine(" " + sb2);
            }
        }
        return lines.ToString();
    }
    
    /// <summary>
    /// The four orthogonal steps; their order decides which neighbour a walk takes when several
    /// match.
    /// </summary>
    private static readonly Vector2Int[] allDirections = new[] { new Vector2Int(-1, 0),
        new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(0, 1) };
    
    private int longestLine;
    public int LongestLine {
        get {
            // Zero marks not computed, so a grid where no walk is made rescans on every read.
            if (longestLine == 0) {
                CalcLineLengths();
            }
            return longestLine;
        }
    }
    
    /// <summary>
    /// this is an average of grid width and height
    /// </summary>
    public float AverageDimension => (width + height) / 2F;

    private float averageLengthDiff;
    public float AverageLengthDiff {
        get {
            // Also keyed on longestLine, so reading either property fills both fields.
            if (longestLine == 0) {
                CalcLineLengths();
            }
            return averageLengthDiff;
        }
    }

    private void CalcLineLengths() {
        longestLine = 0;
        var lengths = new List<int>();
        HashSet<Vector2Int> seen = new();
        int nPairs = 0;
        foreach (var (pos, c) in grid.Enumerate1()) {
            if (seen.Contains(pos)) {
                continue;
            }
            if (c < 0) {
                continue;
            }
            // Look around
            nPairs++;
            // The walk starts toward the first same-coloured neighbour in allDirections order; a
            // coloured cell with none of its colour beside it is skipped.
            List<Vector2Int> zig = null;
            foreach (var direction in allDirections) {
                var nextPos = pos + direction;
                if (nextPos.x >= 0 && nextPos.x < width && nextPos.y >= 0 && nextPos.y < height) {
                    if (grid[nextPos] == c) {
                        zig = new List<Vector2Int>(new [] { pos, nextPos });
                        break;
                    }
                }
            }
            if (zig == null) {
                Debug.Assert(false);
                continue;
            }
            // CalcZig counts cells from zig[1] on, so the starting cell is left out: a straight
            // pipe of three cells, entered at one end, gives 2.
            var zigLength = CalcZig(c, zig[1], zig[1] - zig[0], zig);
            if (zigLength > longestLine) {
                longestLine = zigLength;
            }
            lengths.Add(zigLength);
            // Marks the walked cells so they start no further count; cells of the same colour that
            // the walk did not reach are still met later and counted on their own.
            seen.AddRange(zig);
        }
        Debug.Assert(lengths.Count == nPairs);
        if (lengths.Count > 0) {
            double avLen = lengths.Average();
            // Mean absolute deviation from the mean length: lengths 2 and 4 average 3 and give 1.
            averageLengthDiff = (float) lengths.Average(v => Math.Abs(v - avLen));
        }
        else {
            averageLengthDiff = 0F;
        }
    }

    /// <summary>
    /// Start from the tile at pos. Follow the direction prevDir.
    /// </summary>
    /// <returns>length of the line</returns>
    private int CalcZig(int c, Vector2Int pos, Vector2Int prevDir, List<Vector2Int> prevPoses) {
        // Recursion goes one level per cell, and prevPoses collects the path for the caller. The
        // reverse of prevDir is dropped, then the first in-bounds neighbour of colour c not
        // already on the path is followed; with none left, this cell ends the walk and counts 1.
        Debug.Assert(!prevPoses.Contains(pos));
        prevPoses.Add(pos);
        // Look around
        List<Vector2Int> nextDirections = new List<Vector2Int>(allDirections);
        foreach (var dir in allDirections) {
            if (dir + prevDir == Vector2Int.zero) {  // can't go backwards
              nextDirections.Remove(dir);
              break;
            }
        }
        foreach (var direction in nextDirections) {
            var nextPos = pos + direction;
            if (nextPos.x >= 0 && nextPos.x < width && nextPos.y >= 0 && nextPos.y < height) {
                if (grid[nextPos] == c && !prevPoses.Contains(nextPos)) {
                    return 1 + CalcZig(c, nextPos, direction, prevPoses);
                }
            }
        }
        // dead end
        return 1;
        
    }

    private void CalcZigs() {
        maxZigs = 0;
        var zigs = new List<int>();
        HashSet<Vector2Int> seen = new();
        foreach (var (pos, c) in grid.Enumerate1()) {
            if (seen.Contains(pos)) {
                continue;
            }
            if (c < 0) {
                continue;
            }
            // Look around
            foreach (var direction in allDirections) {
                var nextPos = pos + direction;
                if (nextPos.x >= 0 && nextPos.x < width && nextPos.y >= 0 && nextPos.y < height) {
                    if (grid[nextPos] == c) {
                        // The list starts with only pos, so the walk adds nextPos itself; the
                        // returned count still excludes pos.
                        var prevPoses = new List<Vector2Int>(new [] { pos });
                        var zigLength = CalcZig(c, nextPos, direction, prevPoses);
                        if (zigLength > maxZigs) {
                            maxZigs = zigLength;
                        }
                        zigs.Add(zigLength);
                        seen.AddRange(prevPoses);
                        break;
                    }
                }
            }
        }
        if (zigs.Count > 0) {
            // Plain mean of the walk lengths: 2, 3 and 4 give 3.
            avZigs = zigs.Sum() / (float)zigs.Count;
        }
        else {
            avZigs = 0F;
        }
    }

    private int maxZigs;
    public int MaxZigs {
        get {
            // Zero means not computed; AvZigs shares this check, so either read fills both fields.
            if (maxZigs == 0) {
                CalcZigs();
            }
            return maxZigs;
        }
    }

    private float avZigs;
    public float AvZigs {
        get {
            if (maxZigs == 0) {
                CalcZigs();
            }
            return avZigs;
        }
    }

}
