/*
 * Drives a labour market survey report page that also edits the ApyMsg mapping values of a code
 * table. The first load sets the date pickers from the current month and binds the code grid for
 * the selected category. The grid rows are cached in Session under dtCodeTable, so search and sort
 * work on that copy without calling the service. Preview runs four mapping checks over the chosen
 * dates. It then either lists the missing mappings, which can be downloaded as a text log, or
 * builds the workbook from an Excel template and shows it in the viewer. The export buttons
 * rebuild that workbook and stream it as an Excel or PDF download.
 */
using Lorrerex.DataUtil;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Misc;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.LabourSurveyService;


namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptLabourSurvey : EPayrollBasePage
    {
        /// <summary>
        /// Service clients are created where needed and set to null after use instead of being kept
        /// on the page.
        /// </summary>
        CodeService.CodeBALClient codeBAL;
        LabourSurveyService.LabourSurveyBALClient laboursurveyBAL;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a login token the user is sent to the login page; the single-argument
            // Redirect ends the request, so nothing below runs.
            if (Session["LoginToken"] == null)
            {
                Response.Redirect("Login.aspx");
            }
            
            // Hidden on every request and made visible only by the preview handler, so the report
            // shows only on the postback that builds it.
            FlexCelAspViewer_LMS.Visible = false;

            if (!Page.IsPostBack)
            {

                // First day of the current month, built as year-month-01 text and parsed back into
                // a date.
                DateTime cmarkBC = ConvertUtil.ConvertObjToDateTime(DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-01");
                DateTime endBC = cmarkBC;

                this.DivButton.Visible = true;
                this.DivButtonRpt.Visible = false;

                // Adding one month and subtracting one day gives the month's last day: in a 30-day
                // month, day 1 becomes day 1 of the next month and then day 30.
                endBC = (endBC.AddMonths(1)).AddDays(-1);

                // WebDateA takes the month end, and the BC and sick ranges each run from the first
                // to the last day of the month.
                this.WebDateA.Value = endBC;
                this.WebDateBC1.Value = cmarkBC;
                this.WebDateBC2.Value = endBC;
                this.WebDateSickA.Value = cmarkBC;
                this.WebDateSickB.Value = endBC;

                AccessToken at = GetAccessToken();

                codeBAL = new CodeBALClient();
                codeBAL.PopulateWeeklyPattern(at);

                codeBAL = null;

                this.divPreview.Visible = false;

                CategoryDropdown();
                // Binds the grid for the category the dropdown selects by default, which also
                // fills the Session cache.
                CodeTableDataBind(ddlCategory.SelectedValue);

                // A blank entry with value -1 goes first; choosing it later reloads the grid from
                // the service instead of sorting it.
                ddlSortyBy.Items.Insert(0, new ListItem(" ", "-1"));
            }

            // Cleared on every request, postbacks included.
            lblMessageCodeSetup.Text = string.Empty;
        }

        private void CategoryDropdown()
        {
            try
            {
                AccessToken at = GetAccessToken();

                laboursurveyBAL = new LabourSurveyBALClient();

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
        /// Rebinding replaces the Session cache with the new category's rows, so later searches and
        /// sorts use them.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            CodeTableDataBind(ddlCategory.SelectedValue);
        }

        /// <summary>
        /// Returns the first table of the mapping data for the selected category; if the result
        /// holds no table, the indexer throws.
        /// </summary>
        public DataTable LoadTable()
        {
            Category category = new Category();

            AccessToken at = GetAccessToken();

            category.Code = ddlCategory.SelectedValue;


            laboursurveyBAL = new LabourSurveyBALClient();
            DataTable myTable = laboursurveyBAL.LoadMappingbyCategory(category, at).Tables[0];
            return myTable;
        }
        /// <summary>
        /// Fetches ID, code, description and ApyMsg rows for the category. The same DataTable is
        /// stored in Session, and the search and sort handlers read it back from there.
        /// </summary>
        private void CodeTableDataBind(string code)
        {

            AccessToken at = GetAccessToken();

            codeBAL = new CodeBALClient();
            Category category = new Category();
            
            category.Code = code;

            DataTable dtTemp = codeBAL.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(category, at).Tables[0];

            Session["dtCodeTable"] = dtTemp;

            if (dtTemp.Rows.Count < 0)
            {
                gvCodeTable.DataSource = null;
                gvCodeTable.DataBind();
            }
            else
            {
                gvCodeTable.DataSource = dtTemp;
                gvCodeTable.DataBind();
            }
        }
        /// <summary>
        /// Gathers each grid row's ID and chosen ApyMsg and sends them all to the service in one
        /// call.
        /// </summary>
        protected void UpdateCodeTable()
        {
            List<Code> codeList = new List<Code>();

            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {

                codeList.Add(new Code());
                // The dropdown's ToolTip carries the row's integer ID; int.Parse throws if it is
                // empty or not a number.
                codeList[codeList.Count - 1].ID = int.Parse(((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).ToolTip);
                codeList[codeList.Count - 1].ApyMsg = ((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).SelectedValue.Trim();

            }

            // With no grid rows no service call is made, yet the success message below still
            // appears.
            if (codeList.Count > 0)
            {

                AccessToken at = GetAccessToken();

                try
                {
                    codeBAL = new CodeBALClient();
                    codeBAL.UpdateApyMsgbyID(codeList, at);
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

            MsgBox.UpdateSuccess(this.Page);
        }
        /// <summary>
        /// The finally block rebinds from the service whether the update succeeded or threw, which
        /// also refreshes the Session cache.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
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
            }
        }

        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                DataView gvdview;
               
                string searchString = txtSearch.Text.Trim();

                // An empty search reloads the whole category and counts every grid row.
                if (searchString == string.Empty)
                {
                    CodeTableDataBind(ddlCategory.SelectedValue);
                    lblFooter.Text = "Total " + gvCodeTable.Rows.Count.ToString() + " records found.";
                }
                else
                {

                    if (Session["dtCodeTable"] != null)
                    {
                        DataTable myTable = (DataTable)Session["dtCodeTable"];
                        // Single quotes are doubled so they stay literal inside the RowFilter
                        // string: a'b becomes the filter Desc LIKE 'a''b%'.
                        string filterString = searchString.Replace("'", "''");

                        // D matches the start of the Desc column and C the start of CODE; any
                        // other choice leaves the grid as it was last bound.
                        if (ddlSearchBy.SelectedValue == "D")
                        {
                            gvdview = new DataView(myTable);
                            gvdview.RowFilter = string.Format("Desc LIKE '{0}%' ", filterString);
                            gvCodeTable.DataSource = gvdview;
                            gvCodeTable.DataBind();
                        }
                        else if (ddlSearchBy.SelectedValue == "C")
                        {
                            gvdview = new DataView(myTable);
                            gvdview.RowFilter = string.Format("CODE LIKE '{0}%'", filterString);
                            gvCodeTable.DataSource = gvdview;
                            gvCodeTable.DataBind();
                        }
                       

                        // The first number counts all cached rows and the second the rows now in
                        // the grid: 40 cached with 3 matching gives "Total 40 Record of 3
                        // record(s) found."
                        lblFooter.Text = "Total " + myTable.Rows.Count.ToString() + " Record of " + gvCodeTable.Rows.Count.ToString() + " record(s) found.";

                    }
                    else
                    {
                        MsgBox.ErrPrompt(this.Page, "Code Table DataTable is empty.");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void ddlSortyBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                DataView gvdview;

                string sortExpression = ddlSortyBy.SelectedValue;


                // The blank entry reloads from the service; C and D sort the cached rows ascending
                // by CODE or Desc.
                if(sortExpression=="-1")
                {
                    CodeTableDataBind(ddlCategory.SelectedValue);
                }
                else
                {
                    if (Session["dtCodeTable"] != null)
                    {

                        DataTable myTable = (DataTable)Session["dtCodeTable"];

                        if (sortExpression == "C")
                        {
                            gvdview = new DataView(myTable);
                            gvdview.Sort = "CODE";
                            gvCodeTable.DataSource = gvdview;
                            gvCodeTable.DataBind();
                        }
                        else if (sortExpression == "D")
                        {
                            gvdview = new DataView(myTable);
                            gvdview.Sort = "Desc";
                            gvCodeTable.DataSource = gvdview;
                            gvCodeTable.DataBind();
                        }
                        
                    }
                    else
                    {
                        // Returns before the footer is updated, so the footer keeps its previous
                        // text.
                        MsgBox.ErrPrompt(this.Page, "Code Table DataTable is empty.");
                        return;
                    }
                }

                lblFooter.Text = "Total " + gvCodeTable.Rows.Count.ToString() + " records found.";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only PivotTable is passed in this page, and GetTPaperSize gives the same size for every
        /// value.
        /// </summary>
        [Serializable]
        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }
        /// <summary>
        /// Excel is 1 and PDF follows as 2; ExportReport switches on these two values.
        /// </summary>
        [Serializable]
        public enum ReportFormat
        {
            Excel = 1,
            PDF,
        }

        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            // Each check returns text that is appended here; any text that is not blank after
            // trimming blocks the preview.
            this.OpenDB(); string isValid = "";
            csWebRptLabourSurvey cls = new csWebRptLabourSurvey();
            DateTime mark1 = ConvertUtil.ConvertObjToDateTime(this.WebDateBC1.Value);
            DateTime edate2 = ConvertUtil.ConvertObjToDateTime(this.WebDateBC2.Value);
            DateTime enddate = ConvertUtil.ConvertObjToDateTime(this.WebDateA.Value);
            DateTime sickdate1 = ConvertUtil.ConvertObjToDateTime(this.WebDateSickA.Value);
            DateTime sickdate2 = ConvertUtil.ConvertObjToDateTime(this.WebDateSickB.Value);

            EMSGlobal ems = new EMSGlobal();
            String esolQuery = ems.EmsGlobalQuery();
            // Requires EPayrollToken in Session; without it, reading XQuery throws.
            string xQuery = ((EPayrollToken)this.Session["EPayrollToken"]).XQuery;


            // All four checks use only the BC end date and the A date; the BC start and the sick
            // range feed only the report itself.
            isValid += cls.isValidResign(ref DbConn, edate2, enddate, esolQuery, xQuery);
            isValid += cls.isValidOccu(ref DbConn, edate2, enddate, esolQuery, xQuery);
            isValid += cls.isValidTen(ref DbConn, edate2, enddate, esolQuery, xQuery);
            isValid += cls.isValidGR(ref DbConn, edate2, enddate, esolQuery, xQuery);
            // The connection is closed before the branch and opened again for the report, so
            // validation and report building use separate opens.
            this.CloseDB();

            if (isValid.Trim().ToString() != "")
            {
                // The text box keeps the list, and btnExport downloads it as the log file.
                lblerrormessage.Text = "Please do mapping for:" + Environment.NewLine + isValid;
                lblerrormessage.Visible = true;
                //log all details and allow user to download the value
                btnExport.Visible = true;
            }
            else
            {
                divMain.Visible = false;
                this.divPreview.Visible = true;
                btnPreview.Visible = true;
                this.btnBack.Visible = true;
                this.DivButton.Visible = false;
                this.DivButtonRpt.Visible = true;
                divMain.Visible = false;

                // Both the preview and the exports build from this same template, mapped to a
                // server path.
                String location = "Template/LMS.template.xls";

                location = MapPath(location);

                this.OpenDB();

                csWebRptLabourSurvey r = new csWebRptLabourSurvey();

                ExcelFile xls;

                xls = r.CreateReport(ref DbConn, location, mark1, edate2, enddate, sickdate1, sickdate2, esolQuery, xQuery);

                #region "Report Adapter"
                FlexCelAspViewer_LMS.Visible = true;

                if (xls != null)
                {
                    // FlexCel numbers sheets from 1, so this selects the first sheet for the HTML
                    // viewer.
                    xls.ActiveSheet = 1;

                    // When CreateReport returns null, the viewer is still shown but has no
                    // workbook.
                    FlexCelAspViewer_LMS.HtmlExport.Workbook = xls;
                }
                r = null;
                this.CloseDB();
                #endregion
            }

        }
        /// <summary>
        /// Both export buttons pass PivotTable, which only reaches GetTPaperSize.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(WebRptLabourSurvey.ReportFormat.Excel, WebRptLabourSurvey.ReportType.PivotTable);
        }
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(WebRptLabourSurvey.ReportFormat.PDF, WebRptLabourSurvey.ReportType.PivotTable);
        }
        /// <summary>
        /// Restores the input layout that Page_Load sets up on the first load.
        /// </summary>
        protected void btnBack_onclick(object sender, EventArgs e)
        {
            divPreview.Visible = false;
            btnBack.Visible = false;
            divMain.Visible = true;
            btnPreview.Visible = true;
            DivButton.Visible = true;
            DivButtonRpt.Visible = false;
        }

        /// <summary>
        /// Rebuilds the report from the current date controls rather than reusing the preview, then
        /// sends it as an attachment named Labour Market Survey with the matching extension.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string reportTitle = "";

            String location = "Template/LMS.template.xls";

            location = MapPath(location);

            DateTime mark1 = ConvertUtil.ConvertObjToDateTime(this.WebDateBC1.Value);
            DateTime edate2 = ConvertUtil.ConvertObjToDateTime(this.WebDateBC2.Value);
            DateTime enddate = ConvertUtil.ConvertObjToDateTime(this.WebDateA.Value);
            DateTime sickdate1 = ConvertUtil.ConvertObjToDateTime(this.WebDateSickA.Value);
            DateTime sickdate2 = ConvertUtil.ConvertObjToDateTime(this.WebDateSickB.Value);

            this.OpenDB();

            csWebRptLabourSurvey r = new csWebRptLabourSurvey();
            EMSGlobal ems = new EMSGlobal();
            String esolQuery = ems.EmsGlobalQuery();
            string xQuery = ((EPayrollToken)this.Session["EPayrollToken"]).XQuery;
            ExcelFile xls = null;

            xls = r.CreateReport(ref DbConn, location, mark1, edate2, enddate, sickdate1, sickdate2, esolQuery, xQuery);

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    reportTitle = "Labour Market Survey";
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // The workbook is saved into memory first so its length is known for
                            // the Content-Length header.
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + reportTitle + ".xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentType = "application/ms-excel";
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.BinaryWrite(stream.ToArray());
                            // Response.End stops the request here, so the CloseDB call below is
                            // not reached on this path and the connection is closed first.
                            this.CloseDB();
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Letter for every report type.
                                TPaperSize paperSize = this.GetTPaperSize(reportType);
                                pdf.PageSize = new TPaperDimensions(paperSize);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;

                                pdf.Workbook = xls;
                                // BeginExport, ExportSheet and EndExport run in this order;
                                // ExportSheet writes the active sheet, set to the first one above.
                                pdf.BeginExport(stream);
                                //Export the spreadsheet.
                                pdf.ExportSheet();

                                pdf.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + reportTitle + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(stream.ToArray());
                                this.CloseDB();
                                Response.End();
                            }
                            break;
                    }
                }
            }
            r = null;
            // Reached only when CreateReport returns null, because both download paths end the
            // response.
            this.CloseDB();

        }

        /// <summary>
        /// The report type argument does not change the result.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            TPaperSize returnValue = TPaperSize.Letter;
            return returnValue;

        }
        /// <summary>
        /// Sends the missing-mapping text from lblerrormessage as a UTF-8 plain-text download, then
        /// ends the response so no page markup follows it.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
               System.IO.StringWriter sw = new System.IO.StringWriter();
                sw.Write(lblerrormessage.Text);
                Response.ContentType = "text/plain";

                //log file name format is 'log-',dd,mm,yy,'.txt' (log-03102012.txt)
                Response.AddHeader("content-disposition", "attachment;filename=" + String.Format("log-{0}.txt", String.Format("{0:ddMMyyyy}", DateTime.Today)));
                Response.Clear();
                using (StreamWriter outputFile = new StreamWriter(Response.OutputStream, System.Text.Encoding.UTF8))
                {
                    outputFile.Write(sw.ToString());
                }
                Response.End();
            
            }
        }
    }
