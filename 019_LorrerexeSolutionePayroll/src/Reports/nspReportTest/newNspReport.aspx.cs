/*
 * Produces a per-employee leave wage-loss report as a FlexCel workbook, sent as PDF or XLSX. Page
 * load reads session tokens and the login period. On first load it fills the employee picker. An
 * export click builds an nsp request and runs CreateReport, which calls LoadData. LoadData first
 * runs ProcessNSP_2022Sep, which empties and refills TB_NSP_DATA with the computed OW and AW
 * losses. It then queries that table together with employee details and per-month AW sums.
 * CreateReport merges these rows into the template, and ExportReport streams the result with a
 * download cookie.
 */
#region namespace

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;

#endregion

namespace Lorrerex.eSolution.ePayroll.Reports.nspReportTest
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class newNspReport : EPayrollBasePage 
    {

        #region class private member

        /// <summary>
        /// Output choice passed from the two button handlers to ExportReport; only PDF and Excel
        /// have a branch in its switch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Built on every request in Page_Load and passed to the service clients for the company
        /// name and employee list.
        /// </summary>
        private AccessToken accesstoken;
        private Period periodObj;
        private string sUserID;
        /// <summary>
        /// Login year followed by login month, as held by the login token, e.g. "2023" + "05" =
        /// "202305"; the template shows it as PERIOD.
        /// </summary>
        private string sLockingPeriod;
        /// <summary>
        /// Built from the session tokens on each load and handed to LoadData.
        /// </summary>
        private Query query;

        protected UserControls.MultiSelectDropDownList mtsddlEmployee;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected UpdatePanel upNSP;
        protected Panel Panel1;
        protected Label lblEmp;
        /// <summary>
        /// Hidden field whose value is echoed back in the fileDownloadToken cookie on every file
        /// response this page writes.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        protected Button btnExportPDF;
        protected Button btnExportExcel;

        private NspBALService.NspBALClient nspBAL = new NspBALService.NspBALClient();
        private Adapters.EMSGlobal adtEmsGlobal = new Adapters.EMSGlobal();
        /// <summary>
        /// Each entry is read by getErrorLog as "employee,months", split on the first comma; the
        /// count decides between a text-file download and a message box.
        /// </summary>
        private List<string> ListNotHire = new List<string>();

        #endregion

        #region event handlers

        /// <summary>
        /// Rebuilds query, user id, locking period and access token on every request, postbacks
        /// included, because these fields are not kept between requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            query = new Query();

            // Assumes both EPayrollToken and LoginToken are in session; a missing token throws
            // here before any report work.
            query.UQuery = ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
            query.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            query.AccessQuery = ((LoginToken)Session["LoginToken"]).PayrollEntity.AccessQuery;
            sUserID = EPayrollSession.sUserId;
            sLockingPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.Trim() + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.Trim();
            accesstoken = GetAccessToken();
            
            // The employee list is bound only on the first load, so the user's ticked choices
            // survive the export postbacks.
            if (!Page.IsPostBack)
            {
                //Default this Period as LoginPeriod
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;

                 BindEmployee();
            }
        }

        /// <summary>
        /// Fetches employee codes and names for the login year and month through the employee
        /// service, using the global query plus the wage-hiding filter.
        /// </summary>
        private void BindEmployee()
        {
            EmployeeBALClient employeeBAL = new EmployeeBALClient();
            Adapters.EMSGlobal emsGlobal = new Adapters.EMSGlobal();
            Query employeeQuery = new Query();
            employeeQuery.UQuery = emsGlobal.EmsGlobalQuery();
            employeeQuery.XQuery = Adapters.ReportEngine.HideWage() + EPayrollSession.XQuery;

            // Overwrites the Period set in Page_Load, so only Year and Month reach the service
            // call.
            periodObj = new Period();
            periodObj.Year = LoginSession.Year;
            periodObj.Month = LoginSession.Month;

            DataTable dtEmployee = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(employeeQuery, periodObj, accesstoken).Tables[0];
            if (dtEmployee.Rows.Count > 0)
            {
                // Computed column joining the first two result columns, e.g. code "E01" and name
                // "Tan" show as "E01 - Tan". When the result is empty the picker is left unbound.
                DataColumn dcShow = dtEmployee.Columns.Add("Show");
                dcShow.Expression = dtEmployee.Columns[0].ColumnName + " + ' - ' + " + dtEmployee.Columns[1].ColumnName;
                mtsddlEmployee.DataBind(dtEmployee);
            }
        }

        /// <summary>
        /// Returns the period two months before a yyyyMM string, wrapping into the previous year.
        /// For example "202305" gives "202303", "202311" gives "202309", "202302" gives "202212"
        /// and "202401" gives "202311". Input that is too short or not numeric is rethrown with its
        /// message kept.
        /// </summary>
        public static string getLast2Period(string sPeriod)
        {
            try
            {
                // Months 3 to 11 minus two fall in 1 to 9 and take the zero-padded branch, so only
                // months 12 and up reach the last branch.
                if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 2 == 0)
                {
                    return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) - 1) + "12";
                }
                else if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 2 == -1)
                {
                    return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) - 1) + "11";
                }
                else if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 2 <= 9)
                {
                    return sPeriod.Substring(0, 4) + "0" + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 2);
                }
                else
                {
                    return sPeriod.Substring(0, 4) + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 2);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("sPeriod variable data error. Nsp.cs(ln:2317). " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the start of a 12-period window that ends at sPeriod, for use in BETWEEN.
        /// "202305" gives "202206", so 202206 to 202305 is twelve periods. "202312" gives "202301".
        /// Months above 12 fall through to an empty string.
        /// </summary>
        public static string getLast12Period(string sPeriod)
        {
            int monthVal; // sPeriod - 12 month
            try
            {
                if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 12 == 0)
                {
                    // monthVal is 0 here, and the custom format "01" writes that 0 followed by a
                    // literal 1, so December gives month "01" of the same year.
                    monthVal = 12 - Convert.ToInt16(sPeriod.Substring(4, 2));
                    return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4))) + monthVal.ToString("01");
                }
                else if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 12 < 0)
                {
                    // For months 1 to 11 the window starts one month later in the previous year,
                    // e.g. month 5 gives "06" of the year before.
                    monthVal = 1 + Convert.ToInt16(sPeriod.Substring(4, 2));
                    return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) - 1) + monthVal.ToString("00"); // if year changed, decrease 1 year
                }
            }
            catch (Exception ex)
            {
                throw new Exception("sPeriod variable data error. Nsp.cs(ln:2317). " + ex.Message);
            }

            return "";
        }

        /// <summary>
        /// Packs the login period, selected employees, country and user into the nsp object that
        /// drives both the processing and the report queries.
        /// </summary>
        nsp GetNewNspObj()
        {
            nsp newNspObj = new nsp();
            newNspObj.LoginPeriod = LoginSession.Period;
            newNspObj.year = (int)Convert.ToInt16(LoginSession.Year); // since LoginSession.Month is string 
            newNspObj.month = (int)Convert.ToInt16(LoginSession.Month);
            // Turns the picker's comma list into the inner part of a quoted SQL list. Quotes are
            // doubled first, then commas become "','", so "E01,E02" becomes E01','E02; wrapped in
            // IN ('...') it reads IN ('E01','E02').
            newNspObj.EmpFromTo = mtsddlEmployee.Value.Replace("'", "''").Replace(",", "','");
            newNspObj.Country = EPayrollSession.Country.ToString().Trim();
            newNspObj.UserID = EPayrollSession.sUserId.ToString().Trim();
            return newNspObj;
        }

        /// <summary>
        /// Builds one two-line message per ListNotHire entry; an empty list yields an empty string,
        /// which callers take as no errors.
        /// </summary>
        private string getErrorLog()
        {
            string sError = string.Empty;
            foreach (string sEmpdata in ListNotHire)
            {
                string[] sEmp = sEmpdata.Split(',');
                sError = sError + "Invalid Service months [ " + sEmp[1] + " ] found. \r\nEmployee [ " + sEmp[0] + " ] does not hire in the current period.\r\n\r\n";
            }
            return sError;
        }

        /// <summary>
        /// Looks up the company name from the session company code, upper-cased, for the template's
        /// CompanyName value.
        /// </summary>
        protected string GetCompanyName_New()
        {    
            CompanyService.CompanyBALClient cbal = new CompanyService.CompanyBALClient();
            Company companyObj = new Company();
            companyObj.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return cbal.LoadNamebyCode(companyObj, accesstoken);
        }

        /// <summary>
        /// With nothing ticked, all employees are selected first, so the export runs against the
        /// whole list instead of an empty IN clause.
        /// </summary>
        protected void btnExcelExport_Click(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(mtsddlEmployee.Value))
                mtsddlEmployee.ClickOnCheckAll(true);

            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Same empty-selection rule as the Excel button, then exports as PDF.
        /// </summary>
        protected void btnPDFExport_Click(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(mtsddlEmployee.Value))
                mtsddlEmployee.ClickOnCheckAll(true);

            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// create Report
        /// </summary>
        private ExcelFile CreateReport(nsp nspObj)
        {
            // Each failure path shows a warning and returns null; ExportReport treats null as
            // nothing to send.
            XlsFile xlsReport = new XlsFile(true);
            string sTemplateFileName = "../upload/reportflex/rptNSP_NEW.xls";
            DataSet ds = null;
            
            ds = new DataSet();

            try
            {
                // LoadData truncates and refills TB_NSP_DATA before reading it back, so any
                // exception in the processing stops here with its message shown.
                ds = LoadData(nspObj, sLockingPeriod, sUserID, query);
            }
            catch (Exception ex)
            {
                GC.Collect();
                MsgBoxPayroll(Page, MessageIcon.Warning, ex.Message.ToString(), false);
                return null;
            }

            if (ds == null)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Records", false);
                return null;
            }

            // DataSet table names match regardless of case when only one table fits, so "dtNSP"
            // finds the "dtNsp" table that LoadData adds.
            if ((ds.Tables.Contains("dtNSP")))
            {
                // Both the employee-detail table and the loss table must have rows; otherwise the
                // error-log or "No Records" branch runs.
                if (ds.Tables["dtNSP"].Rows.Count > 0 && ds.Tables["nspReport"].Rows.Count > 0)
                {
                    DataTable dtNSP = ds.Tables["dtNSP"];
                    DataTable dtNsp = ds.Tables["nspReport"];

                    // These columns take employee details copied from dtNsp, because the loss rows
                    // from TB_NSP_DATA hold only codes, dates and amounts.
                    dtNsp.Columns.Add("EMP_NAME", typeof(string));
                    dtNsp.Columns.Add("OCCUPATION_CODE", typeof(string));
                    dtNsp.Columns.Add("NEW_IC", typeof(string));
                    dtNsp.Columns.Add("PAY_TYPE", typeof(string));

                    dtNsp.Columns.Add("HIRED_DATE", typeof(string));
                    dtNsp.Columns.Add("FROMDATE", typeof(string));
                    dtNsp.Columns.Add("TODATE", typeof(string));

                    // Nested scan matching on employee and PERIOD. A loss row with no detail row
                    // keeps empty columns, and a detail row matched twice simply writes the same
                    // values again.
                    foreach (DataRow dtRNSP in dtNSP.Rows)
                    {
                        foreach(DataRow dtRNsp in dtNsp.Rows)
                        {
                            if (dtRNSP["EMP_NO"].ToString().Trim() == dtRNsp["EMPCODE"].ToString().Trim() && 
                                dtRNSP["PERIOD"].ToString().Trim() == dtRNsp["PERIOD"].ToString().Trim())
                            {
                                string sFromDate = "";
                                string sToDate = "";
                                dtRNsp["EMP_NAME"] = dtRNSP["EMP_NAME"];
                                dtRNsp["OCCUPATION_CODE"] = dtRNSP["OCCUPATION_CODE"];
                                dtRNsp["NEW_IC"] = dtRNSP["NEW_IC"];
                                dtRNsp["PAY_TYPE"] = dtRNSP["PAY_TYPE"];

                                string sHiredDate = dtRNSP["HIRED_DATE"].ToString().Trim();
                                // Keeps the first ten characters of the date's string form; this
                                // needs a string at least ten long, so a short or empty HIRED_DATE
                                // throws here.
                                string sNewHiredDate = sHiredDate.Substring(0, 10);
                                dtRNsp["HIRED_DATE"] = sNewHiredDate;

                                // Leave dates are optional; when empty, FROMDATE and TODATE are
                                // set to an empty string, not left null.
                                if (dtRNSP["NS_START_DATE"] != null && dtRNSP["NS_START_DATE"].ToString().Trim() != string.Empty)
                                {
                                    string sLeaveDate = dtRNSP["NS_START_DATE"].ToString().Trim();
                                    sFromDate = sLeaveDate.Substring(0, 10);
                                }
                                dtRNsp["FROMDATE"] = sFromDate;

                                if (dtRNSP["NS_END_DATE"] != null && dtRNSP["NS_END_DATE"].ToString().Trim() != string.Empty)
                                {
                                    string sLeaveDate = dtRNSP["NS_END_DATE"].ToString().Trim();
                                    sToDate = sLeaveDate.Substring(0, 10);
                                }
                                dtRNsp["TODATE"] = sToDate;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(sTemplateFileName))
                    {
                        // The template path is relative to the page and resolved with MapPath
                        // before FlexCel opens it.
                        xlsReport.Open(MapPath(sTemplateFileName));

                        using (FlexCelReport fr = new FlexCelReport())
                        {
                            if (ds != null)
                            {
                                // Registers every table in the DataSet with the report, so the
                                // template can refer to both nspReport and dtNsp by name.
                                fr.AddTable(ds);

                                fr.SetValue("CompanyName", GetCompanyName_New());
                                fr.SetValue("PERIOD", sLockingPeriod);
                                fr.SetValue("UserID", sUserID);

                                // Fills the opened template in place; the filled XlsFile is what
                                // gets returned.
                                fr.Run(xlsReport);
                                return xlsReport;
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!", false);
                        return null;
                    }
                }
                else
                {
                    // Reached when either table is empty; any queued not-hired messages decide
                    // whether the user gets a text file or a dialog.
                    if(!string.IsNullOrEmpty(getErrorLog()))
                    {
                        // Several messages are sent as an ErrorLog.txt download, carrying the same
                        // token cookie as a normal export. Response.End stops the request, so the
                        // return below is not reached on this path.
                        if (ListNotHire.Count > 1)
                        {
                            Response.Clear();
                            Response.ClearContent();
                            Response.ClearHeaders();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));

                            Response.ContentType = "text/plain";
                            Response.Charset = "UTF-8";
                            Response.ContentEncoding = Encoding.UTF8;

                            Response.AddHeader("content-disposition", "attachment;filename=ErrorLog.txt");
                            Response.Write(getErrorLog());

                            Response.Flush();
                            Response.End();
                        }
                        else
                        {
                            // A single message fits in the warning dialog instead of a file.
                            MsgBoxPayroll(Page, MessageIcon.Warning, getErrorLog(), false);
                        }

                        return null;
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "No Records.", false);
                        return null;
                    }
                }
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Records", false);
                return null;
            }
        }

        /// <summary>
        /// Recomputes leave wage losses into TB_NSP_DATA for the selected employees and the login
        /// period. The table is emptied first, so it ends up holding only this run's rows. The
        /// settings come from the first selected employee's company profile. The run stops early
        /// when that profile's CODE20 flag is not "T".
        /// </summary>
        public void ProcessNSP_2022Sep(nsp nspObj)
        {
            string sSQLQuery = string.Empty;

            DataTable dtEmp = new DataTable();
            string sCountry = nspObj.Country;
            string sLoginPeriod = nspObj.LoginPeriod;
            string sProfileCode = string.Empty;
            string sIsEnable = "F";
            string sLeaveType = string.Empty;

            // EMP_NO is only the first selected code, with its doubled quotes undone, and is used
            // solely to find the profile.
            Dictionary<string, object> Params = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "COUNTRY", sCountry },
                { DbConn.ParamSyntax + "PERIOD", sLoginPeriod },
                { DbConn.ParamSyntax + "EMP_NO", nspObj.EmpFromTo.Split(new string[] { "','" }, StringSplitOptions.None)[0].Replace("''", "'") }
            };
            // Refresh TB_NSP_DATA
            sSQLQuery = "TRUNCATE TABLE TB_NSP_DATA;";
            // Truncation removes rows for all employees and periods, not just the selected ones.
            DbConn.ExecuteNonQuery(sSQLQuery, true);

            //GetProfile Code
            sSQLQuery = "SELECT p.PROFILECODE FROM Companies_Countries cc " +
                "INNER JOIN EMPLOYEE AS e ON cc.CompanyCode = e.COMPANYCODE " +
                "INNER JOIN PAYPARA1 AS p ON cc.PROFILECODE = p.PROFILECODE " +
                "WHERE e.EMP_NO = @EMP_NO AND cc.Country = @COUNTRY";
            // With no company/country match, sProfileCode stays empty and the "Default" profile is
            // used.
            DbConn.ExecuteScalar(sSQLQuery, true, ref sProfileCode, Params);

            if (!string.IsNullOrEmpty(sProfileCode))
                Params.Add(DbConn.ParamSyntax + "PROFILECODE", sProfileCode.ToString().Trim());
            else
                Params.Add(DbConn.ParamSyntax + "PROFILECODE", "Default");

            sSQLQuery = "SELECT CODE20 FROM PAYPARA1 WHERE [PROFILECODE]=@PROFILECODE";
            // Any value other than "T" after trimming, including the starting "F", skips all
            // processing and leaves TB_NSP_DATA empty.
            DbConn.ExecuteScalar(sSQLQuery, true, ref sIsEnable, Params);
            if (sIsEnable.Trim() != "T")
                return;

            sSQLQuery = "SELECT CP38_CODE FROM PAYPARA1 WHERE [PROFILECODE]=@PROFILECODE";
            // CP38_CODE gives the leave code to look for; when it is empty, "NSP" is used.
            DbConn.ExecuteScalar(sSQLQuery, true, ref sLeaveType, Params);

            if (!string.IsNullOrEmpty(sLeaveType))
                sLeaveType = sLeaveType.ToString().Trim();
            else
                sLeaveType = "NSP";

            // Load Emp_NO and Hired_Date
            sSQLQuery = "SELECT EMP_NO, HIRED_DATE FROM EMPLOYEE \r\n WHERE EMP_NO IN ('" + nspObj.EmpFromTo + "');";
            DbConn.FillTable(sSQLQuery, true, ref dtEmp);

            foreach (DataRow dr in dtEmp.Rows)
            {
                DataTable dt = new DataTable();
                string sEmpNo = string.Empty;
                DateTime dtHire;
                Dictionary<string, object> tParams = new Dictionary<string, object>();
                int iLoginYr = 0;
                int iLoginMth = 0;
                DateTime dtNsStartDate = new DateTime();
                DateTime dtNsEndDate = new DateTime();
                DateTime dtMinStartDate = new DateTime();
                DateTime dtMaxEndDate = new DateTime();

                // An empty EMP_NO or HIRED_DATE aborts the whole run with an exception, not just
                // this employee.
                if (dr["EMP_NO"].ToString() != "") sEmpNo = dr["EMP_NO"].ToString().Trim();
                else throw new Exception("EMP_NO is null. newNspReport.cs(ln:xxx). " + sEmpNo);

                if (dr["HIRED_DATE"].ToString() != "") dtHire = Convert.ToDateTime(dr["HIRED_DATE"]);
                else throw new Exception("EMPLOYEE.HIRED_DATE variable data error. HIRED_DATE is null or empty. EMP_NO: " + sEmpNo);

                // The login period must start with four-digit year and two-digit month characters,
                // e.g. "202305" gives 2023 and 5.
                try
                {
                    iLoginYr = Convert.ToInt32(sLoginPeriod.Substring(0, 4));
                    iLoginMth = Convert.ToInt32(sLoginPeriod.Substring(4, 2));
                }
                catch (Exception exc)
                {
                    throw new Exception("Year/Month variable data error. newNspReport.cs(ln:1612). " + exc.Message);
                }

                // Aggregates over the approved leave of this code that starts in the login month,
                // giving the earliest start, latest end and highest leave ID.
                sSQLQuery = @"
				SELECT MIN(EL.START_DATE) NS_START_DATE, MAX(EL.END_DATE) NS_END_DATE, MAX(EL.ID) AS ID
				FROM LEAV_TRX AS L
				INNER JOIN  EMPLEAVE AS EL
				ON L.ID = EL.ID
				WHERE EL.APRROVED = 'Y'
				AND L.LEAVE_CODE = @NspCode
				AND L.EMPCODE = @EMP_NO
				AND YEAR(EL.START_DATE) =  @LOGIN_YR AND MONTH(EL.START_DATE) = @LOGIN_MTH
			";

                tParams.Add(DbConn.ParamSyntax + "NspCode", sLeaveType);
                tParams.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
                tParams.Add(DbConn.ParamSyntax + "LOGIN_YR", iLoginYr);
                tParams.Add(DbConn.ParamSyntax + "LOGIN_MTH", iLoginMth);

                if (!DbConn.FillTable(sSQLQuery, true, ref dt, tParams))
                    throw new Exception(DbConn.ErrMsg);

                // An aggregate query returns one row even with no match; an empty ID means no such
                // leave, and the employee is skipped.
                if (dt.Rows.Count > 0)
                {
                    long lEmpleaveId = 0;
                    int iHireYrDiff = dtHire.Year;
                    int iHireMthDiff = dtHire.Month;
                    // Months from hire to login period. Hired 2022-03 with login 202305 gives
                    // (2023*12+5) - (2022*12+3) = 14, which marks the row valid; hired 2022-04
                    // gives 13, which marks it "F".
                    int iTimeDiff = (iLoginYr * 12 + iLoginMth) - (iHireYrDiff * 12 + iHireMthDiff);
                    // Declared per employee and summed over the periods below, so once a period
                    // gives a non-zero loss, later periods for that employee are also saved.
                    double nsTotal = 0;

                    if (dt.Rows[0]["ID"].ToString() != "")
                        lEmpleaveId = Convert.ToInt64(dt.Rows[0]["ID"]);
                    else
                        continue;

                    if (dt.Rows[0]["NS_START_DATE"].ToString() != "")
                        dtMinStartDate = Convert.ToDateTime(dt.Rows[0]["NS_START_DATE"]);

                    if (dt.Rows[0]["NS_START_DATE"].ToString() != "")
                        dtMaxEndDate = Convert.ToDateTime(dt.Rows[0]["NS_END_DATE"]);

                    // The leave start month is always checked, and the end month is added when it
                    // differs. A leave from 25 May to 3 June gives "202305" and "202306".
                    List<string> periodCheck = new List<string>();
                    string sMth = "";
                    sMth = dtMinStartDate.Month < 10 ? "0" + dtMinStartDate.Month.ToString() : dtMinStartDate.Month.ToString();
                    periodCheck.Add(dtMinStartDate.Year.ToString() + sMth);
                    if (dtMinStartDate.Year != dtMaxEndDate.Year || dtMinStartDate.Month != dtMaxEndDate.Month)
                    {
                        sMth = dtMaxEndDate.Month < 10 ? "0" + dtMaxEndDate.Month.ToString() : dtMaxEndDate.Month.ToString();
                        periodCheck.Add(dtMaxEndDate.Year.ToString() + sMth);
                    }
                    foreach (string myPeriod in periodCheck)
                    {
                        string sSQLQuery2 = string.Empty;

                        double nsDay = 0;
                        double ow_wages = 0;

                        double aw_wages = 0;
                        double avgMonthlyAW = 0;

                        double loss_oww = 0;
                        double loss_aww = 0;
                        double total = 0;

                        double totalWkDays = 0;
                        DataTable dtAWWages = new DataTable();
                        // Created per period. The parameters added below build up in it, so later
                        // queries receive parameters they don't use.
                        Dictionary<string, object> tmpParams2 = new Dictionary<string, object>()
                        {
                            {DbConn.ParamSyntax + "EMPCODE", sEmpNo}
                        };

                        // 1. Load OW Wages from previous 2 months
                        string owPeriodYr = getLast2Period(myPeriod);

                        //Get total work day(s)
                        sSQLQuery2 = "SELECT TOTAL FROM EMPLOYEE E INNER JOIN PGRP_TRX P ON E.PAY_GROUP = P.PAY_GROUP " +
                            "WHERE E.EMP_NO = @EMPCODE AND P.PERIOD = @LOGIN_PERIOD";
                        tmpParams2.Add(DbConn.ParamSyntax + "LOGIN_PERIOD", myPeriod);
                        // Working days come from the employee's pay group total for that period;
                        // with no row it stays 0 and both losses become 0.
                        DbConn.ExecuteScalar(sSQLQuery2, true, ref totalWkDays, tmpParams2);

                        // OW wages come from two periods back, e.g. "202303" for "202305".
                        // CPFOWWAGE goes through Query.Decrypt when the session's encryption flag
                        // is on.
                        sSQLQuery2 = "SELECT SUM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ") FROM YTDEMPL WHERE EMP_CODE = @EMPCODE " +
                            "AND PERIOD = @OW_PERIOD";
                        tmpParams2.Add(DbConn.ParamSyntax + "OW_PERIOD", owPeriodYr);
                        if (!DbConn.ExecuteScalar(sSQLQuery2, true, ref ow_wages, tmpParams2))
                            throw new Exception(DbConn.ErrMsg);

                        // 2. Load AW Wages from previous 12 months
                        DataTable dtEmpAW = new DataTable();
                        // AW sums per period over the 12 periods ending at the OW period, with
                        // zero periods dropped and the largest first.
                        sSQLQuery2 = @"SELECT EMP_CODE, PERIOD, SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ") CPFAWWAGE " +
                                "FROM YTDEMPL " +
                                "WHERE PERIOD BETWEEN @AW_PERIOD_START AND @OW_PERIOD\r\n" +
									"AND EMP_CODE  = @EMPCODE\r\n" +
									"GROUP BY EMP_CODE, PERIOD \r\n" +
									"HAVING SUM(ISNULL(CPFAWWAGE,0)) > 0 " +
									"ORDER BY CPFAWWAGE DESC ";
                        tmpParams2.Add(DbConn.ParamSyntax + "AW_PERIOD_START", getLast12Period(owPeriodYr));
						if (!DbConn.FillTable(sSQLQuery2, true, ref dtEmpAW, tmpParams2))
                            throw new Exception(DbConn.ErrMsg);
                        // Needs at least 8 periods with AW pay. The two largest are then skipped
                        // and the rest are summed, e.g. 9 periods sum the 7 smallest. Fewer than 8
                        // periods leave aw_wages at 0.
                        if (dtEmpAW.Rows.Count >= 8)
                        {
                            for (int i = 2; i < dtEmpAW.Rows.Count; i++)
                                aw_wages += Convert.ToDouble(dtEmpAW.Rows[i]["CPFAWWAGE"]);
                        }
                        
                        // 3, Calculate NSP days, duration
                        sSQLQuery2 = @"SELECT SUM([DAY]) AS NS_DAYS,MIN([DATE]) NS_START_DATE, MAX([DATE]) NS_END_DATE 
                                        FROM LEAV_TRX WHERE EMPCODE = @EMPCODE 
                                        AND LEAVE_CODE = @NspCode AND APPROVED = 'Y' 
                                        AND YEAR([DATE]) = @LOGIN_YR AND MONTH([DATE]) = @LOGIN_MTH 
                                        AND [DATE] >= @START_DATE AND [DATE] <= @END_DATE ";
                        // Now the checked period, not the login period, so the day count is
                        // limited to that month and to the overall start-to-end range.
                        iLoginYr = Convert.ToInt32(myPeriod.Substring(0, 4));
                        iLoginMth = Convert.ToInt32(myPeriod.Substring(4, 2));
                        tmpParams2.Add(DbConn.ParamSyntax + "NspCode", sLeaveType);
                        tmpParams2.Add(DbConn.ParamSyntax + "LOGIN_YR", iLoginYr);
                        tmpParams2.Add(DbConn.ParamSyntax + "LOGIN_MTH", iLoginMth);
                        tmpParams2.Add(DbConn.ParamSyntax + "END_DATE", dtMaxEndDate);
                        tmpParams2.Add(DbConn.ParamSyntax + "START_DATE", dtMinStartDate);

                        if (!DbConn.FillTable(sSQLQuery2, true, ref dt, tmpParams2))
                            throw new Exception(DbConn.ErrMsg);

                        if (dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0]["NS_DAYS"].ToString() != "")
                                nsDay = Convert.ToDouble(dt.Rows[0]["NS_DAYS"]);
                            if (dt.Rows[0]["NS_START_DATE"].ToString() != "")
                                dtNsStartDate = Convert.ToDateTime(dt.Rows[0]["NS_START_DATE"]);
                            if (dt.Rows[0]["NS_START_DATE"].ToString() != "")
                                dtNsEndDate = Convert.ToDateTime(dt.Rows[0]["NS_END_DATE"]);
                        }

                        // 4. Calculate formula
                        Lorrerex.PayrollCore.Lib.Library libObj = new Lorrerex.PayrollCore.Lib.Library();
                        // The AW sum is averaged over 10 months, rounded to two places and capped
                        // at 30000, e.g. 12000 gives 1200.
                        avgMonthlyAW = aw_wages / 10;
                        avgMonthlyAW = libObj.FltRound(avgMonthlyAW, 2);
                        if (avgMonthlyAW > 30000)
                            avgMonthlyAW = 30000;

                        // OW loss [prev 2 months] = OW wage * (nsp day/total work day)
                        loss_oww = totalWkDays != 0 ? ow_wages * (nsDay / totalWkDays) : 0;
                        loss_oww = libObj.FltRound(loss_oww, 2);

                        // AW loss [prev 1 year] = avg aw/ 10 mth * (nsp day/total work day)
                        loss_aww = totalWkDays != 0 ? avgMonthlyAW * (nsDay / totalWkDays) : 0;
                        loss_aww = libObj.FltRound(loss_aww, 2);

                        // total amount: 
                        total = loss_oww + loss_aww;
                        total = libObj.FltRound(total, 2);
                        nsTotal += total;

                        if (nsTotal != 0)
                        {
                            // Replaces the method's shared Params; the profile lookups that used
                            // it are already done.
                            Params = new Dictionary<string, object>
                            {
                                { DbConn.ParamSyntax + "EMPCODE", sEmpNo },
                                { DbConn.ParamSyntax + "PERIOD", myPeriod },
                                { DbConn.ParamSyntax + "NS_START_DATE", dtNsStartDate.ToString("yyyy-MM-dd") },
                                { DbConn.ParamSyntax + "NS_END_DATE", dtNsEndDate.ToString("yyyy-MM-dd") },
                                { DbConn.ParamSyntax + "NS_DURATION", nsDay },
                                { DbConn.ParamSyntax + "TOTAL_WK_DAYS", totalWkDays },
                                { DbConn.ParamSyntax + "OW_WAGES", ow_wages },
                                { DbConn.ParamSyntax + "AW_WAGES", aw_wages },
                                { DbConn.ParamSyntax + "AVG_MONLTY_AW", avgMonthlyAW },
                                { DbConn.ParamSyntax + "OW_LOSS", loss_oww },
                                { DbConn.ParamSyntax + "AW_LOSS", loss_aww },
                                { DbConn.ParamSyntax + "CIVILAIN_LOSS", total },
                                { DbConn.ParamSyntax + "ID", lEmpleaveId },
                                { DbConn.ParamSyntax + "IS_VALID", iTimeDiff < 14 ? "F" : "T" }
                            };

                            // Insert data into Table: TB_NSP_DATA 
                            sSQLQuery2 = @"
				IF EXISTS (SELECT 1 FROM TB_NSP_DATA WHERE EMPCODE = @EMPCODE AND [PERIOD] = @PERIOD AND [EMPLEAVE_ID] = @ID)
				BEGIN
					UPDATE [dbo].[TB_NSP_DATA] 
					SET [EMPCODE] = @EMPCODE ,[PERIOD] = @PERIOD ,[NS_START_DATE] = @NS_START_DATE ,[NS_END_DATE] = @NS_END_DATE ,[NS_DURATION] = @NS_DURATION 
					,[TOTAL_WK_DAYS] = @TOTAL_WK_DAYS ,[OW_WAGES] = @OW_WAGES ,[AW_WAGES] = @AW_WAGES ,[AVG_MONLTY_AW] = @AVG_MONLTY_AW ,[OW_LOSS] = @OW_LOSS ,[AW_LOSS] = @AW_LOSS 
					,[CIVILAIN_LOSS] = @CIVILAIN_LOSS, [IS_VALID] = @IS_VALID
					WHERE EMPCODE = @EMPCODE AND [PERIOD] = @PERIOD AND [EMPLEAVE_ID] = @ID;
				END
				ELSE 
				BEGIN 
					INSERT INTO [dbo].[TB_NSP_DATA] ([EMPCODE] ,[PERIOD] ,[NS_START_DATE] ,[NS_END_DATE] ,[NS_DURATION] ,[TOTAL_WK_DAYS] ,[OW_WAGES] 
					,[AW_WAGES] ,[AVG_MONLTY_AW] ,[OW_LOSS] ,[AW_LOSS] ,[CIVILAIN_LOSS], [IS_VALID],  [EMPLEAVE_ID]) 
					VALUES (@EMPCODE ,@PERIOD ,@NS_START_DATE ,@NS_END_DATE ,@NS_DURATION ,@TOTAL_WK_DAYS ,@OW_WAGES ,@AW_WAGES ,@AVG_MONLTY_AW 
					,@OW_LOSS ,@AW_LOSS ,@CIVILAIN_LOSS, @IS_VALID, @ID)
				END
			";
                            // A failed write stops the run, and the message names the employee,
                            // login period and leave ID.
                            bool bResult = DbConn.ExecuteNonQuery(sSQLQuery2, true, Params);
                            if (!bResult)
                                throw new Exception("Process Nsp - Insert/Update 2: " + sEmpNo + " - " + sLoginPeriod + " - " + lEmpleaveId.ToString() + " Error: " + DbConn.ErrMsg);
                        }
                    } // for each (checkperiod)
                }
            }
        }

        /// <summary>
        /// Opens the connection, runs the loss processing, then reads back two tables: "nspReport"
        /// with losses and month-by-month AW figures, and "dtNsp" with employee details. The
        /// processing must run first because both queries read the TB_NSP_DATA it fills.
        /// </summary>
        public DataSet LoadData(nsp nspObj, string sLockingPeriod, string sUserID, Query query)
        {
            base.OpenDB();

            ProcessNSP_2022Sep(nspObj);

            DataSet myDataSet = new DataSet();
            DataTable dt = new DataTable();
            DataTable dtReport = new DataTable();
            dt.TableName = "nspReport";

            Dictionary<string, object> periodParams = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "LOGIN_PERIOD", nspObj.LoginPeriod ?? string.Empty }
            };
            // TOTAL_NS_DAYS counts both end dates, e.g. the 3rd to the 7th gives 5. Only approved
            // leave starting in the login month is included, for the selected employees.
            string sSQLQuery1 = @"SELECT NS.*, DATEDIFF(DAY,NS.NS_START_DATE, NS.NS_END_DATE) + 1 TOTAL_NS_DAYS FROM EMPLEAVE EL INNER JOIN TB_NSP_DATA AS NS ON NS.EMPLEAVE_ID = EL.ID 
 WHERE YEAR(START_DATE) = LEFT(@LOGIN_PERIOD, 4) AND MONTH(START_DATE) = RIGHT(@LOGIN_PERIOD, 2)" + "\r\n" +
 @" AND EL.EMPCODE  IN ('" + nspObj.EmpFromTo + @"')
 AND EL.APRROVED = 'Y'";

            DbConn.FillTable(sSQLQuery1, false, ref dt, periodParams);

            // Month1 to Month12 and their value columns are added up front so the template finds
            // them even when an employee has fewer AW periods.
            for (int i = 1; i < 13; i++)
            {
                string tempColumnName = "Month" + i.ToString();
                string tempColumnValue = "Month" + i.ToString() + "value";


                dt.Columns.Add(tempColumnName, typeof(string));
                dt.Columns.Add(tempColumnValue, typeof(string));
            }

            DataTable dtEmpAW;
            string sSQLQuery2;

            dtEmpAW = new DataTable();
            foreach (DataRow dr1 in dt.Rows)
            {
                string period = dr1["PERIOD"].ToString().Trim();
                string empno = dr1["EMPCODE"].ToString().Trim();
                // Each row uses its own PERIOD, so a row for the end month gets its own OW and AW
                // window. For period "202305" the OW period is "202303" and the AW window starts
                // at "202204".
                string owPeriod = getLast2Period(period);
                string awPeriod = getLast12Period(owPeriod);
                int iYear = Convert.ToInt32(period.Substring(0, 4));
                int iMonth = Convert.ToInt32(period.Substring(4, 2));
                int daysInMonth = DateTime.DaysInMonth(iYear, iMonth);
                // Days in the row's month as two decimals, e.g. May gives "31.00".
                string daysInMonth2f = daysInMonth.ToString("F2");

                Dictionary<string, object> awParams = new Dictionary<string, object>()
                {
                    { DbConn.ParamSyntax + "EMP_CODE", empno },
                    { DbConn.ParamSyntax + "AW_PERIOD", awPeriod },
                    { DbConn.ParamSyntax + "OW_PERIOD", owPeriod }
                };
// One row per period in the window with its AW sum rounded to two places and a label such as "Mar
// 2023"; Query.Decrypt is applied as in the processing step.
sSQLQuery2 = "SELECT PERIOD, EMP_CODE, CONVERT(DECIMAL(10,2), ROUND(SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + "), 2)) AS [SUM], " +
    "CONCAT(LEFT((DATENAME(MONTH, CONVERT(date, PERIOD + '01'))), 3), ' ', DATENAME(YEAR, CONVERT(date, PERIOD + '01'))) AS [MonthYear]" +
	"FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD BETWEEN @AW_PERIOD AND @OW_PERIOD " +
    "GROUP BY PERIOD, EMP_CODE";

                DbConn.FillTable(sSQLQuery2, false, ref dtEmpAW, awParams);
                int counter = 0;

                if (dt.Columns.Contains("EMPCODE") && dtEmpAW.Columns.Contains("EMP_CODE"))
                {
                    foreach (DataRow dr2 in dtEmpAW.Rows)
                    {
                        string empcd2 = dr2["EMP_CODE"].ToString().Trim();

                        if (empno == empcd2)
                        {
                            string tempColumnName1 = "DaysInMonth";
                            if (!dt.Columns.Contains(tempColumnName1))
                            {
                                dt.Columns.Add(tempColumnName1, typeof(string));
                            }
                            dr1[tempColumnName1] = daysInMonth2f;

                            // Fills Month1, Month2 and so on in the order the rows come back; more
                            // than twelve matches would add further columns.
                            counter++;

                            string tempColumnName = "Month" + counter.ToString();
                            string tempColumnValue = "Month" + counter.ToString() + "value";

                            if (!dt.Columns.Contains(tempColumnName))
                            {
                                dt.Columns.Add(tempColumnName, typeof(string));
                                if (!dt.Columns.Contains(tempColumnValue))
                                {
                                    dt.Columns.Add(tempColumnValue, typeof(string));
                                }
                            }

                            string columvalue = dr2["MonthYear"].ToString();
                            string tempColumnDataValue = dr2["SUM"].ToString();

                            dr1[tempColumnName] = columvalue;
                            dr1[tempColumnValue] = tempColumnDataValue;
                        }

                    }
                }
            }

            dtReport.TableName = "dtNsp";

            Dictionary<string, object> reportParams = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "LOGIN_PERIOD", nspObj.LoginPeriod ?? string.Empty }
            };
            // Employee details for each saved loss row. The first letter of PAY_TYPE maps S to
            // monthly and H to hourly, and any other non-empty value to daily. Only male employees
            // with approved leave starting in the login month are included.
            string sSQLQuery = "SELECT EMP_NO, EMP_NAME, RTRIM(NEW_IC) NEW_IC, " +
           "(SELECT TOP 1 CODE.[DESC] FROM CODE WHERE CODE=EMPLOYEE.OCCUPATION_CODE AND CATEGORY='OCU') OCCUPATION_CODE, " +
           "HIRED_DATE, " +
           "CASE WHEN SUBSTRING(PAY_TYPE, 1, 1) = 'S' THEN 'Monthly Staff'\r\n " +
           "WHEN SUBSTRING(PAY_TYPE, 1, 1) = 'H' THEN 'Hourly Staff'\r\n " +
           "WHEN PAY_TYPE<> '' AND PAY_TYPE IS NOT NULL THEN 'Daily Staff'\r\n " +
           "ELSE PAY_TYPE\r\n " +
           "END PAY_TYPE,\r\n " +
           "NS.NS_DURATION, NS_START_DATE, NS_END_DATE, NS.PERIOD\r\n " +

           "FROM EMPLOYEE AS EMPLOYEE\r\n " +
           "INNER JOIN TB_NSP_DATA AS NS\r\n " +
           "ON NS.EMPCODE = EMPLOYEE.EMP_NO\r\n " +
           "INNER JOIN EMPLEAVE AS EL\r\n " +
           "ON EL.EMPCODE = NS.EMPCODE\r\n" +
           "AND NS.EMPLEAVE_ID = EL.ID\r\n" +
           "WHERE YEAR(START_DATE) = LEFT(@LOGIN_PERIOD, 4) AND MONTH(START_DATE) = RIGHT(@LOGIN_PERIOD, 2)\r\n " +
           "AND EMPLOYEE.SEX = 'M'\r\n " +
           "AND EL.APRROVED = 'Y'";

            DbConn.FillTable(sSQLQuery, false, ref dtReport, reportParams);

            // The detail table is added first; CreateReport looks both tables up by name, so the
            // order doesn't affect it.
            myDataSet.Tables.Add(dtReport);
            myDataSet.Tables.Add(dt);

            base.CloseDB();

            return myDataSet;
        }

        /// <summary>
        /// Runs the report for the current selection and writes it to the response as a download.
        /// Nothing is sent when CreateReport returns null or not-hired messages are queued.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = null;

            nsp nspObj = GetNewNspObj();
            // An empty company profile code falls back to "DEFAULT".
            nspObj.profilecode = EPayrollSession.sCompanyProfileCode == "" ? "DEFAULT" : EPayrollSession.sCompanyProfileCode;

            xls = CreateReport(nspObj);

            if (xls != null)
            {
                if (string.IsNullOrEmpty(getErrorLog()))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        TPaperSize paperSize = TPaperSize.A4Paper;
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                using (FlexCelPdfExport Pdf = new FlexCelPdfExport())
                                {
                                    Pdf.PageSize = new TPaperDimensions(paperSize);
                                    Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    // Only the first sheet is exported to PDF, on A4 and with all
                                    // fonts replaced.
                                    xls.ActiveSheet = 1;
                                    Pdf.Workbook = xls;
                                    Pdf.BeginExport(ms);
                                    Pdf.ExportSheet();
                                    Pdf.EndExport();

                                    ms.Position = 0;
                                    Response.Clear();
                                    // The token cookie goes out with the file so the client can
                                    // match this download to its hidden token value.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=nspreport.pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    // Response.End ends the request after the bytes are flushed;
                                    // the return only closes the case for the compiler.
                                    Response.End();
                                    return;
                                }
                            case ReportFormat.Excel:
                                // Row heights are auto-fitted before saving, so the XLSX rows fit
                                // their filled-in text.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(ms,TFileFormats.Xlsx);

                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=nspreport.xlsx");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                                return;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
