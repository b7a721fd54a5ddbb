/*
 * Reads payroll bank-transfer data from the BANKTRX table and related employee, payroll-history
 * and medical-claim tables. Each reader returns either a raw DataTable or a list of Monetary
 * objects that each wrap a Bank. Most methods follow the same path: build SQL text from fixed
 * clauses plus caller-supplied fragments (cycle predicate, query filters, company code), rewrite
 * the @ markers to the connection's parameter prefix, fill the shared param dictionary, then run
 * DbConnect.FillTable or ExecuteNonQuery. Many of them then turn a nonblank dbconn.ErrMsg into an
 * exception. The only state kept between calls is the param field, which each method reassigns
 * before use, and UpdateBankTransAmount runs inside whatever transaction dbconn.dbTrans holds.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Holds no connection of its own; every method receives a DbConnect and relies on its
    /// ParamSyntax, IsEncrypt, ErrMsg and, for the update, dbTrans.
    /// </summary>
    public class BankTrxDAL
    {
        /// <summary>
        /// Parameter map for the statement being built; keys are ParamSyntax plus the bare name so
        /// they match the rewritten markers in the SQL text. Each method replaces the whole
        /// dictionary, so after a call it holds only that call's values, and UpdateBankTransAmount
        /// sets it to null in its finally block.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// Spliced into most queries as the transaction table name; several query texts also spell
        /// BANKTRX literally, so renaming the table means editing those strings as well as this
        /// constant.
        /// </summary>
        public const string tablename = "BANKTRX";

        /// <summary>
        /// Returns BANK_ID and BANK_AC_NO rows for one employee in one period, skipping the CASH
        /// and CHEQ bank IDs, newest transaction first by TRXID, so row 0 is the account of the
        /// most recent such transaction. Rows are not deduplicated: an account used by three
        /// transactions appears three times.
        /// </summary>
        public DataTable GetBankIDandBankACNObyEMP(Period period, Cycle cycle, string EMP_NO, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            try
            {
                // The cycle is bound as one parameter inside IN(...), so it matches a single CYCLE
                // value equal to cycle.sCycle, whereas most other methods splice sCycle into the
                // text as SQL.
                string query = "select BANK_ID,BANK_AC_NO from " + BankTrxDAL.tablename + " where EMP_NO = @EMPNO and PERIOD = @Period and CYCLE in(@Cycle) and BANK_ID not in('CASH','CHEQ') ORDER BY TRXID DESC ";

                // Turns every @ into the provider's parameter prefix; with @ as the prefix the
                // text is unchanged, and with a different prefix the markers become that prefix
                // plus EMPNO, Period and Cycle, matching the dictionary keys built next.
                query = query.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "EMPNO", EMP_NO},
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "Cycle", cycle.sCycle}
                };

                dbconn.FillTable(query, false, ref dt, param);

                return dt;

            }
            catch (System.Exception exp)
            {
                // Failures reach the caller as exceptions; no partial table is returned from this
                // path.
                throw exp;
            }
        }

        /// <summary>
        /// Lists per-employee, per-account totals of TRAN_AMT for BANK_ID TT or 9999 in the given
        /// period and cycle, only for employees whose summed net wage in P_HTRX is nonzero. Each
        /// result row becomes a Monetary whose Bank carries amount, account, branch, percentage and
        /// employee number; the list is empty, never null, when nothing matches.
        /// </summary>
        public List<Monetary> LoadbyTTbyPeriodandCycles(Bank bank, Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, DbConnect dbconn)
        {
            List<Monetary> monetaryList = new List<Monetary>();

            DataTable dt = new DataTable();
            try
            {
                // Step one fills a table variable with each employee's summed NETT_WAGE/WAGES
                // amount from P_HTRX; step two joins BANKTRX to it, so only employees with
                // T.AMOUNT <> 0 survive. Example: an employee whose net-wage lines sum to 0 gets
                // no rows even if BANKTRX holds TT entries. Branch and percentage come from one
                // matching EMP_BNK row (TOP 1), and the branch match ignores hyphens, so 123-456
                // and 123456 count as one account. sCycle follows a table prefix, so it must be a
                // complete predicate; UQuery, XQuery and WQuery are appended verbatim and must
                // each be empty or start with AND.
                string selectDataQuery = @"DECLARE @TEMP TABLE (EMPCODE VARCHAR(MAX),AMOUNT FLOAT)
 INSERT INTO @TEMP
 SELECT EMPCODE,SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @") AS AMT_EE FROM P_HTRX WHERE
 P_HTRX.PERIOD IN ( @Period) AND
 P_HTRX." + cycle.sCycle + @" AND P_HTRX.PAYCODE = 'NETT_WAGE' AND P_HTRX.TRANSTYPE = 'WAGES'
 GROUP BY EMPCODE 

 SELECT EMP_NO,EMP_NAME,SUM(Amount) Amount,BANK_BRANCH,PERCENT_,BANK_AC_NO,BANK_ID FROM ( 
 
 SELECT " + BankTrxDAL.tablename + @".EMP_NO , 
       EMPLOYEE.EMP_NAME,
COALESCE(SUM(" + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + @"), 0) Amount, 
(SELECT TOP 1 EMP_BNK.BANK_BRANCH FROM EMP_BNK WHERE EMP_BNK.BANK_ID=" + BankTrxDAL.tablename + @".BANK_ID AND REPLACE(EMP_BNK.BANK_AC_NO,'-','')=REPLACE(BANKTRX.BANK_AC_NO,'-','') AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) BANK_BRANCH, 
(SELECT TOP 1 EMP_BNK.PERCENT_ FROM EMP_BNK WHERE EMP_BNK.BANK_ID=EMP_BNK.BANK_ID AND EMP_BNK.BANK_AC_NO=" + BankTrxDAL.tablename + @".BANK_AC_NO AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) PERCENT_, " + BankTrxDAL.tablename + @".BANK_AC_NO , " + BankTrxDAL.tablename + @".BANK_ID  
FROM BANKTRX inner join @TEMP T ON T.EMPCODE=EMP_NO inner join EMPLOYEE  on  BANKTRX.EMP_NO = EMPLOYEE.EMP_NO 
 where  T.AMOUNT<>0 AND " + BankTrxDAL.tablename + @".PERIOD=@Period 
 and " + BankTrxDAL.tablename + @".BANK_ID IN ('TT','9999') AND " + BankTrxDAL.tablename + @"." + cycle.sCycle + @" 
" + query.UQuery + @"
" + query.XQuery + @"
" + query.WQuery + @"
";

                // The literal ALL means every company and adds no clause; any other code restricts
                // on EMPLOYEE.COMPANYCODE, and the COMPANYCODE parameter is supplied below either
                // way.
                if (company.Code != "ALL")
                    selectDataQuery += @"AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
";
                // The inner GROUP BY sums per employee, period, cycle, bank and account; the outer
                // GROUP BY over A collapses those to one row per employee, bank, account, branch
                // and percent, so cycles add together. Example: 300 in one cycle and 200 in
                // another on the same account give one row of 500.
                selectDataQuery += @"GROUP BY " + BankTrxDAL.tablename + @".EMP_NO, " + BankTrxDAL.tablename + @".PERIOD, " + BankTrxDAL.tablename + @".CYCLE, " + BankTrxDAL.tablename + @".BANK_ID, " + BankTrxDAL.tablename + @".BANK_AC_NO, 
         EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.SECTION_CODE, EMPLOYEE.DIVISION_CODE, EMPLOYEE.COMPANYCODE 
 )A GROUP BY EMP_NO,EMP_NAME,BANK_BRANCH,PERCENT_,BANK_AC_NO,BANK_ID ";
                // Any sort code other than the three handled values appends no ORDER BY, leaving
                // row order to the database; inside each choice BANK_ID DESC breaks ties.
                switch (reportUtility.Sort)
                {
                    case (int)ReportSort.EmployeeNumber:
                        selectDataQuery += @" ORDER BY A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.EmployeeName:
                        selectDataQuery += @" ORDER BY A.EMP_NAME,A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.BankAccountNo:
                        selectDataQuery += @" ORDER BY BANK_AC_NO,BANK_ID DESC ";
                        break;
                }

                // The rewrite runs after ORDER BY is appended and also changes the @TEMP
                // table-variable name, so that name follows the same prefix as the parameters.
                selectDataQuery = selectDataQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "COMPANYCODE", company.Code}
                };

                // FillTable fills dt through the ref argument; errors are read from ErrMsg just
                // below rather than relied on to throw.
                dbconn.FillTable(selectDataQuery, false, ref dt, param);

                // A message that is blank after trimming means success; anything else becomes an
                // exception, so a failed query is not mistaken for an empty result.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                // An empty table skips the loop and yields an empty list.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        var monetary = new Monetary();
                        // The Bank keeps a back-reference to its Monetary, so the two objects
                        // point at each other. DBNull values fall back to 0.00 or an empty string;
                        // Amount and PERCENT_ are unboxed straight to Double, so those columns
                        // must come back as float, since a decimal value would throw
                        // InvalidCastException. The nested Employee initializer fills the Employee
                        // instance the Bank already holds instead of creating one.
                        monetary.Bank = new Bank()
                        {
                            Monetary = monetary,
                            Amount = dr["Amount"] == DBNull.Value ? 0.00 : (Double)dr["Amount"],
                            Bank_ID = dr["BANK_ID"] == DBNull.Value ? "" : (String)dr["BANK_ID"],
                            Bank_Branch = dr["BANK_BRANCH"] == DBNull.Value ? "" : (String)dr["BANK_BRANCH"],
                            Bank_Ac_No = dr["BANK_AC_NO"] == DBNull.Value ? "" : (String)dr["BANK_AC_NO"],
                            Percent_ = dr["PERCENT_"] == DBNull.Value ? 0.00 : (Double)dr["PERCENT_"],
                            Employee =
                            {
                                No = dr["EMP_NO"] == DBNull.Value ? "" : (String)dr["EMP_NO"]
                            }
                        };
                        monetaryList.Add(monetary);
                    }

                }

                return monetaryList;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Lists the amount per employee for the single bank ID in bank.Bank_ID, joined to that
        /// employee's EMP_BNK rows for the same ID, and limited to employees with a nonzero net
        /// wage in non-trial (TRIAL_RUN not T) payroll history for the period and cycle.
        /// </summary>
        public List<Monetary> LoadbyCashChequebyPeriodandCycles(Bank bank, Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, DbConnect dbconn)
        {
            List<Monetary> monetaryList = new List<Monetary>();

            DataTable dt = new DataTable();

            try
            {
                // Subquery T sums BANK_AMT per employee and bank with NULLs counted as 0. The CASE
                // labels a negative total OTHER and any other total CHEQ, while the mapping below
                // sets Bank_ID from the argument. An employee with two EMP_BNK rows for the bank
                // ID yields two result rows, each carrying the full total. The company clause is
                // inserted inline with a conditional, and sCycle appears both unprefixed on
                // BANKTRX and after P_HTRX., so it must read correctly in both places.
                string selectDataQuery = @"SELECT RTRIM(EMP_NAME) EMP_NAME, RTRIM(T.EMP_NO) EMP_NO, CASE WHEN T.BANK_AMT < 0 THEN 'OTHER' ELSE 'CHEQ' END AS BANK_ID,
                    T.BANK_AMT AS Amount, RTRIM(ISNULL(B.BANK_BRANCH,'')) BANK_BRANCH , RTRIM(ISNULL(B.BANK_AC_NO,''))BANK_AC_NO, ISNULL(B.PERCENT_ ,0) PERCENT_  
                    FROM EMPLOYEE INNER JOIN(
                    SELECT EMP_NO, BANK_ID, SUM(ISNULL(" + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + @",0)) BANK_AMT FROM BANKTRX
                    WHERE PERIOD = @PERIOD AND BANK_ID = @BANK_ID AND " + cycle.sCycle + @" GROUP BY EMP_NO, BANK_ID) AS T
                    ON T.EMP_NO = EMPLOYEE.EMP_NO
                    INNER JOIN EMP_BNK B ON T.EMP_NO = B.EMP_NO
                    WHERE EMPLOYEE.EMP_NO IN
                    (SELECT EMPCODE FROM P_HTRX
                    WHERE PERIOD = @PERIOD AND P_HTRX." + cycle.sCycle + @" AND TRIAL_RUN <> 'T'
                    AND PAYCODE = 'NETT_WAGE' AND TRANSTYPE = 'WAGES'
                    AND " + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @"<> 0
                    GROUP BY EMPCODE HAVING COUNT(*) > 0)
                    " + (company.Code != "ALL" ? "AND EMPLOYEE.COMPANYCODE = @COMPANYCODE" : "") + @"
                    AND B.BANK_ID = @BANK_ID
                    " + query.UQuery + @"
                    " + query.XQuery + @"
                    " + query.WQuery;

                // Same three sort options as the TT list; any other value leaves the order unset.
                switch (reportUtility.Sort)
                {
                    case (int)ReportSort.EmployeeNumber:
                        selectDataQuery += @" ORDER BY EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.EmployeeName:
                        selectDataQuery += @" ORDER BY EMP_NAME,EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.BankAccountNo:
                        selectDataQuery += @" ORDER BY BANK_AC_NO,BANK_ID DESC ";
                        break;
                }

                selectDataQuery = selectDataQuery.Replace("@", dbconn.ParamSyntax);
                // BANK_ID is written twice in the text, inside T and on EMP_BNK, but bound once
                // here.
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "BANK_ID", bank.Bank_ID},
                    {dbconn.ParamSyntax + "COMPANYCODE", company.Code}
                };

                dbconn.FillTable(selectDataQuery, false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        var monetary = new Monetary();
                        // Every entry carries the requested bank ID whatever the SQL's CASE label
                        // said. Amount stays signed, so a negative total passes through, unlike
                        // the clamped lists further down.
                        monetary.Bank = new Bank()
                        {
                            Monetary = monetary,
                            Amount = dr["Amount"] == DBNull.Value ? 0.00 : (Double)dr["Amount"],
                            Bank_ID = bank.Bank_ID,
                            Bank_Branch = dr["BANK_BRANCH"] == DBNull.Value ? "" : (String)dr["BANK_BRANCH"],
                            Bank_Ac_No = dr["BANK_AC_NO"] == DBNull.Value ? "" : (String)dr["BANK_AC_NO"],
                            Percent_ = dr["PERCENT_"] == DBNull.Value ? 0.00 : (Double)dr["PERCENT_"],
                            Employee =
                            {
                                No = dr["EMP_NO"] == DBNull.Value ? "" : (String)dr["EMP_NO"]
                            }
                        };
                        monetaryList.Add(monetary);
                    }
                }

                return monetaryList;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Lists per-account totals for every BANK_ID other than CASH, CHEQ, TT and 9999, using the
        /// same two-step shape as the TT list: nonzero-net-wage employees from P_HTRX, then grouped
        /// BANKTRX rows. Text columns are right-trimmed in SQL before mapping.
        /// </summary>
        public List<Monetary> LoadBankExcludeCashChequeandTTbyPeriodandCycles(Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility ,DbConnect dbconn)
        {
            List<Monetary> Bank_ExcludeCashChequeandTT = new List<Monetary>();

            DataTable dt = new DataTable();

            try
            {
                // This query sums BANK_AMT where the TT list sums TRAN_AMT. The bank filter lists
                // only four IDs, so any other ID, such as HOLD, passes it and appears as an
                // account row.
                string selectDataQuery = @"DECLARE @TEMP TABLE (EMPCODE VARCHAR(MAX),AMOUNT FLOAT)
 INSERT INTO @TEMP
 SELECT EMPCODE,SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @") AS AMT_EE FROM P_HTRX WHERE
 P_HTRX.PERIOD IN ( @Period) AND
 P_HTRX." + cycle.sCycle + @" AND P_HTRX.PAYCODE = 'NETT_WAGE' AND P_HTRX.TRANSTYPE = 'WAGES'
 GROUP BY EMPCODE 

 SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,SUM(Amount) Amount,RTRIM(BANK_BRANCH)BANK_BRANCH,PERCENT_,RTRIM(BANK_AC_NO)BANK_AC_NO,RTRIM(BANK_ID)BANK_ID FROM ( 
 
 SELECT " + BankTrxDAL.tablename + @".EMP_NO , 
       EMPLOYEE.EMP_NAME,
COALESCE(SUM(" + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + @"), 0) Amount, 
(SELECT TOP 1 EMP_BNK.BANK_BRANCH FROM EMP_BNK WHERE EMP_BNK.BANK_ID=" + BankTrxDAL.tablename + @".BANK_ID AND REPLACE(EMP_BNK.BANK_AC_NO,'-','')=REPLACE(BANKTRX.BANK_AC_NO,'-','') AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) BANK_BRANCH, 
(SELECT TOP 1 EMP_BNK.PERCENT_ FROM EMP_BNK WHERE EMP_BNK.BANK_ID=EMP_BNK.BANK_ID AND EMP_BNK.BANK_AC_NO=" + BankTrxDAL.tablename + @".BANK_AC_NO AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) PERCENT_, " + BankTrxDAL.tablename + @".BANK_AC_NO , " + BankTrxDAL.tablename + @".BANK_ID  
FROM BANKTRX inner join @TEMP T ON T.EMPCODE=EMP_NO inner join EMPLOYEE  on  BANKTRX.EMP_NO = EMPLOYEE.EMP_NO 
 where  T.AMOUNT<>0 AND " + BankTrxDAL.tablename + @".PERIOD=@Period 
 and " + BankTrxDAL.tablename + @".BANK_ID NOT IN('CASH', 'CHEQ', 'TT', '9999') AND " + BankTrxDAL.tablename + @"." + cycle.sCycle + @" 
" + query.UQuery + @"
" + query.XQuery + @"
" + query.WQuery + @"
";

                if (company.Code != "ALL")
                    selectDataQuery += @"AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
";
                selectDataQuery += @"GROUP BY " + BankTrxDAL.tablename + @".EMP_NO, " + BankTrxDAL.tablename + @".PERIOD, " + BankTrxDAL.tablename + @".CYCLE, " + BankTrxDAL.tablename + @".BANK_ID, " + BankTrxDAL.tablename + @".BANK_AC_NO, 
         EMPLOYEE.EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.SECTION_CODE, EMPLOYEE.DIVISION_CODE, EMPLOYEE.COMPANYCODE 
 )A GROUP BY EMP_NO,EMP_NAME,BANK_BRANCH,PERCENT_,BANK_AC_NO,BANK_ID ";
                switch (reportUtility.Sort)
                {
                    case (int)ReportSort.EmployeeNumber:
                        selectDataQuery += @" ORDER BY A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.EmployeeName:
                        selectDataQuery += @" ORDER BY A.EMP_NAME,A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.BankAccountNo:
                        selectDataQuery += @" ORDER BY BANK_AC_NO,BANK_ID DESC ";
                        break;
                }

                selectDataQuery = selectDataQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "COMPANYCODE", company.Code}
                };

                dbconn.FillTable(selectDataQuery, false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    // Each row becomes a Monetary built through its Bank-taking constructor.
                    // Negative amounts are clamped here: an account summing to -50.00 is reported
                    // as 0.00, while 120.00 stays 120.00.
                    Bank_ExcludeCashChequeandTT.AddRange(from DataRow rows in dt.Rows
                                                         select new Monetary(new Bank
                                                         {
                                                             Amount = rows["Amount"] == DBNull.Value ? 0.00 : (((Double)rows["Amount"]) < 0 ? 0.00 : (Double)rows["Amount"]),
                                                             Bank_ID = rows["BANK_ID"] == DBNull.Value ? "" : (String)rows["BANK_ID"],
                                                             Bank_Branch = rows["BANK_BRANCH"] == DBNull.Value ? "" : (String)rows["BANK_BRANCH"],
                                                             Bank_Ac_No = rows["BANK_AC_NO"] == DBNull.Value ? "" : (String)rows["BANK_AC_NO"],
                                                             Percent_ = rows["PERCENT_"] == DBNull.Value ? 0.00 : (Double)rows["PERCENT_"],
                                                             Employee =
                                                             {
                                                                 No = rows["EMP_NO"] == DBNull.Value ? "" : (String)rows["EMP_NO"]
                                                             }
                                                         }));
                }
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

            // The return sits after the try, so the list comes back whether or not rows matched;
            // an exception bypasses it.
            return Bank_ExcludeCashChequeandTT;
        }

        /// <summary>
        /// Builds one summary row per employee: net pay and its split across bank, cash, cheque and
        /// TT (plus hold when IncludeHold is set), negatives reported separately, and department,
        /// category, cost centre, section, division and company codes with descriptions. When
        /// Customize_Company equals the value tested in the text, every leg sends its negative part
        /// to NEGATIVE_AMT and NETTPAY includes it; otherwise each leg's sum stays signed in its
        /// own column and the CASE layer splits negatives out later. bankID matters only when it is
        /// hold.
        /// </summary>
        public List<Monetary> LoadAllbyPeriodandCycles(Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, string bankID, DbConnect dbconn, string Customize_Company)
        {
            List<Monetary> All = new List<Monetary>();

            DataTable dt = new DataTable();

            try
            {
                // Four layers. Innermost, a UNION with one leg per payment kind puts each kind's
                // BANKTRX sum into its own column with zeros elsewhere, grouped by employee,
                // period and cycle. The next layer joins EMPLOYEE and EMPSERV, looks up CODE
                // descriptions and totals per employee, computing NETTPAY. The third splits each
                // column into a negative part and a part clamped at zero, and the outer layer adds
                // the negative parts into NEGATIVEAMT. REMARKS comes from one IS_DEFAULT = 'T'
                // row; if sCycle contains the quoted list E through 5 it uses CYCLE IN ('E'),
                // otherwise sCycle.
                string selectDataQuery = @" SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.CATEGORY_CODE,EMPLOYEE.COST_CENTRE_CODE,EMPLOYEE.SECTION_CODE,EMPLOYEE.DIVISION_CODE,EMPLOYEE.COMPANYCODE,EMPLOYEE.DEPDESC,EMPLOYEE.CATDESC, 
 EMPLOYEE.CSTDESC,EMPLOYEE.SECDESC,EMPLOYEE.DIVDESC,EMPLOYEE.COMDESC,EMPLOYEE.NETTPAY,SUM(EMPLOYEE.NEGBANKAMT + EMPLOYEE.NEGCASHAMT + EMPLOYEE.NEGCHEQAMT + EMPLOYEE.NEGTTAMT) as NEGATIVEAMT, 
 EMPLOYEE.BANKAMT,EMPLOYEE.CASHAMT,EMPLOYEE.CHEQAMT,EMPLOYEE.TTAMT , (SELECT TOP 1 REMARKS FROM BANKTRX WHERE BANKTRX.EMP_NO = EMPLOYEE.EMP_NO AND IS_DEFAULT = 'T' AND BANKTRX.PERIOD = @PERIOD AND BANKTRX." + (cycle.sCycle.Contains("E','M','S','B','1','2','3','4','5'") ? "CYCLE IN ('E') " : cycle.sCycle) + ") AS REMARKS " + (reportUtility.IncludeHold ? ",EMPLOYEE.HOLD " : "") + @"
 FROM 
 ( 
 SELECT A.EMP_NO, A.EMP_NAME, A.DEPARTMENT_CODE, A.CATEGORY_CODE, A.COST_CENTRE_CODE, A.SECTION_CODE, A.DIVISION_CODE, A.COMPANYCODE, A.DEPDESC, 
 A.CATDESC, A.CSTDESC, A.SECDESC, A.DIVDESC, A.COMDESC, A.NETTPAY, 
 CASE WHEN A." + (Customize_Company == "UEMS" ? "NEGATIVEAMT < 0 THEN A.NEGATIVEAMT " : "BANKAMT < 0 THEN A.BANKAMT ") + @" ELSE 0 END AS NEGBANKAMT,
 " + (Customize_Company == "UEMS" ? "0 " : "CASE WHEN A.CASHAMT < 0 THEN A.CASHAMT ELSE 0 END ") + @"AS NEGCASHAMT,
 " + (Customize_Company == "UEMS" ? "0 " : "CASE WHEN A.CHEQAMT < 0 THEN A.CHEQAMT ELSE 0 END ") + @"AS NEGCHEQAMT,
 " + (Customize_Company == "UEMS" ? "0 " : "CASE WHEN A.TTAMT < 0 THEN A.TTAMT ELSE 0 END ") + @"AS NEGTTAMT,
 CASE WHEN A.BANKAMT < 0 THEN 0 
 ELSE A.BANKAMT END as BANKAMT, 
 CASE WHEN A.CASHAMT < 0 THEN 0 
 ELSE A.CASHAMT END as CASHAMT, 
 CASE WHEN A.CHEQAMT < 0 THEN 0 
 ELSE A.CHEQAMT END as CHEQAMT, 
 CASE WHEN A.TTAMT < 0 THEN 0 
 ELSE A.TTAMT END as TTAMT " + (reportUtility.IncludeHold ? @",CASE WHEN A.HOLD < 0 THEN 0 ELSE A.HOLD END As HOLD" : "") + @"
 FROM 
 ( 
 SELECT EMPLOYEE.EMP_NO,
 EMPLOYEE.EMP_NAME, EMPSERV.DEPARTMENT AS DEPARTMENT_CODE, EMPSERV.CATEGORY AS CATEGORY_CODE, EMPSERV.COST_CENTRE AS COST_cENTRE_CODE, EMPSERV.SECTION AS SECTION_CODE, EMPSERV.DIVISION AS DIVISION_CODE,EMPSERV.COMPANY AS COMPANYCODE, 
 (SELECT[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMPSERV.DEPARTMENT) AS DEPDESC,
 (SELECT[DESC] FROM CODE WHERE CATEGORY = 'CAT' AND CODE = EMPSERV.CATEGORY) AS CATDESC,
 (SELECT[DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMPSERV.COST_CENTRE) AS CSTDESC,
 (SELECT[DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE = EMPSERV.SECTION) AS SECDESC,
 (SELECT[DESC] FROM CODE WHERE CATEGORY = 'DIV' AND CODE = EMPSERV.DIVISION) AS DIVDESC,
 (select CompanyName as CODEDESC From COMPANIES where COMPANYCODE in(select COMPANYCODE FROM COMPANIES_COUNTRIES where COUNTRY=@COUNTRY) and CompanyCode=EMPSERV.COMPANY) AS COMDESC,
 SUM(NEGATIVE_AMT)NEGATIVEAMT, SUM(BANK_AMT)BANKAMT, SUM(CASH_AMT)CASHAMT, SUM(CHEQUE_AMT)CHEQAMT, SUM(TT_AMT)TTAMT," + (reportUtility.IncludeHold ? @"Sum(HOLD)HOLD, " : "") + @"
 SUM(BANK_AMT) + SUM(CASH_AMT) + SUM(CHEQUE_AMT) + SUM(TT_AMT) " + (Customize_Company == "UEMS" ? " + SUM(NEGATIVE_AMT) " : "") + (reportUtility.IncludeHold ? " + SUM(HOLD) " : "") + @" AS NETTPAY 
 FROM(
 SELECT
 SUM(CAST(0 AS FLOAT)) NEGATIVE_AMT, 0 BANK_AMT, 0 CASH_AMT, 0 CHEQUE_AMT, 0 TT_AMT, " + (reportUtility.IncludeHold ? "0 HOLD," : "") + @" EMP_NO, PERIOD, CYCLE 
 FROM " + BankTrxDAL.tablename + @" WHERE " + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + @" < 0
 GROUP BY BANKTRX.EMP_NO, PERIOD, CYCLE 
 UNION
 SELECT 
 " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " < 0 THEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " ELSE 0 END), SUM(CASE WHEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " >= 0 THEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " ELSE 0 END)" : "0, SUM(" + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + ") ") + @"
 BANK_AMT, 0, 0, 0," + (reportUtility.IncludeHold ? "0," : "") + @" EMP_NO, PERIOD, CYCLE 
 FROM " + BankTrxDAL.tablename + @" WHERE  BANK_ID NOT IN('CASH', 'CHEQ', 'TT', '9999','HOLD')
 GROUP BY BANKTRX.EMP_NO, PERIOD, CYCLE 
 UNION
 SELECT 
 " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " < 0 THEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "0") + @"
 , 0, " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " >= 0 THEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "SUM(" + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + ") ") + @"
 BANK_AMT, 0, 0," + (reportUtility.IncludeHold ? "0," : "") + @"   EMP_NO, PERIOD, CYCLE 
 FROM " + BankTrxDAL.tablename + @" WHERE  BANK_ID IN('CASH')
 GROUP BY BANKTRX.EMP_NO, PERIOD, CYCLE 
 UNION
 SELECT 
 " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " < 0 THEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "0") + @"
 , 0, 0, " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " >= 0 THEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "SUM(" + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + ") ") + @"
 BANK_AMT, 0," + (reportUtility.IncludeHold ? "0," : "") + @"  EMP_NO, PERIOD, CYCLE 
 FROM " + BankTrxDAL.tablename + @" WHERE  BANK_ID IN('CHEQ')
 GROUP BY BANKTRX.EMP_NO, PERIOD, CYCLE 
 UNION
 SELECT 
 " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + " < 0 THEN " + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "0") + @"
 , 0, 0, 0, " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + " >= 0 THEN " + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "SUM(" + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + ") ") + @"
 BANK_AMT," + (reportUtility.IncludeHold ? "0," : "") + @"  EMP_NO, PERIOD, CYCLE 
 FROM " + BankTrxDAL.tablename + @" WHERE  BANK_ID IN('TT', '9999')
 GROUP BY BANKTRX.EMP_NO, PERIOD, CYCLE ";
                // Every leg must keep the same column count and order, which is why each earlier
                // leg inserts a 0 placeholder for HOLD only when IncludeHold is set; adding a
                // column means editing every leg. The first leg contributes an all-zero row for
                // each employee, period and cycle with a negative TRAN_AMT, so such an employee is
                // present even when no other leg yields a row.
                if (reportUtility.IncludeHold)
                {
                    selectDataQuery +=
                        @"
UNION
 SELECT 
 " + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + " < 0 THEN " + Query.Decrypt("TRAN_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "0") + @"
 , 0, 0, 0, 0," + (Customize_Company == "UEMS" ? "SUM(CASE WHEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " >= 0 THEN " + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + " ELSE 0 END) " : "SUM(" + Query.Decrypt("BANK_AMT", dbconn.IsEncrypt) + ") ") + @"
 , EMP_NO, PERIOD, CYCLE
 FROM " + BankTrxDAL.tablename + @" WHERE  BANK_ID IN('HOLD')
 GROUP BY BANKTRX.EMP_NO, PERIOD, CYCLE"; }
                // The union result A is left-joined to EMPLOYEE and to EMPSERV on both employee
                // and period, so an employee without an EMPSERV row for the period still appears
                // with null codes. Period and cycle filtering happens here, on A, rather than
                // inside each leg. When bankID is hold in any letter case, only rows with a
                // positive HOLD column remain. The three filter strings are concatenated with no
                // separator, so each must start with its own whitespace and AND.
                selectDataQuery +=
                    @") A LEFT JOIN EMPLOYEE  ON A.EMP_NO = EMPLOYEE.EMP_NO
 LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = A.EMP_NO AND EMPSERV.PERIOD=A.PERIOD
 WHERE
 A.PERIOD =@PERIOD AND
 A." + cycle.sCycle + (bankID.ToLower() == "hold" ? " AND A.HOLD > 0" : "") + @"
" + query.UQuery + query.XQuery + query.WQuery;
                // The company filter lands in the middle layer's WHERE, before its GROUP BY, and
                // tests EMPLOYEE.COMPANYCODE, while the company reported per row comes from
                // EMPSERV.COMPANY.
                if (company.Code != "ALL")
                    selectDataQuery += @"
 AND EMPLOYEE.COMPANYCODE=@COMPANYCODE";
                // NETTPAY is built at this level from signed sums, before any clamping.
                // Standard-mode example: bank 1000, cash 200 and TT -50 give NETTPAY 1150. In the
                // customized mode, a bank leg holding +1000 and -80 gives BANK_AMT 1000 and
                // NEGATIVE_AMT -80, so NETTPAY is 920.
                selectDataQuery += @"
 GROUP BY EMPLOYEE.EMP_NO,
 EMPLOYEE.EMP_NAME, EMPSERV.DEPARTMENT, EMPSERV.CATEGORY, EMPSERV.COST_CENTRE, EMPSERV.SECTION, EMPSERV.DIVISION,EMPSERV.COMPANY 
  )As A ";
                // When PrintZeroPayEmployee is true, this keeps only rows whose NETTPAY is not
                // zero; when it is false, zero-pay employees remain.
                if (reportUtility.PrintZeroPayEmployee)
                    selectDataQuery += @" WHERE A.NETTPAY<>0 ";
                // In the outer grouping, NEGATIVEAMT is the sum of the four NEG columns.
                // Standard-mode example: BANKAMT -30 and CASHAMT 100 become NEGBANKAMT -30,
                // BANKAMT 0 and CASHAMT 100, so NEGATIVEAMT is -30 while NETTPAY stays 70. The
                // customized mode fills only NEGBANKAMT, taken from NEGATIVEAMT.
                selectDataQuery += @"
 )As EMPLOYEE 
 GROUP BY  EMPLOYEE.EMP_NO,
 EMPLOYEE.EMP_NAME,  EMPLOYEE.DEPARTMENT_CODE,  EMPLOYEE.CATEGORY_CODE, EMPLOYEE.COST_CENTRE_CODE,  EMPLOYEE.SECTION_CODE,  EMPLOYEE.DIVISION_CODE,  EMPLOYEE.COMPANYCODE, EMPLOYEE.DEPDESC,EMPLOYEE.CATDESC, 
 EMPLOYEE.CSTDESC,EMPLOYEE.SECDESC,EMPLOYEE.DIVDESC,EMPLOYEE.COMDESC,EMPLOYEE.NETTPAY,EMPLOYEE.BANKAMT,EMPLOYEE.CASHAMT,EMPLOYEE.CHEQAMT,EMPLOYEE.TTAMT " + (reportUtility.IncludeHold ? ",EMPLOYEE.HOLD" : "");
                // The replace runs before the sort clause is added, which is harmless because the
                // ORDER BY strings hold no markers. COUNTRY drives the company-description lookup,
                // which names only companies linked to that country in COMPANIES_COUNTRIES; others
                // get a null COMDESC and an empty Description. company.CompanyCountry.Country must
                // be set even when the code is ALL.
                selectDataQuery = selectDataQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "PERIOD", period.Value},
                    {dbconn.ParamSyntax + "COMPANYCODE", company.Code},
                    {dbconn.ParamSyntax + "COUNTRY", company.CompanyCountry.Country.Code}
                };

                // Only employee-number and employee-name sorts exist here; BankAccountNo or any
                // other value leaves the order to the database.
                switch (reportUtility.Sort)
                {
                    case (int)ReportSort.EmployeeNumber:
                        selectDataQuery += @" ORDER BY EMPLOYEE.EMP_NO ";
                        break;

                    case (int)ReportSort.EmployeeName:
                        selectDataQuery += @" ORDER BY EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_NO ";
                        break;
                }

                dbconn.FillTable(selectDataQuery, false, ref dt, param);

                // Without IncludeHold the SQL returns no HOLD column, so one is added to keep the
                // rows["HOLD"] lookup in the mapping valid; its cells are DBNull, which gives
                // HoldAmount 0.00.
                if (!reportUtility.IncludeHold)
                {
                    if (!dt.Columns.Contains("HOLD")) dt.Columns.Add(new DataColumn("HOLD", typeof(Double)));
                }

                // The column fix-up above does not touch the database, so checking ErrMsg after it
                // still reflects the fill.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    // Bank.Amount is the positive bank portion (BANKAMT, already clamped in SQL
                    // and clamped again here), while TotalAmount below is NETTPAY including
                    // negatives. Remarks are trimmed, the cost centre is wrapped in a one-element
                    // EmployeeCostCentre list, and each code field gets a new Code object, while
                    // Employee is filled through a nested initializer on the instance the Bank
                    // already holds.
                    All.AddRange(from DataRow rows in dt.Rows
                                 select new Monetary(new Bank
                                 {
                                     Amount = rows["BANKAMT"] == DBNull.Value ? 0.00 : ((Double)rows["BANKAMT"] < 0 ? 0.00 : (Double)rows["BANKAMT"]),
                                     Employee =
                                     {
                                         No = rows["EMP_NO"] == DBNull.Value ? "" : (String)rows["EMP_NO"],
                                         EmpName = rows["EMP_NAME"] == DBNull.Value ? "" : (String)rows["EMP_NAME"],
                                         Department = new Code { CODE = rows["DEPARTMENT_CODE"] == DBNull.Value ? "" : (String)rows["DEPARTMENT_CODE"], Description = rows["DEPDESC"] == DBNull.Value ? "" : (String)rows["DEPDESC"] },
                                         Category = new Code { CODE = rows["CATEGORY_CODE"] == DBNull.Value ? "" : (String)rows["CATEGORY_CODE"], Description = rows["CATDESC"] == DBNull.Value ? "" : (String)rows["CATDESC"] },
                                         Section = new Code { CODE = rows["SECTION_CODE"] == DBNull.Value ? "" : (String)rows["SECTION_CODE"], Description = rows["SECDESC"] == DBNull.Value ? "" : (String)rows["SECDESC"] },
                                         Division = new Code { CODE = rows["DIVISION_CODE"] == DBNull.Value ? "" : (String)rows["DIVISION_CODE"], Description = rows["DIVDESC"] == DBNull.Value ? "" : (String)rows["DIVDESC"] },
                                         Company = new Company { Code = rows["COMPANYCODE"] == DBNull.Value ? "" : (String)rows["COMPANYCODE"], Description = rows["COMDESC"] == DBNull.Value ? "" : (String)rows["COMDESC"] },
                                         EmployeeCostCentre = new List<EmployeeCostCentre>{
                                                                new EmployeeCostCentre{CostCentre = new Code{CODE = rows["COST_CENTRE_CODE"] == DBNull.Value ? "" : (String)rows["COST_CENTRE_CODE"],Description = rows["CSTDESC"] == DBNull.Value ? "" : (String)rows["CSTDESC"]} }
                                                            }
                                     },
                                     Remarks = rows["REMARKS"] == DBNull.Value ? "" : rows["REMARKS"].ToString().Trim()
                                 })
                                 {
                                     // TT, cash, cheque, negative, net and hold amounts are
                                     // unboxed straight to Double, so each of those result columns
                                     // must come back as float; an int or decimal column would
                                     // throw InvalidCastException.
                                     TtAmount = rows["TTAMT"] == DBNull.Value ? 0.00 : (Double)rows["TTAMT"],
                                     CashAmount = rows["CASHAMT"] == DBNull.Value ? 0.00 : (Double)rows["CASHAMT"],
                                     ChequeAmount = rows["CHEQAMT"] == DBNull.Value ? 0.00 : (Double)rows["CHEQAMT"],
                                     NegativeAmount = rows["NEGATIVEAMT"] == DBNull.Value ? 0.00 : (Double)rows["NEGATIVEAMT"],
                                     TotalAmount = rows["NETTPAY"] == DBNull.Value ? 0.00 : (Double)rows["NETTPAY"],
                                     HoldAmount = rows["HOLD"] == DBNull.Value ? 0.00 : (Double)rows["HOLD"]
                                 });
                }
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

            return All;
        }

        /// <summary>
        /// Returns raw rows for a bank export: per employee, period, bank and account, the summed
        /// TRAN_AMT plus employee identity, tax and date fields, and the EMP_BNK reference, bank
        /// code, branch and percent. bankExport.Code decides which bank IDs are included and the
        /// default order; the query filters and WageQuery decide which employees.
        /// </summary>
        public DataTable LoadBankExportDetail(BankExport bankExport, Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, DbConnect dbconn)
        {
            DataTable dtBankTrx = new DataTable();

            try
            {
                // Local copies let the WageQuery switch below replace the employee filter without
                // changing the Query object.
                string EmployeeQuery = query.XQuery;
                string BankTrxQuery = query.UQuery;
                string WageQuery = query.WageQuery;
                string EmpQuery = query.WQuery;
                // Y replaces the employee filter with EMPLOYEE.EMP_NO IS NULL; Q wraps the
                // existing filter in NOT (EMPLOYEE.EMP_NO <> '' ...) to invert it; N drops it; any
                // other value keeps WQuery as given. Example: with Q, " AND DEPARTMENT_CODE='A'"
                // becomes " AND NOT (EMPLOYEE.EMP_NO <> ''  AND DEPARTMENT_CODE='A') ".
                if (WageQuery == "Y")
                    EmpQuery = " AND EMPLOYEE.EMP_NO IS NULL ";
                else if (WageQuery == "Q")
                    EmpQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EmpQuery + ") ";
                else if (WageQuery == "N")
                    EmpQuery = "";
                // The filters are joined in employee, bank-transaction, employee-wage order, and
                // each must carry its own leading AND.
                string WQuery = EmployeeQuery + BankTrxQuery + EmpQuery;
                string orderBy = string.Empty;

                // BankAccountNo orders by employee number and EmployeeName by name. Any other sort
                // code uses a bank-grouped order (bank ID, branch, period, account, name), except
                // for two export codes: one drops period from that list, and the other leaves
                // orderBy empty, so no ORDER BY is emitted.
                switch (reportUtility.Sort)
                {
                    case (int)ReportSort.BankAccountNo:
                        orderBy = "EMPLOYEE.[EMP_NO] ";
                        break;

                    case (int)ReportSort.EmployeeName:
                        orderBy = "EMPLOYEE.[EMP_NAME] ";
                        break;

                    default:
                        if (bankExport.Code != "SWA" && bankExport.Code != "DBSL")
                        {
                            orderBy = "BANKTRX.[BANK_ID], BANK_BRANCH, BANKTRX.[PERIOD], BANKTRX.[BANK_AC_NO], EMPLOYEE.[EMP_NAME]";
                        }
                        else if (bankExport.Code == "DBSL")
                        {
                            orderBy = "BANKTRX.[BANK_ID], BANK_BRANCH, BANKTRX.[BANK_AC_NO], EMPLOYEE.[EMP_NAME]";
                        }
                        break;
                }

                // Chooses the bank-ID condition. The first code takes only its own bank ID; the
                // second adds two numeric IDs to it; the third takes every ID except CASH, CHEQ,
                // HOLD and RESI. Any other code excludes those four and also the first code's bank
                // ID, so that ID is exported only by the first three codes.
                string BANK_ID_Not_In_BankExport;

                switch (bankExport.Code)
                {
                    case "POSB":
                        BANK_ID_Not_In_BankExport = "(BANKTRX.[BANK_ID] = 'POSB') ";
                        break;
                    case "POSB2":
                        BANK_ID_Not_In_BankExport = "((BANKTRX.[BANK_ID] = 'POSB') OR (BANKTRX.[BANK_ID] = '7171') OR (BANKTRX.[BANK_ID] = '9812')) ";
                        break;
                    case "POSB3":
                        BANK_ID_Not_In_BankExport = "(BANKTRX.[BANK_ID] <> 'CASH' AND BANKTRX.[BANK_ID] <> 'CHEQ' AND BANKTRX.[BANK_ID] <> 'HOLD' AND BANKTRX.[BANK_ID] <> 'RESI') ";
                        break;
                    default:
                        BANK_ID_Not_In_BankExport = "(BANKTRX.[BANK_ID] <> 'POSB' AND BANKTRX.[BANK_ID] <> 'CASH' AND BANKTRX.[BANK_ID] <> 'CHEQ' AND BANKTRX.[BANK_ID] <> 'HOLD' AND BANKTRX.[BANK_ID] <> 'RESI') ";
                        break;
                }

                // EMPLOYEE and BANKTRX are joined through the WHERE clause on EMP_NO rather than a
                // JOIN, and TRAN_AMT is summed as stored, without the Query.Decrypt wrapper. Each
                // EMP_BNK lookup takes one row matching bank, exact account number and employee.
                string getBankTrx = @"SELECT BANKTRX.[PERIOD], BANKTRX.[EMP_NO] AS EMPCODE, SUM(BANKTRX.TRAN_AMT) AS [NETT_WAGE], 
  EMPLOYEE.[EMP_NAME], EMPLOYEE.[EMP_NO], EMPLOYEE.[PAY_GROUP], EMPLOYEE.[NEW_IC], EMPLOYEE.[INCOME_TAX_AC_NO], EMPLOYEE.[DEPARTMENT_CODE], 
  (SELECT TOP 1 EMP_BNK.[REFERENCE_NO] FROM EMP_BNK WHERE EMP_BNK.BANK_ID=BANKTRX.BANK_ID AND EMP_BNK.BANK_AC_NO=BANKTRX.BANK_AC_NO AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) AS [REFERENCE_NO], 
  EMPLOYEE.[COST_CENTRE_CODE], EMPLOYEE.[IS_SOCSO_OLD], EMPLOYEE.[PR_APPROVE_DATE], EMPLOYEE.[FUND_LEVY], 
  EMPLOYEE.[INC_DATE], EMPLOYEE.[TERMINATION_DATE], EMPLOYEE.[LAST_PAYMENT_DATE], EMPLOYEE.[HIRED_DATE], 
  BANKTRX.[BANK_ID], BANKTRX.[BANK_AC_NO], 
  (SELECT TOP 1 EMP_BNK.[BANK_CODE] FROM EMP_BNK WHERE EMP_BNK.BANK_ID=BANKTRX.BANK_ID AND EMP_BNK.BANK_AC_NO=BANKTRX.BANK_AC_NO AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) AS [BANK_CODE], 
  (SELECT TOP 1 EMP_BNK.[BANK_BRANCH] FROM EMP_BNK WHERE EMP_BNK.BANK_ID=BANKTRX.BANK_ID AND EMP_BNK.BANK_AC_NO=BANKTRX.BANK_AC_NO AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) AS [BANK_BRANCH], 
  (SELECT TOP 1 EMP_BNK.[PERCENT_] FROM EMP_BNK WHERE EMP_BNK.BANK_ID=BANKTRX.BANK_ID AND EMP_BNK.BANK_AC_NO=BANKTRX.BANK_AC_NO AND EMP_BNK.EMP_NO=BANKTRX.EMP_NO) AS [PERCENT_], 
  COMPANYCODE 
FROM EMPLOYEE, BANKTRX 
";
                // WHERE 1=1 for all companies lets every following condition start with AND
                // whatever the company choice.
                getBankTrx += company.Code != "ALL" ? "WHERE (EMPLOYEE.COMPANYCODE=@CompanyCode) \r\n" : "WHERE 1=1 \r\n";

                // Appended in order: nonzero TRAN_AMT, the employee join, period, cycle, the
                // bank-ID condition, the combined filters, then grouping and the optional ORDER
                // BY. sCycle is appended directly after BANKTRX.CYCLE here, so in this method it
                // must begin with an operator such as IN or =.
                getBankTrx += @"AND BANKTRX.TRAN_AMT !=0" +
                    @"AND BANKTRX.EMP_NO = EMPLOYEE.EMP_NO " + "\r\n" +
@"AND BANKTRX.PERIOD=@Period " + "\r\n" +
@"AND BANKTRX.CYCLE" + cycle.sCycle + " \r\n" +
@"AND " + BANK_ID_Not_In_BankExport + @"
" + WQuery + @" 
GROUP BY BANKTRX.[EMP_NO], BANKTRX.[PERIOD], BANKTRX.BANK_ID, BANKTRX.BANK_AC_NO, 
         EMPLOYEE.[EMP_NAME], EMPLOYEE.[EMP_NO], EMPLOYEE.[PAY_GROUP], EMPLOYEE.[NEW_IC], EMPLOYEE.[INCOME_TAX_AC_NO], 
         EMPLOYEE.[DEPARTMENT_CODE], EMPLOYEE.[COST_CENTRE_CODE], EMPLOYEE.[IS_SOCSO_OLD], EMPLOYEE.[PR_APPROVE_DATE], EMPLOYEE.[FUND_LEVY], 
         EMPLOYEE.[INC_DATE], EMPLOYEE.[TERMINATION_DATE], EMPLOYEE.[LAST_PAYMENT_DATE], EMPLOYEE.[HIRED_DATE], COMPANYCODE 
" + (string.IsNullOrEmpty(orderBy) ? "" : "ORDER BY " + orderBy);

                // Both parameters are bound whether or not the text uses them; CompanyCode appears
                // in the text only for a specific company.
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "CompanyCode", company.Code}
                };
                dbconn.FillTable(getBankTrx, false, ref dtBankTrx, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                return dtBankTrx;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns every BANKTRX column for one bank ID, period and cycle, limited to employees in
        /// empInList who also have P_HTRX rows for that period and cycle. empInList is spliced into
        /// IN (...) and must be a non-empty, ready-formatted list. sCycle sits inside quotes, so
        /// E','M produces CYCLE IN ('E','M'). bankId is trimmed before binding, so trailing spaces
        /// do not prevent a match.
        /// </summary>
        public DataTable LoadBankTrxByAccNo(string bankId, Period period, Cycle cycle, string empInList, DbConnect dbconn,Boolean onlyGetTransWithAmount = false)
        {
            DataTable dt = new DataTable();
            try
            {
                string query = "SELECT * FROM BANKTRX WHERE BANK_ID = @BankID AND CYCLE IN ('" + cycle.sCycle + "') AND PERIOD = @Period AND EMP_NO IN (SELECT DISTINCT EMPCODE FROM P_HTRX WHERE PERIOD = @Period AND CYCLE IN ('" + cycle.sCycle + "') AND EMPCODE IN (" + empInList + "))";

                if(onlyGetTransWithAmount)
                {
                    // With onlyGetTransWithAmount set, rows whose TRAN_AMT is zero or negative are
                    // dropped; the condition applies to the outer BANKTRX query.
                    query += " AND TRAN_AMT > 0";
                }

                query = query.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "BankID", bankId.Trim()},
                    {dbconn.ParamSyntax + "Period", period.Value}
                };
                dbconn.FillTable(query, false, ref dt, param);

                return dt;

            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Same selection as LoadBankTrxByAccNo, plus employee name, termination date and the
        /// period's EMPSERV company, category and cost centre. The EMPSERV join is inner, so an
        /// employee without an EMPSERV row for the period drops out, and one with several such rows
        /// repeats each BANKTRX row.
        /// </summary>
        public DataTable LoadBankTrxByAccNoByEMPNameAndTerminationDate(string bankId, Period period, Cycle cycle, string empInList, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string query = "SELECT " + BankTrxDAL.tablename + ".*,EMPLOYEE.EMP_NAME,EMPLOYEE.TERMINATION_DATE,EMPSERV.COMPANY,EMPSERV.CATEGORY,EMPSERV.COST_CENTRE FROM BANKTRX,EMPLOYEE,EMPSERV WHERE EMPLOYEE.EMP_NO=" + BankTrxDAL.tablename + ".EMP_NO AND EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD = @Period AND " + BankTrxDAL.tablename + ".BANK_ID = @BankID AND " + BankTrxDAL.tablename + ".CYCLE IN ('" + cycle.sCycle + "') AND " + BankTrxDAL.tablename + ".PERIOD = @Period AND " + BankTrxDAL.tablename + ".EMP_NO IN (SELECT DISTINCT EMPCODE FROM P_HTRX WHERE PERIOD = @Period AND CYCLE IN ('" + cycle.sCycle + "') AND EMPCODE IN (" + empInList + "))";

                query = query.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "BankID", bankId.Trim()},
                    {dbconn.ParamSyntax + "Period", period.Value}
                };
                dbconn.FillTable(query, false, ref dt, param);

                return dt;

            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns a one-row table with the total TRAN_AMT of CHEQ and CASH transactions for the
        /// listed employees in the period and cycle. NULL amounts count as 0, but when no row
        /// matches at all, SUM yields NULL, so the caller reads DBNull rather than 0.
        /// </summary>
        public DataTable LoadBankTrxByCheqAndCash(Period period, Cycle cycle, string empInList, DbConnect dbconn)
        {
            DataTable dtBankTrx = new DataTable();
            try
            {
                string getBankTrx = "SELECT SUM(ISNULL(TRAN_AMT,0)) TRAN_AMT FROM BANKTRX WHERE BANK_ID in ('CHEQ','CASH') AND CYCLE IN ('" + cycle.sCycle + "') AND PERIOD = @Period AND EMP_NO IN (SELECT DISTINCT EMPCODE FROM P_HTRX WHERE PERIOD = @Period AND CYCLE IN ('" + cycle.sCycle + "') AND EMPCODE IN (" + empInList + "))";
                getBankTrx = getBankTrx.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "Period", period.Value } };
                dbconn.FillTable(getBankTrx, false, ref dtBankTrx, param);

                return dtBankTrx;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Totals TRAN_AMT per job grade for the listed employees, excluding CASH and CHEQ. The
        /// period test appears both in the LEFT JOIN and in the WHERE; transactions with no EMPSERV
        /// match are grouped under a NULL job grade, which SQL Server sorts first in ascending
        /// order.
        /// </summary>
        public DataTable LoadBankTrxByBankAndJobGrade(Period period, Cycle cycle, string empInList, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string getBankTrx = "select SUM(BANKTRX.TRAN_AMT) TRAN_AMT,EMPSERV.JOB_GRADE FROM BANKTRX\r\n" +
"LEFT JOIN EMPSERV ON EMPSERV.EMP_NO=BANKTRX.EMP_NO and EMPSERV.PERIOD=BANKTRX.PERIOD and BANKTRX.PERIOD=@Period \r\n" +
"Where BANKTRX.EMP_NO IN (" + empInList + ") and \r\n" +
"BANKTRX.PERIOD=@Period and \r\n" +
"BANKTRX.BANK_ID not in ('CASH','CHEQ') and \r\n" +
"BANKTRX.CYCLE IN ('" + cycle.sCycle + "')  \r\n" +
"Group by EMPSERV.JOB_GRADE order by EMPSERV.JOB_GRADE";

                getBankTrx = getBankTrx.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "Period", period.Value } };
                dbconn.FillTable(getBankTrx, false, ref dt, param);
                return dt;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns BANKTRX rows for the period and cycle with the given CURR_CODE and a nonzero
        /// TRAN_AMT or BANK_AMT, for listed employees whose EMPMISC.CHAR2 equals currType.
        /// Employees without an EMPMISC row are excluded by the inner join.
        /// </summary>
        public DataTable LoadBankTrxForAccor(Period period, Cycle cycle, string empInList, string currType, string currCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string query = "SELECT * FROM BANKTRX WHERE PERIOD = @Period AND CYCLE IN ('" + cycle.sCycle + "') " +
                                " AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE INNER JOIN EMPMISC ON EMPLOYEE.EMP_NO = EMPMISC.EMP_NO " +
                                    " WHERE EMPLOYEE.EMP_NO IN  (" + empInList + ")" +
                                    " AND EMPMISC.CHAR2 = @CurrType ) " +
                                " AND CURR_CODE = @CurrCode" +
                                " AND (TRAN_AMT <> 0 or BANK_AMT <> 0) ";

                query = query.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "CurrType", currType},
                    {dbconn.ParamSyntax + "CurrCode", currCode}
                };

                dbconn.FillTable(query, false, ref dt, param);


                // A nonblank ErrMsg after the fill is raised as an exception instead of returning
                // the table.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                return dt;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        // TRAN_AMT and BANK_AMT are both set; one transaction may transfer to several bank accounts
        public void UpdateBankTransAmount(string EmpNo, string Period, string Cycle, Double TransAmount, DbConnect dbconn)
        {
            // Sets TRAN_AMT and BANK_AMT to the same TransAmount on every row for the employee,
            // period and cycle whose two amounts are both nonzero; rows with either amount at zero
            // are untouched. Example: rows of 600/600 and 400/400 with TransAmount 1000 both
            // become 1000/1000. CYCLE is compared with = against a bound value, so Cycle here is a
            // single code, not predicate text.
            string strUpdate = @"UPDATE BANKTRX SET TRAN_AMT=@TRAN_AMT,BANK_AMT=@TRAN_AMT 
 WHERE EMP_NO =@EMP_NO AND PERIOD=@PERIOD AND CYCLE=@CYCLE 
 AND (TRAN_AMT<> 0 AND BANK_AMT <>0)";

            strUpdate = strUpdate.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>(){
                        {dbconn.ParamSyntax+"TRAN_AMT",TransAmount},
                        {dbconn.ParamSyntax+"BANK_AMT",TransAmount},
                        {dbconn.ParamSyntax+"EMP_NO",EmpNo},
                        {dbconn.ParamSyntax+"PERIOD",Period},
                        {dbconn.ParamSyntax+"CYCLE",Cycle}};

            try
            {

                // The statement runs on dbconn.dbTrans, so it commits or rolls back with the
                // caller's transaction.
                dbconn.ExecuteNonQuery(strUpdate, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            finally
            {

                // Clearing param in finally leaves the field null after this call whether it
                // succeeded or threw; every other method assigns a fresh dictionary before use, so
                // later calls are unaffected.
                param = null;

            }
        }

        //LOAD BANKCLAIMGIRO
        public List<Monetary> LoadBankClaimGiro(Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, DbConnect dbconn)
        {
            // Lists claim amounts paid through bank accounts. It sums EMPLOYER_AMOUNT per employee
            // from MEDICAL rows with ALLW_DED_CODE $CLMGIRO for the transfer period and cycle,
            // then places that total on the employee's EMP_BNK accounts outside CASH, CHEQ, TT and
            // 9999.
            List<Monetary> Amount_GJG = new List<Monetary>();

            DataTable dt = new DataTable();

            try
            {
                string query2 = "";

                // The two variants differ only in the second step. For MALAYSIA, branch and
                // percent come straight from each EMP_BNK row, accounts with PERCENT_ 0 are
                // skipped, and branch and percent join the GROUP BY. For other countries they come
                // from TOP 1 subqueries matching bank, account (hyphens ignored for branch) and
                // employee, and zero-percent accounts stay in.
                if (reportUtility.Country == "MALAYSIA")
                {                    
                    // The temp table counts an employee only if they have a default (IS_DEFAULT =
                    // 'T') account outside CASH, CHEQ, TT and 9999. Grouping includes
                    // PERIOD_TO_TRANSFER and CYCLE, so one employee may have several temp rows,
                    // which are summed again later. The second step joins all qualifying accounts,
                    // not only the default, so each account row carries the full claim total with
                    // its own PERCENT_. Example: claims of 150 and accounts at 60 and 40 percent
                    // give two rows of 150 each.
                    query2= @"
 DECLARE @TEMP TABLE 
   ( 
      EMPCODE VARCHAR(max), 
      AMOUNT FLOAT 
   ) 
  
 INSERT INTO @TEMP 
 SELECT EMPCODE,SUM(" + Query.Decrypt("EMPLOYER_AMOUNT", dbconn.IsEncrypt) + @") AS AMT_EE 
 FROM MEDICAL, EMP_BNK, EMPLOYEE 
 WHERE 
 MEDICAL.ALLW_DED_CODE = '$CLMGIRO' 
 AND MEDICAL.PERIOD_TO_TRANSFER IN ( @Period)
 AND MEDICAL." + cycle.sCycle + @"
 AND EMP_BNK.BANK_ID NOT IN('CASH', 'CHEQ', 'TT', '9999') 
 AND EMP_BNK.IS_DEFAULT = 'T' 
 AND MEDICAL.EMPCODE = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO 
 GROUP BY MEDICAL.EMPCODE,PERIOD_TO_TRANSFER,MEDICAL.CYCLE 
 SELECT Rtrim(EMP_NO)     EMP_NO, 
        Rtrim(EMP_NAME)   EMP_NAME, 
        Sum(AMOUNT)       Amount, 
        Rtrim(BANK_BRANCH)BANK_BRANCH, 
        PERCENT_, 
        Rtrim(BANK_AC_NO) BANK_AC_NO, 
        Rtrim(BANK_ID)    BANK_ID 
 FROM(SELECT EMP_BNK.EMP_NO, 
                EMPLOYEE.EMP_NAME, 
                COALESCE(Sum(T.AMOUNT), 0) Amount, 
                EMP_BNK.BANK_BRANCH, 
                EMP_BNK.PERCENT_, 
                EMP_BNK.BANK_AC_NO, 
                EMP_BNK.BANK_ID 
         FROM   EMP_BNK 
                INNER JOIN @TEMP T 
                        ON T.EMPCODE = EMP_NO 
                INNER JOIN EMPLOYEE 
                        ON EMP_BNK.EMP_NO = EMPLOYEE.EMP_NO 
         WHERE T.AMOUNT <> 0 
                AND EMP_BNK.BANK_ID NOT IN('CASH', 'CHEQ', 'TT', '9999') 
                AND EMP_BNK.PERCENT_ <> 0 
"
                  + query.UQuery + @"

" + query.XQuery + @"

" + query.WQuery + @"
";
                    // Company filter as in the other lists: omitted for ALL, otherwise
                    // EMPLOYEE.COMPANYCODE must equal the bound code.
                    if (company.Code != "ALL")
                        query2 += @"AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
";
                    query2 += @" GROUP  BY EMP_BNK.EMP_NO, 
                   EMP_BNK.BANK_ID, 
                   EMP_BNK.BANK_AC_NO, 
                   EMP_BNK.BANK_BRANCH, 
                   EMP_BNK.PERCENT_, 
                   EMPLOYEE.EMP_NAME, 
                   EMPLOYEE.DEPARTMENT_CODE, 
                   EMPLOYEE.CATEGORY_CODE, 
                   EMPLOYEE.COST_CENTRE_CODE, 
                   EMPLOYEE.SECTION_CODE, 
                   EMPLOYEE.DIVISION_CODE, 
                   EMPLOYEE.COMPANYCODE)A 
 GROUP  BY EMP_NO, 
           EMP_NAME, 
           BANK_BRANCH, 
           PERCENT_, 
           BANK_AC_NO, 
           BANK_ID ";
                }
                else
                {
                    // Same temp-table step as above. This second step groups by bank and account
                    // only, yielding one row per account, with branch and percent looked up per
                    // row; percent requires an exact account-number match.
                    query2 = @"
 DECLARE @TEMP TABLE 
   ( 
      EMPCODE VARCHAR(max), 
      AMOUNT FLOAT 
   ) 
  
 INSERT INTO @TEMP 
 SELECT EMPCODE,SUM(" + Query.Decrypt("EMPLOYER_AMOUNT", dbconn.IsEncrypt) + @") AS AMT_EE 
 FROM MEDICAL, EMP_BNK, EMPLOYEE 
 WHERE 
 MEDICAL.ALLW_DED_CODE = '$CLMGIRO' 
 AND MEDICAL.PERIOD_TO_TRANSFER IN ( @Period)
 AND MEDICAL." + cycle.sCycle + @"
 AND EMP_BNK.BANK_ID NOT IN('CASH', 'CHEQ', 'TT', '9999') 
 AND EMP_BNK.IS_DEFAULT = 'T' 
 AND MEDICAL.EMPCODE = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO 
 GROUP BY MEDICAL.EMPCODE,PERIOD_TO_TRANSFER,MEDICAL.CYCLE 
 SELECT Rtrim(EMP_NO)     EMP_NO, 
        Rtrim(EMP_NAME)   EMP_NAME, 
        Sum(AMOUNT)       Amount, 
        Rtrim(BANK_BRANCH)BANK_BRANCH, 
        PERCENT_, 
        Rtrim(BANK_AC_NO) BANK_AC_NO, 
        Rtrim(BANK_ID)    BANK_ID 
 FROM(SELECT EMP_BNK.EMP_NO, 
                EMPLOYEE.EMP_NAME, 
                COALESCE(Sum(T.AMOUNT), 0)                   Amount, 
                (SELECT TOP 1 EB.BANK_BRANCH 
                 FROM   EMP_BNK EB 
                 WHERE  EB.BANK_ID = EMP_BNK.BANK_ID 
                        AND Replace(EB.BANK_AC_NO, '-', '') = 
                            Replace(EMP_BNK.BANK_AC_NO, '-', '') 
                        AND EB.EMP_NO = EMP_BNK.EMP_NO) BANK_BRANCH, 
                (SELECT TOP 1 EB.PERCENT_ 
                 FROM   EMP_BNK EB 
                 WHERE  EB.BANK_ID = EMP_BNK.BANK_ID 
                        AND EB.BANK_AC_NO = EMP_BNK.BANK_AC_NO 
                        AND EB.EMP_NO = EMP_BNK.EMP_NO) PERCENT_, 
                EMP_BNK.BANK_AC_NO, 
                EMP_BNK.BANK_ID 
         FROM   EMP_BNK 
                INNER JOIN @TEMP T 
                        ON T.EMPCODE = EMP_NO 
                INNER JOIN EMPLOYEE 
                        ON EMP_BNK.EMP_NO = EMPLOYEE.EMP_NO 
         WHERE T.AMOUNT <> 0 
                AND EMP_BNK.BANK_ID NOT IN('CASH', 'CHEQ', 'TT', '9999') 
"
                  + query.UQuery + @"

" + query.XQuery + @"

" + query.WQuery + @"
";
                    // Same company rule as in the MALAYSIA branch.
                    if (company.Code != "ALL")
                        query2 += @"AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
";
                    query2 += @" GROUP  BY EMP_BNK.EMP_NO, 
                   EMP_BNK.BANK_ID, 
                   EMP_BNK.BANK_AC_NO, 
                   EMPLOYEE.EMP_NAME, 
                   EMPLOYEE.DEPARTMENT_CODE, 
                   EMPLOYEE.CATEGORY_CODE, 
                   EMPLOYEE.COST_CENTRE_CODE, 
                   EMPLOYEE.SECTION_CODE, 
                   EMPLOYEE.DIVISION_CODE, 
                   EMPLOYEE.COMPANYCODE)A 
 GROUP  BY EMP_NO, 
           EMP_NAME, 
           BANK_BRANCH, 
           PERCENT_, 
           BANK_AC_NO, 
           BANK_ID ";
                }
                // Sort options match the other Monetary lists; other values leave the order to the
                // database.
                switch (reportUtility.Sort)
                {
                    case (int)ReportSort.EmployeeNumber:
                        query2 += @" ORDER BY A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.EmployeeName:
                        query2 += @" ORDER BY A.EMP_NAME,A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.BankAccountNo:
                        query2 += @" ORDER BY BANK_AC_NO,BANK_ID DESC ";
                        break;
                }

                // The rewrite covers both the parameters and the @TEMP variable name; COMPANYCODE
                // is bound even for ALL.
                query2 = query2.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "COMPANYCODE", company.Code}
                };

                dbconn.FillTable(query2, false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    // Negative totals are clamped to 0.00, and Bank_ID comes from each row, so one
                    // employee can appear once per qualifying account.
                    Amount_GJG.AddRange(from DataRow rows in dt.Rows
                                                         select new Monetary(new Bank
                                                         {
                                                             Amount = rows["Amount"] == DBNull.Value ? 0.00 : (((Double)rows["Amount"]) < 0 ? 0.00 : (Double)rows["Amount"]),
                                                             Bank_ID = rows["BANK_ID"] == DBNull.Value ? "" : (String)rows["BANK_ID"],
                                                             Bank_Branch = rows["BANK_BRANCH"] == DBNull.Value ? "" : (String)rows["BANK_BRANCH"],
                                                             Bank_Ac_No = rows["BANK_AC_NO"] == DBNull.Value ? "" : (String)rows["BANK_AC_NO"],
                                                             Percent_ = rows["PERCENT_"] == DBNull.Value ? 0.00 : (Double)rows["PERCENT_"],
                                                             Employee =
                                                             {
                                                                 No = rows["EMP_NO"] == DBNull.Value ? "" : (String)rows["EMP_NO"]
                                                             }
                                                         }));
                }
            }
            catch (System.Exception exp)
            {
                throw exp;
            }

            return Amount_GJG;
        }

        //LOADBANKCLAIMGIRO CASH
        public List<Monetary> LoadCashClaimGiro(Bank bank, Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, DbConnect dbconn)
        {
            // Cash counterpart of the bank claim list: the same claim total, but restricted to the
            // single bank ID in bank.Bank_ID, which must also be the employee's default account
            // for the claim to count.
            List<Monetary> Amount_GJG_Cash = new List<Monetary>();

            DataTable dt = new DataTable();

            try
            {
                // The branch lookup compares account numbers with hyphens removed and NULL treated
                // as empty, so an entry without an account number still finds its branch. The
                // percent lookup compares raw account numbers, so a NULL account yields a NULL
                // PERCENT_, mapped to 0.00.
                string query2 = @"
 DECLARE @TEMP TABLE 
   ( 
      EMPCODE VARCHAR(max), 
      AMOUNT FLOAT 
   ) 
  
 INSERT INTO @TEMP 
 SELECT EMPCODE,SUM(" + Query.Decrypt("EMPLOYER_AMOUNT", dbconn.IsEncrypt) + @") AS AMT_EE 
 FROM MEDICAL, EMP_BNK, EMPLOYEE 
 WHERE 
 MEDICAL.ALLW_DED_CODE = '$CLMGIRO' 
 AND MEDICAL.PERIOD_TO_TRANSFER IN ( @Period)
 AND MEDICAL." + cycle.sCycle + @"
 AND EMP_BNK.BANK_ID = @BANK_ID
 AND EMP_BNK.IS_DEFAULT = 'T'
 AND MEDICAL.EMPCODE = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO 
 GROUP BY MEDICAL.EMPCODE,PERIOD_TO_TRANSFER,MEDICAL.CYCLE 
 SELECT Rtrim(EMP_NO)     EMP_NO, 
        Rtrim(EMP_NAME)   EMP_NAME, 
        Sum(AMOUNT)       Amount, 
        Rtrim(BANK_BRANCH)BANK_BRANCH, 
        PERCENT_, 
        Rtrim(BANK_AC_NO) BANK_AC_NO, 
        Rtrim(BANK_ID)    BANK_ID 
 FROM(SELECT EMP_BNK.EMP_NO, 
                EMPLOYEE.EMP_NAME, 
                COALESCE(Sum(T.AMOUNT), 0)                   Amount, 
                (SELECT TOP 1 EB.BANK_BRANCH 
                 FROM   EMP_BNK EB 
                 WHERE  EB.BANK_ID = EMP_BNK.BANK_ID 
                 AND Isnull(Replace(EB.BANK_AC_NO, '-', ''), '') = Isnull( 
                 Replace(EMP_BNK.BANK_AC_NO, '-', ''), '')
                        AND EB.EMP_NO = EMP_BNK.EMP_NO) BANK_BRANCH, 
                (SELECT TOP 1 EB.PERCENT_ 
                 FROM   EMP_BNK EB 
                 WHERE  EB.BANK_ID = EMP_BNK.BANK_ID 
                        AND EB.BANK_AC_NO = EMP_BNK.BANK_AC_NO 
                        AND EB.EMP_NO = EMP_BNK.EMP_NO) PERCENT_, 
                EMP_BNK.BANK_AC_NO, 
                EMP_BNK.BANK_ID 
         FROM   EMP_BNK 
                INNER JOIN @TEMP T 
                        ON T.EMPCODE = EMP_NO 
                INNER JOIN EMPLOYEE 
                        ON EMP_BNK.EMP_NO = EMPLOYEE.EMP_NO 
         WHERE T.AMOUNT <> 0 
                AND EMP_BNK.BANK_ID =  @BANK_ID
"
+ query.UQuery + @"

" + query.XQuery + @"

" + query.WQuery + @"
";
                // Company filter placed before the inner GROUP BY, as in the other claim query.
                if (company.Code != "ALL")
                    query2 += @"AND EMPLOYEE.COMPANYCODE=@COMPANYCODE 
";
                query2 += @" GROUP  BY EMP_BNK.EMP_NO, 
                   EMP_BNK.BANK_ID, 
                   EMP_BNK.BANK_AC_NO, 
                   EMPLOYEE.EMP_NAME, 
                   EMPLOYEE.DEPARTMENT_CODE, 
                   EMPLOYEE.CATEGORY_CODE, 
                   EMPLOYEE.COST_CENTRE_CODE, 
                   EMPLOYEE.SECTION_CODE, 
                   EMPLOYEE.DIVISION_CODE, 
                   EMPLOYEE.COMPANYCODE)A 
 GROUP  BY EMP_NO, 
           EMP_NAME, 
           BANK_BRANCH, 
           PERCENT_, 
           BANK_AC_NO, 
           BANK_ID ";
                // Same three sort options; any other value appends nothing.
                switch (reportUtility.Sort)
                {
                    case (int)ReportSort.EmployeeNumber:
                        query2 += @" ORDER BY A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.EmployeeName:
                        query2 += @" ORDER BY A.EMP_NAME,A.EMP_NO,BANK_ID DESC ";
                        break;

                    case (int)ReportSort.BankAccountNo:
                        query2 += @" ORDER BY BANK_AC_NO,BANK_ID DESC ";
                        break;
                }

                query2 = query2.Replace("@", dbconn.ParamSyntax);
                // BANK_ID is bound once but used in both steps, in the temp-table filter and in
                // the account filter.
                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "BANK_ID", bank.Bank_ID},
                    {dbconn.ParamSyntax + "COMPANYCODE", company.Code}
                };

                dbconn.FillTable(query2, false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        var monetary = new Monetary();
                        // Bank_ID is copied from bank.Bank_ID rather than read from the row.
                        // Amount stays signed here, unlike the bank claim list, so a negative
                        // claim total comes through as negative.
                        monetary.Bank = new Bank()
                        {
                            Monetary = monetary,
                            Amount = dr["Amount"] == DBNull.Value ? 0.00 : (Double)dr["Amount"],
                            Bank_ID = bank.Bank_ID,
                            Bank_Branch = dr["BANK_BRANCH"] == DBNull.Value ? "" : (String)dr["BANK_BRANCH"],
                            Bank_Ac_No = dr["BANK_AC_NO"] == DBNull.Value ? "" : (String)dr["BANK_AC_NO"],
                            Percent_ = dr["PERCENT_"] == DBNull.Value ? 0.00 : (Double)dr["PERCENT_"],
                            Employee =
                            {
                                No = dr["EMP_NO"] == DBNull.Value ? "" : (String)dr["EMP_NO"]
                            }
                        };
                        Amount_GJG_Cash.Add(monetary);
                    }
                }

                return Amount_GJG_Cash;
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }
    }//end class
}//end namespace
