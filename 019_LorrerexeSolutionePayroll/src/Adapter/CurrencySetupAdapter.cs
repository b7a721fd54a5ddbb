/*
 * Reads and writes exchange-rate rows in the EXRATE table through a DbConnect that the caller
 * owns, and passes the same connection and transaction flag into every call. The read methods
 * quote each filter value with EscapeSqlValue and build the SQL text from it. They load the result
 * into the connection's dataset under the name temp_exrate and hand that table back through the
 * ref argument. The write methods either delete rows by currency pair and period, or let DbConnect
 * build insert and update statements from column dictionaries. Each method copies DbConn.ErrMsg
 * into ErrMsg when the connection reports a failure.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// An instance keeps only the last SQL text, the last result and the last error; the connection
    /// it works on always comes from the caller.
    /// </summary>
    public class CurrencySetupAdapter
    {
        #region declaration

        /// <summary>
        /// Set from DbConn.ErrMsg when a call fails and never cleared on success, so a message from
        /// an earlier call can remain.
        /// </summary>
        private string sErrMsg;
        private bool _bResult;
        /// <summary>
        /// Holds the text of the last statement a method built; each read or delete overwrites it.
        /// </summary>
        private string _sSQL;
        private string _COMPANYCODE;

        #endregion
        #region properties
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        protected bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }

        protected string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }


        protected string sCompanyCode
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }

        #endregion

        /// <summary>
        /// Doubles every single quote so the value stays inside the quoted SQL literal it is placed
        /// in. For example, O'Neil becomes O''Neil. Null stays null, and string concatenation then
        /// adds it as empty text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Loads the rates for one source and target currency over a period range, and BETWEEN
        /// includes both ends. Returns the OpenTable result. dt is replaced only when temp_exrate
        /// exists and has rows, so on an empty result the caller's table, possibly null, is left as
        /// it was.
        /// </summary>
        public bool GetAllCurRate(ref DbConnect DbConn, bool bWithTrans, CurSetupItem item, ref DataTable dt, string customize_company = null)
        {

            // The company value is trimmed and upper-cased before the comparison, so " aapc "
            // takes this branch and gets the plain EXRATE columns. Every other value, and null,
            // gets an extra empty BOOK_RATE column.
            if (customize_company != null && customize_company.Trim().ToUpper() == "AAPC")
                sSQL = "SELECT * FROM EXRATE WHERE PERIOD BETWEEN '" + EscapeSqlValue(item.FROMPERIOD) + "' AND '" + EscapeSqlValue(item.TOPERIOD) + "' AND CURR ='" + EscapeSqlValue(item.SOURCECUR) + "' AND EXCODE='" + EscapeSqlValue(item.TARGETCUR) + "'";
            else
                sSQL = "SELECT *, '' BOOK_RATE FROM EXRATE WHERE PERIOD BETWEEN '" + EscapeSqlValue(item.FROMPERIOD) + "' AND '" + EscapeSqlValue(item.TOPERIOD) + "' AND CURR ='" + EscapeSqlValue(item.SOURCECUR) + "' AND EXCODE='" + EscapeSqlValue(item.TARGETCUR) + "'";

            // Every read in this class loads under the same name, temp_exrate, in the connection's
            // dataset.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "temp_exrate");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["temp_exrate"] != null && DbConn.dbDataSet.Tables["temp_exrate"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["temp_exrate"];
            }
            return bResult;
        }

        /// <summary>
        /// Uses the same filter as GetAllCurRate plus a single ID. The int is written with ToString
        /// and needs no quoting, and the result has no BOOK_RATE column.
        /// </summary>
        public bool GetAllCurRateByID(ref DbConnect DbConn, bool bWithTrans, CurSetupItem item, ref DataTable dt, int ID)
        {

            sSQL = "SELECT * FROM EXRATE WHERE PERIOD BETWEEN '" + EscapeSqlValue(item.FROMPERIOD) + "' AND '" + EscapeSqlValue(item.TOPERIOD) + "' AND CURR ='" + EscapeSqlValue(item.SOURCECUR) + "' AND EXCODE='" + EscapeSqlValue(item.TARGETCUR) + "' AND ID='" + ID.ToString() + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "temp_exrate");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["temp_exrate"] != null && DbConn.dbDataSet.Tables["temp_exrate"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["temp_exrate"];
            }
            return bResult;
        }

        public bool GetAllCurRateIndo(ref DbConnect DbConn, bool bWithTrans, CurSetupItem item, ref DataTable dt)
        {

            // EX_RATE is cast to DECIMAL(20,8), which SQL Server rounds to eight decimal places,
            // so 1.234567891 arrives as 1.23456789. An empty BOOK_RATE column is added as in the
            // non-AAPC branch of GetAllCurRate.
            sSQL = "SELECT PERIOD,CAST(EX_RATE AS DECIMAL(20,8)) EX_RATE,CURR,EXCODE,ID, '' BOOK_RATE FROM EXRATE WHERE PERIOD BETWEEN '" + EscapeSqlValue(item.FROMPERIOD) + "' AND '" + EscapeSqlValue(item.TOPERIOD) + "' AND CURR ='" + EscapeSqlValue(item.SOURCECUR) + "' AND EXCODE='" + EscapeSqlValue(item.TARGETCUR) + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "temp_exrate");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["temp_exrate"] != null && DbConn.dbDataSet.Tables["temp_exrate"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["temp_exrate"];
            }
            return bResult;
        }

        /// <summary>
        /// The matching IDs are ordered from highest to lowest, so the first row holds the highest
        /// ID for that pair and period. id starts at 0 and is returned as it stands whether or not
        /// the call succeeds.
        /// </summary>
        public int GetLatestIDBYPeriodSourceAndTargetCurrency(ref DbConnect DbConn, bool bWithTrans ,string Period, string SOURCECUR, string TARGETCUR)
        {

            int id = 0;
            sSQL = "SELECT ID FROM EXRATE WHERE  CURR = '" + EscapeSqlValue(SOURCECUR) + "' AND EXCODE = '" + EscapeSqlValue(TARGETCUR) + "' AND PERIOD = '" + EscapeSqlValue(Period) + "' Order by ID DESC";

            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref id);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return id;
            }
            return id;
        }

        /// <summary>
        /// Deletes every row for that currency pair and period except the one with the given ID.
        /// Given the ID from GetLatestIDBYPeriodSourceAndTargetCurrency, it leaves only the newest
        /// row. An ID that matches no row deletes them all.
        /// </summary>
        public bool DeleteRestIDBYPeriodSourceAndTargetCurrency(ref DbConnect DbConn, bool bWithTrans , string Period, string SOURCECUR, string TARGETCUR, int ID)
        {
            
            sSQL = "DELETE FROM EXRATE WHERE  CURR ='" + EscapeSqlValue(SOURCECUR) + "' AND EXCODE='" + EscapeSqlValue(TARGETCUR) + "' AND PERIOD='" + EscapeSqlValue(Period) + "' AND ID <> '" + ID.ToString() + "'";

            bResult = DbConn.ExecuteNonQuery(sSQL,bWithTrans);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool GetAllCurRateByIDIndo(ref DbConnect DbConn, bool bWithTrans, CurSetupItem item, ref DataTable dt, int ID)
        {

            // Works like GetAllCurRateByID, but selects fixed columns with EX_RATE cast to
            // DECIMAL(20,8) and adds no BOOK_RATE column.
            sSQL = "SELECT PERIOD,CAST(EX_RATE AS DECIMAL(20,8)) EX_RATE,CURR,EXCODE,ID FROM EXRATE WHERE PERIOD BETWEEN '" + EscapeSqlValue(item.FROMPERIOD) + "' AND '" + EscapeSqlValue(item.TOPERIOD) + "' AND CURR ='" + EscapeSqlValue(item.SOURCECUR) + "' AND EXCODE='" + EscapeSqlValue(item.TARGETCUR) + "' AND ID='" + ID.ToString() + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "temp_exrate");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["temp_exrate"] != null && DbConn.dbDataSet.Tables["temp_exrate"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["temp_exrate"];
            }
            return bResult;
        }

        /// <summary>
        /// Insert into the EXRATE Table
        /// </summary>
        public bool InsertCurrencySetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Builds the INSERT text and its parameter values from the one param dictionary, so
            // the values travel as parameters rather than being pasted into the SQL. The local
            // bResult hides the class property, which this method leaves unchanged.
            string strSQLCommand = DbConn.PrepareInsertStatement("EXRATE", param);

            Dictionary<string, object> nameValues = DbConn.GetParamDictionary(param);
            bool bResult = DbConn.ExecuteNonQuery(strSQLCommand, bWithTrans, nameValues);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Update the EXRATE Table
        /// </summary>
        public bool UpdateCurrencySetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // The columns to set come from param and the rows to change from condition. Both
            // dictionaries, together with DbConn.ConditionText read after the statement is
            // prepared, supply the parameter values. As in the insert, the local bResult leaves
            // the class property unchanged.
            string strSQLCommand = DbConn.PrepareUpdateStatement("EXRATE", param, condition);

            Dictionary<string, object> nameValues = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQLCommand, bWithTrans, nameValues);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
    }
}
