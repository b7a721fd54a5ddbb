/*
 * Lets a user pick a saved report, which supplies the data rows, and an Excel template. The page
 * fills the template with FlexCel and then previews the result, exports it, emails it as
 * password-protected PDFs, or stores those PDFs as e-documents. Templates live in the database as
 * base64 text: CreateExcelTemplate writes one out under upload/reportflex before each run, and
 * CreateReport opens and fills that file. Handlers share the inherited DbConn: they open it first,
 * and its dataset tables ("MailCount", "RPTTEMP", "IDTEMP") carry results from one helper call to
 * the next. HiddenFieldEmployee keeps the previewed row position across postbacks, and
 * DisalbedButton sets which buttons are usable after each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using Lorrerex.eSolution.ePayroll.FlexReportService;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;

using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Render;

using System.Net;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

namespace Lorrerex.eSolution.ePayroll.MailMerge
{
    /// <summary>
    /// Code-behind for the mail merge page. The connection (DbConn, OpenDB, CloseDB), message
    /// boxes, access tokens and session wrappers used here come from EPayrollBasePage, and every
    /// database helper below expects the caller to have opened DbConn.
    /// </summary>
    public class NewMailMerge : EPayrollBasePage
    {
        /// <summary>
        /// Output choice for ExportReport: PDF takes the PDF branch of its switch, and every other
        /// value, Excel included, falls to the workbook download branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Passed only to GetTPaperSize, which returns A4 for every member, so the value does not
        /// change the output; both export buttons pass PivotTable.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        /// <summary>
        /// Query parameters for OpenEmpTrxTableByMailMerge. Each handler replaces this instance and
        /// fills period, cycle, report id, report type and the resigned-staff flag before loading
        /// rows, so no values carry over from an earlier call.
        /// </summary>
        private ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
        /// <summary>
        /// Reads and writes template records and their ids. Its calls fill named tables such as
        /// "RPTTEMP" and "IDTEMP" in DbConn's dataset, which later lines read by name.
        /// </summary>
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        /// <summary>
        /// Loads the merge rows into the "MailCount" table, returns employee email addresses, and
        /// deletes e-documents by batch id. PreviewMail replaces it with a new instance on each
        /// call.
        /// </summary>
        private MailMergeAdapter adpMailMerge = new MailMergeAdapter();
        /// <summary>
        /// Used only to fetch each employee's PDF open password while files are encrypted for
        /// sending or publishing.
        /// </summary>
        private EmployeeAdapter adpEmployee = new EmployeeAdapter();

        /// <summary>
        /// Holds the "document"/"module" configuration value that Page_Load reads on every request.
        /// "1" shows the publish checkbox and the document type controls, and it also picks the
        /// wording of the delete-document message.
        /// </summary>
        private string cfgDocument = string.Empty;

        /// <summary>
        /// Viewer that shows the merged workbook on the page. btnPreview_Click enables the export,
        /// send and publish buttons only when PreviewMail has set HtmlExport.Workbook on it.
        /// </summary>
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;

        /// <summary>
        /// Service clients created when needed inside the methods below rather than here, so they
        /// are null until a method assigns them.
        /// </summary>
        private CompanyBALClient companyBAL;
        private ReportMainBALClient reportmainBAL;
        private FlexReportBALClient flexreportBAL;

        protected HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        protected UpdatePanel UpdatePanel1;
        protected TextBox txtDescr;
        protected TextBox txtSearch;
        protected ListBox listRptName;
        protected ListBox listMergeFile;
        protected Label lblSelectedTemplate;
        protected Button btnDownload;
        protected Button btnDownloadTemplate;
        protected Button btnDelete;
        protected FileUpload FileSave;
        protected Button btnUpload;
        protected DropDownList ddlDocumnetUploaded;
        protected Button btnDeleteDocument;
        protected Button btnPreview;
        protected Button btnSend;
        protected CheckBox chkTerminateStuff;
        protected Button btnExportExcel;
        protected Button btnExportPDF;
        protected Button btnPrivious;
        protected Button btnNextEmployee;
        protected CheckBox chkPublishToTimes;
        protected HtmlGenericControl lblDocType;
        protected DropDownList ddlDocTypeSave;
        protected Button btnTimesPublish;
        /// <summary>
        /// Zero-based row index into the "MailCount" table for the employee shown in preview. As a
        /// form field it survives postbacks, so the Next and Previous buttons and ExportReport read
        /// the position left by the last preview.
        /// </summary>
        protected HiddenField HiddenFieldEmployee;

        /// <summary>
        /// Runs on every request: it first sets the visibility of the publish controls from
        /// configuration, then does the one-time setup on the first GET, and finally registers the
        /// confirm dialog script.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Core.BaseAdapter baseAdpt = new Core.BaseAdapter();
            // The value is compared with the string "1" exactly, so any other text, an empty value
            // included, hides the publish checkbox, the document type list and its label.
            cfgDocument = baseAdpt.LoadCfgParamDesc("document", "module");
            if (cfgDocument == "1")
            {
                chkPublishToTimes.Visible = true;
                ddlDocTypeSave.Visible = true;
                lblDocType.Visible = true;
            }
            else
            {
                chkPublishToTimes.Visible = false;
                ddlDocTypeSave.Visible = false;
                lblDocType.Visible = false;
            }

            // Initial binding happens only on the first GET. On postbacks the list contents and
            // selections come back from view state, so rebinding here would lose the user's
            // selections.
            if (!IsPostBack)
            {
                BindReportName();
                BindReportTemplate();

                // Both bind methods insert a blank row with value 0 at index 0, so these lines
                // start both lists on that "nothing chosen" entry that the selection handlers test
                // for.
                listMergeFile.SelectedIndex = 0;
                listRptName.SelectedIndex = 0;

                // Drops any workbook cached by an earlier PreviewMail in this session so a new
                // page visit does not reuse it.
                Session["Session-MailMerge-Report"] = null;

                // The adapter calls below and BindUploadedDocument all work through DbConn, so the
                // connection must be open before them and is closed only after
                // BindUploadedDocument.
                OpenDB();
                //--Load IDTEMP--
                string newID = adpFlexReport.GetReportID(ref DbConn, false);

                //------- Check for Standard Template To do Standard Template Insertion ------
                string searchTemplate = "StandardTemplate";

                // Looks for an RPTNAME equal to "StandardTemplate" in the IDTEMP table that
                // DbConn's dataset holds after the GetReportID call. The match is exact and
                // case-sensitive, and a null RPTNAME never matches.
                bool exists = DbConn.dbDataSet.Tables["IDTEMP"].AsEnumerable().Any(row => searchTemplate == row.Field<string>("RPTNAME"));

                if (!exists)   //if there is no "StandardTemplate"  then
                {
                    // Adds the standard template record when none exists. The method reads
                    // StandardTemplate.xls from upload/reportflex, so that file must be on disk,
                    // and it rebinds the template list while DbConn is still open.
                    InsertStandardTemplate();
                }
                //-----------------------------------------------------------------------------

                BindUploadedDocument();

                // Closes the connection opened for the first-load checks above, after the
                // uploaded-document list has been bound.
                CloseDB();

                //------Default Disable All Buttons----------------
                DisalbedButton(false, false, false, false, false, false, false);
                //-------------------------------------------------

                if (ddlDocTypeSave != null)
                {
                    // Fills the document type list from the code table for category "DGE", with a
                    // blank first entry.
                    LoadCodeAndBindDropDown(ddlDocTypeSave);
                }
            }

            // Registered on postbacks as well as on the first load.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Sets the enabled state of the navigation, preview, download and delete buttons from its
        /// arguments. Send, publish and both export buttons are set to disabled on every call
        /// whatever is passed, and only btnPreview_Click turns them back on.
        /// </summary>
        private void DisalbedButton(bool NextEmployeeEnabled, bool previousEnabled, bool previewEnabled, bool downloadEnabled, bool deleteEnabled,bool sendEnable, bool sendPDFenabled)
        {
            btnNextEmployee.Enabled = NextEmployeeEnabled;
            btnPrivious.Enabled = previousEnabled;
            btnPreview.Enabled = previewEnabled;
            btnDownload.Enabled = downloadEnabled;
            // One flag drives both download buttons: the standard template download and the
            // selected template download.
            btnDownloadTemplate.Enabled = downloadEnabled;
            btnDelete.Enabled = deleteEnabled;

            btnSend.Enabled =false;
            btnTimesPublish.Enabled=false;
            btnExportPDF.Enabled = false;
            btnExportExcel.Enabled = false;
        }

        /// <summary>
        /// Fills the report list with report headers of type "F" and type "T" that belong to the
        /// current user or are shared. The list is sorted by name and starts with a blank entry
        /// whose value is 0.
        /// </summary>
        protected void BindReportName()
        {
            reportmainBAL = new ReportMainBALClient();
            DataTable table_RPTHDR;

            //--------------------------------------------AccessToken-----------------------------
            AccessToken accessTokenRPT = GetAccessToken();

            List<ReportMain> rmainList = new List<ReportMain>();
            rmainList.Add(new ReportMain());
            rmainList[rmainList.Count - 1].Type = "F";
            // The user id comes from the EPayrollToken in session, upper-cased. Without that token
            // in session the cast yields null and reading SUserId throws.
            rmainList[rmainList.Count - 1].User.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            rmainList[rmainList.Count - 1].IsShared = true;

            rmainList.Add(new ReportMain());
            rmainList[rmainList.Count - 1].User.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            rmainList[rmainList.Count - 1].Type = "T";
            rmainList[rmainList.Count - 1].IsShared = true;

            // Both filter entries go to the service in one call, and only the first table of the
            // returned DataSet is used.
            table_RPTHDR = reportmainBAL.LoadIDandNamebyListTypeandSelectionOrUser(rmainList, accessTokenRPT).Tables[0];

            if (table_RPTHDR.Rows.Count > 0)
            {
                // Sorting the default view and copying it with ToTable gives a table already in
                // name order. The blank row inserted afterwards therefore stays at index 0 instead
                // of being sorted among the names.
                table_RPTHDR.DefaultView.Sort = "ReportName ASC";
                DataTable table_SortedView = table_RPTHDR.DefaultView.ToTable();

                DataRow dr_All = table_SortedView.NewRow();
                // The first column gets 0 and the second gets an empty string. The selection
                // handlers read a value of "0" as "no report chosen".
                dr_All[0] = 0;
                dr_All[1] = "";
                table_SortedView.Rows.InsertAt(dr_All, 0);

                listRptName.DataSource = table_SortedView;
                listRptName.DataBind();
            }
            else
            {
                // An empty result still gets the blank row, so index 0 exists when Page_Load sets
                // SelectedIndex to 0.
                DataRow dr_All = table_RPTHDR.NewRow();
                dr_All[0] = 0;
                dr_All[1] = "";
                table_RPTHDR.Rows.InsertAt(dr_All, 0);

                listRptName.DataSource = table_RPTHDR;
                listRptName.DataBind();
            }
        }

        /// <summary>
        /// Fills the template list with template records of type "T" and type "C" for the current
        /// user. Each name has its creator appended, and a blank entry with value 0 comes first.
        /// </summary>
        protected void BindReportTemplate()
        {
            List<FlexReport> flexreportList = new List<FlexReport>();
            //--------------------------------------------AccessToken-----------------------------
            flexreportBAL = new FlexReportBALClient();
            flexreportList.Add(new FlexReport());
            flexreportList[flexreportList.Count - 1].User.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            flexreportList[flexreportList.Count - 1].Type = "T";

            flexreportList.Add(new FlexReport());
            flexreportList[flexreportList.Count - 1].User.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            flexreportList[flexreportList.Count - 1].Type = "C";

            AccessToken accessTokenFlexReport = GetAccessToken();
            //------------------------------------------------------------------------------------

            DataSet flexDs = flexreportBAL.LoadIDandNamebyListType(flexreportList.ToArray(), accessTokenFlexReport);
            // An empty table is the fallback when the service returns null or a DataSet with no
            // tables.
            DataTable flexreportTable = new DataTable();

            if (flexDs != null && flexDs.Tables.Count > 0)
            {
                flexreportTable = flexDs.Tables[0];
            }

            if (flexreportTable.Rows.Count > 0)
            {
                // Each name is trimmed and the creator is appended: "Payslip" added by user "U1"
                // shows as "Payslip (U1)". btnUpload_Click's duplicate check and btnDelete_Click's
                // standard template guard compare against text in this form.
                foreach (DataRow r in flexreportTable.Rows)
                    r["RptName"] = r["RptName"].ToString().Trim() + " (" + r["ADD_USER"].ToString().Trim() + ")";

                // As in BindReportName, the first column gets 0 and the second an empty string,
                // and the row goes to position 0, so "0" marks the unselected state.
                DataRow dr_All = flexreportTable.NewRow();
                dr_All[0] = 0;
                dr_All[1] = "";
                flexreportTable.Rows.InsertAt(dr_All, 0);

                listMergeFile.DataSource = flexreportTable;
                listMergeFile.DataBind();
            }
            else
            {
                DataRow dr_All = flexreportTable.NewRow();
                dr_All[0] = 0;
                dr_All[1] = "";
                flexreportTable.Rows.InsertAt(dr_All, 0);
                listMergeFile.DataSource = flexreportTable;
                listMergeFile.DataBind();
            }

        }

        /// <summary>
        /// Clears the button states, then re-enables them from both selections. With a report and a
        /// template chosen, preview, download and delete are enabled. With only a template chosen,
        /// download and delete are enabled. With no template chosen, all stay disabled.
        /// </summary>
        protected void listRptName_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisalbedButton(false, false, false, false, false, false,false);

            if (listRptName.SelectedValue != "0" && listMergeFile.SelectedValue != "0")
            {
                // The last two arguments have no effect inside DisalbedButton, so send and export
                // remain disabled here until a preview succeeds.
                DisalbedButton(false, false, true, true, true, true, true);
            }
            else if (listMergeFile.SelectedValue != "0")
            {
                DisalbedButton(false, false, false, true, true, false, false);
            }
        }

        /// <summary>
        /// Applies the same enabling rule as listRptName_SelectedIndexChanged and also shows the
        /// chosen template's text, including the creator suffix, in the label.
        /// </summary>
        protected void listMergeFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The text is copied before any button changes, so the blank entry at index 0 shows as
            // an empty label.
            lblSelectedTemplate.Text = listMergeFile.SelectedItem.Text;
            DisalbedButton(false, false, false, false, false, false, false);

            if(listRptName.SelectedValue != "0" && listMergeFile.SelectedValue != "0")
            {
                DisalbedButton(false, false, true, true, true, true, true);
            }
            else if (listMergeFile.SelectedValue != "0")
            {
                DisalbedButton(false, false, false, true, true, false, false);
            }
        }

        /// <summary>
        /// Checks the selections, renders the first employee through PreviewMail, then enables the
        /// buttons. The export, send and publish buttons are enabled only when the viewer received
        /// a workbook.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            OpenDB();

            // Index 0 is the blank entry added by BindReportTemplate, so any index of 0 or below
            // counts as no template.
            if (listMergeFile.SelectedIndex <= 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose template!");
            }
            else
            {
                if (listRptName.SelectedValue.ToString() == "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose one report!");
                }
                else
                {
                    // Flag "0" resets the position to the first row of the freshly loaded data.
                    PreviewMail("0");
                    CloseDB();

                    // This call runs after PreviewMail, so its values take precedence over the
                    // navigation states PreviewMail set from the row count.
                    DisalbedButton(true, true, true, true, true, true, true);

                    //if preview mail has a workbook then export and send buttons are enabled......
                    if (FlexCelAspViewer1.HtmlExport.Workbook != null)
                    {
                        btnExportPDF.Enabled = true;
                        btnExportExcel.Enabled = true;
                        btnSend.Enabled = true;
                        btnTimesPublish.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Renders one employee's merged workbook into the viewer. The flag picks the row: "0" is
        /// the first, "1" is the next and "-1" is the previous. It reloads all rows, moves the
        /// index kept in HiddenFieldEmployee, gathers every row with that row's employee number
        /// into a "MAIL" table, adds the company data as "CMP", fills the template with
        /// CreateReport, and shows the result and caches it in session. Call it with DbConn open.
        /// </summary>
        protected void PreviewMail(string flag)
        {
            // Before each render, files in ~/ePayroll/MailMerge with extension .jpg, .jpeg, .png
            // or .gif are deleted. The comparison is case-sensitive, so a file ending in ".JPG"
            // stays.
            string[] oldFiles = Directory.GetFiles((Server.MapPath("~/ePayroll/MailMerge")));
            foreach (string file in oldFiles)
            {
                String extension = Path.GetExtension(file);
                if (extension == ".jpg" || extension == ".jpeg" || extension == ".png" || extension == ".gif")
                {
                    File.Delete(file);
                }
            }

            adpMailMerge = new MailMergeAdapter();

            string templateId = listMergeFile.SelectedItem.Value.ToString();

            itemReportWriter = new ReportWriterProfileItem();
            // The period comes from the login token in session. Cycle "E" and report type "T" are
            // fixed, and IncludeResign is "1" only when the terminated-staff box is ticked. The
            // same block appears in btnSend_Click, btnTimesPublish_Click and ExportReport, so all
            // of them query the same rows.
            itemReportWriter.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            itemReportWriter.Cycle = "E";
            // Int32.Parse throws on text that is not a number. The blank entry's value "0" parses
            // to 0.
            itemReportWriter.ReportId = Int32.Parse(listRptName.SelectedItem.Value.ToString());
            itemReportWriter.ReportType = "T";
            itemReportWriter.IncludeResign = !chkTerminateStuff.Checked ? "0" : "1";

            GridView gridView = new GridView();
            string emp_no = "";

            if (emp_no.Length > 3)
            {
                emp_no = emp_no.Substring(0, emp_no.Length - 3);
            }

            // The global query text and the three session values are passed through unchanged to
            // the adapter, which builds the "MailCount" table from them.
            EMSGlobal executen = new EMSGlobal();
            string EMS_GLOBAL = executen.EmsGlobalQuery();
            string XQUERY = EPayrollSession.XQuery;
            string SIsWageHIde = EPayrollSession.sIsWageHIde;
            string WQUERY = EPayrollSession.WQuery;

            // On success the rows are in DbConn's dataset as "MailCount". On false the user sees
            // "No Data!", and the viewer and the index are left unchanged.
            bool loadOk = adpMailMerge.OpenEmpTrxTableByMailMerge(ref DbConn, false, itemReportWriter, "MailCount", emp_no, gridView, XQUERY, EMS_GLOBAL, WQUERY, SIsWageHIde);

            if (!loadOk)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Data!");
            }
            else
            {
                DataTable maillCountTbl = DbConn.dbDataSet.Tables["MailCount"];

                //Records Count
                if (maillCountTbl.Rows.Count > 1)
                {
                    // Navigation is enabled when there is more than one row. Rows are counted, not
                    // distinct employees, so a single employee with two rows still gets Next and
                    // Previous.
                    btnPrivious.Enabled = true;
                    btnNextEmployee.Enabled = true;
                }
                else
                {
                    btnPrivious.Enabled = false;
                    btnNextEmployee.Enabled = false;
                }

                // Clone copies the schema without rows, so the "MAIL" table starts empty with the
                // same columns. That name is the table the template's fields are filled from.
                DataTable maillTbl = DbConn.dbDataSet.Tables["MailCount"].Clone();
                maillTbl.TableName = "MAIL";
                maillTbl.Clear();

                int MailRecordCount = maillCountTbl.Rows.Count;

                if (flag == "1")
                {
                    // Moves forward one row and stays on the last row at the end. With 3 rows and
                    // index 2, it becomes 3, which equals the row count, and steps back to 2.
                    HiddenFieldEmployee.Value = (int.Parse(HiddenFieldEmployee.Value) + 1).ToString();
                    if (int.Parse(HiddenFieldEmployee.Value) == maillCountTbl.Rows.Count)
                    {
                        HiddenFieldEmployee.Value = (int.Parse(HiddenFieldEmployee.Value) - 1).ToString();
                    }
                }
                if (flag == "-1")
                {
                    // Moves back one row and stays at the first row. Index 0 becomes -1 and is
                    // reset to "0".
                    HiddenFieldEmployee.Value = (int.Parse(HiddenFieldEmployee.Value) - 1).ToString();

                    if (int.Parse(HiddenFieldEmployee.Value) < 0)
                    {
                        HiddenFieldEmployee.Value = "0";
                    }
                }
                // A new preview always starts at the first row.
                if (flag == "0")
                    HiddenFieldEmployee.Value = "0";

                // The index counts rows, but all rows of the chosen employee are merged below. An
                // employee with two consecutive rows is therefore shown on two Next steps in a
                // row.
                DataRow dr = maillCountTbl.Rows[int.Parse(HiddenFieldEmployee.Value)];
                // The filter matches the trimmed employee number exactly, so every row of that
                // employee goes into MAIL, including rows not next to each other.
                DataRow[] FilterDr = maillCountTbl.Select("Employee_EMP_NO='" + dr["Employee_EMP_NO"].ToString().Trim() + "'");
                foreach (DataRow rows in FilterDr)
                    maillTbl.ImportRow(rows);

                // Report data source
                DataSet ds = new DataSet();

                // Rename table columns for the template
                for (int i = 0; i < maillTbl.Columns.Count; i++)
                {
                    // Columns are renamed by position, so the template must refer to them as
                    // Column0, Column1 and so on. For example, the third column of the report
                    // becomes Column2, and reordering the report's columns moves data between
                    // template fields.
                    maillTbl.Columns[i].ColumnName = "Column" + i.ToString();
                }

                // The data source ends up holding exactly two tables: "MAIL" with the employee's
                // rows, then "CMP" with company data.
                ds.Tables.Add(maillTbl);

                CompanyBALClient companyBALClient = new CompanyBALClient();
                Employee employeeBO = new Employee();
                // Company data is looked up through the employee number of the row at the current
                // index.
                employeeBO.No = dr["Employee_EMP_NO"].ToString().Trim();

                //---------------------------Access Token---------------------
                //Employee BO
                AccessToken accessToken = GetAccessToken();

                // Copy is needed because the returned table already belongs to the service's
                // DataSet, and a DataTable cannot be added to a second DataSet. Renaming it to
                // "CMP" lets the template and the mail placeholders find it.
                ds.Tables.Add(companyBALClient.LoadNameandWebsitebyEmployeeCode(employeeBO, accessToken).Tables[0].Copy());
                ds.Tables[ds.Tables.Count - 1].TableName = "CMP";

                FlexCel.Core.ExcelFile xfile;
                // CreateReport returns null after showing its own message when the template cannot
                // be loaded or filled. In that case the viewer and the session cache keep their
                // previous state.
                xfile = CreateReport(ds, templateId);

                if (xfile != null)
                {
                    // FlexCel numbers sheets from 1, so this selects the first sheet for display.
                    xfile.ActiveSheet = 1;

                    FlexCelAspViewer1.RelativeImagePath = "";
                    FlexCelAspViewer1.HtmlExport.Workbook = xfile;

                    // The filled workbook is cached under the same session key that Page_Load
                    // clears on a first load.
                    Session["Session-MailMerge-Report"] = xfile;
                }
            }
        }

        /// <summary>
        /// Builds the template path from the record's name and format, writes the stored template
        /// to that path with CreateExcelTemplate, then opens it and runs a FlexCel report over the
        /// dataset with the NOWTIME and NOWDATE values. Any exception is reported as missing data
        /// columns and gives null, and a null dataset also gives null. Each call leaves the
        /// template's record in DbConn's "RPTTEMP" table.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(DataSet dataset, string sTemplateId)
        {
            // GetFileNameWithExtension queries the template record by id. When no record is found
            // it returns "", and the path is just the folder.
            string sPath = "../upload/reportflex/" + GetFileNameWithExtension(sTemplateId);      // to load the excel file from local storage
            try
            {
                // The true argument lets FlexCel overwrite existing files when this workbook is
                // saved.
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                // Must run before Open: it decodes the stored template and writes it to the file
                // that Open reads next. Without it the path may not exist or may hold an older
                // copy.
                CreateExcelTemplate(sTemplateId);
                if (!string.IsNullOrEmpty(sPath))
                {
                    xls.Open(Page.MapPath(sPath));

                    // The report object is disposed when the block ends, but the workbook it
                    // filled is returned and stays usable.
                    using (FlexCel.Report.FlexCelReport report = new FlexCel.Report.FlexCelReport())
                    {
                        if (dataset != null)
                        {
                            report.AddTable(dataset);
                            // NOWTIME is the server's date as dd/MM/yyyy plus its long time
                            // string, whose format depends on the server culture; NOWDATE is the
                            // date part only.
                            report.SetValue("NOWTIME", DateTime.Now.ToString("dd/MM/yyyy") + " " + DateTime.Now.ToLongTimeString());
                            report.SetValue("NOWDATE", DateTime.Now.ToString("dd/MM/yyyy"));
                            report.Run(xls);    // This will fill all the dataset in the excel template to make a excel file
                            return xls;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");
                }
            }
            catch (Exception)
            {
                // Every failure lands here, such as a missing template record, bad base64, an
                // unreadable file or a template field the data lacks, and all show this same
                // message. GetFileName queries the database again to name the template.
                MsgBoxPayroll(Page, MessageIcon.Warning, "Data Columns not found in (" + GetFileName(sTemplateId) + ") template.");
                return null;
            }

            return null;
        }

        /// <summary>
        /// Loads the template record by id into "RPTTEMP", decodes its base64 RPTCODE and writes
        /// the bytes to upload/reportflex under its RPTNAME and RPTFORMAT. It returns false without
        /// writing when the query fails.
        /// </summary>
        public bool CreateExcelTemplate(string sTemplateId)
        {
            bool ok = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false, sTemplateId, "RPTTEMP");

            if (!ok)
            {
                return false;
            }
            else
            {
                // to create excel file in local storage
                DataRow dr = DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];   //Getting first row only
                // Only the first matching row is used, and its RPTCODE must be valid base64, or
                // Convert.FromBase64String throws.
                string rptCode = dr["RPTCODE"].ToString().Trim();

                string path = Server.MapPath("../upload/reportflex/" + dr["RPTNAME"]?.ToString() + dr["RPTFORMAT"]?.ToString());
                // File.Create truncates an existing file, so each run replaces the copy on disk
                // with the stored template.
                using(FileStream file = File.Create(Server.MapPath("../upload/reportflex/" + dr["RPTNAME"]?.ToString() + dr["RPTFORMAT"]?.ToString())))
                {                    
                    byte[] bytes = Convert.FromBase64String(rptCode);
                    file.Write(bytes, 0, bytes.Length);
                    file.Close();
                }
                
                return true;
            }
        }

        /// <summary>
        /// Returns the template's trimmed RPTNAME, or "" when the query fails. Each call re-runs
        /// the query and refills "RPTTEMP", so the table always reflects the latest id asked for.
        /// </summary>
        public string GetFileName(string sTemplateId)
        {
            bool ok = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false, sTemplateId, "RPTTEMP");

            if (!ok)
            {
                return "";
            }
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];   //Getting first row only
                return dr["RPTNAME"].ToString().Trim();
            }
        }

        /// <summary>
        /// Joins the trimmed name and the stored format as-is: name "Payslip" with format ".XLS"
        /// gives "Payslip.XLS". The query failing gives "".
        /// </summary>
        public string GetFileNameWithExtension(string sTemplateId)
        {
            bool ok = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false, sTemplateId, "RPTTEMP");

            if (!ok)
            {
                return "";
            }
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];   //Getting first row only
                return dr["RPTNAME"].ToString().Trim() + dr["RPTFORMAT"].ToString();
            }
        }

        /// <summary>
        /// Steps the preview back one row. PreviewMail reloads all rows, so the index is applied to
        /// fresh data, and the connection is opened around that call.
        /// </summary>
        protected void btnPrivious_Click(object sender, EventArgs e)
        {
            OpenDB();
            PreviewMail("-1");
           
            CloseDB();
        }

        /// <summary>
        /// Steps the preview forward one row, with the same reload and connection handling as the
        /// previous button.
        /// </summary>
        protected void btnNextEmployee_Click(object sender, EventArgs e)
        {
            OpenDB();
            PreviewMail("1");
            CloseDB();
        }

        /// <summary>
        /// For each row of "MailCount", merges all rows of that row's employee into the template,
        /// exports the first sheet to PDF and encrypts it with the employee's open password. It
        /// then emails the file to the employee's address and deletes it. Successful sends are
        /// counted, an audit record is written, and the count is shown. As in preview, rows rather
        /// than distinct employees drive the loop.
        /// </summary>
        protected void btnSend_Click(object sender, EventArgs e)
        {
            int empCount = 0;

            if (listMergeFile.SelectedItem.Value.Trim() == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "Please choose template!");
            }
            else
            {
                // Only an empty report value stops the send here.
                if (listRptName.SelectedValue.ToString() == "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose one report!");
                }
                else
                {
                    string fileName = "";

                    string templateId = listMergeFile.SelectedItem.Value.ToString();

                    itemReportWriter = new ReportWriterProfileItem();
                    itemReportWriter.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
                    itemReportWriter.Cycle = "E";
                    itemReportWriter.ReportId = Int32.Parse(listRptName.SelectedItem.Value.ToString());
                    itemReportWriter.ReportType = "T";
                    itemReportWriter.IncludeResign = !chkTerminateStuff.Checked ? "0" : "1";

                    string emp_no = "";
                    GridView gridView = new GridView();

                    if (emp_no.Length > 3)
                    {
                        emp_no = emp_no.Substring(0, emp_no.Length - 3);
                    }

                    EMSGlobal executen = new EMSGlobal();
                    string EMS_GLOBAL = executen.EmsGlobalQuery();
                    // Unlike PreviewMail, the query values are read straight from the
                    // EPayrollToken in session rather than from the EPayrollSession wrapper.
                    string XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                    string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                    string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

                    OpenDB();

                    bool loadOk = adpMailMerge.OpenEmpTrxTableByMailMerge(ref DbConn, false, itemReportWriter, "MailCount", emp_no, gridView, XQUERY, EMS_GLOBAL, WQUERY, SIsWageHIde);

                    if(!loadOk)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Success, "No Data!");
                    }
                    else
                    {
                        // With zero rows the loop is skipped, but the audit below still runs and
                        // records a failed send.
                        if (DbConn.dbDataSet.Tables["MailCount"].Rows.Count > 0)
                        {
                            DataTable maillCountTbl = DbConn.dbDataSet.Tables["MailCount"];
                            for (int count = 0; count < maillCountTbl.Rows.Count; count++)
                            {
                                // A fresh clone is made each time because the previous "MAIL"
                                // table had its columns renamed and was added to another DataSet.
                                DataTable maillTbl = DbConn.dbDataSet.Tables["MailCount"].Clone();
                                maillTbl.TableName = "MAIL";
                                maillTbl.Clear();

                                DataRow dr = maillCountTbl.Rows[count];
                                // DataTable column lookup by name falls back to a case-insensitive
                                // match, so "EMPLOYEE_EMP_NO" here and "Employee_EMP_NO" elsewhere
                                // reach the same column.
                                DataRow[] FilterDr = maillCountTbl.Select("EMPLOYEE_EMP_NO='" + dr["EMPLOYEE_EMP_NO"].ToString().Trim() + "'");
                                foreach (DataRow rows in FilterDr)
                                    maillTbl.ImportRow(rows);

                                // Report data source
                                DataSet ds = new DataSet();

                                // Rename table columns for the template
                                for (int i = 0; i < maillTbl.Columns.Count; i++)
                                {
                                    maillTbl.Columns[i].ColumnName = "Column" + i.ToString();
                                }

                                ds.Tables.Add(maillTbl);

                                // A new service client is created for every row, and the company
                                // lookup is repeated for each employee.
                                companyBAL = new CompanyBALClient();

                                Employee employeeBO = new Employee();
                                employeeBO.No = dr["Employee_EMP_NO"].ToString().Trim();

                                //---------------------------Access Token---------------------
                                //Employee BO
                                AccessToken accessToken = GetAccessToken();
                                //---------------------------Access Token---------------------

                                ds.Tables.Add(companyBAL.LoadNameandWebsitebyEmployeeCode(employeeBO, accessToken).Tables[0].Copy());
                                ds.Tables[ds.Tables.Count - 1].TableName = "CMP";

                                FlexCel.Core.ExcelFile xfile;
                                xfile = CreateReport(ds, templateId);
                                // GetFileName queries the template record again, so each row costs
                                // several template queries: two inside CreateReport, one in its
                                // CreateExcelTemplate call and this one.
                                fileName = GetFileName(templateId);

                                // Slashes in the employee number become underscores so the number
                                // can be part of a file name. Employee "A/001" with template
                                // "Payslip" gives "A_001_Payslip", used below with ".pdf" in the
                                // MailExcelTemplate folder.
                                fileName = employeeBO.No.Replace("/","_") + "_" + fileName;

                                byte[] returnByte = null;

                                if (xfile != null)
                                {
                                  
                                    MemoryStream memoryStream = new MemoryStream();

                                    using (FlexCel.Render.FlexCelPdfExport Pdf = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        // Pages are A4, and ReplaceAllFonts makes FlexCel map the
                                        // workbook's fonts to standard PDF fonts.
                                        FlexCel.Core.TPaperSize PaperDimensions = FlexCel.Core.TPaperSize.A4;
                                        Pdf.PageSize = new FlexCel.Core.TPaperDimensions(PaperDimensions);
                                        Pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                        // Only this first sheet is exported, because ExportSheet
                                        // writes the active sheet.
                                        xfile.ActiveSheet = (1);

                                        Pdf.Workbook = xfile;
                                        // BeginExport, ExportSheet and EndExport must run in this
                                        // order. EndExport completes the PDF in the memory stream
                                        // before its bytes are copied out.
                                        Pdf.BeginExport(memoryStream);
                                        Pdf.ExportSheet();
                                        Pdf.EndExport();

                                        // ToArray copies the whole stream whatever its position,
                                        // so the byte array already holds the complete PDF.
                                        returnByte = memoryStream.ToArray();
                                        memoryStream.Read(returnByte, 0, (int)memoryStream.Length);
                                    }

                                    // Encoding to base64 and decoding again yields the same bytes,
                                    // so the file written below is the exported PDF unchanged.
                                    string value = Convert.ToBase64String(returnByte);

                                    // File.Create replaces any earlier file with the same name,
                                    // such as one from an earlier row of the same employee.
                                    using (FileStream fs = File.Create(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf")))
                                    {
                                        Byte[] title = Convert.FromBase64String(value);
                                        fs.Write(title, 0, returnByte.Length);
                                        fs.Close();
                                    }

                                    // Loads the 64-bit or 32-bit PDF library from ~/ePayroll/bin
                                    // to match the running process, since a native DLL must match
                                    // the process bitness.
                                    DebenuPDFLibraryDLL0911.PDFLibrary lib;

                                    //switch x32 or x64
                                    if (Environment.Is64BitProcess)
                                    {
                                        lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                    }
                                    else
                                    {
                                        lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                    }

                                    // Unlocking comes before any load, encrypt or save call on the
                                    // library.
                                    lib.UnlockKey("YOUR_PDF_LIBRARY_LICENSE_KEY");

                                    // LoadFromFile returns 1 on success, as the check after
                                    // SaveToFile expects. The empty second argument is the
                                    // password for opening, and the file written above has none.
                                    int loadResult = lib.LoadFromFile(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"), "");
                                    //Only permission set is the ability to open the file.
                                    lib.EncodePermissions(0x0001, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0001);

                                    //Encrypt with the employee's open file password.
                                    string EMP_No = dr["EMPLOYEE_EMP_NO"].ToString().Trim();
                                    // Each employee's PDF gets that employee's own open password,
                                    // fetched through the same open connection.
                                    string sOpenFilePassword = adpEmployee.GetOpenFilePassword(ref DbConn, false, EMP_No);

                                    // The second argument is the employee's open password, and the
                                    // permissions are rebuilt with the same flags as the line
                                    // above. A return of 1 means success.
                                    int encryptResult = lib.Encrypt("OWNER_PASSWORD_PLACEHOLDER", sOpenFilePassword, 2,
                                                lib.EncodePermissions(0x0001, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0001));

                                    // Saves the encrypted document over the unencrypted file, so
                                    // only the protected version is attached.
                                    int saveResult = lib.SaveToFile(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));

                                    Int32 errorCode = lib.LastErrorCode();
                                    // If load, encrypt or save did not return 1, the file is
                                    // deleted and the row is skipped: no mail is sent and the
                                    // count stays the same.
                                    if (loadResult != 1 || encryptResult != 1 || saveResult != 1)
                                    {
                                        if (fileName != "StandardTemplate")
                                        File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));
                                        continue;
                                    }

                                    // An empty or null address skips sending for this row without
                                    // error, and the file is still deleted after the try block.
                                    string mailAddress = adpMailMerge.GetEmailAddress(ref DbConn, false, dr["EMPLOYEE_EMP_NO"].ToString().Trim());

                                    try
                                    {
                                        if(!string.IsNullOrEmpty(mailAddress))
                                        {
                                            string smtpServer = Lorrerex.WebUtil.LoginSession.SMTPServer;
                                            string smtpPort = EPayrollSession.SMTPPort;
                                            string fromEmail = EPayrollSession.MailSender;
                                            // These defaults are used unless the company's
                                            // subject-and-body file exists and splits into at
                                            // least two parts.
                                            string mailBodyTitle = "ePayroll-Mail Merge";
                                            string mailBody = "Please check the attachment.Thanks.";

                                            string configFilePath = Server.MapPath("~/ePayroll/MailMerge/" + GetAccessToken().CompanyKey + "/SubjectAndBody.txt");
                                            if (System.IO.File.Exists(configFilePath))
                                            {
                                                string strConfigValue = System.IO.File.ReadAllText(configFilePath);
                                                if (strConfigValue.Length > 0)
                                                {
                                                    // Every part is scanned for the placeholders. A file
                                                    // "Slip for {#EMPNO}|Hello\nAttached" for employee
                                                    // "E01" gives the subject "Slip for E01" and the
                                                    // body "Hello<br>Attached". Only the first two parts
                                                    // are used, so a "|" inside the body cuts it short.
                                                    string[] configStrings = strConfigValue.Split('|');
                                                    for (int i = 0; i < configStrings.Length; i++)
                                                    {
                                                        // {#COM} comes from the first row of the "CMP"
                                                        // table. If that table is empty the indexer throws,
                                                        // and the catch below deletes the file and skips the
                                                        // employee.
                                                        if (configStrings[i].Contains("{#COM}")) configStrings[i] = configStrings[i].Replace("{#COM}", ds.Tables["CMP"].Rows[0]["CompanyName"].ToString().Trim());
                                                        if (configStrings[i].Contains("{#EMPNO}")) configStrings[i] = configStrings[i].Replace("{#EMPNO}", dr["EMPLOYEE_EMP_NO"].ToString().Trim());
                                                        if (configStrings[i].Contains("{#EMPNAME}")) configStrings[i] = configStrings[i].Replace("{#EMPNAME}", dr["EMPLOYEE_EMP_NAME"].ToString().Trim());
                                                        if (configStrings[i].Contains("{#PERIOD}")) configStrings[i] = configStrings[i].Replace("{#PERIOD}", Lorrerex.WebUtil.LoginSession.Period.ToString().Trim());
                                                        if (configStrings[i].Contains("{#CYCLE}")) configStrings[i] = configStrings[i].Replace("{#CYCLE}", Lorrerex.WebUtil.LoginSession.Cycle.ToString().Trim());
                                                        if (configStrings[i].Contains("{#YEAR}")) configStrings[i] = configStrings[i].Replace("{#YEAR}", Lorrerex.WebUtil.LoginSession.Year.ToString().Trim());

                                                        // {#URL} becomes the session domain, "/", the
                                                        // solution name and "/Login.aspx".
                                                        if (configStrings[i].Contains("{#URL}")) configStrings[i] = configStrings[i].Replace("{#URL}", Lorrerex.WebUtil.LoginSession.Domain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName()+ "/Login.aspx");
                                                    }

                                                    if (configStrings.Count() >= 2)
                                                    {
                                                        mailBodyTitle = configStrings[0].ToString().Trim();
                                                        // Line feeds become "<br>" so line breaks show in an
                                                        // HTML body. Carriage returns stay in the text.
                                                        mailBody = configStrings[1].ToString().Trim().Replace("\n", "<br>");
                                                    }
                                                }
                                            }

                                            // E-Module Mail Configuration and "Method" of Mailing
                                            Core.BaseAdapter getConfig = new Core.BaseAdapter();
                                            // When this setup parameter is "1", mail goes through
                                            // MailUtilAdapter with logging. Otherwise it goes
                                            // through the Email class, with the authentication
                                            // settings taken from the session in both cases.
                                            string mailUsingModuleConfig = getConfig.LoadSetupParam("mail_using_emodule_config", "ePayroll").ToString().Trim();
                                            // The SMTP type from system configuration is passed as
                                            // the adapter's Method, but only on the
                                            // MailUtilAdapter path.
                                            string sSMTP_Type = getConfig.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();

                                            if (mailUsingModuleConfig == "1")
                                            {
                                                MailUtilAdapter mailUtilAdapter = new MailUtilAdapter()
                                                {
                                                    mailUtilItem = new MailUtilAdapter.MailUtilItem()
                                                    {
                                                        ServerIp = smtpServer,
                                                        ServerPort = smtpPort,
                                                        AuthPassword = EPayrollSession.SMTPAuthPwd,
                                                        AuthId = EPayrollSession.SMTPAuthID,
                                                        Method = sSMTP_Type,
                                                        EnableSsl = (EPayrollSession.SMTPSSL == "1") ? true : false,
                                                        EnableAuthenticate = (EPayrollSession.SMTPAuth == "1") ? true : false,
                                                        Subject = mailBodyTitle,
                                                        Body = mailBody,
                                                        To = mailAddress,
                                                        Cc = string.Empty,
                                                        From = fromEmail,
                                                        Attachment = Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"),

                                                        // Logging
                                                        EnableLogging = true,
                                                        ExportFile = false
                                                    },

                                                    payrollMailLogAdapter = new PayrollMailLogAdapter()
                                                    {
                                                        userId = EPayrollSession.sUserId,
                                                        transactionType = "Send",
                                                        action = "Mail Merge",
                                                        category = "System",
                                                        userIpAddress = this.GetIPV4Address()
                                                    },
                                                    dbConn = DbConn
                                                };

                                                // Only a true result counts the employee as sent,
                                                // and a failed send has no other effect.
                                                bool Success = mailUtilAdapter.SendEmailViaMailUtil();
                                                if (Success)
                                                {
                                                    empCount++;
                                                }
                                                else
                                                {
                                                }
                                            }
                                            else
                                            {
                                                // The arguments are passed by position: SMTP server,
                                                // port, SSL flag, sender, recipient, an empty third
                                                // address, subject, body, then the authentication
                                                // flag, id, name and password, and finally the
                                                // attachment path.
                                                Email email = new Email(smtpServer, smtpPort, (EPayrollSession.SMTPSSL == "1") ? true : false, fromEmail, mailAddress, "", mailBodyTitle, mailBody, EPayrollSession.SMTPAuth, EPayrollSession.SMTPAuthID, EPayrollSession.SMTPAuthName, EPayrollSession.SMTPAuthPwd, Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));

                                                bool Success = email.Send();

                                                if (Success)
                                                {
                                                    empCount = empCount + 1;
                                                }
                                                else
                                                {

                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Any exception while building or sending the mail deletes
                                        // this employee's file and moves on without counting.
                                        if (fileName != "StandardTemplate")
                                        File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));
                                        continue;
                                    }
                                    // After a normal pass the employee's PDF is deleted, so no
                                    // unencrypted or encrypted copy is left.
                                    if (fileName != "StandardTemplate")
                                    File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));
                                }
                            }
                            // Uses the file name of the last processed row, with ".xls", in the
                            // MailExcelTemplate folder.
                            if (fileName != "StandardTemplate")
                            File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".xls"));
                        }

                        // Save audit log
                        AccessToken accessTokenAudit = GetAccessToken();
                        // An audit record is written whenever the data loaded, even if no mail
                        // went out.
                        AuditBALClient auditBalClient = new AuditBALClient();
                        Audit auditItem = new Audit();
                        auditItem.Period.Value = LoginSession.Period;
                        auditItem.Cycle.Code = LoginSession.Cycle;
                        auditItem.Operation = "Send Email";
                        auditItem.TableName = "MAIL MERGE";
                        auditItem.FieldName = "MAIL MERGE";
                        // The value gets "(Fail)" appended only when no email succeeded. Partial
                        // success is logged without it.
                        auditItem.NewValue = "Mail Merge Email " + ((empCount > 0) ? "" : "(Fail)");
                        auditItem.User.UserID = EPayrollSession.sUserId;
                        auditItem.TranStamp = DateTime.Now;
                        auditBalClient.InsertAuditMain(auditItem, accessTokenAudit);

                        if (empCount > 0)
                        {
                            // The count covers successful sends only. Rows skipped for encryption
                            // failures, empty addresses or exceptions are not included.
                            MsgBoxPayroll(Page, MessageIcon.Info, "Email sent successfully.</br> Employee count: " + empCount.ToString());
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Fail!");
                        }

                        //-------------------------------------------------------------------------------------------------------

                        CloseDB();

                        // Leaves preview, download and delete enabled, and navigation, send and
                        // export disabled, so a new preview is needed before sending again.
                        DisalbedButton(false, false, true, true, true, false, false); // send button disabled
                    }

                }
            }
        }

        /// <summary>
        /// Builds the same encrypted per-employee PDFs as btnSend_Click, but collects them as
        /// e-document records sharing one batch id instead of mailing them. When publishing is
        /// ticked, each PDF is also stored as a protected zip under the company's e-document
        /// folder. All records are saved in one SaveDocument call, every temporary PDF is removed,
        /// an audit record is written, and the uploaded-document list is rebound.
        /// </summary>
        protected void btnTimesPublish_Click(object sender, EventArgs e)
        {
            EmployeeBALClient employeeSys = new EmployeeBALClient();
            if (listMergeFile.SelectedItem.Value.Trim() == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "Please choose template!");
            }
            else
            {
                if (listRptName.SelectedValue.ToString() == "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose one report!");
                }
                else
                {
                    string fileName = "";
                    // Keeps the message of the most recent failed row. An empty value after the
                    // loop means every row succeeded, which the audit record reflects.
                    string mailMergeErrorMsg = string.Empty;

                    string templateId = listMergeFile.SelectedItem.Value.ToString();

                    itemReportWriter = new ReportWriterProfileItem();
                    itemReportWriter.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
                    itemReportWriter.Cycle = "E";
                    itemReportWriter.ReportId = Int32.Parse(listRptName.SelectedItem.Value.ToString());
                    itemReportWriter.ReportType = "T";
                    itemReportWriter.IncludeResign = !chkTerminateStuff.Checked ? "0" : "1";

                    string emp_no = "";
                    GridView gridView = new GridView();

                    if (emp_no.Length > 3)
                    {
                        emp_no = emp_no.Substring(0, emp_no.Length - 3);
                    }

                    EMSGlobal executen = new EMSGlobal();
                    string EMS_GLOBAL = executen.EmsGlobalQuery();
                    string XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                    string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                    string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

                    OpenDB();

                    bool loadOk = adpMailMerge.OpenEmpTrxTableByMailMerge(ref DbConn, false, itemReportWriter, "MailCount", emp_no, gridView, XQUERY, EMS_GLOBAL, WQUERY, SIsWageHIde);

                    if (!loadOk)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Success, "No Data!");
                    }
                    else
                    {
                        //Create New MailMerge Id
                        string EmailID = EPayrollSession.sUserId + "_" + listMergeFile.SelectedItem.Text + "_" + DateTime.Now.ToString("yyyyMMddhhmmss");

                        List<BO.EDocument> MailMerge = new List<BO.EDocument>();

                        if (DbConn.dbDataSet.Tables["MailCount"].Rows.Count > 0)
                        {
                            DataTable maillCountTbl = DbConn.dbDataSet.Tables["MailCount"];
                            for (int count = 0; count < maillCountTbl.Rows.Count; count++)
                            {
                                DataTable maillTbl = DbConn.dbDataSet.Tables["MailCount"].Clone();
                                maillTbl.TableName = "MAIL";
                                maillTbl.Clear();

                                DataRow dr = maillCountTbl.Rows[count];
                                // As in sending, all rows of the current row's employee are
                                // merged, and the loop runs once per row.
                                DataRow[] FilterDr = maillCountTbl.Select("EMPLOYEE_EMP_NO='" + dr["EMPLOYEE_EMP_NO"].ToString().Trim() + "'");
                                foreach (DataRow rows in FilterDr)
                                    maillTbl.ImportRow(rows);

                                // Report data source
                                DataSet ds = new DataSet();

                                // Rename table columns for the template
                                for (int i = 0; i < maillTbl.Columns.Count; i++)
                                {
                                    maillTbl.Columns[i].ColumnName = "Column" + i.ToString();
                                }

                                ds.Tables.Add(maillTbl);

                                companyBAL = new CompanyBALClient();

                                Employee employeeBO = new Employee();
                                employeeBO.No = dr["Employee_EMP_NO"].ToString().Trim();

                                //---------------------------Access Token---------------------
                                //Employee BO
                                AccessToken accessToken = GetAccessToken();
                                //---------------------------Access Token---------------------

                                ds.Tables.Add(companyBAL.LoadNameandWebsitebyEmployeeCode(employeeBO, accessToken).Tables[0].Copy());
                                ds.Tables[ds.Tables.Count - 1].TableName = "CMP";

                                FlexCel.Core.ExcelFile xfile;
                                xfile = CreateReport(ds, templateId);
                                fileName = GetFileName(templateId);

                                // Employee numbers have "/" replaced by "_" here, the same as when
                                // sending, so the file name matches the file written below.
                                fileName = employeeBO.No.Replace("/", "_") + "_" + fileName;

                                byte[] returnByte = null;

                                if (xfile != null)
                                {

                                    MemoryStream memoryStream = new MemoryStream();

                                    #region PDF Setting and Save Region
                                    using (FlexCel.Render.FlexCelPdfExport Pdf = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        FlexCel.Core.TPaperSize PaperDimensions = FlexCel.Core.TPaperSize.A4;
                                        Pdf.PageSize = new FlexCel.Core.TPaperDimensions(PaperDimensions);
                                        Pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                        xfile.ActiveSheet = (1);
                                        
                                        Pdf.Workbook = xfile;
                                        Pdf.BeginExport(memoryStream);
                                        Pdf.ExportSheet();
                                        Pdf.EndExport();
                                        

                                        returnByte = memoryStream.ToArray();
                                        memoryStream.Read(returnByte, 0, (int)memoryStream.Length);
                                    }

                                    string value = Convert.ToBase64String(returnByte);

                                    using (FileStream fs = File.Create(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf")))
                                    {
                                        Byte[] title = Convert.FromBase64String(value);
                                        fs.Write(title, 0, returnByte.Length);
                                        fs.Close();
                                    }

                                    #endregion

                                    DebenuPDFLibraryDLL0911.PDFLibrary lib;
                                    //switch x32 or x64
                                    if (Environment.Is64BitProcess)
                                    {
                                        lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                    }
                                    else
                                    {
                                        lib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                    }

                                    lib.UnlockKey("YOUR_PDF_LIBRARY_LICENSE_KEY");

                                    // Loads the unencrypted PDF just written so it can be
                                    // encrypted. The results of these library calls are not
                                    // compared with 1 in this handler.
                                    lib.LoadFromFile(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"), "");
                                    //Only permission set is the ability to open the file.
                                    lib.EncodePermissions(0x0001, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0001);

                                    //Encrypt with the employee's open file password.
                                    string EMP_No = dr["EMPLOYEE_EMP_NO"].ToString().Trim();
                                    // The employee's own open password protects the stored PDF,
                                    // the same as the emailed one.
                                    string sOpenFilePassword = adpEmployee.GetOpenFilePassword(ref DbConn, false, EMP_No);

                                    lib.Encrypt("OWNER_PASSWORD_PLACEHOLDER", sOpenFilePassword, 2,
                                                lib.EncodePermissions(0x0001, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0001));

                                    // Overwrites the file with the encrypted version, which is
                                    // then read back into the document record.
                                    lib.SaveToFile(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));

                                    Int32 errorCode = lib.LastErrorCode();

                                    try
                                    {
                                        //Zip Folder Data Set Generation
                                        //__________________________________________
                                        string srcAttachment = Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/");
                                        // Path of the encrypted PDF, read below for its size and
                                        // bytes.
                                        string srcFilePath = (srcAttachment + "\\" + fileName + ".pdf");


                                        BO.EDocument MailMergeIDDoc = new BO.EDocument();
                                        MailMergeIDDoc.ZipFileName = "";
                                        MailMergeIDDoc.FileName = fileName;
                                        // Names longer than 250 characters are cut to their first
                                        // 249 characters. A 300-character name is stored with 249.
                                        MailMergeIDDoc.FileName = (MailMergeIDDoc.FileName.Length > 250) ? MailMergeIDDoc.FileName.Substring(0, 249) : MailMergeIDDoc.FileName;
                                        MailMergeIDDoc.FileExtension = ".pdf";
                                        MailMergeIDDoc.filesize = new System.IO.FileInfo(srcFilePath).Length;
                                        // The whole encrypted file is held in memory on the
                                        // record, and SaveDocument receives it later with the
                                        // others.
                                        MailMergeIDDoc.FileContent = System.IO.File.ReadAllBytes(srcFilePath);

                                        // Only with publishing ticked is the PDF also written as a
                                        // protected zip in the e-document folder, and the record
                                        // then gets the zip name and document type.
                                        if (chkPublishToTimes.Checked)
                                        {

                                            // Get E-Document full dir path
                                            string dirPath = Server.MapPath("~/Document/Upload/" + Lorrerex.WebUtil.LoginSession.Company + "/Emp");

                                            // for cloude version - ................
                                            if (ConfigurationManager.AppSettings["ApiUrl"] != null)
                                            {
                                                // With ApiUrl configured, the folder comes from
                                                // eDocumentPath. Without that setting the handler
                                                // returns at once, so nothing collected so far is
                                                // saved and no audit is written.
                                                if (ConfigurationManager.AppSettings["eDocumentPath"] != null && ConfigurationManager.AppSettings["eDocumentPath"] != "")
                                                {
                                                    dirPath = ConfigurationManager.AppSettings["eDocumentPath"].ToString() + "/Document/Upload/" + Lorrerex.WebUtil.LoginSession.Company + "/Emp/";
                                                }
                                                else
                                                {
                                                    MsgBoxPayroll(Page, MessageIcon.Error, "Cannot find eDocumentPath in config file.");
                                                    return;
                                                }
                                            }

                                            // Zip name: "DOC_", the employee number, "_", a
                                            // 24-hour yyyyMMddHHmmss stamp and ".zip", so each
                                            // file is unique per employee and second.
                                            string zipFileName = "DOC_" + employeeBO.No + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip";

                                            // Creates the company's Emp folder on first use so the
                                            // zip can be written.
                                            if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);

                                            string fullPath = dirPath + "\\" + zipFileName;
                                            
                                            ImageUtitly image = new ImageUtitly();
                                            // UploadProtectedZip returns "" on success and an
                                            // error text otherwise. The error is thrown into the
                                            // catch below, which records the message and skips
                                            // this employee.
                                            string protectedZipEncodedString = image.UploadProtectedZip(MailMergeIDDoc.FileContent, MailMergeIDDoc.FileName + MailMergeIDDoc.FileExtension, fullPath, "YOUR_API_KEY");
                                            if (protectedZipEncodedString != "")
                                            {
                                                throw new Exception(protectedZipEncodedString);
                                            }

                                            MailMergeIDDoc.ZipFileName = zipFileName;

                                            // The document type comes from the dropdown and is
                                            // empty when its blank first entry is selected.
                                            MailMergeIDDoc.DocType = ddlDocTypeSave.SelectedValue;
                                        }

                                        //__________________________________________

                                        MailMergeIDDoc.EmpNo = employeeBO.No;
                                        MailMergeIDDoc.CompanyCode = EPayrollSession.sCompanyCode;

                                        //--Period and Cycle Setting
                                        MailMergeIDDoc.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                                        MailMergeIDDoc.Period.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                                        MailMergeIDDoc.UPLOAD_DATE = DateTime.Now;
                                        // The record is flagged as the ApiUrl variant whenever
                                        // that setting exists, matching the folder choice above.
                                        MailMergeIDDoc.IsSolutionPro = ConfigurationManager.AppSettings["ApiUrl"] != null;
                                        // Records that are not published get FK_DOC -1.
                                        if (!chkPublishToTimes.Checked)
                                            MailMergeIDDoc.FK_DOC = -1;

                                        // Tags the record with this run's batch id, which
                                        // btnDeleteDocument_Click later passes to the adapter to
                                        // delete the batch.
                                        MailMergeIDDoc.MailMerge = EmailID;

                                        // Only records that got this far are saved. Rows whose
                                        // template failed to fill, or that threw above, are left
                                        // out.
                                        MailMerge.Add(MailMergeIDDoc);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Only the latest error message survives, and the failing
                                        // row's PDF is removed before the next row.
                                        mailMergeErrorMsg = ex.Message;
                                        if (fileName != "StandardTemplate")
                                            File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));
                                        continue;
                                    }
                                }
                            }
                            // Removes the PDF named for the last processed row. The other
                            // successful rows' PDFs stay until the folder-wide cleanup below.
                            if (fileName != "StandardTemplate")
                            File.Delete(Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate/" + fileName + ".pdf"));
                        }
                        //_____________________________

                        try
                        {
                            // Saves all collected records in one call, through the database token
                            // rather than the access token used elsewhere. An empty list is still
                            // passed.
                            employeeSys.SaveDocument(MailMerge, GetAccessTokenDB());
                        }
                        catch (Exception ex)
                        {
                            // If saving fails, every PDF in the MailExcelTemplate folder is
                            // deleted before the exception is thrown again, so none is left
                            // behind.
                            string[] oldFiles = Directory.GetFiles((Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate")));
                            foreach (string file in oldFiles)
                            {
                                String extension = Path.GetExtension(file);
                                if (extension == ".pdf" )
                                {
                                    File.Delete(file);
                                }
                            }
                            throw ex;
                        }
                        //_____________________________

                        // Remove all Pdf files that were temporarily generated while sending mail merge
                        string[] oldFilesList = Directory.GetFiles((Server.MapPath("~/ePayroll/MailMerge/MailExcelTemplate")));
                        // Deletes every .pdf in MailExcelTemplate, not only the files made by this
                        // run.
                        foreach (string file in oldFilesList)
                        {
                            String extension = Path.GetExtension(file);
                            if (extension == ".pdf")
                            {
                                File.Delete(file);
                            }
                        }

                        //_____________________________

                        AccessToken accessTokenAudit = GetAccessToken();
                        AuditBALClient auditBalClient = new AuditBALClient();
                        Audit auditItem = new Audit();
                        auditItem.Period.Value = LoginSession.Period;
                        auditItem.Cycle.Code = LoginSession.Cycle;
                        auditItem.Operation = "Upload E-document";
                        auditItem.TableName = "MAIL MERGE";
                        auditItem.FieldName = "MAIL MERGE";
                        // "(Fail)" is appended when any row recorded an error, and the last error
                        // text goes into the other-description field.
                        auditItem.NewValue = "Mail Merge E-document " + ((mailMergeErrorMsg == string.Empty) ? "" : "(Fail)");
                        auditItem.Otherdesciption = mailMergeErrorMsg;
                        auditItem.User.UserID = EPayrollSession.sUserId;
                        auditItem.TranStamp = DateTime.Now;
                        auditBalClient.InsertAuditMain(auditItem, accessTokenAudit);

                        //-------------------------------------------------------------------------------------------------------
                        if (chkPublishToTimes.Checked) MsgBoxPayroll(Page, MessageIcon.Info, "Completed: Publish to Times Document and E-Document.");
                        else MsgBoxPayroll(Page, MessageIcon.Info, "Completed: Upload to E-Document.");

                        // Document upload list refreshing after operation.
                        //------------------------------------------------------------------------------
                        BindUploadedDocument();

                        CloseDB();

                        // Leaves preview, download and delete enabled, and disables navigation,
                        // send, publish and export until the next preview.
                        DisalbedButton(false, false, true, true, true, false, false); // send pdf  and timepublish button disabled
                    }
                }
            }

        }

        /// <summary>
        /// Refuses to delete the standard template by its display text, then deletes the selected
        /// record by id and, on success, its file under upload/reportflex. Afterwards the template
        /// list is rebound and every button is disabled.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
                    // The guard matches only the exact text "StandardTemplate (SUPPORT)", which is
                    // the standard template as listed for creator SUPPORT. A copy added under
                    // another user id has different text and is not blocked.
                    if (listMergeFile.SelectedItem.Text == "StandardTemplate (SUPPORT)")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Standard Template is not allow to delete.");
                        return;
                    }

                    if (listMergeFile.Items.Count == 0)
                    {
                        return;
                    }

                    // Deletes by the template id held as the list value. A false result only shows
                    // a message, and nothing on disk is touched.
                    if (!adpFlexReport.DeleteFlexReportbyFilter(ref DbConn, false, listMergeFile.SelectedItem.Value.Trim()))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Delete Template Failed.");
                    }
                    else
                    {
                        // The file path is the list text plus ".xls". File.Delete does nothing
                        // when the file is absent, so a missing file raises no error.
                        File.Delete(Server.MapPath("../upload/reportflex/" + listMergeFile.SelectedItem.Text + ".xls"));

                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);

                        //Refresh template list after deletion of template.....
                        BindReportTemplate();
                        // After rebinding, the blank entry is selected again, matching the
                        // all-disabled buttons below.
                        listMergeFile.SelectedIndex = 0;

                        // Disable all buttons after deleting
                        DisalbedButton(false, false, false, false, false, false, false);
                        CloseDB();
                    }
        }

        /// <summary>
        /// Sends the standard template stored in the database as an .xls download. Response.End
        /// ends the request by throwing ThreadAbortException, so the CloseDB after it runs only
        /// when no row was found.
        /// </summary>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            OpenDB();
            // Fills the "StandardReport" table. If the call fails, the handler returns at once.
            bool ok = adpFlexReport.OpenStandardTemplate(ref DbConn, false, "StandardReport");

            if (!ok)
                return;

            if (DbConn.dbDataSet.Tables["StandardReport"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["StandardReport"].Rows[0];   //Getting first row only
                string rptCode = dr["RPTCODE"].ToString().Trim();
                string rptName = dr["RPTNAME"].ToString().Trim();

                rptName = rptName + ".xls";
                Response.Clear();
                // The download is always named RPTNAME plus ".xls" with an Excel content type,
                // whatever format the stored template has.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + rptName);
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                // The stored base64 text is decoded and written as the response body, giving back
                // the bytes that were uploaded.
                Response.BinaryWrite(Convert.FromBase64String(rptCode));
                Response.Flush();
                Response.End();
            }
            CloseDB();
        }

        /// <summary>
        /// Downloads the template currently selected in the list, the same way as the standard one,
        /// reading it from the "SelectedTemplateReport" table.
        /// </summary>
        protected void btnDownloadTemplate_click(object sender, EventArgs e)
        {
            string selectedTemplateId = listMergeFile.SelectedItem.Value.ToString();
            
            OpenDB();
            bool ok = adpFlexReport.OpenFlexReportbyFilter(ref DbConn, false,selectedTemplateId , "SelectedTemplateReport");

            if (!ok)
                return;

            if (DbConn.dbDataSet.Tables["SelectedTemplateReport"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["SelectedTemplateReport"].Rows[0];   //Getting first row only
                string rptCode = dr["RPTCODE"].ToString().Trim();
                string rptName = dr["RPTNAME"].ToString().Trim();

                rptName = rptName + ".xls";
                Response.Clear();
                Response.AddHeader("Content-Disposition", "attachment; filename=" + rptName);
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                Response.BinaryWrite(Convert.FromBase64String(rptCode));
                Response.Flush();
                Response.End();
            }
            CloseDB();
        }

        /// <summary>
        /// Recursively deletes every file under the given folder, clearing the attribute of
        /// read-only files first because File.Delete fails on them. Subfolders are walked but the
        /// folders themselves, and the top folder, remain.
        /// </summary>
        public static void  DeleteFolder(string dir)
        {
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(d))
                {
                    FileInfo fi = new FileInfo(d);
                    // Tests the read-only flag through the attribute's text form. When it matches,
                    // the attributes are reset to Normal so the delete can proceed.
                    if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fi.Attributes = FileAttributes.Normal;
                    File.Delete(d);//直接删除其中的文件  
                }
                else
                {

                    DeleteFolder(d);//递归删除子文件夹
                }
            }
        }

        /// <summary>
        /// Checks the uploaded file in order: file name pattern, browser content type, extension,
        /// header check, then empty name. It then rejects a name this user already has. Otherwise
        /// it stores the file's bytes as a new template record of type "T" and selects that record
        /// in the rebuilt list.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool IsExistTemp = false;
            string filename = FileSave.PostedFile.FileName;

            string fileExtention = (Path.GetExtension(FileSave.FileName));

            // The name must be letters, digits, "?", space, comma, "_" or "-", followed by one dot
            // and an extension of 1 to 10 such characters. "Pay slip_v2.xlsx" passes.
            // "pay.slip.xls" fails for its second dot, and a full client path such as "C:\x\a.xls"
            // fails on ":" and "\".
            System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9? ,_-]+)\.(?!\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\.)$");
            if (!expression.IsMatch(filename))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file name." + "<br>" + "Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.");
            }
                
            else if (FileSave.PostedFile.ContentType != "application/vnd.ms-excel" && FileSave.PostedFile.ContentType != "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet") 
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload Excel file!");
            }
            else if(fileExtention.Trim().ToLower() != ".xls" && fileExtention.Trim().ToLower() != ".xlsx")
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload Excel file!");
            }
            else if(!ValidateUploadedFileHeader(FileSave,fileExtention))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "You can only upload Excel file!");
            }
            else if (filename.Length == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "File Not Found");
            }
            else
            {
                // Takes the part after the last backslash, then splits on dots. parts[0] is the
                // template name: "Payslip.xlsx" gives "Payslip".
                string[] parts = filename.Split('\\');
                filename = parts[parts.Length - 1];

                parts = filename.Split('.');

                for (int unique = 0; unique < listMergeFile.Items.Count; unique++)
                {
                    // Check if name of template already exists with same user id

                    string templateName = parts[0].Trim().ToUpper() + " (" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString().Trim() + ")";
                    if (listMergeFile.Items[unique].Text.ToUpper().Trim() == templateName)
                    {
                        IsExistTemp = true;
                    }
                }

                if (IsExistTemp)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Template Name Exists");
                }
                else
                {
                    // The upload is saved to disk only long enough to read its bytes back. It is
                    // deleted once they are base64-encoded into the record.
                    FileSave.PostedFile.SaveAs(Server.MapPath("../upload/reportflex/" + filename));
                    FlexReportProfileItem item = new FlexReportProfileItem();

                    //RETRIVING THE TEXT INFORMATION FROM THE TEMPLATE FILE
                    //________________________________________________________________________________

                    FileStream stream = new FileStream(Server.MapPath("../upload/reportflex/" + filename), FileMode.Open);
                    byte[] data = new byte[stream.Length];

                    // A single Read with the full length fills the buffer with the whole file.
                    stream.Read(data, 0, (int)stream.Length);
                    item.ReportCode = Convert.ToBase64String(data);
                    stream.Close();

                    File.Delete(Server.MapPath("../upload/reportflex/" + filename));
                    //-------------------------   TEMPLATE FILE INFORMATION RETRIVED ---------------------------
                    item.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
                    item.ReportName = parts[0];
                    // Commas in the description become two single quotes: "a,b" is stored as
                    // "a''b".
                    item.ReportDescr = txtDescr.Text.ToString().Replace(",", "''");
                    // The stored format becomes the extension GetFileNameWithExtension appends:
                    // ".XLSX" for .xlsx uploads and ".XLS" otherwise.
                    item.ReportFormat = fileExtention.ToLower()==".xlsx" ? ".XLSX": ".XLS";
                    item.Remarks = "-";
                    item.AddUser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
                    item.AddDate = System.DateTime.Now.ToString();
                    item.IsShare = "0";
                    item.RptType = "T";

                    bool ok = adpFlexReport.InsertTableFlexReport(ref DbConn, false, item);

                    BindReportTemplate();

                    //_________________________________Select the newly uploaded template______________________________
                    if (listMergeFile.Items.Count > 0)
                    {
                        // Selecting by id in code does not raise
                        // listMergeFile_SelectedIndexChanged, so the label and the button states
                        // are not updated here.
                        listMergeFile.SelectedValue = item.ReportID;
                    }

                    //--------------------------------------------------------------------------------------------------------

                    txtDescr.Text = "";
                    MsgBoxPayroll(Page, MessageIcon.Success, "Upload Successfully.");
                }
                // Closes the connection opened at the top, only on this path after the validations
                // passed.
                CloseDB();
            }
        }

        /// <summary>
        /// Reads StandardTemplate.xls from upload/reportflex and stores it as a template record
        /// named "StandardTemplate" for the current user, then rebinds the template list. Page_Load
        /// calls it with DbConn already open. The file must exist or the FileStream constructor
        /// throws.
        /// </summary>
        private void InsertStandardTemplate()
        {
            FlexReportProfileItem item = new FlexReportProfileItem();

            //RETRIVING THE TEXT INFORMATION FROM THE TEMPLATE FILE
            //________________________________________________________________________________

            FileStream stream = new FileStream(Server.MapPath("../upload/reportflex/StandardTemplate.xls"), FileMode.Open);
            byte[] data = new byte[stream.Length];

            
            stream.Read(data, 0, (int)stream.Length);
            item.ReportCode = Convert.ToBase64String(data);
            stream.Close();


            //-------------------------   TEMPLATE FILE INFORMATION RETRIVED ---------------------------
            item.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
            item.ReportName = "StandardTemplate";
            // On the first load the description box is empty, so the standard record normally gets
            // an empty description.
            item.ReportDescr = txtDescr.Text.ToString().Replace(",", "''");
            // The format is stored as "Excel", and GetFileNameWithExtension appends it as-is to
            // the name.
            item.ReportFormat = "Excel";
            item.Remarks = "-";
            item.AddUser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            item.AddDate = System.DateTime.Now.ToString();
            item.IsShare = "0";
            item.RptType = "T";

            bool ok = adpFlexReport.InsertTableFlexReport(ref DbConn, false, item);

            BindReportTemplate();
        }

        /// <summary>
        /// Downloads the merge of all loaded rows as a workbook, with the connection open around
        /// ExportReport.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            OpenDB();
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
            CloseDB();
        }

        /// <summary>
        /// Downloads the same merge of all rows as a PDF.
        /// </summary>
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            OpenDB();
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
            CloseDB();
        }

        /// <summary>
        /// Every report type gets A4, so the argument does not change the result.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.A4;
        }

        /// <summary>
        /// Builds one workbook from every loaded row, with no per-employee filter, plus the company
        /// data for the employee at the preview position. It then streams the result as
        /// MailMerge.pdf or MailMerge.xls and ends the response. Call it with DbConn open and after
        /// a preview has set HiddenFieldEmployee.
        /// </summary>
        protected void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string templateId = listMergeFile.SelectedItem.Value.ToString();

            itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            itemReportWriter.Cycle = "E";
            itemReportWriter.ReportId = Int32.Parse(listRptName.SelectedItem.Value.ToString());
            itemReportWriter.ReportType = "T";
            itemReportWriter.IncludeResign = !chkTerminateStuff.Checked ? "0" : "1";

            GridView gridView = new GridView();
            string emp_no = "";

            EMSGlobal executen = new EMSGlobal();
            string EMS_GLOBAL = executen.EmsGlobalQuery();
            string XQUERY = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            string SIsWageHIde = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)Session["EPayrollToken"]).WQUERY;

            bool loadOk = adpMailMerge.OpenEmpTrxTableByMailMerge(ref DbConn, false, itemReportWriter, "MailCount", emp_no, gridView, XQUERY, EMS_GLOBAL, WQUERY, SIsWageHIde);

            if (!loadOk)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Data!");
            }
            else
            {
                DataTable maillCountTbl = DbConn.dbDataSet.Tables["MailCount"];
                DataTable maillTbl = DbConn.dbDataSet.Tables["MailCount"].Clone();
                maillTbl.TableName = "MAIL";
                maillTbl.Clear();

                int MailRecordCount = maillCountTbl.Rows.Count;
                // The row at the saved preview index is used only to look up the company data. If
                // the data now has fewer rows than that index, the indexer throws.
                DataRow dr = maillCountTbl.Rows[int.Parse(HiddenFieldEmployee.Value)];
                // Select() with no filter returns every row, so the "MAIL" table holds all
                // employees' rows, unlike preview and send.
                DataRow[] FilterDr = maillCountTbl.Select();
                foreach (DataRow rows in FilterDr)
                    maillTbl.ImportRow(rows);

                // Report data source
                DataSet ds = new DataSet();

                // Rename table columns for the template
                for (int i = 0; i < maillTbl.Columns.Count; i++)
                {
                    maillTbl.Columns[i].ColumnName = "Column" + i.ToString();
                }

                ds.Tables.Add(maillTbl);

                companyBAL = new CompanyBALClient();

                Employee employeeBO = new Employee();
                employeeBO.No = dr["Employee_EMP_NO"].ToString().Trim();

                //---------------------------Access Token---------------------
                //Employee BO
                AccessToken accessToken = GetAccessToken();
                //---------------------------Access Token---------------------

                ds.Tables.Add(companyBAL.LoadNameandWebsitebyEmployeeCode(employeeBO, accessToken).Tables[0].Copy());
                ds.Tables[ds.Tables.Count - 1].TableName = "CMP";

                FlexCel.Core.ExcelFile xfile;
                // Filling the template also leaves its record in "RPTTEMP", which the next lines
                // read. They therefore have to come after this call.
                xfile = CreateReport(ds, templateId);

                //-----------------------
                DataRow rptDR = DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];   //Getting first row only

                // The stored format, upper-cased, decides the file extension: ".XLSX" stays
                // ".XLSX", and everything else becomes ".XLS".
                string extension = rptDR["RPTFORMAT"].ToString().Trim().ToUpper();
                string FileExtension = ((extension ==".XLSX") ? ".XLSX" : ".XLS");


                if (xfile != null)
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        string name = "MailMerge";

                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                // The PDF uses the paper size from GetTPaperSize, with fonts
                                // mapped to standard PDF fonts.
                                using (FlexCel.Render.FlexCelPdfExport Pdf = new FlexCel.Render.FlexCelPdfExport())
                                {
                                    TPaperSize PaperDimensions = GetTPaperSize(reportType);
                                    Pdf.PageSize = new FlexCel.Core.TPaperDimensions(PaperDimensions);
                                    Pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                    int ActiveSheet = 1;

                                    // FlexCel numbers sheets from 1, so this selects the first
                                    // sheet.
                                    xfile.ActiveSheet = ActiveSheet;

                                    Pdf.Workbook = xfile;
                                    Pdf.Export(memoryStream);

                                    // The stream is rewound after export, though the response body
                                    // below is taken with ToArray, which copies all bytes whatever
                                    // the position.
                                    memoryStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + name + ".pdf");
                                    // Content-Length is the full stream length, so the browser
                                    // receives an exact-size download.
                                    Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                    Response.ContentType = "application/pdf";
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.BinaryWrite(memoryStream.ToArray());
                                    // Response.End stops the request here, so the CloseDB in the
                                    // calling handler does not run after a download.
                                    Response.End();
                                }
                                break;
                            default:
                                Response.Clear();
                                Response.ClearHeaders();
                                Response.ClearContent();
                                // Buffering is turned off for the workbook download before its
                                // content is written.
                                Response.Buffer = false;
                                if (FileExtension == ".xlsx")
                                {
                                    xfile.Save(memoryStream, FlexCel.Core.TFileFormats.Xlsx);
                                }
                                else
                                {
                                    xfile.Save(memoryStream, FlexCel.Core.TFileFormats.Xls);
                                }
                                memoryStream.Position = 0;
                                Response.Clear();
                                // The workbook download is always named MailMerge.xls.
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + name + ".xls");
                                Response.AddHeader("Content-Type", "application/ms-excel");
                                Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(memoryStream.ToArray());
                                // As in the PDF branch, Response.End ends the request after the
                                // body is written.
                                Response.End();
                                break;
                        }
                    }
                }
            }
        }

        //---------------------------------------------------

        protected void DeleteAttachmentFileByFileName(string filepath, string FileName)
        {
            // Deletes every file in the mapped folder that matches the given name, which may
            // contain the usual "*" and "?" wildcards. Before each delete it forces a garbage
            // collection and waits for finalizers, so finalizers of unreachable objects, such as
            // undisposed streams, run before the file is removed.
            string fullpath = Server.MapPath(filepath);
            string[] files = System.IO.Directory.GetFiles(fullpath, FileName);

            //  To check file exsist if exsist then  Delete the file other wise dont do
            foreach (String file in files)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                System.IO.FileInfo fi = new System.IO.FileInfo(file);
                fi.Delete();
            }
        }

        /// <summary>
        /// Deletes the selected e-document batch inside a transaction: the adapter removes the
        /// records and returns their file names, and those files are deleted from the e-document
        /// folder. It then commits, rebinds the list, shows a message and writes an audit record.
        /// </summary>
        protected void btnDeleteDocument_Click(object sender, EventArgs e)
        {
            // The blank first entry added by BindUploadedDocument has value "", so choosing it
            // stops the delete with a warning.
            if(ddlDocumnetUploaded.SelectedValue=="")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select dolcument name.");
                return;
            }

            MailMergeAdapter mailMergeAdapter = new MailMergeAdapter();

            OpenDB();
            DbConn.TransBegin();

            try
            {
                // The third argument is the publish checkbox's visibility, which Page_Load sets to
                // true only when cfgDocument is "1". The adapter is therefore told whether
                // publishing is in use.
                List<string> fileNameList = mailMergeAdapter.DeleteEdocumentByMailMerge(ref DbConn, ddlDocumnetUploaded.SelectedValue,chkPublishToTimes.Visible);

                if (fileNameList != null && fileNameList.Count > 0)
                {
                    for (int i = 0; i < fileNameList.Count(); i++)
                    {

                        // Get E-Document full dir path
                        string dirPath = Server.MapPath("~/Document/Upload/" + Lorrerex.WebUtil.LoginSession.Company + "/Emp/");

                        // for cloude version - ................
                        if (ConfigurationManager.AppSettings["ApiUrl"] != null)
                        {
                            // As when publishing, the ApiUrl setting switches the folder to
                            // eDocumentPath, and a missing eDocumentPath stops the handler with an
                            // error.
                            if (ConfigurationManager.AppSettings["eDocumentPath"] != null && ConfigurationManager.AppSettings["eDocumentPath"] != "")
                            {
                                dirPath = ConfigurationManager.AppSettings["eDocumentPath"].ToString() + "/Document/Upload/" + Lorrerex.WebUtil.LoginSession.Company + "/Emp/";
                            }
                            else
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, "Cannot find eDocumentPath in config file.");
                                return;
                            }
                        }
                        string path = dirPath + fileNameList[i].Trim();
                        // Only existing files are deleted, so names whose files are already gone
                        // are skipped without error.
                        if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
                    }
                    
                }
            }
            catch (Exception exception)
            {
                DbConn.TransRollback();
                MsgBoxPayroll(Page, MessageIcon.Error, exception.Message);
            }

            DbConn.TransCommit();
            // Rebinding refreshes the batch list so the deleted entry no longer shows.
            BindUploadedDocument();
            CloseDB();


            //Message Display section-------------
            if (Page.IsValid)
            {
                // The wording follows the document module setting read in Page_Load.
                if(cfgDocument=="1") MsgBoxPayroll(Page, MessageIcon.Success, "Times Documet and E-Document deleted.");
                else MsgBoxPayroll(Page, MessageIcon.Success, "E-Document deleted.");



                //_____________________________Audit evenlog________________________________________________________________________________
                AccessToken accessToken = GetAccessToken();
                // The audit records the delete together with the text of the dropdown item
                // selected when this line runs.
                AuditBALClient auditBalClient = new AuditBALClient();
                Audit auditItem = new Audit();
                auditItem.Period.Value = LoginSession.Period;
                auditItem.Cycle.Code = LoginSession.Cycle;
                auditItem.Operation = "Delete Edocuments";
                auditItem.TableName = "MAIL MERGE";
                auditItem.FieldName = "MAIL MERGE";
                auditItem.NewValue = "Mail Merge Edocument " + ((EWSoftware.Web.BasePageEWS.ErrorMessage != string.Empty) ? "" : "(Fail)");
                auditItem.Otherdesciption = ddlDocumnetUploaded.SelectedItem.Text;
                auditItem.User.UserID = EPayrollSession.sUserId;
                auditItem.TranStamp = DateTime.Now;
                auditBalClient.InsertAuditMain(auditItem, accessToken);
                //_____________________________________________________________________________________________________
            }
        }

        /// <summary>
        /// Fills the uploaded-document list from the adapter, adds a blank first entry with value
        /// "", and enables the delete button only when at least one real entry exists. It needs
        /// DbConn open.
        /// </summary>
        protected void BindUploadedDocument()
        {
            DataTable dt_EDocument = adpFlexReport.GetMailMergeItemFromEdocument(ref DbConn);

            ddlDocumnetUploaded.Items.Clear();

            ddlDocumnetUploaded.DataSource = dt_EDocument;
            ddlDocumnetUploaded.DataBind();

            ddlDocumnetUploaded.Items.Insert(0, new ListItem("", ""));

            // Count 1 means only the blank entry is present, so there is nothing to delete.
            if(ddlDocumnetUploaded.Items.Count==1) btnDeleteDocument.Enabled = false;
            else btnDeleteDocument.Enabled = true;
            
        }

        /// <summary>
        /// Returns the first IPv4 address of the server's own host name, or "" if it has none. It
        /// does not return the address of the browser making the request.
        /// </summary>
        private string GetIPV4Address()
        {
            string IP4Address = String.Empty;

            foreach (IPAddress IPA in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (IPA.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    IP4Address = IPA.ToString();
                    break;
                }
            }

            return IP4Address;
        }
        //________________________Assingning drop down items form CODE Table__________________
        private void LoadCodeAndBindDropDown(DropDownList ddl)
        {
            //CODE BO
            Code codeBO = new Code();
            // The category code selects the document type list, and IsActive -1 is passed
            // unchanged to the service, which uses it as the active-status filter.
            codeBO.IsActive = -1;
            codeBO.Category.Code = "DGE";
            AccessToken accessToken = GetAccessToken();
            CodeBALClient codeBal = new CodeBALClient();

            //--------------------------------------------------------------------------

            DataTable dtCode = codeBal.LoadCodeandDescriptionbyCategoryandIsActive(codeBO, accessToken).Tables[0];
            if (dtCode.Rows.Count > 0)
            {
                ddl.DataSource = dtCode;
                ddl.DataTextField = "DESC";
                ddl.DataValueField = "CODE";
                ddl.DataBind();
            }
            // The blank entry is inserted whether or not codes came back, so the list always has
            // at least one item.
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        //----------------------------------------------------------------------------------
    }
}
