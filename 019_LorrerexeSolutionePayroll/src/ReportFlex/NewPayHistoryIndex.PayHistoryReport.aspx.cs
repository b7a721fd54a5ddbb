/*
 * Builds the pay history report in one of several shapes chosen by rdoReportType. "EP" exports a
 * PDF, and "EE" fills an Excel template built from the loaded data. "EF" builds flattened
 * non-pivot Excel tables per employee, department, cost centre or company, and "ES" builds a
 * two-level group-by summary; an empty type stores a PDF per employee in the TEASLIP table during
 * December. The Excel paths load a DataSet through LoadData, turn pay codes into columns with
 * adpPayhis, join employee details, add bank, cash and cheque amounts, drop all-zero rows, then
 * rename and reorder columns into a table named Results. Results, the template path and a key
 * string naming its grouping columns go to GenerateReport, or to BaseGenerateReportToFolder when
 * the eo progress object is set; eo also receives progress steps along the way. Database work
 * opens and closes the shared DbConn through OpenDB and CloseDB, and user-facing problems are
 * shown through MsgBoxPayroll before returning.
 */
#region NameSpaces

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll;
using System.Collections.Generic;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Render;
using System.IO;
using Aspose.Cells;

#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    ///<summary>
    ///Page to generate pay history report
    ///</summary>	
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Every branch keys on the one value of rdoReportType, so although the branches are
        /// separate if blocks, only the one whose code matches does any work. The method relies on
        /// page state and shared fields such as eo, DbConn, adpPayhis, itemPayhis, strCycle,
        /// sPrintby, isNonPivot and sUserId, and on helpers Check, GetPageValue and LoadData that
        /// prepare them.
        /// </summary>
        private void GeneratePayHisotryReport()
        {
            // The company requirement is driven by the IS_FILTER_COMPANY setup parameter for
            // ePayroll; only the exact string "1" turns it on, and any other value lets every
            // report type run with no company selected.
            if (Lorrerex.WebUtil.Base.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                // An empty SelectedValue on ddlCompany means nothing was picked, which ends the
                // request before any report type is looked at.
                if (ddlCompany.SelectedValue == "")
                {

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select a Company!");
                    return;
                }
            }

            // The selected value picks the branch below: "EP", "EE", "EF", "ES", or an empty
            // string for the stored-PDF path; any other value matches none of them and the method
            // returns without a message.
            string rep_type = rdoReportType.SelectedValue;

            #region EXCEL_PIVOT
            // PDF path: after the checks it hands off to ExportReport or GenerateReportToFolder
            // with ReportFormat.PDF and builds no tables itself.
            if (rep_type == "EP")
            {
                // The detailed department and cost-centre groupings are built only by the "EF"
                // branch, where they receive subtotals, so this branch turns them away before any
                // data is loaded.
                if (RadioBtnDepartmentDetailed.Checked)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by Department (Detailed) only support in Excel Format.");
                    return;
                }
                else if (RadioBtnCostCentreDetailed.Checked)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by CostCentre (Detailed) only support in Excel Format.");
                    return;
                }
                else
                {
                    // Any exception thrown by the checks or the export ends up in the catch below
                    // rather than leaving the page.
                    try
                    {
                        // Check gates the export; when it returns false this branch shows nothing
                        // itself and simply falls through to the end of the method.
                        if (Check())
                        {
                            // Progress reporting is optional: every call is guarded by a null test
                            // on eo, so the same code serves both the direct export and the folder
                            // run.
                            if (eo != null) eo.UpdateProgress(22);
                            // Page values are gathered only after Check succeeds and before the
                            // database check and the export that depend on them.
                            GetPageValue();
                            // For Singapore and Malaysia the report needs PPARA_RD in the
                            // database; ReportEngine checks the dictionary's entries over DbConn
                            // and, on failure, fills message, which is shown before the request
                            // stops.
                            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                            {
                                Dictionary<string, string> dbFunctions = new Dictionary<string, string>()
                                {
                                    {"PPARA_RD","PPARA_RD"},                   

                                };
                                string message = string.Empty;

                                // OpenDB has to come first because the existence check works
                                // through DbConn, which is passed by reference.
                                base.OpenDB();
                                bool functionExists = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(dbFunctions, ref message, ref DbConn);
                                if (functionExists == false)
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, message.ToString());
                                    return;
                                }
                                ;
                            }

                            // Step 23 marks the hand-off to the exporter, after the country checks
                            // have passed.
                            if (eo != null) eo.UpdateProgress(23);
                            // Without eo the PDF is exported directly from this request; with eo
                            // it is written to a folder instead, the same split used by every
                            // branch below.
                            if (eo == null)
                                ExportReport(ReportFormat.PDF);
                            else
                                GenerateReportToFolder(ReportFormat.PDF);

                        }
                    }
                    catch (Exception ex)
                    {
                        // The error box is opened at 450 by 200 to fit longer exception messages.
                        MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), 450, 200);
                        // Only this branch also keeps the error text in the session, under a key
                        // that ends with sUserId, so each user's last message is kept apart from
                        // others'.
                        Session["payHistory_Msg_" + sUserId] = ex.Message.ToString();
                    }
                }
            }
            #endregion


            #region EXCEL_NON_PIVOT

            // Template path: data is loaded, a template is customised to it, and the raw source
            // tables chosen by the grouping are passed on without the column shaping used by the
            // "EF" branch.
            if (rep_type == "EE")
            {
                // Same guard as the PDF branch: the detailed groupings exist only in the "EF"
                // builder, so here they end the request with a warning.
                if (RadioBtnDepartmentDetailed.Checked)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by Department (Detailed) only support in Excel Format.");
                    return;
                }
                else if (RadioBtnCostCentreDetailed.Checked)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "PayHistory Report by CostCentre (Detailed) only support in Excel Format.");
                    return;
                }
                else
                {
                    // Failures anywhere in this branch, including the template build and the
                    // report generation, are caught and shown as an error box.
                    try
                    {
                        if (Check())
                        {
                            // GetPageValue runs before the variable list and user text are read,
                            // matching the order used in the other Excel branches.
                            GetPageValue();

                            // variableList and the TokenValue text are passed unchanged to
                            // GenerateReport or BaseGenerateReportToFolder at the end of this
                            // branch.
                            List<VariableClass> variableList = listVariable();
                            string userText = TokenValue.Value;

                            // Singapore and Malaysia need PPARA_RD here as well; a failed check
                            // shows the message ReportEngine produced and stops before any data is
                            // loaded.
                            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                            {
                                Dictionary<string, string> dbFunctions = new Dictionary<string, string>()
                                {
                                    {"PPARA_RD","PPARA_RD"},                   

                                };
                                string message = string.Empty;

                                base.OpenDB();
                                bool functionExists = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(dbFunctions, ref message, ref DbConn);
                                if (functionExists == false)
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, message.ToString());
                                    return;
                                }
                            }

                            // The empty DataSet is replaced at once by LoadData's result; this
                            // branch passes false, while the "EF" and "ES" branches pass true.
                            DataSet dataSet = new DataSet();
                            dataSet = LoadData(false);

                            // Step 24 follows the data load, so a slow LoadData shows up as a
                            // pause before this point.
                            if (eo != null) eo.UpdateProgress(24);
                            // LoadData signals no data by returning null; a DataSet whose tables
                            // are empty still passes this check and reaches the template step.
                            if (dataSet == null)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Empty DataSet.");
                                return;
                            }
                            // CustomizeTemplate returns the path of a template prepared from the
                            // loaded data; a null or empty result stops the report with an info
                            // message.
                            string file_path = CustomizeTemplate(dataSet);
                            if (String.IsNullOrEmpty(file_path))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Invalid file path for template!");
                                return;
                            }

                            // Generate Report
                            string reportName = "PAYHISTORY";
                            // xmlData lists the tables the generator reads and strXMLTag1 names
                            // the column they are keyed on; both stay empty if none of the
                            // grouping radio buttons is checked.
                            List<DataTable> xmlData = new List<DataTable>();
                            string strXMLTag1 = "";

                            // The employee grouping reads the EMPTABLE table alone and is keyed on
                            // EMP_NO.
                            if (RadioBtnEmployee.Checked)
                            {
                                strXMLTag1 = "EMP_NO";
                                xmlData.Add(dataSet.Tables["EMPTABLE"]);
                            }
                            else if (RadioBtnDepartment.Checked)
                            {
                                // Department, cost-centre and company groupings all read PAYTABLE
                                // and PAYTABLE2 together and differ only in the key column they
                                // pass.
                                strXMLTag1 = "DEPARTMENT";
                                xmlData.Add(dataSet.Tables["PAYTABLE"]);
                                xmlData.Add(dataSet.Tables["PAYTABLE2"]);
                            }
                            else if (RadioBtnCostCentre.Checked)
                            {
                                strXMLTag1 = "COSTCENTER";
                                xmlData.Add(dataSet.Tables["PAYTABLE"]);
                                xmlData.Add(dataSet.Tables["PAYTABLE2"]);
                            }
                            else if (RadioBtnCompany.Checked || RadioButtonPrintAll.Checked)
                            {
                                // Company and Print All share the COMPANY key and the same two pay
                                // tables.
                                strXMLTag1 = "COMPANY";
                                xmlData.Add(dataSet.Tables["PAYTABLE"]);
                                xmlData.Add(dataSet.Tables["PAYTABLE2"]);
                            }

                            // The trailing arguments sit in the positions that the "EF" branch
                            // fills with isNonPivot, splitPageIndex, chkInclGrandTotal.Checked and
                            // the split_file choice; here they are fixed to false, 0, false and
                            // true.
                            if (eo == null)
                                GenerateReport(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, false, 0, false, true);
                            else
                                BaseGenerateReportToFolder(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, sUserId, false, 0, false, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from this branch are shown in the same wider error box, but
                        // unlike the PDF branch nothing is written to the session.
                        MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), 450, 200);
                    }
                }
            }

            #endregion

            #region EXCEL_NON_PIVOT_SUMMARY

            // Non-pivot export: the pay tables are flattened into one wide table named Results,
            // with one row per employee, department, cost centre or company according to the
            // grouping, and pay codes as columns.
            if (rep_type == "EF")
            {
                // The whole non-pivot build, including the template formatting and report
                // generation, runs inside one try so any failure ends as a single error box.
                try
                {
                    // Every step below needs Check to pass first; on false nothing is shown here.
                    if (Check())
                    {
                        #region CHECK EMPTY DATASET AND TEMPLATE
                        // A "P" report format is refused because this branch only lays out the
                        // flattened landscape table.
                        if (ddlReportFormat.SelectedValue == "P")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Portrait Report Format only support in Export To PDF and Export To Excel.");
                            return;
                        }

                        // isNonPivot is a page field; setting it here makes it the flag passed to
                        // the generator at the end of this branch.
                        this.isNonPivot = true;
                        GetPageValue();

                        // The variable list and user text are captured once here and reused by
                        // whichever generator call ends the branch.
                        List<VariableClass> variableList = listVariable();
                        string userText = TokenValue.Value;

                        // PPARA_RD is required in Singapore and Malaysia; the check runs before
                        // LoadData so a missing object stops the request before the heavy load.
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                        {
                            Dictionary<string, string> dbFunctions = new Dictionary<string, string>()
                                {
                                    {"PPARA_RD","PPARA_RD"},                   

                                };
                            string message = string.Empty;

                            // The connection is opened again for the second check; each check
                            // calls OpenDB before using DbConn.
                            base.OpenDB();
                            bool functionExists = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(dbFunctions, ref message, ref DbConn);
                            if (functionExists == false)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, message.ToString());
                                return;
                            }
                        }

                        // Singapore additionally needs GET_CPFPERCENT_EMPEEER, which is checked
                        // with AreFunctionExists rather than the table-and-data check used for
                        // PPARA_RD.
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            Dictionary<string, string> dbProcedures = new Dictionary<string, string>()
                                {
                                    {"GET_CPFPERCENT_EMPEEER","GET_CPFPERCENT_EMPEEER"},                   

                                };
                            string message = string.Empty;

                            base.OpenDB();
                            // A missing function fills message, which is shown as a warning before
                            // the request stops.
                            bool procedureExists = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreFunctionExists(dbProcedures, ref message, ref DbConn);
                            if (procedureExists == false)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, message.ToString());
                                return;
                            }
                        }

                        // Steps 25 and 26 bracket the data load.
                        if (eo != null) eo.UpdateProgress(25);
                        DataSet dataSet = new DataSet();
                        // LoadData(true) is the load used by both non-pivot branches.
                        dataSet = LoadData(true);

                        if (eo != null) eo.UpdateProgress(26);
                        // A null DataSet means no data; empty tables still pass.
                        if (dataSet == null)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info, "Empty DataSet.");
                            return;
                        }

                        // Here the template path comes from the FilePath property instead of being
                        // built from the data, so an empty property stops the report.
                        string file_path = this.FilePath;
                        if (String.IsNullOrEmpty(file_path))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info, "Invalid file path for template!");
                            return;
                        }
                        #endregion

                        // Generate Report
                        string reportName = "PAYHISTORY";
                        // xmlData keeps the raw source tables for the fallback call at the end,
                        // used when Results has no rows.
                        List<DataTable> xmlData = new List<DataTable>();
                        string strXMLTag1 = "";
                        // splitPageIndex is passed with the split_file setting to every generator
                        // call at the end of this branch.
                        int splitPageIndex = 5;
                        // periods is built from the From and To period texts and named PERIODS; it
                        // is added to the DataSet and also handed to the subtotal and grand total
                        // helpers.
                        DataTable periods = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.GetPeriods(ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim(), "PERIODS");
                        dataSet.Tables.Add(periods);

                        // dtResult is replaced by the transposer's output in whichever grouping
                        // branch runs.
                        DataTable dtResult = new DataTable();
                        // The employee and both detailed groupings share the per-employee layout;
                        // the detailed ones differ only in the subtotals added later and in the
                        // key passed to the generator.
                        if (RadioBtnEmployee.Checked == true || RadioBtnDepartmentDetailed.Checked == true || RadioBtnCostCentreDetailed.Checked == true)
                        {
                            // The raw employee table is the fallback source if no rows survive the
                            // filters.
                            strXMLTag1 = "EMP_NO";
                            xmlData.Add(dataSet.Tables["EMPTABLE"]);
                            #region CHANGE PAYCODE TO COLUMNS

                            // Working on a copy keeps the DataSet's own PAYTABLE unchanged, while
                            // PAYTABLE2's rows are merged into the copy so the transposer sees
                            // both pay tables as one.
                            DataTable dtPAYTABLE = dataSet.Tables["PAYTABLE"].Copy();
                            dtPAYTABLE.Merge(dataSet.Tables["PAYTABLE2"]);
                            // Columns named here are kept out of the pay-code transposition;
                            // DIVISION and JOB_GRADE are listed too, but are taken back out of the
                            // list before the join.
                            List<string> colExclude = new List<string> { "ID", "CPF", "TAX", "TAMOUNT", "IDSORT", 
                                "TRANSTYPE", "PAYCODE_SORT", "INTSORT","FUND_LEVY",
                                "PAY_EFFECTIVE_DATE","DOB","OCCUPATION","COMPANY", "CODEDESC","BASICNVC","NVC$","Average Gross Wage","TOTAL OT","SocsoClass",
                                "BANK_ID", "BANK_NAME",
                                "FCURR_CODE","COSTCENTERCODE","DEPARTMENTCODE","COSTCENTERDESC","DEPARTMENTDESC",
                                "DIVISION","JOB_GRADE"
                            };
                            // In Malaysia and Indonesia the two earned CPF wage columns are also
                            // excluded, so they never become report columns there.
                            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                                colExclude.AddRange(new string[] { "EARNED CPF ORDINARY WAGES", "EARNED CPF WAGES (OW + AW)" });
                            // The transposer in this branch receives the open connection, so it is
                            // opened here and closed right after.
                            base.OpenDB();
                            // The timeout is set to zero immediately before the long transposition
                            // that uses this connection.
                            DbConn.Timeout = 0;
                            // The result is named PAYTABLES and keyed on EMP_NO; its pay columns
                            // carry names of the form DESCRIPTION_(CODE), such as BASIC
                            // SALARY_(BASIC), which the filters below read.
                            dtResult = adpPayhis.GenerateTransposedTable(dtPAYTABLE, "PAYTABLES", strXMLTag1, colExclude, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(),
                                ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, chkPrintRemark.Checked, DbConn, eo);
                            // Closing right after the transpose keeps the connection open only for
                            // that call.
                            base.CloseDB();

                            #endregion

                            #region GET DIVISION
                            // Step 27 marks the start of the employee-detail preparation.
                            if (eo != null) eo.UpdateProgress(27);
                            // These removals act on the DataSet's own EMPTABLE, not a copy, so any
                            // later reader of that table, including the fallback source in
                            // xmlData, sees the columns gone.
                            DataTable dtEMPTABLE = dataSet.Tables["EMPTABLE"];
                            if (dtEMPTABLE.Columns.Contains("DEPARTMENT")) dtEMPTABLE.Columns.Remove("DEPARTMENT");
                            if (dtEMPTABLE.Columns.Contains("SECTION")) dtEMPTABLE.Columns.Remove("SECTION");
                            if (dtEMPTABLE.Columns.Contains("SECTION_DESC")) dtEMPTABLE.Columns.Remove("SECTION_DESC");

                            // The CPF percentage columns are dropped from the employee details
                            // before the join, so they do not appear beside the employee fields.
                            if (dtEMPTABLE.Columns.Contains("CPFEMPEE_PERCENT")) dtEMPTABLE.Columns.Remove("CPFEMPEE_PERCENT");
                            if (dtEMPTABLE.Columns.Contains("CPFEMPER_PERCENT")) dtEMPTABLE.Columns.Remove("CPFEMPER_PERCENT");

                            // The company columns are removed here; the joined table's company
                            // columns come from the transposed pay data instead.
                            if (dtEMPTABLE.Columns.Contains("COMPANYCODE")) dtEMPTABLE.Columns.Remove("COMPANYCODE");
                            if (dtEMPTABLE.Columns.Contains("COMPANYNAME")) dtEMPTABLE.Columns.Remove("COMPANYNAME");
                            // Rows are grouped by employee, division, division description, job
                            // grade and its description, keeping the first row of each group. Two
                            // rows for one employee with the same division and grade collapse to
                            // one; if the divisions differ, both stay. CopyToDataTable throws on
                            // an empty sequence, so an empty table is cloned instead.
                            var dtDISTINCT = dtEMPTABLE.Rows.Count > 0
                                ? (from r in dtEMPTABLE.AsEnumerable()
                                   group r by new
                                   {
                                       // The group key is an anonymous type, whose equality
                                       // compares each member, so rows match only when all five
                                       // values are equal.
                                       emp_no = r["EMP_NO"],
                                       div_code = r["DIVISION"],
                                       div_desc = r["DIVISION_DESC"],
                                       grd_code = r["JOB_GRADE"],
                                       grd_desc = r["JOB_GRADE_DESC"],
                                   } into @group
                                   select @group.First()).CopyToDataTable()
                                : dtEMPTABLE.Clone();
                            #endregion

                            #region JOIN invoice LIST
                            // Taking DIVISION and JOB_GRADE off the list keeps them in the joined
                            // table, where the ordering step below places them.
                            colExclude.Remove("DIVISION");
                            colExclude.Remove("JOB_GRADE");
                            if (eo != null) eo.UpdateProgress(28);

                            // Without descriptions, every description column is excluded from the
                            // join in both its underscore and its space spelling, since either
                            // form may be present.
                            if (chkShowDesc.Checked == false)
                            {
                                colExclude.AddRange(new string[] { "DEPARTMENT DESC", "COSTCENTER DESC", "CATEGORY_DESCRIPTION", 
                                    "OCCUPATION_DESCRIPTION", "DIVISION_DESC","JOB_GRADE_DESC","COMPANYDESC",
                                    "SECTION_DESC", "SECTION DESC"
                                });
                            }
                            // The distinct employee details and the transposed pay table are the
                            // two inputs to the join.
                            var tableLIst = new List<DataTable>();
                            tableLIst.Add(dtDISTINCT);
                            tableLIst.Add(dtResult);

                            // The join is keyed on EMP_NO and produces the table named Results,
                            // which is the name the report generator looks up at the end.
                            DataTable dtResult2 = adpPayhis.JoinTables(tableLIst, strXMLTag1, colExclude, "Results");

                            #endregion

                            #region ORDER COULMNS

                            // terminateSeq captures HIRED_DATE's position and hiredSeq captures
                            // TERMINATIONDATE's. With HIRED_DATE at 4 and TERMINATIONDATE at 5,
                            // the first two moves leave TERMINATIONDATE at 4 and HIRED_DATE at 5,
                            // and COMPANYCODE at 5 then pushes HIRED_DATE to 6. Every later column
                            // is placed relative to terminateSeq.
                            int terminateSeq = dtResult2.Columns["HIRED_DATE"].Ordinal;
                            int hiredSeq = dtResult2.Columns["TERMINATIONDATE"].Ordinal;

                            // The description-free layout assigns offsets 1 and 3 through 9 and
                            // leaves offset 2 unassigned, since COMPANYDESC is not placed here.
                            if (chkShowDesc.Checked == false)
                            {
                                // SetOrdinal shifts the columns in between, so the order of these
                                // calls matters: each call assumes the positions left by the one
                                // before.
                                dtResult2.Columns["HIRED_DATE"].SetOrdinal(hiredSeq);
                                dtResult2.Columns["TERMINATIONDATE"].SetOrdinal(terminateSeq);
                                // COMPANYCODE goes right after the first date column.
                                dtResult2.Columns["COMPANYCODE"].SetOrdinal(terminateSeq + 1);

                                // Department and cost centre codes follow the company column.
                                dtResult2.Columns["DEPARTMENT"].SetOrdinal(terminateSeq + 3);
                                dtResult2.Columns["COSTCENTER"].SetOrdinal(terminateSeq + 4);

                                // Category, occupation, section, division and job grade codes
                                // complete the run of grouping columns after the dates.
                                dtResult2.Columns["CATEGORY_CODE"].SetOrdinal(terminateSeq + 5);
                                dtResult2.Columns["OCCUPATION_CODE"].SetOrdinal(terminateSeq + 6);
                                dtResult2.Columns["SECTION"].SetOrdinal(terminateSeq + 7);
                                dtResult2.Columns["DIVISION"].SetOrdinal(terminateSeq + 8);
                                dtResult2.Columns["JOB_GRADE"].SetOrdinal(terminateSeq + 9);
                            }
                            else
                            {
                                // With descriptions shown, each code is followed by its
                                // description, running from offset 1 to offset 16 after
                                // terminateSeq.
                                dtResult2.Columns["HIRED_DATE"].SetOrdinal(hiredSeq);
                                dtResult2.Columns["TERMINATIONDATE"].SetOrdinal(terminateSeq);
                                dtResult2.Columns["COMPANYCODE"].SetOrdinal(terminateSeq + 1);
                                // COMPANYDESC takes offset 2 beside the company code.
                                dtResult2.Columns["COMPANYDESC"].SetOrdinal(terminateSeq + 2);

                                // Each description column sits directly after its code, so
                                // department fills offsets 3 and 4 and cost centre 5 and 6.
                                dtResult2.Columns["DEPARTMENT"].SetOrdinal(terminateSeq + 3);
                                dtResult2.Columns["DEPARTMENT DESC"].SetOrdinal(terminateSeq + 4);
                                dtResult2.Columns["COSTCENTER"].SetOrdinal(terminateSeq + 5);
                                dtResult2.Columns["COSTCENTER DESC"].SetOrdinal(terminateSeq + 6);

                                dtResult2.Columns["CATEGORY_CODE"].SetOrdinal(terminateSeq + 7);
                                dtResult2.Columns["CATEGORY_DESCRIPTION"].SetOrdinal(terminateSeq + 8);
                                dtResult2.Columns["OCCUPATION_CODE"].SetOrdinal(terminateSeq + 9);
                                dtResult2.Columns["OCCUPATION_DESCRIPTION"].SetOrdinal(terminateSeq + 10);

                                // Section, division and job grade each add a code and a
                                // description pair at the end of the run.
                                dtResult2.Columns["SECTION"].SetOrdinal(terminateSeq + 11);
                                dtResult2.Columns["SECTION_DESC"].SetOrdinal(terminateSeq + 12);
                                dtResult2.Columns["DIVISION"].SetOrdinal(terminateSeq + 13);
                                dtResult2.Columns["DIVISION_DESC"].SetOrdinal(terminateSeq + 14);

                                // The job grade pair closes the layout at offsets 15 and 16.
                                dtResult2.Columns["JOB_GRADE"].SetOrdinal(terminateSeq + 15);
                                dtResult2.Columns["JOB_GRADE_DESC"].SetOrdinal(terminateSeq + 16);
                            }

                            #endregion

                            if (eo != null) eo.UpdateProgress(30);

                            // itemPayhis carries the cycle, print-by choice, key field, currency
                            // and company into the bank amount loader and later into the subtotal
                            // and grand total helpers.
                            itemPayhis.Cycle = strCycle;
                            itemPayhis.Printby = sPrintby;
                            itemPayhis.fieldname = strXMLTag1;
                            // The currency value is trimmed so that padding in the drop-down value
                            // does not reach the loader.
                            itemPayhis.MultiCurrency = ddlCurrency.SelectedValue.ToString().Trim();
                            // The company code and XQuery come from the EPayrollToken kept in the
                            // session; the cast assumes that token is present.
                            itemPayhis.Company = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                            XQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                            // UQuery is built from a mapping of EMPLOYEE.COMPANY_CODE and
                            // EMPLOYEE.COMPANYCODE to EMPSERV.COMPANY, and is passed with XQuery
                            // to the bank amount loader.
                            UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>() { {"EMPLOYEE.COMPANY_CODE", 
                                    "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} }); 

                            // The loader runs on its own open and close of the connection, with
                            // the timeout again set to zero.
                            base.OpenDB();
                            DbConn.Timeout = 0;
                            // dtResult2 is passed by reference, so the loader may extend it or
                            // replace it; later steps read and reorder the bank, cash and cheque
                            // columns.
                            adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtResult2, XQuery, UQuery, chkShowYTD.Checked, eo);

                            // The connection is released before the in-memory filtering and
                            // reshaping that follow.
                            base.CloseDB();

                            #region REMOVE 0 POSTING
                            if (eo != null) eo.UpdateProgress(31);
                            // With YTD shown, a row whose YTD employee count parses to 0 is
                            // dropped. The loop walks a ToList snapshot, so rows can be removed
                            // from the table while iterating. Every row must hold a parseable
                            // number in that column.
                            if (chkShowYTD.Checked)
                            {
                                // The column test sits inside the loop, so a table without the YTD
                                // count column loses no rows.
                                foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                                {
                                    if (dtResult2.Columns.Contains("YTD_Employee Count_(Employee Count)"))
                                    {
                                        if (Double.Parse(dr["YTD_Employee Count_(Employee Count)"].ToString()) == 0)
                                            dtResult2.Rows.Remove(dr);
                                    }
                                }

                                // Changes are committed once after the YTD pass.
                                dtResult2.AcceptChanges();
                            }
                            // The nine accumulators are reset for every row, so one row's values
                            // never carry into the next test.
                            double newSalary = 0, grossAmt = 0, nettAmt = 0, itemAllow = 0, itemDeduct = 0, fwl = 0, sdf = 0, total_CPF = 0, total_cpf_wage = 0;
                            // Inside this branch one of the three radio buttons is always checked,
                            // so the first part runs whenever YTD is not shown and the else part
                            // runs only when it is.
                            if ((RadioBtnEmployee.Checked || RadioBtnDepartmentDetailed.Checked || RadioBtnCostCentreDetailed.Checked) && chkShowYTD.Checked == false)
                            {
                                // A row is dropped only when every measure present as a column is
                                // zero; a measure whose column is absent counts as zero. If basic,
                                // gross, nett and CPF are 0 and FWL has no column, the row goes
                                // when the rest are also 0, and any one nonzero value keeps it.
                                foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                                {
                                    // Resetting here, not just at declaration, is what makes a
                                    // missing column count as zero for this row.
                                    newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                    // Each measure is read only when its column exists, and its
                                    // text must parse as a number.
                                    if (dtResult2.Columns.Contains("BASIC SALARY_(BASIC)")) newSalary = Double.Parse(dr["BASIC SALARY_(BASIC)"].ToString());
                                    if (dtResult2.Columns.Contains("GROSS WAGES_(GROSS_WAGE)")) grossAmt = Double.Parse(dr["GROSS WAGES_(GROSS_WAGE)"].ToString());
                                    if (dtResult2.Columns.Contains("NETT WAGES_(NETT_WAGE)")) nettAmt = Double.Parse(dr["NETT WAGES_(NETT_WAGE)"].ToString());
                                    if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) itemAllow = Double.Parse(dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString());
                                    if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) itemDeduct = Double.Parse(dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString());
                                    if (dtResult2.Columns.Contains("FWL_(FWL)")) fwl = Double.Parse(dr["FWL_(FWL)"].ToString());
                                    if (dtResult2.Columns.Contains("SDF_(SDF)")) sdf = Double.Parse(dr["SDF_(SDF)"].ToString());
                                    if (dtResult2.Columns.Contains("TOTAL CPF_(TOTAL_CPF)")) total_CPF = Double.Parse(dr["TOTAL CPF_(TOTAL_CPF)"].ToString());
                                    if (dtResult2.Columns.Contains("CPF WAGES_(CPF_WAGE)")) total_cpf_wage = Double.Parse(dr["CPF WAGES_(CPF_WAGE)"].ToString());

                                    // The test needs all nine values to be zero; it is an AND over
                                    // the whole list.
                                    if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                        && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                        dtResult2.Rows.Remove(dr);
                                }
                                if (eo != null) eo.UpdateProgress(32);
                                // Step 32 and the commit close the zero pass.
                                dtResult2.AcceptChanges();
                            }
                            else
                            {
                                // Reached only with YTD shown, so this inner test is false and the
                                // block just commits the table.
                                if (chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                                    {
                                        newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                        if (dtResult2.Columns.Contains("BASIC SALARY_(BASIC)")) newSalary = Double.Parse(dr["BASIC SALARY_(BASIC)"].ToString());
                                        if (dtResult2.Columns.Contains("GROSS WAGES_(GROSS_WAGE)")) grossAmt = Double.Parse(dr["GROSS WAGES_(GROSS_WAGE)"].ToString());
                                        if (dtResult2.Columns.Contains("NETT WAGES_(NETT_WAGE)")) nettAmt = Double.Parse(dr["NETT WAGES_(NETT_WAGE)"].ToString());
                                        if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) itemAllow = Double.Parse(dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString());
                                        if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) itemDeduct = Double.Parse(dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString());
                                        if (dtResult2.Columns.Contains("FWL_(FWL)")) fwl = Double.Parse(dr["FWL_(FWL)"].ToString());
                                        if (dtResult2.Columns.Contains("SDF_(SDF)")) sdf = Double.Parse(dr["SDF_(SDF)"].ToString());
                                        if (dtResult2.Columns.Contains("TOTAL CPF_(TOTAL_CPF)")) total_CPF = Double.Parse(dr["TOTAL CPF_(TOTAL_CPF)"].ToString());
                                        if (dtResult2.Columns.Contains("CPF WAGES_(CPF_WAGE)")) total_cpf_wage = Double.Parse(dr["CPF WAGES_(CPF_WAGE)"].ToString());

                                        if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                            && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                            dtResult2.Rows.Remove(dr);
                                    }
                                }
                                if (eo != null) eo.UpdateProgress(33);
                                // The commit runs on this path whether or not any rows were
                                // removed.
                                dtResult2.AcceptChanges();
                            }

                            #endregion

                            // Column shaping runs only when rows remain. With none left, the raw
                            // underscore names survive, which is why later lookups accept both JOB
                            // GRADE and JOB_GRADE and both COMPANY and COMPANYCODE.
                            if (dtResult2.Rows.Count > 0)
                            {
                                if (eo != null) eo.UpdateProgress(34);
                                // The employee count columns are dropped here, after the YTD
                                // filter has already used them.
                                if (dtResult2.Columns.Contains("Employee Count_(Employee Count)")) dtResult2.Columns.Remove("Employee Count_(Employee Count)");
                                if (dtResult2.Columns.Contains("YTD_Employee Count_(Employee Count)")) dtResult2.Columns.Remove("YTD_Employee Count_(Employee Count)");


                                /* Add Allowance & Frequency Columns */
                                adpPayhis.AddAllowanceFrequencyColumns(dataSet, ref dtResult2, RadioBtnDepartment.Checked, RadioBtnCostCentre.Checked,
                                    chkShowYTD.Checked, RadioBtnCompany.Checked, RadioButtonPrintAll.Checked, rep_type);

                                /*Allocate Sub Total amount & employee count detailed option*/
                                if (RadioBtnDepartmentDetailed.Checked || RadioBtnCostCentreDetailed.Checked)
                                {
                                    // For the detailed groupings, the department or cost-centre
                                    // codes present in the rows, sorted by that code and
                                    // de-duplicated, are handed to ComputeSubTotal with periods
                                    // and itemPayhis.
                                    List<string> listAscendingOrder = new List<string>();
                                    // Department detail uses the DEPARTMENT column; cost-centre
                                    // detail uses COSTCENTER. Field<string> expects string values
                                    // in these columns.
                                    if (RadioBtnDepartmentDetailed.Checked)
                                        listAscendingOrder = (from table in (from x in dtResult2.AsEnumerable()
                                                                             orderby x["DEPARTMENT"]
                                                                             select x)
                                                              select table.Field<string>("DEPARTMENT")).Distinct().ToList();
                                    else if (RadioBtnCostCentreDetailed.Checked)
                                        listAscendingOrder = (from table in (from x in dtResult2.AsEnumerable()
                                                                             orderby x["COSTCENTER"]
                                                                             select x)
                                                              select table.Field<string>("COSTCENTER")).Distinct().ToList();
                                    // dtResult2 is passed by reference, so the subtotals end up in
                                    // the same table that the grand total step and the filters
                                    // below work on.
                                    adpPayhis.ComputeSubTotal(ref dtResult2, itemPayhis, periods, listAscendingOrder);

                                }

                                /*Allocate Grand total amount*/
                                if (chkInclGrandTotal.Checked)
                                    adpPayhis.ComputeGrandTotal(ref dtResult2, periods, itemPayhis);

                                #region REMOVE 0 POSTING ON COMPUTE GRAND TOTAL
                                // A second zero check runs after the subtotals and grand total are
                                // added. Blank or whitespace cells are read as 0, because
                                // Double.Parse cannot parse an empty string, so rows with empty
                                // measures count as zero rows.
                                if (eo != null) eo.UpdateProgress(35);
                                // The same condition as the first pass, so this second pass also
                                // runs only when YTD is not shown.
                                if ((RadioBtnEmployee.Checked || RadioBtnDepartmentDetailed.Checked || RadioBtnCostCentreDetailed.Checked) && chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                                    {
                                        newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                        // Trimming comes before the empty test, so a cell holding
                                        // only spaces is also read as 0.
                                        if (dtResult2.Columns.Contains("BASIC SALARY_(BASIC)")) newSalary = Double.Parse((dr["BASIC SALARY_(BASIC)"].ToString().Trim() == string.Empty) ? "0" : dr["BASIC SALARY_(BASIC)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("GROSS WAGES_(GROSS_WAGE)")) grossAmt = Double.Parse((dr["GROSS WAGES_(GROSS_WAGE)"].ToString().Trim() == string.Empty) ? "0" : dr["GROSS WAGES_(GROSS_WAGE)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("NETT WAGES_(NETT_WAGE)")) nettAmt = Double.Parse((dr["NETT WAGES_(NETT_WAGE)"].ToString().Trim() == string.Empty) ? "0" : dr["NETT WAGES_(NETT_WAGE)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) itemAllow = Double.Parse((dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString().Trim() == string.Empty) ? "0" : dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) itemDeduct = Double.Parse((dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString().Trim() == string.Empty) ? "0" : dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("FWL_(FWL)")) fwl = Double.Parse((dr["FWL_(FWL)"].ToString().Trim() == string.Empty) ? "0" : dr["FWL_(FWL)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("SDF_(SDF)")) sdf = Double.Parse((dr["SDF_(SDF)"].ToString().Trim() == string.Empty) ? "0" : dr["SDF_(SDF)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("TOTAL CPF_(TOTAL_CPF)")) total_CPF = Double.Parse((dr["TOTAL CPF_(TOTAL_CPF)"].ToString().Trim() == string.Empty) ? "0" : dr["TOTAL CPF_(TOTAL_CPF)"].ToString().Trim());
                                        if (dtResult2.Columns.Contains("CPF WAGES_(CPF_WAGE)")) total_cpf_wage = Double.Parse((dr["CPF WAGES_(CPF_WAGE)"].ToString().Trim() == string.Empty) ? "0" : dr["CPF WAGES_(CPF_WAGE)"].ToString().Trim());
                                        if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                            && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                            dtResult2.Rows.Remove(dr);
                                    }
                                    // The second commit covers the rows dropped in this pass.
                                    dtResult2.AcceptChanges();
                                }
                                #endregion

                                // The total allowance and deduction columns were needed only for
                                // the zero tests and are dropped before the headers are shaped.
                                if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) dtResult2.Columns.Remove("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)");
                                if (dtResult2.Columns.Contains("YTD_TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) dtResult2.Columns.Remove("YTD_TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)");
                                if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) dtResult2.Columns.Remove("TOTAL DEDUCTION_(TOTAL_DEDUCTION)");
                                if (dtResult2.Columns.Contains("YTD_TOTAL_DEDUCTION_(TOTAL_DEDUCTION)")) dtResult2.Columns.Remove("YTD_TOTAL_DEDUCTION_(TOTAL_DEDUCTION)");

                                #region SHOW ALLOW/DEDUCT/CODE

                                // Without codes in the headers, BASIC SALARY_(BASIC) becomes BASIC
                                // SALARY. If a column already carries the shorter name, the two
                                // could not be told apart, so the user is warned and nothing is
                                // generated. Renaming inside the foreach is allowed because only
                                // the name changes, not the collection.
                                if (chkShowAllowCode.Checked == false)
                                {
                                    foreach (DataColumn dc in dtResult2.Columns)
                                    {
                                        // The "_(" marker separates a description from its code;
                                        // columns without it keep their names.
                                        if (dc.ColumnName.Contains("_("))
                                        {
                                            // The duplicate test runs before each rename, so a
                                            // clash with a column already shortened earlier in the
                                            // loop is caught too.
                                            if (dtResult2.Columns.Contains(dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("))))
                                            {
                                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.");
                                                return;
                                            }

                                            // Everything from the marker onward is cut off,
                                            // including the code and the closing bracket.
                                            dc.ColumnName = dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("));
                                        }
                                    }
                                }
                                #endregion
                                if (eo != null) eo.UpdateProgress(36);
                                // Every underscore becomes a space, so EMP_NO becomes EMP NO and
                                // BASIC SALARY_(BASIC) becomes BASIC SALARY (BASIC); every later
                                // lookup uses the spaced names.
                                foreach (DataColumn dc in dtResult2.Columns)
                                    dc.ColumnName = dc.ColumnName.Replace('_', ' ');

                                #region Rename
                                // These renames turn the remaining technical names into report
                                // headers, for example COSTCENTER to COSTCENTRE and
                                // TERMINATIONDATE to TERMINATION DATE; they must run after the
                                // underscore replacement because they match the spaced names.
                                foreach (DataColumn dc in dtResult2.Columns)
                                {
                                    if (dc.ColumnName == "COMPANYCODE")
                                    {
                                        // Each branch fires only on an exact match, so the Replace
                                        // swaps the whole name and never part of a longer header.
                                        dc.ColumnName = dtResult2.Columns["COMPANYCODE"].ColumnName
                                            .Replace("COMPANYCODE", "COMPANY");
                                    }
                                    else if (dc.ColumnName == "COMPANYNAME")
                                    {
                                        // COMPANYNAME gets the spaced header COMPANY DESC.
                                        dc.ColumnName = dtResult2.Columns["COMPANYNAME"].ColumnName
                                            .Replace("COMPANYNAME", "COMPANY DESC");
                                    }
                                    else if (dc.ColumnName == "NEW SALARY")
                                    {
                                        // NEW SALARY has already lost its underscore and is shown
                                        // as FULL BASIC, the name the ordering steps below look
                                        // for.
                                        dc.ColumnName = dtResult2.Columns["NEW SALARY"].ColumnName
                                            .Replace("NEW SALARY", "FULL BASIC");
                                    }
                                    else if (dc.ColumnName == "TERMINATIONDATE")
                                    {
                                        // The spaced TERMINATION DATE is the name the company move
                                        // below depends on.
                                        dc.ColumnName = dtResult2.Columns["TERMINATIONDATE"].ColumnName
                                            .Replace("TERMINATIONDATE", "TERMINATION DATE");
                                    }
                                    else if (dc.ColumnName == "CATEGORY CODE")
                                        dc.ColumnName = dtResult2.Columns["CATEGORY CODE"].ColumnName
                                            .Replace("CATEGORY CODE", "CATEGORY");
                                    else if (dc.ColumnName == "CATEGORY DESCRIPTION")
                                        dc.ColumnName = dtResult2.Columns["CATEGORY DESCRIPTION"].ColumnName
                                            .Replace("CATEGORY DESCRIPTION", "CATEGORY DESC");
                                    else if (dc.ColumnName == "OCCUPATION CODE")
                                        dc.ColumnName = dtResult2.Columns["OCCUPATION CODE"].ColumnName
                                            .Replace("OCCUPATION CODE", "OCCUPATION");
                                    else if (dc.ColumnName == "OCCUPATION DESCRIPTION")
                                        dc.ColumnName = dtResult2.Columns["OCCUPATION DESCRIPTION"].ColumnName
                                            .Replace("OCCUPATION DESCRIPTION", "OCCUPATION DESC");
                                    else if (dc.ColumnName == "COSTCENTER")
                                        dc.ColumnName = dtResult2.Columns["COSTCENTER"].ColumnName
                                            .Replace("COSTCENTER", "COSTCENTRE");
                                    else if (dc.ColumnName == "COSTCENTER DESC")
                                        dc.ColumnName = dtResult2.Columns["COSTCENTER DESC"].ColumnName
                                            .Replace("COSTCENTER DESC", "COSTCENTRE DESC");
                                }
                                #endregion
                                if (eo != null) eo.UpdateProgress(37);
                                #region MOVE COMPANY COLUMN BELOW TERMINATION
                                // COMPANY should sit right after TERMINATION DATE; both lookups
                                // need the renamed headers, so this step must follow the renames.
                                int tdOrdinal = dtResult2.Columns["TERMINATION DATE"].Ordinal;
                                int comOrdinal = dtResult2.Columns["COMPANY"].Ordinal;
                                // Nothing moves when COMPANY is already next to the termination
                                // column.
                                if (comOrdinal != tdOrdinal + 1)
                                {
                                    // Each pass sends the column just after the termination date
                                    // further right, which shifts COMPANY one place to the left,
                                    // until COMPANY reaches that position.
                                    for (int i = tdOrdinal + 1; i < dtResult2.Columns["COMPANY"].Ordinal; i += 1)
                                    {
                                        // With YTD shown, the displaced columns are placed just
                                        // before the YTD block rather than near the end of the
                                        // table.
                                        if (chkShowYTD.Checked)
                                        {
                                            // The target starts at three before the end of the
                                            // table when rows exist, or 0 when none do, and
                                            // becomes two before the first column whose name
                                            // contains YTD when one exists.
                                            int endYTD = (dtResult2 != null && dtResult2.Rows.Count > 0) ? dtResult2.Columns.Count - 3 : 0;
                                            // FirstOrDefault returns null when no header contains
                                            // YTD, which keeps the fallback target.
                                            DataColumn dc = dtResult2.Columns.Cast<DataColumn>()
                                            .Where(column => column.ColumnName.Contains("YTD")).FirstOrDefault();
                                            if (dc != null)
                                                endYTD = dc.Ordinal - 2;
                                            // endYTD is recomputed at the start of every pass, so
                                            // each displaced column gets the target computed for
                                            // that pass.
                                            dtResult2.Columns[i].SetOrdinal(endYTD);
                                            endYTD += 1;
                                        }
                                        else
                                            dtResult2.Columns[i].SetOrdinal(dtResult2.Columns.Count - 5);
                                        // Undoing the loop's increment keeps i on the same
                                        // position, which now holds the next column. With the
                                        // termination date at 5 and COMPANY at 8, the columns at 6
                                        // and 7 move right and COMPANY ends at 6, provided each
                                        // target lies beyond COMPANY.
                                        i -= 1;
                                    }
                                }
                                #endregion
                                #region MOVE SELARY+FULL_BASIC
                                // Header names differ by the allowance-code option, so both
                                // spellings are handled: with codes the bracketed form, without
                                // them the bare name.
                                if (chkShowAllowCode.Checked)
                                {
                                    // Nothing moves unless both the basic salary and the full
                                    // basic columns exist.
                                    if (dtResult2.Columns.Contains("BASIC SALARY (BASIC)"))
                                    {
                                        int basSalOrdinal = dtResult2.Columns["BASIC SALARY (BASIC)"].Ordinal;
                                        if (dtResult2.Columns.Contains("FULL BASIC (FULL BASIC)"))
                                        {
                                            // SetOrdinal to basic salary's position puts FULL
                                            // BASIC directly before BASIC SALARY when it starts to
                                            // its right; if it starts to its left, it lands just
                                            // after.
                                            dtResult2.Columns["FULL BASIC (FULL BASIC)"].SetOrdinal(basSalOrdinal);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without codes the same move uses the bare headers.
                                    if (dtResult2.Columns.Contains("BASIC SALARY"))
                                    {
                                        int basSalOrdinal = dtResult2.Columns["BASIC SALARY"].Ordinal;
                                        if (dtResult2.Columns.Contains("FULL BASIC"))
                                        {
                                            dtResult2.Columns["FULL BASIC"].SetOrdinal(basSalOrdinal);
                                        }
                                    }
                                }
                                #endregion
                                #region MOVE CPF+EARNED_WAGE
                                // The four ordinary and additional wage CPF columns are moved
                                // after the earned CPF wages column, and only when all four and
                                // that column exist.
                                if (chkShowAllowCode.Checked)
                                {
                                    // Every column is checked up front, so a partial set leaves
                                    // the order untouched instead of failing partway through.
                                    if (dtResult2.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)") && dtResult2.Columns.Contains("OWCPFEMPER (OWCPFEMPER)") && dtResult2.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)") && dtResult2.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                                    {
                                        if (dtResult2.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                        {
                                            int earnedCPFOrdinal = dtResult2.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                            // Each target is one further along, so when the four
                                            // start to the right of the earned wages column they
                                            // land in the order OW employee, OW employer, AW
                                            // employee, AW employer.
                                            dtResult2.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult2.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult2.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult2.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                                else
                                {
                                    // The bare-name version of the same move, used when codes are
                                    // hidden.
                                    if (dtResult2.Columns.Contains("OWCPFEMPEE") && dtResult2.Columns.Contains("OWCPFEMPER") && dtResult2.Columns.Contains("AWCPFEMPEE") && dtResult2.Columns.Contains("AWCPFEMPER"))
                                    {
                                        if (dtResult2.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                        {
                                            int earnedCPFOrdinal = dtResult2.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                            dtResult2.Columns["OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult2.Columns["OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult2.Columns["AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult2.Columns["AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                                #endregion

                                #region MOVE OT
                                //OTWAGE
                                if (chkShowAllowCode.Checked)
                                {
                                    // OTWAGE is placed right after TOTAL OT when both exist.
                                    if (dtResult2.Columns.Contains("OTWAGE (OTWAGE)"))
                                    {
                                        if (dtResult2.Columns.Contains("TOTAL OT (TOTAL OT)"))
                                        {
                                            int total_OT = dtResult2.Columns["TOTAL OT (TOTAL OT)"].Ordinal;
                                            // As with the other moves, placing it at TOTAL OT's
                                            // position plus one assumes OTWAGE starts to the right
                                            // of TOTAL OT.
                                            dtResult2.Columns["OTWAGE (OTWAGE)"].SetOrdinal(total_OT + 1);
                                        }
                                    }
                                }
                                else
                                {
                                    if (dtResult2.Columns.Contains("OTWAGE"))
                                    {
                                        if (dtResult2.Columns.Contains("TOTAL OT"))
                                        {
                                            int total_OT = dtResult2.Columns["TOTAL OT"].Ordinal;
                                            dtResult2.Columns["OTWAGE"].SetOrdinal(total_OT + 1);
                                        }
                                    }
                                }
                                #endregion

                                #region MOVE YTD SELARY+ YTD FULL_BASIC
                                // The YTD counterparts get the same basic salary and CPF
                                // arrangement, and only when YTD is shown.
                                if (chkShowAllowCode.Checked)
                                {
                                    if (chkShowYTD.Checked)
                                    {
                                        // The YTD full basic column is moved beside YTD basic
                                        // salary in the same way as the period columns.
                                        if (dtResult2.Columns.Contains("YTD BASIC SALARY (BASIC)"))
                                        {
                                            int ytd_basSalOrdinal = dtResult2.Columns["YTD BASIC SALARY (BASIC)"].Ordinal;
                                            if (dtResult2.Columns.Contains("YTD FULL BASIC (FULL BASIC)"))
                                            {
                                                dtResult2.Columns["YTD FULL BASIC (FULL BASIC)"].SetOrdinal(ytd_basSalOrdinal);
                                            }
                                        }
                                        // YTD CPF columns follow the YTD earned CPF wages column,
                                        // again only when all five exist.
                                        if (dtResult2.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)") && dtResult2.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)") && dtResult2.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)") && dtResult2.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                        {
                                            if (dtResult2.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                            {
                                                int earnedCPFOrdinal = dtResult2.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                                dtResult2.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                                dtResult2.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                                dtResult2.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                                dtResult2.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Bare YTD header names are used when allowance codes are
                                    // hidden.
                                    if (chkShowYTD.Checked)
                                    {
                                        if (dtResult2.Columns.Contains("YTD BASIC SALARY"))
                                        {
                                            int ytd_basSalOrdinal = dtResult2.Columns["YTD BASIC SALARY"].Ordinal;
                                            if (dtResult2.Columns.Contains("YTD FULL BASIC"))
                                            {
                                                dtResult2.Columns["YTD FULL BASIC"].SetOrdinal(ytd_basSalOrdinal);
                                            }
                                        }
                                        if (dtResult2.Columns.Contains("YTD OWCPFEMPEE") && dtResult2.Columns.Contains("YTD OWCPFEMPER") && dtResult2.Columns.Contains("YTD AWCPFEMPEE") && dtResult2.Columns.Contains("YTD AWCPFEMPER"))
                                        {
                                            if (dtResult2.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                            {
                                                int earnedCPFOrdinal = dtResult2.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                                dtResult2.Columns["YTD OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                                dtResult2.Columns["YTD OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                                dtResult2.Columns["YTD AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                                dtResult2.Columns["YTD AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                            }
                                        }
                                    }
                                }
                                #endregion
                                if (eo != null) eo.UpdateProgress(38);
                                // The bank, cash and cheque columns are repositioned last, after
                                // every other move, so that later moves do not shift them.
                                ChangeBankCashCheqOrdinal(ref dtResult2);
                            }
                            // DIVISION is found by the same name with or without the shaping
                            // above, while the job grade column may be spaced or not, hence the ??
                            // fallback on the next line.
                            int columnStart = dtResult2.Columns["DIVISION"].Ordinal;
                            // Job grade is moved next to division only without descriptions; with
                            // descriptions the earlier layout already placed it.
                            if (chkShowDesc.Checked == false)
                                (dtResult2.Columns["JOB GRADE"] ?? dtResult2.Columns["JOB_GRADE"]).SetOrdinal(columnStart + 1);

                            // Singapore reports also place the employer CPF account column beside
                            // the company column.
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                // companyOrdinal stays 0 if neither company header exists, which
                                // puts the account column near the start.
                                int companyOrdinal = 0;

                                // COMPANY exists once the renames ran; COMPANYCODE is the raw name
                                // left when no rows remained.
                                if (dtResult2.Columns.Contains("COMPANY")) companyOrdinal = dtResult2.Columns["COMPANY"].Ordinal;
                                else if (dtResult2.Columns.Contains("COMPANYCODE")) companyOrdinal = dtResult2.Columns["COMPANYCODE"].Ordinal;

                                // Without descriptions the account goes right after the company
                                // code; with descriptions it goes one further, after the company
                                // description.
                                if (chkShowDesc.Checked == false)
                                {
                                    (dtResult2.Columns["EMPLOYER CPF AC"] ?? dtResult2.Columns["EMPLOYER_CPF_AC"]).SetOrdinal(companyOrdinal + 1);
                                }
                                else
                                {
                                    // The underscore spelling remains only when the shaping was
                                    // skipped, so both spellings are tried.
                                    if (dtResult2.Columns.Contains("EMPLOYER_CPF_AC"))
                                        dtResult2.Columns["EMPLOYER_CPF_AC"].SetOrdinal(companyOrdinal + 2);
                                    else
                                        dtResult2.Columns["EMPLOYER CPF AC"].SetOrdinal(companyOrdinal + 2);
                                }


                            }


                            // The finished table, named Results by the join, joins the DataSet
                            // that goes to the generator.
                            dataSet.Tables.Add(dtResult2);
                        }

                        else if (RadioBtnDepartment.Checked)//department summary
                        {
                            // Department summary: one row per department, keyed on DEPARTMENT,
                            // built from both pay tables.
                            strXMLTag1 = "DEPARTMENT";
                            xmlData.Add(dataSet.Tables["PAYTABLE"]);
                            xmlData.Add(dataSet.Tables["PAYTABLE2"]);

                            if (eo != null) eo.UpdateProgress(39);
                            // The same copy-and-merge as the employee layout, so the DataSet's own
                            // pay tables stay untouched.
                            DataTable dtPAYTABLE = dataSet.Tables["PAYTABLE"].Copy();
                            dtPAYTABLE.Merge(dataSet.Tables["PAYTABLE2"]);
                            if (eo != null) eo.UpdateProgress(40);
                            // This exclusion list also removes employee and cost-centre fields,
                            // CPF split columns and company fields, leaving department-level pay
                            // columns for the transposer.
                            List<string> colExclude = new List<string> { "ID", "CPF", "TAX", "TAMOUNT", "IDSORT", 
                                "TRANSTYPE", "PAYCODE_SORT", "INTSORT", "EMP_NO","NEW_SALARY",
                                "OWCPFEMPEE", "OWCPFEMPER", "AWCPFEMPEE", "AWCPFEMPER", "COSTCENTER","COMPANY","COMPANYCODE","COMPANYDESC","COSTCENTERCODE",
                                "COSTCENTERDESC",
                                "CATEGORY_CODE","CATEGORY_DESCRIPTION","OCCUPATION_CODE","OCCUPATION_DESCRIPTION"
                            };
                            // The Malaysia and Indonesia exclusions apply to every grouping.
                            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                                colExclude.AddRange(new string[] { "EARNED CPF ORDINARY WAGES", "EARNED CPF WAGES (OW + AW)" });

                            // This call names its result Results, keys it on DEPARTMENT and passes
                            // false for the remark flag; it is not given the connection.
                            dtResult = adpPayhis.GenerateTransposedTable(dtPAYTABLE, "Results", strXMLTag1, colExclude, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(),
                                ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, false);

                            if (eo != null) eo.UpdateProgress(41);
                            #region SHOW ALLOW/DEDUCT/CODE
                            // Codes are stripped from the headers with the same duplicate check as
                            // the employee layout; here it runs before the underscore replacement,
                            // on the raw transposed names.
                            if (chkShowAllowCode.Checked == false)
                            {
                                foreach (DataColumn dc in dtResult.Columns)
                                {
                                    if (dc.ColumnName.Contains("_("))
                                    {
                                        // A description clash stops the report with a warning
                                        // before any data is loaded for bank amounts.
                                        if (dtResult.Columns.Contains(dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("))))
                                        {
                                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.");
                                            return;
                                        }
                                        dc.ColumnName = dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("));
                                    }
                                }
                            }
                            #endregion
                            if (eo != null) eo.UpdateProgress(42);
                            #region Rename
                            // After this loop every underscore in the headers is a space, which
                            // the later lookups such as YTD Employee Count rely on.
                            foreach (DataColumn dc in dtResult.Columns)
                            {
                                dc.ColumnName = dc.ColumnName.Replace('_', ' ');

                            }
                            #endregion
                            #region RE-COUNST ,FORCE NEW COLUMNS

                            // A DESCRIPTION column is added and moved to the second position,
                            // right after the key column.
                            DataColumn dtcDepartmentDesc = dtResult.Columns.Add("DESCRIPTION", typeof(string));
                            // SetOrdinal(1) assumes the key column is first in the transposed
                            // table.
                            dtcDepartmentDesc.SetOrdinal(1);
                            if (eo != null) eo.UpdateProgress(43);
                            foreach (DataRow dr in dtResult.Rows)
                            {
                                // Each row copies its department description into DESCRIPTION and
                                // replaces the key value with the trimmed department code.
                                dr["DESCRIPTION"] = dr["DEPARTMENTDESC"].ToString().Trim();
                                // Overwriting the key with DEPARTMENTCODE is what makes the key
                                // column hold codes before the source columns are removed below.
                                dr[strXMLTag1] = dr["DEPARTMENTCODE"].ToString().Trim();
                            }
                            if (eo != null) eo.UpdateProgress(44);
                            // The source code and description columns are removed once their
                            // values have been copied, so the report shows them only as DEPARTMENT
                            // and DESCRIPTION.
                            dtResult.Columns.Remove("DEPARTMENTCODE");
                            dtResult.Columns.Remove("DEPARTMENTDESC");
                            #endregion
                            #region MOVE CPF+EARNED_WAGE
                            // The CPF grouping move uses the same rules as the employee layout,
                            // working on dtResult before the bank amounts are added.
                            if (chkShowAllowCode.Checked)
                            {
                                if (dtResult.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)") && dtResult.Columns.Contains("OWCPFEMPER (OWCPFEMPER)") && dtResult.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)") && dtResult.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                                {
                                    if (dtResult.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                    {
                                        int earnedCPFOrdinal = dtResult.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                        dtResult.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                        dtResult.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                        dtResult.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                        dtResult.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                    }
                                }
                            }
                            else
                            {
                                if (dtResult.Columns.Contains("OWCPFEMPEE") && dtResult.Columns.Contains("OWCPFEMPER") && dtResult.Columns.Contains("AWCPFEMPEE") && dtResult.Columns.Contains("AWCPFEMPER"))
                                {
                                    if (dtResult.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                    {
                                        int earnedCPFOrdinal = dtResult.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                        dtResult.Columns["OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                        dtResult.Columns["OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                        dtResult.Columns["AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                        dtResult.Columns["AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                    }
                                }
                            }
                            #endregion
                            #region MOVE YTD CPF+EARNED_WAGE
                            // The YTD CPF move runs only when YTD is shown, using the header
                            // spelling chosen by the allowance-code option.
                            if (chkShowAllowCode.Checked)
                            {
                                if (chkShowYTD.Checked)
                                {
                                    if (dtResult.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)") && dtResult.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)") && dtResult.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)") && dtResult.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                    {
                                        if (dtResult.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                        {
                                            int earnedCPFOrdinal = dtResult.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                            dtResult.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (chkShowYTD.Checked)
                                {
                                    if (dtResult.Columns.Contains("YTD OWCPFEMPEE") && dtResult.Columns.Contains("YTD OWCPFEMPER") && dtResult.Columns.Contains("YTD AWCPFEMPEE") && dtResult.Columns.Contains("YTD AWCPFEMPER"))
                                    {
                                        if (dtResult.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                        {
                                            int earnedCPFOrdinal = dtResult.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                            dtResult.Columns["YTD OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult.Columns["YTD OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult.Columns["YTD AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult.Columns["YTD AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                            }
                            #endregion
                            if (eo != null) eo.UpdateProgress(45);
                            // itemPayhis is filled with the DEPARTMENT key field before the bank
                            // loader and the grand total use it.
                            itemPayhis.Cycle = strCycle;
                            itemPayhis.Printby = sPrintby;
                            itemPayhis.fieldname = strXMLTag1;
                            itemPayhis.MultiCurrency = ddlCurrency.SelectedValue.ToString().Trim();
                            itemPayhis.Company = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                            XQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                            UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>() { {"EMPLOYEE.COMPANY_CODE", 
                                    "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} });

                            // Bank, cash and cheque amounts are added on their own connection,
                            // with the timeout set to zero.
                            base.OpenDB();
                            DbConn.Timeout = 0;
                            // dtResult is passed by reference and may be replaced by the loader,
                            // so the sort below reads whatever table comes back.
                            adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtResult, XQuery, UQuery, chkShowYTD.Checked, eo);

                            base.CloseDB();

                            if (eo != null) eo.UpdateProgress(46);
                            // Bank columns are positioned before sorting, and ToTable keeps that
                            // column order.
                            ChangeBankCashCheqOrdinal(ref dtResult);

                            #region   ORDER BY FIELDNAME in ASC

                            // Sorting goes through the default view and ToTable, because DataTable
                            // rows cannot be reordered in place.
                            DataView dtViewSort = dtResult.DefaultView;
                            // The sort expression is the key column name, so departments come out
                            // in ascending code order.
                            dtViewSort.Sort = strXMLTag1 + " ASC";
                            // The sorted copy is explicitly named Results so that the lookup by
                            // name at the end of the branch finds it.
                            DataTable dtSorted = dtViewSort.ToTable("Results");

                            #endregion
                            #region REMOVE 0 POSTING
                            // With YTD shown, departments whose YTD employee count parses to 0 are
                            // dropped; the header now has spaces because of the earlier rename.
                            if (chkShowYTD.Checked)
                            {
                                foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                {
                                    // The column check sits inside the loop, so a table without
                                    // that column keeps all its rows.
                                    if (dtSorted.Columns.Contains("YTD Employee Count"))
                                    {
                                        // Every row must hold a parseable number in the YTD count
                                        // column.
                                        if (Double.Parse(dr["YTD Employee Count"].ToString()) == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }
                            // The commit runs whether or not YTD is shown.
                            dtSorted.AcceptChanges();
                            #endregion
                            if (eo != null) eo.UpdateProgress(47);
                            /* Add Allowance & Frequency Columns */
                            adpPayhis.AddAllowanceFrequencyColumns(dataSet, ref dtSorted, RadioBtnDepartment.Checked, RadioBtnCostCentre.Checked,
                                chkShowYTD.Checked, RadioBtnCompany.Checked, RadioButtonPrintAll.Checked, rep_type);
                            /*Allocate Grand total amount*/
                            if (chkInclGrandTotal.Checked)
                                adpPayhis.ComputeGrandTotal(ref dtSorted, periods, itemPayhis);


                            #region MOVE SELARY+FULL_BASIC
                            // Although the region heading speaks of salary and full basic, this
                            // block drops all-zero rows, reading bracketed headers when codes are
                            // shown and bare headers otherwise.
                            if (chkShowAllowCode.Checked)
                            {
                                // These accumulators use the bracketed header names, which exist
                                // only when codes were kept.
                                double newSalary = 0, grossAmt = 0, nettAmt = 0, itemAllow = 0, itemDeduct = 0, fwl = 0, sdf = 0, total_CPF = 0, total_cpf_wage = 0;
                                if (chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                    {
                                        newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                        // Header names here are the spaced forms, such as GROSS
                                        // WAGES (GROSS WAGE), because the underscore replacement
                                        // already ran.
                                        if (dtSorted.Columns.Contains("BASIC SALARY (BASIC)")) newSalary = Double.Parse(dr["BASIC SALARY (BASIC)"].ToString());
                                        if (dtSorted.Columns.Contains("GROSS WAGES (GROSS WAGE)")) grossAmt = Double.Parse(dr["GROSS WAGES (GROSS WAGE)"].ToString());
                                        if (dtSorted.Columns.Contains("NETT WAGES (NETT WAGE)")) nettAmt = Double.Parse(dr["NETT WAGES (NETT WAGE)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) itemAllow = Double.Parse(dr["TOTAL ALLOWANCE (TOTAL ALLOWANCE)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)")) itemDeduct = Double.Parse(dr["TOTAL DEDUCTION (TOTAL DEDUCTION)"].ToString());
                                        if (dtSorted.Columns.Contains("FWL (FWL)")) fwl = Double.Parse(dr["FWL (FWL)"].ToString());
                                        if (dtSorted.Columns.Contains("SDF (SDF)")) sdf = Double.Parse(dr["SDF (SDF)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL CPF (TOTAL CPF)")) total_CPF = Double.Parse(dr["TOTAL CPF (TOTAL CPF)"].ToString());
                                        if (dtSorted.Columns.Contains("CPF WAGES (CPF WAGE)")) total_cpf_wage = Double.Parse(dr["CPF WAGES (CPF WAGE)"].ToString());

                                        // The zero test runs after the grand total has been added,
                                        // so any row in the table, including a total row, is
                                        // judged by the same nine values.
                                        if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                            && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }
                            else
                            {
                                // A second set of accumulators, with different names, serves the
                                // bare-header case when codes are hidden.
                                double BasicSalary = 0, GrossAmt = 0, NettAmt = 0, ItemAllow = 0, ItemDeduct = 0, FWL = 0, SDF = 0, TotalCPF = 0, TotalCpfWage = 0;

                                if (chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                    {
                                        BasicSalary = 0; GrossAmt = 0; NettAmt = 0; ItemAllow = 0; ItemDeduct = 0; FWL = 0; SDF = 0; TotalCPF = 0; TotalCpfWage = 0;
                                        // Bare headers are read here, such as BASIC SALARY and
                                        // GROSS WAGES.
                                        if (dtSorted.Columns.Contains("BASIC SALARY")) BasicSalary = Double.Parse(dr["BASIC SALARY"].ToString());
                                        if (dtSorted.Columns.Contains("GROSS WAGES")) GrossAmt = Double.Parse(dr["GROSS WAGES"].ToString());
                                        if (dtSorted.Columns.Contains("NETT WAGES")) NettAmt = Double.Parse(dr["NETT WAGES"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE")) ItemAllow = Double.Parse(dr["TOTAL ALLOWANCE"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION")) ItemDeduct = Double.Parse(dr["TOTAL DEDUCTION"].ToString());
                                        if (dtSorted.Columns.Contains("FWL")) FWL = Double.Parse(dr["FWL"].ToString());
                                        if (dtSorted.Columns.Contains("SDF")) SDF = Double.Parse(dr["SDF"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL CPF")) TotalCPF = Double.Parse(dr["TOTAL CPF"].ToString());
                                        if (dtSorted.Columns.Contains("CPF WAGES")) TotalCpfWage = Double.Parse(dr["CPF WAGES"].ToString());

                                        if (BasicSalary == 0 && GrossAmt == 0 && NettAmt == 0 && ItemAllow == 0 && ItemDeduct == 0
                                            && SDF == 0 && FWL == 0 && TotalCPF == 0 && TotalCpfWage == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }

                            }

                            // Both spellings of the allowance and deduction totals are removed,
                            // since only one of them exists depending on the allowance-code
                            // option.
                            if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) dtSorted.Columns.Remove("TOTAL ALLOWANCE (TOTAL ALLOWANCE)");
                            if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)");
                            if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)")) dtSorted.Columns.Remove("TOTAL DEDUCTION (TOTAL DEDUCTION)");
                            if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)")) dtSorted.Columns.Remove("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)");
                            //TOTAL ALLOWANCE
                            if (dtSorted.Columns.Contains("TOTAL ALLOWANCE")) dtSorted.Columns.Remove("TOTAL ALLOWANCE");
                            // Absent headers are skipped by the Contains tests, so running both
                            // sets of removals is harmless.
                            if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE")) dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE");
                            if (dtSorted.Columns.Contains("TOTAL DEDUCTION")) dtSorted.Columns.Remove("TOTAL DEDUCTION");
                            if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION")) dtSorted.Columns.Remove("YTD TOTAL DEDUCTION");

                            // The commit covers the row removals above.
                            dtSorted.AcceptChanges();
                            #endregion
                            // dtSorted is named Results, which is the table the final generation
                            // step looks for.
                            dataSet.Tables.Add(dtSorted);
                            if (eo != null) eo.UpdateProgress(48);
                        }

                        else if (RadioBtnCostCentre.Checked)
                        {
                            if (eo != null) eo.UpdateProgress(49);
                            // Cost-centre summary: one row per cost centre, keyed first on
                            // COSTCENTER and renamed to COSTCENTRE at the end.
                            strXMLTag1 = "COSTCENTER";
                            xmlData.Add(dataSet.Tables["PAYTABLE"]);
                            xmlData.Add(dataSet.Tables["PAYTABLE2"]);
                            // Generate Report                             
                            DataTable dtPAYTABLE = dataSet.Tables["PAYTABLE"].Copy();
                            // PAYTABLE2 is merged into a copy of PAYTABLE, leaving both source
                            // tables intact for the fallback list.
                            dtPAYTABLE.Merge(dataSet.Tables["PAYTABLE2"]);

                            #region CHANGE PAYCODE TO COLUMNS
                            // This list mirrors the department one but excludes department fields
                            // instead of cost-centre fields.
                            List<string> colExclude = new List<string> { "ID", "CPF", "TAX", "TAMOUNT", "IDSORT", 
                                "TRANSTYPE", "PAYCODE_SORT", "INTSORT", "EMP_NO","NEW_SALARY",
                                "OWCPFEMPEE", "OWCPFEMPER", "AWCPFEMPEE", "AWCPFEMPER", "DEPARTMENT","COMPANY","COMPANYCODE","COMPANYDESC","DEPARTMENTCODE",
                                "DEPARTMENTDESC",
                                "CATEGORY_CODE","CATEGORY_DESCRIPTION","OCCUPATION_CODE","OCCUPATION_DESCRIPTION"
                            };
                            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                                colExclude.AddRange(new string[] { "EARNED CPF ORDINARY WAGES", "EARNED CPF WAGES (OW + AW)" });

                            // The transposer is given null for the connection and receives eo,
                            // unlike the department call, which passes neither.
                            dtResult = adpPayhis.GenerateTransposedTable(dtPAYTABLE, "Results", strXMLTag1, colExclude, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(),
                                ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, false, null, eo);

                            #endregion
                            if (eo != null) eo.UpdateProgress(50);
                            #region SHOW ALLOW/DEDUCT/CODE
                            // The code stripping and its duplicate check match the department
                            // summary.
                            if (chkShowAllowCode.Checked == false)
                            {
                                foreach (DataColumn dc in dtResult.Columns)
                                {
                                    if (dc.ColumnName.Contains("_("))
                                    {
                                        // A clash between a shortened name and an existing header
                                        // ends the request with a warning.
                                        if (dtResult.Columns.Contains(dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("))))
                                        {
                                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.");
                                            return;
                                        }
                                        dc.ColumnName = dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("));
                                    }
                                }
                            }
                            #endregion
                            if (eo != null) eo.UpdateProgress(51);
                            #region Rename
                            // Underscores become spaces, so COSTCENTERCODE and COSTCENTERDESC,
                            // which contain none, are found unchanged below.
                            foreach (DataColumn dc in dtResult.Columns)
                            {
                                dc.ColumnName = dc.ColumnName.Replace('_', ' ');

                            }
                            #endregion

                            #region RE-COUNST ,FORCE NEW COLUMNS

                            // DESCRIPTION is inserted as the second column and filled from the
                            // cost-centre description.
                            DataColumn dtcCostCentreDesc = dtResult.Columns.Add("DESCRIPTION", typeof(string));
                            dtcCostCentreDesc.SetOrdinal(1);
                            if (eo != null) eo.UpdateProgress(52);
                            foreach (DataRow dr in dtResult.Rows)
                            {
                                // Each row's description and code come from the COSTCENTERDESC and
                                // COSTCENTERCODE columns, trimmed.
                                dr["DESCRIPTION"] = dr["COSTCENTERDESC"].ToString().Trim();
                                dr[strXMLTag1] = dr["COSTCENTERCODE"].ToString().Trim();
                            }
                            if (eo != null) eo.UpdateProgress(53);
                            // Once copied, the source code and description columns are removed.
                            dtResult.Columns.Remove("COSTCENTERCODE");
                            dtResult.Columns.Remove("COSTCENTERDESC");
                            #endregion

                            #region MOVE CPF+EARNED_WAGE
                            // CPF columns are grouped after earned CPF wages, with the header
                            // spelling chosen by the allowance-code option.
                            if (chkShowAllowCode.Checked)
                            {
                                if (dtResult.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)") && dtResult.Columns.Contains("OWCPFEMPER (OWCPFEMPER)") && dtResult.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)") && dtResult.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                                {
                                    if (dtResult.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                    {
                                        int earnedCPFOrdinal = dtResult.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                        dtResult.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                        dtResult.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                        dtResult.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                        dtResult.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                    }
                                }
                            }
                            else
                            {
                                if (dtResult.Columns.Contains("OWCPFEMPEE") && dtResult.Columns.Contains("OWCPFEMPER") && dtResult.Columns.Contains("AWCPFEMPEE") && dtResult.Columns.Contains("AWCPFEMPER"))
                                {
                                    if (dtResult.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                    {
                                        int earnedCPFOrdinal = dtResult.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                        dtResult.Columns["OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                        dtResult.Columns["OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                        dtResult.Columns["AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                        dtResult.Columns["AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                    }
                                }
                            }
                            #endregion
                            if (eo != null) eo.UpdateProgress(54);
                            #region MOVE YTD CPF+EARNED_WAGE
                            // YTD CPF columns are grouped only when YTD is shown.
                            if (chkShowAllowCode.Checked)
                            {
                                if (chkShowYTD.Checked)
                                {
                                    if (dtResult.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)") && dtResult.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)") && dtResult.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)") && dtResult.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                    {
                                        if (dtResult.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                        {
                                            int earnedCPFOrdinal = dtResult.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                            dtResult.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (chkShowYTD.Checked)
                                {
                                    if (dtResult.Columns.Contains("YTD OWCPFEMPEE") && dtResult.Columns.Contains("YTD OWCPFEMPER") && dtResult.Columns.Contains("YTD AWCPFEMPEE") && dtResult.Columns.Contains("YTD AWCPFEMPER"))
                                    {
                                        if (dtResult.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                        {
                                            int earnedCPFOrdinal = dtResult.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                            dtResult.Columns["YTD OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult.Columns["YTD OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult.Columns["YTD AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult.Columns["YTD AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                            }
                            #endregion
                            if (eo != null) eo.UpdateProgress(55);
                            // itemPayhis now carries COSTCENTER as its key field, since strXMLTag1
                            // still holds the unrenamed key.
                            itemPayhis.Cycle = strCycle;
                            itemPayhis.Printby = sPrintby;
                            itemPayhis.fieldname = strXMLTag1;
                            itemPayhis.MultiCurrency = ddlCurrency.SelectedValue.ToString().Trim();
                            itemPayhis.Company = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                            XQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                            UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>() { {"EMPLOYEE.COMPANY_CODE", 
                                    "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} }); ;

                            base.OpenDB();
                            DbConn.Timeout = 0;
                            // Bank amounts are merged into dtResult by reference on a freshly
                            // opened connection.
                            adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtResult, XQuery, UQuery, chkShowYTD.Checked, eo);

                            base.CloseDB();
                            if (eo != null) eo.UpdateProgress(56);
                            // Bank columns are positioned before the sorted copy is taken.
                            ChangeBankCashCheqOrdinal(ref dtResult);
                            #region   ORDER BY FIELDNAME in ASC

                            // Sorting by COSTCENTER happens before the rename, while the column
                            // still has that name.
                            DataView dtViewSort = dtResult.DefaultView;
                            dtViewSort.Sort = strXMLTag1 + " ASC";
                            // ToTable("Results") gives the sorted copy the name the final lookup
                            // depends on.
                            DataTable dtSorted = dtViewSort.ToTable("Results");

                            #endregion
                            #region REMOVE 0 POSTING
                            // Cost centres with a zero YTD employee count are removed when YTD is
                            // shown.
                            if (chkShowYTD.Checked)
                            {
                                foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                {
                                    if (dtSorted.Columns.Contains("YTD Employee Count"))
                                    {
                                        if (Double.Parse(dr["YTD Employee Count"].ToString()) == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }
                            // Changes are committed once after the YTD pass.
                            dtSorted.AcceptChanges();
                            #endregion
                            if (eo != null) eo.UpdateProgress(57);
                            /* Add Allowance & Frequency Columns */
                            adpPayhis.AddAllowanceFrequencyColumns(dataSet, ref dtSorted, RadioBtnDepartment.Checked, RadioBtnCostCentre.Checked,
                                chkShowYTD.Checked, RadioBtnCompany.Checked, RadioButtonPrintAll.Checked, rep_type);
                            /*Allocate Grand total amount*/
                            if (chkInclGrandTotal.Checked)
                                adpPayhis.ComputeGrandTotal(ref dtSorted, periods, itemPayhis);


                            #region MOVE SELARY+FULL_BASIC
                            // All-zero rows are dropped when YTD is not shown, using bracketed
                            // headers when codes are shown.
                            if (chkShowAllowCode.Checked)
                            {
                                double newSalary = 0, grossAmt = 0, nettAmt = 0, itemAllow = 0, itemDeduct = 0, fwl = 0, sdf = 0, total_CPF = 0, total_cpf_wage = 0;
                                if (chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                    {
                                        newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                        if (dtSorted.Columns.Contains("BASIC SALARY (BASIC)")) newSalary = Double.Parse(dr["BASIC SALARY (BASIC)"].ToString());
                                        if (dtSorted.Columns.Contains("GROSS WAGES (GROSS WAGE)")) grossAmt = Double.Parse(dr["GROSS WAGES (GROSS WAGE)"].ToString());
                                        if (dtSorted.Columns.Contains("NETT WAGES (NETT WAGE)")) nettAmt = Double.Parse(dr["NETT WAGES (NETT WAGE)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) itemAllow = Double.Parse(dr["TOTAL ALLOWANCE (TOTAL ALLOWANCE)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)")) itemDeduct = Double.Parse(dr["TOTAL DEDUCTION (TOTAL DEDUCTION)"].ToString());
                                        if (dtSorted.Columns.Contains("FWL (FWL)")) fwl = Double.Parse(dr["FWL (FWL)"].ToString());
                                        if (dtSorted.Columns.Contains("SDF (SDF)")) sdf = Double.Parse(dr["SDF (SDF)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL CPF (TOTAL CPF)")) total_CPF = Double.Parse(dr["TOTAL CPF (TOTAL CPF)"].ToString());
                                        if (dtSorted.Columns.Contains("CPF WAGES (CPF WAGE)")) total_cpf_wage = Double.Parse(dr["CPF WAGES (CPF WAGE)"].ToString());

                                        if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                            && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }
                            else
                            {
                                // The bare-header variant applies when allowance codes are hidden.
                                double BasicSalary = 0, GrossAmt = 0, NettAmt = 0, ItemAllow = 0, ItemDeduct = 0, FWL = 0, SDF = 0, TotalCPF = 0, TotalCpfWage = 0;

                                if (chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                    {
                                        BasicSalary = 0; GrossAmt = 0; NettAmt = 0; ItemAllow = 0; ItemDeduct = 0; FWL = 0; SDF = 0; TotalCPF = 0; TotalCpfWage = 0;
                                        if (dtSorted.Columns.Contains("BASIC SALARY")) BasicSalary = Double.Parse(dr["BASIC SALARY"].ToString());
                                        if (dtSorted.Columns.Contains("GROSS WAGES")) GrossAmt = Double.Parse(dr["GROSS WAGES"].ToString());
                                        if (dtSorted.Columns.Contains("NETT WAGES")) NettAmt = Double.Parse(dr["NETT WAGES"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE")) ItemAllow = Double.Parse(dr["TOTAL ALLOWANCE"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION")) ItemDeduct = Double.Parse(dr["TOTAL DEDUCTION"].ToString());
                                        if (dtSorted.Columns.Contains("FWL")) FWL = Double.Parse(dr["FWL"].ToString());
                                        if (dtSorted.Columns.Contains("SDF")) SDF = Double.Parse(dr["SDF"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL CPF")) TotalCPF = Double.Parse(dr["TOTAL CPF"].ToString());
                                        if (dtSorted.Columns.Contains("CPF WAGES")) TotalCpfWage = Double.Parse(dr["CPF WAGES"].ToString());

                                        if (BasicSalary == 0 && GrossAmt == 0 && NettAmt == 0 && ItemAllow == 0 && ItemDeduct == 0
                                            && SDF == 0 && FWL == 0 && TotalCPF == 0 && TotalCpfWage == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }

                            // Both header spellings of the allowance and deduction totals are
                            // removed, whichever exists.
                            if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) dtSorted.Columns.Remove("TOTAL ALLOWANCE (TOTAL ALLOWANCE)");
                            if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)");
                            if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)")) dtSorted.Columns.Remove("TOTAL DEDUCTION (TOTAL DEDUCTION)");
                            if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)")) dtSorted.Columns.Remove("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)");
                            //TOTAL ALLOWANCE
                            if (dtSorted.Columns.Contains("TOTAL ALLOWANCE")) dtSorted.Columns.Remove("TOTAL ALLOWANCE");
                            if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE")) dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE");
                            if (dtSorted.Columns.Contains("TOTAL DEDUCTION")) dtSorted.Columns.Remove("TOTAL DEDUCTION");
                            if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION")) dtSorted.Columns.Remove("YTD TOTAL DEDUCTION");
                            dtSorted.AcceptChanges();
                            #endregion

                            // The key column is renamed from COSTCENTER to COSTCENTRE only after
                            // sorting and filtering, which all used the old name.
                            foreach (DataColumn dc in dtSorted.Columns)
                            {
                                // Only the exact key header changes; no other header contains
                                // COSTCENTER after the earlier removals.
                                if (dc.ColumnName == "COSTCENTER")
                                    dc.ColumnName = dtSorted.Columns["COSTCENTER"].ColumnName
                                        .Replace("COSTCENTER", "COSTCENTRE");
                            }
                            // The key string is updated to match the renamed column, so the
                            // generator receives COSTCENTRE when Results has rows.
                            strXMLTag1 = "COSTCENTRE";
                            // The renamed, sorted table is added as Results.
                            dataSet.Tables.Add(dtSorted);

                        }
                        else if (RadioBtnCompany.Checked || RadioButtonPrintAll.Checked)
                        {
                            // Company and Print All produce one row per company, keyed on COMPANY.
                            strXMLTag1 = "COMPANY";
                            xmlData.Add(dataSet.Tables["PAYTABLE"]);
                            xmlData.Add(dataSet.Tables["PAYTABLE2"]);

                            // Generate Report                             
                            DataTable dtPAYTABLE = dataSet.Tables["PAYTABLE"].Copy();
                            // The merged copy of both pay tables is the transposer's input, while
                            // the originals stay in xmlData.
                            dtPAYTABLE.Merge(dataSet.Tables["PAYTABLE2"]);

                            #region CHANGE PAYCODE TO COLUMNS


                            // Department, cost-centre, category and occupation fields are
                            // excluded, so only company-level pay columns remain.
                            List<string> colExclude = new List<string> { "ID", "CPF", "TAX", "TAMOUNT", "IDSORT", 
                                "TRANSTYPE", "PAYCODE_SORT", "INTSORT", "EMP_NO","NEW_SALARY",
                                "OWCPFEMPEE", "OWCPFEMPER", "AWCPFEMPEE", "AWCPFEMPER", 
                                "COSTCENTER","DEPARTMENT",
                                "COSTCENTERCODE","DEPARTMENTCODE", 
                                "DEPARTMENTDESC",
                                "COSTCENTERDESC","CATEGORY_CODE","CATEGORY_DESCRIPTION","OCCUPATION_CODE","OCCUPATION_DESCRIPTION"
                            };
                            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                                colExclude.AddRange(new string[] { "EARNED CPF ORDINARY WAGES", "EARNED CPF WAGES (OW + AW)" });

                            // As with cost centres, the transposer gets null for the connection
                            // and receives eo.
                            dtResult = adpPayhis.GenerateTransposedTable(dtPAYTABLE, "Results", strXMLTag1, colExclude, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(),
                                ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, false, null, eo);
                            #endregion  

                            #region SHOW ALLOW/DEDUCT/CODE
                            // Headers lose their codes unless codes are requested, with the same
                            // duplicate check.
                            if (chkShowAllowCode.Checked == false)
                            {
                                foreach (DataColumn dc in dtResult.Columns)
                                {
                                    if (dc.ColumnName.Contains("_("))
                                    {
                                        if (dtResult.Columns.Contains(dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("))))
                                        {
                                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.");
                                            return;
                                        }
                                        dc.ColumnName = dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("));
                                    }
                                }
                            }
                            #endregion
                            #region Rename
                            // Underscores in headers become spaces.
                            foreach (DataColumn dc in dtResult.Columns)
                            {
                                dc.ColumnName = dc.ColumnName.Replace('_', ' ');

                            }
                            #endregion

                            #region RE-COUNST ,FORCE NEW COLUMNS

                            // DESCRIPTION is added in the second position and filled from
                            // COMPANYDESC.
                            DataColumn dtcCompanyDesc = dtResult.Columns.Add("DESCRIPTION", typeof(string));
                            dtcCompanyDesc.SetOrdinal(1);
                            foreach (DataRow dr in dtResult.Rows)
                            {
                                // The key column receives the trimmed company code and DESCRIPTION
                                // the trimmed company description.
                                dr["DESCRIPTION"] = dr["COMPANYDESC"].ToString().Trim();
                                dr[strXMLTag1] = dr["COMPANYCODE"].ToString().Trim();
                            }
                            // COMPANYCODE and COMPANYDESC are dropped once their values are
                            // copied.
                            dtResult.Columns.Remove("COMPANYCODE");
                            dtResult.Columns.Remove("COMPANYDESC");
                            #endregion

                            #region MOVE CPF+EARNED_WAGE
                            // The CPF columns are grouped after earned CPF wages when all of them
                            // exist.
                            if (chkShowAllowCode.Checked)
                            {
                                if (dtResult.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)") && dtResult.Columns.Contains("OWCPFEMPER (OWCPFEMPER)") && dtResult.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)") && dtResult.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                                {
                                    if (dtResult.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                    {
                                        int earnedCPFOrdinal = dtResult.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                        dtResult.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                        dtResult.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                        dtResult.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                        dtResult.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                    }
                                }
                            }
                            else
                            {
                                if (dtResult.Columns.Contains("OWCPFEMPEE") && dtResult.Columns.Contains("OWCPFEMPER") && dtResult.Columns.Contains("AWCPFEMPEE") && dtResult.Columns.Contains("AWCPFEMPER"))
                                {
                                    if (dtResult.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                    {
                                        int earnedCPFOrdinal = dtResult.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                        dtResult.Columns["OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                        dtResult.Columns["OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                        dtResult.Columns["AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                        dtResult.Columns["AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                    }
                                }
                            }
                            #endregion

                            #region MOVE YTD CPF+EARNED_WAGE
                            // The YTD CPF columns follow the same rule when YTD is shown.
                            if (chkShowAllowCode.Checked)
                            {
                                if (chkShowYTD.Checked)
                                {
                                    if (dtResult.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)") && dtResult.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)") && dtResult.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)") && dtResult.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                    {
                                        if (dtResult.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                        {
                                            int earnedCPFOrdinal = dtResult.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                            dtResult.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (chkShowYTD.Checked)
                                {
                                    if (dtResult.Columns.Contains("YTD OWCPFEMPEE") && dtResult.Columns.Contains("YTD OWCPFEMPER") && dtResult.Columns.Contains("YTD AWCPFEMPEE") && dtResult.Columns.Contains("YTD AWCPFEMPER"))
                                    {
                                        if (dtResult.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                        {
                                            int earnedCPFOrdinal = dtResult.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                            dtResult.Columns["YTD OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult.Columns["YTD OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult.Columns["YTD AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult.Columns["YTD AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                            }
                            #endregion

                            itemPayhis.Cycle = strCycle;
                            itemPayhis.Printby = sPrintby;
                            itemPayhis.fieldname = strXMLTag1;
                            itemPayhis.MultiCurrency = ddlCurrency.SelectedValue.ToString().Trim();
                            // The company code in itemPayhis still comes from the session token,
                            // while the rows here are keyed by company.
                            itemPayhis.Company = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                            XQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                            UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>() { {"EMPLOYEE.COMPANY_CODE", 
                                    "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} }); ;

                            base.OpenDB();
                            DbConn.Timeout = 0;
                            // The bank amount loader fills dtResult on its own connection.
                            adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtResult, XQuery, UQuery, chkShowYTD.Checked, eo);
                            base.CloseDB();
                            ChangeBankCashCheqOrdinal(ref dtResult);
                            #region   ORDER BY FIELDNAME in ASC

                            // The default view sorts companies by code in ascending order.
                            DataView dtViewSort = dtResult.DefaultView;
                            dtViewSort.Sort = strXMLTag1 + " ASC";
                            // The sorted copy is named Results.
                            DataTable dtSorted = dtViewSort.ToTable("Results");

                            #endregion
                            #region REMOVE 0 POSTING
                            // Companies whose YTD employee count is 0 are dropped when YTD is
                            // shown.
                            if (chkShowYTD.Checked)
                            {
                                foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                {
                                    if (dtSorted.Columns.Contains("YTD Employee Count"))
                                    {
                                        if (Double.Parse(dr["YTD Employee Count"].ToString()) == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }
                            dtSorted.AcceptChanges();
                            #endregion
                            /* Add Allowance & Frequency Columns */
                            adpPayhis.AddAllowanceFrequencyColumns(dataSet, ref dtSorted, RadioBtnDepartment.Checked, RadioBtnCostCentre.Checked,
                                chkShowYTD.Checked, RadioBtnCompany.Checked, RadioButtonPrintAll.Checked, rep_type);
                            /*Allocate Grand total amount*/
                            if (chkInclGrandTotal.Checked)
                                adpPayhis.ComputeGrandTotal(ref dtSorted, periods, itemPayhis);

                            #region MOVE SELARY+FULL_BASIC
                            // All-zero company rows are dropped when YTD is not shown; the header
                            // spelling follows the allowance-code option.
                            if (chkShowAllowCode.Checked)
                            {
                                double newSalary = 0, grossAmt = 0, nettAmt = 0, itemAllow = 0, itemDeduct = 0, fwl = 0, sdf = 0, total_CPF = 0, total_cpf_wage = 0;
                                if (chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                    {
                                        newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                        if (dtSorted.Columns.Contains("BASIC SALARY (BASIC)")) newSalary = Double.Parse(dr["BASIC SALARY (BASIC)"].ToString());
                                        if (dtSorted.Columns.Contains("GROSS WAGES (GROSS WAGE)")) grossAmt = Double.Parse(dr["GROSS WAGES (GROSS WAGE)"].ToString());
                                        if (dtSorted.Columns.Contains("NETT WAGES (NETT WAGE)")) nettAmt = Double.Parse(dr["NETT WAGES (NETT WAGE)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) itemAllow = Double.Parse(dr["TOTAL ALLOWANCE (TOTAL ALLOWANCE)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)")) itemDeduct = Double.Parse(dr["TOTAL DEDUCTION (TOTAL DEDUCTION)"].ToString());
                                        if (dtSorted.Columns.Contains("FWL (FWL)")) fwl = Double.Parse(dr["FWL (FWL)"].ToString());
                                        if (dtSorted.Columns.Contains("SDF (SDF)")) sdf = Double.Parse(dr["SDF (SDF)"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL CPF (TOTAL CPF)")) total_CPF = Double.Parse(dr["TOTAL CPF (TOTAL CPF)"].ToString());
                                        if (dtSorted.Columns.Contains("CPF WAGES (CPF WAGE)")) total_cpf_wage = Double.Parse(dr["CPF WAGES (CPF WAGE)"].ToString());

                                        if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                            && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }
                            else
                            {
                                // The bare-header accumulators serve the case where codes are
                                // hidden.
                                double BasicSalary = 0, GrossAmt = 0, NettAmt = 0, ItemAllow = 0, ItemDeduct = 0, FWL = 0, SDF = 0, TotalCPF = 0, TotalCpfWage = 0;

                                if (chkShowYTD.Checked == false)
                                {
                                    foreach (DataRow dr in dtSorted.AsEnumerable().ToList())
                                    {
                                        BasicSalary = 0; GrossAmt = 0; NettAmt = 0; ItemAllow = 0; ItemDeduct = 0; FWL = 0; SDF = 0; TotalCPF = 0; TotalCpfWage = 0;
                                        if (dtSorted.Columns.Contains("BASIC SALARY")) BasicSalary = Double.Parse(dr["BASIC SALARY"].ToString());
                                        if (dtSorted.Columns.Contains("GROSS WAGES")) GrossAmt = Double.Parse(dr["GROSS WAGES"].ToString());
                                        if (dtSorted.Columns.Contains("NETT WAGES")) NettAmt = Double.Parse(dr["NETT WAGES"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL ALLOWANCE")) ItemAllow = Double.Parse(dr["TOTAL ALLOWANCE"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL DEDUCTION")) ItemDeduct = Double.Parse(dr["TOTAL DEDUCTION"].ToString());
                                        if (dtSorted.Columns.Contains("FWL")) FWL = Double.Parse(dr["FWL"].ToString());
                                        if (dtSorted.Columns.Contains("SDF")) SDF = Double.Parse(dr["SDF"].ToString());
                                        if (dtSorted.Columns.Contains("TOTAL CPF")) TotalCPF = Double.Parse(dr["TOTAL CPF"].ToString());
                                        if (dtSorted.Columns.Contains("CPF WAGES")) TotalCpfWage = Double.Parse(dr["CPF WAGES"].ToString());

                                        if (BasicSalary == 0 && GrossAmt == 0 && NettAmt == 0 && ItemAllow == 0 && ItemDeduct == 0
                                            && SDF == 0 && FWL == 0 && TotalCPF == 0 && TotalCpfWage == 0)
                                            dtSorted.Rows.Remove(dr);
                                    }
                                }
                            }

                            // The allowance and deduction total columns are removed under both
                            // spellings.
                            if (dtSorted.Columns.Contains("TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) dtSorted.Columns.Remove("TOTAL ALLOWANCE (TOTAL ALLOWANCE)");
                            if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)")) dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE (TOTAL ALLOWANCE)");
                            if (dtSorted.Columns.Contains("TOTAL DEDUCTION (TOTAL DEDUCTION)")) dtSorted.Columns.Remove("TOTAL DEDUCTION (TOTAL DEDUCTION)");
                            if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)")) dtSorted.Columns.Remove("YTD TOTAL DEDUCTION (TOTAL DEDUCTION)");
                            //TOTAL ALLOWANCE
                            if (dtSorted.Columns.Contains("TOTAL ALLOWANCE")) dtSorted.Columns.Remove("TOTAL ALLOWANCE");
                            if (dtSorted.Columns.Contains("YTD TOTAL ALLOWANCE")) dtSorted.Columns.Remove("YTD TOTAL ALLOWANCE");
                            if (dtSorted.Columns.Contains("TOTAL DEDUCTION")) dtSorted.Columns.Remove("TOTAL DEDUCTION");
                            if (dtSorted.Columns.Contains("YTD TOTAL DEDUCTION")) dtSorted.Columns.Remove("YTD TOTAL DEDUCTION");
                            // The commit covers the removals above.
                            dtSorted.AcceptChanges();
                            #endregion

                            // The company table becomes Results for the generator.
                            dataSet.Tables.Add(dtSorted);
                        }

                        #region FORMATTING
                        #region Formatting the Template
                        // Formatting       
                        String strFileName = Server.MapPath(file_path);
                        // Before generating, the template file is opened with Aspose.Cells, one
                        // row's number format is changed, and the file is saved back in place, so
                        // the generator reads the updated template.
                        Workbook workbook = new Workbook();
                        Row row = null;
                        // strFileName is the physical path mapped from file_path, which the
                        // generator receives in its virtual form.
                        workbook.Open(strFileName);

                        // Only the first worksheet is touched.
                        Worksheets worksheets = workbook.Worksheets;
                        Worksheet sheet1 = worksheets[0];
                        Cells cells1 = sheet1.Cells;
                        // Cell B1 supplies the style used when NoDecimal is "F" and cell C1
                        // supplies the other, so the template must keep both cells styled.
                        Aspose.Cells.Style dataStyleDiffFixFlex = cells1[0, 1].GetStyle();
                        Aspose.Cells.Style dataStyle = cells1[0, 2].GetStyle();

                        // The flag limits ApplyStyle to the number format, so fonts, borders and
                        // fills already on the row stay as they are.
                        StyleFlag flgMerge = new StyleFlag();
                        flgMerge.NumberFormat = true; //Display As

                        // Rows[6] is zero-based, so this is the seventh row of the sheet.
                        row = workbook.Worksheets[0].Cells.Rows[6];
                        // The NoDecimal session setting chooses which template cell's number
                        // format the row receives.
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? dataStyleDiffFixFlex : dataStyle, flgMerge);

                        // Saving overwrites the template file on disk, so the change persists for
                        // later runs.
                        workbook.Save(strFileName);
                        // Processes named Excel are then stopped through KillProcess.
                        KillProcess("Excel");
                        #endregion
                        #endregion
                        // When Results has rows, the shaped table is the single source; otherwise
                        // the raw pay tables in xmlData are used with the original key.
                        if (dataSet.Tables["Results"].Rows.Count > 0)
                        {
                            // Generate Report
                            List<DataTable> xmlData2 = new List<DataTable>();
                            // xmlData2 holds only the Results table.
                            xmlData2.Add(dataSet.Tables["Results"]);
                            // EMP_NO becomes EMP NO because the underscores in the Results headers
                            // were replaced with spaces.
                            if (strXMLTag1 == "EMP_NO") strXMLTag1 = "EMP NO";
                            // Detailed groupings pass a two-column key, employee plus department
                            // or cost centre, to match the subtotals computed earlier.
                            if (RadioBtnDepartmentDetailed.Checked) strXMLTag1 = "EMP NO,DEPARTMENT";
                            else if (RadioBtnCostCentreDetailed.Checked) strXMLTag1 = "EMP NO,COSTCENTRE";
                            if (eo != null) eo.UpdateProgress(58);
                            // With eo the report is written to a folder and identified by sUserId;
                            // without eo it is generated from this request.
                            if (eo == null)
                            {
                                // The split_file setup parameter decides the last argument: true
                                // only when it is exactly "1".
                                if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                    GenerateReport(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                else
                                    GenerateReport(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                            }
                            else
                            {
                                if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                    BaseGenerateReportToFolder(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                else
                                    BaseGenerateReportToFolder(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                            }
                            if (eo != null) eo.UpdateProgress(59);
                        }
                        else
                        {
                            if (eo != null) eo.UpdateProgress(60);
                            // The fallback call passes the raw tables in xmlData with the
                            // unmodified key, for example COSTCENTRE or DEPARTMENT.
                            if (eo == null)
                            {
                                // The split_file choice is read the same way on the fallback path.
                                if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                    GenerateReport(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                else
                                    GenerateReport(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                            }
                            else
                            {
                                if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                    BaseGenerateReportToFolder(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                else
                                    BaseGenerateReportToFolder(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                            }
                            if (eo != null) eo.UpdateProgress(61);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the non-pivot build, including a missing Results table or a
                    // missing column, is shown as an error box.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), 450, 200);
                }
            }
            #endregion

            #region EXCEL_NON_PIVOT_Sumup

            // Group-by summary: per-employee rows are built as in the employee layout, then
            // retagged by two chosen grouping columns, GB1 and GB2, and summed per pair.
            if (rep_type == "ES")
            {
                // Validation's result is stored in the intVal field; any value other than 1 lets
                // the summary proceed.
                intVal = Validation();
                // When Validation returns 1 this branch does nothing further.
                if (intVal != 1)
                {
                    try
                    {
                        if (eo != null) eo.UpdateProgress(62);
                        if (Check())
                        {
                            #region CHECK EMPTY DATASET AND TEMPLATE
                            // The portrait format is refused here too.
                            if (ddlReportFormat.SelectedValue == "P")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Portrait Report Format only support in Export To PDF and Export To Excel.");
                                return;
                            }

                            // isNonPivot is set for the generator calls at the end of this branch.
                            this.isNonPivot = true;
                            GetPageValue();
                            if (eo != null) eo.UpdateProgress(63);
                            // sPrintby and isPrintAllOption are set after GetPageValue, so these
                            // values are the ones in effect for the rest of this branch.
                            sPrintby = "DD";
                            // sPrintby then flows into itemPayhis.Printby before the bank amount
                            // loader runs.
                            isPrintAllOption = false;
                            List<VariableClass> variableList = listVariable();
                            string userText = TokenValue.Value;

                            // PPARA_RD must exist in Singapore and Malaysia before the load.
                            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "MALAYSIA")
                            {
                                Dictionary<string, string> dbFunctions = new Dictionary<string, string>()
                                {
                                    {"PPARA_RD","PPARA_RD"},                   

                                };
                                string message = string.Empty;

                                base.OpenDB();
                                bool functionExists = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreTableAndDataExists(dbFunctions, ref message, ref DbConn);
                                if (functionExists == false)
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, message.ToString());
                                    return;
                                }
                            }

                            DataSet dataSet = new DataSet();
                            if (eo != null) eo.UpdateProgress(64);
                            // The non-pivot load is used here as well.
                            dataSet = LoadData(true);
                            if (eo != null) eo.UpdateProgress(65);
                            // A null DataSet stops the summary with an info message.
                            if (dataSet == null)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Empty DataSet.");
                                return;
                            }
                            // This branch uses a fixed template path under Upload/ReportFlex, so
                            // the empty-path test that follows cannot stop it.
                            string file_path = "../Upload/ReportFlex/PayHistoryReport_EMP_NonPivot_Summary.xls";
                            if (string.IsNullOrEmpty(file_path))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Invalid file path for template!");
                                return;
                            }
                            #endregion

                            // Generate Report
                            string reportName = "PAYHISTORY";
                            List<DataTable> xmlData = new List<DataTable>();
                            string strXMLTag1 = "";
                            // splitPageIndex travels with the split_file setting to the generator
                            // calls.
                            int splitPageIndex = 5;

                            // The PERIODS table is added to the DataSet and later passed to the
                            // sum-up and grand total helpers.
                            DataTable periods = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.GetPeriods(ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim(), "PERIODS");
                            dataSet.Tables.Add(periods);

                            DataTable dtResult = new DataTable();

                            // The transposition is always keyed on EMP_NO in this branch; the
                            // grouping columns are applied afterwards.
                            strXMLTag1 = "EMP_NO";
                            // The fallback list holds both pay tables and the employee table.
                            xmlData.Add(dataSet.Tables["PAYTABLE"]);
                            xmlData.Add(dataSet.Tables["PAYTABLE2"]);
                            xmlData.Add(dataSet.Tables["EMPTABLE"]);

                            #region CHANGE PAYCODE TO COLUMNS
                            if (eo != null) eo.UpdateProgress(66);
                            // The merged copy keeps the source pay tables untouched.
                            DataTable dtPAYTABLE = dataSet.Tables["PAYTABLE"].Copy();
                            dtPAYTABLE.Merge(dataSet.Tables["PAYTABLE2"]);
                            // This list matches the employee layout plus the two CPF percentage
                            // columns.
                            List<string> colExclude = new List<string> { "ID", "CPF", "TAX", "TAMOUNT", "IDSORT", 
                                "TRANSTYPE", "PAYCODE_SORT", "INTSORT","FUND_LEVY",
                                "PAY_EFFECTIVE_DATE","DOB","OCCUPATION","COMPANY", "CODEDESC","BASICNVC","NVC$","Average Gross Wage","TOTAL OT","SocsoClass",
                                "BANK_ID", "BANK_NAME",
                                "FCURR_CODE","COSTCENTERCODE","DEPARTMENTCODE","COSTCENTERDESC","DEPARTMENTDESC",
                                "DIVISION","JOB_GRADE","CPFEMPEE_PERCENT", "CPFEMPER_PERCENT"
                            };
                            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                                colExclude.AddRange(new string[] { "EARNED CPF ORDINARY WAGES", "EARNED CPF WAGES (OW + AW)" });
                            base.OpenDB();
                            DbConn.Timeout = 0;
                            // The transposed table is named PAYTABLES and uses the open
                            // connection.
                            dtResult = adpPayhis.GenerateTransposedTable(dtPAYTABLE, "PAYTABLES", strXMLTag1, colExclude, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(),
                                ddlPeriodTo.SelectedItem.Text.ToString().Trim(), chkShowYTD.Checked, chkPrintRemark.Checked, DbConn, eo);
                            base.CloseDB();
                            #endregion   
                            if (eo != null) eo.UpdateProgress(67);
                            #region GET DIVISION
                            // Columns removed here disappear from the DataSet's own EMPTABLE too.
                            DataTable dtEMPTABLE = dataSet.Tables["EMPTABLE"];
                            if (dtEMPTABLE.Columns.Contains("DEPARTMENT")) dtEMPTABLE.Columns.Remove("DEPARTMENT");
                            if (dtEMPTABLE.Columns.Contains("SECTION")) dtEMPTABLE.Columns.Remove("SECTION");
                            if (dtEMPTABLE.Columns.Contains("SECTION_DESC")) dtEMPTABLE.Columns.Remove("SECTION_DESC");
                            // Company fields are removed from the employee details; the company
                            // columns in the joined table come from the pay side.
                            if (dtEMPTABLE.Columns.Contains("COMPANYCODE")) dtEMPTABLE.Columns.Remove("COMPANYCODE");
                            if (dtEMPTABLE.Columns.Contains("COMPANYNAME")) dtEMPTABLE.Columns.Remove("COMPANYNAME");

                            // The same grouping as the employee layout, keeping the first row for
                            // each employee, division and job grade combination; an empty table is
                            // cloned because CopyToDataTable throws on an empty sequence.
                            var dtDISTINCT = dtEMPTABLE.Rows.Count > 0
                                ? (from r in dtEMPTABLE.AsEnumerable()
                                   group r by new
                                   {
                                       emp_no = r["EMP_NO"],
                                       div_code = r["DIVISION"],
                                       div_desc = r["DIVISION_DESC"],
                                       grd_code = r["JOB_GRADE"],
                                       grd_desc = r["JOB_GRADE_DESC"],
                                   } into @group
                                   select @group.First()).CopyToDataTable()
                                : dtEMPTABLE.Clone();
                            #endregion

                            #region JOIN invoice LIST
                            // DIVISION and JOB_GRADE are taken off the exclusion list so they
                            // survive the join and can serve as grouping columns.
                            colExclude.Remove("DIVISION");
                            colExclude.Remove("JOB_GRADE");

                            // Without descriptions the description columns are excluded from the
                            // join in both spellings.
                            if (chkShowDesc.Checked == false)
                            {
                                colExclude.AddRange(new string[] { "DEPARTMENT DESC", "COSTCENTER DESC", "CATEGORY_DESCRIPTION", 
                                    "OCCUPATION_DESCRIPTION", "SECTION_DESC", "DIVISION_DESC","JOB_GRADE_DESC","COMPANYDESC",
                                    "SECTION DESC"
                                });
                            }
                            var tableLIst = new List<DataTable>();
                            tableLIst.Add(dtDISTINCT);
                            tableLIst.Add(dtResult);

                            // The joined table is named Results and keyed on EMP_NO.
                            DataTable dtResult2 = adpPayhis.JoinTables(tableLIst, strXMLTag1, colExclude, "Results");

                            #endregion

                            #region ORDER COULMNS

                            // As in the employee layout, terminateSeq captures HIRED_DATE's
                            // position and hiredSeq TERMINATIONDATE's, and the two date columns
                            // exchange places.
                            int terminateSeq = dtResult2.Columns["HIRED_DATE"].Ordinal;
                            int hiredSeq = dtResult2.Columns["TERMINATIONDATE"].Ordinal;

                            // Without descriptions only the code columns are positioned, from
                            // offset 1 to offset 9 after terminateSeq.
                            if (chkShowDesc.Checked == false)
                            {
                                dtResult2.Columns["HIRED_DATE"].SetOrdinal(hiredSeq);
                                dtResult2.Columns["TERMINATIONDATE"].SetOrdinal(terminateSeq);

                                dtResult2.Columns["COMPANYCODE"].SetOrdinal(terminateSeq + 1);

                                dtResult2.Columns["DEPARTMENT"].SetOrdinal(terminateSeq + 3);
                                dtResult2.Columns["COSTCENTER"].SetOrdinal(terminateSeq + 4);

                                dtResult2.Columns["CATEGORY_CODE"].SetOrdinal(terminateSeq + 5);
                                dtResult2.Columns["OCCUPATION_CODE"].SetOrdinal(terminateSeq + 6);
                                dtResult2.Columns["SECTION"].SetOrdinal(terminateSeq + 7);
                                dtResult2.Columns["DIVISION"].SetOrdinal(terminateSeq + 8);
                                dtResult2.Columns["JOB_GRADE"].SetOrdinal(terminateSeq + 9);


                            }
                            else
                            {
                                // With descriptions each code is followed by its description, up
                                // to offset 16.
                                dtResult2.Columns["HIRED_DATE"].SetOrdinal(hiredSeq);
                                dtResult2.Columns["TERMINATIONDATE"].SetOrdinal(terminateSeq);

                                dtResult2.Columns["COMPANYCODE"].SetOrdinal(terminateSeq + 1);
                                dtResult2.Columns["COMPANYDESC"].SetOrdinal(terminateSeq + 2);

                                dtResult2.Columns["DEPARTMENT"].SetOrdinal(terminateSeq + 3);
                                dtResult2.Columns["DEPARTMENT DESC"].SetOrdinal(terminateSeq + 4);
                                dtResult2.Columns["COSTCENTER"].SetOrdinal(terminateSeq + 5);
                                dtResult2.Columns["COSTCENTER DESC"].SetOrdinal(terminateSeq + 6);

                                dtResult2.Columns["CATEGORY_CODE"].SetOrdinal(terminateSeq + 7);
                                dtResult2.Columns["CATEGORY_DESCRIPTION"].SetOrdinal(terminateSeq + 8);
                                dtResult2.Columns["OCCUPATION_CODE"].SetOrdinal(terminateSeq + 9);
                                dtResult2.Columns["OCCUPATION_DESCRIPTION"].SetOrdinal(terminateSeq + 10);

                                dtResult2.Columns["SECTION"].SetOrdinal(terminateSeq + 11);
                                dtResult2.Columns["SECTION_DESC"].SetOrdinal(terminateSeq + 12);
                                dtResult2.Columns["DIVISION"].SetOrdinal(terminateSeq + 13);
                                dtResult2.Columns["DIVISION_DESC"].SetOrdinal(terminateSeq + 14);

                                dtResult2.Columns["JOB_GRADE"].SetOrdinal(terminateSeq + 15);
                                dtResult2.Columns["JOB_GRADE_DESC"].SetOrdinal(terminateSeq + 16);
                            }

                            #endregion
                            if (eo != null) eo.UpdateProgress(68);
                            // itemPayhis receives the "DD" print-by value set at the start of this
                            // branch.
                            itemPayhis.Cycle = strCycle;
                            itemPayhis.Printby = sPrintby;
                            itemPayhis.fieldname = strXMLTag1;
                            itemPayhis.MultiCurrency = ddlCurrency.SelectedValue.ToString().Trim();
                            itemPayhis.Company = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                            XQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                            UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>() { {"EMPLOYEE.COMPANY_CODE", 
                                    "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} }); ;

                            base.OpenDB();
                            DbConn.Timeout = 0;
                            // Bank, cash and cheque amounts are merged into dtResult2 by
                            // reference.
                            adpPayhis.LoadEmpBankCashCheqAmt(ref DbConn, itemPayhis, ref dtResult2, XQuery, UQuery, chkShowYTD.Checked, eo);

                            base.CloseDB();
                            if (eo != null) eo.UpdateProgress(69);
                            #region REMOVE 0 POSTING
                            // The YTD filter here reads YTD Employee Count with spaces, while the
                            // joined headers still contain underscores at this point, so it drops
                            // rows only when a header of that exact spelling exists.
                            if (chkShowYTD.Checked)
                            {
                                foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                                {
                                    if (dtResult2.Columns.Contains("YTD Employee Count"))
                                    {
                                        if (Double.Parse(dr["YTD Employee Count"].ToString()) == 0)
                                            dtResult2.Rows.Remove(dr);
                                    }
                                }

                                dtResult2.AcceptChanges();
                            }
                            // The accumulators are shared by the zero passes that follow.
                            double newSalary = 0, grossAmt = 0, nettAmt = 0, itemAllow = 0, itemDeduct = 0, fwl = 0, sdf = 0, total_CPF = 0, total_cpf_wage = 0;
                            if (eo != null) eo.UpdateProgress(70);
                            // This zero pass runs whether or not YTD is shown, reading the
                            // underscore header names.
                            foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                            {
                                newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                if (dtResult2.Columns.Contains("BASIC SALARY_(BASIC)")) newSalary = Double.Parse(dr["BASIC SALARY_(BASIC)"].ToString());
                                if (dtResult2.Columns.Contains("GROSS WAGES_(GROSS_WAGE)")) grossAmt = Double.Parse(dr["GROSS WAGES_(GROSS_WAGE)"].ToString());
                                if (dtResult2.Columns.Contains("NETT WAGES_(NETT_WAGE)")) nettAmt = Double.Parse(dr["NETT WAGES_(NETT_WAGE)"].ToString());
                                if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) itemAllow = Double.Parse(dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString());
                                if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) itemDeduct = Double.Parse(dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString());
                                if (dtResult2.Columns.Contains("FWL_(FWL)")) fwl = Double.Parse(dr["FWL_(FWL)"].ToString());
                                if (dtResult2.Columns.Contains("SDF_(SDF)")) sdf = Double.Parse(dr["SDF_(SDF)"].ToString());
                                if (dtResult2.Columns.Contains("TOTAL CPF_(TOTAL_CPF)")) total_CPF = Double.Parse(dr["TOTAL CPF_(TOTAL_CPF)"].ToString());
                                if (dtResult2.Columns.Contains("CPF WAGES_(CPF_WAGE)")) total_cpf_wage = Double.Parse(dr["CPF WAGES_(CPF_WAGE)"].ToString());

                                if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                    && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                    dtResult2.Rows.Remove(dr);
                            }
                            // Changes are committed after the unconditional pass.
                            dtResult2.AcceptChanges();

                            if (eo != null) eo.UpdateProgress(71);
                            // When YTD is not shown, a second pass applies the same test to the
                            // remaining rows.
                            if (chkShowYTD.Checked == false)
                            {
                                foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                                {
                                    newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                    if (dtResult2.Columns.Contains("BASIC SALARY_(BASIC)")) newSalary = Double.Parse(dr["BASIC SALARY_(BASIC)"].ToString());
                                    if (dtResult2.Columns.Contains("GROSS WAGES_(GROSS_WAGE)")) grossAmt = Double.Parse(dr["GROSS WAGES_(GROSS_WAGE)"].ToString());
                                    if (dtResult2.Columns.Contains("NETT WAGES_(NETT_WAGE)")) nettAmt = Double.Parse(dr["NETT WAGES_(NETT_WAGE)"].ToString());
                                    if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) itemAllow = Double.Parse(dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString());
                                    if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) itemDeduct = Double.Parse(dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString());
                                    if (dtResult2.Columns.Contains("FWL_(FWL)")) fwl = Double.Parse(dr["FWL_(FWL)"].ToString());
                                    if (dtResult2.Columns.Contains("SDF_(SDF)")) sdf = Double.Parse(dr["SDF_(SDF)"].ToString());
                                    if (dtResult2.Columns.Contains("TOTAL CPF_(TOTAL_CPF)")) total_CPF = Double.Parse(dr["TOTAL CPF_(TOTAL_CPF)"].ToString());
                                    if (dtResult2.Columns.Contains("CPF WAGES_(CPF_WAGE)")) total_cpf_wage = Double.Parse(dr["CPF WAGES_(CPF_WAGE)"].ToString());

                                    if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                        && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                        dtResult2.Rows.Remove(dr);
                                }
                            }
                            if (eo != null) eo.UpdateProgress(72);
                            dtResult2.AcceptChanges();
                            #endregion

                            // Shaping and summing run only when rows remain; otherwise the empty
                            // Results goes into the DataSet and the fallback generator call is
                            // used.
                            if (dtResult2.Rows.Count > 0)
                            {
                                // Employee count columns are removed before the grouping work.
                                if (dtResult2.Columns.Contains("Employee Count_(Employee Count)")) dtResult2.Columns.Remove("Employee Count_(Employee Count)");
                                if (dtResult2.Columns.Contains("YTD_Employee Count_(Employee Count)")) dtResult2.Columns.Remove("YTD_Employee Count_(Employee Count)");

                                #region REMOVE 0 POSTING ON COMPUTE GRAND TOTAL

                                // Blank cells are read as 0 in this pass, and AcceptChanges runs
                                // once per row instead of after the loop.
                                foreach (DataRow dr in dtResult2.AsEnumerable().ToList())
                                {
                                    newSalary = 0; grossAmt = 0; nettAmt = 0; itemAllow = 0; itemDeduct = 0; fwl = 0; sdf = 0; total_CPF = 0; total_cpf_wage = 0;
                                    // Trimming before the empty test treats space-only cells as
                                    // zero.
                                    if (dtResult2.Columns.Contains("BASIC SALARY_(BASIC)")) newSalary = Double.Parse((dr["BASIC SALARY_(BASIC)"].ToString().Trim() == string.Empty) ? "0" : dr["BASIC SALARY_(BASIC)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("GROSS WAGES_(GROSS_WAGE)")) grossAmt = Double.Parse((dr["GROSS WAGES_(GROSS_WAGE)"].ToString().Trim() == string.Empty) ? "0" : dr["GROSS WAGES_(GROSS_WAGE)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("NETT WAGES_(NETT_WAGE)")) nettAmt = Double.Parse((dr["NETT WAGES_(NETT_WAGE)"].ToString().Trim() == string.Empty) ? "0" : dr["NETT WAGES_(NETT_WAGE)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) itemAllow = Double.Parse((dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString().Trim() == string.Empty) ? "0" : dr["TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) itemDeduct = Double.Parse((dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString().Trim() == string.Empty) ? "0" : dr["TOTAL DEDUCTION_(TOTAL_DEDUCTION)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("FWL_(FWL)")) fwl = Double.Parse((dr["FWL_(FWL)"].ToString().Trim() == string.Empty) ? "0" : dr["FWL_(FWL)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("SDF_(SDF)")) sdf = Double.Parse((dr["SDF_(SDF)"].ToString().Trim() == string.Empty) ? "0" : dr["SDF_(SDF)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("TOTAL CPF_(TOTAL_CPF)")) total_CPF = Double.Parse((dr["TOTAL CPF_(TOTAL_CPF)"].ToString().Trim() == string.Empty) ? "0" : dr["TOTAL CPF_(TOTAL_CPF)"].ToString().Trim());
                                    if (dtResult2.Columns.Contains("CPF WAGES_(CPF_WAGE)")) total_cpf_wage = Double.Parse((dr["CPF WAGES_(CPF_WAGE)"].ToString().Trim() == string.Empty) ? "0" : dr["CPF WAGES_(CPF_WAGE)"].ToString().Trim());
                                    if (newSalary == 0 && grossAmt == 0 && nettAmt == 0 && itemAllow == 0 && itemDeduct == 0
                                        && sdf == 0 && fwl == 0 && total_CPF == 0 && total_cpf_wage == 0)
                                        dtResult2.Rows.Remove(dr);
                                    // Committing inside the loop is possible because the loop
                                    // walks a ToList snapshot, not the live row collection.
                                    dtResult2.AcceptChanges();
                                }

                                #endregion
                                // The total allowance and deduction columns are dropped once the
                                // zero tests are done.
                                if (dtResult2.Columns.Contains("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) dtResult2.Columns.Remove("TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)");
                                if (dtResult2.Columns.Contains("YTD_TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)")) dtResult2.Columns.Remove("YTD_TOTAL ALLOWANCE_(TOTAL_ALLOWANCE)");
                                if (dtResult2.Columns.Contains("TOTAL DEDUCTION_(TOTAL_DEDUCTION)")) dtResult2.Columns.Remove("TOTAL DEDUCTION_(TOTAL_DEDUCTION)");
                                if (dtResult2.Columns.Contains("YTD_TOTAL_DEDUCTION_(TOTAL_DEDUCTION)")) dtResult2.Columns.Remove("YTD_TOTAL_DEDUCTION_(TOTAL_DEDUCTION)");

                                #region SHOW ALLOW/DEDUCT/CODE

                                // Codes are stripped from the headers unless requested, with the
                                // same clash check.
                                if (chkShowAllowCode.Checked == false)
                                {
                                    foreach (DataColumn dc in dtResult2.Columns)
                                    {
                                        if (dc.ColumnName.Contains("_("))
                                        {
                                            if (dtResult2.Columns.Contains(dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("))))
                                            {
                                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Same allowance description found, please tick to Include Allowance code in Header Option.");
                                                return;
                                            }
                                            dc.ColumnName = dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_("));
                                        }
                                    }
                                }
                                #endregion
                                #region Rename
                                // Underscores become spaces so the renames and grouping matches
                                // below use the spaced names.
                                foreach (DataColumn dc in dtResult2.Columns)
                                    dc.ColumnName = dc.ColumnName.Replace('_', ' ');

                                // These renames give the grouping columns the names that the
                                // drop-down values are compared against, such as COSTCENTRE and
                                // CATEGORY.
                                foreach (DataColumn dc in dtResult2.Columns)
                                {
                                    if (dc.ColumnName == "COMPANYCODE")
                                    {
                                        dc.ColumnName = dtResult2.Columns["COMPANYCODE"].ColumnName
                                            .Replace("COMPANYCODE", "COMPANY");
                                    }
                                    else if (dc.ColumnName == "COMPANYNAME")
                                    {
                                        dc.ColumnName = dtResult2.Columns["COMPANYNAME"].ColumnName
                                            .Replace("COMPANYNAME", "COMPANY DESC");
                                    }
                                    else if (dc.ColumnName == "NEW SALARY")
                                    {
                                        dc.ColumnName = dtResult2.Columns["NEW SALARY"].ColumnName
                                            .Replace("NEW SALARY", "FULL BASIC");
                                    }
                                    else if (dc.ColumnName == "TERMINATIONDATE")
                                    {
                                        dc.ColumnName = dtResult2.Columns["TERMINATIONDATE"].ColumnName
                                            .Replace("TERMINATIONDATE", "TERMINATION DATE");
                                    }
                                    else if (dc.ColumnName == "CATEGORY CODE")
                                        dc.ColumnName = dtResult2.Columns["CATEGORY CODE"].ColumnName
                                            .Replace("CATEGORY CODE", "CATEGORY");
                                    else if (dc.ColumnName == "CATEGORY DESCRIPTION")
                                        dc.ColumnName = dtResult2.Columns["CATEGORY DESCRIPTION"].ColumnName
                                            .Replace("CATEGORY DESCRIPTION", "CATEGORY DESC");
                                    else if (dc.ColumnName == "OCCUPATION CODE")
                                        dc.ColumnName = dtResult2.Columns["OCCUPATION CODE"].ColumnName
                                            .Replace("OCCUPATION CODE", "OCCUPATION");
                                    else if (dc.ColumnName == "OCCUPATION DESCRIPTION")
                                        dc.ColumnName = dtResult2.Columns["OCCUPATION DESCRIPTION"].ColumnName
                                            .Replace("OCCUPATION DESCRIPTION", "OCCUPATION DESC");
                                    else if (dc.ColumnName == "COSTCENTER")
                                        dc.ColumnName = dtResult2.Columns["COSTCENTER"].ColumnName
                                            .Replace("COSTCENTER", "COSTCENTRE");
                                    else if (dc.ColumnName == "COSTCENTER DESC")
                                        dc.ColumnName = dtResult2.Columns["COSTCENTER DESC"].ColumnName
                                            .Replace("COSTCENTER DESC", "COSTCENTRE DESC");
                                }

                                // Each candidate grouping column, and its description, is renamed
                                // to GB1 or GB2 when it matches ddlGroupby1 or ddlGroupby2; the
                                // first drop-down takes priority if both name the same column.
                                foreach (DataColumn dc in dtResult2.Columns)
                                {
                                    // With ddlGroupby1 set to DEPARTMENT, the DEPARTMENT column
                                    // becomes GB1 and DEPARTMENT DESC becomes GB1Desc.
                                    if (dc.ColumnName == "DEPARTMENT")
                                    {
                                        // The rename is decided by the drop-down value alone; a
                                        // column matching neither keeps its name and is deleted
                                        // below.
                                        if (ddlGroupby1.SelectedValue == "DEPARTMENT")
                                            dc.ColumnName = dtResult2.Columns["DEPARTMENT"].ColumnName.Replace("DEPARTMENT", "GB1");
                                        else if (ddlGroupby2.SelectedValue == "DEPARTMENT")
                                            dc.ColumnName = dtResult2.Columns["DEPARTMENT"].ColumnName.Replace("DEPARTMENT", "GB2");
                                    }
                                    else if (dc.ColumnName == "DEPARTMENT DESC")
                                    {
                                        // Descriptions follow the same drop-down as their code
                                        // column, so each GB column and its GBDesc come from the
                                        // same field.
                                        if (ddlGroupby1.SelectedValue == "DEPARTMENT")
                                            dc.ColumnName = dtResult2.Columns["DEPARTMENT DESC"].ColumnName.Replace("DEPARTMENT DESC", "GB1Desc");
                                        else if (ddlGroupby2.SelectedValue == "DEPARTMENT")
                                            dc.ColumnName = dtResult2.Columns["DEPARTMENT DESC"].ColumnName.Replace("DEPARTMENT DESC", "GB2Desc");
                                    }
                                    else if (dc.ColumnName == "COSTCENTRE")
                                    {
                                        // Cost centre matches on COSTCENTRE, the name produced by
                                        // the earlier rename.
                                        if (ddlGroupby1.SelectedValue == "COSTCENTRE")
                                            dc.ColumnName = dtResult2.Columns["COSTCENTRE"].ColumnName.Replace("COSTCENTRE", "GB1");
                                        else if (ddlGroupby2.SelectedValue == "COSTCENTRE")
                                            dc.ColumnName = dtResult2.Columns["COSTCENTRE"].ColumnName.Replace("COSTCENTRE", "GB2");
                                    }
                                    else if (dc.ColumnName == "COSTCENTRE DESC")
                                    {
                                        if (ddlGroupby1.SelectedValue == "COSTCENTRE")
                                            dc.ColumnName = dtResult2.Columns["COSTCENTRE DESC"].ColumnName.Replace("COSTCENTRE DESC", "GB1Desc");
                                        else if (ddlGroupby2.SelectedValue == "COSTCENTRE")
                                            dc.ColumnName = dtResult2.Columns["COSTCENTRE DESC"].ColumnName.Replace("COSTCENTRE DESC", "GB2Desc");
                                    }
                                    else if (dc.ColumnName == "CATEGORY")
                                    {
                                        // Category matches on CATEGORY, which was CATEGORY CODE
                                        // before the earlier rename.
                                        if (ddlGroupby1.SelectedValue == "CATEGORY")
                                            dc.ColumnName = dtResult2.Columns["CATEGORY"].ColumnName.Replace("CATEGORY", "GB1");
                                        else if (ddlGroupby2.SelectedValue == "CATEGORY")
                                            dc.ColumnName = dtResult2.Columns["CATEGORY"].ColumnName.Replace("CATEGORY", "GB2");
                                    }
                                    else if (dc.ColumnName == "CATEGORY DESC")
                                    {
                                        if (ddlGroupby1.SelectedValue == "CATEGORY")
                                            dc.ColumnName = dtResult2.Columns["CATEGORY DESC"].ColumnName.Replace("CATEGORY DESC", "GB1Desc");
                                        else if (ddlGroupby2.SelectedValue == "CATEGORY")
                                            dc.ColumnName = dtResult2.Columns["CATEGORY DESC"].ColumnName.Replace("CATEGORY DESC", "GB2Desc");
                                    }
                                    else if (dc.ColumnName == "SECTION")
                                    {
                                        // Section and its description can also serve as grouping
                                        // columns.
                                        if (ddlGroupby1.SelectedValue == "SECTION")
                                            dc.ColumnName = dtResult2.Columns["SECTION"].ColumnName.Replace("SECTION", "GB1");
                                        else if (ddlGroupby2.SelectedValue == "SECTION")
                                            dc.ColumnName = dtResult2.Columns["SECTION"].ColumnName.Replace("SECTION", "GB2");
                                    }
                                    else if (dc.ColumnName == "SECTION DESC")
                                    {
                                        if (ddlGroupby1.SelectedValue == "SECTION")
                                            dc.ColumnName = dtResult2.Columns["SECTION DESC"].ColumnName.Replace("SECTION DESC", "GB1Desc");
                                        else if (ddlGroupby2.SelectedValue == "SECTION")
                                            dc.ColumnName = dtResult2.Columns["SECTION DESC"].ColumnName.Replace("SECTION DESC", "GB2Desc");
                                    }
                                    else if (dc.ColumnName == "DIVISION")
                                    {
                                        // Division can serve as either grouping column.
                                        if (ddlGroupby1.SelectedValue == "DIVISION")
                                            dc.ColumnName = dtResult2.Columns["DIVISION"].ColumnName.Replace("DIVISION", "GB1");
                                        else if (ddlGroupby2.SelectedValue == "DIVISION")
                                            dc.ColumnName = dtResult2.Columns["DIVISION"].ColumnName.Replace("DIVISION", "GB2");
                                    }
                                    else if (dc.ColumnName == "DIVISION DESC")
                                    {
                                        if (ddlGroupby1.SelectedValue == "DIVISION")
                                            dc.ColumnName = dtResult2.Columns["DIVISION DESC"].ColumnName.Replace("DIVISION DESC", "GB1Desc");
                                        else if (ddlGroupby2.SelectedValue == "DIVISION")
                                            dc.ColumnName = dtResult2.Columns["DIVISION DESC"].ColumnName.Replace("DIVISION DESC", "GB2Desc");
                                    }
                                    else if (dc.ColumnName == "COMPANY")
                                    {
                                        // COMPANY here is the renamed COMPANYCODE.
                                        if (ddlGroupby1.SelectedValue == "COMPANY")
                                            dc.ColumnName = dtResult2.Columns["COMPANY"].ColumnName.Replace("COMPANY", "GB1");
                                        else if (ddlGroupby2.SelectedValue == "COMPANY")
                                            dc.ColumnName = dtResult2.Columns["COMPANY"].ColumnName.Replace("COMPANY", "GB2");
                                    }
                                    else if (dc.ColumnName == "COMPANYDESC")
                                    {
                                        // The company description is matched as COMPANYDESC, a
                                        // header that keeps no space.
                                        if (ddlGroupby1.SelectedValue == "COMPANY")
                                            dc.ColumnName = dtResult2.Columns["COMPANYDESC"].ColumnName.Replace("COMPANYDESC", "GB1Desc");
                                        else if (ddlGroupby2.SelectedValue == "COMPANY")
                                            dc.ColumnName = dtResult2.Columns["COMPANYDESC"].ColumnName.Replace("COMPANYDESC", "GB2Desc");
                                    }
                                }
                                #endregion
                                if (eo != null) eo.UpdateProgress(73);
                                #region DELETE COLUMNS
                                // Every grouping and employee column that was not renamed to GB1
                                // or GB2 is removed, leaving the GB columns and the measures.
                                if (dtResult2.Columns.Contains("DEPARTMENT")) dtResult2.Columns.Remove("DEPARTMENT");
                                if (dtResult2.Columns.Contains("DEPARTMENT DESC")) dtResult2.Columns.Remove("DEPARTMENT DESC");
                                if (dtResult2.Columns.Contains("COSTCENTRE")) dtResult2.Columns.Remove("COSTCENTRE");
                                if (dtResult2.Columns.Contains("COSTCENTRE DESC")) dtResult2.Columns.Remove("COSTCENTRE DESC");
                                if (dtResult2.Columns.Contains("CATEGORY")) dtResult2.Columns.Remove("CATEGORY");
                                if (dtResult2.Columns.Contains("CATEGORY DESC")) dtResult2.Columns.Remove("CATEGORY DESC");
                                if (dtResult2.Columns.Contains("SECTION")) dtResult2.Columns.Remove("SECTION");
                                if (dtResult2.Columns.Contains("SECTION DESC")) dtResult2.Columns.Remove("SECTION DESC");
                                if (dtResult2.Columns.Contains("DIVISION")) dtResult2.Columns.Remove("DIVISION");
                                if (dtResult2.Columns.Contains("DIVISION DESC")) dtResult2.Columns.Remove("DIVISION DESC");
                                if (dtResult2.Columns.Contains("OCCUPATION")) dtResult2.Columns.Remove("OCCUPATION");
                                if (dtResult2.Columns.Contains("OCCUPATION DESC")) dtResult2.Columns.Remove("OCCUPATION DESC");
                                if (dtResult2.Columns.Contains("JOB GRADE")) dtResult2.Columns.Remove("JOB GRADE");
                                if (dtResult2.Columns.Contains("JOB GRADE DESC")) dtResult2.Columns.Remove("JOB GRADE DESC");
                                // The company columns are dropped unless they became a grouping
                                // column.
                                if (dtResult2.Columns.Contains("COMPANY")) dtResult2.Columns.Remove("COMPANY");
                                if (dtResult2.Columns.Contains("COMPANY DESC")) dtResult2.Columns.Remove("COMPANY DESC");
                                // Employee identity columns are dropped too, so each row is left
                                // with only its GB values and amounts before summing.
                                if (dtResult2.Columns.Contains("EMP NO")) dtResult2.Columns.Remove("EMP NO");
                                if (dtResult2.Columns.Contains("EMP NAME")) dtResult2.Columns.Remove("EMP NAME");
                                if (dtResult2.Columns.Contains("NRIC")) dtResult2.Columns.Remove("NRIC");
                                if (dtResult2.Columns.Contains("HIRED DATE")) dtResult2.Columns.Remove("HIRED DATE");
                                if (dtResult2.Columns.Contains("TERMINATION DATE")) dtResult2.Columns.Remove("TERMINATION DATE");
                                if (dtResult2.Columns.Contains("COMPANYDESC")) dtResult2.Columns.Remove("COMPANYDESC");
                                #endregion
                                if (eo != null) eo.UpdateProgress(74);
                                #region ADD ROW GB1=ALL , GB2=GB2 for OPT EACH TRANS_TYPE
                                // The distinct GB1 and GB2 pairs are collected into a table named
                                // Result; anonymous types compare by member values, so each pair
                                // appears once. Both columns must hold strings.
                                DataTable groupsTable = ObjectModelCollectionHelper.ToDataTable((from r in dtResult2.AsEnumerable()
                                                                                                 select new { GB1 = r.Field<string>("GB1"), GB2 = r.Field<string>("GB2") }).Distinct(), "Result");
                                // The sum-up helper receives dtResult2 by reference together with
                                // itemPayhis, periods and the distinct pairs.
                                adpPayhis.ComputeSumupTotalByGB1GB2(ref dtResult2, itemPayhis, periods, groupsTable);
                                #endregion
                                // Printby is cleared after the sum-up and before the grand total
                                // helper receives itemPayhis.
                                itemPayhis.Printby = "";
                                if (eo != null) eo.UpdateProgress(75);
                                // A new DataView over dtResult2 gives the sort a starting point.
                                DataView dtViewSort = new DataView(dtResult2);
                                // Rows are ordered by GB1 and then by GB2 within each GB1 value.
                                dtViewSort.Sort = "GB1,GB2";
                                // dtResult2 is replaced by the sorted copy taken from the view.
                                dtResult2 = dtViewSort.ToTable();
                                /* Add Allowance & Frequency Columns */
                                adpPayhis.AddAllowanceFrequencyColumns(dataSet, ref dtResult2, RadioBtnDepartment.Checked, RadioBtnCostCentre.Checked, chkShowYTD.Checked,
                                    RadioBtnCompany.Checked, RadioButtonPrintAll.Checked, rep_type, ddlGroupby1.SelectedValue);

                                /*Allocate Grand total amount*/
                                if (chkInclGrandTotal.Checked)
                                    adpPayhis.ComputeGrandTotal(ref dtResult2, periods, itemPayhis);

                                #region ORDER COULMNS GB1,GB2
                                // The grouping columns and the count move to the front; with
                                // descriptions, each code is followed by its description and the
                                // count is fifth.
                                if (chkShowDesc.Checked)
                                {
                                    // These calls require GB1Desc and GB2Desc to exist when
                                    // descriptions are shown.
                                    dtResult2.Columns["GB1"].SetOrdinal(0);
                                    dtResult2.Columns["GB1Desc"].SetOrdinal(1);
                                    dtResult2.Columns["GB2"].SetOrdinal(2);
                                    dtResult2.Columns["GB2Desc"].SetOrdinal(3);
                                    dtResult2.Columns["Employee Count"].SetOrdinal(4);


                                }
                                else
                                {
                                    // Without descriptions the layout is GB1, GB2 and then
                                    // Employee Count.
                                    dtResult2.Columns["GB1"].SetOrdinal(0);
                                    dtResult2.Columns["GB2"].SetOrdinal(1);
                                    dtResult2.Columns["Employee Count"].SetOrdinal(2);
                                }
                                #endregion

                                #region RENAME
                                // The placeholder names are replaced by the chosen drop-down
                                // values; with DEPARTMENT as the first grouping, GB1 becomes
                                // DEPARTMENT and GB1Desc becomes DEPARTMENT DESC, and Employee
                                // Count is shown as Head Count.
                                foreach (DataColumn dc in dtResult2.Columns)
                                {
                                    // The Replace acts on a name equal to the search text, so it
                                    // swaps in the whole drop-down value.
                                    if (dc.ColumnName == "GB1")
                                        dc.ColumnName = dtResult2.Columns["GB1"].ColumnName.Replace("GB1", ddlGroupby1.SelectedValue);
                                    else if (dc.ColumnName == "GB1Desc")
                                        dc.ColumnName = dtResult2.Columns["GB1Desc"].ColumnName.Replace("GB1Desc", ddlGroupby1.SelectedValue + " DESC");
                                    else if (dc.ColumnName == "GB2")
                                        dc.ColumnName = dtResult2.Columns["GB2"].ColumnName.Replace("GB2", ddlGroupby2.SelectedValue);
                                    else if (dc.ColumnName == "GB2Desc")
                                        dc.ColumnName = dtResult2.Columns["GB2Desc"].ColumnName.Replace("GB2Desc", ddlGroupby2.SelectedValue + " DESC");
                                    else if (dc.ColumnName == "Employee Count")
                                        dc.ColumnName = dtResult2.Columns["Employee Count"].ColumnName.Replace("Employee Count", "Head Count");
                                    else if (dc.ColumnName == "YTD Employee Count")
                                        dc.ColumnName = dtResult2.Columns["YTD Employee Count"].ColumnName.Replace("YTD Employee Count", "YTD Head Count");
                                }

                                #endregion
                                #region MOVE SELARY+FULL_BASIC
                                // FULL BASIC is moved beside BASIC SALARY, with the header
                                // spelling chosen by the allowance-code option.
                                if (chkShowAllowCode.Checked)
                                {
                                    if (dtResult2.Columns.Contains("BASIC SALARY (BASIC)"))
                                    {
                                        // The full basic column is placed at basic salary's
                                        // position, which sets the two side by side.
                                        int selaryOrd = dtResult2.Columns["BASIC SALARY (BASIC)"].Ordinal;
                                        if (dtResult2.Columns.Contains("FULL BASIC (FULL BASIC)"))
                                        {
                                            dtResult2.Columns["FULL BASIC (FULL BASIC)"].SetOrdinal(selaryOrd);
                                        }
                                    }
                                }
                                else
                                {
                                    if (dtResult2.Columns.Contains("BASIC SALARY"))
                                    {
                                        int selaryOrd = dtResult2.Columns["BASIC SALARY"].Ordinal;
                                        if (dtResult2.Columns.Contains("FULL BASIC"))
                                        {
                                            dtResult2.Columns["FULL BASIC"].SetOrdinal(selaryOrd);
                                        }
                                    }
                                }
                                #endregion
                                if (eo != null) eo.UpdateProgress(76);
                                #region MOVE CPF+EARNED_WAGE
                                // The four CPF columns are grouped after earned CPF wages when all
                                // exist.
                                if (chkShowAllowCode.Checked)
                                {
                                    if (dtResult2.Columns.Contains("OWCPFEMPEE (OWCPFEMPEE)") && dtResult2.Columns.Contains("OWCPFEMPER (OWCPFEMPER)") && dtResult2.Columns.Contains("AWCPFEMPEE (AWCPFEMPEE)") && dtResult2.Columns.Contains("AWCPFEMPER (AWCPFEMPER)"))
                                    {
                                        if (dtResult2.Columns.Contains("EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                        {
                                            int earnedCPFOrdinal = dtResult2.Columns["EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                            dtResult2.Columns["OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult2.Columns["OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult2.Columns["AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult2.Columns["AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                                else
                                {
                                    if (dtResult2.Columns.Contains("OWCPFEMPEE") && dtResult2.Columns.Contains("OWCPFEMPER") && dtResult2.Columns.Contains("AWCPFEMPEE") && dtResult2.Columns.Contains("AWCPFEMPER"))
                                    {
                                        if (dtResult2.Columns.Contains("EARNED CPF WAGES (OW + AW)"))
                                        {
                                            int earnedCPFOrdinal = dtResult2.Columns["EARNED CPF WAGES (OW + AW)"].Ordinal;
                                            dtResult2.Columns["OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                            dtResult2.Columns["OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                            dtResult2.Columns["AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                            dtResult2.Columns["AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                        }
                                    }
                                }
                                #endregion
                                #region MOVE OT
                                //OTWAGE
                                if (chkShowAllowCode.Checked)
                                {
                                    // In the summary, the OT move switches to the YTD headers when
                                    // YTD is shown, instead of handling both.
                                    if (chkShowYTD.Checked)
                                    {
                                        // The YTD OT wage column is placed after YTD TOTAL OT when
                                        // both exist.
                                        if (dtResult2.Columns.Contains("YTD OTWAGE (OTWAGE)"))
                                        {
                                            if (dtResult2.Columns.Contains("YTD TOTAL OT (TOTAL OT)"))
                                            {
                                                int total_OT = dtResult2.Columns["YTD TOTAL OT (TOTAL OT)"].Ordinal;
                                                dtResult2.Columns["YTD OTWAGE (OTWAGE)"].SetOrdinal(total_OT + 1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (dtResult2.Columns.Contains("OTWAGE (OTWAGE)"))
                                        {
                                            if (dtResult2.Columns.Contains("TOTAL OT (TOTAL OT)"))
                                            {
                                                int total_OT = dtResult2.Columns["TOTAL OT (TOTAL OT)"].Ordinal;
                                                dtResult2.Columns["OTWAGE (OTWAGE)"].SetOrdinal(total_OT + 1);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (chkShowYTD.Checked)
                                    {
                                        if (dtResult2.Columns.Contains("YTD OTWAGE"))
                                        {
                                            if (dtResult2.Columns.Contains("YTD TOTAL OT"))
                                            {
                                                int total_OT = dtResult2.Columns["YTD TOTAL OT"].Ordinal;
                                                dtResult2.Columns["YTD OTWAGE"].SetOrdinal(total_OT + 1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (dtResult2.Columns.Contains("OTWAGE"))
                                        {
                                            if (dtResult2.Columns.Contains("TOTAL OT"))
                                            {
                                                int total_OT = dtResult2.Columns["TOTAL OT"].Ordinal;
                                                dtResult2.Columns["OTWAGE"].SetOrdinal(total_OT + 1);
                                            }
                                        }
                                    }
                                }
                                #endregion
                                #region MOVE YTD SELARY+ YTD FULL_BASIC
                                // With YTD shown, the YTD head count, full basic and CPF columns
                                // are arranged around their anchors.
                                if (chkShowAllowCode.Checked)
                                {
                                    if (chkShowYTD.Checked)
                                    {
                                        if (dtResult2.Columns.Contains("YTD BASIC SALARY (BASIC)"))
                                        {
                                            int ytd_basSalOrdinal = dtResult2.Columns["YTD BASIC SALARY (BASIC)"].Ordinal;
                                            // The YTD Head Count column takes YTD basic salary's
                                            // position, so the full basic column below is placed
                                            // one further along.
                                            if (dtResult2.Columns.Contains("YTD Head Count")) dtResult2.Columns["YTD Head Count"].SetOrdinal(ytd_basSalOrdinal);
                                            if (dtResult2.Columns.Contains("YTD FULL BASIC (FULL BASIC)"))
                                            {
                                                // Placing the YTD full basic at the anchor position
                                                // plus one puts it beside the head count when it
                                                // starts to the right.
                                                dtResult2.Columns["YTD FULL BASIC (FULL BASIC)"].SetOrdinal(ytd_basSalOrdinal + 1);
                                            }

                                        }
                                        if (dtResult2.Columns.Contains("YTD OWCPFEMPEE (OWCPFEMPEE)") && dtResult2.Columns.Contains("YTD OWCPFEMPER (OWCPFEMPER)") && dtResult2.Columns.Contains("YTD AWCPFEMPEE (AWCPFEMPEE)") && dtResult2.Columns.Contains("YTD AWCPFEMPER (AWCPFEMPER)"))
                                        {
                                            if (dtResult2.Columns.Contains("YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"))
                                            {
                                                int earnedCPFOrdinal = dtResult2.Columns["YTD EARNED CPF WAGES (OW + AW) (EARNED CPF WAGES (OW + AW))"].Ordinal;
                                                dtResult2.Columns["YTD OWCPFEMPEE (OWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 1);
                                                dtResult2.Columns["YTD OWCPFEMPER (OWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 2);
                                                dtResult2.Columns["YTD AWCPFEMPEE (AWCPFEMPEE)"].SetOrdinal(earnedCPFOrdinal + 3);
                                                dtResult2.Columns["YTD AWCPFEMPER (AWCPFEMPER)"].SetOrdinal(earnedCPFOrdinal + 4);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (chkShowYTD.Checked)
                                    {
                                        if (dtResult2.Columns.Contains("YTD BASIC SALARY"))
                                        {
                                            int ytd_basSalOrdinal = dtResult2.Columns["YTD BASIC SALARY"].Ordinal;
                                            if (dtResult2.Columns.Contains("YTD Head Count")) dtResult2.Columns["YTD Head Count"].SetOrdinal(ytd_basSalOrdinal);
                                            if (dtResult2.Columns.Contains("YTD FULL BASIC"))
                                            {
                                                dtResult2.Columns["YTD FULL BASIC"].SetOrdinal(ytd_basSalOrdinal + 1);
                                            }

                                        }
                                        if (dtResult2.Columns.Contains("YTD OWCPFEMPEE") && dtResult2.Columns.Contains("YTD OWCPFEMPER") && dtResult2.Columns.Contains("YTD AWCPFEMPEE") && dtResult2.Columns.Contains("YTD AWCPFEMPER"))
                                        {
                                            if (dtResult2.Columns.Contains("YTD EARNED CPF WAGES (OW + AW)"))
                                            {
                                                int earnedCPFOrdinal = dtResult2.Columns["YTD EARNED CPF WAGES (OW + AW)"].Ordinal;
                                                dtResult2.Columns["YTD OWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 1);
                                                dtResult2.Columns["YTD OWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 2);
                                                dtResult2.Columns["YTD AWCPFEMPEE"].SetOrdinal(earnedCPFOrdinal + 3);
                                                dtResult2.Columns["YTD AWCPFEMPER"].SetOrdinal(earnedCPFOrdinal + 4);
                                            }
                                        }
                                    }
                                }
                                #endregion
                                if (eo != null) eo.UpdateProgress(77);
                                // Bank, cash and cheque columns are positioned last.
                                ChangeBankCashCheqOrdinal(ref dtResult2);
                                if (eo != null) eo.UpdateProgress(78);
                            }
                            // dtResult2 is added whether or not any rows survived, so the lookup
                            // of Results below finds a table either way.
                            dataSet.Tables.Add(dtResult2);

                            #region FORMATTING
                            #region Formatting the Template
                            // Formatting       
                            if (eo != null) eo.UpdateProgress(79);
                            // The fixed template gets the same number-format pass as the "EF"
                            // branch: row seven is styled from B1 or C1 by NoDecimal and saved
                            // back.
                            String strFileName = Server.MapPath(file_path);
                            Workbook workbook = new Workbook();
                            Row row = null;
                            workbook.Open(strFileName);

                            Worksheets worksheets = workbook.Worksheets;
                            Worksheet sheet1 = worksheets[0];
                            Cells cells1 = sheet1.Cells;
                            Aspose.Cells.Style dataStyleDiffFixFlex = cells1[0, 1].GetStyle();
                            Aspose.Cells.Style dataStyle = cells1[0, 2].GetStyle();

                            StyleFlag flgMerge = new StyleFlag();
                            flgMerge.NumberFormat = true; //Display As

                            // Row index 6 is the seventh row.
                            row = workbook.Worksheets[0].Cells.Rows[6];
                            row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? dataStyleDiffFixFlex : dataStyle, flgMerge);
                            // The template is overwritten on disk before generation reads it.
                            workbook.Save(strFileName);
                            KillProcess("Excel");
                            #endregion
                            #endregion
                            if (eo != null) eo.UpdateProgress(80);
                            // Summed rows go to the generator when present; otherwise the raw pay
                            // and employee tables are used.
                            if (dataSet.Tables["Results"].Rows.Count > 0)
                            {
                                List<DataTable> xmlData2 = new List<DataTable>();
                                // xmlData2 carries only the summed Results table.
                                xmlData2.Add(dataSet.Tables["Results"]);
                                // The key combines both drop-down values, for example
                                // DEPARTMENT,COSTCENTRE, which match the renamed GB column
                                // headers.
                                strXMLTag1 = ddlGroupby1.SelectedValue + "," + ddlGroupby2.SelectedValue;
                                // Direct generation or folder output is chosen by eo, and
                                // split_file decides the last argument.
                                if (eo == null)
                                {
                                    if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                        GenerateReport(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                    else
                                        GenerateReport(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                                }
                                else
                                {
                                    if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                        BaseGenerateReportToFolder(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                    else
                                        BaseGenerateReportToFolder(dataSet, xmlData2, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                                }
                            }
                            else //take all not 0 posting
                            {
                                // The fallback keeps strXMLTag1 as EMP_NO with the three raw
                                // tables.
                                if (eo == null)
                                {
                                    if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                        GenerateReport(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                    else
                                        GenerateReport(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                                }
                                else
                                {
                                    if (Lorrerex.WebUtil.Base.LoadSetupParam("split_file", "ePayroll") == "1")
                                        BaseGenerateReportToFolder(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, true);
                                    else
                                        BaseGenerateReportToFolder(dataSet, xmlData, strXMLTag1, file_path, variableList, reportName, userText, sUserId, isNonPivot, splitPageIndex, chkInclGrandTotal.Checked, false);
                                }
                            }
                            if (eo != null) eo.UpdateProgress(81);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors in the summary are shown in the wider error box.
                        MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), 450, 200);
                    }
                }
            }
            #endregion

            // An empty report type builds one PDF per employee and stores it in TEASLIP against
            // the December period of the login year, with cycle E.
            if (rep_type == "")
            {
                // The month must convert to a 16-bit integer; any month other than 12 gets the
                // info message instead.
                if (Convert.ToInt16(LoginSession.Month) == 12)
                {
                    // exists receives each write's result but plays no part in the message shown
                    // at the end.
                    bool exists = false; ;
                    // period is the login year followed by 12; a four-digit year gives a
                    // six-character key.
                    string period = LoginSession.Year + "12";
                    // The company code read from the session token is held in company.
                    string company = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                    // Check gates the whole per-employee loop.
                    if (Check())
                    {


                        // Page values are gathered before the preview load.
                        GetPageValue();
                        // The preview load is expected to contain tables named EMP_NO, TEMP,
                        // TEMP1, PAYTABLE, PAYTABLE2, EMPTABLE, PPARA_OT, PPARA_SF, PPARA_RS,
                        // DESCTEMP and COMTEMP, all read by name below.
                        DataSet dsPreview = LoadData(false);
                        // Each row of the EMP_NO table produces one filtered DataSet and, when the
                        // employee has details, one PDF.
                        foreach (DataRow drEmp in dsPreview.Tables["EMP_NO"].Rows)
                        {
                            // dsFilter collects this employee's slice of every preview table under
                            // the names the report builders read.
                            DataSet dsFilter = new DataSet();
                            DataTable dtTeaSlipType;
                            DataTable dtNonApplies;
                            DataTable dtgainSalary;
                            DataTable dtTeaSlipTypeListing;
                            DataRow[] drTypeList;
                            DataRow[] drRecord;
                            DataRow[] drPayTable;
                            DataTable dtDesc;
                            DataTable dtComDesc;
                            // The filter strings are built by concatenating the employee number
                            // into a Select expression.
                            dtTeaSlipType = dsPreview.Tables["EMP_NO"].Select("EMP_NO = '" + drEmp["EMP_NO"].ToString() + "'").CopyToDataTable();
                            // The copied rows are renamed EMP_NO so the builder finds them under
                            // the original name.
                            dtTeaSlipType.TableName = "EMP_NO";
                            // TEMP rows match on EMPCODE, with the employee number trimmed.
                            DataRow[] tempPeriodEmpNo = dsPreview.Tables["TEMP"].Select("EMPCODE = '" + drEmp["EMP_NO"].ToString().Trim() + "'");
                            // CopyToDataTable throws on an empty sequence, so each table is copied
                            // only after its Select returns rows.
                            if (tempPeriodEmpNo.Count() > 0)
                            {
                                DataTable dtrPeriod = dsPreview.Tables["TEMP"].Select("EMPCODE = '" + drEmp["EMP_NO"].ToString().Trim() + "'").CopyToDataTable();
                                dtrPeriod.TableName = "TEMP";
                                dsFilter.Tables.Add(dtrPeriod);
                            }
                            // Clone copies only the schema, so the PPARA tables enter dsFilter
                            // empty but with their columns.
                            dtTeaSlipTypeListing = dsPreview.Tables["PPARA_OT"].Clone();
                            dtTeaSlipTypeListing.TableName = "PPARA_OT";
                            // PPARA_SF is cloned empty in the same way as PPARA_OT.
                            dtNonApplies = dsPreview.Tables["PPARA_SF"].Clone();

                            dtNonApplies.TableName = "PPARA_SF";
                            // PPARA_RS is cloned empty too.
                            dtgainSalary = dsPreview.Tables["PPARA_RS"].Clone();
                            dtgainSalary.TableName = "PPARA_RS";

                            // TEMP1 matches on EMP_CODE, a different column name from TEMP's
                            // EMPCODE.
                            drTypeList = dsPreview.Tables["TEMP1"].Select("EMP_CODE = '" + drEmp["EMP_NO"].ToString().Trim() + "'");
                            // The TEMP1 slice is added only when the employee has rows there.
                            if (drTypeList.Count() > 0)
                            {
                                DataTable dtType = dsPreview.Tables["TEMP1"].Select("EMP_CODE = '" + drEmp["EMP_NO"].ToString() + "'").CopyToDataTable();
                                dtType.TableName = "TEMP1";
                                dsFilter.Tables.Add(dtType);
                            }

                            // The employee's PAYTABLE rows are copied under the same table name.
                            drRecord = dsPreview.Tables["PAYTABLE"].Select("EMP_NO = '" + drEmp["EMP_NO"].ToString() + "'");
                            if (drRecord.Count() > 0)
                            {
                                DataTable dtrRecrod = dsPreview.Tables["PAYTABLE"].Select("EMP_NO = '" + drEmp["EMP_NO"].ToString() + "'").CopyToDataTable();
                                dtrRecrod.TableName = "PAYTABLE";
                                dsFilter.Tables.Add(dtrRecrod);
                            }

                            // PAYTABLE2 rows are copied the same way when present.
                            drPayTable = dsPreview.Tables["PAYTABLE2"].Select("EMP_NO = '" + drEmp["EMP_NO"].ToString() + "'");
                            if (drPayTable.Count() > 0)
                            {
                                DataTable dtPayTable = dsPreview.Tables["PAYTABLE2"].Select("EMP_NO = '" + drEmp["EMP_NO"].ToString() + "'").CopyToDataTable();
                                dtPayTable.TableName = "PAYTABLE2";
                                dsFilter.Tables.Add(dtPayTable);
                            }
                            // The description table enters empty with its schema.
                            dtDesc = dsPreview.Tables["DESCTEMP"].Clone();
                            dtDesc.TableName = "DESCTEMP";
                            // COMTEMP's empty clone is added under the name COMPANY.
                            dtComDesc = dsPreview.Tables["COMTEMP"].Clone();
                            // The builder receives this table as COMPANY, not COMTEMP.
                            dtComDesc.TableName = "COMPANY";
                            // empRow both decides whether EMPTABLE is copied and, below, whether a
                            // PDF is produced.
                            var empRow = dsPreview.Tables["EMPTABLE"].Select("EMP_NO = '" + drEmp["EMP_NO"].ToString() + "'");
                            if (empRow.Count() > 0)
                            {
                                DataTable dtComTable = dsPreview.Tables["EMPTABLE"].Select("EMP_NO = '" + drEmp["EMP_NO"].ToString() + "'").CopyToDataTable();
                                dtComTable.TableName = "EMPTABLE";
                                dsFilter.Tables.Add(dtComTable);
                            }

                            // The EMP_NO slice and the empty clones are always added; the other
                            // tables appear only when the employee had matching rows.
                            dsFilter.Tables.Add(dtTeaSlipType);
                            dsFilter.Tables.Add(dtTeaSlipTypeListing);
                            dsFilter.Tables.Add(dtNonApplies);
                            dsFilter.Tables.Add(dtgainSalary);
                            dsFilter.Tables.Add(dtDesc);
                            dsFilter.Tables.Add(dtComDesc);
                            // Employees without an EMPTABLE row get no PDF and no TEASLIP write.
                            if (empRow.Count() > 0)
                            {

                                // The PAYHIST_DYN_COL setup parameter chooses between
                                // CreateReport_Customize and CreateReport; only the exact string
                                // "1" selects the first.
                                FlexCel.Core.ExcelFile xlsFile = null;
                                // Both builders receive the same filtered DataSet.
                                if (Lorrerex.WebUtil.Base.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                                    xlsFile = CreateReport_Customize(dsFilter);
                                else
                                    xlsFile = CreateReport(dsFilter);
                                // A null workbook skips the export and the database write for this
                                // employee.
                                if (xlsFile != null)
                                {
                                    // The PDF is rendered into memory and never touches disk.
                                    using (MemoryStream m = new MemoryStream())
                                    {
                                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                        {
                                            // Pages are A4 in landscape orientation.
                                            TPaperSize ppSize = TPaperSize.A4Rotated;
                                            pdf.PageSize = new TPaperDimensions(ppSize);
                                            // Standard PDF fonts are replaced through the font
                                            // mapping setting.
                                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                                            // FlexCel numbers sheets from 1, so this selects the
                                            // first sheet, which ExportSheet then writes.
                                            xlsFile.ActiveSheet = 1;
                                            pdf.Workbook = xlsFile;
                                            // BeginExport, ExportSheet and EndExport must run in
                                            // this order on the same stream.
                                            pdf.BeginExport(m);
                                            pdf.ExportSheet();
                                            pdf.EndExport();
                                            m.Position = 0;
                                            m.ToArray();

                                            // Copying the bytes into a second stream and reading
                                            // them back yields the same bytes as m.ToArray.
                                            System.IO.Stream stream = new System.IO.MemoryStream(m.ToArray());
                                            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                                            // The whole stream is read at once; its length is cast
                                            // to int.
                                            byte[] data = reader.ReadBytes((int)stream.Length);
                                            // BitConverter gives hex pairs joined by dashes;
                                            // removing the dashes and prefixing 0x forms a binary
                                            // literal, so the bytes 1 and 171 become 0x01AB.
                                            string buffer = "0x" + BitConverter.ToString(data).Replace("-", string.Empty);

                                            // A connection is opened and closed for each
                                            // employee's write.
                                            base.OpenDB();
                                            // The statement updates TPAYHIS when a row with this
                                            // employee, period and cycle E exists, and otherwise
                                            // inserts a full row whose last value is the PDF.
                                            // Single quotes in the values are doubled, and the
                                            // INSERT lists its values by position, so it depends
                                            // on TEASLIP's column order.
                                            string sql = @"IF EXISTS (SELECT * FROM TEASLIP WHERE EMPNO='" + drEmp["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and PERIOD='" + period.Replace("'", "''") + "' and CYCLE='E' ) " +
                                            @" BEGIN " +
                                            @" UPDATE TEASLIP SET " +
                                            @" TPAYHIS = " + buffer + @"
                                            WHERE EMPNO = '" + drEmp["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and PERIOD = '" + period.Replace("'", "''") + "' and CYCLE = 'E' " +
                                            @" END " +
                                            @" ELSE " +
                                            @" BEGIN " +
                                            @" INSERT INTO TEASLIP VALUES('" + drEmp["EMP_NO"].ToString().Trim().Replace("'", "''") + "','" + period.Replace("'", "''") + @"', 'E', '','','', '" + Convert.ToString(EPayrollSession.sUserId).Replace("'", "''") + @"','', '' ,'','','',''," + buffer + @") " +
                                            @" END ";
                                            // ExecuteNonQuery runs the combined statement on
                                            // DbConn, and its result is stored in exists.
                                            exists = DbConn.ExecuteNonQuery(sql, false);

                                            // The connection is closed before the next employee's
                                            // rows are collected.
                                            base.CloseDB();
                                        }
                                    }


                                }
                            }


                        }
                        // The success message appears once after the loop, however many employees
                        // received a PDF.
                        MsgBoxPayroll(this.Page, MessageIcon.Success, "Generate Successfully.");
                    }
                }
                else
                {
                    // Outside December nothing is generated and only this message is shown.
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "You can only generate E-EA in December.");
                }
            }
        }
    }
}
