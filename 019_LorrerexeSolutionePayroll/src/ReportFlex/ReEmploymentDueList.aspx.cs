/*
 * Produces a re-employment due or completion list as an xlsx download, chosen by the rdoType radio
 * list ("D" for due, "C" for completion). Every request loads the access tokens and query strings,
 * and sets the hideCalendar flag from the session's access table. The first request also fills six
 * code multi-selects from one code-service call and defaults the date box to today. On the Excel
 * click, btnExcel_Click sends the date and report type, with the combined query, to the employee
 * service and names the first table "Result". GenerateFile then picks the template by type, fills
 * it with FlexCel, saves it as xlsx and writes it to the response with the download cookie.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.IO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.Configuration;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class ReEmploymentDueList : EPayrollBasePage
    {
        private User user = new User();
        private Query query = new Query();
        private Cycle cycle = new Cycle();
        private Code code = new Code();
        /// <summary>
        /// Both tokens are set at the start of every Page_Load, so BindDDL and the click handlers,
        /// which run after it, can use them.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokenDB;
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        /// <summary>
        /// Assigned only on the first request, so on postbacks it stays null.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Period periodObj;
        private Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil;
        private Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL;
        /// <summary>
        /// A new service client is created with each page instance, which means one per request.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
       
        protected void Page_Load(object sender, EventArgs e)
        {        
            // Tokens and queries are set before the postback check, because click handlers run
            // after Page_Load on postbacks and need them.
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery();
            if (!Page.IsPostBack)
            {
                periodObj = new Lorrerex.eSolution.ePayroll.BO.Period();
                periodObj.Value = LoginSession.Period;
             
                BindDDL();
               
                // The date text uses the server culture's short format, the same culture that
                // Convert.ToDateTime later parses it with.
                txtFromDate.Text = DateTime.Now.ToShortDateString();
                // The readonly attribute blocks typing in the browser. Unlike the ReadOnly
                // property, it still lets the posted value reach the server.
                txtFromDate.Attributes.Add("readonly", "readonly");
                txtToDate.Text = "";
                // A hidden box is not rendered, so only the from date takes part in this report.
                txtToDate.Visible = false;
            }
            // Runs on postbacks too, because the hidden calendar flag is reset on every request.
            UserAccess();
        }

        protected void BindDDL()
        {
            DataTable dt = new DataTable();
            Code tmpCode = new Code();
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            // The six category codes are joined by quote-comma-quote, the same form GetPageValue
            // builds for IN lists, so one call returns rows for all six categories.
            tmpCode.Category.Code = "DEP','CST','DIV','SEC','CAT','OCU";
            // Each bind below filters this one table by its own CATEGORY value.
            dt = codeBAL.LoadAllCodeByCategoryIn(tmpCode, accesstoken).Tables[0];
            LoadCodeAndBindDropDown(dt, mtsddlDepartment, "DEP");
            LoadCodeAndBindDropDown(dt, mtsddlCostCentre, "CST");
            LoadCodeAndBindDropDown(dt, mtsddlDivision, "DIV");
            LoadCodeAndBindDropDown(dt, mtsddlSection, "SEC");
            LoadCodeAndBindDropDown(dt, mtsddlCategory, "CAT");
            LoadCodeAndBindDropDown(dt, mtsddlOccupation, "OCU");
        }

        private void LoadCodeAndBindDropDown(DataTable dt, Lorrerex.eSolution.ePayroll.MultiSelectDropDownList ddl, string CodeType)
        {
            // Matching trims and upper-cases CATEGORY, so " dep" and "DEP" match alike.
            EnumerableRowCollection<DataRow> query = from myRow in dt.AsEnumerable()
                                                     where myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType
                                                     select myRow;

            // CopyToDataTable throws on an empty sequence. This check means a category with no
            // rows leaves its dropdown unbound.
            if (query != null && query.Count() > 0)
            {
                DataTable dtList = query.CopyToDataTable();

                if (dtList.Rows.Count > 0)
                {
                    // Only the default view is sorted, by the second column ascending. The rows
                    // themselves stay in source order.
                    dtList.DefaultView.Sort = dtList.Columns[1].ColumnName + " ASC";
                    if (CodeType == "CAT" || CodeType == "CLS")
                    {
                        //To delete 'NONE' DataRow from the DataTable, because they don't want to view.
                        for (int index = dtList.Rows.Count - 1; index >= 0; index--)
                        {
                            // Walking from the last index down keeps the indexes still to be
                            // visited valid while rows are deleted.
                            DataRow dr = dtList.Rows[index];
                            if (dr["CODE"].ToString().Trim().ToUpper() == "NONE")
                                dr.Delete();
                        }
                    }
                    // The bracketed DESC name is passed as the text field, and CODE as the value.
                    ddl.TextFieldName = "[DESC]";
                    ddl.ValueFieldName = "CODE";
                    ddl.DataBind(dtList);
                }
            }
        }

        /// <summary>
        /// Returns the period six months before a "yyyyMM" string, in the same form. Month 03 of
        /// year Y gives Y-1 followed by "09", and month 12 gives the same year followed by "06". A
        /// month outside 1 to 12 yields an empty string. A string shorter than six characters makes
        /// Substring throw.
        /// </summary>
        private string getPeriodFrom(string word)
        {
            string nPeriodFrom = string.Empty;
            int nPeriodYear = Lorrerex.eSolution.Class.Extensions.ToInt(word.Substring(0, 4));
            int nPeriodMth = Lorrerex.eSolution.Class.Extensions.ToInt(word.Substring(4, 2));

            if (nPeriodMth <= 6)
            {
                if (nPeriodMth == 6) nPeriodFrom = (nPeriodYear - 1).ToString().Trim() + "12";
                else if (nPeriodMth == 5) nPeriodFrom = (nPeriodYear - 1).ToString().Trim() + "11";
                else if (nPeriodMth == 4) nPeriodFrom = (nPeriodYear - 1).ToString().Trim() + "10";
                else if (nPeriodMth == 3) nPeriodFrom = (nPeriodYear - 1).ToString().Trim() + "09";
                else if (nPeriodMth == 2) nPeriodFrom = (nPeriodYear - 1).ToString().Trim() + "08";
                else if (nPeriodMth == 1) nPeriodFrom = (nPeriodYear - 1).ToString().Trim() + "07";
            }
            else
            {
                if (nPeriodMth == 12) nPeriodFrom = nPeriodYear.ToString() + "06";
                else if (nPeriodMth == 11) nPeriodFrom = nPeriodYear.ToString() + "05";
                else if (nPeriodMth == 10) nPeriodFrom = nPeriodYear.ToString() + "04";
                else if (nPeriodMth == 9) nPeriodFrom = nPeriodYear.ToString() + "03";
                else if (nPeriodMth == 8) nPeriodFrom = nPeriodYear.ToString() + "02";
                else if (nPeriodMth == 7) nPeriodFrom = nPeriodYear.ToString() + "01";
            }
            return nPeriodFrom;
        }

        /// <summary>
        /// Blank multi-selects are first set to check-all. Each comma list then becomes a quoted IN
        /// list body with embedded quotes doubled, so "A,B" gives "A','B". Each call stores the
        /// results in a new ReportUtility.
        /// </summary>
        private void GetPageValue()
        {       
            reportUtil = new ReportUtility();

            if (string.IsNullOrEmpty(mtsddlDepartment.Value))
                mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCostCentre.Value))
                mtsddlCostCentre.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlDivision.Value))
                mtsddlDivision.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlSection.Value))
                mtsddlSection.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value))
                mtsddlCategory.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlOccupation.Value))
                mtsddlOccupation.ClickOnCheckAll(true);

            reportUtil.DEPFROMTO = mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.CSTFROMTO = mtsddlCostCentre.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.DIVFROMTO = mtsddlDivision.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.SECFROMTO = mtsddlSection.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.CATFROMTO = mtsddlCategory.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.OCUFROMTO = mtsddlOccupation.Value.Replace("'", "''").Replace(",", "','");
        }

        private string GetFileName()
        {
           
                // Only "C" selects the completion template. "D", or any other value including no
                // selection, uses the due list template.
                if (rdoType.SelectedValue == "C") return "../upload/reportflex/ReEmploymentCompletionList.xls";
                else return "../upload/reportflex/ReEmploymentDueList.xls";
        }

        private string GetMonthAndYear()
        {
            // A blank date is defaulted to today and written back to the box, so later reads of
            // the box see the same value.
            if (txtFromDate.Text == string.Empty)
                txtFromDate.Text = DateTime.Now.ToShortDateString();
            string year = Convert.ToDateTime(txtFromDate.Text).Year.ToString();
            string month= Convert.ToDateTime(txtFromDate.Text).Month.ToString().PadLeft(2, '0');
            // The padded month string is parsed back to a number for the switch. DateTime.Month is
            // always 1 to 12, so one named case applies.
            int intMonth = int.Parse(month);
            switch (intMonth)
            {
                case 1: { month = "JANUARY";
                } break;

                case 2:
                    {
                        month = "FEBRUARY ";
                    }
                    break;

                case 3:
                    {
                        month = "MARCH";
                    }
                    break;

                case 4:
                    {
                        month = "APRIL";
                    }
                    break;

                case 5:
                    {
                        month = "MAY";
                    }
                    break;

                case 6:
                    {
                        month = "JUNE";
                    }
                    break;

                case 7:
                    {
                        month = "JULY";
                    }
                    break;

                case 8:
                    {
                        month = "AUGUST";
                    }
                    break;

                case 9:
                    {
                        month = "SEPTEMBER";
                    }
                    break;

                case 10:
                    {
                        month = "OCTOBER";
                    }
                    break;

                case 11:
                    {
                        month = "NOVEMBER";
                    }
                    break;

                case 12:
                    {
                        month = "DECEMBER";
                    }
                    break;
                default: month = ""; break;
                   
            }


            // The result is the upper-case month name, a space and the year, so month 3 of year Y
            // gives "MARCH Y".
            return month + " " +year;
            
        }
        /// <summary>
        /// Counts calendar months between the two dates, ignoring days and order. Year Y month 5
        /// against year Y+2 month 3 gives 12*(-2)+5-3 = -22, returned as 22.
        /// </summary>
        public int GetMonthDifference(DateTime startDate, DateTime endDate)
        {
            int monthsApart = 12 * (startDate.Year - endDate.Year) + startDate.Month - endDate.Month;
            return Math.Abs(monthsApart);
        }

        

        /// <summary>
        /// Age in years, rounded to two decimals, from the months since dob, with the current month
        /// counted as begun. Both branches reduce to (diff + 1) / 12. Diff 22 gives years 1 and
        /// months 11, so (12+11)/12 = 1.92. Diff 23 takes the 11 branch, giving years 2 and months
        /// 0, so 2.00.
        /// </summary>
        public double GetAgeLORREVEX(DateTime dob)
        {
            var today = DateTime.Today;
            double years, months;

            var diff = GetMonthDifference(dob, today);
            var monthDiff = diff % 12;
            if (monthDiff == 11)
            {
                years = (diff / 12) + 1;
                months = 0;
            }
            else
            {
                // diff / 12 is integer division done before the assignment to double, so whole
                // years carry no fraction.
                years = diff / 12;
                months = diff % 12 + 1;
            }
            var decimalAge = (years * 12 + months) / 12;
            return Math.Round(decimalAge, 2);
        }

       
    



        private void GenerateFile(DataSet dsResult, ReportFormat reportFormat)
        {
            try
            {
                XlsFile pXlsFile = new XlsFile(true);
                string strFile = GetFileName();

                StringBuilder sb = new StringBuilder();
                string empno = "general";

                if (Session["LoginToken"] != null)
                {
                    empno = ((LoginToken)Session["LoginToken"]).EmpNo;
                }

                using (FlexCelReport reporter = new FlexCelReport())
                {
                    // The template is opened and the tables are registered only when a dataset is
                    // supplied.
                    if (dsResult != null)
                    {

                        pXlsFile.Open(this.MapPath(strFile));
                        reporter.AddTable(dsResult);
                    }


                    // The company name is loaded from the company service on each export, using
                    // the session company code.
                    reporter.SetValue("CompanyName", new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient().LoadNamebyCode(new Company { Code = EPayrollSession.SCompanyCode }, accesstoken));

                    // The title follows the report type: "D" gives the due list title and anything
                    // else the completion title. Each ends with the month and year from
                    // GetMonthAndYear.
                    if (rdoType.SelectedValue == "D") reporter.SetValue("Title", "RE-EMPLOYMENT DUE LIST REPORT AS AT " + GetMonthAndYear());
                    else reporter.SetValue("Title", "RE-EMPLOYMENT COMPLETION LIST REPORT AS AT " + GetMonthAndYear());

                    reporter.SetValue("UserId", EPayrollSession.sUserId);
                    reporter.SetValue("Month", LoginSession.Cycle);
                    // Day, month, year and time come from the server clock at generation time,
                    // separate from the date chosen on the page.
                    reporter.SetValue("Days", DateTime.Now.Day.ToString());
                    reporter.SetValue("Months", DateTime.Now.Month.ToString());
                    reporter.SetValue("Years", DateTime.Now.Year.ToString());
                    reporter.SetValue("Time", DateTime.Now.ToLongTimeString());
                    // The query selection falls back to "ALL" when no query code is set.
                    reporter.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");

                    reporter.Run(pXlsFile);

                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Row heights are autofitted across the whole workbook after the report
                        // has filled it.
                        pXlsFile.AutofitRowsOnWorkbook(true, true, Int32.Parse("1"));
                        // Saving as Xlsx writes the filled xls template in xlsx format, matching
                        // the .xlsx file names in the headers.
                        pXlsFile.Save(stream, TFileFormats.Xlsx);
                        stream.Position = 0;
                        Response.Clear();
                        //work around to maitain the ajax blockUI
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        if (rdoType.SelectedValue == "D") Response.AddHeader("Content-Disposition", "attachment; filename=ReEmploymentDueList.xlsx");
                        else Response.AddHeader("Content-Disposition", "attachment; filename=ReEmploymentCompletionList.xlsx");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        // CompleteRequest skips the remaining pipeline events after the flush,
                        // without the thread abort that Response.End raises.
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtFromDate.Text == string.Empty)
                    txtFromDate.Text = DateTime.Now.ToShortDateString();
                List<string> searchCriterias = new List<string>();
                // The service receives the date as yyyy-MM-dd first and the report type second.
                searchCriterias.Add(Convert.ToDateTime(txtFromDate.Text).ToString("yyyy-MM-dd"));
                searchCriterias.Add(rdoType.SelectedValue);
                DataSet dsResult = new DataSet();
                dsResult = employeeBAL.GetLorrevexReEmploymentDueListReport(searchCriterias,
                                                                       GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()), GetAccessToken());
                // FlexCel binds data to template ranges by table name, so the first table is given
                // the name Result.
                dsResult.Tables[0].TableName = "Result";
                GenerateFile(dsResult, ReportFormat.Excel);
            }
            catch (Exception ex)
            {
                // Only the message is kept when the failure is rethrown.
                throw new Exception(ex.Message);
            }
        }

        private void UserAccess()
        {
            DataTable dtUserAccess = null;
            // The flag starts blank on each request. It becomes "T" only when the access row for
            // node 18039 exists and its ALLOW_EDIT is not "T". Without a session token or a
            // matching row it stays blank.
            hideCalendar.Value = "";
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUserAccess = new DataView(dtUserAccess);

                dvUserAccess.RowFilter = "NODE_ID = '18039'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() != "T")
                    {
                        hideCalendar.Value = "T";
                    }
                }
            }
        }

        public enum ReportFormat
        {
            Excel = 1, PDF = 2
        }

    }
}
