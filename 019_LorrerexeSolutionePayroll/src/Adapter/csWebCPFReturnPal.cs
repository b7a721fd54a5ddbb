/*
 * Builds the text of a fixed-width CPF return file for one CPF reference number and the period
 * held in the web session, and returns it as a single string of CRLF-terminated records.
 * ProcessFile copies its arguments into fields and rebuilds per-user working tables from the
 * payroll transaction, year-to-date and employee status data. It then writes a header record, up
 * to eleven summary records (one per advice code), a record per qualifying employee with extra
 * records for that employee's MOSQ, SINDA, CDAC and EUCF amounts, and a footer. Every record's
 * layout comes from OUTDSKCPF_D rows for code CPFPAL, selected by field-type prefix H, S, D or F,
 * and getStrDiskFormula turns each layout row into a padded field. The methods share totals,
 * counts, the record counter totRec and the growing FileWriterProcess string through fields. So
 * the header must run before the summary, the totals before the summary lines, and every other
 * record before the footer that reports totRec and totAmtPaid.
 */
using System; 
using System.Collections.Generic;  
using System.Data;
using System.Data.SqlClient;  
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls; 
using System.Web.Security;
using Lorrerex.DbUtil;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// Keeps all inputs and running totals for one file build in instance fields, so an instance
    /// serves one ProcessFile call at a time. Every query runs through the rptToken that
    /// ProcessFile sets up.
    /// </summary>
    public class csWebCPFReturnPal
    {
        /// <summary>
        /// Only GetTPaperSize reads this, and it returns Letter whatever the value.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Period from the session key period_selection, re-read by several methods. The
        /// working-table SQL cuts it with Substring(0, 6), which throws for a shorter value.
        /// GetSQLQueryTotal appends "01" and casts the result to DateTime in SQL, so the period
        /// must form a valid date string once a day is added.
        /// </summary>
        protected string LogonPeriod;
        /// <summary>
        /// The file being built. Each writer appends one record followed by "\r\n". ProcessFile
        /// empties it at the start and returns it at the end.
        /// </summary>
        protected string FileWriterProcess;


        /// <summary>
        /// Last SQL text built by the GetSQLQueryEmp methods; each call overwrites it.
        /// </summary>
        protected string sqlEmpTrx;
        protected string sqlEmpAlw;

        /// <summary>
        /// Set by GetIsNewFileType from the length of the CPF reference. When true, every record is
        /// padded to 150 characters and EMP fields are 15 wide. When false, processLine writes no
        /// summary records at all.
        /// </summary>
        protected bool isNewFileType = false; 
        /// <summary>
        /// Running record count. GenCPFreturnHeader resets it and counts the header, and each
        /// written summary, employee and allowance record adds one. The footer adds itself before
        /// its TCNT field is formatted, so a header, 3 summaries and 5 employee records give 9 and
        /// the footer reports 10.
        /// </summary>
        protected int totRec = 0;
        /// <summary>
        /// Monetary totals for the summary and footer records, all reset by InitVar.
        /// CountSumProcess overwrites most of them from the single totals row. totCPFp and totFWLp
        /// come from the user-entered interest values, rounded to 2 places.
        /// </summary>
        protected decimal totCPF = 0;
        protected decimal totCPFp = 0;
        protected decimal totFWL = 0;
        protected decimal totFWLp = 0; 
        protected decimal totSDF = 0;
        protected decimal totMBMF = 0;
        protected decimal totSinda = 0;
        protected decimal totCdac = 0;
        protected decimal totECF = 0;
        protected decimal totCC = 0;

        /// <summary>
        /// Per-contribution employee counts. InitVar resets them, CountSumProcess loads them from
        /// the totals row, and processLine's DCNT fields write them.
        /// </summary>
        protected decimal noMBMF = 0;
        protected decimal noSinda = 0;
        protected decimal noCdac = 0;
        protected decimal noECF = 0;
        protected decimal noCC = 0;
        protected decimal noCPF = 0;
        protected decimal noSDF = 0;


        /// <summary>
        /// Multiplier applied to COMC amounts in CountSumDetailTotal, parsed from
        /// sWebNumCommFactorValue by InitVar. A zero factor means COMC amounts are not added at
        /// all.
        /// </summary>
        protected decimal nFactor = 0;
        /// <summary>
        /// Width of the field being formatted, Col_To - Col_From + 1; for example, columns 5 to 12
        /// give 8. processLine and GenCPFReturnDetail share it and overwrite it for each layout
        /// row.
        /// </summary>
        protected int FieldSizeValue = 0;

        /// <summary>
        /// Source of the advice code 06 amount in processLine. Unlike the other amounts, it is not
        /// passed through Math.Abs first.
        /// </summary>
        protected decimal tot = 0;
        /// <summary>
        /// Grand total that the footer's TAMT field writes; computed at the end of CountSumProcess.
        /// </summary>
        protected decimal totAmtPaid = 0;
        /// <summary>
        /// Extra FWL amount from sWebNumAddFWLValue, rounded to 2 places by InitVar. The totals SQL
        /// adds it to the FWL sum, so InitVar has to run before GetSQLQueryTotal builds that SQL.
        /// </summary>
        protected decimal AdditionFWL = 0;

        /// <summary>
        /// Passed by reference through getStrDiskFormula. Empty means the CPF amount is TOTAL_CPF
        /// minus VOLCPF and per-employee allowance records are written; "VOL" and "MSO" pick the
        /// EMP field branch in getStrDiskFormula.
        /// </summary>
        protected String CPF_TYPE;

        /// <summary>
        /// Account type and CPF reference number from ProcessFile. saccno filters every
        /// working-table and totals query through CPFREFERENCE, and the EMP field writes it.
        /// </summary>
        protected String sacctype;
        protected String saccno;
        protected string sTblName;
        /// <summary>
        /// Raw form text copied by ProcessFile and converted to decimals by InitVar. The ref
        /// parameters of GetSQLQueryTotal, CountSumProcess and GenCPFreturnSumDetail are bound to
        /// three of these fields, so normalising them to "0" changes the fields themselves.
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
        /// When true, FWL is left out of totAmtPaid and advice code 08 gets a zero amount, which
        /// suppresses its summary record.
        /// </summary>
        protected bool isExcludeFWL;
        protected string sddlDateID;
        protected int ctInit = 0;

        /// <summary>
        /// Connection token from csReportFlex.GetDataConnToken, created in ProcessFile. Every query
        /// and working-table statement goes through it, so ProcessFile must run before any other
        /// method here.
        /// </summary>
        private DbToken rptToken;
        private DbConnect DbConnTemp;

        /// <summary>
        /// Employee record under construction in GenCPFReturnDetail, emptied after each write.
        /// processLine declares a local of the same name, so summary records never touch this
        /// field.
        /// </summary>
        protected string Str1 = "";
        /// <summary>
        /// Gates the count increments in CountSumDetailTotal's EmpAlwQuery branch; totals still
        /// accumulate when it is false.
        /// </summary>
        protected bool Include = false;
        protected string tmp = "";
        /// <summary>
        /// Scratch number shared by processLine, getStrDiskFormula (which zeroes it for D fields)
        /// and GenCPFReturnDetail. In GenCPFReturnDetail its zero fills the OW and AW fields of
        /// allowance records.
        /// </summary>
        protected decimal tmpNo = 0;
        /// <summary>
        /// Advice code for the current run, set from the caller's value and written by the MTH
        /// formula.
        /// </summary>
        protected string ACode = "";
        /// <summary>
        /// When true, GenCPFReturnDetail is also called for F and S status employees whose
        /// TOTAL_CPF is zero.
        /// </summary>
        protected bool ISFUND = false;

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null stays null, and string concatenation turns it into an empty
        /// literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Re-renders a user-entered number in invariant culture so it reads as a SQL numeric
        /// literal. NumberStyles.Number accepts a sign, group separators and a decimal point, so
        /// "1,234.50" under a comma-grouping culture becomes 1234.50. Anything unparseable,
        /// including null, yields "0".
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "0";
        }
  
        /// <summary>
        /// Builds a per-employee query over V_Employee_Status joined to the two working tables. It
        /// keeps only employees with a fund account, the session period and this CPF reference. The
        /// $QueryString$ marker is left for the caller to replace with an employee filter.
        /// </summary>
        public string GetSQLQueryEmpTRX()
        {
            LogonPeriod = (string)(System.Web.HttpContext.Current.Session["period_selection"]);
            // Upper-cased user id. The working tables carry it as a name suffix, so each user
            // works on separate tables.
            string culture = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();

            // The period and saccno are spliced in as literals, and saccno passes through SqlText
            // first. DISTINCT removes the repeats the transaction join would otherwise produce for
            // each employee.
            sqlEmpTrx = @" SELECT distinct  AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(AA.Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(FUND_AC_NO,space(0)) as FUND_AC_NO ,   AA.HIRED_DATE ,       AA.TERMINATION_DATE ,      AA.IS_SOCSO_OLD,      AA.PR_APPROVE_DATE, AA.INC_DATE,    AA.LAST_PAYMENT_DATE ,  AA.PAY_GROUP ,      isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,     isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,    isnull(AA.NEW_IC,space(0)) as NEW_IC ,        Isnull(YTDEMPL.CPFOWWAGE,0) AS CPFOWWAGE,      Isnull(YTDEMPL.CPFAWWAGE,0) AS CPFAWWAGE       FROM       V_Employee_Status  AA, P_HTRX PPD,       YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )     and isnull(FUND_AC_NO,space(0)) <> space(0)    and YTDEMPL.PERIOD='" + LogonPeriod + @"'       and (YTDEMPL.PERIOD= '" + LogonPeriod.ToString().TrimEnd() + @"')        and (AA.Period=YTDEMPL.PERIOD)      and PPD.PERIOD=YTDEMPL.PERIOD    and EMP_CODE=PPD.EMPCODE and PPD.Period='" + LogonPeriod.ToString().TrimEnd() + @"' and    CPFREFERENCE='" + SqlText(saccno) + @"' and  AA.EMP_STATUS is not null  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )   ";
            // Replace renames every occurrence, including the table prefixes on column names. It
            // works in one pass, so the new name, which still contains YTDEMPL, is not renamed
            // again. This method always uses the # names, whatever Sql_Limit_Access holds.
            sqlEmpTrx = sqlEmpTrx.Replace("P_HTRX", "#Temp_PHTRX_Z_" + culture);
            sqlEmpTrx = sqlEmpTrx.Replace("YTDEMPL", "#Temp_YTDEMPL_PAL_" + culture);

            return sqlEmpTrx;
        }

        /// <summary>
        /// Builds a one-row query with no FROM clause and the same column names as GetSQLQueryEmp,
        /// holding nulls, zeros, empty strings and the session period. ProcessFile uses its row
        /// when no employee qualifies, so the footer still receives a row.
        /// </summary>
        public string GetSQLQueryEmpEmpty()
        {
            LogonPeriod = (string)(System.Web.HttpContext.Current.Session["period_selection"]);
            string culture = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();

            sqlEmpTrx = @" SELECT top 1  null as Start_Date,   null as End_Date,   null as Mid_Date,   null as LStart_Date,  null as LEnd_Date,   null as LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     'F' as EMP_Status,	 '" + LogonPeriod + @"'  as Prd,  	 '" + LogonPeriod + @"'  as PERIOD ,    space(0) AS EMPCODE,     space(0)  as EMP_NO ,      space(0)  as EMP_NAME ,     space(0)  as FUND_AC_NO ,   null as HIRED_DATE ,       null as TERMINATION_DATE ,      space(0) as IS_SOCSO_OLD,      null as PR_APPROVE_DATE, null as INC_DATE,    null as LAST_PAYMENT_DATE ,  space(0) as PAY_GROUP ,      space(0)  as FUND_LEVY ,     space(0)  as National_Code ,    space(0)  as NEW_IC ,     0  as FWL,   0  as SDF,      0  as CPF_WAGE,     0  as NETT_WAGE,     0  as VOLCPF,      0  as TOTAL_CPF,      0  as CDAC,    0 as SINDA,    0  as COMC,    0  as MOSQ,    0  as EUCF,    0 AS CPFOWWAGE,      0 AS CPFAWWAGE  ";

            sqlEmpTrx = sqlEmpTrx.Replace("P_HTRX", (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture);
            sqlEmpTrx = sqlEmpTrx.Replace("YTDEMPL", (EPayrollSession.Sql_Limit_Access == "1" ? " #Temp_YTDEMPL_PAL_" : " Temp_YTDEMPL_PAL_") + culture);

            return sqlEmpTrx;
        }

        /// <summary>
        /// Main per-employee query. Each amount column is a correlated subquery over the
        /// transaction working table for one pay code, skipping TRIAL_RUN 'T' rows and matching
        /// employee and period. Most columns sum AMT_EE, SDF sums AMT_ER, and VOLCPF and TOTAL_CPF
        /// add both sides. CPFOWWAGE and CPFAWWAGE are summed across the employee's YTD rows in
        /// each GROUP BY group.
        /// </summary>
        public string GetSQLQueryEmp()
        {
            LogonPeriod = (string)(System.Web.HttpContext.Current.Session["period_selection"]);
            string culture = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();

            // VOLCPF is matched against any CPFREFERENCE listed in STATUTORY for the row's
            // company, not against saccno. The HAVING clause keeps only employees whose CPF_WAGE
            // sum is non-zero, and rows come out ordered by EMP_NO.
            sqlEmpTrx = @" SELECT   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(AA.Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(FUND_AC_NO,space(0)) as FUND_AC_NO ,   AA.HIRED_DATE ,       AA.TERMINATION_DATE ,      AA.IS_SOCSO_OLD,      AA.PR_APPROVE_DATE, AA.INC_DATE,    AA.LAST_PAYMENT_DATE ,  AA.PAY_GROUP ,      isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,     isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,    isnull(AA.NEW_IC,space(0)) as NEW_IC ,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='FWL') and CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                     and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as FWL,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='SDF') and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SDF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='CPF_WAGE')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CPF_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='NETT_WAGE')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                      and (AA.Period=P_HTRX.PERIOD) ),0)  as NETT_WAGE,     Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='VOLCPF')
                   and CPFREFERENCE in (select TRANSVALUE from STATUTORY where COMPANYCODE=P_HTRX.COMPANY)
                   and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as VOLCPF,      isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='TOTAL_CPF')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as TOTAL_CPF,      Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='CDAC')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as CDAC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='SINDA')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as SINDA,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='COMC')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as COMC,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='MOSQ')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as MOSQ,    Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='EUCF')  and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                 	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  as EUCF,    SUM(isnull(YTDEMPL.CPFOWWAGE,0)) AS CPFOWWAGE,      SUM(Isnull(YTDEMPL.CPFAWWAGE,0)) AS CPFAWWAGE       FROM       V_Employee_Status  AA,        YTDEMPL       WHERE      ( YTDEMPL.EMP_CODE = AA.EMP_NO )     and isnull(FUND_AC_NO,space(0)) <> space(0)    and YTDEMPL.PERIOD='" + LogonPeriod + @"'       and (YTDEMPL.PERIOD= '" + LogonPeriod.ToString().TrimEnd() + @"')        and (AA.Period=YTDEMPL.PERIOD)     and AA.EMP_STATUS is not null  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )       GROUP BY         
            YTDEMPL.PERIOD ,        YTDEMPL.EMP_CODE,           AA.EMP_NO ,           AA.EMP_NAME ,        FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , AA.EMP_STATUS ,      AA.PERIOD    having   Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and
                   (PAYCODE='CPF_WAGE') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
                    and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )
                  	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )
                     and (AA.Period=P_HTRX.PERIOD) ),0)  <> 0       ORDER BY AA.EMP_NO";

            // A Sql_Limit_Access value of "1" selects # session temporary tables, and anything
            // else selects permanent tables named per user. The same choice is made wherever the
            // working tables are named.
            sqlEmpTrx = sqlEmpTrx.Replace("P_HTRX", (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture);
            sqlEmpTrx = sqlEmpTrx.Replace("YTDEMPL", (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_YTDEMPL_PAL_" : "Temp_YTDEMPL_PAL_") + culture);

            return sqlEmpTrx;
        }


        /// <summary>
        /// Sums AMT_EE per employee and pay code for CDAC, MOSQ, SINDA, EUCF and COMC. It reads the
        /// LogonPeriod field, so a period must already be loaded. GenCPFReturnDetail replaces the
        /// $LOGON_PERIOD$ marker with the quoted period plus an EMPCODE condition, which limits the
        /// query to one employee.
        /// </summary>
        public string GetSQLQueryALW()
        {
            sqlEmpAlw = "Select P_HTRX.PERIOD,  EMPCODE, PAYCODE, Sum(Isnull(AMT_EE,0)) as AMOUNT,      FUND_AC_NO as FUND_AC_NO, FUND_LEVY,   (Select top 1 EMP_NAME from employee where EMP_NO=EMPCODE) as EMP_NAME  from P_HTRX , V_EMPLOYEE_STATUS AA  Where P_HTRX.PERIOD='" + LogonPeriod.ToString().TrimEnd() + @"' and PAYCODE in ('CDAC','MOSQ','SINDA','EUCF','COMC') and isnull(P_HTRX.TRIAL_RUN,space(0)) <> 'T'
  and AA.EMP_NO = EMPCODE and P_HTRX.PERIOD=AA.PERIOD 
   and P_HTRX.PERIOD=$LOGON_PERIOD$  and CPFREFERENCE='" + SqlText(saccno) + @"'  AND AA.EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' $QueryString$ )  GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE, PAYCODE, FUND_AC_NO, FUND_LEVY order by P_HTRX.EMPCODE, PAYCODE ";

            string culture = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();
            // Only P_HTRX is renamed; V_EMPLOYEE_STATUS and EMPLOYEE are read directly.
            sqlEmpAlw = sqlEmpAlw.Replace("P_HTRX", (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture);

            return sqlEmpAlw;
        }

        /// <summary>
        /// Builds a one-row query, TOP 1 over companies, whose columns are the file's counts and
        /// totals, each a subquery over the transaction working table. The ref arguments must not
        /// be null, because ToUpper is called on them.
        /// </summary>
        public string GetSQLQueryTotal(ref string sWebNumInterestCPFContValue, ref string sWebNumFWLLateValue, ref string sWebNumCommFactorValue)
        {
            // Employee filter text from the session token, followed by EMSGlobal.UserQuery; it is
            // appended to the inEmployee condition below.
            string XQuery = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;

            XQuery = XQuery + "\r\n" + EMSGlobal.UserQuery();

            // NaN in any letter case, or an empty string, is replaced by "0".
            if (sWebNumInterestCPFContValue.ToUpper() == "NAN" || sWebNumInterestCPFContValue.ToUpper() == "")
            {
                sWebNumInterestCPFContValue = "0";
            }
            if (sWebNumFWLLateValue.ToUpper() == "NAN" || sWebNumFWLLateValue.ToUpper() == "")
            {
                sWebNumInterestCPFContValue = "0";
            }
            if (sWebNumCommFactorValue.ToUpper() == "NAN" || sWebNumCommFactorValue.ToUpper() == "")
            {
                sWebNumCommFactorValue = "0";
            }

            string LogonPeriod = (string)(System.Web.HttpContext.Current.Session["period_selection"]);
            string culture = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToUpper();

            // The period plus "01" is cast to DateTime in the SQL to give the Period column.
            string PeriodNo = LogonPeriod + "01";

            string tblZ = (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture;
            // The same working table spelled in upper case; the COMC and FWL subqueries use this
            // name.
            string tblZUpper = (EPayrollSession.Sql_Limit_Access == "1" ? "#TEMP_PHTRX_Z_" : "TEMP_PHTRX_Z_") + culture;
            // Table of employees with a non-zero TOTAL_CPF under this reference or a non-zero
            // CPF_WAGE, built in ProcessFile. Only the noECF count is restricted to it.
            string tblInc = (EPayrollSession.Sql_Limit_Access == "1" ? "#Temp_PHTRX_INC_" : "Temp_PHTRX_INC_") + culture;
            // Drops rows whose employee and employer amounts cancel out. For example, AMT_EE 5
            // with AMT_ER -5 is ignored in every count and sum that uses this condition.
            string nonZero = " and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )";
            // Limits a subquery to employees that pass XQuery and UserQuery. These are appended
            // after EMP_NO IS NOT NULL, so they must be empty or begin with a connective such as
            // AND.
            string inEmployee = " AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + XQuery + " )";

            // Most columns follow one pattern: if the aggregate over all rows is non-zero, return
            // the same aggregate limited by inEmployee, else 0. noCPF and totCPF subtract VOLCPF
            // from TOTAL_CPF and take Abs, so 10 TOTAL_CPF rows and 2 VOLCPF rows give noCPF 8.
            // totFWL adds AdditionFWL, so a 300 FWL sum with 50 extra gives 350. totCPFp and
            // totFWLp are literals from SqlNumber.
            string sql = " Select top 1 'DISKETTE' as cType,  cast('" + PeriodNo + "' as DateTime) as Period, '" + SqlText(saccno) + "'  as REFNO, "
                + " isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where PAYCODE in ('TOTAL_CPF','VOLCPF', 'CDAC','MOSQ','SINDA','COMC','SDF','FWL','SDF')" + nonZero + inEmployee + "),0) as noEmployee, "
                + " Abs(case when (Isnull((Select count(empcode) from " + tblZ + " AA   Where PAYCODE='TOTAL_CPF'" + nonZero + "),0)    -  isnull((Select count(empcode) from " + tblZ + " AA   Where PAYCODE='VOLCPF'" + nonZero + "),0)    <> 0) then "
                + "  Isnull((Select count(empcode) from " + tblZ + " AA   Where PAYCODE='TOTAL_CPF'" + nonZero + inEmployee + "),0)    -  isnull((Select count(empcode) from " + tblZ + " AA   Where PAYCODE='VOLCPF'" + nonZero + inEmployee + "),0)    else 0 end ) as noCPF, "
                + " case when (isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where PAYCODE='CDAC'" + nonZero + "),0) <> 0 ) then   isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where PAYCODE='CDAC'" + nonZero + inEmployee + "),0) else 0 end as noCDAC, "
                + " case when (isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where PAYCODE='MOSQ'" + nonZero + "),0) <> 0 ) then  isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where  PAYCODE='MOSQ'" + nonZero + inEmployee + "),0) else 0 end as noMBMF, "
                + " case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + tblZ + " AA   Where  PAYCODE='SINDA'" + nonZero + "),0) <> 0) then  isnull((Select count(distinct empcode)  from " + tblZ + " AA   Where PAYCODE='SINDA'" + nonZero + inEmployee + "),0) else 0 end as noSINDA, "
                + " case when (isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where AA.EMPCODE in (Select EMPCODE from " + tblInc + ")  and PAYCODE='EUCF'" + nonZero + "),0) <> 0) then  isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where  AA.EMPCODE in (Select EMPCODE from " + tblInc + ")  and PAYCODE='EUCF'" + nonZero + inEmployee + "),0) else 0 end as noECF, "
                + " COALESCE((SELECT COUNT(EMPCODE) FROM " + tblZUpper + " WHERE (COALESCE(AMT_EE,0)+COALESCE(AMT_ER,0)<>0) AND PAYCODE='COMC'" + inEmployee + "), 0) NOCOMC,  "
                + " case when (isnull((Select Abs(sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0)))  from " + tblZ + " AA   Where PAYCODE='SDF'" + nonZero + "),0)<>0) then  isnull((Select count(empcode)  from " + tblZ + " AA   Where PAYCODE='SDF'" + nonZero + inEmployee + "),0) else 0 end as noSDF, "
                + " case when ((isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where  PAYCODE='FWL'" + nonZero + "),0) <> 0)) then  isnull((Select count(Distinct AA.EMPCODE) from " + tblZ + " AA   Where PAYCODE='FWL'" + nonZero + inEmployee + "),0) else 0 end as noFWL,  "
                + " Abs(case when (Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + tblZ + " AA   Where PAYCODE='TOTAL_CPF'" + nonZero + "),0)    -  isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + tblZ + " AA   Where PAYCODE='VOLCPF'" + nonZero + "),0)    <> 0) then "
                + "  Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + tblZ + " AA   Where PAYCODE='TOTAL_CPF'" + nonZero + inEmployee + "),0)    -  isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + tblZ + " AA   Where PAYCODE='VOLCPF'" + nonZero + inEmployee + "),0)    else 0 end ) as totCPF, "
                + " case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))   from " + tblZ + " AA   Where  PAYCODE='CDAC'" + nonZero + "),0) <> 0 ) then  isnull((Select Abs(sum(isnull(AMT_EE,0)))   from " + tblZ + " AA     Where PAYCODE='CDAC'" + nonZero + inEmployee + "),0) else 0 end as totCDAC, "
                + " case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + tblZ + " AA     Where PAYCODE='MOSQ'" + nonZero + "),0) <>0) then  isnull((Select Abs( sum(isnull(AMT_EE,0)))  from " + tblZ + " AA   Where PAYCODE='MOSQ'" + nonZero + inEmployee + "),0) else 0 end as totMBMF, "
                + " case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + tblZ + " AA   Where  PAYCODE='SINDA'" + nonZero + "),0) <> 0) then  isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + tblZ + " AA   Where PAYCODE='SINDA'" + nonZero + inEmployee + "),0) else 0 end as totSINDA, "
                + " case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + tblZ + " AA   Where PAYCODE='EUCF'" + nonZero + "),0) <> 0 ) then  isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + tblZ + " AA   Where PAYCODE='EUCF'" + nonZero + inEmployee + "),0) else 0 end as totECF, "
                + " COALESCE((SELECT SUM(AMT_EE) FROM " + tblZUpper + " WHERE (COALESCE(AMT_EE,0)+COALESCE(AMT_ER,0)<>0) AND PAYCODE='COMC'" + inEmployee + "), 0) TOTCOMC, "
                + " COALESCE((SELECT SUM(AMT_EE) FROM " + tblZUpper + " WHERE (COALESCE(AMT_EE,0)+COALESCE(AMT_ER,0)<>0) AND PAYCODE='FWL'" + inEmployee + "), 0)+" + AdditionFWL.ToString() + " totFWL, "
                + " case when (isnull((Select Abs(sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0)))  from " + tblZ + " AA   Where PAYCODE='SDF'" + nonZero + "),0)<>0) then  isnull((Select Abs(sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0)))  from " + tblZ + " AA   Where PAYCODE='SDF'" + nonZero + inEmployee + "),0) else 0 end as totSDF, "
                + SqlNumber(sWebNumInterestCPFContValue) + " as totCPFp, " + SqlNumber(sWebNumCPFLateValue) + "  as totFWLp  from companies ";

            return sql;
        }


        /// <summary>
        /// Returns Letter for every ReportType.
        /// </summary>
        private FlexCel.Core.TPaperSize GetTPaperSize(ReportType reportType)
        {
            switch (reportType)
            {
                default:
                    return TPaperSize.Letter;
            }
        }

        /// <summary>
        /// True only when saccno, ignoring trailing spaces, is exactly 15 characters; an empty
        /// reference gives false. The result is also stored in isNewFileType, which the record
        /// writers read. saccno must not be null, because the length check calls ToString on it.
        /// </summary>
        protected bool GetIsNewFileType()
        {

            if (saccno != "")
            {
                if (saccno.ToString().TrimEnd().Length == 15)
                {
                    this.isNewFileType = true;
                }
                else
                {
                    this.isNewFileType = false;
                }

            }
            else
            {
                this.isNewFileType = false;
            }
            return isNewFileType;
        }

        /// <summary>
        /// Writes the header record from the H00-H99 layout rows in FieldType order. It resets
        /// totRec and refreshes isNewFileType, so it must be the first writer. The layout's first
        /// row is passed as the data row because header fields read no employee columns. With no
        /// layout rows the header is an empty line, or 150 spaces in the 15-character format.
        /// </summary>
        protected void GenCPFreturnHeader(string AdvCode)
        {
            totRec = 0;
            DataTable dtTemp = new DataTable();
            this.GetIsNewFileType();

            string sql = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFPAL' and FieldType between 'H00' and 'H99' order by FieldType ";

            dtTemp = csReportFlex.FillDataSetForReport(rptToken, sql, "OUTDSKCPF_D");

            string tmp = "";
            char c = Convert.ToChar(" ");

            // Fields are simply concatenated, so FieldType order fixes each field's position;
            // Col_From and Col_To only set widths.
            foreach (DataRow dtTempRow in dtTemp.Rows)
            {
                tmp += getStrDiskFormula(dtTempRow, dtTemp.Rows[0], isNewFileType, ref CPF_TYPE, AdvCode);
            }

            if (isNewFileType)
            {
                c = Convert.ToChar(" ");
                tmp = tmp.PadRight(150, Convert.ToChar(" "));
            }
            this.FileWriterProcess = this.FileWriterProcess + tmp + "\r\n";
            // The header is record 1.
            totRec++;

        }

        /// <summary>
        /// Writes one summary record for an advice code from the S00-S99 layout. SAMT fields take
        /// that code's amount in cents, DCNT fields its employee count and ADV fields the code
        /// itself; other formulas go through getStrDiskFormula. The record is written only when
        /// allowPrint ends up true and the 15-character format is in use.
        /// </summary>
        protected void processLine(string AdViceCode, string AdvCode)
        {
            bool allowPrint = false;
            DataTable Dt = new DataTable();
            string sql = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFPAL' and FieldType between 'S00' and 'S99' order by FieldType ";
            Dt = csReportFlex.FillDataSetForReport(rptToken, sql, "OUTDSKCPF_D");
            string Str1 = "";
            string strFormular = "";
            FieldSizeValue = 0;

            foreach (DataRow dtrow in Dt.Rows)
            {
                tmpNo = 0;
                // Col_From and Col_To must hold integers; the layout table defines every field's
                // width here.
                FieldSizeValue = Convert.ToInt32(dtrow["Col_To"].ToString().TrimEnd()) - Convert.ToInt32(dtrow["Col_From"].ToString().TrimEnd()) + 1;
                strFormular = dtrow["formula_code"].ToString().TrimEnd();
                // Amounts go out as whole cents, zero-padded: totCPF 1234.567 becomes 123456, and
                // 0000123456 in a 10-wide field. Codes outside 01 to 11 leave tmpNo at 0.
                if (strFormular == "SAMT")
                {
                    if (AdViceCode == "01")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totCPF) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "02")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totMBMF) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "03")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totSinda) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "04")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totCdac) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "05")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totECF) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "06")
                    {
                        tmpNo = Math.Truncate(tot * (new Decimal(100)));
                    }
                    else if (AdViceCode == "07")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totCPFp) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "08")
                    {
                        if (isExcludeFWL)
                        {
                            // A zero amount also leaves allowPrint false, so no 08 record is
                            // written when FWL is excluded.
                            tmpNo = 0;
                        }
                        else
                        {
                            // The extra FWL amount is already part of totFWL from the totals
                            // query.
                            tmpNo = Math.Truncate(Math.Abs(totFWL) * (new Decimal(100)));
                        }
                    }
                    else if (AdViceCode == "09")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totFWLp) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "10")
                    {
                        tmpNo = Math.Truncate(Math.Abs(totCC) * (new Decimal(100)));
                    }
                    else if (AdViceCode == "11")
                    {
                        // SDF is floored to whole dollars before scaling, so 12.75 gives 1200
                        // rather than 1275.
                        tmpNo = Convert.ToDecimal(Math.Floor(Math.Abs(totSDF)) * (new Decimal(100)));
                    }

                    // Code 01 always prints; any other code prints only when its amount is
                    // non-zero. If a layout has several SAMT fields, the last one decides, and a
                    // layout with none leaves allowPrint false.
                    if (AdViceCode == "01")
                    {
                        allowPrint = true;
                    }
                    else
                    {
                        allowPrint = tmpNo != 0;
                    }

                    Str1 += Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                }
                else if (strFormular == "DCNT")
                {
                    // Only codes 02, 03, 04, 05 and 10 have counts; every other code writes a zero
                    // count.
                    if (AdViceCode == "02")
                    {
                        tmpNo = noMBMF;
                    }
                    else if (AdViceCode == "03")
                    {
                        tmpNo = noSinda;
                    }
                    else if (AdViceCode == "04")
                    {
                        tmpNo = noCdac;
                    }
                    else if (AdViceCode == "05")
                    {
                        tmpNo = noECF;
                    }
                    else if (AdViceCode == "10")
                    {
                        tmpNo = noCC;
                    }
                    else
                    {
                        tmpNo = 0;
                    }
                    Str1 += Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                }
                else if (strFormular == "ADV")
                {
                    // The advice code is appended as it is, without being padded to the layout
                    // width.
                    Str1 += AdViceCode;
                }
                else
                {
                    Str1 += getStrDiskFormula(dtrow, dtrow, this.isNewFileType, ref CPF_TYPE, AdvCode);
                }
            }
            if (allowPrint)
            {
                if (isNewFileType)
                {
                    Str1 = Str1.PadRight(150, Convert.ToChar(" "));
                    this.FileWriterProcess = this.FileWriterProcess + Str1 + "\r\n";
                    totRec++;
                }
            }
        }

        /// <summary>
        /// Adds one data row into the running totals. "EmpQuery" rows from GetSQLQueryEmp add FWL
        /// (unless excluded), SDF and CPF. "EmpAlwQuery" rows from GetSQLQueryALW add the amount
        /// for the row's pay code and, when Include is set, raise that code's count.
        /// CountSumProcess later overwrites these totals whenever the totals query returns a row.
        /// </summary>
        protected void CountSumDetailTotal(string cType, System.Data.DataRow DtData)
        {
            if (cType == "EmpQuery")
            {
                // CPF_TYPE is compared with "" only, so null takes the else branch and adds
                // TOTAL_CPF whole.
                if (CPF_TYPE == "")
                {

                    if (!isExcludeFWL)
                    {
                        // A null column reads as DBNull, whose ToString is empty, so this check
                        // keeps Convert.ToDecimal from receiving DBNull.
                        if (DtData["FWL"].ToString() != "")
                        {
                            totFWL += Convert.ToDecimal(DtData["FWL"].ToString());
                        }
                        else
                        {
                            totFWL += 0;
                        }
                    }

                    if (DtData["SDF"].ToString() != "")
                    {
                        totSDF += Convert.ToDecimal(DtData["SDF"]);
                    }
                    else
                    {
                        totSDF += 0;
                    }

                    // Statutory
                    if (DtData["TOTAL_CPF"].ToString() != "")
                    {
                        // VOLCPF needs no null check because the query wraps it in Isnull;
                        // TOTAL_CPF 800 with VOLCPF 50 adds 750.
                        totCPF = totCPF + Convert.ToDecimal(DtData["TOTAL_CPF"]) - Convert.ToDecimal(DtData["VOLCPF"]);
                    }
                    else
                    {
                        totCPF = totCPF + 0 - Convert.ToDecimal(DtData["VOLCPF"]);
                    }
                }
                else
                {
                    if (DtData["TOTAL_CPF"].ToString() != "")
                    {
                        totCPF += Convert.ToDecimal(DtData["TOTAL_CPF"]);
                    }
                    else
                    {
                        totCPF += 0;
                    }
                }
            }

            if (cType == "EmpAlwQuery")
            {
                if (DtData["PAYCODE"].ToString().TrimEnd() == "MOSQ")
                {
                    totMBMF += Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noMBMF += 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "SINDA")
                {
                    totSinda += Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noSinda += 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "CDAC")
                {
                    totCdac += Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noCdac += 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "EUCF")
                {
                    totECF += Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noECF += 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "COMC")
                {
                    // COMC adds the amount times nFactor, so 4.00 with a 0.5 factor adds 2.00. A
                    // zero factor adds nothing, though the count still rises when Include is set.
                    if (nFactor != 0)
                    {
                        totCC += (Convert.ToDecimal(DtData["AMOUNT"]) * nFactor);
                    }
                    if (Include)
                    {
                        noCC += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the totals used by the summary and footer records. It runs the employee query and
        /// feeds each row to CountSumDetailTotal, then runs the totals query and copies its row
        /// into the fields, then derives totAmtPaid. InitVar must run first, because the totals SQL
        /// embeds AdditionFWL.
        /// </summary>
        protected void CountSumProcess(ref string sWebNumInterestCPFContValue, ref string sWebNumFWLLateValue, ref string sWebNumCommFactorValue)
        {
            string sqlQuery = GetSQLQueryEmp();
            string XQuery = "";
            XQuery = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
            XQuery = XQuery + "\r\n" + EMSGlobal.UserQuery();

            string Profile = EPayrollSession.sProfileID.ToUpper();
            // Replace leaves the text unchanged where a marker is absent; of these markers, only
            // $QueryString$ occurs in the text from GetSQLQueryEmp.
            sqlQuery = sqlQuery.Replace("$LOGON_PERIOD$", "'" + LogonPeriod + "'");
            sqlQuery = sqlQuery.Replace("$LOGONPERIOD$", "'" + LogonPeriod + "'");
            sqlQuery = sqlQuery.Replace("$PROFCODE$", Profile);
            sqlQuery = sqlQuery.Replace("$TVALUE$", SqlText(saccno));
            sqlQuery = sqlQuery.Replace("$TTYPE$", SqlText(sacctype));
            sqlQuery = sqlQuery.Replace("$QueryString$", XQuery);
            sqlQuery = sqlQuery.Replace("$ACCNO$", "'" + SqlText(saccno) + "'");
             
            DataTable dtEmpTrx = new DataTable();

            dtEmpTrx = csReportFlex.FillDataSetForReport(rptToken, sqlQuery, "EMPTRX");

            string cType = "EmpQuery";

            foreach (DataRow dtrow in dtEmpTrx.Rows)
            {
                CountSumDetailTotal(cType, dtrow);
            }

            // Normalises the three ref values, which are the class's own fields when the call
            // comes through GenCPFreturnSumDetail.
            sqlQuery = GetSQLQueryTotal(ref sWebNumInterestCPFContValue, ref sWebNumFWLLateValue, ref sWebNumCommFactorValue);
            sqlQuery = sqlQuery.Replace("$LOGON_PERIOD$", "'" + LogonPeriod + "'");

            XQuery = "";
            XQuery = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
            XQuery = XQuery + "\r\n" + EMSGlobal.UserQuery();

            Profile = EPayrollSession.sProfileID.ToUpper();
            sqlQuery = sqlQuery.Replace("$LOGON_PERIOD$", "'" + LogonPeriod + "'");
            sqlQuery = sqlQuery.Replace("$PROFCODE$", Profile);
            sqlQuery = sqlQuery.Replace("$TVALUE$", SqlText(saccno));
            sqlQuery = sqlQuery.Replace("$TTYPE$", SqlText(sacctype));
            sqlQuery = sqlQuery.Replace("$QueryString$", XQuery);

            DataTable dtEmpTrxMain = new DataTable();
            dtEmpTrxMain = csReportFlex.FillDataSetForReport(rptToken, sqlQuery, "EMPALW");

            cType = "EmpAlwQuery";

            // The totals query is TOP 1, so this loop runs at most once. If companies holds no
            // row, the totals stay as CountSumDetailTotal left them and the counts stay at zero.
            foreach (DataRow dtrow in dtEmpTrxMain.Rows)
            {
                // DataRow lookups by name ignore case, so totCOMC and noCOMC find the TOTCOMC and
                // NOCOMC columns. totCPF keeps its sign here, but the SQL has already applied Abs
                // to it.
                totCPF = Convert.ToDecimal(dtrow["totCPF"]);
                totCdac = Math.Abs(Convert.ToDecimal(dtrow["totCDAC"]));
                totCC = Math.Abs(Convert.ToDecimal(dtrow["totCOMC"]));
                totMBMF = Math.Abs(Convert.ToDecimal(dtrow["totMBMF"]));
                totSinda = Math.Abs(Convert.ToDecimal(dtrow["totSINDA"]));
                totECF = Math.Abs(Convert.ToDecimal(dtrow["totECF"]));
                totSDF = Math.Abs(Convert.ToDecimal(dtrow["totSDF"]));
                // totFWL is loaded even when FWL is excluded; the exclusion applies only in
                // totAmtPaid and in processLine's code 08.
                totFWL = Math.Abs(Convert.ToDecimal(dtrow["totFWL"]));

                noCC = Math.Abs(Convert.ToDecimal(dtrow["noCOMC"]));
                noCPF = Math.Abs(Convert.ToDecimal(dtrow["noCPF"]));
                noSDF = Math.Abs(Convert.ToDecimal(dtrow["noSDF"]));
                noCdac = Math.Abs(Convert.ToDecimal(dtrow["noCDAC"]));
                noECF = Math.Abs(Convert.ToDecimal(dtrow["noECF"]));
                noSinda = Math.Abs(Convert.ToDecimal(dtrow["noSINDA"]));
                noMBMF = Math.Abs(Convert.ToDecimal(dtrow["noMBMF"]));
            }
            // Adds every amount, truncating SDF to whole dollars. CPF 1000, MBMF 20, CDAC 5, ECF
            // 2, FWL 300, CPF interest 10 and SDF 12.75 give 1349, or 1049 with FWL excluded.
            if (isExcludeFWL)
            {
                totAmtPaid = totCPF + Math.Abs(totMBMF) + Math.Abs(totCdac) + Math.Abs(totSinda) + Math.Abs(totCC) + Math.Abs(totECF) + Math.Abs(totCPFp) + Math.Abs(totFWLp) + Math.Truncate(Math.Abs(totSDF));
            }
            else
            {
                totAmtPaid = totCPF + Math.Abs(totMBMF) + Math.Abs(totCdac) + Math.Abs(totSinda) + Math.Abs(totCC) + Math.Abs(totECF) + Math.Abs(totFWL) + Math.Abs(totCPFp) + Math.Abs(totFWLp) + Math.Truncate(Math.Abs(totSDF));
            }
        }

        /// <summary>
        /// Builds the summary block. InitVar resets totals and parses the form values,
        /// CountSumProcess computes the totals, and processLine then runs for advice codes 01 to
        /// 11. That fixed order is the order in which the summary records appear.
        /// </summary>
        protected void GenCPFreturnSumDetail(string AdvCode, ref string sWebNumInterestCPFContValue, ref string sWebNumFWLLateValue, ref string sWebNumCommFactorValue)
        {
            InitVar();

            CountSumProcess(ref sWebNumInterestCPFContValue, ref sWebNumFWLLateValue, ref sWebNumCommFactorValue);

            processLine("01", AdvCode);
            processLine("02", AdvCode);
            processLine("03", AdvCode);
            processLine("04", AdvCode);
            processLine("05", AdvCode);
            processLine("06", AdvCode);
            processLine("07", AdvCode);
            processLine("08", AdvCode);
            processLine("09", AdvCode);
            processLine("10", AdvCode);
            processLine("11", AdvCode);
        }

        /// <summary>
        /// Zeroes all totals and counts and parses the form text with Convert.ToDecimal under the
        /// current culture. A null string gives 0, while an empty or non-numeric string throws
        /// FormatException. Interest and extra FWL values are rounded to 2 places with the default
        /// to-even rule, so 2.345 becomes 2.34.
        /// </summary>
        protected void InitVar()
        {
            totCPF = 0;
            totCPFp = Math.Round(Convert.ToDecimal(sWebNumInterestCPFContValue), 2);
            totFWL = 0;
            totFWLp = Math.Round(Convert.ToDecimal(sWebNumInterestFWLValue), 2);
            AdditionFWL = Math.Round(Convert.ToDecimal(sWebNumAddFWLValue), 2);
            totSDF = 0;
            totMBMF = 0;
            totSinda = 0;
            totCdac = 0;
            totCC = 0;
            totECF = 0;
            noMBMF = 0;
            noSinda = 0;
            noCPF = 0;
            noSDF = 0;
            noCdac = 0;
            noECF = 0;
            noCC = 0;
            nFactor = Convert.ToDecimal(sWebNumCommFactorValue);
        }

        /// <summary>
        /// Reformats a fund account number. With ExcludeS, a leading S or T is dropped (T1234567A
        /// becomes 1234567A), and an A or B account ending in "-" gets Z in place of the dash
        /// (A123- becomes A123Z). Without ExcludeS, an account that does not start with S or T gets
        /// an S prefix (1234567A becomes S1234567A).
        /// </summary>
        protected string GetCPFACT(string FundAct, bool ExcludeS)
        {
            string S = "";
            int i = 0;
            if (ExcludeS)
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) == "S" || FundAct.Substring(0, 1) == "T")
                    {
                        FundAct = FundAct.Substring(1, FundAct.Length - 1);
                    }
                    else if (FundAct.Substring(FundAct.Length - 1, 1) == "-" && (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B"))
                    {
                        FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                    }
                }
            }
            else
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) != "S" & FundAct.Substring(0, 1) != "T")
                    {
                        if (FundAct.Substring(FundAct.Length - 1, 1) == "-" & (FundAct.Substring(FundAct.Length - 1, 1) == "A" || FundAct.Substring(FundAct.Length - 1, 1) == "B"))
                        {
                            FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                        }
                        FundAct = "S" + FundAct;
                    }
                }
            }

            // At a dot, only the first character after it is kept and the rest dropped, so
            // S1234.56 becomes S12345. An account without a dot passes through unchanged, and an
            // empty account gives an empty result.
            i = FundAct.IndexOf(".");
            if (i == FundAct.Length) { throw new Exception("Invalid Fund Account:" + FundAct); }
            if (i > 0)
                S = FundAct.Substring(0, i) + FundAct.Substring(i + 1, 1);
            else
                S = FundAct;
            S = S.Replace(".", "");
            return S;
        }

        /// <summary>
        /// Formats one layout row as a fixed-width field, Col_To - Col_From + 1 wide, or 15 for EMP
        /// in the 15-character format. SPC, FIX, EMP, YMTH and MTH return right after the width
        /// step. Other codes go to a branch on FieldType's first letter: H header, S summary, D
        /// detail, F footer. Unknown codes give spaces in H, S and F fields, and in D fields an
        /// empty string that the caller pads.
        /// </summary>
        protected string getStrDiskFormula(System.Data.DataRow dtTempRow, System.Data.DataRow dtEmpRow, bool isNewFileType, ref string CPF_TYPE, string AdvCode)
        {
            string strEmpNo = "";
            string strEmpFIN = "";
            string strEmpNAT = "";

            ACode = AdvCode;

            // All three sources are the CPF reference, so EMP writes saccno whichever CPF_TYPE
            // branch is taken.
            strEmpNo = saccno;
            strEmpFIN = saccno;
            strEmpNAT = saccno;

            decimal decFromValue;
            decFromValue = 0;
            string strReturnValue = "";
            string Str = "";
            decFromValue = Convert.ToDecimal(dtTempRow["Col_To"]) - Convert.ToDecimal(dtTempRow["Col_From"]) + 1;

            if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP" && isNewFileType == true)
            {
                decFromValue = 15;
            }

            bool skipBottom = false;

            skipBottom = false;
            // len and totalLen both equal Col_To - 1, so the pad widths built from their
            // difference below are 0 or 1. Short values are therefore left for the width step to
            // pad.
            int len = Convert.ToInt32(Convert.ToDecimal(dtTempRow["Col_To"])) - 1;
            int totalLen = Convert.ToInt32(Convert.ToDecimal(dtTempRow["Col_To"])) - 1;
            if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "SPC")
            {
                // SPC therefore yields an empty value, which the width step turns into a field of
                // spaces.
                strReturnValue = strReturnValue.PadRight(len - totalLen - 1 + 1, Convert.ToChar(" ")); skipBottom = true;
            }

            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "FIX")
            {
                // FIX writes the layout's Value column, cut or right-padded with spaces to the
                // width. Fixed text is therefore left-aligned, while most other values are
                // right-aligned.
                strReturnValue = dtTempRow["ValueData"].ToString().TrimEnd();
                if (strReturnValue.Length > decFromValue)
                {
                    strReturnValue = strReturnValue.Substring(0, Convert.ToInt32(decFromValue));
                }
                else if (strReturnValue.Length < decFromValue)
                {
                    strReturnValue = strReturnValue.PadRight(Convert.ToInt32(decFromValue), Convert.ToChar(" "));
                }
                skipBottom = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP")
            {
                // In the 15-character format the account is used untrimmed and the width is 15;
                // otherwise trailing spaces are trimmed before the width step.
                if (isNewFileType == true)
                {
                    decFromValue = 15;
                    if (CPF_TYPE == "VOL")
                    {
                        strReturnValue = strEmpFIN;
                    }
                    else if (CPF_TYPE == "MSO")
                    {
                        strReturnValue = strEmpNAT;
                    }
                    else
                    {
                        strReturnValue = strEmpNo;
                    }
                    skipBottom = true;
                }
                else
                {
                    if (CPF_TYPE == "VOL")
                    {
                        strReturnValue = strEmpFIN.ToString().TrimEnd();
                    }
                    else if (CPF_TYPE == "MSO")
                    {
                        strReturnValue = strEmpNAT.ToString().TrimEnd();
                    }
                    else
                    {
                        if (strEmpNo != "")
                        {
                            strReturnValue = strEmpNo.ToString().TrimEnd();
                        }
                        else
                        {
                            strReturnValue = "";
                        }
                    }

                    skipBottom = true;
                }
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "YMTH")
            {
                // YMTH writes the session period as stored.
                strReturnValue = LogonPeriod;
                skipBottom = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "YMD")
            {
                // YMD is today's date as yyyyMMdd, zero-padded by hand. It is not in the
                // early-return group, so a YMD row goes on to the field-type branch.
                System.DateTime dte = System.DateTime.Now;
                strReturnValue = Convert.ToString(dte.Year);
                if (dte.Month < 10)
                {
                    strReturnValue = strReturnValue + "0" + Convert.ToString(dte.Month);
                }
                else
                {
                    strReturnValue = strReturnValue + Convert.ToString(dte.Month);
                }
                if (dte.Day < 10)
                {
                    strReturnValue = strReturnValue + "0" + Convert.ToString(dte.Day);
                }
                else
                {
                    strReturnValue = strReturnValue + Convert.ToString(dte.Day);
                }
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "MTH")
            {
                // MTH writes the advice code passed in.
                strReturnValue = ACode;
                skipBottom = true;
            }

            // Every ".00" is removed, so 150.00 becomes 150.
            if (strReturnValue.Contains(".00"))
            {
                strReturnValue = strReturnValue.Replace(".00", "");
            }
            // Longer values are cut from the right; shorter ones are right-aligned with leading
            // spaces, so ABC in a 6-wide field becomes three spaces followed by ABC.
            if (strReturnValue.Length > decFromValue)
            {
                Str = strReturnValue.Substring(0, Convert.ToInt32(decFromValue));
            }
            else if (strReturnValue.Length <= decFromValue)
            {
                Str = strReturnValue.PadLeft(Convert.ToInt32(decFromValue), Convert.ToChar(" "));
            }
            else
            {
                Str = strReturnValue;
            }
            if (skipBottom == true)
            {
                return Str;
            }

            // FIELDTYPE must have at least one character; its first letter selects the record
            // section.
            string FieldType = dtTempRow["FIELDTYPE"].ToString().TrimEnd();
            string Formula_Code = dtTempRow["Formula_Code"].ToString().TrimEnd();
            FieldType = FieldType.Substring(0, 1);
            if (FieldType == "H")
            {
                if (Formula_Code == "RSV")
                {
                    strReturnValue = strReturnValue.PadRight(len - totalLen + 1, Convert.ToChar(" "));
                }
                else if (Formula_Code == "ADV")
                {
                    strReturnValue = strReturnValue.PadRight(len - totalLen + 1, Convert.ToChar(" "));
                }
                // TIM writes the current time as HHmmss on a 24-hour clock.
                if (Formula_Code == "TIM")
                {
                    DateTime dte = System.DateTime.Now;
                    if (dte.Hour < 10)
                    {
                        strReturnValue = "0" + Convert.ToString(dte.Hour);
                    }
                    else
                    {
                        strReturnValue = Convert.ToString(dte.Hour);
                    }
                    if (dte.Minute < 10)
                    {
                        strReturnValue = strReturnValue + "0" + Convert.ToString(dte.Minute);
                    }
                    else
                    {
                        strReturnValue = strReturnValue + Convert.ToString(dte.Minute);
                    }
                    if (dte.Second < 10)
                    {
                        strReturnValue = strReturnValue + "0" + Convert.ToString(dte.Second);
                    }
                    else
                    {
                        strReturnValue = strReturnValue + Convert.ToString(dte.Second);
                    }
                }
                // Header values are cut or right-aligned with spaces to the width, as in the early
                // step.
                if (strReturnValue.Length > decFromValue)
                {
                    Str = strReturnValue.Substring(0, Convert.ToInt32(decFromValue));
                }
                else if (strReturnValue.Length <= decFromValue)
                {
                    Str = strReturnValue.PadLeft(Convert.ToInt32(decFromValue), Convert.ToChar(" "));
                }
                else
                {
                    Str = strReturnValue;
                }
            }
            else if (FieldType == "S")
            {
                // Summary fields keep the blank from the early step unless a value was produced.
                if (strReturnValue != "")
                {
                    Str = strReturnValue;
                }

            }
            else if (FieldType == "D")
            {
                // The data row must have a FUND_AC_NO column, since it is read for every D field;
                // rows from GetSQLQueryEmp and GetSQLQueryALW both have one.
                string strFUND_AC = dtEmpRow["FUND_AC_NO"].ToString().TrimEnd();
                tmpNo = 0;
                if (Formula_Code == "NAM")
                {
                    strReturnValue = dtEmpRow["EMP_NAME"].ToString().TrimEnd();
                }
                else if (Formula_Code == "IC-ID")
                {
                    // IC-ID is T when the fund account starts with T, and S otherwise, including
                    // when the account is empty.
                    if (strFUND_AC != "")
                    {
                        if (dtEmpRow["FUND_AC_NO"].ToString().TrimEnd().Substring(0, 1) == "T")
                        {
                            strReturnValue = "T";
                        }
                        else
                        {
                            strReturnValue = "S";
                        }
                    }
                    else
                    {
                        strReturnValue = "S";
                    }
                }
                else if (Formula_Code == "EMPE2")
                {
                    strReturnValue = GetCPFACT(dtEmpRow["FUND_AC_NO"].ToString().TrimEnd(), false);
                }
                else if (Formula_Code == "EMPE")
                {
                    strReturnValue = GetCPFACT(dtEmpRow["FUND_AC_NO"].ToString().TrimEnd(), true);
                }
                // Detail values are only cut to width here; GenCPFReturnDetail pads them on the
                // right.
                if (strReturnValue.Length > decFromValue)
                {
                    Str = strReturnValue.Substring(0, Convert.ToInt32(decFromValue));
                }
                else
                {
                    Str = strReturnValue;
                }
            }
            else if (FieldType == "F")
            {
                // TCNT writes the record count and TAMT the paid total in whole cents, both
                // zero-padded; totAmtPaid 1349 in a 12-wide field gives 000000134900.
                if (Formula_Code == "TCNT")
                {
                    strReturnValue = Convert.ToString(totRec).PadLeft(Convert.ToInt32(decFromValue), Convert.ToChar("0"));
                }
                else if (Formula_Code == "TAMT")
                {
                    strReturnValue = Convert.ToString(Math.Truncate(totAmtPaid * (new Decimal(100)))).PadLeft(Convert.ToInt32(decFromValue), Convert.ToChar("0"));
                }

                if (strReturnValue.Length > decFromValue)
                {
                    Str = strReturnValue.Substring(0, Convert.ToInt32(decFromValue));
                }
                else if (strReturnValue.Length < decFromValue)
                {
                    Str = strReturnValue.PadLeft(Convert.ToInt32(decFromValue), Convert.ToChar(" "));
                }
                else if (strReturnValue != "")
                {
                    Str = strReturnValue;
                }

            }

            return Str;
        }

        /// <summary>
        /// Writes one employee's record from the D00-D99 layout. When CPF_TYPE is empty, it adds
        /// one record for each MOSQ, SINDA, CDAC or EUCF amount that employee has. Every field is
        /// cut or right-padded with spaces to its width, and totRec rises by one per record
        /// written.
        /// </summary>
        protected void GenCPFReturnDetail(System.Data.DataRow dtEmpTrxMainRow, string AdviseCode)
        {
            ACode = AdviseCode;
            LogonPeriod = (string)(System.Web.HttpContext.Current.Session["period_selection"]);
            string sqlDetail = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where [Code]='CPFPAL' and FIELDTYPE between 'D00' and 'D99'  order by FIELDTYPE ";
            DataTable dtTemp = new DataTable();
            dtTemp = csReportFlex.FillDataSetForReport(rptToken, sqlDetail, "OUTDSKCPF_D");

            // Each layout row becomes one field appended to Str1, in FieldType order.
            foreach (DataRow dtTempRow in dtTemp.Rows)
            {
                int len = Convert.ToInt32(dtTempRow["Col_To"]) - 1;
                int totalLen = Convert.ToInt32(dtTempRow["Col_From"]) - 1;
                this.FieldSizeValue = Convert.ToInt32(dtTempRow["Col_To"]) - Convert.ToInt32(dtTempRow["Col_From"]) + 1;

                if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP" && isNewFileType == true)
                {
                    this.FieldSizeValue = 15;
                }
                if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "MTH")
                {
                    tmp = ACode;
                }
                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "OW")
                {
                    // OW and AW write the wage in cents, dropping anything from the decimal point
                    // on and zero-padding. 2500.50 becomes 250050, or 00250050 in an 8-wide field,
                    // and a negative wage writes zeros.
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) >= 0)
                    {
                        tmp = Convert.ToString(Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) * (new Decimal(100)));
                        int l = tmp.IndexOf('.');
                        tmp = l > -1 ? tmp.Remove(l) : tmp;
                        tmp = tmp.PadLeft(FieldSizeValue, Convert.ToChar("0"));
                    }
                    else
                    {
                        tmp = Convert.ToString(Convert.ToString("0").PadLeft(this.FieldSizeValue, Convert.ToChar("0")));
                    }
                }
                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "AW")
                {
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) >= 0)
                    {
                        tmp = Convert.ToString(Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) * (new Decimal(100)));
                        int l = tmp.IndexOf('.');
                        tmp = l > -1 ? tmp.Remove(l) : tmp;
                        tmp = tmp.PadLeft(this.FieldSizeValue, Convert.ToChar("0"));
                    }
                    else
                    {
                        tmp = "0".PadLeft(this.FieldSizeValue, Convert.ToChar("0"));
                    }
                }
                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "PAYC")
                {
                    // The employee's own record always carries pay code 01.
                    tmp = "01";
                }
                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "PAY")
                {
                    // With CPF_TYPE empty, the amount is TOTAL_CPF minus VOLCPF, made positive and
                    // written in cents, so 800 and 50 give 75000.
                    if (string.IsNullOrEmpty(CPF_TYPE))
                    {
                        tmpNo = Math.Truncate(Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["TOTAL_CPF"]) - Convert.ToDecimal(dtEmpTrxMainRow["VOLCPF"])) * (new Decimal(100)));
                    }
                    else
                    {
                        tmpNo = Math.Truncate(Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["TOTAL_CPF"])) * (new Decimal(100)));
                    }

                    tmp = Convert.ToString(tmpNo);
                    int l = tmp.IndexOf('.');
                    tmp = l > -1 ? tmp.Remove(l) : tmp;
                    tmp = tmp.PadLeft(this.FieldSizeValue, Convert.ToChar("0"));
                }
                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMPS")
                {
                    // Status Z, F or S is written as L; any other status is written as stored.
                    if (dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "Z" || dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "F" || dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "S")
                    {
                        tmp = "L";
                    }
                    else
                    {
                        tmp = dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd();
                    }
                }
                else
                {
                    tmp = getStrDiskFormula(dtTempRow, dtEmpTrxMainRow, this.isNewFileType, ref CPF_TYPE, ACode);
                }

                if (tmp.Contains(".00"))
                {
                    tmp = tmp.Replace(".00", "");
                }

                // Every field ends up exactly FieldSizeValue wide: longer values are cut and
                // shorter ones padded on the right with spaces.
                if (tmp.Length > this.FieldSizeValue)
                {
                    tmp = tmp.Substring(0, Convert.ToInt32(this.FieldSizeValue));
                }
                else if (tmp.Length < this.FieldSizeValue)
                {
                    tmp = tmp.PadRight(Convert.ToInt32(FieldSizeValue), Convert.ToChar(" "));
                }
                Str1 += tmp;
            }

            // The employee record is padded to 150 characters only in the 15-character format.
            if (isNewFileType)
            {
                Str1 = Str1.PadRight(150, Convert.ToChar(" "));
            }
            // Written unconditionally, so every employee passed in gets a record even when all its
            // amounts are zero.
            this.FileWriterProcess = this.FileWriterProcess + Str1 + "\r\n";
            Str1 = "";
            totRec++;

            // Allowance records follow only when CPF_TYPE is empty or null.
            if (CPF_TYPE == "" || CPF_TYPE == null)
            {

                Str1 = "";
                tmpNo = 0;
                string sqlAlw = GetSQLQueryALW();
                // The period marker is replaced with the quoted period plus an EMPCODE condition,
                // so the query returns only this employee's rows.
                sqlAlw = sqlAlw.Replace("$LOGON_PERIOD$", "'" + LogonPeriod + @"' and EMPCODE='" + SqlText(dtEmpTrxMainRow["EMP_NO"].ToString().TrimEnd()) + @"' ");
                string XQuery = "";
                XQuery = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
                string Profile = EPayrollSession.sProfileID.ToUpper();

                sqlAlw = sqlAlw.Replace("$PROFCODE$", Profile);
                sqlAlw = sqlAlw.Replace("$TVALUE$", SqlText(saccno));
                sqlAlw = sqlAlw.Replace("$TTYPE$", SqlText(sacctype));
                // Here $QueryString$ receives only the token's XQuery, without
                // EMSGlobal.UserQuery.
                sqlAlw = sqlAlw.Replace("$QueryString$", XQuery);

                // One row per pay code for this employee, ordered by pay code.
                DataTable dtEmpAlw = csReportFlex.FillDataSetForReport(rptToken, sqlAlw, "EMPALWSUM");

                foreach (DataRow dtEmpAlwrow in dtEmpAlw.Rows)
                {
                    if (dtEmpAlwrow["EMPCODE"].ToString().TrimEnd() != "")
                    {
                        // COMC rows build no fields and, by the check below, produce no record.
                        if (dtEmpAlwrow["PAYCODE"].ToString().TrimEnd() != "COMC")
                        {
                            // The D layout is reused. OW and AW become zeros from tmpNo, PAYC maps
                            // MOSQ, SINDA, CDAC and EUCF to 02 to 05, PAY is the amount in whole
                            // cents and EMPS is blank. Name and account come from the allowance
                            // row. The query's pay-code list guarantees each non-COMC row matches
                            // one of the four PAYC cases.
                            foreach (DataRow dtTempRow in dtTemp.Rows)
                            {
                                FieldSizeValue = Convert.ToInt32(dtTempRow["Col_To"]) - Convert.ToInt32(dtTempRow["Col_From"]) + 1;

                                if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP" && isNewFileType == true)
                                {
                                    this.FieldSizeValue = 15;
                                }
                                if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "OW")
                                {
                                    tmp = Convert.ToString(tmpNo).PadLeft(Convert.ToInt32(this.FieldSizeValue), Convert.ToChar("0"));
                                }
                                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "AW")
                                {
                                    tmp = Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                                }
                                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "PAYC")
                                {
                                    if (dtEmpAlwrow["PAYCODE"].ToString().TrimEnd() == "MOSQ")
                                    {
                                        tmp = "02";
                                    }
                                    else if (dtEmpAlwrow["PAYCODE"].ToString().TrimEnd() == "SINDA")
                                    {
                                        tmp = "03";
                                    }
                                    else if (dtEmpAlwrow["PAYCODE"].ToString().TrimEnd() == "CDAC")
                                    {
                                        tmp = "04";
                                    }
                                    else if (dtEmpAlwrow["PAYCODE"].ToString().TrimEnd() == "EUCF")
                                    {
                                        tmp = "05";
                                    }
                                }
                                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "PAY")
                                {
                                    // The amount is made positive, so -2.50 writes 250.
                                    tmp = Convert.ToString(Math.Truncate(Math.Abs(Convert.ToDecimal(dtEmpAlwrow["Amount"]) * (new Decimal(100)))));
                                    tmp = tmp.PadLeft(Convert.ToInt32(this.FieldSizeValue), Convert.ToChar("0"));
                                }
                                else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMPS")
                                {
                                    tmp = " ";
                                }
                                else
                                {
                                    tmp = getStrDiskFormula(dtTempRow, dtEmpAlwrow, this.isNewFileType, ref CPF_TYPE, ACode);
                                }
                                if (tmp.Length > FieldSizeValue)
                                {
                                    tmp = tmp.Substring(0, Convert.ToInt32(this.FieldSizeValue));
                                }
                                else if (tmp.Length < FieldSizeValue)
                                {
                                    tmp = tmp.PadRight(Convert.ToInt32(FieldSizeValue), Convert.ToChar(" "));
                                }
                                Str1 += tmp;
                            }
                        }

                        // Zero-amount rows write nothing, and the reset below discards the text
                        // built for them.
                        if (Convert.ToDecimal(dtEmpAlwrow["Amount"]) != 0 & dtEmpAlwrow["PAYCODE"].ToString().TrimEnd() != "COMC")
                        {
                            if (isNewFileType)
                            {
                                // Allowance records get the same 150-character padding in the
                                // 15-character format.
                                Str1 = Str1.PadRight(150, Convert.ToChar(" "));
                            }

                            this.FileWriterProcess = this.FileWriterProcess + Str1 + "\r\n";
                            Str1 = "";
                            totRec++;

                        }
                        Str1 = "";
                    }
                }
            }
        }


        /// <summary>
        /// Writes the footer from the F00-F99 layout. totRec is incremented before the fields are
        /// built, so TCNT counts the footer itself. ProcessFile passes its own FileWriterProcess
        /// field as the ref argument, so appending through this.FileWriterProcess updates the same
        /// string.
        /// </summary>
        protected void GenCPFreturnFooter(ref string FileWriterProcess, System.Data.DataRow dtEmpRow, string AdvCode)
        {
            ACode = AdvCode;
            string sqlDetail = "Select Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter from OUTDSKCPF_D Where [Code]='CPFPAL' and FIELDTYPE between 'F00' and 'F99'  order by FIELDTYPE ";
            DataTable dtTemp = new DataTable();
            dtTemp = csReportFlex.FillDataSetForReport(rptToken, sqlDetail, "OUTDSKCPF_D");

            string tmp = "";
            totRec++;

            foreach (DataRow dtTempRow in dtTemp.Rows)
            {
                tmp += getStrDiskFormula(dtTempRow, dtEmpRow, isNewFileType, ref CPF_TYPE, ACode);
            }

            if (isNewFileType)
            {
                tmp = tmp.PadRight(150, Convert.ToChar(" "));
            }
            this.FileWriterProcess = this.FileWriterProcess + tmp + "\r\n";
            tmp = "";
        }

        /// <summary>
        /// Builds the complete file and returns its text. It reads the period and access settings
        /// from the session, copies the arguments into fields and rebuilds the per-user working
        /// tables. It then writes header, summary, employee records and footer, drops the permanent
        /// working tables and closes dbconn. WebNumAdviseCodeValue becomes the advice code written
        /// in every record.
        /// </summary>
        public string ProcessFile(DbConnect dbconn, string acctype, string accno, string WebNumAddFWLValue, string WebNumCommFactorValue
        , string WebNumInterestFWLValue, string WebNumInterestCPFContValue, string WebNumFWLLateValue, string WebNumCPFLateValue
        , string WebNumAdviseCodeValue, string WebNumChestFactorValue, string ddlDateID, bool isFWLExclude, string sortbyitem)
        {

            LogonPeriod = (string)(System.Web.HttpContext.Current.Session["period_selection"]);
            // Wage-hide setting from the token. "Y" adds conditions that keep only empty employee
            // codes; "Q" excludes employees matching the token's WQUERY filter.
            string strAccessType = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SIsWageHIde;
            string strAccessRight1 = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).WQUERY;

            String culture = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SUserId.ToString().TrimEnd().ToUpper();

            // Three forms of the wage-hide condition, for tables whose employee column is EMPCODE,
            // EMP_CODE or EMP_NO.
            string cmdquery1 = string.Empty;
            string cmdquery2 = string.Empty;
            string cmdquery3 = string.Empty;
            string strquery = string.Empty;
            bool suc = true;

            if (strAccessType == "Y")
            {
                cmdquery1 = cmdquery1 + " and AA.EMPCODE='' ";
                cmdquery2 = cmdquery2 + " and AA.EMP_CODE='' ";
                cmdquery3 = cmdquery3 + " and AA.EMP_NO='' ";
            }
            else if (strAccessType == "Q")
            {
                cmdquery1 = cmdquery1 + " and AA.EMPCODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + strAccessRight1 + ") ";
                cmdquery2 = cmdquery2 + " and AA.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + strAccessRight1 + ") ";
                cmdquery3 = cmdquery3 + " and AA.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + strAccessRight1 + ") ";
            }

            bool isFund = false;

            // Clears the output and the per-run counter before any record is written.
            FileWriterProcess = "";
            ctInit = 0;
            rptToken = new DbToken();
            rptToken = csReportFlex.GetDataConnToken();

            // The caller's connection is stored in the session under CPF_DbConn; the queries in
            // this class run through rptToken instead.
            System.Web.HttpContext.Current.Session["CPF_DbConn"] = dbconn;


            // These fields feed the working-table SQL, InitVar and every record writer, so they
            // are set before the first statement runs.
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
            this.isExcludeFWL = isFWLExclude;
            sddlDateID = ddlDateID;

            //Delete temp table
            suc = csReportFlex.UpdateQuery2(rptToken, ((EPayrollSession.Sql_Limit_Access == "1") ? "Drop table #Temp_PHTRX_Z_" + culture : "Drop table Temp_PHTRX_Z_" + culture));

            //Insert temp table
            strquery = "Create Table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture + @"([ID] [int] not null,
[PERIOD] [nchar](6) NULL,
[CYCLE] [nchar](1) NULL,
[EMPCODE] [nchar](12) NULL,
[NO] [int] NULL,
[PAYCODE] [nchar](20) NULL,

[AMT_EE] [float] NULL,
[AMT_ER] [float] NULL,

[DEPARTMENT] [nchar](12) NULL,
[COSTCENTER] [nchar](12) NULL,
[CATEGORY] [nchar](12) NULL,
[COMPANY] [nchar](12) NULL,
[TRANSTYPE] [nchar](8) NULL,
[CPFREFERENCE] [nvarchar](50) NULL,
[CPFTYPE] [nchar](1) NULL,
[CURR_CODE] [nchar](12) NULL,
[FAMOUNT] [float] NULL,

[RATE] [float] NULL,

[FREQUENCY] [float] NULL,
[OT_TYPE] [varchar](15) NULL,
[DESCR] [nchar](50) NULL,
[DAY] [float] NULL,
[HOUR] [float] NULL,

[HOURLYRATE] [float] NULL,

[DAILYRATE] [float] NULL,

[DAILYAMT] [float] NULL,

[HOURLYAMT] [float] NULL,

[SCURR_CODE] [nchar](12) NULL,
[FCURR_CODE] [nchar](40) NULL,
[EXCHANGE_RATE] [float] NULL,

[FAMOUNT_EE] [float] NULL,

[FAMOUNT_ER] [float] NULL,

[CV_AMT_EE] [float] NULL,

[CV_AMT_ER] [float] NULL,
[BASE_EXCHANGE_RATE] [float] NULL,
[FACTOR] [float] NULL,
[BATCH_GROUP] [nvarchar](25) NULL,
[TRIAL_RUN] [nvarchar](1) NULL,
[SPLIT_AMT] [varchar](1) NULL,
[SECTION] [nvarchar](12) NULL,
[DIVISION] [nvarchar](12) NULL,
[CLASSIFICATION_CODE] [nvarchar](12) NULL
" + ((EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : "CONSTRAINT pk_Temp_PHTRX_Z_" + culture + " PRIMARY KEY (ID)) ;\r\n") +
"INSERT INTO " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture + @"
Select ID,PERIOD,CYCLE,EMPCODE,NO,PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE," + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" AMT_ER ,DEPARTMENT,COSTCENTER,CATEGORY,COMPANY,TRANSTYPE,CPFREFERENCE,
CPFTYPE,CURR_CODE,FAMOUNT," + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + @" RATE ,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR," + Query.Decrypt("HOURLYRATE", EPayrollSession.IsEncrypt) + @" HOURLYRATE, 
" + Query.Decrypt("DAILYRATE", EPayrollSession.IsEncrypt) + @" DAILYRATE," + Query.Decrypt("DAILYAMT", EPayrollSession.IsEncrypt) +
@" DAILYAMT," + Query.Decrypt("HOURLYAMT", EPayrollSession.IsEncrypt) + @" HOURLYAMT,SCURR_CODE,
FCURR_CODE,EXCHANGE_RATE," + Query.Decrypt("FAMOUNT_EE", EPayrollSession.IsEncrypt) + @" FAMOUNT_EE," + Query.Decrypt("FAMOUNT_ER", EPayrollSession.IsEncrypt)
+ @" FAMOUNT_ER, 
" + Query.Decrypt("CV_AMT_EE", EPayrollSession.IsEncrypt) + @" CV_AMT_EE," + Query.Decrypt("CV_AMT_ER", EPayrollSession.IsEncrypt) +
@" CV_AMT_ER ,BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,
SPLIT_AMT,SECTION,DIVISION,CLASSIFICATION_CODE from P_HTRX  AA where Period='" + LogonPeriod + @"' and  CPFREFERENCE='" + SqlText(saccno) + @"' and isnull(AA.TRIAL_RUN,space(0)) <> 'T'
UNION 
Select ID,PERIOD,CYCLE,EMPCODE,NO,PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE," + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) +
@" AMT_ER,DEPARTMENT,COSTCENTER,CATEGORY,COMPANY,TRANSTYPE,CPFREFERENCE,
CPFTYPE,CURR_CODE,FAMOUNT," + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + @" RATE ,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR," + Query.Decrypt("HOURLYRATE", EPayrollSession.IsEncrypt) +
@" HOURLYRATE, " + Query.Decrypt("DAILYRATE", EPayrollSession.IsEncrypt) + @" DAILYRATE," + Query.Decrypt("DAILYAMT", EPayrollSession.IsEncrypt) + @" DAILYAMT," + Query.Decrypt("HOURLYAMT", EPayrollSession.IsEncrypt) + @" HOURLYAMT,SCURR_CODE,
FCURR_CODE,EXCHANGE_RATE," + Query.Decrypt("FAMOUNT_EE", EPayrollSession.IsEncrypt) + @" FAMOUNT_EE," + Query.Decrypt("FAMOUNT_ER", EPayrollSession.IsEncrypt) +
@" FAMOUNT_ER, " + Query.Decrypt("CV_AMT_EE", EPayrollSession.IsEncrypt) + @" CV_AMT_EE," + Query.Decrypt("CV_AMT_ER", EPayrollSession.IsEncrypt) + @" CV_AMT_ER,BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,
SPLIT_AMT,SECTION,DIVISION,CLASSIFICATION_CODE 
from P_HTRX  AA where Period='" + LogonPeriod + @"' 
and EMPCODE in (select EMPCODE from P_HTRX where PERIOD=AA.Period and P_HTRX.TRIAL_RUN=AA.TRIAL_RUN and CPFREFERENCE='" + SqlText(saccno) + @"')
and isnull(AA.TRIAL_RUN,space(0)) <> 'T'
and PAYCODE='VOLCPF'";

            // Creates and fills the transaction working table. It holds this period's non-trial
            // rows for the CPF reference, plus the VOLCPF rows of every employee with rows under
            // that reference. Amount and rate columns pass through Query.Decrypt according to
            // EPayrollSession.IsEncrypt, and UNION removes duplicate rows. The preceding drop
            // clears the previous run's table.
            suc = csReportFlex.UpdateQuery2(rptToken, strquery);

            //Delete temp table
            suc = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + culture);
            //Insert temp table
            strquery = "CREATE TABLE " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + culture + @"([ID] [int] ,[EMP_CODE] [nchar](12) NOT NULL,[PERIOD] [nchar](6) NOT NULL,[CYCLE] [nchar](1) NOT NULL,
