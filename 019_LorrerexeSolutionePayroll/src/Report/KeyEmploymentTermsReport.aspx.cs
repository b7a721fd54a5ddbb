/*
 * Runs a report page that lists the employees entitled to the key employment terms report, lets
 * users edit tenure messages in a code grid, and exports the report as PDF or Excel. On the first
 * request Page_Load builds the query filters, then fills the employee picker and the code grid.
 * Saving turns the grid's dropdown choices into Code objects, sends them to KETSERVICE and always
 * rebinds the grid. Exporting fills an Excel template with FlexCel from a data set built for the
 * chosen employees, then streams the file to the browser. Each service call uses the DbToken kept
 * in session.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.InterfaceReport.Application;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Report
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class KeyEmploymentTermsReport : EPayrollBasePage
    {
        /// <summary>
        /// Supplies the UQuery filter string built in Page_Load.
        /// </summary>
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Filled only on the first request, and read at once by BindEmployee. On postbacks it
        /// stays unset.
        /// </summary>
        private Query queryObj;
        #region Page Event

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // All three filters must be set before BindEmployee runs, because it passes
                // XQuery, UQuery and WageQuery to the service.
                queryObj = new Query();
                queryObj.XQuery = EPayrollSession.XQuery;
                queryObj.UQuery = this.adtEmsGlobal.EmsGlobalQuery();
                queryObj.WageQuery = ReportEngine.HideWage();
                BindEmployee();
                CodeTableDataBind();
            }
        }
        #endregion

        #region Code Value
        protected void BindEmployee()
        {
            // The new token is replaced at once by the one stored in session under "DbToken"; the
            // same pattern repeats in the other service calls.
            DbToken Token = new DbToken();
            Token = (DbToken)Session["DbToken"];

            Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE KETsrv = new Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE();
            // Fetches the employees for the login period and cycle, filtered by the three query
            // strings; a null result leaves the picker unbound.
            DataTable dt = KETsrv.GetEntitledEmployee(LoginSession.Period, LoginSession.Cycle, Token, this.queryObj.XQuery, this.queryObj.UQuery, queryObj.WageQuery);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Builds the display text, so EMP_NO "E001 " with EMP_NAME " ABC" becomes
                    // "E001(ABC)".
                    dr["EMP_NAME"] = dr["EMP_NO"].ToString().Trim() + "(" + dr["EMP_NAME"].ToString().Trim() + ")";
                }
                // Marks the rewritten names as unchanged before the table is bound.
                dt.AcceptChanges();
                mtsddlEmployee.DataBind(dt);
            }
        }        
        /// <summary>
        /// Returns the tenure-of-service table straight from the service.
        /// </summary>
        public System.Data.DataTable LoadTable()
        {
            DbToken Token = new DbToken();
            Token = (DbToken)Session["DbToken"];

            Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE embSrv = new Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE();

            DataTable dt = embSrv.LoadTenureofService();
            return dt;
        }
        protected void UpdateCodeTable()
        {
            List<Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Code> CodeList = new List<Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Code> { };

            // Adds one Code per grid row, so the list always has as many entries as the grid has
            // rows.
            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {
                CodeList.Add(new Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Code());
                // The row ID is held in the dropdown's ToolTip; int.Parse throws FormatException
                // if it is not numeric.
                CodeList[CodeList.Count - 1].ID = int.Parse(((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).ToolTip);
                CodeList[CodeList.Count - 1].APY_MSG = ((DropDownList)gvCodeTable.Rows[i].FindControl("linkbtnapydesc")).SelectedValue.Trim();
                // Every saved row is filed under category "TEN".
                CodeList[CodeList.Count - 1].CATEGORY = "TEN";
            }
            // With an empty grid no update is sent, yet the success message below is still shown.
            if (CodeList.Count > 0)
            {
                DbToken Token = new DbToken();
                Token = (DbToken)Session["DbToken"];

                Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE embSrv = new Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE();

                try
                {
                    embSrv.UpdateApyMsgbyID(CodeList, Token);
                    
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
        }
        private void CodeTableDataBind()
        {
            DbToken Token = new DbToken();
            Token = (DbToken)Session["DbToken"];

            Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE embSrv = new Lorrerex.eSolution.InterfaceReport.Application.KETSERVICE();

            // Each bind also caches the fresh table in Session["dtCodeTable"].
            DataTable dt = embSrv.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(Token);
            Session["dtCodeTable"] = dt;
            if (dt.Rows.Count < 0)
            {
                gvCodeTable.DataSource = null;
                gvCodeTable.DataBind();
            }
            else
            {
                gvCodeTable.DataSource = dt;
                gvCodeTable.DataBind();
            }
        }
        #endregion

        #region Control Event
        /// <summary>
        /// The finally block rebinds the grid from stored data, whether the update succeeds or
        /// throws.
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
                CodeTableDataBind();
            }
        }
        protected void btnStandardReportPdf_Click(object sender, EventArgs e)
        {
            // An empty selection is turned into "select all". If the value is still empty, there
            // are no employees, and an info message is shown instead of a file.
            if (mtsddlEmployee.Value.Trim() == "")
            {
                mtsddlEmployee.ClickOnCheckAll(true);
            }
            if (mtsddlEmployee.Value.Trim() != "")
                ExportReport(AddOn.ReportFormat.PDF);
            else
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.");
        }        
        protected void btnStandardReportExcel_Click(object sender, EventArgs e)
        {
            if (mtsddlEmployee.Value.Trim() == "")
            {
                mtsddlEmployee.ClickOnCheckAll(true);
            }
            if (mtsddlEmployee.Value.Trim() != "")
                ExportReport(AddOn.ReportFormat.Excel);
            else
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.");
        }
        #endregion
        #region Export To
        /// <summary>
        /// When CreateReport returns null, nothing is written to the response.
        /// </summary>
        public void ExportReport(AddOn.ReportFormat reportFormat)
        {
            ExcelFile xls = this.CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case AddOn.ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {

                                // FlexCel sheet indexes start at 1, so this selects the first
                                // sheet before the PDF export.
                                xls.ActiveSheet = 1;
                                pdfExport.Workbook = xls;
                                pdfExport.BeginExport(ms);
                                // Renders every visible sheet into the memory stream between
                                // BeginExport and EndExport.
                                pdfExport.ExportAllVisibleSheets(false, "REPORT");
                                pdfExport.EndExport();
                                ms.Position = 0;
                                Page.Response.Clear();
                                Page.Response.AddHeader("Content-Disposition", "attachment; filename=KeyEmploymentTermsReport.pdf");
                                Page.Response.AddHeader("Content-Length", ms.Length.ToString());
                                Page.Response.ContentType = "application/pdf";
                                Page.Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Page.Response.BinaryWrite(ms.ToArray());
                                // Sends the hidden TokenValue field's value back as a
                                // "fileDownloadToken" cookie with the file.
                                Page.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Page.Response.Flush();
                                // Response.End stops page processing here, so no code after it
                                // runs for this request.
                                Page.Response.End();
                            }
                            break;
                        default:
                            // The Excel branch autofits rows across the whole workbook, then saves
                            // the stream as xlsx.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;
                            Page.Response.Clear();
                            Page.Response.AddHeader("Content-Disposition", "attachment; filename=KeyEmploymentTermsReport.xlsx");
                            Page.Response.AddHeader("Content-Length", ms.Length.ToString());
                            Page.Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Page.Response.ContentType = "application/ms-excel";
                            Page.Response.BinaryWrite(ms.ToArray());
                            Page.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Page.Response.Flush();
                            Page.Response.End();
                            break;
                    }
                }
            }
        }
        #endregion
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            DataSet sqlDs = null;
            sqlDs = new DataSet();
            string srFile = this.GetGenerateFilename();

            KETSERVICE KETSrv = new KETSERVICE();
            DbToken Token = new DbToken();
            Token = (DbToken)Session["DbToken"];

            // Applies the same empty-means-all rule as the button handlers, because this method
            // builds its own selection list.
            if (mtsddlEmployee.Value.Trim() == "")
            {
                mtsddlEmployee.ClickOnCheckAll(true);
            }
            // The picker value is comma-separated, so "E001,E002" becomes a two-item list passed
            // to the service.
            string[] Companies = mtsddlEmployee.Value.Split(',');
            // Builds the report data for the login period and cycle; the logo checkbox is passed
            // through as a flag.
            sqlDs = KETSrv.GetDataSetForKETInformation(LoginSession.Period, LoginSession.Cycle, Token, Companies.ToList(), chkIncludeLogo.Checked);

            // Opens the template with Aspose.Cells and saves it back to the same mapped path
            // before FlexCel opens it.
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();

            Aspose.Cells.Cells cells;
            // Open an Excel file.
            workbook.Open(MapPath(srFile));

            Aspose.Cells.Worksheets sheets = workbook.Worksheets;
            // Get the first worksheet.
            Aspose.Cells.Worksheet sheet = sheets[0];
            cells = sheet.Cells;

            workbook.Save(MapPath(srFile));

            // An empty template path shows a prompt and returns null, which makes ExportReport do
            // nothing.
            if (!String.IsNullOrEmpty(srFile))
            {
                xls.Open(this.MapPath(srFile));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (sqlDs != null)
                    {
                        // Registers the data set's tables with the report, and Run fills the
                        // opened template in place.
                        fr.AddTable(sqlDs);
                        fr.Run(xls);
                        
                        return xls;
                    }
                    else
                    {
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
        /// <summary>
        /// Turns each row into a Tuple of Name and ID, boxed as object. Convert.ToInt32 throws if
        /// an ID is not numeric.
        /// </summary>
        private List<object> GetListByDataTable(DataTable dt)
        {
            var values = (from rw in (from DataRow rw in dt.AsEnumerable() select new Tuple<string, int>(Convert.ToString(rw["Name"]), Convert.ToInt32(rw["ID"]))) select rw).ToList();

            return values.ConvertAll(o => (object)o);
        }
        #region File Path
        private string GetGenerateFilename()
        {
            // The relative path is resolved against the page's location by MapPath in
            // CreateReport.
            return "../ReportFlex/Template/KeyEmploymentTermsReport.xls";
        }
        #endregion
    }
}
