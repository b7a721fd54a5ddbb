using System;
using System.Collections.Generic;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// A GL output expression (the FILENAME parameter, a FLOGIC template value): parts joined by the
    /// separator "+", e.g. "GL+[COM.CODE.DESC]+[DATE.yyyyMMdd]+.txt". A part holds its groups in
    /// brackets; a group is a value (a column name, COM/DATE/CODE/NNN/category reference or plain
    /// text) or conditions "FIELD=KEY:VALUE,KEY:VALUE" (several joined by ";"): the row's FIELD value
    /// picks the VALUE, a column name or text. The callers replace each part by what it resolves to
    /// and drop the separators at the end.
    /// </summary>
    public class GLOutputExpression : List<GLOutputSplitExpression>
    {
        public const string Separator = "+";

        public GLOutputExpression(string expression)
        {
            foreach (string part in SplitOutside(expression ?? string.Empty, Separator[0]))
            {
                if (part.Length > 0)
                    Add(new GLOutputSplitExpression(part));
            }
        }

        public string GetSeparator()
        {
            return Separator;
        }

        /// <summary>
        /// The text split at the separator, leaving separators inside brackets alone.
        /// </summary>
        internal static List<string> SplitOutside(string text, char separator)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            int depth = 0;
            foreach (char c in text)
            {
                if (c == '[') depth++;
                else if (c == ']' && depth > 0) depth--;
                if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Length = 0;
                }
                else
                    current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }
    }

    /// <summary>
    /// One part of an expression, with its bracketed groups.
    /// </summary>
    public class GLOutputSplitExpression : List<GLOutputSplitExpressionGroup>
    {
        private readonly string splitExpression;

        public GLOutputSplitExpression(string splitExpression)
        {
            this.splitExpression = splitExpression;
            int start = splitExpression.IndexOf('[');
            while (start >= 0)
            {
                int end = splitExpression.IndexOf(']', start + 1);
                if (end < 0) break;
                Add(new GLOutputSplitExpressionGroup(splitExpression, splitExpression.Substring(start + 1, end - start - 1)));
                start = splitExpression.IndexOf('[', end + 1);
            }
        }

        public string GetSplitExpression()
        {
            return splitExpression;
        }
    }

    /// <summary>
    /// One bracketed group of a part, with the conditions it holds (none for a plain value).
    /// </summary>
    public class GLOutputSplitExpressionGroup : List<GLOutputCondition>
    {
        private readonly string splitExpression;
        private readonly string value;

        public GLOutputSplitExpressionGroup(string splitExpression, string value)
        {
            this.splitExpression = splitExpression;
            this.value = value;
            foreach (string condition in value.Split(';'))
            {
                int eq = condition.IndexOf('=');
                if (eq <= 0 || condition.IndexOf(':', eq) < 0) continue;
                GLOutputCondition item = new GLOutputCondition { FieldName = condition.Substring(0, eq).Trim() };
                foreach (string pair in condition.Substring(eq + 1).Split(','))
                {
                    int colon = pair.IndexOf(':');
                    if (colon < 0) continue;
                    item.KeyValues[pair.Substring(0, colon).Trim()] = pair.Substring(colon + 1).Trim();
                }
                Add(item);
            }
        }

        /// <summary>
        /// The part the group stands in.
        /// </summary>
        public string GetSplitExpressionGroup()
        {
            return splitExpression;
        }

        public string GetPrefix()
        {
            return "[";
        }

        public string GetSuffix()
        {
            return "]";
        }

        /// <summary>
        /// The group's text inside its brackets.
        /// </summary>
        public string GetActualGroupExpressionValue()
        {
            return value;
        }
    }

    /// <summary>
    /// A condition of a group: the row's FieldName value picks, by key, a column name or text.
    /// </summary>
    public class GLOutputCondition
    {
        public string FieldName { get; set; }

        public Dictionary<string, object> KeyValues { get; } = new Dictionary<string, object>();
    }
}
