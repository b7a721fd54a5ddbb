/*
 * Serves a page that exports the checklist payroll report as an Excel download. On the first
 * request it fills the period dropdown from the period profile table, and fills the department and
 * cost centre from/to dropdown pairs from the code service. When the export button posts back, the
 * chosen period and ranges go to the checklist payroll adapter. The resulting rows are merged into
 * an Excel template through FlexCel. CreateReport either returns the filled workbook or shows a
 * message and returns null, and ExportReport streams a non-null workbook to the response as an
 * attachment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Aspose.Cells;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Summary description for ChecklistPayrollReport
    /// </summary>
    public class ChecklistPayrollReport : EPayrollBasePage
    {
        #region Declaration

        /// <summary>
        /// Each adapter fills a named table in DbConn's data set, and every call on this page is
        /// made between OpenDB and CloseDB.
        /// </summary>
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        ChecklistPayrollAdapter adpChecklistPayroll = new ChecklistPayrollAdapter();

        #endregion

        #region Declaration BO

        /// <summary>
        /// Fetched on every request in Page_Load and passed to the code service calls that bind the
        /// department and cost centre lists.
        /// </summary>
        private AccessToken accessToken;
        private Period period;
        private Query query;
        protected string sPeriod = string.Empty;
        /// <summary>
        /// Upper-cased user id taken from the session token on every request and written into the
        /// report's USERID field.
        /// </summary>
        protected string sUserId = string.Empty;

        #endregion

        #region WebServices Client

        /// <summary>
        /// Code service client; each binding method creates a new one before loading its category.
        /// </summary>
        CodeBALClient codeBAL;

        #endregion

        #region Controls

        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        /// <summary>
        /// Its value is sent back as the fileDownloadToken cookie together with the file, so the
        /// browser can tell when the download has arrived.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upChecklistPayrollReport;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel FTPanel;
        protected Label lblFromEmployee;
        protected DropDownList ddlPeriod;
        protected Label lblDeparmentFrom;
        protected DropDownList ddlDepartmentFrom;
        protected Label lblCostCentreFrom;
        protected DropDownList ddlCostCentreFrom;
        protected Label lblDepartmentTo;
        protected DropDownList ddlDepartmentTo;
        protected Label lblCostCentreTo;
        protected DropDownList ddlCostCentreTo;
        protected Button btnExportToExcel;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label1;

        #endregion

        #region Event Handler

        /// <summary>
        /// The token and user id are refreshed on postbacks too, because the export needs the user
        /// id. The dropdowns are bound only on the first request, so postbacks keep the user's
        /// selections from view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //initialize token
            accessToken = GetAccessToken();
            // Requires an EPayrollToken entry in the session; without one the cast yields null and
            // reading SUserId throws.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            if (!Page.IsPostBack)
            {
                //Bind ddlPeriod
                string sPayrollPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                // The login token's current period becomes the default selection.
                BindDDLPeriod(ddlPeriod, sPayrollPeriod);

                //Bind department
                BindDepartment();

                //Bind cost centre
                BindCostCentre();
            }
        }

        #endregion

        #region Dropdown list databinding

        /// <summary>
        /// Bind ddlPeriod
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="sPeriod"></param>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();
            // Loads every period profile row into the "Period" table; if the adapter fails, the
            // list stays empty and no selection is set.
            bool bRet = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!bRet) { return; }
            ListItem item;
            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                item = new ListItem();
                // Only Value is set; a ListItem with no Text displays its Value, so each entry
                // shows the period code itself.
                item.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(item);
            }
            DbConn.dbDataSet.Tables["Period"].Dispose();
            // The login period must be among the loaded rows, because setting SelectedValue to a
            // value missing from the list throws.
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }

        /// <summary>
        /// Bind department
        /// </summary>
        protected void BindDepartment()
        {
            Code code = new Code();
            DataTable dt = new DataTable();

            codeBAL = new CodeBALClient();

            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            // Only the first table of the service result is used. Its first two columns form the
            // display text, and it must also contain a column named CODE for the value field.
            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accessToken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // DESC_CODE is a computed column. In display-by-code mode, a row whose first two
                // columns hold "D01" and "Finance" shows "D01 [Finance]"; otherwise it shows
                // "Finance [D01]".
                DataColumn dtColumn = dt.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    dtColumn.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                    // Binding to a DataTable enumerates its DefaultView, so the items come out
                    // sorted by whichever column leads the display text.
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    dtColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                }

                // Both dropdowns bind the same table and sort, so the from and to lists hold
                // identical items in the same order.
                ddlDepartmentFrom.DataSource = dt;
                ddlDepartmentFrom.DataTextField = "DESC_CODE";
                ddlDepartmentFrom.DataValueField = "CODE";
                ddlDepartmentFrom.DataBind();

                ddlDepartmentTo.DataSource = dt;
                ddlDepartmentTo.DataTextField = "DESC_CODE";
                ddlDepartmentTo.DataValueField = "CODE";
                ddlDepartmentTo.DataBind();

                // The default range covers everything, from the first item to the last; with 12
                // departments that is index 0 and index 11.
                ddlDepartmentFrom.SelectedIndex = 0;
                ddlDepartmentTo.SelectedIndex = ddlDepartmentFrom.Items.Count - 1;
            }
            else
            {
                // With no codes returned, each dropdown gets a single blank item.
                ddlDepartmentFrom.Items.Insert(0, new ListItem("", ""));
                ddlDepartmentTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Bind cost centre
        /// </summary>
        protected void BindCostCentre()
        {
            // Follows the same steps as the department binding, using category CST for the cost
            // centre pair; the same column, sort and default-range rules apply.
            Code code = new Code();
            DataTable dt = new DataTable();

            codeBAL = new CodeBALClient();

            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";
            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accessToken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn dtColumn = dt.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    dtColumn.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    dtColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                }

                ddlCostCentreFrom.DataSource = dt;
                ddlCostCentreFrom.DataTextField = "DESC_CODE";
                ddlCostCentreFrom.DataValueField = "CODE";
                ddlCostCentreFrom.DataBind();

                ddlCostCentreTo.DataSource = dt;
                ddlCostCentreTo.DataTextField = "DESC_CODE";
                ddlCostCentreTo.DataValueField = "CODE";
                ddlCostCentreTo.DataBind();

                ddlCostCentreFrom.SelectedIndex = 0;
                ddlCostCentreTo.SelectedIndex = ddlCostCentreFrom.Items.Count - 1;
            }
            else
            {
                ddlCostCentreFrom.Items.Insert(0, new ListItem("", ""));
                ddlCostCentreTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        #endregion

        #region GetCompanyName

        /// <summary>
        /// get companyname
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {
            OpenDB();
            string company = string.Empty;
            // Reads only the first row of the company profile table, so an empty table makes
            // Rows[0] throw. Returns an empty string when the adapter reports failure.
            bool bRet = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bRet) { return ""; }
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            company = dr["COMPANY"].ToString().Trim();
            CloseDB();
            return company;
        }

        #endregion

        #region Report

        /// <summary>
        /// Get report template file path.
        /// </summary>
        private string GetGenerateFilename()
        {
            // Relative path; CreateReport resolves it with Page.MapPath, so it is taken relative
            // to this page's folder.
            return "../Upload/ReportFlex/ChecklistPayrollReport.xls";
        }

        /// <summary>
        /// Load data
        /// </summary>
        /// <returns></returns>
        private DataSet LoadData()
        {
            //Create dictionary and add search parameter
            Dictionary<string, object> query = new Dictionary<string, object>();

            // The keys sPeriod, depList and cstList are what the checklist adapter receives. Each
            // range value is built by EMSGlobal.SetFromToQuery from a from/to dropdown pair.
            query.Add("sPeriod", ddlPeriod.SelectedValue.ToString().Trim());//Selected Period Value

            //department dropdown Query
            query.Add("depList", EMSGlobal.SetFromToQuery(ddlDepartmentFrom, ddlDepartmentTo));

            //Cost centre dropdown Query
            query.Add("cstList", EMSGlobal.SetFromToQuery(ddlCostCentreFrom, ddlCostCentreTo));

            OpenDB();
            // Rows land in the ChecklistPayroll table of DbConn's data set, and that whole data
            // set is what this method returns.
            adpChecklistPayroll.getData(ref DbConn, false, query, "ChecklistPayroll");
            CloseDB();
            return DbConn.dbDataSet;        
        }

        /// <summary>
        /// Get report excel template and bind customer_profile data and create customized report.
        /// </summary>
        private ExcelFile CreateReport()
        {
            // Returns the filled XlsFile. It returns null, after showing a message, when there are
            // no rows, when the template path is empty, or when any exception is thrown.
            // ExportReport uses that null to skip the download.
            try
            {
                //Create file object
                XlsFile xlsfile = new XlsFile(true);
                string pId = GetGenerateFilename();
                if (!string.IsNullOrEmpty(pId))
                {
                    xlsfile.Open(Page.MapPath(pId));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        //Create data to set into report template
                        DataSet ds = LoadData();
                        // Looking up ChecklistPayroll by name throws if the adapter created no
                        // such table, and that exception is handled by the catch below.
                        if (ds.Tables["ChecklistPayroll"].Rows.Count > 0)
                        {
                            //add datable
                            fr.AddTable(ds);

                            //set value
                            fr.SetValue("COMPANYNAME", GetCompanyName());
                            // Day, month and year are sent as separate unpadded numbers, such as 5
                            // rather than 05. TIME uses the server culture's long time format.
                            fr.SetValue("DAYS", DateTime.Now.Day.ToString());
                            fr.SetValue("MONTHS", DateTime.Now.Month.ToString());
                            fr.SetValue("YEARS", DateTime.Now.Year.ToString());
                            fr.SetValue("TIME", DateTime.Now.ToLongTimeString());

                            // The heading uses the period chosen in the dropdown, matching the
                            // data.
                            fr.SetValue("PERIOD", ddlPeriod.SelectedValue.ToString().Trim());
                            fr.SetValue("USERID", sUserId);

                            //Generate report
                            fr.Run(xlsfile);
                            // Run fills the opened template in place, so the same object now holds
                            // the finished report.
                            return xlsfile;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "No data generated.");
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
                // Memory exhaustion is detected by searching the message text for the exception
                // name. The handler then forces a garbage collection before asking the user to
                // narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Using Flex to export the report.
        /// </summary>
        private void ExportReport()
        {
            // The workbook is saved into memory first, so its byte length can go into
            // Content-Length before the body is written.
            ExcelFile xlsfile = CreateReport();

            if (xlsfile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    xlsfile.Save(ms);
                    ms.Position = 0;

                    //Prepare response headers and ready to download the report.
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=Checklist Payroll Report.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());

                    //for download progress bar
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    // Flush sends the headers, cookie and file bytes. Response.End then ends the
                    // request, so no page markup is appended to the file.
                    Response.Flush();
                    Response.End();
                }
            }
            else
            {
                // Reached after CreateReport has already shown its own message, so the user sees a
                // second, informational box.
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false);
            }
        }
        #endregion

        #region Button Events
        /// <summary>
        /// To generate the report in xls.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            //Generate Report Checklist Payroll
            ExportReport();
        }

        #endregion
    }
}
