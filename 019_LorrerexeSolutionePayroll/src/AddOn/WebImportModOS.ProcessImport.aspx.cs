/*
 * Runs the server side of a template-driven import on a payroll web page, and lists imported
 * reference rows for review. The progress-bar task first rebuilds two per-user scratch tables: a
 * message table and a copy of one pending file-log row. It then drops the per-template error log,
 * clears the period's IMPORT message log, and goes on only if both allowance checks pass. Next it
 * branches on the selected import type and calls the matching routine on the import helper; every
 * type except EMPLOYEE and CAREER is refused when the period check reports a closed period.
 * Afterwards it loads the error log into the grid and session, records success, and stamps period
 * and cycle on the imported document's rows. Page fields such as tempid, errormessage and the
 * running totals are shared across these methods.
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
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using System.Collections.Generic;
using EO.Web;
using Lorrerex.WebUtil.Log;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        #region "Event"
        /// <summary>
        /// Progress-bar task handler that drives one whole import run; it reads the selected
        /// template, file and import type from the page controls.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // Marks the import as started in session; btnProcessImport_Click resets this flag to
            // "0".
            Session["IsProcessImport"] = "1";
            // Trimmed, upper-cased template id, or empty when nothing is selected; it is used only
            // for the resignee comparison below.
            string DestTempId = (!String.IsNullOrEmpty(ddlTempIDProc.SelectedValue) ? ddlTempIDProc.SelectedValue.ToString().TrimEnd().ToUpper() : "");
            // Upper-cased user id from the token, or empty when there is no token or its id is
            // empty.
            string SUserId = ((Session["EPayrollToken"] != null && !String.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SUserId)) ? ("" + (((EPayrollToken)Session["EPayrollToken"]).SUserId).ToString().ToUpper()).ToString() : "");
            // An empty file dropdown ends the task before any database work is done.
            if (ddlFileImport.Text == "") 
                return;
            string filename = ddlFileImport.SelectedItem.Text;
            hfEvent.Value = "RunTask";
            // The tempid field keeps the selected template id trimmed but not upper-cased; it
            // names the error-log table and filters the queries below.
            tempid = ddlTempIDProc.SelectedValue.ToString().TrimEnd();
            string importType = "";
            importType = DDLType.SelectedItem.Value.ToString().TrimEnd();
            // Unlike SUserId this read has no null guard; the value suffixes the per-user table
            // names, e.g. user "AB1" gives TBLIMPMESSAGEAB1.
            string UserId = (((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper()).ToString();

            OpenDB();
            ReportFlexAdapter RepAdp = new ReportFlexAdapter();

            // The drop comes first because SELECT INTO creates its target table and cannot write
            // into one that already exists.
            RepAdp.UpdateQuery2(ref DbConn, "Drop table TBLIMPMESSAGE" + UserId + "  ");
            // A SELECT with no FROM yields one row, so the new message table starts with a single
            // blank row holding two empty varchar(200) columns.
            RepAdp.UpdateQuery2(ref DbConn, "Select cast(space(0) as varchar(200)) as ImportMessage, cast(space(0) as varchar(200)) as TempID into TBLIMPMESSAGE" + UserId + " ");

            RepAdp.UpdateQuery2(ref DbConn, "Drop table TBLIMPPROC" + UserId + "  ");
            // Copies at most one IMPFLLOG row for this template that is unprocessed (a null
            // IsProcess counts as 'F') and not flagged DELETED (a null status counts as empty).
            RepAdp.UpdateQuery2(ref DbConn, "Select top 1 * into TBLIMPPROC" + UserId + " from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + EscapeSqlLiteral(tempid) + "' ");

            RepAdp = null;
            CloseDB();

            // Resets the bar to a 0–100 range before the helper routines report progress into it.
            pbImportStatus.Value = 0;
            pbImportStatus.Maximum = 100;
            pbImportStatus.Minimum = 0;

            e.UpdateProgress(0);
            tblProgress.Visible = true;

            errormessage = "";
            isProcessRun = "YES";

            // Error-log table name: prefix, template id and user id, with every space then
            // removed; e.g. template "OT 01" and user "AB1" give IMPERRLOGOT01AB1.
            string DbErrLog = " IMPERRLOG" + tempid + UserId;
            string Period = ((LoginToken)Session["LoginToken"]).Period.ToUpper();
            string Cycle = ((LoginToken)Session["LoginToken"]).Cycle.ToUpper();
            DbErrLog = DbErrLog.Replace(" ", "");
            DbErrLog = DbErrLog.Replace("  ", "");
            DbErrLog = DbErrLog.Replace("   ", "");

            ReportFlexAdapter ReportObj = new ReportFlexAdapter();
            OpenDB();
            // Dropped so that this run's log holds only new rows; it is read back into the grid
            // after the branch.
            ReportObj.UpdateQuery2(ref DbConn, " Drop table " + DbErrLog);
            CloseDB();
            // Filled by GetCheckPeriod; a value of 1 is treated as a closed or locked period.
            int checkperiod = 0;
            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // Clears earlier IMPORT messages for this period and cycle so that the two checks
            // below start from an empty log.
            RunObj.DeleteMessageLog(Period, Cycle, "IMPORT");
            //a) OTTMP(OTTMP) - Allowance Type01
            if (RunObj.GetMessageLogAllowanceRateTypeCheck(tempid, Period, Cycle, "IMPORT", "WebImportModOS.aspx")
                // Allowance Dynamic Check(OTTMP)
                && RunObj.GetMessageLogAllowanceDynamicCheck(tempid, Period, Cycle, "IMPORT", "WebImportModOS.aspx"))
            {
                // A single helper instance serves whichever branch runs and the file deletion
                // after a success.
                csWebImportMod webImportObj = new csWebImportMod();

                if (importType == "EMPLOYEE")
                {
                    OpenDB();

                    // These three spellings of a resignee template get a date check before the
                    // employee import is allowed.
                    if (DestTempId == "RESIGNEE" || DestTempId == "RESIGN" || DestTempId == "RESIGNED")
                    {
                        // When the check returns true, the import is skipped and the date error
                        // becomes the result.
                        if (webImportObj.CheckResigneeHiredBefore(ref DbConn, DestTempId, SUserId))
                            errormessage = "An error has occured due to invalid resignee date!";
                        else
                            errormessage = ExecuteImportEmployee(e);
                    }
                    else
                        errormessage = ExecuteImportEmployee(e);

                    // Any result other than "PASSED" is stored in the user's message table along
                    // with the template id; a success message is stored further down.
                    if (errormessage != "PASSED")
                        ReportObj.UpdateQuery2(ref DbConn, "Insert into TBLIMPMESSAGE" + UserId + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");

                    CloseDB();
                }
                else if (importType == "OT")
                {
                    OpenDB();

                    // The period check runs on the same connection before any OT data is touched.
                    webImportObj.GetCheckPeriod(ref DbConn, ref checkperiod);

                    // A closed period saves the message, prompts the user and returns at once, so
                    // none of the later steps (error-log grid, success message, period stamps) run
                    // for this attempt.
                    if (checkperiod == 1)
                    {
                        errormessage = "Payroll Period of " + Period + " has been closed / locked. Not allowed to perform this operation.";
                        ReportObj.UpdateQuery2(ref DbConn, "Insert into TBLIMPMESSAGE" + UserId + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");

                        webImportObj = null;
                        ReportObj = null;
                        MsgBox.MsgPrompt(Page, errormessage);
                        return;
                    }

                    // The helper fills this list during processing, and it is kept in session
                    // afterwards.
                    List<string> listprocessimport = new List<string>();
                    // Passes the selected template id, the file name, the template's display text,
                    // both checkbox states and the permanent header/detail table names.
                    errormessage = webImportObj.ProcessFileImportOT(ref DbConn, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), ddlFileImport.SelectedItem.Text.ToString().TrimEnd(), ddlTempIDProc.SelectedItem.Text.ToString().TrimEnd(), chkProcess.Checked, chkTC.Checked, "IMPORTTRXHD", "IMPORTTRXDT", lblProgress, pbImportStatus, e, ref listprocessimport);

                    // Stamps the page's period and cycle on reference and timecard rows tied to
                    // this file name; TIMECARD matches on DOC_NAME rather than DOCNAME.
                    ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REF set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                    ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                    ReportObj.UpdateQuery2(ref DbConn, "Update TIMECARD set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOC_NAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");

                    Session["listProcessImport"] = listprocessimport;
                    CloseDB();
                }
                else if (importType == "CAREER")
                {
                    OpenDB();
                    List<string> listprocessimport = new List<string>();
                    // CAREER imports skip the closed-period check and take only the template id
                    // and progress controls.
                    errormessage = webImportObj.ProcessFileImportCareer(ref DbConn, tempid, lblProgress, pbImportStatus, e, ref listprocessimport);

                    Session["listProcessImport"] = listprocessimport;
                    CloseDB();
                }
                else if (importType == "PAYROLL")
                {
                    OpenDB();
                    List<string> listprocessimport = new List<string>();

                    webImportObj.GetCheckPeriod(ref DbConn, ref checkperiod);

                    if (checkperiod == 1)
                    {
                        errormessage = "Payroll Period of " + Period + " has been closed / locked. Not allowed to perform this operation.";
                        ReportObj.UpdateQuery2(ref DbConn, "Insert into TBLIMPMESSAGE" + UserId + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");

                        webImportObj = null;
                        ReportObj = null;
                        MsgBox.MsgPrompt(Page, errormessage);
                        return;
                    }


                    // PAYROLL uses the same OT routine with the same arguments, including the
                    // permanent IMPORTTRXHD/IMPORTTRXDT tables.
                    errormessage = webImportObj.ProcessFileImportOT(ref DbConn, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), ddlFileImport.SelectedItem.Text.ToString().TrimEnd(), ddlTempIDProc.SelectedItem.Text.ToString().TrimEnd(), chkProcess.Checked, chkTC.Checked, "IMPORTTRXHD", "IMPORTTRXDT", lblProgress, pbImportStatus, e, ref listprocessimport);

                    ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REF set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                    ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                    ReportObj.UpdateQuery2(ref DbConn, "Update TIMECARD set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOC_NAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");

                    Session["listProcessImport"] = listprocessimport;
                    CloseDB();
                }
                else if (importType == "INCENTIVES")
                {
                    OpenDB();

                    webImportObj.GetCheckPeriod(ref DbConn, ref checkperiod);

                    if (checkperiod == 1)
                    {
                        errormessage = "Payroll Period of " + Period + " has been closed / locked. Not allowed to perform this operation.";
                        ReportObj.UpdateQuery2(ref DbConn, "Insert into TBLIMPMESSAGE" + UserId + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");

                        webImportObj = null;
                        ReportObj = null;
                        MsgBox.MsgPrompt(Page, errormessage);
                        return;
                    }


                    List<string> listprocessimport = new List<string>();

                    // Incentive import with its boolean argument fixed to false.
                    errormessage = webImportObj.ProcessFileImportIncentive(ref DbConn, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), false, lblProgress, pbImportStatus, e, ref listprocessimport);

                    Session["IsProcessImport"] = "1";

                    ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REF set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                    ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                    ReportObj.UpdateQuery2(ref DbConn, "Update TIMECARD set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOC_NAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                    Session["listProcessImport"] = listprocessimport;
                    Session["IsProcessImport"] = "1";
                    CloseDB();
                }
                else if (importType == "ALLOWANCE")
                {
                    OpenDB();
                    webImportObj.GetCheckPeriod(ref DbConn, ref checkperiod);

                    if (checkperiod == 1)
                    {
                        errormessage = "Payroll Period of " + Period + " has been closed / locked. Not allowed to perform this operation.";
                        ReportObj.UpdateQuery2(ref DbConn, "Insert into TBLIMPMESSAGE" + UserId + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");

                        webImportObj = null;
                        ReportObj = null;
                        MsgBox.MsgPrompt(Page, errormessage);
                        return;
                    }

                    // The allowance routine gets only the template id and label; it gets no
                    // progress bar or list, so the session list is left unchanged.
                    errormessage = webImportObj.ProcessFileImportAllowance(ref DbConn, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), lblProgress);
                    CloseDB();
                }
                else if (importType == "DYNAMICPAYROLL")
                {
                    OpenDB();
                    webImportObj.GetCheckPeriod(ref DbConn, ref checkperiod);

                    if (checkperiod == 1)
                    {
                        errormessage = "Payroll Period of " + Period + " has been closed / locked. Not allowed to perform this operation.";
                        ReportObj.UpdateQuery2(ref DbConn, "Insert into TBLIMPMESSAGE" + UserId + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");

                        webImportObj = null;
                        ReportObj = null;
                        MsgBox.MsgPrompt(Page, errormessage);
                        return;
                    }

                    // The timestamp suffix makes the temporary table names unique per run; "hh" is
                    // a 12-hour hour.
                    string FormatDate = DateTime.Now.ToString("yyyyMMddhhmmss");
                    string DbDynTemp = ("DYNTEMP" + FormatDate).ToString();
                    // Names starting with # are SQL Server local temporary tables, visible only on
                    // the connection that created them, so every use must stay on this DbConn
                    // before CloseDB.
                    string TempHTable = ("#TempIMPORTTRXHD_" + FormatDate).ToString();
                    string TempDTable = ("#TempIMPORTTRXDT_" + FormatDate).ToString();

                    errormessage = "PASSED";
                    // The preset "PASSED" is replaced by whatever the template builder returns;
                    // only "PASSED" lets the dynamic import go ahead.
                    errormessage = webImportObj.CreateDynamicMasterTempalte(ref DbConn, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), DbDynTemp, TempHTable, TempDTable);

                    if (errormessage == "PASSED")
                    {
                        // SELECT INTO creates the DYN tables with the columns of the permanent
                        // tables, copying only rows whose TempID equals the given literal.
                        ReportObj.UpdateQuery2(ref DbConn, " Select * into  IMPORTTRXHDDYN from IMPORTTRXHD Where TempID='%#%#%'");
                        ReportObj.UpdateQuery2(ref DbConn, " Select * into  IMPORTTRXDTDYN from IMPORTTRXDT Where TempID='%#%#%'");
                        // The detail copy gains an extra TIMECARDMAP column that the permanent
                        // detail table lacks.
                        ReportObj.UpdateQuery2(ref DbConn, " Alter table  IMPORTTRXDTDYN Add TIMECARDMAP nvarchar(15) ");

                        // Relabels the header copy with the generated dynamic template id.
                        ReportObj.UpdateQuery2(ref DbConn, " Update IMPORTTRXHDDYN Set TempID='" + DbDynTemp + "' ");
                        ReportObj.UpdateQuery2(ref DbConn, " Insert into IMPORTTRXDTDYN Set TempID='" + DbDynTemp + "' ");

                        // Appends the rows built by CreateDynamicMasterTempalte from the temporary
                        // tables.
                        ReportObj.UpdateQuery2(ref DbConn, " Insert into IMPORTTRXHDDYN Select * from " + TempHTable);
                        ReportObj.UpdateQuery2(ref DbConn, " Insert into IMPORTTRXDTDYN Select * from " + TempDTable);

                        List<string> listprocessimport = new List<string>();
                        // Same OT routine, but run against the generated template id and the
                        // temporary tables instead of the permanent ones.
                        errormessage = webImportObj.ProcessFileImportOT(ref DbConn, DbDynTemp, ddlFileImport.SelectedItem.Text.ToString().TrimEnd(), ddlTempIDProc.SelectedItem.Text.ToString().TrimEnd(), chkProcess.Checked, chkTC.Checked, TempHTable, TempDTable, lblProgress, pbImportStatus, e, ref listprocessimport);

                        ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REF set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                        ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");
                        ReportObj.UpdateQuery2(ref DbConn, "Update TIMECARD set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOC_NAME)='" + EscapeSqlLiteral(filename.TrimEnd()) + "' ");

                        Session["listProcessImport"] = listprocessimport;

                    }

                    CloseDB();

                }

                // Common tail for every branch that did not return: resets the flag and the
                // progress bar.
                Session["IsProcessImport"] = "1";
                pbImportStatus.Value = 0;
                pbImportStatus.Maximum = 100;
                pbImportStatus.Minimum = 0;
                e.UpdateProgress(0);

                // Re-reads tempid from the dropdown, since the branches above may reuse the field.
                tempid = ddlTempIDProc.SelectedValue.ToString().TrimEnd();


                DataTable DTable = new DataTable();

                OpenDB();
                // Reads the distinct error rows; if the fill fails, DTable becomes null, the
                // session copy is cleared and the grid is not rebound.
                if (!ReportObj.FillDataSetForReport(ref DbConn, "Select distinct FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG from  " + DbErrLog, "TBLERRORLOG"))
                {
                    DTable = null;
                }
                else
                {
                    DTable = DbConn.dbDataSet.Tables["TBLERRORLOG"];
                }

                if (DTable != null)
                {
                    Session["dtErrorLog"] = DTable;
                    gvLogError.DataSource = DTable;
                    gvLogError.DataBind();
                }
                else
                {
                    Session["dtErrorLog"] = null;
                }

                // Only the exact result "PASSED" counts as success; it is replaced with
                // user-facing text, the import file is deleted and the message is stored.
                if (errormessage == "PASSED")
                {
                    errormessage = "Import Successful!";
                    string Tempfilename = "";
                    // The count guards keep empty dropdowns from throwing; the file here comes
                    // from SelectedValue, not the item text used elsewhere.
                    if (ddlTempIDProc.Items.Count > 0)
                    {
                        tempid = ddlTempIDProc.SelectedValue.ToString().TrimEnd();
                    }

                    if (ddlFileImport.Items.Count > 0)
                    {
                        Tempfilename = ddlFileImport.SelectedValue.ToString().TrimEnd();
                    }

                    webImportObj.DeleteImportFile(ref DbConn, tempid, Tempfilename);

                    ReportObj.UpdateQuery2(ref DbConn, "Insert into TBLIMPMESSAGE" + UserId + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                }

                // Reopens the connection only if DbConn is null.
                if (DbConn == null) OpenDB();
                // Repeats the period/cycle stamps for every import type, including EMPLOYEE,
                // CAREER and ALLOWANCE, which do not stamp inside their branches; the file text is
                // trimmed on both sides here.
                ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REF set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(ddlFileImport.SelectedItem.Text.Trim()) + "' ");
                ReportObj.UpdateQuery2(ref DbConn, "Update TABLE_REFPERM set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOCNAME)='" + EscapeSqlLiteral(ddlFileImport.SelectedItem.Text.Trim()) + "' ");
                ReportObj.UpdateQuery2(ref DbConn, "Update TIMECARD set Period='" + EscapeSqlLiteral(txtPeriod.Text.TrimEnd()) + "' , Cycle='" + EscapeSqlLiteral(ddlCycle.SelectedValue.ToString().TrimEnd()) + "' Where RTRIM(DOC_NAME)='" + EscapeSqlLiteral(ddlFileImport.SelectedItem.Text.Trim()) + "' ");
                webImportObj = null;
                ReportObj = null;
                e = null;
                CloseDB();
            }
            else
            {
                // When either allowance check fails nothing is imported; the session flag becomes
                // "1" only when the token's custom-code value is "1", and a missing token or empty
                // value gives "0".
                string tempcustomcode = (Session["EPayrollToken"] != null && !String.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX)) ? ((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX : "0";
                Session["ERRORALLOWANCETEMPLATE"] = ((!String.IsNullOrEmpty(tempcustomcode) && tempcustomcode == "1") ? "1" : "0");
            }
        }

        /// <summary>
        /// Runs the employee import on its own connection, hides the progress bar afterwards,
        /// prompts on any non-"PASSED" result and returns the helper's result either way.
        /// </summary>
        private string ExecuteImportEmployee(EO.Web.ProgressTaskEventArgs e)
        {
            OpenDB();

            pbImportStatus.Visible = true;
            pbImportStatus.Value = 0;

            csWebImportMod webImportObj = new csWebImportMod();

            errormessage = "";

            List<string> listprocessimport = new List<string>();
            // Stores the selected file name in session before the import runs.
            Session["FileNameImport"] = ddlFileImport.SelectedItem.Text.ToString().TrimEnd();

            errormessage = webImportObj.ProcessFileImportEmployeeNew(ref DbConn, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), lblProgress, pbImportStatus, e, hfProcess, ref listprocessimport);
            // The employee routine's list is not kept; the session list is cleared instead.
            Session["listProcessImport"] = null;
            webImportObj = null;

            pbImportStatus.Visible = false;
            pbImportStatus.Value = 0;
            pbImportStatus.Maximum = 100;
            pbImportStatus.Minimum = 0;

            e.UpdateProgress(0);

            CloseDB();
            if (errormessage != "PASSED")
            {
                MsgBox.ErrPrompt(Page, errormessage);
                return errormessage;
            }
            else
                return errormessage;
        }

        /// <summary>
        /// Resets the session flag to "0"; the progress task sets it back to "1" when it runs.
        /// </summary>
        protected void btnProcessImport_Click(object sender, EventArgs e)
        {
            Session["IsProcessImport"] = "0";
        }

        /// <summary>
        /// Switches to view 5 and rebinds the timecard grid, with hfEvent set to "Search" only
        /// while the bind runs.
        /// </summary>
        protected void txtSearchByTC_OnTextChanged(object sender, EventArgs e)
        {
            hfEvent.Value = "Search";
            hfMPIndex.Value = "5";
            MultiView1.ActiveViewIndex = 5;
            BindgvTimeCard();
            MultiView1.ActiveViewIndex = 5;
            hfEvent.Value = "";
        }


        #region "Methods"
        /// <summary>
        /// Adds the argument to TotalAmount and returns it unchanged, so each call both yields the
        /// value and accumulates it; e.g. calls with 10.50 and 4.25 leave a total of 14.75.
        /// </summary>
        public decimal GetAmount(decimal ValueEE)
        {
            TotalAmount += ValueEE;
            return ValueEE;
        }

        /// <summary>
        /// Returns the sum of all GetAmount calls since TotalAmount was last set.
        /// </summary>
        public decimal GetTotalValueEE()
        {
            return TotalAmount;
        }

        /// <summary>
        /// Same accumulate-and-return pattern as GetAmount, but for TotalFreq.
        /// </summary>
        public decimal GetFreq(decimal Freq)
        {
            TotalFreq += Freq;
            return Freq;
        }
        /// <summary>
        /// Returns the sum of all GetFreq calls since TotalFreq was last set.
        /// </summary>
        public decimal GetTotalFreq()
        {
            return TotalFreq;
        }

        /// <summary>
        /// Binds the reference-table grid only when view 2 is selected: it sets the page size,
        /// loads three lookup tables into session, builds an optional search filter and fetches one
        /// page of rows.
        /// </summary>
        protected void BindgvTableRef()
        {
            if (hfMPIndex.Value != "2")
                return;

            MultiView1.ActiveViewIndex = 2;
            divSearch.Visible = true;
            // When sQueryString is "1", the page-size selector is hidden and the page size is
            // fixed at 10 rows.
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 10;
            }
            else
            {
                // Convert.ToInt16 throws if the selected page size is not numeric.
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }
            // Runs before the query below, which reads pstart and pend.
            GetPage();

            string FileName = "";
            if (ddlFileImportView.Items.Count > 0)
            {
                FileName = ddlFileImportView.SelectedItem.Text.ToString().TrimEnd();
            }
            else
            {
                // With no files listed, the method returns before opening the database and leaves
                // the grid as it was.
                return;
            }

            OpenDB();
            ReportFlexAdapter ReportObj = new ReportFlexAdapter();
            string Period = "";
            Period = ((LoginToken)Session["LoginToken"]).Period.ToUpper();

            // The period's first four characters serve as the year, so Period needs at least four
            // characters or Substring throws; the blank union row sorts first and gives an empty
            // choice.
            ReportObj.FillDataSetForReport(ref DbConn, "Select * from (Select top 1 '' as Allow_Code, '' as AllowDesc union Select distinct ALLOW_CODE, [DESC] as AllowDesc from ALLOWNCE Where year='" + Period.Substring(0, 4).TrimEnd() + "') AA order by Allow_Code ", "TBLPAYCODE");
            Session["dtPAYCODE"] = DbConn.dbDataSet.Tables["TBLPAYCODE"];

            // Keeps employees with no termination date, a placeholder year of 1900 or earlier, or
            // a termination in or after the period's year.
            ReportObj.FillDataSetForReport(ref DbConn, "Select * from (Select top 1 '' as Emp_no, '' as EMp_NAme union Select distinct EMP_NO, EMP_NAME from EMPLOYEE Where (Termination_Date is null) or Year(termination_date) <= 1900 or Year(Termination_Date) >= " + Period.Substring(0, 4).TrimEnd() + "  ) BB order by EMP_NO ", "TBLEMPSELECT");
            Session["dtEMPSELECT"] = DbConn.dbDataSet.Tables["TBLEMPSELECT"];

            // Fixed rate-type list: a blank entry, DR and AT.
            ReportObj.FillDataSetForReport(ref DbConn, "Select top 1 '' as RATETYPE, '' as RATETYPEDESC union Select top 1 'DR' as RATETYPE, 'DAILY RATE' as RATETYPEDESC union Select top 1 'AT' as RATETYPE, 'ALLOWANCE TABLE' as RATETYPEDESC ", "TBLRATETYPE");
            Session["dtRATETYPE"] = DbConn.dbDataSet.Tables["TBLRATETYPE"];

            DataTable DTable = new DataTable();
            string SearchFilter = "";
            if (txtSearchTblRef.Text.ToString().TrimEnd() != "")
            {
                // Single quotes are doubled for the SQL literal; only the three listed search
                // fields produce a filter, and any other selection adds none.
                string SearchText = txtSearchTblRef.Text.ToString().Replace("'", "''");
                if (ddlSearchByTblRef.SelectedValue.ToString().TrimEnd() == "EMP_NO")
                {
                    SearchFilter = " and RTRIM(EMP_NO) = '" + SearchText + "' ";
                }
                else if (ddlSearchByTblRef.SelectedValue.ToString().TrimEnd() == "WORKING_STORE")
                {
                    SearchFilter = " and RTRIM(WORKING_STORE) = '" + SearchText + "' ";
                }
                else if (ddlSearchByTblRef.SelectedValue.ToString().TrimEnd() == "FIELD")
                {
                    SearchFilter = " and RTRIM(FIELD) = '" + SearchText + "' ";
                }
            }

            csWebImportMod webImportObj = new csWebImportMod();
            // The helper builds the paged SQL from the file name, the filter and the page bounds.
            string SqlTableRef = webImportObj.GetSQLGridImportRef2(FileName, SearchFilter, pstart.ToString(), pend.ToString());
            if (ReportObj.FillDataSetForReport(ref DbConn, SqlTableRef, "TABLE_REF"))
            {
                DTable = DbConn.dbDataSet.Tables["TABLE_REF"];
            }
            else
            {
                DTable = null;
            }

            Session["dtTableRef"] = DTable;
            gvTableRef.DataSource = DTable;
            gvTableRef.DataBind();
            ReportObj = null;
            CloseDB();

            // Hides the grid's built-in bottom pager row with inline CSS.
            if (gvTableRef.BottomPagerRow != null) gvTableRef.BottomPagerRow.Attributes["style"] = "display:none";
        }
        #endregion

        #endregion
    }
}
