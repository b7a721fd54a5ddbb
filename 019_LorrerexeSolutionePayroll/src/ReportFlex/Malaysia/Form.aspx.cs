/*
 * Builds a downloadable CP39 form for a chosen company income tax account, as a PDF or an Excel
 * file. On first load the account list is bound and the company's forwarding address is read into
 * four text boxes; changing the account reloads that address. Each export button first saves the
 * typed address (insert or update keyed by company code), then CreateReport fills a FlexCel
 * template and ExportReport streams it and ends the response. The account dropdown value is a
 * '|'-separated string: part 0 is the company code, part 1 the company name and part 3 the income
 * tax number. The page field is written by LoadData and read later in the same CreateReport call.
 */
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class CP39Form : EPayrollBasePage
    {
        /// <summary>
        /// Only PDF has its own branch in ExportReport; Excel, and any other value, falls to the
        /// default branch that saves an xlsx workbook.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Set through the out parameter of GetCP39Form in LoadData and passed to the template as
        /// "Page". CreateReport calls LoadData before SetValue("Page"), so the value is current
        /// when it is read.
        /// </summary>
        private int page;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblErrUserProfileSetup;
        protected System.Web.UI.WebControls.Label lblMsgUserProfileSetup;
        protected System.Web.UI.WebControls.Label labCompanyAndIncomeTax;
        protected System.Web.UI.WebControls.DropDownList ddlCompanyAndIncomeTax;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndIncomeTax;
        protected System.Web.UI.WebControls.TextBox txtChequeNo;
        protected System.Web.UI.WebControls.TextBox txtChequeDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.TextBox txtBankBranch;
        protected System.Web.UI.WebControls.TextBox txtForwardAdd1;
        protected System.Web.UI.WebControls.TextBox txtForwardAdd2;
        protected System.Web.UI.WebControls.TextBox txtForwardAdd3;
        protected System.Web.UI.WebControls.TextBox txtForwardAdd4;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected System.Web.UI.WebControls.Button btnPDF;
        protected System.Web.UI.WebControls.Button btnExcel;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        /// <summary>
        /// Relative path, resolved against the site with MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename { get { return "Templates/CP39Form.xlsx"; } }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so text the user typed into the address boxes is not
            // overwritten by a database read on postbacks.
            if (!IsPostBack)
            {
              
                labCompanyAndIncomeTax.Text = "Income Tax Account No.";
                rfvCompanyAndIncomeTax.Text = "Choose Account No.";
                ddlCompanyAndIncomeTax_DataBind();
                // When "-SELECT-" is the selected item, SelectedValue is empty; Split then returns
                // one empty element, so [0] does not throw and the lookup runs with an empty code.
                PopulateForwardingAddress(ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0]);

            }
        }
        /// <summary>
        /// Reports whether the PAYPARA query for this company returned at least one row. It reads
        /// DbConn.dbDataSet after CloseDB, so it relies on the filled table still being held in
        /// that dataset.
        /// </summary>
        private bool IsForwadingAddressExists(string sCompanyCode)
        {
            OpenDB();

            CompanyAdapter companyAdapter = new CompanyAdapter();
            Dictionary<string, object> dicV = new Dictionary<string, object>();
            dicV.Add("COMPANY", sCompanyCode);
            companyAdapter.OpenTablePaypara(ref DbConn, "PAYPARA", dicV, true);
            CloseDB();

            if (DbConn.dbDataSet.Tables.Contains("PAYPARA") && DbConn.dbDataSet.Tables["PAYPARA"] != null && DbConn.dbDataSet.Tables["PAYPARA"].Rows.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Copies ADDR1 to ADDR4 from the first PAYPARA row into the text boxes. When no row comes
        /// back, the boxes are not cleared and keep whatever text they already had.
        /// </summary>
        private void PopulateForwardingAddress(string sCompanyCode)
        {
            OpenDB();

            CompanyAdapter companyAdapter = new CompanyAdapter();
            Dictionary<string, object> dicV = new Dictionary<string, object>();
            dicV.Add("COMPANY", sCompanyCode);

            companyAdapter.OpenTablePaypara(ref DbConn, "PAYPARA", dicV, false);
            if (DbConn.dbDataSet.Tables.Contains("PAYPARA") && DbConn.dbDataSet.Tables["PAYPARA"] != null && DbConn.dbDataSet.Tables["PAYPARA"].Rows.Count > 0)
            {
                
                    // A DBNull column becomes an empty string; any other value is converted to
                    // text and trimmed.
                    txtForwardAdd1.Text = DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR1"] is DBNull ? "" : DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR1"].ToString().Trim();
                    txtForwardAdd2.Text = DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR2"] is DBNull ? "" : DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR2"].ToString().Trim();
                    txtForwardAdd3.Text = DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR3"] is DBNull ? "" : DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR3"].ToString().Trim();
                    txtForwardAdd4.Text = DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR4"] is DBNull ? "" : DbConn.dbDataSet.Tables["PAYPARA"].Rows[0]["ADDR4"].ToString().Trim();                                    
            }
            CloseDB();
        }
        /// <summary>
        /// All five keys, including COMPANY, go into one dictionary used as the column values of
        /// the new row.
        /// </summary>
        private void InsertForwardingAddress(string addr1, string addr2, string addr3, string addr4, string companyCode)
        {
            OpenDB();

            CompanyAdapter companyAdapter = new CompanyAdapter();
            Dictionary<string, object> dicV = new Dictionary<string, object>();
            dicV.Add("ADDR1", addr1);
            dicV.Add("ADDR2", addr2);
            dicV.Add("ADDR3", addr3);
            dicV.Add("ADDR4", addr4);
            dicV.Add("COMPANY", companyCode);
            companyAdapter.InsertPaypara(ref DbConn, false, dicV);
            CloseDB();
        }
        /// <summary>
        /// dicV holds the columns to change and dicW the condition, so only the row for this
        /// company code is updated.
        /// </summary>
        private void UpdateForwardingAddress(string addr1, string addr2, string addr3, string addr4, string companyCode)
        {
            OpenDB();

            CompanyAdapter companyAdapter = new CompanyAdapter();
            Dictionary<string, object> dicV = new Dictionary<string, object>();
            dicV.Add("ADDR1", addr1);
            dicV.Add("ADDR2", addr2);
            dicV.Add("ADDR3", addr3);
            dicV.Add("ADDR4", addr4);
            Dictionary<string, object> dicW = new Dictionary<string, object>();
            dicW.Add("COMPANY", companyCode);
            companyAdapter.UpdatePaypara(ref DbConn, false, dicV, dicW);
            CloseDB();
        }
        /// <summary>
        /// Does nothing while no account is selected. Otherwise, for example, a company with no
        /// PAYPARA row gets a new row, and a company that has one gets its four address columns
        /// overwritten.
        /// </summary>
        private void InsertOrUpdateForwardingAddress()
        {
            if (ddlCompanyAndIncomeTax.SelectedValue != string.Empty)
            {
                if (!IsForwadingAddressExists(ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0]))
                    InsertForwardingAddress(txtForwardAdd1.Text, txtForwardAdd2.Text, txtForwardAdd3.Text, txtForwardAdd4.Text, ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0]);
                else
                    UpdateForwardingAddress(txtForwardAdd1.Text, txtForwardAdd2.Text, txtForwardAdd3.Text, txtForwardAdd4.Text, ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0]);
            }
        }

        /// <summary>
        /// The address is saved before export, but CreateReport reads the text boxes directly, so
        /// the output holds the typed address whether or not the save found an existing row.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            InsertOrUpdateForwardingAddress();
            ExportReport(ReportFormat.PDF);
        }
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            InsertOrUpdateForwardingAddress();
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Refreshes the address boxes for the newly selected company, using part 0 of its value.
        /// </summary>
        protected void ddlCompanyAndIncomeTax_SelectedIndexChanged(object sender, EventArgs e)
        {
            PopulateForwardingAddress(ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0]);            
        }

        /// <summary>
        /// Fills the account dropdown from the statutory service, filtered by the session country
        /// and a query made from the session query, the user query and the wage-hiding clause. The
        /// display text is FormE_CompName and the value is the '|'-separated DataValueField that
        /// the rest of the page splits.
        /// </summary>
        private void ddlCompanyAndIncomeTax_DataBind()
        {
            AccessTokenDB accesstokendb = GetAccessTokenDB();
            Dictionary<string, object> dicParameters = new Dictionary<string, object>();
            dicParameters.Add("Country", EPayrollSession.Country);
            dicParameters.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            StatutoryService.IStatutoryBAL StatutoryorygB = new StatutoryService.StatutoryBALClient();
            DataTable CC_InformationTable = StatutoryorygB.Statutory_Get_Various_Fields_By_Param(accesstokendb, dicParameters);
            if (CC_InformationTable.Rows.Count != 0)
            {
                ddlCompanyAndIncomeTax.DataTextField = "FormE_CompName";
                ddlCompanyAndIncomeTax.DataValueField = "DataValueField";
                ddlCompanyAndIncomeTax.DataSource = CC_InformationTable;
                ddlCompanyAndIncomeTax.DataBind();
            }
            // A placeholder is added unless exactly one account came back. With one account it
            // stays preselected; with none, the placeholder is the only item.
            if (CC_InformationTable.Rows.Count != 1)
            {
                ddlCompanyAndIncomeTax.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-SELECT-", string.Empty));
            }

        }
        /// <summary>
        /// Opens the template, adds every table from LoadData, sets the scalar values and runs the
        /// report into the workbook. The year is the first four characters of LoginSession.Period
        /// and the month the next two.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xlsFile = new XlsFile(true);
            string reportTemplatePath = GetGenerateFilename;

            using (FlexCelReport flexCelReport = new FlexCelReport())
            {
                DataSet myData = LoadData();
                xlsFile.Open(MapPath(reportTemplatePath));

                flexCelReport.AddTable(myData);
                string month = LoginSession.Period.Substring(4, 2);
                string year = LoginSession.Period.Substring(0, 4);


                Dictionary<string, object> SClassification = new Dictionary<string, object>();
                SClassification.Add("TransType", "FORM_E");
                SClassification.Add("COMPANYCODE", this.ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0].ToString());
                StatutoryService.IStatutoryBAL SActC = new StatutoryService.StatutoryBALClient();
                AccessTokenDB accesstokendb = GetAccessTokenDB();
                // The "Rujukan" value is the TRANSVALUE of the first FORM_E record for this
                // company, or empty when there is none.
                var sDataset = SActC.GetByTransType(accesstokendb, SClassification);

                flexCelReport.SetValue("CompanyName", ddlCompanyAndIncomeTax.SelectedValue.Split('|')[1].ToString());
                flexCelReport.SetValue("Rujukan", sDataset.Count > 0 ? sDataset[0].TRANSVALUE : string.Empty);
                flexCelReport.SetValue("Cheque", txtChequeNo.Text.Trim());
                flexCelReport.SetValue("BankBranch", txtBankBranch.Text.Trim());
                flexCelReport.SetValue("ChequeDate", txtChequeDate.Text.Trim());
                flexCelReport.SetValue("ForwardAdd1", txtForwardAdd1.Text.Trim());
                flexCelReport.SetValue("ForwardAdd2", txtForwardAdd2.Text.Trim());
                flexCelReport.SetValue("ForwardAdd3", txtForwardAdd3.Text.Trim());
                flexCelReport.SetValue("ForwardAdd4", txtForwardAdd4.Text.Trim());
                flexCelReport.SetValue("Page", page);
                flexCelReport.SetValue("Month", MonthsNameInMalaysia(month));
                flexCelReport.SetValue("Year", year);
                // Totals come from the last row of the Main table. An empty Main table gives index
                // -1, and the row access throws before anything is exported.
                flexCelReport.SetValue("JumlahPCB", Double.Parse(myData.Tables["Main"].Rows[myData.Tables["Main"].Rows.Count - 1]["SubPCB"].ToString()));
                flexCelReport.SetValue("JumlahCP38", Double.Parse(myData.Tables["Main"].Rows[myData.Tables["Main"].Rows.Count - 1]["SubCP38"].ToString()));
                flexCelReport.SetValue("GrandJumlah", Double.Parse(myData.Tables["Main"].Rows[myData.Tables["Main"].Rows.Count - 1]["GrandJumlah"].ToString()));
                // Counts Report rows whose PCB is not zero. For example, PCB values 120, 0 and 45
                // give 2. Every PCB cell must parse as a double, or Double.Parse throws.
                flexCelReport.SetValue("PCBCount", myData.Tables["Report"].AsEnumerable().Where(x => !(Double.Parse(x["PCB"].ToString()) == 0)).ToList().Count);
                flexCelReport.SetValue("CP38Count", myData.Tables["Report"].AsEnumerable().Where(x => !(Double.Parse(x["CP38"].ToString()) == 0)).ToList().Count);
                // Run fills xlsFile in place. The workbook is returned after the FlexCelReport
                // object is disposed and stays usable for export.
                flexCelReport.Run(xlsFile);
                return xlsFile;
            }
        }
        /// <summary>
        /// Builds the filter for GetCP39Form: the current payroll month bounds, the full calendar
        /// year of LoginSession.Year, the sort order and the selected company and tax number.
        /// </summary>
        private DataSet LoadData()
        {
            int iYearValue = int.Parse(LoginSession.Period.Substring(0, 4));
            int iMonthValue = int.Parse(LoginSession.Period.Substring(4, 2));
            // DaysInMonth gives the true last day, so February ends on 28 or 29 depending on the
            // year.
            int iDaysInMonth = DateTime.DaysInMonth(iYearValue, iMonthValue);
            Dictionary<string, object> dicFilter = new Dictionary<string, object>();
            dicFilter.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            // The session token is read with "as"; if it is missing or of another type the cast
            // yields null, and the property access throws.
            dicFilter.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dicFilter.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            dicFilter.Add("Period", LoginSession.Period);
            // Month and day are not zero-padded, so month 3 produces "Y-3-01" and "Y-3-31" for
            // year Y.
            dicFilter.Add("Start", iYearValue.ToString() + "-" + iMonthValue.ToString() + "-" + "01");
            dicFilter.Add("End", iYearValue.ToString() + "-" + iMonthValue.ToString() + "-" + iDaysInMonth.ToString());
            dicFilter.Add("SortBy", ddlSortBy.SelectedValue);          
            dicFilter.Add("COMPANYCODE", ddlCompanyAndIncomeTax.SelectedValue.Split('|')[0].ToString());
            // Requires the dropdown value to have at least four '|' parts; part 3 is sent as the
            // employer income tax number.
            dicFilter.Add("ER_INCO_NO", ddlCompanyAndIncomeTax.SelectedValue.Split('|')[3].ToString());

            dicFilter.Add("Year", LoginSession.Year);
            dicFilter.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            // The last day of the year is found by taking the first of December, adding one month
            // and subtracting one day, which gives 31 December.
            dicFilter.Add("EndDate", (new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1)).AddMonths(1).AddDays(-1));

            ReportService.IReportBAL rbo = new ReportService.ReportBALClient();
            AccessTokenDB accesstokendb = GetAccessTokenDB();
            // Besides the returned data set, the service passes the page count back through the
            // out parameter into the page field.
            return rbo.GetCP39Form(out page, dicFilter, accesstokendb);
        }

        /// <summary>
        /// Export Report with exporting Formate
        /// </summary>
        /// <param name="reportFormat">Export Formate - PDF/Excel</param>
        public void ExportReport(ReportFormat reportFormat)
        {
            // The workbook is fully built before the output branch is chosen, so both formats come
            // from the same filled template.
            ExcelFile xls = CreateReport();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                        {
                            // Sets the first sheet as active so that ExportSheet renders only that
                            // sheet into the PDF.
                            xls.ActiveSheet = 1;
                            pdfExport.Workbook = xls;
                            pdfExport.BeginExport(memoryStream);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();
                            memoryStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CP39Form.pdf");
                            Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(memoryStream.ToArray());
                            // The hidden TokenValue field is echoed back in a cookie named
                            // fileDownloadToken along with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End stops processing the page by throwing
                            // ThreadAbortException. The using blocks still dispose the exporter
                            // and the stream as it unwinds, and the break is not reached.
                            Response.End();
                        }
                        break;
                    // Saves the workbook in its native xlsx form and sends it with the same
                    // headers, cookie and ending as the PDF branch.
                    default:
                        xls.Save(memoryStream);
                        memoryStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=CP39Form.xlsx");
                        Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(memoryStream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                        break;
                }
            }
        }

    }
}
