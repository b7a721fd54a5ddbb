/*
 * Business-layer methods for an employee's bank records: loading a bank row, looking up a default
 * currency, finding who already uses an account number, saving, deleting, bulk grid updates,
 * employer bank codes and bank audit rows. Every method follows the same pattern around the shared
 * zo field. When zo is null, the method calls OpenDB and TransBegin itself, and it is the only
 * party that commits and calls CloseDB. When zo is already set, it reuses zo and leaves commit and
 * close to its caller. SaveEmpBank relies on this: its nested calls to GetDefaultCurrencyCode and
 * InsertAuditEmpBank run while zo is set, so they join the same transaction. Where approval is on,
 * data is fetched with GetExistingDataByAuditSetting before writes and passed to
 * ProcessAuditForApprovalStandard after them.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, System.IDisposable
    {
        /// <summary>
        /// load all employee bank details by transactin id
        /// </summary>
        public Bank LoadAllEmployeeBankByTransID(Employee employee, AccessToken accesstoken)
        {
            // Builds the db token from the access token, then maps the reader rows from
            // EmployeeBankDAL onto a Bank. A new Bank is created for every row, so the returned
            // object carries the last row read. The method returns null when the reader yields no
            // rows.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            EmployeeBankDAL empBankDAL = new EmployeeBankDAL();
            Bank oEmpBank = null;
            IDataReader rd = null;
            bool bNewTransaction = false;
            try
            {
                // bNewTransaction records whether this call opened and began on zo. Only then does
                // it commit and call CloseDB, so a caller's open transaction is neither committed
                // nor closed here.
                if (zo == null)
                {
                    bNewTransaction = true;
                    OpenDB(dbToken);
                    zo.TransBegin();
                }

                rd = empBankDAL.LoadAllEmployeeBankByTransID(employee, zo);

                while (rd.Read())
                {
                    oEmpBank = new Bank();
                    // Each column is checked against DBNull before a direct cast, so a null column
                    // leaves the Bank property at its default. The casts require exact column
                    // types: string, double for AMOUNT and PERCENT_, and int for TRANSACTIONID.
                    // Any other type throws an InvalidCastException.
                    if (rd["IS_DEFAULT"] != DBNull.Value)
                    {
                        oEmpBank.Is_Default = (string)rd["IS_DEFAULT"];
                    }

                    if (rd["BANKNAME"] != DBNull.Value)
                    {
                        oEmpBank.BankName = (string)rd["BANKNAME"];
                    }

                    if (rd["BANK_AC_NO"] != DBNull.Value)
                    {
                        oEmpBank.Bank_Ac_No = (string)rd["BANK_AC_NO"];
                    }
                    if (rd["AMOUNT"] != DBNull.Value)
                    {
                        oEmpBank.Amount = (double)rd["AMOUNT"];
                    }

                    if (rd["PERCENT_"] != DBNull.Value)
                    {
                        oEmpBank.Percent_ = (double)rd["PERCENT_"];
                    }

                    if (rd["BANK_ID"] != DBNull.Value)
                    {
                        oEmpBank.Bank_ID = (string)rd["BANK_ID"];
                    }

                    if (rd["BANK_BRANCH"] != DBNull.Value)
                    {
                        oEmpBank.Bank_Branch = (string)rd["BANK_BRANCH"];
                    }
                    if (rd["CURR_CODE"] != DBNull.Value)
                    {
                        // The currency is written into the nested CurrencyCode object's Value, not
                        // into a plain string property, so CurrencyCode must already be non-null
                        // on a new Bank.
                        oEmpBank.CurrencyCode.Value = (string)rd["CURR_CODE"];
                    }

                    if (rd["MULTI_CURR_FLAG"] != DBNull.Value)
                    {
                        oEmpBank.Multi_Curr_Flag = (string)rd["MULTI_CURR_FLAG"];
                    }

                    if (rd["REFERENCE_NO"] != DBNull.Value)
                    {
                        oEmpBank.Reference_no = (string)rd["REFERENCE_NO"];
                    }

                    if (rd["PARTICULAR"] != DBNull.Value)
                    {
                        oEmpBank.Particular = (string)rd["PARTICULAR"];
                    }
                    if (rd["TRANSACTIONID"] != DBNull.Value)
                    {
                        oEmpBank.TransactionID = (int)rd["TRANSACTIONID"];
                    }

                    if (rd["EMP_NO"] != DBNull.Value)
                    {
                        // The employee number goes into the nested Employee of the Bank, not into
                        // the employee passed in.
                        oEmpBank.Employee.No = (string)rd["EMP_NO"];
                    }
                     // Beneficiary, intermediary-bank and clearing-code columns are read only when
                     // ISMulti is exactly "MULTI". For any other value these columns are never
                     // accessed and those properties keep their defaults.
                     if(employee.ISMulti == "MULTI")
                        {
                        if (rd["RECEIVER_BANK_NAME"] != DBNull.Value)
                        {
                            
                            oEmpBank.Receiver_bank_name = (string)rd["RECEIVER_BANK_NAME"];
                        }

                        if (rd["BEN_BANK_AC_NAME"] != DBNull.Value)
                        {
                           
                            oEmpBank.Ben_bank_ac_name = (string)rd["BEN_BANK_AC_NAME"];
                        }

                        if (rd["B_BANK_SWIFTCODE"] != DBNull.Value)
                        {
                            oEmpBank.B_bank_swiftcode = (string)rd["B_BANK_SWIFTCODE"];
                        }
                        if (rd["B_BANK_ADDR1"] != DBNull.Value)
                        {
                            oEmpBank.B_bank_addr1 = (string)rd["B_BANK_ADDR1"];
                        }
                        if (rd["B_BANK_ADDR2"] != DBNull.Value)
                        {
                            oEmpBank.B_bank_addr2 = (string)rd["B_BANK_ADDR2"];
                        }
                        if (rd["B_BANK_ADDR3"] != DBNull.Value)
                        {
                            oEmpBank.B_bank_addr3 = (string)rd["B_BANK_ADDR3"];
                        }

                        if (rd["B_COUNTRY"] != DBNull.Value)
                        {
                            oEmpBank.B_Country = (string)rd["B_COUNTRY"];
                        }

                        if (rd["B_PARTY_IDENTIFIER"] != DBNull.Value)
                        {
                            oEmpBank.B_party_identifier = (string)rd["B_PARTY_IDENTIFIER"];
                        }

                        if (rd["ROUTE_MTD"] != DBNull.Value)
                        {
                            oEmpBank.Route_mtd = (string)rd["ROUTE_MTD"];
                        }
                        if (rd["INTER_BANK_SWIFTCODE"] != DBNull.Value)
                        {
                            oEmpBank.Inter_bank_swiftcod = (string)rd["INTER_BANK_SWIFTCODE"];
                        }
                        if (rd["INTER_BANK_NAME"] != DBNull.Value)
                        {
                            oEmpBank.Inter_bank_name = (string)rd["INTER_BANK_NAME"];
                        }
                        if (rd["INTER_BANK_ADDR1"] != DBNull.Value)
                        {
                            oEmpBank.Inter_Bank_Addr1 = (string)rd["INTER_BANK_ADDR1"];
                        }

                        if (rd["INTER_BANK_ADDR2"] != DBNull.Value)
                        {
                            oEmpBank.Inter_Bank_Addr2 = (string)rd["INTER_BANK_ADDR2"];
                        }

                        if (rd["INTER_BANK_ADDR3"] != DBNull.Value)
                        {
                            oEmpBank.Inter_Bank_Addr3 = (string)rd["INTER_BANK_ADDR3"];
                        }

                        if (rd["INTER_BANK_CTRY"] != DBNull.Value)
                        {
                            oEmpBank.Inter_bank_ctry = (string)rd["INTER_BANK_CTRY"];
                        }

                        if (rd["INTER_BANK_PARTY_ID"] != DBNull.Value)
                        {
                            oEmpBank.Inter_bank_party_id = (string)rd["INTER_BANK_PARTY_ID"];
                        }
                        if (rd["DESCR4"] != DBNull.Value)
                        {
                            oEmpBank.Descr4 = (string)rd["DESCR4"];
                        }
                        if (rd["INTER_BANK_ROUTE_MTD"] != DBNull.Value)
                        {
                            oEmpBank.Inter_bank_route_mtd = (string)rd["INTER_BANK_ROUTE_MTD"];
                        }
                        if (rd["IBAN_BIC"] != DBNull.Value)
                        {
                            oEmpBank.Iban_bic = (string)rd["IBAN_BIC"];
                        }
                        if (rd["ACTIVE_FLAG"] != DBNull.Value)
                        {
                            // Only the exact string "1" gives true. Any other non-null value gives
                            // false, and a null column leaves activeFlag untouched.
                            oEmpBank.activeFlag = (string)rd["ACTIVE_FLAG"] == "1" ? true : false;
                        }
                        if (rd["B_BANK_CLEAR_CODE_TYPE"] != DBNull.Value)
                        {
                            oEmpBank.BankClearCodeType = (string)rd["B_BANK_CLEAR_CODE_TYPE"];
                        }
                        if (rd["B_BANK_CLEAR_CODE"] != DBNull.Value)
                        {
                            oEmpBank.BankClearCode = (string)rd["B_BANK_CLEAR_CODE"];
                        }
                        if (rd["B_BANK_CLEAR_CODE_INSTRUCTION"] != DBNull.Value)
                        {
                            oEmpBank.BankClearCodeInstruction = (string)rd["B_BANK_CLEAR_CODE_INSTRUCTION"];
                        }
                        if (rd["B_BANK_CLEAR_CODE_TYPE2"] != DBNull.Value)
                        {
                            oEmpBank.BankClearCodeType2 = (string)rd["B_BANK_CLEAR_CODE_TYPE2"];
                        }
                        if (rd["B_BANK_CLEAR_CODE2"] != DBNull.Value)
                        {
                            oEmpBank.BankClearCode2 = (string)rd["B_BANK_CLEAR_CODE2"];
                        }
                        if (rd["B_BANK_CLEAR_CODE_INSTRUCTION2"] != DBNull.Value)
                        {
                            oEmpBank.BankClearCodeInstruction2 = (string)rd["B_BANK_CLEAR_CODE_INSTRUCTION2"];
                        }
                        if (rd["INTER_BANK_CLEAR_CODE_TYPE"] != DBNull.Value)
                        {
                            oEmpBank.InterBankClearCodeType = (string)rd["INTER_BANK_CLEAR_CODE_TYPE"];
                        }
                        if (rd["INTER_BANK_CLEAR_CODE"] != DBNull.Value)
                        {
                            oEmpBank.InterBankClearCode = (string)rd["INTER_BANK_CLEAR_CODE"];
                        }
                        if (rd["ID_TYPE_IBAN"] != DBNull.Value)
                        {
                            oEmpBank.BenIdTypeACCTIBAN = (string)rd["ID_TYPE_IBAN"];
                        }
                        if (rd["ID_TYPE_SWIFT"] != DBNull.Value)
                        {
                            oEmpBank.BenIdTypeSWIFTGBDSC = (string)rd["ID_TYPE_SWIFT"];
                        }
                    }

                }
                // The reader is closed before the commit. The finally block closes it again only
                // if it is still open, which covers an exception thrown while reading rows.
                rd.Close();

                if (bNewTransaction)
                {

                    zo.TransCommit();
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rd != null && !rd.IsClosed) rd.Close();
                if (bNewTransaction)
                {
                    CloseDB();
                }
                empBankDAL = null;
            }
            return oEmpBank;
        }
        /// <summary>
        /// Returns the LOCAL_CURR_CODE of the first row found for the employee, trimmed and
        /// upper-cased, so " usd " becomes "USD". With no table or no rows it returns an empty
        /// string.
        /// </summary>
        public string GetDefaultCurrencyCode(Employee employee, AccessToken accesstoken)
        {
            string code = "";
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL pay1DAL = new PayPara1DAL();
            DataTable dt = new DataTable();
            bool bNewTransaction = false;
            try
            {

                if (zo == null)
                {
                    bNewTransaction = true;
                    OpenDB(dbToken);
                    zo.TransBegin();
                }
                dt = pay1DAL.GetDefaultCurrencyCodeByEmpNo(employee, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // A DBNull value gives an empty string through ToString, so a null column also
                    // yields "".
                    code = dt.Rows[0]["LOCAL_CURR_CODE"].ToString().Trim().ToUpper();
                }

                if (bNewTransaction)
                {

                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bNewTransaction)
                {
                    CloseDB();
                }
                pay1DAL = null;
            }

            return code;
        }
        /// <summary>
        /// Looks up employees by the account number held on the employee and copies what it finds
        /// onto the same employee object, which is then returned. Each row overwrites the fields
        /// again, so with several matches the last row wins. With none, the input comes back
        /// unchanged. Bank[0] must exist.
        /// </summary>
        public Employee CheckDuplicateAcc(Employee employee, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            EmployeeBankDAL empBankDAL = new EmployeeBankDAL();
            IDataReader rd = null;
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    OpenDB(dbToken);
                    zo.TransBegin();
                }

                rd = empBankDAL.GetEmpBankByAccountNo(employee, zo);

                while (rd.Read())
                {
                    if (rd["EMP_NO"] != DBNull.Value)
                    {
                        // The employee's own No, name and COMPANY_CODE are overwritten with the
                        // matching record's values, so a caller compares them with what it sent to
                        // detect another owner.
                        employee.No = (rd["EMP_NO"].ToString()).Trim();
                    }

                    if (rd["EMP_NAME"] != DBNull.Value)
                    {
                        employee.EmpName = (rd["EMP_NAME"].ToString()).Trim();
                    }
                    if (rd["BANK_AC_NO"] != DBNull.Value)
                    {
                        employee.Bank[0].Bank_Ac_No = (rd["BANK_AC_NO"].ToString()).Trim();
                    }


                    if (rd["HIRED_DATE"] != DBNull.Value)
                    {
                        // An empty or blank value and the fixed date text compared here both
                        // become default(DateTime). Any other value goes through
                        // Convert.ToDateTime and throws if it cannot be parsed. The comparison is
                        // made on the ToString output of the column.
                        employee.Hireddate = string.IsNullOrEmpty((rd["HIRED_DATE"].ToString()).Trim()) == true ? new DateTime() : rd["HIRED_DATE"].ToString()=="01/01/1900"?new DateTime(): Convert.ToDateTime(rd["HIRED_DATE"]);
                    }


                    if (rd["TERMINATION_DATE"] != DBNull.Value)
                    {
                        // Same conversion as the hire date: blank or the fixed date text becomes
                        // default(DateTime), and anything else is parsed.
                        employee.TerminationDate = string.IsNullOrEmpty((rd["TERMINATION_DATE"].ToString()).Trim()) == true ? new DateTime() : rd["TERMINATION_DATE"].ToString()=="01/01/1900"? new DateTime(): Convert.ToDateTime(rd["TERMINATION_DATE"]);
                    }
                    if (rd["COMPANY_CODE"] != DBNull.Value)
                    {
                        employee.COMPANY_CODE = (rd["COMPANY_CODE"].ToString()).Trim();
                    }
                }
                rd.Close();

                if (bNewTransaction)
                {

                    zo.TransCommit();
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rd != null && !rd.IsClosed) rd.Close();
                if (bNewTransaction)
                {
                    CloseDB();
                }
                empBankDAL = null;
            }
            return employee;
        }
        /// <summary>
        /// Validates and then inserts or updates only Bank[0] of the employee, writes an audit row,
        /// and syncs the employee record when that bank is the default. When approval is on, it
        /// runs the standard approval processing, all inside one transaction on zo.
        /// </summary>
        public void SaveEmpBank(Employee empobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankDAL = new BankDAL();
            EmployeeBankDAL empBnkDAL = new EmployeeBankDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            PayPara1DAL pd1DAL = new PayPara1DAL();
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();
                }
                string EMSApproval = accesstoken.EmsApproval;
                DataSet ds = new DataSet();
                SearchBy searchby = new SearchBy();
                List<SearchBy> lsearchby = new List<SearchBy>();
                DataTable dtDraft = new DataTable();
                bool isRejectedOld = false;
                int iTransID = 0;
                // Before any write, existing data for the approval flow is fetched for an existing
                // bank row, filtered by its transaction id. For a new row (TransactionID 0) ds
                // stays the empty DataSet created above.
                if (EMSApproval == "Y" && empobj.Bank[0].TransactionID > 0)
                {
                    searchby.ColumnName = "TRANSACTIONID";
                    searchby.ColumnValue = empobj.Bank[0].TransactionID.ToString();
                    searchby.TableName = "EMP_BNK";
                    lsearchby.Add(searchby);
                    ds = GetExistingDataByAuditSetting(empobj.No, "Bank", accesstoken.User.Role, lsearchby, ref dtDraft, ref isRejectedOld, zo);
                }
             
                // Rejects the save before any write when the bank id and branch pair has no match
                // in the bank table.
                if (bankDAL.BankIDAndBankBranchCountNoMultiCurrency(empobj.Bank[0], zo) <= 0)
                {
                    throw new Exception("Invalid Bank ID/ Bank Branch.");
                }

                // The duplicate check against the employee's existing rows runs only when bFlag is
                // true. Otherwise a repeated id and branch is not checked here.
                if (empobj.Bank[0].bFlag == true)
                {
                    if (empBnkDAL.LoadCountByIdAndBranchAndEmpNo(empobj.Bank[0], zo) > 0)
                    {
                        throw new Exception("Duplicate code.");
                    }
                }
                empobj.Bank[0].Country.Code = empobj.COUNTRY_NAME;
                // Only an exactly empty string is replaced; a null Curr_Code is left as is. The
                // nested lookup sees zo already set, so it runs in this transaction and does not
                // close it.
                if (empobj.Bank[0].Curr_Code == string.Empty)
                    empobj.Bank[0].Curr_Code = GetDefaultCurrencyCode(empobj, accesstoken);
                // TransactionID 0 marks a new bank row. Its Amount is forced to 0, and a Percent_
                // of exactly 100 makes it the default ("T").
                if (empobj.Bank[0].TransactionID == 0)
                {
                    empobj.Bank[0].Amount = 0;
                    if (empobj.Bank[0].Percent_ == 100)
                    {
                        empobj.Bank[0].Is_Default = "T";
                    }
                    if (empobj.ISMulti == "MULTI")
                    {
                        // The multi-bank insert returns no id here, so iTransID stays 0 and the
                        // post-insert approval refetch below is skipped.
                        empBnkDAL.InsertMultiBank(empobj.Bank[0], zo);
                    }
                    else
                    {
                        // For this customised company value, UpdatePercent runs on the existing
                        // rows first. The new row is then forced to 100 percent and default
                        // regardless of what was sent.
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            empBnkDAL.UpdatePercent(empobj.Bank[0], zo);
                            empobj.Bank[0].Amount = 0;
                            empobj.Bank[0].Percent_ = 100;
                            empobj.Bank[0].Is_Default = "T";
                        }
                        // The id returned by the insert is kept in iTransID for the approval step
                        // below.
                        iTransID = empBnkDAL.InsertEmpBank(empobj.Bank[0], zo);
                    }
                    InsertAuditEmpBank(empobj, accesstoken, dbToken);

                }
                else
                {
                    // For an existing row the audit is written before the update itself.
                    UpdateAuditEmpBank(empobj.Bank[0], accesstoken, dbToken);
                    if (empobj.ISMulti == "MULTI")
                    {
                        empBnkDAL.UpdateMultiBank(empobj.Bank[0], zo);

                    }
                    else
                    {
                        empBnkDAL.UpdateEmpBank(empobj.Bank[0], zo);
                    }
                }

                // When the saved row is the default, the employee record is updated with that
                // bank. Non-default saves leave the employee record alone.
                if (empobj.Bank[0].Is_Default == "T")
                {
                    empDAL.UpdateEmpBank(empobj, zo);
                }
                if (EMSApproval == "Y")
                {
                    // After a non-multi insert, approval data is fetched again with no filter. The
                    // new transaction id is added to lsearchby so that
                    // ProcessAuditForApprovalStandard can find the inserted row.
                    if (iTransID > 0)
                    {
                        dtDraft = new DataTable();
                        ds = GetExistingDataByAuditSetting(empobj.No, "Bank", accesstoken.User.Role, null, ref dtDraft, ref isRejectedOld, zo);
                        searchby.ColumnName = "TRANSACTIONID";
                        searchby.ColumnValue = iTransID.ToString();
                        searchby.TableName = "EMP_BNK";
                        lsearchby.Add(searchby);
                    }
                    ProcessAuditForApprovalStandard(ds, dtDraft, lsearchby, empobj.No, "Bank", false, accesstoken.User.UserID, isRejectedOld, accesstoken.IsEmsApprovalAdmin, zo);
                }
                if (bNewTransaction)
                {

                    zo.TransCommit();
                   
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bNewTransaction)
                {
                    CloseDB();
                }
                bankDAL = null;
                empBnkDAL = null;
                empDAL = null;
            }
        }
        /// <summary>
        /// Deletes Bank[0] of the employee and records the deletion through DeleteAuditEmpBank,
        /// both inside one transaction on zo.
        /// </summary>
        public void DeleteEmpBank(Employee empobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeBankDAL empBnkDAL = new EmployeeBankDAL();
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();

                }
                empBnkDAL.DeleteEmpBank(empobj.Bank[0], zo);
                DeleteAuditEmpBank(empobj, accesstoken, dbToken);

                if (bNewTransaction)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // When this call owns the transaction it rolls back before rethrowing, so a failed
                // audit also undoes the delete. Under a caller's transaction the rollback is left
                // to the caller.
                if (bNewTransaction)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                empBnkDAL = null;
                if (bNewTransaction)
                {
                    this.CloseDB();
                }
            }
          
        }
        /// <summary>
        /// Walks every bank in empobj.Bank and, per row, writes an audit, then deletes or updates
        /// it and syncs the employee record for a default row. When approval is on, approval is
        /// processed after each row. oBank refers to the same list as empobj.Bank, so index i
        /// addresses the same Bank in both.
        /// </summary>
        public void UpdateEmpBankGrid(Employee empobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeBankDAL empBnkDAL = new EmployeeBankDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            List<Bank> oBank = new List<Bank>();
            oBank = empobj.Bank;
            string EMSApproval = accesstoken.EmsApproval;
            DataSet ds = new DataSet();
            SearchBy searchby = new SearchBy();
            List<SearchBy> lsearchby = new List<SearchBy>();
            DataTable dtDraft = new DataTable();
            bool isRejectedOld = false;
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();

                }

                for (int i = 0; i < oBank.Count; i++)
                {
                    // The approval fetch depends on the first bank's TransactionID, while the
                    // filter value comes from row i. lsearchby grows with each row that takes this
                    // branch.
                    if (EMSApproval == "Y" && empobj.Bank[0].TransactionID > 0)
                    {
                        searchby.ColumnName = "TRANSACTIONID";
                        searchby.ColumnValue = empobj.Bank[i].TransactionID.ToString();
                        searchby.TableName = "EMP_BNK";
                        lsearchby.Add(searchby);
                        ds = GetExistingDataByAuditSetting(empobj.No, "Bank", accesstoken.User.Role, lsearchby, ref dtDraft, ref isRejectedOld, zo);
                    }
                    UpdateAuditEmpBankGrid(oBank[i], accesstoken, dbToken);
                    // Is_Delete exactly "1" removes the row; any other value sends it through the
                    // grid update.
                    if (oBank[i].Is_Delete == "1")
                    {
                        empBnkDAL.DeleteEmpBank(oBank[i], zo);
                    }
                    else
                    {
                        empBnkDAL.UpdateEmpBankGrid(empobj.Bank[i], zo);
                    }
                    // Each row marked "T" updates the employee record. If several rows are marked,
                    // the last one processed is written last.
                    if (oBank[i].Is_Default == "T")
                    {
                        empDAL.UpdateEmpBankByBank(empobj.Bank[i], zo);
                    }
                    if (EMSApproval == "Y")
                    {
                        // ProcessAuditForApprovalStandard receives the ds and dtDraft from the
                        // latest fetch in this loop.
                        ProcessAuditForApprovalStandard(ds, dtDraft, lsearchby, empobj.No, "Bank", false, accesstoken.User.UserID, isRejectedOld, accesstoken.IsEmsApprovalAdmin, zo);
                    }
                }
                if (bNewTransaction)
                {

                    zo.TransCommit();
                    
                }
            }
            catch (Exception ex)
            {
                
                throw ex;
            }
            finally
            {
                if (bNewTransaction)
                {
                    CloseDB();
                }
                empBnkDAL = null;
            }
        }
        /// <summary>
        /// Writes the employer bank code through UpdateEmployerBankCode first, then updates the
        /// employee record. When the token's country is MALAYSIA, only the bank code, resident
        /// status and employee number are passed. For any other country the whole setup object is
        /// passed.
        /// </summary>
        public void UpdateEmployerBankByEmpNo(EmployerBankSetup obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empDAL = new EmployeeDAL();
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();

                }
                UpdateEmployerBankCode(obj, accesstoken, dbToken);
                if (accesstoken.Country == "MALAYSIA")
                    empDAL.UpdateEmployerBankByEmpNo(obj.ER_BANK_CODE,obj.BankResidentStatus, obj.EMP_NO, zo);
                else
                    empDAL.UpdateEmployerBankByEmpNo(obj, zo);

                if (bNewTransaction)
                {

                    zo.TransCommit();
                    
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bNewTransaction)
                {
                    CloseDB();
                }
                empDAL = null;
            }
        }
        /// <summary>
        /// Wraps the single table from EmployeeDAL, queried with the token's country, in a new
        /// DataSet, so the result always holds exactly one table.
        /// </summary>
        public DataSet GetEmployerBankCodeByEmpNo(EmployerBankSetup obj,AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empDAL = new EmployeeDAL();
            DataSet ds = new DataSet();
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    this.OpenDB(dbToken);
                    zo.TransBegin();

                }

                ds.Tables.Add(empDAL.GetEmployerBankCodeByEmpNo(obj, accesstoken.Country, zo));

                if (bNewTransaction)
                {

                    zo.TransCommit();
                   
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

                if (bNewTransaction)
                {
                    this.CloseDB();
                }
                empDAL = null;
            }

            return ds;
        }
        /// <summary>
        /// Writes one audit row for Bank[0] of the employee. operation defaults to "INSERT".
        /// IsEncrypt on zo is set from the token whether zo was opened here or by a caller.
        /// </summary>
        public void InsertAuditEmpBank(Employee obj, AccessToken accesstoken, DbUtil.DbToken dbToken, string operation = "INSERT")
        {
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();

                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                ePayroll.BO.Audit o = new ePayroll.BO.Audit();
                int id = 0;
                // For this customised company value, and only on INSERT, a main header with status
                // 'P' is created first. The id it returns through ref becomes the audit row's
                // TransID. In every other case TransID is not set here.
                if (accesstoken.Customize_Company == "LORREVEX" && operation == "INSERT")
                {
                    AuditMainHeader mainheader = new AuditMainHeader();
                    mainheader.EMP_NO = obj.No;
                    mainheader.STATUS = 'P';
                    mainheader.REMARKS = "Create New Bank";
                    auditDAL.UpdateAndReturnID(mainheader, ref id, zo);
                    o.TransID = id;
                }
                
                o.NewValue = obj.Bank[0].Bank_ID;
                o.Operation = operation;
                // For DELETE the bank id moves from NewValue to OldValue and NewValue becomes
                // empty, so the row shows the value removed.
                if (operation == "DELETE") { o.OldValue = o.NewValue; o.NewValue = string.Empty; }
                o.Description = "Bank";
                o.TranStamp = DateTime.Now;
                o.User.UserID = accesstoken.User.UserID;
                o.Empno = obj.No;
                o.Period.Value = obj.Period.Value;
                o.Cycle.Code = obj.Cycle.Code;
                o.TableName = "EMP_BNK";
                o.FieldName = "Bank_ID";
                // A non-empty account number is appended to the field name, so a Bank_ID audit on
                // account 12345 is logged under "Bank_ID [12345]".
                if (obj.Bank[0].Bank_Ac_No != string.Empty)
                    o.FieldName = o.FieldName + " [" + obj.Bank[0].Bank_Ac_No + "]";
                auditDAL.InsertWithEmpNo(o, zo, false);

                if (bNewTransaction)
                {

                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                // Only an owned transaction is rolled back before rethrowing; under a caller's
                // transaction the rollback is left to the caller.
                if (bNewTransaction)
                {
                    zo.TransRollback();
                }

                throw ex;
            }
            finally
            {
                if (bNewTransaction)
                {
                    this.CloseDB();
                }
            }
        }
    }
}
