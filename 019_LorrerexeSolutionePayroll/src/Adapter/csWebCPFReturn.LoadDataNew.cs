/*
 * Builds the dataset for a CPF return report covering one payroll period and one statutory
 * account. LoadDataCPFReturnNew reads the period, the user token and the employee filter from the
 * web session. It copies that period's transactions, year-to-date rows and employee-status rows
 * into # temp tables on the connection. It then rewrites a set of SQL templates so that their
 * placeholders and table names point at those copies and at the chosen account. Each finished
 * query is loaded into the DataSet held by the DbConnect under a fixed table name, and that
 * DataSet is returned. QuoteSqlValue and NumberSqlValue clean the caller's text before any of it
 * is spliced into SQL.
 */
using Lorrerex.DbUtil;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Lorrerex.eSolution.ePayroll;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebCPFReturn
    {
        
        /// <summary>
        /// Callers must have period_selection and EPayrollToken in the session. The DbConnect must
        /// keep one database session across every call, because the # tables it creates are read by
        /// later statements. The amount arguments may be raw text, since they are normalised first.
        /// The result is dbConn.dbDataSet holding thirteen named tables: three employee lists split
        /// by status, five single-paycode lists, an employee count with a CPF total, one totals
        /// row, one title row, the default company name and one user row.
        /// </summary>
        public DataSet LoadDataCPFReturnNew(ref DbConnect dbConn, ReportType reportType,
                                                    string sAccNo, string sAccType, 
                                                    string WebNumInterestCPF, string WebNumInterestFWL,
                                                    string WebNumAddFWL, string DDLAccountNo,
                                                    string ddlAccountType, bool ischkExcludeFWL, string CPFTYPE)
        {
            string sLPer = "20091201";
            // One adapter instance runs every statement and every fill below against the same
            // dbConn, so all the # copies it creates are visible to the later queries.
            ReportFlexAdapter o3CustomAdapter = new ReportFlexAdapter();

            // saccno and sacctype are fields of the partial class that keep the raw account number
            // and type. They feed the title query near the end, where they are quote-doubled at
            // that point instead of here.
            saccno = sAccNo;
            sacctype = sAccType;

            // Each amount becomes invariant-culture decimal text or "0", so it can be placed in
            // SQL as a bare numeric literal. For example "1,250.50" becomes "1250.50", while "",
            // null or "abc" become "0". These three values are reused unquoted in every template
            // as InterestCPF, InterestFWL and AddFWL, and AddFWL is also added to the FWL sums.
            WebNumInterestCPF = NumberSqlValue(WebNumInterestCPF);
            WebNumInterestFWL = NumberSqlValue(WebNumInterestFWL);
            WebNumAddFWL = NumberSqlValue(WebNumAddFWL);
            // Account number and type end up inside single-quoted literals such as
            // TRANSVALUE='$TVALUE$' and in REFNO, so embedded quotes are doubled once here. For
            // example A'1 becomes A''1, which SQL reads back as A'1. Because the doubling already
            // happened, these two variables must not be passed through QuoteSqlValue again.
            DDLAccountNo = QuoteSqlValue(DDLAccountNo);
            ddlAccountType = QuoteSqlValue(ddlAccountType);

            // The session's period_selection supplies the first six characters that every query
            // uses as the period key. Appending "01" gives the eight-character string that the
            // totals and title queries cast to DateTime. Every Substring(0, 6) below needs at
            // least six characters here. A missing session value leaves just "01", and those calls
            // then throw ArgumentOutOfRangeException.
            sLPer = (string)HttpContext.Current.Session["period_selection"] + "01";

            // The employee filter XQuery, the user id and the country all come from the token
            // stored in session. If the token is missing, cUser is null and the SUserId access
            // throws. cCCID, upper-cased, names the per-user transaction copy used by the totals
            // query.
            var cUser = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
            var cCCID = cUser.SUserId.ToUpper();

            // Each name is a # local temp table, which only this connection sees. It is built from
            // the prefix, the eight characters of sLPer and a fourteen-digit stamp. The hh
            // specifier is a 12-hour clock, so the same minute and second in the morning and the
            // afternoon of one day give the same stamp.
            string pTrx_Prefix = "#PTRX_G_" + sLPer + DateTime.Now.ToString("yyyyMMddhhmmss");
            string yEmpl_Prefix = "#YEMPL_G_" + sLPer + DateTime.Now.ToString("yyyyMMddhhmmss");
            string vEmplStat_Prefix = "#V_EMPSTAT_" + sLPer + DateTime.Now.ToString("yyyyMMddhhmmss");

            // Each copy is dropped before it is created because SELECT INTO fails when the target
            // table already exists in the session. The boolean that UpdateQuery2 returns is
            // ignored for all three drops.
            o3CustomAdapter.UpdateQuery2(ref dbConn, " drop table " + pTrx_Prefix + " ");
            o3CustomAdapter.UpdateQuery2(ref dbConn, " drop table " + yEmpl_Prefix + " ");
            o3CustomAdapter.UpdateQuery2(ref dbConn, " drop table " + vEmplStat_Prefix + " ");

            // Snapshots this period's payroll transactions and skips rows whose TRIAL_RUN is 'T'.
            // isnull(TRIAL_RUN, space(0)) turns a null into an empty string, so rows with a null
            // flag pass the <> test instead of being lost to null comparison. Later templates read
            // P_HTRX through this copy once the Replace calls have run.
            o3CustomAdapter.UpdateQuery2(ref dbConn, " Select * into " + pTrx_Prefix + " From P_HTRX Where period='" + sLPer.Substring(0, 6) + "' and isnull(TRIAL_RUN,space(0)) <> 'T'  ");
            // The year-to-date and status snapshots are limited to the same six-character period,
            // so every PERIOD join between the copies can only match that period.
            o3CustomAdapter.UpdateQuery2(ref dbConn, " Select * into " + yEmpl_Prefix + " From YTDEMPL Where period='" + sLPer.Substring(0, 6) + "' ");
            o3CustomAdapter.UpdateQuery2(ref dbConn, " Select * into " + vEmplStat_Prefix + " From V_EMPLOYEE_STATUS Where period='" + sLPer.Substring(0, 6) + "' ");

            string sQueryString = "";
            // XQuery is appended verbatim after EMPLOYEE.EMP_NO <> '' in every template. It must
            // therefore be empty or begin with a connective such as AND; a bare condition would
            // produce invalid SQL.
            sQueryString = cUser.XQuery;

            string sLoginProfCode = EPayrollSession.sProfileID.ToUpper();

            // Holds the output of the status 'E' query so that rows can be deleted before the
            // dataset is filled. Its name carries only the timestamp, not the period.
            string PHTRXRPT_tableName = "#PHTRXRPT_" + DateTime.Now.ToString("yyyyMMddhhmmss");

            // ConsSQL opens a derived table that XSQL later closes with ") RRRR order By
            // EMP_NAME". The two strings are only valid SQL once they are joined at the end of
            // this region.
            string ConsSQL = " Select * into " + PHTRXRPT_tableName + "  from ( ";

            string XSQL = "";
           
            #region QUERY 1

            // Selects status 'E' employees, where a null status counts as 'F'. Each must have a
            // transaction in a company mapped to the account and must pass XQuery. Every amount is
            // a correlated subquery over that employee's transactions for the period. FWL and SDF
            // sum AMT_ER, CPF_WAGE and NETT_WAGE sum both sides, and the rest sum AMT_EE. The CASE
            // test ''='' always holds, so TOTAL_CPF is Abs(TOTAL_CPF − VOLCPF) on AMT_EE: -500 and
            // -100 give 400. The UNION adds one row with ct 0, empty keys and null amounts.
            XSQL = " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
            WebNumInterestCPF  + " as InterestCPF, " + WebNumInterestFWL  + " as InterestFWL, " + WebNumAddFWL  + " as AddFWL,     Isnull((Select Abs( SUM(ISNULL(P_HTRX.AMT_ER ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='FWL')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0) + " + WebNumAddFWL  + " as FWL ,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                   " (PAYCODE='SDF')" +
                    " and (  P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0)) + SUM(ISNULL(P_HTRX.AMT_ER ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='CPF_WAGE')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select Abs( SUM(ISNULL(P_HTRX.AMT_EE ,0)) + SUM(ISNULL(P_HTRX.AMT_ER ,0)) ) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='NETT_WAGE')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )  " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select Abs( SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='VOLCPF')" +
                     " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,    Abs( case when (''='') then " +
                    " isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='TOTAL_CPF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)   - " +
                     " isnull((Select  SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='VOLCPF')" +
                     " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  " +
                   " Else " +
                    " isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='TOTAL_CPF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0) " +
                 " end )  as TOTAL_CPF,      Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='CDAC')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='SINDA')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='COMC')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0)))from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='MOSQ')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='EUCF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,  dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash,     SUM(isnull(YTDEMPL.CPFOWWAGE,0)) AS CPFOWWAGE,      SUM(Isnull(YTDEMPL.CPFAWWAGE,0)) AS CPFAWWAGE       FROM       V_Employee_Status  AA, " +
           "       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )        and (YTDEMPL.PERIOD= $LOGON_PERIOD$)        and (AA.Period=YTDEMPL.PERIOD) " +
           "       and Isnull(Emp_Status,'F') in ('E') " +
           "    and AA.EMP_NO in (Select EMPCODE From P_HTRX Where Period=$LOGON_PERIOD$ and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' ))  " + 
           "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )" +
            "       GROUP BY            YTDEMPL.PERIOD ,        YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   " +
           "  Union" +
              " SELECT  TOP 1  '' as CType, 0 as ct,   null Start_Date,   null End_Date,   null Mid_Date,   null LStart_Date,  null LEnd_Date,   null LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     null as EMP_Status,"+
	            " '" + sLPer.Substring(0,6) + "' as Prd,"+
	            " '" + sLPer.Substring(0,6) + "' as Period,"+
	            " '' AS EMPCODE,     '' as EMP_NO ,      space(0) as EMP_NAME ,     space(0) as FUND_AC_NO ,      null as HIRED_DATE ,          null as TERMINATION_DATE ,         null as IS_SOCSO_OLD,         null as PR_APPROVE_DATE, null  as INC_DATE,       null as LAST_PAYMENT_DATE ,     '' as PAY_GROUP ,         '' as FUND_LEVY ,        '' as National_Code ,       '' as NEW_IC ,    " +
	            WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     null  as FWL ,    null  as SDF,      null as CPF_WAGE,     null  as NETT_WAGE,"+
	            "     null  as VOLCPF,    null  as TOTAL_CPF,      null  as CDAC,    null  as SINDA,   null  as COMC,   null as MOSQ,    null  as EUCF,  null as TotalHash, " +
	            "    null AS CPFOWWAGE,      null AS CPFAWWAGE   ) RRRR order By EMP_NAME ";

            // The period placeholder becomes the first six characters of sLPer in single quotes,
            // the same key used to build the snapshots. The table renames run last, after XQuery
            // has been inserted. Any P_HTRX, YTDEMPL or V_EMPLOYEE_STATUS written inside XQuery is
            // therefore redirected to the copies as well.
            XSQL = XSQL.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQL = XSQL.Replace("$PROFCODE$", sLoginProfCode);

            // Both values were quote-doubled at the top, and the template already wraps them in
            // quotes. They become the TRANSTYPE and TRANSVALUE tests on STATUTORY that choose the
            // account's companies.
            XSQL = XSQL.Replace("$TVALUE$", DDLAccountNo);
            XSQL = XSQL.Replace("$TTYPE$", ddlAccountType);

            XSQL = XSQL.Replace("$QueryString$", sQueryString);

            // string.Replace is ordinal and case-sensitive. Every P_HTRX and YTDEMPL, column
            // qualifiers included, now names the snapshot copies. Only the upper-case spelling
            // V_EMPLOYEE_STATUS is redirected, though. The mixed-case V_Employee_Status AA in this
            // template still reads the view itself, limited by its Period test in the WHERE
            // clause.
            XSQL = XSQL.Replace("P_HTRX", pTrx_Prefix);
            XSQL = XSQL.Replace("YTDEMPL", yEmpl_Prefix);
            XSQL = XSQL.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);

            // Query 1 is the only template wrapped in SELECT INTO. It is executed later, together
            // with the delete that trims its rows, rather than here.
            ConsSQL = ConsSQL + XSQL  ;

            #endregion

            #region QUERY 2

            // Same shape as query 1, but for statuses 'N' and 'O'. Each paycode sum adds AMT_ER
            // and AMT_EE, so AMT_ER -30 and AMT_EE -20 give 50; the wage totals are made absolute
            // too. The placeholder row selects TOP 1 from PAYPARA1, so it only exists while
            // PAYPARA1 has a row. It is not deleted afterwards, and with an empty EMP_NAME it
            // sorts ahead of every non-empty name.
            string XSQLEmpTrxC = "Select * from ( " +
                " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
                    WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0)))  from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='FWL')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0) + " + WebNumAddFWL + " as FWL ,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='SDF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='CPF_WAGE')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='NETT_WAGE')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='VOLCPF')" +
                     " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,    Abs(case when (''='') then " +
                    " isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='TOTAL_CPF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)   - " +
                     " isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='VOLCPF')" +
                     " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  " +
                   " Else " +
                    " isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='TOTAL_CPF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0) " +
                 " end )  as TOTAL_CPF,      Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='CDAC')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='SINDA')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='COMC')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='MOSQ')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='EUCF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,  dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash,     Abs(SUM(isnull(YTDEMPL.CPFOWWAGE,0)))  AS CPFOWWAGE,      Abs(SUM(Isnull(YTDEMPL.CPFAWWAGE,0))) AS CPFAWWAGE       FROM       V_Employee_Status  AA, " +
                   "       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )        and (YTDEMPL.PERIOD= $LOGON_PERIOD$)        and (AA.Period=YTDEMPL.PERIOD) " +
                   "       and Isnull(Emp_Status,'F') in ('N','O') " +
                    "        and AA.EMP_NO in (Select EMPCODE From P_HTRX Where Period=$LOGON_PERIOD$ and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' ))  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) " +
                    "       GROUP BY            YTDEMPL.PERIOD ,        YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   " +
                  "  Union" +
                     " SELECT  TOP 1  '' as CType, 0 as ct,   null Start_Date,   null End_Date,   null Mid_Date,   null LStart_Date,  null LEnd_Date,   null LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     null as EMP_Status,"+
	                    " '" + sLPer.Substring(0,6) + "' as Prd,"+
	                    " '" + sLPer.Substring(0,6) + "' as Period,"+
	            " '' AS EMPCODE,     '' as EMP_NO ,      space(0) as EMP_NAME ,     space(0) as FUND_AC_NO ,      null as HIRED_DATE ,          null as TERMINATION_DATE ,         null as IS_SOCSO_OLD,         null as PR_APPROVE_DATE, null  as INC_DATE,       null as LAST_PAYMENT_DATE ,     '' as PAY_GROUP ,         '' as FUND_LEVY ,        '' as National_Code ,       '' as NEW_IC ,    " +
	            WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     null  as FWL ,    null  as SDF,      null as CPF_WAGE,     null  as NETT_WAGE,"+
	            "     null  as VOLCPF,    null  as TOTAL_CPF,      null  as CDAC,    null  as SINDA,   null  as COMC,   null as MOSQ,    null  as EUCF,  null as TotalHash, " +
	                    "    null AS CPFOWWAGE,      null AS CPFAWWAGE   From PAYPARA1  ) RRRR order By EMP_NAME ";

            XSQLEmpTrxC = XSQLEmpTrxC.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLEmpTrxC = XSQLEmpTrxC.Replace("$PROFCODE$", sLoginProfCode);

            XSQLEmpTrxC = XSQLEmpTrxC.Replace("$TVALUE$", DDLAccountNo);
            XSQLEmpTrxC = XSQLEmpTrxC.Replace("$TTYPE$", ddlAccountType);

            XSQLEmpTrxC = XSQLEmpTrxC.Replace("$QueryString$", sQueryString);

            // The renames again follow the XQuery insertion. Queries 2 and 3 both spell the status
            // view in mixed case, so their AA rows come from the view itself, restricted to the
            // period by AA.Period=YTDEMPL.PERIOD.
            XSQLEmpTrxC = XSQLEmpTrxC.Replace("P_HTRX", pTrx_Prefix);
            XSQLEmpTrxC = XSQLEmpTrxC.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLEmpTrxC = XSQLEmpTrxC.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);

            #endregion

            #region QUERY 3

            // Covers statuses 'L', 'S', 'Z' and 'F', where 'F' also catches null statuses through
            // Isnull; sums are built as in query 2. The company test uses EMP_CODE from the
            // year-to-date copy rather than AA.EMP_NO, which selects the same employees because
            // the WHERE clause equates them. Queries 1, 2 and 3 split employees into QueryEmpTrxA,
            // QueryEmpTrxC and QueryEmpTrxB, and a non-null status outside these seven codes lands
            // in none of them.
            string XSQLEmpTrxB = "Select * from  ( "+
                " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
                    WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0)))  from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='FWL')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0) + " + WebNumAddFWL + " as FWL ,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='SDF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='CPF_WAGE')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='NETT_WAGE')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )  " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='VOLCPF')" +
                     " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,    Abs(case when (''='') then " +
                " isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='TOTAL_CPF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)   - " +
                     " isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='VOLCPF')" +
                     " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  " +
                " Else " +
                " isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='TOTAL_CPF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                    " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0) " +

                " end )  as TOTAL_CPF,      Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='CDAC')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='SINDA')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='COMC')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='MOSQ')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and " +
                    " (PAYCODE='EUCF')" +
                    " and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE ) " +
                     " and ( P_HTRX.PERIOD = YTDEMPL.PERIOD ) " +
                    " and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,  dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash,     Abs(SUM(isnull(YTDEMPL.CPFOWWAGE,0))) AS CPFOWWAGE,      Abs(SUM(Isnull(YTDEMPL.CPFAWWAGE,0))) AS CPFAWWAGE       FROM       V_Employee_Status  AA, " +
                   "       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )        and (YTDEMPL.PERIOD= $LOGON_PERIOD$)        and (AA.Period=YTDEMPL.PERIOD) " +
                   "       and Isnull(Emp_Status,'F') in ('L','S','Z','F') " +
                    "    and EMP_CODE in (Select EMPCODE From P_HTRX Where Period=$LOGON_PERIOD$ and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' ))  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )" +
                    "       GROUP BY            YTDEMPL.PERIOD ,        YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   "+
                  "  Union" +
                     " SELECT  TOP 1  '' as CType, 0 as ct,   null Start_Date,   null End_Date,   null Mid_Date,   null LStart_Date,  null LEnd_Date,   null LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     null as EMP_Status,"+
	                    " '" + sLPer.Substring(0,6) + "' as Prd,"+
	                    " '" + sLPer.Substring(0,6) + "' as Period,"+
	            " '' AS EMPCODE,     '' as EMP_NO ,      space(0) as EMP_NAME ,     space(0) as FUND_AC_NO ,      null as HIRED_DATE ,          null as TERMINATION_DATE ,         null as IS_SOCSO_OLD,         null as PR_APPROVE_DATE, null  as INC_DATE,       null as LAST_PAYMENT_DATE ,     '' as PAY_GROUP ,         '' as FUND_LEVY ,        '' as National_Code ,       '' as NEW_IC ,    " +
	            WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     null  as FWL ,    null  as SDF,      null as CPF_WAGE,     null  as NETT_WAGE,"+
	            "     null  as VOLCPF,    null  as TOTAL_CPF,      null  as CDAC,    null  as SINDA,   null  as COMC,   null as MOSQ,    null  as EUCF,  null as TotalHash, " +
	                    "    null AS CPFOWWAGE,      null AS CPFAWWAGE   From PAYPARA1  ) RRRR order By EMP_NAME ";

            XSQLEmpTrxB = XSQLEmpTrxB.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLEmpTrxB = XSQLEmpTrxB.Replace("$PROFCODE$", sLoginProfCode);

            XSQLEmpTrxB = XSQLEmpTrxB.Replace("$TVALUE$", DDLAccountNo);
            XSQLEmpTrxB = XSQLEmpTrxB.Replace("$TTYPE$", ddlAccountType);

            XSQLEmpTrxB = XSQLEmpTrxB.Replace("$QueryString$", sQueryString);

            XSQLEmpTrxB = XSQLEmpTrxB.Replace("P_HTRX", pTrx_Prefix);
            XSQLEmpTrxB = XSQLEmpTrxB.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLEmpTrxB = XSQLEmpTrxB.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion

            #region QUERY 4

            // Returns one row per employee with a CDAC transaction whose AMT_EE is nonzero,
            // joining the status view straight to the transaction copy without year-to-date data.
            // Amount is Abs(SUM(AMT_ER) + SUM(AMT_EE)) over just those rows, so AMT_ER on a row
            // with zero AMT_EE is left out. All seven status codes are accepted. There is no
            // placeholder row, so the table is empty when nobody has CDAC.
            string XSQLCDAC = "Select *  from  (  SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
                 WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,    Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash " +
                "      FROM       V_Employee_Status  AA, P_HTRX " +
                "      WHERE      ( P_HTRX.EMPCODE = AA.EMP_NO ) "+
                "        and PAYCODE='CDAC' "+
                "       and P_HTRX.Period=AA.Period "+
                "       and (AA.Period=$LOGON_PERIOD$) "+
                "       and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z','F') " +
                "       and ISNULL(P_HTRX.AMT_EE ,0) <> 0  " +
                "    and  Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' )  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) " +
                "       GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   ) DX   Order By EMP_NAME ";

            XSQLCDAC = XSQLCDAC.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLCDAC = XSQLCDAC.Replace("$PROFCODE$", sLoginProfCode);

            XSQLCDAC = XSQLCDAC.Replace("$TVALUE$", DDLAccountNo);
            XSQLCDAC = XSQLCDAC.Replace("$TTYPE$", ddlAccountType);

            XSQLCDAC = XSQLCDAC.Replace("$QueryString$", sQueryString);

            // Here the transaction table comes from the period copy, while the mixed-case
            // V_Employee_Status stays the view. The view is held to the period by
            // AA.Period=$LOGON_PERIOD$.
            XSQLCDAC = XSQLCDAC.Replace("P_HTRX", pTrx_Prefix);
            XSQLCDAC = XSQLCDAC.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLCDAC = XSQLCDAC.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion


            #region QUERY 5

            // Same pattern as the CDAC query, with PAYCODE='MOSQ'. It is filled as QueryALWMOSQ,
            // and the totals row reports this paycode as noMBMF, TitleMBMF and totMBMF.
            string XSQLMOSQ = "Select *  from  (  SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
                 WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,    Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash " +
                "      FROM       V_Employee_Status  AA, P_HTRX " +
                "      WHERE      ( P_HTRX.EMPCODE = AA.EMP_NO ) "+
                "        and PAYCODE='MOSQ'"+
                "       and P_HTRX.Period=AA.Period "+
                "       and (AA.Period=$LOGON_PERIOD$) "+
                "       and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z','F') " +
                "       and ISNULL(P_HTRX.AMT_EE ,0) <> 0  "+
                "    and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' )  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) " +
                "       GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   )  DA  Order by EMP_NAME  ";

            XSQLMOSQ = XSQLMOSQ.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLMOSQ = XSQLMOSQ.Replace("$PROFCODE$", sLoginProfCode);

            XSQLMOSQ = XSQLMOSQ.Replace("$TVALUE$", DDLAccountNo);
            XSQLMOSQ = XSQLMOSQ.Replace("$TTYPE$", ddlAccountType);

            XSQLMOSQ = XSQLMOSQ.Replace("$QueryString$", sQueryString);

            XSQLMOSQ = XSQLMOSQ.Replace("P_HTRX", pTrx_Prefix);
            XSQLMOSQ = XSQLMOSQ.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLMOSQ = XSQLMOSQ.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion

            #region QUERY 6

            // Same pattern for PAYCODE='EUCF'. The totals row reports it as noECF, TitleECF and
            // totECF. EUCF is not among the paycodes counted into noEmployee there.
            string XSQLEUCF = "Select *  from  (  SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
                 WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,    Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash " +
                "      FROM       V_Employee_Status  AA, P_HTRX " +
                "      WHERE      ( P_HTRX.EMPCODE = AA.EMP_NO ) "+
                "        and PAYCODE='EUCF'"+
                "       and P_HTRX.Period=AA.Period "+
                "       and (AA.Period=$LOGON_PERIOD$) "+
                "       and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z','F') " +
                "       and ISNULL(P_HTRX.AMT_EE ,0) <> 0   "+
                "     and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' )  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) " +
                "       GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   ) DF   order by EMP_NAME ";

            XSQLEUCF = XSQLEUCF.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLEUCF = XSQLEUCF.Replace("$PROFCODE$", sLoginProfCode);

            XSQLEUCF = XSQLEUCF.Replace("$TVALUE$", DDLAccountNo);
            XSQLEUCF = XSQLEUCF.Replace("$TTYPE$", ddlAccountType);

            XSQLEUCF = XSQLEUCF.Replace("$QueryString$", sQueryString);

            XSQLEUCF = XSQLEUCF.Replace("P_HTRX", pTrx_Prefix);
            XSQLEUCF = XSQLEUCF.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLEUCF = XSQLEUCF.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion


            #region QUERY 7

            // Same pattern for PAYCODE='SINDA'. It is filled as QueryALWSINDA and totalled as
            // noSINDA and totSINDA.
            string XSQLSINDA = "Select *  from  (  SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
                 WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,    Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash " +
                "      FROM       V_Employee_Status  AA, P_HTRX " +
                "      WHERE      ( P_HTRX.EMPCODE = AA.EMP_NO ) "+
                "        and PAYCODE='SINDA'"+
                "       and P_HTRX.Period=AA.Period "+
                "       and (AA.Period=$LOGON_PERIOD$) "+
                "       and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z','F') " +
                "       and ISNULL(P_HTRX.AMT_EE ,0) <> 0   "+
                "     and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' )  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) " +
                "       GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   ) DE   order by EMP_NAME ";

            XSQLSINDA = XSQLSINDA.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLSINDA = XSQLSINDA.Replace("$PROFCODE$", sLoginProfCode);

            XSQLSINDA = XSQLSINDA.Replace("$TVALUE$", DDLAccountNo);
            XSQLSINDA = XSQLSINDA.Replace("$TTYPE$", ddlAccountType);

            XSQLSINDA = XSQLSINDA.Replace("$QueryString$", sQueryString);

            XSQLSINDA = XSQLSINDA.Replace("P_HTRX", pTrx_Prefix);
            XSQLSINDA = XSQLSINDA.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLSINDA = XSQLSINDA.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion

            #region QUERY 8

            // Same pattern for PAYCODE='COMC'. In the totals row, COMC's count, title and total
            // all become null, not 0 or a fixed title, when its figures are zero.
            string XSQLCOMC = "Select *  from  (   SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,    " +
                 WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,    Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash " +
                "      FROM       V_Employee_Status  AA, P_HTRX " +
                "      WHERE      ( P_HTRX.EMPCODE = AA.EMP_NO ) "+
                "        and PAYCODE='COMC'"+
                "       and P_HTRX.Period=AA.Period "+
                "       and (AA.Period=$LOGON_PERIOD$) "+
                "       and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z','F') " +
                "       and ISNULL(P_HTRX.AMT_EE ,0) <> 0    "+
                "     and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' )  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) " +
                "       GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD   ) DS    Order by EMP_NAME ";

            XSQLCOMC = XSQLCOMC.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLCOMC = XSQLCOMC.Replace("$PROFCODE$", sLoginProfCode);

            XSQLCOMC = XSQLCOMC.Replace("$TVALUE$", DDLAccountNo);
            XSQLCOMC = XSQLCOMC.Replace("$TTYPE$", ddlAccountType);

            XSQLCOMC = XSQLCOMC.Replace("$QueryString$", sQueryString);

            XSQLCOMC = XSQLCOMC.Replace("P_HTRX", pTrx_Prefix);
            XSQLCOMC = XSQLCOMC.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLCOMC = XSQLCOMC.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion

            #region QUERY 9

            // Builds a one-row summary. CountEmp counts distinct employees with a TOTAL_CPF
            // transaction whose AMT_EE + AMT_ER is nonzero and whose status is N, O, L, S, Z or E,
            // within the account's companies and XQuery. totCPF is Abs(TOTAL_CPF AMT_EE − VOLCPF
            // AMT_EE), summed over every employee with one of those six statuses in the period.
            // Those two subqueries apply neither the company test nor XQuery. Status 'F' and null
            // statuses are not counted here.
            string XSQLTotalEmp = " Select Count(Distinct(BB.EMPCODE)) as CountEmp,   Abs(Isnull((Select sum(isnull(AMT_EE,0) ) from P_HTRX where " +
                 " EMPCODE in (Select EMP_NO from V_Employee_Status Where V_Employee_Status.EMP_STATUS in ('E','O','N','L','S','Z') and V_Employee_Status.Period=$LOGON_PERIOD$ " +
                " ) and  P_HTRX.Period=$LOGON_PERIOD$ and PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0)  <> 0 )),0) " +
                 "    -  isnull((Select sum(isnull(AMT_EE,0) ) from P_HTRX where " +
                 " EMPCODE in (Select EMP_NO from V_Employee_Status Where V_Employee_Status.EMP_STATUS in ('E','O','N','L','S','Z') and V_Employee_Status.Period=$LOGON_PERIOD$ " +
                " ) and  P_HTRX.Period=$LOGON_PERIOD$ and PAYCODE='VOLCPF' and ( isnull(AMT_EE,0)  <> 0 )),0) " +
                   "  ) as totCPF " +
                 " from P_HTRX BB , V_EMPLOYEE_STATUS AA Where " +
                 "         BB.PayCode='TOTAL_CPF' " +
                 "         and BB.Period=$LOGON_PERIOD$ " +
                 "      and BB.EMPCODE=AA.EMP_NO  " +
                 "         and Emp_Status in ('N','O','L','S','Z','E') " +
                 "      and BB.Period=$LOGON_PERIOD$ " +
                 "      and AA.Period=BB.Period "+
                 "      and ( isnull(BB.AMT_EE,0) + isnull(BB.AMT_ER,0) <> 0 )" +
                 "    and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' )  " +
                   "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ ) " +
                 " ";

            XSQLTotalEmp = XSQLTotalEmp.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLTotalEmp = XSQLTotalEmp.Replace("$PROFCODE$", sLoginProfCode);

            XSQLTotalEmp = XSQLTotalEmp.Replace("$TVALUE$", DDLAccountNo);
            XSQLTotalEmp = XSQLTotalEmp.Replace("$TTYPE$", ddlAccountType);

            XSQLTotalEmp = XSQLTotalEmp.Replace("$QueryString$", sQueryString);

            // In this template the main FROM spells V_EMPLOYEE_STATUS in upper case and is
            // redirected to the status copy. The two totCPF subqueries use the mixed-case spelling
            // and read the view.
            XSQLTotalEmp = XSQLTotalEmp.Replace("P_HTRX", pTrx_Prefix);
            XSQLTotalEmp = XSQLTotalEmp.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLTotalEmp = XSQLTotalEmp.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion

            #region QUERY 10

            // sIsFWL gates every FWL output of the totals row: it is "Total FWL" when
            // ischkExcludeFWL is true and empty otherwise. The totals SQL compares this literal
            // with 'Total FWL', so noFWL, TitleFWL and totFWL can only be non-null when the flag
            // is true.
            string sIsFWL = "";
            if (ischkExcludeFWL)
            {
                sIsFWL = "Total FWL";
            }
            else
            {
                sIsFWL = "";
            }

            // Unlike the timestamped copies, this name depends only on the user id. A second call
            // on the same connection reuses it, and the drop just below clears the earlier copy.
            string cTmpTrx = "#tmp_PHTRX_" + cCCID;

            // Builds a distinct copy of the period's transactions with each employee's EMP_STATUS
            // attached. It is limited to the account's companies and XQuery but not to any status,
            // so every count and sum in the totals row covers all statuses. DISTINCT compares
            // every column, so two identical transaction rows collapse into one.
            string cTmpTrxSQL = "Select distinct P_HTRX.*, AA.EMP_STATUS as EMP_STATUS into " + cTmpTrx + " from P_HTRX , V_Employee_Status AA where  EMPCODE=EMP_NO and P_HTRX.PERIOD=AA.PERIOD and P_HTRX.PERIOD='" + sLPer.Substring(0, 6) + "' " +
                "    and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='$TTYPE$' and TRANSVALUE='$TVALUE$' )  " +
                "  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )    ";

            cTmpTrxSQL = cTmpTrxSQL.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            cTmpTrxSQL = cTmpTrxSQL.Replace("$PROFCODE$", sLoginProfCode);

            cTmpTrxSQL = cTmpTrxSQL.Replace("$TVALUE$", DDLAccountNo);
            cTmpTrxSQL = cTmpTrxSQL.Replace("$TTYPE$", ddlAccountType);

            cTmpTrxSQL = cTmpTrxSQL.Replace("$QueryString$", sQueryString);

            cTmpTrxSQL = cTmpTrxSQL.Replace("P_HTRX", pTrx_Prefix);
            cTmpTrxSQL = cTmpTrxSQL.Replace("YTDEMPL", yEmpl_Prefix);
            cTmpTrxSQL = cTmpTrxSQL.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);

            // Drop then create, for the same SELECT INTO reason as the period copies. This pair
            // must run before the totals query is filled, because that query reads only this
            // table.
            bool bResult = o3CustomAdapter.UpdateQuery2(ref dbConn, "Drop table " + cTmpTrx);
            bResult = o3CustomAdapter.UpdateQuery2(ref dbConn, cTmpTrxSQL);

            // cTmpWhere ends in "and " so that the paycode test appended after it completes the
            // WHERE clause. cNonZero then skips rows whose AMT_EE + AMT_ER is zero, treating nulls
            // as 0.
            string cTmpWhere = " from " + cTmpTrx + " AA Where AA.Period='" + sLPer.Substring(0, 6) + "' and ";
            string cNonZero = " and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )";
            // cCount counts employees, not rows. cSumEach adds both sides per row and cSumSDF adds
            // the two column sums; both give the same number because nulls become 0 first.
            // cSumBoth takes Abs of the same total, so it is never negative.
            string cCount = "count(Distinct AA.EMPCODE)";
            string cSumEach = "sum(isnull(AMT_EE,0) + isnull(AMT_ER,0))";
            string cSumBoth = "Abs(SUM(ISNULL(AA.AMT_ER ,0)) + SUM(ISNULL(AA.AMT_EE ,0)))";
            string cSumSDF = "sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0))";
            // tmpValue(expr, code) yields a scalar subquery over the per-user copy for one paycode
            // with cNonZero applied. It is wrapped in isnull so a paycode with no rows gives 0.
            // For example, tmpValue(cCount, "CDAC") becomes isnull((Select count(Distinct
            // AA.EMPCODE) from <copy> AA Where AA.Period='<period>' and PAYCODE='CDAC' and (
            // isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0).
            Func<string, string, string> tmpValue = (cExpr, cPayCode) =>
                "isnull((Select " + cExpr + cTmpWhere + "PAYCODE='" + cPayCode + "'" + cNonZero + "),0)";

            // Returns one row, TOP 1 from companies, so that table needs a row. noEmployee counts
            // employees with nonzero AMT_EE in the listed paycodes, and each no* column counts one
            // paycode. TitleCDAC, TitleMBMF, TitleSINDA, TitleECF and TitleSDF are set on both
            // branches. TitleCPF tests Abs(TOTAL_CPF) − VOLCPF, but totCPF is Abs(TOTAL_CPF −
            // VOLCPF): with -500 and -100 the test sees 600 and the total is 400. totFWL adds
            // AddFWL, so FWL 300 plus 50 gives 350.
            string XSQLTotalTrans = " Select top 1 'DISKETTE' as cType,  cast('" + sLPer + "' as DateTime) as Period,  '" + DDLAccountNo + "' as REFNO,  '" + sIsFWL + "' as IsFWL, " +
                "  isnull((Select " + cCount + cTmpWhere + "PAYCODE in ('TOTAL_CPF','VOLCPF','CDAC','MOSQ','SINDA','COMC','SDF','FWL','SDF') and ( isnull(AMT_EE,0)  <> 0 )),0) as noEmployee, " +
                "  case when (" + tmpValue(cSumEach, "TOTAL_CPF") + " - " + tmpValue(cSumEach, "VOLCPF") + " <> 0) then " +
                "  isnull((Select " + cCount + cTmpWhere + "PAYCODE in ('TOTAL_CPF','VOLCPF') and ( isnull(AMT_EE,0)  <> 0 )),0) else 0 end as noCPF, " +
                "  case when (" + tmpValue(cCount, "CDAC") + " <> 0) then " + tmpValue(cCount, "CDAC") + " else 0 end as noCDAC, " +
                "  case when (" + tmpValue(cCount, "MOSQ") + " <> 0) then " + tmpValue(cCount, "MOSQ") + " else 0 end as noMBMF, " +
                "  case when (" + tmpValue(cCount, "SINDA") + " <> 0) then " + tmpValue(cCount, "SINDA") + " else 0 end as noSINDA, " +
                "  case when (" + tmpValue(cCount, "EUCF") + " <> 0) then " + tmpValue(cCount, "EUCF") + " else 0 end as noECF, " +
                "  case when (" + tmpValue(cCount, "COMC") + " <> 0) then " + tmpValue(cCount, "COMC") + " else null end as noCOMC, " +
                "  case when (" + tmpValue("sum(isnull(AMT_ER,0))", "SDF") + " <> 0) then " + tmpValue(cCount, "SDF") + " else 0 end as noSDF, " +
                "  case when ((isnull((Select " + cCount + " from " + cTmpTrx + " AA Where PAYCODE='FWL'" + cNonZero + "),0) <> 0) and ('" + sIsFWL.TrimEnd() + "' = 'Total FWL')) then " +
                tmpValue(cCount, "FWL") + " else null end as noFWL, " +
                "  case when (" + tmpValue("Abs(" + cSumEach + ")", "TOTAL_CPF") + " - " + tmpValue(cSumEach, "VOLCPF") + " <> 0) then 'Total CPF' else null end as TitleCPF, " +
                "  case when (" + tmpValue(cSumBoth, "CDAC") + " <> 0) then 'Total CDAC' else 'Total CDAC' end as TitleCDAC, " +
                "  case when (" + tmpValue(cSumBoth, "MOSQ") + " <> 0) then 'Total MBMF' else 'Total MBMF' end as TitleMBMF, " +
                "  case when (" + tmpValue(cSumBoth, "SINDA") + " <> 0) then 'Total SINDA' else 'Total SINDA' end as TitleSINDA, " +
                "  case when (" + tmpValue(cSumBoth, "EUCF") + " <> 0) then 'Total EUCF' else 'Total EUCF' end as TitleECF, " +
                "  case when (" + tmpValue(cSumBoth, "COMC") + " <> 0) then 'Total COMC' else null end as TitleCOMC, " +
                "  case when (" + tmpValue(cSumBoth, "SDF") + " <> 0) then 'Total SDF' else 'Total SDF' end as TitleSDF, " +
                "  case when (('" + sIsFWL.TrimEnd() + "' = 'Total FWL') and (" + tmpValue(cSumBoth, "FWL") + " + " + WebNumAddFWL + " <> 0)) then 'Total FWL' else null end as TitleFWL, " +
                "  Abs(case when (" + tmpValue(cSumEach, "TOTAL_CPF") + " - " + tmpValue(cSumEach, "VOLCPF") + " <> 0) then " +
                "  Abs(" + tmpValue(cSumEach, "TOTAL_CPF") + " - " + tmpValue(cSumEach, "VOLCPF") + ") else null end) as totCPF, " +
                "  Abs(case when (" + tmpValue(cSumBoth, "CDAC") + " <> 0) then " + tmpValue(cSumBoth, "CDAC") + " else 0 end) as totCDAC, " +
                "  Abs(case when (" + tmpValue(cSumBoth, "MOSQ") + " <> 0) then " + tmpValue(cSumBoth, "MOSQ") + " else 0 end) as totMBMF, " +
                "  Abs(case when (" + tmpValue(cSumBoth, "SINDA") + " <> 0) then " + tmpValue(cSumBoth, "SINDA") + " else 0 end) as totSINDA, " +
                "  Abs(case when (" + tmpValue(cSumBoth, "EUCF") + " <> 0) then " + tmpValue(cSumBoth, "EUCF") + " else 0 end) as totECF, " +
                "  Abs(case when (" + tmpValue(cSumBoth, "COMC") + " <> 0) then " + tmpValue(cSumBoth, "COMC") + " else null end) as totCOMC, " +
                "  Abs(case when (" + tmpValue(cSumSDF, "SDF") + " <> 0) then " + tmpValue(cSumSDF, "SDF") + " else 0 end) as totSDF, " +
                "  Abs(case when (('" + sIsFWL.TrimEnd() + "' = 'Total FWL') and (" + tmpValue(cSumBoth, "FWL") + " + " + WebNumAddFWL + " <> 0)) then " +
                tmpValue(cSumBoth, "FWL") + " + " + WebNumAddFWL + " else null end) as totFWL, " +
                WebNumAddFWL + " as AddFWL, " + WebNumInterestFWL + " as totFWLp, " + WebNumInterestCPF + " as totCPFp  from companies ";

            XSQLTotalTrans = XSQLTotalTrans.Replace("$LOGON_PERIOD$", "'" + sLPer.Substring(0, 6) + "'");
            XSQLTotalTrans = XSQLTotalTrans.Replace("$PROFCODE$", sLoginProfCode);

            XSQLTotalTrans = XSQLTotalTrans.Replace("$TVALUE$", DDLAccountNo);
            XSQLTotalTrans = XSQLTotalTrans.Replace("$TTYPE$", ddlAccountType);

            XSQLTotalTrans = XSQLTotalTrans.Replace("$QueryString$", sQueryString);

            XSQLTotalTrans = XSQLTotalTrans.Replace("P_HTRX", pTrx_Prefix);
            XSQLTotalTrans = XSQLTotalTrans.Replace("YTDEMPL", yEmpl_Prefix);
            XSQLTotalTrans = XSQLTotalTrans.Replace("V_EMPLOYEE_STATUS", vEmplStat_Prefix);
            #endregion

            // The title lookup matches STATUTORY rows on the user's country, upper-cased, as well
            // as on the raw account number and type kept in saccno and sacctype.
            string cCountry = cUser.Country.ToUpper();

            string XSQL6 = "";

            // Period here is display text. Upper wraps the month name from DateName, in the server
            // session's language, followed by a space and the first four characters of sLPer.
            // REFNO joins TRANSVALUE with the matching company's name in parentheses: TRANSVALUE
            // X1 and company ABC give 'X1 (ABC) ', and a missing company name leaves 'X1 () '. TOP
            // 1 without ORDER BY takes any one row when several match.
            XSQL6 = "Select top 1 Upper(DateName(mm, cast('" + sLPer.ToString().TrimEnd() + @"' as DateTime) ) + space(1) + '" + sLPer.Substring(0, 4) + @"'  )  as Period, isnull(TRANSVALUE,'') + ' (' + isnull((select Top 1 CompanyName from Companies where companies.CompanyCode=statutory.companycode),'')  + ') ' as REFNO from statutory where transvalue='" + QuoteSqlValue(saccno) + "' and transtype='" + QuoteSqlValue(sacctype) + "' and Country='" + cCountry + "' ";

            // DlookUpStr2 is given the column DEFAULT_COMPANY, the table PAYPARA1 and the
            // condition PROFILECODE='DEFAULT'. Its string result becomes the company code compared
            // in cQuery1, which feeds the CompanyTable result.
            string sDefaultCompany = o3CustomAdapter.DlookUpStr2(ref dbConn, "DEFAULT_COMPANY", "PAYPARA1", "PROFILECODE='DEFAULT'");
            string cQuery1 = "select Top 1 CompanyName from Companies where CompanyCode = '" + sDefaultCompany + "' ";

            string sUserID = "TestUser";
            // Returns the text in sUserID as a single UserID column. It yields one row only when
            // Companies has at least one row with a non-empty CompanyName; otherwise the UserID
            // table is empty and the trimming loop below does nothing.
            string cQuery2 = "select Top 1 '" + sUserID + "' as UserID from Companies Where (IsNull(CompanyName,'') <> '') order by CompanyName asc";

            // Each DataTable created here is replaced below by the table that the fills store
            // under the matching name. Only those later references reach the trimming loops and
            // the result.
            DataTable dtsTmpA = new DataTable();
            DataTable dtsTmpB = new DataTable();
            DataTable dtsTmpC = new DataTable();
            DataTable dtsTmpD = new DataTable();
            DataTable dtsTmpE = new DataTable();
            DataTable dtsTmpG = new DataTable();
            DataTable dtsTmpH = new DataTable();
            DataTable dtsTmpI = new DataTable();
            DataTable dtsTmpJ = new DataTable();
            DataTable dtsTmpK = new DataTable();
            DataTable dtsTmpL = new DataTable();
            DataTable dtsTmpM = new DataTable();
            DataTable dtsTmpN = new DataTable();

            // This must run before the first fill, because QueryEmpTrxA reads the table this
            // statement creates from query 1.
            bResult = o3CustomAdapter.UpdateQuery2(ref dbConn, ConsSQL);
            // Removes rows where TOTAL_CPF, CPF_WAGE, CPFOWWAGE and CPFAWWAGE are all null or 0.
            // The placeholder row from query 1's UNION has all four null, so it is removed as
            // well. That leaves QueryEmpTrxA without the ct 0 row that QueryEmpTrxB and
            // QueryEmpTrxC keep.
            bResult = o3CustomAdapter.UpdateQuery2(ref dbConn, "Delete from " + PHTRXRPT_tableName + " Where isnull(Total_CPF,0) = 0 and isnull(CPF_WAGE,0) = 0 and isnull(CPFOWWAGE,0) = 0  and isnull(CPFAWWAGE,0) = 0 ");

            // Each fill's table name must match the lookup below, which reads the tables back from
            // dbConn.dbDataSet by name. All fills go through the same dbConn, which matters
            // because the # copies exist only in the session that created them.
            o3CustomAdapter.FillDataSetForReport(ref dbConn, "Select * from " + PHTRXRPT_tableName, "QueryEmpTrxA");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLEmpTrxB, "QueryEmpTrxB");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLEmpTrxC, "QueryEmpTrxC");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLCOMC, "QueryALWCOMC");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLCDAC, "QueryALWCDAC");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLEUCF, "QueryALWEUCF");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLMOSQ, "QueryALWMOSQ");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLSINDA, "QueryALWSINDA");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLTotalEmp, "QueryTotalEmp");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQLTotalTrans, "QueryTotalTrans");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, XSQL6, "QueryTitle1");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, cQuery1, "CompanyTable");
            o3CustomAdapter.FillDataSetForReport(ref dbConn, cQuery2, "UserID");

            // The indexer returns the DataTable objects held by the DataSet, so edits made through
            // these variables, such as the trimming below, appear in the returned DataSet. A name
            // with no stored table gives null, and the loops over dtsTmpN and dtsTmpM would then
            // throw.
            dtsTmpA = dbConn.dbDataSet.Tables["QueryEmpTrxA"];
            dtsTmpB = dbConn.dbDataSet.Tables["QueryEmpTrxB"];
            dtsTmpC = dbConn.dbDataSet.Tables["QueryEmpTrxC"]; 
            dtsTmpD = dbConn.dbDataSet.Tables["QueryALWCOMC"];
            dtsTmpE = dbConn.dbDataSet.Tables["QueryALWCDAC"];
            dtsTmpG = dbConn.dbDataSet.Tables["QueryALWEUCF"];
            dtsTmpH = dbConn.dbDataSet.Tables["QueryALWMOSQ"];
            dtsTmpI = dbConn.dbDataSet.Tables["QueryALWSINDA"]; 
            dtsTmpJ = dbConn.dbDataSet.Tables["QueryTotalEmp"];
            dtsTmpK = dbConn.dbDataSet.Tables["QueryTotalTrans"];
            dtsTmpL = dbConn.dbDataSet.Tables["QueryTitle1"];
            dtsTmpM = dbConn.dbDataSet.Tables["CompanyTable"];
            dtsTmpN = dbConn.dbDataSet.Tables["UserID"];

            // Trims trailing blanks from each UserID value in place. The change exists only in the
            // returned DataSet and is not written back to the database.
            foreach (DataRow cRow in dtsTmpN.Rows)
            {
                cRow["UserID"] = cRow["UserID"].ToString().TrimEnd();
            }

            // CompanyName gets the same trailing-space trim; leading spaces are kept.
            foreach (DataRow cRow in dtsTmpM.Rows)
            {
                cRow["CompanyName"] = cRow["CompanyName"].ToString().TrimEnd();
            }

            // Returns the connection's own DataSet rather than a copy, so the caller gets all
            // thirteen filled tables in one object, edits included.
            return dbConn.dbDataSet;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL string literal, turning
        /// A'B into A''B. null is returned unchanged and an empty string stays empty. A value must
        /// pass through here only once, because a second call would turn '' into ''''.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns free text into a numeric SQL literal. Under the invariant culture it accepts
        /// thousands separators, one decimal point, surrounding white space and a leading or
        /// trailing sign. Anything else, including null, empty text or values beyond the decimal
        /// range, becomes "0". For example " -1,000.5 " yields "-1000.5".
        /// </summary>
        private static string NumberSqlValue(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                // decimal.ToString keeps the parsed scale, so "2.50" stays "2.50". A comma-decimal
                // input such as "2,5" parses as 25, because the comma is read as a thousands
                // separator.
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Falling back to "0" keeps the generated SQL valid. An unparsable interest or
            // additional FWL amount then counts as zero in every total it feeds.
            return "0";
        }
    }
}
