/*
 * Builds the employee table for a year-to-date detail report grouped by one or two employee
 * service fields, then fills in per-row details. One query joins employees to payroll history rows
 * in the profile's period range and left-joins service records for the last period. It is filtered
 * by trial run, excluded pay codes, the session company and shared report conditions. Each
 * returned row then gets hire, termination and bank text, plus a description suffix on its group
 * columns, through further queries. The two private helpers quote literal values and bracket
 * column names so profile and session strings can be placed in the SQL text.
 */
#region using directives

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
#endregion

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class YTDDtlAdapterNew
    {
        /// <summary>
        /// Open Employee table given Payroll Profile
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itemPayroll"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public bool OpenEmpTableByGB1(ref DbConnect DbConn, bool bWithTrans
            , PayrollProfileItem itemPayroll, string sTableName)
        {
            // GB1 and GB2 are column names, so they are inserted as bracketed identifiers, and the
            // GB2 column is selected only when GB2 is non-blank. EMPSERV is joined on Period2
            // alone, so group values come from the service record of the last period in the range.
            // Because the join is outer, employees without that record still appear, with null
            // group values. DISTINCT collapses an employee's many history rows into one row per
            // distinct group and salary combination.
            string sqlEmp = "SELECT DISTINCT RTRIM(EMPLOYEE.EMP_NO)EMP_NO,EMP_NAME,EMPSERV." + SqlIdentifier(itemPayroll.GB1) + " AS GB1," +
                (itemPayroll.GB2.Trim() != "" ? "EMPSERV." + SqlIdentifier(itemPayroll.GB2) + " AS GB2," : "") +
				Query.Decrypt("NEW_SALARY",EPayrollSession.IsEncrypt) + " NEW_SALARY from EMPLOYEE, P_HTRX left outer join EMPSERV " +
                "on P_HTRX.EMPCODE=EMPSERV.EMP_NO and EMPSERV.PERIOD = '" + SqlEscape(itemPayroll.Period2) + "' " +
                "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + SqlEscape(itemPayroll.Period) + "' and '" + SqlEscape(itemPayroll.Period2) + "'";

            // The IS NULL branch is needed because a NULL TRIAL_RUN makes the <> comparison
            // unknown in SQL, which would otherwise drop those rows.
            sqlEmp += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            sqlEmp += " AND P_HTRX.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";
            // A company filter is added only when the session company code is neither empty nor
            // "ALL"; otherwise rows from every company are kept.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sqlEmp = sqlEmp + " and P_HTRX.COMPANY='" + SqlEscape(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            // The session's extra query text and the ReportEngine fragments are appended after the
            // WHERE conditions. The dictionary pairs the employee company columns with
            // P_HTRX.COMPANY for UQuery.
            sqlEmp = sqlEmp + "\r\n" + EPayrollSession.XQuery + "\r\n" +
                ReportEngine.UQuery(new Dictionary<string, string>() {
                    { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY"},
                    { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY"}
                }) + "\r\n" +
                ReportEngine.HideWage();

            bool blnRet = MultiCurrencyHelper.OpenTable(DbConn, sqlEmp, bWithTrans, sTableName);
            if (!blnRet)
            {
                // On a failed open, the connection's error is copied to ErrMsg and no enrichment
                // is done.
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                // Group field names are mapped to lookup type codes, for example GB1 "COST_CENTRE"
                // becomes "CST". Any other field name leaves the code empty, so no description is
                // fetched and the group value later gets an empty "()" suffix.
                string sType = "";
                string sType2 = "";
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
                {
                    sType = "DEP";
                }
                if (itemPayroll.GB1.Trim() != "" && (itemPayroll.GB1.Trim() == "COSTCENTER" || itemPayroll.GB1.Trim() == "COST_CENTRE"))
                {
                    sType = "CST";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
                {
                    sType = "CAT";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
                {
                    sType = "CPY";
                }


                // GB2 is mapped the same way. The select above returns a GB2 column only when
                // GB2 is non-empty.
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
                {
                    sType2 = "DEP";
                }
                if (itemPayroll.GB2.Trim() != "" && (itemPayroll.GB2.Trim() == "COSTCENTER" || itemPayroll.GB2.Trim() == "COST_CENTRE"))
                {
                    sType2 = "CST";
                }
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
                {
                    sType2 = "CAT";
                }
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
                {
                    sType2 = "CPY";
                }

                // These are declared outside the row loop. Since the type codes are fixed for all
                // rows, either every row reassigns them or none does.
                string sDes1 = "";
                string sDes2 = "";

                // The four display columns are added as strings after the fill. Columns.Add throws
                // if the table already has a column of that name.
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("HIRE_DATE", typeof(String));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("TERMINATION_DATE", typeof(String));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKID", typeof(String));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKACCOUNT", typeof(String));

                for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
                {
                    DataRow drEmp = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                    string sEmpNo = drEmp["EMP_NO"].ToString().Trim();
                    // The hire and termination window comes from the login token's Period, not
                    // from the profile's period range.
                    string sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

                    // A hire date is shown only if it falls between GetBeginDate and GetEndDate of
                    // that period. It is formatted as dd/MM/yyyy after the "Hired Date : " prefix.
                    string sqlEmpHired = "select HIRED_DATE from EMPLOYEE where EMP_NO='" + SqlEscape(sEmpNo) + "' and HIRED_DATE between '" + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";

                    // The same scratch table name is used for every employee, and the returned
                    // flag is overwritten without being checked.
                    blnRet = MultiCurrencyHelper.OpenTable(DbConn, sqlEmpHired, bWithTrans, "HiredTemp");
                    if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count > 0)
                    {
                        DataRow drRetEmpHired = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];
                        if (drRetEmpHired["HIRED_DATE"].ToString().Trim() != "")
                            drEmp["HIRE_DATE"] = "Hired Date : " + Convert.ToDateTime(drRetEmpHired["HIRED_DATE"].ToString()).ToString("dd/MM/yyyy");
                    }

                    // The termination date follows the same rule as the hire date, with the
                    // "Terminated Date : " prefix.
                    string sqlEmpTermination = "select TERMINATION_DATE from EMPLOYEE where EMP_NO='" + SqlEscape(sEmpNo) + "' and TERMINATION_DATE between '" + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";

                    blnRet = MultiCurrencyHelper.OpenTable(DbConn, sqlEmpTermination, bWithTrans, "TerminationTemp");
                    if (DbConn.dbDataSet.Tables["TerminationTemp"].Rows.Count > 0)
                    {
                        DataRow drRetEmpTermination = DbConn.dbDataSet.Tables["TerminationTemp"].Rows[0];
                        if (drRetEmpTermination["TERMINATION_DATE"].ToString().Trim() != "")
                            drEmp["TERMINATION_DATE"] = "Terminated Date : " + Convert.ToDateTime(drRetEmpTermination["TERMINATION_DATE"].ToString()).ToString("dd/MM/yyyy");
                    }

                    // TRXID DESC puts the latest bank transaction first, and only that row is
                    // read. The transaction must be for the current period and for a cycle
                    // returned by dbo.GetCycle, with CASH and CHEQ entries excluded.
                    string sqlCycle = "select EMP_NO,PERIOD,BANK_ID,BANK_AC_NO from BANKTRX where EMP_NO = '" + SqlEscape(sEmpNo) + "' and PERIOD = '" + SqlEscape(itemPayroll.CurrentPeriod) + "' and CYCLE in(SELECT * FROM dbo.GetCycle('" + SqlEscape(itemPayroll.Cycle) + "')) and BANK_ID not in('CASH','CHEQ') ORDER BY TRXID DESC ";
                    blnRet = MultiCurrencyHelper.OpenTable(DbConn, sqlCycle, bWithTrans, "BankTemp");
                    if (DbConn.dbDataSet.Tables["BankTemp"].Rows.Count > 0)
                    {
                        DataRow drRetBankTrx = DbConn.dbDataSet.Tables["BankTemp"].Rows[0];
                        if (drRetBankTrx["BANK_ID"].ToString().Trim() != "" && drRetBankTrx["BANK_AC_NO"].ToString().Trim() != "")
                        {
                            // Bank text is filled only for employees hired or terminated in the
                            // login period, so every other row keeps empty bank columns.
                            if (drEmp["TERMINATION_DATE"].ToString().Trim() != "" || drEmp["HIRE_DATE"].ToString().Trim() != "")
                            {
                                drEmp["BANKID"] = "Bank : " + drRetBankTrx["BANK_ID"].ToString().Trim();
                                drEmp["BANKACCOUNT"] = "A/C : " + drRetBankTrx["BANK_AC_NO"].ToString().Trim();
                            }
                        }
                    }

                    // Department, cost centre and category values are described through
                    // GetDescription with their type code. A company value uses GetCompanyName
                    // instead.
                    if (sType == "DEP" || sType == "CST" || sType == "CAT")
                    {
                        sDes1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drEmp["GB1"].ToString().Trim(), sType);
                    }
                    if (sType == "CPY")
                    {
                        sDes1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drEmp["GB1"].ToString().Trim());
                    }
                    if (sType2 == "DEP" || sType2 == "CST" || sType2 == "CAT")
                    {
                        sDes2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drEmp["GB2"].ToString().Trim(), sType2);
                    }
                    if (sType2 == "CPY")
                    {
                        sDes2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drEmp["GB2"].ToString().Trim());
                    }

                    // The group value is overwritten as value(description), for example "D01" with
                    // description "Sales" becomes "D01(Sales)".
                    if (itemPayroll.GB1.Trim() != "")
                    {
                        drEmp["GB1"] = drEmp["GB1"].ToString().Trim() + "(" + sDes1 + ")";
                    }
                    if (itemPayroll.GB2.Trim() != "")
                    {
                        drEmp["GB2"] = drEmp["GB2"].ToString().Trim() + "(" + sDes2 + ")";
                    }
                }

                // True is returned once the main query succeeds, whatever the per-row lookups
                // returned.
                return true;
            }
        }

        private static string SqlEscape(string sValue)
        {
            // Doubling single quotes keeps the value inside its quoted SQL literal, for example
            // O'Neil becomes O''Neil. Null passes through and concatenates as empty text.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        private static string SqlIdentifier(string sName)
        {
            // The name is trimmed, wrapped in brackets and any closing bracket is doubled. For
            // example "DEPARTMENT" becomes "[DEPARTMENT]", "a]b" becomes "[a]]b]", and null gives
            // "[]".
            return "[" + (sName ?? "").Trim().Replace("]", "]]") + "]";
        }

    }
}
