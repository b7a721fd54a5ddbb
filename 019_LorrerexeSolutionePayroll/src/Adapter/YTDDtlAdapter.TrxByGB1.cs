/*
 * Builds five payroll report tables for a period range, grouped by one employee column chosen in
 * the payroll item (GB1), and adds them to DbConn.dbDataSet. Transactions from P_HTRX are joined
 * to EMPLOYEE and filtered by period, cycle list, employee range, the session company and query
 * fragments held in the session token. From these the method builds a per-employee table of
 * earnings beside deductions, per-group totals, per-group allowance and deduction lists, a single
 * company-total row and a company-wide allowance and deduction list. Group codes are then
 * relabelled as "code(description)" through adpCompanyName. The three private helpers double
 * quotes and bracket identifiers for every piece of text placed in the SQL.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using System.Web;
using Lorrerex.Solution.Shared;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class YTDDtlAdapter
    {
        #region utilities
        /// <summary>
        /// Returns true once all five tables are in DbConn.dbDataSet, named by sTableName,
        /// sTotalTableName, sADTableName, sCampanyTotalTable and sADTotalTable. It returns false
        /// when a query fails or when the first query finds no rows. Tables added before a later
        /// failure stay in the dataset. itemPayroll.Period must have at least four characters,
        /// because its first four are used as the allowance YEAR. Intermediate results are also
        /// left in the dataset as "GB1Temp", "YTD", "GB1ADTemp", "CompanyTotal" and "ADTotalTemp".
        /// </summary>
        public bool OpenTrxTableByGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable)
        {
            // Sums hours and both the employee (AMT_EE) and employer (AMT_ER) amounts. The sums
            // are taken per employee, pay code, allowance description, transaction type and group
            // value, as set by the GROUP BY built further down.
            string Sql = "select EMPCODE,SUM(HOUR)HOUR,P_HTRX.PAYCODE,[DESC],SUM(AMT_EE)AMT_EE,SUM(AMT_ER)AMT_ER,TRANSTYPE ";
            // The GB1 column is selected only when a grouping column is set. The loops below read
            // drRowTemp["GB1"] on that assumption.
            if (itemPayroll.GB1.Trim() != "")
                Sql += ",P_HTRX." + QuoteName(itemPayroll.GB1.Trim()) + " as GB1 ";
            // The left join keeps transactions that have no ALLOWNCE row for that year; for those,
            // DESC is empty. Only ALLOWNCE rows whose YEAR equals the first four characters of
            // Period are joined. The period test is inclusive at both ends.
            Sql += "from EMPLOYEE,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + EscapeSql(itemPayroll.Period.Substring(0, 4)) + "' where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and P_HTRX.PERIOD between '" + EscapeSql(itemPayroll.Period) + "' and '" + EscapeSql(itemPayroll.Period2) + "' ";
            // A NULL TRIAL_RUN counts as a real run, so only rows flagged 'T' are excluded.
            Sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            // An empty bound leaves that end of the employee range open. Both bounds are inclusive
            // string comparisons on EMPCODE.
            if (itemPayroll.EmpNoFrom != "")
            {
                Sql += "and P_HTRX.EMPCODE >= '" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            }
            if (itemPayroll.EmpNoTo != "")
            {
                Sql += "and P_HTRX.EMPCODE <= '" + EscapeSql(itemPayroll.EmpNoTo) + "' ";
            }
            // Cycle arrives as several values joined by "','". EscapeSqlList escapes each value,
            // and the outer quotes here close the list. For example, "M1','M2" becomes CYCLE in
            // ('M1','M2').
            Sql += "and P_HTRX.CYCLE in ('" + EscapeSqlList(itemPayroll.Cycle) + "') ";
            // The company filter is skipped when the session company is empty or "ALL", so either
            // value reports across all companies.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") Sql += " and P_HTRX.COMPANY='" + EscapeSql(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            // The three session fragments are appended as they stand, with no connective added.
            // Each one must therefore be empty or a complete condition that starts with its own "
            // and".
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            // sHideWage and WQuery are instance fields, not locals. The company-total queries
            // further down reuse the values read here, so this assignment must come before them.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                // "Y" adds a condition that only an empty employee number can satisfy.
                Sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                // "Q" removes every employee picked out by WQuery. WQuery follows EMP_NO<>''
                // directly, so it too must start with its own connective.
                Sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            // "N" adds no filter, and neither does any other value of sHideWage.
            if (sHideWage == "N")
            {
            }
            // The GROUP BY must list every non-aggregated column in the select list. DESC and
            // TRANSTYPE are included so that allowances with the same code but different
            // descriptions stay on separate rows.
            Sql += " group by EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE,P_HTRX." + QuoteName(itemPayroll.GB1.Trim());
            // OpenTable stores the result as "GB1Temp" in DbConn.dbDataSet. The earnings pass, the
            // deductions pass and the group-totals pass all read that stored table, so it is
            // queried only once.
            bool bResult = DbConn.OpenTable(Sql, bWithTrans, "GB1Temp");
            if (bResult == false)
            {
                // The connection's error text is copied so that callers can read it from this
                // adapter.
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Rows in this detail table pair one earning (EARNING/AMOUNT1) with one deduction
            // (DEDUCTION/AMOUNT2) on a single line. ID holds the sort rank, and NETPAY is filled
            // only on the first line of each employee.
            DataTable tbDataTable = new DataTable(sTableName);
            tbDataTable.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("PERIOD", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("DAY", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("HOURS", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("EARNING", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("AMOUNT1", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns.Add("DEDUCTION", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("AMOUNT2", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns.Add("NETPAY", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("COSTCENTER", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("COMPANY", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("GB1", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("GB2", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("ID", System.Type.GetType("System.Int32"));
            tbDataTable.Rows.Clear();

            // Clone copies the column schema and the table name but no rows. tbDataTable7 is
            // filled later with the sorted earnings and then receives the deductions. It is this
            // copy, not tbDataTable, that ends up in the dataset under sTableName.
            DataTable tbDataTable7 = new DataTable();
            tbDataTable7 = tbDataTable.Clone();
            tbDataTable7.Rows.Clear();

            DataRow newRow = null;

            // When there are no transactions the method stops here with false. ErrMsg is left
            // unchanged and no output table has been added.
            if (DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count == 0)
                return false;

            // Only the numbers matter; they become the ID rank used by the sort further down. Per
            // employee, the order comes out as Basic Salary (0), other earnings (1), Gross Salary
            // (2), CPF Wage (3), Employer CPF (4), SDF (5), CPF Ordinary Wages (6), CPF Additional
            // Wages (7), Additional Earned Wages (8), OT codes (9), NPL codes (10), MSO (11) and
            // FWL (12).
            int Basic, Earnings, Wages, CPF, WagesOW, WagesAW, YTDWages, SICKLVB, SICKLVU, SICKLVD, OTHER1, OTHER2, OTHER3;
            #region 
            Basic = 0;
            Earnings = 1;
            Wages = 2;
            CPF = 3;
            WagesOW = 4;
            WagesAW = 5;
            YTDWages = 6;
            SICKLVB = 7;
            SICKLVU = 8;
            SICKLVD = 9;
            OTHER1 = 10;
            OTHER2 = 11;
            OTHER3 = 12;
            #endregion

            // First pass over GB1Temp. Only earning lines are written here; negative amounts and
            // the employee CPF share are left for the deductions pass.
            for (int i = 0; i < DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count; i++)
            {
                DataRow drRowTemp = DbConn.dbDataSet.Tables["GB1Temp"].Rows[i];
                // A fresh item is created per row, so Day and Hour hold the item's initial values
                // unless a branch sets them.
                PayrollProfileItem item = new PayrollProfileItem();
                string sEmpNo = drRowTemp["EMPCODE"].ToString().Trim();
                string sTransType = drRowTemp["TRANSTYPE"].ToString().Trim();
                // Allowance rows that have a description use the description as their label; all
                // other rows use the pay code. For example, TRANSTYPE "ALLOW" with PAYCODE "A01"
                // and DESC "Transport" gives "Transport", while "WAGES"/"BASIC" gives "BASIC".
                string sPayCode = (drRowTemp["DESC"].ToString().Trim() == "" || sTransType != "ALLOW") ? drRowTemp["PAYCODE"].ToString().Trim() : drRowTemp["DESC"].ToString().Trim();
                string sHour = ((drRowTemp["HOUR"].ToString().Trim() == "") ? "" : drRowTemp["HOUR"].ToString().Trim());
                // Null sums come back as empty strings and count as 0. Any other value is parsed
                // with decimal.Parse under the current culture.
                decimal dAmtEE = ((drRowTemp["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_EE"].ToString().Trim()));
                decimal dAmtER = ((drRowTemp["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_ER"].ToString().Trim()));
                string sGB1 = ((itemPayroll.GB1.Trim() == "") ? "" : drRowTemp["GB1"].ToString().Trim());

                // Rate, summary, payment-method and shift codes are left out of the earnings list.
                // So is any code longer than five characters that starts with "SHIFT", and any row
                // whose type is "SHIFT". The empty branch is how the skip is done.
                if (sPayCode == "VOLCPF" || sPayCode == "HOURLY_RATE" || sPayCode == "NPL_AMT" || sPayCode == "ABSENT_AMT" || sPayCode == "BASICNVC" || sPayCode == "TOTAL_ALLOWANCE" || sPayCode == "TOTAL_DEDUCTION" || sPayCode == "TOTAL_CPF" || sPayCode == "LATENESS_AMT" || sPayCode == "ANLV_YTD" || sPayCode == "TOTAL_NPL" || sPayCode == "DAILY_RATE" || sPayCode == "OTAMT" || sPayCode == "BANKAMT" || sPayCode == "CASHAMT" || sPayCode == "CHEQAMT" || sPayCode == "SHIFTAMT" || sPayCode == "SICKLV_YTD" || sPayCode == "ANLV_YTD" || (sPayCode.Length > 5 && sPayCode.Substring(0, 5) == "SHIFT") || sTransType == "SHIFT")
                {
                }
                else
                {

                    // Every code without a branch of its own lands here. Only positive employee
                    // amounts become earning lines. Negatives are picked up as deductions in the
                    // second pass, and zeros are dropped.
                    if (sPayCode != "BASIC" && sPayCode != "SDF" && sPayCode != "CPFEMP" && sPayCode != "NETT_WAGE" && sPayCode != "FWL" && sPayCode != "MSO")
                    {
                        if (dAmtEE > 0)
                        {
                            item.AmtEE = dAmtEE;

                            if (sPayCode == "GROSS_WAGE")
                            {
                                item.Earning = "Gross Salary";
                                item.Descr = item.Earning;
                                item.Sort = Wages;
                            }
                            else if (sPayCode == "CPF_WAGE")
                            {
                                item.Earning = "CPF Wage";
                                item.Descr = item.Earning;
                                item.Sort = CPF;
                            }
                            else if (sPayCode.Length > 2 && sPayCode.Substring(0, 2) == "OT")
                            {
                                item.Earning = sPayCode;
                                item.Descr = item.Earning;
                                item.Sort = SICKLVD;
                            }
                            else if (sPayCode.Length > 3 && sPayCode.Substring(0, 3) == "NPL")
                            {
                                item.Earning = sPayCode;
                                item.Descr = item.Earning;
                                item.Sort = OTHER1;
                            }
                            else
                            {
                                // Underscores become spaces for display; for example, "MEAL_ALLOW"
                                // becomes "MEAL ALLOW".
                                item.Earning = sPayCode.Replace("_", " ");
                                item.Descr = item.Earning;
                                item.Sort = Earnings;
                            }
                            // DEDUCTION, AMOUNT2 and NETPAY stay null here, which is what lets the
                            // deductions pass treat this line as a free deduction slot.
                            newRow = tbDataTable.NewRow();
                            newRow["EMPCODE"] = sEmpNo;
                            newRow["HOURS"] = sHour;
                            newRow["EARNING"] = item.Earning;
                            newRow["AMOUNT1"] = item.AmtEE;
                            newRow["GB1"] = sGB1;
                            newRow["ID"] = item.Sort;
                            tbDataTable.Rows.Add(newRow);
                        }
                    }
                    // Unlike the general branch, BASIC is listed for any non-zero amount,
                    // including a negative one.
                    if (sPayCode == "BASIC")
                    {
                        if (dAmtEE != 0)
                        {
                            item.Earning = "Basic Salary";
                            item.Descr = item.Earning;
                            item.AmtEE = dAmtEE;
                            item.Sort = Basic;

                            newRow = tbDataTable.NewRow();
                            newRow["EMPCODE"] = sEmpNo;
                            newRow["HOURS"] = sHour;
                            newRow["EARNING"] = item.Earning;
                            newRow["AMOUNT1"] = item.AmtEE;
                            newRow["GB1"] = sGB1;
                            newRow["ID"] = item.Sort;
                            tbDataTable.Rows.Add(newRow);
                        }
                    }
                    // SDF is listed from the employer amount AMT_ER, though it is stored in
                    // AMOUNT1 like the other earnings.
                    if (sPayCode == "SDF")
                    {
                        if (dAmtER != 0)
                        {
                            item.Earning = sPayCode;
                            item.Descr = item.Earning;
                            item.AmtEE = dAmtER;
                            item.Sort = WagesAW;

                            newRow = tbDataTable.NewRow();
                            newRow["EMPCODE"] = sEmpNo;
                            // item.Day and item.Hour are not assigned in this branch, so DAY and
                            // HOURS take the item's initial values rather than the queried HOUR.
                            newRow["DAY"] = item.Day;
                            newRow["HOURS"] = item.Hour;
                            newRow["EARNING"] = item.Earning;
                            newRow["AMOUNT1"] = item.AmtEE;
                            newRow["GB1"] = sGB1;
                            newRow["ID"] = item.Sort;
                            tbDataTable.Rows.Add(newRow);
                        }
                    }
                    if (sPayCode == "MSO")
                    {
                        if (dAmtEE != 0)
                        {
                            item.Earning = sPayCode;
                            item.Descr = item.Earning;
                            item.AmtEE = dAmtEE;
                            item.Sort = OTHER2;

                            newRow = tbDataTable.NewRow();
                            newRow["EMPCODE"] = sEmpNo;
                            newRow["DAY"] = item.Day;
                            newRow["HOURS"] = item.Hour;
                            newRow["EARNING"] = item.Earning;
                            newRow["AMOUNT1"] = item.AmtEE;
                            newRow["GB1"] = sGB1;
                            newRow["ID"] = item.Sort;
                            tbDataTable.Rows.Add(newRow);
                        }
                    }
                    if (sPayCode == "FWL")
                    {
                        if (dAmtEE != 0)
                        {
                            item.Earning = sPayCode;
                            item.Descr = item.Earning;
                            item.AmtEE = dAmtEE;
                            item.Sort = OTHER3;

                            newRow = tbDataTable.NewRow();
                            newRow["EMPCODE"] = sEmpNo;
                            newRow["DAY"] = item.Day;
                            newRow["HOURS"] = item.Hour;
                            newRow["EARNING"] = item.Earning;
                            newRow["AMOUNT1"] = item.AmtEE;
                            newRow["GB1"] = sGB1;
                            newRow["ID"] = item.Sort;
                            tbDataTable.Rows.Add(newRow);
                        }
                    }
                    // The employer share of CPFEMP is listed with the earnings here. Its employee
                    // share is listed later as the "Employee CPF" deduction.
                    if (sPayCode == "CPFEMP")
                    {
                        if (dAmtER != 0)
                        {
                            item.Earning = "Employer CPF";
                            item.Descr = item.Earning;
                            item.AmtEE = dAmtER;
                            item.Sort = WagesOW;

                            newRow = tbDataTable.NewRow();
                            newRow["EMPCODE"] = sEmpNo;
                            newRow["DAY"] = item.Day;
                            newRow["HOURS"] = item.Hour;
                            newRow["EARNING"] = item.Earning;
                            newRow["AMOUNT1"] = item.AmtEE;
                            newRow["GB1"] = sGB1;
                            newRow["ID"] = item.Sort;
                            tbDataTable.Rows.Add(newRow);
                        }
                    }
                }
            }


            // Second query, reading YTDEMPL joined to EMPSERV. It sums the CPF ordinary,
            // additional and actual additional wages per employee and group value.
            Sql = "select EMP_CODE,sum(CPFOWWAGE)CPFOWWAGE,sum(CPFAWWAGE)CPFAWWAGE,sum(ACTUAL_AW_PAID)ACTUAL_AW_PAID,";

            // The COSTCENTER grouping is read from the COST_CENTRE column of these tables. Any
            // other grouping name is used as the column name directly.
            if (itemPayroll.GB1 == "COSTCENTER")
                Sql += "COST_CENTRE as GB1 ";
            else
                Sql += QuoteName(itemPayroll.GB1.Trim()) + " as GB1 ";


            Sql = Sql + "from YTDEMPL,EMPSERV ";
            // Rows are matched on both period and employee. This query applies neither the
            // trial-run nor the wage-hiding filters nor the session query fragments; only the
            // company filter below narrows it.
            Sql = Sql + "where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO " +
             "and YTDEMPL.PERIOD between '" + EscapeSql(itemPayroll.Period) + "' and '" + EscapeSql(itemPayroll.Period2) + "' and YTDEMPL.CYCLE in ('" + EscapeSqlList(itemPayroll.Cycle) + "') ";

            if (itemPayroll.EmpNoFrom != "")
            {
                Sql = Sql + "and YTDEMPL.EMP_CODE >= '" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            }
            if (itemPayroll.EmpNoTo != "")
            {
                Sql = Sql + "and YTDEMPL.EMP_CODE <= '" + EscapeSql(itemPayroll.EmpNoTo) + "' ";
            }
            // The company is taken from EMPSERV here, whereas the other queries filter on
            // P_HTRX.COMPANY.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") Sql = Sql + "and EMPSERV.COMPANY='" + EscapeSql(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "'";

            if (itemPayroll.GB1 == "COSTCENTER")
                Sql += " group by EMP_CODE,COST_CENTRE";
            else
                Sql = Sql + " group by EMP_CODE," + QuoteName(itemPayroll.GB1.Trim());

            bResult = DbConn.OpenTable(Sql, bWithTrans, "YTD");

            // A failure here returns false without copying DbConn.ErrMsg into this.ErrMsg.
            if (bResult == false)
                return false;

            for (int i = 0; i < DbConn.dbDataSet.Tables["YTD"].Rows.Count; i++)
            {
                DataRow drRowTemp = DbConn.dbDataSet.Tables["YTD"].Rows[i];

                // A value is skipped when it is null or when its text is exactly "0". Each kept
                // value adds one earning line ranked 6, 7 or 8.
                if (drRowTemp["CPFOWWAGE"].ToString().Trim() != "" && drRowTemp["CPFOWWAGE"].ToString() != "0")
                {
                    newRow = tbDataTable.NewRow();
                    // These rows take EMPCODE from the query's EMP_CODE column.
                    newRow["EMPCODE"] = drRowTemp["EMP_CODE"].ToString().Trim();
                    newRow["EARNING"] = "CPF Ordinary Wages";
                    newRow["AMOUNT1"] = decimal.Parse(drRowTemp["CPFOWWAGE"].ToString().Trim());
                    newRow["GB1"] = drRowTemp["GB1"].ToString().Trim();
                    newRow["ID"] = YTDWages;
                    tbDataTable.Rows.Add(newRow);
                }
                if (drRowTemp["CPFAWWAGE"].ToString().Trim() != "" && drRowTemp["CPFAWWAGE"].ToString() != "0")
                {
                    newRow = tbDataTable.NewRow();
                    newRow["EMPCODE"] = drRowTemp["EMP_CODE"].ToString().Trim();
                    newRow["EARNING"] = "CPF Additional Wages";
                    newRow["AMOUNT1"] = decimal.Parse(drRowTemp["CPFAWWAGE"].ToString().Trim());
                    newRow["GB1"] = drRowTemp["GB1"].ToString().Trim();
                    newRow["ID"] = SICKLVB;
                    tbDataTable.Rows.Add(newRow);
                }
                if (drRowTemp["ACTUAL_AW_PAID"].ToString().Trim() != "" && drRowTemp["ACTUAL_AW_PAID"].ToString() != "0")
                {
                    newRow = tbDataTable.NewRow();
                    newRow["EMPCODE"] = drRowTemp["EMP_CODE"].ToString().Trim();
                    newRow["EARNING"] = "Additional Earned Wages";
                    newRow["AMOUNT1"] = decimal.Parse(drRowTemp["ACTUAL_AW_PAID"].ToString().Trim());
                    newRow["GB1"] = drRowTemp["GB1"].ToString().Trim();
                    newRow["ID"] = SICKLVU;
                    tbDataTable.Rows.Add(newRow);
                }
            }

            // An empty filter with the sort "EMPCODE,ID" returns every row ordered by employee and
            // then by rank. Importing them into tbDataTable7 in that order gives the display order
            // and fixes which line of each employee receives the first deduction.
            DataRow[] dr1 = tbDataTable.Select("", "EMPCODE,ID");

            foreach (DataRow dr in dr1)
                tbDataTable7.ImportRow(dr);

            #region deductions
            // Second pass over the same GB1Temp rows. It fills the deduction side of tbDataTable7
            // and the net pay. It relies on the sorted earning lines already being there.
            for (int i = 0; i < DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count; i++)
            {
                DataRow drRowTemp = DbConn.dbDataSet.Tables["GB1Temp"].Rows[i];
                PayrollProfileItem item = new PayrollProfileItem();
                string sEmpNo = drRowTemp["EMPCODE"].ToString().Trim();
                string sTransType = drRowTemp["TRANSTYPE"].ToString().Trim();
                // The label rule matches the earnings pass, so a deduction's name agrees with how
                // the same code would appear as an earning.
                string sPayCode = (drRowTemp["DESC"].ToString().Trim() == "" || sTransType != "ALLOW") ? drRowTemp["PAYCODE"].ToString().Trim() : drRowTemp["DESC"].ToString().Trim();
                decimal dAmtEE = ((drRowTemp["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_EE"].ToString().Trim()));
                decimal dAmtER = ((drRowTemp["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_ER"].ToString().Trim()));
                if (sPayCode == "VOLCPF" || sPayCode == "HOURLY_RATE" || sPayCode == "NPL_AMT" || sPayCode == "ABSENT_AMT" || sPayCode == "BASICNVC" || sPayCode == "TOTAL_ALLOWANCE" || sPayCode == "TOTAL_DEDUCTION" || sPayCode == "TOTAL_CPF" || sPayCode == "LATENESS_AMT" || sPayCode == "ANLV_YTD" || sPayCode == "TOTAL_NPL" || sPayCode == "DAILY_RATE" || sPayCode == "OTAMT" || sPayCode == "BANKAMT" || sPayCode == "CASHAMT" || sPayCode == "CHEQAMT" || sPayCode == "SHIFTAMT" || sPayCode == "SICKLV_YTD" || sPayCode == "ANLV_YTD" || (sPayCode.Length > 5 && sPayCode.Substring(0, 5) == "SHIFT") || sTransType == "SHIFT")
                {
                }
                else
                {
                    // Only ordinary codes with a negative employee amount become deductions. The
                    // checks for non-zero and for less than zero together exclude zero.
                    if (sPayCode != "BASIC" && sPayCode != "SDF" && sPayCode != "CPFEMP" && sPayCode != "NETT_WAGE" && sPayCode != "FWL" && sPayCode != "MSO" && dAmtEE != 0)
                    {
                        if (dAmtEE < 0)
                        {
                            // Looks up the employee's earning lines within the same group value,
                            // in sorted order.
                            DataRow[] newRows = tbDataTable7.Select("EMPCODE='" + sEmpNo + "' and GB1='" + drRowTemp["GB1"].ToString() + "'");
                            int result = 0;
                            // The scan stops at the first line with an empty DEDUCTION or with the
                            // same deduction name. For example, lines Basic and Transport with
                            // LOAN -50 then LOAN -20 give Basic/LOAN -70. A later TAX -30 skips
                            // Basic and fills Transport. A third distinct deduction gets a new
                            // line holding only deduction fields and no ID.
                            foreach (DataRow row in newRows)
                            {
                                if (row["DEDUCTION"].ToString().Trim() == "")
                                {
                                    row["DEDUCTION"] = sPayCode;
                                    row["AMOUNT2"] = dAmtEE;
                                    result = 1;
                                    break;
                                }
                                else
                                {
                                    if (row["DEDUCTION"].ToString().Trim() == sPayCode)
                                    {
                                        row["AMOUNT2"] = decimal.Parse(row["AMOUNT2"].ToString().Trim()) + dAmtEE;
                                        result = 1;
                                        break;
                                    }
                                }
                            }
                            if (result == 0)
                            {
                                newRow = tbDataTable7.NewRow();
                                newRow["EMPCODE"] = sEmpNo;
                                newRow["DEDUCTION"] = sPayCode;
                                newRow["AMOUNT2"] = dAmtEE;
                                newRow["GB1"] = drRowTemp["GB1"].ToString().Trim();
                                tbDataTable7.Rows.Add(newRow);
                            }
                        }
                    }

                    // NETT_WAGE is added to NETPAY on the first line found for the employee, in
                    // any group. When the employee has no line in tbDataTable7, the amount is not
                    // recorded.
                    if (sPayCode == "NETT_WAGE")
                    {
                        DataRow[] newRows = tbDataTable7.Select("EMPCODE='" + sEmpNo + "'");

                        foreach (DataRow row in newRows)
                        {
                            // An empty NETPAY starts at 0. Several NETT_WAGE rows for the same
                            // employee, for example from different groups, therefore add up.
                            decimal decNetto = ((row["NETPAY"].ToString().Trim() == "") ? 0 : decimal.Parse(row["NETPAY"].ToString()));
                            row["NETPAY"] = dAmtEE + decNetto;
                            break;
                        }
                    }

                    // The employee CPF share is placed in the first free or matching deduction
                    // slot for that employee. Unlike ordinary deductions, this lookup ignores the
                    // group. If no slot is free, a new row with only the deduction is appended.
                    if (sPayCode == "CPFEMP")
                    {
                        // This pass uses AMT_EE, while the earnings pass listed AMT_ER for the
                        // same code. A zero employee share adds nothing.
                        if (dAmtEE != 0)
                        {
                            DataRow[] newRows = tbDataTable7.Select("EMPCODE='" + sEmpNo + "'");
                            int iCpfSet = 0;

                            foreach (DataRow row in newRows)
                            {
                                if (row["DEDUCTION"].ToString().Trim() == "")
                                {
                                    row["DEDUCTION"] = "Employee CPF";
                                    row["AMOUNT2"] = dAmtEE;
                                    iCpfSet = 1;
                                    break;
                                }
                                else
                                {
                                    if (row["DEDUCTION"].ToString().Trim() == "Employee CPF")
                                    {
                                        row["AMOUNT2"] = decimal.Parse(row["AMOUNT2"].ToString().Trim()) + dAmtEE;
                                        iCpfSet = 1;
                                        break;
                                    }
                                }
                            }
                            if (iCpfSet == 0)
                            {
                                newRow = tbDataTable7.NewRow();
                                newRow["EMPCODE"] = sEmpNo;
                                newRow["DEDUCTION"] = "Employee CPF";
                                newRow["AMOUNT2"] = dAmtEE;
                                newRow["GB1"] = drRowTemp["GB1"].ToString().Trim();
                                tbDataTable7.Rows.Add(newRow);
                            }

                        }
                    }
                }
            }
            #endregion

            // Adds the sorted detail table under the name it cloned from sTableName. The unsorted
            // tbDataTable is discarded when the variable is reused below.
            DbConn.dbDataSet.Tables.Add(tbDataTable7);

            string sgb1 = "";
            string sgb2 = "";

            // Maps the grouping name to the lookup code used by adpCompanyName: DEPARTMENT to DEP,
            // COSTCENTER to CST, CATEGORY to CAT and COMPANY to CPY. Any other name gives an empty
            // code and no lookup.
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                sgb1 = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                sgb1 = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                sgb1 = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                sgb1 = "CPY";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
            {
                sgb2 = "DEP";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER")
            {
                sgb2 = "CST";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
            {
                sgb2 = "CAT";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
            {
                sgb2 = "CPY";
            }
            // GB1 and GB2 hold the looked-up descriptions. They are not cleared between rows. If a
            // grouping name has no lookup code, the description stays empty and labels come out as
            // "code()".
            string GB1, GB2;
            GB1 = "";
            GB2 = "";
            // One description lookup is made per row for each grouping. Lines that share a group
            // value repeat the same call.
            for (int j = 0; j < tbDataTable7.Rows.Count; j++)
            {
                DataRow dr = tbDataTable7.Rows[j];
                if ((sgb1 == "DEP") || (sgb1 == "CST") || (sgb1 == "CAT"))
                {
                    GB1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), sgb1);
                }
                if (sgb1 == "CPY")
                {
                    GB1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                }
                if ((sgb2 == "DEP") || (sgb2 == "CST") || (sgb2 == "CAT"))
                {
                    // GB2 is not filled anywhere earlier in this method, so this lookup receives
                    // an empty code.
                    GB2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB2"].ToString().Trim(), sgb2);
                }
                if (sgb2 == "CPY")
                {
                    GB2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB2"].ToString().Trim());
                }
                if (itemPayroll.GB1.Trim() != "")
                {
                    // Relabels a group value with its description; for example, "D01" with
                    // description "Finance" becomes "D01(Finance)".
                    dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + GB1 + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    dr["GB2"] = dr["GB2"].ToString().Trim() + "(" + GB2 + ")";
                }
            }
            // Get all salary components

            tbDataTable = new DataTable(sTotalTableName);
            // Group totals table. Each amount column defaults to 0, so a new group row starts at
            // zero in every column it does not set.
            tbDataTable.Columns.Add("Basic", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Basic"].DefaultValue = 0;
            tbDataTable.Columns.Add("NPL", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["NPL"].DefaultValue = 0;
            tbDataTable.Columns.Add("OT", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["OT"].DefaultValue = 0;
            tbDataTable.Columns.Add("Shift", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Shift"].DefaultValue = 0;
            tbDataTable.Columns.Add("RestDay", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["RestDay"].DefaultValue = 0;
            tbDataTable.Columns.Add("Bonus", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Bonus"].DefaultValue = 0;
            tbDataTable.Columns.Add("Allowances", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Allowances"].DefaultValue = 0;
            tbDataTable.Columns.Add("GrossWages", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["GrossWages"].DefaultValue = 0;
            tbDataTable.Columns.Add("Deductions", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Deductions"].DefaultValue = 0;
            tbDataTable.Columns.Add("EeCPF", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["EeCPF"].DefaultValue = 0;
            tbDataTable.Columns.Add("NettWages", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["NettWages"].DefaultValue = 0;
            tbDataTable.Columns.Add("CPFWages", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["CPFWages"].DefaultValue = 0;
            tbDataTable.Columns.Add("ErCPF", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["ErCPF"].DefaultValue = 0;

            tbDataTable.Columns.Add("FWL", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["FWL"].DefaultValue = 0;

            tbDataTable.Columns.Add("SDF", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["SDF"].DefaultValue = 0;

            tbDataTable.Columns.Add("MSO", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["MSO"].DefaultValue = 0;

            tbDataTable.Columns.Add("GB1", System.Type.GetType("System.String"));
            tbDataTable.Rows.Clear();
            DataColumn[] dcPrimaryColumns = new DataColumn[1];
            dcPrimaryColumns[0] = tbDataTable.Columns["GB1"];
            // GB1 is the primary key, which gives one totals row per distinct group value and lets
            // Rows.Find locate it.
            tbDataTable.PrimaryKey = dcPrimaryColumns;


            // Third pass over GB1Temp. Unlike the first two passes, it uses the raw PAYCODE rather
            // than the description, so the bonus test below looks at the allowance code.
            for (int i = 0; i < DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count; i++)
            {
                DataRow drRowTemp = DbConn.dbDataSet.Tables["GB1Temp"].Rows[i];
                string sPayCode = drRowTemp["PAYCODE"].ToString().Trim();
                string sTransType = drRowTemp["TRANSTYPE"].ToString().Trim();
                decimal dAmtEE = ((drRowTemp["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_EE"].ToString().Trim()));
                decimal dAmtER = ((drRowTemp["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_ER"].ToString().Trim()));
                string sGB1 = ((drRowTemp["GB1"].ToString().Trim() == "") ? "" : drRowTemp["GB1"].ToString().Trim());

                // Find uses the trimmed group value, matching the trimmed value stored when the
                // row was created.
                DataRow row = tbDataTable.Rows.Find(drRowTemp["GB1"].ToString().Trim());
                if (row != null)
                {

                    // Only the first matching branch runs. Because the bonus test comes before the
                    // signed allowance tests, a negative bonus is added to Bonus rather than
                    // Deductions. A positive allowance code shorter than four characters matches
                    // no branch and is not counted.
                    if (sTransType == "WAGES" && sPayCode == "BASIC")
                        row["Basic"] = ((row["Basic"].ToString().Trim() == "") ? 0 : decimal.Parse(row["Basic"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "NPL_DAY")
                        row["NPL"] = ((row["NPL"].ToString().Trim() == "") ? 0 : decimal.Parse(row["NPL"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "OVERTIME")
                        row["OT"] = ((row["OT"].ToString().Trim() == "") ? 0 : decimal.Parse(row["OT"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "SHIFT")
                        row["Shift"] = ((row["Shift"].ToString().Trim() == "") ? 0 : decimal.Parse(row["Shift"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "RESTDAY")
                        row["RestDay"] = ((row["RestDay"].ToString().Trim() == "") ? 0 : decimal.Parse(row["RestDay"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "ALLOW" && sPayCode.Length >= 4 && sPayCode.Substring(0, 4).ToUpper() == "BONU")
                        row["Bonus"] = ((row["Bonus"].ToString().Trim() == "") ? 0 : decimal.Parse(row["Bonus"].ToString().Trim())) + dAmtEE;
                    else if ((sTransType == "ALLOW") && (dAmtEE > 0) && (sPayCode.Length >= 4 && sPayCode.Substring(0, 4).ToUpper() != "BONU"))
                        row["Allowances"] = ((row["Allowances"].ToString().Trim() == "") ? 0 : decimal.Parse(row["Allowances"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "GROSS_WAGE")
                        row["GrossWages"] = ((row["GrossWages"].ToString().Trim() == "") ? 0 : decimal.Parse(row["GrossWages"].ToString().Trim())) + dAmtEE;
                    else if ((sTransType == "ALLOW") && (dAmtEE < 0))
                        row["Deductions"] = ((row["Deductions"].ToString().Trim() == "") ? 0 : decimal.Parse(row["Deductions"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "CPFEMP")
                    {
                        // A CPFEMP row feeds both columns: the employee amount to EeCPF and the
                        // employer amount to ErCPF.
                        row["EeCPF"] = ((row["EeCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(row["EeCPF"].ToString().Trim())) + dAmtEE;
                        row["ErCPF"] = ((row["ErCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(row["ErCPF"].ToString().Trim())) + dAmtER;
                    }
                    else if (sTransType == "WAGES" && sPayCode == "NETT_WAGE")
                        row["NettWages"] = ((row["NettWages"].ToString().Trim() == "") ? 0 : decimal.Parse(row["NettWages"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "CPF_WAGE")
                        row["CPFWages"] = ((row["CPFWages"].ToString().Trim() == "") ? 0 : decimal.Parse(row["CPFWages"].ToString().Trim())) + dAmtEE;

                    else if (sTransType == "WAGES" && sPayCode == "FWL")
                        row["FWL"] = ((row["FWL"].ToString().Trim() == "") ? 0 : decimal.Parse(row["FWL"].ToString().Trim())) + dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "SDF")
                        row["SDF"] = ((row["SDF"].ToString().Trim() == "") ? 0 : decimal.Parse(row["SDF"].ToString().Trim())) + dAmtER;
                    else if (sTransType == "WAGES" && sPayCode == "MSO")
                        row["MSO"] = ((row["MSO"].ToString().Trim() == "") ? 0 : decimal.Parse(row["MSO"].ToString().Trim())) + dAmtEE;
                    else { }
                }
                else
                {
                    // The branches for a new group repeat the update branches above one for one. A
                    // change to either chain must be made in both, or the first row of a group
                    // will be counted differently from later rows.
                    row = tbDataTable.NewRow();
                    if (sTransType == "WAGES" && sPayCode == "BASIC")
                        row["Basic"] = dAmtEE;
                    else if (sTransType == "NPL_DAY")
                        row["NPL"] = dAmtEE;
                    else if (sTransType == "OVERTIME")
                        row["OT"] = dAmtEE;
                    else if (sTransType == "SHIFT")
                        row["Shift"] = dAmtEE;
                    else if (sTransType == "RESTDAY")
                        row["RestDay"] = dAmtEE;
                    else if (sTransType == "ALLOW" && sPayCode.Length >= 4 && sPayCode.Substring(0, 4).ToUpper() == "BONU")
                        row["Bonus"] = dAmtEE;
                    else if ((sTransType == "ALLOW") && (dAmtEE > 0) && (sPayCode.Length >= 4 && sPayCode.Substring(0, 4).ToUpper() != "BONU"))
                        row["Allowances"] = dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "GROSS_WAGE")
                        row["GrossWages"] = dAmtEE;
                    else if ((sTransType == "ALLOW") && (dAmtEE < 0))
                        row["Deductions"] = dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "CPFEMP")
                    {
                        row["EeCPF"] = dAmtEE;
                        row["ErCPF"] = dAmtER;
                    }
                    else if (sTransType == "WAGES" && sPayCode == "NETT_WAGE")
                        row["NettWages"] = dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "CPF_WAGE")
                        row["CPFWages"] = dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "FWL")
                        row["FWL"] = dAmtEE;
                    else if (sTransType == "WAGES" && sPayCode == "SDF")
                        row["SDF"] = dAmtER;
                    else if (sTransType == "WAGES" && sPayCode == "MSO")
                        row["MSO"] = dAmtEE;
                    else { }

                    // The group row is added even when no branch matched, in which case every
                    // total in it is zero.
                    row["GB1"] = sGB1;
                    tbDataTable.Rows.Add(row);
                }


            }

            // Recomputes the lookup code into GB1. In this section sgb1 is reused to hold the
            // description, so the two variables have swapped roles compared with the detail-table
            // section.
            GB1 = "";

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                GB1 = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                GB1 = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                GB1 = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                GB1 = "CPY";
            }
            for (int i = 0; i < tbDataTable.Rows.Count; i++)
            {
                DataRow dr = tbDataTable.Rows[i];
                if ((GB1 == "DEP") || (GB1 == "CST") || (GB1 == "CAT"))
                {
                    sgb1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), GB1);
                }
                if (GB1 == "CPY")
                {
                    sgb1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                }
                if (itemPayroll.GB1.Trim() != "")
                {
                    // Renaming the key column is allowed because distinct codes still give
                    // distinct labels.
                    dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + sgb1 + ")";
                }

            }

            DbConn.dbDataSet.Tables.Add(tbDataTable);

            #region // Get allowances

            // Per-group allowance query. The inner join keeps only pay codes that have an ALLOWNCE
            // row. Amounts are summed per description, IS_FUND flag and group value.
            Sql = "select SUM(AMT_EE)AMT_EE,B.[DESC],IS_FUND,P_HTRX." + QuoteName(itemPayroll.GB1.Trim()) + " as GB1 from EMPLOYEE,P_HTRX,ALLOWNCE B ";
            Sql += "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" + EscapeSql(itemPayroll.Period) +
        "' and '" + EscapeSql(itemPayroll.Period2) + "' ";
            Sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") Sql = Sql + " and P_HTRX.COMPANY='" + EscapeSql(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y")
            {
                Sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                Sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            if (itemPayroll.EmpNoFrom.Trim() != "")
            {
                Sql = Sql + "and P_HTRX.EMPCODE >= '" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            }
            if (itemPayroll.EmpNoTo.Trim() != "")
            {
                Sql = Sql + "and P_HTRX.EMPCODE <= '" + EscapeSql(itemPayroll.EmpNoTo) + "' ";
            }
            // Besides the TRANSTYPE filter, YEAR must equal the first four characters of Period,
            // as in the first query.
            Sql = Sql + "and P_HTRX.CYCLE in ('" + EscapeSqlList(itemPayroll.Cycle) + "') and TRANSTYPE='ALLOW' and [YEAR]='" + EscapeSql(itemPayroll.Period.Substring(0, 4)) + "'";
            Sql = Sql + " group by [DESC],IS_FUND," + QuoteName(itemPayroll.GB1.Trim());
            // The result is checked only after the output schema is built, so on failure the empty
            // table is not added.
            bResult = DbConn.OpenTable(Sql, bWithTrans, "GB1ADTemp");

            tbDataTable = new DataTable(sADTableName);
            tbDataTable.Columns.Add("GB1", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("Allowance", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("Amount1", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns.Add("IsFund1", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("Deduction", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("Amount2", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns.Add("IsFund2", System.Type.GetType("System.String"));
            tbDataTable.Rows.Clear();

            if (bResult == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Positive sums fill the Allowance side and negative sums fill the Deduction side of
            // each group's lines. Zero sums are skipped.
            if (DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count > 0)
            {
                int iCnt1 = 0;
                int iUpdateYN = 0;

                for (iCnt1 = 0; iCnt1 < DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count; iCnt1++)
                {
                    DataRow drAD = DbConn.dbDataSet.Tables["GB1ADTemp"].Rows[iCnt1];

                    // A description can appear twice in a group with different IS_FUND flags. In
                    // that case both amounts merge into the first line with that name, and the
                    // second flag is dropped.
                    if (decimal.Parse(drAD["AMT_EE"].ToString()) > 0)
                    {
                        DataRow[] drArrAD = tbDataTable.Select("GB1='" + drAD["GB1"].ToString().Trim() + "'");
                        if (drArrAD.Length == 0)
                        {
                            DataRow drNewAD = tbDataTable.NewRow();
                            drNewAD["GB1"] = drAD["GB1"].ToString().Trim();
                            drNewAD["Allowance"] = drAD["DESC"].ToString().Trim();
                            drNewAD["Amount1"] = drAD["AMT_EE"].ToString().Trim();
                            drNewAD["IsFund1"] = drAD["IS_FUND"].ToString().Trim();
                            tbDataTable.Rows.Add(drNewAD);
                        }
                        else
                        {
                            foreach (DataRow row in drArrAD)
                            {
                                if (row["Allowance"].ToString().Trim() == drAD["DESC"].ToString().Trim())
                                {
                                    row["Amount1"] = decimal.Parse(row["Amount1"].ToString().Trim()) + decimal.Parse(drAD["AMT_EE"].ToString());
                                    iUpdateYN = 1;
                                    break;
                                }
                                if (row["Allowance"].ToString().Trim() == "")
                                {
                                    row["Amount1"] = drAD["AMT_EE"].ToString();
                                    iUpdateYN = 1;
                                    break;
                                }
                            }

                            if (iUpdateYN == 0)
                            {
                                DataRow row = tbDataTable.NewRow();
                                row["GB1"] = drAD["GB1"].ToString().Trim();
                                row["Allowance"] = drAD["DESC"].ToString().Trim();
                                row["Amount1"] = drAD["AMT_EE"].ToString().Trim();
                                row["IsFund1"] = drAD["IS_FUND"].ToString().Trim();
                                tbDataTable.Rows.Add(row);
                            }
                            // The flag is reset for each source row so that one match does not
                            // stop the next row from getting a new line.
                            iUpdateYN = 0;
                        }
                    }
                }

                int iCnt2 = 0;

                // Deductions go into the group's lines in order, using the same slot rule as the
                // detail table. For example, with lines Transport and Meal, Loan -100 fills
                // Transport, Tax -30 fills Meal, and Union -5 gets a new line holding only
                // deduction fields.
                for (iCnt1 = 0; iCnt1 < DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count; iCnt1++)
                {
                    DataRow drAD = DbConn.dbDataSet.Tables["GB1ADTemp"].Rows[iCnt1];
                    if (decimal.Parse(drAD["AMT_EE"].ToString()) < 0)
                    {
                        // Single quotes in the group value are doubled so that the DataTable
                        // filter expression stays valid.
                        DataRow[] drArrAD = tbDataTable.Select("GB1='" + drAD["GB1"].ToString().Trim().Replace("'", "''") + "'");
                        if (drArrAD.Length == 0)
                        {
                            DataRow drNewAD = tbDataTable.NewRow();
                            drNewAD["GB1"] = drAD["GB1"].ToString().Trim();
                            drNewAD["Deduction"] = drAD["DESC"].ToString().Trim();
                            drNewAD["Amount2"] = drAD["AMT_EE"].ToString().Trim();
                            drNewAD["IsFund2"] = drAD["IS_FUND"].ToString().Trim();

                            tbDataTable.Rows.Add(drNewAD);
                        }
                        else
                        {
                            foreach (DataRow row in drArrAD)
                            {
                                if (row["Deduction"].ToString().Trim() == "")
                                {
                                    row["Deduction"] = drAD["DESC"].ToString().Trim();
                                    row["Amount2"] = drAD["AMT_EE"].ToString().Trim();
                                    row["IsFund2"] = drAD["IS_FUND"].ToString().Trim();
                                    iCnt2 = 1;
                                    break;
                                }
                                else
                                {
                                    if (row["Deduction"].ToString().Trim() == drAD["DESC"].ToString().Trim())
                                    {
                                        row["Amount2"] = decimal.Parse(row["Amount2"].ToString()) + decimal.Parse(drAD["AMT_EE"].ToString().Trim());
                                        iCnt2 = 1;
                                        break;
                                    }
                                }
                            }
                            if (iCnt2 == 0)
                            {
                                DataRow row = tbDataTable.NewRow();
                                row["GB1"] = drAD["GB1"].ToString().Trim();
                                row["Deduction"] = drAD["DESC"].ToString().Trim();
                                row["Amount2"] = drAD["AMT_EE"].ToString().Trim();
                                row["IsFund2"] = drAD["IS_FUND"].ToString().Trim();
                                tbDataTable.Rows.Add(row);
                            }
                            iCnt2 = 0;
                        }
                    }
                }
                sgb1 = "";

                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
                {
                    sgb1 = "DEP";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
                {
                    sgb1 = "CST";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
                {
                    sgb1 = "CAT";
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
                {
                    sgb1 = "CPY";
                }
                for (int i = 0; i < tbDataTable.Rows.Count; i++)
                {
                    DataRow dr = tbDataTable.Rows[i];
                    if ((sgb1 == "DEP") || (sgb1 == "CST") || (sgb1 == "CAT"))
                    {
                        GB1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), sgb1);
                    }
                    if (sgb1 == "CPY")
                    {
                        GB1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                    }
                    if (itemPayroll.GB1.Trim() != "")
                    {
                        // Relabels each group line in the same "code(description)" form as the
                        // other group tables.
                        dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + GB1 + ")";
                    }

                }
            }

            // The table is added even when the query returned no rows; in that case it is empty.
            DbConn.dbDataSet.Tables.Add(tbDataTable);
            #endregion

            #region Company Total
            // Company-total query. It reads single transactions with no grouping or summing, and
            // the loop below adds them up in memory. It has no ALLOWNCE join, so every transaction
            // type is read.
            Sql = "select EMPCODE,PERIOD,CYCLE,DAY,HOUR,FREQUENCY,PAYCODE,AMT_EE,AMT_ER,TRANSTYPE,DEPARTMENT,P_HTRX.CATEGORY,COSTCENTER,COMPANY from P_HTRX,EMPLOYEE ";
            Sql += "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + EscapeSql(itemPayroll.Period) + "' and '" + EscapeSql(itemPayroll.Period2) + "' ";
            Sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") Sql = Sql + " and P_HTRX.COMPANY='" + EscapeSql(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (itemPayroll.EmpNoFrom.Trim() != "")
            {
                Sql = Sql + "and P_HTRX.EMPCODE >= '" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            }
            if (itemPayroll.EmpNoTo.Trim() != "")
            {
                Sql = Sql + "and P_HTRX.EMPCODE <= '" + EscapeSql(itemPayroll.EmpNoTo) + "' ";
            }
            Sql = Sql + "and P_HTRX.CYCLE in ('" + EscapeSqlList(itemPayroll.Cycle) + "')";
            // Reuses the sHideWage and WQuery values read from the session earlier, so these rows
            // are hidden by the same rule as the grouped tables.
            if (sHideWage == "Y")
            {
                Sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                Sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            bResult = DbConn.OpenTable(Sql, bWithTrans, "CompanyTotal");

            if (bResult == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }


            // Single-row company total. SDFR and NegativeWage are columns that the group totals
            // table does not have.
            tbDataTable = new DataTable(sCampanyTotalTable);
            tbDataTable.Columns.Add("Basic", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Basic"].DefaultValue = 0;
            tbDataTable.Columns.Add("NPL", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["NPL"].DefaultValue = 0;
            tbDataTable.Columns.Add("OT", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["OT"].DefaultValue = 0;
            tbDataTable.Columns.Add("Shift", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Shift"].DefaultValue = 0;
            tbDataTable.Columns.Add("RestDay", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["RestDay"].DefaultValue = 0;
            tbDataTable.Columns.Add("Bonus", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Bonus"].DefaultValue = 0;
            tbDataTable.Columns.Add("Allowances", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Allowances"].DefaultValue = 0;
            tbDataTable.Columns.Add("GrossWages", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["GrossWages"].DefaultValue = 0;
            tbDataTable.Columns.Add("Deductions", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["Deductions"].DefaultValue = 0;
            tbDataTable.Columns.Add("EeCPF", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["EeCPF"].DefaultValue = 0;
            tbDataTable.Columns.Add("NettWages", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["NettWages"].DefaultValue = 0;
            tbDataTable.Columns.Add("CPFWages", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["CPFWages"].DefaultValue = 0;
            tbDataTable.Columns.Add("ErCPF", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["ErCPF"].DefaultValue = 0;

            tbDataTable.Columns.Add("FWL", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["FWL"].DefaultValue = 0;

            tbDataTable.Columns.Add("SDF", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["SDF"].DefaultValue = 0;

            tbDataTable.Columns.Add("SDFR", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["SDFR"].DefaultValue = 0;

            tbDataTable.Columns.Add("MSO", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["MSO"].DefaultValue = 0;

            tbDataTable.Columns.Add("NegativeWage", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns["NegativeWage"].DefaultValue = 0;

            // One row collects every transaction. NewRow supplies the default 0 in each column, so
            // a period with no transactions still yields an all-zero row.
            DataRow row1 = tbDataTable.NewRow();
            for (int i = 0; i < DbConn.dbDataSet.Tables["CompanyTotal"].Rows.Count; i++)
            {
                DataRow drRowTemp = DbConn.dbDataSet.Tables["CompanyTotal"].Rows[i];
                string sPayCode = drRowTemp["PAYCODE"].ToString().Trim();
                string sTransType = drRowTemp["TRANSTYPE"].ToString().Trim();
                decimal dAmtEE = ((drRowTemp["AMT_EE"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_EE"].ToString().Trim()));
                decimal dAmtER = ((drRowTemp["AMT_ER"].ToString().Trim() == "") ? 0 : decimal.Parse(drRowTemp["AMT_ER"].ToString().Trim()));

                // The branch order matches the group totals, so a transaction is counted in the
                // same column at company level as it is in its group.
                if (sTransType == "WAGES" && sPayCode == "BASIC")
                    row1["Basic"] = ((row1["Basic"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["Basic"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "NPL_DAY")
                    row1["NPL"] = ((row1["NPL"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["NPL"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "OVERTIME")
                    row1["OT"] = ((row1["OT"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["OT"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "SHIFT")
                    row1["Shift"] = ((row1["Shift"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["Shift"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "RESTDAY")
                    row1["RestDay"] = ((row1["RestDay"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["RestDay"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "ALLOW" && sPayCode.Length >= 4 && sPayCode.Substring(0, 4).ToUpper() == "BONU")
                    row1["Bonus"] = ((row1["Bonus"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["Bonus"].ToString().Trim())) + dAmtEE;
                else if ((sTransType == "ALLOW") && (dAmtEE > 0) && (sPayCode.Length >= 4 && sPayCode.Substring(0, 4).ToUpper() != "BONU"))
                    row1["Allowances"] = ((row1["Allowances"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["Allowances"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "WAGES" && sPayCode == "GROSS_WAGE")
                    row1["GrossWages"] = ((row1["GrossWages"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["GrossWages"].ToString().Trim())) + dAmtEE;
                else if ((sTransType == "ALLOW") && (dAmtEE < 0))
                    row1["Deductions"] = ((row1["Deductions"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["Deductions"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "WAGES" && sPayCode == "CPFEMP")
                {
                    row1["EeCPF"] = ((row1["EeCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["EeCPF"].ToString().Trim())) + dAmtEE;
                    row1["ErCPF"] = ((row1["ErCPF"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["ErCPF"].ToString().Trim())) + dAmtER;
                }
                else if (sTransType == "WAGES" && sPayCode == "NETT_WAGE")
                {
                    // Net wages keep their sign. Negative ones are also added to NegativeWage; for
                    // example, 2000 and -150 give NettWages 1850 and NegativeWage -150.
                    row1["NettWages"] = ((row1["NettWages"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["NettWages"].ToString().Trim())) + dAmtEE;
                    if (dAmtEE < 0)
                        row1["NegativeWage"] = ((row1["NegativeWage"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["NegativeWage"].ToString().Trim())) + dAmtEE;
                }
                else if (sTransType == "WAGES" && sPayCode == "CPF_WAGE")
                    row1["CPFWages"] = ((row1["CPFWages"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["CPFWages"].ToString().Trim())) + dAmtEE;

                else if (sTransType == "WAGES" && sPayCode == "FWL")
                    row1["FWL"] = ((row1["FWL"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["FWL"].ToString().Trim())) + dAmtEE;
                else if (sTransType == "WAGES" && sPayCode == "SDF")
                {
                    // SDF and SDFR receive the same employer amounts. Only SDFR is rounded after
                    // the loop.
                    row1["SDF"] = ((row1["SDF"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["SDF"].ToString().Trim())) + dAmtER;
                    row1["SDFR"] = ((row1["SDFR"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["SDFR"].ToString().Trim())) + dAmtER;
                }
                else if (sTransType == "WAGES" && sPayCode == "MSO")
                    row1["MSO"] = ((row1["MSO"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["MSO"].ToString().Trim())) + dAmtEE;

                else if (sTransType == "WAGES" && sPayCode == "NETT_WAGE" && dAmtEE < 0)
                    row1["NegativeWage"] = ((row1["NegativeWage"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["NegativeWage"].ToString().Trim())) + dAmtEE;
                else { }
            }
            // SDFR is replaced by MathRound of its full sum, so it is rounded once on the total
            // rather than row by row. SDF keeps the unrounded sum.
            row1["SDFR"] = (MathRound((row1["SDFR"].ToString().Trim() == "") ? 0 : decimal.Parse(row1["SDFR"].ToString().Trim())));

            tbDataTable.Rows.Add(row1);

            DbConn.dbDataSet.Tables.Add(tbDataTable);

            #endregion

            #region  // Get allowances for company total
            // Company-wide allowance query. It returns one row per transaction with no GROUP BY,
            // and identical descriptions are merged in memory below.
            Sql = "select P_HTRX.PAYCODE,AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B ";
            Sql += "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" + EscapeSql(itemPayroll.Period) +
        "' and '" + EscapeSql(itemPayroll.Period2) + "' and P_HTRX.CYCLE in ('" + EscapeSqlList(itemPayroll.Cycle) + "') ";
            Sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            if (sHideWage == "Y")
            {
                Sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                Sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") Sql = Sql + "and P_HTRX.COMPANY='" + EscapeSql(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") Sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            if (itemPayroll.EmpNoFrom != "")
            {
                Sql = Sql + "and P_HTRX.EMPCODE >= '" + EscapeSql(itemPayroll.EmpNoFrom) + "' ";
            }
            if (itemPayroll.EmpNoTo != "")
            {
                Sql = Sql + "and P_HTRX.EMPCODE <= '" + EscapeSql(itemPayroll.EmpNoTo) + "' ";
            }
            // Only allowance transactions whose ALLOWNCE row is for the year given by the first
            // four characters of Period are included.
            Sql = Sql + "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + EscapeSql(itemPayroll.Period.Substring(0, 4)) + "'";

            tbDataTable = new DataTable(sADTotalTable);
            tbDataTable.Columns.Add("Allowance", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("Amount1", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns.Add("IsFund1", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("Deduction", System.Type.GetType("System.String"));
            tbDataTable.Columns.Add("Amount2", System.Type.GetType("System.Decimal"));
            tbDataTable.Columns.Add("IsFund2", System.Type.GetType("System.String"));
            tbDataTable.Rows.Clear();
            // The table is added to the dataset before its query runs, so it stays there, empty,
            // if the query fails.
            DbConn.dbDataSet.Tables.Add(tbDataTable);
            bResult = DbConn.OpenTable(Sql, bWithTrans, "ADTotalTemp");

            if (bResult == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
            {
                int iCnt1 = 0;
                for (iCnt1 = 0; iCnt1 < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; iCnt1++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[iCnt1];
                    // Positive amounts: the first row for a description creates a line, and later
                    // rows add to that line's Amount1. IS_FUND is kept from the first row only.
                    if (decimal.Parse(dr["AMT_EE"].ToString()) > 0)
                    {
                        DataRow[] drArrAD = tbDataTable.Select("Allowance='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");
                        if (drArrAD.Length == 0)
                        {
                            DataRow newDR = tbDataTable.NewRow();
                            newDR["Allowance"] = dr["DESC"].ToString().Trim();
                            newDR["Amount1"] = dr["AMT_EE"].ToString().Trim();
                            newDR["IsFund1"] = dr["IS_FUND"].ToString().Trim();
                            tbDataTable.Rows.Add(newDR);
                        }
                        else
                        {
                            foreach (DataRow row in drArrAD)
                            {
                                if (row["Allowance"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    row["Amount1"] = decimal.Parse(row["Amount1"].ToString().Trim()) + decimal.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }

                // Flag telling whether a new deduction found a free Deduction slot. It is reset
                // after each description that was looked for.
                string iUpdateYN2 = "0";
                for (iCnt1 = 0; iCnt1 < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; iCnt1++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[iCnt1];
                    if (decimal.Parse(dr["AMT_EE"].ToString()) < 0)
                    {
                        // Searches by deduction name first. Only a name not seen before goes on to
                        // the slot search.
                        DataRow[] drArrAD = tbDataTable.Select("Deduction='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");
                        if (drArrAD.Length == 0)
                        {
                            // With no lines yet, the deduction starts a new line by itself.
                            if (tbDataTable.Rows.Count == 0)
                            {
                                newRow = tbDataTable.NewRow();
                                newRow["Deduction"] = dr["DESC"].ToString().Trim();
                                newRow["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                newRow["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                tbDataTable.Rows.Add(newRow);
                            }
                            else
                            {
                                // Otherwise the first line whose Deduction is empty takes it. For
                                // example, allowances Transport and Meal with deductions Loan and
                                // Tax give Transport/Loan and Meal/Tax. A third new deduction is
                                // appended on a line of its own.
                                foreach (DataRow row in tbDataTable.Rows)
                                {
                                    if (row["Deduction"].ToString().Trim() == "")
                                    {
                                        row["Deduction"] = dr["DESC"].ToString().Trim();
                                        row["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                        row["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                        iUpdateYN2 = "1";
                                        break;
                                    }
                                }

                                if (iUpdateYN2 == "0")
                                {
                                    newRow = tbDataTable.NewRow();
                                    newRow["Deduction"] = dr["DESC"].ToString().Trim();
                                    newRow["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                    newRow["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                    tbDataTable.Rows.Add(newRow);
                                }
                                iUpdateYN2 = "0";
                            }
                        }

                        else
                        {
                            // A repeated deduction name adds to the existing line's Amount2.
                            foreach (DataRow row in drArrAD)
                            {
                                if (row["Deduction"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    row["Amount2"] = decimal.Parse(row["Amount2"].ToString().Trim()) + decimal.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return true;
            #endregion
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, for example
        /// "O'Neil" becomes "O''Neil". A null input returns null.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Splits on the "','" separator, escapes each part and rejoins, leaving the separators
        /// themselves untouched. For example, "A','B'C" becomes "A','B''C". A null input returns
        /// null.
        /// </summary>
        private static string EscapeSqlList(string sValue)
        {
            if (sValue == null)
                return null;
            string[] parts = sValue.Split(new string[] { "','" }, StringSplitOptions.None);
            return string.Join("','", Array.ConvertAll<string, string>(parts, EscapeSql));
        }

        /// <summary>
        /// Wraps a column name in brackets and doubles any "]" inside it, for example "a]b" becomes
        /// "[a]]b]". A null name throws because Replace is called on it.
        /// </summary>
        private static string QuoteName(string sName)
        {
            return "[" + sName.Replace("]", "]]") + "]";
        }

        #endregion
    }
}
