/*
 * Produces a thrift and loan report as an Excel or PDF download from a page of filters and
 * grouping options. On the first request Page_Load fills the company, department, employee and two
 * group-by lists, then restores the grouping, order and checkbox choices from the Cookies_T
 * cookie. A PDF or Excel click runs GetValue, which saves those choices back to the cookie and
 * builds reportUtilObj and queryObj, then Check, then ExportReport. CreateReport loads the data,
 * rewrites the chosen template file on disk with Aspose.Cells under a shared lock, fills it with
 * FlexCel and returns the workbook for streaming.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using System;
    using System.Data;
    using System.IO;
    using System.Text;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.PeriodService;
    using Lorrerex.eSolution.ePayroll.CompanyService;
    using Lorrerex.eSolution.ePayroll.CodeService;
    using Lorrerex.eSolution.ePayroll.ReportService;
    using Lorrerex.WebUtil;

    using System.Web;
    using FlexCel.Core;
    using FlexCel.Report;
    using FlexCel.XlsAdapter;
    using FlexCel.Render;



    public partial class ThriftandloanReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Per-request page state. Page_Load sets periodObj and queryObj on every request, and
        /// GetValue refreshes them. reportUtilObj stays null until GetValue runs, so
        /// GetGenerateFilename, WriteExcel, Check and CreateReport must only be called after it.
        /// </summary>
        Period periodObj = null;
        Cycle cycleObj = null;
        Profile profileObj = null;
        Company companyObj = null;
        Query queryObj = null;
        ReportUtility reportUtilObj = null;
        Code codeObj = null;
        CompanyBALClient companyBAL = null;
        PeriodBALClient periodBAL = null;
        CodeBALClient codeBAL = null;
        Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient ReportBAL = null;
        /// <summary>
        /// Filled by GetValue with the first and last selected employee codes and passed to the
        /// template as the QueryString variable.
        /// </summary>
        string strQueryString = string.Empty;
        string strMonth = string.Empty;
        protected string strCycle = string.Empty;
        AccessToken accesstoken;
        /// <summary>
        /// Static, so one lock object is shared by every request in the application domain.
        /// CreateReport holds it while WriteExcel rewrites a template file and XlsFile reads it
        /// back, so no other request can rewrite that file between the save and the open.
        /// </summary>
        private static readonly object TemplateLock = new object();

        /// <summary>
        /// A fresh cookie object for each request. GetValue fills it and appends it to the
        /// response, and Page_Load reads the incoming cookie of the same name on the next first
        /// load.
        /// </summary>
        HttpCookie mycookie = new System.Web.HttpCookie("Cookies_T");
 
        /// <summary>
        /// Chooses the output branch in ExportReport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }


        /// <summary>
        /// Runs on postbacks as well as first loads, so the button handlers always find periodObj
        /// and queryObj set. The cast expects an EPayrollToken object stored in session under
        /// "EPayrollToken".
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            
            periodObj = new Period();
            queryObj = new Query();

            periodObj.Value = LoginSession.Period;
            queryObj.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;

            accesstoken = GetAccessToken();

            // Lists are bound only on the first request. On postbacks ASP.NET view state keeps
            // their items and the user's selections.
            if (!IsPostBack)
            {
                BindCompany();
                BindDepartment();
                BindEmployee();
                BindGroupby();

                // GetValue writes these keys, including the checkbox states as bool.ToString()
                // text ("True" or "False").
                if (Request.Cookies["Cookies_T"] != null)
                {
                    ddlGroupby1.SelectedValue = Request.Cookies["Cookies_T"].Values["ddlGroupby1"];
                    ddlGroupby2.SelectedValue = Request.Cookies["Cookies_T"].Values["ddlGroupby2"];
                    ddlOrderBy.SelectedValue = Request.Cookies["Cookies_T"].Values["ddlOrderBy"];

                    // Upper-casing before comparing lets the stored "True" match "TRUE". Any other
                    // text leaves the box unchecked.
                    chkGB1PageBrake.Checked = Request.Cookies["Cookies_T"].Values["GB1NewPage"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGB1SubTotal.Checked = Request.Cookies["Cookies_T"].Values["GB1Total"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGB2PageBrake.Checked = Request.Cookies["Cookies_T"].Values["GB2NewPage"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGB2SubTotal.Checked = Request.Cookies["Cookies_T"].Values["GB2Total"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGrandTotal.Checked = Request.Cookies["Cookies_T"].Values["GrandTotal"].ToString().ToUpper() == "TRUE" ? true : false;
                }
            }
        }

        protected void BindPeriod()
        {

        }

        /// <summary>
        /// Loads the companies for the session country and profile. It adds a computed DESC_CODE
        /// column that shows the name with the code in brackets, and sorts the view by name. For
        /// example, name "North" with code "C01" displays "North [C01]", and the value posted is
        /// COMPANYCODE. When no rows come back, the control is left unbound.
        /// </summary>
        private void BindCompany()
        {
            profileObj = new Profile();
            profileObj.Country.Name = EPayrollSession.Country;
            profileObj.Code = EPayrollSession.sProfileID;

            companyBAL = new CompanyBALClient();
            DataTable dt = companyBAL.LoadCompanyCodeAndNameByCountryAndProfileCode(profileObj, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn column = dt.Columns.Add("DESC_CODE");
                // The columns are taken by position, so the service's column order matters: index
                // 1 is the text shown first and index 0 goes in brackets.
                column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                mtsddlCompany.ClickOnCheckAll(false);
                mtsddlCompany.TextFieldName = "DESC_CODE";
                mtsddlCompany.ValueFieldName = "COMPANYCODE";
                mtsddlCompany.DataBind(dt);
            }
        }

        /// <summary>
        /// Same display pattern as BindCompany, applied to active codes of category "DEP". The
        /// empty DataTable is replaced by the service result, and CODE is the value posted.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new CodeBALClient();
            DataTable dt = new DataTable();

            codeObj = new Code();
            codeObj.IsActive = 1;
            codeObj.Category.Code = "DEP";
            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(codeObj, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn column = dt.Columns.Add("DESC_CODE");
                column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                mtsddlDepartment.ClickOnCheckAll(false);
                mtsddlDepartment.TextFieldName = "DESC_CODE";
                mtsddlDepartment.ValueFieldName = "CODE";
                mtsddlDepartment.DataBind(dt);
            }
        }

        /// <summary>
        /// Uses the queryObj and periodObj built in Page_Load, so those must be set before this
        /// runs. The display text is "name [code]" and the value posted is EMP_NO.
        /// </summary>
        private void BindEmployee()
        {
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL = new global::Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();

            DataTable dt = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, periodObj, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn column = dt.Columns.Add("NAME_CODE");
                column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                mtsddlEmployee.ClickOnCheckAll(false);
                mtsddlEmployee.TextFieldName = "NAME_CODE";
                mtsddlEmployee.ValueFieldName = "EMP_NO";
                mtsddlEmployee.DataBind(dt);
            }
        }

        /// <summary>
        /// Both group-by lists are bound to the same LoadGroupType table, which must have "Desc"
        /// and "Value" columns.
        /// </summary>
        private void BindGroupby()
        {
            ReportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            DataSet ds = new DataSet();

            ds = ReportBAL.LoadGroupType(accesstoken);

            ddlGroupby1.DataTextField = "Desc";
            ddlGroupby1.DataValueField = "Value";
            ddlGroupby1.DataSource = ds.Tables[0];
            // Index 4 refers to the bound rows. The blank item is inserted later, after binding.
            ddlGroupby1.SelectedIndex = 4;
            ddlGroupby1.DataBind();

            ddlGroupby2.DataTextField = "Desc";
            ddlGroupby2.DataValueField = "Value";
            ddlGroupby2.DataSource = ds.Tables[0];
            ddlGroupby2.SelectedIndex = 0;
            ddlGroupby2.DataBind();

            // The blank entry added at index 0 has an empty value. GetValue and the rest of the
            // page treat an empty value as no grouping at that level.
            ddlGroupby1.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
            ddlGroupby2.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
        }
                        
        /// <summary>
        /// Reads the COMPANY column of the first row that OpenTableCompanyProfile loads into
        /// DbConn.dbDataSet, trimmed. It returns an empty string when the table cannot be opened,
        /// and expects at least one row otherwise.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();

            string companyname = string.Empty;

            CompanynameAdapter companyAdapter = new CompanynameAdapter();
            bool succ = companyAdapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!succ)
                return "";

            DataRow companyR = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            companyname = companyR["COMPANY"].ToString().Trim();

            CloseDB();

            return companyname;
        }

        /// <summary>
        /// Picks the template from the grouping depth: GroupBy1 only gives _GB1, both give _GB2,
        /// and neither gives the base template. A GroupBy2-only case does not reach here, because
        /// GetValue promotes it to GroupBy1. The path is relative and is resolved later with
        /// MapPath.
        /// </summary>
        private string GetGenerateFilename()
        {
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                return "Template/ThriftandloanReport_GB1.xls";
            else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                return "Template/ThriftandloanReport_GB2.xls";
            else
                return "Template/ThriftandloanReport.xls";
        }

        /// <summary>
        /// Saves the user's current choices to the cookie first, then builds reportUtilObj from the
        /// three multi-selects and the group and order lists. The cookie is marked Secure only when
        /// forms authentication requires SSL and the request itself is HTTPS.
        /// </summary>
        private void GetValue()
        {
            mycookie.Values["ddlGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlOrderBy"] = ddlOrderBy.SelectedItem.Value.ToString().Trim();

            mycookie.Values["GB1NewPage"] = chkGB1PageBrake.Checked.ToString();
            mycookie.Values["GB1Total"] = chkGB1SubTotal.Checked.ToString();
            mycookie.Values["GB2NewPage"] = chkGB2PageBrake.Checked.ToString();
            mycookie.Values["GB2Total"] = chkGB2SubTotal.Checked.ToString();
            mycookie.Values["GrandTotal"] = chkGrandTotal.Checked.ToString();

            if (System.Web.Security.FormsAuthentication.RequireSSL &&
            Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }

            Response.AppendCookie(mycookie);

            periodObj.Value = Lorrerex.WebUtil.LoginSession.Period;
            reportUtilObj = new ReportUtility();

            // An empty multi-select is handled by calling ClickOnCheckAll(true) before Value is
            // read again below.
            if (mtsddlCompany.Value.Trim() == "")
                mtsddlCompany.ClickOnCheckAll(true);
            if (mtsddlDepartment.Value.Trim() == "")
                mtsddlDepartment.ClickOnCheckAll(true);
            if (mtsddlEmployee.Value.Trim() == "")
                mtsddlEmployee.ClickOnCheckAll(true);

            // The raw selections are turned into quoted lists by ToQuotedList before being stored
            // on reportUtilObj.
            reportUtilObj.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtilObj.DepFrom = ToQuotedList(mtsddlDepartment.Value);
            reportUtilObj.EmpFrom = ToQuotedList(mtsddlEmployee.Value); 
            
            // Quotes are stripped and the list is split on commas, then the first and last entries
            // are taken in selection order. For example, "E01','E02','E07" gives "From E01 To
            // E07", and a single employee "E01" gives "From E01 To E01".
            string[] empval = reportUtilObj.EmpFrom.ToString().Replace("'", "").Split(',');
            strQueryString = "From " + empval[0] + " To " + empval[empval.Length - 1];

            reportUtilObj.GroupBy1 = ddlGroupby1.SelectedValue;
            reportUtilObj.GroupBy2 = ddlGroupby2.SelectedValue;

            // When only the second group-by is chosen, it is moved to the first. Downstream code
            // then sees only three cases: GroupBy1 only, both, or neither.
            if (reportUtilObj.GroupBy1.Trim() == "" && reportUtilObj.GroupBy2.Trim() != "")
            {
                reportUtilObj.GroupBy1 = ddlGroupby2.SelectedValue;
                reportUtilObj.GroupBy2 = string.Empty;
            }

            reportUtilObj.OrderBy = ddlOrderBy.SelectedItem.Value.ToString().Trim();

            // Rebuilt with the same session sources as Page_Load, so LoadData uses current session
            // values.
            queryObj = new Query();
            queryObj.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;

   
        }

        /// <summary>
        /// Removes the "ALL," marker, doubles single quotes, and turns each comma into "','". For
        /// example, "ALL,A01,B'2" becomes "A01','B''2". Quotes must be doubled before the comma
        /// replacement; otherwise the quotes added around each separator would be doubled too.
        /// </summary>
        private static string ToQuotedList(string selectedValues)
        {
            return selectedValues.Replace("ALL,", "").Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Calls the report service with the period, the filters from reportUtilObj and the user
        /// query. CreateReport expects the returned DataSet to contain a "Result" table with a GB1
        /// column.
        /// </summary>
        private DataSet LoadData()
        {
            Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();            
            DataSet ds = new DataSet();

            ds = reportBAL.LoadTMSThriftLoan(periodObj, reportUtilObj, queryObj, accesstoken);

            return ds;
        }

        /// <summary>
        /// Opens the template from disk, edits its first sheet and saves it back to the same path.
        /// Changes therefore persist in the file between runs, and each run must rewrite every
        /// variable cell, writing blanks where a section is turned off. The style copied from J1 is
        /// applied to every total cell.
        /// </summary>
        private void WriteExcel(string fileName)
        {            
            Aspose.Cells.Workbook Workbook = new Aspose.Cells.Workbook();
            Workbook.Open(MapPath(fileName));
            Aspose.Cells.Worksheets worksheets = Workbook.Worksheets;
            Aspose.Cells.Worksheet worksheet = worksheets[0];
            Aspose.Cells.Cells cells = worksheet.Cells;

            Aspose.Cells.Range rng;


            Aspose.Cells.Style style = cells["J1"].GetStyle();

            // Row indexes are zero-based. This clears 500 rows starting at index 8, removing
            // content that earlier runs wrote below the fixed header rows before the layout is
            // rebuilt.
            cells.DeleteRows(8, 500, true);

            #region Trending Data For Template

            // Zero-based layout rows. The main band starts at row 5, the middle band at row 6, and
            // the GB2 subtotal sits on row 8. The grand total defaults to row 12 with a second
            // grouping and row 9 without, and the branches below adjust these values.
            int GB1_StartRow = 5;
            int GBSub_RowCount = 0;
            int GBMid_StartRow = 6;
            int GBMid_RowCount = 0;
            int GBMid_SubPg = 8;

            int GB2_Sub_StartRow = 0;
            int GB1Sub_SubPg = 0;
            int Grand_StartRow = !string.IsNullOrEmpty(reportUtilObj.GroupBy2.ToString().Trim()) ? 12 : 9;



            // With no grouping, only the grand total row at index 6 is laid out.
            if (string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                Grand_StartRow = 6;

            // Two groupings: both sub-branches give Main rows 5–9 (7−2 = 5 rows), Mid rows 6–8,
            // the GB2 subtotal on row 8 and the GB1 subtotal on row 9. They differ only in the
            // grand total row: 10 when neither subtotal is checked, 11 otherwise.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                GBSub_RowCount = 7;
                GBMid_RowCount = 4;

                if (!chkGB1SubTotal.Checked && !chkGB2SubTotal.Checked)
                {
                    GBSub_RowCount = GBSub_RowCount - 2;
                    Grand_StartRow = 10;
                    GBMid_RowCount = 3;
                    GB1Sub_SubPg = 8;
                    GB2_Sub_StartRow = 9;

                }
                else
                {
                    GBSub_RowCount = GBSub_RowCount - 2;
                    GBMid_RowCount = 3;
                    GB2_Sub_StartRow = 9;
                    GBMid_SubPg = 8;
                    Grand_StartRow = 11;
                    GB1Sub_SubPg = 8;

                }
            }
            else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                GBSub_RowCount = 3;
                GB2_Sub_StartRow = 7;
                Grand_StartRow = chkGB1SubTotal.Checked ? 9 : 8;
                GB1Sub_SubPg = 7;

            }
            #endregion

            // FlexCel treats a range named __Name__ as a band repeated for each record of the data
            // source Name. These names must therefore match sources the report can resolve, and
            // nested bands such as __Mid__ must fall inside __Main__.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                rng = cells.CreateRange(GB1_StartRow, 0, GBSub_RowCount, 14);
                rng.Name = "__Main__";

                if (chkGB1SubTotal.Checked)
                {
                    // One-row band on the same row where the GB1 subtotal tags are written below.
                    rng = cells.CreateRange(GB2_Sub_StartRow, 0, 1, 14);
                    rng.Name = "__GB1Total__";
                }
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                // Rows 6–8, inside Main's rows 5–9, so each outer group repeats its inner groups.
                rng = cells.CreateRange(GBMid_StartRow, 0, GBMid_RowCount, 14);
                rng.Name = "__Mid__";
            }

            // Without the grand total checkbox, no band is named, but the row is still rewritten
            // below with blanks and no borders.
            if (chkGrandTotal.Checked)
            {
                rng = cells.CreateRange(Grand_StartRow, 0, 1, 14);
                rng.Name = "__GTotal__";
                
            }


            // GB2 subtotal row. With the GB2 page break checked, the label and the <#page break>
            // tag go to GB1Sub_SubPg, which is 8 in every two-grouping layout. That puts them on
            // the same row as the GBMid_SubPg totals. Columns 2, 4, 6 and 8 each merge with the
            // next column, while column 10 stays single.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                if (chkGB2PageBrake.Checked)
                    cells[GB1Sub_SubPg, 0].PutValue(chkGB2SubTotal.Checked ? ddlGroupby2.SelectedItem.Text + " Sub Total:<#page break>" : "<#page break>");
                else
                    cells[GBMid_SubPg, 0].PutValue(chkGB2SubTotal.Checked ? ddlGroupby2.SelectedItem.Text + " Sub Total:" : "");

                // Sums the field over the Sub data source at fill time. When the subtotal is off,
                // a blank is written so that tags left by an earlier run are cleared.
                cells[GBMid_SubPg, 2].PutValue(chkGB2SubTotal.Checked ? ("<#Aggregate(sum;Sub.SUBSCRIPT)>") : "");
                rng = cells.CreateRange(GBMid_SubPg, 2, 1, 2);
                rng.Merge();
                cells[GBMid_SubPg, 2].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GBMid_SubPg, 2].SetStyle(style);

                cells[GBMid_SubPg, 4].PutValue(chkGB2SubTotal.Checked ? ("<#Aggregate(sum;Sub.LOAN)>") : "");
                rng = cells.CreateRange(GBMid_SubPg, 4, 1, 2);
                rng.Merge();
                cells[GBMid_SubPg, 4].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GBMid_SubPg, 4].SetStyle(style);

                cells[GBMid_SubPg, 6].PutValue(chkGB2SubTotal.Checked ? ("<#Aggregate(sum;Sub.INTEREST)>") : "");
                rng = cells.CreateRange(GBMid_SubPg, 6, 1, 2);
                rng.Merge();
                cells[GBMid_SubPg, 6].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GBMid_SubPg, 6].SetStyle(style);

                cells[GBMid_SubPg, 8].PutValue(chkGB2SubTotal.Checked ? ("<#Aggregate(sum;Sub.DEPOSIT)>") : "");
                rng = cells.CreateRange(GBMid_SubPg, 8, 1, 2);
                rng.Merge();
                cells[GBMid_SubPg, 8].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GBMid_SubPg, 8].SetStyle(style);

                cells[GBMid_SubPg, 10].PutValue(chkGB2SubTotal.Checked ? "<#Aggregate(sum;Sub.TOTAL)>" : "");
                cells[GBMid_SubPg, 10].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GBMid_SubPg, 10].SetStyle(style);

                // Columns 0–10 get a thin top rule only when the subtotal is shown, and any
                // earlier rule is removed otherwise.
                for (int k = 0; k <= 10; k++)
                {
                    cells[GBMid_SubPg, k].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGB2SubTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                }
            }


            // GB1 subtotal row, written to GB2_Sub_StartRow. Unlike the GB2 row, its values come
            // ready-made from the GB1Total source rather than from Aggregate.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {

                // The if-tag prints a blank instead of a page break when the current Main.GB1
                // equals LastGroup and PagingGB1 is "P", so no break follows the last group. For
                // example, with groups A, B and C and LastGroup "C", breaks come only after A and
                // B.
                if (chkGB1PageBrake.Checked)
                    cells[GB2_Sub_StartRow, 0].PutValue(chkGB1SubTotal.Checked ? ddlGroupby1.SelectedItem.Text + " Sub Total:<#if(AND(trim(<#LastGroup>) = trim(<#Main.GB1>),trim(<#PagingGB1>)=\"P\");\" \";<#page break>;)>" : "<#if(AND(trim(<#LastGroup>) = trim(<#Main.GB1>),trim(<#PagingGB1>)=\"P\");\" \";<#page break>;)>");
                else
                    cells[GB2_Sub_StartRow, 0].PutValue(chkGB1SubTotal.Checked ? ddlGroupby1.SelectedItem.Text + " Sub Total:" : "");

                cells[GB2_Sub_StartRow, 2].PutValue(chkGB1SubTotal.Checked ? ("<#GB1Total.SUBSCRIPT>") : "");
                rng = cells.CreateRange(GB2_Sub_StartRow, 2, 1, 2);
                rng.Merge();
                cells[GB2_Sub_StartRow, 2].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GB2_Sub_StartRow, 2].SetStyle(style);

                cells[GB2_Sub_StartRow, 4].PutValue(chkGB1SubTotal.Checked ? ("<#GB1Total.LOAN>") : "");
                rng = cells.CreateRange(GB2_Sub_StartRow, 4, 1, 2);
                rng.Merge();
                cells[GB2_Sub_StartRow, 4].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GB2_Sub_StartRow, 4].SetStyle(style);

                cells[GB2_Sub_StartRow, 6].PutValue(chkGB1SubTotal.Checked ? ("<#GB1Total.INTEREST>") : "");
                rng = cells.CreateRange(GB2_Sub_StartRow, 6, 1, 2);
                rng.Merge();
                cells[GB2_Sub_StartRow, 6].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GB2_Sub_StartRow, 6].SetStyle(style);

                cells[GB2_Sub_StartRow, 8].PutValue(chkGB1SubTotal.Checked ? ("<#GB1Total.DEPOSIT>") : "");
                rng = cells.CreateRange(GB2_Sub_StartRow, 8, 1, 2);
                rng.Merge();
                cells[GB2_Sub_StartRow, 8].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GB2_Sub_StartRow, 8].SetStyle(style);

                cells[GB2_Sub_StartRow, 10].PutValue(chkGB1SubTotal.Checked ? ("<#GB1Total.TOTAL>") : "");
                cells[GB2_Sub_StartRow, 10].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                cells[GB2_Sub_StartRow, 10].SetStyle(style);

                for (int k = 0; k <= 10; k++)
                {
                    cells[GB2_Sub_StartRow, k].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGB1SubTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                }

            }

   
            // Covers only the single row Grand_StartRow. It writes the label and the GTotal tags
            // in bold, with a thin top rule and a double bottom rule across columns 0–10. When the
            // grand total is unchecked, it writes blanks and clears borders so that nothing from
            // an earlier run remains.
            for (int i = Grand_StartRow; i <= Grand_StartRow; i++)
            {
                cells[Grand_StartRow, 0].PutValue(chkGrandTotal.Checked ? "Grand Total" : "");
                cells[Grand_StartRow, 2].PutValue(chkGrandTotal.Checked ? ("<#GTotal.SUBSCRIPT>") : "");
                cells[Grand_StartRow, 2].SetStyle(style);
                cells[Grand_StartRow, 0].Style.Font.IsBold = true;
                cells[Grand_StartRow, 2].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cells[Grand_StartRow, 2].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Double : Aspose.Cells.CellBorderType.None;
                rng = cells.CreateRange(Grand_StartRow, 2, 1, 2);
                rng.Merge();
                cells[Grand_StartRow, 2].Style.Font.IsBold = true;



                cells[Grand_StartRow, 4].PutValue(chkGrandTotal.Checked ? ("<#GTotal.LOAN>") : "");
                cells[Grand_StartRow, 4].SetStyle(style);
                cells[Grand_StartRow, 4].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cells[Grand_StartRow, 4].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Double : Aspose.Cells.CellBorderType.None;
                rng = cells.CreateRange(Grand_StartRow, 4, 1, 2);
                rng.Merge();
                cells[Grand_StartRow, 4].Style.Font.IsBold = true;

                cells[Grand_StartRow, 6].PutValue(chkGrandTotal.Checked ? ("<#GTotal.INTEREST>") : "");
                cells[Grand_StartRow, 6].SetStyle(style);
                cells[Grand_StartRow, 6].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cells[Grand_StartRow, 6].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Double : Aspose.Cells.CellBorderType.None;
                rng = cells.CreateRange(Grand_StartRow, 6, 1, 2);
                rng.Merge();
                cells[Grand_StartRow, 6].Style.Font.IsBold = true;

                cells[Grand_StartRow, 8].PutValue(chkGrandTotal.Checked ? ("<#GTotal.DEPOSIT>") : "");
                cells[Grand_StartRow, 8].SetStyle(style);
                cells[Grand_StartRow, 8].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cells[Grand_StartRow, 8].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Double : Aspose.Cells.CellBorderType.None;
                rng = cells.CreateRange(Grand_StartRow, 8, 1, 2);
                rng.Merge();
                cells[Grand_StartRow, 8].Style.Font.IsBold = true;

                cells[Grand_StartRow, 10].PutValue(chkGrandTotal.Checked ? ("<#GTotal.TOTAL>") : "");
                cells[Grand_StartRow, 10].SetStyle(style);
                cells[Grand_StartRow, 10].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                cells[Grand_StartRow, 10].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Double : Aspose.Cells.CellBorderType.None;
                cells[Grand_StartRow, 10].Style.Font.IsBold = true;

                for (int j = 0; j <= 10; j++)
                {
                    cells[Grand_StartRow, j].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                    cells[Grand_StartRow, j].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked ? Aspose.Cells.CellBorderType.Double : Aspose.Cells.CellBorderType.None;
                }

            }

            // The saved file is the one CreateReport opens next, so this save and that open must
            // both happen inside TemplateLock.
            Workbook.Save(MapPath(fileName));

        }

        /// <summary>
        /// Loads data outside the lock, then inside it rewrites the template and loads it into
        /// memory. Variables are set and the report is run after the lock is released, working on
        /// the in-memory copy. Every failure path shows a message and returns null, and
        /// ExportReport then writes nothing.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                ExcelFile xls = new XlsFile(true);
                string filetemplate = GetGenerateFilename();
                if (!string.IsNullOrEmpty(filetemplate))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        lock (TemplateLock)
                        {
                            WriteExcel(filetemplate);
                            // The template is opened only when data came back. The null check
                            // below then returns before the unopened workbook is used.
                            if (ds != null)
                                xls.Open(Server.MapPath(filetemplate));
                        }

                        if (ds != null)
                        {
                            companyBAL = new CompanyBALClient();

                            fr.AddTable(ds);

                            // Values for template tags such as <#CompanyName>. Days, Months, Years
                            // and Time use the server's clock at the moment of generation.
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("MonthAndYear", periodObj.MonthName + " " + periodObj.Year);
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                            fr.SetValue("Groupby1", reportUtilObj.GroupBy1);
                            fr.SetValue("Groupby2", reportUtilObj.GroupBy2);
                            fr.SetValue("QueryString", strQueryString);

                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            // "P" feeds the PagingGB1 test inside the page-break tag that
                            // WriteExcel writes for the GB1 subtotal.
                            fr.SetValue("PagingGB1", chkGB1PageBrake.Checked ? "P" : "");
                            fr.SetValue("PagingGB2", chkGB2PageBrake.Checked ? "P" : "");

                            // Sorting the view by GB1 and reading its last position gives the
                            // highest GB1 value. For example, values B, A, C sort to A, B, C, so
                            // LastGroup is "C". The view has no row filter, so Rows.Count matches
                            // the view length. An empty result sets LastGroup to "".
                            if (ds.Tables["Result"].Rows.Count > 0) { 
                                ds.Tables["Result"].DefaultView.Sort = "GB1";                                
                                fr.SetValue("LastGroup", ds.Tables["Result"].DefaultView[ds.Tables["Result"].Rows.Count - 1]["GB1"].ToString());
                            }
                            else
                                fr.SetValue("LastGroup", "");
                                                        
                            fr.Run(xls);

                            return xls;
                        }
                        else
                        {
                            MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is recognised by searching the exception message text. The user
                // then gets a shorter-range prompt instead of the raw message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes the workbook to a memory stream and sends it as an attachment with matching
        /// headers. ToArray returns the whole buffer whatever the stream position is. Response.End
        /// stops the request, so nothing runs after the download is written.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=ThriftAndLoanReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            // ActiveSheet 1 is the first sheet, because FlexCel numbers sheets
                            // from 1. Only that sheet is exported, with standard PDF fonts
                            // replaced by mapped fonts.
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=ThriftAndLoanReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Rejects the two group-bys when they are equal after trimming. It registers a client-side
        /// alert and returns false; empty values pass. By the time this runs, GetValue has already
        /// saved the cookie and promoted a lone GroupBy2.
        /// </summary>
        private bool Check()
        {
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2) && reportUtilObj.GroupBy1.ToString().Trim() == reportUtilObj.GroupBy2.ToString().Trim())
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// GetValue must run before Check, because Check reads the reportUtilObj that GetValue
        /// builds.
        /// </summary>
        protected void btnPDF_Click(object sender, System.EventArgs e)
        {
            GetValue();
            if (Check())
                ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Same sequence as the PDF button, with Excel output.
        /// </summary>
        protected void btnExcel_Click(object sender, System.EventArgs e)
        {
            GetValue();
            if (Check())
                ExportReport(ReportFormat.Excel);
        }
    }
}
