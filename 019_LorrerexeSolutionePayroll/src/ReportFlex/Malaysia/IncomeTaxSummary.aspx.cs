/*
 * Builds one of four Malaysian income tax reports for an income tax account and an employee range,
 * as PDF or Excel, from spreadsheet templates. The four reports are summary, tax calculation,
 * detail computation and history. On first load the account list is bound before the employee
 * lists, because ddlEmp_DataBind reads the account list's selection. Changing the account rebinds
 * the employee lists. Export goes through ExportReport, then CreateReport, then LoadData. The
 * checked radio button decides which service call, template and download name are used. The PDF
 * button first runs Check, which refuses the summary report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CustomDropDown;
using FlexCel.Core;
using FlexCel.Pdf;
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
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class IncomeTaxSummary : EPayrollBasePage
    {
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #region Declaration
        /// <summary>
        /// Login period and the first period of the login year, both set by ddlEmp_DataBind to
        /// build the employee period range.
        /// </summary>
        string sPeriod = string.Empty;
        string StartPeriod = string.Empty;

        /// <summary>
        /// Company name shown on the report. LoadData sets it only for the summary (from the
        /// service's out argument) and history (from the selected value); for the other reports it
        /// keeps its field default.
        /// </summary>
        string companyName;
        /// <summary>
        /// Login year taken from the LoginToken in ddlEmp_DataBind; CreateReport uses its own local
        /// year instead.
        /// </summary>
        int year;

        #endregion

        #region Event

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                labCompanyAndIncomeTax.Text = "Income Tax Account No.";
                rfvCompanyAndIncomeTax.Text = "Choose Account No.";

                ddlCompanyAndIncomeTax_DataBind();
                ddlEmp_DataBind();
            }
        }
                
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            if(Check())
                this.ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region Method

        /// <summary>
        /// Fills the income tax account list with '|'-separated values; later code reads part 0 as
        /// company code, part 1 as company name and part 3 as income tax number. A placeholder is
        /// added unless exactly one row came back, so a lone account stays selected.
        /// </summary>
        private void ddlCompanyAndIncomeTax_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();

            var dict = new Dictionary<string, object>();

            dict.Add("Country", EPayrollSession.Country);
            dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL statutoryBAL = new StatutoryBALClient();
            DataTable datatable = statutoryBAL.Statutory_Get_Various_Fields_By_Param(accessTokenDB, dict);

            if (datatable.Rows.Count != 0)
            {
                ddlCompanyAndIncomeTax.DataTextField = "FormE_CompName";
                ddlCompanyAndIncomeTax.DataValueField = "DataValueField";
                ddlCompanyAndIncomeTax.DataSource = datatable;
                ddlCompanyAndIncomeTax.DataBind();
            }

            if (datatable.Rows.Count != 1)
            {
                ddlCompanyAndIncomeTax.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
            
        }

        /// <summary>
        /// Calls LoadData before running the report, because LoadData sets companyName, which is
        /// passed in here. The template comes from GetGenerateFilename, which follows the checked
        /// report button.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            #region Template Path
            
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

            string filePath = this.GetGenerateFilename;

            #endregion

            using FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport();
            DataSet dataSet = this.LoadData();

            xls.Open(MapPath(filePath));

            fr.AddTable(dataSet);

            fr.SetValue("PrintDate", System.DateTime.Now.ToString("dd/MM/yyyy"));

            fr.SetValue("UserID", EPayrollSession.sUserId);
            fr.SetValue("Cycle", LoginSession.Cycle);
            fr.SetValue("CompanyName", this.companyName);
            fr.SetValue("Period", LoginSession.Period);
            // FromPeriod here is the year followed by "01", while LoadData sends the service the
            // year followed by "00".
            fr.SetValue("FromPeriod", LoginSession.Year + "01");
            fr.SetValue("ToPeriod", LoginSession.Period);
            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
            fr.SetValue("Month", CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(int.Parse(LoginSession.Month)).ToUpper());
            int year;
            year = int.Parse(LoginSession.Year);
            int month;
            month = int.Parse(LoginSession.Month);
            // AdvMonth is the month after the login month. Adding one month to the first of
            // December gives January, so December shows JANUARY. Month names come from the current
            // culture in upper case.
            DateTime dt = new DateTime(year, month, 1);
            dt = dt.AddMonths(1);
            month = dt.Month;
            fr.SetValue("AdvMonth", CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month).ToUpper());

            fr.Run(xls);
            
            return xls;
        }

        /// <summary>
        /// Sends the account's company code and income tax number, the employee range, sort order,
        /// period bounds and whole-year dates to the report service. The call depends on the
        /// checked button, and LoadData returns null when none is checked.
        /// </summary>
        private DataSet LoadData()
        {
            var dict = new Dictionary<string, object>();

            dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            dict.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dict.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            dict.Add("COMPANYCODE", ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0].ToString());
            dict.Add("ER_INCO_NO", ddlCompanyAndIncomeTax.SelectedValue.Split('|')[3].ToString());
            dict.Add("EmpFrom", ddlEmpFrom.SelectedValue.ToString().Trim());
            dict.Add("EmpTo", ddlEmpTo.SelectedValue.ToString().Trim());
            dict.Add("Period", LoginSession.Period);
            dict.Add("SortBy", ddlSortBy.SelectedValue);
            dict.Add("PrintDate", System.DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));

            dict.Add("FromPeriod", LoginSession.Year + "00");
            dict.Add("ToPeriod", LoginSession.Period);
            dict.Add("Year", LoginSession.Year);
            int year = int.Parse(LoginSession.Year);
            int month = int.Parse("01");
            dict.Add("StartDate", new DateTime(year, month, 1));
            month = int.Parse("12");
            // December 1 of Y plus one month, minus one day, gives December 31 of Y, so StartDate
            // and EndDate cover the login year.
            dict.Add("EndDate", new DateTime(year, month, 1).AddMonths(1).AddDays(-1));



            IReportBAL operation = new ReportBALClient();
            AccessTokenDB accessTokenDB = GetAccessTokenDB();

            if (rdbtnSummary.Checked)
            {
                return operation.GetIncomeTaxSummary(out companyName, dict, accessTokenDB);
            }
            else if (rdbtnTaxCalculation.Checked)
            {
                return operation.GetIncomeTaxCalculation(dict, accessTokenDB);
            }
            else if (rdbtnDetailComputation.Checked)
            {
                return operation.GetIncomeTaxDetailCalculation(dict, accessTokenDB);
            }
            else if (rdbtnHistory.Checked)
            {
                companyName = ddlCompanyAndIncomeTax.SelectedValue.Split('|')[1].ToString().Trim();
                return operation.GetIncomeTaxHistory(dict, accessTokenDB);
            }
            else
                return null;
        }

        /// <summary>
        /// Renders the workbook into memory and sends it as an attachment named by GetFileName.
        /// Response.End stops the request after the write.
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
                            // PDF export maps standard fonts through FlexCel's
                            // ReplaceStandardFonts setting, and only the first sheet is exported.
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;

                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + this.GetFileName(reportFormat));
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        };
                        break;
                    case ReportFormat.Excel:

                        // Row heights across the workbook are autofitted before saving, with an
                        // adjustment of 1.
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));

                        xls.Save(ms);

                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + this.GetFileName(reportFormat));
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
        /// Picks the template from the checked button. For calculation and detail computation the
        /// login year chooses the file: years after 2018 use the Above2018 templates, and 2018 or
        /// earlier use the plain ones. It returns an empty string when no button is checked.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                int YEAR;
                YEAR = Convert.ToInt16(LoginSession.Year);

                if (rdbtnSummary.Checked)
                {
                    return "Templates/IncomeTaxSummary.xlsx";
                }
                else if (rdbtnTaxCalculation.Checked)
                {
                    if (YEAR > 2018)
                    {
                        return "Templates/IncomeTaxCalculationAbove2018.xlsx";
                    }
                    else
                    {
                        return "Templates/IncomeTaxCalculation.xlsx";
                    }
                }
                else if (rdbtnDetailComputation.Checked)
                {
                    if (YEAR > 2018)
                    {
                        return "Templates/IncomeTaxDetailComputationAbove2018.xlsx";
                    }
                    else
                    {
                        return "Templates/IncomeTaxDetailComputation.xlsx";

                    }
                }
                else if (rdbtnHistory.Checked)
                    return "Templates/IncomeTaxHistory.xlsx";
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Base name follows the checked button, with an extension added for the format; with no
        /// button checked the result is only ".pdf" or ".xlsx".
        /// </summary>
        private string GetFileName(ReportFormat reportFormat)
        {
            string fileName = string.Empty;
            if (rdbtnSummary.Checked)
            {
                fileName = "IncomeTaxSummary";
            }
            else if (rdbtnTaxCalculation.Checked)
            {
                fileName = "IncomeTaxCalculation";
            }
            else if (rdbtnDetailComputation.Checked)
            {
                fileName = "IncomeTaxDetailComputation";
            }
            else if (rdbtnHistory.Checked)
            {
                fileName = "IncomeTaxHistory";
            }

            switch (reportFormat)
            {
                case ReportFormat.PDF:
                    fileName += ".pdf";
                    break;
                case ReportFormat.Excel:
                    fileName += ".xlsx";
                    break;
            }

            return fileName;
        }
        /// <summary>
        /// Fills the From and To employee lists with employees of the selected income tax account
        /// whose periods fall between the first period of the login year and the login period. It
        /// then selects the first and last entries so the whole range is chosen by default.
        /// </summary>
        private void ddlEmp_DataBind()
        {
            IEmployeeBAL employeeBAL = new EmployeeBALClient();

            LoginToken dataToken = Session["LoginToken"] as LoginToken;
            Period period = new Period();

            period.Value = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            if (dataToken != null)
            {
                this.sPeriod = dataToken.Period;
                year = dataToken.Year.ToInt();
            }

            Query query = new Query()  
            {
                UQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }),
                XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery,
                WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde,
            };
             
            this.StartPeriod = year + "01";
            // Period filter text, for example "BETWEEN 'Y01' AND '<login period>'".
            query.PeriodIn = "BETWEEN '" + this.StartPeriod + "' AND '" + this.sPeriod + "'";
            // With the placeholder selected no income tax number is sent. Otherwise the fourth
            // '|'-separated part of the selected value is used.
            if (ddlCompanyAndIncomeTax.SelectedItem.Text == "-PLEASE SELECT-")
            {
                query.IncomeTaxNo = "";
            }
            else
            {
                query.IncomeTaxNo = ddlCompanyAndIncomeTax.SelectedValue.Split('|')[3].ToString();
            }

            AccessToken accessToken = GetAccessToken();
            DataTable dt = new DataTable();
            dt = employeeBAL.LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(query, accessToken).ToTable();

            if (dt.Rows.Count > 0)
            {
                // The first two columns are renamed by position, so the service must return
                // employee number then name in that order.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";

                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                // Each list gets its own ListItem objects, because a ListItem carries its own
                // Selected state and sharing one would tie the two selections together.
                List<ListItem> listFrom = new List<ListItem>();
                List<ListItem> listTo = new List<ListItem>();

                foreach (DataRowView dr in dt.DefaultView)
                {
                    listFrom.Add(new ListItem(dr["EMP_NAME"].ToString().Trim(), dr["EMP_NO"].ToString().Trim()));
                    listTo.Add(new ListItem(dr["EMP_NAME"].ToString().Trim(), dr["EMP_NO"].ToString().Trim()));
                }

                ddlEmpFrom.Items.Clear();
                ddlEmpTo.Items.Clear();

                ddlEmpFrom.Items.AddRange(listFrom.ToArray());
                ddlEmpTo.Items.AddRange(listTo.ToArray());

                // The From list is also kept in session under PayHisEmployeeList.
                if (listFrom.Count > 0)
                    Session["PayHisEmployeeList"] = listFrom;
            }

            if (ddlEmpFrom.Items.Count > 0)
            {
                ddlEmpFrom.SelectedIndex = 0;
                ddlEmpTo.SelectedIndex = ddlEmpTo.Items.Count - 1;
            }
            else
            {
                // With no employees, each list gets one blank item, so both selections are empty
                // strings.
                ddlEmpFrom.Items.Insert(0, new ListItem("", ""));
                ddlEmpTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Only the PDF button consults this: the summary report is refused for PDF with a warning,
        /// and every other choice passes.
        /// </summary>
        private bool Check()
        {
            bool status = true;

            if (rdbtnSummary.Checked)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "This report only support for Excel Format.");
                status = false;
            }

            return status;
        }
        #endregion

        /// <summary>
        /// Rebinds the employee lists so they match the newly chosen income tax account.
        /// </summary>
        protected void ddlCompanyAndIncomeTax_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlEmp_DataBind();
        }
    }
}
