/*
 * Prints payslips for a payroll period and exports a payslip error log. The print handler builds a
 * PaySlip from prepareGlobalParam(1) and checks the printer name, value date and expiry date,
 * depending on the payslip-expire setting and the TORMENEX custom flag. It then confirms that
 * P_HTRX holds rows for the locking period. If so, it either stores the generated Crystal report
 * in session for a direct-print popup or hands it to an in-page CrystalViewer. CheckData runs the
 * PaySlip data check and, when its Result table has rows, fills an Excel template with FlexCel and
 * streams it back as an xlsx download.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.IO;
using System.Xml.Serialization;
using System.Net.Mail;
using System.Runtime;
using CrystalDecisions.Shared;
using Newtonsoft.Json;
using System.Text;
using RestSharp;
using CrystalDecisions.CrystalReports.Engine;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using DataAccess;
using ICSharpCode.SharpZipLib;
using System.Data.OleDb;
using HttpCookie = System.Web.HttpCookie;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip : EPayrollBasePage
    {

        #region variable function
        /// <summary>
        /// Page-level parameters, separate from objPayslip.gParam. In the code shown, only
        /// SUserCompany is set here, and it is read by the value-date check.
        /// </summary>
        GlobalParam gParam = new GlobalParam();
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        EMSGlobal adtEmsGlob = new EMSGlobal();
        HttpCookie mycookie = new HttpCookie("PayslipCookies");
        string company = "";
        DataTable dtEmployee = new DataTable();
        #endregion

        protected void btnPrintPayslip_Click(object sender, EventArgs e)
        {

            // Clears any direct-print report left in session before the checks below run.
            Session["crViewerParam_DirectPrint"] = null;

            //Check printer
            if (EPayrollSession.sPrinterName.Trim() == string.Empty)
            {
                // Returns before OpenDB, so no connection has been opened on this path.
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Please defined printer name in payroll misc setup.", false);
                return;
            }

            ReportDocument myLaporan;
            PaySlip objPayslip = new PaySlip();
            // The connection is opened before validation, so each early return below calls CloseDB
            // itself.
            OpenDB();

            // The payslip gets its own parameter object, so the PrintDMDirect flag below does not
            // touch the page-level gParam.
            objPayslip.gParam = prepareGlobalParam(1);
            objPayslip.gParam.PrintDMDirect = true;
            Session["SUM_ALLOW"] = chkSumAllow.Checked;

            // The TORMENEX custom flag is copied into the page-level gParam, not objPayslip.gParam.
            // The value-date check below reads the company from gParam.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                gParam.SUserCompany = "TORMENEX";

            // The value date comes from the bank export. Dot-matrix payslips for TORMENEX cannot be
            // printed without it unless the payslip-expire setting is "1".
            if (EPayrollSession.sPayslipExpire.ToString() != "1" && gParam.SUserCompany == "TORMENEX" &&
                objPayslip.gParam.PrintDotMatrix && objPayslip.gParam.SValueDate.Trim() == "")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Value Date not Found!!! Please generate bank export to provide value date.", false);
                CloseDB();

                return;
            }


            // A setting other than "1" leads to the direct-print popup. A setting of "1" leads to
            // the in-page viewer in the else branch.
            if (EPayrollSession.sPayslipExpire.ToString() != "1")
            {
                // The expiry date is checked only for dot-matrix printing with an empty
                // ExpiredDate.
                if (objPayslip.gParam.PrintDotMatrix && objPayslip.gParam.ExpiredDate.Trim() == "")
                {
                    // Only these three cycle selections require an expiry date, and only when the
                    // TORMENEX custom flag is set in the session token.
                    if (rblCycle.SelectedIndex == 1 || rblCycle.SelectedIndex == 4 || rblCycle.SelectedIndex == 5)
                    {
                        // The flag is read straight from the EPayrollToken in session, not through
                        // EPayrollSession.
                        if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1")
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please define Expired Date!!!", false);
                            CloseDB();
                            return;
                        }
                    }
                }


                try
                {
                    int iCount = 0;
                    // Counts P_HTRX rows for the locking period. Single quotes are doubled so a
                    // quote cannot end the SQL literal; for example, O'X becomes O''X.
                    DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + objPayslip.gParam.sLockingPeriod.Replace("'", "''") + "'", false, ref iCount);

                    // A count of zero means the period has not been processed. Only a message is
                    // shown, and the connection is still closed below.
                    if (iCount <= 0)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Period not process yet!!!", false);
                    }
                    else
                    {
                        // The pay date is read from txtExpiredDate. It is required only when the
                        // TORMENEX custom flag is not "1".
                        if (txtExpiredDate.Text == "" && EPayrollSession.Payroll_Custom_TORMENEX != "1")
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please define Pay Date!!!", false);
                            // Clears any report stored in session under crViewerParam.
                            Session["crViewerParam"] = null;
                        }
                        else
                        {
                            // The report is generated over the connection opened earlier in this
                            // handler.
                            myLaporan = objPayslip.GenerateReport(DbConn);

                            Session["crViewerParam_DirectPrint"] = myLaporan;
                            // The paper size travels with the report through session, and the
                            // popup page is given only its name.
                            Session["cr_direct_print_papersize"] = ddlPayslipSize.SelectedValue;

                            ShowDialogPopup(Page, "CrViewerDirectPrint.aspx", true);
                        }

                    }

                    CloseDB();
                }
                catch (Exception ex)
                {
                    // Only the message of the caught exception is carried into the new one.
                    // CloseDB above is skipped when the try block throws.
                    throw new Exception(ex.Message);
                }
            }
            else
            {
                try
                {
                    OpenDB();
                    int iCount = 0;
                    DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + objPayslip.gParam.sLockingPeriod.Replace("'", "''") + "'", false, ref iCount);

                    if (iCount <= 0)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Period not process yet!!!", false);
                    }
                    else
                    {
                        if (txtExpiredDate.Text == "" && EPayrollSession.Payroll_Custom_TORMENEX != "1")
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please define Pay Date!!!", false);
                            Session["crViewerParam"] = null;
                        }
                        else
                        {
                            // Same checks as the direct-print branch, but the report is shown
                            // through CrystalViewer instead of a popup.
                            myLaporan = objPayslip.GenerateReport(DbConn);

                            CrystalViewerParam viewerParam = new CrystalViewerParam();

                            viewerParam.rptData = myLaporan;
                            viewerParam.rptViewerTitle = "Payslip";
                            viewerParam.rptMapPath = "mainrptframe.aspx";

                            // The viewer parameters are kept in session as well as being passed to
                            // the viewer below.
                            Session["crViewerParam"] = viewerParam;

                            CrystalViewer myViewer = new CrystalViewer(Page, viewerParam);
                            myViewer.ShowReport();
                        }

                    }

                    CloseDB();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// The gParam argument hides the page-level field inside this method.
        /// </summary>
        public void CheckData(GlobalParam gParam)
        {
            PaySlip objPayslip = new PaySlip();

            OpenDB();

            objPayslip.gParam = gParam;
            // Passed by ref, the check leaves its findings in DbConn.dbDataSet as a table named
            // "Result".
            objPayslip.CheckData(ref DbConn);

            // When Result is empty, the method returns without writing any response.
            if (DbConn.dbDataSet.Tables["Result"].Rows.Count > 0)
            {
                using (FlexCelReport myFlexReport = new FlexCelReport())
                {
                    XlsFile myReport = new XlsFile(true);
                    // The template path is resolved relative to this page's folder.
                    myReport.Open(MapPath("../upload/reportflex/ErrorLogReport2.xls")); // template excel file 
                    // Every table in the dataset is registered, so the template can refer to
                    // Result by name.
                    myFlexReport.AddTable(DbConn.dbDataSet);
                    myFlexReport.SetValue("Header", "PAYSLIP ERROR LOG REPORT");
                    myFlexReport.SetValue("UserId", EPayrollSession.sUserId);
                    // Day, month, year and time each read DateTime.Now separately and are passed
                    // as plain strings.
                    myFlexReport.SetValue("Days", System.DateTime.Now.Day.ToString());
                    myFlexReport.SetValue("Months", System.DateTime.Now.Month.ToString());
                    myFlexReport.SetValue("Years", System.DateTime.Now.Year.ToString());
                    myFlexReport.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                    myFlexReport.Run(myReport);

                    //  Create memory stream
                    using (var output = new MemoryStream())
                    {
                        // Autofits every row in the workbook after the report has filled it. The
                        // third argument parses to 1.0.
                        myReport.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                        myReport.Save(output, TFileFormats.Xlsx);

                        output.Position = 0;
                        this.Response.Clear();

                        // Returns the value of TokenValue in a fileDownloadToken cookie alongside
                        // the file.
                        this.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        this.Response.AddHeader("Content-Disposition", "attachment; filename=" + "ErrorLog" + ".xlsx");
                        this.Response.AddHeader("Content-Length", output.Length.ToString());
                        this.Response.ContentEncoding = System.Text.Encoding.UTF8;
                        this.Response.ContentType = "application/ms-excel";
                        this.Response.BinaryWrite(output.ToArray());
                        this.Response.Flush();
                        // Response.End stops the request here, and the enclosing using blocks
                        // still dispose their objects as the call unwinds.
                        this.Response.End();
                    }
                }
            }
            
        }
    }
}
