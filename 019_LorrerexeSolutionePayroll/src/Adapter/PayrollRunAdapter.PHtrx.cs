/*
 * Reads and rewrites payroll data for one report or employee through the page's database helpers.
 * The two static methods open their own DbConnect from the DbToken held in the ASP.NET session and
 * close it in a finally block, while the instance methods share the page's DB object and pass a
 * transaction flag to it. FindEmployeeStatus classifies an employee for a payroll period by
 * comparing hire, termination, inactive, last-payment and approval dates with the pay group's
 * calendar window for that period and for the previous one. The SetDataTo methods copy an
 * employee's P_HTRX rows into P_HTRX_TRAX and back again. Staging with SetDataToP_HtrxTrax and
 * restoring with SetDataToP_HtrxBonus (directly or through SetDataToP_Htrx) form a pair, and the
 * restore also empties the staging rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;


using System.Web;
using System.Web.UI;

using System.Web.Services;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using System.ServiceModel.Dispatcher;

using System.Web.UI.WebControls;

using System.Data.SqlClient;
using System.Diagnostics;
using System.IO.Compression;
using System.Reflection.Emit;

using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.Class;

using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollScript;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Engine.Leave;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Returns the trimmed REPORTTYPE of the REPORTMAIN row whose REPORTID matches. A failed
        /// connection gives null. A missing row, an empty value or any exception, which the empty
        /// catch absorbs, gives the fallback "T".
        /// </summary>
        public static string GetReportTypeFinancial(int iReportID)
        {
            string result = string.Empty;
            DbConnect dbConnect = new DbConnect();
            dbConnect.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            string query = string.Empty;
            IDataReader myReader = null;
            string SQLStatement = string.Empty;
            try
            {
                string returnError = string.Empty;
                if (!dbConnect.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken))
                    return null;

                // The integer id is written into the text as a quoted literal, so no argument
                // dictionary is built here; LTRIM/RTRIM strip padding so callers get the bare
                // code.
                query = "SELECT LTRIM(RTRIM(REPORTTYPE)) RTYPE FROM REPORTMAIN WHERE REPORTID='" + iReportID.ToString() + "'; ";
                // ExecuteScalar fills result through its out parameter; an empty result is
                // replaced by "T" at the return below.
                dbConnect.ExecuteScalar(query, false, out result);
            }
            catch
            { }
            finally
            {
                // The finally block runs on every path, including the early null return and a
                // swallowed exception, so the connection opened from the session token is closed
                // and disposed each time.
                dbConnect.CloseConnection();
                dbConnect.Dispose();
                dbConnect = null;
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                    myReader.Dispose();
                    myReader = null;
                }
            }
            // Example: a stored REPORTTYPE of "  F " comes back as "F", and an empty or absent
            // value comes back as "T".
            return (!string.IsNullOrEmpty(result) ? result : "T");
        }

        /// <summary>
        /// Builds a newline-separated list of "EMP_NO - EMP_NAME" lines for employees that have
        /// P_HTRX rows for the given period and cycle, taking either trial rows (TrialRun "T") or
        /// non-trial ones. Query and WageQuery are raw SQL fragments spliced into the statement.
        /// Returns null when the connection fails or any exception is thrown, and an empty string
        /// when the read fails or finds nobody.
        /// </summary>
        public static string GetEmployeeSearchID(string TrialRun, string Period, string Cycle, string Query, string WageQuery)
        {
            string result = string.Empty;
            DbConnect dbConnect = new DbConnect();
            dbConnect.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            IDataReader myReader = null;
            string SQLStatement = string.Empty;
            try
            {
                if (!dbConnect.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken))
                    return null;

                // Period and cycle go in as named parameters, with null turned into an empty
                // string so the dictionary never carries a null; the name prefix comes from
                // GetParamSyntax to match the placeholders below.
                Dictionary<string, Object> sqlArguments = new Dictionary<String, Object>();
                sqlArguments.Add(dbConnect.GetParamSyntax() + "PERIOD", Period ?? string.Empty);
                sqlArguments.Add(dbConnect.GetParamSyntax() + "CYCLE", Cycle ?? string.Empty);

                // When WageQuery is not blank, it becomes a NOT IN subquery that removes every
                // employee matching its conditions, so it has to be a run of conditions starting
                // with AND. Query is appended after the IN subquery and before ORDER BY, so it too
                // must start with a conjunction. A null WageQuery throws at Trim and ends in the
                // catch's null return.
                SQLStatement = "SELECT LTRIM(RTRIM(EMPLOYEE.EMP_NO)) EMP_NO, LTRIM(RTRIM(EMPLOYEE.EMP_NAME)) EMP_NAME "
                     + "FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' "
                     + ((WageQuery.Trim() != string.Empty) ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WageQuery + ")" : "")
                     + "AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=" + dbConnect.GetParamSyntax() + "PERIOD AND X.CYCLE=" + dbConnect.GetParamSyntax() + "CYCLE AND TRIAL_RUN <> 'T' " +
                         "GROUP BY EMPCODE) " + Query + " ORDER BY EMPLOYEE.EMP_NO ";

                // Only the TRIAL_RUN test differs: "T" selects employees whose P_HTRX rows are
                // trial rows, and any other value keeps the statement above, which selects
                // non-trial rows. GROUP BY EMPCODE makes the subquery yield each code once.
                if (TrialRun == "T")
                    SQLStatement = "SELECT LTRIM(RTRIM(EMPLOYEE.EMP_NO)) EMP_NO, LTRIM(RTRIM(EMPLOYEE.EMP_NAME)) EMP_NAME "
                     + "FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' "
                     + ((WageQuery.Trim() != string.Empty) ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WageQuery + ")" : "")
                     + "AND EMPLOYEE.EMP_NO IN (SELECT X.EMPCODE FROM P_HTRX X WHERE X.PERIOD=" + dbConnect.GetParamSyntax() + "PERIOD AND X.CYCLE=" + dbConnect.GetParamSyntax() + "CYCLE AND TRIAL_RUN = 'T' " +
                         "GROUP BY EMPCODE) " + Query + " ORDER BY EMPLOYEE.EMP_NO ";

                // If FillReader reports failure, the loop is skipped and the method returns an
                // empty string rather than null.
                if (dbConnect.FillReader(SQLStatement, false, out myReader, sqlArguments))
                {
                    string empDetail = string.Empty;

                    while (myReader.Read())
                    {
                        empDetail = ConvertUtil.ConvertObjToStr(myReader["EMP_NO"]).Trim() + " - " + ConvertUtil.ConvertObjToStr(myReader["EMP_NAME"]);
                        // Each employee adds one line ending in Environment.NewLine, so a
                        // non-empty result always ends with a line break; two employees A1 and B2
                        // give "A1 - …\r\nB2 - …\r\n" on Windows.
                        result = result + empDetail + Environment.NewLine;
                    }
                }
            }
            catch
            {
                // Any failure inside the try, a null WageQuery included, yields null; the finally
                // below still closes the connection and the reader.
                return null;
            }
            finally
            {
                dbConnect.CloseConnection();
                dbConnect.Dispose();
                dbConnect = null;
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                    myReader.Dispose();
                    myReader = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills ddl with employees whose LAST_PAYMENT_DATE is on or after dStartDate, is NULL, or
        /// equals the fixed literal in the query. sColText supplies the display text and the sort
        /// order, and sColName supplies the item value. ALL_QUERY is spliced verbatim between the
        /// EMP_NO test and the date test. Returns false when the shared DB helper records an error
        /// message.
        /// </summary>
        public bool PopulateEmployeeDDL(DropDownList ddl, bool bColSame, string sColName, string sColText,
            DateTime dStartDate, string ALL_QUERY)
        {
            bool status = true;
            string sSQLStatement = string.Empty;
            DataTable dt = new DataTable();
            IDataReader myReader = null;
            // Clearing ErrMsg first means the status test below reflects only this query, not an
            // earlier call on the shared DB object.
            this.DB.ErrMsg = string.Empty;
            Dictionary<string, Object> sqlArguments = new Dictionary<String, Object>();
            // The start date is passed as text in MM-dd-yyyy form rather than as a DateTime value.
            sqlArguments.Add("START_DATE", dStartDate.ToString("MM-dd-yyyy"));
            // When bColSame is set, the second column gets the alias EMPNO, so the result does not
            // hold two columns of one name when sColName and sColText are the same; the row
            // lookups below then both resolve to the first column.
            if (bColSame)
                sSQLStatement = "SELECT [" + sColName + "], [" + sColText + "] AS EMPNO FROM EMPLOYEE WHERE EMP_NO<>'' " + ALL_QUERY +
                    "AND (LAST_PAYMENT_DATE  >= " + DB.GetParamSyntax() + "START_DATE OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') ORDER BY [" + sColText + "]";
            else
                sSQLStatement = "SELECT [" + sColName + "], [" + sColText + "] FROM EMPLOYEE WHERE EMP_NO<>'' " + ALL_QUERY +
                    "AND (LAST_PAYMENT_DATE >= " + DB.GetParamSyntax() + "START_DATE OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') ORDER BY [" + sColText + "]";

            // Success is judged from DB.ErrMsg afterwards rather than from FillReader's return
            // value; dt.Load consumes the whole reader into the table.
            DB.FillReader(sSQLStatement, false, out myReader, sqlArguments);
            dt.Load(myReader);
            status = (!string.IsNullOrEmpty(DB.ErrMsg) ? false : true);
            if (status)
            {
                // A null ddl is allowed: the query still runs and only the status comes back.
                // Otherwise the list is cleared first, so repeated calls replace the items instead
                // of appending to them.
                if (ddl != null)
                {
                    ddl.Items.Clear();
                    foreach (DataRow dr in dt.Rows)
                        ddl.Items.Add(new ListItem(dr[sColText].ToString().Trim(), dr[sColName].ToString().Trim()));
                }
            }
            return (status);
        }

        /// <summary>
        /// Returns a one-letter status for EMPCODE in PERIOD: F when no employee row exists,
        /// otherwise the first matching rule below, or N when none match. CYCLE is used only when
        /// the decision is handed to CheckPeriod, and bWithTrans is passed to every query.
        /// </summary>
        public string FindEmployeeStatus(bool bWithTrans, string PERIOD, string CYCLE, string EMPCODE)
        {
            Library library = new Library();
            string sStatus = "F"; //Finish
            string SQLStatement = string.Empty;
            string PayGroup = string.Empty, GG_Mark = string.Empty, FundLevy = string.Empty;
            DataTable ppPayGroupOld = new DataTable();
            DataTable ppPayGroupNew = new DataTable();
            DataTable empMasterTable = new DataTable();
            IDataReader ppPayGroupOldReader = null;
            IDataReader ppPayGroupNewReader = null;
            DateTime OldCalendarStDate = Convert.ToDateTime(DEFAULT_DATE);
            DateTime OldCalendarMidDate = Convert.ToDateTime(DEFAULT_DATE);
            DateTime OldCalendarEndDate = Convert.ToDateTime(DEFAULT_DATE);
            DateTime NewCalendarStDate = Convert.ToDateTime(DEFAULT_DATE);
            DateTime NewCalendarEndDate = Convert.ToDateTime(DEFAULT_DATE);
            DateTime EmpInactive = Convert.ToDateTime(DEFAULT_DATE);
            DateTime EmpTermination = Convert.ToDateTime(DEFAULT_DATE);
            DateTime EmpHired = Convert.ToDateTime(DEFAULT_DATE);
            DateTime EmpLastpaymentDate = Convert.ToDateTime(DEFAULT_DATE);
            DateTime EmpPRApproveDate = Convert.ToDateTime(DEFAULT_DATE);

            // mPeriod is library.GetLastPeriod of PERIOD when PERIOD is given, otherwise the
            // current year and two-digit month; it becomes the LASTPERIOD parameter for the second
            // calendar lookup.
            string mPeriod = (!string.IsNullOrEmpty(PERIOD) ? library.GetLastPeriod(PERIOD) :
                DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0'));
            int Month = (!string.IsNullOrEmpty(mPeriod) ? Convert.ToInt32(mPeriod.Substring(4, 2)) : DateTime.Now.Month - 1);

            // The employee code is embedded as a literal with each single quote doubled, so a code
            // that contains a quote still forms valid SQL.
            SQLStatement = "SELECT * FROM EMPLOYEE WHERE EMP_NO='" + (EMPCODE ?? string.Empty).Replace("'", "''") + "' ";
            DB.FillTable(SQLStatement, bWithTrans, out empMasterTable);
            // A missing employee row ends the method at once with F, and the calendar lookups are
            // skipped.
            if (empMasterTable == null || empMasterTable.Rows.Count == 0)
                return sStatus;
            else
            {
                //PAY GROUP 
                PayGroup = (empMasterTable != null && empMasterTable.Rows.Count > 0 &&
                    empMasterTable.Rows[0]["PAY_GROUP"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["PAY_GROUP"].ToString()) ?
                    empMasterTable.Rows[0]["PAY_GROUP"].ToString().Trim().ToUpper() : "STD");

                // PayGroup is read from the employee row, with STD standing in for a blank value,
                // and it selects the PGRP_TRX calendar rows. All three parameters go to both
                // queries, and each query uses only the ones it names.
                Dictionary<string, Object> sqlArguments = new Dictionary<String, Object>();
                sqlArguments.Add(DB.GetParamSyntax() + "PAY_GROUP", PayGroup);
                sqlArguments.Add(DB.GetParamSyntax() + "PERIOD", PERIOD ?? string.Empty);
                sqlArguments.Add(DB.GetParamSyntax() + "LASTPERIOD", mPeriod);
                
                // Although the variables carry the Old prefix, they hold the calendar for PERIOD
                // itself; the New ones come from mPeriod in the next query.
                SQLStatement = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP=" + DB.GetParamSyntax() + "PAY_GROUP AND PERIOD = " + DB.GetParamSyntax() + "PERIOD ";
                DB.FillReader(SQLStatement, bWithTrans, out ppPayGroupOldReader, sqlArguments);
                ppPayGroupOld.Load(ppPayGroupOldReader);

                // This second lookup uses LASTPERIOD. When it finds no row, the New window is
                // later derived by shifting the PERIOD window back one month.
                SQLStatement = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP=" + DB.GetParamSyntax() + "PAY_GROUP AND PERIOD = " + DB.GetParamSyntax() + "LASTPERIOD ";
                DB.FillReader(SQLStatement, bWithTrans, out ppPayGroupNewReader, sqlArguments);
                ppPayGroupNew.Load(ppPayGroupNewReader);

                // A SQL NULL prints as an empty string through ToString, so missing calendar dates
                // fall back to DEFAULT_DATE, and set dates are re-parsed from their string form;
                // only the first matching row is read.
                if (ppPayGroupOld != null && ppPayGroupOld.Rows.Count > 0)
                {
                    OldCalendarStDate = (ppPayGroupOld.Rows[0]["START_DATE"] != null && !string.IsNullOrEmpty(ppPayGroupOld.Rows[0]["START_DATE"].ToString()) ?
                           Convert.ToDateTime(ppPayGroupOld.Rows[0]["START_DATE"].ToString()) : DEFAULT_DATE);
                    OldCalendarMidDate = (ppPayGroupOld.Rows[0]["MID_DATE"] != null && !string.IsNullOrEmpty(ppPayGroupOld.Rows[0]["MID_DATE"].ToString()) ?
                         Convert.ToDateTime(ppPayGroupOld.Rows[0]["MID_DATE"].ToString()) : DEFAULT_DATE);
                    OldCalendarEndDate = (ppPayGroupOld.Rows[0]["END_DATE"] != null && !string.IsNullOrEmpty(ppPayGroupOld.Rows[0]["END_DATE"].ToString()) ?
                           Convert.ToDateTime(ppPayGroupOld.Rows[0]["END_DATE"].ToString()) : DEFAULT_DATE);
                }

                if (ppPayGroupNew != null && ppPayGroupNew.Rows.Count > 0)
                {
                    NewCalendarStDate = (ppPayGroupNew.Rows[0]["START_DATE"] != null && !string.IsNullOrEmpty(ppPayGroupNew.Rows[0]["START_DATE"].ToString()) ?
                                       Convert.ToDateTime(ppPayGroupNew.Rows[0]["START_DATE"].ToString()) : DEFAULT_DATE);
                    NewCalendarEndDate = (ppPayGroupNew.Rows[0]["END_DATE"] != null && !string.IsNullOrEmpty(ppPayGroupNew.Rows[0]["END_DATE"].ToString()) ?
                           Convert.ToDateTime(ppPayGroupNew.Rows[0]["END_DATE"].ToString()) : DEFAULT_DATE);
                }
                if (empMasterTable != null && empMasterTable.Rows.Count > 0)
                {
                    // The same empty-string test maps each NULL employee date to DEFAULT_DATE,
                    // which the rules below treat as unset through their DEFAULT_DATE comparisons.
                    EmpInactive = (empMasterTable.Rows[0]["INC_DATE"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["INC_DATE"].ToString()) ?
                           Convert.ToDateTime(empMasterTable.Rows[0]["INC_DATE"].ToString()) : DEFAULT_DATE);
                    EmpTermination = (empMasterTable.Rows[0]["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["TERMINATION_DATE"].ToString()) ?
                           Convert.ToDateTime(empMasterTable.Rows[0]["TERMINATION_DATE"].ToString()) : DEFAULT_DATE);
                    EmpHired = (empMasterTable.Rows[0]["HIRED_DATE"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["HIRED_DATE"].ToString()) ?
                           Convert.ToDateTime(empMasterTable.Rows[0]["HIRED_DATE"].ToString()) : DEFAULT_DATE);
                    EmpLastpaymentDate = (empMasterTable.Rows[0]["LAST_PAYMENT_DATE"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["LAST_PAYMENT_DATE"].ToString()) ?
                           Convert.ToDateTime(empMasterTable.Rows[0]["LAST_PAYMENT_DATE"].ToString()) : DEFAULT_DATE);
                    EmpPRApproveDate = (empMasterTable.Rows[0]["PR_APPROVE_DATE"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["PR_APPROVE_DATE"].ToString()) ?
                           Convert.ToDateTime(empMasterTable.Rows[0]["PR_APPROVE_DATE"].ToString()) : DEFAULT_DATE);
                    // GG_Mark is trimmed and upper-cased, so the N, E and L comparisons below
                    // match whatever case is stored; a blank value matches none of them.
                    GG_Mark = (empMasterTable.Rows[0]["IS_SOCSO_OLD"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["IS_SOCSO_OLD"].ToString()) 
                        ? empMasterTable.Rows[0]["IS_SOCSO_OLD"].ToString().Trim().ToUpper() : string.Empty);
                    // A blank FUND_LEVY becomes NONE, which the PR-approval rule below treats the
                    // same as PR.
                    FundLevy = (empMasterTable.Rows[0]["FUND_LEVY"] != null && !string.IsNullOrEmpty(empMasterTable.Rows[0]["FUND_LEVY"].ToString()) 
                        ? empMasterTable.Rows[0]["FUND_LEVY"].ToString().Trim().ToUpper() : "NONE");

                    if (ppPayGroupNew != null && ppPayGroupNew.Rows.Count > 0)
                    {
                    }
                    else
                    {
                        // With no calendar row for mPeriod, the New window is the PERIOD window
                        // moved back one month; AddMonths clamps the day, so an end on the 31st
                        // lands on the last day of a shorter month.
                        NewCalendarStDate = OldCalendarStDate.AddMonths(-1);
                        NewCalendarEndDate = OldCalendarEndDate.AddMonths(-1);
                    }
                }
                else
                    sStatus = "F";

                Month = (Month < 1 ? 12 : Month);
                // The status is reset to N, and the chain below takes the first rule that matches,
                // so the order of the tests decides the outcome when an employee fits several
                // rules.
                sStatus = "N";
                // First rule: an employee who went inactive inside the PERIOD window and whose
                // IS_SOCSO_OLD value is N, E or L takes that letter. Next, employees with both a
                // last-payment date and a termination date go through the nested rules; everyone
                // else falls to the rules after that block.
                if (EmpInactive >= OldCalendarStDate && EmpInactive <= OldCalendarEndDate &&
                    (GG_Mark == "N" || GG_Mark == "E" || GG_Mark == "L"))
                    sStatus = GG_Mark;
                else if (EmpLastpaymentDate != DEFAULT_DATE && EmpTermination != DEFAULT_DATE)
                {
                    // The nested rules apply in this order. Termination, hire and last payment all
                    // inside the PERIOD window give O, and all three inside the previous window
                    // give S. Termination before the PERIOD window with last payment on or after
                    // its start gives S. FUND_LEVY PR or NONE with PR approval inside the PERIOD
                    // window gives N. Termination after the window end is settled just below, and
                    // anything else goes to CheckPeriod with the window start.
                    if (EmpTermination != DEFAULT_DATE && EmpTermination >= OldCalendarStDate
                              && EmpTermination <= OldCalendarEndDate && EmpHired >= OldCalendarStDate &&
                              EmpHired <= OldCalendarEndDate && EmpLastpaymentDate >= OldCalendarStDate &&
                              EmpLastpaymentDate <= OldCalendarEndDate)
                        sStatus = "O"; //Old Process MOne
                    else if (EmpTermination != DEFAULT_DATE && EmpTermination >= NewCalendarStDate && EmpTermination <= NewCalendarEndDate
                        && EmpHired >= NewCalendarStDate && EmpHired <= NewCalendarEndDate && EmpLastpaymentDate >= NewCalendarStDate && EmpLastpaymentDate <= NewCalendarEndDate)
                        sStatus = "S";
                    else if (EmpTermination != DEFAULT_DATE && EmpTermination < OldCalendarStDate && EmpLastpaymentDate >= OldCalendarStDate)
                        sStatus = "S";
                    else if ((FundLevy == "PR" || FundLevy == "NONE") && (EmpPRApproveDate != DEFAULT_DATE && EmpPRApproveDate >= OldCalendarStDate) && 
                        EmpPRApproveDate <= OldCalendarEndDate)
                        sStatus = "N";
                    else if (EmpTermination != DEFAULT_DATE && EmpTermination > OldCalendarEndDate)
                    {
                        // For an employee who leaves after the window, being hired inside the
                        // PERIOD window gives N, and being hired at any other time gives E.
                        if (EmpHired >= OldCalendarStDate && EmpHired <= OldCalendarEndDate)
                            sStatus = "N"; //New Employee
                        else sStatus = "E";
                    }
                    else sStatus = CheckPeriod(bWithTrans, PERIOD, CYCLE, EMPCODE, OldCalendarStDate);
                }
                else if (EmpTermination != DEFAULT_DATE && EmpTermination > OldCalendarMidDate && EmpTermination <= OldCalendarEndDate && EmpHired < OldCalendarStDate)
                    sStatus = "L";
                else if (EmpTermination != DEFAULT_DATE && EmpTermination >= OldCalendarStDate && EmpTermination <= OldCalendarMidDate && EmpHired < OldCalendarStDate)
                    sStatus = "L";
                else if (EmpTermination != DEFAULT_DATE && EmpTermination >= NewCalendarStDate && EmpTermination <= NewCalendarEndDate && EmpHired != DEFAULT_DATE
                    && EmpHired >= NewCalendarStDate && EmpHired <= NewCalendarEndDate && EmpLastpaymentDate != DEFAULT_DATE && EmpLastpaymentDate >= NewCalendarStDate &&
                    EmpLastpaymentDate <= NewCalendarEndDate)
                    sStatus = "S";
                else if (EmpHired != DEFAULT_DATE && EmpHired < OldCalendarStDate && EmpTermination != DEFAULT_DATE && EmpTermination > OldCalendarEndDate)
                    sStatus = "E";
                else if (EmpHired != DEFAULT_DATE && EmpHired < OldCalendarStDate && EmpTermination == DEFAULT_DATE)
                    sStatus = "E";
                else if (EmpHired != DEFAULT_DATE && EmpHired < OldCalendarStDate && EmpTermination >= OldCalendarEndDate)
                    sStatus = "E";
                else if (EmpTermination < OldCalendarStDate && EmpHired < OldCalendarStDate)
                    sStatus = "F";
                else if (EmpHired != DEFAULT_DATE && EmpHired <= OldCalendarEndDate && (EmpTermination == DEFAULT_DATE || EmpTermination >= OldCalendarEndDate))
                    sStatus = "N"; //New Employee
                // The outer rules handle employees who lack a termination or a last-payment date.
                // They give L when termination falls inside the PERIOD window, on either side of
                // MID_DATE, for someone hired before it. They give E when the employee was hired
                // before the window and is either not terminated or leaves on or after its end.
                // They give F when hire and termination both precede it, and N when the employee
                // was hired by the window end and stays through it. With no match, the N set
                // before the chain is returned.
                return sStatus;
            }
        }

        /// <summary>
        /// Returns the yyyyMM period one month before CPERIOD. It parses CPERIOD as the first day
        /// of that month with the invariant culture and subtracts a month, so a CPERIOD not in
        /// yyyyMM form makes ParseExact throw FormatException.
        /// </summary>
        public string GetLastPeriod(string CPERIOD)
        {
            // Example: a period ending in 01 gives the previous year followed by 12, and a period
            // ending in 10 gives the same year followed by 09, with the month padded to two
            // digits.
            return DateTime.ParseExact(CPERIOD + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-1).Year.ToString() + DateTime.ParseExact(CPERIOD + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-1).Month.ToString().PadLeft(2, '0');
        }

        public void SetDataToP_HtrxTrax(string PERIOD, string EMPCODE, bool TRANSACTION, bool IsBonus)
        {
        }

        /// <summary>
        /// Restores an employee's staged rows from P_HTRX_TRAX into P_HTRX for PERIOD. IsBonus
        /// takes no part, so every call goes to SetDataToP_HtrxBonus.
        /// </summary>
        public void SetDataToP_Htrx(string EMPCODE, string PERIOD, bool TRANSACTION, bool IsBonus)
        {
            SetDataToP_HtrxBonus(EMPCODE, PERIOD, TRANSACTION);
        }

        /// <summary>
        /// Stages only the PERIOD rows: it clears the employee's P_HTRX_TRAX rows for PERIOD and
        /// for the previous period, then copies the employee's P_HTRX rows for PERIOD. No
        /// previous-period rows are copied, so a later SetDataToP_HtrxBonus deletes the previous
        /// period's ABSENT, NPL_HOUR, NPL_DAY, OVERTIME and RESTDAY rows from P_HTRX without
        /// putting any back.
        /// </summary>
        public void SetDataToP_HtrxTraxBonus(string PERIOD, string EMPCODE, bool TRANSACTION)
        {
            string mLastPeriod = GetLastPeriod(PERIOD);
            Dictionary<string, Object> sqlArguments = new Dictionary<String, Object>();
            // The SQL text names its placeholders @PERIOD, @LASTPERIOD and @EMPCODE directly, so
            // these keys match them only when GetParamSyntax returns "@".
            sqlArguments.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            sqlArguments.Add(DB.GetParamSyntax() + "LASTPERIOD", mLastPeriod);
            sqlArguments.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);

            // The delete runs before the insert, so staging the same employee twice does not
            // duplicate rows. The INSERT and SELECT column lists map by position and have to stay
            // in the same order.
            string strSql =
                "DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)  AND EMPCODE=@EMPCODE;\r\n"
                + " INSERT INTO P_HTRX_TRAX ( \r\n"
                + " PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) \r\n"
                + " SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC \r\n"

                + " FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;";
            // Both statements go as one batch, and TRANSACTION is passed through to
            // ExecuteNonQuery.
            DB.ExecuteNonQuery(strSql, TRANSACTION, sqlArguments);
        }

        /// <summary>
        /// Clears the employee's P_HTRX_TRAX rows for PERIOD and for the previous period, copies
        /// all P_HTRX rows for PERIOD, then copies only the previous period's ABSENT, NPL_HOUR,
        /// NPL_DAY, OVERTIME and RESTDAY rows. SetDataToP_HtrxBonus deletes and reinserts this same
        /// set.
        /// </summary>
        public void SetDataToP_HtrxTrax(string PERIOD, string EMPCODE, bool TRANSACTION)
        {
            string mLastPeriod = GetLastPeriod(PERIOD);
            Dictionary<string, Object> sqlArguments = new Dictionary<String, Object>();
            sqlArguments.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            sqlArguments.Add(DB.GetParamSyntax() + "LASTPERIOD", mLastPeriod);
            sqlArguments.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);

            // Three statements run in order: clear the staging rows, copy the current period, then
            // copy the previous period's five transaction types. Each INSERT column list keeps the
            // positional order of its SELECT.
            string strSql =
                "DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)  AND EMPCODE=@EMPCODE;\r\n"
                + " INSERT INTO P_HTRX_TRAX ( \r\n"
                + " PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) \r\n"
                + " SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC \r\n"

                + " FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;\r\n"

                + " INSERT INTO P_HTRX_TRAX ( \r\n"
                + " PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) \r\n"
                + " SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC \r\n"

                + " FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE \r\n" 
                + " AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');";
            // Example: when PERIOD is a January, LASTPERIOD is December of the year before, so the
            // second copy reaches across the year boundary.
            DB.ExecuteNonQuery(strSql, TRANSACTION, sqlArguments);
        }

        /// <summary>
        /// Moves staged rows back. It removes the employee's P_HTRX rows for PERIOD and the
        /// previous period's rows of the five listed types, inserts every P_HTRX_TRAX row of the
        /// employee for either period, then deletes those staging rows.
        /// </summary>
        public void SetDataToP_HtrxBonus(string EMPCODE, string PERIOD, bool TRANSACTION)
        {
            string mLastPeriod = GetLastPeriod(PERIOD);
            Dictionary<string, Object> sqlArguments = new Dictionary<String, Object>();
            sqlArguments.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            sqlArguments.Add(DB.GetParamSyntax() + "LASTPERIOD", mLastPeriod);
            sqlArguments.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);

            // The deletes come first so the insert does not duplicate rows still in P_HTRX. The
            // final delete follows the insert, because clearing P_HTRX_TRAX earlier would leave
            // nothing to copy. If nothing was staged, the employee's PERIOD rows and the five
            // previous-period types are removed and nothing replaces them.
            string strSql =
                "DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE; \r\n"
                + " DELETE FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');\r\n"
                + " INSERT INTO P_HTRX ( \r\n"
                + " PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) \r\n"
                + " SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, \r\n"

                + " DEPARTMENT, \r\n"
                + " COSTCENTER, \r\n"
                + " CATEGORY, \r\n"
                + " COMPANY, \r\n"
                + " SECTION, \r\n"
                + " DIVISION, \r\n"
                + " CLASSIFICATION_CODE, \r\n"
                + " CPFREFERENCE, \r\n"
                + " TRANSTYPE, \r\n"
                + " CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, \r\n"
                + " DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, \r\n"
                + " BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC \r\n"

                + " FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD) AND EMPCODE=@EMPCODE;\r\n"
                + " DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)   AND EMPCODE=@EMPCODE; ";
            // All four statements go as one batch with the caller's TRANSACTION flag.
            DB.ExecuteNonQuery(strSql, TRANSACTION, sqlArguments);
        }
    }
}
