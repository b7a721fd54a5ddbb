/*
 * Builds the grand-total figures for an IRAS income report by adding sums for a list of employees,
 * one report year and a pay-period range into an IRASGrandTotalItem. Employees with a row in
 * IR8A_ADJ contribute their figures straight from that table. Every later payroll query excludes
 * them through the quoted list stored in item.sIR8A_Adj_EmpList, so that list must be built before
 * those queries run. Each query loads a named table into DbConn.dbDataSet through OpenTable with
 * one shared parameter dictionary, and the first failure returns false with the connection's
 * message in sErrMsg. The CPF figures come last, from the table PayrollIRAdapter.GenerateIRAS
 * returns, after item.sEmployeeList has been rewritten into a SQL condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Most totals are added with += into the caller's itemGT, so any value it already holds is
        /// carried into the result; a few fields are assigned outright. The method also changes
        /// item: sIR8A_Adj_EmpList is set, and sEmployeeList is replaced by an "AND EMPLOYEE.EMP_NO
        /// IN (...)" fragment, so callers that read sEmployeeList afterwards see the fragment and
        /// not the original list. It returns false on the first failed query or on an exception in
        /// the final CPF step, and any totals already added stay in itemGT.
        /// </summary>
        public bool GetGrandTotal(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref IRASGrandTotalItem itemGT)
        {
            // Used only at the end, to call GenerateIRAS for the per-employee CPF figures.
            PayrollIRAdapter IRAdapter = new PayrollIRAdapter();
            DataTable dtIR8S = new DataTable();
            // Starts as an empty table, so the Count checks in the CPF loop still work when no
            // adjustment rows were found.
            DataTable dtIR8A_ADJ = new DataTable();
            // Copied into the class member so other members of this partial class see the company
            // of the current run.
            sCompanyCode = item.sCompanyCode;
            // This one dictionary is passed to every query below. Its keys carry the connection's
            // parameter prefix, and a null field in item becomes an empty string rather than a
            // null parameter. Queries that never mention a key still receive it.
            Dictionary<string, object> param = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" },
                { DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" }, { DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" }, { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" } };
            // Sets the decimal places for SQL ROUND in the payroll sums: 0 when item.bIsRound is
            // set and 2 otherwise, so 1234.567 becomes 1235 or 1234.57.
            int Decimal = 0;
            if (!item.bIsRound)
                Decimal = 2;

            // Collects adjusted employee codes as "A','B','" while the loop runs. The string is
            // trimmed and stored on item after the loop.
            string _ReplacementValue = string.Empty;
            string _ReplacementValueFund = string.Empty;

            // Reads the adjustment rows for the listed employees in the report year. The list
            // result is placed between single quotes inside IN(...), so sEmployeeList is expected
            // as codes joined by ',' that read as IN('E1','E2').
            sSQL = "SELECT * FROM IR8A_ADJ WHERE EMPCODE IN('" + EscapeSqlValueList(item.sEmployeeList) + "') AND IRYEAR=" + DbConn.ParamSyntax + "YEAR";

            // With the session flag at "1", the adjustment rows are also limited to the report
            // company. Otherwise rows for the employee and year are read from every company.
            if (EPayrollSession.IsMcoVersion == "1")
                sSQL = sSQL + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY";

            // OpenTable loads the result into DbConn.dbDataSet under the given table name, and the
            // code below reads it back by that name.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR8A_ADJ", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // A missing or empty table means there are no adjusted employees. The exclusion list
            // then stays empty and every listed employee goes through the payroll queries.
            if (DbConn.dbDataSet.Tables["dt_IR8A_ADJ"] != null && DbConn.dbDataSet.Tables["dt_IR8A_ADJ"].Rows.Count > 0)
            {
                dtIR8A_ADJ = DbConn.dbDataSet.Tables["dt_IR8A_ADJ"];
                // Each adjustment row adds its amounts to the grand total. A DBNull cell turns
                // into an empty string, so null or blank cells are skipped rather than passed to
                // Convert.ToDecimal. A non-numeric value would throw here, outside the try block,
                // and leave the method as an exception.
                for (int i = 0; i < dtIR8A_ADJ.Rows.Count; i++)
                {
                    // Appends the code plus "','" so the codes join into a quoted list. The
                    // trailing separator is cut off after the loop.
                    _ReplacementValue = _ReplacementValue + dtIR8A_ADJ.Rows[i]["EMPCODE"].ToString().Trim() + "','";

                    //Gross
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["GROSSWAGE"].ToString().Trim()))
                        itemGT.dGrossSalary += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["GROSSWAGE"].ToString().Trim());

                    //Bonus
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["BONUS"].ToString().Trim()))
                        itemGT.dBonusPay += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["BONUS"].ToString().Trim());
                    //Director Fees
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["DIRECTORFEE"].ToString().Trim()))
                        itemGT.dDirectorFees += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["DIRECTORFEE"].ToString().Trim());
                    //Gross_Commision
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["COMMISSIONAMT"].ToString().Trim()))
                        itemGT.dGrossCommision += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["COMMISSIONAMT"].ToString().Trim());
                    //Pension
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["PENSIONAMT"].ToString().Trim()))
                        itemGT.dPension += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["PENSIONAMT"].ToString().Trim());
                    //Transport
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["TRANSAMT"].ToString().Trim()))
                        itemGT.dTransport += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["TRANSAMT"].ToString().Trim());
                    //Entertainment
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["ENTERAMT"].ToString().Trim()))
                        itemGT.dEntertainment += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["ENTERAMT"].ToString().Trim());
                    //Other_Allow
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["OTHERAMT"].ToString().Trim()))
                        itemGT.dOtherAllow += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["OTHERAMT"].ToString().Trim());
                    //Graduity
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["GRATUITY1"].ToString().Trim()))
                        itemGT.dGraduity += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["GRATUITY1"].ToString().Trim());
                    //Compensation
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["GRATUITY2"].ToString().Trim()))
                        itemGT.dCompensation += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["GRATUITY2"].ToString().Trim());
                    //Notice_Pay
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["GRATUITY3"].ToString().Trim()))
                        itemGT.dNoticePay += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["GRATUITY3"].ToString().Trim());
                    //Ex_Gratia
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["GRATUITY4"].ToString().Trim()))
                        itemGT.dExGratia += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["GRATUITY4"].ToString().Trim());
                    //Others
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["GRATUITY5"].ToString().Trim()))
                        itemGT.dOtherAmt += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["GRATUITY5"].ToString().Trim());
                    //Voluntary
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["VARIANCE"].ToString().Trim()))
                        itemGT.dVolExcessERCPF += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["VARIANCE"].ToString().Trim());
                    //Profit
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["PROFIT"].ToString().Trim()))
                        itemGT.dGainProfitShareAmt += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["PROFIT"].ToString().Trim());
                    //Value_Of_Benefit_In_Kind
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["VALUEINKIND"].ToString().Trim()))
                        itemGT.dValueOfBenefitInKind += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["VALUEINKIND"].ToString());
                    //CPF_EE
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["CPFEE"].ToString().Trim()))
                        itemGT.dEECompulsoryContrinbuteCPF += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["CPFEE"].ToString().Trim());
                    //Fund_ALL
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["FUNDAMT"].ToString().Trim()))
                        itemGT.dFUNDAMT += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["FUNDAMT"].ToString().Trim());

                    // MOSQ is kept apart from FUNDAMT because both are combined into dFundAll on
                    // the next line.
                    if (!string.IsNullOrEmpty(dtIR8A_ADJ.Rows[i]["MOSQ"].ToString().Trim()))
                        itemGT.dMOSQ += System.Convert.ToDecimal(dtIR8A_ADJ.Rows[i]["MOSQ"].ToString().Trim());

                    // Recomputed on every row from the running totals, so after the loop dFundAll
                    // equals the FUNDAMT total plus the MOSQ total, including any values itemGT
                    // held on entry. Example: rows with FUNDAMT 2 and MOSQ 5, then FUNDAMT 3 and
                    // MOSQ 0, leave dFundAll at 10.
                    itemGT.dFundAll = itemGT.dFUNDAMT + itemGT.dMOSQ;
                }
            }
            // Removes the last "','". Codes A1 and B2 give "A1','B2','", and cutting three
            // characters leaves "A1','B2", which reads as IN('A1','B2') once placed between the
            // outer quotes. With no rows the list stays empty.
            if (_ReplacementValue != string.Empty)
                _ReplacementValue = _ReplacementValue.Substring(0, _ReplacementValue.Length - 3);

            // Stored on item because each payroll query below uses it in NOT IN, so employees
            // already counted from IR8A_ADJ are not counted again from payroll history. With an
            // empty list the clause becomes NOT IN(''), which only filters out blank codes.
            item.sIR8A_Adj_EmpList = _ReplacementValue;

            // Builds one row of payroll sums from P_HTRX. Each column is a scalar subquery over
            // the listed, non-adjusted employees in periods FROMPERIOD to TOPERIOD, keeping rows
            // whose TRIAL_RUN is not 'T' (NULL counts as a real run). Gross wage accepts four
            // transaction types; every other column uses ALLOW only, filtered by its own pay-code
            // list from item, which is inserted between quotes as it stands. ISNULL turns an empty
            // match into 0 before rounding to Decimal places, and the outer SUM over the one-row
            // derived table keeps the result at a single row.
            sSQL = "SELECT\r\n" +
                    "SUM(GROSSWAGE)GROSSWAGE,SUM(BONUS)BONUS,SUM(DIRECTORFEE)DIRECTORFEE,SUM(COMMISSIONAMT)COMMISSIONAMT,\r\n" +
                    "SUM(PENSIONAMT)PENSIONAMT,SUM(TRANSAMT)TRANSAMT,SUM(ENTERAMT)ENTERAMT,SUM(OTHERAMT)OTHERAMT,SUM(GRATUITY_AMT)GRATUITY_AMT,\r\n" +
                    "SUM(COMPENSATION_AMT)COMPENSATION_AMT,SUM(NOTICEPAY_AMT)NOTICEPAY_AMT,SUM(EX_GRATIA_AMT)EX_GRATIA_AMT,SUM(OTHERS_AMT)OTHERS_AMT\r\n" +
                    "FROM(" +
                    "SELECT (\r\n" +
                    "                        SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") GROSSWAGE\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + "'))GROSSWAGE,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") BONUS\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeBonus + "'))BONUS,\r\n" +
                    "                          (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") DIRECTORFEE\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + "'))DIRECTORFEE,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") COMMISSIONAMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + "'))COMMISSIONAMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") PENSIONAMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodePension + "'))PENSIONAMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") TRANSAMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeTransPort + "'))TRANSAMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") ENTERAMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCOdeEntertainment + "'))ENTERAMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") OTHERAMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeOther + "'))OTHERAMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") GRATUITY_AMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeGratuity + "'))GRATUITY_AMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") COMPENSATION_AMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeCompensation + "'))COMPENSATION_AMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") NOTICEPAY_AMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + "'))NOTICEPAY_AMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") EX_GRATIA_AMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeExGratia + "'))EX_GRATIA_AMT,\r\n" +
                    "                        (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + Decimal + ") OTHERS_AMT\r\n" +
                    "                        FROM P_HTRX P \r\n" +
                    "                        WHERE P.EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                    "                        AND P.EMPCODE NOT IN ('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')\r\n" +
                    "                        AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                    "                        AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                    "                        AND P.TRANSTYPE IN('ALLOW')\r\n" +
                    "                        AND P.PAYCODE IN ('" + item.sPayCodeOtherLumpSum + "'))OTHERS_AMT" +
                    ") AS TEMP_TOTAL";

            // Uses the same parameter dictionary; only FROMPERIOD and TOPERIOD appear in this
            // statement.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IRAS_GRANDTOTAL", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The aggregate query returns one row even when nothing matches, so in that case
            // Rows[0] holds zeros rather than being absent.
            DataRow dr = DbConn.dbDataSet.Tables["dt_IRAS_GRANDTOTAL"].Rows[0];

            if (dr != null)
            {
                // These add the payroll totals for non-adjusted employees on top of the adjustment
                // totals gathered in the loop above.
                itemGT.dGrossSalary += System.Convert.ToDecimal(dr["GROSSWAGE"]);
                itemGT.dBonusPay += System.Convert.ToDecimal(dr["BONUS"]);
                itemGT.dDirectorFees += System.Convert.ToDecimal(dr["DIRECTORFEE"]);
                itemGT.dGrossCommision += System.Convert.ToDecimal(dr["COMMISSIONAMT"]);
                itemGT.dPension += System.Convert.ToDecimal(dr["PENSIONAMT"]);
                itemGT.dTransport += System.Convert.ToDecimal(dr["TRANSAMT"]);
                itemGT.dEntertainment += System.Convert.ToDecimal(dr["ENTERAMT"]);
                itemGT.dOtherAllow += System.Convert.ToDecimal(dr["OTHERAMT"]);
                itemGT.dGraduity += System.Convert.ToDecimal(dr["GRATUITY_AMT"]);
                itemGT.dCompensation += System.Convert.ToDecimal(dr["COMPENSATION_AMT"]);
                itemGT.dNoticePay += System.Convert.ToDecimal(dr["NOTICEPAY_AMT"]);
                itemGT.dExGratia += System.Convert.ToDecimal(dr["EX_GRATIA_AMT"]);
                itemGT.dOtherAmt += System.Convert.ToDecimal(dr["OTHERS_AMT"]);
            }

            // Sums the residence value from IRDX8A for the year over the listed, non-adjusted
            // employees. The result is 0 when no row matches.
            sSQL = "\r\n SELECT ISNULL(SUM(A.RV),0)RV FROM (SELECT RESIDENCE_VALUE RV \r\n"
                    + " FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN('" + EscapeSqlValueList(item.sEmployeeList) + "') AND EMPCODE NOT IN('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "'))A ";

            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_RV", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // For each group of employee, year and REC_ID, adds the IR8AREC TOTAL amounts with
            // REC_ID 'O' for the listed codes, then sums those figures. Each ISNULL keeps a code
            // with no rows from turning the whole addition into null.
            sSQL = "\r\n SELECT ISNULL(SUM(A.AG),0) AG FROM (SELECT  \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='A-1' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='B-1' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='B-2' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-1' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-2' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-3' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-1' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-2' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-3' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-4' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-5' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-1' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-2' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-3' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-4' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL)TAL FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-5' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='F-1' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='F-2' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)+ \r\n"
                    + " ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='G-1' AND I.[YEAR]=" + DbConn.ParamSyntax + "YEAR),0)AG \r\n"
                    + " FROM EMPLOYEE LEFT JOIN (SELECT * FROM IR8AREC WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR)I ON EMPLOYEE.EMP_NO = I.EMPCODE \r\n"
                    + " WHERE EMPLOYEE.EMP_NO IN('" + EscapeSqlValueList(item.sEmployeeList) + "') AND I.EMPCODE NOT IN('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "') GROUP BY EMPLOYEE.EMP_NO,I.EMPCODE, I.[YEAR], REC_ID)A ";

            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_AG", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Adds ten IRDX8A benefit columns per employee for the year, joined from EMPLOYEE, and
            // sums the results. ISNULL makes a null column count as 0 instead of nulling that
            // employee's figure.
            sSQL = "\r\n SELECT ISNULL(SUM(A.H_K),0) H_K FROM (SELECT  EMPLOYEE.EMP_NO,\r\n"
                    + " ISNULL(I.TOTAL_BENEFIT,0) +\r\n"
                    + " ISNULL(I.PUBLICUTILITIES,0) +\r\n"
                    + " ISNULL(I.TEL,0) +\r\n"
                    + " ISNULL(I.PAGER,0) +\r\n"
                    + " ISNULL(I.SUITCASE,0) +\r\n"
                    + " ISNULL(I.GOLFBAG,0) +\r\n"
                    + " ISNULL(I.CAMERA,0)+\r\n"
                    + " ISNULL(I.SERVANT,0) +\r\n"
                    + " ISNULL(I.DRIVER,0) +\r\n"
                    + " ISNULL(I.UPKEEP,0) H_K \r\n"
                    + " FROM EMPLOYEE LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR)I ON EMPLOYEE.EMP_NO = I.EMPCODE \r\n"
                    + " WHERE EMPLOYEE.EMP_NO IN('" + EscapeSqlValueList(item.sEmployeeList) + "') AND I.EMPCODE NOT IN('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "'))A";

            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_KH", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Totals the remaining IRDX8A benefit columns per employee for the year, with the same
            // null handling, and sums them across the non-adjusted employees.
            sSQL = "\r\n SELECT ISNULL(SUM(A.OTHER),0)OTHER FROM (SELECT\r\n"
                    + " ISNULL(VALUESELF,0) +\r\n"
                    + " ISNULL(VALUE8TO20YEAROLD,0) +\r\n"
                    + " ISNULL(VALUE3TO7YEAROLD,0) +\r\n"
                    + " ISNULL(VALUEL3YEAROLD,0) +\r\n"
                    + " ISNULL(SecPctBASE_SALARY,0)+\r\n"
                    + " ISNULL(COST_OF_HOME,0) +\r\n"
                    + " ISNULL(INTEREST_PAYMENT,0) +\r\n"
                    + " ISNULL(LIFE_INSURANCE,0) +\r\n"
                    + " ISNULL(FREE_HOLIDAY,0) +\r\n"
                    + " ISNULL(EDUCATIOANL_EXPENSE,0) +\r\n"
                    + " ISNULL(NON_MONETORY_AWARD,0) +\r\n"
                    + " ISNULL(CLUD_FEE,0) + ISNULL(ASSET_GAIN,0) +\r\n"
                    + " ISNULL(VEHICLE_COST,0) +\r\n"
                    + " ISNULL(CAR_BENEFIT1,0) +\r\n"
                    + " ISNULL(OTHER_BENEFIT1,0) OTHER\r\n"
                    + " FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN('" + EscapeSqlValueList(item.sEmployeeList) + "') AND EMPCODE NOT IN('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "'))A ";

            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_3_4", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Value of benefit in kind is the sum of four results: residence value, the IR8AREC
            // codes, the ten-column set and the remaining columns. Example: 1200, 300.50, 0 and
            // 99.50 add 1600 to itemGT.dValueOfBenefitInKind. Each table is read only if it exists
            // and has a row.
            decimal dvalue = 0;


            if (DbConn.dbDataSet.Tables["dt_ValueInKind_RV"] != null && DbConn.dbDataSet.Tables["dt_ValueInKind_RV"].Rows.Count > 0)
            {
                // The cell goes through ToString before ToDecimal. The outer ISNULL in each query
                // means the single row carries a number, not null.
                dvalue = dvalue + System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_RV"].Rows[0]["RV"].ToString());
            }

            if (DbConn.dbDataSet.Tables["dt_ValueInKind_AG"] != null && DbConn.dbDataSet.Tables["dt_ValueInKind_AG"].Rows.Count > 0)
            {
                dvalue = dvalue + System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_AG"].Rows[0]["AG"].ToString());

            }

            if (DbConn.dbDataSet.Tables["dt_ValueInKind_KH"] != null && DbConn.dbDataSet.Tables["dt_ValueInKind_KH"].Rows.Count > 0)
            {
                dvalue = dvalue + System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_KH"].Rows[0]["H_K"].ToString());

            }

            if (DbConn.dbDataSet.Tables["dt_ValueInKind_3_4"] != null && DbConn.dbDataSet.Tables["dt_ValueInKind_3_4"].Rows.Count > 0)
            {
                dvalue = dvalue + System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_3_4"].Rows[0]["OTHER"].ToString());

            }

            itemGT.dValueOfBenefitInKind += dvalue;

            // Sets the decimal places for the fund deduction total: 0 when item.bIsFundRound is
            // set and 2 otherwise.
            string _round = "0";
            if (item.bIsFundRound)
            {
                _round = "0";
            }
            else
            {
                _round = "2";
            }

            // Sums the CDAC, MOSQ, EUCF and SINDA pay codes for the company and period range, over
            // non-trial rows of listed, non-adjusted employees. The join to EMPLOYEE keeps only
            // codes found there. ABS is taken on the total, so a net of -35.50 becomes 35.50, or
            // 36 with 0 decimals because SQL Server ROUND rounds a half away from zero. The
            // company filter here applies whatever the session flag says.
            sSQL = "\r\n SELECT ROUND(ABS(ISNULL(SUM(AMT_EE),0))," + _round + ") FUND FROM P_HTRX,EMPLOYEE WHERE PAYCODE IN ('CDAC','MOSQ','EUCF','SINDA')\r\n"
                + " AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD AND COMPANY = " + DbConn.ParamSyntax + "COMPANY AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)\r\n"
                + " AND EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.EMPCODE IN('" + EscapeSqlValueList(item.sEmployeeList) + "') \r\n"
                + " AND P_HTRX.EMPCODE NOT IN('" + EscapeSqlValueList(item.sIR8A_Adj_EmpList) + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_FundAll", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Added on top of the FUNDAMT plus MOSQ figure built from the adjustment rows.
            itemGT.dFundAll += System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_FundAll"].Rows[0]["FUND"]);

            // Reads employer funds paid outside Singapore, overseas EE contributions and director
            // fees from IRDX8A for the year. This query has no NOT IN, so adjusted employees are
            // included. COALESCE keeps each column at 0 when no row matches.
            sSQL = "SELECT ROUND(COALESCE(SUM(FUND_PAID_EMPLOYER),0)," + Decimal + ")ER_OUTSIDE_SG, ROUND(COALESCE(SUM(OVERSEA_CONT_EE),0)," + Decimal + ")EE_OVERSEA_CON, ROUND(COALESCE(SUM(DIRECTOR_FEE),0)," + Decimal + ")DIRECTORFEE FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN('" + EscapeSqlValueList(item.sEmployeeList) + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Oversea_OutsideSingapore", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"] != null && DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows.Count > 0)
            {
                // These three are assigned rather than added, so each holds only this query's
                // figure.
                itemGT.dERContributeOutSg = System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows[0]["ER_OUTSIDE_SG"].ToString());
                itemGT.dEEContributeOverSeaPosting = System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows[0]["EE_OVERSEA_CON"].ToString());
                itemGT.dDirectorFees = System.Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows[0]["DIRECTORFEE"].ToString());

            }

            // Returns one row per IRDX8A record for the year, with other CPF EE and ER amounts and
            // the ER variance, each rounded to Decimal places. Adjusted employees are included.
            sSQL = "\r\n SELECT EMPCODE EMP_NO,ROUND(ISNULL((OTHER_CPFEE),0)," + Decimal + ")OTHER_CPFEE,\r\n"
           + " ROUND(ISNULL((OTHER_CPFER),0)," + Decimal + ")OTHER_CPFER,\r\n"
           + " ROUND(ISNULL((VARIANCE_ER),0)," + Decimal + ")VARIANCE_ER\r\n"
           + " FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Additional", param);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtAdd = DbConn.dbDataSet.Tables["dt_Additional"];

            // Returns one row per listed employee with a non-blank code, carrying that employee's
            // summed ER and EE refunds for the year from IRREFUND, or 0 where there are none.
            sSQL = " SELECT EMP_NO, (SELECT ISNULL(SUM(ER_REFUND),0)FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMP_NO)ER_REFUND, (SELECT ISNULL(SUM(EE_REFUND),0) FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMP_NO)EE_REFUND"
                    + " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMP_NO IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_RefundGt", param);

            DataTable dtRefund = DbConn.dbDataSet.Tables["dt_RefundGt"];

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // Only the GenerateIRAS step and the CPF loop are guarded. An exception there becomes
            // a false return with the full exception text in sErrMsg.
            try
            {
                decimal VolAmount = 0;
                decimal CPFEE = 0;
                decimal VarianceAmt = 0;

                DataRow[] dtRow = null;

                // Rewrites the list into the condition form GenerateIRAS takes as its employee
                // filter. This overwrites the caller's value in item.
                item.sEmployeeList = " AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')";

                // The returned table must carry EMP_NO, CPFEE, VOLEMPER and VARIANCE, which are
                // read for each row below.
                dtIR8S = IRAdapter.GenerateIRAS(true, item.sCountryName, "", "", item.sYear, item.sEmployeeList, item.sCycle, false, item.sRCBNo);

                // Adding the table to the shared DataSet keeps it reachable through
                // DbConn.dbDataSet alongside the other result tables.
                DbConn.dbDataSet.Tables.Add(dtIR8S);

                if (dtIR8S != null && dtIR8S.Rows.Count > 0)
                {
                    foreach (DataRow tDr in dtIR8S.Rows)
                    {
                        //CPF_EE
                        CPFEE = System.Convert.ToDecimal(tDr["CPFEE"]);

                        //Voluntary with ER
                        VolAmount = System.Convert.ToDecimal(tDr["VOLEMPER"]);

                        //Voluntary Excess
                        VarianceAmt = System.Convert.ToDecimal(tDr["VARIANCE"]);

                        if (dtIR8A_ADJ != null && dtIR8A_ADJ.Rows.Count > 0)
                        {
                            // Checks whether this employee has an adjustment row. The code goes
                            // through EscapeSqlValue before it is placed between quotes in the
                            // DataTable.Select filter.
                            dtRow = dtIR8A_ADJ.Select("EMPCODE='" + EscapeSqlValue(tDr["EMP_NO"].ToString()) + "'");
                        }

                        // All three are rounded to 2 places by CommonAdapter.RoundNumber,
                        // regardless of item.bIsRound.
                        CPFEE = CommonAdapter.RoundNumber(CPFEE, 2);
                        VolAmount = CommonAdapter.RoundNumber(VolAmount, 2);
                        VarianceAmt = CommonAdapter.RoundNumber(VarianceAmt, 2);

                        // Employees with adjustment rows already had CPFEE and VARIANCE added from
                        // IR8A_ADJ, so only the others add them here. While the adjustment table
                        // is empty, dtRow stays null and every row takes this branch.
                        if (dtRow == null || dtRow.Length == 0)
                        {
                            //CPFEE
                            itemGT.dEECompulsoryContrinbuteCPF += System.Convert.ToDecimal(CPFEE);

                            //Variance (All the differences amount between Non Voluntary and Voluntary Excess)
                            itemGT.dVolExcessERCPF += System.Convert.ToDecimal(VarianceAmt);
                        }

                        //Voluntary (EE amount + ER amount )
                        itemGT.dVoluntaryEECPF += System.Convert.ToDecimal(VolAmount);

                        // Voluntary CPF and actual EE CPF are added for every row, adjusted or
                        // not. As a result dActualEECPF can differ from
                        // dEECompulsoryContrinbuteCPF when adjusted employees carry other figures
                        // in IR8A_ADJ.
                        itemGT.dActualEECPF += System.Convert.ToDecimal(CPFEE);
                    }
                }
            }
            catch (Exception ERR)
            {
                sErrMsg = ERR.ToString();
                return false;
            }

            // Reaching this point means every query succeeded, so bResult is true.
            return bResult;

        }
    }
}
