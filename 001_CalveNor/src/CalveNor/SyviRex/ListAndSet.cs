/*
 * Keeps items in a list, for order and index access, and in a hash set, for fast membership tests.
 * Each mutating method updates both, so the two hold the same items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Assertions;

#nullable enable

namespace CalveNor.SyviRex
{
    public class ListAndSet<T>
    {
        public List<T> list = new List<T>();
        public HashSet<T> set = new HashSet<T>();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Add(T v)
        {
            // The assertion rejects duplicates. When assertions are compiled out, a duplicate
            // still goes into the list, the set ignores it, and false is returned.
            bool result = set.Add(v);
            Assert.AreEqual(result, true);
            list.Add(v);
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Contains(T v)
        {
            // The answer comes from the set. The assertion also scans the whole list to check that
            // both agree.
            bool result = set.Contains(v);
            Assert.AreEqual(result, list.Contains(v));
            return result;
        }

        public T this[int index]
        {
            get { return list[index]; }
            set 
            { 
                // The old item leaves the set before the new one enters, so assigning the same
                // value back leaves it in the set.
                set.Remove(list[index]);
                list[index] = value; 
                set.Add(value);
            }
        }

        public int Count { get { return list.Count; } }

        public void Clear()
        {
            list.Clear();
            set.Clear();
        }

        public void RemoveFirst()
        {
            System.Console.WriteLine("RemoveFirst, count: " + Count);
            // Removing from the front shifts every remaining list element. On an empty collection,
            // list[0] throws.
            T val = list[0];
            list.RemoveAt(0);
            set.Remove(val);
        }
    }
}
