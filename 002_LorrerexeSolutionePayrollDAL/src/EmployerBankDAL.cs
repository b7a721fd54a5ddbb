/*
 * Reads and writes EMPLOYER_BANK rows through a caller-supplied DbConnect, running every statement
 * under that connection's dbTrans so the caller decides when to commit or roll back. Each method
 * writes its SQL with '@' placeholders, swaps every '@' for the connection's ParamSyntax, and
 * builds parameter keys from the same prefix so names in the text and the dictionary match. After
 * each call a non-blank dbconn.ErrMsg is rethrown as an exception. When COUNTRY equals "MALAYSIA",
 * the insert, the update and the first list query also handle the CompanyName column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class EmployerBankDAL
    {
        /// <summary>
        /// Parameter dictionary shared by all methods on this instance; each method except
        /// GetRowCountByEmprBankCode replaces it before building its statement, and every method
        /// nulls it in finally, so overlapping calls on one instance would share it.
        /// </summary>
        Dictionary<string, object> param = null;

        /// <summary>
        /// Used by Insert, Update and Delete; the SELECT queries write the table name out directly.
        /// </summary>
        public const string tablename = "EMPLOYER_BANK";

        public EmployerBankDAL()
        {
        }
        /// <summary>
        /// The column list and the VALUES list are built in the same order, with CompanyName added
        /// to both only for Malaysia, so the two lists stay aligned. The dictionary holds
        /// CompanyName in every case; only the SQL text changes by country.
        /// </summary>
        public void Insert(EmployerBankSetup obj, DbConnect dbconn)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO " + tablename + "\r\n").Append("(\r\n[ER_BANK_CODE],\r\n[BANK_ID],\r\n[BANK_BRANCH],\r\n[BANK_NAME],");

            // The comparison is exact and case-sensitive, so "Malaysia" or " MALAYSIA" takes the
            // path without CompanyName.
            if (obj.COUNTRY == "MALAYSIA") { sb.Append("\r\n[CompanyName],"); }
            
            sb.Append("\r\n[ACCOUNT_NO], \r\n[COUNTRY] \r\n)\r\n").Append("Values( \r\n@ER_BANK_CODE,\r\n@BANK_ID,\r\n@BANK_BRANCH,\r\n@BANK_NAME,");

            if (obj.COUNTRY == "MALAYSIA") { sb.Append("\r\n@CompanyName,"); }

            sb.Append("\r\n@ACCOUNT_NO, \r\n@COUNTRY \r\n)");

            string strSQL = sb.ToString();
            // Every '@' in the text is rewritten. For example, with a ParamSyntax of ":",
            // "@BANK_ID" becomes ":BANK_ID", which matches the key built as ParamSyntax +
            // "BANK_ID" below.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ER_BANK_CODE", obj.ER_BANK_CODE);
            param.Add(dbconn.ParamSyntax + "BANK_ID", obj.BANK_ID);
            param.Add(dbconn.ParamSyntax + "BANK_BRANCH", obj.BANK_BRANCH);
            param.Add(dbconn.ParamSyntax + "BANK_NAME", obj.BANK_NAME);
            param.Add(dbconn.ParamSyntax + "CompanyName", obj.CompanyName);
            param.Add(dbconn.ParamSyntax + "ACCOUNT_NO", obj.ACCOUNT_NO);
            param.Add(dbconn.ParamSyntax + "COUNTRY", obj.COUNTRY);

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                // A failure recorded in ErrMsg is turned into an exception here. The message is
                // trimmed first, so a message of only spaces counts as no error.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Counts EMPLOYEE rows whose ER_BANK_CODE equals this record's code. A result above zero
        /// means employees still reference the bank code, and zero means none do.
        /// </summary>
        public int IsUsedEmployee(EmployerBankSetup obj, DbConnect dbconn)
        {
            int iUse = 0;

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ER_BANK_CODE", obj.ER_BANK_CODE);           

            string strSQL = "SELECT COUNT(EMP_NO) FROM EMPLOYEE WHERE ER_BANK_CODE=@ER_BANK_CODE";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref iUse, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return iUse;
        }

        /// <summary>
        /// Rows are matched on ID, and ER_BANK_CODE is among the columns set, so an update can
        /// change the code itself. For a record that is not Malaysian, CompanyName is left out of
        /// the SET list and keeps its stored value.
        /// </summary>
        public void Update(EmployerBankSetup obj, DbConnect dbconn)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\r\n").Append("UPDATE " + tablename + "\r\nSET\r\n")
            .Append("[ER_BANK_CODE] = @ER_BANK_CODE,\r\n")
            .Append("[BANK_ID] = @BANK_ID,\r\n")
            .Append("[BANK_BRANCH] = @BANK_BRANCH,\r\n")
            .Append("[BANK_NAME] = @BANK_NAME,");

            if (obj.COUNTRY == "MALAYSIA") { sb.Append("\r\n[CompanyName] = @CompanyName,"); }
            
            sb.Append("\r\n[ACCOUNT_NO] = @ACCOUNT_NO, \r\n[COUNTRY] = @COUNTRY \r\n")
            .Append("WHERE\r\nID = @ID");

            string strSQL = sb.ToString();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ER_BANK_CODE", obj.ER_BANK_CODE);
            param.Add(dbconn.ParamSyntax + "BANK_ID", obj.BANK_ID);
            param.Add(dbconn.ParamSyntax + "BANK_BRANCH", obj.BANK_BRANCH);
            param.Add(dbconn.ParamSyntax + "BANK_NAME", obj.BANK_NAME);
            param.Add(dbconn.ParamSyntax + "CompanyName", obj.CompanyName);
            param.Add(dbconn.ParamSyntax + "ACCOUNT_NO", obj.ACCOUNT_NO);
            param.Add(dbconn.ParamSyntax + "COUNTRY", obj.COUNTRY);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Removes the row with this ID only. It does not call IsUsedEmployee itself, so a caller
        /// that must keep referenced codes has to check the count first.
        /// </summary>
        public void Delete(EmployerBankSetup obj, DbConnect dbconn)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE FROM " + tablename + "\r\n")
            .Append("WHERE\r\n[ID] = @ID");

            string strSQL = sb.ToString();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns every bank row for one country. Codes are right-trimmed and nulls become empty
        /// strings. For Malaysia it also returns CompanyName and a DataValueField that joins
        /// account, company and bank id with '|'; for example, account "A1", company "Co" and bank
        /// "B2" give "A1|Co|B2".
        /// </summary>
        public DataTable LoadDataForEmployerBank(EmployerBankSetup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "COUNTRY", obj.COUNTRY);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT\r\n")
            .Append(" ID,ISNULL(RTRIM(ER_BANK_CODE),'')ER_BANK_CODE,\r\n")
            .Append(" ISNULL(RTRIM([BANK_ID]),'')[BANK_ID],\r\n")
            .Append(" ISNULL(BANK_BRANCH,'')BANK_BRANCH,\r\n")
            .Append(" ISNULL(BANK_NAME,'')BANK_NAME,");

            if (obj.COUNTRY == "MALAYSIA")
            {
                sb.Append("\r\nRTRIM(CompanyName) AS CompanyName,\r\nISNULL(RTRIM(ACCOUNT_NO),'') + '|' + ISNULL(RTRIM(CompanyName),'') + '|' + ISNULL(RTRIM([BANK_ID]),'') AS DataValueField,");
            }

            sb.Append("\r\n ISNULL(ACCOUNT_NO,'')ACCOUNT_NO \r\n")
            .Append(" FROM EMPLOYER_BANK\r\n")
            .Append("     WHERE\r\n [COUNTRY] = @COUNTRY");

            string strSQL = sb.ToString();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Lists the distinct bank codes that employees use for one country, joining EMPLOYEE to
        /// EMPLOYER_BANK on ER_BANK_CODE. The row ID is appended to ACCOUNT_NO in brackets, so
        /// account "A1" with ID 7 gives "A1[7]".
        /// </summary>
        public DataTable LoadDataForEmployerBank(EmployerBankSetup obj, Query queryObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "COUNTRY", obj.COUNTRY);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT DISTINCT\r\n")
            .Append(" ISNULL(RTRIM(EMPLOYEE.ER_BANK_CODE),'')ER_BANK_CODE,\r\n")
            .Append(" ISNULL(ACCOUNT_NO,'') + '['+ CONVERT(VARCHAR,EMPLOYER_BANK.ID)+']' ACCOUNT_NO \r\n")
            .Append(" FROM EMPLOYEE,EMPLOYER_BANK\r\n")
            .Append(" WHERE EMPLOYEE.ER_BANK_CODE=EMPLOYER_BANK.ER_BANK_CODE AND [COUNTRY] = @COUNTRY\r\n")
            .Append(queryObj.XQuery + "\r\n")
            .Append(queryObj.UQuery + "\r\n")
            .Append(queryObj.WQuery);

            string strSQL = sb.ToString();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Fetches one row by ID and returns an empty table when no row matches. CompanyName is not
        /// selected here for any country.
        /// </summary>
        public DataTable LoadDataForEmployerBankByID(EmployerBankSetup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT\r\n")
            .Append(" ID,ISNULL(RTRIM(ER_BANK_CODE),'')ER_BANK_CODE,\r\n")
            .Append(" ISNULL(RTRIM([BANK_ID]),'')[BANK_ID],\r\n")
            .Append(" ISNULL(BANK_BRANCH,'')BANK_BRANCH,\r\n")
            .Append(" ISNULL(BANK_NAME,'')BANK_NAME,\r\n")
            .Append(" ISNULL(ACCOUNT_NO,'')ACCOUNT_NO \r\n")
            .Append(" FROM EMPLOYER_BANK\r\n")
            .Append("     WHERE\r\n [ID] = @ID");

            string strSQL = sb.ToString();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Counts employees in service for a period whose bank code is blank, null or missing from
        /// COMPANY_EMPLOYER_BANK. The para dictionary must hold the key "Query", which is appended
        /// as SQL text, and the period value under ParamSyntax + "Period". The whole dictionary,
        /// including "Query", is handed to FillTable.
        /// </summary>
        public int GetRowCountByEmprBankCode(Dictionary<string, object> para, DbConnect dbconn)
        {
            int count = 0;
            StringBuilder sb = new StringBuilder();
            // Period is a year-and-month string. Adding '01' gives the first day of that month,
            // and the DATEADD/DATEDIFF expression gives its last day. An employee is counted when
            // hired on or before month end and neither last paid nor terminated before the month
            // starts.
            sb.Append("Select \r\n COUNT(*) AS COUNT\r\n FROM EMPLOYEE \r\n INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO \r\n WHERE\r\n EMPSERV.PERIOD = @Period\r\n AND ((EMPLOYEE.ER_BANK_CODE IS NULL OR EMPLOYEE.ER_BANK_CODE = '') OR (EMPLOYEE.ER_BANK_CODE NOT IN(SELECT DISTINCT COMPANY_EMPLOYER_BANK.ER_BANK_CODE FROM COMPANY_EMPLOYER_BANK))) \r\n AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE >= CONVERT(DATE, @Period + '01')) AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > = CONVERT(DATE, @Period + '01')) AND HIRED_DATE <= CONVERT(DATE, DATEADD(D, -1, DATEADD(M, DATEDIFF(M, 0, CONVERT(DATE, @Period + '01')) + 1, 0))) \r\n" + para["Query"].ToString() + "\n");

            string strSQL = sb.ToString();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                DataTable dt = new DataTable();
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, para);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // When no row comes back, count stays 0. Otherwise the COUNT column is read as
                // text and parsed to an int.
                if (dt != null && dt.Rows.Count > 0) count = int.Parse(dt.Rows[0]["COUNT"].ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return count;
        }
    }
}
