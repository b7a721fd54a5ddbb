/*
 * Gathers every per-employee table an IR8A run needs for one company, year, batch and period
 * range, and leaves them as named tables in DbConn.dbDataSet. Each query failure copies
 * DbConn.ErrMsg into sErrMsg and returns false. IR8A_ADJ adjustment rows load first, because their
 * employee list is kept out of every later income query and their rows are merged back into the
 * income table near the end. Employee details go into dt_IR8E_MAIN and P_HTRX pay sums go into
 * dt_IR8E_INCOME. CPF, donation funds, refunds, benefits in kind and medical cover are then joined
 * onto the income rows by EMP_NO lookups. Later blocks rely on columns and tables that earlier
 * blocks add, so the order of the steps matters.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using Lorrerex.DbUtil;
	using Lorrerex.eSolution.ePayroll.BO;
	using Lorrerex.eSolution.ePayroll.Adapters.Shared;

	public partial class IRAS_REPORT
	{
		/// <summary>
		/// Returns true on success. On any failed query it sets sErrMsg and returns false straight
		/// away; tables already opened stay in DbConn.dbDataSet. The ref parameters carry results
		/// back to the caller: cout gets the adjustment and IR8A counts, ZerorizeList gets the
		/// report of negative amounts moved into gross, and CheckList8A gets CPF excess/short
		/// warnings. item is read for its filters and is also written: NSP codes, the adjustment
		/// list, the MCO period fields, the resident-value flag and the Sb builder. Callers
		/// therefore read results from item as well.
		/// </summary>
		public bool GetIR8AParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref TotalCount cout, ref String ZerorizeList, ref String CheckList8A)
		{
			// Copies the company code into the instance field before any query runs, so the rest
			// of the call sees the same company as the parameter dictionary.
			sCompanyCode = item.sCompanyCode;
			// One parameter set is shared by most queries below. Each key carries the
			// DbConn.ParamSyntax prefix, so it matches the placeholder text built into the SQL the
			// same way. A null item field becomes an empty string, so every placeholder always has
			// a string value. The REPORTTYPE key is added later, once the report type is known.
			Dictionary<string, object> param = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" },
				{ DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" }, { DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" }, { DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" },
				{ DbConn.ParamSyntax + "RCB", item.sRCBNo ?? "" } };

			// BONUS_PAID_1999 flag from IR8APARA. 'T' fixes the end of the BONUSP% bonus range at
			// February of the IRAS year. 'F' or empty uses sToPeriod and clears the BONUSP%
			// pattern. Any other value keeps BONUS_PERIOD_NEXT.
			string strPAID = "";
			// PAID_1997_1998 flag from IR8APARA. When it is 'T', the first bonus sum starts one
			// month after BONUS_PERIOD; otherwise it starts at item.sFromPeriod.
			String StrCommP = ""; 
			// Holds a yyyyMM period. It ends up as either the month after IR8APARA.BONUS_PERIOD or
			// item.sFromPeriod, and is inlined as the start of the first BONUS sum.
			string strCommFP = ""; //034     Commission Period (From)
			// Start period of the second BONUS sum. It is January of the year taken from
			// bonspToperidod, and is also handed to pIRAdapter.BonuSPFromPeriod.
			String StrNSP = ""; 
			// End period of the second BONUS sum, chosen from the parameter row, the IRAS year or
			// sToPeriod according to strPAID. It is also handed to pIRAdapter.BonuSPToPeriod.
			string bonspToperidod = "";
			// LIKE pattern for the second BONUS sum. It is cleared when strPAID is 'F' or empty,
			// and LIKE '' matches only empty pay codes, so that sum then adds nothing for normal
			// pay codes.
			string strBonusPayCode = "BONUSP%";
			// pIRAdapter generates CPF tables. cAdapter supplies IRAS hire dates and is passed to
			// the medical benefit step.
			PayrollIRAdapter pIRAdapter = new PayrollIRAdapter();
			CommonAdapter cAdapter = new CommonAdapter();
			// Per-employee CPF figures: CPFEE, VOLEMPER, VOLEMPEE and VARIANCE_ER. They are copied
			// from processed rows or produced by GenerateIRAS, then read into EECONTRIBUTE,
			// EREXCESSVOL and VOLEMPEE on the income rows.
			DataTable dt_CPFCPF = new DataTable();
			// EMPSERV rows, filled only in MCO mode, for employees who served under more than one
			// company. They are sorted so that the first and last row of an employee give that
			// employee's start and end period in this company.
			DataTable dt_pEmpserv = new DataTable();
            // Service rows per employee. They supply OCCUPATION, and in MCO mode they also supply
            // status rows that correct hire and termination dates.
            DataTable dt_Oneemp = new DataTable();
			// SQL function name written in front of '(' around several selected amounts. When
			// empty it leaves a plain bracketed expression; when 'FLOOR' it rounds those amounts
			// down in the database.
			String stroundking = "";
			String strIncomeRound = "";
			// Pay code list for the NSP sum. It starts as NSP, and the configured NSP1/NSP2 codes
			// are appended with "','", so codes A and B give NSP','A','B, which fits inside IN
			// ('...').
			String CommissionFunc = "NSP";
			// 'CEILING' when fund rounding is requested. It wraps EECONTRIBUTE, LIPD, FUND1 and
			// FUND2 in the adjustment query, so those round up in SQL.
			String strOttype = "";
			// True when IR8APARA.COPY_COMPANY_ADDRESS is 'T'. The company address is then loaded
			// and used for employees with no usable IRAS address.
			bool strAddCopyAddres = false;
			// IR8APARA.METHOD. When it is 'T', service length is measured from ORI_HIRED_DATE when
			// that is present, instead of HIRED_DATE.
			string strCasualCPFMethod = "";

			// Cleared first, so the warnings returned come only from this run. Lines are appended
			// in the CPF loop.
			CheckList8A = string.Empty;
			// LUMP_EE_ER from CasualAllowance, read only when the casual labour system is on. 'T'
			// makes both the employee and employer casual CPF take the VOLEMPEE value.
			string StrCasualAllowance = string.Empty;

			// strOttype is decided before the e-submission override below. E-submission therefore
			// forces the later Math.Ceiling fund rounding, but adds CEILING to the adjustment
			// query only if fund rounding was already requested.
			if (item.bIsFundRound == true)

				strOttype = "CEILING";
			// From here on, every bIsFundRound test in this method takes its rounding branch for
			// e-submission runs.
			if (item.IsESubmission)
				item.bIsFundRound = true;
			// FLOOR is applied in the adjustment and benefit-in-kind queries only when the caller
			// asked for rounding.
			if (item.bIsRound == true)
				stroundking = "FLOOR";
			// MCO mode loads service rows across company-code changes; other modes load the
			// service rows for the year. This result is applied to dt_IR8E_MAIN after the main
			// employee query runs.
			if (item.IsMcoVersion)
				dt_Oneemp = GetEmpProsForCompanyCodeChangeRange(item, bWithTrans, DbConn);
			else
				dt_Oneemp = GetOneEmpservFromYear(item, bWithTrans, DbConn);

			// Selects EMPSERV rows in this company within FROMPERIOD..TOPERIOD, for employees who
			// had more than one distinct non-empty, non-'NONE' company from FROMPERIOD on.
			// Ordering by EMP_NO then PERIOD lets the later code take the first and last matching
			// row per employee as that employee's period range here.
			if (item.IsMcoVersion)
			{
				sSQL = "SELECT EMP_NO,PERIOD,COMPANY,NEWHIRE_CREATION_DATE,RESIGN_CREATION_DATE FROM EMPSERV WHERE EMP_NO IN( " +
					   " SELECT EMP_NO FROM EMPSERV " +
					   " WHERE " +
					   " PERIOD >= " + DbConn.ParamSyntax + "FROMPERIOD" +
					   " AND ISNULL(COMPANY,'')<>''" +
					   " AND COMPANY <> 'NONE'" +
					   " GROUP BY EMP_NO" +
					   " HAVING COUNT(DISTINCT COMPANY)>1)" +
					   " AND COMPANY = " + DbConn.ParamSyntax + "COMPANY" +
					   " AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD" +
					   " GROUP BY EMP_NO,COMPANY,PERIOD,NEWHIRE_CREATION_DATE,RESIGN_CREATION_DATE ORDER BY EMP_NO,PERIOD";
				// FillTable writes into the local table instead of the shared data set. On failure
				// the method stops before any other table is loaded.
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_pEmpserv, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
			}
			
			// EMPMERGE rows for this company and year pair an EMP_NO with an EMP_NO2. Near the end
			// they either copy a hire date or fold the EMP_NO2 rows into the EMP_NO rows across
			// several tables.
			sSQL = "SELECT * FROM EMPMERGE WHERE COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY AND [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Merge", param);
			// The table is fetched by name before the success check. On failure the method returns
			// before the possibly null reference is used.
			DataTable dt_Merge = DbConn.dbDataSet.Tables["dt_Merge"];
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			// Quoted list of employees with adjustment rows, in the form a','b for use inside IN
			// ('...'). It keeps them out of the normal income and benefit queries and selects
			// their IRDX8A fields for dtDummy.
			String EmpListIR8AAdjustment = string.Empty;
			String EmpListIR8AAdjustment1 = string.Empty;

			// Adjustment query over IR8A_ADJ. Each amount column passes through Query.Decrypt with
			// PayrollSession.IsEncrypt. Descriptive fields such as S45, director approval, accrued
			// amounts, rent and exempt income come from correlated IRDX8A subqueries matched on
			// year, employee, REC_ID = BATCH_IND and company. The aliases carry the same names as
			// the income query columns, so the later Merge puts adjustment values into the same
			// columns as computed income.
			sSQL = "SELECT EMPCODE EMP_NO," + "(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = EMPCODE)EMP_NAME, " + 
				stroundking + "(" + Query.Decrypt("GROSSWAGE", PayrollSession.IsEncrypt) + ")" + "GROSSWAGE," + 
				stroundking + "(" + Query.Decrypt("BONUS", PayrollSession.IsEncrypt) + ")" + "BONUS," + 
				stroundking + "(ISNULL(" + Query.Decrypt("NSPAMT", PayrollSession.IsEncrypt) + ",0))NSP," + 
				stroundking + "(" + Query.Decrypt("DIRECTORFEE", PayrollSession.IsEncrypt) + ")" +"DIRECTORFEE,(" + 
				Query.Decrypt("COMMISSIONAMT", PayrollSession.IsEncrypt) + ")" + "COMMISSIONAMT,\r\n" +
				" (" + Query.Decrypt("PENSIONAMT", PayrollSession.IsEncrypt) + ")" + "PENSIONAMT,\r\n" +
				" (" + Query.Decrypt("TRANSAMT", PayrollSession.IsEncrypt) + ")" + "TRANSAMT,\r\n" +
				" (" + Query.Decrypt("ENTERAMT", PayrollSession.IsEncrypt) + ")" + "ENTERAMT,\r\n" +
				" (" + Query.Decrypt("OTHERAMT", PayrollSession.IsEncrypt) + ")" + "OTHERAMT,\r\n" +
				" (" + Query.Decrypt("GRATUITY1", PayrollSession.IsEncrypt) + ")" + "GRATUITY_AMT,\r\n" +
				" (" + Query.Decrypt("GRATUITY3", PayrollSession.IsEncrypt) + ")" + "NOTICEPAY_AMT,\r\n" +
				" (" + Query.Decrypt("GRATUITY2", PayrollSession.IsEncrypt) + ")" + "COMPENSATION_AMT,\r\n" +
				" (" + Query.Decrypt("GRATUITY4", PayrollSession.IsEncrypt) + ")" + "EX_GRATIA_AMT,\r\n" +
				" (" + Query.Decrypt("GRATUITY5", PayrollSession.IsEncrypt) + ")" + "OTHERS_AMT,\r\n" +
				 strOttype + "(ISNULL((" + Query.Decrypt("CPFEE", PayrollSession.IsEncrypt) + "),0))EECONTRIBUTE,\r\n" +
				" (ISNULL((" + Query.Decrypt("VARIANCE", PayrollSession.IsEncrypt) + "),0))EREXCESSVOL,\r\n" +
				 strOttype + "(ISNULL((" + Query.Decrypt("LIPD", PayrollSession.IsEncrypt) + "),0))LIPD,\r\n" +
				" (ISNULL(" + Query.Decrypt("PROFIT", PayrollSession.IsEncrypt) + ",0))PROFIT,\r\n" +
				" (" + Query.Decrypt("VALUEINKIND", PayrollSession.IsEncrypt) + ")" + "AG,\r\n" +
				stroundking + "(ISNULL((" + Query.Decrypt("PROFIT_BEFORE_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_BEFORE_2003,\r\n" +
				stroundking + "(ISNULL((" + Query.Decrypt("PROFIT_AFTER_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_AFTER_2003,\r\n" +
				" (SELECT S45 FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)S45,\r\n" +
				" ISNULL((SELECT " + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + 
				" DIRECTOR_FEE FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)DIRECTOR_FEE,\r\n" +
				" (SELECT DIRECTOR_APPROVAL FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)DIRECTOR_APPROVAL,\r\n" +
				" (SELECT OVERSEA_FROM FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)OVERSEA_FROM,\r\n" +
				" (SELECT FUND_DESC FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)FUND_DESC,\r\n" +
				" (SELECT REMARK FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)REMARK,\r\n" +
				" ISNULL((SELECT ACCRUED_2 FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)ACCRUED_2,\r\n" +
				" ISNULL((SELECT ACCRUED_1 FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)ACCRUED_1,\r\n" +
				" (SELECT DETAIL_SHARE FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY)DETAIL_SHARE,\r\n" +
				" ISNULL((SELECT FUND_PAID_EMPLOYER FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)FUND_PAID_EMPLOYER,\r\n" +
				" ISNULL((SELECT AV_RENT_EMPLOYER FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)AV_RENT_EMPLOYER,\r\n" +
				" ISNULL((SELECT AV_RENT_EMPLOYEE FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)AV_RENT_EMPLOYEE,\r\n" +
				" ISNULL((SELECT  " + Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + 
				" EXEMPT_INCOME FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = IR8A_ADJ.EMPCODE" +
				" " + " AND REC_ID = BATCH_IND" + " " + " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY),0)EXEMPT_INCOME,\r\n" +
				strOttype + "(ISNULL(" + Query.Decrypt("MOSQ", PayrollSession.IsEncrypt) + ",0))FUND2,\r\n" +
				strOttype + "(ISNULL((" + Query.Decrypt("FUNDAMT", PayrollSession.IsEncrypt) + "),0))FUND1,";
			// The blank tax column takes the name the income table uses in each mode:
			// INCOME_TAX_TAX for e-submission, INCOME_TAX otherwise. The copy from dtDummy and the
			// Merge then find it.
			if (item.IsESubmission)
			{
				sSQL = sSQL + "\r\n ''INCOME_TAX_TAX,";
			}
			else
			{
				sSQL = sSQL + "\r\n ''INCOME_TAX,";
			}

			// Blank text placeholders are filled later from dtDummy. The employee list is inlined
			// after EscapeSqlLiteralList, while year and batch go through parameters. Only rows of
			// TYPE 'C' are read.
			sSQL = sSQL + "\r\n ''OVERSEA_FROM,\r\n ''LUMPSUM_DESC1,\r\n ''LUMPSUM_DESC2,\r\n ''FUND_DESC,\r\n ''REMARK,\r\n ''DETAIL_SHARE,\r\n ''TAX_REMARK,\r\n ''RETRENCH_APPROVED,\r\n ''ID_NOS,\r\n ''EXEMPT_IND,\r\n ''OVERSEAPOSTING\r\n FROM IR8A_ADJ WHERE EMPCODE IN (" + 
				"'" + EscapeSqlLiteralList(item.sEmployeeList) + "') AND IRYEAR=" + DbConn.ParamSyntax + "YEAR \r\n AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH\r\n AND [TYPE]='C'";
			// Only MCO deployments limit adjustments to this company; other deployments take all
			// companies' rows for the year and batch.
			if (PayrollSession.IsMcoVersion == "1")
				sSQL += " AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY";
			// When item.IsLoadQuery is true the query is not run, and whatever table named
			// dt_IR8A_ADJ is already in the data set is used. If there is none, the lookup below
			// gives null and the adjustment steps are skipped.
			if (item.IsLoadQuery == false)
			{
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8A_ADJ", param);

				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
			}
			// With no adjustment rows, EmpListIR8AAdjustment stays empty. NOT IN ('') then
			// excludes nobody whose EMP_NO is non-empty.
			DataTable dt_IR8A = DbConn.dbDataSet.Tables["dt_IR8A_ADJ"];
			if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
			{
				// Columns the adjustment query lacks but the income table has. They start as
				// DBNull; most are filled from dtDummy before the Merge.
				DataColumn dcER = new DataColumn("INC_BORNE_ER", typeof(double));
				DataColumn dcEE = new DataColumn("INC_BORNE_EE", typeof(double));
				DataColumn dcRETRENCH_APPR_DATE = new DataColumn("RETRENCH_APPR_DATE", typeof(DateTime));
				DataColumn dcBONUS_APPROVAL = new DataColumn("BONUS_APPROVAL", typeof(DateTime));
				DataColumn dcCONTRIBUTE_AMOUNT = new DataColumn("CONTRIBUTE_AMOUNT", typeof(double));
				DataColumn dcIS_MANDATORY = new DataColumn("IS_MANDATORY", typeof(String));
				DataColumn dcIS_CHARGED = new DataColumn("IS_CHARGED", typeof(String));
				dt_IR8A.Columns.Add(dcER);
				dt_IR8A.Columns.Add(dcEE);
				dt_IR8A.Columns.Add(dcRETRENCH_APPR_DATE);
				dt_IR8A.Columns.Add(dcBONUS_APPROVAL);
				dt_IR8A.Columns.Add(dcCONTRIBUTE_AMOUNT);
				dt_IR8A.Columns.Add(dcIS_MANDATORY);
				dt_IR8A.Columns.Add(dcIS_CHARGED);
				// Both lists are built with a trailing separator, which is then cut. For employees
				// A and B the quoted list is A','B',' and dropping the last three characters
				// leaves A','B.
				int i = 0;
				for (; i < dt_IR8A.Rows.Count; i++)
				{
					EmpListIR8AAdjustment = EmpListIR8AAdjustment + dt_IR8A.Rows[i]["EMP_NO"].ToString().Trim() + "','";
					EmpListIR8AAdjustment1 = EmpListIR8AAdjustment1 + dt_IR8A.Rows[i]["EMP_NO"].ToString().Trim() + ",";
				}
				if (EmpListIR8AAdjustment != string.Empty)
					EmpListIR8AAdjustment = EmpListIR8AAdjustment.Substring(0, EmpListIR8AAdjustment.Length - 3);
				if (EmpListIR8AAdjustment1 != string.Empty)
					EmpListIR8AAdjustment1 = EmpListIR8AAdjustment1.Substring(0, EmpListIR8AAdjustment1.Length - 1);

				// Stored on item so GenerateIRAS receives the adjustment employees as
				// sIR8A_Adj_EmpList.
				item.sIR8A_Adj_EmpList = EmpListIR8AAdjustment;

				// Original batch 'O' records its adjustment count in TotalAdjustmentOriginal;
				// every other batch indicator uses TotalAdjustment.
				if (item.sBatchIndicator == "O")
				{
					cout.TotalAdjustmentOriginal = dt_IR8A.Rows.Count.ToString();
				}
				else
				{
					cout.TotalAdjustment = dt_IR8A.Rows.Count.ToString();
				}
			}

			// Reads the first IR8APARA row for the year to get the bonus, NSP, address-copy and
			// casual CPF settings used by the later queries.
			sSQL = "" +
						" SELECT  TOP 1 " +
						"[PAID_1997_1998],AUTO_COMPUTE_RESIDENCE,[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1,METHOD, COMM_PERIOD2,1998_BONUS_DECLARED,AUTHORISED_PERSON,TELNO AS TEL,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,NSP1,NSP2,COPY_COMPANY_ADDRESS " +
						" FROM IR8APARA " +
						" WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";
			// This company filter recurs in every IR8APARA lookup below. In MCO mode, years before
			// 2017 match COMPANY_CODE and later years match CO_REG through the RCB parameter;
			// other deployments filter on year only.
			if (PayrollSession.IsMcoVersion == "1")
			{
				if (Convert.ToInt32(item.sYear) < 2017)
					sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY";
				else
					sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
			}
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Param", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			// With no parameter row, every setting keeps its default. StrCommP and strPAID stay
			// empty, so the bonus runs from sFromPeriod to sToPeriod and the BONUSP% sum is
			// cleared. The NSP codes on item keep whatever the caller left there.
			if (DbConn.dbDataSet.Tables["dt_Param"] != null && DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
			{
				// Flags are stored as text, and only an exact 'T' counts as true.
				// AUTO_COMPUTE_RESIDENCE is compared untrimmed; COPY_COMPANY_ADDRESS is trimmed
				// first.
				item.bAutoComputeResidentValue = (DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T" ? true : false);
				item.NSP_CODE1 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP1"].ToString().Trim();
				item.NSP_CODE2 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP2"].ToString().Trim();
				strAddCopyAddres = (DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T" ? true : false);
				strCasualCPFMethod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["METHOD"].ToString().Trim();
				strPAID = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PAID_1999"].ToString().Trim();
				// BONUS_PERIOD_NEXT survives only when strPAID is neither 'T' nor 'F' nor empty,
				// because those three values overwrite bonspToperidod below.
				bonspToperidod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD_NEXT"].ToString();
				strCommFP = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
				StrCommP = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();

				// BONUS_PERIOD is yyyyMM text. Appending 01 parses it as the first day of the
				// month, AddMonths(1) steps forward, and the result is rebuilt as yyyyMM with a
				// two-digit month, so month 12 rolls into month 01 of the following year. A value
				// that is not six digits makes ParseExact throw here.
				if (StrCommP == "T")
					strCommFP = DateTime.ParseExact(strCommFP+"01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1).Year.ToString() + DateTime.ParseExact(strCommFP + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1).Month.ToString().PadLeft(2, '0');
			}

			// Sits outside the parameter block, so the sFromPeriod default also applies when no
			// IR8APARA row exists.
			if (StrCommP != "T")
			{
				strCommFP = item.sFromPeriod;
			}

			// Fixes the end of the BONUSP% range at February of item.iIrasYear; for an IRAS year Y
			// the period becomes Y02.
			if (strPAID == "T")
			{
				bonspToperidod = (Convert.ToString(item.iIrasYear) + "02");
			}

			if (strPAID == "F" || strPAID == "")
			{
				bonspToperidod = item.sToPeriod;
				strBonusPayCode = "";
			}

			// StrNSP becomes January of the end period's year, so an end of Y02 gives Y01. An
			// empty end period leaves StrNSP empty.
			if (bonspToperidod != string.Empty)
			{
				StrNSP = bonspToperidod.Substring(0, 4) + "01";
			}

			// Each non-empty NSP code joins the NSP pay code list in quoted IN form.
			if (item.NSP_CODE1 != string.Empty)
				CommissionFunc = CommissionFunc + "','" + item.NSP_CODE1;
			if (item.NSP_CODE2 != string.Empty)
				CommissionFunc = CommissionFunc + "','" + item.NSP_CODE2;


			// The two employee queries differ only slightly. The '0' form maps sexes other than
			// M/F to empty and shows BANK_NAME only outside e-submission. The other form maps
			// every non-M sex to FEMALE and also shows BANK_NAME when item.ISXML is set.
			if (item.sFilterValue == "0")
			{
				#region employeeother
				// Main employee query: identity, dates and home address. HIRED_DATE is also kept
				// as FIXED_HIRED_DATE, untouched by the later date changes. IC and FUNDCHECK both
				// test the first NEW_IC character: S or T gives NRIC and CPF, anything else gives
				// FIN and DPF. The print flag is inlined as 'T' or 'F', so EMPNO holds 'Employee
				// No: ' plus EMP_NO only when it is set.
				sSQL = " SELECT EMP_NO,EMP_NAME,NEW_IC,PASSPORT_NO,EMP_PASS_AC_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,DOB,HIRED_DATE,TERMINATION_DATE,HIRED_DATE AS FIXED_HIRED_DATE, " +
					" CASE " +
					" WHEN EMPLOYEE.SEX='M' THEN 'MALE'" +
					" WHEN EMPLOYEE.SEX='F' THEN 'FEMALE'" +
					" ELSE ''" +
					" END " +
					" SEX, " +

					//CR-029087 SHOW EMPNO
					 " CASE WHEN '" + (item.bIsPrintEmpNo ? 'T' : 'F').ToString() + "' = 'T' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO," +

					" CASE" +
					" WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'" +
					" WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'" +
					" ELSE 'FIN' END IC," +

					" CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T') " +
					" THEN 'CPF' ELSE 'DPF' END FUNDCHECK," +

					 "(SELECT  TOP 1 COMM_PERIOD1 FROM IR8APARA WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";

				// The optional company filter must go in before the COMMISSION_FROM subquery is
				// closed on the next statement.
				if (PayrollSession.IsMcoVersion == "1")
				{
					if (Convert.ToInt32(item.sYear) < 2017)
						sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY";
					else
						sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
				}

				sSQL += ")[COMMISSION_FROM],\r\n" +
					 "(SELECT  TOP 1 COMM_PERIOD2 FROM IR8APARA WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";
				
				if (PayrollSession.IsMcoVersion == "1")
				{
					if (Convert.ToInt32(item.sYear) < 2017)
						sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY";
					else
						sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
				}

				// MARITAL_STATUS and NATIONAL_CODE become trimmed descriptions from CODE rows of
				// category MAS and NAT; a code with no matching row yields NULL.
				sSQL += ")[COMMISSION_TO],\r\n" +
					 "(SELECT RTRIM([" + "DESC" + "]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS," +
					 "(SELECT DISTINCT RTRIM([" + "DESC" + "]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE," +
					 "RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,";
				// E-submission adds empty address slots, with ADDRESSTYPE starting at 0, that the
				// address loop fills from dt_AddressIRAS. It also adds an IR8ACODE nationality
				// code, where both SPR and PR look up 'SPR - ' plus CITIZEN_CODE. COMM_PAYMENT
				// comes from the parameter row, and FROMDATE/TODATE are seeded with the raw hire
				// and termination dates.
				if (item.IsESubmission)
				{
					sSQL = sSQL + "\r\n 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,\r\n" +
						" (SELECT CODE FROM IR8ACODE WHERE \r\n" +
						" IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '" + 
						"+EMPLOYEE.CITIZEN_CODE \r\n WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '" + 
						"+EMPLOYEE.CITIZEN_CODE \r\n ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, \r\n" +
						" SEX GENDER,EMP_PASS_AC_NO,\r\n" +
						" (SELECT  TOP 1 COMM_PAYMENT FROM IR8APARA WHERE [" + @"YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";
					if (PayrollSession.IsMcoVersion == "1")
					{
						if (Convert.ToInt32(item.sYear) < 2017)
							sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY";
						else
							sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
					}
					sSQL = sSQL + ")COMM_PAYMENT,";
					// FROMDATE and TODATE are only placeholders here; the e-submission date loop
					// replaces both for every main row.
					sSQL += "(SELECT EMPLOYEE.HIRED_DATE) FROMDATE,(SELECT EMPLOYEE.TERMINATION_DATE) TODATE,";
					// ID_NOS comes from IRDX8A, where REC_ID and BATCH_IND must both equal the
					// batch. The CASE keeps the column name BANK_ID but swaps the value for a
					// single character. Any id not listed, including NULL, becomes '4'.
					sSQL = sSQL + "\r\n" +
						" (SELECT ID_NOS FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMPLOYEE.EMP_NO" +
						" " + " AND REC_ID = " + DbConn.ParamSyntax + "BATCH" + " " + " AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH" + " " + 
						" AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)ID_NOS, \r\n" +
						" CASE BANK_ID \r\n" +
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

				// Outside e-submission, the bank id is shown as a name in BANK_NAME, with OTHERS
				// for ids not listed.
				if (!item.IsESubmission)
				{
					sSQL = sSQL + "\r\n" +
						" CASE BANK_ID \r\n" +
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
						" WHEN '7302' THEN 'MAYBANK SINGAPORE LIMITED' \r\n" +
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
				
				// OCCUPATION and the ER_ employer columns start empty and are filled from service
				// or MCO data below. The comma join on COMPANY_CODE = C.CompanyCode keeps only
				// employees whose company has a COMPANIES row, and the employee list is inlined in
				// escaped form.
				sSQL = sSQL + "\r\n" +
						      " ''OCCUPATION_CODE,''OCCUPATION\r\n" +
						      " ,RTRIM(E_PASS)E_PASS, '' ER_ADDR1,'' ER_ADDR2,'' ER_ADDR3,'' ER_POSTAL,'' ER_NAME\r\n" +
						      " FROM EMPLOYEE,COMPANIES C\r\n" +
						      " WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "')\r\n" +
						      " AND COMPANY_CODE = C.CompanyCode " +
						      " ORDER BY EMP_NO";
			}
			else
			{
				// Alternate form used when sFilterValue is not '0'. It has the same columns in a
				// different order, apart from the differences noted on the first branch.
				sSQL = " SELECT EMP_NO,NEW_IC,PASSPORT_NO,EMP_PASS_AC_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,EMP_NAME,DOB,HIRED_DATE,TERMINATION_DATE,HIRED_DATE AS FIXED_HIRED_DATE, " +
					" CASE " +
					" WHEN EMPLOYEE.SEX='M' THEN 'MALE'" +
					" ELSE 'FEMALE'" +
					" END " +
					" SEX,\r\n" +

					//CR-029087 SHOW EMPNO
					" CASE WHEN '" + (item.bIsPrintEmpNo ? 'T' : 'F').ToString() + "' = 'T' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO," +

					" CASE" +
					" WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'" +
					" WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'" +
					" ELSE 'FIN' END IC," +

					" CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T') " +
					" THEN 'CPF' ELSE 'DPF' END FUNDCHECK," +

					 "(SELECT  TOP 1 COMM_PERIOD1 FROM IR8APARA WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";

				if (PayrollSession.IsMcoVersion == "1")
				{
					if (Convert.ToInt32(item.sYear) < 2017)
						sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY";
					else
						sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
				}

				sSQL += ")[COMMISSION_FROM],\r\n" +
					 "(SELECT  TOP 1 COMM_PERIOD2 FROM IR8APARA WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";

				if (PayrollSession.IsMcoVersion == "1")
				{
					if (Convert.ToInt32(item.sYear) < 2017)
						sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY";
					else
						sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
				}

				sSQL += ")[COMMISSION_TO],\r\n" +
					 "(SELECT RTRIM([" + "DESC" + "]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS," +
					 "(SELECT DISTINCT RTRIM([" + "DESC" + "]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE," +
					 "RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,";
				if (item.IsESubmission)
				{
					sSQL = sSQL + "\r\n 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,\r\n" +
						" (SELECT CODE FROM IR8ACODE WHERE \r\n" +
						" IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '" +
						"+EMPLOYEE.CITIZEN_CODE \r\n WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '" +
						"+EMPLOYEE.CITIZEN_CODE \r\n ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, \r\n" +
						" SEX GENDER,EMP_PASS_AC_NO,\r\n" +
						" (SELECT  TOP 1 COMM_PAYMENT FROM IR8APARA WHERE [" + @"YEAR" + "]=" + DbConn.ParamSyntax + "YEAR";
					if (PayrollSession.IsMcoVersion == "1")
					{
						if (Convert.ToInt32(item.sYear) < 2017)
							sSQL += " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY";
						else
							sSQL += " AND CO_REG = " + DbConn.ParamSyntax + "RCB";
					}
					sSQL = sSQL + ")COMM_PAYMENT,";
					sSQL += "(SELECT EMPLOYEE.HIRED_DATE) FROMDATE,(SELECT EMPLOYEE.TERMINATION_DATE) TODATE,";
					sSQL = sSQL + "\r\n" +
						" (SELECT ID_NOS FROM IRDX8A WHERE [" + "YEAR" + "]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = EMPLOYEE.EMP_NO" +
						" " + " AND REC_ID = " + DbConn.ParamSyntax + "BATCH" + " " + " AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH" +
						" AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)ID_NOS, \r\n" +
						" CASE BANK_ID \r\n" +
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

				// Unlike the first form, BANK_NAME is also produced for e-submission runs that are
				// XML, so such rows carry both the coded BANK_ID and the name.
				if (!item.IsESubmission || item.ISXML)
				{
					sSQL = sSQL + "\r\n" +
						" CASE BANK_ID \r\n" +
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

				sSQL = sSQL + "\r\n" +
							  " ''OCCUPATION_CODE,''OCCUPATION\r\n" +
							  " ,RTRIM(E_PASS)E_PASS, '' ER_ADDR1,'' ER_ADDR2,'' ER_ADDR3,'' ER_POSTAL,'' ER_NAME\r\n" +
							  " FROM EMPLOYEE,COMPANIES C\r\n" +
							  " WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "')\r\n" +
							  " AND COMPANY_CODE = C.CompanyCode " +
							  " ORDER BY EMP_NO";
			}
			#endregion

			// Opened as dt_IR8E_MAIN. The merge, resident value and zero-removal steps later look
			// this table up again by that name.
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_MAIN", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			DataTable dt_IR8EMAIN_P = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];

			#region Occupationcode
			// MCO mode walks each employee's service rows from last to first. A row whose code is
			// RESIGNED, TERMINATED or PURGE and whose effective date falls in the report year sets
			// TERMINATION_DATE and clears a HIRED_DATE from another year. When instead the row
			// after it in the array had such a status and the current date is in the year, a
			// HIRED_DATE from another year becomes that date and TERMINATION_DATE is cleared.
			if (item.IsMcoVersion)
			{
				if (dt_Oneemp != null && dt_Oneemp.Rows.Count > 0 && dt_IR8EMAIN_P != null && dt_IR8EMAIN_P.Rows.Count > 0)
				{
					foreach (DataRow dr in dt_IR8EMAIN_P.Rows)
					{
						DataRow[] drEmpServ = dt_Oneemp.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drEmpServ.Count() > 0)
						{
							for (int i = drEmpServ.Length - 1; i >= 0; i--)
							{
								// The last array element has no following row, so its pre_Code is
								// empty and only the first test can match it.
								string pre_Code = (i + 1 < drEmpServ.Length) ? drEmpServ[i + 1]["CODE"].ToString().Trim().ToUpper() : string.Empty;
								string cur_Code = drEmpServ[i]["CODE"].ToString().Trim().ToUpper();
								Object cur_EffectiveDate = drEmpServ[i]["PAY_EFFECTIVE_DATE"];
								string[] empstatus = { "RESIGNED", "TERMINATED", "PURGE" };
								DateTime dtEffectiveDate;
								bool isDate = DateTime.TryParse(cur_EffectiveDate.ToString(), out dtEffectiveDate);
								// A row whose effective date does not parse is skipped entirely,
								// for dates and status alike.
								if (!isDate)
									continue;
									

								// Codes are compared trimmed and upper-cased, and the year is
								// compared as text against item.sYear, so a year string with
								// spaces would never match.
								if (empstatus.Contains(cur_Code) && dtEffectiveDate.Year.ToString() == item.sYear)
								{
									dr["TERMINATION_DATE"] = cur_EffectiveDate;
									DateTime dtHiredDate;
									if (DateTime.TryParse(dr["HIRED_DATE"].ToString(), out dtHiredDate) && dtHiredDate.Year.ToString() != item.sYear)
										dr["HIRED_DATE"] = DBNull.Value;
								}
								else
								{
									if (pre_Code != string.Empty && empstatus.Contains(pre_Code) && dtEffectiveDate.Year.ToString() == item.sYear)
									{
										DateTime dtHiredDate;
										if (DateTime.TryParse(dr["HIRED_DATE"].ToString(), out dtHiredDate) && dtHiredDate.Year.ToString() != item.sYear)
											dr["HIRED_DATE"] = cur_EffectiveDate;
										dr["TERMINATION_DATE"] = DBNull.Value;

									}
								}
							}

							// Occupation always comes from the first matching service row,
							// whatever the date loop above decided.
							dr["OCCUPATION"] = drEmpServ[0]["OCCUPATION"];
							dr["OCCUPATION_CODE"] = drEmpServ[0]["OCCUPATION"];
						}
					}
				}
			}
			else
			{
				// Non-MCO mode copies OCCUPATION from each service row onto the employee's first
				// main row. When an employee has several service rows, the last one visited wins.
				if (dt_Oneemp != null && dt_Oneemp.Rows.Count > 0 && dt_IR8EMAIN_P != null && dt_IR8EMAIN_P.Rows.Count > 0)
				{
					foreach (DataRow dr in dt_Oneemp.Rows)
					{
						DataRow[] drEmpServ = dt_IR8EMAIN_P.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drEmpServ.Count() > 0)
						{
							drEmpServ[0]["OCCUPATION"] = dr["OCCUPATION"];
							drEmpServ[0]["OCCUPATION_CODE"] = dr["OCCUPATION"];
						}
					}
				}
			}

			// When an MCO session is working on company ALL, the latest codes per employee
			// override the occupation and fill the employer name and address columns left empty by
			// the main query.
			if (PayrollSession.IsMcoVersion == "1" && ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).SCompanyCode.ToString().Trim() == "ALL")
			{
				DataTable dtMcoall = GetEmpProsLatestCodesForMcoAll(item, bWithTrans, DbConn);

				if (dtMcoall != null && dtMcoall.Rows.Count > 0 && dt_IR8EMAIN_P != null && dt_IR8EMAIN_P.Rows.Count > 0)
				{
					foreach (DataRow dr in dtMcoall.Rows)
					{
						DataRow[] drEmpServ = dt_IR8EMAIN_P.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drEmpServ.Count() > 0)
						{
							drEmpServ[0]["OCCUPATION"] = dr["OCCUPATION"];
							drEmpServ[0]["OCCUPATION_CODE"] = dr["OCCUPATION"];
							drEmpServ[0]["ER_ADDR1"] = dr["ER_ADDR1"];
							drEmpServ[0]["ER_ADDR2"] = dr["ER_ADDR2"];
							drEmpServ[0]["ER_ADDR3"] = dr["ER_ADDR3"];
							drEmpServ[0]["ER_POSTAL"] = dr["ER_POSTAL"];
							drEmpServ[0]["ER_NAME"] = dr["ER_NAME"];
						}
					}
				}
			}
			#endregion


			#region Fixed Hired Date for Multiple Compnay Code
			// Hire and resignation dates across company codes come from
			// CommonAdapter.GetIrasHiredDate. Its failure returns false with DbConn.ErrMsg.
			DataTable dt_IR8EMP_HIRED = new DataTable();
			if (!cAdapter.GetIrasHiredDate(ref DbConn, bWithTrans, item, ref dt_IR8EMP_HIRED))
			{
				sErrMsg = DbConn.ErrMsg;
				return false;
			}

			if (dt_IR8EMP_HIRED != null && dt_IR8EMP_HIRED.Rows.Count > 0)
			{
				foreach (DataRow drHiredRow in dt_IR8EMP_HIRED.Rows)
				{
					DataRow[] drFilterRow = dt_IR8EMAIN_P.Select("EMP_NO = '" + EscapeSqlLiteral(drHiredRow["EMP_NO"].ToString().Trim()) + "'");
					if (drFilterRow != null && drFilterRow.Length > 0)
					{
						// A hire date in the report year is copied. Otherwise e-submission still
						// copies it, and the date loop later turns a hire date from another year
						// into 1 January; other modes clear HIRED_DATE.
						if (drHiredRow["HIRED_DATE"].ToString() != String.Empty && Convert.ToDateTime(drHiredRow["HIRED_DATE"]).Year == Convert.ToInt32(item.sYear))
						{
							drFilterRow[0]["HIRED_DATE"] = drHiredRow["HIRED_DATE"];
						}
						else
						{
							if(item.IsESubmission)
								drFilterRow[0]["HIRED_DATE"] = drHiredRow["HIRED_DATE"];
							else
								drFilterRow[0]["HIRED_DATE"] = DBNull.Value;
						}

						// A resignation in the report year or the year before becomes
						// TERMINATION_DATE. Otherwise e-submission copies the value anyway,
						// possibly empty, and other modes clear it.
						if (drHiredRow["RESIGNATION_DATE"].ToString() != String.Empty &&
							(Convert.ToDateTime(drHiredRow["RESIGNATION_DATE"]).Year == Convert.ToInt32(item.sYear) ||
							 Convert.ToDateTime(drHiredRow["RESIGNATION_DATE"]).Year == Convert.ToInt32(item.sYear) - 1))
						{
							drFilterRow[0]["TERMINATION_DATE"] = drHiredRow["RESIGNATION_DATE"];
						}
						else
						{
							if(item.IsESubmission)
								drFilterRow[0]["TERMINATION_DATE"] = drHiredRow["RESIGNATION_DATE"];
							else
								drFilterRow[0]["TERMINATION_DATE"] = DBNull.Value;
						}
					}
				}
			}
			#endregion

			// Company address rows of type 'C'. Only the first one is used as the fallback
			// address.
			DataTable dt_Addressbook = new DataTable();

			// Copy Employer Address from Company Profile - Copy Company Address & Postal Code when the field is empty
			if (strAddCopyAddres == true)
			{
				sSQL = "SELECT * FROM ADDRESSES WHERE ADDRESSTYPE = 'C' AND COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY ";
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_Addressbook, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
			}

			// Reads the casual allowance setting from the first row and first column of
			// CasualAllowance, trimmed.
			if (PayrollSession.CasualLabourSystem == "1")
			{
				DataTable dtCasual = new DataTable();
				sSQL = "SELECT LUMP_EE_ER FROM CasualAllowance";
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtCasual, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				if (dtCasual != null && dtCasual.Rows.Count > 0)
				{

					StrCasualAllowance = dtCasual.Rows[0][0].ToString().Trim();

				}

			}

			// Default addresses with their IRAS country mapping. An employee whose address country
			// has no mapping, or whose nationality row has IRAS_NAT_CODE '300', gets no row here.
			sSQL = @"
				SELECT EMP_NO,ADDRESSTYPE,IA.IrasCountry AS COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,			
				LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE  			
				FROM Addresses AS A		
				INNER JOIN IRAS_ADDRESS_COUNTRY AS IA		
				ON A.Country = IA.EmpAddressCountry 		
				INNER JOIN IRAS_NAT_2007 AS INAT		
				ON INAT.COUNTRY = IA.IrasCountry		
				WHERE EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') 		
				  AND ISDEFAULT = 'T' 		
				 AND INAT.IRAS_NAT_CODE <> '300' 	";


			// Opened into the shared data set so rows can be added and looked up by EMP_NO below.
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			DataTable dt_AddressIRAS = DbConn.dbDataSet.Tables["dt_AddressIRAS"];
			// With the copy-company-address setting on, two cases are handled. An employee with no
			// IRAS address row gets a new row from the company address, with type 6, country
			// SINGAPORE and code 301. An employee whose row has both ADDRESS1 and BLOCKNO blank
			// gets only the four address fields copied in.
			if (strAddCopyAddres == true && dt_Addressbook.Rows.Count > 0)
			{
				if (dt_IR8EMAIN_P != null && dt_IR8EMAIN_P.Rows.Count > 0)
				{
					foreach (DataRow dr in dt_IR8EMAIN_P.Rows)
					{
						DataRow[] drFilterRow = dt_AddressIRAS.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
                        if (drFilterRow == null || drFilterRow.Length == 0)
						{
							DataRow dRow = dt_AddressIRAS.NewRow();
							dRow["EMP_NO"] = dr["EMP_NO"];
							dRow["ADDRESS1"] = dt_Addressbook.Rows[0]["ADDRESS1"];
							dRow["ADDRESS2"] = dt_Addressbook.Rows[0]["ADDRESS2"];
							dRow["ADDRESS3"] = dt_Addressbook.Rows[0]["ADDRESS3"];
							dRow["POSTAL"] = dt_Addressbook.Rows[0]["POSTAL"];
							dRow["ADDRESSTYPE"] = "6";
							dRow["COUNTRY"] = "SINGAPORE";
							dRow["IRAS_COUNTRY_CODE"] = "301";
							dt_AddressIRAS.Rows.Add(dRow);
						}
                        else
						{
							if (drFilterRow[0]["ADDRESS1"].ToString().Trim() == string.Empty && drFilterRow[0]["BLOCKNO"].ToString().Trim() == string.Empty)
							{
								drFilterRow[0]["ADDRESS1"] = dt_Addressbook.Rows[0]["ADDRESS1"];
								drFilterRow[0]["ADDRESS2"] = dt_Addressbook.Rows[0]["ADDRESS2"];
								drFilterRow[0]["ADDRESS3"] = dt_Addressbook.Rows[0]["ADDRESS3"];
								drFilterRow[0]["POSTAL"] = dt_Addressbook.Rows[0]["POSTAL"];
							}
						}
					}
				}
			}
			// Commits the added and edited address rows before the per-employee lookups read them.
			dt_AddressIRAS.AcceptChanges();

			// E-submission date rules. TODATE is the termination date when it falls in the report
			// year; otherwise TERMINATION_DATE is cleared and TODATE is 31 December of the report
			// year, or of the year before when item.ISSUPP is set. FROMDATE is the hire date when
			// it falls in the report year; otherwise it is 1 January, with the same ISSUPP shift.
			// Example: report year Y, hired in Y-3, not terminated, not ISSUPP, gives FROMDATE 1
			// Jan Y and TODATE 31 Dec Y.
			if (item.IsESubmission)
			{
				if (dt_IR8EMAIN_P != null && dt_IR8EMAIN_P.Rows.Count > 0)
				{
					foreach (DataRow dr in dt_IR8EMAIN_P.Rows)
					{
						#region HIRED / TERMINATION DATE
						if (dr["TERMINATION_DATE"].ToString() != string.Empty)
						{
							if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year != Convert.ToInt32(item.sYear))
							{
								dr["TERMINATION_DATE"] = DBNull.Value;
							        
								if (item.ISSUPP)
									dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31");
								else
									dr["TODATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31");
							}
							else
							{
								dr["TODATE"] = Convert.ToDateTime(dr["TERMINATION_DATE"]);
							}
						}
						else
						{
						    if (item.ISSUPP)
								dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31");
							else
								dr["TODATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31");
						}
						if (dr["HIRED_DATE"].ToString() != string.Empty)
						{
							if (Convert.ToDateTime(dr["HIRED_DATE"]).Year != Convert.ToInt32(item.sYear))
							{
								if (item.ISSUPP)
									dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-01-01");
								else
									dr["FROMDATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-01-01");
							}
							else
							{
								dr["FROMDATE"] = Convert.ToDateTime(dr["HIRED_DATE"]);
							}
						}
						else
						{
							if (item.ISSUPP)
								dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-01-01");
							else
								dr["FROMDATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-01-01");
						}
						#endregion

						#region ADDRESS

						// Among several address rows, the first one with a non-empty ADDRESS1 and
						// type 6 or 2 is chosen, whichever comes first. If none qualifies, the
						// first row is used.
						DataRow[] drAddress = dt_AddressIRAS.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");

						if (drAddress.Length > 0)
						{

							int TmpRowNo = 0;

							if (drAddress.Length > 1)
							{
								for (int i = 0; i < drAddress.Length; i++)
								{

									if (drAddress[i]["ADDRESS1"].ToString().Trim() != string.Empty && drAddress[i]["ADDRESSTYPE"].ToString().Trim() == "6")
									{
										TmpRowNo = i;
										break;
									}
									else if (drAddress[i]["ADDRESS1"].ToString().Trim() != string.Empty && drAddress[i]["ADDRESSTYPE"].ToString().Trim() == "2")
									{
										TmpRowNo = i;
										break;
									}

								}
							}
							dr["ADDRESSTYPE"] = drAddress[TmpRowNo]["ADDRESSTYPE"];
							dr["ADDRESS_COUNTRY"] = drAddress[TmpRowNo]["COUNTRY"];
							dr["ADDRESS1"] = drAddress[TmpRowNo]["ADDRESS1"];
							dr["ADDRESS2"] = drAddress[TmpRowNo]["ADDRESS2"];
							dr["ADDRESS3"] = drAddress[TmpRowNo]["ADDRESS3"];
							dr["POSTAL"] = drAddress[TmpRowNo]["POSTAL"];
							dr["BLOCKNO"] = drAddress[TmpRowNo]["BLOCKNO"];
							dr["STREETNAME"] = drAddress[TmpRowNo]["STREETNAME"];
							dr["LEVEL"] = drAddress[TmpRowNo]["LEVEL"];
							dr["UNIT"] = drAddress[TmpRowNo]["UNIT"];
							dr["IRAS_COUNTRY_CODE"] = drAddress[TmpRowNo]["IRAS_COUNTRY_CODE"];

						}

						#endregion

						// E-submission always reports the commission period as the whole requested
						// range, whatever the parameter row holds.
						dr["COMMISSION_FROM"] = item.sFromPeriod;
						dr["COMMISSION_TO"] = item.sToPeriod;

					}
					dt_IR8EMAIN_P.AcceptChanges();
				}
			}
			else
			{
				// Other modes keep a termination date only if it falls in the report year or the
				// year before, and clear hire dates from earlier years.
				if (dt_IR8EMAIN_P != null && dt_IR8EMAIN_P.Rows.Count > 0)
				{
					foreach (DataRow dr in dt_IR8EMAIN_P.Rows)
					{
						#region TERMINATION DATE
						if (dr["TERMINATION_DATE"].ToString() != string.Empty)
						{
							if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year != Convert.ToInt32(item.sYear) &&
							    Convert.ToDateTime(dr["TERMINATION_DATE"]).Year != Convert.ToInt32(item.sYear) - 1)
								dr["TERMINATION_DATE"] = DBNull.Value;
						}
						#endregion

						if (item.IsESubmission == false)
						{
							#region HIRED DATE
							if (dr["HIRED_DATE"] != null && dr["HIRED_DATE"].ToString() != string.Empty && Convert.ToDateTime(dr["HIRED_DATE"]).Year < Convert.ToInt32(item.sYear))
								dr["HIRED_DATE"] = DBNull.Value;
							#endregion

							#region NEW IC
							// An empty NEW_IC is replaced by the pass account number, or by the
							// passport number when that is also empty, and IC is set to FIN.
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
							#endregion
						}

						#region ADDRESS
						// The IRAS address replaces the home address. ADDR3 becomes the country
						// when ADDRESS3 is blank or equals the country ignoring case; otherwise it
						// is 'ADDRESS3, COUNTRY', so 'X' and 'Y' give 'X, Y'.
						DataRow[] drfilter1 = dt_AddressIRAS.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
						if (drfilter1.Length > 0)
						{
							dr["ADDR1"] = drfilter1[0]["ADDRESS1"].ToString().Trim();
							dr["ADDR2"] = drfilter1[0]["ADDRESS2"].ToString().Trim();

							if (drfilter1[0]["ADDRESS3"].ToString().Trim() == string.Empty)
								dr["ADDR3"] = drfilter1[0]["COUNTRY"].ToString().Trim();
							else if (drfilter1[0]["ADDRESS3"].ToString().Trim().ToUpper() == drfilter1[0]["COUNTRY"].ToString().Trim().ToUpper())
								dr["ADDR3"] = drfilter1[0]["COUNTRY"].ToString().Trim();
							else
								dr["ADDR3"] = drfilter1[0]["ADDRESS3"].ToString().Trim() + ", " + drfilter1[0]["COUNTRY"].ToString().Trim();

							dr["POSTAL_CODE"] = drfilter1[0]["POSTAL"];
						}
						#endregion
					}
					dt_IR8EMAIN_P.AcceptChanges();
				}
			}

			// Income query. Each amount is a correlated SUM of P.AMT_EE, through Query.Decrypt,
			// for the employee. Trial-run rows are excluded, the sum is limited to this company in
			// MCO mode, and it covers FROMPERIOD..TOPERIOD for the listed transaction types and
			// the pay code list item holds for that line. BONUS adds sPayCodeBonus from strCommFP
			// plus codes LIKE strBonusPayCode from StrNSP to bonspToperidod. LIPD and OTHER_FUND
			// sum absolute values, and ISNULL turns no rows into 0.
			sSQL = @"
			  SELECT EMP_NO,EMP_NAME,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)GROSSWAGE
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','RESTDAY','ALLOW')
				AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE,
			" + strIncomeRound + @"((ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)BONUS
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + "COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN '" + strCommFP + @"' AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeBonus + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))+
				(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)BONUS 
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO 
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
                AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) 
                AND P.PERIOD BETWEEN '" + StrNSP + @"' AND '" + bonspToperidod + @"' 
                AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME') 
                AND P.PAYCODE LIKE '" + strBonusPayCode + @"'
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))BONUS, 
			ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0) NSP
				FROM P_HTRX P 
                WHERE P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + CommissionFunc + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)NSP,
			ISNULL((SELECT " + strIncomeRound + "(ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)) DIRECTORFEE
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)DIRECTORFEE,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)COMMISSIONAMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)PENSIONAMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodePension + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))PENSIONAMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)TRANSAMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeTransPort + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))TRANSAMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)ENTERAMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCOdeEntertainment + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ENTERAMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)OTHERAMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeOther + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERAMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)GRATUITY_AMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeGratuity + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GRATUITY_AMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)NOTICEPAY_AMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)COMPENSATION_AMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeCompensation + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)EX_GRATIA_AMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeExGratia + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)OTHERS_AMT
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeOtherLumpSum + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERS_AMT,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @"),0)BENEFIT_IN_KIND
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW')
				AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @")),0)LIPD
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sLifeInsuranceDeduction + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))LIPD,
			" + strIncomeRound + @"(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @")),0)OTHER_FUND
				FROM P_HTRX P 
				WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
				" + (item.IsMcoVersion ? " AND (P.COMPANY = " + DbConn.ParamSyntax + @"COMPANY)" : "") + @"
				AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
				AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
				AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
				AND P.PAYCODE IN ('" + item.sPayCodeOtherFundContribution + @"')
				AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHER_FUND,
			I.S45, 
			CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''
			THEN (SELECT  TOP 1 DIRECTOR_APPROVAL
			FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			  ((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "")
			  + @")
			ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,
			(SELECT  TOP 1 [" + "1998_BONUS_DECLARED"+ "] FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@")[BONUS_APPROVAL],
			CASE WHEN ISNULL(I.INCOME_TAX,'')= ''
			THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END
			FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@")
			WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES'
			WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX,
			CASE WHEN ISNULL(I.INCOME_TAX,'')='P'
			THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, 
			CASE WHEN ISNULL(INCOME_TAX,'') ='H'
			THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,
			CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@") = 'T' 
			THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,
			I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,
			I.REMARK,
			I.IS_MANDATORY,I.IS_CHARGED,
			SUM(ISNULL(I.ACCRUED_2,0))ACCRUED_2,
			SUM(ISNULL(I.ACCRUED_1,0))ACCRUED_1,
			I.DETAIL_SHARE,
			SUM(ISNULL(I.FUND_PAID_EMPLOYER,0))FUND_PAID_EMPLOYER,
			SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + @",0)) EXEMPT_INCOME,
			SUM(ISNULL(I.AV_RENT_EMPLOYER,0))AV_RENT_EMPLOYER,
			SUM(ISNULL(I.OTHER_CPFEE,0))OTHER_CPFEE,
			SUM(ISNULL(I.OTHER_CPFER,0))OTHER_CPFER,
			SUM(ISNULL(I.VARIANCE_ER,0))VARIANCE_ER,
			SUM(ISNULL(I.OVERSEA_CONT_EE,0))OVERSEA_CONT_EE,I.TAX_REMARK,
			ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,
			SUM(ISNULL(I.LIFE_INSURANCE,0))LIFE_INSURANCE,
			SUM(ISNULL(I.AV_RENT_EMPLOYEE,0))AV_RENT_EMPLOYEE,
			I.RETRENCH_APPR_DATE,
			SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + @",0)) DIRECTOR_FEE_IRDX8A,
			SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + @",0)) DIRECTOR_FEE,

			''FUNDCHECK,
			I.ID_NOS,
            CASE ISNULL(I.OVERSEAPOSTING,'') 
			WHEN  '' THEN 'NA' 
			WHEN 'F'  THEN 'Full Year' 
			WHEN 'P' THEN 'Part of the Year' 
			END OVERSEAPOSTING,
			I.ID_TYPE,
			EXEMPT_IND,
			" + strIncomeRound + @"(SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + @",0)))EXEMPT_INCOME";
			// E-submission adds INCOME_TAX_TAX: the IRDX8A value when set; otherwise 'F' if the
			// parameter INCOME_TAX is 'T', else the empty I.INCOME_TAX. It also adds [25_PARA],
			// which is 'F' when the parameter INCOME_TAX is 'T' and 'N' otherwise.
			if (item.IsESubmission)
			{
				sSQL = sSQL + @"
			,CASE WHEN ISNULL(I.INCOME_TAX,'') = '' 
			THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX <> 'T' THEN I.INCOME_TAX ELSE 'F' END
                  FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
				((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				 @" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@") 
			ELSE I.INCOME_TAX END 
			INCOME_TAX_TAX,
			CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
				((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
				@") = 'T' THEN 'F' ELSE 'N' END [25_PARA]";
			}
			// Left-joins the IRDX8A rows for year, batch and company, excluding REC_ID 'P', and
			// leaves out adjustment employees, whose rows come from dt_IR8A instead. The selected
			// IRDX8A fields fall back to IR8APARA. An empty INCOME_TAX takes the parameter's
			// YES/NO, any value other than N means YES, INC_BORNE_ER is kept only for 'P' and
			// INC_BORNE_EE only for 'H'. DIRECTOR_FEE is selected twice so the IRDX8A figure can
			// later override the payroll DIRECTORFEE.
			sSQL = sSQL + @"
			 FROM EMPLOYEE
			 LEFT JOIN (SELECT *
			 FROM IRDX8A WHERE [" + "YEAR" + @"]=" + DbConn.ParamSyntax + @"YEAR "+
			 " AND IRDX8A.REC_ID != 'P' " +
			 " AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH AND COMPANYCODE=" + DbConn.ParamSyntax + @"COMPANY)I"+ 
			 " ON EMPLOYEE.EMP_NO = I.EMPCODE" + 
			 @"
			 WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') AND EMP_NO NOT IN ('" + EscapeSqlLiteralList(EmpListIR8AAdjustment) + @"')
			 GROUP BY EMP_NO,EMP_NAME,I.S45,I.DIRECTOR_APPROVAL,I.INCOME_TAX,I.INC_BORNE_ER,I.INC_BORNE_EE,I.OVERSEA_FROM,I.LUMPSUM_DESC1,
			 I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,I.DETAIL_SHARE,I.TAX_REMARK,I.RETRENCH_APPROVED,RETRENCH_APPR_DATE,I.ID_NOS,I.OVERSEAPOSTING,I.ID_TYPE,EXEMPT_IND ORDER BY EMP_NO";
	
			
			// For multi-currency, every P.AMT_EE text in the finished query is replaced by
			// P.CV_AMT_EE. This has to run after the query string is complete.
			if (PayrollSession.sMultiCurrency == "MULTI")
			{
				//change to cv_amt
				sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
			}

			// Processed-data mode discards the query just built. It reads amounts already stored
			// in IR8A2022 for the year and company, keeping the same IRDX8A fields and fallbacks.
			// CPFEE, VOLEMPER and VOLEMPEE then come from that table instead of GenerateIRAS.
			if (item.IsUseProcessedData == "1")
			{
				sSQL = @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,GROSSWAGE,BONUS,NSP,DIRECTORFEE,COMMISSIONAMT,PENSIONAMT, TRANSAMT,ENTERAMT,OTHERAMT,GRATUITY_AMT,NOTICEPAY_AMT,COMPENSATION_AMT,EX_GRATIA_AMT,OTHERS_AMT,BENEFIT_IN_KIND,LIPD,OTHER_FUND,CPFEE,VOLEMPER,VOLEMPEE, 
			I.S45, 
			CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''
			THEN (SELECT  TOP 1 DIRECTOR_APPROVAL
			FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			  ((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "")
			  + @")
			ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,
			(SELECT  TOP 1 [" + "1998_BONUS_DECLARED" + @"] FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@")[BONUS_APPROVAL],
			CASE WHEN ISNULL(I.INCOME_TAX,'')= ''
			THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END
			FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@")
			WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES'
			WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX,
			CASE WHEN ISNULL(I.INCOME_TAX,'')='P'
			THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, 
			CASE WHEN ISNULL(INCOME_TAX,'') ='H'
			THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,
			CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@") = 'T' 
			THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,
			I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,
			I.REMARK,
			I.IS_MANDATORY,I.IS_CHARGED,
			SUM(ISNULL(I.ACCRUED_2,0))ACCRUED_2,
			SUM(ISNULL(I.ACCRUED_1,0))ACCRUED_1,
			I.DETAIL_SHARE,
			SUM(ISNULL(I.FUND_PAID_EMPLOYER,0))FUND_PAID_EMPLOYER,
			SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + @",0)) EXEMPT_INCOME,
			SUM(ISNULL(I.AV_RENT_EMPLOYER,0))AV_RENT_EMPLOYER,
			SUM(ISNULL(I.OTHER_CPFEE,0))OTHER_CPFEE,
			SUM(ISNULL(I.OTHER_CPFER,0))OTHER_CPFER,
			SUM(ISNULL(I.VARIANCE_ER,0))VARIANCE_ER,
			SUM(ISNULL(I.OVERSEA_CONT_EE,0))OVERSEA_CONT_EE,I.TAX_REMARK,
			ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,
			SUM(ISNULL(I.LIFE_INSURANCE,0))LIFE_INSURANCE,
			SUM(ISNULL(I.AV_RENT_EMPLOYEE,0))AV_RENT_EMPLOYEE,
			I.RETRENCH_APPR_DATE,
			SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + @",0)) DIRECTOR_FEE_IRDX8A,
			SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + @",0)) DIRECTOR_FEE,

			''FUNDCHECK,
			I.ID_NOS,
            CASE ISNULL(I.OVERSEAPOSTING,'') 
			WHEN  '' THEN 'NA' 
			WHEN 'F'  THEN 'Full Year' 
			WHEN 'P' THEN 'Part of the Year' 
			END OVERSEAPOSTING,

			I.ID_TYPE,
			EXEMPT_IND,
			" + strIncomeRound + @"(SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", PayrollSession.IsEncrypt) + @",0)))EXEMPT_INCOME";
				if (item.IsESubmission)
				{
					sSQL = sSQL + @"
			,CASE WHEN ISNULL(I.INCOME_TAX,'') = '' 
			THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX <> 'T' THEN I.INCOME_TAX ELSE 'F' END
                  FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
						((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
						@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
						@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
					@") 
			ELSE I.INCOME_TAX END 
			INCOME_TAX_TAX,
			CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
						((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
						@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
						@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
						@") = 'T' THEN 'F' ELSE 'N' END [25_PARA]";
				}
				sSQL = sSQL + @"
			 FROM EMPLOYEE " +
		        " INNER JOIN IR8A2022 AS IR ON EMPLOYEE.EMP_NO = IR.EMP_NO "+
		        " AND IR.COMPANYCODE = " + DbConn.ParamSyntax + @"COMPANY" +
		        @" LEFT JOIN (SELECT *
			 FROM IRDX8A WHERE [" + "YEAR" + @"]=" + DbConn.ParamSyntax + @"YEAR " +
				" AND IRDX8A.REC_ID != 'P' " +
				" AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH AND COMPANYCODE=" + DbConn.ParamSyntax + @"COMPANY)I" +
				" ON EMPLOYEE.EMP_NO = I.EMPCODE" +
				@"
			 WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') AND EMPLOYEE.EMP_NO NOT IN ('" + EscapeSqlLiteralList(EmpListIR8AAdjustment) + @"')
		        AND IR.IRYEAR=" + DbConn.ParamSyntax + @"YEAR	 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,I.S45,I.DIRECTOR_APPROVAL,I.INCOME_TAX,I.INC_BORNE_ER,I.INC_BORNE_EE,I.OVERSEA_FROM,I.LUMPSUM_DESC1,
			 GROSSWAGE,BONUS,NSP,DIRECTORFEE,COMMISSIONAMT,PENSIONAMT, TRANSAMT,ENTERAMT,OTHERAMT,GRATUITY_AMT,NOTICEPAY_AMT,COMPENSATION_AMT,EX_GRATIA_AMT,OTHERS_AMT,BENEFIT_IN_KIND,LIPD,OTHER_FUND,CPFEE,VOLEMPER,VOLEMPEE,
			 I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,I.DETAIL_SHARE,I.TAX_REMARK,I.RETRENCH_APPROVED,RETRENCH_APPR_DATE,I.ID_NOS,I.OVERSEAPOSTING,I.ID_TYPE,EXEMPT_IND ORDER BY EMP_NO";

				if (PayrollSession.sMultiCurrency == "MULTI")
				{
					//change to cv_amt
					sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
				}
			}

			DataTable dt_Income_Main = new DataTable();

			// Loaded as dt_IR8E_INCOME, the table that every later step adds to, edits and prunes.
			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME", param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			DataTable dt_IR8E_INCOME = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

			DataColumn dcPB2003 = new DataColumn("PROFIT_BEFORE_2003", typeof(double));
			DataColumn dcPA2003 = new DataColumn("PROFIT_AFTER_2003", typeof(double));
			DataColumn dcServiceLength = new DataColumn("SERVICE_LENGTH", typeof(string));
			DataColumn dcContributeAmount = new DataColumn("CONTRIBUTE_AMOUNT", typeof(double));
			DataColumn dcComFrom = new DataColumn("COMMISSION_FROM", typeof(string));
			DataColumn dcComTo = new DataColumn("COMMISSION_TO", typeof(string));
			DataColumn dcRemissionAmount = new DataColumn("REMISSION_AMT", typeof(decimal));
			DataColumn dcExemptAmount = new DataColumn("EXEMPT_AMT", typeof(decimal));
			DataColumn dcProfit = new DataColumn("PROFIT", typeof(double));

			// A column added with a DefaultValue gives that value to the rows already loaded.
			// These columns therefore hold 0, or "0" for SERVICE_LENGTH, instead of DBNull on
			// every row. COMMISSION_FROM and COMMISSION_TO stay empty.
			dcPB2003.DefaultValue = 0;
			dcPA2003.DefaultValue = 0;
			dcServiceLength.DefaultValue = 0;
			dcContributeAmount.DefaultValue = 0;
			dcRemissionAmount.DefaultValue = 0;
			dcExemptAmount.DefaultValue = 0;
			dcProfit.DefaultValue = 0;

			dt_IR8E_INCOME.Columns.Add(dcPB2003);
			dt_IR8E_INCOME.Columns.Add(dcPA2003);
			dt_IR8E_INCOME.Columns.Add(dcServiceLength);
			dt_IR8E_INCOME.Columns.Add(dcContributeAmount);
			dt_IR8E_INCOME.Columns.Add(dcComFrom);
			dt_IR8E_INCOME.Columns.Add(dcComTo);
			dt_IR8E_INCOME.Columns.Add(dcRemissionAmount);
			dt_IR8E_INCOME.Columns.Add(dcExemptAmount);
			dt_IR8E_INCOME.Columns.Add(dcProfit);
			// Sums ER_REFUND and EE_REFUND per employee from IRREFUND for the year and batch.
			// item.sSubQuery is appended after the WHERE as raw SQL, so it must be empty or start
			// with a conjunction.
			sSQL = @" 
			SELECT EMP_NO, (SELECT ISNULL(SUM(ER_REFUND),0)FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + @"YEAR
			AND EMPCODE = EMP_NO AND REC_ID=" + DbConn.ParamSyntax + @"BATCH)ER_REFUND, 
			(SELECT ISNULL(SUM(EE_REFUND),0) FROM IRREFUND WHERE YEAR1 = " + DbConn.ParamSyntax + @"YEAR 
			AND EMPCODE = EMP_NO AND REC_ID=" + DbConn.ParamSyntax + @"BATCH)EE_REFUND FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sSubQuery;

			bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Refund", param);
			DataTable dt_Refund = DbConn.dbDataSet.Tables["dt_Refund"];
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			// Stock option values are added in place to the income table only for these report
			// parameters or e-submission. The call's return value is not used.
			if (item.sPARAM == "IR8ACHECK" || item.IsESubmission || item.sPARAM == "IR8A" || item.sPARAM == "IR8AGRANDTOTAL" || item.sPARAM == "ADJ")
			{
				GetStockOptionValue(dt_IR8E_INCOME, ref DbConn, bWithTrans, item);
			}

			DataTable dt_IR8S = new DataTable();

			// Employees with any IR8S row in the period and batch. A positive VARIANCE_ER for an
			// employee missing from this list is reported in CheckList8A.
			sSQL = " SELECT DISTINCT RTRIM(EMPCODE)EMPCODE FROM IR8S,EMPLOYEE WHERE PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD AND EMPLOYEE.EMP_NO <> '' " +
					"AND EMPLOYEE.EMP_NO=IR8S.EMPCODE" + item.sSubQuery + " AND IR8S.REC_ID = " + DbConn.ParamSyntax + "BATCH";

			bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_IR8S, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			// Any exception in the CPF step is caught and returned as false, with the full
			// exception text in sErrMsg.
			try
			{
				// Working values per employee, read from the CPF row: CPFEE, VOLEMPER, VOLEMPEE
				// and VARIANCE_ER, in that order.
				decimal decMohHalfEE = 0.0M;
				decimal decMohHalfER = 0.0M;
				decimal dbMohHalfEEFund = 0.0M;
				decimal MohHalfTotalEE = 0.0M;
				// The bonus range is set on the adapter before GenerateIRAS is called below.
				pIRAdapter.BonuSPFromPeriod = StrNSP;
				pIRAdapter.BonuSPToPeriod = bonspToperidod;

				// Columns the CPF and fund steps fill. VOLEMPEE is skipped in processed mode
				// because IR8A2022 already supplies it, and adding the same column name twice
				// throws.
				dt_IR8E_INCOME.Columns.Add(new DataColumn("EECONTRIBUTE", typeof(double)));
				dt_IR8E_INCOME.Columns.Add(new DataColumn("EREXCESSVOL", typeof(double)));
				dt_IR8E_INCOME.Columns.Add(new DataColumn("AG", typeof(double)));
				if (item.IsUseProcessedData != "1")
				{
					dt_IR8E_INCOME.Columns.Add(new DataColumn("VOLEMPEE", typeof(double)));
				}
				dt_IR8E_INCOME.Columns.Add(new DataColumn("FUND1", typeof(double)));
				dt_IR8E_INCOME.Columns.Add(new DataColumn("FUND2", typeof(double)));
				dt_IR8E_INCOME.Columns.Add(new DataColumn("TOTAL_D", typeof(double)));
				dt_IR8E_INCOME.Columns.Add(new DataColumn("ROUND_TOTAL", typeof(double)));

                DataRow[] drfilter1;
				// Processed mode builds dt_CPFCPF from the stored columns, turning empty values
				// into 0. It zeroes the computed columns on the income row so the loop below can
				// set them from dt_CPFCPF.
				if (item.IsUseProcessedData == "1")
				{
					dt_CPFCPF.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
					dt_CPFCPF.Columns.Add(new DataColumn("EMP_NAME", typeof(string)));
					dt_CPFCPF.Columns.Add(new DataColumn("VARIANCE_ER", typeof(Double)));
					dt_CPFCPF.Columns.Add(new DataColumn("CPFEE", typeof(Double)));
					dt_CPFCPF.Columns.Add(new DataColumn("VOLEMPER", typeof(Double)));
					dt_CPFCPF.Columns.Add(new DataColumn("VOLEMPEE", typeof(Double)));
					foreach (DataRow dr in dt_IR8E_INCOME.Rows)
					{
						DataRow drNew = dt_CPFCPF.NewRow();
						drNew["EMP_NO"] = dr["EMP_NO"];
						drNew["EMP_NAME"] = dr["EMP_NAME"];
						drNew["VARIANCE_ER"] = dr["VARIANCE_ER"].ToString() == "" ? 0 : dr["VARIANCE_ER"];
						drNew["CPFEE"] = dr["CPFEE"].ToString() == "" ? 0 : dr["CPFEE"];
						drNew["VOLEMPEE"] = dr["VOLEMPEE"].ToString() == "" ? 0 : dr["VOLEMPEE"];
						drNew["VOLEMPER"] = dr["VOLEMPER"].ToString() == "" ? 0 : dr["VOLEMPER"];


						dt_CPFCPF.Rows.Add(drNew);

						dr["EECONTRIBUTE"] = 0;
						dr["AG"] = 0;
						dr["FUND1"] = 0;
						dr["FUND2"] = 0;
						dr["TOTAL_D"] = 0;
						dr["ROUND_TOTAL"] = 0;
						dr["EREXCESSVOL"] = 0;
					}
					dt_CPFCPF.AcceptChanges();
				}
				else
				{
					// Otherwise GenerateIRAS produces the CPF table for the employee list, with
					// the adjustment list passed alongside. The table is registered in the data
					// set as dtCPF_CPF.
					dt_CPFCPF = pIRAdapter.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, item.sSubQuery, item.sCycle, false, item.sRCBNo,"", item.sBatchIndicator, false, false);

					dt_CPFCPF.TableName = "dtCPF_CPF";
					DbConn.dbDataSet.Tables.Add(dt_CPFCPF);
				}
				foreach (DataRow dr in dt_IR8E_INCOME.Rows)
				{
					string id_TypeAdj = dr["ID_TYPE"].ToString().Trim();
					// ID_TYPE 'T' marks rows that skip the casual employer rule and add no
					// VARIANCE_ER. With bIsRound, the three CPF amounts go through
					// CommonAdapter.RoundNumber: mode 1 when fund rounding is on, mode 0
					// otherwise.
					if (dt_CPFCPF != null && dt_CPFCPF.Rows.Count > 0)
					{
						drfilter1 = dt_CPFCPF.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
						if (drfilter1.Length > 0)
						{
							decMohHalfEE = Convert.ToDecimal(drfilter1[0]["CPFEE"]);
							decMohHalfER = Convert.ToDecimal(drfilter1[0]["VOLEMPER"]);
							dbMohHalfEEFund = Convert.ToDecimal(drfilter1[0]["VOLEMPEE"]);
							MohHalfTotalEE = Convert.ToDecimal(drfilter1[0]["VARIANCE_ER"]);
							if (item.bIsRound == true)
							{
								if (item.bIsFundRound == true)
								{
									decMohHalfEE = CommonAdapter.RoundNumber(decMohHalfEE, 1);
									decMohHalfER = CommonAdapter.RoundNumber(decMohHalfER, 1);
									dbMohHalfEEFund = CommonAdapter.RoundNumber(dbMohHalfEEFund, 1);
								}
								else
								{
									decMohHalfEE = CommonAdapter.RoundNumber(decMohHalfEE, 0);
									decMohHalfER = CommonAdapter.RoundNumber(decMohHalfER, 0);
									dbMohHalfEEFund = CommonAdapter.RoundNumber(dbMohHalfEEFund, 0);
								}
							}
							// When casual CPF is borne by the employer and ID_TYPE is not 'T',
							// there are two cases. With the casual allowance flag 'T', both
							// employee and employer amounts take VOLEMPEE. Otherwise the employer
							// amount becomes the employee CPF, and that is written back to
							// VOLEMPER in dt_CPFCPF.
							if (item.CASUAL_EE_BORN_BY_ER && id_TypeAdj != "T")
							{
								if (StrCasualAllowance == "T")
								{
									decMohHalfEE = dbMohHalfEEFund;
									decMohHalfER = dbMohHalfEEFund;
								}
								else
								{
									drfilter1[0]["VOLEMPER"] = decMohHalfEE;
									decMohHalfER = decMohHalfEE;
								}
							}
							// For ID_TYPE 'T' only VOLEMPER counts as excess; other rows add
							// VARIANCE_ER, so VOLEMPER 10 with VARIANCE_ER 5 gives 15.
							dr["EREXCESSVOL"] = id_TypeAdj == "T" ? decMohHalfER : decMohHalfER + MohHalfTotalEE;
							dr["EECONTRIBUTE"] = decMohHalfEE;
							dr["VOLEMPEE"] = dbMohHalfEEFund;

							/*important for mco cpf*/
							if (item.IsUseProcessedData == "1" && dt_pEmpserv != null && dt_pEmpserv.Rows.Count > 0)
							{
								// In processed mode, an MCO employee whose last period in this
								// company is not the report end period has the excess and
								// voluntary amounts zeroed. The MCO fields on item are overwritten
								// for every employee matched, so afterwards they describe the last
								// one.
								DataRow[] pdrchkEmp = dt_pEmpserv.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
								if (pdrchkEmp.Length > 0)
								{
									item.FromPeriod_MCO = pdrchkEmp[0]["PERIOD"].ToString();
									item.ToPeriod_MCO = pdrchkEmp[pdrchkEmp.Length - 1]["PERIOD"].ToString();
									item.EmpNo_MCO = pdrchkEmp[0]["EMP_NO"].ToString().Trim();
									item.sCompany_MCO = pdrchkEmp[0]["COMPANY"].ToString().Trim();
									if (item.ToPeriod_MCO != item.sToPeriod)
									{
										dr["EREXCESSVOL"] = 0;
										dr["VOLEMPEE"] = 0;
										dr["VOLEMPER"] = 0;
									}
								}
							}



							// A positive VARIANCE_ER on a non-'T' row with no IR8S record appends
							// a fixed-width line to CheckList8A. When IR8S is empty, every such
							// employee is listed.
							if (MohHalfTotalEE > 0 && id_TypeAdj != "T")
							{
								if (dt_IR8S != null && dt_IR8S.Rows.Count > 0)
								{
									DataRow[] RowRefund2 = dt_IR8S.Select("EMPCODE='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
									if (RowRefund2 == null || RowRefund2.Length == 0)
										CheckList8A = CheckList8A + "Cpf Excess/Short -       " + dr["EMP_NO"].ToString().Trim() + "                  " + dr["EMP_NAME"].ToString().Trim() + "\r\n";

								}
								else
									CheckList8A = CheckList8A + "Cpf Excess/Short -       " + dr["EMP_NO"].ToString().Trim() + "                  " + dr["EMP_NAME"].ToString().Trim() + "\r\n";
							}
						}
					}
				}
			}
			catch (Exception e12)
			{
				sErrMsg = e12.ToString();
				return false;
			}

			// Live-data MCO path. For each main employee with EMPSERV rows here, it records the
			// first and last period and the company on item and sets EMPLOYER_CPF_REF from that
			// company's registration number. It then regenerates CPF for those periods only.
			if (item.IsUseProcessedData != "1")
			{
				if (dt_pEmpserv != null && dt_pEmpserv.Rows.Count > 0)
				{
					for (int k = 0; k < dt_IR8EMAIN_P.Rows.Count; k++)
					{
						DataRow[] pdrchkEmp = dt_pEmpserv.Select("EMP_NO='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[k]["EMP_NO"].ToString().Trim()) + "'");
						if (pdrchkEmp.Length > 0)
						{
							item.FromPeriod_MCO = pdrchkEmp[0]["PERIOD"].ToString();
							item.ToPeriod_MCO = pdrchkEmp[pdrchkEmp.Length - 1]["PERIOD"].ToString();
							item.EmpNo_MCO = pdrchkEmp[0]["EMP_NO"].ToString().Trim();
							item.sCompany_MCO = pdrchkEmp[0]["COMPANY"].ToString().Trim();
							DataTable pdtEmp = pdrchkEmp.CopyToDataTable();
							string strPeriodEMP = "";
							for (int i1 = 0; i1 < pdtEmp.Rows.Count; i1++)
							{
								strPeriodEMP = strPeriodEMP + pdtEmp.Rows[i1]["PERIOD"].ToString().Trim() + "','";
							}
							// The employee's periods are joined as p1','p2 for use inside IN
							// ('...').
							if (strPeriodEMP != string.Empty)
								strPeriodEMP = strPeriodEMP.Substring(0, strPeriodEMP.Length - 3);
							string strEmployeeCPFNo = string.Empty;
							sSQL = @" SELECT RTRIM(REGISTRATIONNUMBER) AS EMPLOYER_CPF_REF	FROM COMPANIES WHERE COMPANYCODE = " + DbConn.ParamSyntax + "COMPANYMCO";
							bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref strEmployeeCPFNo, new Dictionary<string, object> { { DbConn.ParamSyntax + "COMPANYMCO", item.sCompany_MCO ?? "" } });
							if (!bResult)
							{
								sErrMsg = DbConn.ErrMsg;
								return bResult;
							}
							dt_IR8EMAIN_P.Rows[k]["EMPLOYER_CPF_REF"] = strEmployeeCPFNo;
							try
							{
								decimal decMohHalfEE1 = 0.0M;
								// Regenerates CPF from the MCO fields on item and the employee's
								// own period list, so the result covers only service in this
								// company.
								dt_Income_Main = pIRAdapter.GenerateIRAS(true, item, false, strPeriodEMP, false);
								DataRow[] drfilter3;
								DataRow[] drfilter2 = dt_IR8E_INCOME.Select("EMP_NO='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[k]["EMP_NO"].ToString().Trim()) + "'");
								if (drfilter2 != null && drfilter2.Length > 0)
								{
									if (drfilter2 != null && drfilter2.Length > 0)
									{
										for (int i = 0; i < drfilter2.Length; i++)
										{
											string id_TypeAdj = drfilter2[i]["ID_TYPE"].ToString().Trim();
											// With regenerated rows, EECONTRIBUTE becomes the
											// regenerated CPFEE, rounded as above. A last period
											// short of sToPeriod zeroes the excess and voluntary
											// amounts. Without regenerated rows, the same cut-off
											// zeroes the CPF columns in dt_CPFCPF and on the
											// income row.
											if (dt_Income_Main != null && dt_Income_Main.Rows.Count > 0)
											{
												drfilter3 = dt_Income_Main.Select("EMP_NO='" + EscapeSqlLiteral(drfilter2[i]["EMP_NO"].ToString()) + "'");
												if (drfilter3.Length > 0)
												{
													decMohHalfEE1 = Convert.ToDecimal(drfilter3[0]["CPFEE"]);
													if (item.bIsRound == true)
													{
														if (item.bIsFundRound == true)
														{
															decMohHalfEE1 = CommonAdapter.RoundNumber(decMohHalfEE1, 1);
														}
														else
														{
															decMohHalfEE1 = CommonAdapter.RoundNumber(decMohHalfEE1, 0);
														}
													}
													if (item.CASUAL_EE_BORN_BY_ER && id_TypeAdj != "T")
													{
														drfilter3[0]["VOLEMPER"] = decMohHalfEE1;
													}
													drfilter2[i]["EECONTRIBUTE"] = decMohHalfEE1;
													if (item.ToPeriod_MCO != item.sToPeriod)
													{
														drfilter2[i]["EREXCESSVOL"] = 0;
														drfilter2[i]["VOLEMPEE"] = 0;
														drfilter3[0]["VOLEMPER"] = 0;
													}
												}
											}
											else
											{
												drfilter3 = dt_CPFCPF.Select("EMP_NO='" + EscapeSqlLiteral(drfilter2[i]["EMP_NO"].ToString()) + "'");
												if (drfilter3.Length > 0)
												{
													if (item.ToPeriod_MCO != item.sToPeriod)
													{
														drfilter3[0]["CPFEE"] = 0;
														drfilter3[0]["VOLEMPER"] = 0;
														drfilter3[0]["VOLEMPER"] = 0;
														drfilter3[0]["VARIANCE_ER"] = 0;
														drfilter2[i]["EREXCESSVOL"] = 0;
														drfilter2[i]["EECONTRIBUTE"] = 0;
														drfilter2[i]["VOLEMPEE"] = 0;
													}
												}
											}

										}
									}
								}
								dt_IR8E_INCOME.AcceptChanges();
							}
							catch (Exception ex1)
							{
								sErrMsg = ex1.ToString();
								return false;
							}
						}
					}
				}
			}
			else
			{
				// Processed mode only refreshes the employer CPF reference for MCO employees;
				// their CPF values were already set in the loop above.
				if (dt_pEmpserv != null && dt_pEmpserv.Rows.Count > 0)
				{
					for (int k = 0; k < dt_IR8EMAIN_P.Rows.Count; k++)
					{
						DataRow[] pdrchkEmp = dt_pEmpserv.Select("EMP_NO='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[k]["EMP_NO"].ToString().Trim()) + "'");
						if (pdrchkEmp.Length > 0)
						{
							item.FromPeriod_MCO = pdrchkEmp[0]["PERIOD"].ToString();
							item.ToPeriod_MCO = pdrchkEmp[pdrchkEmp.Length - 1]["PERIOD"].ToString();
							item.EmpNo_MCO = pdrchkEmp[0]["EMP_NO"].ToString().Trim();
							item.sCompany_MCO = pdrchkEmp[0]["COMPANY"].ToString().Trim();
							DataTable pdtEmp = pdrchkEmp.CopyToDataTable();
							string strPeriodEMP = "";
							for (int i1 = 0; i1 < pdtEmp.Rows.Count; i1++)
							{
								strPeriodEMP = strPeriodEMP + pdtEmp.Rows[i1]["PERIOD"].ToString().Trim() + "','";
							}
							if (strPeriodEMP != string.Empty)
								strPeriodEMP = strPeriodEMP.Substring(0, strPeriodEMP.Length - 3);
							string strEmployeeCPFNo = string.Empty;
							sSQL = @" SELECT RTRIM(REGISTRATIONNUMBER) AS EMPLOYER_CPF_REF	FROM COMPANIES WHERE COMPANYCODE = " + DbConn.ParamSyntax + "COMPANYMCO";
							bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref strEmployeeCPFNo, new Dictionary<string, object> { { DbConn.ParamSyntax + "COMPANYMCO", item.sCompany_MCO ?? "" } });
							if (!bResult)
							{
								sErrMsg = DbConn.ErrMsg;
								return bResult;
							}
							dt_IR8EMAIN_P.Rows[k]["EMPLOYER_CPF_REF"] = strEmployeeCPFNo;
						}
					}
				}
			}

			DataTable dt_Fund;
			DataTable dt_Deduct;
			string strComb;
			string strCFund;
			decimal FUND1;
			decimal FUND2;
			DataRow[] RowFund;
			/*important for 2 donatdor*/
			dt_Fund = new DataTable();
			// Donation fund tables. dt_Fund lists the multi-fund employees and dt_Deduct ends with
			// one row per employee holding FUND, FUND1 and FUND2.
			dt_Deduct = new DataTable();
			strCFund = string.Empty;
			strComb = string.Empty;
			FUND1 = 0;
			FUND2 = 0;
			RowFund = null;
			string strMultiEmpCode = string.Empty;
			// Live-data fund pipeline. Single-fund employees get one dt_Deduct row per fund.
			// Multi-fund employees first get rows in dt_Deduct_F1, which are then combined into
			// one dt_Deduct row carrying a combination code. Stored MOSQ adjustments override the
			// computed MOSQ splits in both tables.
			if (item.IsUseProcessedData != "1")
			{

				// Finds employees with two or more distinct fund pay codes among MOSQ, CDAC,
				// SINDA, EUCF and COMC in the period. It returns the first two codes in
				// alphabetical order; for CDAC and MOSQ, RFUND_CODE1 is CDAC and RFUND_CODE2 is
				// MOSQ.
				sSQL = @" DECLARE @FUNDCONTRIBUE TABLE 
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
        AND PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD 
        AND EMPCODE IN ( '" + EscapeSqlLiteralList(item.sEmployeeList) + @"') 
        AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = " + DbConn.ParamSyntax + @"COMPANY" : "") + @"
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

				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_2Donate", param);

				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				dt_Fund = DbConn.dbDataSet.Tables["dt_2Donate"];
				if (dt_Fund != null && dt_Fund.Rows.Count > 0)
				{
					for (int i = 0; i < dt_Fund.Rows.Count; i++)
					{
						// Quoted list of multi-fund employees. It is excluded from the first
						// per-fund pass and is the only input of the second.
						strMultiEmpCode = strMultiEmpCode + dt_Fund.Rows[i]["EMP_NO"].ToString().Trim() + "','";
					}
					if (strMultiEmpCode != string.Empty)
						strMultiEmpCode = strMultiEmpCode.Substring(0, strMultiEmpCode.Length - 3);
				}
				DataTable dt_ContF;
				// MOSQ adjustments for the year flagged ADJUST 'T'. Their CODE1_AMT and CODE2_AMT
				// later replace the computed FUND1 and FUND2 of the same employee.
				sSQL = "SELECT EMP_NO, CODE2_AMT AS FUND2, CODE1_AMT AS FUND1 FROM CONTR_FUND WHERE CATEGORY = 'MOSQ' AND [" + "YEAR" + "] =" + DbConn.ParamSyntax + "YEAR AND ADJUST = 'T'";
				dt_ContF = new DataTable();
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_ContF, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				// Runs a batch that only declares an empty table variable and selects from it.
				// dt_Deduct thus gets the EMP_NO, FUND, FUND1 and FUND2 schema with no rows.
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
				dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];

				string amt_ee = Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt);

				DataTable dtDM = new DataTable();

				// Absolute fund totals per employee, pay code and period for single-fund
				// employees. The LEFT JOIN keeps employees with no fund rows; they come back with
				// a NULL PAYCODE that none of the pay code filters below matches.
				sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + amt_ee + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = " + DbConn.ParamSyntax + @"COMPANY" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') 
        AND  EMPLOYEE.EMP_NO NOT IN ('" + EscapeSqlLiteralList(strMultiEmpCode) + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtDM, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];

				if (dtDM != null && dtDM.Rows.Count > 0)
				{
					double dbFun1 = 0;
					double dbFun2 = 0.0;

					// For every main employee, each fund's rows become at most one dt_Deduct row,
					// and funds with no rows are skipped.
					for (int i = 0; i < dt_IR8EMAIN_P.Rows.Count; i++)
					{
						dbFun1 = 0;
						dbFun2 = 0;
						//Mos
						DataRow[] dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='MOSQ'");
						if (dr.Length > 0)
						{
							double dbAmt = 0;
							string strPrd = "";
							foreach (DataRow r in dr)
							{
								dbAmt = Convert.ToDouble(r["AMT_EE"]);
								strPrd = r["PERIOD"].ToString();
								// Periods after 201605 use the later bands: the band fixes FUND2
								// and FUND1 takes the rest. A 20.00 amount falls in the 19.5 band
								// and gives FUND1 6.50 and FUND2 13.50. A 3.00 amount falls in the
								// lowest positive band and gives FUND1 1.25 and FUND2 1.75. Zero
								// adds nothing.
								if (Convert.ToInt32(strPrd) > 201605)
								{

									#region MOS
									if (dbAmt >= 26)
									{
										dbFun1 += dbAmt - 17.5;
										dbFun2 += 17.5;
									}
									else if (dbAmt >= 24)
									{
										dbFun1 += dbAmt - 16;
										dbFun2 += 16;
									}
									else if (dbAmt >= 22)
									{
										dbFun1 += dbAmt - 14.5;
										dbFun2 += 14.5;
									}
									else if (dbAmt >= 19.5)
									{
										dbFun1 += dbAmt - 13.5;
										dbFun2 += 13.5;
									}
									else if (dbAmt >= 15)
									{
										dbFun1 += dbAmt - 11;
										dbFun2 += 11;
									}
									else if (dbAmt >= 6.5)
									{
										dbFun1 += dbAmt - 5;
										dbFun2 += 5;
									}
									else if (dbAmt >= 4.5)
									{
										dbFun1 += dbAmt - 3;
										dbFun2 += 3;
									}
									else if (dbAmt > 0)
									{
										dbFun1 += dbAmt - 1.75;
										dbFun2 += 1.75;
									}
									else
									{
										dbFun1 += 0.0;
										dbFun2 += 0.0;
									}
									#endregion
								}
								else
								{
									#region MOS

									// Periods up to 201605 use the earlier bands. A 14.00 amount
									// falls in the 12.5 band and gives FUND1 6.00 and FUND2 8.00;
									// amounts below 3.5 are split in half, so 3.00 gives 1.50 and
									// 1.50.
									if (dbAmt >= 16)
									{
										dbFun1 += dbAmt - 10.75;
										dbFun2 += 10.75;
									}
									else if (dbAmt >= 12.5)
									{
										dbFun1 += dbAmt - 8;
										dbFun2 += 8;
									}
									else if (dbAmt >= 5)
									{
										dbFun1 += dbAmt - 3.6;
										dbFun2 += 3.6;
									}
									else if (dbAmt >= 3.5)
									{
										dbFun1 += dbAmt - 2.25;
										dbFun2 += 2.25;
									}
									else if (dbAmt >= 0)
									{
										dbFun1 += dbAmt - (dbAmt / 2);
										dbFun2 += (dbAmt / 2);
									}
									else
									{
										dbFun1 += dbAmt - 1.75;
										dbFun2 += 1.75;
									}
								        #endregion
								}
							}
							// The per-period splits are summed first and rounded up only at the
							// end, so FUND1 6.5 becomes 7 under fund rounding.
							DataRow dRow = dt_Deduct.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "MOSQ";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = item.bIsFundRound ? Math.Ceiling(dbFun2) : dbFun2;
							dt_Deduct.Rows.Add(dRow);
						}

						// CDAC, SINDA, EUCF and COMC are not split. FUND1 is the sum of their
						// amounts and FUND2 is always 0.
						dbFun1 = 0;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='CDAC'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "CDAC";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct.Rows.Add(dRow);
						}
						dbFun1 = 0;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='SINDA'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "SINDA";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct.Rows.Add(dRow);
						}
						dbFun1 = 0; ;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='EUCF'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "EUCF";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct.Rows.Add(dRow);
						}
						dbFun1 = 0; ;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='COMC'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "COMC";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct.Rows.Add(dRow);
						}
					}
				}
				//====================fund deduct first=============

				dtDM = new DataTable();

				// Second pass for multi-fund employees only. When strMultiEmpCode is empty, IN
				// ('') matches no employee and dtDM stays empty.
				sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + amt_ee + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = " + DbConn.ParamSyntax + @"COMPANY" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(strMultiEmpCode) + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtDM, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				sSQL = @"
  DECLARE @PERIOD VARCHAR(6); 
   DECLARE @FINAL TABLE ( 
       EMP_NO VARCHAR(12), 
       FUND   VARCHAR(12), 
       FUND1  DECIMAL(10,2), 
       FUND2  DECIMAL(10,2) 
   ); SELECT * FROM  @FINAL";
				// Separate empty table with the same schema. Multi-fund rows stay apart until they
				// are combined into dt_Deduct below.
				DataTable dt_Deduct_F1;
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct_Fund1", param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				dt_Deduct_F1 = DbConn.dbDataSet.Tables["dt_Deduct_Fund1"];


				if (dtDM != null && dtDM.Rows.Count > 0)
				{
					double dbFun1 = 0;
					double dbFun2 = 0.0;

					for (int i = 0; i < dt_IR8EMAIN_P.Rows.Count; i++)
					{
						dbFun1 = 0;
						dbFun2 = 0;
						//Mos
						DataRow[] dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='MOSQ'");
						if (dr.Length > 0)
						{
							double dbAmt = 0;
							string strPrd = "";
							foreach (DataRow r in dr)
							{
								dbAmt = Convert.ToDouble(r["AMT_EE"]);
								strPrd = r["PERIOD"].ToString();
								// Same per-period banding as the single-fund pass, applied to each
								// of the employee's MOSQ rows.
								if (Convert.ToInt32(strPrd) > 201605)
								{
									#region MOS
									if (dbAmt >= 26)
									{
										dbFun1 += dbAmt - 17.5;
										dbFun2 += 17.5;
									}
									else if (dbAmt >= 24)
									{
										dbFun1 += dbAmt - 16;
										dbFun2 += 16;
									}
									else if (dbAmt >= 22)
									{
										dbFun1 += dbAmt - 14.5;
										dbFun2 += 14.5;
									}
									else if (dbAmt >= 19.5)
									{
										dbFun1 += dbAmt - 13.5;
										dbFun2 += 13.5;
									}
									else if (dbAmt >= 15)
									{
										dbFun1 += dbAmt - 11;
										dbFun2 += 11;
									}
									else if (dbAmt >= 6.5)
									{
										dbFun1 += dbAmt - 5;
										dbFun2 += 5;
									}
									else if (dbAmt >= 4.5)
									{
										dbFun1 += dbAmt - 3;
										dbFun2 += 3;
									}
									else if (dbAmt > 0)
									{
										dbFun1 += dbAmt - 1.75;
										dbFun2 += 1.75;
									}
									else
									{
										dbFun1 += 0.0;
										dbFun2 += 0.0;
									}
								        #endregion
								}
								else
								{
									#region MOS

									if (dbAmt >= 16)
									{
										dbFun1 += dbAmt - 10.75;
										dbFun2 += 10.75;
									}
									else if (dbAmt >= 12.5)
									{
										dbFun1 += dbAmt - 8;
										dbFun2 += 8;
									}
									else if (dbAmt >= 5)
									{
										dbFun1 += dbAmt - 3.6;
										dbFun2 += 3.6;
									}
									else if (dbAmt >= 3.5)
									{
										dbFun1 += dbAmt - 2.25;
										dbFun2 += 2.25;
									}
									else if (dbAmt >= 0)
									{
										dbFun1 += dbAmt - (dbAmt / 2);
										dbFun2 += (dbAmt / 2);
									}
									else
									{
										dbFun1 += 0.0;
										dbFun2 += 0.0;
									}
								        #endregion
								}
							}
							DataRow dRow = dt_Deduct_F1.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "MOSQ";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = item.bIsFundRound ? Math.Ceiling(dbFun2) : dbFun2;
							dt_Deduct_F1.Rows.Add(dRow);
						}

						dbFun1 = 0;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='CDAC'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct_F1.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "CDAC";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct_F1.Rows.Add(dRow);
						}
						dbFun1 = 0;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='SINDA'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct_F1.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "SINDA";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct_F1.Rows.Add(dRow);
						}
						dbFun1 = 0; ;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='EUCF'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct_F1.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "EUCF";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct_F1.Rows.Add(dRow);
						}
						dbFun1 = 0; ;
						dr = dtDM.Select("EMPCODE='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='COMC'");
						if (dr.Length > 0)
						{
							foreach (DataRow r in dr)
							{
								dbFun1 = dbFun1 + Convert.ToDouble(r["AMT_EE"]);
								dbFun2 = 0;
							}
							DataRow dRow = dt_Deduct_F1.NewRow();
							dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
							dRow["FUND"] = "COMC";
							dRow["FUND1"] = item.bIsFundRound ? Math.Ceiling(dbFun1) : dbFun1;
							dRow["FUND2"] = 0;
							dt_Deduct_F1.Rows.Add(dRow);
						}
					}
				}

				// Each MOSQ adjustment overwrites FUND1 and FUND2 on the employee's computed MOSQ
				// row in either table. An adjustment for an employee with no computed MOSQ row
				// changes nothing.
				if (dt_ContF != null && dt_ContF.Rows.Count > 0)
				{
					foreach (DataRow dr in dt_ContF.Rows)
					{
						if (dt_Deduct != null && dt_Deduct.Rows.Count > 0)
						{
							DataRow[] rsr = dt_Deduct.Select("EMP_NO= '" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "' AND FUND='MOSQ'");
							if (rsr != null && rsr.Length > 0)
							{
								rsr[0]["FUND1"] = dr["FUND1"];
								rsr[0]["FUND2"] = dr["FUND2"];
							}
						}
						if (dt_Deduct_F1 != null && dt_Deduct_F1.Rows.Count > 0)
						{
							DataRow[] rsr = dt_Deduct_F1.Select("EMP_NO= '" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "' AND FUND='MOSQ'");
							if (rsr != null && rsr.Length > 0)
							{
								rsr[0]["FUND1"] = dr["FUND1"];
								rsr[0]["FUND2"] = dr["FUND2"];
							}
						}

					}
					dt_Deduct.AcceptChanges();
					dt_Deduct_F1.AcceptChanges();
				}



				// For each multi-fund employee, the dt_Deduct_F1 rows are summed into one
				// dt_Deduct row. Fund names are joined with '-' in row order and mapped to a code.
				// Two-fund pairs give two letters in either order, so CDAC-MOSQ or MOSQ-CDAC gives
				// CM. Three-fund sets containing the listed names give 1 to 7, and any other
				// string stays as it was joined.
				foreach (DataRow dr in dt_Fund.Rows)
				{
					strComb = string.Empty;
					strCFund = string.Empty;
					FUND1 = 0;
					FUND2 = 0;
					RowFund = null;
					if (dt_Deduct_F1 != null && dt_Deduct_F1.Rows.Count > 0)
					{
						RowFund = dt_Deduct_F1.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
						foreach (DataRow rr in RowFund)
						{
							strComb = rr["EMP_NO"].ToString().Trim();
							strCFund = strCFund + rr["FUND"].ToString().Trim() + "-";
							FUND1 = FUND1 + Convert.ToDecimal(rr["FUND1"]);
							FUND2 = FUND2 + Convert.ToDecimal(rr["FUND2"]);
						}
						if (dt_Deduct != null)
						{
							if (strCFund != string.Empty)
								strCFund = strCFund.Substring(0, strCFund.Length - 1);

							DataRow dRow = dt_Deduct.NewRow();
							dRow["EMP_NO"] = strComb;
							if (strCFund != string.Empty)
							{
								if (strCFund == "CDAC-MOSQ" || strCFund == "MOSQ-CDAC") strCFund = "CM";
								else if (strCFund == "CDAC-EUCF" || strCFund == "EUCF-CDAC") strCFund = "CE";
								else if (strCFund == "CDAC-SINDA" || strCFund == "SINDA-CDAC") strCFund = "CS";
								else if (strCFund == "CDAC-COMC" || strCFund == "COMC-CDAC") strCFund = "CC";
								else if (strCFund == "MOSQ-SINDA" || strCFund == "SINDA-MOSQ") strCFund = "MS";
								else if (strCFund == "MOSQ-EUCF" || strCFund == "EUCF-MOSQ") strCFund = "ME";
								else if (strCFund == "SINDA-EUCF" || strCFund == "EUCF-SINDA") strCFund = "SE";
								else if (strCFund == "MOSQ-COMC" || strCFund == "COMC-MOSQ") strCFund = "MC";
								else if (strCFund == "SINDA-COMC" || strCFund == "COMC-SINDA") strCFund = "SC";
								else if (strCFund == "EUCF-COMC" || strCFund == "COMC-EUCF") strCFund = "EC";
								else if (strCFund.Contains("CDAC") && strCFund.Contains("MOSQ") && strCFund.Contains("COMC")) strCFund = "1";
								else if (strCFund.Contains("CDAC") && strCFund.Contains("EUCF") && strCFund.Contains("COMC")) strCFund = "2";
								else if (strCFund.Contains("CDAC") && strCFund.Contains("SINDA") && strCFund.Contains("COMC")) strCFund = "3";
								else if (strCFund.Contains("MOSQ") && strCFund.Contains("EUCF") && strCFund.Contains("COMC")) strCFund = "4";
								else if (strCFund.Contains("MOSQ") && strCFund.Contains("SINDA") && strCFund.Contains("COMC")) strCFund = "5";
								else if (strCFund.Contains("EUCF") && strCFund.Contains("SINDA") && strCFund.Contains("COMC")) strCFund = "6";
								else if (strCFund.Contains("MOSQ") && strCFund.Contains("CDAC") && strCFund.Contains("EUCF")) strCFund = "7";
							}
							dRow["FUND"] = strCFund;
							dRow["FUND1"] = FUND1;
							dRow["FUND2"] = FUND2;
							dt_Deduct.Rows.Add(dRow);
						}
					}
				}
			}

			DataRow[] dr_other = null;

			// Processed mode replaces dt_Deduct with the stored IRFUND2022 rows for the year,
			// employees and company, rounding FUND1 and FUND2 up under fund rounding. That table
			// has to supply the EMP_NO, FUND, FUND1 and FUND2 columns used below.
			if (item.IsUseProcessedData == "1")
			{
				sSQL = @"SELECT * FROM IRFUND2022 WHERE IRYEAR=" + DbConn.ParamSyntax +
					@"YEAR AND EMP_NO IN ( '" + EscapeSqlLiteralList(item.sEmployeeList) + @"') AND COMPANYCODE =" + DbConn.ParamSyntax + "COMPANY";
				bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct", param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];
				foreach (DataRow dr in dt_Deduct.Rows)
				{
					dr["FUND1"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(dr["FUND1"])) : dr["FUND1"];
					dr["FUND2"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(dr["FUND2"])) : dr["FUND2"];
				}
			}

			// Copies fund amounts onto each income row. OTHER_FUND is folded into FUND1. An
			// employee with other-fund money but no fund row first gets an empty dt_Deduct row so
			// the amount has a row to land in.
			foreach (DataRow dr in dt_IR8E_INCOME.Rows)
			{
				decimal dbOtherFund = dr["OTHER_FUND"].ToString() == string.Empty ? 0.0M : Convert.ToDecimal(dr["OTHER_FUND"]);
				dr["FUND1"] = 0;
				dr["FUND2"] = 0;

				if (dbOtherFund != 0.0M)
				{
					DataRow[] drFunddetail = dt_Deduct.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");

					if (drFunddetail == null || drFunddetail.Length == 0)
					{
						DataRow drInsertdtDeduct = dt_Deduct.NewRow();
						drInsertdtDeduct["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
						drInsertdtDeduct["FUND"] = "";
						drInsertdtDeduct["FUND1"] = 0;
						drInsertdtDeduct["FUND2"] = 0;
						dt_Deduct.Rows.Add(drInsertdtDeduct);
					}
				}
				
				if (dt_Deduct != null && dt_Deduct.Rows.Count > 0)
				{
					dr_other = dt_Deduct.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");

					if (dr_other != null && dr_other.Length > 0)
					{
						dr["FUND1"] = dr_other[0]["FUND1"];
						dr["FUND2"] = dr_other[0]["FUND2"];
					}

					// Positive other-fund money is added to FUND1 and marks the code with an O.
					// Two-letter codes gain O, single fund names become two letters plus O (MOSQ
					// gives MOO), 1 to 7 become 11 to 77, and empty or unknown codes become OTHER.
					// Example: CDAC FUND1 5 plus OTHER_FUND 3 gives FUND1 8 with code CDO.
					if (dbOtherFund > 0.0M)
					{
						if (dr_other != null && dr_other.Length > 0)
						{
							strCFund = dr_other[0]["FUND"].ToString().Trim().ToUpper();
							dr["FUND1"] = Convert.ToDecimal(dr["FUND1"]) + dbOtherFund;
							dr_other[0]["FUND1"] = dr["FUND1"];
							if (strCFund != string.Empty)
							{
								if (strCFund == "CM") strCFund = "CMO";
								else if (strCFund == "CE") strCFund = "CEO";
								else if (strCFund == "CS") strCFund = "CSO";
								else if (strCFund == "CC") strCFund = "CCO";
								else if (strCFund == "MS") strCFund = "MSO";
								else if (strCFund == "ME") strCFund = "MEO";
								else if (strCFund == "SE") strCFund = "SEO";
								else if (strCFund == "MC") strCFund = "MCO";
								else if (strCFund == "SC") strCFund = "SCO";
								else if (strCFund == "EC") strCFund = "ECO";
								else if (strCFund == "MOSQ") strCFund = "MOO";
								else if (strCFund == "COMC") strCFund = "COO";
								else if (strCFund == "SINDA") strCFund = "SIO";
								else if (strCFund == "CDAC") strCFund = "CDO";
								else if (strCFund == "EUCF") strCFund = "EUO";
								else if (strCFund == "1") strCFund = "11";
								else if (strCFund == "2") strCFund = "22";
								else if (strCFund == "3") strCFund = "33";
								else if (strCFund == "4") strCFund = "44";
								else if (strCFund == "5") strCFund = "55";
								else if (strCFund == "6") strCFund = "66";
								else if (strCFund == "7") strCFund = "77";
								else strCFund = "OTHER";
							}
							else
							{
								strCFund = "OTHER";
							}
							dr_other[0]["FUND"] = strCFund;
						}
					}

				}

			}

			// Every main employee ends with a dt_Deduct row. Those without funds get FUND '0' and
			// zero amounts, which the adjustment step below checks for.
			for (int i = 0; i < dt_IR8EMAIN_P.Rows.Count; i++)
			{
				if (dt_Deduct.Select("EMP_NO='" + EscapeSqlLiteral(dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim()) + "'").Length == 0)
				{
					DataRow dRow = dt_Deduct.NewRow();
					dRow["EMP_NO"] = dt_IR8EMAIN_P.Rows[i]["EMP_NO"].ToString().Trim();
					dRow["FUND"] = "0";
					dRow["FUND1"] = 0;
					dRow["FUND2"] = 0;
					dt_Deduct.Rows.Add(dRow);
				}
			}
			/*important for 2 donatdor*/

			if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
			{
				// Adjustment employees take FUND1 and FUND2 from their IR8A_ADJ row, rounded up
				// under fund rounding. A positive FUND1 on a deduction row whose code is still '0'
				// is marked '-1'.
				foreach (DataRow dr in dt_IR8A.Rows)
				{
                    if (dt_Deduct != null && dt_Deduct.Rows.Count > 0)
					{
						dr_other = dt_Deduct.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
						if (dr_other != null && dr_other.Length > 0)
						{
							dr_other[0]["FUND1"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(dr["FUND1"])) : dr["FUND1"];
							dr_other[0]["FUND2"] = item.bIsFundRound ? Math.Ceiling(Convert.ToDecimal(dr["FUND2"])) : dr["FUND2"];
							if (dr["FUND1"].ToString().Trim() == "") dr["FUND1"] = 0;

							if (Convert.ToDouble(dr["FUND1"]) > 0 && dr_other[0]["FUND"].ToString().Trim() == "0")
								dr_other[0]["FUND"] = "-1";
						}
					}
				}
			}

			// Reads the IRDX8A text fields for adjustment employees, with the same IR8APARA
			// fallbacks as the income query, to fill the blank placeholders in dt_IR8A.
			sSQL = @"SELECT EMP_NO,
			CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''
			THEN (SELECT  TOP 1 DIRECTOR_APPROVAL
			FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@")
			ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,
			(SELECT  TOP 1 [" + "1998_BONUS_DECLARED"+"] FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
			((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
				@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
				@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
			@")[BONUS_APPROVAL],";
			// The tax column and its fallback follow the mode: e-submission takes the raw IRDX8A
			// INCOME_TAX_TAX plus [25_PARA], other modes take the YES/NO INCOME_TAX.
			if (item.IsESubmission)
			{
				sSQL = sSQL + @"
			ISNULL(I.INCOME_TAX,'')INCOME_TAX_TAX,
			CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
							((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
								@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
								@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
							@") = 'T' THEN 'F' ELSE 'N' END [25_PARA],";
			}
			else
			{
				sSQL = sSQL + @"
			CASE WHEN ISNULL(I.INCOME_TAX,'')= '' 
			THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END 
                  FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
							((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
								@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
								@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
							@") 
			WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES' 
			WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX, ";
			}
			sSQL = sSQL + @"
			CASE WHEN ISNULL(I.INCOME_TAX,'')='P'
			THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, 
			CASE WHEN ISNULL(INCOME_TAX,'') ='H'
			THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,
			CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR" +
						((PayrollSession.IsMcoVersion == "1") ? (Convert.ToInt32(item.sYear) < 2017) ? 
							@" AND COMPANY_CODE=" + DbConn.ParamSyntax + @"COMPANY" :
							@" AND CO_REG = " + DbConn.ParamSyntax + @"RCB" : "") +
					@") = 'T' 
			THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,
			I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,
			I.DETAIL_SHARE,
			I.TAX_REMARK,
			ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,
			I.RETRENCH_APPR_DATE,I.ID_NOS,EXEMPT_IND,I.ACCRUED_2,I.ACCRUED_1,
            CASE ISNULL(I.OVERSEAPOSTING,'') 
			WHEN  '' THEN 'NA' 
			WHEN 'F'  THEN 'Full Year' 
			WHEN 'P' THEN 'Part of the Year' 
			END OVERSEAPOSTING
			 FROM EMPLOYEE
			 LEFT JOIN (SELECT *
			 FROM IRDX8A WHERE [" + "YEAR" + @"]=" + DbConn.ParamSyntax + @"YEAR " +
			" AND IRDX8A.REC_ID != 'P' " +
			" AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)I" +
			" ON EMPLOYEE.EMP_NO = I.EMPCODE" +
			@"
			 WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(EmpListIR8AAdjustment) + @"')
			 ORDER BY EMP_NO";

			DataTable dtDummy = new DataTable();
			bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtDummy, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			#region
			if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
			{
				for (int i1 = 0; i1 < dt_IR8A.Rows.Count; i1++)
				{
					// Copies the looked-up text fields onto each adjustment row by EMP_NO, writing
					// to whichever tax column this mode uses.
					DataRow[] drfilter1 = dtDummy.Select("EMP_NO = '" + EscapeSqlLiteral(dt_IR8A.Rows[i1]["EMP_NO"].ToString().Trim()) + "'");
					if (drfilter1 != null)
					{
						dt_IR8A.Rows[i1]["DIRECTOR_APPROVAL"] = drfilter1[0]["DIRECTOR_APPROVAL"];
						dt_IR8A.Rows[i1]["BONUS_APPROVAL"] = drfilter1[0]["BONUS_APPROVAL"];
						if (item.IsESubmission) 
						{
							dt_IR8A.Rows[i1]["INCOME_TAX_TAX"] = drfilter1[0]["INCOME_TAX_TAX"];
						}
						else
						{
							dt_IR8A.Rows[i1]["INCOME_TAX"] = drfilter1[0]["INCOME_TAX"];
						}
						dt_IR8A.Rows[i1]["INC_BORNE_ER"] = drfilter1[0]["INC_BORNE_ER"];
						dt_IR8A.Rows[i1]["INC_BORNE_EE"] = drfilter1[0]["INC_BORNE_EE"];
						dt_IR8A.Rows[i1]["OVERSEA_FROM"] = drfilter1[0]["OVERSEA_FROM"];
						dt_IR8A.Rows[i1]["LUMPSUM_DESC1"] = drfilter1[0]["LUMPSUM_DESC1"];
						dt_IR8A.Rows[i1]["LUMPSUM_DESC2"] = drfilter1[0]["LUMPSUM_DESC2"];
						dt_IR8A.Rows[i1]["FUND_DESC"] = drfilter1[0]["FUND_DESC"];
						dt_IR8A.Rows[i1]["REMARK"] = drfilter1[0]["REMARK"];
						dt_IR8A.Rows[i1]["DETAIL_SHARE"] = drfilter1[0]["DETAIL_SHARE"];
						dt_IR8A.Rows[i1]["TAX_REMARK"] = drfilter1[0]["TAX_REMARK"];
						dt_IR8A.Rows[i1]["RETRENCH_APPROVED"] = drfilter1[0]["RETRENCH_APPROVED"];
						dt_IR8A.Rows[i1]["RETRENCH_APPR_DATE"] = drfilter1[0]["RETRENCH_APPR_DATE"];
						dt_IR8A.Rows[i1]["ID_NOS"] = drfilter1[0]["ID_NOS"];
						dt_IR8A.Rows[i1]["EXEMPT_IND"] = drfilter1[0]["EXEMPT_IND"];
						dt_IR8A.Rows[i1]["IS_MANDATORY"] = drfilter1[0]["IS_MANDATORY"];
						dt_IR8A.Rows[i1]["IS_CHARGED"] = drfilter1[0]["IS_CHARGED"];
						dt_IR8A.Rows[i1]["ACCRUED_1"] = drfilter1[0]["ACCRUED_1"];
						dt_IR8A.Rows[i1]["ACCRUED_2"] = drfilter1[0]["ACCRUED_2"];
                        dt_IR8A.Rows[i1]["OVERSEAPOSTING"] = drfilter1[0]["OVERSEAPOSTING"];
					}
				}
			}

			if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
			{
				// Merge appends the adjustment rows to the income table. With no primary key, rows
				// are added rather than matched. Columns only dt_IR8A has are added to
				// dt_IR8E_INCOME, because Merge adds missing schema by default.
				dt_IR8E_INCOME.Merge(dt_IR8A);
			}
			#endregion
			// The sort affects only views over the table; the loops below still walk Rows in load
			// order.
			dt_IR8E_INCOME.DefaultView.Sort = "EMP_NO";
			// E-submission overwrites BONUS_APPROVAL with the IRDX8A 1998_BONUS_DECLARED value for
			// the batch. When that value is empty, the fixed date in the code is used instead.
			if (item.IsESubmission)
			{
				#region
				sSQL = @"SELECT RTRIM(EMPCODE)EMP_NO, [1998_BONUS_DECLARED] BONUS_APPROVAL FROM IRDX8A WHERE [" + "YEAR" + @"]=" + DbConn.ParamSyntax + @"YEAR
				AND EMPCODE IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') AND REC_ID = " + DbConn.ParamSyntax +@"BATCH AND BATCH_IND="+ DbConn.ParamSyntax +@"BATCH
				AND COMPANYCODE=" + DbConn.ParamSyntax + @"COMPANY";
				DataTable dt_Original = new DataTable();
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_Original, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}

				if (dt_Original != null && dt_Original.Rows.Count > 0)
				{
					for (int i = 0; i < dt_Original.Rows.Count; i++)
					{
						DataRow[] da = dt_IR8E_INCOME.Select("EMP_NO='" + EscapeSqlLiteral(dt_Original.Rows[i]["EMP_NO"].ToString().Trim()) + "'");
						if (da != null & da.Length > 0)
						{
							if (dt_Original.Rows[i]["BONUS_APPROVAL"].ToString() == string.Empty)
								da[0]["BONUS_APPROVAL"] = Convert.ToDateTime("9999-12-31");
							else
								da[0]["BONUS_APPROVAL"] = dt_Original.Rows[i]["BONUS_APPROVAL"];
						}
					}
					dt_IR8E_INCOME.AcceptChanges();
				}
				#endregion
			}

			// The report type is the batch indicator unless an amendment indicator is set. It
			// becomes the REPORTTYPE parameter for the IRDX8A benefit and appendix queries.
			String strReportType = item.sBatchIndicator;

			if (item.BatchIndicatorFrom8AAmendment != string.Empty)
				strReportType = item.BatchIndicatorFrom8AAmendment;
			param[DbConn.ParamSyntax + "REPORTTYPE"] = strReportType;

			if (item.bAutoComputeResidentValue)
			{
				// When auto-compute is set, GetResidentValue updates residence values for the main
				// employees before the benefit query below reads IRDX8A.
				bResult = GetResidentValue(DbConn, bWithTrans, DbConn.dbDataSet.Tables["dt_IR8E_MAIN"], item.sYear, item.sEmployeeList, EmpListIR8AAdjustment, strReportType, true, item.sCompanyCode);
			}

			// Benefit columns are summed per employee from IRDX8A for the report type and company,
			// leaving out adjustment employees. Each benefit appears twice: wrapped in stroundking
			// under its own name, and raw under a short alias. Only the raw aliases feed the AG
			// total below.
			sSQL = @"SELECT EMPLOYEE.EMP_NO,
			ISNULL(" + stroundking + @"(RESIDENCE_VALUE),0)RESIDENCE_VALUE, ISNULL(RESIDENCE_VALUE,0)RV,
			ISNULL(" + stroundking + @"(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, ISNULL(HOTEL_ACCOMMODATION,0)HA1,
			ISNULL(" + stroundking + @"(HOTEL_AMT),0)HOTEL_AMT,ISNULL(HOTEL_AMT,0)HA2, 
			ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, 
			ISNULL(ACCRUED_2,0)ACCRUED_2, 
			ISNULL(DIRECTOR_FEE,0)DIRECTOR_FEE, 
			ISNULL(OTHER_CPFER,0)OTHER_CPFER, 
			ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, 
			ISNULL(" + stroundking + @"(COST_OF_HOME),0)COST_OF_HOME,ISNULL(COST_OF_HOME,0)COH, 
			ISNULL(" + stroundking + @"(INTEREST_PAYMENT),0)INTEREST_PAYMENT,ISNULL(INTEREST_PAYMENT,0)IP, 
			ISNULL(" + stroundking + @"(LIFE_INSURANCE),0)LIFE_INSURANCE,ISNULL(LIFE_INSURANCE,0)LI, 
			ISNULL(" + stroundking + @"(FREE_HOLIDAY),0)FREE_HOLIDAY,ISNULL(FREE_HOLIDAY,0)FH, 
			ISNULL(" + stroundking + @"(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE,ISNULL(EDUCATIOANL_EXPENSE,0)EE, 
			ISNULL(" + stroundking + @"(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD,ISNULL(NON_MONETORY_AWARD,0)NMA, 
			ISNULL(" + stroundking + @"(CLUD_FEE),0)CLUD_FEE, ISNULL(CLUD_FEE,0)FG,
			ISNULL(" + stroundking + @"(ASSET_GAIN),0)ASSET_GAIN,ISNULL(ASSET_GAIN,0)ASG, 
			ISNULL(" + stroundking + @"(VEHICLE_COST),0)VEHICLE_COST, ISNULL(VEHICLE_COST,0)VS,
			ISNULL(" + stroundking + @"(CAR_BENEFIT1),0)CAR_BENEFIT1, ISNULL(CAR_BENEFIT1,0)CB,
			ISNULL(" + stroundking + @"(OTHER_BENEFIT1),0)OTHER_BENEFIT1, ISNULL(OTHER_BENEFIT1,0)OB,
			ISNULL(" + stroundking + @"(PUBLICUTILITIES),0)PUBLICUTILITIES,ISNULL(PUBLICUTILITIES,0)PUB,
			ISNULL(" + stroundking + @"(TEL),0)TEL, ISNULL(TEL,0)T,
			ISNULL(" + stroundking + @"(PAGER),0)PAGER, ISNULL(PAGER,0)P,
			ISNULL(" + stroundking + @"(SUITCASE),0)SUITCASE, ISNULL(SUITCASE,0)S,
			ISNULL(" + stroundking + @"(GOLFBAG),0)GOLFBAG,ISNULL(GOLFBAG,0)G, 
			ISNULL(" + stroundking + @"(CAMERA),0)CAMERA,ISNULL(CAMERA,0)C, 
			ISNULL(" + stroundking + @"(SERVANT),0)SERVANT,ISNULL(SERVANT,0)ST, 
			ISNULL(" + stroundking + @"(DRIVER),0)DRIVER, ISNULL(DRIVER,0)D,
			ISNULL(" + stroundking + @"(UPKEEP),0)UPKEEP,ISNULL(UPKEEP,0)U, ISNULL(0,0)AG
			FROM EMPLOYEE  
			LEFT JOIN (SELECT SUM(RESIDENCE_VALUE)RESIDENCE_VALUE,
			SUM(HOTEL_ACCOMMODATION)HOTEL_ACCOMMODATION,
			SUM(HOTEL_AMT)HOTEL_AMT,
			SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER,
			SUM(ACCRUED_2)ACCRUED_2,
			SUM(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + @")DIRECTOR_FEE,
			SUM(OTHER_CPFER)OTHER_CPFER,
			SUM(OTHER_CPFEE)OTHER_CPFEE,
			SUM(COST_OF_HOME)COST_OF_HOME,
			SUM(INTEREST_PAYMENT)INTEREST_PAYMENT,
			SUM(LIFE_INSURANCE)LIFE_INSURANCE,
			SUM(FREE_HOLIDAY)FREE_HOLIDAY,
			SUM(EDUCATIOANL_EXPENSE)EDUCATIOANL_EXPENSE,
			SUM(NON_MONETORY_AWARD)NON_MONETORY_AWARD,
			SUM(CLUD_FEE)CLUD_FEE,
			SUM(ASSET_GAIN)ASSET_GAIN,
			SUM(VEHICLE_COST)VEHICLE_COST,
			SUM(CAR_BENEFIT1)CAR_BENEFIT1,
			SUM(OTHER_BENEFIT1)OTHER_BENEFIT1,
			SUM(PUBLICUTILITIES)PUBLICUTILITIES,
			SUM(TEL)TEL,
			SUM(PAGER)PAGER,
			SUM(SUITCASE)SUITCASE,
			SUM(GOLFBAG)GOLFBAG,
			SUM(CAMERA)CAMERA,
			SUM(SERVANT)SERVANT,
			SUM(DRIVER)DRIVER,
			SUM(UPKEEP)UPKEEP,
			EMPCODE EMP_NO FROM IRDX8A WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR " +
			" AND BATCH_IND =" + DbConn.ParamSyntax + "REPORTTYPE" + " AND COMPANYCODE=" + DbConn.ParamSyntax + @"COMPANY GROUP BY EMPCODE)I 
			ON EMPLOYEE.EMP_NO = I.EMP_NO 
			WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') AND EMPLOYEE.EMP_NO NOT IN ('" + EscapeSqlLiteralList(EmpListIR8AAdjustment) + @"')";

			DataTable dt_valueinkind = new DataTable();

			// Runs with the transaction flag set to true rather than bWithTrans, as does the
			// appendix query below.
			bResult = DbConn.FillTable(sSQL, true, ref dt_valueinkind, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			// Employees that have IRDX8A rows for the report type. They are never removed as
			// zero-income rows later.
			sSQL = " SELECT EMPCODE EMP_NO FROM IRDX8A,EMPLOYEE WHERE [" + "YEAR" + @"]= " + DbConn.ParamSyntax + @"YEAR " +
				" AND BATCH_IND =" + DbConn.ParamSyntax + @"REPORTTYPE AND IRDX8A.COMPANYCODE=" + DbConn.ParamSyntax + @"COMPANY
			   AND EMPLOYEE.EMP_NO = IRDX8A.EMPCODE AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"')";

			DataTable dtAppendix = new DataTable("dtAppendix");
			bResult = DbConn.FillTable(sSQL, true, ref dtAppendix, param);
			if (!bResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			// Added to the data set under dtAppendix, the name given to the table.
			DbConn.dbDataSet.Tables.Add(dtAppendix);

			// Holds one value-in-kind total per employee. It is read into AG and pruned during the
			// merge step.
			DataTable dt2_ValueInKind = new DataTable("dt_ValueInKind");
			DataColumn dc1 = new DataColumn("EMP_NO", typeof(string));
			DataColumn dc2 = new DataColumn("AG", typeof(double));
			DataColumn dc3 = new DataColumn("TOTAL_D", typeof(double));
			dt2_ValueInKind.Columns.Add(dc1);
			dt2_ValueInKind.Columns.Add(dc2);
			dt2_ValueInKind.Columns.Add(dc3);

			double ResidentValue = 0;
			double AGTotal = 0;

			DataRow[] drfilter;

			if (dt_valueinkind != null && dt_valueinkind.Rows.Count > 0)
			{
				for (int i = 0; i < dt_valueinkind.Rows.Count; i++)
				{
					ResidentValue = 0;
					AGTotal = 0;
					drfilter = dt_valueinkind.Select("EMP_NO='" + EscapeSqlLiteral(dt_valueinkind.Rows[i]["EMP_NO"].ToString().Trim()) + "'");

					if (drfilter.Length > 0)
					{
						// AGTotal adds the raw benefit columns but subtracts HA2, HOTEL_AMT, from
						// HA1. RV 1000, HA1 500 and HA2 200 with the rest zero gives 1300.
						AGTotal = Convert.ToDouble(drfilter[0]["RV"]) +
						Convert.ToDouble(drfilter[0]["HA1"]) - Convert.ToDouble(drfilter[0]["HA2"]) + Convert.ToDouble(drfilter[0]["COH"])
						+ Convert.ToDouble(drfilter[0]["IP"]) + Convert.ToDouble(drfilter[0]["LI"]) + Convert.ToDouble(drfilter[0]["FH"])
						+ Convert.ToDouble(drfilter[0]["EE"]) + Convert.ToDouble(drfilter[0]["NMA"]) + Convert.ToDouble(drfilter[0]["FG"])
						+ Convert.ToDouble(drfilter[0]["ASG"]) + Convert.ToDouble(drfilter[0]["VS"]) + Convert.ToDouble(drfilter[0]["CB"])
						+ Convert.ToDouble(drfilter[0]["OB"]) + Convert.ToDouble(drfilter[0]["PUB"]) + Convert.ToDouble(drfilter[0]["T"])
						+ Convert.ToDouble(drfilter[0]["P"]) + Convert.ToDouble(drfilter[0]["S"]) + Convert.ToDouble(drfilter[0]["G"])
						+ Convert.ToDouble(drfilter[0]["C"]) + Convert.ToDouble(drfilter[0]["ST"]) + Convert.ToDouble(drfilter[0]["D"])
						+ Convert.ToDouble(drfilter[0]["U"]);
					}
					DataRow dRow = dt2_ValueInKind.NewRow();
					dRow["AG"] = AGTotal;
					dRow["EMP_NO"] = dt_valueinkind.Rows[i]["EMP_NO"].ToString();
					dt2_ValueInKind.Rows.Add(dRow);
				}
			}

			// The table is reused. For amendment type A it holds additional amendment records
			// whose accrued, remark, employer fund and exempt fields replace the income row's
			// values.
			dt_valueinkind = new DataTable();

			if (strReportType == "A")
			{
				dt_valueinkind = GetAdditionalRecordAmendment(DbConn, item, strReportType);
			}

			DataTable dt2_medicalcover;

			// Medical amounts and the benefit table derived from them use service and main data.
			// Each employee's BENEFIT_IN_KIND from that table is added to AG below.
			DataTable dt_EmployeeMedicalAmount = GetMedicalAmount(DbConn, bWithTrans, item);

			dt2_medicalcover = GetMedicalBenefit(DbConn, dt_EmployeeMedicalAmount, dt_pEmpserv,dt_IR8EMAIN_P, true, item, false, cAdapter);

			foreach (DataRow dr in dt_IR8E_INCOME.Rows)
			{
				if (dr["PROFIT"] == null || dr["PROFIT"].ToString() == string.Empty)
					dr["PROFIT"] = 0;
				if (dr["BENEFIT_IN_KIND"] == null || dr["BENEFIT_IN_KIND"].ToString() == string.Empty)
					dr["BENEFIT_IN_KIND"] = 0;
				if (dr["OTHERS_AMT"] == null || dr["OTHERS_AMT"].ToString() == string.Empty)
					dr["OTHERS_AMT"] = 0;
				if (dr["EX_GRATIA_AMT"] == null || dr["EX_GRATIA_AMT"].ToString() == string.Empty)
					dr["EX_GRATIA_AMT"] = 0;
				if (dr["COMPENSATION_AMT"] == null || dr["COMPENSATION_AMT"].ToString() == string.Empty)
					dr["COMPENSATION_AMT"] = 0;
				if (dr["NOTICEPAY_AMT"] == null || dr["NOTICEPAY_AMT"].ToString() == string.Empty)
					dr["NOTICEPAY_AMT"] = 0;
				if (dr["GRATUITY_AMT"] == null || dr["GRATUITY_AMT"].ToString() == string.Empty)
					dr["GRATUITY_AMT"] = 0;
				if (dr["OTHERAMT"] == null || dr["OTHERAMT"].ToString() == string.Empty)
					dr["OTHERAMT"] = 0;
				if (dr["ENTERAMT"] == null || dr["ENTERAMT"].ToString() == string.Empty)
					dr["ENTERAMT"] = 0;
				if (dr["TRANSAMT"] == null || dr["TRANSAMT"].ToString() == string.Empty)
					dr["TRANSAMT"] = 0;
				if (dr["PENSIONAMT"] == null || dr["PENSIONAMT"].ToString() == string.Empty)
					dr["PENSIONAMT"] = 0;
				if (dr["COMMISSIONAMT"] == null || dr["COMMISSIONAMT"].ToString() == string.Empty)
					dr["COMMISSIONAMT"] = 0;
				if (dr["DIRECTORFEE"] == null || dr["DIRECTORFEE"].ToString() == string.Empty)
					dr["DIRECTORFEE"] = 0;
				if (dr["BONUS"] == null || dr["BONUS"].ToString() == string.Empty)
					dr["BONUS"] = 0;
				if (dr["GROSSWAGE"] == null || dr["GROSSWAGE"].ToString() == string.Empty)
					dr["GROSSWAGE"] = 0;
				if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty)
					dr["LIPD"] = 0;
				if (dr["REMISSION_AMT"] == null || dr["REMISSION_AMT"].ToString() == string.Empty)
					dr["REMISSION_AMT"] = 0;
				if (dr["EXEMPT_AMT"] == null || dr["EXEMPT_AMT"].ToString() == string.Empty)
					dr["EXEMPT_AMT"] = 0;
				if (dr["EXEMPT_INCOME"] == null || dr["EXEMPT_INCOME"].ToString() == string.Empty)
					dr["EXEMPT_INCOME"] = 0;
				if (dr["ACCRUED_1"] == null || dr["ACCRUED_1"].ToString() == string.Empty)
					dr["ACCRUED_1"] = 0;
				if (dr["ACCRUED_2"] == null || dr["ACCRUED_2"].ToString() == string.Empty)
					dr["ACCRUED_2"] = 0;
				if (dr["FUND_PAID_EMPLOYER"] == null || dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
					dr["FUND_PAID_EMPLOYER"] = 0;
				if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty)
					dr["EECONTRIBUTE"] = 0;
				if (dr["FUND1"] == null || dr["FUND1"].ToString() == string.Empty)
					dr["FUND1"] = 0;
				if (dr["FUND2"] == null || dr["FUND2"].ToString() == string.Empty)
					dr["FUND2"] = 0;
				if (dr["OTHER_CPFEE"] == null || dr["OTHER_CPFEE"].ToString() == string.Empty)
					dr["OTHER_CPFEE"] = 0;
				if (dr["OTHER_CPFER"] == null || dr["OTHER_CPFER"].ToString() == string.Empty)
					dr["OTHER_CPFER"] = 0;
				if (dr["VARIANCE_ER"] == null || dr["VARIANCE_ER"].ToString() == string.Empty)
					dr["VARIANCE_ER"] = 0;
				if (dr["OVERSEA_CONT_EE"] == null || dr["OVERSEA_CONT_EE"].ToString() == string.Empty)
					dr["OVERSEA_CONT_EE"] = 0;
				if (dr["EREXCESSVOL"] == null || dr["EREXCESSVOL"].ToString() == string.Empty)
					dr["EREXCESSVOL"] = 0;
				if (dr["AG"] == null || dr["AG"].ToString() == string.Empty)
					dr["AG"] = 0;
				if (dr["TOTAL_D"] == null || dr["TOTAL_D"].ToString() == string.Empty)
					dr["TOTAL_D"] = 0;
				if (dr["ROUND_TOTAL"] == null || dr["ROUND_TOTAL"].ToString() == string.Empty)
					dr["ROUND_TOTAL"] = 0;
			}
			#region
			// z records whether any negative amount was moved into gross. The report in item.Sb is
			// returned only when it is true.
			bool z = false;
			item.Sb = new StringBuilder();
			item.Sb.Append("Following employee(s) has negative amount that was auto adjusted to Gross Salary in IR8A.");
			item.Sb.Append("\r\n-----------------------------------------------------------------------------------------\r\n");
			// PadRight gets a width equal to the target minus the text length. The 11-character
			// 'Employee No' is therefore padded to 19 characters in total.
			item.Sb.Append("\r\n" +
				"Employee No".PadRight(30 - "Employee No".Length, ' ') +
				"Employee Name".PadRight(70 - "Employee Name".Length, ' ') +
				"Amount".PadRight(20 - "Amount".ToString().Length) +
				"Tax Line");
			foreach (DataRow dr in dt_IR8E_INCOME.Rows)
			{
				// An empty INCOME_TAX takes the parameter-level INCOME_TAX_PARA, and a positive
				// IRDX8A director fee replaces the payroll DIRECTORFEE.
				if (String.IsNullOrEmpty(dr["INCOME_TAX"].ToString()))
				{
					dr["INCOME_TAX"] = dr["INCOME_TAX_PARA"];
				}

				if (dr["DIRECTOR_FEE_IRDX8A"].ToString() != String.Empty && Convert.ToDouble(dr["DIRECTOR_FEE_IRDX8A"]) > 0)
				{
					dr["DIRECTORFEE"] = dr["DIRECTOR_FEE_IRDX8A"];
				}
				if (String.IsNullOrEmpty(dr["BENEFIT_IN_KIND"].ToString()))
				{
					dr["BENEFIT_IN_KIND"] = 0;
				}

				if (dt2_ValueInKind != null && dt2_ValueInKind.Rows.Count > 0)
				{
					drfilter = dt2_ValueInKind.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
					if (drfilter.Length > 0)
					{
						// AG becomes the value-in-kind total plus BENEFIT_IN_KIND, then has the
						// medical benefit added on top.
						dr["AG"] = Convert.ToDouble(drfilter[0]["AG"]) + Convert.ToDouble(dr["BENEFIT_IN_KIND"]);
					}
				}

				if (dt2_medicalcover != null && dt2_medicalcover.Rows.Count > 0)
				{
					drfilter = dt2_medicalcover.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
					if (drfilter.Length > 0)
					{
						dr["AG"] = Convert.ToDouble(drfilter[0]["BENEFIT_IN_KIND"]) + Convert.ToDouble(dr["AG"]);
					}
				}

				//START - Refund
				if (item.sBatchIndicator != "A")
				{
					// Outside amendment batch 'A', a refund row adjusts employer excess. A
					// positive EREXCESSVOL has ER_REFUND subtracted, so 300 less 100 gives 200;
					// zero or negative is replaced by ER_REFUND.
					DataRow[] drRefund = null;

					drRefund = dt_Refund.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
					if (drRefund.Length > 0)
					{
						if (Convert.ToDouble(dr["EREXCESSVOL"]) > 0)
						{
							//offset
							dr["EREXCESSVOL"] = Convert.ToDouble(dr["EREXCESSVOL"]) - Convert.ToDouble(drRefund[0]["ER_REFUND"]);
						}
						else
						{
							//assign
							dr["EREXCESSVOL"] = drRefund[0]["ER_REFUND"];
						}

					}
				}
				//END - Refund
				if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
				{
					// Adjustment rows take EREXCESSVOL back from their IR8A_ADJ row, overriding
					// the CPF and refund values set above.
					DataRow[] drIR8A = dt_IR8A.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
					if (drIR8A != null && drIR8A.Length > 0)
					{
						dr["EREXCESSVOL"] = drIR8A[0]["EREXCESSVOL"];
					}
				}

				// For amendment type A, the matching additional record supplies accrued amounts,
				// remark, employer fund and exempt income, with an empty exempt income read as 0.
				if (strReportType == "A" && dt_valueinkind != null && dt_valueinkind.Rows.Count > 0)
				{
					DataRow[] drIR8AApp = null;
					drIR8AApp = dt_valueinkind.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
					if (drIR8AApp.Length > 0)
					{
						if (dr["EXEMPT_INCOME"].ToString() == string.Empty) dr["EXEMPT_INCOME"] = 0;
						if (drIR8AApp[0]["EXEMPT_INCOME"].ToString() == string.Empty) drIR8AApp[0]["EXEMPT_INCOME"] = 0;
						dr["ACCRUED_2"] = drIR8AApp[0]["ACCRUED_2"];
						dr["ACCRUED_1"] = drIR8AApp[0]["ACCRUED_1"];
						dr["REMARK"] = drIR8AApp[0]["REMARK"];
						dr["FUND_PAID_EMPLOYER"] = drIR8AApp[0]["FUND_PAID_EMPLOYER"];
						dr["EXEMPT_INCOME"] = Convert.ToDouble(drIR8AApp[0]["EXEMPT_INCOME"]);
					}
				}
			}
			#endregion
			/*important for mco employee code change*/
            List<DataRow> DrToDelete = new List<DataRow>();
			// EMPMERGE step. When EMP_NO is empty, the EMP_NO2 main row only receives the merge
			// row's HIRED_DATE. Otherwise the EMP_NO2 income rows go with EMP_NO's rows to
			// SumDataRowGross, and the EMP_NO2 rows are removed from the income, main, refund,
			// CPF, value-in-kind and fund tables. Deductions go to SumDataDeduction before their
			// removal.
			if (dt_Merge != null && dt_Merge.Rows.Count > 0)
			{
				foreach (DataRow dr in dt_Merge.Rows)
				{
					DataRow[] drSecondRow = null;
					DataRow[] drFirstRow = null;

					if (dr["EMP_NO"].ToString().Trim() == string.Empty && dr["EMP_NO2"].ToString().Trim() != string.Empty)
					{
						drSecondRow = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
						if (drSecondRow.Length > 0)
						{
							drSecondRow[0]["HIRED_DATE"] = dr["HIRED_DATE"];
						}
					}
					else
					{

						drSecondRow = dt_IR8E_INCOME.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
						if (drSecondRow.Length > 0)
						{
							drFirstRow = dt_IR8E_INCOME.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
							if (drFirstRow.Length > 0)
							{
								SumDataRowGross(drSecondRow, drFirstRow);
							}
							RemoveDataRow(dt_IR8E_INCOME, drSecondRow);
						}
						drSecondRow = null;
						drFirstRow = null;

						drSecondRow = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
						if (drSecondRow.Length > 0)
						{
							RemoveDataRow(DbConn.dbDataSet.Tables["dt_IR8E_MAIN"], drSecondRow);
						}
						drSecondRow = null;
						drFirstRow = null;

						drSecondRow = dt_Refund.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
						if (drSecondRow.Length > 0)
						{
							RemoveDataRow(dt_Refund, drSecondRow);
						}
						drSecondRow = null;
						drFirstRow = null;

						drSecondRow = dt_CPFCPF.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
						if (drSecondRow.Length > 0)
						{
							RemoveDataRow(dt_CPFCPF, drSecondRow);
						}
						drSecondRow = null;
						drFirstRow = null;

						if (dt2_ValueInKind != null && dt2_ValueInKind.Rows.Count > 0)
						{
							drSecondRow = dt2_ValueInKind.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
							if (drSecondRow.Length > 0)
							{
								RemoveDataRow(dt2_ValueInKind, drSecondRow);
							}
							drSecondRow = null;
							drFirstRow = null;
						}

						if (dt_Fund != null && dt_Fund.Rows.Count > 0)
						{
							drSecondRow = dt_Fund.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
							if (drSecondRow.Length > 0)
							{
								RemoveDataRow(dt_Fund, drSecondRow);
							}
							drSecondRow = null;
							drFirstRow = null;
						}

						drSecondRow = dt_Deduct.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO2"].ToString().Trim()) + "'");
						if (drSecondRow.Length > 0)
						{
							drFirstRow = dt_Deduct.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
							if (drFirstRow.Length > 0)
							{
								SumDataDeduction(drSecondRow, drFirstRow);
							}
							RemoveDataRow(dt_Deduct, drSecondRow);
						}

					}

				}

			}
			/*important for mco employee code change*/
			foreach (DataRow dr in dt_IR8E_INCOME.Rows)
			{
				// Repeated after the merge step, so the arithmetic below reads no empty cells.
				if (dr["PROFIT"] == null || dr["PROFIT"].ToString() == string.Empty)
					dr["PROFIT"] = 0;
				if (dr["BENEFIT_IN_KIND"] == null || dr["BENEFIT_IN_KIND"].ToString() == string.Empty)
					dr["BENEFIT_IN_KIND"] = 0;
				if (dr["OTHERS_AMT"] == null || dr["OTHERS_AMT"].ToString() == string.Empty)
					dr["OTHERS_AMT"] = 0;
				if (dr["EX_GRATIA_AMT"] == null || dr["EX_GRATIA_AMT"].ToString() == string.Empty)
					dr["EX_GRATIA_AMT"] = 0;
				if (dr["COMPENSATION_AMT"] == null || dr["COMPENSATION_AMT"].ToString() == string.Empty)
					dr["COMPENSATION_AMT"] = 0;
				if (dr["NOTICEPAY_AMT"] == null || dr["NOTICEPAY_AMT"].ToString() == string.Empty)
					dr["NOTICEPAY_AMT"] = 0;
				if (dr["GRATUITY_AMT"] == null || dr["GRATUITY_AMT"].ToString() == string.Empty)
					dr["GRATUITY_AMT"] = 0;
				if (dr["OTHERAMT"] == null || dr["OTHERAMT"].ToString() == string.Empty)
					dr["OTHERAMT"] = 0;
				if (dr["ENTERAMT"] == null || dr["ENTERAMT"].ToString() == string.Empty)
					dr["ENTERAMT"] = 0;
				if (dr["TRANSAMT"] == null || dr["TRANSAMT"].ToString() == string.Empty)
					dr["TRANSAMT"] = 0;
				if (dr["PENSIONAMT"] == null || dr["PENSIONAMT"].ToString() == string.Empty)
					dr["PENSIONAMT"] = 0;
				if (dr["COMMISSIONAMT"] == null || dr["COMMISSIONAMT"].ToString() == string.Empty)
					dr["COMMISSIONAMT"] = 0;
				if (dr["DIRECTORFEE"] == null || dr["DIRECTORFEE"].ToString() == string.Empty)
					dr["DIRECTORFEE"] = 0;
				if (dr["BONUS"] == null || dr["BONUS"].ToString() == string.Empty)
					dr["BONUS"] = 0;
				if (dr["GROSSWAGE"] == null || dr["GROSSWAGE"].ToString() == string.Empty)
					dr["GROSSWAGE"] = 0;
				if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty)
					dr["LIPD"] = 0;
				if (dr["REMISSION_AMT"] == null || dr["REMISSION_AMT"].ToString() == string.Empty)
					dr["REMISSION_AMT"] = 0;
				if (dr["EXEMPT_AMT"] == null || dr["EXEMPT_AMT"].ToString() == string.Empty)
					dr["EXEMPT_AMT"] = 0;
				if (dr["EXEMPT_INCOME"] == null || dr["EXEMPT_INCOME"].ToString() == string.Empty)
					dr["EXEMPT_INCOME"] = 0;
				if (dr["ACCRUED_1"] == null || dr["ACCRUED_1"].ToString() == string.Empty)
					dr["ACCRUED_1"] = 0;
				if (dr["ACCRUED_2"] == null || dr["ACCRUED_2"].ToString() == string.Empty)
					dr["ACCRUED_2"] = 0;
				if (dr["FUND_PAID_EMPLOYER"] == null || dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
					dr["FUND_PAID_EMPLOYER"] = 0;
				if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty)
					dr["EECONTRIBUTE"] = 0;
				if (dr["FUND1"] == null || dr["FUND1"].ToString() == string.Empty)
					dr["FUND1"] = 0;
				if (dr["FUND2"] == null || dr["FUND2"].ToString() == string.Empty)
					dr["FUND2"] = 0;
				if (dr["OTHER_CPFEE"] == null || dr["OTHER_CPFEE"].ToString() == string.Empty)
					dr["OTHER_CPFEE"] = 0;
				if (dr["OTHER_CPFER"] == null || dr["OTHER_CPFER"].ToString() == string.Empty)
					dr["OTHER_CPFER"] = 0;
				if (dr["VARIANCE_ER"] == null || dr["VARIANCE_ER"].ToString() == string.Empty)
					dr["VARIANCE_ER"] = 0;
				if (dr["OVERSEA_CONT_EE"] == null || dr["OVERSEA_CONT_EE"].ToString() == string.Empty)
					dr["OVERSEA_CONT_EE"] = 0;
				if (dr["EREXCESSVOL"] == null || dr["EREXCESSVOL"].ToString() == string.Empty)
					dr["EREXCESSVOL"] = 0;
				if (dr["AG"] == null || dr["AG"].ToString() == string.Empty)
					dr["AG"] = 0;
				if (dr["TOTAL_D"] == null || dr["TOTAL_D"].ToString() == string.Empty)
					dr["TOTAL_D"] = 0;
				if (dr["ROUND_TOTAL"] == null || dr["ROUND_TOTAL"].ToString() == string.Empty)
					dr["ROUND_TOTAL"] = 0;

				// Outside e-submission, EXEMPT_INCOME is moved by EXEMPT_IND: 1 goes to
				// REMISSION_AMT, and 3, 4 or 5 go to EXEMPT_AMT. For 6 or 7 the amount goes to
				// EXEMPT_AMT only for report type IR8ACHECK and is dropped otherwise. Other values
				// leave it in place.
				if (!item.IsESubmission)
				{
					if (dr["EXEMPT_IND"].ToString().Trim() == "1")
					{
						dr["REMISSION_AMT"] = dr["EXEMPT_INCOME"];
						dr["EXEMPT_INCOME"] = 0;
					}
					if (dr["EXEMPT_IND"].ToString().Trim() == "3" || dr["EXEMPT_IND"].ToString().Trim() == "4"
						|| dr["EXEMPT_IND"].ToString().Trim() == "5")
					{
						dr["EXEMPT_AMT"] = dr["EXEMPT_INCOME"];
						dr["EXEMPT_INCOME"] = 0;
					}
					if (dr["EXEMPT_IND"].ToString().Trim() == "6" || dr["EXEMPT_IND"].ToString().Trim() == "7")
					{
						if (item.ReportType == "IR8ACHECK")
						{
							dr["EXEMPT_AMT"] = dr["EXEMPT_INCOME"];
							dr["EXEMPT_INCOME"] = 0;
						}
						else
							dr["EXEMPT_INCOME"] = 0;
					}
				}
				Decimal TermPay = 0.0M;
				String sServTo = item.sToPeriod;

				#region NEGATIVE AMT TO BE ADJUSTED TO GROSS

				// For original batch 'O', each negative income line is added to GROSSWAGE, logged
				// in item.Sb with its tax line code, then set to 0. GROSSWAGE 50000 with BONUS
				// -1200 gives GROSSWAGE 48800 and BONUS 0, with a log line ending '2'.
				if (item.sBatchIndicator == "O")
				{
					String EmpNo = "";
					String EmpName = "";
					double AMT = 0;

					EmpNo = dr["EMP_NO"].ToString().Trim();
					EmpName = dr["EMP_NAME"].ToString().Trim();

					if (Convert.ToDouble(dr["BONUS"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["BONUS"]);
						AMT = Math.Round(Convert.ToDouble(dr["BONUS"]), 2);
						item.Sb.Append("\r\n" +
							 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
							 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
							 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
							 "2");
						dr["BONUS"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["DIRECTORFEE"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["DIRECTORFEE"]);
						AMT = Math.Round(Convert.ToDouble(dr["DIRECTORFEE"]), 2);
						item.Sb.Append("\r\n" +
							   EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
							   EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
							   AMT.ToString().PadRight(20 - AMT.ToString().Length) +
							   "3");
						dr["DIRECTORFEE"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["COMMISSIONAMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["COMMISSIONAMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["COMMISSIONAMT"]), 2);
						item.Sb.Append("\r\n" +
							 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
							 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
							 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
							 "4");
						dr["COMMISSIONAMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["PENSIONAMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["PENSIONAMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["PENSIONAMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "5");
						dr["PENSIONAMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["TRANSAMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["TRANSAMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["TRANSAMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "61");

						dr["TRANSAMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["ENTERAMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["ENTERAMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["ENTERAMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "62");
						dr["ENTERAMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["OTHERAMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["OTHERAMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["OTHERAMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "63");
						dr["OTHERAMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["GRATUITY_AMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["GRATUITY_AMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["GRATUITY_AMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "71");
						dr["GRATUITY_AMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["NOTICEPAY_AMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["NOTICEPAY_AMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["NOTICEPAY_AMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "73");
						dr["NOTICEPAY_AMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["COMPENSATION_AMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["COMPENSATION_AMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["COMPENSATION_AMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "72");
						dr["COMPENSATION_AMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["EX_GRATIA_AMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["EX_GRATIA_AMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["EX_GRATIA_AMT"]), 2);
						item.Sb.Append("\r\n" +
								 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
								 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
								 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
								 "74");
						dr["EX_GRATIA_AMT"] = 0;
						z = true;
					}
					if (Convert.ToDouble(dr["OTHERS_AMT"]) < 0)
					{
						dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["OTHERS_AMT"]);
						AMT = Math.Round(Convert.ToDouble(dr["OTHERS_AMT"]), 2);
						item.Sb.Append("\r\n" +
							 EmpNo.ToString().PadRight(30 - EmpNo.Length, ' ') +
							 EmpName.ToString().PadRight(70 - EmpName.Length, ' ') +
							 AMT.ToString().PadRight(20 - AMT.ToString().Length) +
							 "75");
						dr["OTHERS_AMT"] = 0;
						z = true;
					}

					//truncate Employee’s individual Salary/ DIRECTORS FEE/ BONUS/ EMPLOYMENT INCOME
					if (item.bIsRound)
					{
						// Truncating toward zero drops the cents here, and the block after the
						// rounding below truncates the same value again.
						dr["GROSSWAGE"] = Math.Truncate(Convert.ToDecimal(dr["GROSSWAGE"]));
					}

				}

				// Multiplying by 100 and dividing by 100 leaves a decimal unchanged, so each line
				// is Math.Round to 2 places. That rounds half to even, so 1.005 becomes 1.00 and
				// 1.015 becomes 1.02.
				dr["TRANSAMT"] = Math.Round(Convert.ToDecimal(dr["TRANSAMT"]) * (decimal)100 / 100, 2);
				dr["ENTERAMT"] = Math.Round(Convert.ToDecimal(dr["ENTERAMT"]) * (decimal)100 / 100, 2);
				dr["OTHERAMT"] = Math.Round(Convert.ToDecimal(dr["OTHERAMT"]) * (decimal)100 / 100, 2);
				dr["COMMISSIONAMT"] = Math.Round(Convert.ToDecimal(dr["COMMISSIONAMT"]) * (decimal)100 / 100, 2);
				dr["PENSIONAMT"] = Math.Round(Convert.ToDecimal(dr["PENSIONAMT"]) * (decimal)100 / 100, 2);
				dr["GRATUITY_AMT"] = Math.Round(Convert.ToDecimal(dr["GRATUITY_AMT"]) * (decimal)100 / 100, 2);
				dr["NOTICEPAY_AMT"] = Math.Round(Convert.ToDecimal(dr["NOTICEPAY_AMT"]) * (decimal)100 / 100, 2);
				dr["EX_GRATIA_AMT"] = Math.Round(Convert.ToDecimal(dr["EX_GRATIA_AMT"]) * (decimal)100 / 100, 2);
				dr["OTHERS_AMT"] = Math.Round(Convert.ToDecimal(dr["OTHERS_AMT"]) * (decimal)100 / 100, 2);
				dr["COMPENSATION_AMT"] = Math.Round(Convert.ToDecimal(dr["COMPENSATION_AMT"]) * (decimal)100 / 100, 2);
				dr["ACCRUED_1"] = Math.Round(Convert.ToDecimal(dr["ACCRUED_1"]) * (decimal)100 / 100, 2);
				dr["ACCRUED_2"] = Math.Round(Convert.ToDecimal(dr["ACCRUED_2"]) * (decimal)100 / 100, 2);
				dr["FUND_PAID_EMPLOYER"] = Math.Round(Convert.ToDecimal(dr["FUND_PAID_EMPLOYER"]) * (decimal)100 / 100, 2);
				dr["PROFIT"] = Math.Round(Convert.ToDecimal(dr["PROFIT"]) * (decimal)100 / 100, 2);

				//truncate Employee’s individual Directors Fee/Benefit In Kind/ Employment Income
				if (item.bIsRound)
				{
					// With bIsRound these four amounts are truncated toward zero, so 1234.99
					// becomes 1234 and -5.5 becomes -5.
					dr["BENEFIT_IN_KIND"] = Math.Truncate(Convert.ToDecimal(dr["BENEFIT_IN_KIND"]));
					dr["DIRECTORFEE"] = Math.Truncate(Convert.ToDecimal(dr["DIRECTORFEE"]));
					dr["BONUS"] = Math.Truncate(Convert.ToDecimal(dr["BONUS"]));
					dr["GROSSWAGE"] = Math.Truncate(Convert.ToDecimal(dr["GROSSWAGE"]));
				}
				#endregion
				// Service end defaults to the report end period. A termination date in a year
				// after 1900 and before iIrasYear replaces it with that date's yyyyMM, such as
				// year Y and month 3 giving Y03. Other termination dates are cleared on the main
				// row.
				sServTo = item.sToPeriod;
				#region
				if (dt_IR8EMAIN_P != null && dt_IR8EMAIN_P.Rows.Count > 0)
				{
					DataRow[] drfilter1 = dt_IR8EMAIN_P.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
					if (drfilter1.Length > 0)
					{
						// FUNDCHECK copies CPF or DPF from the main row. Income rows with no main
						// row default to CPF.
						dr["FUNDCHECK"] = drfilter1[0]["FUNDCHECK"];
						if (drfilter1[0]["TERMINATION_DATE"].ToString().Trim() != string.Empty)
						{
							if (Convert.ToDateTime(drfilter1[0]["TERMINATION_DATE"]).Year > 1900 &&
								Convert.ToDateTime(drfilter1[0]["TERMINATION_DATE"]).Year < item.iIrasYear)
								sServTo = Convert.ToDateTime(drfilter1[0]["TERMINATION_DATE"]).Year + Convert.ToDateTime(drfilter1[0]["TERMINATION_DATE"]).Month.ToString().PadLeft(2, '0');
							else
								drfilter1[0]["TERMINATION_DATE"] = DBNull.Value;
						}
					}
					else
					{
						dr["FUNDCHECK"] = "CPF";
					}
				}
				#endregion
				#region
				DataTable dt_Service_Length = new DataTable();

				// CONTRIBUTE_AMOUNT takes FUND_PAID_EMPLOYER, which then becomes 0, only when
				// IS_MANDATORY is Y and IS_CHARGED is N; otherwise it is 0. This test must run
				// before the flags are rewritten as Yes/No just below.
				if (dr["CONTRIBUTE_AMOUNT"].ToString() == string.Empty) dr["CONTRIBUTE_AMOUNT"] = 0;
				if (dr["IS_MANDATORY"].ToString() == "Y" && dr["IS_CHARGED"].ToString() == "N")
				{
					dr["CONTRIBUTE_AMOUNT"] = dr["FUND_PAID_EMPLOYER"];
					dr["FUND_PAID_EMPLOYER"] = 0;
				}
				else
				{
					dr["CONTRIBUTE_AMOUNT"] = 0;
				}

				// Flags are rewritten for display. Y becomes Yes, and N or blank becomes No; any
				// other value stays as it is.
				if (dr["IS_MANDATORY"].ToString() == "Y")
					dr["IS_MANDATORY"] = "Yes";
				else if (dr["IS_MANDATORY"].ToString() == "N" || dr["IS_MANDATORY"].ToString().Trim() == string.Empty)
					dr["IS_MANDATORY"] = "No";

				if (dr["IS_CHARGED"].ToString() == "Y")
					dr["IS_CHARGED"] = "Yes";
				else if (dr["IS_CHARGED"].ToString() == "N" || dr["IS_CHARGED"].ToString().Trim() == string.Empty)
					dr["IS_CHARGED"] = "No";

				if (dr["RETRENCH_APPROVED"].ToString().Trim() == string.Empty) dr["RETRENCH_APPROVED"] = "0";


				// Service length is computed only when gratuity, compensation, notice, ex gratia
				// and others together exceed 0; otherwise it is NA.
				TermPay = Convert.ToDecimal(dr["GRATUITY_AMT"])
							+ Convert.ToDecimal(dr["COMPENSATION_AMT"])
							+ Convert.ToDecimal(dr["NOTICEPAY_AMT"])
							+ Convert.ToDecimal(dr["EX_GRATIA_AMT"])
							+ Convert.ToDecimal(dr["OTHERS_AMT"]);

				if (TermPay > 0)
				{

					DataTable dtHired = new DataTable();

					Shared.EmpInfoAdapter cEmpInfo = new Shared.EmpInfoAdapter();

					// The hire date comes from EMPLOYEE by EMP_NO. With the casual method 'T',
					// ORI_HIRED_DATE is used first when it is present.
					sSQL = "SELECT HIRED_DATE,ORI_HIRED_DATE FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMPNO";

					bResult = DbConn.FillTable(sSQL, true, ref dtHired, new Dictionary<string, object> { { DbConn.ParamSyntax + "EMPNO", dr["EMP_NO"].ToString() } });
					if (!bResult)
					{
						sErrMsg = DbConn.ErrMsg;
						return bResult;
					}

					string strHired = string.Empty;

					if (strCasualCPFMethod == "T")
						strHired = (!string.IsNullOrEmpty(dtHired.Rows[0]["ORI_HIRED_DATE"].ToString())) ? dtHired.Rows[0]["ORI_HIRED_DATE"].ToString() : dtHired.Rows[0]["HIRED_DATE"].ToString();  // Added Step For Casual Method
					else
						strHired = dtHired.Rows[0]["HIRED_DATE"].ToString();

					// Turns the yyyyMM service end into yyyy-MM-01 so Convert.ToDateTime can parse
					// it.
					string strServTo = sServTo.Substring(0, 4) + "-" + sServTo.Substring(4, 2) + "-01";


					int[] Service;
					Service = cEmpInfo.CalculateServiceYear(Convert.ToDateTime(strHired), Convert.ToDateTime(strServTo));
					// A 12-month remainder is carried into years, so 4 years and 12 months shows
					// as 5 Year(s) and 0 Month(s).
					if (Service[1] == 12)
					{
						Service[0]++;
						Service[1] = 0;
					}
					dr["SERVICE_LENGTH"] = Service[0].ToString() + " Year(s) and " + Service[1].ToString() + " Month(s)";
				}
				else
				{
					dr["SERVICE_LENGTH"] = "NA";
				}

				Decimal dEETermPay = 0.0M;

				// The termination part of the total covers gratuity, notice pay, ex gratia and
				// others, each passed through RoundNumber mode 3.
				dEETermPay = CommonAdapter.RoundNumber(Convert.ToDecimal(dr["GRATUITY_AMT"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["NOTICEPAY_AMT"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["EX_GRATIA_AMT"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["OTHERS_AMT"]), 3);

				Decimal ToTalEEPay = 0.0M;

				// TOTAL_D adds commission, pension, transport, entertainment, other allowances,
				// the termination part, ACCRUED_2, employer fund, excess CPF, profit and AG.
				// GROSSWAGE, BONUS and DIRECTORFEE are not part of it.
				ToTalEEPay = CommonAdapter.RoundNumber(Convert.ToDecimal(dr["COMMISSIONAMT"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["PENSIONAMT"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["TRANSAMT"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["ENTERAMT"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["OTHERAMT"]), 3)
							+ dEETermPay
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["ACCRUED_2"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["FUND_PAID_EMPLOYER"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal(dr["EREXCESSVOL"]), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal((dr["PROFIT"].ToString() != string.Empty) ? dr["PROFIT"].ToString().Trim() : "0"), 3)
							+ CommonAdapter.RoundNumber(Convert.ToDecimal((dr["AG"].ToString() != string.Empty) ? dr["AG"].ToString().Trim() : "0"), 3);

				// With bIsRound, ROUND_TOTAL keeps the change made by RoundNumber mode 0. If that
				// turned 1234.60 into 1234, ROUND_TOTAL would be -0.60.
				if (item.bIsRound)
				{
					decimal total_round = CommonAdapter.RoundNumber(ToTalEEPay, 0);
					dr["ROUND_TOTAL"] = total_round - ToTalEEPay;
					ToTalEEPay = total_round;
				}

				dr["TOTAL_D"] = ToTalEEPay;

				#endregion
			}

			if (dt_IR8E_INCOME != null && dt_IR8E_INCOME.Rows.Count > 0)
				dt_IR8E_INCOME.AcceptChanges();

			// ZerorizeList gets the report only when some amount was moved; otherwise both the
			// output and item.Sb are emptied.
			ZerorizeList = item.Sb.ToString();
			if (z == false)
			{
				ZerorizeList = string.Empty;
				item.Sb.Clear();
			}
			// remove all zero amounts from IR8A and IR8E

			DataTable DT;
			DT = new DataTable();
			// DT is the main employee table itself, not a copy, so removing rows here removes them
			// from dt_IR8E_MAIN in the data set.
			DT = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
			List<DataRow> delRow = new List<DataRow>();

			foreach (DataRow DRC in dt_IR8E_INCOME.Rows)
			{
				if (dtAppendix != null && dtAppendix.Rows.Count > 0)
				{
					// Employees with IRDX8A appendix rows are skipped, so they are never queued
					// for removal.
					DataRow[] drfilter4 = dtAppendix.Select("EMP_NO='" + EscapeSqlLiteral(DRC["EMP_NO"].ToString().Trim()) + "'");
					if (drfilter4 != null && drfilter4.Length > 0)
					{
						continue;
					}
				}
				if (DRC["AG"].ToString() == string.Empty) DRC["AG"] = 0;
				if (DRC["TOTAL_D"].ToString() == string.Empty) DRC["TOTAL_D"] = 0;
				if (DRC["ROUND_TOTAL"].ToString() == string.Empty) DRC["ROUND_TOTAL"] = 0;
				if (DRC["GRATUITY_AMT"].ToString() == string.Empty) DRC["GRATUITY_AMT"] = 0;
				if (DRC["COMPENSATION_AMT"].ToString() == string.Empty) DRC["COMPENSATION_AMT"] = 0;
				if (DRC["NOTICEPAY_AMT"].ToString() == string.Empty) DRC["NOTICEPAY_AMT"] = 0;
				if (DRC["EX_GRATIA_AMT"].ToString() == string.Empty) DRC["EX_GRATIA_AMT"] = 0;
				if (DRC["OTHERS_AMT"].ToString() == string.Empty) DRC["OTHERS_AMT"] = 0;
				if (DRC["COMMISSIONAMT"].ToString() == string.Empty) DRC["COMMISSIONAMT"] = 0;
				if (DRC["EREXCESSVOL"].ToString() == string.Empty) DRC["EREXCESSVOL"] = 0;
				if (DRC["PENSIONAMT"].ToString() == string.Empty) DRC["PENSIONAMT"] = 0;
				if (DRC["TRANSAMT"].ToString() == string.Empty) DRC["TRANSAMT"] = 0;
				if (DRC["ENTERAMT"].ToString() == string.Empty) DRC["ENTERAMT"] = 0;
				if (DRC["OTHERAMT"].ToString() == string.Empty) DRC["OTHERAMT"] = 0;
				//CPF
				if (DRC["ACCRUED_2"].ToString() == string.Empty) DRC["ACCRUED_2"] = 0;
				if (DRC["FUND_PAID_EMPLOYER"].ToString() == string.Empty) DRC["FUND_PAID_EMPLOYER"] = 0;
				//ANNUAL GLOBAL INCEN
				if (DRC["AG"].ToString() == string.Empty) DRC["AG"] = 0;
				//gross salary and fund
				if (DRC["TOTAL_D"].ToString() == string.Empty) DRC["TOTAL_D"] = 0;
				if (DRC["GROSSWAGE"].ToString() == string.Empty) DRC["GROSSWAGE"] = 0;
				if (DRC["BONUS"].ToString() == string.Empty) DRC["BONUS"] = 0;
				if (DRC["DIRECTORFEE"].ToString() == string.Empty) DRC["DIRECTORFEE"] = 0;
				if (DRC["PROFIT"].ToString() == string.Empty) DRC["PROFIT"] = 0;
				if (DRC["LIPD"] == null || DRC["LIPD"].ToString() == string.Empty) DRC["LIPD"] = 0;
				if (DRC["EECONTRIBUTE"] == null || DRC["EECONTRIBUTE"].ToString() == string.Empty) DRC["EECONTRIBUTE"] = 0;
				if (DRC["FUND1"] == null || DRC["FUND1"].ToString() == string.Empty) DRC["FUND1"] = 0;
				if (DRC["FUND2"] == null || DRC["FUND2"].ToString() == string.Empty) DRC["FUND2"] = 0;

				// RM adds every reported amount with its sign. A row counts as empty only when
				// this sum is exactly 0.
				double RM = Convert.ToDouble(DRC["GRATUITY_AMT"])
							+ Convert.ToDouble(DRC["COMPENSATION_AMT"])
							+ Convert.ToDouble(DRC["NOTICEPAY_AMT"])
							+ Convert.ToDouble(DRC["EX_GRATIA_AMT"])
							+ Convert.ToDouble(DRC["OTHERS_AMT"])
							+ Convert.ToDouble(DRC["COMMISSIONAMT"])
							+ Convert.ToDouble(DRC["EREXCESSVOL"])
							+ Convert.ToDouble(DRC["PENSIONAMT"])
							+ Convert.ToDouble(DRC["TRANSAMT"])
							+ Convert.ToDouble(DRC["ENTERAMT"])
							+ Convert.ToDouble(DRC["OTHERAMT"])
							+ Convert.ToDouble(DRC["ACCRUED_2"])
							+ Convert.ToDouble(DRC["FUND_PAID_EMPLOYER"])
							+ Convert.ToDouble(DRC["AG"])
							+ Convert.ToDouble(DRC["GROSSWAGE"])
							+ Convert.ToDouble(DRC["BONUS"])
							+ Convert.ToDouble(DRC["PROFIT"])
							+ Convert.ToDouble(DRC["EXEMPT_INCOME"])
							+ Convert.ToDouble(DRC["DIRECTORFEE"])
							+ Convert.ToDouble(DRC["EECONTRIBUTE"])
							+ Convert.ToDouble(DRC["LIPD"])
							+ Convert.ToDouble(DRC["FUND1"])
							+ Convert.ToDouble(DRC["FUND2"]);

				// Zero rows queue their main rows for removal. In MCO mode the CPF figures and the
				// income row's excess, voluntary and employee contribution are also zeroed.
				if (RM == 0)
				{
					DataRow[] DRCK = DT.Select("EMP_NO='" + EscapeSqlLiteral(DRC["EMP_NO"].ToString().Trim()) + "'");
					if (DRCK.Length > 0)
					{
						for (int i = 0; i < DRCK.Length; i++)
						{
							delRow.Add(DRCK[i]);
						}
					}
					if (item.IsMcoVersion)
					{
						DataRow[] drCPF = dt_CPFCPF.Select("EMP_NO='" + EscapeSqlLiteral(DRC["EMP_NO"].ToString()) + "'");
						if (drCPF.Length > 0)
						{
							drCPF[0]["CPFEE"] = 0;
							drCPF[0]["VOLEMPER"] = 0;
							drCPF[0]["VOLEMPEE"] = 0;
							drCPF[0]["VARIANCE_ER"] = 0;
						}
						DRC["EREXCESSVOL"] = 0;
						DRC["VOLEMPEE"] = 0;
						DRC["EECONTRIBUTE"] = 0;
					}

				}
			}

			// Removal happens only when zero salaries are hidden and the run is not e-submission.
			// Only main rows are removed; the income rows remain.
			if (!item.bShowZeroSalary && !item.IsESubmission)
			{
				if (delRow.Count > 0)
				{
					foreach (DataRow drNew in delRow)
					{
						DT.Rows.Remove(drNew);
					}
				}
			}
			delRow.Clear();

			// When wage hiding is 'Q', employees matched by item.sWquery are removed from both the
			// main and income tables. sWquery is appended after the WHERE as raw SQL.
			if (PayrollSession.sIsWageHIde == "Q")
			{
				sSQL = "SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' " + item.sWquery;
				DataTable dtEmpno = new DataTable();
				bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtEmpno, param);
				if (!bResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return bResult;
				}
				if (dtEmpno != null && dtEmpno.Rows.Count > 0)
				{

					foreach (DataRow dr in dtEmpno.Rows)
					{
						DataRow[] drtemp = DT.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drtemp.Length > 0)
						{
							for (int k = 0; k < drtemp.Length; k++)
							{
								delRow.Add(drtemp[k]);
							}
						}
					}
					if (delRow.Count > 0)
					{
						foreach (DataRow drNew in delRow)
						{
							DT.Rows.Remove(drNew);
						}
					}
					DT.AcceptChanges();
					delRow.Clear();

					foreach (DataRow dr in dtEmpno.Rows)
					{
						DataRow[] drtemp = dt_IR8E_INCOME.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
						if (drtemp.Length > 0)
						{
							for (int k = 0; k < drtemp.Length; k++)
							{
								delRow.Add(drtemp[k]);
							}
						}
					}

					if (delRow.Count > 0)
					{
						foreach (DataRow drNew in delRow)
						{
							dt_IR8E_INCOME.Rows.Remove(drNew);
						}
					}
					dt_IR8E_INCOME.AcceptChanges();
					delRow.Clear();
				}

			}

			// Total8A counts main rows after zero removal, or income rows otherwise, minus the
			// adjustment rows in both cases. When the counted table is empty, the counter is left
			// unchanged.
			if (!item.bShowZeroSalary && !item.IsESubmission)
			{
				if (DT.Rows.Count > 0)
				{
					if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
					{
						cout.Total8A = (DT.Rows.Count - dt_IR8A.Rows.Count).ToString();
					}
					else
					{
						cout.Total8A = (DT.Rows.Count).ToString();
					}
				}
			}
			else
			{
				if (dt_IR8E_INCOME.Rows.Count > 0)
				{
					if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
					{
						cout.Total8A = (dt_IR8E_INCOME.Rows.Count - dt_IR8A.Rows.Count).ToString();
					}
					else
					{
						cout.Total8A = (dt_IR8E_INCOME.Rows.Count).ToString();
					}
				}
			}

			if (!item.IsESubmission)
			{
				// commission from and to period
				if (dt_IR8E_INCOME != null && dt_IR8E_INCOME.Rows.Count > 0)
				{
					// Outside e-submission, the commission period is the requested range only for
					// rows with positive commission; other rows get empty periods.
					for (int i = 0; i < dt_IR8E_INCOME.Rows.Count; i++)
					{
						if (dt_IR8E_INCOME.Rows[i]["COMMISSIONAMT"].ToString() == string.Empty) dt_IR8E_INCOME.Rows[i]["COMMISSIONAMT"] = 0;
						if (Convert.ToDouble(dt_IR8E_INCOME.Rows[i]["COMMISSIONAMT"]) > 0)
						{
							dt_IR8E_INCOME.Rows[i]["COMMISSION_FROM"] = item.sFromPeriod;
							dt_IR8E_INCOME.Rows[i]["COMMISSION_TO"] = item.sToPeriod;
						}
						else
						{
							dt_IR8E_INCOME.Rows[i]["COMMISSION_FROM"] = "";
							dt_IR8E_INCOME.Rows[i]["COMMISSION_TO"] = "";
						}
					}
				}
			}

			// Every query result assigned before this point was checked, so reaching here returns
			// true.
			return bResult;
		}
	}
}
