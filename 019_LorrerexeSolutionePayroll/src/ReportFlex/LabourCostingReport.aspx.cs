/*
 * Serves an ASP.NET page that exports labour cost figures for a date range as an Excel workbook or
 * a fixed-width text file, filtered by department and employee multi-select lists. On the first
 * request Page_Load fills the date boxes with the first and last day of the login period and binds
 * both lists. Either export button goes through LoadData, which copies the list selections and
 * dates into the shared labourCost object and fetches one table, FinalTable, through the adapter
 * on an opened database connection. CreateReport merges that table into a template workbook with
 * FlexCel, while WriteToFile pads every cell to a fixed width. The export methods then stream the
 * result as a download and end the response.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.IO;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.LeaveCostService;
using Lorrerex.eSolution.ePayroll.Reports;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class LabourCostingReport : EPayrollBasePage
    {
        /// <summary>
        /// Adapter whose getResult fills the report table from labourCost; it works on the base
        /// page's DbConn, so each call is wrapped in OpenDB and CloseDB.
        /// </summary>
        private LabourCostNewAdapter adpLC = new LabourCostNewAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

    
        /// <summary>
        /// Filter object for the adapter; LoadData overwrites its employee, department and date
        /// fields before each fetch.
        /// </summary>
        private LabourCostNew labourCost = new LabourCostNew();
        private AccessToken accesstoken;
        private Period period;
        private Query query;

        /// <summary>
        /// Upper-cased user id from the session token, set on every request and written into the
        /// workbook's USERID field.
        /// </summary>
        protected string sUserId = string.Empty;
        /// <summary>
        /// Excel is 1, and PDF and TEXT follow as 2 and 3.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF,
            TEXT
        }
    
        #region events

        /// <summary>
        /// This function is called when the server control is first loaded
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">The Event's argument</param>

        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs on every request, postbacks included, so the export handlers that run later in
            // the same request see the current user id.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            accesstoken = GetAccessToken();

            // LoginSession.Period is read as a year-then-month string: characters 0–3 give the
            // year and 4–5 the month, so a period ending in "02" gives the 1st of February of that
            // year.
            DateTime dt = new DateTime(Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4)), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2)), 1);

            // Defaults and list bindings are set only on the first request, so dates and
            // selections the user changed survive the postback from an export button.
            if (!Page.IsPostBack)
            {
                txtFromDate.Text = dt.ToString("dd/MM/yyyy");
                // Adding one month and then subtracting one day lands on the period's last day,
                // e.g. 1 February becomes 1 March and then 28 or 29 February.
                txtToDate.Text = dt.AddMonths(1).AddDays(-1).ToString("dd/MM/yyyy");
                DropdownListDataBind();
                empddlDatabinding();

            }
     
        }
        /// <summary>
        /// Loads active codes in category DEP and binds them to the department list with nothing
        /// checked; when no rows come back the list is left unbound.
        /// </summary>
        private void DropdownListDataBind()
        {
            Code code = new Code();
            code.IsActive = 1;
            code.Category.Code = "DEP";

            AccessToken tempAccessToken = GetAccessToken();
            CodeBALClient client = new CodeBALClient();
            DataTable tblResult = new DataTable();
            tblResult = client.LoadCodeandDescriptionbyCategoryandIsActive(code, tempAccessToken).Tables[0];

            if (tblResult.Rows.Count > 0)
            {
                DataColumn Datacol = tblResult.Columns.Add("DESC_CODE");
                // Computed column that puts the description first and the code in brackets, e.g.
                // description Sales and code S01 give "Sales [S01]". Column 0 is taken as the code
                // and column 1 as the description.
                Datacol.Expression = tblResult.Columns[1].ColumnName + "+' ['+" + tblResult.Columns[0].ColumnName + "+']'";
                tblResult.DefaultView.Sort = tblResult.Columns[1].ColumnName + " ASC";
    
                mtsddlDepartment.TextFieldName = "Desc";
                mtsddlDepartment.ValueFieldName = "Code";
                // Starting with nothing checked leaves the list's value empty, which LoadData
                // later treats as "all departments".
                mtsddlDepartment.ClickOnCheckAll(false);
                mtsddlDepartment.DataBind(tblResult);
            }
        }

        /// <summary>
        /// Fetches the codes and names of the employees that the session's queries allow for the
        /// login period. It adds a Show column joining them, e.g. code E001 and name N give "E001 -
        /// N", and binds the table to the employee list.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal ems = new EMSGlobal();
            AccessToken tempAccessToken = GetAccessToken();
            Period tempPeriod = new Period();
            tempPeriod.Value = Lorrerex.WebUtil.LoginSession.Period;
            Query tempQuery = new Query();
            tempQuery.UQuery = ems.EmsGlobalQuery();
            // UQuery comes from the global EMS query and XQuery from the session token, so the
            // list is limited to what this session may see.
            tempQuery.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            EmployeeBALClient employeeBALClient = new EmployeeBALClient();
            DataTable tblResult = employeeBALClient.LoadEmployeeCodeAndNamebyQueryandYear(tempQuery, tempPeriod, tempAccessToken).Tables[0];

            DataColumn Datacol = tblResult.Columns.Add("Show");
            Datacol.Expression = tblResult.Columns[0].ColumnName + " + ' - ' + " + tblResult.Columns[1].ColumnName;
            mtsddlEmployee.DataBind(tblResult);
           

        }

        /// <summary>
        /// Opens the database and loads the company profile into DbConn's data set under the name
        /// CompanyTable. It returns the trimmed COMPANY value of the first row, or an empty string
        /// when the table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string sCompName = string.Empty;
            bool IsTblCompExist = false;
            IsTblCompExist = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (IsTblCompExist == false)
                return "";
            DataRow drCmp = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            sCompName = drCmp["COMPANY"].ToString().Trim();
         
            CloseDB();
            return sCompName;
        }

        /// <summary>
        /// Turns each selection into the inner part of a quoted IN list: single quotes are doubled
        /// first and commas become ',' so "a,b" becomes a','b. A value of ALL leaves the filter
        /// string empty.
        /// </summary>
        private DataSet LoadData()
        {
            string sEmp = "";
            string sDep = "";
            string sEmpCode = string.Empty;
            string sD = string.Empty;

            // Nothing picked means everything: checking all makes Value non-empty, so the tests
            // below only build a filter for a real subset.
            if (mtsddlDepartment.Value.Trim() == "") mtsddlDepartment.ClickOnCheckAll(true);      

            if (mtsddlEmployee.Value.Trim() == "") mtsddlEmployee.ClickOnCheckAll(true);

            if (mtsddlEmployee.Value != "" && mtsddlEmployee.Value != "ALL")
            {
                // Example: a selection of E1,E2 gives sEmp = E1','E2 and sEmpCode = " E.EMP_NO IN
                // ('E1','E2')".
                sEmp = mtsddlEmployee.Value.Replace("'", "''").Replace(",", "','");
                sEmpCode = " E.EMP_NO IN ('" + mtsddlEmployee.Value.Replace("'", "''").Replace(",", "','") + "')";
            }

            if (mtsddlDepartment.Value != "" && mtsddlDepartment.Value != "ALL")
            {
                sDep = mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','");
                sD = " E.DEPARTMENT_CODE IN ('" + mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','") + "')";
            }

           Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokenDB = GetAccessTokenDB();
           Query query = new Query();
           query.XQuery = EMSGlobal.UserQuery();
           query.XQuery += " AND " + sD + " AND " + sEmpCode;
           string sTableName = "FinalTable";
           
          // The adapter receives these inner IN-list strings, or empty strings for ALL.
          labourCost.Empcode = sEmp;
          labourCost.Department = sDep;
          // Convert.ToDateTime parses with the current culture, so the dd/MM/yyyy text in the
          // boxes is read correctly only under a day-first culture.
          labourCost.DateFrom = Convert.ToDateTime(txtFromDate.Text.ToString().Trim());
          labourCost.DateTo = Convert.ToDateTime( txtToDate.Text.ToString().Trim());

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // The connection is open only around the adapter call. The table is named FinalTable,
            // the name WriteToFile looks it up by.
            OpenDB();
            dt = adpLC.getResult(ref DbConn, labourCost, sTableName);
            CloseDB();
            ds.Tables.Add(dt);

            return ds;
        }

        /// <summary>
        /// Opens the template workbook and fills it only when LoadData returned rows. It sets the
        /// header values and lets FlexCel expand the template from the DataSet. It returns null
        /// after showing a message when there is no data or any exception occurs.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                DataSet doc = LoadData();
                string cURL = string.Empty;

                cURL = "../Upload/ReportFlex/LabourCostReport.xls";

                if (!string.IsNullOrEmpty(cURL))
                {

                    xls.Open(MapPath(cURL));

                    using (var fr = new FlexCelReport())
                    {
                        // The second-table test is guarded by Tables.Count > 1, so a one-table
                        // DataSet is decided by the first table's row count alone.
                        if (doc != null && doc.Tables.Count > 0 && (doc.Tables[0].Rows.Count > 0 || (doc.Tables.Count > 1 && doc.Tables[1].Rows.Count > 0)))
                        {

                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Period", Lorrerex.WebUtil.LoginSession.Period);
                            // Days, Month and Year come from the server's current date without
                            // zero padding, e.g. the 5th gives "5". Time is in 24-hour form.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Month", DateTime.Now.Month.ToString());
                            fr.SetValue("Year", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToString("HH:mm:ss"));
                            fr.SetValue("USERID", sUserId);

                            // AddTable(DataSet) registers every table under its own name, so the
                            // template's data ranges must refer to FinalTable.
                            fr.AddTable(doc);

                            fr.Run(xls);

                            return xls;
                        }                       
                        else
                        {
                            this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false, null);
                            return null;
                        }
                    }
                }
                else
                {
                    this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false, null);
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the exception's message text; a match
                // runs a collection and asks for a shorter date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Cuts or pads each cell to 30 characters and ends each row with a line break, with no
        /// header row. A row of three values is 90 characters plus the newline, and "ABC" becomes
        /// ABC followed by 27 spaces. With no rows it shows a message and returns null. On an
        /// exception it returns the exception's message as the text.
        /// </summary>
        public string WriteToFile()
        {
            string GeneratedString = string.Empty;
            try
            {
                DataSet doc = LoadData();
                int columnWidth = 30; 
                StringBuilder sb = new StringBuilder();

                if (doc != null && doc.Tables.Count > 0 && (doc.Tables[0].Rows.Count > 0))
                {
                    // Rows are read from the table named FinalTable, which is the same table that
                    // Tables[0] checked above.
                    foreach (DataRow row in doc.Tables["FinalTable"].Rows)
                    {
                        foreach (var item in row.ItemArray)
                        {
                            string str = item.ToString(); // Convert the value to a string
                            // A 35-character value keeps only its first 30 characters in the file.
                            if (str.Length > columnWidth)
                            {
                                str = str.Substring(0, columnWidth); // Truncate the string if it exceeds the column width
                            }
                            sb.Append(str.PadRight(columnWidth)); // Pad the string to the fixed column width
                        }
                        sb.AppendLine(); // Move to the next row
                    }

                    GeneratedString = sb.ToString();
                }                
                else
                {
                    this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false, null);
                    return null;
                }

            }
            catch (Exception ex)
            {
                GeneratedString = ex.Message;
            }
            return GeneratedString;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Unchecks empty lists, builds the workbook, saves it to memory and writes it out as
        /// LabourCostReport.xls. Response.End stops the page at that point.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {

            // These run before CreateReport, whose LoadData switches empty lists back to
            // check-all, so an empty selection still exports everyone.
            if (mtsddlEmployee.Value.Trim() == String.Empty) mtsddlEmployee.ClickOnCheckAll(false);
            if (mtsddlDepartment.Value.Trim() == String.Empty) mtsddlDepartment.ClickOnCheckAll(false);

            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {

                    xls.Save(ms);
                    // MemoryStream.ToArray copies the whole buffer whatever the position, so the
                    // rewind does not change the bytes sent.
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "LabourCostReport.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // Echoes the hidden TokenValue field's value in a fileDownloadToken cookie on
                    // the download response.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End ends the request by throwing ThreadAbortException; this method
                    // has no try block, so nothing here catches it.
                    Response.End();
                }
            }
            else
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false, null);
            }
        }

        /// <summary>
        /// A null or empty string from WriteToFile shows "Data not found". Any other string,
        /// including an exception message, is sent as LabourCostReport.txt in UTF-8.
        /// </summary>
        private void ExportToText()
        {
            string GeneratedString = WriteToFile();
            if (!string.IsNullOrEmpty(GeneratedString))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Convert the string into a byte array and write it to the MemoryStream
                    byte[] byteArray = Encoding.UTF8.GetBytes(GeneratedString);
                    ms.Write(byteArray, 0, byteArray.Length);

                    // Reset MemoryStream position to the beginning
                    ms.Position = 0;

                    // Clear the response and set up the download with .txt format
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=LabourCostReport.txt");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "text/plain"; // Set the response as a plain text file
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
            else
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false, null);
            }
        }

        #endregion
        #region button events

   

        /// <summary>
        /// Passes Excel to ExportReport, which builds the workbook through CreateReport.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        #endregion

        protected void btnExportText_Click(object sender, EventArgs e)
        {
            ExportToText();
        }
    }
}
