/*
 * Builds the data for a per-employee payroll summary report, renders it through a FlexCel Excel
 * template, and handles several dialog buttons on the same page. LoadData runs seven parameterised
 * queries for the current PERIOD, CYCLE, EMPCODE and trial flag, tidies the rows, puts a BASIC
 * salary line at the top of the allowance table and names the tables. CreateReport fills the
 * template from that DataSet, and btnHelpAllInfo_Click stores the result in session before
 * redirecting to a viewer. The two search buttons filter code tables cached in session. The
 * rest-day and shift handlers recompute amounts from grid edits, write the tables back to session
 * under tblRD and tblShift, and rebind the grids, masking RATE and AMT_EE when wage hiding
 * applies.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Render;
using FlexCel.Report;
using Lorrerex.PayrollScript;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, ICallbackEventHandler
    {
        /// <summary>
        /// Returns one DataSet of seven tables named dtPSUMMARY, dtOVERTIME, dtNPL, dtRESTDAY,
        /// dtSHIFT, dtALLOWANCE and dtIMAGES. FlexCelReport.AddTable registers each table under its
        /// TableName, which is how the report finds them.
        /// </summary>
        public DataSet LoadData()
        {
            OpenDB();

            // One dictionary feeds all seven queries. Each placeholder is DB.GetParamSyntax()
            // followed by a key name, so the key spellings here must match the SQL text exactly.
            // The trial flag is passed as TRIALMODE's string form.
            Dictionary<string, Object> di = new Dictionary<string, Object>();
            di.Add("PERIOD", PERIOD);
            di.Add("CYCLE", CYCLE);
            di.Add("EMPCODE", EMPCODE);
            di.Add("TRIAL_RUN", TRIALMODE.ToString());

            NewConnection(false);

            // Summary query: one row per distinct employee, period, cycle and trial combination in
            // P_HTRX, with scalar subqueries for employee fields and for particular paycode
            // amounts. A paycode with no matching row comes back as NULL. CYCLERAN and PAY_TYPE1
            // are empty placeholders that the loop below fills. DEPARTMENT depends on
            // P.DEPARTMENT, so rows carrying different department codes give more than one summary
            // row.
            string sSQL1 = "SELECT DISTINCT " +
                "P.EMPCODE AS EMP_NO, " +
                "P.PERIOD, " +
                "P.CYCLE, " +
                "P.TRIAL_RUN AS TRIAL_MODE, " +
                "(SELECT '') AS CYCLERAN, " +
                "(SELECT '') AS PAY_TYPE1, " +
                "(SELECT EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS EMP_NAME, " +
                "(SELECT PAY_GROUP FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS PAY_GROUP, " +
                "(SELECT PAY_TYPE FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS PAY_TYPE2, " +
                "(SELECT FUND_LEVY FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS CPFLEVY, " +
                "(SELECT CONVERT(DATETIME, HIRED_DATE, 111) FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS HIRED_DATE, " +
                "(SELECT CONVERT(DATETIME, TERMINATION_DATE, 111) FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS TERMINATION_DATE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPFEMP' AND X.TRIAL_RUN=P.TRIAL_RUN) AS CPF_EMPLOYER, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPFEMP' AND X.TRIAL_RUN=P.TRIAL_RUN) AS CPF_EMPLOYEE, " +
                "(SELECT " + DoEncryptDecrypt("DAILYRATE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='BASIC' AND X.TRIAL_RUN=P.TRIAL_RUN) AS DAILY_RATE, " +
                "(SELECT " + DoEncryptDecrypt("HOURLYRATE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='BASIC' AND X.TRIAL_RUN=P.TRIAL_RUN) AS HOURLY_RATE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='SDF' AND X.TRIAL_RUN=P.TRIAL_RUN) AS SDF, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='FWL' AND X.TRIAL_RUN=P.TRIAL_RUN) AS FWL, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='TOTAL_ALLOWANCE' AND X.TRIAL_RUN=P.TRIAL_RUN) AS TOTAL_ALLOWANCE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='TOTAL_DEDUCTION' AND X.TRIAL_RUN=P.TRIAL_RUN) AS TOTAL_DEDUCTION, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPF_WAGE' AND X.TRIAL_RUN=P.TRIAL_RUN) AS CPF_WAGE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='GROSS_WAGE' AND X.TRIAL_RUN=P.TRIAL_RUN) AS GROSS_WAGE, " +
                "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='NETT_WAGE' AND X.TRIAL_RUN=P.TRIAL_RUN) AS NETT_WAGE, " +
                "(SELECT DISTINCT '('+RTRIM(CODE.CODE)+')'+CODE.[DESC] FROM CODE WHERE CODE.CODE=P.DEPARTMENT AND CODE.CATEGORY='DEP') DEPARTMENT " +
                "FROM P_HTRX P " +
                "WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE " +
                "AND P.TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // Overtime lines for the same keys, limited to TRANSTYPE 'OVERTIME'. Because of
            // DISTINCT, two lines with the same code, frequency, rate and amount appear only once.
            // The same applies to the NPL, rest-day and shift queries that follow.
            string sSQL2 = "SELECT DISTINCT " +
                "P.EMPCODE AS EMP_NO, " +
                "P.PERIOD, " +
                "P.CYCLE, " +
                "P.PAYCODE AS OTCODE, " +
                "P.FREQUENCY AS FREQ, " +
                 DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " +
                 DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                "FROM P_HTRX P " +
                "WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE " +
                "AND P.TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN " +
                "AND P.TRANSTYPE='OVERTIME'";

            // The NPL table combines three transaction types, NPL_DAY, NPL_HOUR and ABSENT, into
            // one list.
            string sSQL3 = "SELECT DISTINCT " +
                "P.EMPCODE AS EMP_NO, " +
                "P.PERIOD, " +
                "P.CYCLE, " +
                "P.PAYCODE AS NPLCODE, " +
                "P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE," +
                DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                "FROM P_HTRX P " +
                "WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE " +
                "AND P.TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN " +
                "AND P.TRANSTYPE IN ('NPL_DAY', 'NPL_HOUR', 'ABSENT')";

            // Rest-day lines, limited to TRANSTYPE 'RESTDAY'.
            string sSQL4 = "SELECT DISTINCT " +
                "P.EMPCODE AS EMP_NO, " +
                "P.PERIOD, " +
                "P.CYCLE, " +
                "P.PAYCODE AS RDCODE, " +
                "P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " +
                DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                "FROM P_HTRX P " +
                "WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE " +
                "AND P.TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN " +
                "AND P.TRANSTYPE='RESTDAY'";

            // Shift lines, limited to TRANSTYPE 'SHIFT'.
            string sSQL5 = "SELECT DISTINCT " +
                "P.EMPCODE AS EMP_NO, " +
                "P.PERIOD, " +
                "P.CYCLE, " +
                "P.PAYCODE AS SFCODE, " +
                "P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " +
                DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                "FROM P_HTRX P " +
                "WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE " +
                "AND P.TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN " +
                "AND P.TRANSTYPE='SHIFT'";

            // Allowance lines. This query has no DISTINCT, so repeated lines are kept. DESCR and
            // CPF_TYPE are read here but may be replaced from the allowance master in the loop
            // below.
            string sSQL6 = "SELECT " +
                "P.EMPCODE AS EMP_NO, " +
                "P.PERIOD, " +
                "P.CYCLE, " +
                "P.PAYCODE AS ALLOW_CODE, " +
                "P.DESCR, " +
                "P.CPFTYPE AS CPF_TYPE, " +
                "P.FCURR_CODE AS FCURR, " +
                "P.EXCHANGE_RATE AS EX_RATE, " +
                "P.FREQUENCY AS FREQ, " +
                DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " +
                DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT, " +
                DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " AS FAMOUNT " +
                "FROM P_HTRX P " +
                "WHERE P.TRANSTYPE='ALLOW' " +
                "AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                "AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND P.TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN " +
                "AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE ";

            // The PERIOD and CYCLE parameters are selected back as columns so that the image table
            // carries them beside the company logo. The join goes from the employee to its
            // company, so an unknown EMPCODE gives an empty table.
            string sSQL7 = "SELECT C.PHOTOGRAPH AS LOGO, (SELECT " + DB.GetParamSyntax() + "PERIOD) AS PERIOD, " +
                " (SELECT " + DB.GetParamSyntax() + "CYCLE) AS CYCLE," +
                "E.EMP_NO AS EMPCODE FROM COMPANIES C INNER JOIN EMPLOYEE E ON C.COMPANYCODE=E.COMPANYCODE " +
                "WHERE E.EMP_NO = " + DB.GetParamSyntax() + "EMPCODE ";

            DataTable dtSQL1 = new DataTable();
            DataTable dtSQL2 = new DataTable();
            DataTable dtSQL3 = new DataTable();
            DataTable dtSQL4 = new DataTable();
            DataTable dtSQL5 = new DataTable();
            DataTable dtSQL6 = new DataTable();
            DataTable dtSQL7 = new DataTable();

            // Each query fills its own table, in order, with the same parameter dictionary.
            DB.FillTable(sSQL1, true, ref dtSQL1, di);
            DB.FillTable(sSQL2, true, ref dtSQL2, di);
            DB.FillTable(sSQL3, true, ref dtSQL3, di);
            DB.FillTable(sSQL4, true, ref dtSQL4, di);
            DB.FillTable(sSQL5, true, ref dtSQL5, di);
            DB.FillTable(sSQL6, true, ref dtSQL6, di);
            DB.FillTable(sSQL7, true, ref dtSQL7, di);

            PayrollCore.Lib.Library pLib = new PayrollCore.Lib.Library();

            // Normalises display values on every summary row before the report sees them.
            for (int i = 0; i < dtSQL1.Rows.Count; i++)
            {
                // GetPaidType is trimmed and upper-cased, so " monthly " becomes "MONTHLY". A null
                // or blank value is shown as "-". GetOtherCycle below is treated the same way.
                if (GetPaidType() != null && GetPaidType().Trim() != "")
                {
                    dtSQL1.Rows[i]["PAY_TYPE1"] = GetPaidType().Trim().ToUpper();
                }
                else
                {
                    dtSQL1.Rows[i]["PAY_TYPE1"] = "-";
                }

                if (GetOtherCycle() != null && GetOtherCycle().Trim() != "")
                {
                    dtSQL1.Rows[i]["CYCLERAN"] = GetOtherCycle().Trim().ToUpper();
                }
                else
                {
                    dtSQL1.Rows[i]["CYCLERAN"] = "-";
                }

                // Only a trial flag of "T" (in any case, after trimming) becomes "YES". Any other
                // value becomes "NO", including a database NULL, whose ToString is empty.
                if (dtSQL1.Rows[i]["TRIAL_MODE"].ToString().Trim().ToUpper() == "T")
                {
                    dtSQL1.Rows[i]["TRIAL_MODE"] = "YES";
                }
                else
                {
                    dtSQL1.Rows[i]["TRIAL_MODE"] = "NO";
                }

                // A database NULL arrives as DBNull rather than null and gives an empty string, so
                // such names are left unchanged.
                if (dtSQL1.Rows[i]["EMP_NAME"] != null)
                {
                    if (dtSQL1.Rows[i]["EMP_NAME"].ToString().Trim() != "")
                    {
                        dtSQL1.Rows[i]["EMP_NAME"] = dtSQL1.Rows[i]["EMP_NAME"].ToString().Trim().ToUpper();
                    }
                }
            }

            // One data-access object is reused for every allowance row.
            PayrollCore.DataAccess._ALLOWNCE pAllow = new PayrollCore.DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            for (int i = 0; i < dtSQL6.Rows.Count; i++)
            {
                // Clearing it before each lookup stops the previous row's allowance data from
                // carrying over into the next row.
                if (pAllow != null)
                {
                    if (pAllow.RowCount > 0)
                    {
                        pAllow.ClearDataSet();
                    }
                }

                // The master lookup uses the allowance code and the first four characters of
                // PERIOD. Substring throws if PERIOD is shorter than four characters. When the
                // lookup fails, DESCR and CPF_TYPE keep the values from the query.
                if (pAllow.LoadByKey(dtSQL6.Rows[i]["ALLOW_CODE"].ToString().Trim(), PERIOD.Substring(0, 4)))
                {
                    if (pAllow.DESC != null && pAllow.DESC.ToString().Trim() != "")
                    {
                        dtSQL6.Rows[i]["DESCR"] = pAllow.DESC.ToString().Trim();
                    }
                    else
                    {
                        dtSQL6.Rows[i]["DESCR"] = "-";
                    }

                    if (pAllow.IS_FUND != null && pAllow.IS_FUND.ToString().Trim() != "")
                    {
                        dtSQL6.Rows[i]["CPF_TYPE"] = pAllow.IS_FUND.ToString().Trim();
                    }
                    else
                    {
                        dtSQL6.Rows[i]["CPF_TYPE"] = "-";
                    }
                }

                // These checks catch both C# null and the DBNull that database nulls arrive as.
                if (dtSQL6.Rows[i]["EX_RATE"] == null || dtSQL6.Rows[i]["EX_RATE"] == DBNull.Value)
                {
                    dtSQL6.Rows[i]["EX_RATE"] = "0";
                }

                if (dtSQL6.Rows[i]["AMOUNT"] == null || dtSQL6.Rows[i]["AMOUNT"] == DBNull.Value)
                {
                    dtSQL6.Rows[i]["AMOUNT"] = "0";
                }

                // A database NULL in FAMOUNT is DBNull, not null, so it reaches the blank-string
                // branch below, since DBNull's ToString is empty. Either way FAMOUNT becomes
                // EX_RATE times AMOUNT; for example, 1.35 and 100 give 135.
                if (dtSQL6.Rows[i]["FAMOUNT"] == null)
                {
                    dtSQL6.Rows[i]["FAMOUNT"] = (Convert.ToDouble(dtSQL6.Rows[i]["EX_RATE"]) * Convert.ToDouble(dtSQL6.Rows[i]["AMOUNT"]));
                }
                else if (dtSQL6.Rows[i]["FAMOUNT"].ToString().Trim() == "")
                {
                    dtSQL6.Rows[i]["FAMOUNT"] = (Convert.ToDouble(dtSQL6.Rows[i]["EX_RATE"]) * Convert.ToDouble(dtSQL6.Rows[i]["AMOUNT"]));
                }
            }
            pAllow = null;

            // The BASIC line is built after the loop, so it is never looked up in the allowance
            // master. Its EX_RATE and FAMOUNT are left unset. FREQ comes from GetDaysWorked and
            // AMOUNT from GetBasicSalary.
            DataRow dRow = dtSQL6.NewRow();
            dRow["ALLOW_CODE"] = "BASIC";
            dRow["DESCR"] = "BASIC SALARY";
            dRow["CPF_TYPE"] = "O";
            dRow["FCURR"] = "";
            dRow["FREQ"] = Convert.ToDouble(GetDaysWorked());
            dRow["AMOUNT"] = GetBasicSalary().ToString();
            dRow["EMP_NO"] = EMPCODE.Trim();
            dRow["PERIOD"] = PERIOD;
            dRow["CYCLE"] = CYCLE;
            // Inserting at index 0 makes basic salary the first allowance line. It is added even
            // when the employee has no allowance rows.
            dtSQL6.Rows.InsertAt(dRow, 0);

            // The collection initializer adds the tables in this order, and the index-based
            // renaming below relies on that order.
            DataSet dsPREPORT = new DataSet
            {
                Tables = { dtSQL1, dtSQL2, dtSQL3, dtSQL4, dtSQL5, dtSQL6, dtSQL7 }
            };

            dsPREPORT.Tables[0].TableName = "dtPSUMMARY";
            dsPREPORT.Tables[1].TableName = "dtOVERTIME";
            dsPREPORT.Tables[2].TableName = "dtNPL";
            dsPREPORT.Tables[3].TableName = "dtRESTDAY";
            dsPREPORT.Tables[4].TableName = "dtSHIFT";
            dsPREPORT.Tables[5].TableName = "dtALLOWANCE";
            dsPREPORT.Tables[6].TableName = "dtIMAGES";
            dsPREPORT.AcceptChanges();

            EndConnection();
            return dsPREPORT;

        }

        /// <summary>
        /// Returns the COMPANY value from the first row of the company profile table, or an empty
        /// string if the table cannot be opened. When the table opens, at least one row must be
        /// present, because Rows[0] is read.
        /// </summary>
        public string GetCompanyName()
        {
            OpenDB();

            string sCompanyName = string.Empty;
            CompanynameAdapter emp = new CompanynameAdapter();
            if (!emp.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
                return "";
            sCompanyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();

            CloseDB();
            return sCompanyName;

        }

        /// <summary>
        /// Selects the multi-currency or single-currency template based on _bMultiCur, then loads
        /// the data and runs the FlexCel report into the opened workbook. Returns the filled
        /// XlsFile, or null when no DataSet is available.
        /// </summary>
        public ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            string sPath;

            if (_bMultiCur)
            {
                sPath = "Reports/PSummaryReport.xls";
            }
            else
            {
                sPath = "Reports/PSummaryReportSingle.xls";
            }
            // LoadData runs before the template is opened, so database work happens even if the
            // template cannot be read later.
            DataSet dsRPT = LoadData();

            if (!String.IsNullOrEmpty(sPath))
            {
                xls.Open(MapPath(sPath));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dsRPT != null)
                    {
                        // Besides the tables, the template gets two single values: CompanyName,
                        // read again from the database, and the session user id.
                        fr.AddTable(dsRPT);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        fr.Run(xls);
                        return xls;
                    }
                    return null;
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid file path for template!", false, null);
                return null;
            }
        }

        protected void btnHelpAllInfo_Click(object sender, EventArgs e)
        {
            // The generated workbook, which may be null, is kept in session under PAYSUMMARYRPT
            // together with the period, and then the browser is sent to the viewer page.
            Session["PAYSUMMARYRPT"] = CreateReport();
            Session["strPeriod"] = PERIOD;
            Response.Redirect("psummaryviewer.aspx");
        }

        protected void btnBank1_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            // Clears the message label and moves to the bank transaction page.
            Response.Redirect("banktrx.aspx");
        }

        /// <summary>
        /// Searches the allowance codes cached in session and rebinds the result grid.
        /// </summary>
        protected void btnCloseCode1_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            // The modal popup is shown again on every postback so that it stays open while the
            // user searches. This happens even when there is no cached table.
            MPE.Show();

            if (Session["dtCodes"] != null)
            {
                // dtCodes is a page field that is also overwritten by the currency search, so it
                // holds whichever table the last search loaded.
                dtCodes = (DataTable)Session["dtCodes"];
                // Clone copies only the schema. The matching rows are copied in afterwards with
                // ImportRow, so the cached table is left unchanged.
                DataTable dtReturn = dtCodes.Clone();
                DataRow[] results = null;

                if (ddlSearchAllwType.SelectedItem.Text == "DESC")
                {
                    // This is a substring match on the chosen column, sorted by that column.
                    // Single quotes are doubled so a value like O'Neil stays inside the filter
                    // literal as O''Neil.
                    results = dtCodes.Select("DESC LIKE '%" + (txtCloseCode1.Text.Trim().Replace("'", "''")) + "%'", "DESC");
                }
                else
                {
                    results = dtCodes.Select("ALLOW_CODE LIKE '%" + (txtCloseCode1.Text.Trim().Replace("'", "''")) + "%'", "ALLOW_CODE");
                }

                foreach (DataRow dr in results)
                {
                    dtReturn.ImportRow(dr);
                }

                gvAllowanceCodes.DataSource = dtReturn;
                gvAllowanceCodes.DataBind();

                // Counts above one use "records". Zero and one both use the singular, as in "0
                // record found!".
                if (dtReturn.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = dtReturn.Rows.Count + " records found!";
                }
                else
                {
                    lblSummaryCodeText.Text = dtReturn.Rows.Count + " record found!";
                }
            }
        }

        /// <summary>
        /// Same search pattern as the allowance dialog, run on the currency table cached under
        /// tblcurrency. The search is by CODE or CODEDESC, and the popup is kept open with
        /// mpeForeign.
        /// </summary>
        protected void btnForeignCodeSelect_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            mpeForeign.Show();

            if (Session["tblcurrency"] != null)
            {
                dtCodes = (DataTable)Session["tblcurrency"];
                DataTable dtReturn = dtCodes.Clone();
                DataRow[] results = null;

                if (ddlForeignCodeSelect.SelectedItem.Text == "CODE")
                {
                    results = dtCodes.Select("CODE LIKE '%" + (txtForeignCodeSelect.Text.Trim().Replace("'", "''")) + "%'", "CODE");
                }
                else
                {
                    results = dtCodes.Select("CODEDESC LIKE '%" + (txtForeignCodeSelect.Text.Trim().Replace("'", "''")) + "%'", "CODEDESC");
                }

                foreach (DataRow dr in results)
                {
                    dtReturn.ImportRow(dr);
                }

                gvForeignCodes.DataSource = dtReturn;
                gvForeignCodes.DataBind();

                if (dtReturn.Rows.Count > 1)
                {
                    lblSummaryForeignText.Text = dtReturn.Rows.Count + " records found!";
                }
                else
                {
                    lblSummaryForeignText.Text = dtReturn.Rows.Count + " record found!";
                }
            }
        }

        /// <summary>
        /// Applies the frequencies typed into the rest-day grid to the session table tblRD and
        /// recomputes each amount as rate times frequency. Grid row i is matched to table row i, so
        /// the grid must still be bound in the table's order.
        /// </summary>
        protected void btnRestdayOK_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();

            GridView gridView = (GridView)gridviewrestday;
            DataTable rtable = (DataTable)Session["tblRD"];
            TextBox freqText1 = null;

            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

            PayrollCore.Lib.Library pLib = new PayrollCore.Lib.Library();
            for (int i = 0; i < gridView.Rows.Count; i++)
            {
                try
                {
                    freqText1 = (TextBox)gridView.Rows[i].FindControl("txtFREQUENCY");
                    // The previous frequency is saved in OLDVALUE before any parsing. If the
                    // conversion on the next lines throws, OLDVALUE has already changed while
                    // FREQUENCY, AMT_EE and ROWSTATE keep their old values.
                    rtable.Rows[i]["OLDVALUE"] = rtable.Rows[i]["FREQUENCY"].ToString();

                    // The edited text is both checked and multiplied.
                    var dFreq = (pLib.isNumeric(freqText1.Text, System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(freqText1.Text) : 0;
                    var dRate = (pLib.isNumeric(rtable.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(rtable.Rows[i]["RATE"].ToString()) : 0;
                    rtable.Rows[i]["FREQUENCY"] = String.Format("{0:F2}", Convert.ToDouble(freqText1.Text.Trim()));
                    // For Indonesia the amount is rounded to a whole number, with halves rounded
                    // away from zero, and formatted with group separators. For example, rate 12.5
                    // and frequency 3 give 37.5, which becomes "38.00". Other countries keep two
                    // decimals without separators, giving "37.50".
                    if (_sCountry == "INDONESIA")
                    {
                        rtable.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(dRate * dFreq, 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        rtable.Rows[i]["AMT_EE"] = String.Format("{0:F2}", (dRate * dFreq));
                    }
                    rtable.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception Ex)
                {
                    Ex.Message.ToString();
                }
            }

            // The session table is saved with the real values before any masking, so hiding wages
            // affects only what is bound to the grid.
            Session["tblRD"] = rtable;

            var dtTemp = rtable.Copy();

            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                // Hide Wage
                List<string> sListCol = new List<string>();
                sListCol.Add("RATE");
                sListCol.Add("AMT_EE");
                dtTemp = RunObj.GetHideWageTable(sListCol, rtable);
            }

            // Clearing EditIndex takes the grid out of edit mode. The total comes from GetTotalRD,
            // is formatted to two decimals, and passes through the four-argument GetHideWageChars
            // before being shown in both total boxes.
            gridviewrestday.EditIndex = -1;
            gridviewrestday.DataSource = dtTemp;
            gridviewrestday.DataBind();
            gridviewrestday.SelectedIndex = -1;
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalRD()));
            txtTotalRestday1.Text = txtRestdayTotal.Text;
            lblMessages.Text = "";
            RunObj = null;
        }

        /// <summary>
        /// Discards the rest-day edit. The grid text is not read; every row's ROWSTATE is reset to
        /// NORMAL and the stored values stay as they were.
        /// </summary>
        protected void btnRestdayCancel_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            DataTable rtable = (DataTable)Session["tblRD"];
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable dtTemp = null;

            // Change the row state of all rows to normal
            for (int i = 0; i < rtable.Rows.Count; i++)
            {
                rtable.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblRD"] = rtable;

            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                // Hide Wage
                List<string> sListCol = new List<string>();
                sListCol.Add("RATE");
                sListCol.Add("AMT_EE");
                dtTemp = RunObj.GetHideWageTable(sListCol, rtable);
            }
            else
            {
                dtTemp = rtable.Copy();
            }

            // The rest-day popup is closed before the grid is rebound with either the masked table
            // or a plain copy.
            mpRestday.Hide();

            gridviewrestday.SelectedIndex = -1;
            gridviewrestday.EditIndex = -1;
            gridviewrestday.DataSource = dtTemp;
            gridviewrestday.DataBind();

            lblMessages.Text = "";
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalRD()));
            txtRestdayTotal.Text = txtTotalRestday1.Text;
            RunObj = null;
        }

        /// <summary>
        /// Rebuilds the rest-day table from stored rest-day records for the current period, cycle,
        /// employee and trial mode. The table is bound to the grid and cached in session as tblRD,
        /// which the OK and Cancel handlers then read.
        /// </summary>
        protected void RefreshRestday()
        {
            NewConnection(false);

            InitializeGrid();
            PayrollCore.DataAccess._P_DTRXRD p_dtrxrd = new PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);

            // If no records load, the grid is bound to restdaytable as it stands after
            // InitializeGrid.
            if (p_dtrxrd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                // The record cursor is rewound and then advanced once per row, for RowCount rows.
                p_dtrxrd.Rewind();
                for (int i = 0; i < p_dtrxrd.RowCount; i++)
                {
                    payrow = restdaytable.NewRow();
                    payrow["ID"] = p_dtrxrd.ID.ToString().Trim();
                    payrow["PAYCODE"] = p_dtrxrd.PAYCODE.Trim();
                    payrow["RATE"] = string.Format("{0:n2}", p_dtrxrd.RATE);
                    payrow["FREQUENCY"] = string.Format("{0:n2}", p_dtrxrd.FREQUENCY);
                    // The amount is computed here rather than read from storage. A frequency of 2
                    // at a rate of 150 gives "300.00". All numeric fields are stored as
                    // n2-formatted strings.
                    payrow["AMT_EE"] = string.Format("{0:n2}", (p_dtrxrd.FREQUENCY * p_dtrxrd.RATE));
                    payrow["ROWSTATE"] = "NORMAL";
                    restdaytable.Rows.Add(payrow);
                    p_dtrxrd.MoveNext();
                }
            }
            p_dtrxrd = null;

            gridviewrestday.DataSource = restdaytable;
            gridviewrestday.DataBind();

            // No wage masking is applied in this method; the full table is bound and stored.
            Session["tblRD"] = restdaytable;

            EndConnection();
        }

        /// <summary>
        /// Works like the rest-day OK handler, but on gridviewshift and the session table tblShift.
        /// Indonesia uses whole-number rounding with halves away from zero, so 7.25 times 2 gives
        /// 14.5, which becomes "15.00".
        /// </summary>
        protected void btnShiftOK_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            string sFreq;

            GridView gridView = (GridView)gridviewshift;
            DataTable rtable = (DataTable)Session["tblShift"];
            TextBox freqText1 = null;

            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

            PayrollCore.Lib.Library pLib = new PayrollCore.Lib.Library();
            for (int i = 0; i < gridView.Rows.Count; i++)
            {
                try
                {
                    freqText1 = (TextBox)gridView.Rows[i].FindControl("txtFREQUENCY");
                    // OLDVALUE is written before parsing, so a row whose text fails conversion
                    // still has OLDVALUE replaced.
                    rtable.Rows[i]["OLDVALUE"] = rtable.Rows[i]["FREQUENCY"].ToString();

                    // As with rest days, the typed value is checked and used, and an unparseable
                    // entry skips the row.
                    var dFreq = (pLib.isNumeric(freqText1.Text, System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(freqText1.Text) : 0;
                    var dRate = (pLib.isNumeric(rtable.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(rtable.Rows[i]["RATE"].ToString()) : 0;
                    sFreq = freqText1.Text.Trim();

                    rtable.Rows[i]["FREQUENCY"] = String.Format("{0:F2}", Convert.ToDouble(sFreq));

                    if (_sCountry == "INDONESIA")
                    {
                        rtable.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(dRate * dFreq, 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        rtable.Rows[i]["AMT_EE"] = String.Format("{0:F2}", (dRate * dFreq));
                    }

                    rtable.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception Ex)
                {
                    Ex.Message.ToString();
                }
            }

            // The unmasked values go to session first. Masking is then applied to the copy dtTemp,
            // not to the session table.
            Session["tblShift"] = rtable;

            var dtTemp = rtable.Copy();

            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                // Hide Wage
                List<string> sListCol = new List<string>();
                sListCol.Add("RATE");
                sListCol.Add("AMT_EE");
                dtTemp = RunObj.GetHideWageTable(sListCol, dtTemp);
            }

            gridviewshift.EditIndex = -1;
            gridviewshift.DataSource = dtTemp;
            gridviewshift.DataBind();
            gridviewshift.SelectedIndex = -1;
            // The shift total from GetTotalShift is formatted to two decimals and passed through
            // the four-argument GetHideWageChars before being shown in both total boxes.
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalShift()));
            txtTotalShift1.Text = txtShiftTotal.Text;
            lblMessages.Text = "";
            RunObj = null;
        }
    }
}
