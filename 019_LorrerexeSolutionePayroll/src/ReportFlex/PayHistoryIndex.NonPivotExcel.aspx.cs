/*
 * Handles the button that exports pay history as a flat, non-pivot Excel sheet. After validation
 * and a country-specific table check, it loads a DataSet through LoadData and turns the merged pay
 * rows into one wide row per employee, department, cost centre or company with
 * GenerateTransposedTable. It then reshapes that table column by column. Each branch adds its
 * finished table to the DataSet, and the final step reads it back by the name "Results" and hands
 * it to GenerateReport with the key header held in sheet. Before that, the workbook template is
 * restyled with Aspose.Cells and saved back, and any exception ends in one error message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using System.Web.Services;
using System.Web.SessionState;
using System.Web;
using Lorrerex.eSolution.ePayroll.Core;
using Aspose.Cells;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// The page controls at postback time drive the whole export: grouping radio buttons, the
        /// YTD, description, allowance-code and grand-total checkboxes, and the period drop-downs.
        /// Every early exit shows a message and returns without producing a file.
        /// </summary>
        protected void btnExportNonPivotExcel_Click(object sender, EventArgs e)
        {
            
            // The single try covers every step, including the template save and GenerateReport, so
            // a failure anywhere surfaces as the error box in the catch rather than as a page
            // error.
            try
            {
                // Check() gates the whole export; when it returns false the handler ends without
                // showing a message of its own.
                if (Check())
                {
                    // Report format "P" is refused for this export with a warning, and nothing
                    // else runs for that selection.
                    if (ddlReportFormat.SelectedValue == "P")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Portrait Report Format only support in Export To PDF and Export To Excel.", false);
                        return;

                    }
                    // isNonPivot is a page field set before GetPageValue runs, and it is later
                    // passed unchanged to GenerateReport for the flat layout.
                    isNonPivot = true;
                    // GetPageValue runs before listVariable and before LoadData, so page-derived
                    // state is in place before the variable list and the data are built.
                    GetPageValue();
                    List<EPayrollBasePage.VariableClass> ePayVar = this.listVariable();
                    // The token comes from a hidden field and is only forwarded to GenerateReport.
                    string strToken = TokenValue.Value;

                    // Only Singapore and Malaysia sessions run this check; every other country
                    // goes straight to loading data.
                    if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE" || Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "MALAYSIA")
                    {
                        // The dictionary maps PPARA_RD to itself. AreTableAndDataExists receives
                        // it with the open connection, and its ErrMsg, passed by reference, is the
                        // text shown when the result is false.
                        Dictionary<string, string> recordData = new Dictionary<string, string>();
                        recordData.Add("PPARA_RD", "PPARA_RD");
                        string ErrMsg = string.Empty;
                        // OpenDB must run first because DbConn is passed by reference into the
                        // check.
                        OpenDB();
                        bool exist = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(recordData, ref ErrMsg, ref DbConn);
                        // A false result stops the export with the warning built from ErrMsg; no
                        // data is loaded in that case.
                        if (!exist)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, ErrMsg, false);
                            return;
                        }
                    }

                    DataSet ds = new DataSet();

                    // LoadData(true) supplies the working DataSet and replaces the empty instance
                    // created on the line above. Its EMPTABLE, PAYTABLE and PAYTABLE2 tables are
                    // read by the branches below.
                    ds = LoadData(true);

                    // Only null counts as empty here. A DataSet whose tables have no rows
                    // continues, and the row-count check before GenerateReport decides which
                    // tables are sent.
                    if (ds == null)
                    {
                        MsgBox.MsgPrompt(this, "Empty DataSet.");
                        return;
                    }

                    // FilePath is the template's virtual path, later mapped with Server.MapPath; a
                    // null or empty value stops the export before any table work.
                    string templatePath = FilePath;

                    if (string.IsNullOrEmpty(templatePath))
                    {
                        MsgBox.MsgPrompt(this, "Invalid file path for template!");
                        return;
                    }

                    // pageName is passed unchanged to GenerateReport.
                    string pageName = "PAYHISTORY";
                    // dtList is the fallback set of tables for GenerateReport, used only when the
                    // finished Results table has no rows. Each branch fills it with its raw source
                    // tables.
                    List<DataTable> dtList = new List<DataTable>();

                    // sheet names the key column of the output: EMP_NO, DEPARTMENT, COSTCENTER or
                    // COMPANY. The chosen branch sets it, the transpose, join and sort use it, and
                    // it is adjusted to the renamed header before GenerateReport.
                    var sheet = "";
                    // templatePageRowIndex is passed to GenerateReport and also picks the template
                    // row that receives the number style: 5 + 1 = 6, which is the seventh
                    // worksheet row because Aspose.Cells rows are zero-based.
                    var templatePageRowIndex = 5;

                    // The periods between the selected From and To entries are fetched as a table
                    // and added to the DataSet. The same dt instance is later passed to
                    // ComputeSubTotal and ComputeGrandTotal.
                    var dt = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.GetPeriods(ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim(), "PERIODS");
                    ds.Tables.Add(dt);
                    // dtTranspose receives the result of GenerateTransposedTable in whichever
                    // branch runs.
                    DataTable dtTranspose = new DataTable();
                    // Employee and the two detailed options (department or cost centre) share this
                    // path, which joins employee details to the transposed pay data. Each of the
                    // other radio buttons has its own grouped path below.
                    if (RadioBtnEmployee.Checked || RadioBtnDepartmentDetailed.Checked || RadioBtnCostCentreDetailed.Checked)
                    {
                        // EMP_NO keys the transpose and the JoinTables call. After underscores
                        // become spaces the same header reads "EMP NO", which is why sheet is
                        // converted before GenerateReport.
                        sheet = "EMP_NO";

                        // This is the DataSet's own EMPTABLE, not a copy, so the column removals
                        // further down also change the table that dtList holds for the fallback
                        // call.
                        dtList.Add(ds.Tables["EMPTABLE"]);

                        // Copying PAYTABLE keeps the DataSet's table as loaded, and PAYTABLE2 is
                        // merged into the copy so the transpose works on one combined set of pay
                        // rows.
                        DataTable paytable = ds.Tables["PAYTABLE"].Copy();

                        paytable.Merge(ds.Tables["PAYTABLE2"]);

                        // The same list object goes to GenerateTransposedTable and, after further
                        // edits, to JoinTables. The entries are literal column names in the pay
                        // data, so a renamed source column has to be renamed here too.
                        List<string> notUpdateCol = new List<string>
                    {
                        "ID",
                        "CPF",
                        "TAX",
                        "TAMOUNT",
                        "IDSORT",
                        "TRANSTYPE",
                        "PAYCODE_SORT",
                        "INTSORT",
                        "FUND_LEVY",
                        "PAY_EFFECTIVE_DATE",
                        "DOB",
                        "OCCUPATION",
                        "COMPANY",
                        "CODEDESC",
                        "BASICNVC",
                        "NVC$",
                        "Average Gross Wage",
                        "TOTAL OT",
                        "SocsoClass",
                        "BANK_ID",
                        "BANK_NAME",
                        "FCURR_CODE",
                        "COSTCENTERCODE",
                        "DEPARTMENTCODE",
                        "COSTCENTERDESC",
                        "DEPARTMENTDESC",
                        "SECTION",
                        "DIVISION",
                        "JOB_GRADE"
                    };
                        // Malaysia and Indonesia sessions add the two earned CPF wage names to the
                        // list; other countries leave them out.
                        if ((EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA"))
                            notUpdateCol.AddRange(new string[] {
                            "EARNED CPF ORDINARY WAGES",
                            "EARNED CPF WAGES (OW + AW)"
                        });

                        // In this branch GenerateTransposedTable takes the connection, so OpenDB
                        // runs first and CloseDB follows straight after; the grouped branches call
                        // the overload without a connection.
                        OpenDB();
                        // The connection timeout is set to 0 before this adapter call, and the
                        // same setting is repeated before each later adapter call that takes
                        // DbConn.
                        DbConn.Timeout = 0;
                        // The arguments are the merged pay rows, a table name, the key column, the
                        // column list, the trimmed From and To period texts, the YTD flag and
                        // false. The result is joined to the employee details on EMP_NO below.
                        dtTranspose = adpPayhis.GenerateTransposedTable(paytable, "PAYTABLES", sheet, notUpdateCol,
                             ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, false, DbConn);
                        this.CloseDB();

                        // DEPARTMENT, COMPANYCODE and COMPANYNAME are removed from the employee
                        // table before grouping, so the employee side of the join carries none of
                        // them. Each removal is guarded, so a table without the column is left as
                        // it is.
                        DataTable dtEmpTable = ds.Tables["EMPTABLE"];
                        if (dtEmpTable.Columns.Contains("DEPARTMENT"))
                            dtEmpTable.Columns.Remove("DEPARTMENT");
                        if (dtEmpTable.Columns.Contains("COMPANYCODE"))
                            dtEmpTable.Columns.Remove("COMPANYCODE");
                        if (dtEmpTable.Columns.Contains("COMPANYNAME"))
                            dtEmpTable.Columns.Remove("COMPANYNAME");
                        // One row is kept per distinct combination of employee number, section,
                        // division, job grade and their three descriptions, taking the first
                        // matching row. For example, two rows for the same employee with identical
                        // section, division and grade collapse to one, while a different section
                        // keeps both. CopyToDataTable throws on an empty sequence, so an empty
                        // employee table is replaced by its Clone, which has the schema but no
                        // rows.
                        DataTable dtEmpInfo = dtEmpTable.Rows.Count > 0 ? dtEmpTable.AsEnumerable()
        .GroupBy(row => new
        {
            EMP_NO = row["EMP_NO"],
            SECTION = row["SECTION"],
            SECTION_DESC = row["SECTION_DESC"],
            DIVISION = row["DIVISION"],
            DIVISION_DESC = row["DIVISION_DESC"],
            JOB_GRADE = row["JOB_GRADE"],
            JOB_GRADE_DESC = row["JOB_GRADE_DESC"]
        })
        .Select(group => group.First()).CopyToDataTable() : dtEmpTable.Clone();

                        // From here on the list only affects JoinTables. The section, division and
                        // job grade codes leave it, and the description columns are added to it
                        // when descriptions are not requested.
                        notUpdateCol.Remove("SECTION");
                        notUpdateCol.Remove("DIVISION");
                        notUpdateCol.Remove("JOB_GRADE");
                        if (!chkShowDesc.Checked)
                        {
                            notUpdateCol.AddRange(new string[] {
                                "DEPARTMENT DESC",
                                "COSTCENTER DESC",
                                "CATEGORY_DESCRIPTION",
                                "OCCUPATION_DESCRIPTION",
                                "SECTION_DESC",
                                "DIVISION_DESC",
                                "JOB_GRADE_DESC"
                            });
                        }
                        // Employee details come first and the transposed pay columns second,
                        // joined on EMP_NO with "Results" as the table name argument.
                        var dtList1 = new List<DataTable> { dtEmpInfo, dtTranspose };
                        var dtAll = adpPayhis.JoinTables(dtList1, sheet, notUpdateCol, "Results");
                        // s and t record where HIRED_DATE and TERMINATIONDATE sit after the join.
                        // Both columns must exist, otherwise the lookup throws and the catch block
                        // reports it.
                        var s = dtAll.Columns["HIRED_DATE"].Ordinal;
                        var t = dtAll.Columns["TERMINATIONDATE"].Ordinal;

                        // With descriptions shown, TERMINATIONDATE moves into HIRED_DATE's old
                        // slot and sixteen code and description columns follow it at s+1 to s+16,
                        // while HIRED_DATE ends at t. Example: HIRED_DATE at 3 and TERMINATIONDATE
                        // at 7. Moving HIRED_DATE to 7 shifts TERMINATIONDATE to 6, and moving
                        // TERMINATIONDATE to 3 then puts COMPANYCODE at 4, COMPANYDESC at 5 and so
                        // on. Every named column must be present in the joined table.
                        if (chkShowDesc.Checked)
                        {
                            dtAll.Columns["HIRED_DATE"].SetOrdinal(t);
                            dtAll.Columns["TERMINATIONDATE"].SetOrdinal(s);
                            dtAll.Columns["COMPANYCODE"].SetOrdinal(s + 1);
                            dtAll.Columns["COMPANYDESC"].SetOrdinal(s + 2);
                            dtAll.Columns["DEPARTMENT"].SetOrdinal(s + 3);
                            dtAll.Columns["DEPARTMENT DESC"].SetOrdinal(s + 4);
                            dtAll.Columns["COSTCENTER"].SetOrdinal(s + 5);
                            dtAll.Columns["COSTCENTER DESC"].SetOrdinal(s + 6);
                            dtAll.Columns["CATEGORY_CODE"].SetOrdinal(s + 7);
                            dtAll.Columns["CATEGORY_DESCRIPTION"].SetOrdinal(s + 8);
                            dtAll.Columns["OCCUPATION_CODE"].SetOrdinal(s + 9);
                            dtAll.Columns["OCCUPATION_DESCRIPTION"].SetOrdinal(s + 10);
                            dtAll.Columns["SECTION"].SetOrdinal(s + 11);
                            dtAll.Columns["SECTION_DESC"].SetOrdinal(s + 12);
                            dtAll.Columns["DIVISION"].SetOrdinal(s + 13);
                            dtAll.Columns["DIVISION_DESC"].SetOrdinal(s + 14);
                            dtAll.Columns["JOB_GRADE"].SetOrdinal(s + 15);
                            dtAll.Columns["JOB_GRADE_DESC"].SetOrdinal(s + 16);

                        }
                        else
                        {
                            // Without descriptions, the same two date moves are made and only the
                            // nine code columns are placed, at s+1 to s+9.
                            dtAll.Columns["HIRED_DATE"].SetOrdinal(t);
                            dtAll.Columns["TERMINATIONDATE"].SetOrdinal(s);
                            dtAll.Columns["COMPANYCODE"].SetOrdinal(s + 1);
                            dtAll.Columns["COMPANYDESC"].SetOrdinal(s + 2);
                            dtAll.Columns["DEPARTMENT"].SetOrdinal(s + 3);
                            dtAll.Columns["COSTCENTER"].SetOrdinal(s + 4);
                            dtAll.Columns["CATEGORY_CODE"].SetOrdinal(s + 5);
                            dtAll.Columns["OCCUPATION_CODE"].SetOrdinal(s + 6);
                            dtAll.Columns["SECTION"].SetOrdinal(s + 7);
                            dtAll.Columns["DIVISION"].SetOrdinal(s + 8);
                            dtAll.Columns["JOB_GRADE"].SetOrdinal(s + 9);
                        }

                        // itemPayhis carries the cycle, the printed-by value and the key column
                        // name into the adapter calls that follow: LoadEmpBankCashCheqAmt,
                        // ComputeSubTotal and ComputeGrandTotal.
                        itemPayhis.Cycle = strCycle;
                        itemPayhis.Printby = sPrintby;
                        itemPayhis.fieldname = sheet;
                        // XQuery is read from the EPayrollToken stored in session. If the session
                        // holds no token, the cast yields null and reading XQuery throws into the
                        // catch block.
                        this.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                        // ReportEngine builds UQuery from a dictionary that maps both EMPLOYEE
                        // company column spellings to EMPSERV.COMPANY. Each grouped branch
                        // rebuilds the same mapping.
                        this.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>()
                        {
                            { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
                        });
                        OpenDB();
                        DbConn.Timeout = 0;
                        // dtAll is passed by reference, so the adapter may change the table or
                        // replace it, and every later step works on whatever table it leaves.
                        adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtAll, XQuery, UQuery, chkShowYTD.Checked);
                        this.CloseDB();

                        // With YTD on, rows whose YTD employee count is 0 are dropped. The column
                        // name still has its underscores and code suffix here because header
                        // renaming happens later.
                        if (chkShowYTD.Checked)
                        {
                            foreach (DataRow r in dtAll.AsEnumerable().ToList()) // need to materialize query
                            {
                                // Iterating over a snapshot lets Rows.Remove run inside the loop.
                                // The value is parsed from its string form, so a DBNull cell
                                // becomes an empty string, double.Parse throws and the catch block
                                // shows the error.
                                if (dtAll.Columns.Contains("YTD_Employee Count_(Employee Count)"))
                                {
                                    if (double.Parse(r["YTD_Employee Count_(Employee Count)"].ToString()) == 0)
                                        dtAll.Rows.Remove(r);
                                }

                            }
                            // AcceptChanges commits the table's row state after the removals.
                            dtAll.AcceptChanges();
                        }

                        // These nine values hold the parsed measures of the current row. A measure
                        // whose column is absent from the table is never assigned and stays 0, so
                        // it counts as zero in the removal test.
                        double basic = 0;
                        double gross = 0;
                        double net = 0;
                        double fwl = 0;
                        double sdf = 0;
                        double alw = 0;
                        double dedt = 0;
                        double cpfwage = 0;
                        double cpfemply = 0;
                        // Without YTD, each row whose nine measures are all zero is removed.
                        // Example: a row with BASIC SALARY 0, GROSS WAGES 0 and NETT WAGES 0 but
                        // SDF 2.5 stays, and a row where every present measure is 0 goes. The
                        // lookups still use underscore names such as "GROSS WAGES_(GROSS_WAGE)"
                        // because headers are rewritten only later.
                        if ((RadioBtnEmployee.Checked || RadioBtnDepartmentDetailed.Checked || RadioBtnCostCentreDetailed.Checked) && !chkShowYTD.Checked)
                        {
                            foreach (DataRow r in dtAll.AsEnumerable().ToList())
                            {
                                basic = 0;
                                gross = 0;
                                net = 0;
                                fwl = 0;
                                sdf = 0;
                                alw = 0;
                                dedt = 0;
                                cpfwage = 0;
                                cpfemply = 0;

                                // Each parse goes through ToString with no blank-to-zero guard, so
                                // an empty cell makes double.Parse throw; the pass after the
                                // totals is the one that treats blanks as 0.
                                if (dtAll.Columns.Contains("BASIC SALARY_(BASIC)"))
                                    basic = double.Parse(r["BASIC SALARY_(BASIC)"].ToString());
                                if (dtAll.Columns.Contains("GROSS WAGES_(GROSS_WAGE)"))
                                    gross = double.Parse(r["GROSS WAGES_(GROSS_WAGE)"].ToString());
                                if (dtAll.Columns.Contains("NETT WAGES_(NETT_WAGE)"))
                                    net = double.Parse(r["NETT WAGES_(NETT_WAGE)"].ToString());
                                if (dtAll.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"))
                                    alw = double.Parse(r["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString());
                                if (dtAll.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)"))
                                    dedt = double.Parse(r["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString());
                                if (dtAll.Columns.Contains("FWL_(FWL)"))
                                    fwl = double.Parse(r["FWL_(FWL)"].ToString());
                                if (dtAll.Columns.Contains("SDF_(SDF)"))
                                    sdf = double.Parse(r["SDF_(SDF)"].ToString());
                                if (dtAll.Columns.Contains("TOTAL CPF_(TOTAL_CPF)"))
                                    cpfemply = double.Parse(r["TOTAL CPF_(TOTAL_CPF)"].ToString());
                                if (dtAll.Columns.Contains("CPF WAGES_(CPF_WAGE)"))
                                    cpfwage = double.Parse(r["CPF WAGES_(CPF_WAGE)"].ToString());

                                // All nine parsed doubles must equal exactly 0 for the row to be
                                // removed; a single non-zero measure keeps it.
                                if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                    dtAll.Rows.Remove(r);
                            }
                            dtAll.AcceptChanges();
                        }
                        else
                        {

                            // This path applies the same zero-row removal under the YTD guard, and
                            // the AcceptChanges below runs whether or not the loop does.
                            if (!chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtAll.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;

                                    if (dtAll.Columns.Contains("BASIC SALARY_(BASIC)"))
                                        basic = double.Parse(r["BASIC SALARY_(BASIC)"].ToString());
                                    if (dtAll.Columns.Contains("GROSS WAGES_(GROSS_WAGE)"))
                                        gross = double.Parse(r["GROSS WAGES_(GROSS_WAGE)"].ToString());
                                    if (dtAll.Columns.Contains("NETT WAGES_(NETT_WAGE)"))
                                        net = double.Parse(r["NETT WAGES_(NETT_WAGE)"].ToString());
                                    if (dtAll.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString());
                                    if (dtAll.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString());
                                    if (dtAll.Columns.Contains("FWL_(FWL)"))
                                        fwl = double.Parse(r["FWL_(FWL)"].ToString());
                                    if (dtAll.Columns.Contains("SDF_(SDF)"))
                                        sdf = double.Parse(r["SDF_(SDF)"].ToString());
                                    if (dtAll.Columns.Contains("TOTAL CPF_(TOTAL_CPF)"))
                                        cpfemply = double.Parse(r["TOTAL CPF_(TOTAL_CPF)"].ToString());
                                    if (dtAll.Columns.Contains("CPF WAGES_(CPF_WAGE)"))
                                        cpfwage = double.Parse(r["CPF WAGES_(CPF_WAGE)"].ToString());

                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtAll.Rows.Remove(r);

                                }
                            }

                            dtAll.AcceptChanges();
                        }

                        // Subtotals, totals and header reshaping happen only when rows remain. An
                        // empty table is still added to the DataSet below, and the fallback list
                        // is then sent to GenerateReport.
                        if (dtAll.Rows.Count > 0)
                        {

                            // The employee count columns were read by the YTD filter above and are
                            // dropped here, before any total is computed, so they never reach the
                            // sheet.
                            if (dtAll.Columns.Contains("Employee Count_(Employee Count)"))
                                dtAll.Columns.Remove("Employee Count_(Employee Count)");
                            if (dtAll.Columns.Contains("YTD_Employee Count_(Employee Count)"))
                                dtAll.Columns.Remove("YTD_Employee Count_(Employee Count)");

                            // For the detailed options, the distinct department or cost centre
                            // codes are collected in ascending order, and ComputeSubTotal receives
                            // them together with the periods table.
                            if (RadioBtnDepartmentDetailed.Checked || RadioBtnCostCentreDetailed.Checked)
                            {
                                List<string> category = new List<string>();
                                // OrderBy runs before Distinct, and LINQ's Distinct keeps
                                // first-seen order, so the codes stay sorted. Field<string>
                                // expects a string column, and a DBNull code comes through as a
                                // null entry.
                                if (RadioBtnDepartmentDetailed.Checked)

                                    category = dtAll.AsEnumerable().OrderBy(x => x["DEPARTMENT"]).Select(table => table.Field<string>("DEPARTMENT"))
                        .Distinct().ToList();
                                else if (RadioBtnCostCentreDetailed.Checked)
                                    category = dtAll.AsEnumerable().OrderBy(x => x["COSTCENTER"]).Select(table => table.Field<string>("COSTCENTER"))
                        .Distinct().ToList();

                                // dtAll is passed by reference, so any added subtotal rows, or a
                                // replacement table, are what the following steps see.
                                adpPayhis.ComputeSubTotal(ref dtAll, itemPayhis, dt, category);
                            }
                            // The grand total runs only when its checkbox is ticked. It comes
                            // after ComputeSubTotal, and the zero-row filter below runs after
                            // both.
                            if (chkInclGrandTotal.Checked)
                                adpPayhis.ComputeGrandTotal(ref dtAll, dt, itemPayhis);

                            // This second zero-row pass runs after the totals and treats blank or
                            // whitespace-only cells as 0 through the Trim check, so rows with
                            // empty values no longer make double.Parse fail. Example: a cell
                            // holding two spaces trims to empty and is parsed as "0".
                            if ((RadioBtnEmployee.Checked || RadioBtnDepartmentDetailed.Checked || RadioBtnCostCentreDetailed.Checked) && !chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtAll.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;
                                    if (dtAll.Columns.Contains("BASIC SALARY_(BASIC)"))
                                        basic = double.Parse(r["BASIC SALARY_(BASIC)"].ToString().Trim() == string.Empty ? "0" : r["BASIC SALARY_(BASIC)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("GROSS WAGES_(GROSS_WAGE)"))
                                        gross = double.Parse(r["GROSS WAGES_(GROSS_WAGE)"].ToString().Trim() == string.Empty ? "0" : r["GROSS WAGES_(GROSS_WAGE)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("NETT WAGES_(NETT_WAGE)"))
                                        net = double.Parse(r["NETT WAGES_(NETT_WAGE)"].ToString().Trim() == string.Empty ? "0" : r["NETT WAGES_(NETT_WAGE)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString().Trim() == string.Empty ? "0" : r["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString().Trim() == string.Empty ? "0" : r["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("FWL_(FWL)"))
                                        fwl = double.Parse(r["FWL_(FWL)"].ToString().Trim() == string.Empty ? "0" : r["FWL_(FWL)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("SDF_(SDF)"))
                                        sdf = double.Parse(r["SDF_(SDF)"].ToString().Trim() == string.Empty ? "0" : r["SDF_(SDF)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("TOTAL CPF_(TOTAL_CPF)"))
                                        cpfemply = double.Parse(r["TOTAL CPF_(TOTAL_CPF)"].ToString().Trim() == string.Empty ? "0" : r["TOTAL CPF_(TOTAL_CPF)"].ToString().Trim());
                                    if (dtAll.Columns.Contains("CPF WAGES_(CPF_WAGE)"))
                                        cpfwage = double.Parse(r["CPF WAGES_(CPF_WAGE)"].ToString().Trim() == string.Empty ? "0" : r["CPF WAGES_(CPF_WAGE)"].ToString().Trim());

                                    // Every row in the table, including any added by the total
                                    // calls, is removed when all nine measures are zero.
                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtAll.Rows.Remove(r);
                                }
                                dtAll.AcceptChanges();
                            }

                            // The total allowance and total deduction columns were read by the
                            // zero test above and are now removed, in plain and YTD forms, so they
                            // do not appear in the sheet.
                            if (dtAll.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"))
                                dtAll.Columns.Remove("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)");

                            if (dtAll.Columns.Contains("YTD_TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"))
                                dtAll.Columns.Remove("YTD_TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)");

                            if (dtAll.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)"))
                                dtAll.Columns.Remove("TOTAL DEDUCTION_(TOTAL_DEDUCTION)");

                            if (dtAll.Columns.Contains("YTD_TOTAL_DEDUCTION_(TOTAL_DEDUCTION)"))
                                dtAll.Columns.Remove("YTD_TOTAL_DEDUCTION_(TOTAL_DEDUCTION)");

                            // Without allowance codes, every header containing "_(" is cut back to
                            // the text before it, so "BASIC SALARY_(BASIC)" becomes "BASIC
                            // SALARY". Renaming inside the loop over Columns is allowed because a
                            // rename does not change the collection itself.
                            if (!chkShowAllowCode.Checked)
                            {
                                foreach (DataColumn column in dtAll.Columns)
                                {

                                    if (column.ColumnName.Contains("_("))
                                    {
                                        // Names are checked against the table as it currently
                                        // stands, so two codes sharing one description clash. With
                                        // "TRANSPORT_(T1)" and "TRANSPORT_(T2)", the first becomes
                                        // "TRANSPORT", the second then finds that name, and the
                                        // export stops with the warning. A column already carrying
                                        // the shortened name causes the same stop.
                                        if (dtAll.Columns.Contains(column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("))))
                                        {
                                            MsgBoxPayroll(Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.", false);
                                            return;
                                        }
                                        else
                                            column.ColumnName = column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("));
                                    }
                                }
                            }

                            // Every underscore in every header becomes a space. With codes kept,
                            // "GROSS WAGES_(GROSS_WAGE)" becomes "GROSS WAGES (GROSS WAGE)" and
                            // "CATEGORY_CODE" becomes "CATEGORY CODE", and the exact-name renames
                            // below match these spaced forms.
                            foreach (DataColumn column in dtAll.Columns)
                                column.ColumnName = column.ColumnName.Replace('_', ' ');

                            // These exact-name renames give the headers the report's wording.
                            // COMPANYCODE, COMPANYNAME and TERMINATIONDATE contain no underscore,
                            // so the previous step left them unchanged and they are matched in
                            // their original form.
                            foreach (DataColumn column in dtAll.Columns)
                            {
                                if (column.ColumnName == "COMPANYCODE")
                                {
                                    // Replace applied to the column's own name yields just the new
                                    // text, so each branch of this chain is a plain rename; here
                                    // the result is "COMPANY".
                                    column.ColumnName = dtAll.Columns["COMPANYCODE"].ColumnName.Replace("COMPANYCODE", "COMPANY");
                                }
                                else if (column.ColumnName == "COMPANYNAME")
                                {
                                    column.ColumnName = dtAll.Columns["COMPANYNAME"].ColumnName.Replace("COMPANYNAME", "COMPANY DESC");
                                }
                                else if (column.ColumnName == "NEW SALARY")
                                    column.ColumnName = dtAll.Columns["NEW SALARY"].ColumnName.Replace("NEW SALARY", "FULL BASIC");
                                else if (column.ColumnName == "TERMINATIONDATE")
                                    column.ColumnName = dtAll.Columns["TERMINATIONDATE"].ColumnName.Replace("TERMINATIONDATE", "TERMINATION DATE");
                                else if (column.ColumnName == "CATEGORY CODE")
                                    column.ColumnName = dtAll.Columns["CATEGORY CODE"].ColumnName.Replace("CATEGORY CODE", "CATEGORY");
                                else if (column.ColumnName == "CATEGORY DESCRIPTION")
                                    column.ColumnName = dtAll.Columns["CATEGORY DESCRIPTION"].ColumnName.Replace("CATEGORY DESCRIPTION", "CATEGORY DESC");
                                else if (column.ColumnName == "OCCUPATION CODE")
                                    column.ColumnName = dtAll.Columns["OCCUPATION CODE"].ColumnName.Replace("OCCUPATION CODE", "OCCUPATION");
                                else if (column.ColumnName == "OCCUPATION DESCRIPTION")
                                    column.ColumnName = dtAll.Columns["OCCUPATION DESCRIPTION"].ColumnName.Replace("OCCUPATION DESCRIPTION", "OCCUPATION DESC");
                                else if (column.ColumnName == "COSTCENTER")
                                    column.ColumnName = dtAll.Columns["COSTCENTER"].ColumnName.Replace("COSTCENTER", "COSTCENTRE");
                                else if (column.ColumnName == "COSTCENTER DESC")
                                    column.ColumnName = dtAll.Columns["COSTCENTER DESC"].ColumnName.Replace("COSTCENTER DESC", "COSTCENTRE DESC");
                            }


                            // Both headers are looked up by their new names, so the renames above
                            // must have run. The block below moves every column between
                            // TERMINATION DATE and COMPANY toward the end, so that COMPANY ends up
                            // directly after TERMINATION DATE.
                            int terminationDateColIndex = dtAll.Columns["TERMINATION DATE"].Ordinal;
                            int companyColIndex = dtAll.Columns["COMPANY"].Ordinal;

                            if (companyColIndex != terminationDateColIndex + 1)
                            {
                                // The loop bound re-reads COMPANY's ordinal on each pass, and i--
                                // cancels the increment because the next column slides into index
                                // i after each move. Example: TERMINATION DATE at 5 and COMPANY at
                                // 8. The column at 6 moves out and COMPANY becomes 7; the new
                                // column at 6 moves out and COMPANY becomes 6, which ends the
                                // loop.
                                for (int i = terminationDateColIndex + 1; i < dtAll.Columns["COMPANY"].Ordinal; i++)
                                {
                                    // With YTD on, the target is two places before the first
                                    // header containing "YTD", or Count-3 when no such header
                                    // exists. Without YTD the target is Count-5; for example, with
                                    // 40 columns each moved column is placed at index 35.
                                    if (chkShowYTD.Checked)
                                    {
                                        var col = 0;
                                        if (dtAll != null && dtAll.Rows.Count > 0)
                                            col = dtAll.Columns.Count - 3;

                                        var ytdcol = dtAll.Columns.Cast<DataColumn>().Where(column => column.ColumnName.Contains("YTD")).FirstOrDefault();

                                        if (ytdcol != null)
                                            col = ytdcol.Ordinal - 2;

                                        dtAll.Columns[i].SetOrdinal(col);

                                    }
                                    else
                                        dtAll.Columns[i].SetOrdinal(dtAll.Columns.Count - 5);
                                    i--;
                                }
                            }
                            // FULL BASIC is moved into the ordinal BASIC SALARY holds. With codes
                            // shown, the suffixed headers are used, and the move happens only if
                            // both columns exist.
                            if (chkShowAllowCode.Checked)
                            {
                                if (dtAll.Columns.Contains("BASIC SALARY (BASIC)"))
                                {
                                    int basicSalaryIndex = dtAll.Columns["BASIC SALARY (BASIC)"].Ordinal;
                                    if (dtAll.Columns.Contains("FULL BASIC (FULL BASIC)"))
                                    {
                                        dtAll.Columns["FULL BASIC (FULL BASIC)"].SetOrdinal(basicSalaryIndex);
                                    }
                                }

                            }
                            else
                            {
                                // Without codes, FULL BASIC is the header renamed from NEW SALARY
                                // above, and it is placed in BASIC SALARY's slot.
                                if (dtAll.Columns.Contains("BASIC SALARY"))
                                {
                                    int basicSalaryIndex = dtAll.Columns["BASIC SALARY"].Ordinal;
                                    if (dtAll.Columns.Contains("FULL BASIC"))
                                    {
                                        dtAll.Columns["FULL BASIC"].SetOrdinal(basicSalaryIndex);
                                    }
                                }
                            }

                            // When the four OW/AW CPF columns and the earned CPF wages column all
                            // exist, the four are placed right after it. Example: earned CPF wages
                            // at 20 puts OWCPFEMPEE at 21, OWCPFEMPER at 22, AWCPFEMPEE at 23 and
                            // AWCPFEMPER at 24. The anchor ordinal is read once, before the moves.
                            if (chkShowAllowCode.Checked)
                            {
                                if (dtAll.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)")
                                && dtAll.Columns.Contains("OWCPFEMPER (OWCPFEMPER)")
                                && dtAll.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)")
                                && dtAll.Columns.Contains("AWCPFEMPER (AWCPFEMPER)")
                                )
                                {
                                    if (dtAll.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                    {
                                        int EarnCpfWageIndex = dtAll.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                        dtAll.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 1);
                                        dtAll.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 2);
                                        dtAll.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 3);
                                        dtAll.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 4);
                                    }
                                }
                            }
                            else
                            {
                                // The same placement is applied using the headers without code
                                // suffixes.
                                if (dtAll.Columns.Contains("OWCPFEMPEE")
                                    && dtAll.Columns.Contains("OWCPFEMPER")
                                    && dtAll.Columns.Contains("AWCPFEMPEE")
                                    && dtAll.Columns.Contains("AWCPFEMPER")
                                    )
                                {
                                    if (dtAll.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                    {
                                        int EarnCpfWageIndex = dtAll.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                        dtAll.Columns["OWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 1);
                                        dtAll.Columns["OWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 2);
                                        dtAll.Columns["AWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 3);
                                        dtAll.Columns["AWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 4);
                                    }
                                }
                            }
                            // With YTD on, the YTD counterparts get the same two placements: YTD
                            // FULL BASIC moves into YTD BASIC SALARY's slot, and the four YTD CPF
                            // columns move after YTD earned CPF wages.
                            if (chkShowAllowCode.Checked)
                            {
                                if (chkShowYTD.Checked)
                                {
                                    if (dtAll.Columns.Contains("YTD BASIC SALARY (BASIC)"))
                                    {
                                        int ytdBasicSalaryIndex = dtAll.Columns["YTD BASIC SALARY (BASIC)"].Ordinal;
                                        if (dtAll.Columns.Contains("YTD FULL BASIC (FULL BASIC)"))
                                        {
                                            dtAll.Columns["YTD FULL BASIC (FULL BASIC)"].SetOrdinal(ytdBasicSalaryIndex);
                                        }
                                    }


                                    if (dtAll.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)")
                                    && dtAll.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)")
                                    && dtAll.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)")
                                    && dtAll.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)")
                                    )
                                    {
                                        if (dtAll.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                        {
                                            int ytdEarnCpfWageIndex = dtAll.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                            dtAll.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                            dtAll.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                            dtAll.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                            dtAll.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The same YTD placements are applied with suffix-free headers,
                                // used when allowance codes are hidden.
                                if (chkShowYTD.Checked)
                                {
                                    if (dtAll.Columns.Contains("YTD BASIC SALARY"))
                                    {
                                        int ytdBasicSalaryIndex = dtAll.Columns["YTD BASIC SALARY"].Ordinal;
                                        if (dtAll.Columns.Contains("YTD FULL BASIC"))
                                        {
                                            dtAll.Columns["YTD FULL BASIC"].SetOrdinal(ytdBasicSalaryIndex);
                                        }
                                    }


                                    if (dtAll.Columns.Contains("YTD OWCPFEMPEE")
                                    && dtAll.Columns.Contains("YTD OWCPFEMPER")
                                    && dtAll.Columns.Contains("YTD AWCPFEMPEE")
                                    && dtAll.Columns.Contains("YTD AWCPFEMPER")
                                    )
                                    {
                                        if (dtAll.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                        {
                                            int ytdEarnCpfWageIndex = dtAll.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                            dtAll.Columns["YTD OWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                            dtAll.Columns["YTD OWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                            dtAll.Columns["YTD AWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                            dtAll.Columns["YTD AWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                        }
                                    }
                                }
                            }

                            // ChangeBankCashCheqOrdinal is the last reordering step, applied after
                            // all the moves above, and it receives the table by reference.
                            ChangeBankCashCheqOrdinal(ref dtAll);
                        }
                        // The joined table is added even when it has no rows; the check before
                        // GenerateReport reads it back as "Results".
                        ds.Tables.Add(dtAll);
                    }
                    else if (RadioBtnDepartment.Checked)
                    {

                        // Department totals path: the pay rows are transposed directly by
                        // DEPARTMENT, with no join to employee details.
                        sheet = "DEPARTMENT";

                        // Both raw pay tables go into the fallback list, which is used when
                        // Results ends up with no rows.
                        dtList.Add(ds.Tables["PAYTABLE"]);
                        dtList.Add(ds.Tables["PAYTABLE2"]);

                        // A copy of PAYTABLE absorbs PAYTABLE2, so the DataSet's own tables stay
                        // as loaded.
                        DataTable paytableN = ds.Tables["PAYTABLE"].Copy();

                        paytableN.Merge(ds.Tables["PAYTABLE2"]);

                        // This list names the employee, new salary, OW/AW CPF, cost centre,
                        // company, category and occupation columns, and contains no department
                        // column.
                        List<string> notUpdateCol = new List<string>
                        {
                            "ID",
                            "CPF",
                            "TAX",
                            "TAMOUNT",
                            "IDSORT",
                            "TRANSTYPE",
                            "PAYCODE_SORT",
                            "INTSORT",
                            "EMP_NO",
                            "NEW_SALARY",
                            "OWCPFEMPEE",
                            "OWCPFEMPER",
                            "AWCPFEMPEE",
                            "AWCPFEMPER",
                            "COSTCENTER",
                            "COMPANY",
                            "COMPANYCODE",
                            "COMPANYDESC",
                            "COSTCENTERCODE",
                            "COSTCENTERDESC",
                            "CATEGORY_CODE",
                            "CATEGORY_DESCRIPTION",
                            "OCCUPATION_CODE",
                            "OCCUPATION_DESCRIPTION"
                        };
                        // The same country-specific addition of the two earned CPF wage names.
                        if ((EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA"))
                            notUpdateCol.AddRange(new string[] {
                            "EARNED CPF ORDINARY WAGES",
                            "EARNED CPF WAGES (OW + AW)"
                        });

                        // This overload is called without the connection, so no OpenDB wraps it.
                        // It is keyed on DEPARTMENT, with "Results" as the table name argument.
                        dtTranspose = adpPayhis.GenerateTransposedTable(paytableN, "Results", sheet, notUpdateCol,
                            ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, false);

                        // Header shortening runs on the transposed table before any other change,
                        // with the same duplicate-description stop as the employee path.
                        if (!chkShowAllowCode.Checked)
                        {
                            foreach (DataColumn column in dtTranspose.Columns)
                            {

                                if (column.ColumnName.Contains("_("))
                                {
                                    if (dtTranspose.Columns.Contains(column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("))))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.", false);
                                        return;
                                    }
                                    else
                                        column.ColumnName = column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("));
                                }
                            }
                        }

                        // Underscores become spaces, so later lookups in this branch use spaced
                        // names such as "YTD Employee Count" and "GROSS WAGES".
                        foreach (DataColumn column in dtTranspose.Columns)
                            column.ColumnName = column.ColumnName.Replace('_', ' ');

                        // A DESCRIPTION column is inserted at ordinal 1 and filled from
                        // DEPARTMENTDESC. The key column is overwritten with the trimmed
                        // DEPARTMENTCODE, and both source columns are then removed. Both must
                        // exist in the transposed table, otherwise the row access throws into the
                        // catch block.
                        DataColumn newColumn = dtTranspose.Columns.Add("DESCRIPTION", typeof(System.String));
                        newColumn.SetOrdinal(1);
                        foreach (DataRow row in dtTranspose.Rows)
                        {
                            row["DESCRIPTION"] = row["DEPARTMENTDESC"].ToString().Trim();
                            row[sheet] = row["DEPARTMENTCODE"].ToString().Trim();
                        }
                        dtTranspose.Columns.Remove("DEPARTMENTCODE");
                        dtTranspose.Columns.Remove("DEPARTMENTDESC");

                        // The CPF columns are placed after earned CPF wages, using the suffixed or
                        // plain header forms according to the allowance-code checkbox.
                        if (chkShowAllowCode.Checked)
                        {
                            if (dtTranspose.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)")
                            && dtTranspose.Columns.Contains("OWCPFEMPER (OWCPFEMPER)")
                            && dtTranspose.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)")
                            && dtTranspose.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                            {
                                if (dtTranspose.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                {
                                    int EarnCpfWageIndex = dtTranspose.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                    dtTranspose.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 1);
                                    dtTranspose.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 2);
                                    dtTranspose.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 3);
                                    dtTranspose.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 4);
                                }
                            }
                        }
                        else
                        {
                            if (dtTranspose.Columns.Contains("OWCPFEMPEE")
                                && dtTranspose.Columns.Contains("OWCPFEMPER")
                                && dtTranspose.Columns.Contains("AWCPFEMPEE")
                                && dtTranspose.Columns.Contains("AWCPFEMPER"))
                            {
                                if (dtTranspose.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                {
                                    int EarnCpfWageIndex = dtTranspose.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                    dtTranspose.Columns["OWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 1);
                                    dtTranspose.Columns["OWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 2);
                                    dtTranspose.Columns["AWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 3);
                                    dtTranspose.Columns["AWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 4);
                                }
                            }
                        }
                        // The YTD CPF columns get the same placement, only when YTD is on.
                        if (chkShowAllowCode.Checked)
                        {
                            if (chkShowYTD.Checked)
                            {
                                if (dtTranspose.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)")
                                    && dtTranspose.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                {
                                    if (dtTranspose.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                    {
                                        int ytdEarnCpfWageIndex = dtTranspose.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                        dtTranspose.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                        dtTranspose.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                        dtTranspose.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                        dtTranspose.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (chkShowYTD.Checked)
                            {
                                if (dtTranspose.Columns.Contains("YTD OWCPFEMPEE")
                                    && dtTranspose.Columns.Contains("YTD OWCPFEMPER")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPEE")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPER"))
                                {
                                    if (dtTranspose.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                    {
                                        int ytdEarnCpfWageIndex = dtTranspose.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                        dtTranspose.Columns["YTD OWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                        dtTranspose.Columns["YTD OWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                        dtTranspose.Columns["YTD AWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                        dtTranspose.Columns["YTD AWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                    }
                                }
                            }
                        }

                        // itemPayhis, XQuery and UQuery are set up as in the employee path, with
                        // sheet set to DEPARTMENT.
                        itemPayhis.Cycle = strCycle;
                        itemPayhis.Printby = sPrintby;
                        itemPayhis.fieldname = sheet;
                        this.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                        this.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>()
                        {
                            { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
                        });
                        OpenDB();
                        DbConn.Timeout = 0;
                        // Bank, cash and cheque amounts are loaded and ChangeBankCashCheqOrdinal
                        // is applied before sorting and before any zero-row filtering, unlike the
                        // employee path.
                        adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtTranspose, XQuery, UQuery, chkShowYTD.Checked);
                        this.CloseDB();
                        ChangeBankCashCheqOrdinal(ref dtTranspose);

                        // Sorting through the DefaultView and ToTable copies the rows into a new
                        // table named Results in ascending key order; dtTranspose itself keeps its
                        // original row order.
                        DataView dv = dtTranspose.DefaultView;

                        dv.Sort = sheet + " ASC";

                        DataTable dtSorted = dv.ToTable("Results");

                        // With YTD on, rows with a YTD employee count of 0 are dropped, using the
                        // spaced name because headers were already rewritten.
                        if (chkShowYTD.Checked)
                        {
                            foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                            {
                                if (dtSorted.Columns.Contains("YTD Employee Count"))
                                {
                                    if (double.Parse(r["YTD Employee Count"].ToString()) == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }
                        dtSorted.AcceptChanges();

                        // The grand total is computed on the sorted table before the zero-row
                        // filter, so the filter also applies to whatever rows ComputeGrandTotal
                        // leaves.
                        if (chkInclGrandTotal.Checked)
                            adpPayhis.ComputeGrandTotal(ref dtSorted, dt, itemPayhis);

                        // Without YTD, rows whose nine measures are all zero are removed. The
                        // headers are in spaced form and carry the code suffix when allowance
                        // codes are shown, for example "GROSS WAGES (GROSS WAGE)".
                        if (chkShowAllowCode.Checked)
                        {
                            double basic = 0;
                            double gross = 0;
                            double net = 0;
                            double fwl = 0;
                            double sdf = 0;
                            double alw = 0;
                            double dedt = 0;
                            double cpfwage = 0;
                            double cpfemply = 0;
                            if (!chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;
                                    // Values are parsed without a blank guard, so an empty cell in
                                    // one of these columns makes double.Parse throw into the catch
                                    // block.
                                    if (dtSorted.Columns.Contains("BASIC SALARY (BASIC)"))
                                        basic = double.Parse(r["BASIC SALARY (BASIC)"].ToString());
                                    if (dtSorted.Columns.Contains("GROSS WAGES (GROSS WAGE)"))
                                        gross = double.Parse(r["GROSS WAGES (GROSS WAGE)"].ToString());
                                    if (dtSorted.Columns.Contains("NETT WAGES (NETT WAGE)"))
                                        net = double.Parse(r["NETT WAGES (NETT WAGE)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE (TOTAL ALLOWANCE)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION (TOTAL DEDUCTION)"].ToString());
                                    if (dtSorted.Columns.Contains("FWL (FWL)"))
                                        fwl = double.Parse(r["FWL (FWL)"].ToString());
                                    if (dtSorted.Columns.Contains("SDF (SDF)"))
                                        sdf = double.Parse(r["SDF (SDF)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL CPF (TOTAL CPF)"))
                                        cpfemply = double.Parse(r["TOTAL CPF (TOTAL CPF)"].ToString());
                                    if (dtSorted.Columns.Contains("CPF WAGES (CPF WAGE)"))
                                        cpfwage = double.Parse(r["CPF WAGES (CPF WAGE)"].ToString());

                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }
                        else
                        {
                            // The same filter using plain headers, applied when allowance codes
                            // are hidden.
                            double basic = 0;
                            double gross = 0;
                            double net = 0;
                            double fwl = 0;
                            double sdf = 0;
                            double alw = 0;
                            double dedt = 0;
                            double cpfwage = 0;
                            double cpfemply = 0;
                            if (!chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;
                                    if (dtSorted.Columns.Contains("BASIC SALARY"))
                                        basic = double.Parse(r["BASIC SALARY"].ToString());
                                    if (dtSorted.Columns.Contains("GROSS WAGES"))
                                        gross = double.Parse(r["GROSS WAGES"].ToString());
                                    if (dtSorted.Columns.Contains("NETT WAGES"))
                                        net = double.Parse(r["NETT WAGES"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL ALLOWANCE"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL DEDUCTION"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION"].ToString());
                                    if (dtSorted.Columns.Contains("FWL"))
                                        fwl = double.Parse(r["FWL"].ToString());
                                    if (dtSorted.Columns.Contains("SDF"))
                                        sdf = double.Parse(r["SDF"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL CPF"))
                                        cpfemply = double.Parse(r["TOTAL CPF"].ToString());
                                    if (dtSorted.Columns.Contains("CPF WAGES"))
                                        cpfwage = double.Parse(r["CPF WAGES"].ToString());

                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }

                        // All eight total allowance and deduction spellings are removed if
                        // present: with and without the code suffix, and with and without YTD.
                        // Whichever form this run produced is therefore removed.
                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                            dtSorted.Columns.Remove("TOTAL ALLOWANCE (TOTAL ALLOWANCE)");

                        if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                            dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)");

                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                            dtSorted.Columns.Remove("TOTAL DEDUCTION (TOTAL DEDUCTION)");

                        if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                            dtSorted.Columns.Remove("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)");

                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE"))
                            dtSorted.Columns.Remove("TOTAL ALLOWANCE");

                        if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE"))
                            dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE");

                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION"))
                            dtSorted.Columns.Remove("TOTAL DEDUCTION");

                        if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION"))
                            dtSorted.Columns.Remove("YTD TOTAL DEDUCTION");

                        // Row state is committed before the table is added to the DataSet as
                        // Results.
                        dtSorted.AcceptChanges();

                        ds.Tables.Add(dtSorted);




                    }
                    else if (RadioBtnCostCentre.Checked)
                    {
                        // Cost centre totals path. It follows the department path, is keyed on
                        // COSTCENTER, and renames the key to COSTCENTRE at the end.
                        sheet = "COSTCENTER";

                        // Both raw pay tables go into the fallback list for the case where Results
                        // has no rows.
                        dtList.Add(ds.Tables["PAYTABLE"]);
                        dtList.Add(ds.Tables["PAYTABLE2"]);

                        // A merged copy again leaves the DataSet's PAYTABLE as loaded.
                        DataTable paytableN = ds.Tables["PAYTABLE"].Copy();

                        paytableN.Merge(ds.Tables["PAYTABLE2"]);

                        // The roles are swapped relative to the department path: department
                        // columns are listed here, and cost centre columns are not.
                        List<string> notUpdateCol = new List<string>
                        {
                            "ID",
                            "CPF",
                            "TAX",
                            "TAMOUNT",
                            "IDSORT",
                            "TRANSTYPE",
                            "PAYCODE_SORT",
                            "INTSORT",
                            "EMP_NO",
                            "NEW_SALARY",
                            "OWCPFEMPEE",
                            "OWCPFEMPER",
                            "AWCPFEMPEE",
                            "AWCPFEMPER",
                            "DEPARTMENT",
                            "COMPANY",
                            "COMPANYCODE",
                            "COMPANYDESC",
                            "DEPARTMENTCODE",
                            "DEPARTMENTDESC",
                            "CATEGORY_CODE",
                            "CATEGORY_DESCRIPTION",
                            "OCCUPATION_CODE",
                            "OCCUPATION_DESCRIPTION"
                        };
                        // The same Malaysia and Indonesia addition of the earned CPF wage names.
                        if ((EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA"))
                            notUpdateCol.AddRange(new string[] {
                            "EARNED CPF ORDINARY WAGES",
                            "EARNED CPF WAGES (OW + AW)"
                        });

                        // The connection-free overload again, keyed on COSTCENTER.
                        dtTranspose = adpPayhis.GenerateTransposedTable(paytableN, "Results", sheet, notUpdateCol,
                             ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, false);
                        // Code suffixes are stripped here, with the same stop when two allowances
                        // share a description.
                        if (!chkShowAllowCode.Checked)
                        {
                            foreach (DataColumn column in dtTranspose.Columns)
                            {

                                if (column.ColumnName.Contains("_("))
                                {
                                    if (dtTranspose.Columns.Contains(column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("))))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.", false);
                                        return;
                                    }
                                    else
                                        column.ColumnName = column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("));
                                }
                            }
                        }

                        // Spaced headers from here on, matching the lookups that follow.
                        foreach (DataColumn column in dtTranspose.Columns)
                        {
                            column.ColumnName = column.ColumnName.Replace('_', ' ');
                        }

                        // DESCRIPTION at ordinal 1 takes COSTCENTERDESC, and the key column takes
                        // the trimmed COSTCENTERCODE; both source columns are then dropped.
                        DataColumn newColumn = dtTranspose.Columns.Add("DESCRIPTION", typeof(System.String));
                        newColumn.SetOrdinal(1);
                        foreach (DataRow row in dtTranspose.Rows)
                        {
                            row["DESCRIPTION"] = row["COSTCENTERDESC"].ToString().Trim();
                            row[sheet] = row["COSTCENTERCODE"].ToString().Trim();
                        }
                        dtTranspose.Columns.Remove("COSTCENTERCODE");
                        dtTranspose.Columns.Remove("COSTCENTERDESC");

                        // The CPF columns are placed after earned CPF wages, provided all five
                        // headers exist.
                        if (chkShowAllowCode.Checked)
                        {
                            if (dtTranspose.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)")
                            && dtTranspose.Columns.Contains("OWCPFEMPER (OWCPFEMPER)")
                            && dtTranspose.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)")
                            && dtTranspose.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                            {
                                if (dtTranspose.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                {
                                    int EarnCpfWageIndex = dtTranspose.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                    dtTranspose.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 1);
                                    dtTranspose.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 2);
                                    dtTranspose.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 3);
                                    dtTranspose.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 4);
                                }
                            }
                        }
                        else
                        {


                            if (dtTranspose.Columns.Contains("OWCPFEMPEE")
                                && dtTranspose.Columns.Contains("OWCPFEMPER")
                                && dtTranspose.Columns.Contains("AWCPFEMPEE")
                                && dtTranspose.Columns.Contains("AWCPFEMPER"))
                            {
                                if (dtTranspose.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                {
                                    int EarnCpfWageIndex = dtTranspose.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                    dtTranspose.Columns["OWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 1);
                                    dtTranspose.Columns["OWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 2);
                                    dtTranspose.Columns["AWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 3);
                                    dtTranspose.Columns["AWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 4);
                                }
                            }
                        }
                        // The YTD CPF columns are placed after YTD earned CPF wages, only when YTD
                        // is on.
                        if (chkShowAllowCode.Checked)
                        {
                            if (chkShowYTD.Checked)
                            {
                                if (dtTranspose.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)")
                                    && dtTranspose.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                {
                                    if (dtTranspose.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                    {
                                        int ytdEarnCpfWageIndex = dtTranspose.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                        dtTranspose.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                        dtTranspose.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                        dtTranspose.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                        dtTranspose.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (chkShowYTD.Checked)
                            {
                                if (dtTranspose.Columns.Contains("YTD OWCPFEMPEE")
                                    && dtTranspose.Columns.Contains("YTD OWCPFEMPER")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPEE")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPER"))
                                {
                                    if (dtTranspose.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                    {
                                        int ytdEarnCpfWageIndex = dtTranspose.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                        dtTranspose.Columns["YTD OWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                        dtTranspose.Columns["YTD OWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                        dtTranspose.Columns["YTD AWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                        dtTranspose.Columns["YTD AWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                    }
                                }
                            }
                        }



                        // The same adapter context setup, with sheet set to COSTCENTER.
                        itemPayhis.Cycle = strCycle;
                        itemPayhis.Printby = sPrintby;
                        itemPayhis.fieldname = sheet;
                        this.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                        this.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>()
                        {
                            { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
                        });
                        OpenDB();
                        DbConn.Timeout = 0;
                        // Bank, cash and cheque amounts are loaded by reference into the
                        // transposed table, which is then reordered by ChangeBankCashCheqOrdinal.
                        adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtTranspose, XQuery, UQuery, chkShowYTD.Checked);
                        this.CloseDB();
                        ChangeBankCashCheqOrdinal(ref dtTranspose);
                        DataView dv = dtTranspose.DefaultView;

                        // Rows are sorted on COSTCENTER, the name still in place before the rename
                        // below.
                        dv.Sort = sheet + " ASC";

                        DataTable dtSorted = dv.ToTable("Results");

                        // With YTD on, zero YTD employee count rows are removed.
                        if (chkShowYTD.Checked)
                        {
                            foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                            {
                                if (dtSorted.Columns.Contains("YTD Employee Count"))
                                {
                                    if (double.Parse(r["YTD Employee Count"].ToString()) == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }
                        dtSorted.AcceptChanges();

                        // The optional grand total runs before the zero-row filter.
                        if (chkInclGrandTotal.Checked)
                            adpPayhis.ComputeGrandTotal(ref dtSorted, dt, itemPayhis);

                        // Without YTD, all-zero rows are removed, reading the suffixed or plain
                        // headers according to the allowance-code checkbox.
                        if (chkShowAllowCode.Checked)
                        {
                            double basic = 0;
                            double gross = 0;
                            double net = 0;
                            double fwl = 0;
                            double sdf = 0;
                            double alw = 0;
                            double dedt = 0;
                            double cpfwage = 0;
                            double cpfemply = 0;
                            if (!chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;
                                    if (dtSorted.Columns.Contains("BASIC SALARY (BASIC)"))
                                        basic = double.Parse(r["BASIC SALARY (BASIC)"].ToString());
                                    if (dtSorted.Columns.Contains("GROSS WAGES (GROSS WAGE)"))
                                        gross = double.Parse(r["GROSS WAGES (GROSS WAGE)"].ToString());
                                    if (dtSorted.Columns.Contains("NETT WAGES (NETT WAGE)"))
                                        net = double.Parse(r["NETT WAGES (NETT WAGE)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE (TOTAL ALLOWANCE)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION (TOTAL DEDUCTION)"].ToString());
                                    if (dtSorted.Columns.Contains("FWL (FWL)"))
                                        fwl = double.Parse(r["FWL (FWL)"].ToString());
                                    if (dtSorted.Columns.Contains("SDF (SDF)"))
                                        sdf = double.Parse(r["SDF (SDF)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL CPF (TOTAL CPF)"))
                                        cpfemply = double.Parse(r["TOTAL CPF (TOTAL CPF)"].ToString());
                                    if (dtSorted.Columns.Contains("CPF WAGES (CPF WAGE)"))
                                        cpfwage = double.Parse(r["CPF WAGES (CPF WAGE)"].ToString());

                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }
                        else
                        {
                            double basic = 0;
                            double gross = 0;
                            double net = 0;
                            double fwl = 0;
                            double sdf = 0;
                            double alw = 0;
                            double dedt = 0;
                            double cpfwage = 0;
                            double cpfemply = 0;
                            if (!chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;
                                    if (dtSorted.Columns.Contains("BASIC SALARY"))
                                        basic = double.Parse(r["BASIC SALARY"].ToString());
                                    if (dtSorted.Columns.Contains("GROSS WAGES"))
                                        gross = double.Parse(r["GROSS WAGES"].ToString());
                                    if (dtSorted.Columns.Contains("NETT WAGES"))
                                        net = double.Parse(r["NETT WAGES"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL ALLOWANCE"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL DEDUCTION"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION"].ToString());
                                    if (dtSorted.Columns.Contains("FWL"))
                                        fwl = double.Parse(r["FWL"].ToString());
                                    if (dtSorted.Columns.Contains("SDF"))
                                        sdf = double.Parse(r["SDF"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL CPF"))
                                        cpfemply = double.Parse(r["TOTAL CPF"].ToString());
                                    if (dtSorted.Columns.Contains("CPF WAGES"))
                                        cpfwage = double.Parse(r["CPF WAGES"].ToString());

                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }

                        // Every form of the total allowance and deduction columns is removed once
                        // the filter has used them.
                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                            dtSorted.Columns.Remove("TOTAL ALLOWANCE (TOTAL ALLOWANCE)");

                        if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                            dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)");

                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                            dtSorted.Columns.Remove("TOTAL DEDUCTION (TOTAL DEDUCTION)");

                        if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                            dtSorted.Columns.Remove("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)");

                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE"))
                            dtSorted.Columns.Remove("TOTAL ALLOWANCE");

                        if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE"))
                            dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE");

                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION"))
                            dtSorted.Columns.Remove("TOTAL DEDUCTION");

                        if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION"))
                            dtSorted.Columns.Remove("YTD TOTAL DEDUCTION");

                        dtSorted.AcceptChanges();

                        // Only the key column is renamed to COSTCENTRE, after the sorting, totals
                        // and filtering that relied on the old name.
                        foreach (DataColumn column in dtSorted.Columns)
                        {
                            if (column.ColumnName == "COSTCENTER")
                                column.ColumnName = dtSorted.Columns["COSTCENTER"].ColumnName.Replace("COSTCENTER", "COSTCENTRE");
                        }
                        // sheet follows the rename so GenerateReport receives the header that now
                        // exists.
                        sheet = "COSTCENTRE";
                        ds.Tables.Add(dtSorted);


                    }
                    else if (RadioBtnCompany.Checked || RadioButtonPrintAll.Checked)
                    {
                        // Company path, also used by the print-all option. It is keyed on COMPANY,
                        // which already matches the final header wording, so no rename follows.
                        sheet = "COMPANY";
                        // Both raw pay tables go into the fallback list.
                        dtList.Add(ds.Tables["PAYTABLE"]);
                        dtList.Add(ds.Tables["PAYTABLE2"]);

                        // The merged copy keeps PAYTABLE in the DataSet as loaded.
                        DataTable paytableN = ds.Tables["PAYTABLE"].Copy();

                        paytableN.Merge(ds.Tables["PAYTABLE2"]);

                        // Department and cost centre columns are both listed here, and company
                        // columns are not.
                        List<string> notUpdateCol = new List<string>
                        {
                            "ID",
                            "CPF",
                            "TAX",
                            "TAMOUNT",
                            "IDSORT",
                            "TRANSTYPE",
                            "PAYCODE_SORT",
                            "INTSORT",
                            "EMP_NO",
                            "NEW_SALARY",
                            "OWCPFEMPEE",
                            "OWCPFEMPER",
                            "AWCPFEMPEE",
                            "AWCPFEMPER",
                            "COSTCENTER",
                            "DEPARTMENT",
                            "COSTCENTERCODE",
                            "DEPARTMENTCODE",
                            "DEPARTMENTDESC",
                            "COSTCENTERDESC",
                            "CATEGORY_CODE",
                            "CATEGORY_DESCRIPTION",
                            "OCCUPATION_CODE",
                            "OCCUPATION_DESCRIPTION"
                        };
                        // The same country-specific earned CPF additions.
                        if ((EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA"))
                            notUpdateCol.AddRange(new string[] {
                            "EARNED CPF ORDINARY WAGES",
                            "EARNED CPF WAGES (OW + AW)"
                        });

                        // Transposed by COMPANY without a connection, with "Results" as the table
                        // name argument.
                        dtTranspose = adpPayhis.GenerateTransposedTable(paytableN, "Results", sheet, notUpdateCol,
                             ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, false);
                        // Code suffixes are stripped when codes are hidden, with the
                        // duplicate-description stop.
                        if (!chkShowAllowCode.Checked)
                        {
                            foreach (DataColumn column in dtTranspose.Columns)
                            {

                                if (column.ColumnName.Contains("_("))
                                {
                                    if (dtTranspose.Columns.Contains(column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("))))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.", false);
                                        return;
                                    }
                                    else
                                        column.ColumnName = column.ColumnName.Substring(0, column.ColumnName.IndexOf("_("));
                                }
                            }
                        }

                        foreach (DataColumn column in dtTranspose.Columns)
                        {
                            column.ColumnName = column.ColumnName.Replace('_', ' ');
                        }

                        // DESCRIPTION at ordinal 1 takes COMPANYDESC, and the key column takes the
                        // trimmed COMPANYCODE; both source columns are then removed.
                        DataColumn newColumn = dtTranspose.Columns.Add("DESCRIPTION", typeof(System.String));
                        newColumn.SetOrdinal(1);
                        foreach (DataRow row in dtTranspose.Rows)
                        {
                            row["DESCRIPTION"] = row["COMPANYDESC"].ToString().Trim();
                            row[sheet] = row["COMPANYCODE"].ToString().Trim();
                        }
                        dtTranspose.Columns.Remove("COMPANYCODE");
                        dtTranspose.Columns.Remove("COMPANYDESC");
                        // The CPF columns are placed after earned CPF wages, using the header form
                        // chosen by the allowance-code checkbox.
                        if (chkShowAllowCode.Checked)
                        {
                            if (dtTranspose.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)")
                            && dtTranspose.Columns.Contains("OWCPFEMPER (OWCPFEMPER)")
                            && dtTranspose.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)")
                            && dtTranspose.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                            {
                                if (dtTranspose.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                {
                                    int EarnCpfWageIndex = dtTranspose.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                    dtTranspose.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 1);
                                    dtTranspose.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 2);
                                    dtTranspose.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(EarnCpfWageIndex + 3);
                                    dtTranspose.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(EarnCpfWageIndex + 4);
                                }
                            }
                        }
                        else
                        {
                            if (dtTranspose.Columns.Contains("OWCPFEMPEE")
                                && dtTranspose.Columns.Contains("OWCPFEMPER")
                                && dtTranspose.Columns.Contains("AWCPFEMPEE")
                                && dtTranspose.Columns.Contains("AWCPFEMPER"))
                            {
                                if (dtTranspose.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                {
                                    int EarnCpfWageIndex = dtTranspose.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                    dtTranspose.Columns["OWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 1);
                                    dtTranspose.Columns["OWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 2);
                                    dtTranspose.Columns["AWCPFEMPEE"].SetOrdinal(EarnCpfWageIndex + 3);
                                    dtTranspose.Columns["AWCPFEMPER"].SetOrdinal(EarnCpfWageIndex + 4);
                                }
                            }
                        }
                        // The YTD CPF placement, applied only with YTD on.
                        if (chkShowAllowCode.Checked)
                        {
                            if (chkShowYTD.Checked)
                            {
                                if (dtTranspose.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)")
                                    && dtTranspose.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                {
                                    if (dtTranspose.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                    {
                                        int ytdEarnCpfWageIndex = dtTranspose.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                        dtTranspose.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                        dtTranspose.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                        dtTranspose.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                        dtTranspose.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (chkShowYTD.Checked)
                            {
                                if (dtTranspose.Columns.Contains("YTD OWCPFEMPEE")
                                    && dtTranspose.Columns.Contains("YTD OWCPFEMPER")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPEE")
                                    && dtTranspose.Columns.Contains("YTD AWCPFEMPER"))
                                {
                                    if (dtTranspose.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                    {
                                        int ytdEarnCpfWageIndex = dtTranspose.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                        dtTranspose.Columns["YTD OWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 1);
                                        dtTranspose.Columns["YTD OWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 2);
                                        dtTranspose.Columns["YTD AWCPFEMPEE"].SetOrdinal(ytdEarnCpfWageIndex + 3);
                                        dtTranspose.Columns["YTD AWCPFEMPER"].SetOrdinal(ytdEarnCpfWageIndex + 4);
                                    }
                                }
                            }
                        }

                        // Adapter context for the company path, with sheet set to COMPANY.
                        itemPayhis.Cycle = strCycle;
                        itemPayhis.Printby = sPrintby;
                        itemPayhis.fieldname = sheet;
                        this.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                        this.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>()
                        {
                            { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
                        });
                        OpenDB();
                        DbConn.Timeout = 0;
                        // Bank, cash and cheque amounts are loaded before the sort, and
                        // ChangeBankCashCheqOrdinal is applied after them.
                        adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtTranspose, XQuery, UQuery, chkShowYTD.Checked);
                        this.CloseDB();
                        ChangeBankCashCheqOrdinal(ref dtTranspose);
                        DataView dv = dtTranspose.DefaultView;

                        dv.Sort = sheet + " ASC";

                        // The sorted copy becomes the Results table for this path.
                        DataTable dtSorted = dv.ToTable("Results");

                        // Zero YTD employee count rows are dropped when YTD is on.
                        if (chkShowYTD.Checked)
                        {
                            foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                            {
                                if (dtSorted.Columns.Contains("YTD Employee Count"))
                                {
                                    if (double.Parse(r["YTD Employee Count"].ToString()) == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }
                        dtSorted.AcceptChanges();

                        // The optional grand total is computed on the sorted rows.
                        if (chkInclGrandTotal.Checked)
                            adpPayhis.ComputeGrandTotal(ref dtSorted, dt, itemPayhis);

                        // The non-YTD zero-row filter, reading the suffixed or plain headers.
                        if (chkShowAllowCode.Checked)
                        {
                            double basic = 0;
                            double gross = 0;
                            double net = 0;
                            double fwl = 0;
                            double sdf = 0;
                            double alw = 0;
                            double dedt = 0;
                            double cpfwage = 0;
                            double cpfemply = 0;
                            if (!chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;
                                    if (dtSorted.Columns.Contains("BASIC SALARY (BASIC)"))
                                        basic = double.Parse(r["BASIC SALARY (BASIC)"].ToString());
                                    if (dtSorted.Columns.Contains("GROSS WAGES (GROSS WAGE)"))
                                        gross = double.Parse(r["GROSS WAGES (GROSS WAGE)"].ToString());
                                    if (dtSorted.Columns.Contains("NETT WAGES (NETT WAGE)"))
                                        net = double.Parse(r["NETT WAGES (NETT WAGE)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE (TOTAL ALLOWANCE)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION (TOTAL DEDUCTION)"].ToString());
                                    if (dtSorted.Columns.Contains("FWL (FWL)"))
                                        fwl = double.Parse(r["FWL (FWL)"].ToString());
                                    if (dtSorted.Columns.Contains("SDF (SDF)"))
                                        sdf = double.Parse(r["SDF (SDF)"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL CPF (TOTAL CPF)"))
                                        cpfemply = double.Parse(r["TOTAL CPF (TOTAL CPF)"].ToString());
                                    if (dtSorted.Columns.Contains("CPF WAGES (CPF WAGE)"))
                                        cpfwage = double.Parse(r["CPF WAGES (CPF WAGE)"].ToString());

                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }
                        else
                        {
                            double basic = 0;
                            double gross = 0;
                            double net = 0;
                            double fwl = 0;
                            double sdf = 0;
                            double alw = 0;
                            double dedt = 0;
                            double cpfwage = 0;
                            double cpfemply = 0;
                            if (!chkShowYTD.Checked)
                            {
                                foreach (DataRow r in dtSorted.AsEnumerable().ToList())
                                {
                                    basic = 0;
                                    gross = 0;
                                    net = 0;
                                    fwl = 0;
                                    sdf = 0;
                                    alw = 0;
                                    dedt = 0;
                                    cpfwage = 0;
                                    cpfemply = 0;
                                    if (dtSorted.Columns.Contains("BASIC SALARY"))
                                        basic = double.Parse(r["BASIC SALARY"].ToString());
                                    if (dtSorted.Columns.Contains("GROSS WAGES"))
                                        gross = double.Parse(r["GROSS WAGES"].ToString());
                                    if (dtSorted.Columns.Contains("NETT WAGES"))
                                        net = double.Parse(r["NETT WAGES"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL ALLOWANCE"))
                                        alw = double.Parse(r["TOTAL ALLOWANCE"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL DEDUCTION"))
                                        dedt = double.Parse(r["TOTAL DEDUCTION"].ToString());
                                    if (dtSorted.Columns.Contains("FWL"))
                                        fwl = double.Parse(r["FWL"].ToString());
                                    if (dtSorted.Columns.Contains("SDF"))
                                        sdf = double.Parse(r["SDF"].ToString());
                                    if (dtSorted.Columns.Contains("TOTAL CPF"))
                                        cpfemply = double.Parse(r["TOTAL CPF"].ToString());
                                    if (dtSorted.Columns.Contains("CPF WAGES"))
                                        cpfwage = double.Parse(r["CPF WAGES"].ToString());

                                    if (basic == 0 && gross == 0 && net == 0 && alw == 0 && dedt == 0 && sdf == 0 && fwl == 0 && cpfemply == 0 && cpfwage == 0)
                                        dtSorted.Rows.Remove(r);
                                }
                            }
                        }

                        // The total allowance and deduction columns are removed in every naming
                        // form before the table is added.
                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                            dtSorted.Columns.Remove("TOTAL ALLOWANCE (TOTAL ALLOWANCE)");

                        if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)"))
                            dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)");

                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                            dtSorted.Columns.Remove("TOTAL DEDUCTION (TOTAL DEDUCTION)");

                        if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)"))
                            dtSorted.Columns.Remove("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)");

                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE"))
                            dtSorted.Columns.Remove("TOTAL ALLOWANCE");

                        if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE"))
                            dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE");

                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION"))
                            dtSorted.Columns.Remove("TOTAL DEDUCTION");

                        if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION"))
                            dtSorted.Columns.Remove("YTD TOTAL DEDUCTION");

                        dtSorted.AcceptChanges();

                        ds.Tables.Add(dtSorted);


                    }
                    // Template styling: the template's first worksheet is opened with
                    // Aspose.Cells, and only the number format of one data row is changed.
                    Workbook workbook;
                    Worksheets worksheets;
                    Worksheet worksheet;
                    Cells cells;
                    // Server.MapPath turns the template's virtual path into a file path; that same
                    // file is opened and later saved over.
                    string templatefile = Server.MapPath(templatePath);
                    Row styleRow = null;

                    workbook = new Workbook();
                    workbook.Open(templatefile);
                    worksheets = workbook.Worksheets;

                    worksheet = worksheets[0];

                    cells = worksheet.Cells;
                    // Styles are taken from B1 and C1 (row 0, columns 1 and 2). B1 is applied when
                    // the session's NoDecimal setting equals "F", and C1 otherwise.
                    Aspose.Cells.Style tstyle_nodp = cells[0, 1].GetStyle();
                    Aspose.Cells.Style tstyle_dp = cells[0, 2].GetStyle();
                    // The StyleFlag limits ApplyStyle to the number format, so fonts, borders and
                    // fills of the row stay as the template has them.
                    StyleFlag tflag = new StyleFlag();
                    tflag.NumberFormat = true;
                    // Row index templatePageRowIndex + 1 = 6, the seventh row of the sheet.
                    styleRow = workbook.Worksheets[0].Cells.Rows[templatePageRowIndex + 1];

                    styleRow.ApplyStyle((EPayrollSession.NoDecimal == "F" ? tstyle_nodp : tstyle_dp), tflag);
                    // The change is saved into the template file itself, so the file on disk
                    // carries the chosen number format until the next export saves it again.
                    workbook.Save(templatefile);
                    KillProcess("Excel");
                    // BaseAdapter is used only to read the split_file setup parameter, which
                    // selects the last GenerateReport argument.
                    var adp = new BaseAdapter();

                    // When Results has rows, only that table is sent; otherwise dtList, the raw
                    // source tables collected by the branch, is sent. If no grouping option was
                    // selected there is no Results table, and this lookup throws into the catch
                    // block.
                    if (ds.Tables["Results"].Rows.Count > 0)
                    {
                        List<DataTable> dtList1 = new List<DataTable>();
                        dtList1.Add(ds.Tables["Results"]);

                        // The key is converted to its spaced header form. The detailed options
                        // pass two comma-separated key headers, for example "EMP NO,DEPARTMENT" or
                        // "EMP NO,COSTCENTRE".
                        if (sheet == "EMP_NO")
                            sheet = "EMP NO";

                        if (RadioBtnDepartmentDetailed.Checked)
                            sheet = "EMP NO,DEPARTMENT";
                        else if (RadioBtnCostCentreDetailed.Checked)
                            sheet = "EMP NO,COSTCENTRE";

                        // A split_file value of exactly "1" passes true as the final argument; any
                        // other value passes false.
                        if(adp.LoadSetupParam("split_file", "ePayroll")=="1")
                        GenerateReport(ds, dtList1, sheet, templatePath, ePayVar, pageName,
                        strToken, isNonPivot, templatePageRowIndex, chkInclGrandTotal.Checked,true);
                        else
                        GenerateReport(ds, dtList1, sheet, templatePath, ePayVar, pageName,
                            strToken, isNonPivot, templatePageRowIndex, chkInclGrandTotal.Checked, false);
                    }
                    else
                    {
                        // The same split_file choice for the fallback call, which sends dtList in
                        // place of Results.
                        if (adp.LoadSetupParam("split_file", "ePayroll") == "1")
                        GenerateReport(ds, dtList, sheet, templatePath, ePayVar, pageName,
                            strToken, isNonPivot, templatePageRowIndex, chkInclGrandTotal.Checked,true);
                        else
                        GenerateReport(ds, dtList, sheet, templatePath, ePayVar, pageName,
                            strToken, isNonPivot, templatePageRowIndex, chkInclGrandTotal.Checked, false);
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown, in an error box. The exception is not
                // rethrown, so the request completes without a file.
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message.ToString(), 450, 200, false);
            }

        }
    }
}
