/*
 * Drives a payroll page that prepares CP22 data for employees of a chosen company in the logged-in
 * payroll period, and exports it as a PDF, an Excel workbook or a text file. On first load it
 * fills the company and country dropdowns. Choosing a company loads the employee grid, and
 * clicking a grid row loads that employee's stored CP22 details into an edit panel, which Save and
 * Delete write back through the report service. The company dropdown value is a '|'-separated
 * string: field 0 is the company code, field 1 the name printed on the report, and field 3 the
 * number sent as ER_INCO_NO. Session["IsNewRecord"] carries across postbacks whether Save inserts
 * or updates, and ResetEmpCP22 clears it together with the grid selection. Each export builds its
 * filters from the session year and month, then either fills a FlexCel template or fetches
 * server-built text, and ends the response after streaming the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Render;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class LhdnCP22 : EPayrollBasePage
    {

        /// <summary>
        /// Fields do not survive between requests, so Page_Load fetches this token again on every
        /// request. Only the country code lookup uses it; the other service calls take the token
        /// returned by GetAccessTokenDB.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;

        /// <summary>
        /// Selects both the template in GetGenerateFilename and the output branch in ExportReport.
        /// ExportReport treats any value other than PDF as Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                // Default print date in dd/MM/yyyy. If the box is left empty, CreateReport falls
                // back to today's date in the same format.
                txtPrintDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                labCompanyAndEPF.Text = "Income Tax Account No.";
                rfvCompany.Text = "Choose Income Tax Account No.";

                // The company list is bound before the country list. If a company ends up
                // preselected, this call also loads the employee grid.
                ddlCompany_DataBind();
                LoadCodeAndBindDropDown();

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

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The empty value is the "-PLEASE SELECT-" placeholder. Choosing it clears the grid
            // and the detail panel instead of querying.
            if (ddlCompany.SelectedValue != string.Empty)
            {
                gvEmployee_DataBind();
            }
            else
            {
                gvEmployee.DataSource = null;
                gvEmployee.DataBind();
                ResetEmpCP22();
            }
        }

        protected void btnTextFile_Click(object sender, EventArgs e)
        {
    
            ExportTextFile();

        }

        /// <summary>
        /// Fills the panel's country dropdown with active codes of category CTY for the session
        /// country.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {

            Code code = new Code();

            code.IsActive = 1;
            code.Category.Code = "CTY";
            code.COUNTRY = EPayrollSession.Country;

            CodeBALClient client = new CodeBALClient();
            // Only the first returned table is used. The description (column 1) and code (column
            // 0) are referenced by position, so the service must keep that column order.
            DataTable dtCode = client.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            //show code + "" + codedesc
            if (dtCode.Rows.Count > 0)
            {

                // Adds a computed column whose value comes from a DataColumn expression chosen
                // below.
                DataColumn dc = dtCode.Columns.Add("DESC_CODE");

                if (code.Category.Code != "CTY") // for code other than CTY, only support original language
                {
                    dc.Expression = dtCode.Columns[1].ColumnName + "+' ['+" + dtCode.Columns[0].ColumnName + "+']'";
                }
                else
                {
                    dc.Expression = dtCode.Columns[1].ColumnName;
                }

                // Sorting goes through the default view, which a DataTable data source binds
                // through, so the list appears ordered by description.
                dtCode.DefaultView.Sort = dtCode.Columns[1].ColumnName + " ASC";
            }

            ddlCCountry.DataSource = dtCode;
            ddlCCountry.DataBind();
            // Blank first item with an empty value. ResetEmpCP22 and BindEmpCp22 set SelectedValue
            // to "" and rely on this item existing.
            ddlCCountry.Items.Insert(0, new ListItem("", ""));
        }

        private void ddlCompany_DataBind()
        {

            AccessTokenDB db = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("Country", EPayrollSession.Country);
            // The three filter strings are joined without separators and sent as a single Query
            // value.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());


            IStatutoryBAL client = new StatutoryBALClient();
            DataTable dt = client.Statutory_Get_Various_Fields_By_Param(db, param);


            if (dt.Rows.Count > 0)
            {
                ddlCompany.DataTextField = "FormE_CompName";
                // Each item shows FormE_CompName and keeps DataValueField, the '|'-separated
                // string that later code splits, as its value.
                ddlCompany.DataValueField = "DataValueField";

                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }

            // if only 1 records found, no need to select default value
            if (dt.Rows.Count != 1)
            {
                // With exactly one company there is no placeholder, so that company is selected
                // and the grid binds straight away below. With zero or several rows the
                // placeholder is first and selected, and the grid stays empty.
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }

            if (ddlCompany.SelectedValue.ToString() != string.Empty)
            {
                gvEmployee_DataBind();
            }
        }

        /// <summary>
        /// Loads the employee grid for the selected company and session period, then clears any
        /// earlier selection and the detail panel.
        /// </summary>
        private void gvEmployee_DataBind()
        {


            string sJHEASY_YEAR_Selected = LoginSession.Year;
            string sJHEASY_PERIOD_Selected = LoginSession.Month;

            // Session year and month must be numeric strings, because they feed
            // DateTime.DaysInMonth for the last day of the month.
            int year = Int32.Parse(sJHEASY_YEAR_Selected);
            int month = Int32.Parse(sJHEASY_PERIOD_Selected);


            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            // Requires an EPayrollToken in session; without one, the "as" cast gives null and the
            // member access throws.
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            param.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            param.Add("Period", LoginSession.Period);

            // Hire-date window for the session month, built by string concatenation. With Year
            // "2024" and Month "02" it runs from "2024-02-01" to "2024-02-29", because DaysInMonth
            // accounts for leap years.
            param.Add("HiredDateStart", sJHEASY_YEAR_Selected + "-" + sJHEASY_PERIOD_Selected + "-01" );
            param.Add("HiredDateEnd", sJHEASY_YEAR_Selected + "-" + sJHEASY_PERIOD_Selected  + "-" + DateTime.DaysInMonth(year, month).ToString());

            param.Add("Year", LoginSession.Year);
            // StartDate and EndDate cover the whole session year. For 2024: 1 January 2024, and 1
            // December 2024 plus one month minus one day, which is 31 December 2024.
            param.Add("StartDate", new DateTime(Int32.Parse(LoginSession.Year), Int32.Parse("01"), 1));
            param.Add("EndDate", new DateTime(Int32.Parse(LoginSession.Year), Int32.Parse("12"), 1).AddMonths(1).AddDays(-1));

            // The company value must have at least four '|'-separated fields for this index to
            // exist.
            param.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            IReportBAL client = new ReportBALClient();
            AccessTokenDB accesstokendb = GetAccessTokenDB();

            DataSet ds = client.GetEmpForCP22(param, accesstokendb);

            // The service's DataSet must contain a table named Employee.
            gvEmployee.DataSource = ds.Tables["Employee"];
            gvEmployee.DataBind();
            gvEmployee.SelectedIndex = -1;
            // The reset also sets SelectedIndex to -1 and disables the panel, so no employee is
            // being edited after a rebind.
            ResetEmpCP22();
        }

        /// <summary>
        /// Opens the template for the chosen format, runs FlexCel over the data from LoadData, and
        /// returns the filled workbook in memory. Nothing is saved back to the template file.
        /// </summary>
        private ExcelFile CreateReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);

            var filename = GetGenerateFilename(reportFormat);
            // Get data
            using (FlexCelReport fr = new FlexCelReport())
            {

                // LoadData reads the salary boxes in the grid rows as posted back, so the export
                // reflects what is currently in the grid.
                DataSet dtSource = LoadData();



                xls.Open(MapPath(filename));
                string CompanyName1 = "";
                string CompanyName2 = "";
                string PrintDate = string.IsNullOrEmpty(txtPrintDate.Text) ? DateTime.Now.ToString("dd/MM/yyyy") : txtPrintDate.Text;
                // Field 1 of the company value is uppercased and wrapped at 40 characters. Only
                // the first two lines reach the template, and CompanyName2 stays empty for a short
                // name.
                Dictionary<int, string> result = stringWrap(ddlCompany.SelectedValue.Split('|')[1].ToString().ToUpper(), 40);
                if (result.Count > 1)
                {
                    CompanyName1 = result[0];
                    CompanyName2 = result[1];
                }
                else
                {
                    CompanyName1 = result[0];
                }
                
                // Registers each table of the set under its own name, such as Report and
                // Addresses, for the template's data ranges.
                fr.AddTable(dtSource);
                //   Assign SetValue
                fr.SetValue("PrintDate", PrintDate);
                fr.SetValue("CompanyName1", CompanyName1);
                fr.SetValue("CompanyName2", CompanyName2);
                //  Run 
                fr.Run(xls);

            }

            return xls;
        }

        /// <summary>
        /// Fetches the CP22 report set and adds the salary and split-text columns the templates
        /// read, filling them row by row.
        /// </summary>
        private DataSet LoadData()
        {
            string sJHEASY_YEAR_Selected = LoginSession.Year;
            string sJHEASY_PERIOD_Selected = LoginSession.Month;

            int year = Int32.Parse(sJHEASY_YEAR_Selected);
            int month = Int32.Parse(sJHEASY_PERIOD_Selected);


            Dictionary<string, object> param = new Dictionary<string, object>();


            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            param.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            param.Add("Period", LoginSession.Period);

            param.Add("PayCode", "NETT_WAGE");
            param.Add("TransType", "FORM_E");

            // 1 January of the session year, for example "2024-01-01".
            param.Add("CheckHiredDate", sJHEASY_YEAR_Selected + "-01-01");

            // The same month one year earlier in yyyyMM form: year 2024 and month 3 give 202303.
            param.Add("PrePeriod", new DateTime(year, month, 1).AddYears(-1).ToString("yyyyMM"));


            param.Add("HiredDateStart", sJHEASY_YEAR_Selected + "-" + sJHEASY_PERIOD_Selected + "-01" );
            param.Add("HiredDateEnd", sJHEASY_YEAR_Selected + "-" + sJHEASY_PERIOD_Selected  + "-" + DateTime.DaysInMonth(year, month).ToString());

            param.Add("Year", LoginSession.Year);
            param.Add("StartDate", new DateTime(Int32.Parse(LoginSession.Year), Int32.Parse("01"), 1));
            param.Add("EndDate", new DateTime(Int32.Parse(LoginSession.Year), Int32.Parse("12"), 1).AddMonths(1).AddDays(-1));

            param.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            IReportBAL client = new ReportBALClient();
            AccessTokenDB accesstokendb = GetAccessTokenDB();

            // The set must hold tables Report and Addresses. Report needs the EMP_NO, HideWage,
            // EMP_NAME and SpouseName columns; Addresses needs EmergencyContact and Address2.
            DataSet ds = client.GetCP22(param, accesstokendb);

            DataColumn SALARY = new DataColumn("SALARY", typeof(double));
            DataColumn EMP_NAME1 = new DataColumn("EMP_NAME1", typeof(string));
            DataColumn EMP_NAME2 = new DataColumn("EMP_NAME2", typeof(string));
            DataColumn SpouseName1 = new DataColumn("SpouseName1", typeof(string));
            DataColumn SpouseName2 = new DataColumn("SpouseName2", typeof(string));

            DataColumn EmergencyContact1 = new DataColumn("EmergencyContact1", typeof(string));
            DataColumn EmergencyContact2 = new DataColumn("EmergencyContact2", typeof(string));
            // The two address columns get no default value, so Address2_2 stays null when the
            // address fits on one line.
            DataColumn Address2_1 = new DataColumn("Address2_1", typeof(string));
            DataColumn Address2_2 = new DataColumn("Address2_2", typeof(string));

            // Defaults fill the rows that already exist when the columns are added. Report rows
            // that no grid row matches therefore keep a salary of 0 and blank name lines.
            SALARY.DefaultValue = 0.00;
            EMP_NAME1.DefaultValue = "";
            EMP_NAME2.DefaultValue = "";
            SpouseName1.DefaultValue = "";
            SpouseName2.DefaultValue = "";

            EmergencyContact1.DefaultValue = "";
            EmergencyContact2.DefaultValue = "";

            ds.Tables["Report"].Columns.Add(SALARY);
            ds.Tables["Report"].Columns.Add(EMP_NAME1);
            ds.Tables["Report"].Columns.Add(EMP_NAME2);
            ds.Tables["Report"].Columns.Add(SpouseName1);
            ds.Tables["Report"].Columns.Add(SpouseName2);

            ds.Tables["Addresses"].Columns.Add(EmergencyContact1);
            ds.Tables["Addresses"].Columns.Add(EmergencyContact2);
            ds.Tables["Addresses"].Columns.Add(Address2_1);
            ds.Tables["Addresses"].Columns.Add(Address2_2);

            // break down from column "EmergencyContact" to 2 records if >50
            for (int i = 0; i < ds.Tables["Addresses"].Rows.Count; i++)
            {
                DataRow dr = ds.Tables["Addresses"].Rows[i];
                // EmergencyContact wraps at 50 characters and Address2 at 20. Text past the second
                // line is not copied into the split columns.
                Dictionary<int, string> result = stringWrap(dr["EmergencyContact"].ToString(), 50);
                if (result.Count > 1)
                {
                    dr["EmergencyContact1"] = result[0];
                    dr["EmergencyContact2"] = result[1];
                }
                else
                {
                    dr["EmergencyContact1"] = result[0];
                }

                // break down from column "Address2" to 2 records if >20
                Dictionary<int, string> result2 = stringWrap(dr["Address2"].ToString(), 20);
                if(result2.Count > 1)
                {
                    dr["Address2_1"] = result2[0];
                    dr["Address2_2"] = result2[1];
                }
                else
                {
                    dr["Address2_1"] = result2[0];
                }
            }

            // break down from column "EMP_NAME", "SpouseName" to 2 records if >60
            for (int i = 0; i < gvEmployee.Rows.Count; i++)
            {
                GridViewRow gRow = gvEmployee.Rows[i];
                // The grid's first data key is the employee number used to find the matching
                // Report row.
                string EMP_NO = gvEmployee.DataKeys[gRow.RowIndex].Value.ToString();

                // This is the salary box inside the grid row, not the detail panel's txtSalary.
                TextBox txtSalary = gRow.FindControl("txtSalary") as TextBox;
                // Takes the first Report row with this employee number. Grid rows with no matching
                // Report row are skipped.
                DataRow dr = ds.Tables["Report"].AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString() == EMP_NO);
                if (dr != null)
                {
                    // Rows flagged H get a salary of 0, whatever the grid box holds.
                    if (dr["HideWage"].ToString() == "H")
                    {
                        dr["SALARY"] = 0;
                    }
                    else
                    {
                        // For other rows, the grid box must hold a number double.Parse accepts
                        // under the current culture. An empty or non-numeric box throws and stops
                        // the export.
                        dr["SALARY"] = double.Parse(txtSalary.Text.Trim());
                    }
                    // Employee and spouse names each wrap at 60 characters into two lines.
                    Dictionary<int, string> result = stringWrap(dr["EMP_NAME"].ToString(), 60);
                    if (result.Count > 1)
                    {
                        dr["EMP_NAME1"] = result[0];
                        dr["EMP_NAME2"] = result[1];
                    }
                    else
                    {
                        dr["EMP_NAME1"] = result[0];
                    }

                    Dictionary<int, string> result2 = stringWrap(dr["SpouseName"].ToString(), 60);
                    if (result2.Count > 1)
                    {
                        dr["SpouseName1"] = result2[0];
                        dr["SpouseName2"] = result2[1];
                    }
                    else
                    {
                        dr["SpouseName1"] = result2[0];
                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// Builds the workbook and streams it to the browser as an attachment. Response.End stops
        /// the rest of the page from running for both formats.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport(reportFormat);

            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        {
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Only the active sheet is exported, so the PDF contains sheet 1
                                // of the filled template.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;

                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=LhdnCP22.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                // Returns the value of the hidden TokenValue field as a cookie
                                // named fileDownloadToken alongside the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            return;
                        }
                    default:
                        {
                            // Excel output saves the whole filled workbook, not just the active
                            // sheet.
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=LhdnCP22.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();

                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Has the report service build the CP22 text from the same filters as LoadData. It then
        /// sends the text as a .txt download named after the digits of the company's field 3.
        /// </summary>
        public void ExportTextFile()
        {

            AccessTokenDB accesstokendb = GetAccessTokenDB();

            StringBuilder sb = new StringBuilder();
            string sJHEASY_YEAR_Selected = LoginSession.Year;
            string sJHEASY_PERIOD_Selected = LoginSession.Month;

            int year = Int32.Parse(sJHEASY_YEAR_Selected);
            int month = Int32.Parse(sJHEASY_PERIOD_Selected);


            Dictionary<string, object> param = new Dictionary<string, object>();


            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            param.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            param.Add("Period", LoginSession.Period);

            param.Add("PayCode", "NETT_WAGE");
            param.Add("TransType", "FORM_E");

            param.Add("CheckHiredDate", sJHEASY_YEAR_Selected + "-01-01");

            param.Add("PrePeriod", new DateTime(year, month, 1).AddYears(-1).ToString("yyyyMM"));

            param.Add("HiredDateStart", sJHEASY_YEAR_Selected + "-" + sJHEASY_PERIOD_Selected + "-01" );
            param.Add("HiredDateEnd", sJHEASY_YEAR_Selected + "-" + sJHEASY_PERIOD_Selected  + "-" + DateTime.DaysInMonth(year, month).ToString());

            param.Add("Year", LoginSession.Year);
            param.Add("StartDate", new DateTime(Int32.Parse(LoginSession.Year), Int32.Parse("01"), 1));
            param.Add("EndDate", new DateTime(Int32.Parse(LoginSession.Year), Int32.Parse("12"), 1).AddMonths(1).AddDays(-1));

            param.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            IReportBAL client = new ReportBALClient();

            // The StringBuilder created above is replaced by the service's result.
            sb = client.GetCP22_TextFile(param, accesstokendb);

            // A result starting with "error" leaves the handler with no download and no message to
            // the user.
            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Substring(0, 5) == "error")
            {
                return;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                // A StreamWriter over a Stream writes UTF-8 without a byte order mark. Flush
                // pushes its buffer into the memory stream before Length is read.
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    // write to the memory stream
                    writer.Write(sb.ToString());
                    // write the cross the all buffer
                    writer.Flush();

                    // Keeps digits only, so a value like "E 123-45" names the file 12345.txt. A
                    // value with no digits gives the name ".txt".
                    string filename = Regex.Replace(ddlCompany.SelectedValue.Split('|')[3].ToString(), @"[^\d]", string.Empty);
                    stream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + RemoveNonDigit(filename) + ".txt");
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "text/plain";
                    // Mono's response stream refuses an empty write: an empty file is sent as its headers alone.
                    if (stream.Length > 0) Response.BinaryWrite(stream.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Maps PDF and Excel to their own templates, given as paths relative to the page that
        /// CreateReport resolves with MapPath. Any other value yields an empty path.
        /// </summary>
        private string GetGenerateFilename(ReportFormat reportFormat)
        {
            string filename = string.Empty;

            if (reportFormat == ReportFormat.PDF)
            {
                filename = @"Templates/LhdnCP22.xlsx";
            }
            else if (reportFormat == ReportFormat.Excel)
            {
                filename = @"Templates/LhdnCP22_Excel.xlsx";
            }

            return filename;

        }

        #region Miscelleneous Functions
        /// <summary>
        /// Locks the detail panel and the Save and Delete buttons until an employee row is
        /// selected.
        /// </summary>
        private void DisableControls()
        {
            pnlDetail.Enabled = false;
            btnDelete.Enabled = false;
            btnSave.Enabled = false;
        }

        private void EnableControls()
        {
            pnlDetail.Enabled = true;
            btnDelete.Enabled = true;
            btnSave.Enabled = true;
        }
        #endregion

        #region Control Events

        /// <summary>
        /// Saves the detail panel for the selected employee and the session year and period. It
        /// inserts when no stored CP22 record exists and updates otherwise.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex >= 0)
            {
                IReportBAL client = new ReportBALClient();

                // Null means the insert/update state is unknown, as after a reset. The lookup
                // decides it by whether EMP_CP22 has a row.
                if (Session["IsNewRecord"] == null)
                {
                    DataSet dtSet = LoadEmpCP22(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                    if ((dtSet != null) && dtSet.Tables.Contains("EMP_CP22") && (dtSet.Tables["EMP_CP22"].Rows.Count > 0))
                        Session["IsNewRecord"] = false;
                    else
                        Session["IsNewRecord"] = true;
                }

                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add("YEAR", LoginSession.Year);
                param.Add("PERIOD", LoginSession.Period);
                param.Add("EMP_NO", gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                param.Add("B4_PASSPORT_NO", txtPassportNo.Text.Trim());
                param.Add("B5_PASSPORT_NO", txtRegPassportNo.Text.Trim());
                param.Add("B13_ISCORRESSADDR", chkIscorresAddrs.Checked);
                param.Add("B16_EXPECTED_DURATION", txtExpectedDuration.Text.Trim().ToUpper());
                // Empty amount boxes are saved as 0. Non-empty text goes through float.Parse, so
                // it must be a number under the current culture.
                param.Add("D1_SALARY", txtSalary.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtSalary.Text));
                param.Add("D2_LEAVEPAY", txtLeavePay.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtLeavePay.Text));
                param.Add("D3_COMMISSION", txtCommission.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtCommission.Text));
                param.Add("D4_ALLOWANCE", txtCashAllow.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtCashAllow.Text));
                param.Add("D4_ALLOWANCE_TYPE", txtOtherAllow.Text.Trim().ToUpper());
                param.Add("D4_ALLOWANCE_TYPE_ID", ddlOtherAllowType.SelectedValue);
                param.Add("D5_BENEFIT_IN_KIND", txtBIK.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtBIK.Text));
                param.Add("D6_ACCOMMODATION", txtLivingAccom.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtLivingAccom.Text));
                param.Add("D7_ALLOWANCE_IN_KIND", txtAllowIK.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtAllowIK.Text));
                param.Add("D8_OTHER_PAYMENTS", txtOtherPayments.Text.Trim() == string.Empty ? 0.00f : float.Parse(txtOtherPayments.Text));
                param.Add("D8_OTHER_PAYMENTS_DESC", txtOtherPaymentsDesc.Text.Trim().ToUpper());
                param.Add("E1_EMPLOYER_NAME1", txtName1.Text.Trim().ToUpper());
                param.Add("E1_EMPLOYER_NAME2", txtName2.Text.Trim().ToUpper());
                param.Add("E1_EMPLOYER_NAME3", txtName3.Text.Trim().ToUpper());
                param.Add("E2_EMPLOYER_ADDR1", txtAddr1.Text.Trim().ToUpper());
                param.Add("E2_EMPLOYER_ADDR2", txtAddr2.Text.Trim().ToUpper());
                param.Add("E2_EMPLOYER_ADDR3", txtAddr3.Text.Trim().ToUpper());
                param.Add("CCITY", txtCCity.Text.Trim().ToUpper());
                param.Add("CPOSTAL", txtCPostcode.Text.Trim().ToUpper());
                param.Add("CSTATE", ddlCState.SelectedValue);
                param.Add("CCOUNTRY", ddlCCountry.SelectedValue);
                param.Add("MODIFIED_DATE", DateTime.Now);
                param.Add("MODIFIED_USER", EPayrollSession.sUserId);

                AccessTokenDB db = GetAccessTokenDB();
                // Only an explicit false leads to an update; true, or a missing value, leads to an
                // insert.
                if ((Session["IsNewRecord"] != null) && !((bool)Session["IsNewRecord"]))
                {
                    client.Update_EMPCP22(param, db);
                    RenderEmpCP22(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                }
                else
                {
                    // Add Entried By And Entry Date For New Entries
                    param.Add("CREATED_DATE", DateTime.Now);
                    // CREATED_DATE and CREATED_USER are added only on insert. An update sends only
                    // the MODIFIED pair.
                    param.Add("CREATED_USER", EPayrollSession.sUserId);
                    client.Insert_EMPCP22(param, db);
                    // Reloading runs BindEmpCp22, which sets IsNewRecord to false, so a second
                    // Save for the same employee updates instead of inserting again.
                    RenderEmpCP22(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                }
                base.MsgBoxPayroll(this, MessageIcon.Success, "Saved Successfully.");
            }
            else
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please select an employee record for editing before saving the information.");
        }

        /// <summary>
        /// Deletes the selected employee's CP22 record for the session year and period, then clears
        /// the panel. The grid itself is not rebound.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex >= 0)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add("Year", LoginSession.Year);
                param.Add("PERIOD", LoginSession.Period);

                param.Add("EMP_NO", gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());

                IReportBAL client = new ReportBALClient();
                AccessTokenDB db = GetAccessTokenDB();

                client.Delete_EMPCP22(param, db);

                ResetEmpCP22();
                base.MsgBoxPayroll(this, MessageIcon.Success, "Selected employee's record has been successfully deleted.");
            }
            else
            {
                base.MsgBoxPayroll(this, MessageIcon.Warning, "Please select an employee record for deletion.");
            }
        }

        /// <summary>
        /// Clears every detail field, deselects the grid row, forgets the insert/update state and
        /// disables the panel. It runs after the grid binds, after a delete, and when the company
        /// is cleared.
        /// </summary>
        private void ResetEmpCP22()
        {
                        txtPassportNo.Text = string.Empty;
            txtRegPassportNo.Text = string.Empty;
            chkIscorresAddrs.Checked = false;
            txtExpectedDuration.Text = string.Empty;

            txtSalary.Text = string.Empty;
            txtLeavePay.Text = string.Empty;
            txtCommission.Text = string.Empty;
            txtCashAllow.Text = string.Empty;
            txtOtherAllow.Text = string.Empty;
            txtBIK.Text = string.Empty;
            txtLivingAccom.Text = string.Empty;
            txtAllowIK.Text = string.Empty;
            txtOtherPayments.Text = string.Empty;
            txtOtherPaymentsDesc.Text = string.Empty;

            txtName1.Text = string.Empty;
            txtName2.Text = string.Empty;
            txtName3.Text = string.Empty;
            txtAddr1.Text = string.Empty;
            txtAddr2.Text = string.Empty;
            txtAddr3.Text = string.Empty;
            txtCCity.Text = string.Empty;
            txtCPostcode.Text = string.Empty;
            // "" selects the blank item that LoadCodeAndBindDropDown inserts at the top of the
            // country list.
            ddlCState.SelectedValue = "";
            ddlCCountry.SelectedValue = "";
            ddlOtherAllowType.ClearSelection();

            gvEmployee.SelectedIndex = -1;
            Session["IsNewRecord"] = null;

            DisableControls();
        }
                

        private void RenderEmpCP22(string empNo)
        {
            DataSet dtSet = LoadEmpCP22(empNo);
            BindEmpCp22(dtSet);
        }

        /// <summary>
        /// Loads the stored EMP_CP22 data for one employee, the selected company and the session
        /// year and period.
        /// </summary>
        protected DataSet LoadEmpCP22(string empNo)
        {

            string sJHEASY_YEAR_Selected = LoginSession.Year;
            string sJHEASY_PERIOD_Selected = LoginSession.Month;

            int year = Int32.Parse(sJHEASY_YEAR_Selected);
            int month = Int32.Parse(sJHEASY_PERIOD_Selected);

            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            param.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            param.Add("Period", LoginSession.Period);

            param.Add("YEAR", LoginSession.Year);
            param.Add("EMP_NO", empNo);

            IReportBAL client = new ReportBALClient();
            AccessTokenDB accesstokendb = GetAccessTokenDB();

            DataSet ds = client.Get_EMPCP22(param, accesstokendb);
            return ds;
        }

        /// <summary>
        /// Fills the panel from the first EMP_CP22 row and records whether the next Save must
        /// insert or update.
        /// </summary>
        protected void BindEmpCp22(DataSet ds)
        {
            // Starts as true, so a missing table and an empty table both lead to an insert on the
            // next Save.
            Session["IsNewRecord"] = true;

            // If the set is null or has no EMP_CP22 table, the panel fields keep their current
            // values.
            if ((ds != null) && ds.Tables.Contains("EMP_CP22"))
            {
                DataTable dt = ds.Tables["EMP_CP22"];

                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    DataRow dr = dt.Rows[0];
                    txtPassportNo.Text = dr["B4_PASSPORT_NO"].ToString().Trim();
                    txtRegPassportNo.Text = dr["B5_PASSPORT_NO"].ToString().Trim();
                    // These direct casts need B13_ISCORRESSADDR to be a non-null bool and the
                    // amount columns to be non-null doubles. A database null throws here.
                    chkIscorresAddrs.Checked = (bool)dr["B13_ISCORRESSADDR"];
                    txtExpectedDuration.Text = dr["B16_EXPECTED_DURATION"].ToString().Trim();
                    // Amounts are shown with two decimals, so 2500 becomes "2500.00".
                    txtSalary.Text = ((double)dr["D1_SALARY"]).ToString("0.00");
                    txtLeavePay.Text = ((double)dr["D2_LEAVEPAY"]).ToString("0.00");
                    txtCommission.Text = ((double)dr["D3_COMMISSION"]).ToString("0.00");
                    txtCashAllow.Text = ((double)dr["D4_ALLOWANCE"]).ToString("0.00");
                    txtOtherAllow.Text = dr["D4_ALLOWANCE_TYPE"].ToString().Trim();
                    txtBIK.Text = ((double)dr["D5_BENEFIT_IN_KIND"]).ToString("0.00");
                    txtLivingAccom.Text = ((double)dr["D6_ACCOMMODATION"]).ToString("0.00");
                    txtAllowIK.Text = ((double)dr["D7_ALLOWANCE_IN_KIND"]).ToString("0.00");
                    txtOtherPayments.Text = ((double)dr["D8_OTHER_PAYMENTS"]).ToString("0.00");
                    txtOtherPaymentsDesc.Text = dr["D8_OTHER_PAYMENTS_DESC"].ToString().Trim();
                    txtName1.Text = dr["E1_EMPLOYER_NAME1"].ToString().Trim();
                    txtName2.Text = dr["E1_EMPLOYER_NAME2"].ToString().Trim();
                    txtName3.Text = dr["E1_EMPLOYER_NAME3"].ToString().Trim();
                    txtAddr1.Text = dr["E2_EMPLOYER_ADDR1"].ToString().Trim();
                    txtAddr2.Text = dr["E2_EMPLOYER_ADDR2"].ToString().Trim();
                    txtAddr3.Text = dr["E2_EMPLOYER_ADDR3"].ToString().Trim();
                    // Stored codes are trimmed before selection, so padded column values still
                    // match the list items.
                    ddlCCountry.SelectedValue = dr["COUNTRY"].ToString().Trim();
                    ddlCState.SelectedValue = dr["STATE"].ToString().Trim();
                    txtCPostcode.Text = dr["POSTAL"].ToString().Trim();
                    txtCCity.Text = dr["CITY"].ToString().Trim();
                    ddlOtherAllowType.SelectedValue = dr["D4_ALLOWANCE_TYPE_ID"].ToString().Trim();

                    if (chkIscorresAddrs.Checked)
                    {
                    }

                    Session["IsNewRecord"] = false;
                }
                else
                {
                    // With no stored record, the fields are blanked for a new entry and
                    // IsNewRecord stays true.
                    txtPassportNo.Text = string.Empty;
                    txtRegPassportNo.Text = string.Empty;
                    chkIscorresAddrs.Checked = false;
                    txtExpectedDuration.Text = string.Empty;
                    txtSalary.Text = string.Empty;
                    txtLeavePay.Text = string.Empty;
                    txtCommission.Text = string.Empty;
                    txtCashAllow.Text = string.Empty;
                    txtOtherAllow.Text = string.Empty;
                    txtBIK.Text = string.Empty;
                    txtLivingAccom.Text = string.Empty;
                    txtAllowIK.Text = string.Empty;
                    txtOtherPayments.Text = string.Empty;
                    txtOtherPaymentsDesc.Text = string.Empty;
                    txtName1.Text = string.Empty;
                    txtName2.Text = string.Empty;
                    txtName3.Text = string.Empty;
                    txtAddr1.Text = string.Empty;
                    txtAddr2.Text = string.Empty;
                    txtAddr3.Text = string.Empty;
                    txtCPostcode.Text = string.Empty;
                    txtCCity.Text = string.Empty;
                    ddlCState.SelectedValue = "";
                    ddlCCountry.SelectedValue = "";
                    ddlOtherAllowType.ClearSelection();
                }
            }
        }

        protected void gvEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fires from the Select$ postback that gvEmployee_RowDataBound wires onto each row.
            RenderEmpCP22(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
            EnableControls();
        }

        /// <summary>
        /// Makes the first five cells of each data row post back a Select command for that row, so
        /// clicking any of them selects it. Each row must therefore render at least five cells.
        /// </summary>
        protected void gvEmployee_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee,"Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[1].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee,"Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[2].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee,"Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[3].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee,"Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[4].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee,"Select$" + e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }

        #endregion

        #region miscellenous

        /// <summary>
        /// Splits text on single spaces and greedily packs the words into lines, returned under
        /// keys 0, 1, 2 in order. A word joins the current line while the line's length plus the
        /// word's length is below maxLength. Counting the joining space, a line therefore never
        /// exceeds maxLength unless a single word does. Example with maxLength 8: "ABC DEF GHI"
        /// gives 0 "ABC DEF" and 1 "GHI", because 7 + 3 is not below 8.
        /// </summary>
        protected Dictionary<int, string> stringWrap(string passingString, int maxLength)
        {
            string[] array = passingString.Split(' ');
            Dictionary<int, string> dictString = new Dictionary<int, string>();
            string result = string.Empty;
            int index = 0;
            foreach (var word in array)
            {
                // Empty input yields a single empty entry at key 0, so callers can always read
                // result[0].
                if ((result.Length + word.Length) < maxLength)
                {
                    result += string.IsNullOrEmpty(result) ? word : " " + word;
                }
                else
                {
                    // If the first word is maxLength characters or longer, an empty line is closed
                    // here. Key 0 is then "" and the word lands at key 1.
                    dictString.Add(index, result);
                    result = word;
                    index++;
                }
            }
            dictString.Add(index, result);
            return dictString;
        }

        public string RemoveNonDigit(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // Keeps only ASCII digits 0-9; null or empty input returns an empty string.
            return System.Text.RegularExpressions.Regex.Replace(str, @"[^0-9]", string.Empty);
        }

        #endregion
    }
}
