/*
 * Adapter methods that build SQL text, run it through a DbConnect, and report the outcome through
 * the shared bResult, ErrMsg and sSQL members. Insert and update first let DbConnect prepare a
 * parameterised statement, then EncryptionField rewrites listed placeholders in sSQL with
 * encrypted literals before the parameter dictionary is built and the statement runs. For a fixed
 * set of four tables, writes can be followed by ProcessIsDirtyIndicator on the same connection.
 * The lookup and validation queries concatenate escaped values into SQL and return rows through
 * ref DataTables, DropDownLists or the DbConn dataset.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Misc;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Class.Common;
using Lorrerex.PayrollCore;
using System.Data.SqlTypes;
using Lorrerex.eSolution.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CommonAdapter
    {
        /// <summary>
        /// Set only when a DbConnect call fails, copied from DbConn.ErrMsg, so after a later
        /// success it can still hold an earlier message.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        /// <summary>
        /// Holds the result of the last DbConnect call each method makes, and is what most methods
        /// return.
        /// </summary>
        protected bool _bResult;
        public bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }
        /// <summary>
        /// Holds the SQL most recently built, and EncryptionField edits it in place, so it must be
        /// assigned before that method runs.
        /// </summary>
        protected string _sSQL;
        public string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }
       

        #region Methods related to Database Manipulation
        /// <summary>
        /// Replaces a placeholder made of DbConn.ParamSyntax plus a field name in sSQL with the
        /// encrypted value of that field from param, so those values go into the statement as
        /// literals. With tablename IR8A_ADJ the IR8A names are used; a blank tablename uses the
        /// other list; any other table name changes nothing. Only keys present in param are
        /// touched.
        /// </summary>
        private void EncryptionField(DbConnect DbConn, Dictionary<string, object> param, string tablename)
        {
            string[] empMarstats = { "DIRECTOR_FEE", "LAST_SALARY", "AMOUNT_TAX_CLEAR", "MAIL_ADDR1", "CPFOWWAGE", "OWCPFEMPER", "OWCPFEMPEE", "CPFAWWAGE", "AWCPFEMPER", "AWCPFEMPEE" };

            // PROFIT_AFTER_2003 and PROFIT_BEFORE_2003 come before PROFIT, so their placeholders
            // are replaced before the shorter name, a prefix of both, is searched for.
            string[] ir8aFields = { "BONUS", "GROSSWAGE", "ENTERAMT", "TRANSAMT", "OTHERAMT", "FUNDAMT", "NSPAMT", "GRATUITYAMT", "RETIREAMT", "PENSIONAMT", "COMMISSIONAMT", "TOTAL", "VALUEINKIND", "DIRECTORFEE", "VARIANCE", "CPFEE", "FOOD", "PAYMENT_IN_LIEU", "LEAVEPAY", "VOLEMPEE", "VOLEMPER", "MOSQ", "GRATUITY1", "GRATUITY2", "GRATUITY3", "GRATUITY4", "GRATUITY5", "OTHER_FUND", "PROFIT_AFTER_2003", "PROFIT_BEFORE_2003", "PROFIT", "LIPD" };

            if (!string.IsNullOrEmpty(tablename))
            {
                switch (tablename)
                {
                    case "IR8A_ADJ":
                        foreach (string s in ir8aFields)
                        {
                            if (param.ContainsKey(s))
                            {
                                // The placeholder text is used as a regular expression pattern
                                // here. Commas are stripped before encryption, so "1,234.50" is
                                // encrypted as "1234.50".
                                sSQL = Regex.Replace(sSQL, DbConn.ParamSyntax + s, Query.Encrypt(param[s].ToString().Replace(",", ""), PayrollSession.IsEncrypt));
                            }
                        }
                        break;
                }
            }
            else
            {
                foreach (string s in empMarstats)
                {
                    if (param.ContainsKey(s))
                    {
                        // MAIL_ADDR1 goes through Encrypt_Audit and keeps its commas; every other
                        // name in this list is comma-stripped and passed to Encrypt.
                        if (s == "MAIL_ADDR1")
                        {
                            sSQL = sSQL.Replace(DbConn.ParamSyntax + s, Query.Encrypt_Audit(param[s].ToString(), PayrollSession.IsEncrypt));
                        }
                        else
                        {
                            sSQL = sSQL.Replace(DbConn.ParamSyntax + s, Query.Encrypt(param[s].ToString().Replace(",", ""), PayrollSession.IsEncrypt));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Prepare, encrypt, then build parameters: EncryptionField needs the prepared sSQL, and
        /// the parameter dictionary is built only after the placeholders have been rewritten. The
        /// optional company, year, employee and batch values are only forwarded to
        /// ProcessIsDirtyIndicator.
        /// </summary>
        public bool InsertTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param, string CompanyCode = "", string Year = "", string EmpCode = "", string BatchIndicator = "")
        {
            sSQL = DbConn.PrepareInsertStatement(sDbTblName, param);
            EncryptionField(DbConn, param, sDbTblName);
            Dictionary<string, object> parms = DbConn.GetParamDictionary(param);
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, parms);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The indicator call runs only after a successful insert, only when CompanyCode is
            // non-empty, and only for these four tables. Its outcome does not change the value
            // returned.
            if (CompanyCode != string.Empty && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
                ProcessIsDirtyIndicator(CompanyCode, Year, EmpCode, BatchIndicator, bWithTrans, DbConn);

            return bResult;
        }
        /// <summary>
        /// Same prepare, encrypt, execute order as InsertTable, with the condition dictionary and
        /// DbConn.ConditionText added to the parameters. For the four listed tables, a whole-table
        /// checksum taken before and after the update decides whether ProcessIsDirtyIndicator runs.
        /// </summary>
        public bool UpdateTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param,
            Dictionary<String, object> condition, string CompanyCode = "", string Year = "", string EmpCode = "", string BatchIndicator = "")
        {
            // Both checksums default to 0, so when no checksum is read the two values match and
            // the indicator is skipped.
            long beforeChecksumValue = 0;
            long afterChecksumValue = 0;
            DataTable dtChecksum = new DataTable();

            if (CompanyCode != string.Empty && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
            {
                // CHECKSUM_AGG over BINARY_CHECKSUM(*) folds every row of the table into one
                // number. It returns NULL when the table is empty, which the code below maps to 0.
                string queryChecksumValue = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM " + sDbTblName + " WITH (NOLOCK)";
                if (DbConn.FillTable(queryChecksumValue, bWithTrans, ref dtChecksum))
                {
                    if (dtChecksum.Rows[0][0].ToString() == "")
                        beforeChecksumValue = 0;
                    else
                        beforeChecksumValue = Convert.ToInt64(dtChecksum.Rows[0][0]);
                }
            }

            sSQL = DbConn.PrepareUpdateStatement(sDbTblName, param, condition);
            EncryptionField(DbConn, param, sDbTblName);
            Dictionary<string, object> parms = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, parms);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Repeats the same checksum after a successful update. If the update wrote values
            // identical to the old ones, the two numbers usually match and no indicator call is
            // made.
            if (CompanyCode != string.Empty && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
            {
                string queryChecksumValue = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM " + sDbTblName + " WITH (NOLOCK)";
                if (DbConn.FillTable(queryChecksumValue, bWithTrans, ref dtChecksum))
                {
                    if (dtChecksum.Rows[0][0].ToString() == "")
                        afterChecksumValue = 0;
                    else
                        afterChecksumValue = Convert.ToInt64(dtChecksum.Rows[0][0]);
                }
            }

            // Example: before 12345, after 12345 means no call; before 12345, after 67890 calls
            // ProcessIsDirtyIndicator. For a table outside the list both values stay 0, so it
            // never fires.
            if (CompanyCode != string.Empty && beforeChecksumValue != afterChecksumValue)
            {
                ProcessIsDirtyIndicator(CompanyCode, Year, EmpCode, BatchIndicator, bWithTrans, DbConn);
            }
            return bResult;
        }
        /// <summary>
        /// Deletes the rows matched by param, which acts as the condition. Unlike insert and
        /// update, no fields are encrypted and no indicator is processed.
        /// </summary>
        public bool DeleteTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param)
        {
            sSQL = DbConn.PrepareDeleteStatement(sDbTblName, param);
            Dictionary<string, object> parms = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, parms);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        #endregion

        #region  Common Method

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, which adds nothing when concatenated.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns 366 for a leap year and 365 otherwise, e.g. "2024" gives 366 and "2023" gives
        /// 365. The year must parse as an Int16, or Convert throws.
        /// </summary>
        public static int CalendarDays(string year)
        {
            int isCalendarDaysForYear = 0;
            if (DateTime.IsLeapYear(Convert.ToInt16(year)))
            {
                isCalendarDaysForYear = 366;
            }
            else
            {
                isCalendarDaysForYear = 365;
            }
            return isCalendarDaysForYear;
        }
        /// <summary>
        /// Fills the list with the twelve periods of one year as yyyyMM, e.g. 2023 gives "202301"
        /// through "202312". A blank item is then put at index 0, leaving 13 items.
        /// </summary>
        public static void BindOneYearPeriod(int iyear, DropDownList ddlPeriod)
        {
            ddlPeriod.Items.Clear();
            int month = 12;
            for (month = 1; month <= 12; month++)
            {
                ListItem li = new ListItem();
                li.Value = iyear.ToString() + month.ToString().PadLeft(2, '0');
                li.Text = iyear.ToString() + month.ToString().PadLeft(2, '0');
                ddlPeriod.Items.Add(li);
            }
            ddlPeriod.DataBind();
            ddlPeriod.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Loads the year's allowance codes into the dataset table "tempAllow_IRAS" and fills both
        /// drop-downs with the same items. The lists are cleared only after the query succeeds, so
        /// on failure they keep their old items.
        /// </summary>
        public bool GetAllowanceLookup(ref DbConnect DbConn, bool bWithTrans, string year, System.Web.UI.WebControls.DropDownList ddlNsp1, System.Web.UI.WebControls.DropDownList ddlNsp2)
        {
            sSQL = "SELECT RTRIM(ALLOW_CODE)ALLOW_CODE,RTRIM([DESC])[DESC] FROM ALLOWNCE WHERE [YEAR]='" + SqlLiteral(year) + "' ORDER BY [DESC]";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempAllow_IRAS");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            ddlNsp2.Items.Clear();
            ddlNsp1.Items.Clear();

            List<ALLOW> allowances = new List<ALLOW>();
            foreach (DataRow dr in DbConn.dbDataSet.Tables["tempAllow_IRAS"].Rows)
            {
                ALLOW objAllow = new ALLOW();
                objAllow.CODE = dr["ALLOW_CODE"].ToString();
                objAllow.DESCRIPTION = dr["DESC"].ToString();
                allowances.Add(objAllow);
            }
            foreach (ALLOW objAllow in allowances)
            {
                // Pads the code to 12 characters with non-breaking spaces so descriptions line up
                // when rendered in HTML, where ordinary spaces would collapse. E.g. "TRANS"
                // becomes "TRANS" plus seven padding characters, then "|Transport". PadRight(0)
                // leaves the description unchanged.
                string displayItem = string.Format("{0}|{1}", objAllow.CODE.PadRight(12, '\xa0'), objAllow.DESCRIPTION.PadRight(0, '\xa0'));
                ddlNsp1.Items.Add(new System.Web.UI.WebControls.ListItem(displayItem, objAllow.CODE.ToString()));
                ddlNsp2.Items.Add(new System.Web.UI.WebControls.ListItem(displayItem, objAllow.CODE.ToString()));
            }
            return bResult;

        }
        /// <summary>
        /// Replaces the caller's table with a new one holding every IR8APARA row for the year. The
        /// year is an int, so it needs no quote escaping.
        /// </summary>
        public bool GetPreviousParameterSetting(ref DbConnect dbconn, bool bWithTrans, int year, ref DataTable dt)
        {
            dt = new DataTable();
            sSQL = "SELECT * FROM IR8APARA WHERE [YEAR]='" + year.ToString() + "'";
            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// Same as the year-only overload, further limited to rows whose CO_REG matches the given
        /// value.
        /// </summary>
        public bool GetPreviousParameterSetting(ref DbConnect dbconn, bool bWithTrans, int year, string UEN, ref DataTable dt)
        {
            dt = new DataTable();
            sSQL = "SELECT * FROM IR8APARA WHERE [YEAR]='" + year.ToString() + "' AND CO_REG='" + SqlLiteral(UEN) + "'";
            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// Reads the YEAR column as an int scalar. IsInsert becomes true only when the value read
        /// back is 0. It starts false, so a failed query leaves it false.
        /// </summary>
        public bool CheckIR8AParam(ref DbConnect DbConn, bool bWithTrans, string year, ref bool IsInsert)
        {
            int IRas = 0;
            IsInsert = false;
            sSQL = "SELECT [YEAR] FROM IR8APARA WHERE [YEAR]='" + SqlLiteral(year) + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref IRas);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (IRas == 0)
            {
                IsInsert = true;
            }
            return bResult;

        }
        /// <summary>
        /// Same check as above, limited to the matching CO_REG.
        /// </summary>
        public bool CheckIR8AParam(ref DbConnect DbConn, bool bWithTrans, string year, string UEN, ref bool IsInsert)
        {
            int IRas = 0;
            IsInsert = false;
            sSQL = "SELECT [YEAR] FROM IR8APARA WHERE [YEAR]='" + SqlLiteral(year) + "' AND CO_REG='" + SqlLiteral(UEN) + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref IRas);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (IRas == 0)
            {
                IsInsert = true;
            }
            return bResult;

        }
        /// <summary>
        /// Same check as above, limited to the matching COMPANY_CODE instead of CO_REG.
        /// </summary>
        public bool CheckIR8AParamByCompanyCode(ref DbConnect DbConn, bool bWithTrans, string year, string CompanyCode, ref bool IsInsert)
        {
            int IRas = 0;
            IsInsert = false;
            sSQL = "SELECT [YEAR] FROM IR8APARA WHERE [YEAR]='" + SqlLiteral(year) + "' AND COMPANY_CODE='" + SqlLiteral(CompanyCode) + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref IRas);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (IRas == 0)
            {
                IsInsert = true;
            }
            return bResult;

        }
        /// <summary>
        /// Supp is reset to "" first, so a caller never sees the value it passed in. It is then
        /// filled from PAID_1997_1998 for the year.
        /// </summary>
        public bool CheckSupplementary(ref DbConnect DbConn, bool bWithTrans, string year, ref string Supp)
        {
            Supp = "";
            sSQL = "SELECT [PAID_1997_1998] FROM IR8APARA WHERE [YEAR]='" + SqlLiteral(year) + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref Supp);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// Same lookup as CheckSupplementary, further limited to the matching CO_REG.
        /// </summary>
        public bool CheckSupplementaryByRCB(ref DbConnect DbConn, bool bWithTrans, string Rcb, string year, ref string Supp)
        {
            Supp = "";
            sSQL = "SELECT [PAID_1997_1998] FROM IR8APARA WHERE CO_REG='" + SqlLiteral(Rcb) + "' AND [YEAR]='" + SqlLiteral(year) + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref Supp);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// Returns the distinct IS_TAX values for the year that fall outside the listed set. Any
        /// row in dt therefore marks an unlisted value. The caller's table is filled as passed, not
        /// replaced.
        /// </summary>
        public bool CheckValidAllowanceTextLine(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            sSQL = "SELECT DISTINCT IS_TAX FROM ALLOWNCE WHERE [YEAR] = '" + SqlLiteral(item.sYear) + "' AND IS_TAX NOT IN ('0','1','2','3','4','5','12','61','62','63','71','72','73','74','75','98','99')";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// [IsFutureLastPaymentDateHavePayrollThisYear]
        /// Validation for future last payment date. 
        /// </summary>
        public bool IsFutureLastPaymentDateHavePayrollThisYear(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt, bool IsCheckAmendData = false)
        {
            // Selects employees who have YTDEMPL rows in the period range, a termination date on
            // or before 31 December two years before iIrasYear, and no IR21 flag. A last payment
            // date on or after dFromDate, null, or 01/01/1900 also qualifies them.
            dt = new DataTable();

            // Example: iIrasYear 2024 gives the cutoff '2022-12-31'. dFromDate is written as
            // MM-dd-yyyy. sXquery and sUquery are appended as SQL text without escaping.
            sSQL = " SELECT EMPLOYEE.EMP_NO,EMP_NAME,HIRED_DATE,TERMINATION_DATE,ORI_HIRED_DATE FROM EMPLOYEE,EMPMISC " +
                   " WHERE EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_CODE FROM YTDEMPL " +
                   " WHERE PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "' ) " +
                   " AND TERMINATION_DATE <= '" + (item.iIrasYear - 2).ToString() + "-12-31'" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')) " +
                   " AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') " +
                   " AND EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery +
                   " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO ";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        /// <summary>
        /// [IsFutureHiredDateHavePayrollThisYear]
        /// Validation for future hiring date. 
        /// </summary>
        public bool IsFutureHiredDateHavePayrollThisYear(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt, bool IsCheckAmendData = false)
        {
            // Same employee filter as the last-payment check, except the condition is a hire date
            // after 31 December of sYear, e.g. sYear "2023" keeps HIRED_DATE > '2023-12-31'.
            dt = new DataTable();

            sSQL = " SELECT EMPLOYEE.EMP_NO,EMP_NAME,HIRED_DATE,TERMINATION_DATE,ORI_HIRED_DATE FROM EMPLOYEE,EMPMISC " +
                   " WHERE EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_CODE FROM YTDEMPL " +
                   " WHERE PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "' ) " +
                   " AND HIRED_DATE > '" + SqlLiteral(item.sYear) + "-12-31'" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')) " + 
                   " AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') " +
                   " AND EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery +
                   " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO ";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // With amend checking, an employee is dropped from the result when the dates from
            // GetIrasHiredDate show both hiring and resignation not later than sYear; an empty
            // date counts as within the year.
            if (IsCheckAmendData)
            {
                DataTable dtIrasHired = new DataTable();
                if (!GetIrasHiredDate(ref DbConn, bWithTrans, item, ref dtIrasHired))
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                List<DataRow> lstRemove = new List<DataRow>();
                for (int i = 0; i < dtIrasHired.Rows.Count; i++)
                {
                    DataRow[] foundrows = dt.Select("EMP_NO = '" + dtIrasHired.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                    if (foundrows != null && foundrows.Length > 0)
                    {
                        object hiredDate = dtIrasHired.Rows[i]["HIRED_DATE"];
                        object resignDate = dtIrasHired.Rows[i]["RESIGNATION_DATE"];
                        bool isHiredWithinYear = true;
                        bool isResignedWithinYear = true;
                        // Example: with sYear "2023", a stored hire date of 2023-05-01 and an
                        // empty resignation date keep both flags true, so the employee's row is
                        // removed. A hire date in 2024 keeps the row.
                        if (!string.IsNullOrEmpty(hiredDate.ToString()) && Convert.ToDateTime(hiredDate).Year > Convert.ToInt32(item.sYear))
                            isHiredWithinYear = false;
                        if (!string.IsNullOrEmpty(resignDate.ToString()) && Convert.ToDateTime(resignDate).Year > Convert.ToInt32(item.sYear))
                            isResignedWithinYear = false;
                        if (isHiredWithinYear && isResignedWithinYear)
                        {
                            // Rows are gathered first and removed afterwards. The Contains check
                            // stops the same row being removed twice when GetIrasHiredDate returns
                            // an employee more than once.
                            if (!lstRemove.Contains(foundrows[0]))
                                lstRemove.Add(foundrows[0]);
                        }
                    }
                }
                if (lstRemove.Count > 0)
                {
                    foreach (DataRow dr in lstRemove)
                    {
                        dt.Rows.Remove(dr);
                    }
                    // AcceptChanges commits the removals so the table carries no pending row
                    // states.
                    dt.AcceptChanges();
                }
            }
            return bResult;
        }

        /// <summary>
        /// Selects employees with P_HTRX entries in the period range whose last payment date is
        /// earlier than the month-end of their latest P_HTRX period. Termination must be on or
        /// before 31 December of iIrasYear minus 2, and the IR21 flag must be off.
        /// </summary>
        public bool IsPreviousYearLastPaymentHavePayrollThisYear(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt, bool IsCheckAmendData = false)
        {
            dt = new DataTable();
            // The subquery turns the newest period into a date, e.g. '202403' becomes '20240301'
            // and EOMONTH gives 2024-03-31. Since string.Format fills this template, any literal
            // brace added to it must be doubled.
            sSQL = @"
                    SELECT EMPLOYEE.EMP_NO, EMP_NAME, HIRED_DATE, TERMINATION_DATE, LAST_PAYMENT_DATE FROM EMPLOYEE, EMPMISC
                    WHERE EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMPCODE FROM P_HTRX 
                    WHERE PERIOD BETWEEN '{0}' AND '{1}' )
                    AND LAST_PAYMENT_DATE < (SELECT TOP 1 EOMONTH(CONVERT(date, [Period] + '01')) FROM P_HTRX WHERE P_HTRX.EMPCODE = EMPLOYEE.EMP_NO ORDER BY [PERIOD] DESC)
                    AND TERMINATION_DATE <= '{2}-12-31'
                    AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')
                    AND EMPLOYEE.EMP_NO <> '' {3} {4}
                    AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO
                     ";

            // Placeholder 2 gets iIrasYear - 2, e.g. 2024 gives '2022-12-31'. Placeholders 3 and 4
            // receive sXquery and sUquery unescaped.
            sSQL = string.Format(sSQL,SqlLiteral(item.sFromPeriod), SqlLiteral(item.sToPeriod), item.iIrasYear - 2, item.sXquery, item.sUquery);
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Lists the employees paid under item.sCompanyCode in the period range, with their
        /// department and cost-centre descriptions. ROWNO is numbered from 0. The table is then
        /// placed in DbConn.dbDataSet under the name dt_mco_version.
        /// </summary>
        public bool GetMultiCompanyEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();
            dt.TableName = "dt_mco_version";
            DataTable dtexclude = new DataTable();

            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO,RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,DEPARTMENT_CODE,COST_CENTRE_CODE," +
                 " (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY ='DEP')DEPARTMENT_DESC, " +
                 " (SELECT  RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.COST_CENTRE_CODE AND CATEGORY ='CST')COSTCTR_DESC " +
                 " FROM EMPLOYEE WHERE EMP_NO IN ( " +
                 " SELECT DISTINCT EMPCODE " +
                 " FROM P_HTRX " +
                 " WHERE PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "' " +
                 " AND COMPANY = '" + SqlLiteral(item.sCompanyCode) + "' )" +
                 " AND EMP_NO<>'' " + item.sXquery + item.sUquery;
            // For A8A, ADJ and A8B, employees who already have a record for the year and company
            // are left out. UDEditEmpNo is kept out of each exclusion subquery, so the employee
            // being edited still appears.
            if (item.UDRecordType == "A8A")
                sSQL += " AND EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE  EMPCODE NOT IN ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [YEAR] = '" + SqlLiteral(item.sYear) + "' AND BATCH_IND = '" + SqlLiteral(item.sBatchIndicator) + "' AND COMPANYCODE='" + SqlLiteral(item.sCompanyCode) + "')";
            if (item.UDRecordType == "ADJ")
            {
                sSQL += " AND EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE  EMPCODE NOT IN ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [IRYEAR] = '" + SqlLiteral(item.sYear) + "' AND BATCH_IND = '" + SqlLiteral(item.sBatchIndicator) + "' AND COMPANYCODE='" + SqlLiteral(item.sCompanyCode) + "')";
                // For ADJ, a non-empty sWquery additionally removes the employees that filter
                // selects.
                sSQL += (item.sWquery.ToString() != string.Empty) ? " AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "";
            }
            if (item.UDRecordType == "A8B")
                sSQL += " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD8B WHERE EMP_NO NOT IN  ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [YEAR] = '" + SqlLiteral(item.sYear) + "' AND COMPANYCODE='" + SqlLiteral(item.sCompanyCode) + "')";

            // With IsVolOnly, only employees with a non-zero employee or employer voluntary fund
            // amount are kept.
            sSQL += (item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ");
            
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // IR21-flagged employees are removed in memory after the query. The exclusion list
                // is read from EMPMISC for every employee and matched by trimmed EMP_NO.
                if (item.IsExcludeIr21Emp)
                {
                    string queryExclude = "SELECT EMP_NO FROM EMPMISC WHERE EMPMISC.IR21 = '1'";
                    bResult = DbConn.FillTable(queryExclude, bWithTrans, ref dtexclude);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (dtexclude != null && dtexclude.Rows.Count > 0)
                    {
                        List<DataRow> lstdr = new List<DataRow>();
                        for (int ie = 0; ie < dtexclude.Rows.Count; ie++)
                        {
                            DataRow[] foundrows = dt.Select("EMP_NO='" + dtexclude.Rows[ie]["EMP_NO"].ToString().Trim() + "'");
                            if (foundrows.Length > 0)
                            {
                                for (int i = 0; i < foundrows.Length; i++)
                                {
                                    lstdr.Add(foundrows[i]);
                                }
                            }
                        }
                        if (lstdr.Count > 0)
                        {
                            foreach (DataRow dr in lstdr)
                            {
                                dt.Rows.Remove(dr); 
                            }
                            dt.AcceptChanges();
                            // ROWNO is renumbered after removal so it stays contiguous from 0,
                            // e.g. rows 0,1,2 with row 1 removed become 0,1.
                            for (int cnt = 0; cnt < dt.Rows.Count; cnt++)
                            {
                                dt.Rows[cnt]["ROWNO"] = cnt;
                            }
                        }
                    }
                }
            }
            // In Mco mode, repeated calls merge their rows into the one dt_mco_version table.
            if (item.IsMcoVersion)
            {
                if (!DbConn.dbDataSet.Tables.Contains("dt_mco_version"))
                {
                    DbConn.dbDataSet.Tables.Add(dt);
                }
                else
                {
                    DbConn.dbDataSet.Tables["dt_mco_version"].Merge(dt);
                }
            }
            else
            {
                // Without the Mco flag the dataset must not already hold a table named
                // dt_mco_version, because DataSet.Tables.Add throws on a duplicate name.
                DbConn.dbDataSet.Tables.Add(dt);
            }
            
            return bResult;
        }
        #endregion
    }
}