[CPFOWWAGE] [float] NULL,[CPFAWWAGE] [float] NULL,[EMPLOYEECPF] [float] NULL,[EMPLOYERCPF] [float] NULL,[OTWAGE] [float] NULL,[NPLWAGE] [float] NULL,
[NPLDAY] [float] NULL,[ABSENTDAY] [float] NULL,[WORKDAY] [float] NULL,[GROSSWAGE] [float] NULL,[GRP_BASIC] [float] NULL,[GRP_ALLOWANCE] [float] NULL,
[GRP_TOTAL] [float] NULL,[GRP_C_SHIFT] [float] NULL,[GRP_1_SHIFT] [float] NULL,[GRP_2_SHIFT] [float] NULL,[GRP_3_SHIFT] [float] NULL,[GRP_4_SHIFT] [float] NULL,
[GRP_5_SHIFT] [float] NULL,[GRP_6_SHIFT] [float] NULL,[GRP_AVG_SHIFT] [float] NULL,[GRP_D_RATE] [float] NULL,[GRP_H_RATE] [float] NULL,[ACTUAL_AW_PAID] [float] NULL,
[OWCPFEMPEE] [float] NULL,[OWCPFEMPER] [float] NULL,[AWCPFEMPEE] [float] NULL,[AWCPFEMPER] [float] NULL,[NSPOT] [float] NULL,[NSPSHIFT] [float] NULL,[NSPALLW] [float] NULL,
[NSPDAILY] [float] NULL,[NSPRATE] [float] NULL,[MSOWAGE] [float] NULL,[MSO] [float] NULL,[BONUSP] [float] NULL,[BONUSPEE] [float] NULL,[BONUSPER] [float] NULL,
[ADJCPFWAGE] [float] NULL,[CPFMAXBAL] [float] NULL,[MSOADDWAGE] [float] NULL,[MSOADD] [float] NULL,[UNIONWAGE] [float] NULL,[ORI_OWWAGE] [float] NULL,[ORI_AWWAGE] [float] NULL
" + ((EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : "CONSTRAINT pk_#Temp_YTDEMPL_Z_" + culture + " PRIMARY KEY (EMP_CODE,Period,CYCLE)) ;\r\n") +

