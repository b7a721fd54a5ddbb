/*
 * Builds Form 8A for the login period and sends it to the browser as an Excel or PDF download. On
 * first load the page fills the SOCSO account drop-down from the statutory service. Either export
 * button calls ExportReport, which runs CreateReport. CreateReport first calls LoadData, which
 * queries the report service and sets the company name, employee total and page count through out
 * parameters. It then fills the FlexCel template with that data and with per-character cells. The
 * finished workbook is written to the response, and the response is then ended.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

using Lorrerex.eSolution.ePayroll.Core;

using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class Form8A : EPayrollBasePage
    {

        #region Local Variable

        /// <summary>
        /// These three fields are set only by the out parameters in LoadData and read by
        /// CreateReport, so LoadData must run first within the same request.
        /// </summary>
        private string companyName;
        private int page;
        private int totalEmp;

        /// <summary>
        /// Any value other than PDF falls to the default branch of ExportReport and produces an
        /// xlsx file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

        #region Page Action

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request means a postback from an export button does not
            // rebind the list and lose the user's selection.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "SOCSO Account No.";
                rfvCompany.Text = "Choose SOCSO Account No.";
                ddlCompany_DataBind();
            }
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region Local Method

        private void ddlCompany_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            // get company
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            IStatutoryBAL balStatutory = new StatutoryBALClient();
            DataTable dt = balStatutory.Statutory_Get_Various_Fields_By_Param(accessTokenDB, param);
            // With zero rows nothing is bound, so the list holds only the placeholder inserted
            // below.
            if (dt.Rows.Count != 0)
            {
                ddlCompany.DataTextField = "CSocsoNo_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }
            // The placeholder is added unless there is exactly one row, so a single account is
            // preselected with no empty choice.
            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        private ExcelFile CreateReport()
        {

            XlsFile Result = new XlsFile(true);

            string generateFilename = GetGenerateFilename;

            using (FlexCelReport freport = new FlexCelReport())
            {
                // LoadData has to run before the SetValue calls below, because it fills
                // companyName, totalEmp and page through its out parameters.
                DataSet dataSet = LoadData();
                Result.Open(MapPath(generateFilename));
                freport.AddTable(dataSet);

                // add date,month,year
                string period = LoginSession.Period.Substring(0, 4);
                string month = LoginSession.Period.Substring(4, 2);

                // The period is read as yyyyMM. monthNum takes the first four characters and
                // yearNum the next two, and DaysInMonth at the frDate line receives them in that
                // order as year and month.
                int monthNum = int.Parse(LoginSession.Period.Substring(0, 4));
                int yearNum = int.Parse(LoginSession.Period.Substring(4, 2));

                int tempYear = int.Parse(LoginSession.Period.Substring(0, 4));
                int tempMonth = int.Parse(LoginSession.Period.Substring(4, 2));

                DateTime date = new DateTime(tempYear, tempMonth, 1);
                DateTime tempDate = date.AddMonths(1);
                // For period 202402 the next month is March 2024, so advDate is "15/03/2024". A
                // December period rolls over into January of the next year.
                string advDate = "15/" + tempDate.Month.ToString().PadLeft(2, '0') + "/" + tempDate.Year.ToString();

                freport.SetValue("AdvDate", advDate);

                // Each digit goes into its own template cell, with index 0 holding the last digit.
                // For month "02", Bulan0 is '2' and Bulan1 is '0'.
                char[] charMonth = month.ToCharArray();
                freport.SetValue("Bulan0", charMonth[1]);
                freport.SetValue("Bulan1", charMonth[0]);

                // For period "2024", Tahun0 is '4', Tahun1 '2', Tahun2 '0' and Tahun3 '2'.
                char[] charPeriod = period.ToCharArray();
                freport.SetValue("Tahun0", charPeriod[3]);
                freport.SetValue("Tahun1", charPeriod[2]);
                freport.SetValue("Tahun2", charPeriod[1]);
                freport.SetValue("Tahun3", charPeriod[0]);

                // For 202402 this gives DaysInMonth(2024, 2) = 29, and yearNum 2 is padded to
                // "02", so frDate is "29/02/2024".
                string frDate = DateTime.DaysInMonth(monthNum, yearNum).ToString() + "/" + yearNum.ToString().PadLeft(2, '0') + "/" + monthNum.ToString();

                freport.SetValue("PrintDate", DateTime.Now.Date.ToString("dd/MM/yyyy"));
                freport.SetValue("CompanyName", companyName);
                freport.SetValue("Daripada", frDate);

                // Padding to 15 spaces makes every index below valid even for an empty box.
                // Characters beyond the fifteenth are not placed.
                char[] bankCode = txtChequeNo.Text.Trim().PadRight(15, ' ').ToCharArray();
                freport.SetValue("ChequeNo0", bankCode[0]);
                freport.SetValue("ChequeNo1", bankCode[1]);
                freport.SetValue("ChequeNo2", bankCode[2]);
                freport.SetValue("ChequeNo3", bankCode[3]);
                freport.SetValue("ChequeNo4", bankCode[4]);
                freport.SetValue("ChequeNo5", bankCode[5]);
                freport.SetValue("ChequeNo6", bankCode[6]);
                freport.SetValue("ChequeNo7", bankCode[7]);
                freport.SetValue("ChequeNo8", bankCode[8]);
                freport.SetValue("ChequeNo9", bankCode[9]);
                freport.SetValue("ChequeNo10", bankCode[10]);
                freport.SetValue("ChequeNo11", bankCode[11]);
                freport.SetValue("ChequeNo12", bankCode[12]);
                freport.SetValue("ChequeNo13", bankCode[13]);
                freport.SetValue("ChequeNo14", bankCode[14]);

                // The count is right-aligned in four cells with units in TotalEmp0. For example,
                // 37 becomes "  37", so TotalEmp0 is '7', TotalEmp1 is '3' and the rest are
                // spaces.
                char[] str = totalEmp.ToString().PadLeft(4, ' ').ToCharArray();
                freport.SetValue("TotalEmp0", str[3]);
                freport.SetValue("TotalEmp1", str[2]);
                freport.SetValue("TotalEmp2", str[1]);
                freport.SetValue("TotalEmp3", str[0]);
                // The page count is right-aligned in three cells in the same way, with the units
                // digit in Page0.
                char[] pageStr = page.ToString().PadLeft(3, ' ').ToCharArray();
                freport.SetValue("Page0", pageStr[2]);
                freport.SetValue("Page1", pageStr[1]);
                freport.SetValue("Page2", pageStr[0]);

                // Run writes the filled report into the in-memory Result workbook opened from the
                // template.
                freport.Run(Result);
            }
            return Result;
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> param = new Dictionary<string, object> ();

            param.Add("Period", LoginSession.Period);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());

            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            param.Add("PayCode", "SOCSO_EMP");
            param.Add("TransType", "CSOCSO_NO");
            // The empty value is the placeholder, so every account in the list is sent. Each value
            // is '|'-separated, and field 0 and field 4 are taken.
            if (ddlCompany.SelectedValue == string.Empty)
            {
                string companyCode = string.Empty;
                string cSocsoNo = string.Empty;
                for (int i = 0; i < ddlCompany.Items.Count; i++)
                {
                    if (ddlCompany.Items[i].Value != string.Empty)
                    {
                        // Company codes are joined with commas, while field 4 values are joined
                        // with the separator quote-comma-quote. For two items ending in S1 and S2
                        // this gives "S1','S2".
                        companyCode = companyCode + ddlCompany.Items[i].Value.Split('|')[0] + ",";
                        cSocsoNo = cSocsoNo + ddlCompany.Items[i].Value.Split('|')[4].ToString() + "','";
                    }
                }

                if (companyCode.Length > 0) companyCode = companyCode.Substring(0, companyCode.Length - 1);
                // Dropping three characters removes the final "','". The length checks leave both
                // strings empty when no item has a value.
                if (cSocsoNo.Length > 0) cSocsoNo = cSocsoNo.Substring(0, cSocsoNo.Length - 3);

                param.Add("COMPANYCODE", companyCode);
                param.Add("CSOCSO_NO", cSocsoNo);
            }
            else
            {
                param.Add("COMPANYCODE", ddlCompany.SelectedValue.Split('|')[0]);
                param.Add("CSOCSO_NO", ddlCompany.SelectedValue.Split('|')[4]);
            }

            IReportBAL balReport = new ReportBALClient();
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            // Besides the returned data set, this call supplies the three page fields used by
            // CreateReport.
            return balReport.GetForm8A(out companyName, out totalEmp, out page, param, accessTokenDB);
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile result = CreateReport();
            using (MemoryStream ms = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            // Only the active sheet, index 1, is exported to the PDF.
                            result.ActiveSheet = 1;
                            pdf.Workbook = result;
                            pdf.BeginExport(ms);

                            pdf.ExportSheet();

                            pdf.EndExport();

                            // The stream is rewound after writing, and its full length is sent as
                            // Content-Length.
                            ms.Position = 0;
                            Response.Clear();

                            Response.AddHeader("Content-Disposition", "attachment; filename=Form8A.pdf");
                        
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                   
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                        
                            Response.ContentType = "application/pdf";

                            Response.BinaryWrite(ms.ToArray());
                            // The value of the hidden TokenValue field is returned to the browser
                            // in a cookie named fileDownloadToken together with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End stops the request here, so the break below is not
                            // reached in normal flow.
                            Response.End();
                        }
                        break;
                    default:
                        // The Excel branch saves the filled workbook itself, with every sheet,
                        // rather than exporting a single sheet.
                        result.Save(ms);
                        ms.Position = 0;
                        Response.Clear();

                        Response.AddHeader("Content-Disposition", "attachment; filename=Form8A.xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";

                        Response.BinaryWrite(ms.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                        break;
                }
            }
        }

        #endregion

        #region Local Property

        private string GetGenerateFilename
        {
            get
            {
                // The path is relative to the page and is resolved with MapPath in CreateReport.
                return "Templates/Form8A.xlsx";
            }
        }

        #endregion
    }
}
