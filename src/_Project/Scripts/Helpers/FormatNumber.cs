/*
 * Turns a float into short display text. Values under 10000 become a floored integer, and larger
 * ones become one decimal with a suffix from k up to Dc.
 */
using System;
using System.Globalization;

namespace _Project.Scripts.Helpers
{
    public static class FormatNumber
    {
        private static readonly string[] Suffixes =
            { "", "k", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

        /// <summary>
        /// The sign is stripped first and re-added as a prefix, so negative values scale the same
        /// way as positive ones.
        /// </summary>
        public static string Format(this float value, bool isSuffixWithSpace)
        {
            bool isNegative = value < 0;
            float absValue = Math.Abs(value);

            // Floor works on the absolute value, so 9999.9 gives "9999" and -3.7 gives "-3". With
            // isSuffixWithSpace set, a trailing space is added even though there is no suffix.
            if (absValue < 10000)
            {
                long roundedInteger = (long)Math.Floor(absValue);
                return $"{(isNegative ? "-" : "")}{roundedInteger}{(isSuffixWithSpace ? " " : "")}";
            }

            float adjustedValue = absValue;
            int suffixIndex = 0;

            // Divides by 1000 per suffix step, so 12345 gives "12.3k", and 999960 rounds up to
            // "1.0M". Past "Dc" the leading number can exceed 1000.
            while (Math.Round(adjustedValue, 1) >= 1000 && suffixIndex < Suffixes.Length - 1)
            {
                adjustedValue /= 1000f;
                suffixIndex++;
            }

            // The invariant culture keeps '.' as the decimal separator on every locale. For
            // example, 10000 becomes "10.0k".
            string formattedValue = adjustedValue.ToString("0.0", CultureInfo.InvariantCulture);

            return $"{(isNegative ? "-" : "")}{formattedValue}{(isSuffixWithSpace ? " " : "")}{Suffixes[suffixIndex]}";
        }
    }
}
