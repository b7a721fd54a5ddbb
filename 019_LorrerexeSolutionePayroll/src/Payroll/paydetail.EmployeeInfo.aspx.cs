/*
 * Supplies the payroll detail page with employee lookups, display helpers and grid handling for
 * one employee's pay transactions in a given PERIOD and CYCLE. Name and script lookups read the
 * employee table held in Session. The rate, frequency, salary and batch readers query P_HTRX rows
 * for the BASIC pay code through the shared CONNECTIONS and TRANSACTIONS and the TRIALMODE flag.
 * InitializeGrid defines string-typed in-memory tables for the pay sections, and BlankGrid refills
 * them with placeholder rows. The NPL and rest-day grid handlers keep their working tables in
 * Session, mark the chosen row as being edited, and bind a copy whose RATE and AMT_EE may be
 * masked by the hide-wage check.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Xml.Xsl;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.Class;
using Infragistics.WebUI.UltraWebChart;
using System.Windows.Forms;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Scratch reference that GetEmployeeName and GetEmployeeScriptCount each overwrite with
        /// Session["tblEmployee"] before they search it.
        /// </summary>
        private DataTable dtEmployeeName = null;

        /// <summary>
        /// Returns EMP_NAME from the first row in Session["tblEmployee"] whose EMP_NO equals
        /// EMPCODE. It returns an empty string when EMPCODE is null or empty, when the session
        /// table is missing or has no rows, when no row matches, or when the name is blank.
        /// </summary>
        protected string GetEmployeeName(string EMPCODE)
        {
            string EmployeeName = string.Empty;
            dtEmployeeName = (DataTable)Session["tblEmployee"];
            if (EMPCODE != null && !string.IsNullOrEmpty(EMPCODE) && dtEmployeeName!=null && dtEmployeeName.Rows.Count>0)
            {
                // Apostrophes are doubled so the code stays inside the quoted DataTable.Select
                // literal; for example AB'1 becomes the filter EMP_NO='AB''1'.
                DataRow[] dr = dtEmployeeName.Select("EMP_NO='" + EMPCODE.Replace("'", "''") + "'");
                if (dr != null && dr.Length > 0)
                    EmployeeName = dr[0]["EMP_NAME"] != null && !string.IsNullOrEmpty(dr[0]["EMP_NAME"].ToString()) ? dr[0]["EMP_NAME"].ToString() : "";
            }
            return EmployeeName;
        }

        /// <summary>
        /// Reports whether the first matching employee row has a SCRIPT_COUNT above zero. It uses
        /// the same session table and quoting as GetEmployeeName and returns false in the same
        /// missing-data cases.
        /// </summary>
        protected bool GetEmployeeScriptCount(string EMPCODE)
        {
            bool isShowScript = false;
            dtEmployeeName = (DataTable)Session["tblEmployee"];
            if (EMPCODE != null && !string.IsNullOrEmpty(EMPCODE) && dtEmployeeName != null && dtEmployeeName.Rows.Count > 0)
            {
                DataRow[] dr = dtEmployeeName.Select("EMP_NO='" + EMPCODE.Replace("'", "''") + "'");
                // A blank SCRIPT_COUNT gives false, 3 gives true and 0 gives false; a non-numeric
                // value makes Convert.ToInt32 throw.
                if (dr != null && dr.Length > 0)
                    isShowScript = dr[0]["SCRIPT_COUNT"] != null && !string.IsNullOrEmpty(dr[0]["SCRIPT_COUNT"].ToString()) ? Convert.ToInt32(dr[0]["SCRIPT_COUNT"].ToString()) > 0 ? true : false : false;
            }
            return isShowScript;
        }

        /// <summary>
        /// Connection and transaction used by GetOtherCycle, GetDaysWorked, GetBasicSalary and
        /// GetBatchGroup. Those methods pass them unchanged to their data objects, so they need to
        /// be set before any of those methods runs.
        /// </summary>
        IDbConnection CONNECTIONS;
        IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Passed to RunObj.GetHideWageChars by the row-editing handlers; together with the
        /// hide-wage employee table it decides whether RATE and AMT_EE are masked.
        /// </summary>
        protected string HIDEWAGE = string.Empty;

        /// <summary>
        /// Set to true when a row of the NPL grid enters edit mode; the rest-day flag below is set
        /// the same way by the rest-day handler.
        /// </summary>
        private bool _NPLInEditMode;
        private bool _RDInEditMode;
        /// <summary>
        /// Scratch row reused by InitializeHeaders and BlankGrid while they build rows; after
        /// either method runs it holds the last row built.
        /// </summary>
        private DataRow payrow = null;



        /// <summary>
        /// Trial-run flag passed to every P_HTRX load and adapter call here, and bound as TRIAL_RUN
        /// in the SQL queries.
        /// </summary>
        private char TRIALMODE = 'X';

        /// <summary>
        /// Replaces the section tables with new, empty tables in which every column is a string, so
        /// any rows those fields held are dropped. The NPL, overtime, rest-day and shift tables
        /// share ID, PAYCODE, RATE, FREQUENCY and AMT_EE plus the OLDVALUE, LASTOP and ROWSTATE
        /// tracking columns. Only the NPL table adds TABLETYPE.
        /// </summary>
        protected void InitializeGrid()
        {
            npltable = new DataTable();
            npltable.Columns.Add("ID", System.Type.GetType("System.String"));            
            npltable.Columns.Add("PAYCODE", System.Type.GetType("System.String"));

            npltable.Columns.Add("RATE", System.Type.GetType("System.String"));
            npltable.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            npltable.Columns.Add("AMT_EE", System.Type.GetType("System.String"));

            npltable.Columns.Add("TABLETYPE", System.Type.GetType("System.String"));
            npltable.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            npltable.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            npltable.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            overtimetable = new DataTable();
            overtimetable.Columns.Add("ID", System.Type.GetType("System.String"));
            overtimetable.Columns.Add("PAYCODE", System.Type.GetType("System.String"));

            overtimetable.Columns.Add("RATE", System.Type.GetType("System.String"));
            overtimetable.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            overtimetable.Columns.Add("AMT_EE", System.Type.GetType("System.String"));

            overtimetable.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            overtimetable.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            overtimetable.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            restdaytable = new DataTable();
            restdaytable.Columns.Add("ID", System.Type.GetType("System.String"));
            restdaytable.Columns.Add("PAYCODE", System.Type.GetType("System.String"));

            restdaytable.Columns.Add("RATE", System.Type.GetType("System.String"));
            restdaytable.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            restdaytable.Columns.Add("AMT_EE", System.Type.GetType("System.String"));


            restdaytable.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            restdaytable.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            restdaytable.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            shifttable = new DataTable();
            shifttable.Columns.Add("ID", System.Type.GetType("System.String"));
            shifttable.Columns.Add("PAYCODE", System.Type.GetType("System.String"));

            shifttable.Columns.Add("RATE", System.Type.GetType("System.String"));
            shifttable.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            shifttable.Columns.Add("AMT_EE", System.Type.GetType("System.String"));

            shifttable.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            shifttable.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            shifttable.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // The allowance table adds a description, a fund flag, split and currency columns, the
            // FAMOUNT and CV_AMT amount pairs for EE and ER, a sequence NO and OT_TYPE.
            allowtable = new DataTable();
            allowtable.Columns.Add("ID", System.Type.GetType("System.String"));
            allowtable.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("DESC", System.Type.GetType("System.String"));
            allowtable.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
            allowtable.Columns.Add("FCURR_CODE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("SCURR_CODE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("SPLIT_AMT", System.Type.GetType("System.String"));
            allowtable.Columns.Add("EXCHANGE_RATE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            allowtable.Columns.Add("RATE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("FAMOUNT_EE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("FAMOUNT_ER", System.Type.GetType("System.String"));
            allowtable.Columns.Add("CV_AMT_EE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("CV_AMT_ER", System.Type.GetType("System.String"));
            allowtable.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            allowtable.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));
            allowtable.Columns.Add("NO", System.Type.GetType("System.String"));
            allowtable.Columns.Add("OT_TYPE", System.Type.GetType("System.String"));

            // Holds removed allowance rows. It has the allowance columns except LASTOP and
            // ROWSTATE, so a row moved here cannot carry those two values.
            tbldeletedallow = new DataTable();
            tbldeletedallow.Columns.Add("ID", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("DESC", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("SPLIT_AMT", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FCURR_CODE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("SCURR_CODE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("EXCHANGE_RATE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("RATE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FAMOUNT_EE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("FAMOUNT_ER", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("CV_AMT_EE", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("CV_AMT_ER", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("NO", System.Type.GetType("System.String"));
            tbldeletedallow.Columns.Add("OT_TYPE", System.Type.GetType("System.String"));

            // Lookup tables for currency codes and for allowance-code definitions with their flag
            // columns; BlankGrid leaves both empty.
            currencycodes = new DataTable();
            currencycodes.Columns.Add("CODE", System.Type.GetType("System.String"));
            currencycodes.Columns.Add("CODEDESC", System.Type.GetType("System.String"));

            dtCodes = new DataTable();
            dtCodes.Columns.Add("ALLOW_CODE", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("DESC", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_TAX", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_OT", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_NPL", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_GRP", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_PRORATE", System.Type.GetType("System.String"));
            dtCodes.Columns.Add("IS_FORMULA", System.Type.GetType("System.String"));
        }

        /// <summary>
        /// Builds a one-row header table in which each cell holds its own caption. FREQUENCY is
        /// shown as FREQ, and the BUTTONS and BAR cells are left blank.
        /// </summary>
        protected void InitializeHeaders()
        {
            nplheaders = new DataTable();
            nplheaders.Columns.Add("PAYCODE", System.Type.GetType("System.String"));            
            nplheaders.Columns.Add("RATE", System.Type.GetType("System.String"));
            nplheaders.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            nplheaders.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            nplheaders.Columns.Add("BUTTONS", System.Type.GetType("System.String"));
            nplheaders.Columns.Add("BAR", System.Type.GetType("System.String"));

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
        /// Resets the section tables through InitializeGrid, then adds five placeholder rows with
        /// IDs 0 to 4 to each of the NPL, overtime, rest-day, shift and allowance tables. The
        /// deleted-allowance, currency and code tables stay empty.
        /// </summary>
        protected void BlankGrid()
        {
            InitializeGrid();
            for (int i = 0; i < 5; i = i + 1)
            {
                payrow = npltable.NewRow();
                // ID is assigned as an int but is stored as the strings "0" to "4", because the
                // column type is String.
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";                
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                payrow["TABLETYPE"] = "";
                npltable.Rows.Add(payrow);

                payrow = overtimetable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";                
                payrow["AMT_EE"] = "";
                overtimetable.Rows.Add(payrow);

                payrow = restdaytable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                restdaytable.Rows.Add(payrow);

                payrow = shifttable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                shifttable.Rows.Add(payrow);

                payrow = allowtable.NewRow();
                payrow["ID"] = i;
                payrow["PAYCODE"] = "";
                payrow["DESC"] = "";
                payrow["IS_FUND"] = "";
                // Only the allowance placeholders get non-blank defaults: SPLIT_AMT "F", ROWSTATE
                // "NORMAL" and NO "0". The other tables leave ROWSTATE null.
                payrow["SPLIT_AMT"] = "F";
                payrow["FCURR_CODE"] = "";
                payrow["SCURR_CODE"] = "";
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
        /// Lists the other cycles the employee has in PERIOD by joining their trimmed CYCLE values
        /// with no separator. Rows 1 and 2 give "12", and no rows give an empty string.
        /// </summary>
        protected string GetOtherCycle()
        {
            string tempstr = string.Empty;
            DataTable dt = new DataTable();
            // RunObj is created only if it is absent. It and its DB object are pointed at the
            // page's shared connection and transaction, so the query runs inside that same
            // transaction.
            RunObj = RunObj == null ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            dt = RunObj.GetOtherCycle(EMPCODE.Trim(), PERIOD.Trim(), CYCLE.Trim(), TRIALMODE);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                    tempstr = tempstr + dt.Rows[i]["CYCLE"].ToString().Trim();
            }
            return tempstr;
        }

        /// <summary>
        /// An IS_SEMI_MTH of "T" gives Semi Monthly; any other value, including null, gives
        /// Monthly.
        /// </summary>
        protected string GetPaidType()
        {
            string temp1 = "";
            if (IS_SEMI_MTH == "T")
                temp1 = "Semi Monthly";
            else
                temp1 = "Monthly";

            return temp1;
        }

        /// <summary>
        /// Maps PAY_TYPE codes to display labels, such as D3 to DR-3 and HR2 to HR-2. A code not in
        /// the list is returned unchanged, and null stays null.
        /// </summary>
        protected string GetWorkType()
        {
            string temp2 = "";
            if (PAY_TYPE == "SE")
                temp2 = "1-SE";
            else if (PAY_TYPE == "SN")
                temp2 = "2-SN";
            else if (PAY_TYPE == "D1")
                temp2 = "DR-1";
            else if (PAY_TYPE == "D2")
                temp2 = "DR-2";
            else if (PAY_TYPE == "D3")
                temp2 = "DR-3";
            else if (PAY_TYPE == "D4")
                temp2 = "DR-4";
            else if (PAY_TYPE == "D5")
                temp2 = "DR-5";
            else if (PAY_TYPE == "D6")
                temp2 = "DR-6";
            else if (PAY_TYPE == "D7")
                temp2 = "DR-7";
            else if (PAY_TYPE == "D8")
                temp2 = "DR-8";
            else if (PAY_TYPE == "HR1")
                temp2 = "HR-1";
            else if (PAY_TYPE == "HR2")
                temp2 = "HR-2";
            else if (PAY_TYPE == "HR3")
                temp2 = "HR-3";
            else if (PAY_TYPE == "HR4")
                temp2 = "HR-4";
            else if (PAY_TYPE == "HR5")
                temp2 = "HR-5";
            else
                temp2 = PAY_TYPE;

            return temp2;
        }

        /// <summary>
        /// Computes the age from DOB as of PERIOD through Library.CalcAge and returns it in its
        /// default string form.
        /// </summary>
        protected string GetAge()
        {
            PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();

            return lib.CalcAge(DOB, PERIOD).ToString();
        }

        /// <summary>
        /// Loads the employee's BASIC P_HTRX row for PERIOD, CYCLE and TRIALMODE and returns
        /// DAILYRATE formatted to six decimals, or "0" when no row loads. As a side effect it
        /// checks chkIsAdjustBasic when ADJ_BASIC is "T". When no row is found, the checkbox is
        /// left as it was.
        /// </summary>
        protected string GetDailyRate(IDbConnection connections, IDbTransaction transactions)
        {
            PayrollCore.DataAccess._P_HTRX p_htrx = new PayrollCore.DataAccess._P_HTRX(connections, transactions);
            PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();
            string tempstr = "";

            // Any rows the data object already holds are cleared first. An exception from RowCount
            // or ClearDataSet is swallowed, so the load below still runs.
            try
            {
                if (p_htrx.RowCount > 0)
                    p_htrx.ClearDataSet();
            }
            catch { }

            if (p_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE, false))
            {
                p_htrx.Rewind();
                // The "0.000000" pattern gives six digits after the point.
                tempstr = lib.FormatString(p_htrx.DAILYRATE, "0.000000");
                chkIsAdjustBasic.Checked = p_htrx.ADJ_BASIC == "T" ? true : false;
            }
            else
            {
                tempstr = "0";
            }

            p_htrx = null;
            lib = null;
            return tempstr;
        }

        /// <summary>
        /// Numeric overload: returns DAILYRATE rounded to six decimals as a double, or 0 when no
        /// BASIC row loads. Unlike the string overload, it never touches chkIsAdjustBasic.
        /// </summary>
        protected double GetDailyRate(IDbConnection connections, IDbTransaction transactions,string EMP_NO)
        {
            string decimalplaces = "8";
            // The country comes from the EPayrollToken in Session when it has one, and is
            // SINGAPORE otherwise. Together with EMP_NO it selects the decimal-places setting
            // through RunObj, which is created here if absent and then opened.
            string country = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            if (RunObj == null)
                RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            decimalplaces = RunObj.GetDecimalPlaces(EMP_NO, country);
            PayrollCore.DataAccess._P_HTRX p_htrx = new PayrollCore.DataAccess._P_HTRX(connections, transactions);
            PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();
            double tempstr = 0;

            try
            {
                if (p_htrx.RowCount > 0)
                    p_htrx.ClearDataSet();
            }
            catch { }

            // The row is keyed by the page's EMPCODE; EMP_NO is used only for the decimal-places
            // lookup above.
            if (p_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE, false))
            {
                p_htrx.Rewind();
                if (!string.IsNullOrEmpty(decimalplaces) && decimalplaces.Trim() == "6")
                    tempstr = Convert.ToDouble(lib.FormatString(p_htrx.DAILYRATE, "0.000000"));
                else
                    tempstr = Convert.ToDouble(lib.FormatString(p_htrx.DAILYRATE, "0.000000"));
            }

            p_htrx = null;
            lib = null;
            return tempstr;
        }

        /// <summary>
        /// Works like the numeric GetDailyRate but reads HOURLYRATE, with decimalplaces starting at
        /// "2" before the lookup. Its LoadByKey call omits the trailing false argument that the
        /// other loads pass.
        /// </summary>
        protected double GetHourlyRate(IDbConnection connections, IDbTransaction transactions,string EMP_NO)
        {
            string decimalplaces = "2";
            string country = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            if (RunObj == null)
                RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            decimalplaces = RunObj.GetDecimalPlaces(EMP_NO, country);
            PayrollCore.DataAccess._P_HTRX p_htrx = new PayrollCore.DataAccess._P_HTRX(connections, transactions);
            PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();
            double tempstr = 0;

            try
            {
                if (p_htrx.RowCount > 0)
                    p_htrx.ClearDataSet();
            }
            catch { }

            if (p_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE))
            {
                p_htrx.Rewind();
                if (!string.IsNullOrEmpty(decimalplaces) && decimalplaces.Trim() == "6")
                    tempstr = Convert.ToDouble(lib.FormatString(p_htrx.HOURLYRATE, "0.000000"));
                else
                    tempstr = Convert.ToDouble(lib.FormatString(p_htrx.HOURLYRATE, "0.000000"));
            }

            p_htrx = null;
            lib = null;
            return tempstr;
        }

        /// <summary>
        /// String counterpart that returns HOURLYRATE to six decimals, or "0" when no BASIC row
        /// loads. Unlike the string GetDailyRate, it sets no control.
        /// </summary>
        protected string GetHourlyRate(IDbConnection connections, IDbTransaction transactions)
        {
            PayrollCore.DataAccess._P_HTRX p_htrx = new PayrollCore.DataAccess._P_HTRX(connections, transactions);
            PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();
            string tempstr = "";

            try
            {
                if (p_htrx.RowCount > 0)
                    p_htrx.ClearDataSet();
            }
            catch { }

            if (p_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE, false))
            {
                p_htrx.Rewind();
                tempstr = lib.FormatString(p_htrx.HOURLYRATE, "0.000000");
            }
            else
            {
                tempstr = "0";
            }

            p_htrx = null;
            lib = null;
            return tempstr;
        }

        /// <summary>
        /// Builds a month/cycle label from characters five and six of PERIOD and the trimmed CYCLE.
        /// For example, a six-character PERIOD ending in 07 with CYCLE 2 gives "07/2".
        /// </summary>
        protected string GetOtherPeriod()
        {
            // Values that are too short are replaced in the page fields themselves, so later code
            // sees them too. A short PERIOD becomes "000000" and an empty CYCLE becomes "0", which
            // gives the label "00/0".
            if (PERIOD.Length < 6)
                PERIOD = "000000";
            if (CYCLE.Length < 1)
                CYCLE = "0";

            return PERIOD.Trim().Substring(4, 2) + "/" + CYCLE.Trim();
        }

        /// <summary>
        /// Derives the fund class from FUND_LEVY. Every value other than PR is returned unchanged,
        /// including CLASS1 and NONE. For PR, the years from PR_APPROVE_DATE to PERIOD choose the
        /// class.
        /// </summary>
        protected string GetClassType()
        {
            string FundType = "";
            double Age;
            PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();

            if (FUND_LEVY == "CLASS1")
                FundType = "CLASS1";
            else if (FUND_LEVY == "PR")
            {
                Age = lib.CalcAge(PR_APPROVE_DATE, PERIOD);
                // Up to 1 year gives PR1, above 1 up to 2 gives PR2, and anything above 2 gives
                // PR3. So exactly 1 gives PR1, 1.5 gives PR2 and 2.5 gives PR3.
                if (Age <= 1)
                    FundType = "PR1";
                else if (Age > 1 && Age <= 2)
                    FundType = "PR2";
                else
                    FundType = "PR3";
            }
            else if (FUND_LEVY == "NONE")
                FundType = "NONE";
            else
                FundType = FUND_LEVY;

            lib = null;
            return FundType;
        }

        protected string GetContractedCurrency()
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads FREQUENCY from the employee's BASIC WAGES row in P_HTRX for PERIOD, CYCLE and
        /// TRIALMODE through the shared connection and transaction, and returns it formatted with
        /// two decimals.
        /// </summary>
        protected string GetDaysWorked()
        {
            double FREQUENCY = 0;
            PayrollCore.Lib.Library lib = new PayrollCore.Lib.Library();
            System.Collections.Generic.Dictionary<string, object> dic_params = new System.Collections.Generic.Dictionary<string, object>();
            dic_params.Add("EMPCODE", EMPCODE);
            dic_params.Add("PERIOD", PERIOD);
            dic_params.Add("CYCLE", CYCLE);
            dic_params.Add("TRIAL_RUN", TRIALMODE);

            Lorrerex.DbUtil.DbConnect dbcon = new Lorrerex.DbUtil.DbConnect();
            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;
            // Each placeholder is GetParamSyntax's prefix followed by a name that matches a
            // dictionary key. Only the pay code and the transaction type are literals in the SQL
            // text. FREQUENCY starts at 0 and is filled through the ref argument.
            dbcon.ExecuteScalar(@"SELECT FREQUENCY 
                                  FROM P_HTRX 
                                  WHERE EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE AND " + "PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND " +
                                 "CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' " +
                                 "AND TRIAL_RUN=" + dbcon.GetParamSyntax() + "TRIAL_RUN;", true, ref FREQUENCY, dic_params);
            dbcon = null;
            return lib.FormatString(FREQUENCY, "0.00");
        }

        /// <summary>
        /// Returns the employee's BASIC WAGES AMT_EE for PERIOD, CYCLE and TRIALMODE as a double.
        /// The value starts at 0.0 and is filled through the ref argument.
        /// </summary>
        protected double GetBasicSalary()
        {
            double BasicSalary = 0.0;
            System.Collections.Generic.Dictionary<string, object> dic_params = new System.Collections.Generic.Dictionary<string, object>();
            dic_params.Add("EMPCODE", EMPCODE);
            dic_params.Add("PERIOD", PERIOD);
            dic_params.Add("CYCLE", CYCLE);
            dic_params.Add("TRIAL_RUN", TRIALMODE);

            Lorrerex.DbUtil.DbConnect dbcon = new Lorrerex.DbUtil.DbConnect();
            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            // The AMT_EE column expression is produced by DoEncryptDecrypt and spliced into the
            // SQL text, while the key values remain bound parameters.
            dbcon.ExecuteScalar(@"SELECT "+ DoEncryptDecrypt("AMT_EE", true)+" "+
                                @"FROM P_HTRX 
                                  WHERE EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE AND " + "PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND " +
                                 "CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' " +
                                 "AND TRIAL_RUN=" + dbcon.GetParamSyntax() + "TRIAL_RUN;", true, ref BasicSalary, dic_params);

            return BasicSalary;
        }

        /// <summary>
        /// Returns the trimmed BATCH_GROUP of the first row that LoadByBatch loads for this
        /// employee, PERIOD, CYCLE and TRIALMODE, or an empty string when nothing loads.
        /// </summary>
        protected string GetBatchGroup()
        {
            string BatchGroup = "";

            PayrollCore.DataAccess._P_HTRX p_htrx = new PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (p_htrx.LoadByBatch(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                p_htrx.Rewind();
                BatchGroup = p_htrx.BATCH_GROUP.ToString().Trim();
            }

            return BatchGroup;
        }

        /// <summary>
        /// Puts an NPL row into edit mode. The session table tblNPL keeps the real values and has
        /// that row marked EDIT. The grid shows a copy, which is masked when hide-wage applies.
        /// </summary>
        protected void gridviewnpl_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            DataTable dtHideWageEmployees = (DataTable)System.Web.HttpContext.Current.Session["dtHideWageEmployees"];
            // A new adapter replaces any existing RunObj and is set to null at the end, so a
            // method that later reuses RunObj creates another one.
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            DataTable npltable = (DataTable)Session["tblNPL"];
            // With no session table, the grid is bound to an empty DataTable and the EDIT marking
            // below is skipped.
            DataTable npltableforedit = npltable != null ? (DataTable)npltable.Copy() : new DataTable();
            Session["bRowEditing"] = true;
            _NPLInEditMode = true;
            if (npltable != null && npltable.Rows.Count > 0)
            {
                npltable.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                npltable.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }

            // Only the copy's RATE and AMT_EE pass through GetHideWageChars, so tblNPL in Session
            // keeps the unmasked amounts.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {

                for (int i = 0; i < npltableforedit.Rows.Count; i++)
                {
                    npltableforedit.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, npltableforedit.Rows[i]["RATE"].ToString());
                    npltableforedit.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, npltableforedit.Rows[i]["AMT_EE"].ToString());
                }
                // Marks the masked values as unchanged in the copy only; tblNPL is not affected.
                npltableforedit.AcceptChanges();
            }


            Session["tblNPL"] = npltable;
            // EditIndex is set before DataBind so that the chosen row renders with its edit
            // template.
            gridviewnpl.EditIndex = e.NewEditIndex;
            gridviewnpl.DataSource = npltableforedit;
            gridviewnpl.DataBind();
            gridviewnpl.SelectedIndex = gridviewnpl.EditIndex;
            RunObj = null;

        }

        /// <summary>
        /// Handles the Edit command: it opens the mpeNPLABS popup and marks the row whose index is
        /// in CommandArgument as EDIT in tblNPL. Because Edit is a built-in GridView command name,
        /// the grid then raises RowEditing, which binds the row.
        /// </summary>
        protected void gridviewnpl_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                mpeNPLABS.Show();
                // CommandArgument must hold a row index; the Edit$0 postback wired in RowDataBound
                // supplies "0".
                int RowIndex = Convert.ToInt32((String)e.CommandArgument);
                DataTable npltable = (DataTable)Session["tblNPL"];
                if (npltable != null && npltable.Rows.Count > 0)
                {
                    npltable.Rows[RowIndex]["ROWSTATE"] = "EDIT";
                    npltable.Rows[RowIndex]["LASTOP"] = "EDIT";
                }

                Session["tblNPL"] = npltable;
            }
        }

        /// <summary>
        /// Adds hover highlighting to data rows, but only while no row is being edited. It also
        /// points btnNPLABS at a postback of Edit$0, so that button always edits the first row; the
        /// same value is reassigned for each data row.
        /// </summary>
        protected void gridviewnpl_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow && gridviewnpl.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] =
                    "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] =
                    "this.style.textDecoration='none';this.style.backgroundColor=''";
                // GetPostBackClientHyperlink returns a javascript: URL that posts back to
                // gridviewnpl with the argument Edit$0.
                btnNPLABS.Attributes["onclick"] =
                ClientScript.GetPostBackClientHyperlink(this.gridviewnpl, "Edit$" + "0");
            }
        }

        /// <summary>
        /// Follows the same flow as gridviewnpl_RowEditing, but for the rest-day grid and tblRD. It
        /// opens mpRestday first and sets SelectedIndex before binding instead of after.
        /// </summary>
        protected void gridviewrestday_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            mpRestday.Show();
            DataTable dtHideWageEmployees = (DataTable)System.Web.HttpContext.Current.Session["dtHideWageEmployees"];
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();

            DataTable restdaytable = (DataTable)Session["tblRD"];
            DataTable restdaytableforedit = restdaytable != null ? (DataTable)restdaytable.Copy() : new DataTable();

            Session["bRowEditing"] = true;
            _RDInEditMode = true;
            if (restdaytable != null && restdaytable.Rows.Count > 0)
            {
                restdaytable.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                restdaytable.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }

            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {

                for (int i = 0; i < restdaytableforedit.Rows.Count; i++)
                {
                    restdaytableforedit.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, restdaytableforedit.Rows[i]["RATE"].ToString());
                    restdaytableforedit.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, restdaytableforedit.Rows[i]["AMT_EE"].ToString());
                }
                restdaytableforedit.AcceptChanges();
            }
            // Storing the marked table back keeps the EDIT state for the next postback, while the
            // display copy is used only for this binding.
            Session["tblRD"] = restdaytable;
            gridviewrestday.EditIndex = e.NewEditIndex;

            gridviewrestday.SelectedIndex = gridviewrestday.EditIndex;

            gridviewrestday.DataSource = restdaytableforedit;
            gridviewrestday.DataBind();
            RunObj = null;
        }

        /// <summary>
        /// Rest-day counterpart of gridviewnpl_RowDataBound; it wires btnRestday to Edit$0 on the
        /// rest-day grid.
        /// </summary>
        protected void gridviewrestday_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow && gridviewrestday.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] =
                    "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] =
                    "this.style.textDecoration='none';this.style.backgroundColor=''";
                btnRestday.Attributes["onclick"] =
                ClientScript.GetPostBackClientHyperlink(this.gridviewrestday, "Edit$" + "0");
            }
        }

        /// <summary>
        /// Marks the row from CommandArgument as EDIT in tblRD, binds the grid to that session
        /// table with the row in edit mode, and opens mpRestday. This binding shows the stored
        /// values directly; the masked copy comes from RowEditing, which the grid raises for the
        /// Edit command.
        /// </summary>
        protected void gridviewrestday_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                int RowIndex = Convert.ToInt32((String)e.CommandArgument);
                DataTable restdaytable = (DataTable)Session["tblRD"];
                if (restdaytable != null && restdaytable.Rows.Count > 0)
                {
                    restdaytable.Rows[RowIndex]["ROWSTATE"] = "EDIT";
                    restdaytable.Rows[RowIndex]["LASTOP"] = "EDIT";
                }
                Session["tblRD"] = restdaytable;

                gridviewrestday.EditIndex = RowIndex;
                gridviewrestday.DataSource = restdaytable;
                gridviewrestday.DataBind();
                gridviewrestday.SelectedIndex = gridviewrestday.EditIndex;
                mpRestday.Show();
            }
        }
    }
}
