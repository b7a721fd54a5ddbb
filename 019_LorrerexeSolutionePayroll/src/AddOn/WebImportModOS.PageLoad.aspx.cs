/*
 * Drives the payroll import page's load cycle and search dialog. Each request rebuilds the
 * spreadsheet column-letter table, rebinds grids from DataTables kept in session, and checks a
 * per-user message table for the outcome of an earlier import run. If a result is there it shows a
 * success or error prompt, drops the per-user work tables and may produce a resignation report. On
 * first load it fills dropdowns and session lookup tables and opens the template tab. Session keys
 * and hidden fields carry state between requests, and the search handlers fill in a missing range
 * bound before rebinding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.Reports;
using System.Data.SqlClient;
using Lorrerex.eSolution;
using Lorrerex.eSolution.ePayroll.Bank;
using FlexCel.Core;
using Renci.SshNet;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Core;
using DataAccess;
using System.Drawing;
namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Maps zero-based index to spreadsheet column letters, A through CZ (indexes 0 to 103,
            // so 26 is "AA" and 27 is "AB"); the first-load loop at 357 reads all 104 entries, so
            // colarr must hold at least that many.
            colarr[0] = "A"; colarr[1] = "B"; colarr[2] = "C"; colarr[3] = "D"; colarr[4] = "E"; colarr[5] = "F"; colarr[6] = "G"; colarr[7] = "H"; colarr[8] = "I"; colarr[9] = "J"; colarr[10] = "K"; colarr[11] = "L"; colarr[12] = "M"; colarr[13] = "N"; colarr[14] = "O"; colarr[15] = "P"; colarr[16] = "Q"; colarr[17] = "R"; colarr[18] = "S"; colarr[19] = "T"; colarr[20] = "U"; colarr[21] = "V"; colarr[22] = "W"; colarr[23] = "X"; colarr[24] = "Y"; colarr[25] = "Z";
            colarr[26] = "AA"; colarr[27] = "AB"; colarr[28] = "AC"; colarr[29] = "AD"; colarr[30] = "AE"; colarr[31] = "AF"; colarr[32] = "AG"; colarr[33] = "AH"; colarr[34] = "AI"; colarr[35] = "AJ"; colarr[36] = "AK"; colarr[37] = "AL"; colarr[38] = "AM"; colarr[39] = "AN"; colarr[40] = "AO"; colarr[41] = "AP"; colarr[42] = "AQ"; colarr[43] = "AR"; colarr[44] = "AS"; colarr[45] = "AT"; colarr[46] = "AU"; colarr[47] = "AV"; colarr[48] = "AW"; colarr[49] = "AX"; colarr[50] = "AY"; colarr[51] = "AZ";
            colarr[52] = "BA"; colarr[53] = "BB"; colarr[54] = "BC"; colarr[55] = "BD"; colarr[56] = "BE"; colarr[57] = "BF"; colarr[58] = "BG"; colarr[59] = "BH"; colarr[60] = "BI"; colarr[61] = "BJ"; colarr[62] = "BK"; colarr[63] = "BL"; colarr[64] = "BM"; colarr[65] = "BN"; colarr[66] = "BO"; colarr[67] = "BP"; colarr[68] = "BQ"; colarr[69] = "BR"; colarr[70] = "BS"; colarr[71] = "BT"; colarr[72] = "BU"; colarr[73] = "BV"; colarr[74] = "BW"; colarr[75] = "BX"; colarr[76] = "BY"; colarr[77] = "BZ";
            colarr[78] = "CA"; colarr[79] = "CB"; colarr[80] = "CC"; colarr[81] = "CD"; colarr[82] = "CE"; colarr[83] = "CF"; colarr[84] = "CG"; colarr[85] = "CH"; colarr[86] = "CI"; colarr[87] = "CJ"; colarr[88] = "CK"; colarr[89] = "CL"; colarr[90] = "CM"; colarr[91] = "CN"; colarr[92] = "CO"; colarr[93] = "CP"; colarr[94] = "CQ"; colarr[95] = "CR"; colarr[96] = "CS"; colarr[97] = "CT"; colarr[98] = "CU"; colarr[99] = "CV"; colarr[100] = "CW"; colarr[101] = "CX"; colarr[102] = "CY"; colarr[103] = "CZ";
            // The flag is set to "1" on every request at 42, so the period confirmation div is
            // hidden on every load after the first in a session.
            if (object.Equals(Session["IsProcessImport"], "1"))
            {
                divPeriodConfirm.Visible = false;
            }
            // The active view index is kept in a hidden field; the checks below compare it to "2"
            // and "4" to decide which reference grid to rebind.
            hfMPIndex.Value = MultiView1.ActiveViewIndex.ToString();
            Session["IsProcessImport"] = "1";

            // Gives a one-based page number from the time card page dropdown, for example
            // SelectedIndex 2 gives 3; it is left unchanged when the dropdown is empty.
            if (ddlPageTC.Items.Count > 0)
            {
                startcount3 = (ddlPageTC.SelectedIndex + 1);
            }
            hfCodeIndex.Value = hfCodeIndex.Value;
            hfTCIndexPage.Value = gvTimeCard.PageIndex.ToString();
            // The upper-cased user id is appended to the names of the per-user work tables read
            // and dropped below, such as TBLIMPMESSAGE and TBLIMPPROC.
            string UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            OpenDB();
            // Grids are rebound from DataTables held in session, and only when they have no
            // DataSource yet, so their contents survive postbacks without querying again.
            if (Session["dtImportDtl"] != null)
            {
                if (gvImportDtl.DataSource == null)
                {

                    gvImportDtl.DataSource = Session["dtImportDtl"] as DataTable;
                    gvImportDtl.DataBind();
                }

            }
            // The permanent reference grid is rebound only while view 4 is active, and the
            // reference grid below only while view 2 is active.
            if (Session["dtTableRefPerm"] != null)
            {
                if (hfMPIndex.Value == "4")
                {
                    if (gvTableRefPerm.DataSource == null)
                    {
                        gvTableRefPerm.DataSource = Session["dtTableRefPerm"] as DataTable;
                        gvTableRefPerm.DataBind();
                        string ThisRowIndex = hfRowIndexRefPerm.Value;
                    }
                }
            }
            if (Session["dtTableRef"] != null)
            {
                if (hfMPIndex.Value == "2")
                {
                    if (gvTableRef.DataSource == null)
                    {
                        gvTableRef.DataSource = Session["dtTableRef"] as DataTable;
                        gvTableRef.DataBind();
                        string ThisRowIndex = hfRowIndexRef.Value;

                    }
                }
            }

            // Time card rebinding goes through the page dropdown handler, which is called directly
            // with null event args.
            if (Session["dtTimeCard"] != null)
            {
                ddlPageTC_SelectedIndexChanged(ddlPageTC, null);
            }

            if (Session["dtDataImport"] != null)
            {
                if (gvDataImport.DataSource == null)
                {
                    gvDataImport.DataSource = Session["dtDataImport"] as DataTable;
                    gvDataImport.DataBind();
                }
            }

            OpenDB();
            ReportFlexAdapter util = new ReportFlexAdapter();
            // Reads at most one row from the user's message table, skipping rows with an empty or
            // null TEMPID; isRead is whatever FillDataSetForReport returns.
            bool isRead = util.FillDataSetForReport(ref DbConn, "Select top 1 * from TBLIMPMESSAGE" + UserID + " WHERE TEMPID <> '' AND TempID IS NOT NULL", "TBLIMPORTMESSAGE");
            util = null;
            string TempIdxx = "";
            if (isRead)
            {
                // With top 1 there is at most one row, so TempIdxx ends up as that row's TEMPID,
                // or "" when the table has no qualifying row.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TBLIMPORTMESSAGE"].Rows)
                {
                    TempIdxx = dr["TEMPID"].ToString().TrimEnd();
                }
            }


            // Both tests are needed: a read can succeed and still return no row, which leaves
            // TempIdxx empty and skips the result handling.
            if (isRead && TempIdxx != "")
            {
                DataTable dtErrorLog = new DataTable();
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TBLIMPORTMESSAGE"].Rows)
                {
                    ReportFlexAdapter util1 = new ReportFlexAdapter();
                    errormessage = dr["ImportMessage"].ToString().TrimEnd();
                    string FileNameTemp = dr["TEMPID"].ToString().TrimEnd();
                    // The message table is dropped as soon as its row is read, so an import
                    // outcome is reported once and is not shown again on the next request.
                    util1.UpdateQuery2(ref DbConn, "Drop table TBLIMPMESSAGE" + UserID);
                    // Builds the error log table name from "IMPERRLOG", the TEMPID and the user
                    // id, then strips spaces, hyphens, dots, brackets, parentheses and slashes;
                    // for example TEMPID "PAY-01 (A)" and user "USR1" give "IMPERRLOGPAY01AUSR1".
                    string sTableNameTemp = " IMPERRLOG" + FileNameTemp + UserID;
                    sTableNameTemp = sTableNameTemp.Replace(" ", "");
                    sTableNameTemp = sTableNameTemp.Replace("  ", "");
                    sTableNameTemp = sTableNameTemp.Replace("   ", "");
                    sTableNameTemp = sTableNameTemp.Replace("-", "");
                    sTableNameTemp = sTableNameTemp.Replace(".", "");
                    sTableNameTemp = sTableNameTemp.Replace("(", "");
                    sTableNameTemp = sTableNameTemp.Replace(")", "");
                    sTableNameTemp = sTableNameTemp.Replace("]", "");
                    sTableNameTemp = sTableNameTemp.Replace("[", "");
                    sTableNameTemp = sTableNameTemp.Replace("/", "");
                    sTableNameTemp = sTableNameTemp.Replace("\\", "");
                    sTableNameTemp = sTableNameTemp.Trim();
                    bool isRead2;
                    // A failed read sets dtErrorLog to null, which clears the session copy and
                    // leaves logcount at zero.
                    isRead2 = util1.FillDataSetForReport(ref DbConn, " Select distinct FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG  from " + sTableNameTemp, "TBLERRORLOG");
                    if (isRead2 == false)
                        dtErrorLog = null;
                    else
                        dtErrorLog = DbConn.dbDataSet.Tables["TBLERRORLOG"];

                    // logcount is used at 182: any log rows replace the stored message with a
                    // generic error text.
                    int logcount = 0;
                    if (dtErrorLog != null)
                    {
                        Session["dtErrorLog"] = dtErrorLog;
                        gvLogError.DataSource = Session["dtErrorLog"];
                        gvLogError.DataBind();
                        logcount = dtErrorLog.Rows.Count;
                    }
                    else
                    {
                        Session["dtErrorLog"] = null;
                    }
                    // Any message other than exactly "Import Successful!" counts as a failure; the
                    // page switches to view 3 and highlights the log button in brown and white
                    // while the other tab buttons go back to transparent and black.
                    if (errormessage != "Import Successful!")
                    {
                        ReportFlexAdapter util2 = new ReportFlexAdapter();
                        MultiView1.ActiveViewIndex = 3;
                        btnLog.BackColor = System.Drawing.Color.Brown;
                        btnLog.ForeColor = System.Drawing.Color.White; ;
                        btnImportFile.BackColor = System.Drawing.Color.Transparent;
                        btnImportFile.ForeColor = System.Drawing.Color.Black; ;
                        btnTemplate.BackColor = System.Drawing.Color.Transparent;
                        btnTemplate.ForeColor = System.Drawing.Color.Black; ;
                        btnTblRef.BackColor = System.Drawing.Color.Transparent;
                        btnTblRef.ForeColor = System.Drawing.Color.Black;
                        btnTimeCard.BackColor = System.Drawing.Color.Transparent;
                        btnTimeCard.ForeColor = System.Drawing.Color.Black; ;
                        btnMapCode.BackColor = System.Drawing.Color.Transparent;
                        btnMapCode.ForeColor = System.Drawing.Color.Black; ;
                        btnTblRefPerm.BackColor = System.Drawing.Color.Transparent;
                        btnTblRefPerm.ForeColor = System.Drawing.Color.Black;
                        util2 = null;

                        // Drops the process, error log and message tables so the next load does
                        // not pick up this run again.
                        OpenDB();
                        ReportFlexAdapter util3 = new ReportFlexAdapter();
                        util3.UpdateQuery2(ref DbConn, "Drop table TBLIMPPROC" + UserID + "  ");
                        util3.UpdateQuery2(ref DbConn, "Drop table " + sTableNameTemp + "  ");
                        util3.UpdateQuery2(ref DbConn, "Drop table TBLIMPMESSAGE" + UserID);
                        if (logcount > 0)
                        {
                            errormessage = "Error found during the process.";
                        }
                        util3 = null;
                        CloseDB();

                        // The status is captured before errormessage is reset to the success text,
                        // so the field holds the success text for the next comparison.
                        string LastProcessStatus = errormessage;
                        errormessage = "Import Successful!";
                        MsgBox.ErrPrompt(Page, LastProcessStatus);

                    }
                    else
                    {
                        ReportFlexAdapter util4 = new ReportFlexAdapter();
                        // Needs the per-user process table to hold at least one row; its TempTable
                        // column names the staging table the import used.
                        isRead = util4.FillDataSetForReport(ref DbConn, " Select top 1 * from TBLIMPPROC" + UserID, "TBLIMPROCS");
                        fileimportname = DbConn.dbDataSet.Tables["TBLIMPROCS"].Rows[0]["TempTable"].ToString().TrimEnd();

                        isRead = util4.UpdateQuery2(ref DbConn, " Delete from TBLIMPMESSAGE" + UserID);
                        isRead = util4.UpdateQuery2(ref DbConn, "Drop table " + sTableNameTemp + "  ");
                        isRead = util4.UpdateQuery2(ref DbConn, "Drop table TBLIMPMESSAGE" + UserID);
                        // The staging table name is bracket-quoted with any "]" doubled, so "A]B"
                        // becomes "[A]]B]".
                        isRead = util4.UpdateQuery2(ref DbConn, " Drop table [" + fileimportname.Replace("]", "]]") + "]");
                        // The IMPFLLOG row for this staging table is marked processed, imported
                        // and deleted, stamped with the server date and the user id.
                        isRead = util4.UpdateQuery2(ref DbConn, " Update IMPFLLOG Set IsProcess='Y', ProcessDate=GetDate(), UserIDImp=isnull('" + UserID + "','ADMIN') , StatusImport='IMPORTED', StatusFile='DELETED' where RTRIM(Temptable)=RTRIM('" + fileimportname.Replace("'", "''") + "') ");
                        // A resignation report is generated only when IMPRPTPURGE has a row for
                        // this staging table and this user; generating it hides the main view.
                        string GetFileNameImport = util4.DlookUpStr2(ref DbConn, "FileNameTemp", "IMPRPTPURGE", "FileNameTemp='" + fileimportname.Replace("'", "''") + "' and RTRIM(UserID)=RTRIM('" + UserID + "') ");
                        if (GetFileNameImport == fileimportname)
                            GenerateResignReport(fileimportname);
                        util4 = null;

                        DDLTempIDProc_SelectedIndexChanged(ddlTempIDProc, null);
                        string LastProcessStatus = errormessage;
                        errormessage = "Import Successful!";

                        // The result list stored in session is shown in the result list box once
                        // and then cleared.
                        if (Session["listProcessImport"] != null)
                        {
                            divResultProcess.Visible = true;
                            lsdResult.Items.Clear();
                            List<string> lsts = (List<string>)Session["listProcessImport"];
                            foreach (string s in lsts)
                            {
                                lsdResult.Items.Add(s);
                            }
                            Session["listProcessImport"] = null;
                        }
                        MsgBox.MsgPrompt(Page, LastProcessStatus);
                    }
                }
            }

            // The "1" flag is set before this request; the page builds a Crystal error report from
            // the IMPORT message log for the login period and cycle, then clears the flag so the
            // report shows once.
            if (Session["ERRORALLOWANCETEMPLATE"] != null)
            {
                if (Session["ERRORALLOWANCETEMPLATE"].ToString() == "1")
                {
                    RunObj = new PayrollRunAdapter();
                    RunObj.OpenDB();
                    string sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
                    string sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToUpper();
                    Session["COMPANYCODE"] = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToUpper();
                    Session["COMPANYNAME"] = RunObj.GetCurrentCompanyName();
                    DataTable dt = RunObj.GetMessageLog(sPeriod, sCycle, "IMPORT");
                    int totalError = RunObj.GetMessageLogCount(sPeriod, sCycle, "IMPORT");

                    ReportDocument rptDoc = new ReportDocument();
                    string rptPath = Server.MapPath("../Payroll/Reports/ErrorReport.rpt");
                    string sDefaultCompanyName = "DEMO CORPORATION ";
                    // Company code falls back to "DEMO CORPORATION " and company name falls back
                    // to that title when the session values set just above are null.
                    string sTitle = (Session["COMPANYCODE"]) != null ? ((String)Session["COMPANYCODE"]) : sDefaultCompanyName;
                    string sCompanyName = (Session["COMPANYNAME"]) != null ? ((String)Session["COMPANYNAME"]) : sTitle;
                    rptDoc.Load(rptPath);
                    rptDoc.SetDataSource(dt);
                    rptDoc.SetParameterValue("TITLEPARAM", sCompanyName);
                    rptDoc.SetParameterValue("PERIODCYCLE", sPeriod + "/" + sCycle);
                    rptDoc.SetParameterValue("TOTALERRORS", totalError);
                    rptDoc.SetParameterValue("REPORTSUBHEADER", "IMPORT ERROR REPORT");
                    CrystalViewerParam pViewerTAPayregisterMonthly = new CrystalViewerParam();
                    pViewerTAPayregisterMonthly.rptData = rptDoc;
                    pViewerTAPayregisterMonthly.rptMapPath = "../Reports/mainrptframe.aspx";
                    pViewerTAPayregisterMonthly.rptViewerTitle = "Error Report (Import Run)";
                    // The viewer parameters are stored in session and also passed to
                    // CrystalViewer, which shows the report.
                    Session["crViewerParam"] = pViewerTAPayregisterMonthly;
                    CrystalViewer _cryView = new CrystalViewer(Page, pViewerTAPayregisterMonthly);
                    _cryView.ShowReport();
                    Session["ERRORALLOWANCETEMPLATE"] = null;
                    RunObj.CloseDB();
                    MsgBox.ErrPrompt(Page, "PROCESS IMPORT TERMINATED! ");
                }
            }


            // The rest of setup runs only on the first request, not on postbacks.
            if (!IsPostBack)
            {

                txtPeriod.Text = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
                txtPeriod2.Text = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
                string sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToUpper();
                lblPeriodInfo.Text = "  - Period : " + txtPeriod.Text.TrimEnd() + "   Cycle : " + sCycle;
                // When the login cycle is not in the list, FindByValue returns null, IndexOf gives
                // -1, and setting SelectedIndex to -1 clears the selection; ddlCycle then copies
                // that same index.
                ddlCycle2.SelectedIndex = ddlCycle2.Items.IndexOf(ddlCycle2.Items.FindByValue(sCycle));
                ddlCycle.SelectedIndex = ddlCycle2.SelectedIndex;
                Session["IsProcessImport"] = "1";
                hfEvent.Value = "";
                DivParam.Visible = false;
                divmain.Disabled = false;
                txtEmpNo.Enabled = true;
                // The time card mapping dropdown has four fixed hour codes, each with a value
                // equal to its text.
                ddlTCMap.Items.Clear();
                ddlTCMap.Items.Add("T10_HR");
                ddlTCMap.Items[0].Value = "T10_HR";
                ddlTCMap.Items.Add("T15_HR");
                ddlTCMap.Items[1].Value = "T15_HR";
                ddlTCMap.Items.Add("T20_HR");
                ddlTCMap.Items[2].Value = "T20_HR";
                ddlTCMap.Items.Add("TPH_HR");
                ddlTCMap.Items[3].Value = "TPH_HR";
                divEditTC.Visible = false;
                DivBtnReportShow.Visible = false;
                DivPreview.Visible = false;
                divSearchFunc.Visible = false;
                btnDelRef.Visible = false;
                btnAddRef.Visible = false;
                hfEvent.Value = "Clear Search";
                hfEventTC.Value = "Clear Search TC";
                btnPreviewTC.Visible = true;
                btnExportExcelTC.Visible = true;
                btnExportPDFTC.Visible = true;
                OpenDB();
                util = new ReportFlexAdapter();
                util.FillDataSetForReport(ref DbConn, "Select distinct TSCODE from PSMAPCODE Where CategoryCode='" + ddlCategoryCode.SelectedValue.ToString().TrimEnd().Replace("'", "''") + "' ", "TBLDDLCODE");
                Session["dtTSCODE"] = DbConn.dbDataSet.Tables["TBLDDLCODE"];
                CloseDB();

                string year1 = "";
                year1 = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

                OpenDB();
                // The first four characters of the period are used as the year. The union with a
                // blank row makes an empty code sort first as the "no selection" entry.
                util.FillDataSetForReport(ref DbConn, "Select * from (Select top 1 '' as Allow_Code, '' as AllowDesc union Select distinct ALLOW_CODE, [DESC] as AllowDesc from ALLOWNCE Where year='" + year1.Substring(0, 4).TrimEnd() + "') AA order by Allow_Code ", "TBLPAYCODE");
                Session["dtPAYCODE"] = DbConn.dbDataSet.Tables["TBLPAYCODE"];

                // Lists employees with no termination date, a date in or before year 1900, or a
                // termination year at or after the period year, plus a blank first row.
                util.FillDataSetForReport(ref DbConn, "Select * from (Select top 1 '' as Emp_no, '' as EMp_NAme union Select distinct EMP_NO, EMP_NAME from EMPLOYEE Where (Termination_Date is null) or Year(termination_date) <= 1900 or Year(Termination_Date) >= " + year1.Substring(0, 4).TrimEnd() + " ) BB order by EMP_NO ", "TBLEMPSELECT");
                Session["dtEMPSELECT"] = DbConn.dbDataSet.Tables["TBLEMPSELECT"];
                // Builds a three-row rate type list: blank, DR (daily rate) and AT (allowance
                // table).
                util.FillDataSetForReport(ref DbConn, "Select top 1 '' as RATETYPE, '' as RATETYPEDESC union Select top 1 'DR' as RATETYPE, 'DAILY RATE' as RATETYPEDESC union Select top 1 'AT' as RATETYPE, 'ALLOWANCE TABLE' as RATETYPEDESC ", "TBLRATETYPE");
                Session["dtRATETYPE"] = DbConn.dbDataSet.Tables["TBLRATETYPE"];
                CloseDB();

                pagemodeTC("BROWSE");

                OpenDB();
                csWebImportMod wObj = new csWebImportMod();
                wObj.FillDDLCategoryCode(ref DbConn, ddlCategoryCode, "TBLCATCODE");
                wObj.FillInDDLRateType(ref DbConn, ddlRate);
                wObj.FillDDLAllowanceList(ref DbConn, false, "TBLALLOWANCELISTED", ddlAllowanceList);
                wObj.FillDDLEmployeeList(ref DbConn, false, "TBLEMPLOYEELISTED", ddlEmployeeList);
                wObj = null;

                ReportFlexAdapter util2 = new ReportFlexAdapter();
                // Drops any per-user process and message tables left from earlier sessions so the
                // result check at 116 does not report a stale run.
                util2.UpdateQuery2(ref DbConn, "Drop table TBLIMPPROC" + UserID + "  ");
                util2.FillDataSetForReport(ref DbConn, "Drop table TBLIMPMESSAGE" + UserID, "TBLIMPORTMESSAGE");
                util2 = null;
                CloseDB();
                isProcessRun = "NO";

                pnlBtnDetail.Visible = true;
                divBtnDetail.Visible = pnlBtnDetail.Visible;
                divBtnDetail.Visible = pnlBtnDetail.Visible;
                DivBtnHeader.Visible = true;
                hfEvent.Value = "SearchAlw";
                // hfEvent is set to "SearchAlw" before the template tab handler runs, so that tab
                // opens as the initial view.
                btnTemplate_Click(btnTemplate, null);
                StatusMode = "BROWSE";

                // Without a login token the user is sent to Login.aspx; otherwise the token's
                // module is set to its group id and its page to "Export Module".
                if ((LoginToken)HttpContext.Current.Session["LoginToken"] == null)
                    Response.Redirect("Login.aspx");

                if ((LoginToken)HttpContext.Current.Session["LoginToken"] != null)
                {
                    ((LoginToken)HttpContext.Current.Session["LoginToken"]).Module = ((LoginToken)HttpContext.Current.Session["LoginToken"]).GroupID;
                    ((LoginToken)HttpContext.Current.Session["LoginToken"]).Page = "Export Module";
                }

                ddlColumn.Items.Clear();
                ddlColumnCode.Items.Clear();
                // Fills both column dropdowns with A through CZ; ddlColumn uses the letter as
                // value, and ddlColumnCode uses the zero-based index as a string, so "C" has value
                // "2".
                for (int i = 0; i < 104; i++)
                {
                    ddlColumn.Items.Add(colarr[i]);
                    ddlColumn.Items[i].Text = colarr[i];
                    ddlColumn.Items[i].Value = colarr[i];

                    ddlColumnCode.Items.Add(colarr[i]);
                    ddlColumnCode.Items[i].Text = colarr[i];
                    ddlColumnCode.Items[i].Value = Convert.ToString(i);


                }
                OpenDB();
                // Empty criteria, so the template id comes from whatever row DlookUpStr returns
                // from IMPORTTRXHD.
                txtTempID.Text = util.DlookUpStr(ref DbConn, "TEMPID", "IMPORTTRXHD", "");
                util = null;
                CloseDB();

                BrowseMode();

                HideSelectColumn();
                pnlPopup.Visible = false;

                // The process and time card checkboxes appear only for type "OT" or any type
                // containing "PAYROLL" (such as DYNAMICPAYROLL), and are checked whenever they are
                // visible.
                chkProcess.Visible = (DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd().Contains("PAYROLL"));
                chkTC.Visible = chkProcess.Visible;
                chkProcess.Checked = chkProcess.Visible;
                Session["impt_session"] = null;
            }


            // On every request the custom frame is hidden and its source cleared, and the
            // multiview is shown again even if GenerateResignReport hid it earlier.
            framecustom.Attributes.Add("style", "display:none");
            framecustom.Attributes.Add("src", "");
            MultiView1.Visible = true;
            // OpenDB is called several times during load; this final CloseDB ends the request's
            // connection use.
            CloseDB();
        }

        /// <summary>
        /// Replaces the main view with a report preview: it looks up the imported file name in
        /// IMPRPTPURGE for the staging table, builds a workbook from the ResignPurge template in
        /// "RESIGN" mode, and shows sheet 1 in the FlexCel viewer. FlexCel sheet indexes are
        /// one-based, so 1 is the first sheet. When CreateReport returns null the viewer is visible
        /// but has no workbook.
        /// </summary>
        protected void GenerateResignReport(string sFilenametemp)
        {
            MultiView1.Visible = false;
            divmain.Visible = false;
            DivBtnReportShow.Visible = true;
            hfReportActive.Value = "RESIGN";
            DivPreview.Visible = true;
            string sReportTemplatePath = "Template/ResignPurge.template.xls";
            sReportTemplatePath = MapPath(sReportTemplatePath);
            OpenDB();
            ReportFlexAdapter util = new ReportFlexAdapter();
            string fileimportname = util.DlookUpStr2(ref DbConn, "FileNameImport", "IMPRPTPURGE", "FileNameTemp='" + sFilenametemp.Replace("'", "''") + "' ");
            csWebImportMod wObj = new csWebImportMod();
            FlexCel.Core.ExcelFile xlsfile = wObj.CreateReport(ref DbConn, sReportTemplatePath, fileimportname, "RESIGN"); ;
            FlexCelAspViewerImport.Visible = true;

            if (xlsfile != null)
            {
                int _PageNo = 1;
                xlsfile.ActiveSheet = _PageNo;
                FlexCelAspViewerImport.HtmlExport.Workbook = xlsfile;
            }
        }


        private void HideSelectColumnRef()
        {
            if (gvTableRef.Columns.Count > 0)
            {
                gvTableRef.Columns[0].Visible = false;
            }
            else
            {
                gvTableRef.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow gvr in gvTableRef.Rows)
                {
                    gvr.Cells[0].Visible = false;
                }
            }
        }
        /// <summary>
        /// Same rule as HideSelectColumnRef, applied to the map code grid: hide column 0 through
        /// Columns if declared, otherwise hide header and row cells after binding.
        /// </summary>
        private void HideSelectColumn()
        {
            if (gvMapCode.Columns.Count > 0)
            {
                gvMapCode.Columns[0].Visible = false;
            }
            else
            {
                gvMapCode.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow gvr in gvMapCode.Rows)
                {
                    gvr.Cells[0].Visible = false;
                }
            }
        }

        /// <summary>
        /// The type is compared in upper case, so only DYNAMICPAYROLL in any casing rebinds the
        /// import detail grid.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            hfEvent.Value = "SearchAlw";
            if (DDLType.SelectedValue.ToString().ToUpper() == "DYNAMICPAYROLL")
            {
                gvImportDetailDataBind();
            }
        }

        /// <summary>
        /// The allowance range labels and text boxes are shown only for sType "ALLOWANCE"; the "to"
        /// label follows the second box.
        /// </summary>
        protected void SearchDialog(String sType)
        {
            divSearchFunc.Visible = true;
            lblSrcAlwCode.Visible = (sType == "ALLOWANCE");
            txtSrcAlw1.Visible = lblSrcAlwCode.Visible;
            txtSrcAlw2.Visible = lblSrcAlwCode.Visible;
            lblSrcAlwTo.Visible = txtSrcAlw2.Visible;
        }

        protected void SearchDialog2(String sType)
        {
            divSearchFunc2.Visible = true;
        }

        /// <summary>
        /// Sets hfEvent to "Clear Search" and resets the filter label before rebinding the
        /// permanent reference grid.
        /// </summary>
        protected void btnClearSearchPerm_Click(object sender, EventArgs e)
        {
            hfEvent.Value = "Clear Search";
            lblFilterPerm.Text = "Filter : None - All data";
            BindgvTableRefPerm();


        }
        protected void btnClearSearchTC_Click(object sender, EventArgs e)
        {
            hfEventTC.Value = "Clear Search TC";
            lblFilterTCInfo.Text = "Filter : None - All data";
            BindgvTimeCard();
        }
        /// <summary>
        /// A range with one bound filled becomes a single-value range: the filled bound is copied
        /// into the empty one. For example, employee from "E100" with an empty to becomes "E100" to
        /// "E100". The same applies to allowance and WS ranges.
        /// </summary>
        protected void btnOKSearch_Click(object sender, EventArgs e)
        {

            if (txtSrcEmp1.Text.TrimEnd() != "")
            {
                if (txtSrcEmp2.Text.TrimEnd() == "")
                {
                    txtSrcEmp2.Text = txtSrcEmp1.Text;
                }
            }

            if (txtSrcEmp2.Text.TrimEnd() != "")
            {
                if (txtSrcEmp1.Text.TrimEnd() == "")
                {
                    txtSrcEmp1.Text = txtSrcEmp2.Text;
                }
            }

            if (txtSrcAlw1.Text.TrimEnd() != "")
            {
                if (txtSrcAlw2.Text.TrimEnd() == "")
                {
                    txtSrcAlw2.Text = txtSrcAlw1.Text;
                }
            }

            if (txtSrcAlw2.Text.TrimEnd() != "")
            {
                if (txtSrcAlw1.Text.TrimEnd() == "")
                {
                    txtSrcAlw1.Text = txtSrcAlw2.Text;
                }
            }
            if (txtSrcWS1.Text.TrimEnd() != "")
            {
                if (txtSrcWS2.Text.TrimEnd() == "")
                {
                    txtSrcWS2.Text = txtSrcWS1.Text;
                }
            }

            if (txtSrcWS2.Text.TrimEnd() != "")
            {
                if (txtSrcWS1.Text.TrimEnd() == "")
                {
                    txtSrcWS1.Text = txtSrcWS2.Text;
                }
            }

            // Date boxes use the text "NULL" to mean empty, and the copy goes through Value rather
            // than Text.
            if (txtsrcDateTrans1.Text.TrimEnd().ToUpper() != "NULL")
            {
                if (txtsrcDateTrans2.Text.TrimEnd().ToUpper() == "NULL")
                {
                    txtsrcDateTrans2.Value = txtsrcDateTrans1.Value;
                }
            }

            if (txtsrcDateTrans2.Text.TrimEnd().ToUpper() != "NULL")
            {
                if (txtsrcDateTrans1.Text.TrimEnd().ToUpper() == "NULL")
                {
                    txtsrcDateTrans1.Value = txtsrcDateTrans2.Value;
                }
            }

            // hfEvent "Search TimeCard" sends the search to the time card grid; any other value
            // rebinds the permanent reference grid.
            if (hfEvent.Value == "Search TimeCard")
            {
                BindgvTimeCard();
            }
            else
            {
                BindgvTableRefPerm();
            }

            divSearchFunc.Visible = false;
        }
        /// <summary>
        /// Cancel only hides the dialog; the search boxes keep their values and no grid is rebound.
        /// </summary>
        protected void btnCancelSearch_Click(object sender, EventArgs e)
        {
            divSearchFunc.Visible = false;
        }

    }
}
