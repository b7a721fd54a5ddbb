/*
 * Builds a CPF payment advice from a FlexCel spreadsheet template and sends it to the browser as a
 * PDF or Excel download. On first load the page fills the account and period dropdowns. The
 * account list is rebuilt when the account type or the company selection changes. An export click
 * runs ExportReport, which calls CreateReport to turn the form into a CpfPayment.
 * CreateReportCPFReturn then opens the template and fills it with the tables that
 * LoadDataCPFReturn gathers from the database and the services. ExportReport streams the finished
 * workbook and ends the response, and writes nothing when CreateReport returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;

using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.Class;
using ICSharpCode.SharpZipLib.Zip;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;




namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WebCPFPayAdvise : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        private StatutoryService.StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Replaced with a new client on every LoadDataCPFReturn call, as is companyBAL.
        /// </summary>
        private CpfService.CpfBALClient cpfBAL;
        private CompanyService.CompanyBALClient companyBAL;
        /// <summary>
        /// Rebuilt in Page_Load on every request, so BindDropdownlistAcc always has it;
        /// CreateReport builds its own local Query with more fields instead.
        /// </summary>
        private Query query;
        /// <summary>
        /// Also replaced with a fresh client at the start of each BindDropdownlistAcc call.
        /// </summary>
        private StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL = new StatutoryCodeService.StatutoryCodeBALClient();

        private string sCpfReference = "";

        #region "Combo"



        /// <summary>
        /// ExportReport handles only PDF by name; Excel and any other value take its default branch
        /// and produce an .xlsx file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2            //Acrobat Reports (*.pdf)
        }

        /// <summary>
        /// Passed only to GetTPaperSize, which returns Letter whatever the value, so the choice
        /// does not change the output.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }


        #endregion
        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            EPayrollToken tok = (EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"];
            // A value of "Y" redirects before any binding; Response.Redirect(string) ends the
            // current response, so nothing below runs for that user.
            String sShowHideWageValue = tok.SIsWageHIde;

            // Built before the redirect check and before any postback handler, because
            // BindDropdownlistAcc reads the field.
            query = new Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;

            if (sShowHideWageValue == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            Session["period_selection"] = null;
            // A zero factor is shown as "0.00" and reset to 1, so CreateReport sends a community
            // chest factor of 1.0 rather than 0.
            if (WebNumCommFactor.Text == "0.00") WebNumCommFactor.Value = 1;
            btnOpenSelection.Visible = false;
            // The selection button and its dialog exist only for this customize value; it is also
            // the value that makes BindDropdownlistAcc filter by the selected company.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if (((EPayrollToken)Session["EPayrollToken"]) != null)
                {
                    // With company code ALL the dialog is registered with no trigger control;
                    // otherwise it is tied to btnOpenSelection.
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                }
            }

            // Binding only on first load keeps the user's selections across postbacks;
            // btnOpenSelection_Click and the account type change rebind on demand.
            if (!IsPostBack)
            {
                BindDropdownlistAcc();

                BindDropdownlistAccNo();

                PeriodDataBind();
            }


            JqueryConfirmDialog(85);
        }


        /// <summary>
        /// Loads the accounts for the session country and the chosen account type from the
        /// statutory code service into ddlCpfAccount. Each item value is expected to carry the
        /// company code in square brackets.
        /// </summary>
        protected void BindDropdownlistAcc()
        {

            statutorycodeBAL = new  StatutoryCodeService.StatutoryCodeBALClient();
            List<Category> CategoryList = new List<Category>();
            Country country = new Country();
            country.Code = EPayrollSession.Country;
            country.Type = ddlAccountType.SelectedValue;
            country.IsTransValue = false;
            // Only under this customize value is the lookup narrowed to the company chosen in the
            // selection dialog.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                country.CompanySelect = EPayrollSession.sCompanyCode;
            }
            ddlCpfAccount.Items.Clear();
            AccessToken token = GetAccessToken();
            CategoryList = statutorycodeBAL.LoadAllTransValueByCountry(country, query, token);
          
            if (CategoryList.Count > 0)
            {
                ddlCpfAccount.DataSource = CategoryList;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.Items.Clear();
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }
            // With exactly one account no placeholder is added, so it is already selected. With
            // none, only the placeholder remains, and its empty value has no '[' so CreateReport
            // returns null.
            if (CategoryList.Count > 1 || CategoryList.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        /// <summary>
        /// Lists the periods of one year and preselects the session period. The year is taken from
        /// the first four characters of that period, or the current year when the period is null or
        /// shorter than four characters.
        /// </summary>
        protected void PeriodDataBind()
        {
            string sPeriod = Lorrerex.WebUtil.LoginSession.Period;
            List<string> list = new List<string>();
            Library lib = new Library();
            if (sPeriod != null && sPeriod.Trim().Length >= 4) list = lib.PeriodInAYear(Convert.ToInt32(sPeriod.Substring(0, 4)));
            else list = lib.PeriodInAYear(DateTime.Now.Year);
            ddlPeriod.DataSource = list;
            ddlPeriod.DataBind();
            // The item whose value equals the trimmed session period is selected; if none matches,
            // the first item stays selected.
            for (int i = 0; i < ddlPeriod.Items.Count; i++)
            {
                if (sPeriod != null && ddlPeriod.Items[i].Value == sPeriod.ToString().Trim())
                    ddlPeriod.SelectedIndex = i;
            }
        }

      
        protected void BindDropdownlistAccNo()
        {
        }

        /// <summary>
        /// Does nothing when CreateReport returns null, for example when the selected account value
        /// lacks '['.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string sFilename = "CPF Payment Advice";
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    var paperSize = GetTPaperSize(reportType);

                                    pdf.PageSize = new TPaperDimensions(paperSize);
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    // Only the first sheet is rendered, because ExportSheet
                                    // exports the active sheet.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(stream); pdf.ExportSheet(); pdf.EndExport();
                                    // The stream is rewound so that Length and ToArray cover the
                                    // whole PDF. The hidden TokenValue field is echoed back in a
                                    // cookie named fileDownloadToken.
                                    stream.Position = 0; Response.Clear(); Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName(sFilename + ".pdf")));
                                    Response.AddHeader("Content-Length", stream.Length.ToString()); Response.ContentType = "application/pdf"; Response.BinaryWrite(stream.ToArray());
                                    // Ending the response here keeps the page markup out of the
                                    // file body.
                                    Response.End();
                                }
                                break;
                            }

                        default:
                            {
                                // Saved as .xlsx whatever the template's own format, using the
                                // same cookie and header sequence as the PDF branch.
                                xls.Save(stream, TFileFormats.Xlsx); stream.Position = 0; Response.Clear(); Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName(sFilename + ".xlsx")));
                                Response.AddHeader("Content-Length", stream.Length.ToString()); Response.ContentType = "application/ms-excel"; Response.ContentEncoding = Encoding.UTF8; Response.BinaryWrite(stream.ToArray());
                                Response.End();
                                break;
                            }
                    }
                }
            }
        }


        /// <summary>
        /// Returns Letter for every report type.
        /// </summary>
        private FlexCel.Core.TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter;
        }

        #endregion

        #region Private Methods

        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }

        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }
     
        #endregion

        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                int i = 1;
                xls.ActiveSheet = i;
            }
        }

        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }
        protected void btnBack_onclick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reads the form into a CpfPayment and a Query, then fills the template found under
        /// ../upload/reportflex. Returns null when the selected account value has no company code
        /// in brackets.
        /// </summary>
        private ExcelFile CreateReport()
        {
           
            string fileName = "../upload/reportflex/CPFAdviceReport.template.xls";
            fileName = MapPath(fileName);

            CpfPayment CPFPayment = new CpfPayment();
            CPFPayment.Statutory.StatutoryCode.Code = ddlAccountType.SelectedValue;
            if (EPayrollSession.sMultiCurrency == "MULTI") //Multicurrency
                CPFPayment.IsMultiCurrency = true;
            // Only the part before the first '[' is the account value sent to the service; a value
            // without '[' carries no company code, so there is nothing to report.
            if (!ddlCpfAccount.SelectedValue.Contains("[")) return null;
            // For a value such as "ACC1[CO1]" the trans value becomes "ACC1". The voluntary trans
            // value is taken the same way from the item's display text.
            CPFPayment.Statutory.TransValue = ddlCpfAccount.SelectedValue.Split('[').GetValue(0).ToString();
            CPFPayment.Statutory.VolTransValue = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString();
            CPFPayment.CommunityChestFactor = ((WebNumCommFactor.Value).ToDouble());
            CPFPayment.ExtraFwl = ((WebNumAddFWL.Value).ToDouble());
            CPFPayment.FwlInterest = ((WebNumInterestFWL.Value).ToDouble());
            CPFPayment.ContributionInterest = ((WebNumInterestCPFCont.Value).ToDouble());
            CPFPayment.ExcludeFWL = chkExcludeFWL.Checked;
            CPFPayment.Period.Value = ddlPeriod.SelectedItem.Text;
            // Type 'V' marks the voluntary account code CPFVOLACC; every other code is 'N'.
            CPFPayment.Type = CPFPayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? 'V' : 'N';
            // This local Query hides the field and adds the wage and W queries, which the field
            // built in Page_Load does not set.
            Query query = new Query();
            query.XQuery = EPayrollSession.XQuery;
            query.WageQuery = EPayrollSession.sIsWageHIde;
            query.WQuery = EPayrollSession.WQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

            ExcelFile xls = CreateReportCPFReturn( CPFPayment, query,fileName);
            return xls;
        }

        /// <summary>
        /// Regenerates employee status for the period and account, then returns the CPF return
        /// tables plus a company setup table named TBLSETUP. The status step runs on its own
        /// database connection before the service calls.
        /// </summary>
        private DataSet LoadDataCPFReturn(CpfPayment cpfpayment, Query query)
        {
            AccessToken token = GetAccessToken();

            if(EPayrollSession.sMultiCurrency=="MULTI")
                cpfpayment.IsMultiCurrency = true;
            cpfBAL = new CpfService.CpfBALClient();
            companyBAL = new CompanyService.CompanyBALClient();
            DataSet data;
            DataTable SETUP;
            Company Co = new Company();
            Adapter.CPFReturnReportAdapter cpf = new Adapter.CPFReturnReportAdapter();
            DbConn.OpenConnection();
            // The status kind passed is VOL for CPFVOLACC, MSO for MSOACCNO and CPF for any other
            // code.
            bool status = cpf.GenerateEmployeeStatus(ref this.DbConn, cpfpayment.Period.Value, cpfpayment.Statutory.TransValue, cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? "VOL" : (cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO" ? "MSO" : "CPF"));
            DbConn.CloseConnection();
            // The selected value carries the company code inside square brackets after the account
            // value; this takes the text between '[' and ']'. CreateReport stops before this for a
            // value with no '['.
            Co.Code = ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[1].Trim();
            // The first table is copied because a DataTable can belong to only one DataSet, and
            // this one is added to the CPF return set below.
            SETUP = companyBAL.LoadNameandAddress123andPostalCodebyCompanyandAddressType(Co, token).Tables[0].Copy();
            SETUP.TableName = "TBLSETUP";
            Core.BaseAdapter beo = new Core.BaseAdapter();
            string CPFRef = beo.LoadSetupParam("employer_cpf_by", "ePayroll");
            // When the employer_cpf_by setting is "COM" the service is given the bracketed company
            // code; otherwise it is given VOL, MSO or "_REF" by the statutory code.
            cpfpayment.Statutory.Company.Code = CPFRef == "COM" ? Co.Code : (cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? "VOL" : (cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO" ? "MSO" : "_REF"));
            data = cpfBAL.LoadCPFReturn(cpfpayment, query, token);
            // The template reads the last returned table as CPFRPTSUMTABLE and the company table
            // as TBLSETUP, so both names must match the template.
            data.Tables[data.Tables.Count - 1].TableName = "CPFRPTSUMTABLE";
            data.Tables.Add(SETUP);           
           
            return data;
        }
        /// <summary>
        /// Opens the template and runs a FlexCelReport over it, filling the opened workbook in
        /// place. Returns null only for an empty template path.
        /// </summary>
        private ExcelFile CreateReportCPFReturn(CpfPayment cpfpayment, Query query,string TemplateTemplateFileName)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string FileName = TemplateTemplateFileName;
                if (!string.IsNullOrEmpty(FileName))
                {
                    xls.Open(FileName);
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet dt = new DataSet();

                        dt = LoadDataCPFReturn(cpfpayment, query);

                        // When the dataset is null the report still runs, but no tables are added
                        // and neither P_ADV nor CPF_LABEL is set.
                        if (dt != null)
                        {
                            report.AddTable(dt);
                            report.SetValue("P_ADV", "DISKETTE");
                            // The template label reads MSO for the MSOACCNO account type and CPF
                            // for any other.
                            if (cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO")
                                report.SetValue("CPF_LABEL", "MSO");
                            else
                                report.SetValue("CPF_LABEL", "CPF");
                        }

                        report.Run(xls); return xls;
                    }
                }
                return null;
            }
            catch (Exception ex) { throw ex; }
        }

        protected void ddlAccountType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The account list depends on the chosen type, so it is reloaded on every type change.
            BindDropdownlistAcc();
        }
        protected void DDLAccType_SelectedIndexChange(object sender, EventArgs e)
        {
            BindDropdownlistAccNo();
        }

        /// <summary>
        /// The selection dialog can change the session company, so accounts and periods are all
        /// rebound against it.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            BindDropdownlistAcc();
            BindDropdownlistAccNo();
            PeriodDataBind();
        }
    }
}
