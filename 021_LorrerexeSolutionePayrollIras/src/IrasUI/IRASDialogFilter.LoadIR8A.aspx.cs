/*
 * Builds the data set behind the IR8A/IR8E dialog and, when electronic filing is switched on,
 * turns it into one stored PDF per employee. For batch indicator "Z" it gathers the adjustment and
 * additional-amendment rows of every revision, loads the original submission, and adds the
 * adjustment amounts into each employee's original income row. Otherwise it loads the data for the
 * current batch indicator. It then builds appendix check lists and a message header, and puts the
 * totals in Session. It shares the page fields item, DbConn, CheckList8A, CheckListAppendix8A/8B
 * and IsHasCheckingReport, and changes item.sBatchIndicator and item.iRevision along the way.
 */
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    using FlexCel.AspNet;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.eSolution.ePayroll.Adapters;
    using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;
    using Lorrerex.eSolution.ePayroll.BO;
    using System.Data.Common;
    using Lorrerex.DbUtil;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.Class;
    using FlexCel.Render;
    using FlexCel.Report;
    using FlexCel.XlsAdapter;
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// Returns DbConn.dbDataSet with the page's tables filled, or null. Null comes back when a
        /// parameter load or IR21 count fails, which shows DbConn.ErrMsg and closes the connection.
        /// It also comes back when an appendix check list call returns text, and that path shows no
        /// message and does not close the connection. fileName is a template path under the site
        /// root, which is resolved with Server.MapPath.
        /// </summary>
        private DataSet LoadDataIR8A(string fileName, NewReportAdapter ir8AReportAdapter)
        {
            bool blnRet = false;

            // Set before any query in this method runs, so it covers every adapter call below.
            DbConn.Timeout = 0;

            // Filled by GetIR8AParameter through ref, given the IR21 count further down, and
            // stored in Session for the dialog.
            TotalCount objTotalCount = new TotalCount();

            // "Z" takes the combined path: amendments from all revisions are added onto the
            // original submission instead of being reported alone.
            if (ddlBatchIndi.SelectedValue == "Z")
            {
                // Both accumulators start with no columns, and the first Merge gives them the
                // schema of the returned tables.
                DataTable dtAdj = new DataTable(); // adjustment
                DataTable dtAdjRevision = new DataTable();
                DataTable dtUncla = new DataTable();
                DataTable dtUnclaRevision = new DataTable();
                int revCount = 0;

                // Sets revCount to the highest revision number. When it is 0 the loop never runs,
                // dtAdj stays empty, and the per-employee loop below does nothing.
                ir8AReportAdapter.GetHighestRevision(ref DbConn, true, item, ref revCount);
                // The batch indicator must be "A" before the loop so both adapter calls read
                // amendment data, with item.iRevision stepping 1..revCount (revCount 3 gives
                // revisions 1, 2, 3).
                item.sBatchIndicator = "A";
                for (int i = 0; i < revCount; i++)
                {
                    item.iRevision = i + 1;
                    dtAdjRevision = ir8AReportAdapter.GetAdjustmentRecordOnly(DbConn, true, item);

                    // Unless the returned table has a primary key, Merge appends rows, so an
                    // employee amended in two revisions ends up with two rows in dtAdj.
                    dtAdj.Merge(dtAdjRevision);

                    dtUnclaRevision = ir8AReportAdapter.GetAdditionalRecordAmendment(DbConn, item, "A", i + 1);
                    dtUncla.Merge(dtUnclaRevision);
                }

                // get ori

                item.sBatchIndicator = "O";
                // Switching to "O" right before this call makes it load the original submission
                // into DbConn.dbDataSet, including dt_IR8E_INCOME and dt_Deduct. ZerorizeList and
                // CheckList8A are filled by ref.
                blnRet = ir8AReportAdapter.GetIR8AParameter(ref DbConn, true, item, ref objTotalCount, ref ZerorizeList, ref CheckList8A);

                // The caller must treat null as "stop"; the connection has already been closed
                // here.
                if (!blnRet)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }

                // These are the live tables in DbConn.dbDataSet, not copies, so editing their rows
                // below changes the data set this method returns and the reports built from it.
                DataTable dtIR8E = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                DataTable dtDeduct = DbConn.dbDataSet.Tables["dt_Deduct"];
                

                // Rows are handled in merge order, revision 1 first, so "earlier row" below means
                // an earlier revision of the same employee.
                for (int i = 0; i < dtAdj.Rows.Count; i++)
                {
                    if (dtUncla != null && dtUncla.Rows.Count > 0)
                    { 
                        // All additional amendment rows for this employee are summed, and those
                        // totals replace the first amendment's own accrued, fund, exempt and borne
                        // figures. Later amendment rows of the same employee take zero instead.
                        DataRow[] drUncla = dtUncla.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()).ToArray();
                        if (drUncla.Length > 0)
                        {
                            // Running totals over every additional-amendment row whose trimmed
                            // EMP_NO matches the current adjustment row.
                            double accrued2 = 0, accrued1 = 0, EX_FUND = 0, exemptIncome = 0, Bornee = 0, Borneer = 0;
                            foreach (DataRow rw in drUncla)
                            {
                                if (rw["ACCRUED_2"].ToString() == "") rw["ACCRUED_2"] = 0;
                                if (rw["ACCRUED_1"].ToString() == "") rw["ACCRUED_1"] = 0;
                                if (rw["FUND_PAID_EMPLOYER"].ToString() == "") rw["FUND_PAID_EMPLOYER"] = 0;
                                if (rw["EXEMPT_INCOME"].ToString() == "") rw["EXEMPT_INCOME"] = 0;
                                if (rw["INC_BORNE_ER"].ToString() == "") rw["INC_BORNE_ER"] = 0;
                                if (rw["INC_BORNE_EE"].ToString() == "") rw["INC_BORNE_EE"] = 0;

                                accrued2 += Convert.ToDouble(rw["ACCRUED_2"]);
                                accrued1 += Convert.ToDouble(rw["ACCRUED_1"]);
                                EX_FUND += Convert.ToDouble(rw["FUND_PAID_EMPLOYER"]);
                                exemptIncome += Convert.ToDouble(rw["EXEMPT_INCOME"]);
                                Borneer += Convert.ToDouble(rw["INC_BORNE_ER"]);
                                Bornee += Convert.ToDouble(rw["INC_BORNE_EE"]);
                                // Only rows with BATCH_IND "A" or "S" set the flag: "YES" unless
                                // the value is blank or "N". The last such row in drUncla wins, so
                                // rows "A" with "Y" and then "S" with "N" leave "NO".
                                if (rw["BATCH_IND"].ToString() == "A")
                                    dtAdj.Rows[i]["INCOME_TAX"] = rw["INCOME_TAX"].ToString().Trim() != "" && rw["INCOME_TAX"].ToString().Trim() != "N" ? "YES" : "NO";
                                if (rw["BATCH_IND"].ToString() == "S")
                                    dtAdj.Rows[i]["INCOME_TAX"] = rw["INCOME_TAX"].ToString().Trim() != "" && rw["INCOME_TAX"].ToString().Trim() != "N" ? "YES" : "NO";
                            }

                            // Take(i) looks only at the rows before this one. If an employee has
                            // an additional accrued sum of 500 and appears in revisions 1 and 2,
                            // the revision 1 row gets 500 and the revision 2 row gets 0, so the
                            // income row below receives 500 once.
                            if (dtAdj.AsEnumerable().Take(i).Any(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()))
                                accrued2 = accrued1 = EX_FUND = exemptIncome = Borneer = Bornee = 0;
                            dtAdj.Rows[i]["ACCRUED_2"] = accrued2;
                            dtAdj.Rows[i]["ACCRUED_1"] = accrued1;
                            dtAdj.Rows[i]["FUND_PAID_EMPLOYER"] = EX_FUND;
                            dtAdj.Rows[i]["EXEMPT_INCOME"] = exemptIncome;
                            dtAdj.Rows[i]["INC_BORNE_ER"] = Borneer;
                            dtAdj.Rows[i]["INC_BORNE_EE"] = Bornee;
                        }
                    }

                    // Only the first income row with the same trimmed EMP_NO is used. An
                    // adjustment for an employee with no original income row is not added
                    // anywhere.
                    DataRow[] drIR8E = dtIR8E.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()).ToArray();
                    if (drIR8E.Length > 0)
                    {
                        // These six columns can still be blank when no additional-amendment row
                        // matched, so they are set to 0 in the adjustment row before the sums.
                        if (dtAdj.Rows[i]["ACCRUED_2"].ToString() == string.Empty) dtAdj.Rows[i]["ACCRUED_2"] = 0;
                        if (dtAdj.Rows[i]["ACCRUED_1"].ToString() == string.Empty) dtAdj.Rows[i]["ACCRUED_1"] = 0;
                        if (dtAdj.Rows[i]["FUND_PAID_EMPLOYER"].ToString() == string.Empty) dtAdj.Rows[i]["FUND_PAID_EMPLOYER"] = 0;
                        if (dtAdj.Rows[i]["EXEMPT_INCOME"].ToString() == string.Empty) dtAdj.Rows[i]["EXEMPT_INCOME"] = 0;
                        if (dtAdj.Rows[i]["INC_BORNE_ER"].ToString() == string.Empty) dtAdj.Rows[i]["INC_BORNE_ER"] = 0;
                        if (dtAdj.Rows[i]["INC_BORNE_EE"].ToString() == string.Empty) dtAdj.Rows[i]["INC_BORNE_EE"] = 0;

                        // Each amount becomes original plus adjustment and is written into the
                        // original row. With several revisions the amounts pile up: 50,000 gross
                        // plus adjustments of 2,000 and -500 gives 51,500.
                        drIR8E[0]["GROSSWAGE"] = Convert.ToDouble(drIR8E[0]["GROSSWAGE"]) + Convert.ToDouble(dtAdj.Rows[i]["GROSSWAGE"]);
                        drIR8E[0]["BONUS"] = Convert.ToDouble(drIR8E[0]["BONUS"]) + Convert.ToDouble(dtAdj.Rows[i]["BONUS"]);
                        drIR8E[0]["DIRECTORFEE"] = Convert.ToDouble(drIR8E[0]["DIRECTORFEE"]) + Convert.ToDouble(dtAdj.Rows[i]["DIRECTORFEE"]);
                        drIR8E[0]["TRANSAMT"] = Convert.ToDouble(drIR8E[0]["TRANSAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["TRANSAMT"]);
                        drIR8E[0]["ENTERAMT"] = Convert.ToDouble(drIR8E[0]["ENTERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["ENTERAMT"]);
                        drIR8E[0]["OTHERAMT"] = Convert.ToDouble(drIR8E[0]["OTHERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERAMT"]);
                        drIR8E[0]["COMMISSIONAMT"] = Convert.ToDouble(drIR8E[0]["COMMISSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMMISSIONAMT"]);
                        drIR8E[0]["PENSIONAMT"] = Convert.ToDouble(drIR8E[0]["PENSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["PENSIONAMT"]);
                        drIR8E[0]["GRATUITY_AMT"] = Convert.ToDouble(drIR8E[0]["GRATUITY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["GRATUITY_AMT"]);
                        drIR8E[0]["NOTICEPAY_AMT"] = Convert.ToDouble(drIR8E[0]["NOTICEPAY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["NOTICEPAY_AMT"]);
                        drIR8E[0]["COMPENSATION_AMT"] = Convert.ToDouble(drIR8E[0]["COMPENSATION_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMPENSATION_AMT"]);
                        drIR8E[0]["EX_GRATIA_AMT"] = Convert.ToDouble(drIR8E[0]["EX_GRATIA_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["EX_GRATIA_AMT"]);
                        drIR8E[0]["OTHERS_AMT"] = Convert.ToDouble(drIR8E[0]["OTHERS_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERS_AMT"]);
                        drIR8E[0]["FUND1"] = Convert.ToDouble(drIR8E[0]["FUND1"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND1"]);
                        drIR8E[0]["FUND2"] = Convert.ToDouble(drIR8E[0]["FUND2"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND2"]);
                        drIR8E[0]["PROFIT_BEFORE_2003"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_BEFORE_2003"]) + Convert.ToDouble(drIR8E[0]["PROFIT_BEFORE_2003"]);
                        drIR8E[0]["PROFIT_AFTER_2003"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_AFTER_2003"]) + Convert.ToDouble(drIR8E[0]["PROFIT_AFTER_2003"]);
                        // PROFIT in the income row is set to 0 when blank so the sum on the next
                        // line has a number to add.
                        if (drIR8E[0]["PROFIT"].ToString() == string.Empty) drIR8E[0]["PROFIT"] = 0;
                        drIR8E[0]["PROFIT"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT"]) + Convert.ToDouble(drIR8E[0]["PROFIT"]);
                        drIR8E[0]["AG"] = Convert.ToDouble(drIR8E[0]["AG"]) + Convert.ToDouble(dtAdj.Rows[i]["AG"]);
                        drIR8E[0]["EREXCESSVOL"] = Convert.ToDouble(drIR8E[0]["EREXCESSVOL"]) + Convert.ToDouble(dtAdj.Rows[i]["EREXCESSVOL"]);
                        drIR8E[0]["EECONTRIBUTE"] = Convert.ToDouble(drIR8E[0]["EECONTRIBUTE"]) + Convert.ToDouble(dtAdj.Rows[i]["EECONTRIBUTE"]);
                        drIR8E[0]["LIPD"] = Convert.ToDouble(drIR8E[0]["LIPD"]) + Convert.ToDouble(dtAdj.Rows[i]["LIPD"]);
                        drIR8E[0]["ACCRUED_2"] = Convert.ToDouble(drIR8E[0]["ACCRUED_2"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_2"]);
                        drIR8E[0]["ACCRUED_1"] = Convert.ToDouble(drIR8E[0]["ACCRUED_1"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_1"]);
                        drIR8E[0]["FUND_PAID_EMPLOYER"] = Convert.ToDouble(drIR8E[0]["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND_PAID_EMPLOYER"]);

                        // The adjustment's EXEMPT_INCOME column feeds the income row's EXEMPT_AMT;
                        // the column names differ between the two tables.
                        drIR8E[0]["EXEMPT_AMT"] = Convert.ToDouble(drIR8E[0]["EXEMPT_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["EXEMPT_INCOME"]);
                        drIR8E[0]["TOTAL_D"] = Convert.ToDouble(drIR8E[0]["TOTAL_D"]) + Convert.ToDouble(dtAdj.Rows[i]["TOTAL_D"]);

                        drIR8E[0]["INC_BORNE_ER"] = Convert.ToDouble(drIR8E[0]["INC_BORNE_ER"]) + Convert.ToDouble(dtAdj.Rows[i]["INC_BORNE_ER"]);
                        drIR8E[0]["INC_BORNE_EE"] = Convert.ToDouble(drIR8E[0]["INC_BORNE_EE"]) + Convert.ToDouble(dtAdj.Rows[i]["INC_BORNE_EE"]); 
                        // The flag is copied, not added, so the last adjustment row processed for
                        // the employee decides the value.
                        drIR8E[0]["INCOME_TAX"] = dtAdj.Rows[i]["INCOME_TAX"];

                    }

                    // The deduction row takes FUND1/FUND2 from the income row as just updated, so
                    // both tables show the same fund totals. This only happens when both rows
                    // exist.
                    DataRow[] drDeduct = dtDeduct.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAdj.Rows[i]["EMP_NO"].ToString().Trim()).ToArray();
                    if (drDeduct.Length > 0 && drIR8E.Length > 0)
                    {
                        drDeduct[0]["FUND1"] = drIR8E[0]["FUND1"];
                        drDeduct[0]["FUND2"] = drIR8E[0]["FUND2"];
                    }
                }

                // Put back to "A" after the merge, so the IR21 count, the check lists and the
                // stored report below see the amendment indicator.
                item.sBatchIndicator = "A";
            }
            else
            {
                // Loads with whatever batch indicator item already holds; no revisions are
                // combined on this path.
                blnRet = ir8AReportAdapter.GetIR8AParameter(ref DbConn, true, item, ref objTotalCount, ref ZerorizeList, ref CheckList8A);

                if (!blnRet)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
            }

            // Stays 0 when chkExclude21 is unchecked, so Ir21Count is then "0".
            int cntRecIR21 = 0;
            CommonAdapter objCommonAdapter = new CommonAdapter();

            // get count ir21
            if (chkExclude21.Checked)
            {
                blnRet = objCommonAdapter.GetIr21CountOnly(ref DbConn, false, item, ref cntRecIR21);

                if (!blnRet)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
            }

            objTotalCount.Ir21Count = cntRecIR21.ToString();

            // ToTable(true, "EMP_NO") keeps distinct employee numbers only: three dtAppendix rows
            // for E1 and one for E2 give two rows for the check list.
            DataTable tableAppendix = DbConn.dbDataSet.Tables["dtAppendix"];
            DataView viewAppendix = new DataView(tableAppendix);
            DataTable tableAppendixWithoutDup = viewAppendix.ToTable(true, "EMP_NO");

            // Fills CheckListAppendix8A by ref. A non-empty return ends the method with null right
            // away.
            string checkAppendix = ir8AReportAdapter.GenerateCheckList(item, tableAppendixWithoutDup, "A8A", ref CheckListAppendix8A, DbConn);

            if (checkAppendix != string.Empty)
            {
                return null;
            }

            // The same distinct-employee check, run on the stock option table for Appendix 8B.
            tableAppendix = DbConn.dbDataSet.Tables["tempStockOption"];
            viewAppendix = new DataView(tableAppendix);
            tableAppendixWithoutDup = viewAppendix.ToTable(true, "EMP_NO");

            checkAppendix = ir8AReportAdapter.GenerateCheckList(item, tableAppendixWithoutDup, "A8B", ref CheckListAppendix8B, DbConn);

            if (checkAppendix != string.Empty)
            {
                return null;
            }


            // IsHasCheckingReport is a page field and is appended to, not reset, so text already
            // in it stays at the front. Starting empty with both lists filled, it reads "Appendix
            // 8A, Appendix 8B, indicated from Pay Items > Statutory Requirement.".
            if (CheckListAppendix8A != string.Empty)
            {
                if (IsHasCheckingReport != string.Empty)
                    IsHasCheckingReport += ", Appendix 8A";
                else
                    IsHasCheckingReport = "Appendix 8A";
            }
            if (CheckListAppendix8B != string.Empty)
            {
                if (IsHasCheckingReport != string.Empty)
                    IsHasCheckingReport += ", Appendix 8B";
                else
                    IsHasCheckingReport = "Appendix 8B";
            }

            if (IsHasCheckingReport.Contains("Appendix 8B") || IsHasCheckingReport.Contains("Appendix 8A"))
            {
                IsHasCheckingReport += ", indicated from Pay Items > Statutory Requirement.";
            }

            // The three lists are joined with line breaks. Trim() is used on the result later, so
            // three empty lists still count as empty even though the breaks remain.
            string CheckList = CheckListAppendix8A + "\r\n" + CheckListAppendix8B + "\r\n" + CheckList8A;

            // The CPF text starts with a space and is appended with no comma, after the period
            // added above.
            if (CheckList8A != string.Empty)
            {
                if (IsHasCheckingReport != string.Empty)
                    IsHasCheckingReport += " CPF Excess/Short record from Variance Report";
                else
                    IsHasCheckingReport = " CPF Excess/Short record from Variance Report";

            }
            else
            {
                // The label is cleared only when all three lists are empty. An empty CheckList8A
                // with appendix entries keeps the appendix label.
                if (CheckList.Trim() == string.Empty)
                {
                    IsHasCheckingReport = "";
                }
                
            }

            // CheckList8A is overwritten with a heading, column titles and all three joined lists.
            // From here on it holds the appendix entries as well as its own.
            if (CheckList.Trim() != string.Empty)
            {
                CheckList8A = "\r\nMissing " + IsHasCheckingReport + " record(s)." + "\r\n" +
                            "--------------------------------------------------" + "\r\n\r\n" +
                            "Employee Number      Emp Name" + "\r\n" +
                            "------------------------------------------" + "\r\n" +
                            CheckList;
            }

            CheckList = string.Empty;

            // Stored under "total_count_dialog" with its Ir21Count already set.
            Session["total_count_dialog"] = objTotalCount;

            // PDFs are built only when E_IRAS is "1" and either chkEIrasV or GenerateEBtn is set;
            // otherwise the data set is returned as it is.
            if (PayrollSession.E_IRAS.ToString() == "1")
            {
                //reports
                if (chkEIrasV || GenerateEBtn)
                {
                    // The two texts are passed to the template as dt_Title: strDesc for the IR8A
                    // heading and strESD for any other heading.
                    string strESD = @"The income and deductions printed on this statement are NOT REQUIRED to be reported in your tax form. It will be automatically included in your income Tax notice of Assessment. This statement is for your retention.";
                    string strDesc = @"This Form will take about 10 minutes to complete. Please get ready the employee's personal particulars and details of his/her employment income. Kindly read the explanatory notes when completing this form.";

                    // Copies are taken so the Select and CopyToDataTable per employee work on
                    // tables separate from the shared data set.
                    DataTable dtMainE = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Copy();
                    DataTable dtMainIncomeE = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"].Copy();
                    DataTable dtMainDeductE = DbConn.dbDataSet.Tables["dt_Deduct"].Copy();
                    DataTable tempToken = new DataTable();
                    // Collects the API responses for all employees and is read once after the
                    // loop.
                    List<WebApiResponse<EVVIRIOPayslipAPIResponse>> apiResponse = new List<WebApiResponse<EVVIRIOPayslipAPIResponse>>();

                    // One PDF per row of dt_IR8E_MAIN. An employee with several main rows is
                    // rendered once per row, and because each pass deletes before inserting, the
                    // last pass is the one kept.
                    for (int j = 0; j < dtMainE.Rows.Count; j++)
                    {
                        DataSet dsTemp = new DataSet();
                        DataTable tempMainE = new DataTable();
                        tempMainE = dtMainE.Clone();
                        // CopyToDataTable throws when no rows match, so an employee with no
                        // income or deduction row keeps the empty clone.
                        DataRow[] dr = dtMainE.Select("EMP_NO ='" + dtMainE.Rows[j]["EMP_NO"]?.ToString() + "'");
                        // The Select always finds at least row j itself, so this CopyToDataTable
                        // needs no row-count guard, unlike the two below.
                        tempMainE = dr.CopyToDataTable();
                        // Each per-employee table keeps the name of its source table, since
                        // FlexCelReport.AddTable(DataSet) registers tables by name.
                        tempMainE.TableName = "dt_IR8E_MAIN";
                        dsTemp.Tables.Add(tempMainE);

                        DataTable tempMainIncomeE = new DataTable();
                        tempMainIncomeE = dtMainIncomeE.Clone();
                        dr = dtMainIncomeE.Select("EMP_NO ='" + dtMainE.Rows[j]["EMP_NO"]?.ToString() + "'");
                        if (dr.Length > 0) tempMainIncomeE = dr.CopyToDataTable();
                        tempMainIncomeE.TableName = "dt_IR8E_INCOME";
                        dsTemp.Tables.Add(tempMainIncomeE);

                        DataTable tempMainDeductE = new DataTable();
                        tempMainDeductE = dtMainDeductE.Clone();
                        dr = dtMainDeductE.Select("EMP_NO='" + dtMainE.Rows[j]["EMP_NO"]?.ToString() + "'");
                        if (dr.Length > 0) tempMainDeductE = dr.CopyToDataTable();
                        tempMainDeductE.TableName = "dt_Deduct";
                        dsTemp.Tables.Add(tempMainDeductE);

                        // The template is reopened for every employee, so each run starts from the
                        // unfilled workbook.
                        XlsFile xlsApi = new XlsFile(true);
                        using (FlexCelReport XlsEIrasReport = new FlexCelReport())
                        {
                            //eiras report generation
                            xlsApi.Open(Server.MapPath(fileName));
                            XlsEIrasReport.AddTable(dsTemp);
                            if (dsTemp != null)
                            {

                                XlsEIrasReport.AddTable(dsTemp);

                                XlsEIrasReport.SetValue("dt_IrasYear", item.iIrasYear.ToString());
                                XlsEIrasReport.SetValue("dt_Year", item.sYear);
                                // sYear must parse as an Int16: "2023" gives 2022. txtPrintDate
                                // must parse as a date, or these lines throw.
                                XlsEIrasReport.SetValue("dt_LastYear", Convert.ToInt16(item.sYear) - 1);
                                XlsEIrasReport.SetValue("dt_Date", Convert.ToDateTime(this.txtPrintDate.Text).ToShortDateString());
                                XlsEIrasReport.SetValue("dt_Fund", item.sFilterBy);
                                XlsEIrasReport.SetValue("dt_FundValue", item.sFilterValue);
                                XlsEIrasReport.SetValue("dt_Heading", item.sHeading);

                                XlsEIrasReport.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");

                                // The IR8A heading gets the form texts and form type "A". Any
                                // other heading gets the statement text, empty footers and form
                                // type "E".
                                if (item.sHeading == "IR8A")
                                {
                                    XlsEIrasReport.SetValue("dt_Title", strDesc);
                                    XlsEIrasReport.SetValue("dt_FooterYear", "IR8A(1/" + item.iIrasYear + ")");
                                    XlsEIrasReport.SetValue("dt_FooterMsg1", "There are penalties for failing to give a return or furnishing an incorrect or late return.");
                                    XlsEIrasReport.SetValue("dt_FooterMsg2", "This is a computer generated document, no signature is required.");
                                    XlsEIrasReport.SetValue("dt_Delete", "*Delete if not applicable");
                                    XlsEIrasReport.SetValue("dt_FormType", "A");
                                    XlsEIrasReport.SetValue("dt_IR8ATitle", "Fill in this form and give it to your employee/pensioner by 1 Mar " + item.iIrasYear + " for his submission together with his income Tax Return");
                                }
                                else
                                {
                                    XlsEIrasReport.SetValue("dt_Title", strESD);
                                    XlsEIrasReport.SetValue("dt_FooterYear", "");
                                    XlsEIrasReport.SetValue("dt_FooterMsg1", "");
                                    XlsEIrasReport.SetValue("dt_FooterMsg2", "");
                                    XlsEIrasReport.SetValue("dt_Delete", "");
                                    XlsEIrasReport.SetValue("dt_FormType", "E");
                                    XlsEIrasReport.SetValue("dt_IR8ATitle", "");
                                }
                                if (DbConn.dbDataSet.Tables["dt_Param"] != null)
                                {
                                    // Only row 0 of dt_Param and of TempCompAddress is read, so
                                    // both tables must hold at least one row once dt_Param exists.
                                    XlsEIrasReport.SetValue("dt_COMM_PERIOD1", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD1"].ToString());
                                    XlsEIrasReport.SetValue("dt_COMM_PERIOD2", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD2"].ToString());
                                    XlsEIrasReport.SetValue("dt_AUTHORISED_PERSON", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString());
                                    XlsEIrasReport.SetValue("dt_DESIGNATION", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString());
                                    XlsEIrasReport.SetValue("dt_COMM_PAYMENT", DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COMM_PAYMENT"].ToString().Trim());

                                    XlsEIrasReport.SetValue("Name_Employer", item.sCompanyName);
                                    // Skipped only when IsMcoVersion is "1" and the company code
                                    // is "ALL"; otherwise the returned set replaces dsTemp.
                                    if (PayrollSession.IsMcoVersion != "1" || (ePayrollToken.SCompanyCode != "ALL"))
                                        dsTemp = UpdateLatestEmpInfoIr8aEiras(DbConn.dbDataSet, dsTemp, item.sCompanyName);

                                    XlsEIrasReport.SetValue("Address1", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString());
                                    XlsEIrasReport.SetValue("Address2", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString());
                                    XlsEIrasReport.SetValue("Address3", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString());

                                    XlsEIrasReport.SetValue("PostalCode", " (" + DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ") ");
                                    XlsEIrasReport.SetValue("Tel", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["TEL"].ToString());
                                    XlsEIrasReport.SetValue("Email", DbConn.dbDataSet.Tables["TempCompAddress"].Rows[0]["EMAIL_ADDR"].ToString());
                                }
                            }
                            // Fills the opened template in xlsApi with the tables and values
                            // registered above.
                            XlsEIrasReport.Run(xlsApi);

                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // Exports sheet 1 as one A4 PDF with all fonts replaced, rows
                                    // autofitted with a 0.9 factor, and print-to-fit turned on.
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    xlsApi.ActiveSheet = 1;
                                    pdf.Workbook = xlsApi;
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                    pdf.Workbook.PrintToFit = true;
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    // The PDF bytes become a hex literal for the INSERT:
                                    // BitConverter gives "0A-FF" for bytes 0x0A, 0xFF, and
                                    // removing dashes and adding a prefix gives 0x0AFF, which is
                                    // written into the SQL unquoted.
                                    ms.Position = 0;
                                    Stream tempFileStream = new MemoryStream(ms.ToArray());
                                    BinaryReader br = new BinaryReader(tempFileStream);
                                    byte[] bytes = br.ReadBytes((Int32)tempFileStream.Length);
                                    var hexString = "0x" + BitConverter.ToString(bytes).Replace("-", string.Empty);
                                    // Type "6" marks IR8E and "1" everything else.
                                    var type = item.sHeading == "IR8E" ? "6" : "1";

                                    // Types 1 and 6 are both removed for the employee, year and
                                    // company, so only one stored report remains per employee per
                                    // year whichever heading made it. The year is the first four
                                    // characters of sPeriod ("202312" gives "2023"), and single
                                    // quotes are doubled.
                                    blnRet = DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + dtMainE.Rows[j]["EMP_NO"].ToString().Replace("'", "''") + "' AND YEAR ='" + item.sPeriod.Substring(0, 4).Replace("'", "''") + "' AND TYPE IN ('1','6') AND COMPANY_CODE='" + item.sCompanyCode.Replace("'", "''") + "'", false);
                                    var Sql = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + dtMainE.Rows[j]["EMP_NO"].ToString().Replace("'", "''") + "','" + item.sPeriod.Substring(0, 4).Replace("'", "''") + "','" + type + "','" + PayrollSession.sUserId.Replace("'", "''") + "'," + hexString + ",'" + item.sCompanyCode.Replace("'", "''") + "')";
                                    blnRet = DbConn.ExecuteNonQuery(Sql, false);
                                    // A failed insert throws and stops the loop. This employee's
                                    // old report has already been deleted, and the employees not
                                    // yet reached keep theirs.
                                    if (!blnRet)
                                    {
                                        throw new Exception("E-IRAS generate fail.");
                                    }

                                    // When the API option is "1", the same PDF is sent as base64
                                    // under the name "YA{year}_IR8A" ("YA2024_IR8A" for 2024), and
                                    // the response is added to apiResponse.
                                    if (isIrasApi == "1" && hexString != null)
                                    {
                                        IRASAdapter iirasAdp = new IRASAdapter();
               
                                        string apiKey = iirasAdp.GetApiKeyFromWebApi(DbConn);
                                        string empNumber = dtMainE.Rows[j]["EMP_NO"].ToString();
                                        string irasOutputFileName = string.Format("YA{0}_IR8A", item.iIrasYear);
                                        EVVIRIOIrasAPIRequest evvirioIrasAPIRequest = new EVVIRIOIrasAPIRequest(apiKey, empNumber, "hr_letters", "IRAS", Convert.ToBase64String(bytes), irasOutputFileName, "pdf");
                                        ImportIrasAPI<EVVIRIOIrasAPIRequest, EVVIRIOPayslipAPIResponse>("EVVIRIO", evvirioIrasAPIRequest, ref apiResponse);
                                    };
                                       

                                };
                            }

                        }
                    }

                    // Runs once after all employees, turning the collected responses into a table
                    // and refreshing the status display.
                    if (apiResponse != null && apiResponse.Count > 0)
                    {
                        tempToken = apiResponse.ToTable();
                        BindApiStatus();
                    }
                };
            }
            // Returns the shared data set, which in the "Z" path holds the original income and
            // deduction rows with the amendments added in.
            return DbConn.dbDataSet;
        }
        

    }
}
