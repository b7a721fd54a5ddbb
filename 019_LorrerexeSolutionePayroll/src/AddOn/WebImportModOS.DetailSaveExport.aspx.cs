/*
 * Saves and updates the column definitions of an import template, and previews or downloads
 * templates, reference tables and time-card documents as spreadsheets. The save button inserts a
 * row through SaveDetailTable or updates one through UpdateDetailTable; which one runs depends on
 * btnAddNew.CommandArgument. Both build parameter dictionaries from the form controls and hand
 * them to csWebImportMod, and the button then sets which grid columns show for the chosen import
 * type. Each preview handler has csWebImportMod.CreateReport fill a FlexCel template and shows the
 * workbook in FlexCelAspViewerImport. Each export handler goes through ExportReport, which writes
 * an .xls or .pdf attachment and ends the response. The shared DbConn is opened and closed around
 * each database step by OpenDB and CloseDB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Web.Configuration;
using System.Net.Mail;
using System.Web.Services;
using System.IO.Compression;

using AjaxControlToolkit;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebTab;
using Infragistics.WebUI.WebDataInput;

using EO.Web;

using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.AspNet;


using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Interface;
using Lorrerex.Solution.Shared.Constant;
using Lorrerex.Solution.Shared.Util;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Bank;

using System.Linq;

using DataSet = System.Data.DataSet;

using System.Web.Script.Serialization;
using Renci.SshNet;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        #region UI Operation
        #region "Control Event"

        /// <summary>
        /// Saves the column entered in the detail form, then resets the form for the next entry.
        /// Any SqlException comes back as a plain Exception carrying only its message; other
        /// exceptions pass through unchanged, and the finally block runs in both cases.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            try
            {
                // "AddNew" means a new column is inserted; any other argument means an existing
                // row is being edited, and its sequence number is in hfID.
                if (btnAddNew.CommandArgument.Equals("AddNew"))
                {
                    SaveDetailTable();
                    DivEnableDisable(false);
                }
                else
                {
                    UpdateDetailTable();
                    DivEnableDisable(true);
                }
                // Both branches set the same expressions, so which columns show depends only on
                // DDLType. For example, "PAYROLL" shows columns 5, 6, 7, 11 and 12 and hides 8 to
                // 10, while "EMPLOYEE" shows 8 to 10 and hides 5, 6, 7, 11 and 12.
                if (DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER")
                {
                    // Column 5 is hidden for EMPLOYEE, CAREER and ALLOWANCE and shown for every
                    // other type.
                    gvImportDtl.Columns[5].Visible = DDLType.SelectedValue.ToString().TrimEnd() != "EMPLOYEE" && DDLType.SelectedValue.ToString().TrimEnd() != "CAREER" && DDLType.SelectedValue.ToString().TrimEnd() != "ALLOWANCE";
                    gvImportDtl.Columns[6].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                    gvImportDtl.Columns[7].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                    gvImportDtl.Columns[8].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER";
                    gvImportDtl.Columns[9].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER";
                    gvImportDtl.Columns[10].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER";
                    gvImportDtl.Columns[11].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                    gvImportDtl.Columns[12].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                }
                else
                {
                    gvImportDtl.Columns[5].Visible = DDLType.SelectedValue.ToString().TrimEnd() != "EMPLOYEE" && DDLType.SelectedValue.ToString().TrimEnd() != "CAREER" && DDLType.SelectedValue.ToString().TrimEnd() != "ALLOWANCE";
                    gvImportDtl.Columns[6].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                    gvImportDtl.Columns[7].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                    gvImportDtl.Columns[8].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER";
                    gvImportDtl.Columns[9].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER";
                    gvImportDtl.Columns[10].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "EMPLOYEE" || DDLType.SelectedValue.ToString().TrimEnd() == "CAREER";
                    gvImportDtl.Columns[11].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                    gvImportDtl.Columns[12].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
                }

                gvImportDtl.Columns[11].Visible = DDLType.SelectedValue.ToString().TrimEnd() == "OT" || DDLType.SelectedValue.ToString().TrimEnd() == "PAYROLL" || DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL";
            }
            catch (System.Data.SqlClient.SqlException err)
            {
                // The database error becomes a generic Exception, so callers see the message but
                // not the SqlException type or its error number.
                throw new Exception(err.Message);
            }
            finally
            {
                // Runs even after an early return from a failed save, so the form always goes back
                // to add mode with an empty, enabled description box that has focus.
                btnAddNew.CommandArgument = "AddNew";
                CloseDB();
                txtColumnDesc.Text = string.Empty;
                txtColumnDesc.Enabled = true;
                ScriptManager1.SetFocus(txtColumnDesc.ClientID);
            }
        }

        /// <summary>
        /// Inserts one template column through csWebImportMod.InsertDetailData. When the template
        /// id is DYNAMICPAY1, it also writes the field code and rate type onto the allowance record
        /// for the selected pay code in the current year.
        /// </summary>
        protected void SaveDetailTable()
        {
            Dictionary<string, object> paramStr = new Dictionary<string, object>();

            // tempid is a page field, taken from the template dropdown's text and, when that is
            // blank, from the free-text template box.
            tempid = DDLTempID.Text.ToString().TrimEnd();
            if (tempid == "")
            {
                tempid = txtTempID.Text.ToString().TrimEnd();
            }

            // A rate is kept only for the EMPLOYEE AMOUNT and FREQUENCY field codes; for any other
            // code the dropdown goes back to its first item, and that item's value is what gets
            // stored as RATETYPE.
            if (ddlFieldCode.SelectedValue.ToString().TrimEnd() != "EMPLOYEE AMOUNT" && ddlFieldCode.SelectedValue.ToString().TrimEnd() != "FREQUENCY")
            {
                ddlRate.SelectedIndex = 0;
            }


            OpenDB();
            ReportFlexAdapter adapter = new ReportFlexAdapter();
            int seq = 0;
            string seqXL = "";
            // Dynamic payroll columns are numbered one past the highest COLUMNSEQ stored for the
            // template, and the spreadsheet position is that same number as text. With a highest
            // sequence of 4, the new column gets seq 5 and seqXL "5".
            if (DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL")
            {
                // Single quotes in the template name are doubled so the name stays inside the SQL
                // string literal.
                seq = adapter.DlookUpMax2(ref DbConn, "COLUMNSEQ", "IMPORTTRXDT", "RTRIM(TEMPID) = RTRIM('" + DDLTempID.SelectedItem.Text.ToString().TrimEnd().Replace("'", "''") + "') ") + 1;
                seqXL = seq.ToString().TrimEnd();
            }
            else
            {
                // Other types take the sequence from the chosen column's position in ddlColumn and
                // the spreadsheet column from its value.
                seq = ddlColumn.SelectedIndex;
                seqXL = ddlColumn.SelectedValue.ToString().TrimEnd();
            }
            adapter = null;
            // The connection is closed after the lookup and opened again just before the insert.
            CloseDB();

            paramStr.Add("TEMPID", tempid);
            paramStr.Add("COLUMNDESC", txtColumnDesc.Text.ToString().TrimEnd());
            // A time-card mapping is stored only for the OT, SHIFT and LEAVE table types, or any
            // type containing RESTDAY, and only when the field code contains FREQUENCY or AMOUNT.
            // For example, "EMPLOYEE AMOUNT" on an OT table keeps ddlTCMap's value, while every
            // other case stores an empty string.
            if (ddlTableType.SelectedValue.ToString() == "OT" || ddlTableType.SelectedValue.ToString() == "SHIFT" || ddlTableType.SelectedValue.ToString() == "LEAVE" || ddlTableType.SelectedValue.ToString().Contains("RESTDAY"))
            {
                if (ddlFieldCode.SelectedValue.ToString().Contains("FREQUENCY") || ddlFieldCode.SelectedValue.ToString().Contains("AMOUNT"))
                {
                    paramStr.Add("TIMECARDMAP", ddlTCMap.SelectedValue.ToString().TrimEnd());
                }
                else
                {
                    paramStr.Add("TIMECARDMAP", "");
                }
            }
            else
            {
                paramStr.Add("TIMECARDMAP", "");
            }

            paramStr.Add("COLUMNSEQ", seq);
            paramStr.Add("TABLETYPE", ddlTableType.SelectedValue);
            paramStr.Add("COLUMNXLSEQ", seqXL);

            // The three values are kept in locals because the DYNAMICPAY1 allowance update below
            // needs them after the insert.
            string calltype = ddlFieldCode.SelectedValue.ToString().TrimEnd();
            string ratetype = ddlRate.SelectedValue.ToString().TrimEnd();
            string paycode = ddlPayCode.SelectedValue.ToString().TrimEnd();

            paramStr.Add("FIELDCODE", ddlFieldCode.SelectedValue.ToString().TrimEnd());
            paramStr.Add("RATETYPE", ddlRate.SelectedValue.ToString().TrimEnd());
            paramStr.Add("PAYCODE", ddlPayCode.SelectedValue.ToString().TrimEnd());

            // A checked code box stores "T" along with the description column and category used to
            // resolve codes; unchecked stores "F" and empty strings for both.
            if (chkCode.Checked)
            {
                paramStr.Add("ISCODE", "T");
                paramStr.Add("CDESCCOL", ddlColumnCode.SelectedValue.ToString().TrimEnd());
                paramStr.Add("CODECAT", ddlCategory.SelectedValue.ToString().TrimEnd());
            }
            else
            {
                paramStr.Add("ISCODE", "F");
                paramStr.Add("CDESCCOL", "");
                paramStr.Add("CODECAT", "");
            }

            OpenDB();
            csWebImportMod webImportMod = new csWebImportMod();

            // When the insert fails, the connection is closed, the adapter's error message is
            // shown and the method returns without the success prompt; the caller's finally block
            // still resets the form.
            if (!webImportMod.InsertDetailData(ref DbConn, false, paramStr))
            {
                webImportMod = null;
                CloseDB();
                MsgBox.ErrPrompt(base.Page, DbConn.ErrMsg);
                return;
            }
            else
            {
                // The exact template id DYNAMICPAY1 also ties the saved field code and rate type
                // to the matching allowance definition.
                if (tempid == "DYNAMICPAY1")
                {
                    OpenDB();

                    string pperiod = "";
                    // The login period comes from the session LoginToken, and its first four
                    // characters are used as the year. A period shorter than four characters makes
                    // Substring throw.
                    pperiod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

                    ReportFlexAdapter adapter0 = new ReportFlexAdapter();

                    // Sets CALC_TYPE to the field code and RATE_TYPE to the rate for the allowance
                    // whose trimmed code matches the pay code, limited to the period's year;
                    // quotes in each value are doubled.
                    adapter0.UpdateQuery2(ref DbConn, "Update ALLOWNCE set CALC_TYPE='" + calltype.Replace("'", "''") + "' , RATE_TYPE='" + ratetype.Replace("'", "''") + "'  Where RTRIM(ALLOW_CODE)='" + paycode.TrimEnd().Replace("'", "''") + "' and Year='" + pperiod.Substring(0, 4) + "' ");
                    adapter0 = null;
                }
            }
            webImportMod = null;
            CloseDB();
            // Reached after a successful insert, whether or not the allowance update ran.
            MsgBox.SaveSuccess(base.Page);
        }

        /// <summary>
        /// Updates an existing template column. paramStr holds the key that identifies the row
        /// (TEMPID and COLUMNSEQ), and paramTbl holds the new values; both go to
        /// csWebImportMod.UpdateDetailData.
        /// </summary>
        protected void UpdateDetailTable()
        {
            Dictionary<string, object> paramStr = new Dictionary<string, object>();

            tempid = DDLTempID.Text.ToString().TrimEnd();
            if (tempid == "")
            {
                tempid = txtTempID.Text.ToString().TrimEnd();
            }

            if (ddlFieldCode.SelectedValue.ToString().TrimEnd() != "EMPLOYEE AMOUNT" && ddlFieldCode.SelectedValue.ToString().TrimEnd() != "FREQUENCY")
            {
                ddlRate.SelectedIndex = 0;
            }

            paramStr.Add("TEMPID", tempid);
            // seq is a page field filled from hfID, which holds the edited row's sequence. An
            // empty or non-numeric value makes Convert.ToInt32 throw a FormatException, which the
            // caller's SqlException handler does not catch.
            seq = Convert.ToInt32(hfID.Value);
            paramStr.Add("COLUMNSEQ", seq);


            int seqXL = 0;
            string columnXL = "";
            // The sequence itself never changes on update. Dynamic payroll rows keep their
            // spreadsheet column equal to the sequence, and other types take it from ddlColumn
            // again.
            if (DDLType.SelectedValue.ToString().TrimEnd() == "DYNAMICPAYROLL")
            {
                seqXL = seq;
                columnXL = seqXL.ToString().TrimEnd();
            }
            else
            {
                seqXL = seq;
                columnXL = ddlColumn.SelectedValue.ToString().TrimEnd();
            }

            Dictionary<string, object> paramTbl = new Dictionary<string, object>();

            paramTbl.Add("COLUMNDESC", txtColumnDesc.Text.ToString().TrimEnd());

            if (ddlTableType.SelectedValue.ToString() == "OT" || ddlTableType.SelectedValue.ToString() == "SHIFT" || ddlTableType.SelectedValue.ToString() == "LEAVE" || ddlTableType.SelectedValue.ToString().Contains("RESTDAY"))
            {
                if (ddlFieldCode.SelectedValue.ToString().Contains("FREQUENCY") || ddlFieldCode.SelectedValue.ToString().Contains("AMOUNT"))
                {
                    paramTbl.Add("TIMECARDMAP", ddlTCMap.SelectedValue.ToString().TrimEnd());
                }
                else
                {
                    paramTbl.Add("TIMECARDMAP", "");
                }
            }
            else
            {
                paramTbl.Add("TIMECARDMAP", "");
            }

            // COLUMNSEQ is written back with the same value, so an update never moves a column.
            paramTbl.Add("COLUMNSEQ", seq);
            paramTbl.Add("COLUMNXLSEQ", columnXL);
            // Unlike the insert, the update also stores the data type chosen in DDLFormat.
            paramTbl.Add("COLUMNDTYPE", DDLFormat.SelectedValue.ToString().TrimEnd());
            paramTbl.Add("TABLETYPE", ddlTableType.SelectedValue);
            paramTbl.Add("RATETYPE", ddlRate.SelectedValue.ToString().TrimEnd());
            paramTbl.Add("FIELDCODE", ddlFieldCode.SelectedValue.ToString().TrimEnd());
            paramTbl.Add("PAYCODE", ddlPayCode.SelectedValue.ToString().TrimEnd());

            if (chkCode.Checked)
            {
                paramTbl.Add("ISCODE", "T");
                paramTbl.Add("CDESCCOL", ddlColumnCode.SelectedValue.ToString().TrimEnd());
                paramTbl.Add("CODECAT", ddlCategory.SelectedValue.ToString().TrimEnd());

            }
            else
            {
                paramTbl.Add("ISCODE", "F");
                paramTbl.Add("CDESCCOL", "");
                paramTbl.Add("CODECAT", "");
            }

            OpenDB();
            csWebImportMod webImportMod = new csWebImportMod();

            // On failure the connection is closed, the adapter's error is shown, and the method
            // returns without the success message.
            if (!webImportMod.UpdateDetailData(ref DbConn, true, paramTbl, paramStr))
            {
                webImportMod = null;
                CloseDB();
                MsgBox.ErrPrompt(base.Page, DbConn.ErrMsg);
                return;
            }
            webImportMod = null;
            CloseDB();
            MsgBox.UpdateSuccess(base.Page);
        }

        /// <summary>
        /// Fills the given template through CreateReport and streams the result as a download, as
        /// PDF for ReportFormat.PDF and as .xls otherwise. The attachment is named from
        /// sImportType, so "TimeCard" gives TimeCard.pdf or TimeCard.xls.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType, string fileName, string sDocName, string sRptName, string sImportType)
        {
            // Callers pass a path relative to the application, and it is mapped to a physical path
            // here.
            fileName = MapPath(fileName);

            OpenDB();
            csWebImportMod webImportMod = new csWebImportMod();
            ExcelFile xls = webImportMod.CreateReport(ref DbConn, fileName, sDocName, sImportType);
            // When CreateReport returns null, nothing is written to the response: the connection
            // is closed and the page renders normally.
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                int sheetNo;
                                // When the active preview is RESIGN, or when sImportType is
                                // TEMPLATE, the page size comes from GetTPaperSize2; in the
                                // TEMPLATE case both branches on txtType make the same call. Every
                                // other case uses GetTPaperSize.
                                if (hfReportActive.Value.ToString().TrimEnd() == "RESIGN")
                                {
                                    TPaperSize pSz = GetTPaperSize2(reportType);
                                    pdfExport.PageSize = new TPaperDimensions(pSz);
                                }
                                else if (sImportType.TrimEnd() == "TEMPLATE")
                                {
                                    if (txtType.Text.TrimEnd() == "OT" || txtType.Text.TrimEnd() == "Over Time" || txtType.Text.Contains("PAYROLL") || txtType.Text.TrimEnd() == "INCENTIVES")
                                    {
                                        TPaperSize pSz = GetTPaperSize2(reportType);
                                        pdfExport.PageSize = new TPaperDimensions(pSz);
                                    }
                                    else
                                    {
                                        TPaperSize pSz = GetTPaperSize2(reportType);
                                        pdfExport.PageSize = new TPaperDimensions(pSz);
                                    }
                                }
                                else
                                {
                                    TPaperSize pSz = GetTPaperSize(reportType);
                                    pdfExport.PageSize = new TPaperDimensions(pSz);
                                }

                                // Every font in the workbook is replaced by a PDF font when the
                                // file is rendered.
                                pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                // Only the first sheet is exported, for both preview and PDF.
                                sheetNo = 1;
                                xls.ActiveSheet = sheetNo;
                                pdfExport.Workbook = xls;

                                pdfExport.BeginExport(stream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                // The stream is rewound after the export writes to it, so its
                                // length and bytes are read from the start.
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + sImportType + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                // The connection is closed before Response.End because
                                // Response.End aborts the request thread, so no code after it,
                                // including the CloseDB at the end of the method, runs on this
                                // path.
                                CloseDB();
                                Response.End();
                            }
                            break;
                        default:
                            // Every format other than PDF, Excel included, is saved as a native
                            // workbook and sent with an .xls name.
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + sImportType + ".xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            CloseDB();
                            Response.End();
                            break;
                    }
                }
            }

            // Reached only when no workbook was produced, since both download paths end the
            // response first.
            CloseDB();
        }

        /// <summary>
        /// Shows the current template's layout in the on-page viewer, but only when the detail grid
        /// has at least one column row.
        /// </summary>
        protected void btnPreviewTemplate_Click(object sender, System.EventArgs e)
        {
            if (gvImportDtl.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "Template is empty.");
            }
            else
            {
                // Hides the main views and shows the preview area with its report buttons;
                // hfReportActive records which kind of preview is on screen.
                MultiView1.Visible = false;
                divmain.Visible = false;
                DivBtnReportShow.Visible = true;
                hfReportActive.Value = "TEMPLATE";
                DivPreview.Visible = true;
                hfReportActive.Value = "TEMPLATE";
                // Payroll-style types use the payroll workbook. "OT", "Over Time", "INCENTIVES" or
                // any text containing PAYROLL picks TemplatePayroll.xls, so "DYNAMICPAYROLL" gets
                // it too; everything else uses TemplateEMS.xls.
                string fileName = "Template/TemplateEMS.xls";
                if (txtType.Text.TrimEnd() == "OT" || txtType.Text.TrimEnd() == "Over Time" || txtType.Text.Contains("PAYROLL") || txtType.Text.TrimEnd() == "INCENTIVES")
                { fileName = "Template/TemplatePayroll.xls"; }
                fileName = MapPath(fileName);

                OpenDB();
                csWebImportMod webImportMod = new csWebImportMod();
                // The selected template's display text is the document name CreateReport fills the
                // workbook from.
                ExcelFile xls = webImportMod.CreateReport(ref DbConn, fileName, DDLTempID.SelectedItem.Text.TrimEnd(), "TEMPLATE");
                // The connection is closed before binding, and the viewer is made visible even
                // when no workbook was produced.
                CloseDB();
                FlexCelAspViewerImport.Visible = true;
                if (xls != null)
                {
                    int sheetNo = 1;
                    xls.ActiveSheet = sheetNo;
                    this.FlexCelAspViewerImport.HtmlExport.Workbook = xls;
                }
            }


        }

        /// <summary>
        /// Downloads the current template as an .xls file. It picks the workbook the same way as
        /// the preview, and passes TEMPLATE both as the report name and as the import type, so the
        /// file is named TEMPLATE.xls.
        /// </summary>
        protected void btnExportToExcelTemplate_Click(object sender, System.EventArgs e)
        {
            if (gvImportDtl.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "Template is empty.");
            }
            else
            {
                string fileName = "Template/TemplateEMS.xls";
                if (txtType.Text.TrimEnd() == "OT" || txtType.Text.TrimEnd() == "Over Time" || txtType.Text.Contains("PAYROLL") || txtType.Text.TrimEnd() == "INCENTIVES")
                { fileName = "Template/TemplatePayroll.xls"; }
                // The path is passed unmapped because ExportReport maps it itself; ReportType only
                // affects the paper size, so it matters only for PDF.
                ExportReport(ReportFormat.Excel, ReportType.PivotTable, fileName, DDLTempID.SelectedItem.Text.ToString().TrimEnd(), "TEMPLATE", "TEMPLATE");
            }
        }

        /// <summary>
        /// Same as the Excel template export, but renders to TEMPLATE.pdf, using the TEMPLATE
        /// paper-size rule in ExportReport.
        /// </summary>
        protected void btnExportToPDFTemplate_Click(object sender, System.EventArgs e)
        {
            if (gvImportDtl.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "Template is empty.");
            }
            else
            {
                string fileName = "Template/TemplateEMS.xls";
                if (txtType.Text.TrimEnd() == "OT" || txtType.Text.TrimEnd() == "Over Time" || txtType.Text.Contains("PAYROLL") || txtType.Text.TrimEnd() == "INCENTIVES")
                { fileName = "Template/TemplatePayroll.xls"; }
                ExportReport(ReportFormat.PDF, ReportType.PivotTable, fileName, DDLTempID.SelectedItem.Text.ToString().TrimEnd(), "TEMPLATE", "TEMPLATE");
            }
        }

        /// <summary>
        /// Previews the selected reference document from ddlFileImportView through the TableRef
        /// template, after checking that the list has items and that the selection is not blank.
        /// </summary>
        protected void btnPreviewRef_Click(object sender, System.EventArgs e)
        {
            if (ddlFileImportView.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                // A blank item can be selected in a non-empty list, so this second check stops
                // CreateReport from being called with an empty document name.
                if (ddlFileImportView.SelectedItem.Text.TrimEnd() == "")
                {
                    MsgBox.MsgPrompt(base.Page, "Please select document.");
                }
                else
                {
                    MultiView1.Visible = false;
                    divmain.Visible = false;
                    DivBtnReportShow.Visible = true;
                    hfReportActive.Value = "TABLEREF";
                    DivPreview.Visible = true;

                    string fileName = "Template/TableRef.template.xls";
                    fileName = MapPath(fileName);
                    OpenDB();
                    csWebImportMod webImportMod = new csWebImportMod();
                    ExcelFile xls = webImportMod.CreateReport(ref DbConn, fileName, ddlFileImportView.SelectedItem.Text.ToString().TrimEnd(), "TABLEREF");
                    CloseDB();
                    FlexCelAspViewerImport.Visible = true;
                    if (xls != null)
                    {
                        int sheetNo = 1;
                        xls.ActiveSheet = sheetNo;
                        this.FlexCelAspViewerImport.HtmlExport.Workbook = xls;
                    }
                }
            }
        }

        /// <summary>
        /// Only the empty-list check runs here. The selected text goes straight to ExportReport as
        /// the document name, and the file is named TimeCard.xls.
        /// </summary>
        protected void btnExportToExcelRef_Click(object sender, System.EventArgs e)
        {
            if (ddlFileImportView.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                ExportReport(ReportFormat.Excel, ReportType.PivotTable, "Template/TableRef.template.xls", ddlFileImportView.SelectedItem.Text.ToString().TrimEnd(), "TimeCard", "TABLEREF");
            }
        }

        /// <summary>
        /// Reference export as PDF. Since the import type is TABLEREF and not TEMPLATE, the page
        /// size comes from GetTPaperSize unless the active preview is RESIGN.
        /// </summary>
        protected void btnExportToPDFRef_Click(object sender, System.EventArgs e)
        {
            if (ddlFileImportView.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                ExportReport(ReportFormat.PDF, ReportType.PivotTable, "Template/TableRef.template.xls", ddlFileImportView.SelectedItem.Text.ToString().TrimEnd(), "TimeCard", "TABLEREF");
            }
        }

        /// <summary>
        /// Same flow as the reference preview, but reads the document list in ddlFileImportViewPerm
        /// and fills the TableRefPerm workbook with import type TABLEREFPERM.
        /// </summary>
        protected void btnPreviewRefPerm_Click(object sender, System.EventArgs e)
        {
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                if (ddlFileImportViewPerm.SelectedItem.Text.TrimEnd() == "")
                {
                    MsgBox.MsgPrompt(base.Page, "Please select document.");
                }
                else
                {
                    MultiView1.Visible = false;
                    divmain.Visible = false;
                    DivBtnReportShow.Visible = true;
                    hfReportActive.Value = "TABLEREFPERM";
                    DivPreview.Visible = true;

                    string fileName = "Template/TableRefPerm.template.xls";
                    fileName = MapPath(fileName);
                    OpenDB();
                    csWebImportMod webImportMod = new csWebImportMod();
                    ExcelFile xls = webImportMod.CreateReport(ref DbConn, fileName, ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd(), "TABLEREFPERM");
                    CloseDB();
                    FlexCelAspViewerImport.Visible = true;
                    if (xls != null)
                    {
                        int sheetNo = 1;
                        xls.ActiveSheet = sheetNo;
                        this.FlexCelAspViewerImport.HtmlExport.Workbook = xls;
                    }
                }
            }
        }

        /// <summary>
        /// Excel download of the selected reference document, from the TableRefPerm workbook, saved
        /// as TimeCard.xls.
        /// </summary>
        protected void btnExportToExcelRefPerm_Click(object sender, System.EventArgs e)
        {
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                ExportReport(ReportFormat.Excel, ReportType.PivotTable, "Template/TableRefPerm.template.xls", ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd(), "TimeCard", "TABLEREFPERM");
            }
        }

        /// <summary>
        /// PDF download of the same document, with the page size chosen by ExportReport for a
        /// non-template import type.
        /// </summary>
        protected void btnExportToPDFRefPerm_Click(object sender, System.EventArgs e)
        {
            if (ddlFileImportViewPerm.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                ExportReport(ReportFormat.PDF, ReportType.PivotTable, "Template/TableRefPerm.template.xls", ddlFileImportViewPerm.SelectedItem.Text.ToString().TrimEnd(), "TimeCard", "TABLEREFPERM");
            }
        }

        /// <summary>
        /// Previews the selected time-card document from ddlDocTimeCard through the TimeCardImport
        /// workbook, with the same empty-list and blank-selection checks as the other previews.
        /// </summary>
        protected void btnPreviewTC_Click(object sender, System.EventArgs e)
        {
            if (ddlDocTimeCard.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                if (ddlDocTimeCard.SelectedItem.Text.TrimEnd() == "")
                {
                    MsgBox.MsgPrompt(base.Page, "Please select document.");
                }
                else
                {
                    MultiView1.Visible = false;
                    divmain.Visible = false;
                    DivBtnReportShow.Visible = true;
                    hfReportActive.Value = "TIMECARD";
                    DivPreview.Visible = true;

                    string fileName = "Template/TimeCardImport.template.xls";
                    fileName = MapPath(fileName);
                    OpenDB();
                    csWebImportMod webImportMod = new csWebImportMod();
                    ExcelFile xls = webImportMod.CreateReport(ref DbConn, fileName, ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd(), "TIMECARD");
                    CloseDB();
                    FlexCelAspViewerImport.Visible = true;
                    if (xls != null)
                    {
                        int sheetNo = 1;
                        xls.ActiveSheet = sheetNo;
                        this.FlexCelAspViewerImport.HtmlExport.Workbook = xls;
                    }
                }
            }
        }

        /// <summary>
        /// Excel download of the selected time-card document, saved as TimeCard.xls; only the
        /// empty-list check applies.
        /// </summary>
        protected void btnExportExcelTC_Click(object sender, System.EventArgs e)
        {
            if (ddlDocTimeCard.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                ExportReport(ReportFormat.Excel, ReportType.PivotTable, "Template/TimeCardImport.template.xls", ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd(), "TimeCard", "TIMECARD");
            }
        }

        /// <summary>
        /// PDF download of the selected time-card document, using the TimeCardImport workbook and
        /// import type TIMECARD.
        /// </summary>
        protected void btnExportPDFTC_Click(object sender, System.EventArgs e)
        {
            if (ddlDocTimeCard.Items.Count == 0)
            {
                MsgBox.MsgPrompt(base.Page, "There is no files");
            }
            else
            {
                ExportReport(ReportFormat.PDF, ReportType.PivotTable, "Template/TimeCardImport.template.xls", ddlDocTimeCard.SelectedItem.Text.ToString().TrimEnd(), "TimeCard", "TIMECARD");
            }
        }


        /// <summary>
        /// Closes the results panel and clears its list, so the next run starts with no old
        /// entries.
        /// </summary>
        protected void btnResultOK_onclick(object sender, System.EventArgs e)
        {
            lsdResult.Items.Clear();
            divResultProcess.Visible = false;
        }

        protected void btnPreviewRpt_onclick(object sender, System.EventArgs e)
        {

        }

        #endregion
        #endregion
    }
}