"INSERT INTO " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + culture + @"
Select ID,EMP_CODE,PERIOD,CYCLE," + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + @" CPFOWWAGE ," + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + @" CPFAWWAGE ," + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + @" EMPLOYEECPF ," + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + @" EMPLOYERCPF ," + Query.Decrypt("OTWAGE", EPayrollSession.IsEncrypt) + @" OTWAGE ," + Query.Decrypt("NPLWAGE", EPayrollSession.IsEncrypt) + @" NPLWAGE ," + Query.Decrypt("NPLDAY", EPayrollSession.IsEncrypt) + @" NPLDAY ,
" + Query.Decrypt("ABSENTDAY", EPayrollSession.IsEncrypt) + @" ABSENTDAY ," + Query.Decrypt("WORKDAY", EPayrollSession.IsEncrypt) + @" WORKDAY ," + Query.Decrypt("GROSSWAGE", EPayrollSession.IsEncrypt) + @" GROSSWAGE ," + Query.Decrypt("GRP_BASIC", EPayrollSession.IsEncrypt) + @" GRP_BASIC ," + Query.Decrypt("GRP_ALLOWANCE", EPayrollSession.IsEncrypt) + @" GRP_ALLOWANCE ," + Query.Decrypt("GRP_TOTAL", EPayrollSession.IsEncrypt) + @" GRP_TOTAL ," + Query.Decrypt("GRP_C_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_C_SHIFT ," + Query.Decrypt("GRP_1_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_1_SHIFT ," + Query.Decrypt("GRP_2_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_2_SHIFT ,
" + Query.Decrypt("GRP_3_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_3_SHIFT ," + Query.Decrypt("GRP_4_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_4_SHIFT ," + Query.Decrypt("GRP_5_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_5_SHIFT ," + Query.Decrypt("GRP_6_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_6_SHIFT ," + Query.Decrypt("GRP_AVG_SHIFT", EPayrollSession.IsEncrypt) + @" GRP_AVG_SHIFT ," + Query.Decrypt("GRP_D_RATE", EPayrollSession.IsEncrypt) + @" GRP_D_RATE ," + Query.Decrypt("GRP_H_RATE", EPayrollSession.IsEncrypt) + @" GRP_H_RATE ," + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @" ACTUAL_AW_PAID ," + Query.Decrypt("OWCPFEMPEE", EPayrollSession.IsEncrypt) + @" OWCPFEMPEE ," + Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + @" OWCPFEMPER ,
" + Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + @" AWCPFEMPEE," + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + @" AWCPFEMPER, " + Query.Decrypt("NSPOT", EPayrollSession.IsEncrypt) + @" NSPOT ," + Query.Decrypt("NSPSHIFT", EPayrollSession.IsEncrypt) + @" NSPSHIFT ," + Query.Decrypt("NSPALLW", EPayrollSession.IsEncrypt) + @" NSPALLW ," + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + @" NSPDAILY ," + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + @" NSPRATE ," + Query.Decrypt("MSOWAGE", EPayrollSession.IsEncrypt) + @" MSOWAGE ," + Query.Decrypt("MSO", EPayrollSession.IsEncrypt) + @" MSO ," + Query.Decrypt("BONUSP", EPayrollSession.IsEncrypt) + @" BONUSP ," + Query.Decrypt("BONUSPEE", EPayrollSession.IsEncrypt) + @" BONUSPEE ," + Query.Decrypt("BONUSPER", EPayrollSession.IsEncrypt) + @" BONUSPER ,
" + Query.Decrypt("ADJCPFWAGE", EPayrollSession.IsEncrypt) + @" ADJCPFWAGE ," + Query.Decrypt("CPFMAXBAL", EPayrollSession.IsEncrypt) + @" CPFMAXBAL ," + Query.Decrypt("MSOADDWAGE", EPayrollSession.IsEncrypt) + @" MSOADDWAGE ," + Query.Decrypt("MSOADD", EPayrollSession.IsEncrypt) + @" MSOADD ," + Query.Decrypt("UNIONWAGE", EPayrollSession.IsEncrypt) + @" UNIONWAGE ," + Query.Decrypt("ORI_OWWAGE", EPayrollSession.IsEncrypt) + @" ORI_OWWAGE ," + Query.Decrypt("ORI_AWWAGE", EPayrollSession.IsEncrypt) + @" ORI_AWWAGE 
from YTDEMPL AA where Period='" + LogonPeriod + @"' " + cmdquery2;

            // Creates and fills the YTD working table for the period with the wage-hide condition
            // applied; the permanent form is keyed on employee, period and cycle.
            suc = csReportFlex.UpdateQuery2(rptToken, strquery);

            //Delete temp table
            suc = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_EMPSTATUS_Z_" : "Temp_EMPSTATUS_Z_") + culture);

            //Insert temp table
            strquery = "Create Table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_EMPSTATUS_Z_" : "Temp_EMPSTATUS_Z_") + culture + @" (EMP_Status nvarchar(1),PERIOD nchar(6) not null,Start_Date datetime,End_Date datetime,
