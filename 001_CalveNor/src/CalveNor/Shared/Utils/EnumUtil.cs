/*
 * Parses strings into values of an enum type parameter, accepting either a defined number or text
 * handed to Enum.Parse, and lists an enum's values.
 */
using System;
using System.Collections.Generic;

namespace CalveNor.Shared.Utils
{
	public class EnumUtil
	{
		public static T Parse<T>(string s) where T : struct
		{
			T value;
			// The success flag is discarded, so text that cannot be parsed yields default(T)
			// rather than an exception.
			EnumUtil.TryParse<T>(s, out value);
			return value;
		}

		public static bool TryParse<T>(string s, out T result) where T : struct
		{
			bool parsed;
			if (s != null)
			{
				Type enumType = typeof(T);
				// A number is converted directly only when it is a defined member, e.g. "2" for an
				// enum with a member equal to 2; any other text goes to Enum.Parse.
				if (int.TryParse(s, out int number) && Enum.IsDefined(enumType, number))
				{
					result = (T)((object)Enum.ToObject(enumType, number));
					parsed = true;
				}
				else
				{
					try
					{
						result = (T)((object)Enum.Parse(enumType, s));
						parsed = true;
					}
					catch (ArgumentException)
					{
						result = default(T);
						parsed = false;
					}
				}
			}
			else
			{
				result = default(T);
				parsed = false;
			}
			return parsed;
		}

		public static IEnumerable<T> GetValues<T>() where T : struct
		{
			return Enum.GetValues(typeof(T)) as IEnumerable<T>;
		}
	}
}
