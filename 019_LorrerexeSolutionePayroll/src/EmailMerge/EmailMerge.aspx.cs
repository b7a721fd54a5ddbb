/*
 * Runs a mail merge that fills a stored Excel template with payroll report rows and the employee's
 * company details. The user can preview it one employee at a time, export it, or email each
 * employee an encrypted PDF. Every action first fills the shared DbConn.dbDataSet table
 * "MailCount" through OpenEmpTrxTableByMailMerge. The rows for one employee are then copied into a
 * table named "MAIL" whose columns are renamed by position, and a company table named "CMP" is
 * added. CreateReport then decodes the chosen template from its base64 record onto disk and runs
 * the report over it. HiddenFieldEmployee carries the previewed row index across postbacks, so
 * ExportReport depends on PreviewMail having set it first.
 */
using Microsoft.SqlServer.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
namespace Lorrerex.eSolution.ePayroll.EmailMerge
{
    public partial class EmailMerge : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Replaced with a new instance by ExportReport, PreviewMail and btnSend_Click before each
        /// use, so no criteria carry over from one action to the next.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem itemReportWriter = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();
        /// <summary>
        /// The service clients are created inside the methods that use them rather than here, so
        /// each call site works on a new client.
        /// </summary>
        Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;
        Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient reportmainBAL;
        Lorrerex.eSolution.ePayroll.FlexReportService.FlexReportBALClient flexreportBAL;
        Lorrerex.eSolution.ePayroll.Adapter.FlexReportAdapter adpFlexReport = new Lorrerex.eSolution.ePayroll.Adapter.FlexReportAdapter();
        Lorrerex.eSolution.ePayroll.Adapter.MailMergeAdapter adpMailMerge = new Lorrerex.eSolution.ePayroll.Adapter.MailMergeAdapter();
        Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adpEmployee = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
        /// <summary>
        /// Opens the database connection on every request, because every handler below reads or
        /// writes through DbConn.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            OpenDB();

            // Adds a client-side confirm box to the delete link; returning false from onclick
            // stops the postback, so linkbtnDelete_Click runs only when the user confirms.
            linkbtnDelete.Attributes.Add("onclick", "if(confirm('Are you sure to delete your mail template?')){}else{return false}");

