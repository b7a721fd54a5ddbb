/*
 * Builds a parameterized UPDATE for one table from a DataTable's columns, and runs a statement
 * with its parameters through DbConnect. GenerateParameterizedUpdateScript only produces the text
 * and placeholder parameters. UpdateSqlScript turns parameters into the name/value dictionary
 * DbConnect takes, rewrites the "@" markers and executes the statement inside dbconn.dbTrans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class SqlGenerator
    {
        public static (string sql, SqlParameter[] parameters) GenerateParameterizedUpdateScript(DataTable dataTable, string tableName, string keyColumn)
        {
            var sql = new System.Text.StringBuilder();
            sql.AppendLine($"UPDATE {tableName}");
            sql.AppendLine("SET");

            var parameters = new SqlParameter[dataTable.Columns.Count];
            int paramIndex = 0;

            foreach (DataColumn column in dataTable.Columns)
            {
                if (column.ColumnName != keyColumn)
                {
                    string paramName = $"@param_{paramIndex}";
                    parameters[paramIndex] = new SqlParameter(paramName, System.DBNull.Value);

                    sql.AppendLine($"    {column.ColumnName} = {paramName},");

                    paramIndex++;
                }
            }

            // Drops the trailing comma and line break left by the last SET entry.
            sql.Length -= System.Environment.NewLine.Length + 1;

            sql.AppendLine();
            string keyParamName = $"@param_{paramIndex}";
            // The array was sized to Columns.Count, and this trims or grows it to hold exactly the
            // SET parameters plus the key. If keyColumn is not among the columns, the array grows
            // by one.
            Array.Resize(ref parameters, paramIndex + 1);
            parameters[paramIndex] = new SqlParameter(keyParamName, System.DBNull.Value);
            sql.AppendLine($"WHERE {keyColumn} = {keyParamName}");


            return (sql.ToString(), parameters);
        }

        public void UpdateSqlScript(string sql, SqlParameter[] parameters, DbConnect dbconn)
        {
            if (string.IsNullOrEmpty(sql))
                throw new ArgumentException("SQL script cannot be null or empty", nameof(sql));

            if (dbconn == null)
                throw new ArgumentNullException(nameof(dbconn), "DbConnect object cannot be null");

           
            // ToDictionary throws if two parameters share a name, or if parameters is null.
            Dictionary<string, object> paramDict = parameters.ToDictionary(p => p.ParameterName, p => p.Value);

            
            sql = sql.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, paramDict);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                paramDict = null; 
            }
        }
    }
}
