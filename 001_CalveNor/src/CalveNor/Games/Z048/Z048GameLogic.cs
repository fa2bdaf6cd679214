/*
 * Implements the rules for a 4 by 4 sliding-tile board stored as int[x, y], with 0 for an empty
 * cell, plus the scoring used to choose spawned tiles. The static DoMove turns every move into a
 * slide toward index 0 by transposing and mirroring the board, compacts and merges each line, then
 * writes the result back into the array it was given. The instance DoMove runs that on _values and
 * then places one new tile, either a pending debug tile or one from PickNewTile, which tries 2, 4,
 * 8 and 16 in each empty cell, ranks the boards by CalcGridQuality and takes one of the two
 * lowest. CalcGridQualityWithLookAhead2 scores a board by running random simulated moves picked by
 * difficulty, drawing from the Env.Instance game logic's random source when one exists.
 * GenBoardForMove previews a move on a copy, and CalcDestinationOf moves single tiles while
 * sharing mergedThisMove with MatchesOf.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalveNor.Shared.NPlayers;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// Holds one board in _values plus the per-move merge record. Static members work on any 4 by 4
    /// array passed in; instance members work on _values.
    /// </summary>
    public class Z048GameLogic
    {
        /// <summary>
        /// One spawn candidate: the cell (X, Y), the tile value V, and the CalcGridQuality score of
        /// the board with that tile placed. WeightPossibleNewTiles sorts candidates by this score,
        /// lowest first.
        /// </summary>
        public record NewTileInf(int X, int Y, int V, int Desirability);
        /// <summary>
        /// Created unseeded in the constructor. GetRandomDir and the look-ahead scoring read the
        /// rand of Env.Instance.gameLogic, which need not be this instance.
        /// </summary>
        System.Random rand;
        /// <summary>
        /// The live board, indexed [x, y] with x and y in 0..3. Any value of 0 or below counts as
        /// empty for IsBoardFull, but only 0 counts as empty for moves and spawning.
        /// </summary>
        public int[,] _values;
        /// <summary>
        /// Filled once by the static constructor with the four unit steps; random direction pickers
        /// index into it.
        /// </summary>
        public static List<Vector2Int> allDirections;
        /// <summary>
        /// Cells that have already received a merge. CalcDestinationOf uses it so no cell merges
        /// twice, and MatchesOf reads it to tell a merge from a plain slide.
        /// </summary>
        HashSet<Vector2Int> mergedThisMove = new HashSet<Vector2Int>();

        /// <summary>
        /// Keeps the caller's array itself, not a copy, so moves made here change that array and
        /// changes made by the caller show up here.
        /// </summary>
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
          // Steps one cell at a time while the next cell is on the board and empty; the loop stops
          // at the last free cell, or stays at pos when the neighbour is already taken.
          while (InBoard(dest + dir) && _values[(dest + dir).x, (dest + dir).y] == 0)
            dest += dir;
          Vector2Int next = dest + dir;
          // A merge needs the blocking tile to have the same value and not to have merged yet.
          // This keeps a row 2,2,4 moving right from turning into a single 8.
          if (InBoard(next) && _values[next.x, next.y] == v && !mergedThisMove.Contains(next))
          {
            mergedThisMove.Add(next);
            dest = next;
          }
          // Clearing pos before writing dest matters when dest equals pos, because the write then
          // puts v back. Example: with (0,y)=2 and (3,y)=2 and dir (1,0), asking (3,y) first
          // leaves it in place; asking (0,y) then slides to x=2, merges into (3,y), which becomes
          // 4, and returns (3,y).
          _values[pos.x, pos.y] = 0;
          _values[dest.x, dest.y] = dest == pos || !mergedThisMove.Contains(dest) ? v : v * 2;
          return dest;
        }

        /// <summary>
        /// The bounds are fixed at 4, matching the board size that every other method assumes.
        /// </summary>
        static bool InBoard(Vector2Int p) => p.x >= 0 && p.y >= 0 && p.x < 4 && p.y < 4;

        /// <summary>
        /// True only when the tile moved and its destination is a cell recorded as merged, so a
        /// tile that stays in place never counts as a match.
        /// </summary>
        public bool MatchesOf(Vector2Int pos, Vector2Int dest) => pos != dest && mergedThisMove.Contains(dest);

        /// <summary>
        /// The Manhattan length of the move. For example, (0,2) to (3,2) gives 3 and (1,1) to (1,0)
        /// gives 1.
        /// </summary>
        public int DiffnOf(Vector2Int pos, Vector2Int dest) => Mathf.Abs(dest.x - pos.x) + Mathf.Abs(dest.y - pos.y);

        /// <summary>
        /// Reads cells row by row, with y in the outer loop and x in the inner one. It adds no
        /// separators, so a cell's digit count changes how long its part of the string is.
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
        /// Transposes, so resultArray[x, y] = arr[y, x]. DoMove uses this to turn an x-direction
        /// move into a move along the second index.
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
        /// Mirrors the second index: element [a, b] moves to [a, 3 - b]. Applying it twice gives
        /// back the input.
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
        /// Mirrors the first index: element [a, b] moves to [3 - a, b].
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
        /// Returns false on the first cell that is zero or negative. A board is full only when all
        /// 16 cells are positive.
        /// </summary>
        public static bool IsBoardFull(int[,] values)
        {
          for (int x = 0; x < 4; ++x)
          {
            for (int y = 0; y < 4; ++y)
            {
              if (values[x, y] <= 0)
                return false;
            }
          }
          return true;
        }

        public bool IsBoardFull() => Z048GameLogic.IsBoardFull(this._values);

        /// <summary>
        /// Returns true if any cell is 0 or any two neighbours hold equal values. Each cell is
        /// compared only with its +x and +y neighbours, which still covers every adjacent pair
        /// once. A full board with no equal neighbours returns false.
        /// </summary>
        public static bool IsAnyMovePossible(int[,] values)
        {
          for (int x = 0; x < 4; ++x)
          {
            for (int y = 0; y < 4; ++y)
            {
              int cell = values[x, y];
              if (cell == 0)
                return true;
              if (x < 3)
              {
                int xNeighbour = values[x + 1, y];
                if (cell == xNeighbour || cell == 0 || xNeighbour == 0)
                  return true;
              }
              if (y < 3)
              {
                int yNeighbour = values[x, y + 1];
                if (cell == yNeighbour || cell == 0 || yNeighbour == 0)
                  return true;
              }
            }
          }
          return false;
        }

        public bool IsAnyMovePossible() => Z048GameLogic.IsAnyMovePossible(this._values);

        /// <summary>
        /// The order is (0,1), (1,0), (0,-1), (-1,0); the random pickers draw an index into this
        /// list.
        /// </summary>
        static Z048GameLogic()
        {
          List<Vector2Int> directions = new List<Vector2Int>();
          directions.Add(new Vector2Int(0, 1));
          directions.Add(new Vector2Int(1, 0));
          directions.Add(new Vector2Int(0, -1));
          directions.Add(new Vector2Int(-1, 0));
          Z048GameLogic.allDirections = directions;
        }

        /// <summary>
        /// When Env.Instance exists, the index comes from that instance's gameLogic.rand rather
        /// than from this object's rand. Otherwise it falls back to UnityEngine.Random.
        /// </summary>
        public Vector2Int GetRandomDir()
        {
          return Env.Instance != null 
                ? Z048GameLogic.allDirections[Env.Instance.gameLogic.rand.Next(Z048GameLogic.allDirections.Count)] 
                : Z048GameLogic.GetRandomDirNonMT();
        }

        /// <summary>
        /// Random.Range with int arguments excludes the maximum, so the index is 0 to 3.
        /// </summary>
        public static Vector2Int GetRandomDirNonMT()
        {
          return Z048GameLogic.allDirections[Random.Range(0, Z048GameLogic.allDirections.Count)];
        }

        /// <summary>
        /// Loops over the dimensions of expected only, so actual must be at least as large in both
        /// dimensions or indexing throws.
        /// </summary>
        public static bool BoardsMatch(int[,] expected, int[,] actual)
        {
          for (int x = 0; x < expected.GetLength(0); ++x)
          {
            for (int y = 0; y < expected.GetLength(1); ++y)
            {
              if (expected[x, y] != actual[x, y])
                return false;
            }
          }
          return true;
        }

        /// <summary>
        /// Overwrites whatever value is at (X, Y) without checking that the cell is empty.
        /// </summary>
        public void PlaceTile(Z048GameLogic.NewTileInf newTile)
        {
          this._values[newTile.X, newTile.Y] = newTile.V;
        }

        /// <summary>
        /// Lists every cell holding exactly 0, encoded as x + y * 4, so (1,2) becomes 9.
        /// WeightPossibleNewTiles decodes that number back into a cell.
        /// </summary>
        public Z048GameLogic.NewTileInf PickNewTile(NewTileSettings opts, bool extraLogging = false)
        {
          List<int> emptyCells = new List<int>();
          for (int x = 0; x < 4; ++x)
          {
            for (int y = 0; y < 4; ++y)
            {
              if (this._values[x, y] == 0)
                emptyCells.Add(x + y * 4);
            }
          }
          // Picks index 0 or 1 of the sorted list, since the int Range excludes 2, so the tile is
          // one of the two lowest-scoring candidates. With no empty cell the list is empty and
          // indexing throws ArgumentOutOfRangeException.
          return this.WeightPossibleNewTiles(opts, emptyCells)[UnityEngine.Random.Range(0, 2)];
        }

        /// <summary>
        /// Returns four candidates per listed cell, for the values 2, 4, 8 and 16, each scored on a
        /// copy of _values with only that cell changed.
        /// </summary>
        public List<Z048GameLogic.NewTileInf> WeightPossibleNewTiles(
          NewTileSettings opts,
          List<int> values,
          bool skipWeighting = false)
        {
          List<Z048GameLogic.NewTileInf> candidates = new List<Z048GameLogic.NewTileInf>();
          int[,] state = this._values;
          int[,] forLooks = new int[4, 4];
          // Works on forLooks so that trying values never touches _values.
          Z048GameLogic.CopyBoard(state, ref forLooks);
          foreach (int cell in values)
          {
            // Decodes the x + y * 4 encoding used by PickNewTile: 9 gives x = 1, y = 2.
            int x = cell % 4;
            int y = cell / 4;
            forLooks[x, y] = 2;
            // Each score covers the whole grid; only the tried cell differs between the four
            // candidates for one cell.
            candidates.Add(new Z048GameLogic.NewTileInf(x, y, forLooks[x, y], Z048GameLogic.CalcGridQuality(forLooks)));
            forLooks[x, y] = 4;
            candidates.Add(new Z048GameLogic.NewTileInf(x, y, forLooks[x, y], Z048GameLogic.CalcGridQuality(forLooks)));
            forLooks[x, y] = 8;
            candidates.Add(new Z048GameLogic.NewTileInf(x, y, forLooks[x, y], Z048GameLogic.CalcGridQuality(forLooks)));
            forLooks[x, y] = 16;
            candidates.Add(new Z048GameLogic.NewTileInf(x, y, forLooks[x, y], Z048GameLogic.CalcGridQuality(forLooks)));
            // Setting the cell back to 0 means each candidate board has exactly one added tile.
            // This assumes every listed cell was empty, as PickNewTile guarantees.
            forLooks[x, y] = 0;
          }
          // OrderBy is stable, so ties keep their insertion order. Example: with only (0,0) empty,
          // the 2, 4 and 8 boards tie while the 16 board scores one less, so the order starts 16
          // then 2, and PickNewTile returns one of those two.
          return candidates.OrderBy(v => v.Desirability).ToList();
        }

        /// <summary>
        /// Fills in the random source, difficulty and spawn odds from Env.Instance, or uses a new
        /// Random, default(Difficulty), 0.15 and 0 when there is none. state is handed on as is, so
        /// the caller's array is changed by the simulated moves.
        /// </summary>
        public static int CalcGridQualityWithLookAhead(int[,] state)
        {
          return Z048GameLogic.CalcGridQualityWithLookAhead2(Env.Instance != null ? (Env.Instance.gameLogic.rand) : (new System.Random()), state, Env.Instance != null ? Env.Instance.userProgress.difficulty : default(Difficulty),
            Env.Instance != null ? (float)Env.Instance.ConfigHelper.HighTileSpawns.GetWeightProb4() : 0.15f, 
            Env.Instance != null ? (float)Env.Instance.ConfigHelper.HighTileSpawns.GetWeightProb8() : 0f);
        }

        /// <summary>
        /// Copies element by element over the dimensions of from. to must already exist and be at
        /// least that large; the array it refers to is filled in place.
        /// </summary>
        private static void CopyBoard(int[,] from, ref int[,] to)
        {
          for (int y = 0; y < from.GetLength(1); ++y)
          {
            for (int x = 0; x < from.GetLength(0); ++x)
              to[x, y] = from[x, y];
          }
        }

        /// <summary>
        /// Scores a board by simulating moves. Every branch except default mutates state and, for
        /// Medium, Hard and ExtraHard, also works on two scratch boards. Easy returns a product of
        /// merge points and move counts, Medium and Hard return a mean of CalcGridQuality scores,
        /// and ExtraHard returns their sum.
        /// </summary>
        public static int CalcGridQualityWithLookAhead2(
          System.Random rand,
          int[,] state,
          Difficulty difficulty,
          float fourProb = 0.15f,
          float eightProb = 0.0f)
        {
          int qualitySum = 0;
          int trials = 0;
          int[,] unseededBoard = new int[4, 4];
          int[,] seededBoard = new int[4, 4];
          // These four moves are applied to the caller's state in the order up, right, down, left,
          // before any difficulty branch runs, so even the default case leaves state changed.
          Z048GameLogic.DoMove(new Vector2Int(0, 1), state);
          Z048GameLogic.DoMove(new Vector2Int(1, 0), state);
          Z048GameLogic.DoMove(new Vector2Int(0, -1), state);
          Z048GameLogic.DoMove(new Vector2Int(-1, 0), state);
          // Each DoMove call returns (moved, mergePoints); the branches differ in how they use
          // those values and how many random trials they run.
          switch (difficulty)
          {
            case Difficulty.Easy:
              // Easy keeps moving the same state, so each move sees the board the previous one
              // left.
              System.ValueTuple<bool, int> move = Z048GameLogic.DoMove(new Vector2Int(0, 1), state);
              int upMoved = move.Item1 ? 1 : 0;
              int mergePoints = move.Item2;
              move = Z048GameLogic.DoMove(new Vector2Int(1, 0), state);
              int rightMoved = move.Item1 ? 1 : 0;
              mergePoints += move.Item2;
              move = Z048GameLogic.DoMove(new Vector2Int(-1, 0), state);
              int leftMoved = move.Item1 ? 1 : 0;
              mergePoints += move.Item2;
              move = Z048GameLogic.DoMove(new Vector2Int(0, -1), state);
              int downMoved = move.Item1 ? 1 : 0;
              int downPoints = move.Item2;
              // Uses UnityEngine.Random rather than rand. A 4 bonus comes with chance fourProb,
              // and the 8 check runs after it and replaces the bonus when it passes.
              int bonus = UnityEngine.Random.Range(0.0f, 1f) <= fourProb ? 4 : 0;
              if (UnityEngine.Random.Range(0.0f, 1f) <= eightProb)
                bonus = 8;
              // downPoints goes into the multiplier, not into mergePoints. Example: up, right and
              // left give 8 points, up and right moved, down moved with 4 points, and the bonus is
              // 4: (8 + 4) * (1 + 1 + 4 + 0 + 1) = 84.
              return (mergePoints + bonus) * (rightMoved + upMoved + downPoints + leftMoved + downMoved);
            case Difficulty.Medium:
              Z048GameLogic.CopyBoard(state, ref unseededBoard);
              // The modulus is mediumDrawMax + 1 = 17.
              int mediumDrawMax = 16;
              for (int index = 0; index < 4; ++index)
              {
                Z048GameLogic.CopyBoard(state, ref seededBoard);
                // rand.Next(32) gives 0..31, and mod 17 maps 17..31 onto 0..14. That makes draw 0
                // come from 2 of 32 values, draw 1 from 2, draws 2 to 4 from 6, and everything
                // else from 22. So a 16 is placed with odds 22 in 32.
                int draw = rand.Next(32) % (mediumDrawMax + 1);
                if (draw <= 0)
                {
                  // Each trial writes its tile at (index, 0), replacing any tile already there, so
                  // the four trials each try one cell along y = 0.
                  seededBoard[index, 0] = 2;
                }
                else if (draw == 1)
                {
                  seededBoard[index, 0] = 4;
                }
                else if (draw == 2 || draw == 3 || draw == 4)
                {
                  seededBoard[index, 0] = 8;
                }
                else
                {
                  seededBoard[index, 0] = 16;
                }
                // Drawn once per trial from UnityEngine.Random, not from rand.
                Vector2Int trialDir = Z048GameLogic.GetRandomDirNonMT();
                int failedMoves = 0;
                for (int step = 0; step < 4; ++step)
                {
                  bool success;
                  System.ValueTuple<bool, int> moveResult;
                  if (rand.NextDouble() >= 0.5)
                  {
                    // The step direction swaps and randomly signs trialDir's components, so it
                    // lies on the other axis. For example, trialDir (1,0) gives (0,1) or (0,-1).
                    // Each step also picks at random which board, unseeded or seeded, it moves.
                    moveResult = Z048GameLogic.DoMove(new Vector2Int(rand.NextDouble() >= 0.5 ? -trialDir.y : trialDir.y, rand.NextDouble() >= 0.5 ? -trialDir.x : trialDir.x), unseededBoard);
                    success = moveResult.Item1;
                  }
                  else
                  {
                    moveResult = Z048GameLogic.DoMove(new Vector2Int(rand.NextDouble() >= 0.5 ? -trialDir.y : trialDir.y, rand.NextDouble() >= 0.5 ? -trialDir.x : trialDir.x), seededBoard);
                    success = moveResult.Item1;
                  }
                  // Two failed moves in a row end the trial. A successful move resets the count
                  // and ends the trial once either board is full.
                  if (!success)
                  {
                    ++failedMoves;
                    if (failedMoves == 2)
                      break;
                  }
                  else
                  {
                    failedMoves = 0;
                    if (Z048GameLogic.IsBoardFull(unseededBoard) || Z048GameLogic.IsBoardFull(seededBoard))
                      break;
                  }
                }
                // Both boards add their CalcGridQuality score. Each score is 16..28, so a trial
                // adds 32..56 and the mean keeps that range.
                int unseededQuality = Z048GameLogic.CalcGridQuality(unseededBoard);
                qualitySum += Z048GameLogic.CalcGridQuality(seededBoard) + unseededQuality;
                ++trials;
                // unseededBoard is restored after each trial, and seededBoard is restored at the
                // start of the next, so trials start from the same board.
                Z048GameLogic.CopyBoard(state, ref unseededBoard);
              }
              // trials is always 4 here, so this is the mean over trials, rounded down by integer
              // division.
              return qualitySum / trials;
            case Difficulty.Hard:
              Z048GameLogic.CopyBoard(state, ref unseededBoard);
              int hardDrawMax = 16;
              for (int index = 0; index < 4; ++index)
              {
                Z048GameLogic.CopyBoard(state, ref seededBoard);
                int draw = rand.Next(32) % (hardDrawMax + 1);
                if (draw <= 0)
                {
                  seededBoard[index, 0] = 2;
                }
                else if (draw == 1)
                {
                  seededBoard[index, 0] = 4;
                }
                else if (draw == 2 || draw == 3 || draw == 4)
                {
                  seededBoard[index, 0] = 8;
                }
                else
                {
                  seededBoard[index, 0] = 16;
                }
                // Hard starts every trial with (0,1) and then draws each later direction from
                // UnityEngine.Random.
                Vector2Int stepDir = new Vector2Int(0, 1);
                int failedMoves = 0;
                for (int step = 0; step < 4; ++step)
                {
                  bool success;
                  System.ValueTuple<bool, int> moveResult;
                  if (rand.NextDouble() >= 0.5)
                  {
                    moveResult = Z048GameLogic.DoMove(stepDir, unseededBoard);
                    success = moveResult.Item1;
                  }
                  else
                  {
                    moveResult = Z048GameLogic.DoMove(stepDir, seededBoard);
                    success = moveResult.Item1;
                  }
                  if (!success)
                  {
                    ++failedMoves;
                    if (failedMoves == 2)
                      break;
                  }
                  else
                  {
                    failedMoves = 0;
                    if (Z048GameLogic.IsBoardFull(unseededBoard) || Z048GameLogic.IsBoardFull(seededBoard))
                      break;
                  }
                  // Runs only after a step that did not break, so the next step gets a new
                  // direction.
                  stepDir = Z048GameLogic.GetRandomDirNonMT();
                }
                int unseededQuality = Z048GameLogic.CalcGridQuality(unseededBoard);
                qualitySum += Z048GameLogic.CalcGridQuality(seededBoard) + unseededQuality;
                ++trials;
                Z048GameLogic.CopyBoard(state, ref unseededBoard);
              }
              return qualitySum / trials;
            case Difficulty.ExtraHard:
              Z048GameLogic.CopyBoard(state, ref unseededBoard);
              // Declared outside the trial loop, so each trial after the first starts with the
              // last direction the previous trial chose.
              Vector2Int carriedDir = new Vector2Int(0, 1);
              for (int index = 0; index < 4; ++index)
              {
                Z048GameLogic.CopyBoard(state, ref seededBoard);
                // Of rand.Next(32)'s 32 values, 16 are even and 16 odd, so 2 and 4 are equally
                // likely and the cell is always set.
                int draw = rand.Next(32) % 2;
                if (draw <= 0)
                  seededBoard[index, 0] = 2;
                else if (draw == 1)
                  seededBoard[index, 0] = 4;
                int failedMoves = 0;
                for (int step = 0; step < 4; ++step)
                {
                  bool success;
                  Vector2Int dir;
                  if (rand.NextDouble() >= 0.5)
                  {
                    System.ValueTuple<bool, int> moveResult = Z048GameLogic.DoMove(carriedDir, unseededBoard);
                    // The next direction is drawn after this move, from Env.Instance.gameLogic
                    // when it exists; it only takes effect if the step ends without a break.
                    dir = Env.Instance != null ? Env.Instance.gameLogic.GetRandomDir() : Z048GameLogic.GetRandomDirNonMT();
                    success = moveResult.Item1;
                  }
                  else
                  {
                    System.ValueTuple<bool, int> moveResult = Z048GameLogic.DoMove(carriedDir, seededBoard);
                    dir = Env.Instance != null ? Env.Instance.gameLogic.GetRandomDir() : Z048GameLogic.GetRandomDirNonMT();
                    success = moveResult.Item1;
                  }
                  if (!success)
                  {
                    ++failedMoves;
                    if (failedMoves == 2)
                      break;
                  }
                  else
                  {
                    failedMoves = 0;
                    if (Z048GameLogic.IsBoardFull(unseededBoard) || Z048GameLogic.IsBoardFull(seededBoard))
                      break;
                  }
                  if (Z048GameLogic.IsBoardFull(unseededBoard) || Z048GameLogic.IsBoardFull(seededBoard))
                    break;
                  // Reached only when neither board is full, so a break keeps the previous
                  // carriedDir for the next trial.
                  carriedDir = dir;
                }
                float seededWeight = 1f;
                int unseededQuality = Z048GameLogic.CalcGridQuality(unseededBoard);
                // seededWeight is 1, so both boards count equally.
                qualitySum += (int) (Z048GameLogic.CalcGridQuality(seededBoard) * seededWeight) + unseededQuality;
                ++trials;
                Z048GameLogic.CopyBoard(state, ref unseededBoard);
              }
              // Unlike Medium and Hard, the total is not divided by trials. Four trials of two
              // boards at 16..28 each give 128..224.
              return qualitySum;
            // Any other Difficulty value scores 0, after the four opening moves have already
            // changed state.
            default:
              return 0;
          }
        }

        /// <summary>
        /// With prevV fixed at 16, this adds 2 when v is 0 or 16 and 1 for any other value.
        /// </summary>
        private static void ScoreCell4(int v, ref int score, ref int prevV)
        {
          score += v != prevV ? (v != 0 ? 1 : 2) : 2;
        }

        /// <summary>
        /// Both branches add 1, so the x = 2 cell adds 1 whatever it holds.
        /// </summary>
        private static void ScoreCell3(int v, ref int score, ref int prevV)
        {
          score += v != prevV ? 1 : 1;
        }

        /// <summary>
        /// Adds 1 when v equals prevV, which is 16 here, and 2 for any other value, including 0.
        /// </summary>
        private static void ScoreCell2(int v, ref int score, ref int prevV)
        {
          score += v != prevV ? 2 : 1;
        }

        /// <summary>
        /// Scores each row from x = 3 down to x = 0 and adds the rows together. Example row x0..x3
        /// = 0, 2, 16, 0 scores 2 + 2 + 1 + 2 = 7. Rows range over 4..7, so a board scores 16..28.
        /// </summary>
        public static int CalcGridQuality(int[,] state)
        {
          int score = 0;
          for (int y = state.GetLength(1) - 1; y >= 0; --y)
          {
            // prevV is never reassigned, so every cell compares against 16 rather than its
            // neighbour.
            int prevV = 16;
            Z048GameLogic.ScoreCell4(state[3, y], ref score, ref prevV);
            Z048GameLogic.ScoreCell3(state[2, y], ref score, ref prevV);
            Z048GameLogic.ScoreCell2(state[1, y], ref score, ref prevV);
            Z048GameLogic.ScoreCell2(state[0, y], ref score, ref prevV);
          }
          return score;
        }

        /// <summary>
        /// Applies the move to _values, then spawns one tile. Returns the moved flag and merge
        /// points from the static DoMove.
        /// </summary>
        public (bool, int) DoMove(Vector2Int dir)
        {
          (bool moved, int mergePoints) = Z048GameLogic.DoMove(dir, this._values);
          // A tile spawns only after a move that changed the board and only while a cell is free,
          // since PickNewTile cannot choose from a board with no empty cell.
          if (moved && !this.IsBoardFull())
          {
            // With a debug tile set, its first two items give the cell. Otherwise PickNewTile
            // chooses using Env.Instance's HighTileSpawns settings, so Env.Instance must exist on
            // that path.
            Z048GameLogic.NewTileInf newTile = Env.debugNextTile != null ? new Z048GameLogic.NewTileInf(Env.debugNextTile.Value.Item1, Env.debugNextTile.Value.Item2, Env.debugNextTile.Value.Item3, 0) : this.PickNewTile(Env.Instance.ConfigHelper.HighTileSpawns);
            this._values[newTile.X, newTile.Y] = Env.debugNextTile != null ? Env.debugNextTile.Value.v : newTile.V;

            // Clearing it means a debug tile applies to exactly one move.
            if (Env.debugNextTile != null)
                Env.debugNextTile = null;
          }
          return (moved, mergePoints);
        }

        /// <summary>
        /// Mutates state in place and returns (moved, mergePoints). moved is true if any tile
        /// shifted or merged, and mergePoints adds the value of every tile made by a merge.
        /// </summary>
        public static (bool, int) DoMove(Vector2Int dir, int[,] state)
        {
          // _values is [x, y]: a move along x runs along the first index.
          dir = new Vector2Int(dir.y, dir.x);
          int mergePoints = 0;
          // After the swap, dir.y holds the caller's x. A negative value moves tiles toward x = 0.
          if (dir.y < 0)
          {
            // columns[c, k] = state[k, c], so each line holds the cells sharing y = c, with k = x,
            // and sliding toward k = 0 moves tiles to x = 0.
            int[,] columns = Z048GameLogic.FlipArrXY(state);
            bool columnsMoved = false;
            for (int column = 0; column < 4; ++column)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (columns[column, 0] == 0 && columns[column, 1] != 0)
                {
                  columns[column, 0] = columns[column, 1];
                  columns[column, 1] = 0;
                  columnsMoved = true;
                }
                if (columns[column, 1] == 0 && columns[column, 2] != 0)
                {
                  columns[column, 1] = columns[column, 2];
                  columns[column, 2] = 0;
                  columnsMoved = true;
                }
                if (columns[column, 2] == 0 && columns[column, 3] != 0)
                {
                  columns[column, 2] = columns[column, 3];
                  columns[column, 3] = 0;
                  columnsMoved = true;
                }
              }
              // Merges run from the front after compaction. [2,2,2,2] becomes [4,2,2,0] and then
              // [4,4,0,0] for 8 points. [4,4,8,0] becomes [8,8,0,0], because the next check
              // compares the following pair, so a new tile never merges again in the same move.
              if (columns[column, 0] != 0 && columns[column, 0] == columns[column, 1])
              {
                mergePoints += columns[column, 0] + columns[column, 1];
                columns[column, 0] *= 2;
                columns[column, 1] = columns[column, 2];
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
                columnsMoved = true;
              }
              if (columns[column, 1] != 0 && columns[column, 1] == columns[column, 2])
              {
                mergePoints += columns[column, 1] + columns[column, 2];
                columns[column, 1] *= 2;
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
                columnsMoved = true;
              }
              if (columns[column, 2] != 0 && columns[column, 2] == columns[column, 3])
              {
                mergePoints += columns[column, 2] + columns[column, 3];
                columns[column, 2] *= 2;
                columns[column, 3] = 0;
                columnsMoved = true;
              }
            }
            // Writing state[row, column] from columns[column, row] undoes the transpose.
            for (int column = 0; column < 4; ++column)
            {
              for (int row = 0; row < 4; ++row)
                state[row, column] = columns[column, row];
            }
            return (columnsMoved, mergePoints);
          }
          // The caller's x is positive: tiles move toward x = 3.
          if (dir.y > 0)
          {
            // Mirroring after the transpose puts x = 3 at index 0, so the same slide-to-front code
            // moves tiles toward x = 3.
            int[,] columns = Z048GameLogic.ReverseArrX(Z048GameLogic.FlipArrXY(state));
            bool columnsMoved = false;
            for (int column = 0; column < 4; ++column)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (columns[column, 0] == 0 && columns[column, 1] != 0)
                {
                  columns[column, 0] = columns[column, 1];
                  columns[column, 1] = 0;
                  columnsMoved = true;
                }
                if (columns[column, 1] == 0 && columns[column, 2] != 0)
                {
                  columns[column, 1] = columns[column, 2];
                  columns[column, 2] = 0;
                  columnsMoved = true;
                }
                if (columns[column, 2] == 0 && columns[column, 3] != 0)
                {
                  columns[column, 2] = columns[column, 3];
                  columns[column, 3] = 0;
                  columnsMoved = true;
                }
              }
              if (columns[column, 0] != 0 && columns[column, 0] == columns[column, 1])
              {
                mergePoints += columns[column, 0] + columns[column, 1];
                columns[column, 0] *= 2;
                columns[column, 1] = columns[column, 2];
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
                columnsMoved = true;
              }
              if (columns[column, 1] != 0 && columns[column, 1] == columns[column, 2])
              {
                mergePoints += columns[column, 1] + columns[column, 2];
                columns[column, 1] *= 2;
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
                columnsMoved = true;
              }
              if (columns[column, 2] != 0 && columns[column, 2] == columns[column, 3])
              {
                mergePoints += columns[column, 2] + columns[column, 3];
                columns[column, 2] *= 2;
                columns[column, 3] = 0;
                columnsMoved = true;
              }
            }
            // The mirror is undone before the transpose is undone in the write-back below.
            int[,] unmirrored = Z048GameLogic.ReverseArrX(columns);
            for (int column = 0; column < 4; ++column)
            {
              for (int row = 0; row < 4; ++row)
                state[row, column] = unmirrored[column, row];
            }
            return (columnsMoved, mergePoints);
          }
          // When x <= 0 there is no copy: rows is state itself and changes land directly in it.
          // When x > 0 a mirrored copy is used and written back.
          int[,] rows = dir.x > 0 ? Z048GameLogic.ReverseArrX(state) : state;
          bool rowsMoved = false;
          // Here the caller's x is 0, so the caller's y chooses the side: a positive y slides
          // toward y = 3 through the mirrored copy, while a negative y, or a zero vector, slides
          // toward y = 0.
          for (int row = 0; row < 4; ++row)
          {
            // Three passes slide a tile across the whole row.
            for (int pass = 0; pass < 3; ++pass)
            {
              if (rows[row, 0] == 0 && rows[row, 1] != 0)
              {
                rows[row, 0] = rows[row, 1];
                rows[row, 1] = 0;
                rowsMoved = true;
              }
              if (rows[row, 1] == 0 && rows[row, 2] != 0)
              {
                rows[row, 1] = rows[row, 2];
                rows[row, 2] = 0;
                rowsMoved = true;
              }
              if (rows[row, 2] == 0 && rows[row, 3] != 0)
              {
                rows[row, 2] = rows[row, 3];
                rows[row, 3] = 0;
                rowsMoved = true;
              }
            }
            if (rows[row, 0] != 0 && rows[row, 0] == rows[row, 1])
            {
              mergePoints += rows[row, 0] + rows[row, 1];
              rows[row, 0] *= 2;
              rows[row, 1] = rows[row, 2];
              rows[row, 2] = rows[row, 3];
              rows[row, 3] = 0;
              rowsMoved = true;
            }
            if (rows[row, 1] != 0 && rows[row, 1] == rows[row, 2])
            {
              mergePoints += rows[row, 1] + rows[row, 2];
              rows[row, 1] *= 2;
              rows[row, 2] = rows[row, 3];
              rows[row, 3] = 0;
              rowsMoved = true;
            }
            if (rows[row, 2] != 0 && rows[row, 2] == rows[row, 3])
            {
              mergePoints += rows[row, 2] + rows[row, 3];
              rows[row, 2] *= 2;
              rows[row, 3] = 0;
              rowsMoved = true;
            }
          }
          // Mirrors back for the x > 0 case. Otherwise result is rows, which is state itself, and
          // the copy loop rewrites each cell with its own value.
          int[,] result = dir.x > 0 ? Z048GameLogic.ReverseArrX(rows) : rows;
          for (int row = 0; row < 4; ++row)
          {
            for (int column = 0; column < 4; ++column)
              state[row, column] = result[row, column];
          }
          return (rowsMoved, mergePoints);
        }

        /// <summary>
        /// Runs the same slide and merge as the static DoMove on a copy of _values and returns the
        /// resulting board. _values is left untouched, no tile is spawned, and neither the moved
        /// flag nor the merge points are returned.
        /// </summary>
        public int[,] GenBoardForMove(Vector2Int dir)
        {
          // _values is [x, y]: a move along x runs along the first index.
          dir = new Vector2Int(dir.y, dir.x);
          // Copying first keeps _values unchanged, including the x <= 0 branch below, which works
          // in place on state.
          int[,] state = new int[4, 4];
          for (int x = 0; x < 4; ++x)
          {
            for (int y = 0; y < 4; ++y)
              state[x, y] = this._values[x, y];
          }
          int mergePoints = 0;
          if (dir.y < 0)
          {
            int[,] columns = Z048GameLogic.FlipArrXY(state);
            for (int column = 0; column < 4; ++column)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (columns[column, 0] == 0 && columns[column, 1] != 0)
                {
                  columns[column, 0] = columns[column, 1];
                  columns[column, 1] = 0;
                }
                if (columns[column, 1] == 0 && columns[column, 2] != 0)
                {
                  columns[column, 1] = columns[column, 2];
                  columns[column, 2] = 0;
                }
                if (columns[column, 2] == 0 && columns[column, 3] != 0)
                {
                  columns[column, 2] = columns[column, 3];
                  columns[column, 3] = 0;
                }
              }
              if (columns[column, 0] != 0 && columns[column, 0] == columns[column, 1])
              {
                mergePoints += columns[column, 0] + columns[column, 1];
                columns[column, 0] *= 2;
                columns[column, 1] = columns[column, 2];
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
              }
              if (columns[column, 1] != 0 && columns[column, 1] == columns[column, 2])
              {
                mergePoints += columns[column, 1] + columns[column, 2];
                columns[column, 1] *= 2;
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
              }
              if (columns[column, 2] != 0 && columns[column, 2] == columns[column, 3])
              {
                mergePoints += columns[column, 2] + columns[column, 3];
                columns[column, 2] *= 2;
                columns[column, 3] = 0;
              }
            }
            for (int column = 0; column < 4; ++column)
            {
              for (int row = 0; row < 4; ++row)
                state[row, column] = columns[column, row];
            }
          }
          else if (dir.y > 0)
          {
            int[,] columns = Z048GameLogic.ReverseArrX(Z048GameLogic.FlipArrXY(state));
            for (int column = 0; column < 4; ++column)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (columns[column, 0] == 0 && columns[column, 1] != 0)
                {
                  columns[column, 0] = columns[column, 1];
                  columns[column, 1] = 0;
                }
                if (columns[column, 1] == 0 && columns[column, 2] != 0)
                {
                  columns[column, 1] = columns[column, 2];
                  columns[column, 2] = 0;
                }
                if (columns[column, 2] == 0 && columns[column, 3] != 0)
                {
                  columns[column, 2] = columns[column, 3];
                  columns[column, 3] = 0;
                }
              }
              if (columns[column, 0] != 0 && columns[column, 0] == columns[column, 1])
              {
                mergePoints += columns[column, 0] + columns[column, 1];
                columns[column, 0] *= 2;
                columns[column, 1] = columns[column, 2];
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
              }
              if (columns[column, 1] != 0 && columns[column, 1] == columns[column, 2])
              {
                mergePoints += columns[column, 1] + columns[column, 2];
                columns[column, 1] *= 2;
                columns[column, 2] = columns[column, 3];
                columns[column, 3] = 0;
              }
              if (columns[column, 2] != 0 && columns[column, 2] == columns[column, 3])
              {
                mergePoints += columns[column, 2] + columns[column, 3];
                columns[column, 2] *= 2;
                columns[column, 3] = 0;
              }
            }
            int[,] unmirrored = Z048GameLogic.ReverseArrX(columns);
            for (int column = 0; column < 4; ++column)
            {
              for (int row = 0; row < 4; ++row)
                state[row, column] = unmirrored[column, row];
            }
          }
          else
          {
            // When x <= 0, rows aliases the local copy, so working in place does not reach _values.
            int[,] rows = dir.x > 0 ? Z048GameLogic.ReverseArrX(state) : state;
            for (int row = 0; row < 4; ++row)
            {
              // Three passes slide a tile across the whole row.
              for (int pass = 0; pass < 3; ++pass)
              {
                if (rows[row, 0] == 0 && rows[row, 1] != 0)
                {
                  rows[row, 0] = rows[row, 1];
                  rows[row, 1] = 0;
                }
                if (rows[row, 1] == 0 && rows[row, 2] != 0)
                {
                  rows[row, 1] = rows[row, 2];
                  rows[row, 2] = 0;
                }
                if (rows[row, 2] == 0 && rows[row, 3] != 0)
                {
                  rows[row, 2] = rows[row, 3];
                  rows[row, 3] = 0;
                }
              }
              if (rows[row, 0] != 0 && rows[row, 0] == rows[row, 1])
              {
                mergePoints += rows[row, 0] + rows[row, 1];
                rows[row, 0] *= 2;
                rows[row, 1] = rows[row, 2];
                rows[row, 2] = rows[row, 3];
                rows[row, 3] = 0;
              }
              if (rows[row, 1] != 0 && rows[row, 1] == rows[row, 2])
              {
                mergePoints += rows[row, 1] + rows[row, 2];
                rows[row, 1] *= 2;
                rows[row, 2] = rows[row, 3];
                rows[row, 3] = 0;
              }
              if (rows[row, 2] != 0 && rows[row, 2] == rows[row, 3])
              {
                mergePoints += rows[row, 2] + rows[row, 3];
                rows[row, 2] *= 2;
                rows[row, 3] = 0;
              }
            }
            int[,] result = dir.x > 0 ? Z048GameLogic.ReverseArrX(rows) : rows;
            for (int row = 0; row < 4; ++row)
            {
              for (int column = 0; column < 4; ++column)
                state[row, column] = result[row, column];
            }
          }
          // The returned array is new on each call, so the caller may keep or change it freely.
          return state;
        }
    }
}
