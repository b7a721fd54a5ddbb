/*
 * Builds an Excel report of per-cost-centre figures for the login payroll period, in one of two
 * layouts chosen by the report-type dropdown, and lets users pick which leave codes feed the
 * working layout. Page_Load rebuilds query filters from session on every request and, on first
 * load only, seeds and binds the leave-code grid. btnExportExcel_Click calls CreateReport, which
 * pairs a template with LoadData_FTE or LoadData_FTEWorking and fills it through FlexCel from a
 * table named DATA. Both loaders read pay-group dates, cost-centre codes and employee service
 * rows, narrow employees by the session's visibility filters, then compute one row per cost
 * centre. btnSave_Click writes the grid's checkboxes to CUSTOMIZED_CODE, which LoadData_FTEWorking
 * reads on the next export.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using System.Data.OleDb;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Microsoft.SqlServer.Server;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class FTEReport_MELRARA : EPayrollBasePage
    {
        AccessToken accesstoken;
        /// <summary>
        /// Set only on the first load; page fields are rebuilt on each request, so on postbacks
        /// this stays null.
        /// </summary>
        Period periodObj;
        string sUserID;
        /// <summary>
        /// Rebuilt on every request in Page_Load from the session tokens, because page instance
        /// fields do not survive between requests.
        /// </summary>
        Query query;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both the EPayrollToken and LoginToken session entries must already exist; if either
            // is missing, the cast yields null and the member access that follows throws.
            query = new Query();
            query.UQuery = ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
            query.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            query.AccessQuery = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).PayrollEntity.AccessQuery;
            sUserID = Lorrerex.eSolution.ePayroll.EPayrollSession.sUserId;
            accesstoken = GetAccessToken();
            // Only the first load queries and binds the grid. Postbacks, including btnSave_Click,
            // work on the rows the GridView restores itself, so re-binding here would discard the
            // user's checkbox edits.
            if (!Page.IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = Lorrerex.WebUtil.LoginSession.Period;
                // LoadLeaveSetup also inserts any leave codes missing from CUSTOMIZED_CODE, so
                // simply opening the page can write to the database.
                DataTable dtLeaveCodes = LoadLeaveSetup();
                gvLeaveCode.DataSource = dtLeaveCodes;
                gvLeaveCode.DataBind();
                // Sets the initial visibility of the leave-setup button from the dropdown's
                // starting value; after that, ddlReportType_SelectedIndexChanged keeps it in step
                // with the user's choice.
                if (ddlReportType.SelectedValue == "FTE")
                    btnLeaveSetup.Visible = false;
                else
                {
                    btnLeaveSetup.Visible = true;
                }
            }
        }
        /// <summary>
        /// Chooses the template and the matching loader from rptType, fills the template with the
        /// loaded DataSet and returns the open workbook. Any value other than "FTE" takes the
        /// working-report branch. It returns null only when the loader gives back null.
        /// </summary>
        private ExcelFile CreateReport(string rptType)
        {
            
            XlsFile xls = new XlsFile(true);
            string TemplateFile = "";
            DataSet ds = new DataSet();
            // The template and the loader are chosen together, because each template expects the
            // particular columns its loader adds to the DATA table.
            if(rptType == "FTE")
            {
                TemplateFile = "../upload/reportflex/FTE_Report_MELRARA.xls";
                ds = LoadData_FTE();
            }
            else
            {
                TemplateFile = "../upload/reportflex/FTE_Working_Report.xls";
                ds = LoadData_FTEWorking();
            }

            // Both branches above assign a non-empty path, so the else branch is reached only if
            // one of them is later changed to leave TemplateFile blank.
            if (!string.IsNullOrEmpty(TemplateFile))
            {
                // The relative template path is resolved against this page's folder by MapPath, so
                // moving the page changes which file is opened.
                xls.Open(Page.MapPath(TemplateFile));


                // The report engine is disposed when the block ends, but the XlsFile it filled is
                // returned still open, and the caller saves it.
                using (FlexCelReport flex = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        flex.AddTable(ds);
                        // Exposes the raw login period string to the template as the PERIOD value,
                        // alongside the tables in ds.
                        flex.SetValue("PERIOD", Lorrerex.WebUtil.LoginSession.Period);
                        // Run writes the results into xls in place, so the same object that was
                        // opened from the template is returned.
                        flex.Run(xls);
                        return xls;
                    }
                    else
                        return null;
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Produces the working-report DataSet. It first derives period-level figures (calendar
        /// days, working days, working days less public holidays, FTE factor), then gives each
        /// visible employee totals for overtime hours, paid days and leave, and finally sums those
        /// per cost centre and job level into one DATA row for each cost centre.
        /// </summary>
        public DataSet LoadData_FTEWorking()
        {

            // The first four characters of the period are taken as the year used to match the
            // holidays' FINPERIOD. A period string shorter than four characters makes Substring
            // throw.
            string Year = Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4);
            OpenDB();
            DateTime periodEndDate, periodStartDate;
            // The "5.0DAYS" pay group's row for the period supplies the start and end dates that
            // every later date filter in this method uses.
            string payGroup = "5.0DAYS";
            string OTpayGroup = "OVERTIME";

            // If the pay group has no row for the period, these stay at DateTime's default value
            // and calenderDays and the working days stay 0, so every period-level output becomes
            // 0.
            periodStartDate = new DateTime();
            periodEndDate = new DateTime();

            DateTime OTperiodStartDate, OTperiodEndDate;
            OTperiodStartDate = new DateTime();
            OTperiodEndDate = new DateTime();
            double WD1 = 0, WD2 = 0;
            TimeSpan ts;
            int calenderDays = 0;
            double workingDaysInPayperiod = 0;

            DataTable dtPayGroupPeriod = new DataTable();
            string sql = "SELECT  * FROM PGRP_TRX  WHERE PAY_GROUP = @payGroup AND PERIOD= @period ";
            Dictionary<string, object> parametersPayGroupPeriod = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "payGroup",payGroup },
                {DbConn.ParamSyntax + "period",Lorrerex.WebUtil.LoginSession.Period }
            };
            // FillTable reports failure through its return value and DbConn.ErrMsg, not an
            // exception, so each query is followed by an explicit check that throws.
            bool isCompleted = DbConn.FillTable(sql, true, ref dtPayGroupPeriod, parametersPayGroupPeriod);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);
            if (dtPayGroupPeriod != null && dtPayGroupPeriod.Rows.Count > 0)
            {
                // .Date drops any stored time, so the later inclusive date comparisons work on
                // whole days.
                periodStartDate = dtPayGroupPeriod.Rows[0]["START_DATE"].ToDateTime().Date;
                periodEndDate = dtPayGroupPeriod.Rows[0]["END_DATE"].ToDateTime().Date;
                WD1 = dtPayGroupPeriod.Rows[0]["WORK_DAY1"].ToDouble();
                WD2 = dtPayGroupPeriod.Rows[0]["WORK_DAY2"].ToDouble();
                // Both end dates count. For example, a start of 1 March and an end of 31 March
                // give ts.Days = 30, so calenderDays = 31.
                ts = periodEndDate - periodStartDate;
                calenderDays = ts.Days + 1;
                // Working days are not counted from the calendar; they are the sum of WORK_DAY1
                // and WORK_DAY2 as stored on the pay-group row, for example 11 + 11 = 22.
                workingDaysInPayperiod = WD1 + WD2;

            }
            // This per-day figure is only written to the output, rounded. The leave-hours
            // conversion further down uses its own literal 8.8, so changing one does not change
            // the other.
            double hoursWork = 8.80;
            double NumberOfHoursWorkedPerDay = hoursWork;
            // 44.0 is a double literal, so the division is not truncated as integer division would
            // be. For example, 31 calendar days give 44 × 31 / 7 = 194.857…, which is later
            // written as 194.86.
            double FTEfactor = (44.0 * calenderDays) / 7;
            double HoliDayExclude = 0;
            double TotalWorkingDays = 0;

            DataTable dtHoliday = new DataTable();
            // Holidays are selected inclusively between the period dates and only for the
            // FINPERIOD equal to the four-character year taken above.
            sql = "SELECT  * FROM [PUBLIC]   WHERE [DATE] >= @periodStartDate AND  [DATE] <= @periodEndDate AND [FINPERIOD]= @loginYr ORDER BY [DATE],[DESC]";
            Dictionary<string, object> holidayDays = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "periodStartDate",periodStartDate },
                {DbConn.ParamSyntax + "periodEndDate",periodEndDate },
                {DbConn.ParamSyntax + "loginYr",Year }
            };

            isCompleted = DbConn.FillTable(sql, true, ref dtHoliday, holidayDays);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);
            // With no holidays in range, HoliDayExclude stays 0 and TotalWorkingDays equals
            // workingDaysInPayperiod.
            if (dtHoliday != null && dtHoliday.Rows.Count > 0)
            {
                // Only holidays that do not fall on a Sunday are subtracted. For example, three
                // holidays with one on a Sunday give 2, so 22 working days become 20.
                HoliDayExclude = ExcludeFallOnSundayPublicHoliday(dtHoliday).ToDouble();
            }
            TotalWorkingDays = workingDaysInPayperiod - HoliDayExclude;



            DataTable dtOTDate = new DataTable();

            // Reads the first row of the "OVERTIME" pay group for the same period into the OT
            // start and end dates.
            sql = "SELECT  * FROM [PGRP_TRX]   WHERE [PAY_GROUP] = @OTpayGroup AND  [PERIOD]= @period";
            Dictionary<string, object> OTparametersPayGroup = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "OTpayGroup",OTpayGroup },
                {DbConn.ParamSyntax + "period",Lorrerex.WebUtil.LoginSession.Period }
            };

            isCompleted = DbConn.FillTable(sql, true, ref dtOTDate, OTparametersPayGroup);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);
            if (dtOTDate != null && dtOTDate.Rows.Count > 0)
            {
                OTperiodStartDate = dtOTDate.Rows[0]["START_DATE"].ToDateTime().Date;
                OTperiodEndDate = dtOTDate.Rows[0]["END_DATE"].ToDateTime().Date;
            }




            DataTable dtCusCode = new DataTable();
            // All CST-category codes in code order. These rows become the report rows, so the
            // output order follows CODE.
            sql = "SELECT  ID,CODE,[DESC],LONG_DESC, CATEGORY, GROUP_CODE FROM CODE\r\n" +
                    " WHERE CATEGORY = 'CST' ORDER BY CODE";

            isCompleted = DbConn.FillTable(sql, true, ref dtCusCode);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);

            DataTable dtGLCode = new DataTable();
            // The same CST codes, with MAPCODE exposed as COSTCTR; this mapping supplies each
            // report row's GL_CODE.
            sql = "SELECT CODE,MAPCODE AS COSTCTR FROM CODE WHERE CATEGORY = 'CST'; ";

            isCompleted = DbConn.FillTable(sql, true, ref dtGLCode);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);

            // Keeps only codes that have a non-blank mapping, so a cost centre without one never
            // appears in the report.
            EnumerableRowCollection<DataRow> glCodeRows = dtGLCode.AsEnumerable().Where(c => c.Field<string>("COSTCTR").ToTrim() != "");
            // CopyToDataTable throws on an empty sequence, hence the Any check. The fallback is a
            // table with no columns at all.
            DataTable dtGlCode = glCodeRows.Any() ? glCodeRows.CopyToDataTable() : new DataTable();


            DataTable dtEmpServ = new DataTable();
            // One service row per employee for the period, joined to employee details. It keeps
            // employees not terminated before the period start and hired by the period end. Later
            // steps read COST_CENTRE, JOBLEVEL and COMPANY from the service columns (T.*).
            sql = @"
	SELECT  T.*, E.EMP_NAME, E.EMP_ALIAS, E.DEPARTMENT_CODE, E.SECTION_CODE, E.COST_CENTRE_CODE, E.DIVISION_CODE,	
	E.COMPANY_CODE, E.CATEGORY_CODE, E.JOB_GRADE_CODE, E.OCCUPATION_CODE, E.LOCATION_CODE, E.BRANCH_CODE, E.HIRED_DATE,	
	E.TERMINATION_DATE, E.TEL_NO, E.EMAIL_AC_NO, E.PAY_GROUP, E.CLASSIFICATION_CODE ,E.REASON_TERMINATE_CODE 	
	FROM EMPSERV T 	
	INNER JOIN EMPLOYEE E 	
	ON T.EMP_NO = E.EMP_NO 	
	WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= @periodStartDate) 	
	AND (HIRED_DATE <= @periodEndDate) 	
	AND T.PERIOD = @period	
	ORDER BY T.EMP_NO	";
            Dictionary<string, object> int_param = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "periodStartDate",periodStartDate },
                {DbConn.ParamSyntax + "periodEndDate",periodEndDate },
                {DbConn.ParamSyntax + "period",Lorrerex.WebUtil.LoginSession.Period }
            };
            isCompleted = DbConn.FillTable(sql, true, ref dtEmpServ, int_param);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);




            DataTable dtEmployee = new DataTable();
            // Starts from every employee with a non-blank number. The fragments appended below
            // narrow it to the employees this user may see, and the result is applied to the
            // service rows by matching EMP_NO.
            sql = @"
 SELECT EMP_NO FROM EMPLOYEE where EMP_NO<>'' ";
            Dictionary<string, object> empParam = new Dictionary<string, object>();

            string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // "Y" adds EMP_NO = '', which cannot hold together with EMP_NO <> '', so the list is
            // empty. "Q" excludes the employees picked by the session's WQUERY fragment.
            if (SIsWageHIde == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            // A company filter is applied only when the session company is neither empty nor
            // "ALL"; it is the one condition passed as a parameter.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sql = sql + "and EMPLOYEE.COMPANYCODE=@companyCode ";
                empParam.Add(DbConn.ParamSyntax + "companyCode", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);
            }
            // The UQUERY, XQuery and QueryParamEMP fragments from session are appended verbatim,
            // so each must already be a complete continuation of the WHERE clause, including its
            // leading connector.
            if (((EPayrollToken)Session["EPayrollToken"]).UQUERY != "")
                sql += ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)Session["EPayrollToken"]).XQuery != "")
                sql += ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)Session["EPayrollToken"]).QueryParamEMP != "")
                sql += ((EPayrollToken)Session["EPayrollToken"]).QueryParamEMP;
           

            bool EmpisCompleted = DbConn.FillTable(sql, true, ref dtEmployee, empParam);


            // Trimmed numbers are compared here and below, so padding in stored EMP_NO values does
            // not prevent a match.
            string[] empNos = dtEmployee.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();

            // Array.Contains is a linear scan done once for each service row, so the cost grows
            // with employees × service rows.
            EnumerableRowCollection<DataRow> empServrows = dtEmpServ.AsEnumerable().Where(a => empNos.Contains(a.Field<string>("EMP_NO").ToTrim()));
            DataTable dtEmpLatestServ = empServrows.Any() ? empServrows.CopyToDataTable() : new DataTable();

            DataTable dtOverTime = new DataTable();
            // Overtime frequency summed per employee from P_HTRX rows of type OVERTIME in the
            // login period.
            sql = @"
	SELECT EMPCODE, SUM(FREQUENCY) AS FREQ	
	FROM P_HTRX	
	WHERE PERIOD = @period	
	AND TRANSTYPE = 'OVERTIME'	
	GROUP BY EMPCODE	";
            Dictionary<string, object> overTimeParam = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "period",Lorrerex.WebUtil.LoginSession.Period }
            };
            isCompleted = DbConn.FillTable(sql, true, ref dtOverTime, overTimeParam);
            if (!isCompleted)
                throw new Exception("Get Pay Over Time: " + DbConn.ErrMsg);

            // Restricts overtime rows to employees that survived the visibility filter above.
            string[] empovertime = dtEmpLatestServ.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
            EnumerableRowCollection<DataRow> overTimeRows = dtOverTime.AsEnumerable().Where(a => empovertime.Contains(a.Field<string>("EMPCODE").ToTrim()));
            DataTable dtEmpOverTime = overTimeRows.Any() ? overTimeRows.CopyToDataTable() : new DataTable();

            DataTable dtTimeSheet = new DataTable();
            // Only approved timesheet entries dated inside the pay-group period.
            sql = @"
	SELECT  ID,STATUS,EMP_NO,DATE,WDAY,OTIMEIN,OTIMEOUT,TIMEIN,TIMEOUT,	
	WORKGROUP,SHIFT,ACTUAL_SHIFT,EMP_REMARK,SUP_REMARK,LV,ODD,ACCUM_HRS,	
	WK_HRS,NM_HRS,LT_HRS,UT_HRS,LIEU_HRS,_OT1,_OT2,_OT3,_DR1,_DR2,_DR3,_DR4,_ALW1,_ALW2,_ALW3,DISABLED,	
	TYPE,PERIOD,PAY_PERIOD,PAY_CYCLE 	
	FROM TMS_TRANS  	
	WHERE [DATE] >= @periodStartDate	
	AND [DATE] <=  @periodEndDate	
	AND [STATUS] LIKE 'APPROVED%' 	
	ORDER BY EMP_NO, DATE, TYPE, ID	";
            Dictionary<string, object> timeSheetParam = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "periodStartDate",periodStartDate },
                {DbConn.ParamSyntax + "periodEndDate",periodEndDate }
            };
            isCompleted = DbConn.FillTable(sql, true, ref dtTimeSheet, timeSheetParam);
            if (!isCompleted)
                throw new Exception("Get TimeSheet Data: " + DbConn.ErrMsg);

            // Keeps entries where any of the four _DR flags equals 1. Field<double?> requires
            // those columns to be numeric doubles or null; another stored type makes the cast
            // throw.
            EnumerableRowCollection<DataRow> timeSheetRows = dtTimeSheet.AsEnumerable().Where(e => e.Field<double?>("_DR1") == 1
                || e.Field<double?>("_DR2") == 1
                || e.Field<double?>("_DR3") == 1
                || e.Field<double?>("_DR4") == 1);
            DataTable dtTimeSheetDR = timeSheetRows.Any() ? timeSheetRows.CopyToDataTable() : new DataTable();

            // TOTAL_OTHOURS = overtime frequency + NM_HRS of that employee's flagged timesheet
            // entries; for example 5 + 8 + 8 = 21.
            dtEmpLatestServ.Columns.Add("TOTAL_OTHOURS", typeof(double));
            foreach (DataRow empRow in dtEmpLatestServ.Rows)
            {
                double otFrequency = 0, normalHours = 0;
                string empnumber = empRow["EMP_NO"].ToTrim();
                // When there are no rows at all, the lookup is skipped and the employee keeps 0.
                if (dtEmpOverTime.Rows.Count > 0)
                {
                    EnumerableRowCollection<DataRow> empOTRows = dtEmpOverTime.AsEnumerable().Where(e => e.Field<string>("EMPCODE").ToTrim() == empnumber);
                    otFrequency = empOTRows.AsEnumerable().Select(e => e.Field<double?>("FREQ").ToDouble()).ToArray().Sum();
                }
                if (dtTimeSheetDR.Rows.Count > 0)
                {
                    EnumerableRowCollection<DataRow> empTimeSheetRows = dtTimeSheetDR.AsEnumerable().Where(e => e.Field<string>("EMP_NO").ToTrim() == empnumber);
                    normalHours = empTimeSheetRows.AsEnumerable().Select(e => e.Field<double?>("NM_HRS").ToDouble()).ToArray().Sum();
                }
                empRow["TOTAL_OTHOURS"] = otFrequency + normalHours;
            }
            // AcceptChanges only marks the in-memory rows as unchanged; nothing here is written to
            // the database.
            dtEmpLatestServ.AcceptChanges();

            DataTable dtPayDay = new DataTable();
            // The BASIC pay code's frequency, summed per employee, is treated as that employee's
            // paid days.
            sql = @"
	  SELECT EMPCODE, SUM(FREQUENCY) AS PAYDAY
	  FROM P_HTRX 	
	  WHERE PERIOD = @period	
	  AND PAYCODE = 'BASIC'	
	  GROUP BY EMPCODE	";
            Dictionary<string, object> payDayParam = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "period",Lorrerex.WebUtil.LoginSession.Period }
            };
            isCompleted = DbConn.FillTable(sql, true, ref dtPayDay, payDayParam);
            if (!isCompleted)
                throw new Exception("Get Phtrx Data: " + DbConn.ErrMsg);

            // FORMULA1 is paid days and FORMULA2 is working days minus paid days. For example, 22
            // working days and 15 paid give 15 and 7.
            dtEmpLatestServ.Columns.Add("FORMULA1", typeof(double));
            dtEmpLatestServ.Columns.Add("FORMULA2", typeof(double));
            foreach (DataRow empRow in dtEmpLatestServ.Rows)
            {
                double payDays = 0, formula1 = 0, formula2 = 0;
                string empnumber = empRow["EMP_NO"].ToTrim();
                // When the pay-day table has rows but not for this employee, FORMULA2 becomes the
                // full working days (22 in the example). When the table is entirely empty, both
                // stay 0.
                if (dtPayDay.Rows.Count > 0)
                {
                    EnumerableRowCollection<DataRow> empPayDayRows = dtPayDay.AsEnumerable().Where(e => e.Field<string>("EMPCODE").ToTrim() == empnumber);
                    payDays = empPayDayRows.AsEnumerable().Select(e => e.Field<double?>("PAYDAY").ToDouble()).ToArray().Sum();
                    formula1 = payDays;
                    formula2 = workingDaysInPayperiod - payDays;
                }
                empRow["FORMULA1"] = formula1;
                empRow["FORMULA2"] = formula2;
            }
            dtEmpLatestServ.AcceptChanges();

            DataTable dtLeaveSetup = new DataTable();
            // Leave codes whose MAPCODE1 is 'T', as seeded by LoadLeaveSetup and toggled by
            // btnSave_Click, are the ones counted as leave taken.
            sql = "SELECT CODE AS ITEM_CODE FROM CUSTOMIZED_CODE WHERE CATEGORY='LEA' AND MAPCODE1 = 'T'";
            isCompleted = DbConn.FillTable(sql, true, ref dtLeaveSetup);
            if (!isCompleted)
                throw new Exception("Get Leave Code Setup: " + DbConn.ErrMsg);

            string[] leavecodesarray = dtLeaveSetup.AsEnumerable().Select(e => e.Field<string>("ITEM_CODE").ToTrim()).ToArray();

            DataTable dtLeaveTrx = new DataTable();
            // Approved leave inside the period, excluding rows whose STATUS is 'L' but keeping
            // rows whose STATUS is null.
            sql = @"
	SELECT  * FROM LEAV_TRX  	
	WHERE ([STATUS]<>'L' OR [STATUS] IS NULL)  	
	AND [DATE] >=@periodStartDate	
	AND [DATE] <= @periodEndDate	
	AND APPROVED  = 'Y'	";
            Dictionary<string, object> leaveTrxParam = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "periodStartDate",periodStartDate },
                {DbConn.ParamSyntax + "periodEndDate",periodEndDate }
            };
            isCompleted = DbConn.FillTable(sql, true, ref dtLeaveTrx, leaveTrxParam);
            if (!isCompleted)
                throw new Exception("Get Leave Tran Data: " + DbConn.ErrMsg);

            EnumerableRowCollection<DataRow> leaveTrxRows = dtLeaveTrx.AsEnumerable().Where(e => leavecodesarray.Contains(e.Field<string>("LEAVE_CODE").ToTrim()));
            DataTable dtReportLeave = leaveTrxRows.Any() ? leaveTrxRows.CopyToDataTable() : new DataTable();

            // Leave is expressed in days: full days plus hours divided by 8.8. For example, 2 days
            // and 4.4 hours give 2.5.
            dtEmpLatestServ.Columns.Add("TOTAL_LEAVE_TAKEN", typeof(double));
            foreach (DataRow empRow in dtEmpLatestServ.Rows)
            {
                double leaveDays = 0, leaveHoursInDays = 0;
                string empnumber = empRow["EMP_NO"].ToTrim();
                if (dtReportLeave.Rows.Count > 0)
                {
                    EnumerableRowCollection<DataRow> empLeaveRows = dtReportLeave.AsEnumerable().Where(e => e.Field<string>("EMPCODE").ToTrim() == empnumber);
                    leaveDays = empLeaveRows.AsEnumerable().Select(e => e.Field<double?>("DAY").ToDouble()).ToArray().Sum();
                    leaveHoursInDays = empLeaveRows.AsEnumerable().Select(e => e.Field<double?>("HOUR").ToDouble()).ToArray().Sum() / 8.8;
                }
                empRow["TOTAL_LEAVE_TAKEN"] = leaveDays + leaveHoursInDays;
            }
            dtEmpLatestServ.AcceptChanges();

            // A cost centre becomes a report row only if it is used by at least one visible
            // employee and also has a non-blank GL mapping; its columns are then taken from the
            // full CST code rows.
            string[] costCentres = dtEmpLatestServ.AsEnumerable().Select(e => e.Field<string>("COST_CENTRE").ToTrim()).ToArray();
            EnumerableRowCollection<DataRow> row = dtGlCode.AsEnumerable().Where(c => costCentres.Contains(c.Field<string>("CODE").ToTrim()));
            string[] costCentresrecord = row.AsEnumerable().Select(c => c.Field<string>("CODE").ToTrim()).ToArray();
            EnumerableRowCollection<DataRow> rowRecord = dtCusCode.AsEnumerable().Where(c => costCentresrecord.Contains(c.Field<string>("CODE").ToTrim()));
            // With no matching cost centres, this is a column-less empty table. The columns added
            // below still make DATA a valid but empty table.
            DataTable dtCostCenter = rowRecord.Any() ? rowRecord.CopyToDataTable() : new DataTable();

            dtCostCenter.Columns.Add("MGT_COUNT", typeof(double));
            dtCostCenter.Columns.Add("NONMGT_COUNT", typeof(double));
            dtCostCenter.Columns.Add("GL_CODE");
            dtCostCenter.Columns.Add("TOTAL_OT_HRS", typeof(double));
            dtCostCenter.Columns.Add("MGT_RESIGNED", typeof(double));
            dtCostCenter.Columns.Add("MGT_NEW_HIRED", typeof(double));
            dtCostCenter.Columns.Add("NONMGT_RESIGNED", typeof(double));
            dtCostCenter.Columns.Add("NONMGT_NEW_HIRED", typeof(double));
            dtCostCenter.Columns.Add("MGT_LEAVE", typeof(double));
            dtCostCenter.Columns.Add("NONMGT_LEAVE", typeof(double));
            dtCostCenter.Columns.Add("WORKING_DAYS", typeof(double));
            dtCostCenter.Columns.Add("EXCLUDE_PH_WORKING_DAYS", typeof(double));
            dtCostCenter.Columns.Add("CALENDAR_DAYS", typeof(double));
            dtCostCenter.Columns.Add("NUMBER_OF_HOURS_WORKED_PER_DAY", typeof(double));
            dtCostCenter.Columns.Add("FTE_FACTOR", typeof(double));



            // DESC normally comes from the CST code query; it is added only when the fallback
            // table lacks it, so the template always finds the column.
            if (!dtCostCenter.Columns.Contains("DESC"))
            {
                dtCostCenter.Columns.Add("DESC");
            }
            // Every figure below counts only employees of this cost centre whose COMPANY is one of
            // the two codes tested. The period-level values written at the end are the same on
            // every row.
            foreach (DataRow r in dtCostCenter.Rows)
            {
                Int32 MT = 0, NM = 0;
                double TotalOTHrs = 0, MgtResigned = 0, MgtNewHired = 0, NonMgtResigned = 0, NonMgtNewHired = 0, MgtLeave = 0, NonMgtLeave = 0;
              
                string cct = r["CODE"].ToTrim();

                // Headcount keeps employees still employed at the period end. With an end date of
                // 31 March, a termination on 31 March is counted but one on 30 March is not.
                MT = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "MGT"
                    && (
                        e.Field<DateTime?>("TERMINATION_DATE") == null
                        || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                       )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                NM = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "NONMGT"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                // Overtime hours are summed over all job levels and include terminated employees.
                // TOTAL_OTHOURS is set for every row above, so Field<double> never meets a null
                // here.
                EnumerableRowCollection<DataRow> otRows = dtEmpLatestServ.AsEnumerable().Where(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT"));
                TotalOTHrs = otRows.AsEnumerable().Select(e => e.Field<double>("TOTAL_OTHOURS")).ToArray().Sum();

                // Leavers must terminate on or after the start and strictly before the end, the
                // complement of the headcount rule, so a termination on the end date is counted as
                // headcount, not as a leaver. Their paid days (FORMULA1) are summed, not their
                // count.
                EnumerableRowCollection<DataRow> mgtResignedRows = dtEmpLatestServ.AsEnumerable().Where(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "MGT"
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() < periodEndDate
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT"));
                MgtResigned = mgtResignedRows.AsEnumerable().Select(e => e.Field<double>("FORMULA1")).ToArray().Sum();

                // New hires are hired within the period, both ends inclusive, and their FORMULA2
                // values are summed.
                EnumerableRowCollection<DataRow> mgtNewHiredRows = dtEmpLatestServ.AsEnumerable().Where(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "MGT"
                    && e.Field<DateTime?>("HIRED_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("HIRED_DATE").ToDateTime() <= periodEndDate
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT"));
                MgtNewHired = mgtNewHiredRows.AsEnumerable().Select(e => e.Field<double>("FORMULA2")).ToArray().Sum();

                EnumerableRowCollection<DataRow> nonMgtResignedRows = dtEmpLatestServ.AsEnumerable().Where(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "NONMGT"
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() < periodEndDate
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT"));
                NonMgtResigned = nonMgtResignedRows.AsEnumerable().Select(e => e.Field<double>("FORMULA1")).ToArray().Sum();

                EnumerableRowCollection<DataRow> nonMgtNewHiredRows = dtEmpLatestServ.AsEnumerable().Where(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "NONMGT"
                    && e.Field<DateTime?>("HIRED_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("HIRED_DATE").ToDateTime() <= periodEndDate
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT"));
                NonMgtNewHired = nonMgtNewHiredRows.AsEnumerable().Select(e => e.Field<double>("FORMULA2")).ToArray().Sum();

                // Leave is summed by job level with no hire or termination date test, so employees
                // who left during the period still contribute.
                EnumerableRowCollection<DataRow> mgtLeaveRows = dtEmpLatestServ.AsEnumerable().Where(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "MGT"
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT"));
                MgtLeave = mgtLeaveRows.AsEnumerable().Select(e => e.Field<double>("TOTAL_LEAVE_TAKEN")).ToArray().Sum();

                EnumerableRowCollection<DataRow> nonMgtLeaveRows = dtEmpLatestServ.AsEnumerable().Where(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "NONMGT"
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT"));
                NonMgtLeave = nonMgtLeaveRows.AsEnumerable().Select(e => e.Field<double>("TOTAL_LEAVE_TAKEN")).ToArray().Sum();

                // Searches the unfiltered mapping table; the first row with this CODE wins if
                // codes repeat.
                EnumerableRowCollection<DataRow> glCodeRows1 = dtGLCode.AsEnumerable().Where(c => c.Field<string>("CODE").ToTrim() == cct);
                if (glCodeRows1.Any())
                    r["GL_CODE"] = glCodeRows1.First()["COSTCTR"].ToTrim();
                r["MGT_COUNT"] = MT;
                r["NONMGT_COUNT"] = NM;
                r["TOTAL_OT_HRS"] = TotalOTHrs;
                r["MGT_RESIGNED"] = MgtResigned;
                r["MGT_NEW_HIRED"] = MgtNewHired;
                r["NONMGT_RESIGNED"] = NonMgtResigned;
                r["NONMGT_NEW_HIRED"] = NonMgtNewHired;
                r["MGT_LEAVE"] = MgtLeave;
                r["NONMGT_LEAVE"] = NonMgtLeave;
                r["WORKING_DAYS"] = workingDaysInPayperiod;
                r["EXCLUDE_PH_WORKING_DAYS"] = TotalWorkingDays;
                r["CALENDAR_DAYS"] = calenderDays;
                // Rounded away from zero to two places, so 8.80 stays 8.8 and 194.857… becomes
                // 194.86.
                r["NUMBER_OF_HOURS_WORKED_PER_DAY"] = Math.Round(NumberOfHoursWorkedPerDay, 2, MidpointRounding.AwayFromZero);
                r["FTE_FACTOR"] = Math.Round(FTEfactor, 2, MidpointRounding.AwayFromZero);

            }
            dtCostCenter.AcceptChanges();
            // The template binds to the table by this name, and LoadData_FTE uses the same name.
            dtCostCenter.TableName = "DATA";
            DataSet dataSetOESC = new DataSet();


            dataSetOESC.Tables.Add(dtCostCenter.Copy());
            return dataSetOESC;
        }
        /// <summary>
        /// Produces the FTE-report DataSet for each cost centre: active headcount at period end for
        /// job grades 1 to 6 and for each job level, plus counts of leavers for five
        /// termination-reason codes. It shares its start with LoadData_FTEWorking: pay-group dates,
        /// CST codes, service rows and the visible-employee filter.
        /// </summary>
        public DataSet LoadData_FTE()
        {

            OpenDB();
            DateTime periodEndDate, periodStartDate;
            string payGroup = "5.0DAYS";
            periodStartDate = new DateTime();
            periodEndDate = new DateTime();

            DataTable dtPayGroupPeriod = new DataTable();
            string sql = "SELECT  * FROM PGRP_TRX  WHERE PAY_GROUP = @payGroup AND PERIOD= @period ";
            Dictionary<string, object> parametersPayGroupPeriod = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "payGroup",payGroup },
                {DbConn.ParamSyntax + "period",Lorrerex.WebUtil.LoginSession.Period }
            };
            bool isCompleted = DbConn.FillTable(sql, true, ref dtPayGroupPeriod, parametersPayGroupPeriod);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);
            if (dtPayGroupPeriod != null && dtPayGroupPeriod.Rows.Count > 0)
            {
                // Convert.ToDateTime keeps any stored time of day, whereas LoadData_FTEWorking
                // strips it with .Date, so boundary comparisons here include the time part.
                periodStartDate = Convert.ToDateTime(dtPayGroupPeriod.Rows[0]["START_DATE"]);
                periodEndDate = Convert.ToDateTime(dtPayGroupPeriod.Rows[0]["END_DATE"]);
            }



            DataTable dtCusCode = new DataTable();
            sql = "SELECT  ID,CODE,[DESC],LONG_DESC, CATEGORY, GROUP_CODE FROM CODE\r\n" +
                    " WHERE CATEGORY = 'CST' ORDER BY CODE";

            isCompleted = DbConn.FillTable(sql, true, ref dtCusCode);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);


            DataTable dtTermReasonCode = new DataTable();
            // Termination-reason codes with their MAPCODE; each leaver column below is tied to one
            // MAPCODE value.
            sql = "SELECT  CODE, [DESC], MAPCODE FROM CODE\r\n" +
                    " WHERE CATEGORY = 'TER' ORDER BY CODE";

            isCompleted = DbConn.FillTable(sql, true, ref dtTermReasonCode);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);


            // Each reason resolves to the first CODE whose MAPCODE matches, or null if none does.
            string TerCodeResigned = dtTermReasonCode.AsEnumerable().Where(z => z.Field<string>("MAPCODE").ToTrim() == "9LEAVR").Select(y => y.Field<string>("CODE").ToTrim()).FirstOrDefault();
            string TerCodeTerm = dtTermReasonCode.AsEnumerable().Where(z => z.Field<string>("MAPCODE").ToTrim() == "9LEAVT").Select(y => y.Field<string>("CODE").ToTrim()).FirstOrDefault();
            string TerCodeTransfer = dtTermReasonCode.AsEnumerable().Where(z => z.Field<string>("MAPCODE").ToTrim() == "9LEAVF").Select(y => y.Field<string>("CODE").ToTrim()).FirstOrDefault();
            string TerCodeEndCtrt = dtTermReasonCode.AsEnumerable().Where(z => z.Field<string>("MAPCODE").ToTrim() == "9LEAVC").Select(y => y.Field<string>("CODE").ToTrim()).FirstOrDefault();
            string TerCodeEndTrg = dtTermReasonCode.AsEnumerable().Where(z => z.Field<string>("MAPCODE").ToTrim() == "9LEAVE").Select(y => y.Field<string>("CODE").ToTrim()).FirstOrDefault();


            DataTable dtGLCode = new DataTable();
            sql = "SELECT CODE,MAPCODE AS COSTCTR FROM CODE WHERE CATEGORY = 'CST'; ";

            isCompleted = DbConn.FillTable(sql, true, ref dtGLCode);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);

            EnumerableRowCollection<DataRow> glCodeRows = dtGLCode.AsEnumerable().Where(c => c.Field<string>("COSTCTR").ToTrim() != "");
            DataTable dtGlCode = glCodeRows.Any() ? glCodeRows.CopyToDataTable() : new DataTable();


            DataTable dtEmpServ = new DataTable();
            sql = @"
	SELECT  T.*, E.EMP_NAME, E.EMP_ALIAS, E.DEPARTMENT_CODE, E.SECTION_CODE, E.COST_CENTRE_CODE, E.DIVISION_CODE,	
	E.COMPANY_CODE, E.CATEGORY_CODE, E.JOB_GRADE_CODE, E.OCCUPATION_CODE, E.LOCATION_CODE, E.BRANCH_CODE, E.HIRED_DATE,	
	E.TERMINATION_DATE, E.TEL_NO, E.EMAIL_AC_NO, E.PAY_GROUP, E.CLASSIFICATION_CODE ,E.REASON_TERMINATE_CODE 	
	FROM EMPSERV T 	
	INNER JOIN EMPLOYEE E 	
	ON T.EMP_NO = E.EMP_NO 	
	WHERE (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= @periodStartDate) 	
	AND (HIRED_DATE <= @periodEndDate) 	
	AND T.PERIOD = @period	
	ORDER BY T.EMP_NO	";
            Dictionary<string, object> int_param = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "periodStartDate",periodStartDate },
                {DbConn.ParamSyntax + "periodEndDate",periodEndDate },
                {DbConn.ParamSyntax + "period",Lorrerex.WebUtil.LoginSession.Period }
            };
            isCompleted = DbConn.FillTable(sql, true, ref dtEmpServ, int_param);
            if (!isCompleted)
                throw new Exception("Get Pay Group: " + DbConn.ErrMsg);



            DataTable dtEmployee = new DataTable();
            // Same visibility filtering as in LoadData_FTEWorking: the wage-hide option, the
            // company, and the session fragments appended verbatim.
            sql = @"
 SELECT EMP_NO FROM EMPLOYEE where EMP_NO<>''	";
            Dictionary<string, object> empParam = new Dictionary<string, object>();

            string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (SIsWageHIde == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sql = sql + "and EMPLOYEE.COMPANYCODE=@companyCode ";
                empParam.Add(DbConn.ParamSyntax + "companyCode", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);
            }
            if (((EPayrollToken)Session["EPayrollToken"]).UQUERY != "")
                sql += ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)Session["EPayrollToken"]).XQuery != "")
                sql += ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)Session["EPayrollToken"]).QueryParamEMP != "")
                sql += ((EPayrollToken)Session["EPayrollToken"]).QueryParamEMP;
            DbConn.FillTable(sql, true, ref dtEmployee, empParam);


            string[] empNos = dtEmployee.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();

            EnumerableRowCollection<DataRow> empServrows = dtEmpServ.AsEnumerable().Where(a => empNos.Contains(a.Field<string>("EMP_NO").ToTrim()));
            DataTable dtEmpLatestServ = empServrows.Any() ? empServrows.CopyToDataTable() : new DataTable();

            // As in the working report, only cost centres that are both used by a visible employee
            // and mapped to a GL code become rows.
            string[] costCentres = dtEmpLatestServ.AsEnumerable().Select(e => e.Field<string>("COST_CENTRE").ToTrim()).ToArray();
            EnumerableRowCollection<DataRow> row = dtGlCode.AsEnumerable().Where(c => costCentres.Contains(c.Field<string>("CODE").ToTrim()));
            string[] costCentresrecord = row.AsEnumerable().Select(c => c.Field<string>("CODE").ToTrim()).ToArray();
            EnumerableRowCollection<DataRow> rowRecord = dtCusCode.AsEnumerable().Where(c => costCentresrecord.Contains(c.Field<string>("CODE").ToTrim()));
            DataTable dtCostCenter = rowRecord.Any() ? rowRecord.CopyToDataTable() : new DataTable();

            dtCostCenter.Columns.Add("GL_CODE");
            dtCostCenter.Columns.Add("GS_COUNT", typeof(double));
            dtCostCenter.Columns.Add("TL_COUNT", typeof(double));
            dtCostCenter.Columns.Add("AM_COUNT", typeof(double));
            dtCostCenter.Columns.Add("MGR_COUNT", typeof(double));
            dtCostCenter.Columns.Add("DH_COUNT", typeof(double));
            dtCostCenter.Columns.Add("LC_COUNT", typeof(double));
            dtCostCenter.Columns.Add("MGT_COUNT", typeof(double));
            dtCostCenter.Columns.Add("NONMGT_COUNT", typeof(double));
            dtCostCenter.Columns.Add("RESIGNED_COUNT", typeof(double));
            dtCostCenter.Columns.Add("TERM_COUNT", typeof(double));
            dtCostCenter.Columns.Add("TRANSFER_COUNT", typeof(double));
            dtCostCenter.Columns.Add("ENDCTRT_COUNT", typeof(double));
            dtCostCenter.Columns.Add("ENDTRG_COUNT", typeof(double));



            if (!dtCostCenter.Columns.Contains("DESC"))
            {
                dtCostCenter.Columns.Add("DESC");
            }
            // The grade and level counts use the same two company codes and the same
            // active-at-period-end rule as the working report.
            foreach (DataRow r in dtCostCenter.Rows)
            {
                Int32 GS = 0, TL = 0, AM = 0, MR = 0, DH = 0, LC = 0, MT = 0, NM = 0;
                Int32 RecS = 0, TM = 0, MT_TR = 0, EC_TRS = 0, ET_TRS = 0;
               
                string cct = r["CODE"].ToTrim();

                // Six counts match the trimmed job_grade exactly against "6", "5", "4", "3", "2"
                // and "1" in turn. A value such as "06" matches none of them.
                GS = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("job_grade").ToTrim()=="6"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                TL = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("job_grade").ToTrim() == "5"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                AM = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("job_grade").ToTrim() == "4"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                MR = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("job_grade").ToTrim() == "3"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                DH = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("job_grade").ToTrim() == "2"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                LC = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("job_grade").ToTrim() == "1"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                // Job-level counts sit beside the grade counts, so one employee can appear in both
                // a grade column and a level column.
                MT = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "MGT"
                    && (
                        e.Field<DateTime?>("TERMINATION_DATE") == null
                        || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                       )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                NM = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<string>("JOBLEVEL").ToTrim() == "NONMGT"
                    && (
                            e.Field<DateTime?>("TERMINATION_DATE") == null
                            || e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodEndDate
                           )
                    && (e.Field<string>("COMPANY").ToTrim() == "SINAZ" || e.Field<string>("COMPANY").ToTrim() == "SINAZMGT")
                );
                // Leaver counts include terminations on both period ends and do not test COMPANY.
                // When a reason code was not found, the target is an empty string, so leavers
                // whose trimmed reason code is empty are counted instead.
                RecS = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() <= periodEndDate
                    && e.Field<string>("REASON_TERMINATE_CODE").ToTrim()==(string.IsNullOrEmpty(TerCodeResigned)?"":TerCodeResigned)

                );
                TM = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() <= periodEndDate
                    && e.Field<string>("REASON_TERMINATE_CODE").ToTrim() == (string.IsNullOrEmpty(TerCodeTerm) ? "" : TerCodeTerm)

                );
                MT_TR = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() <= periodEndDate
                    && e.Field<string>("REASON_TERMINATE_CODE").ToTrim() == (string.IsNullOrEmpty(TerCodeTransfer) ? "" : TerCodeTransfer)

                );
                EC_TRS = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() <= periodEndDate
                    && e.Field<string>("REASON_TERMINATE_CODE").ToTrim() == (string.IsNullOrEmpty(TerCodeEndCtrt) ? "" : TerCodeEndCtrt)
                );
                ET_TRS = dtEmpLatestServ.AsEnumerable().Count(e => e.Field<string>("COST_CENTRE").ToTrim() == cct
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() >= periodStartDate
                    && e.Field<DateTime?>("TERMINATION_DATE").ToDateTime() <= periodEndDate
                    && e.Field<string>("REASON_TERMINATE_CODE").ToTrim() == (string.IsNullOrEmpty(TerCodeEndTrg) ? "" : TerCodeEndTrg)
                );
                // GL_CODE is taken from the first mapping row for this code, as in the working
                // report.
                EnumerableRowCollection<DataRow> glCodeRows1 = dtGLCode.AsEnumerable().Where(c => c.Field<string>("CODE").ToTrim() == cct);
                if (glCodeRows1.Any())
                    r["GL_CODE"] = glCodeRows1.First()["COSTCTR"].ToTrim();
                r["GS_COUNT"] = GS;
                r["TL_COUNT"] = TL;
                r["AM_COUNT"] = AM;
                r["MGR_COUNT"] = MR;
                r["DH_COUNT"] = DH;
                r["LC_COUNT"] = LC;
                r["MGT_COUNT"] = MT;
                r["NONMGT_COUNT"] = NM;
                r["RESIGNED_COUNT"] = RecS;
                r["TERM_COUNT"] = TM;
                r["TRANSFER_COUNT"] = MT_TR;
                r["ENDCTRT_COUNT"] = EC_TRS;
                r["ENDTRG_COUNT"] = ET_TRS;

            }
            dtCostCenter.AcceptChanges();
            // The same DATA name as the working loader, which is what the FTE template refers to.
            dtCostCenter.TableName = "DATA";
            DataSet dataSetOESC = new DataSet();


            dataSetOESC.Tables.Add(dtCostCenter.Copy());
            return dataSetOESC;
        }

        /// <summary>
        /// Seeds CUSTOMIZED_CODE with any LEA code from CODE that it lacks, marked 'T' so new leave
        /// codes are included in the report by default, then returns every LEA row with an
        /// IS_REPORT flag for the grid. The left join with the IS NULL test makes repeated calls
        /// insert nothing new.
        /// </summary>
        public DataTable LoadLeaveSetup()
        {
            //LOAD LEAVE CODE
            OpenDB();
            DataTable dt = new DataTable();

            /*INSERT LEAVCODE INTO CUSTOMIZED_CODE IF DATA NOT EXIST YET */
            string sql = $@"
	   INSERT INTO CUSTOMIZED_CODE (CODE, CATEGORY, DESCR, MAPCODE1, MAPCODE2)	
	   SELECT A.CODE, A.CATEGORY, A.[DESC], 'T', NULL	
	   FROM CODE AS A	
	   LEFT JOIN CUSTOMIZED_CODE AS B	
	   ON A.CATEGORY = B.CATEGORY	
	   AND A.CODE = B.CODE	
	   WHERE A.CATEGORY = 'LEA'	
	   AND B.CODE IS NULL;	";
            bool isExecuted = DbConn.ExecuteNonQuery(sql, false);
            if (!isExecuted)
                throw new Exception("Failed to populate leave code: " + DbConn.ErrMsg);


                    // Any MAPCODE1 other than 'T', including null, is shown as 'F', so the grid's
                    // flag only ever has two values.
                    sql = $@"
	SELECT CODE, DESCR,CASE WHEN MAPCODE1 = 'T' THEN 'T' ELSE 'F' END AS IS_REPORT	
	FROM CUSTOMIZED_CODE	
	WHERE CATEGORY = 'LEA'	";
            bool isCompleted = DbConn.FillTable(sql, true, ref dt);
            if (!isCompleted)
                throw new Exception("Get Leave Code: " + DbConn.ErrMsg);



            return dt;
        }

        public void UpdateLeaveSetup()
        {
        }

        /// <summary>
        /// Counts the holiday rows whose date is not a Sunday. Each row counts separately, so two
        /// rows for the same weekday date add 2. An empty table returns 0.
        /// </summary>
        public int ExcludeFallOnSundayPublicHoliday(DataTable dt)
        {
            int NumberOfPublicHolidayDays = 0;
            DateTime dtdate;
            dtdate = new DateTime();

            try
            {
                foreach (System.Data.DataRow dtrow in dt.Rows)
                {
                    // .Date drops the time of day, so only the calendar date decides the weekday.
                    dtdate = dtrow["DATE"].ToDateTime().Date;

                    if (dtdate.DayOfWeek != DayOfWeek.Sunday)
                    {
                        NumberOfPublicHolidayDays = NumberOfPublicHolidayDays + 1;
                    }


                }
            }


            catch (Exception ex)
            {

                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees it as if there were no try block.
                throw;
            }
            return NumberOfPublicHolidayDays;
        }
        /// <summary>
        /// Shows the leave-setup button only for the "FTEW" report type, since leave codes affect
        /// only the working report.
        /// </summary>
        protected void ddlReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlReportType.SelectedValue == "FTEW")
                    btnLeaveSetup.Visible = true;
                else
                    btnLeaveSetup.Visible = false;
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, true, ex);
            }
        }
        /// <summary>
        /// Builds the chosen report and streams it as an .xlsx attachment. The value of the hidden
        /// TokenValue field is returned in a fileDownloadToken cookie alongside the file. Any
        /// exception is shown in a message box instead of a download.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            try
            {
                ExcelFile wd = null;
                string rptType  = ddlReportType.SelectedValue;
                wd = CreateReport(rptType);
                // The download name follows the same test as CreateReport: "FTE" gives FTE_Report,
                // and anything else gives FTE_Working_Report.
                var rptName = rptType == "FTE" ? "FTE_Report" : "FTE_Working_Report";
                rptName += ".xlsx";
                // A null workbook produces no response body and no message, so the page simply
                // posts back.
                if (wd != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Autofits row heights across the whole workbook, with an adjustment
                        // factor of 1, before saving to the in-memory stream.
                        wd.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        wd.Save(ms, TFileFormats.Xlsx);
                        ms.Position = 0;
                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        // Content-Length is set from the saved stream, so it matches the bytes
                        // written by BinaryWrite.
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + rptName + "");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        // Ends the response after the flush so that nothing from the normal page
                        // render is appended to the file.
                        Response.End();
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message.ToString(), true, ex);
            }
        }
        protected void btnLeaveSetup_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Writes each grid row's checkbox back to MAPCODE1 as 'T' or 'F', which decides which
        /// leave codes LoadData_FTEWorking counts. Rows are updated one statement at a time, and
        /// the loop stops at the first failed update, whose error is shown in a message box.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDB();

                for (int i = 0; i < gvLeaveCode.Rows.Count; i++)
                {
                    // The grid's item template must contain controls with these IDs and types;
                    // otherwise FindControl returns null or the cast throws.
                    Label lblCode = (Label)gvLeaveCode.Rows[i].FindControl("lblCode");
                    Label lblDesc = (Label)gvLeaveCode.Rows[i].FindControl("lblDesc");
                    CheckBox chkIsReport = (CheckBox)gvLeaveCode.Rows[i].FindControl("chkIsReport");

                    string isReport = chkIsReport.Checked ? "T" : "F";

                    string sql = $@"
	UPDATE  CUSTOMIZED_CODE 	
	SET MAPCODE1 = @MAPCODE	
	WHERE CATEGORY = 'LEA'	
	AND CODE =@CODE	";

                    Dictionary<string, object> parameterCusCode = new Dictionary<string, object>();
                    // The code is trimmed before matching, so padding from the label does not stop
                    // the update from finding its row.
                    parameterCusCode.Add("CODE", lblCode.Text.Trim());
                    parameterCusCode.Add("MAPCODE", isReport);

                    bool isExecuted = DbConn.ExecuteNonQuery(sql, false, parameterCusCode);
                    if (!isExecuted)
                        throw new Exception("Failed to update leave code: " + DbConn.ErrMsg);
                }
                // Reached only after every row's update succeeded.
                MsgBoxPayroll(Page, MessageIcon.Success, "Saved Scuccessfully.");

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, true, ex);
            }
        }
    }
}