Mid_Date datetime,LStart_Date datetime,LEnd_Date datetime,LMid_Date datetime,cLperiod int,cTperiod int,cPeriod int,EMP_NO nchar(12) not null,
EMP_NAME nchar(50),SURNAME nvarchar(20),MIDDLENAME nvarchar(20),FIRSTNAME nvarchar(20),EMP_ALIAS nchar(30),EMP_NATIVE_NAME nvarchar(50),
BLOOD_TYPE nchar(4),FWL_TO_PR_DATE datetime,DOB datetime,SEX nchar(1),MARITAL_STATUS nchar(1),SEX_TITLE nchar(8),DEPENDENT_CHILD int,RACE_CODE nchar(12),
NATIONAL_CODE nchar(12),RELIGION_CODE nchar(12),OLD_IC nchar(18),NEW_IC nchar(18),PASSPORT_NO nchar(18),PASSPORT_ISSUE_DATE datetime,PASSPORT_EXPIRE_DATE datetime,
PASSPORT_VALIDITY datetime,IC_COLOR nchar(1),IC_CHECK_NO nchar(2),PR_APPROVE_DATE datetime,PAY_GROUP nchar(8),MESSAGE1 nchar(50),MESSAGE2 nchar(50),IC_EXPIRED_DATE datetime,
SPOUSE_MARRIED_DATE datetime,E_PASS nchar(250),DOBCTRY nchar(16),HIRED_DATE datetime,SUPERVISORCODE2 nchar(12),SUPERVISORNAME2 nchar(50),CITIZEN_CODE nchar(12),CLASSIFICATION_CODE nchar(12),
EDUCATION_CODE nchar(12),PHOTOGRAPH image,HIDE_WAGE nchar(40),PAY_TYPE nchar(25),MID_MTH_AMT float,MID_MTH_PERCENT float,BONUS_FACTOR float,BASE_WAGE float,INCREMENT float,FUND_AC_NO nchar(18),
FUND_LEVY nchar(12),BATCH_NO nchar(12),INCOME_TAX_AC_NO nchar(18),IS_CHG_FUND nchar(40),CATEGORY nchar(8),WP_TYPE nchar(40),EMP_PASS_ISSUE_DATE datetime,EMP_PASS_EFFECTIVE datetime,WORKPERMIT_DURATION int,
EMP_PASS_EXPIRY datetime,EMP_PASS_CANCEL datetime,RENEWAL nchar(40),TERMINATION_STATUS nchar(2),TERMINATION_DATE datetime,IS_SEMI_MTH nchar(1),LAST_PAYMENT_DATE datetime,BRANCH_CODE nchar(12),LOCATION_CODE nchar(12),
EMP_PASS_AC_NO nchar(18),BENEFIT_SCHEME nchar(12),LOCAL_CURR_CODE nchar(8),FCURR_CODE nchar(8),STOP_STDATE datetime,STOP_ENDDATE datetime,NK_NO nchar(2),RFUND_CODE1 nchar(8),RFUND_CODE2 nchar(8),HRS_WORK_PERYEAR float,DAY_WORK_PERWEEK float, 
NPLRATE_FMLR_CODE nchar(2),IS_CP22A_OLD nchar(2),FUND_INITIAL nchar(3),JOB_GRADE_CODE nchar(12),DAYRATE_FMLR_CODE nchar(2),SERVICE_CODE nchar(8),SVS_PERIOD nchar(1),SERVICE_POINT float,POINT_AMT float,SVS_PERCENT float,LEAVE_SCHEME nvarchar(20), 
TOTAL_SERVAMT float,SUPERVISOR_CODE nvarchar(12),SUPERVISOR_CODE2 nvarchar(12),SUPERVISOR_CODE3 nvarchar(12),STIN nvarchar(12),STIN2 nvarchar(12),STIN3 nvarchar(12),INC_DATE datetime,IS_SOCSO_OLD nchar(1),CATEGORY_CODE nvarchar(12),FUND_CLASS nchar(1)
" + ((EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : "CONSTRAINT pk_#Temp_EMPSTATUS_Z_" + culture + " PRIMARY KEY  (EMP_NO,PERIOD)); \r\n") +
"Insert into " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_EMPSTATUS_Z_" : "Temp_EMPSTATUS_Z_") + culture + @"
Select * From V_EMPLOYEE_STATUS  AA where Period='" + LogonPeriod + @"' " + cmdquery3;

            // Copies the period's employee status rows with Select *, so the view's columns must
            // match the CREATE list in number and order.
            suc = csReportFlex.UpdateQuery2(rptToken, strquery);

            //Delete temp table
            suc = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_INC_" : "Temp_PHTRX_INC_") + culture);
            //Insert temp table
            strquery = @"Create Table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_INC_" : "Temp_PHTRX_INC_") + culture + @"([EMPCODE] [nchar](12) Not Null
