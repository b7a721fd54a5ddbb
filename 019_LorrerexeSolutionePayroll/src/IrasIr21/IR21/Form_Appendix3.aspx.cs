/*
 * Builds the IR21 Appendix 3 report for a chosen range of employees and hands it to the user as a
 * preview popup, a PDF download or an Excel download. On each request, Page_Load fills the shared
 * CommonClass field item from the session tokens with company, country, year and period bounds. On
 * the first load it also fills the from/to employee lists and checks that authorised-person data
 * exists. The export buttons first confirm the IRAS parameter setup, then FilterParameter adds the
 * employee range and pay-code lists to item and saves it in session. ExportReport then calls
 * CreateReport, which fills an Excel template through FlexCelReport with LoadData's dataset and
 * the authorised-person values, and streams the result; the queries share the base page's DbConn,
 * so callers wrap them between OpenDB and CloseDB.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using System.Text;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class indexForm_Appendix3 : EPayrollBasePage
    {
        #region ClassProperty
        /// <summary>
        /// Assigned only by getCompanyRegistration, which creates a new adapter on each call.
        /// </summary>
        IRASAdapter irasAdapter;
        IR21ReportParameter param;
        /// <summary>
        /// Read from session in Page_Load; its Year, Month, Cycle and Period seed the date and
        /// period fields of item.
        /// </summary>
        LoginToken loginToken;

        #endregion
        /// <summary>
        /// Picks the output branch in ExportReport; PDF takes the next value, 2.
        /// </summary>
        public enum ReportFormat : int
        {
            Excel = 1,
            PDF,
        }

        #region CommonFunction
        /// <summary>
        /// Needs DbConn open and item.sCompanyCode set, which Page_Load does first. The employee
        /// numbers fill both lists as text and value. The from list starts on the first entry and
        /// the to list on the last, so the default range spans the whole list. The table is also
        /// cached in session and on the EPayrollToken. On a query error the lists are left as they
        /// were; on an empty result each list gets one blank entry.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            // This local CommonAdapter hides the IRASAdapter field of the same name within this
            // method.
            CommonAdapter irasAdapter = new CommonAdapter();

            DataTable dtEmployee = new DataTable();

            if (!irasAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEmployee))
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
            }
            else if (dtEmployee != null && dtEmployee.Rows.Count > 0)
            {
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtEmployee, ddlFromEmployee, "EMP_NO", "EMP_NO");
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtEmployee, ddlToEmployee, "EMP_NO", "EMP_NO");

                this.ddlFromEmployee.SelectedIndex = 0;
                this.ddlToEmployee.SelectedIndex = ddlFromEmployee.Items.Count - 1;

                Session["Session_dtEMP_IR21"] = dtEmployee;
                ((EPayrollToken)Session["EPayrollToken"]).dtEmpUserControl = dtEmployee;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem(""));
                ddlToEmployee.Items.Insert(0, new ListItem(""));
            }
        }


        #endregion

        #region CommonButtonEvents
        /// <summary>
        /// CreateReport stops and shows this text instead of building the report whenever it is not
        /// empty.
        /// </summary>
        string smsg = "";
        /// <summary>
        /// Refreshed from the session on every request; GetAuthoriseData uses it to look up the
        /// authorised-person record.
        /// </summary>
        string sUserID = "";
        /// <summary>
        /// Carries the filters between methods: Page_Load fills the date fields, FilterParameter
        /// adds the employee range and pay codes, and the adapters and the report query read it.
        /// </summary>
        private CommonClass item = new CommonClass();

       
        protected void Page_Load(object sender, EventArgs e)
        {
            sUserID = EPayrollSession.sUserId;
            loginToken = Session["LoginToken"] as LoginToken;
            // The company code is trimmed and compared case-insensitively, so "all" or " ALL "
            // also takes the dialog branch.
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                // With all companies selected, nothing else in the load runs: no date fields, no
                // employee list and no session reset.
                JQueryDialogDataSelection();
            }
            else
            {
                item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();
                // Only SINGAPORE maps to a currency code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
                // Without a login token the year and period fields stay unset, though the later
                // queries still pass item along.
                if (Session["LoginToken"] as LoginToken != null)
                {
                    item.sYear = loginToken.Year;
                    // Example: Year "2023" gives iIrasYear 2024 and iLastYear 2022.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.iLastYear = Convert.ToInt16(loginToken.Year) - 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;


                    // The text is parsed with the current culture's date format, so it reads as
                    // the first of the month only where the day comes first; month "3" and year
                    // "2023" give "01/3/2023".
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    // Example: year 2024, month 2 gives 1 Feb, then 1 Mar, then 29 Feb 2024, the
                    // last day of the month whatever its length.
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    // Periods are the year plus a two-digit month, so 2023 gives "202301" to
                    // "202312", and the last-year pair below gives "202201" to "202212".
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = Convert.ToString(Convert.ToInt16(item.sYear) - 1) + "01";
                    item.sToLastPeriod = Convert.ToString(Convert.ToInt16(item.sYear) - 1) + "12";
                    item.iDaysInYear = CommonAdapter.CalendarDays(item.sYear);
                }
                // On the first load a missing authorised-person record stops here with a warning,
                // before the session reset at the end.
                if (!IsPostBack)
                {
                    OpenDB();
                    ddlEmployee_DataBind();

                    DataTable dtGetAuth = GetAuthoriseData();
                    if (dtGetAuth == null)
                    {
                        MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false);
                        return;
                    }
                    CloseDB();
                    GetEmployeeRageForSP();

                }
                // Cleared on every non-ALL request that gets past the first-load check.
                Session["ds_appendix2"] = null;
            }
        }

        /// <summary>
        /// FilterParameter must finish first: the popup page is opened only after item is stored in
        /// session under ir21_Appendixparam.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            OpenDB();
            FilterParameter();
            CloseDB();
            ShowDialogPopup(this.Page, "../../IrasIr21/IR21/ReportForm_Appendix3.aspx", true, true, true, true, true, 800, 600);
        }

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Needs DbConn open. It sets the sort flag and employee ranges, runs the current-year
        /// allowance query and pay-code lookups, then does the same for last year. item is saved to
        /// session only when both allowance queries succeed. On a failure the error is shown and
        /// any earlier saved item stays in session. Callers get no result back, so the export
        /// buttons go on to export either way.
        /// </summary>
        protected void FilterParameter()
        {
            bool bResult = false;

            CommonAdapter commonAdapter = new CommonAdapter();
            param = new IR21ReportParameter();

            if (chkOrderByName.Checked)
                item.IsSORTBY = true;
            else
                item.IsSORTBY = false;

            item.sEmpAll_SP = GetEmployeeRageForSP();
            item.sEmployeeList = GetEmployeeRange();
            bResult = commonAdapter.GetAllAllownace(ref DbConn, false, item);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            else
            {
                item.sPayCodeBenefitInKind = GetBenefitInKind();
                item.sPayCodeOtherFundContribution = GetOtherFundContribution();

                bResult = commonAdapter.GetAllAllownace_LY(ref DbConn, false, item);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
                else
                {
                    item.LY_sPayCodeBenefitInKind = GetBenefitInKind_LY();
                    item.LY_sPayCodeOtherFundContribution = GetOtherFundContribution_LY();

                    Session["ir21_Appendixparam"] = item;
                }
            }
        }

        private string GetEmployeeRageForSP()
        {
            //=====SetFromTo_SP_Para
            return EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);
        }
        /// <summary>
        /// Returns the from/to query text with its first and last characters removed. A
        /// 10-character result becomes its 8 inner characters, an empty one stays empty, and a
        /// one-character one would make Substring throw.
        /// </summary>
        private string GetEmployeeRange()
        {
            string sEmpList = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            if (!sEmpList.Equals(String.Empty))
                sEmpList = sEmpList.Substring(1, (sEmpList.Length - 2));
            return sEmpList;
        }

        /// <summary>
        /// Passes true where the page's other data calls pass false. On success it also stores the
        /// returned field in item.sBfield. On failure it shows the error, closes the connection and
        /// still returns whatever pay-code text the adapter left, which starts empty, so
        /// FilterParameter carries on with it.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            string sPayCodeInKind = string.Empty, sField = string.Empty;

            bool bResult = commonAdapter.GetBenefitInKind(ref DbConn, true, item, ref sPayCodeInKind, ref sField);

            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sPayCodeInKind;
            }
            else
            {
                item.sBfield = sField;
                return sPayCodeInKind;
            }

        }

        /// <summary>
        /// Same error handling as GetBenefitInKind, without touching item.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            string sPayCode = string.Empty, sField = string.Empty;
            bool bResult = commonAdapter.GetOtherFundContribution(ref DbConn, true, item, ref sPayCode);

            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sPayCode;
            }
            else
            {
                return sPayCode;
            }
        }

        /// <summary>
        /// Also writes item.sBfield, and since FilterParameter calls it after GetBenefitInKind, the
        /// last-year field is the value left in item.
        /// </summary>
        protected string GetBenefitInKind_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            string sPayCodeInKind_LY = string.Empty, sField = string.Empty;

            bool bResult = commonAdapter.GetBenefitInKind_LY(ref DbConn, true, item, ref sPayCodeInKind_LY, ref sField);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sPayCodeInKind_LY;
            }
            else
            {
                item.sBfield = sField;
                return sPayCodeInKind_LY;
            }
        }

        /// <summary>
        /// Last-year counterpart of GetOtherFundContribution, with the same error handling.
        /// </summary>
        protected string GetOtherFundContribution_LY()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            string sLY_PayCode = string.Empty;
            bool bResult = commonAdapter.GetOtherFundContribution_LY(ref DbConn, true, item, ref sLY_PayCode);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sLY_PayCode;
            }
            else
            {
                return sLY_PayCode;
            }
        }

        #endregion

        #region Reports
        /// <summary>
        /// This function is used to Connect to DB and Fill the Dataset for Report.
        /// </summary>
        /// <returns> if failed returns null else returns dataset </returns>
        private DataSet LoadData()
        {
            // DataSet.Clear empties the rows of every table in the shared dataset while keeping
            // the tables, so rows left from earlier queries on this connection are dropped first.
            DbConn.dbDataSet.Clear();

            IR21_REPORT ir21Report = new IR21_REPORT();
            // Opens its own connection; on success it stays open for CreateReport, which closes it
            // after reading the authorised-person data.
            base.OpenDB();
            bool bResult = ir21Report.GetAppendix3(ref DbConn, false, item);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return null;
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Returns the table only when it has at least one row. A failed query, which also shows
        /// the error and closes the connection, and an empty result both give null. Page_Load
        /// treats null as missing setup, and CreateReport then leaves the signatory fields unset.
        /// </summary>
        private DataTable GetAuthoriseData()
        {
            IR21_REPORT ir21 = new IR21_REPORT();
            bool bResult = ir21.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", this.sUserID);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return null;
            }
            else if (DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
            {
                return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
            }
            return null;
        }
        /// <summary>
        /// Opens the template, fills it through FlexCelReport and returns the workbook, or null
        /// after showing a message. The sequence matters: LoadData opens the connection,
        /// GetAuthoriseData reuses it, and CloseDB runs only after both.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xlsFile = new XlsFile(true);
                string sTemplatePath = GetGenerateFilename();
                if (!string.IsNullOrEmpty(sTemplatePath))
                {
                    xlsFile.Open(MapPath(sTemplatePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        DataSet dsPrint = new DataSet();
                        dsPrint = LoadData();
                        #region Datasource
                        if (this.smsg != string.Empty)
                        {
                            MsgBox.MsgPrompt(this.Page, smsg);
                            return null;
                        }
                        // When LoadData fails, the report still runs with only the year value set
                        // and no data tables.
                        if (dsPrint != null)
                        {
                            fr.AddTable(dsPrint);

                            DataTable Authdt = new DataTable();
                            Authdt = GetAuthoriseData();
                            base.CloseDB();
                            if (Authdt != null)
                            {
                                // Only the first authorised row is used.
                                fr.SetValue("dt_AUTHORISED_NAME", Authdt.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", Authdt.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", Authdt.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", Authdt.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", Authdt.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", Authdt.Rows[0]["EMAIL"].ToString().Trim());
                                // The date uses the server's current culture short date format.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                            }
                        }
                        fr.SetValue("year", item.sYear);
                        #endregion

                        // Run fills the template cells in the opened workbook; disposing the
                        // report object at the end of the using block leaves the workbook to be
                        // returned.
                        fr.Run(xlsFile);

                        return xlsFile;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {

                // The check is on the message text, not the exception type; such a failure tells
                // the user to narrow the range.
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
        /// A path relative to this page; CreateReport resolves it with MapPath.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "../../IrasIr21/IR21_Template/APPENDIX3_IR21.xls";
        }

        /// <summary>
        /// A null workbook means CreateReport or the data load failed, and the text shown then is
        /// whatever DbConn.ErrMsg holds. Both branches end the response with Response.End, so
        /// nothing after the download runs.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xlsFile = CreateReport();
            if (xlsFile != null)
            {
                using (MemoryStream m = new MemoryStream())
                {
                    string sTemplatePath = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                // ExportSheet exports only the active sheet, so the PDF holds just
                                // the first sheet.
                                xlsFile.ActiveSheet = 1;
                                pdf.Workbook = xlsFile;
                                // The page size is set before export begins below, so this size
                                // and the row autofit apply to the exported sheet.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                                // The last argument scales the fitted row heights to 0.9 for the
                                // PDF, against 1, no scaling, in the Excel branch.
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, 900 / 1000f); 

                                // The three calls run in this order: BeginExport starts on the
                                // stream, ExportSheet writes the pages, and EndExport finishes the
                                // file.
                                pdf.BeginExport(m);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                pdf.Kerning = true;

                                m.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Appendix3.pdf");
                                // The length header comes from the finished stream, so it matches
                                // the bytes written next.
                                Response.AddHeader("Content-Length", m.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(m.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        case ReportFormat.Excel:

                            // Row heights are fitted without scaling, then the workbook is written
                            // to the memory stream and sent with a .xls name.
                            xlsFile.AutofitRowsOnWorkbook(true, true, 1);
                            xlsFile.Save(m);
                            m.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Appendix3.xls");
                            Response.AddHeader("Content-Length", m.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(m.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
            }
        }

        #endregion Reports

        #region Export Reports
        /// <summary>
        /// The IRAS setup is checked first, in one of three ways. In the MCO version ("1"), a year
        /// before 2017 checks by company code and later years by company registration number;
        /// otherwise it checks by year alone. For example, year "2016" checks the company code and
        /// "2017" the registration number. Only when the check passes and records exist does
        /// FilterParameter run, still on this connection, before the connection is closed and the
        /// PDF is built.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            bool bResult = false;
            bool bNoRecordFound = false;
            CommonAdapter cAdapter = new CommonAdapter();

            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    bResult = cAdapter.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, EPayrollSession.sCompanyCode, ref bNoRecordFound);
                }
                else
                {
                    // Stored in the session so the warning below can name the registration number.
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);
                    // The lookup signals errors only through DbConn.ErrMsg, so this check comes
                    // before the parameter query.
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    bResult = cAdapter.CheckIR8AParam(ref DbConn, false, LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref bNoRecordFound);
                }
            }
            else
            {
                bResult = cAdapter.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref bNoRecordFound);
            }
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                base.CloseDB();
            }
            else if (bNoRecordFound)
            {
                // The warning names whatever key the check used: company code, registration
                // number, or none.
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                        MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500, false);
                    else
                        MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500, false);
                }
                else
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please complete the IRAS Setting.", 400, false);
                base.CloseDB();
            }
            else
            {
                FilterParameter();
                base.CloseDB();
                ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// Errors show up in DbConn.ErrMsg, not in the return value, so callers check it right
        /// after.
        /// </summary>
        private string getCompanyRegistration(string CompanyCode)
        {
            irasAdapter = new IRASAdapter();
            string rn = string.Empty;
            rn = irasAdapter.GetCompanyRegistration(CompanyCode, ref DbConn);
            return rn;
        }

        /// <summary>
        /// Same setup check and order as the PDF button; only the export format at the end differs.
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            bool bResult = false;
            bool bNoRecordFound = false;
            CommonAdapter cAdapter = new CommonAdapter();


            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) < 2017)
                {
                    bResult = cAdapter.CheckIR8AParamByCompanyCode(ref DbConn, false, LoginSession.Year, EPayrollSession.sCompanyCode, ref bNoRecordFound);
                }
                else
                {
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    bResult = cAdapter.CheckIR8AParam(ref DbConn, false, LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref bNoRecordFound);
                }
            }
            else
            {
                bResult = cAdapter.CheckIR8AParam(ref DbConn, false, LoginSession.Year, ref bNoRecordFound);
            }
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                base.CloseDB();
            }
            else if (bNoRecordFound)
            {
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                        MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500, false);
                    else
                        MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500, false);
                }
                else
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please complete the IRAS Setting.", 400, false);
                base.CloseDB();
            }
            else
            {
                FilterParameter();
                base.CloseDB();
                ExportReport(ReportFormat.Excel);
            }
        }
        #endregion//End Export Reports
    }
}
