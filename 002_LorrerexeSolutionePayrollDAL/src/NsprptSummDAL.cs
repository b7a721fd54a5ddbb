/*
 * Stores per-employee summary figures in NSPRPT_SUMM and reads them back for reporting. Writing an
 * employee either replaces the whole row or blanks its previous-month fields. LoadNSP then joins
 * the stored rows with EMPLOYEE, EMPSERV and, depending on the method, leave transactions for the
 * login period. Select builds a separate listing from EMPLOYEE, EMPSERV and P_HIST1 without
 * touching the summary table. All SQL is written with '@' placeholders that are replaced by the
 * connection's ParamSyntax before binding.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class NsprptSummDAL
    {
        public const string tablename = "NSPRPT_SUMM";
        /// <summary>
        /// Shared parameter set used by DeleteNsprptSum, Select and LoadNSP; UpdateNsprptSum and
        /// InsertNsprptSum declare a local of the same name instead and leave this field untouched.
        /// </summary>
        Dictionary<string, object> param;

        /// <summary>
        /// Removes every NSPRPT_SUMM row for the given employee number.
        /// </summary>
        public void DeleteNsprptSum(string EMP_NO, DbConnect dbconn)
        {
            string strSql;

            strSql = "DELETE FROM NSPRPT_SUMM WHERE EMP_NO = @EMP_NO; ";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMP_NO", EMP_NO }
            };

            bool Isdelete;
            Isdelete = dbconn.ExecuteNonQuery(strSql, false,param);
        }

        /// <summary>
        /// Lists each employee that has both an EMPSERV and a P_HIST1 row. The joins sit in the
        /// WHERE clause, and DISTINCT folds the identical rows that several EMPSERV rows for one
        /// employee would repeat. With bBritishDateFormat set, HIRED_DATE comes back as a
        /// dd/mm/yyyy string (style 103); otherwise it stays a date.
        /// </summary>
        public DataTable Select(Period period, ReportUtility reportUtil,int iNumberMonths,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql;

            // PAY_TYPE starting with 'S' reads Monthly Staff, starting with 'H' reads Hourly
            // Staff, any other non-empty value reads Daily Staff, and an empty or null value
            // passes through. NEW_SALARY is 0 when the period has no BASIC entry. COMPANYNAME
            // falls back to the raw COMPANYCODE. FROMDATE and TODATE are the first and last
            // approved NSP leave dates in the period, or null when there are none. iNumberMonths =
            // 3 gives the text 'Variable Average Allowance per month (3 months)'.
            strSql = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, " +
                     (reportUtil.bBritishDateFormat == true ? "       CONVERT(VARCHAR(10), EMPLOYEE.HIRED_DATE, 103) HIRED_DATE, " : "       EMPLOYEE.HIRED_DATE, ") +
                     "       EMPLOYEE.NEW_IC," +
                     "       CASE WHEN SUBSTRING(PAY_TYPE, 1, 1) = 'S' THEN 'Monthly Staff'" +
                     "       WHEN SUBSTRING(PAY_TYPE, 1, 1) = 'H' THEN 'Hourly Staff'" +
                     "       WHEN PAY_TYPE <> '' AND PAY_TYPE IS NOT NULL THEN 'Daily Staff'" +
                     "       ELSE PAY_TYPE END PAY_TYPE," +
                     "       (SELECT TOP 1 CODE.[DESC] FROM CODE WHERE CODE=EMPLOYEE.OCCUPATION_CODE  AND CATEGORY='OCU') OCCUPATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.PAY_GROUP," +
                       "       EMPLOYEE.LAST_PAYMENT_DATE, (SELECT COALESCE(SUM(AMT_EE), 0) FROM P_HTRX WHERE EMPCODE=EMPLOYEE.EMP_NO" +
                       "       AND PERIOD=@period AND AMT_EE IS NOT NULL AND PAYCODE='BASIC') NEW_SALARY," +
                       "       P_HIST1.ALW_DESC, P_HIST1.YTD01, P_HIST1.YTD02," +
                       "       P_HIST1.YTD03, P_HIST1.YTD04, P_HIST1.YTD05, P_HIST1.YTD06, P_HIST1.YTD07, P_HIST1.YTD08," +
                       "       P_HIST1.YTD09, P_HIST1.YTD10, P_HIST1.YTD11, P_HIST1.YTD12, P_HIST1.DESC10, P_HIST1.DESC12," +
                       "       (CASE WHEN ((SELECT TOP 1 C.COMPANYNAME FROM COMPANIES C WHERE C.COMPANYCODE=EMPLOYEE.COMPANYCODE) IS NOT NULL) THEN" +
                       "       (SELECT TOP 1 C.COMPANYNAME FROM COMPANIES C WHERE C.COMPANYCODE=EMPLOYEE.COMPANYCODE)" +
                       "       ELSE EMPLOYEE.COMPANYCODE END) COMPANYNAME," +
                       "       CONVERT(VARCHAR, (SELECT MIN(DATE) FROM LEAV_TRX WHERE EMPCODE=EMPLOYEE.EMP_NO" +
                       "       AND LEAVE_CODE='NSP' AND PERIOD=@period AND APPROVED='Y'), 103) FROMDATE," +
                       "       CONVERT(VARCHAR, (SELECT MAX(DATE) FROM LEAV_TRX WHERE EMPCODE=EMPLOYEE.EMP_NO" +
                       "       AND LEAVE_CODE='NSP' AND PERIOD=@period AND APPROVED='Y'), 103) TODATE," +
                       "       'Variable Average Allowance per month (" + iNumberMonths + " months)' MONTH_COUNT" +
                       " FROM EMPLOYEE, EMPSERV, P_HIST1" +
                       " WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO" +
                       " AND P_HIST1.EMPCODE = EMPLOYEE.EMP_NO" +
                       " ORDER BY EMPLOYEE.EMP_NO ";

            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            // The three @period references in the query all share this one binding.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "period", period.Value }
            };

            dbconn.FillTable(strSql, false, ref dt,param);
            
            return dt;
        }

        /// <summary>
        /// Blanks one employee's previous-month data: MINDEFLASTDAYS, PREVBASIC, PREVBASICAVGALLW
        /// and PAYROLLLASTDAYS become NULL, and both previous-basic labels become empty text. The
        /// method either returns true or throws, because a non-blank ErrMsg after the statement is
        /// raised.
        /// </summary>
        public bool UpdateNsprptSum(string EMP_NO, DbConnect dbconn)
        {
            bool IsSuccess = true;
            string strSql;

            strSql = "UPDATE NSPRPT_SUMM SET MINDEFLASTDAYS=NULL, PREVBASICAVGALLW=NULL, PREVBASIC=NULL, PREVBASICLABEL='', PREVBASICAVGLABEL='', PAYROLLLASTDAYS=NULL WHERE EMP_NO=@EMP_NO;";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMP_NO", EMP_NO }
            };

            try
            {
                
                dbconn.ExecuteNonQuery(strSql, false, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    IsSuccess = false;
                    throw new Exception(dbconn.ErrMsg.Trim());
                    
                }
            }
            catch (Exception ex)
            {
                IsSuccess = false;
                throw ex;
            }

            return IsSuccess;
        }

        /// <summary>
        /// Replaces an employee's summary: the batch first deletes any rows for EMP_NO and then
        /// inserts one row built from these arguments. Numbers are written into the SQL text
        /// through String.Format, while the label strings are bound as parameters. Values map to
        /// columns by position, for example AmtCurrent to MINDEFCURRDAYS, AmtLast to
        /// MINDEFLASTDAYS, AmtCurrentAndLast to MINDEF, and VariableAverageAllow to VARALLOWANCE.
        /// </summary>
        public bool InsertNsprptSum(string EMP_NO, double TotalSalary, string lblCurrent, double AmtCurrent, double PrevMonthBasic, double PrevMthBasicNAvgAllw,
                                    string lblLast, double AmtLast, double AmtCurrentAndLast, string lblPCurrent, double AmtPCurrent,
                                    string lblPLast, double AmtPLast, double NSPRECOV, double NSPCPF, double NSP, double VariableAverageAllow, string lblNSPDeduction, double nDay, double lnDay, string lblVAllowance, DbConnect dbconn)
        {
            bool IsSuccess = true;
            string strSql;

            // When lblLast is anything but the empty string, null included, PREVBASICLABEL and
            // PREVBASICAVGLABEL receive fixed caption texts; otherwise both are stored as ''. The
            // column list and the value list each hold 23 entries and must stay aligned.
            strSql = " DELETE FROM NSPRPT_SUMM WHERE EMP_NO = @EMP_NO " +
                     " INSERT INTO NSPRPT_SUMM(EMP_NO, TOTALSALARY, LBLMINDEFCURR, MINDEFCURRDAYS, PREVBASIC, PREVBASICAVGALLW, " +
                     "  LBLMINDEFLAST, MINDEFLASTDAYS, MINDEF, LBLPAYROLLCURR, PAYROLLCURRDAYS, LBLPAYROLLLAST, " +
                     "  PAYROLLLASTDAYS, NSPRECOV, NSPCPF, NSP, VARALLOWANCE, PREVBASICLABEL, PREVBASICAVGLABEL,LBLNSPDEDUCTION,NDAY,LNDAY,LBLVALLOWANCES) " +
                     String.Format("  VALUES(@EMP_NO,{0},@lblCurrent ", TotalSalary) +
                     String.Format("  ,{0},{1},{2},@lblLast ", AmtCurrent, PrevMonthBasic, PrevMthBasicNAvgAllw) +
                     String.Format("  ,{0},{1},@lblPCurrent,", AmtLast, AmtCurrentAndLast) +
                     String.Format("  {0},@lblPLast,{1}", AmtPCurrent, AmtPLast) +
                     String.Format("  ,{0},", NSPRECOV) +
                     String.Format("  {0},{1},{2}, {3}", NSPCPF, NSP, VariableAverageAllow, lblLast != "" ? "\r\n 'Previous Month  Basic salary', " : "'',") +
                     String.Format("  {0}", lblLast != "" ? "\r\n  'Previous Month Basic Salary + Variable Average Allowance'," : "'',") +
                     "\r\n @lblNSPDeduction," + nDay + "," + lnDay + ",@lblVAllowance )";

            // This also converts the @EMP_NO in the DELETE, so one binding serves both statements.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMP_NO", EMP_NO },
                { dbconn.ParamSyntax + "lblCurrent", lblCurrent},
                { dbconn.ParamSyntax + "lblLast", lblLast },
                { dbconn.ParamSyntax + "lblPCurrent", lblPCurrent},
                { dbconn.ParamSyntax + "lblPLast", lblPLast},
                { dbconn.ParamSyntax + "lblNSPDeduction", lblNSPDeduction},
                { dbconn.ParamSyntax + "lblVAllowance", lblVAllowance}
            };

            try
            {
                dbconn.ExecuteNonQuery(strSql, false, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    IsSuccess = false;
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                IsSuccess = false;
                throw ex;
            }

            return IsSuccess;
        }

        /// <summary>
        /// Reads the stored summary rows for the listed male employees in the login period, joined
        /// with employee details and ordered by employee number.
        /// </summary>
        public DataTable LoadNSP(DbConnect dbconn, nsp nspObj, Query query)
        {
            DataTable dtNSP = new DataTable();
           
            // An empty profile code falls back to DEFAULT; a null one is passed on unchanged.
            string sProfileCode = nspObj.profilecode == "" ? "DEFAULT" : nspObj.profilecode;
            dtNSP.TableName = "dtNSP";

            // Splits on the three-character separator ',' so that E01','E02','E03 gives three
            // numbers; a null or empty value gives a single empty string.
            string[] empNos = (nspObj.EmpFromTo ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            string empNoList = string.Empty;
            // Builds one placeholder per number, for example @EmpNo0,@EmpNo1,@EmpNo2 for three;
            // they use '@' so the later Replace converts them along with the rest.
            for (int i = 0; i < empNos.Length; i++)
                empNoList += (i == 0 ? "" : ",") + "@EmpNo" + i;

            // Method "1" reads the summary as stored: no DISTINCT, no leave join, null FROMDATE
            // and TODATE, and only a period filter. Any other Method joins LEAV_TRX and keeps rows
            // whose leave code is the profile's CP38_CODE, or 'NSP' when that is blank; DISTINCT
            // then collapses the copies that several matching leave rows create. Rows without a
            // matching EMPLOYEE drop out, because the SEX and EMP_NO filters need its columns.
            // NEW_SALARY passes through Query.Decrypt according to dbconn.IsEncrypt and defaults
            // to 0.
            string strSql = " SELECT " + (nspObj.Method=="1" ? "" : " DISTINCT") + "\r\n"
                + " EMPLOYEE.EMP_NO,\r\n"
                + " (SELECT TOP 1 RTRIM(CODE.[DESC]) FROM CODE WHERE CODE=EMPLOYEE.OCCUPATION_CODE  AND CATEGORY='OCU') OCCUPATION_CODE,\r\n"
                + " EMP_NAME,NEW_IC,\r\n"
                + " CONVERT(VARCHAR, HIRED_DATE, 103) AS HIRED_DATE,\r\n"
                + " CASE WHEN SUBSTRING(PAY_TYPE, 1, 1) = 'S' THEN 'Monthly Staff' " +
                " WHEN SUBSTRING(PAY_TYPE, 1, 1) = 'H' THEN 'Hourly Staff'  " +
                " WHEN PAY_TYPE <> '' AND PAY_TYPE IS NOT NULL THEN 'Daily Staff' " +
                " ELSE PAY_TYPE END PAY_TYPE, " +
                "CASE WHEN @Method='1' THEN NULL ELSE \r\n" +
                "CONVERT(VARCHAR, (SELECT MIN(DATE) FROM LEAV_TRX WHERE EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                "  AND LEAVE_CODE = (SELECT CASE WHEN CP38_CODE IS NOT NULL AND CP38_CODE <> '' THEN CP38_CODE ELSE 'NSP' END FROM PAYPARA1 WHERE PROFILECODE =@ProfileCode) AND APPROVED = 'Y'\r\n" +
                " AND PERIOD IN(@LoginPeriod)), 103) END AS FROMDATE,\r\n" +
                " VARALLOWANCE,"+
                "CASE WHEN @Method='1' THEN NULL ELSE \r\n" +
                "CONVERT(VARCHAR, (SELECT MAX(DATE) FROM LEAV_TRX WHERE EMPCODE=EMPLOYEE.EMP_NO \r\n" +
                "AND LEAVE_CODE=(SELECT CASE WHEN CP38_CODE IS NOT NULL AND CP38_CODE <> '' THEN CP38_CODE ELSE 'NSP' END FROM PAYPARA1 WHERE PROFILECODE =@ProfileCode) AND APPROVED='Y' \r\n" +
                " AND PERIOD IN (@LoginPeriod)), 103) END AS TODATE,\r\n" +
                " ISNULL(" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + ",0)NEW_SALARY,PREVBASICLABEL,PREVBASIC,LBLMINDEFCURR,ISNULL(MINDEFCURRDAYS,0)MINDEFCURRDAYS,PREVBASICAVGLABEL,PREVBASICAVGALLW\r\n" +
                " ,LBLMINDEFLAST,MINDEFLASTDAYS,CONVERT(DECIMAL(18,2),ISNULL(MINDEF,0)) AS MINDEF,CONVERT(DECIMAL(18,2),ISNULL(PAYROLLCURRDAYS,0)) AS PAYROLLCURRDAYS,CONVERT(DECIMAL(18,2),ISNULL(PAYROLLLASTDAYS,0)) AS PAYROLLLASTDAYS,ISNULL(NSPRECOV,0)NSPRECOV,CONVERT(DECIMAL(18,2),ISNULL(NSPCPF,0)) AS NSPCPF\r\n" +
                " ,LBLPAYROLLCURR,LBLPAYROLLLAST,LBLNSPDEDUCTION,LBLVALLOWANCES, \r\n" +
                " NDAY,LNDAY \r\n" +
                " FROM NSPRPT_SUMM NS LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = NS.EMP_NO\r\n" +
                " LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO" +
                (nspObj.Method == "1" ? "" : "\r\n LEFT JOIN LEAV_TRX LT ON LT.EMPCODE=EMPLOYEE.EMP_NO AND LT.PERIOD=EMPSERV.PERIOD") +
                (nspObj.Method == "1" ? "\r\n WHERE PERIOD=@LoginPeriod" : "\r\n WHERE EMPSERV.PERIOD=@LoginPeriod AND LEAVE_CODE=(SELECT CASE WHEN CP38_CODE IS NOT NULL AND CP38_CODE <> '' THEN CP38_CODE ELSE 'NSP' END FROM PAYPARA1 WHERE PROFILECODE =@ProfileCode)")+"\r\n" +
                " AND SEX='M' AND EMPLOYEE.EMP_NO IN (" + empNoList + ")\r\n" +
                " " + query.XQuery + " " + query.IsHideWage + "\r\n" +
                " ORDER BY EMPLOYEE.EMP_NO";

            // XQuery and IsHideWage are appended after the AND conditions as written, so each must
            // be empty or start with AND; any '@' in them is converted here as well.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        { dbconn.ParamSyntax + "LoginPeriod", nspObj.LoginPeriod },
                        { dbconn.ParamSyntax + "ProfileCode", sProfileCode },
                        { dbconn.ParamSyntax + "Method", nspObj.Method }
                    };
            // Binds each split number to the placeholder with the same index.
            for (int i = 0; i < empNos.Length; i++)
                param.Add(dbconn.ParamSyntax + "EmpNo" + i, empNos[i]);
            dbconn.FillTable(strSql, dbconn.dbTrans, ref dtNSP, param);
            return dtNSP;
        }

    }
}
