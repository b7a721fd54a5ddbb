/*
 * Builds the IR21 form from an Excel template and fills it with FlexCel. On first load the form is
 * shown in a viewer; on a button click it is streamed as an Excel or PDF download. Page_Load takes
 * the report parameters from session. CreateReport opens the template, calls LoadData to fill
 * DbConn.dbDataSet and set the form-type flags, then adds the authoriser details. Callers must
 * open the connection before CreateReport and close it afterwards. The flag fields are only valid
 * after LoadData has run.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Security.Policy;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class ReportForm_IR21 : EPayrollBasePage
    {
        #region Variable
        /// <summary>
        /// Set from session in Page_Load and read by LoadData and CreateReport to choose the form
        /// type and its date.
        /// </summary>
        CommonClass item;
        /// <summary>
        /// LoadData marks at most one of these three flags with "X", based on iFormType. The others
        /// stay empty, and all three are passed to the template unchanged.
        /// </summary>
        string IsOriginal = "";
        string IsAddional = "";
        string IsAmended = "";
        string sUserID = "";
        public enum ReportFormat
        {
            /// <summary>
            /// Excel is not matched explicitly in ExportReport; it falls to the default branch.
            /// </summary>
            Excel = 1, PDF = 2
        }
        #endregion
        #region Loading Data
        protected void Page_Load(object sender, EventArgs e)
        {

            sUserID = PayrollSession.sUserId;
            // Without the session parameters, the page shows an error and builds nothing.
            if (Session["ir21_reportparam"] != null)
            {
                item = (CommonClass)Session["ir21_reportparam"];
            }
            else
            {
                MsgBox.ErrPrompt(Page, "Parameter Missing");
                return;
            }
            // The viewer report is built only on the first request. Export buttons post back and
            // build their own copy through ExportReport.
            if (!Page.IsPostBack)
            {
                OpenDB();
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this selects the first sheet.
                    xls.ActiveSheet = 1;

                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
                CloseDB();
            } 
        }
        #endregion
        #region Report Data Procedure

        private DataSet LoadData()
        {
            // Clearing the shared dataset first keeps tables from an earlier fill out of this
            // report.
            DbConn.dbDataSet.Clear();
            OpenDB();
            // Form type 0 is original, 1 is additional and 2 is amended. Any other value leaves
            // all three flags empty.
            if (item.iFormType == 0)
            {
                IsOriginal = "X";
            }
            else if (item.iFormType == 1)
            {
                IsAddional = "X";
            }
            else if (item.iFormType == 2)
            {
                IsAmended = "X";
            }
            IR21_REPORT ir = new IR21_REPORT();
            // On failure the database error is shown, the connection is closed and null is
            // returned. CreateReport then skips every data value and flag.
            bool OK = ir.GetForm21Parameter(ref DbConn, true, item);
            if (!OK)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            return DbConn.dbDataSet;
         }

        private DataTable GetAuthoriseData()
        {
            IR21_REPORT ir = new IR21_REPORT();
            // Loads the authoriser table for the current user. Null is returned on failure or when
            // there are no rows, so the caller can safely read Rows[0] whenever it gets a table.
            bool OK = ir.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", sUserID);
            if (!OK)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            if (DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
            {
                return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
            }
            else 
            { 
                return null; 
            }
        }

        #endregion
        #region Report Procedure
        private string GetGenerateFilename()
        {
            // The relative path is resolved with MapPath against this page's folder.
            string _filename = "../Ir21Template/FORM_IR21.xls";
            return _filename;
        }

        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string generateFilename = GetGenerateFilename();
                if (!(String.IsNullOrEmpty(generateFilename)))
                {
                    xls.Open(MapPath(generateFilename));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ir21_ds = new DataSet();
                        ir21_ds = LoadData();
                        if (ir21_ds != null)
                        {
                            // Adding the whole dataset exposes each of its tables to the template
                            // by table name.
                            fr.AddTable(ir21_ds);
                            fr.SetValue("IsOriginal", IsOriginal);
                            fr.SetValue("IsAdditional", IsAddional);
                            fr.SetValue("IsAmended", IsAmended);
                            // Only one of the date fields can carry a date. For type 1 the form
                            // date goes to dt_Additional, for type 2 to dt_Amended, and the other
                            // field is blanked.
                            if (item.iFormType == 0)
                            {
                                fr.SetValue("dt_Additional", "");
                                fr.SetValue("dt_Amended", "");
                            }
                            if (item.iFormType == 1)
                            {
                                // The date is written in the server culture's short date format,
                                // and only when its string form is not empty.
                                if (item.dFormIR21Date.ToString()!=string.Empty)
                                {
                                    fr.SetValue("dt_Additional", Convert.ToDateTime(item.dFormIR21Date).ToShortDateString());
                                }
                                else
                                {fr.SetValue("dt_Additional", "");}
                                
                                fr.SetValue("dt_Amended", "");
                            }
                            if (item.iFormType == 2)
                            {
                                
                                if (item.dFormIR21Date.ToString() != string.Empty)
                                {
                                    fr.SetValue("dt_Amended", Convert.ToDateTime(item.dFormIR21Date).ToShortDateString());
                                }
                                else
                                {
                                    fr.SetValue("dt_Amended", "");
                                }
                                
                                fr.SetValue("dt_Additional", "");
                            }
                            // Only the first authoriser row is used, with each value trimmed.
                            // dt_Date is the server's local date, not the form date.
                            DataTable ds_Authorize = GetAuthoriseData();
                            if (ds_Authorize != null)
                            {
                                fr.SetValue("dt_AUTHORISED_NAME", ds_Authorize.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", ds_Authorize.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", ds_Authorize.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", ds_Authorize.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", ds_Authorize.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", ds_Authorize.Rows[0]["EMAIL"].ToString().Trim());
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                            }
                        }
                        fr.Run(xls);
                        return xls;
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

                // Out-of-memory is detected by searching the exception message text. Every failure
                // returns null, so neither the viewer nor an export is produced.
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
        /// Rebuilds the report from scratch, renders it into a memory stream and sends it as an
        /// attachment, ending the response.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string generateFilename = GetGenerateFilename();
                        switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                                {
                                    // Standard fonts are replaced for PDF output. The sheet is
                                    // printed on A4 with fit-to-page on, and 0 vertical pages
                                    // leaves the page count in height unlimited.
                                    pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                    xls.ActiveSheet = 1;
                                   
                                    pdfExport.Workbook = xls;
                                    pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4);
                                    pdfExport.Workbook.PrintToFit = true;
                                    pdfExport.Workbook.PrintNumberOfVerticalPages = 0;
                                    // Row heights are auto-fitted and then scaled by 0.9 before
                                    // export.
                                    pdfExport.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));

                                    pdfExport.BeginExport(ms);
                                    pdfExport.ExportSheet();
                                    pdfExport.EndExport();
                                    pdfExport.Kerning = true;
                                    ms.Position = 0;

                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "IR21REPORT" + ".pdf");
                                    // Content-Length comes from the full stream length, which
                                    // matches the bytes written by ToArray.
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";

                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    // End stops the rest of the request, so nothing else is
                                    // written after the file bytes.
                                    Response.End();



                                }
                                break;
                            }
                        default:
                            {
                                // The Excel branch auto-fits rows without scaling and saves in xls
                                // format as Report.xls.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(ms);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();

                                break;
                            }
                    }
                }
            }
        }
        #endregion
        #region Button Event
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // The connection must be open because CreateReport reads the report and authoriser
            // data through DbConn.
            OpenDB();
            ExportReport(ReportFormat.Excel);
            CloseDB();
        }
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            ExportReport(ReportFormat.PDF);
            CloseDB();
        }
        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Returns to the IR21 index page without building a report.
            Response.Redirect("IndexForm_IR21.aspx");
        }
        #endregion

    }
}
