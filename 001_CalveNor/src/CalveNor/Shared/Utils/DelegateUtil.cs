/*
 * Declares a static helper that takes a multicast delegate and a params array of arguments.
 */
using System;

namespace CalveNor.Shared.Utils
{
	internal class DelegateUtil
	{
		internal static void Invoke(MulticastDelegate multicastDelegate, params object[] parameters)
		{
		}
	}
}
