/*
 * Checks an employee's first bank entry against per-bank account-number length rules and looks for
 * other employees already using the same account. It also loads the employees eligible for an
 * increment in a payroll period. Both methods share the field zo. When zo is null they call OpenDB
 * with a token built from the access token and call CloseDB in finally; otherwise they use zo as
 * it is and leave it open. The DAL objects run the queries, while these methods choose which query
 * runs and shape the results into an Employee or a DataSet.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using System.Data.SqlClient;
    using System;
    using System.Data;
    using System.Globalization;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.DAL;

    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Reads only employee.Bank[0], so the list must hold at least one entry. Callers should
        /// read the ref flag first. When it ends false, the input employee comes back unchanged.
        /// Otherwise the result describes a matching record, or it is the input itself for
        /// CASH/CHEQ/HOLD with no match.
        /// </summary>
        public Employee CheckBankAccountLenghtAndDuplicate(Employee employee, ref bool IsLenghtIsEqual, AccessToken accesstoken)
        {
            DbToken vDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BankDAL vBankDAL = new BankDAL();
            EmployeeBankDAL vEmployeeBankDAL = new EmployeeBankDAL();
            EmployeeDAL vEmployeeDAL = new EmployeeDAL();
            DataTable vDT = new DataTable();
            int accountNominalLen = 0;
            var OpenedConnection = false;
            string oldIcValue = string.Empty, originalOldIc = string.Empty, NewIcvalue = string.Empty;

            try
            {
                if (zo == null)
                {
                    OpenedConnection = true;
                    OpenDB(vDbToken);
                }

                var objBankObj = new BankMasterSetup();

                objBankObj.BANK_ID = employee.Bank[0].Bank_ID;
                objBankObj.BANK_BRANCH = employee.Bank[0].Bank_Branch;
                objBankObj.COUNTRY = accesstoken.Country;

                // Starts true, so employees outside the length rule, and empty account numbers,
                // skip the check and go straight on to the duplicate search.
                IsLenghtIsEqual = true;

                if (accesstoken.Customize_Company == "LORREVEX" || employee.AutoGenerateBranchCode == "1")
                {
                    vDT = vBankDAL.GetAccountLenghtByBankIDAndBranch(objBankObj, zo);

                    if (vDT != null && vDT.Rows.Count > 0)
                    {
                        // A blank CHK_AC_NO_LEN, or no row at all, leaves 0, so any non-empty
                        // account number then fails the comparison below. Example: CHK_AC_NO_LEN
                        // 12 accepts "123456789012" and rejects an 11-character number.
                        accountNominalLen = vDT.Rows[0]["CHK_AC_NO_LEN"].ToString().Trim() != string.Empty ? Convert.ToInt32(vDT.Rows[0]["CHK_AC_NO_LEN"]) : 0;
                    }

                    if (employee.Bank[0].Bank_Ac_No != string.Empty)
                    {
                        // Bank 7339 ignores the table value and accepts an account number of
                        // either 10 or 12 characters.
                        if (objBankObj.BANK_ID == "7339")
                        {
                            if (employee.Bank[0].Bank_Ac_No.Length == 10 || employee.Bank[0].Bank_Ac_No.Length == 12)
                            {
                                IsLenghtIsEqual = true;
                            }
                            else
                            {
                                IsLenghtIsEqual = false;
                            }
                        }
                        else
                        {
                            if (accountNominalLen != employee.Bank[0].Bank_Ac_No.Length)
                            {
                                IsLenghtIsEqual = false;
                            }
                        }
                    }
                }

                if (IsLenghtIsEqual == true)
                {
                    // Saved before employee is replaced below, because the IC lookup after the
                    // reader loop needs this employee number from the first bank entry.
                    oldIcValue = employee.Bank[0].Employee.No;
                    if (employee.Bank[0].Bank_ID == "CASH" || employee.Bank[0].Bank_ID == "CHEQ" || employee.Bank[0].Bank_ID == "HOLD")
                    {
                        // CASH/CHEQ/HOLD have no account number, so the duplicate check goes by
                        // employee number and bank ID. On a hit, only EMP_NO and EMP_NAME of the
                        // first row are returned.
                        vDT = vEmployeeBankDAL.CheckDuplicateCashCheq(employee.No, employee.Bank[0].Bank_ID, zo);

                        if (vDT != null && vDT.Rows.Count > 0)
                        {
                            employee = new Employee();
                            employee.No = vDT.Rows[0]["EMP_NO"].ToString().Trim();
                            employee.EmpName = vDT.Rows[0]["EMP_NAME"].ToString().Trim();
                            return employee;
                        }
                    }
                    else
                    {
                        IDataReader vRdr = vEmployeeBankDAL.GetEmpBankByAccountNo(employee, zo);

                        // The input employee is dropped here, so an empty reader returns a blank
                        // Employee. Each row overwrites the fields, so with several rows the last
                        // non-null value in each column wins.
                        employee = new Employee();
                        while (vRdr.Read())
                        {
                            if (vRdr["EMP_NO"] != DBNull.Value)
                            {
                                employee.No = vRdr["EMP_NO"].ToString().Trim();
                            }
                            if (vRdr["EMP_NAME"] != DBNull.Value)
                            {
                                employee.EmpName = vRdr["EMP_NAME"].ToString().Trim();
                            }
                            if (vRdr["BANK_AC_NO"] != DBNull.Value)
                            {
                                employee.Bank[0].Bank_Ac_No = vRdr["BANK_AC_NO"].ToString().Trim();
                            }
                            if (vRdr["HIRED_DATE"] != DBNull.Value)
                            {

                                DateTime empDatetime = new DateTime();
                                // An empty value or the text "01/01/1900" maps to the default
                                // DateTime (1 January 0001) rather than a real date. The
                                // termination date below follows the same rule.
                                employee.Hireddate = !string.IsNullOrEmpty(vRdr["HIRED_DATE"].ToString().Trim()) ? ((vRdr["HIRED_DATE"].ToString() != "01/01/1900") ? Convert.ToDateTime(vRdr["HIRED_DATE"]) : empDatetime) : empDatetime;
                            }
                            if (vRdr["TERMINATION_DATE"] != DBNull.Value)
                            {

                                DateTime empDatetime = new DateTime();

                                employee.TerminationDate = !string.IsNullOrEmpty(vRdr["TERMINATION_DATE"].ToString().Trim()) ? ((vRdr["TERMINATION_DATE"].ToString() != "01/01/1900") ? Convert.ToDateTime(vRdr["TERMINATION_DATE"]) : empDatetime) : empDatetime;
                            }
                            if (vRdr["COMPANY_CODE"] != DBNull.Value)
                            {
                                employee.COMPANY_CODE = vRdr["COMPANY_CODE"].ToString().Trim();
                            }
                            if (vRdr["NEW_IC"] != DBNull.Value)
                            {
                                // The NEW_IC column value ends up in Old_IC, while Nric is fetched
                                // by GetNewIcbyEmpNo using the employee number saved before the
                                // reader. Both stay unset when NEW_IC is empty.
                                originalOldIc = vRdr["NEW_IC"].ToString().Trim();
                            }
                        }
                        vRdr.Close();

                        if (originalOldIc != string.Empty)
                        {
                            NewIcvalue = vEmployeeDAL.GetNewIcbyEmpNo(oldIcValue, zo);
                            employee.Old_IC = originalOldIc;
                            employee.Nric = NewIcvalue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                vBankDAL = null;
                if (OpenedConnection)
                {
                    CloseDB();
                }
            }
            return employee;
        }

        /// <summary>
        /// Returns a DataSet holding a single table from one of the two increment-date queries.
        /// Period must be in "yyyyMM" form; anything else makes ParseExact throw a FormatException,
        /// which is rethrown.
        /// </summary>
        public DataSet LoadIncrementEligibleEmployee(string Period, string WageType, FilterBy filter, AccessToken accesstoken)
        {
            DbToken vDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL vEmployeeProgressionDAL = new EmployeeProgressionDAL();
            DataSet vDS = new DataSet();
            string PreviousPeriod = string.Empty;
            var OpenedConnection = false;

            try
            {
                if (zo == null)
                {
                    OpenedConnection = true;
                    OpenDB(vDbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                // IsEncrypt is copied from the token whether zo was opened here or was already
                // set.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                DateTime dt = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

                // The year and month of dt are those of Period itself, so PreviousPeriod equals
                // Period. For example, "202403" parses to 2024-03-01 and gives back "202403",
                // which makes FromPeriod and ToPeriod the same month.
                PreviousPeriod = dt.Year.ToString() + dt.Month.ToString().PadLeft(2, '0');

                DataTable vDT = new DataTable();

                filter.FromPeriod = PreviousPeriod;
                filter.ToPeriod = Period;
                // filter.Period must already be non-null. Its year is taken from the first four
                // characters, so "202403" gives "2024".
                filter.Period.Year = Period.Substring(0, 4);

                // Only the exact value "ALL" selects the query across every department; any other
                // value goes to the per-department query.
                if (filter.Department == "ALL")
                {
                    vDS.Tables.Add(vEmployeeProgressionDAL.LoadEmployeeByIncrementDatePeriodAllDepartment(filter, zo));
                }
                else
                {
                    vDS.Tables.Add(vEmployeeProgressionDAL.LoadEmployeeByIncrementDatePeriod(filter, zo));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // As in the method above, this closes the connection only when it was opened here.
                if (OpenedConnection)
                {
                    CloseDB();
                }
            }

            return vDS;
        }
    }
}
