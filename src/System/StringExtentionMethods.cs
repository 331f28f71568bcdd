/*
 * String helpers that format with the current culture and parse dates and numbers without
 * throwing, returning zero or default on failure for one variant and null for the other. The
 * decimal and double parsers first turn every comma and dot into the current culture's decimal
 * separator, so either mark is accepted as the decimal point.
 */
using System.ComponentModel;
using System.Globalization;

namespace System
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class StringExtentionMethods
	{
		public static string FormatWith(this string str, params object[] args)
		{
			// Numbers and dates among args are formatted by the current culture's rules.
			return string.Format(CultureInfo.CurrentCulture, str, args);
		}

		public static bool IsNullOrEmpty(this string str)
		{
			return string.IsNullOrEmpty(str);
		}

		public static bool IsNullOrWhiteSpace(this string str)
		{
			return string.IsNullOrWhiteSpace(str);
		}

		public static DateTime ParseToDateOrDefault(this string str)
		{
			DateTime result;
			// Parsing follows the current culture; on failure the default DateTime is returned,
			// which cannot be told apart from a genuine parse of that same value.
			if (DateTime.TryParse(str, out result))
			{
				return result;
			}
			return default(DateTime);
		}

        public static DateTime? ParseToDateOrNull(this string str)
        {
            DateTime result;
            if (DateTime.TryParse(str, out result))
            {
                return result;
            }
            return null;
        }

		public static long ParseToLongOrDefault(this string str)
		{
			long result;
			if (long.TryParse(str, out result))
			{
				return result;
			}
			// A failed parse and the text "0" both give 0; ParseToLongOrNull tells them apart.
			return 0L;
		}

        public static long? ParseToLongOrNull(this string str)
        {
            long result;
            if (long.TryParse(str, out result))
            {
                return result;
            }
            return null;
        }

        public static int ParseToIntOrDefault(this string str)
        {
            int result;
            if (int.TryParse(str, out result))
            {
                return result;
            }
            return 0;
        }

        public static int? ParseToIntOrNull(this string str)
        {
            int result;
            if (int.TryParse(str, out result))
            {
                return result;
            }
            return null;
        }

        public static decimal ParseToDecimalOrDefault(this string str)
        {
            // The early return is needed because Replace would throw on a null string.
            if (str == null)
            {
                return 0;
            }
            // Every comma and every dot is rewritten, so text holding both marks, such as
            // "1,234.5" in a culture whose separator is a dot, becomes "1.234.5" and fails to
            // parse, giving 0.
            str = str.Replace(",", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            str = str.Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            decimal result;
            if (decimal.TryParse(str, out result))
            {
                return result;
            }
            return 0;
        }

        public static decimal? ParseToDecimalOrNull(this string str)
        {
            if (str == null)
            {
                return null;
            }
            // The same rewrite as the default variant, but a failed parse gives null instead of 0.
            str = str.Replace(",", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            str = str.Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            decimal result;
            if (decimal.TryParse(str, out result))
            {
                return result;
            }
            return null;
        }

		public static double ParseToDoubleOrDefault(this string str)
		{
			if (str == null)
			{
				return 0.0;
			}
			// The double parsers rewrite to NumberDecimalSeparator, while the decimal parsers use
			// CurrencyDecimalSeparator.
			str = str.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			str = str.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			double result;
			if (double.TryParse(str, out result))
			{
				return result;
			}
			return 0.0;
		}

		public static double? ParseToDoubleOrNull(this string str)
		{
			if (str == null)
			{
				return null;
			}
			// The same comma and dot rewrite as ParseToDoubleOrDefault; null input or a failed
			// parse gives null.
			str = str.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			str = str.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			double result;
			if (double.TryParse(str, out result))
			{
				return result;
			}
			return null;
		}
	}
}
