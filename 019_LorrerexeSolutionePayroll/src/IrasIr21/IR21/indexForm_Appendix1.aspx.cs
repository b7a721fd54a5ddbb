/*
 * Builds the IR21 Appendix 1 report for a range of employees and sends it to the browser as PDF or
 * Excel, or stores its parameters for a preview popup. Page_Load fills the shared item object from
 * the session tokens on every request. On first load it also binds the employee drop-downs and
 * checks that authorisation data exists. The export handlers check the IRAS settings, call
 * FilterParameter to add the employee range and pay code lists to item, and then call
 * ExportReport. ExportReport runs CreateReport, which fills a year-specific Excel template through
 * FlexCel using LoadData and GetAuthoriseData.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using AjaxControlToolkit;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class indexForm_Appendix1 : EPayrollBasePage
    {
        /// <summary>
        /// Shared parameter object for the whole request. Page_Load fills it from session tokens,
        /// FilterParameter adds the employee range and pay code lists, and LoadData,
        /// GetGenerateFilename and the preview page's session entry all read it.
        /// </summary>
        private CommonClass item = new CommonClass();
        private IRASAdapter irasAdapter;
        private IR21ReportParameter param;
        private string sUserID = "";
        private string smsg = "";
        private LoginToken loginToken;

        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = Session["LoginToken"] as LoginToken;
            sUserID = EPayrollSession.sUserId;
            // A company code of "ALL" means no single company is chosen, so the page only opens
            // the selection dialog and skips all the setup below.
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();
                // Only "SINGAPORE" sets a currency code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;

                }
                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // With year "2015" this gives iIrasYear 2016 and iLastYear 2014, and the lines
                    // below give periods "201501"–"201512" and "201401"–"201412".
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.iLastYear = Convert.ToInt16(loginToken.Year) - 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    // The string is built day/month/year, e.g. "01/3/2015", so Convert.ToDateTime
                    // must run under a culture that reads that order.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    // Takes the first of the month, adds one month and steps back a day, giving
                    // the month's last day: March 2015 gives 31 Mar 2015, and February 2016 gives
                    // 29 Feb 2016.
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                    // The day count is later passed to the template as dt_NoOfDaysInYear.
                    item.iDaysInYear = Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter.CalendarDays(item.sYear); ;
                }
                // Binding runs only on the first request. On postbacks the drop-downs keep their
                // items and selections through view state, so the user's range survives.
                if (!IsPostBack)
                {
                    OpenDB();
                    ddlEmployee_DataBind();
                    DataTable dtAuthorise = GetAuthoriseData();
                    // A null table means the current user has no authorisation row. The warning is
                    // shown and the method returns without the remaining steps.
                    if (dtAuthorise == null)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false, null);
                        return;
                    }
                    CloseDB();
                    GetEmployeeRageForSP();
                }
            }
        }

        /// <summary>
        /// Stores the parameters in session and opens the report page in an 800x600 popup. Unlike
        /// the export buttons, it does not check the IRAS settings first.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            OpenDB();
            FilterParameter();
            CloseDB();
            ShowDialogPopup(this.Page, "../../IrasIr21/IR21/ReportForm_Appendix1.aspx", true, true, true, true, true, 800, 600);
        }

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Needs an open DbConn, so callers wrap it in OpenDB/CloseDB. On any adapter failure it
        /// shows the error and returns before the session is updated, so the session keeps its
        /// earlier value.
        /// </summary>
        protected void FilterParameter()
        {
            bool retVal = false;
            CommonAdapter commonAdapter = new CommonAdapter();


            param = new IR21ReportParameter();
            param.INCLUDEONLYEMPLOYEE = chkincludeonlyemployee.Checked;

            // The same From/To selection is stored twice: once in the stored-procedure format and
            // once as a query filter.
            item.sEmpAll_SP = GetEmployeeRageForSP();
            item.sEmployeeList = GetEmployeeRange();

            // The allowance lookups run after the range is set, because they receive item with the
            // range already filled in.
            retVal = commonAdapter.GetAllAllownace(ref DbConn, false, item);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            // GetBenefitInKind writes item.sBfield, and GetBenefitInKind_LY below overwrites it.
            // After this method, sBfield therefore holds the last-year value.
            item.sPayCodeBenefitInKind = GetBenefitInKind();
            item.sPayCodeOtherFundContribution = GetOtherFundContribution();
            retVal = commonAdapter.GetAllAllownace_LY(ref DbConn, false, item);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            item.LY_sPayCodeBenefitInKind = GetBenefitInKind_LY();
            item.LY_sPayCodeOtherFundContribution = GetOtherFundContribution_LY();
            item.sBatchIndicator = "O";

            // The whole item object is saved, not the param object built above.
            Session["ir21_Appendixparam"] = item;
        }

        /// <summary>
        /// Fills both lists with EMP_NO as text and value. From defaults to the first entry and To
        /// to the last, so the initial range covers every listed employee. The table is also kept
        /// in session and on the EPayrollToken. With no rows, each list gets a single blank entry
        /// instead.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dtEMP = new DataTable();

            if (commonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEMP) == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            if (dtEMP != null && dtEMP.Rows.Count > 0)
            {
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtEMP, this.ddlFromEmployee, "EMP_NO", "EMP_NO");
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtEMP, this.ddlToEmployee, "EMP_NO", "EMP_NO");
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlFromEmployee.Items.Count - 1;
                Session["Session_dtEMP_IR21"] = dtEMP;
                ((EPayrollToken)(Session["EPayrollToken"])).dtEmpUserControl = dtEMP;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Builds the range string for stored procedures from the current From/To selections.
        /// </summary>
        private string GetEmployeeRageForSP()
        {
            return EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);
        }

        /// <summary>
        /// A non-empty filter loses its first and last characters, so a string of length n keeps
        /// its inner n-2 characters. An empty filter is returned unchanged.
        /// </summary>
        private string GetEmployeeRange()
        {
            string filter = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            if (filter != string.Empty)
                filter = filter.Substring(1, filter.Length - 2);
            return filter;
        }

        /// <summary>
        /// On failure it shows the error, closes the connection and returns the still-empty string,
        /// which the caller uses as is. On success it also copies the returned field string into
        /// item.sBfield.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter cA = new CommonAdapter();
            string sPayCodeBenefitInKind = string.Empty;
            string sBfield = string.Empty;
            bool retVal = cA.GetBenefitInKind(ref DbConn, true, item, ref sPayCodeBenefitInKind, ref sBfield);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeBenefitInKind;
            }
            item.sBfield = sBfield;
            return sPayCodeBenefitInKind;
        }
        /// <summary>
        /// Same pattern as GetBenefitInKind: an empty string is returned on failure, and no other
        /// item field is touched.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            CommonAdapter cA = new CommonAdapter();
            string sPayCodeOtherFundContribution = string.Empty;
            bool retVal = cA.GetOtherFundContribution(ref DbConn, true, item, ref sPayCodeOtherFundContribution);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeOtherFundContribution;
            }
            return sPayCodeOtherFundContribution;
        }

        /// <summary>
        /// Last-year counterpart of GetBenefitInKind. It overwrites item.sBfield with the last-year
        /// value on success.
        /// </summary>
        protected string GetBenefitInKind_LY()
        {
            CommonAdapter cA = new CommonAdapter();
            string sPayCodeBenefitInKind = string.Empty;
            string sBfield = string.Empty;
            bool retVal = cA.GetBenefitInKind_LY(ref DbConn, true, item, ref sPayCodeBenefitInKind, ref sBfield);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeBenefitInKind;
            }
            item.sBfield = sBfield;
            return sPayCodeBenefitInKind;
        }
        protected string GetOtherFundContribution_LY()
        {
            CommonAdapter cA = new CommonAdapter();
            string sPayCodeOtherFundContribution = string.Empty;
            bool retVal = cA.GetOtherFundContribution_LY(ref DbConn, true, item, ref sPayCodeOtherFundContribution);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeOtherFundContribution;
            }

            return sPayCodeOtherFundContribution;
        }
        /// <summary>
        /// Opens the connection itself. It returns the table only when it exists and has at least
        /// one row; an adapter error or an empty result both return null.
        /// </summary>
        private DataTable GetAuthoriseData()
        {
            IR21_REPORT reportAdapter = new IR21_REPORT();
            OpenDB();
            bool retVal = reportAdapter.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", sUserID);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            else
            {
                if ((DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null) && (DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0))
                {
                    return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
                }
                return null;
            }
        }

        /// <summary>
        /// Empties the rows of every table already in the shared dataset first, so earlier results
        /// do not mix into the report. The adapter may set smsg, which CreateReport checks.
        /// </summary>
        private DataSet LoadData()
        {
            DbConn.dbDataSet.Clear();
            IR21_REPORT reportAdapter = new IR21_REPORT();
            OpenDB();

            bool retVal = reportAdapter.GetAppendixParameter(ref DbConn, true, item, ref smsg);
            if (retVal == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Opens the template chosen by year and binds every table of the loaded dataset to
        /// FlexCel. It sets the authorisation values only when a row exists, then runs the report
        /// into the workbook. Every message path returns null, and ExportReport treats null as
        /// "send nothing".
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile excelTemp = new XlsFile(true);
                string sname = GetGenerateFilename();
                if (!String.IsNullOrEmpty(sname))
                {
                    excelTemp.Open(Server.MapPath(sname));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet _dsReportData = new DataSet();
                        _dsReportData = LoadData();
                        // An adapter message stops the report even when data came back, because it
                        // is checked before the dataset.
                        if (smsg != "")
                        {
                            MsgBox.MsgPrompt(this.Page, smsg);
                            return null;
                        }
                        if (_dsReportData != null)
                        {
                            fr.AddTable(_dsReportData);
                            DataTable dtAuthorise = GetAuthoriseData();
                            // Without an authorisation row, none of these named values is set,
                            // including the day count.
                            if (dtAuthorise != null)
                            {
                                fr.SetValue("dt_AUTHORISED_NAME", dtAuthorise.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dtAuthorise.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dtAuthorise.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dtAuthorise.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dtAuthorise.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dtAuthorise.Rows[0]["EMAIL"].ToString().Trim());
                                // The date uses the server culture's short date format.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                                fr.SetValue("dt_NoOfDaysInYear", item.iDaysInYear);
                            }

                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "No data found.", false, null);
                            return null;
                        }
                        fr.Run(excelTemp);
                        return excelTemp;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                // Out-of-memory errors are recognised by text in the exception message. A
                // collection is forced before asking the user to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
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
        /// Years before 2014 use the older template: 2013 gives APPENDIX1_IR21.xls, while 2014 and
        /// later give APPENDIX1_IR21_2014.xls. The path is relative and resolved through
        /// Server.MapPath.
        /// </summary>
        private string GetGenerateFilename()
        {
            string sTemplateName = "";
            if (System.Convert.ToInt16(item.sYear) < 2014)
            {
                sTemplateName = "../../IrasIr21/IR21_Template/APPENDIX1_IR21.xls";
            }
            else
            {
                sTemplateName = "../../IrasIr21/IR21_Template/APPENDIX1_IR21_2014.xls";
            }
            return sTemplateName;
        }

        /// <summary>
        /// PDF takes the value 2, following Excel = 1.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        /// <summary>
        /// Renders the whole file into a memory stream and sends it as an attachment. Response.End
        /// stops further processing of the request, so nothing after it on the page runs.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile xlsFile = CreateReport();

            if (xlsFile != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string sname = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // All fonts are replaced by the PDF standard fonts instead of
                                // being embedded.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                // ExportSheet exports only the active sheet, so only sheet 1
                                // appears in the PDF.
                                xlsFile.ActiveSheet = 1;
                                pdf.Workbook = xlsFile;
                                
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                // Row heights are autofitted with a 0.9 factor before export; the
                                // Excel branch uses 1.
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();

                                pdf.EndExport();

                                
                                pdf.Kerning = true;

                                // Rewinding is harmless here, since ToArray returns the whole
                                // buffer regardless of Position.
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Appendix1.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                            
                            xlsFile.AutofitRowsOnWorkbook(true, true, (float)1);
                            xlsFile.Save(stream);

                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Appendix1.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
        }
        /// <summary>
        /// Checks the IRAS settings before exporting. MCO installations before 2017 check by
        /// company code. MCO from 2017 first resolves the company registration number and checks by
        /// it. Other installations check by year only. A true blank means the settings are
        /// incomplete, so a warning is shown instead.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool retVal = false;
            bool blank = false;
            CommonAdapter cA = new CommonAdapter();
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    retVal = cA.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, EPayrollSession.sCompanyCode, ref blank);

                }
                else
                {
                    // The number is kept in session so the warning below can name it. The lookup
                    // returns only a string, so its failure is detected through DbConn.ErrMsg.
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);

                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }

                    retVal = cA.CheckIR8AParam(ref DbConn, false, LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref blank);
                }
            }
            else
            {
                retVal = cA.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref blank);
            }

            if (retVal == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                CloseDB();
                return;
            }
            else
            {
                if (blank == true)
                {
                    if (EPayrollSession.IsMcoVersion == "1")
                    {
                        if (Convert.ToInt32(LoginSession.Year) < 2017)
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500, false);
                        else
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500, false);
                    }
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400, false);
                    CloseDB();
                    return;
                }
                else
                {
                    // The connection is closed before exporting; LoadData and GetAuthoriseData
                    // reopen it inside CreateReport.
                    FilterParameter();
                    CloseDB();
                    ExportReport(ReportFormat.PDF);
                }
            }
        }
        /// <summary>
        /// Uses a new IRASAdapter on each call and stores it in the irasAdapter field.
        /// </summary>
        private string getCompanyRegistration(string CompanyCode)
        {
            irasAdapter = new IRASAdapter();
            string sCompanyRegistrationNumber = string.Empty;

            sCompanyRegistrationNumber = irasAdapter.GetCompanyRegistration(CompanyCode, ref DbConn);
            return sCompanyRegistrationNumber;
        }
        /// <summary>
        /// Runs the same settings checks as btnExportPDF_Click and differs only in the export
        /// format, so changes to one handler's checks need the same change in the other.
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool retVal = false;
            bool blank = false;
            CommonAdapter cA = new CommonAdapter();

            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    retVal = cA.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, EPayrollSession.sCompanyCode, ref blank);
                }
                else
                {
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    retVal = cA.CheckIR8AParam(ref DbConn, false, LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref blank);
                }
            }
            else
            {
                retVal = cA.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref blank);
            }


            if (retVal == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                CloseDB();
                return;
            }
            else
            {
                if (blank == true)
                {
                    if (EPayrollSession.IsMcoVersion == "1")
                    {
                        if (Convert.ToInt32(LoginSession.Year) < 2017)
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500, false);
                        else
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500, false);
                    }
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400, false);
                    CloseDB();
                    return;
                }
                else
                {
                    FilterParameter();
                    CloseDB();
                    ExportReport(ReportFormat.Excel);
                }
            }
        }
    }
}
