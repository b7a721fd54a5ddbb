/*
 * Produces a PTPTN submission for one company and the login period, either as a filled form (Excel
 * or PDF) or as a generated text file. Page_Load binds the company and code dropdowns on first
 * load, and rdoBtnCheckChanged switches between the form inputs shown with footerButton1 and the
 * view shown with footerButton2. btnPDF_Click and btnExcel_Click go through ExportReport, which
 * takes its workbook from CreateReport. CreateReport fills the template at GetGenerateFilename
 * from LoadData's dataset and from the form's transfer and cheque boxes. btnGenerate_Click asks
 * the bank submission service for the text instead, and every download is written straight to the
 * response, which is then ended.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.IO;
using System.Data;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.ReportService;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;

using System.Drawing.Imaging;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.BankService;

using Lorrerex.eSolution.ePayroll.MultiCurrencyService;
using System.Web;

using Lorrerex.eSolution.Controls;
using System.Windows.Forms;
using Lorrerex.eSolution.ePayroll.BankSubmissionService;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PTPTN : EPayrollBasePage
    {
        
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// On postback nothing here runs, so the user's selections are not rebound or reset.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "Company Name";
                rfvCompany.Text = "Choose Company Name.";
                labPTPTNCode.Text = "PTPTN Code";
                rfvPTPTN.Text = "Choose PTPTN Code.";
                labFileSelection.Text = "File Selection";

                // Both lists are bound before the PTPTN code is preselected below, because
                // FindByValue only searches items that are already present.
                ddlCompany_DataBind();
                ddlPTPTNCode_DataBind();
                // Starts in form mode: rdoBtn2 is checked, and footerButton1 and tblContent are
                // shown.
                rdoBtnTick();
                // If no allowance code equals "PTPTN", the list keeps its default first item
                // selected.
                if (ddlPTPTNCode.Items.FindByValue("PTPTN") != null)
                    ddlPTPTNCode.SelectedValue = "PTPTN";
            }
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(PTPTN.ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(PTPTN.ReportFormat.Excel);
        }

        /// <summary>
        /// Builds the same filter keys as LoadData plus CODE and GenerateType, so the text file and
        /// the form are requested with matching filters; keep both in step when a key changes.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            dict.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dict.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // SelectedValue is pipe-separated with the company code first, so the value
            // "C01|NAME1|..." yields "C01".
            dict.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            dict.Add("Period", LoginSession.Period);
            dict.Add("PayCode", ddlPTPTNCode.SelectedValue);
            dict.Add("CODE", "PTPTN");
            dict.Add("Year", LoginSession.Year);
            // The dates span the whole login year. For Year "2024", StartDate is 1 Jan 2024, and
            // EndDate is 1 Dec 2024 plus one month minus one day, which is 31 Dec 2024.
            dict.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            dict.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));
            dict.Add("GenerateType", "PTPTN");

            BankSubmissionBALClient theService = new BankSubmissionBALClient();
            AccessTokenDB token = GetAccessTokenDB();
            StringBuilder generatedText = theService.Generate(dict, null, token);


            // Service failures come back as text that starts with "error". "error1" gets a fixed
            // message, any other error text is shown as returned, and in both cases no file is
            // sent.
            if (!string.IsNullOrEmpty(generatedText.ToString()) && generatedText.ToString().Substring(0, 5) == "error")
            {
                if (generatedText.ToString().Substring(0, 6) == "error1")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "There is no record in PAYPARA1 table.");
                    return;
                }
                MsgBoxPayroll(Page, MessageIcon.Warning, generatedText.ToString());
                return;
            }

            // Export Generate Text
            string sMth = dict["Period"].ToString().Substring(4, 2);
            string sYr = dict["Period"].ToString().Substring(0, 4);
            string CompanyCode = dict["CompanyCode"].ToString();
            // With Period "202403", sMth is "03" and sYr is "2024", so company C01 gets the file
            // name C01_032024.txt.
            string strFileName = CompanyCode + "_" + sMth + sYr;

            using (MemoryStream stream = new MemoryStream())
            {
                // new StreamWriter(stream) encodes as UTF-8 without a byte-order mark, which
                // matches the UTF8 ContentEncoding set below.
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(generatedText.ToString());
                    // The writer buffers its output, so without this Flush the stream would still
                    // be empty and Content-Length would read 0.
                    writer.Flush();

                    stream.Position = 0;

                    // Clear drops any page output buffered so far, so the response carries only
                    // the file.
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + strFileName + ".txt");
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "text/plain";
                    // Mono's response stream refuses an empty write: an empty file is sent as its headers alone.
                    if (stream.Length > 0) Response.BinaryWrite(stream.ToArray());
                    // Returns the value of the hidden TokenValue field as cookie fileDownloadToken
                    // along with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    Response.Flush();
                    // End stops the request here, so the page's own markup is never rendered after
                    // the file.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// When rdoBtn2 is checked, tblContent and footerButton1 are shown and footerButton2 is
        /// hidden; any other state reverses all three. rdoBtnTick sets the same state as the
        /// checked branch.
        /// </summary>
        protected void rdoBtnCheckChanged(object sender, EventArgs e)
        {
            if (rdoBtn2.Checked == true)
            {
                footerButton1.Visible = true;
                footerButton2.Visible = false;
                tblContent.Visible = true;
            }
            else
            {
                footerButton1.Visible = false;
                footerButton2.Visible = true;
                tblContent.Visible = false;
            }
        }

        /// <summary>
        /// Both formats start from the same filled workbook. The format only decides how the stream
        /// is written and which name and content type the download gets: PTPTNForm.xlsx or
        /// PTPTNForm.pdf.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile workbook = CreateReport();

            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        workbook.Save(stream);
                        stream.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "PTPTNForm.xlsx");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                        Response.Flush();
                        Response.End();
                        break;
                    case ReportFormat.PDF:
                        // The PDF is A4 whatever the template's page setup says, and only the
                        // sheet made active below is exported.
                        using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                        {
                            TPaperSize pSize2 = TPaperSize.A4;
                            pdfExport.PageSize = new TPaperDimensions(pSize2);

                            pdfExport.FontMapping = TFontMapping.ReplaceAllFonts;

                            // FlexCel numbers sheets from 1, so this selects the first sheet for
                            // ExportSheet.
                            workbook.ActiveSheet = 1;

                            pdfExport.Workbook = workbook;
                            // BeginExport, ExportSheet and EndExport must run in this order. The
                            // PDF is complete in the stream only after EndExport, and Position is
                            // reset only after that.
                            pdfExport.BeginExport(stream);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();
                            stream.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "PTPTNForm.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the template, registers every table of LoadData's dataset, then sets single values
        /// for the template's named tags before Run fills the workbook in memory. LoadData must
        /// return a GrandTotal table and a Main table, each with at least one row, because row 0 of
        /// both is read directly.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            string sFileName = GetGenerateFilename;
            // Passed to the template as "T" when chkSentToBankIslam is ticked and as "F"
            // otherwise.
            string isSentToBankIslam = "F";

            
            if (chkSentToBankIslam.Checked == true)
            {
                isSentToBankIslam = "T";
            }

            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet ds = LoadData();
                object total = ds.Tables["GrandTotal"].Rows[0]["Total"];
                double totalValue = 0;
                double totalValue2 = 0;
                string strEFTAmount = "";
                string strCheqAmount = "";

                if (total.ToString() == "0")
                {
                    total = "0.00";
                    strEFTAmount = total.ToString();
                    strCheqAmount = total.ToString();
                }
                else
                {
                    totalValue = Convert.ToDouble(total);
                    totalValue2 = Convert.ToDouble(total);
                }

                // MapPath resolves the relative template path against this page's folder. Run
                // later writes into this opened copy in memory, not into the file on disk.
                xls.Open(MapPath(sFileName));
                fr.AddTable(ds);
                // Takes the second pipe-separated field of the company value as the name, so
                // "C01|NAME1 |..." shows "NAME1".
                fr.SetValue("CompanyName", ddlCompany.SelectedValue.Split('|')[1].ToString().Trim());
                fr.SetValue("ContributionMonth", MonthsNameInMalaysia(LoginSession.Month));
                fr.SetValue("ContributionYear", LoginSession.Year);
                fr.SetValue("DateOfTransfer", txtTransferDate.Text.Trim());
                fr.SetValue("EFTRefNo", txtReferenceNo.Text.Trim());

                // The EFT amount is printed only when a transfer date or a reference number is
                // entered. With both blank the tag gets an empty string, so the form shows no
                // amount rather than 0.
                if (txtTransferDate.Text.Trim() == "" && txtReferenceNo.Text.Trim() == "")
                {
                    strEFTAmount = "";
                    fr.SetValue("EFTAmount", strEFTAmount.Trim());
                }
                else
                {
                    fr.SetValue("EFTAmount", totalValue);
                }

                fr.SetValue("ChequeDate", txtChequeDate.Text.Trim());
                fr.SetValue("ChequeNumber", txtCheqNo.Text.Trim());
                fr.SetValue("ChequeSDDate", txtChequeSentDate.Text.Trim());
                fr.SetValue("ChequeBank", txtBankBranch.Text.Trim());

                // Likewise, the cheque amount appears only if at least one of the four cheque
                // boxes has text. Both amounts carry the same grand total.
                if (txtChequeDate.Text.Trim() == "" && txtCheqNo.Text.Trim() == "" && txtChequeSentDate.Text.Trim() == "" && txtBankBranch.Text.Trim() == "")
                {
                    strCheqAmount = "";
                    fr.SetValue("ChequeAmount", strCheqAmount);
                }
                else
                {
                    fr.SetValue("ChequeAmount", totalValue2);
                }
              
                fr.SetValue("IsSentToBankIslam", isSentToBankIslam);

                // Page numbers 1 to 9 are fixed for the template's page tags; only pageCountEnd
                // comes from the data, from pageCount in Main row 0.
                fr.SetValue("pageCount1", 1);
                fr.SetValue("pageCount2", 2);
                fr.SetValue("pageCount3", 3);
                fr.SetValue("pageCount4", 4);
                fr.SetValue("pageCount5", 5);
                fr.SetValue("pageCount6", 6);
                fr.SetValue("pageCount7", 7);
                fr.SetValue("pageCount8", 8);
                fr.SetValue("pageCount9", 9);
                fr.SetValue("pageCountEnd", Convert.ToInt32(ds.Tables["Main"].Rows[0]["pageCount"]));

                // Copies Amount2 to Amount9 and SumUpAmount2 to SumUpAmount9 (i runs 2 to 9, eight
                // pairs) from Main row 0 under the same names. Main must hold all sixteen columns,
                // or the column indexer throws.
                for (int i = 2; i < 10; i++)
                {
                    fr.SetValue(string.Format("Amount{0}", i), ds.Tables["Main"].Rows[0][string.Format("Amount{0}", i)]);
                    fr.SetValue(string.Format("SumUpAmount{0}", i), ds.Tables["Main"].Rows[0][string.Format("SumUpAmount{0}", i)]);
                }

                fr.SetValue("AmountEnd", ds.Tables["Main"].Rows[0]["AmountEnd"]);

                // Run expands the template's tags into xls. The report object is disposed on
                // leaving the using block, but the filled workbook stays usable and is returned.
                fr.Run(xls);
                return xls;
            }
        }

        /// <summary>
        /// Fills the company list from the statutory service using the user's query and wage-hiding
        /// filter. Company TPLM shows CFundNo_CompName text, others show CompName_CCode, and both
        /// use DataValueField, which the rest of the page splits on '|'.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            AccessTokenDB token = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());


            StatutoryBALClient statutoryService = new StatutoryBALClient();
            DataTable dt = statutoryService.Statutory_Get_Various_Fields_By_Param(token, param);

            if (dt.Rows.Count != 0)
            {
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    ddlCompany.DataTextField = "CFundNo_CompName";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = dt;
                    ddlCompany.DataBind();
                }
                else
                {
                    ddlCompany.DataTextField = "CompName_CCode";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = dt;
                    ddlCompany.DataBind();
                }
            }

            // A placeholder with an empty value is added unless exactly one company came back, and
            // that includes when none did. With a single company it is selected at once and
            // rfvCompany is satisfied.
            if (!(dt.Rows.Count == 1))
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }
        
        /// <summary>
        /// Lists the allowance codes set up for the login year, shown by CodeDesc and keyed by
        /// ALLOW_CODE, which is later sent as PayCode.
        /// </summary>
        private void ddlPTPTNCode_DataBind()
        {
            AccessTokenDB token = GetAccessTokenDB();

            AllowanceBALClient allowanceService = new AllowanceBALClient();
            ddlPTPTNCode.DataTextField = "CodeDesc";
            ddlPTPTNCode.DataValueField = "ALLOW_CODE";
            ddlPTPTNCode.DataSource = allowanceService.LoadDataForAllowanceSetupGrid(new BO.AllowanceSetup() { YEAR = LoginSession.Year }, token);
            ddlPTPTNCode.DataBind();
        }

        private void rdoBtnTick()
        {
            rdoBtn2.Checked = true;
            footerButton2.Visible = false;
            footerButton1.Visible = true;
            tblContent.Visible = true;
        }

        /// <summary>
        /// The casts of Session["EPayrollToken"] need a signed-in user; without one the property
        /// reads throw.
        /// </summary>
        private DataSet LoadData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            param.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            param.Add("Period", LoginSession.Period);
            param.Add("PayCode", ddlPTPTNCode.SelectedValue);
            param.Add("Year", LoginSession.Year);
            param.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            param.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));

            ReportBALClient theService = new ReportBALClient();
            AccessTokenDB token = GetAccessTokenDB();
            DataSet dt = theService.GetPTPTN(param, token);

            return dt;
        }

        /// <summary>
        /// The path is relative, so it only resolves correctly through MapPath from pages in this
        /// folder.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return "Templates/PTPTNForm.xlsx";
            }
        }
    }
}
