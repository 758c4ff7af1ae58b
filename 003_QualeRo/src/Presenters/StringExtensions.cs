/*
 * String helpers used by the filters and converters: a Contains that takes a comparison type, a
 * schema-to-type extractor and a UTC-to-local time formatter. Contains gives false for a null
 * source, because a null compared with 0 is false. The last two helpers return their input
 * unchanged whenever parsing fails instead of throwing.
 */
using System;
namespace QualeRo.Presenters
{
    /// <summary>
    /// Some extended functions on a String.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Indicates whether the specified string occurs within this string, using the comparison rules specified by comparisonType.
        /// </summary>
        /// <param name="source">The source string to perform the test on.</param>
        /// <param name="content">The string to seek.</param>
        /// <param name="sc">One of the enumeration values that determines how this string and value are compared.</param>
        /// <returns>true if the value parameter occurs within this string; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException">value is null.</exception> 
        /// <exception cref="ArgumentException">comparisonType is not a StringComparison value.</exception>
        public static bool Contains(this string source, string content, StringComparison sc) => source?.IndexOf(content, sc) >= 0;

        public static string GetTypeFromSchemaString(this string source)
        {
            try
            {
                // For example, "/a/b/c/" trims to "a/b/c" and yields "b". A string with fewer than
                // two segments throws out of range, and the catch turns that into the input
                // itself.
                return source.Trim('/').Split('/')[1];
            }
            catch
            {
                return source;
            }
        }

        public static string GetLocalTimeFromUtcString(this string source)
        {
            try
            {
                // Any offset in the text is honoured, the time is converted to UTC and then to the
                // machine's local zone, and ToString uses the current culture's format.
                DateTime utcTime = DateTimeOffset.Parse(source).UtcDateTime;
                return utcTime.ToLocalTime().ToString();
            }
            catch
            {
                return source;
            }
        }
    }
}
