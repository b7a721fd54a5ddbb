/*
 * Builds the data for a CPF return report covering one pay period and one CPF account number, both
 * taken from session state. The three FillddlAccountType methods load account-type codes for the
 * session's country into a drop-down list. FillInVariable copies the account number, table name
 * and four numeric settings from the csCPFReturnToken in session into fields, and the query
 * builders then read those fields. If it has not run, saccno is null and the account filter
 * becomes an empty string. GetSQLQueryAlw and GetSQLQueryEmp return SQL text with $LOGON_PERIOD$,
 * $QueryString$ and $ACCNO$ placeholders, and the OpenTable methods fill those in from the session
 * period and XQuery filter before running the text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebCPFReturn
    {
        protected string FileWriterProcess;

        protected string sacctype;
        /// <summary>
        /// Account number from the session token with trailing blanks trimmed; the account-specific
        /// queries use it as the CPFReference filter.
        /// </summary>
        protected string saccno;

        /// <summary>
        /// Table name copied, trimmed, from the session token by FillInVariable.
        /// </summary>
        protected string sTblName ;

        /// <summary>
        /// These four values stay as text: FillInVariable copies them trimmed from the token, and
        /// nothing in this class parses them into numbers.
        /// </summary>
        protected string sWebNumAddFWLValue ;
        protected string sWebNumCommFactorValue ;
        protected string sWebNumInterestFWLValue ;
        protected string sWebNumInterestCPFContValue;

        protected bool isExcludeFWL;

        protected int ctInit;

        /// <summary>
        /// Public read and write access to TemplateFileName, with no checks added.
        /// </summary>
        public string STemplateFileName
        {
            get { return TemplateFileName; }

            set { TemplateFileName = value; }
        }

        /// <summary>
        /// Fills the list with both the CPFACCNO and CPFVOLACC statutory codes for the session
        /// country. It returns "PASSED" on success or the connection's error message; on failure
        /// the list is not cleared.
        /// </summary>
        public string FillddlAccountTypeCPFVOL(ref DbConnect DbConn, bool bWithTrans, string sTableName, DropDownList ddltype)
        {
            string period = (string)HttpContext.Current.Session["period_selection"];
            // The country is upper-cased before it goes into the Country filter, and an empty
            // value falls back to SINGAPORE just below.
            string sCountryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToUpper();

            if (sCountryCode == "")
            {
                sCountryCode = "SINGAPORE";
            }

            // Doubling single quotes keeps a quote inside the country name within the SQL literal,
            // so O'X is sent as 'O''X'.
            string SqlStr = "select distinct CODE,CODEDESC from STATUTORY_CODES Where Code in ('CPFACCNO','CPFVOLACC') and Country='" + sCountryCode.Replace("'", "''") + "'  order by CODEDESC ";

            // Runs the query on the caller's connection, inside its transaction when bWithTrans is
            // true, and loads the rows into the data set under sTableName.
            bool lres = DbConn.OpenTable(SqlStr, bWithTrans, sTableName);

            // "PASSED" is the success marker the caller checks; any other returned text is the
            // error message.
            string sRes = "PASSED";
            if (lres == false)
            {
                sRes = DbConn.ErrMsg;
            }

            if (sRes == "PASSED")
            {
                int li = 0;

                ddltype.Items.Clear();

                // Rows are read from the data set table named TYPECODE, not from sTableName, so
                // the list shows this query's rows only when the caller passes TYPECODE.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TYPECODE"].Rows)
                {
                    ddltype.Items.Add(dr["CODEDESC"].ToString());
                    // The list was cleared above, so the item just added sits at index li. After
                    // two rows, li is 2 and the third item gets index 2.
                    ddltype.Items[li].Value = dr["CODE"].ToString().TrimEnd();

                    li++;
                }

            }

            return sRes;
        }

        /// <summary>
        /// Same as FillddlAccountTypeCPFVOL, except that only the CPFACCNO code is listed.
        /// </summary>
        public string FillddlAccountTypeCPF(ref DbConnect DbConn, bool bWithTrans, string sTableName, DropDownList ddltype)
        {
            string period = (string)HttpContext.Current.Session["period_selection"];
            string sCountryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToUpper();

            if (sCountryCode == "")
            {
                sCountryCode = "SINGAPORE";
            }

            // Quote doubling on the country works as in the method above.
            string SqlStr = "select distinct CODE,CODEDESC from STATUTORY_CODES Where Code in ('CPFACCNO') and Country='" + sCountryCode.Replace("'", "''") + "'  order by CODEDESC ";

            bool lres = DbConn.OpenTable(SqlStr, bWithTrans, sTableName);

            string sRes = "PASSED";
            if (lres == false)
            {
                sRes = DbConn.ErrMsg;
            }

            if (sRes == "PASSED")
            {
                int li = 0;

                ddltype.Items.Clear();

                foreach (DataRow dr in DbConn.dbDataSet.Tables["TYPECODE"].Rows)
                {
                    ddltype.Items.Add(dr["CODEDESC"].ToString());
                    ddltype.Items[li].Value = dr["CODE"].ToString().TrimEnd();

                    li++;
                }

            }

            return sRes;
        }

        /// <summary>
        /// Lists only the CPFACCNO code. Its query differs from FillddlAccountTypeCPF only in using
        /// = instead of a one-item IN, which matches the same rows.
        /// </summary>
        public string FillddlAccountType(ref DbConnect DbConn, bool bWithTrans, string sTableName, DropDownList ddltype)
        {
            string period = (string)HttpContext.Current.Session["period_selection"];
            string sCountryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToUpper();

            if (sCountryCode == "")
            {
                sCountryCode = "SINGAPORE";
            }

            // Code = 'CPFACCNO' selects the same rows as Code in ('CPFACCNO').
            string SqlStr = "select distinct CODE,CODEDESC from STATUTORY_CODES Where Code='CPFACCNO' and Country='" + sCountryCode.Replace("'", "''") + "'  order by CODEDESC ";

            bool lres = DbConn.OpenTable(SqlStr, bWithTrans, sTableName);

            string sRes = "PASSED";
            if (lres == false)
            {
                sRes = DbConn.ErrMsg;
            }

            if (sRes == "PASSED")
            {
                int li = 0;

                ddltype.Items.Clear();

                foreach (DataRow dr in DbConn.dbDataSet.Tables["TYPECODE"].Rows)
                {
                    ddltype.Items.Add(dr["CODEDESC"].ToString());
                    ddltype.Items[li].Value = dr["CODE"].ToString().TrimEnd();

                    li++;
                }

            }

            return sRes;
        }

        /// <summary>
        /// Copies six settings from the csCPFReturnToken in session into the fields, trimming
        /// trailing blanks. It must run before the query builders and OpenTable methods, because
        /// they read saccno.
        /// </summary>
        public void FillInVariable()
        {
            // Each line calls ToString on a token property, so the token must be in session and
            // each property set; otherwise a NullReferenceException is thrown.
            saccno = ((csCPFReturnToken)HttpContext.Current.Session["csCPFReturnToken"]).ssAccNo.ToString().TrimEnd();

            sTblName = ((csCPFReturnToken)HttpContext.Current.Session["csCPFReturnToken"]).ssTblName.ToString().TrimEnd();

            sWebNumAddFWLValue = ((csCPFReturnToken)HttpContext.Current.Session["csCPFReturnToken"]).ssWebNumAddFWLValue.ToString().TrimEnd();

            sWebNumCommFactorValue = ((csCPFReturnToken)HttpContext.Current.Session["csCPFReturnToken"]).ssWebNumCommFactorValue.ToString().TrimEnd();

            sWebNumInterestFWLValue = ((csCPFReturnToken)HttpContext.Current.Session["csCPFReturnToken"]).ssWebNumInterestFWLValue.ToString().TrimEnd();

            sWebNumInterestCPFContValue = ((csCPFReturnToken)HttpContext.Current.Session["csCPFReturnToken"]).ssWebNumInterestCPFContValue.ToString().TrimEnd();

        }

        /// <summary>
        /// Returns the per-employee, per-paycode query for the CDAC, MOSQ, SINDA, EUCF and COMC
        /// employee amounts, and also stores it in sqlEmpAlw.
        /// </summary>
        public string GetSQLQueryAlw()
        {
            // AMT_EE is summed per period, employee and paycode, and trial-run rows (TRIAL_RUN =
            // 'T') are skipped. The account number is placed directly in the text, with a null
            // saccno treated as empty. Because of that, this text has no $ACCNO$ placeholder,
            // while $LOGON_PERIOD$ and $QueryString$ are still left for the caller to fill.
            sqlEmpAlw = " Select P_HTRX.PERIOD,  EMPCODE, PAYCODE, Sum(Isnull(AMT_EE,0)) as AMOUNT,  isnull(FUND_AC_NO,space(0)) as FUND_AC_NO,  (Select top 1 EMP_NAME from employee where EMP_NO=EMPCODE) as EMP_NAME  from P_HTRX , Employee  Where P_HTRX.PERIOD=$LOGON_PERIOD$ and PAYCODE in ('CDAC','MOSQ','SINDA','EUCF','COMC')  and EMP_NO=EMPCODE and isnull(TRIAL_RUN,space(0)) <> 'T'  and CPFReference='" + (saccno ?? "").Replace("'", "''") + "'  $QueryString$  group by P_HTRX.Period , EMPCODE, PAYCODE  , CPFREFERENCE ";

            return sqlEmpAlw;
        }

        /// <summary>
        /// Returns the main per-employee CPF query for one period and account, with placeholders
        /// still unfilled, and stores it in sqlEmpTrx. The session's wage-hide setting adds an
        /// extra filter first.
        /// </summary>
        public string GetSQLQueryEmp()
        {

            string sIsWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string QUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // Only Y and Q add text; N, null and any other value leave strAdd empty, so every
            // employee passes this step.
            string strAdd = "";
            if (sIsWageHide == "Y") //Hide all Wages to this session user
            {
                // EMP_NO = '' combined with the later EMP_NO <> '' subquery leaves no rows at all,
                // so a hidden-wage user gets an empty result.
                strAdd += " and GTG.EMP_NO='' ";
            }

            if (sIsWageHide == "Q") //Showing only those no included in the special query string.
            {
                // QUERY is appended raw after EMP_NO<>'', so it has to be condition text that
                // starts with and or or. The employees it selects are the ones removed.
                strAdd += " and GTG.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + QUERY + ") ";
            }

            if (sIsWageHide == "N") //Showing all!
            {
            }

            // One grouped row per employee comes from the YTDEMPL and P_HTRX PDD join. Per-paycode
            // totals use correlated subqueries, so the extra PDD rows collapsed by GROUP BY do not
            // multiply them. FWL, SDF and the community funds sum AMT_ER, CPF_WAGE, NETT_WAGE and
            // TOTAL_CPF sum AMT_EE, and VOLCPF adds both. Employees whose TOTAL_CPF sum for the
            // period is 0 are excluded, and HAVING drops groups whose PDD AMT_EE total is 0. All
            // subqueries skip trial-run rows.
            sqlEmpTrx = "SELECT         AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,\t AA.PERIOD as Prd,  \t YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,        Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='FWL') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as FWL,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) ) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                   (PAYCODE='SDF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CPF_WAGE') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='NETT_WAGE') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                      and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='VOLCPF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,      isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='TOTAL_CPF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as TOTAL_CPF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CDAC') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='SINDA')  and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='COMC') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='MOSQ') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='EUCF') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,    Isnull((Select SUM(isnull(Y.CPFOWWAGE,0)) from YTDEMPL Y Where Y.EMP_CODE=YTDEMPL.EMP_CODE and Y.PERIOD=YTDEMPL.PERIOD),0) AS CPFOWWAGE,      Isnull((Select SUM(isnull(Y.CPFAWWAGE,0)) from YTDEMPL Y Where Y.EMP_CODE=YTDEMPL.EMP_CODE and Y.PERIOD=YTDEMPL.PERIOD),0) AS CPFAWWAGE       FROM       V_Employee_Status  AA, Employee GTG ,      YTDEMPL , P_HTRX PDD      WHERE      GTG.EMP_NO=AA.EMP_NO  and     ( YTDEMPL.EMP_CODE = AA.EMP_NO )  " + strAdd + "      and (YTDEMPL.PERIOD= $LOGON_PERIOD$)        and (AA.Period=YTDEMPL.PERIOD)      and EMP_CODE=PDD.EMPCODE and PDD.Period=YTDEMPL.PERIOD and     CPFREFERENCE=$ACCNO$ and isnull(TRIAL_RUN,space(0)) <> 'T'   and RTRIM(AA.EMP_NO) not in (Select RTRIM(EMPCODE) from P_HTRX MMM Where PAYCODE='TOTAL_CPF' and MMM.Period=$LOGON_PERIOD$ Group by EMPCODE Having Sum(isnull(MMM.AMT_EE,0)) = 0 )  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )     GROUP BY            YTDEMPL.PERIOD ,        YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,       CPFREFERENCE ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD    Having  SUM(ISNULL(PDD.AMT_EE ,0))  <> 0 ";

             return sqlEmpTrx;
        }


        /// <summary>
        /// Builds the same query as GetSQLQueryEmp and applies the same wage-hide rules, but writes
        /// the rows into a temporary table instead of returning them. It also overwrites sqlEmpTrx.
        /// </summary>
        public string GetSQLQueryEmpTemp()
        {

            string sIsWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string QUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            string strAdd = "";
            if (sIsWageHide == "Y") //Hide all Wages to this session user
            {
                strAdd += " and GTG.EMP_NO='' ";
            }

            if (sIsWageHide == "Q") //Showing only those no included in the special query string.
            {
                strAdd += " and GTG.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + QUERY + ") ";
            }

            if (sIsWageHide == "N") //Showing all!
            {
            }

            // SELECT ... INTO #TEMPNAMETBL creates a SQL Server local temporary table that exists
            // only on the connection that runs it. Running it a second time on the same connection
            // fails while the table still exists.
            sqlEmpTrx = "SELECT         AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,\t AA.PERIOD as Prd,  \t YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC ,        Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='FWL') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as FWL,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) ) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                   (PAYCODE='SDF') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CPF_WAGE') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='NETT_WAGE') and isnull(TRIAL_RUN,space(0)) <> 'T'                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                      and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='VOLCPF') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,      isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='TOTAL_CPF') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                  \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as TOTAL_CPF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='CDAC') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='SINDA') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='COMC') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='MOSQ') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and                    (PAYCODE='EUCF') and isnull(TRIAL_RUN,space(0)) <> 'T'                   and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )                 \t and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )                     and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,    Isnull((Select SUM(isnull(Y.CPFOWWAGE,0)) from YTDEMPL Y Where Y.EMP_CODE=YTDEMPL.EMP_CODE and Y.PERIOD=YTDEMPL.PERIOD),0) AS CPFOWWAGE,      Isnull((Select SUM(isnull(Y.CPFAWWAGE,0)) from YTDEMPL Y Where Y.EMP_CODE=YTDEMPL.EMP_CODE and Y.PERIOD=YTDEMPL.PERIOD),0) AS CPFAWWAGE   into #TEMPNAMETBL       FROM       V_Employee_Status  AA, Employee GTG ,      YTDEMPL , P_HTRX PDD      WHERE      GTG.EMP_NO=AA.EMP_NO  and     ( YTDEMPL.EMP_CODE = AA.EMP_NO )  " + strAdd + "      and (YTDEMPL.PERIOD= $LOGON_PERIOD$)        and (AA.Period=YTDEMPL.PERIOD)      and EMP_CODE=PDD.EMPCODE and PDD.Period=YTDEMPL.PERIOD and     CPFREFERENCE=$ACCNO$ and isnull(TRIAL_RUN,space(0)) <> 'T'   and RTRIM(AA.EMP_NO) not in (Select RTRIM(EMPCODE) from P_HTRX MMM Where PAYCODE='TOTAL_CPF' and MMM.Period=$LOGON_PERIOD$ Group by EMPCODE Having Sum(isnull(MMM.AMT_EE,0)) = 0 )  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )     GROUP BY            YTDEMPL.PERIOD ,        YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,       CPFREFERENCE ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD    Having  SUM(ISNULL(PDD.AMT_EE ,0))  <> 0 ";

            return sqlEmpTrx;
        }



        /// <summary>
        /// Fills and runs the allowance query from GetSQLQueryAlw and returns the rows as the
        /// EMPALW table. FillInVariable should run first so that saccno is set.
        /// </summary>
        public DataTable OpenTableRptWebCPFReturnAlw(DbToken rptToken)
        {
            string prevmonth = "20091212";
            // The session period gets "01" appended and is then cut back to six characters. 123456
            // becomes 12345601 and then 123456 again. If the session value is null, the text is
            // just "01", and Substring(0, 6) throws.
            prevmonth = (string)HttpContext.Current.Session["period_selection"] + "01";
            
            string xQuery = "";
            xQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            // A null XQuery becomes a single space, so $QueryString$ is replaced by blank text and
            // adds no filter.
            if (xQuery == null)
            {
                xQuery = " ";
            }

            string SQLqueryAlw = GetSQLQueryAlw();


            // Only the first six characters go into the quoted period literal, with any single
            // quotes doubled.
            SQLqueryAlw = SQLqueryAlw.Replace("$LOGON_PERIOD$", "'" + prevmonth.Substring(0, 6).Replace("'", "''") + "'");
            SQLqueryAlw = SQLqueryAlw.Replace("$QueryString$", xQuery);
            // GetSQLQueryAlw already placed the account number in its text, so this replacement
            // finds no $ACCNO$ and changes nothing.
            SQLqueryAlw = SQLqueryAlw.Replace("$ACCNO$", "'" + (saccno ?? "").Replace("'", "''") + "'");

            DataTable XXdt = new DataTable();
            // The new DataTable above is replaced by whatever FillDataSetForReport returns for
            // this SQL under the name EMPALW.
            XXdt = csReportFlex.FillDataSetForReport(rptToken, SQLqueryAlw, "EMPALW");

            return XXdt;
        }

        /// <summary>
        /// Fills and runs the main employee query on a new connection opened from rptToken. It
        /// returns the table named TblName, or null if the connection cannot be opened.
        /// </summary>
        public DataTable OpenTableRptWebCPFReturnTRX(DbToken rptToken, string TblName)
        {
            string SQLqueryEmp = GetSQLQueryEmp();

            string prevmonth = "20091212";

            prevmonth = (string)HttpContext.Current.Session["period_selection"] + "01";
            
            string xQuery = "";
            xQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (xQuery == null)
            {
                xQuery = " ";
            }


            // The period is derived as in OpenTableRptWebCPFReturnAlw: the session period plus
            // "01", then the first six characters.
            SQLqueryEmp = SQLqueryEmp.Replace("$LOGON_PERIOD$", "'" + prevmonth.Substring(0, 6).Replace("'", "''") + "'");
            SQLqueryEmp = SQLqueryEmp.Replace("$QueryString$", xQuery);
            // Runs after $QueryString$ is filled, so the rewrite covers the XQuery text and the
            // wage-hide clause as well as the EMPLOYEE.EMP_NO <> '' subquery. Those all end up
            // tested against the outer AA row. The match is case-sensitive, so lower-case
            // employee.emp_no stays unchanged.
            SQLqueryEmp = SQLqueryEmp.Replace("EMPLOYEE.EMP_NO", "AA.EMP_NO");
            // The $ACCNO$ placeholder becomes the quoted account number, with a null saccno sent
            // as ''.
            SQLqueryEmp = SQLqueryEmp.Replace("$ACCNO$", "'" + (saccno ?? "").Replace("'", "''") + "'");


            bool XlOK = false;

            DbConnect DbConn = new DbConnect();

            DataTable dt = new DataTable();

            dt = null;

            // If the connection cannot be opened, null is returned and no query runs.
            if (DbConn.OpenConnection(rptToken) == false)
            {
                dt = null;
            }
            else
            {
                // The success flag is not checked. If OpenTable fails, the lookup below finds no
                // table under TblName, and the DataTableCollection indexer then returns null.
                XlOK = DbConn.OpenTable(SQLqueryEmp, TblName);

                dt = DbConn.dbDataSet.Tables[TblName];
            }

            return dt;
        }

    }
}
