/*
 * Builds an immigration payment report for one chosen company as a PDF or Excel download, filled
 * from a spreadsheet template. On first load the page picks labels by a customization code, fills
 * the company list, and pre-fills the date range and printing date from the login period. Either
 * export button calls ExportReport, which calls CreateReport, which calls LoadData. LoadData
 * fetches the data set and, through an out argument, the employee count held in totalEmp.
 * CreateReport then merges that data and the form's text boxes into the template. The finished
 * workbook is written to the response, and the request ends there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class ImmigrationPayment : EPayrollBasePage
    {
        #region Declaration

        /// <summary>
        /// Employee count set by LoadData through its out argument; CreateReport reads it only
        /// after LoadData has run in the same request.
        /// </summary>
        private int totalEmp;

        #endregion

        #region Control

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #endregion

        #region Event

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A particular customization code lists companies by EPF account number instead of
                // by company name; the same test picks the list's text column in
                // ddlCompany_DataBind.
                if (EPayrollSession.Customize_Company == "TALMEVEL")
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

                // The range is the whole login month: month 02 in a leap year gives from 01/02/Y
                // to 29/02/Y, since DaysInMonth supplies the last day.
                txtFromDate.Text = "01" + "/" + LoginSession.Month + "/" + LoginSession.Year;
                txtToDate.Text = System.DateTime.DaysInMonth(int.Parse(LoginSession.Year), int.Parse(LoginSession.Month)).ToString() + "/" + LoginSession.Month + "/" + LoginSession.Year;
                // Day and month are padded to two digits, so the 5th of March becomes 05/03/Y.
                txtPrintingDate.Text = System.DateTime.Now.Day.ToString().PadLeft(2, '0') + "/" + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + "/" + System.DateTime.Now.Year.ToString();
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

        #region Method

        /// <summary>
        /// Fills the company list from the statutory service, filtered by the session and user
        /// queries and the wage-hiding clause. Each item's value is a '|'-separated string that
        /// LoadData and CreateReport split by position.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();

            var dict = new Dictionary<string, object>();

            dict.Add("Country", EPayrollSession.Country);
            dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL statutoryBAL = new StatutoryBALClient();
            DataTable datatable = statutoryBAL.Statutory_Get_Various_Fields_By_Param(accessTokenDB, dict);

            if (datatable.Rows.Count != 0)
            {
                if (EPayrollSession.Customize_Company == "TALMEVEL")
                {
                    ddlCompany.DataTextField = "CFundNo_CompName";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = datatable;
                    ddlCompany.DataBind();
                }
                else
                {
                    ddlCompany.DataTextField = "CompName_CCode";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = datatable;
                    ddlCompany.DataBind();
                }

                
            }

            // With no rows only the placeholder appears, with one row no placeholder is added so
            // that company stays selected, and with two or more the empty-valued placeholder comes
            // first so the required-field validator rejects an unmade choice.
            if (datatable.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        /// <summary>
        /// Loads the data before opening the template, because totalEmp is only set by LoadData. It
        /// then binds the data set and single values into the template and runs the report. The
        /// returned workbook is the one ExportReport renders.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            #region Template Path

            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

            string filePath = this.GetGenerateFilename;

            #endregion

            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                DataSet dataSet = this.LoadData();

                xls.Open(MapPath(filePath));

                fr.AddTable(dataSet);

                fr.SetValue("PrintDate", System.DateTime.Now.ToString("dd/MM/yyyy"));
                // Keeps the list text before the first '(' and trims it, so "Name (X)" becomes
                // "Name".
                fr.SetValue("CompanyName", (ddlCompany.SelectedItem.Text.Split('(')[0]).ToString().Trim());
                // The third '|'-separated part of the selected value is used as the registration
                // number.
                fr.SetValue("RegistrationNumber", ddlCompany.SelectedValue.Split('|')[2].ToString());
                fr.SetValue("NoResitWang", txtNoResitWang.Text.Trim());
                fr.SetValue("TAhun", txtTAhun.Text.Trim());

                // Each blank amount box becomes 0; a non-blank one goes through double.Parse, so
                // non-numeric text throws and no file is sent.
                if (!string.IsNullOrEmpty(txtLeviAmount.Text.Trim()))
                {
                    fr.SetValue("LeviAmount", double.Parse(txtLeviAmount.Text.Trim()));
                }
                else
                {
                    fr.SetValue("LeviAmount", 0);
                }

                if (!string.IsNullOrEmpty(txtPLKSAmount.Text.Trim()))
                {
                    fr.SetValue("PLKSAmount", double.Parse(txtPLKSAmount.Text.Trim()));
                }
                else
                {
                    fr.SetValue("PLKSAmount", 0);
                }

                if (!string.IsNullOrEmpty(txtVisaAmount.Text.Trim()))
                {
                    fr.SetValue("VisaAmount", double.Parse(txtVisaAmount.Text.Trim()));
                }
                else
                {
                    fr.SetValue("VisaAmount", 0);
                }

                if (!string.IsNullOrEmpty(txtProsesAmount.Text.Trim()))
                {
                    fr.SetValue("ProsesAmount", double.Parse(txtProsesAmount.Text.Trim()));
                }
                else
                {
                    fr.SetValue("ProsesAmount", 0);
                }

                if (!string.IsNullOrEmpty(txtPasKhasAmount.Text.Trim()))
                {
                    fr.SetValue("PasKhasAmount", double.Parse(txtPasKhasAmount.Text.Trim()));
                }
                else
                {
                    fr.SetValue("PasKhasAmount", 0);
                }

                fr.SetValue("FileRefNo", txtFileRefNo.Text.Trim());
                fr.SetValue("TotalEmp", totalEmp);
                fr.SetValue("Sector", txtSector.Text.Trim());
                fr.SetValue("NoResitLevis", txtNoResitLevis.Text.Trim());
                fr.SetValue("NoResitWCagaran", txtNoResitWCagaran.Text.Trim());
                fr.SetValue("Name", txtName.Text.Trim());
                fr.SetValue("ICNo", txtICNo.Text.Trim()); 

                fr.Run(xls);
                
                return xls;
            };
        }

        /// <summary>
        /// Builds the service parameters from the session's query and wage-hiding settings, the
        /// company code, the login period and the typed date range, then calls the report service.
        /// </summary>
        private DataSet LoadData()
        {
            var dict = new Dictionary<string, object>();

            dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            dict.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dict.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            // The first '|'-separated part of the selected company value is the company code.
            dict.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0].ToString());
            dict.Add("Period", LoginSession.Period); 
            // DateTime.Parse uses the server's current culture, so the dd/MM/yyyy text in these
            // boxes is read under that culture.
            dict.Add("FromDate", DateTime.Parse(txtFromDate.Text.Trim()));
            dict.Add("ToDate", DateTime.Parse(txtToDate.Text.Trim()));
            
            dict.Add("Year", LoginSession.Year);
            int year = int.Parse(LoginSession.Year);
            int month = int.Parse("01");
            // StartDate and EndDate span the whole login year. December 1 of Y plus one month is
            // January 1 of Y+1, and minus one day gives December 31 of Y.
            dict.Add("StartDate", new DateTime(year, month, 1));
            month = int.Parse("12");
            dict.Add("EndDate", new DateTime(year, month, 1).AddMonths(1).AddDays(-1));

            IReportBAL operation = new ReportBALClient();
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            DataSet dataSet = operation.GetImmigrationPayment(out totalEmp, dict, accessTokenDB);

            return dataSet;
        }

        /// <summary>
        /// Renders the workbook from CreateReport into memory and writes it as an attachment.
        /// Response.End ends the request, so nothing after this call runs on this request.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = this.CreateReport();

            using (MemoryStream ms = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                        {
                            // Only the first sheet is made active and exported to the PDF.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;

                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=ImmigrationPayment.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            // Returns the hidden TokenValue field as a fileDownloadToken cookie
                            // with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        };
                        break;
                    case ReportFormat.Excel:

                        xls.Save(ms);

                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=ImmigrationPayment.xlsx");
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

        /// <summary>
        /// Template path relative to the page, resolved with MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return "Templates/ImmigrationPayment.xlsx";
            }
        }

        #endregion
    }
}
