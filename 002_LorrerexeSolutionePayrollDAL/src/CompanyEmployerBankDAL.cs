/*
 * Stores each company's employer bank accounts in COMPANY_EMPLOYER_BANK, keyed by ID, and reads
 * them back joined to BANKMASTER for the bank name. Inserts, updates and deletes act on single
 * rows, and IsUsedEmployee counts the employees tied to one ER_BANK_CODE. The two country loaders
 * return either one company's accounts or the accounts across all companies. Each call fills the
 * shared param field, runs on the caller's DbConnect inside its current transaction, raises a
 * non-empty ErrMsg as an exception and clears param in finally.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil.Utility;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CompanyEmployerBankDAL
    {
        /// <summary>
        /// Rebuilt at the start of each method and set to null in its finally block, so it carries
        /// nothing from one call to the next.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "COMPANY_EMPLOYER_BANK";
        public CompanyEmployerBankDAL() { }
        /// <summary>
        /// Returns 0 once the row is written. On any failure the exception is rethrown, so the
        /// caller gets an exception, not a return value.
        /// </summary>
        public int Insert(EmployerBankSetup obj, DbConnect dbconn)
        {
            int ForeignKeyConstraintViolation = 0;

            string strSQL = @"INSERT INTO COMPANY_EMPLOYER_BANK
 ([ER_BANK_CODE] 
 ,[BANK_ID] 
 ,[BANK_BRANCH] 
 ,[ACCOUNT_NO] 
 ,[COUNTRY] 
 ,[COMPANYCODE]) 
 VALUES 
 (@ER_BANK_CODE
 ,@BANK_ID
 ,@BANK_BRANCH
 ,@ACCOUNT_NO
 ,@COUNTRY
 ,@COMPANYCODE) ";
            // Placeholders get the connection's parameter prefix so they match the dictionary
            // keys, which are built with the same prefix.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ER_BANK_CODE", obj.ER_BANK_CODE}
                        ,{dbconn.ParamSyntax + "BANK_ID", obj.BANK_ID }
                        ,{dbconn.ParamSyntax + "BANK_BRANCH", obj.BANK_BRANCH }
                        ,{dbconn.ParamSyntax + "ACCOUNT_NO", obj.ACCOUNT_NO }
                        ,{dbconn.ParamSyntax + "COUNTRY", obj.COUNTRY }
                        ,{dbconn.ParamSyntax + "COMPANYCODE", obj.COMPANYCODE }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                ForeignKeyConstraintViolation = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }

            return ForeignKeyConstraintViolation;
        }

        /// <summary>
        /// ER_BANK_CODE, bank, branch and account number can change for the row with obj.ID.
        /// COUNTRY and COMPANYCODE are not in the SET list and keep their inserted values.
        /// </summary>
        public void Update(EmployerBankSetup obj, DbConnect dbconn)
        {
            string strSQL = @"
UPDATE COMPANY_EMPLOYER_BANK
SET
[ER_BANK_CODE] = @ER_BANK_CODE,
[BANK_ID] = @BANK_ID,
[BANK_BRANCH] = @BANK_BRANCH,
[ACCOUNT_NO] = @ACCOUNT_NO 
WHERE
ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ER_BANK_CODE", obj.ER_BANK_CODE}
                        ,{dbconn.ParamSyntax + "BANK_ID", obj.BANK_ID }
                        ,{dbconn.ParamSyntax + "BANK_BRANCH", obj.BANK_BRANCH }
                        ,{dbconn.ParamSyntax + "BANK_NAME", obj.BANK_NAME }
                        ,{dbconn.ParamSyntax + "ACCOUNT_NO", obj.ACCOUNT_NO }
                        ,{dbconn.ParamSyntax + "ID", obj.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Deletes by ID only and does not check for employees using the account; that count comes
        /// from the separate IsUsedEmployee query.
        /// </summary>
        public void Delete(EmployerBankSetup obj, DbConnect dbconn)
        {
            string strSQL = @"DELETE FROM COMPANY_EMPLOYER_BANK
WHERE
[ID] = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns a count, not a flag. Three employees on that ER_BANK_CODE give 3, and none give
        /// 0.
        /// </summary>
        public int IsUsedEmployee(EmployerBankSetup obj, DbConnect dbconn)
        {
            int FalseOrTrue = 0;
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ER_BANK_CODE", obj.ER_BANK_CODE}
            };
            string strSQL = "SELECT COUNT(EMP_NO) FROM EMPLOYEE WHERE ER_BANK_CODE=@ER_BANK_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                // ExecuteScalar writes the COUNT result into FalseOrTrue by reference.
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref FalseOrTrue, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return FalseOrTrue;
        }

        /// <summary>
        /// Inner join with BANKMASTER on both BANK_ID and BANK_BRANCH. An account whose bank and
        /// branch pair has no BANKMASTER row is left out of the result.
        /// </summary>
        public DataTable LoadByCountryAndCompanyCodoe(string Country, string CompanyCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // ACC_NO_BANK_ID joins account number and bank ID with a pipe, so account 12345 at
            // bank B01 gives "12345|B01", one combined value per account and bank.
            string strSQL = "SELECT CEB.ER_BANK_CODE,CEB.BANK_ID,CEB.BANK_BRANCH,CEB.ACCOUNT_NO,CEB.COUNTRY,CEB.ID,CEB.COMPANYCODE,BM.BANKNAME BANK_NAME, CEB.ACCOUNT_NO + '|' + CEB.BANK_ID AS [ACC_NO_BANK_ID]  " +
 " FROM COMPANY_EMPLOYER_BANK CEB,BANKMASTER BM WHERE CEB.COMPANYCODE =@COMPANYCODE AND CEB.COUNTRY=@COUNTRY AND "+
 " CEB.BANK_ID = BM.BANK_ID AND CEB.BANK_BRANCH = BM.BANK_BRANCH";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "COMPANYCODE", CompanyCode}
                        ,{dbconn.ParamSyntax + "COUNTRY", Country }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Covers every company listed in COMPANIES except the 'ALL' row, limited to one country.
        /// </summary>
        public DataTable LoadByCountryAndCompanyCodeALL(string Country, string CompanyCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // GROUP BY merges identical account rows shared by several companies into one. Every
            // selected column must appear in the GROUP BY, so ID and COMPANYCODE are left out;
            // they would keep the rows apart.
            string strSQL = "SELECT CEB.ER_BANK_CODE,CEB.BANK_ID,CEB.BANK_BRANCH,CEB.ACCOUNT_NO,CEB.COUNTRY,BM.BANKNAME BANK_NAME, CEB.ACCOUNT_NO + '|' + CEB.BANK_ID AS [ACC_NO_BANK_ID]  " +
 " FROM COMPANY_EMPLOYER_BANK CEB,BANKMASTER BM WHERE CEB.COMPANYCODE IN (SELECT DISTINCT COMPANYCODE FROM dbo.COMPANIES WHERE COMPANYCODE != 'ALL') AND CEB.COUNTRY=@COUNTRY AND " +
 "CEB.BANK_ID = BM.BANK_ID AND CEB.BANK_BRANCH = BM.BANK_BRANCH \r\n GROUP BY CEB.ER_BANK_CODE, CEB.BANK_ID, CEB.BANK_BRANCH, CEB.ACCOUNT_NO, CEB.COUNTRY, BM.BankName";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "COMPANYCODE", CompanyCode}
                        ,{dbconn.ParamSyntax + "COUNTRY", Country }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Returns the whole stored row for one ID, or an empty table when no row has that ID.
        /// </summary>
        public DataTable LoadById(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM COMPANY_EMPLOYER_BANK WHERE ID=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }  
            return dt;
        }
       
    }
}
