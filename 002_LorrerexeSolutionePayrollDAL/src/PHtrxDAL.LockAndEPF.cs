/*
 * Reads, updates and deletes payroll transaction rows in P_HTRX, and runs the lock checks and the
 * EPF/SOCSO total and report queries built on those rows. The first group of methods writes SQL
 * with '@' placeholders and swaps each '@' for dbconn.ParamSyntax. Each then fills the class-level
 * param member with matching keys, runs the command with dbconn.dbTrans, and throws whenever
 * dbconn.ErrMsg is non-blank afterwards; param is set back to null in finally. Because each of
 * these methods writes that same member, its contents belong only to the call in progress. The EPF
 * methods instead take the caller's dictionary, splice its CompanyIn and Query entries into the
 * SQL text, and pass the dictionary on for @Period.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.OleDb;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {
        /// <summary>
        /// Removes every P_HTRX row of one employee for one period and cycle, whatever its
        /// transaction type; DeleteDataByPeriodAndCycleAndEmpNoAndNotWages below is the variant
        /// that keeps WAGES rows.
        /// </summary>
        public void DeleteAllDataByPeriodAndCycleAndEmpNo(EmployeeQueryItem obj, DbConnect dbconn)
        {
            string sSqlCmd = "DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE";
            // Every '@' becomes dbconn.ParamSyntax, and the dictionary keys below are built with
            // the same prefix, so placeholders and keys stay matched whatever prefix the
            // connection uses; an '@' written into a literal in this SQL would be rewritten as
            // well.
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"PERIOD",obj.Period },{ dbconn.ParamSyntax + "CYCLE",obj.Cycle },{ dbconn.ParamSyntax + "EMPCODE",obj.EmpNo }

            };

            try
            {
                dbconn.ExecuteNonQuery(sSqlCmd, dbconn.dbTrans, param);
                // dbconn reports SQL failures through ErrMsg, so a non-blank message is turned
                // into an exception here; the text is trimmed first, so whitespace alone counts as
                // success.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                // Clearing the shared param member after each call keeps this call's values out of
                // whichever method runs next.
                param = null;
            }
        }

        /// <summary>
        /// Same filter as the delete above, but rows whose TRANSTYPE is 'WAGES' stay; rows with a
        /// NULL TRANSTYPE stay too, because a &lt;&gt; comparison with NULL is not true in SQL.
        /// </summary>
        public void DeleteDataByPeriodAndCycleAndEmpNoAndNotWages(EmployeeQueryItem obj, DbConnect dbconn)
        {
            string sSqlCmd = "DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE AND TRANSTYPE<>'WAGES'";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"PERIOD",obj.Period },{ dbconn.ParamSyntax + "CYCLE",obj.Cycle },{ dbconn.ParamSyntax + "EMPCODE",obj.EmpNo }

            };

            try
            {
                dbconn.ExecuteNonQuery(sSqlCmd, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
        }



        /// <summary>
        /// Sets TRIAL_RUN on every row of the employee's period and cycle to obj.TrialRun. The EPF
        /// queries further down leave out rows whose TRIAL_RUN is 'T', so the value written here
        /// decides whether these rows count in those totals.
        /// </summary>
        public void UpdateConvertTrialRun(EmployeeQueryItem obj, DbConnect dbconn)
        {
            string sSqlCmd = "UPDATE P_HTRX SET \r\n TRIAL_RUN = @TRIAL_RUN \r\n WHERE EMPCODE = @EMP_CODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"TRIAL_RUN",obj.TrialRun },
                { dbconn.ParamSyntax+"PERIOD",obj.Period },
                {dbconn.ParamSyntax+"CYCLE",obj.Cycle},
                { dbconn.ParamSyntax + "EMP_CODE",obj.EmpNo }
            };

            try
            {
                dbconn.ExecuteNonQuery(sSqlCmd, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns the employee's rows for one period and cycle, with the money columns decrypted
        /// when dbconn.IsEncrypt is set. Each Query.Decrypt expression is aliased with the column's
        /// own name, so callers read AMT_EE, RATE and the rest the same way in both modes. EMPCODE
        /// comes back as EMP_NO, while ID and ADJ_BASIC are read as stored.
        /// </summary>
        public DataTable GetDataForAuditByEmpCodePeriodCycle(EmployeeQueryItem obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sSqlCmd = "SELECT  [ID],[PERIOD],[CYCLE],[EMPCODE]EMP_NO,[PAYCODE],[TRANSTYPE],[CURR_CODE],[FREQUENCY],[EXCHANGE_RATE],\r\n " +
                            Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + " AMT_EE, \r\n " +
                            Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + " AMT_ER,\r\n " +
                            Query.Decrypt("RATE", dbconn.IsEncrypt) + " RATE, \r\n " +
                            Query.Decrypt("HOURLYRATE", dbconn.IsEncrypt) + " HOURLYRATE,\r\n " +
                            Query.Decrypt("DAILYRATE", dbconn.IsEncrypt) + " DAILYRATE,\r\n " +
                            Query.Decrypt("DAILYAMT", dbconn.IsEncrypt) + " DAILYAMT,ADJ_BASIC\r\n " +
                            " FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"PERIOD",obj.Period },
                {dbconn.ParamSyntax+"CYCLE",obj.Cycle},
                { dbconn.ParamSyntax + "EMPCODE",obj.EmpNo }
            };
            try
            {
                // dt is passed by value, so the method returns the table it created above and
                // never null.
                dbconn.FillTable(sSqlCmd, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Narrower audit read: only the listed PAYCODE values and only the employee and employer
        /// amounts, with no ID column, for one employee, period and cycle.
        /// </summary>
        public DataTable GetDataForChangeFundAuditByEmpCodePeriodCycle(EmployeeQueryItem obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sSqlCmd = "SELECT  [PERIOD],[CYCLE],[EMPCODE]EMP_NO,[PAYCODE],[TRANSTYPE],[CURR_CODE],[FREQUENCY],[EXCHANGE_RATE],\r\n " +
                            Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + " AMT_EE, \r\n " +
                            Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + " AMT_ER \r\n " +
                            " FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE\r\n " +
                            " AND PAYCODE IN ('SDF','FWL','','CPFEMP')";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"PERIOD",obj.Period },
                {dbconn.ParamSyntax+"CYCLE",obj.Cycle},
                { dbconn.ParamSyntax + "EMPCODE",obj.EmpNo }
            };
            try
            {
                dbconn.FillTable(sSqlCmd, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
            return dt;
        }


        /// <summary>
        /// Copies the employee's organisational fields from obj onto every P_HTRX row of that
        /// employee whose PERIOD is at or after obj.PERIOD, in every cycle. Rows of earlier periods
        /// keep the values they already hold.
        /// </summary>
        public void UpdatePhtrxFromCareerPage(ModifyRecord obj, DbConnect dbconn)
        {
            string sSqlCmd = "UPDATE P_HTRX SET \r\n" +
                            " DEPARTMENT = @DEPARTMENT,\r\n" +
                            " COSTCENTER = @COSTCENTER,\r\n" +
                            " CATEGORY = @CATEGORY,\r\n" +
                            " COMPANY = @COMPANY,\r\n" +
                            " CPFREFERENCE = @CPFREFERENCE,\r\n" +
                            " SECTION = @SECTION,\r\n" +
                            " DIVISION = @DIVISION,\r\n" +
                            " CLASSIFICATION_CODE = @CLASSIFICATION_CODE \r\n" +
                            " WHERE EMPCODE = @EMPCODE AND PERIOD >= @PERIOD";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"DEPARTMENT",obj.DEPARTMENT},
                {dbconn.ParamSyntax+"COSTCENTER",obj.COSTCENTER},
                {dbconn.ParamSyntax+"CATEGORY",obj.CATEGORY},
                {dbconn.ParamSyntax+"COMPANY",obj.COMPANY},
                {dbconn.ParamSyntax+"CPFREFERENCE",obj.CPFREFERENCE},
                {dbconn.ParamSyntax+"SECTION",obj.SECTION},
                {dbconn.ParamSyntax+"DIVISION",obj.DIVISION},
                {dbconn.ParamSyntax+"CLASSIFICATION_CODE",obj.CLASSIFICATION_CODE},
                {dbconn.ParamSyntax+"EMPCODE",obj.EMP_NO},
                {dbconn.ParamSyntax+"PERIOD",obj.PERIOD},
            };
            try
            {
                dbconn.ExecuteNonQuery(sSqlCmd, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns a row count rather than a flag. Zero means the employee has no transactions in
        /// obj.CYCLE for obj.PERIOD or any later period; any positive number means at least one
        /// exists.
        /// </summary>
        public int HasPayrollByEmpNO(ModifyRecord obj, DbConnect dbconn)
        {
            int iReturn = 0;
            string sSqlCmd = "SELECT COUNT(EMPCODE) FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD >= @PERIOD AND CYCLE = @CYCLE";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"PERIOD",obj.PERIOD},
                { dbconn.ParamSyntax+"CYCLE",obj.CYCLE },
                {dbconn.ParamSyntax+"EMPCODE",obj.EMP_NO}
            };
            try
            {
                // iReturn is passed by ref, and ExecuteScalar places the COUNT in it.
                dbconn.ExecuteScalar(sSqlCmd, dbconn.dbTrans, ref iReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
            return iReturn;
        }


        /// <summary>
        /// Counts rows that match the full key of pay code, period, cycle and employee, each
        /// compared for equality; a count above zero means that pay item is already present for
        /// that run.
        /// </summary>
        public int HasPayrollByKey(ModifyRecord obj, DbConnect dbconn)
        {
            int iReturn = 0;

            string sSqlCmd = "SELECT COUNT(ID) FROM P_HTRX WHERE PAYCODE = @PAYCODE AND PERIOD =@PERIOD AND CYCLE =@CYCLE AND EMPCODE=@EMPCODE";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"PERIOD",obj.PERIOD},
                { dbconn.ParamSyntax+"CYCLE",obj.CYCLE },
                {dbconn.ParamSyntax+"EMPCODE",obj.EMP_NO},
                {dbconn.ParamSyntax+"PAYCODE",obj.PAYCODE},
            };
            try
            {
                dbconn.ExecuteScalar(sSqlCmd, dbconn.dbTrans, ref iReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Returns 0 when no row carries obj.ID, and the number of matching rows otherwise.
        /// </summary>
        public int HasPayrollByID(ModifyRecord obj, DbConnect dbconn)
        {
            int iReturn = 0;
            string sSqlCmd = "SELECT COUNT(ID) FROM P_HTRX WHERE ID=@ID";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"ID",obj.ID },
            };
            try
            {
                dbconn.ExecuteScalar(sSqlCmd, dbconn.dbTrans, ref iReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Reports whether a period is locked for a company and country, as read from
        /// COMPANIES_COUNTRIES_LOCK. obj.CompanyCode chooses the query: a specific code looks the
        /// lock up directly, 'ALL' finds the company through the employee's EMPLOYEE row, and null,
        /// empty or 'NONE' runs nothing and returns false. Matching is trimmed and
        /// case-insensitive, so ' all ' takes the ALL branch.
        /// </summary>
        public bool GetLockPeriodValue(EmployeeQueryItem obj, DbConnect dbconn)
        {
            string sResult = string.Empty;
            bool result = false;
            string sSqlCmd = string.Empty;
            if (!string.IsNullOrEmpty(obj.CompanyCode) && obj.CompanyCode.Trim().ToUpper() != "ALL" && obj.CompanyCode.Trim().ToUpper() != "NONE")
            {
                sSqlCmd = "SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE \r\n" +
                        " COMPANY_CODE=@COMPANY_CODE AND COUNTRY=@COUNTRY AND LOCKPERIOD=@LOCKPERIOD;";
            }
            //all records
            else if (!string.IsNullOrEmpty(obj.CompanyCode) && obj.CompanyCode.Trim().ToUpper() == "ALL")
            {
                // In this branch COMPANY_CODE comes from the employee's EMPLOYEE row, so the lock
                // read is the one for that employee's company; the COMPANY_CODE value in the
                // dictionary is not used here.
                sSqlCmd = "SELECT C.LOCK FROM EMPLOYEE E, COMPANIES_COUNTRIES_LOCK C \r\n" +
                          " WHERE C.COMPANY_CODE = E.COMPANY_CODE AND E.EMP_NO =@EMP_NO \r\n" +
                          " AND LOCKPERIOD=@LOCKPERIOD AND COUNTRY=@COUNTRY";
            }
            // An empty command is reached only for null, empty or 'NONE' company codes; returning
            // false here treats them as unlocked.
            if (string.IsNullOrEmpty(sSqlCmd)) return result;
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            // One dictionary serves both branches, so it carries all four keys even though each
            // query names only three of them.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"LOCKPERIOD",obj.Period},
                { dbconn.ParamSyntax+"COUNTRY",obj.Country},
                { dbconn.ParamSyntax+"COMPANY_CODE",obj.CompanyCode },
                {dbconn.ParamSyntax+"EMP_NO",obj.EmpNo}
            };
            try
            {
                dbconn.ExecuteScalar(sSqlCmd, dbconn.dbTrans, ref sResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // LOCK is read as a string, and only text that trims and upper-cases to 'TRUE'
                // counts. ' true ' and 'True' qualify; '1' or an empty result gives false.
                if (!String.IsNullOrEmpty(sResult) && sResult.Trim().ToUpper() == "TRUE") result = true;


            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Reads IS_LOCK from YTDEMPL for one employee, period and cycle; the EMP_NO parameter
        /// binds to the EMP_CODE column.
        /// </summary>
        public bool GetLockPeriodValueByEmpNo(string sCYCLE, string sPERIOD, string sEMPCODE, DbConnect dbconn)
        {


            bool result = false;
            int iRetVal = 0;
            string sSqlCmd = string.Empty;
            sSqlCmd = "SELECT IS_LOCK FROM YTDEMPL WHERE CYCLE = @CYCLE AND EMP_CODE = @EMP_NO AND PERIOD=@PERIOD";
            sSqlCmd = sSqlCmd.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax+"PERIOD",sPERIOD},
                 { dbconn.ParamSyntax+"CYCLE",sCYCLE},
                { dbconn.ParamSyntax+"EMP_NO",sEMPCODE }
            };
            try
            {
                dbconn.ExecuteScalar(sSqlCmd, dbconn.dbTrans, ref iRetVal, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Only the value 1 means locked; 0, or any other number, returns false.
                if (iRetVal == 1) result = true;


            }
            catch (Exception oEx)
            {
                throw oEx;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Returns a one-row table whose TotalEPF is the employee contributions made positive plus
        /// the employer contributions, for one period and the companies in CompanyIn. The caller's
        /// dictionary must hold CompanyIn, Query and a Period entry; the flag keys and IS_SOCSO are
        /// optional.
        /// </summary>
        public DataTable GetTotalEPF(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            string compareString = string.Empty;
            bool chkVoluntaryOnly = false;
            bool chkIncludeVoluntary = false;
            // A flag value must be text that bool.Parse accepts, such as 'True' or 'false'; any
            // other value throws FormatException.
            if (param.ContainsKey("chkVoluntaryOnly"))
            {
                if (bool.Parse(param["chkVoluntaryOnly"].ToString()))
                {
                    chkVoluntaryOnly = true;
                }
            }
            if (param.ContainsKey("chkIncludeVoluntary"))
            {
                if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                {
                    chkIncludeVoluntary = true;
                }
            }
            // Pay code choice: voluntary-only wins over include-voluntary, and with neither set
            // only EPF_EMP is summed. For example, with both flags true the filter is PAYCODE =
            // 'EPFVOL_EMP'.
            if (chkVoluntaryOnly)
            {
                compareString = "PAYCODE = 'EPFVOL_EMP'";
            }
            else if (chkIncludeVoluntary)
            {
                compareString = "(PAYCODE = 'EPF_EMP' OR PAYCODE = 'EPFVOL_EMP')";
            }
            else
            {
                compareString = "PAYCODE = 'EPF_EMP'";
            }
            // IS_SOCSO equal to 'T' replaces whatever the EPF flags chose, so the same query then
            // totals SOCSO_EMP; the comparison is exact, so 't' does not switch.
            if (param.ContainsKey("IS_SOCSO"))
            {
                if (param["IS_SOCSO"].ToString() == "T")
                {
                    compareString = "PAYCODE = 'SOCSO_EMP'";
                }
            }
            // ISNULL covers the whole expression, so no matching rows gives 0. Example: AMT_EE
            // rows of -100 and -50 with AMT_ER 130 give 150 + 130 = 280. CompanyIn sits between
            // single quotes, so several companies must arrive already joined as A','B. Query is
            // appended after the last condition. Only rows with an EMPSERV record for the same
            // employee and period take part, and rows with a NULL TRIAL_RUN are kept explicitly.
            string query = @"SET NOCOUNT ON;

SELECT
    ISNULL(ABS(SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")) + SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @"), 0) AS TotalEPF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND P_HTRX.PERIOD = EMPSERV.PERIOD
WHERE
" + compareString + @" AND P_HTRX.PERIOD = @Period AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
    " + param["Query"].ToString() + @";
SET NOCOUNT OFF;";
            DataTable dt = new DataTable(tableName);
            // No ParamSyntax replacement is done for these queries, so the SQL keeps '@Period',
            // and the caller's dictionary, passed to FillTable as is, supplies its value.
            dbconn.FillTable(query, false, ref dt, param);
            return dt;


        }

        /// <summary>
        /// Returns EmployerEPF, the plain sum of employer amounts for EPF_EMP, plus EPFVOL_EMP when
        /// chkIncludeVoluntary is true. There is no ISNULL, so a period with no matching rows
        /// yields NULL instead of 0, unlike GetEmployerEPFByCompany.
        /// </summary>
        public DataTable GetEmployerEPF(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {

            string compareString = string.Empty;
            bool chkIncludeVoluntary = false;
            if (param.ContainsKey("chkIncludeVoluntary"))
            {
                if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                {
                    chkIncludeVoluntary = true;
                }
            }
            if (chkIncludeVoluntary)
            {
                compareString = "PAYCODE = 'EPF_EMP' OR PAYCODE = 'EPFVOL_EMP'";
            }
            else
            {
                compareString = "PAYCODE = 'EPF_EMP'";
            }

            // compareString holds an OR when voluntary is included, so it is wrapped in
            // parentheses here; without them the OR would split the whole WHERE clause. TRIAL_RUN
            // != 'T' also drops rows whose TRIAL_RUN is NULL, since a comparison with NULL is not
            // true, unlike the explicit NULL test in GetTotalEPF.
            string query = @"SET NOCOUNT ON;

SELECT
    SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @") AS EmployerEPF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    (" + compareString + @") AND
    PERIOD = @Period AND
    P_HTRX.TRIAL_RUN != 'T' AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @";

SET NOCOUNT OFF;";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(query, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Employee counterpart of GetEmployerEPF: ABS turns the summed AMT_EE into a positive
        /// EmployeeEPF, so rows of -80 and -20 give 100. With no matching rows the value is NULL.
        /// </summary>
        public DataTable GetEmployeeEPF(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            string compareString = string.Empty;
            bool chkIncludeVoluntary = false;
            if (param.ContainsKey("chkIncludeVoluntary"))
            {
                if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                {
                    chkIncludeVoluntary = true;
                }
            }
            if (chkIncludeVoluntary)
            {
                compareString = "PAYCODE = 'EPF_EMP' OR PAYCODE = 'EPFVOL_EMP'";
            }
            else
            {
                compareString = "PAYCODE = 'EPF_EMP'";
            }
            string query = @"SET NOCOUNT ON

SELECT
    ABS(SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")) AS EmployeeEPF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    (" + compareString + @") AND
    PERIOD = @Period AND
    P_HTRX.TRIAL_RUN != 'T' AND
   dbo.P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @";

SET NOCOUNT OFF;";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(query, false, ref dt, param);
            return dt;
        }



        /// <summary>
        /// Per-employee EPF_EMP listing for one period, giving employee and employer totals, member
        /// wage and fund account number, one row per employee, ordered by name.
        /// </summary>
        public DataTable GetReportEPFFormA2(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {

            // IS_EPF_OLD picks which identity number appears under NEW_IC: 1 gives the new IC, 2
            // the old IC and 3 the passport; any other value, or no EMP_PAYITEM_MY row, gives
            // NULL. The EPF_WAGE subquery sums only positive EPF_WAGE amounts per employee and is
            // left-joined, so an employee without one still appears with a NULL MemberWage. Rows
            // where both decrypted amounts are zero are dropped before grouping. ABS is applied
            // after summing, so AMT_EE rows of -30 and 10 give 20.
            string query = @"SET NOCOUNT ON;

SELECT dbo.EMPLOYEE.EMP_NO, EMP_NAME,
CASE
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 1 THEN dbo.EMPLOYEE.NEW_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 2 THEN dbo.EMPLOYEE.OLD_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 3 THEN dbo.EMPLOYEE.PASSPORT_NO
END AS NEW_IC
,P.CPFREFERENCE, ABS(SUM(" + Query.Decrypt("P.AMT_EE", dbconn.IsEncrypt) + @")) AS AMT_EE, SUM(" + Query.Decrypt("P.AMT_ER", dbconn.IsEncrypt) + @") AS AMT_ER, EPF_WAGE.AMT_EE AS MemberWage, ISNULL(EPF_AC_NO, '') AS EMPLOYEE_EPF_AC_NO
FROM dbo.EMPLOYEE
INNER JOIN dbo.P_HTRX AS P ON EMP_NO = P.EMPCODE
LEFT JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
LEFT JOIN
(
	SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @") AS AMT_EE FROM dbo.P_HTRX WHERE 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
   AND P_HTRX.TRIAL_RUN != 'T'
   AND PERIOD=@Period AND PAYCODE='EPF_WAGE' AND " + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @" > 0 GROUP BY EMPCODE
) AS EPF_WAGE ON EPF_WAGE.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE    P.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   P.PERIOD=@Period AND P.PAYCODE='EPF_EMP' 
" + param["Query"].ToString() + @"
AND (" + Query.Decrypt("P.AMT_EE", dbconn.IsEncrypt) + @" <> 0 OR " + Query.Decrypt("P.AMT_ER", dbconn.IsEncrypt) + @" <> 0)
AND TRIAL_RUN != 'T'
GROUP BY dbo.EMPLOYEE.EMP_NO, EMP_NAME, dbo.EMPLOYEE.NEW_IC, dbo.EMPLOYEE.OLD_IC, dbo.EMPLOYEE.PASSPORT_NO, dbo.EMP_PAYITEM_MY.IS_EPF_OLD, P.CPFREFERENCE, EPF_WAGE.AMT_EE, EPF_AC_NO ORDER BY EMP_NAME;

SET NOCOUNT OFF;";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(query, false, ref dt, param);
            return dt;
        }

        public DataTable GetReportEPFVolFormA2(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {

            // Voluntary version for EPFVOL_EMP rows. It sums the ABS of each amount, so -30 and 10
            // give 40 here. It also counts every EPF_WAGE amount in the member wage whatever its
            // sign, keeps a row when only the member wage is non-zero, and names the account
            // column FUND_AC_NO.
            string query = @"SET NOCOUNT ON;

SELECT dbo.EMPLOYEE.EMP_NO, EMP_NAME,
CASE
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 1 THEN dbo.EMPLOYEE.NEW_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 2 THEN dbo.EMPLOYEE.OLD_IC
WHEN dbo.EMP_PAYITEM_MY.IS_EPF_OLD = 3 THEN dbo.EMPLOYEE.PASSPORT_NO
END AS NEW_IC
,P.CPFREFERENCE, SUM(ABS(" + Query.Decrypt("P.AMT_EE", dbconn.IsEncrypt) + @")) AS AMT_EE, SUM(" + Query.Decrypt("P.AMT_ER", dbconn.IsEncrypt) + @") AS AMT_ER, EPF_WAGE.AMT_EE AS MemberWage, ISNULL(EPF_AC_NO, '') AS FUND_AC_NO
FROM dbo.EMPLOYEE
INNER JOIN dbo.P_HTRX AS P ON EMP_NO = P.EMPCODE
LEFT JOIN dbo.EMP_PAYITEM_MY ON dbo.EMPLOYEE.EMP_NO = dbo.EMP_PAYITEM_MY.EMP_NO
LEFT JOIN
(
	SELECT EMPCODE, SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @") AS AMT_EE FROM dbo.P_HTRX WHERE 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
   AND P_HTRX.TRIAL_RUN != 'T'
   AND PERIOD=@Period AND PAYCODE='EPF_WAGE' GROUP BY EMPCODE
) AS EPF_WAGE ON EPF_WAGE.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE    P.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') AND 
   P.PERIOD=@Period AND P.PAYCODE='EPFVOL_EMP' 
" + param["Query"].ToString() + @"
AND (P.AMT_EE <> 0 OR P.AMT_ER <> 0 OR EPF_WAGE.AMT_EE <> 0)
AND TRIAL_RUN != 'T'
GROUP BY dbo.EMPLOYEE.EMP_NO, EMP_NAME, dbo.EMPLOYEE.NEW_IC, dbo.EMPLOYEE.OLD_IC, dbo.EMPLOYEE.PASSPORT_NO, dbo.EMP_PAYITEM_MY.IS_EPF_OLD, P.CPFREFERENCE, EPF_WAGE.AMT_EE, EPF_AC_NO ORDER BY EMP_NAME;

SET NOCOUNT OFF;";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(query, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Single EmployerEPF total for EPF_EMP across the CompanyIn companies for one period;
        /// ISNULL turns an empty result into 0. This query has no SET NOCOUNT wrapper.
        /// </summary>
        public DataTable GetEmployerEPFByCompany(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            string query = @"SELECT
    ISNULL(SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @"), 0) AS EmployerEPF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    PAYCODE = 'EPF_EMP' AND
    PERIOD = @Period AND
    P_HTRX.TRIAL_RUN != 'T' AND 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @";";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(query, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Same as GetEmployerEPFByCompany, but for EPFVOL_EMP rows; the result column still
        /// carries the name EmployerEPF.
        /// </summary>
        public DataTable GetEmployerEPFVolByCompany(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            string query = @"SELECT
    ISNULL(SUM(" + Query.Decrypt("AMT_ER", dbconn.IsEncrypt) + @"), 0) AS EmployerEPF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    PAYCODE = 'EPFVOL_EMP' AND
    PERIOD = @Period AND
    P_HTRX.TRIAL_RUN != 'T' AND 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @";";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(query, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Employee EPF_EMP total made positive with ABS and set to 0 by ISNULL when nothing
        /// matches; unlike GetEmployeeEPF, this method has no voluntary option.
        /// </summary>
        public DataTable GetEmployeeEPFByCompany(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            string query = @"SELECT
    ISNULL(ABS(SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")), 0) AS EmployeeEPF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    PAYCODE = 'EPF_EMP' AND
    PERIOD = @Period AND
    P_HTRX.TRIAL_RUN != 'T' AND 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @";";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(query, false, ref dt, param);
            return dt;
        }

    }
}
