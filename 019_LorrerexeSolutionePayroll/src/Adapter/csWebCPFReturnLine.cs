/*
 * Builds a fixed-width CPF text file, whose first records carry the tag CPFPAY, from payroll
 * history for one statutory account and period. ProcessFile first snapshots the period's payroll
 * rows into per-user work tables. It then writes a header block of period totals, one block per
 * employee, a total record and a closing record, and returns the whole text. Every record is a
 * 255-character line appended to FileWriterProcess, and the ctInit counter puts a CRLF before each
 * record after the first. The writer methods take no arguments: they read shared fields such as
 * MonetaryQualifier, QuantityQualifier, EmpNo, FundAcNo, totCPF and the Amt* amounts, which the
 * callers set just before each call. CreateTempTable has to run before the queries from
 * GetSQLQueryEmp and GetSQLQueryTotal, because those queries read the *_Q work tables it builds.
 */
using System;
using System.Web.UI;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using CrystalDecisions.CrystalReports;
using CrystalDecisions.Shared;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.Adapter
{    
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    using PayrollRunAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter;
    using StopWatches = Lorrerex.eSolution.ePayroll.Class.StopWatches;
	/// <summary>
	/// All working values live in instance fields that the writers read and overwrite, so calls on
	/// one instance must run one after another. ProcessFile resets the output buffer, the record
	/// counter and the accumulators at entry, so an instance can be reused for a later run.
	/// </summary>
	public class csWebCPFReturnLine
	{
        /// <summary>
        /// Holds the whole file text. Each writer appends one record padded to 255 characters, and
        /// puts "\r\n" before it only when ctInit shows an earlier record, so the text ends without
        /// a line break.
        /// </summary>
        protected string FileWriterProcess;//For Export formatting file & BNM

		/// <summary>
		/// GetIsNewFileType sets this to true when the account number is exactly 15 characters.
		/// doNAD then writes a 15-character employer reference instead of cutting it to 7.
		/// </summary>
		protected bool isNewFileType;//For Year =2010 hard code account no 15.
		protected bool ISFUND;
		/// <summary>
		/// The selected period, read from Session["period_selection"]. Its first six characters are
		/// the period code in every work-table statement, so it must hold at least six characters
		/// or Substring throws.
		/// </summary>
		protected string logonperiod;
		protected string logoncycle;
		/// <summary>
		/// Current employee's code, trimmed at the end only. It is overwritten for each row of
		/// dtEmpTrxMain before the per-employee writers run, and those writers read it directly.
		/// </summary>
		protected string EmpNo;
		protected string EmpName;
		/// <summary>
		/// Status letter returned by FindEmployeeStatus. E, L, Z and S send an employee to the
		/// existing-employee block, and N and O to the new-employee block. L and Z also trigger the
		/// DTM 337 record.
		/// </summary>
		protected string EmpStatus;//For Termination KIV
		/// <summary>
		/// Employee fund account number from FUND_AC_NO. In the progress-bar overload of
		/// ProcessFile a blank value suppresses the whole employee block.
		/// </summary>
		protected string FundAcNo;
		/// <summary>
		/// Decimal forms of the late-payment and additional FWL inputs, set in ProcessFile and
		/// doMOA. The AV7, AV8 and AV9 amounts in GetAmount parse the original strings again rather
		/// than reading these fields.
		/// </summary>
		protected decimal CPFLateInterest=0;
		protected decimal FWLLateInterest=0;
		protected decimal nAFWL=0;
		/// <summary>
		/// Running sum of every amount GetAmount adds for the header MOA records. ProcessFile
		/// resets it to zero, and genTotalContribution prints it in the CNT 128 record.
		/// </summary>
		protected decimal totAmtPaid=0;
		/// <summary>
		/// Holds either a period total or one employee's total of TOTAL_CPF (employer plus employee
		/// amounts). Which one it holds depends on the last totals query ProcessFile read, so it
		/// must be reloaded before each use.
		/// </summary>
		protected decimal totCPF=0;
        /// <summary>
        /// GetAmount2 clears this on entry and GetAmount3 sets it when an amount is non-zero.
        /// WriteMOA2 appends a second copy of its record when it is not empty.
        /// </summary>
        public string ctrVal;//For validation advice code,Count&Hrc Total

		/// <summary>
		/// Set by GetAmount2 to mark whether the current new-employee MOA record should be
		/// appended. WriteMOA2 checks it after the zero filter.
		/// </summary>
		protected bool isWrite;
		/// <summary>
		/// Loaded from TERMINATION_DATE for each row. ProcessFile substitutes the fixed fallback
		/// date in the code when the column is blank or reads "01/01/1900".
		/// </summary>
		protected DateTime terminationdate;
		protected DateTime lastpaymentdate;//For Termination KIV
		/// <summary>
		/// Each holds the last SQL built by a GetSQLQuery* method and is overwritten on every call.
		/// ProcessFile keeps its own local copy of the employee query.
		/// </summary>
		protected string sqlEmpTrx="";
		protected string sqlEmpAlw="";
		protected string sqltotal="";
		/// <summary>
		/// Contribution-type switch. ProcessFile sets it to empty, which selects the full qualifier
		/// lists in doMOA, doMOA2, doMOA3 and doQTY and keeps the voluntary part out of AV1 and
		/// AV2. "VOL" and "MSO" select shorter lists.
		/// </summary>
		protected string CPF_TYPE="";
		/// <summary>
		/// Three-character MOA code. ProcessMoa, processMOA2 or processMOA3 sets it immediately
		/// before the matching GetAmount method reads it to choose the amount.
		/// </summary>
		protected string MonetaryQualifier;
		/// <summary>
		/// Per-employee amounts. ProcessFile stores them as absolute values from the employee
		/// totals query. GetAmount2 also re-sums AmtMOSQ, AmtSINDA, AmtCDAC and AmtEUCF straight
		/// from P_HTRX before writing them.
		/// </summary>
		protected decimal AmtMOSQ=0;
		protected decimal AmtEUCF=0;
		protected decimal AmtSINDA=0;
		protected decimal AmtCOMC=0;
		protected decimal AmtCDAC=0;
		/// <summary>
		/// Parsed from sWebNumChestFactorValue. A zero value makes the AV3 amount "0.00", which
		/// WriteMoa drops, and makes the SHA count "0".
		/// </summary>
		protected decimal nFactor=0;
		protected decimal AmtCPFOWWAGE=0;//FOR CPF CONTRIBUTIONS- Ordinary Wages
		protected decimal AmtCPFAWWAGE=0;//Additional wages
		protected decimal totVolCPF=0;//For CPF return summary (VOL)-Volunteer Contribution
		/// <summary>
		/// GetAmount and GetAmount3 set this to the current amount, and GetNoDonor sets it to the
		/// current count. WriteDoQty writes only when it is non-empty, and WriteMoa clears it after
		/// each record.
		/// </summary>
		protected string ctrlVal;//For validation fundware voluntary lock
		/// <summary>
		/// Copy of ddlDateID. With "137" the first DTM record gets today's date as yyyyMMdd; with
		/// "335" it gets yyyyMM followed by two spaces.
		/// </summary>
		protected string cDateIdentifier="";
		/// <summary>
		/// NAV1 is the header CPF figure set by GetAmount for AV1. NAV2 adds up the per-employee
		/// AV2 figures from GetAmount2 and GetAmount3, and ValidateCPF compares the two.
		/// </summary>
		protected decimal NAV1 =0;
		protected decimal NAV2=0;
		/// <summary>
		/// QTY code chosen by DoQty. GetNoDonor maps it to one of the nCount* counters.
		/// </summary>
		protected string QuantityQualifier;
		/// <summary>
		/// Employee rows from the main query. ProcessFile walks it twice: first for existing
		/// employees, then for new ones.
		/// </summary>
		protected DataTable dtEmpTrxMain;
		protected DataTable dtTrxTotal;
		protected DataTable dtEmpTrxAlw;
		/// <summary>
		/// Per-paycode row counts for the period. GetNoDonor recomputes all five before any QTY
		/// record reads them.
		/// </summary>
		protected int nCountCDAC=0;
		protected int nCountSINDA=0;
		protected int nCountMOSQ=0;
		protected int nCountCOMC=0;
		protected int nCountEUCF=0;
		/// <summary>
		/// Statutory account type and account number. ProcessFile splits an input such as "ABC
		/// [X1]" into saccno "ABC" and sComCode "X1".
		/// </summary>
		protected string sacctype;
		protected string saccno;
        protected string sComCode;
		/// <summary>
		/// Raw text of the user-entered figures. Several are parsed with Convert.ToDecimal, which
		/// turns a null string into zero and throws a FormatException on non-numeric text.
		/// </summary>
		protected string sWebNumAddFWLValue;
		protected string sWebNumCommFactorValue;
		protected string sWebNumInterestFWLValue;
		protected string sWebNumInterestCPFContValue;
		protected string sWebNumFWLLateValue;
		protected string sWebNumCPFLateValue;
		protected string sWebNumAdviseCodeValue;
		protected string sWebNumChestFactorValue;
		/// <summary>
		/// True forces the AV7 amount to "0.00". WriteMoa then drops that record, and totAmtPaid
		/// gets nothing from FWL.
		/// </summary>
		protected bool isExcludeFWL=false;
		protected string sddlDateID;
		/// <summary>
		/// Number of records written so far. Zero means the next record is the first one and gets
		/// no leading line break.
		/// </summary>
		protected int ctInit=0;
        
        #region "Create Temp Table"        
        /// <summary>
        /// Connection token set by the first ProcessFile overload. CreateTempTable and GetAmount
        /// run their SQL through it, so it must be set before they are called.
        /// </summary>
        private DbToken rptToken;
        private DbConnect DbConnTemp;
        /// <summary>
        /// Returns the main employee query as a template. It reads the per-user work tables by
        /// renaming P_HTRX, YTDEMPL and V_Employee_Status, and leaves $LOGON_PERIOD$, $ACCNO$ and
        /// $QueryString$ for the caller to fill before running it.
        /// </summary>
        public string GetSQLQueryEmp()
        {
            // The table names end in the upper-cased user id, so each user works on separate
            // tables. With Sql_Limit_Access "1" the names start with "#", which SQL Server treats
            // as local temporary tables.
            string luser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string PHTRX_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser;
            string YTDEMPL_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_") + luser;
            string EMPSTATUS_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionempEmpStatus_Q_" : "eSolutionempEmpStatus_Q_") + luser;
            // Each paycode column is a correlated subquery that sums that paycode for the employee
            // and period; all except TOTAL_CPF skip TRIAL_RUN 'T' rows. HAVING keeps an employee
            // only when some listed paycode sums to non-zero and the combined AMT_ER plus AMT_EE
            // is non-zero. $QueryString$ follows "EMPLOYEE.EMP_NO <> ''", so its text must be
            // empty or start with a connective such as AND.
            sqlEmpTrx = " SELECT   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(AA.Emp_Status,'F') as EMP_Status,\t AA.PERIOD as Prd,  \t YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(FUND_AC_NO,space(0)) as FUND_AC_NO ,   AA.HIRED_DATE ,       AA.TERMINATION_DATE ,      AA.IS_SOCSO_OLD,      AA.PR_APPROVE_DATE, AA.INC_DATE,    AA.LAST_PAYMENT_DATE ,  AA.PAY_GROUP ,      isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,     isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,    isnull(AA.NEW_IC,space(0)) as NEW_IC ,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='FWL') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as FWL,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                   (PAYCODE='SDF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CPF_WAGE') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='NETT_WAGE') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                      and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='VOLCPF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,      isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='TOTAL_CPF')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as TOTAL_CPF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CDAC') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='SINDA') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='COMC') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='MOSQ') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='EUCF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,    SUM(isnull(YTDEMPL.CPFOWWAGE,0)) AS CPFOWWAGE,      SUM(Isnull(YTDEMPL.CPFAWWAGE,0)) AS CPFAWWAGE       FROM       V_Employee_Status  AA, P_HTRX PPD,       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )        and (YTDEMPL.PERIOD= '" + logonperiod.ToString().TrimEnd() + "')        and (AA.Period=YTDEMPL.PERIOD)      and PPD.PERIOD=YTDEMPL.PERIOD and isnull(PPD.TRIAL_RUN,space(0)) <> 'T'    and YTDEMPL.PERIOD=$LOGON_PERIOD$    and EMP_CODE=PPD.EMPCODE and PPD.Period='" + logonperiod.ToString().TrimEnd() + "' and    CPFREFERENCE=$ACCNO$  and  AA.EMP_STATUS is not null    AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )      GROUP BY            YTDEMPL.PERIOD , AA.PERIOD ,       YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       FUND_AC_NO ,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        AA.EMP_STATUS, CLPeriod,        CTPeriod  ,        cPeriod          HAVING \r\n(sum( case when PPD.PAYCODE='FWL' then ISNULL(PPD.AMT_EE,0) else 0 end) <> 0 \r\n OR sum( case when PPD.PAYCODE='SDF' then ISNULL(PPD.AMT_ER,0) else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='CPF_WAGE' then ISNULL(PPD.AMT_EE,0) else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='VOLCPF' then ISNULL(PPD.AMT_ER,0) + ISNULL(PPD.AMT_EE,0)  else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='TOTAL_CPF' then ISNULL(PPD.AMT_ER,0) + ISNULL(PPD.AMT_EE,0)  else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='CDAC' then ISNULL(PPD.AMT_EE,0) else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='SINDA' then ISNULL(PPD.AMT_EE,0) else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='COMC' then ISNULL(PPD.AMT_EE,0) else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='MOSQ' then ISNULL(PPD.AMT_EE,0) else 0 end) <> 0\r\n OR sum( case when PPD.PAYCODE='EUCF' then ISNULL(PPD.AMT_EE,0) else 0 end) <> 0 ) AND    isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO                   and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)   <> 0       ORDER BY AA.EMP_NO";
            // String.Replace makes a single pass and matches case-sensitively. Every "P_HTRX",
            // including prefixes such as P_HTRX.AMT_EE, becomes the work-table name, and the
            // inserted names are not replaced again.
            sqlEmpTrx = sqlEmpTrx.Replace("P_HTRX", PHTRX_Q);
            sqlEmpTrx = sqlEmpTrx.Replace("YTDEMPL", YTDEMPL_Q);
            sqlEmpTrx = sqlEmpTrx.Replace("V_Employee_Status", EMPSTATUS_Q);
            return sqlEmpTrx;
        }
        /// <summary>
        /// Variant of the employee query that also applies the session's wage-hide setting and
        /// requires a non-blank FUND_AC_NO. Its paycode subqueries include trial-run rows and sum
        /// AMT_ER for the donation paycodes. It keeps only employees with non-zero TOTAL_CPF and
        /// orders them by status, then fund account.
        /// </summary>
        public string GetSQLQueryEmpNew()
        {
            string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string wquery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string AAX = "";
            // Wage-hide rule. "Y" adds EMP_NO='', which matches only blank codes and so removes
            // every employee with a code. "Q" excludes the employees that the session's WQUERY
            // fragment selects. "N" or any other value adds no condition.
            if (SIsWageHIde == "Y")
            {
                AAX += " and AA.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                // wquery is pasted after "where EMP_NO<>''" inside the subquery, so it must be
                // empty or begin with a connective such as AND.
                AAX = AAX + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }
            if (SIsWageHIde == "N")
            {
                //Bye Pass
            }

            string luser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string PHTRX_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser;
            string YTDEMPL_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_") + luser;
            string EMPSTATUS_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionempEmpStatus_Q_" : "eSolutionempEmpStatus_Q_") + luser;
            sqlEmpTrx = " SELECT   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(AA.Emp_Status,'F') as EMP_Status,\t AA.PERIOD as Prd,  \t YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(FUND_AC_NO,space(0)) as FUND_AC_NO ,   AA.HIRED_DATE ,       AA.TERMINATION_DATE ,      AA.IS_SOCSO_OLD,      AA.PR_APPROVE_DATE, AA.INC_DATE,    AA.LAST_PAYMENT_DATE ,  AA.PAY_GROUP ,      isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,     isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,    isnull(AA.NEW_IC,space(0)) as NEW_IC ,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='FWL')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as FWL,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                   (PAYCODE='SDF')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CPF_WAGE')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='NETT_WAGE')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                      and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='VOLCPF')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,      isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='TOTAL_CPF')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as TOTAL_CPF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CDAC')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='SINDA')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='COMC')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='MOSQ')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='EUCF')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,    SUM(isnull(YTDEMPL.CPFOWWAGE,0)) AS CPFOWWAGE,      SUM(Isnull(YTDEMPL.CPFAWWAGE,0)) AS CPFAWWAGE       FROM       V_Employee_Status  AA, P_HTRX PPD,       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )  " + AAX + "      and (YTDEMPL.PERIOD= '" + logonperiod.ToString().TrimEnd() + "')        and (AA.Period=YTDEMPL.PERIOD)      and PPD.PERIOD=YTDEMPL.PERIOD    and YTDEMPL.PERIOD=$LOGON_PERIOD$    and isnull(FUND_AC_NO,space(0)) <> space(0)    and EMP_CODE=PPD.EMPCODE and PPD.Period='" + logonperiod.ToString().TrimEnd() + "' and    CPFREFERENCE=$ACCNO$  and  AA.EMP_STATUS is not null    AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )       GROUP BY            YTDEMPL.PERIOD , AA.PERIOD ,       YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       FUND_AC_NO ,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        AA.EMP_STATUS, CLPeriod,        CTPeriod  ,        cPeriod          HAVING     isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='TOTAL_CPF')                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)   <> 0       ORDER BY         AA.EMP_STATUS,  FUND_AC_NO  ";
            sqlEmpTrx = sqlEmpTrx.Replace("P_HTRX", PHTRX_Q);
            sqlEmpTrx = sqlEmpTrx.Replace("YTDEMPL", YTDEMPL_Q);
            sqlEmpTrx = sqlEmpTrx.Replace("V_Employee_Status", EMPSTATUS_Q);
            return sqlEmpTrx;
        }

        /// <summary>
        /// Template that lists each employee's CDAC, MOSQ, SINDA, EUCF and COMC AMT_EE totals for
        /// the account and period, one row per employee and paycode. The employee name comes from
        /// the first matching EMPLOYEE row, and the wage-hide filter is applied.
        /// </summary>
        public string GetSQLQueryALW()
        {
            string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string wquery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string AAX = "";
            if (SIsWageHIde == "Y")
            {
                AAX += " and AA.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                AAX = AAX + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }
            if (SIsWageHIde == "N")
            {
                //Bye Pass
            }

            string luser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string PHTRX_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser;
            string YTDEMPL_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_") + luser;
            string EMPSTATUS_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionempEmpStatus_Q_" : "eSolutionempEmpStatus_Q_") + luser;
            // Placeholders $LOGON_PERIOD$, $ACCNO$ and $QueryString$ are left for the caller. The
            // period placeholder is compared with P_HTRX.PERIOD as it stands, so the caller
            // supplies any quoting.
            sqlEmpAlw = "Select P_HTRX.PERIOD,  EMPCODE, PAYCODE, Sum(Isnull(AMT_EE,0)) as AMOUNT,  FUND_AC_NO as FUND_AC_NO,  (Select top 1 EMP_NAME from employee where EMP_NO=EMPCODE) as EMP_NAME  from P_HTRX , V_EMPLOYEE_STATUS AA  Where P_HTRX.PERIOD=$LOGON_PERIOD$ and PAYCODE in ('CDAC','MOSQ','SINDA','EUCF','COMC')  and AA.EMP_NO = EMPCODE and P_HTRX.PERIOD=AA.PERIOD "+AAX+" and CPFREFERENCE=$ACCNO$  AND EMPCODE IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )  GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE, PAYCODE, FUND_AC_NO ";
            sqlEmpAlw = sqlEmpAlw.Replace("P_HTRX", PHTRX_Q);
            sqlEmpAlw = sqlEmpAlw.Replace("YTDEMPL", YTDEMPL_Q);
            sqlEmpAlw = sqlEmpAlw.Replace("V_Employee_Status", EMPSTATUS_Q);
            return sqlEmpAlw;
        }
        /// <summary>
        /// One-row query of period totals read from the per-user work tables. CreateTempTable
        /// filled those tables only with rows for the current account, so these are totals for that
        /// account. The period is written in directly, so the statement contains no placeholders.
        /// </summary>
        public string GetSQLQueryTotal()
        {
            string luser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string PHTRX_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser;
            string YTDEMPL_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_") + luser;
            // totCPF and totVolCPF add employer and employee amounts. totSDF and totCPFEMPER take
            // AMT_ER, and the other totals take AMT_EE. Each subquery is wrapped in isnull, so a
            // period without rows yields zeros rather than NULL.
            sqltotal = " Select '" + logonperiod.ToString().TrimEnd() + "' as Period ,  (Select count(Distinct(Cycle)) from " + PHTRX_Q + " where Period='" + logonperiod + "'  ) as ctCycle,  (Select count(distinct(EmpCode)) from " + PHTRX_Q + "  where Period='" + logonperiod + "'  ) as  ctEmp,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF' ),0) as  totCPFEMPEE,  isnull((Select sum(Isnull(AMT_ER,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF'  ),0) as  totCPFEMPER,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='FWL' ),0) as  totFWL,  isnull((Select sum(Isnull(AMT_ER,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SDF' ) ,0) as  totSDF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='COMC' ),0) as  totCOMC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SINDA'  ),0) as  totSINDA,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='EUCF'  ),0) as  totEUCF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CDAC' ),0) as  totCDAC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='MOSQ' ),0) as  totMOSQ,  isnull((Select sum(Isnull(CPFOWWAGE,0)) from " + YTDEMPL_Q + "  where Period='" + logonperiod + "' ),0) as  totCPFOWWAGE,  isnull((Select sum(Isnull(CPFAWWAGE,0)) from " + YTDEMPL_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' ),0) as  totCPFAWWAGE,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod + "' and PayCode='TOTAL_CPF' ) ,0) as  totCPF,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod + "' and PayCode='VOLCPF' ),0) as  totVolCPF ";
            return sqltotal;
        }
        /// <summary>
        /// Same totals as GetSQLQueryTotal, narrowed to one employee. sEmpNo goes into RTRIM(...)
        /// without quotes, so callers pass it already quoted and escaped, as ProcessFile does with
        /// "'" + SqlText(EmpNo) + "'".
        /// </summary>
        public string GetSQLQueryTotalEmp(string sEmpNo)
        {
            string luser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            string PHTRX_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser;
            string YTDEMPL_Q = ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_") + luser;
            sqltotal = " Select '" + logonperiod.ToString().TrimEnd() + "' as Period ,  (Select count(Distinct(Cycle)) from " + PHTRX_Q + " where Period='" + logonperiod + "' and EmpCode=RTRIM(" + sEmpNo + ")  ) as ctCycle,  (Select count(distinct(EmpCode)) from " + PHTRX_Q + "  where Period='" + logonperiod + "' and EmpCode=RTRIM(" + sEmpNo + ")  ) as  ctEmp,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF' and EmpCode=RTRIM(" + sEmpNo + ") and EmpCode=RTRIM(" + sEmpNo + ") ),0) as  totCPFEMPEE,  isnull((Select sum(Isnull(AMT_ER,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CPF' and EmpCode=RTRIM(" + sEmpNo + ")  ),0) as  totCPFEMPER,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='FWL' and EmpCode=RTRIM(" + sEmpNo + ") ),0) as  totFWL,  isnull((Select sum(Isnull(AMT_ER,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SDF' and EmpCode=RTRIM(" + sEmpNo + ") ) ,0) as  totSDF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='COMC' and EmpCode=RTRIM(" + sEmpNo + ") ),0) as  totCOMC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='SINDA' and EmpCode=RTRIM(" + sEmpNo + ")  ),0) as  totSINDA,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='EUCF' and EmpCode=RTRIM(" + sEmpNo + ")  ),0) as  totEUCF,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='CDAC' and EmpCode=RTRIM(" + sEmpNo + ") ),0) as  totCDAC,  isnull((Select sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and PayCode='MOSQ' and EmpCode=RTRIM(" + sEmpNo + ") ),0) as  totMOSQ,  isnull((Select sum(Isnull(CPFOWWAGE,0)) from " + YTDEMPL_Q + "  where Period='" + logonperiod + "' and EMP_CODE=RTRIM(" + sEmpNo + ") ),0) as  totCPFOWWAGE,  isnull((Select sum(Isnull(CPFAWWAGE,0)) from " + YTDEMPL_Q + "  where Period='" + logonperiod.ToString().TrimEnd() + "' and EMP_CODE=RTRIM(" + sEmpNo + ") ),0) as  totCPFAWWAGE,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod + "' and PayCode='TOTAL_CPF' and EmpCode=RTRIM(" + sEmpNo + ") ) ,0) as  totCPF,  isnull((Select sum(Isnull(AMT_ER,0)) + sum(Isnull(AMT_EE,0)) from " + PHTRX_Q + "  where Period='" + logonperiod + "' and PayCode='VOLCPF' and EmpCode=RTRIM(" + sEmpNo + ") ),0) as  totVolCPF ";
            return sqltotal;
        }
        /// <summary>
        /// Rebuilds six per-user work tables for the period. First come three *_LINE snapshots of
        /// V_EMPLOYEE_STATUS, P_HTRX and YTDEMPL; then the *_Q tables, filtered to the current
        /// account, that the report queries read. The Q tables are filled from the LINE tables, so
        /// the LINE steps must run first, and every table is dropped before it is created again.
        /// </summary>
        public void CreateTempTable()
        {

            string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string wquery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string AAX="";
            string PX="";
            string HX="";

            // AAX, PX and HX carry the same wage-hide rule for the three ways the SQL below names
            // the employee code: AA.EMP_NO, P_HTRX.EMPCODE and bare EMP_NO.
            if (SIsWageHIde == "Y")
            {
                AAX += " and AA.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                AAX = AAX + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }
            if (SIsWageHIde == "N")
            {
                //Bye Pass
            }
            if (SIsWageHIde == "Y")
            {
                PX += " and P_HTRX.EMPCODE='' ";
            }
            if (SIsWageHIde == "Q")
            {
                PX = PX + " and P_HTRX.EMPCODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }
            if (SIsWageHIde == "N")
            {
                //Bye Pass
            }

            if (SIsWageHIde == "Y")
            {
                HX += " and EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                HX = HX + " and EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }
            if (AAX == "N")
            {
                //Bye Pass
            }



            string luser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
		    string profile=EPayrollSession.sProfileID.ToUpper();
		    string sqlQuery="";
		    // XQuery followed by a line break and the user query replaces $QueryString$ after
		    // "EMPLOYEE.EMP_NO <> ''". Each part must therefore be empty or begin with a
		    // connective.
		    sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
		    sqlQuery=sqlQuery+"\r\n"+EMSGlobal.UserQuery();
		    if(sqlQuery==null){sqlQuery="";}
		    // This local copy hides the field of the same name. ProcessFile must have set the
		    // field beforehand, or every statement below runs through an unset token.
		    DbToken rptToken=this.rptToken;
		    string sqlCreateTbl="";
		    // Snapshot of V_EMPLOYEE_STATUS for the period, with the wage-hide filter AAX and a
		    // clustered index on (EMP_NO, PERIOD). Employees removed here also drop out of the
		    // PHTRX_Q and YTDEMPL_Q joins that use this snapshot.
		    sqlCreateTbl="Create Table "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_Emp_Status_LINE_" : "eSolutionemp_Emp_Status_LINE_")+luser+" (Emp_Status nvarchar(1),PERIOD nchar(6) NOT NULL,Start_Date datetime,\r\nEnd_Date datetime,Mid_Date datetime,LStart_Date datetime,LEnd_Date datetime,LMid_Date datetime,cLperiod int,cTperiod int,\r\ncPeriod int,EMP_NO nchar(12),EMP_NAME nchar(50),DOB datetime,SEX nchar(1),MARITAL_STATUS nchar(1),RACE_CODE nchar(12),\r\nNATIONAL_CODE nchar(12),HIRED_DATE datetime,PR_APPROVE_DATE datetime,EMP_PASS_AC_NO nchar(18),NEW_IC nchar(18),PAY_GROUP nchar(8),\r\nTERMINATION_DATE datetime,CITIZEN_CODE nchar(12),CLASSIFICATION_CODE nchar(12),FUND_LEVY nchar(12),INCOME_TAX_AC_NO nchar(18),\r\nFUND_AC_NO nchar(18),IS_CHG_FUND nchar(40),CATEGORY nchar(12),WP_TYPE nchar(40),EMP_PASS_ISSUE_DATE datetime,IS_SEMI_MTH nchar(1),\r\nTERMINATION_STATUS nchar(2),LAST_PAYMENT_DATE datetime,BRANCH_CODE nchar(12),LOCATION_CODE nchar(12),BENEFIT_SCHEME nchar(12),\r\nFCURR_CODE nchar(8),RFUND_CODE1 nchar(8),RFUND_CODE2 nchar(8),HRS_WORK_PERYEAR float,DAY_WORK_PERWEEK float,JOB_GRADE_CODE nchar(12),\r\nDAYRATE_FMLR_CODE nchar(2),NPLRATE_FMLR_CODE nchar(2),IS_SOCSO_OLD nchar(1),Category_CODE nchar(12),FUND_CLASS nchar(1));\r\nCreate CLUSTERED index #eSolutionemp_Emp_Status_LINE_"+luser+" on "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_Emp_Status_LINE_" : "eSolutionemp_Emp_Status_LINE_")+luser+"(EMP_NO, PERIOD) ;\r\nInsert into "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_Emp_Status_LINE_" : "eSolutionemp_Emp_Status_LINE_")+luser+"\r\nSelect Emp_Status, PERIOD, Start_Date, End_Date, Mid_Date, LStart_Date, LEnd_Date, LMid_Date, cLperiod, cTperiod, cPeriod, EMP_NO, EMP_NAME, DOB, SEX, MARITAL_STATUS, RACE_CODE, NATIONAL_CODE, HIRED_DATE,  PR_APPROVE_DATE, EMP_PASS_AC_NO, NEW_IC, PAY_GROUP, TERMINATION_DATE, CITIZEN_CODE, CLASSIFICATION_CODE, FUND_LEVY,INCOME_TAX_AC_NO, FUND_AC_NO, IS_CHG_FUND, CATEGORY, WP_TYPE, EMP_PASS_ISSUE_DATE,IS_SEMI_MTH,  TERMINATION_STATUS, LAST_PAYMENT_DATE, BRANCH_CODE, LOCATION_CODE, BENEFIT_SCHEME, FCURR_CODE , RFUND_CODE1, RFUND_CODE2, HRS_WORK_PERYEAR, DAY_WORK_PERWEEK, JOB_GRADE_CODE, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE, IS_SOCSO_OLD, Category_CODE, FUND_CLASS \r\nfrom V_EMPLOYEE_STATUS AA where Period='"+logonperiod.Substring(0,6)+"' "+AAX;
		    bool result=false;
            // The drop runs first so that a table left by an earlier run does not make CREATE
            // TABLE fail. The returned flag is overwritten by the next call without being checked.
            result = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_Emp_Status_LINE_" : "eSolutionemp_Emp_Status_LINE_") + luser + " ");
		    result=csReportFlex.UpdateQuery2(rptToken,sqlCreateTbl);
            // P_HTRX snapshot for the period, filtered by PX. AMT_EE, AMT_ER and RATE are wrapped
            // by Query.Decrypt according to the session IsEncrypt flag, so later queries read
            // these columns from the snapshot.
            sqlCreateTbl = "Create Table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_") + luser + " (PERIOD nchar(6) Not NULL,CYCLE nchar(1) Not NULL,EMPCODE nchar(12) NOT NULL,PAYCODE nchar(20) NOT NULL,AMT_EE float,AMT_ER float,CPFREFERENCE nvarchar(50),\r\nTRANSTYPE nchar(8),COMPANY nchar(12),CURR_CODE nchar(12),RATE float,FREQUENCY float,TRIAL_RUN nvarchar(1));\r\nCreate CLUSTERED index " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_") + luser + " on " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_") + luser + " (PERIOD, CYCLE, EMPCODE, PAYCODE); \r\nInsert into "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_")+luser+"\r\nSelect PERIOD,  CYCLE, EMPCODE, PAYCODE, " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER, CPFREFERENCE, TRANSTYPE, COMPANY, CURR_CODE, " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE, FREQUENCY, TRIAL_RUN \r\nfrom P_HTRX where Period='"+logonperiod.Substring(0,6)+"' "+PX;
		    result=csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_") + luser + " ");
		    result=csReportFlex.UpdateQuery2(rptToken,sqlCreateTbl);
            // YTDEMPL snapshot for the period with the wage columns wrapped by Query.Decrypt.
            // ADJCPFWAGE is filled from CPFOWWAGE. No wage-hide filter is applied here; YTDEMPL_Q
            // later joins this table with the status snapshot, which carries AAX.
            sqlCreateTbl = "Create Table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_LINE_" : "eSolutionemp_YTDEMPL_LINE_") + luser + " (EMP_CODE nchar(12) not null,PERIOD nchar(6) not null,CYCLE nchar(1) not null,CPFAWWAGE float,CPFOWWAGE float,EMPLOYEECPF float,\r\nEMPLOYERCPF float,OTWAGE float,NPLWAGE float,NPLDAY float,WORKDAY float,GROSSWAGE float,GRP_BASIC float,GRP_TOTAL float,OWCPFEMPEE float,OWCPFEMPER float,AWCPFEMPEE float,\r\nAWCPFEMPER float,NSPOT float,NSPSHIFT float,NSPALLW float,NSPDAILY float,NSPRATE float,MSOWAGE float,MSO float,ADJCPFWAGE float,ORI_AWWAGE float,ORI_OWWAGE float);\r\nCreate CLUSTERED index " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_LINE_" : "eSolutionemp_YTDEMPL_LINE_") + luser + " on  " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_LINE_" : "eSolutionemp_YTDEMPL_LINE_") + luser + " (PERIOD, CYCLE, EMP_CODE); \r\nInsert into " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_LINE_" : "eSolutionemp_YTDEMPL_LINE_") + luser + "\r\nSelect EMP_CODE, PERIOD, CYCLE, " + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " CPFAWWAGE, " + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " CPFOWWAGE , " + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + " EMPLOYEECPF , " + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + " EMPLOYERCPF , " + Query.Decrypt("OTWAGE", EPayrollSession.IsEncrypt) + " OTWAGE, " + Query.Decrypt("NPLWAGE", EPayrollSession.IsEncrypt) + " NPLWAGE, " + Query.Decrypt("NPLDAY", EPayrollSession.IsEncrypt) + " NPLDAY, " + Query.Decrypt("WORKDAY", EPayrollSession.IsEncrypt) + " WORKDAY, " + Query.Decrypt("GROSSWAGE", EPayrollSession.IsEncrypt) + " GROSSWAGE, " + Query.Decrypt("GRP_BASIC", EPayrollSession.IsEncrypt) + " GRP_BASIC, " + Query.Decrypt("GRP_TOTAL", EPayrollSession.IsEncrypt) + " GRP_TOTAL," + Query.Decrypt("OWCPFEMPEE", EPayrollSession.IsEncrypt) + " OWCPFEMPEE, " + Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + " OWCPFEMPER," + Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + " AWCPFEMPEE, " + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + " AWCPFEMPER, " + Query.Decrypt("NSPOT", EPayrollSession.IsEncrypt) + " NSPOT, " + Query.Decrypt("NSPSHIFT", EPayrollSession.IsEncrypt) + " NSPSHIFT, " + Query.Decrypt("NSPALLW", EPayrollSession.IsEncrypt) + " NSPALLW, " + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + " NSPDAILY, " + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + " NSPRATE, " + Query.Decrypt("MSOWAGE", EPayrollSession.IsEncrypt) + " MSOWAGE, " + Query.Decrypt("MSO", EPayrollSession.IsEncrypt) + " MSO, " + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " ADJCPFWAGE, " + Query.Decrypt("ORI_AWWAGE", EPayrollSession.IsEncrypt) + " ORI_AWWAGE, " + Query.Decrypt("ORI_OWWAGE", EPayrollSession.IsEncrypt) + " ORI_OWWAGE \r\nfrom YTDEMPL where Period='" + logonperiod.Substring(0, 6) + "' ";
		    result=csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_LINE_" : "eSolutionemp_YTDEMPL_LINE_") + luser + " ");
		    result=csReportFlex.UpdateQuery2(rptToken,sqlCreateTbl);
            // PHTRX_Q takes every non-trial row under saccno for employees in the status snapshot.
            // A UNION adds VOLCPF rows, under any reference, of employees who have at least one
            // non-trial row under saccno, and it also removes rows that appear in both halves.
            // SqlText doubles the quotes in saccno because it is written in as a literal.
            sqlCreateTbl = "Create Table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser + " (PERIOD nchar(6),CYCLE nchar(1),EMPCODE nchar(12),PAYCODE nchar(20),AMT_EE float,AMT_ER float,CPFREFERENCE nvarchar(50),\r\nTRANSTYPE nchar(8),COMPANY nchar(12),CURR_CODE nchar(12),RATE float,FREQUENCY float,TRIAL_RUN nvarchar(1),EMP_STATUS nvarchar(1));\r\nCreate CLUSTERED index idx_PHTRX_Q_" + System.DateTime.Now.ToString("ddMMyyyyhhnnss") + "  on " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser + " (PERIOD, CYCLE, EMPCODE, PAYCODE); \r\nInsert into " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser + "\r\nSelect distinct BB.*, AA.EMP_STATUS as EMP_STATUS \r\nfrom " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_") + luser + " BB , " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_Emp_Status_LINE_" : "eSolutionemp_Emp_Status_LINE_") + luser + "\r\nAA where EMPCODE=EMP_NO and BB.CPFREFERENCE='" + SqlText(saccno) + "'\r\nand AA.Period=BB.PERIOD and isnull(BB.TRIAL_RUN,space(0)) <> 'T' "+HX+"\r\nAND EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) \r\nand AA.Period='" + logonperiod.Substring(0, 6) + "'   and  BB.Period='" + logonperiod.Substring(0, 6) + "' \r\nUNION \r\nselect distinct BB.*,AA.EMP_STATUS from " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_") + luser + " BB," + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_Emp_Status_LINE_" : "eSolutionemp_Emp_Status_LINE_") + luser + " AA \r\nwhere EMPCODE in \r\n(select EMPCODE from " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_") + luser + " where CPFREFERENCE='" + SqlText(saccno) + "' and EMPCODE=EMP_NO and isnull(TRIAL_RUN,space(0)) <> 'T') \r\nand  AA.PERIOD=BB.PERIOD and isnull(BB.TRIAL_RUN,space(0)) <> 'T' "+HX+"\r\nand AA.PERIOD='"+logonperiod.Substring(0,6)+"' and BB.PERIOD='"+logonperiod.Substring(0,6)+"' \r\nAND EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$) \r\nand PAYCODE='VOLCPF'";
		    // The placeholders are filled here because this statement runs at once rather than
		    // being returned to a caller. The period is quoted and cut to six characters.
		    sqlCreateTbl=sqlCreateTbl.Replace("$LOGON_PERIOD$","'"+logonperiod.Substring(0,6)+"'");
		    sqlCreateTbl=sqlCreateTbl.Replace("$PROFCODE$",profile);
		    sqlCreateTbl=sqlCreateTbl.Replace("$QueryString$",sqlQuery);
		    result=csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_Q_" : "eSolutionemp_PHTRX_Q_") + luser+ " ");
		    result=csReportFlex.UpdateQuery2(rptToken,sqlCreateTbl);
            // EmpStatus_Q copies every V_Employee_Status column for the period, filtered by HX and
            // not by account. The insert uses SELECT *, so the column list in CREATE TABLE must
            // match the view's column order and types.
            sqlCreateTbl = "Create Table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionempEmpStatus_Q_" : "eSolutionempEmpStatus_Q_") + luser + " (EMP_Status nvarchar(1),PERIOD nchar(6),Start_Date datetime,End_Date datetime,\r\nMid_Date datetime,LStart_Date datetime,LEnd_Date datetime,LMid_Date datetime,cLperiod int,cTperiod int,cPeriod int,EMP_NO nchar(12),\r\nEMP_NAME nchar(50),SURNAME nvarchar(20),MIDDLENAME nvarchar(20),FIRSTNAME nvarchar(20),EMP_ALIAS nchar(30),EMP_NATIVE_NAME nvarchar(50),\r\nBLOOD_TYPE nchar(4),FWL_TO_PR_DATE datetime,DOB datetime,SEX nchar(1),MARITAL_STATUS nchar(1),SEX_TITLE nchar(8),DEPENDENT_CHILD int,RACE_CODE nchar(12),\r\nNATIONAL_CODE nchar(12),RELIGION_CODE nchar(12),OLD_IC nchar(18),NEW_IC nchar(18),PASSPORT_NO nchar(18),PASSPORT_ISSUE_DATE datetime,PASSPORT_EXPIRE_DATE datetime,\r\nPASSPORT_VALIDITY datetime,IC_COLOR nchar(1),IC_CHECK_NO nchar(2),PR_APPROVE_DATE datetime,PAY_GROUP nchar(8),MESSAGE1 nchar(50),MESSAGE2 nchar(50),IC_EXPIRED_DATE datetime,\r\nSPOUSE_MARRIED_DATE datetime,E_PASS nchar(250),DOBCTRY nchar(16),HIRED_DATE datetime,SUPERVISORCODE2 nchar(12),SUPERVISORNAME2 nchar(50),CITIZEN_CODE nchar(12),CLASSIFICATION_CODE nchar(12),\r\nEDUCATION_CODE nchar(12),PHOTOGRAPH image,HIDE_WAGE nchar(40),PAY_TYPE nchar(25),MID_MTH_AMT float,MID_MTH_PERCENT float,BONUS_FACTOR float,BASE_WAGE float,INCREMENT float,FUND_AC_NO nchar(18),\r\nFUND_LEVY nchar(12),BATCH_NO nchar(12),INCOME_TAX_AC_NO nchar(18),IS_CHG_FUND nchar(40),CATEGORY nchar(12),WP_TYPE nchar(40),EMP_PASS_ISSUE_DATE datetime,EMP_PASS_EFFECTIVE datetime,WORKPERMIT_DURATION int,\r\nEMP_PASS_EXPIRY datetime,EMP_PASS_CANCEL datetime,RENEWAL nchar(40),TERMINATION_STATUS nchar(2),TERMINATION_DATE datetime,IS_SEMI_MTH nchar(1),LAST_PAYMENT_DATE datetime,BRANCH_CODE nchar(12),LOCATION_CODE nchar(12),\r\nEMP_PASS_AC_NO nchar(18),BENEFIT_SCHEME nchar(12),LOCAL_CURR_CODE nchar(12),FCURR_CODE nchar(12),STOP_STDATE datetime,STOP_ENDDATE datetime,NK_NO nchar(2),RFUND_CODE1 nchar(8),RFUND_CODE2 nchar(8),HRS_WORK_PERYEAR float,DAY_WORK_PERWEEK float, \r\nNPLRATE_FMLR_CODE nchar(2),IS_CP22A_OLD nchar(2),FUND_INITIAL nchar(3),JOB_GRADE_CODE nchar(12),DAYRATE_FMLR_CODE nchar(2),SERVICE_CODE nchar(12),SVS_PERIOD nchar(1),SERVICE_POINT float,POINT_AMT float,SVS_PERCENT float,LEAVE_SCHEME nchar(8), \r\nTOTAL_SERVAMT float,SUPERVISOR_CODE nvarchar(12),SUPERVISOR_CODE2 nvarchar(12),SUPERVISOR_CODE3 nvarchar(12),STIN nvarchar(12),STIN2 nvarchar(12),STIN3 nvarchar(12),INC_DATE datetime,IS_SOCSO_OLD nchar(1),CATEGORY_CODE nvarchar(12),FUND_CLASS nchar(1));Create CLUSTERED index idx_EmpStatus_Q_" + System.DateTime.Now.ToString("ddMMyyyyhhnnss") + "  on " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionempEmpStatus_Q_" : "eSolutionempEmpStatus_Q_") + luser + " (PERIOD, EMP_NO); \r\nInsert into " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionempEmpStatus_Q_" : "eSolutionempEmpStatus_Q_") + luser + "\r\nSelect * from V_Employee_Status Where Period='" + logonperiod.Substring(0, 6) + "'  "+HX;
            result = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionempEmpStatus_Q_" : "eSolutionempEmpStatus_Q_") + luser + " ");
		    result=csReportFlex.UpdateQuery2(rptToken,sqlCreateTbl);
            // YTDEMPL_Q keeps the YTDEMPL rows of employees with a non-trial P_HTRX row under
            // saccno and adds their status. DISTINCT collapses the repeats that arise when one
            // employee has several matching transaction rows.
            sqlCreateTbl = "Create Table "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_")+luser+" (EMP_CODE nchar(12),PERIOD nchar(6),CYCLE nchar(1),CPFAWWAGE float,CPFOWWAGE float,EMPLOYEECPF float,\r\nEMPLOYERCPF float,OTWAGE float,NPLWAGE float,NPLDAY float,WORKDAY float,GROSSWAGE float,GRP_BASIC float,GRP_TOTAL float,OWCPFEMPEE float,OWCPFEMPER float,AWCPFEMPEE float,\r\nAWCPFEMPER float,NSPOT float,NSPSHIFT float,NSPALLW float,NSPDAILY float,NSPRATE float,MSOWAGE float,MSO float,ADJCPFWAGE float,ORI_AWWAGE float,ORI_OWWAGE float,EMP_STATUS nvarchar(1));\r\nCreate CLUSTERED index idx_YTDEMPL_Q_"+System.DateTime.Now.ToString("ddMMyyyyhhnnss")+"  on "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_")+luser+" (PERIOD, CYCLE, EMP_CODE); \r\nInsert into "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_")+luser+"\r\nSelect distinct CC.*, AA.EMP_STATUS as EMP_STATUS \r\nfrom "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_LINE_" : "eSolutionemp_YTDEMPL_LINE_")+luser+" CC, "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_PHTRX_LINE_" : "eSolutionemp_PHTRX_LINE_")+luser+" BB, "+((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_Emp_Status_LINE_" : "eSolutionemp_Emp_Status_LINE_")+luser+"  AA where EMPCODE=EMP_NO and  BB.CPFREFERENCE='"+SqlText(saccno)+"' and AA.Period=BB.PERIOD \r\nand CC.EMP_CODE=BB.EMPCODE and CC.EMP_CODE=EMP_NO and EMP_NO=EMPCODE and BB.PERIOD=CC.PERIOD  and AA.PERIOD=BB.PERIOD and CC.PERIOD=AA.PERIOD and isnull(BB.TRIAL_RUN,space(0)) <> 'T' "+AAX+"\r\nand AA.Period='"+logonperiod.Substring(0,6)+"'  and  BB.Period='"+logonperiod.Substring(0,6)+"' ";
            sqlCreateTbl = sqlCreateTbl.Replace("$LOGON_PERIOD$", "'" + logonperiod.Substring(0, 6) + "'");
            sqlCreateTbl = sqlCreateTbl.Replace("$PROFCODE$", profile);
            sqlCreateTbl = sqlCreateTbl.Replace("$QueryString$", sqlQuery);
            result = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#eSolutionemp_YTDEMPL_Q_" : "eSolutionemp_YTDEMPL_Q_") + luser + " ");
		    result=csReportFlex.UpdateQuery2(rptToken,sqlCreateTbl);
            


        }

        #endregion

        #region cpfreturn

        /// <summary>
        /// Picks the NAD employer-reference width from the account-number length. 15 characters
        /// gives true and any other non-empty length gives false; an empty account number keeps the
        /// previous value. Reading strYear requires period_selection to hold at least five
        /// characters.
        /// </summary>
        protected bool GetIsNewFileType()
        {
            DataTable dt = new DataTable();
            string strYear = ((string)System.Web.HttpContext.Current.Session["period_selection"]).Substring(1, 4);
            if (saccno != "")
            {
                if (saccno.Length == 15)
                {
                    isNewFileType = true;
                }
                else
                {
                    isNewFileType = false;
                }
            }
            return isNewFileType;
        }
        #region "Monetary Qualifier"
        /// <summary>
        /// Returns the header amount for the current MonetaryQualifier, padded or cut to fieldsize.
        /// It reads one run of the period totals query, adds the same amount to totAmtPaid and sets
        /// ctrlVal. An unknown qualifier returns only spaces.
        /// </summary>
        protected string GetAmount(double fieldsize)
        {
            string val = "";
            ctrlVal = "";
            DataTable dt = new DataTable();
            // GetSQLQueryTotal contains no placeholders, so the Replace calls below leave the
            // statement as it is.
            string sqlStr = GetSQLQueryTotal();
            string profile = EPayrollSession.sProfileID.ToUpper();
            string XQuery = "";
            XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (XQuery == null) { XQuery = " "; }
            profile = EPayrollSession.sProfileID.ToUpper();
            XQuery = "";
            XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (XQuery == null) { XQuery = ""; }
            sqlStr = sqlStr.Replace("$PROFCODE$", profile);
            sqlStr = sqlStr.Replace("$QueryString$", XQuery);
            sqlStr = sqlStr.Replace("$ACCNO$", "'" + SqlText(saccno) + "'");
            sqlStr = sqlStr.Replace("$LOGON_PERIOD$", "'" + logonperiod + "'");
            dt = csReportFlex.FillDataSetForReport(rptToken, sqlStr, "TableTotalLine");
            // AV1 is the whole-number CPF total; with empty CPF_TYPE the voluntary part is taken
            // out. Example: totCPF 1500.40 and totVolCPF 100 give NAV1 = 1400.40. "{0:0}" prints
            // it as "1400", while totAmtPaid gains the unrounded 1400.40.
            if (MonetaryQualifier == "AV1")
            {
                if (CPF_TYPE == "")
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        NAV1 = Convert.ToDecimal(Convert.ToDouble(dr["totCPF"]) - Convert.ToDouble(dr["totVolCPF"]));
                        val = string.Format("{0:0}", NAV1);
                        totAmtPaid = totAmtPaid + NAV1;
                    }
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        NAV1 = Convert.ToDecimal(dr["totCPF"]);
                        val = string.Format("{0:0}", NAV1);
                        totAmtPaid = totAmtPaid + NAV1;
                    }
                }

            }
            else if (MonetaryQualifier == "AV4")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // AV4 drops both the sign and the fraction of the SDF total: -12.75 becomes
                    // "12.00". The same floored 12 is added to totAmtPaid.
                    val = string.Format("{0:0.00}", (Math.Floor(Math.Abs(Convert.ToDecimal(dr["totSDF"])))));
                    totAmtPaid = totAmtPaid + Math.Floor(Math.Abs(Convert.ToDecimal(dr["totSDF"])));
                }
            }
            else if (MonetaryQualifier == "AV3")
            {
                // AV3 (COMC) is printed only when the chest factor input is non-zero. Otherwise
                // "0.00" is returned and nothing is added to totAmtPaid.
                if (nFactor != 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        val = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dr["totCOMC"])));
                        totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totCOMC"]));
                    }
                }
                else
                {
                    val = "0.00";
                }
            }
            else if (MonetaryQualifier == "AV5")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    val = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dr["totMOSQ"])));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totMOSQ"]));
                }
            }
            else if (MonetaryQualifier == "AV7")
            {
                // AV7 adds the user's additional FWL figure to the absolute FWL total. Example:
                // FWL -300 with an added 50 gives "350.00", and totAmtPaid gains 350. With
                // isExcludeFWL the value is "0.00" and the total is unchanged.
                if (isExcludeFWL == true)
                {
                    val = "0.00";
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        val = string.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(dr["totFWL"])) + Convert.ToDecimal(sWebNumAddFWLValue)));
                        totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totFWL"])) + Convert.ToDecimal(sWebNumAddFWLValue);
                    }
                }
            }
            else if (MonetaryQualifier == "AV8")
            {
                // AV8 and AV9 come straight from the user's late-payment inputs rather than from
                // the database. A null string gives 0.00, and non-numeric text throws.
                val = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(sWebNumFWLLateValue)));
                totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(sWebNumFWLLateValue));
            }
            else if (MonetaryQualifier == "AV9")
            {
                val = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(sWebNumCPFLateValue)));
                totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(sWebNumCPFLateValue));
            }
            else if (MonetaryQualifier == "AVA")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    val = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dr["totSINDA"])));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totSINDA"]));
                }
            }
            else if (MonetaryQualifier == "AVE")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    val = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dr["totCDAC"])));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totCDAC"]));
                }
            }
            else if (MonetaryQualifier == "AVG")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    val = string.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(dr["totEUCF"])));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(dr["totEUCF"]));
                }
            }

            // ctrlVal records the amount for AV1, AV2 and AVC even when it is zero; for other
            // qualifiers it records it only when the text parses to a non-zero number.
            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                ctrlVal = val;
            }
            else
            {
                if (val.Trim().Length > 0)
                {
                    if (Convert.ToDecimal(val) != 0)
                    {
                        ctrlVal = val;
                    }
                }
            }
            // Example with fieldsize 15: "1400" becomes "1400" followed by 11 spaces, and a value
            // of 15 or more characters is cut to its first 15.
            if (val.Length < fieldsize)
            {
                val = val.PadRight(Convert.ToInt32(fieldsize));
            }
            else if (val.Length >= fieldsize)
            {
                val = val.Substring(0, Convert.ToInt32(fieldsize));
            }
            return val;
        }
        /// <summary>
        /// Writes one header MOA record: "MOA  ", the qualifier, then the 15-character amount from
        /// GetAmount. AV1, AV2 and AVC are written as "0" when empty or zero. Any other qualifier
        /// with an empty, "0" or "0.00" amount produces no record, although GetAmount has already
        /// run.
        /// </summary>
        protected void WriteMoa()
        {
            string writeLine = "";
            string cVal = "";
            writeLine = "MOA  ";
            writeLine = writeLine + MonetaryQualifier;
            cVal = GetAmount(15);
            cVal = cVal.TrimEnd();
            if ((MonetaryQualifier == "AV1") || (MonetaryQualifier == "AV2") || (MonetaryQualifier == "AVC"))
            {
                if (cVal == "" || cVal == "0" || cVal == "0.00")
                {
                    cVal = "0";
                }
            }
            else
            {
                if (cVal == "" || cVal == "0" || cVal == "0.00")
                {
                    return;
                }
            }

            writeLine = writeLine + cVal.PadRight(15, ' ');

            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
            // ctrlVal is cleared so that a later QTY or MOA step does not see this record's
            // amount.
            ctrlVal = "";
        }
        /// <summary>
        /// Sets the qualifier first, because WriteMoa and GetAmount read it from the field instead
        /// of taking it as a parameter.
        /// </summary>
        protected void ProcessMoa(String Code)
        {
            MonetaryQualifier = Code;
            WriteMoa();
        }
        #endregion

        /// <summary>
        /// First header record: "UNB  " is padded to 156 characters, so "CPFPAY" starts at
        /// zero-based position 156.
        /// </summary>
        protected void doUNB()
        {
            string writeLine = "UNB  ";
            writeLine = writeLine.PadRight(156);
            writeLine = writeLine + "CPFPAY";
            writeLine = writeLine.PadRight(255, ' ');
            // The break goes before a record only once one exists, so records are separated by
            // CRLF with none after the last. Every writer below repeats this pattern.
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        /// <summary>
        /// "UNH  " is padded to 19 characters, then "CPFPAY" and "20 " follow, so that text starts
        /// at zero-based position 19.
        /// </summary>
        protected void doUNH()
        {
            string writeLine = "UNH  ";
            writeLine = writeLine.PadRight(19);
            writeLine = writeLine + "CPFPAY";
            writeLine = writeLine + "20 ";
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        /// <summary>
        /// Fixed record "BGM  450", padded like every other record.
        /// </summary>
        protected void doBGM()
        {
            string writeLine = "BGM  ";
            writeLine = writeLine + "450";
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        /// <summary>
        /// Formats the current server date according to cDateIdentifier: "137" gives yyyyMMdd,
        /// "335" gives yyyyMM plus two spaces, and any other identifier gives an empty string.
        /// Month 3 and day 7 become "03" and "07" through the zero padding below.
        /// </summary>
        protected string getCPFLineDate()
        {
            string strdate = "";
            string strMonth = "";
            string strDay = "";
            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;
            nYear = DateTime.Now.Year;
            nMonth = DateTime.Now.Month;
            nDay = DateTime.Now.Day;
            string SYearSelection = "";
            SYearSelection = Convert.ToString(nYear);
            if (nMonth < 10)
            {
                strMonth = "0" + Convert.ToString(nMonth);
            }
            else
                strMonth = Convert.ToString(nMonth);
            if (nDay < 10)
            {
                strDay = "0" + Convert.ToString(nDay);
            }
            else
            {
                strDay = Convert.ToString(nDay);
            }
            if (cDateIdentifier == "137")
            {
                strdate = SYearSelection + strMonth + strDay;
            }
            else if (cDateIdentifier == "335")
            {
                strdate = SYearSelection + strMonth + "  ";
            }
            return strdate;

        }
        /// <summary>
        /// Writes two DTM records. The first carries cDateIdentifier and today's date from
        /// getCPFLineDate; the second carries "335" and the first six characters of the selected
        /// period. The second is written whatever identifier was chosen.
        /// </summary>
        protected void doDTM()
        {
            string writeLine = "DTM  ";
            writeLine = writeLine + cDateIdentifier;
            writeLine = writeLine + getCPFLineDate();
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
            writeLine = "DTM  ";
            writeLine = writeLine + "335";
            writeLine = writeLine + logonperiod.Substring(0, 6);
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        #region "Monetary Qualifier2"
        /// <summary>
        /// Per-employee amount for the new-employee block, returned as 15 characters. It sets
        /// isWrite when a record is due and adds the AV2 figure to NAV2. For a donation qualifier
        /// it first checks P_HTRX for a non-trial row of that paycode for the employee, and only
        /// then re-sums AMT_EE.
        /// </summary>
        protected string GetAmount2()
        {
            string logonempcode = EmpNo;
            string logonperiod = this.logonperiod;
            string logoncyle = this.logoncycle;
            string getvalue = "";
            string cAmt = "";
            string val = "";
            ctrVal = "";
            isWrite = false;
            // A fresh connection token is fetched on every call, separate from rptToken. The
            // lookups read the base P_HTRX table rather than the per-user work tables.
            DbToken rptConnToken = new DbToken();
            rptConnToken = csReportFlex.GetDataConnToken();
            if (MonetaryQualifier == "AV2")
            {
                if (totCPF < 0)
                {
                }
                // AV2 with empty CPF_TYPE: totCPF 820 and totVolCPF 20 give "800", and NAV2 grows
                // by 800. The absolute value is taken, so a negative total prints without a sign.
                if (CPF_TYPE == "")
                {
                    cAmt = string.Format("{0:0}", Math.Abs(totCPF - totVolCPF));
                    NAV2 = NAV2 + Math.Abs((totCPF - totVolCPF));
                }
                else
                {
                    cAmt = string.Format("{0:0}", Math.Abs(totCPF));
                    NAV2 = NAV2 + Math.Abs(totCPF);
                }
            }
            else if (MonetaryQualifier == "AV6")
            {
                // DlookUpStr returns the EMPCODE of a matching row. Comparing it with EmpNo
                // confirms that the employee has this paycode in the period before the sum is read
                // and the record is allowed.
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode) + "' and PayCode='MOSQ' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                if (getvalue.TrimEnd() == logonempcode)
                {
                    isWrite = true;
                    AmtMOSQ = csReportFlex.DlookUpSum(rptConnToken, "AMT_EE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode) + "' and PayCode='MOSQ' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtMOSQ));
                }
            }
            else if (MonetaryQualifier == "AVB")
            {
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode) + "' and PayCode='SINDA' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                if (getvalue.TrimEnd() == logonempcode)
                {
                    isWrite = true;
                    AmtSINDA = csReportFlex.DlookUpSum(rptConnToken, "AMT_EE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode) + "' and PayCode='SINDA' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtSINDA));
                }
            }
            else if (MonetaryQualifier == "AVC")
            {
                // AVC and AVD set isWrite whatever the value. A negative wage becomes an empty
                // amount, which WriteMOA2 then drops.
                isWrite = true;
                if (AmtCPFOWWAGE < 0)
                {
                    cAmt = "";
                }
                else
                {
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtCPFOWWAGE));
                }
            }
            else if (MonetaryQualifier == "AVD")
            {
                isWrite = true;
                if (AmtCPFAWWAGE < 0)
                {
                    cAmt = "";
                }
                else
                {
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtCPFAWWAGE));
                }
            }
            else if (MonetaryQualifier == "AVF")
            {
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode) + "' and PayCode='CDAC' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                if (getvalue.TrimEnd() == logonempcode.TrimEnd())
                {
                    isWrite = true;
                    AmtCDAC = csReportFlex.DlookUpSum(rptConnToken, "AMT_EE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode) + "' and PayCode='CDAC' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtCDAC));
                }
            }
            else if (MonetaryQualifier == "AVH")
            {
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(EmpNo) + "' and PayCode='EUCF' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                if (getvalue.TrimEnd() == EmpNo.TrimEnd())
                {
                    isWrite = true;
                    AmtEUCF = csReportFlex.DlookUpSum(rptConnToken, "AMT_EE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode) + "' and PayCode='EUCF' and Period='" + logonperiod + "'");
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtEUCF));
                }
            }
            // AV1, AV2 and AVC are marked for writing regardless of value, and other qualifiers
            // only when the amount parses to non-zero. ctrlVal keeps the same text.
            if ((MonetaryQualifier == "AV1") || (MonetaryQualifier == "AV2") || (MonetaryQualifier == "AVC"))
            {
                isWrite = true;
                ctrlVal = cAmt;
            }
            else
            {
                if (cAmt.TrimStart().TrimEnd().Length != 0)
                {
                    if (Convert.ToDecimal(cAmt) != 0)
                    {
                        isWrite = true;
                        ctrlVal = cAmt;
                    }
                }
            }
            // Same pad-or-cut to 15 characters as in GetAmount; an empty amount becomes 15 spaces.
            if (cAmt.Length < 15)
            {
                cAmt = cAmt.PadRight(15, Convert.ToChar(" "));
            }
            else if (!(cAmt.Length < 15))
            {
                cAmt = cAmt.Substring(0, 15);
            }
            val = cAmt;
            return val;
        }
        /// <summary>
        /// Writes the new-employee MOA record built by GetAmount2. An empty, "0" or "0.00" amount
        /// writes nothing, even for AV2 and AVC. Otherwise the record is appended when isWrite is
        /// set, and appended once more when ctrVal is non-empty.
        /// </summary>
        protected void WriteMOA2()
        {
            string writeLine = "";
            string cVal = "";

            writeLine = "MOA  ";
            writeLine = writeLine + MonetaryQualifier;
            cVal = GetAmount2();
            writeLine = writeLine + cVal;
            writeLine = writeLine.PadRight(255, ' ');

            cVal = cVal.TrimEnd();
            if (((cVal == "") || (cVal == "0") || (cVal == "0.00")))
            {
                return;
            }
            else
            {
                if (isWrite)
                {
                    if (ctInit > 0)
                    {
                        FileWriterProcess += "\r\n";
                    }
                    ctInit = ctInit + 1;
                    FileWriterProcess += writeLine;
                }
                if (ctrVal != "" && ctrVal != null)
                {
                    if (ctInit > 0)
                    {
                        FileWriterProcess += "\r\n";
                    }
                    ctInit = ctInit + 1;
                    FileWriterProcess += writeLine;
                }

            }
        }
        /// <summary>
        /// Sets the qualifier before WriteMOA2 runs, since GetAmount2 reads it from the field.
        /// </summary>
        protected void processMOA2(string processcode)
        {
            MonetaryQualifier = processcode;
            WriteMOA2();
        }
        #endregion
        /// <summary>
        /// Sequences the header MOA records; the order of the ProcessMoa calls is the order of the
        /// records in the file. ProcessFile clears CPF_TYPE before GenLineSummary, so there all ten
        /// qualifiers run.
        /// </summary>
        protected void doMOA()
        {
            CPFLateInterest = Convert.ToDecimal(sWebNumCPFLateValue);//interestCPFContValue
            FWLLateInterest = Convert.ToDecimal(sWebNumFWLLateValue);//interestFWLValue


            if (CPF_TYPE != "")
            {
                ProcessMoa("AV1");
                ProcessMoa("AV9");
            }
            else
            {
                ProcessMoa("AV1");
                ProcessMoa("AV3");
                ProcessMoa("AV4");
                ProcessMoa("AV5");
                ProcessMoa("AV7");
                ProcessMoa("AV8");
                ProcessMoa("AV9");
                ProcessMoa("AVA");
                ProcessMoa("AVE");
                ProcessMoa("AVG");
            }

        }
        /// <summary>
        /// Returns saccno padded with spaces or cut to fldSize; every CPF_TYPE branch uses the same
        /// account number. Example: a 12-character number with fldSize 15 gains three trailing
        /// spaces.
        /// </summary>
        protected string getEmployerRefNEW(int fldSize)
        {
            string strEmployerRef = "";
            string strEmployerRef2 = "";
            if (CPF_TYPE == "VOL")
            {
                strEmployerRef = saccno;
            }
            else if (CPF_TYPE == "MSO")
            {
                strEmployerRef = saccno;
            }
            else
            {
                strEmployerRef = saccno;
            }
            int nLenRef = 0;
            nLenRef = strEmployerRef.Length;
            if (nLenRef < fldSize)
            {
                strEmployerRef = strEmployerRef.PadRight(fldSize, Convert.ToChar(" "));
            }
            else if (nLenRef > fldSize)
            {
                strEmployerRef = strEmployerRef.Substring(0, fldSize);
            }
            strEmployerRef2 = strEmployerRef;
            if ((nLenRef == fldSize))
                return strEmployerRef2;
            else return strEmployerRef2;
        }
        /// <summary>
        /// Same result as getEmployerRefNEW. doNAD calls it with 7 for account numbers that are not
        /// 15 characters long, keeping only the first seven characters.
        /// </summary>
        protected string getEmployerRef(int fldSize)
        {
            string strEmployerRef = "";
            string strEmployerRef2 = "";
            if (CPF_TYPE == "VOL")
            {
                strEmployerRef = saccno;
            }
            else if (CPF_TYPE == "MSO")
            {
                strEmployerRef = saccno;
            }
            else
            {
                strEmployerRef = saccno;
            }
            int nLenRef = 0;
            nLenRef = strEmployerRef.Length;
            if (nLenRef < fldSize)
            {
                strEmployerRef = strEmployerRef.PadRight(fldSize, Convert.ToChar(" "));
            }
            else if (nLenRef > fldSize)
            {
                strEmployerRef = strEmployerRef.Substring(0, fldSize);
            }
            strEmployerRef2 = strEmployerRef;
            return strEmployerRef2;
        }
        /// <summary>
        /// Looks up the company name whose STATUTORY row matches the account type and number,
        /// limited to sComCode when one was given and excluding the 'ALL' company. If that gives
        /// nothing or blanks, it retries against the 'ALL' company row. The name is then padded or
        /// cut to fldSize.
        /// </summary>
        protected string getEmployerName(int fldSize)
        {
            string strEmployerName = "";
            string strEmployerName2 = "";
            DbToken rptConnToken = new DbToken();
            rptConnToken = csReportFlex.GetDataConnToken();

            strEmployerName = csReportFlex.DlookUpStr(rptConnToken, "COMPANYNAME", "COMPANIES", "COMPANYCODE IN (SELECT COMPANYCODE FROM STATUTORY WHERE TRANSTYPE='" + SqlText(sacctype) + "' AND TRANSVALUE='" + SqlText(saccno) + "' " + ((!string.IsNullOrEmpty(sComCode)) ? " AND COMPANYCODE='" + SqlText(sComCode) + "'" : "") + " AND COMPANYCODE <> 'ALL')  ");
            if (string.IsNullOrEmpty(strEmployerName) || strEmployerName.ToString().Trim() == "")
                strEmployerName = csReportFlex.DlookUpStr(rptConnToken, "COMPANYNAME", "COMPANIES", "COMPANYCODE IN (SELECT COMPANYCODE FROM STATUTORY WHERE TRANSTYPE='" + SqlText(sacctype) + "' AND TRANSVALUE='" + SqlText(saccno) + "' AND COMPANYCODE = 'ALL')  ");
		
            int nLenName = 0;
            nLenName = strEmployerName.Length;
            if (nLenName < fldSize)
            {
                strEmployerName = strEmployerName.PadRight(fldSize, ' ');
            }
            else if (nLenName > fldSize)
            {
                strEmployerName = strEmployerName.Substring(0, fldSize);
            }
            strEmployerName2 = strEmployerName;
            return strEmployerName2;
        }
        /// <summary>
        /// Employer NAD record: "NAD  BG ", the account reference, padding to 49 characters, then a
        /// 35-character company name. With isNewFileType the reference is 15 characters, otherwise
        /// 7. Both layouts start the name at zero-based position 49, because the line is padded to
        /// 49 first.
        /// </summary>
        protected void doNAD()
        {
            string writeLine = "";
            if (isNewFileType)
            {
                writeLine = "NAD  ";
                writeLine = writeLine + "BG ";
                writeLine = writeLine + getEmployerRefNEW(15);
                writeLine = writeLine.PadRight(49, ' ');
                writeLine = writeLine + getEmployerName(35);
                writeLine = writeLine.PadRight(255, ' ');
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit = ctInit + 1;
                FileWriterProcess += writeLine;
            }
            else
            {
                writeLine = "NAD  ";
                writeLine = writeLine + "BG ";
                writeLine = writeLine + getEmployerRef(7);//Removed check digit from 14th character onwards
                writeLine = writeLine.PadRight(49, ' ');
                writeLine = writeLine + getEmployerName(35);
                writeLine = writeLine.PadRight(255, ' ');
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit = ctInit + 1;
                FileWriterProcess += writeLine;
            }
        }
        /// <summary>
        /// Writes the RFF record with the advice code as two digits, and skips it when no code was
        /// given; "NaN" counts as no code. Example: "5" gives "RFF  ALL05", "12" gives "RFF
        /// ALL12", and "123" keeps "12".
        /// </summary>
        protected void doREF()
        {
            string writeLine = "";
            string cSpaceFill = "";
            cSpaceFill = Convert.ToString(sWebNumAdviseCodeValue).TrimEnd();
            if (cSpaceFill == "NaN")
            {
                cSpaceFill = "";
            }
            writeLine = "RFF  ";
            writeLine = writeLine + "ALL";
            if (cSpaceFill.Length >= 2)
            {
                writeLine = writeLine + cSpaceFill.Substring(0, 2);
            }
            else
            {
                // A one-character code is parsed with Convert.ToInt32. A digit is at most 9, so it
                // gains a leading "0", and a non-digit character throws a FormatException. An
                // empty code skips the parse because IsNullOrEmpty is tested first.
                writeLine = writeLine + ((string.IsNullOrEmpty(cSpaceFill) || Convert.ToInt32(cSpaceFill) > 9) ? cSpaceFill : "0" + cSpaceFill);
            }
            writeLine = writeLine.PadRight(255, ' ');
            if (cSpaceFill.TrimEnd() != "")//Vaidate advice code is settle IPAY023C
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit = ctInit + 1;
                FileWriterProcess += writeLine;
            }
        }
        /// <summary>
        /// Fills the five nCount* fields with period row counts from P_HTRX, leaving out trial
        /// rows, and returns an empty string. GetNoDonor recomputes all five counters with extra
        /// filters before any QTY record uses them.
        /// </summary>
        protected string GetCount(string cCode)
        {
            string cCount = "";
            DbToken rptConnToken = new DbToken();
            rptConnToken = csReportFlex.GetDataConnToken();
            nCountCDAC = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='CDAC' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountSINDA = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='SINDA' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountMOSQ = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='MOSQ' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountCOMC = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='COMC' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            nCountEUCF = csReportFlex.DlookUpCountInt(rptConnToken, "*EMPCODE", "P_HTRX", "PAYCODE='EUCF' and PERIOD='" + logonperiod.ToString().TrimEnd() + "'  and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
            return cCount;
        }
        /// <summary>
        /// Returns the five-character count for the current QuantityQualifier after recounting each
        /// donation paycode for the period. MUS maps to MOSQ, SHA to COMC (or "0" when the chest
        /// factor is zero), SIN to SINDA, ECF to EUCF and CDA to CDAC. Example: a count of 37
        /// becomes "37   ".
        /// </summary>
        protected string GetNoDonor()
        {
            string strNoDonor = "";
            string cNoDonor = "";
            ctrlVal = "";
            DbToken rptConnToken = new DbToken();
            rptConnToken = csReportFlex.GetDataConnToken();
            // This condition limits the counts to employees selected by the session's XQuery and
            // UserQuery fragments, which must be empty or start with a connective. When
            // Customize_Company is "TPL" it also limits them to the current account.
            string EMP_EMSBASW = " AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + " " + EMSGlobal.UserQuery() + " ) " + ((EPayrollSession.Customize_Company == "TPL") ? " AND CPFREFERENCE='" + SqlText(saccno) + "'" : "");
            nCountCDAC = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='CDAC' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + EMP_EMSBASW);
            nCountSINDA = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='SINDA' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + EMP_EMSBASW);
            nCountMOSQ = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='MOSQ' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + EMP_EMSBASW);
            nCountCOMC = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='COMC' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + EMP_EMSBASW);
            nCountEUCF = csReportFlex.DlookUpCountInt(rptConnToken, "EMPCODE", "P_HTRX", "PAYCODE='EUCF' and PERIOD='" + logonperiod.ToString().TrimEnd() + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' " + EMP_EMSBASW);

            if (QuantityQualifier == "MUS")
            {
                cNoDonor = Convert.ToString(nCountMOSQ);
            }
            else if (QuantityQualifier == "SHA")
            {
                if (nFactor != 0)
                {
                    cNoDonor = Convert.ToString(nCountCOMC);
                }
                else
                {
                    cNoDonor = "0";
                }
            }
            else if (QuantityQualifier == "SIN")
            {
                cNoDonor = Convert.ToString(nCountSINDA);
            }
            else if (QuantityQualifier == "ECF")
            {
                cNoDonor = Convert.ToString(nCountEUCF);
            }
            else if (QuantityQualifier == "CDA")
            {
                cNoDonor = Convert.ToString(nCountCDAC);
            }
            // ctrlVal holds the count text, so WriteDoQty writes a record for any mapped
            // qualifier, including a count of "0". An unknown qualifier leaves ctrlVal empty, and
            // nothing is written.
            ctrlVal = cNoDonor;
            if (cNoDonor.Length < 5)
            {
                strNoDonor = cNoDonor.PadRight(5, Convert.ToChar(" "));
            }
            else
            {
                strNoDonor = cNoDonor.Substring(0, 5);
            }
            return strNoDonor;
        }
        /// <summary>
        /// Builds "QTY  " plus the qualifier plus the five-character count. It appends the record
        /// only when GetNoDonor left a value in ctrlVal.
        /// </summary>
        protected void WriteDoQty()
        {
            string writeLine = "";
            writeLine = "QTY  ";
            writeLine = writeLine + QuantityQualifier;
            writeLine = writeLine + GetNoDonor();
            writeLine = writeLine.PadRight(255, ' ');

            if (ctrlVal != "")
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit = ctInit + 1;
                FileWriterProcess += writeLine;
            }

        }
        protected void DoQty(string ProcessCode)
        {
            QuantityQualifier = ProcessCode;
            WriteDoQty();

        }
        /// <summary>
        /// Runs only when CPF_TYPE is empty. It writes QTY records in the order MUS, SHA, SIN, CDA,
        /// ECF, each with its own recount.
        /// </summary>
        protected void doQTY()
        {
            if (CPF_TYPE == "")
            {
                GetCount("");
                DoQty("MUS");
                DoQty("SHA");
                DoQty("SIN");
                DoQty("CDA");
                DoQty("ECF");
            }
        }
        /// <summary>
        /// Writes the header block in file order. doMOA also fills totAmtPaid, which
        /// genTotalContribution prints later, so this must run before the employee loops and the
        /// total record.
        /// </summary>
        protected void GenLineSummary()
        {
            doUNB();
            doUNH();
            doBGM();
            doDTM();
            doMOA();
            doNAD();
            doREF();
            doQTY();
        }
        /// <summary>
        /// Normalises fund-account text. With ExcludeS true, a leading S or T is dropped, or an A/B
        /// value ending in "-" gets Z as its last character ("A1234567-" → "A1234567Z"). With
        /// ExcludeS false, such an A/B value loses its first character and gains a Z suffix and an
        /// S prefix ("A1234567-" → "S1234567-Z"). Then only one character after the first dot is
        /// kept: "S1234567.DX" → "S1234567D".
        /// </summary>
        protected string GetCPFAct(string FundAct, bool ExcludeS)
        {
            int activityLen = 0;
            string retVal = "";
            if (ExcludeS == true)
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) == "S" || FundAct.Substring(0, 1) == "T")
                    {
                        FundAct = FundAct.Substring(1);
                    }
                    else
                    {
                        // TrimEnd length is used so that trailing spaces do not hide a final "-".
                        if (FundAct.Substring(FundAct.TrimEnd().Length - 1, 1) == "-")
                        {
                            if (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B")
                            {
                                FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                            }
                        }

                    }
                }
            }
            else
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) != "S" && FundAct.Substring(0, 1) != "T")
                    {
                        if (FundAct.Substring(FundAct.Length - 1, 1) == "-")
                        {
                            if (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B")
                            {
                                FundAct = FundAct.Substring(1, FundAct.Length - 1) + "Z";
                                FundAct = "S" + FundAct;
                            }
                        }
                    }
                }
            }
            activityLen = 0;
            if (FundAct != "")
            {
                activityLen = FundAct.IndexOf(".");
            }
            // A dot at index 0 is not treated, because activityLen must be above zero. A dot as
            // the last character makes the Substring call throw.
            if (activityLen > 0)
            {
                retVal = FundAct.Substring(0, activityLen) + FundAct.Substring(activityLen + 1, 1);
            }
            else
            {
                retVal = FundAct;
            }
            return retVal;
        }
        /// <summary>
        /// Builds the employee reference: GetCPFAct with ExcludeS false, padding or cutting to
        /// fldlength, then removing any remaining dots. The removal comes after the padding, so the
        /// result can end up shorter than fldlength.
        /// </summary>
        protected string getEmployeeRef(int fldlength, string FundAcNo)
        {
            string strEmployerRef = "";
            int nLenRef = 0;
            strEmployerRef = GetCPFAct(FundAcNo, false);
            nLenRef = strEmployerRef.Length;
            if (nLenRef < fldlength)
            {
                strEmployerRef = strEmployerRef.PadRight(fldlength, Convert.ToChar(" "));
            }
            else if (nLenRef > fldlength)
            {
                strEmployerRef = strEmployerRef.Substring(0, fldlength);
            }
            strEmployerRef = strEmployerRef.Replace(".", "");
            return strEmployerRef;
        }
        /// <summary>
        /// Runs the name through the same GetCPFAct rules before padding or cutting it to
        /// fldlength. A name containing a dot keeps only one character after it: "AB. CD" becomes
        /// "AB ".
        /// </summary>
        protected string GetEmployeeName(int fldlength, string EmpName)
        {
            string strEmployeeName = "";
            int nLenName = 0;
            strEmployeeName = GetCPFAct(EmpName, false);
            nLenName = strEmployeeName.Length;
            if (nLenName < fldlength)
            {
                strEmployeeName = strEmployeeName.PadRight(fldlength, Convert.ToChar(" "));
            }
            else if (nLenName > fldlength)
            {
                strEmployeeName = strEmployeeName.Substring(0, fldlength);
            }
            return strEmployeeName;
        }
        /// <summary>
        /// Employee NAD record: "NAD  PE ", the 9-character reference, padding to 49 characters,
        /// then a 22-character name. doNAD3 writes the same layout.
        /// </summary>
        protected void doNAD2()
        {
            string writeLine = "NAD  ";
            writeLine = writeLine + "PE ";
            writeLine = writeLine + getEmployeeRef(9, FundAcNo);
            writeLine = writeLine.PadRight(49, ' ');
            writeLine = writeLine + GetEmployeeName(22, EmpName);
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        /// <summary>
        /// MSO and VOL get AV2, AVC and AVD; every other type gets seven qualifiers. The call order
        /// here is the order of the MOA records in the new-employee block.
        /// </summary>
        protected void doMOA2()
        {
            if ((CPF_TYPE == "MSO") || (CPF_TYPE == "VOL"))
            {
                processMOA2("AV2");
                processMOA2("AVC");
                processMOA2("AVD");
            }
            else
            {
                processMOA2("AV2");
                processMOA2("AV6");
                processMOA2("AVB");
                processMOA2("AVC");
                processMOA2("AVD");
                processMOA2("AVF");
                processMOA2("AVH");
            }
        }
        /// <summary>
        /// Returns yyyyMMdd from terminationdate when EmpStatus is "L", and from lastpaymentdate
        /// otherwise. Month 4 and day 9 become "04" and "09". A blank or "01/01/1900" column was
        /// replaced with the fallback date in ProcessFile, so that date's digits come back instead.
        /// </summary>
        protected string getTerminationDate()
        {
            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;
            string cYear = "";
            string cMonth = "";
            string cDay = "";
            string CGetDate = "";
            if (terminationdate.ToString() != "")
            {
                if (EmpStatus.TrimEnd() == "L")
                {
                    nYear = terminationdate.Year;
                    nMonth = terminationdate.Month;
                    nDay = terminationdate.Day;
                }
                else
                {
                    nYear = lastpaymentdate.Year;
                    nMonth = lastpaymentdate.Month;
                    nDay = lastpaymentdate.Day;
                }
                if (nMonth < 10)
                {
                    cMonth = "0" + nMonth.ToString().TrimEnd();
                }
                else
                {
                    cMonth = nMonth.ToString().TrimEnd();
                }
                if (nDay < 10)
                {
                    cDay = "0" + nDay.ToString().TrimEnd();
                }
                else
                {
                    cDay = nDay.ToString().TrimEnd();
                }
                cYear = nYear.ToString().TrimEnd();
                CGetDate = cYear + cMonth + cDay;
            }
            return CGetDate;
        }
        /// <summary>
        /// DTM 337 record for a new employee whose status is L or Z. The date is left-padded with
        /// "~" to eight characters, which only changes it when getTerminationDate returns fewer
        /// characters.
        /// </summary>
        protected void doDTM2()
        {
            string writeLine = "";
            writeLine = "DTM  ";
            writeLine = writeLine + "337";
            writeLine = writeLine + getTerminationDate().PadLeft(8, Convert.ToChar("~"));
            writeLine = writeLine.PadRight(255, ' ');
            if (terminationdate.ToString().TrimEnd() != "" && (EmpStatus == "L" || EmpStatus == "Z"))
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit = ctInit + 1;
                FileWriterProcess += writeLine;
            }
        }
        /// <summary>
        /// New-employee block order: NAD, then the MOA records, then the optional DTM.
        /// </summary>
        protected void GenNewEmployee()
        {
            doNAD2();
            doMOA2();
            doDTM2();
        }

        #region "Monetary Qualifier3"
        /// <summary>
        /// Per-employee amount for existing employees, taken from the Amt* fields that ProcessFile
        /// loaded from the employee totals query. P_HTRX is queried only to confirm that the
        /// employee has the paycode. AV2 adds to NAV2 the same way GetAmount2 does.
        /// </summary>
        protected string GetAmount3()
        {

            DbToken rptConnToken = new DbToken();
            rptConnToken = csReportFlex.GetDataConnToken();
            string logonempcode = EmpNo;
            string logonperiod = this.logonperiod;
            string logoncyle = this.logoncycle;
            string getvalue = "";
            string cAmt = "";
            string val = "";
            ctrlVal = "";

            if (MonetaryQualifier == "AV2")
            {
                if (totCPF < 0)
                {
                }
                if (CPF_TYPE == "")
                {
                    cAmt = string.Format("{0:0}", Math.Abs(totCPF - totVolCPF));
                    NAV2 = NAV2 + Math.Abs((totCPF - totVolCPF));
                }
                else
                {
                    cAmt = string.Format("{0:0}", Math.Abs(totCPF));
                    NAV2 = NAV2 + Math.Abs(totCPF);
                }
            }
            else if (MonetaryQualifier == "AV6")
            {
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode.TrimEnd()) + "' and PAYCODE='MOSQ' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                // The returned EMPCODE must equal EmpNo exactly, with no trimming, for the stored
                // amount to be used; otherwise the amount stays empty and the record is dropped.
                if (getvalue == logonempcode)
                {
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtMOSQ));
                }
            }
            else if (MonetaryQualifier == "AVB")
            {
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode.TrimEnd()) + "' and PAYCODE='SINDA' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'  ");
                if (getvalue == logonempcode)
                {
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtSINDA));
                }
            }
            else if (MonetaryQualifier == "AVC")
            {
                // A negative OW wage prints as "0.00", which WriteMOA3 still writes for AVC. A
                // negative AW wage gives an empty value, which is dropped.
                if (AmtCPFOWWAGE < 0)
                {
                    cAmt = "0.00";
                }
                else
                {
                    cAmt = string.Format("{0:0.00}", AmtCPFOWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVD")
            {
                if (AmtCPFAWWAGE < 0)
                {
                    cAmt = "";
                }
                else
                {
                    cAmt = string.Format("{0:0.00}", AmtCPFAWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVF")
            {
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode.TrimEnd()) + "' and PAYCODE='CDAC' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                if (getvalue == logonempcode)
                {
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtCDAC));
                }
            }
            else if (MonetaryQualifier == "AVH")
            {
                getvalue = csReportFlex.DlookUpStr(rptConnToken, "EMPCODE", "P_HTRX", "EMPCODE='" + SqlText(logonempcode.TrimEnd()) + "' and PAYCODE='EUCF' and Period='" + logonperiod + "' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T' ");
                if (getvalue == logonempcode)
                {
                    cAmt = string.Format("{0:0.00}", Math.Abs(AmtEUCF));
                }
            }
            // For AV2 and AVC the amount goes to ctrlVal and is not padded. For the other
            // qualifiers ctrVal is set when the amount is non-zero and the amount is padded to 15,
            // though WriteMOA3 trims the trailing spaces again.
            if ((MonetaryQualifier == "AV1") || (MonetaryQualifier == "AV2") || (MonetaryQualifier == "AVC"))
            {
                ctrlVal = cAmt;
            }
            else
            {
                if (cAmt.TrimStart().TrimEnd().Length != 0)
                {
                    if ((AmtCPFOWWAGE < 0) && (MonetaryQualifier == "AVC"))
                    {
                        ctrVal = cAmt;
                    }
                    else if ((AmtCPFAWWAGE < 0) && (MonetaryQualifier == "AVD"))
                    {
                        ctrVal = cAmt;
                    }
                    else if (Convert.ToDecimal(cAmt) != 0)
                    {
                        ctrVal = cAmt;
                    }

                    if (cAmt.Length < 15)
                    {
                        cAmt = cAmt.PadRight(15, Convert.ToChar(" "));
                    }
                    else if (!(cAmt.Length < 15))
                    {
                        cAmt = cAmt.Substring(0, 15);
                    }
                    val = cAmt;

                }
            }
            val = cAmt;


            return val;
        }
        /// <summary>
        /// Writes the existing-employee MOA record. An empty value is dropped, and "0" or "0.00" is
        /// dropped except for AV2 and AVC, which are written with the zero, for example "MOA
        /// AVC0.00".
        /// </summary>
        protected void WriteMOA3()
        {
            string writeLine = "";
		    string cVal="";
		    writeLine="MOA  ";
		    writeLine=writeLine + MonetaryQualifier;
		    cVal=GetAmount3();
		    cVal=cVal.TrimEnd();
            if (cVal == "" || ((cVal == "0" || cVal == "0.00") && MonetaryQualifier != "AV2" && MonetaryQualifier != "AVC"))
            {
                return;
            }
            writeLine = writeLine + cVal;
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        protected void processMOA3(string processcode)
        {
            MonetaryQualifier = processcode;
            WriteMOA3();
        }
        /// <summary>
        /// Same qualifier lists and order as doMOA2, but the amounts come from GetAmount3 through
        /// WriteMOA3.
        /// </summary>
        protected void doMOA3()
        {
            if ((CPF_TYPE == "MSO") || (CPF_TYPE == "VOL"))
            {
                processMOA3("AV2");
                processMOA3("AVC");
                processMOA3("AVD");
            }
            else
            {
                processMOA3("AV2");
                processMOA3("AV6");
                processMOA3("AVB");
                processMOA3("AVC");
                processMOA3("AVD");
                processMOA3("AVF");
                processMOA3("AVH");
            }
        }
        #endregion
        /// <summary>
        /// Same employee NAD layout as doNAD2, with "NAD  PE " written as one literal.
        /// </summary>
        protected void doNAD3()
        {
            string writeLine = "NAD  PE ";
            writeLine = writeLine + getEmployeeRef(9, FundAcNo);
            writeLine = writeLine.PadRight(49, ' ');
            writeLine = writeLine + GetEmployeeName(22, EmpName);
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        /// <summary>
        /// Same rule as doDTM2, but a short date is padded on the right with "~" instead of the
        /// left.
        /// </summary>
        protected void doDTM3()
        {
            string writeLine = "DTM  ";
            writeLine = writeLine + "337";
            writeLine = writeLine + getTerminationDate().PadRight(8, Convert.ToChar("~"));
            writeLine = writeLine.PadRight(255, ' ');
            if (terminationdate.ToString() != "" && (EmpStatus == "L" || EmpStatus == "Z"))
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit = ctInit + 1;
                FileWriterProcess += writeLine;
            }
        }
        /// <summary>
        /// In the existing-employee block the MOA records come before the NAD record, which is the
        /// reverse of GenNewEmployee.
        /// </summary>
        protected void genlineexistemployee()
        {
            doMOA3();
            doNAD3();
            doDTM3();
        }
        /// <summary>
        /// Formats totAmtPaid with two decimals, then pads or cuts it to 15 characters. Example:
        /// 1420.40 becomes "1420.40" followed by eight spaces.
        /// </summary>
        protected string GetTotalAmountPaid()
        {
            string val = "";
            string cTotAmountPaid = "";
            cTotAmountPaid = string.Format("{0:0.00}", totAmtPaid);
            if (cTotAmountPaid.Length < 15)
            {
                cTotAmountPaid = cTotAmountPaid.PadRight(15, Convert.ToChar(" "));
            }
            else
                cTotAmountPaid = cTotAmountPaid.Substring(0, 15);
            val = cTotAmountPaid;
            return val;
        }
        /// <summary>
        /// "CNT  128" record carrying totAmtPaid. Only the header amounts from GetAmount feed that
        /// sum, so the employee records do not change it.
        /// </summary>
        protected void genTotalContribution()
        {
            string writeLine = "CNT  ";
            writeLine = writeLine + "128";
            writeLine = writeLine + GetTotalAmountPaid();
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        /// <summary>
        /// Closing "RES  ZZ" record, written after the new-employee blocks.
        /// </summary>
        protected void GenSecurityResult()
        {
            string writeLine = "RES  ";
            writeLine = writeLine + "ZZ";
            writeLine = writeLine.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess += writeLine;
        }
        /// <summary>
        /// Main entry with progress reporting. It prepares the state and work tables, writes the
        /// header, and walks the employee rows twice (existing, then new), with the total record
        /// between the two passes and the closing record last. It then issues drops for the
        /// dbo-named work tables and closes dbconn. It returns the file text; iTrxCount gets the
        /// employee row count and lstProcess the stopwatch log.
        /// </summary>
        public string ProcessFile(DbConnect dbconn, string acctype, string accno, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, string WebNumFWLLateValue, string WebNumCPFLateValue, string WebNumAdviseCodeValue, string WebNumChestFactorValue, string ddlDateID, bool isFWLExclude, string sortbyitem, EO.Web.ProgressBar pbImport, ProgressTaskEventArgs eTask, ref List<string> lstProcess, ref int iTrxCount)
        {
            // Per-run state is reset so that a reused instance does not carry the previous run's
            // text or separator into this file.
            FileWriterProcess = "";
            ctInit = 0;
            rptToken=new DbToken();
		    rptToken=csReportFlex.GetDataConnToken();
            System.Web.HttpContext.Current.Session["CPF_DbConn"] = dbconn;
            sacctype=acctype;
            // Example: "ABC [X1]" loses "]" to become "ABC [X1", which splits on "[" into "ABC "
            // and "X1", trimmed to saccno "ABC" and sComCode "X1". Without "[" the whole input is
            // the account number and the company code is empty.
            saccno = accno.Contains("[") ? accno.Replace("]", "").Split('[')[0].Trim() : accno;
            sComCode = accno.Contains("[") ? accno.Replace("]", "").Split('[')[1].Trim() : string.Empty;
            sWebNumAddFWLValue=WebNumAddFWLValue;
            sWebNumCommFactorValue=WebNumCommFactorValue;
            sWebNumInterestFWLValue=WebNumInterestFWLValue;
            sWebNumInterestCPFContValue=WebNumInterestCPFContValue;
            sWebNumFWLLateValue=WebNumFWLLateValue;
            sWebNumCPFLateValue=WebNumCPFLateValue;
            sWebNumAdviseCodeValue=WebNumAdviseCodeValue;
            sWebNumChestFactorValue=WebNumChestFactorValue;
            isExcludeFWL=isFWLExclude;
            sddlDateID=ddlDateID;
            // Read before CreateTempTable, which takes its first six characters for every
            // statement.
            logonperiod=(string)System.Web.HttpContext.Current.Session["period_selection"];

            // The work tables must exist before the employee query and GenLineSummary's period
            // totals run against them.
            CreateTempTable();
            string sqlEmpTrx=GetSQLQueryEmp();
            GetIsNewFileType();
             CPF_TYPE="";
            // These conversions throw on non-numeric input before any record is written, although
            // CreateTempTable has already rebuilt the work tables by then.
            CPFLateInterest=Convert.ToDecimal(sWebNumCPFLateValue);
            FWLLateInterest=Convert.ToDecimal(sWebNumFWLLateValue);
            nAFWL=Convert.ToDecimal(sWebNumAddFWLValue);
            totAmtPaid=0;
            NAV1=0;
		    NAV2=0;

            nFactor=Convert.ToDecimal(sWebNumChestFactorValue);
            cDateIdentifier=sddlDateID;
            // The header is written first. Its amounts come from period totals, so the employee
            // loops do not change it.
            GenLineSummary();
            string profile=EPayrollSession.sProfileID.ToUpper();
            string sqlQuery="";
            if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery)) sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery; else sqlQuery = " ";
		    profile=EPayrollSession.sProfileID.ToUpper();
		    sqlQuery="";
		    // $QueryString$ is filled with XQuery, a line break and UserQuery. Both parts must be
		    // empty or begin with a connective, because they follow "EMPLOYEE.EMP_NO <> ''".
		    sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sqlQuery = sqlQuery + "\r\n" + EMSGlobal.UserQuery();
		    if(sqlQuery==null){sqlQuery="";}
		    sqlEmpTrx=GetSQLQueryEmp();
		    sqlEmpTrx=sqlEmpTrx.Replace("$PROFCODE$",profile);
		    sqlEmpTrx=sqlEmpTrx.Replace("$TVALUE$",saccno);
		    sqlEmpTrx=sqlEmpTrx.Replace("$TTYPE$",sacctype);
		    sqlEmpTrx=sqlEmpTrx.Replace("$QueryString$",sqlQuery);
		    // The account is quoted and escaped, while $LOGON_PERIOD$ receives the raw period
		    // text.
		    sqlEmpTrx=sqlEmpTrx.Replace("$ACCNO$","'"+SqlText(saccno)+"'");
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);

		    dtEmpTrxMain=new DataTable();
            dtEmpTrxMain=csReportFlex.FillDataSetForReport(rptToken,sqlEmpTrx,"EMPMAINTRX");
            //Count number of records in the DataTable for the progress bar
            pbImport.Value = 0;
            pbImport.Minimum = 0;
            pbImport.Maximum = dtEmpTrxMain.Rows.Count;
            iTrxCount = dtEmpTrxMain.Rows.Count;

            int iProcessingRows = dtEmpTrxMain.Rows.Count;
            // Forced to 1 so that the percentage division below cannot divide by zero when the
            // query returns no rows.
            if (iProcessingRows == 0) iProcessingRows = 1;
            int ctr = 0;
            int iPercent = 0;


            StopWatches stOut = new StopWatches();
            PayrollRunAdapter adapterPY = new PayrollRunAdapter();
            adapterPY.OpenDB();
            string sEmpNo = string.Empty;

		    foreach(DataRow dr in dtEmpTrxMain.Rows)
		    {

                ctr = ctr + 1;
                // Integer division: the 3rd of 7 rows gives 300 / 7 = 42 percent.
                iPercent = Convert.ToInt32((ctr * 100) / iProcessingRows);
                eTask.UpdateProgress(iPercent, "Process "+ ctr.ToString()+" of "+iProcessingRows.ToString());
                // sEmpNo is trimmed and upper-cased for FindEmployeeStatus. EmpNo below keeps the
                // row's case and is trimmed at the end only.
                sEmpNo = dr["EMPCODE"] != null && !string.IsNullOrEmpty(dr["EMPCODE"].ToString()) ? dr["EMPCODE"].ToString().Trim().ToUpper() : "";
                // The status comes from PayrollRunAdapter for each employee, not from the query's
                // EMP_Status column. adapterPY is opened before the loop and closed after it.
                EmpStatus = adapterPY.FindEmployeeStatus(false, logonperiod, logoncycle, sEmpNo);


                // A blank value or "01/01/1900" becomes the fixed fallback date. The text
                // comparison depends on how the current culture formats the DataRow value.
                string cCheckDate=dr["TERMINATION_DATE"].ToString().TrimEnd();
                if(cCheckDate!="" && cCheckDate!="01/01/1900"){
                    terminationdate=Convert.ToDateTime(dr["TERMINATION_DATE"]);
	            }
	            else
	            {
		            terminationdate=Convert.ToDateTime("01/01/3500");
	            }
                cCheckDate = dr["LAST_PAYMENT_DATE"].ToString().TrimEnd();
		        if(cCheckDate!="" && cCheckDate!="01/01/1900"){
		            lastpaymentdate=Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
	            }
	            else
	            {
		            lastpaymentdate=Convert.ToDateTime("01/01/3500");
	            }
                // These fields are what the writer methods read, since they take no employee
                // arguments.
                FundAcNo = dr["FUND_AC_NO"].ToString().TrimEnd();
                EmpName = dr["EMP_NAME"].ToString().TrimEnd();
                EmpNo = dr["EMP_NO"].ToString().TrimEnd();

                // One stopwatch snapshot per employee. getResult returns the snapshots as
                // lstProcess at the end.
                stOut.Snap("Write detail : " + EmpNo);
			    profile=EPayrollSession.sProfileID.ToUpper();
			    sqlQuery="";
                if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery))
			    {
                    sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
			    }
			    else
			    {
				    sqlQuery=" ";
			    }
                // Per-employee totals. EmpNo is escaped and quoted because GetSQLQueryTotalEmp
                // inserts it without quotes, and that statement has no placeholders, so the
                // Replace calls leave it unchanged.
                sqlEmpTrx = GetSQLQueryTotalEmp("'" + SqlText(EmpNo) + "'");
                sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
                sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
                sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
                sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sqlQuery);
                sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);
                DataTable dtEmpTotal = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx, "TableTotalLines");

			    foreach(DataRow dr1 in dtEmpTotal.Rows)
			    {

				    // The column is aliased totVolCPF. Looking it up as "totVOLCPF" works because
				    // DataTable column lookup falls back to a case-insensitive match.
				    totVolCPF=Convert.ToDecimal(dr1["totVOLCPF"]);
                    // The query yields one row. The Amt* fields are stored as absolute values,
                    // while totCPF and totVolCPF keep their sign for the non-zero test below.
                    totCPF=Convert.ToDecimal(dr1["totCPF"]);
                    AmtCDAC = Math.Abs(Convert.ToDecimal(dr1["totCDAC"]));
                    AmtCOMC=Math.Abs(Convert.ToDecimal(dr1["totCOMC"]));
                    AmtMOSQ=Math.Abs(Convert.ToDecimal(dr1["totMOSQ"]));
                    AmtSINDA=Math.Abs(Convert.ToDecimal(dr1["totSINDA"]));
                    AmtEUCF = Math.Abs(Convert.ToDecimal(dr1["totEUCF"]));
                    AmtCPFAWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFAWWAGE"]));
                    AmtCPFOWWAGE=Math.Abs(Convert.ToDecimal(dr1["totCPFOWWAGE"]));
			    }
			    // CPF_TYPE was set to empty above, so every row goes on to the status checks.
			    if(CPF_TYPE=="VOL"){
				    continue;
				    //'Code hardcode no volunteer contribution
			    }
			    else if(CPF_TYPE!="VOL")
			    {


                    // Existing-employee rule: statuses E, L, Z and S qualify whenever a fund
                    // account is present. N and O are left for the second pass, and any other
                    // status needs a non-zero totCPF.
                    if (EmpStatus == "E" || EmpStatus == "L" || EmpStatus == "Z" || EmpStatus == "S")
                    {
                        if (!string.IsNullOrEmpty(FundAcNo)) genlineexistemployee();
                    }
                    else
                    {
                        if (EmpStatus == "O" || EmpStatus == "N")
                        {
							continue;//'Code area focus New employee fund act with & volcpf>0
                        }
                        if (totCPF != 0)
                        {
                            if (!string.IsNullOrEmpty(FundAcNo)) genlineexistemployee();
                        }
                    }
			    }
            }
            // Closed here and opened again for the second pass.
            adapterPY.CloseDB();

            // The total record sits between the passes, so it follows the existing-employee blocks
            // and comes before the new-employee blocks.
            genTotalContribution();
            profile=EPayrollSession.sProfileID.ToUpper();
		    sqlQuery="";
            if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery))
            {
                sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            else
            {
                sqlQuery = " ";
            }
            // Period totals overwrite totCPF and totVolCPF. The second pass reloads them only for
            // N and O employees, so for other statuses the zero test uses the value left from
            // before.
            sqlEmpTrx = GetSQLQueryTotal();
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
            sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
            sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
            sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sqlQuery);
            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);

		    DataTable dtTotal=new DataTable();
            dtTotal = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx,"TableTotalLines");

		    foreach(DataRow dr in dtTotal.Rows)
		    {
                totVolCPF = Convert.ToDecimal(dr["totVOLCPF"]);
                totCPF = Convert.ToDecimal(dr["totCPF"]);
            }

            //Count number of records in the DataTable for the progress bar
            pbImport.Value = 0;
            pbImport.Minimum = 0;
            pbImport.Maximum = dtEmpTrxMain.Rows.Count;

            iProcessingRows = dtEmpTrxMain.Rows.Count;
            if (iProcessingRows == 0) iProcessingRows = 1;
            ctr = 0;
            iPercent = 0;

            adapterPY.OpenDB();
		    foreach(DataRow dr in dtEmpTrxMain.Rows)
		    {
                sEmpNo = dr["EMPCODE"] != null && !string.IsNullOrEmpty(dr["EMPCODE"].ToString()) ? dr["EMPCODE"].ToString().Trim().ToUpper() : "";
                EmpStatus = adapterPY.FindEmployeeStatus(false, logonperiod, logoncycle, sEmpNo);
			    FundAcNo=dr["FUND_AC_NO"].ToString().TrimEnd();
			    EmpName=dr["EMP_NAME"].ToString().TrimEnd();
			    EmpNo=dr["EMP_NO"].ToString().TrimEnd();
                ctr = ctr + 1;
                iPercent = Convert.ToInt32((ctr * 100) / iProcessingRows);
                eTask.UpdateProgress(iPercent, "Process " + ctr.ToString() + " of " + iProcessingRows.ToString());
                stOut.Snap("Write Footer detail : " + EmpNo);

			    string ctermdateCheck=dr["TERMINATION_DATE"].ToString().TrimEnd();
			    string clastpaydateCheck=dr["LAST_PAYMENT_DATE"].ToString().TrimEnd();

			    if(ctermdateCheck!="" && ctermdateCheck!="01/01/1900")
			    {
				    terminationdate=Convert.ToDateTime(dr["TERMINATION_DATE"]);
			    }
			    else
			    {
				    terminationdate=Convert.ToDateTime("01/01/3500");
			    }
			    if(clastpaydateCheck!="" && clastpaydateCheck!="01/01/1900")
			    {
				    lastpaymentdate=Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
			    }
			    else
			    {
				    lastpaymentdate=Convert.ToDateTime("01/01/3500");
			    }


			    profile=EPayrollSession.sProfileID.ToUpper();
			    sqlQuery="";
                if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery))
			    {
                    sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
			    }
			    else
			    {
				    sqlQuery=" ";
			    }
                sqlEmpTrx = GetSQLQueryTotalEmp("'" + SqlText(EmpNo) + "'");
                sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
                sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
                sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
                sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sqlQuery);
                sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);

                // Only N and O employees need fresh totals for the new-employee block. Here every
                // total is stored as an absolute value, totCPF included.
                if (EmpStatus == "N" || EmpStatus == "O")
                {
                    DataTable dtNewEmpTotal = csReportFlex.FillDataSetForReport(rptToken, sqlEmpTrx, "TableTotalLines");

                    foreach (DataRow dr1 in dtNewEmpTotal.Rows)
                    {

                        totVolCPF = Math.Abs(Convert.ToDecimal(dr1["totVOLCPF"]));
                        totCPF = Math.Abs(Convert.ToDecimal(dr1["totCPF"]));
                        AmtCDAC = Math.Abs(Convert.ToDecimal(dr1["totCDAC"]));
                        AmtCOMC = Math.Abs(Convert.ToDecimal(dr1["totCOMC"]));
                        AmtMOSQ = Math.Abs(Convert.ToDecimal(dr1["totMOSQ"]));
                        AmtSINDA = Math.Abs(Convert.ToDecimal(dr1["totSINDA"]));
                        AmtEUCF = Math.Abs(Convert.ToDecimal(dr1["totEUCF"]));
                        AmtCPFAWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFAWWAGE"]));
                        AmtCPFOWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFOWWAGE"]));
                    }
                }
                // A zero CPF total skips the employee; otherwise only N or O employees with a fund
                // account get a block.
                if (CPF_TYPE != "VOL")
                {
                    if (totCPF == 0)
                    {
                        continue;//'Code area focus New employee fund act with & volcpf>0
                    }
                    else
                    {
                        if (EmpStatus == "N" || EmpStatus == "O")
                        {
                            if (!string.IsNullOrEmpty(FundAcNo)) GenNewEmployee();
                        }
                    }
                }
            }
            adapterPY.CloseDB();
		    // The closing record follows the new-employee blocks.
		    GenSecurityResult();


            lstProcess = stOut.getResult();

            string luser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // Each drop is guarded by OBJECT_ID on the dbo-qualified name, so a missing table is
            // not an error.
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.eSolutionemp_PHTRX_LINE_" + luser + "', 'U') IS NOT NULL DROP TABLE dbo.eSolutionemp_PHTRX_LINE_" + luser);
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.eSolutionemp_Emp_Status_LINE_" + luser + "', 'U') IS NOT NULL DROP TABLE dbo.eSolutionemp_Emp_Status_LINE_" + luser);
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.eSolutionemp_YTDEMPL_LINE_" + luser + "', 'U') IS NOT NULL DROP TABLE dbo.eSolutionemp_YTDEMPL_LINE_" + luser);
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.eSolutionemp_PHTRX_Q_" + luser + "', 'U') IS NOT NULL DROP TABLE dbo.eSolutionemp_PHTRX_Q_" + luser);
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.eSolutionempEmpStatus_Q_" + luser + "', 'U') IS NOT NULL DROP TABLE dbo.eSolutionempEmpStatus_Q_" + luser);
            csReportFlex.UpdateQuery2(rptToken, "IF OBJECT_ID('dbo.eSolutionemp_YTDEMPL_Q_" + luser + "', 'U') IS NOT NULL DROP TABLE dbo.eSolutionemp_YTDEMPL_Q_" + luser);

            // Closes the connection the caller passed in, which was also stored in
            // Session["CPF_DbConn"] at entry.
            dbconn.CloseConnection();
            return FileWriterProcess;
        }

        /// <summary>
        /// Same two-pass build without a progress bar. accno is used whole, with no bracket split,
        /// so sComCode keeps its earlier value. Session["ProcessTask"] receives the row count, or
        /// null when there are no rows. Employee blocks are written without the fund-account check,
        /// and no work tables are dropped or connection closed here.
        /// </summary>
        public string ProcessFile(string acctype, string accno, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, string WebNumFWLLateValue, string WebNumCPFLateValue, string WebNumAdviseCodeValue, string WebNumChestFactorValue, string ddlDateID, bool isFWLExclude, string sortbyitem, ref List<string> lstProcess)
        {
            FileWriterProcess = "";
            ctInit = 0;
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();
            sacctype = acctype;
            saccno = accno;
            sWebNumAddFWLValue = WebNumAddFWLValue;
            sWebNumCommFactorValue = WebNumCommFactorValue;
            sWebNumInterestFWLValue = WebNumInterestFWLValue;
            sWebNumInterestCPFContValue = WebNumInterestCPFContValue;
            sWebNumFWLLateValue = WebNumFWLLateValue;
            sWebNumCPFLateValue = WebNumCPFLateValue;
            sWebNumAdviseCodeValue = WebNumAdviseCodeValue;
            sWebNumChestFactorValue = WebNumChestFactorValue;
            isExcludeFWL = isFWLExclude;
            sddlDateID = ddlDateID;
            logonperiod = (string)System.Web.HttpContext.Current.Session["period_selection"];

            CreateTempTable();
            string sqlEmpTrx = GetSQLQueryEmp();
            GetIsNewFileType();
            CPF_TYPE = "";
            CPFLateInterest = Convert.ToDecimal(sWebNumCPFLateValue);
            FWLLateInterest = Convert.ToDecimal(sWebNumFWLLateValue);
            nAFWL = Convert.ToDecimal(sWebNumAddFWLValue);
            totAmtPaid = 0;
            NAV1 = 0;
            NAV2 = 0;

            nFactor = Convert.ToDecimal(sWebNumChestFactorValue);
            cDateIdentifier = sddlDateID;
            GenLineSummary();
            string profile = EPayrollSession.sProfileID.ToUpper();
            string sqlQuery = "";
            if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery)) sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery; else sqlQuery = " ";
            sqlEmpTrx = GetSQLQueryEmp();
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
            sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
            sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
            sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sqlQuery);
            sqlEmpTrx = sqlEmpTrx.Replace("$ACCNO$", "'" + SqlText(saccno) + "'");
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);

            dtEmpTrxMain = new DataTable();
            dtEmpTrxMain = csReportFlex.FillDataSetForReport(dbToken, sqlEmpTrx, "EMPMAINTRX");
            //Count number of records in the DataTable for the progress bar

            int iProcessingRows = dtEmpTrxMain.Rows.Count;
            // Null when the query returns nothing, otherwise the count as text; it is stored
            // before the count is forced to 1.
            System.Web.HttpContext.Current.Session["ProcessTask"] = iProcessingRows == 0 ? null : iProcessingRows.ToString();
            if (iProcessingRows == 0) iProcessingRows = 1;
            int ctr = 0;
            int iPercent = 0;

            StopWatches stOut = new StopWatches();
            PayrollRunAdapter adapterPY = new PayrollRunAdapter();
            adapterPY.OpenDB();
            string sEmpNo = string.Empty;

            foreach (DataRow dr in dtEmpTrxMain.Rows)
            {

                ctr = ctr + 1;
                iPercent = Convert.ToInt32((ctr * 100) / iProcessingRows);
                sEmpNo = dr["EMPCODE"] != null && !string.IsNullOrEmpty(dr["EMPCODE"].ToString()) ? dr["EMPCODE"].ToString().Trim().ToUpper() : "";
                EmpStatus = adapterPY.FindEmployeeStatus(false, logonperiod, logoncycle, sEmpNo);


                string cCheckDate = dr["TERMINATION_DATE"].ToString().TrimEnd();
                if (cCheckDate != "" && cCheckDate != "01/01/1900")
                {
                    terminationdate = Convert.ToDateTime(dr["TERMINATION_DATE"]);
                }
                else
                {
                    terminationdate = Convert.ToDateTime("01/01/3500");
                }
                cCheckDate = dr["LAST_PAYMENT_DATE"].ToString().TrimEnd();
                if (cCheckDate != "" && cCheckDate != "01/01/1900")
                {
                    lastpaymentdate = Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
                }
                else
                {
                    lastpaymentdate = Convert.ToDateTime("01/01/3500");
                }
                FundAcNo = dr["FUND_AC_NO"].ToString().TrimEnd();
                EmpName = dr["EMP_NAME"].ToString().TrimEnd();
                EmpNo = dr["EMP_NO"].ToString().TrimEnd();

                stOut.Snap("Write detail : " + EmpNo);
                profile = EPayrollSession.sProfileID.ToUpper();
                sqlQuery = "";
                if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery))
                {
                    sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                }
                else
                {
                    sqlQuery = " ";
                }
                sqlEmpTrx = GetSQLQueryTotalEmp("'" + SqlText(EmpNo) + "'");
                sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
                sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
                sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
                sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sqlQuery);
                sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);
                DataTable dtEmpTotal = csReportFlex.FillDataSetForReport(dbToken, sqlEmpTrx, "TableTotalLines");

                foreach (DataRow dr1 in dtEmpTotal.Rows)
                {

                    totVolCPF = Convert.ToDecimal(dr1["totVOLCPF"]);
                    totCPF = Convert.ToDecimal(dr1["totCPF"]);
                    AmtCDAC = Math.Abs(Convert.ToDecimal(dr1["totCDAC"]));
                    AmtCOMC = Math.Abs(Convert.ToDecimal(dr1["totCOMC"]));
                    AmtMOSQ = Math.Abs(Convert.ToDecimal(dr1["totMOSQ"]));
                    AmtSINDA = Math.Abs(Convert.ToDecimal(dr1["totSINDA"]));
                    AmtEUCF = Math.Abs(Convert.ToDecimal(dr1["totEUCF"]));
                    AmtCPFAWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFAWWAGE"]));
                    AmtCPFOWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFOWWAGE"]));
                }
                if (CPF_TYPE == "VOL")
                {
                    continue;
                    //'Code hardcode no volunteer contribution
                }
                else if (CPF_TYPE != "VOL")
                {


                    if (EmpStatus == "E" || EmpStatus == "L" || EmpStatus == "Z" || EmpStatus == "S")
                    {
                        // There is no FundAcNo check here, so a blank fund account still produces
                        // an existing-employee block.
                        genlineexistemployee();
                    }
                    else
                    {
                        if (EmpStatus == "O" || EmpStatus == "N")
                        {
                            continue;//'Code area focus New employee fund act with & volcpf>0
                        }
                        if (totCPF != 0)
                        {
                            genlineexistemployee();
                        }
                    }
                }
            }
            adapterPY.CloseDB();

            genTotalContribution();
            profile = EPayrollSession.sProfileID.ToUpper();
            sqlQuery = "";
            if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery))
            {
                sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            else
            {
                sqlQuery = " ";
            }
            sqlEmpTrx = GetSQLQueryTotal();
            sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
            sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
            sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
            sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sqlQuery);
            sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);

            DataTable dtTotal = new DataTable();
            dtTotal = csReportFlex.FillDataSetForReport(dbToken, sqlEmpTrx, "TableTotalLines");

            foreach (DataRow dr in dtTotal.Rows)
            {
                totVolCPF = Convert.ToDecimal(dr["totVOLCPF"]);
                totCPF = Convert.ToDecimal(dr["totCPF"]);
            }

            //Count number of records in the DataTable for the progress bar

            iProcessingRows = dtEmpTrxMain.Rows.Count;
            if (iProcessingRows == 0) iProcessingRows = 1;
            ctr = 0;
            iPercent = 0;

            adapterPY.OpenDB();
            foreach (DataRow dr in dtEmpTrxMain.Rows)
            {
                sEmpNo = dr["EMPCODE"] != null && !string.IsNullOrEmpty(dr["EMPCODE"].ToString()) ? dr["EMPCODE"].ToString().Trim().ToUpper() : "";
                EmpStatus = adapterPY.FindEmployeeStatus(false, logonperiod, logoncycle, sEmpNo);
                FundAcNo = dr["FUND_AC_NO"].ToString().TrimEnd();
                EmpName = dr["EMP_NAME"].ToString().TrimEnd();
                EmpNo = dr["EMP_NO"].ToString().TrimEnd();
                ctr = ctr + 1;
                iPercent = Convert.ToInt32((ctr * 100) / iProcessingRows);
                stOut.Snap("Write Footer detail : " + EmpNo);

                string ctermdateCheck = dr["TERMINATION_DATE"].ToString().TrimEnd();
                string clastpaydateCheck = dr["LAST_PAYMENT_DATE"].ToString().TrimEnd();

                if (ctermdateCheck != "" && ctermdateCheck != "01/01/1900")
                {
                    terminationdate = Convert.ToDateTime(dr["TERMINATION_DATE"]);
                }
                else
                {
                    terminationdate = Convert.ToDateTime("01/01/3500");
                }
                if (clastpaydateCheck != "" && clastpaydateCheck != "01/01/1900")
                {
                    lastpaymentdate = Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
                }
                else
                {
                    lastpaymentdate = Convert.ToDateTime("01/01/3500");
                }


                profile = EPayrollSession.sProfileID.ToUpper();
                // sqlQuery already holds text from before the loop, so this reads XQuery from the
                // session token. The totals statement has no $QueryString$ for it to fill.
                sqlQuery = sqlQuery == null ? " " : ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                sqlEmpTrx = GetSQLQueryTotalEmp("'" + SqlText(EmpNo) + "'");
                sqlEmpTrx = sqlEmpTrx.Replace("$PROFCODE$", profile);
                sqlEmpTrx = sqlEmpTrx.Replace("$TVALUE$", saccno);
                sqlEmpTrx = sqlEmpTrx.Replace("$TTYPE$", sacctype);
                sqlEmpTrx = sqlEmpTrx.Replace("$QueryString$", sqlQuery);
                sqlEmpTrx = sqlEmpTrx.Replace("$LOGON_PERIOD$", logonperiod);

                if (EmpStatus == "N" || EmpStatus == "O")
                {
                    DataTable dtNewEmpTotal = csReportFlex.FillDataSetForReport(dbToken, sqlEmpTrx, "TableTotalLines");

                    foreach (DataRow dr1 in dtNewEmpTotal.Rows)
                    {

                        totVolCPF = Math.Abs(Convert.ToDecimal(dr1["totVOLCPF"]));
                        totCPF = Math.Abs(Convert.ToDecimal(dr1["totCPF"]));
                        AmtCDAC = Math.Abs(Convert.ToDecimal(dr1["totCDAC"]));
                        AmtCOMC = Math.Abs(Convert.ToDecimal(dr1["totCOMC"]));
                        AmtMOSQ = Math.Abs(Convert.ToDecimal(dr1["totMOSQ"]));
                        AmtSINDA = Math.Abs(Convert.ToDecimal(dr1["totSINDA"]));
                        AmtEUCF = Math.Abs(Convert.ToDecimal(dr1["totEUCF"]));
                        AmtCPFAWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFAWWAGE"]));
                        AmtCPFOWWAGE = Math.Abs(Convert.ToDecimal(dr1["totCPFOWWAGE"]));
                    }
                }
                if (CPF_TYPE != "VOL")
                {
                    if (totCPF == 0)
                    {
                        continue;//'Code area focus New employee fund act with & volcpf>0
                    }
                    else
                    {
                        if (EmpStatus == "N" || EmpStatus == "O")
                        {
                            // Written for N and O employees with non-zero CPF, again without the
                            // fund-account check.
                            GenNewEmployee();
                        }
                    }
                }
            }
            adapterPY.CloseDB();
            GenSecurityResult();

            lstProcess = stOut.getResult();

            return FileWriterProcess;
        }

        /// <summary>
        /// Rebuilds the employee list. When the header CPF figure NAV1 differs from the
        /// per-employee sum NAV2, it loads YTDEMPL rows and checks EMPLOYEECPF plus EMPLOYERCPF
        /// against each employee's TOTAL_CPF. It relies on saccno, NAV1 and NAV2 left by an earlier
        /// ProcessFile run on the same instance.
        /// </summary>
        public void ValidateCPF()
        {
            logonperiod = (string)System.Web.HttpContext.Current.Session["period_selection"];
            string profile = EPayrollSession.sProfileID.ToUpper();
            string sqlQuery = "";
            sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery)) sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery; else sqlQuery = " ";
            profile = EPayrollSession.sProfileID.ToUpper();
            sqlQuery = "";
            sqlQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (sqlQuery == null) { sqlQuery = ""; }
            string sqlMainEmp = GetSQLQueryEmp();
            sqlMainEmp = sqlMainEmp.Replace("$PROFCODE$", profile);
            sqlMainEmp = sqlMainEmp.Replace("$TVALUE$", saccno);
            sqlMainEmp = sqlMainEmp.Replace("$TTYPE$", sacctype);
            sqlMainEmp = sqlMainEmp.Replace("$QueryString$", sqlQuery);
            sqlMainEmp = sqlMainEmp.Replace("$ACCNO$", "'" + SqlText(saccno) + "'");
            sqlMainEmp = sqlMainEmp.Replace("$PROFCODE$", profile);
            sqlMainEmp = sqlMainEmp.Replace("$LOGON_PERIOD$", logonperiod);
            DbToken rptConnToken = new DbToken();
            rptConnToken = csReportFlex.GetDataConnToken();

            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(rptConnToken, sqlMainEmp, "EMPMAINTRX");
            string strEmpCode = "";
            DataTable dtYTDEMPL = new DataTable();
            string sqlYTDEMPL = "Select top 1 * from YTDEMPL where EMP_CODE='" + SqlText(EmpNo) + "' and Period='" + logonperiod + "' ";
            // NAV1 is the header whole-number CPF total and NAV2 the sum of the per-employee AV2
            // amounts, so equal values skip the detail pass.
            if (NAV2 != NAV1)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    EmpNo = dr["EMPCODE"].ToString().TrimEnd();
                    dtYTDEMPL = csReportFlex.FillDataSetForReport(rptConnToken, sqlYTDEMPL, "TblYTDEMPL");
                    foreach (DataRow drl in dtYTDEMPL.Rows)
                    {
                        strEmpCode = drl["EMP_CODE"].ToString().TrimEnd();
                        if (strEmpCode.TrimEnd() != EmpNo.TrimEnd())
                        {
                            continue;
                        }
                        else
                        {
                            if (Math.Abs(Convert.ToDecimal(drl["EMPLOYEECPF"]) + Convert.ToDecimal(drl["EMPLOYERCPF"])) != Convert.ToDecimal(dr["TOTAL_CPF"]))
                            {
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal ("a'b"
        /// becomes "a''b"); a null value passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
