/*
 * Produces the Tabung Haji contribution report for the login year as a downloadable Excel or PDF
 * file. On first load the page sets the company label for the TPLM customization or the default
 * one, then fills the company list and an allowance-code list. Either export button calls
 * ExportReport, which has CreateReport open the xlsx template, add the DataSet that LoadData
 * fetches from the report service, set header values from the form and login session, and run the
 * template. The filled workbook is then either saved as xlsx or rendered to PDF in a memory stream
 * and written to the response as an attachment.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;
using UseAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class TabungHaji : EPayrollBasePage
    {
        #region Internal Variables

        /// <summary>
        /// Any value other than PDF, Excel included, takes ExportReport's default branch and
        /// produces xlsx.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 0x1,
            PDF = 0x2,
        }

        #endregion Internal Variables

        #region Protected Member Variables

        protected HtmlForm form1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labCompanyAndEPF;
        protected DropDownList ddlCompany;
        protected RequiredFieldValidator rfvCompany;
        protected TextBox txtCheqNo;
        protected DropDownList ddlTabungHjiCode;
        protected TextBox txtBankName;
        protected TextBox txtCompanyName;
        protected CheckBox chkExportToDiskette;
        protected TextBox txtAddress1;
        protected TextBox txtAddress2;
        protected TextBox txtAddress3;
        protected TextBox txtAddress4;
        protected TextBox txtAddress5;
        protected Button btnPDF;
        protected Button btnExcel;
        protected HtmlInputHidden TokenValue;

        #endregion Protected Member Variables

        #region Private Methods

        private void ddlCompany_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            IStatutoryBAL statutoryBAL = new StatutoryBALClient();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + UseAdapter.HideWage());

            DataTable dataTable = statutoryBAL.Statutory_Get_Various_Fields_By_Param(accessTokenDB, param);
            if (dataTable.Rows.Count != 0)
            {
                // TPLM lists companies by fund number and name, other customizations by name and
                // code. Both use DataValueField, whose pipe-separated segments CreateReport and
                // LoadData read.
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    ddlCompany.DataTextField = "CFundNo_CompName";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = dataTable;
                    ddlCompany.DataBind();
                }
                else
                {
                    ddlCompany.DataTextField = "CompName_CCode";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = dataTable;
                    ddlCompany.DataBind();
                }
            }
            // Exactly one row leaves that company preselected; zero or several rows put an
            // empty-valued placeholder first.
            if (dataTable.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        /// <summary>
        /// Fills the code list from the allowance setup for the login year, and the chosen
        /// ALLOW_CODE becomes PayCode in LoadData. No placeholder is added, so the first allowance
        /// is selected by default.
        /// </summary>
        private void ddlTabungHajiCode_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            IAllowanceBAL allowanceBAL = new AllowanceBALClient();

            ddlTabungHjiCode.DataTextField = "CodeDesc";
            ddlTabungHjiCode.DataValueField = "ALLOW_CODE";

            AllowanceSetup tempAllow = new AllowanceSetup();
            tempAllow.YEAR = LoginSession.Year;
            ddlTabungHjiCode.DataSource = allowanceBAL.LoadDataForAllowanceSetupGrid(tempAllow, accessTokenDB);
            ddlTabungHjiCode.DataBind();
        }

        /// <summary>
        /// Fills the report template with the report data.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xlsFile = new XlsFile(true);
            string sTemplateFile = GetGenerateFilename;

            using (var fd = new FlexCelReport())
            {
                // The data is fetched before the template is opened, and both must succeed before
                // Run fills the workbook; the template refers to the DataSet's tables by name.
                DataSet dsSource = LoadData();
                xlsFile.Open(MapPath(sTemplateFile));
                fd.AddTable(dsSource);
                fd.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy"));
                // Segment 1 of the selected company value is the company name printed on the
                // report; an empty selection splits into one segment and this index throws.
                fd.SetValue("CompanyName", ddlCompany.SelectedValue.Split('|')[1].ToString().Trim());
                fd.SetValue("BankName", txtBankName.Text.Trim());
                fd.SetValue("CheqNo", txtCheqNo.Text.Trim());
                fd.SetValue("Address1", txtAddress1.Text.Trim());
                fd.SetValue("Address2", txtAddress2.Text.Trim());
                fd.SetValue("Address3", txtAddress3.Text.Trim());
                fd.SetValue("Address4", txtAddress4.Text.Trim());
                fd.SetValue("Address5", txtAddress5.Text.Trim());
                // The month name for the login month, on its own and followed by the login year.
                fd.SetValue("ContributionMonth", MonthsNameInMalaysia(LoginSession.Month));
                fd.SetValue("ContributionMonthAndYear", MonthsNameInMalaysia(LoginSession.Month) + " " + LoginSession.Year);
                // Run fills the opened template with the tables and values. The returned workbook
                // stays in memory; the using block disposes only the report object.
                fd.Run(xlsFile);
                return xlsFile;
            }
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            // Reads the wage-hiding flag and WQUERY from the EPayrollToken in session; if that
            // entry is missing or of another type, the as cast yields null and this line throws.
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // Segment 0 of the company value is the company code.
            param.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            param.Add("Period", LoginSession.Period);
            param.Add("PayCode", ddlTabungHjiCode.SelectedValue);
            param.Add("Year", LoginSession.Year);
            // StartDate is 1 January of the login year. EndDate is 1 December plus one month minus
            // one day, which is 31 December, so the range covers the whole login year whatever the
            // login month.
            param.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            param.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));
            IReportBAL reportBAL = new ReportBALClient();
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            return reportBAL.GetTabungHaji(param, accessTokenDB);
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xlsFile = CreateReport();
            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (var pdfExport = new FlexCelPdfExport())
                        {
                            // FlexCel sheet indexes start at 1, so the PDF shows the first sheet
                            // only.
                            xlsFile.ActiveSheet = 1;
                            pdfExport.Workbook = xlsFile;
                            pdfExport.BeginExport(stream);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();

                            stream.Position = 0;  // set stream position before reuse for read the stream data.

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=TabungHaji.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            // Same download-token cookie as the Excel path, echoing the hidden
                            // TokenValue field.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                    default:
                        // The Excel path saves the filled workbook as it is, and the attachment is
                        // named with .xlsx.
                        xlsFile.Save(stream);

                        stream.Position = 0;  // set stream position before reuse for read the stream data.

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=TabungHaji.xlsx");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the name of the generate filename.
        /// </summary>
        /// <value>The name of the generate filename.</value>
        private string GetGenerateFilename
        {
            get
            {
                // A relative path, resolved by MapPath in CreateReport against the current
                // request's folder.
                return @"Templates/TabungHaji.xlsx";
            }
        }
        #endregion Private Methods

        #region Controls Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // Labels and lists are set only on the first request, so postbacks keep the selections
            // the export reads.
            if (!IsPostBack)
            {
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    labCompanyAndEPF.Text = "EPF Account No.";
                    rfvCompany.Text = "Choose EPF Account No.";
                }
                else
                {
                    labCompanyAndEPF.Text = "Company Name";
                    rfvCompany.Text = "Choose Company Name.";
                }
                ddlCompany_DataBind();
                ddlTabungHajiCode_DataBind();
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
    }
}
