/*
 * Builds a staff reimbursement payment advice as a PDF download from a FlexCel spreadsheet
 * template. On first load it fills the period box and the from/to employee dropdowns from session
 * tokens and the employee service. The preview click checks the payment date, then calls
 * ExportReport. ExportReport calls CreateReport, which calls LoadData. LoadData reads company
 * details and medical rows into the shared DbConn dataset and adds a table of distinct employee
 * rows named EMPTABLE, and the template runs over that whole dataset. The workbook is then
 * streamed to the response together with a fileDownloadToken cookie.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.EmpServService;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapter;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Staff_Reimbursement_Payment_Advice_Report : Core.EPayrollBasePage
    {
        /// <summary>
        /// File names sent in the Content-Disposition header for the PDF and Excel downloads.
        /// </summary>
        private const string PDF_FILE_NAME = "ReimbursementPaymentAdvice.pdf";
        private const string EXCEL_FILE_NAME = "StaffReimbursementPaymentAdviceReport.xlsx";
        #region Fields                
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Supplies the employee-in query that LoadData passes to the medical table query.
        /// </summary>
        private PayrollAdapter adpPayRoll = new PayrollAdapter();
        /// <summary>
        /// Loads the company details and medical tables into DbConn in LoadData.
        /// </summary>
        private StaffReimbursementPaymentAdapter adpStaffPaymentAdvice = new StaffReimbursementPaymentAdapter();
        #endregion
        private AccessToken accessToken;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks keep the user's chosen employee range
            // instead of resetting it to the full list.
            if (!Page.IsPostBack)
            {
                txtPeriod.Text = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
                empddlDatabinding();
            }
        }

        /// <summary>
        /// Only shows a warning when the payment date is empty; it returns nothing, so it cannot
        /// stop a caller from going on.
        /// </summary>
        private void PreValidationCheck()
        {
            string sWarningMsg = "Please define Payment Date!!!";
            if (txtPaymentDate.Text == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, sWarningMsg.ToString(), false);
            }
        }
        /// <summary>
        /// Fills both employee dropdowns from the employee service, using a query whose UQuery maps
        /// both company-code column spellings to EMPSERV.COMPANY, with XQuery and the wage-hide
        /// flag from the EPayrollToken session entry and the period from LoginToken.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal adpEMSGlobal = new EMSGlobal();

            Query query = new Query();
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
            {{"EMPLOYEE.COMPANY_CODE","EMPSERV.COMPANY" },{"EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            EmployeeBALClient client = new EmployeeBALClient();
            EmpServBALClient empclient = new EmpServBALClient();
            AccessToken accessToken = this.GetAccessToken();
            DataTable dt = new DataTable();
            dt = empclient.LoadEmployeeForDropdownList(query, accessToken).ToTable();
            if (dt.Rows.Count > 0)
            {
                // Renames by position, so the service result must have the employee number first
                // and the name second.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                List<ListItem> source = new List<ListItem>();
                List<ListItem> source2 = new List<ListItem>();

                // Each item carries the trimmed employee number as its text and, by default, its
                // value. Two lists are built so each dropdown owns its own ListItem objects,
                // because a ListItem's Selected state belongs to the object.
                foreach (DataRow dr in dt.Rows)
                {
                    source.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    source2.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(source.ToArray());
                ddlToEmployee.Items.AddRange(source2.ToArray());
                // Stored in session under PayHisEmployeeList only when at least one employee was
                // found.
                if (source.Count > 0)
                    Session["PayHisEmployeeList"] = source;
            }
            // Defaults to the full range: with A001, A002, A003 loaded, From selects A001 and To
            // selects A003.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, a blank item makes SelectedValue an empty string when
                // LoadData reads the range.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

        }
        /// <summary>
        /// Reads the COMPANY column of the first CompanyTable row; returns an empty string when the
        /// table cannot be opened, and needs at least one row otherwise.
        /// </summary>
        private string GetCompanyName()
        {
            OpenDB();
            string sCompanyName = string.Empty;
            bool bRet = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bRet) { return ""; }
            DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            sCompanyName = (row["COMPANY"].ToString().Trim());
            CloseDB();
            return sCompanyName;
        }
        private FlexCel.Core.ExcelFile CreateReport()
        {
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            string sFile = "../ReportFlex/Template/Staff_Reimbursement_Payment_Report.xls";
            using (FlexCelReport fr = new FlexCelReport())
            {
                 // LoadData reads the dropdowns and the session, so this must run within a
                 // postback of this page.
                 DataSet dsDS = LoadData();

                // The template is opened and run only when EMPTABLE has rows. Otherwise the user
                // gets a warning and the method returns null, which ExportReport treats as nothing
                // to send.
                if (dsDS.Tables["EMPTABLE"].Rows.Count > 0)
                {
                    xls.Open(MapPath(sFile));
                    // Template values: the login period, today's day, month and year as separate
                    // strings, the current time, the user id and the payment date exactly as
                    // typed.
                    fr.SetValue("Period", LoginSession.Period);
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.SetValue("PDate", txtPaymentDate.Text.ToString());

                    // The whole dataset is added, so the template can reference COMPANYTABLE,
                    // MEDICALTABLE and EMPTABLE by name.
                    fr.AddTable(dsDS);
                    fr.Run(xls);

                    return xls;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No data generated.", false);
                    return null;
                }
            }

        }
        private DataSet LoadData()
        {
            Dictionary<string, object> sConditionDict = new Dictionary<string, object>();
            PayrollProfileItem payroll = new PayrollProfileItem();
            payroll.Period = LoginSession.Period;
            payroll.EmpNoFrom = ddlFromEmployee.SelectedValue.Trim();
            payroll.EmpNoTo = ddlToEmployee.SelectedValue.Trim();
            // The employee-in query is derived from the period and the selected from/to employee
            // numbers, and is passed to the medical query with the other conditions.
            payroll.EmployeeIn = adpPayRoll.GetEmployeeInQuery(payroll.Period, payroll.EmpNoFrom, payroll.EmpNoTo);
            sConditionDict.Add("EmployeeIn", payroll.EmployeeIn);
            sConditionDict.Add("EmpNoFrom", ddlFromEmployee.SelectedValue.Trim());
            sConditionDict.Add("EmpNoTo", ddlToEmployee.SelectedValue.Trim());
            sConditionDict.Add("UserID", EPayrollSession.sUserId);
            sConditionDict.Add("Period", LoginSession.Period);
            sConditionDict.Add("CYCLE", LoginSession.Cycle);
           
            OpenDB();
            DbConn.Timeout = 0;
            // Both tables land in DbConn.dbDataSet under the names given here, which the template
            // and the projection below rely on.
            bool bRet = adpStaffPaymentAdvice.OpenCompanyDetailsTable(ref DbConn, false, "COMPANYTABLE", EPayrollSession.sCompanyCode);
            bRet = adpStaffPaymentAdvice.OpenMedicalTable(ref DbConn, false, "MEDICALTABLE", sConditionDict);
            // Works on a copy, so the projection reads a table that is detached from DbConn's
            // dataset.
            DataTable dtMedical = DbConn.dbDataSet.Tables["MEDICALTABLE"].Copy();

            // Projects each medical row to one employee's identifying fields plus a serial padded
            // by FillPAD, for example 42 becoming "000042". Distinct compares anonymous objects by
            // every property, so medical rows with the same serial and the same employee fields
            // collapse into one row.
            DataTable dtLedger = dtMedical.AsEnumerable()
                .Select(row => new
                {
                    DATE_SERIALNUM = FillPAD(1, 6, 6, "L", "0", row.Field<int>("DATE_SERIALNUM").ToString().Trim()),
                    EMP_NO = row.Field<string>("EMP_NO"),
                    EMP_NAME = row.Field<string>("EMP_NAME"),
                    COMPANY = row.Field<string>("COMPANY"),
                    DEPARTMENT = row.Field<string>("DEPARTMENT"),
                    DEPARTMENT_DESC = row.Field<string>("DEPARTMENT_DESC"),
                    COST_CENTRE = row.Field<string>("COST_CENTRE"),
                    COST_CENTRE_DESC = row.Field<string>("COST_CENTRE_DESC")
                }).Distinct().ToList().ToDataTable("Result");
            // CreateReport checks this name for rows, and the template reads it.
            dtLedger.TableName = "EMPTABLE";
            DbConn.dbDataSet.Tables.Add(dtLedger);
            return DbConn.dbDataSet;
        }
        #region Exporting
        /// <summary>
        /// Excel is 1 and PDF is 2; ExportReport's default branch handles every value other than
        /// PDF.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1, PDF
        };
        /// <summary>
        /// CreateReport runs before the try block, so errors raised while loading data or filling
        /// the template are not turned into message boxes here.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile excelFile = CreateReport();
            try
            {
                if (excelFile != null)
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                                {
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    // FlexCel sheet indexes start at 1, so the first sheet is the
                                    // one exported.
                                    excelFile.ActiveSheet = 1;
                                    pdf.Workbook = excelFile;

                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    ms.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + PDF_FILE_NAME);
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    // Echoes the hidden TokenValue field back as a
                                    // fileDownloadToken cookie sent with the file.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    // Flush sends the file, and SuppressContent keeps page markup
                                    // from being appended to it. CompleteRequest then skips the
                                    // rest of the pipeline without the thread abort that
                                    // Response.End causes.
                                    HttpContext.Current.Response.Flush();
                                    HttpContext.Current.Response.SuppressContent = true;
                                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                                }
                                break;
                            // Any format other than PDF is saved as xlsx.
                            default:
                                excelFile.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + EXCEL_FILE_NAME);
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                HttpContext.Current.Response.Flush();
                                HttpContext.Current.Response.SuppressContent = true;
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the exception message text. The page then
                // forces a collection and asks for a shorter employee range instead of showing the
                // raw message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the employee(s) range!", false);
                    return;
                }
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);

            }
        }
        #endregion Exporting
        /// <summary>
        /// The preview button sends only the PDF; the payment-date check is repeated inline here
        /// because PreValidationCheck returns no result.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            string sWarningMsg = "Please define Payment Date!!!";
            if (txtPaymentDate.Text == string.Empty)         
            MsgBoxPayroll(Page, MessageIcon.Warning, sWarningMsg.ToString(), false);               
            else
                ExportReport(ReportFormat.PDF);
        }
        /// <summary>
        /// Cuts VALUE to MAXCHAR characters, then pads it to a width of COL_TO - COL_FROM + 1. With
        /// "L" it pads on the left with PADCHAR, which Convert.ToChar requires to be a single
        /// character; any other type pads on the right with spaces. For example,
        /// (1,6,6,"L","0","123") gives "000123" and "1234567" gives "123456". An empty VALUE is
        /// returned unchanged.
        /// </summary>
        private string FillPAD(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            if (VALUE != "")
                VALUE = PADTYPE == "L" ? VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadLeft(COL_TO - COL_FROM + 1, Convert.ToChar(PADCHAR)) : VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadRight(COL_TO - COL_FROM + 1);
            return VALUE;
        }
    }
}
