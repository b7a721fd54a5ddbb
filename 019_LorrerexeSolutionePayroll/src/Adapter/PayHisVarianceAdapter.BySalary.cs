/*
 * Builds a BASIC-salary variance report between two payroll periods. It runs SQL over the BASIC
 * pay transactions for PeriodFrom and PeriodTo and loads them as TempTable1 and TempTable2 in
 * DbConn's dataset. It then merges them into one table keyed by employee number, holding both
 * amounts, their difference and a running control figure. Three more lists are loaded next to
 * them: employees hired in the PeriodTo month, employees terminated in the PeriodFrom month, and
 * for those terminated employees a comparison of EMPSERV new salary against the amount paid. All
 * five queries share the cycle list, trial-run exclusion, non-zero amount, session wage-hiding,
 * report-engine and employee-list filters, while the company setup filter applies only to the two
 * period queries. The two escape helpers double single quotes in values spliced into the SQL text.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, and null
        /// stays null; for example AB'C becomes AB''C.
        /// </summary>
        private static string EscapeSqlLiteral(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Treats the input as items already joined by the separator ',' (quote, comma, quote). It
        /// escapes each item and rejoins them, so the separators survive while quotes inside items
        /// are doubled; for example 1','2'x becomes 1','2''x, ready to be wrapped as IN ('...').
        /// </summary>
        private static string EscapeSqlLiteralList(string sValue)
        {
            // A null list stays null, and C# concatenation then turns it into IN ('') in the SQL.
            return sValue == null ? null : String.Join("','", sValue.Split(new[] { "','" }, StringSplitOptions.None).Select(EscapeSqlLiteral));
        }

        #region OpenTrxTableBySalary
        /// <summary>
        /// Returns DbConn.dbDataSet after adding TempTable1, TempTable2, EMP_LIST_H, EMP_LIST_T,
        /// EMP_LIST_V and the merged table named sTableName to it, with load failures recorded in
        /// ErrMsg. EmpNoFrom is rewritten on itemPayhis itself before use: quotes are doubled and
        /// commas become ',', so E01,E02 becomes E01','E02 for the IN list. The caller sees that
        /// changed value afterwards.
        /// </summary>
        public DataSet OpenTrxTableBySalary(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, string sTableName)
        {
            //MULTIPLE EMP HAS COMBINE INTO STRING TRANSACTION AMT_EE/AMT_ER FROM RECOVER FUNCTION
            itemPayhis.EmpNoFrom = itemPayhis.EmpNoFrom.Replace("'", "''").Replace(",", "','");
            // Escaped once here and reused inside Cycle IN ('...') by all five queries.
            string sCycle = EscapeSqlLiteralList(itemPayhis.Cycle);

            #region HIDE WAGE FROM SECRETARY

            // The wage-hiding mode and its extra condition come from the EPayrollToken stored in
            // the current web session, so this method needs an HTTP request context holding that
            // token.
            string sIsWageHide = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // WQUERY is appended verbatim after the WHERE clause of the 'Q' sub-query, so it must
            // read as a continuation of that clause.
            string sWQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // Source query for PeriodFrom: it sums the employee amount per employee, decrypting
            // the column through Query.Decrypt according to EPayrollSession.IsEncrypt, and ISNULL
            // makes missing amounts count as zero.
            String sSQL1 = "select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ",0)) AMT_EE,P_HTRX.PERIOD,EMPLOYEE.EMP_ALIAS, ";
            // For the SCC customisation, department and occupation come back as bare codes.
            // Otherwise each code is followed by its CODE-table description in brackets, and a
            // code without a description gives CODE().
            sSQL1 += (EPayrollSession.Customize_Company == "SCC") ? "RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(OCCUPATION_CODE) OCCUPATION_CODE, " : "RTRIM(P_HTRX.DEPARTMENT) + '(' + ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='DEP' AND Code=RTRIM(P_HTRX.DEPARTMENT)),'') + ')' DEPARTMENT, RTRIM(OCCUPATION_CODE) + '(' + ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'OCU' AND Code = RTRIM(EMPLOYEE.OCCUPATION_CODE)),'') +')' OCCUPATION_CODE, ";
            // Style 103 formats the dates as dd/mm/yyyy; only BASIC pay rows of the chosen period
            // and cycles are read.
            sSQL1 += "ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'ESS' AND CODE = RTRIM(EMPLOYEE.TERMINATION_STATUS)),'') EMP_STATUS, CONVERT(VARCHAR, EMPLOYEE.HIRED_DATE, 103) AS HIRED_DATE, CONVERT(VARCHAR, EMPLOYEE.TERMINATION_DATE, 103) AS TERMINATION_DATE " +
            " from P_HTRX left outer join EMPLOYEE on EMPLOYEE.EMP_NO = P_HTRX.EMPCODE where P_HTRX.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' " +
            " and Cycle IN ('" + sCycle + "') " +
            " and P_HTRX.PAYCODE='BASIC' ";
            // 'Y' compares EMP_NO with the empty string, so only rows with an empty employee
            // number could remain, which hides every employee's wage.
            if (sIsWageHide == "Y")
            {
                sSQL1 += " and EMPLOYEE.EMP_NO=''" + " ";
            }
            // 'Q' removes only the employees picked out by the WQUERY condition instead of hiding
            // everyone.
            if (sIsWageHide == "Q")
            {
                sSQL1 += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>''" + " " + sWQUERY + ") ";
            }

            sSQL1 += ReportEngine.XQuery();
            // UQuery's EMPLOYEE.COMPANY_CODE and EMPLOYEE.COMPANYCODE references are renamed to
            // the unqualified COMPANY column before being appended.
            sSQL1 += !String.IsNullOrEmpty(ReportEngine.UQuery()) ? ReportEngine.UQuery().Replace("EMPLOYEE.COMPANY_CODE", "COMPANY").Replace("EMPLOYEE.COMPANYCODE", "COMPANY") : "";
            // An empty EmpNoFrom means all employees; otherwise the escaped list limits the rows.
            if (itemPayhis.EmpNoFrom != "") sSQL1 = sSQL1 + " and EMPLOYEE.EMP_NO  in ('" + itemPayhis.EmpNoFrom + "') ";
            // Rows with TRIAL_RUN = 'T' are skipped while NULL counts as a real run, and zero
            // amounts are dropped before grouping.
            sSQL1 += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.AMT_EE<>0";

            // BaseAdapter is used here only to read the IS_FILTER_COMPANY setup parameter, once
            // for each period query.
            BaseAdapter adapter = new BaseAdapter();
            // When the parameter is 1, rows are limited to itemPayhis.Company; the three lists
            // below don't get this filter.
            if (adapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                sSQL1 = sSQL1 + " AND EMPLOYEE.COMPANYCODE = '" + EscapeSqlLiteral(itemPayhis.Company) + "' ";

            // Grouping also keys on department and the other descriptive columns, so an employee
            // whose period rows carry two departments yields two rows.
            sSQL1 += @"
GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,P_HTRX.PERIOD,EMPLOYEE.EMP_ALIAS,P_HTRX.DEPARTMENT,EMPLOYEE.OCCUPATION_CODE,EMPLOYEE.TERMINATION_STATUS,EMPLOYEE.HIRED_DATE,EMPLOYEE.TERMINATION_DATE
";
            // This order by employee number is the row order that the merged table and its running
            // control figure inherit.
            sSQL1 += "order by EMPLOYEE.EMP_NO";
            #endregion HIDE WAGE FROM SECRETARY

            bool blnSource = false;

            //handle multi currency in one cycle
            if (itemPayhis.MultiCurrency == "L")
            {
                // With MultiCurrency L, every P_HTRX.AMT_EE in the text becomes the converted
                // column, including the AMT_EE<>0 filter. The output alias stays AMT_EE because it
                // has no P_HTRX prefix.
                sSQL1 = sSQL1.Replace("P_HTRX.AMT_EE", "P_HTRX.CV_AMT_EE");
                sSQL1 = sSQL1.Replace("P_HTRX.AMT_ER", "P_HTRX.CV_AMT_ER");

                // Converted amounts are read directly through DbConn, and other modes go through
                // MultiCurrencyHelper; either way the result lands in DbConn.dbDataSet as
                // TempTable1.
                blnSource = DbConn.OpenTable(sSQL1, bWithTrans, "TempTable1");
                // ErrMsg is reset to empty on success, so after both period loads it reflects the
                // second one. The list loads below only overwrite it on failure.
                ErrMsg = !blnSource ? DbConn.ErrMsg : "";
            }
            else
            {
                blnSource = MultiCurrencyHelper.OpenTable(DbConn, sSQL1, bWithTrans, "TempTable1");
                ErrMsg = !blnSource ? DbConn.ErrMsg : "";
            }

            //get the target
            #region make sql

            string sSQL2 = "select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ",0)) AMT_EE,P_HTRX.PERIOD,EMPLOYEE.EMP_ALIAS, ";
            // The target query repeats the source query for PeriodTo; both must keep the same
            // column names, since the merge below reads them by name.
            sSQL2 += (EPayrollSession.Customize_Company == "SCC") ? "RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(OCCUPATION_CODE) OCCUPATION_CODE, " : "RTRIM(P_HTRX.DEPARTMENT) + '(' + ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='DEP' AND Code=RTRIM(P_HTRX.DEPARTMENT)),'') + ')' DEPARTMENT, RTRIM(OCCUPATION_CODE) + '(' + ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'OCU' AND Code = RTRIM(EMPLOYEE.OCCUPATION_CODE)),'') +')' OCCUPATION_CODE, ";
            sSQL2 += "ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'ESS' AND CODE = RTRIM(EMPLOYEE.TERMINATION_STATUS)),'') EMP_STATUS, CONVERT(VARCHAR, EMPLOYEE.HIRED_DATE, 103) AS HIRED_DATE, CONVERT(VARCHAR, EMPLOYEE.TERMINATION_DATE, 103) AS TERMINATION_DATE" +
            " from P_HTRX left outer join EMPLOYEE on EMPLOYEE.EMP_NO = P_HTRX.EMPCODE where P_HTRX.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' " +
            " and Cycle IN ('" + sCycle + "') " +
            " and P_HTRX.PAYCODE='BASIC' ";
            if (sIsWageHide == "Y")
            {
                sSQL2 += " and EMPLOYEE.EMP_NO=''" + " ";
            }
            if (sIsWageHide == "Q")
            {
                sSQL2 += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>''" + " " + sWQUERY + ") ";
            }

            sSQL2 += ReportEngine.XQuery();
            sSQL2 += !String.IsNullOrEmpty(ReportEngine.UQuery()) ? ReportEngine.UQuery().Replace("EMPLOYEE.COMPANY_CODE", "COMPANY").Replace("EMPLOYEE.COMPANYCODE", "COMPANY") : "";
            if (itemPayhis.EmpNoFrom != "") sSQL2 = sSQL2 + " and EMPLOYEE.EMP_NO  in ('" + itemPayhis.EmpNoFrom + "') ";
            sSQL2 += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.AMT_EE<>0 ";

            //包括过滤公司
            if (adapter.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
                sSQL2 = sSQL2 + " AND EMPLOYEE.COMPANYCODE = '" + EscapeSqlLiteral(itemPayhis.Company) + "' ";

            sSQL2 += @"
GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,P_HTRX.PERIOD,EMPLOYEE.EMP_ALIAS,P_HTRX.DEPARTMENT,EMPLOYEE.OCCUPATION_CODE,EMPLOYEE.TERMINATION_STATUS,EMPLOYEE.HIRED_DATE,EMPLOYEE.TERMINATION_DATE
";
            sSQL2 += "order by EMPLOYEE.EMP_NO";
            #endregion make sql

            // The same currency switch as for the source keeps both periods on comparable amounts.
            if (itemPayhis.MultiCurrency == "L")
            {
                sSQL2 = sSQL2.Replace("P_HTRX.AMT_EE", "P_HTRX.CV_AMT_EE");
                sSQL2 = sSQL2.Replace("P_HTRX.AMT_ER", "P_HTRX.CV_AMT_ER");

                // Loads the PeriodTo totals as TempTable2.
                blnSource = DbConn.OpenTable(sSQL2, bWithTrans, "TempTable2");
                ErrMsg = !blnSource ? DbConn.ErrMsg : "";
            }
            else
            {
                blnSource = MultiCurrencyHelper.OpenTable(DbConn, sSQL2, bWithTrans, "TempTable2");
                ErrMsg = !blnSource ? DbConn.ErrMsg : "";
            }

            //DATE 20220429 GET NEW HIRED EMP LIST
            #region EMP_LIST_H
            string sSQL_LIST_H = @"DECLARE @INPUTDATE DATE = CONVERT(date, '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + @"' + '01', 112);
 DECLARE @FirstDayOfMonth DATETIME = DATEFROMPARTS(YEAR(@InputDate), MONTH(@InputDate), 1);
 DECLARE @LastDayOfMonth DATETIME = EOMONTH(@InputDate);
 select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,P_HTRX.PERIOD, 
 ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'ESS' AND CODE = RTRIM(EMPLOYEE.TERMINATION_STATUS)),'') EMP_STATUS, EMPLOYEE.HIRED_DATE 
 from P_HTRX 
 left outer join EMPLOYEE on EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
 where P_HTRX.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' " +
 " and Cycle IN ('" + sCycle + "') " +
 " and P_HTRX.PAYCODE='BASIC' ";
            // Each list repeats the hiding, report-engine and employee filters of the period
            // queries.
            if (sIsWageHide == "Y")
            {
                sSQL_LIST_H += " and EMPLOYEE.EMP_NO=''" + " ";
            }
            if (sIsWageHide == "Q")
            {
                sSQL_LIST_H += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>''" + " " + sWQUERY + ") ";
            }

            sSQL_LIST_H += ReportEngine.XQuery();
            sSQL_LIST_H += !String.IsNullOrEmpty(ReportEngine.UQuery()) ? ReportEngine.UQuery().Replace("EMPLOYEE.COMPANY_CODE", "COMPANY").Replace("EMPLOYEE.COMPANYCODE", "COMPANY") : "";
            if (itemPayhis.EmpNoFrom != "") sSQL_LIST_H = sSQL_LIST_H + @"
 and EMPLOYEE.EMP_NO  in ('" + itemPayhis.EmpNoFrom + @"') ";
            sSQL_LIST_H += @"
 AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.AMT_EE<>0 AND HIRED_DATE >= @FirstDayOfMonth AND HIRED_DATE <= @LastDayOfMonth";

            sSQL_LIST_H += @"
GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,EMPLOYEE.OCCUPATION_CODE,EMPLOYEE.TERMINATION_STATUS,EMPLOYEE.HIRED_DATE
";
            sSQL_LIST_H += @"order by EMPLOYEE.EMP_NO";
            // EMP_LIST_H lists employees paid BASIC in PeriodTo whose hire date falls in that
            // month. PeriodTo plus 01 is read under style 112, so 202405 gives 2024-05-01 and a
            // window from 2024-05-01 to EOMONTH 2024-05-31. This load always goes through
            // MultiCurrencyHelper, whatever MultiCurrency is.
            blnSource = MultiCurrencyHelper.OpenTable(DbConn, sSQL_LIST_H, bWithTrans, "EMP_LIST_H");
            if (!blnSource) ErrMsg = DbConn.ErrMsg;
            #endregion

            //DATE 20220429 GET TERMINATED EMP LIST
            #region EMP_LIST_T
            string sSQL_LIST_T = @"DECLARE @INPUTDATE DATE = CONVERT(date, '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + @"' + '01', 112);
 DECLARE @FirstDayOfMonth DATETIME = DATEFROMPARTS(YEAR(@InputDate), MONTH(@InputDate), 1);
 DECLARE @LastDayOfMonth DATETIME = EOMONTH(@InputDate);
 select EMPLOYEE.EMP_NO,RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME,P_HTRX.PERIOD, 
 ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'ESS' AND CODE = RTRIM(EMPLOYEE.TERMINATION_STATUS)),'') EMP_STATUS, TERMINATION.TERMINATION_DATE 
 from P_HTRX 
 left outer join EMPLOYEE on EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
 left outer join TERMINATION on TERMINATION.EMP_NO = EMPLOYEE.EMP_NO 
 where P_HTRX.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' " +
 " and Cycle IN ('" + sCycle + "') " +
 " and P_HTRX.PAYCODE='BASIC' ";
            if (sIsWageHide == "Y")
            {
                sSQL_LIST_T += " and EMPLOYEE.EMP_NO=''" + " ";
            }
            if (sIsWageHide == "Q")
            {
                sSQL_LIST_T += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>''" + " " + sWQUERY + ") ";
            }

            sSQL_LIST_T += ReportEngine.XQuery();
            sSQL_LIST_T += !String.IsNullOrEmpty(ReportEngine.UQuery()) ? ReportEngine.UQuery().Replace("EMPLOYEE.COMPANY_CODE", "COMPANY").Replace("EMPLOYEE.COMPANYCODE", "COMPANY") : "";
            if (itemPayhis.EmpNoFrom != "") sSQL_LIST_T = sSQL_LIST_T + @"
 and EMPLOYEE.EMP_NO  in ('" + itemPayhis.EmpNoFrom + @"') ";
            sSQL_LIST_T += @"
 AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.AMT_EE<>0 AND TERMINATION.TERMINATION_DATE >= @FirstDayOfMonth AND TERMINATION.TERMINATION_DATE <= @LastDayOfMonth";

            sSQL_LIST_T += @"
GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,EMPLOYEE.OCCUPATION_CODE,EMPLOYEE.TERMINATION_STATUS,TERMINATION.TERMINATION_DATE
";
            sSQL_LIST_T += @"order by EMPLOYEE.EMP_NO";
            // EMP_LIST_T uses PeriodFrom both for the transactions and for the date window,
            // joining TERMINATION so that only employees with a termination date in that month
            // remain; each distinct termination date gives its own row.
            blnSource = MultiCurrencyHelper.OpenTable(DbConn, sSQL_LIST_T, bWithTrans, "EMP_LIST_T");
            if (!blnSource) ErrMsg = DbConn.ErrMsg;
            #endregion

            //DATE 20220429 GET VARIANCE LIST
            #region EMP_LIST_V
            string sSQL_LIST_V = @"DECLARE @INPUTDATE DATE = CONVERT(date, '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + @"' + '01', 112);
 DECLARE @FirstDayOfMonth DATETIME = DATEFROMPARTS(YEAR(@InputDate), MONTH(@InputDate), 1);
 DECLARE @LastDayOfMonth DATETIME = EOMONTH(@InputDate);
 select EMPLOYEE.EMP_NO,RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("EMPSERV.NEW_SALARY", EPayrollSession.IsEncrypt) + @",0) AS FAMOUNT, -1 * SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @",0)) PRORATED,
 (SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @",0)) - ISNULL(" + Query.Decrypt("EMPSERV.NEW_SALARY", EPayrollSession.IsEncrypt) + @",0)) AS VARIANCE,
 ISNULL((SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'ESS' AND CODE = RTRIM(EMPLOYEE.TERMINATION_STATUS)),'') EMP_STATUS, FORMAT(CONVERT(DATE, TERMINATION.TERMINATION_DATE), 'dd/MM') AS TERMINATION_DATE,
 CAST(1 AS decimal(18,2)) AS V_TEST,
 (SUM(ISNULL(" + Query.Decrypt("EMPSERV.NEW_SALARY", EPayrollSession.IsEncrypt) + @",0)) - (SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @",0))) - (ISNULL(" + Query.Decrypt("EMPSERV.NEW_SALARY", EPayrollSession.IsEncrypt) + @",0) - SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @",0)))) AS V_RECON
 from P_HTRX
 left outer join EMPLOYEE on EMPLOYEE.EMP_NO = P_HTRX.EMPCODE
 left outer join TERMINATION on TERMINATION.EMP_NO = EMPLOYEE.EMP_NO
 left outer join EMPSERV on EMPSERV.EMP_NO = EMPLOYEE.EMP_NO and EMPSERV.Period = '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND (EMPSERV.COMPANY = EMPLOYEE.COMPANY_CODE OR EMPSERV.COMPANY = EMPLOYEE.COMPANYCODE)" + @"
 where P_HTRX.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' " +
 " and Cycle IN ('" + sCycle + "') " +
 " and P_HTRX.PAYCODE='BASIC' ";
            if (sIsWageHide == "Y")
            {
                sSQL_LIST_V += " and EMPLOYEE.EMP_NO=''" + " ";
            }
            if (sIsWageHide == "Q")
            {
                sSQL_LIST_V += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>''" + " " + sWQUERY + ") ";
            }

            sSQL_LIST_V += ReportEngine.XQuery();
            // Unlike the other queries, UQuery's company columns are mapped here to
            // EMPSERV.COMPANY, the company of the joined salary record.
            sSQL_LIST_V += !String.IsNullOrEmpty(ReportEngine.UQuery()) ? ReportEngine.UQuery().Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY").Replace("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY") : "";
            if (itemPayhis.EmpNoFrom != "") sSQL_LIST_V = sSQL_LIST_V + @"
 and EMPLOYEE.EMP_NO  in ('" + itemPayhis.EmpNoFrom + @"') ";
            // The date filter on TERMINATION also drops rows where that left join found nothing,
            // because comparisons with NULL fail.
            sSQL_LIST_V += @"
 AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.AMT_EE<>0 AND TERMINATION.TERMINATION_DATE >= @FirstDayOfMonth AND TERMINATION.TERMINATION_DATE <= @LastDayOfMonth";

            sSQL_LIST_V += @"
GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,P_HTRX.PERIOD,P_HTRX.DEPARTMENT,EMPLOYEE.OCCUPATION_CODE,EMPLOYEE.TERMINATION_STATUS,TERMINATION.TERMINATION_DATE,EMPSERV.NEW_SALARY
";
            sSQL_LIST_V += @"order by EMPLOYEE.EMP_NO";
            // EMP_LIST_V compares each terminated employee's EMPSERV.NEW_SALARY for PeriodFrom
            // (FAMOUNT) with the BASIC paid. PRORATED is the negated paid sum and VARIANCE is paid
            // minus salary, so salary 3000 and paid 1200 give -1200 and -1800. V_RECON sums the
            // salary once per transaction row: with one row it is 3000-1200-(3000-1200)=0, and
            // with two rows it equals 3000. V_TEST is the constant 1.
            blnSource = MultiCurrencyHelper.OpenTable(DbConn, sSQL_LIST_V, bWithTrans, "EMP_LIST_V");
            if (!blnSource) ErrMsg = DbConn.ErrMsg;
            #endregion

            //create the result table
            decimal dAmount1 = 0;
            decimal dAmount2 = 0;
            // Starts at zero and stays zero when TempTable1 is empty; it then seeds the running
            // control figure.
            decimal dControlFigure = 0;
            //create plug table
            DataTable dtTol = new DataTable("dtSumAmt");
            // dtTol is a local holder for the PeriodFrom total and is not added to the dataset.
            dtTol.Columns.Add("Amount1", typeof(double));
            dtTol.Columns.Add("Amount2", typeof(double));

            // The total sums every TempTable1 amount, including negative ones that step 1 leaves
            // out of the merged table.
            if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
            {
                for (int j = 0; j < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; j++)
                {
                    DataRow dwrLast = DbConn.dbDataSet.Tables["TempTable1"].Rows[j];
                    dControlFigure = dControlFigure + decimal.Parse(dwrLast["AMT_EE"].ToString().Trim());
                }

                // dtTol holds at most this one row.
                DataRow drTol = dtTol.NewRow();
                drTol["Amount1"] = dControlFigure;
                dtTol.Rows.Add(drTol);
            }

            //create plug table
            DataTable dt = new DataTable(sTableName); //transit/pay6310
            dt.Clear();

            DataRow myNewRow = null;

            //ADD KEY
            dt.Columns.Add("EMPNO", typeof(String));
            dt.Columns.Add("EMPNAME", typeof(String));
            dt.Columns.Add("PERIOD", typeof(String));
            dt.Columns.Add("EMPALIAS", typeof(String));
            dt.Columns.Add("DEPARTMENT", typeof(String));
            dt.Columns.Add("OCCUPATION", typeof(String));
            dt.Columns.Add("AMOUNT1", typeof(double));
            dt.Columns.Add("AMOUNT2", typeof(double));
            dt.Columns.Add("VARIANCES", typeof(double));
            dt.Columns.Add("EMP_STATUS", typeof(string));
            dt.Columns.Add("HIRED_DATE", typeof(string));
            dt.Columns.Add("TERMINATION_DATE", typeof(string));
            dt.Columns.Add("CONTROL_FIGURE", typeof(double));

            // EMPNO is the primary key, so step 2 can find an employee's PeriodFrom row with
            // Rows.Find. Adding a second row with the same number throws, which happens if
            // TempTable1 returns an employee twice with positive amounts.
            DataColumn[] dkc = new DataColumn[1];
            dkc[0] = dt.Columns["EMPNO"];
            dt.PrimaryKey = dkc;

            //Step 1 : check left source
            if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; i++)
                {
                    DataRow dwr = DbConn.dbDataSet.Tables["TempTable1"].Rows[i];
                    String sEmpNo = dwr["EMP_NO"].ToString().Trim();
                    String sEmpName = dwr["EMP_NAME"].ToString().Trim();
                    String sPeriod = dwr["PERIOD"].ToString().Trim();
                    String sEmpAlias = dwr["EMP_ALIAS"].ToString().Trim();
                    String sDepartment = dwr["DEPARTMENT"].ToString().Trim();
                    String sOccupation = dwr["OCCUPATION_CODE"].ToString().Trim();
                    String sEmpStatus = dwr["EMP_STATUS"].ToString().Trim();
                    String sHiredDate = dwr["HIRED_DATE"].ToString().Trim();
                    String sTerminationDate = dwr["TERMINATION_DATE"].ToString().Trim();

                    // An empty AMT_EE string counts as zero; otherwise the text is parsed with
                    // decimal.Parse under the current culture.
                    decimal dAMT_EE = dwr["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dwr["AMT_EE"].ToString().Trim());


                    // Only positive PeriodFrom amounts create rows. An employee with a negative
                    // PeriodFrom total appears only through TempTable2, and then with AMOUNT1 0.
                    if (dAMT_EE > 0)
                    {
                        myNewRow = dt.NewRow();
                        myNewRow["EMPNO"] = sEmpNo;
                        myNewRow["EMPNAME"] = sEmpName;
                        myNewRow["PERIOD"] = sPeriod;
                        myNewRow["EMPALIAS"] = sEmpAlias;
                        myNewRow["AMOUNT1"] = dAMT_EE;
                        myNewRow["DEPARTMENT"] = sDepartment;
                        myNewRow["OCCUPATION"] = sOccupation;
                        myNewRow["EMP_STATUS"] = sEmpStatus;
                        myNewRow["HIRED_DATE"] = sHiredDate;
                        myNewRow["TERMINATION_DATE"] = sTerminationDate;
                        dt.Rows.Add(myNewRow);
                    }
                }
            }

            //Step 2 : need to consider all records in TEMP_TABLE2 too
            if (DbConn.dbDataSet.Tables["TempTable2"].Rows.Count > 0)
            {
                // Every PeriodTo row is merged, with no positive-amount check.
                for (int i = 0; i < DbConn.dbDataSet.Tables["TempTable2"].Rows.Count; i++)
                {
                    DataRow dwr = DbConn.dbDataSet.Tables["TempTable2"].Rows[i];
                    String sEmpNo = dwr["EMP_NO"].ToString().Trim();
                    String sEmpName = dwr["EMP_NAME"].ToString().Trim();
                    String sPeriod = dwr["PERIOD"].ToString().Trim();
                    String sEmpAlias = dwr["EMP_ALIAS"].ToString().Trim();
                    String sDepartment = dwr["DEPARTMENT"].ToString().Trim();
                    String sOccupation = dwr["OCCUPATION_CODE"].ToString().Trim();
                    String sEmpStatus = dwr["EMP_STATUS"].ToString().Trim();
                    String sHiredDate = dwr["HIRED_DATE"].ToString().Trim();
                    String sTerminationDate = dwr["TERMINATION_DATE"].ToString().Trim();

                    decimal dAMT_EE = dwr["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dwr["AMT_EE"].ToString().Trim());
                    object[] dKeys = new object[1];
                    dKeys[0] = sEmpNo;
                    // A row whose EMPLOYEE join found nothing has a null EMP_NO, which becomes the
                    // empty key here.
                    DataRow dRow = dt.Rows.Find(dKeys);

                    // An existing row only receives AMOUNT2, and its descriptive columns keep the
                    // PeriodFrom values. A repeated employee number in TempTable2 overwrites
                    // AMOUNT2, so the last row wins.
                    if (dRow != null)
                    {
                        //update
                        dRow["AMOUNT2"] = dAMT_EE;
                    }
                    else
                    {
                        //new
                        myNewRow = dt.NewRow();
                        myNewRow["EMPNO"] = sEmpNo;
                        myNewRow["EMPNAME"] = sEmpName;
                        myNewRow["PERIOD"] = sPeriod;
                        myNewRow["EMPALIAS"] = sEmpAlias;
                        myNewRow["AMOUNT1"] = 0;
                        myNewRow["AMOUNT2"] = dAMT_EE;
                        myNewRow["DEPARTMENT"] = sDepartment;
                        myNewRow["OCCUPATION"] = sOccupation;
                        myNewRow["EMP_STATUS"] = sEmpStatus;
                        myNewRow["HIRED_DATE"] = sHiredDate;
                        myNewRow["TERMINATION_DATE"] = sTerminationDate;
                        dt.Rows.Add(myNewRow);
                    }
                }
            }

            //step 3 : calculate the variance
            for (int a = 0; a < dt.Rows.Count; a++)
            {
                // Rows are visited in insertion order: PeriodFrom employees in EMP_NO order first,
                // then PeriodTo-only employees appended after them.
                DataRow dTemp = dt.Rows[a];
                String sEmpNo = dTemp["EMPNO"].ToString().Trim();
                String sPeriod = dTemp["PERIOD"].ToString().Trim();

                // An unset double cell is DBNull, whose ToString is empty; such cells are filled
                // with 0 so that the later Field<double> read and the report see a number.
                if (dTemp["AMOUNT2"].ToString() == "")
                {
                    dAmount2 = 0;
                    dTemp["AMOUNT2"] = 0;
                }
                else
                {
                    dAmount2 = decimal.Parse(dTemp["AMOUNT2"].ToString());
                }

                if (dTemp["AMOUNT1"].ToString() == "")
                {
                    dAmount1 = 0;
                    dTemp["AMOUNT1"] = 0;
                }
                else
                {
                    dAmount1 = decimal.Parse(dTemp["AMOUNT1"].ToString());
                }

                // A positive variance means more was paid in PeriodTo; for example 120 against 100
                // gives 20.
                dTemp["VARIANCES"] = dAmount2 - dAmount1;
                //2007/12/27求得总借
                if (dtTol.Rows.Count > 0)
                {
                    // dtTol has at most one row, so this reloads the same PeriodFrom total on each
                    // pass.
                    foreach (DataRow dwrLast in dtTol.Rows)
                    {
                        dControlFigure = decimal.Parse(dwrLast["Amount1"].ToString().Trim());
                    }
                }

                // The control figure is a running balance that starts from the PeriodFrom total,
                // and each row swaps its AMOUNT1 for its AMOUNT2. With a total of 300 and rows A
                // 100/120, B 200/0, C 0/50 it runs 320, 120, 170. It ends at the PeriodTo sum when
                // every PeriodFrom amount was positive and no employee repeats.
                if (a == 0)
                {
                    //2007/12/27求得总借
                    if (dtTol.Rows.Count > 0)
                    {
                        foreach (DataRow dwrLast in dtTol.Rows)
                        {
                            dControlFigure = decimal.Parse(dwrLast["Amount1"].ToString().Trim());
                        }
                    }

                    dTemp["CONTROL_FIGURE"] = dControlFigure - dAmount1 + dAmount2;
                }
                else
                {
                    // Later rows build on the previous row's stored balance, so the order of
                    // dt.Rows matters.
                    DataRow dLastRow = dt.Rows[a - 1];
                    decimal dBalance = Convert.ToDecimal(dLastRow["CONTROL_FIGURE"]);
                    dTemp["CONTROL_FIGURE"] = dBalance - dAmount1 + dAmount2;
                }
            }


            //step 4: return nonezero records
            if (itemPayhis.ExcludeZero == true)
            {
                // Zero-variance rows are removed after the balances are computed, so the remaining
                // CONTROL_FIGURE values still include the removed rows' amounts. ToList takes a
                // snapshot first, because Delete on a newly added row removes it from the
                // collection.
                foreach (DataRow dr in dt.AsEnumerable().Where(r => r.Field<double>("VARIANCES") == 0).ToList())
                    dr.Delete();

            }

            // The merged table joins the loaded tables in DbConn's dataset, and a table already
            // named sTableName there makes Add throw.
            DbConn.dbDataSet.Tables.Add(dt);


            // Callers read the merged table and the three lists by name from this shared dataset.
            return DbConn.dbDataSet;

        }
        #endregion OpenTrxTableBySalary

    }
}
