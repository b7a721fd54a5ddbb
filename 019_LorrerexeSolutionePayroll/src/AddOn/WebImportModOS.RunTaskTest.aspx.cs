/*
 * Drives an import-module page. Two button handlers switch which panel or embedded page is shown
 * and mark the active tab button. A run routine prepares per-user work tables, checks whether the
 * payroll period is locked for period-bound import types, reads the per-template error log, and
 * records an outcome message. Table names carry the session user id, so each user gets separate
 * TBLIMPMESSAGE, TBLIMPPROC and IMPERRLOG tables. Each message becomes a row in the user's message
 * table paired with the template id, and failures are also shown in a prompt.
 */
using System;
using System.Data;
using FlexCel.Report;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using FlexCel.Render;
using System.Data.SqlClient;
using System.Data.Sql;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        /// <summary>
        /// Switches the page to the allowance reference table page: the MultiView is hidden and the
        /// framecustom frame is shown with its src set to TableRefPerm_Allowance.aspx, so that page
        /// loads inside this one.
        /// </summary>
        protected void btnTblRefPerm_Click(object sender, EventArgs e)
        {
            MultiView1.Visible = false;
            framecustom.Visible = true;
            framecustom.Attributes.Add("style", "display:block; border:none;");
            framecustom.Attributes.Add("src", "../ImportModule/TableRefPerm_Allowance.aspx");

            // This button is highlighted brown on white and the six other tab buttons are reset to
            // transparent and black, so only the current tab stands out.
            btnTblRefPerm.BackColor = System.Drawing.Color.Brown;
            btnTblRefPerm.ForeColor = System.Drawing.Color.White;
            btnTblRef.BackColor = System.Drawing.Color.Transparent;
            btnTblRef.ForeColor = System.Drawing.Color.Black;
            btnImportFile.BackColor = System.Drawing.Color.Transparent;
            btnImportFile.ForeColor = System.Drawing.Color.Black;
            btnTemplate.BackColor = System.Drawing.Color.Transparent;
            btnTemplate.ForeColor = System.Drawing.Color.Black;
            btnLog.BackColor = System.Drawing.Color.Transparent;
            btnLog.ForeColor = System.Drawing.Color.Black;
            btnTimeCard.BackColor = System.Drawing.Color.Transparent;
            btnTimeCard.ForeColor = System.Drawing.Color.Black;
            btnMapCode.BackColor = System.Drawing.Color.Transparent;
            btnMapCode.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Shows the log view, index 3 of MultiView1, and hides the header and detail button areas;
        /// divBtnDetail copies pnlBtnDetail's visibility, so it is hidden too, and hfEvent is
        /// cleared.
        /// </summary>
        protected void btnLog_Click(object sender, EventArgs e)
        {
            hfEvent.Value = "";
            MultiView1.ActiveViewIndex = 3;
            pnlBtnDetail.Visible = false;
            DivBtnHeader.Visible = false;
            divBtnDetail.Visible = pnlBtnDetail.Visible;
            // Same highlighting as the other tab handler: this button brown on white, every other
            // tab button transparent and black.
            btnLog.BackColor = System.Drawing.Color.Brown;
            btnLog.ForeColor = System.Drawing.Color.White;
            btnImportFile.BackColor = System.Drawing.Color.Transparent;
            btnImportFile.ForeColor = System.Drawing.Color.Black;
            btnTemplate.BackColor = System.Drawing.Color.Transparent;
            btnTemplate.ForeColor = System.Drawing.Color.Black;
            btnTblRef.BackColor = System.Drawing.Color.Transparent;
            btnTblRef.ForeColor = System.Drawing.Color.Black;
            btnTblRefPerm.BackColor = System.Drawing.Color.Transparent;
            btnTblRefPerm.ForeColor = System.Drawing.Color.Black;
            btnTimeCard.BackColor = System.Drawing.Color.Transparent;
            btnTimeCard.ForeColor = System.Drawing.Color.Black;
            btnMapCode.BackColor = System.Drawing.Color.Transparent;
            btnMapCode.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a SQL string literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, and concatenating null into the query adds nothing.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets for use as a SQL Server identifier, doubling any closing
        /// bracket so it cannot end the identifier early: A]B becomes [A]]B], and null gives [].
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        protected void pbProcessStatus_RunTaskTest()
        {
            string Process = "";
            Process = DDLType.SelectedItem.Value.ToString().TrimEnd();

            // The upper-cased session user id is appended to the work table names, so for user
            // ADMIN they become [TBLIMPMESSAGEADMIN] and [TBLIMPPROCADMIN]; reading SUserId throws
            // if the session holds no EPayrollToken.
            string wCuser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string tblImpMessage = QuoteSqlIdentifier("TBLIMPMESSAGE" + wCuser);
            string tblImpProc = QuoteSqlIdentifier("TBLIMPPROC" + wCuser);
            base.OpenDB();
            ReportFlexAdapter adpReportFlex = new ReportFlexAdapter();
            // Each table is dropped before SELECT INTO recreates it, because SELECT INTO needs the
            // target table not to exist.
            adpReportFlex.UpdateQuery2(ref DbConn, "Drop table " + tblImpMessage + "  ");
            // A SELECT with no FROM yields one row, so the message table starts with one row of
            // two empty varchar(200) columns, and later messages are appended after it.
            adpReportFlex.UpdateQuery2(ref DbConn, "Select cast(space(0) as varchar(200)) as ImportMessage, cast(space(0) as varchar(200)) as TempID into " + tblImpMessage + " ");
            adpReportFlex.UpdateQuery2(ref DbConn, "Drop table " + tblImpProc + "  ");
            // Copies at most one IMPFLLOG row for the current tempid that is not yet processed
            // (IsProcess null or 'F') and whose StatusFile is not DELETED.
            adpReportFlex.UpdateQuery2(ref DbConn, "Select top 1 * into " + tblImpProc + " from IMPFLLOG Where  isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID='" + EscapeSqlLiteral(tempid) + "' ");
            adpReportFlex = null;
            base.CloseDB();
            // errormessage and isProcessRun are page fields, reset here before the checks below.
            errormessage = "";
            isProcessRun = "YES";
            ///*************** Delete Tabl Error Log *****************///
            string tablErrLogProc = " IMPERRLOG" + tempid + wCuser;
            string cUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string wPeriodImpFinal = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            // Removing every space gives the bare table name, e.g. " IMPERRLOG" + "T1" + "ADMIN"
            // becomes IMPERRLOGT1ADMIN, which also drops the leading space added above.
            tablErrLogProc = tablErrLogProc.Replace(" ", "");
            tablErrLogProc = tablErrLogProc.Replace("  ", "");
            tablErrLogProc = tablErrLogProc.Replace("   ", "");


            ReportFlexAdapter adpDrop1 = new ReportFlexAdapter();
            base.OpenDB();
            // Drops this user's error log table for the template before the run.
            adpDrop1.UpdateQuery2(ref DbConn, " Drop table " + QuoteSqlIdentifier(tablErrLogProc));
            base.CloseDB();

            int recordvalidcheck = 0;
            csWebImportMod objErrChk = new csWebImportMod();

            // EMPLOYEE and CAREER imports skip the period check, the other five listed types run
            // it, and any other value falls through with no check.
            if (Process == "EMPLOYEE")
            {
            }
            else if (Process == "OT")
            {
                base.OpenDB();
                // GetCheckPeriod sets recordvalidcheck through its ref argument, and a value of 1
                // means the period is closed or locked; the run then stops here after writing the
                // message to the message table and prompting the user.
                objErrChk.GetCheckPeriod(ref DbConn, ref recordvalidcheck);
                if (recordvalidcheck == 1)
                {
                    errormessage = "Payroll Period of " + wPeriodImpFinal + " has been closed / locked. Not allowed to perform this operation.";
                    adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                    objErrChk = null;
                    adpDrop1 = null;
                    MsgBox.MsgPrompt(base.Page, errormessage);
                    return;
                }
            }
            else if (Process == "CAREER")
            {
            }
            else if (Process == "PAYROLL")
            {
                base.OpenDB();
                // Same locked-period stop as for OT.
                objErrChk.GetCheckPeriod(ref DbConn, ref recordvalidcheck);
                if (recordvalidcheck == 1)
                {
                    errormessage = "Payroll Period of " + wPeriodImpFinal + " has been closed / locked. Not allowed to perform this operation.";
                    adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                    objErrChk = null;
                    adpDrop1 = null;
                    MsgBox.MsgPrompt(base.Page, errormessage);
                    return;
                }
                base.CloseDB();
            }
            else if (Process == "INCENTIVES")
            {
                base.OpenDB();
                // Same locked-period stop as for OT.
                objErrChk.GetCheckPeriod(ref DbConn, ref recordvalidcheck);
                if (recordvalidcheck == 1)
                {
                    errormessage = "Payroll Period of " + wPeriodImpFinal + " has been closed / locked. Not allowed to perform this operation.";
                    adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                    objErrChk = null;
                    adpDrop1 = null;
                    MsgBox.MsgPrompt(base.Page, errormessage);
                    return;
                }
                base.CloseDB();
            }
            else if (Process == "ALLOWANCE")
            {
                base.OpenDB();
                // Same locked-period stop as for OT.
                objErrChk.GetCheckPeriod(ref DbConn, ref recordvalidcheck);
                if (recordvalidcheck == 1)
                {
                    errormessage = "Payroll Period of " + wPeriodImpFinal + " has been closed / locked. Not allowed to perform this operation.";
                    adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                    objErrChk = null;
                    adpDrop1 = null;
                    MsgBox.MsgPrompt(base.Page, errormessage);
                    return;
                }
                base.CloseDB();
            }
            else if (Process == "DYNAMICPAYROLL")
            {
                base.OpenDB();
                // Same locked-period stop as for OT.
                objErrChk.GetCheckPeriod(ref DbConn, ref recordvalidcheck);
                if (recordvalidcheck == 1)
                {
                    errormessage = "Payroll Period of " + wPeriodImpFinal + " has been closed / locked. Not allowed to perform this operation.";
                    adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                    objErrChk = null;
                    adpDrop1 = null;
                    MsgBox.MsgPrompt(base.Page, errormessage);
                    return;
                }
                base.CloseDB();
            }

            // Marks in session that an import has been run; this is reached only when no period
            // check stopped the run.
            Session["IsProcessImport"] = "1";

            // tempid is taken from the selected template here and is used for the log outcome and
            // file deletion below.
            tempid = ddlTempIDProc.SelectedValue.ToString().TrimEnd();

            DataTable ds_ErrorLog = new DataTable();

            base.OpenDB();
            // When FillDataSetForReport returns false the log is treated as absent (null);
            // otherwise the TBLERRORLOG table it filled in DbConn.dbDataSet is used, with DISTINCT
            // collapsing repeated rows.
            if (adpDrop1.FillDataSetForReport(ref DbConn, "Select distinct FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG from  " + QuoteSqlIdentifier(tablErrLogProc), "TBLERRORLOG") == false)
            { ds_ErrorLog = null; }
            else
            {
                ds_ErrorLog = DbConn.dbDataSet.Tables["TBLERRORLOG"];
            }


            // cntError counts the distinct log rows and stays 0 when the log is absent, in which
            // case the session entry is cleared so no earlier log is kept.
            int cntError = 0;
            if (ds_ErrorLog != null)
            {
                Session["dtErrorLog"] = ds_ErrorLog;
                gvLogError.DataSource = ds_ErrorLog;
                gvLogError.DataBind();
                cntError = ds_ErrorLog.Rows.Count;
            }
            else
            {
                Session["dtErrorLog"] = null;
            }


            // The PASSED test comes first, so a PASSED run is reported as successful even when
            // cntError is above zero.
            if (errormessage == "PASSED")
            {
                errormessage = "Import Successful!";


                string wFileImpNameDel = "";
                // On success the imported file for this template is removed through
                // DeleteImportFile, given an empty file name, and the success text is then
                // appended to the message table.
                bool xGeneratedTblRef_Del = objErrChk.DeleteImportFile(ref DbConn, tempid, wFileImpNameDel);
                adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                objErrChk = null;
                adpDrop1 = null;

            }
            else if (errormessage != "PASSED" || cntError > 0)
            {
                // Any log rows replace the message with a generic error-log notice; otherwise the
                // current errormessage text is recorded and prompted as it stands.
                if (cntError > 0)
                {
                    errormessage = "Error Log found during the process.";
                }
                adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "', '" + EscapeSqlLiteral(tempid) + "' ");
                MsgBox.MsgPrompt(base.Page, errormessage);
                objErrChk = null;
                adpDrop1 = null;
            }
            else
            {
                errormessage = "Import Successful!";

                string wFileImpNameDel = "";

                bool xGeneratedTblRef_Del = objErrChk.DeleteImportFile(ref DbConn, tempid, wFileImpNameDel);
                adpDrop1.UpdateQuery2(ref DbConn, "Insert into " + tblImpMessage + " Select '" + EscapeSqlLiteral(errormessage) + "' , '" + EscapeSqlLiteral(tempid) + "' ");
                objErrChk = null;
                adpDrop1 = null;
                isProcessRun = "YES";
            }
            // Closes the connection opened before the error log query, which both outcome branches
            // used.
            base.CloseDB();
        }
    }
}
