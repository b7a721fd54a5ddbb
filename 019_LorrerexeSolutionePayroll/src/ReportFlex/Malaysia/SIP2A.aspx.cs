/*
 * Builds an SIP statutory report for the chosen company and login period and sends it to the
 * browser as an Excel or PDF download. On first load the company list is filled from the statutory
 * service, and each drop-down gets a blank placeholder where needed. Both export buttons go
 * through ExportReport, which calls CreateReport. CreateReport picks a template by SIP type and
 * calls LoadData. LoadData sets the companyName and page fields through the report service's out
 * parameters, and CreateReport then passes them to the template, so LoadData must run first.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.IO;
using FlexCel.Core;
using System.Data;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.ReportService;



namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class SIP2A : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Filled by LoadData from the report service's out parameter and read by CreateReport
        /// right after. It holds nothing useful before LoadData runs in the same request.
        /// </summary>
        private string companyName;
        /// <summary>
        /// Filled by LoadData through an out parameter alongside companyName, then passed to the
        /// template as the Page value.
        /// </summary>
        private int page;
        #region Custom Methods

        /// <summary>
        /// Chooses the branch in ExportReport. A value outside Excel and PDF falls to the default
        /// case and writes nothing.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        };

        #endregion

        #region "Page Load Event"

        protected void Page_Load(object sender, EventArgs e)
        {
            // The lists are bound only on the first request; on postbacks the controls keep their
            // items and the user's selection.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "Company Name";
                rfvCompany.Text = "Choose Company Name.";
                ddlCompany_DataBind();
                // The placeholder goes in at index 0, ahead of the items the markup declares. Its
                // empty value is what lets rfvSIP report a missing choice.
                ddlSIP.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
                rfvSIP.Text = "Choose SIP Type.";
            }
        }

        #endregion

        #region "Event"

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region "DataBind DDL"

        /// <summary>
        /// Fetches companies for the session country, filtered by the session query plus user and
        /// wage conditions. Each item shows the CSocsoNo_CompName column and carries the
        /// DataValueField column as its value, which LoadData later splits on '|'.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB acc = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery() + Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage());

            //Statutory
            Lorrerex.eSolution.ePayroll.StatutoryService.IStatutoryBAL adp = new Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient();
            DataTable dt = adp.Statutory_Get_Various_Fields_By_Param(acc, param);

            // With no rows, binding is skipped and the list ends up holding only the placeholder
            // added below.
            if (dt.Rows.Count != 0)
            {
                ddlCompany.DataTextField = "CSocsoNo_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }
            // The placeholder is added unless exactly one company came back. With one row, that
            // company stays selected. With zero rows, only the empty placeholder remains and
            // rfvCompany blocks submission.
            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        #endregion

        #region Export & Create Report
        /// <summary>
        /// Opens the template for the selected SIP type, loads the data, and runs the FlexCel
        /// report over it. The filled workbook is returned for ExportReport to save or render.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile aExcelFile = new XlsFile(true);

            // Convert.ToInt16 throws on the empty placeholder value, so this relies on rfvSIP
            // having passed. A value of 1 selects SIP2, and any other number selects SIP2A.
            string strGenerateFilename = GetGenerateFilename(Convert.ToInt16(ddlSIP.SelectedValue)); 
            using (FlexCelReport fr = new FlexCelReport())
            {
                // Must run before the SetValue calls below, because it sets companyName and page.
                DataSet data = LoadData();
                aExcelFile.Open(MapPath(strGenerateFilename));
                fr.AddTable(data);

                // Each PrintDate tag receives one character of today's date in dd/MM/yyyy form.
                // PrintDate7 and 6 get the day digits, 5 and 4 the month, and 3 to 0 the four year
                // digits. Indexes 2 and 5 hold the separators and are skipped.
                fr.SetValue("PrintDate7", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(0, 1));
                fr.SetValue("PrintDate6", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(1, 1));
                fr.SetValue("PrintDate5", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(3, 1));
                fr.SetValue("PrintDate4", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(4, 1));
                fr.SetValue("PrintDate3", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(6, 1));
                fr.SetValue("PrintDate2", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(7, 1));
                fr.SetValue("PrintDate1", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(8, 1));
                fr.SetValue("PrintDate0", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(9, 1));

                fr.SetValue("CompanyName", companyName);
                fr.SetValue("Page", page);

                fr.Run(aExcelFile);

                return aExcelFile;
            }
        }

        /// <summary>
        /// Reads LoginSession.Period as yyyyMM, and Substring throws if it is shorter than six
        /// characters. For 202402, year is 2024, month is 2 and the last day is 29, giving Start
        /// 2024-2-01 and End 2024-2-29, with no zero padding on the month.
        /// </summary>
        private DataSet LoadData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            int year = int.Parse(LoginSession.Period.Substring(0, 4));
            int month = int.Parse(LoginSession.Period.Substring(4, 2));
            int lastdayofMonth = DateTime.DaysInMonth(year, month);


            param.Add("Period", LoginSession.Period);
            param.Add("Start", year.ToString() + "-" + month.ToString() + "-01");
            param.Add("End", year.ToString() + "-" + month.ToString() + "-" + lastdayofMonth.ToString());
            // The company value is a '|'-separated string, and only its first field is sent as the
            // company code. The empty placeholder yields an empty code.
            param.Add("COMPANYCODE", ddlCompany.SelectedValue.Split('|')[0]);
            param.Add("TransType", "CSOCSO_NO");
            param.Add("Year", year);
            param.Add("Month", month);
            param.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());

            Lorrerex.eSolution.ePayroll.ReportService.IReportBAL adp = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB acc = GetAccessTokenDB();
            // The N option requests the new-employee listing. Any other value, including no
            // selection, requests the all-employee listing. Both return companyName and page
            // through out parameters.
            if (rdoList.SelectedValue == "N")
            {
                return adp.GetSIPNewEmp(out companyName, out page, param, acc);
            }
            else
            {
                return adp.GetSIPAllEmp(out companyName, out page, param, acc);
            }

        }

        /// <summary>
        /// Saves or renders the workbook into a memory stream and replaces the whole response with
        /// it as a file attachment.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile aExcelFile = CreateReport();

            using (MemoryStream aStream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        {
                            // Rows are resized to fit their contents only in the Excel output; the
                            // PDF branch renders the workbook as filled.
                            aExcelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            aExcelFile.Save(aStream);
                            aStream.Position = 0;

                            Response.Clear();
                            // The download name follows the same SIP type rule as the template: 1
                            // gives SIP2, and anything else gives SIP2A.
                            if (ddlSIP.SelectedValue == "1")
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=SIP2.xlsx");
                            }
                            else
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=SIP2A.xlsx");
                            }
                            Response.AddHeader("Content-Length", aStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(aStream.ToArray());

                            // The cookie returns the value posted in the hidden TokenValue field
                            // together with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End ends the request by throwing ThreadAbortException, so
                            // nothing after it runs and the page markup is never rendered.
                            Response.End();
                        }
                        break;
                    case ReportFormat.PDF:
                        {
                            using (FlexCelPdfExport aPDF = new FlexCelPdfExport())
                            {
                                // The first sheet is made active before export, and every visible
                                // sheet is then rendered into the single PDF stream.
                                aExcelFile.ActiveSheet = 1;
                                aPDF.Workbook = aExcelFile;
                                aPDF.BeginExport(aStream);
                                aPDF.ExportAllVisibleSheets(false, "REPORT");
                                aPDF.EndExport();
                                aStream.Position = 0;

                                Response.Clear();
                                if (ddlSIP.SelectedValue == "1")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=SIP2.pdf");
                                }
                                else
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=SIP2A.pdf");
                                }

                                Response.AddHeader("Content-Length", aStream.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(aStream.ToArray());

                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
        /// <summary>
        /// Maps the SIP type to a template path relative to this page, which MapPath resolves in
        /// CreateReport. Type 1 gives SIP2.xlsx, and any other number gives SIP2A.xlsx.
        /// </summary>
        private string GetGenerateFilename(int SIPType)
        {
            if (SIPType == 1)
            {
                return "../Malaysia/Templates/SIP2.xlsx";
            }
            else
            {
                return "../Malaysia/Templates/SIP2A.xlsx";
            }
        }
    }
}
