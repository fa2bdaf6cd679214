/*
 * Builds a 32-bit hash from a stream of unsigned integers, mixing in one value per Add call.
 * ComputeHash feeds in a string's UTF-16 code units in order.
 */
using UnityEngine;

#nullable enable

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Yet another hash code implementation based on MurmurHash2.
    /// </summary>
    public class MurmurHash2
    {
        const uint m = 0x5bd1e995;
        const uint seed = 0x9747b28c;
        const int r = 24;

        /// <summary>
        /// h starts at 0, so after the first Add it equals just the mixed first value.
        /// </summary>
        private uint h;

        public void Add(uint k)
        {
            // The multiplications wrap around in unchecked 32-bit unsigned arithmetic, and the
            // mixing depends on that.
            h *= m;
            k *= m;
            k ^= k >> r;
            k *= m;
            h ^= k;
		}

        public uint Get()
        {
            return h;
        }

        public uint ToHashCode()
        {
            return h;
        }

        public static uint ComputeHash(string input)
        {
            MurmurHash2 tmp = new MurmurHash2();
            for(int i = 0; i < input.Length; ++i)
            {
                // Each char widens to a uint. An empty string hashes to 0.
                tmp.Add(input[i]);
            }
            return tmp.Get();
        }
    }
}
