/*
 * Searches for a solution of a tube puzzle held as signed 32-bit words, one per tube. Reached
 * states are bucketed by the top colour and run size of the tube just poured from. Solve2Internal
 * seeds the root and expands pours between tube pairs. It returns depth 2 if a solved state is
 * found in the last row it reads, otherwise -1. TryAllPositionsFrom builds each candidate in the
 * shared scratch state stateNew; when a pour empties its source it goes through Solve, which
 * starts a fresh SolverP2 on stateNew's words. visitedAlready caches found answers by hash, and
 * visitedAlready2 marks hashes already entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace CalveNor.Games.WaterSort
{
    public partial class SolverP2
    {
        HashSet<long> visitedAlready2;
        Dictionary<long, SolutionInf> visitedAlready;
        HashSet<long> path;
        int N, nn;
        public void Abort()
        {
            needsAbort = true;
        }
        public StateP2 state;
        bool needsAbort = false;
        /// <summary>
        /// True once stateNew has been handed to a bucket, telling the outer loop to give the next
        /// parent its own scratch copy.
        /// </summary>
        bool needNewArr = true;
        private class StatePlusStuff
        {
            public StateP2 state;
            //the move that we got here with
            public sbyte from, to;
        }
        /// <summary>
        /// Scratch state reused for every candidate pour; a kept candidate takes this object and a
        /// new one replaces it.
        /// </summary>
        StateP2 stateNew;
        /// <summary>
        /// Casting each uint to int keeps the same bit pattern, so State's byte layout carries
        /// over.
        /// </summary>
        public SolverP2(State state) : this(new StateP2(Array.ConvertAll(state.vals, v => (int)v)))
        {
        }
        SolverP2(StateP2 state)
        {
            this.state = state;
            N = nn = state.vals.Length;
            visitedAlready = new Dictionary<long, SolutionInf>();
            visitedAlready2 = new HashSet<long>();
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
            // A hash already entered but with no cached answer reports -1 instead of being
            // searched again.
            if (!visitedAlready2.Add(hash))
            {
                return new SolutionInf(-1);
            }
            // Builds the subproblem from stateNew, not from the hash, so callers must call this
            // while stateNew still holds the state for that hash.
            SolutionInf ans = new SolverP2(new StateP2(stateNew.vals)).Solve2();
            if (ans.solutionMinDepth != -1)
            {
                visitedAlready.Add(hash, ans);
            }
            return ans;
        }
        void TryAllPositionsFrom(StatePlusStuff sps, List<List<List<StatePlusStuff>>> states, int x, int y, ref int newStates)
        {
            int colorsX;
            int sizeX;
            (colorsX, sizeX) = sps.state.GetTopColorAndSize(x);
            if (colorsX == -1)
            {
                //nothing in X, can't pour in Y
                return;
            }
            //for i=0 we do the pour where the colors have to match up
            //for i=1 we don't care
            for (int i = 0; i < 2; i++)
            {
                if (y == x)
                {
                    continue;
                }

                if (sps.state.IsFull(y))
                {
                    continue;
                }
                int valY;
                int colorsY;
                int cts;
                (colorsY, cts) = sps.state.GetTopColorAndSize(y);
                if (colorsY == -1)
                {
                    // On the second pass an empty y ends the tries for this pair. On the first
                    // pass y's word is formed from x's; for sizeX 1 the mask ~(0xFF << 8) clears
                    // byte 1 and keeps the rest.
                    if (i == 1)
                    {
                        //don't continue if the right thing is being empty
                        return;
                    }
                    //y is empty
                    valY = sps.state.vals[x] & ~(((1 << (sizeX * 8)) - 1) << 8);
                }
                else if (sps.state.IsUnfinished(y))
                {
                    // A full tube with mixed colours takes no pours.
                    continue;
                }
                else if (colorsX != colorsY)
                {
                    continue;
                }
                else
                {
                    // Combined run length; at 4 or more the target word starts from zero.
                    int newLoc = sizeX + cts;

                    // For sizeX 1 the shift is 24, moving x's low byte into the high byte and
                    // dropping the rest; sizeX 4 shifts by 0.
                    int newVal = sps.state.vals[x] << (32 - sizeX * 8);

                    if (newLoc < 4)
                    {
                        // newLoc 2 gives m = 0xFFFF, so y keeps its two low bytes and newVal keeps
                        // only its two high bytes.
                        int m = ((1 << ((4 - newLoc) * 8)) - 1);
                        valY = sps.state.vals[y] & m;
                        newVal &= ~m;
                    }
                    else
                    {
                        valY = 0;
                    }
                    valY += newVal;
                }

                // Each try starts from the parent's words, whatever an earlier try left in
                // scratch.
                Array.Copy(sps.state.vals, stateNew.vals, nn);
                // For sizeX 1 the mask is 0x00FFFFFF, clearing the high byte; sizeX 4 gives mask
                // 0, emptying the tube.
                stateNew.vals[x] &= (int)((1L << (32 - sizeX * 8)) - 1);
                stateNew.vals[y] = valY;

                long hash = stateNew.Hash64();
                var tu = stateNew.GetTopColorAndSize(x);




                // States whose answer is cached are not queued again.
                if (visitedAlready.ContainsKey(hash))
                {
                    continue;
                }
                else if (needsAbort)
                {
                    // After an abort the loop keeps running but adds nothing, and Solve2Internal
                    // returns -1 at its next check.
                    continue;
                }

                newStates++;
                // The pour left x empty: the hash is marked as entered and stored at one more than
                // Solve's depth, and the tries for this pair stop.
                if (tu.Item1 == -1)
                {
                    try
                    {
                        visitedAlready2.Add(hash);
                    }
                    catch
                    {
                        needsAbort = true;
                        return;
                    }
                    SolutionInf ans = Solve(hash);

                    visitedAlready.Add(hash, new SolutionInf((short)(ans.solutionMinDepth + 1)));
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

                    return;
                }

                try
                {
                    // The bucket comes from x's new top colour and run size, so both must fall
                    // inside the 4 by 5 grid, or the throw ends this pair's tries. A kept state
                    // owns stateNew, so a fresh copy of the parent replaces it.
                    states[tu.Item1][tu.Item2].Add(new StatePlusStuff() { state = stateNew, from = (sbyte)x, to = (sbyte)y });
                    stateNew = new StateP2(sps.state.vals);
                    needNewArr = true;
                }
                catch
                {
                    return;
                }

            }
        }
        public SolutionInf Solve2()
        {
            return Solve2Internal();
        }

        public SolutionInf Solve2Internal()
        {
            List<List<List<StatePlusStuff>>> states = new List<List<List<StatePlusStuff>>>();
            int newStates = 0;

            // Builds a 4 by 5 grid of buckets: first index 0 to 3, second 0 to 4.
            for (int i = 1; i <= 4; i++)
            {
                List<List<StatePlusStuff>> aa = new List<List<StatePlusStuff>>();
                for (int j = 0; j <= 4; j++)
                {
                    aa.Add(new List<StatePlusStuff>());
                }
                states.Add(aa);
            }
            states[0][3].Add(new StatePlusStuff() { from = -1, to = -1, state = state });


            // Tries pours between tube 0 and tubes 1 to 4 in both directions; the outer loop
            // repeats this three times.
            for (int y = 1; y < 4; y++)
            {
                for (int x = 1; x <= 4; x++)
                {
                    TryAllPositionsFrom(states[0][3][0], states, 0, x, ref newStates);
                    TryAllPositionsFrom(states[0][3][0], states, x, 0, ref newStates);
                }
            }
            // From here scratch starts as a copy of the root and is refreshed for the next parent
            // only after one of its candidates was kept.
            stateNew = new StateP2(state.vals);
            needNewArr = false;
            // Level L reads grid row L-2 from bucket max(0, L-3) up: L 2 reads [0][0..4], and L 5
            // reads [3][2..4]. At L = N+1 the states are only tested for Solved.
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
                        StatePlusStuff staunch = states[L - 2][B][i];
                        if (L == N + 1)
                        {
                            if (staunch.state.Solved())
                            {
                                // Reports a fixed depth of 2 with no first move.
                                return new SolutionInf(2);
                            }
                            continue;

                        }
                        if (needNewArr)
                        {
                            needNewArr = false;
                            stateNew = new StateP2(staunch.state.vals);
                        }


                        // Pairs of tubes 1 to 4 in both orders; tube 0 is poured to or from only
                        // during seeding.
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
        internal static void Sandbox()
        {
        }
    }

    /// <summary>
    /// A State kept in signed words, for SolverP2; it reads its tubes as State does.
    /// </summary>
    public class StateP2
    {
        public int[] vals;
        public StateP2(int[] vals)
        {
            // Copies the array, so a StateP2 never shares words with the array it was built from;
            // scratch states made from a parent depend on this.
            this.vals = (int[])vals.Clone();
        }
        State AsState()
        {
            // Each query builds a new State from a converted copy, reading the same bits State
            // would.
            return new State { vals = Array.ConvertAll(vals, v => (uint)v), N = vals.Length };
        }
        public long Hash64() => AsState().Hash64();
        public (int, int) GetTopColorAndSize(int idx) => AsState().GetTopColorAndSize(idx);
        public bool IsFull(int idx) => AsState().IsFull(idx);
        public bool IsUnfinished(int idx) => AsState().IsUnfinished(idx);
        public bool Solved() => AsState().Solved();
    }
}
