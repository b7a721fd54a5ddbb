/*
 * Partial page code that prepares and reads the data behind an employee's pay-detail screen and
 * handles editing in two of its grids. Employee picker helpers build a name list, remember which
 * row matches the current employee code, and look up names and script counts in the session table
 * "tblEmployee". Grid helpers create string-only table schemas for the pay-detail grids; BlankGrid
 * calls InitializeGrid itself and then adds placeholder rows. Header helpers read rates, days,
 * salary, cycles and batch group for the page's EMPCODE, PERIOD, CYCLE and TRIALMODE from payroll
 * transaction data through the page's connection and transaction. The NPL and rest-day handlers
 * mark the session copy of a row as being edited but bind a separate copy whose wage figures may
 * be masked.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxControlToolkit;
using System.Collections.Generic;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Lib;
using System.Net.Mail;



namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, ICallbackEventHandler
    {
        /// <summary>
        /// Rebuilds the EMP_NO/EMP_NAME picker table from the given rows and stores in
        /// Session["currentIDX"] the position in tblHRTX of the row whose trimmed EMP_NO equals the
        /// trimmed EMPCODE. If no row matches, that position stays 0, and if several match, the
        /// last one wins.
        /// </summary>
        protected void FillEmployeeNames2(DataTable tblHRTX, string EMPCODE)
        {
            DataRow drEmpCodeName;
            int AtEmpCode = 0;

            dtEmployeeName = new DataTable("dtEmployeeName");
            dtEmployeeName.Columns.Add("EMP_NO", Type.GetType("System.String"));
            dtEmployeeName.Columns.Add("EMP_NAME", Type.GetType("System.String"));

            for (int x = 0; x < tblHRTX.Rows.Count; x++)
            {
                drEmpCodeName = dtEmployeeName.NewRow();
                drEmpCodeName["EMP_NO"] = tblHRTX.Rows[x]["EMP_NO"].ToString();
                drEmpCodeName["EMP_NAME"] = tblHRTX.Rows[x]["EMP_NAME"].ToString();


                // The index is taken from tblHRTX before any rows are removed or sorted, so it
                // refers to the source order.
                if (tblHRTX.Rows[x]["EMP_NO"].ToString().Trim() == EMPCODE.Trim())
                {
                    AtEmpCode = x;
                }

                dtEmployeeName.Rows.Add(drEmpCodeName);
            }

            // ReSurface Login - start
            string logonEmp;
            logonEmp = "";
            // For a user whose token has SIsResUser set to "Y", the signed-in employee's own
            // number is removed from the list. The token is cast without a null check, so a
            // session without "EPayrollToken" throws here.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsResUser == "Y")
            {
                logonEmp = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;

                for (int x = 0; x < dtEmployeeName.Rows.Count; x++)
                {
                    if (dtEmployeeName.Rows[x]["EMP_NO"].ToString().Trim() == logonEmp.Trim())
                    {
                        dtEmployeeName.Rows[x].Delete();
                    }
                }
                // Commits the deletions so that the removed rows are not returned by the Select
                // below.
                dtEmployeeName.AcceptChanges();
            }
            // ReSurface Login - end

            // sorting and removing empty-values
            DataRow[] foundRows = dtEmployeeName.Select("EMP_NO<>''", "EMP_NAME");

            // Clone copies only the columns, so dtEMP_SORT receives the filtered rows in name
            // order.
            DataTable dtEMP_SORT = dtEmployeeName.Clone();
            foreach (DataRow dr1 in foundRows)
            {
                DataRow dr = dtEMP_SORT.NewRow();
                dr["EMP_NO"] = dr1["EMP_NO"];
                dr["EMP_NAME"] = dr1["EMP_NAME"];
                dtEMP_SORT.Rows.Add(dr);
            }

            Session["currentIDX"] = AtEmpCode;
        }

        /// <summary>
        /// Returns the EMP_NAME of the first row in Session["tblEmployee"] whose EMP_NO equals the
        /// code. It returns an empty string when the code is null or empty, when the table is
        /// missing or has no rows, when nothing matches, or when the name is blank. This assignment
        /// replaces the dtEmployeeName field with the session table.
        /// </summary>
        protected string GetEmployeeName(string EMPCODE)
        {
            string FullName = string.Empty;
            dtEmployeeName = (DataTable)Session["tblEmployee"];
            if (EMPCODE != null
                && !string.IsNullOrEmpty(EMPCODE)
                && dtEmployeeName != null
                && dtEmployeeName.Rows.Count > 0)
            {
                // Single quotes are doubled so the code stays a literal inside the filter
                // expression, for example O'NEIL becomes EMP_NO='O''NEIL'.
                DataRow[] empRow = dtEmployeeName.Select("EMP_NO='" + EMPCODE.Replace("'", "''") + "'");
                if (empRow != null
                    && empRow.Length > 0)
                {
                    FullName = (empRow[0]["EMP_NAME"] != null
                        && !string.IsNullOrEmpty(empRow[0]["EMP_NAME"].ToString())) ? empRow[0]["EMP_NAME"].ToString() : "";
                }

            }

            return FullName;
        }

        /// <summary>
        /// Returns true only when the first matching row in Session["tblEmployee"] has a
        /// SCRIPT_COUNT that parses to an integer greater than zero. It uses the same guards and
        /// quote escaping as GetEmployeeName, and the table must have a SCRIPT_COUNT column.
        /// </summary>
        protected bool GetEmployeeScriptCount(string EMPCODE)
        {
            bool isScriptExists = false;
            dtEmployeeName = (DataTable)Session["tblEmployee"];
            if (EMPCODE != null
                && !string.IsNullOrEmpty(EMPCODE)
                && dtEmployeeName != null
                && dtEmployeeName.Rows.Count > 0)
            {
                DataRow[] empRow = dtEmployeeName.Select("EMP_NO='" + EMPCODE.Replace("'", "''") + "'");
                if (empRow != null
                    && empRow.Length > 0)
                {
                    // An empty or DBNull count gives false without parsing, and "3" gives true.
                    // Text that is not an integer makes Convert.ToInt32 throw a FormatException.
                    isScriptExists = (empRow[0]["SCRIPT_COUNT"] != null
                        && !string.IsNullOrEmpty(empRow[0]["SCRIPT_COUNT"].ToString())) ? Convert.ToInt32(empRow[0]["SCRIPT_COUNT"].ToString()) > 0 ? true : false : false;
                }

            }

            return isScriptExists;
        }

        /// <summary>
        /// Replaces the grid tables and the lookup tables with new, empty instances in which every
        /// column is a string. Any rows held in the previous instances are lost.
        /// </summary>
        protected void InitializeGrid()
        {
            //Declaring DataTables and Headings in Grids NPL Table
            npltable = new DataTable();
            // Only the NPL table has a TABLETYPE column; the overtime, rest-day and shift tables
            // otherwise share its layout.
            npltable.Columns.Add("ID", Type.GetType("System.String"));
            npltable.Columns.Add("PAYCODE", Type.GetType("System.String"));
            npltable.Columns.Add("RATE", Type.GetType("System.String"));
            npltable.Columns.Add("FREQUENCY", Type.GetType("System.String"));
            npltable.Columns.Add("AMT_EE", Type.GetType("System.String"));
            npltable.Columns.Add("TABLETYPE", Type.GetType("System.String"));
            npltable.Columns.Add("OLDVALUE", Type.GetType("System.String"));
            npltable.Columns.Add("LASTOP", Type.GetType("System.String"));
            npltable.Columns.Add("ROWSTATE", Type.GetType("System.String"));

            //OverTime Table

            overtimetable = new DataTable();
            overtimetable.Columns.Add("ID", Type.GetType("System.String"));
            overtimetable.Columns.Add("PAYCODE", Type.GetType("System.String"));
            overtimetable.Columns.Add("RATE", Type.GetType("System.String"));
            overtimetable.Columns.Add("FREQUENCY", Type.GetType("System.String"));
            overtimetable.Columns.Add("AMT_EE", Type.GetType("System.String"));
            overtimetable.Columns.Add("OLDVALUE", Type.GetType("System.String"));
            overtimetable.Columns.Add("LASTOP", Type.GetType("System.String"));
            overtimetable.Columns.Add("ROWSTATE", Type.GetType("System.String"));

            // RestDay Table
            restdaytable = new DataTable();
            restdaytable.Columns.Add("ID", Type.GetType("System.String"));
            restdaytable.Columns.Add("PAYCODE", Type.GetType("System.String"));
            restdaytable.Columns.Add("RATE", Type.GetType("System.String"));
            restdaytable.Columns.Add("FREQUENCY", Type.GetType("System.String"));
            restdaytable.Columns.Add("AMT_EE", Type.GetType("System.String"));
            restdaytable.Columns.Add("OLDVALUE", Type.GetType("System.String"));
            restdaytable.Columns.Add("LASTOP", Type.GetType("System.String"));
            restdaytable.Columns.Add("ROWSTATE", Type.GetType("System.String"));


            // Shift Table
            shifttable = new DataTable();
            shifttable.Columns.Add("ID", Type.GetType("System.String"));
            shifttable.Columns.Add("PAYCODE", Type.GetType("System.String"));
            shifttable.Columns.Add("RATE", Type.GetType("System.String"));
            shifttable.Columns.Add("FREQUENCY", Type.GetType("System.String"));
            shifttable.Columns.Add("AMT_EE", Type.GetType("System.String"));
            shifttable.Columns.Add("OLDVALUE", Type.GetType("System.String"));
            shifttable.Columns.Add("LASTOP", Type.GetType("System.String"));
            shifttable.Columns.Add("ROWSTATE", Type.GetType("System.String"));


            //Allowance Table
            allowtable = new DataTable();
            allowtable.Columns.Add("ID", Type.GetType("System.String"));
            allowtable.Columns.Add("PAYCODE", Type.GetType("System.String"));
            // The allowance table adds description, fund flag, currency, split and
            // converted-amount columns, plus NO and OT_TYPE.
            allowtable.Columns.Add("DESC", Type.GetType("System.String"));
            allowtable.Columns.Add("IS_FUND", Type.GetType("System.String"));
            allowtable.Columns.Add("FCURR_CODE", Type.GetType("System.String"));
            allowtable.Columns.Add("SCURR_CODE", Type.GetType("System.String"));
            allowtable.Columns.Add("SPLIT_AMT", Type.GetType("System.String"));
            allowtable.Columns.Add("EXCHANGE_RATE", Type.GetType("System.String"));
            allowtable.Columns.Add("FREQUENCY", Type.GetType("System.String"));
            allowtable.Columns.Add("RATE", Type.GetType("System.String"));
            allowtable.Columns.Add("AMT_EE", Type.GetType("System.String"));
            allowtable.Columns.Add("FAMOUNT_EE", Type.GetType("System.String"));
            allowtable.Columns.Add("FAMOUNT_ER", Type.GetType("System.String"));
            allowtable.Columns.Add("CV_AMT_EE", Type.GetType("System.String"));
            allowtable.Columns.Add("CV_AMT_ER", Type.GetType("System.String"));
            allowtable.Columns.Add("OLDVALUE", Type.GetType("System.String"));
            allowtable.Columns.Add("LASTOP", Type.GetType("System.String"));
            allowtable.Columns.Add("ROWSTATE", Type.GetType("System.String"));
            allowtable.Columns.Add("NO", Type.GetType("System.String"));
            allowtable.Columns.Add("OT_TYPE", Type.GetType("System.String"));

            //Deleted Allowances Table
            tbldeletedallow = new DataTable();
            // Holds allowance rows that have been removed. It mirrors most allowance columns but
            // has no SCURR_CODE, LASTOP or ROWSTATE column.
            tbldeletedallow.Columns.Add("ID", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("PAYCODE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("DESC", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("IS_FUND", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("SPLIT_AMT", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FCURR_CODE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("EXCHANGE_RATE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FREQUENCY", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("RATE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("AMT_EE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("OLDVALUE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FAMOUNT_EE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FAMOUNT_ER", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("CV_AMT_EE", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("CV_AMT_ER", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("NO", Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("OT_TYPE", Type.GetType("System.String"));

            currencycodes = new DataTable();
            currencycodes.Columns.Add("CODE", Type.GetType("System.String"));
            currencycodes.Columns.Add("CODEDESC", Type.GetType("System.String"));

            dtCodes = new DataTable();
            // One row per allowance code, with flag columns IS_TAX, IS_FUND, IS_OT, IS_NPL,
            // IS_GRP, IS_PRORATE and IS_FORMULA.
            dtCodes.Columns.Add("ALLOW_CODE", Type.GetType("System.String"));
            dtCodes.Columns.Add("DESC", Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_TAX", Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_FUND", Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_OT", Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_NPL", Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_GRP", Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_PRORATE", Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_FORMULA", Type.GetType("System.String"));

        }
        /// <summary>
        /// Builds a one-row header table whose cells hold the column captions. The frequency
        /// caption is shortened to "FREQ", and the BUTTONS and BAR cells are left blank.
        /// </summary>
        protected void InitializeHeaders()
        {
            //Declaring the Table of headers
            nplheaders = new DataTable();
            nplheaders.Columns.Add("PAYCODE", Type.GetType("System.String"));
            nplheaders.Columns.Add("RATE", Type.GetType("System.String"));
            nplheaders.Columns.Add("FREQUENCY", Type.GetType("System.String"));
            nplheaders.Columns.Add("AMT_EE", Type.GetType("System.String"));
            nplheaders.Columns.Add("BUTTONS", Type.GetType("System.String"));
            nplheaders.Columns.Add("BAR", Type.GetType("System.String"));

            payrow = nplheaders.NewRow();
            payrow["PAYCODE"] = "PAYCODE";
            payrow["RATE"] = "RATE";
            payrow["FREQUENCY"] = "FREQ";
            payrow["AMT_EE"] = "AMT_EE";
            payrow["BUTTONS"] = "";
            payrow["BAR"] = "";

            nplheaders.Rows.Add(payrow);
        }
        /// <summary>
        /// Resets all five grid tables and fills each with five empty placeholder rows whose IDs
        /// run from 0 to 4. The integer IDs are stored as the strings "0" to "4".
        /// </summary>
        protected void BlankGrid()
        {
            //Creating the Blank table
            InitializeGrid();
            for (int i = 0; i < 5; i++)
            {
                //NPL Grid
                payrow = npltable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                payrow["TABLETYPE"] = "";
                npltable.Rows.Add(payrow);

                //OT Grid
                payrow = overtimetable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                overtimetable.Rows.Add(payrow);

                // RestDay Grid

                payrow = restdaytable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                restdaytable.Rows.Add(payrow);



                // Shift Grid
                payrow = shifttable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                shifttable.Rows.Add(payrow);

                //Allowance Grid
                payrow = allowtable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["DESC"] = "";
                payrow["IS_FUND"] = "";
                // Only allowance placeholders get defaults beyond blanks: SPLIT_AMT "F", ROWSTATE
                // "NORMAL" and NO "0". The other grids leave OLDVALUE, LASTOP and ROWSTATE unset.
                payrow["SPLIT_AMT"] = "F";
                payrow["FCURR_CODE"] = "";
                payrow["EXCHANGE_RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["RATE"] = "";
                payrow["AMT_EE"] = "";
                payrow["FAMOUNT_EE"] = "";
                payrow["FAMOUNT_ER"] = "";
                payrow["CV_AMT_EE"] = "";
                payrow["CV_AMT_ER"] = "";

                payrow["ROWSTATE"] = "NORMAL";
                payrow["NO"] = "0";
                payrow["OT_TYPE"] = "";
                allowtable.Rows.Add(payrow);
            }
        }
        /// <summary>
        /// Returns the CYCLE values of the other cycles that the adapter reports for this employee,
        /// period, cycle and trial mode. Each value is trimmed and the values are joined with no
        /// separator, so rows "1" and "2" give "12". An empty result gives an empty string.
        /// </summary>
        protected string GetOtherCycle()
        {
            string sOtherCycle = string.Empty;
            DataTable dtSource = new DataTable();

            if (RunObj == null)
                RunObj = new PayrollRunAdapter();
            // The shared adapter is pointed at the page's connection and transaction on every
            // call, so the query runs inside the same transaction as the rest of the page.
            RunObj.CONNECTIONS = this.CONNECTIONS;
            RunObj.TRANSACTIONS = this.TRANSACTIONS;
            RunObj.DB.dbConn = this.CONNECTIONS;
            RunObj.DB.dbTrans = this.TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;

            dtSource = RunObj.GetOtherCycle(EMPCODE.Trim(), PERIOD.Trim(), CYCLE.Trim(), TRIALMODE);

            // The type test is also false for null, so a null result falls through to the empty
            // string.
            if (dtSource is DataTable && dtSource != null && dtSource.Rows.Count > 0)
            {
                for (int i = 0; i < dtSource.Rows.Count; i++)
                {
                    sOtherCycle = sOtherCycle + dtSource.Rows[i]["CYCLE"].ToString().Trim();
                }
            }

            return sOtherCycle;
        }
        protected string GetPaidType()
        {
            string sPaidType = "";
            // Only the exact value "T" gives "Semi Monthly"; any other value, including null or
            // lowercase, gives "Monthly".
            if (IS_SEMI_MTH == "T")
            {
                sPaidType = "Semi Monthly";
            }
            else
            {
                sPaidType = "Monthly";
            }
            return sPaidType;
        }
        protected string GetWorkType()
        {
            string sWorkType = "";
            // Known pay-type codes become display labels, for example "SE" becomes "1-SE" and "D3"
            // becomes "DR-3". Any other code, including null, is returned unchanged.
            if (PAY_TYPE == "SE")
            {
                sWorkType = "1-SE";
            }
            else if (PAY_TYPE == "SN")
            {
                sWorkType = "2-SN";
            }
            else if (PAY_TYPE == "D1")
            {
                sWorkType = "DR-1";
            }
            else if (PAY_TYPE == "D2")
            {
                sWorkType = "DR-2";
            }
            else if (PAY_TYPE == "D3")
            {
                sWorkType = "DR-3";
            }
            else if (PAY_TYPE == "D4")
            {
                sWorkType = "DR-4";
            }
            else if (PAY_TYPE == "D5")
            {
                sWorkType = "DR-5";
            }
            else if (PAY_TYPE == "D6")
            {
                sWorkType = "DR-6";
            }
            else if (PAY_TYPE == "D7")
            {
                sWorkType = "DR-7";
            }
            else if (PAY_TYPE == "D8")
            {
                sWorkType = "DR-8";
            }
            else if (PAY_TYPE == "HR1")
            {
                sWorkType = "HR-1";
            }
            else if (PAY_TYPE == "HR2")
            {
                sWorkType = "HR-2";
            }
            else if (PAY_TYPE == "HR3")
            {
                sWorkType = "HR-3";
            }
            else if (PAY_TYPE == "HR4")
            {
                sWorkType = "HR-4";
            }
            else if (PAY_TYPE == "HR5")
            {
                sWorkType = "HR-5";
            }
            else
            {
                sWorkType = PAY_TYPE;
            }
            return sWorkType;
        }
        protected string GetAge()
        {
            Library Lib = new Library();
            // Age as computed by CalcAge from the date of birth measured at PERIOD, returned as a
            // string.
            return Lib.CalcAge(DOB, PERIOD).ToString();
        }

        /// <summary>
        /// Reads the BASIC transaction record for the page's PERIOD, CYCLE, EMPCODE and TRIALMODE.
        /// It returns its DAILYRATE formatted to six decimals, or "0" when no record loads.
        /// </summary>
        protected string GetDailyRate(IDbConnection connections, IDbTransaction transactions)
        {
            _P_HTRX HTRXObj = new _P_HTRX(connections, transactions);
            Library Lib = new Library();
            string value = "";
            try
            {
                // A failure while clearing leftover rows is swallowed so the load below still
                // runs.
                if (HTRXObj.RowCount > 0)
                {
                    HTRXObj.ClearDataSet();
                }
            }
            catch
            {
            }
            if (HTRXObj.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE))
            {
                HTRXObj.Rewind();
                value = Lib.FormatString(HTRXObj.DAILYRATE, "0.000000");
            }
            else
            {
                value = "0";
            }
            HTRXObj = null;
            Lib = null;
            return value;
        }

        /// <summary>
        /// Numeric version of the daily rate. It returns 0 when no BASIC record loads. The EMP_NO
        /// argument is used only for the decimal-places lookup; the record itself is loaded with
        /// the page's EMPCODE.
        /// </summary>
        protected double GetDailyRate(IDbConnection connections, IDbTransaction transactions, string EMP_NO)
        {
            string Rounding = "8";
            // The country comes from the session token and falls back to "SINGAPORE" when the
            // token is missing or its Country is empty.
            string Country = System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty((((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            if (RunObj == null)
                RunObj = new PayrollRunAdapter();
            // The database is opened before GetDecimalPlaces runs, and its result replaces the
            // initial "8".
            RunObj.OpenDB();
            Rounding = RunObj.GetDecimalPlaces(EMP_NO, Country);
            _P_HTRX HTRXObj = new _P_HTRX(connections, transactions);
            Library Lib = new Library();
            double value = 0;
            try
            {
                if (HTRXObj.RowCount > 0)
                {
                    HTRXObj.ClearDataSet();
                }
            }
            catch
            {
            }
            if (HTRXObj.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE))
            {
                HTRXObj.Rewind();
                // Both branches format DAILYRATE to six decimals before converting it back to a
                // double.
                if (!string.IsNullOrEmpty(Rounding) && Rounding.Trim() == "6")
                {
                    value = Convert.ToDouble(Lib.FormatString(HTRXObj.DAILYRATE, "0.000000"));
                }
                else
                {
                    value = Convert.ToDouble(Lib.FormatString(HTRXObj.DAILYRATE, "0.000000"));
                }
            }
            HTRXObj = null;
            Lib = null;
            return value;
        }

        /// <summary>
        /// Hourly counterpart of the numeric daily rate. It uses the same country fallback,
        /// decimal-places lookup and BASIC record, reads HOURLYRATE, and returns 0 when no record
        /// loads.
        /// </summary>
        protected double GetHourlyRate(IDbConnection connections, IDbTransaction transactions, string EMP_NO)
        {
            string Rounding = "2";
            string Country = System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty((((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            if (RunObj == null)
                RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            Rounding = RunObj.GetDecimalPlaces(EMP_NO, Country);
            _P_HTRX HTRXObj = new _P_HTRX(connections, transactions);
            Library Lib = new Library();
            double value = 0;
            try
            {
                if (HTRXObj.RowCount > 0)
                {
                    HTRXObj.ClearDataSet();
                }
            }
            catch
            {
            }
            if (HTRXObj.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE))
            {
                HTRXObj.Rewind();
                // Both branches format HOURLYRATE to six decimals before converting it.
                if (!string.IsNullOrEmpty(Rounding) && Rounding.Trim() == "6")
                {
                    value = Convert.ToDouble(Lib.FormatString(HTRXObj.HOURLYRATE, "0.000000"));
                }
                else
                {
                    value = Convert.ToDouble(Lib.FormatString(HTRXObj.HOURLYRATE, "0.000000"));
                }
            }
            HTRXObj = null;
            Lib = null;
            return value;
        }

        /// <summary>
        /// Returns HOURLYRATE from the BASIC record formatted to six decimals, or "0" when no
        /// record loads.
        /// </summary>
        protected string GetHourlyRate(IDbConnection connections, IDbTransaction transactions)
        {
            _P_HTRX HTRXObj = new _P_HTRX(connections, transactions);
            Library Lib = new Library();
            string value = "";
            try
            {
                if (HTRXObj.RowCount > 0)
                {
                    HTRXObj.ClearDataSet();
                }
            }
            catch
            {
            }
            if (HTRXObj.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE))
            {
                HTRXObj.Rewind();
                value = Lib.FormatString(HTRXObj.HOURLYRATE, "0.000000");
            }
            else
            {
                value = "0";
            }
            HTRXObj = null;
            Lib = null;
            return value;
        }
        /// <summary>
        /// Returns the fifth and sixth characters of PERIOD, a slash, and the cycle; for example,
        /// PERIOD "123407" with CYCLE "2" gives "07/2".
        /// </summary>
        protected string GetOtherPeriod()
        {
            // A PERIOD shorter than six characters is overwritten on the page as "000000", and an
            // empty CYCLE is overwritten as "0", so Substring(4, 2) has enough characters. Later
            // readers of these fields then see the replaced values.
            if (PERIOD.Length < 6)
            {
                PERIOD = "000000";
            }
            if (CYCLE.Length < 1)
            {
                CYCLE = "0";
            }
            return PERIOD.Trim().Substring(4, 2) + "/" + CYCLE.Trim();
        }
        /// <summary>
        /// Maps FUND_LEVY to a class label. "CLASS1" and "NONE" are returned as they are, and any
        /// other value is returned unchanged.
        /// </summary>
        protected string GetClassType()
        {
            string value = "";
            double pryear = 0;
            Library cLib = new Library();
            if (FUND_LEVY == "CLASS1")
            {
                value = "CLASS1";
            }
            else if (FUND_LEVY == "PR")
            {
                // For "PR", the value from CalcAge between the approval date and PERIOD picks the
                // band. A value of 1 or less gives PR1, a value above 1 up to 2 gives PR2 (for
                // example 1.5), and anything above 2 gives PR3.
                pryear = cLib.CalcAge(PR_APPROVE_DATE, PERIOD);
                if (pryear <= 1)
                {
                    value = "PR1";
                }
                else if (pryear > 1 && pryear <= 2)
                {
                    value = "PR2";
                }
                else
                {
                    value = "PR3";
                }
            }
            else if (FUND_LEVY == "NONE")
            {
                value = "NONE";
            }
            else
            {
                value = FUND_LEVY;
            }
            cLib = null;
            return value;
        }
        protected string GetContractedCurrency()
        {
            // Always returns an empty string.
            return "";
        }
        /// <summary>
        /// Reads the FREQUENCY of the BASIC wages transaction for the employee, period, cycle and
        /// trial run, and formats it to two decimals. The result starts at 0 before the query.
        /// </summary>
        protected string GetDaysWorked()
        {
            double result = 0;
            Library oLibrary = new Library();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPCODE", EMPCODE);
            param.Add("PERIOD", PERIOD);
            param.Add("CYCLE", CYCLE);
            param.Add("TRIAL_RUN", TRIALMODE);

            Lorrerex.DbUtil.DbConnect Db = new Lorrerex.DbUtil.DbConnect();
            Db.dbConn = this.CONNECTIONS;
            Db.dbTrans = this.TRANSACTIONS;
            Db.DbSource = 1;
            // Values are passed as named parameters; GetParamSyntax supplies the placeholder
            // prefix for the database in use. Only PAYCODE and TRANSTYPE are fixed literals in the
            // SQL.
            Db.ExecuteScalar("SELECT FREQUENCY FROM P_HTRX WHERE EMPCODE=" + Db.GetParamSyntax() + "EMPCODE AND PERIOD=" + Db.GetParamSyntax() + "PERIOD AND CYCLE=" + Db.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + Db.GetParamSyntax() + "TRIAL_RUN;", true, ref result, param);
            return oLibrary.FormatString(result, "0.00");
        }
        /// <summary>
        /// Returns the AMT_EE of the same BASIC wages transaction as a double, starting from 0.
        /// </summary>
        protected double GetBasicSalary()
        {
            double result = 0;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPCODE", EMPCODE);
            param.Add("PERIOD", PERIOD);
            param.Add("CYCLE", CYCLE);
            param.Add("TRIAL_RUN", TRIALMODE);
            Lorrerex.DbUtil.DbConnect Db = new Lorrerex.DbUtil.DbConnect();
            Db.dbConn = this.CONNECTIONS;
            Db.dbTrans = this.TRANSACTIONS;
            Db.DbSource = 1;
            // The selected column expression is built by DoEncryptDecrypt around AMT_EE rather
            // than naming the column directly.
            Db.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE EMPCODE=" + Db.GetParamSyntax() + "EMPCODE AND PERIOD=" + Db.GetParamSyntax() + "PERIOD AND CYCLE=" + Db.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + Db.GetParamSyntax() + "TRIAL_RUN;", true, ref result, param);
            return result;
        }
        /// <summary>
        /// Returns the trimmed BATCH_GROUP of the first record loaded by batch for this employee,
        /// period, cycle and trial mode, or an empty string when none loads.
        /// </summary>
        protected string GetBatchGroup()
        {
            string sResult = "";

            _P_HTRX _HTRXObj = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (_HTRXObj.LoadByBatch(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                _HTRXObj.Rewind();
                sResult = _HTRXObj.BATCH_GROUP.ToString().Trim();
            }

            return sResult;
        }

        /// <summary>
        /// Puts the NPL grid into edit mode at the requested row. The session table "tblNPL" is
        /// marked, while a masked copy is what gets displayed.
        /// </summary>
        protected void gridviewnpl_RowEditing(object sender, GridViewEditEventArgs e)
        {
            DataTable tblHideWage = (DataTable)Session["dtHideWageEmployees"];
            RunObj = new PayrollRunAdapter();
            DataTable tblTemp = (DataTable)Session["tblNPL"];
            // The display copy is taken before the row is marked, so the bound data does not carry
            // the EDIT markers. Only Session["tblNPL"] records that the row is being edited.
            DataTable dt2ndCopy_NPL = tblTemp.Copy();
            Session["bRowEditing"] = true;
            _NPLInEditMode = true;

            // The table is dereferenced by Copy above, so a missing session table has already
            // thrown by the time this test runs.
            if ((tblTemp != null) & (tblTemp.Rows.Count > 0))
            {
                tblTemp.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                tblTemp.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }

            // When wages are hidden for this employee, RATE and AMT_EE in the display copy are
            // replaced with the adapter's masked text. The session table keeps the real values.
            if (RunObj.GetHideWageChars(HIDEWAGE, tblHideWage, EMPCODE))
            {
                for (int i = 0; i < dt2ndCopy_NPL.Rows.Count; i++)
                {
                    dt2ndCopy_NPL.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, tblHideWage, EMPCODE, dt2ndCopy_NPL.Rows[i]["RATE"].ToString());
                    dt2ndCopy_NPL.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, tblHideWage, EMPCODE, dt2ndCopy_NPL.Rows[i]["AMT_EE"].ToString());
                }
                dt2ndCopy_NPL.AcceptChanges();
            }

            Session["tblNPL"] = tblTemp;

            // EditIndex is set before binding so the grid renders the row in its edit template.
            gridviewnpl.EditIndex = e.NewEditIndex;

            gridviewnpl.DataSource = dt2ndCopy_NPL;
            gridviewnpl.DataBind();
            gridviewnpl.SelectedIndex = gridviewnpl.EditIndex;
            lblMessages.Text = "";
            RunObj = null;
        }
        /// <summary>
        /// Handles the "Edit" command by opening the NPL popup and marking the row given by the
        /// command argument as EDIT in Session["tblNPL"]. For an "Edit" command, GridView also
        /// raises RowEditing after this handler.
        /// </summary>
        protected void gridviewnpl_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                mpeNPLABS.Show();

                // The argument is the row index as text, for example "0" from the button script
                // set in RowDataBound.
                int ind = Convert.ToInt32((string)e.CommandArgument);
                DataTable tblTemp = (DataTable)Session["tblNPL"];

                if ((tblTemp != null) & (tblTemp.Rows.Count > 0))
                {
                    tblTemp.Rows[ind]["ROWSTATE"] = "EDIT";
                    tblTemp.Rows[ind]["LASTOP"] = "EDIT";
                }

                Session["tblNPL"] = tblTemp;

                lblMessages.Text = "";

            }

        }
        /// <summary>
        /// Runs only for data rows while the grid is not in edit mode. It adds hover highlighting
        /// and wires btnNPLABS to post an Edit command for row 0.
        /// </summary>
        protected void gridviewnpl_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow & gridviewnpl.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                // The postback reference "Edit$0" reaches RowCommand with CommandName "Edit" and
                // argument "0". It is set again for every data row bound, always with the same
                // value.
                btnNPLABS.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gridviewnpl, "Edit$0");
            }


        }
        /// <summary>
        /// Rest-day version of the NPL edit handler. It opens the rest-day popup, marks the row in
        /// Session["tblRD"], and binds a copy that may be masked.
        /// </summary>
        protected void gridviewrestday_RowEditing(object sender, GridViewEditEventArgs e)
        {
            mpRestday.Show();
            RunObj = new PayrollRunAdapter();

            DataTable tblHideWage = (DataTable)Session["dtHideWageEmployees"];
            DataTable tblTemp = (DataTable)Session["tblRD"];
            // As with NPL, the copy is taken before the row is marked EDIT, so the bound rows do
            // not carry the markers.
            DataTable dt2ndCopy_RD = tblTemp.Copy();
            Session["bRowEditing"] = true;
            _RDInEditMode = true;

            if ((tblTemp != null) & (tblTemp.Rows.Count > 0))
            {
                tblTemp.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                tblTemp.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }


            if (RunObj.GetHideWageChars(HIDEWAGE, tblHideWage, EMPCODE))
            {
                for (int i = 0; i < dt2ndCopy_RD.Rows.Count; i++)
                {
                    dt2ndCopy_RD.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, tblHideWage, EMPCODE, dt2ndCopy_RD.Rows[i]["RATE"].ToString());
                    dt2ndCopy_RD.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, tblHideWage, EMPCODE, dt2ndCopy_RD.Rows[i]["AMT_EE"].ToString());
                }
                dt2ndCopy_RD.AcceptChanges();
            }

            Session["tblRD"] = tblTemp;

            gridviewrestday.EditIndex = e.NewEditIndex;


            // SelectedIndex is set before DataBind here, the reverse of the NPL handler; both end
            // with the edited row selected.
            gridviewrestday.SelectedIndex = gridviewrestday.EditIndex;
            gridviewrestday.DataSource = dt2ndCopy_RD;
            gridviewrestday.DataBind();

            lblMessages.Text = "";
            RunObj = null;
        }

        /// <summary>
        /// Adds hover highlighting to data rows while no rest-day row is being edited. It wires
        /// btnRestday to post an Edit command for row 0 of the rest-day grid.
        /// </summary>
        protected void gridviewrestday_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow & gridviewrestday.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                btnRestday.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gridviewrestday, "Edit$0");
            }
        }
    }
}
