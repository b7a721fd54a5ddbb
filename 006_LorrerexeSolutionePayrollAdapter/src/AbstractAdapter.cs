/*
 * Builds and runs insert, update and delete statements through a DbConnect instance, keeping the
 * last SQL text, a success flag and the connection's error message in shared fields. Insert and
 * update first get a parameterized statement from the connection. EncryptionField then swaps
 * selected placeholders in sSQL for encrypted literal expressions, and the remaining values are
 * bound. For IRDX8A, IR8A_ADJ, IR8S and APPD8B, two things call _ProcessIsDirtyIndicator to set
 * IS_DIRTY on matching IRASAPI rows: a successful insert with a company code, or an update that
 * changes the table's aggregate checksum. Static and instance helpers also build decrypting column
 * lists for SELECT statements.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
	/// <summary>
	/// Each call overwrites sSQL and bResult, so an instance reports only on its latest operation.
	/// ErrMsg is set on failure and is not cleared by a later success.
	/// </summary>
	public class AbstractAdapter
	{
		protected string _errMsg;

		/// <summary>
		/// Error message from the Db
		/// </summary>		
		public string ErrMsg
		{
			get{return _errMsg;}
			set{_errMsg = value;}
		}

		protected bool _result;

		/// <summary>
		/// Boolean result for function call
		/// </summary>
		public bool bResult
		{
			get{return _result;}
			set{_result = value;}
		}

		protected string _strSQL;

		public string sSQL
		{
			get{return _strSQL;}
			set{_strSQL = value;}
		}


        /// <summary>
        /// Adds a revision filter only when batchIndicator is "A". For example, ("A", 3) gives "
        /// AND REVISION = 3 ", padded with spaces so it can be appended to a WHERE clause, and any
        /// other indicator gives an empty string.
        /// </summary>
        protected string HaveRevisionQuery(string batchIndicator, int revision)
        {
            return batchIndicator == "A" ? string.Format(" AND REVISION = {0} ", revision) : "";
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside a quoted SQL literal, e.g. O'Neil becomes
        /// O''Neil. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// count is reset to 0 before the query. The year and RCB number are embedded as escaped
        /// quoted literals, so sSQL keeps the full statement text.
        /// </summary>
        public bool GetHighestRevision(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, CommonClass item, ref int count)
        {
            count = 0;
            sSQL = "SELECT MAX(REVISION) FROM IRASAPI WHERE [YEAR] = '" + EscapeSqlLiteral(item.sYear) + "' AND RCB_NO = '" + EscapeSqlLiteral(item.sRCBNo) + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref count);

            if (!bResult)
            {
                _errMsg = DbConn.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Replaces placeholders already in sSQL with encrypted literal text, so these columns are
        /// sent as expressions rather than bound values. With no table name it uses the first list,
        /// for IR8A_ADJ it uses the second, and any other table name changes nothing. It must run
        /// after a Prepare*Statement call has set sSQL.
        /// </summary>
        private void EncryptionField(Lorrerex.DbUtil.DbConnect DbConn, Dictionary<string, object> param, string tablename)
        {
            var encryptedParam = new string[] { "DIRECTOR_FEE", "LAST_SALARY","AMOUNT_TAX_CLEAR", "MAIL_ADDR1","CPFOWWAGE","OWCPFEMPER","OWCPFEMPEE","CPFAWWAGE","AWCPFEMPER","AWCPFEMPEE" };
            var encryptedParam2 = new string[] {
                                                        "BONUS", "GROSSWAGE", "ENTERAMT", "TRANSAMT", "OTHERAMT",
                                                        "FUNDAMT", "NSPAMT", "GRATUITYAMT", "RETIREAMT", "PENSIONAMT",
                                                        "COMMISSIONAMT", "TOTAL", "VALUEINKIND", "DIRECTORFEE", "VARIANCE",
                                                        "CPFEE", "FOOD", "PAYMENT_IN_LIEU", "LEAVEPAY", "VOLEMPEE",
                                                        "VOLEMPER", "MOSQ", "GRATUITY1", "GRATUITY2", "GRATUITY3",
                                                        "GRATUITY4", "GRATUITY5", "OTHER_FUND", "PROFIT_AFTER_2003",
                                                        "PROFIT_BEFORE_2003", "PROFIT", "LIPD"
                                                         };

            if (string.IsNullOrEmpty(tablename))
            {
                foreach (var d in encryptedParam)
                {
                    if (param.ContainsKey(d))
                    {
                        // MAIL_ADDR1 goes to Encrypt_Audit with its text unchanged. The other
                        // fields in this list have commas stripped first, e.g. "1,250.00" becomes
                        // "1250.00", before escaping and Encrypt.
                        if (d == "MAIL_ADDR1")
                            sSQL = sSQL.Replace(DbConn.ParamSyntax + d, BO.Query.Encrypt_Audit(EscapeSqlLiteral(param[d].ToString()), PayrollSession.IsEncrypt));
                        else
                            sSQL = sSQL.Replace(DbConn.ParamSyntax + d, BO.Query.Encrypt(EscapeSqlLiteral(param[d].ToString().Replace(",","")), PayrollSession.IsEncrypt));
                    }
                }

            }
            else
            {
                if (tablename == "IR8A_ADJ")
                {
                    // Replacement is by substring, so list order matters: PROFIT_AFTER_2003 and
                    // PROFIT_BEFORE_2003 are replaced before PROFIT, whose placeholder would
                    // otherwise also match the start of theirs.
                    foreach (var d in encryptedParam2)
                    {
                        if (param.ContainsKey(d))
                        {
                            string encryptedValue = BO.Query.Encrypt(EscapeSqlLiteral(param[d].ToString().Replace(",", "")), PayrollSession.IsEncrypt);
                            // The MatchEvaluator inserts encryptedValue literally, so characters
                            // such as $ in the encrypted text are not read as regex substitution
                            // tokens.
                            sSQL = Regex.Replace(
                                                            sSQL,
                                                            DbConn.ParamSyntax + d,
                                                            m => encryptedValue);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Function to Insert Records into table
		/// </summary>
		/// <param name="DbConn">Class Instance of Lorrerex.DbUtil.DbConnect</param>
		/// <param name="bWithTrans">Boolean flag to indicate whether to use db 
		/// transaction or not</param>
		/// <param name="sDbTblName">Table Name to insert records</param>
		/// <param name="param">Dictionary Object with key is field name of db 
		/// table and value is field value</param>
		/// <returns>bool</returns>
		public bool InsertTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, 
			string sDbTblName, Dictionary<string,Object> param, string CompanyCode = "",
            string Year = "", string EmpCode = "",string BatchIndicator="" ,int Revision = 0)
		{
			// Order matters: prepare the statement, substitute the encrypted placeholders, then
			// build the bound values from param and execute.
			sSQL = DbConn.PrepareInsertStatement(sDbTblName,param);
            EncryptionField(DbConn, param,sDbTblName);
			Dictionary<string, Object> paramvalue = DbConn.GetParamDictionary(param);
			bResult = DbConn.ExecuteNonQuery(sSQL,bWithTrans,paramvalue);

			if (!bResult)
			{
				_errMsg = DbConn.ErrMsg;
				return bResult;
			}
            else
            {
                // The dirty flag is raised only after a successful insert with a non-empty company
                // code into one of these four tables. Year, EmpCode, BatchIndicator and Revision
                // are passed through to select the IRASAPI rows.
                if (CompanyCode != string.Empty 
                    && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
                    _ProcessIsDirtyIndicator(CompanyCode, Year, EmpCode,
                BatchIndicator, Revision, bWithTrans, DbConn);

                return bResult;
            }
		}

		/// <summary>
		/// Function to Update Records into table
		/// </summary>
		/// <param name="DbConn">Class Instance of Lorrerex.DbUtil.DbConnect</param>
		/// <param name="bWithTrans">Boolean flag to indicate whether to use db 
		/// transaction or not</param>
        /// <param name="sDbTblName">Table Name to update records</param>
        /// <param name="param">Dictionary Object with key is field name of db 
        /// table and value is field value</param>
        /// <param name="condition">Dictionary Object with key is field name of db 
        /// table and value is field value for update condition</param>
        /// <returns>bool</returns>
        public bool UpdateTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, 
			string sDbTblName, Dictionary<string,Object> param, 
			Dictionary<string,Object> condition , string CompanyCode = "",
            string Year = "", string EmpCode = "",string BatchIndicator="" ,int Revision = 0)
		{
            // Both checksums start at 0, so a failed FillTable leaves that side at 0. An empty
            // table's NULL aggregate reads as an empty string and also becomes 0.
            Int64 iChecksum_Before = 0;
            Int64 iChecksum_After = 0;
            DataTable dt = new DataTable();


            if (CompanyCode != string.Empty && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
            {

                // CHECKSUM_AGG over BINARY_CHECKSUM(*) covers the whole table, not just the
                // updated rows, and is read WITH (NOLOCK). Comparing the before and after values
                // means IRASAPI is marked dirty only when the table's content checksum moves.
                string checksumSQL = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM " + sDbTblName + " WITH (NOLOCK)";

                if (DbConn.FillTable(checksumSQL, bWithTrans, ref dt))
                {
                    if (dt.Rows[0][0].ToString() == "")
                        iChecksum_Before = 0;
                    else
                        iChecksum_Before = Convert.ToInt64(dt.Rows[0][0]);

                }
            }

            sSQL = DbConn.PrepareUpdateStatement(sDbTblName, param, condition);

            EncryptionField(DbConn, param,sDbTblName);

            // The condition values are added alongside param through DbConn.ConditionText, so the
            // SET and WHERE placeholders each get their own values.
            Dictionary<string, Object> paramvalue = DbConn.GetParamDictionary(param, condition,
                DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sSQL,bWithTrans,paramvalue);

            if (!bResult)
            {
                _errMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (CompanyCode != string.Empty && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
                {

                    string checksumSQL = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM " + sDbTblName + " WITH (NOLOCK)";

                    if (DbConn.FillTable(checksumSQL, bWithTrans, ref dt))
                    {
                        if (dt.Rows[0][0].ToString() == "")
                            iChecksum_After = 0;
                        else
                            iChecksum_After = Convert.ToInt64(dt.Rows[0][0]);

                    }
                }

                // The four-table test is not repeated here. For other tables both checksums stay
                // 0, so this branch is skipped.
                if (
                    CompanyCode != string.Empty &&
                        (iChecksum_Before != iChecksum_After))
                {
                    _ProcessIsDirtyIndicator(CompanyCode, Year, EmpCode,
                        BatchIndicator, Revision, bWithTrans, DbConn);
                }

                return bResult;

            }
		}

		/// <summary>
		/// Function to Delete Records from table
		/// </summary>
		/// <param name="DbConn">Class Instance of Lorrerex.DbUtil.DbConnect</param>
		/// <param name="bWithTrans">Boolean flag to indicate whether to use db 
		/// transaction or not</param>
		/// <param name="sDbTblName">Table Name to delete records</param>
		/// <param name="param">Dictionary Object with key is field name of db 
		/// table and value is field value</param>
		/// <returns>bool</returns>
		public bool DeleteTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, 
			string sDbTblName, Dictionary<string,Object> param)
		{
			// Without param the statement runs with no bound values. Deletes skip both encryption
			// and the dirty-flag step.
			sSQL = DbConn.PrepareDeleteStatement(sDbTblName, param);

            if (param != null)
            {
                Dictionary<string, Object> paramvalue = DbConn.GetParamDictionary(param, DbConn.ConditionText);
                bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, paramvalue);
            }
            else
            {
                bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            }

			if (!bResult)
			{
				_errMsg = DbConn.ErrMsg;	
				return bResult;
			}
			else
				return bResult;
		}

		/// <summary>
		/// Sets IS_DIRTY='1' on IRASAPI rows for the company and year whose SUB_STATUS is not 'Y'.
		/// An empty BatchInd drops the document-indicator filter, while "A" with Revision 2 gives
		/// DOCUMENT_IND='A' AND REVISION = 2. The local sSQL shadows the property, so the caller's
		/// statement text is kept. bWithDraw is passed as the transaction flag.
		/// </summary>
		protected void _ProcessIsDirtyIndicator(string CompanyCode, string Year, string EmpNo, 
			string BatchInd, int Revision, bool bWithDraw, Lorrerex.DbUtil.DbConnect dbconn)
		{
			Dictionary<string, Object> param = new Dictionary<string,Object>();

            string sSQL = "UPDATE IRASAPI SET IS_DIRTY='1' WHERE COMPANY_CODE = @CompanyCode AND [YEAR] = @Year AND DOCUMENT_IND=@DocumentInd AND SUB_STATUS <> 'Y'" + HaveRevisionQuery(BatchInd, Revision);

            if (BatchInd == "")
            {
                sSQL = "UPDATE IRASAPI SET IS_DIRTY='1' WHERE COMPANY_CODE = @CompanyCode AND [YEAR] = @Year AND SUB_STATUS <> 'Y'";
            }

			param.Add("CompanyCode", CompanyCode);
			param.Add("Year", Year);
			param.Add("DocumentInd", BatchInd);
			param.Add("EmpCode", EmpNo);
			System.Data.DataTable dt = new System.Data.DataTable();

			try
			{
				dbconn.ExecuteNonQuery(sSQL, bWithDraw, param);
				// Failure is judged from dbconn.ErrMsg, not from ExecuteNonQuery's return value. A
				// non-blank message becomes an exception for the InsertTable or UpdateTable
				// caller, even though their own statement has already run.
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

        
    /// <summary>
    /// Wraps each column in Query.Decrypt using the session's IsEncrypt setting and aliases it back
    /// to its own name. For example, ("A","B") yields "&lt;decrypt A&gt; A,&lt;decrypt B&gt; B".
    /// </summary>
    public static string SetColumnsEncryptionSql(params string[] columns)
    {
      return string.Join(",", columns.Select(column => Query.Decrypt(column, PayrollSession.IsEncrypt) + " " + column).ToArray());
    }

        /// <summary>
        /// Works like SetColumnsEncryptionSql but qualifies each column as tablename.column inside
        /// the decrypt expression while keeping the bare alias. It takes the encryption flag as an
        /// argument instead of reading PayrollSession.
        /// </summary>
        public string SetColumnsEncryptionSqlWithEncrypt(string IsEncrypt,string tablename,params string[] columns)
        {
            return string.Join(",", columns.Select(column => Query.Decrypt(tablename + "." + column, IsEncrypt) + " " + column).ToArray());
        }
	}
}
