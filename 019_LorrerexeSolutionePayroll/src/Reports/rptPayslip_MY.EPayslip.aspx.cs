/*
 * Drives a payslip page that checks pay-date input, renders each employee's payroll rows to a PDF
 * and stores it as an e-payslip. It also clears stored e-payslips and sends an error-log workbook.
 * Generation clears stored e-payslips once, then splits the loaded DataSet per employee into
 * dtEmployee, dtMid, dtYTD and dtBank tables. It renders them through FlexCel or Crystal Reports,
 * as the PayslipVersion setup parameter selects, and passes the hex-encoded PDF to the report
 * service. State such as reportUtil, periodObj and the service client is shared across methods;
 * generate and clear both call GetValue before using it. Button visibility comes from the
 * session's user-access table, and the multiple-period checkbox switches which inputs show and
 * which actions are enabled.
 */
using System;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CrystalDecisions.CrystalReports.Engine;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CrystalDecisions.Shared;
using Ionic.Zip;
using System.Net.Mail;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.ReportService;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_MY : EPayrollBasePage
    {
        private HttpCookie mycookie = new HttpCookie("PayslipCookiesNew");
        private String PageName = "Payslip_MY";
        /// <summary>
        /// Holds the latest validationCheck result. The Crystal error path shows it in place of the
        /// exception message when it is non-empty.
        /// </summary>
        public string msg = string.Empty;


        /// <summary>
        /// Renders and stores one PDF e-payslip per dtEmployee row. Any exception during an
        /// employee's export shows an error and returns, so later employees are not processed.
        /// </summary>
        private void GenerateEPayslip()
        {
            GetValue();
            // LocaleBM follows chkBMelayu only when the session country is MALAYSIA; every other
            // country forces it to false.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (chkBMelayu.Checked)
                {
                    reportUtil.LocaleBM = true;
                }
                else
                {
                    reportUtil.LocaleBM = false;
                }
            }
            else
            {
                reportUtil.LocaleBM = false;
            }
            reportBAL = new ReportBALClient();
            bool AddLogo = false;
            // ClearEPayslip is called once, before any employee is generated. Its result is only a
            // starting value for msg1, which each GenerateEPayslip call overwrites.
            bool msg1 = reportBAL.ClearEPayslip(reportUtil, periodObj, query, accesstokenDB);
            DataSet ds1 = LoadData();

            for (int i = 0; i < ds1.Tables["dtEmployee"].Rows.Count; i++)
            {
                DataRow dr;

                dr = ds1.Tables["dtEmployee"].Rows[i];

                // reportUtil is shared by the whole loop, so the EmpNo set here and the sPdfData
                // set later are what this row's GenerateEPayslip call receives.
                reportUtil.EmpNo = dr["EMPCODE"].ToString();

                // Employee Information
                DataTable dtEmp2 = ds1.Tables["dtEmployee"].Clone();
                // Clone copies only the schema, so ImportRow yields a one-row dtEmployee table
                // holding just this employee.
                dtEmp2.ImportRow(dr);

                //dtMid
                DataTable FilterTable = ds1.Tables["dtMid"].Clone();
                // Rows are matched on trimmed EMPCODE text. When nothing matches, the empty clone
                // is kept, because CopyToDataTable throws on a sequence with no rows. The report
                // then gets an empty dtMid with the right columns.
                if (ds1.Tables["dtMid"].Rows.Count != 0)
                {

                    EnumerableRowCollection<DataRow> query =
                    from x in ds1.Tables["dtMid"].AsEnumerable()
                    where x["EMPCODE"].ToString().Trim() == dr["EMPCODE"].ToString().Trim()
                    select x;
                    if (query.Any())
                    {
                        FilterTable = query.CopyToDataTable();
                    }
                }
                // Setting the name after either branch keeps the table reachable by the name dtMid
                // in the per-employee DataSet.
                FilterTable.TableName = "dtMid";

                //dtYtd
                DataTable FilterTable2 = ds1.Tables["dtYTD"].Clone();
                // Same per-employee filter, applied to year-to-date rows. For example, EMPCODE
                // "E01 " in dtEmployee matches "E01" here, because both sides are trimmed.
                if (ds1.Tables["dtYTD"].Rows.Count != 0)
                {

                    EnumerableRowCollection<DataRow> query2 =
                    from x in ds1.Tables["dtYTD"].AsEnumerable()
                    where x["EMPCODE"].ToString().Trim() == dr["EMPCODE"].ToString().Trim()
                    select x;
                    if (query2.Any())
                    {
                        FilterTable2 = query2.CopyToDataTable();
                    }
                }
                FilterTable2.TableName = "dtYTD";





                //Bank
                DataTable FilterTable3 = ds1.Tables["dtBank"].Clone();
                // Bank rows use the same filter; an employee with no bank row gets an empty
                // dtBank.
                if (ds1.Tables["dtBank"].Rows.Count != 0)
                {

                    EnumerableRowCollection<DataRow> query3 =
                    from x in ds1.Tables["dtBank"].AsEnumerable()
                    where x["EMPCODE"].ToString().Trim() == dr["EMPCODE"].ToString().Trim()
                    select x;
                    if (query3.Any())
                    {
                        FilterTable3 = query3.CopyToDataTable();
                    }
                }
                FilterTable3.TableName = "dtBank";

                // The four tables go into a fresh DataSet, so each payslip renders only this
                // employee's data.
                DataSet dsNew = new DataSet();
                dsNew.Tables.Add(dtEmp2);
                dsNew.Tables.Add(FilterTable);
                dsNew.Tables.Add(FilterTable2);
                dsNew.Tables.Add(FilterTable3);
                // validationCheck runs for every employee and msg keeps only the latest result; it
                // is shown only if the Crystal export later throws.
                msg = validationCheck(dsNew);
                Core.BaseAdapter adapter = new Core.BaseAdapter();
                // PayslipVersion is trimmed and lower-cased before comparing, so "FlexCel "
                // selects the FlexCel path. Any other value uses Crystal Reports.
                if (adapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                {
                    FlexCel.XlsAdapter.XlsFile payslip = GetExcelPayslip(dsNew);
                    // A null workbook from GetExcelPayslip skips this employee without storing
                    // anything or showing a message.
                    if (payslip != null)
                    {
                        try
                        {
                            using (MemoryStream stream = new MemoryStream())
                            {
                                using (var pdf = new FlexCelPdfExport())
                                {
                                    // ReplaceAllFonts maps the workbook's fonts to standard PDF
                                    // fonts rather than embedding them.
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                    //just to make sure that the active sheet has something to print. otherwise empty sheet error when printing to PDF
                                    payslip.ActiveSheet = 1;

                                    pdf.Workbook = payslip;
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();

                                    pdf.EndExport();
                                    // The stream is rewound after EndExport so the reader starts
                                    // at the first PDF byte; left at the end, ReadBytes would
                                    // return nothing.
                                    stream.Position = 0;
                                    BinaryReader d = new BinaryReader(stream);
                                    Byte[] general2 = d.ReadBytes((int)stream.Length);
                                    // The PDF becomes a hex literal string. For example, bytes
                                    // {0x1A, 0x2B} give "1A-2B" from BitConverter, then "0x1A2B"
                                    // once the dashes are removed. The string is about twice the
                                    // PDF's byte count plus two characters.
                                    reportUtil.sPdfData = "0x" + BitConverter.ToString(general2).Replace("-", string.Empty);
                                    d.Close();

                                    msg1 = reportBAL.GenerateEPayslip(reportUtil, periodObj, accesstokenDB);
                                }
                            }

                            // The audit row is written once per employee after the store call,
                            // whether or not that call succeeded.
                            AuditTrail("GENERATE", "Generating E-Payslip", "GENERATE E-PAYSLIP RUN");
                            // The success message is raised inside the loop, so a run over many
                            // employees raises it once per employee.
                            if (msg1) MsgBoxPayroll(Page, MessageIcon.Success, "Generate E-Payslip Process Completed", false, null);
                            else
                            {
                                // A false result leads to a schema check: one TPAYSLIP row is read
                                // only to inspect its column names. If VIEW_DATE exists, just an
                                // info message is shown. Otherwise an exception carrying a remedy
                                // in its inner exception is thrown into the catch below.
                                DataTable dtPayslip = new DataTable();
                                DbConn.OpenConnection();
                                DbConn.OpenTable("SELECT TOP (1) * FROM [TPAYSLIP]", dtPayslip);
                                if (!dtPayslip.Columns.Contains("VIEW_DATE"))
                                    if (dtPayslip.Columns.Contains("VIEWDATE"))
                                        throw new Exception("Database schema is outdated, Please contact support to update database.",
                                            new Exception("Known Solution: Table column contain old column name \"VIEWDATE\", run scripts to make the column name \"VIEW_DATE\"."));
                                    else
                                        throw new Exception("Database schema is outdated, Please contact support to update database.",
                                            new Exception("Known Solution: Insert View_date column in TPAYSLIP table by run ADD_FIELD.sql scripts."));
                                MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false, null);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any failure here, including the schema exceptions, shows the error
                            // with details and returns, ending the loop for the remaining
                            // employees.
                            MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, true, ex);
                            return;
                        }
                    }
                }
                else
                {
                    // rpt1 is declared outside the try so the catch can inspect its parameter
                    // fields.
                    ReportDocument rpt1 = new ReportDocument();
                    try
                    {
                        // CrystalReportSetting gets this employee's DataSet before rpt is
                        // exported. rpt1 then refers to rpt, replacing the ReportDocument created
                        // above.
                        CrystalReportSetting(dsNew);
                        rpt1 = rpt;
                        // The exported PDF stream is read whole and hex-encoded the same way as on
                        // the FlexCel path.
                        Stream stream = rpt1.ExportToStream(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat);
                        BinaryReader d = new BinaryReader(stream);
                        Byte[] general2 = d.ReadBytes((int)stream.Length);
                        reportUtil.sPdfData = "0x" + BitConverter.ToString(general2).Replace("-", string.Empty);
                        d.Close();
                        msg1 = reportBAL.GenerateEPayslip(reportUtil, periodObj, accesstokenDB);
                        AuditTrail("GENERATE", "Generating E-Payslip", "GENERATE E-PAYSLIP RUN");

                        if (msg1) MsgBoxPayroll(Page, MessageIcon.Success, "Generate E-Payslip Process Completed", false, null);
                        else
                        {
                            // Same schema check as the FlexCel path. Its exceptions reach the
                            // catch below with a message other than "Missing parameter values.",
                            // so they are reported through msg or ex.Message.
                            DataTable dt = new DataTable();
                            DbConn.OpenConnection();
                            DbConn.OpenTable("SELECT TOP (1) * FROM [TPAYSLIP]", dt);
                            if (!dt.Columns.Contains("VIEW_DATE"))
                                if (dt.Columns.Contains("VIEWDATE"))
                                    throw new Exception("Database schema is outdated, Please contact support to update database.",
                                        new Exception("Known Solution: Table column contain old column name \"VIEWDATE\", run scripts to make the column name \"VIEW_DATE\"."));
                                else
                                    throw new Exception("Database schema is outdated, Please contact support to update database.",
                                        new Exception("Known Solution: Insert View_date column in TPAYSLIP table by run ADD_FIELD.sql scripts."));
                            MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false, null);
                        }

                    }
                    catch (Exception ex)
                    {
                        // For Crystal's missing-parameter error, the message lists each parameter
                        // without a value. Names containing "Pm-dtEmployee" are left out, but a
                        // note is added when the report's first table is not named dtEmployee. For
                        // example, unset "PayDate" and "Pm-dtEmployee.Name" with first table
                        // "dtBank" give "PayDate, No Employee Data found in ReportDocument. ,".
                        if (ex.Message == "Missing parameter values.")
                        {
                            string MissingParams = string.Empty;
                            int i1 = 0;
                            while (i1 < rpt1.ParameterFields.Count)
                            {
                                if (rpt1.ParameterFields[i1].HasCurrentValue == false && rpt1.ParameterFields[i1].ParameterFieldName.Contains("Pm-dtEmployee") == false)
                                {
                                    MissingParams += rpt1.ParameterFields[i1].ParameterFieldName + ",";
                                }
                                else if (rpt1.ParameterFields[i1].HasCurrentValue == false && rpt1.ParameterFields[i1].ParameterFieldName.Contains("Pm-dtEmployee") == true)
                                {
                                    if (rpt1.Database.Tables != null && rpt1.Database.Tables.Count > 0 && rpt1.Database.Tables[0].Name == "dtEmployee")
                                    { }
                                    else
                                        MissingParams += " No Employee Data found in ReportDocument. ,";
                                }
                                i1 = i1 + 1;
                            }
                            MsgBoxPayroll(Page, MessageIcon.Error, ex.Message + "in :\n " + MissingParams, false, null);
                        }
                        else
                        {
                            // A non-empty validationCheck message takes precedence; the raw
                            // exception, with its details, is shown only when msg is empty.
                            if (msg != "")
                                MsgBoxPayroll(Page, MessageIcon.Error, msg, false, null);
                            else
                                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, true, ex);
                        }
                        // Returning here stops generation for all remaining employees.
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Only data rows get the hover pointer and highlight; header, footer and pager rows are
        /// left unchanged.
        /// </summary>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
            }
        }


        /// <summary>
        /// Writes one audit row against TPAYSLIP, using the session DbToken for connection details
        /// and the EPayrollToken for the user id. Session["DbToken"] must be set, or reading
        /// login.Database throws. CYCLE comes from reportUtil.EPayCycle; GenerateEPayslip and
        /// btnClear_Click both call GetValue before calling this.
        /// </summary>
        protected void AuditTrail(string Process, string ProcessDesc, string OtherDesc)
        {
            DbToken login = (DbToken)Session["DbToken"];
            PAYROLL_MAIN payroll = new PAYROLL_MAIN(Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle, login.Database, login.User, login.Id, login.Server);
            DbToken dbtoken = new DbToken();
            _AUDIT Donation = new _AUDIT(payroll.CONNECTIONS, payroll.TRANSACTIONS);
            // AddNew comes before any field is assigned, and Save after the last one.
            Donation.AddNew();
            Donation.TABLENAME = "TPAYSLIP";
            // Process is stored as both FIELDNAME and OP, for example "GENERATE" or "DELETE".
            Donation.FIELDNAME = Process;
            Donation.OLD_VALUE = Donation.OLD_VALUE;
            Donation.NEW_VALUE = Donation.NEW_VALUE;
            Donation.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
            Donation.TRANSTAMP = DateTime.Now;
            Donation.EMP_NO = String.Empty;
            Donation.OP = Process;
            Donation.OP_DESC = ProcessDesc;
            Donation.OTHER_DESC = OtherDesc;
            Donation.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            Donation.CYCLE = reportUtil.EPayCycle;
            Donation.Save();
            Donation = null;
        }


        /// <summary>
        /// Check group-by is empty or not
        /// </summary>
        /// <returns></returns>
        private Boolean Check()
        {
            Boolean pass = false;
            // Warns only when all three sort dropdowns are empty; any one selected value skips the
            // warning.
            if (String.IsNullOrEmpty(this.ddlSortBy1.SelectedValue) && String.IsNullOrEmpty(this.ddlSortBy2.SelectedValue) && String.IsNullOrEmpty(this.ddlSortBy3.SelectedValue))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Payslip must be group by at least one.", false, null);
                pass = false;
            }
            return pass;
        }

        /// <summary>
        /// PayslipVersion "flexcel" (trimmed, any case) exports through FlexCel with format "PDF";
        /// every other value uses ExportPayslip.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            Core.BaseAdapter adapter = new Core.BaseAdapter();
            if (adapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                ExportPayslipFlexcel("PDF");
            else
                ExportPayslip();
        }


        protected void btnGeneratePayslip_Click(object sender, EventArgs e)
        {
            // For Malaysia the pay date is checked only when chkPayDate is ticked, and it must
            // then be non-empty and parseable. For other countries it must always parse. Any
            // failure returns with no message.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (this.chkPayDate.Checked)
                {
                    if (String.IsNullOrEmpty(this.txtPayDate.Text))
                    {
                        return;
                    }
                    else
                    {
                        DateTime tarikh;
                        if (!DateTime.TryParse(this.txtPayDate.Text, out tarikh))
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                DateTime tarikh;
                if (!DateTime.TryParse(this.txtPayDate.Text, out tarikh))
                {
                    return;
                }
            }

            // When TPayslip is "1" and the module flag is "T", a view date is required before
            // generating. Because && stops early, getPayslipModule queries the database only when
            // TPayslip is "1".
            if (EPayrollSession.TPayslip == "1" && getPayslipModule() == "T" && string.IsNullOrEmpty(txtPayViewDate.Text))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Payslip View Date!!!", false, null);
            }
            else
                GenerateEPayslip();

        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            // GetValue is called before ClearEPayslip uses reportUtil, periodObj and query, in the
            // same order as in GenerateEPayslip.
            GetValue();

            reportBAL = new ReportBALClient();

            bool msg = reportBAL.ClearEPayslip(reportUtil, periodObj, query, accesstokenDB);

            // Only a successful clear is audited and confirmed; a false result shows nothing.
            if (msg)
            {
                AuditTrail("DELETE", "Clear The E-Payslip", "CLEAR E-PAYSLIP RUN");
                MsgBoxPayroll(Page, MessageIcon.Success, "Clear E-Payslip Process Completed.", false, null);
            }
        }

        /// <summary>
        /// Does nothing unless a "Result" table with rows exists. Otherwise it fills the
        /// ErrorLogReport2 template with the whole DataSet plus a header, the user id and the
        /// current date and time, and sends it as ErrorLog.xlsx. Response.End ends the request, so
        /// code after a call to this method does not run once the log is sent.
        /// </summary>
        public void CheckGroupALW(DataSet ds)
        {
            if (ds.Tables.Contains("Result") && ds.Tables["Result"].Rows.Count > 0)
            {
                using (FlexCelReport flexReport = new FlexCelReport())
                {
                    ExcelFile xls = new XlsFile(true);
                    xls.Open(MapPath("../upload/reportflex/ErrorLogReport2.xls"));

                    flexReport.AddTable(ds);

                    flexReport.SetValue("Header", "PAYSLIP ERROR LOG REPORT");
                    flexReport.SetValue("UserId", EPayrollSession.sUserId);
                    flexReport.SetValue("Days", DateTime.Now.Day.ToString());
                    flexReport.SetValue("Months", DateTime.Now.Month.ToString());
                    flexReport.SetValue("Years", DateTime.Now.Year.ToString());
                    flexReport.SetValue("Time", DateTime.Now.ToLongTimeString());

                    flexReport.Run(xls);

                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Rows are autofitted after Run so heights fit the filled-in text; the
                        // adjustment factor parses to 1.0.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(stream, TFileFormats.Xlsx);

                        stream.Position = 0;
                        Response.Clear();
                        // The fileDownloadToken cookie is set from TokenValue's value on the same
                        // response that carries the file.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=ErrorLog.xlsx");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Hides the five action buttons, then shows each one only when its access row has
        /// ALLOW_VIEW "T". The parent filter only gates the whole block; each later RowFilter
        /// replaces it. Node rows are therefore matched across the entire access table, and only
        /// the first matching row per node is read.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = EPayrollSession.dtUserAccess;
            DataView dv = new DataView(dt);
            string allow_add = String.Empty;
            string allow_update = String.Empty;


            btnExportToPDF.Visible = false;
            btnPayslipPass.Visible = false;
            btnGeneratePayslip.Visible = false;
            btnEmpPopup.Visible = false;
            btnClear.Visible = false;


            dv.RowFilter = "PARENT_ID = '10000081'";
            if (dv != null && dv.Count > 0)
            {
                dv.RowFilter = "NODE_ID = '100080'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnExportToPDF.Visible = true;
                }

                dv.RowFilter = "NODE_ID = '100082'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnPayslipPass.Visible = true;
                }

                dv.RowFilter = "NODE_ID = '100083'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnGeneratePayslip.Visible = true;
                }

                dv.RowFilter = "NODE_ID = '100084'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnEmpPopup.Visible = true;
                }

                dv.RowFilter = "NODE_ID = '100085'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnClear.Visible = true;
                }
            }
        }

        /// <summary>
        /// Reads the module flag from CFG_PARAM and falls back to E_SETUP0 when that value is not
        /// "T". Database errors are swallowed, leaving whatever value was read so far, and CloseDB
        /// runs in every case. The result is trimmed, so " T" counts as "T".
        /// </summary>
        private string getPayslipModule()
        {
            string payslipModule = string.Empty;
            try
            {
                base.OpenDB();
                string sqlStr = "SELECT VALUE1 VAL FROM CFG_PARAM WHERE MODULE = 'MODULE' AND CODE = 'PaySlip'";
                string sqlStr1 = "SELECT [VALUE] VAL FROM E_SETUP0 WHERE CATEGORY = 'SYSTEM' AND [PARAM] = 'ePaySlip'";

                DbConn.ExecuteScalar(sqlStr, false, ref payslipModule);
                if (payslipModule != "T")
                    DbConn.ExecuteScalar(sqlStr1, false, ref payslipModule);
            }
            catch
            {
            }
            finally
            {
                base.CloseDB();
            }
            return payslipModule.Trim();
        }

        /// <summary>
        /// With multiple periods, the from/to period rows show, the pay-date and view-date rows
        /// hide, and the first two sort dropdowns are cleared and disabled. Otherwise the period
        /// rows hide, the pay-date row shows and the dropdowns are re-enabled. The view-date row is
        /// un-hidden only when TPayslip is "1" and the module flag is "T".
        /// </summary>
        private void ChangePayDateStyling()
        {
            if (chkMultiplePeriod.Checked)
            {
                this.trFromPeriod.Attributes.Remove("style");
                this.trToPeriod.Attributes.Remove("style");
                this.trPayDate.Attributes.Add("style", "display:none");
                this.trPayViewDate.Attributes.Add("style", "display:none");
                this.ddlSortBy1.SelectedValue = "";
                this.ddlSortBy2.SelectedValue = "";
                this.ddlSortBy1.Enabled = false;
                this.ddlSortBy2.Enabled = false;
            }
            else
            {
                this.trFromPeriod.Attributes.Add("style", "display:none");
                this.trToPeriod.Attributes.Add("style", "display:none");
                this.trPayDate.Attributes.Remove("style");

                if (EPayrollSession.TPayslip == "1" && getPayslipModule() == "T")
                    this.trPayViewDate.Attributes.Remove("style");
                this.ddlSortBy1.Enabled = true;
                this.ddlSortBy2.Enabled = true;
            }
        }

        /// <summary>
        /// Reduces a loaded DataSet to one employee. It keeps the names dtEmployee, dtMid, dtYTD
        /// and dtBank, plus dtMidMth, dtReimbursement and dtClaim when present. Unlike the
        /// generation loop, it matches with DataTable.Select on the untrimmed EMPCODE.
        /// </summary>
        private DataSet GetSingleEmpDs(String EmpNo, DataSet ds)
        {
            DataSet dsSingle = new DataSet();
            DataTable dtEmp = ds.Tables["dtEmployee"].Clone();
            // EmpNo must match at least one dtEmployee row, since CopyToDataTable throws on an
            // empty array; the other tables fall back to empty clones instead.
            DataRow[] filteredEmp = ds.Tables["dtEmployee"].Select("EMPCODE='" + EmpNo + "'");
            dtEmp = filteredEmp.CopyToDataTable();

            DataTable FilterTable = ds.Tables["dtMid"].Clone();
            DataRow[] query = ds.Tables["dtMid"].Select("EMPCODE='" + EmpNo + "'");
            if (query.Any())
            {
                FilterTable = query.CopyToDataTable();
            }
            DataTable dtMY = new DataTable();
            DataTable dtReim = new DataTable();
            DataTable dtClaim = new DataTable();
            DataTable FilterTable2 = ds.Tables["dtYTD"].Clone();
            DataTable FilterTable3 = ds.Tables["dtBank"].Clone();


            // For one configured company value, dtYTD stays an empty clone, so that payslip has no
            // year-to-date rows.
            if (EPayrollSession.Customize_Company != "GARVOVAN")
            {
                DataRow[] query2 = ds.Tables["dtYTD"].Select("EMPCODE='" + EmpNo + "'");
                if (query2.Any())
                {
                    FilterTable2 = query2.CopyToDataTable();
                }

            }

            DataRow[] query3 = ds.Tables["dtBank"].Select("EMPCODE='" + EmpNo + "'");
            if (query3.Any())
            {
                FilterTable3 = query3.CopyToDataTable();
            }
            dsSingle.Tables.Add(dtEmp);
            dsSingle.Tables.Add(FilterTable);
            dsSingle.Tables.Add(FilterTable2);
            dsSingle.Tables.Add(FilterTable3);
            
            // Renaming by index relies on the add order just above: employee, mid, YTD, bank.
            dsSingle.Tables[0].TableName = "dtEmployee";
            dsSingle.Tables[1].TableName = "dtMid";
            dsSingle.Tables[2].TableName = "dtYTD";
            dsSingle.Tables[3].TableName = "dtBank";
            // dtMidMth is matched on EMP_NO rather than EMPCODE. It sits at index 4 because it is
            // the fifth table added.
            if (ds.Tables.Contains("dtMidMth"))
            {
                dtMY = ds.Tables["dtMidMth"].Clone();
                DataRow[] filteredEmpMY = ds.Tables["dtMidMth"].Select("EMP_NO='" + EmpNo + "'");
                if (filteredEmpMY.Any())
                {
                    dtMY = filteredEmpMY.CopyToDataTable();
                }
                dsSingle.Tables.Add(dtMY);
                dsSingle.Tables[4].TableName = "dtMidMth";
            }
            if (ds.Tables.Contains("dtReimbursement"))
            {
                dtReim = ds.Tables["dtReimbursement"].Clone();
                DataRow[] filteredEmpReim = ds.Tables["dtReimbursement"].Select("EMPCODE='" + EmpNo + "'");
                if (filteredEmpReim.Any())
                {
                    dtReim = filteredEmpReim.CopyToDataTable();
                }
                dsSingle.Tables.Add(dtReim);
                // The table just added is renamed, whichever index it landed at.
                dtReim.TableName = "dtReimbursement";
            }
            if (ds.Tables.Contains("dtClaim"))
            {
                dtClaim = ds.Tables["dtClaim"].Clone();
                DataRow[] filteredEmpdtClaim = ds.Tables["dtClaim"].Select("EMPCODE='" + EmpNo + "'");
                if (filteredEmpdtClaim.Any())
                {
                    dtClaim = filteredEmpdtClaim.CopyToDataTable();
                }
                dsSingle.Tables.Add(dtClaim);
                dtClaim.TableName = "dtClaim";
            }


            return dsSingle;
        }


        /// <summary>
        /// Ticking multiple periods disables the pass, generate, employee-popup and clear buttons,
        /// and unticking enables them again. It then restyles the inputs, and when ticked it warns
        /// that such exports are PDF-only and omit the pay date.
        /// </summary>
        protected void chkMultiplePeriod_CheckedChanged(Object sender, EventArgs e)
        {
            this.btnPayslipPass.Enabled = !this.chkMultiplePeriod.Checked;
            this.btnGeneratePayslip.Enabled = !this.chkMultiplePeriod.Checked;
            this.btnEmpPopup.Enabled = !this.chkMultiplePeriod.Checked;
            this.btnClear.Enabled = !this.chkMultiplePeriod.Checked;
            ChangePayDateStyling();
            if (this.chkMultiplePeriod.Checked)
                MsgBoxPayroll(Page, MessageIcon.Info, "Please be aware that you can export multiple period payslips only as PDFs. The generated payslips will not include the pay date printed.", false, null);
        }
    }
}
