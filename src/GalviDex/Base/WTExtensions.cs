/*
 * String helpers: a membership test and a substring replacement that honour a given
 * StringComparison, and a prefixer for lists of names.
 */
#region Using directives

using System;
using System.Linq;
using System.Text;

#endregion

namespace GalviDex.Base
{
	public static class WTExtensions
	{
		public static bool Contains(this string[] values, string value, StringComparison comparisonType)
		{
			return values.Any(v => string.Equals(v, value, comparisonType));
		}

		public static string Replace(this string text, string oldValue, string newValue, StringComparison comparisonType)
		{
			var result = new StringBuilder();
			int start = 0, found;
			// Each match is replaced, and the search resumes after the matched text, so new text
			// is never searched again; e.g. "AbcABC", "abc", "x" with OrdinalIgnoreCase gives
			// "xx".
			while ((found = text.IndexOf(oldValue, start, comparisonType)) >= 0) {
				result.Append(text, start, found - start).Append(newValue);
				start = found + oldValue.Length;
			}
			return result.Append(text, start, text.Length - start).ToString();
		}

		/// <summary>
		/// Each name with the prefix before it, e.g. "L_" and Orders give L_Orders.
		/// </summary>
		public static string[] PrefixNames(this string prefix, string[] names)
		{
			return names.Select(name => prefix + name).ToArray();
		}
	}
}
