/*
 * Builds one year's grand totals for an employee income report by adding amounts into the caller's
 * IRASGrandTotalItem. Employees with rows in IR8A_ADJ contribute their stored adjusted amounts.
 * The other employees in the requested list contribute amounts summed from payroll history
 * (P_HTRX) and from the IRDX8A and IR8AREC tables, kept apart from the adjusted ones by a NOT IN
 * filter built in the first step; a few later queries cover the whole list. All queries go through
 * the same DbConn and one parameter dictionary, and leave their results as named tables in
 * DbConn.dbDataSet, while the class fields sSQL, bResult and sErrMsg hold the current query,
 * status and error text. The last step rebuilds per-employee rows through
 * PayrollIRAdapter.GenerateIRAS to total contribution amounts, and any failed query stops the work
 * with false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
	public partial class IRAS_REPORT
    {
		/// <summary>
		/// Returns true once every query succeeds. itemGT is added to rather than reset, so its
		/// starting values carry into the result, except for the fields assigned outright further
		/// down. On the first failed query, sErrMsg takes the connection's message and false is
		/// returned, leaving itemGT partly updated. item is also changed: sIR8A_Adj_EmpList is set
		/// and sEmployeeList is rewritten near the end.
		/// </summary>
		public bool GetGrandTotal(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref IRASGrandTotalItem itemGT)
		{
			// Used only for the GenerateIRAS call in the final step.
			var objPayroll = new PayrollIRAdapter();
			var dtIRAdj = new DataTable();
			// Starts as an empty table rather than null, so the later row-count checks work even
			// when no adjustment rows are read.
			DataTable dtIR8A = new DataTable();
			DataTable dtIR8AAdj = new DataTable();
			sCompanyCode = item.sCompanyCode;
			// One dictionary serves every query; each SQL text names only the parameters it needs,
			// prefixed with the connection's parameter marker. Null fields on item are sent as
			// empty strings instead of nulls.
			Dictionary<string, object> param = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" },
				{ DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" }, { DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" }, { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" } };

			// Decimal places for the SQL ROUND calls: 0 when bIsRound is true and 2 otherwise, so
			// payroll sums come back as whole numbers only when rounding is requested.
			int iDecimal = 0;
			if (item.bIsRound == false)
				iDecimal = 2;

			string sEmployeeList = string.Empty;

			// The listed amount columns are passed to CommonAdapter.SetColumnsEncryptionSql, and
			// the returned text is spliced into the select list below; the loop then reads the row
			// values by these same column names.
			string sEncryptionColumns = CommonAdapter.SetColumnsEncryptionSql(new string[] {
# region "additional column"
				"BONUS", "GROSSWAGE", "ENTERAMT", "TRANSAMT", "OTHERAMT", "FUNDAMT", "NSPAMT", "GRATUITYAMT", "RETIREAMT", "PENSIONAMT",
				"COMMISSIONAMT", "TOTAL", "VALUEINKIND", "DIRECTORFEE", "VARIANCE", "CPFEE", "FOOD", "PAYMENT_IN_LIEU", "LEAVEPAY", "VOLEMPEE",
				"VOLEMPER", "PROFIT", "MOSQ", "GRATUITY1", "GRATUITY2", "GRATUITY3", "GRATUITY4", "GRATUITY5", "OTHER_FUND", "PROFIT_BEFORE_2003", "PROFIT_AFTER_2003", "LIPD"
# endregion "additional column"
			});

			// Reads the adjustment rows of the requested employees for the year. ACCRUED_2 comes
			// from the IRDX8A row whose REC_ID matches the row's BATCH_IND, or 0 when there is
			// none. The employee list goes in as a literal list, so it must have the form E1','E2,
			// with the outer quotes supplied here.
			sSQL = @"SELECT 
 IRYEAR, EMPCODE, TYPE, BATCH_IND, ISSINDA, ISCDAC, ISMOSQ, ISEUCF, ISCOMC, PAIDCPF, ID, COMPANYCODE,
 ISNULL((SELECT ACCRUED_2 FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE AND REC_ID = BATCH_IND AND COMPANYCODE = " + DbConn.ParamSyntax + @"COMPANY),0)ACCRUED_2,
 " + sEncryptionColumns + @"
 FROM IR8A_ADJ WHERE EMPCODE IN('" + EscapeSqlLiteralList(item.sEmployeeList) + "') AND IRYEAR=" + DbConn.ParamSyntax + "YEAR";
			// The company filter is added only when PayrollSession.IsMcoVersion is "1"; otherwise
			// adjustment rows of every company for these employees are read.
			if (PayrollSession.IsMcoVersion == "1")
				sSQL = sSQL + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY";

			// Every query below follows the same pattern: on failure, copy DbConn.ErrMsg to
			// sErrMsg and return false at once.
			bResult = DbConn.OpenTable(sSQL, true, "dt_IR8A_ADJ", param);
			if (bResult == false)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			else
			{
				// If the table is missing or empty, dtIR8A stays the empty table made above, no
				// adjustment amounts are added, and the adjusted-employee list stays empty.
				if ((DbConn.dbDataSet.Tables["dt_IR8A_ADJ"] != null) && (DbConn.dbDataSet.Tables["dt_IR8A_ADJ"].Rows.Count > 0))
				{
					dtIR8A = DbConn.dbDataSet.Tables["dt_IR8A_ADJ"];

					for (int ct = 0; ct < dtIR8A.Rows.Count; ct++)
					{
						// Builds the adjusted-employee list with a trailing separator. For codes
						// E1 and E2 it becomes E1','E2',' before the last three characters are cut
						// off below.
						sEmployeeList += dtIR8A.Rows[ct]["EMPCODE"].ToString().Trim() + "','";
						// Blank values are skipped. Any other text is parsed by Convert.ToDecimal,
						// which throws on non-numeric text, and this loop lies outside the try
						// block further down. GRATUITY1 to GRATUITY5 map in turn to gratuity,
						// compensation, notice pay, ex gratia and other amounts.
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["GROSSWAGE"].ToString().Trim()))
							itemGT.dGrossSalary += Convert.ToDecimal(dtIR8A.Rows[ct]["GROSSWAGE"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["BONUS"].ToString().Trim()))
							itemGT.dBonusPay += Convert.ToDecimal(dtIR8A.Rows[ct]["BONUS"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["DIRECTORFEE"].ToString().Trim()))
							itemGT.dDirectorFees += Convert.ToDecimal(dtIR8A.Rows[ct]["DIRECTORFEE"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["COMMISSIONAMT"].ToString().Trim()))
							itemGT.dGrossCommision += Convert.ToDecimal(dtIR8A.Rows[ct]["COMMISSIONAMT"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["PENSIONAMT"].ToString().Trim()))
							itemGT.dPension += Convert.ToDecimal(dtIR8A.Rows[ct]["PENSIONAMT"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["TRANSAMT"].ToString().Trim()))
							itemGT.dTransport += Convert.ToDecimal(dtIR8A.Rows[ct]["TRANSAMT"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["ENTERAMT"].ToString().Trim()))
							itemGT.dEntertainment += Convert.ToDecimal(dtIR8A.Rows[ct]["ENTERAMT"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["OTHERAMT"].ToString().Trim()))
							itemGT.dOtherAllow += Convert.ToDecimal(dtIR8A.Rows[ct]["OTHERAMT"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["GRATUITY1"].ToString().Trim()))
							itemGT.dGraduity += Convert.ToDecimal(dtIR8A.Rows[ct]["GRATUITY1"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["GRATUITY2"].ToString().Trim()))
							itemGT.dCompensation += Convert.ToDecimal(dtIR8A.Rows[ct]["GRATUITY2"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["GRATUITY3"].ToString().Trim()))
							itemGT.dNoticePay += Convert.ToDecimal(dtIR8A.Rows[ct]["GRATUITY3"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["GRATUITY4"].ToString().Trim()))
							itemGT.dExGratia += Convert.ToDecimal(dtIR8A.Rows[ct]["GRATUITY4"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["GRATUITY5"].ToString().Trim()))
							itemGT.dOtherAmt += Convert.ToDecimal(dtIR8A.Rows[ct]["GRATUITY5"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["VARIANCE"].ToString().Trim()))
							itemGT.dVolExcessERCPF += Convert.ToDecimal(dtIR8A.Rows[ct]["VARIANCE"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["PROFIT"].ToString().Trim()))
							itemGT.dGainProfitShareAmt += Convert.ToDecimal(dtIR8A.Rows[ct]["PROFIT"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["VALUEINKIND"].ToString().Trim()))
							itemGT.dValueOfBenefitInKind += Convert.ToDecimal(dtIR8A.Rows[ct]["VALUEINKIND"].ToString());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["CPFEE"].ToString().Trim()))
							itemGT.dEECompulsoryContrinbuteCPF += Convert.ToDecimal(dtIR8A.Rows[ct]["CPFEE"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["FUNDAMT"].ToString().Trim()))
							itemGT.dFUNDAMT += Convert.ToDecimal(dtIR8A.Rows[ct]["FUNDAMT"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["MOSQ"].ToString().Trim()))
							itemGT.dMOSQ += Convert.ToDecimal(dtIR8A.Rows[ct]["MOSQ"].ToString().Trim());
						if (!string.IsNullOrEmpty(dtIR8A.Rows[ct]["ACCRUED_2"].ToString().Trim()))
							itemGT.dRetirementBenefit += Convert.ToDecimal(dtIR8A.Rows[ct]["ACCRUED_2"].ToString().Trim());

						// Assigned, not added, on each row, so after the loop dFundAll equals the
						// running dFUNDAMT plus dMOSQ totals, including itemGT's starting values.
						// The payroll fund sum is added to it later.
						itemGT.dFundAll = itemGT.dFUNDAMT + itemGT.dMOSQ;




					}
				}
				// Removes the trailing "','" (three characters): E1','E2',' becomes E1','E2, which
				// the queries wrap in quotes as ('E1','E2').
				if (sEmployeeList != string.Empty)
					sEmployeeList = sEmployeeList.Substring(0, sEmployeeList.Length - 3);

				// Stored on item so that each later NOT IN filter can drop these employees,
				// keeping their amounts from being counted a second time from payroll history.
				// With no adjustment rows the list is empty, and the filter then holds a single
				// empty literal.
				item.sIR8A_Adj_EmpList = sEmployeeList;

				// Each scalar subquery sums AMT_EE from P_HTRX for the non-adjusted employees in
				// the period range and rounds it to iDecimal places. Trial-run rows marked 'T' are
				// skipped, while rows whose TRIAL_RUN is null are kept. Gross wage takes
				// transaction types WAGES, SHIFT, OVERTIME and ALLOW; every other column takes
				// only ALLOW, each with its own pay code list from item, inserted as it stands in
				// the A','B form. The outer SUM over the single derived row returns the same
				// values.
				sSQL = @"SELECT SUM(GROSSWAGE)GROSSWAGE,SUM(BONUS)BONUS,SUM(DIRECTORFEE)DIRECTORFEE,SUM(COMMISSIONAMT)COMMISSIONAMT,
 SUM(PENSIONAMT)PENSIONAMT,SUM(TRANSAMT)TRANSAMT,SUM(ENTERAMT)ENTERAMT,SUM(OTHERAMT)OTHERAMT,SUM(GRATUITY_AMT)GRATUITY_AMT,
 SUM(COMPENSATION_AMT)COMPENSATION_AMT,SUM(NOTICEPAY_AMT)NOTICEPAY_AMT,SUM(EX_GRATIA_AMT)EX_GRATIA_AMT,SUM(OTHERS_AMT)OTHERS_AMT
 FROM(
 SELECT (
 SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") GROSSWAGE
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + @"'))GROSSWAGE,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") BONUS
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeBonus + @"'))BONUS,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") DIRECTORFEE
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + @"'))DIRECTORFEE,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") COMMISSIONAMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + @"'))COMMISSIONAMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") PENSIONAMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodePension + @"'))PENSIONAMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") TRANSAMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeTransPort + @"'))TRANSAMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") ENTERAMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCOdeEntertainment + @"'))ENTERAMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") OTHERAMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeOther + @"'))OTHERAMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") GRATUITY_AMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeGratuity + @"'))GRATUITY_AMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") COMPENSATION_AMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeCompensation + @"'))COMPENSATION_AMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") NOTICEPAY_AMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + @"'))NOTICEPAY_AMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") EX_GRATIA_AMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeExGratia + @"'))EX_GRATIA_AMT,
 (SELECT ROUND(ISNULL(SUM(P.AMT_EE),0)," + iDecimal + @") OTHERS_AMT
 FROM P_HTRX P 
 WHERE P.EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')
 AND P.EMPCODE NOT IN ('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + @"')
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeOtherLumpSum + @"'))OTHERS_AMT) AS TEMP_TOTAL";

				bResult = DbConn.OpenTable(sSQL, true, "dt_IRAS_GRANDTOTAL", param);
				if (bResult == false)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				else
				{
					// The aggregate query has no GROUP BY, so it yields exactly one row and
					// Rows[0] exists. ISNULL in each subquery turns an empty match into 0, so
					// Convert.ToDecimal gets a number rather than DBNull.
					DataRow dr = DbConn.dbDataSet.Tables["dt_IRAS_GRANDTOTAL"].Rows[0];
					if (dr != null)
					{
						// These payroll sums are added on top of the adjustment totals from the
						// loop, so each field ends as the adjusted employees plus all the others.
						itemGT.dGrossSalary += Convert.ToDecimal(dr["GROSSWAGE"]);
						itemGT.dBonusPay += Convert.ToDecimal(dr["BONUS"]);
						itemGT.dDirectorFees += Convert.ToDecimal(dr["DIRECTORFEE"]);
						itemGT.dGrossCommision += Convert.ToDecimal(dr["COMMISSIONAMT"]);
						itemGT.dPension += Convert.ToDecimal(dr["PENSIONAMT"]);
						itemGT.dTransport += Convert.ToDecimal(dr["TRANSAMT"]);
						itemGT.dEntertainment += Convert.ToDecimal(dr["ENTERAMT"]);
						itemGT.dOtherAllow += Convert.ToDecimal(dr["OTHERAMT"]);
						itemGT.dGraduity += Convert.ToDecimal(dr["GRATUITY_AMT"]);
						itemGT.dCompensation += Convert.ToDecimal(dr["COMPENSATION_AMT"]);
						itemGT.dNoticePay += Convert.ToDecimal(dr["NOTICEPAY_AMT"]);
						itemGT.dExGratia += Convert.ToDecimal(dr["EX_GRATIA_AMT"]);
						itemGT.dOtherAmt += Convert.ToDecimal(dr["OTHERS_AMT"]);
					}

					// First part of the benefit-in-kind total: RESIDENCE_VALUE from IRDX8A for the
					// year over the non-adjusted employees, with ISNULL making an empty result 0.
					sSQL = @"
 SELECT ISNULL(SUM(A.RV),0)RV FROM (SELECT RESIDENCE_VALUE RV 
 FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN('" + EscapeSqlLiteralList(item.sEmployeeList) + "') AND EMPCODE NOT IN('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + "'))A ";
					bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_RV", param);
					if (bResult == false)
					{
						sErrMsg = DbConn.ErrMsg;
						return bResult;
					}
					else
					{
						// Second part: for each employee with IR8AREC rows in the year, adds the
						// TOTAL sums of record type 'O' under codes A-1 to G-1, counting each
						// absent code as 0, then sums across employees.
						sSQL = @"
 SELECT ISNULL(SUM(A.AG),0) AG FROM (SELECT  
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='A-1' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='B-1' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='B-2' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-1' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-2' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-3' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-1' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-2' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-3' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-4' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-5' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-1' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-2' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-3' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-4' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL)TAL FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-5' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='F-1' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='F-2' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)+ 
 ISNULL((SELECT SUM(TOTAL) FROM IR8AREC WHERE EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='G-1' AND I.[YEAR]=" + DbConn.ParamSyntax + @"YEAR),0)AG 
 FROM EMPLOYEE LEFT JOIN (SELECT * FROM IR8AREC WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR)I ON EMPLOYEE.EMP_NO = I.EMPCODE 
 WHERE EMPLOYEE.EMP_NO IN('" + EscapeSqlLiteralList(item.sEmployeeList) + "') AND I.EMPCODE NOT IN('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + "') GROUP BY EMPLOYEE.EMP_NO,I.EMPCODE, I.[YEAR], REC_ID)A ";
						bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_AG", param);
						if (bResult == false)
						{
							sErrMsg = DbConn.ErrMsg;
							return bResult;
						}
						else
						{
							// Third part: for each employee, the IRDX8A benefit columns from
							// TOTAL_BENEFIT to UPKEEP are added with nulls as 0, then summed over
							// the non-adjusted employees.
							sSQL = @"
 SELECT ISNULL(SUM(A.H_K),0) H_K FROM (SELECT  EMPLOYEE.EMP_NO,
 ISNULL(I.TOTAL_BENEFIT,0) +
 ISNULL(I.PUBLICUTILITIES,0) +
 ISNULL(I.TEL,0) +
 ISNULL(I.PAGER,0) +
 ISNULL(I.SUITCASE,0) +
 ISNULL(I.GOLFBAG,0) +
 ISNULL(I.CAMERA,0)+
 ISNULL(I.SERVANT,0) +
 ISNULL(I.DRIVER,0) +
 ISNULL(I.UPKEEP,0) H_K 
 FROM EMPLOYEE LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR)I ON EMPLOYEE.EMP_NO = I.EMPCODE 
 WHERE EMPLOYEE.EMP_NO IN('" + EscapeSqlLiteralList(item.sEmployeeList) + "') AND I.EMPCODE NOT IN('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + "'))A";
							bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_KH", param);
							if (bResult == false)
							{
								sErrMsg = DbConn.ErrMsg;
								return bResult;
							}
							else
							{
								// Fourth part: the remaining IRDX8A benefit columns, VALUESELF
								// through OTHER_BENEFIT1, are added per row in the same way and
								// summed.
								sSQL = @"
 SELECT ISNULL(SUM(A.OTHER),0)OTHER FROM (SELECT
 ISNULL(VALUESELF,0) +
 ISNULL(VALUE8TO20YEAROLD,0) +
 ISNULL(VALUE3TO7YEAROLD,0) +
 ISNULL(VALUEL3YEAROLD,0) +
 ISNULL(SecPctBASE_SALARY,0)+
 ISNULL(COST_OF_HOME,0) +
 ISNULL(INTEREST_PAYMENT,0) +
 ISNULL(LIFE_INSURANCE,0) +
 ISNULL(FREE_HOLIDAY,0) +
 ISNULL(EDUCATIOANL_EXPENSE,0) +
 ISNULL(NON_MONETORY_AWARD,0) +
 ISNULL(CLUD_FEE,0) + ISNULL(ASSET_GAIN,0) +
 ISNULL(VEHICLE_COST,0) +
 ISNULL(CAR_BENEFIT1,0) +
 ISNULL(OTHER_BENEFIT1,0) OTHER
 FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN('" + EscapeSqlLiteralList(item.sEmployeeList) + "') AND EMPCODE NOT IN('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + "'))A ";
								bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_3_4", param);
								if (bResult == false)
								{
									sErrMsg = DbConn.ErrMsg;
									return bResult;
								}
								else
								{
									// Adds the four partial sums, each only if its table exists
									// and has a row. For example, RV 1200, AG 300, H_K 50 and
									// OTHER 0 give 1550, which is then added to the benefit total
									// that already holds the adjusted employees' VALUEINKIND.
									decimal dValueofBenefit = 0;
									if ((DbConn.dbDataSet.Tables["dt_ValueInKind_RV"] != null) && (DbConn.dbDataSet.Tables["dt_ValueInKind_RV"].Rows.Count > 0))
									{
										dValueofBenefit += Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_RV"].Rows[0]["RV"].ToString());
									}
									if ((DbConn.dbDataSet.Tables["dt_ValueInKind_AG"] != null) && (DbConn.dbDataSet.Tables["dt_ValueInKind_AG"].Rows.Count > 0))
									{
										dValueofBenefit += Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_AG"].Rows[0]["AG"].ToString());
									}
									if ((DbConn.dbDataSet.Tables["dt_ValueInKind_KH"] != null) && (DbConn.dbDataSet.Tables["dt_ValueInKind_KH"].Rows.Count > 0))
									{
										dValueofBenefit += Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_KH"].Rows[0]["H_K"].ToString());
									}
									if ((DbConn.dbDataSet.Tables["dt_ValueInKind_3_4"] != null) && (DbConn.dbDataSet.Tables["dt_ValueInKind_3_4"].Rows.Count > 0))
									{
										dValueofBenefit += Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_ValueInKind_3_4"].Rows[0]["OTHER"].ToString());
									}

									itemGT.dValueOfBenefitInKind += dValueofBenefit;

									// Rounding for the fund query follows bIsFundRound, separately
									// from bIsRound: 0 places when it is true, 2 otherwise.
									string strFundDecimal = "0";
									if (item.bIsFundRound == true)
									{
										strFundDecimal = "0";
									}
									else
									{
										strFundDecimal = "2";
									}

									// Sums the employee amounts of pay codes CDAC, MOSQ, EUCF and
									// SINDA over the period for the company, excluding trial runs
									// and adjusted employees. ABS is applied to the total before
									// rounding, so a sum of -12.34 comes back as 12.34 with 2
									// places, or 12 with 0.
									sSQL = @"
 SELECT ROUND(ABS(ISNULL(SUM(AMT_EE),0))," + strFundDecimal + @") FUND FROM P_HTRX,EMPLOYEE WHERE PAYCODE IN ('CDAC','MOSQ','EUCF','SINDA')
 AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD AND COMPANY = " + DbConn.ParamSyntax + @"COMPANY AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)
 AND EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.EMPCODE IN('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') 
 AND P_HTRX.EMPCODE NOT IN('" + EscapeSqlLiteralList(item.sIR8A_Adj_EmpList) + "')";

									bResult = DbConn.OpenTable(sSQL, true, "dt_FundAll", param);
									if (bResult == false)
									{
										sErrMsg = DbConn.ErrMsg;
										return bResult;
									}
									else
									{
										// Added to dFundAll, which already holds the adjusted
										// employees' FUNDAMT plus MOSQ, giving the fund total for
										// the whole list.
										itemGT.dFundAll += Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_FundAll"].Rows[0]["FUND"]);

										// Sums FUND_PAID_EMPLOYER, OVERSEA_CONT_EE and
										// DIRECTOR_FEE from IRDX8A for every employee in the list,
										// adjusted ones included, each rounded to iDecimal places.
										sSQL = @"SELECT ROUND(COALESCE(SUM(FUND_PAID_EMPLOYER),0)," + iDecimal.ToString() + @")ER_OUTSIDE_SG, ROUND(COALESCE(SUM(OVERSEA_CONT_EE),0)," + iDecimal.ToString() + @")EE_OVERSEA_CON, ROUND(COALESCE(SUM(DIRECTOR_FEE),0)," + iDecimal.ToString() + @")DIRECTORFEE FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN('" + EscapeSqlLiteralList(item.sEmployeeList) + "')";

										bResult = DbConn.OpenTable(sSQL, true, "dt_Oversea_OutsideSingapore", param);
										if (bResult == false)
										{
											sErrMsg = DbConn.ErrMsg;
											return bResult;
										}
										else
										{
											if ((DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"] != null) && (DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows.Count > 0))
											{
												// These three fields are assigned, not added, so
												// they take the IRDX8A totals alone. The director
												// fee sums gathered earlier from the adjustment rows
												// and from payroll history are replaced here.
												itemGT.dERContributeOutSg = Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows[0]["ER_OUTSIDE_SG"].ToString());
												itemGT.dEEContributeOverSeaPosting = Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows[0]["EE_OVERSEA_CON"].ToString());
												itemGT.dDirectorFees = Convert.ToDecimal(DbConn.dbDataSet.Tables["dt_Oversea_OutsideSingapore"].Rows[0]["DIRECTORFEE"].ToString());
											}
										}

										// Reads per-employee OTHER_CPFEE, OTHER_CPFER and
										// VARIANCE_ER for the whole list, with nulls as 0 and each
										// rounded to iDecimal places. The resulting table is kept
										// as dtIR8AAdj.
										sSQL = @"
 SELECT EMPCODE EMP_NO,ROUND(ISNULL((OTHER_CPFEE),0)," + iDecimal.ToString() + @")OTHER_CPFEE,
 ROUND(ISNULL((OTHER_CPFER),0)," + iDecimal.ToString() + @")OTHER_CPFER,
 ROUND(ISNULL((VARIANCE_ER),0)," + iDecimal.ToString() + @")VARIANCE_ER
 FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "')";

										bResult = DbConn.OpenTable(sSQL, true, "dt_Additional", param);

										if (bResult == false)
										{
											sErrMsg = DbConn.ErrMsg;
											return bResult;
										}
										else
										{
											dtIR8AAdj = DbConn.dbDataSet.Tables["dt_Additional"];

											// For each employee in item.Ir8sEmployee, a list
											// separate from sEmployeeList, sums employer and
											// employee refunds from IRREFUND for the year and the
											// requested batch, each defaulting to 0. Blank
											// employee numbers are left out.
											sSQL = @" SELECT EMP_NO, 
												(SELECT ISNULL(SUM(ER_REFUND),0)FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMP_NO " +
												 "AND REC_ID=" + DbConn.ParamSyntax + "BATCH)" +
												 "ER_REFUND, " +
												"(SELECT ISNULL(SUM(EE_REFUND),0) FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMP_NO " +
												 "AND REC_ID=" + DbConn.ParamSyntax + "BATCH)" +
												 "EE_REFUND " +
												 "FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMP_NO IN ('" + EscapeSqlLiteralList(item.Ir8sEmployee) + "')";
											bResult = DbConn.OpenTable(sSQL, true, "dt_RefundGt", param);

											if (bResult == false)
											{
												sErrMsg = DbConn.ErrMsg;
												return bResult;
											}
											else
											{
												// Exceptions raised in this block, including those
												// from GenerateIRAS and from adding its table to the
												// data set, become a false result with the exception
												// text in sErrMsg.
												try
												{
													decimal dVarianceER = 0;
													decimal dVoluntaryEE = 0;
													decimal dCPFE = 0;
													DataRow[] drIR = null;

													// item.sEmployeeList is overwritten with a filter
													// clause such as " AND EMPLOYEE.EMP_NO IN
													// ('E1','E2')", the form passed to GenerateIRAS. The
													// caller's item keeps this value after the method
													// returns, so the field no longer holds a plain
													// list.
													item.sEmployeeList = " AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "')";
													// Rebuilds per-employee report rows for the year,
													// country, cycle, RCB number and batch. The returned
													// table joins DbConn.dbDataSet, and Tables.Add
													// throws if a table of the same name is already
													// there or if the table belongs to another data set.
													dtIRAdj = objPayroll.GenerateIRAS(true, item.sCountryName, "", "", item.sYear, item.sEmployeeList, item.sCycle, false, item.sRCBNo, "", item.sBatchIndicator, false, false);
													DbConn.dbDataSet.Tables.Add(dtIRAdj);
													if ((dtIRAdj != null) && dtIRAdj.Rows.Count > 0)
													{

														foreach (DataRow drr in dtIRAdj.Rows)
														{
															// VOLEMPER feeds the voluntary EE total. All three
															// figures are rounded to 2 places below, whatever
															// bIsRound says.
															dCPFE = Convert.ToDecimal(drr["CPFEE"]);
															dVoluntaryEE = Convert.ToDecimal(drr["VOLEMPER"]);
															dVarianceER = Convert.ToDecimal(drr["VARIANCE"]);

															// Looks up the employee among the adjustment rows.
															// When dtIR8A is empty, drIR stays null, so every
															// generated row counts as unadjusted.
															// EscapeSqlLiteral quotes the code for the
															// DataTable.Select filter expression.
															if ((dtIR8A != null) && dtIR8A.Rows.Count > 0)
															{
																drIR = dtIR8A.Select("EMPCODE='" + EscapeSqlLiteral(drr["EMP_NO"].ToString()) + "'");
															}

															dCPFE = CommonAdapter.RoundNumber(dCPFE, 2);
															dVoluntaryEE = CommonAdapter.RoundNumber(dVoluntaryEE, 2);
															dVarianceER = CommonAdapter.RoundNumber(dVarianceER, 2);

															// Adjusted employees already added CPFEE and
															// VARIANCE from IR8A_ADJ in the first loop, so only
															// unmatched employees add the generated values here,
															// which keeps them from being counted twice.
															if (drIR == null || drIR.Length == 0)
															{
																itemGT.dEECompulsoryContrinbuteCPF += Convert.ToDecimal(dCPFE);
																itemGT.dVolExcessERCPF += Convert.ToDecimal(dVarianceER);
															}

															// The voluntary and actual EE totals take every
															// generated row, adjusted or not.
															itemGT.dVoluntaryEECPF += Convert.ToDecimal(dVoluntaryEE);
															itemGT.dActualEECPF += Convert.ToDecimal(dCPFE);
														}
													}
												}
												catch (Exception ex)
												{
													// ex.ToString() stores the exception type, message
													// and stack trace.
													sErrMsg = ex.ToString();
													bResult = false;
													return bResult;
												}
												// Reached only after every query has succeeded, so
												// bResult is true here.
												return bResult;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
