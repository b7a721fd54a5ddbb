using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
	public partial class NewReportAdapter : AbstractAdapter
	{
		private static readonly string[] AesMonths = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };

		/// <summary>
		/// Loads the Annual Earnings Statement (AES): the year's IR8A figures (GetIR8AParameter) and,
		/// for each IR8A income line, its pay codes' amounts month by month from the pay history
		/// (tables dt_IR8E_INCOME_&lt;LINE&gt; with columns JAN..DEC). sType "E" keys the rows by EMP_NO
		/// (the CPF and fund tables by EMPCODE); "C" gives one row per COMPANY. Without bShowNric the
		/// NRIC (NEW_IC) of dt_IR8E_MAIN is left blank.
		/// </summary>
		public bool GetAESParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, string sType, bool bShowNric)
		{
			TotalCount count = new TotalCount();
			string sZerorizeList = string.Empty, sCheckList = string.Empty;
			bResult = GetIR8AParameter(ref DbConn, bWithTrans, item, ref count, ref sZerorizeList, ref sCheckList);
			if (!bResult)
				return bResult;

			string[,] lines = {
				{ "GROSSWAGE", item.sPayCodeGrossWage }, { "BONUS", item.sPayCodeBonus }, { "DIRECTORFEE", item.sPayCodeDirectorFees },
				{ "COMMISION", item.sPayCodeGrossCommision }, { "PENSION", item.sPayCodePension }, { "BIKIRAS", item.sPayCodeBenefitInKind },
				{ "ALLOW_TRANSPORT", item.sPayCodeTransPort }, { "ALLOW_ENTERTAIN", item.sPayCOdeEntertainment }, { "ALLOW_OTHER", item.sPayCodeOther },
				{ "GRATUITY", item.sPayCodeGratuity }, { "COMPENSATION", item.sPayCodeCompensation }, { "NOTICEPAY", item.sPayCodeNoticePay },
				{ "EXGRATIA", item.sPayCodeExGratia }, { "OTHERPAYMENT", item.sPayCodeOtherLumpSum }, { "LIFEINSURANCE", item.sLifeInsuranceDeduction },
				{ "OTHERFUND_CONTRIBUTION", item.sPayCodeOtherFundContribution } };
			bool bCompany = sType == "C";
			string sKey = bCompany ? "P.COMPANY AS COMPANY" : "P.EMPCODE AS EMP_NO";
			string sGroup = bCompany ? "P.COMPANY" : "P.EMPCODE";

			List<string> allCodes = new List<string>();
			for (int i = 0; i < lines.GetLength(0); i++)
			{
				Dictionary<string, object> param = AesParameters(DbConn, item);
				bool bDeduction = lines[i, 0] == "LIFEINSURANCE" || lines[i, 0] == "OTHERFUND_CONTRIBUTION";
				sSQL = "SELECT " + sKey + "," + AesMonthColumns("P.PERIOD", Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt), bDeduction) +
					   " FROM P_HTRX P WHERE P.EMPCODE IN (" + AesInList(DbConn, "EMP", item.sEmployeeList, param) + ")" +
					   AesCompanyFilter(DbConn, item) + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)" +
					   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD" +
					   " AND P.TRANSTYPE IN ('WAGES','SHIFT','OVERTIME','RESTDAY','ALLOW')" +
					   " AND P.PAYCODE IN (" + AesInList(DbConn, "CODE", lines[i, 1], param) + ") GROUP BY " + sGroup;
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME_" + lines[i, 0], param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				allCodes.Add(lines[i, 1]);
			}

			// Allowances that none of the IR8A lines takes are the statement's non-taxable income.
			Dictionary<string, object> paramNonTax = AesParameters(DbConn, item);
			sSQL = "SELECT " + sKey + "," + AesMonthColumns("P.PERIOD", Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt), false) +
				   " FROM P_HTRX P WHERE P.EMPCODE IN (" + AesInList(DbConn, "EMP", item.sEmployeeList, paramNonTax) + ")" +
				   AesCompanyFilter(DbConn, item) + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD" +
				   " AND P.TRANSTYPE = 'ALLOW' AND P.PAYCODE NOT IN (" + AesInList(DbConn, "CODE", string.Join("','", allCodes), paramNonTax) + ") GROUP BY " + sGroup;
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME_NON_TAXABLE", paramNonTax);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			// The employee's CPF share of each month.
			Dictionary<string, object> paramCpf = AesParameters(DbConn, item);
			sSQL = "SELECT " + (bCompany ? "E.COMPANYCODE AS COMPANY," : "Y.EMP_CODE AS EMPCODE,") + AesMonthColumns("Y.PERIOD", Query.Decrypt("Y.EMPLOYEECPF", PayrollSession.IsEncrypt), true) +
				   " FROM YTDEMPL Y INNER JOIN EMPLOYEE E ON E.EMP_NO = Y.EMP_CODE WHERE Y.EMP_CODE IN (" + AesInList(DbConn, "EMP", item.sEmployeeList, paramCpf) + ")" +
				   (item.IsMcoVersion ? " AND E.COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY" : string.Empty) +
				   " AND Y.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD" +
				   " GROUP BY " + (bCompany ? "E.COMPANYCODE" : "Y.EMP_CODE");
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME_EMPLOYEECPF", paramCpf);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			// The community fund deductions (MOSQ, CDAC, EUCF, SINDA) of each month.
			Dictionary<string, object> paramFund = AesParameters(DbConn, item);
			sSQL = "SELECT " + (bCompany ? "P.COMPANY AS COMPANY" : "P.EMPCODE AS EMPCODE") + "," + AesMonthColumns("P.PERIOD", Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt), true) +
				   " FROM P_HTRX P WHERE P.EMPCODE IN (" + AesInList(DbConn, "EMP", item.sEmployeeList, paramFund) + ")" +
				   AesCompanyFilter(DbConn, item) + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)" +
				   " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD" +
				   " AND P.PAYCODE IN ('MOSQ','CDAC','EUCF','SINDA') GROUP BY " + sGroup;
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME_FUND", paramFund);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
			if (!bShowNric && dtMain != null && dtMain.Columns.Contains("NEW_IC"))
			{
				foreach (DataRow dr in dtMain.Rows)
					dr["NEW_IC"] = string.Empty;
				dtMain.AcceptChanges();
			}
			return bResult;
		}

		/// <summary>
		/// One column per month (JAN..DEC) of the year, each the sum of the amounts of that month's
		/// period (YYYYMM); deductions are summed as positive amounts.
		/// </summary>
		private static string AesMonthColumns(string periodColumn, string amountColumn, bool bAbsolute)
		{
			List<string> columns = new List<string>();
			for (int m = 0; m < 12; m++)
			{
				string amount = bAbsolute ? "ABS(" + amountColumn + ")" : amountColumn;
				columns.Add("SUM(CASE WHEN SUBSTRING(" + periodColumn + ",5,2) = '" + (m + 1).ToString("00") + "' THEN ISNULL(" + amount + ",0) ELSE 0 END) " + AesMonths[m]);
			}
			return string.Join(",", columns);
		}

		private static Dictionary<string, object> AesParameters(DbConnect DbConn, CommonClass item)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? string.Empty);
			param.Add(DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? string.Empty);
			param.Add(DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? string.Empty);
			return param;
		}

		private static string AesCompanyFilter(DbConnect DbConn, CommonClass item)
		{
			return item.IsMcoVersion ? " AND P.COMPANY = " + DbConn.ParamSyntax + "COMPANY" : string.Empty;
		}

		/// <summary>
		/// The parameters of a list given as a','b','c (the form the dialog keeps its employee and pay
		/// code lists in), named prefix0, prefix1, ... after those already in param.
		/// </summary>
		private static string AesInList(DbConnect DbConn, string prefix, string list, Dictionary<string, object> param)
		{
			List<string> names = new List<string>();
			foreach (string value in (list ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None))
			{
				string name = DbConn.ParamSyntax + prefix + param.Count;
				param.Add(name, value.Trim('\''));
				names.Add(name);
			}
			return string.Join(",", names);
		}
	}
}
