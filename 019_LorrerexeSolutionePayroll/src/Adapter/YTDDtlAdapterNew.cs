/*
 * Builds the employee table for a year-to-date detail report and labels some paycode descriptions.
 * OpenEmployeeTableByFilter runs one main query for employees who have non-trial payroll history
 * rows in a period range, with up to two optional grouping columns. Wage-hiding and extra filter
 * fragments from the session token are added to that query. After the table loads, each row gets
 * extra queries for a hire or termination date inside the current period, bank details and
 * grouping descriptions. GetDesc relabels a fixed set of paycode names only when the session
 * country is INDONESIA.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class YTDDtlAdapterNew
    {
        protected string sErrMsg;
        private string sTempTable = "#XTRX";
        /// <summary>
        /// Set at the start of OpenEmployeeTableByFilter and pasted into the paycode NOT IN list,
        /// so it must be empty or end with a comma.
        /// </summary>
        private string sPaycode_Wages = string.Empty;
        public YTDDtlAdapterNew()
        {
            // Every table load in this class goes through this helper, which fills named tables in
            // DbConn.dbDataSet.
            MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper(false);
        }
        private static string SqlText(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, for example
            // O'Neil becomes O''Neil; null stays null and concatenates as empty.
            return value == null ? null : value.Replace("'", "''");
        }

        public bool OpenEmployeeTableByFilter(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);

            // The exclusion lookup reports failure only through DbConn.ErrMsg, so that is checked
            // before any query is built.
            if (DbConn.ErrMsg != "") return false;

            string sGBExtra1 = "";
            string sGBExtra2 = "";

            // Only these four values are recognised, compared exactly and case-sensitively after
            // trimming; any other value leaves the column expression empty.
            if (itemPayroll.GB1.Trim() == "DEPARTMENT")
                sGBExtra1 = "EMPSERV.DEPARTMENT";
            if (itemPayroll.GB1.Trim() == "COSTCENTER")
                sGBExtra1 = "EMPSERV.COST_CENTRE";
            if (itemPayroll.GB1.Trim() == "CATEGORY")
                sGBExtra1 = "EMPSERV.CATEGORY";
            if (itemPayroll.GB1.Trim() == "COMPANY")
                sGBExtra1 = "EMPSERV.COMPANY";

            if (itemPayroll.GB2.Trim() == "DEPARTMENT")
                sGBExtra2 = "EMPSERV.DEPARTMENT";
            if (itemPayroll.GB2.Trim() == "COSTCENTER")
                sGBExtra2 = "EMPSERV.COST_CENTRE";
            if (itemPayroll.GB2.Trim() == "CATEGORY")
                sGBExtra2 = "EMPSERV.CATEGORY";
            if (itemPayroll.GB2.Trim() == "COMPANY")
                sGBExtra2 = "EMPSERV.COMPANY";

            // DISTINCT selects only employee and service columns, so several payroll rows for the
            // same employee collapse into one row.
            string strQuery = "SELECT DISTINCT EMPLOYEE.EMP_NO,EMP_NAME, " + BO.Query.Decrypt("EMPSERV.NEW_SALARY", EPayrollSession.IsEncrypt) +" NEW_SALARY, ";

            // With no grouping, literal NONE values keep the same four columns in the result, so
            // later code sees one shape either way.
            if (itemPayroll.GB1.Trim() == "" && itemPayroll.GB2.Trim() == "")
                strQuery += "\r\n 'NONE' COST_CENTRE,'NONE'DEPARTMENT,'NONE' CATEGORY,'NONE' COMPANY";
            else
                strQuery += "\r\n EMPSERV.COST_CENTRE,EMPSERV.DEPARTMENT,EMPSERV.CATEGORY,EMPSERV.COMPANY ";

            if (itemPayroll.GB1.Trim() != "")
            {
                strQuery += ", " + sGBExtra1 + " as GB1 ";
            }
            if (itemPayroll.GB2.Trim() != "")
            {
                strQuery += ", " + sGBExtra2 + " as GB2 ";
            }

            // EMPSERV is joined only for the end period, Period2, and the left join keeps
            // employees that have no service record there. The period range is inclusive.
            // TRIAL_RUN NULL must be allowed explicitly, because NULL <> 'T' is not true in SQL.
            strQuery += "\r\n"
                +" from EMPLOYEE,P_HTRX "
                +"left outer join EMPSERV on P_HTRX.EMPCODE=EMPSERV.EMP_NO  \r\n"
                +" AND EMPSERV.PERIOD= '" + SqlText(itemPayroll.Period2) + "' "
                +"WHERE EMPLOYEE.EMP_NO=P_HTRX.EMPCODE \r\n"
                +" and P_HTRX.PERIOD between '" + SqlText(itemPayroll.Period) + "' and '" + SqlText(itemPayroll.Period2) + "' \r\n"
                +" AND(P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL)\r\n"
                +" AND P_HTRX.PAYCODE NOT IN(" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_GROSS_WAGE')";

            // Each read casts the session entry again; if no token is stored, the cast yields null
            // and the member access throws.
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                // No ordinary employee number is empty, so mode Y in effect returns no employees.
                strQuery += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                // Mode Q drops every employee matched by the WQuery fragment, which is appended
                // after a WHERE condition and so must start with a connector such as AND.
                strQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            strQuery += ReportEngine.UQuery(new Dictionary<string, string>
                        {
                            {
                                "EMPLOYEE.COMPANY_CODE",
                                "P_HTRX.COMPANY"
                            },
                            {
                                "EMPLOYEE.COMPANYCODE",
                                "P_HTRX.COMPANY"
                            }
                        });

            // Both session fragments are appended unchanged at the end of the WHERE clause and
            // need their own leading connector.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV != "")
                strQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV;

            bool blnOK = MultiCurrencyHelper.OpenTable(DbConn, strQuery, bWithTrans, sTableName);


            // On failure the connection's message is copied to ErrMsg, and the per-row enrichment
            // is skipped.
            if (!blnOK) { ErrMsg = DbConn.ErrMsg; return false; }

            int iNoOfRec = DbConn.dbDataSet.Tables[sTableName].Rows.Count;

            // These short codes are passed as the lookup type to GetDescription; CPY goes to
            // GetCompanyName instead.
            string sGb1 = "";
            string sGb2 = "";
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT") { sGb1 = "DEP"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER") { sGb1 = "CST"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY") { sGb1 = "CAT"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY") { sGb1 = "CPY"; }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT") { sGb2 = "DEP"; }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER") { sGb2 = "CST"; }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY") { sGb2 = "CAT"; }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY") { sGb2 = "CPY"; }

            string Description = "";
            string Description2 = "";

            // These four columns are added after the load and stay DBNull until the loop assigns
            // them, so later checks use ToString, which gives an empty string.
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("HIRE_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("TERMINATION_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKID", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKACCOUNT", typeof(string));

            for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
            {
                DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[i];

                string empno = dr["EMP_NO"].ToString().Trim();
                // Hire, termination and bank details use the single current period, not the Period
                // to Period2 range of the main query.
                string period = itemPayroll.CurrentPeriod;

                strQuery = "select HIRED_DATE from EMPLOYEE where EMP_NO='" + SqlText(empno) + "' and HIRED_DATE between '" + GetBeginDate(period) + "' and '" + GetEndDate(period) + "'";
                // The HiredTemp, TerminationTemp and BankTemp tables are refilled for each
                // employee, and only their first row is read.
                blnOK = MultiCurrencyHelper.OpenTable(DbConn, strQuery, bWithTrans, "HiredTemp");
                if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count > 0)
                {
                    DataRow drHired = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];
                    // The date is reformatted as day/month/year behind a fixed caption, for
                    // example "Hired Date : 05/03/2021".
                    if (drHired["HIRED_DATE"].ToString().Trim() != "")
                        dr["HIRE_DATE"] = "Hired Date : " + Convert.ToDateTime(drHired["HIRED_DATE"].ToString()).ToString("dd/MM/yyyy");

                }


                strQuery = "select TERMINATION_DATE from EMPLOYEE where EMP_NO='" + SqlText(empno) + "' and TERMINATION_DATE between '" + GetBeginDate(period) + "' and '" + GetEndDate(period) + "'";
                blnOK = MultiCurrencyHelper.OpenTable(DbConn, strQuery, bWithTrans, "TerminationTemp");
                if (DbConn.dbDataSet.Tables["TerminationTemp"].Rows.Count > 0)
                {
                    DataRow drTerminated = DbConn.dbDataSet.Tables["TerminationTemp"].Rows[0];
                    if (drTerminated["TERMINATION_DATE"].ToString().Trim() != "")
                        dr["TERMINATION_DATE"] = "Terminated Date : " + Convert.ToDateTime(drTerminated["TERMINATION_DATE"].ToString()).ToString("dd/MM/yyyy");
                }

                // Ordering by TRXID descending makes Rows[0] the newest matching bank transaction.
                // Cash and cheque entries are excluded, and cycles come from dbo.GetCycle.
                strQuery = " select " +
                            " EMP_NO, PERIOD, BANK_ID, BANK_AC_NO " +
                            " from BANKTRX " +
                            " where EMP_NO = '" + SqlText(empno) + "' " +
                            " and PERIOD = '" + SqlText(itemPayroll.CurrentPeriod) + "' " +
                            " and CYCLE in (SELECT * FROM dbo.GetCycle('" + SqlText(itemPayroll.Cycle) + "')) " +
                            " and BANK_ID not in ('CASH','CHEQ') " +
                            " ORDER BY TRXID DESC ";
                blnOK = MultiCurrencyHelper.OpenTable(DbConn, strQuery, bWithTrans, "BankTemp");

                if (DbConn.dbDataSet.Tables["BankTemp"].Rows.Count > 0)
                {
                    DataRow drBankTemp = DbConn.dbDataSet.Tables["BankTemp"].Rows[0];
                    if (drBankTemp["BANK_ID"].ToString().Trim() != "" && drBankTemp["BANK_AC_NO"].ToString().Trim() != "")
                    {
                        // This has to run after the hire and termination steps above, because bank
                        // lines are filled only for employees hired or terminated in the current
                        // period.
                        if (dr["TERMINATION_DATE"].ToString().Trim() != "" || dr["HIRE_DATE"].ToString().Trim() != "")
                        {
                            dr["BANKID"] = "Bank : " + drBankTemp["BANK_ID"].ToString().Trim();
                            dr["BANKACCOUNT"] = "A/C : " + drBankTemp["BANK_AC_NO"].ToString().Trim();
                        }
                    }
                }

                // sGb1 is the same for every row, so Description is either set on every iteration
                // or never; if never, it keeps its initial empty string.
                if (sGb1 == "DEP" || sGb1 == "CST" || sGb1 == "CAT")
                {
                    Description = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), sGb1);
                }
                if (sGb1 == "CPY")
                {
                    Description = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                }
                
                if (sGb2 == "DEP" || sGb2 == "CST" || sGb2 == "CAT")
                {
                    Description2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB2"].ToString().Trim(), sGb2);
                }
                if (sGb2 == "CPY")
                {
                    Description2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB2"].ToString().Trim());
                }

                if (itemPayroll.GB1.Trim() != "")
                {
                    // The raw grouping value gets its description in brackets, for example D01
                    // with Finance becomes "D01(Finance)". An unmatched description gives "D01()".
                    dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + Description + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    dr["GB2"] = dr["GB2"].ToString().Trim() + "(" + Description2 + ")";
                }
            }

            // True means only that the main query loaded; the per-row lookups do not change the
            // result.
            return true;
        }
        private string GetDesc(string Desc)
        {
            // The country must match exactly. Otherwise, and for codes not listed below, the input
            // is returned unchanged, untrimmed.
            if (EPayrollSession.Country == "INDONESIA")
            {
                switch (Desc.Trim())
                {
                    case "CPF_WAGE":
                        Desc = "Taxable Income";
                        break;
                    case "SDF":
                        Desc = "Jaminam Kesihatan JST";
                        break;
                    case "FWL":
                        Desc = "Function";
                        break;
                    case "JPK":
                        Desc = "Iuran Kesehatan";
                        break;
                    case "JKK":
                        Desc = "Jaminan Kecelakaan Kerja";
                        break;
                    case "JKM":
                        Desc = "Jaminan Kematian";
                        break;
                    case "JHT":
                        Desc = "Jamsostek";
                        break;
                }
            }
            return Desc;
        }
    }
}
