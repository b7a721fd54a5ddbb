/*
 * Builds the DataSet behind a payroll summary report by opening the database, preparing payroll
 * data for the period, then filling named tables through adpPayRoll loaders and stored procedures.
 * A PayrollProfileItem gathers page fields and session filters and is passed to every adapter
 * call. Three parameter dictionaries carry the shared filters into the procedures: Param1 for the
 * pay table, Param2 for main, sub and all-employee counts, and Param3 for department counts. Which
 * tables are loaded depends on how many of the two group-by fields are set. Two SQL strings are
 * assembled from text and used to leave out staff whose pay sums to zero.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Constants;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayRollIndex : EPayrollBasePage
    {
        #region Privates
        /// <summary>
        /// Fills and returns DbConn.dbDataSet. isNewMethod goes only to PreparePayrollData, while
        /// later choices read adpPayRoll.IsNewMethod. Any loader that returns false ends the method
        /// with an Exception carrying DbConn.ErrMsg.
        /// </summary>
        private DataSet LoadData_LSummary(bool isNewMethod
                                                   , bool IsNewMethod)
        {
            this.OpenDB();
            DbConn.Timeout = 0;

            PayrollProfileItem _payrollitem = new PayrollProfileItem();

            _payrollitem.EmpNoFrom = strEmpNoFrom;
            _payrollitem.EmpNoTo = strEmpNoTo;
            // Keeps the item's own EmployeeList when the session holds none. A session value of
            // another type makes the cast throw.
            _payrollitem.EmployeeList = _payrollitem.EmployeeList = Session["PayrollEmployeeList"] != null ? (List<ListItem>)Session["PayrollEmployeeList"] : _payrollitem.EmployeeList;
            // ToString throws if the session key is missing. Both range strings are later pasted
            // unchanged inside SQL IN (...) lists, so they must already be in that list form or be
            // empty.
            _payrollitem.DepFromTo = Session["FROMTODEP"].ToString();
            _payrollitem.CstFromTo = Session["FROMTOCST"].ToString();
            _payrollitem.Period = strPeriod;
            _payrollitem.Cycle = strCycle;
            _payrollitem.GB1 = strGroupBy1;
            _payrollitem.GB2 = strGroupBy2;
            _payrollitem.Country = EPayrollSession.Country;

            // When only group-by 2 is chosen, the item gets it as GB1 so adapters see a single
            // grouping. For example, GB1 "" and GB2 "DEPARTMENT" give item GB1 "DEPARTMENT" and
            // GB2 "". The strGroupBy1 and strGroupBy2 fields keep their own values.
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                _payrollitem.GB1 = strGroupBy2;
                _payrollitem.GB2 = strGroupBy1;
            }

            // This IN-list text is sent as EmployeeIn for Singapore and Indonesia. It is also
            // pasted into the blank-pay query when a start employee is given.
            _payrollitem.EmployeeIn = GetEmployeeInQuery(_payrollitem.Period, _payrollitem.EmpNoFrom, _payrollitem.EmpNoTo);

            // Must run before any read below. Later queries switch to P_HTRX_TEMP and filter on
            // USERID when adpPayRoll.IsNewMethod is set, and the cycle here comes from
            // GetCycle_New rather than strCycle.
            adpPayRoll.PreparePayrollData(ref DbConn, _payrollitem.Period, GetCycle_New(), EPayrollSession.sUserId, isNewMethod);

            //To fetch the values for the Group By Columns in the Queries
            string strCodeType1 = string.Empty;
            // Maps the group-by name to the code type sent as CodeType1. A blank selection means
            // COM. A name not in the switch leaves the code type empty.
            if (strGroupBy1 != string.Empty)
            {
                switch (strGroupBy1.Trim())
                {
                    case "DEPARTMENT":
                        strCodeType1 = "DEP";
                        break;
                    case "CATEGORY":
                        strCodeType1 = "CAT";
                        break;
                    case "COSTCENTER":
                        // Rewrites the page field itself, so Code1 later becomes
                        // EMPSERV.COST_CENTRE rather than EMPSERV.COSTCENTER.
                        strGroupBy1 = "COST_CENTRE";
                        strCodeType1 = "CST";
                        break;
                    case "SECTION":
                        strCodeType1 = "SEC";
                        break;
                    case "DIVISION":
                        strCodeType1 = "DIV";
                        break;
                    case "OCCUPATION":
                        strCodeType1 = "OCU";
                        break;
                    case "COMPANY":
                        strCodeType1 = "COM";
                        break;
                }
            }
            else
            {
                strCodeType1 = "COM";
            }

            // Same mapping for group-by 2, including the COST_CENTRE rewrite. Its result is used
            // as CodeType2, and as CodeType1 when only group-by 2 is set.
            string strCodeType2 = string.Empty;
            if (strGroupBy2 != string.Empty)
            {
                switch (strGroupBy2.Trim())
                {
                    case "DEPARTMENT":
                        strCodeType2 = "DEP";
                        break;
                    case "CATEGORY":
                        strCodeType2 = "CAT";
                        break;
                    case "COSTCENTER":
                        strGroupBy2 = "COST_CENTRE";
                        strCodeType2 = "CST";
                        break;
                    case "SECTION":
                        strCodeType2 = "SEC";
                        break;
                    case "DIVISION":
                        strCodeType2 = "DIV";
                        break;
                    case "OCCUPATION":
                        strCodeType2 = "OCU";
                        break;
                    case "COMPANY":
                        strCodeType2 = "COM";
                        break;
                }
            }
            else
            {
                strCodeType2 = "COM";
            }

            // Company filter text with the EMPLOYEE company columns replaced by EMPSERV.COMPANY.
            // It is passed to all three parameter sets as @UQuery.
            string uQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });

            Dictionary<string, object> Param1 = new Dictionary<string, object>();
            Param1.Add("FromEmployee", strEmpNoFrom);
            Param1.Add("ToEmployee", strEmpNoTo);
            // EmployeeIn is added only for these two countries. Elsewhere the procedures get just
            // the From/To employee range.
            if (EPayrollSession.Country == "SINGAPORE" 
                || EPayrollSession.Country == "INDONESIA")
            {
                Param1.Add("EmployeeIn", _payrollitem.EmployeeIn);
            }
            Param1.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            Param1.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            Param1.Add("Period", strPeriod);
            // Quotes are stripped before passing the cycle. For example, "'M1','M2'" becomes
            // "M1,M2".
            Param1.Add("Cycle", strCycle.Replace("'", ""));
            Param1.Add("@HideWage", ReportEngine.HideWage());
            Param1.Add("@XQuery", ReportEngine.XQuery());
            Param1.Add("@UQuery", uQuery);
            Param1.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            //Zeropaystaff filter
            string strZeroPayStaff = @"SELECT EMPCODE FROM EMPLOYEE,P_HTRX WHERE EMPLOYEE.EMP_NO=P_HTRX.EMPCODE
 AND Period ='" + SqlText(_payrollitem.Period) + "'";
            // The query lists employees in range, for the period and cycles and excluding trial
            // runs, whose BASIC, positive non-bonus allowances, negative allowances, NETT_WAGE and
            // GROSS_WAGE each sum to zero. Query.Decrypt wraps every AMT_EE use according to
            // IsEncrypt. Under the new method only the current user's rows count.
            strZeroPayStaff += adpPayRoll.IsNewMethod ? @"
 AND P_HTRX.USERID ='" + SqlText(EPayrollSession.sUserId) + "'" : string.Empty;

            strZeroPayStaff += @"
 AND ISNULL(TRIAL_RUN,'')<>'T' AND CYCLE in ('" + SqlTextList(_payrollitem.Cycle) + @"')
 AND EMPCODE BETWEEN '" + SqlText(_payrollitem.EmpNoFrom) + @"' AND '" + SqlText(_payrollitem.EmpNoTo) + @"'
 GROUP BY EMPCODE
 HAVING SUM(CASE WHEN PAYCODE='BASIC' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" ELSE 0 END)=0  --BASIC
 AND SUM( case when PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">0 then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0 -- ALLOW
 AND SUM(case when TRANSTYPE = 'ALLOW' AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" < 0 then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0 -- DEDU
 AND SUM(case when PAYCODE = 'NETT_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0 -- NETT
 AND SUM( case when PAYCODE = 'GROSS_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @",0) else 0 end)=0";

            // Replace changes every P_HTRX occurrence, qualified column names included, so the
            // whole query reads the temp table.
            if (adpPayRoll.IsNewMethod)
                strZeroPayStaff = strZeroPayStaff.Replace("P_HTRX", "P_HTRX_TEMP");

            // Param2 feeds the count procedures. It alone carries the Code1/CodeType1 grouping
            // column and the IncludePayItem flag.
            Dictionary<string, object> Param2 = new Dictionary<string, object>();
            Param2.Add("FromEmployee", strEmpNoFrom);
            Param2.Add("ToEmployee", strEmpNoTo);
            if (EPayrollSession.Country == "SINGAPORE"
                || EPayrollSession.Country == "INDONESIA")
            {
                Param2.Add("EmployeeIn", _payrollitem.EmployeeIn);
            }
            Param2.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            Param2.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            // Only "0" disables the filter; any other value wraps the zero-pay query in NOT IN.
            // The session key must exist or ToString throws.
            if (Session["ExcludeZeroStaff"].ToString() == "0")
                Param2.Add("ZeroPayFilter", "");
            else
                Param2.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + strZeroPayStaff + ")");
            Param2.Add("Period", strPeriod);
            Param2.Add("Cycle", strCycle.Replace("'", ""));
            Param2.Add("@HideWage", ReportEngine.HideWage());
            Param2.Add("@XQuery", ReportEngine.XQuery());
            Param2.Add("@UQuery", uQuery);
            // Picks the grouping column for counts. With GB1 "" and GB2 "SECTION", Code1 is
            // EMPSERV.SECTION and CodeType1 becomes SEC. With both blank, Code1 is EMPSERV.COMPANY
            // and CodeType1 stays COM.
            if (strGroupBy1 != string.Empty)
            {
                Param2.Add("Code1", "EMPSERV." + strGroupBy1);
            }
            else if (strGroupBy1 == string.Empty && strGroupBy2 == string.Empty)
            {   //if Group By 1 and 2 both are not selected, Else condition wont work. So this condition
                //has been added separately
                Param2.Add("Code1", "EMPSERV.COMPANY");
            }
            else
            {
                Param2.Add("Code1", "EMPSERV." + strGroupBy2);
                strCodeType1 = strCodeType2;
            }
            Param2.Add("CodeType1", strCodeType1);
            Param2.Add("IsEncrypt", EPayrollSession.IsEncrypt);
            // Sent only to the procedures called while it is present. It is removed before every
            // GetAllEmployeeCountNew call.
            Param2.Add("IncludePayItem", _payrollitem.isNonPayrollItem);

            // Unlike the other two sets, Param3 takes its cycle from Session["strCompanyCycle"],
            // trimmed, instead of strCycle.
            Dictionary<string, object> Param3 = new Dictionary<string, object>();
            Param3.Add("FromEmployee", strEmpNoFrom);
            Param3.Add("ToEmployee", strEmpNoTo);
            if (EPayrollSession.Country == "SINGAPORE"
                || EPayrollSession.Country == "INDONESIA")
            {
                Param3.Add("EmployeeIn", _payrollitem.EmployeeIn);
            }
            Param3.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            Param3.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            Param3.Add("Period", strPeriod);
            Param3.Add("Cycle", Session["strCompanyCycle"].ToString().Trim());
            Param3.Add("@HideWage", ReportEngine.HideWage());
            Param3.Add("@XQuery", ReportEngine.XQuery());
            Param3.Add("@UQuery", uQuery);
            Param3.Add("@IsEncrypt", EPayrollSession.IsEncrypt);

            Session["Param3"] = Param3;
            //Not include non payroll items when filter blank pay staff
            string strEmpCode = string.Empty;
            // strEmpCode stays empty unless blank-pay staff are excluded, and the adapters receive
            // it either way. The query sums absolute AMT_EE per employee and pay code, or AMT_ER
            // for SDF, then keeps employees whose total is zero. For example, BASIC 0 and
            // NETT_WAGE 0 with no non-zero allowance gives 0, so the employee is listed.
            if (Session["ExcludeZeroStaff"].ToString() == "1")
            {
                // Wage-hiding flag and its extra filter are read from the session token. A missing
                // token makes these casts fail.
                string strIsWageHide = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string strWQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

                strEmpCode = @"    SELECT DISTINCT EMPCODE FROM
    (
       SELECT EMPCODE, CASE WHEN PAYCODE = 'SDF' THEN ISNULL(SUM(ABS(AMT_ER)), 0) ELSE ISNULL(SUM(ABS(AMT_EE)), 0) END AS PAY_AMT 
       FROM
       (
           SELECT DISTINCT P.EMPCODE, P.PAYCODE , " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" AMT_ER  
           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + SqlText(_payrollitem.Period.Substring(0, 4)) + @"'
           WHERE EMPLOYEE.EMP_NO=P.EMPCODE
           AND P.PERIOD='" + SqlText(_payrollitem.Period) + @"'
           AND (P.PAYCODE IN ('BASIC', 'GROSS_WAGE', 'NETT_WAGE', 'SDF', 'FWL') OR (P.TRANSTYPE = 'ALLOW' AND P.PAYCODE NOT LIKE ('%BONU%') AND " + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + @" <> 0)) 
           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')
           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
";
                // Under the new method only rows written for the current user are summed.
                if (adpPayRoll.IsNewMethod)
                    strEmpCode += @"    AND P.USERID='" + SqlText(EPayrollSession.sUserId) + @"'
 ";
                // "Y" adds EMP_NO='' to the row filter. "Q" leaves out employees matched by the
                // token's WQUERY text, which is appended after EMP_NO<>''.
                if (strIsWageHide == "Y")
                    strEmpCode += @"           AND EMPLOYEE.EMP_NO=''
";
                if (strIsWageHide == "Q")
                    strEmpCode += @"           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + strWQUERY + @")
";
                // The EmployeeIn list applies only when a start employee is given.
                if (!string.IsNullOrEmpty(_payrollitem.EmpNoFrom))
                {
                    strEmpCode += "AND P.EMPCODE IN (" + _payrollitem.EmployeeIn + ") ";
                }
                if (_payrollitem.DepFromTo != "")
                    strEmpCode += @"           AND EMPLOYEE.DEPARTMENT_CODE IN (" + _payrollitem.DepFromTo + ")";
                if (_payrollitem.CstFromTo != "")
                    strEmpCode += @"           AND EMPLOYEE.COST_CENTRE_CODE IN (" + _payrollitem.CstFromTo + ")";
                // SqlTextList keeps the quote-comma-quote separators of the cycle list and doubles
                // other quotes, so the list fits inside ('...').
                strEmpCode += "and P.CYCLE in ('" + SqlTextList(_payrollitem.Cycle) + @"') ";
                // Same company remapping as uQuery, but aimed at the P alias so it works inside
                // this derived table.
                strEmpCode += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P.COMPANY" } });
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    strEmpCode += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                // Closes the inner rows as A, groups per employee and pay code, then keeps
                // employees whose summed amounts are zero.
                strEmpCode += @"        )A
       GROUP BY EMPCODE, PAYCODE 
    )Result GROUP BY EMPCODE HAVING SUM(PAY_AMT) = 0 
";
            }
            //End Include non payroll items when filter blank pay staff

            if (adpPayRoll.IsNewMethod)
            {
                // All three parameter sets get the user id so the procedures read the same
                // per-user rows that PreparePayrollData wrote.
                Param1.Add("UserId", EPayrollSession.sUserId);
                Param2.Add("UserId", EPayrollSession.sUserId);
                Param3.Add("UserId", EPayrollSession.sUserId);
            }

            // With landscape option "1" and multi-currency on, the chosen currency code is sent.
            // Otherwise the flag goes as "TRUE" or "FALSE".
            if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency)
            {
                Param1.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                Param2.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                Param3.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
            }
            else
            {
                Param1.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                Param2.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                Param3.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
            }

            // No grouping: loads the transaction and total tables, CASHTYPE, EMPCOUNT,
            // AllEmployeeCount and AllDepartmentCount. No EMPTABLE is loaded.
            if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                if (!adpPayRoll.OpenTrxTableByFilter(ref DbConn
                                                     , false
                                                     , _payrollitem
                                                     , "TRXTABLE"
                                                     , "SUMTABLE"
                                                     , "ADTABLE"
                                                     , "COMTOTAL"
                                                     , "ADTOTAL"
                                                     , strEmpCode))
                    throw new Exception(DbConn.ErrMsg);

                // Added for this one call and removed right after. Here the value is "True" or
                // "False" from bool.ToString.
                if (EPayrollSession.Country != "MALAYSIA")
                    Param1.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", "CASHTYPE", Param1))
                    throw new Exception(DbConn.ErrMsg);

                if (EPayrollSession.Country != "MALAYSIA")
                    Param1.Remove("@IsZeroPayStaff");

                //To fetch Emp Count by Period
                if (!adpPayRoll.OpenEmpCountbyPeriod(
                                                      ref DbConn
                                                    , false
                                                    , _payrollitem
                                                    , "EMPCOUNT"))
                    throw new Exception(DbConn.ErrMsg);

                // IncludePayItem is dropped before the all-employee count.
                Param2.Remove("IncludePayItem");
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllEmployeeCountNew",
                    "AllEmployeeCount", Param2))
                    throw new Exception(DbConn.ErrMsg);

                // Param3's filter names EMPLOYEE.EMP_NO, while Param2's uses a bare EMP_NO, and it
                // is added only inside each branch.
                Param3.Add("ZeroPayFilter",
                    Session["ExcludeZeroStaff"].ToString() == "1"
                    ? "AND EMPLOYEE.EMP_NO NOT IN (" + strZeroPayStaff + ")"
                    : "");
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllDepartmentCount",
                    "AllDepartmentCount", Param3))
                    throw new Exception(DbConn.ErrMsg);
            }
            else if ((strGroupBy1 != "" && strGroupBy2 == "")
                || (strGroupBy1 == "" && strGroupBy2 != "")
                )
            {
                // Exactly one group-by is set: employee rows are loaded first and then
                // transactions grouped by GB1.
                if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn
                                                          , false
                                                          , _payrollitem
                                                          , "EMPTABLE"
                                                          , strEmpCode))
                    throw new Exception(DbConn.ErrMsg);

                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn
                                                  , false
                                                  , _payrollitem
                                                  , "TRXTABLE"
                                                  , "SUMTABLE"
                                                  , "ADTABLE"
                                                  , "COMTOTAL"
                                                  , "ADTOTAL"
                                                  , strEmpCode))
                    throw new Exception(DbConn.ErrMsg);

                // Keeps only employees that have at least one TRXTABLE row. The filter doubles
                // quotes so an employee number containing an apostrophe still parses. Delete only
                // marks each row, and AcceptChanges then drops the marked rows.
                foreach (DataRow item in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] foundRows = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + item["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (foundRows.Length == 0)
                        item.Delete();
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                if (EPayrollSession.Country != "MALAYSIA")
                    Param1.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable",
                    "CASHTYPE", Param1))
                    throw new Exception(DbConn.ErrMsg);

                if (EPayrollSession.Country != "MALAYSIA")
                    Param1.Remove("@IsZeroPayStaff");

                //To fetch Emp Count by Period
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn
                                                    , false
                                                    , _payrollitem
                                                    , "EMPCOUNT"))
                    throw new Exception(DbConn.ErrMsg);

                // MAINCOUNT is built from Param2 while IncludePayItem is still present.
                if (!DbConn.ExecuteStoredProcedure(
                    "New_PayrollReport_Portrait_GetMainCount",
                    "MAINCOUNT", Param2))
                    throw new Exception(DbConn.ErrMsg);

                Param2.Remove("IncludePayItem");
                if (!DbConn.ExecuteStoredProcedure(
                    "New_PayrollReport_Portrait_GetAllEmployeeCountNew",
                    "AllEmployeeCount", Param2))
                    throw new Exception(DbConn.ErrMsg);

                Param3.Add("ZeroPayFilter",
                    (Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" +
                    strZeroPayStaff + ")" : ""));


                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllDepartmentCount",
                    "AllDepartmentCount", Param3))
                    throw new Exception(DbConn.ErrMsg);

                //To sort Employee Information
                DataView dv = new DataView(DbConn.dbDataSet.Tables["EMPTABLE"]);
                // Replaces EMPTABLE with a sorted copy. ToTable keeps the source table name, so
                // later lookups by "EMPTABLE" still find it. An empty strOrderby keeps the loaded
                // order.
                dv.Sort = strOrderby;
                DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                DbConn.dbDataSet.Tables.Add(dv.ToTable());
            }
            else if (strGroupBy1 != "" && strGroupBy2 != "")
            {
                //Start To Filter Employee Profile
                if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn
                                                         , false
                                                         , _payrollitem
                                                         , "EMPTABLE"
                                                         , strEmpCode))
                    throw new Exception(DbConn.ErrMsg);

                //TO Fetch Transaction for printing
                if (!adpPayRoll.OpenTrxTableByGB2(ref DbConn
                                                  , false
                                                  , _payrollitem
                                                  , "TRXTABLE"
                                                  , "SUMTABLE"
                                                  , "ADTABLE"
                                                  , "COMTOTAL"
                                                  , "ADTOTAL"
                                                  , strEmpCode))
                    throw new Exception(DbConn.ErrMsg);

                // Same pruning as above, against the GB2 transaction table.
                foreach (DataRow item in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] foundRows = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + item["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (foundRows.Length == 0)
                        item.Delete();
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                // In this branch the flag is sent as "T" or "F".
                if (EPayrollSession.Country != "MALAYSIA")
                    Param1.Add("@IsZeroPayStaff", chkExcludeZero.Checked ? "T" : "F");

                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable",
                    "CASHTYPE", Param1))
                    throw new Exception(DbConn.ErrMsg);

                if (EPayrollSession.Country != "MALAYSIA")
                    Param1.Remove("@IsZeroPayStaff");

                //To fetch Emp Count by Period
                if (!adpPayRoll.OpenEmpCountbyPeriod(
                                                    ref DbConn
                                                    , false
                                                    , _payrollitem
                                                    , "EMPCOUNT"))
                    throw new Exception(DbConn.ErrMsg);

                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetMainCount",
                    "MAINCOUNT", Param2))
                    throw new Exception(DbConn.ErrMsg);

                // Code2, CodeType2 and strOrderby are added only for the sub-count procedure. They
                // are removed with IncludePayItem before the all-employee count.
                if (strGroupBy2 != string.Empty)
                {
                    Param2.Add("Code2", "EMPSERV." + strGroupBy2);
                }
                Param2.Add("CodeType2", strCodeType2);
                Param2.Add("strOrderby", strOrderby);

                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetSubCount_GB2",
                    "SUBCOUNT", Param2))
                    throw new Exception(DbConn.ErrMsg);

                Param2.Remove("IncludePayItem");
                Param2.Remove("Code2");
                Param2.Remove("CodeType2");
                Param2.Remove("strOrderby");
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllEmployeeCountNew",
                    "AllEmployeeCount", Param2))
                    throw new Exception(DbConn.ErrMsg);


                Param3.Add("ZeroPayFilter",
                (Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" +
                    strZeroPayStaff + ")" : ""));

                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetAllDepartmentCount",
                    "AllDepartmentCount", Param3))
                    throw new Exception(DbConn.ErrMsg);

                //To fetch Emp Count by GB2
                if (!adpPayRoll.OpenEmpCountbyGB2(
                                                      ref DbConn
                                                    , false
                                                    , _payrollitem
                                                    , "EMPCOUNTGB2"))
                    throw new Exception(DbConn.ErrMsg);

                //To sort Employee Information
                DataView dv = new DataView(DbConn.dbDataSet.Tables["EMPTABLE"]);
                dv.Sort = strOrderby;
                DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                DbConn.dbDataSet.Tables.Add(dv.ToTable());
            }

            // Every table loaded above lives in this one shared DataSet, and callers find them by
            // name.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled. For example, O'Neil
        /// becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// The capture group makes Regex.Split keep each quote-comma-quote separator at the odd
        /// indexes, so only the values at even indexes get their quotes doubled. For example,
        /// "A','B'C" splits into "A", "','" and "B'C", then joins to "A','B''C".
        /// </summary>
        private static string SqlTextList(string values)
        {
            string[] parts = Regex.Split(values ?? string.Empty, @"('\s*,\s*')");
            for (int i = 0; i < parts.Length; i += 2)
                parts[i] = parts[i].Replace("'", "''");
            return string.Concat(parts);
        }
        #endregion
    }
}