" + ((EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : @"Constraint pk_#Temp_PHTRX_INC_" + culture + @"  Primary Key (EMPCODE)); 
") +
"Insert Into " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_INC_" : "Temp_PHTRX_INC_") + culture +
@"
Select DISTINCT EMPCODE  
FROM 
(Select EMPCODE  
From " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture + @" 
where  PAYCODE='TOTAL_CPF' AND ISNULL(TRIAL_RUN,space(0)) <> 'T' 
and  CPFREFERENCE='" + SqlText(saccno) + @"' 
GROUP BY EMPCODE HAVING SUM(ISNULL(AMT_EE,0)) <> 0 
UNION 
Select EMPCODE From " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#TEMP_PHTRX_Z_" : "TEMP_PHTRX_Z_") + culture + @" 
Where PAYCODE='CPF_WAGE' AND ISNULL(TRIAL_RUN,space(0)) <> 'T' 
GROUP BY EMPCODE
HAVING  SUM(ISNULL(AMT_EE, 0)) <> 0
) BB ";
            // Creates the table of employees with a non-zero TOTAL_CPF employee share under this
            // reference or a non-zero CPF_WAGE; GetSQLQueryTotal uses it only for the noECF count.
            suc = csReportFlex.UpdateQuery2(rptToken, strquery);

            strquery = "CREATE TABLE " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_PAL_" : "Temp_YTDEMPL_PAL_") + culture + @"([ID] [int] Not Null ,[EMP_CODE] [nchar](12) NOT NULL,[PERIOD] [nchar](6) NOT NULL,[CYCLE] [nchar](1) NOT NULL,
[CPFOWWAGE] [float] NULL,[CPFAWWAGE] [float] NULL,[EMPLOYEECPF] [float] NULL,[EMPLOYERCPF] [float] NULL,[OTWAGE] [float] NULL,[NPLWAGE] [float] NULL,
[NPLDAY] [float] NULL,[ABSENTDAY] [float] NULL,[WORKDAY] [float] NULL,[GROSSWAGE] [float] NULL,[GRP_BASIC] [float] NULL,[GRP_ALLOWANCE] [float] NULL,
[GRP_TOTAL] [float] NULL,[GRP_C_SHIFT] [float] NULL,[GRP_1_SHIFT] [float] NULL,[GRP_2_SHIFT] [float] NULL,[GRP_3_SHIFT] [float] NULL,[GRP_4_SHIFT] [float] NULL,
[GRP_5_SHIFT] [float] NULL,[GRP_6_SHIFT] [float] NULL,[GRP_AVG_SHIFT] [float] NULL,[GRP_D_RATE] [float] NULL,[GRP_H_RATE] [float] NULL,[ACTUAL_AW_PAID] [float] NULL,
[OWCPFEMPEE] [float] NULL,[OWCPFEMPER] [float] NULL,[AWCPFEMPEE] [float] NULL,[AWCPFEMPER] [float] NULL,[NSPOT] [float] NULL,[NSPSHIFT] [float] NULL,[NSPALLW] [float] NULL,
[NSPDAILY] [float] NULL,[NSPRATE] [float] NULL,[MSOWAGE] [float] NULL,[MSO] [float] NULL,[BONUSP] [float] NULL,[BONUSPEE] [float] NULL,[BONUSPER] [float] NULL,
[ADJCPFWAGE] [float] NULL,[CPFMAXBAL] [float] NULL,[MSOADDWAGE] [float] NULL,[MSOADD] [float] NULL,[UNIONWAGE] [float] NULL,[ORI_OWWAGE] [float] NULL,[ORI_AWWAGE] [float] NULL,
EMP_STATUS nvarchar(1),[EMPCODE] [nchar](12)
" + ((EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : @"Constraint pk_#Temp_YTDEMPL_PAL_" + culture + " Primary Key (ID)); \r\n") +

@"Insert Into " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_PAL_" : "Temp_YTDEMPL_PAL_") + culture + @"
Select distinct MM.*, AA.EMP_STATUS as EMP_STATUS, DD.EMPCODE as EMPCODE 
from " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + culture + @" MM,
" + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture + @" DD ,
" + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_EMPSTATUS_Z_" : "Temp_EMPSTATUS_Z_") + culture + @" AA where EMPCODE=EMP_NO and  DD.CPFREFERENCE='" + SqlText(saccno) + @"' and AA.Period=DD.PERIOD and isnull(DD.TRIAL_RUN,space(0)) <> 'T'  
and MM.EMP_CODE=DD.EMPCODE and MM.EMP_CODE=EMP_NO and EMP_NO=EMPCODE and MM.PERIOD=DD.PERIOD and MM.PERIOD=AA.PERIOD 
and AA.Period='" + LogonPeriod.Substring(0, 6) + @"'  and  DD.Period='" + LogonPeriod.Substring(0, 6) + @"' 
";
            strquery = strquery.Replace("$LOGON_PERIOD$", "'" + LogonPeriod.Substring(0, 6) + "'");

            suc = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_PAL_" : "Temp_YTDEMPL_PAL_") + culture + " ");
            // Builds the joined YTD table that GetSQLQueryEmp reads: YTD rows of employees with
            // transactions under this reference, with status and employee code added. DISTINCT
            // collapses the many transaction rows per employee, because EMPCODE is the only column
            // taken from them.
            suc = csReportFlex.UpdateQuery2(rptToken, strquery);

            ACode = WebNumAdviseCodeValue;
            // Order matters: the header resets totRec, and the summary computes the totals that
            // the footer's TAMT reads later.
            GenCPFreturnHeader(ACode);
            GenCPFreturnSumDetail(ACode, ref sWebNumInterestCPFContValue, ref sWebNumFWLLateValue, ref sWebNumCommFactorValue);
            string sqlEmpCPFTrx = "";
            sqlEmpCPFTrx = GetSQLQueryEmp();
            LogonPeriod = (string)(System.Web.HttpContext.Current.Session["period_selection"]);
            string sqlExCludeQueryCPF = "";
            sqlExCludeQueryCPF = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery;
            sqlExCludeQueryCPF = sqlExCludeQueryCPF + "\r\n" + EMSGlobal.UserQuery();
            // The employee query's filter is the token's XQuery plus EMSGlobal.UserQuery.
            sqlEmpCPFTrx = sqlEmpCPFTrx.Replace("$QueryString$", sqlExCludeQueryCPF);

            strquery = "CREATE TABLE " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_PAL_" : "Temp_YTDEMPL_PAL_") + culture + @"([ID] [int] not null ,[EMP_CODE] [nchar](12) NOT NULL,[PERIOD] [nchar](6) NOT NULL,[CYCLE] [nchar](1) NOT NULL,
[CPFOWWAGE] [float] NULL,[CPFAWWAGE] [float] NULL,[EMPLOYEECPF] [float] NULL,[EMPLOYERCPF] [float] NULL,[OTWAGE] [float] NULL,[NPLWAGE] [float] NULL,
[NPLDAY] [float] NULL,[ABSENTDAY] [float] NULL,[WORKDAY] [float] NULL,[GROSSWAGE] [float] NULL,[GRP_BASIC] [float] NULL,[GRP_ALLOWANCE] [float] NULL,
[GRP_TOTAL] [float] NULL,[GRP_C_SHIFT] [float] NULL,[GRP_1_SHIFT] [float] NULL,[GRP_2_SHIFT] [float] NULL,[GRP_3_SHIFT] [float] NULL,[GRP_4_SHIFT] [float] NULL,
[GRP_5_SHIFT] [float] NULL,[GRP_6_SHIFT] [float] NULL,[GRP_AVG_SHIFT] [float] NULL,[GRP_D_RATE] [float] NULL,[GRP_H_RATE] [float] NULL,[ACTUAL_AW_PAID] [float] NULL,
[OWCPFEMPEE] [float] NULL,[OWCPFEMPER] [float] NULL,[AWCPFEMPEE] [float] NULL,[AWCPFEMPER] [float] NULL,[NSPOT] [float] NULL,[NSPSHIFT] [float] NULL,[NSPALLW] [float] NULL,
[NSPDAILY] [float] NULL,[NSPRATE] [float] NULL,[MSOWAGE] [float] NULL,[MSO] [float] NULL,[BONUSP] [float] NULL,[BONUSPEE] [float] NULL,[BONUSPER] [float] NULL,
[ADJCPFWAGE] [float] NULL,[CPFMAXBAL] [float] NULL,[MSOADDWAGE] [float] NULL,[MSOADD] [float] NULL,[UNIONWAGE] [float] NULL,[ORI_OWWAGE] [float] NULL,[ORI_AWWAGE] [float] NULL,
EMP_STATUS nvarchar(1),[EMPCODE] [nchar](12)
" + ((EPayrollSession.Sql_Limit_Access == "1") ? ");\r\n" : @"Constraint pk_#Temp_YTDEMPL_PAL_" + culture + " Primary key (ID)); \r\n") +

