using System;
using System.Collections.Generic;
using CalveNor.SyviRex.Functional;

namespace CalveNor.SyviRex.CsExtensions
{
	public static class CsExtensions
	{
		// Removes the item at index (negative counts from the end) and hands it out both ways
		public static T Grab3<T>(this List<T> list, int index, out T item)
		{
			int i = index < 0 ? list.Count + index : index;
			item = list[i];
			list.RemoveAt(i);
			return item;
		}

		public static T Shift<T>(this List<T> list, int index) => list.Grab3(index, out T _);

		// Takes the first count items off the list and passes them to select
		public static IEnumerable<T> Shifted3<T>(this List<T> list, int count, Func<List<T>, int, IEnumerable<T>> select)
		{
			List<T> start = list.GetRange(0, count);
			list.RemoveRange(0, count);
			return select(start, count);
		}

		public static IEnumerable<T> Head<T>(this List<T> list, int count) => list.GetRange(0, Math.Min(count, list.Count));

		public static List<T> Shuffled<T>(this IEnumerable<T> items) => ListExtensions.Shuffled(items);

		public static int? IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate)
		{
			int i = 0;
			foreach (T item in items)
			{
				if (predicate(item)) { return i; }
				i++;
			}
			return null;
		}

		public static Result<U> PipeSync<T, U>(this Result<T> result, Func<T, U> next) => result.IsFailure ? result.ForwardFailure<U>() : next(result.Data);
	}
}
