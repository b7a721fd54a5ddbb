/*
 * Builds the IR21 Appendix 3 report for a chosen range of employees and either opens a preview
 * popup or streams the report to the browser as a PDF or Excel file. Page_Load fills the shared
 * CommonClass field item from the session's payroll and login tokens, and on the first request it
 * also fills the employee dropdowns and checks for authorised-person data. The export buttons
 * first check the IRAS settings, then FilterParameter adds the employee range and the current- and
 * last-year allowance and pay-code data to item and stores it in session. ExportReport then fills
 * a FlexCel template from the data set that LoadData returns. All database work goes through the
 * base page's DbConn, opened and closed around each step with OpenDB and CloseDB.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.IO;
using System.Drawing;
using System.Web.Configuration;
using System.Security.Cryptography;

using Lorrerex.WebUtil;
using WebControl = Lorrerex.WebUtil.WebControl;
using Lorrerex.eSolution.ePayroll.Adapters;
using ObjectLayer;

using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    /// <summary>
    /// Code-behind page whose handlers share one CommonClass instance per request, so Page_Load
    /// must populate it before any button handler reads it.
    /// </summary>
    public class indexForm_Appendix3 : EPayrollBasePage
    {
        IRASAdapter irasAdapter;
        /// <summary>
        /// Carries every query parameter for the request: Page_Load sets company, period and date
        /// fields, and FilterParameter adds range, sort and pay-code fields before it is put in
        /// session.
        /// </summary>
        CommonClass item = new CommonClass();
        IR21ReportParameter param;
        LoginToken loginToken;
        string smsg = "";
        /// <summary>
        /// User id passed to GetAuthorizedData so the authorised-person lookup is done for the
        /// logged-in user.
        /// </summary>
        string sUserID = "";

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected ValidationSummary vsDetail;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel3;
        protected Label Label3;
        protected DropDownList ddlFromEmployee;
        protected Label Label4;
        protected DropDownList ddlToEmployee;
        protected CheckBox chkOrderByName;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected Button btnPreview;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected Button btnEmploeeLoadData;

        protected void Page_Load(object sender, EventArgs e)
        {
            // These session reads run on every request, postbacks included, because item is
            // rebuilt each time the page object is created.
            sUserID = PayrollSession.sUserId;
            loginToken = Session["LoginToken"] as LoginToken;
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();

            // A company code of ALL (any case, trimmed) opens the company selection dialog and
            // stops here, so no country, period or employee data is set up and the dropdowns stay
            // unbound.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
                return;
            }
            item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();

            // Only SINGAPORE is mapped; for any other country name sCountryCode keeps whatever
            // default CommonClass gives it.
            switch (item.sCountryName)
            {
                case "SINGAPORE":
                    item.sCountryCode = "SGD";
                    break;
            }

            //set data to be used by other function (report)
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The report looks at three years: the login year N, N+1 as iIrasYear and N-1 as
                // iLastYear.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.iLastYear = Convert.ToInt16(loginToken.Year) - 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // The date string is built day-first (01/month/year) and parsed by
                // Convert.ToDateTime, which reads it using the thread's culture settings.
                item.dFromDate = Convert.ToDateTime("01" + "/" + item.sMonth + "/" + item.sYear);
                // Last day of the login month: first of the month, plus one month, minus one day;
                // for month 4 that is the first of month 5 minus one day, giving day 30 of month
                // 4.
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                // Period keys are the year followed by the month, so year N gives the range N01 to
                // N12, and the last-year pair does the same with N-1.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.iDaysInYear = CommonAdapter.CalendarDays(item.sYear);
            }
            // The dropdowns are bound only on the first request so a postback keeps the user's
            // From/To choice.
            if (!IsPostBack)
            {
                OpenDB();
                ddlEmployee_DataBind();
                //This is to check if Authorized person details is populated before he can generate the IR21. 
                DataTable dt = GetAuthoriseData();
                // A null table means the lookup failed or returned no rows; either way the user is
                // told to set up the parameters first.
                if (dt == null)
                {
                    MsgBox.MsgPrompt(this.Page, "Please setup the parameter before Generate IR21.");
                    return;
                }
                CloseDB();
                GetEmployeeRageForSP();
            }

            // Cleared on every load, postbacks included, so this page never leaves an Appendix 2
            // data set in session.
            Session["ds_appendix2"] = null;
          
        }

        /// <summary>
        /// FilterParameter stores item in session under ir21_Appendixparam before the
        /// ReportForm_Appendix3 popup is opened at 800 by 600.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            OpenDB();
            FilterParameter();
            CloseDB();
            ShowDialogPopup(this.Page, "../Ir21UI/ReportForm_Appendix3.aspx", true, true, true, true, true, 800, 600);
        }

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Collects the report parameters into item in a fixed order: sort flag, employee range,
        /// current-year allowances and pay codes, then last-year allowances and pay codes. Session
        /// is updated only if both allowance calls succeed; on a failure the error is shown and the
        /// previous session value stays.
        /// </summary>
        protected void FilterParameter()
        {
            bool bReturn = false;
            CommonAdapter ca = new CommonAdapter();
            param = new IR21ReportParameter();

            if (chkOrderByName.Checked)
                item.IsSORTBY = true;
            else
                item.IsSORTBY = false;

            // Both forms of the employee range are kept because the adapter calls and the report
            // queries use different string formats.
            item.sEmpAll_SP = GetEmployeeRageForSP();
            item.sEmployeeList = GetEmployeeRange();
            bReturn = ca.GetAllAllownace(ref DbConn, false, item);
            if (!bReturn)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
            }
            else
            {
                // The two pay-code helpers also write into item (sBfield), so they must run after
                // GetAllAllownace has filled item.
                item.sPayCodeBenefitInKind = GetBenefitInKind();
                item.sPayCodeOtherFundContribution = GetOtherFundContribution();
                bReturn = ca.GetAllAllownace_LY(ref DbConn, false, item);
                if (!bReturn)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                }
                else
                {
                    // GetBenefitInKind_LY writes item.sBfield too, and because it runs second, the
                    // stored item holds the last-year value.
                    item.LY_sPayCodeBenefitInKind = GetBenefitInKind_LY();
                    item.LY_sPayCodeOtherFundContribution = GetOtherFundContribution_LY();
                    Session["ir21_Appendixparam"] = item;
                }
            }
        }

        #region ddlEmployee Event Method
        /// <summary>
        /// Fills both employee dropdowns from the IR21 employee list, using EMP_NO as both text and
        /// value. If the lookup fails, the lists are left unchanged and the error is shown.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter ca = new CommonAdapter();
            DataTable dt_emp = new DataTable();

            if (!ca.GetAllEmployee_IR21(ref DbConn, false, item, ref dt_emp))
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this, DbConn.ErrMsg);
            }
            else
            {
                if (dt_emp != null && dt_emp.Rows.Count > 0)
                {
                    ddlFromEmployee.Items.Clear();
                    ddlToEmployee.Items.Clear();
                    WebControl.FillDropDownList(dt_emp, ddlFromEmployee, "EMP_NO", "EMP_NO");
                    WebControl.FillDropDownList(dt_emp, ddlToEmployee, "EMP_NO", "EMP_NO");

                    // With From set to the first item and To set to the last, the default range
                    // covers every employee in the list.
                    ddlFromEmployee.SelectedIndex = 0;
                    ddlToEmployee.SelectedIndex = ddlFromEmployee.Items.Count - 1;

                    // The same table is kept in session and on the payroll token so other controls
                    // can reuse the list without querying again.
                    Session["Session_dtEMP_IR21"] = dt_emp;
                    ((PayrollToken)Session["PayrollToken"]).dtEmpUserControl = dt_emp;
                }
                else
                {
                    // With no employees, each list gets one blank item so the range helpers still
                    // have a selection to read.
                    ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                    ddlToEmployee.Items.Insert(0, new ListItem("", ""));
                }
            }
        }
        #endregion

        #region Get EmployeeRage Method
        /// <summary>
        /// Returns the From/To selection in the format the stored-procedure calls use; EMSGlobal
        /// builds it.
        /// </summary>
        private string GetEmployeeRageForSP()
        {
            return EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);
        }

        private string GetEmployeeRange()
        {
            // The query fragment from SetFromToQuery has its first and last characters removed.
            // For example, a 10-character result gives the 8 characters from index 1 to index 8.
            // An empty result is returned unchanged.
            string sEmployeeList = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            if (sEmployeeList != string.Empty)
                sEmployeeList = sEmployeeList.Substring(1, sEmployeeList.Length - 2);
            return sEmployeeList;
        }
        #endregion

        #region sql Parameter

        /// <summary>
        /// Returns the current-year benefit-in-kind pay codes and stores the matching field string
        /// in item.sBfield. On failure it shows the error, closes the connection and returns an
        /// empty string.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter ca = new CommonAdapter();
            string sPayCodeBenefitInKind = string.Empty;
            string sBfield = string.Empty;

            bool bReturn = ca.GetBenefitInKind(ref DbConn, true, item, ref sPayCodeBenefitInKind, ref sBfield);
            if (!bReturn)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeBenefitInKind;
            }
            else
            {
                item.sBfield = sBfield;
                return sPayCodeBenefitInKind;
            }
        }

        /// <summary>
        /// Returns the current-year other-fund-contribution pay codes; on failure it shows the
        /// error, closes the connection and returns an empty string.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            CommonAdapter ca = new CommonAdapter();
            string sPayCodeOtherFundContribution = string.Empty;
            bool bReturn = ca.GetOtherFundContribution(ref DbConn, true, item, ref sPayCodeOtherFundContribution);

            if (!bReturn)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeOtherFundContribution;
            }
            else
                return sPayCodeOtherFundContribution;
        }

        /// <summary>
        /// Last-year version of GetBenefitInKind: same flow, but it reads through
        /// GetBenefitInKind_LY and overwrites item.sBfield.
        /// </summary>
        protected string GetBenefitInKind_LY()
        {
            CommonAdapter ca = new CommonAdapter();
            string sPayCodeBenefitInKind = string.Empty;
            string sBfield = string.Empty;

            bool bReturn = ca.GetBenefitInKind_LY(ref DbConn, true, item, ref sPayCodeBenefitInKind, ref sBfield);
            if (!bReturn)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeBenefitInKind;
            }
            else
            {
                item.sBfield = sBfield;
                return sPayCodeBenefitInKind;
            }
        }

        /// <summary>
        /// Last-year version of GetOtherFundContribution, with the same error handling and an empty
        /// string on failure.
        /// </summary>
        protected string GetOtherFundContribution_LY()
        {
            CommonAdapter ca = new CommonAdapter();
            string sPayCodeOtherFundContribution = string.Empty;
            bool bReturn = ca.GetOtherFundContribution_LY(ref DbConn, true, item, ref sPayCodeOtherFundContribution);

            if (!bReturn)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeOtherFundContribution;
            }
            else
                return sPayCodeOtherFundContribution;
        }

        #endregion

        #region excel Method

        private DataSet LoadData()
        {
            // The shared data set is cleared first so tables from earlier calls on DbConn are not
            // passed to the report.
            DbConn.dbDataSet.Clear();
            IR21_REPORT ir8A = new IR21_REPORT();

            OpenDB();
            // GetAppendix3 fills DbConn.dbDataSet, and the method returns that same object, not a
            // separate copy.
            bool bReturn = ir8A.GetAppendix3(ref DbConn, false, item);
            if (!bReturn)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            else
                return DbConn.dbDataSet;
        }

        /// <summary>
        /// Returns the authorised-person table only when it has at least one row. A failed query
        /// and an empty result both return null, so callers cannot tell them apart; only a failure
        /// shows an error.
        /// </summary>
        private DataTable GetAuthoriseData()
        {
            IR21_REPORT ir8A = new IR21_REPORT();
            bool bReturn = ir8A.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", sUserID);
            if (!bReturn)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            else if (DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
            {
                return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the Excel template, fills it through FlexCelReport with the Appendix 3 data set,
        /// the authorised-person fields and the year, and returns the workbook. Every failure path
        /// returns null, and ExportReport handles that.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {

            try
            {

                XlsFile xls = new XlsFile(true);
                string filename = GetGenerateFilename();
                if (!string.IsNullOrEmpty(filename))
                {
                    // The template path is relative to the page, so MapPath turns it into a
                    // physical file path.
                    xls.Open(Page.MapPath(filename));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        if (smsg != "")
                        {
                            MsgBox.MsgPrompt(this.Page, smsg);
                            return null;
                        }
                        else if (ds == null)
                        {
                            return null;
                        }
                        else
                        {
                            

                            fr.AddTable(ds);
                            // The authorised-person fields come from the first row only; if there
                            // is no data, these template values are not set but the report still
                            // runs.
                            DataTable dt = GetAuthoriseData();
                            if (dt != null)
                            {
                                fr.SetValue("dt_AUTHORISED_NAME", dt.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dt.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dt.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dt.Rows[0]["EMAIL"].ToString().Trim());
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                            }
                        }
                        // Set on every successful path, so the template's year value is always
                        // filled whether or not authorised data exists.
                        fr.SetValue("year",item.sYear);
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {

                // The exception is matched by its message text, so only an exception whose message
                // contains OutOfMemoryException gets the shorter-date-range advice.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");

                }
                else
                    MsgBox.ErrPrompt(Page, ex.Message);
            }

            return null;

        }


        /// <summary>
        /// Template path shared by CreateReport and ExportReport; there is one fixed template for
        /// both formats.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "../Ir21Template/APPENDIX3_IR21.xls";
        }


        /// <summary>
        /// The export format handled by ExportReport; the numeric values are not read anywhere in
        /// this file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        /// <summary>
        /// Builds the workbook, closes the connection, then writes it to the response as an
        /// attachment in the chosen format. If CreateReport returns null, DbConn.ErrMsg is shown.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            CloseDB();


            if (xls != null)
            {
                
                using (MemoryStream ms = new MemoryStream())
                {
                    string filename = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:

                            // The Excel export autofits rows at a factor of 1, while the PDF path
                            // below uses 0.9.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                           
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Appendix3.xls");
                            // Content-Length is taken from the stream after saving, so it matches
                            // the bytes written next.
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";

                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the request here, so the break after it is not
                            // reached on this path.
                            Response.End();
                            break;
                        case ReportFormat.PDF:

                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                                // The workbook's first sheet is made active because ExportSheet
                                // exports the active sheet.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.Kerning = true;

                                // The paper size and row autofit are set before BeginExport
                                // starts the export that gets written.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4Rotated);
                                // Rows are autofitted at 0.9, a little tighter than the Excel
                                // export, before the PDF is rendered.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));

                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Appendix3.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;

                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());

                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
            }
        }

        /// <summary>
        /// Checks that the IRAS settings are complete before exporting a PDF. A true IsExists means
        /// the settings are incomplete, so a warning is shown and nothing is exported. Otherwise
        /// FilterParameter and ExportReport run in that order.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool bReturn = false;
            bool IsExists = false;
            CommonAdapter ca = new CommonAdapter();
            // With IsMcoVersion "1", years before the cut-off year are checked by company code and
            // later years by company registration number. Otherwise the check uses the year alone.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    bReturn = ca.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, PayrollSession.sCompanyCode, ref IsExists);
                }
                else
                {
                    // The registration number is stored in PayrollSession so the warning message
                    // below can show it.
                    PayrollSession.CompanyRegistrationNumber = getCompanyRegistration(PayrollSession.sCompanyCode);
                    // getCompanyRegistration does not return a status, so a failure is detected
                    // through DbConn.ErrMsg.
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    bReturn = ca.CheckIR8AParam(ref DbConn, false, LoginSession.Year, PayrollSession.CompanyRegistrationNumber, ref IsExists);
                }
            }
            else
            {
                bReturn = ca.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref IsExists);
            }

            if (!bReturn)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "" + DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else if (IsExists)
            {
                if (PayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + PayrollSession.sCompanyCode, 500);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + PayrollSession.CompanyRegistrationNumber, 500);
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400);
                CloseDB();
            }
            else
            {
                // The connection is closed after FilterParameter because LoadData, called inside
                // ExportReport, opens it again.
                FilterParameter();
                CloseDB();
                ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// Looks up the company's registration number through IRASAdapter, which is kept in the
        /// irasAdapter field. Any error is left in DbConn.ErrMsg for the caller to check.
        /// </summary>
        private string getCompanyRegistration(string CompanyCode)
        {
            irasAdapter = new IRASAdapter();
            string strCompanyRegistrationNumber = string.Empty;
            strCompanyRegistrationNumber = irasAdapter.GetCompanyRegistration(CompanyCode, ref DbConn);
            return strCompanyRegistrationNumber;
        }

        /// <summary>
        /// Same IRAS-settings check and order of steps as btnExportPDF_Click, ending in an Excel
        /// export.
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool bReturn = false;
            bool IsExists = false;
            CommonAdapter ca = new CommonAdapter();
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    bReturn = ca.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, PayrollSession.sCompanyCode, ref IsExists);
                }
                else
                {
                    // As in the PDF handler, the registration number is stored in session for the
                    // warning text, and an error is detected through DbConn.ErrMsg.
                    PayrollSession.CompanyRegistrationNumber = getCompanyRegistration(PayrollSession.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    bReturn = ca.CheckIR8AParam(ref DbConn, false, LoginSession.Year, PayrollSession.CompanyRegistrationNumber, ref IsExists);
                }
            }
            else
            {
                bReturn = ca.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref IsExists);
            }

            if (!bReturn)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "" + DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else if (IsExists)
            {
                if (PayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + PayrollSession.sCompanyCode, 500);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + PayrollSession.CompanyRegistrationNumber, 500);
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400);
                CloseDB();
            }
            else
            {
                // FilterParameter has to run before the export so that item has the range and
                // pay-code fields that LoadData's GetAppendix3 call uses.
                FilterParameter();
                CloseDB();
                ExportReport(ReportFormat.Excel);
            }
        }
             
        #endregion

    }
}