            // The dropdowns are bound only on the first request; on postbacks they are restored
            // from view state so the user's selections survive.
            if (!IsPostBack)
            {
                BindReportName();
                BindReportTemplate();

                // The existence check below reads the "IDTEMP" table from DbConn's dataset, not
                // the string this call returns, so it needs that table to be present after the
                // call.
                string uiTemplateId = adpFlexReport.GetReportID(ref DbConn, false);

                //To check whether standard template is existed. 
                string searchTemplate = "StandardTemplate";
                // Compares RPTNAME with a case-sensitive string equality; a row whose RPTNAME is
                // null simply does not match.
                bool isExisted = DbConn.dbDataSet.Tables["IDTEMP"].AsEnumerable().Any(row => searchTemplate == row.Field<String>("RPTNAME"));
                // When no row is named "StandardTemplate", the built-in template file is seeded
                // into the table on the first load.
                if (!isExisted)
                {
                    InsertStandardTemplate();
                }
            }
        }

        #region Page Loads

        /// <summary>
        /// Seeds the default template by reading StandardTemplate.xls from the upload folder and
        /// storing it base64-encoded as a new template record of type "T" under a fresh report id.
        /// It then rebinds the template dropdown so the new entry shows up.
        /// </summary>
        private void InsertStandardTemplate()
        {
            Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem mailTemplateStandard = new Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem();
            // The file must exist at this path, or the FileStream constructor throws and no record
            // is stored.
            System.IO.FileStream fstream = new System.IO.FileStream(Server.MapPath("../upload/reportflex/StandardTemplate.xls"), System.IO.FileMode.Open);
            byte[] data = new byte[fstream.Length];
            fstream.Read(data, 0, (int)fstream.Length);

            // Templates live in the database as base64 text; CreateExcelTemplate and
            // linkbtnDownloadTemplate_Click decode this same field back to bytes.
            mailTemplateStandard.ReportCode = Convert.ToBase64String(data);
            fstream.Close();


            mailTemplateStandard.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
            mailTemplateStandard.ReportName = "StandardTemplate";
            // Commas in the description become two single quotes, so "Monthly, final" is stored as
            // "Monthly'' final".
            mailTemplateStandard.ReportDescr = txtDescr.Text.ToString().Replace(",", "''");
            mailTemplateStandard.ReportFormat = "Excel";
            mailTemplateStandard.Remarks = "-";
            // Expects an EPayrollToken in the session; the user id is stored upper-cased.
            mailTemplateStandard.AddUser = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            mailTemplateStandard.AddDate = DateTime.Now.ToString();
            mailTemplateStandard.IsShare = "0";
            mailTemplateStandard.RptType = "T";

            bool bSave = adpFlexReport.InsertTableFlexReport(ref DbConn, false, mailTemplateStandard);

            BindReportTemplate();
        }

        /// <summary>
        /// Fills the report dropdown from the report service using two filter entries for the
        /// current user, one of type "F" and one of type "T", both flagged shared.
        /// </summary>
        protected void BindReportName()
        {
            reportmainBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();
            DataTable ds;
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
            List<Lorrerex.eSolution.ePayroll.BO.ReportMain> _userrpt = new List<Lorrerex.eSolution.ePayroll.BO.ReportMain>();

            _userrpt.Add(new Lorrerex.eSolution.ePayroll.BO.ReportMain());
            _userrpt[_userrpt.Count - 1].Type = "F";
            _userrpt[_userrpt.Count - 1].User.UserID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            _userrpt[_userrpt.Count - 1].IsShared = true;

            _userrpt.Add(new Lorrerex.eSolution.ePayroll.BO.ReportMain());
            _userrpt[_userrpt.Count - 1].User.UserID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            _userrpt[_userrpt.Count - 1].Type = "T";
            _userrpt[_userrpt.Count - 1].IsShared = true;

            // Only the first table of the returned DataSet is used.
            ds = reportmainBAL.LoadIDandNamebyListTypeandSelectionOrUser(_userrpt, accesstoken).Tables[0];

            // When the service returns no rows, the dropdown is not rebound, so it keeps whatever
            // items it already had.
            if (ds.Rows.Count > 0)
            {
                // Inserts an empty first entry, with 0 in column 0 and "" in column 1, so that
                // nothing is picked until the user chooses a report.
                DataRow dr = ds.NewRow();
                dr[0] = 0;
                dr[1] = "";
                ds.Rows.InsertAt(dr, 0);
                ddlRptName.DataSource = ds;
                ddlRptName.DataBind();
            }
        }

        /// <summary>
        /// Rebinds the template dropdown with the current user's templates of types "T" and "C". It
        /// is called again after every insert, upload and delete so the list matches the table.
        /// </summary>
        protected void BindReportTemplate()
        {
            List<Lorrerex.eSolution.ePayroll.BO.FlexReport> _userrpt = new List<Lorrerex.eSolution.ePayroll.BO.FlexReport>();
            flexreportBAL = new Lorrerex.eSolution.ePayroll.FlexReportService.FlexReportBALClient();

            _userrpt.Add(new Lorrerex.eSolution.ePayroll.BO.FlexReport());
            _userrpt[_userrpt.Count - 1].User.UserID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            _userrpt[_userrpt.Count - 1].Type = "T";

            _userrpt.Add(new Lorrerex.eSolution.ePayroll.BO.FlexReport());
            _userrpt[_userrpt.Count - 1].User.UserID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            _userrpt[_userrpt.Count - 1].Type = "C";

            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
            // The service takes an array, so the filter list is converted before the call.
            ddlMergeFile.DataSource = flexreportBAL.LoadIDandNamebyListTypeandUser(_userrpt.ToArray(), accesstoken);
            ddlMergeFile.DataBind();
        }

        #endregion

        #region Button Click

        /// <summary>
        /// Checks that a template and a report are chosen, then starts the preview at the first
        /// employee.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            if (ddlMergeFile.SelectedIndex.ToString() == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose template!");
                return;
            }

            if (ddlRptName.SelectedValue.ToString() == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose one report!");
                return;
            }

            // Flag "0" makes PreviewMail reset HiddenFieldEmployee to index 0.
            PreviewMail("0");

        }

        /// <summary>
        /// Steps the preview back one row; PreviewMail keeps the index from going below 0.
        /// </summary>
        protected void btnPreviousEmployee_Click(object sender, EventArgs e)
        {

            PreviewMail("-1");
        }

        /// <summary>
        /// Steps the preview forward one row; PreviewMail keeps the index below the row count.
        /// </summary>
        protected void btnNextEmployee_Click(object sender, EventArgs e)
        {
            PreviewMail("1");
        }

        #endregion

        #region Excel Report

        /// <summary>
        /// Both export buttons pass ReportType.PivotTable; that value reaches only GetTPaperSize.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }

        /// <summary>
        /// Selects the output branch in ExportReport: PDF takes its own case, and any other value
        /// falls through to the Excel default.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Passed on only to GetTPaperSize; among these values, only PivotTable is used in this
        /// file.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        /// <summary>
        /// Returns A4 whatever report type is passed in.
        /// </summary>
        private FlexCel.Core.TPaperSize GetTPaperSize(ReportType reportType)
        {
            return FlexCel.Core.TPaperSize.A4;
        }

        /// <summary>
        /// Renders the template for the previewed employee and streams it to the browser as
        /// MailMerge.pdf or MailMerge.xls. The CMP table belongs to the employee at
        /// HiddenFieldEmployee, while the MAIL table holds every row of MailCount.
        /// </summary>
        protected void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string uiFlexTemplateID = ddlMergeFile.SelectedItem.Value.ToString();

            itemReportWriter = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();
            // The period comes from a separate LoginToken session object, while the user filters
            // below come from EPayrollToken.
            itemReportWriter.Period = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            itemReportWriter.Cycle = "E";
            itemReportWriter.ReportId = int.Parse(ddlRptName.SelectedItem.Value.ToString());
            itemReportWriter.ReportType = "T";
            // The checkbox decides whether terminated staff are included, passed on as "1" or "0".
            itemReportWriter.IncludeResign = chkTerminateStuff.Checked ? "1" : "0";

            System.Web.UI.WebControls.GridView dgSelect = new System.Web.UI.WebControls.GridView();

            string s_empno = "";

            //ems global
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal clsEms = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            String iEmsGlobalQuery = clsEms.EmsGlobalQuery();
            String strXQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).XQuery;
            string sIsWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            string waccess = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).WQUERY;

            // An empty employee filter is passed, so MailCount holds every row the report and
            // access filters allow; a false result stops the export with a "No Data!" message.
            bool bOpenTbl = adpMailMerge.OpenEmpTrxTableByMailMerge(ref DbConn, false, itemReportWriter, "MailCount", s_empno, dgSelect, strXQuery, iEmsGlobalQuery, waccess, sIsWage);

            if (!bOpenTbl)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Data!");
                return;
            }

            System.Data.DataTable dT = DbConn.dbDataSet.Tables["MailCount"];

            // Clone copies only the schema, so the columns can be renamed on the new table without
            // touching MailCount in the shared dataset.
            DataTable tblSortedReader = DbConn.dbDataSet.Tables["MailCount"].Clone();
            tblSortedReader.TableName = "MAIL";
            tblSortedReader.Clear();
            int totalEmpCount = dT.Rows.Count;

            // Uses the row index stored by PreviewMail; int.Parse throws if the field is empty or
            // not numeric, and the indexer throws if the index is at or past the row count.
            DataRow item = dT.Rows[int.Parse(HiddenFieldEmployee.Value)];

            // Select with no filter returns all rows, so the exported MAIL table contains every
            // employee's rows.
            foreach (DataRow dr in dT.Select())
                tblSortedReader.ImportRow(dr);

            DataSet dataset = new DataSet();
            // Renames the columns by position so the template refers to Column0, Column1 and so
            // on; for example, the third column of MailCount becomes Column2.
            for (int i = 0; i < tblSortedReader.Columns.Count; i++)
            {
                tblSortedReader.Columns[i].ColumnName = "Column" + i;
            }
            dataset.Tables.Add(tblSortedReader);

            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Employee employee = new Lorrerex.eSolution.ePayroll.BO.Employee();
            employee.No = item["Employee_EMP_NO"].ToString().Trim();
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
            // Copy is needed because a DataTable can belong to only one DataSet, and Tables.Add
            // throws if the table already belongs to the service's DataSet.
            dataset.Tables.Add(companyBAL.LoadNameandWebsitebyEmployeeCode(employee, accesstoken).Tables[0].Copy());
            // The template refers to the company fields by the table name "CMP", and to the merge
            // rows by "MAIL".
            dataset.Tables[dataset.Tables.Count - 1].TableName = "CMP";

            // CreateReport returns null on any failure after showing its own message, and in that
            // case nothing is written to the response.
            FlexCel.Core.ExcelFile xls = CreateReport(dataset, uiFlexTemplateID);
            
            if (xls != null)
            {
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    string fileName = "MailMerge";
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                FlexCel.Core.TPaperSize paperSize = GetTPaperSize(reportType);
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                // Replaces all fonts in the PDF output instead of embedding the
                                // workbook's fonts.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                // FlexCel numbers sheets from 1, so only the first sheet is set
                                // active before the PDF export.
                                int sheetIndex = 1;
                                xls.ActiveSheet = sheetIndex;

                                pdf.Workbook = xls;
                                pdf.Export(stream);
                                stream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(stream.ToArray());
                                // Response.End ends the request by aborting the thread, so nothing
                                // after it in this handler runs.
                                Response.End();

                            }
                            break;
                        default:
                            // The default branch covers Excel and any other format value, saving
                            // the workbook in its native format.
                            xls.Save(stream);
                            stream.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentType = "application/ms-excel";
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.BinaryWrite(stream.ToArray());
                            Response.End();

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads MailCount, moves HiddenFieldEmployee according to flag ("0" reset, "1" next, "-1"
        /// previous, anything else unchanged), and renders the template for that row's employee
        /// into the popup viewer. It gathers every MailCount row with the same employee number into
        /// MAIL.
        /// </summary>
        protected void PreviewMail(string flag)
        {
            string UIFLEXID = ddlMergeFile.SelectedItem.Value.ToString();

            itemReportWriter = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();
            itemReportWriter.Period = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            itemReportWriter.Cycle = "E";
            itemReportWriter.ReportId = int.Parse(ddlRptName.SelectedItem.Value.ToString());
            itemReportWriter.ReportType = "T";
            itemReportWriter.IncludeResign = chkTerminateStuff.Checked ? "1" : "0";

            System.Web.UI.WebControls.GridView dgSelect = new System.Web.UI.WebControls.GridView();

            string strEmpNo = "";

            if (strEmpNo.Length > 3)
            {
                strEmpNo = strEmpNo.Substring(0, strEmpNo.Length - 3);
            }

            //ems global
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal clsEms = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            String iEmsGlobalQuery = clsEms.EmsGlobalQuery();
            String strXQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).XQuery;
            string sIsWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            string waccess = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).WQUERY;

            // Same data load as ExportReport and btnSend_Click; a false result shows "No Data!"
            // and leaves the index and the viewer as they were.
            bool bOpenTbl = adpMailMerge.OpenEmpTrxTableByMailMerge(ref DbConn, false, itemReportWriter, "MailCount", strEmpNo, dgSelect, strXQuery, iEmsGlobalQuery, waccess, sIsWage);

            if (!bOpenTbl)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Data!");
                return;
            }

            System.Data.DataTable dTrans = DbConn.dbDataSet.Tables["MailCount"];

            // The navigation buttons are enabled only when there is more than one row; the count
            // is of rows, not of distinct employees.
            if (dTrans.Rows.Count > 1)
            {
                btnPrivious.Enabled = true;
                btnNextEmployee.Enabled = true;
            }
            else
            {
                btnPrivious.Enabled = false;
                btnNextEmployee.Enabled = false;
            }

            DataTable tblSortedReader = DbConn.dbDataSet.Tables["MailCount"].Clone();
            tblSortedReader.TableName = "MAIL";
            tblSortedReader.Clear();
            int totalEmpCount = dTrans.Rows.Count;
            // Moving forward from the last row is undone; with 3 rows, index 2 becomes 3, which
            // equals the count, so it goes back to 2.
            if (flag == "1")
            {
                HiddenFieldEmployee.Value = (int.Parse(HiddenFieldEmployee.Value) + 1).ToString();
                if (int.Parse(HiddenFieldEmployee.Value) == dTrans.Rows.Count)
                {
                    HiddenFieldEmployee.Value = (int.Parse(HiddenFieldEmployee.Value) - 1).ToString();
                }
            }
            
            // Moving back from the first row is clamped; index 0 becomes -1 and is then reset to
            // "0".
            if (flag == "-1")
            {
                HiddenFieldEmployee.Value = (int.Parse(HiddenFieldEmployee.Value) - 1).ToString();
                if (int.Parse(HiddenFieldEmployee.Value) < 0)
                {
                    HiddenFieldEmployee.Value = "0";
                }

            }

            if (flag == "0")
                HiddenFieldEmployee.Value = "0";

            // The index counts rows, so when an employee has several rows, stepping can show the
            // same employee again.
            var item = dTrans.Rows[int.Parse(HiddenFieldEmployee.Value)];
            // Filters on the trimmed employee number of the current row and copies every matching
            // row into MAIL.
            DataRow[] dr = dTrans.Select("Employee_EMP_NO='" + item["Employee_EMP_NO"].ToString().Trim() + "'");
            foreach (DataRow drs in dr)
                tblSortedReader.ImportRow(drs);

            DataSet dataset = new DataSet();
            for (int i = 0; i < tblSortedReader.Columns.Count; i++)
            {
                tblSortedReader.Columns[i].ColumnName = "Column" + i;
            }
            dataset.Tables.Add(tblSortedReader);

            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Employee employee = new Lorrerex.eSolution.ePayroll.BO.Employee();
            employee.No = item["Employee_EMP_NO"].ToString().Trim();
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
            dataset.Tables.Add(companyBAL.LoadNameandWebsitebyEmployeeCode(employee, accesstoken).Tables[0].Copy());
            dataset.Tables[dataset.Tables.Count - 1].TableName = "CMP";
            // The same MAIL and CMP layout as in the send loop, so the preview shows what each
            // employee would receive.
            FlexCel.Core.ExcelFile xls = CreateReport(dataset, UIFLEXID);

            if (xls != null)
            {
                // Opens the modal popup and hands the workbook to the viewer, which renders its
                // first sheet as HTML.
                ModalPopupExtenderReport.Show();
                xls.ActiveSheet = 1;
                FlexCelAspViewer1.RelativeImagePath = "";
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }


        #endregion

        /// <summary>
        /// Adds a user template after checks on the name, the content type, the extension and the
        /// file header. The file is stored base64 in the template table under its name without the
        /// extension, and the new entry is selected.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            bool bFound = false;
            string filename = FileSave.PostedFile.FileName;
            string fileExtension = System.IO.Path.GetExtension(FileSave.FileName);
            // Accepts one dot between a base name and an extension of 1 to 10 characters, both
            // made of letters, digits, space, "?", ",", "_" or "-"; "Pay Slip_2.xlsx" passes,
            // while "a.b.xls" and any name carrying a backslash path are rejected.
            Regex oRegex = new Regex("^([a-zA-Z0-9? ,_-]+)\\.(?!\\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\\.)$");

            if (!(oRegex.IsMatch(filename)))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.");
                return;
            }

            // The browser-reported MIME type must be one of the two Excel types; the extension and
            // header checks below must also pass.
            switch (FileSave.PostedFile.ContentType)
            {
                case "application/vnd.ms-excel":
                    break;
                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                    break;
                default:
                    MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload Excel file!");
                    return;
            }

            switch (fileExtension.Trim().ToLower())
            {
                case ".xls":
                    break;
                case ".xlsx":
                    break;
                default:
                    MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload Excel file!");
                    return;
            }


            // A header check in the base page is applied as well, so a renamed non-Excel file with
            // an Excel extension and MIME type is still rejected.
            if (!ValidateUploadedFileHeader(FileSave, fileExtension)) {
                MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload Excel file!");
                return;

            }
            if (filename.Length == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "File Not Found");
                return;
            }

            // Keeps only the part after the last backslash, then splits on "." so that part [0]
            // becomes the template name.
            string[] sPublication1 = filename.Split('\\');
            filename = sPublication1[sPublication1.Length - 1];
            sPublication1 = filename.Split('.');

            // Looks for a duplicate by comparing upper-cased, trimmed names against every dropdown
            // entry; a match of any entry blocks the upload.
            for (int i = 0; i < ddlMergeFile.Items.Count; i++)
            {
                if (ddlMergeFile.Items[i].Text.ToUpper().Trim() == sPublication1[0].Trim().ToUpper())
                {
                    bFound = true;
                }
            }

            if (bFound)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Template Name Exists");
                return;
            }

            // The file is written to disk only so it can be read back as bytes, and it is deleted
            // again once encoded.
            FileSave.PostedFile.SaveAs(Server.MapPath("../upload/reportflex/" + filename));

            Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem mailTemplate = new Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem();
            System.IO.FileStream fstream = new System.IO.FileStream(Server.MapPath("../upload/reportflex/" + filename), System.IO.FileMode.Open);
            byte[] data = new byte[fstream.Length];
            fstream.Read(data, 0, (int)fstream.Length);

            mailTemplate.ReportCode = Convert.ToBase64String(data);
            fstream.Close();

            System.IO.File.Delete(Server.MapPath("../upload/reportflex/" + filename));

            // Takes a new id from the adapter; it is also used below to select the new template in
            // the dropdown.
            mailTemplate.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
            mailTemplate.ReportName = sPublication1[0];
            mailTemplate.ReportDescr = txtDescr.Text.ToString().Replace(",", "''");
            mailTemplate.ReportFormat = "Excel";
            mailTemplate.Remarks = "-";
            mailTemplate.AddUser = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            mailTemplate.AddDate = DateTime.Now.ToString();
            mailTemplate.IsShare = "0";
            mailTemplate.RptType = "T";

            bool bSave = adpFlexReport.InsertTableFlexReport(ref DbConn, false, mailTemplate);

            BindReportTemplate();

            // Selecting by the new id relies on BindReportTemplate having just reloaded the list
            // with the inserted record.
            if (ddlMergeFile.Items.Count > 0)
                ddlMergeFile.SelectedValue = mailTemplate.ReportID;

            txtDescr.Text = "";

            MsgBoxPayroll(Page, MessageIcon.Success, "Upload Successfully.");


        }

        /// <summary>
        /// For each row of MailCount, renders the template for that row's employee and exports the
        /// first sheet to PDF. It encrypts the PDF with the employee's open-file password and
        /// emails it to the employee's stored address. Each PDF sits in its own GUID folder, which
        /// is deleted after every attempt, and one audit record is written at the end.
        /// </summary>
        protected void btnSend_Click(object sender, EventArgs e)
        {
            int emailsSend = 0;

            if (ddlMergeFile.SelectedItem.Value.Trim() == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "Please choose template!");
                return;
            }

            if (ddlRptName.SelectedValue.ToString() == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose one report!");
                return;
            }

            String filename = "";
            // Despite the variable name, this is the template id taken from the dropdown value;
            // GetFileName resolves it to the stored name.
            string uiFlexTemplateName = ddlMergeFile.SelectedItem.Value.ToString();

            itemReportWriter = new Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem();
            itemReportWriter.Period = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            itemReportWriter.Cycle = "E";
            itemReportWriter.ReportId = int.Parse(ddlRptName.SelectedItem.Value.ToString());
            itemReportWriter.ReportType = "T";
            itemReportWriter.IncludeResign = chkTerminateStuff.Checked ? "1" : "0";

            string empNoWhere = "";

            if (empNoWhere.Length > 3)
            {
                empNoWhere = empNoWhere.Substring(0, empNoWhere.Length - 3);
            }

            System.Web.UI.WebControls.GridView dgSelect = new System.Web.UI.WebControls.GridView();

            //ems global
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal clsEms = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            String iEmsGlobalQuery = clsEms.EmsGlobalQuery();
            String strXQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).XQuery;
            string sIsWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            string waccess = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).WQUERY;

            bool bOpenTbl = adpMailMerge.OpenEmpTrxTableByMailMerge(ref DbConn, false, itemReportWriter, "MailCount", empNoWhere, dgSelect, strXQuery, iEmsGlobalQuery, waccess, sIsWage);

            if (!bOpenTbl)
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "No Data!");
                return;
            }

            // When the table has rows, the loop below runs once per row, and each pass gathers
            // every row of that row's employee.
            if (DbConn.dbDataSet.Tables["MailCount"].Rows.Count > 0)
            {
                System.Data.DataTable dTrans = DbConn.dbDataSet.Tables["MailCount"];

                for (int idx = 0; idx < dTrans.Rows.Count; idx++)
                {
                    // A new cloned table is built on each pass so that rows from earlier employees
                    // are not carried into this employee's MAIL table.
                    DataTable tblSortedReader = DbConn.dbDataSet.Tables["MailCount"].Clone();
                    tblSortedReader.TableName = "MAIL";
                    tblSortedReader.Clear();
                    var item = dTrans.Rows[idx];
                    DataRow[] dr = dTrans.Select("EMPLOYEE_EMP_NO='" + item["EMPLOYEE_EMP_NO"].ToString().Trim() + "'");
                    foreach (DataRow drs in dr)
                        tblSortedReader.ImportRow(drs);

                    DataSet dataset = new DataSet();
                    for (int i = 0; i < tblSortedReader.Columns.Count; i++)
                    {
                        tblSortedReader.Columns[i].ColumnName = "Column" + i;
                    }
                    dataset.Tables.Add(tblSortedReader);

                    companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                    Lorrerex.eSolution.ePayroll.BO.Employee employee = new Lorrerex.eSolution.ePayroll.BO.Employee();
                    employee.No = item["Employee_EMP_NO"].ToString().Trim();
                    Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
                    dataset.Tables.Add(companyBAL.LoadNameandWebsitebyEmployeeCode(employee, accesstoken).Tables[0].Copy());
                    dataset.Tables[dataset.Tables.Count - 1].TableName = "CMP";
                    FlexCel.Core.ExcelFile xls = CreateReport(dataset, uiFlexTemplateName);

                    // The template's stored name is used as the PDF file name, so every attachment
                    // has the same name in a different folder.
                    filename = GetFileName(uiFlexTemplateName);

                    Byte[] bytes = null;
                    if (xls != null)
                    {
                        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                        {

                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                FlexCel.Core.TPaperSize paperSize = FlexCel.Core.TPaperSize.A4;
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;

                                // BeginExport, ExportSheet and EndExport export only the active
                                // sheet, which is set to sheet 1 above.
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                bytes = stream.ToArray();
                                stream.Read(bytes, 0, (int)stream.Length);
                            }
                            string base64String = Convert.ToBase64String(bytes);
                            // The "N" format gives 32 hex digits without dashes, so each
                            // employee's PDF sits in its own new folder, and deleting that folder
                            // removes only that file.
                            string pdfPath = Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + Guid.NewGuid().ToString("N") + "/" + filename + ".pdf");
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(pdfPath));
                            using (System.IO.FileStream fs = System.IO.File.Create(pdfPath))
                            {
                                byte[] data = System.Convert.FromBase64String(base64String);
                                fs.Write(data, 0, bytes.Length);
                                fs.Close();
                            }

                            DebenuPDFLibraryDLL0911.PDFLibrary oPDF;
                            // Loads the native library build that matches the bitness of the
                            // process, because a 32-bit DLL cannot be loaded into a 64-bit process
                            // and the other way round.
                            if (Environment.Is64BitProcess)
                            {
                                oPDF = new DebenuPDFLibraryDLL0911.PDFLibrary(this.Server.MapPath("~/ePayroll/bin/" + "DebenuPDFLibrary64DLL0911.dll"));
                            }
                            else
                            {
                                oPDF = new DebenuPDFLibraryDLL0911.PDFLibrary(this.Server.MapPath("~/ePayroll/bin/" + "DebenuPDFLibraryDLL0911.dll"));
                            }

                            oPDF.UnlockKey("PDF_LIBRARY_UNLOCK_KEY");

                            // The load, encrypt and save calls each return 1 on success, and the
                            // check below compares their results against that value.
                            int iLoad = oPDF.LoadFromFile(pdfPath, "");

                            // Setup the PDF to not allow any changes including save
                            // encrypt and decrypt capabilities.
                            oPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);

                            // Build a strong encrypt pdf which uses open and user password
                            string openFilePassword = adpEmployee.GetOpenFilePassword(ref DbConn, false, item["EMPLOYEE_EMP_NO"].ToString().Trim());
                            // The open password comes from the employee's record, so each PDF
                            // needs that employee's own password to open.
                            int iEncrypt = oPDF.Encrypt("PDF_OWNER_PASSWORD", openFilePassword, 2, oPDF.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));

                            int iSave = oPDF.SaveToFile(pdfPath);

                            int iError = oPDF.LastErrorCode();
                            // If loading, encrypting or saving did not return 1, the employee's
                            // folder is removed and the loop moves on without sending or counting
                            // an email.
                            if (iLoad != 1 || iEncrypt != 1 || iSave != 1)
                            {
                                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(pdfPath), true);
                                continue;
                            }

                            // An empty address means no email is sent, but the PDF folder is still
                            // deleted after the try block.
                            String emailaddress = adpMailMerge.GetEmailAddress(ref DbConn, false, item["EMPLOYEE_EMP_NO"].ToString().Trim());

                            try
                            {

                                if (!string.IsNullOrEmpty(emailaddress))
                                {
                                    string sSMTPServer = Lorrerex.WebUtil.LoginSession.SMTPServer;
                                    string sPortNo = EPayrollSession.SMTPPort;
                                    string sMailSenderSMTP = EPayrollSession.MailSender;
                                    string sMailSubject = "ePayroll-Mail Merge";
                                    string sMailBody = "Please check the attachment.Thanks.";

                                    // A per-company text file can override the default subject and
                                    // body, in the form "subject|body".
                                    var filePath = Server.MapPath("~/ePayroll/MailMerge/" + GetAccessToken().CompanyKey + "/SubjectAndBody.txt");
                                    if (System.IO.File.Exists(@filePath))
                                    {
                                        string __subjectAndBodyContents = System.IO.File.ReadAllText(@filePath);
                                        if (__subjectAndBodyContents.Length > 0)
                                        {
                                            // With "Payslip|Dear staff\nSee attached", the subject
                                            // becomes "Payslip" and the body "Dear staff<br>See
                                            // attached"; any text after a second "|" is dropped,
                                            // and with no "|" the defaults stay.
                                            var __subjectAndBodyContentsLine = __subjectAndBodyContents.Split('|');
                                            if (__subjectAndBodyContentsLine.Count() >= 2)
                                            {
                                                sMailSubject = __subjectAndBodyContentsLine[0].ToString().Trim();
                                                sMailBody = __subjectAndBodyContentsLine[1].ToString().Trim().Replace("\n", "<br>"); ;
                                            }
                                        }
                                    }

                                    // SSL is on only when the stored setting is exactly "1"; the
                                    // PDF path is passed as the attachment.
                                    Lorrerex.WebUtil.Email email = new Lorrerex.WebUtil.Email(sSMTPServer, sPortNo, EPayrollSession.SMTPSSL == "1" ? true : false,
                                        sMailSenderSMTP, emailaddress, "", sMailSubject,
                                        sMailBody, EPayrollSession.SMTPAuth, EPayrollSession.SMTPAuthID, EPayrollSession.SMTPAuthName,
                                        EPayrollSession.SMTPAuthPwd, pdfPath);

                                    bool isSend = email.Send();

                                    // Only sends that report success are counted, and that count
                                    // drives both the audit text and the final message.
                                    if (isSend)
                                    {
                                        emailsSend++;
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any exception during the mail step deletes the PDF folder and
                                // moves on to the next row, so one failed address does not stop
                                // the rest.
                                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(pdfPath), true);
                                continue;
                            }
                            // Normal cleanup after a send attempt, so no unencrypted or encrypted
                            // PDF is left on disk.
                            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(pdfPath), true);
                        }
                    }
                }
                // Runs once after the loop, using the name from the last pass; the shared standard
                // template file is never deleted here.
                if (filename != "StandardTemplate")
                    System.IO.File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + filename + ".xls"));
            }

            // The audit record is written whether or not any email went out; zero sends add
            // "(Fail)" to the recorded value.
            Lorrerex.eSolution.ePayroll.BO.AccessToken accestoken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient auditBAL = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
            Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            audit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            audit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
            audit.Operation = "Send Email";
            audit.TableName = "MAIL MERGE";
            audit.FieldName = "MAIL MERGE";
            audit.NewValue = "Mail Merge Email " + (emailsSend > 0 ? "" : "(Fail)");
            audit.User.UserID = EPayrollSession.sUserId;
            audit.TranStamp = System.DateTime.Now;
            auditBAL.InsertAuditMain(audit, accestoken);

            if (emailsSend > 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Email sent successfully.</br> Employee count: " + emailsSend);
                
            }
            else
            {
                
                MsgBoxPayroll(Page, MessageIcon.Warning, "Fail!");
            }
        }

        /// <summary>
        /// Returns the trimmed RPTNAME of the first "RPTTEMP" row for the template id, or "" when
        /// the adapter reports that the open failed.
        /// </summary>
        public string GetFileName(string sTemplateId)
        {
            bool bOpen;


            // Retrieve Flex Report Item DataSet

            bOpen = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false, sTemplateId, "RPTTEMP");

            if (!bOpen) { return ""; }


            DataRow drRptTemp = DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];

            return drRptTemp["RPTNAME"].ToString().Trim();
        }

        /// <summary>
        /// Decodes the stored base64 template into upload/reportflex/&lt;RPTNAME&gt;.xls so the
        /// report engine can open it from disk; it returns false only when the record cannot be
        /// opened.
        /// </summary>
        public Boolean CreateExcelTemplate(string sTemplateId)
        {
            bool bOpen;


            // Retrieve Flex Report Item DataSet

            bOpen = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false, sTemplateId, "RPTTEMP");

            if (!bOpen) { return (false); }


            DataRow drRptTemp = DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];

            string base64Code = drRptTemp["RPTCODE"].ToString().Trim();

            // File.Create truncates any existing file of the same name, so each call writes a new
            // copy of the stored template.
            using (System.IO.FileStream fs = System.IO.File.Create(Server.MapPath("../upload/reportflex/" + drRptTemp["RPTNAME"] + ".xls")))
            {
                byte[] buffer = System.Convert.FromBase64String(base64Code);
                fs.Write(buffer, 0, buffer.Length);
                fs.Close();
            }
            return (true);
        }

        /// <summary>
        /// Writes the template to disk, opens it, registers every table of the dataset by name and
        /// runs the report over the workbook. It returns the filled workbook, or null after showing
        /// a message.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(DataSet dataset, string sTemplateId)
        {

            // The path is built from the stored name before CreateExcelTemplate writes the file,
            // and both use the same folder and ".xls" suffix.
            string filename = "../upload/reportflex/" + GetFileName(sTemplateId) + ".xls";
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                CreateExcelTemplate(sTemplateId);
                if (!string.IsNullOrEmpty(filename))
                {
                    xls.Open(MapPath(filename));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        if (dataset != null)
                        {
                            // AddTable registers each DataTable under its own name, which is why
                            // callers name their tables "MAIL" and "CMP".
                            fr.AddTable(dataset);
                            // NOWTIME gives the template the current day/month/four-digit-year
                            // followed by the long time string.
                            fr.SetValue("NOWTIME", DateTime.Now.ToString("dd/MM/yyyy") + " " + DateTime.Now.ToLongTimeString());
                            fr.Run(xls);
                            return xls;
                        }
                        return null;
                    }
                }
                MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");

                return null;
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Data Columns not found in (" + GetFileName(sTemplateId) + ") template.");

                return null;
            }
        }

        /// <summary>
        /// Deletes the selected template's record and its copy in upload/reportflex, then refreshes
        /// the list; the entry whose text is "StandardTemplate" is refused.
        /// </summary>
        protected void linkbtnDelete_Click(object sender, EventArgs e)
        {
            if (ddlMergeFile.SelectedItem.Text == "StandardTemplate")
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Standard Template is not allow to delete.");
                return;
            }

            if (ddlMergeFile.Items.Count == 0)
            {
                return;
            }

            // The database record is deleted before the file, and a failed delete stops the
            // handler before the file is touched.
            if (!adpFlexReport.DeleteFlexReportbyFilter(ref DbConn, false, ddlMergeFile.SelectedItem.Value.Trim()))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Delete Template Failed.");
                return;
            }

            // File.Delete does not throw when the file does not exist, so a template that was
            // never written to disk still deletes cleanly.
            System.IO.File.Delete(Server.MapPath("../upload/reportflex/" + ddlMergeFile.SelectedItem.Text + ".xls"));

            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            BindReportTemplate();
        }

        /// <summary>
        /// Streams the record with id "0001" to the browser as &lt;RPTNAME&gt;.xls, decoding its
        /// base64 content; nothing happens if that record cannot be opened or has no rows.
        /// </summary>
        protected void linkbtnDownloadTemplate_Click(object sender, EventArgs e)
        {
            // "0001" is the fixed id that linkbtnUploadTemplate_Click gives the standard template
            // record.
            bool bOpen = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false, "0001", "StandardReport");
            if (!bOpen)
                return;
            if (DbConn.dbDataSet.Tables["StandardReport"].Rows.Count > 0)
            {
                DataRow drRptStandardTemp = DbConn.dbDataSet.Tables["StandardReport"].Rows[0];

                string base64Code = drRptStandardTemp["RPTCODE"].ToString().Trim();
                string rptName = drRptStandardTemp["RPTNAME"].ToString().Trim();
                rptName = rptName + ".xls";

                Response.Clear();
                Response.AddHeader("Content-Disposition", "attachment; filename=" + rptName);
                Response.ContentEncoding = System.Text.Encoding.UTF8;

                Response.ContentType = "application/ms-excel";

                Response.BinaryWrite(System.Convert.FromBase64String(base64Code));
                Response.Flush();
                Response.End();
            }

        }

        /// <summary>
        /// Replaces record "0001" with the uploaded file, but only when the description box holds
        /// exactly "Standard Template" after trimming.
        /// </summary>
        protected void linkbtnUploadTemplate_Click(object sender, EventArgs e)
        {
            if (txtDescr.Text.Trim() == "Standard Template")
            {
                // The existing "0001" row is deleted before the file is checked, so an empty
                // upload or a rejected name returns with that row already gone.
                if (!adpFlexReport.DeleteFlexReportbyFilter(ref DbConn, false, "0001"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Delete Standard Template Failed");
                    return;
                }
                string filename = FileSave.PostedFile.FileName;

                if (filename.Length == 0)
                {
                    return;
                }

                string[] sPublication;
                // Path.GetFileName drops any directory part the browser sent, leaving only the
                // file name.
                filename = Path.GetFileName(filename);

                string templateFolder = Path.GetFullPath(Server.MapPath("../MailMerge/MailExcelTemplate/"));
                // A trailing separator is added so the prefix check below cannot match a sibling
                // folder whose name merely starts with the same text.
                if (!templateFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    templateFolder += Path.DirectorySeparatorChar;
                }
                // Resolving the combined path and requiring it to start with the template folder
                // keeps the saved file inside that folder.
                if (filename.Length == 0 || !Path.GetFullPath(Path.Combine(templateFolder, filename)).StartsWith(templateFolder, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                FileSave.PostedFile.SaveAs(Server.MapPath("../MailMerge/MailExcelTemplate/" + filename));

                Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem mailTemplateStandard = new Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem();
                System.IO.FileStream fstream = new System.IO.FileStream(Server.MapPath("../MailMerge/MailExcelTemplate/" + filename), System.IO.FileMode.Open);
                byte[] data = new byte[fstream.Length];
                fstream.Read(data, 0, (int)fstream.Length);

                mailTemplateStandard.ReportCode = Convert.ToBase64String(data);
                fstream.Close();

                // As in btnUpload_Click, the file is written only to be read back as bytes and is
                // deleted once encoded.
                System.IO.File.Delete(Server.MapPath("../MailMerge/MailExcelTemplate/" + filename));

                // A fixed id, rather than one from GetReportID, so linkbtnDownloadTemplate_Click
                // can find this record.
                mailTemplateStandard.ReportID = "0001";
                sPublication = filename.Split('.');
                mailTemplateStandard.ReportName = sPublication[0];
                mailTemplateStandard.ReportDescr = "Standard Mail Excel Template";
                mailTemplateStandard.ReportFormat = "Excel";
                mailTemplateStandard.Remarks = "Sam Lee Designed,HaHa!";
                mailTemplateStandard.AddUser = "ADMIN";
                mailTemplateStandard.AddDate = DateTime.Now.ToString();
                mailTemplateStandard.IsShare = "0";
                // Stored with type "S"; BindReportTemplate lists only types "T" and "C".
                mailTemplateStandard.RptType = "S";

                bool bSave = adpFlexReport.InsertTableFlexReport(ref DbConn, false, mailTemplateStandard);
            }
        }

        /// <summary>
        /// Cleans up after the preview popup by emptying the images folder and removing the
        /// extracted copy of the selected template. The shared StandardTemplate file is kept, and
        /// the popup is then hidden.
        /// </summary>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            DeleteFolder(Server.MapPath(@"~/ePayroll/MailMerge/images"));
            // When the record cannot be opened, no template file is removed and only the popup is
            // hidden.
            bool bOpen = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false, ddlMergeFile.SelectedValue.Trim(), "RPTTEMP");

            if (!bOpen)
            { }
            else
            {
                DataRow drRptTemp = DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];
                if (drRptTemp["RPTNAME"].ToStringTrim() != "StandardTemplate")
                    System.IO.File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + drRptTemp["RPTNAME"] + ".xls"));
            }

            ModalPopupExtenderReport.Hide();

        }


        /// <summary>
        /// 删除文件夹中的文件
        /// </summary>
        public static void DeleteFolder(string dir)
        {
            // Recurses into subfolders and deletes only files, so the folder tree itself is left
            // in place; GetFileSystemEntries throws if the directory does not exist.
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(d))
                {
                    FileInfo fi = new FileInfo(d);
                    // The read-only flag is cleared first, because File.Delete throws on a
                    // read-only file.
                    if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fi.Attributes = FileAttributes.Normal;
                    File.Delete(d); //直接删除其中的文件
                }
                else
                {
                    DeleteFolder(d);
                }
            }
        }

        
    }
}
