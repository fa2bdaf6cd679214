/*
 * Packs a tube puzzle into one uint per tube, with a byte per layer and zero meaning empty, and
 * answers queries on it: top colour and run length, fullness, mixed full tubes, the solved test
 * and counts. Pour, AddColor and SetVal change words in place. Clone gives an independent copy,
 * and Hash64 folds every word into a long that the solvers use as a visited key. The struct keeps
 * its words in an array, so plain copies of a State share that array.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
namespace CalveNor.Games.WaterSort
{
    /// <summary>
    /// Each tube is one uint: slot 3 is the low byte, the top layer, and slot 0 the high byte. A zero
    /// byte means no block there.
    /// </summary>
    public struct State
    {
        /// <summary>
        /// One word per tube; N must not exceed the array length, since every loop runs to N.
        /// </summary>
        public uint[] vals;
        public int N;
        public State(int nTubes)
        {
            vals = new uint[nTubes];
            N = nTubes;
        }
        /// <summary>
        /// Reorders tubes by word value, so states that differ only in tube order become equal and
        /// hash alike.
        /// </summary>
        public void Sort()
        {
            Array.Sort(vals);
        }
        public void Pour(int src, int dst)
        {
            try
            {
                // For an empty source, c and ct are -1, which no byte equals, so the check below
                // returns at once.
                var ca = GetTopColorAndSize(src);
                int c = ca.Item1;
                int ct = ca.Item2;
                bool first = true;
                while (true)
                {

                    // csrc is the high byte, slot 0; the pour goes on only when it equals the
                    // colour of the low byte.
                    byte csrc = (byte)((vals[src] >> 24) & 255u);
                    if (IsUnfinished(src) || csrc != c)
                    {
                        return;
                    }
                    if (IsFull(dst))
                    {
                        return;
                    }
                    // dst is empty
                    if (vals[dst] == 0)
                    {
                        // An empty target takes the whole source word, whatever its length.
                        vals[dst] = vals[src];
                        vals[src] = 0;
                        return;
                    }
                    // Zero bytes are skipped in the match, so only the colours already in dst must
                    // equal c.
                    if (AllColorsMatchTop(dst, c))
                    {
                        int topSize = ct;
                        if (topSize > 0)
                        {
                            // For ct 1 the mask (1 << 24) - 1 keeps dst's low three bytes, and
                            // srcPopped is dst's low byte moved to the top.
                            uint whichDstPop = vals[src] << (ct * 8);
                            if (ct < 4)
                            {
                                uint srcPopped = vals[dst] << ((4 - ct) * 8);
                                vals[src] = srcPopped;
                                vals[dst] = vals[dst] & ((1u << ((4 - ct) * 8)) - 1u);
                            }
                            else
                            {
                                vals[src] = 0u;
                                vals[dst] = 0u;
                            }
                            vals[dst] += whichDstPop;


                        }
                        else
                        {
                            topSize = ct;
                            int whichSrcPop = (int)(vals[dst] >> (8 * topSize));
                            if (ct < 4)
                            {
                                int dstWithPopped = (int)(vals[src] >> ((4 - ct) * 8));

                                vals[src] = (uint)dstWithPopped;
                                vals[dst] = (uint)(1 << (4 - ct) * 8 - 1) & vals[dst];
                            }
                            else
                            {
                                vals[src] = 0u;
                                vals[dst] = 0u;
                            }
                            vals[src] += (uint)whichSrcPop;
                        }
                        return;
                    }
                    else
                    {
                        //colors don't match
                        return;
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs both tube indices and rethrows.
                Debug.Log(src);
                Debug.Log(dst);
                throw ex;
            }
        }
        public bool Solved()
        {
            // Solved when every tube is empty or full of one colour.
            for (int i = 0; i < N; i++)
            {
                // Example: 0x03030303 passes, 0x00000303 fails as not full, and 0x01020202 fails
                // as unfinished.
                if (IsUnfinished(i) || (vals[i] != 0 && !IsFull(i)))
                {
                    return false;
                }
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsUnfinished(int idx)
        {
            // A full tube holding any byte other than its top colour, e.g. 0x01010102 with top 2.
            return IsFull(idx) && !AllColorsMatchTop(idx, GetTopColor(idx));
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsFull(int idx)
        {
            // The tube counts as full whenever the high byte, slot 0, is non-zero.
            return vals[idx] >= (1u << 24);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool AllColorsMatchTop(int idx, int topColor)
        {
            // Zero bytes are ignored, so an empty tube matches any colour.
            for (int slot = 0; slot < 4; slot++)
            {
                uint v = GetVal(idx, slot);
                if (v != 0 && topColor != v)
                {
                    return false;
                }
            }
            return true;
        }


        public (int, int) GetTopColorAndSize(int idx)
        {
            // Counts down from slot 3 while bytes repeat, and a zero ends the run: 0x00020303
            // gives (3, 2). A zero low byte gives (-1, -1) even if higher bytes are set.
            byte col0 = (byte)GetVal(idx, 3);
            if (col0 == 0)
            {
                return (-1, -1);
            }
            if (GetVal(idx, 2) != col0)
            {
                return (col0, 1);
            }
            if (GetVal(idx, 1) != col0)
            {
                return (col0, 2);
            }
            if (GetVal(idx, 0) != col0)
            {
                return (col0, 3);
            }
            return (col0, 4);
        }

        /// <summary>
        /// Gets the number of blocks in some index-th stack. 
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetNumBlocks(int idx)
        {
            // One block a non-zero byte, from the low byte up.
            int n = 0;
            // Zero bytes below the highest non-zero one count too: 0x01000000 gives 4.
            for (uint v = vals[idx]; v != 0; v >>= 8)
            {
                n++;
            }
            return n;
        }
        public int GetNumBlocks()
        {
            int s = 0;
            for (int i = 0; i < N; i++)
            {
                s += GetNumBlocks(i);
            }
            return s;
        }
        public int GetNumColours()
        {
            // Indexed by byte value, so every colour must be below N or the index throws. A zero
            // byte under a non-zero one marks entry 0, which the count includes.
            bool[] bs = new bool[N];
            for (int i = 0; i < N; i++)
            {
                var uu = vals[i];
                while (uu > 0)
                {
                    bs[(byte)uu] = true;
                    uu = uu >> 8;
                }
            }
            int nn = 0;
            for (int i = 0; i < N; i++)
            {
                if (bs[i])
                {
                    nn++;
                }
            }
            return nn;
        }
        /// <summary>
        /// Returns the color of the topmost block in the index-th tube
        /// </summary>
        /// <param name="idx">Index of tube</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetTopColor(int idx)
        {
            return (int)GetVal(idx, 3);
        }
        /// <summary>
        /// Tries to add a block to a tube
        /// </summary>
        /// <param name="idx">The index of the tube</param>
        /// <param name="color">The color of the block to add</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool AddColor(int idx, int color)
        {
            //if at least one value is not set ie it's partially full
            uint n = vals[idx];
            bool r = false;
            // Fills the first zero byte from the high byte, slot 0, downwards, and returns false
            // when the tube has no free byte.
            for (int i = 24; i >= 0; i -= 8)
            {
                // Example: 0x05000000 has its first zero byte at shift 16, so colour 7 makes it
                // 0x05070000.
                byte b = (byte)((n >> i) & 255u);
                if (b == 0)
                {
                    r = true;
                    vals[idx] |= (uint)color << i;
                    break;
                }
            }
            return r;
        }
        public override string ToString()
        {

            string retVal = "";
            for (int i = 0; i < N; i++)
            {
                // Prints only each index and a bar, not the tube contents.
                retVal += $"{i}: ";
                retVal += "|\n";
            }
            return retVal;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private uint TopVal(int idx)
        {
            return GetVal(idx, 3);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public uint GetVal(int idx, int slot)
        {
            // Slot 3 is shift 0, the low byte; slot 0 is shift 24.
            return vals[idx] >> (3 - slot) * 8 & 255u;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetVal(int idx, int slot, byte val)
        {
            // Clears the slot's byte, then adds the new one; since the byte was cleared, the add
            // cannot carry.
            vals[idx] = (vals[idx] & ~(255u << ((3 - slot) * 8))) + ((uint)val << ((3 - slot) * 8));
        }

        public long Hash64()
        {
            // Every tube counts.
            long retVal = 0;
            for (int i = 0; i < N; i++)
            {
                // Multiply-and-add in 1000003, wrapping on overflow, so tube order matters: words
                // [1, 2] give 1000005.
                retVal = retVal * 1000003 + vals[i];
            }
            return retVal;
        }
        public override int GetHashCode()
        {
            // Reduces Hash64 modulo 10000000000, keeping its sign, before Convert.ToInt32.
            return Convert.ToInt32(Hash64() % 10000000000);
        }
        public State Clone()
        {
            State retVal = new State(N);
            // A new array is needed, since copying the struct alone would share vals.
            Array.Copy(vals, retVal.vals, this.N);
            return retVal;
        }
    }
}
