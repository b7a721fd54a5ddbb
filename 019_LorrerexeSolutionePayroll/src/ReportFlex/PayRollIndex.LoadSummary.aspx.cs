/*
 * Loads every table a payroll summary report reads into the data set held by DbConn, then returns
 * that set. Filters come from page fields, form controls and Session. They are packed into a
 * PayrollProfileItem for the adapter calls and into three parameter dictionaries for the stored
 * procedures, and those dictionaries gain and lose keys between calls. One of three load paths
 * runs, chosen by whether neither, one or both group-by values are set. When Session ReportFormat
 * is L2 and Landscape2 is 1, a final pass recomputes CPFWages in SUMTABLE, GB2SUMTABLE and
 * COMTOTAL from the CPF_WAGE transaction rows, per group and, with multiple currencies, per
 * currency.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Timers;
using System.Threading;
using System.Collections.Generic;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;

using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions;

using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Drawing.Drawing2D;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayRollIndex : EPayrollBasePage
    {
        /// <summary>
        /// Session must hold FROMTODEP, FROMTOCST, ExcludeZeroStaff, strCompanyCycle and
        /// ReportFormat, since each is read with ToString() and a missing key throws
        /// NullReferenceException. EPayrollToken is also needed when ExcludeZeroStaff is 1. A
        /// failed adapter or stored-procedure call becomes an Exception carrying DbConn.ErrMsg, so
        /// the caller gets an exception instead of a return value. Tables loaded before the failure
        /// stay in DbConn.dbDataSet.
        /// </summary>
        private System.Data.DataSet LoadData_LSummary()
        {
            // OpenDB is called before DbConn is used. Every table below, loaded or built by hand,
            // is collected in DbConn.dbDataSet, which is the return value.
            OpenDB();
            DbConn.Timeout = 0;
            PayrollProfileItem profileitem = new PayrollProfileItem();
            profileitem.EmpNoFrom = strEmpNoFrom;
            profileitem.EmpNoTo = strEmpNoTo;

            // The profile falls back to its own EmployeeList only when the session has no
            // PayrollEmployeeList. A stored value of any other type makes the cast throw
            // InvalidCastException.
            profileitem.EmployeeList = profileitem.EmployeeList = Session["PayrollEmployeeList"] != null ? (List<ListItem>)Session["PayrollEmployeeList"] : profileitem.EmployeeList;
            // These are read as ready-made text: DepFromTo and CstFromTo are dropped inside IN
            // (...) clauses in EmpConditionNew, and an empty string means no department or
            // cost-centre filter there.
            profileitem.DepFromTo = Session["FROMTODEP"].ToString();
            profileitem.CstFromTo = Session["FROMTOCST"].ToString();
            profileitem.Period = strPeriod;
            profileitem.Cycle = strCycle;
            profileitem.GB1 = strGroupBy1;
            profileitem.GB2 = strGroupBy2;
            profileitem.Country = EPayrollSession.Country;
            // Stored as the text 1 or 0. It reaches the param2 stored procedures as
            // IncludePayItem.
            profileitem.isNonPayrollItem = chkIncludeNonPayroll.Checked ? "1" : "0";
            // Both values are trimmed copies of the drop-down selections. The CPF pass further
            // down checks the format through Session ReportFormat, not through this property.
            profileitem.ReportType = ddlReportType.SelectedValue.ToString().Trim();
            profileitem.ReportFormat = ddlReportFormat.SelectedValue.ToString().Trim();

            // When only the second group-by is chosen, the profile gets it as GB1 and an empty
            // GB2, so the adapter calls see a single grouping in the first slot. Example:
            // strGroupBy1 = "" and strGroupBy2 = "SECTION" give GB1 = "SECTION" and GB2 = "". The
            // page fields themselves are not swapped, and the later branch tests still read them.
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                profileitem.GB1 = strGroupBy2;
                profileitem.GB2 = strGroupBy1;
            }
            // EmployeeIn is text placed inside IN (...) in EmpConditionNew. It is also passed as a
            // stored-procedure parameter for Singapore and Indonesia.
            profileitem.EmployeeIn = GetEmployeeInQuery(profileitem.Period, profileitem.EmpNoFrom, profileitem.EmpNoTo);

            // Both tables are filled by ExecuteStoredProcedure through ref and then added to
            // DbConn.dbDataSet by hand. Only one load path runs, so each table is added at most
            // once.
            DataTable TheWholeEmployeeCount = new DataTable("TheWholeEmployeeCount");
            DataTable GroupByEmployeeCount = new DataTable("GroupByEmployeeCount");

            string  strGroupBy1Type = string.Empty;

            // Maps the first group-by choice to a three-letter type code used as CodeType1 and
            // Type1. COSTCENTER also rewrites the page field to COST_CENTRE, so later code builds
            // EMPSERV.COST_CENTRE, while profileitem.GB1 and GB2 keep the value copied earlier. An
            // unlisted value leaves the type empty, and an empty choice defaults to COM.
            if (strGroupBy1 != string.Empty)
            {
                switch (strGroupBy1.Trim())
                {
                    case "DEPARTMENT": strGroupBy1Type = "DEP"; break;
                    case "CATEGORY": strGroupBy1Type = "CAT"; break;
                    case "COSTCENTER": strGroupBy1 = "COST_CENTRE"; strGroupBy1Type = "CST"; break;
                    case "SECTION": strGroupBy1Type = "SEC"; break;
                    case "DIVISION": strGroupBy1Type = "DIV"; break;
                    case "OCCUPATION": strGroupBy1Type = "OCU"; break;
                    case "COMPANY": strGroupBy1Type = "COM"; break;
                }
            }
            else strGroupBy1Type = "COM";

            // Same mapping for the second group-by, including the COST_CENTRE rewrite of the page
            // field. An empty choice also yields COM, which becomes CodeType1 when neither
            // grouping is set.
            string strGroupBy2Type = string.Empty;
            if (strGroupBy2 != string.Empty)
            {
                switch (strGroupBy2.Trim())
                {
                    case "DEPARTMENT": strGroupBy2Type = "DEP"; break;
                    case "CATEGORY": strGroupBy2Type = "CAT"; break;
                    case "COSTCENTER": strGroupBy2 = "COST_CENTRE"; strGroupBy2Type = "CST"; break;
                    case "SECTION": strGroupBy2Type = "SEC"; break;
                    case "DIVISION": strGroupBy2Type = "DIV"; break;
                    case "OCCUPATION": strGroupBy2Type = "OCU"; break;
                    case "COMPANY": strGroupBy2Type = "COM"; break;
                }
            }
            else strGroupBy2Type = "COM";

            #region Common Params

            // Both EMPLOYEE company column names map to EMPSERV.COMPANY for ReportEngine.UQuery.
            // The returned text goes as @UQuery to all three parameter sets, while EmpConditionNew
            // builds its own text with the P.COMPANY alias.
            string uquerystr = string.Empty; Dictionary<string, string> colval = new Dictionary<string, string>(); colval.Add("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY"); colval.Add("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY");
            uquerystr = ReportEngine.UQuery(colval);

            // param1 feeds only PayrollReport_Portrait_GetPayTable. Dictionary.Add throws
            // ArgumentException on a repeated key, so a key added for a single call is removed
            // again straight after that call.
            Dictionary<string, object> param1 = new Dictionary<string, object>();
            param1.Add("FromEmployee", strEmpNoFrom);
            param1.Add("ToEmployee", strEmpNoTo);
            // EmployeeIn is passed only for these two countries. Elsewhere the stored procedures
            // receive no such key.
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA") param1.Add("EmployeeIn", profileitem.EmployeeIn);
            param1.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            param1.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            param1.Add("Period", strPeriod);
            // Cycle goes to the procedures with apostrophes removed. The raw strCycle, held as
            // profileitem.Cycle, is spliced into IN ('...') in the SQL text below, where a value
            // such as A','B becomes two cycles.
            param1.Add("Cycle", strCycle.Replace("'", ""));
            param1.Add("@HideWage", ReportEngine.HideWage());
            param1.Add("@XQuery", ReportEngine.XQuery());
            param1.Add("@UQuery", uquerystr);
            param1.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            param1.Add("CompanyProfile", EPayrollSession.sCompanyProfileCode);

            // Selects employees in the period, cycle and employee-number range whose BASIC total,
            // positive non-bonus ALLOW total, negative ALLOW total, NETT_WAGE total and GROSS_WAGE
            // total are all zero. Trial-run rows are skipped. Every amount goes through the AMT_EE
            // expression from Query.Decrypt with the session IsEncrypt flag. The text is used only
            // as a NOT IN subquery in the ZeroPayFilter values.
            string ezerostaff = "SELECT EMPCODE FROM EMPLOYEE,P_HTRX WHERE EMPLOYEE.EMP_NO=P_HTRX.EMPCODE\r\n" +
                        " AND Period ='" + profileitem.Period + "'" +
                 "\r\n AND ISNULL(TRIAL_RUN,'')<>'T' AND CYCLE in ('" + profileitem.Cycle + "')" +
                 "\r\n AND EMPCODE BETWEEN '" + profileitem.EmpNoFrom + "' AND '" + profileitem.EmpNoTo + "'" +
                 "\r\n GROUP BY EMPCODE" +
                 "\r\n HAVING SUM(CASE WHEN PAYCODE='BASIC' THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) +
                 " ELSE 0 END)=0  --BASIC" +
                 "\r\n AND SUM( case when PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ">0 " +
                 "then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end)=0 -- ALLOW" +
                 "\r\n AND SUM(case when TRANSTYPE = 'ALLOW' AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " < 0 then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end)=0 " +
                 "-- DEDU" +
                 "\r\n AND SUM(case when PAYCODE = 'NETT_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) else 0 end)=0 -- NETT" +
                 "\r\n AND SUM( case when PAYCODE = 'GROSS_WAGE' then ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) +
                 ",0) else 0 end)=0";

            // param2 drives GetAllEmployeeCountNew on every path, plus GetMainCount and
            // GetSubCount_GB2 on the grouped paths. Its ZeroPayFilter is present for each of those
            // calls. param3 only gets its own filter after GetAllEmployeeCountNew has run.
            Dictionary<string, object> param2 = new Dictionary<string, object>();
            param2.Add("FromEmployee", strEmpNoFrom);
            param2.Add("ToEmployee", strEmpNoTo);
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA") param2.Add("EmployeeIn", profileitem.EmployeeIn);
            param2.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            param2.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            // With ExcludeZeroStaff at 0 the filter is empty. Any other value appends AND EMP_NO
            // NOT IN (zero-pay subquery), which drops employees whose listed pay totals are all
            // zero.
            if (Session["ExcludeZeroStaff"].ToString() == "0")
                param2.Add("ZeroPayFilter", string.Empty);
            else
                param2.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + ezerostaff + ")");
            param2.Add("Period", strPeriod);
            param2.Add("Cycle", strCycle.Replace("'", ""));
            param2.Add("@HideWage", ReportEngine.HideWage());
            param2.Add("@XQuery", ReportEngine.XQuery());
            param2.Add("@UQuery", uquerystr);
            #endregion

            // Code1 names the EMPSERV column of the first grouping actually chosen: group-by 1 if
            // set, else group-by 2, else the company. Example: with only strGroupBy2 = COSTCENTER,
            // Code1 is EMPSERV.COST_CENTRE and CodeType1 is CST. With neither set, Code1 is
            // EMPSERV.COMPANY and CodeType1 is COM.
            if (strGroupBy1 != string.Empty)
            {
                param2.Add("Code1", "EMPSERV." + strGroupBy1);
            }
            else if (strGroupBy1 == string.Empty && strGroupBy2 == string.Empty)
            {
                param2.Add("Code1", "EMPSERV.COMPANY");
            }
            else
            {
                param2.Add("Code1", "EMPSERV." + strGroupBy2);
            }
            param2.Add("CodeType1", strGroupBy1 == string.Empty ? strGroupBy2Type : strGroupBy1Type);
            param2.Add("IsEncrypt", EPayrollSession.IsEncrypt);
            param2.Add("IncludePayItem", profileitem.isNonPayrollItem);

            // param3 takes the company cycle from Session instead of the page cycle. It feeds the
            // department-count and whole-employee-count procedures and, for Singapore, the
            // group-by count procedure.
            Dictionary<string, object> param3 = new Dictionary<string, object>();
            param3.Add("FromEmployee", strEmpNoFrom);
            param3.Add("ToEmployee", strEmpNoTo);
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA") param3.Add("EmployeeIn", profileitem.EmployeeIn);
            param3.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            param3.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            param3.Add("Period", strPeriod);
            param3.Add("Cycle", Session["strCompanyCycle"].ToString().Trim());
            param3.Add("@HideWage", ReportEngine.HideWage());
            param3.Add("@XQuery", ReportEngine.XQuery());
            param3.Add("@UQuery", uquerystr);
            param3.Add("@IsEncrypt", EPayrollSession.IsEncrypt);

            // Session keeps a reference to this dictionary. The MultiCurrency and ZeroPayFilter
            // keys added further down therefore end up on the same object it holds, while the
            // temporary GB1, GB2, Type1 and Type2 keys are removed again.
            Session["Param3"] = param3;

            string EmpConditionNew = string.Empty;
            // EmpConditionNew is built only when zero-pay staff are excluded; otherwise an empty
            // string goes to the adapter calls. It selects employees whose absolute amounts,
            // summed per pay code, add up to zero. The codes covered are BASIC, GROSS_WAGE,
            // NETT_WAGE, SDF, FWL and nonzero non-bonus ALLOW codes. For SDF the AMT_ER column is
            // summed; for every other code it is AMT_EE.
            if (Session["ExcludeZeroStaff"].ToString() == "1")
            {
                // Both values come from the EPayrollToken in Session. A missing token makes the
                // cast yield null, and the member access then throws.
                string s19 = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string s20 = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                // Period.Substring(0, 4) needs a period of at least four characters, or it throws
                // ArgumentOutOfRangeException. Those four characters select the ALLOWNCE year, so
                // a period starting 2024 joins ALLOWNCE rows with YEAR 2024. The inner SELECT
                // DISTINCT collapses identical (code, pay code, amounts) rows before summing, so
                // two identical rows count once.
                EmpConditionNew = "    SELECT DISTINCT EMPCODE FROM\r\n" +
                            "    (\r\n" +
                            "       SELECT EMPCODE, CASE WHEN PAYCODE = 'SDF' THEN ISNULL(SUM(ABS(AMT_ER)), 0) ELSE ISNULL(SUM(ABS(AMT_EE)), 0) END AS PAY_AMT \r\n" +
                            "       FROM\r\n" +
                            "       (\r\n" +
                            "           SELECT DISTINCT P.EMPCODE, P.PAYCODE , " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) +
                            " AMT_EE, " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER  \r\n" +
                            "           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + profileitem.Period.Substring(0, 4) + "'\r\n" +
                            "           WHERE EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                            "           AND P.PERIOD='" + profileitem.Period + "'\r\n" +
                            "           AND (P.PAYCODE IN ('BASIC', 'GROSS_WAGE', 'NETT_WAGE', 'SDF', 'FWL') OR " +
                            "(P.TRANSTYPE = 'ALLOW' AND P.PAYCODE NOT LIKE ('%BONU%') AND " + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + " <> 0)) \r\n" +
                            "           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                            "           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')\r\n" +
                            "           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', " +
                            "'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
                // A SIsWageHIde value of Y limits the inner rows to EMP_NO = ''. Q removes
                // employees matched by the token's WQUERY text. Any other value adds no condition.
                if (s19 == "Y")
                    EmpConditionNew += "           AND EMPLOYEE.EMP_NO=''\r\n";
                if (s19 == "Q")
                    EmpConditionNew += "           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + s20 + ")\r\n";
                // The EmployeeIn list is applied only when a starting employee number was given,
                // although GetEmployeeInQuery received the period and both ends of the range.
                if (!string.IsNullOrEmpty(profileitem.EmpNoFrom))
                {
                    EmpConditionNew += "AND P.EMPCODE IN (" + profileitem.EmployeeIn + ") ";
                }
                if (profileitem.DepFromTo != "")
                    EmpConditionNew += "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + profileitem.DepFromTo + ")";
                if (profileitem.CstFromTo != "")
                    EmpConditionNew += "           AND EMPLOYEE.COST_CENTRE_CODE IN (" + profileitem.CstFromTo + ")";
                // As in the zero-pay subquery above, the unstripped cycle text is spliced between
                // quotes here.
                EmpConditionNew += "and P.CYCLE in ('" + profileitem.Cycle + "') ";

                // The company restriction is rebuilt with P.COMPANY in place of the EMPLOYEE
                // company columns. Then the token's XQuery text is appended when it is not empty,
                // before the derived tables are closed.
                var colvalEmpConditionNew = new Dictionary<string, string>();
                colvalEmpConditionNew.Add("EMPLOYEE.COMPANY_CODE", "P.COMPANY");
                colvalEmpConditionNew.Add("EMPLOYEE.COMPANYCODE", "P.COMPANY");

                EmpConditionNew += ReportEngine.UQuery(colvalEmpConditionNew);

                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    EmpConditionNew += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                // Closes the inner set as A, sums it per employee and pay code, and keeps
                // employees whose summed PAY_AMT is 0. Example: BASIC 0 and NETT_WAGE 0 give 0, so
                // the employee is listed. Because ABS is applied first, any nonzero amount of
                // either sign keeps the employee out.
                EmpConditionNew += "        )A\r\n" +
                                   "       GROUP BY EMPCODE, PAYCODE \r\n" +
                                   "    )Result GROUP BY EMPCODE HAVING SUM(PAY_AMT) = 0 \r\n";
            }

            // MultiCurrency is added to all three sets on every path. It holds the selected
            // currency type when Landscape2 is 1 and isMultiCurrency is true. Otherwise it holds
            // the flag as upper-case text, so isMultiCurrency false gives FALSE.
            if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency)
            {
                param1.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                param2.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                param3.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
            }
            else
            {
                param1.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                param2.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                param3.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
            }

            // No grouping: load employees and transactions with the plain filter, then the counts.
            // On this path EMPTABLE is neither pruned nor re-sorted, and GetMainCount is not
            // called. The three path conditions cover the four set/empty combinations of the page
            // fields without overlap. The COST_CENTRE rewrite never empties a field, so exactly
            // one path runs.
            if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                // Each adapter call returns false on failure and leaves the reason in
                // DbConn.ErrMsg. It receives the table names that the CPF pass below looks up:
                // EMPTABLE, TRXTABLE, SUMTABLE and COMTOTAL.
                if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, profileitem, "EMPTABLE", EmpConditionNew)) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenTrxTableByFilter(ref DbConn, false, profileitem, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", EmpConditionNew)) throw new Exception(DbConn.ErrMsg);
                // Outside Malaysia, @IsZeroPayStaff carries the checkbox as True or False. It is
                // removed straight after GetPayTable, so param1 keeps only its common keys.
                if (EPayrollSession.Country != "MALAYSIA") param1.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                #region Part 2

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", param1)) throw new Exception(DbConn.ErrMsg);
                if (EPayrollSession.Country != "MALAYSIA") param1.Remove("@IsZeroPayStaff");
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, profileitem, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", "AllEmployeeCount", param2)) throw new Exception(DbConn.ErrMsg);
                // param3 receives its zero-pay filter only now, after param2's calls. Here the
                // subquery is prefixed with EMPLOYEE., whereas param2's filter uses a bare EMP_NO.
                param3.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + ezerostaff + ")" : "");

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", "AllDepartmentCount", param3)) throw new Exception(DbConn.ErrMsg);
                // The ref overload fills the local table, which is then added to the data set by
                // hand.
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref TheWholeEmployeeCount, param3)) throw new Exception(DbConn.ErrMsg);
                DbConn.dbDataSet.Tables.Add(TheWholeEmployeeCount);
                // For Singapore only, param3 gets the page group-by values and their type codes
                // for one call. They are removed afterwards, so param3, also held in Session, ends
                // without them.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    param3.Add("GB1", strGroupBy1);
                    param3.Add("GB2", strGroupBy2);
                    param3.Add("Type1", strGroupBy1Type);
                    param3.Add("Type2", strGroupBy2Type);
                    if (!DbConn.ExecuteStoredProcedure("PayrollReport_GetGroupByEmployeeCount", ref GroupByEmployeeCount, param3)) throw new Exception(DbConn.ErrMsg);
                    param3.Remove("GB1");
                    param3.Remove("GB2");
                    param3.Remove("Type1");
                    param3.Remove("Type2");
                    DbConn.dbDataSet.Tables.Add(GroupByEmployeeCount);
                }

                #endregion

            }

            // Exactly one grouping is set. Transactions are loaded grouped by GB1, employees with
            // no transaction rows are dropped, and the counts include GetMainCount. Finally
            // EMPTABLE is re-sorted by strOrderby.
            if (strGroupBy1 != "" && strGroupBy2 == "" || (strGroupBy1 == "" && strGroupBy2 != ""))
            {
                if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, profileitem, "EMPTABLE", EmpConditionNew)) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, profileitem, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", EmpConditionNew)) throw new Exception(DbConn.ErrMsg);
                // Deletes every EMPTABLE row whose trimmed EMP_NO has no TRXTABLE row. Apostrophes
                // are doubled for the Select filter, so O'NEIL is searched as EMPCODE='O''NEIL'.
                // The TRXTABLE side is compared untrimmed. AcceptChanges then commits the
                // deletions so later code sees only the remaining rows.
                foreach (DataRow myrow in (DbConn.dbDataSet.Tables["EMPTABLE"].Rows))
                {
                    DataRow[] foundRows = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + myrow["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (foundRows.Length == 0) myrow.Delete();
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                if (EPayrollSession.Country != "MALAYSIA") param1.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());
                #region Part 2

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", param1)) throw new Exception(DbConn.ErrMsg);
                if (EPayrollSession.Country != "MALAYSIA") param1.Remove("@IsZeroPayStaff");
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, profileitem, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                // GetMainCount runs only on the grouped paths. It receives Code1 and CodeType1
                // through param2.
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", "MAINCOUNT", param2)) throw new Exception(DbConn.ErrMsg);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", "AllEmployeeCount", param2)) throw new Exception(DbConn.ErrMsg);
                param3.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + ezerostaff + ")" : "");
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", "AllDepartmentCount", param3)) throw new Exception(DbConn.ErrMsg);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref TheWholeEmployeeCount, param3)) throw new Exception(DbConn.ErrMsg);
                DbConn.dbDataSet.Tables.Add(TheWholeEmployeeCount);
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    param3.Add("GB1", strGroupBy1);
                    param3.Add("GB2", strGroupBy2);
                    param3.Add("Type1", strGroupBy1Type);
                    param3.Add("Type2", strGroupBy2Type);
                    if (!DbConn.ExecuteStoredProcedure("PayrollReport_GetGroupByEmployeeCount", ref GroupByEmployeeCount, param3)) throw new Exception(DbConn.ErrMsg);
                    param3.Remove("GB1");
                    param3.Remove("GB2");
                    param3.Remove("Type1");
                    param3.Remove("Type2");
                    DbConn.dbDataSet.Tables.Add(GroupByEmployeeCount);
                }
                // Replaces EMPTABLE with a copy sorted by strOrderby. ToTable keeps the source
                // table name, and a data set cannot hold two tables with the same name, so the old
                // table is removed before the copy is added.
                DataView dv = new DataView(DbConn.dbDataSet.Tables["EMPTABLE"]);
                dv.Sort = strOrderby;
                DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                DbConn.dbDataSet.Tables.Add(dv.ToTable());
                #endregion
            }

            // Both groupings are set. Transactions are loaded grouped by GB2, with the same
            // pruning as the single-grouping path. EMPCOUNTGB2 and GetSubCount_GB2 are loaded in
            // addition, and EMPTABLE is re-sorted at the end.
            if (strGroupBy1 != "" && strGroupBy2 != "")
            {
                if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, profileitem, "EMPTABLE", EmpConditionNew)) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenTrxTableByGB2(ref DbConn, false, profileitem, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", EmpConditionNew)) throw new Exception(DbConn.ErrMsg);
                foreach (DataRow myrow in (DbConn.dbDataSet.Tables["EMPTABLE"].Rows))
                {
                    DataRow[] foundRows = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + myrow["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (foundRows.Length == 0) myrow.Delete();
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                if (EPayrollSession.Country != "MALAYSIA") param1.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());
                #region Part 2

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", param1)) throw new Exception(DbConn.ErrMsg);
                if (EPayrollSession.Country != "MALAYSIA") param1.Remove("@IsZeroPayStaff");
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, profileitem, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyGB2(ref DbConn, false, profileitem, "EMPCOUNTGB2")) throw new Exception(DbConn.ErrMsg);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", "MAINCOUNT", param2)) throw new Exception(DbConn.ErrMsg);
                // Code2, CodeType2 and strOrderby are added to param2 only for GetSubCount_GB2.
                // They are removed before GetAllEmployeeCountNew, which therefore gets the same
                // param2 keys as on the other paths.
                if (strGroupBy2 != string.Empty)
                {
                    param2.Add("Code2", "EMPSERV." + strGroupBy2);
                }
                param2.Add("CodeType2", strGroupBy2Type);
                param2.Add("strOrderby", strOrderby);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB2", "SUBCOUNT", param2)) throw new Exception(DbConn.ErrMsg);
                param2.Remove("Code2");
                param2.Remove("CodeType2");
                param2.Remove("strOrderby");
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", "AllEmployeeCount", param2)) throw new Exception(DbConn.ErrMsg);
                param3.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + ezerostaff + ")" : "");
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", "AllDepartmentCount", param3)) throw new Exception(DbConn.ErrMsg);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref TheWholeEmployeeCount, param3)) throw new Exception(DbConn.ErrMsg);
                DbConn.dbDataSet.Tables.Add(TheWholeEmployeeCount);

                if (EPayrollSession.Country == "SINGAPORE")
                {
                    param3.Add("GB1", strGroupBy1);
                    param3.Add("GB2", strGroupBy2);
                    param3.Add("Type1", strGroupBy1Type);
                    param3.Add("Type2", strGroupBy2Type);
                    if (!DbConn.ExecuteStoredProcedure("PayrollReport_GetGroupByEmployeeCount", ref GroupByEmployeeCount, param3)) throw new Exception(DbConn.ErrMsg);
                    param3.Remove("GB1");
                    param3.Remove("GB2");
                    param3.Remove("Type1");
                    param3.Remove("Type2");
                    DbConn.dbDataSet.Tables.Add(GroupByEmployeeCount);
                }

                DataView dv = new DataView(DbConn.dbDataSet.Tables["EMPTABLE"]);
                dv.Sort = strOrderby;
                DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                DbConn.dbDataSet.Tables.Add(dv.ToTable());
                #endregion
            }

            #region EPayroll CPF Calc Modifier

            // The CPF pass runs only for report format L2 with Landscape2 set to 1. It overwrites
            // the CPFWages column of existing SUMTABLE, GB2SUMTABLE and COMTOTAL rows. Rows with
            // no matching group or currency keep the value they were loaded with.
            if (Session["ReportFormat"].ToString().Trim() == "L2" && EPayrollSession.PayrollReport_Landscape2 == "1")
            {
                #region define what are tables to loop

                // TRXTABLE, EMPTABLE and COMTOTAL are taken by reference, so edits below change
                // the returned data set. NEWCPF is a scratch table holding one row per employee
                // and is never added to the data set.
                DataTable tables_SUM = DbConn.dbDataSet.Tables["TRXTABLE"];
                DataTable sumTable_SUMTABLE = new DataTable("NEWCPF");
                DataTable table_EMPTABLE = DbConn.dbDataSet.Tables["EMPTABLE"];

                DataTable sum_Col_COMTOTAL = DbConn.dbDataSet.Tables["COMTOTAL"];

                #endregion

                #region Add FCURR for Trasactions So it will included in all the summation into GB1 , GB2 , COMTOTAL
                // With multiple currencies, each transaction row gets its employee's FCURR_CODE by
                // matching trimmed EMPCODE against trimmed EMP_NO. Every transaction is compared
                // with every employee. A transaction whose employee is missing keeps a null code.
                // Columns.Add throws if TRXTABLE already has FCURR_CODE.
                if (isMultiCurrency)
                {
                    tables_SUM.Columns.Add("FCURR_CODE", typeof(string));
                    foreach (DataRow drSUM in tables_SUM.Rows)
                    {
                        foreach (DataRow drALL in table_EMPTABLE.Rows)
                        {
                            if (drSUM["EMPCODE"].ToString().Trim() == drALL["EMP_NO"].ToString().Trim())
                            {
                                drSUM["FCURR_CODE"] = drALL["FCURR_CODE"];
                            }
                        }
                    }
                }

                // When local currency is selected, every transaction and COMTOTAL row is
                // relabelled SGD, so all amounts fall under one currency key. If isMultiCurrency
                // is false, TRXTABLE must already carry FCURR_CODE, or SetField throws
                // ArgumentException.
                if (ddlCurrencyType.SelectedValue.ToString().Trim() == MultiCurrency.LocalCurrency)
                {
                    foreach (DataRow drSUM in tables_SUM.Rows)
                    {
                        drSUM.SetField<string>("FCURR_CODE", "SGD");
                    }

                    foreach (DataRow drSUM in sum_Col_COMTOTAL.Rows)
                    {
                        drSUM.SetField<string>("FCURR_CODE", "SGD");
                    }
                }

                #endregion

                // Runs on the TRXTABLE rows before the CPF_WAGE amounts are read below, so any
                // change it makes to those rows reaches every total.
                GetCappedCPFOWAW_SUMMARY(tables_SUM, profileitem.Period, profileitem.Cycle);

                #region Modified CPF
                // Accumulators keyed by group value or currency. The string map holds GB1 or
                // currency totals. The pair map holds (GB1, GB2) or (currency, GB1). The triple
                // map holds (currency, GB1, GB2).
                Dictionary<String, double> dicsumTable_SUMTABLE = new Dictionary<String, double>();
                Dictionary<(String, String), double> dicsumTable_GB2SUMTABLE = new Dictionary<(String, String), double>();
                Dictionary<(String, String, String), double> dicsumTable_GB1GB2SUMTABLE = new Dictionary<(String, String, String), double>();

                // Grand CPF wage total. Only the single-currency paths add to it, and it is
                // written to every COMTOTAL row at the end of the pass.
                double totalWages = 0;

                // CPFWages for company
                if (!isMultiCurrency)
                {
                    // Company only: every CPF_WAGE transaction amount is added, nulls as 0, and
                    // the grand total goes on every SUMTABLE row. Example: CPF_WAGE rows of 1000
                    // and 2500.50 give CPFWages 3500.50 on each row.
                    if (strGroupBy1 == "" && strGroupBy2 == "")
                    {
                        DataTable tables_SUMTABLE = DbConn.dbDataSet.Tables["SUMTABLE"];

                        foreach (DataRow dr in tables_SUM.Rows)
                        {
                            if (dr["PAYCODE_SORT"].ToString().Trim() == "CPF_WAGE")
                            {
                                totalWages += dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);
                            }
                        }
                        foreach (DataRow dr in tables_SUMTABLE.Rows)
                        {
                            dr["CPFWages"] = totalWages;
                        }
                    }
                    // CPFWages for both GroupBy
                    else if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        // Builds one scratch row per employee with its GB1, GB2 and amount 0. Each
                        // CPF_WAGE transaction then sets, rather than adds, the amount of its
                        // employee. With two such rows for one employee the later one is kept, and
                        // employees without one keep 0. Transactions for employees not in EMPTABLE
                        // are ignored.
                        sumTable_SUMTABLE.Columns.Add("EMPCODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("GB1", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("GB2", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("PAYCODE_SORT", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("AMT_EE", typeof(double));

                        foreach (DataRow dr in table_EMPTABLE.Rows)
                            sumTable_SUMTABLE.Rows.Add(dr["EMP_NO"], dr["GB1"], dr["GB2"], "CPF_WAGE", 0d);

                        foreach (DataRow dr in tables_SUM.Rows)
                        {
                            if (dr["PAYCODE_SORT"].ToString().Trim() == "CPF_WAGE")
                            {
                                foreach (DataRow newDr in sumTable_SUMTABLE.Rows)
                                {
                                    if (dr["EMPCODE"].ToString().Trim() == newDr["EMPCODE"].ToString().Trim())
                                    {
                                        newDr["AMT_EE"] = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);
                                    }
                                }
                            }
                        }

                        //Sum for GB1
                        foreach (DataRow dr in sumTable_SUMTABLE.Rows)
                        {
                            string gb1 = dr["GB1"].ToString();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            string key = gb1;
                            if (dicsumTable_SUMTABLE.ContainsKey(key))
                                dicsumTable_SUMTABLE[key] += amtEE;
                            else
                                dicsumTable_SUMTABLE[key] = amtEE;
                        }

                        // Turns the GB1 totals into rows. Example: E1 (A, X, 100), E2 (A, Y, 200)
                        // and E3 (B, X, 50) give A = 300 and B = 50. The next step gives the pairs
                        // (A, X) = 100, (A, Y) = 200 and (B, X) = 50. Keys use the untrimmed text,
                        // while the matching below trims both sides.
                        DataTable sumTable_GB1 = new DataTable();
                        sumTable_GB1.Columns.Add("GB1", typeof(string));
                        sumTable_GB1.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicsumTable_SUMTABLE)
                            sumTable_GB1.Rows.Add(kvp.Key, kvp.Value);

                        //Sum for GB1 and GB2
                        foreach (DataRow dr in sumTable_SUMTABLE.Rows)
                        {
                            string gb1 = dr["GB1"].ToString();
                            string gb2 = dr["GB2"].ToString();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            (string, string) key = (gb1, gb2);
                            if (dicsumTable_GB2SUMTABLE.ContainsKey(key))
                                dicsumTable_GB2SUMTABLE[key] += amtEE;
                            else
                                dicsumTable_GB2SUMTABLE[key] = amtEE;
                        }

                        DataTable sumTable_GB12 = new DataTable();
                        sumTable_GB12.Columns.Add("GB1", typeof(string));
                        sumTable_GB12.Columns.Add("GB2", typeof(string));
                        sumTable_GB12.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicsumTable_GB2SUMTABLE)
                            sumTable_GB12.Rows.Add(kvp.Key.Item1, kvp.Key.Item2, kvp.Value);

                        DataTable tables_SUMTABLE = DbConn.dbDataSet.Tables["SUMTABLE"];
                        DataTable tables_GB2SUMTABLE = DbConn.dbDataSet.Tables["GB2SUMTABLE"];

                        // Copies each GB1 total into the SUMTABLE rows with the same trimmed GB1,
                        // and each pair total into the GB2SUMTABLE rows matching both groups.
                        // GB2SUMTABLE must be in the data set on this path, or the loop throws on
                        // a null table.
                        foreach (DataRow dR in tables_SUMTABLE.Rows)
                        {
                            foreach (DataRow newDR in sumTable_GB1.Rows)
                            {
                                if (dR["GB1"].ToString().Trim() == newDR["GB1"].ToString().Trim())
                                    dR["CPFWages"] = newDR["AMT_EE"];
                            }
                        }

                        foreach (DataRow dR in tables_GB2SUMTABLE.Rows)
                        {
                            foreach (DataRow newDR in sumTable_GB12.Rows)
                            {
                                if (dR["GB1"].ToString().Trim() == newDR["GB1"].ToString().Trim()
                                    && dR["GB2"].ToString().Trim() == newDR["GB2"].ToString().Trim())
                                    dR["CPFWages"] = newDR["AMT_EE"];
                            }
                        }

                        // The grand total adds up the pair totals, which equals the sum of all
                        // employee amounts: 350 in the example above.
                        foreach (DataRow newDR in sumTable_GB12.Rows)
                        {
                            totalWages += newDR["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(newDR["AMT_EE"]);
                        }
                    }
                    // CPFWages for either one of the Groupby
                    else
                    {
                        // Same per-employee build as the two-group path, but only the GB1 column
                        // of EMPTABLE is read.
                        sumTable_SUMTABLE.Columns.Add("EMPCODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("GB1", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("PAYCODE_SORT", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("AMT_EE", typeof(double));

                        foreach (DataRow dr in table_EMPTABLE.Rows)
                            sumTable_SUMTABLE.Rows.Add(dr["EMP_NO"], dr["GB1"], "CPF_WAGE", 0d);

                        foreach (DataRow dr in tables_SUM.Rows)
                        {
                            if (dr["PAYCODE_SORT"].ToString().Trim() == "CPF_WAGE")
                            {
                                foreach (DataRow newDr in sumTable_SUMTABLE.Rows)
                                {
                                    if (dr["EMPCODE"].ToString().Trim() == newDr["EMPCODE"].ToString().Trim())
                                    {
                                        newDr["AMT_EE"] = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);
                                    }
                                }

                            }
                        }

                        foreach (DataRow dr in sumTable_SUMTABLE.Rows)
                        {
                            string gb1 = dr["GB1"].ToString();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            string key = gb1;
                            if (dicsumTable_SUMTABLE.ContainsKey(key))
                                dicsumTable_SUMTABLE[key] += amtEE;
                            else
                                dicsumTable_SUMTABLE[key] = amtEE;
                        }

                        DataTable sumTable_SUMTABLE1 = new DataTable();
                        sumTable_SUMTABLE1.Columns.Add("GB1", typeof(string));
                        sumTable_SUMTABLE1.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicsumTable_SUMTABLE)
                            sumTable_SUMTABLE1.Rows.Add(kvp.Key, kvp.Value);

                        DataTable tables_SUMTABLE = DbConn.dbDataSet.Tables["SUMTABLE"];

                        // Each SUMTABLE row gets the total of its GB1 value. The grand total is
                        // the sum of those group totals.
                        foreach (DataRow dR in tables_SUMTABLE.Rows)
                        {
                            foreach (DataRow newDR in sumTable_SUMTABLE1.Rows)
                            {
                                if (dR["GB1"].ToString().Trim() == newDR["GB1"].ToString().Trim())
                                    dR["CPFWages"] = newDR["AMT_EE"];
                            }
                        }

                        foreach (DataRow dR in sumTable_SUMTABLE1.Rows)
                        {
                            totalWages += dR["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dR["AMT_EE"]);
                        }
                    }
                }
                else
                {
                    // CPFWages for company
                    if (strGroupBy1 == "" && strGroupBy2 == "")
                    {
                        // Per-employee CPF wage together with the employee's currency, filled by
                        // the same set-not-add rule as the other paths. Example: employees in USD
                        // 500, USD 300 and SGD 200 give totals of USD 800 and SGD 200.
                        sumTable_SUMTABLE.Columns.Add("EMPCODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("PAYCODE_SORT", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("AMT_EE", typeof(double));

                        foreach (DataRow dr in table_EMPTABLE.Rows)
                            sumTable_SUMTABLE.Rows.Add(dr["EMP_NO"], dr["FCURR_CODE"], "CPF_WAGE", 0d);

                        foreach (DataRow dr in tables_SUM.Rows)
                        {
                            if (dr["PAYCODE_SORT"].ToString().Trim() == "CPF_WAGE")
                            {
                                foreach (DataRow newDr in sumTable_SUMTABLE.Rows)
                                {
                                    if (dr["EMPCODE"].ToString().Trim() == newDr["EMPCODE"].ToString().Trim())
                                    {
                                        newDr["AMT_EE"] = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);
                                    }
                                }
                            }
                        }
                        // These scratch rows take their currency from EMPTABLE, not from the
                        // transactions relabelled earlier. They are relabelled here as well, so
                        // local currency forms one group.
                        if (ddlCurrencyType.SelectedValue.ToString().Trim() == MultiCurrency.LocalCurrency)
                        {
                            foreach (DataRow drSUM in sumTable_SUMTABLE.Rows)
                            {
                                drSUM.SetField<string>("FCURR_CODE", "SGD");
                            }
                        }

                        foreach (DataRow dr in sumTable_SUMTABLE.Rows)
                        {
                            string FCURR_CODE = dr["FCURR_CODE"].ToString();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            string key = FCURR_CODE;
                            if (dicsumTable_SUMTABLE.ContainsKey(key))
                                dicsumTable_SUMTABLE[key] += amtEE;
                            else
                                dicsumTable_SUMTABLE[key] = amtEE;
                        }

                        DataTable sumTable_SUMTABLE1 = new DataTable();
                        sumTable_SUMTABLE1.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_SUMTABLE1.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicsumTable_SUMTABLE)
                            sumTable_SUMTABLE1.Rows.Add(kvp.Key, kvp.Value);

                        // Each SUMTABLE row gets the total of its own currency.
                        DataTable tables_SUMTABLE = DbConn.dbDataSet.Tables["SUMTABLE"];

                        foreach (DataRow dR in tables_SUMTABLE.Rows)
                        {
                            foreach (DataRow newDR in sumTable_SUMTABLE1.Rows)
                            {
                                if (dR["FCURR_CODE"].ToString().Trim() == newDR["FCURR_CODE"].ToString().Trim())
                                    dR["CPFWages"] = newDR["AMT_EE"];
                            }
                        }

                        //Sum for COMTOTAL
                        Dictionary<String, double> dicCol_COMTOTAL = new Dictionary<String, double>();
                        // Re-totals per currency for COMTOTAL. Each currency appears once in
                        // sumTable_SUMTABLE1, so the values equal those just written to SUMTABLE.
                        // COMTOTAL rows are matched through ToTrimString on FCURR_CODE, with null
                        // amounts written as 0.
                        foreach (DataRow dr in sumTable_SUMTABLE1.Rows)
                        {
                            string FCURR_CODE = dr["FCURR_CODE"].ToString().Trim();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            string key = FCURR_CODE;

                            if (dicCol_COMTOTAL.ContainsKey(key))
                                dicCol_COMTOTAL[key] += amtEE;
                            else
                                dicCol_COMTOTAL[key] = amtEE;
                        }
                        DataTable sumTable_Col_COMTOTAL = new DataTable();
                        sumTable_Col_COMTOTAL.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_Col_COMTOTAL.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicCol_COMTOTAL)
                            sumTable_Col_COMTOTAL.Rows.Add(kvp.Key, kvp.Value);

                        foreach (DataRow drALL in sum_Col_COMTOTAL.Rows)
                        {
                            foreach (DataRow drCPF in sumTable_Col_COMTOTAL.Rows)
                            {
                                if (drALL["FCURR_CODE"].ToTrimString() ==
                                        drCPF["FCURR_CODE"].ToTrimString())
                                {
                                    drALL["CPFWages"] = drCPF["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(drCPF["AMT_EE"]);
                                }
                            }
                        }
                    }
                    // CPFWages for both GroupBy
                    else if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        // Same per-employee table with a trimmed currency code. Sums are then
                        // keyed by (currency, GB1) and (currency, GB1, GB2), so one group split
                        // across currencies yields one row per currency.
                        sumTable_SUMTABLE.Columns.Add("EMPCODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("GB1", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("GB2", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("PAYCODE_SORT", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("AMT_EE", typeof(double));

                        foreach (DataRow dr in table_EMPTABLE.Rows)
                            sumTable_SUMTABLE.Rows.Add(dr["EMP_NO"].ToString().Trim(), dr["GB1"], dr["GB2"], "CPF_WAGE", dr["FCURR_CODE"].ToString().Trim(), 0d);

                        foreach (DataRow dr in tables_SUM.Rows)
                        {
                            if (dr["PAYCODE_SORT"].ToString().Trim() == "CPF_WAGE")
                            {
                                foreach (DataRow newDr in sumTable_SUMTABLE.Rows)
                                {
                                    if (dr["EMPCODE"].ToString().Trim() == newDr["EMPCODE"].ToString().Trim())
                                    {
                                        newDr["AMT_EE"] = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);
                                    }
                                }
                            }
                        }

                        // As on the company-only path, the local-currency choice relabels the
                        // scratch rows SGD before summing.
                        if (ddlCurrencyType.SelectedValue.ToString().Trim() == MultiCurrency.LocalCurrency)
                        {
                            foreach (DataRow drSUM in sumTable_SUMTABLE.Rows)
                            {
                                drSUM.SetField<string>("FCURR_CODE", "SGD");
                            }
                        }
                        //Sum for GB1
                        foreach (DataRow dr in sumTable_SUMTABLE.Rows)
                        {
                            string FCURR_CODE = dr["FCURR_CODE"].ToString();
                            string gb1 = dr["GB1"].ToString();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            var key = (FCURR_CODE, gb1);
                            if (dicsumTable_GB2SUMTABLE.ContainsKey(key))
                                dicsumTable_GB2SUMTABLE[key] += amtEE;
                            else
                                dicsumTable_GB2SUMTABLE[key] = amtEE;
                        }

                        DataTable sumTable_GB1 = new DataTable();
                        sumTable_GB1.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_GB1.Columns.Add("GB1", typeof(string));
                        sumTable_GB1.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicsumTable_GB2SUMTABLE)
                        {
                            sumTable_GB1.Rows.Add(kvp.Key.Item1, kvp.Key.Item2, kvp.Value);
                        }

                        //Sum for GB1 and GB2
                        foreach (DataRow dr in sumTable_SUMTABLE.Rows)
                        {
                            string FCURR_CODE = dr["FCURR_CODE"].ToString();
                            string gb1 = dr["GB1"].ToString();
                            string gb2 = dr["GB2"].ToString();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            (string, string, string) key = (FCURR_CODE, gb1, gb2);
                            if (dicsumTable_GB1GB2SUMTABLE.ContainsKey(key))
                                dicsumTable_GB1GB2SUMTABLE[key] += amtEE;
                            else
                                dicsumTable_GB1GB2SUMTABLE[key] = amtEE;
                        }

                        DataTable sumTable_GB12 = new DataTable();
                        sumTable_GB12.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_GB12.Columns.Add("GB1", typeof(string));
                        sumTable_GB12.Columns.Add("GB2", typeof(string));
                        sumTable_GB12.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicsumTable_GB1GB2SUMTABLE)
                        {
                            sumTable_GB12.Rows.Add(kvp.Key.Item1, kvp.Key.Item2, kvp.Key.Item3, kvp.Value);
                        }

                        DataTable tables_SUMTABLE = DbConn.dbDataSet.Tables["SUMTABLE"];
                        DataTable tables_GB2SUMTABLE = DbConn.dbDataSet.Tables["GB2SUMTABLE"];

                        // SUMTABLE rows are matched on GB1 and currency. GB2SUMTABLE rows are
                        // matched on GB1, GB2 and currency.
                        foreach (DataRow dR in tables_SUMTABLE.Rows)
                        {
                            foreach (DataRow newDR in sumTable_GB1.Rows)
                            {
                                if (dR["GB1"].ToString().Trim() == newDR["GB1"].ToString().Trim()
                                    && dR["FCURR_CODE"].ToTrimString() == newDR["FCURR_CODE"].ToTrimString())
                                    dR["CPFWages"] = newDR["AMT_EE"];
                            }
                        }

                        foreach (DataRow dR in tables_GB2SUMTABLE.Rows)
                        {
                            foreach (DataRow newDR in sumTable_GB12.Rows)
                            {
                                if (dR["GB1"].ToString().Trim() == newDR["GB1"].ToString().Trim()
                                    && dR["GB2"].ToString().Trim() == newDR["GB2"].ToString().Trim()
                                    && dR["FCURR_CODE"].ToTrimString() == newDR["FCURR_CODE"].ToTrimString())
                                    dR["CPFWages"] = newDR["AMT_EE"];
                            }
                        }

                        // COMTOTAL per currency adds up the (currency, GB1) totals. Example: (USD,
                        // A) = 300, (USD, B) = 50 and (SGD, A) = 70 give USD 350 and SGD 70.
                        Dictionary<String, double> dicCol_COMTOTAL = new Dictionary<String, double>();
                        foreach (DataRow dr in sumTable_GB1.Rows)
                        {
                            string FCURR_CODE = dr["FCURR_CODE"].ToString().Trim();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            string key = FCURR_CODE;
                            if (dicCol_COMTOTAL.ContainsKey(key))
                                dicCol_COMTOTAL[key] += amtEE;
                            else
                                dicCol_COMTOTAL[key] = amtEE;
                        }

                        DataTable sumTable_Col_COMTOTAL = new DataTable();
                        sumTable_Col_COMTOTAL.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_Col_COMTOTAL.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicCol_COMTOTAL)
                        {
                            sumTable_Col_COMTOTAL.Rows.Add(kvp.Key, kvp.Value);
                        }

                        foreach (DataRow drALL in sum_Col_COMTOTAL.Rows)
                        {
                            foreach (DataRow drCPF in sumTable_Col_COMTOTAL.Rows)
                            {
                                if (drALL["FCURR_CODE"].ToTrimString() ==
                                        drCPF["FCURR_CODE"].ToTrimString())
                                {
                                    drALL["CPFWages"] = drCPF["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(drCPF["AMT_EE"]);
                                }
                            }
                        }
                    }
                    // CPFWages for either one of the Groupby
                    else
                    {
                        // Single grouping with multiple currencies: per-employee rows carry GB1
                        // and the trimmed currency code. Totals are then keyed by (currency, GB1).
                        sumTable_SUMTABLE.Columns.Add("EMPCODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("GB1", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("PAYCODE_SORT", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_SUMTABLE.Columns.Add("AMT_EE", typeof(double));

                        foreach (DataRow dr in table_EMPTABLE.Rows)
                        {
                            sumTable_SUMTABLE.Rows.Add(dr["EMP_NO"].ToString().Trim(), dr["GB1"],
                               "CPF_WAGE", dr["FCURR_CODE"].ToString().Trim(), 0d);
                        }

                        foreach (DataRow dr in tables_SUM.Rows)
                        {
                            if (dr["PAYCODE_SORT"].ToString().Trim() == "CPF_WAGE")
                            {
                                foreach (DataRow newDr in sumTable_SUMTABLE.Rows)
                                {
                                    if (dr["EMPCODE"].ToString().Trim() == newDr["EMPCODE"].ToString().Trim())
                                    {
                                        newDr["AMT_EE"] = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);
                                    }
                                }
                            }
                        }
                        // Relabels the scratch rows for the local-currency choice, as on the other
                        // multi-currency paths.
                        if (ddlCurrencyType.SelectedValue.ToString().Trim() == MultiCurrency.LocalCurrency)
                        {
                            foreach (DataRow drSUM in sumTable_SUMTABLE.Rows)
                            {
                                drSUM.SetField<string>("FCURR_CODE", "SGD");
                            }
                        }
                        foreach (DataRow dr in sumTable_SUMTABLE.Rows)
                        {
                            string FCURR_CODE = dr["FCURR_CODE"].ToString();
                            string gb1 = dr["GB1"].ToString();
                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            var key = (FCURR_CODE, gb1);
                            if (dicsumTable_GB2SUMTABLE.ContainsKey(key))
                                dicsumTable_GB2SUMTABLE[key] += amtEE;
                            else
                                dicsumTable_GB2SUMTABLE[key] = amtEE;
                        }

                        DataTable sumTable_GB1 = new DataTable();
                        sumTable_GB1.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_GB1.Columns.Add("GB1", typeof(string));
                        sumTable_GB1.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicsumTable_GB2SUMTABLE)
                            sumTable_GB1.Rows.Add(kvp.Key.Item1, kvp.Key.Item2, kvp.Value);

                        DataTable tables_SUMTABLE = DbConn.dbDataSet.Tables["SUMTABLE"];

                        foreach (DataRow dR in tables_SUMTABLE.Rows)
                        {
                            foreach (DataRow newDR in sumTable_GB1.Rows)
                            {
                                if (dR["GB1"].ToString().Trim() == newDR["GB1"].ToString().Trim()
                                    && dR["FCURR_CODE"].ToTrimString() == newDR["FCURR_CODE"].ToTrimString())
                                    dR["CPFWages"] = newDR["AMT_EE"];
                            }
                        }

                        Dictionary<String, double> dicCol_COMTOTAL = new Dictionary<String, double>();

                        // For the local-currency choice the key is forced to SGD, matching the
                        // relabelling done above. Otherwise the row's trimmed currency code is
                        // used.
                        foreach (DataRow dr in sumTable_GB1.Rows)
                        {
                            // To Convert to on Local Currency if use selects local currency
                            string FCURR_CODE = String.Empty;
                            if (ddlCurrencyType.SelectedValue.ToString().Trim() == MultiCurrency.LocalCurrency)
                                FCURR_CODE = "SGD";
                            else
                                FCURR_CODE = dr["FCURR_CODE"].ToString().Trim();

                            double amtEE = dr["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(dr["AMT_EE"]);

                            var key = (FCURR_CODE);
                            if (dicCol_COMTOTAL.ContainsKey(key))
                                dicCol_COMTOTAL[key] += amtEE;
                            else
                                dicCol_COMTOTAL[key] = amtEE;

                        }

                        DataTable sumTable_COMTOTAL = new DataTable();
                        sumTable_COMTOTAL.Columns.Add("FCURR_CODE", typeof(string));
                        sumTable_COMTOTAL.Columns.Add("AMT_EE", typeof(double));

                        foreach (var kvp in dicCol_COMTOTAL)
                        {
                            sumTable_COMTOTAL.Rows.Add(kvp.Key, kvp.Value);
                        }

                        // COMTOTAL rows take their per-currency total. A COMTOTAL currency with no
                        // CPF wage rows keeps its loaded value.
                        foreach (DataRow drALL in sum_Col_COMTOTAL.Rows)
                        {
                            foreach (DataRow drCPF in sumTable_COMTOTAL.Rows)
                            {
                                if (drALL["FCURR_CODE"].ToTrimString() ==
                                        drCPF["FCURR_CODE"].ToTrimString())
                                {
                                    drALL["CPFWages"] = drCPF["AMT_EE"] is DBNull ? 0 : Convert.ToDouble(drCPF["AMT_EE"]);
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Modified CPFWages (Available) in COMTOTAL

                // Single currency: every COMTOTAL row gets the grand total computed on the chosen
                // path. With multiple currencies, COMTOTAL keeps the per-currency values written
                // above and totalWages stays 0.
                if (!isMultiCurrency)
                {
                    foreach (DataRow drALL in sum_Col_COMTOTAL.Rows)
                    {
                        drALL["CPFWages"] = totalWages;
                    }
                }
                # endregion
            }

            #endregion

            // Returns the shared data set. It holds every table loaded above, the count tables
            // added by hand and the re-sorted EMPTABLE. NEWCPF and the other scratch tables are
            // not in it.
            return DbConn.dbDataSet;
        }
    }
}