@"Insert Into " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_PAL_" : "Temp_YTDEMPL_PAL_") + culture + @"
Select distinct MM.*, AA.EMP_STATUS as EMP_STATUS, DD.EMPCODE as EMPCODE 
from " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_Z_" : "Temp_YTDEMPL_Z_") + culture + @" MM,
" + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_PHTRX_Z_" : "Temp_PHTRX_Z_") + culture + @" DD ,
" + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_EMPSTATUS_Z_" : "Temp_EMPSTATUS_Z_") + culture + @" AA 
where EMPCODE=EMP_NO and  DD.CPFREFERENCE='" + SqlText(saccno) + @"' and AA.Period=DD.PERIOD 
and MM.EMP_CODE=DD.EMPCODE and MM.EMP_CODE=EMP_NO and EMP_NO=EMPCODE and MM.PERIOD=DD.PERIOD and MM.PERIOD=AA.PERIOD 
and AA.Period='" + LogonPeriod.Substring(0, 6) + @"'  and  DD.Period='" + LogonPeriod.Substring(0, 6) + @"' ";

            strquery = strquery.Replace("$LOGON_PERIOD$", "'" + LogonPeriod.Substring(0, 6) + "'");

            suc = csReportFlex.UpdateQuery2(rptToken, "Drop table " + ((EPayrollSession.Sql_Limit_Access == "1") ? "#Temp_YTDEMPL_PAL_" : "Temp_YTDEMPL_PAL_") + culture + " ");
            // Rebuilds the joined YTD table before the employee query runs. This version has no
            // TRIAL_RUN test in its join, but the transaction working table it reads already
            // excludes TRIAL_RUN 'T' rows.
            suc = csReportFlex.UpdateQuery2(rptToken, strquery);

            DataTable dtEmpTrxMain = new DataTable();

            dtEmpTrxMain = csReportFlex.FillDataSetForReport(rptToken, sqlEmpCPFTrx, "EMPMAINTRX");

            foreach (DataRow dtrow in dtEmpTrxMain.Rows)
            {
                try
                {
                    // Employees whose status is neither F nor S always get records; F and S
                    // employees get them only when TOTAL_CPF is non-zero or ISFUND is set.
                    // EMP_STATUS here is the Isnull(..., 'F') column, so a null status counts as
                    // F.
                    if (dtrow["EMP_STATUS"].ToString().TrimEnd() != "F" & dtrow["EMP_STATUS"].ToString().TrimEnd() != "S")
                    {
                        GenCPFReturnDetail(dtrow, WebNumAdviseCodeValue);
                    }
                    else if (Convert.ToDecimal(dtrow["TOTAL_CPF"]) != 0)
                    {
                        isFund = true;
                        GenCPFReturnDetail(dtrow, WebNumAdviseCodeValue);
                    }
                    else if (ISFUND == true)
                    {
                        isFund = true;
                        GenCPFReturnDetail(dtrow, WebNumAdviseCodeValue);
                    }
                }
                catch (Exception)
                {
                    string emp = dtrow["EMP_NO"].ToString();
                    // A bare throw rethrows the exception with its original stack trace.
                    throw;
                }
            }

            // With no qualifying employee, the one-row empty query's row is used instead, so
            // Rows[0] below exists for the footer.
            if (dtEmpTrxMain.Rows.Count <= 0)
            {
                dtEmpTrxMain = null;
                sqlEmpCPFTrx = GetSQLQueryEmpEmpty();
                dtEmpTrxMain = csReportFlex.FillDataSetForReport(rptToken, sqlEmpCPFTrx, "EMPMAINTRX");

            }


            // The row only fills getStrDiskFormula's row parameter; footer fields read totRec and
            // totAmtPaid.
            GenCPFreturnFooter(ref this.FileWriterProcess, dtEmpTrxMain.Rows[0], ACode);

            // Drops the permanent per-user tables if they exist; the # tables used when
            // Sql_Limit_Access is "1" are not named here.
            suc = csReportFlex.UpdateQuery2(rptToken, @"IF OBJECT_ID('dbo.Temp_PHTRX_Z_" + culture + @"', 'U') IS NOT NULL DROP TABLE dbo.Temp_PHTRX_Z_" + culture);
            suc = csReportFlex.UpdateQuery2(rptToken, @"IF OBJECT_ID('dbo.Temp_EMPSTATUS_Z_" + culture + @"', 'U') IS NOT NULL DROP TABLE dbo.Temp_EMPSTATUS_Z_" + culture);
            suc = csReportFlex.UpdateQuery2(rptToken, @"IF OBJECT_ID('dbo.Temp_PHTRX_INC_" + culture + @"', 'U') IS NOT NULL DROP TABLE dbo.Temp_PHTRX_INC_" + culture);
            suc = csReportFlex.UpdateQuery2(rptToken, @"IF OBJECT_ID('dbo.Temp_YTDEMPL_PAL_" + culture + @"', 'U') IS NOT NULL DROP TABLE dbo.Temp_YTDEMPL_PAL_" + culture);
            suc = csReportFlex.UpdateQuery2(rptToken, @"IF OBJECT_ID('dbo.Temp_YTDEMPL_Z_" + culture + @"', 'U') IS NOT NULL DROP TABLE dbo.Temp_YTDEMPL_Z_" + culture);

            // ProcessFile closes the connection the caller passed in, so the caller must not use
            // it afterwards.
            dbconn.CloseConnection();

            // Every record, the footer included, ends with \r\n.
            return FileWriterProcess;
        }
    }
}
