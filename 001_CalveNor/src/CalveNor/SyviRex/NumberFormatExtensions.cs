/*
 * Turns float and double values into text with a set number of decimals, using the current
 * culture's decimal separator.
 */
namespace CalveNor.SyviRex
{
    public static class NumberFormatExtensions
    {
        /// <summary>
        /// "F" plus precision is the fixed-point format, which always prints that many decimals:
        /// 2.5 with precision 2 gives "2.50".
        /// </summary>
        public static string FormatWithPrec(this float value, int precision)
        {
            return value.ToString("F" + precision);
        }
        public static string FormatWithPrec(this double value, int precision)
        {
            return value.ToString("F" + precision);
        }
        public static string FormatWithMaxPrec(this double value, int precision)
        {
            return value.ToString("0." + $"{"#".Extend(precision)}");
        }
        public static string FormatWithMaxPrec(this float value, int precision)
        {
            return value.ToString("0." + $"{"#".Extend(precision)}");
        }
    }
}
