/*
 * Runs a page that exports a labour market survey report in one of two formats and edits the code
 * mappings the survey depends on. For format "1", ExportReport checks the mappings through
 * csWebRptLabourSurvey, builds a FlexCel workbook in memory and streams it. For format "2", it
 * hands the session's connection details and dates to LabourMarket_Interface, which writes a file
 * to disk; the page sends and deletes it, or parks its path in session for
 * btnDownloadFileBackend_Click after a missing-mapping warning. The mapping grid is bound per
 * category, cached in session for re-sorting, and saved row by row. EmployeeType carries the
 * selected category into each handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.LabourSurveyService;
using Lorrerex.DataUtil;
using Lorrerex.DataUtil.FlexCel;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using IEpayroll;

namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class New_WebRptLabourSurvey : EPayrollBasePage
    {
        #region Global Declaration
        /// <summary>
        /// Service clients are created when needed and set back to null after use; they are not
        /// kept between requests.
        /// </summary>
        CodeBALClient codeBAL = null;
        LabourSurveyBALClient laboursurveyBAL = null;

        /// <summary>
        /// Default dates, derived from the first of the current month. In May, dtSetup1 is 1 May
        /// and dtSetup2 is 31 May. dtSetup1a is 31 March (1 April minus a day), and dtSetup2a is
        /// the last day of February.
        /// </summary>
        System.DateTime dtSetup1 = new DateTime();
        System.DateTime dtSetup2 = new DateTime();
        System.DateTime dtSetup1a = new DateTime();
        System.DateTime dtSetup2a = new DateTime();

        /// <summary>
        /// Values are 1 and 2, but the names are what matter: ToString() becomes the interface's
        /// reportType and the file extension for non-Excel output.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }
        /// <summary>
        /// ExportReport and GetTPaperSize take this value, but their output does not change with
        /// it.
        /// </summary>
        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate,
        }

        #endregion Global Declaration

        /// <summary>
        /// Runs once per application domain, before the type is first used, and installs a
        /// process-wide delegate. The lambda reads HttpContext.Current and the session only when it
        /// is invoked, so it works only inside a request that has a DbToken in session.
        /// </summary>
        static New_WebRptLabourSurvey()
        {
            // 008's survey service counts by this site's rules (format 2's as-at date, from and to).
            IEpayroll.Services.LabourMarketReportService.Format1Counts = m =>
            {
                // The delegate opens its own connection instead of using the page's DbConn,
                // because it is static and has no page instance.
                DbConnect db = new DbConnect();
                db.OpenConnection((DbToken)HttpContext.Current.Session["DbToken"]);
                DateTime from = Convert.ToDateTime(m.date2), to = Convert.ToDateTime(m.date3);
                // The from/to pair fills both of LoadData's date ranges, and date1 is the as-at
                // date between them. The counts are the "LMSTable" table of the returned DataSet.
                DataTable counts = new csWebRptLabourSurvey().LoadData(ref db, from, to, Convert.ToDateTime(m.date1), from, to, m.uQuery, m.xQuery).Tables["LMSTable"];
                db.CloseConnection();
                return counts;
            };
        }
        
        /// <summary>
        /// Page_Load runs before any control event handler, so the values set here are already in
        /// place when a button or dropdown handler runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect(string) ends the response, so nothing below runs for a user with
            // no login token.
            if (Session["LoginToken"] == null)
            {
                Response.Redirect("Login.aspx");
            }

            // EmployeeType is a plain instance field and is lost between requests, so it is
            // re-read from the posted selection on every load.
            EmployeeType = ddlCategory.SelectedValue;

            if (!IsPostBack)
            {
                // The string is year-month-01 of today. For example, "2024-5-01" in form, with no
                // zero padding, is left to ConvertUtil to parse.
                dtSetup1 = ConvertUtil.ConvertObjToDateTime(DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-01");
                dtSetup2 = dtSetup1;
                dtSetup2 = dtSetup2.AddMonths(1).AddDays(-1);
                dtSetup1a = dtSetup1.AddMonths(-1).AddDays(-1);
                dtSetup2a = dtSetup1.AddMonths(-2).AddDays(-1);
                
                // Format "1" shows the General panel and hides General2. Its as-at date is the
                // month end, and both ranges cover the current month.
                if (ddlreportFormat.SelectedValue == "1")
                {
                    General.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:block");
                    General2.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:none");
                    WebDateA.Text = dtSetup2.ToShortDateString();
                    WebDateBC1.Text = dtSetup1.ToShortDateString();
                    WebDateBC2.Text = dtSetup2.ToShortDateString();
                    WebDateSickA.Text = dtSetup1.ToShortDateString();
                    WebDateSickB.Text = dtSetup2.ToShortDateString();
                }
                else
                {
                    General.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:none");
                    General2.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:block");
                    // Format "2" first restores the four dates from the LabourCookies cookie if
                    // the browser sent one. Otherwise it falls back to the derived month ends.
                    if (Request.Cookies["LabourCookies"] != null)
                    {
                        WebDateA_New.Text = Request.Cookies["LabourCookies"].Values["WebDateA_New"];
                        WebDateB_New.Text = Request.Cookies["LabourCookies"].Values["WebDateB_New"];
                        WebDateRange_From.Text = Request.Cookies["LabourCookies"].Values["WebDateRange_From"];
                        WebDateRange_To.Text = Request.Cookies["LabourCookies"].Values["WebDateRange_To"];
                    }
                    else
                    {
                        WebDateA_New.Text = dtSetup2a.ToShortDateString();
                        WebDateB_New.Text = dtSetup1a.ToShortDateString();
                        WebDateRange_From.Text = dtSetup1a.ToShortDateString();
                        WebDateRange_To.Text = dtSetup2.ToShortDateString();
                    }
                }

                // The weekly pattern is populated on every first load, and the call's result is
                // not used on this page.
                AccessToken accessToken = GetAccessToken();
                codeBAL = new CodeBALClient();
                codeBAL.PopulateWeeklyPattern(accessToken);
                codeBAL = null;

                // The order matters. Categories for the selected format must be bound first, so
                // that ddlCategory.SelectedValue, and so EmployeeType, reflect the new list before
                // the grid is bound for that category.
                CategoryDropdown(ddlreportFormat.SelectedValue);
                EmployeeType = ddlCategory.SelectedValue;
                CodeTableDataBind(ddlCategory.SelectedValue);
            }
        }

        /// <summary>
        /// Fills the category dropdown with the mapping categories of the given format, "1" or "2".
        /// The client reference is cleared in finally whether or not the load succeeds.
        /// </summary>
        private void CategoryDropdown(string format)
        {
            try
            {
                AccessToken token = GetAccessToken();
                laboursurveyBAL = new LabourSurveyBALClient();

                ddlCategory.DataSource = laboursurveyBAL.LoadMappingCategory(format, token);
                ddlCategory.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                laboursurveyBAL = null;
            }
        }
        /// <summary>
        /// EmployeeType has already been updated from the new selection by Page_Load, so the rebind
        /// and later saves use the new category.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            CodeTableDataBind(ddlCategory.SelectedValue);
        }

        /// <summary>
        /// The "TYPE" category is looked up under code "TEN". CodeComplete1 still carries the real
        /// category, so the service can tell them apart.
        /// </summary>
        public DataTable LoadTable()
        {
            Category objtemptable = new Category();
            AccessToken token = GetAccessToken();
            objtemptable.Code = EmployeeType == "TYPE" ? "TEN" : ddlCategory.SelectedValue;
            objtemptable.CodeComplete1 = EmployeeType;

            laboursurveyBAL = new LabourSurveyBALClient();
            DataTable dt = laboursurveyBAL.LoadMappingbyCategory(objtemptable, token).Tables[0];
            return dt;
        }

        /// <summary>
        /// Shows exactly one set of editor columns per category: column 3 for TYPE, 4 for EDU_A, 2
        /// and 5 for TER, and 2 for every other category. Visibility is keyed on
        /// ddlCategory.SelectedValue rather than on the code argument, and every caller passes that
        /// same value.
        /// </summary>
        private void CodeTableDataBind(string code)
        {
            gvCodeTable.Columns[2].Visible = false;
            gvCodeTable.Columns[3].Visible = false;
            gvCodeTable.Columns[4].Visible = false;
            gvCodeTable.Columns[5].Visible = false;
            if (ddlCategory.SelectedValue == "TYPE")
            {
                gvCodeTable.Columns[3].Visible = true;
            }
            else if (ddlCategory.SelectedValue == "EDU_A")
            {
                gvCodeTable.Columns[4].Visible = true;
            }
            else if (ddlCategory.SelectedValue == "TER")
            {
                gvCodeTable.Columns[2].Visible = true;
                gvCodeTable.Columns[5].Visible = true;
            }
            else
            {
                gvCodeTable.Columns[2].Visible = true;
            }
            AccessToken token = GetAccessToken();
            codeBAL = new CodeBALClient();

            Category ba = new Category();
            // Same TYPE-to-TEN substitution as LoadTable, with the real category in CodeComplete1.
            ba.Code = EmployeeType == "TYPE" ? "TEN" : code;
            ba.CodeComplete1 = EmployeeType;
            DataTable codeTable = codeBAL.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(ba, token).Tables[0];
            // The loaded table is cached so that ddlSortBy_SelectedIndexChanged can re-sort it
            // without another service call.
            Session["dtCodeTable"] = codeTable;
            if (codeTable.Rows.Count < 0)
            {
                gvCodeTable.DataSource = null;
                gvCodeTable.DataBind();
            }
            else
            {
                gvCodeTable.DataSource = codeTable;
                gvCodeTable.DataBind();
                
            }
            // Calls the client-side ShowCodeTableHeader function with the category code after the
            // page loads.
            ScriptManager.RegisterStartupScript(this, GetType(), "ShowCodeTableHeader", "ShowCodeTableHeader('" + code + "')", true);
        }
        
        /// <summary>
        /// Builds one Code per grid row. The row's record ID comes from the editor control's
        /// ToolTip, and the chosen mapping comes from the control that matches EmployeeType:
        /// linkbtnapydesc2 for TYPE, txtapydesc for EDU_A, and linkbtnapydesc otherwise.
        /// </summary>
        protected void UpdateCodeTable()
        {
            List<Code> lstAPYMSG = new List<Code>();

            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {
                lstAPYMSG.Add(new Code());
                // int.Parse throws FormatException if a ToolTip is empty or not numeric, which
                // stops the save before any row is sent.
                if (EmployeeType == "TYPE")
                    lstAPYMSG[lstAPYMSG.Count - 1].ID = int.Parse(((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc2")).ToolTip);
                else if (EmployeeType == "EDU_A")
                    lstAPYMSG[lstAPYMSG.Count - 1].ID = int.Parse(((System.Web.UI.WebControls.TextBox)gvCodeTable.Rows[i].FindControl("txtapydesc")).ToolTip);
                else
                    lstAPYMSG[lstAPYMSG.Count - 1].ID = int.Parse(((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).ToolTip);

                // Dropdown values are trimmed, while the EDU_A text box is saved exactly as typed.
                if (EmployeeType == "TYPE")
                    lstAPYMSG[lstAPYMSG.Count - 1].ApyMsg = ((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc2")).SelectedValue.Trim();
                else if (EmployeeType == "EDU_A")
                    lstAPYMSG[lstAPYMSG.Count - 1].ApyMsg = ((System.Web.UI.WebControls.TextBox)gvCodeTable.Rows[i].FindControl("txtapydesc")).Text;
                else
                    lstAPYMSG[lstAPYMSG.Count - 1].ApyMsg = ((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).SelectedValue.Trim();

                lstAPYMSG[lstAPYMSG.Count - 1].CAT = EmployeeType;


                // Only TER rows carry the redundancy flag, stored as "T" or "F".
                if (EmployeeType == "TER")
                    lstAPYMSG[lstAPYMSG.Count - 1].N1Claim = ((CheckBox)gvCodeTable.Rows[i].FindControl("chkRedundancy")).Checked == true ? "T" : "F";

            }

            // With no grid rows, the service call is skipped, but the success message below still
            // shows.
            if (lstAPYMSG.Count > 0)
            {
                AccessToken token = GetAccessToken();
                try
                {
                    codeBAL = new CodeBALClient();

                    // All rows are sent in a single call.
                    codeBAL.UpdateApyMsgbyID(lstAPYMSG, token);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    codeBAL = null;
                }
            }
            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
        }

        /// <summary>
        /// The finally block rebinds the grid from stored data whether the update succeeded or
        /// threw, so the grid then shows what the service holds.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateCodeTable();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CodeTableDataBind(ddlCategory.SelectedValue);
                lblerrormessage.Text = "No Error";
            }

        }

        /// <summary>
        /// Returns Letter for every report type.
        /// </summary>
        private FlexCel.Core.TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter;
        }

        #region Button Events

        /// <summary>
        /// Both export buttons pass PivotTable. The output format comes from the first argument,
        /// and the layout comes from ddlreportFormat.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }        
        #endregion
        
        /// <summary>
        /// The report layout is chosen by ddlreportFormat's value ("1" or "2"), not by
        /// reportFormat. reportFormat only decides between PDF and Excel output. DbConn is opened
        /// here and closed in finally on every path, including after Response.End.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            lblerrormessage.Text = "";
            this.OpenDB();
            try
            {
            string strException = "";
            csWebRptLabourSurvey objLabour = new csWebRptLabourSurvey();
            EMSGlobal ems = new EMSGlobal();
            // uQuery and xQuery are passed unchanged to every check and report call on both paths.
            string uQuery = ems.EmsGlobalQuery();
            string xQuery = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery;

            string strfile = "";
            csWebRptLabourSurvey objInflation = new csWebRptLabourSurvey();
            ExcelFile xls = null;

            if (ddlreportFormat.SelectedValue == "1")
            {
                strfile = MapPath("../upload/reportflex/LMS.template.xls");
                DateTime sDate = ConvertUtil.ConvertObjToDateTime(WebDateBC1.Text);
                DateTime eDate = ConvertUtil.ConvertObjToDateTime(WebDateBC2.Text);
                DateTime wAsAtDate = ConvertUtil.ConvertObjToDateTime(WebDateA.Text);
                DateTime wSickleaveFrom = ConvertUtil.ConvertObjToDateTime(WebDateSickA.Text);
                DateTime wSickleaveTo = ConvertUtil.ConvertObjToDateTime(WebDateSickB.Text);
                // Each check returns text naming unmapped codes, or an empty string. Any non-blank
                // result stops the export and lists what needs mapping.
                strException += objLabour.isValidResign(ref DbConn, eDate, wAsAtDate, uQuery, xQuery);
                strException += objLabour.isValidOccu(ref DbConn, eDate, wAsAtDate, uQuery, xQuery);
                strException += objLabour.isValidTen(ref DbConn, eDate, wAsAtDate, uQuery, xQuery);
                strException += objLabour.isValidGR(ref DbConn, eDate, wAsAtDate, uQuery, xQuery);
                if (strException.Trim().ToString() != "")
                {
                    lblerrormessage.Text = "Please do mapping for:" + Environment.NewLine + strException;
                    lblerrormessage.Visible = true;
                    btnExport.Enabled = true;
                    return;
                }
                // The workbook is built in memory, and the switch below streams it.
                xls = objInflation.CreateReport(ref DbConn, strfile, sDate, eDate, wAsAtDate, wSickleaveFrom, wSickleaveTo, uQuery, xQuery);

            }
            //New Report
            else
            {
                strfile = MapPath("../upload/reportflex/LMS.template2_new.xls");
                string reportFilePath = "";
                // Each request gets its own file name. The Excel path ends with a lowercase ".xls"
                // extension. Other formats use the enum name, so PDF ends with ".PDF".
                // btnDownloadFileBackend_Click finds a warned run's file through the session.
                string reportFileSuffix = Guid.NewGuid().ToString("N");
                if (reportFormat.ToString().ToUpper() == "EXCEL")
                    reportFilePath = MapPath("../upload/reportflex/LabourMarketSurvey_format2_" + reportFileSuffix + ".xls");
                else
                    reportFilePath = MapPath("../upload/reportflex/LabourMarketSurvey_format2_" + reportFileSuffix + "." + reportFormat.ToString());

                DateTime wAsAtDate = ConvertUtil.ConvertObjToDateTime(WebDateA_New.Text);
                DateTime wAsAtBefore = ConvertUtil.ConvertObjToDateTime(WebDateB_New.Text);
                DateTime waslDayFrom = ConvertUtil.ConvertObjToDateTime(WebDateRange_From.Text);
                DateTime waslDayTo = ConvertUtil.ConvertObjToDateTime(WebDateRange_To.Text);

                // The interface connects with the session's DbToken details itself; it does not
                // use the DbConn opened above.
                DbToken token = (DbToken)Session["DbToken"];
                IEpayroll.LabourMarket_Interface labourmarket_interface = new IEpayroll.LabourMarket_Interface();
                labourmarket_interface.cUserID = "";
                labourmarket_interface.sServer = token.Server;
                labourmarket_interface.sName = token.Database;
                labourmarket_interface.sUser = token.User;
                labourmarket_interface.sPassword = token.Id;
                labourmarket_interface.sRepoType = "MSSQL";
                labourmarket_interface.sSystemType = "EPayroll";
                labourmarket_interface.sCountry = EPayrollSession.Country; ;
                labourmarket_interface.sCompanyName = EPayrollSession.sCompanyDesc;
                labourmarket_interface.uQuery = uQuery;
                labourmarket_interface.xQuery = xQuery;
                // Dates are passed as yyyy-MM-dd strings. date1 comes from the second as-at box
                // (WebDateB_New), and date2 and date3 come from the range.
                labourmarket_interface.date1 = wAsAtBefore.ToString("yyyy-MM-dd");
                labourmarket_interface.date2 = waslDayFrom.ToString("yyyy-MM-dd");
                labourmarket_interface.date3 = waslDayTo.ToString("yyyy-MM-dd");
                labourmarket_interface.fileName = strfile;
                labourmarket_interface.reportType = reportFormat.ToString();
                labourmarket_interface.exportFilePath = reportFilePath;
                // An empty result means no missing mappings. Anything else is the text of the
                // missing mappings, shown to the user with a confirmation prompt.
                string strresult = labourmarket_interface.GenerateLMSReportFormat1File();
                if (strresult != "")
                {
                    lblerrormessage.Text += "The following code mappings are missings. Employees with missing code mapping will not be counted into the report.";
                    lblerrormessage.Text += strresult;
                    lblerrormessage.Visible = true;
                    btnExport.Enabled = true;
                    // The per-request path is kept in session so that, if the user confirms,
                    // btnDownloadFileBackend_Click sends this exact file.
                    Session["SurveyReportFileName"] = reportFilePath;
                    ConfirmationBoxForProcessPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Code mappings are missing. Please refer to Error Log. Do you still want to generate the report?", 400, true);
                    return;
                }
                else
                {
                    // Removing an earlier warned path keeps a later confirmation download from
                    // picking up a different run's file.
                    if (Session["SurveyReportFileName"] != null)
                        Session.Remove("SurveyReportFileName");

                    if (System.IO.File.Exists(reportFilePath)){ 
                        Response.Clear();
                        // Echoes the hidden TokenValue back as a fileDownloadToken cookie together
                        // with the file.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        // The download name is fixed, plus the real extension, so the random
                        // suffix on disk never reaches the user. For example, a .PDF file
                        // downloads as LabourMarketSurvey_format2.PDF.
                        Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", "LabourMarketSurvey_format2" + System.IO.Path.GetExtension(reportFilePath)));
                        Response.WriteFile(reportFilePath);
                        // The file is flushed to the client before it is deleted from the shared
                        // report folder. Response.End then ends the request, so only the closing
                        // of the connection runs after it on this path.
                        Response.Flush();
                        System.IO.File.Delete(reportFilePath);
                        Response.End();
                    }
                    else
                    {
                        lblerrormessage.Text = "Error! No file generated!";
                        lblerrormessage.Visible = true;
                        btnExport.Enabled = true;
                        return;
                    }
                }
            }
            // xls is set only on the format "1" path, because the format "2" path has already
            // returned or ended the response.
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // strfile is reused here as the download base name, giving "Labour Market
                    // Survey.pdf" or "Labour Market Survey.xls".
                    strfile = "Labour Market Survey";

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Fonts are embedded so that the PDF renders the same without the
                                // fonts on the reader's machine.
                                pdf.FontEmbed = FlexCel.Pdf.TFontEmbed.Embed;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportAllVisibleSheets(false, "REPORT");
                                pdf.EndExport();
                                stream.Position = 0;

                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(strfile + ".pdf")));
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(stream.ToArray());
                                // Response.End ends the request, so the break after it is not
                                // reached in practice.
                                Response.End();
                            }
                            break;

                        // Any value other than PDF takes this Excel branch.
                        case ReportFormat.Excel:
                        default:
                            xls.Save(stream);
                            stream.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(strfile + ".xls")));
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentType = "application/ms-excel";
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.BinaryWrite(stream.ToArray());
                            Response.End();
                            break;
                    }
                }
            }
            objInflation = null;
            }
            finally
            {
                this.CloseDB();
            }
        }

        /// <summary>
        /// Serves a format "2" file after the user confirms the missing-mapping warning. The path
        /// comes from session. Without one, it tries the fixed unsuffixed .xls name and then the
        /// .PDF name.
        /// </summary>
        protected void btnDownloadFileBackend_Click(object sender, EventArgs e)
        {
            string contentType = "";            
            string reportFile;
            if (Session["SurveyReportFileName"] != null)
                reportFile = Session["SurveyReportFileName"].ToString();
            else
            {
                reportFile = MapPath("../upload/reportflex/LabourMarketSurvey_format2.xls");
                if (!File.Exists(reportFile))
                    reportFile = MapPath("../upload/reportflex/LabourMarketSurvey_format2.PDF");
            }
            // The content type is picked by a substring test on the whole path. A path ending in
            // "_<suffix>.xls" gives the Excel type, and one ending in ".PDF" gives the PDF type.
            if (reportFile.Contains("xls"))
                contentType = "application/ms-excel";
            else
                contentType = "application/pdf";
            if (System.IO.File.Exists(reportFile))
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", "LabourMarketSurvey_format2" + System.IO.Path.GetExtension(reportFile)));
                Response.AddHeader("Content-Type", contentType);
                Response.WriteFile(reportFile);
                // The file is flushed to the client before it is deleted, and Response.End then
                // ends the request.
                Response.Flush();
                System.IO.File.Delete(reportFile);
                Response.End();
            }
            else
            {
                lblerrormessage.Text = "Error! No file generated!";
                lblerrormessage.Visible = true;
                btnExport.Enabled = true;
            }
        }

        /// <summary>
        /// Downloads the current error-label text, such as the missing-mapping list, as
        /// log-ddMMyyyy.txt with a two-digit day and month.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {            
            System.IO.StringWriter sw = new System.IO.StringWriter();
            sw.Write(lblerrormessage.Text);

            Response.ContentType = "text/plain";
            Response.AddHeader("content-disposition", "attachment;filename=" + string.Format("log-{0}.txt", string.Format("{0:ddMMyyyy}", DateTime.Today)));
            // Response.Clear discards buffered body content only, so the content type and
            // disposition header set above stay.
            Response.Clear();
            // A StreamWriter with Encoding.UTF8 writes a byte-order mark before the text.
            using (StreamWriter outfile =
                       new StreamWriter(Response.OutputStream, Encoding.UTF8))
            {
                outfile.Write(sw.ToString());
            }

            Response.End();
        }

        #region Code Mapping

        /// <summary>
        /// Exports the code-mapping report, not the survey, always as Excel, through the
        /// one-argument ExportReport overload.
        /// </summary>
        protected void btnCodeExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// "-1" reloads from the service. "C" and "D" re-sort the session-cached table by CODE or
        /// Desc through a DataView, which leaves the cached table's own row order unchanged. Any
        /// other value does nothing.
        /// </summary>
        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string sortColumn = ddlSortBy.SelectedValue;
                if (sortColumn == "-1")
                {
                    CodeTableDataBind(ddlCategory.SelectedValue);
                }
                else
                {
                    if (Session["dtCodeTable"] != null)
                    {
                        DataTable dt = (DataTable)Session["dtCodeTable"];
                        if (sortColumn == "C")
                        {
                            DataView dv = new DataView(dt);
                            dv.Sort = "CODE";
                            gvCodeTable.DataSource = dv;
                            gvCodeTable.DataBind();
                        }
                        else if (sortColumn == "D")
                        {
                            DataView dv = new DataView(dt);
                            dv.Sort = "Desc";
                            gvCodeTable.DataSource = dv;
                            gvCodeTable.DataBind();
                        }
                        else { }
                    }
                    else
                    {
                        // Shown when the cached table is gone from session, for example after the
                        // session has been reset.
                        MsgBox.ErrPrompt(this.Page, "Code Table DataTable is empty.");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Categories are rebound first, and EmployeeType is reset after them. Page_Load set
        /// EmployeeType from the previous format's list, which no longer applies.
        /// </summary>
        protected void ddlreportFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            CategoryDropdown(ddlreportFormat.SelectedValue);
            EmployeeType = ddlCategory.SelectedValue;
            CodeTableDataBind(ddlCategory.SelectedValue);
            if (ddlreportFormat.SelectedValue == "1")
            {
                General.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:block");
                General2.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:none");
            }
            else
            {
                General.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:none");
                General2.Attributes.Add("style", "border: 1px solid #ccc; width: 97.5%; margin-left: 4px; padding: 10px;display:block");
                // Format "2" dates are refilled only when any box is empty, so dates the user
                // already entered survive a format switch. The refill uses the same
                // cookie-or-month-end logic as Page_Load.
                if (WebDateA_New.Text == "" || WebDateB_New.Text == "" || WebDateRange_From.Text == "" || WebDateRange_To.Text ==""){
                    dtSetup1 = ConvertUtil.ConvertObjToDateTime(DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-01");
                    dtSetup2 = dtSetup1;
                    dtSetup2 = dtSetup2.AddMonths(1).AddDays(-1);
                    dtSetup1a = dtSetup1.AddMonths(-1).AddDays(-1);
                    dtSetup2a = dtSetup1.AddMonths(-2).AddDays(-1);

                    if (Request.Cookies["LabourCookies"] != null)
                    {
                        WebDateA_New.Text = Request.Cookies["LabourCookies"].Values["WebDateA_New"];
                        WebDateB_New.Text = Request.Cookies["LabourCookies"].Values["WebDateB_New"];
                        WebDateRange_From.Text = Request.Cookies["LabourCookies"].Values["WebDateRange_From"];
                        WebDateRange_To.Text = Request.Cookies["LabourCookies"].Values["WebDateRange_To"];
                    }
                    else
                    {
                        WebDateA_New.Text = dtSetup2a.ToShortDateString();
                        WebDateB_New.Text = dtSetup1a.ToShortDateString();
                        WebDateRange_From.Text = dtSetup1a.ToShortDateString();
                        WebDateRange_To.Text = dtSetup2.ToShortDateString();
                    }
                }
            }
        }
        
        /// <summary>
        /// Opens the per-format mapping template and registers each DataSet table under its own
        /// TableName, such as dt2EDU_A from LoadData. It then sets company, date, time, user and
        /// selection values for the template and runs the report into the workbook. Every failure
        /// shows a message box and returns null, which makes ExportReport skip the download.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(System.Data.DataSet dataSet)
        {
            try
            {
                // XlsFile(true) is the FlexCel constructor flag that allows the workbook to
                // overwrite files when saved.
                XlsFile xls = new XlsFile(true);
                string templateFilePath = "";
                if (ddlreportFormat.SelectedValue == "1")
                {
                    templateFilePath = "../upload/reportflex/CodeMappingLabourMarketSurvey.template_Format1.xls";
                }
                else
                {
                    templateFilePath = "../upload/reportflex/CodeMappingLabourMarketSurvey.template_Format2.xls";
                }
                if (!String.IsNullOrEmpty(templateFilePath))
                {
                    xls.Open(Page.MapPath(templateFilePath));
                    using (FlexCelReport report = new FlexCelReport())
                    {

                        if (dataSet != null)
                        {
                            CompanyBALClient companyBAL = new CompanyBALClient();
                            Company ba = new Company();
                            ba.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
                            AccessToken token = GetAccessToken();
                            int iTableNoCount = dataSet.Tables.Count;
                            int iTableNoCounter = 1;

                            foreach (DataTable dt in dataSet.Tables)
                            {
                                report.AddTable(dt.TableName, dt.DefaultView);
                                // The counter moves the active sheet forward once per table, so a
                                // workbook with N tables ends on sheet N.
                                xls.ActiveSheet = iTableNoCounter;
                                iTableNoCounter += 1;
                            }

                            report.SetValue("CompanyName", companyBAL.LoadNamebyCode(ba, token));
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("Time", DateTime.Now.ToLongTimeString());
                            report.SetValue("UserId", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString());
                            report.SetValue("ReportFormat", ddlreportFormat.SelectedItem.Text);
                            report.SetValue("Type", ddlCategory.SelectedItem.Text);
                            report.Run(xls);
                            return xls;
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No data.");
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception e)
            {
                // The out-of-memory case is detected by searching the exception message text, and
                // it gets its own advice to shorten the date range.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, e.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Collects every category's mapping table for the selected format, fills the template, and
        /// streams the result. PDF output covers only sheet 1, with all fonts replaced. Any other
        /// format autofits rows and saves as .xlsx.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            System.Data.DataSet dsExcelTable = new System.Data.DataSet();
            ExcelFile xls = null;
            dsExcelTable = LoadData();
            xls = CreateReport(dsExcelTable);
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string exportFileName = "LabourMarketSurveyCodeMappingReport";
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                // ExportSheet exports only the active sheet, which the line above
                                // sets to sheet 1.
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;

                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + exportFileName + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Rows are autofit to their content before saving, with an adjustment
                            // factor of 1.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream, TFileFormats.Xlsx);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + exportFileName + ".xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one table per mapping category of the selected format, each being the category's
        /// code table plus an APYMSGDESC column that holds the readable text of the stored mapping.
        /// CreateReport relies on the table names, which are "dt", then the format, then the
        /// category with '#' removed. For example, format "2" with category TYPE gives "dt2TYPE",
        /// even though TYPE is queried as TEN.
        /// </summary>
        private System.Data.DataSet LoadData()
        {            
            AccessToken token = GetAccessToken();
            laboursurveyBAL = new LabourSurveyBALClient();
            DataSet ds = new DataSet();
            DataSet dsCategory;
            string strCategory = "";

            strCategory = ddlreportFormat.SelectedValue;
            dsCategory = laboursurveyBAL.LoadMappingCategory(strCategory, token);

            foreach(DataRow dr in dsCategory.Tables[0].Rows)
            {
                codeBAL = new CodeBALClient();

                Category ba = new Category();
                ba.Code = dr["Code"].ToString().Trim() == "TYPE" ? "TEN" : dr["Code"].ToString().Trim();
                ba.CodeComplete1 = dr["Code"].ToString().Trim();
                // The code rows and the allowed mapping options (valuevalue/textvalue pairs) are
                // loaded separately. The loop below joins them.
                DataSet codeTable = codeBAL.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(ba, token);

                laboursurveyBAL = new LabourSurveyBALClient();
                AccessToken token1 = GetAccessToken();
                DataTable dtTemp = laboursurveyBAL.LoadMappingbyCategory(ba, token1).Tables[0];
                
                // The description column is added only when rows exist, so an empty category is
                // added without APYMSGDESC.
                if (codeTable.Tables[0].Rows.Count > 0)
                {
                    codeTable.Tables[0].Columns.Add("APYMSGDESC");
                    foreach (DataRow drMain in codeTable.Tables[0].Rows)
                    {
                        // TYPE rows keep their mapping in the APYMSG column, and every other
                        // category uses APY_MSG.
                        if (dr["code"].ToString().Trim() == "TYPE")
                        {
                            // A stored mapping value with no match in that category's list leaves
                            // the description blank.
                            var dtResult = (from x in dtTemp.AsEnumerable() where x.Field<string>("valuevalue").ToString().Trim() == drMain["APYMSG"].ToString().Trim() select x).FirstOrDefault();
                            drMain["APYMSGDESC"] = dtResult != null ? dtResult["textvalue"].ToString().Trim() : string.Empty;
                        }
                        else
                        {
                            var dtResult = (from x in dtTemp.AsEnumerable() where x.Field<string>("valuevalue").ToString().Trim() == drMain["APY_MSG"].ToString().Trim() select x).FirstOrDefault();
                            drMain["APYMSGDESC"] = dtResult != null ? dtResult["textvalue"].ToString().Trim() : string.Empty;
                        }
                        
                        // For EDU_A, the free-text TXT_APYMSG replaces any looked-up description.
                        if (dr["code"].ToString().Trim() == "EDU_A")
                        {
                            drMain["APYMSGDESC"] = drMain["TXT_APYMSG"].ToString().Trim();
                        }
                    }
                }

                codeTable.Tables[0].TableName = "dt" + ddlreportFormat.SelectedValue.ToString().Trim() + ba.CodeComplete1.Replace("#","").ToString().Trim();
                // Copy() is needed because a DataTable can belong to only one DataSet, and this
                // one already belongs to codeTable.
                ds.Tables.Add(codeTable.Tables[0].Copy());
            }
            return ds;
        }

        #endregion

        private HttpCookie mycookie = new HttpCookie("LabourCookies");
        /// <summary>
        /// Holds the selected category for the current request. Page_Load sets it from ddlCategory
        /// before any handler runs, and UpdateCodeTable and the lookups branch on it.
        /// </summary>
        private string EmployeeType = string.Empty;
    }
}
