using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using FlexCel.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters.Shared;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
	public partial class NewReportAdapter : AbstractAdapter
	{
		/// <summary>
		/// Fills the report tables for the employees in item.sEmployeeList and returns true on
		/// success. On a failed query or a caught exception it stores the reason in sErrMsg and
		/// returns false. The caller reads dt_IR8E_MAIN, dt_IR8E_INCOME, dtCPF_CPF, dt_Deduct and
		/// dtAppendix from DbConn.dbDataSet afterwards. cout receives the adjustment and IR8A
		/// counts. ZerorizeList receives the negative-amount notice for batch "O". CheckList8A
		/// receives one line per employee whose VARIANCE_ER is positive and whose record indicator
		/// is not "T".
		/// </summary>
		public bool GetIR8AParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref TotalCount cout, ref string ZerorizeList, ref string CheckList8A)
		{
			// Copies the company code onto the adapter's sCompanyCode member, which is instance
			// state shared with the other members of this partial class.
			sCompanyCode = item.sCompanyCode;
			// Named parameters used by most queries below. Each null input becomes an empty
			// string, so the dictionary never holds null. The keys are built with
			// DbConn.ParamSyntax so they match the placeholders concatenated into the SQL text,
			// for example ParamSyntax + "YEAR".
			Dictionary<string, object> param = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" },
				{ DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" }, { DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" }, { DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" },
				{ DbConn.ParamSyntax + "RCB", item.sRCBNo ?? "" } };
			// Bonus window state derived from IR8APARA further down. bonusToPeriod becomes the
			// lower bound of the first bonus sum, bonusFromPeriod the upper bound of the second
			// sum, and sCpfYear the lower bound of that second sum.
			string bonusFromPeriodFixedMonth = "";
			string bonusFromPeriod = "";
			string bonusToPeriod = "";
			string sCpfYear = "";
			string sDate = "";
			// LIKE pattern for the pay codes counted in the second bonus sum. It is cleared to
			// empty when BONUS_PAID_1999 is "F" or blank.
			string BonusType = "BONUSP%";
			PayrollIRAdapter objPayrollIR = new PayrollIRAdapter();
			CommonAdapter Common = new CommonAdapter();
			DataTable dtTemp = new DataTable();
			DataTable dtCPF_CPF = new DataTable();
			DataTable dtTrans = new DataTable();
			DataTable dtMCO_MCO = new DataTable();
			DataTable dt2Donate = new DataTable();
			string GetRoundNumber = "";
			string strconvert = "";
			// Start of the pay-code list for the NSP sum. The NSP1 and NSP2 parameter codes are
			// appended with "','" separators, so the string slots straight into IN ('...').
			string strnsp = "NSP";
			// SQL function name wrapped around the fund and CPF columns of the adjustment query.
			// It is "CEILING" when fund rounding is on; otherwise it is empty and the column is
			// only parenthesised.
			string sFloorCeiling = string.Empty;
			bool UseCompanyAddress = false;
			string CalculateBonusMethod = string.Empty;
			// Reset so that only employees flagged during this call appear in the check list
			// returned to the caller.
			CheckList8A = string.Empty;
			string temp = string.Empty;
			// Order matters here. sFloorCeiling is decided from the caller's fund-round flag
			// before e-submission forces bIsFundRound on. An e-submission alone therefore adds no
			// CEILING to the SQL. It does, however, switch the later C# rounding (RoundNumber mode
			// 1 and Math.Ceiling on fund amounts) to the fund-round branch.
			if (item.bIsFundRound)
				sFloorCeiling = "CEILING";
			if (item.IsESubmission)
				item.bIsFundRound = true;
			// GetRoundNumber is "FLOOR" when whole-unit rounding is requested and prefixes amount
			// columns in the adjustment and benefit queries. FLOOR(1234.99) gives 1234, while an
			// empty prefix leaves (1234.99) unchanged.
			if (item.bIsRound)
				GetRoundNumber = "FLOOR";
			// First use of dt2Donate: company-change history rows with CODE, PAY_EFFECTIVE_DATE
			// and OCCUPATION columns, used to correct hired and termination dates. The same
			// variable is reused later for the multi-fund employee table.
			dt2Donate = GetEmpProsForCompanyCodeChangeRange(item, bWithTrans, DbConn);
			// Finds employees whose EMPSERV history from FROMPERIOD onward names more than one
			// real company; blank and 'NONE' are ignored. It then keeps only their periods under
			// this company within FROMPERIOD..TOPERIOD. Rows are ordered by EMP_NO then PERIOD.
			// Later steps rely on that order, taking the first row of an employee as the earliest
			// period and the last row as the latest.
			sSQL = "SELECT EMP_NO,PERIOD,COMPANY,NEWHIRE_CREATION_DATE,RESIGN_CREATION_DATE FROM EMPSERV WHERE EMP_NO IN( \r\n" +
				   " SELECT EMP_NO FROM EMPSERV \r\n" +
				   " WHERE  \r\n" +
				   " PERIOD >= " + DbConn.ParamSyntax + "FROMPERIOD\r\n" +
				   " AND ISNULL(COMPANY,'')<>''  \r\n" +
				   " AND COMPANY <> 'NONE'  \r\n" +
				   " GROUP BY EMP_NO  \r\n" +
				   " HAVING COUNT(DISTINCT COMPANY)>1)  \r\n" +
				   " AND COMPANY = " + DbConn.ParamSyntax + "COMPANY  \r\n" +
				   " AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD  \r\n" +
				   " GROUP BY EMP_NO,COMPANY,PERIOD,NEWHIRE_CREATION_DATE,RESIGN_CREATION_DATE ORDER BY EMP_NO,PERIOD";
			bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtMCO_MCO, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			// Employee merge pairs for this company and year. They are applied near the end, once
			// every per-employee table has been built, so the amounts of EMP_NO2 can be folded
			// into EMP_NO.
			sSQL = "SELECT * FROM EMPMERGE WHERE COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY AND [YEAR]=" + DbConn.ParamSyntax + "YEAR";
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Merge", param);
			DataTable dtMerge = DbConn.dbDataSet.Tables["dt_Merge"];
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			// sEMPLIST will hold the employees that have an IR8A_ADJ adjustment. Those employees
			// are excluded from the payroll income query, and their figures come from dtTemp
			// instead.
			string sEMPLIST = string.Empty;
			string sEMPLISTWPLUS = string.Empty;
			// Adjustment query against IR8A_ADJ. Amounts pass through Query.Decrypt according to
			// PayrollSession.IsEncrypt and are wrapped in GetRoundNumber or sFloorCeiling. Fields
			// such as S45, DIRECTOR_FEE and the ACCRUED values come from scalar subqueries on the
			// IRDX8A row with REC_ID '1' for the same batch and company. Each subquery must return
			// at most one row, or SQL Server raises an error.
			sSQL = "SELECT EMPCODE EMP_NO,(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = EMPCODE)EMP_NAME, " + GetRoundNumber + "(" + Query.Decrypt("GROSSWAGE", PayrollSession.IsEncrypt) + ")GROSSWAGE,"
			+ GetRoundNumber + "(" + Query.Decrypt("BONUS", PayrollSession.IsEncrypt) + ")BONUS," + GetRoundNumber + "(ISNULL(" + Query.Decrypt("NSPAMT", PayrollSession.IsEncrypt) + ",0))NSP," + GetRoundNumber + "(" + Query.Decrypt("DIRECTORFEE", PayrollSession.IsEncrypt) + ")DIRECTORFEE,(" + Query.Decrypt("COMMISSIONAMT", PayrollSession.IsEncrypt) + ")COMMISSIONAMT,\r\n" +
			" (" + Query.Decrypt("PENSIONAMT", PayrollSession.IsEncrypt) + ")PENSIONAMT,\r\n" +
			" (" + Query.Decrypt("TRANSAMT", PayrollSession.IsEncrypt) + ")TRANSAMT,\r\n" +
			" (" + Query.Decrypt("ENTERAMT", PayrollSession.IsEncrypt) + ")ENTERAMT,\r\n" +
			" (" + Query.Decrypt("OTHERAMT", PayrollSession.IsEncrypt) + ")OTHERAMT,\r\n" +
			" (" + Query.Decrypt("GRATUITY1", PayrollSession.IsEncrypt) + ")GRATUITY_AMT,\r\n" +
			" (" + Query.Decrypt("GRATUITY3", PayrollSession.IsEncrypt) + ")NOTICEPAY_AMT,\r\n" +
			" (" + Query.Decrypt("GRATUITY2", PayrollSession.IsEncrypt) + ")COMPENSATION_AMT,\r\n" +
			" (" + Query.Decrypt("GRATUITY4", PayrollSession.IsEncrypt) + ")EX_GRATIA_AMT,\r\n" +
			" (" + Query.Decrypt("GRATUITY5", PayrollSession.IsEncrypt) + ")OTHERS_AMT,\r\n" +
			" " + sFloorCeiling + "(ISNULL((" + Query.Decrypt("CPFEE", PayrollSession.IsEncrypt) + "),0))EECONTRIBUTE,\r\n" +
			" (ISNULL((" + Query.Decrypt("VARIANCE", PayrollSession.IsEncrypt) + "),0))EREXCESSVOL,\r\n" +
			" " + sFloorCeiling + "(ISNULL((" + Query.Decrypt("LIPD", PayrollSession.IsEncrypt) + "),0))LIPD,\r\n" +
			" (ISNULL(" + Query.Decrypt("PROFIT", PayrollSession.IsEncrypt) + ",0))PROFIT,\r\n" +
			" (" + Query.Decrypt("VALUEINKIND", PayrollSession.IsEncrypt) + ")AG,\r\n" +
			" " + GetRoundNumber + "(ISNULL((" + Query.Decrypt("PROFIT_BEFORE_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_BEFORE_2003,\r\n" +
			" " + GetRoundNumber + "(ISNULL((" + Query.Decrypt("PROFIT_AFTER_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_AFTER_2003,\r\n" +
			" (SELECT S45 FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)S45,\r\n" +
			" ISNULL((SELECT " + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + " DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)DIRECTOR_FEE,\r\n" +
			" (SELECT DIRECTOR_APPROVAL FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)DIRECTOR_APPROVAL,\r\n" +
			" (SELECT OVERSEA_FROM FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)OVERSEA_FROM,\r\n" +
			" (SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)FUND_DESC,\r\n" +
			" (SELECT REMARK FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)REMARK,\r\n" +
			" ISNULL((SELECT ACCRUED_2 FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)ACCRUED_2,\r\n" +
			" ISNULL((SELECT ACCRUED_1 FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)ACCRUED_1,\r\n" +
			" (SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)DETAIL_SHARE,\r\n" +
			" ISNULL((SELECT FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)FUND_PAID_EMPLOYER,\r\n" +
			" ISNULL((SELECT AV_RENT_EMPLOYER FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)AV_RENT_EMPLOYER,\r\n" +
			" ISNULL((SELECT AV_RENT_EMPLOYEE FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)AV_RENT_EMPLOYEE,\r\n" +
			" ISNULL((SELECT  " + Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + " EXEMPT_INCOME FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE " +
			" AND REC_ID = '1' AND IRDX8A.BATCH_IND = IR8A_ADJ.BATCH_IND " +
			" AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)EXEMPT_INCOME,\r\n" +
			" " + sFloorCeiling + "(ISNULL(" + Query.Decrypt("MOSQ", PayrollSession.IsEncrypt) + ",0))FUND2,\r\n" +
			" " + sFloorCeiling + "(ISNULL((" + Query.Decrypt("FUNDAMT", PayrollSession.IsEncrypt) + "),0))FUND1,";

			// The income-tax placeholder is named INCOME_TAX_TAX for e-submission and INCOME_TAX
			// otherwise. This matches the column that the later copy from dtAdjustInfo writes
			// into.
			if (item.IsESubmission)
			{
				sSQL += "\r\n ''INCOME_TAX_TAX,";
			}
			else
			{
				sSQL += "\r\n ''INCOME_TAX,";
			}
			// Reads only TYPE 'C' adjustment rows for the listed employees, year, batch and
			// company. The condition returned by HaveRevisionQuery for the batch indicator and
			// revision is appended as well.
			sSQL +=
			"\r\n ''OVERSEA_FROM,\r\n" +
			" ''LUMPSUM_DESC1,\r\n" +
			" ''LUMPSUM_DESC2,\r\n" +
			" ''FUND_DESC,\r\n" +
			" ''REMARK,\r\n" +
			" ''DETAIL_SHARE,\r\n" +
			" ''TAX_REMARK,\r\n" +
			" ''RETRENCH_APPROVED,\r\n" +
			" ''ID_NOS,\r\n" +
			" ''EXEMPT_IND, \r\n" +
			" ''OVERSEAPOSTING\r\n" +
			" FROM IR8A_ADJ WHERE EMPCODE IN ('" + SqlTextList(item.sEmployeeList) + "') AND IRYEAR=" + DbConn.ParamSyntax + "YEAR \r\n" +
			" AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH\r\n " + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
			" AND [TYPE]='C' AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY";

			// With IsLoadQuery set, the adjustment query is not run, so dt_IR8A_ADJ must already
			// be in DbConn.dbDataSet from an earlier load. Otherwise dtTemp is null and every
			// adjustment step below is skipped by its null check.
			if (!item.IsLoadQuery)
			{
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8A_ADJ", param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
			}

			// dtTemp holds one row per adjusted employee for the rest of the method. It is later
			// completed from IRDX8A, merged into the income table, and used to override fund and
			// EREXCESSVOL values.
			dtTemp = DbConn.dbDataSet.Tables["dt_IR8A_ADJ"];
			if (dtTemp != null && dtTemp.Rows.Count > 0)
			{
				// These columns are added before anything else touches dtTemp, so the later copy
				// from dtAdjustInfo and the merge into dtTable find them. DataColumnCollection.Add
				// throws when a column of the same name already exists.
				DataColumn iNC_BORNE_ER = new DataColumn("INC_BORNE_ER", typeof(double));
				DataColumn iNC_BORNE_EE = new DataColumn("INC_BORNE_EE", typeof(double));
				DataColumn rETRENCH_APPR_DATE = new DataColumn("RETRENCH_APPR_DATE", typeof(DateTime));
				DataColumn bONUS_APPROVAL = new DataColumn("BONUS_APPROVAL", typeof(DateTime));
				DataColumn aDJ_CONTRIBUTE_AMOUNT = new DataColumn("CONTRIBUTE_AMOUNT", typeof(double));
				DataColumn Ismandatory = new DataColumn("IS_MANDATORY", typeof(string));
				DataColumn Ischarged = new DataColumn("IS_CHARGED", typeof(string));
				dtTemp.Columns.Add(iNC_BORNE_ER);
				dtTemp.Columns.Add(iNC_BORNE_EE);
				dtTemp.Columns.Add(rETRENCH_APPR_DATE);
				dtTemp.Columns.Add(bONUS_APPROVAL);
				dtTemp.Columns.Add(aDJ_CONTRIBUTE_AMOUNT);
				dtTemp.Columns.Add(Ismandatory);
				dtTemp.Columns.Add(Ischarged);

				// Builds the adjusted-employee list. For rows E1 and E2, sEMPLIST becomes
				// "E1','E2','". Trimming the last three characters leaves "E1','E2", ready to sit
				// inside IN ('...').
				for (int i = 0; i < dtTemp.Rows.Count; i++)
				{
					sEMPLIST += dtTemp.Rows[i]["EMP_NO"].ToString().Trim() + "','";
					sEMPLISTWPLUS += dtTemp.Rows[i]["EMP_NO"].ToString().Trim() + ",";
				}

				if (sEMPLIST != string.Empty)
					sEMPLIST = sEMPLIST.Substring(0, sEMPLIST.Length - 3);

				if (sEMPLISTWPLUS != string.Empty)
					sEMPLISTWPLUS = sEMPLISTWPLUS.Substring(0, sEMPLISTWPLUS.Length - 1);

				// Published on item so the non-processed GenerateIRAS call receives the adjusted
				// employees as a separate list argument.
				item.sIR8A_Adj_EmpList = sEMPLIST;
				// For the original batch "O" the adjustment count is reported as
				// TotalAdjustmentOriginal. Every other batch indicator reports it as
				// TotalAdjustment.
				if (item.sBatchIndicator == "O")
				{
					cout.TotalAdjustmentOriginal = dtTemp.Rows.Count.ToString();
				}
				else
				{
					cout.TotalAdjustment = dtTemp.Rows.Count.ToString();
				}
			}

			// Reads the year-level settings for this year and CO_REG: NSP codes, the
			// company-address fallback, the bonus method and the flags that shape the two bonus
			// windows.
			sSQL = " SELECT  TOP 1 [PAID_1997_1998],AUTO_COMPUTE_RESIDENCE,[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,"
			+ "COMM_PERIOD1,METHOD, COMM_PERIOD2"
			+ ",1998_BONUS_DECLARED,AUTHORISED_PERSON,TELNO AS TEL,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,NSP1,NSP2,COPY_COMPANY_ADDRESS,EMAIL_ADDR "
			+ " FROM IR8APARA "
			+ " WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR"
			+ " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Param", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			// When no parameter row exists, the local flags keep their defaults: the company
			// address is not used and both bonus windows fall back to the report periods.
			// item.bAutoComputeResidentValue and the NSP codes keep whatever item already held.
			if (DbConn.dbDataSet.Tables["dt_Param"] != null && DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
			{
				item.bAutoComputeResidentValue = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T";
				item.NSP_CODE1 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP1"].ToString().Trim();
				item.NSP_CODE2 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP2"].ToString().Trim();
				UseCompanyAddress = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T";
				CalculateBonusMethod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["METHOD"].ToString().Trim();
				bonusFromPeriodFixedMonth = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PAID_1999"].ToString().Trim();
				bonusFromPeriod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD_NEXT"].ToString();
				bonusToPeriod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
				sDate = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();
				// With PAID_1997_1998 = "T", the first bonus window starts one month after
				// BONUS_PERIOD. For example, "202312" is parsed as 2023-12-01, moved to 2024-01-01
				// and rebuilt as "202401". ParseExact throws if BONUS_PERIOD is not a yyyyMM
				// string, and nothing here catches that exception.
				if (sDate == "T")
				{
					DateTime from = DateTime.ParseExact(bonusToPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
					from = from.AddMonths(1);
					bonusToPeriod = from.Year + from.Month.ToString().PadLeft(2, '0');
				}
			}
			// Without that flag, the first bonus sum simply starts at the report's from-period.
			if (sDate != "T")
			{
				bonusToPeriod = item.sFromPeriod;
			}
			// BONUS_PAID_1999 = "T" fixes the end of the second bonus window at month 02 of the
			// IRAS year. For example, iIrasYear 2024 gives "202402".
			if (bonusFromPeriodFixedMonth == "T")
			{
				bonusFromPeriod = item.iIrasYear + "02";
			}
			// With "F" or no setting, the second window ends at the report's to-period and
			// BonusType becomes empty. In SQL, LIKE '' matches only an empty PAYCODE, so the
			// second bonus sum adds nothing for ordinary pay codes in this mode.
			if (bonusFromPeriodFixedMonth == "F" || bonusFromPeriodFixedMonth == "")
			{
				bonusFromPeriod = item.sToPeriod;
				BonusType = "";
			}
			// sCpfYear is month 01 of the second window's year, so "202402" gives "202401" and the
			// window runs 202401..202402. An empty bonusFromPeriod leaves sCpfYear empty.
			if (bonusFromPeriod != string.Empty)
			{
				sCpfYear = bonusFromPeriod.Substring(0, 4) + "01";
			}
			// Example: NSP1 "N1" and NSP2 "N2" give "NSP','N1','N2", which becomes IN
			// ('NSP','N1','N2') in the NSP sum.
			if (item.NSP_CODE1 != string.Empty) strnsp += "','" + item.NSP_CODE1;
			if (item.NSP_CODE2 != string.Empty) strnsp += "','" + item.NSP_CODE2;
			// Two variants of the employee master query follow. With sFilterValue "0", an unknown
			// SEX becomes '' and the bank name comes from the dbo.IrasBankNameMapByBankId
			// function. The other variant maps any non-'M' SEX to 'FEMALE' and spells out the
			// bank-name CASE inline.
			if (item.sFilterValue == "0")
			{
				// IC is 'NRIC' when NEW_IC starts with S or T and 'FIN' otherwise, and FUNDCHECK
				// is 'CPF' or 'DPF' on the same test. EMPNO carries the 'Employee No: ' label only
				// when bIsPrintEmpNo is set. OCCUPATION and the ER_ columns are returned empty so
				// later steps can fill them in the DataTable.
				sSQL = " SELECT EMP_NO,EMP_NAME,NEW_IC,PASSPORT_NO,EMP_PASS_AC_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,DOB,HIRED_DATE,TERMINATION_DATE,HIRED_DATE AS FIXED_HIRED_DATE,  "
				+ "CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE'               WHEN EMPLOYEE.SEX='F' THEN 'FEMALE'         ELSE '' END SEX, "
				+ "CASE WHEN 'T'='" + (item.bIsPrintEmpNo ? 'T' : 'F') + "' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO,\r\n"
				+ " CASE\r\n"
				+ " WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'\r\n"
				+ " WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'\r\n"
				+ " ELSE 'FIN' END IC,\r\n"
				+ " CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T')  THEN 'CPF' ELSE 'DPF' END FUNDCHECK,\r\n"
				+ " (SELECT  TOP 1 COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)[COMMISSION_FROM],\r\n"
				+ " (SELECT  TOP 1 COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)[COMMISSION_TO],\r\n"
				+ " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,\r\n"
				+ " (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,\r\n"
				+ " RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,";
				// E-submission adds placeholder address columns (ADDRESSTYPE, BLOCKNO, UNIT and so
				// on), which are filled from dtAddressIRAS later. It also maps nationality to an
				// IR8ACODE code. When NATIONAL_CODE is 'SPR' or 'PR', the lookup key is 'SPR - '
				// followed by CITIZEN_CODE.
				if (item.IsESubmission)
				{
					sSQL = sSQL + "\r\n 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,\r\n" +
					" (SELECT CODE FROM IR8ACODE WHERE \r\n" +
					" IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
					" WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
					" ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, \r\n" +
					" SEX GENDER,EMP_PASS_AC_NO,\r\n" +
					" (SELECT  TOP 1 COMM_PAYMENT FROM IR8APARA WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)COMM_PAYMENT,";
					// FROMDATE and TODATE start as the hired and termination dates. The
					// e-submission pass below replaces them with dates clipped to the report year.
					sSQL += "(SELECT EMPLOYEE.HIRED_DATE) FROMDATE,(SELECT EMPLOYEE.TERMINATION_DATE) TODATE,";
					// ID_NOS comes from the employee's IRDX8A row with REC_ID '1' for this batch,
					// revision and company. The subquery must yield at most one row.
					sSQL += "\r\n (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMPLOYEE.EMP_NO " +
						 " AND REC_ID = '1' AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)ID_NOS, \r\n ";
					// Converts BANK_ID to the one-character code listed in this CASE. Any BANK_ID
					// that is not listed, including NULL, becomes '4'.
					sSQL += "\r\n CASE BANK_ID \r\n" +
							" WHEN '7047' THEN 'C' \r\n" +
							" WHEN '7065' THEN 'D' \r\n" +
							" WHEN '7083' THEN 'E' \r\n" +
							" WHEN '7092' THEN 'F' \r\n" +
							" WHEN '7108' THEN 'G' \r\n" +
							" WHEN '7126' THEN 'H' \r\n" +
							" WHEN '7418' THEN 'I' \r\n" +
							" WHEN '7287' THEN 'K' \r\n" +
							" WHEN '7241' THEN 'M' \r\n" +
							" WHEN '7250' THEN 'N' \r\n" +
							" WHEN '7153' THEN 'P' \r\n" +
							" WHEN '7171' THEN '1' \r\n" +
							" WHEN '9812' THEN '1' \r\n" +
							" WHEN '7375' THEN '2' \r\n" +
							" WHEN '7339' THEN '3' \r\n" +
							" WHEN '7986' THEN '5' \r\n" +
							" WHEN '7214' THEN '6' \r\n" +
							" WHEN '7232' THEN '7' \r\n" +
							" WHEN '7302' THEN '8' \r\n" +
							" WHEN '7144' THEN '9' \r\n" +
							" WHEN '7621' THEN 'Q' \r\n" +
							" WHEN '7056' THEN 'R' \r\n" +
							" WHEN '7366' THEN 'S' \r\n" +
							" WHEN '9548' THEN '7' \r\n" +
							" WHEN '9636' THEN '8' \r\n" +
							" WHEN '9201' THEN '6' \r\n" +
							" WHEN '9496' THEN '9' \r\n" +
							" WHEN '7199' THEN 'A' \r\n" +
							" WHEN '7931' THEN 'B' \r\n" +
							" WHEN '9186' THEN 'L' \r\n" +
							" WHEN '7791' THEN 'T' \r\n" +
							" WHEN '7472' THEN 'U' \r\n" +
							" WHEN '7357' THEN 'V' \r\n" +
							" ELSE '4' \r\n" +
							" END BANK_ID,";
				}

				// Outside e-submission, the bank name is resolved by the database function
				// dbo.IrasBankNameMapByBankId, with a NULL BANK_ID passed as ''.
				if (!item.IsESubmission)
				{
				    sSQL += "dbo.IrasBankNameMapByBankId(ISNULL(BANK_ID, '')) BANK_NAME,";
				}

				// Joins each listed employee to its company to pick up the employer registration
				// number. Because this is an inner join written in the WHERE clause, an employee
				// whose COMPANY_CODE has no COMPANIES row is dropped.
				sSQL +=
				"\r\n ''OCCUPATION_CODE,''OCCUPATION\r\n" +
						" ,RTRIM(E_PASS)E_PASS, '' ER_ADDR1,'' ER_ADDR2,'' ER_ADDR3,'' ER_POSTAL,'' ER_NAME\r\n" +
						" FROM EMPLOYEE,COMPANIES C\r\n" +
						" WHERE EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "')\r\n" +
						" AND COMPANY_CODE = C.CompanyCode \r\n" +
						" ORDER BY EMP_NO";
			}
			else
			{
				// Same columns as the first variant, except that any SEX other than 'M' is
				// reported as 'FEMALE'.
				sSQL = " SELECT EMP_NO,NEW_IC,PASSPORT_NO,EMP_PASS_AC_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,EMP_NAME,DOB,HIRED_DATE,TERMINATION_DATE,HIRED_DATE AS FIXED_HIRED_DATE, " +
				"\r\n CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE' ELSE 'FEMALE' END SEX,\r\n" +
				" CASE WHEN 'T'='" + (item.bIsPrintEmpNo ? 'T' : 'F') + "' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO,\r\n" +
					   " CASE\r\n" +
					   " WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'\r\n" +
					   " WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'\r\n" +
					   " ELSE 'FIN' END IC,\r\n" +
					   " CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T')  THEN 'CPF' ELSE 'DPF' END FUNDCHECK,\r\n" +
					   " (SELECT  TOP 1 COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)[COMMISSION_FROM],\r\n" +
					   " (SELECT  TOP 1 COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)[COMMISSION_TO],\r\n" +
						 " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,\r\n" +
						   " (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,\r\n" +
						   " RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,";

				if (item.IsESubmission)
				{
					sSQL = sSQL + "\r\n 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,\r\n" +
				  " (SELECT CODE FROM IR8ACODE WHERE \r\n" +
				  " IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
				  " WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
				  " ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, \r\n" +
				  " SEX GENDER,EMP_PASS_AC_NO,\r\n" +
				  " (SELECT  TOP 1 COMM_PAYMENT FROM IR8APARA WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)COMM_PAYMENT,";
					sSQL += "(SELECT EMPLOYEE.HIRED_DATE) FROMDATE,(SELECT EMPLOYEE.TERMINATION_DATE) TODATE,";

					sSQL += "\r\n (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMPLOYEE.EMP_NO " +
					 " AND REC_ID = '1' AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)ID_NOS, \r\n ";

					sSQL += "\r\n CASE BANK_ID \r\n" +
					" WHEN '7047' THEN 'C' \r\n" +
					" WHEN '7065' THEN 'D' \r\n" +
					" WHEN '7083' THEN 'E' \r\n" +
					" WHEN '7092' THEN 'F' \r\n" +
					" WHEN '7108' THEN 'G' \r\n" +
					" WHEN '7126' THEN 'H' \r\n" +
					" WHEN '7418' THEN 'I' \r\n" +
					" WHEN '7287' THEN 'K' \r\n" +
					" WHEN '7241' THEN 'M' \r\n" +
					" WHEN '7250' THEN 'N' \r\n" +
					" WHEN '7153' THEN 'P' \r\n" +
					" WHEN '7171' THEN '1' \r\n" +
					" WHEN '9812' THEN '1' \r\n" +
					" WHEN '7375' THEN '2' \r\n" +
					" WHEN '7339' THEN '3' \r\n" +
					" WHEN '7986' THEN '5' \r\n" +
					" WHEN '7214' THEN '6' \r\n" +
					" WHEN '7232' THEN '7' \r\n" +
					" WHEN '7302' THEN '8' \r\n" +
					" WHEN '7144' THEN '9' \r\n" +
					" WHEN '7621' THEN 'Q' \r\n" +
					" WHEN '7056' THEN 'R' \r\n" +
					" WHEN '7366' THEN 'S' \r\n" +
					" WHEN '9548' THEN '7' \r\n" +
					" WHEN '9636' THEN '8' \r\n" +
					" WHEN '9201' THEN '6' \r\n" +
					" WHEN '9496' THEN '9' \r\n" +
					" WHEN '7199' THEN 'A' \r\n" +
					" WHEN '7931' THEN 'B' \r\n" +
					" WHEN '9186' THEN 'L' \r\n" +
					" WHEN '7791' THEN 'T' \r\n" +
					" WHEN '7472' THEN 'U' \r\n" +
					" WHEN '7357' THEN 'V' \r\n" +
					" ELSE '4' \r\n" +
					" END BANK_ID,";
				}
				// The bank name is added as text unless this is an e-submission that is not XML.
				// An XML e-submission therefore gets both the BANK_ID code and BANK_NAME.
				if (!item.IsESubmission || item.ISXML)
				{
					sSQL += "\r\n CASE BANK_ID \r\n" +
							" WHEN '7047' THEN 'BANGKOK BANK' \r\n" +
							" WHEN '7065' THEN 'BANK OF AMERICA' \r\n" +
							" WHEN '7083' THEN 'BANK OF CHINA' \r\n" +
							" WHEN '7092' THEN 'BANK OF EAST ASIA LTD' \r\n" +
							" WHEN '7108' THEN 'BANK OF INDIA' \r\n" +
							" WHEN '7126' THEN 'BANK OF TOKYO' \r\n" +
							" WHEN '7418' THEN 'BNP PARIBAS' \r\n" +
							" WHEN '7287' THEN 'HL BANK' \r\n" +
							" WHEN '7241' THEN 'INDIAN BANK' \r\n" +
							" WHEN '7250' THEN 'INDIAN OVERSEAS BANK' \r\n" +
							" WHEN '7153' THEN 'JPMORGAN CHASE BANK' \r\n" +
							" WHEN '7171' THEN 'DBS/POSB BANK' \r\n" +
							" WHEN '9812' THEN 'POSB BANK' \r\n" +
							" WHEN '7375' THEN 'UOB BANK' \r\n" +
							" WHEN '7339' THEN 'OCBC BANK' \r\n" +
							" WHEN '7986' THEN 'CIMB BANK BHD' \r\n" +
							" WHEN '7214' THEN 'CITIBANK SINGAPORE LIMITED' \r\n" +
							" WHEN '7232' THEN 'HSBC BANK' \r\n" +
							" WHEN '7302' THEN 'MALAYAN BANKING BERHAD' \r\n" +
							" WHEN '7144' THEN 'STANDARD CHARTERED BANK' \r\n" +
							" WHEN '7621' THEN 'MIZUHO BANK' \r\n" +
							" WHEN '7056' THEN 'PT BANK' \r\n" +
							" WHEN '7366' THEN 'RHB BANK BERHAD' \r\n" +
							" WHEN '9548' THEN 'HSBC BANK' \r\n" +
							" WHEN '9636' THEN 'MALAYAN BANKING BERHAD' \r\n" +
							" WHEN '9201' THEN 'CITIBANK SINGAPORE LIMITED' \r\n" +
							" WHEN '9496' THEN 'STANDARD CHARTERED BANK' \r\n" +
							" WHEN '7199' THEN 'FAR EASTERN BANK LTD' \r\n" +
							" WHEN '7931' THEN 'AUSTRALIA & NEW ZEALAND BANKING GROUP LIMITED' \r\n" +
							" WHEN '9186' THEN 'ICICI BANK LIMITED' \r\n" +
							" WHEN '7791' THEN 'STATE BANK OF INDIA' \r\n" +
							" WHEN '7472' THEN 'SUMITOMO MITSUI BANKING CORPORATION' \r\n" +
							" WHEN '7357' THEN 'UCO BANK' \r\n" +
							" ELSE 'OTHERS' \r\n" +
							" END BANK_NAME,";
				}

				sSQL +=
				"\r\n ''OCCUPATION_CODE,''OCCUPATION\r\n" +
							" ,RTRIM(E_PASS)E_PASS, '' ER_ADDR1,'' ER_ADDR2,'' ER_ADDR3,'' ER_POSTAL,'' ER_NAME\r\n" +
							" FROM EMPLOYEE,COMPANIES C\r\n" +
							" WHERE EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "')\r\n" +
							" AND COMPANY_CODE = C.CompanyCode \r\n" +
							" ORDER BY EMP_NO";
			}
			// dt_IR8E_MAIN is the employee master table of the report. It is edited in place below
			// and is also the table Result refers to at the end, so deletions there change what
			// the caller sees.
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_MAIN", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			DataTable dtIr8Emain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];

			// Corrects hired and termination dates from the company-change history in dt2Donate.
			// This runs only when both the history and the main table have rows.
			if (dt2Donate != null && dt2Donate.Rows.Count > 0 && dtIr8Emain != null && dtIr8Emain.Rows.Count > 0)
			{
				foreach (DataRow row in dtIr8Emain.Rows)
				{
					// An employee's history rows are walked from last to first. When several rows
					// qualify, the earliest row is applied last and its dates win. A row whose
					// PAY_EFFECTIVE_DATE does not parse is skipped.
					DataRow[] hireddate = dt2Donate.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (hireddate.Count() > 0)
					{
						for (int i = hireddate.Length - 1; i >= 0; i--)
						{
							// randomOld is the CODE of the current history row and randomNew the
							// CODE of the next row; randomNew is empty for the last row. Both are
							// trimmed and upper-cased before being compared with RESIGNED,
							// TERMINATED and PURGE.
							string randomNew = i + 1 < hireddate.Length ? hireddate[i + 1]["CODE"].ToString().Trim().ToUpper() : string.Empty;
							string randomOld = hireddate[i]["CODE"].ToString().Trim().ToUpper();
							object valueHired = hireddate[i]["PAY_EFFECTIVE_DATE"];
							var status = new[] { "RESIGNED", "TERMINATED", "PURGE" };
							var isValid = DateTime.TryParse(valueHired.ToString(), out DateTime datecheck);
							if (!isValid)
							{
								continue;
							}
							// When the current row is a leaving event in the report year, its
							// effective date becomes the termination date, and a hired date from
							// another year is cleared. Example with sYear "2024": CODE RESIGNED
							// effective 2024-05-31 sets TERMINATION_DATE to that date and clears a
							// HIRED_DATE of 2019-03-01.
							if (status.Contains(randomOld) && datecheck.Year.ToString() == item.sYear)
							{
								row["TERMINATION_DATE"] = valueHired;
								var hireddateparseState = DateTime.TryParse(row["HIRED_DATE"].ToString(), out var hireddatenew);
								if (hireddateparseState && hireddatenew.Year.ToString() != item.sYear)
									row["HIRED_DATE"] = DBNull.Value;
							}
							else if (randomNew != string.Empty && status.Contains(randomNew) && datecheck.Year.ToString() == item.sYear)
							{
								// Otherwise, when the next row is a leaving event and the current
								// row's date is in the report year, the current date replaces a
								// hired date from another year, and the termination date is
								// cleared.
								var hiredParseByStateAfter = DateTime.TryParse(row["HIRED_DATE"].ToString(), out var hireddatenew);
								if (hiredParseByStateAfter && hireddatenew.Year.ToString() != item.sYear)
									row["HIRED_DATE"] = valueHired;
								row["TERMINATION_DATE"] = DBNull.Value;
							}
						}
						// OCCUPATION and OCCUPATION_CODE both take the OCCUPATION value of the
						// employee's first history row.
						row["OCCUPATION"] = hireddate[0]["OCCUPATION"];
						row["OCCUPATION_CODE"] = hireddate[0]["OCCUPATION"];
					}
				}
			}

			// When the session company code is "ALL", occupation and employer name and address
			// come from the latest company record per employee. These values override the history
			// values, and only the first main row per employee is updated. This needs a current
			// HTTP context holding a PayrollToken in its session.
			if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode.ToString().Trim() == "ALL")
			{
				DataTable empProsLatestCodesForMcoAll = GetEmpProsLatestCodesForMcoAll(item, bWithTrans, DbConn);
				if (empProsLatestCodesForMcoAll != null && empProsLatestCodesForMcoAll.Rows.Count > 0 && dtIr8Emain != null && dtIr8Emain.Rows.Count > 0)
				{
					foreach (DataRow row in empProsLatestCodesForMcoAll.Rows)
					{
						DataRow[] select = dtIr8Emain.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
						if (select.Count() > 0)
						{
							select[0]["OCCUPATION"] = row["OCCUPATION"];
							select[0]["OCCUPATION_CODE"] = row["OCCUPATION"];
							select[0]["ER_ADDR1"] = row["ER_ADDR1"];
							select[0]["ER_ADDR2"] = row["ER_ADDR2"];
							select[0]["ER_ADDR3"] = row["ER_ADDR3"];
							select[0]["ER_POSTAL"] = row["ER_POSTAL"];
							select[0]["ER_NAME"] = row["ER_NAME"];
						}
					}
				}
			}

			DataTable DataTableIrasHiredDate = new DataTable();

			// Hired and resignation dates from CommonAdapter.GetIrasHiredDate then take precedence
			// over the history-based values for every employee it returns.
			if (!Common.GetIrasHiredDate(ref DbConn, bWithTrans, item,ref DataTableIrasHiredDate))
			{
				sErrMsg = DbConn.ErrMsg;
				return false;
			}
			if (DataTableIrasHiredDate != null && DataTableIrasHiredDate.Rows.Count > 0)
			{
				foreach (DataRow row in DataTableIrasHiredDate.Rows)
				{
					DataRow[] select = dtIr8Emain.Select("EMP_NO = '" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (select != null && select.Length > 0)
					{
						// A hired date in the report year is kept. Any other value is kept as-is
						// for e-submission, which clips it through FROMDATE later, and is cleared
						// otherwise. Convert.ToInt32(item.sYear) requires a numeric year string.
						if (row["HIRED_DATE"].ToString() != string.Empty && Convert.ToDateTime(row["HIRED_DATE"]).Year == Convert.ToInt32(item.sYear))
						{
							select[0]["HIRED_DATE"] = row["HIRED_DATE"];
						}
						else
							if (item.IsESubmission)
							select[0]["HIRED_DATE"] = row["HIRED_DATE"];
						else
							select[0]["HIRED_DATE"] = DBNull.Value;
						// A resignation date in the report year or the year before is kept. For
						// example, with sYear 2024 both 2024-03-01 and 2023-11-30 survive, while
						// 2022-06-30 is cleared unless this is an e-submission.
						if (row["RESIGNATION_DATE"].ToString() != string.Empty && (Convert.ToDateTime(row["RESIGNATION_DATE"]).Year == Convert.ToInt32(item.sYear) || Convert.ToDateTime(row["RESIGNATION_DATE"]).Year == Convert.ToInt32(item.sYear) - 1))
						{
							select[0]["TERMINATION_DATE"] = row["RESIGNATION_DATE"];
						}
						else if (item.IsESubmission)

							select[0]["TERMINATION_DATE"] = row["RESIGNATION_DATE"];

						else

							select[0]["TERMINATION_DATE"] = DBNull.Value;
					}
				}
			}

			DataTable DataTableUSE_COMPANY_ADDRESS = new DataTable();

			// The company address (type 'C') is loaded only when COPY_COMPANY_ADDRESS is "T". It
			// becomes the fallback for employees without a usable address.
			if (UseCompanyAddress)
			{
				sSQL = "SELECT * FROM ADDRESSES WHERE ADDRESSTYPE = 'C' AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY ";
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref DataTableUSE_COMPANY_ADDRESS, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
			}
			// With the casual labour system on, temp holds the first LUMP_EE_ER value. A value of
			// "T" later changes how CPF amounts are set for rows flagged by CASUAL_EE_BORN_BY_ER.
			if (PayrollSession.CasualLabourSystem == "1")
			{
				DataTable casualAllowed = new DataTable();
				sSQL = "SELECT LUMP_EE_ER FROM CasualAllowance";

				bResult = DbConn.FillTable(sSQL, bWithTrans, ref casualAllowed, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				if (casualAllowed != null && casualAllowed.Rows.Count > 0)
				{
					temp = casualAllowed.Rows[0][0].ToString().Trim();
				}
			}

			// Default addresses ('T' in ISDEFAULT) for the listed employees, translated through
			// IRAS_ADDRESS_COUNTRY and IRAS_NAT_2007 into a country name and code. An address
			// whose country has no mapping drops out of the inner joins.
			sSQL =
			  @"
				SELECT EMP_NO,ADDRESSTYPE,IA.IrasCountry AS COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,	
				LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE  	
				FROM Addresses AS A	
				INNER JOIN IRAS_ADDRESS_COUNTRY AS IA	
				ON A.Country = IA.EmpAddressCountry 	
				INNER JOIN IRAS_NAT_2007 AS INAT	
				ON INAT.COUNTRY = IA.IrasCountry	
				WHERE EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + @"') 	
				 AND ISDEFAULT = 'T' 	
				AND INAT.IRAS_NAT_CODE <> '300' 	";

			// Loaded into the DataSet as dt_AddressIRAS. Rows created below for the
			// company-address fallback go into this same table.
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			DataTable dtAddressIRAS = DbConn.dbDataSet.Tables["dt_AddressIRAS"];

			// With the company-address option, every main employee ends up with an address row.
			// One is created from the company address when none exists. ADDRESS1..POSTAL are
			// copied in when the existing row has neither ADDRESS1 nor BLOCKNO. Both paths read
			// DataTableUSE_COMPANY_ADDRESS.Rows[0], so the company must have at least one type 'C'
			// address or this throws.
			if (UseCompanyAddress)
			{
				if (dtIr8Emain != null && dtIr8Emain.Rows.Count > 0)
				{
					foreach (DataRow row in dtIr8Emain.Rows)
					{
						DataRow[] select = dtAddressIRAS.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString()) + "'");
						if (select == null || select.Length == 0)
						{
							// The created row uses the literal values ADDRESSTYPE "6", COUNTRY
							// "SINGAPORE" and IRAS_COUNTRY_CODE "301". BLOCKNO, STREETNAME, LEVEL
							// and UNIT stay null.
							DataRow newdr = dtAddressIRAS.NewRow();
							newdr["EMP_NO"] = row["EMP_NO"];
							newdr["ADDRESS1"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["ADDRESS1"];
							newdr["ADDRESS2"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["ADDRESS2"];
							newdr["ADDRESS3"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["ADDRESS3"];
							newdr["POSTAL"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["POSTAL"];
							newdr["ADDRESSTYPE"] = "6";
							newdr["COUNTRY"] = "SINGAPORE";
							newdr["IRAS_COUNTRY_CODE"] = "301";
							dtAddressIRAS.Rows.Add(newdr);
						}
						else
						{
							// An existing row keeps its type and country. Only the four text
							// fields are replaced, and only when both ADDRESS1 and BLOCKNO are
							// blank.
							if (select[0]["ADDRESS1"].ToString().Trim() == string.Empty && select[0]["BLOCKNO"].ToString().Trim() == string.Empty)
							{
								select[0]["ADDRESS1"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["ADDRESS1"];
								select[0]["ADDRESS2"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["ADDRESS2"];
								select[0]["ADDRESS3"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["ADDRESS3"];
								select[0]["POSTAL"] = DataTableUSE_COMPANY_ADDRESS.Rows[0]["POSTAL"];
							}
						}
					}
				}
			}
			// Commits the added and edited address rows, so their RowState becomes Unchanged
			// before they are copied onward.
			dtAddressIRAS.AcceptChanges();

			// For e-submission, FROMDATE and TODATE are clipped to the report year and the chosen
			// address is copied field by field onto the main row. Outside e-submission, the dates
			// are trimmed to the reportable years and the address is folded into ADDR1..ADDR3 and
			// POSTAL_CODE.
			if (item.IsESubmission)
			{
				if (dtIr8Emain != null && dtIr8Emain.Rows.Count > 0)
				{
					foreach (DataRow dr in dtIr8Emain.Rows)
					{
						// TODATE is the termination date when that date falls in the report year.
						// Otherwise the termination date is cleared and TODATE becomes 31
						// December. Example: sYear "2024" gives 2024-12-31, or 2023-12-31 when
						// ISSUPP is set. Convert.ToInt16 requires sYear to fit a short.
						if (dr["TERMINATION_DATE"].ToString() != string.Empty)
						{

							if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt32(item.sYear))
							{
								dr["TODATE"] = Convert.ToDateTime(dr["TERMINATION_DATE"]);

							}
							else
							{
								dr["TERMINATION_DATE"] = DBNull.Value;

								if (item.ISSUPP)
									dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1) + "-12-31");
								else
									dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear)) + "-12-31");

							}
						}
						else
						{
							if (item.ISSUPP)
								dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1) + "-12-31");
							else
								dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear)) + "-12-31");

						}

						// FROMDATE follows the same rule. A hired date in the report year is used;
						// anything else, including an empty date, gives 1 January of the year, or
						// of the previous year for ISSUPP. Unlike the termination date, HIRED_DATE
						// itself is left untouched.
						if (dr["HIRED_DATE"].ToString() != string.Empty)
						{
							if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt32(item.sYear))
							{
								dr["FROMDATE"] = Convert.ToDateTime(dr["HIRED_DATE"]);
							}
							else
							{

								if (item.ISSUPP)
									dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1) + "-01-01");
								else

									dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear)) + "-01-01");

							}
						}
						else
						{
							if (item.ISSUPP)
								dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1) + "-01-01");
							else

								dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear)) + "-01-01");

						}
						// When an employee has several address rows, the first row in table order
						// whose ADDRESS1 is filled and whose ADDRESSTYPE is "6" or "2" is used.
						// The loop breaks on whichever of the two it meets first, so neither type
						// is preferred. If no row qualifies, or there is only one row, row 0 is
						// used.
						DataRow[] drAdd = dtAddressIRAS.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString()) + "'");
						if (drAdd.Length > 0)
						{
							int indexAdd = 0;
							if (drAdd.Length > 1)
							{
								for (int i = 0; i < drAdd.Length; i++)
								{
									if (drAdd[i]["ADDRESS1"].ToString().Trim() != string.Empty && drAdd[i]["ADDRESSTYPE"].ToString().Trim() == "6")
									{
										indexAdd = i; break;
									}
									else if (drAdd[i]["ADDRESS1"].ToString().Trim() != string.Empty && drAdd[i]["ADDRESSTYPE"].ToString().Trim() == "2")
									{
										indexAdd = i; break;
									}
								}
							}

							// Address fields, country and country code are copied from the chosen
							// row. An employee with no address row keeps the empty placeholders
							// from the query.
							dr["ADDRESSTYPE"] = drAdd[indexAdd]["ADDRESSTYPE"];
							dr["ADDRESS_COUNTRY"] = drAdd[indexAdd]["COUNTRY"];
							dr["ADDRESS1"] = drAdd[indexAdd]["ADDRESS1"];
							dr["ADDRESS2"] = drAdd[indexAdd]["ADDRESS2"];
							dr["ADDRESS3"] = drAdd[indexAdd]["ADDRESS3"];
							dr["POSTAL"] = drAdd[indexAdd]["POSTAL"];
							dr["BLOCKNO"] = drAdd[indexAdd]["BLOCKNO"];
							dr["STREETNAME"] = drAdd[indexAdd]["STREETNAME"];
							dr["LEVEL"] = drAdd[indexAdd]["LEVEL"];
							dr["UNIT"] = drAdd[indexAdd]["UNIT"];
							dr["IRAS_COUNTRY_CODE"] = drAdd[indexAdd]["IRAS_COUNTRY_CODE"];
						}
						// For e-submission, the commission period is always the report period,
						// whether or not any commission was paid.
						dr["COMMISSION_FROM"] = item.sFromPeriod;
						dr["COMMISSION_TO"] = item.sToPeriod;
					}
					dtIr8Emain.AcceptChanges();
				}
			}
			else
			{
				// Pass over dates, identity number and address for the printed report.
				if (dtIr8Emain != null && dtIr8Emain.Rows.Count > 0)
				{
					foreach (DataRow dr in dtIr8Emain.Rows)
					{
						// A termination date outside the report year and the previous year is
						// cleared. For sYear 2024, a 2022 date becomes null while 2023 and 2024
						// dates stay.
						if (dr["TERMINATION_DATE"].ToString() != string.Empty)
						{
							if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year != Convert.ToInt32(item.sYear) && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year != Convert.ToInt32(item.sYear) - 1)
								dr["TERMINATION_DATE"] = DBNull.Value;
						}
						if (!item.IsESubmission)
						{
							// Hired dates before the report year are cleared, so only employees
							// hired during the year show a hire date.
							if (dr["HIRED_DATE"] != null && dr["HIRED_DATE"].ToString() != string.Empty)
							{
								if (Convert.ToDateTime(dr["HIRED_DATE"]).Year < Convert.ToInt32(item.sYear))
									dr["HIRED_DATE"] = DBNull.Value;
							}

							// An employee without NEW_IC is reported as 'FIN' using the pass
							// number, or the passport number when the pass number is empty.
							if (dr["NEW_IC"].ToString().Trim() == string.Empty)
							{
								dr["IC"] = "FIN";
								if (dr["EMP_PASS_AC_NO"].ToString() != string.Empty)
								{
									dr["NEW_IC"] = dr["EMP_PASS_AC_NO"];
								}
								else
								{
									dr["NEW_IC"] = dr["PASSPORT_NO"];
								}
							}
						}
						// Only the first address row is used here, and ADDR3 always ends with the
						// country. An empty ADDRESS3 gives just the country. An ADDRESS3 equal to
						// the country, ignoring case, gives the country once. Otherwise "Block A"
						// and "SINGAPORE" give "Block A, SINGAPORE".
						DataRow[] drAdd = dtAddressIRAS.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString()) + "'");
						if (drAdd.Length > 0)
						{
							dr["ADDR1"] = drAdd[0]["ADDRESS1"].ToString().Trim();
							dr["ADDR2"] = drAdd[0]["ADDRESS2"].ToString().Trim();
							if (drAdd[0]["ADDRESS3"].ToString().Trim() == string.Empty)
							{
								dr["ADDR3"] = drAdd[0]["COUNTRY"].ToString().Trim();
							}
							else if (drAdd[0]["ADDRESS3"].ToString().Trim().ToUpper() == drAdd[0]["COUNTRY"].ToString().Trim().ToUpper())
							{
								dr["ADDR3"] = drAdd[0]["COUNTRY"].ToString().Trim();
							}
							else
							{
								dr["ADDR3"] = drAdd[0]["ADDRESS3"].ToString().Trim() + ", " + drAdd[0]["COUNTRY"].ToString().Trim();
							}
							dr["POSTAL_CODE"] = drAdd[0]["POSTAL"];
						}
					}
					dtIr8Emain.AcceptChanges();
				}
			}
			// Each amount column is a correlated subquery summing decrypted P.AMT_EE from P_HTRX
			// for the employee over FROMPERIOD..TOPERIOD. Trial-run rows are skipped, with NULL
			// counted as a real run. Rows are limited to item's pay codes and the listed
			// TRANSTYPEs, and IsMcoVersion adds a COMPANY filter. BONUS adds two windows:
			// sPayCodeBonus from bonusToPeriod to TOPERIOD, plus codes LIKE BonusType from
			// sCpfYear to bonusFromPeriod. The pay-code strings are inserted as they are, so item
			// must supply them already joined in the "A','B" form.
			sSQL = "SELECT EMP_NO,EMP_NAME,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)GROSSWAGE\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','RESTDAY','ALLOW')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE,\r\n" +
				   " " + strconvert + "((ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)BONUS\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN '" + bonusToPeriod + "' AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeBonus + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))+\r\n" +
				   " (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)BONUS \r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO \r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n" +
				   " AND P.PERIOD BETWEEN '" + sCpfYear + "' AND '" + bonusFromPeriod + "' \r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME') \r\n" +
				   " AND P.PAYCODE LIKE '" + BonusType + "'\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))BONUS, \r\n" +
				   " ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0) NSP\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + strnsp + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)NSP,\r\n" +
				   " ISNULL((SELECT " + strconvert + "(ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)) DIRECTORFEE\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)DIRECTORFEE,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)COMMISSIONAMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)PENSIONAMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodePension + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))PENSIONAMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)TRANSAMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeTransPort + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))TRANSAMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)ENTERAMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCOdeEntertainment + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ENTERAMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)OTHERAMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeOther + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERAMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)GRATUITY_AMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeGratuity + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GRATUITY_AMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)NOTICEPAY_AMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)COMPENSATION_AMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeCompensation + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)EX_GRATIA_AMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeExGratia + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)OTHERS_AMT\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeOtherLumpSum + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERS_AMT,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)BENEFIT_IN_KIND\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ")),0)LIPD\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sLifeInsuranceDeduction + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))LIPD,\r\n" +
				   " " + strconvert + "(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ")),0)OTHER_FUND\r\n" +
				   " FROM P_HTRX P \r\n" +
				   " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
				   (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : string.Empty) + "\r\n" +
				   " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
				   " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
				   " AND P.PAYCODE IN ('" + item.sPayCodeOtherFundContribution + "')\r\n" +
				   " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHER_FUND,\r\n" +
				   " I.S45, \r\n" +
				   " CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''\r\n" +
				   " THEN (SELECT  TOP 1 DIRECTOR_APPROVAL FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "") + ")\r\n" +
				   " ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,\r\n" +
				   " (SELECT  TOP 1 [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "") + ")[BONUS_APPROVAL],\r\n" +
				   " CASE WHEN ISNULL(I.INCOME_TAX,'')= ''\r\n";

			// A blank IRDX8A INCOME_TAX falls back to the IR8APARA setting, giving 'YES' for 'T'
			// and 'NO' otherwise. Any other non-'N' value gives 'YES', and 'N' gives 'NO'.
			// INC_BORNE_ER is reported only for 'P' and INC_BORNE_EE only for 'H'; otherwise both
			// are ''. When PayrollSession.IsMcoVersion is "1", these IR8APARA lookups filter by
			// COMPANY_CODE for years before 2017 and by CO_REG from 2017.
			sSQL += " THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "") + ")\r\n"
			+ " WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES'\r\n"
			+ " WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX,\r\n" +
			" CASE WHEN ISNULL(I.INCOME_TAX,'')='P'\r\n" +
			" THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, \r\n" +
			" CASE WHEN ISNULL(INCOME_TAX,'') ='H'\r\n" +
			" THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,\r\n";

			// LIPD and OTHER_FUND add the ABS of each amount, so deductions stored as negatives
			// count positively. The IRDX8A side is aggregated with SUM and GROUP BY because the
			// LEFT JOIN can match several non-'P' rows per employee. OVERSEAPOSTING maps '' to
			// 'NA', 'F' to 'Full Year' and 'P' to 'Part of the Year'; any other value gives NULL.
			sSQL += " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "") + ") = 'T' \r\n"
			+ " THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,\r\n" +
			" I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,\r\n" +
			" I.REMARK,\r\n" +
			" I.IS_MANDATORY,I.IS_CHARGED,\r\n" +
			" SUM(ISNULL(I.ACCRUED_2,0))ACCRUED_2,\r\n" +
			" SUM(ISNULL(I.ACCRUED_1,0))ACCRUED_1,\r\n" +
			" I.DETAIL_SHARE,\r\n" +
			" SUM(ISNULL(I.FUND_PAID_EMPLOYER,0))FUND_PAID_EMPLOYER,\r\n" +
			" SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + ",0)) EXEMPT_INCOME,\r\n" +
			" SUM(ISNULL(I.AV_RENT_EMPLOYER,0))AV_RENT_EMPLOYER,\r\n" +
			" SUM(ISNULL(I.OTHER_CPFEE,0))OTHER_CPFEE,\r\n" +
			" SUM(ISNULL(I.OTHER_CPFER,0))OTHER_CPFER,\r\n" +
			" SUM(ISNULL(I.VARIANCE_ER,0))VARIANCE_ER,\r\n" +
			" SUM(ISNULL(I.OVERSEA_CONT_EE,0))OVERSEA_CONT_EE,I.TAX_REMARK,\r\n" +
			" ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,\r\n" +
			" SUM(ISNULL(I.LIFE_INSURANCE,0))LIFE_INSURANCE,\r\n" +
			" SUM(ISNULL(I.AV_RENT_EMPLOYEE,0))AV_RENT_EMPLOYEE,\r\n" +
			" I.RETRENCH_APPR_DATE,\r\n" +
			" SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ",0)) DIRECTOR_FEE_IRDX8A,\r\n" +
			" SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ",0)) DIRECTOR_FEE,\r\n"
			+ " ''FUNDCHECK,\r\n" +
			" I.ID_NOS,\r\n" +
			" CASE ISNULL(I.OVERSEAPOSTING,'') \r\n" +
			" WHEN  '' THEN 'NA' \r\n" +
			" WHEN 'F'  THEN 'Full Year' \r\n" +
			" WHEN 'P' THEN 'Part of the Year' \r\n" +
			" END OVERSEAPOSTING,\r\n" +
			" I.ID_TYPE,\r\n" +
			" I.RECORD_INDICATOR,\r\n" +
			" EXEMPT_IND,\r\n" +
			 " " + strconvert + "(SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + ",0)))EXEMPT_INCOME, \r\n" +
			" 0 EE_INT";
			// E-submission adds INCOME_TAX_TAX. It is the employee's own INCOME_TAX, or, when that
			// is blank, 'F' if the IR8APARA setting is 'T' and the blank employee value otherwise.
			// [25_PARA] is 'F' or 'N' from the same setting.
			if (item.IsESubmission)
			{
				sSQL +=
				  "\r\n ,CASE WHEN ISNULL(I.INCOME_TAX,'') = '' \r\n" +
				  " THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX <> 'T' THEN I.INCOME_TAX ELSE 'F' END FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "") + ") \r\n" +
				  " ELSE I.INCOME_TAX END \r\n" +
				  " INCOME_TAX_TAX,\r\n" +
				  " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "") + ") = 'T' THEN 'F' ELSE 'N' END [25_PARA]";
			}
			// Employees in sEMPLIST are excluded here and supplied later from dtTemp. An empty
			// sEMPLIST yields NOT IN (''), which excludes nothing extra because EMP_NO <> '' is
			// already required. Employees with no matching IRDX8A row still appear, with NULL
			// IRDX8A fields.
			sSQL +=
			   "\r\n FROM EMPLOYEE\r\n" +
				   " LEFT JOIN (SELECT *\r\n " +
				   " FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR " +
				   " AND IRDX8A.REC_ID != 'P' " +
				   " AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)I" +
				   " ON EMPLOYEE.EMP_NO = I.EMPCODE\r\n" +
				   " WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "') AND EMP_NO NOT IN ('" + SqlTextList(sEMPLIST) + "')\r\n" +
				   " GROUP BY EMP_NO,EMP_NAME,I.S45,I.DIRECTOR_APPROVAL,I.INCOME_TAX,I.INC_BORNE_ER,I.INC_BORNE_EE,I.OVERSEA_FROM,I.LUMPSUM_DESC1,\r\n" +
		  " I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,I.DETAIL_SHARE,I.TAX_REMARK,I.RETRENCH_APPROVED,RETRENCH_APPR_DATE,I.ID_NOS,I.OVERSEAPOSTING,I.ID_TYPE,EXEMPT_IND,I.RECORD_INDICATOR ORDER BY EMP_NO";

			// Multi-currency installs sum the converted amount instead. Every occurrence of the
			// text P.AMT_EE in the finished statement is rewritten to P.CV_AMT_EE.
			if (PayrollSession.sMultiCurrency == "MULTI")
			{
				sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
			}

			#region "Load From Processed Data"
			// Processed-data mode replaces the whole statement. Amounts come precomputed from
			// IR8A2022 for this company and year, and IRDX8A is limited to REC_ID '1' with the
			// revision filter. IR.VARIANCE_ER is exposed as PAYROLL_VARIANCE_ER. The IR8APARA
			// fallbacks always filter by CO_REG here.
			if (item.IsUseProcessedData == "1")
			{
				sSQL = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,GROSSWAGE,BONUS,NSP,DIRECTORFEE,COMMISSIONAMT,PENSIONAMT, TRANSAMT,ENTERAMT,OTHERAMT,GRATUITY_AMT,NOTICEPAY_AMT,COMPENSATION_AMT,EX_GRATIA_AMT,OTHERS_AMT,BENEFIT_IN_KIND,LIPD,OTHER_FUND,CPFEE,VOLEMPER,VOLEMPEE, \r\n" +
				   " I.S45, \r\n" +
				   " CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''\r\n" +
				   " THEN (SELECT  TOP 1 DIRECTOR_APPROVAL FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)\r\n" +
				   " ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,\r\n" +
				   " (SELECT  TOP 1 [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)[BONUS_APPROVAL],\r\n" +
				   " CASE WHEN ISNULL(I.INCOME_TAX,'')= ''\r\n" +
				   " THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)\r\n" +
				   " WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES'\r\n" +
				   " WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX,\r\n" +
				   " CASE WHEN ISNULL(I.INCOME_TAX,'')='P'\r\n" +
				   " THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, \r\n" +
				   " CASE WHEN ISNULL(INCOME_TAX,'') ='H'\r\n" +
				   " THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,\r\n" +
				   " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB) = 'T' \r\n" +
				   " THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,\r\n" +
				   " I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,\r\n" +
				   " I.REMARK,\r\n" +
				   " I.IS_MANDATORY,I.IS_CHARGED,\r\n" +
				   " SUM(ISNULL(I.ACCRUED_2,0))ACCRUED_2,\r\n" +
				   " SUM(ISNULL(I.ACCRUED_1,0))ACCRUED_1,\r\n" +
				   " I.DETAIL_SHARE,\r\n" +
				   " SUM(ISNULL(I.FUND_PAID_EMPLOYER,0))FUND_PAID_EMPLOYER,\r\n" +
				   " SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + ",0)) EXEMPT_INCOME,\r\n" +
				   " SUM(ISNULL(I.AV_RENT_EMPLOYER,0))AV_RENT_EMPLOYER,\r\n" +
				   " SUM(ISNULL(I.OTHER_CPFEE,0))OTHER_CPFEE,\r\n" +
				   " SUM(ISNULL(I.OTHER_CPFER,0))OTHER_CPFER,\r\n" +
				   " SUM(ISNULL(I.VARIANCE_ER,0))VARIANCE_ER,\r\n" +
				   " ISNULL(IR.VARIANCE_ER,0) AS PAYROLL_VARIANCE_ER,\r\n" +
				   " SUM(ISNULL(I.OVERSEA_CONT_EE,0))OVERSEA_CONT_EE,I.TAX_REMARK,\r\n" +
				   " ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,\r\n" +
				   " SUM(ISNULL(I.LIFE_INSURANCE,0))LIFE_INSURANCE,\r\n" +
				   " SUM(ISNULL(I.AV_RENT_EMPLOYEE,0))AV_RENT_EMPLOYEE,\r\n" +
				   " I.RETRENCH_APPR_DATE,\r\n" +
				   " SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ",0)) DIRECTOR_FEE_IRDX8A,\r\n" +
				   " SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ",0)) DIRECTOR_FEE,\r\n"
				   + " ''FUNDCHECK,\r\n" +
				   " I.ID_NOS,\r\n" +
				   " CASE ISNULL(I.OVERSEAPOSTING,'') \r\n" +
				   " WHEN  '' THEN 'NA' \r\n" +
				   " WHEN 'F'  THEN 'Full Year' \r\n" +
				   " WHEN 'P' THEN 'Part of the Year' \r\n" +
				   " END OVERSEAPOSTING,\r\n" +
				   " I.ID_TYPE,\r\n" +
				   " I.RECORD_INDICATOR,\r\n" +
				   " EXEMPT_IND,\r\n" +
				   " " + strconvert + "(SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + ",0)))EXEMPT_INCOME,\r\n" +
				   " 0 EE_INT";
				if (item.IsESubmission)
				{
					sSQL +=
					  "\r\n ,CASE WHEN ISNULL(I.INCOME_TAX,'') = '' \r\n" +
					  " THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX <> 'T' THEN I.INCOME_TAX ELSE 'F' END FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB) \r\n" +
					  " ELSE I.INCOME_TAX END \r\n" +
					  " INCOME_TAX_TAX,\r\n" +
					  " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB) = 'T' THEN 'F' ELSE 'N' END [25_PARA]";
				}
				// The inner join to IR8A2022 drops employees without a row for this year and
				// company. Adjusted employees are still excluded through sEMPLIST.
				sSQL +=
				 "\r\n FROM EMPLOYEE " +
					 " INNER JOIN IR8A2022 AS IR ON EMPLOYEE.EMP_NO = IR.EMP_NO " +
					 " AND IR.COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY\r\n" +
					 " LEFT JOIN (SELECT *\r\n " +
					 " FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR " +
					 " AND IRDX8A.REC_ID = '1' " +
					 " AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)I" +
					 " ON EMPLOYEE.EMP_NO = I.EMPCODE\r\n" +
					 " WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "') AND EMPLOYEE.EMP_NO NOT IN ('" + SqlTextList(sEMPLIST) + "')\r\n" +
					 " AND IR.IRYEAR=" + DbConn.ParamSyntax + "YEAR\r\n" +
					 " GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,I.S45,I.DIRECTOR_APPROVAL,I.INCOME_TAX,I.INC_BORNE_ER,I.INC_BORNE_EE,I.OVERSEA_FROM,I.LUMPSUM_DESC1,\r\n" +
							" GROSSWAGE,BONUS,NSP,DIRECTORFEE,COMMISSIONAMT,PENSIONAMT, TRANSAMT,ENTERAMT,OTHERAMT,GRATUITY_AMT,NOTICEPAY_AMT,COMPENSATION_AMT,EX_GRATIA_AMT,OTHERS_AMT,BENEFIT_IN_KIND,LIPD,OTHER_FUND,CPFEE,VOLEMPER,VOLEMPEE,IR.VARIANCE_ER,\r\n" +
					 " I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,I.DETAIL_SHARE,I.TAX_REMARK,I.RETRENCH_APPROVED,RETRENCH_APPR_DATE,I.ID_NOS,I.OVERSEAPOSTING,I.ID_TYPE,EXEMPT_IND,I.RECORD_INDICATOR ORDER BY EMP_NO";
				if (PayrollSession.sMultiCurrency == "MULTI")
				{
					sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
				}
			}
			#endregion

			DataTable dtIr8Eincome = new DataTable();
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			// dtTable is the income table for the rest of the method. Because it is the DataSet's
			// dt_IR8E_INCOME, every change below is visible to the caller.
			DataTable dtTable = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

			// These columns are computed in C# later. Columns given DefaultValue 0 give new rows 0
			// instead of DBNull. COMMISSION_FROM and COMMISSION_TO have no default and are set at
			// the end.
			DataColumn pROFIT_BEFORE_2003 = new DataColumn("PROFIT_BEFORE_2003", typeof(double));
			DataColumn pROFIT_AFTER_2003 = new DataColumn("PROFIT_AFTER_2003", typeof(double));
			DataColumn sERVICE_LENGTH = new DataColumn("SERVICE_LENGTH", typeof(string));
			DataColumn cONTRIBUTE_AMOUNT = new DataColumn("CONTRIBUTE_AMOUNT", typeof(double));
			DataColumn coMMISSION_FROM = new DataColumn("COMMISSION_FROM", typeof(string));
			DataColumn coMMISSION_TO = new DataColumn("COMMISSION_TO", typeof(string));
			DataColumn rEMISSION_AMT = new DataColumn("REMISSION_AMT", typeof(decimal));
			DataColumn eXEMPT_AMT = new DataColumn("EXEMPT_AMT", typeof(decimal));
			DataColumn pROFIT = new DataColumn("PROFIT", typeof(double));
			pROFIT_BEFORE_2003.DefaultValue = 0;
			pROFIT_AFTER_2003.DefaultValue = 0;
			sERVICE_LENGTH.DefaultValue = 0;
			cONTRIBUTE_AMOUNT.DefaultValue = 0;
			rEMISSION_AMT.DefaultValue = 0;
			eXEMPT_AMT.DefaultValue = 0;
			pROFIT.DefaultValue = 0;
			dtTable.Columns.Add(pROFIT_BEFORE_2003);
			dtTable.Columns.Add(pROFIT_AFTER_2003);
			dtTable.Columns.Add(sERVICE_LENGTH);
			dtTable.Columns.Add(cONTRIBUTE_AMOUNT);
			dtTable.Columns.Add(coMMISSION_FROM);
			dtTable.Columns.Add(coMMISSION_TO);
			dtTable.Columns.Add(rEMISSION_AMT);
			dtTable.Columns.Add(eXEMPT_AMT);
			dtTable.Columns.Add(pROFIT);

			// Refund totals per employee for the year, with REC_ID matched against the batch
			// indicator. Rows are restricted by the caller-supplied item.sSubQuery text. Each SUM
			// defaults to 0, so every selected employee has a row.
			sSQL = " SELECT EMP_NO, " +
				   "(SELECT ISNULL(SUM(ER_REFUND),0)FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMP_NO AND REC_ID=" + DbConn.ParamSyntax + "BATCH)ER_REFUND, " +
				   "(SELECT ISNULL(SUM(EE_INT),0) FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMP_NO AND REC_ID=" + DbConn.ParamSyntax + "BATCH)EE_INT, " +
				   "(SELECT ISNULL(SUM(EE_REFUND),0) FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMP_NO AND REC_ID=" + DbConn.ParamSyntax + "BATCH)EE_REFUND " +
				   "FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sSubQuery;
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Refund", param);
			DataTable dtRefund = DbConn.dbDataSet.Tables["dt_Refund"];
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			try
			{
				// Stock option values are added to dtTable only for these report kinds or for
				// e-submission.
				if (item.sPARAM == "IR8ACHECK" || item.IsESubmission || item.sPARAM == "IR8A" || item.sPARAM == "IR8AGRANDTOTAL" || item.sPARAM == "ADJ")
				{
					GetStockOptionValue(dtTable, ref DbConn, bWithTrans, item);
				}
				// Working values reused for each employee: dclon holds CPFEE, TotalOvr holds
				// VOLEMPER, dclat holds VOLEMPEE and decStatWages holds VARIANCE_ER from
				// dtCPF_CPF.
				decimal TotalOvr = 0;
				decimal decStatWages = 0;
				decimal dclon = 0;
				decimal dclat = 0;

				// The bonus window bounds are set on the PayrollIRAdapter before its GenerateIRAS
				// methods are called.
				objPayrollIR.BonuSPFromPeriod = sCpfYear;
				objPayrollIR.BonuSPToPeriod = bonusFromPeriod;
				// EECONTRIBUTE, EREXCESSVOL, AG, FUND1, FUND2, TOTAL_D and ROUND_TOTAL start empty
				// and are filled by the CPF, fund and total steps below.
				dtTable.Columns.Add(new DataColumn("EECONTRIBUTE", typeof(double)));
				dtTable.Columns.Add(new DataColumn("EREXCESSVOL", typeof(double)));
				dtTable.Columns.Add(new DataColumn("AG", typeof(double)));
				// Processed data already returns VOLEMPEE from IR8A2022. Adding the column again
				// would throw a duplicate-name exception.
				if (item.IsUseProcessedData != "1")
				{
					dtTable.Columns.Add(new DataColumn("VOLEMPEE", typeof(double)));
				}
				dtTable.Columns.Add(new DataColumn("FUND1", typeof(double)));
				dtTable.Columns.Add(new DataColumn("FUND2", typeof(double)));
				dtTable.Columns.Add(new DataColumn("TOTAL_D", typeof(double)));
				dtTable.Columns.Add(new DataColumn("ROUND_TOTAL", typeof(double)));
				// Processed mode builds dtCPF_CPF from the precomputed income rows instead of
				// generating it. OTHER_CPFEE becomes VOLEMPEE and OTHER_CPFER becomes VOLEMPER,
				// with blank values turned into 0. The computed income columns are zeroed at the
				// same time, so later arithmetic never meets DBNull.
				if (item.IsUseProcessedData == "1")
				{
					dtCPF_CPF.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
					dtCPF_CPF.Columns.Add(new DataColumn("EMP_NAME", typeof(string)));
					dtCPF_CPF.Columns.Add(new DataColumn("VARIANCE_ER", typeof(double)));
					dtCPF_CPF.Columns.Add(new DataColumn("CPFEE", typeof(double)));
					dtCPF_CPF.Columns.Add(new DataColumn("VOLEMPER", typeof(double)));
					dtCPF_CPF.Columns.Add(new DataColumn("VOLEMPEE", typeof(double)));

					foreach (DataRow row in dtTable.Rows)
					{
						DataRow dtRowInsert = dtCPF_CPF.NewRow();
						dtRowInsert["EMP_NO"] = row["EMP_NO"];
						dtRowInsert["EMP_NAME"] = row["EMP_NAME"];
						dtRowInsert["VARIANCE_ER"] = row["VARIANCE_ER"].ToString() == "" ? 0 : row["VARIANCE_ER"];
						dtRowInsert["CPFEE"] = row["CPFEE"].ToString() == "" ? 0 : row["CPFEE"];
						dtRowInsert["VOLEMPEE"] = row["OTHER_CPFEE"].ToString() == "" ? 0 : row["OTHER_CPFEE"];
						dtRowInsert["VOLEMPER"] = row["OTHER_CPFER"].ToString() == "" ? 0 : row["OTHER_CPFER"];
						dtCPF_CPF.Rows.Add(dtRowInsert);
						row["EECONTRIBUTE"] = 0;
						row["AG"] = 0;
						row["FUND1"] = 0;
						row["FUND2"] = 0;
						row["TOTAL_D"] = 0;
						row["ROUND_TOTAL"] = 0;
						row["EREXCESSVOL"] = 0;
					}
					dtCPF_CPF.AcceptChanges();
					dtCPF_CPF.TableName = "dtCPF_CPF";
					// Registered in the DataSet as "dtCPF_CPF" so the caller can reach it.
					// DataTableCollection.Add throws if a table of that name is already present.
					DbConn.dbDataSet.Tables.Add(dtCPF_CPF);
				}
				else
				{
					// Non-processed mode gets CPF figures from PayrollIRAdapter.GenerateIRAS for
					// the employee list, with the adjusted employees passed as a separate list.
					dtCPF_CPF = objPayrollIR.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, item.sSubQuery, item.sCycle,
														 false, item.sRCBNo, "", item.sBatchIndicator, false, false);
					dtCPF_CPF.TableName = "dtCPF_CPF";
					DbConn.dbDataSet.Tables.Add(dtCPF_CPF);
				}

				// Processed mode: EECONTRIBUTE is CPFEE less the employee refund and less the
				// counted VOLEMPEE, never below 0.
				if (item.IsUseProcessedData == "1")
				{
					foreach (DataRow row in dtTable.Rows)
					{
						string sIdType = row["ID_TYPE"].ToString().Trim();
						string sRecordIndicator = row["RECORD_INDICATOR"].ToString().Trim();
						decimal sPayrollVarianceEr = Convert.ToDecimal(row["PAYROLL_VARIANCE_ER"].ToString().Trim());
						if (dtCPF_CPF != null && dtCPF_CPF.Rows.Count > 0)
						{
							DataRow[] EmpCPF_VolEE = dtCPF_CPF.Select("EMP_NO='" + SqlText(row["EMP_NO"]) + "'");
							if (EmpCPF_VolEE.Length != 0)
							{
								// VOLEMPER counts only for rows with RECORD_INDICATOR "T", and
								// VOLEMPEE only for rows with ID_TYPE "T"; all other rows use 0.
								dclon = Convert.ToDecimal(EmpCPF_VolEE[0]["CPFEE"]);
								TotalOvr = sRecordIndicator == "T" ? Convert.ToDecimal(EmpCPF_VolEE[0]["VOLEMPER"]) : 0;
								dclat = sIdType == "T" ? Convert.ToDecimal(EmpCPF_VolEE[0]["VOLEMPEE"]) : 0;
								decStatWages = Convert.ToDecimal(EmpCPF_VolEE[0]["VARIANCE_ER"]);

								// Example: CPFEE 1000, EE_REFUND 50 and a counted VOLEMPEE of 200
								// give 1000 - 50 - 200 = 750. If the refund and voluntary amount
								// together exceed CPFEE, the result is clamped to 0.
								DataRow RefundData = dtRefund.AsEnumerable().FirstOrDefault(rowRefund => rowRefund["EMP_NO"].ToString().Trim() == row["EMP_NO"].ToString().Trim());
								if (RefundData != null)
								{
									dclon -= Convert.ToDecimal(RefundData["EE_REFUND"]);
								}
								dclon -= dclat;
								dclon = dclon < 0 ? 0 : dclon;
								// All three amounts go through CommonAdapter.RoundNumber, with
								// mode 1 when fund rounding is on and mode 0 otherwise.
								if (item.bIsRound)
								{
									if (item.bIsFundRound)
									{
										dclon = CommonAdapter.RoundNumber(dclon, 1);
										TotalOvr = CommonAdapter.RoundNumber(TotalOvr, 1);
										dclat = CommonAdapter.RoundNumber(dclat, 1);
									}
									else
									{
										dclon = CommonAdapter.RoundNumber(dclon, 0);
										TotalOvr = CommonAdapter.RoundNumber(TotalOvr, 0);
										dclat = CommonAdapter.RoundNumber(dclat, 0);
									}
								}

								// Applies to rows flagged CASUAL_EE_BORN_BY_ER whose ID_TYPE is
								// not "T". With LUMP_EE_ER "T", both amounts take dclat, which is
								// 0 for such rows in this branch, so EECONTRIBUTE and EREXCESSVOL
								// become 0. Otherwise the employee amount is written to VOLEMPER
								// in dtCPF_CPF and to TotalOvr.
								if (item.CASUAL_EE_BORN_BY_ER && sIdType != "T")
								{
									if (temp == "T")
									{
										dclon = dclat;
										TotalOvr = dclat;
									}
									else
									{
										EmpCPF_VolEE[0]["VOLEMPER"] = dclon;
										TotalOvr = dclon;
									}
								}
								// In this mode EREXCESSVOL is the counted VOLEMPER alone; the
								// non-processed branch adds VARIANCE_ER to it.
								row["EREXCESSVOL"] = TotalOvr;
								row["EECONTRIBUTE"] = dclon;
								row["VOLEMPEE"] = dclat;

								// Employees with a positive VARIANCE_ER that are not record
								// indicator "T" are listed in CheckList8A, using fixed spacing for
								// the text report.
								if (decStatWages > 0 && sRecordIndicator != "T")
									CheckList8A = CheckList8A + "Cpf Excess/Short -       " + row["EMP_NO"].ToString().Trim() + "                  " + row["EMP_NAME"].ToString().Trim() + "\r\n";

								// For employees in dtMCO_MCO, the first and last of their rows
								// give the period range under this company. When the last period
								// is not the report's to-period, EREXCESSVOL, VOLEMPEE and
								// VOLEMPER are zeroed. The item fields keep the values of the last
								// such employee processed.
								if (item.IsUseProcessedData == "1" && dtMCO_MCO != null && dtMCO_MCO.Rows.Count > 0)
								{
									DataRow[] SELECT = dtMCO_MCO.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
									if (SELECT.Length != 0)
									{
										item.FromPeriod_MCO = SELECT[0]["PERIOD"].ToString();
										item.ToPeriod_MCO = SELECT[SELECT.Length - 1]["PERIOD"].ToString();
										item.EmpNo_MCO = SELECT[0]["EMP_NO"].ToString().Trim();
										item.sCompany_MCO = SELECT[0]["COMPANY"].ToString().Trim();
										if (item.ToPeriod_MCO != item.sToPeriod)
										{
											row["EREXCESSVOL"] = 0;
											row["VOLEMPEE"] = 0;
											row["VOLEMPER"] = 0;
										}
									}
								}
							}
						}
					}

				}
				else
				{
					// Non-processed mode uses the GenerateIRAS amounts as they are, with no refund
					// deduction and no clamping.
					foreach (DataRow row in dtTable.Rows)
					{
						string sIdType = row["ID_TYPE"].ToString().Trim();
						string sRecordIndicator = row["RECORD_INDICATOR"].ToString().Trim();
						if (dtCPF_CPF != null && dtCPF_CPF.Rows.Count > 0)
						{
							DataRow[] EmpCPF_VolEE = dtCPF_CPF.Select("EMP_NO='" + SqlText(row["EMP_NO"]) + "'");
							if (EmpCPF_VolEE.Length != 0)
							{
								dclon = Convert.ToDecimal(EmpCPF_VolEE[0]["CPFEE"]);
								TotalOvr = Convert.ToDecimal(EmpCPF_VolEE[0]["VOLEMPER"]);
								dclat = Convert.ToDecimal(EmpCPF_VolEE[0]["VOLEMPEE"]);
								decStatWages = Convert.ToDecimal(EmpCPF_VolEE[0]["VARIANCE_ER"]);
								if (item.bIsRound)
								{
									if (item.bIsFundRound)
									{
										dclon = CommonAdapter.RoundNumber(dclon, 1);
										TotalOvr = CommonAdapter.RoundNumber(TotalOvr, 1);
										dclat = CommonAdapter.RoundNumber(dclat, 1);
									}
									else
									{
										dclon = CommonAdapter.RoundNumber(dclon, 0);
										TotalOvr = CommonAdapter.RoundNumber(TotalOvr, 0);
										dclat = CommonAdapter.RoundNumber(dclat, 0);
									}
								}

								if (item.CASUAL_EE_BORN_BY_ER && sIdType != "T")
								{
									if (temp == "T")
									{
										dclon = dclat;
										TotalOvr = dclat;
									}
									else
									{
										EmpCPF_VolEE[0]["VOLEMPER"] = dclon;
										TotalOvr = dclon;
									}
								}
								// EREXCESSVOL is VOLEMPER alone for record indicator "T", and
								// VOLEMPER plus VARIANCE_ER otherwise; for example, 100 and 20
								// give 120.
								row["EREXCESSVOL"] = sRecordIndicator == "T" ? TotalOvr : TotalOvr + decStatWages;
								row["EECONTRIBUTE"] = dclon;
								row["VOLEMPEE"] = dclat;

								if (decStatWages > 0 && sRecordIndicator != "T")
									CheckList8A = CheckList8A + "Cpf Excess/Short -       " + row["EMP_NO"].ToString().Trim() + "                  " + row["EMP_NAME"].ToString().Trim() + "\r\n";
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception in the CPF step is returned as text in sErrMsg, including the
				// stack trace that Exception.ToString adds.
				sErrMsg = ex.ToString();
				return false;
			}
			// Non-processed mode re-derives CPF for employees with history under more than one
			// company, using only their periods under this company.
			if (item.IsUseProcessedData != "1")
			{
				if (dtMCO_MCO != null && dtMCO_MCO.Rows.Count > 0)
				{

					for (int i = 0; i < dtIr8Emain.Rows.Count; i++)
					{
						// Walks the main table in order. Employees absent from dtMCO_MCO keep
						// their CPF figures unchanged.
						DataRow[] SELECT = dtMCO_MCO.Select("EMP_NO='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
						if (SELECT.Length != 0)
						{
							// item is given this employee's period range and company before item
							// is passed to GenerateIRAS below, so each call carries the current
							// employee's values.
							item.FromPeriod_MCO = SELECT[0]["PERIOD"].ToString();
							item.ToPeriod_MCO = SELECT[SELECT.Length - 1]["PERIOD"].ToString();
							item.EmpNo_MCO = SELECT[0]["EMP_NO"].ToString().Trim();
							item.sCompany_MCO = SELECT[0]["COMPANY"].ToString().Trim();
							DataTable dtSelect = SELECT.CopyToDataTable();

							// EmpList_MCO is built from PERIOD values, for example
							// "202301','202302" once the trailing "','" is trimmed.
							string EmpList_MCO = "";
							for (int j = 0; j < dtSelect.Rows.Count; j++)
							{

								EmpList_MCO += dtSelect.Rows[j]["PERIOD"].ToString().Trim() + "','";
							}
							if (EmpList_MCO != string.Empty)
								EmpList_MCO = EmpList_MCO.Substring(0, EmpList_MCO.Length - 3);

							string sEmployerCPFRef = string.Empty;

							// Looks up the registration number of the company the employee served
							// under. ExecuteScalar writes it into sEmployerCPFRef, and it replaces
							// EMPLOYER_CPF_REF on the main row.
							sSQL = " SELECT RTRIM(REGISTRATIONNUMBER) AS EMPLOYER_CPF_REF\t" +
								  "FROM COMPANIES WHERE COMPANYCODE = " + DbConn.ParamSyntax + "COMPANYMCO";

							bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref sEmployerCPFRef, new Dictionary<string, object> { { DbConn.ParamSyntax + "COMPANYMCO", item.sCompany_MCO ?? "" } });
							if (!bResult)
							{
								sErrMsg = DbConn.ErrMsg;
								return bResult;
							}
							dtIr8Emain.Rows[i]["EMPLOYER_CPF_REF"] = sEmployerCPFRef;

							try
							{

								decimal dclonMCO = 0;

								// CPF figures regenerated for just those periods. EECONTRIBUTE
								// takes their CPFEE, rounded the same way as in the main pass.
								DataTable dtMcoCpf = objPayrollIR.GenerateIRAS(true, item, false, EmpList_MCO, false);

								DataRow[] CPF_EE = dtTable.Select("EMP_NO='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
								if (CPF_EE != null && CPF_EE.Length != 0)
								{
									if (CPF_EE != null && CPF_EE.Length != 0)
									{
										for (int j = 0; j < CPF_EE.Length; j++)
										{
											string sIdType = CPF_EE[j]["ID_TYPE"].ToString().Trim();
											// Each income row of the employee is matched to the
											// regenerated table by EMP_NO.
											if (dtMcoCpf != null && dtMcoCpf.Rows.Count > 0)
											{
												DataRow[] EmpMCO_MCO = dtMcoCpf.Select("EMP_NO='" + SqlText(CPF_EE[j]["EMP_NO"]) + "'");
												if (EmpMCO_MCO.Length != 0)
												{
													dclonMCO = Convert.ToDecimal(EmpMCO_MCO[0]["CPFEE"]);
													if (item.bIsRound)
													{
														if (item.bIsFundRound)
														{
															dclonMCO = CommonAdapter.RoundNumber(dclonMCO, 1);
														}
														else
														{
															dclonMCO = CommonAdapter.RoundNumber(dclonMCO, 0);
														}
													}
													// Casual rows again get the employee amount written
													// to VOLEMPER, this time in the regenerated table.
													if (item.CASUAL_EE_BORN_BY_ER && sIdType != "T")
													{
														EmpMCO_MCO[0]["VOLEMPER"] = dclonMCO;
													}
													CPF_EE[j]["EECONTRIBUTE"] = dclonMCO;

													// An employee whose last period under this company
													// is not the report's to-period loses EREXCESSVOL
													// and VOLEMPEE on the income row, and VOLEMPER in
													// the regenerated table.
													if (item.ToPeriod_MCO != item.sToPeriod)
													{
														CPF_EE[j]["EREXCESSVOL"] = 0;
														CPF_EE[j]["VOLEMPEE"] = 0;
														EmpMCO_MCO[0]["VOLEMPER"] = 0;
													}
												}

											}
											else
											{
												// If GenerateIRAS returned no rows, and the last
												// period differs from the to-period, the dtCPF_CPF
												// row is zeroed (CPFEE, VOLEMPER, VARIANCE_ER)
												// together with the income row's CPF columns.
												DataRow[] EmpMCO_MCO = dtCPF_CPF.Select("EMP_NO='" + SqlText(CPF_EE[j]["EMP_NO"]) + "'");
												if (EmpMCO_MCO.Length != 0)
												{

													if (item.ToPeriod_MCO != item.sToPeriod)
													{
														EmpMCO_MCO[0]["CPFEE"] = 0;
														EmpMCO_MCO[0]["VOLEMPER"] = 0;
														EmpMCO_MCO[0]["VOLEMPER"] = 0;
														EmpMCO_MCO[0]["VARIANCE_ER"] = 0;
														CPF_EE[j]["EREXCESSVOL"] = 0;
														CPF_EE[j]["EECONTRIBUTE"] = 0;
														CPF_EE[j]["VOLEMPEE"] = 0;
													}

												}
											}
										}
									}

								}
								// Commits the CPF edits made to the income rows for this employee.
								dtTable.AcceptChanges();
							}
							catch (Exception ex)
							{
								// An exception while regenerating CPF stops the whole method with
								// the exception text in sErrMsg.
								sErrMsg = ex.ToString();
								return false;
							}
						}
					}
				}
			}
			else
			{
				// Processed mode needs only the employer registration number per company, since
				// the CPF amounts were already settled above.
				if (dtMCO_MCO != null && dtMCO_MCO.Rows.Count > 0)
				{
					for (int i = 0; i < dtIr8Emain.Rows.Count; i++)
					{
						DataRow[] SELECT = dtMCO_MCO.Select("EMP_NO='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
						if (SELECT.Length != 0)
						{
							item.FromPeriod_MCO = SELECT[0]["PERIOD"].ToString();
							item.ToPeriod_MCO = SELECT[SELECT.Length - 1]["PERIOD"].ToString();
							item.EmpNo_MCO = SELECT[0]["EMP_NO"].ToString().Trim();
							item.sCompany_MCO = SELECT[0]["COMPANY"].ToString().Trim();
							DataTable dtSelect = SELECT.CopyToDataTable();
							string EmpList_MCO = "";
							for (int j = 0; j < dtSelect.Rows.Count; j++)
							{
								EmpList_MCO += dtSelect.Rows[j]["PERIOD"].ToString().Trim() + "','";
							}

							if (EmpList_MCO != string.Empty)
								EmpList_MCO = EmpList_MCO.Substring(0, EmpList_MCO.Length - 3);

							string sEmployerCPFRef = string.Empty;

							sSQL = " SELECT RTRIM(REGISTRATIONNUMBER) AS EMPLOYER_CPF_REF\t" +
								  "FROM COMPANIES WHERE COMPANYCODE = " + DbConn.ParamSyntax + "COMPANYMCO";

							bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref sEmployerCPFRef, new Dictionary<string, object> { { DbConn.ParamSyntax + "COMPANYMCO", item.sCompany_MCO ?? "" } });
							if (!bResult)
							{
								sErrMsg = DbConn.ErrMsg;
								return bResult;
							}
							dtIr8Emain.Rows[i]["EMPLOYER_CPF_REF"] = sEmployerCPFRef;
						}
					}
				}
			}

			// Fund section. dtTrans becomes the DataSet table dt_Deduct, holding per employee a
			// FUND code with FUND1 and FUND2 amounts. dt2Donate is reused for employees with two
			// or more fund pay codes.
			dtTrans = new DataTable();
			dt2Donate = new DataTable();
			string sEMPLIST1 = string.Empty;
			string sEMPLIST2 = string.Empty;

			decimal deAmount = 0;
			decimal deAmountExempted = 0;
			string list_employee = string.Empty;
			string list_fund = string.Empty;
			if (item.IsUseProcessedData != "1")
			{
				// Collects the distinct fund pay codes (MOSQ, CDAC, SINDA, EUCF, COMC) each
				// employee had in the period. For employees with more than one, it returns the
				// first two codes in alphabetical order as RFUND_CODE1 and RFUND_CODE2. Only
				// EMP_NO is read from this result below.
				sSQL =
				@" DECLARE @FUNDCONTRIBUE TABLE 
				   ( 
					  EMPCODE VARCHAR (12), 
					  PAYCODE NVARCHAR(12) 
				   ) 
                 INSERT INTO @FUNDCONTRIBUE 
                            (EMPCODE, 
                             PAYCODE) 
                 SELECT DISTINCT EMPCODE, 
                                 PAYCODE 
                 FROM   P_HTRX 
                 WHERE  ( P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ) 
                        AND PAYCODE IN ( 'MOSQ', 'CDAC', 'SINDA', 'EUCF', 'COMC' ) 
                        AND TRANSTYPE = 'ALLOW' 
                        AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD 
                        AND EMPCODE IN ( '" + SqlTextList(item.sEmployeeList) + @"') 
                        AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = " + DbConn.ParamSyntax + "COMPANY" : "") + @"
                 SELECT EMPCODE      AS EMP_NO, 
                        Max(( CASE 
                                WHEN ROWNUMBER = 1 THEN PAYCODE 
                                ELSE '' 
                              END )) AS RFUND_CODE1, 
                        Max(( CASE 
                                WHEN ROWNUMBER = 2 THEN PAYCODE 
                                ELSE '' 
                              END )) AS RFUND_CODE2 
                 FROM   (SELECT EMPCODE, 
                                PAYCODE, 
                                Row_number() 
                                  OVER( 
                                    partition BY EMPCODE 
                                    ORDER BY PAYCODE ASC) AS ROWNUMBER 
                         FROM   @FUNDCONTRIBUE 
                         WHERE  EMPCODE IN (SELECT EMPCODE 
                                            FROM   @FUNDCONTRIBUE 
                                            GROUP  BY EMPCODE 
                                            HAVING Count(*) > 1) 
                         GROUP  BY EMPCODE, 
                                   PAYCODE)AS TBL 
                 GROUP  BY EMPCODE";

				// Loaded as dt_2Donate so the result can be read back from the DataSet.
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_2Donate", param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				// sEMPLIST1 lists these multi-fund employees in the "A','B" form, so they are
				// split off from the single-fund calculation.
				dt2Donate = DbConn.dbDataSet.Tables["dt_2Donate"];
				if (dt2Donate != null && dt2Donate.Rows.Count > 0)
				{
					foreach (DataRow row in dt2Donate.Rows)
					{
						sEMPLIST1 += row["EMP_NO"].ToString().Trim() + "','";
					}
					if (sEMPLIST1 != string.Empty)
						sEMPLIST1 = sEMPLIST1.Substring(0, sEMPLIST1.Length - 3);
				}
				DataTable dtContriFund = new DataTable();
				// Manual MOSQ amounts for the year, flagged ADJUST 'T'. They are applied after
				// both fund calculations and override the calculated FUND1 and FUND2.
				sSQL = "SELECT EMP_NO, CODE2_AMT AS FUND2, CODE1_AMT AS FUND1 " +
					   "FROM CONTR_FUND WHERE CATEGORY = 'MOSQ' AND [YEAR] =" + DbConn.ParamSyntax + "YEAR AND ADJUST = 'T'";
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtContriFund, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				DataTable dtAdjust = new DataTable();
				// Returns no rows, only a table with EMP_NO, FUND, FUND1 and FUND2 columns. It
				// serves as an empty template that collects the calculated fund rows.
				sSQL = @"
                  DECLARE @PERIOD VARCHAR(6); 
                   DECLARE @FINAL TABLE ( 
                       EMP_NO VARCHAR(12), 
                       FUND   VARCHAR(12), 
                       FUND1  DECIMAL(10,2), 
                       FUND2  DECIMAL(10,2) 
                   ); SELECT * FROM  @FINAL";
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct", param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				// The decrypted AMT_EE expression, built once and shared by both per-period fund
				// queries.
				string strAmt = Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt);

				DataTable dtDonate = new DataTable();
				// For single-fund employees (those not in sEMPLIST1), the absolute sum of fund
				// deductions per employee, pay code and period. The LEFT JOIN keeps employees
				// without a fund transaction as rows with a NULL PAYCODE, which the PAYCODE
				// filters below never match.
				sSQL = "SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + strAmt + "))AMT_EE,PERIOD \r\n" +
					   "        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) \r\n" +
					   "        ON \r\n" +
					   "        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE \r\n" +
					   "        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
					   "        AND P_HTRX.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
					   "        AND P_HTRX.TRANSTYPE IN('ALLOW') \r\n" +
					   "        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') \r\n" +
					   "        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
						 (item.IsMcoVersion ? " AND COMPANY = " + DbConn.ParamSyntax + "COMPANY" : "") +
					  @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "') \r\n" +
		"        AND  EMPLOYEE.EMP_NO NOT IN ('" + SqlTextList(sEMPLIST1) + "') \r\n" +
					   "        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD \r\n" +
					   "        ORDER BY PERIOD,P_HTRX.EMPCODE ";

				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtDonate, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				// dtTrans now refers to the DataSet's dt_Deduct, so rows added to it reach the
				// caller.
				dtTrans = DbConn.dbDataSet.Tables["dt_Deduct"];
				if (dtDonate != null && dtDonate.Rows.Count > 0)
				{
					double AMT1 = 0;
					double AMT2 = 0;

					for (int i = 0; i < dtIr8Emain.Rows.Count; i++)
					{
						AMT1 = 0;
						AMT2 = 0;
						// MOSQ amounts are split per period into FUND1 and FUND2 using fixed
						// bands. One band table applies to periods up to 201605 and another to
						// later periods.
						DataRow[] CListData = dtDonate.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='MOSQ'");
						if (CListData.Length != 0)
						{
							double amt = 0;
							string period = string.Empty;
							foreach (DataRow row in CListData)
							{
								amt = Convert.ToDouble(row["AMT_EE"]);
								period = row["PERIOD"].ToString();
								// Up to 201605, FUND2 gets 10.75 for amounts of 16 or more, 8 for
								// 12.5 or more, 3.6 for 5 or more, 2.25 for 3.5 or more, and half
								// the amount below that; FUND1 gets the rest. Example: period
								// 201501 with 10 gives FUND1 6.4 and FUND2 3.6, and 2 gives 1 and
								// 1.
								if (Convert.ToInt32(period) <= 201605)
								{
									if (amt >= 16)
									{
										AMT1 = AMT1 + (amt - 10.75); AMT2 = AMT2 + 10.75;
									}
									else if (amt >= 12.5)
									{
										AMT1 = AMT1 + (amt - 8); AMT2 = AMT2 + 8;
									}
									else if (amt >= 5)
									{
										AMT1 = AMT1 + (amt - 3.6); AMT2 = AMT2 + 3.6;
									}
									else if (amt >= 3.5)
									{
										AMT1 = AMT1 + (amt - 2.25); AMT2 = AMT2 + 2.25;
									}
									else if (amt >= 0)
									{
										AMT1 = AMT1 + (amt - amt / 2); AMT2 = AMT2 + amt / 2;
									}
									else
									{ AMT1 = AMT1 + (amt - 1.75); AMT2 = AMT2 + 1.75; }
								}
								else
								{
									// After 201605 the bands are 26 or more → 17.5, 24 → 16, 22 →
									// 14.5, 19.5 → 13.5, 15 → 11, 6.5 → 5, 4.5 → 3, and any other
									// positive amount → 1.75. Example: period 202401 with 20 gives
									// FUND2 13.5 and FUND1 6.5. An amount of 3 gives FUND2 1.75
									// and FUND1 1.25.
									if (amt >= 26)
									{
										AMT1 = AMT1 + (amt - 17.5); AMT2 = AMT2 + 17.5;
									}
									else if (amt >= 24)
									{
										AMT1 = AMT1 + (amt - 16); AMT2 = AMT2 + 16;
									}
									else if (amt >= 22)
									{
										AMT1 = AMT1 + (amt - 14.5); AMT2 = AMT2 + 14.5;
									}
									else if (amt >= 19.5)
									{
										AMT1 = AMT1 + (amt - 13.5); AMT2 = AMT2 + 13.5;
									}
									else if (amt >= 15)
									{
										AMT1 = AMT1 + (amt - 11); AMT2 = AMT2 + 11;
									}
									else if (amt >= 6.5)
									{
										AMT1 = AMT1 + (amt - 5); AMT2 = AMT2 + 5;
									}
									else if (amt >= 4.5)
									{
										AMT1 = AMT1 + (amt - 3); AMT2 = AMT2 + 3;
									}
									else if (amt > 0)
									{
										AMT1 = AMT1 + (amt - 1.75); AMT2 = AMT2 + 1.75;
									}
									else
									{
										AMT1 = AMT1 + 0; AMT2 = AMT2 + 0;
									}
								}
							}
							DataRow dr = dtTrans.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "MOSQ";
							// Totals over all periods are rounded up with Math.Ceiling when fund
							// rounding is on. For example, FUND1 6.4 becomes 7 and FUND2 3.6
							// becomes 4.
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(AMT1) : AMT1;
							dr["FUND2"] = item.bIsFundRound ? Math.Ceiling(AMT2) : AMT2;
							dtTrans.Rows.Add(dr);
						}

						AMT1 = 0;
						// CDAC, SINDA, EUCF and COMC are not split: FUND1 is the total over all
						// periods and FUND2 is 0. Employees reaching this pass have a single fund
						// pay code.
						CListData = dtDonate.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='CDAC'");
						if (CListData.Length != 0)
						{
							foreach (DataRow row in CListData)
							{
								AMT1 = AMT1 + Convert.ToDouble(row["AMT_EE"]); AMT2 = 0;
							}
							DataRow dr = dtTrans.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "CDAC";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(AMT1) : AMT1;
							dr["FUND2"] = 0;
							dtTrans.Rows.Add(dr);
						}
						AMT1 = 0;
						CListData = dtDonate.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='SINDA'");
						if (CListData.Length != 0)
						{
							foreach (DataRow row in CListData)
							{
								AMT1 = AMT1 + Convert.ToDouble(row["AMT_EE"]); AMT2 = 0;
							}
							DataRow dr = dtTrans.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "SINDA";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(AMT1) : AMT1;
							dr["FUND2"] = 0;
							dtTrans.Rows.Add(dr);
						}

						AMT1 = 0;
						CListData = dtDonate.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='EUCF'");
						if (CListData.Length != 0)
						{
							foreach (DataRow row in CListData)
							{
								AMT1 = AMT1 + Convert.ToDouble(row["AMT_EE"]); AMT2 = 0;
							}
							DataRow dr = dtTrans.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "EUCF";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(AMT1) : AMT1;
							dr["FUND2"] = 0;
							dtTrans.Rows.Add(dr);
						}

						AMT1 = 0;
						CListData = dtDonate.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='COMC'");
						if (CListData.Length != 0)
						{
							foreach (DataRow row in CListData)
							{
								AMT1 = AMT1 + Convert.ToDouble(row["AMT_EE"]); AMT2 = 0;
							}
							DataRow dr = dtTrans.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "COMC";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(AMT1) : AMT1;
							dr["FUND2"] = 0;
							dtTrans.Rows.Add(dr);
						}

					}
				}

				DataTable PayData = new DataTable();
				// Same per-period sums, but only for the multi-fund employees in sEMPLIST1. Their
				// per-fund rows go to a separate table and are combined into one row afterwards.
				sSQL =
	 @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + strAmt + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = " + DbConn.ParamSyntax + "COMPANY" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + SqlTextList(sEMPLIST1) + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref PayData, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				sSQL =
								  @"
                  DECLARE @PERIOD VARCHAR(6); 
                   DECLARE @FINAL TABLE ( 
                       EMP_NO VARCHAR(12), 
                       FUND   VARCHAR(12), 
                       FUND1  DECIMAL(10,2), 
                       FUND2  DECIMAL(10,2) 
                   ); SELECT * FROM  @FINAL";
				// A second empty template, named dt_Deduct_Fund1, that holds each multi-fund
				// employee's per-fund rows before they are combined.
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct_Fund1", param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				dtAdjust = DbConn.dbDataSet.Tables["dt_Deduct_Fund1"];


				// Uses the same band tables as the single-fund pass. Per employee, rows are added
				// in the fixed order MOSQ, CDAC, SINDA, EUCF, COMC, which fixes the order of names
				// in the joined list later.
				if (PayData != null && PayData.Rows.Count > 0)
				{
					double Amt1 = 0;
					double Amt2 = 0;

					for (int i = 0; i < dtIr8Emain.Rows.Count; i++)
					{
						Amt1 = 0;
						Amt2 = 0;
						DataRow[] CListData = PayData.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='MOSQ'");
						if (CListData.Length != 0)
						{
							double amt = 0;
							string period = string.Empty;
							foreach (DataRow row in CListData)
							{
								amt = Convert.ToDouble(row["AMT_EE"]);
								period = row["PERIOD"].ToString();
								if (Convert.ToInt32(period) <= 201605)
								{
									if (amt >= 16)
									{
										Amt1 = Amt1 + (amt - 10.75); Amt2 = Amt2 + 10.75;
									}
									else if (amt >= 12.5)
									{
										Amt1 = Amt1 + (amt - 8); Amt2 = Amt2 + 8;
									}
									else if (amt >= 5)
									{
										Amt1 = Amt1 + (amt - 3.6); Amt2 = Amt2 + 3.6;
									}
									else if (amt >= 3.5)
									{
										Amt1 = Amt1 + (amt - 2.25); Amt2 = Amt2 + 2.25;
									}
									else if (amt >= 0)
									{
										Amt1 = Amt1 + (amt - amt / 2); Amt2 = Amt2 + amt / 2;
									}
									else
									{
										Amt1 = Amt1 + 0; Amt2 = Amt2 + 0;
									}
								}
								else
								{
									if (amt >= 26)
									{
										Amt1 = Amt1 + (amt - 17.5); Amt2 = Amt2 + 17.5;
									}
									else if (amt >= 24)
									{
										Amt1 = Amt1 + (amt - 16); Amt2 = Amt2 + 16;
									}
									else if (amt >= 22)
									{
										Amt1 = Amt1 + (amt - 14.5); Amt2 = Amt2 + 14.5;
									}
									else if (amt >= 19.5)
									{
										Amt1 = Amt1 + (amt - 13.5); Amt2 = Amt2 + 13.5;
									}
									else if (amt >= 15)
									{
										Amt1 = Amt1 + (amt - 11); Amt2 = Amt2 + 11;
									}
									else if (amt >= 6.5)
									{
										Amt1 = Amt1 + (amt - 5); Amt2 = Amt2 + 5;
									}
									else if (amt >= 4.5)
									{
										Amt1 = Amt1 + (amt - 3); Amt2 = Amt2 + 3;
									}
									else if (amt > 0)
									{
										Amt1 = Amt1 + (amt - 1.75); Amt2 = Amt2 + 1.75;
									}
									else
									{
										Amt1 = Amt1 + 0; Amt2 = Amt2 + 0;
									}
								}
							}
							DataRow dr = dtAdjust.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "MOSQ";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(Amt1) : Amt1;
							dr["FUND2"] = item.bIsFundRound ? Math.Ceiling(Amt2) : Amt2;
							dtAdjust.Rows.Add(dr);

						}

						Amt1 = 0;
						CListData = PayData.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='CDAC'");
						if (CListData.Length != 0)
						{

							foreach (DataRow row in CListData)
							{
								Amt1 = Amt1 + Convert.ToDouble(row["AMT_EE"]); Amt2 = 0;
							}
							DataRow dr = dtAdjust.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "CDAC";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(Amt1) : Amt1;
							dr["FUND2"] = 0;
							dtAdjust.Rows.Add(dr);
						}
						Amt1 = 0;
						CListData = PayData.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='SINDA'");
						if (CListData.Length != 0)
						{

							foreach (DataRow row in CListData)
							{
								Amt1 = Amt1 + Convert.ToDouble(row["AMT_EE"]); Amt2 = 0;

							}
							DataRow dr = dtAdjust.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "SINDA";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(Amt1) : Amt1;
							dr["FUND2"] = 0;
							dtAdjust.Rows.Add(dr);
						}
						Amt1 = 0;
						CListData = PayData.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='EUCF'");
						if (CListData.Length != 0)
						{
							foreach (DataRow row in CListData)
							{
								Amt1 = Amt1 + Convert.ToDouble(row["AMT_EE"]); Amt2 = 0;

							}
							DataRow dr = dtAdjust.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "EUCF";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(Amt1) : Amt1;
							dr["FUND2"] = 0;
							dtAdjust.Rows.Add(dr);
						}
						Amt1 = 0;
						CListData = PayData.Select("EMPCODE='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='COMC'");
						if (CListData.Length != 0)
						{
							foreach (DataRow row in CListData)
							{
								Amt1 = Amt1 + Convert.ToDouble(row["AMT_EE"]); Amt2 = 0;
							}
							DataRow dr = dtAdjust.NewRow();
							dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
							dr["FUND"] = "COMC";
							dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(Amt1) : Amt1;
							dr["FUND2"] = 0;
							dtAdjust.Rows.Add(dr);
						}

					}
				}
				// Manual CONTR_FUND amounts replace the calculated MOSQ FUND1 and FUND2 in both
				// tables, on the first matching row of each employee.
				if (dtContriFund != null && dtContriFund.Rows.Count > 0)
				{
					foreach (DataRow row in dtContriFund.Rows)
					{
						if (dtTrans != null && dtTrans.Rows.Count > 0)
						{
							DataRow[] TransData = dtTrans.Select("EMP_NO= '" + SqlText(row["EMP_NO"].ToString().Trim()) + "' AND FUND='MOSQ'");
							if (TransData != null && TransData.Length != 0)
							{
								TransData[0]["FUND1"] = row["FUND1"];
								TransData[0]["FUND2"] = row["FUND2"];
							}
						}
						if (dtAdjust != null && dtAdjust.Rows.Count > 0)
						{
							DataRow[] TransData = dtAdjust.Select("EMP_NO= '" + SqlText(row["EMP_NO"].ToString().Trim()) + "' AND FUND='MOSQ'");
							if (TransData != null && TransData.Length != 0)
							{
								TransData[0]["FUND1"] = row["FUND1"];
								TransData[0]["FUND2"] = row["FUND2"];
							}
						}
					}
					dtTrans.AcceptChanges();
					dtAdjust.AcceptChanges();
				}

				// Each multi-fund employee's dtAdjust rows are summed into one dtTrans row. FUND1
				// and FUND2 are added up, and the fund names are joined with "-" in row order.
				foreach (DataRow drdt2 in dt2Donate.Rows)
				{
					list_employee = ""; list_fund = ""; deAmount = 0; deAmountExempted = 0;
					DataRow[] dtr = null;
					// If dtAdjust has no rows, no combined row is added. Those employees later get
					// a FUND "0" row like any employee without fund data.
					if (dtAdjust != null && dtAdjust.Rows.Count > 0)
					{
						dtr = dtAdjust.Select("EMP_NO='" + SqlText(drdt2["EMP_NO"]) + "'");
						foreach (DataRow row in dtr)
						{
							list_employee = row["EMP_NO"].ToString().Trim();
							// Example: a MOSQ row of 6.5/13.5 and a CDAC row of 3/0 give list_fund
							// "MOSQ-CDAC", FUND1 9.5 and FUND2 13.5.
							list_fund += row["FUND"].ToString().Trim() + "-";
							deAmount += Convert.ToDecimal(row["FUND1"]);
							deAmountExempted += Convert.ToDecimal(row["FUND2"]);
						}
						if (dtTrans != null)
						{
							if (list_fund != string.Empty)
								list_fund = list_fund.Substring(0, list_fund.Length - 1);

							DataRow dr = dtTrans.NewRow();
							dr["EMP_NO"] = list_employee;
							if (list_fund != string.Empty)
							{
								// Two funds map to a two-letter code whatever their order. For
								// example, "MOSQ-CDAC" becomes "CM" and "SINDA-EUCF" becomes "SE".
								switch (list_fund)
								{
									case "CDAC-MOSQ":
									case "MOSQ-CDAC": list_fund = "CM"; break;
									case "CDAC-EUCF":
									case "EUCF-CDAC": list_fund = "CE"; break;
									case "CDAC-SINDA":
									case "SINDA-CDAC": list_fund = "CS"; break;
									case "CDAC-COMC":
									case "COMC-CDAC": list_fund = "CC"; break;
									case "MOSQ-SINDA":
									case "SINDA-MOSQ": list_fund = "MS"; break;
									case "MOSQ-EUCF":
									case "EUCF-MOSQ": list_fund = "ME"; break;
									case "SINDA-EUCF":
									case "EUCF-SINDA": list_fund = "SE"; break;
									case "MOSQ-COMC":
									case "COMC-MOSQ": list_fund = "MC"; break;
									case "SINDA-COMC":
									case "COMC-SINDA": list_fund = "SC"; break;
									case "EUCF-COMC":
									case "COMC-EUCF": list_fund = "EC"; break;
									// Three or more funds map to a digit by the first matching set
									// test; "MOSQ-CDAC-COMC" becomes "1" and "MOSQ-CDAC-EUCF"
									// becomes "7". A list containing several matching sets takes
									// the earliest test. A combination that no test covers, such
									// as "MOSQ-CDAC-SINDA", keeps its hyphen-joined text.
									default:
										if (list_fund.Contains("CDAC") && list_fund.Contains("MOSQ") && list_fund.Contains("COMC"))
										{
											list_fund = "1";
										}
										else if (list_fund.Contains("CDAC") && list_fund.Contains("EUCF") && list_fund.Contains("COMC"))
										{
											list_fund = "2";
										}
										else if (list_fund.Contains("CDAC") && list_fund.Contains("SINDA") && list_fund.Contains("COMC"))
										{
											list_fund = "3";
										}
										else if (list_fund.Contains("MOSQ") && list_fund.Contains("EUCF") && list_fund.Contains("COMC"))
										{
											list_fund = "4";
										}
										else if (list_fund.Contains("MOSQ") && list_fund.Contains("SINDA") && list_fund.Contains("COMC"))
										{
											list_fund = "5";
										}
										else if (list_fund.Contains("EUCF") && list_fund.Contains("SINDA") && list_fund.Contains("COMC"))
										{
											list_fund = "6";
										}
										else if (list_fund.Contains("MOSQ") && list_fund.Contains("CDAC") && list_fund.Contains("EUCF"))
										{
											list_fund = "7";
										}
										break;
								}
							}
							dr["FUND"] = list_fund;
							dr["FUND1"] = deAmount;
							dr["FUND2"] = deAmountExempted;
							dtTrans.Rows.Add(dr);
						}

					}
				}

			}

			DataRow[] drFund = null;
			// Processed mode reads the stored fund rows from IRFUND2022 into dt_Deduct instead.
			if (item.IsUseProcessedData == "1")
			{
				sSQL =
			   $@"SELECT * FROM IRFUND2022 
				   WHERE IRYEAR={DbConn.ParamSyntax}YEAR
							 AND EMP_NO IN ( '{SqlTextList(item.sEmployeeList)}') AND COMPANYCODE ={DbConn.ParamSyntax}COMPANY";
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct", param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				dtTrans = DbConn.dbDataSet.Tables["dt_Deduct"];
				foreach (DataRow dr in dtTrans.Rows)
				{
					// The same ceiling rounding is applied to the stored amounts; Math.Ceiling
					// turns 6.01 into 7.
					dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(dr["FUND1"])) : dr["FUND1"];
					dr["FUND2"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(dr["FUND2"])) : dr["FUND2"];
				}
			}
			// Copies fund amounts onto each income row and folds OTHER_FUND into FUND1. FUND1 and
			// FUND2 start at 0 and then take the first dt_Deduct row for the employee.
			foreach (DataRow row in dtTable.Rows)
			{
				// OTHER_FUND comes from the income query and is read as 0 when blank.
				decimal convert = row["OTHER_FUND"].ToString() == string.Empty ? 0 : Convert.ToDecimal(row["OTHER_FUND"]);
				row["FUND1"] = 0;
				row["FUND2"] = 0;
				// An employee with a non-zero OTHER_FUND but no fund row gets a blank row (FUND
				// "", amounts 0). A negative OTHER_FUND only creates this row and adds nothing.
				if (convert != 0)
				{
					drFund = dtTrans.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (drFund == null || drFund.Length == 0)
					{
						DataRow drIrFund = dtTrans.NewRow();
						drIrFund["EMP_NO"] = row["EMP_NO"].ToString().Trim();
						drIrFund["FUND"] = "";
						drIrFund["FUND1"] = 0;
						drIrFund["FUND2"] = 0;
						dtTrans.Rows.Add(drIrFund);
					}
				}
				if (dtTrans != null && dtTrans.Rows.Count > 0)
				{
					drFund = dtTrans.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString()) + "'");
					if (drFund != null && drFund.Length != 0)
					{
						row["FUND1"] = drFund[0]["FUND1"];
						row["FUND2"] = drFund[0]["FUND2"];
					}


					// A positive OTHER_FUND is added to FUND1 on both the income row and the fund
					// row. The code is then extended: two-letter codes gain "O" ("CM" → "CMO"),
					// single funds get a three-letter form ("MOSQ" → "MOO"), and digits are
					// doubled ("1" → "11"). A blank or unknown code becomes "OTHER". Example: MOSQ
					// 6.5 plus OTHER_FUND 5 gives FUND1 11.5 with code "MOO".
					if (convert > 0 && drFund != null && drFund.Length != 0)
					{
						list_fund = drFund[0]["FUND"].ToString().Trim().ToUpper();
						row["FUND1"] = Convert.ToDecimal(row["FUND1"]) + convert;
						drFund[0]["FUND1"] = row["FUND1"];
						if (list_fund != string.Empty)
						{
							switch (list_fund)
							{
								case "CM": list_fund = "CMO"; break;
								case "CE": list_fund = "CEO"; break;
								case "CS": list_fund = "CSO"; break;
								case "CC": list_fund = "CCO"; break;
								case "MS": list_fund = "MSO"; break;
								case "ME": list_fund = "MEO"; break;
								case "SE": list_fund = "SEO"; break;
								case "MC": list_fund = "MCO"; break;
								case "SC": list_fund = "SCO"; break;
								case "EC": list_fund = "ECO"; break;
								case "MOSQ": list_fund = "MOO"; break;
								case "COMC": list_fund = "COO"; break;
								case "SINDA": list_fund = "SIO"; break;
								case "CDAC": list_fund = "CDO"; break;
								case "EUCF": list_fund = "EUO"; break;
								case "1": list_fund = "11"; break;
								case "2": list_fund = "22"; break;
								case "3": list_fund = "33"; break;
								case "4": list_fund = "44"; break;
								case "5": list_fund = "55"; break;
								case "6": list_fund = "66"; break;
								case "7": list_fund = "77"; break;
								default: list_fund = "OTHER"; break;
							}
						}
						else
						{
							list_fund = "OTHER";
						}
						drFund[0]["FUND"] = list_fund;
					}
				}
			}


			// Every main employee without a fund row gets one with FUND "0" and zero amounts, so
			// each employee in dt_IR8E_MAIN has a dt_Deduct entry.
			for (int i = 0; i < dtIr8Emain.Rows.Count; i++)
			{
				if (dtTrans.Select("EMP_NO='" + SqlText(dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim()) + "'").Length == 0)
				{
					DataRow dr = dtTrans.NewRow();
					dr["EMP_NO"] = dtIr8Emain.Rows[i]["EMP_NO"].ToString().Trim();
					dr["FUND"] = "0";
					dr["FUND1"] = 0;
					dr["FUND2"] = 0;
					dtTrans.Rows.Add(dr);
				}
			}

			// Adjusted employees take their fund amounts from IR8A_ADJ, where FUND1 comes from
			// FUNDAMT and FUND2 from MOSQ.
			if (dtTemp != null && dtTemp.Rows.Count > 0)
			{
				foreach (DataRow row in dtTemp.Rows)
				{
					if (dtTrans != null && dtTrans.Rows.Count > 0)
					{
						drFund = dtTrans.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString()) + "'");
						if (drFund != null && drFund.Length != 0)
						{
							// With fund rounding the IR8A_ADJ value is rounded up, so 12.2 becomes
							// 13; otherwise it is copied as it is.
							drFund[0]["FUND1"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(row["FUND1"])) : row["FUND1"];
							drFund[0]["FUND2"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(row["FUND2"])) : row["FUND2"];

							if (row["FUND1"].ToString().Trim() == "")
								row["FUND1"] = 0;
							// An adjusted employee still coded "0" (no fund) but with a positive
							// FUND1 is recoded "-1".
							if (Convert.ToDouble(row["FUND1"]) > 0 && drFund[0]["FUND"].ToString().Trim() == "0")
								drFund[0]["FUND"] = "-1";
						}
					}
				}
			}

			// Reloads the IRDX8A descriptive fields (approvals, income-tax flags, remarks,
			// retrenchment and overseas posting) for the employees in sEMPLIST. It uses REC_ID '1'
			// and the revision filter, and fills the blank placeholders of dtTemp.
			sSQL =
			  "SELECT EMP_NO,\r\n" +
							  " CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''\r\n" +
							  " THEN (SELECT  TOP 1 DIRECTOR_APPROVAL FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)\r\n" +
							  " ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,\r\n" +
							  " (SELECT  TOP 1 [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB)[BONUS_APPROVAL],";
			// The income-tax column is named to match the placeholder chosen for dtTemp: the raw
			// INCOME_TAX_TAX for e-submission, and the YES/NO INCOME_TAX otherwise.
			if (item.IsESubmission)
			{
				sSQL +=
				   "\r\n ISNULL(I.INCOME_TAX,'')INCOME_TAX_TAX,\r\n" +
				   " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB) = 'T' THEN 'F' ELSE 'N' END [25_PARA],";
			}
			else
			{
				sSQL += "\r\n CASE WHEN ISNULL(I.INCOME_TAX,'')= '' \r\n" +
					" THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB) \r\n" +
					" WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES' \r\n" +
					" WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX, ";
			}

			sSQL +=
			  "\r\n CASE WHEN ISNULL(I.INCOME_TAX,'')='P'\r\n" +
					  " THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, \r\n" +
					  " CASE WHEN ISNULL(INCOME_TAX,'') ='H'\r\n" +
					  " THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,\r\n" +
					  " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND CO_REG = " + DbConn.ParamSyntax + "RCB) = 'T' \r\n" +
					  " THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,\r\n" +
					  " I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,\r\n" +
					  " I.DETAIL_SHARE,\r\n" +
					  " I.TAX_REMARK,\r\n" +
					  " ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,\r\n" +
					  " I.RETRENCH_APPR_DATE,I.ID_NOS,EXEMPT_IND,I.ACCRUED_2,I.ACCRUED_1,\r\n" +
					  " CASE ISNULL(I.OVERSEAPOSTING,'') \r\n" +
						" WHEN  '' THEN 'NA' \r\n" +
						" WHEN 'F'  THEN 'Full Year' \r\n" +
						" WHEN 'P' THEN 'Part of the Year' \r\n" +
						" END OVERSEAPOSTING\r\n" +
		" FROM EMPLOYEE\r\n" +
		" LEFT JOIN (SELECT *\r\n" +
		" FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR " +
		" AND IRDX8A.REC_ID = '1' " +
		"  AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")I" +
		" ON EMPLOYEE.EMP_NO = I.EMPCODE\r\n" +
		" WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + SqlTextList(sEMPLIST) + "')\r\n" +
		" ORDER BY EMP_NO";
			DataTable dtAdjustInfo = new DataTable();
			bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtAdjustInfo, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			// Copies fields from the first dtAdjustInfo row of each adjusted employee onto dtTemp.
			// That query is built from the same sEMPLIST.
			if (dtTemp != null && dtTemp.Rows.Count > 0)
			{
				for (int i = 0; i < dtTemp.Rows.Count; i++)
				{
					DataRow[] EMPA = dtAdjustInfo.Select("EMP_NO='" + SqlText(dtTemp.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
					if (EMPA != null)
					{
						// Only approvals, tax flags, remarks and descriptive fields are copied;
						// the amounts stay as loaded from IR8A_ADJ.
						dtTemp.Rows[i]["DIRECTOR_APPROVAL"] = EMPA[0]["DIRECTOR_APPROVAL"];
						dtTemp.Rows[i]["BONUS_APPROVAL"] = EMPA[0]["BONUS_APPROVAL"];
						if (item.IsESubmission)
						{
							dtTemp.Rows[i]["INCOME_TAX_TAX"] = EMPA[0]["INCOME_TAX_TAX"];
						}
						else
						{
							dtTemp.Rows[i]["INCOME_TAX"] = EMPA[0]["INCOME_TAX"];
						}
						dtTemp.Rows[i]["INC_BORNE_ER"] = EMPA[0]["INC_BORNE_ER"];
						dtTemp.Rows[i]["INC_BORNE_EE"] = EMPA[0]["INC_BORNE_EE"];
						dtTemp.Rows[i]["OVERSEA_FROM"] = EMPA[0]["OVERSEA_FROM"];
						dtTemp.Rows[i]["LUMPSUM_DESC1"] = EMPA[0]["LUMPSUM_DESC1"];
						dtTemp.Rows[i]["LUMPSUM_DESC2"] = EMPA[0]["LUMPSUM_DESC2"];
						dtTemp.Rows[i]["FUND_DESC"] = EMPA[0]["FUND_DESC"];
						dtTemp.Rows[i]["REMARK"] = EMPA[0]["REMARK"];
						dtTemp.Rows[i]["DETAIL_SHARE"] = EMPA[0]["DETAIL_SHARE"];
						dtTemp.Rows[i]["TAX_REMARK"] = EMPA[0]["TAX_REMARK"];
						dtTemp.Rows[i]["RETRENCH_APPROVED"] = EMPA[0]["RETRENCH_APPROVED"];
						dtTemp.Rows[i]["RETRENCH_APPR_DATE"] = EMPA[0]["RETRENCH_APPR_DATE"];
						dtTemp.Rows[i]["ID_NOS"] = EMPA[0]["ID_NOS"];
						dtTemp.Rows[i]["EXEMPT_IND"] = EMPA[0]["EXEMPT_IND"];
						dtTemp.Rows[i]["IS_MANDATORY"] = EMPA[0]["IS_MANDATORY"];
						dtTemp.Rows[i]["IS_CHARGED"] = EMPA[0]["IS_CHARGED"];
						dtTemp.Rows[i]["ACCRUED_1"] = EMPA[0]["ACCRUED_1"];
						dtTemp.Rows[i]["ACCRUED_2"] = EMPA[0]["ACCRUED_2"];
						dtTemp.Rows[i]["OVERSEAPOSTING"] = EMPA[0]["OVERSEAPOSTING"];
					}

				}
			}


			// Merge adds dtTemp's rows, and any columns dtTable lacks, to the income table. The
			// income query excluded these employees, so their figures come only from IR8A_ADJ.
			if (dtTemp != null && dtTemp.Rows.Count > 0)
			{
				dtTable.Merge(dtTemp);
			}
			// Sorts only the DefaultView for consumers bound to it; dtTable.Rows keeps its own
			// order.
			dtTable.DefaultView.Sort = "EMP_NO";

			// E-submission takes the bonus approval date from IRDX8A instead. A blank value is
			// written as the date 9999-12-31 rather than left null.
			if (item.IsESubmission)
			{
				sSQL =
				"SELECT RTRIM(EMPCODE)EMP_NO, [1998_BONUS_DECLARED] BONUS_APPROVAL FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR\r\n" +
				" AND EMPCODE IN ('" + SqlTextList(item.sEmployeeList) + "') AND REC_ID = '1' AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "\r\n" +
				" AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY";

				DataTable dtBonus = new DataTable();
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtBonus, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				if (dtBonus != null && dtBonus.Rows.Count > 0)
				{
					for (int i = 0; i < dtBonus.Rows.Count; i++)
					{
						DataRow[] Ir8dRow = dtTable.Select("EMP_NO='" + SqlText(dtBonus.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
						if (Ir8dRow != null && Ir8dRow.Length != 0)
						{
							if (dtBonus.Rows[i]["BONUS_APPROVAL"].ToString() == string.Empty)
								Ir8dRow[0]["BONUS_APPROVAL"] = Convert.ToDateTime("9999-12-31");
							else
								Ir8dRow[0]["BONUS_APPROVAL"] = dtBonus.Rows[i]["BONUS_APPROVAL"];
						}
					}
					dtTable.AcceptChanges();
				}
			}
			string sBatchIndicator = item.sBatchIndicator;
			int iRevision = item.iRevision;

			// Optionally recalculates resident values against dt_IR8E_MAIN. This runs before the
			// benefit query below reads IRDX8A.
			if (item.bAutoComputeResidentValue)
			{
				bResult = GetResidentValue(DbConn, bWithTrans, DbConn.dbDataSet.Tables["dt_IR8E_MAIN"], item.sYear, item.sEmployeeList, sEMPLIST, sBatchIndicator, true, item.sCompanyCode, iRevision);
			}
			// Benefit-in-kind totals per employee, summed over all IRDX8A rows of the year, batch
			// and company, with adjusted employees excluded. Each component appears twice: wrapped
			// in GetRoundNumber, and raw under a short alias (RV, HA1, HA2, ...). Only the raw
			// aliases feed the AG total below.
			sSQL =
					   "SELECT EMPLOYEE.EMP_NO,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(RESIDENCE_VALUE),0)RESIDENCE_VALUE, ISNULL(RESIDENCE_VALUE,0)RV,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, ISNULL(HOTEL_ACCOMMODATION,0)HA1,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(HOTEL_AMT),0)HOTEL_AMT,ISNULL(HOTEL_AMT,0)HA2, \r\n" +
					   " ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, \r\n" +
					   " ISNULL(ACCRUED_2,0)ACCRUED_2, \r\n" +
					   " ISNULL(DIRECTOR_FEE,0)DIRECTOR_FEE, \r\n" +
					   " ISNULL(OTHER_CPFER,0)OTHER_CPFER, \r\n" +
					   " ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(COST_OF_HOME),0)COST_OF_HOME,ISNULL(COST_OF_HOME,0)COH, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(INTEREST_PAYMENT),0)INTEREST_PAYMENT,ISNULL(INTEREST_PAYMENT,0)IP, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(LIFE_INSURANCE),0)LIFE_INSURANCE,ISNULL(LIFE_INSURANCE,0)LI, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(FREE_HOLIDAY),0)FREE_HOLIDAY,ISNULL(FREE_HOLIDAY,0)FH, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE,ISNULL(EDUCATIOANL_EXPENSE,0)EE, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD,ISNULL(NON_MONETORY_AWARD,0)NMA, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(CLUD_FEE),0)CLUD_FEE, ISNULL(CLUD_FEE,0)FG,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(ASSET_GAIN),0)ASSET_GAIN,ISNULL(ASSET_GAIN,0)ASG, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(VEHICLE_COST),0)VEHICLE_COST, ISNULL(VEHICLE_COST,0)VS,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(CAR_BENEFIT1),0)CAR_BENEFIT1, ISNULL(CAR_BENEFIT1,0)CB,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(OTHER_BENEFIT1),0)OTHER_BENEFIT1, ISNULL(OTHER_BENEFIT1,0)OB,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(PUBLICUTILITIES),0)PUBLICUTILITIES,ISNULL(PUBLICUTILITIES,0)PUB,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(TEL),0)TEL, ISNULL(TEL,0)T,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(PAGER),0)PAGER, ISNULL(PAGER,0)P,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(SUITCASE),0)SUITCASE, ISNULL(SUITCASE,0)S,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(GOLFBAG),0)GOLFBAG,ISNULL(GOLFBAG,0)G, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(CAMERA),0)CAMERA,ISNULL(CAMERA,0)C, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(SERVANT),0)SERVANT,ISNULL(SERVANT,0)ST, \r\n" +
					   " ISNULL(" + GetRoundNumber + "(DRIVER),0)DRIVER, ISNULL(DRIVER,0)D,\r\n" +
					   " ISNULL(" + GetRoundNumber + "(UPKEEP),0)UPKEEP,ISNULL(UPKEEP,0)U, ISNULL(0,0)AG\r\n" +
					   " FROM EMPLOYEE  \r\n" +
					   " LEFT JOIN (SELECT SUM(RESIDENCE_VALUE)RESIDENCE_VALUE,\r\n" +
					   " SUM(HOTEL_ACCOMMODATION)HOTEL_ACCOMMODATION,\r\n" +
					   " SUM(HOTEL_AMT)HOTEL_AMT,\r\n" +
					   " SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER,\r\n" +
					   " SUM(ACCRUED_2)ACCRUED_2,\r\n" +
					   " SUM(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ")DIRECTOR_FEE,\r\n" +
					   " SUM(OTHER_CPFER)OTHER_CPFER,\r\n" +
					   " SUM(OTHER_CPFEE)OTHER_CPFEE,\r\n" +
					   " SUM(COST_OF_HOME)COST_OF_HOME,\r\n" +
					   " SUM(INTEREST_PAYMENT)INTEREST_PAYMENT,\r\n" +
					   " SUM(LIFE_INSURANCE)LIFE_INSURANCE,\r\n" +
					   " SUM(FREE_HOLIDAY)FREE_HOLIDAY,\r\n" +
					   " SUM(EDUCATIOANL_EXPENSE)EDUCATIOANL_EXPENSE,\r\n" +
					   " SUM(NON_MONETORY_AWARD)NON_MONETORY_AWARD,\r\n" +
					   " SUM(CLUD_FEE)CLUD_FEE,\r\n" +
					   " SUM(ASSET_GAIN)ASSET_GAIN,\r\n" +
					   " SUM(VEHICLE_COST)VEHICLE_COST,\r\n" +
					   " SUM(CAR_BENEFIT1)CAR_BENEFIT1,\r\n" +
					   " SUM(OTHER_BENEFIT1)OTHER_BENEFIT1,\r\n" +
					   " SUM(PUBLICUTILITIES)PUBLICUTILITIES,\r\n" +
					   " SUM(TEL)TEL,\r\n" +
					   " SUM(PAGER)PAGER,\r\n" +
					   " SUM(SUITCASE)SUITCASE,\r\n" +
					   " SUM(GOLFBAG)GOLFBAG,\r\n" +
					   " SUM(CAMERA)CAMERA,\r\n" +
					   " SUM(SERVANT)SERVANT,\r\n" +
					   " SUM(DRIVER)DRIVER,\r\n" +
					   " SUM(UPKEEP)UPKEEP,\r\n" +
					   " EMPCODE EMP_NO FROM IRDX8A WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR "
					   + " AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY"
					   + " GROUP BY EMPCODE)I \r\n ON EMPLOYEE.EMP_NO = I.EMP_NO \r\n"
					   + " WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "') AND EMPLOYEE.EMP_NO NOT IN ('" + SqlTextList(sEMPLIST) + "')";

			DataTable dtTranEntertainOthersmile = new DataTable();
			bResult = DbConn.FillTable(sSQL, true, ref dtTranEntertainOthersmile, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			// Employees that have any IRDX8A record for the batch. They are exempt from the
			// zero-total removal later, and the table is registered in the DataSet as
			// "dtAppendix".
			sSQL = "SELECT EMPCODE EMP_NO FROM IRDX8A,EMPLOYEE WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR " +
				   " AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND IRDX8A.COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY\r\n" +
				   " AND EMPLOYEE.EMP_NO = IRDX8A.EMPCODE AND EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "')";

			DataTable dtAppendix1 = new DataTable("dtAppendix");
			bResult = DbConn.FillTable(sSQL, true, ref dtAppendix1, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			DbConn.dbDataSet.Tables.Add(dtAppendix1);

			// dtValueInKind holds one AG total per employee, built from the raw benefit aliases.
			DataTable dtValueInKind = new DataTable("dt_ValueInKind");
			DataColumn dc1 = new DataColumn("EMP_NO", typeof(string));
			DataColumn dc2 = new DataColumn("AG", typeof(double));
			DataColumn dc3 = new DataColumn("TOTAL_D", typeof(double));
			dtValueInKind.Columns.Add(dc1);
			dtValueInKind.Columns.Add(dc2);
			dtValueInKind.Columns.Add(dc3);
			double d = 0;
			double e = 0;

			if (dtTranEntertainOthersmile != null && dtTranEntertainOthersmile.Rows.Count > 0)
			{
				for (int i = 0; i < dtTranEntertainOthersmile.Rows.Count; i++)
				{
					d = 0;
					e = 0;
					DataRow[] dr = dtTranEntertainOthersmile.Select("EMP_NO='" + SqlText(dtTranEntertainOthersmile.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
					if (dr.Length != 0)
					{
						// AG is the sum of all raw components, except that HA2 (HOTEL_AMT) is
						// subtracted. For example, RV 1200, HA1 300 and HA2 100 with nothing else
						// give 1400. Employees without IRDX8A data get zeros through ISNULL.
						e = Convert.ToDouble(dr[0]["RV"]) + Convert.ToDouble(dr[0]["HA1"]) - Convert.ToDouble(dr[0]["HA2"]) + Convert.ToDouble(dr[0]["COH"]) + Convert.ToDouble(dr[0]["IP"]) +
						Convert.ToDouble(dr[0]["LI"]) + Convert.ToDouble(dr[0]["FH"]) +
						Convert.ToDouble(dr[0]["EE"]) + Convert.ToDouble(dr[0]["NMA"]) + Convert.ToDouble(dr[0]["FG"]) + Convert.ToDouble(dr[0]["ASG"]) + Convert.ToDouble(dr[0]["VS"]) +
						Convert.ToDouble(dr[0]["CB"]) +
						Convert.ToDouble(dr[0]["OB"]) + Convert.ToDouble(dr[0]["PUB"]) + Convert.ToDouble(dr[0]["T"]) + Convert.ToDouble(dr[0]["P"]) + Convert.ToDouble(dr[0]["S"]) + Convert.ToDouble(dr[0]["G"]) + Convert.ToDouble(dr[0]["C"]) +
						Convert.ToDouble(dr[0]["ST"]) + Convert.ToDouble(dr[0]["D"]) + Convert.ToDouble(dr[0]["U"]);
					}

					DataRow dr1 = dtValueInKind.NewRow();
					dr1["AG"] = e;
					dr1["EMP_NO"] = dtTranEntertainOthersmile.Rows[i]["EMP_NO"].ToString();
					dtValueInKind.Rows.Add(dr1);
				}
			}

			// The variable is reused. For amendment batch "A" it then holds the additional-record
			// amendment data; otherwise it is an empty table.
			dtTranEntertainOthersmile = new DataTable();

			if (sBatchIndicator == "A")
			{
				dtTranEntertainOthersmile = GetAdditionalRecordAmendment(DbConn, item, sBatchIndicator, iRevision);
			}

			// Medical benefit amounts per employee, used below to set AG.
			DataTable dtMedicalBenefits = GetMedicalBenefit(DbConn, GetMedicalAmount(DbConn, bWithTrans, item), dtMCO_MCO, dtIr8Emain, true, item, false, Common);

			string[] zeroDefaultColumns = new[]
			{
				"PROFIT", "EE_INT", "BENEFIT_IN_KIND", "OTHERS_AMT", "EX_GRATIA_AMT", "COMPENSATION_AMT", "NOTICEPAY_AMT", "GRATUITY_AMT",
				"OTHERAMT", "ENTERAMT", "TRANSAMT", "PENSIONAMT", "COMMISSIONAMT", "DIRECTORFEE", "BONUS", "GROSSWAGE", "LIPD",
				"REMISSION_AMT", "EXEMPT_AMT", "EXEMPT_INCOME", "ACCRUED_1", "ACCRUED_2", "FUND_PAID_EMPLOYER", "EECONTRIBUTE",
				"FUND1", "FUND2", "OTHER_CPFEE", "OTHER_CPFER", "VARIANCE_ER", "OVERSEA_CONT_EE", "EREXCESSVOL", "AG", "TOTAL_D", "ROUND_TOTAL"
			};
			foreach (DataRow row in dtTable.Rows)
			{
				foreach (string column in zeroDefaultColumns)
				{
					if (row[column] == null || row[column].ToString() == string.Empty)
						row[column] = 0;
				}
			}

			// item.Sb collects the notice returned as ZerorizeList. AdjustEmpList records whether
			// any line was added after the header.
			bool AdjustEmpList = false;
			item.Sb = new StringBuilder();
			item.Sb.Append("Following employee(s) has negative amount that was auto adjusted to Gross Salary in IR8A.");
			item.Sb.Append("\r\n-----------------------------------------------------------------------------------------\r\n");
			// Header widths 19, 57 and 14 set the layout of the notice; the detail lines below use
			// their own padding.
			item.Sb.Append("\r\n" + "Employee No".PadRight(19, ' ') + "Employee Name".PadRight(57, ' ') + "Amount".PadRight(14, ' ') + "Tax Line");

			foreach (DataRow row in dtTable.Rows)
			{
				// A blank INCOME_TAX takes the year setting held in INCOME_TAX_PARA.
				if (string.IsNullOrEmpty(row["INCOME_TAX"].ToString()))
				{
					row["INCOME_TAX"] = row["INCOME_TAX_PARA"];
				}
				// A positive DIRECTOR_FEE recorded in IRDX8A replaces the payroll director-fee
				// sum.
				if (row["DIRECTOR_FEE_IRDX8A"].ToString() != string.Empty && Convert.ToDouble(row["DIRECTOR_FEE_IRDX8A"]) > 0)
				{
					row["DIRECTORFEE"] = row["DIRECTOR_FEE_IRDX8A"];
				}
				if (string.IsNullOrEmpty(row["BENEFIT_IN_KIND"].ToString()))
				{
					row["BENEFIT_IN_KIND"] = 0;
				}
				// AG becomes the value-in-kind total plus BENEFIT_IN_KIND. When a medical benefit
				// row exists, AG is then set to the medical BENEFIT_IN_KIND plus the row's
				// BENEFIT_IN_KIND, and this later assignment is the one kept.
				if (dtValueInKind != null && dtValueInKind.Rows.Count > 0)
				{
					DataRow[] valueInKind = dtValueInKind.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString()) + "'");
					if (valueInKind.Length != 0)
					{
						row["AG"] = Convert.ToDouble(valueInKind[0]["AG"]) + Convert.ToDouble(row["BENEFIT_IN_KIND"]);
					}
				}
				if (dtMedicalBenefits != null && dtMedicalBenefits.Rows.Count > 0)
				{
					DataRow[] medical = dtMedicalBenefits.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString()) + "'");
					if (medical.Length != 0)
					{
						row["AG"] = Convert.ToDouble(medical[0]["BENEFIT_IN_KIND"]) + Convert.ToDouble(row["BENEFIT_IN_KIND"]);
					}
				}
				// Outside amendment batches, the employer refund reduces a positive EREXCESSVOL
				// and otherwise replaces it. For example, 500 with a refund of 80 gives 420, while
				// 0 with a refund of 80 gives 80.
				if (dtRefund != null && dtRefund.Rows.Count > 0)
				{
					DataRow[] refund = dtRefund.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (refund.Length != 0 && item.sBatchIndicator != "A")
					{
						if (Convert.ToDouble(row["EREXCESSVOL"]) > 0)
							row["EREXCESSVOL"] = Convert.ToDouble(row["EREXCESSVOL"]) - Convert.ToDouble(refund[0]["ER_REFUND"]);
						else
							row["EREXCESSVOL"] = refund[0]["ER_REFUND"];
					}
				}
				// Adjusted employees keep the EREXCESSVOL from IR8A_ADJ, which overrides the
				// refund result.
				if (dtTemp != null && dtTemp.Rows.Count > 0)
				{
					DataRow[] adjustment = dtTemp.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (adjustment != null && adjustment.Length != 0)
					{
						row["EREXCESSVOL"] = adjustment[0]["EREXCESSVOL"];
					}
				}
				// Amendment batches take ACCRUED_1, ACCRUED_2, REMARK, FUND_PAID_EMPLOYER and
				// EXEMPT_INCOME from the amendment record, reading a blank exempt income as 0.
				if (sBatchIndicator == "A" && dtTranEntertainOthersmile != null && dtTranEntertainOthersmile.Rows.Count > 0)
				{
					DataRow[] amendment = dtTranEntertainOthersmile.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (amendment.Length != 0)
					{
						if (row["EXEMPT_INCOME"].ToString() == string.Empty) row["EXEMPT_INCOME"] = 0;
						if (amendment[0]["EXEMPT_INCOME"].ToString() == string.Empty) amendment[0]["EXEMPT_INCOME"] = 0;
						row["ACCRUED_2"] = amendment[0]["ACCRUED_2"];
						row["ACCRUED_1"] = amendment[0]["ACCRUED_1"];
						row["REMARK"] = amendment[0]["REMARK"];
						row["FUND_PAID_EMPLOYER"] = amendment[0]["FUND_PAID_EMPLOYER"];
						row["EXEMPT_INCOME"] = Convert.ToDouble(amendment[0]["EXEMPT_INCOME"]);
					}
				}
			}

			// Employee merges run after every per-employee table exists, so each table can drop
			// the merged-away employee.
			if (dtMerge != null && dtMerge.Rows.Count > 0)
			{
				foreach (DataRow merge in dtMerge.Rows)
				{
					DataRow[] mergeFrom = null;
					DataRow[] mergeTo = null;
					// A merge row whose EMP_NO is blank only carries a hired date, which is
					// written onto EMP_NO2's main row.
					if (merge["EMP_NO"].ToString().Trim() == string.Empty && merge["EMP_NO2"].ToString().Trim() != string.Empty)
					{
						mergeFrom = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
						if (mergeFrom.Length != 0)
						{
							mergeFrom[0]["HIRED_DATE"] = merge["HIRED_DATE"];
						}
					}
					else
					{
						// Otherwise, EMP_NO2's income rows are passed with EMP_NO's rows to
						// SumDataRowGross when both exist, and EMP_NO2's income rows are then
						// removed.
						mergeFrom = dtTable.Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
						if (mergeFrom.Length != 0)
						{
							mergeTo = dtTable.Select("EMP_NO='" + SqlText(merge["EMP_NO"].ToString().Trim()) + "'");
							if (mergeTo.Length != 0)
							{
								SumDataRowGross(mergeFrom, mergeTo);
							}
							RemoveDataRow(dtTable, mergeFrom);
						}

						// EMP_NO2 is also removed from the main, refund, CPF, value-in-kind and
						// multi-fund tables, so it no longer appears anywhere in the report data.
						mergeFrom = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
						if (mergeFrom.Length != 0)
						{
							RemoveDataRow(DbConn.dbDataSet.Tables["dt_IR8E_MAIN"], mergeFrom);
						}

						mergeFrom = dtRefund.Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
						if (mergeFrom.Length != 0)
						{
							RemoveDataRow(dtRefund, mergeFrom);
						}

						mergeFrom = dtCPF_CPF.Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
						if (mergeFrom.Length != 0)
						{
							RemoveDataRow(dtCPF_CPF, mergeFrom);
						}

						if (dtValueInKind != null && dtValueInKind.Rows.Count > 0)
						{
							mergeFrom = dtValueInKind.Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
							if (mergeFrom.Length != 0)
							{
								RemoveDataRow(dtValueInKind, mergeFrom);
							}
						}

						if (dt2Donate != null && dt2Donate.Rows.Count > 0)
						{
							mergeFrom = dt2Donate.Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
							if (mergeFrom.Length != 0)
							{
								RemoveDataRow(dt2Donate, mergeFrom);
							}
						}

						// Fund rows are passed to SumDataDeduction before EMP_NO2's row is removed
						// from dt_Deduct.
						mergeFrom = DbConn.dbDataSet.Tables["dt_Deduct"].Select("EMP_NO='" + SqlText(merge["EMP_NO2"].ToString().Trim()) + "'");
						if (mergeFrom.Length != 0)
						{
							mergeTo = DbConn.dbDataSet.Tables["dt_Deduct"].Select("EMP_NO='" + SqlText(merge["EMP_NO"].ToString().Trim()) + "'");
							if (mergeTo.Length != 0)
							{
								SumDataDeduction(mergeFrom, mergeTo);
							}
							RemoveDataRow(DbConn.dbDataSet.Tables["dt_Deduct"], mergeFrom);
						}
					}
				}
			}

			// Repeats the blank-to-0 pass, since the refund, adjustment, amendment and merge steps
			// can bring in blank values. The rest of this loop applies the final per-row rules.
			foreach (DataRow row in dtTable.Rows)
			{
				if (row["PROFIT"] == null || row["PROFIT"].ToString() == string.Empty)
					row["PROFIT"] = 0;

				if (row["EE_INT"] == null || row["EE_INT"].ToString() == string.Empty)
					row["EE_INT"] = 0;

				if (row["BENEFIT_IN_KIND"] == null || row["BENEFIT_IN_KIND"].ToString() == string.Empty)
				{
					row["BENEFIT_IN_KIND"] = 0;
				}
				if (row["OTHERS_AMT"] == null || row["OTHERS_AMT"].ToString() == string.Empty)
				{
					row["OTHERS_AMT"] = 0;
				}
				if (row["EX_GRATIA_AMT"] == null || row["EX_GRATIA_AMT"].ToString() == string.Empty)
				{
					row["EX_GRATIA_AMT"] = 0;
				}
				if (row["COMPENSATION_AMT"] == null || row["COMPENSATION_AMT"].ToString() == string.Empty)
				{
					row["COMPENSATION_AMT"] = 0;
				}
				if (row["NOTICEPAY_AMT"] == null || row["NOTICEPAY_AMT"].ToString() == string.Empty)
				{
					row["NOTICEPAY_AMT"] = 0;
				}
				if (row["GRATUITY_AMT"] == null || row["GRATUITY_AMT"].ToString() == string.Empty)
				{
					row["GRATUITY_AMT"] = 0;
				}
				if (row["OTHERAMT"] == null || row["OTHERAMT"].ToString() == string.Empty)
				{
					row["OTHERAMT"] = 0;
				}
				if (row["ENTERAMT"] == null || row["ENTERAMT"].ToString() == string.Empty)
				{
					row["ENTERAMT"] = 0;
				}
				if (row["TRANSAMT"] == null || row["TRANSAMT"].ToString() == string.Empty)
				{
					row["TRANSAMT"] = 0;
				}
				if (row["PENSIONAMT"] == null || row["PENSIONAMT"].ToString() == string.Empty)
				{
					row["PENSIONAMT"] = 0;
				}
				if (row["COMMISSIONAMT"] == null || row["COMMISSIONAMT"].ToString() == string.Empty)
				{
					row["COMMISSIONAMT"] = 0;
				}
				if (row["DIRECTORFEE"] == null || row["DIRECTORFEE"].ToString() == string.Empty)
				{
					row["DIRECTORFEE"] = 0;
				}
				if (row["BONUS"] == null || row["BONUS"].ToString() == string.Empty)
				{
					row["BONUS"] = 0;
				}
				if (row["GROSSWAGE"] == null || row["GROSSWAGE"].ToString() == string.Empty)
				{
					row["GROSSWAGE"] = 0;
				}
				if (row["LIPD"] == null || row["LIPD"].ToString() == string.Empty)
				{
					row["LIPD"] = 0;
				}
				if (row["REMISSION_AMT"] == null || row["REMISSION_AMT"].ToString() == string.Empty)
				{
					row["REMISSION_AMT"] = 0;
				}
				if (row["EXEMPT_AMT"] == null || row["EXEMPT_AMT"].ToString() == string.Empty)
				{
					row["EXEMPT_AMT"] = 0;
				}
				if (row["EXEMPT_INCOME"] == null || row["EXEMPT_INCOME"].ToString() == string.Empty)
				{
					row["EXEMPT_INCOME"] = 0;
				}
				if (row["ACCRUED_1"] == null || row["ACCRUED_1"].ToString() == string.Empty)
				{
					row["ACCRUED_1"] = 0;
				}
				if (row["ACCRUED_2"] == null || row["ACCRUED_2"].ToString() == string.Empty)
				{
					row["ACCRUED_2"] = 0;
				}
				if (row["FUND_PAID_EMPLOYER"] == null || row["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
				{
					row["FUND_PAID_EMPLOYER"] = 0;
				}
				if (row["EECONTRIBUTE"] == null || row["EECONTRIBUTE"].ToString() == string.Empty)
				{
					row["EECONTRIBUTE"] = 0;
				}
				if (row["FUND1"] == null || row["FUND1"].ToString() == string.Empty)
				{
					row["FUND1"] = 0;
				}
				if (row["FUND2"] == null || row["FUND2"].ToString() == string.Empty)
				{
					row["FUND2"] = 0;
				}
				if (row["OTHER_CPFEE"] == null || row["OTHER_CPFEE"].ToString() == string.Empty)
				{
					row["OTHER_CPFEE"] = 0;
				}
				if (row["OTHER_CPFER"] == null || row["OTHER_CPFER"].ToString() == string.Empty)
				{
					row["OTHER_CPFER"] = 0;
				}
				if (row["VARIANCE_ER"] == null || row["VARIANCE_ER"].ToString() == string.Empty)
				{
					row["VARIANCE_ER"] = 0;
				}
				if (row["OVERSEA_CONT_EE"] == null || row["OVERSEA_CONT_EE"].ToString() == string.Empty)
				{
					row["OVERSEA_CONT_EE"] = 0;
				}
				if (row["EREXCESSVOL"] == null || row["EREXCESSVOL"].ToString() == string.Empty)
				{
					row["EREXCESSVOL"] = 0;
				}
				if (row["AG"] == null || row["AG"].ToString() == string.Empty)
				{
					row["AG"] = 0;
				}
				if (row["TOTAL_D"] == null || row["TOTAL_D"].ToString() == string.Empty)
				{
					row["TOTAL_D"] = 0;
				}
				if (row["ROUND_TOTAL"] == null || row["ROUND_TOTAL"].ToString() == string.Empty)
				{
					row["ROUND_TOTAL"] = 0;
				}
				// Outside e-submission, EXEMPT_INCOME is moved according to EXEMPT_IND. "1" moves
				// it to REMISSION_AMT and "3"–"5" to EXEMPT_AMT. "6" or "7" move it to EXEMPT_AMT
				// only for the IR8ACHECK report and otherwise set it to 0.
				if (!item.IsESubmission)
				{
					if (row["EXEMPT_IND"].ToString().Trim() == "1")
					{
						row["REMISSION_AMT"] = row["EXEMPT_INCOME"];
						row["EXEMPT_INCOME"] = 0;
					}
					if (row["EXEMPT_IND"].ToString().Trim() == "3" || row["EXEMPT_IND"].ToString().Trim() == "4" || row["EXEMPT_IND"].ToString().Trim() == "5")
					{
						row["EXEMPT_AMT"] = row["EXEMPT_INCOME"];
						row["EXEMPT_INCOME"] = 0;
					}
					if (row["EXEMPT_IND"].ToString().Trim() == "6" || row["EXEMPT_IND"].ToString().Trim() == "7")
					{
						if (item.ReportType == "IR8ACHECK")
						{
							row["EXEMPT_AMT"] = row["EXEMPT_INCOME"];
							row["EXEMPT_INCOME"] = 0;
						}
						else
							row["EXEMPT_INCOME"] = 0;
					}
				}

				// Original batch "O": each negative component is added into GROSSWAGE, logged with
				// its tax line label, and zeroed. For example, GROSSWAGE 5000 and BONUS -200 give
				// GROSSWAGE 4800, BONUS 0, and a notice line showing -200 with label "2".
				if (item.sBatchIndicator == "O")
				{
					string sError_EmpNo = String.Empty;
					string sError_EmpName = String.Empty;
					double sErrorAmount = 0;

					sError_EmpNo = row["EMP_NO"].ToString().Trim();
					sError_EmpName = row["EMP_NAME"].ToString().Trim();
					if (Convert.ToDouble(row["BONUS"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["BONUS"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["BONUS"]), 2);
						// The padding widths shrink with each value's length. PadRight(30 -
						// length) pads a 4-character employee number to 26 characters, and the
						// amount is padded to 20 minus its length.
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "2");
						row["BONUS"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["DIRECTORFEE"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["DIRECTORFEE"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["DIRECTORFEE"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "3");
						row["DIRECTORFEE"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["COMMISSIONAMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["COMMISSIONAMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["COMMISSIONAMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "4");
						row["COMMISSIONAMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["PENSIONAMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["PENSIONAMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["PENSIONAMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "5");
						row["PENSIONAMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["TRANSAMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["TRANSAMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["TRANSAMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "61");
						row["TRANSAMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["ENTERAMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["ENTERAMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["ENTERAMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "62");
						row["ENTERAMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["OTHERAMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["OTHERAMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["OTHERAMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "63");
						row["OTHERAMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["GRATUITY_AMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["GRATUITY_AMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["GRATUITY_AMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "71");
						row["GRATUITY_AMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["NOTICEPAY_AMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["NOTICEPAY_AMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["NOTICEPAY_AMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "73");
						row["NOTICEPAY_AMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["COMPENSATION_AMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["COMPENSATION_AMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["COMPENSATION_AMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "72");
						row["COMPENSATION_AMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["EX_GRATIA_AMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["EX_GRATIA_AMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["EX_GRATIA_AMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "74");
						row["EX_GRATIA_AMT"] = 0;
						AdjustEmpList = true;
					}
					if (Convert.ToDouble(row["OTHERS_AMT"]) < 0)
					{
						row["GROSSWAGE"] = Convert.ToDouble(row["GROSSWAGE"]) + Convert.ToDouble(row["OTHERS_AMT"]);
						sErrorAmount = Math.Round(Convert.ToDouble(row["OTHERS_AMT"]), 2);
						item.Sb.Append("\r\n" + sError_EmpNo.ToString().PadRight(30 - sError_EmpNo.Length, ' ') + sError_EmpName.ToString().PadRight(70 - sError_EmpName.Length, ' ') + sErrorAmount.ToString().PadRight(20 - sErrorAmount.ToString().Length) + "75");
						row["OTHERS_AMT"] = 0;
						AdjustEmpList = true;
					}

					// With rounding on, GROSSWAGE is truncated toward zero after the negative
					// amounts are folded in: 4800.75 becomes 4800 and -12.5 becomes -12.
					if (item.bIsRound)
					{
						row["GROSSWAGE"] = Math.Truncate(Convert.ToDecimal(row["GROSSWAGE"]));
					}
				}
				// Multiplying and dividing by 100 cancel out, so each value is rounded to 2
				// decimals by Math.Round on decimal, which sends midpoints to even. For example,
				// 1.005 becomes 1.00 and 1.015 becomes 1.02.
				row["TRANSAMT"] = Math.Round((Convert.ToDecimal(row["TRANSAMT"]) * 100) / 100, 2);
				row["ENTERAMT"] = Math.Round((Convert.ToDecimal(row["ENTERAMT"]) * 100) / 100, 2);
				row["OTHERAMT"] = Math.Round((Convert.ToDecimal(row["OTHERAMT"]) * 100) / 100, 2);
				row["COMMISSIONAMT"] = Math.Round((Convert.ToDecimal(row["COMMISSIONAMT"]) * 100) / 100, 2);
				row["PENSIONAMT"] = Math.Round((Convert.ToDecimal(row["PENSIONAMT"]) * 100) / 100, 2);
				row["GRATUITY_AMT"] = Math.Round((Convert.ToDecimal(row["GRATUITY_AMT"]) * 100) / 100, 2);
				row["NOTICEPAY_AMT"] = Math.Round((Convert.ToDecimal(row["NOTICEPAY_AMT"]) * 100) / 100, 2);
				row["EX_GRATIA_AMT"] = Math.Round((Convert.ToDecimal(row["EX_GRATIA_AMT"]) * 100) / 100, 2);
				row["OTHERS_AMT"] = Math.Round((Convert.ToDecimal(row["OTHERS_AMT"]) * 100) / 100, 2);
				row["COMPENSATION_AMT"] = Math.Round((Convert.ToDecimal(row["COMPENSATION_AMT"]) * 100) / 100, 2);
				row["ACCRUED_1"] = Math.Round((Convert.ToDecimal(row["ACCRUED_1"]) * 100) / 100, 2);
				row["ACCRUED_2"] = Math.Round((Convert.ToDecimal(row["ACCRUED_2"]) * 100) / 100, 2);
				row["FUND_PAID_EMPLOYER"] = Math.Round((Convert.ToDecimal(row["FUND_PAID_EMPLOYER"]) * 100) / 100, 2);
				row["PROFIT"] = Math.Round((Convert.ToDecimal(row["PROFIT"]) * 100) / 100, 2);
				// With rounding on, these four are truncated to whole units, so 1234.99 becomes
				// 1234.
				if (item.bIsRound)
				{
					row["BENEFIT_IN_KIND"] = Math.Truncate(Convert.ToDecimal(row["BENEFIT_IN_KIND"]));
					row["DIRECTORFEE"] = Math.Truncate(Convert.ToDecimal(row["DIRECTORFEE"]));
					row["BONUS"] = Math.Truncate(Convert.ToDecimal(row["BONUS"]));
					row["GROSSWAGE"] = Math.Truncate(Convert.ToDecimal(row["GROSSWAGE"]));
				}
				// ToPeriodApp1 ends the service period. It is the report's to-period, or the
				// termination month when the termination year is after 1900 and before iIrasYear;
				// 2023-08-15 with iIrasYear 2024 gives "202308". Any other termination date is
				// cleared on the main row.
				string ToPeriodApp1 = item.sToPeriod;
				if (DbConn.dbDataSet.Tables["dt_IR8E_MAIN"] != null && DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
				{
					DataRow[] EMP = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + SqlText(row["EMP_NO"]) + "'");
					if (EMP.Length != 0)
					{
						// FUNDCHECK comes from the main row. Employees missing from dt_IR8E_MAIN
						// get "CPF" instead.
						row["FUNDCHECK"] = EMP[0]["FUNDCHECK"];
						if (EMP[0]["TERMINATION_DATE"].ToString().Trim() != string.Empty)
						{
							if (Convert.ToDateTime(EMP[0]["TERMINATION_DATE"]).Year > 1900 && Convert.ToDateTime(EMP[0]["TERMINATION_DATE"]).Year < item.iIrasYear)
								ToPeriodApp1 = Convert.ToDateTime(EMP[0]["TERMINATION_DATE"]).Year.ToString() + Convert.ToDateTime(EMP[0]["TERMINATION_DATE"]).Month.ToString().PadLeft(2, '0');
							else
							{
								EMP[0]["TERMINATION_DATE"] = DBNull.Value;
							}
						}
					}
					else
						row["FUNDCHECK"] = "CPF";
				}

				DataTable dtAddress = new DataTable();
				//CONTRIBUTION
				if (row["CONTRIBUTE_AMOUNT"].ToString() == string.Empty)
					row["CONTRIBUTE_AMOUNT"] = 0;

				// When IS_MANDATORY is "Y" and IS_CHARGED is "N", FUND_PAID_EMPLOYER is moved into
				// CONTRIBUTE_AMOUNT. Every other case sets CONTRIBUTE_AMOUNT to 0.
				if (row["IS_MANDATORY"].ToString() == "Y" && row["IS_CHARGED"].ToString() == "N")
				{
					row["CONTRIBUTE_AMOUNT"] = row["FUND_PAID_EMPLOYER"];
					row["FUND_PAID_EMPLOYER"] = 0;
				}
				else
				{
					row["CONTRIBUTE_AMOUNT"] = 0;
				}

				// Y/N flags are turned into Yes/No for display, with a blank counting as No; other
				// values are left as they are.
				if (row["IS_MANDATORY"].ToString() == "Y")
					row["IS_MANDATORY"] = "Yes";
				else if (row["IS_MANDATORY"].ToString() == "N" || row["IS_MANDATORY"].ToString().Trim() == string.Empty)
					row["IS_MANDATORY"] = "No";

				if (row["IS_CHARGED"].ToString() == "Y")
					row["IS_CHARGED"] = "Yes";
				else if (row["IS_CHARGED"].ToString() == "N" || row["IS_CHARGED"].ToString().Trim() == string.Empty)
					row["IS_CHARGED"] = "No";

				// A blank RETRENCH_APPROVED becomes "0".
				if (row["RETRENCH_APPROVED"].ToString().Trim() == string.Empty)
					row["RETRENCH_APPROVED"] = "0";

				// Service length is computed only when gratuity, compensation, notice pay, ex
				// gratia and others add up to more than 0; otherwise it is "NA".
				decimal decGratuityCompNoticeOthers = 0;

				decGratuityCompNoticeOthers = Convert.ToDecimal(row["GRATUITY_AMT"]) + Convert.ToDecimal(row["COMPENSATION_AMT"]) + Convert.ToDecimal(row["NOTICEPAY_AMT"]) + Convert.ToDecimal(row["EX_GRATIA_AMT"]) + Convert.ToDecimal(row["OTHERS_AMT"]);

				if (decGratuityCompNoticeOthers > 0)
				{
					DataTable dt = new DataTable();
					Lorrerex.eSolution.ePayroll.Adapters.Shared.EmpInfoAdapter objM = new Lorrerex.eSolution.ePayroll.Adapters.Shared.EmpInfoAdapter();

					sSQL = "SELECT HIRED_DATE,ORI_HIRED_DATE FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMPNO";

					bResult = DbConn.FillTable(sSQL, true, ref dt, new Dictionary<string, object> { { DbConn.ParamSyntax + "EMPNO", row["EMP_NO"].ToString() } });
					if (!bResult)
					{
						sErrMsg = DbConn.ErrMsg;
						return bResult;
					}

					string iFromPeriod = string.Empty;
					// METHOD "T" measures service from ORI_HIRED_DATE when present and from
					// HIRED_DATE otherwise; other methods always use HIRED_DATE. dt.Rows[0]
					// requires the employee to exist in EMPLOYEE, and Convert.ToDateTime throws on
					// an empty date.
					if (CalculateBonusMethod == "T")
						iFromPeriod = (!string.IsNullOrEmpty(dt.Rows[0]["ORI_HIRED_DATE"].ToString()) ? dt.Rows[0]["ORI_HIRED_DATE"].ToString() : dt.Rows[0]["HIRED_DATE"].ToString());
					else
						iFromPeriod = dt.Rows[0]["HIRED_DATE"].ToString();

					// The service end is the first day of ToPeriodApp1's month, so "202308" gives
					// 2023-08-01.
					string sEmployeeStartPeriod = ToPeriodApp1.Substring(0, 4) + "-" + ToPeriodApp1.Substring(4, 2) + "-" + "01";
					int[] serviceYear = objM.CalculateServiceYear(Convert.ToDateTime(iFromPeriod), Convert.ToDateTime(sEmployeeStartPeriod));
					// Element 0 is read as years and element 1 as months. A full 12 months is
					// carried into years, so [3, 12] becomes "4 Year(s) and 0 Month(s)".
					if (serviceYear[1] == 12)
					{
						serviceYear[0]++;
						serviceYear[1] = 0;
					}
					row["SERVICE_LENGTH"] = serviceYear[0] + " Year(s)" + " and " + serviceYear[1] + " Month(s)";
				}
				else
				{
					row["SERVICE_LENGTH"] = "NA";
				}
				// EE_INT takes the refund interest when the employee has a refund row.
				if (dtRefund != null && dtRefund.Rows.Count > 0)
				{
					DataRow[] selectEeint = dtRefund.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (selectEeint.Length != 0)
					{
						row["EE_INT"] = Convert.ToDouble(selectEeint[0]["EE_INT"]);
					}
				}
				decimal decTotalCash = 0;
				decimal decTotalCashcurrentYear = 0;


				// decTotalCash sums gratuity, notice pay, ex gratia and others; compensation is
				// not part of it. Each term first passes through CommonAdapter.RoundNumber with
				// mode 3.
				decTotalCash = CommonAdapter.RoundNumber(Convert.ToDecimal(row["GRATUITY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(row["NOTICEPAY_AMT"]), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["EX_GRATIA_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(row["OTHERS_AMT"]), 3);

				// The total adds COMMISSIONAMT, PENSIONAMT, TRANSAMT, ENTERAMT, OTHERAMT,
				// decTotalCash, ACCRUED_2, FUND_PAID_EMPLOYER, EREXCESSVOL, PROFIT_AFTER_2003, AG
				// and EE_INT. GROSSWAGE, BONUS and DIRECTORFEE are not included.
				decTotalCashcurrentYear = CommonAdapter.RoundNumber(Convert.ToDecimal(row["COMMISSIONAMT"]), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["PENSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(row["TRANSAMT"]), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["ENTERAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(row["OTHERAMT"]), 3)
				+ decTotalCash
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["ACCRUED_2"]), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["FUND_PAID_EMPLOYER"]), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["EREXCESSVOL"]), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["PROFIT_AFTER_2003"].ToString() != string.Empty ? row["PROFIT_AFTER_2003"].ToString().Trim() : "0".Trim()), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["AG"].ToString() != string.Empty ? row["AG"].ToString().Trim() : "0"), 3)
				+ CommonAdapter.RoundNumber(Convert.ToDecimal(row["EE_INT"].ToString() != string.Empty ? row["EE_INT"].ToString().Trim() : "0"), 3);


				// With rounding on, ROUND_TOTAL keeps the difference between the rounded and raw
				// totals. If RoundNumber(1234.56, 0) returns 1235, ROUND_TOTAL is 0.44 and TOTAL_D
				// is 1235.
				if (item.bIsRound)
				{
					decimal DecRound;
					DecRound = CommonAdapter.RoundNumber(decTotalCashcurrentYear, 0);
					row["ROUND_TOTAL"] = DecRound - decTotalCashcurrentYear;
					decTotalCashcurrentYear = DecRound;
				}

				// TOTAL_D is stored after any rounding, so TOTAL_D minus ROUND_TOTAL gives back
				// the raw sum.
				row["TOTAL_D"] = decTotalCashcurrentYear;

				if (dtRefund != null && dtRefund.Rows.Count > 0)
				{
					DataRow[] selectEeint = dtRefund.Select("EMP_NO='" + SqlText(row["EMP_NO"].ToString().Trim()) + "'");
					if (selectEeint.Length != 0)
					{
						row["EE_INT"] = Convert.ToDouble(selectEeint[0]["EE_INT"]);
					}
				}
			}

			// Commits every edit to the income table before the table is handed back through the
			// DataSet.
			if (dtTable != null && dtTable.Rows.Count > 0)
				dtTable.AcceptChanges();
			// ZerorizeList is emptied and item.Sb cleared when no negative amount was moved, so
			// the caller receives text only when there is something to report.
			ZerorizeList = item.Sb.ToString();
			if (!AdjustEmpList)
			{
				ZerorizeList = string.Empty;
				item.Sb.Clear();
			}

			// Result points at the DataSet's dt_IR8E_MAIN table rather than a copy, so rows
			// removed from it disappear from the caller's data.
			DataTable Result = new DataTable();
			Result = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
			List<DataRow> deleteRows = new List<DataRow>();

			// Finds employees whose income row totals exactly 0 and who have no IRDX8A record;
			// employees in dtAppendix are skipped. Their CPF figures are zeroed and their main
			// rows are queued for removal.
			foreach (DataRow dr in dtTable.Rows)
			{
				if (dtAppendix1 != null && dtAppendix1.Rows.Count > 0)
				{
					DataRow[] dtAP = dtAppendix1.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString().Trim()) + "'");
					if (dtAP != null && dtAP.Length != 0)
					{
						continue;
					}
				}
				if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;
				if (dr["TOTAL_D"].ToString() == string.Empty) dr["TOTAL_D"] = 0;
				if (dr["ROUND_TOTAL"].ToString() == string.Empty) dr["ROUND_TOTAL"] = 0;
				if (dr["GRATUITY_AMT"].ToString() == string.Empty) dr["GRATUITY_AMT"] = 0;
				if (dr["COMPENSATION_AMT"].ToString() == string.Empty) dr["COMPENSATION_AMT"] = 0;
				if (dr["NOTICEPAY_AMT"].ToString() == string.Empty) dr["NOTICEPAY_AMT"] = 0;
				if (dr["EX_GRATIA_AMT"].ToString() == string.Empty) dr["EX_GRATIA_AMT"] = 0;
				if (dr["OTHERS_AMT"].ToString() == string.Empty) dr["OTHERS_AMT"] = 0;
				if (dr["COMMISSIONAMT"].ToString() == string.Empty) dr["COMMISSIONAMT"] = 0;
				if (dr["EREXCESSVOL"].ToString() == string.Empty) dr["EREXCESSVOL"] = 0;
				if (dr["PENSIONAMT"].ToString() == string.Empty) dr["PENSIONAMT"] = 0;
				if (dr["TRANSAMT"].ToString() == string.Empty) dr["TRANSAMT"] = 0;
				if (dr["ENTERAMT"].ToString() == string.Empty) dr["ENTERAMT"] = 0;
				if (dr["OTHERAMT"].ToString() == string.Empty) dr["OTHERAMT"] = 0;
				if (dr["ACCRUED_2"].ToString() == string.Empty) dr["ACCRUED_2"] = 0;
				if (dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty) dr["FUND_PAID_EMPLOYER"] = 0;
				if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;
				if (dr["TOTAL_D"].ToString() == string.Empty) dr["TOTAL_D"] = 0;
				if (dr["GROSSWAGE"].ToString() == string.Empty) dr["GROSSWAGE"] = 0;
				if (dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;
				if (dr["DIRECTORFEE"].ToString() == string.Empty) dr["DIRECTORFEE"] = 0;
				if (dr["PROFIT"].ToString() == string.Empty) dr["PROFIT"] = 0;
				if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty) dr["LIPD"] = 0;
				if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty) dr["EECONTRIBUTE"] = 0;
				if (dr["FUND1"] == null || dr["FUND1"].ToString() == string.Empty) dr["FUND1"] = 0;
				if (dr["FUND2"] == null || dr["FUND2"].ToString() == string.Empty) dr["FUND2"] = 0;
				// decTotal adds every amount column, including GROSSWAGE, BONUS, EXEMPT_INCOME and
				// the fund amounts. Amounts that cancel, such as +100 and -100, also give 0 and
				// count as a zero-salary employee.
				double decTotal = Convert.ToDouble(dr["GRATUITY_AMT"]) + Convert.ToDouble(dr["COMPENSATION_AMT"]) + Convert.ToDouble(dr["NOTICEPAY_AMT"]) + Convert.ToDouble(dr["EX_GRATIA_AMT"]) + Convert.ToDouble(dr["OTHERS_AMT"]) + Convert.ToDouble(dr["COMMISSIONAMT"]) + Convert.ToDouble(dr["EREXCESSVOL"]) + Convert.ToDouble(dr["PENSIONAMT"]) + Convert.ToDouble(dr["TRANSAMT"]) + Convert.ToDouble(dr["ENTERAMT"]) + Convert.ToDouble(dr["OTHERAMT"]) + Convert.ToDouble(dr["ACCRUED_2"]) + Convert.ToDouble(dr["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dr["AG"]) + Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["BONUS"]) + Convert.ToDouble(dr["PROFIT"]) + Convert.ToDouble(dr["EXEMPT_INCOME"]) + Convert.ToDouble(dr["DIRECTORFEE"]) + Convert.ToDouble(dr["EECONTRIBUTE"]) + Convert.ToDouble(dr["LIPD"]) + Convert.ToDouble(dr["FUND1"]) + Convert.ToDouble(dr["FUND2"]);
				if (decTotal == 0)
				{
					DataRow[] dtr = Result.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString().Trim()) + "'");
					if (dtr.Length != 0)
					{
						for (int i = 0; i < dtr.Length; i++)
						{
							deleteRows.Add(dtr[i]);
						}
					}

					// The employee's dtCPF_CPF row is cleared too, so that table shows no CPF
					// figures for it.
					var obj = dtCPF_CPF.Select("EMP_NO='" + SqlText(dr["EMP_NO"]) + "'");
					if (obj.Length != 0)
					{
						obj[0]["CPFEE"] = 0;
						obj[0]["VOLEMPER"] = 0;
						obj[0]["VOLEMPEE"] = 0;
						obj[0]["VARIANCE_ER"] = 0;
					}

					// The income row keeps the employee but drops its CPF-related amounts.
					dr["EREXCESSVOL"] = 0;
					dr["VOLEMPEE"] = 0;
					dr["EECONTRIBUTE"] = 0;
				}
			}
			// Zero-salary main rows are removed only when bShowZeroSalary is off and this is not
			// an e-submission. The income rows stay in dtTable either way.
			if (!item.bShowZeroSalary && !item.IsESubmission)
			{
				if (deleteRows.Count > 0)
				{
					foreach (DataRow deleteRow in deleteRows)
					{
						Result.Rows.Remove(deleteRow);
					}
				}
			}
			deleteRows.Clear();

			// Wage-hide mode "Q" removes the employees matched by item.sWquery from both the main
			// and income tables.
			if (PayrollSession.sIsWageHIde == "Q")
			{

				// item.sWquery supplies the extra WHERE text that picks the employees to hide.
				sSQL = "SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' " + item.sWquery;
				DataTable dtEmpDistinct = new DataTable();

				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtEmpDistinct, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				if (dtEmpDistinct != null && dtEmpDistinct.Rows.Count > 0)
				{
					foreach (DataRow dr in dtEmpDistinct.Rows)
					{
						DataRow[] drSelect = Result.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drSelect.Length != 0)
						{
							for (int i = 0; i < drSelect.Length; i++)
							{
								deleteRows.Add(drSelect[i]);
							}
						}
					}
					if (deleteRows.Count > 0)
					{
						foreach (DataRow deleteRow in deleteRows)
						{
							Result.Rows.Remove(deleteRow);
						}
					}

					Result.AcceptChanges();
					deleteRows.Clear();

					// The same employees are then removed from the income table, and the changes
					// are committed.
					foreach (DataRow dr in dtEmpDistinct.Rows)
					{
						DataRow[] select = dtTable.Select("EMP_NO='" + SqlText(dr["EMP_NO"].ToString().Trim()) + "'");
						if (select.Length != 0)
						{
							for (int i = 0; i < select.Length; i++)
							{
								deleteRows.Add(select[i]);
							}
						}
					}

					if (deleteRows.Count > 0)
					{
						foreach (DataRow deleteRow in deleteRows)
						{
							dtTable.Rows.Remove(deleteRow);
						}
					}
					dtTable.AcceptChanges();

					deleteRows.Clear();
				}
			}

			// Total8A counts main rows when zero-salary rows may have been removed, and income
			// rows otherwise. In both cases the number of adjustment rows is subtracted, so 50
			// rows with 3 adjustments give "47". With no rows, Total8A is left unchanged.
			if (!item.bShowZeroSalary && !item.IsESubmission)
			{
				if (Result.Rows.Count > 0)
				{
					if (dtTemp != null && dtTemp.Rows.Count > 0)
					{
						cout.Total8A = (Result.Rows.Count - dtTemp.Rows.Count).ToString();
					}
					else
					{
						cout.Total8A = (Result.Rows.Count).ToString();
					}
				}
			}

			else
			{
				if (dtTable.Rows.Count > 0)
				{
					if (dtTemp != null && dtTemp.Rows.Count > 0)
					{
						cout.Total8A = (dtTable.Rows.Count - dtTemp.Rows.Count).ToString();
					}
					else
					{
						cout.Total8A = (dtTable.Rows.Count).ToString();
					}
				}
			}

			// Outside e-submission, the commission period is shown only for employees with
			// commission above 0; other employees get blank from/to periods.
			if (!item.IsESubmission)
			{
				if (dtTable != null && dtTable.Rows.Count > 0)
				{
					for (int i = 0; i < dtTable.Rows.Count; i++)
					{
						if (dtTable.Rows[i]["COMMISSIONAMT"].ToString() == string.Empty)
							dtTable.Rows[i]["COMMISSIONAMT"] = 0;

						if (Convert.ToDouble(dtTable.Rows[i]["COMMISSIONAMT"]) > 0)
						{
							dtTable.Rows[i]["COMMISSION_FROM"] = item.sFromPeriod;
							dtTable.Rows[i]["COMMISSION_TO"] = item.sToPeriod;
						}
						else
						{
							dtTable.Rows[i]["COMMISSION_FROM"] = "";
							dtTable.Rows[i]["COMMISSION_TO"] = "";
						}
					}
				}
			}

			// Each of the last possible assignments to bResult before this point (the appendix
			// query, the service-length query and the wage-hide query) returns early when false,
			// so reaching here returns true.
			return bResult;
		}
	}
}
