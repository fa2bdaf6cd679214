using System;
using System.Collections.Generic;
using UnityEngine;


namespace CalveNor.Games.WaterSort
{
    /// <summary>
    /// A solution depth of -1 means not solved or aborted; the move fields stay -1 when no first
    /// move is known.
    /// </summary>
    public struct SolutionInf
    {
        public short solutionMinDepth;
        public sbyte bestFirstMoveFrom, bestFirstMoveTo;
        public SolutionInf(short minDepth, sbyte bestFirstMoveFrom = -1, sbyte bestFirstMoveTo = -1)
        {
            this.solutionMinDepth = minDepth;
            this.bestFirstMoveFrom = bestFirstMoveFrom;
            this.bestFirstMoveTo = bestFirstMoveTo;
        }
        public override string ToString()
        {
            return "" + solutionMinDepth + " " + bestFirstMoveFrom + " " + bestFirstMoveTo;
        }
    }

    /// <summary>
    /// Searches pour sequences over tube states packed into 32-bit words; the results of each state
    /// are cached by its 64-bit hash.
    /// </summary>
    public class Solver
    {
        HashSet<long> visitedAlready2;
        Dictionary<long, SolutionInf> visitedAlready;
        HashSet<long> path;
        int N;
        public void Abort()
        {
            needsAbort = true;
        }
        public State state;
        bool needsAbort = false;
        public Solver(State state)
        {
            this.state = state;
            N = state.N;
            visitedAlready = new Dictionary<long, SolutionInf>();
            visitedAlready2 = new HashSet<long>();
        }
        class StatePlusStuff
        {
            public State state;
            //the move that we got here with
            public sbyte from, to;
        }
        // returns a min on the number of pours it takes to get to a solution
        public SolutionInf Solve()
        {
            return Solve(state.Hash64());
        }
        /// <summary>
        /// Tries a pour from tube x to tube y. When it empties x, it recurses and returns;
        /// otherwise the new state is queued by the top colour and run size left in x.
        /// </summary>
        void TryAllPositionsFrom(StatePlusStuff sps, List<List<List<StatePlusStuff>>> states, int x, int y, ref int newStates)
        {
            int colorsX;
            int sizeX;
            (colorsX, sizeX) = TopColorAndSize(sps.state, x);
            if (colorsX == -1)
            {
                //nothing in X, can't pour in Y
                return;
            }
            // Pass 0 needs the top colours to match; pass 1 lets the colours differ.
            for (int i = 0; i < 2; i++)
            {
                //0 looks at every place we can pour to
                //1 does the move where we pour w/o seeing the bottom stuff
                if (y == x)
                {
                    continue;
                }

                if (sps.state.IsFull(y))
                {
                    continue;
                }
                uint val;
                int colorsY;
                int cts;
                (colorsY, cts) = TopColorAndSize(sps.state, y);
                if (colorsY == -1)
                {
                    if (i == 1)
                    {
                        //don't continue if the right thing is being empty
                        return;
                    }
                    //y is empty
                    val = sps.state.vals[x] & ~((1u << (sizeX * 8)) - 1);
                }
                else if (sps.state.IsUnfinished(y))
                {
                    continue;
                }
                else if (i == 0 && colorsX != colorsY)
                {
                    continue;
                }
                else
                {
                    //valid move
                    int newLoc = sizeX + cts;

                    // Shifting left by 32 - 8*sizeX leaves the moved run of x in the high bytes.
                    uint newVal = sps.state.vals[x] << (32 - sizeX * 8);
                    if (newLoc < 4)
                    {
                        // m covers the slots of y below where the new run lands. For example, with
                        // newLoc 3, m is 0xFF.
                        uint m = ((1u << ((4 - newLoc) * 8)) - 1u);
                        val = sps.state.vals[y] & m;
                        newVal &= ~m;
                    }
                    else
                    {
                        val = 0;
                    }

                    val += newVal;
                }

                State s = sps.state.Clone();
                // Clears the top sizeX bytes of x. A 64-bit shift is used because sizeX 0 would
                // need a shift by 32, which a 32-bit shift cannot do.
                s.vals[x] &= (uint)((1L << (32 - sizeX * 8)) - 1);
                s.vals[y] = val;

                long hash = s.Hash64();
                var tu = TopColorAndSize(s, x);
                // States already solved are skipped, so each hash gets at most one SolutionInf
                // entry.
                if (visitedAlready.ContainsKey(hash))
                {
                    continue;
                }
                if (needsAbort)
                {
                    return;
                }
                if (tu.Item1 == -1)
                {
                    // Solve marks the hash as on the path itself (a mark made here first would read as
                    // a cycle), and caches a solved result, which this one replaces.
                    // The found depth is one pour deeper than the child state; the first move of
                    // the path comes from sps, or is this pour when sps is the root.
                    SolutionInf ans = Solve(hash);
                    ans.solutionMinDepth += 1;
                    if (sps.from == -1)
                    {
                        ans.bestFirstMoveFrom = (sbyte)x;
                        ans.bestFirstMoveTo = (sbyte)y;
                    }
                    else
                    {
                        ans.bestFirstMoveFrom = sps.from;
                        ans.bestFirstMoveTo = sps.to;
                    }
                    visitedAlready[hash] = ans;

                    return;
                }
                newStates++;
                try
                {
                    // Buckets are indexed [colour][size]. An index out of range raises and sets
                    // the abort flag, which ends the search.
                    states[tu.Item1][tu.Item2].Add(new StatePlusStuff() { state = s, from = (sbyte)x, to = (sbyte)y });
                }
                catch
                {
                    if (needsAbort && needsAbort)
                        continue;
                    else
                    {
                        needsAbort = true;
                        return;
                    }
                }
            }

            (int, int) TopColorAndSize(State st, int idx)
            {
                int top = st.GetTopColor(idx);
                if (top == 0)
                {
                    return (-1, -1);
                }
                int size = 1;
                while (size < 4 && st.GetVal(idx, 3 - size) == top)
                {
                    size++;
                }
                return (top, size);
            }
        }
        public SolutionInf Solve2()
        {
            List<List<List<StatePlusStuff>>> states = new List<List<List<StatePlusStuff>>>();
            int newStates = 0;

            for (int i = 1; i <= 4; i++)
            {
                List<List<StatePlusStuff>> aa = new List<List<StatePlusStuff>>();
                for (int j = 0; j <= 4; j++)
                {
                    aa.Add(new List<StatePlusStuff>());
                }
                states.Add(aa);
            }

            // The root is kept in bucket [0][3] with no move, marked by from and to being -1.
            states[0][3].Add(new StatePlusStuff() { from = -1, to = -1, state = state });


            for (int y = 1; y < 4; y++)
            {
                for (int x = 1; x <= 4; x++)
                {
                    TryAllPositionsFrom(states[0][3][0], states, 0, x, ref newStates);
                    TryAllPositionsFrom(states[0][3][0], states, x, 0, ref newStates);
                }
            }

            // Levels are read in order from L-2 up to N-1. At L == N+1 every state in each bucket
            // is checked for solved.
            for (int L = 2; L <= N + 1; L++)
            {
                for (int B = Math.Max(0, L - 3); B < 5; B++)
                {
                    if (needsAbort)
                    {
                        return new SolutionInf(-1);
                    }
                    for (int i = 0; i < states[L - 2][B].Count; i++)
                    {
                        if (needsAbort)
                        {
                            return new SolutionInf(-1);
                        }

                        StatePlusStuff staunch = states[L - 2][B][i];
                        if (L == N + 1)
                        {
                            if (staunch.state.Solved())
                            {
                                return new SolutionInf(2);
                            }
                            continue;

                        }

                        for (int y = 1; y < 5; y++)
                        {
                            for (int x = 1; x < 5; x++)
                            {
                                TryAllPositionsFrom(staunch, states, x, y, ref newStates);
                                TryAllPositionsFrom(staunch, states, y, x, ref newStates);
                            }
                        }
                    }
                }
            }
            //if we get here, there isn't a solution
            return new SolutionInf(-1);
        }
        public SolutionInf Solve(long hash)
        {
            if (needsAbort)
            {
                return new SolutionInf(-1);
            }
            // A cached result is returned first. A hash that is on the path but has no result
            // counts as unsolvable, so cycles end.
            if (visitedAlready.ContainsKey(hash))
            {
                return visitedAlready[hash];
            }
            if (visitedAlready2.Contains(hash))
            {
                return new SolutionInf(-1);
            }
            try
            {
                visitedAlready2.Add(hash);
            }
            catch
            {
                //necessary b/c this hashset doesn't like to rehash
                needsAbort = true;
                return new SolutionInf(-1);
            }
            SolverP sp = new SolverP(state.Clone());
            if (this.needsAbort)
            {
                sp.Abort();
            }
            // The depth search runs on a fresh SolverP built from a clone, so this state is not
            // changed; only successful results are cached.
            SolutionInf ans = sp.Solve2();
            if (ans.solutionMinDepth != -1)
            {
                visitedAlready.Add(hash, ans);
            }
            return ans;
        }
    }




