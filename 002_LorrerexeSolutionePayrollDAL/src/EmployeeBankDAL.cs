/*
 * Reads and writes an employee's bank payment rows in the EMP_BNK table, plus one update of bank
 * columns on the EMPLOYEE table, always through a DbConnect passed into the method. Each method
 * writes SQL with '@' placeholders, swaps every '@' for dbconn.ParamSyntax, and builds a
 * name-to-value dictionary whose keys carry the same prefix. It then calls ExecuteNonQuery,
 * ExecuteScalar or FillTable with dbconn.dbTrans, so the statement takes part in whatever
 * transaction the caller holds on that connection. After each call a non-blank dbconn.ErrMsg is
 * raised as an exception. Reads return a DataTable, a reader built over a filled DataTable, or a
 * single integer.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    #region EmployeeBankDAL Clas

    /// <summary>
    /// Apart from the shared param field the class keeps no state. Its behaviour depends on the
    /// DbConnect handed in, whose ParamSyntax, dbTrans and ErrMsg every method reads.
    /// </summary>
    public class EmployeeBankDAL
    {
        /// <summary>
        /// Parameter dictionary for the statement being run. Most methods assign a fresh dictionary
        /// here just before executing and set it back to null in finally, so its contents belong to
        /// one call. GetEmployeePercentIsNotEqual100 declares a local of the same name instead.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// Name of the table these statements work on; the SQL strings in this class write EMP_BNK
        /// out directly rather than reading this constant.
        /// </summary>
        public const string tablename = "EMP_BNK";

        public EmployeeBankDAL()
        {
        }

        /// <summary>
        /// Adds a minimal nine-column bank row with no account number, taking BANK_ID from bank.ID
        /// rather than bank.Bank_ID. It returns 0 when the insert succeeds; any failure leaves
        /// through the rethrown exception, so the caller never receives another value.
        /// </summary>
        public int InsertDefaultEmpBank(Bank bank, DbConnect dbconn)
        {
            int Result = 0;
            string stSql = null;

            // Columns and VALUES placeholders are listed in the same order, one per line, so
            // adding a column means adding it to both lists and to the dictionary below.
            stSql = "INSERT INTO EMP_BNK\r\n" +
                    "(\r\n" +
                    "[BANK_ID],\r\n[BANK_BRANCH],\r\n[MULTI_CURR_FLAG],\r\n[CURR_CODE],\r\n[EMP_NO],\r\n[AMOUNT],\r\n[PERCENT_],\r\n[IS_DELETE],\r\n[IS_DEFAULT]\r\n" +
                    ")\r\n" +
                    "Values\r\n" +
                    "(\r\n" +
                      "@BANK_ID,\r\n@BANK_BRANCH,\r\n@MULTI_CURR_FLAG,\r\n@CURR_CODE,\r\n@EMP_NO,\r\n@AMOUNT,\r\n@PERCENT_,\r\n@IS_DELETE,\r\n@IS_DEFAULT\r\n" +
                      ")";

            // Every '@' in the text becomes dbconn.ParamSyntax, and each dictionary key is built
            // as ParamSyntax plus the bare name, so placeholder and key stay identical whatever
            // prefix the provider uses. For example, a prefix of ':' turns @EMP_NO into :EMP_NO
            // and the key into :EMP_NO. Because of this the SQL text must contain no '@' other
            // than placeholders.
            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            // bank.CurrencyCode and bank.Employee are dereferenced while building the dictionary,
            // so both must be non-null or the method fails before touching the database.
            param = new Dictionary<string, object>
                (){
                      { dbconn.ParamSyntax + "BANK_ID", bank.ID },
                      { dbconn.ParamSyntax + "BANK_BRANCH", bank.Bank_Branch },
                      { dbconn.ParamSyntax + "MULTI_CURR_FLAG", bank.Multi_Curr_Flag},
                      { dbconn.ParamSyntax + "CURR_CODE", bank.CurrencyCode.Value },
                      { dbconn.ParamSyntax + "EMP_NO", bank.Employee.No },
                      { dbconn.ParamSyntax + "AMOUNT", bank.Amount},
                      { dbconn.ParamSyntax + "PERCENT_", bank.Percent_},
                      { dbconn.ParamSyntax + "IS_DELETE", bank.Is_Delete},
                      { dbconn.ParamSyntax + "IS_DEFAULT", bank.Is_Default },
                      };
            try
            {
                // dbconn.dbTrans is passed so the insert belongs to the caller's transaction on
                // this connection.
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                // A non-blank ErrMsg after the call counts as failure and is raised with that
                // text. ErrMsg itself must be non-null, because Trim is called on it.
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                Result = 1;
                // Rethrows to the caller; the finally block below still runs first and clears
                // param.
                throw exc;
            }
            finally
            {
                // Runs on success and on failure alike, so the dictionary does not outlive this
                // call.
                param = null;
            }
            return Result;
        }


        /// <summary>
        /// Same insert as InsertDefaultEmpBank with BANK_AC_NO added as a tenth column, filled from
        /// bank.Bank_Ac_No. BANK_ID again comes from bank.ID, and the method returns 0 on success.
        /// </summary>
        public int InsertDefaultEmpBankWithAccountNo(Bank bank, DbConnect dbconn)
        {
            int Result = 0;
            string stSql = null;

            stSql = "INSERT INTO EMP_BNK\r\n" +
                    "(\r\n" +
                    "[BANK_ID],\r\n[BANK_BRANCH],\r\n[BANK_AC_NO],\r\n[MULTI_CURR_FLAG],\r\n[CURR_CODE],\r\n[EMP_NO],\r\n[AMOUNT],\r\n[PERCENT_],\r\n[IS_DELETE],\r\n[IS_DEFAULT]\r\n" +
                    ")\r\n" +
                    "Values\r\n" +
                    "(\r\n" +
                      "@BANK_ID,\r\n@BANK_BRANCH,\r\n@BANK_AC_NO,\r\n@MULTI_CURR_FLAG,\r\n@CURR_CODE,\r\n@EMP_NO,\r\n@AMOUNT,\r\n@PERCENT_,\r\n@IS_DELETE,\r\n@IS_DEFAULT\r\n" +
                      ")";

            // Converts all ten placeholders, including the @BANK_AC_NO that InsertDefaultEmpBank
            // lacks.
            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                (){
                      { dbconn.ParamSyntax + "BANK_ID", bank.ID },
                      { dbconn.ParamSyntax + "BANK_BRANCH", bank.Bank_Branch },
                      { dbconn.ParamSyntax + "MULTI_CURR_FLAG", bank.Multi_Curr_Flag},
                      { dbconn.ParamSyntax + "CURR_CODE", bank.CurrencyCode.Value },
                      { dbconn.ParamSyntax + "EMP_NO", bank.Employee.No },
                      { dbconn.ParamSyntax + "AMOUNT", bank.Amount},
                      { dbconn.ParamSyntax + "PERCENT_", bank.Percent_},
                      { dbconn.ParamSyntax + "IS_DELETE", bank.Is_Delete},
                      { dbconn.ParamSyntax + "IS_DEFAULT", bank.Is_Default },
                      {dbconn.ParamSyntax+"BANK_AC_NO",bank.Bank_Ac_No}
                      };
            try
            {
                // Same execute-then-check-ErrMsg pattern as the default insert above.
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                Result = 1;
                throw exc;
            }
            finally
            {
                param = null;
            }
            return Result;
        }

        //load count for bank_id and bank_branch
        public int LoadRowCountByBankIDAndBankBranch(Bank bank, DbConnect dbconn)
        {
            // Holds the count that ExecuteScalar writes back through its ref argument.
            int iDataCount = 0;
            string stSql = null;

            // Counts rows for this bank and branch across every employee, with BANK_ID taken from
            // bank.ID. A result of 0 means no EMP_BNK row refers to the pair.
            stSql = "SELECT" +
                    "\r\nCOUNT(*)"+
                    "\r\nFROM EMP_BNK"+
                    "\r\nWHERE" +
                    "\r\nBANK_ID=@Bank_Id"+
                    "\r\nAND" +
                    "\r\nBANK_BRANCH=@Bank_Branch" ;

            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                ()
                    {
                         { dbconn.ParamSyntax + "Bank_Id", bank.ID },
                         { dbconn.ParamSyntax + "Bank_Branch", bank.Bank_Branch }
                    };
            try
            {
                // The query yields one number, COUNT(*), which ExecuteScalar stores into
                // iDataCount.
                dbconn.ExecuteScalar(stSql, dbconn.dbTrans, ref iDataCount, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception excep)
            {
                throw excep;
            }
            finally
            {
                param = null;
            }
            return iDataCount;
        }

        /// <summary>
        /// Counts all of one employee's EMP_BNK rows whatever their bank, keyed only by
        /// bank.Employee.No; 0 means the employee has no bank rows.
        /// </summary>
        public int GetCountByEmpNo(Bank bank, DbConnect dbconn) {
            int iDataCount = 0;
            string stSql = null;

            stSql = "SELECT" +
                    "\r\nCOUNT(*)" +
                    "\r\nFROM EMP_BNK" +
                    "\r\nWHERE" +
                    "\r\nEMP_NO=@EMP_NO";

            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                ()
                    {
                         { dbconn.ParamSyntax + "EMP_NO", bank.Employee.No }
                    };
            try
            {
                dbconn.ExecuteScalar(stSql, dbconn.dbTrans, ref iDataCount, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception excep)
            {
                throw excep;
            }
            finally
            {
                param = null;
            }
            return iDataCount;
        }

        /// <summary>
        /// Returns every bank row of one employee, newest TRANSACTIONID first. Each row carries
        /// BANKNAME from a correlated lookup in BankMaster on BANK_ID and BANK_BRANCH, which yields
        /// NULL when no master row matches.
        /// </summary>
        public IDataReader LoadAllEmployeeBank(Employee empobj, DbConnect dbconn)
        {
            DataTable table = new DataTable();

            // In the explicit column list both route-method columns pass through CASE, which turns
            // a stored 'IS' into 'SWF' and returns any other value, NULL included, unchanged. So a
            // row holding 'IS' reads back as 'SWF'.
            string stSql = string.Empty;
            // Exact, case-sensitive comparisons: only ISMulti equal to "MULTI" picks the explicit
            // list, and any other value, null included, falls through to SELECT *. Inside the
            // list, Country equal to "MALAYSIA" adds ID_TYPE, ID_NUMBER and BENEFICIARY after
            // PAYERCODE; other countries omit those three columns.
            if (empobj.ISMulti == "MULTI")
                stSql = @" SELECT TRANSACTIONID,EMP_NO,BANK_ID,BANK_BRANCH,BANK_AC_NO,PAYERCODE," + (empobj.Country == "MALAYSIA" ? "ID_TYPE,ID_NUMBER,BENEFICIARY," : "") + @"
 BANK_CODE,AMOUNT,PERCENT_,CURR_CODE,HOMEHOST,BEN_BANK_AC_NAME, B_BANK_SWIFTCODE,RECEIVER_BANK_NAME,
 B_BANK_ADDR1,B_BANK_ADDR2,B_BANK_ADDR3,B_COUNTRY,B_CURR_CODE,B_PARTY_IDENTIFIER,
 CASE(ROUTE_MTD) WHEN 'IS' THEN 'SWF' ELSE ROUTE_MTD END AS ROUTE_MTD,
 INTER_BANK_SWIFTCODE,INTER_BANK_NAME,INTER_BANK_ADDR1,INTER_BANK_ADDR2,INTER_BANK_ADDR3,
 INTER_BANK_CTRY,INTER_BANK_PARTY_ID,DESCR4,IBAN_BIC,
 CASE(INTER_BANK_ROUTE_MTD) WHEN 'IS' THEN 'SWF' ELSE INTER_BANK_ROUTE_MTD END AS INTER_BANK_ROUTE_MTD,
 ROUTE_NO,REFERENCE_NO,PARTICULAR,IS_DELETE,IS_DEFAULT,MULTI_CURR_FLAG,
 (SELECT BM.BankName FROM BankMaster BM WHERE EB.BANK_ID = BM.BANK_ID AND EB.BANK_BRANCH = BM.BANK_BRANCH) BANKNAME
  FROM EMP_BNK EB 
  WHERE EMP_NO= @EMP_NO
  ORDER BY TRANSACTIONID DESC";
            else
                stSql = @" SELECT *, 
 (SELECT BM.BankName FROM BankMaster BM WHERE EB.BANK_ID = BM.BANK_ID AND EB.BANK_BRANCH = BM.BANK_BRANCH) BANKNAME
  FROM EMP_BNK EB 
  WHERE EMP_NO= @EMP_NO
  ORDER BY TRANSACTIONID DESC";

            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            // Filters by empobj.No, the employee object's own number, not by anything in
            // empobj.Bank.
            param = new Dictionary<string, object>
                ()
                    {
                     {dbconn.ParamSyntax+"EMP_NO",empobj.No}
                    };
            try
            {
                // FillTable loads the matching rows into table under the caller's transaction.
                dbconn.FillTable(stSql, dbconn.dbTrans, table, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            // CreateDataReader returns a reader over the in-memory DataTable, so reading it needs
            // no open connection. An employee with no rows yields a reader with no rows, not null.
            return table.CreateDataReader();
        }

        /// <summary>
        /// Loads one row by the TRANSACTIONID of empobj.Bank[0], so Bank must hold at least one
        /// element. In the MULTI list the clearing-code columns are renamed so they pair with
        /// UpdateMultiBank's storage. For example, InterBankClearCode is stored in BANK_CLEAR_CODE2
        /// and reads back here as INTER_BANK_CLEAR_CODE. This list adds ACTIVE_FLAG and
        /// ID_TYPE_IBAN/ID_TYPE_SWIFT but, unlike LoadAllEmployeeBank, does not vary by country.
        /// </summary>
        public IDataReader LoadAllEmployeeBankByTransID(Employee empobj, DbConnect dbconn) {
            DataTable table = new DataTable();

            string stSql = string.Empty;
            if (empobj.ISMulti == "MULTI")
                stSql = @" SELECT TRANSACTIONID,EMP_NO,BANK_ID,BANK_BRANCH,BANK_AC_NO,PAYERCODE,
 BANK_CODE,AMOUNT,PERCENT_,CURR_CODE,HOMEHOST,BEN_BANK_AC_NAME, B_BANK_SWIFTCODE,RECEIVER_BANK_NAME,
 B_BANK_ADDR1,B_BANK_ADDR2,B_BANK_ADDR3,B_COUNTRY,B_CURR_CODE,B_PARTY_IDENTIFIER,
 CASE(ROUTE_MTD) WHEN 'IS' THEN 'SWF' ELSE ROUTE_MTD END AS ROUTE_MTD,
 INTER_BANK_SWIFTCODE,INTER_BANK_NAME,INTER_BANK_ADDR1,INTER_BANK_ADDR2,INTER_BANK_ADDR3,
 INTER_BANK_CTRY,INTER_BANK_PARTY_ID,DESCR4,IBAN_BIC,ACTIVE_FLAG,
 CASE(INTER_BANK_ROUTE_MTD) WHEN 'IS' THEN 'SWF' ELSE INTER_BANK_ROUTE_MTD END AS INTER_BANK_ROUTE_MTD,
 ROUTE_NO,REFERENCE_NO,PARTICULAR,IS_DELETE,IS_DEFAULT,MULTI_CURR_FLAG,
 (SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = EMP_BNK.BANK_ID AND BANK_BRANCH = EMP_BNK.BANK_BRANCH) BANKNAME,
 CODE_TYPE1 AS B_BANK_CLEAR_CODE_TYPE, BANK_CLEAR_CODE AS B_BANK_CLEAR_CODE, BANK_CLEAR_INSTRUCTION1 AS B_BANK_CLEAR_CODE_INSTRUCTION,
 CODE_TYPE2 AS INTER_BANK_CLEAR_CODE_TYPE, BANK_CLEAR_CODE2 AS INTER_BANK_CLEAR_CODE,
 CODE_TYPE3 AS B_BANK_CLEAR_CODE_TYPE2, BANK_CLEAR_CODE3 AS B_BANK_CLEAR_CODE2, BANK_CLEAR_INSTRUCTION2 AS B_BANK_CLEAR_CODE_INSTRUCTION2,
 ID_TYPE_IBAN, ID_TYPE_SWIFT
 FROM EMP_BNK WHERE TRANSACTIONID = @TRANSACTIONID";
            else {
                // Non-MULTI path: every EMP_BNK column plus the BANKNAME lookup, for the single
                // transaction.
                stSql = @" SELECT * ,
 (SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = EMP_BNK.BANK_ID AND BANK_BRANCH = EMP_BNK.BANK_BRANCH) BANKNAME
  FROM EMP_BNK WHERE TRANSACTIONID = @TRANSACTIONID";
            
            }

            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            // The only parameter is the transaction id; empobj's own employee number plays no part
            // in this query.
            param = new Dictionary<string, object>
                ()
                    {
                     {dbconn.ParamSyntax+"TRANSACTIONID",empobj.Bank[0].TransactionID}
                    };
            try
            {
                dbconn.FillTable(stSql, dbconn.dbTrans, table, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            // Returns a reader over the filled table; when the id matches nothing the reader is
            // empty.
            return table.CreateDataReader();
        }

        /// <summary>
        /// Finds other employees whose bank row uses the same account number at the same bank and
        /// branch. Each match is joined to EMPLOYEE for name, dates, company and NEW_IC. All four
        /// values come from empobj.Bank[0], including the employee number excluded by EMP_NO
        /// &lt;&gt;, and an empty result means no other employee uses the account.
        /// </summary>
        public IDataReader GetEmpBankByAccountNo(Employee empobj, DbConnect dbconn) {
            DataTable table = new DataTable();

            string stSql = "SELECT E.EMP_NO,E.EMP_NAME,EB.BANK_AC_NO,E.HIRED_DATE,E.TERMINATION_DATE,E.COMPANY_CODE,E.NEW_IC FROM EMPLOYEE E,EMP_BNK EB \r\n" +
                           " WHERE E.EMP_NO = EB.EMP_NO AND EB.BANK_AC_NO=@BANK_AC_NO AND EB.BANK_ID = @BANK_ID AND EB.BANK_BRANCH = @BANK_BRANCH AND E.EMP_NO <> @EMP_NO";
            stSql = stSql.Replace("@", dbconn.ParamSyntax);
            // Bank_ID here, not ID: this lookup uses a different bank property than the default
            // inserts.
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"BANK_AC_NO",empobj.Bank[0].Bank_Ac_No},
                              {dbconn.ParamSyntax+"BANK_ID",empobj.Bank[0].Bank_ID},
                              {dbconn.ParamSyntax+"BANK_BRANCH",empobj.Bank[0].Bank_Branch},
                              {dbconn.ParamSyntax+"EMP_NO",empobj.Bank[0].Employee.No},
                        };
            try
            {
                // Result rows are copied into table before the reader is created below.
                dbconn.FillTable(stSql, dbconn.dbTrans, table, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return table.CreateDataReader();
        }

        /// <summary>
        /// Resets all of the employee's rows at once: PERCENT_ and AMOUNT become 0 and IS_DEFAULT
        /// becomes 'F'. The cheque and cash reset methods below write 'N' for non-default rows
        /// instead. GetEmpBankInfoByDefaultTrue, which looks only for 'T', excludes both.
        /// </summary>
        public void UpdatePercent(Bank bank, DbConnect dbconn)
        {
            string stSql = "UPDATE EMP_BNK\r\n SET PERCENT_=0,AMOUNT=0,IS_DEFAULT='F' \r\n WHERE EMP_NO=@EMP_NO";
			stSql = stSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"EMP_NO",bank.Employee.No}
                        };
            try
            {
                // No row-count check follows, so an employee with no rows completes without error.
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        //insert values into emp_bnk
        public int InsertEmpBank(Bank bank, DbConnect dbconn)
        {
            // Receives the identity value produced by this insert, read from the trailing SELECT
            // CAST(scope_identity() AS int). scope_identity() gives the last identity created in
            // the same scope, so identities created outside this statement's scope are not
            // returned.
            int iResult = 0;
            string stSql = null;

            // Column list and VALUES list are assembled from the same three conditions in the same
            // order, so their lengths always match. Example: Is_Default "T" with Country.Code
            // "MALAYSIA" gives the 12 fixed columns plus IS_DEFAULT and BENEFICIARY, ID_TYPE,
            // ID_NUMBER, 16 in all. Is_Default "F" with "INDONESIA" gives 13. Columns left out get
            // the table default or NULL. bank.Country must be non-null.
            stSql = "INSERT INTO EMP_BNK\r\n ([EMP_NO],[BANK_ID],[BANK_BRANCH],[RECEIVER_BANK_NAME],\r\n" +
                    " [BANK_AC_NO],[REFERENCE_NO],[PARTICULAR],[IS_DELETE],[CURR_CODE],[AMOUNT],[PERCENT_],"+(bank.Is_Default == "T" ? @"
[IS_DEFAULT]," : @"
")+(bank.Country.Code == "MALAYSIA" ? @"
 BENEFICIARY,ID_TYPE,ID_NUMBER," : @"
")+(bank.Country.Code == "INDONESIA" ? @"
 BENEFICIARY," : @"
")+
                    "\r\n [MULTI_CURR_FLAG])\r\n VALUES \r\n (@EMP_NO,@BANK_ID,@BANK_BRANCH,@RECEIVER_BANK_NAME,\r\n " +
                    " @BANK_AC_NO,@REFERENCE_NO,@PARTICULAR,@IS_DELETE,@CURR_CODE,@AMOUNT,@PERCENT_,"+(bank.Is_Default == "T" ? @"
@IS_DEFAULT," : @"
")+(bank.Country.Code == "MALAYSIA" ? @"
 @BENEFICIARY,@ID_TYPE,@ID_NUMBER," : @"
")+(bank.Country.Code == "INDONESIA" ? @"
 @BENEFICIARY," : @"
")+
                    @"
  @MULTI_CURR_FLAG) SELECT CAST(scope_identity() AS int)";

            // Replace covers placeholders from the conditional fragments as well, because it runs
            // on the finished string.
            stSql = stSql.Replace("@", dbconn.ParamSyntax);

                // The dictionary always carries all sixteen names, while the SQL references only
                // those its conditions kept.
                param = new Dictionary<string, object>
                    ()
                        {
                            { dbconn.ParamSyntax + "EMP_NO", bank.Employee.No },
                            { dbconn.ParamSyntax + "BANK_ID", bank.Bank_ID },
                            { dbconn.ParamSyntax + "BANK_BRANCH", bank.Bank_Branch },
                            { dbconn.ParamSyntax + "RECEIVER_BANK_NAME", bank.Receiver_bank_name },
                            { dbconn.ParamSyntax + "BANK_AC_NO", bank.Bank_Ac_No },
                            { dbconn.ParamSyntax + "REFERENCE_NO", bank.Reference_no },
                            { dbconn.ParamSyntax + "PARTICULAR", bank.Particular },
                            { dbconn.ParamSyntax + "IS_DELETE", bank.Is_Delete },
                            { dbconn.ParamSyntax + "CURR_CODE", bank.CurrencyCode.Value },
                            { dbconn.ParamSyntax + "MULTI_CURR_FLAG", bank.Multi_Curr_Flag },
                            { dbconn.ParamSyntax + "AMOUNT", bank.Amount },
                            { dbconn.ParamSyntax + "PERCENT_", bank.Percent_},
                            { dbconn.ParamSyntax + "IS_DEFAULT", bank.Is_Default},
                            { dbconn.ParamSyntax + "BENEFICIARY", bank.Beneficiary},
                            { dbconn.ParamSyntax + "ID_TYPE", bank.ID_Type},
                            { dbconn.ParamSyntax + "ID_NUMBER", bank.ID_Number}
                        };
            
            try
            {
                // ExecuteScalar stores the scope_identity value into iResult, which becomes the
                // return value.
                dbconn.ExecuteScalar(stSql, dbconn.dbTrans,ref iResult,param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return iResult;
        }

        //update values into emp_bnk
        public void UpdateEmpBank(Bank bank, DbConnect dbconn)
        {
            // The update locates the row by TRANSACTIONID and can move it to another employee,
            // since EMP_NO is in the SET list.
            string stSql = null;

            // AMOUNT and PERCENT_ are not in this SET list, so they keep their stored values;
            // UpdateEmpBankGrid changes them. IS_DEFAULT is written only when Is_Default is "T",
            // so this method can mark a row default but never clears the flag. The Malaysia and
            // Indonesia extras follow the same conditions as InsertEmpBank.
            stSql = "UPDATE EMP_BNK\r\n" +
                    "  SET [EMP_NO] = @EMP_NO,[BANK_ID]=@BANK_ID,[BANK_BRANCH]=@BANK_BRANCH,[RECEIVER_BANK_NAME]=@RECEIVER_BANK_NAME,\r\n" +
                    " [BANK_AC_NO]=@BANK_AC_NO,[REFERENCE_NO]=@REFERENCE_NO,[PARTICULAR]=@PARTICULAR,[IS_DELETE]=@IS_DELETE,[CURR_CODE]=@CURR_CODE,\r\n" +
                    " [MULTI_CURR_FLAG]=@MULTI_CURR_FLAG"+(bank.Is_Default == "T" ? @"
,[IS_DEFAULT]=@IS_DEFAULT" : @"
")+(bank.Country.Code == "MALAYSIA" ? @"
,BENEFICIARY=@BENEFICIARY,ID_TYPE=@ID_TYPE,ID_NUMBER=@ID_NUMBER" : @"
")+(bank.Country.Code == "INDONESIA" ? @"
,BENEFICIARY=@BENEFICIARY" : @"
")+
                    @"
 WHERE TRANSACTIONID=@TRANSACTIONID";


            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            // Includes TRANSACTIONID for the WHERE clause along with every column that may appear
            // in the SET list.
            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMP_NO", bank.Employee.No },
                            { dbconn.ParamSyntax + "BANK_ID", bank.Bank_ID },
                            { dbconn.ParamSyntax + "BANK_BRANCH", bank.Bank_Branch },
                            { dbconn.ParamSyntax + "RECEIVER_BANK_NAME", bank.Receiver_bank_name },
                            { dbconn.ParamSyntax + "BANK_AC_NO", bank.Bank_Ac_No },
                            { dbconn.ParamSyntax + "REFERENCE_NO", bank.Reference_no },
                            { dbconn.ParamSyntax + "PARTICULAR", bank.Particular },
                            { dbconn.ParamSyntax + "IS_DELETE", bank.Is_Delete },
                            { dbconn.ParamSyntax + "CURR_CODE", bank.CurrencyCode.Value },
                            { dbconn.ParamSyntax + "MULTI_CURR_FLAG", bank.Multi_Curr_Flag },
                            { dbconn.ParamSyntax + "IS_DEFAULT", bank.Is_Default},
                            { dbconn.ParamSyntax + "TRANSACTIONID", bank.TransactionID},
                            { dbconn.ParamSyntax + "BENEFICIARY", bank.Beneficiary},
                            { dbconn.ParamSyntax + "ID_TYPE", bank.ID_Type},
                            { dbconn.ParamSyntax + "ID_NUMBER", bank.ID_Number}
                        };
            try
            {
                // When the TRANSACTIONID matches no row the statement changes nothing, and no
                // error is raised here.
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Updates the amount, percent, default flag and currency of a bank record.
        /// </summary>
        public void UpdateEmpBankGrid(Bank bank, DbConnect dbconn)
        {
            // Touches only four columns of one row picked by TRANSACTIONID, leaving account and
            // bank details alone.
            string stSql = null;

            stSql = "UPDATE EMP_BNK\r\n" +
                    "  SET [AMOUNT]=@AMOUNT,[PERCENT_]=@PERCENT_,[IS_DEFAULT]=@IS_DEFAULT, [CURR_CODE]=@CURR_CODE \r\n" +
                    " WHERE TRANSACTIONID=@TRANSACTIONID";


            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            // AMOUNT is added separately below because its value depends on a NaN test.
            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "PERCENT_", bank.Percent_},
                            { dbconn.ParamSyntax + "IS_DEFAULT", bank.Is_Default}, 
                            { dbconn.ParamSyntax + "CURR_CODE", bank.CurrencyCode.Value },
                            { dbconn.ParamSyntax + "TRANSACTIONID", bank.TransactionID}
                        };

            // A NaN amount is sent as DBNull, so AMOUNT becomes NULL. Every other value, 0
            // included, is stored as a number.
            if (double.IsNaN(bank.Amount)){
                param.Add(dbconn.ParamSyntax + "AMOUNT", System.DBNull.Value);
            }else {
                param.Add(dbconn.ParamSyntax + "AMOUNT", bank.Amount);
            }
            try
            {
                // Runs after the AMOUNT entry has been added, so the dictionary holds all five
                // placeholders.
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Inserts a row with the full set of beneficiary and intermediary-bank fields. CURR_CODE
        /// comes from CurrencyCode.Value and B_CURR_CODE from Curr_Code, two separate properties.
        /// No identity is returned. The clearing-code and ID_TYPE_* columns are not in this insert;
        /// UpdateMultiBank writes them.
        /// </summary>
        public void InsertMultiBank(Bank obj, DbConnect dbconn)
        {
            string sSql = @"INSERT INTO EMP_BNK
 ([EMP_NO],[BANK_ID],[BANK_BRANCH],[BANK_AC_NO],[REFERENCE_NO],
 [PARTICULAR],[IS_DELETE],[CURR_CODE],[B_CURR_CODE],[MULTI_CURR_FLAG],[AMOUNT],
 [PERCENT_],[IS_DEFAULT],[BEN_BANK_AC_NAME],[B_BANK_SWIFTCODE],
 [RECEIVER_BANK_NAME],[B_BANK_ADDR1],[B_BANK_ADDR2],[B_BANK_ADDR3],
 [B_COUNTRY],[B_PARTY_IDENTIFIER],[ROUTE_MTD],[INTER_BANK_SWIFTCODE],
 [INTER_BANK_NAME],[INTER_BANK_ADDR1],[INTER_BANK_ADDR2],[INTER_BANK_ADDR3],
 [INTER_BANK_CTRY],[INTER_BANK_PARTY_ID],[DESCR4],[INTER_BANK_ROUTE_MTD],[IBAN_BIC],[ACTIVE_FLAG])
 VALUES (@EMP_NO,@BANK_ID,@BANK_BRANCH,@BANK_AC_NO,@REFERENCE_NO,@PARTICULAR,
 @IS_DELETE,@CURR_CODE,@B_CURR_CODE,@MULTI_CURR_FLAG,@AMOUNT,@PERCENT_,@IS_DEFAULT,@BEN_BANK_AC_NAME,
 @B_BANK_SWIFTCODE,@RECEIVER_BANK_NAME,@B_BANK_ADDR1,@B_BANK_ADDR2,@B_BANK_ADDR3,
 @B_COUNTRY,@B_PARTY_IDENTIFIER,@ROUTE_MTD,@INTER_BANK_SWIFTCODE,@INTER_BANK_NAME,
 @INTER_BANK_ADDR1,@INTER_BANK_ADDR2,@INTER_BANK_ADDR3,@INTER_BANK_CTRY,
 @INTER_BANK_PARTY_ID,@DESCR4,@INTER_BANK_ROUTE_MTD,@IBAN_BIC,@ACTIVE_FLAG)";
            // Converts all 33 placeholders in one pass, so none of the values can contain an
            // unconverted '@' token.
            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            // Key order does not follow the column order, but each key matches its placeholder by
            // name once the prefix is added.
            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
                            { dbconn.ParamSyntax + "BANK_ID", obj.Bank_ID},
                            { dbconn.ParamSyntax + "BANK_BRANCH", obj.Bank_Branch},
                            { dbconn.ParamSyntax + "BANK_AC_NO", obj.Bank_Ac_No},
                            { dbconn.ParamSyntax + "REFERENCE_NO", obj.Reference_no},
                            { dbconn.ParamSyntax + "PARTICULAR", obj.Particular},
                            { dbconn.ParamSyntax + "IS_DELETE", obj.Is_Delete},
                            { dbconn.ParamSyntax + "B_CURR_CODE", obj.Curr_Code},
                            { dbconn.ParamSyntax + "CURR_CODE", obj.CurrencyCode.Value},
                            { dbconn.ParamSyntax + "MULTI_CURR_FLAG", obj.Multi_Curr_Flag},
                            { dbconn.ParamSyntax + "AMOUNT", obj.Amount},
                            { dbconn.ParamSyntax + "PERCENT_", obj.Percent_},
                            { dbconn.ParamSyntax + "IS_DEFAULT", obj.Is_Default},
                            { dbconn.ParamSyntax + "BEN_BANK_AC_NAME", obj.Ben_bank_ac_name},
                            { dbconn.ParamSyntax + "B_BANK_SWIFTCODE", obj.B_bank_swiftcode},
                            { dbconn.ParamSyntax + "RECEIVER_BANK_NAME", obj.Receiver_bank_name},
                            { dbconn.ParamSyntax + "B_BANK_ADDR1", obj.B_bank_addr1},
                            { dbconn.ParamSyntax + "B_BANK_ADDR2", obj.B_bank_addr2},
                            { dbconn.ParamSyntax + "B_BANK_ADDR3", obj.B_bank_addr3},
                            { dbconn.ParamSyntax + "B_COUNTRY", obj.B_Country},
                            { dbconn.ParamSyntax + "B_PARTY_IDENTIFIER", obj.B_party_identifier},
                            { dbconn.ParamSyntax + "ROUTE_MTD", obj.Route_mtd},
                            { dbconn.ParamSyntax + "INTER_BANK_SWIFTCODE", obj.Inter_bank_swiftcod},
                            { dbconn.ParamSyntax + "INTER_BANK_NAME", obj.Inter_bank_name},
                            { dbconn.ParamSyntax + "INTER_BANK_ADDR1", obj.Inter_Bank_Addr1},
                            { dbconn.ParamSyntax + "INTER_BANK_ADDR2", obj.Inter_Bank_Addr2},
                            { dbconn.ParamSyntax + "INTER_BANK_ADDR3", obj.Inter_Bank_Addr3},
                            { dbconn.ParamSyntax + "INTER_BANK_CTRY", obj.Inter_bank_ctry},
                            { dbconn.ParamSyntax + "INTER_BANK_PARTY_ID", obj.Inter_bank_party_id},
                            { dbconn.ParamSyntax + "DESCR4", obj.Descr4},
                            { dbconn.ParamSyntax + "INTER_BANK_ROUTE_MTD", obj.Inter_bank_route_mtd},
                            { dbconn.ParamSyntax + "IBAN_BIC", obj.Iban_bic},
                            { dbconn.ParamSyntax + "ACTIVE_FLAG", obj.activeFlag}
                        };
            try
            {
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Updates a row by TRANSACTIONID with the same fields as InsertMultiBank plus the
        /// clearing-code and ID_TYPE_* columns. EMP_NO, IS_DELETE, AMOUNT and PERCENT_ are not in
        /// the SET list and keep their stored values.
        /// </summary>
        public void UpdateMultiBank(Bank obj, DbConnect dbconn)
        {
            // Placeholder names differ from column names for clearing codes. CODE_TYPE1,
            // CODE_TYPE2 and CODE_TYPE3 take BankClearCodeType, InterBankClearCodeType and
            // BankClearCodeType2. BANK_CLEAR_CODE, BANK_CLEAR_CODE2 and BANK_CLEAR_CODE3 take
            // BankClearCode, InterBankClearCode and BankClearCode2. LoadAllEmployeeBankByTransID
            // aliases them back on read.
            string sSql = @" UPDATE EMP_BNK
 SET    [BANK_ID] = @BANK_ID, 
        [BANK_BRANCH] = @BANK_BRANCH, 
        [BANK_AC_NO] = @BANK_AC_NO, 
        [REFERENCE_NO] = @REFERENCE_NO, 
        [PARTICULAR] = @PARTICULAR, 
        [MULTI_CURR_FLAG] = @MULTI_CURR_FLAG, 
        [IS_DEFAULT] = @IS_DEFAULT, 
        [BEN_BANK_AC_NAME] = @BEN_BANK_AC_NAME, 
        [B_BANK_SWIFTCODE] = @B_BANK_SWIFTCODE, 
        [RECEIVER_BANK_NAME] = @RECEIVER_BANK_NAME, 
        [B_BANK_ADDR1] = @B_BANK_ADDR1, 
        [B_BANK_ADDR2] = @B_BANK_ADDR2, 
        [B_BANK_ADDR3] = @B_BANK_ADDR3, 
        [B_COUNTRY] = @B_COUNTRY, 
        [CURR_CODE] =@CURR_CODE,
        [B_CURR_CODE]=@B_CURR_CODE,
        [B_PARTY_IDENTIFIER] = @B_PARTY_IDENTIFIER, 
        [ROUTE_MTD] = @ROUTE_MTD, 
        [INTER_BANK_SWIFTCODE] = @INTER_BANK_SWIFTCODE, 
        [INTER_BANK_NAME] = @INTER_BANK_NAME, 
        [INTER_BANK_ADDR1] = @INTER_BANK_ADDR1, 
        [INTER_BANK_ADDR2] = @INTER_BANK_ADDR2, 
        [INTER_BANK_ADDR3] = @INTER_BANK_ADDR3, 
        [INTER_BANK_CTRY] = @INTER_BANK_CTRY, 
        [INTER_BANK_PARTY_ID] = @INTER_BANK_PARTY_ID, 
        [DESCR4] = @DESCR4, 
        [INTER_BANK_ROUTE_MTD] = @INTER_BANK_ROUTE_MTD, 
        [IBAN_BIC]=@IBAN_BIC,
        [ACTIVE_FLAG]=@ACTIVE_FLAG,
        [CODE_TYPE1]=@BANK_CLEAR_CODE_TYPE,
        [CODE_TYPE2]=@INTER_BANK_CLEAR_CODE_TYPE,
        [CODE_TYPE3]=@BANK_CLEAR_CODE_TYPE2,
        [BANK_CLEAR_CODE]=@BANK_CLEAR_CODE,
        [BANK_CLEAR_CODE2]=@INTER_BANK_CLEAR_CODE,
        [BANK_CLEAR_CODE3]=@BANK_CLEAR_CODE2,
        [BANK_CLEAR_INSTRUCTION1]=@BANK_CLEAR_INSTRUCTION1,
        [BANK_CLEAR_INSTRUCTION2]=@BANK_CLEAR_INSTRUCTION2,
        [ID_TYPE_IBAN]=@ID_TYPE_IBAN,
        [ID_TYPE_SWIFT]=@ID_TYPE_SWIFT
 WHERE  [TRANSACTIONID] = @TRANSACTIONID  ";
            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            // Every placeholder in the SET and WHERE clauses has a matching key here; ID_TYPE_IBAN
            // and ID_TYPE_SWIFT are filled from BenIdTypeACCTIBAN and BenIdTypeSWIFTGBDSC.
            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
                            { dbconn.ParamSyntax + "BANK_ID", obj.Bank_ID},
                            { dbconn.ParamSyntax + "BANK_BRANCH", obj.Bank_Branch},
                            { dbconn.ParamSyntax + "BANK_AC_NO", obj.Bank_Ac_No},
                            { dbconn.ParamSyntax + "REFERENCE_NO", obj.Reference_no},
                            { dbconn.ParamSyntax + "PARTICULAR", obj.Particular},
                            { dbconn.ParamSyntax + "IS_DELETE", obj.Is_Delete},
                            { dbconn.ParamSyntax + "CURR_CODE", obj.CurrencyCode.Value},
                            { dbconn.ParamSyntax + "B_CURR_CODE", obj.Curr_Code},
                            { dbconn.ParamSyntax + "MULTI_CURR_FLAG", obj.Multi_Curr_Flag},
                            { dbconn.ParamSyntax + "AMOUNT", obj.Amount},
                            { dbconn.ParamSyntax + "PERCENT_", obj.Percent_},
                            { dbconn.ParamSyntax + "IS_DEFAULT", obj.Is_Default},
                            { dbconn.ParamSyntax + "BEN_BANK_AC_NAME", obj.Ben_bank_ac_name},
                            { dbconn.ParamSyntax + "B_BANK_SWIFTCODE", obj.B_bank_swiftcode},
                            { dbconn.ParamSyntax + "RECEIVER_BANK_NAME", obj.Receiver_bank_name},
                            { dbconn.ParamSyntax + "B_BANK_ADDR1", obj.B_bank_addr1},
                            { dbconn.ParamSyntax + "B_BANK_ADDR2", obj.B_bank_addr2},
                            { dbconn.ParamSyntax + "B_BANK_ADDR3", obj.B_bank_addr3},
                            { dbconn.ParamSyntax + "B_COUNTRY", obj.B_Country},
                            { dbconn.ParamSyntax + "B_PARTY_IDENTIFIER", obj.B_party_identifier},
                            { dbconn.ParamSyntax + "ROUTE_MTD", obj.Route_mtd},
                            { dbconn.ParamSyntax + "INTER_BANK_SWIFTCODE", obj.Inter_bank_swiftcod},
                            { dbconn.ParamSyntax + "INTER_BANK_NAME", obj.Inter_bank_name},
                            { dbconn.ParamSyntax + "INTER_BANK_ADDR1", obj.Inter_Bank_Addr1},
                            { dbconn.ParamSyntax + "INTER_BANK_ADDR2", obj.Inter_Bank_Addr2},
                            { dbconn.ParamSyntax + "INTER_BANK_ADDR3", obj.Inter_Bank_Addr3},
                            { dbconn.ParamSyntax + "INTER_BANK_CTRY", obj.Inter_bank_ctry},
                            { dbconn.ParamSyntax + "INTER_BANK_PARTY_ID", obj.Inter_bank_party_id},
                            { dbconn.ParamSyntax + "DESCR4", obj.Descr4},
                            { dbconn.ParamSyntax + "INTER_BANK_ROUTE_MTD", obj.Inter_bank_route_mtd},
                            { dbconn.ParamSyntax + "IBAN_BIC", obj.Iban_bic},
                            { dbconn.ParamSyntax + "ACTIVE_FLAG", obj.activeFlag},
                            { dbconn.ParamSyntax + "BANK_CLEAR_CODE_TYPE", obj.BankClearCodeType},
                            { dbconn.ParamSyntax + "BANK_CLEAR_CODE", obj.BankClearCode},
                            { dbconn.ParamSyntax + "BANK_CLEAR_INSTRUCTION1", obj.BankClearCodeInstruction},
                            { dbconn.ParamSyntax + "INTER_BANK_CLEAR_CODE_TYPE", obj.InterBankClearCodeType},
                            { dbconn.ParamSyntax + "INTER_BANK_CLEAR_CODE", obj.InterBankClearCode},
                            { dbconn.ParamSyntax + "BANK_CLEAR_CODE_TYPE2", obj.BankClearCodeType2},
                            { dbconn.ParamSyntax + "BANK_CLEAR_CODE2", obj.BankClearCode2},
                            { dbconn.ParamSyntax + "BANK_CLEAR_INSTRUCTION2", obj.BankClearCodeInstruction2},
                            { dbconn.ParamSyntax + "ID_TYPE_IBAN", obj.BenIdTypeACCTIBAN},
                            { dbconn.ParamSyntax + "ID_TYPE_SWIFT", obj.BenIdTypeSWIFTGBDSC},
                            { dbconn.ParamSyntax + "TRANSACTIONID", obj.TransactionID}
                        };
            try
            {
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        //delete the record for the selected transaction
        public void DeleteEmpBank(Bank bank, DbConnect dbconn)
        {
            string stSql = null;

            // Removes only the row whose TRANSACTIONID equals bank.TransactionID; the string
            // overload near the end removes all of an employee's rows.
            stSql = "DELETE FROM EMP_BNK\r\n" +
                    "WHERE\r\n" +
                    "[TRANSACTIONID] = @TRANSACTIONID";
            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                ()
                      {
                           { dbconn.ParamSyntax + "TRANSACTIONID", bank.TransactionID }
                      };
            
            try
            {
                // Deleting an id that no longer exists affects no rows and passes the ErrMsg
                // check.
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Counts rows that match bank, branch, account number and employee together, using
        /// bank.Bank_ID. A nonzero result means that exact account is already on file for the
        /// employee.
        /// </summary>
        public int LoadCountByIdAndBranchAndEmpNo(Bank bank, DbConnect dbconn) {

            int iDataCount = 0;
            string stSql = null;
            stSql = @"SELECT
 COUNT(*)
 FROM EMP_BNK
 WHERE
 BANK_ID=@Bank_Id
 AND
 BANK_BRANCH=@Bank_Branch
 AND BANK_AC_NO = @BANK_AC_NO
 AND EMP_NO=@EMP_NO";
            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                ()
                    {
                         { dbconn.ParamSyntax + "Bank_Id", bank.Bank_ID },
                         { dbconn.ParamSyntax + "Bank_Branch", bank.Bank_Branch },
                         { dbconn.ParamSyntax + "EMP_NO", bank.Employee.No },
                         { dbconn.ParamSyntax + "BANK_AC_NO", bank.Bank_Ac_No }
                    };
            try
            {
                // COUNT(*) always returns one row, so iDataCount ends at 0 or more.
                dbconn.ExecuteScalar(stSql, dbconn.dbTrans, ref iDataCount, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception excep)
            {
                throw excep;
            }
            finally
            {
                param = null;
            }
            return iDataCount;
        }

        /// <summary>
        /// Writes the same IS_DEFAULT value to all of the employee's rows. UpdateDefaultByID is the
        /// single-row counterpart and targets one TRANSACTIONID.
        /// </summary>
        public void UpdateDefaultValue(Bank obj, DbConnect dbconn)
        {
            string sSql = @"
 UPDATE EMP_BNK
 SET    [IS_DEFAULT] = @IS_DEFAULT
 WHERE  EMP_NO = @EMP_NO ";
            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "IS_DEFAULT", obj.Is_Default},
                            { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No}
                        };
            try
            {
                // Every row of the employee changes together under the caller's transaction.
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Runs two UPDATE statements as one batch: first every row with a BANK_ID other than
        /// 'CHEQ' gets 0 percent, amount 0 and IS_DEFAULT 'N', then the 'CHEQ' row gets 100 percent
        /// and 'T'. Example: rows at 60 and 40 (the latter 'CHEQ') end at 0 'N' and 100 'T'. An
        /// employee with no 'CHEQ' row ends with every percent at 0 and no default row.
        /// </summary>
        public void UpdateDefaultValueLORREVEX(string EmpNo, DbConnect dbconn)
        {
            string sSql = @"UPDATE EMP_BNK SET PERCENT_ = '0', IS_DEFAULT = 'N', AMOUNT='0' 
 WHERE BANK_ID <> 'CHEQ'	AND EMP_NO=@EMP_NO
 UPDATE EMP_BNK SET PERCENT_ = '100',IS_DEFAULT = 'T', AMOUNT='0'
 WHERE BANK_ID = 'CHEQ'	AND EMP_NO=@EMP_NO";


            // Both statements share the single @EMP_NO placeholder, so the one dictionary entry
            // serves both.
            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                        };
            try
            {
                // One ExecuteNonQuery call sends both statements, so they run in one round trip
                // under dbconn.dbTrans.
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Same as UpdateDefaultValueLORREVEX, but uses the 'CASH' row as the 100 percent default.
        /// </summary>
        public void UpdateDefaultCash(string EmpNo, DbConnect dbconn)
        {
            // Without a 'CASH' row, the first statement still zeroes every other row and the
            // second matches nothing, leaving the employee with no default row. Percent and amount
            // are written as quoted text and converted by the database.
            string sSql = @"UPDATE EMP_BNK SET PERCENT_ = '0', IS_DEFAULT = 'N', AMOUNT='0' 
 WHERE BANK_ID <> 'CASH'	AND EMP_NO=@EMP_NO
 UPDATE EMP_BNK SET PERCENT_ = '100',IS_DEFAULT = 'T', AMOUNT='0'
 WHERE BANK_ID = 'CASH'	AND EMP_NO=@EMP_NO";


            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                        };
            try
            {
                // Sends both updates together, as UpdateDefaultValueLORREVEX does.
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Same nine-column insert as InsertDefaultEmpBank, fed from an EmsDetailsBankItem whose
        /// values are plain properties. CurrencyCode is passed as it is rather than through .Value.
        /// The method returns 0 on success.
        /// </summary>
        public int InsertCashCheqDB(EmsDetailsBankItem bank, DbConnect dbconn)
        {
            int Result = 0;
            string stSql = null;

            stSql = "INSERT INTO EMP_BNK\r\n" +
                    "(\r\n" +
                    "[BANK_ID],\r\n[BANK_BRANCH],\r\n[MULTI_CURR_FLAG],\r\n[CURR_CODE],\r\n[EMP_NO],\r\n[AMOUNT],\r\n[PERCENT_],\r\n[IS_DELETE],\r\n[IS_DEFAULT]\r\n" +
                    ")\r\n" +
                    "Values\r\n" +
                    "(\r\n" +
                      "@BANK_ID,\r\n@BANK_BRANCH,\r\n@MULTI_CURR_FLAG,\r\n@CURR_CODE,\r\n@EMP_NO,\r\n@AMOUNT,\r\n@PERCENT_,\r\n@IS_DELETE,\r\n@IS_DEFAULT\r\n" +
                      ")";

            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            // Only bank itself is dereferenced here, so no nested object needs to be non-null.
            param = new Dictionary<string, object>
                (){
                      { dbconn.ParamSyntax + "BANK_ID", bank.BankID },
                      { dbconn.ParamSyntax + "BANK_BRANCH", bank.BankBranch },
                      { dbconn.ParamSyntax + "MULTI_CURR_FLAG", bank.MultiCurrFlag},
                      { dbconn.ParamSyntax + "CURR_CODE", bank.CurrencyCode },
                      { dbconn.ParamSyntax + "EMP_NO", bank.EmpNo },
                      { dbconn.ParamSyntax + "AMOUNT", bank.Amount},
                      { dbconn.ParamSyntax + "PERCENT_", bank.Percent_},
                      { dbconn.ParamSyntax + "IS_DELETE", bank.IsDelete},
                      { dbconn.ParamSyntax + "IS_DEFAULT", bank.IsDefault },
                      };
            try
            {
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                Result = 1;
                throw exc;
            }
            finally
            {
                param = null;
            }
            return Result;
        }

        /// <summary>
        /// Returns the employee's row count only when their percents sum to something other than
        /// 100 and above 0. Example: rows at 60 and 30 sum to 90, so the group passes and the count
        /// is 2. Rows at 60 and 40 sum to 100, and all-zero rows sum to 0, so the group is filtered
        /// out and no row comes back. iCount starts at 0 for that case.
        /// </summary>
        public int GetEmployeePercentIsNotEqual100(string EmpNo, DbConnect dbconn)
        {
            string sSql = @"SELECT COUNT(EMP_NO) FROM EMP_BNK WHERE EMP_NO = @EMP_NO  GROUP BY EMP_NO HAVING SUM(PERCENT_) <> 100 AND SUM(PERCENT_) >0";
            int iCount = 0;
            // A local dictionary shadows the shared param field here, so the finally block clears
            // only this local.
            Dictionary<string, object> param = new Dictionary<string, object>
                ()
                    {
                         { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                    };
            try
            {
                // SUM ignores NULL percents, so a NULL row adds nothing toward the 100 test.
                dbconn.ExecuteScalar(sSql, dbconn.dbTrans,ref iCount, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return iCount;
        }

        /// <summary>
        /// Like GetEmpBankByAccountNo, but it returns a DataTable and excludes matches by NEW_IC
        /// rather than employee number. Rows whose NEW_IC equals Bank[0].Employee.Nric are dropped,
        /// which also drops other employee records with that same NEW_IC. A row whose NEW_IC is
        /// NULL fails the &lt;&gt; test and is not returned.
        /// </summary>
        public DataTable GetEmpBankByAccountNoByNotSameNewIc(Employee empobj, DbConnect dbconn)
        {
            DataTable table = new DataTable();

            string stSql = "SELECT E.EMP_NO,E.EMP_NAME,EB.BANK_AC_NO,E.HIRED_DATE,E.TERMINATION_DATE,E.COMPANY_CODE,E.NEW_IC FROM EMPLOYEE E,EMP_BNK EB \r\n" +
                           " WHERE E.EMP_NO = EB.EMP_NO AND EB.BANK_AC_NO=@BANK_AC_NO AND EB.BANK_ID = @BANK_ID AND EB.BANK_BRANCH = @BANK_BRANCH AND E.NEW_IC <> @NEW_IC";
            stSql = stSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"BANK_AC_NO",empobj.Bank[0].Bank_Ac_No},
                              {dbconn.ParamSyntax+"BANK_ID",empobj.Bank[0].Bank_ID},
                              {dbconn.ParamSyntax+"BANK_BRANCH",empobj.Bank[0].Bank_Branch},
                              {dbconn.ParamSyntax+"NEW_IC",empobj.Bank[0].Employee.Nric},
                        };
            try
            {
                dbconn.FillTable(stSql, dbconn.dbTrans, table, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            // Returns the table itself; an empty table means no other holder of the account was
            // found.
            return table;
        }

        /// <summary>
        /// Returns the employee's rows flagged IS_DEFAULT = 'T', so rows reset to 'F' or 'N' are
        /// both excluded. Several rows can come back if more than one is flagged.
        /// </summary>
        public DataTable GetEmpBankInfoByDefaultTrue(string EmpNo, DbConnect dbconn)
        {
            DataTable table = new DataTable();

            string stSql = "SELECT TRANSACTIONID,BANK_AC_NO,BANK_ID,BANK_BRANCH,PERCENT_,AMOUNT,MULTI_CURR_FLAG FROM EMP_BNK WHERE EMP_NO =@EMP_NO AND IS_DEFAULT ='T'";
            
            stSql = stSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"EMP_NO",EmpNo}
                        };
            try
            {
                // The selected columns are exactly those the caller gets: id, account, bank,
                // branch, percent, amount and currency flag.
                dbconn.FillTable(stSql, dbconn.dbTrans, table, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
           
            return table;
        }

        /// <summary>
        /// Returns all of the employee's rows with id, account, bank, branch, percent, amount,
        /// currency flag and IS_DEFAULT, the last as the final column.
        /// </summary>
        public DataTable GetEmpBankInfoByByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable table = new DataTable();

            string stSql = "SELECT TRANSACTIONID,BANK_AC_NO,BANK_ID,BANK_BRANCH,PERCENT_,AMOUNT,MULTI_CURR_FLAG,IS_DEFAULT FROM EMP_BNK WHERE EMP_NO =@EMP_NO";
            
            stSql = stSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"EMP_NO",EmpNo}
                        };
            try
            {
                dbconn.FillTable(stSql, dbconn.dbTrans, table, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }

            // An employee with no rows yields an empty table with the selected columns.
            return table;
        }

        /// <summary>
        /// Same rows and columns as GetEmpBankInfoByByEmpNo, but with IS_DEFAULT first; code that
        /// reads columns by position sees a different order between the two.
        /// </summary>
        public DataTable GetEmpBankInfo(string EmpNo, DbConnect dbconn)
        {
            DataTable table = new DataTable();

            string stSql = "SELECT IS_DEFAULT,TRANSACTIONID,BANK_AC_NO,BANK_ID,BANK_BRANCH,PERCENT_,AMOUNT,MULTI_CURR_FLAG FROM EMP_BNK WHERE EMP_NO =@EMP_NO";
            
            stSql = stSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"EMP_NO",EmpNo}
                        };
            try
            {
                dbconn.FillTable(stSql, dbconn.dbTrans, table, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }

            return table;
        }

        /// <summary>
        /// Sets IS_DEFAULT on the one row identified by TransID, leaving its percent and amount
        /// unchanged.
        /// </summary>
        public void UpdateDefaultByID(string IsDefault,int TransID,DbConnect dbconn)
        {
            string sSql = @"
 UPDATE EMP_BNK
 SET    [IS_DEFAULT] = @IS_DEFAULT 
 WHERE  TRANSACTIONID = @TRANSACTIONID ";
            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "IS_DEFAULT", IsDefault},
                            { dbconn.ParamSyntax + "TRANSACTIONID", TransID}
                        };
            try
            {
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        public void UpdateByID(string IsDefault, int Percent, decimal Amount, int TransID, DbConnect dbconn)
        {
            string sSql = @"
 UPDATE EMP_BNK
 SET    [IS_DEFAULT] = @IS_DEFAULT,PERCENT_=@PERCENT,AMOUNT=@AMOUNT
 WHERE  TRANSACTIONID = @TRANSACTIONID ";
            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "IS_DEFAULT", IsDefault},
                            { dbconn.ParamSyntax + "PERCENT", Percent},
                            { dbconn.ParamSyntax + "AMOUNT", Amount},
                            { dbconn.ParamSyntax + "TRANSACTIONID", TransID}
                        };
            try
            {
                // A TransID that matches no row changes nothing and raises no error.
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Writes to EMPLOYEE, not EMP_BNK: it copies an account number, bank id and branch onto
        /// the employee record, with the branch stored in BANK_BRANCH_CODE.
        /// </summary>
        public void UpdateEmployeeBankInfo(string EmpNo, string BankID, string BankBranch, string BankAcc, DbConnect dbconn)
        {
            string sSql = @"
 UPDATE EMPLOYEE
 SET   BANK_AC_NO=@BANK_AC_NO,BANK_ID=@BANK_ID,BANK_BRANCH_CODE=@BANK_BRANCH_CODE 
 WHERE  EMP_NO = @EMP_NO ";
            sSql = sSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "BANK_AC_NO", BankAcc},
                            { dbconn.ParamSyntax + "BANK_ID", BankID},
                            { dbconn.ParamSyntax + "BANK_BRANCH_CODE", BankBranch},
                            { dbconn.ParamSyntax + "EMP_NO", EmpNo}
                        };
            try
            {
                // Only the row whose EMP_NO equals EmpNo changes; other EMP_BNK data is untouched.
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns EMP_NO and EMP_NAME once for each of the employee's EMP_BNK rows whose BANK_ID
        /// equals CashCheq. An empty table means the employee has no such row. Two rows mean that
        /// BANK_ID already appears twice.
        /// </summary>
        public DataTable CheckDuplicateCashCheq(string EmpNo, string CashCheq, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string stSql = "SELECT E.EMP_NO,E.EMP_NAME FROM EMP_BNK,EMPLOYEE E WHERE E.EMP_NO = @EMP_NO AND EMP_BNK.BANK_ID = @BANK_ID AND  E.EMP_NO = EMP_BNK.EMP_NO";
            stSql = stSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"BANK_ID",CashCheq},
                              {dbconn.ParamSyntax+"EMP_NO",EmpNo}
                        };
            try
            {
                // The join needs an EMPLOYEE row as well, so bank rows for an employee number
                // missing from EMPLOYEE are not returned.
                dbconn.FillTable(stSql, dbconn.dbTrans, dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        #region api

        /// <summary>
        /// Updates PERCENT_ and IS_DEFAULT of one row by TRANSACTIONID. BANK_BRANCH and BANK_AC_NO
        /// are updated only when the incoming value is non-null and non-empty, so blank inputs
        /// leave the stored values in place.
        /// </summary>
        public void UpdateEmpBankApiInfo(Bank bankObj, DbConnect dbconn)
        {
            // The dictionary is created before the SQL so that the optional entries below can be
            // added to it next to their SET fragments.
            param = new Dictionary<string, object>
                        {
                              {dbconn.ParamSyntax+"PERCENT_",bankObj.Percent_},
                              {dbconn.ParamSyntax+"TRANSACTIONID",bankObj.TransactionID},
                              {dbconn.ParamSyntax+"IS_DEFAULT",bankObj.Is_Default},
                        };
            DataTable table = new DataTable();

            string stSql = "UPDATE EMP_BNK SET PERCENT_ = @PERCENT_, IS_DEFAULT = @IS_DEFAULT ";

            // Example: Bank_Branch "" and Bank_Ac_No "123" produce SET PERCENT_, IS_DEFAULT,
            // BANK_AC_NO. Each SQL fragment and its key are added together, so text and dictionary
            // stay in step.
            if (bankObj.Bank_Branch != null && bankObj.Bank_Branch != "")
            {
                stSql += "\r\n , BANK_BRANCH = @BANK_BRANCH ";
                param.Add(dbconn.ParamSyntax + "BANK_BRANCH", bankObj.Bank_Branch);
            }

            if (bankObj.Bank_Ac_No != null && bankObj.Bank_Ac_No != "")
            {
                stSql += "\r\n , BANK_AC_NO = @BANK_AC_NO ";
                param.Add(dbconn.ParamSyntax + "BANK_AC_NO", bankObj.Bank_Ac_No);
            }

            stSql += "\r\n WHERE TRANSACTIONID = @TRANSACTIONID";
            
            // Replace runs after every fragment is appended, so the conditionally added
            // placeholders are converted as well.
            stSql = stSql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Looks up a TRANSACTIONID by employee, bank, branch, account number and exact percent.
        /// The query has no ORDER BY, so when several rows match, the database decides whose id
        /// comes first. iTranID starts at 0.
        /// </summary>
        public int GetEmpBankTranIDByEmpNoIdBranchAccNoPercent(Bank bnkObj, DbConnect dbconn)
        {
            int iTranID = 0;
            DataTable table = new DataTable();

            string stSql = "SELECT TRANSACTIONID FROM EMP_BNK WHERE EMP_NO = @EMP_NO AND BANK_ID = @BANK_ID " +
                            "AND BANK_BRANCH = @BANK_BRANCH AND BANK_AC_NO = @BANK_AC_NO AND PERCENT_ = @PERCENT_  ";

            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                             { dbconn.ParamSyntax + "EMP_NO", bnkObj.Employee.No},
                             { dbconn.ParamSyntax + "BANK_ID", bnkObj.Bank_ID},
                             { dbconn.ParamSyntax + "BANK_BRANCH", bnkObj.Bank_Branch},
                             { dbconn.ParamSyntax + "BANK_AC_NO", bnkObj.Bank_Ac_No},
                             { dbconn.ParamSyntax + "PERCENT_", bnkObj.Percent_}
                        };

            try
            {
                // The first column of the result is the id, which ExecuteScalar stores into
                // iTranID.
                dbconn.ExecuteScalar(stSql, dbconn.dbTrans, ref iTranID, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
            return iTranID;
        }

        /// <summary>
        /// Overload that removes every EMP_BNK row of the employee, unlike DeleteEmpBank(Bank),
        /// which removes one row by TRANSACTIONID.
        /// </summary>
        public void DeleteEmpBank(string EmpNo, DbConnect dbconn)
        {
            string stSql = null;

            stSql = "DELETE FROM EMP_BNK\r\n" +
                    "WHERE\r\n" +
                    "[EMP_NO] = @EMP_NO";
            stSql = stSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                ()
                      {
                           { dbconn.ParamSyntax + "EMP_NO", EmpNo }
                      };

            try
            {
                // All of the employee's bank rows go in one statement within the caller's
                // transaction; an employee with no rows deletes nothing.
                dbconn.ExecuteNonQuery(stSql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        #endregion //api

    }
    #endregion
}
