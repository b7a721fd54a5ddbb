/*
 * Builds an employee resignation report and streams it to the browser as an .xlsx or PDF download.
 * On first load the page fills the from/to employee dropdowns from the employee service and shows
 * the module checkboxes. An export click runs GetPageValue to collect the range, formula and
 * checked modules, then ExportReport calls CreateReport. Under a process-wide lock, CreateReport
 * has WriteToExcel rewrite the shared template file with Aspose.Cells (module sections with
 * FlexCel tags and named bands, minus the unchecked ones) and opens it with FlexCel. LoadData
 * fetches the DataSet plus a CLAIM table, and FlexCelReport fills the template from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Aspose.Cells;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class EmployeeResignationReport_NTL : EPayrollBasePage
    {
        #region "Declaration"
        /// <summary>
        /// Set in Page_Load on every request, postbacks included, and passed to the service calls
        /// in empddlDatabinding and LoadData.
        /// </summary>
        BO.AccessToken accesstoken;
        BO.Cycle cycle;
        BO.Period period;
        BO.Query query;
        /// <summary>
        /// Created only in GetPageValue, and read by CreateReport, WriteToExcel and LoadData, so
        /// GetPageValue must run earlier in the same request.
        /// </summary>
        BO.ReportUtility reportutil;
        EmployeeService.EmployeeBALClient employeeBAL;
        EmployeeResignationService.EmployeeResignationBALClient EmpResignBAL;

        /// <summary>
        /// Holds the employee range filter. GetPageValue appends one entry per call. LoadData sends
        /// the whole list to the service but uses only the first entry for the claim lookup.
        /// </summary>
        List<BO.Employee> emplst = new List<BO.Employee>();
        string Method = string.Empty;
        /// <summary>
        /// Static, so it serializes template rewriting across every request in the process.
        /// CreateReport explains why.
        /// </summary>
        private static readonly object TemplateLock = new object();

        /// <summary>
        /// ExportReport handles PDF on its own; Excel and any other value take the xlsx branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

        /// <summary>
        /// Session values are copied into the request objects on every request, because export
        /// clicks arrive as postbacks and LoadData needs them then too.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            period = new BO.Period();
            cycle = new BO.Cycle();
            query = new BO.Query();
            accesstoken = GetAccessToken();

            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
            query.UQuery = ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            query.WageQuery = EPayrollSession.sIsWageHIde;
            query.WQuery = EPayrollSession.WQuery;

            if (!Page.IsPostBack)
            {
                // First load only: hide the viewer and bind the employee dropdowns. For one
                // customized company, also add a Claim Balance option whose value C switches on
                // the claim section in LoadData and WriteToExcel.
                divMain.Visible = true;

                ObjectControl(false);
                empddlDatabinding();
                if (EPayrollSession.Customize_Company == "ZENNETOR")
                {
                    chkModule.Items.Add(new ListItem("Claim Balance", "C"));
                }
                
            }
        }

        #region "Function control"
        protected void ObjectControl(bool b)
        {
            this.FlexCelAspViewer1.Visible = b;
        }
        #endregion

        #region "Employee Databinding"

        /// <summary>
        /// Binds both dropdowns to the same DataSet, with EMP_NO as both text and value, and keeps
        /// the table in session for other controls on the page.
        /// </summary>
        private void empddlDatabinding()
        {
            period = new BO.Period();
            employeeBAL = new EmployeeService.EmployeeBALClient();
            DataSet ds = new DataSet();
            BO.Employee objempl = new BO.Employee();
            period.Value = Lorrerex.WebUtil.LoginSession.Period;

            objempl.colval = "EMP_NO";
            objempl.coltext = "EMP_NO";
            ds = employeeBAL.LoadResignEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);
            ddlFromEmployee.DataSource = ds;
            ddlFromEmployee.DataTextField = objempl.coltext;
            ddlFromEmployee.DataValueField = objempl.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = ds;
            ddlToEmployee.DataTextField = objempl.coltext;
            ddlToEmployee.DataValueField = objempl.colval;
            ddlToEmployee.DataBind();

            // Defaults the range to the whole list: From on the first code, To on the last.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, each list gets a single blank item instead of staying empty.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
            // Assumes the service returned at least one table; ds.Tables[0] is read even when it
            // has no rows.
            EPayrollSession.dtEmpUserControl = ds.Tables[0];
        }


        #endregion

        #region "Page Setup"
        /// <summary>
        /// Collects the page values (throwing if the employee range resolves to empty) and then
        /// redirects to the pay history reports page. No export is done here.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetPageValue();
            Response.Redirect("PayHistoryReports.aspx");
        }
        #endregion

        #region Function for page
        /// <summary>
        /// Fills emplst and reportutil from the page controls. Both export handlers call it before
        /// ExportReport.
        /// </summary>
        private void GetPageValue()
        {
            reportutil = new BO.ReportUtility();

            emplst.Add(new BO.Employee());
            // SetFromToQuery turns the two dropdown selections into one filter value. An empty
            // result stops the export with "Employee Number not found.", which the button handlers
            // show as a prompt.
            emplst[emplst.Count - 1].Value = ePayroll.Adapters.EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            if (emplst[emplst.Count - 1].Value == string.Empty)
            {
                throw new Exception("Employee Number not found.");
            }


            reportutil.Formula = this.ddlLeaveFormula.SelectedValue;
            reportutil.Company = string.IsNullOrEmpty(EPayrollSession.Customize_Company) ? "" : EPayrollSession.Customize_Company.ToStringTrim();
            // Appends each checked module value followed by a comma; a checked Claim Balance adds
            // "C,". WriteToExcel and LoadData only test whether a letter is contained, so order
            // and the trailing comma do not matter.
            for(int i=0; i < chkModule.Items.Count; i++)
            {
                if (this.chkModule.Items[i].Selected)
                {
                    reportutil.Module += this.chkModule.Items[i].Value.ToString() + ",";
                }
            }
        }
        #endregion

        #region 'Flex Excel'

        /// <summary>
        /// Writes the finished workbook straight to the HTTP response as a download and then ends
        /// the response. When CreateReport returns null, nothing is written and the page just shows
        /// the prompt CreateReport raised.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            Method = "Export";
            BaseAdapter adpt = new BaseAdapter();
            ExcelFile xlsFile = null;

            xlsFile = CreateReport();

            if (xlsFile != null)
            {
                // Both formats are rendered into this memory stream first so its length is known
                // for the Content-Length header.
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheet indexes are 1-based, so this exports the first
                                // sheet, the one WriteToExcel laid out.
                                xlsFile.ActiveSheet = 1;
                                pdf.Workbook = xlsFile;

                                pdf.BeginExport(ms); //We can write to any stream
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                // Echoes the hidden TokenValue field back in a cookie named
                                // fileDownloadToken with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=EmployeeResignation.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops page processing here, so nothing after it in
                                // this request runs.
                                Response.End();
                            }
                            break;

                        default:
                            // Row heights are autofitted across the workbook before saving,
                            // because the band rows FlexCel expanded hold data of varying length.
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xlsFile.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=EmployeeResignation.xlsx");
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

        /// <summary>
        /// Returns the filled workbook, or null after showing a message box when the template path
        /// is empty, LoadData gives null, or anything throws.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string templateFilename = GetGenerateFilename();
                // WriteToExcel rewrites the shared template file on disk. Opening it inside the
                // same lock keeps another request from rewriting it between this request's write
                // and read. Once opened, xls works on its own in-memory copy, so the report can
                // run after the lock is released.
                lock (TemplateLock)
                {
                    WriteToExcel(reportutil);
                    if (!string.IsNullOrEmpty(templateFilename))
                        xls.Open(MapPath(templateFilename));
                }
                // GetGenerateFilename returns a fixed path, so the invalid-path branch only
                // matters if that method changes.
                if (!string.IsNullOrEmpty(templateFilename))
                {

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // The DataSet tables are added by name, so CLAIM, EMPLOYEE and the other
                        // tables must match the <#TABLE.FIELD> tags and __TABLE__ ranges written
                        // into the template.
                        DataSet data = null;
                        data = LoadData();
                        if (data != null)
                        {
                            fr.AddTable(data);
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
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Matches on the exception text rather than its type. A message mentioning
                // OutOfMemoryException forces a collection and asks the user to narrow the range;
                // any other error is shown as-is.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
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
        #endregion

        /// <summary>
        /// Loads an assembly by name and looks up a type in it by full name. Any load failure gives
        /// null; a missing type also gives null, through GetType.
        /// </summary>
        private static Type GetInstanceType(string sAssemblyName, string sClassFullName)
        {
            Type t = null;
            try
            {
                System.Reflection.Assembly asSource = System.Reflection.Assembly.Load(sAssemblyName);
                if (asSource != null)
                    t = asSource.GetType(sClassFullName);
            }
            catch (Exception)
            {
                return null;
            }
            return t;
        }

        /// <summary>
        /// Gets the report DataSet from the resignation service for the request's cycle, period,
        /// query, employee range and report settings, then appends a table named CLAIM.
        /// </summary>
        public DataSet LoadData()
        {
            EmpResignBAL = new EmployeeResignationService.EmployeeResignationBALClient();
            DataSet ds = new DataSet();
            ds = EmpResignBAL.LoadData(cycle, period, query, emplst.ToArray(), reportutil, accesstoken);
            // Default CLAIM table with no rows. Its columns match the <#CLAIM.*> tags WriteToExcel
            // writes, so the template has a CLAIM source even when claims are not requested.
            DataTable dt = new DataTable();
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("Claim Code", typeof(string));
            dt.Columns.Add("Claim Description", typeof(string));
            dt.Columns.Add("Entitlement", typeof(string));
            dt.Columns.Add("YTD Used", typeof(Decimal));
            dt.Columns.Add("Balance", typeof(Decimal));

            // Only for the customized company with "C" in Module; the test is case-sensitive here,
            // while WriteToExcel upper-cases Module first.
            if (EPayrollSession.Customize_Company == "ZENNETOR" && reportutil.Module.Contains("C"))
            {
                Type type = GetInstanceType("Lorrerex.Solution.Claim.Web", "Lorrerex.Solution.Claim.Web.Service.ClaimService");
                object inst = Activator.CreateInstance(type, null);
                string sParametes = "";
                // The first argument is one comma-joined string: company, the user id twice, the
                // literal "hr", the login period and the literal "Claim".
                sParametes += Lorrerex.WebUtil.LoginSession.Company.ToString().Trim() + ',' + EPayrollSession.sUserId.ToString().Trim() + ',' + EPayrollSession.sUserId.ToString().Trim() + ',' + "hr" + ',' + Lorrerex.WebUtil.LoginSession.Period.ToStringTrim() + ',' + "Claim";
                var method = type.GetMethod("GetEntitlement");
                if (method != null)
                {
                    // Reflection call to GetEntitlement with the parameter string, the first
                    // employee filter value with single quotes and spaces removed, and the login
                    // year. A non-null result must be a DataTable and replaces the default table.
                    var result = method.Invoke(inst, new object[] {sParametes, emplst[0].Value.Replace("'",null).Replace(" ",string.Empty), Lorrerex.WebUtil.LoginSession.Year.ToStringTrim() });
                    if (result != null)
                    {
                        dt = (DataTable)result;
                    }

                }
            }
            // Renamed after the possible replacement, so the table the claim service returned is
            // also found under CLAIM.
            dt.TableName = "CLAIM";
            ds.Tables.Add(dt);
            if (ds == null)
                return null;
            else
                return ds;
        }

        #region "Generate Filename"
        /// <summary>
        /// Relative path to the shared template. CreateReport and WriteToExcel both resolve it
        /// against the current page, so they read and write the same file.
        /// </summary>
        private string GetGenerateFilename()
        {
            string filename = String.Empty;
            filename = "../Upload/ReportFlex/EmployeeResignation.xls";
            return filename;
        }
        #endregion

        /// <summary>
        /// Rewrites the template file in place with Aspose.Cells. Sheet 0 gets the report layout
        /// with FlexCel tags and named bands; sheet 1 gets FlexCel config entries. The file
        /// persists between runs, so each run first clears rows 36 onward and rebuilds them. Each
        /// module section is a four-row block, zero-based rows 34–37, 38–41, 42–45, 46–49 and
        /// 50–53: a gap row, a title, a header row with a bottom border, and one content row of
        /// tags.
        /// </summary>
        private void WriteToExcel(BO.ReportUtility reportUtil)
        {
            string filename = Server.MapPath(GetGenerateFilename());

            Workbook workbook = new Workbook();
            workbook.Open(filename);

            Worksheets sheets = workbook.Worksheets;
            Worksheet sheet = sheets[0];
            Worksheet wsEmp = sheets[1];
            Cells cell = sheet.Cells;
            Cells cellEmp = wsEmp.Cells;

            // Deletes 500 rows from zero-based row 35 with references updated, so the sections
            // left by the last run are gone before they are rebuilt.
            cell.DeleteRows(35, 500, true);
            Range range;
            // Template cells act as style samples: C32 for section titles, A1 for numbers without
            // decimals, B1 for numbers with decimals, A2 for dates.
            Aspose.Cells.Style style = cell[31, 2].GetStyle();
            Aspose.Cells.Style numStyle = cell[0, 0].GetStyle();
            Aspose.Cells.Style decStyle = cell[0, 1].GetStyle();
            Aspose.Cells.Style dateStyle = cell[1, 0].GetStyle();
            int addRows, minusRows;

            #region Header

            // NoDecimal equal to "F" picks the whole-number style. Otherwise the decimal style is
            // used here and for every amount cell below.
            for (int i = 2; i < 14; i++) { cell[33, i].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle); }
            cell["E30"].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);
            cell["E30"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            #endregion

            #region Deduction

            cell["C36"].PutValue("DEDUCTION RECORD");
            cell[35, 2].SetStyle(style);

            #region Header
            cell[36, 2].PutValue("Code");
            cell[36, 4].PutValue("Description");
            cell[36, 8].PutValue("Amount");
            cell[36, 9].PutValue("Effective date");
            cell[36, 12].PutValue("End date");
            cell[36, 12].Style.HorizontalAlignment = TextAlignmentType.Center;
            cell[36, 13].PutValue("OutStanding Balance");
            for (int i = 2; i < 18; i++) { cell[36, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin; }
            #endregion
            #region Content
            cell[37, 2].PutValue("<#DEDUCTION.ALLOW_CODE>");
            cell[37, 4].PutValue("<#DEDUCTION.DESCRIPTION>");
            cell[37, 8].PutValue("<#DEDUCTION.AMT>");
            cell[37, 8].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);
            cell[37, 9].PutValue("<#DEDUCTION.EFFDATE>");
            cell[37, 9].SetStyle(dateStyle);
            // Merges columns J to L of the content row so the effective date spans them, the same
            // layout as the next sections.
            cell.Merge(37, 9, 1, 3);
            cell[37, 12].PutValue("<#DEDUCTION.ENDDATE>");
            cell[37, 12].SetStyle(dateStyle);
            cell[37, 14].PutValue("<#DEDUCTION.OUTBALANCE>");
            cell[37, 14].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);

            // A one-row range named __DEDUCTION__ over columns C to R. FlexCel repeats it once per
            // DEDUCTION record, and the other __NAME__ ranges work the same way.
            range = sheet.Cells.CreateRange(37, 2, 1, 16);
            range.Name = "__DEDUCTION__";
            #endregion
            #endregion

            #region Benefit

            cell["C40"].PutValue("BENEFIT RECORD");
            cell[39, 2].SetStyle(style);

            #region Header
            cell[40, 2].PutValue("Code");
            cell[40, 4].PutValue("Description");
            cell[40, 8].PutValue("Quantity");
            cell[40, 9].PutValue("Issued date");
            cell[40, 12].PutValue("Returned date");
            cell[40, 12].Style.HorizontalAlignment = TextAlignmentType.Center;
            cell[40, 14].PutValue("Amount");
            cell[40, 16].PutValue("Return Status");
            for (int i = 2; i < 18; i++) { cell[40, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin; }
            #endregion
            #region Content
            cell[41, 2].PutValue("<#BENEFIT.BENEFIT_CODE>");
            cell[41, 4].PutValue("<#BENEFIT.DESCRIPTION>");
            cell[41, 8].PutValue("<#BENEFIT.QUANTITY>");
            cell[41, 8].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);
            cell[41, 9].PutValue("<#BENEFIT.ISSUED_DATE>");
            cell[41, 9].SetStyle(dateStyle);
            cell.Merge(41, 9, 1, 3);
            cell[41, 12].PutValue("<#BENEFIT.RETURN_DATE>");
            cell[41, 12].SetStyle(dateStyle);
            cell[41, 14].PutValue("<#BENEFIT.AMOUNT>");
            cell[41, 14].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);

            range = sheet.Cells.CreateRange(41, 2, 1, 16);
            range.Name = "__BENEFIT__";
            #endregion
            #endregion

            #region Assets

            cell["C44"].PutValue("ASSETS RECORD");
            cell[43, 2].SetStyle(style);

            #region Header
            cell[44, 2].PutValue("Code");
            cell[44, 4].PutValue("Description");
            cell[44, 8].PutValue("Quantity");
            cell[44, 9].PutValue("Issued date");
            cell[44, 12].PutValue("Returned date");
            cell[44, 12].Style.HorizontalAlignment = TextAlignmentType.Center;
            cell[44, 14].PutValue("Amount");
            cell[44, 16].PutValue("Return Status");
            for (int i = 2; i < 18; i++) { cell[44, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin; }
            #endregion
            #region Content
            cell[45, 2].PutValue("<#ASSETS.ASSET_CODE>");
            cell[45, 4].PutValue("<#ASSETS.DESCRIPTION>");
            cell[45, 8].PutValue("<#ASSETS.QUANTITY>");
            cell[45, 8].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);
            cell[45, 9].PutValue("<#ASSETS.DATE_ISSUED>");
            cell[45, 9].SetStyle(dateStyle);
            cell.Merge(45, 9, 1, 3);
            cell[45, 12].PutValue("<#ASSETS.DATE_RETURNED>");
            cell[45, 12].SetStyle(dateStyle);
            cell[45, 14].PutValue("<#ASSETS.AMOUNT>");
            cell[45, 14].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);

            range = sheet.Cells.CreateRange(45, 2, 1, 16);
            range.Name = "__ASSETS__";
            #endregion
            #endregion

            #region Training

            cell["C48"].PutValue("STAFF TRAINING (BOND)");
            cell[47, 2].SetStyle(style);

            #region Header
            // The customized company shows only a description in column C. Everyone else gets the
            // course code in C and the description in E.
            if (EPayrollSession.Customize_Company == "ZENNETOR")
            {
                cell[48, 2].PutValue("Description");
                cell[49, 2].PutValue("<#TRAINING.DESCRIPTION>");
            }
            else
            {
                cell[48, 2].PutValue("Code");
                cell[48, 4].PutValue("Description");
                cell[49, 2].PutValue("<#TRAINING.COURSE_CODE>");
                cell[49, 4].PutValue("<#TRAINING.DESCRIPTION>");
            }
            cell[48, 8].PutValue("Bond Start Date");
            cell[48, 12].PutValue("Bond End Date");
            cell[48, 12].Style.HorizontalAlignment = TextAlignmentType.Center;
            cell[48, 14].PutValue("Sponsor/Employer Amount");
            for (int i = 2; i < 18; i++) { cell[48, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin; }
            #endregion
            #region Content
            cell[49, 8].PutValue("<#TRAINING.BOND_STARTDATE>");
            cell[49, 8].SetStyle(dateStyle);
            cell.Merge(49, 9, 1, 3);
            cell[49, 12].PutValue("<#TRAINING.BOND_ENDDATE>");
            cell[49, 12].SetStyle(dateStyle);
            cell[49, 14].PutValue("<#TRAINING.SPONSER>");
            cell[49, 14].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);

            range = sheet.Cells.CreateRange(49, 2, 1, 16);
            range.Name = "__TRAINING__";
            #endregion
            #endregion

            #region Claim

            cell["C52"].PutValue("CLAIM BALANCE");
            cell[51, 2].SetStyle(style);

            #region AReas
            cell[52, 2].PutValue("Code");
            cell[52, 4].PutValue("Description");
            // These field names contain spaces and must match the column names of the CLAIM table
            // that LoadData builds or gets back from the claim service.
            cell[53, 2].PutValue("<#CLAIM.Claim Code>");
            cell[53, 4].PutValue("<#CLAIM.Claim Description>");
            cell[52, 8].PutValue("YTD Entitlement");
            cell[52, 12].PutValue("Taken");
            cell[52, 12].Style.HorizontalAlignment = TextAlignmentType.Center;
            cell[52, 14].PutValue("Balance");
            cell[52, 14].Style.HorizontalAlignment = TextAlignmentType.Center;
            for (int i = 2; i < 18; i++) { cell[52, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin; }
            cell[53, 8].PutValue("<#CLAIM.Entitlement>");
            cell[53, 8].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);
            cell.Merge(53, 9, 1, 3);
            cell[53, 12].PutValue("<#CLAIM.YTD Used>");
            cell[53, 12].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);
            cell[53, 14].PutValue("<#CLAIM.Balance>");
            cell[53, 14].SetStyle(EPayrollSession.NoDecimal == "F" ? numStyle : decStyle);


            range = sheet.Cells.CreateRange(53, 2, 1, 16);
            range.Name = "__CLAIM__";
            #endregion
            #endregion
          

            #region Record Officer Data

            // These cells on the second sheet are FlexCel config entries. Row 15 defines CLAIM as
            // a view of the whole CLAIM table. Row 22 links CLAIM rows to EMPLOYEE
            // through EMP_NO, so each employee sees only their own claims.
            cellEmp["A15"].PutValue("CLAIM");
            // Config rows written here describe CLAIM; they are blanked again below when Claim
            // Balance is not checked.
            cellEmp["B15"].PutValue("CLAIM");
            cellEmp["C15"].PutValue("");

            cellEmp["A22"].PutValue("RELATIONSHIP");
            cellEmp["B22"].PutValue("EMPLOYEE->CLAIM");
            cellEmp["C22"].PutValue("EMP_NO->EMP_NO");
            #endregion

            #region Confirmation

            // Signature block after the last section. These rows sit below all the section blocks,
            // so they shift up when sections are deleted.
            cell["C59"].PutValue("I confirm the above Information is correct");

            for (int i = 2; i < 7; i++) { cell[63, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin; }
            cell[64, 2].PutValue("<#EMPLOYEE.EMP_NAME>");
            cell[65, 2].PutValue("Date");
            // FlexCel page break tag on zero-based row 66, the last row of the __EMPLOYEE__ range,
            // so each repeated employee page ends with a break.
            cell[66, 2].PutValue("<#page break>");
            #endregion

            // addRows counts the section blocks already deleted; times 4 it is how far the later
            // blocks have moved up. minusRows is the total number of deleted rows, used to shrink
            // the __EMPLOYEE__ range.
            addRows = 0;
            minusRows = 0;

            #region Check Module
            // Checks use the upper-cased Module. An unchecked Deduction removes rows 34–37, the
            // whole first block.
            if (!reportUtil.Module.ToUpper().Contains("D"))
            {
                //Deduction  
                cell.DeleteRows(34, 4);
                addRows = 1;
                minusRows += 4;
            }

            // The Benefit block starts at 38 and moves up 4 rows if Deduction was deleted. With
            // neither D nor B: Deduction removes 34–37, addRows becomes 1, then 1*4=4 gives
            // DeleteRows(34, 4), and addRows becomes 2.
            if (!reportUtil.Module.ToUpper().Contains("B"))
            {
                //Benefit
                if (addRows != 0)
                {
                    addRows = addRows * 4;//4
                    cell.DeleteRows(38 - addRows, 4);
                    addRows = 2;
                }
                else
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(38 - addRows, 4);
                    addRows = 1;
                }
                minusRows += 4;
            }

            // Same pattern from 42. With D and B both removed, addRows is 2, so 2*4=8 and the
            // Asset block is deleted at 34.
            if (!reportUtil.Module.ToUpper().Contains("A"))
            {
                //Asset      
                if (addRows == 2)
                {
                    addRows = addRows * 4;//8
                    cell.DeleteRows(42 - addRows, 4);
                    addRows = 3;
                }
                else if (addRows == 1)
                {
                    addRows = addRows * 4;//4
                    cell.DeleteRows(42 - addRows, 4);
                    addRows = 2;
                }
                else
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(42 - addRows, 4);
                    addRows = 1;
                }
                minusRows += 4;
            }

            // Same pattern from 46. With Asset the only earlier block removed, addRows is 1, so
            // Training is deleted at 46-4=42.
            if (!reportUtil.Module.ToUpper().Contains("T"))
            {
                //Training  
                if (addRows == 3)
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(46 - addRows, 4);
                    addRows = 4;
                }
                else if (addRows == 2)
                {
                    addRows = addRows * 4;//8
                    cell.DeleteRows(46 - addRows, 4);
                    addRows = 3;
                }
                else if (addRows == 1)
                {
                    addRows = addRows * 4;//4
                    cell.DeleteRows(46 - addRows, 4);
                    addRows = 2;
                }
                else
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(46 - addRows, 4);
                    addRows = 1;
                }
                minusRows += 4;
            }
            // Same pattern from 50. With Claim Balance unchecked, the CLAIM config rows on sheet 1
            // are also blanked, so FlexCel defines no CLAIM view or EMPLOYEE->CLAIM relationship
            // for this run.
            if (!reportUtil.Module.ToUpper().Contains("C"))
            {               
                if (addRows == 4)
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(50 - addRows, 4);
                    addRows = 5;
                }
                else if (addRows == 3)
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(50 - addRows, 4);
                    addRows = 4;
                }
                else if (addRows == 2)
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(50 - addRows, 4);
                    addRows = 3;
                }
                else if (addRows == 1)
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(50 - addRows, 4);
                    addRows = 2;
                }
                else
                {
                    addRows = addRows * 4;
                    cell.DeleteRows(50 - addRows, 4);
                    addRows = 1;
                }
                minusRows += 4;

                cellEmp["A15"].PutValue("");
                cellEmp["B15"].PutValue("");
                cellEmp["C15"].PutValue("");

                cellEmp["A22"].PutValue("");
                cellEmp["B22"].PutValue("");
                cellEmp["C22"].PutValue("");
            }
            #endregion

            // The employee band always starts at row 0 and covers columns C to R. It is 67 rows
            // high, rows 0 to 66 ending on the page break, less 4 per deleted section. Two
            // unchecked modules give 67-8=59 rows, ending on the moved page break row 58.
            range = sheet.Cells.CreateRange(0, 2, 67 - minusRows, 16);
            range.Name = "__EMPLOYEE__";
            addRows = 0;
            // Saves over the same template file. CreateReport opens it right after this, still
            // inside TemplateLock.
            workbook.Save(filename);
        }

        /// <summary>
        /// Collects the page values and exports xlsx. Any exception message, including the empty
        /// employee range error, is shown as a prompt.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            try
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Same as the Excel handler, but exports the first sheet as an A4 PDF.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            try
            {
                GetPageValue();
                ExportReport(ReportFormat.PDF);
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }
    }
}