    public partial class SolverP
    {
        HashSet<long> visitedAlready2;
        Dictionary<long, SolutionInf> visitedAlready;
        HashSet<long> path;
        int N;
        public void Abort()
        {
            needsAbort = true;
        }
        public State state;
        bool needsAbort = false;
        public SolverP(State state)
        {
            this.state = state;
            N = state.N;
            visitedAlready = new Dictionary<long, SolutionInf>();
            visitedAlready2 = new HashSet<long>();
        }
        private class StatePlusStuff
        {
            public State state;
            //the move that we got here with
            public sbyte from, to;
        }
        public SolutionInf Solve()
        {
            return Solve(state.Hash64());
        }
        /// <summary>
        /// The pour from tube x to tube y: the top run of x, as much of it as fits, onto an empty y or a y with the
        /// same top colour. A state not met before joins the next layer with the first pour of its path.
        /// </summary>
        void TryAllPositionsFrom(StatePlusStuff sps, List<StatePlusStuff> next, int x, int y, ref int newStates)
        {
            int colorsX;
            int sizeX;
            (colorsX, sizeX) = sps.state.GetTopColorAndSize(x);
            if (colorsX == -1 || y == x || sps.state.IsFull(y))
            {
                return;
            }
            int colorsY;
            int cts;
            (colorsY, cts) = sps.state.GetTopColorAndSize(y);
            if (colorsY != -1 && colorsX != colorsY)
            {
                return;
            }
            // The top layer is the low byte: n layers leave the bottom of x's word and go under y's.
            int n = Math.Min(sizeX, 4 - sps.state.GetNumBlocks(y));
            State s = sps.state.Clone();
            s.vals[x] = (uint)((ulong)s.vals[x] >> (n * 8));
            s.vals[y] = (uint)(((ulong)s.vals[y] << (n * 8)) | (sps.state.vals[x] & ((1UL << (n * 8)) - 1)));
            if (!visitedAlready2.Add(s.Hash64()))
            {
                return;
            }
            newStates++;
            next.Add(new StatePlusStuff() { state = s, from = sps.from == -1 ? (sbyte)x : sps.from, to = sps.from == -1 ? (sbyte)y : sps.to });
        }

