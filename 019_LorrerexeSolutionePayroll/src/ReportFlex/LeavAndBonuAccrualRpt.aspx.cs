/*
 * Serves a page that builds a leave and bonus accrual workbook for the login period, filtered by
 * department, cost centre and employee multi-select lists. Page_Load binds the three lists on the
 * first request only. The generate button runs ExportReport, which clears empty lists and calls
 * CreateReport. CreateReport picks a template by the session's customisation setting and fetches
 * data through BindLeaveAccrualData from the leave cost service. It then fills header values
 * derived from the login session and lets FlexCel merge the DataSet. The finished workbook is
 * streamed as a download and the response ends.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web.UI.HtmlControls;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class LeavAndBonuAccrualRpt : EPayrollBasePage
    {      
        #region events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DropdownListDataBind();
                empddlDatabinding();
         
            }
        }
        /// <summary>
        /// Adds each non-empty filter to the user query with AND. For example, departments D1,D2
        /// and no other filter give the user query plus " AND  EMPLOYEE.DEPARTMENT_CODE IN
        /// ('D1','D2')". The period sent to the service carries both the login period value and its
        /// cycle.
        /// </summary>
        private DataSet BindLeaveAccrualData()
        {
            Lorrerex.eSolution.ePayroll.LeaveCostService.LeaveCostBALClient client = new Lorrerex.eSolution.ePayroll.LeaveCostService.LeaveCostBALClient();
            Period tempPeriod = new Period();
            tempPeriod.Value = Lorrerex.WebUtil.LoginSession.Period;
            tempPeriod.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;

            string sEmp = "";
            string sDep = "";
            string sCostCentre = "";

            // An empty list is switched to check-all first, so only a real subset produces a
            // filter; a value of ALL leaves its filter string empty.
            if (mtsddlDepartment.Value.Trim() == "") mtsddlDepartment.ClickOnCheckAll(true);
            if (mtsddlEmployee.Value.Trim() == "") mtsddlEmployee.ClickOnCheckAll(true);
            if (mtsddlCostCentre.Value.Trim() == "") mtsddlCostCentre.ClickOnCheckAll(true);
            // Single quotes are doubled before commas become ',', so a selection "E1,E2" becomes
            // the list ('E1','E2').
            if(mtsddlEmployee.Value != "" && mtsddlEmployee.Value != "ALL") sEmp = " EMPLOYEE.EMP_NO IN ('" + mtsddlEmployee.Value.Replace("'", "''").Replace(",", "','") + "')";

            if (mtsddlDepartment.Value != "" && mtsddlDepartment.Value != "ALL") sDep = " EMPLOYEE.DEPARTMENT_CODE IN ('" + mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','") + "')";

            if (mtsddlCostCentre.Value != "" && mtsddlCostCentre.Value != "ALL") sCostCentre = " EMPLOYEE.COST_CENTRE_CODE IN ('" + mtsddlCostCentre.Value.Replace("'", "''").Replace(",", "','") + "')";

            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokenDB = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.BO.Query query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query.XQuery = EMSGlobal.UserQuery();
            // Each clause is appended only when set, so with every list at ALL the query is the
            // user query alone.
            if (sDep != "") query.XQuery += " AND " + sDep;
            if (sCostCentre != "") query.XQuery += " AND " + sCostCentre;
            if (sEmp != "") query.XQuery += " AND " + sEmp;

            // The service receives this fixed CustomKey on the database token together with the
            // query and period.
            accesstokenDB.CustomKey = "MELRETRA";

            DataSet results;
            results = client.ProcessLeaveAndBonusAccrualReport(query, tempPeriod, accesstokenDB);

            return results;

        }
        /// <summary>
        /// Uses one Code object and one client for two loads: category DEP for departments, then
        /// CST for cost centres, changing only Category.Code in between. A category with no rows
        /// leaves its list unbound.
        /// </summary>
        private void DropdownListDataBind()
        {
            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            code.IsActive = 1;
            code.Category.Code = "DEP";

            Lorrerex.eSolution.ePayroll.BO.AccessToken tempAccessToken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient client = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable tblResult = new DataTable();
            tblResult = client.LoadCodeandDescriptionbyCategoryandIsActive(code, tempAccessToken).Tables[0];

            if (tblResult.Rows.Count > 0)
            {
                DataColumn Datacol = tblResult.Columns.Add("DESC_CODE");
                // Example: description Finance with code F01 gives "Finance [F01]", taking column
                // 0 as code and column 1 as description.
                Datacol.Expression = tblResult.Columns[1].ColumnName + "+' ['+" + tblResult.Columns[0].ColumnName + "+']'";
                tblResult.DefaultView.Sort = tblResult.Columns[1].ColumnName + " ASC";

                mtsddlDepartment.TextFieldName = "Desc";
                mtsddlDepartment.ValueFieldName = "Code";
                mtsddlDepartment.ClickOnCheckAll(false);
                mtsddlDepartment.DataBind(tblResult);
            }

            // Reusing the same Code object keeps IsActive at 1, so the cost centre list also holds
            // only active codes.
            code.Category.Code = "CST";
            tblResult = client.LoadCodeandDescriptionbyCategoryandIsActive(code, tempAccessToken).Tables[0];

            if (tblResult.Rows.Count > 0)
            {
                DataColumn Datacol = tblResult.Columns.Add("DESC_CODE");
                Datacol.Expression = tblResult.Columns[1].ColumnName + "+' ['+" + tblResult.Columns[0].ColumnName + "+']'";
                tblResult.DefaultView.Sort = tblResult.Columns[1].ColumnName + " ASC";

                mtsddlCostCentre.TextFieldName = "Desc";
                mtsddlCostCentre.ValueFieldName = "Code";
                mtsddlCostCentre.ClickOnCheckAll(false);
                mtsddlCostCentre.DataBind(tblResult);
            }
        }
        /// <summary>
        /// Binds the employees that the session's UQuery and XQuery allow for the login period,
        /// with a Show column such as "E001 - N" joining code and name.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal ems = new EMSGlobal();
            Lorrerex.eSolution.ePayroll.BO.AccessToken tempAccessToken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.BO.Period tempPeriod = new Lorrerex.eSolution.ePayroll.BO.Period();
            tempPeriod.Value = Lorrerex.WebUtil.LoginSession.Period;
            Lorrerex.eSolution.ePayroll.BO.Query tempQuery = new Lorrerex.eSolution.ePayroll.BO.Query();
            tempQuery.UQuery = ems.EmsGlobalQuery();
            tempQuery.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            EmployeeService.EmployeeBALClient employeeBALClient = new EmployeeService.EmployeeBALClient();
            DataTable tblResult = employeeBALClient.LoadEmployeeCodeAndNamebyQueryandYear(tempQuery, tempPeriod, tempAccessToken).Tables[0];

            DataColumn Datacol = tblResult.Columns.Add("Show");
            Datacol.Expression = tblResult.Columns[0].ColumnName + " + ' - ' + " + tblResult.Columns[1].ColumnName;
            mtsddlEmployee.DataBind(tblResult);


        }

        /// <summary>
        /// Everything, including the download, is done inside ExportReport.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            ExportReport();
        }

        /// <summary>
        /// Returns whatever the company service gives for the session's company code.
        /// </summary>
        protected string GetCompanyName()
        {
            AccessToken accessToken = this.GetAccessToken();
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient client = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();

            Lorrerex.eSolution.ePayroll.BO.Company comp = new Lorrerex.eSolution.ePayroll.BO.Company();
            comp.Code = EPayrollSession.sCompanyCode;

            return client.LoadNamebyCode(comp, accessToken);
        }

        /// <summary>
        /// Cycle E gives "END ", M gives "MID " and any other value nothing. Then come the current
        /// culture's full month name and the year, e.g. cycle M and month 3 give "MID March"
        /// followed by the year in an English culture.
        /// </summary>
        protected string GetLongNameOfPeriod()
        {
            string sPeriod = "";

            if (Lorrerex.WebUtil.LoginSession.Cycle == "E")
                sPeriod = "END ";
            else if (Lorrerex.WebUtil.LoginSession.Cycle == "M")
                sPeriod = "MID ";
            else
                sPeriod = "";

            // GetMonthName accepts only 1–13 and throws outside that range, so Month must be a
            // valid month number.
            sPeriod = sPeriod + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Month));
            sPeriod = sPeriod + " " + Lorrerex.WebUtil.LoginSession.Year;
            return sPeriod;         

        }

        /// <summary>
        /// Takes the first three letters of the month name, the year's third and fourth characters
        /// and YTD, e.g. month 3 gives "Mar", then the last two year digits, then "YTD".
        /// CreateReport upper-cases the result.
        /// </summary>
        protected string GetShotName()
        {

            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Month)).Substring(0, 3) + " " + Lorrerex.WebUtil.LoginSession.Year.Substring(2, 2) + " YTD";

        }

        /// <summary>
        /// The first day of the login month plus one month minus one day gives its last day, e.g.
        /// month 2 gives the 28th or 29th. The result is formatted dd-MM-yyyy with dashes.
        /// </summary>
        protected string LastDateOfLogin()
        {
            string sDate = "";
            DateTime dt = new DateTime(Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month), 1);

            dt = dt.AddMonths(1);
            dt = dt.AddDays(-1);
            sDate = dt.ToString("dd-MM-yyyy");
            return sDate;

        }

        /// <summary>
        /// Always the 1st of the login month, formatted dd-MM-yyyy.
        /// </summary>
        protected string FirstDateOfLogin()
        {
            string sDate = "";
            sDate = new DateTime(Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month), 1).ToString("dd-MM-yyyy");
            return sDate;

        }

        /// <summary>
        /// The template depends on whether the session's customisation setting matches one fixed
        /// code. The workbook is filled only when the first or second result table has rows, and
        /// null is returned after a message otherwise or on any exception.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string cURL = string.Empty;

                if (EPayrollSession.Customize_Company == "T1SOLLETRO")
                    cURL = "../ReportFlex/Template/LeaveAndBonusAccrualReport_MELRETRA.xls";
                else
                    cURL = "../ReportFlex/Template/LeaveAndBonusAccrualReport.xls";


                if (!string.IsNullOrEmpty(cURL))
                {

                    xls.Open(MapPath(cURL));

                    using (var fr = new FlexCelReport())
                    {
                        DataSet ds = BindLeaveAccrualData();

                        // When table 0 is empty the test reads table 1, so the service result must
                        // then hold at least two tables for the check to complete.
                        if (ds != null && ds.Tables.Count > 0 && (ds.Tables[0].Rows.Count > 0 || ds.Tables[1].Rows.Count > 0))
                        {
                            // Looked up by name: the string indexer returns null when no such
                            // table exists, and the checks below then fall back to 0.
                            DataTable dtCount = ds.Tables["dtTotalCount"];

                            // AddTable registers every table, including dtTotalCount, under its
                            // own name for the template.
                            fr.AddTable(ds);

                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("LoginPeriodName", GetLongNameOfPeriod());
                            fr.SetValue("LastDateOfPeriod", LastDateOfLogin());
                            fr.SetValue("FirstDateOfPeriod", FirstDateOfLogin());
                            // BFYear is the login year minus one as an integer, e.g. year Y gives
                            // Y − 1.
                            fr.SetValue("BFYear", Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) - 1);
                            fr.SetValue("NowOfMonth", Lorrerex.WebUtil.LoginSession.Month);
                            fr.SetValue("ShotName", GetShotName().ToUpper());
                            // Each of the three counts comes from row 0's NUMBEROFDAYS, EMPCOUNT
                            // or BAEMPCOUNT, and is "0" when dtCount is missing or has no rows.
                            if(dtCount != null && dtCount.Rows.Count > 0)
                                fr.SetValue("WorkingDays", dtCount.Rows[0]["NUMBEROFDAYS"].ToString());
                            else
                                fr.SetValue("WorkingDays", "0");
                            if (dtCount != null && dtCount.Rows.Count > 0)
                                fr.SetValue("TotalEmpNo", dtCount.Rows[0]["EMPCOUNT"].ToString());
                            else
                                fr.SetValue("TotalEmpNo", "0");
                            if (dtCount != null && dtCount.Rows.Count > 0)
                                fr.SetValue("TotalBAEmpNo", dtCount.Rows[0]["BAEMPCOUNT"].ToString());
                            else
                                fr.SetValue("TotalBAEmpNo", "0");

                            fr.Run(xls);

                            return xls;
                        }                        
                        else
                        {
                            this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated.", false, null);
                            return null;
                        }
                    }
                }
                else
                {
                    this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is recognised by its type name appearing in the message text, and
                // leads to a prompt to shorten the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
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


        /// <summary>
        /// Empty lists are unchecked first, then BindLeaveAccrualData switches any empty list to
        /// check-all, so no selection ends up as no filter.
        /// </summary>
        private void ExportReport()
        {

            if (mtsddlEmployee.Value.Trim() == String.Empty) mtsddlEmployee.ClickOnCheckAll(false);
            if (mtsddlDepartment.Value.Trim() == String.Empty) mtsddlDepartment.ClickOnCheckAll(false);
            if (mtsddlCostCentre.Value.Trim() == String.Empty) mtsddlCostCentre.ClickOnCheckAll(false);

            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {

                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    // The file is named AccuralReports.xls whichever template was used.
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "AccuralReports.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End ends the request by throwing ThreadAbortException, which no try
                    // block in this method catches.
                    Response.End();
                }
            }
            else
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false, null);
            }
        }

     
        #endregion
    }
}
