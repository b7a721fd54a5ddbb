using System;
using System.Data;
using System.Reflection;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Helpers;

namespace Lorrerex.Solution.Shared.Tokens
{
    /// <summary>
    /// Turns a module's CFG_PARAM rows (CODE, VALUE1, VALUE2 ...) into its token: a property
    /// tagged [Token(code, n)] takes VALUE&lt;n&gt; of the row whose CODE is code. Settings with no row
    /// (or no such column) keep the token's defaults.
    /// </summary>
    public static class TokenHelper
    {
        public static T ToToken<T>(this DataTable table) where T : new()
        {
            T token = new T();
            if (table == null) return token;
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                TokenAttribute attribute = (TokenAttribute)Attribute.GetCustomAttribute(property, typeof(TokenAttribute));
                if (attribute == null || !property.CanWrite) continue;
                string column = "VALUE" + attribute.Index;
                if (!table.Columns.Contains(column) || !table.Columns.Contains("CODE")) continue;
                foreach (DataRow row in table.Rows)
                {
                    if (!string.Equals(Convert.ToString(row["CODE"]).Trim(), attribute.Code, StringComparison.OrdinalIgnoreCase)) continue;
                    if (row[column] != DBNull.Value)
                        property.SetValue(token, EntityHelper.ChangeType(row[column], property.PropertyType), null);
                    break;
                }
            }
            return token;
        }
    }
}
