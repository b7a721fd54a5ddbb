using System;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public static class StringHelpers
    {
        /// <summary>
        /// Removes the common leading indentation, leading blank lines and trailing whitespace, and
        /// joins the lines with Environment.NewLine.
        /// </summary>
        public static string TrimIndent(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // Normalize line endings and split into lines
            var lines = text
                .Replace("\r\n", "\n") // handle Windows-style line endings
                .Split('\n')
                // Skip leading empty lines
                .SkipWhile(string.IsNullOrWhiteSpace)
                .ToArray();

            // Find the minimum indentation (based on non-empty lines)
            int minIndent = lines
                .Where(line => line.Trim().Length > 0)
                .Select(line => line.TakeWhile(char.IsWhiteSpace).Count())
                .DefaultIfEmpty(0)
                .Min();

            // Remove the indentation level from each line
            var trimmed = string.Join(Environment.NewLine, lines.Select(line =>
                line.Length >= minIndent ? line.Substring(minIndent) : line
            ));

            // Also trim any trailing whitespace
            return trimmed.TrimEnd();
        }
    }
}
