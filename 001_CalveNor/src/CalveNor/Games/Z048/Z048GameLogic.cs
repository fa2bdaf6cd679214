using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalveNor.Shared.NPlayers;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// Board logic for a 4x4 grid stored as _values[x, y], where 0 marks an empty cell. The static
    /// helpers work on any 4x4 board passed in; the instance members work on _values.
    /// </summary>
    public class Z048GameLogic
    {
        /// <summary>
        /// One candidate spawn: cell (X, Y), tile value V, and the CalcGridQuality score of the
        /// board with that tile placed. Candidates are sorted ascending by Desirability.
        /// </summary>
        public record NewTileInf(int X, int Y, int V, int Desirability);
        System.Random rand;
        public int[,] _values;
        public static List<Vector2Int> allDirections;
        HashSet<Vector2Int> mergedThisMove = new HashSet<Vector2Int>();

        public Z048GameLogic(int[,] values)
        {
          _values = values;
          rand = new System.Random();
        }

        /// <summary>
        /// Where the tile at pos ends when the board slides along dir, with tiles nearer the far
        /// edge asked first. The tile is moved on _values, so the next query sees it there; a
        /// cell merges once per move.
        /// </summary>
        public Vector2Int CalcDestinationOf(Vector2Int pos, Vector2Int dir)
        {
          int v = _values[pos.x, pos.y];
          Vector2Int dest = pos;
          while (InBoard(dest + dir) && _values[(dest + dir).x, (dest + dir).y] == 0)
            dest += dir;
          Vector2Int next = dest + dir;
          if (InBoard(next) && _values[next.x, next.y] == v && !mergedThisMove.Contains(next))
          {
            mergedThisMove.Add(next);
            dest = next;
          }
          _values[pos.x, pos.y] = 0;
          _values[dest.x, dest.y] = dest == pos || !mergedThisMove.Contains(dest) ? v : v * 2;
          return dest;
        }

        static bool InBoard(Vector2Int p) => p.x >= 0 && p.y >= 0 && p.x < 4 && p.y < 4;

        public bool MatchesOf(Vector2Int pos, Vector2Int dest) => pos != dest && mergedThisMove.Contains(dest);

        public int DiffnOf(Vector2Int pos, Vector2Int dest) => Mathf.Abs(dest.x - pos.x) + Mathf.Abs(dest.y - pos.y);

        /// <summary>
        /// Row-major by y, then x, with no separators. Multi-digit values run together, so the
        /// string cannot always be split back into cells.
        /// </summary>
        public static string ArrToString(int[,] a)
        {
          string s = "";
          for (int y = 0; y < 4; y++)
          {
            for (int x = 0; x < 4; x++)
            {
              s += a[x, y].ToString();
            }
          }
          return s;
        }

        public override string ToString() => ArrToString(this._values);

        /// <summary>
        /// Transposes the board: result[x, y] = arr[y, x]. DoMove uses it to turn y-direction moves
        /// into the same per-row pass as x-direction moves.
        /// </summary>
        public static int[,] FlipArrXY(int[,] arr)
        {
          int[,] resultArray = new int[4, 4];
          for (int y = 0; y < 4; ++y)
          {
            for (int x = 0; x < 4; ++x)
              resultArray[x, y] = arr[y, x];
          }
          return resultArray;
        }

        /// <summary>
        /// Mirrors the second index: result[i, j] = arr[i, 3 - j]. Returns a new array and leaves
        /// the input unchanged.
        /// </summary>
        public static int[,] ReverseArrX(int[,] arr)
        {
          int[,] resultArray = new int[4, 4];
          for (int y = 0; y < 4; ++y)
          {
            for (int x = 0; x < 4; ++x)
              resultArray[y, 3 - x] = arr[y, x];
          }
          return resultArray;
        }

        /// <summary>
        /// Mirrors the first index: result[i, j] = arr[3 - i, j].
        /// </summary>
        public static int[,] ReverseArrY(int[,] arr)
        {
          int[,] resultArray = new int[4, 4];
          for (int y = 0; y < 4; ++y)
          {
            for (int x = 0; x < 4; ++x)
              resultArray[3 - y, x] = arr[y, x];
          }
          return resultArray;
        }

        /// <summary>
        /// Any value &lt;= 0 counts as an empty cell.
        /// </summary>
        public static bool IsBoardFull(int[,] values)
        {
          for (int index1 = 0; index1 < 4; ++index1)
          {
            for (int index2 = 0; index2 < 4; ++index2)
            {
              if (values[index1, index2] <= 0)
                return false;
            }
          }
          return true;
        }

        public bool IsBoardFull() => Z048GameLogic.IsBoardFull(this._values);

        /// <summary>
        /// True if there is an empty cell or two equal neighbours along either index. Checking only
        /// the +1 neighbour on each axis still covers every adjacent pair once.
        /// </summary>
        public static bool IsAnyMovePossible(int[,] values)
        {
          for (int index1 = 0; index1 < 4; ++index1)
          {
            for (int index2 = 0; index2 < 4; ++index2)
            {
              int num1 = values[index1, index2];
              if (num1 == 0)
                return true;
              if (index1 < 3)
              {
                int num2 = values[index1 + 1, index2];
                if (num1 == num2 || num1 == 0 || num2 == 0)
                  return true;
              }
              if (index2 < 3)
              {
                int num3 = values[index1, index2 + 1];
                if (num1 == num3 || num1 == 0 || num3 == 0)
                  return true;
              }
            }
          }
          return false;
        }

        public bool IsAnyMovePossible() => Z048GameLogic.IsAnyMovePossible(this._values);

        /// <summary>
        /// Up, right, down, left. GetRandomDir and GetRandomDirNonMT index into this list, so
        /// adding entries changes their odds.
        /// </summary>
        static Z048GameLogic()
        {
          List<Vector2Int> vector2IntList = new List<Vector2Int>();
          vector2IntList.Add(new Vector2Int(0, 1));
          vector2IntList.Add(new Vector2Int(1, 0));
          vector2IntList.Add(new Vector2Int(0, -1));
          vector2IntList.Add(new Vector2Int(-1, 0));
          Z048GameLogic.allDirections = vector2IntList;
        }

        /// <summary>
        /// Draws from the shared gameLogic's System.Random when Env exists, so the draw is
        /// reproducible from that generator's seed. Otherwise it falls back to UnityEngine.Random.
        /// </summary>
        public Vector2Int GetRandomDir()
        {
          return Env.Instance != null 
                ? Z048GameLogic.allDirections[Env.Instance.gameLogic.rand.Next(Z048GameLogic.allDirections.Count)] 
                : Z048GameLogic.GetRandomDirNonMT();
        }

        /// <summary>
        /// UnityEngine.Random.Range with int arguments has an exclusive upper bound, so this yields
        /// an index from 0 to 3. UnityEngine.Random can only be used on Unity's main thread.
        /// </summary>
        public static Vector2Int GetRandomDirNonMT()
        {
          return Z048GameLogic.allDirections[Random.Range(0, Z048GameLogic.allDirections.Count)];
        }

        /// <summary>
        /// Loops over the dimensions of expected, so actual must be at least as large or indexing
        /// throws.
        /// </summary>
        public static bool BoardsMatch(int[,] expected, int[,] actual)
        {
          for (int index1 = 0; index1 < expected.GetLength(0); ++index1)
          {
            for (int index2 = 0; index2 < expected.GetLength(1); ++index2)
            {
              if (expected[index1, index2] != actual[index1, index2])
                return false;
            }
          }
          return true;
        }

        public void PlaceTile(Z048GameLogic.NewTileInf newTile)
        {
          this._values[newTile.X, newTile.Y] = newTile.V;
        }

        /// <summary>
        /// Cells are encoded as x + y * 4. For example, (1, 2) becomes 9, and
        /// WeightPossibleNewTiles decodes it back.
        /// </summary>
        public Z048GameLogic.NewTileInf PickNewTile(NewTileSettings opts, bool extraLogging = false)
        {
          List<int> intList = new List<int>();
          for (int index1 = 0; index1 < 4; ++index1)
          {
            for (int index2 = 0; index2 < 4; ++index2)
            {
              if (this._values[index1, index2] == 0)
                intList.Add(index1 + index2 * 4);
            }
          }
          // The int overload of Range excludes 2, so this picks one of the two lowest-desirability
          // candidates. Each empty cell adds four candidates, so an empty board list throws here.
          // DoMove only calls this when the board is not full.
          return this.WeightPossibleNewTiles(opts, intList)[UnityEngine.Random.Range(0, 2)];
        }

        /// <summary>
        /// For each empty cell, scores the board with a 2, 4, 8 and 16 placed there. That gives
        /// four entries per cell, sorted ascending by CalcGridQuality.
        /// </summary>
        public List<Z048GameLogic.NewTileInf> WeightPossibleNewTiles(
          NewTileSettings opts,
          List<int> values,
          bool skipWeighting = false)
        {
          List<Z048GameLogic.NewTileInf> source = new List<Z048GameLogic.NewTileInf>();
          int[,] state = this._values;
          // Scratch copy, so _values is never touched during weighting.
          int[,] forLooks = new int[4, 4];
          Z048GameLogic.CopyBoard(state, ref forLooks);
          foreach (int val in values)
          {
            int index1 = val % 4;
            int index2 = val / 4;
            forLooks[index1, index2] = 2;
            source.Add(new Z048GameLogic.NewTileInf(index1, index2, forLooks[index1, index2], Z048GameLogic.CalcGridQuality(forLooks)));
            forLooks[index1, index2] = 4;
            source.Add(new Z048GameLogic.NewTileInf(index1, index2, forLooks[index1, index2], Z048GameLogic.CalcGridQuality(forLooks)));
            forLooks[index1, index2] = 8;
            source.Add(new Z048GameLogic.NewTileInf(index1, index2, forLooks[index1, index2], Z048GameLogic.CalcGridQuality(forLooks)));
            forLooks[index1, index2] = 16;
            source.Add(new Z048GameLogic.NewTileInf(index1, index2, forLooks[index1, index2], Z048GameLogic.CalcGridQuality(forLooks)));
            // Resetting the cell keeps each candidate's score independent of the cells tried
            // earlier.
            forLooks[index1, index2] = 0;
          }
          return source.OrderBy(v => v.Desirability).ToList();
        }

        /// <summary>
        /// Without Env this falls back to a fresh unseeded generator, default(Difficulty), a 0.15
        /// chance of a 4 and no 8s.
        /// </summary>
        public static int CalcGridQualityWithLookAhead(int[,] state)
        {
          return Z048GameLogic.CalcGridQualityWithLookAhead2(Env.Instance != null ? (Env.Instance.gameLogic.rand) : (new System.Random()), state, Env.Instance != null ? Env.Instance.userProgress.difficulty : default(Difficulty),
            Env.Instance != null ? (float)Env.Instance.ConfigHelper.HighTileSpawns.GetWeightProb4() : 0.15f, 
            Env.Instance != null ? (float)Env.Instance.ConfigHelper.HighTileSpawns.GetWeightProb8() : 0f);
        }

        /// <summary>
        /// to must already be allocated with at least the same dimensions. Cells are copied in
        /// place and the reference is never reassigned.
        /// </summary>
        private static void CopyBoard(int[,] from, ref int[,] to)
        {
          for (int dimension = 0; dimension < from.GetLength(1); ++dimension)
          {
            for (int index = 0; index < from.GetLength(0); ++index)
              to[index, dimension] = from[index, dimension];
          }
        }

        /// <summary>
        /// Scores a board by simulating random play. Every branch mutates the caller's state: the
        /// four moves below always run on it first, and Easy keeps moving it. Pass a copy if the
        /// board must be preserved.
        /// </summary>
        public static int CalcGridQualityWithLookAhead2(
          System.Random rand,
          int[,] state,
          Difficulty difficulty,
          float fourProb = 0.15f,
          float eightProb = 0.0f)
        {
          int num1 = 0;
          int num2 = 0;
          int[,] state1 = new int[4, 4];
          int[,] state2 = new int[4, 4];
          // Results are discarded. Only the side effect on state remains.
          System.ValueTuple<bool, int> valueTuple1 = Z048GameLogic.DoMove(new Vector2Int(0, 1), state);
          valueTuple1 = Z048GameLogic.DoMove(new Vector2Int(1, 0), state);
          valueTuple1 = Z048GameLogic.DoMove(new Vector2Int(0, -1), state);
          valueTuple1 = Z048GameLogic.DoMove(new Vector2Int(-1, 0), state);
          switch (difficulty)
          {
            case Difficulty.Easy:
              // Easy returns (merge points of the first three moves plus a random bonus) times
              // (number of those four moves that succeeded plus the fourth move's merge points).
              // For example, points 8, 0, 4, fourth move 0, two successes and a bonus of 4 give
              // (12 + 4) * (2 + 0) = 32.
              System.ValueTuple<bool, int> valueTuple2 = Z048GameLogic.DoMove(new Vector2Int(0, 1), state);
              int num3 = valueTuple2.Item1 ? 1 : 0;
              int num4 = valueTuple2.Item2;
              valueTuple2 = Z048GameLogic.DoMove(new Vector2Int(1, 0), state);
              int num5 = valueTuple2.Item1 ? 1 : 0;
              num4 += valueTuple2.Item2;
              valueTuple2 = Z048GameLogic.DoMove(new Vector2Int(-1, 0), state);
              int num6 = valueTuple2.Item1 ? 1 : 0;
              num4 += valueTuple2.Item2;
              valueTuple2 = Z048GameLogic.DoMove(new Vector2Int(0, -1), state);
              int num7 = valueTuple2.Item1 ? 1 : 0;
              int num8 = valueTuple2.Item2;
              // These draws use UnityEngine.Random, not the rand parameter, so Easy results are
              // not reproducible from rand's seed. An 8 draw overrides a 4 draw.
              int num9 = UnityEngine.Random.Range(0.0f, 1f) <= fourProb ? 4 : 0;
              if (UnityEngine.Random.Range(0.0f, 1f) <= eightProb)
                num9 = 8;
              return (num4 + num9) * (num5 + num3 + num8 + num6 + num7);
            case Difficulty.Medium:
              Z048GameLogic.CopyBoard(state, ref state1);
              int num11 = 16;
              for (int index = 0; index < 4; ++index)
              {
                Z048GameLogic.CopyBoard(state, ref state2);
                // Next(32) % 17 gives 0 to 16. Two of the 32 outcomes map to 0 (tile 2), two to 1
                // (tile 4), six to 2, 3 or 4 (tile 8), and 22 to 16.
                int num12 = rand.Next(32) % (num11 + 1);
                if (num12 <= 0)
                {
                  // Overwrites cell [index, 0] whatever it held. Each of the four trials seeds a
                  // different cell of that edge.
                  state2[index, 0] = 2;
                }
                else if (num12 == 1)
                {
                  state2[index, 0] = 4;
                }
                else if (num12 == 2 || num12 == 3 || num12 == 4)
                {
                  state2[index, 0] = 8;
                }
                else
                {
                  state2[index, 0] = 16;
                }
                // Drawn once per trial. Each step swaps its components with random signs, so from
                // an axis vector every step moves along the other axis.
                Vector2Int randomDirNonMt = Z048GameLogic.GetRandomDirNonMT();
                int num14 = 0;
                for (int step = 0; step < 4; ++step)
                {
                  bool success;
                  System.ValueTuple<bool, int> valueTuple;
                  // Each step applies to either the untouched-tile board or the seeded board,
                  // chosen at random.
                  if (rand.NextDouble() >= 0.5)
                  {
                    valueTuple = Z048GameLogic.DoMove(new Vector2Int(rand.NextDouble() >= 0.5 ? -randomDirNonMt.y : randomDirNonMt.y, rand.NextDouble() >= 0.5 ? -randomDirNonMt.x : randomDirNonMt.x), state1);
                    success = valueTuple.Item1;
                  }
                  else
                  {
                    valueTuple = Z048GameLogic.DoMove(new Vector2Int(rand.NextDouble() >= 0.5 ? -randomDirNonMt.y : randomDirNonMt.y, rand.NextDouble() >= 0.5 ? -randomDirNonMt.x : randomDirNonMt.x), state2);
                    success = valueTuple.Item1;
                  }
                  if (!success)
                  {
                    ++num14;
                    // Two failed moves in a row end the trial. Any success resets the count.
                    if (num14 == 2)
                      break;
                  }
                  else
                  {
                    num14 = 0;
                    if (Z048GameLogic.IsBoardFull(state1) || Z048GameLogic.IsBoardFull(state2))
                      break;
                  }
                }
                int num15 = Z048GameLogic.CalcGridQuality(state1);
                // Adds the quality of both boards, so each trial contributes roughly twice a
                // single board's score.
                num1 += Z048GameLogic.CalcGridQuality(state2) + num15;
                ++num2;
                // state1 is restored after each trial, and state2 is restored at the start of the
                // next, so trials start from the same board.
                Z048GameLogic.CopyBoard(state, ref state1);
              }
              // num2 is always 4 here, so this is the mean over trials, rounded down by integer
              // division.
              return num1 / num2;
            case Difficulty.Hard:
              Z048GameLogic.CopyBoard(state, ref state1);
              int num17 = 16;
              for (int index = 0; index < 4; ++index)
              {
                Z048GameLogic.CopyBoard(state, ref state2);
                int num18 = rand.Next(32) % (num17 + 1);
                if (num18 <= 0)
                {
                  state2[index, 0] = 2;
                }
                else if (num18 == 1)
                {
                  state2[index, 0] = 4;
                }
                else if (num18 == 2 || num18 == 3 || num18 == 4)
                {
                  state2[index, 0] = 8;
                }
                else
                {
                  state2[index, 0] = 16;
                }
                // The first step always uses (0, 1); later steps use a Unity-random direction
                // drawn at the end of each step.
                Vector2Int vector2Int = new Vector2Int(0, 1);
                int num20 = 0;
                for (int step = 0; step < 4; ++step)
                {
                  bool success;
                  System.ValueTuple<bool, int> valueTuple;
                  if (rand.NextDouble() >= 0.5)
                  {
                    valueTuple = Z048GameLogic.DoMove(vector2Int, state1);
                    success = valueTuple.Item1;
                  }
                  else
                  {
                    valueTuple = Z048GameLogic.DoMove(vector2Int, state2);
                    success = valueTuple.Item1;
                  }
                  if (!success)
                  {
                    ++num20;
                    if (num20 == 2)
                      break;
                  }
                  else
                  {
                    num20 = 0;
                    if (Z048GameLogic.IsBoardFull(state1) || Z048GameLogic.IsBoardFull(state2))
                      break;
                  }
                  vector2Int = Z048GameLogic.GetRandomDirNonMT();
                }
                int num21 = Z048GameLogic.CalcGridQuality(state1);
                num1 += Z048GameLogic.CalcGridQuality(state2) + num21;
                ++num2;
                Z048GameLogic.CopyBoard(state, ref state1);
              }
              return num1 / num2;
            case Difficulty.ExtraHard:
              Z048GameLogic.CopyBoard(state, ref state1);
              Vector2Int vector2Int1 = new Vector2Int(0, 1);
              for (int index = 0; index < 4; ++index)
              {
                Z048GameLogic.CopyBoard(state, ref state2);
                // Only 2 or 4 are seeded, chosen by the parity of the draw.
                int num22 = rand.Next(32) % 2;
                if (num22 <= 0)
                  state2[index, 0] = 2;
                else if (num22 == 1)
                  state2[index, 0] = 4;
                int num23 = 0;
                for (int step = 0; step < 4; ++step)
                {
                  bool success;
                  Vector2Int dir;
                  if (rand.NextDouble() >= 0.5)
                  {
                    System.ValueTuple<bool, int> valueTuple = Z048GameLogic.DoMove(vector2Int1, state1);
                    // The next direction is drawn before the result is checked. It is only used if
                    // the loop continues.
                    dir = Env.Instance != null ? Env.Instance.gameLogic.GetRandomDir() : Z048GameLogic.GetRandomDirNonMT();
                    success = valueTuple.Item1;
                  }
                  else
                  {
                    System.ValueTuple<bool, int> valueTuple = Z048GameLogic.DoMove(vector2Int1, state2);
                    dir = Env.Instance != null ? Env.Instance.gameLogic.GetRandomDir() : Z048GameLogic.GetRandomDirNonMT();
                    success = valueTuple.Item1;
                  }
                  if (!success)
                  {
                    ++num23;
                    if (num23 == 2)
                      break;
                  }
                  else
                  {
                    num23 = 0;
                    if (Z048GameLogic.IsBoardFull(state1) || Z048GameLogic.IsBoardFull(state2))
                      break;
                  }
                  if (Z048GameLogic.IsBoardFull(state1) || Z048GameLogic.IsBoardFull(state2))
                    break;
                  vector2Int1 = dir;
                }
                float num24 = 1f;
                int num25 = Z048GameLogic.CalcGridQuality(state1);
                // num24 is 1, so both boards count equally.
                num1 += (int) (Z048GameLogic.CalcGridQuality(state2) * num24) + num25;
                ++num2;
                Z048GameLogic.CopyBoard(state, ref state1);
              }
              // Returns the sum over the four trials, not the mean, so VeryHard values run about
              // four times the Normal and Hard scale.
              return num1;
            default:
              // Difficulty values without a case score 0.
              return 0;
          }
        }

        /// <summary>
        /// prevV is always 16 when called from CalcGridQuality. The result is 2 for an empty cell
        /// or a 16, and 1 otherwise.
        /// </summary>
        private static void ScoreCell4(int v, ref int score, ref int prevV)
        {
          score += v != prevV ? (v != 0 ? 1 : 2) : 2;
        }

        /// <summary>
        /// Adds 1 whatever the cell holds.
        /// </summary>
        private static void ScoreCell3(int v, ref int score, ref int prevV)
        {
          score += v != prevV ? 1 : 1;
        }

        /// <summary>
        /// Adds 1 when v equals prevV (16), and 2 otherwise.
        /// </summary>
        private static void ScoreCell2(int v, ref int score, ref int prevV)
        {
          score += v != prevV ? 2 : 1;
        }

        /// <summary>
        /// Scores each row from y = 3 down to 0, weighting x = 3..0 with ScoreCell4, 3, 2, 2. A row
        /// ranges from 4 to 7 (an empty row scores 2 + 1 + 2 + 2 = 7), so a board scores 16 to 28.
        /// </summary>
        public static int CalcGridQuality(int[,] state)
        {
          int num1 = 0;
          for (int index = state.GetLength(1) - 1; index >= 0; --index)
          {
            int num2;
            // num2 is never reassigned, so every cell compares against 16 rather than its
            // neighbour.
            int prevV1 = num2 = 16;
            Z048GameLogic.ScoreCell4(state[3, index], ref num1, ref prevV1);
            int prevV2 = num2;
            Z048GameLogic.ScoreCell3(state[2, index], ref num1, ref prevV2);
            int prevV3 = num2;
            Z048GameLogic.ScoreCell2(state[1, index], ref num1, ref prevV3);
            int prevV4 = num2;
            Z048GameLogic.ScoreCell2(state[0, index], ref num1, ref prevV4);
          }
          return num1;
        }

        /// <summary>
        /// Applies the move to _values and spawns one tile only if something changed and a cell is
        /// free. Returns the moved flag and the merge points.
        /// </summary>
        public (bool, int) DoMove(Vector2Int dir)
        {
          (bool, int) valueTuple1 = Z048GameLogic.DoMove(dir, this._values);
          bool flag = valueTuple1.Item1;
          int num = valueTuple1.Item2;
          if (flag && !this.IsBoardFull())
          {
            // A pending debug tile replaces the weighted pick and is consumed once.
            Z048GameLogic.NewTileInf newTile = Env.debugNextTile != null ? new Z048GameLogic.NewTileInf(Env.debugNextTile.Value.Item1, Env.debugNextTile.Value.Item2, Env.debugNextTile.Value.Item3, 0) : this.PickNewTile(Env.Instance.ConfigHelper.HighTileSpawns);
            this._values[newTile.X, newTile.Y] = Env.debugNextTile != null ? Env.debugNextTile.Value.v : newTile.V;

            if (Env.debugNextTile != null)
                Env.debugNextTile = null;
          }
          return (flag, num);
        }

        /// <summary>
        /// Moves state in place toward index 0 of the second dimension after reorienting: a
        /// transpose for y &lt; 0, and a transpose plus mirror for y &gt; 0. Returns whether any
        /// step fired and the sum of merged pairs; for example, merging 4 and 4 adds 8.
        /// </summary>
        public static (bool, int) DoMove(Vector2Int dir, int[,] state)
        {
          // _values is [x, y]: a move along x runs along the first index.
          dir = new Vector2Int(dir.y, dir.x);
          int num1 = 0;
          if (dir.y < 0)
          {
            int[,] ary = Z048GameLogic.FlipArrXY(state);
            bool flag = false;
            for (int index9 = 0; index9 < 4; ++index9)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (ary[index9, 0] == 0 && ary[index9, 1] != 0)
                {
                  ary[index9, 0] = ary[index9, 1];
                  ary[index9, 1] = 0;
                  flag = true;
                }
                if (ary[index9, 1] == 0 && ary[index9, 2] != 0)
                {
                  ary[index9, 1] = ary[index9, 2];
                  ary[index9, 2] = 0;
                  flag = true;
                }
                if (ary[index9, 2] == 0 && ary[index9, 3] != 0)
                {
                  ary[index9, 2] = ary[index9, 3];
                  ary[index9, 3] = 0;
                  flag = true;
                }
              }
              // A merge doubles the lower cell and pulls the rest of the row down one. A later
              // check can then merge again within the same row.
              if (ary[index9, 0] != 0 && ary[index9, 0] == ary[index9, 1])
              {
                num1 += ary[index9, 0] + ary[index9, 1];
                ary[index9, 0] *= 2;
                ary[index9, 1] = ary[index9, 2];
                ary[index9, 2] = ary[index9, 3];
                ary[index9, 3] = 0;
                flag = true;
              }
              if (ary[index9, 1] != 0 && ary[index9, 1] == ary[index9, 2])
              {
                num1 += ary[index9, 1] + ary[index9, 2];
                ary[index9, 1] *= 2;
                ary[index9, 2] = ary[index9, 3];
                ary[index9, 3] = 0;
                flag = true;
              }
              if (ary[index9, 2] != 0 && ary[index9, 2] == ary[index9, 3])
              {
                num1 += ary[index9, 2] + ary[index9, 3];
                ary[index9, 2] *= 2;
                ary[index9, 3] = 0;
                flag = true;
              }
            }
            // Transposes back into the caller's array, so state's reference stays valid for
            // callers holding it.
            for (int index10 = 0; index10 < 4; ++index10)
            {
              for (int index11 = 0; index11 < 4; ++index11)
                state[index11, index10] = ary[index10, index11];
            }
            return (flag, num1);
          }
          if (dir.y > 0)
          {
            int[,] ary = Z048GameLogic.ReverseArrX(Z048GameLogic.FlipArrXY(state));
            bool flag = false;
            for (int index12 = 0; index12 < 4; ++index12)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (ary[index12, 0] == 0 && ary[index12, 1] != 0)
                {
                  ary[index12, 0] = ary[index12, 1];
                  ary[index12, 1] = 0;
                  flag = true;
                }
                if (ary[index12, 1] == 0 && ary[index12, 2] != 0)
                {
                  ary[index12, 1] = ary[index12, 2];
                  ary[index12, 2] = 0;
                  flag = true;
                }
                if (ary[index12, 2] == 0 && ary[index12, 3] != 0)
                {
                  ary[index12, 2] = ary[index12, 3];
                  ary[index12, 3] = 0;
                  flag = true;
                }
              }
              if (ary[index12, 0] != 0 && ary[index12, 0] == ary[index12, 1])
              {
                num1 += ary[index12, 0] + ary[index12, 1];
                ary[index12, 0] *= 2;
                ary[index12, 1] = ary[index12, 2];
                ary[index12, 2] = ary[index12, 3];
                ary[index12, 3] = 0;
                flag = true;
              }
              if (ary[index12, 1] != 0 && ary[index12, 1] == ary[index12, 2])
              {
                num1 += ary[index12, 1] + ary[index12, 2];
                ary[index12, 1] *= 2;
                ary[index12, 2] = ary[index12, 3];
                ary[index12, 3] = 0;
                flag = true;
              }
              if (ary[index12, 2] != 0 && ary[index12, 2] == ary[index12, 3])
              {
                num1 += ary[index12, 2] + ary[index12, 3];
                ary[index12, 2] *= 2;
                ary[index12, 3] = 0;
                flag = true;
              }
            }
            int[,] arr = Z048GameLogic.ReverseArrX(ary);
            for (int index13 = 0; index13 < 4; ++index13)
            {
              for (int index14 = 0; index14 < 4; ++index14)
                state[index14, index13] = arr[index13, index14];
            }
            return (flag, num1);
          }
          // When x <= 0 there is no copy: ary1 is state itself and changes land directly in it.
          // When x > 0 a mirrored copy is used and written back.
          int[,] arr1 = state;
          int[,] ary1 = dir.x > 0 ? Z048GameLogic.ReverseArrX(arr1) : arr1;
          bool flag1 = false;
          for (int index15 = 0; index15 < 4; ++index15)
          {
            // Three passes slide a tile across the whole row.
            for (int pass = 0; pass < 3; ++pass)
            {
              if (ary1[index15, 0] == 0 && ary1[index15, 1] != 0)
              {
                ary1[index15, 0] = ary1[index15, 1];
                ary1[index15, 1] = 0;
                flag1 = true;
              }
              if (ary1[index15, 1] == 0 && ary1[index15, 2] != 0)
              {
                ary1[index15, 1] = ary1[index15, 2];
                ary1[index15, 2] = 0;
                flag1 = true;
              }
              if (ary1[index15, 2] == 0 && ary1[index15, 3] != 0)
              {
                ary1[index15, 2] = ary1[index15, 3];
                ary1[index15, 3] = 0;
                flag1 = true;
              }
            }
            if (ary1[index15, 0] != 0 && ary1[index15, 0] == ary1[index15, 1])
            {
              num1 += ary1[index15, 0] + ary1[index15, 1];
              ary1[index15, 0] *= 2;
              ary1[index15, 1] = ary1[index15, 2];
              ary1[index15, 2] = ary1[index15, 3];
              ary1[index15, 3] = 0;
              flag1 = true;
            }
            if (ary1[index15, 1] != 0 && ary1[index15, 1] == ary1[index15, 2])
            {
              num1 += ary1[index15, 1] + ary1[index15, 2];
              ary1[index15, 1] *= 2;
              ary1[index15, 2] = ary1[index15, 3];
              ary1[index15, 3] = 0;
              flag1 = true;
            }
            if (ary1[index15, 2] != 0 && ary1[index15, 2] == ary1[index15, 3])
            {
              num1 += ary1[index15, 2] + ary1[index15, 3];
              ary1[index15, 2] *= 2;
              ary1[index15, 3] = 0;
              flag1 = true;
            }
          }
          int[,] numArray = dir.x > 0 ? Z048GameLogic.ReverseArrX(ary1) : ary1;
          for (int index16 = 0; index16 < 4; ++index16)
          {
            for (int index17 = 0; index17 < 4; ++index17)
              state[index16, index17] = numArray[index16, index17];
          }
          return (flag1, num1);
        }

        /// <summary>
        /// Same move rules as the static DoMove, but on a copy. _values is left unchanged, no tile
        /// is spawned and merge points are dropped.
        /// </summary>
        public int[,] GenBoardForMove(Vector2Int dir)
        {
          // _values is [x, y]: a move along x runs along the first index.
          dir = new Vector2Int(dir.y, dir.x);
          int[,] state = new int[4, 4];
          for (int index1 = 0; index1 < 4; ++index1)
          {
            for (int index2 = 0; index2 < 4; ++index2)
              state[index1, index2] = this._values[index1, index2];
          }
          int num1 = 0;
          if (dir.y < 0)
          {
            int[,] ary = Z048GameLogic.FlipArrXY(state);
            for (int index11 = 0; index11 < 4; ++index11)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (ary[index11, 0] == 0 && ary[index11, 1] != 0)
                {
                  ary[index11, 0] = ary[index11, 1];
                  ary[index11, 1] = 0;
                }
                if (ary[index11, 1] == 0 && ary[index11, 2] != 0)
                {
                  ary[index11, 1] = ary[index11, 2];
                  ary[index11, 2] = 0;
                }
                if (ary[index11, 2] == 0 && ary[index11, 3] != 0)
                {
                  ary[index11, 2] = ary[index11, 3];
                  ary[index11, 3] = 0;
                }
              }
              if (ary[index11, 0] != 0 && ary[index11, 0] == ary[index11, 1])
              {
                num1 += ary[index11, 0] + ary[index11, 1];
                ary[index11, 0] *= 2;
                ary[index11, 1] = ary[index11, 2];
                ary[index11, 2] = ary[index11, 3];
                ary[index11, 3] = 0;
              }
              if (ary[index11, 1] != 0 && ary[index11, 1] == ary[index11, 2])
              {
                num1 += ary[index11, 1] + ary[index11, 2];
                ary[index11, 1] *= 2;
                ary[index11, 2] = ary[index11, 3];
                ary[index11, 3] = 0;
              }
              if (ary[index11, 2] != 0 && ary[index11, 2] == ary[index11, 3])
              {
                num1 += ary[index11, 2] + ary[index11, 3];
                ary[index11, 2] *= 2;
                ary[index11, 3] = 0;
              }
            }
            for (int index12 = 0; index12 < 4; ++index12)
            {
              for (int index13 = 0; index13 < 4; ++index13)
                state[index13, index12] = ary[index12, index13];
            }
          }
          else if (dir.y > 0)
          {
            int[,] ary = Z048GameLogic.ReverseArrX(Z048GameLogic.FlipArrXY(state));
            for (int index14 = 0; index14 < 4; ++index14)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (ary[index14, 0] == 0 && ary[index14, 1] != 0)
                {
                  ary[index14, 0] = ary[index14, 1];
                  ary[index14, 1] = 0;
                }
                if (ary[index14, 1] == 0 && ary[index14, 2] != 0)
                {
                  ary[index14, 1] = ary[index14, 2];
                  ary[index14, 2] = 0;
                }
                if (ary[index14, 2] == 0 && ary[index14, 3] != 0)
                {
                  ary[index14, 2] = ary[index14, 3];
                  ary[index14, 3] = 0;
                }
              }
              if (ary[index14, 0] != 0 && ary[index14, 0] == ary[index14, 1])
              {
                num1 += ary[index14, 0] + ary[index14, 1];
                ary[index14, 0] *= 2;
                ary[index14, 1] = ary[index14, 2];
                ary[index14, 2] = ary[index14, 3];
                ary[index14, 3] = 0;
              }
              if (ary[index14, 1] != 0 && ary[index14, 1] == ary[index14, 2])
              {
                num1 += ary[index14, 1] + ary[index14, 2];
                ary[index14, 1] *= 2;
                ary[index14, 2] = ary[index14, 3];
                ary[index14, 3] = 0;
              }
              if (ary[index14, 2] != 0 && ary[index14, 2] == ary[index14, 3])
              {
                num1 += ary[index14, 2] + ary[index14, 3];
                ary[index14, 2] *= 2;
                ary[index14, 3] = 0;
              }
            }
            int[,] arr = Z048GameLogic.ReverseArrX(ary);
            for (int index15 = 0; index15 < 4; ++index15)
            {
              for (int index16 = 0; index16 < 4; ++index16)
                state[index16, index15] = arr[index15, index16];
            }
          }
          else
          {
            // arr aliases the local copy, so working in place does not reach _values.
            int[,] arr = state;
            int[,] ary = dir.x > 0 ? Z048GameLogic.ReverseArrX(arr) : arr;
            for (int index17 = 0; index17 < 4; ++index17)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (ary[index17, 0] == 0 && ary[index17, 1] != 0)
                {
                  ary[index17, 0] = ary[index17, 1];
                  ary[index17, 1] = 0;
                }
                if (ary[index17, 1] == 0 && ary[index17, 2] != 0)
                {
                  ary[index17, 1] = ary[index17, 2];
                  ary[index17, 2] = 0;
                }
                if (ary[index17, 2] == 0 && ary[index17, 3] != 0)
                {
                  ary[index17, 2] = ary[index17, 3];
                  ary[index17, 3] = 0;
                }
              }
              if (ary[index17, 0] != 0 && ary[index17, 0] == ary[index17, 1])
              {
                num1 += ary[index17, 0] + ary[index17, 1];
                ary[index17, 0] *= 2;
                ary[index17, 1] = ary[index17, 2];
                ary[index17, 2] = ary[index17, 3];
                ary[index17, 3] = 0;
              }
              if (ary[index17, 1] != 0 && ary[index17, 1] == ary[index17, 2])
              {
                num1 += ary[index17, 1] + ary[index17, 2];
                ary[index17, 1] *= 2;
                ary[index17, 2] = ary[index17, 3];
                ary[index17, 3] = 0;
              }
              if (ary[index17, 2] != 0 && ary[index17, 2] == ary[index17, 3])
              {
                num1 += ary[index17, 2] + ary[index17, 3];
                ary[index17, 2] *= 2;
                ary[index17, 3] = 0;
              }
            }
            int[,] numArray = dir.x > 0 ? Z048GameLogic.ReverseArrX(ary) : ary;
            for (int index18 = 0; index18 < 4; ++index18)
            {
              for (int index19 = 0; index19 < 4; ++index19)
                state[index18, index19] = numArray[index18, index19];
            }
          }
          return state;
        }
    }
}
