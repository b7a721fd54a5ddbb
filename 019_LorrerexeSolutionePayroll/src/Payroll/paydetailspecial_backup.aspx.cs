/*
 * Builds a one-employee pay summary workbook and handles the pay-detail page's popup and grid-edit
 * postbacks. LoadData runs seven parameterized queries keyed on the page's PERIOD, CYCLE and
 * EMPCODE, tidies the header and allowance rows, puts a BASIC row first and names the tables.
 * CreateReport runs that DataSet through an Excel template with FlexCel, and btnHelpAllInfo_Click
 * leaves the workbook in session before redirecting. The code-lookup handlers rebind grids from
 * DataTables cached in session. The rest-day and shift handlers commit or cancel frequency edits
 * on the tables kept in Session["tblRD"] and Session["tblShift"], rebinding a copy that goes
 * through GetHideWageTable for RATE and AMT_EE when GetHideWageChars returns true.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Lib;

using Lorrerex.DbUtil;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;
using System.Text;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Returns a DataSet of seven tables for the summary report. The names set at the end,
        /// dtPSUMMARY through dtIMAGES, are the names CreateReport hands to FlexCel through
        /// AddTable.
        /// </summary>
        public DataSet LoadData()
        {
            paydetail pdtl = new paydetail();
            // Every query below appends PERIOD, CYCLE or EMPCODE after DB.GetParamSyntax(), so
            // these three keys must keep those exact names. One dictionary serves all seven
            // FillTable calls.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PERIOD", PERIOD);
            param.Add("CYCLE", CYCLE);
            param.Add("EMPCODE", EMPCODE);

            // The connection opened here stays open until EndConnection just before the return.
            // The _ALLOWNCE lookup further down is built from CONNECTIONS and TRANSACTIONS, so it
            // has to run between the two calls.
            NewConnection(false);

            // DISTINCT keeps P.TRIAL_RUN in the row, so an employee with both trial and final rows
            // for the period and cycle gets one header row for each TRIAL_RUN value. The wage
            // subqueries read only TRIAL_RUN='F' rows, and each one picks a single PAYCODE.
            // CYCLERAN and PAY_TYPE1 are empty columns that the loop below fills.
            string sqlHEADER = "SELECT DISTINCT " +
                "P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.TRIAL_RUN AS TRIAL_MODE, " +
                "(SELECT '') AS CYCLERAN, " +
                "(SELECT '') AS PAY_TYPE1, " +
                "(SELECT EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS EMP_NAME, " +
                "(SELECT PAY_GROUP FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS PAY_GROUP, " +
                "(SELECT PAY_TYPE FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS PAY_TYPE2, " +
                "(SELECT FUND_LEVY FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS CPFLEVY, " +
                "(SELECT CONVERT(DATETIME, HIRED_DATE, 111) FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS HIRED_DATE, " +
                "(SELECT CONVERT(DATETIME, TERMINATION_DATE, 111) FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS TERMINATION_DATE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPFEMP' AND X.TRIAL_RUN='F') AS CPF_EMPLOYER, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPFEMP' AND X.TRIAL_RUN='F') AS CPF_EMPLOYEE, " +
                "(SELECT " + DoEncryptDecrypt("DAILYRATE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='BASIC' AND X.TRIAL_RUN='F') AS DAILY_RATE, " +
                "(SELECT " + DoEncryptDecrypt("HOURLYRATE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='BASIC' AND X.TRIAL_RUN='F') AS HOURLY_RATE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='SDF' AND X.TRIAL_RUN='F') AS SDF, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='FWL' AND X.TRIAL_RUN='F') AS FWL, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='TOTAL_ALLOWANCE' AND X.TRIAL_RUN='F') AS TOTAL_ALLOWANCE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='TOTAL_DEDUCTION' AND X.TRIAL_RUN='F') AS TOTAL_DEDUCTION, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPF_WAGE' AND X.TRIAL_RUN='F') AS CPF_WAGE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='GROSS_WAGE' AND X.TRIAL_RUN='F') AS GROSS_WAGE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='NETT_WAGE' AND X.TRIAL_RUN='F') AS NETT_WAGE, " +
                "(SELECT DISTINCT '('+RTRIM(CODE.CODE)+')'+CODE.[DESC] FROM CODE WHERE CODE.CODE=P.DEPARTMENT AND CODE.CATEGORY='DEP') DEPARTMENT " +
                "FROM P_HTRX P WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE ";

            // Overtime lines are the rows with TRANSTYPE 'OVERTIME'. Unlike the header amounts,
            // this query and the NPL, rest-day and shift queries do not filter on TRIAL_RUN.
            string sqlOT = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS OTCODE, P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE='OVERTIME'";

            // One table gathers the three TRANSTYPE values NPL_DAY, NPL_HOUR and ABSENT under the
            // NPLCODE column.
            string sqlNPL = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS NPLCODE, P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE," +  DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE IN ('NPL_DAY', 'NPL_HOUR', 'ABSENT')";
                       
            string sqlRESTDAY = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS RDCODE, P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE='RESTDAY'";

            string sqlSHIFT = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS SFCODE, P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE='SHIFT'";

            // Without DISTINCT, every allowance row is kept, sorted on P.AMT_EE descending. The
            // loop below overwrites DESCR and CPF_TYPE from the allowance master whenever the
            // lookup succeeds.
            string sqlALLOWANCE = "SELECT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS ALLOW_CODE, P.DESCR, P.CPFTYPE AS CPF_TYPE, P.FCURR_CODE AS FCURR, P.EXCHANGE_RATE AS EX_RATE, P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " AS FAMOUNT FROM P_HTRX P " +
                "WHERE P.TRANSTYPE='ALLOW' AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE ORDER BY P.AMT_EE DESC";

            // This query selects the company photograph through the employee's COMPANYCODE. It
            // echoes the PERIOD and CYCLE parameters back as columns so the images table carries
            // the same keys as the other tables.
            string sqlIMAGES = "SELECT DISTINCT C.PHOTOGRAPH AS LOGO, (SELECT " + DB.GetParamSyntax() + "PERIOD) AS PERIOD,  " +
                        "(SELECT " + DB.GetParamSyntax() + "CYCLE) AS CYCLE,E.EMP_NO AS EMPCODE " +
                        "FROM COMPANIES C INNER JOIN EMPLOYEE E ON C.COMPANYCODE=E.COMPANYCODE WHERE E.EMP_NO = " + DB.GetParamSyntax() + "EMPCODE ";

            DataSet dsDTRX = new DataSet();
            DataTable tblHeader = new DataTable();
            DataTable tblOT = new DataTable();
            DataTable tblNPL = new DataTable();
            DataTable tblRestDay = new DataTable();
            DataTable tblShift = new DataTable();
            DataTable tblAllowance = new DataTable();
            DataTable tblImages = new DataTable();

            DB.FillTable(sqlHEADER, true, ref tblHeader, param);
            DB.FillTable(sqlOT, true, ref tblOT, param);
            DB.FillTable(sqlNPL, true, ref tblNPL, param);
            DB.FillTable(sqlRESTDAY, true, ref tblRestDay, param);
            DB.FillTable(sqlSHIFT, true, ref tblShift, param);
            DB.FillTable(sqlALLOWANCE, true, ref tblAllowance, param);
            DB.FillTable(sqlIMAGES, true, ref tblImages, param);

            Library libr = new Library();

            //FOR SUMMARY REPORT HEADER PART
            for (int i = 0; i < tblHeader.Rows.Count; i++)
            {
                //Pay Type
                if (GetPaidType() != null && GetPaidType().Trim() != "")
                {
                    // PAY_TYPE1 becomes the trimmed, upper-cased result of GetPaidType, or "-"
                    // when that result is null or blank.
                    tblHeader.Rows[i]["PAY_TYPE1"] = GetPaidType().Trim().ToUpper();
                }
                else
                {
                    tblHeader.Rows[i]["PAY_TYPE1"] = "-";
                }

                //IF OTHER CYCLE RESIDES OR NOT
                if (GetOtherCycle() != null && GetOtherCycle().Trim() != "")
                {
                    // CYCLERAN follows the same rule using GetOtherCycle: the upper-cased value,
                    // or "-" when it is null or blank.
                    tblHeader.Rows[i]["CYCLERAN"] = GetOtherCycle().Trim().ToUpper();
                }
                else
                {
                    tblHeader.Rows[i]["CYCLERAN"] = "-";
                }

                //YES/NO TRIAL MODE
                if (tblHeader.Rows[i]["TRIAL_MODE"].ToString().Trim().ToUpper() == "T")
                {
                    tblHeader.Rows[i]["TRIAL_MODE"] = "YES";
                }
                else
                {
                    tblHeader.Rows[i]["TRIAL_MODE"] = "NO";
                }

                //EMPLOYEE NAME
                if ((tblHeader.Rows[i]["EMP_NAME"] != null) && (tblHeader.Rows[i]["EMP_NAME"].ToString().Trim() != ""))
                {
                    // EMP_NAME is upper-cased only when it is non-blank. DBNull turns into an
                    // empty string and is left alone.
                    tblHeader.Rows[i]["EMP_NAME"] = tblHeader.Rows[i]["EMP_NAME"].ToString().Trim().ToUpper();
                }
            }

            //FOR ALLOWANCE CODES PART
            _ALLOWNCE cls = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            //FOR ALLOWNCE PART
            for (int j = 0; j < tblAllowance.Rows.Count; j++)
            {
                
                // One _ALLOWNCE instance is reused for every allowance row. Clearing its data
                // before each LoadByKey stops the previous code's DESC and IS_FUND from carrying
                // over to the next row.
                if (cls != null && cls.RowCount > 0)
                {
                    cls.ClearDataSet();
                }
                // The master is looked up by allowance code and the first four characters of
                // PERIOD. Substring throws when PERIOD is shorter than four characters. When the
                // lookup fails, DESCR and CPF_TYPE keep the values the query returned.
                if (cls.LoadByKey(tblAllowance.Rows[j]["ALLOW_CODE"].ToString().Trim(), PERIOD.Substring(0, 4)))
                {
                    if (cls.DESC != null && cls.DESC.ToString().Trim() != "")
                    {
                        tblAllowance.Rows[j]["DESCR"] = cls.DESC.ToString().Trim();
                    }
                    else
                    {
                        tblAllowance.Rows[j]["DESCR"] = "-";
                    }

                    if (cls.IS_FUND != null && cls.IS_FUND.ToString().Trim() != "")
                    {
                        tblAllowance.Rows[j]["CPF_TYPE"] = cls.IS_FUND.ToString().Trim();
                    }
                    else
                    {
                        tblAllowance.Rows[j]["CPF_TYPE"] = "-";
                    }
                }
                

                // A database NULL is DBNull, not null, so these checks test for both.
                if (tblAllowance.Rows[j]["EX_RATE"] == null || tblAllowance.Rows[j]["EX_RATE"] == DBNull.Value)
                {
                    tblAllowance.Rows[j]["EX_RATE"] = "0";
                }

                if (tblAllowance.Rows[j]["AMOUNT"] == null || tblAllowance.Rows[j]["AMOUNT"] == DBNull.Value)//Amount
                {
                    tblAllowance.Rows[j]["AMOUNT"] = "0";
                }

                // FAMOUNT is filled only when the cell is null or reads as blank.
                // DBNull.ToString() is empty, so a NULL FAMOUNT takes the else-if branch. Example:
                // EX_RATE 1.35 and AMOUNT 200 give 270. An EX_RATE that was NULL was set to 0
                // above, so it yields 0.
                if (tblAllowance.Rows[j]["FAMOUNT"] == null)
                {
                    tblAllowance.Rows[j]["FAMOUNT"] = Convert.ToDouble(tblAllowance.Rows[j]["EX_RATE"]) * Convert.ToDouble(tblAllowance.Rows[j]["AMOUNT"]);
                }
                else if (tblAllowance.Rows[j]["FAMOUNT"].ToString().Trim() == "")
                {
                    tblAllowance.Rows[j]["FAMOUNT"] = Convert.ToDouble(tblAllowance.Rows[j]["EX_RATE"]) * Convert.ToDouble(tblAllowance.Rows[j]["AMOUNT"]);
                }
            }
            cls = null;

            // A synthetic BASIC salary row is built from GetDaysWorked (as FREQ) and
            // GetBasicSalary (as AMOUNT). EX_RATE, RATE and FAMOUNT are left unset on this row.
            DataRow dr = tblAllowance.NewRow();
            dr["ALLOW_CODE"] = "BASIC";
            dr["DESCR"] = "BASIC SALARY";
            dr["CPF_TYPE"] = "O";
            dr["FCURR"] = "";

            dr["FREQ"] = Convert.ToDouble(GetDaysWorked());
            dr["AMOUNT"] = GetBasicSalary().ToString();
            dr["EMP_NO"] = EMPCODE.Trim();
            dr["PERIOD"] = PERIOD;
            dr["CYCLE"] = CYCLE;

            // Inserting at index 0 puts BASIC ahead of the allowances, which the query sorted by
            // amount.
            tblAllowance.Rows.InsertAt(dr, 0);

            DataSet temp = new DataSet();
            // The tables are renamed by position in the next lines, so the order in this array
            // decides which table ends up as dtPSUMMARY, dtOVERTIME and so on. Reordering the
            // array without changing the renames swaps report sections.
            temp.Tables.AddRange(new DataTable[] { tblHeader, tblOT, tblNPL, tblRestDay, tblShift, tblAllowance, tblImages });
            temp.Tables[0].TableName = "dtPSUMMARY";
            temp.Tables[1].TableName = "dtOVERTIME";
            temp.Tables[2].TableName = "dtNPL";
            temp.Tables[3].TableName = "dtRESTDAY";
            temp.Tables[4].TableName = "dtSHIFT";
            temp.Tables[5].TableName = "dtALLOWANCE";
            temp.Tables[6].TableName = "dtIMAGES";

            // AcceptChanges marks the edited header and allowance rows, and the inserted BASIC
            // row, as Unchanged before the set is returned.
            temp.AcceptChanges();

            EndConnection();
            return temp;
        }


        /// <summary>
        /// Returns the trimmed COMPANY value from the first row that OpenTableCompanyProfile loads
        /// into the "CompanyTable" table. Returns "" when that call reports failure.
        /// </summary>
        public string GetCompanyName()
        {
            OpenDB();
            string cname = string.Empty;

            CompanynameAdapter CNAobj = new CompanynameAdapter();
            if (CNAobj.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable") == false)
            {
                return "";
            }
            cname = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();

            CloseDB();
            return cname;
        }


        /// <summary>
        /// Chooses the multi-currency or single-currency template from _bMultiCur. It loads the
        /// data, opens the template through MapPath, runs a FlexCelReport over it with the
        /// CompanyName and UserID values, and returns the filled workbook. It returns null when
        /// LoadData returns null.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport()
        {
            FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            string filePath = "";
            if (_bMultiCur)
                filePath = "Reports/PSummaryReport.xls";
            else
                filePath = "Reports/PSummaryReportSingle.xls";

            DataSet ds = LoadData(); // Call the dataset retrieval function
            if (!string.IsNullOrEmpty(filePath))
            {
                xls.Open(MapPath(filePath));

                // The using block disposes the FlexCelReport once Run has written into xls. The
                // returned ExcelFile is a separate object and stays usable.
                using (FlexCel.Report.FlexCelReport report = new FlexCel.Report.FlexCelReport())
                {
                    if (ds != null)
                    {
                        report.AddTable(ds); // Add the dataset to the report
                        report.SetValue("CompanyName", GetCompanyName());
                        report.SetValue("UserID", EPayrollSession.sUserId);
                        report.Run(xls);

                        return xls;
                    }
                }
            }
            else
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid file path for template!", false);
            }

            return null;
        }

        /// <summary>
        /// Builds the workbook and puts it in Session["PAYSUMMARYRPT"], with the period in
        /// Session["strPeriod"], before redirecting to psummaryviewer.aspx. The report is built on
        /// every click.
        /// </summary>
        protected void btnHelpAllInfo_Click(object sender, EventArgs e)
        {
            Session["PAYSUMMARYRPT"] = CreateReport();
            Session["strPeriod"] = PERIOD;
            Response.Redirect("psummaryviewer.aspx");
        }

        protected void btnBank1_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            Response.Redirect("banktrx.aspx");
        }


        /// <summary>
        /// Shows the MPE popup and rebinds gvAllowanceCodes from a copy of the table cached in
        /// Session["dtCodes"]. Select() with no filter returns every row, so the copy holds all
        /// cached codes. If the session entry is missing, the popup opens with the grid unchanged.
        /// </summary>
        protected void btnCloseCode1_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            MPE.Show();
            if (Session["dtCodes"] != null)
            {
                dtCodes = (DataTable)(Session["dtCodes"]);

                // Clone copies only the schema, so dtCodes1 starts empty and then receives the
                // imported rows. The cached session table itself is never bound or changed.
                DataTable dtCodes1 = dtCodes.Clone();

                DataRow[] drs = dtCodes.Select();
                foreach (DataRow dr in drs)
                {
                    dtCodes1.ImportRow(dr);
                }
                gvAllowanceCodes.DataSource = dtCodes1;
                gvAllowanceCodes.DataBind();

                // Only a count above one uses the plural. Zero rows show "0 record found!".
                if (dtCodes1.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = dtCodes1.Rows.Count + " records found!";
                }
                else
                {
                    lblSummaryCodeText.Text = dtCodes1.Rows.Count + " record found!";
                }
            }
        }


        /// <summary>
        /// Shows the foreign-currency popup and filters the table cached in Session["tblcurrency"].
        /// It matches the search text anywhere in CODE or CODEDESC, depending on the dropdown's
        /// selected text, and sorts by the same column.
        /// </summary>
        protected void btnForeignCodeSelect_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            mpeForeign.Show();
            if (Session["tblcurrency"] != null)
            {
                dtCodes = (DataTable)(Session["tblcurrency"]);
                DataTable dtCodes1 = dtCodes.Clone();
                DataRow[] drs = null;
                if (ddlForeignCodeSelect.SelectedItem.Text == "CODE")
                {
                    // The user's text is passed through EscapeLikeValue before it goes between the
                    // % wildcards, so typed %, *, brackets and quotes are matched literally in the
                    // DataTable filter expression.
                    drs = dtCodes.Select("CODE LIKE '%" + EscapeLikeValue(txtForeignCodeSelect.Text.Trim()) + "%'", "CODE");
                }
                else
                {
                    drs = dtCodes.Select("CODEDESC LIKE '%" + EscapeLikeValue(txtForeignCodeSelect.Text.Trim()) + "%'", "CODEDESC");
                }
                foreach (DataRow dr in drs)
                {
                    dtCodes1.ImportRow(dr);
                }
                gvForeignCodes.DataSource = dtCodes1;
                gvForeignCodes.DataBind();
                if (dtCodes1.Rows.Count > 1)
                {
                    lblSummaryForeignText.Text = dtCodes1.Rows.Count + " records found!";
                }
                else
                {
                    lblSummaryForeignText.Text = dtCodes1.Rows.Count + " record found!";
                }
            }
        }

        /// <summary>
        /// Escapes text for a DataTable.Select LIKE pattern. It wraps *, %, [ and ] in square
        /// brackets and doubles single quotes. Example: "50%" becomes "50[%]" and "it's" becomes
        /// "it''s". A null value gives "".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value ?? "")
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        #region Restday Change



        /// <summary>
        /// Commits the rest-day frequency edits. The grid row at index i is written into the
        /// session table row at index i, so the grid and Session["tblRD"] must hold the same rows
        /// in the same order.
        /// </summary>
        protected void btnRestdayOK_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            GridView gvSelectedGrid = gridviewrestday;
            DataTable tblMemory = (DataTable)Session["tblRD"];
            TextBox txtItem = null;
            DataTable hideWageTbl = (DataTable)Session["dtHideWageEmployees"];

            Library fn = new Library();
            for (int i = 0; i < gvSelectedGrid.Rows.Count; i++)
            {
                try
                {
                    txtItem = ((TextBox)(gvSelectedGrid.Rows[i].FindControl("txtFREQUENCY")));
                    // OLDVALUE keeps the frequency that was there before this edit. It is written
                    // first, so a row that throws later still has OLDVALUE updated.
                    tblMemory.Rows[i]["OLDVALUE"] = tblMemory.Rows[i]["FREQUENCY"].ToString();
                    // The new frequency is read from the text box, but only when the stored
                    // FREQUENCY parses as a number; otherwise 0 is used. A non-numeric RATE also
                    // becomes 0.
                    double amount = fn.isNumeric(tblMemory.Rows[i]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(txtItem.Text) : 0;
                    double rate = fn.isNumeric(tblMemory.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblMemory.Rows[i]["RATE"].ToString()) : 0;
                   
                    tblMemory.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txtItem.Text.Trim()));
                    if (_sCountry == "INDONESIA")
                    {
                        // In Indonesia the amount is rounded to a whole number, with halves going
                        // away from zero, before formatting. Example: rate 12.5 and frequency 3
                        // give 37.5, which becomes "38.00" here and "37.50" in the else branch.
                        tblMemory.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(rate * amount, 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        tblMemory.Rows[i]["AMT_EE"] = string.Format("{0:F2}", rate * amount);
                    }

                    tblMemory.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception ex)
                {
                    // Any exception on a row is caught and the loop moves on. That row keeps
                    // whatever columns were written before the failure.
                    string x = ex.Message.ToString();
                }
            }

            // The session keeps the full-value table. Only the copy bound to the grid goes through
            // GetHideWageTable.
            Session["tblRD"] = tblMemory;
            DataTable tbl = tblMemory.Copy();
            if (RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE) == true)
            {
                List<string> HideWagesList = new List<string>();
                HideWagesList.Add("RATE");
                HideWagesList.Add("AMT_EE");

                tbl = RunObj.GetHideWageTable(HideWagesList, tblMemory);
            }
            gridviewrestday.EditIndex = -1;
            gridviewrestday.DataSource = tbl;
            gridviewrestday.DataBind();

            gridviewrestday.SelectedIndex = -1;

            // The total from GetTotalRD is formatted with two decimals and passed through the
            // string overload of GetHideWageChars. Both total boxes then show the same text.
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE, string.Format("{0:n2}", GetTotalRD()));
            txtTotalRestday1.Text = txtRestdayTotal.Text;

            lblMessages.Text = "";
            RunObj = null;
        }

        /// <summary>
        /// Closes the rest-day popup and resets every row's ROWSTATE to NORMAL. Values already
        /// committed by the OK handler stay as they are.
        /// </summary>
        protected void btnRestdayCancel_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            DataTable tblMemory = (DataTable)Session["tblRD"];
            DataTable hideWageTbl = (DataTable)Session["dtHideWageEmployees"];

            DataTable tbl = null;
            for (int i = 0; i < tblMemory.Rows.Count; i++)
            {
                tblMemory.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblRD"] = tblMemory;

            if (RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE) == true)
            {
                List<string> HideWagesList = new List<string>();
                HideWagesList.Add("RATE");
                HideWagesList.Add("AMT_EE");

                tbl = RunObj.GetHideWageTable(HideWagesList, tblMemory);
            }
            else
            {
                tbl = tblMemory.Copy();
            }
            mpRestday.Hide();

            gridviewrestday.SelectedIndex = -1;
            gridviewrestday.EditIndex = -1;
            gridviewrestday.DataSource = tbl;
            gridviewrestday.DataBind();

            lblMessages.Text = "";
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE, string.Format("{0:n2}", GetTotalRD()));
            txtRestdayTotal.Text = txtTotalRestday1.Text;

            RunObj = null;
        }

        /// <summary>
        /// Reloads the rest-day rows for PERIOD, CYCLE, EMPCODE and TRIALMODE into restdaytable,
        /// after InitializeGrid has run. It binds the grid and stores the same table in
        /// Session["tblRD"] for the OK and Cancel handlers.
        /// </summary>
        protected void RefreshRestday()
        {
            NewConnection(false);

            InitializeGrid();

            _P_DTRXRD rdObj = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            if (rdObj.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE) == true)
            {
                // Rewind moves to the first record, and each pass reads the current record and
                // then calls MoveNext, so the loop visits RowCount records in order.
                rdObj.Rewind();
                for (int i = 0; i < rdObj.RowCount; i++)
                {
                    payrow = restdaytable.NewRow();
                    payrow["ID"] = rdObj.ID.ToString().Trim();
                    payrow["PAYCODE"] = rdObj.PAYCODE.Trim();
                    payrow["RATE"] = string.Format("{0:n2}", rdObj.RATE);
                    payrow["FREQUENCY"] = string.Format("{0:n2}", rdObj.FREQUENCY);
                    // Here AMT_EE is FREQUENCY times RATE with no whole-number rounding, even for
                    // Indonesia. Example: 2.5 times 10.10 shows "25.25".
                    payrow["AMT_EE"] = string.Format("{0:n2}", rdObj.FREQUENCY * rdObj.RATE);
                    payrow["ROWSTATE"] = "NORMAL";
                    restdaytable.Rows.Add(payrow);
                    rdObj.MoveNext();
                }
            }
            rdObj = null;

            gridviewrestday.DataSource = restdaytable;
            gridviewrestday.DataBind();
            Session["tblRD"] = restdaytable;
            EndConnection();
        }
        #endregion
        #region Shiftchg


        /// <summary>
        /// Commits shift frequency edits the same way as the rest-day OK handler, using
        /// Session["tblShift"] and gridviewshift, with the same index alignment between grid rows
        /// and table rows.
        /// </summary>
        protected void btnShiftOK_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            GridView gvSelectedGrid = gridviewshift;
            DataTable tblMemory = (DataTable)Session["tblShift"];
            TextBox txtItem = null;
            DataTable hideWageTbl = (DataTable)Session["dtHideWageEmployees"];

            Library fn = new Library();
            for (int i = 0; i < gvSelectedGrid.Rows.Count; i++)
            {
                try
                {
                    txtItem = ((TextBox)(gvSelectedGrid.Rows[i].FindControl("txtFREQUENCY")));
                    tblMemory.Rows[i]["OLDVALUE"] = tblMemory.Rows[i]["FREQUENCY"].ToString();
                    double amount = fn.isNumeric(tblMemory.Rows[i]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(txtItem.Text) : 0;
                    double rate = fn.isNumeric(tblMemory.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tblMemory.Rows[i]["RATE"].ToString()) : 0;

                    // FREQUENCY is saved with two fixed decimals. AMT_EE uses the rate and
                    // frequency read above, with Indonesian amounts rounded to whole numbers.
                    tblMemory.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txtItem.Text.Trim()));
                    if (_sCountry == "INDONESIA")
                    {
                        tblMemory.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(rate * amount, 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        tblMemory.Rows[i]["AMT_EE"] = string.Format("{0:F2}", rate * amount);
                    }

                    tblMemory.Rows[i]["ROWSTATE"] = "NORMAL";

                }
                catch (Exception ex)
                {
                    string x = ex.Message.ToString();
                }
            }

            Session["tblShift"] = tblMemory;
            DataTable tbl = tblMemory.Copy();
            if (RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE) == true)
            {
                List<string> HideWagesList = new List<string>();
                HideWagesList.Add("RATE");
                HideWagesList.Add("AMT_EE");

                // Unlike the rest-day handler, the copy is what goes to GetHideWageTable here, so
                // tblMemory is not passed to it.
                tbl = RunObj.GetHideWageTable(HideWagesList, tbl);
            }
            gridviewshift.EditIndex = -1;
            gridviewshift.DataSource = tbl;
            gridviewshift.DataBind();

            gridviewshift.SelectedIndex = -1;

            // The displayed total comes from GetTotalShift and goes through GetHideWageChars, so
            // it follows the same hide-wage decision as the grid columns.
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE, string.Format("{0:n2}", GetTotalShift()));
            txtTotalShift1.Text = txtShiftTotal.Text;

            lblMessages.Text = "";
            RunObj = null;
        }

        /// <summary>
        /// Hides the shift popup first, then resets every ROWSTATE to NORMAL and rebinds the grid
        /// and totals from Session["tblShift"]. The frequencies and amounts stored in the table are
        /// not changed.
        /// </summary>
        protected void btnShiftCancel_Click(object sender, EventArgs e)
        {
            mpShift.Hide();
            RunObj = new PayrollRunAdapter();
            DataTable tblMemory = (DataTable)Session["tblShift"];
            DataTable hideWageTbl = (DataTable)Session["dtHideWageEmployees"];
            DataTable tbl = null;

            for (int i = 0; i < tblMemory.Rows.Count; i++)
            {
                tblMemory.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblShift"] = tblMemory;
            if (RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE) == true)
            {
                List<string> HideWagesList = new List<string>();
                HideWagesList.Add("RATE");
                HideWagesList.Add("AMT_EE");

                tbl = RunObj.GetHideWageTable(HideWagesList, tblMemory);
            }
            else
            {
                tbl = tblMemory.Copy();
            }  

            gridviewshift.SelectedIndex = -1;
            gridviewshift.EditIndex = -1;
            gridviewshift.DataSource = tbl;
            gridviewshift.DataBind();

            lblMessages.Text = "";
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, hideWageTbl, EMPCODE, string.Format("{0:n2}", GetTotalShift()));
            txtShiftTotal.Text = txtTotalShift1.Text;

            RunObj = null;
        }

        #endregion
    }
}
