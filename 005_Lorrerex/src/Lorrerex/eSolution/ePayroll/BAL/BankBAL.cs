using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Reflection;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Implements IBankBAL over BaseBAL. The inherited zo field is the only state the methods
    /// share. Whichever method finds zo null opens the connection, records that in its local
    /// isConnNull, and is the only one that closes it. As a result, nested calls on the same
    /// instance never close the outer connection, for example an insert followed by its audit, or
    /// an update whose audit reloads the old row.
    /// </summary>
    public class BankBAL : BaseBAL, EpayrollServiceLibrary.IBankBAL
    {
        /// <summary>
        /// Refusal message that SaveEmployerBank, DeleteEmployerBank and DeleteCompanyEmployerBank
        /// set and return when a check fails. Those methods also return it, as it then stands, when
        /// they succeed; on a fresh instance it is String.Empty.
        /// </summary>
        protected string ERR_MSG = String.Empty;

        #region Constructor

        /// <summary>
        /// Leaves connection setup to BaseBAL's parameterless constructor. Whenever zo is null at
        /// call time, each method below opens its own connection from the access token.
        /// </summary>
        public BankBAL()
            : base()
        {
        }

        /// <summary>
        /// Hands an existing DbConnect to BaseBAL. If that leaves zo set, every method reuses it
        /// and none of them commits or closes it, so the caller owns both its transaction and its
        /// closing.
        /// </summary>
        public BankBAL(DbConnect dbconnect) :
            base(dbconnect)
        {
        }

        #endregion

        #region Interface Method Implementation

        /// <summary>
        /// Writes a new bank master row and then its audit rows. Which DAL insert runs is decided
        /// per call: the customized insert runs when the token's Customize_Company equals the value
        /// tested below or when bank.Employee.AutoGenerateBranchCode is "1"; otherwise the plain
        /// Insert runs.
        /// </summary>
        public void Insert(Bank bank, AccessToken accesstoken)
        {
            // The token is converted up front even when a caller's connection is reused; only
            // OpenConnection below consumes it.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            Boolean isConnNull = false;

            try
            {

                // Connection ownership: only when zo is null does this call open a connection, and
                // isConnNull marks this call as the owner that must close it in finally. The same
                // pattern repeats in every method below.
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                // LoadbyAutoID and UpdateAudit use the same condition: LoadbyAutoID reads
                // CHK_AC_NO_LEN and CHKACC_NO under it, and UpdateAudit audits AccountNoLengh and
                // CheckAccountNo under it. Change all three together.
                if (accesstoken.Customize_Company == "LORREVEX" || bank.Employee.AutoGenerateBranchCode == "1") //--2017-09-25
                {
                    bankdal.InsertLORREVEX(bank, zo);
                }
                else
                {
                    bankdal.Insert(bank, zo);
                }

                // Runs after the insert on the same zo, so InsertAudit sees a non-null connection
                // and neither begins nor commits a transaction of its own. If the insert throws,
                // no audit rows are written.
                InsertAudit(bank, accesstoken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // An owned connection is closed and zo reset to null, so the next call on this
                // instance opens a fresh one; a reused connection is left open for its owner.
                bankdal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Fills an existing Bank, identified by its AutoID, from the bank master row returned by
        /// the DAL; the caller's object is updated in place. It throws "Bank Not Found" when no row
        /// comes back, and that exception also surfaces from UpdateAudit when UpdateAudit reloads
        /// the stored record.
        /// </summary>
        public void LoadbyAutoID(ref Bank bank, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                DataTable dt = bankdal.LoadByAutoID(bank, zo);

                // Only the first row is used; any further rows are ignored. Each column goes
                // through ToString().Trim(), so a DBNull column becomes an empty string rather
                // than null.
                if (dt.Rows.Count > 0)
                {
                    bank.ID = dt.Rows[0]["BANK_ID"].ToString().Trim();
                    bank.BankName = dt.Rows[0]["BANKNAME"].ToString().Trim();
                    bank.Bank_Branch = dt.Rows[0]["BANK_BRANCH"].ToString().Trim();
                    bank.Officer = dt.Rows[0]["BK_OFFICER"].ToString().Trim();
                    bank.Address.PhoneNumber = dt.Rows[0]["PHONENUMBER"].ToString().Trim();
                    bank.Address.OfficeFax = dt.Rows[0]["FAXNUMBER"].ToString().Trim();
                    bank.Address.Country.Name = dt.Rows[0]["COUNTRY"].ToString().Trim();
                    bank.Address.Address1 = dt.Rows[0]["ADDRESS1"].ToString().Trim();
                    bank.Address.Address2 = dt.Rows[0]["ADDRESS2"].ToString().Trim();
                    bank.Address.Address3 = dt.Rows[0]["ADDRESS3"].ToString().Trim();
                    bank.Address4 = dt.Rows[0]["ADDRESS4"].ToString().Trim();
                    bank.Address.Postal = dt.Rows[0]["POSTALCODE"].ToString().Trim();
                    // IBG_BANKCODE is copied only when bank.Country.Name equals "MALAYSIA"; for
                    // any other name the property keeps the value it already had.
                    if (bank.Country.Name == "MALAYSIA") bank.IBG_BANKCODE = dt.Rows[0]["IBG_BANKCODE"].ToString().Trim(); //--20230522
                                                                                                                            //--2017-09-25
                    if (accesstoken.Customize_Company == "LORREVEX" || bank.Employee.AutoGenerateBranchCode == "1")
                    {
                        // An empty CHK_AC_NO_LEN gives AccountNoLengh 0 (DBNull also prints as
                        // empty), while a value such as 10 is converted to the int 10. A
                        // non-numeric text makes Convert.ToInt32 throw.
                        bank.AccountNoLengh = dt.Rows[0]["CHK_AC_NO_LEN"].ToString() != String.Empty ? Convert.ToInt32(dt.Rows[0]["CHK_AC_NO_LEN"]) : 0;
                        bank.CheckAccountNo = dt.Rows[0]["CHKACC_NO"].ToString().Trim();
                    }

                }
                else
                {
                    // Thrown inside try, so finally still runs and an owned connection is closed
                    // before the exception reaches the caller.
                    throw new Exception("Bank Not Found");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Wraps the single table the DAL builds for the given list of banks. The DataSet is
        /// created before try, so a successful call returns exactly one table.
        /// </summary>
        public DataSet LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(List<Bank> banks, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(bankdal.LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(banks, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Deletes the bank row and then writes one DELETE audit row on the same connection. This
        /// method begins no transaction, so any grouping of the two writes comes from a transaction
        /// the caller's zo already holds.
        /// </summary>
        public void DeleteBankByAutoID(Bank bank, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                bankdal.Delete(bank, zo);
                DeleteAudit(bank, accesstoken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Updates a bank master row, choosing between the customized and the plain DAL update on
        /// the same condition that Insert uses.
        /// </summary>
        public void Update(Bank bank, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                // Audit comes first because UpdateAudit reloads the stored row by AutoID and
                // compares it with the incoming bank. If it ran after the DAL update, it would
                // compare the new values with themselves and log nothing.
                UpdateAudit(bank, accesstoken);

                if (accesstoken.Customize_Company == "LORREVEX" || bank.Employee.AutoGenerateBranchCode == "1") //--2017-09-25
                {
                    bankdal.UpdateLORREVEX(bank, zo);
                }
                else
                {
                    bankdal.Update(bank, zo);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Returns true when the DAL's count of rows matching the bank's ID and branch is above
        /// zero; a count of 0 or less gives false.
        /// </summary>
        public Boolean BankIDAndBankBranchExists(Bank bank, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            Boolean isConnNull = false;
            Boolean isFound = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                if (bankdal.BankIDAndBankBranchCount(bank, zo) > 0) //--2015-07-21
                {
                    isFound = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return isFound;
        }

        //--2019-10-23
        public Boolean BankIDAndBankBranchExistsNoMultiCurrency(Bank bank, AccessToken accesstoken)
        {
            // Same shape as BankIDAndBankBranchExists, but the count comes from
            // BankIDAndBankBranchCountNoMultiCurrency.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            Boolean isConnNull = false;
            Boolean isFound = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                if (bankdal.BankIDAndBankBranchCountNoMultiCurrency(bank, zo) > 0) //--2015-07-21
                {
                    isFound = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return isFound;
        }

        /// <summary>
        /// Wraps the DAL's per-country bank table in a new DataSet.
        /// </summary>
        public DataSet LoadByCountry(Country country, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(bankdal.LoadByCountry(country, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Wraps the DAL's table of unique bank IDs and names. It takes no filter besides the
        /// connection opened from the token.
        /// </summary>
        public DataSet LoadUniqueBankIDandName(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(bankdal.LoadUniqueBankIDandBankName(zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Paged search. The search type decides which field of a throwaway Bank receives
        /// SearchParam and which DAL query runs: "BID" sets ID, "BRID" sets Bank_Branch, "BNAME"
        /// sets BankName, and the country always goes into Address.Country. For example, SearchType
        /// "BRID" with SearchParam "001" runs the branch query for branch "001" within the given
        /// row range.
        /// </summary>
        public DataSet LoadByCountryandSearchandRowRange(Country country, Search search, RowRange rowrange, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            DataSet ds = new DataSet();
            Bank bank = new Bank();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                bank.Address.Country = country;

                DataTable dt;

                if (search.SearchType == "BID")
                {
                    bank.ID = search.SearchParam;
                    dt = bankdal.LoadByBankIDandCountryNameandRowRange(bank, rowrange, zo);
                }
                else if (search.SearchType == "BRID")
                {
                    bank.Bank_Branch = search.SearchParam;
                    dt = bankdal.LoadByBankBranchandCountryNameandRowRange(bank, rowrange, zo);
                }
                else if (search.SearchType == "BNAME")
                {
                    bank.BankName = search.SearchParam;
                    dt = bankdal.LoadByBankNameandCountryNameandRowRange(bank, rowrange, zo);
                }
                else
                {
                    // An unknown search type throws here, while SearchCount returns 0 for the same
                    // input.
                    throw new Exception("Search By Not Found");
                }

                ds.Tables.Add(dt);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Row count that pairs with LoadByCountryandSearchandRowRange and uses the same three
        /// search codes. Any other SearchType runs no query and leaves Count at 0.
        /// </summary>
        public int SearchCount(Search search, Country country, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            int Count = 0;
            Bank bank = new Bank();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                bank.Address.Country = country;

                if (search.SearchType == "BID")
                {
                    bank.ID = search.SearchParam;
                    Count = bankdal.GetRowCountByBankID(bank, zo);
                }
                else if (search.SearchType == "BRID")
                {
                    bank.Bank_Branch = search.SearchParam;
                    Count = bankdal.GetRowCountByBankBranch(bank, zo);
                }
                else if (search.SearchType == "BNAME")
                {
                    bank.BankName = search.SearchParam;
                    Count = bankdal.GetRowCountByBankName(bank, zo);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
            return Count;
        }

        /// <summary>
        /// Checks employee bank records rather than the bank master: returns true when
        /// EmployeeBankDAL counts at least one row with the bank's ID and branch.
        /// </summary>
        public Boolean BankIDAndBankBranchExistsInEmpBank(Bank bank, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeBankDAL empbankdal = new EmployeeBankDAL();
            Boolean isConnNull = false;
            Boolean isFound = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                if (empbankdal.LoadRowCountByBankIDAndBankBranch(bank, zo) > 0) isFound = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return isFound;
        }

        #endregion

        #region Other Method Implementation
        /// <summary>
        /// Stages payout rows for one bank selector, period and cycle. It first calls Clear on
        /// EmpBkdsDAL and AllListDAL. A first switch on bank.Bank_ID then loads Monetary rows from
        /// BankTrxDAL, and a second switch decides where they go. "CASH" rows, with their note and
        /// coin breakdown, and "TT", "CHEQ" and "BANK" rows, without it, are bulk-copied into
        /// EMP_BKDS. "ALL_R", "ALL" and "hold" rows are written one employee at a time through
        /// AllListDAL. Any other Bank_ID is loaded by the default branch but matches no case in the
        /// second switch, so nothing is staged.
        /// </summary>
        public void PrepareBankCashCheque(Bank bank, Cycle cycle, Period period, Query query, Company company, ReportUtility reportUtility, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean isConnNull = false;
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            BankTrxDAL banktrxdal = new BankTrxDAL();
            AllListDAL alllistdal = new AllListDAL();

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    // IsEncrypt is copied from the token on both paths: before OpenConnection on a
                    // new connection, and onto a reused one. Either way zo carries the token's
                    // setting for the calls below.
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                }
                else
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // Both Clear calls run first on every call, before anything is loaded or written,
                // including for selectors the second switch ignores.
                empbkdsdal.Clear(zo);
                alllistdal.Clear(zo);

                List<Monetary> list;

                switch (bank.Bank_ID)
                {
                    // "ALL_R" and "ALL" make the same call; the selector itself is passed to
                    // LoadAllbyPeriodandCycles together with the token's Customize_Company.
                    case "ALL_R":
                        list = new List<Monetary>();
                        list.AddRange(banktrxdal.LoadAllbyPeriodandCycles(query, cycle, period, company, reportUtility, bank.Bank_ID, zo, accesstoken.Customize_Company));//--2015-09-29
                        break;

                    case "ALL":
                        list = new List<Monetary>();
                        list.AddRange(banktrxdal.LoadAllbyPeriodandCycles(query, cycle, period, company, reportUtility, bank.Bank_ID, zo, accesstoken.Customize_Company));//--2015-09-29
                        break;

                    // This sets IncludeHold on the caller's ReportUtility object before loading,
                    // and the flag is still set on that object after this method returns.
                    case "hold":
                        list = new List<Monetary>();
                        reportUtility.IncludeHold = true;
                        list.AddRange(banktrxdal.LoadAllbyPeriodandCycles(query, cycle, period, company, reportUtility, bank.Bank_ID, zo, accesstoken.Customize_Company));//--2015-09-29
                        break;

                    case "TT":
                        list = banktrxdal.LoadbyTTbyPeriodandCycles(bank, query, cycle, period, company, reportUtility, zo);//--2015-09-29
                        break;

                    // For "BANK", a ReportUtility.ClaimGiro of "1" switches to LoadBankClaimGiro;
                    // any other value, including null, takes
                    // LoadBankExcludeCashChequeandTTbyPeriodandCycles.
                    case "BANK":

                        if (reportUtility.ClaimGiro == "1")
                        {
                            list = banktrxdal.LoadBankClaimGiro(query, cycle, period, company, reportUtility, zo);
                        }
                        else
                        {
                            list = banktrxdal.LoadBankExcludeCashChequeandTTbyPeriodandCycles(query, cycle, period, company, reportUtility, zo);//--2015-09-29
                        }
                        break;

                    // The default branch covers every other selector, including "CASH" and "CHEQ".
                    // It applies the same ClaimGiro switch, and both of its loads receive the bank
                    // object itself.
                    default:

                        if (reportUtility.ClaimGiro == "1")
                        {
                            list = banktrxdal.LoadCashClaimGiro(bank, query, cycle, period, company, reportUtility, zo);
                        }
                        else
                        {
                            list = banktrxdal.LoadbyCashChequebyPeriodandCycles(bank, query, cycle, period, company, reportUtility, zo);//--2015-09-29
                        }

                        break;
                }

                // A second dispatch on the same Bank_ID; this one decides how the loaded list is
                // staged, not which rows are loaded.
                switch (bank.Bank_ID)
                {
                    // Cash rows go into the "CASH"-shaped table from dtGetTableBank, whose MNY...
                    // columns take the note and coin counts from each Monetary entry. The bulk
                    // copy maps columns by name, so every column of this table must exist in
                    // EMP_BKDS.
                    case "CASH":

                        // Process Record by cash

                        DataTable empbkds = empbkdsdal.dtGetTableBank(zo, "CASH");

                        // Zero amounts are skipped: a row is kept when |Amount| exceeds
                        // double.Epsilon, so 0.0 is dropped while 0.01 and -5 are both kept.
                        foreach (var dr in list.Where(t => Math.Abs(t.Bank.Amount - 0) > double.Epsilon))
                        {
                            DataRow dr2 = empbkds.NewRow();
                            dr2["EMPCODE"] = dr.Bank.Employee.No;
                            dr2["BANK_ID"] = dr.Bank.Bank_ID;
                            dr2["BANK_BRANCH"] = dr.Bank.Bank_Branch;
                            dr2["BANK_AC_NO"] = dr.Bank.Bank_Ac_No;
                            dr2["PERCENT"] = dr.Bank.Percent_;
                            dr2["Amount"] = dr.Bank.Amount;
                            dr2["MNY100"] = dr.Hundred;
                            dr2["MNY50"] = dr.Fifty;
                            dr2["MNY10"] = dr.Ten;
                            dr2["MNY5"] = dr.Five;
                            dr2["MNY2"] = dr.Two;
                            dr2["MNY1"] = dr.One;
                            dr2["MNY50C"] = dr.FiftyCent;
                            dr2["MNY20C"] = dr.TwentyCent;
                            dr2["MNY10C"] = dr.TenCent;
                            dr2["MNY5C"] = dr.FiveCent;
                            dr2["MNY1C"] = dr.OneCent;
                            empbkds.Rows.Add(dr2);
                        }
                        // The bulk copy runs only when at least one row survived the filter, so a
                        // selection whose amounts are all zero writes nothing to EMP_BKDS.
                        if (empbkds != null && empbkds.Rows.Count > 0)
                        {
                            // SqlBulkCopy is bound to zo's underlying SqlConnection and current
                            // SqlTransaction, so the rows join any transaction zo holds, and zo
                            // must wrap a SQL Server connection for these casts to succeed.
                            // CheckConstraints and FireTriggers make the server apply EMP_BKDS's
                            // constraints and triggers, which a bulk insert otherwise skips.
                            SqlBulkCopy bulkcopy = new SqlBulkCopy((SqlConnection)zo.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)zo.dbTrans);
                            bulkcopy.DestinationTableName = "EMP_BKDS";
                            // Each column is mapped to the destination column of the same name, so
                            // the column order need not match EMP_BKDS.
                            foreach (object obj in empbkds.Columns)
                                bulkcopy.ColumnMappings.Add(obj.ToString(), obj.ToString());
                            bulkcopy.WriteToServer(empbkds);
                            bulkcopy.Close();
                        }
                        empbkds = null;

                        break;

                    // "TT", "CHEQ" and "BANK" share one path: rows go into the "BANK"-shaped
                    // table, which has no denomination columns.
                    case "TT":
                    case "CHEQ":
                    case "BANK":

                        // Process Record by Bank

                        DataTable empbk = empbkdsdal.dtGetTableBank(zo, "BANK");

                        foreach (var dr in list.Where(t => Math.Abs(t.Bank.Amount - 0) > double.Epsilon))
                        {
                            // For the "CHEQ" selector only, a negative amount is relabelled by
                            // setting Bank_ID to "OTHER" on the Monetary object itself before it
                            // is copied. A -120.00 cheque row is therefore staged under BANK_ID
                            // "OTHER", while a 120.00 row keeps its own bank ID.
                            if (bank.Bank_ID == "CHEQ" && dr.Bank.Amount < 0) dr.Bank.Bank_ID = "OTHER";
                            DataRow drbk = empbk.NewRow();
                            drbk["EMPCODE"] = dr.Bank.Employee.No;
                            drbk["BANK_ID"] = dr.Bank.Bank_ID;
                            drbk["BANK_BRANCH"] = dr.Bank.Bank_Branch;
                            drbk["BANK_AC_NO"] = dr.Bank.Bank_Ac_No;
                            drbk["PERCENT"] = dr.Bank.Percent_;
                            drbk["Amount"] = dr.Bank.Amount;
                            empbk.Rows.Add(drbk);
                        }
                        if (empbk != null && empbk.Rows.Count > 0)
                        {
                            SqlBulkCopy bulkcopy = new SqlBulkCopy((SqlConnection)zo.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)zo.dbTrans);
                            bulkcopy.DestinationTableName = "EMP_BKDS";
                            foreach (object obj in empbk.Columns)
                                bulkcopy.ColumnMappings.Add(obj.ToString(), obj.ToString());
                            bulkcopy.WriteToServer(empbk);
                            bulkcopy.Close();
                        }
                        empbk = null;//-2017-12-15

                        break;

                    // The ALL family writes through AllListDAL instead of a bulk copy. No
                    // zero-amount filter is applied here, and consecutive entries for the same
                    // employee are merged.
                    case "ALL_R":
                    case "ALL":
                    case "hold":

                        // Process Record by All

                        for (Int32 i = 0; i < list.Count; i++)
                        {
                            // An entry updates the previous row when its employee number matches,
                            // by ordinal comparison, the entry just before it; otherwise it
                            // inserts a new row stamped with the token's user. The first entry
                            // always inserts. For employees E1, E1, E2, E1 the result is insert,
                            // update, insert, insert, so only adjacent duplicates merge and the
                            // list's order decides the outcome.
                            Boolean IsUpdate = false;

                            if (i > 0)
                                IsUpdate = String.CompareOrdinal(list[i].Bank.Employee.No, list[i - 1].Bank.Employee.No) == 0;

                            if (!IsUpdate)
                            {
                                list[i].User = accesstoken.User;
                                alllistdal.Insert(list[i], zo, reportUtility.Country);
                            }
                            else
                            {
                                alllistdal.Update(list[i], zo);
                            }
                        }

                        break;



                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Returns OutDiskHeaderDAL's table for bank giro output. This is a plain read with no
        /// Clear afterwards.
        /// </summary>
        public DataSet LoadBankGiroList(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            OutDiskHeaderDAL outdiskheaderdal = new OutDiskHeaderDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(outdiskheaderdal.Load(zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Reads the cash rows that PrepareBankCashCheque staged, then calls Clear on the same DAL
        /// inside the same try. If the read throws, Clear is not reached.
        /// </summary>
        public DataSet LoadAllCash(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllCash(zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Excel form of LoadAllCash: the DAL receives the parameter dictionary, and the result is
        /// still a single table followed by Clear.
        /// </summary>
        public DataSet LoadAllCashExcel(Dictionary<string, object> param, AccessToken accesstoken) //--2017-05-28
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllCashExcel(param, zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Cheque counterpart of LoadAllCash, with the same read-then-Clear order.
        /// </summary>
        public DataSet LoadAllCheque(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllCheque(zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Cheque listing for Excel. The detail table is named CHEQTABLE, and when it has rows a
        /// second table, CHEQGROUPTABLE, holds one row per BANK_ID with totals. Clear runs whether
        /// or not there were rows.
        /// </summary>
        public DataSet LoadAllChequeExcel(Dictionary<string, object> param, AccessToken accesstoken) //--2017-05-28
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllCheque(param, zo));
                // The DataSet is new, so the DAL's table is the only one and index 0 refers to it.
                ds.Tables[0].TableName = "CHEQTABLE";

                // Grouping is skipped for an empty detail table because CopyToDataTable throws
                // InvalidOperationException on an empty sequence.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dtcheq = new DataTable();
                    // Grouping works on a copy because SetField below overwrites columns on the
                    // first row of each group; on the original table, CHEQTABLE's detail rows
                    // would change.
                    dtcheq = ds.Tables[0].Copy();
                    // The three added columns exist only in the copy. They start as DBNull and are
                    // filled only on each group's representative row.
                    dtcheq.Columns.Add("EMPCOUNT", typeof(Int32));
                    dtcheq.Columns.Add("ITEMCOUNT", typeof(decimal));
                    dtcheq.Columns.Add("SUMAMOUNT", typeof(decimal));

                    DataTable newdt = new DataTable();
                    DataTable newdt1 = new DataTable();

                    // For each BANK_ID, the group's first row is kept with all its detail columns.
                    // SUMAMOUNT is set to the decimal sum of AMOUNT, and ITEMCOUNT and EMPCOUNT
                    // are both set to the group's row count. Example: rows (A, 100.00), (A,
                    // 50.50), (B, 20) give A with SUMAMOUNT 150.50 and counts 2, and B with
                    // SUMAMOUNT 20 and counts 1. A blank or non-numeric AMOUNT makes decimal.Parse
                    // throw.
                    newdt = dtcheq.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID") }).Select(g =>
                    {
                        var row = g.First();
                        row.SetField("SUMAMOUNT", g.Sum(r => decimal.Parse(r["AMOUNT"].ToString().Trim())));
                        row.SetField("ITEMCOUNT", g.Count());
                        row.SetField("EMPCOUNT", g.Count());
                        return row;
                    }).CopyToDataTable();

                    newdt.TableName = "CHEQGROUPTABLE";
                    ds.Tables.Add(newdt);




                }

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// TT counterpart of LoadAllCash, with the same read-then-Clear order.
        /// </summary>
        public DataSet LoadAllTt(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllTt(zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// TT listing for Excel. The detail table is BANKTABLE, and when it has rows a
        /// BANKGROUPTABLE with one row per BANK_ID is added. Unlike the cheque variant, no columns
        /// are added: each group row's own AMOUNT and RowNo are overwritten.
        /// </summary>
        public DataSet LoadAllTtExcel(Dictionary<string, object> param, AccessToken accesstoken) //--2017-05-28
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllTt(param, zo));
                ds.Tables[0].TableName = "BANKTABLE";

                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = new DataTable();
                    // Working on a copy keeps BANKTABLE's AMOUNT and RowNo values intact while the
                    // group rows are overwritten.
                    dt = ds.Tables[0].Copy();

                    DataTable newdt = new DataTable();

                    // Each BANK_ID group keeps its first row, with AMOUNT replaced by the group
                    // total and RowNo by the group size. Rows (A, 10) and (A, 15) give a single A
                    // row showing AMOUNT 25 and RowNo 2.
                    newdt = dt.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID") }).Select(g =>
                    {
                        var row = g.First();
                        row.SetField("AMOUNT", g.Sum(r => decimal.Parse(r["AMOUNT"].ToString().Trim())));
                        row.SetField("RowNo", g.Count());
                        return row;
                    }).CopyToDataTable();

                    newdt.TableName = "BANKGROUPTABLE";
                    ds.Tables.Add(newdt);

                }

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        public DataSet LoadAllBankExport(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                // The token's Country is passed to LoadAllBank alongside the connection.
                string Country = accesstoken.Country;
                ds.Tables.Add(empbkdsdal.LoadAllBank(zo, Country));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Bank export for Excel builds three tables. BANKTABLE holds the details; EMPGROUPTABLE
        /// has one row per BANK_ID and BANK_BRANCH, sorted by both; BANKGROUPTABLE has one row per
        /// BANK_ID, sorted by it. The two summaries are added only when there are details.
        /// </summary>
        public DataSet LoadAllBankExportExcel(Dictionary<string, object> param, AccessToken accesstoken) //--2017-05-28
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                string Country = accesstoken.Country;
                ds.Tables.Add(empbkdsdal.LoadAllBank(param, zo, Country));
                ds.Tables[0].TableName = "BANKTABLE";

                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = new DataTable();
                    dt = ds.Tables[0].Copy();
                    dt.Columns.Add("EMPCOUNT", typeof(Int32));
                    dt.Columns.Add("SUMAMOUNT", typeof(decimal));

                    // Branch level: each group gets SUMAMOUNT as the sum of AMOUNT and EMPCOUNT as
                    // its row count. Example: A/01 with 100 and 200, and A/02 with 50, give A/01
                    // with SUMAMOUNT 300 and EMPCOUNT 2, and A/02 with 50 and 1.
                    dt = dt.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID"), BANK_BRANCH = r.Field<string>("BANK_BRANCH") }).Select(g =>
                    {
                        // g.Last() decides which detail row supplies the columns that are not
                        // summed. The beneficiary-info variant uses g.First() at this level
                        // instead.
                        var row = g.Last();
                        row.SetField("SUMAMOUNT", g.Sum(r => decimal.Parse(r["AMOUNT"].ToString().Trim())));
                        row.SetField("EMPCOUNT", g.Count());
                        return row;
                    }).OrderBy(x => x["BANK_ID"]).ThenBy(x => x["BANK_BRANCH"]).CopyToDataTable();

                    dt.TableName = "EMPGROUPTABLE";
                    ds.Tables.Add(dt);

                    DataTable dtbank = new DataTable();
                    // The bank level groups a copy of the branch summary, so EMPGROUPTABLE keeps
                    // its values while each bank's last row is overwritten only in the copy.
                    dtbank = dt.Copy();
                    // Bank level sums the branch totals rather than the details. Continuing the
                    // example, A gets SUMAMOUNT 350 and EMPCOUNT 3.
                    dtbank = dtbank.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID") }).Select(g =>
                    {
                        var row = g.Last();
                        row.SetField("SUMAMOUNT", g.Sum(r => decimal.Parse(r["SUMAMOUNT"].ToString().Trim())));
                        row.SetField("EMPCOUNT", g.Sum(r => decimal.Parse(r["EMPCOUNT"].ToString().Trim())));
                        return row;
                    }).OrderBy(x => x["BANK_ID"]).CopyToDataTable();
                    dtbank.TableName = "BANKGROUPTABLE";
                    ds.Tables.Add(dtbank);

                }

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        #region Beneficiary Info

        /// <summary>
        /// The beneficiary-info reads below follow the same read-then-Clear shape as the plain
        /// cash, cheque, TT and bank reads, but use the DAL's beneficiary queries.
        /// </summary>
        public DataSet LoadAllCashWithBeneficiaryInfo(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllCashWithBeneficiaryInfo(zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        public DataSet LoadAllCashWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllCashWithBeneficiaryInfo(param, zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        public DataSet LoadAllChequeWithBeneficiaryInfo(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllChequeWithBeneficiaryInfo(zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Same grouping as LoadAllChequeExcel, applied to beneficiary-info rows: CHEQTABLE plus,
        /// when it is non-empty, CHEQGROUPTABLE with SUMAMOUNT, ITEMCOUNT and EMPCOUNT per BANK_ID.
        /// </summary>
        public DataSet LoadAllChequeWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllChequeWithBeneficiaryInfo(param, zo));
                ds.Tables[0].TableName = "CHEQTABLE";

                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dtcheq = new DataTable();
                    dtcheq = ds.Tables[0].Copy();
                    dtcheq.Columns.Add("EMPCOUNT", typeof(Int32));
                    dtcheq.Columns.Add("ITEMCOUNT", typeof(decimal));
                    dtcheq.Columns.Add("SUMAMOUNT", typeof(decimal));

                    DataTable newdt = new DataTable();
                    DataTable newdt1 = new DataTable();

                    newdt = dtcheq.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID") }).Select(g =>
                    {
                        var row = g.First();
                        row.SetField("SUMAMOUNT", g.Sum(r => decimal.Parse(r["AMOUNT"].ToString().Trim())));
                        row.SetField("ITEMCOUNT", g.Count());
                        row.SetField("EMPCOUNT", g.Count());
                        return row;
                    }).CopyToDataTable();

                    newdt.TableName = "CHEQGROUPTABLE";
                    ds.Tables.Add(newdt);

                }

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        public DataSet LoadAllTtWithBeneficiaryInfo(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllTtWithBeneficiaryInfo(zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Same as LoadAllTtExcel, applied to beneficiary-info rows: BANKTABLE plus BANKGROUPTABLE,
        /// with each group row's AMOUNT and RowNo overwritten by the group total and size.
        /// </summary>
        public DataSet LoadAllTtWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllTtWithBeneficiaryInfo(param, zo));
                ds.Tables[0].TableName = "BANKTABLE";

                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = new DataTable();
                    dt = ds.Tables[0].Copy();

                    DataTable newdt = new DataTable();

                    newdt = dt.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID") }).Select(g =>
                    {
                        var row = g.First();
                        row.SetField("AMOUNT", g.Sum(r => decimal.Parse(r["AMOUNT"].ToString().Trim())));
                        row.SetField("RowNo", g.Count());
                        return row;
                    }).CopyToDataTable();

                    newdt.TableName = "BANKGROUPTABLE";
                    ds.Tables.Add(newdt);

                }

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        public DataSet LoadAllBankExportWithBeneficiaryInfo(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(empbkdsdal.LoadAllBankWithBeneficiaryInfo(zo));

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Same two-level grouping as LoadAllBankExportExcel, except that no Country is passed to
        /// the DAL.
        /// </summary>
        public DataSet LoadAllBankExportWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                ds.Tables.Add(empbkdsdal.LoadAllBankWithBeneficiaryInfo(param, zo));
                ds.Tables[0].TableName = "BANKTABLE";

                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = new DataTable();
                    dt = ds.Tables[0].Copy();
                    dt.Columns.Add("EMPCOUNT", typeof(Int32));
                    dt.Columns.Add("SUMAMOUNT", typeof(decimal));

                    dt = dt.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID"), BANK_BRANCH = r.Field<string>("BANK_BRANCH") }).Select(g =>
                    {
                        // Branch-level rows here take each group's first detail row, where
                        // LoadAllBankExportExcel takes the last. The summed columns are the same
                        // either way.
                        var row = g.First();
                        row.SetField("SUMAMOUNT", g.Sum(r => decimal.Parse(r["AMOUNT"].ToString().Trim())));
                        row.SetField("EMPCOUNT", g.Count());
                        return row;
                    }).OrderBy(x => x["BANK_ID"]).ThenBy(x => x["BANK_BRANCH"]).CopyToDataTable();

                    dt.TableName = "EMPGROUPTABLE";
                    ds.Tables.Add(dt);

                    DataTable dtbank = new DataTable();
                    dtbank = dt.Copy();
                    dtbank = dtbank.AsEnumerable().GroupBy(r => new { BANK_ID = r.Field<string>("BANK_ID") }).Select(g =>
                    {
                        var row = g.Last();
                        row.SetField("SUMAMOUNT", g.Sum(r => decimal.Parse(r["SUMAMOUNT"].ToString().Trim())));
                        row.SetField("EMPCOUNT", g.Sum(r => decimal.Parse(r["EMPCOUNT"].ToString().Trim())));
                        return row;
                    }).OrderBy(x => x["BANK_ID"]).CopyToDataTable();
                    dtbank.TableName = "BANKGROUPTABLE";
                    ds.Tables.Add(dtbank);

                }

                empbkdsdal.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        #endregion

        /// <summary>
        /// Reads the AllListDAL rows that PrepareBankCashCheque wrote for an ALL-family selector,
        /// filtered by the token's Country, then calls Clear.
        /// </summary>
        public DataSet LoadAllExportListing(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllListDAL alllist = new AllListDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(alllist.Load(accesstoken.Country, zo));

                alllist.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Hold-amount listing read from AllListDAL, followed by Clear. Unlike
        /// LoadAllExportListing, no country is passed.
        /// </summary>
        public DataSet LoadAllHoldListing(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllListDAL alllist = new AllListDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(alllist.LoadHoldAmount(zo)); //--2016-01-20

                alllist.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Excel listing that returns up to six tables, in this order: BANKTABLE with the details,
        /// GROUPBYTABLE from the DAL's group-by query, then GB1SUBTOTOALTABLE, GB2SUBTOTOALTABLE,
        /// GrandTotalTABLE and TOTALCOUNT. The last four are added only when there are details.
        /// </summary>
        public DataSet LoadAllExportListingExcel(Dictionary<string, object> param, AccessToken accesstoken) //--2017-05-28
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllListDAL alllist = new AllListDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(alllist.Load(param, zo));
                ds.Tables[0].TableName = "BANKTABLE";

                // GROUPBYTABLE is added whatever its row count; the emptiness check below looks
                // only at the detail table, which CopyToDataTable needs to be non-empty.
                ds.Tables.Add(alllist.LoadGroupBy(param, zo));
                ds.Tables[1].TableName = "GROUPBYTABLE";

                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dtGb1Subtotalname = new DataTable();
                    // Each summary starts from its own fresh copy of BANKTABLE, so values
                    // overwritten on group rows in one summary never feed the sums of the next.
                    dtGb1Subtotalname = ds.Tables[0].Copy();

                    // First-level subtotals: rows sharing GB1 and GB1DESC collapse into their
                    // first row, whose six amount columns become group sums and whose RowNo
                    // becomes the group size. Example: two rows under GB1 D1 with BANKAMT 100 and
                    // 40, and CASHAMT 0 and 25, give one row with BANKAMT 140, CASHAMT 25 and
                    // RowNo 2. Every amount column must parse as a decimal on every row.
                    dtGb1Subtotalname = dtGb1Subtotalname.AsEnumerable().GroupBy(r => new { GB1 = r.Field<string>("GB1"), GB1DESC = r.Field<string>("GB1DESC") }).Select(g =>
                    {
                        var row = g.First();
                        row.SetField("BANKAMT", g.Sum(r => decimal.Parse(r["BANKAMT"].ToString().Trim())));
                        row.SetField("CASHAMT", g.Sum(r => decimal.Parse(r["CASHAMT"].ToString().Trim())));
                        row.SetField("CHEQAMT", g.Sum(r => decimal.Parse(r["CHEQAMT"].ToString().Trim())));
                        row.SetField("TTAMT", g.Sum(r => decimal.Parse(r["TTAMT"].ToString().Trim())));
                        row.SetField("NEGATIVEAMT", g.Sum(r => decimal.Parse(r["NEGATIVEAMT"].ToString().Trim())));
                        row.SetField("TOTALAMT", g.Sum(r => decimal.Parse(r["TOTALAMT"].ToString().Trim())));
                        row.SetField("RowNo", g.Count());
                        return row;
                    }).CopyToDataTable();

                    dtGb1Subtotalname.TableName = "GB1SUBTOTOALTABLE"; //--2018-09-17
                    ds.Tables.Add(dtGb1Subtotalname); //--2018-09-17


                    DataTable dtGb2Subtotalname = new DataTable();
                    dtGb2Subtotalname = ds.Tables[0].Copy();

                    // Second-level subtotals group on GB1, GB1DESC, GB2 and GB2DESC together, so
                    // equal GB2 codes under different GB1 values stay in separate rows.
                    dtGb2Subtotalname = dtGb2Subtotalname.AsEnumerable().GroupBy(r => new
                    {
                        GB1 = r.Field<string>("GB1"),
                        GB1DESC = r.Field<string>("GB1DESC"),
                        GB2 = r.Field<string>("GB2"),
                        GB2DESC = r.Field<string>("GB2DESC")
                    }).Select(g =>
                    {
                        var row = g.First();
                        row.SetField("BANKAMT", g.Sum(r => decimal.Parse(r["BANKAMT"].ToString().Trim())));
                        row.SetField("CASHAMT", g.Sum(r => decimal.Parse(r["CASHAMT"].ToString().Trim())));
                        row.SetField("CHEQAMT", g.Sum(r => decimal.Parse(r["CHEQAMT"].ToString().Trim())));
                        row.SetField("TTAMT", g.Sum(r => decimal.Parse(r["TTAMT"].ToString().Trim())));
                        row.SetField("NEGATIVEAMT", g.Sum(r => decimal.Parse(r["NEGATIVEAMT"].ToString().Trim())));
                        row.SetField("TOTALAMT", g.Sum(r => decimal.Parse(r["TOTALAMT"].ToString().Trim())));
                        row.SetField("RowNo", g.Count());
                        return row;
                    }).CopyToDataTable();

                    dtGb2Subtotalname.TableName = "GB2SUBTOTOALTABLE"; //--2018-09-17
                    ds.Tables.Add(dtGb2Subtotalname); //--2018-09-17


                    DataTable dtGrandTotal = new DataTable();
                    dtGrandTotal = ds.Tables[0].Copy();

                    // Grand total: the key is an empty anonymous object, and all such keys compare
                    // equal. Every detail row therefore falls into one group, giving a single row
                    // whose amounts are column totals and whose RowNo is the detail row count.
                    dtGrandTotal = dtGrandTotal.AsEnumerable().GroupBy(r => new { }).Select(g =>
                    {
                        var row = g.First();
                        row.SetField("BANKAMT", g.Sum(r => decimal.Parse(r["BANKAMT"].ToString().Trim())));
                        row.SetField("CASHAMT", g.Sum(r => decimal.Parse(r["CASHAMT"].ToString().Trim())));
                        row.SetField("CHEQAMT", g.Sum(r => decimal.Parse(r["CHEQAMT"].ToString().Trim())));
                        row.SetField("TTAMT", g.Sum(r => decimal.Parse(r["TTAMT"].ToString().Trim())));
                        row.SetField("NEGATIVEAMT", g.Sum(r => decimal.Parse(r["NEGATIVEAMT"].ToString().Trim())));
                        row.SetField("TOTALAMT", g.Sum(r => decimal.Parse(r["TOTALAMT"].ToString().Trim())));
                        row.SetField("RowNo", g.Count());
                        return row;
                    }).CopyToDataTable();

                    dtGrandTotal.TableName = "GrandTotalTABLE"; //--2018-09-17
                    ds.Tables.Add(dtGrandTotal); //--2018-09-17





                    // For each of the five payment columns, this counts the detail rows with a
                    // non-zero amount. TOTALCOUNT is the sum of those five counts, so a row with
                    // both BANKAMT and CASHAMT non-zero counts twice. Example: rows (BANKAMT 100,
                    // CASHAMT 0) and (BANKAMT 50, CASHAMT 20) give BANKCOUNT 2, CASHCOUNT 1 and
                    // TOTALCOUNT 3. TOTALAMT is not counted.
                    DataTable dttotalcount = new DataTable();
                    dttotalcount.Columns.Add("BANKCOUNT", typeof(Int32));
                    dttotalcount.Columns.Add("CASHCOUNT", typeof(Int32));
                    dttotalcount.Columns.Add("CHEQCOUNT", typeof(Int32));
                    dttotalcount.Columns.Add("TTCOUNT", typeof(Int32));
                    dttotalcount.Columns.Add("NEGATIVECOUNT", typeof(Int32));
                    dttotalcount.Columns.Add("TOTALCOUNT", typeof(Int32));

                    Int32 bnkcount = 0;
                    Int32 cshcount = 0;
                    Int32 chqcount = 0;
                    Int32 ttcount = 0;
                    Int32 negcount = 0;
                    Int32 totalcount = 0;

                    // Convert.ToDecimal on the trimmed text throws for an empty or non-numeric
                    // amount.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        if (Convert.ToDecimal(dr["BANKAMT"].ToString().Trim()) != 0) bnkcount = bnkcount + 1;
                        if (Convert.ToDecimal(dr["CASHAMT"].ToString().Trim()) != 0) cshcount = cshcount + 1;
                        if (Convert.ToDecimal(dr["CHEQAMT"].ToString().Trim()) != 0) chqcount = chqcount + 1;
                        if (Convert.ToDecimal(dr["TTAMT"].ToString().Trim()) != 0) ttcount = ttcount + 1;
                        if (Convert.ToDecimal(dr["NEGATIVEAMT"].ToString().Trim()) != 0) negcount = negcount + 1;
                    }

                    totalcount = bnkcount + cshcount + chqcount + ttcount + negcount;

                    DataRow dtr = dttotalcount.NewRow();
                    dtr["BANKCOUNT"] = bnkcount;
                    dtr["CASHCOUNT"] = cshcount;
                    dtr["CHEQCOUNT"] = chqcount;
                    dtr["TTCOUNT"] = ttcount;
                    dtr["NEGATIVECOUNT"] = negcount;
                    dtr["TOTALCOUNT"] = totalcount;
                    dttotalcount.Rows.Add(dtr);
                    dttotalcount.TableName = "TOTALCOUNT";
                    ds.Tables.Add(dttotalcount);

                }

                // Clear runs after every table is built, and also when the details were empty.
                alllist.Clear(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Returns GetEmployeeChequeCount from EmpBkdsDAL. Unlike the LoadAll... reads, no Clear
        /// follows it.
        /// </summary>
        public Int32 ChequeCount(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpBkdsDAL empbkdsdal = new EmpBkdsDAL();
            Int32 Count = 0;
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                Count = empbkdsdal.GetEmployeeChequeCount(zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }

            return Count;
        }

        /// <summary>
        /// Pass-through to OutDiskUiDAL, which fills the ref object. Returning from inside try
        /// still runs finally, so an owned connection is closed after the result has been computed.
        /// </summary>
        public Boolean LoadComponentValuebyCodeandComponent(ref OutDisk outDisk, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            OutDiskUiDAL outdiskuidal = new OutDiskUiDAL();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                return outdiskuidal.LoadComponentValuebyCodeandComponent(ref outDisk, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Pass-through to OutDiskUiDAL.LoadbyCode. The DAL assigns the out list and its boolean
        /// result is returned unchanged.
        /// </summary>
        public Boolean LoadOutDiskbyCode(OutDisk outDisk, out List<OutDisk> outDisks, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            OutDiskUiDAL outdiskuidal = new OutDiskUiDAL();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                return outdiskuidal.LoadbyCode(outDisk, out outDisks, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Pass-through to OutDiskFmlDAL, which fills the ref object and supplies the boolean
        /// result.
        /// </summary>
        public Boolean LoadProcessTypeandValueSrcbyCode(ref OutDisk outDisk, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            OutDiskFmlDAL outdiskfmldal = new OutDiskFmlDAL();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                return outdiskfmldal.LoadProcessTypeandValueSrcbyCode(ref outDisk, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Wraps BankTrxDAL's export detail table for the given export settings, query, cycle,
        /// period and company in a new DataSet.
        /// </summary>
        public DataSet LoadBankExportDetail(BankExport bankExport, Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            BankTrxDAL banktrxdal = new BankTrxDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(banktrxdal.LoadBankExportDetail(bankExport, query, cycle, period, company, reportUtility, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// The out DataSet is created before try, so callers always receive a non-null DataSet. It
        /// holds the DAL table only when LoadbyCodeandType returns true, and stays empty when this
        /// method returns false.
        /// </summary>
        public Boolean LoadOutDiskDetailbyCodeandType(OutDisk outDisk, out DataSet ds, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            OutDiskDetailDAL outdiskeetaildal = new OutDiskDetailDAL();
            ds = new DataSet();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                if (outdiskeetaildal.LoadbyCodeandType(outDisk, out DataTable dt, zo))
                {
                    ds.Tables.Add(dt);
                    return true;
                }

                return false;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Finds the branch for an account number. Two specific BANK_ID values return "001" without
        /// querying. Otherwise exactly one matching row yields its trimmed BANK_BRANCH, while no
        /// row, several rows or a null table yield "0"; for example, two rows matching the account
        /// give "0".
        /// </summary>
        public String LoadBranchCodeByAccNo(BankMasterSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            DataTable dt = new DataTable();
            String BANK_BRANCH = String.Empty;
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                // This early return comes after the connection is opened, so an owned connection
                // is still closed in finally.
                if (obj.BANK_ID == "7986" || obj.BANK_ID == "9733") return "001"; //-2019-06-21
                dt = bankdal.GetBranchCodeByAccNo(obj, zo);

                if (dt != null && dt.Rows.Count == 1)
                {
                    foreach (DataRow drow in dt.Rows)
                        BANK_BRANCH = drow["BANK_BRANCH"].ToString().Trim();
                }
                else
                    BANK_BRANCH = "0";

                return BANK_BRANCH;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bankdal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Bank setup grid rows for the given filter, converted to BankMasterSetup objects by
        /// CollectionHelper.ConvertTo; an empty or null table gives an empty list. Connection
        /// handling goes through BaseBAL's OpenDB and CloseDB rather than a DbConnect built here,
        /// paired by the same isConnNull flag.
        /// </summary>
        public List<BankMasterSetup> LoadDataForBankMasterSetupGrid(BankMasterSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankdal = new BankDAL();
            DataTable dt = new DataTable();
            List<BankMasterSetup> list = new List<BankMasterSetup>();
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    OpenDB(dbtoken);
                }

                dt = bankdal.GetAllBankByCountryForBankSetup(obj, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = (List<BankMasterSetup>)CollectionHelper.ConvertTo<BankMasterSetup>(dt);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bankdal = null;
                if (isConnNull)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes two INSERT audit rows for BANKMASTER, one for BANK_ID with the bank's ID and one
        /// for BANK_BRANCH with its branch. Called on its own, it opens a connection and a
        /// transaction so the two rows commit or roll back together. Called from Insert, it joins
        /// the caller's zo and leaves commit to the caller.
        /// </summary>
        public void InsertAudit(Bank obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean isConnNull = false;

            try
            {
                // On a reused connection only IsEncrypt is refreshed; no transaction is started
                // here.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                AuditDAL audit = new AuditDAL();
                Audit objAudit = new Audit
                {
                    NewValue = obj.ID,
                    Operation = "INSERT",
                    Description = "INSERT BANKMASTER",
                    TranStamp = DateTime.Now,
                    User = { UserID = accesstoken.User.UserID },
                    TableName = "BANKMASTER",
                    FieldName = "BANK_ID"
                };
                audit.Insert(objAudit, zo);

                objAudit = new Audit
                {
                    NewValue = obj.Bank_Branch,
                    Operation = "INSERT",
                    Description = "INSERT BANKMASTER",
                    TranStamp = DateTime.Now,
                    User = { UserID = accesstoken.User.UserID },
                    TableName = "BANKMASTER",
                    FieldName = "BANK_BRANCH"
                };
                audit.Insert(objAudit, zo);


                // Commits only a transaction this call began; when reused from Insert, the audit
                // rows share whatever the caller later does with zo.
                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction this call began and rethrows in either case,
                // leaving a caller's transaction to the caller.
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Logs one UPDATE audit row per listed property whose new value differs from the stored
        /// one. The stored record is reloaded through LoadbyAutoID on the same connection, so this
        /// method must run before the bank row is updated. Dotted entries such as
        /// "Address.PhoneNumber" name a property of a nested object; plain entries name a property
        /// of Bank itself.
        /// </summary>
        public void UpdateAudit(Bank obj, AccessToken accesstoken)
        {
            List<String> _lstAttributes = new List<string>();
            _lstAttributes.Add("ID");
            _lstAttributes.Add("BankName");
            _lstAttributes.Add("Bank_Branch");
            _lstAttributes.Add("Officer");
            _lstAttributes.Add("Address.PhoneNumber");
            _lstAttributes.Add("Address.OfficeFax");
            _lstAttributes.Add("Address.Country.Name");
            _lstAttributes.Add("Address.Address1");
            _lstAttributes.Add("Address.Address2");
            _lstAttributes.Add("Address.Address3");
            _lstAttributes.Add("Address4");
            _lstAttributes.Add("Address.Postal");
            _lstAttributes.Add("Address.AutoID");
            _lstAttributes.Add("IBG_BANKCODE"); //--20230522
                                                //--2017-09-25
            if (accesstoken.Customize_Company == "LORREVEX" || obj.Employee.AutoGenerateBranchCode == "1")
            {
                // Added under the same test that Insert and Update use to pick the customized DAL
                // call, evaluated on the incoming bank.
                _lstAttributes.Add("AccountNoLengh");
                _lstAttributes.Add("CheckAccountNo");
            }

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean isConnNull = false;

            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                Audit objAudit = new Audit();
                AuditDAL audit = new AuditDAL();

                // The old copy is a new Bank with only AutoID set. LoadbyAutoID sees zo already
                // set and reuses it; if the row is gone it throws "Bank Not Found", which aborts
                // the audit and, when this call began a transaction, rolls it back.
                Bank oldObj = new Bank();
                oldObj.AutoID = obj.AutoID;
                LoadbyAutoID(ref oldObj, accesstoken);


                if (obj != null)
                {
                    Type ObjType = obj.GetType();
                    PropertyInfo[] properties = ObjType.GetProperties();

                    Object newValue = null;
                    Object oldValue = null;

                    // Each listed attribute is checked against every public property of the
                    // incoming object. For properties that do not match, newValue and oldValue
                    // stay null, both become "", compare equal and log nothing, so only matching
                    // properties produce rows.
                    for (int i = 0; i < _lstAttributes.Count; i++)
                    {
                        for (var j = 0; j < properties.Length; j++)
                        {
                            newValue = null;
                            oldValue = null;

                            // Names are compared upper-cased, so the attribute list matches
                            // property names case-insensitively; "Address.PhoneNumber" splits into
                            // ADDRESS and PHONENUMBER.
                            if (_lstAttributes[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                String[] strSplit = _lstAttributes[i].ToString().Trim().ToUpper().Split('.');

                                if (strSplit[0] == properties[j].Name.Trim().ToUpper())
                                {
                                    if (properties[j].GetType().IsClass)
                                    {
                                        Type dependentObj = properties[j].PropertyType;

                                        PropertyInfo[] dependentobjPropertyInfo = dependentObj.GetProperties();
                                        for (int k = 0; k < dependentobjPropertyInfo.Length; k++)
                                        {
                                            // The new nested value is read from the incoming
                                            // object's sub-object. The old value is read with the
                                            // same indexes j and k from oldObj's property arrays,
                                            // which relies on both objects listing their
                                            // properties in the same order.
                                            if (strSplit[1] == dependentobjPropertyInfo[k].Name.Trim().ToUpper())
                                            {
                                                newValue = dependentobjPropertyInfo[k].GetValue(properties[j].GetValue(obj, null), null);

                                                Type oldObjectType = oldObj.GetType();
                                                PropertyInfo[] oldObjectPropertyInfo = oldObjectType.GetProperties();
                                                Type oldObjectDependentObj = oldObjectPropertyInfo[j].PropertyType;
                                                PropertyInfo[] oldObjectDependentObjPropertyInfo = oldObjectDependentObj.GetProperties();
                                                oldValue = oldObjectDependentObjPropertyInfo[k].GetValue(oldObjectPropertyInfo[j].GetValue(oldObj, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newValue = properties[j].GetValue(obj, null);
                                        Type t = oldObj.GetType();
                                        PropertyInfo[] pr = t.GetProperties();
                                        oldValue = pr[j].GetValue(oldObj, null);
                                    }
                                }
                            }
                            else
                            {
                                // Plain attribute: the same property is read by index j from both
                                // objects. For BankName with old value "ABC BANK" and new value
                                // "ABC BANK LTD", the strings differ and one row is logged.
                                if (_lstAttributes[i].ToString().Trim().ToUpper() == properties[j].Name.Trim().ToUpper())
                                {
                                    newValue = properties[j].GetValue(obj, null);
                                    oldValue = oldObj.GetType().GetProperties()[j].GetValue(oldObj, null);
                                }
                            }

                            if (newValue == null) newValue = "";
                            if (oldValue == null) oldValue = "";

                            // Values are compared as strings through ToString, so 10 and "10"
                            // count as equal; only a change in text form is logged.
                            if (newValue.ToString().CompareTo(oldValue.ToString()) != 0)
                            {
                                objAudit = new Audit();
                                // For DateTime properties the logged text is dd/MM/yyyy, and
                                // DateTime.MinValue is logged as an empty string. The difference
                                // test above has already run on the unformatted values.
                                if (properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newValue != null)
                                    {
                                        if (Convert.ToDateTime(newValue) != DateTime.MinValue)
                                        {
                                            newValue = Convert.ToDateTime(newValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            newValue = "";
                                        }
                                    }

                                    if (oldValue != null)
                                    {
                                        if (Convert.ToDateTime(oldValue) != DateTime.MinValue)
                                        {
                                            oldValue = Convert.ToDateTime(oldValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            oldValue = "";
                                        }
                                    }
                                }

                                objAudit.NewValue = newValue.ToString().Trim();
                                objAudit.OldValue = oldValue.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                objAudit.Description = "UPDATE BANKMASTER";
                                objAudit.TranStamp = DateTime.Now;
                                objAudit.User.UserID = accesstoken.User.UserID;
                                // Period and cycle come from obj.Employee, so the incoming bank
                                // must carry an Employee with non-null Period and Cycle objects.
                                objAudit.Period.Value = obj.Employee.Period.Value;
                                objAudit.Cycle.Code = obj.Employee.Cycle.Code;
                                objAudit.TableName = "BANKMASTER".ToUpper();

                                // The audit field name is the upper-cased attribute, or its first
                                // segment for dotted attributes. A change to Address.PhoneNumber
                                // is therefore logged under FieldName ADDRESS, the same name as
                                // the other Address fields.
                                if (_lstAttributes[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    String[] strSplit = _lstAttributes[i].ToString().Trim().ToUpper().Split('.');

                                    objAudit.FieldName = strSplit[0];
                                }
                                else
                                {
                                    objAudit.FieldName = _lstAttributes[i].ToString().Trim().ToUpper();
                                }

                                audit.Insert(objAudit, zo);
                            }
                        }
                    }
                }

                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Writes one DELETE audit row for BANKMASTER with the bank's ID as OldValue; the branch is
        /// not logged, unlike in the two INSERT rows. Period and cycle are taken from obj.Employee,
        /// so the Bank passed to DeleteBankByAutoID needs those objects set.
        /// </summary>
        public void DeleteAudit(Bank obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean isConnNull = false;

            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                AuditDAL audit = new AuditDAL();
                Audit objAudit = new Audit();

                objAudit.OldValue = obj.ID;
                objAudit.Operation = "DELETE";
                objAudit.Description = "DELETE BANKMASTER";
                objAudit.TranStamp = DateTime.Now;
                objAudit.User.UserID = accesstoken.User.UserID;
                objAudit.Period.Value = obj.Employee.Period.Value;
                objAudit.Cycle.Code = obj.Employee.Cycle.Code;
                objAudit.TableName = "BANKMASTER";
                objAudit.FieldName = "BANK_ID";

                audit.Insert(objAudit, zo);

                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Saves a batch of employer bank setups. Each entry first has its bank name looked up from
        /// its BANK_ID and branch, and a blank name stops the batch with "Invalid Bank Id and
        /// Branch." after TransRollback. Entries with ID 0 are inserted and then audited, entries
        /// with a positive ID are audited and then updated, and an ID below 0 is neither inserted
        /// nor updated.
        /// </summary>
        public String SaveEmployerBank(List<EmployerBankSetup> objList, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployerBankDAL dalObj = new EmployerBankDAL();
            BankDAL bankdal = new BankDAL();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                for (int i = 0; i < objList.Count; i++)
                {


                    EmployerBankSetup obj = new EmployerBankSetup();
                    obj = objList[i];
                    // obj is the same instance as objList[i], so the looked-up name is written
                    // onto the caller's object; the EmployerBankSetup created just before is
                    // replaced.
                    obj.BANK_NAME = bankdal.GetBankNameByIdAndBranch(obj, zo);
                    if (obj.BANK_NAME.Trim() == string.Empty)
                    {
                        ERR_MSG = "Invalid Bank Id and Branch.";
                        zo.TransRollback();
                        return ERR_MSG;
                    }
                    if (obj.ID == 0)
                    {
                        dalObj.Insert(obj, zo);
                        InsertAuditEmployerBank(obj, accesstoken);
                    }
                    // These are two separate ifs, so the ID > 0 test reads obj.ID as it stands
                    // after Insert has run.
                    if (obj.ID > 0)
                    {
                        // Audit comes before the update because UpdateAuditEmployerBank reloads
                        // the stored row by ID and must see the old values.
                        UpdateAuditEmployerBank(obj, accesstoken);
                        dalObj.Update(obj, zo);
                    }

                }

                if (isConnNull)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ERR_MSG;
        }

        /// <summary>
        /// Deletes one employer bank setup unless employees still use it. For token country
        /// "MALAYSIA" the row is removed from the company employer bank table and audited under
        /// COMPANY_EMPLOYER_BANK; otherwise it is removed from the employer bank table and audited
        /// under EMPLOYER_BANK. The in-use check goes through EmployerBankDAL in both cases.
        /// </summary>
        public String DeleteEmployerBank(EmployerBankSetup obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployerBankDAL dalObj = new EmployerBankDAL();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                // The in-use check runs before any delete. A refusal calls TransRollback and
                // returns the message instead of throwing, so callers must inspect the returned
                // string.
                if (dalObj.IsUsedEmployee(obj, zo) > 0)
                {
                    ERR_MSG = "Cannot delete. Employer Bank Code already in used by employee.";
                    zo.TransRollback();
                    return ERR_MSG;
                }

                if (accesstoken.Country == "MALAYSIA")
                {
                    CompanyEmployerBankDAL company = new CompanyEmployerBankDAL();
                    company.Delete(obj, zo);
                    DeleteAuditEmployerBank(obj, accesstoken, "COMPANY_EMPLOYER_BANK");
                }
                else
                {
                    dalObj.Delete(obj, zo);
                    DeleteAuditEmployerBank(obj, accesstoken);
                }

                if (isConnNull)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ERR_MSG;
        }

        /// <summary>
        /// Loads employer bank setups. For token country "MALAYSIA" the company table is read by
        /// country and company code, with COMPANYCODE "ALL" sent to the ALL query; for other
        /// countries EmployerBankDAL is queried with the whole object. An empty or null result
        /// gives a one-element list holding a blank EmployerBankSetup, so callers that take element
        /// [0] never index an empty list.
        /// </summary>
        public List<EmployerBankSetup> LoadDataForEmployerBank(EmployerBankSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployerBankDAL dal = new EmployerBankDAL();
            CompanyEmployerBankDAL company = new CompanyEmployerBankDAL();
            DataTable dt = new DataTable();
            List<EmployerBankSetup> list = new List<EmployerBankSetup>();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }


                // The final else belongs to this country test, not to the company-code test,
                // because the inner if/else forms a single statement nested in the outer if.
                if (accesstoken.Country == "MALAYSIA")
                    if (obj.COMPANYCODE == "ALL")
                    {
                        dt = company.LoadByCountryAndCompanyCodeALL(obj.COUNTRY, obj.COMPANYCODE, zo);
                    }
                    else
                    {
                        dt = company.LoadByCountryAndCompanyCodoe(obj.COUNTRY, obj.COMPANYCODE, zo);
                    }
                else
                    dt = dal.LoadDataForEmployerBank(obj, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = (List<EmployerBankSetup>)CollectionHelper.ConvertTo<EmployerBankSetup>(dt);
                }
                else
                {
                    list.Add(new EmployerBankSetup());
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Same conversion and one-blank-element fallback as LoadDataForEmployerBank, from the
        /// query-filtered EmployerBankDAL load; there is no per-country branch here.
        /// </summary>
        public List<EmployerBankSetup> LoadDataForEmployerBankByQuery(EmployerBankSetup obj, Query queryObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployerBankDAL dal = new EmployerBankDAL();
            DataTable dt = new DataTable();
            List<EmployerBankSetup> list = new List<EmployerBankSetup>();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                dt = dal.LoadDataForEmployerBank(obj, queryObj, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = (List<EmployerBankSetup>)CollectionHelper.ConvertTo<EmployerBankSetup>(dt);
                }
                else
                {
                    list.Add(new EmployerBankSetup());
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Loads by ID with the same one-blank-element fallback. UpdateAuditEmployerBank takes
        /// element [0] as the stored record, so when no row matches, every field is compared
        /// against a blank object.
        /// </summary>
        public List<EmployerBankSetup> LoadDataForEmployerBankByID(EmployerBankSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployerBankDAL dal = new EmployerBankDAL();
            DataTable dt = new DataTable();
            List<EmployerBankSetup> list = new List<EmployerBankSetup>();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                dt = dal.LoadDataForEmployerBankByID(obj, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = (List<EmployerBankSetup>)CollectionHelper.ConvertTo<EmployerBankSetup>(dt);
                }
                else
                {
                    list.Add(new EmployerBankSetup());
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Writes one INSERT audit row for ER_BANK_CODE. TableName acts only as a flag: any
        /// non-null value, whatever its text, logs under COMPANY_EMPLOYER_BANK, and null logs under
        /// EMPLOYER_BANK. Period and cycle come from the setup object itself.
        /// </summary>
        public void InsertAuditEmployerBank(EmployerBankSetup obj, AccessToken accesstoken, String TableName = null)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean isConnNull = false;

            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                AuditDAL audit = new AuditDAL();
                Audit objAudit = new Audit();

                objAudit = new Audit
                {
                    NewValue = obj.ER_BANK_CODE,
                    FieldName = "ER_BANK_CODE",
                    Operation = "INSERT",
                    Description = "INSERT EMPLOYER BANK",
                    TranStamp = DateTime.Now,
                    User = { UserID = accesstoken.User.UserID },
                };

                if (TableName != null)
                    objAudit.TableName = "COMPANY_EMPLOYER_BANK";
                else
                    objAudit.TableName = "EMPLOYER_BANK";

                objAudit.Period.Value = obj.Period.Value;
                objAudit.Cycle.Code = obj.Cycle.Code;

                audit.Insert(objAudit, zo);


                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Logs UPDATE audit rows for changes to ER_BANK_CODE, BANK_ID, BANK_BRANCH and ACCOUNT_NO
        /// by comparing the incoming setup with the stored one, using the same reflection walk as
        /// UpdateAudit. None of the four names has a dot, so only the plain-property branch
        /// applies. The field name carries the record's identity: a BANK_ID change on the setup
        /// with ER_BANK_CODE ER01 and ID 5 is logged as BANK_ID(ER01,5).
        /// </summary>
        public void UpdateAuditEmployerBank(EmployerBankSetup obj, AccessToken accesstoken, String TableName = null)
        {
            List<String> _lstAttributes = new List<string>();
            _lstAttributes.Add("ER_BANK_CODE");
            _lstAttributes.Add("BANK_ID");
            _lstAttributes.Add("BANK_BRANCH");
            _lstAttributes.Add("ACCOUNT_NO");

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean isConnNull = false;

            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                Audit objAudit = new Audit();
                AuditDAL audit = new AuditDAL();
                EmployerBankDAL empbank = new EmployerBankDAL();

                EmployerBankSetup oldObj = new EmployerBankSetup();
                oldObj.ID = obj.ID;

                // Old values come from the company table when TableName is non-null, otherwise
                // from LoadDataForEmployerBankByID on the same connection. In the company path the
                // last row wins if several come back; if none do, oldObj keeps only its ID and
                // every non-empty new field is logged as changed.
                if (TableName != null)
                {
                    CompanyEmployerBankDAL company = new CompanyEmployerBankDAL();
                    DataTable dtTable = company.LoadById(Convert.ToInt32(obj.ID), zo);
                    for (int i = 0; i < dtTable.Rows.Count; i++)
                    {
                        oldObj.ER_BANK_CODE = dtTable.Rows[i]["ER_BANK_CODE"].ToString().Trim();
                        oldObj.BANK_ID = dtTable.Rows[i]["BANK_ID"].ToString().Trim();
                        oldObj.BANK_BRANCH = dtTable.Rows[i]["BANK_BRANCH"].ToString().Trim();
                        oldObj.ACCOUNT_NO = dtTable.Rows[i]["ACCOUNT_NO"].ToString().Trim();
                        oldObj.ID = Convert.ToInt32(dtTable.Rows[i]["ID"]);
                    }

                }
                else
                    oldObj = LoadDataForEmployerBankByID(oldObj, accesstoken)[0];


                if (obj != null)
                {
                    Type ObjType = obj.GetType();
                    PropertyInfo[] properties = ObjType.GetProperties();

                    Object newValue = null;
                    Object oldValue = null;

                    for (int i = 0; i < _lstAttributes.Count; i++)
                    {
                        for (var j = 0; j < properties.Length; j++)
                        {
                            newValue = null;
                            oldValue = null;

                            if (_lstAttributes[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                String[] strSplit = _lstAttributes[i].ToString().Trim().ToUpper().Split('.');

                                if (strSplit[0] == properties[j].Name.Trim().ToUpper())
                                {
                                    if (properties[j].GetType().IsClass)
                                    {
                                        Type dependentObj = properties[j].PropertyType;

                                        PropertyInfo[] dependentobjPropertyInfo = dependentObj.GetProperties();
                                        for (int k = 0; k < dependentobjPropertyInfo.Length; k++)
                                        {
                                            if (strSplit[1] == dependentobjPropertyInfo[k].Name.Trim().ToUpper())
                                            {
                                                newValue = dependentobjPropertyInfo[k].GetValue(properties[j].GetValue(obj, null), null);

                                                Type oldObjectType = oldObj.GetType();
                                                PropertyInfo[] oldObjectPropertyInfo = oldObjectType.GetProperties();
                                                Type oldObjectDependentObj = oldObjectPropertyInfo[j].PropertyType;
                                                PropertyInfo[] oldObjectDependentObjPropertyInfo = oldObjectDependentObj.GetProperties();
                                                oldValue = oldObjectDependentObjPropertyInfo[k].GetValue(oldObjectPropertyInfo[j].GetValue(oldObj, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newValue = properties[j].GetValue(obj, null);
                                        Type t = oldObj.GetType();
                                        PropertyInfo[] pr = t.GetProperties();
                                        oldValue = pr[j].GetValue(oldObj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (_lstAttributes[i].ToString().Trim().ToUpper() == properties[j].Name.Trim().ToUpper())
                                {
                                    newValue = properties[j].GetValue(obj, null);
                                    oldValue = oldObj.GetType().GetProperties()[j].GetValue(oldObj, null);
                                }
                            }

                            if (newValue == null) newValue = "";
                            if (oldValue == null) oldValue = "";

                            if (newValue.ToString().CompareTo(oldValue.ToString()) != 0)
                            {
                                objAudit = new Audit();
                                if (properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newValue != null)
                                    {
                                        if (Convert.ToDateTime(newValue) != DateTime.MinValue)
                                        {
                                            newValue = Convert.ToDateTime(newValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            newValue = "";
                                        }
                                    }

                                    if (oldValue != null)
                                    {
                                        if (Convert.ToDateTime(oldValue) != DateTime.MinValue)
                                        {
                                            oldValue = Convert.ToDateTime(oldValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            oldValue = "";
                                        }
                                    }
                                }

                                objAudit.NewValue = newValue.ToString().Trim();
                                objAudit.OldValue = oldValue.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                objAudit.Description = "EMPLOYER BANK";
                                objAudit.TranStamp = DateTime.Now;
                                objAudit.User.UserID = accesstoken.User.UserID;
                                objAudit.Period.Value = obj.Period.Value;
                                objAudit.Cycle.Code = obj.Cycle.Code;
                                if (TableName != null)
                                    objAudit.TableName = "COMPANY_EMPLOYER_BANK";
                                else
                                    objAudit.TableName = "EMPLOYER_BANK";

                                if (_lstAttributes[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    String[] strSplit = _lstAttributes[i].ToString().Trim().ToUpper().Split('.');

                                    objAudit.FieldName = strSplit[0] + "(" + obj.ER_BANK_CODE + "," + obj.ID.ToString() + ")";
                                }
                                else
                                {
                                    objAudit.FieldName = _lstAttributes[i].ToString().Trim().ToUpper() + "(" + obj.ER_BANK_CODE + "," + obj.ID.ToString() + ")";
                                }

                                audit.Insert(objAudit, zo);
                            }
                        }
                    }
                }

                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Writes one DELETE audit row with ER_BANK_CODE as OldValue, logged under FieldName
        /// EMPLOYER_CODE. The table name follows the same non-null flag rule as the insert audit.
        /// </summary>
        public void DeleteAuditEmployerBank(EmployerBankSetup obj, AccessToken accesstoken, String TableName = null)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean isConnNull = false;

            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                AuditDAL audit = new AuditDAL();
                Audit objAudit = new Audit();

                objAudit.OldValue = obj.ER_BANK_CODE;
                objAudit.Operation = "DELETE";
                objAudit.Description = "DELETE EMPLOYER BANK";
                objAudit.TranStamp = DateTime.Now;
                objAudit.User.UserID = accesstoken.User.UserID;
                objAudit.Period.Value = obj.Period.Value;
                objAudit.Cycle.Code = obj.Cycle.Code;
                if (TableName != null)
                    objAudit.TableName = "COMPANY_EMPLOYER_BANK";
                else
                    objAudit.TableName = "EMPLOYER_BANK";
                objAudit.FieldName = "EMPLOYER_CODE";

                audit.Insert(objAudit, zo);

                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Settlement table for the selected bank, period and country, wrapped in a new DataSet.
        /// </summary>
        public DataSet LoadSettlement(AccessToken accesstoken, String SelectedBank, Period periodObj, String SelectedCountry)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL bankDAL = new BankDAL();
            DataSet ds = new DataSet(); ;
            Boolean isConnNull = false;

            try
            {

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(bankDAL.LoadSettlement(zo, SelectedBank, periodObj, SelectedCountry));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Inserts one settlement row. When this call opens the connection, it also wraps the
        /// insert in its own transaction, committed on success and rolled back on failure.
        /// </summary>
        public void InsertSettlement(BankMasterSetup obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL dal = new BankDAL();
            Boolean isConnNull = false;

            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                dal.InsertSettlement(obj, zo);

                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Deletes through BankDAL.Delete by numeric id. Unlike DeleteBankByAutoID, no audit row is
        /// written.
        /// </summary>
        public void DeleteByID(int id, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL dalObj = new BankDAL();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                dalObj.Delete(id, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Loads the IBG bank list from IbgRouteCodeDAL and converts it to BankIBGRout objects; an
        /// empty table gives an empty list.
        /// </summary>
        public List<BankIBGRout> LoadBankDDL(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            IbgRouteCodeDAL dal = new IbgRouteCodeDAL();
            List<BankIBGRout> list = new List<BankIBGRout>();
            DataTable dt = new DataTable();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                dt = dal.LoadBankDDL(zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = (List<BankIBGRout>)CollectionHelper.ConvertTo<BankIBGRout>(dt);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                // Dispose in finally runs after the list has already been built from the table.
                dt.Dispose();
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return list;
        }

        /// <summary>
        /// Route table for one bank name from IbgRouteCodeDAL.LoadGridView, wrapped in a new
        /// DataSet.
        /// </summary>
        public DataSet LoadGridView(AccessToken accesstoken, String bankname)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            IbgRouteCodeDAL dal = new IbgRouteCodeDAL();
            DataSet ds = new DataSet();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                ds.Tables.Add(dal.LoadGridView(zo, bankname));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Same DAL query as LoadGridView, returned as a list of BankIBGRout; an empty result gives
        /// an empty list.
        /// </summary>
        public List<BankIBGRout> LoadGridViewRouteTable(AccessToken accesstoken, String bankname)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            IbgRouteCodeDAL dal = new IbgRouteCodeDAL();
            DataTable dt = new DataTable();
            List<BankIBGRout> list = new List<BankIBGRout>();
            BankIBGRout obj = new BankIBGRout();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                dt = dal.LoadGridView(zo, bankname);

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = (List<BankIBGRout>)CollectionHelper.ConvertTo<BankIBGRout>(dt);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Updates route codes for a batch. When this call owns the connection, one transaction
        /// covers the whole batch, so a failure on any entry rolls back the entries before it.
        /// </summary>
        public void UpdateRouteCodeTable(List<BankIBGRout> listObj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IbgRouteCodeDAL dalObj = new IbgRouteCodeDAL();
            BankIBGRout obj = new BankIBGRout();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                for (int i = 0; i < listObj.Count; i++)
                {
                    // Each entry is copied into a fresh BankIBGRout that carries only ID and
                    // IBG_ROUTE_CODE, so no other field of the incoming items reaches the DAL.
                    obj = new BankIBGRout();

                    obj.ID = listObj[i].ID;
                    obj.IBG_ROUTE_CODE = listObj[i].IBG_ROUTE_CODE;

                    dalObj.UpdateRouteCodeTable(obj, zo);

                }

                if (isConnNull)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Employee rows for the employer bank filters in param, returned as a table named
        /// EmployerBank. Unlike most methods here it takes an AccessTokenDB and has no catch block.
        /// An error the DAL reports through zo.ErrMsg instead of throwing is raised as an exception
        /// before the table is used.
        /// </summary>
        public DataSet GetEmpByEmployerBank(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            Boolean isConnNull = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                DataSet ds = new DataSet();
                // A zo already set is reused. A connection opened here is closed in finally.
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accessTokenDB.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                }
                else
                    zo.IsEncrypt = accessTokenDB.IsEncrypt;

                BankDAL dalObj = new BankDAL();

                DataTable dt = dalObj.GetEmpByEmployerBank(zo, param);
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                dt.TableName = "EmployerBank";

                ds.Tables.Add(dt);

                return ds;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Company employer bank rows for one company code and country, returned as a table named
        /// EmployerBank; a non-empty zo.ErrMsg left by the DAL is raised as an exception. Unlike
        /// LoadDataForEmployerBank, "ALL" gets no special query here and goes to
        /// LoadByCountryAndCompanyCodoe unchanged.
        /// </summary>
        public DataSet GetCompanyEmployerBankByCompanyCode(string CompanyCode, string Country, AccessToken accesstoken)
        {
            Boolean isConnNull = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                DataSet ds = new DataSet();
                // Same connection handling as GetEmpByEmployerBank: a zo already set is reused,
                // and one opened here is closed in finally.
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                }
                else
                    zo.IsEncrypt = accesstoken.IsEncrypt;


                CompanyEmployerBankDAL dal = new CompanyEmployerBankDAL();
                DataTable dt = dal.LoadByCountryAndCompanyCodoe(Country, CompanyCode, zo);

                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                dt.TableName = "EmployerBank";

                ds.Tables.Add(dt);

                return ds;
            }
            finally
            {
                if (isConnNull)
                {
                    if (zo != null) zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Inserts a company employer bank row, then audits it under COMPANY_EMPLOYER_BANK on the
        /// same connection. Because the insert comes first, a failed insert leaves no audit row.
        /// </summary>
        public void InsertCompanyEmployerBank(EmployerBankSetup bank, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyEmployerBankDAL bankdal = new CompanyEmployerBankDAL();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                bankdal.Insert(bank, zo);
                InsertAuditEmployerBank(bank, accesstoken, "COMPANY_EMPLOYER_BANK");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bankdal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Audits first and then updates, because the audit reloads the stored company row by ID
        /// and must see the values as they were before the write.
        /// </summary>
        public void UpdateCompanyEmployerBank(EmployerBankSetup bank, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyEmployerBankDAL bankdal = new CompanyEmployerBankDAL();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                UpdateAuditEmployerBank(bank, accesstoken, "COMPANY_EMPLOYER_BANK");
                bankdal.Update(bank, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bankdal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Company-table counterpart of DeleteEmployerBank. The in-use check uses
        /// CompanyEmployerBankDAL, and when this call owns the connection the delete and its audit
        /// share the transaction it opens.
        /// </summary>
        public String DeleteCompanyEmployerBank(EmployerBankSetup obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyEmployerBankDAL bankdal = new CompanyEmployerBankDAL();
            Boolean isConnNull = false;

            try
            {
                if (zo == null)
                {
                    isConnNull = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }

                if (bankdal.IsUsedEmployee(obj, zo) > 0)
                {
                    ERR_MSG = "Cannot delete. Employer Bank Code already in used by employee.";
                    zo.TransRollback();
                    return ERR_MSG;
                }

                bankdal.Delete(obj, zo);
                DeleteAuditEmployerBank(obj, accesstoken, "COMPANY_EMPLOYER_BANK");
                if (isConnNull)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (isConnNull)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                bankdal = null;
                if (isConnNull)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ERR_MSG;
        }

        #endregion

    }
}
