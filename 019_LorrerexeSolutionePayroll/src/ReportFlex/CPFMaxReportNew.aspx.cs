/*
 * Builds the newer CPF max report from a CPFMaxItem criteria object that it reads from session on
 * the first load. The load fetches a "Result" table through PayrollRunAdapter. It then opens one
 * of the sort-order templates when Result has rows, or a no-data template when it does not, fills
 * it with FlexCelReport, shows it in the viewer and stores it in Session["CPFMax_Report"]. Export
 * postbacks stream that stored workbook as Excel or PDF without touching the criteria. Any failure
 * during the build is shown in labMessage instead of the viewer.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class CPFMaxReportNew : EPayrollBasePage
    {

        /// <summary>
        /// Assigned only on the first load. On postbacks it stays null, so FilePath and the report
        /// builders can only be used during that first request.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.Adapter.CPFMaxItem CPFMaxItem;

        public enum ReportFormat { Excel = 1, PDF = 2 };

        /// <summary>
        /// IsSortBy "EMPNO" selects the employee-number template. Any other value, null included,
        /// selects the employee-name template.
        /// </summary>
        public string FilePath
        {
            get
            {
                if(CPFMaxItem.IsSortBy == "EMPNO")
                {
                    return "Template/CPFMaxReportDetailNew_EMP_NO.xls";
                }
                else
                {
                    return "Template/CPFMaxReportDetailNew_EMP_NAME.xls";
                }
            }
        }

        /// <summary>
        /// Used when the Result table is missing or has no rows.
        /// </summary>
        public string FilePathNoRecord
        {
            get
            {
                return "Template/CPFMaxReportDetailNew_NoData.xls";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                CPFMaxItem = Session["CPFMaxItem"] as Lorrerex.eSolution.ePayroll.Adapter.CPFMaxItem;

                #region Load report into flexcelViewer (Generate report)

                // Any exception from building the report, including a missing CPFMaxItem in
                // session, is shown as text in labMessage and the viewer is hidden.
                try
                {
                    FlexCel.Core.ExcelFile xls = CreateReport_Armand();
                    if (xls != null)
                    {
                        Session["CPFMax_Report"] = xls;
                        xls.ActiveSheet = 1; //set the sheet tab that will be shown in html mode to sheet 1.
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }
                catch (Exception ex)
                {
                    labMessage.Visible = true;
                    labMessage.Text = ex.Message;
                    FlexCelAspViewer1.Visible = false;
                }

                #endregion Load report into flexcelViewer (Generate report)
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Works the same way as the builder used on first load, but it opens the page connection
        /// first and gets its data from CPFMaxAdapterNew through LoadData.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            this.OpenDB();

            DataSet tbl = LoadData();

            XlsFile xls = new XlsFile(true);

            // The template is chosen by whether data exists. A null or empty Result table opens
            // the no-data layout.
            if (tbl.Tables["Result"] != null && tbl.Tables["Result"].Rows.Count > 0)
                xls.Open(MapPath(FilePath));
            else
                xls.Open(MapPath(FilePathNoRecord));

            using (FlexCelReport fr = new FlexCelReport())
            {
                fr.AddTable(tbl);

                fr.SetValue("CompanyName", GetCompanyName());

                fr.SetValue("Period", GetMonth(CPFMaxItem.Month) + " " + CPFMaxItem.Year);
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                fr.SetValue("UserId", CPFMaxItem.UserID);

                // Paging is passed as "1" or "0", taken from IsPageBreak.
                if (CPFMaxItem.IsPageBreak)
                    fr.SetValue("Paging", "1");
                else
                    fr.SetValue("Paging", "0");

                fr.Run(xls);

                this.CloseDB();
                
                return xls;

            }

        }

        /// <summary>
        /// ReportType "S" asks for the summary data set. Any other value, null included, asks for
        /// the detail data set.
        /// </summary>
        private DataSet LoadData()
        {
            CPFMaxAdapterNew adpCPFMax = new CPFMaxAdapterNew();

            if (CPFMaxItem.ReportType == "S")
            {
                return adpCPFMax.GetCPFMaxReportSummary(DbConn, CPFMaxItem);
            }
            else
            {
                return adpCPFMax.GetCPFMaxReportDetail(DbConn, CPFMaxItem);
            }
        }

        /// <summary>
        /// Called from Page_Load. Data is fetched first over the adapter's own connection, and the
        /// page connection is opened only for the company name.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport_Armand()
        {
            DataSet tbl = LoadData_Armand();

            XlsFile xls = new XlsFile(true);

            if (tbl.Tables["Result"] != null && tbl.Tables["Result"].Rows.Count > 0)
                xls.Open(MapPath(FilePath));
            else
                xls.Open(MapPath(FilePathNoRecord));

            using (FlexCelReport fr = new FlexCelReport())
            {
                fr.AddTable(tbl);

                // Must come before GetCompanyName, because this class's GetCompanyName uses DbConn
                // without opening it.
                this.OpenDB();
                fr.SetValue("CompanyName", GetCompanyName());

                fr.SetValue("Period", GetMonth(CPFMaxItem.Month) + " " + CPFMaxItem.Year);
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                fr.SetValue("UserId", CPFMaxItem.UserID);

                if (CPFMaxItem.IsPageBreak)
                    fr.SetValue("Paging", "1");
                else
                    fr.SetValue("Paging", "0");

                fr.Run(xls);

                this.CloseDB();
                
                return xls;
            }
        }
        
        /// <summary>
        /// Opens a PayrollRunAdapter connection of its own, calls the summary query when ReportType
        /// is "S" and the detail query otherwise, then closes that connection. IsHideWage "Q" sets
        /// the hide-wage flag, and any other value leaves it false. The table returned is wrapped
        /// in a new DataSet.
        /// </summary>
        private DataSet LoadData_Armand()
        {
            PayrollRunAdapter payrollRunAdp = new PayrollRunAdapter();
            payrollRunAdp.OpenDB();

            System.Data.DataTable result;

            bool blnHideWage = false;
            if (CPFMaxItem.IsHideWage == "Q")
            {
                blnHideWage = true;
            }

            if (CPFMaxItem.ReportType == "S")
                result = payrollRunAdp.GetCPFMaxSummaryReport(CPFMaxItem.EmpList, CPFMaxItem.FromPeriod, CPFMaxItem.ToPeriod, CPFMaxItem.Year, CPFMaxItem.LoginCycle, CPFMaxItem.Country, blnHideWage, CPFMaxItem.IsOnlyCPFValriance, true);
            else
                result = payrollRunAdp.GetCPFMaxReport(CPFMaxItem.EmpList, CPFMaxItem.FromPeriod, CPFMaxItem.ToPeriod, CPFMaxItem.Year, CPFMaxItem.LoginCycle, CPFMaxItem.Country, blnHideWage, CPFMaxItem.IsOnlyCPFValriance, true);

            payrollRunAdp.CloseDB();

            // The name must be "Result", because the template choice and the no-data check look
            // the table up by that name.
            result.TableName = "Result";
            
            System.Data.DataSet tbl = new System.Data.DataSet();
            tbl.Tables.Add(result);

            return tbl;
        }


        /// <summary>
        /// Same streaming as the Excel and PDF branches in CPFMaxReport. No PDF page size is set
        /// here, so the PDF export uses its default.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = Session["CPFMax_Report"] as ExcelFile;

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:

                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(stream);

                            stream.Position = 0;

                            Response.Clear();

                            Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = @"application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());

                            Response.Flush();
                            Response.End();

                            break;
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                pdfExport.FontMapping = TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1; //set the sheet that will be exported
                                pdfExport.Workbook = xls;

                                // Once created, you must call BeginExport.
                                pdfExport.BeginExport(stream);
                                pdfExport.ExportSheet(); // This exports the active sheet
                                pdfExport.EndExport();

                                stream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = @"application/pdf";
                                Response.BinaryWrite(stream.ToArray());

                                Response.Flush();
                                Response.End();
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Requires DbConn to be open already. It loads the company profile into "CompanyTable" and
        /// returns the trimmed COMPANY value of the first row, or "" when the adapter reports
        /// failure.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter adpCompanyname = new CompanynameAdapter();
            string Companyname = string.Empty;
            bool comapnyinfo = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (comapnyinfo == false)
                return "";
            DataRow comRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            Companyname = comRow["COMPANY"].ToString().Trim();

            return Companyname;
        }

        /// <summary>
        /// Maps "1" through "12" to English month names, for example "12" to "December". Other
        /// numbers give "", and non-numeric text makes int.Parse throw.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            int month = int.Parse(sMonth);
            switch (month)
            {
                case 1:
                    sMonth = "January";
                    break;
                case 2:
                    sMonth = "February";
                    break;
                case 3:
                    sMonth = "March";
                    break;
                case 4:
                    sMonth = "April";
                    break;
                case 5:
                    sMonth = "May";
                    break;
                case 6:
                    sMonth = "June";
                    break;
                case 7:
                    sMonth = "July";
                    break;
                case 8:
                    sMonth = "August";
                    break;
                case 9:
                    sMonth = "September";
                    break;
                case 10:
                    sMonth = "October";
                    break;
                case 11:
                    sMonth = "November";
                    break;
                case 12:
                    sMonth = "December";
                    break;
                default:
                    sMonth = "";
                    break;

            }
            return sMonth;
        }



    }
}
