/*
 * Lets a user pick a range of employees and download IR21 Appendix 2 as an Excel or PDF file,
 * built by filling an XLS template with FlexCel. Page_Load copies session tokens (company,
 * country, year, month, period) into the shared CommonClass `item`, and on first load fills the
 * employee dropdowns and checks that authorised-person data exists. Each export button first
 * checks that the IRAS parameter setup is complete for the company. FilterParameter then adds the
 * employee range and pay-code data to `item` and saves it in Session. ExportReport calls
 * CreateReport, which calls LoadData, and writes the file to the response. Every adapter call goes
 * through the inherited DbConn, so OpenDB must run before those calls, and they all share its
 * dbDataSet and ErrMsg.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Drawing;
using System.Text;
using System.IO;

using Ext = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class indexForm_Appendix2 : EPayrollBasePage
    {
        /// <summary>
        /// Carries the filter values between the event handlers and the adapters, and
        /// FilterParameter stores it in Session; each request fills it again in Page_Load.
        /// </summary>
        private CommonClass item = new CommonClass();

        /// <summary>
        /// CreateReport stops and shows this text when it is non-empty.
        /// </summary>
        string smsg = string.Empty;
        private IRASAdapter irasAdapter;
        private IR21ReportParameter param;
        private LoginToken loginToken = null;
        private string sUserID = "";

        /// <summary>
        /// ExportReport handles only Excel explicitly; any other value, PDF included, takes the PDF
        /// branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = Session["LoginToken"] as LoginToken;
            sUserID = PayrollSession.sUserId;
            // Requires a PayrollToken in Session; if there is none, the cast yields null and the
            // dereference throws.
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            // The compare ignores case, so "all" also counts; in that mode a selection dialog
            // opens and none of the date, period or dropdown setup below runs.
            if (item.sCompanyCode.ToUpper() == "ALL")
                JQueryDialogDataSelection();
            else
            {
                item.sCountryName = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();

                // Only "SINGAPORE" sets a currency code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                    default:
                        break;
                }

                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // For Year "2023" these give iIrasYear 2024 and iLastYear 2022.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.iLastYear = Convert.ToInt16(loginToken.Year) - 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;

                    // The date is parsed from text in the server culture, so "01/3/2023" means 1
                    // March only under a day-first culture; dToDate avoids this by taking the
                    // first of the month, adding a month and subtracting a day: March 2023 gives
                    // 31 March and February 2024 gives 29 February.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                    // Periods use the yyyyMM form: Year 2023 gives "202301".."202312" and last
                    // year "202201".."202212".
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                    
                    item.iDaysInYear = CommonAdapter.CalendarDays(item.sYear);
                   

                }
                // The binding runs on first load only, so on postbacks the dropdowns keep the
                // range the user chose through view state.
                if (!IsPostBack)
                {
                    OpenDB();

                    ddlEmployee_DataBind();

                    // Null here means either a query error (already reported, with the connection
                    // closed) or no authorised rows; either way the return skips CloseDB and the
                    // range call below.
                    DataTable authorizeddata = GetAuthoriseData();
                    if (authorizeddata == null)
                    {
                        MsgBox.MsgPrompt(this.Page, "Please setup the parameter before Generate IR21.");
                        return;
                    }
                    CloseDB();

                    GetEmployeeRageForSP();
                }
                // Cleared on every request outside ALL mode, postbacks included.
                Session["ds_appendix2"] = null;
            }
        }

        /// <summary>
        /// FilterParameter saves the filter to Session before the popup opens; the popup opens even
        /// if FilterParameter reported an error.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            OpenDB();
            FilterParameter();
            CloseDB();
            ShowDialogPopup(this.Page, "../Ir21UI/ReportForm_Appendix2.aspx", true, true, true, true, true, 800, 600);
        }

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs in this order: sort flag, employee ranges, current-year allowances, current-year
        /// pay codes, then last-year allowances and pay codes. Session is written only when both
        /// allowance calls succeed; otherwise the earlier Session value stays. The caller must have
        /// the connection open.
        /// </summary>
        protected void FilterParameter()
        {
            bool res = false;
            CommonAdapter itmAdap = new CommonAdapter();
            param = new IR21ReportParameter();

            if (chkOrderByName.Checked)
                item.IsSORTBY = true;
            else
                item.IsSORTBY = false;

            item.sEmpAll_SP = GetEmployeeRageForSP();
            item.sEmployeeList = GetEmployeeRange();
            res = itmAdap.GetAllAllownace(ref DbConn, bWithTrans: false, item);
            if (!res)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
            }
            else
            {
                item.sPayCodeBenefitInKind = GetBenefitInKind();
                item.sPayCodeOtherFundContribution = GetOtherFundContribution();

                res = itmAdap.GetAllAllownace_LY(ref DbConn, bWithTrans: false, item);
                if (!res)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                }
                else
                {
                    // GetBenefitInKind_LY also writes item.sBfield, so the last-year value
                    // overwrites the current-year one that GetBenefitInKind set.
                    item.LY_sPayCodeBenefitInKind = GetBenefitInKind_LY();
                    item.LY_sPayCodeOtherFundContribution = GetOtherFundContribution_LY();

                    Session["ir21_Appendixparam"] = item;
                }
            }
        }

        /// <summary>
        /// Both dropdowns get EMP_NO as text and value. From starts at the first entry and To at
        /// the last, so by default the range covers every employee returned. The table is also
        /// stored in Session and in PayrollToken.dtEmpUserControl. With no rows, each dropdown gets
        /// one blank entry instead.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter CommAdap = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!CommAdap.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
            }
            else
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    ddlFromEmployee.Items.Clear();
                    ddlToEmployee.Items.Clear();
                    Ext.FillDropDownList(dt, ddlFromEmployee, "EMP_NO", "EMP_NO");
                    Ext.FillDropDownList(dt, ddlToEmployee, "EMP_NO", "EMP_NO");
                    ddlFromEmployee.SelectedIndex = 0;
                    ddlToEmployee.SelectedIndex = (ddlFromEmployee.Items.Count - 1);

                    Session["Session_dtEMP_IR21"] = dt;
                    PayrollToken PayrollToken = (PayrollToken)Session["PayrollToken"];
                    PayrollToken.dtEmpUserControl = dt;
                }
                else
                {
                    ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                    ddlToEmployee.Items.Insert(0, new ListItem("", ""));
                }
            }
        }
        /// <summary>
        /// Builds the range argument from the two dropdowns in the form EMSGlobal.SetFromTo_SP_Para
        /// expects for the stored procedure.
        /// </summary>
        private string GetEmployeeRageForSP()
        {
            return EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);
        }

        private string GetEmployeeRange()
        {
            // Drops the first and last character of the criteria; a 10-character string keeps
            // characters 1 through 8. An empty string is returned as it is.
            string sCriteria = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            if (sCriteria != string.Empty)
                sCriteria = sCriteria.Substring(1, sCriteria.Length - 2);
            return sCriteria;
        }

        /// <summary>
        /// The pay codes come back through the ref argument. On failure it shows the error, closes
        /// the connection and returns whatever sRef holds, empty unless the adapter set it. On
        /// success it also records the field list in item.sBfield.
        /// </summary>
        protected string GetBenefitInKind()
        {
            string sRef = string.Empty;
            string sRefField = string.Empty;

            CommonAdapter itmAdap = new CommonAdapter();
            if (!itmAdap.GetBenefitInKind(ref DbConn, bWithTrans: true, item, ref sRef, ref sRefField))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sRef;
            }
            item.sBfield = sRefField;
            return sRef;
        }

        /// <summary>
        /// Follows the same pattern as GetBenefitInKind but returns no field list.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            string sRef = string.Empty;

            CommonAdapter itmAdap = new CommonAdapter();
            if (!itmAdap.GetOtherFundContribution(ref DbConn, bWithTrans: true, item, ref sRef))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sRef;
            }
            return sRef;
        }

        /// <summary>
        /// Last-year version of GetBenefitInKind; on success it also overwrites item.sBfield.
        /// </summary>
        protected string GetBenefitInKind_LY()
        {
            string sRef = string.Empty;
            string sRefField = string.Empty;

            CommonAdapter itmAdap = new CommonAdapter();
            if (!itmAdap.GetBenefitInKind_LY(ref DbConn, bWithTrans: true, item, ref sRef, ref sRefField))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sRef;
            }
            item.sBfield = sRefField;
            return sRef;
        }

        /// <summary>
        /// Last-year version of GetOtherFundContribution, with the same failure handling.
        /// </summary>
        protected string GetOtherFundContribution_LY()
        {
            string sRef = string.Empty;

            CommonAdapter itmAdap = new CommonAdapter();
            if (!itmAdap.GetOtherFundContribution_LY(ref DbConn, bWithTrans: true, item, ref sRef))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sRef;
            }
            return sRef;
        }

        /// <summary>
        /// Clears the shared dbDataSet first so tables from earlier calls, such as the
        /// authorised-person table, are not added to the report. It opens the connection itself,
        /// which is why callers can close it first. The set it returns is DbConn's own instance,
        /// not a copy.
        /// </summary>
        private DataSet LoadData()
        {
            DbConn.dbDataSet.Clear();

            IR21_REPORT irAdap = new IR21_REPORT();
            OpenDB();
            if (!irAdap.GetAppendix2(ref DbConn, bWithTrans: false, item))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Loads table "dt_IR21_Athorized" into DbConn.dbDataSet and returns it only if it has at
        /// least one row. It returns null after an error, with the message shown and the connection
        /// closed, and also when there are no rows. Callers read only row 0.
        /// </summary>
        private DataTable GetAuthoriseData()
        {

            DataTable dt = null;
            IR21_REPORT itmAdap = new IR21_REPORT();

            if (!itmAdap.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", sUserID))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
                    return dt;
                }
                else return null;
            }

        }

        /// <summary>
        /// Opens the template from its mapped path, adds every table from LoadData to the FlexCel
        /// report, sets the authorised-person values and the year, and runs the report into the
        /// workbook. Every failure shows a prompt and returns null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string fileName = GetGenerateFilename();
                if (!String.IsNullOrEmpty(fileName))
                {
                    xls.Open(MapPath(fileName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (smsg != string.Empty)
                        {
                            MsgBox.MsgPrompt(this.Page, smsg);
                            return null;
                        }

                        if (ds == null)
                            return null;

                        if (ds != null)
                        {
                            fr.AddTable(ds);

                            DataTable dt = GetAuthoriseData();
                            if (dt != null)
                            {
                                // Column names and template names differ: TELEPHONE fills
                                // dt_CONTACTNUMBER. A blank ERIS_DATE gives an empty string;
                                // otherwise it gives a short date in server culture.
                                fr.SetValue("dt_AUTHORISED_NAME", dt.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dt.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dt.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dt.Rows[0]["EMAIL"].ToString().Trim());
                                // The server's current date, formatted with the server's culture.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                                fr.SetValue("dt_ERIS_DATE", string.IsNullOrEmpty(dt.Rows[0]["ERIS_DATE"].ToString()) ? "" : Convert.ToDateTime(dt.Rows[0]["ERIS_DATE"]).ToShortDateString());
                            }

                        }

                        fr.SetValue("year", item.sYear);

                        // Run writes the values into the opened template, and the filled workbook
                        // is returned.
                        fr.Run(xls);
                        return xls;
                    }
                }
                MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the message text, not the exception type;
                // a collection is forced before the prompt.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// A relative virtual path; MapPath resolves it against the current page's folder.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "../Ir21Template/APPENDIX2_IR21.xls";
        }

        /// <summary>
        /// Closes the connection after CreateReport whatever the result. Excel output autofits rows
        /// at scale 1.0. PDF output autofits at 0.90 and exports only sheet 1 on landscape A4. Both
        /// build the file in memory and send it as an attachment. Response.End ends the request, so
        /// nothing after it on that path runs. On null it also shows DbConn.ErrMsg, on top of any
        /// prompt CreateReport already gave.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            CloseDB();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string fileName = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            xls.AutofitRowsOnWorkbook(true, true, (float)1.0);
                            xls.Save(ms);

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Appendix2.xls");
                            // The length is read after Save or EndExport, so it matches the bytes
                            // written below.
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                        default:
                            using (FlexCelPdfExport ePDF = new FlexCelPdfExport())
                            {
                                ePDF.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // FlexCel numbers sheets from 1, so this selects the first sheet,
                                // and ExportSheet exports the active sheet.
                                xls.ActiveSheet = 1;
                                ePDF.Workbook = xls;
                                ePDF.Kerning = true;
                                ePDF.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                                xls.AutofitRowsOnWorkbook(true, true, (float).90);
                                ePDF.BeginExport(ms);
                                ePDF.ExportSheet();
                                ePDF.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Appendix2.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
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
        /// Checks the IRAS parameters before exporting. When IsMcoVersion is "1", years before 2017
        /// are checked by company code; later years first look up the company registration number,
        /// store it in PayrollSession, and check by that. Other versions use the plain check. A
        /// failed check shows the error, and isNoSetting shows a prompt naming the company or
        /// registration number; otherwise the export runs.
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            OpenDB();

            bool res = false;
            bool isNoSetting = false;

            CommonAdapter itmAdap = new CommonAdapter();
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    res = itmAdap.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, PayrollSession.sCompanyCode, ref isNoSetting);
                }
                else
                {
                    PayrollSession.CompanyRegistrationNumber = getCompanyRegistration(PayrollSession.sCompanyCode);
                    // The lookup reports errors only through DbConn.ErrMsg, so this check depends
                    // on ErrMsg being empty before the call.
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    res = itmAdap.CheckIR8AParam(ref DbConn, false, LoginSession.Year, PayrollSession.CompanyRegistrationNumber, ref isNoSetting);
                }
            }
            else
            {
                res = itmAdap.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref isNoSetting);
            }
            if (!res)
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            else if (isNoSetting)
            {
                if (PayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Please complete the IRAS Setting for company : " + PayrollSession.sCompanyCode, 500);
                    else
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Please complete the IRAS Setting for Company Registration Number : " + PayrollSession.CompanyRegistrationNumber, 500);
                }
                else
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Please complete the IRAS Setting.", 400);
                CloseDB();
            }
            else
            {
                FilterParameter();
                CloseDB();
                // Runs even if FilterParameter reported an error; LoadData inside ExportReport
                // opens the connection again after the close above.
                ExportReport(ReportFormat.Excel);
            }
        }

        /// <summary>
        /// Stores the adapter in the irasAdapter field and returns the registration number for the
        /// given company code.
        /// </summary>
        private string getCompanyRegistration(string CompanyCode)
        {
            irasAdapter = new IRASAdapter();
            string CompanyRegistration = string.Empty;
            CompanyRegistration = irasAdapter.GetCompanyRegistration(CompanyCode, ref DbConn);
            return CompanyRegistration;
        }
        /// <summary>
        /// Does the same as btnExportEXCEL_Click but requests PDF output.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            OpenDB();

            bool res = false;
            bool isNoSetting = false;
            CommonAdapter itmAdap = new CommonAdapter();
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    res = itmAdap.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, PayrollSession.sCompanyCode, ref isNoSetting);
                }
                else
                {
                    PayrollSession.CompanyRegistrationNumber = getCompanyRegistration(PayrollSession.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    res = itmAdap.CheckIR8AParam(ref DbConn, false, LoginSession.Year, PayrollSession.CompanyRegistrationNumber, ref isNoSetting);
                }
            }
            else
            {
                res = itmAdap.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref isNoSetting);
            }
            if (!res)
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
            }
            else if (isNoSetting)
            {
                if (PayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Please complete the IRAS Setting for company : " + PayrollSession.sCompanyCode, 500);
                    else
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Please complete the IRAS Setting for Company Registration Number : " + PayrollSession.CompanyRegistrationNumber, 500);
                }
                else
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Please complete the IRAS Setting.", 400);
                CloseDB();
            }
            else
            {
                FilterParameter();
                CloseDB();
                ExportReport(ReportFormat.PDF);
            }
        }
    }
}
