/*
 * Builds employee-listing SQL from the session's login period and the user's stored query, fills
 * web drop-down lists with the distinct values of a chosen field, and produces a FlexCel Excel
 * report from a template. GetSQLDDLValue and LoadData both derive a month-start and a month-end
 * date string from the LoginToken period. Both keep only employees hired by month end whose last
 * payment and termination dates are not before month start. FillDDLSelection runs the
 * GetSQLDDLValue query on the caller's connection, while CreateReport opens the template, calls
 * LoadData and hands the returned dataset's tables to FlexCelReport. Database failures copy
 * DbConnect.ErrMsg into ErrMsg and return false or null.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class csWebQuickEmpListAdapter
    {
        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Holds the last database error copied from DbConnect.ErrMsg by FillDDLSelection or
        /// LoadData; nothing in this class clears it on success, so read it only after a call
        /// reports failure.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. ab'c becomes
        /// ab''c; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region SELECTION
        /// <summary>
        /// Returns, without running it, a query whose single column CodeID lists the distinct
        /// values of the field named by sDDLItemBy (EMP_NO, EMP_NAME, DEPARTMENT_CODE or NEW_IC)
        /// for employees active in the login month, narrowed by the user's stored query fragment.
        /// </summary>
        public string GetSQLDDLValue(ref DbConnect dbConn, string sDDLItemBy)
        {
            // Period is read as a string whose characters 5 and 6 (Substring(4, 2)) are the month;
            // a Period shorter than six characters throws here.
            string cMonth = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string cYear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            // Month-start key in yyyyMMdd text form, e.g. Year "2024" and Period "202403" give
            // "20240301"; the SQL compares dates against these strings.
            string cYYYYMM = cYear + cMonth.Substring(4, 2).ToString().TrimEnd() + "01";

            Adapter.ReportFlexAdapter adapterReport = new Adapter.ReportFlexAdapter();
            int nNoOfDays = adapterReport.GetDaysInMonth(ref dbConn, cMonth);

            string cCompanyFilter = adapterReport.GetCompanySelectionSQL(ref dbConn);
            // Month-end key built from the day count the helper returns, e.g. 31 for the same
            // period gives "20240331".
            string cYYYYMMDD = cYear + cMonth.Substring(4, 2).ToString().TrimEnd() + nNoOfDays.ToString().TrimEnd();

            // ISNULL swaps a missing last-payment or termination date for 35000101, so employees
            // without those dates always pass the month-start test.
            string cAdditionalWhere =
                 " and  EMPLOYEE.HIRED_DATE <= '" + cYYYYMMDD + "'  " +
                 "  and  (ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= '" + cYYYYMM + "')     " +
                 "  and  (ISNULL( Employee.TERMINATION_DATE , '35000101') >= '" + cYYYYMM + "') ";

            // The value from GetCompanySelectionSQL is replaced by an empty string here, so each
            // later "+ cCompanyFilter" appends nothing.
            cCompanyFilter = "";
            // Default query; if sDDLItemBy matches no branch below it is returned as is, giving
            // distinct EMP_NO values with the date filter but without the stored query fragment or
            // any ordering.
            string querystringddlsql = " Select distinct EMP_NO as CodeID from Employee Where EMP_NO is not null " + cAdditionalWhere;
            string sWhereStr = "";
            // Stored query fragment; it may use the $EMPNO$ placeholder, which is replaced with
            // EMP_NO before the query is returned.
            sWhereStr = adapterReport.getUQueryXQuery();
            adapterReport = null; 
            if(sWhereStr == null){sWhereStr = "";}
            if (sDDLItemBy == "EMP_NO")
            {
                cAdditionalWhere = cAdditionalWhere + cCompanyFilter;
                // cAdditionalWhere is appended a second time on top of the copy already in the
                // default query; the repeated conditions give the same rows.
                querystringddlsql = querystringddlsql + cAdditionalWhere + sWhereStr;
                querystringddlsql = querystringddlsql + " Order by EMP_NO ";
            }
            else if (sDDLItemBy == "EMP_NAME")
            {
                querystringddlsql = " Select distinct EMP_NAME as CodeID from Employee Where EMP_NO is not null " ;
                cAdditionalWhere = cAdditionalWhere + cCompanyFilter;
                querystringddlsql = querystringddlsql + cAdditionalWhere;
                if (sWhereStr != "")
                {
                    querystringddlsql = querystringddlsql + sWhereStr;
                    querystringddlsql = querystringddlsql.Replace("$EMPNO$", " EMP_NO ");
                }
                querystringddlsql = querystringddlsql + " Order by EMP_NAME ";
            }
            else if (sDDLItemBy == "DEPARTMENT_CODE")
            {
                // Department comes from the employee's latest EMP_PROS row effective on or before
                // month end, so an employee with no such row yields a null CodeID.
                querystringddlsql =  " Select " +
                     "   (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and " +
                     "                PAY_EFFECTIVE_DATE <= '" + cYYYYMMDD + "' order by Pay_effective_date desc )  As CodeID " +
                     " from EMPLOYEE " +
                     " Where  EMPLOYEE.EMP_NO is not null " + sWhereStr;
                cAdditionalWhere = cAdditionalWhere + cCompanyFilter;
                querystringddlsql = querystringddlsql + cAdditionalWhere;
                querystringddlsql = querystringddlsql.Replace("$EMPNO$", " EMP_NO ");
                // Wrapping in an outer select lets DISTINCT collapse the per-employee department
                // values and order them by the CodeID alias.
                querystringddlsql = "select distinct codeid from ( " + querystringddlsql + " ) AA order by CodeId ";
            }
            else if (sDDLItemBy == "NEW_IC")
            {
                querystringddlsql = " Select distinct NEW_IC as CodeID from Employee Where EMP_NO is not null " + sWhereStr;
                cAdditionalWhere = cAdditionalWhere + cCompanyFilter;
                querystringddlsql = querystringddlsql + cAdditionalWhere;
                querystringddlsql = querystringddlsql.Replace("$EMPNO$", " EMP_NO ");
                querystringddlsql = querystringddlsql + " Order by NEW_IC ";
            }


            // Final placeholder pass covering the EMP_NO branch, which appends the fragment
            // without replacing $EMPNO$ itself.
            if (sWhereStr != "")
            {
                querystringddlsql = querystringddlsql.Replace("$EMPNO$", " EMP_NO ");
            }
            return (querystringddlsql);
        }
        #endregion

        #region FILLCOMBO
        /// <summary>
        /// Runs the GetSQLDDLValue query into table TBLCOMBOQLIST of the connection's dataset and
        /// rebuilds the list, using each trimmed CodeID as both text and value; returns false with
        /// ErrMsg set if the query fails, leaving the list unchanged.
        /// </summary>
        public bool FillDDLSelection(ref DbConnect dbConn, System.Web.UI.WebControls.DropDownList ddlSelection, string sDDLItemBy)
        {
            string sSQL;
            sSQL = GetSQLDDLValue(ref dbConn, sDDLItemBy);
            DataTable dtCodeID = new DataTable();
            if (!dbConn.OpenTable(sSQL, "TBLCOMBOQLIST"))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            dtCodeID = dbConn.dbDataSet.Tables["TBLCOMBOQLIST"];
            ddlSelection.Items.Clear();

            foreach (DataRow dRow in dtCodeID.Rows)
            {
                // A null CodeID, such as a missing department, becomes an empty item because
                // DBNull converts to an empty string.
                ddlSelection.Items.Add(new System.Web.UI.WebControls.ListItem(dRow["CodeID"].ToString().TrimEnd(), dRow["CodeID"].ToString().TrimEnd()));
            }
            return true;
        }
        #endregion

        #region FILLDATASET

        /// <summary>
        /// Runs three queries on dbConn and returns its dbDataSet with TBLEMPLIST (one row per
        /// employee active in the login month), CompanyTable (company name, report title and option
        /// text) and UserID. sRange is SQL appended to the employee filter and sDDLBy picks the
        /// column it applies to and the sort order. On the first failing query it sets ErrMsg and
        /// returns null.
        /// </summary>
        public DataSet LoadData(ref DbConnect dbConn, string sDDLBy, string sReportOption, string sRange)
        {
            string sSWageHide = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string sWageWhere = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            String cWagesHiderFilter = "";
            // "Y" appends a condition that is true for every row and, further down, forces
            // New_Salary to 0; "Q" removes employees matched by the token's WQUERY; any other
            // value adds no filter.
            if (sSWageHide == "Y")
            {
                cWagesHiderFilter = cWagesHiderFilter + " and EMPLOYEE.EMP_NO is not null ";
            }

            if (sSWageHide == "Q")
            {
                cWagesHiderFilter = cWagesHiderFilter +
                    " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWageWhere + ") ";
            }

            string cWhere;
            cWhere = "";
            Adapter.ReportFlexAdapter adapterReport = new Adapter.ReportFlexAdapter();
            cWhere = adapterReport.getUQueryXQuery();
            if (cWhere == null) { cWhere = ""; }

            string cMonth = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string cYear = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

            string cYYYYMM = cYear + cMonth.Substring(4, 2).ToString().TrimEnd() + "01";
            int nNoOfDays = adapterReport.GetDaysInMonth(ref dbConn, cMonth);
            string cCompanyFilter = adapterReport.GetCompanySelectionSQL(ref dbConn);

            cCompanyFilter = "";
            string cYYYYMMDD = cYear + cMonth.Substring(4, 2).ToString().TrimEnd() + nNoOfDays.ToString().TrimEnd();

            // Age counts whole years in months with integer division, e.g. period 202403 and a
            // birth month of 1990-05: (2024*12+3) - (1990*12+5) + 1 = 407, and 407 / 12 = 33. The
            // four subqueries take department, category, salary and cost centre from the latest
            // EMP_PROS row effective by month end.
            string queryListSQL = " Select Employee.*, '" + sSWageHide + "' as HideWage, " +
                    " Isnull(NEW_IC,PASSPORT_NO) as ICNO, " +
                    " ( Select ( Cast(SUBSTRING('" + cMonth + "',1,4) as Int ) * 12 + Cast(SUBSTRING('" + cMonth + "',5,2) as Int) " +
                    "  - (DATEPART( yy, DOB) * 12 + DATEPART( MONTH, DOB) ) + 1 ) / 12 " +
                    " ) " +
                    " as Age " +

                    " ,  " +
                    " (  " +
                    " Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and " +
                    " PAY_EFFECTIVE_DATE <= '" + cYYYYMMDD + "'  " +
                    " Order By PAY_EFFECTIVE_DATE Desc " +
                    " ) as DeptCode " +
                    " ,  " +
                    " (  " +
                    " Select top 1 (CATEGORY) from EMP_PROS Where  EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and " +
                    " PAY_EFFECTIVE_DATE <= '" + cYYYYMMDD + "'  " +
                    " Order By PAY_EFFECTIVE_DATE Desc " +
                    " ) as CATEGORYID " +
                    " , " +
                    " case when '" + sSWageHide + "' = 'Y' then 0 else " +
                    " (  " +
                    " Select top 1 (NEW_SALARY) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and " +
                    " PAY_EFFECTIVE_DATE <= '" + cYYYYMMDD + "'  " +
                    " Order By PAY_EFFECTIVE_DATE Desc " +
                    " ) end as New_Salary " +
                    " , " +
                    " (  " +
                    " Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and " +
                    " PAY_EFFECTIVE_DATE <= '" + cYYYYMMDD + "'  " +
                    " Order By PAY_EFFECTIVE_DATE Desc " +
                    " ) as COST_CENTRE " +
                    " from EMPLOYEE " +

                    " Where  EMPLOYEE.HIRED_DATE <= '" + cYYYYMMDD + "' " +
                    " " + cWagesHiderFilter +
                    " and ISNULL( Employee.LAST_PAYMENT_DATE , '35000101') >= '" + cYYYYMM + "' " +
                    " and ISNULL( Employee.Termination_DATE , '35000101') >= '" + cYYYYMM + "' " + cCompanyFilter;

            // The stored query fragment is fetched again here, and only this copy is appended to
            // the listing query.
            cWhere = adapterReport.getUQueryXQuery();
            if (cWhere == null) { cWhere = ""; }
            if (cWhere != "")
            {
                queryListSQL = queryListSQL + cWhere;
                queryListSQL = queryListSQL.Replace("$EMPNO$", " EMP_NO ");
            }

            // orderText becomes part of the report title; an sDDLBy matching no branch adds
            // neither sRange nor an ORDER BY, and the title ends after "By ".
            string orderbyString = sDDLBy;
            string orderText = "";
            if ((sDDLBy == "EMP_NO") || (sDDLBy == "EMP_NAME"))
            {
                if (sDDLBy == "EMP_NO")
                {
                    // For EMP_NO, sRange is appended with no column in front, so it must carry its
                    // own "and EMP_NO ..." condition, unlike the EMP_NAME and NEW_IC branches,
                    // which prefix the column.
                    queryListSQL = queryListSQL + "  " + sRange;
                    orderText = "Employee No";
                }
                else
                {
                    queryListSQL = queryListSQL + " and EMP_NAME " + sRange;
                    orderText = "Employee Name";
                }
                queryListSQL = queryListSQL + "  Order By " + orderbyString;
            }
            else if (sDDLBy == "NEW_IC")
            {
                queryListSQL = queryListSQL + " and NEW_IC " + sRange;
                // NEW_IC rows sort by IC number, falling back to passport number when NEW_IC is
                // null, which matches the ICNO column.
                orderbyString = " Isnull(NEW_IC,PASSPORT_NO) ";
                queryListSQL = queryListSQL + "  Order By " + orderbyString;
                orderText = "NRIC";
            }
            else if (sDDLBy == "DEPARTMENT_CODE")
            {
                // Department ordering and filtering reuse the latest-EMP_PROS subquery, with
                // CareerID descending breaking ties between rows with the same effective date.
                orderbyString = "( Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and " +
                     " PAY_EFFECTIVE_DATE <= '" + cYYYYMMDD + "'  " +
                     " Order By PAY_EFFECTIVE_DATE Desc , CareerID desc " +
                     " ) ";
                sRange = " and ( Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and " +
                     " PAY_EFFECTIVE_DATE <= '" + cYYYYMMDD + "'  " +
                     " Order By PAY_EFFECTIVE_DATE Desc , CareerID desc " +
                     " ) " + sRange;

                queryListSQL = queryListSQL + sRange;
                queryListSQL = queryListSQL + "  Order By " + orderbyString;
                orderText = "Department ";
            }


            string cSelectedCompanies = "";

            string cCompanyNameLogon = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetCompanyNameLogon();
            string cQueryCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode.ToString().TrimEnd();
            // An empty query code is shown as "ALL" in the OptionQuery text.
            if (cQueryCode == "") cQueryCode = "ALL";
            string cCompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            String cCountry = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();

            // Without a session company code, the lookup helper supplies a CompanyCode from
            // Companies whose code is not null.
            if (cCompanyCode == "") cCompanyCode = adapterReport.DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");
            if (cCountry == "") cCountry = "SINGAPORE";
            // Top 1 keeps CompanyTable to at most one row; it is empty if the code matches no
            // company.
            cSelectedCompanies = "select Top 1 CompanyName , " +
              " 'Quick Employee Listing By ' +  '" + orderText + "' as ReportTitle " +
              " , '" + SqlText(sReportOption) + "' as ReportOption, " +
              " 'Query : " + SqlText(cQueryCode) + "' as OptionQuery " +
                          " from Companies where CompanyCode='" + SqlText(cCompanyCode) + "' ";
            string GUserId = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // Produces one UserID row holding the session user in upper case, provided at least
            // one company has a non-empty name; otherwise the table is empty.
            string queryUserIDSQL = " select Top 1 '" + SqlText(GUserId) + "' as UserID from Companies " +
                           "Where " +
                           "(IsNull(CompanyName,'') <> '') " +
                           "order by CompanyName asc";


            // The three queries run in this order and the method stops at the first failure, so
            // earlier tables may already be in the dataset when null is returned.
            bool TableExist = dbConn.OpenTable(queryListSQL, "TBLEMPLIST");
            if (!TableExist)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            TableExist = dbConn.OpenTable(cSelectedCompanies, "CompanyTable");
            if (!TableExist)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            TableExist = dbConn.OpenTable(queryUserIDSQL, "UserID");
            if (!TableExist)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            DataTable dtgMain = new DataTable();
            DataTable dtCompany = new DataTable();
            DataTable dtUserID = new DataTable();

            dtgMain = dbConn.dbDataSet.Tables["TBLEMPLIST"];
            dtCompany = dbConn.dbDataSet.Tables["CompanyTable"];
            dtUserID = dbConn.dbDataSet.Tables["UserID"];

            // Trims trailing padding for the template; each named column must exist in the result
            // or the DataRow indexer throws, and a null value becomes an empty string.
            foreach (DataRow dRow in dtgMain.Rows)
            {
                dRow["EMP_NO"] = dRow["EMP_NO"].ToString().TrimEnd();
                dRow["EMP_NAME"] = dRow["EMP_NAME"].ToString().TrimEnd();
                dRow["DEPARTMENT_CODE"] = dRow["DEPARTMENT_CODE"].ToString().TrimEnd();
                dRow["COST_CENTRE"] = dRow["COST_CENTRE"].ToString().TrimEnd();
                dRow["PAY_TYPE"] = dRow["PAY_TYPE"].ToString().TrimEnd();
            }
            foreach (DataRow dRow in dtUserID.Rows)
            {
                dRow["UserID"] = dRow["UserID"].ToString().TrimEnd();
            }
            foreach (DataRow dRow in dtCompany.Rows)
            {
                dRow["CompanyName"] = dRow["CompanyName"].ToString().TrimEnd();
            }

            return dbConn.dbDataSet;
        }
        #endregion

        #region PivotReport
        /// <summary>
        /// Opens the template at FileNameTemplate, fills it through FlexCelReport with the tables
        /// from LoadData, and returns the workbook; an empty path or any exception gives null.
        /// </summary>
        public ExcelFile CreateReport(ref DbConnect dbConn, string FileNameTemplate, string sDDLByStr, string ssReportOption, string sRange)
        {
            try
            {
                XlsFile Result = new XlsFile(true);
                string serverPath;
                serverPath = FileNameTemplate;

                if (!string.IsNullOrEmpty(serverPath))
                {
                    Result.Open(FileNameTemplate);
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dt = new DataSet();
                        dt = LoadData(ref dbConn, sDDLByStr, ssReportOption, sRange);
                        if (dt != null)
                        {
                            // When LoadData fails no tables are added, the template still runs,
                            // and ErrMsg keeps the database error.
                            fr.AddTable(dt);
                        }
                        fr.Run(Result);
                    }
                    return Result;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // Both branches return null; the only difference is a forced garbage collection
                // when the message mentions OutOfMemoryException.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Returns Letter whatever report type is passed.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter;
        }

        #endregion
        public csWebQuickEmpListAdapter()
        {

        }

    }
}
