/*
 * Builds the data for a monthly SDF/FWL spreadsheet report and fills an Excel template with it.
 * LoadDataFWLSDF reads the period, user and wage-visibility settings from the HTTP session. It
 * builds two per-user temp tables on the shared connection, runs one detail query chosen by
 * printbyitem along with title and user queries into dbConn.dbDataSet, and appends a totals table.
 * CreateReportFWLSDF opens the template, calls LoadDataFWLSDF and runs FlexCelReport over the
 * result. The temp tables belong to dbConn, so both must be built on the same connection before
 * the detail query runs. SqlText, SqlName and SqlOrderBy quote caller-supplied values, identifiers
 * and sort lists before they are spliced into SQL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
	/// <summary>
	/// Holds no fields; each call makes its own adapters and shares state only through dbConn and
	/// the HTTP session.
	/// </summary>
	public class csWebRptSDFFWL
	{

		#region "LoadData"
		/// <summary>
		/// Returns dbConn.dbDataSet holding TBLSDFFWL, CompanyTable, UserID and GTotal. It needs a
		/// current HttpContext whose session holds EPayrollToken and a period_selection of at least
		/// six characters, or the casts and Substring calls throw. accno is read only on the REF
		/// path; acctype, TblName and the four WebNum values are not read here.
		/// </summary>
		public DataSet LoadDataFWLSDF(ref DbConnect dbConn, string acctype, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, string sortbyitem, string printbyitem, string Code, string Category, string CompanyCode)
		{
			// Set before any statement is issued, so it applies to every temp-table build and
			// report query that follows on this connection.
			dbConn.Timeout = 0;

			BaseAdapter baseAdapter = new BaseAdapter();
			string type = baseAdapter.LoadSetupParam("employer_cpf_by", "ePayroll");
			// Any setup value other than exactly "COM", including null, becomes "REF", which makes
			// the transaction filter use the CPF reference accno instead of the company code.
			string CpfType = (type == "COM") ? "COM" : "REF";

			#region "account filtering condition"
			string sWage_Hide = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SIsWageHIde;
			string selectprocode = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).WQUERY;
			string UquerySec = EMSGlobal.UserQuery();
			string sWage_empno = "";

			// "Y" adds EMP_NO='', which together with EMPCODE=EMP_NO in the detail query matches
			// only blank employee numbers; the wage columns are also forced to 0 for "Y".
			if (sWage_Hide == "Y")
			{
				sWage_empno = sWage_empno + " and EMPLOYEE.EMP_NO='' ";
			}

			// "Q" excludes every employee matched by the token's WQUERY fragment, which is
			// appended as raw SQL after EMP_NO<>'' and so must start with its own AND.
			if (sWage_Hide == "Q")
			{
				sWage_empno = sWage_empno + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + selectprocode + ") ";
			}

			if (sWage_Hide == "N")
			{
			}

			#endregion

			string sLogOnPeriod = "200909";
			// The first six characters are used as the period key throughout, and the first four
			// as the year in the title.
			sLogOnPeriod = (string)(HttpContext.Current.Session["period_selection"]);

			string suserid = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();
			string sprofilecode = EPayrollSession.sProfileID.ToUpper();

			#region "Report Query"

			string sQueryString = "";
			// Keeps only employees who have an EMPSERV row for the period and who pass the token's
			// XQuery and the user-security fragment from EMSGlobal.UserQuery.
			sQueryString = " AND AA.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD = '" + sLogOnPeriod.Substring(0, 6) + "' WHERE EMPLOYEE.EMP_NO IS NOT NULL " + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery + UquerySec + ") ";				

			if (sQueryString == null)
			{
				sQueryString = "";
			}
			// Redirects filters written against EMPLOYEE columns to the period's EMPSERV row, so
			// cost centre, department, category and company filters inside XQuery or UserQuery use
			// the service record joined above.
			sQueryString = sQueryString.Replace("EMPLOYEE.COST_CENTRE_CODE", " EMPSERV.COST_CENTRE ");
			sQueryString = sQueryString.Replace("EMPLOYEE.DEPARTMENT_CODE", "  EMPSERV.DEPARTMENT ");
			sQueryString = sQueryString.Replace("EMPLOYEE.CATEGORY_CODE", " EMPSERV.CATEGORY ");
			sQueryString = sQueryString.Replace("EMPLOYEE.COMPANY_CODE", "  EMPSERV.COMPANY ");

			// The user id becomes part of the temp-table names, so spaces and commas are replaced
			// to keep each bracketed name a single identifier; for example "AB CD,E" becomes
			// "AB_CD_E".
			string suserid1 = suserid.Replace(" ", "_").Replace(",", "_");

			// Builds #Temp_PHTRX_M_<user> from non-trial P_HTRX rows of the period whose status is
			// not 'F', decrypting AMT_EE and AMT_ER through Query.Decrypt when the session says
			// the data is encrypted. When Code is given, GB1 holds "code ( desc )" from CODE for
			// the EMPSERV column named by Code within Category.
			string sqlTempusqlstatement = "Create Table [#Temp_PHTRX_M_" + suserid1 + "] (EMPCODE nchar(12) Collate Database_Default,CYCLE nchar(1),PERIOD nchar(6) Collate Database_Default,AMT_EE float,AMT_ER float,PAYCODE nchar(20) Collate Database_Default,EMP_STATUS nvarchar(1) Collate Database_Default \r\n" + ((Code != string.Empty) ? ",GB1 varchar(100) Collate Database_Default)\r\n" : ")\r\n") + "CREATE CLUSTERED index [IDX_#Temp_PHTRX_M_" + suserid1 + "] on [#Temp_PHTRX_M_" + suserid1 + "] (EMPCODE)\r\n"
			+ "INSERT INTO [#Temp_PHTRX_M_" + suserid1 + "] \r\n"
			+ "Select distinct P_HTRX.EMPCODE,P_HTRX.CYCLE,P_HTRX.PERIOD," + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER,P_HTRX.PAYCODE, AA.EMP_STATUS as EMP_STATUS  \r\n"
					+ ((!string.IsNullOrEmpty(Code)) ? ",(select RTRIM(code)+ ' ( ' + RTRIM([desc]) +' )' from CODE where code=EMPSERV." + SqlName(Code) + " and CATEGORY='" + SqlText(Category) + "')GB1 \r\n" : "\r\n") + "from P_HTRX " + ((!string.IsNullOrEmpty(Code)) ? "Left outer join EMPSERV on (P_HTRX.EMPCODE=EMPSERV.EMP_NO and P_HTRX.PERIOD=EMPSERV.PERIOD)" : "\r\n") + ", V_Employee_Status AA where EMPCODE=AA.EMP_NO and P_HTRX.PERIOD=AA.PERIOD AND AA.EMP_STATUS NOT IN ('F')";

			// An empty company code falls back to the first non-null CompanyCode in Companies, so
			// the COM filter and the title query always get a value to compare.
			if (CompanyCode == "")
				CompanyCode = new ReportFlexAdapter().DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");

			sqlTempusqlstatement += (CpfType == "COM") ? " and P_HTRX.COMPANY='" + SqlText(CompanyCode) + "'" : " and P_HTRX.CPFREFERENCE='" + SqlText(accno) + "' ";

			// $QueryString$ is a placeholder that is swapped below for the employee filter built
			// above.
			sqlTempusqlstatement += " and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'      $QueryString$  and AA.Period='" + sLogOnPeriod.Substring(0, 6) + "'   and  P_HTRX.Period='" + sLogOnPeriod.Substring(0, 6) + "' ";

			sqlTempusqlstatement = sqlTempusqlstatement.Replace("$LOGON_PERIOD$", "'" + sLogOnPeriod.Substring(0, 6) + "'");
			sqlTempusqlstatement = sqlTempusqlstatement.Replace("$PROFCODE$", sprofilecode);
			sqlTempusqlstatement = sqlTempusqlstatement.Replace("$QueryString$", sQueryString);

			ReportFlexAdapter rptAdapter = new ReportFlexAdapter();
			// The drop runs first so that a table left by an earlier call on this connection does
			// not make the Create fail; its result is overwritten, so a failed drop when no table
			// exists yet is ignored.
			bool blnok = rptAdapter.UpdateQuery2(ref dbConn, "Drop table [#Temp_PHTRX_M_" + suserid1 + "] ");
			blnok = rptAdapter.UpdateQuery2(ref dbConn, sqlTempusqlstatement);

			// Builds #Temp_YTDEMPL_M_<user> with each employee's decrypted NSPSHIFT and NSPOT for
			// the period. It joins the non-trial P_HTRX rows and the status view so the same
			// employee filter applies, and DISTINCT collapses the rows this join repeats once per
			// paycode.
			sqlTempusqlstatement = "Create Table [#Temp_YTDEMPL_M_" + suserid1 + "] (EMP_CODE nchar(12) Collate Database_Default,PERIOD nchar(6) Collate Database_Default,NSPSHIFT float,NSPOT float,EMP_STATUS nvarchar(1) Collate Database_Default,EMPCODE nchar(12) Collate Database_Default)\r\n"
			+ "CREATE CLUSTERED index [IDX_#Temp_YTDEMPL_M_" + suserid1 + "] on [#Temp_YTDEMPL_M_" + suserid1 + "] (EMP_CODE)\r\n"
			+ "INSERT INTO [#Temp_YTDEMPL_M_" + suserid1 + "] \r\n "
			+ "Select distinct YTDEMPL.EMP_CODE,YTDEMPL.PERIOD, " + Query.Decrypt("YTDEMPL.NSPSHIFT", EPayrollSession.IsEncrypt) + " NSPSHIFT," + Query.Decrypt("YTDEMPL.NSPOT", EPayrollSession.IsEncrypt) + " NSPOT, AA.EMP_STATUS as EMP_STATUS, P_HTRX.EMPCODE as EMPCODE  \r\n" +
			"from YTDEMPL, P_HTRX, V_Employee_Status AA where EMPCODE=EMP_NO and AA.Period=P_HTRX.PERIOD and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'    and YTDEMPL.EMP_CODE=P_HTRX.EMPCODE and YTDEMPL.EMP_CODE=EMP_NO and EMP_NO=EMPCODE and YTDEMPL.PERIOD=P_HTRX.PERIOD and YTDEMPL.PERIOD=AA.PERIOD     $QueryString$   and AA.Period='" + sLogOnPeriod.Substring(0, 6) + "'  and  P_HTRX.Period='" + sLogOnPeriod.Substring(0, 6) + "' ";

			sqlTempusqlstatement = sqlTempusqlstatement.Replace("$LOGON_PERIOD$", "'" + sLogOnPeriod.Substring(0, 6) + "'");
			sqlTempusqlstatement = sqlTempusqlstatement.Replace("$PROFCODE$", sprofilecode);
			sqlTempusqlstatement = sqlTempusqlstatement.Replace("$QueryString$", sQueryString);

			blnok = rptAdapter.UpdateQuery2(ref dbConn, "Drop table [#Temp_YTDEMPL_M_" + suserid1 + "] ");
			blnok = rptAdapter.UpdateQuery2(ref dbConn, sqlTempusqlstatement);

			// This profile selects the PAYPARA1 row whose CP38_CODE names the paycode summed as
			// NSP. A null CP38_CODE falls back to 'NSP', and a missing row makes that subquery
			// null, so the sum ends as 0.
			string profilecode = csReportFlex.ProfileCodePayPara1();
			string where_string = "";
			string sqlstatement = "";
			
			// All three modes return the same columns and differ only in the row filter. SDF_FWL
			// keeps rows whose FWL + SDF + NSP-paycode total is non-zero. Each amount sums AMT_EE
			// + AMT_ER for one paycode, so FWL rows of 0/300 and SDF rows of 0/2.50 give FWL 300
			// and SDF 2.50. CPFWAGE sums AMT_EE only. CPFNSP adds the NSP paycode to NSPOT and
			// NSPSHIFT, for example 100 + 20 + 5 = 125. Under "Y" the wage columns are 0, but FWL
			// and SDF are still computed.
			if (printbyitem == "SDF_FWL")
			{
				sqlstatement = " Select distinct '" + sWage_Hide + "' as HideWage, AA.PERIOD, "
						 + " EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_PASS_AC_NO , EMPLOYEE.EMP_NO, "
						 + " AA.EMPCODE , EMPLOYEE.HIDE_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(C.NSPOT,0)) + sum(Isnull(C.NSPSHIFT,0)) from [#Temp_YTDEMPL_M_" + suserid1 + "] C Where C.EMP_CODE=AA.EMPCODE and C.PERIOD=AA.PERIOD),0) end as SDFWAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0))  from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='CPF_WAGE'),0) end as CPFWAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='NETT_WAGE'),0) end as NETT_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='GROSS_WAGE'),0) end as GROSS_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE=(Select top 1 Isnull(CP38_CODE,'NSP') from PAYPARA1 Where PROFILECODE='" + profilecode + "')  ),0) end as NSP, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE=(Select top 1 Isnull(CP38_CODE,'NSP') from PAYPARA1 Where PROFILECODE='" + profilecode + "')  ),0) "
						 + " +   isnull((Select sum(Isnull(C.NSPOT,0)) + sum(Isnull(C.NSPSHIFT,0)) from [#Temp_YTDEMPL_M_" + suserid1 + "] C Where C.EMP_CODE=AA.EMPCODE and C.PERIOD=AA.PERIOD),0)  "
						 + " end as CPFNSP,  "
						 + "  isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='FWL'),0)  as FWL,  "
						 + "  isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='SDF'),0)  as SDF "
						 + ((!string.IsNullOrEmpty(Code)) ? (",GB1\r\n") : ("\r\n")) + "  from EMPLOYEE, [#Temp_PHTRX_M_" + suserid1 + "] AA  "
						 + "  Where PERIOD = '" + sLogOnPeriod + "' and EMPCODE=EMP_NO "
						 + "  and isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='FWL'),0) "
						 + " + isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='SDF'),0)"
						 + " +  isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE=(Select top 1 Isnull(CP38_CODE,'NSP') from PAYPARA1 Where PROFILECODE='" + profilecode + "')  ),0) <> 0 " + sWage_empno;
			}
			else if (printbyitem == "SDF")
			{
				// Same columns as above, keeping only rows whose SDF total is non-zero.
				sqlstatement = " Select distinct  '" + sWage_Hide + "' as HideWage, AA.PERIOD, "
						 + " EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_PASS_AC_NO , EMPLOYEE.EMP_NO, "
						 + " AA.EMPCODE , EMPLOYEE.HIDE_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(C.NSPOT,0)) + sum(Isnull(C.NSPSHIFT,0)) from [#Temp_YTDEMPL_M_" + suserid1 + "] C Where C.EMP_CODE=AA.EMPCODE and C.PERIOD=AA.PERIOD),0) end as SDFWAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0))  from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='CPF_WAGE'),0) end as CPFWAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='NETT_WAGE'),0) end as NETT_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='GROSS_WAGE'),0) end as GROSS_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE=(Select top 1 Isnull(CP38_CODE,'NSP') from PAYPARA1 Where PROFILECODE='" + profilecode + "')  ),0) end as NSP, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE=(Select top 1 Isnull(CP38_CODE,'NSP') from PAYPARA1 Where PROFILECODE='" + profilecode + "')  ),0) "
						 + " +   isnull((Select sum(Isnull(C.NSPOT,0)) + sum(Isnull(C.NSPSHIFT,0)) from [#Temp_YTDEMPL_M_" + suserid1 + "] C Where C.EMP_CODE=AA.EMPCODE and C.PERIOD=AA.PERIOD),0)  "
						 + " end as CPFNSP,  "
						 + "  isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='FWL'),0)  as FWL,  "
						 + "  isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='SDF'),0)  as SDF "
						 + ((!string.IsNullOrEmpty(Code)) ? (",GB1\r\n") : ("\r\n")) + "  from EMPLOYEE, [#Temp_PHTRX_M_" + suserid1 + "] AA  "
						 + "  Where PERIOD = '" + sLogOnPeriod + "' and EMPCODE=EMP_NO "
						 + "  and isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='SDF'),0)   "
						 + " <> 0 " + sWage_empno;
			}
			else if (printbyitem == "FWL")
			{
				// Same columns as above, keeping only rows whose FWL total is non-zero; any
				// printbyitem other than the three handled leaves sqlstatement empty, so only the
				// ORDER BY clause is sent.
				sqlstatement = " Select distinct  '" + sWage_Hide + "' as HideWage, AA.PERIOD, "
						 + " EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_PASS_AC_NO , EMPLOYEE.EMP_NO, "
						 + " AA.EMPCODE , EMPLOYEE.HIDE_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(C.NSPOT,0)) + sum(Isnull(C.NSPSHIFT,0)) from [#Temp_YTDEMPL_M_" + suserid1 + "] C Where C.EMP_CODE=AA.EMPCODE and C.PERIOD=AA.PERIOD),0) end as  SDFWAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0))  from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='CPF_WAGE'),0) end as CPFWAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='NETT_WAGE'),0) end as NETT_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='GROSS_WAGE'),0) end as GROSS_WAGE, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE=(Select top 1 Isnull(CP38_CODE,'NSP') from PAYPARA1 Where PROFILECODE='" + profilecode + "')  ),0) end as NSP, "
						 + " case when '" + sWage_Hide + "' = 'Y' then 0"
						 + " else isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE=(Select top 1 Isnull(CP38_CODE,'NSP') from PAYPARA1 Where PROFILECODE='" + profilecode + "')  ),0) "
						 + " +   isnull((Select sum(Isnull(C.NSPOT,0)) + sum(Isnull(C.NSPSHIFT,0)) from [#Temp_YTDEMPL_M_" + suserid1 + "] C Where C.EMP_CODE=AA.EMPCODE and C.PERIOD=AA.PERIOD),0)  "
						 + " end as CPFNSP,  "
						 + "  isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='FWL'),0)  as FWL,  "
						 + "  isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='SDF'),0)  as SDF "
						 + ((!string.IsNullOrEmpty(Code)) ? (",GB1\r\n") : ("\r\n")) + "  from EMPLOYEE, [#Temp_PHTRX_M_" + suserid1 + "] AA  "
						 + "  Where PERIOD = '" + sLogOnPeriod + "' and EMPCODE=EMP_NO "
						 + "  and isnull((Select sum(Isnull(A.AMT_EE,0)) + sum(Isnull(A.AMT_ER,0)) from [#Temp_PHTRX_M_" + suserid1 + "] A Where A.EMPCODE=AA.EMPCODE and A.PERIOD=AA.PERIOD and A.PAYCODE='FWL'),0)   "
						 + " <> 0 " + sWage_empno;
			}
			
			if (where_string != "")
				sqlstatement = sqlstatement + where_string;

			// Each sort column is bracket-quoted by SqlOrderBy; an empty sortbyitem produces
			// "ORDER BY []", so callers must pass at least one column.
			sqlstatement = sqlstatement + " ORDER BY " + SqlOrderBy(sortbyitem);
			#endregion

			#region "Report Title"
			string CompName = csReportFlex.GetCompanyNameLogon(CompanyCode);
			string sqlstatement1 = "";
			string sCountryCode = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country.ToString().TrimEnd();


			if (CompanyCode == "")
				CompanyCode = rptAdapter.DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");

			if (sCountryCode == "")
				sCountryCode = "SINGAPORE";
			if (printbyitem == "SDF_FWL")
			{
				// For period "201903" the cast sees '20190301', and DateName returns the month
				// name in the server session's language, giving a title such as "SDF & FWL REPORT
				// FOR THE MONTH OF March 2019".
				sqlstatement1 = "select Top 1 CompanyName ,  'SDF & FWL REPORT FOR THE MONTH OF ' +  DateName(mm,Cast('" + sLogOnPeriod + "01' as DateTime)) + ' ' + '" + sLogOnPeriod.Substring(0, 4) + "'  as ReportTitle  from Companies where CompanyCode='" + SqlText(CompanyCode) + "' ";
			}
			else if (printbyitem == "SDF")
			{
				// Same title query with the SDF heading; an unhandled printbyitem leaves
				// sqlstatement1 empty.
				sqlstatement1 = "select Top 1 CompanyName ,  'SDF REPORT FOR THE MONTH OF ' +  DateName(mm,Cast('" + sLogOnPeriod + "01' as DateTime)) + ' ' + '" + sLogOnPeriod.Substring(0, 4) + "'  as ReportTitle  from Companies where CompanyCode='" + SqlText(CompanyCode) + "' ";
			}
			else if (printbyitem == "FWL")
			{
				sqlstatement1 = "select Top 1 CompanyName ,  'FWL REPORT FOR THE MONTH OF ' +  DateName(mm,Cast('" + sLogOnPeriod + "01' as DateTime)) + ' ' + '" + sLogOnPeriod.Substring(0, 4) + "'  as ReportTitle  from Companies where CompanyCode='" + SqlText(CompanyCode) + "' ";
			}			
			#endregion

			// Companies serves only as a one-row source for the user id literal, so no UserID row
			// is returned when no company has a non-empty name.
			string sqlstatement2 = "select Top 1 '" + SqlText(suserid) + "' as UserID from Companies Where (IsNull(CompanyName,'') <> '') order by CompanyName asc";			

			bool blnReturn = true;
			if (blnReturn == false)
			{
				return null;
			}
			else
			{
				DataSet ds = new DataSet();
				DataTable dtRPTSDFFWL = new DataTable();
				DataTable dtCompany = new DataTable();
				DataTable dtUser = new DataTable();
				DataTable dtCalc = new DataTable("GTotal");

				// Each query loads into dbConn.dbDataSet under the given name, and those names are
				// the ones the template addresses once the set is added to FlexCelReport.
				rptAdapter.FillDataSetForReport(ref dbConn, sqlstatement, "TBLSDFFWL");
				rptAdapter.FillDataSetForReport(ref dbConn, sqlstatement1, "CompanyTable");
				rptAdapter.FillDataSetForReport(ref dbConn, sqlstatement2, "UserID");

				// The tables are read back from the connection's set, which replaces the empty
				// tables created just above.
				dtRPTSDFFWL = dbConn.dbDataSet.Tables["TBLSDFFWL"];
				dtCompany = dbConn.dbDataSet.Tables["CompanyTable"];
				dtUser = dbConn.dbDataSet.Tables["UserID"];
				// nchar columns come back padded with spaces, so an EMPCODE nchar(12) of "E001"
				// followed by eight spaces is trimmed to "E001" before it reaches the sheet.
				foreach (DataRow dr in dtRPTSDFFWL.Rows)
				{
					dr["EMPCODE"] = dr["EMPCODE"].ToString().TrimEnd();
					dr["EMP_NAME"] = dr["EMP_NAME"].ToString().TrimEnd();
					dr["EMP_PASS_AC_NO"] = dr["EMP_PASS_AC_NO"].ToString().TrimEnd();					

				}
				foreach (DataRow dr in dtUser.Rows)
				{
					dr["UserID"] = dr["UserID"].ToString().TrimEnd();

				}

				//TrimEnd of CompanyName that may have trailing space
				foreach (DataRow dr in dtCompany.Rows)
				{
					// Same trimming for the company name shown in the title area.
					dr["CompanyName"] = dr["CompanyName"].ToString().TrimEnd();
				}

				// GTotal holds one row of grand totals. Compute over zero rows returns DBNull,
				// which Convert.ToDecimal cannot take, so an empty detail table yields 0 instead.
				// Math.Round on a decimal rounds half to even, so a sum of 3.755 becomes 3.76 and
				// 2.345 becomes 2.34.
				dtCalc.Columns.Add("SDF", typeof(decimal));
				dtCalc.Columns.Add("FWL", typeof(decimal));
				dtCalc.Rows.Add();
				dtCalc.Rows[0]["SDF"] = (dtRPTSDFFWL.Rows.Count > 0) ? Math.Round(Convert.ToDecimal(dtRPTSDFFWL.Compute("SUM(SDF)", "")), 2) : 0;
				dtCalc.Rows[0]["FWL"] = (dtRPTSDFFWL.Rows.Count > 0) ? Math.Round(Convert.ToDecimal(dtRPTSDFFWL.Compute("SUM(FWL)", "")), 2) : 0;

				// DataSet.Add throws if the connection's set already holds a table named GTotal,
				// so each call needs a connection whose set has none.
				dbConn.dbDataSet.Tables.Add(dtCalc);

				// The connection's own set is returned, which also carries any tables it held
				// before this call.
				return dbConn.dbDataSet;
			}            
		}

		/// <summary>
		/// Returns the filled workbook in memory without saving it. It returns null when the
		/// template path is null or empty and also when any exception is raised, so callers see
		/// failures only as a null result.
		/// </summary>
		public ExcelFile CreateReportFWLSDF(ref DbConnect dbConn, string acctype, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, string TemplateTemplateFileName, string sortitem, string printbyitem, string Code, string Category, string CompanyCode)
		{
			try
			{
				XlsFile xls = new XlsFile(true);

				string path = TemplateTemplateFileName;
				if (!string.IsNullOrEmpty(path))
				{
					xls.Open(path);

					// The using block disposes the report engine after Run, while the filled
					// workbook stays in xls and is returned.
					using (FlexCelReport fr = new FlexCelReport())
					{
						DataSet ds = new DataSet();

						ds = LoadDataFWLSDF(ref dbConn, acctype, accno, TblName, WebNumAddFWLValue, WebNumCommFactorValue, WebNumInterestFWLValue, WebNumInterestCPFContValue, sortitem, printbyitem, Code, Category, CompanyCode);
						if (ds != null)
						{
							// AddTable registers every table in the set under its own name, which
							// is how the template reaches TBLSDFFWL, CompanyTable, UserID and
							// GTotal.
							fr.AddTable(ds);
						}
						fr.Run(xls);
						return xls;
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				// The check looks for the exception's type name inside the message text; both
				// branches return null, and only this one forces a garbage collection first.
				if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
				{
					System.GC.Collect();
					return null;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Returns Letter whatever report type is passed.
		/// </summary>
		private TPaperSize GetTPaperSize(ReportType reportType)
		{
			TPaperSize ConvertedPaperSize = TPaperSize.Letter;
			return ConvertedPaperSize;
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside a '...' literal, for example A'B
		/// becomes A''B; null becomes an empty literal.
		/// </summary>
		private static string SqlText(string value)
		{
			return (value ?? "").Replace("'", "''");
		}

		/// <summary>
		/// Splits on dots, strips one layer of surrounding brackets from each part, doubles any
		/// inner "]" and rebrackets the part. For example, "dbo.[COST_CENTRE]" becomes
		/// "[dbo].[COST_CENTRE]", and null or empty becomes "[]".
		/// </summary>
		private static string SqlName(string value)
		{
			string[] parts = (value ?? "").Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i].Trim().TrimStart('[').TrimEnd(']');
				parts[i] = "[" + part.Replace("]", "]]") + "]";
			}
			return string.Join(".", parts);
		}

		/// <summary>
		/// Splits the list on commas and keeps a trailing ASC or DESC, in any case, outside the
		/// quoted name. For example, "EMP_NAME desc, EMP_NO" becomes "[EMP_NAME] DESC, [EMP_NO]".
		/// </summary>
		private static string SqlOrderBy(string value)
		{
			string[] items = (value ?? "").Split(',');
			for (int i = 0; i < items.Length; i++)
			{
				string item = items[i].Trim();
				string direction = "";
				if (item.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) || item.EndsWith(" ASC", StringComparison.OrdinalIgnoreCase))
				{
					int pos = item.LastIndexOf(' ');
					direction = " " + item.Substring(pos + 1).ToUpper();
					item = item.Substring(0, pos).TrimEnd();
				}
				items[i] = SqlName(item) + direction;
			}
			return string.Join(", ", items);
		}
		#endregion

		#region "enum"
		
		#region "Report Formats And Types"
		/// <summary>
		/// Excel starts at 1, so PDF takes 2.
		/// </summary>
		public enum ReportFormat
		{
			Excel = 1,
			PDF
		}

		/// <summary>
		/// Used here only as the parameter type of GetTPaperSize.
		/// </summary>
		public enum ReportType
		{
			GetStarted,
			MultipleSheet,
			PivotTable,
			ColumnGenerate
		}
		#endregion
		#endregion
	}
}
