/*
 * Produces a TT payment report as an Excel download. The user picks a pay cycle, a company (or an
 * EPF account number under one customized-company setting), and either one settlement bank or all
 * banks. On first load the page fills the cycle list locally and the company and bank lists from
 * remote services. Changing the company rebinds the bank list, because the bank lookup keys on the
 * first pipe-separated part of the selected company value. The generate button runs CreateReport,
 * which calls LoadData, fills a FlexCel template with the returned data set and header values,
 * then streams the file and ends the response.
 */
using Microsoft.SqlServer.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BankSubmissionService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using LoginSession = Lorrerex.WebUtil.LoginSession;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class TTPaymentReport : EPayrollBasePage
    {
        /// <summary>
        /// Output type chosen by ExportReport; the numeric values serve only as switch labels
        /// there.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lists are built only on the first request, so postbacks keep the user's selections,
            // which the bank rebinding and the report later read back.
            if (!IsPostBack)
            {
                using (DataTable dt = GetCycle())
                {
                    mtsddlCycle.DataBind(dt);
                    // Preselects the cycle held in the login session; the list values are the
                    // single codes E, M, B, S and 1 to 5 built by GetCycle.
                    mtsddlCycle.Value = LoginSession.Cycle;
                }
                    

                // One customized-company value makes the first list show EPF account numbers
                // instead of company names, and LoadData reads the selection differently in that
                // case.
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    labCompanyAndEPF.Text = "EPF Account No.";
                    rfvCompanyAndEPF.Text = "Choose EPF Account No.";
                }
                else
                {
                    labCompanyAndEPF.Text = "Company Name";
                    rfvCompanyAndEPF.Text = "Choose Company Name.";
                }
                // Companies are bound before banks because the bank lookup reads the selected
                // company value.
                ddlCompanyAndEPF_DataBind();
                ddlSettlementBankName_DataBind();
            }

        }
        /// <summary>
        /// Rebinds the bank list for the newly selected company, which discards any earlier bank
        /// choice.
        /// </summary>
        protected void ddlCompanyAndEPF_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlSettlementBankName_DataBind();
        }
        /// <summary>
        /// Only Excel is requested from this page.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Builds the fixed cycle list in memory, with CycleName as display text and Cycle as the
        /// code; an empty cycle selection is treated elsewhere as all nine codes.
        /// </summary>
        private DataTable GetCycle()
        {
            DataTable dtCycle = new DataTable();
            dtCycle.Columns.Add("CycleName");
            dtCycle.Columns.Add("Cycle");

            DataRow dr = dtCycle.NewRow();
            dr["CycleName"] = "End Month";
            dr["Cycle"] = "E";
            dtCycle.Rows.Add(dr);

            dr = dtCycle.NewRow();
            dr["CycleName"] = "Mid Month";
            dr["Cycle"] = "M";
            dtCycle.Rows.Add(dr);


            dr = dtCycle.NewRow();
            dr["CycleName"] = "Bonus Cycle";
            dr["Cycle"] = "B";
            dtCycle.Rows.Add(dr);

            dr = dtCycle.NewRow();
            dr["CycleName"] = "Special Cycle";
            dr["Cycle"] = "S";
            dtCycle.Rows.Add(dr);


            dr = dtCycle.NewRow();
            dr["CycleName"] = "Week 1";
            dr["Cycle"] = "1";
            dtCycle.Rows.Add(dr);

            dr = dtCycle.NewRow();
            dr["CycleName"] = "Week 2";
            dr["Cycle"] = "2";
            dtCycle.Rows.Add(dr);

            dr = dtCycle.NewRow();
            dr["CycleName"] = "Week 3";
            dr["Cycle"] = "3";
            dtCycle.Rows.Add(dr);

            dr = dtCycle.NewRow();
            dr["CycleName"] = "Week 4";
            dr["Cycle"] = "4";
            dtCycle.Rows.Add(dr);

            dr = dtCycle.NewRow();
            dr["CycleName"] = "Week 5";
            dr["Cycle"] = "5";
            dtCycle.Rows.Add(dr);

            return dtCycle;
        }
        /// <summary>
        /// Loads settlement banks for the selected company, whose code is the first pipe part of
        /// the company value; with the placeholder selected that code is empty. An empty-valued
        /// placeholder is always put first, and CreateReport later splits the chosen bank value
        /// into code, name and branch.
        /// </summary>
        public void ddlSettlementBankName_DataBind()
        {
            AccessTokenDB param1 = new AccessTokenDB();
            param1.SqlServer = EPayrollSession.SqlServerName;
            param1.CompanyKey = LoginSession.Company;
            param1.User = EPayrollSession.Empno;
            param1.IsEncrypt = EPayrollSession.IsEncrypt;
            param1.LoginCountry = EPayrollSession.Country;
            param1.LoginProfile = EPayrollSession.sProfileID;
            param1.DefaultCompany = EPayrollSession.sCompanyCode;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0]);
            param.Add("BankCode", "");
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            MultiCurrencyService.IMultiCurrencyBAL tcl = new MultiCurrencyService.MultiCurrencyBALClient();
            DataTable dtBank = tcl.Settlement_GetBy_CompanyCode_ByDataTableForTTPayment(param1, param);
            ddlSettlementBankName.DataSource = dtBank;
            ddlSettlementBankName.DataBind();
            ddlSettlementBankName.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
        }
        /// <summary>
        /// Binds companies or EPF accounts from the statutory service, both using the
        /// DataValueField column as value. With exactly one row no placeholder is added, so that
        /// row is preselected; with zero or several rows the placeholder comes first. For example,
        /// three rows give four items with the empty placeholder selected.
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            AccessTokenDB param1 = GetAccessTokenDB();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            StatutoryService.IStatutoryBAL tcl1 = new StatutoryService.StatutoryBALClient();
            DataTable dt = tcl1.Statutory_Get_Various_Fields_By_Param(param1, param);
            if (dt.Rows.Count != 0)
            {
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    ddlCompanyAndEPF.DataTextField = "CFundNo_CompName";
                    ddlCompanyAndEPF.DataValueField = "DataValueField";
                    ddlCompanyAndEPF.DataSource = dt;
                    ddlCompanyAndEPF.DataBind();
                }
                else
                {
                    ddlCompanyAndEPF.DataTextField = "CompName_CCode";
                    ddlCompanyAndEPF.DataValueField = "DataValueField";
                    ddlCompanyAndEPF.DataSource = dt;
                    ddlCompanyAndEPF.DataBind();
                }
            }
            if (dt.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        /// <summary>
        /// Fills a FlexCel template and returns the workbook, or shows a warning and returns null
        /// when the Report table has no rows; ExportReport uses that null to skip the download. The
        /// all-bank option selects a different template.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            FlexCel.XlsAdapter.XlsFile xlsReport = new FlexCel.XlsAdapter.XlsFile(true);
            string strBank = "";
            if (chkAllBank.Checked)
            {
                 strBank = GetGenerateFilenameAllBank;
            }
            else
            {
                 strBank = GetGenerateFilename;
            }
           
            using (FlexCel.Report.FlexCelReport flexReport = new FlexCel.Report.FlexCelReport())
            {
                DataSet dsMasterData = new DataSet();
                dsMasterData = LoadData();
                if (dsMasterData.Tables["Report"].Rows.Count > 0)
                {
                    // The template is opened only when there is data, and its path is resolved
                    // relative to this page.
                    xlsReport.Open(MapPath(strBank));
                    flexReport.AddTable(dsMasterData);
                    // The bank value is expected as code|name|branch; when all banks is checked
                    // these parts are not used and the header fields are set blank.
                    string[] BankName = ddlSettlementBankName.SelectedValue.Split('|');
                    // Company name is the second pipe part of the company value, so the value must
                    // hold at least two parts, even under the EPF-account display.
                    flexReport.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);

                    flexReport.SetValue("PeriodParam", LoginSession.Period);
                    if (chkAllBank.Checked)
                    {
                        flexReport.SetValue("BankCode", "");
                        flexReport.SetValue("BankName", "");
                        flexReport.SetValue("BranchCode", "");
                    }
                    else
                    {
                        flexReport.SetValue("BankCode", BankName[0]);
                        flexReport.SetValue("BankName", BankName[1]);
                        flexReport.SetValue("BranchCode", BankName[2]);
                    }
                    // Slashes in the pay date become dashes, so a value typed as a/b/c appears as
                    // a-b-c.
                    flexReport.SetValue("ValueDate", txtPayDate.Text.Replace("/", "-"));

                    // An empty cycle selection is shown as the full list of codes, matching the
                    // Cycle filter that LoadData sends.
                    if (string.IsNullOrEmpty(mtsddlCycle.Value))
                    {
                        flexReport.SetValue("MonthParam", "E,M,B,S,1,2,3,4,5");
                    }
                        
                    else
                    {
                       flexReport.SetValue("MonthParam", mtsddlCycle.Value);
                    }
                        

                    // Run merges the data set tables and the values set above into the opened
                    // template in place.
                    flexReport.Run(xlsReport);

                    return xlsReport;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No data generated.");
                    return null;
                }
            }
        }
        string GetGenerateFilename
        {
            get { return "Templates/TTPaymentReport.xlsx"; }
        }
        string GetGenerateFilenameAllBank
        {
            get { return "Templates/TTPaymentReportAllBankPayment.xlsx"; }
        }
        /// <summary>
        /// Writes the report as an attachment and ends the response; nothing is sent when
        /// CreateReport returns null, which leaves its warning on the page.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {

                using (System.IO.MemoryStream xlsMemoryStream = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case (ReportFormat.Excel):
                            // Row heights are autofitted across the whole workbook with an
                            // adjustment factor of 1 before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(xlsMemoryStream);
                            // The stream is rewound after saving; Length supplies the
                            // Content-Length header and ToArray copies the whole buffer.
                            xlsMemoryStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=TTPaymentReport.xlsx");
                            Response.AddHeader("Content-Length", xlsMemoryStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(xlsMemoryStream.ToArray());
                            // Echoes the TokenValue field back as a fileDownloadToken cookie
                            // alongside the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End stops the request after flushing, so no page markup is
                            // appended to the file.
                            Response.End();

                            break;
                        case (ReportFormat.PDF):

                            using (FlexCel.Render.FlexCelPdfExport pdfReport = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdfReport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // Only the first sheet is exported, since ExportSheet writes the
                                // active sheet.
                                xls.ActiveSheet = 1;
                                pdfReport.Workbook = xls;
                                pdfReport.BeginExport(xlsMemoryStream);
                                pdfReport.ExportSheet();
                                pdfReport.EndExport();
                                xlsMemoryStream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=TTPaymentReport.pdf");
                                Response.AddHeader("Content-Length", xlsMemoryStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(xlsMemoryStream.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }

        }
        /// <summary>
        /// Collects the filters for the TT payment service call. Two query strings are sent: Query
        /// without the wage-hiding clause and QueryForTotalEPF with it. The wage-hiding flag and
        /// WQuery come from the EPayrollToken in session, which must be present.
        /// </summary>
        private DataSet LoadData()
        {
            DataSet ds = new DataSet();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Period", LoginSession.Period);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            param.Add("QueryForTotalEPF", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // ALL selects every bank; otherwise the bank id is the first pipe part of the bank
            // value.
            if (chkAllBank.Checked)
            {
                param.Add("BankId", "ALL");
            }
            else
            {
                param.Add("BankId", ddlSettlementBankName.SelectedValue.Split('|')[0]);
            }
            // Under the customized setting the whole company value is sent as CompanyCode. The
            // employer EPF account number is the first space-separated word of the displayed text,
            // so a display of "N name" gives N.
            if (EPayrollSession.Customize_Company == "TPLM")
            {
                param.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue);
                param.Add("EmployerEPFAccountNo", ddlCompanyAndEPF.SelectedItem.Text.Split(' ')[0].Trim());
            }
            else
            {
                string[] CompanyName = ddlCompanyAndEPF.SelectedValue.Split('|');
                param.Add("CompanyCode", CompanyName[0].ToString());
            }
            // An empty cycle means all codes, sent as one comma-separated string.
            if (string.IsNullOrEmpty(mtsddlCycle.Value))
            {
                param.Add("Cycle", "E,M,B,S,1,2,3,4,5");

            }
            else
            {
                param.Add("Cycle", mtsddlCycle.Value);
            }
            param.Add("OrderBy", ddlSortBy.SelectedValue);
            MultiCurrencyService.IMultiCurrencyBAL tcl = new MultiCurrencyService.MultiCurrencyBALClient();
            AccessTokenDB param1 = GetAccessTokenDB();
            ds = tcl.TTPaymentReport_Get(param1, param);

            return ds;
        }
        /// <summary>
        /// Turns each row into a dictionary of column name to value and serializes the list with
        /// JavaScriptSerializer; an empty table gives an empty JSON array.
        /// </summary>
        public static string ToJson(DataTable dt)
        {

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    row.Add(col.ColumnName, dr[col]);
                }
                rows.Add(row);
            }
            return serializer.Serialize(rows);
        }
    }
}
