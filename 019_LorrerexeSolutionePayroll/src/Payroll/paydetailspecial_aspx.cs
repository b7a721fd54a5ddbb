/*
 * Page code that builds in-memory pay-line tables, reads details of one employee's pay run and
 * drives editing for two of its grids. InitializeGrid defines string-typed tables for the NPL,
 * overtime, rest-day, shift and allowance grids, and BlankGrid fills them with five placeholder
 * rows each. The Get helpers read the employee table held in session or query P_HTRX for the BASIC
 * line, keyed by the page fields PERIOD, CYCLE, EMPCODE and TRIALMODE, or turn page codes into
 * display labels. The grid handlers mark a session-held row as EDIT and rebind the grid from a
 * copy whose RATE and AMT_EE may be masked, so masked text never reaches the session table.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Adapters = Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Looks up EMP_NAME for the employee code in the session table "tblEmployee" and returns
        /// an empty string when the code is null or empty, the table is missing or empty, or no row
        /// matches. The lookup also stores that table in the shared field dtEmployeeName as a side
        /// effect.
        /// </summary>
        protected string GetEmployeeName(string EMPCODE)
        {
            string EMPNAME = string.Empty;
            dtEmployeeName = (DataTable)Session["tblEmployee"];
            if (EMPCODE != null && !string.IsNullOrEmpty(EMPCODE)
                && dtEmployeeName != null  && dtEmployeeName.Rows.Count > 0)
            {
                // Single quotes are doubled for the DataTable filter expression, so a code A'1
                // becomes EMP_NO='A''1'. Without this a quote in the code would end the literal
                // early and break the filter. Only the first matching row is used.
                DataRow[] dr = dtEmployeeName.Select("EMP_NO='" + EMPCODE.Replace("'", "''") + "'");
                if (dr!=null && dr.Length > 0)
                {
                    // A DBNull name is not null, but its ToString() is empty, so the empty-string
                    // check is what turns a DBNull name into "".
                    EMPNAME = dr[0]["EMP_NAME"] != null && !string.IsNullOrEmpty(dr[0]["EMP_NAME"].ToString()) ? dr[0]["EMP_NAME"].ToString() : "";
                }
            }
            return EMPNAME;
        }

        /// <summary>
        /// Returns true only when the employee's row in the session table has a SCRIPT_COUNT that
        /// parses to an integer above zero. A missing table, a missing row or an empty value gives
        /// false, while text that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        protected bool GetEmployeeScriptCount(string EMPCODE)
        {
            bool IsScriptCount = false;
            dtEmployeeName = (DataTable)Session["tblEmployee"];
            if (EMPCODE != null && !string.IsNullOrEmpty(EMPCODE)
                && dtEmployeeName != null && dtEmployeeName.Rows.Count > 0)
            {
                DataRow[] dr = dtEmployeeName.Select("EMP_NO='" + EMPCODE.Replace("'", "''") + "'");
                if (dr != null && dr.Length > 0)
                {
                    // For example, SCRIPT_COUNT "3" gives true, while "0" or "-1" gives false.
                    IsScriptCount = dr[0]["SCRIPT_COUNT"] != null && !string.IsNullOrEmpty(dr[0]["SCRIPT_COUNT"].ToString()) ? Convert.ToInt32(dr[0]["SCRIPT_COUNT"].ToString()) > 0 ? true : false : false;
                }
            }
            return IsScriptCount;
        }
        /// <summary>
        /// Replaces every grid table with a new empty table in which each column is typed string,
        /// so any rows held earlier in these fields are dropped. Code that fills these tables has
        /// to write values as text.
        /// </summary>
        protected void InitializeGrid()
        {
            //*************** INITIALIZE GRIDS ***************** //
            npltable = new DataTable();
            // System.Type.GetType("System.String") gives the same type as typeof(string). The
            // extra TABLETYPE column is the only thing that sets npltable apart from the overtime,
            // rest-day and shift tables.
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

            // The allowance table adds columns for currency split and conversion (FCURR_CODE,
            // SCURR_CODE, SPLIT_AMT, EXCHANGE_RATE, FAMOUNT_*, CV_AMT_*) plus NO and OT_TYPE.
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

            // This table has the allowance columns without LASTOP and ROWSTATE, and in a different
            // order: SPLIT_AMT comes before the currency codes and OLDVALUE comes before
            // FAMOUNT_EE. A row moved between it and allowtable has to be copied by column name,
            // because copying by ItemArray position would not line up.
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

            // Currency choices as CODE and CODEDESC pairs.
            currencycodes = new DataTable();
            currencycodes.Columns.Add("CODE", System.Type.GetType("System.String"));
            currencycodes.Columns.Add("CODEDESC", System.Type.GetType("System.String"));

            // Pay-code attribute table. Its IS_* columns hold flags as text.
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
        /// Builds a one-row table whose cells hold the header captions for the NPL grid. The shared
        /// field payrow is left pointing at that header row.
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
            // The FREQUENCY caption is shortened to "FREQ". BUTTONS and BAR get blank captions.
            payrow["FREQUENCY"] = "FREQ";
            payrow["AMT_EE"] = "AMT_EE";
            payrow["BUTTONS"] = "";
            payrow["BAR"] = "";
            nplheaders.Rows.Add(payrow);
        }
        /// <summary>
        /// Calls InitializeGrid first, so any data already in the grid tables is discarded before
        /// five placeholder rows with IDs 0 to 4 are added to each of the five grid tables.
        /// </summary>
        protected void BlankGrid()
        {
            InitializeGrid();
            for (int i = 0; i < 5; i++)
            {
                payrow = npltable.NewRow();
                // The int i is stored in a string column, so the IDs become "0" through "4".
                payrow["ID"] = (i);
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                payrow["TABLETYPE"] = "";
                npltable.Rows.Add(payrow);

                // The overtime, rest-day and shift placeholders leave OLDVALUE, LASTOP and
                // ROWSTATE as DBNull. Only the allowance rows get a ROWSTATE.
                payrow = overtimetable.NewRow();
                payrow["ID"] = (i);
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                overtimetable.Rows.Add(payrow);

                payrow = restdaytable.NewRow();
                payrow["ID"] = (i);
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                restdaytable.Rows.Add(payrow);

                payrow = shifttable.NewRow();
                payrow["ID"] = (i);
                payrow["PAYCODE"] = "";
                payrow["RATE"] = "";
                payrow["FREQUENCY"] = "";
                payrow["AMT_EE"] = "";
                shifttable.Rows.Add(payrow);

                payrow = allowtable.NewRow();
                payrow["ID"] = (i);
                payrow["PAYCODE"] = "";
                payrow["DESC"] = "";
                payrow["IS_FUND"] = "";
                // Allowance placeholders default to SPLIT_AMT "F", ROWSTATE "NORMAL" and NO "0".
                // Any code that checks these columns sees those values instead of DBNull.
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
        /// Asks PayrollRunAdapter.GetOtherCycle for the employee's other cycles in PERIOD and joins
        /// their trimmed CYCLE values with no separator. For example, rows "1" and "3" give "13",
        /// and no rows give "".
        /// </summary>
        protected string GetOtherCycle()
        {
            string strValue = string.Empty;
            DataTable dt = new DataTable();
            // An existing RunObj is reused. Its connection and transaction are then set to the
            // page's own in both places, so the query runs inside the page's current transaction.
            RunObj = RunObj == null ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = this.CONNECTIONS;
            RunObj.TRANSACTIONS = this.TRANSACTIONS;
            RunObj.DB.dbConn = this.CONNECTIONS;
            RunObj.DB.dbTrans = this.TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;
            // EMPCODE, PERIOD and CYCLE are trimmed here and must not be null, or Trim() throws.
            dt = RunObj.GetOtherCycle(EMPCODE.Trim(), PERIOD.Trim(), CYCLE.Trim(), TRIALMODE);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strValue += dt.Rows[i]["CYCLE"].ToString().Trim();
                }
            }
            return strValue;
        }

        /// <summary>
        /// Only the exact value "T" means semi-monthly. Anything else, including null or "t", gives
        /// "Monthly".
        /// </summary>
        protected string GetPaidType()
        {
            string value = "";
            if (IS_SEMI_MTH == "T")
            {
                value = "Semi Monthly";
            }
            else
            {
                value = "Monthly";
            }
            return value;
        }
        /// <summary>
        /// Turns a PAY_TYPE code into its display label: SE and SN get a number prefix, D1 to D8
        /// become DR-n and HR1 to HR5 become HR-n. Any other code is returned unchanged, so "XY"
        /// stays "XY" and null stays null.
        /// </summary>
        protected string GetWorkType()
        {
            string value = "";
            if (PAY_TYPE == "SE")
            {
                value = "1-SE";
            }
            else if (PAY_TYPE == "SN")
            {
                value = "2-SN";
            }
            else if (PAY_TYPE == "D1")
            {
                value = "DR-1";
            }
            else if (PAY_TYPE == "D2")
            {
                value = "DR-2";
            }
            else if (PAY_TYPE == "D3")
            {
                value = "DR-3";
            }
            else if (PAY_TYPE == "D4")
            {
                value = "DR-4";
            }
            else if (PAY_TYPE == "D5")
            {
                value = "DR-5";
            }
            else if (PAY_TYPE == "D6")
            {
                value = "DR-6";
            }
            else if (PAY_TYPE == "D7")
            {
                value = "DR-7";
            }
            else if (PAY_TYPE == "D8")
            {
                value = "DR-8";
            }
            else if (PAY_TYPE == "HR1")
            {
                value = "HR-1";
            }
            else if (PAY_TYPE == "HR2")
            {
                value = "HR-2";
            }
            else if (PAY_TYPE == "HR3")
            {
                value = "HR-3";
            }
            else if (PAY_TYPE == "HR4")
            {
                value = "HR-4";
            }
            else if (PAY_TYPE == "HR5")
            {
                value = "HR-5";
            }
            else
            {
                value = PAY_TYPE;
            }
            return value;
        }
        /// <summary>
        /// Passes DOB and PERIOD to the library's CalcAge and returns the result in its default
        /// ToString text.
        /// </summary>
        protected string GetAge()
        {
            string value = "";
            Lorrerex.PayrollCore.Lib.Library LIB = new Lorrerex.PayrollCore.Lib.Library();
            value = LIB.CalcAge(DOB, PERIOD).ToString();
            return value;
        }
        /// <summary>
        /// Loads the BASIC P_HTRX row for the page's PERIOD, CYCLE, EMPCODE and TRIALMODE, with the
        /// extra LoadByKey argument set to false. It returns DAILYRATE formatted with six decimals,
        /// or "0" when no row loads.
        /// </summary>
        protected string GetDailyRate(System.Data.IDbConnection connections, System.Data.IDbTransaction transactions)
        {
            Lorrerex.PayrollCore.DataAccess._P_HTRX P_HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(connections, transactions);
            Lorrerex.PayrollCore.Lib.Library LIB = new Lorrerex.PayrollCore.Lib.Library();
            string ret = "";
            try
            {
                // Any rows already held by the data object are cleared before loading. The empty
                // catch means a failure while checking or clearing does not stop the load that
                // follows.
                if (P_HTRX.RowCount > 0)
                {
                    P_HTRX.ClearDataSet();
                }
            }
            catch { }
            if (P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE, false))
            {
                P_HTRX.Rewind();
                ret = LIB.FormatString(P_HTRX.DAILYRATE, "0.000000");
            }
            else
            {
                ret = "0";
            }
            P_HTRX = null;
            LIB = null;
            return ret;
        }
        /// <summary>
        /// Returns the daily rate as a double, or 0 when the BASIC row does not load. EMP_NO is
        /// used only for the decimal-place lookup, while the row itself is found by the page's
        /// EMPCODE field.
        /// </summary>
        protected double GetDailyRate(System.Data.IDbConnection connections, System.Data.IDbTransaction transactions, string EMP_NO)
        {
            string strNoOfDecimal = "8"; // 21May15 - No of decimal set to 8 for fixing rounding issue in HK
            // The country comes from the session EPayrollToken. When the token is missing or its
            // Country is empty, "SINGAPORE" is used.
            string strCountry = System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country)
                                        ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            // RunObj is created only when it is null, and OpenDB is called before GetDecimalPlaces
            // reads the setting for this employee and country.
            if (RunObj == null) { RunObj = new Adapters.PayrollRunAdapter(); }
            RunObj.OpenDB();
            strNoOfDecimal = RunObj.GetDecimalPlaces(EMP_NO, strCountry);
            Lorrerex.PayrollCore.DataAccess._P_HTRX P_HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(connections, transactions);
            Lorrerex.PayrollCore.Lib.Library LIB = new Lorrerex.PayrollCore.Lib.Library();
            double ret = 0;
            try
            {
                if (P_HTRX.RowCount > 0)
                {
                    P_HTRX.ClearDataSet();
                }
            }
            catch { }
            // This call uses the LoadByKey overload without the trailing false that the string
            // version passes.
            if (P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE))
            {
                P_HTRX.Rewind();
                //  18-May-2015  - added condition based on HK requirement
                if (!string.IsNullOrEmpty(strNoOfDecimal) && strNoOfDecimal.Trim() == "6")
                { ret = Convert.ToDouble(LIB.FormatString(P_HTRX.DAILYRATE, "0.000000")); }
                else
                    ret = Convert.ToDouble(LIB.FormatString(P_HTRX.DAILYRATE, "0.000000"));
            }
            P_HTRX = null;
            LIB = null;
            return ret;
        }
        /// <summary>
        /// Works the same way as the double GetDailyRate, but reads HOURLYRATE. It returns 0 when
        /// the BASIC row does not load.
        /// </summary>
        protected double GetHourlyRate(System.Data.IDbConnection connections, System.Data.IDbTransaction transactions, string EMP_NO)
        {
            string strNoOfDecimal = "2";
            string strCountry = System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country)
                                        ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            if (RunObj == null) { RunObj = new Adapters.PayrollRunAdapter(); }
            RunObj.OpenDB();
            strNoOfDecimal = RunObj.GetDecimalPlaces(EMP_NO, strCountry);
            Lorrerex.PayrollCore.DataAccess._P_HTRX P_HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(connections, transactions);
            Lorrerex.PayrollCore.Lib.Library LIB = new Lorrerex.PayrollCore.Lib.Library();
            double ret = 0;
            try
            {
                if (P_HTRX.RowCount > 0)
                {
                    P_HTRX.ClearDataSet();
                }
            }
            catch { }
            if (P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE))
            {
                P_HTRX.Rewind();
                //  18-May-2015  - added condition based on HK requirement
                if (!string.IsNullOrEmpty(strNoOfDecimal) && strNoOfDecimal.Trim() == "6")
                { ret = Convert.ToDouble(LIB.FormatString(P_HTRX.HOURLYRATE, "0.000000")); }
                else
                    ret = Convert.ToDouble(LIB.FormatString(P_HTRX.HOURLYRATE, "0.000000"));
            }
            P_HTRX = null;
            LIB = null;
            return ret;
        }
        /// <summary>
        /// Works the same way as the string GetDailyRate, but for HOURLYRATE. It returns the rate
        /// formatted with six decimals, or "0" when no BASIC row loads.
        /// </summary>
        protected string GetHourlyRate(System.Data.IDbConnection connections, System.Data.IDbTransaction transactions)
        {
            Lorrerex.PayrollCore.DataAccess._P_HTRX P_HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(connections, transactions);
            Lorrerex.PayrollCore.Lib.Library LIB = new Lorrerex.PayrollCore.Lib.Library();
            string ret = "";
            try
            {
                if (P_HTRX.RowCount > 0)
                {
                    P_HTRX.ClearDataSet();
                }
            }
            catch { }
            if (P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIALMODE, false))
            {
                P_HTRX.Rewind();
                ret = LIB.FormatString(P_HTRX.HOURLYRATE, "0.000000");
            }
            else
            {
                ret = "0";
            }
            P_HTRX = null;
            LIB = null;
            return ret;
        }
        /// <summary>
        /// Builds a short label from characters five and six of PERIOD and the cycle. For example,
        /// PERIOD "AAAA07" with CYCLE "2" gives "07/2".
        /// </summary>
        protected string GetOtherPeriod()
        {
            // If PERIOD or CYCLE is too short, it is overwritten on the page fields themselves, so
            // later lookups that use PERIOD or CYCLE see "000000" or "0". Without this guard,
            // Substring(4, 2) would throw.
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
        /// Turns FUND_LEVY into a class label. For PR, CalcAge(PR_APPROVE_DATE, PERIOD) chooses the
        /// tier: at most 1 gives PR1, above 1 up to 2 gives PR2, and above 2 gives PR3, so 1.5
        /// gives PR2. Any other level is returned unchanged.
        /// </summary>
        protected string GetClassType()
        {
            string value = "";
            double age;
            Lorrerex.PayrollCore.Lib.Library LIB = new Lorrerex.PayrollCore.Lib.Library();
            if (FUND_LEVY == "CLASS1")
            {
                value = "CLASS1";
            }
            else if (FUND_LEVY == "PR")
            {
                age = LIB.CalcAge(PR_APPROVE_DATE, PERIOD);
                if (age <= 1)
                {
                    value = "PR1";
                }
                else if (age > 1 && age <= 2)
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
            LIB = null;
            return value;
        }
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        protected string GetContractedCurrency()
        {
            string strFCurr = string.Empty;
            return strFCurr;
        }
        /// <summary>
        /// Reads FREQUENCY from the employee's BASIC WAGES row in P_HTRX as one value and returns
        /// it with two decimals, so 21.5 becomes "21.50". The value starts at 0 and stays 0 if no
        /// value is read into it.
        /// </summary>
        protected string GetDaysWorked()
        {
            double value = 0;
            Lorrerex.PayrollCore.Lib.Library LIB = new Lorrerex.PayrollCore.Lib.Library();
            Dictionary<string, object> cols = new Dictionary<string, object>();
            cols.Add("EMPCODE", EMPCODE);
            cols.Add("PERIOD", PERIOD);
            cols.Add("CYCLE", CYCLE);
            cols.Add("TRIAL_RUN", TRIALMODE);
            // Uses the page's connection and transaction, so the read sees data written earlier in
            // the same transaction.
            Lorrerex.DbUtil.DbConnect db = new Lorrerex.DbUtil.DbConnect();
            db.dbConn = this.CONNECTIONS;
            db.dbTrans = this.TRANSACTIONS;
            db.DbSource = 1;
            // GetParamSyntax supplies the database's parameter prefix, so EMPCODE, PERIOD, CYCLE
            // and TRIAL_RUN go in as parameters from the cols dictionary. The dictionary keys must
            // match the names used in the SQL.
            db.ExecuteScalar("SELECT FREQUENCY FROM P_HTRX WHERE EMPCODE=" + db.GetParamSyntax() + "EMPCODE AND PERIOD=" + db.GetParamSyntax() + "PERIOD AND CYCLE=" + db.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + db.GetParamSyntax() + "TRIAL_RUN;", true, ref value, cols);
            return LIB.FormatString(value, "0.00");
        }
        /// <summary>
        /// Reads AMT_EE from the employee's BASIC WAGES row through a column expression built by
        /// DoEncryptDecrypt. It returns 0 when nothing is read.
        /// </summary>
        protected double GetBasicSalary()
        {
            double ret = 0;
            Dictionary<string, object> cols = new Dictionary<string, object>();
            cols.Add("EMPCODE", EMPCODE);
            cols.Add("PERIOD", PERIOD);
            cols.Add("CYCLE", CYCLE);
            cols.Add("TRIAL_RUN", TRIALMODE);
            Lorrerex.DbUtil.DbConnect db = new Lorrerex.DbUtil.DbConnect();
            db.dbConn = this.CONNECTIONS;
            db.dbTrans = this.TRANSACTIONS;
            db.DbSource = 1;
            db.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE EMPCODE=" + db.GetParamSyntax() + "EMPCODE AND PERIOD=" + db.GetParamSyntax() + "PERIOD AND CYCLE=" + db.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN=" + db.GetParamSyntax() + "TRIAL_RUN;", true, ref ret, cols);
            return ret;
        }
        /// <summary>
        /// Loads the employee's P_HTRX rows with LoadByBatch and returns the trimmed BATCH_GROUP of
        /// the first row, or "" when nothing loads.
        /// </summary>
        protected string GetBatchGroup()
        {
            string value = "";
            Lorrerex.PayrollCore.DataAccess._P_HTRX P_HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            if (P_HTRX.LoadByBatch(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                P_HTRX.Rewind();
                value = P_HTRX.BATCH_GROUP.ToString().Trim();
            }
            return value;
        }

        /// <summary>
        /// Puts an NPL row into edit mode. The session table "tblNPL" marks the row EDIT in both
        /// ROWSTATE and LASTOP, and the grid is bound to a copy of that table.
        /// </summary>
        protected void gridviewnpl_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            RunObj = new Adapters.PayrollRunAdapter();
            DataTable npltable = (DataTable)Session["tblNPL"];
            // The copy is taken before any masking, so the masked RATE and AMT_EE values touch
            // only the display copy and the session table keeps the real figures.
            DataTable grdView = npltable.Copy();
            // These flags are set for the edit that has started.
            Session["bRowEditing"] = true;
            _NPLInEditMode = true;
            if (npltable != null && npltable.Rows.Count > 0)
            {
                npltable.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                npltable.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }
            // When GetHideWageChars reports that wages are hidden for this employee, each RATE and
            // AMT_EE in the display copy is replaced with the text from its four-argument
            // overload.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                for (int i = 0; i < grdView.Rows.Count; i++)
                {
                    grdView.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, grdView.Rows[i]["RATE"].ToString());
                    grdView.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, grdView.Rows[i]["AMT_EE"].ToString());


                }
                // AcceptChanges leaves the copy's rows unchanged in state after the masking edits.
                grdView.AcceptChanges();
            }
            // The marked table goes back into session so that later postbacks see the EDIT state.
            Session["tblNPL"] = npltable;
            gridviewnpl.EditIndex = e.NewEditIndex;
            gridviewnpl.DataSource = grdView;
            gridviewnpl.DataBind();
            //*** When the ADD button is clicked, onClientClick is also triggered when rowdatabind is firing. The following, keeps the row highlighted for editing 
            gridviewnpl.SelectedIndex = gridviewnpl.EditIndex;
            lblMessages.Text = "";
            RunObj = null;
        }
        /// <summary>
        /// Handles the "Edit" command. It calls Show on mpeNPLABS and marks the row at the command
        /// argument as EDIT in the session table without rebinding the grid.
        /// </summary>
        protected void gridviewnpl_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            { //Editing work
                mpeNPLABS.Show();
                // The argument is the row index. Through the link set in RowDataBound this is
                // always 0.
                int rowIndex = Convert.ToInt32(e.CommandArgument);
                DataTable npltable = (DataTable)Session["tblNPL"];
                if (npltable != null && npltable.Rows.Count > 0)
                {
                    npltable.Rows[rowIndex]["ROWSTATE"] = "EDIT";
                    npltable.Rows[rowIndex]["LASTOP"] = "EDIT";
                }
                Session["tblNPL"] = npltable;
                lblMessages.Text = "";
            }
        }
        /// <summary>
        /// Only while no row is in edit mode (EditIndex &lt; 0), each data row gets hover
        /// highlighting and btnNPLABS gets a postback link carrying "Edit$0". GridView turns that
        /// link into its Edit command for row 0.
        /// </summary>
        protected void gridviewnpl_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow && gridviewnpl.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                btnNPLABS.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gridviewnpl, "Edit$" + 0);
            }
        }

        /// <summary>
        /// Works like the NPL RowEditing handler, but for the rest-day table held in "tblRD", and
        /// it also calls Show on mpRestday first. SelectedIndex is set before DataBind so that the
        /// row being edited stays highlighted.
        /// </summary>
        protected void gridviewrestday_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            mpRestday.Show();
            RunObj = new Adapters.PayrollRunAdapter();
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable restdaytable = (DataTable)Session["tblRD"];
            // Masking is done on this copy only, so the session table keeps the unmasked RATE and
            // AMT_EE values.
            DataTable grdView = restdaytable.Copy();
            Session["bRowEditing"] = true;
            _RDInEditMode = true;
            if (restdaytable != null && restdaytable.Rows.Count > 0)
            {
                restdaytable.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                restdaytable.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }
            // RATE and AMT_EE are masked row by row only when GetHideWageChars returns true for
            // this employee.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                for (int i = 0; i < grdView.Rows.Count; i++)
                {
                    grdView.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, grdView.Rows[i]["RATE"].ToString());
                    grdView.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, grdView.Rows[i]["AMT_EE"].ToString());

                }
                grdView.AcceptChanges();
            }
            // The session table, with its EDIT marks, is what later postbacks read back.
            Session["tblRD"] = restdaytable;
            gridviewrestday.EditIndex = e.NewEditIndex;
            gridviewrestday.SelectedIndex = gridviewrestday.EditIndex;
            gridviewrestday.DataSource = grdView;
            gridviewrestday.DataBind();
            lblMessages.Text = "";
            RunObj = null;
        }
        /// <summary>
        /// While no rest-day row is being edited, each data row gets hover styling and btnRestday
        /// is wired to post back "Edit$0" on this grid. That postback reaches the RowCommand
        /// handler below with row index 0.
        /// </summary>
        protected void gridviewrestday_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow && gridviewrestday.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                btnRestday.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gridviewrestday, "Edit$" + 0);
            }
        }
        /// <summary>
        /// Unlike the NPL version, this handler also rebinds the grid. It puts the row at the
        /// command argument into edit mode, binds the session table and calls Show on mpRestday.
        /// </summary>
        protected void gridviewrestday_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            { //Editing work
                int rowIndex = Convert.ToInt32(e.CommandArgument);
                DataTable restdaytable = (DataTable)Session["tblRD"];
                if (restdaytable != null && restdaytable.Rows.Count > 0)
                {
                    // The row is marked EDIT in both ROWSTATE and LASTOP before the table is
                    // stored back in session.
                    restdaytable.Rows[rowIndex]["ROWSTATE"] = "EDIT";
                    restdaytable.Rows[rowIndex]["LASTOP"] = "EDIT";
                }
                Session["tblRD"] = restdaytable;
                lblMessages.Text = "";

                // EditIndex is set before DataBind so the target row renders in edit mode, and
                // SelectedIndex is set after the bind to keep it highlighted.
                gridviewrestday.EditIndex = rowIndex;
                gridviewrestday.DataSource = restdaytable;
                gridviewrestday.DataBind();
                //*** When the ADD button is clicked, onClientClick is also triggered when rowdatabind is firing. The following, keeps the row highlighted for editing 
                gridviewrestday.SelectedIndex = gridviewrestday.EditIndex;
                lblMessages.Text = "";
                mpRestday.Show();
            }
        }
    }
}
