/*
 * Declares static helpers that take a Unity SystemLanguage, one of them returning a CultureInfo,
 * next to a static dictionary that maps SystemLanguage values to CultureInfo objects.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
	internal class CultureInfoUtil
	{
		public static CultureInfo GetCultureInfo(SystemLanguage language)
		{
			return null;
		}

		public static void ApplyLanguage(SystemLanguage language)
		{
		}

		static CultureInfoUtil()
		{
		}

		private static Dictionary<SystemLanguage, CultureInfo> cultureInfosBySystemLanguage;
	}
}
