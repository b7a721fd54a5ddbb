/*
 * Builds a payroll computation report for a chosen range of employees and cycles, and streams it
 * to the browser as an XLS or PDF download. Page_Load fills the employee range lists, and the two
 * export buttons first check the group-by choices. They then gather cycles and period into page
 * fields through GetPageValue, and hand over to ExportReport. CreateReport, inside a lock, runs
 * the PayrollComputationReport stored procedure and drops amount columns that total zero. It
 * rewrites the shared XLS template on disk with Aspose.Cells so its total rows carry one FlexCel
 * tag per remaining column, then fills that template with FlexCel.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using System.Collections.Generic;
using CustomDropDown;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CompanyService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Payroll_Customize_Computation_Report : EPayrollBasePage
    {
        /// <summary>
        /// Holds the last result of Validation, where 1 means the export is cancelled; it is set
        /// and read only inside the button handlers.
        /// </summary>
        private int intVal = 0;
        /// <summary>
        /// Static, so one lock covers every request in the application; CreateReport holds it while
        /// the template file on disk is rewritten and then read back.
        /// </summary>
        private static readonly object templateLock = new object();

        //Report Format
        public enum ReportFormat
        {
            /// <summary>
            /// ExportReport switches on these two values to choose between the XLS and PDF output
            /// branches.
            /// </summary>
            Excel = 1,
            PDF = 2,
        }
        
        /// <summary>
        /// Quoted cycle list built by GetPageValue, for example A','B for two selected cycles;
        /// openPayrollComputaion adds the outer quotes before passing it on.
        /// </summary>
        protected string strCycle = string.Empty;
        protected string strPeriod = string.Empty;
        /// <summary>
        /// Selected cycle texts joined with "/", or "Full Month"; CreateReport passes it to the
        /// template as the Month value.
        /// </summary>
        protected string strMonth = string.Empty;
        protected string sUserId = string.Empty;
        /// <summary>
        /// Supplies the MESSAGES value that CreateReport places in the template.
        /// </summary>
        ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();
        /// <summary>
        /// Built on every request in Page_Load and read by BindEmployee to load the employee lists.
        /// </summary>
        Query query;
        AccessToken accesstoken;
        AccessTokenDB accesstokenDB;
        Cycle cycleObj;
        Company companyObj;
        CompanyBALClient companyBAL;
        EmpServService.EmpServBALClient empServBAL;
        EPayrollToken ePayrollToken;
        Period periodObj;
        ReportUtility reportUtil;


        #region Events
        /// <summary>
        /// Rebuilds the user id, access tokens, period and employee query on every request, because
        /// ASP.NET creates a new page instance for each one. The employee lists are bound only on
        /// the first load, so a postback keeps the range the user chose.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();

            periodObj = new Period();
            periodObj.Value = LoginSession.Period;

            query = new Query();
            // The session filter gets the wage-hiding clause from ReportEngine appended to it, so
            // the employee lists follow the same visibility rules as the report.
            query.XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>
            {
                {"EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY"}
            });

            query.Period = LoginSession.Period;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            if (!IsPostBack)
            {
                BindEmployee();
            }

        }

        /// <summary>
        /// Loads employees from the service and binds the same table to both range lists, so From
        /// and To always offer the same choices. The text shown depends on EmployeeDisplaySequence,
        /// and the value sent to the stored procedure is the NO column.
        /// </summary>
        private void BindEmployee()
        {
            DataTable sourceTable = new DataTable();
            empServBAL = new EmpServService.EmpServBALClient();

            sourceTable = empServBAL.LoadEmployeeForDropdownList(query, accesstoken).ToTable();

            if (sourceTable.Rows.Count > 0)
            {
                // A computed column formats the display text. With the first column "X1" and the
                // second "Y1", sequence "1" shows "Y1 [X1]", sequence "2" shows "Y1", and any
                // other value shows "X1 [Y1]".
                DataColumn col = sourceTable.Columns.Add("DESC_CODE");
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    col.Expression = sourceTable.Columns[1].ColumnName + "+' ['+" + sourceTable.Columns[0].ColumnName + "+']'";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    col.Expression = sourceTable.Columns[1].ColumnName;
                else
                    col.Expression = sourceTable.Columns[0].ColumnName + "+' ['+" + sourceTable.Columns[1].ColumnName + "+']'";

                // Binding a DataTable goes through its DefaultView, so this sort by the first
                // column sets the order of both lists.
                sourceTable.DefaultView.Sort = sourceTable.Columns[0].ColumnName + " ASC";


                // The NO column must exist in the service result, or DataBind fails on
                // DataValueField.
                ddlFromEmployee.DataSource = sourceTable;
                ddlFromEmployee.DataTextField = "DESC_CODE";
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = sourceTable;
                ddlToEmployee.DataTextField = "DESC_CODE";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();
            }
            else
            {
                // With no employees, each list gets one blank item, so both select it below and an
                // empty value goes to @EMPFrom and @EMPTo.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

            // Selecting the first entry in From and the last in To makes the default range cover
            // every listed employee.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
        }

        /// <summary>
        /// Ticking Full Month selects every cycle in both lists and locks them; unticking clears
        /// and unlocks them. GetPageValue overrides the cycle list separately whenever the box is
        /// checked.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }

                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }

                // Disabling the lists stops the user from deselecting cycles while Full Month is
                // in force.
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = false;
                }

                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = false;
                }

                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Validation runs first, so a clash between the group-by choices stops the export before
        /// any query or file work is done.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            intVal = Validation();

            // Validation has already shown the warning, so this only returns.
            if (intVal == 1)
            {
                return;
            }

            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            intVal = Validation();

            if (intVal == 1)
            {
                return;
            }


            GetPageValue();
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Returns 1 and warns when the first two group-by lists hold the same non-empty value, for
        /// example both "DEPARTMENT". If either is empty, or the values differ, it returns 0;
        /// ddlSortby3 is not compared.
        /// </summary>
        private int Validation()
        {
            // An empty selection means no grouping, so two empty values do not count as a clash.
            if (ddlSortby1.SelectedValue != "" && ddlSortby2.SelectedValue != "" && ddlSortby1.SelectedValue == ddlSortby2.SelectedValue)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "The two [Group By] fields are same! Retry!", false, null);
                return 1;
            }
            else
                return 0;

        }

        #endregion

        #region Methods
        /// <summary>
        /// Gets a filled workbook from CreateReport, converts it to the requested format in memory,
        /// and writes it as an attachment. Response.End stops any further page processing once the
        /// file has been sent.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            // A null workbook means CreateReport has already shown a message to the user, so
            // nothing is sent.
            if (xls == null)
            {
                return;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                string sFilename = GetGenerateFileName();

                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        {
                            // FlexCelPdfExport renders the workbook onto A4 pages, and the using
                            // block disposes it after EndExport.
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                TPaperSize paperSize = TPaperSize.A4;
                                // Autofits the height of the last used row, with the 1 passed as
                                // the adjustment factor, before rendering.
                                xls.AutofitRow(xls.RowCount, true, 1);
                                pdf.PageSize = new TPaperDimensions(paperSize);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // FlexCel numbers sheets from 1, so this renders the first sheet,
                                // the one the template tags were written into.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // The stream is rewound after writing, although ToArray returns
                                // the whole buffer whatever the position.
                                stream.Position = 0;

                                Response.Clear();
                                // Echoes the hidden TokenValue field back as the fileDownloadToken
                                // cookie, so it travels with the file response.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=PayrollComputationReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End ends the request, so no page markup is added after
                                // the binary content.
                                Response.End();
                                break;
                            }
                        }
                    case ReportFormat.Excel:
                        {
                            // Autofits row heights across the whole workbook before saving it in
                            // the binary XLS format.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream, TFileFormats.Xls);
                            stream.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=PayrollComputationReport.xls");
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
        /// Returns a filled workbook, or null after showing a message to the user. The template
        /// path is fixed, so the else branch only runs if GetGenerateFileName changes. Every
        /// exception is caught here and turned into a message box, which is why ExportReport only
        /// has to check for null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // The true argument lets FlexCel overwrite files, and Open below replaces this
                // empty workbook with the template.
                XlsFile xls = new XlsFile(true);

                string fileName = GetGenerateFileName();

                if (!string.IsNullOrEmpty(fileName))
                {
                    DataSet data = new DataSet();
                    // LoadData rewrites the template file on disk and xls.Open reads it back.
                    // Holding the lock across both calls stops another request from rewriting the
                    // file for a different column set between these two steps.
                    lock (templateLock)
                    {
                        data = LoadData(fileName);
                        xls.Open(MapPath(fileName));
                    }

                    using (FlexCel.Report.FlexCelReport flexReport = new FlexCel.Report.FlexCelReport())
                    {
                        // LoadData returns the connection's dataset, and AddTable registers each
                        // of its tables as a FlexCel data source for Run.
                        if (data != null)
                        {
                            flexReport.AddTable(data);

                            flexReport.SetValue("CompanyName", GetCompanyName());
                            flexReport.SetValue("MonthAndYear", GetMonthAndYear());
                            flexReport.SetValue("Month", strMonth);

                            flexReport.SetValue("Days", DateTime.Now.Day.ToString());
                            flexReport.SetValue("Months", DateTime.Now.Month.ToString());
                            flexReport.SetValue("Years", DateTime.Now.Year.ToString());
                            flexReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            flexReport.SetValue("UserId", sUserId);
                            // The first group-by value is shown with a readable label, so
                            // "COSTCENTER" becomes "COST CENTER : " and other values, such as
                            // "DEPARTMENT", become "DEPARTMENT : ".
                            flexReport.SetValue("SortBy", (ddlSortby1.SelectedValue == "COSTCENTER" ? "COST CENTER" : ddlSortby1.SelectedValue) + " : ");
                            flexReport.SetValue("MESSAGES", FooterMsg.ADDFooterMessage());


                            flexReport.Run(xls);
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
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid file path for template!", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Matches on the exception message text; GC.Collect runs before the user is told
                // to narrow the date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else if (ex.Message.IndexOf("No data generated") >= 0)
                {
                    // The text matches the exception openPayrollComputaion throws when the main
                    // table is empty or missing, so that case shows as a warning instead of an
                    // error.
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No data generated", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                    return null;
                }

            }
        }
       

        /// <summary>
        /// Opens the inherited connection, fills it through openPayrollComputaion, and returns the
        /// connection's dataset. Passing the base DbConn by ref lets the procedure fill the same
        /// object that is returned here.
        /// </summary>
        private DataSet LoadData(string fileName)
        {
            // CloseDB is not reached if openPayrollComputaion throws, and the exception then
            // passes on to CreateReport.
            OpenDB();
            openPayrollComputaion(ref DbConn, false, "Payroll", fileName);
            CloseDB();

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Runs the stored procedure, then prunes the detail tables and rewrites the template to
        /// match them. Tables are looked up by name: sTableName for the main rows, and sTableName
        /// with "5", "6" and "9" appended for the detail tables. Throws when the procedure fails or
        /// the main table has no rows.
        /// </summary>
        private bool openPayrollComputaion(ref DbConnect DbConn, bool bWithTrans, string sTableName, String filename)
        {
            string xHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string xWageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // The wage-hiding mode becomes an extra SQL condition. "Y" adds a condition that
            // matches only an empty EMP_NO, "Q" excludes the employees selected by the session
            // wage query, "N" adds nothing, and any other value is passed unchanged.
            if (xHideWage == "Y")
                xHideWage = " and EMPLOYEE.EMP_NO='' ";
            else if (xHideWage == "Q")
                xHideWage = " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + xWageQuery + ") ";
            else if (xHideWage == "N")
                xHideWage = "";

            Dictionary<string, object> procCollection = new Dictionary<string, object>();
            procCollection.Add("@EMPFrom", ddlFromEmployee.SelectedValue);
            procCollection.Add("@EMPTo", ddlToEmployee.SelectedValue);
            procCollection.Add("@Period", ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period);
            // Wraps the list from GetPageValue in quotes, so A','B is sent as 'A','B'; an empty
            // selection is sent as ''.
            procCollection.Add("@Cycle", "'" + strCycle + "'");
            procCollection.Add("@ProfileCode", EPayrollSession.sProfileID);
            // @ShowZero receives "1" when the exclude-zero box is checked and "0" otherwise.
            procCollection.Add("@ShowZero", chkExcludeZero.Checked ? "1" : "0");
            procCollection.Add("@Encrypt", EPayrollSession.IsEncrypt);
            procCollection.Add("@XQuery", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery);
            procCollection.Add("@UserQuery", ReportEngine.UQuery(new Dictionary<string, string>
            {
                {"EMPLOYEE.COMPANY_CODE","EMPSERV.COMPANY"},{"EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY"},{"EMPLOYEE.DEPARTMENT_CODE","EMPSERV.DEPARTMENT"},{"EMPLOYEE.CATEGORY_CODE","EMPSERV.CATEGORY"},{"EMPLOYEE.COST_CENTRE_CODE","EMPSERV.COST_CENTRE"}
            }));
            procCollection.Add("@HideWage", xHideWage);
            procCollection.Add("@orderby", ddlSortby1.SelectedValue);
            procCollection.Add("@orderby2", ddlSortby2.SelectedValue);
            procCollection.Add("@orderby3", ddlSortby3.SelectedValue);


            // The stored procedure is expected to fill DbConn.dbDataSet with the tables read
            // below, under sTableName.
            bool blnRet = DbConn.ExecuteStoredProcedure("PayrollComputationReport", sTableName, procCollection);

            // On failure, ReportEngine.TrackErrMsg formats the connection's error text, and the
            // resulting exception surfaces through CreateReport's catch.
            if (!blnRet)
                throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg,"PayrollComputationReport"));


            // A missing or empty main table leads to the "No data generated." exception at the end
            // of this method.
            DataTable dtTable = DbConn.dbDataSet.Tables[sTableName];

            // Each detail table is copied twice: one copy is read for the column sums and the
            // other has columns removed. This way the loop below never edits the column collection
            // it is iterating.
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                var tbl5 = DbConn.dbDataSet.Tables[sTableName + "5"].Copy();
                var tbl5_new = DbConn.dbDataSet.Tables[sTableName + "5"].Copy();
                var tbl6 = DbConn.dbDataSet.Tables[sTableName + "6"].Copy();
                var tbl6_new = DbConn.dbDataSet.Tables[sTableName + "6"].Copy();
                var tbl9 = DbConn.dbDataSet.Tables[sTableName + "9"].Copy();
                var tbl9_new = DbConn.dbDataSet.Tables[sTableName + "9"].Copy();


                //compare column, check the value if calculate to be zero, will remove this column from tbl5 6 9 
                foreach (DataColumn col in tbl5.Columns)
                {
                    // These four columns are descriptive, so they are never summed or removed;
                    // every other column is treated as a numeric amount column.
                    if (col.ColumnName != "SBFinal" && col.ColumnName != "PAYCODE" && col.ColumnName != "PAYDESC" && col.ColumnName != "SORTING")
                    {

                        // Null cells count as zero, and every non-null cell must convert to
                        // decimal.
                        decimal columnResult5 = tbl5.AsEnumerable().Sum(x => x.IsNull(col.ColumnName) ? 0 : Convert.ToDecimal(x[col.ColumnName])); ;
                        decimal columnResult6 = tbl6.AsEnumerable().Sum(x => x.IsNull(col.ColumnName) ? 0 : Convert.ToDecimal(x[col.ColumnName]));
                        decimal columnResult9 = tbl9.AsEnumerable().Sum(x => x.IsNull(col.ColumnName) ? 0 : Convert.ToDecimal(x[col.ColumnName]));

                        // A column is dropped only when its total is zero in all three tables. For
                        // example, totals of 0, 0 and 0 remove it, while totals of 0, 12.50 and 0
                        // keep it.
                        if (columnResult5 == 0 && columnResult6 == 0 && columnResult9 == 0)
                        {
                            // The removal happens only when all three pruned copies still contain
                            // the column, so the three tables keep matching column sets.
                            if (tbl5_new.Columns.Contains(col.ColumnName) && tbl6_new.Columns.Contains(col.ColumnName) && tbl9_new.Columns.Contains(col.ColumnName))
                            {
                                tbl5_new.Columns.Remove(col.ColumnName);
                                tbl6_new.Columns.Remove(col.ColumnName);
                                tbl9_new.Columns.Remove(col.ColumnName);

                                tbl5_new.AcceptChanges();
                                tbl6_new.AcceptChanges();
                                tbl9_new.AcceptChanges();
                            }
                        }
                    }
                }

                // The original detail tables are removed and the pruned copies are added under the
                // same names, so FlexCel's data sources see only the columns that remain.
                if (DbConn.dbDataSet.Tables.Contains(sTableName + "5"))
                    DbConn.dbDataSet.Tables.Remove(sTableName + "5");

                if (DbConn.dbDataSet.Tables.Contains(sTableName + "6"))
                    DbConn.dbDataSet.Tables.Remove(sTableName + "6");

                if (DbConn.dbDataSet.Tables.Contains(sTableName + "9"))
                    DbConn.dbDataSet.Tables.Remove(sTableName + "9");


                tbl5_new.TableName = sTableName + "5";
                DbConn.dbDataSet.Tables.Add(tbl5_new);
                tbl6_new.TableName = sTableName + "6";
                DbConn.dbDataSet.Tables.Add(tbl6_new);
                tbl9_new.TableName = sTableName + "9";
                DbConn.dbDataSet.Tables.Add(tbl9_new);


                // Opens the same template file with Aspose.Cells and edits the first sheet. The
                // row and column indexes below are zero-based positions fixed by the layout of
                // that template.
                Aspose.Cells.Workbook werkboek = new Aspose.Cells.Workbook();
                werkboek.Open(MapPath(filename));
                Aspose.Cells.Worksheets reportSheetTemplate = werkboek.Worksheets;
                Aspose.Cells.Worksheet template_sheet = reportSheetTemplate[0];
                Aspose.Cells.Cells Cells = template_sheet.Cells;

                // Row 47, column 0 gets the FlexCel page-break tag when grouping is checked, and
                // is blanked otherwise.
                if (chkboxGroup.Checked)
                    Cells[47, 0].PutValue("<#page break>", true);
                else
                    Cells[47, 0].PutValue("", true);


                // Clears six header rows and their tag rows from column 1 to at least column 25,
                // so names and tags left by an earlier run with more columns do not stay in the
                // file.
                for (int i = 1; i <= Math.Max(25, Cells.MaxColumn); i++)
                {
                    Cells[29, i].PutValue("");
                    Cells[31, i].PutValue("");

                    Cells[34, i].PutValue("");
                    Cells[36, i].PutValue("");

                    Cells[39, i].PutValue("");
                    Cells[41, i].PutValue("");

                    Cells[50, i].PutValue("");
                    Cells[52, i].PutValue("");

                    Cells[55, i].PutValue("");
                    Cells[57, i].PutValue("");

                    Cells[60, i].PutValue("");
                    Cells[62, i].PutValue("");
                }

                // The four descriptive columns are removed from a copy, so index 0 is the first
                // remaining amount column in the layouts below.
                DataTable dt_Copy = tbl5_new.Copy();
                if (dt_Copy.Columns.Contains("SBFinal")) { dt_Copy.Columns.Remove("SBFinal"); }
                if (dt_Copy.Columns.Contains("PAYCODE")) { dt_Copy.Columns.Remove("PAYCODE"); }
                if (dt_Copy.Columns.Contains("PAYDESC")) { dt_Copy.Columns.Remove("PAYDESC"); }
                if (dt_Copy.Columns.Contains("SORTING")) { dt_Copy.Columns.Remove("SORTING"); }
                dt_Copy.AcceptChanges();


                //Update table1.
                if (dt_Copy.Columns.Count > 0)
                {
                    // Each amount column gets its name in a header row and a FlexCel field tag two
                    // rows below it, such as <#TOTALLOW.OT;> for a column named OT. The tag's
                    // table name must be one of the data sources given to FlexCelReport.
                    Cells[29, 4].PutValue(dt_Copy.Columns[0].ColumnName);
                    Cells[31, 4].PutValue("<#TOTALLOW." + dt_Copy.Columns[0].ColumnName + ";>");
                    Cells[34, 4].PutValue(dt_Copy.Columns[0].ColumnName);
                    Cells[36, 4].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[0].ColumnName + ";>");
                    Cells[39, 4].PutValue(dt_Copy.Columns[0].ColumnName);
                    Cells[41, 4].PutValue("<#TOTDISB." + dt_Copy.Columns[0].ColumnName + ";>");

                    Cells[50, 4].PutValue(dt_Copy.Columns[0].ColumnName);
                    Cells[52, 4].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[0].ColumnName + ";>");
                    Cells[55, 4].PutValue(dt_Copy.Columns[0].ColumnName);
                    Cells[57, 4].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[0].ColumnName + ";>");
                    Cells[60, 4].PutValue(dt_Copy.Columns[0].ColumnName);
                    Cells[62, 4].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[0].ColumnName + ";>");


                    // The columns used depend on the number of amount columns. One column goes in
                    // column 4; two go in 4 and 9; three go in 4, 9 and 16.
                    if (dt_Copy.Columns.Count == 2 || dt_Copy.Columns.Count == 3)
                    {
                        Cells[29, 9].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[31, 9].PutValue("<#TOTALLOW." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[34, 9].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[36, 9].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[39, 9].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[41, 9].PutValue("<#TOTDISB." + dt_Copy.Columns[1].ColumnName + ";>");

                        Cells[50, 9].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[52, 9].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[55, 9].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[57, 9].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[60, 9].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[62, 9].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[1].ColumnName + ";>");

                        if (dt_Copy.Columns.Count == 3)
                        {
                            Cells[29, 16].PutValue(dt_Copy.Columns[2].ColumnName);
                            Cells[31, 16].PutValue("<#TOTALLOW." + dt_Copy.Columns[2].ColumnName + ";>");
                            Cells[34, 16].PutValue(dt_Copy.Columns[2].ColumnName);
                            Cells[36, 16].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[2].ColumnName + ";>");
                            Cells[39, 16].PutValue(dt_Copy.Columns[2].ColumnName);
                            Cells[41, 16].PutValue("<#TOTDISB." + dt_Copy.Columns[2].ColumnName + ";>");

                            Cells[50, 16].PutValue(dt_Copy.Columns[2].ColumnName);
                            Cells[52, 16].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[2].ColumnName + ";>");
                            Cells[55, 16].PutValue(dt_Copy.Columns[2].ColumnName);
                            Cells[57, 16].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[2].ColumnName + ";>");
                            Cells[60, 16].PutValue(dt_Copy.Columns[2].ColumnName);
                            Cells[62, 16].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[2].ColumnName + ";>");
                        }
                    }
                    else if (dt_Copy.Columns.Count == 4)
                    {
                        // Four amount columns are spread over columns 4, 8, 12 and 16.
                        Cells[29, 8].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[31, 8].PutValue("<#TOTALLOW." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[34, 8].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[36, 8].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[39, 8].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[41, 8].PutValue("<#TOTDISB." + dt_Copy.Columns[1].ColumnName + ";>");

                        Cells[29, 12].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[31, 12].PutValue("<#TOTALLOW." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[34, 12].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[36, 12].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[39, 12].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[41, 12].PutValue("<#TOTDISB." + dt_Copy.Columns[2].ColumnName + ";>");

                        Cells[29, 16].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[31, 16].PutValue("<#TOTALLOW." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[34, 16].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[36, 16].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[39, 16].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[41, 16].PutValue("<#TOTDISB." + dt_Copy.Columns[3].ColumnName + ";>");

                        Cells[50, 8].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[52, 8].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[55, 8].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[57, 8].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[60, 8].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[62, 8].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[1].ColumnName + ";>");

                        Cells[50, 12].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[52, 12].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[55, 12].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[57, 12].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[60, 12].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[62, 12].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[2].ColumnName + ";>");

                        Cells[50, 16].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[52, 16].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[55, 16].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[57, 16].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[60, 16].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[62, 16].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[3].ColumnName + ";>");
                    }
                    else if (dt_Copy.Columns.Count > 4)
                    {
                        // With five or more amount columns, the first five go in columns 4, 7, 8,
                        // 9 and 12, the sixth in 14 and the seventh in 16.
                        Cells[29, 7].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[31, 7].PutValue("<#TOTALLOW." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[34, 7].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[36, 7].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[39, 7].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[41, 7].PutValue("<#TOTDISB." + dt_Copy.Columns[1].ColumnName + ";>");

                        Cells[29, 8].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[31, 8].PutValue("<#TOTALLOW." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[34, 8].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[36, 8].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[39, 8].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[41, 8].PutValue("<#TOTDISB." + dt_Copy.Columns[2].ColumnName + ";>");

                        Cells[29, 9].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[31, 9].PutValue("<#TOTALLOW." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[34, 9].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[36, 9].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[39, 9].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[41, 9].PutValue("<#TOTDISB." + dt_Copy.Columns[3].ColumnName + ";>");

                        Cells[29, 12].PutValue(dt_Copy.Columns[4].ColumnName);
                        Cells[31, 12].PutValue("<#TOTALLOW." + dt_Copy.Columns[4].ColumnName + ";>");
                        Cells[34, 12].PutValue(dt_Copy.Columns[4].ColumnName);
                        Cells[36, 12].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[4].ColumnName + ";>");
                        Cells[39, 12].PutValue(dt_Copy.Columns[4].ColumnName);
                        Cells[41, 12].PutValue("<#TOTDISB." + dt_Copy.Columns[4].ColumnName + ";>");


                        Cells[50, 7].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[52, 7].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[55, 7].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[57, 7].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[1].ColumnName + ";>");
                        Cells[60, 7].PutValue(dt_Copy.Columns[1].ColumnName);
                        Cells[62, 7].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[1].ColumnName + ";>");

                        Cells[50, 8].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[52, 8].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[55, 8].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[57, 8].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[2].ColumnName + ";>");
                        Cells[60, 8].PutValue(dt_Copy.Columns[2].ColumnName);
                        Cells[62, 8].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[2].ColumnName + ";>");

                        Cells[50, 9].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[52, 9].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[55, 9].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[57, 9].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[3].ColumnName + ";>");
                        Cells[60, 9].PutValue(dt_Copy.Columns[3].ColumnName);
                        Cells[62, 9].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[3].ColumnName + ";>");

                        Cells[50, 12].PutValue(dt_Copy.Columns[4].ColumnName);
                        Cells[52, 12].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[4].ColumnName + ";>");
                        Cells[55, 12].PutValue(dt_Copy.Columns[4].ColumnName);
                        Cells[57, 12].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[4].ColumnName + ";>");
                        Cells[60, 12].PutValue(dt_Copy.Columns[4].ColumnName);
                        Cells[62, 12].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[4].ColumnName + ";>");

                        // Each further level applies only when that many columns exist, so lower
                        // counts stop before any indexes that do not exist.
                        if (dt_Copy.Columns.Count > 5)
                        {
                            Cells[29, 14].PutValue(dt_Copy.Columns[5].ColumnName);
                            Cells[31, 14].PutValue("<#TOTALLOW." + dt_Copy.Columns[5].ColumnName + ";>");
                            Cells[34, 14].PutValue(dt_Copy.Columns[5].ColumnName);
                            Cells[36, 14].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[5].ColumnName + ";>");
                            Cells[39, 14].PutValue(dt_Copy.Columns[5].ColumnName);
                            Cells[41, 14].PutValue("<#TOTDISB." + dt_Copy.Columns[5].ColumnName + ";>");

                            Cells[50, 14].PutValue(dt_Copy.Columns[5].ColumnName);
                            Cells[52, 14].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[5].ColumnName + ";>");
                            Cells[55, 14].PutValue(dt_Copy.Columns[5].ColumnName);
                            Cells[57, 14].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[5].ColumnName + ";>");
                            Cells[60, 14].PutValue(dt_Copy.Columns[5].ColumnName);
                            Cells[62, 14].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[5].ColumnName + ";>");

                            if (dt_Copy.Columns.Count > 6)
                            {
                                Cells[29, 16].PutValue(dt_Copy.Columns[6].ColumnName);
                                Cells[31, 16].PutValue("<#TOTALLOW." + dt_Copy.Columns[6].ColumnName + ";>");
                                Cells[34, 16].PutValue(dt_Copy.Columns[6].ColumnName);
                                Cells[36, 16].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[6].ColumnName + ";>");
                                Cells[39, 16].PutValue(dt_Copy.Columns[6].ColumnName);
                                Cells[41, 16].PutValue("<#TOTDISB." + dt_Copy.Columns[6].ColumnName + ";>");

                                Cells[50, 16].PutValue(dt_Copy.Columns[6].ColumnName);
                                Cells[52, 16].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[6].ColumnName + ";>");
                                Cells[55, 16].PutValue(dt_Copy.Columns[6].ColumnName);
                                Cells[57, 16].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[6].ColumnName + ";>");
                                Cells[60, 16].PutValue(dt_Copy.Columns[6].ColumnName);
                                Cells[62, 16].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[6].ColumnName + ";>");

                                if (dt_Copy.Columns.Count > 7)
                                {
                                    // From the eighth amount column onward, column i goes in
                                    // spreadsheet column i + 10. With nine columns, for example,
                                    // the layout is 4, 7, 8, 9, 12, 14, 16, 17 and 18. Columns
                                    // past 25 are cleared on the next run only if the sheet's
                                    // MaxColumn reaches them.
                                    for (int i = 7; i <= dt_Copy.Columns.Count - 1; i++)
                                    {
                                        Cells[29, i + 10].PutValue(dt_Copy.Columns[i].ColumnName);
                                        Cells[31, i + 10].PutValue("<#TOTALLOW." + dt_Copy.Columns[i].ColumnName + ";>");

                                        Cells[34, i + 10].PutValue(dt_Copy.Columns[i].ColumnName);
                                        Cells[36, i + 10].PutValue("<#TOTDEDUCT." + dt_Copy.Columns[i].ColumnName + ";>");

                                        Cells[39, i + 10].PutValue(dt_Copy.Columns[i].ColumnName);
                                        Cells[41, i + 10].PutValue("<#TOTDISB." + dt_Copy.Columns[i].ColumnName + ";>");

                                        Cells[50, i + 10].PutValue(dt_Copy.Columns[i].ColumnName);
                                        Cells[52, i + 10].PutValue("<#GRANDTOTALLOW." + dt_Copy.Columns[i].ColumnName + ";>");

                                        Cells[55, i + 10].PutValue(dt_Copy.Columns[i].ColumnName);
                                        Cells[57, i + 10].PutValue("<#GRANDTOTDEDUCT." + dt_Copy.Columns[i].ColumnName + ";>");

                                        Cells[60, i + 10].PutValue(dt_Copy.Columns[i].ColumnName);
                                        Cells[62, i + 10].PutValue("<#GRANDTOTDISB." + dt_Copy.Columns[i].ColumnName + ";>");
                                    }
                                }
                            }
                        }
                    }

                }



                // Saves the edited template back over the same path; CreateReport then opens that
                // file while it still holds the lock.
                werkboek.Save(MapPath(filename));

            }
            else
            {
                // CreateReport matches this message text to show a "No data generated" warning.
                throw new Exception("No data generated.");
            }

            // Always true here, because a false result has already thrown above.
            return blnRet;
        }


        /// <summary>
        /// Turns the cycle checkboxes into the fields that openPayrollComputaion and CreateReport
        /// read: strCycle, strMonth and strPeriod. It relies on the fresh page instance starting
        /// both strings empty, since they are only appended to here.
        /// </summary>
        protected void GetPageValue()
        {

            string sValue = "";
            // Each selected value is followed by "','", so selecting A and B builds A','B','
            // before the trim below.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    sValue = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += sValue;
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    sValue = ckbCycle2.Items[i].Value.ToString() + "','";
                    strCycle += sValue;
                }
            }

            // Removes the trailing "','" (three characters). A single cycle "E" gives "E','",
            // whose length 4 is over 3, so it becomes "E"; with nothing selected the string stays
            // empty.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }

            // Full Month replaces whatever was built with a fixed list of cycle codes, whatever
            // state the checkboxes are in.
            if (ckbFullMonth.Checked)
                strCycle = "E','M','S','B','1','2','3','4','5";

            // Builds the display text from the item labels, joined with "/", for example
            // "1st/2nd/"; the trailing slash is removed below.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }


            // A length of at least 2 means one or more labels plus a slash were added, so the last
            // character is the slash.
            if (strMonth.Length > 1)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }

            if (ckbFullMonth.Checked)
                strMonth = "Full Month";

            // Concatenates year and month as strings; GetMonthAndYear reads the first four
            // characters as the year and the last two as the month.
            strPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
        }

        /// <summary>
        /// Returns a fixed, application-relative template path, which callers resolve with MapPath.
        /// </summary>
        private string GetGenerateFileName()
        {
            string fileName = "";
            fileName = "../upload/reportflex/PayrollComputationReport.xls";
            return fileName;
        }

        private string GetMonthAndYear()
        {
            // Expects a period such as "202403", which gives "MARCH 2024". A one-digit month like
            // "20243" yields "43", which falls to the default case and returns " 2024".
            string year = strPeriod.Substring(0, 4);
            string month = strPeriod.Substring(strPeriod.Length - 2);
            int iMonth = int.Parse(month);

            switch (iMonth)
            {
                case 1:
                    month = "JANUARY";
                    break;
                case 2:
                    month = "FEBRUARY ";
                    break;
                case 3:
                    month = "MARCH";
                    break;
                case 4:
                    month = "APRIL";
                    break;
                case 5:
                    month = "MAY";
                    break;
                case 6:
                    month = "JUNE";
                    break;
                case 7:
                    month = "JULY";
                    break;
                case 8:
                    month = "AUGUST";
                    break;
                case 9:
                    month = "SEPTEMBER";
                    break;
                case 10:
                    month = "OCTOBER";
                    break;
                case 11:
                    month = "NOVEMBER";
                    break;
                case 12:
                    month = "DECEMBER";
                    break;
                default:
                    month = "";
                    break;
            }

            // An unmatched month gives an empty name, so the result starts with a space.
            return month + " " + year;
        }

        /// <summary>
        /// Method to get company name from database based on the session's company code.
        /// </summary>
        protected string GetCompanyName()
        {
            // Looks up the name for the session's company code, uppercased, through the company
            // service using the access token from Page_Load.
            companyBAL = new CompanyService.CompanyBALClient();
            companyObj = new Company();
            companyObj.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(companyObj,  accesstoken);
        }
        #endregion

}
}
