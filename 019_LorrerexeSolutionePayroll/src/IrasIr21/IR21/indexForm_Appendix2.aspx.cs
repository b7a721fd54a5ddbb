/*
 * Backs the page that produces the IR21 Appendix 2 report as an Excel or PDF download from a
 * FlexCel template. On every request Page_Load fills the shared item object from the session
 * tokens, covering company, country, year, month and period ranges. On first load it also binds
 * the employee range lists and requires authorised-person data. The export buttons first check
 * that IRAS settings exist. FilterParameter then adds the employee range, sort flag and pay-code
 * lists to item and stores it in session, and ExportReport merges LoadData's dataset and the
 * authorised-person values into the template and streams the file. Preview stores the same
 * parameters but opens a popup report page instead.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class indexForm_Appendix2 : EPayrollBasePage
    {
        /// <summary>
        /// Assigned only in getCompanyRegistration, which creates a new instance on each call.
        /// </summary>
        IRASAdapter irasAdapter;
        /// <summary>
        /// Per-request parameter object. Page_Load fills its dates and periods, FilterParameter
        /// adds the employee range and pay codes, and LoadData and CreateReport read it. Click
        /// handlers run after Page_Load in the same request, so they depend on Page_Load having
        /// filled it.
        /// </summary>
        CommonClass item = new CommonClass();
        IR21ReportParameter param;
        LoginToken loginToken;

        /// <summary>
        /// Checked by CreateReport after loading data; any non-empty value is shown to the user and
        /// no report is built.
        /// </summary>
        private string smsg = "";
       
        /// <summary>
        /// Filled from the session user in Page_Load and used as the key for the authorised-person
        /// lookup.
        /// </summary>
        private string sUserID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // The as-cast leaves loginToken null when the session has no LoginToken, and the year
            // and period block below is then skipped.
            loginToken = Session["LoginToken"] as LoginToken;
            sUserID = EPayrollSession.sUserId;
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
          
            // A company code of ALL, in any letter case, shows the selection dialog instead, so
            // none of the country, year or period fields of item are filled on this request.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();
                // Only SINGAPORE sets a country code; any other value leaves sCountryCode
                // untouched.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }

                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // A year of 2023 gives an IRAS year of 2024 and a last year of 2022; a
                    // non-numeric year makes Convert.ToInt16 throw.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.iLastYear = Convert.ToInt16(loginToken.Year) - 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    // The text is built day-first, so month 3 of 2023 becomes "01/3/2023", and the
                    // parse follows the server culture's date order.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    // Last day of the month: month 2 of 2024 gives 1 March 2024 minus one day,
                    // which is 29 February 2024.
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    // Periods are the year followed by a two-digit month, so 2023 spans "202301"
                    // to "202312", and the last-year pair below spans "202201" to "202212".
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                    item.iDaysInYear = CommonAdapter.CalendarDays(item.sYear);
                }

                // The employee lists and the authorised-data check run only on first load, so
                // postbacks keep the user's range selections.
                if (!IsPostBack)
                {
                    OpenDB();
                    ddlEmployee_DataBind();                    

                    DataTable dt = GetAuthoriseData();
                    
                    // With no authorised-person rows the page warns and returns at once.
                    if (dt == null)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.");
                        return;
                    }
                    CloseDB();
                    GetEmployeeRageForSP();
                }
                // Runs on every load that reaches it, postbacks included.
                Session["ds_appendix2"] = null;
            }
        }

        /// <summary>
        /// FilterParameter must store the parameters in session before the popup report page is
        /// opened.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            OpenDB();
            FilterParameter();
            CloseDB();
            ShowDialogPopup(Page, "../../IrasIr21/IR21/ReportForm_Appendix2.aspx", true, true, true, true, true, 800, 600);
        }
        #region btnEmployeeSearch
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region Parameter

        /// <summary>
        /// Completes item for a report run. The allowance call runs before the current-year
        /// pay-code lookups, and the last-year allowance call runs before the last-year lookups.
        /// The finished object is written to session.
        /// </summary>
        protected void FilterParameter()
        {
            bool bResult = false;
            var actualoperator = new CommonAdapter();
            param = new IR21ReportParameter(); 

            
            // The checkbox maps straight onto the sort flag; it is unchecked unless the user ticks
            // it.
            if (chkOrderByName.Checked)
                item.IsSORTBY = true;
            else
                item.IsSORTBY = false;

           
            // Both the stored-procedure form and the query form of the employee range are built
            // from the same two dropdowns.
            item.sEmpAll_SP = GetEmployeeRageForSP();
            item.sEmployeeList = GetEmployeeRange();
            // A failed allowance load is prompted and stops the method before anything is written
            // to session.
            bResult = actualoperator.GetAllAllownace(ref DbConn, false, item);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }

            // These lookups read and write item, so they must run after the current-year allowance
            // data is loaded.
            item.sPayCodeBenefitInKind = GetBenefitInKind();
            item.sPayCodeOtherFundContribution = GetOtherFundContribution();

            bResult = actualoperator.GetAllAllownace_LY(ref DbConn, false, item);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }
            // Both benefit-in-kind lookups assign item.sBfield, so after this line it holds the
            // last-year value.
            item.LY_sPayCodeBenefitInKind = GetBenefitInKind_LY();
            item.LY_sPayCodeOtherFundContribution = GetOtherFundContribution_LY();
            // Reached only when both allowance calls succeed; a failed pay-code lookup is prompted
            // but does not stop this assignment.
            Session["ir21_Appendixparam"] = item; 
        }

        /// <summary>
        /// Loads the IR21 employee list into both range dropdowns and also caches the table in
        /// session and on the payroll token.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            var actualoperator = new CommonAdapter();
            DataTable dtResult = new DataTable();
            if (actualoperator.GetAllEmployee_IR21(ref DbConn, false, item, ref dtResult) == false)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
            }
            else if (dtResult != null && dtResult.Rows.Count > 0)
            {
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtResult, ddlFromEmployee, "EMP_NO", "EMP_NO");
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtResult, ddlToEmployee, "EMP_NO", "EMP_NO");
                // Selecting the first entry as From and the last as To makes the default range
                // cover every listed employee.
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlFromEmployee.Items.Count - 1;
                Session["Session_dtEMP_IR21"] = dtResult;
                ((EPayrollToken)Session["EPayrollToken"]).dtEmpUserControl = dtResult;
            }
            else
            {
                // When no employees are returned, each list gets one blank entry.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        private string GetEmployeeRageForSP()
        {
            return EMSGlobal.SetFromTo_SP_Para(ddlFromEmployee, ddlToEmployee);
        }

        private string GetEmployeeRange()
        {
            string sEmp = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            // Drops the first and last characters, so a 10-character range string keeps its middle
            // 8.
            if (sEmp != string.Empty)
                sEmp = sEmp.Substring(1, sEmp.Length - 2);

            return sEmp;
        }

        protected string GetBenefitInKind()
        {
            var actualoperator = new CommonAdapter();
            string sPayCodeBenifitInKind = "";
            
            string sFld = string.Empty;
            // On success the adapter returns both the pay-code list and a field value, and the
            // field value is kept in item.sBfield.
            bool bResult = actualoperator.GetBenefitInKind(ref DbConn, true, item, ref sPayCodeBenifitInKind, ref sFld);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                // On failure the database is closed and the string, possibly still empty, is
                // returned anyway, so the caller carries on.
                return sPayCodeBenifitInKind;
            }
            else
            {
                item.sBfield = sFld;
                return sPayCodeBenifitInKind;
            }
        }

        protected string GetOtherFundContribution()
        {
            var actualoperator = new CommonAdapter();
            string sPayCodeOtherFundContribution = "";

            bool bResult = actualoperator.GetOtherFundContribution
                (ref DbConn, true, item, ref sPayCodeOtherFundContribution);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeOtherFundContribution;
            }
            else
                return sPayCodeOtherFundContribution;
        }

        /// <summary>
        /// Last-year version of GetBenefitInKind; it also overwrites item.sBfield on success.
        /// </summary>
        protected string GetBenefitInKind_LY()
        {
            var actualoperator = new CommonAdapter();
            string sPayCodeBenifitInKind = "";
           
            string sFld = string.Empty;
            bool bResult = actualoperator.GetBenefitInKind_LY(ref DbConn, true, item, ref sPayCodeBenifitInKind, ref sFld);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeBenifitInKind;
            }
            else
            {
                item.sBfield = sFld;
                return sPayCodeBenifitInKind;
            }
        }

        /// <summary>
        /// Last-year version of GetOtherFundContribution, with the same failure handling.
        /// </summary>
        protected string GetOtherFundContribution_LY()
        {
            var actualoperator = new CommonAdapter();
            string sPayCodeOtherFundContribution = "";

            bool bResult = actualoperator.GetOtherFundContribution_LY
                (ref DbConn, true, item, ref sPayCodeOtherFundContribution);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return sPayCodeOtherFundContribution;
            }
            else
                return sPayCodeOtherFundContribution;
        }

        /// <summary>
        /// Clears the rows of every table in the shared connection dataset, fills it with the
        /// Appendix 2 data for item, and returns that same dataset or null on failure.
        /// </summary>
        private System.Data.DataSet LoadData()
        {
            DbConn.dbDataSet.Clear();

            IR21_REPORT _IR21_REPORT = new IR21_REPORT();
            OpenDB();
            // The database is opened here because the export handlers close it before ExportReport
            // runs.
            bool bResult = _IR21_REPORT.GetAppendix2(ref DbConn, false, item);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            else
                return DbConn.dbDataSet;
           
        }

        /// <summary>
        /// Returns the authorised-person table for the current user only when it exists and has at
        /// least one row; otherwise it returns null.
        /// </summary>
        private DataTable GetAuthoriseData()
        {
            IR21_REPORT report = new IR21_REPORT();
            bool bResult = report.GetAuthorizedData
                (ref DbConn, true, "dt_IR21_Athorized", this.sUserID);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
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

        #endregion Parameter

        #region Export
        /// <summary>
        /// Opens the template, feeds the report data and authorised-person values into a FlexCel
        /// run, and returns the filled workbook. Every failure path prompts the user and returns
        /// null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string sFilename = GetGenerateFilename();
                
                if (!String.IsNullOrEmpty(sFilename))
                {
                    // The template path is relative to this page and is resolved to a physical
                    // file before opening.
                    xls.Open(Page.MapPath(sFilename));
                    
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                       
                        if(smsg != string.Empty)
                        {
                            MsgBox.MsgPrompt(Page, smsg);
                            return null;
                        }

                        if (ds != null)
                        {
                            // Every table in the dataset becomes a named data source for the
                            // template.
                            fr.AddTable(ds);

                            DataTable dtAuth = GetAuthoriseData();
                            if (dtAuth != null)
                            {
                                // Only the first authorised-person row is used.
                                fr.SetValue("dt_AUTHORISED_NAME", dtAuth.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dtAuth.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dtAuth.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dtAuth.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dtAuth.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dtAuth.Rows[0]["EMAIL"].ToString().Trim());
                                // The printed date is the server's current date in its short
                                // format.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                                // An empty ERIS_DATE gives an empty cell; any other value is
                                // converted to a date and shown in short format.
                                fr.SetValue("dt_ERIS_DATE", string.IsNullOrEmpty(dtAuth.Rows[0]["ERIS_DATE"].ToString()) ? "" : Convert.ToDateTime(dtAuth.Rows[0]["ERIS_DATE"]).ToShortDateString() );
                            }
                            // The connection is closed here only when data loaded; LoadData's
                            // failure path closes it itself.
                            CloseDB();
                        }

                        fr.SetValue("year", item.sYear);

                        // Runs the template against the workbook in memory; the file on disk is
                        // not changed.
                        fr.Run(xls);
                        return xls;
                    }

                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception e)
            {
                // Out-of-memory failures are matched by message text and get a request to shorten
                // the range; any other error shows its own message.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, e.Message);
                    return null;
                }
            }
        }

        private string GetGenerateFilename()
        {
            return "../../IrasIr21/IR21_Template/APPENDIX2_IR21.xls";
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            // A null workbook means CreateReport has already prompted, and the else branch prompts
            // again with the connection's last error.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string sFilename = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // FlexCel sheet indexes start at 1, so this is the first sheet.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // The page size is set before BeginExport, which runs after the
                                // autofit.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);

                                // Rows are autofitted with a 0.9 adjustment for PDF output,
                                // compared with 1 for Excel.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                pdf.Kerning = true;
                                // The stream is rewound so its full length and bytes are sent.
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Appendix2.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops the request after the file is written, so
                                // nothing further runs for this postback.
                                Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                            // The Excel output keeps the template's .xls format and is sent as
                            // Appendix2.xls.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Appendix2.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                    
                }
            }
            else
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return;
            }
        }

        /// <summary>
        /// Checks that the IRAS settings exist for the year before exporting to Excel. A failed
        /// check shows an error, and empty settings show a warning naming what to complete.
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool bResult = false;
            bool isEmpty = false;

            CommonAdapter actualoperator_2 = new CommonAdapter();
            // Only when the flag is "1" is the check made per company. Years before 2017 use the
            // company code, and 2017 onward use the company registration number.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                {
                    string sCompanyCode = EPayrollSession.sCompanyCode;
                    bResult = actualoperator_2.CheckIR8AParamByCompanyCode(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, sCompanyCode, ref isEmpty);
                }
                else
                {
                    // The registration number is saved to session so the warning below can show
                    // it.
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    bResult = actualoperator_2.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref isEmpty);
                }
            }
            else
            {
                bResult = actualoperator_2.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref isEmpty);
            }

            if (bResult == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else if (isEmpty == true)
            {
                // The warning names the company code or the registration number, following the
                // same year split as the check.
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500);
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400);
                CloseDB();
                return;
            }else
            {
                // The connection is closed before export because LoadData opens it again inside
                // ExportReport.
                FilterParameter();
                CloseDB();
                ExportReport(ReportFormat.Excel);
            }
        }

        /// <summary>
        /// Returns the registration number as given by the adapter; the caller detects failure
        /// through DbConn.ErrMsg.
        /// </summary>
        private string getCompanyRegistration(string CompanyCode)
        {
            irasAdapter = new IRASAdapter();
            string bResult = string.Empty;
            bResult = irasAdapter.GetCompanyRegistration(CompanyCode, ref DbConn);

            return bResult;
        }
        /// <summary>
        /// Same settings check and messages as the Excel export, then a PDF export.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            OpenDB();

            bool bResult = false;

            bool isEmpty = false;

           
            CommonAdapter actualoperator_2 = new CommonAdapter();
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                {
                    string sCompanyCode = EPayrollSession.sCompanyCode;
                    bResult = actualoperator_2.CheckIR8AParamByCompanyCode(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, sCompanyCode, ref isEmpty);
                }
                else
                {
                    EPayrollSession.CompanyRegistrationNumber = getCompanyRegistration(EPayrollSession.sCompanyCode);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                    bResult = actualoperator_2.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, EPayrollSession.CompanyRegistrationNumber, ref isEmpty);
                }
            }
            else
            {
                 bResult = actualoperator_2.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref isEmpty);
            }

            if (bResult == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else if (isEmpty == true)
            {
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) < 2017)
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + EPayrollSession.sCompanyCode, 500);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + EPayrollSession.CompanyRegistrationNumber, 500);
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400); 
                CloseDB();
                return;
            }
            else
            {
                FilterParameter();
                CloseDB();
                ExportReport(ReportFormat.PDF);
            }
        }
        #endregion Export

        /// <summary>
        /// ExportReport handles exactly these two values.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
    }
}
