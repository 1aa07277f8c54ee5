/*
 * Formats numbers for display as Roman numerals, as compact values with a suffix for each power of
 * a thousand, as durations in days, hours, minutes and seconds, and as whole percentages. The
 * suffix table that Abbreviate uses is built once in the static constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public static class Unit {

	private static readonly string[] units;

	static Unit() {

		// Index i stands for 1000^i: empty, then k, then M, then two-letter codes aa through zz,
		// giving 679 suffixes.
		var list = new List<string>();
		list.Add(string.Empty);
		list.Add("k");
		list.Add("M");
		var letters = new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };
		for (int i = 0; i < letters.Length; i++) {
			for (int j = 0; j < letters.Length; j++) {
				list.Add(letters[i] + letters[j]);
			}
		}

		units = list.ToArray();
	}

	private static readonly string[] romanChars = new string[] { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };
	private static readonly int[] romanValues = new int[] { 1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000 };

	public static string Roman(int n) {
		// Zero and negative inputs give "." instead of a numeral.
		if (n <= 0)
			return ".";

		string result = string.Empty;

		// The loop works greedily from the largest value; for example, 1994 takes M, CM, XC and
		// IV, giving MCMXCIV.
		for (int i = romanValues.Length - 1; (i >= 0) && (n != 0); i--) {
			int count = romanValues[i];
			int num = n / count;

			if (num > 0) {
				n -= num * count;
				string ch = romanChars[i];
				for (int j = 0; j < num; j++)
					result += ch;
			}
		}

		return result;
	}

	public static string Abbreviate(double n) {
		string unit = string.Empty;
		double value = n;
		if (n >= 1) {
			var log = Math.Log10(n);
			// For example, 12345 has a log of 4.09, so unitIndex is 1 and value is 12.345, which
			// prints as "12.3k".
			var unitIndex = (int)log / 3;
			double m = Math.Pow(10, 3 * unitIndex);
			value = n / m;

			// For example, 999999 gives 999.999, which rounds to 1000 and so becomes 1 with suffix
			// M.
			if (value > 100) {
				/* more than 3 digits. */
				value = Math.Round(value);
				if (value >= 1000) {
					/* rounding may have overflowed into next unit */
					unitIndex++;
					value /= 1000;
				}
			}

			// Beyond the table, the value stays scaled but is printed with no suffix.
			if (unitIndex < units.Length) {
				unit = units[unitIndex];
			}
		}
		// Inputs below 1, negatives included, skip scaling and are printed as given.
		if (value == 0) {
			return "0";
		}
		if (value < 1) {
			return value.ToString("0.##") + unit;
		} else if (value < 10) {
			return value.ToString("#.##") + unit;
		} else if (value < 100) {
			return value.ToString("##.#") + unit;
		} else {
			return value.ToString("###") + unit;
		}
	}

	public static string TimeSpan(double seconds) {
		var m = seconds / 60.0;
		var h = m / 60.0;
		var d = h / 24.0;

		// For example, 90061 seconds is 1.04 days and prints as "1d 1h".
		if (d >= 1) {
			return string.Format("{0}d {1}h", Math.Floor(d), Math.Floor(h % 24.0));
		} else if (h >= 1) {
			return string.Format("{0}h {1}m", Math.Floor(h), Math.Floor(m % 60.0));
		} else if (m >= 1) {
			return string.Format("{0}m {1}s", Math.Floor(m), Math.Floor(seconds % 60.0));
		} else {
			return string.Format("{0}s", Math.Floor(seconds));
		}
	}

	public static string Percentage(double value) {
		value *= 100.0;
		return string.Format("{0}%", (int)Math.Round(value));
	}
}