        public SolutionInf Solve2()
        {
            // Breadth first, a layer a pour: the first solved state met is a shortest solution.
            List<StatePlusStuff> layer = new List<StatePlusStuff>() { new StatePlusStuff() { from = -1, to = -1, state = state } };
            visitedAlready2.Add(state.Hash64());
            int newStates = 0;
            for (short depth = 0; layer.Count > 0; depth++)
            {
                List<StatePlusStuff> next = new List<StatePlusStuff>();
                foreach (StatePlusStuff staunch in layer)
                {
                    if (needsAbort)
                    {
                        return new SolutionInf(-1);
                    }
                    if (staunch.state.Solved())
                    {
                        return new SolutionInf(depth, staunch.from, staunch.to);
                    }
                    for (int x = 0; x < N; x++)
                    {
                        for (int y = 0; y < N; y++)
                        {
                            TryAllPositionsFrom(staunch, next, x, y, ref newStates);
                        }
                    }
                }
                layer = next;
            }
            //if we get here, there isn't a solution
            return new SolutionInf(-1);
        }

        public SolutionInf Solve(long hash)
        {
            if (needsAbort)
            {
                return new SolutionInf(-1);
            }
            if (visitedAlready.ContainsKey(hash))
            {
                return visitedAlready[hash];
            }
            if (visitedAlready2.Contains(hash))
            {
                return new SolutionInf(-1);
            }
            try
            {
                visitedAlready2.Add(hash);
            }
            catch
            {
                //necessary b/c this hashset doesn't like to rehash
                needsAbort = true;
                return new SolutionInf(-1);
            }
            // Each recursion step hands on to the next solver type, with a SolverP2 here.
            SolverP2 sp = new SolverP2(state.Clone());
            if (this.needsAbort)
            {
                sp.Abort();
            }
            SolutionInf ans = sp.Solve2();
            if (ans.solutionMinDepth != -1)
            {
                visitedAlready.Add(hash, ans);
            }
            return ans;
        }
    }
}
