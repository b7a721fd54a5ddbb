/*
 * Builds and runs SQL against the CODE and CODE_SETUP tables for bonus code setup, choosing
 * columns and a CATEGORY value from a type string: PB maps to OVL, MI and PI share INC, and JUL,
 * DEC and NPA use their own name. Each method picks its statement for the Advantage repository
 * type and hands it to the IDBMS instance, which either reads a DataTable or executes a non-query.
 * Inserts and updates bind values through colon-prefixed parameters from the caller's dictionary.
 * Year and text filters are written into the statement after passing through SqlNumber or SqlText.
 * An audit insert into USERAUDIT and an access-right lookup in PASSTBL sit alongside these
 * methods.
 */
using IEpayroll.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Helpers.BonusAPS
{
    public class CodeSetupHelper
    {
        /// <summary>
        /// Returns codes for type PB from the OVL category and for type JOB from the JOB category.
        /// </summary>
        public DataTable LoadCode(IDBMS idbms, IQueryModel query, string type)
        {
            string Sql = string.Empty;
            DataTable table = new DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.Advantage:
                        if (type == "PB")
                        {
                            // RTRIM drops trailing spaces from the stored code, and callers read
                            // the result under the alias CODE_S.
                            Sql = "SELECT RTRIM(CODE) CODE_S FROM CODE WHERE CATEGORY = 'OVL'";
                        }
                        else if (type == "JOB")
                        {
                            Sql = "SELECT RTRIM(CODE) CODE_S FROM CODE WHERE CATEGORY = 'JOB'";
                        }
                        break;
                    case RepositoryType.UnKnown:
                        Sql = "";
                        break;
                }
                table = idbms.OpenTable(Sql, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return table;
        }

        /// <summary>
        /// The selected columns differ by type, so callers must read the column set that matches
        /// the type they pass. PB gets SUB_CODE and QUANTUM_NON, the JUL, DEC and NPA group gets
        /// YEAR and QUANTUM, and MI and PI get the incentive percentage and amount columns.
        /// </summary>
        public DataTable LoadCodeSetup(IDBMS idbms, IQueryModel query, string type, string year)
        {
            string Sql = string.Empty;
            DataTable table = new DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.Advantage:
                        if (type == "PB")
                        {
                            // SqlNumber turns a non-numeric year into NULL, so year "abc" yields
                            // YEAR = NULL, which matches no rows under SQL comparison rules.
                            Sql = "SELECT ID, SUB_CODE, CODE, QUANTUM, QUANTUM_NON FROM CODE_SETUP WHERE YEAR = " + SqlNumber(year) + " AND CATEGORY = 'OVL'";
                        }
                        else if (type == "JUL" || type == "DEC" || type == "NPA")
                        {
                            // Here type is one of JUL, DEC or NPA, so the category equals the type
                            // itself. The year filter is optional: with a null or empty year,
                            // every year's rows for the category are returned. With year "2023",
                            // the clause AND YEAR = 2023 is appended.
                            Sql = "SELECT ID, YEAR, CODE, QUANTUM FROM CODE_SETUP WHERE CATEGORY = '" + type + "'";
                            if (!string.IsNullOrEmpty(year))
                                Sql += " AND YEAR = " + SqlNumber(year);
                        }
                        else if (type == "MI" || type == "PI")
                        {
                            // MI and PI both read the INC category, so both types return the same
                            // rows for a given year.
                            Sql = "SELECT ID, CODE, SUB_CODE, QUANTUM, QUANTUM_NON, MI_PERCENT, MI_AMT, PI_PERCENT, PI_AMT, SUB_PROMOTED FROM CODE_SETUP WHERE YEAR = " + SqlNumber(year) + " AND CATEGORY = 'INC'";
                        }
                        break;
                    case RepositoryType.UnKnown:
                        Sql = "";
                        break;
                }
                Utilities.WriteToDebugLog("LoadCodeSetup. text:" + Sql, null);
                table = idbms.OpenTable(Sql, null, null);
            }
            catch (Exception ex)
            {
                Utilities.WriteToDebugLog("LoadCodeSetup error.", ex);
                throw ex;
            }
            return table;
        }

        /// <summary>
        /// Copies one year's rows of a category into the next year with a single INSERT ... SELECT.
        /// For example, rows stored for year 2023 are written again as 2024. Returns the row count
        /// that ExecuteNonQuery reports.
        /// </summary>
        public int InsertBaseOnLastYearCode(IDBMS idbms, IQueryModel query, string type, string year)
        {
            string Sql = string.Empty;
            string field = string.Empty, new_year_field = string.Empty, table_type = string.Empty;
            int result = 0;
            try
            {
                if (type == "PB")
                {
                    // field and new_year_field must list the same columns in the same order. Only
                    // the first entry differs, with YEAR +1 replacing YEAR, so each selected value
                    // lands in its matching column.
                    field = "YEAR, CODE, SUB_CODE, CATEGORY, QUANTUM, QUANTUM_NON";
                    new_year_field = "YEAR +1, CODE, SUB_CODE, CATEGORY, QUANTUM, QUANTUM_NON";
                    table_type = "OVL";
                }
                else if (type == "JUL" || type == "DEC" || type == "NPA")
                {
                    field = "YEAR, CODE, CATEGORY, QUANTUM";
                    new_year_field = "YEAR +1, CODE, CATEGORY, QUANTUM";
                    // JUL, DEC and NPA keep their own name as the category, unlike PB and MI/PI,
                    // which map to OVL and INC.
                    table_type = type;
                }
                else if (type == "MI" || type == "PI")
                {
                    field = "YEAR, CODE, SUB_CODE, CATEGORY, QUANTUM, QUANTUM_NON, MI_PERCENT, MI_AMT, PI_PERCENT, PI_AMT, SUB_PROMOTED";
                    new_year_field = "YEAR +1, CODE, SUB_CODE, CATEGORY, QUANTUM, QUANTUM_NON, MI_PERCENT, MI_AMT, PI_PERCENT, PI_AMT, SUB_PROMOTED";
                    table_type = "INC";
                }
                switch (idbms.DBMSType)
                {
                    case RepositoryType.Advantage:
                        Sql = "INSERT INTO CODE_SETUP(" + field + ") SELECT " + new_year_field + " FROM CODE_SETUP WHERE CATEGORY = '" + table_type + "' AND YEAR = " + SqlNumber(year);
                        break;
                    case RepositoryType.UnKnown:
                        Sql = "";
                        break;
                }
                Utilities.WriteToDebugLog("InsertBaseOnLastYearCode. text:" + Sql, null);
                result = idbms.ExecuteNonQuery(Sql, null);
            }
            catch (Exception ex)
            {
                Utilities.WriteToDebugLog("InsertBaseOnLastYearCode error.", ex);
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Inserts one row through named parameters, so param must carry a value for each
        /// placeholder listed for the chosen type. This includes :category, which comes from the
        /// caller rather than being derived from type. Only PB and MI/PI have column lists here.
        /// </summary>
        public int InsertCodeSetup(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param)
        {
            string Sql = string.Empty;
            string field = string.Empty, parameter = string.Empty;
            int result = 0;
            try
            {
                if (type == "PB")
                {
                    field = "YEAR, CODE, SUB_CODE, CATEGORY, QUANTUM, QUANTUM_NON";
                    parameter = ":year, :code, :sub_code, :category, :quantum, :quantum_non";
                }
                else if (type == "MI" || type == "PI")
                {
                    field = "YEAR, CODE, SUB_CODE, CATEGORY, QUANTUM, QUANTUM_NON, MI_PERCENT, MI_AMT, PI_PERCENT, PI_AMT, SUB_PROMOTED";
                    parameter = ":year, :code, :sub_code, :category, :quantum, :quantum_non, :mip, :mia, :pip, :pia, :sub_promoted";
                }
                switch (idbms.DBMSType)
                {
                    case RepositoryType.Advantage:
                        Sql = "INSERT INTO CODE_SETUP(" + field + ") VALUES (" + parameter + ")";
                        break;
                    case RepositoryType.UnKnown:
                        Sql = "";
                        break;
                }
                result = idbms.ExecuteNonQuery(Sql, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Changes the single row whose ID equals :id, so param must include id along with the
        /// fields for the type. JUL, DEC and NPA rows can change only QUANTUM. PB and MI/PI rows
        /// can also change CODE, SUB_CODE and, for MI/PI, the incentive columns.
        /// </summary>
        public int UpdateCodeSetup(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param)
        {
            string Sql = string.Empty;
            string field = string.Empty;
            int result = 0;
            try
            {
                if (type == "PB")
                {
                    field = "CODE = :code, SUB_CODE = :sub_code, QUANTUM = :quantum, QUANTUM_NON = :quantum_non";
                }
                else if (type == "JUL" || type == "DEC" || type == "NPA")
                {
                    field = "QUANTUM = :quantum";
                }
                else if (type == "MI" || type == "PI")
                {
                    field = "CODE = :code, SUB_CODE = :sub_code, QUANTUM = :quantum, QUANTUM_NON = :quantum_non, MI_PERCENT = :mip, MI_AMT = :mia, PI_PERCENT = :pip, PI_AMT = :pia, SUB_PROMOTED = :sub_promoted";
                }
                switch (idbms.DBMSType)
                {
                    case RepositoryType.Advantage:
                        Sql = "UPDATE CODE_SETUP SET " + field + " WHERE ID = :id";
                        break;
                    case RepositoryType.UnKnown:
                        Sql = "";
                        break;
                }
                result = idbms.ExecuteNonQuery(Sql, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Writes one audit row per call to USERAUDIT, and the param keys must match the
        /// placeholder names. Note that :creation_time binds to the CREATION_TIMES column.
        /// </summary>
        public int InsertAuditCodeSetup(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            string Sql = string.Empty;
            int result = 0;
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.Advantage:
                        Sql = "INSERT INTO USERAUDIT(FIELD_NAME,OLD_VALUE,NEW_VALUE,CREATION_DATE,USERID,CREATION_TIMES,OPERATION,SALARY_FIELD,TABLE_NAME) VALUES (:field_name,:old_value,:new_value,:creation_date,:userid,:creation_time,:operation,:salary_field,:table_name)";
                        break;
                    case RepositoryType.UnKnown:
                        Sql = "";
                        break;
                }
                // The statement and parameter values are logged before execution, so a failing
                // insert leaves the values it tried in the debug log next to the error entry.
                Utilities.WriteToDebugLog("InsertAuditCodeSetup. text:" + Sql + ". Param:" + Utilities.ConvertDictToString(param), null);
                result = idbms.ExecuteNonQuery(Sql, param);
            }
            catch (Exception ex)
            {
                Utilities.WriteToDebugLog("InsertAuditCodeSetup error.", ex);
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Fetches all PASSTBL columns for the given menu and for the user ID taken from
        /// query.cUserID. An empty table means no row exists for that pair.
        /// </summary>
        public DataTable LoadAccessRight(IDBMS idbms, IQueryModel query, string menu)
        {
            string Sql = string.Empty;
            DataTable table = new DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.Advantage:
                        Sql = "SELECT * FROM PASSTBL WHERE MENU = '" + SqlText(menu) + "' AND ID = '" + SqlText(query.cUserID) + "'";
                        break;
                    case RepositoryType.UnKnown:
                        Sql = "";
                        break;
                }
                table = idbms.OpenTable(Sql, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return table;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Convert.ToString turns null into an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Writes into the statement only values that parse as an int, reformatted by int.ToString;
        /// for example, " 2024" becomes 2024. Anything else, including null or empty input, becomes
        /// the SQL keyword NULL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
