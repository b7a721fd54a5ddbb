using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PageFieldDefaultService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    /// <summary>The members the Singapore payslip page's pieces call and no piece holds, written from their callers.</summary>
    public partial class rptPayslip_SG : EPayrollBasePage
    {
        private enum eCountry { SINGAPORE, MALAYSIA, INDONESIA }
        private enum eCompany { QUABEZA, ZENREMEX, PPS }

        private CurrentPage currentPage;
        private string isSaveToAzure = string.Empty;
        private string isAutoDeleteFiles = string.Empty;
        private string isPayslipApi = string.Empty;
        private AzureStorageAdapter azureStorageAdapter = new AzureStorageAdapter();
        private Core.BaseAdapter Base_Obj = new Core.BaseAdapter();
        private string borned_Er = string.Empty;
        private bool isGenerateClick;
        private string fileformatname = string.Empty;
        private string EMPNAME = string.Empty;
        private bool isCustomFontSizeCalled;
        private int CUSTOM_FONT_SIZE;

        private string CookieName
        {
            get { return currentPage != 0 ? "PayslipCheckingReportCookies" : "PayslipCookiesNew"; }
        }

        private DataSet LoadData()
        {
            GetValue();
            reportBAL = new ReportBALClient();
            DataSet ds = reportBAL.LoadPayslip(reportUtil, periodObj, cycleObj, query, accesstokenDB);
            CheckGroupALW(ds);
            return ds;
        }

        private DataSet LoadDataFullMonth(Cycle cycle)
        {
            GetValueFullMonth(cycle);
            reportBAL = new ReportBALClient();
            return reportBAL.LoadPayslip(reportUtil, periodObj, cycle, query, accesstokenDB);
        }

        /// <summary>Removes the logo files of the loaded companies before they are written again.</summary>
        private void ClearCompanyLogo(DataSet ds)
        {
            Directory.CreateDirectory("C:\\CompanyLogo");
            if (ds.Tables.Contains("dtCompanyLogo"))
                foreach (DataRow row in ds.Tables["dtCompanyLogo"].Rows)
                    File.Delete("C:\\CompanyLogo\\" + row["CompanyCode"].ToString().Trim() + ".jpg");
        }

        /// <summary>Keeps the print options under the keys retrieveCookie reads, in the cookie and as the page's saved defaults.</summary>
        private void SetCookie()
        {
            var values = new Dictionary<string, object>
            {
                { "filter_printannual", chkAnnu.Checked }, { "filter_printsick", chkSick.Checked }, { "filter_printocu", chkOcu.Checked },
                { "filter_printcat", chkCat.Checked }, { "filter_printbank", chkBankAMt.Checked }, { "filter_printempadd", chkAddress.Checked },
                { "filter_printytd", chkYTD.Checked }, { "filter_benefit", chkBenefit.Checked }, { "filter_printcertifytruecopy", chkCertify.Checked },
                { "filter_printzeropayemployee", chkZeroPay.Checked }, { "filter_printNRIC", chkNRIC.Checked }, { "filter_printSDF", chkSDF.Checked },
                { "filter_printFWL", chkFWL.Checked }, { "filter_printRate", chkRate.Checked }, { "filter_printHideOT", chkHideOT.Checked },
                { "filter_printCurS", chkCurS.Checked }, { "filter_PaperSize", ddlSize.SelectedValue }, { "filter_mvcoption", ddlMVC.SelectedValue },
                { "filter_sumAllow", chkSumAllow.Checked }, { "filter_printItemLine", chkItemLine.Checked }, { "filter_printCostCenter", chkCostCenter.Checked },
                { "filter_printNewPage", chkNewPage.Checked }, { "filter_printEmpDep", chkEmpDep.Checked }, { "filter_printEmpNo", chkEmpNo.Checked },
                { "filter_printMonthlyWorkDay", chkMonthlyWorkDay.Checked }, { "filter_sortBy1", ddlSortBy1.SelectedValue },
                { "filter_sortBy2", ddlSortBy2.SelectedValue }, { "filter_sortBy3", ddlSortBy3.SelectedValue }, { "filter_cpftype", chkCPFTYPE.Checked },
                { "filter_printMSO", chkMSO.Checked }, { "filter_maskedNRIC", chkMaskNRIC.Checked }, { "filter_printSortBy", chkPrintSortBy.Checked },
                { "filter_cpfOption", ddlCpfOption.SelectedValue }, { "filter_printSection", chkPrintSection.Checked },
                { "filter_printClaimYtd", chkPrintClaimYtd.Checked }, { "filter_printChildCare", chkChildLeave.Checked },
                { "filter_printmidMth", chkmidMthInfo.Checked }, { "filter_printmidMthAdv", chkMidMth_Adv.Checked },
                { "filter_logooption", ddlLogoPos.SelectedValue }, { "filter_language", ddlLanguage.SelectedValue },
            };
            mycookie = new HttpCookie(CookieName);
            foreach (var value in values)
                mycookie.Values[value.Key] = Convert.ToString(value.Value);
            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);
            new PageFieldDefaultBALClient().SavePageFieldDefault(accesstoken, CookieName, JsonConvert.SerializeObject(values));
        }

        /// <summary>The FlexCel payslip of the Singapore or Indonesian layout (the Malaysian page's builder, PayslipModal).</summary>
        private FlexCel.Core.ExcelFile GetExcelPayslip(DataSet ds)
        {
            var size = ddlSize.SelectedValue == "5.5" ? FlexcelUtility.ReportSize.FivePointFiveInch : ddlSize.SelectedValue == "4.0" ? FlexcelUtility.ReportSize.FourInch : FlexcelUtility.ReportSize.A4;
            var payslip = new PayslipModal(ds, txtPayDate.Text.ToDateTime(), size, EPayrollSession.Country == "INDONESIA" ? FlexcelUtility.Country.Indonesia : FlexcelUtility.Country.Singapore);
            payslip.PrintYearly = chkYTD.Checked;
            payslip.PrintLev = chkAnnu.Checked || chkSick.Checked;
            payslip.PrintSick = chkSick.Checked;
            payslip.PrintBank = chkBankAMt.Checked;
            payslip.PrintOcc = chkOcu.Checked;
            payslip.PrintCat = chkCat.Checked;
            payslip.PrintNRIC = chkNRIC.Checked;
            payslip.MaskNRIC = chkMaskNRIC.Checked;
            payslip.PrintCostCenter = chkCostCenter.Checked;
            payslip.PrintWorkDay = chkMonthlyWorkDay.Checked;
            payslip.PrintAddr = chkAddress.Checked;
            payslip.PrintCertify = chkCertify.Checked;
            payslip.PrintSDF = chkSDF.Checked;
            payslip.PrintFWL = chkFWL.Checked;
            payslip.PrintRate = chkRate.Checked;
            payslip.HideOT = chkHideOT.Checked;
            payslip.PrintMSO = chkMSO.Checked;
            payslip.PrintCPFType = chkCPFTYPE.Checked;
            payslip.PrintEmpNo = chkEmpNo.Checked;
            payslip.PrintApprovedReceivedBy = chkApprovedReceivedBy.Checked;
            payslip.PrintLine = chkItemLine.Checked;
            payslip.PrintPeriod = chkPrintPeriod.Checked;
            payslip.PrintSortBy = chkPrintSortBy.Checked;
            payslip.PrintSection = chkPrintSection.Checked;
            payslip.PrintLogoPos = (PayslipModal.LogoPosition)Enum.Parse(typeof(PayslipModal.LogoPosition), ddlLogoPos.SelectedValue);
            try
            {
                PrintPayslipSortByMapping(ref payslip, ref ds);
                FlexCel.Core.ExcelFile xls = payslip.GenerateReport();
                return getFontSize() > 0 ? replaceFontSize(xls) : xls;
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                return null;
            }
        }

        private void CrystalReportSetting(DataSet ds)
        {
            rpt = new ReportDocument();
            rpt.Load(HttpContext.Current.Server.MapPath("Payslip_" + ddlSize.SelectedValue + "_SG.rpt"));
            rpt.SetDataSource(ds);
            rpt.SetParameterValue("PrintLev", (chkAnnu.Checked || chkSick.Checked) ? "TRUE" : "FALSE", "Payslip_YTD");
            rpt.SetParameterValue("PrintBank", chkBankAMt.Checked.ToString().ToUpper(), "Payslip_Bank");
            rpt.SetParameterValue("PrintAddr", chkAddress.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintOcc", chkOcu.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintCat", chkCat.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintRate", chkRate.Checked.ToString().ToUpper(), "Payslip_Mid");
            rpt.SetParameterValue("PrintYearly", chkYTD.Checked.ToString().ToUpper(), "Payslip_YTD");
            rpt.SetParameterValue("PrintNRIC", chkNRIC.Checked.ToString().ToUpper());
            rpt.SetParameterValue("PrintCertify", chkCertify.Checked.ToString().ToUpper());
        }

        /// <summary>The employee's own password (EMPLOYEE.E_PASS), which opens his payslip PDF.</summary>
        private string GetPassword(DataRow[] drEMP)
        {
            return drEMP[0]["E_PASS"].ToString().Trim();
        }

        private Boolean Check()
        {
            if (String.IsNullOrEmpty(ddlSortBy1.SelectedValue) && String.IsNullOrEmpty(ddlSortBy2.SelectedValue) && String.IsNullOrEmpty(ddlSortBy3.SelectedValue))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Payslip must be group by at least one.", false, null);
                return false;
            }
            return true;
        }

        /// <summary>The payslip PDF of the layout the PayslipVersion setting picks: FlexCel's, else the Crystal layout.</summary>
        private byte[] PayslipPdf(DataSet ds)
        {
            using (var ms = new MemoryStream())
            {
                if (Base_Obj.LoadSetupParam("PayslipVersion", "ePayroll").Trim().ToLower() == "flexcel")
                {
                    FlexCel.Core.ExcelFile xls = GetExcelPayslip(ds);
                    if (xls == null) return null;
                    using (var pdf = new FlexCel.Render.FlexCelPdfExport())
                    {
                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                        pdf.Workbook = xls;
                        pdf.Workbook.ActiveSheet = 1;
                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();
                    }
                }
                else
                {
                    CrystalReportSetting(ds);
                    rpt.ExportToStream(ExportFormatType.PortableDocFormat).CopyTo(ms);
                }
                return ms.ToArray();
            }
        }

        private void ExportPayslipFlexcel(string reportFormat)
        {
            DataSet ds = LoadData();
            if (ds.Tables["dtEmployee"].Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false, null);
                return;
            }
            byte[] pdf = PayslipPdf(ds);
            if (pdf == null) return;
            Response.Clear();
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.AddHeader("Content-Disposition", "attachment; filename=Payslip.pdf");
            Response.ContentType = "application/pdf";
            Response.BinaryWrite(pdf);
            Response.End();
        }

        private void ExportPayslip()
        {
            DataSet ds = LoadData();
            if (ds.Tables["dtEmployee"].Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, chkZeroPay.Checked ? "No data generated for zero pay employee." : "No data generated.", false, null);
                return;
            }
            CrystalReportSetting(ds);
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            rpt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, true, "Payslip_" + LoginSession.Month + "_" + LoginSession.Year);
        }

        private void ExportPayslipCheckingReport()
        {
            GetValue();
            reportBAL = new ReportBALClient();
            DataSet ds = reportBAL.LoadPayslipChecking_SG(ref reportUtil, periodObj, cycleObj, query, accesstokenDB);
            if (ds == null)
            {
                string[] remarks = reportUtil.Remarks.Split('|');
                MsgBoxPayroll(Page, MessageIcon.Error, remarks.Length > 1 ? ReportEngine.TrackErrMsg(remarks[0], remarks[1]) : reportUtil.Remarks, false, null);
                return;
            }
            if (ds.Tables["dtEmployee"].Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false, null);
                return;
            }
            rpt = new ReportDocument();
            rpt.Load(HttpContext.Current.Server.MapPath("PayslipCheckingReport_SG.rpt"));
            rpt.SetDataSource(ds);
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            rpt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, true, "PayslipCheckingReport_" + LoginSession.Month + "_" + LoginSession.Year);
        }

        /// <summary>BM's zip of one payslip PDF per employee: the split export's zip.</summary>
        private void ExportPayslipZipbyEMPIDDOR()
        {
            ExportPayslipSlipbyEMPID();
        }

        /// <summary>FLEX's and VALLE's FTP delivery of the split payslips: its server and folder stand nowhere.</summary>
        private void ExportPayslipSlipbyEMPIDFTP()
        {
            MsgBoxPayroll(Page, MessageIcon.Warning, "The FTP payslip transfer is not part of this program.", false, null);
        }

        /// <summary>Stores each employee's payslip PDF as his e-payslip of the period (TPAYSLIP).</summary>
        private void GenerateEPayslip()
        {
            DataSet ds = LoadData();
            reportBAL.ClearEPayslip(reportUtil, periodObj, query, accesstokenDB);
            bool generated = false;
            foreach (DataRow row in ds.Tables["dtEmployee"].Rows)
            {
                string emp = row["EMPCODE"].ToString().Trim();
                DataSet dsEmp = new DataSet();
                foreach (DataTable table in ds.Tables)
                {
                    DataTable part = table.Clone();
                    foreach (DataRow r in table.Rows)
                        if (!table.Columns.Contains("EMPCODE") || r["EMPCODE"].ToString().Trim() == emp) part.ImportRow(r);
                    dsEmp.Tables.Add(part);
                }
                byte[] pdf = PayslipPdf(dsEmp);
                if (pdf == null) return;
                reportUtil.EmpNo = emp;
                reportUtil.sPdfData = "0x" + BitConverter.ToString(pdf).Replace("-", string.Empty);
                generated |= reportBAL.GenerateEPayslip(reportUtil, periodObj, accesstokenDB);
            }
            AuditTrail("GENERATE", "Generating E-Payslip", "GENERATE E-PAYSLIP RUN");
            if (generated) MsgBoxPayroll(Page, MessageIcon.Success, "Generate E-Payslip Process Completed", false, null);
            else MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false, null);
        }

        /// <summary>Writes one audit row of table TPAYSLIP for the run.</summary>
        protected void AuditTrail(string Process, string ProcessDesc, string OtherDesc)
        {
            DbToken login = (DbToken)Session["DbToken"];
            PAYROLL_MAIN payroll = new PAYROLL_MAIN(LoginSession.Period, LoginSession.Cycle, login.Database, login.User, login.Id, login.Server);
            _AUDIT audit = new _AUDIT(payroll.CONNECTIONS, payroll.TRANSACTIONS);
            audit.AddNew();
            audit.TABLENAME = "TPAYSLIP";
            audit.FIELDNAME = Process;
            audit.USERID = EPayrollSession.sUserId;
            audit.TRANSTAMP = DateTime.Now;
            audit.EMP_NO = String.Empty;
            audit.OP = Process;
            audit.OP_DESC = ProcessDesc;
            audit.OTHER_DESC = OtherDesc;
            audit.PERIOD = LoginSession.Period;
            audit.CYCLE = reportUtil.EPayCycle;
            audit.Save();
        }

        /// <summary>LORREVEX's own show/hide of the payslip options: nothing tells which options it changes.</summary>
        private void LORREVEXShowHide()
        {
        }
    }

    /// <summary>A payslip document message of the EVVIRIO document API, as the page's API status list reads it back.</summary>
    public class EVVIRIOPayslipAPIRequest
    {
        [JsonProperty("employee_id")] public string EmployeeId { get; set; }
        [JsonProperty("category")] public string Category { get; set; }
        [JsonProperty("sub_category")] public string SubCategory { get; set; }
        [JsonProperty("file_name")] public string FileName { get; set; }
        [JsonProperty("file_type")] public string FileType { get; set; }

        public string ConvertToFormattedString()
        {
            return "Employee Id :" + EmployeeId + ",\r\n" + "Category :" + Category + ",\r\n" + "Sub Category :" + SubCategory + ",\r\n" + "File Name :" + FileName + "." + FileType + "\r\n";
        }
    }
}
