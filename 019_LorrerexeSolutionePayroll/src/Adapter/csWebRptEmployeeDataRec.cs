/*
 * Builds an allowance-by-employee Excel report and fills the filter drop-downs for it. LoadData
 * assembles five SQL queries from the session tokens and the chosen employee range, allowance-code
 * range and grouping. It loads them as named tables into the connection's DataSet and trims
 * trailing spaces from their text columns. CreateReport opens a template workbook, passes that
 * DataSet to a FlexCel report, sets UserID and runs it. FillInDropDownList fills paired from/to
 * employee and allowance-code lists, and OpenTableEmpAllow returns a distinct allowance-code list.
 * LoadData, CreateReport and FillInDropDownList all read LoginToken and EPayrollToken from the
 * current HTTP session.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// Report adapter whose only state is an error-message field; each call takes its period,
    /// company and user context from the current HTTP session rather than from instance fields.
    /// </summary>
    public class csWebRptEmployeeDataRec
    {
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Report layouts; GetTPaperSize accepts any of them and returns Letter for each.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        #region Utils

        /// <summary>
        /// Backing field for ErrMsg; OpenTableEmpAllow sets it from the connection when its query
        /// fails.
        /// </summary>
        protected string sErrMsg;

        /// <summary>
        /// Get/Set Error message
        /// </summary>
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can be placed between quotes in a SQL string,
        /// e.g. O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion Utils


        #region LoadData

        /// <summary>
        /// Returns the connection's DataSet holding GROUPTABLE, EMPALLOWTABLE, EMPALLOWTABLEDTL,
        /// CompanyTable and USERID, or null when the group query cannot be opened. The employee and
        /// allowance-code ranges are inclusive string BETWEEN comparisons. isAllData false drops
        /// employees terminated before the period year; isExcludeEndDate drops allowances that
        /// ended before the period month.
        /// </summary>
        public DataSet LoadData(ref DbConnect dbConn, string DDLGROUPBy1, string DDLGROUPBy2, string empno1, string empno2, string code1, string code2, bool isAllData, bool isExcludeEndDate)
        {
            var isHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            var wagequery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string lwagequery = "";
            // With SIsWageHIde "Y" every query gains EMP_NO='', which matches only rows whose
            // employee number is empty.
            if (isHideWage == "Y")
            {
                lwagequery = lwagequery + " and EMPLOYEE.EMP_NO='' ";
            }
            // With "Q" the session's WQUERY condition is appended inside the subquery, and every
            // employee it selects is excluded.
            if (isHideWage == "Q")
            {
                lwagequery = lwagequery + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wagequery + ") ";
            }

            // Quotes are doubled here, before any of these values is concatenated into SQL.
            // DDLGROUPBy1 must not be null, because it is upper-cased below.
            empno1 = EscapeSqlValue(empno1);
            empno2 = EscapeSqlValue(empno2);
            code1 = EscapeSqlValue(code1);
            code2 = EscapeSqlValue(code2);
            DDLGROUPBy1 = EscapeSqlValue(DDLGROUPBy1);
            DDLGROUPBy2 = EscapeSqlValue(DDLGROUPBy2);

            string GroupTable = "";
            string GroupTableMaster = "";
            string GroupTableMain = "";
            string GroupTableChild = "";
            string GroupTableDetail = "";

            string ReportOption1 = "";
            string ReportOption2 = "";
            string ReportOption3 = "";
            string ReportOption4 = "";

            // The login period must have at least six characters: characters 0–3 are used as the
            // year in the SQL filters and characters 4–5 as the month.
            string sPeriod = ((WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().ToUpper().TrimEnd();

            string s_Period;
            s_Period = ((WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string gPeriodYear;
            gPeriodYear = ((WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            string sToday = gPeriodYear + s_Period.Substring(4, 2).ToString().TrimEnd() + "01";
            sToday = gPeriodYear + "0101";
            string XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            ReportFlexAdapter reportObj = new ReportFlexAdapter();
            // Day count of the period month, used to build endDateForCondition, the month-end date
            // for the end-date filter.
            int iDaysInMonth = reportObj.GetDaysInMonth(ref dbConn, s_Period);
            string companySeln = reportObj.GetCompanySelectionSQL(ref dbConn);

            EMSGlobal emsglobal = new EMSGlobal();
            var emsGlobalQuery = emsglobal.EmsGlobalQuery();
            emsglobal = null;


            // Produces year-month-day for the last day of the period month; with month 02 and 28
            // days it reads <year>-02-28.
            string sAsAtDate = gPeriodYear + "-" + s_Period.Substring(4, 2).ToString().TrimEnd() + "-" + iDaysInMonth.ToString().TrimEnd();
            string endDateForCondition = sAsAtDate;
            sAsAtDate = gPeriodYear + "1231";
            // Inclusive EMP_NO range, followed by XQuery and the global query appended exactly as
            // they come, so each must be empty or start with a SQL connective.
            string sFilter = " and EMPLOYEE.EMP_NO between '" + empno1 + "' and '" + empno2 + "'  " + XQuery + emsGlobalQuery;
            // The four ReportOption strings become literal columns of CompanyTable and echo the
            // chosen filters as header text; the fourth has no trailing comma because it ends the
            // select list.
            ReportOption1 = "'Employee  No   : " + empno1 + " to " + empno2 + "' as ReportOption1, ";
            ReportOption2 = "'Allowance Code : " + code1 + " to " + code2 + "' as ReportOption2, ";
            ReportOption3 = "'Group 1        : " + DDLGROUPBy1 + "' as ReportOption3, ";
            ReportOption4 = "'Group 2        : " + DDLGROUPBy2 + "' as ReportOption4 ";


            #region Sql Grouping
            // Group 1 picks which EMP_PROS column (DEPARTMENT, COST_CENTRE or COMPANYCODE) becomes
            // the group code. Each lookup takes the employee's latest record by
            // Pay_Effective_Date, then CareerID, or an empty string when there is none. Any other
            // value gives one blank group. DDLGROUPBy2 is only shown in the header text.
            if (DDLGROUPBy1.ToUpper() == "DEPARTMENT")
            {
                // GroupTable lists distinct department codes with their CODE description among
                // employees who hold an allowance in the range. KeyFldTbl2 and KeyFldTbl3 are
                // built from the same employee-number-plus-code expression, so master and detail
                // rows of one employee share a key.
                GroupTable = "Select distinct isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by Pay_Effective_Date Desc, CareerID desc),space(0)) as GroupCodeMaster,  (SELECT     TOP 1 [DESC] from CODE where CATEGORY='DEP' and Code=isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by Pay_Effective_Date Desc, CareerID desc),space(0))) as GroupDesc from Employee where EMPLOYEE.Emp_No in (Select EMP_No from EMP_ALW Where Allow_Code between '" + code1 + "' and '" + code2 + "' ) ";
                GroupTableMain = ", EMPLOYEE.EMP_NO + isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl2, isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeChild ";
                GroupTableDetail = " ,EMPLOYEE.EMP_NO + isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl3, isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeDetail ";
            }
            else if (DDLGROUPBy1.ToUpper() == "COST CENTRE")
            {
                // The description subquery here looks only at EMP_PROS records effective on or
                // before the first day of the period month (sPeriod followed by 01); the code
                // column takes the latest record with no date limit.
                GroupTable = "Select distinct isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) as GroupCodeMaster,  (SELECT     TOP 1 [DESC] from CODE where CATEGORY='CST' and Code=isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and Pay_Effective_Date<=cast('" + sPeriod + "01' as DateTime) order by Pay_Effective_Date Desc, CareerID desc),space(0))) as GroupDesc from Employee where EMPLOYEE.Emp_No in (Select EMP_No from EMP_ALW Where Allow_Code between '" + code1 + "' and '" + code2 + "' ) ";
                GroupTableMain = " ,EMPLOYEE.EMP_NO + isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl2, isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeChild ";
                GroupTableDetail = ", EMPLOYEE.EMP_NO + isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl3, isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeDetail ";
            }
            else if (DDLGROUPBy1.ToUpper() == "COMPANY")
            {
                GroupTable = "Select distinct isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) as GroupCodeMaster,  (SELECT     TOP 1 [DESC] from CODE where CATEGORY='COM' and Code=isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by Pay_Effective_Date Desc, CareerID desc),space(0))) as GroupDesc from Employee where Employee.Emp_No in (Select EMP_No from EMP_ALW Where Allow_Code between '" + code1 + "' and '" + code2 + "' ) ";
                GroupTableMain = ", EMPLOYEE.EMP_NO + isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl2, isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeChild ";
                GroupTableDetail = ", EMPLOYEE.EMP_NO + isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl3, isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeDetail ";
            }
            else
            {
                // Without a recognised grouping, every employee falls into one blank group and the
                // keys are just the employee number.
                GroupTable = "Select distinct '' as GroupCodeMaster,  '' as GroupDesc from Employee where Employee.Emp_No in (Select EMP_No from EMP_ALW Where Allow_Code between '" + code1 + "' and '" + code2 + "' ) ";
                GroupTableMain = ", EMPLOYEE.EMP_NO as KeyFldTbl2, '' GroupCodeChild ";
                GroupTableDetail = ", EMPLOYEE.EMP_NO as KeyFldTbl3, '' GroupCodeDetail ";
            }
            #endregion

            // sFilter and the wage condition are appended to the group query after its range
            // subquery.
            GroupTable = GroupTable + " and EMPLOYEE.emp_no is not null  " + sFilter + lwagequery;
            // Master query: one row per employee holding an allowance in the range, with the
            // latest department and cost centre codes and their CODE descriptions, plus the group
            // columns chosen above.
            GroupTableMaster = "   SELECT     EMPLOYEE.EMP_NO, EMP_NAME,  (Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc) as Department_Code ,  (Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc) as  COST_CENTRE_CODE,        (SELECT     TOP 1 [DESC] from CODE where CATEGORY='DEP' and Code=(Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc)) as DEPTDESC,    (SELECT     TOP 1 [DESC] from CODE where CATEGORY='CST' and Code=(Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  order by Pay_Effective_Date Desc, CareerID desc)) as COSTDESC " + GroupTableMain + "   FROM         EMPLOYEE where Emp_No in (Select EMP_No from EMP_ALW Where Allow_Code between '" + code1 + "' and '" + code2 + "' ) " + XQuery + emsGlobalQuery + lwagequery;
            GroupTableMaster = GroupTableMaster + " and EMPLOYEE.emp_no is not null  " + sFilter + lwagequery;
            // Keeps employees with no termination date or one falling in the period year or later;
            // with period year Y, an employee terminated in Y stays and one terminated in Y-1 is
            // dropped.
            if (!isAllData)
            {
                GroupTable = GroupTable + " and ((EMPLOYEE.Termination_Date is null) or (Year(EMPLOYEE.Termination_Date) >= " + sPeriod.Substring(0, 4) + " ))  ";
                GroupTableMaster = GroupTableMaster + " and ((EMPLOYEE.Termination_Date is null) or (Year(EMPLOYEE.Termination_Date) >= " + sPeriod.Substring(0, 4) + " ))  ";
            }
            // ORDER BY is appended only after every condition, because no WHERE text may follow
            // it.
            GroupTableMaster += " order by EMPLOYEE.EMP_NO asc ";
            // Detail query: one row per allowance, pairing EMP_ALW with EMPLOYEE (the join
            // condition is added after the optional filters). AMT and TAMT are the expressions
            // Query.Decrypt builds for EPayrollSession.IsEncrypt. With HideWage Y they become -1
            // and 0. IS_PAY_MONTHLY T maps to END and F to MID. Dates whose year is 1900 or
            // earlier become null.
            GroupTableChild = "Select ALLOW_CODE, '" + isHideWage + "' as HideWage, case when '" + isHideWage + "' ='Y' then -1 else " + Query.Decrypt("AMT", EPayrollSession.IsEncrypt) + " end as AMT,\r\n REPAYMENT_TIMES, CURR_CODE, \r\n (SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE=EMP_ALW.ALLOW_CODE AND YEAR=" + sPeriod.Substring(0, 4) + ") As AllowDesc, \r\n EMP_ALW.EMP_NO, \r\n case when (IS_PAY_MONTHLY = 'T') then 'END' when (IS_PAY_MONTHLY = 'F') then 'MID' Else IS_PAY_MONTHLY end as IS_PAY_MONTHLY , \r\n case when '" + isHideWage + "' = 'Y' then 0 else " + Query.Decrypt("TAMT", EPayrollSession.IsEncrypt) + " end as TAMT, START_MTH, \r\n END_MTH, START_YEAR, END_YEAR, case when Year(EFFDATE)<= 1900 then null else EFFDATE end as EFFDATE, case when Year(ENDDATE)<= 1900\r\n then null else ENDDATE end as ENDDATE , case when Year(STARTDATE)<= 1900 then null else Startdate end as STARTDATE " + GroupTableDetail + " from  EMP_ALW,\r\n EMPLOYEE Where Allow_Code between '" + code1 + "' and '" + code2 + "' " + sFilter + XQuery + emsGlobalQuery;
            if (!isAllData)
            {
                GroupTableChild = GroupTableChild + " and ((EMPLOYEE.Termination_Date is null) or (Year(EMPLOYEE.Termination_Date) >= " + sPeriod.Substring(0, 4) + " ))  ";
            }
            // Keeps an allowance with no end date, one ending on or after the month end, or one
            // ending inside the pay group's PGRP_TRX window for this period. If no PGRP_TRX row
            // exists, both subqueries give null, BETWEEN matches nothing, and only the first two
            // tests apply.
            if (isExcludeEndDate)
            {
                GroupTableChild = GroupTableChild + " and ((EMP_ALW.ENDDATE is null) or (EMP_ALW.ENDDATE >= '" + endDateForCondition + "' ) or ";
                GroupTableChild = GroupTableChild + " (EMP_ALW.ENDDATE  between  (select [START_DATE] from PGRP_TRX where PGRP_TRX.PAY_GROUP = EMPLOYEE.PAY_GROUP and PGRP_TRX.[YEAR]='" + sPeriod.Substring(0, 4) + "' and PGRP_TRX.[PERIOD]= '" + sPeriod + "') and (select [END_DATE] from PGRP_TRX where PGRP_TRX.PAY_GROUP = EMPLOYEE.PAY_GROUP and PGRP_TRX.[YEAR]='" + sPeriod.Substring(0, 4) + "' and PGRP_TRX.[PERIOD]= '" + sPeriod + "')))";
            }
            // EMP_ALW and EMPLOYEE are joined here on EMP_NO; without this line every allowance
            // row would pair with every employee.
            GroupTableChild = GroupTableChild + " and EMP_ALW.EMP_NO = EMPLOYEE.EMP_NO  " + lwagequery;
            GroupTableChild += " order by Allow_Code ";

            string s_Today = "2009";
            s_Today = ((WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0, 4);

            string sCoyName = reportObj.GetCompanyNameLogon(ref dbConn);
            string sUID = "";
            string sCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            sUID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();

            // An empty session company code falls back to a CompanyCode from Companies fetched
            // with DlookUpStr2; an empty Country defaults to SINGAPORE.
            if (sCompanyCode == "") sCompanyCode = reportObj.DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");
            if (sUID == "") sUID = "SINGAPORE";

            // CompanyTable has one row: the session company's name plus the four option columns.
            string GroupTableFilter = "select Top 1  companyname  , " + ReportOption1 + ReportOption2 + ReportOption3 + ReportOption4 + "  from Companies where CompanyCode='" + sCompanyCode + "' ";

            // The upper-cased user id has its quotes doubled and is selected as a literal; the
            // query returns a row only if some company has a non-empty name.
            string Useridstring = EscapeSqlValue(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper());

            string SqlUserID = "select Top 1 '" + Useridstring + "' as UserID from Companies Where (IsNull(CompanyName,'') <> '') order by CompanyName asc";

            bool blnOpenGroupTable;
            // The group query is opened first as a check; if it fails, null is returned before any
            // table is loaded, and CreateReport then runs the template with UserID alone.
            blnOpenGroupTable = dbConn.OpenTable(GroupTable, "GROUPTABLE");
            if (!blnOpenGroupTable)
            {
                return null;
            }

            DataTable DGroupTable = new DataTable();
            DataTable DGroupTableMaster = new DataTable();
            DataTable DGroupTableChild = new DataTable();
            DataTable DGroupTableCompanyAddAdd = new DataTable();
            DataTable DGroupTableUID = new DataTable();

            // Each query is loaded into dbConn.dbDataSet under the name given here, and the tables
            // are read back by the same names below, so the names must stay in step.
            reportObj.FillDataSetForReport(ref dbConn, GroupTable, "GROUPTABLE");
            reportObj.FillDataSetForReport(ref dbConn, GroupTableMaster, "EMPALLOWTABLE");
            reportObj.FillDataSetForReport(ref dbConn, GroupTableChild, "EMPALLOWTABLEDTL");
            reportObj.FillDataSetForReport(ref dbConn, GroupTableFilter, "CompanyTable");
            reportObj.FillDataSetForReport(ref dbConn, SqlUserID, "USERID");


            DGroupTable = dbConn.dbDataSet.Tables["GROUPTABLE"];
            DGroupTableMaster = dbConn.dbDataSet.Tables["EMPALLOWTABLE"];
            DGroupTableChild = dbConn.dbDataSet.Tables["EMPALLOWTABLEDTL"];
            DGroupTableCompanyAddAdd = dbConn.dbDataSet.Tables["CompanyTable"];
            DGroupTableUID = dbConn.dbDataSet.Tables["USERID"];


            // Trailing spaces are removed in place; a DBNull value becomes an empty string,
            // because DBNull.ToString returns "".
            foreach (DataRow tDR in DGroupTable.Rows)
            {
                tDR["GroupCodeMaster"] = tDR["GroupCodeMaster"].ToString().TrimEnd();
                tDR["GroupDesc"] = tDR["GroupDesc"].ToString().TrimEnd();

            }


            // Only trailing spaces are removed, so in KeyFldTbl2 the padding between the employee
            // number and the group code stays.
            foreach (DataRow tDR in DGroupTableMaster.Rows)
            {
                tDR["EMP_NO"] = tDR["EMP_NO"].ToString().TrimEnd();
                tDR["EMP_NAME"] = tDR["EMP_NAME"].ToString().TrimEnd();
                tDR["DEPARTMENT_CODE"] = tDR["DEPARTMENT_CODE"].ToString().TrimEnd();
                tDR["COST_CENTRE_CODE"] = tDR["COST_CENTRE_CODE"].ToString().TrimEnd();
                tDR["COSTDESC"] = tDR["COSTDESC"].ToString().TrimEnd();
                tDR["DEPTDESC"] = tDR["DEPTDESC"].ToString().TrimEnd();
                tDR["GroupCodeChild"] = tDR["GroupCodeChild"].ToString().TrimEnd();
                tDR["KeyFldTbl2"] = tDR["KeyFldTbl2"].ToString().TrimEnd();
            }
            // The same trimming on detail rows; KeyFldTbl3 and GroupCodeDetail are trimmed in the
            // same way as the matching master columns.
            foreach (DataRow tdR in DGroupTableChild.Rows)
            {
                tdR["EMP_NO"] = tdR["EMP_NO"].ToString().TrimEnd();
                tdR["ALLOW_CODE"] = tdR["ALLOW_CODE"].ToString().TrimEnd();
                tdR["CURR_CODE"] = tdR["CURR_CODE"].ToString().TrimEnd();
                tdR["AllowDesc"] = tdR["AllowDesc"].ToString().TrimEnd();
                tdR["IS_PAY_MONTHLY"] = tdR["IS_PAY_MONTHLY"].ToString().TrimEnd();
                tdR["KeyFldTbl3"] = tdR["KeyFldTbl3"].ToString().TrimEnd();
                tdR["GroupCodeDetail"] = tdR["GroupCodeDetail"].ToString().TrimEnd();
            }


            foreach (DataRow temp in DGroupTableUID.Rows)
            {
                temp["UserID"] = temp["UserID"].ToString().TrimEnd();
            }
            foreach (DataRow temp in DGroupTableCompanyAddAdd.Rows)
            {
                temp["CompanyName"] = temp["CompanyName"].ToString().TrimEnd();
            }

            reportObj = null;
            // The connection's own DataSet object is returned, not a new one built here.
            return dbConn.dbDataSet;
        }

        #endregion LoadData

        #region Report

        /// <summary>
        /// Create need function
        /// </summary>
        /// <returns></returns>
        public ExcelFile CreateReport(ref DbConnect dbConn, string fileName, string DDLGROUPBy1, string DDLGROUPBy2, string empno1, string empno2, string code1, string code2, bool isAllData, bool isExcludeEndDate = false)
        {
            // Read before the try block, so a missing session token throws to the caller instead
            // of reaching the catch below.
            var Useridstring = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            try
            {
                // The workbook is created here; an empty or null fileName returns null without
                // opening a template.
                ExcelFile xlsFile = new XlsFile(true);

                if (!string.IsNullOrEmpty(fileName))
                {
                    // open the template file
                    xlsFile.Open(fileName);
                    // The FlexCelReport is disposed when the using block ends; the filled xlsFile
                    // is returned and stays usable.
                    using (FlexCelReport _xlsReport = new FlexCelReport())
                    {
                        //Get Data
                        DataSet ds = new DataSet();
                        ds = LoadData(ref dbConn, DDLGROUPBy1, DDLGROUPBy2, empno1, empno2, code1, code2, isAllData, isExcludeEndDate);

                        // A null DataSet means the group query failed; the report still runs, with
                        // no tables added.
                        if (ds != null)
                        {
                            _xlsReport.AddTable(ds);
                        }

                        //translate excel markers and write report output
                        _xlsReport.SetValue("UserID", Useridstring);
                        // Runs the template inside xlsFile in memory; the caller decides how to
                        // save or stream it.
                        _xlsReport.Run(xlsFile);

                        return xlsFile;
                    }


                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Every exception ends in a null return without setting ErrMsg; GC.Collect runs
                // only when the message contains OutOfMemoryException.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    return null;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns Letter for every report type; the argument is not read.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter;
        }


        /// <summary>
        /// Clears and refills both employee lists with the same items, and both code lists with the
        /// same items. Its queries go through the csReportFlex token, while dbConn is used only for
        /// the days-in-month and company-selection calls. Returns an empty string.
        /// </summary>
        public string FillInDropDownList(ref DbConnect dbConn, DropDownList DDLEMP_NO1, DropDownList DDLEMP_NO2, DropDownList DDLCode1, DropDownList DDLCode2)
        {
            string strHTML = "";
            DbToken tDbToken = new DbToken();
            tDbToken = csReportFlex.GetDataConnToken();

            string sPeriod = ((WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string sCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            string gPeriodYear = ((WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            // sToday ends as the first of January of the login year, and sAsAtDate (below) as year
            // plus 1231, so the range covers the whole year.
            string sToday = gPeriodYear + sPeriod.Substring(4, 2).ToString().TrimEnd() + "01";
            sToday = gPeriodYear + "0101";
            string XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            ReportFlexAdapter reportObj = new ReportFlexAdapter();
            int iDaysInMonth = reportObj.GetDaysInMonth(ref dbConn, sPeriod);
            string companySeln = reportObj.GetCompanySelectionSQL(ref dbConn);

            EMSGlobal emsglobal = new EMSGlobal();
            var emsGlobalQuery = emsglobal.EmsGlobalQuery();
            emsglobal = null;

            string sAsAtDate = gPeriodYear + sPeriod.Substring(4, 2).ToString().TrimEnd() + iDaysInMonth.ToString().TrimEnd();
            sAsAtDate = gPeriodYear + "1231";
            // Keeps employees whose last payment date falls within the year, is null, equals the
            // literal compared here, or falls in a later year, and who belong to the session
            // company.
            string sFilter1 = " and (LAST_PAYMENT_DATE BETWEEN '" + sToday + "' AND '" + sAsAtDate + "'";
            sFilter1 = sFilter1 + " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + gPeriodYear + "<YEAR(LAST_PAYMENT_DATE)) AND COMPANYCODE='" + sCompanyCode + "'";
            sFilter1 = sFilter1 + emsGlobalQuery + XQuery;

            DataTable DDLAllowanceCodesTable = new DataTable();
            string SqlDDLEmpCodes = "Select distinct Emp_No, Emp_Name  from Employee Where IsNull(EMP_NO,'') <> '' " + sFilter1 + " order by EMP_NO ";

            // Employee numbers and names are read into this table, which the loop below walks.
            DDLAllowanceCodesTable = csReportFlex.FillDataSetForReport(tDbToken, SqlDDLEmpCodes, "DDLAllowanceCodesTable");
            // Show item value in DDL

            int iDDLItemIndex = 0;

            DDLEMP_NO1.Items.Clear();
            DDLEMP_NO2.Items.Clear();

            // Items.Add(string) appends an item whose text and value are both the number. The text
            // is then replaced by "number - name" with the number right-trimmed, while Value keeps
            // the untrimmed number.
            foreach (DataRow temp in DDLAllowanceCodesTable.Rows)
            {
                string tDDLItemValue = Convert.ToString(temp["EMP_NO"]);
                string tDDLItemText = Convert.ToString(temp["EMP_NAME"]);

                DDLEMP_NO1.Items.Add(tDDLItemValue);
                DDLEMP_NO1.Items[iDDLItemIndex].Text = tDDLItemValue.TrimEnd() + " - " + tDDLItemText;
                DDLEMP_NO1.Items[iDDLItemIndex].Value = tDDLItemValue;

                DDLEMP_NO2.Items.Add(tDDLItemValue);
                DDLEMP_NO2.Items[iDDLItemIndex].Text = tDDLItemValue.TrimEnd() + " - " + tDDLItemText;
                DDLEMP_NO2.Items[iDDLItemIndex].Value = tDDLItemValue;
                iDDLItemIndex++;

            }

            DDLAllowanceCodesTable = new DataTable();
            // Allowance codes come from EMP_ALW's own description column, with no employee,
            // company or period filter.
            string SqlDDLAllowanceCodes = "Select distinct Allow_code, [description] as AllowDesc  from EMP_ALW Where IsNull(Allow_code,'') <> '' order by Allow_code ";

            DDLAllowanceCodesTable = csReportFlex.FillDataSetForReport(tDbToken, SqlDDLAllowanceCodes, "DDLAllowanceCodesTable");
            // Show item value in DDL

            iDDLItemIndex = 0;

            DDLCode1.Items.Clear();
            DDLCode2.Items.Clear();

            foreach (DataRow temp in DDLAllowanceCodesTable.Rows)
            {
                string tDDLItemValue = Convert.ToString(temp["Allow_code"]);
                // Matches the AllowDesc column despite the different case, because DataTable
                // column lookup ignores case by default.
                string tDDLItemText = Convert.ToString(temp["Allowdesc"]);

                DDLCode1.Items.Add(tDDLItemValue);
                DDLCode1.Items[iDDLItemIndex].Text = tDDLItemValue.TrimEnd() + " - " + tDDLItemText;
                DDLCode1.Items[iDDLItemIndex].Value = tDDLItemValue;

                DDLCode2.Items.Add(tDDLItemValue);
                DDLCode2.Items[iDDLItemIndex].Text = tDDLItemValue.TrimEnd() + " - " + tDDLItemText;
                DDLCode2.Items[iDDLItemIndex].Value = tDDLItemValue;
                iDDLItemIndex++;

            }

            return strHTML;

        }

        /// <summary>
        /// Replaces dt with a new table of distinct trimmed allowance codes that have an ALLOWNCE
        /// row, labelled "code - description"; bWithTrans is not read. DISTINCT applies to the
        /// whole row, so a code whose ALLOWNCE descriptions differ between years appears once for
        /// each description.
        /// </summary>
        public bool OpenTableEmpAllow(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt)
        {

            dt = new DataTable();
            string sSql = @"
 SELECT 
 DISTINCT(RTRIM(A.ALLOW_CODE)) ALLOW_CODE
 , (RTRIM(A.ALLOW_CODE)) + ' - ' + RTRIM(B.[DESC]) AS[DESCRIPTION]
 FROM EMP_ALW A INNER JOIN ALLOWNCE B ON A.ALLOW_CODE = B.ALLOW_CODE
 WHERE ISNULL(A.ALLOW_CODE, '') <> ''
 ORDER BY ALLOW_CODE";


            // On failure the connection's error text is copied into ErrMsg and false is returned.
            bool BL = DbConn.OpenTable(sSql, ref dt); if (!BL) ErrMsg = DbConn.ErrMsg;

            return BL;
        }
        #endregion //Report
    }



}
