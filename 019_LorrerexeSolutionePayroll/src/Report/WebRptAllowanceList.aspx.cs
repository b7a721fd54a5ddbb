/*
 * Lets the user pick allowance codes, a report option and a sort column, then builds an allowance
 * and deduction list or detail report to preview on the page or download as PDF or XLSX. Page_Load
 * fills the multi-select code list for the session year from the allowance service. CreateReport
 * serves the preview and both exports. It adjusts the chosen template on disk with Aspose.Cells
 * according to the company country, then fills it with FlexCel from data the allowance service
 * returns. Preview and Back swap the criteria area and the viewer, and changing a criterion hides
 * any earlier preview.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.IO;
using System.Web;
using Lorrerex.WebUtil;
using Aspose.Cells;
using System.Linq;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptAllowDeductList : EPayrollBasePage
    {
        /// <summary>
        /// Both export handlers pass PivotTable; ExportReport branches only on the format.
        /// </summary>
        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }

        public enum ReportFormat
        {
            Excel=1,
            PDF=2
        }

        /// <summary>
        /// Allowance service client, created anew before each service call.
        /// </summary>
        private AllowanceService.AllowanceBALClient allowanceBAL;

        /// <summary>
        /// Both session tokens are null-checked here, so a missing token leaves the allowance flag
        /// or the year empty instead of throwing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string sAllowance = string.Empty;
            string sYear = string.Empty;
            FlexCelAspViewer_AllowRpt.Visible = false;

            if ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"] != null)
                sAllowance = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX;

            if ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"] != null)
                sYear = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year;

            if (!Page.IsPostBack)
            {
                // Unless the session's Payroll_Custom_TORMENEX flag is exactly 1 after trimming,
                // the item at position 1 of the report option list is removed, so only the
                // remaining options can be chosen.
                if (string.IsNullOrEmpty(sAllowance) || sAllowance.Trim() != "1")
                {
                    ddlReportOption.Items.RemoveAt(1);
                }
                
                DivButtonPreview.Visible = true;
                btnBack.Visible = false;
                DivButtonPreviewRpt.Visible = false;
                FlexCelAspViewer_AllowRpt.Visible = false;
                
 

                DbToken dt = new DbToken();

                Period _period = new Period();
                _period.Year = sYear;
                AccessToken accToken = GetAccessToken();
                allowanceBAL = new AllowanceBALClient();
                // Codes are loaded for the session year; only the first table of the returned
                // DataSet is used.
                DataTable dtCodeAndDesc = allowanceBAL.LoadCodeandDescriptionbyYear(_period, accToken).Tables[0]; ;
                if (dtCodeAndDesc.Rows.Count > 0)
                {
                    // Adds a computed Show column that joins the first two columns with a dash, so
                    // code A10 with description Meal gives A10 - Meal. Nothing is bound when the
                    // year has no codes.
                    DataColumn dc = dtCodeAndDesc.Columns.Add("Show");
                    dc.Expression = dtCodeAndDesc.Columns[0].ColumnName + " + ' - ' + " + dtCodeAndDesc.Columns[1].ColumnName;

                    mtsddlAllowance.DataBind(dtCodeAndDesc);
                }
            }
        }

        /// <summary>
        /// Switches the page to preview mode by hiding the criteria and showing the report area,
        /// then hands CreateReport's workbook to the FlexCel viewer. With no codes picked it checks
        /// every code first, so an empty choice reports all codes.
        /// </summary>
        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            ReportTitleTable.Visible = false;
            TableOrderBy.Visible = false;
            DivButtonPreview.Visible = false;
            DivButtonPreviewRpt.Visible = true;
            btnBack.Visible = true;
            btnPreview.Visible = true;
            divmain.Visible = false;
            TableReportPreview.Visible = true;

            if (mtsddlAllowance.Value.Trim() == "")
            {
                mtsddlAllowance.ClickOnCheckAll(true);
            }
            ExcelFile xlsFile = CreateReport();
            
            FlexCelAspViewer_AllowRpt.Visible = true;
            
            if (xlsFile != null)
            {
                // A null workbook leaves the viewer visible but without a new workbook.
                FlexCelAspViewer_AllowRpt.HtmlExport.Workbook = xlsFile;
                
            }
        }

        #region "Report"
        /// <summary>
        /// Both size helpers return a fixed size whatever reportType is.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.A4; //Bugid 6808
        }

        private TPaperSize GetTPaperSize2(ReportType reportType)
        {
            return TPaperSize.A4_Rotated;
        }

        /// <summary>
        /// Builds the report through CreateReport and writes it to the response as a download. A
        /// null workbook writes nothing, and the page continues as a normal postback.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            ExcelFile xlsFile = CreateReport();
            if (xlsFile != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    string strFilename = "Allowance and Deduction List Report";
                    // Option 2 is the detail report, matching the detail template that
                    // CreateReport picks for that value.
                    if (ddlReportOption.SelectedValue == "2")
                    {
                        strFilename = "Allowance and Deduction Detail Report";
                    }
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // Every branch here sets A4_Rotated, so the PDF is landscape A4
                                // whatever the option or country.
                                TPaperSize paperSize = TPaperSize.A4_Rotated;

                                if (ddlReportOption.SelectedValue == "2")
                                {
                                    paperSize = TPaperSize.A4_Rotated;
                                }
                                else if (EPayrollSession.Country == "MALAYSIA")
                                {
                                    paperSize = TPaperSize.A4_Rotated;
                                }
                                
                                pdf.PageSize = new TPaperDimensions(paperSize);
                                // ReplaceAllFonts has the renderer substitute standard fonts for
                                // the workbook's own fonts.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                int activeSheetIndex = 1;
                                // Sheet index 1 is the first sheet in FlexCel, and only the active
                                // sheet goes into the PDF.
                                xlsFile.ActiveSheet = activeSheetIndex;
                                pdf.Workbook = xlsFile;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;

                                Response.Clear();
                                // Sends the hidden TokenValue field's value back in a
                                // fileDownloadToken cookie along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"",
                                       System.IO.Path.GetFileName(strFilename + ".pdf")));
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                // Response.End stops the request here, so nothing after the switch
                                // runs on a successful export.
                                Response.End();
                            }
                            break;
                        default:

                            // Rows are autofitted only in the XLSX branch; the PDF keeps the row
                            // heights the report run leaves.
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xlsFile.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"",
                                   System.IO.Path.GetFileName(strFilename + ".xlsx")));
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.End();
                            break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// With no codes picked, every code is checked before export, so the file covers all codes,
        /// as the preview does.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            if (mtsddlAllowance.Value.Trim() == "")
            {
                mtsddlAllowance.ClickOnCheckAll(true);
            }
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            if (mtsddlAllowance.Value.Trim() == "")
            {
                mtsddlAllowance.ClickOnCheckAll(true);
            }
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }

        /// <summary>
        /// Each criteria change hides the viewer, so a report built from earlier choices is not
        /// left on screen; the next three handlers do the same.
        /// </summary>
        protected void DDLAllow_Code1_SelectedIndexChanged(object sender, EventArgs e)
        {
            FlexCelAspViewer_AllowRpt.Visible = false;
        }

        protected void DDLAllow_Code2_SelectedIndexChanged(object sender, EventArgs e)
        {
            FlexCelAspViewer_AllowRpt.Visible = false;
        }

        protected void DDLOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            FlexCelAspViewer_AllowRpt.Visible = false;
        }
        protected void ddlReportOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            FlexCelAspViewer_AllowRpt.Visible = false;
        }

        /// <summary>
        /// Undoes btnPreview_onclick's layout: the criteria area comes back and the preview area is
        /// hidden.
        /// </summary>
        protected void btnBack_onclick(object sender, EventArgs e)
        {
            ReportTitleTable.Visible = true;
            TableOrderBy.Visible = true;
            DivButtonPreview.Visible = true;
            DivButtonPreviewRpt.Visible = false;
            divmain.Visible = true;
            btnBack.Visible = false;
            btnPreview.Visible = true;
            TableReportPreview.Visible = false;
        }

        /// <summary>
        /// Prepares the template, loads the data and runs the FlexCel report, then returns the
        /// filled workbook. The template is changed in two steps. First, Aspose.Cells edits
        /// headings, widths and data tags on its first sheet and saves the result back over the
        /// same template file. Then FlexCel opens that saved file and expands its tags. Because the
        /// edits are written to the shared template file, each later report starts from the last
        /// saved layout.
        /// </summary>
        public ExcelFile CreateReport()
        {
            // The upper-cased user id is passed to the report as its UserId value.
            string sUserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // Malaysia has its own list template; all other countries share the general one.
            string strFilename = EPayrollSession.Country == "MALAYSIA" ? "../upload/reportflex/Malaysia/ReportAllowance_Deduction_List.template.xls" : "../upload/reportflex/ReportAllowance_Deduction_List.template.xls";

            // The detail option uses one template for every country and replaces the list template
            // chosen above.
            if (ddlReportOption.SelectedValue == "2")
            {
                strFilename = "../upload/reportflex/ReportAllowance_Deduction_Detail.template.xls";
            }
            
            Workbook book = new Workbook();
            book.Open(Page.MapPath(strFilename));
            Worksheets worksheets = book.Worksheets;
            Worksheet worksheet = worksheets[0];
            Cells cells = worksheet.Cells;
            // Column indexes are zero-based, so 13 is column N and 40 is column AO. Widths and the
            // N8 alignment are set only for Singapore and Indonesia; other countries keep what the
            // template file holds.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                cells.SetColumnWidth(13, 21.5);
                cells["N8"].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;
                cells.SetColumnWidth(40, 6.5);
            }
            else if (EPayrollSession.Country == "INDONESIA")
            {
                cells.SetColumnWidth(13, 6.5);
                cells["N8"].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                cells.SetColumnWidth(40, 7.5);
            }

            // For the list option outside Malaysia, the heading cells in rows 4 and 5 and the tag
            // cells in row 8 are rewritten per country. Indonesia gets one set of headings and
            // AllowanceMasterTable fields, and every other country gets another.
            if (ddlReportOption.SelectedValue == "1" && EPayrollSession.Country != "MALAYSIA")
            {
                cells["J5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "JST" : "CPF");
                cells["M4"].PutValue(EPayrollSession.Country == "INDONESIA" ? "TAX ADJ." : "BENEFIT IN KIND");
                cells["Y5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "BONUS?" : "SDF");
                cells["AE5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "NPITEM" : "NSP");
                cells["AH5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "NPL" : "NPITEM");
                cells["AK4"].PutValue(EPayrollSession.Country == "INDONESIA" ? "GRP" : "NSP Allow Rec.");
                cells["AN5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "Tax-On-Tax" : "NPL");
                cells["AQ5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "JKN" : "GRP");
                cells["AT5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "JP" : "MSO");
                cells["AW5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "UNION");
                cells["AZ5"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "CUSTOM REPORT GROUP CODE");

                // Row 8 holds FlexCel tags of the form <#AllowanceMasterTable.field>, which the
                // report run replaces with values from the AllowanceMasterTable table. Each named
                // field must therefore exist in the data the service returns. Indonesia writes
                // empty strings to AW through BB, clearing the bracketed columns that other
                // countries fill.
                cells["N8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.EA_IRA>" : "<#AllowanceMasterTable.BField>");
                cells["Z8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.IS_OT>" : "<#AllowanceMasterTable.Is_VOL>");
                cells["AF8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.IS_NPITEM>" : "<#AllowanceMasterTable.Is_NSP>");
                cells["AI8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.Is_NPL>" : "<#AllowanceMasterTable.IS_NPITEM>");
                cells["AL8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.Is_GRP>" : "<#AllowanceMasterTable.Is_SHIFT>");
                cells["AO8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.TAX_EXEMPT_CODE>" : "<#AllowanceMasterTable.Is_NPL>");
                cells["AR8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.IS_JKN>" : "<#AllowanceMasterTable.Is_GRP>");
                cells["AU8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "<#AllowanceMasterTable.IS_JP>" : "<#AllowanceMasterTable.Is_MSO>");
                cells["AW8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "[");
                cells["AX8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "<#AllowanceMasterTable.IS_UNION>");
                cells["AY8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "]");
                cells["AZ8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "[");
                cells["BA8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "<#AllowanceMasterTable.RPTCODE>");
                cells["BB8"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "]");
            }

            // Saving writes the edits over the template file that FlexCel opens next; without this
            // step FlexCel would not see this request's changes.
            book.Save(Page.MapPath(strFilename));
            try
            {
                XlsFile xlsFile = new XlsFile(true);
                if (!string.IsNullOrEmpty(strFilename))
                {
                    xlsFile.Open(Page.MapPath(strFilename));
                    using (FlexCelReport fcr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        Period _period = new Period();
                        _period.Value = LoginSession.Period;
                        Company _company = new Company();
                        _company.Code = EPayrollSession.sCompanyCode;

                        List<Allowance> _allowanceList = new List<Allowance>();

                        // The multi-select value is a comma-separated code list, so A10,B20,C30
                        // becomes three Allowance objects in that order. Callers check all codes
                        // first when the value is blank.
                        foreach (var item in mtsddlAllowance.Value.Split(','))
                        {
                            _allowanceList.Add(new Allowance());
                            _allowanceList[_allowanceList.Count - 1].Code = item;
                        }
                        BO.ReportUtility _reportUtil = new BO.ReportUtility();
                        // The report option value, 1 or 2, becomes the report type, and
                        // chkExInactive sets IncludeFlag.
                        _reportUtil.Type = int.Parse(ddlReportOption.SelectedValue);
                        _reportUtil.Country = EPayrollSession.Country;
                        _reportUtil.IncludeFlag = chkExInactive.Checked;
                        AccessToken accToken = GetAccessToken();
                        allowanceBAL = new AllowanceBALClient();
                        // The table names in the returned DataSet are the names the template tags
                        // refer to, since each table is added under its own name.
                        ds = allowanceBAL.LoadAllowanceDeductList(_company, _allowanceList, _period, _reportUtil, accToken);
                        if (ds != null)
                        {
                            // Only the first table is sorted, ascending by the column named in
                            // DDLOrderBy. Tables are added as their DefaultViews, so that sort
                            // order is what FlexCel reads.
                            ds.Tables[0].DefaultView.Sort = DDLOrderBy.SelectedValue + " ASC";
                            for (int i = 0; i < ds.Tables.Count; i++)
                            {
                                fcr.AddTable(ds.Tables[i].TableName, ds.Tables[i].DefaultView);
                            }
                        }

                        // Shows the first and last codes in selection order, not sorted order: for
                        // A10,B20,C30 it reads FROM Code : A10  To : C30.
                        fcr.SetValue("PRINTOPTIONS", "FROM Code : " + _allowanceList[0].Code + "  To : " + _allowanceList[_allowanceList.Count - 1].Code);
                        fcr.SetValue("UserId", sUserID);
                        // Run expands the tags into xlsFile, which is returned after the report
                        // object is disposed.
                        fcr.Run(xlsFile);
                        return xlsFile;
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
