/*
 * Builds an overtime analysis workbook for a chosen period range, department set and report type,
 * and streams it to the browser as a download. On first load the page fills the department
 * multi-select and both period lists. The export button runs ExportReport, which calls
 * CreateReport to open an Excel template, fill it from LoadData's dataset and set header values,
 * then writes the result to the response. The report type picks the template, stored procedure and
 * download name through three matching lookups: "OPA" selects the payment variant and any other
 * value the hours variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using FlexCel.Report;
using System.Data.OleDb;
using System.Data.SqlClient;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using System.Drawing;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class OvertimeAnalysisReport : EPayrollBasePage
    {
        /// <summary>
        /// Output choice for ExportReport: Excel is saved as a binary .xls, and PDF is rendered
        /// sheet by sheet through FlexCel's PDF exporter.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #region Variable
        /// <summary>
        /// Page fields do not survive postbacks, so this is reloaded on every request in Page_Load;
        /// the department lookup and GetCompanyName both pass it to their service calls.
        /// </summary>
        AccessToken accesstoken;
        Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient CodeBAL;
        Cycle cycle;
        Lorrerex.eSolution.ePayroll.BO.Department Department;
        ReportUtility ReportUtil;
        Query query;
        #endregion

        #region Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // Must run before BindDDL and before any export handler, because those service calls
            // read this field.
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                // Lists are filled only on the first request; on postbacks the selections come
                // back from view state, and rebinding here would reset the user's choices.
                BindDDL();
            }
        }

        private void BindDDL()
        {
            BindDepartment();

            BindDDLPeriod(ddlPeriodFrom);
            BindDDLPeriod(ddlPeriodTo);
        }

        private void BindDepartment()
        {
            CodeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            Lorrerex.eSolution.ePayroll.BO.Code o = new Lorrerex.eSolution.ePayroll.BO.Code();
            o.IsActive = -1;
            o.Category.Code = "DEP";
            mtsddlDepartment.TextFieldName = "Desc";
            mtsddlDepartment.ValueFieldName = "Code";
            mtsddlDepartment.ClickOnCheckAll(false);
            DataView dv = new System.Data.DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(o, accesstoken).Tables[0]);
            // "DESC" is the name of the description column, not a sort direction, so departments
            // are listed by description in ascending order.
            dv.Sort = "DESC";
            mtsddlDepartment.DataBind(dv.ToTable());
        }

        protected void BindDDLPeriod(DropDownList ddl)
        {
            string Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            OpenDB();
            PeriodAdapter objPeriod = new PeriodAdapter();
            // Loads the periods of the session year into the "Period" table of DbConn's dataset;
            // if this fails, the list stays empty.
            bool booleanflag = objPeriod.OpenTablePastPeriodProfile(ref DbConn, false, Convert.ToInt32(LoginSession.Year).ToString().Trim(), LoginSession.Year, "Period");
            if (!booleanflag)
                return;
            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                // Only Value is set, and a ListItem with no text shows its value, so each entry
                // displays the period code itself.
                ListItem li = new ListItem();
                li.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(li);
            }
            ddl.SelectedValue = Period;
            CloseDB();
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region Report
        private void ExportReport(ReportFormat reportFormat)
        {
            // CreateReport returns null whenever it has already shown a message, and in that case
            // nothing is written to the response.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string GenerateFileName = GetGenerateFileName(ddlReportType.SelectedValue);
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    TPaperSize pageSize = TPaperSize.A4;
                                    xls.AutofitRow(xls.RowCount, true, 1.0F);
                                    pdf.PageSize = new TPaperDimensions(pageSize);
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    // BeginExport, ExportSheet and EndExport must run in this
                                    // order to produce one complete PDF in the memory stream; the
                                    // position is then reset so the length and bytes are read from
                                    // the start.
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    ms.Position = 0;
                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + GetFileName(ddlReportType.SelectedValue) + ".pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    // Response.End stops the rest of the page from running after
                                    // the flush, so no page markup is appended to the downloaded
                                    // file.
                                    Response.End();
                                }
                                break;
                            }
                        case ReportFormat.Excel:
                            {
                                // Row heights are autofitted across the whole workbook before it
                                // is saved as binary .xls into the memory stream.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(ms, FlexCel.Core.TFileFormats.Xls);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + GetFileName(ddlReportType.SelectedValue) + ".xls");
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

        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string TemplateName = GetGenerateFileName(ddlReportType.SelectedValue);
                if (!string.IsNullOrEmpty(TemplateName))
                {
                    DataSet opsdatasetObj = new DataSet();
                    // LoadData throws when the procedure fails or returns no rows, so those cases
                    // end in the catch below rather than at the null check.
                    opsdatasetObj = LoadData();

                    xls.Open(Page.MapPath(TemplateName));
                    using (FlexCelReport rpt = new FlexCelReport())
                    {
                        if (opsdatasetObj != null)
                        {
                            // Adding the whole dataset gives the template the "OT" table filled by
                            // openOvertimeAnalysis, alongside the CompanyName, Title and Years
                            // values.
                            rpt.AddTable(opsdatasetObj);
                            rpt.SetValue("CompanyName", GetCompanyName());
                            rpt.SetValue("Title", ddlReportType.SelectedItem.Text);
                            rpt.SetValue("Years", Convert.ToInt32(LoginSession.Year).ToString().Trim());
                            rpt.Run(xls);
                            return xls;
                        }

                        return null;
                    }
                }

                MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!", false, null);

                return null;
            }
            catch (Exception ex)
            {
                // Errors are told apart by message text, not by type. LoadData rethrows with the
                // original message, so the "No data generated." thrown in openOvertimeAnalysis
                // reaches the second branch. Every branch shows a message and returns null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else if (ex.Message.IndexOf("No data generated") >= 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No data generated", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                    return null;
                }
            }
        }

        private DataSet LoadData()
        {
            try
            {
                // The finally block closes DbConn even when the procedure fails; the filled
                // dataset stays readable after closing and is returned.
                OpenDB();
                openOvertimeAnalysis(ref DbConn, false, "OT");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseDB();
            }
            return DbConn.dbDataSet;
        }

        private bool openOvertimeAnalysis(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            string whideWageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // Turns the session wage-hiding flag into an extra filter clause for the procedure:
            // "Y" matches only a blank employee number, "Q" excludes employees matched by the
            // session WQUERY condition, "N" adds nothing, and any other value is passed on
            // unchanged.
            if (whideWageQuery == "Y")
                whideWageQuery = " and EMPLOYEE.EMP_NO='' ";
            else if (whideWageQuery == "Q")
                whideWageQuery = " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            else if (whideWageQuery == "N")
                whideWageQuery = "";

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add("@PERIODFROM", ddlPeriodFrom.SelectedValue);
            parameter.Add("@PERIODTO", ddlPeriodTo.SelectedValue);
            // The multi-select value is a comma-joined list; quotes are doubled and each comma
            // becomes "','", so "A,B" turns into "A','B", the inner part of a quoted list.
            parameter.Add("@DEPARTMENT", mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','"));
            parameter.Add("@ENCRYPT", EPayrollSession.IsEncrypt);
            parameter.Add("@XQUERY", ReportEngine.XQuery());
            parameter.Add("@UQUERY", ReportEngine.UQuery());
            parameter.Add("@HIDEWAGE", whideWageQuery);
            bool blnOK = DbConn.ExecuteStoredProcedure(GetSPName(ddlReportType.SelectedValue), sTableName, parameter);
            if (!blnOK)
                throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, GetSPName(ddlReportType.SelectedValue)));
            DataTable dt = DbConn.dbDataSet.Tables[sTableName];
            // A missing or empty result table is raised as an error, so CreateReport shows "No
            // data generated" instead of producing an empty workbook.
            if (dt == null || !(dt.Rows.Count > 0))
                throw new Exception("No data generated.");
            return blnOK;
        }

        /// <summary>
        /// Maps "OPA" to the payment template and every other type to the hours template; GetSPName
        /// and GetFileName follow the same rule and must stay in step with it.
        /// </summary>
        private string GetGenerateFileName(string type)
        {
            if (type == "OPA")
                return "../upload/reportflex/OvertimePaymentAnalysisReport.xls";
            else
                return "../upload/reportflex/OvertimeHoursAnalysisReport.xls";
        }

        private string GetSPName(string type)
        {
            if (type == "OPA")
                return "SP_Get_OvertimePaymentAnalysisReport";
            else
                return "SP_Get_OvertimeHoursAnalysisReport";
        }

        private string GetFileName(string type)
        {
            if (type == "OPA")
                return "OvertimePaymentAnalysisReport";
            else
                return "OvertimeHoursAnalysisReport";
        }

        private string GetMonthAndYear()
        {
            // Joins year and month, then takes the first four characters as the year and the last
            // two as the month. A joined value ending in "07" gives JULY, and a month outside 1 to
            // 12 leaves only a space before the year.
            string str = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
            string year = str.Substring(0, 4);
            string month = str.Substring(str.Length - 2);
            int number;
            number = int.Parse(month);

            switch (number)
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

            return month + " " + year;
        }

        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient CompanyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Company o = new Company();
            // The session company code is uppercased before the lookup, and the returned name
            // fills the CompanyName report value.
            o.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return CompanyBAL.LoadNamebyCode(o, accesstoken);
        }
        #endregion

    }
}
