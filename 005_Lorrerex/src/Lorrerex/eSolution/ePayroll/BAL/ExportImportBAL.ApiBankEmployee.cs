/*
 * Reconciles one employee's stored bank rows with imported bank rows, and checks one imported
 * employee row before it is used. ApiProcessBank loads the employee's EMP_BNK rows through SQLDAL
 * and acts only when exactly two rows were imported. For NEW or UPDATE status it updates matching
 * stored rows, inserts the banks that matched nothing, and passes the first bank to
 * EmployeeDAL.UpdateEmpBankByBank; for any other status it deletes the stored rows.
 * ApiValidateImportEmployee walks the import table's columns, applying blank and format rules
 * first and then lookups against the passed code and pay-group tables. It records failures in the
 * row's IMPORT_STATUS and IMPORT_MESSAGE columns, and both methods pass unexpected exceptions to
 * the caller.
 */
using EpayrollServiceLibrary;
using System;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {     

        /// <summary>
        /// Writes only when dt holds exactly two rows: row 0 is treated as the default bank and row
        /// 1 as the second bank. The employee's existing rows are read once from EMP_BNK by EMP_NO
        /// and are not re-read after any insert or update in this method, so every loop below works
        /// on that first snapshot. All DAL calls use the dbConnect member.
        /// </summary>
        private void ApiProcessBank(ref DataTable dt, DataRow EmployeeRow, string empCode, string statusCode,
            string UserID, string Country, string IsMultiCurrency, DbConnect DbConn)
        {

            AllowanceDAL AllowanceDAL = new AllowanceDAL();
            SQLDAL SQLDAL = new SQLDAL();
            EmployeeAllowanceDAL EmployeeAllowanceDAL = new EmployeeAllowanceDAL();
            ESETUP0DAL ESETUP0DAL = new ESETUP0DAL();
            EmployeeDAL EmployeeDAL = new EmployeeDAL();
            EmployeeBankDAL EmployeeBankDAL = new EmployeeBankDAL();
            try
            {

                string bnkCode1;
                string bnkBranch1;
                string bnkAccountNo1;
                string percentBank1;

                string bnkCode2;
                string bnkBranch2;
                string bnkAccountNo2;
                string percentBank2;

                bool needAdd = true;
                DataColumnCollection importDataCols = dt.Columns;
                string errMsg = string.Empty;

                string[] ColumnsToBeDeleted = new string[5] { "EMP_NAME", "ALLOWANCE", "EMP_NO", "IMPORT_STATUS", "IMPORT_MESSAGE" };
                string[] names = new string[5] { "EMP_NO", "EMP_NAME", "ALLOWANCE", "IMPORT_STATUS", "IMPORT_MESSAGE" };

                string[] userId = new string[1] { UserID };

                List<Search> Search = new List<Search>();
                Search empSearch = new Search();

                empSearch.SearchType = "EMP_NO";
                empSearch.SearchParam = empCode;
                Search.Add(empSearch);

                // The search list holds a single EMP_NO filter, so dtempBank holds only this
                // employee's stored bank rows. Each row's TRANSACTIONID is the key used for the
                // updates and deletes below.
                DataTable dtempBank = SQLDAL.GetData(dbConnect, Search, "EMP_BNK");

                // Any other row count, including zero or three, skips every write, though the
                // EMP_BNK lookup above has already run.
                if (dt.Rows.Count == 2)
                {
                    bnkCode1 = dt.Rows[0]["BANK_ID"].ToString().Trim();
                    bnkBranch1 = dt.Rows[0]["BANK_BRANCH"].ToString().Trim();
                    bnkAccountNo1 = dt.Rows[0]["BANK_AC_NO"].ToString().Trim();
                    percentBank1 = dt.Rows[0]["PERCENT_"].ToString().Trim();

                    bnkCode2 = dt.Rows[1]["BANK_ID"].ToString().Trim();
                    bnkBranch2 = dt.Rows[1]["BANK_BRANCH"].ToString().Trim();
                    bnkAccountNo2 = dt.Rows[1]["BANK_AC_NO"].ToString().Trim();
                    percentBank2 = dt.Rows[1]["PERCENT_"].ToString().Trim();

                    // The status comparison is exact and case-sensitive, so a value such as "new"
                    // goes to the delete branch below.
                    if (statusCode == "NEW" || statusCode == "UPDATE")
                    {
                        // For an employee with no stored bank rows, CHEQ and CASH rows are added
                        // first. Each one is skipped when either imported row already uses that
                        // code, compared in upper case.
                        if (dtempBank.Rows.Count == 0)
                        {
                            // Example: with imported codes ABC and cheq, cheq upper-cases to CHEQ,
                            // so no CHEQ row is added but a CASH row is.
                            if (bnkCode1.ToUpper() != "CHEQ" && bnkCode2.ToUpper() != "CHEQ")
                            {
                                // These added rows carry branch 000, currency SGD, zero amount and
                                // zero percent, and are not the default. They are not in
                                // dtempBank, so the matching below does not see them.
                                Bank eBank = new Bank();

                                eBank.ID = "CHEQ";
                                eBank.Bank_Branch = "000";
                                eBank.Multi_Curr_Flag = "F";
                                eBank.CurrencyCode.Value = "SGD";
                                eBank.Employee.No = empCode;

                                eBank.Amount = 0;
                                eBank.Percent_ = 0;
                                eBank.Is_Delete = "0";
                                eBank.Is_Default = "F";
                                EmployeeBankDAL.InsertDefaultEmpBank(eBank, dbConnect);
                            }

                            if (bnkCode1.ToUpper() != "CASH" && bnkCode2.ToUpper() != "CASH")
                            {
                                Bank eBank = new Bank();

                                eBank.ID = "CASH";
                                eBank.Bank_Branch = "000";
                                eBank.Multi_Curr_Flag = "F";
                                eBank.CurrencyCode.Value = "SGD";
                                eBank.Employee.No = empCode;

                                eBank.Amount = 0;
                                eBank.Percent_ = 0;
                                eBank.Is_Delete = "0";
                                eBank.Is_Default = "F";
                                EmployeeBankDAL.InsertDefaultEmpBank(eBank, dbConnect);
                            }

                        }


                        // needAdd is true when any imported row has no exact match among the
                        // existing rows. With no existing rows it is true and the update and
                        // insert block always runs.
                        needAdd = false;
                        // A match needs all four trimmed strings to be equal, so percent is
                        // compared as text. For example, a stored "50.00" against an imported "50"
                        // counts as a mismatch and sends the employee down the update path.
                        foreach (DataRow eBankRow in dt.Rows)
                        {
                            string bnkCode = eBankRow["BANK_ID"].ToString().Trim();
                            string bnkBranch = eBankRow["BANK_BRANCH"].ToString().Trim();
                            string bnkAccountNo = eBankRow["BANK_AC_NO"].ToString().Trim();
                            string percentBank = eBankRow["PERCENT_"].ToString().Trim();
                            bool matched = false;

                            foreach (DataRow dataRow in dtempBank.Rows)
                            {
                                string transactionID = dataRow["TRANSACTIONID"].ToString().Trim();
                                string transBankCode = dataRow["BANK_ID"].ToString().Trim();
                                string transBnkBranch = dataRow["BANK_BRANCH"].ToString().Trim();
                                string transBnkAcNo = dataRow["BANK_AC_NO"].ToString().Trim();
                                string transPercentBank = dataRow["PERCENT_"].ToString().Trim();

                                if (transBankCode == bnkCode && transBnkBranch == bnkBranch && bnkAccountNo == transBnkAcNo && percentBank == transPercentBank)
                                    matched = true;
                            }
                            if (!matched)
                                needAdd = true;
                        }


                        // When both imported rows already match stored rows exactly, nothing below
                        // runs, so neither the Is_Default flags nor the employee's bank are
                        // rewritten.
                        if (needAdd)
                        {
                            // Each flag records that an imported bank has claimed a stored row. A
                            // claimed bank updates at most one stored row and is not inserted
                            // afterwards.
                            bool hasUpdateBankCode1 = false;
                            bool hasUpdateBankCode2 = false;

                            // Stored rows are visited in table order, and each takes the first
                            // branch it fits, from the tightest match (code, branch and account)
                            // to the loosest (code only), with bank 1 tried before bank 2 at each
                            // level. Because order rules, an earlier looser match can claim a bank
                            // before a later exact row is seen. Example: stored A/001/X then
                            // A/001/Y with imported bank 1 A/001/Y: the first row is claimed on
                            // code and branch and given account Y, and the second falls to the
                            // zero-percent branch.
                            foreach (DataRow dataRow in dtempBank.Rows)
                            {
                                string transactionID = dataRow["TRANSACTIONID"].ToString().Trim();
                                string transBankCode = dataRow["BANK_ID"].ToString().Trim();
                                string transBnkBranch = dataRow["BANK_BRANCH"].ToString().Trim();
                                string transBnkAcNo = dataRow["BANK_AC_NO"].ToString().Trim();
                                string transPercentBank = dataRow["PERCENT_"].ToString().Trim();


                                if (transBankCode == bnkCode1 && transBnkBranch == bnkBranch1 && transBnkAcNo == bnkAccountNo1 && !hasUpdateBankCode1)
                                {
                                    Bank eBankPercent = new Bank();

                                    // On an exact code, branch and account match, only
                                    // TransactionID, percent and the default flag are set, so only
                                    // those change. Bank 1 always becomes the default (T).
                                    eBankPercent.TransactionID = Convert.ToInt32(transactionID);

                                    eBankPercent.Percent_ = Convert.ToDouble(percentBank1);
                                    eBankPercent.Is_Default = "T";

                                    EmployeeBankDAL.UpdateEmpBankApiInfo(eBankPercent, dbConnect);
                                    hasUpdateBankCode1 = true;
                                }

                                else if (transBankCode == bnkCode2 && transBnkBranch == bnkBranch2 && transBnkAcNo == bnkAccountNo2 && !hasUpdateBankCode2)
                                {
                                    Bank eBankPercent = new Bank();

                                    eBankPercent.TransactionID = Convert.ToInt32(transactionID);

                                    // Bank 2 is always written as non-default (F), whatever level
                                    // it matches on.
                                    eBankPercent.Percent_ = Convert.ToDouble(percentBank2);
                                    eBankPercent.Is_Default = "F";

                                    EmployeeBankDAL.UpdateEmpBankApiInfo(eBankPercent, dbConnect);
                                    hasUpdateBankCode2 = true;
                                }

                                else if (transBankCode == bnkCode1 && transBnkBranch == bnkBranch1 && !hasUpdateBankCode1)
                                {
                                    // Same code and branch but a different account: the stored row
                                    // is kept, and its account number is overwritten with the
                                    // imported one along with the percent.
                                    Bank eBankPercent = new Bank();

                                    eBankPercent.TransactionID = Convert.ToInt32(transactionID);
                                    eBankPercent.Percent_ = Convert.ToDouble(percentBank1);
                                    eBankPercent.Bank_Ac_No = bnkAccountNo1;
                                    eBankPercent.Is_Default = "T";

                                    EmployeeBankDAL.UpdateEmpBankApiInfo(eBankPercent, dbConnect);
                                    hasUpdateBankCode1 = true;
                                }

                                else if (transBankCode == bnkCode2 && transBnkBranch == bnkBranch2 && !hasUpdateBankCode2)
                                {
                                    Bank eBankPercent = new Bank();

                                    eBankPercent.TransactionID = Convert.ToInt32(transactionID);
                                    eBankPercent.Percent_ = Convert.ToDouble(percentBank2);
                                    eBankPercent.Bank_Ac_No = bnkAccountNo2;
                                    eBankPercent.Is_Default = "F";

                                    EmployeeBankDAL.UpdateEmpBankApiInfo(eBankPercent, dbConnect);
                                    hasUpdateBankCode2 = true;
                                }

                                else if (transBankCode == bnkCode1 && !hasUpdateBankCode1)
                                {
                                    // On a code-only match, branch and account are both
                                    // overwritten, so the existing stored row takes on the
                                    // imported details and no new row is added.
                                    Bank eBankPercent = new Bank();

                                    eBankPercent.TransactionID = Convert.ToInt32(transactionID);
                                    eBankPercent.Percent_ = Convert.ToDouble(percentBank1);
                                    eBankPercent.Bank_Ac_No = bnkAccountNo1;
                                    eBankPercent.Bank_Branch = bnkBranch1;
                                    eBankPercent.Is_Default = "T";

                                    EmployeeBankDAL.UpdateEmpBankApiInfo(eBankPercent, dbConnect);
                                    hasUpdateBankCode1 = true;
                                }

                                else if (transBankCode == bnkCode2 && !hasUpdateBankCode2)
                                {
                                    Bank eBankPercent = new Bank();

                                    eBankPercent.TransactionID = Convert.ToInt32(transactionID);
                                    eBankPercent.Percent_ = Convert.ToDouble(percentBank2);
                                    eBankPercent.Bank_Ac_No = bnkAccountNo2;
                                    eBankPercent.Bank_Branch = bnkBranch2;
                                    eBankPercent.Is_Default = "F";

                                    EmployeeBankDAL.UpdateEmpBankApiInfo(eBankPercent, dbConnect);
                                    hasUpdateBankCode2 = true;
                                }
                                else
                                {
                                    // Stored rows that neither bank claimed, including rows whose
                                    // bank was already claimed by an earlier row, are kept but set
                                    // to zero percent and non-default rather than deleted.
                                    Bank eBankPercent1 = new Bank();

                                    eBankPercent1.TransactionID = Convert.ToInt32(transactionID);
                                    eBankPercent1.Percent_ = Convert.ToDouble(0);


                                    eBankPercent1.Is_Default = "F";

                                    EmployeeBankDAL.UpdateEmpBankApiInfo(eBankPercent1, dbConnect);
                                }

                            }

                            // An imported bank that claimed no stored row is inserted with its own
                            // branch, account and percent, and bank 1 is inserted as the default.
                            // With no stored rows, both banks are inserted here, alongside any
                            // CHEQ or CASH rows added above.
                            if (!hasUpdateBankCode1)
                            {
                                Bank eBank = new Bank();

                                eBank.ID = bnkCode1;
                                eBank.Bank_Branch = bnkBranch1;
                                eBank.Bank_Ac_No = bnkAccountNo1;
                                eBank.Multi_Curr_Flag = "F";
                                eBank.CurrencyCode.Value = "SGD";
                                eBank.Employee.No = empCode;

                                eBank.Amount = 0;
                                eBank.Percent_ = Convert.ToDouble(percentBank1);
                                eBank.Is_Delete = "0";
                                eBank.Is_Default = "T";
                                EmployeeBankDAL.InsertDefaultEmpBankWithAccountNo(eBank, dbConnect);
                            }
                            // Bank 2 is inserted as non-default, with the same SGD currency and
                            // zero amount as bank 1.
                            if (!hasUpdateBankCode2)
                            {
                                Bank eBank = new Bank();

                                eBank.ID = bnkCode2;
                                eBank.Bank_Branch = bnkBranch2;
                                eBank.Bank_Ac_No = bnkAccountNo2;
                                eBank.Multi_Curr_Flag = "F";
                                eBank.CurrencyCode.Value = "SGD";
                                eBank.Employee.No = empCode;

                                eBank.Amount = 0;
                                eBank.Percent_ = Convert.ToDouble(percentBank2);
                                eBank.Is_Delete = "0";
                                eBank.Is_Default = "F";
                                EmployeeBankDAL.InsertDefaultEmpBankWithAccountNo(eBank, dbConnect);
                            }

                            // Bank 1's code, account and branch are passed with the employee
                            // number to EmployeeDAL.UpdateEmpBankByBank. This happens only when
                            // needAdd was true.
                            Bank eBankPercentCheck = new Bank();

                            eBankPercentCheck.Employee.No = empCode;
                            eBankPercentCheck.Bank_ID = bnkCode1;
                            eBankPercentCheck.Bank_Ac_No = bnkAccountNo1;
                            eBankPercentCheck.Bank_Branch = bnkBranch1;

                            EmployeeDAL.UpdateEmpBankByBank(eBankPercentCheck, dbConnect);

                        }
                    }

                    else
                    {
                        // Any status other than NEW or UPDATE removes every stored bank row for
                        // the employee, with one DeleteEmpBank call per TRANSACTIONID; this branch
                        // inserts nothing.
                        if (dtempBank != null && dtempBank.Rows.Count > 0)
                        {
                            foreach (DataRow dataRow in dtempBank.Rows)
                            {

                                // TRANSACTIONID must convert to an int. A blank or non-numeric
                                // value makes Convert.ToInt32 throw, and by then earlier rows may
                                // already have been deleted.
                                int transactionID = Convert.ToInt32(dataRow["TRANSACTIONID"].ToString());
                                Bank bank = new Bank();
                                bank.TransactionID = transactionID;
                                EmployeeBankDAL.DeleteEmpBank(bank, dbConnect);
                            }
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                // Exceptions from the lookup, conversions and DAL calls go back to the caller, and
                // writes made before the failure are not undone by this method.
                throw ex;
            }
        }


        /// <summary>
        /// Records problems on the imported row (data) instead of throwing: IMPORT_STATUS becomes
        /// Fail and each message is appended to IMPORT_MESSAGE. Columns are checked in dt's column
        /// order, which matters for NEW_IC and FUND_AC_NO. For the lookups, dtCode needs CODE and
        /// CATEGORY columns and dtPgm needs a PAYGROUP column. Row appears only in message text.
        /// </summary>
        private void ApiValidateImportEmployee(System.Data.DataTable dt, DataRow data, DataTable dtCode, DataTable dtPgm, string Country, string SkipValidateIC, int Row, DbConnect DbConn)
        {
            try
            {

                bool isForeigner = false;
                bool isForeignerDisableUpdateOnWP = false;
                string emplopyer_uen_validation_msg = string.Empty;
                decimal parsedDecimal;
                DateTime parsedDate;

                // Every field is read up front, so data's table must contain all of these columns
                // even if dt lacks some. A missing column makes the indexer throw before any check
                // runs.
                string empNo = data["EMP_NO"].ToString().Trim();
                string empName = data["EMP_NAME"].ToString().Trim();
                string isSemiMonthly = data["IS_SEMI_MTH"].ToString().Trim();
                string payType = data["PAY_TYPE"].ToString().Trim();
                string payGroup = data["PAY_GROUP"].ToString().Trim();
                string daysWorkPerWeek = data["DAY_WORK_PERWEEK"].ToString().Trim();
                string hoursWorkPerYear = data["HRS_WORK_PERYEAR"].ToString().Trim();
                string dob = data["DOB"].ToString().Trim();
                string gender = data["SEX"].ToString().Trim();
                string martialStatus = data["MARITAL_STATUS"].ToString().Trim();
                string sexTitle = data["SEX_TITLE"].ToString().Trim();
                string raceCode = data["RACE_CODE"].ToString().Trim();
                string raceFundCode = data["RFUND_CODE1"].ToString().Trim();
                string raceCPFCode = data["RFUND_CODE2"].ToString().Trim();
                string nationCode = data["NATIONAL_CODE"].ToString().Trim();
                string citizenCode = data["CITIZEN_CODE"].ToString().Trim();
                string religionCode = data["RELIGION_CODE"].ToString().Trim();
                string retireAge = data["RETIRE_AGE"].ToString().Trim();
                string retireAgeDate = data["RETIRE_AGE_DATE"].ToString().Trim();
                string newIC = data["NEW_IC"].ToString().Trim();
                string fundAccNo = data["FUND_AC_NO"].ToString().Trim();
                string incomeTaxAccNo = data["INCOME_TAX_AC_NO"].ToString().Trim();
                string fundLevy = data["FUND_LEVY"].ToString().Trim();
                string iPassAccNo = data["EMP_PASS_AC_NO"].ToString().Trim();
                string iPassIssueDate = data["EMP_PASS_ISSUE_DATE"].ToString().Trim();
                string iPassExpiryDate = data["EMP_PASS_EXPIRY"].ToString().Trim();
                string iPassCancelDate = data["EMP_PASS_CANCEL"].ToString().Trim();
                string fWLtoPRDate = data["FWL_TO_PR_DATE"].ToString().Trim();
                string PRApprovedDate = data["PR_APPROVE_DATE"].ToString().Trim();
                string WPDuration = data["WORKPERMIT_DURATION"].ToString().Trim();
                string Location = data["LOCATION_CODE"].ToString().Trim();
                string Branch = data["BRANCH_CODE"].ToString().Trim();

                // Each column gets its own msg. Checks are keyed on the trimmed, upper-cased
                // column name, so the case of the name does not matter, and columns not named
                // below are ignored.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    string msg = string.Empty;



                    string cols = dt.Columns[i].ColumnName.ToString().Trim().ToUpper();





                    // This chain holds the blank and format rules, and at most one branch of it
                    // runs for each column.
                    if (cols == "EMP_NO" && empNo == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Employee's Number cannot blank.\r\n";
                    }
                    else if (cols == "EMP_NAME" && empName == string.Empty)
                    {


                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Employee’s full name as in NRIC / WP cannot blank.\r\n";
                    }
                    else if (cols == "IS_SEMI_MTH")
                    {
                        // Only upper-case F or T is accepted, so "t" fails.
                        if (isSemiMonthly == string.Empty)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Is employee paid semi-monthly? cannot blank.\r\n";
                        }
                        else if (isSemiMonthly != "F" && isSemiMonthly != "T")
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Invalid Is employee paid semi-monthly? F = Monthly, T = Semi-Monthly. \r\n";
                        }
                    }
                    else if (cols == "PAY_TYPE" && payType == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Pay Type cannot blank.\r\n";
                    }
                    else if (cols == "PAY_GROUP" && payGroup == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Pay Group cannot blank.\r\n";
                    }
                    else if (cols == "DAY_WORK_PERWEEK")
                    {
                        if (daysWorkPerWeek == "")
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Day Work Per Week cannot blank.\r\n";
                        }
                        else if (!decimal.TryParse(daysWorkPerWeek, out parsedDecimal) || parsedDecimal <= 0)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Day Work Per Week must be > 0.\r\n";
                        }
                    }
                    else if (cols == "HRS_WORK_PERYEAR")
                    {
                        if (hoursWorkPerYear == string.Empty)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Hours Work Per Year cannot blank.\r\n";
                        }
                        else if (!decimal.TryParse(hoursWorkPerYear, out parsedDecimal) || parsedDecimal <= 0)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Hours Work Per Year must be > 0.\r\n";
                        }
                    }
                    else if (cols == "DOB")
                    {
                        if (dob == string.Empty)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Date of birth cannot blank.\r\n";
                        }
                        else if (!DateTime.TryParse(dob, out parsedDate) || parsedDate.Year < 1900)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Invalid date of birth.\r\n";
                        }
                    }
                    else if (cols == "SEX")
                    {
                        if (gender == string.Empty)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Gender cannot blank.\r\n";
                        }
                        else if (gender != "M" && gender != "F")
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Gender must be M or F only.\r\n";
                        }
                    }
                    else if (cols == "MARITAL_STATUS" && martialStatus == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Martial status cannot blank.\r\n";
                    }
                    else if (cols == "RACE_CODE" && raceCode == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Race code cannot blank.\r\n";
                    }
                    else if (cols == "RFUND_CODE1" && raceFundCode == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Fund Code 1 cannot blank.\r\n";
                    }
                    else if (cols == "RFUND_CODE2" && raceCPFCode == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Fund Code 2 cannot blank.\r\n";
                    }
                    else if (cols == "NATIONAL_CODE" && nationCode == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Nationality Code cannot blank.\r\n";
                    }
                    else if (cols == "CITIZEN_CODE" && citizenCode == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Citizen Code cannot blank.\r\n";
                    }
                    else if (cols == "RELIGION_CODE" && religionCode == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Religion Code cannot blank.\r\n";
                    }
                    else if (cols == "RETIRE_AGE")
                    {
                        // Retirement age accepts decimals such as 62.5; only blanks, non-numbers
                        // and values of zero or less are rejected.
                        if (retireAge == "")
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Retirement age cannot blank.\r\n";
                        }
                        else if (!decimal.TryParse(retireAge, out parsedDecimal) || parsedDecimal <= 0)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Invalid Retirement age.\r\n";
                        }
                    }
                    else if (cols == "RETIRE_AGE_DATE")
                    {
                        if (retireAgeDate == string.Empty)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Retirement Age Date cannot blank.\r\n";
                        }
                        else if (!DateTime.TryParse(retireAgeDate, out parsedDate) || parsedDate.Year < 1900)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Invalid Retirement Age Date.\r\n";
                        }
                    }
                    else if (cols == "NEW_IC")
                    {
                        if (newIC == string.Empty)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - NRIC/FIN cannot blank.\r\n";
                        }
                        else
                        {
                            // A SkipValidateIC value of exactly "1" bypasses ValidateIC. Either
                            // way, an IC starting with upper-case S or T sets isForeigner, but
                            // when ValidateIC returns a message the flag stays false.
                            if (SkipValidateIC != "1")
                            {
                                string checkMsg = ValidateIC(newIC);
                                if (checkMsg != string.Empty)
                                {
                                    msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - " + checkMsg + "\r\n";
                                }
                                else
                                {
                                    if (newIC.Substring(0, 1) == "S" || newIC.Substring(0, 1) == "T")
                                    {
                                        isForeigner = true;
                                    }
                                }
                            }
                            else
                            {
                                if (newIC.Substring(0, 1) == "S" || newIC.Substring(0, 1) == "T")
                                {
                                    isForeigner = true;
                                }
                            }
                        }

                    }
                    else if (cols == "FUND_AC_NO" && isForeigner && fundAccNo == string.Empty)
                    {
                        // isForeigner is set only once the NEW_IC column has been visited. This
                        // check therefore fires only when NEW_IC comes before FUND_AC_NO in dt's
                        // columns; otherwise a blank FUND_AC_NO passes.
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Cpf Account Number cannot blank.\r\n";
                    }
                    else if (cols == "INCOME_TAX_AC_NO" && incomeTaxAccNo == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Income Tax Identification number (TIN) cannot blank.\r\n";
                    }
                    else if (cols == "FUND_LEVY" && fundLevy == string.Empty)
                    {
                        msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - CPF/Foreign Levy status code cannot blank.\r\n";
                    }


                    // These work-permit rules are separate ifs outside the chain. They apply when
                    // NEW_IC does not start with upper-case S or T, including when NEW_IC is
                    // blank. They test the raw NEW_IC text rather than isForeigner, so column
                    // order and SkipValidateIC do not affect them.
                    if (!newIC.StartsWith("S", StringComparison.Ordinal) && !newIC.StartsWith("T", StringComparison.Ordinal))
                    {
                        if ((cols == "EMP_PASS_AC_NO") && (string.IsNullOrEmpty(iPassAccNo)))
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Work Permit number cannot blank.\r\n";

                        }
                        if ((cols == "EMP_PASS_ISSUE_DATE") && (string.IsNullOrEmpty(iPassIssueDate)))
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Work Permit Issue Date cannot blank.\r\n";

                        }
                        if ((cols == "EMP_PASS_EXPIRY") && (string.IsNullOrEmpty(iPassExpiryDate)))
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Work Permit Expiry Date cannot blank.\r\n";

                        }
                        if ((cols == "EMP_PASS_CANCEL") && (string.IsNullOrEmpty(iPassExpiryDate)) && isForeignerDisableUpdateOnWP)
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Work Permit Expiry Date cannot blank.\r\n";
                        }

                        // FWL_TO_PR_DATE and PR_APPROVE_DATE are required only when FUND_LEVY is
                        // exactly PR.
                        if ((cols == "FWL_TO_PR_DATE") && (string.IsNullOrEmpty(fWLtoPRDate)) && fundLevy == "PR")
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - FWL to PR Date cannot blank.\r\n";

                        }

                        if ((cols == "PR_APPROVE_DATE") && (string.IsNullOrEmpty(PRApprovedDate)) && fundLevy == "PR")
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - PR Approved Date cannot blank.\r\n";

                        }

                        if ((cols == "WORKPERMIT_DURATION") && (string.IsNullOrEmpty(WPDuration)))
                        {
                            msg += "Row number: " + Row.ToString() + ", Column: " + cols + " - Work Permit duration cannot blank.\r\n";

                        }
                    }



                    // Messages accumulate: a DBNull IMPORT_MESSAGE concatenates as empty text, and
                    // each failing column adds its own line, so one row can carry many messages.
                    if (msg != string.Empty)
                    {
                        data["IMPORT_STATUS"] = "Fail";
                        data["IMPORT_MESSAGE"] = data["IMPORT_MESSAGE"] + msg;


                    }
                    else
                    {
                        // Code lookups run only for a column that passed the blank and format
                        // checks. A blank PAY_GROUP therefore reports only the blank message and
                        // is not also reported as not found.
                        if (cols == "PAY_GROUP")
                        {
                            // Select builds its filter by placing the raw value between single
                            // quotes, and a match needs at least one returned row.
                            DataRow[] paygroupArr = dtPgm.Select("PAYGROUP='" + payGroup + "'");
                            if (paygroupArr == null || paygroupArr.Length == 0)
                            {
                                msg += "Pay group not found (" + payGroup + ") in Pay Group master setup.\r\n";
                            }
                        }

                        else if (cols == "PAY_TYPE")
                        {
                            // dtCode is one table of codes told apart by CATEGORY: PAT for pay
                            // type, plus MAS, SEX, RAC, FND (used for both fund codes), NAT, CTY,
                            // REL, LOC and BRH.
                            DataRow[] ptArr = dtCode.Select("CODE='" + payType + "' AND CATEGORY =" + "'PAT'");
                            if (ptArr == null || ptArr.Length == 0)
                            {
                                msg += "Pay Type not found (" + payType + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "MARITAL_STATUS")
                        {
                            DataRow[] msArr = dtCode.Select("CODE='" + martialStatus + "' AND CATEGORY =" + "'MAS'");
                            if (msArr == null || msArr.Length == 0)
                            {
                                msg += "Martial Status not found (" + martialStatus + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "SEX_TITLE")
                        {
                            // SEX_TITLE has no blank check above, so a blank title is still looked
                            // up as CODE='' and fails unless the SEX category holds an empty code.
                            DataRow[] stArr = dtCode.Select("CODE='" + sexTitle + "' AND CATEGORY =" + "'SEX'");
                            if (stArr == null || stArr.Length == 0)
                            {
                                msg += "Title not found (" + sexTitle + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "RACE_CODE")
                        {
                            DataRow[] rArr = dtCode.Select("CODE='" + raceCode + "' AND CATEGORY =" + "'RAC'");
                            if (rArr == null || rArr.Length == 0)
                            {
                                msg += "Race code not found (" + raceCode + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "RFUND_CODE1")
                        {
                            DataRow[] frArr = dtCode.Select("CODE='" + raceFundCode + "' AND CATEGORY =" + "'FND'");
                            if (frArr == null || frArr.Length == 0)
                            {
                                msg += "Fund code 1 not found (" + raceFundCode + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "RFUND_CODE2")
                        {
                            DataRow[] fcArr = dtCode.Select("CODE='" + raceCPFCode + "' AND CATEGORY =" + "'FND'");
                            if (fcArr == null || fcArr.Length == 0)
                            {
                                msg += "Fund code 2 not found (" + raceCPFCode + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "NATIONAL_CODE")
                        {
                            DataRow[] nArr = dtCode.Select("CODE='" + nationCode + "' AND CATEGORY =" + "'NAT'");
                            if (nArr == null || nArr.Length == 0)
                            {
                                msg += "National code not found (" + nationCode + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "CITIZEN_CODE")
                        {
                            DataRow[] cArr = dtCode.Select("CODE='" + citizenCode + "' AND CATEGORY =" + "'CTY'");
                            if (cArr == null || cArr.Length == 0)
                            {
                                msg += "Citizenship code not found (" + citizenCode + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "RELIGION_CODE")
                        {
                            DataRow[] rlArr = dtCode.Select("CODE='" + religionCode + "' AND CATEGORY =" + "'REL'");
                            if (rlArr == null || rlArr.Length == 0)
                            {
                                msg += "Religion code not found (" + religionCode + ") in Code setup.\r\n";
                            }
                        }

                        else if (cols == "LOCATION_CODE" && !string.IsNullOrEmpty(Location))
                        {
                            // Location and branch are optional: a blank value skips the lookup,
                            // and only a filled value must exist in Code setup.
                            DataRow[] ldArr = dtCode.Select("CODE='" + Location + "' AND CATEGORY =" + "'LOC'");
                            if (ldArr == null || ldArr.Length == 0)
                            {
                                msg += "Location code not found (" + Location + ") in Code setup.\r\n";
                            }
                        }
                        else if (cols == "BRANCH_CODE" && !string.IsNullOrEmpty(Branch))
                        {
                            DataRow[] bhArr = dtCode.Select("CODE='" + Branch + "' AND CATEGORY =" + "'BRH'");
                            if (bhArr == null || bhArr.Length == 0)
                            {
                                msg += "Branch code not found (" + Branch + ") in Code setup.\r\n";
                            }
                        }




                        // Lookup messages lack the Row number and Column prefix that the format
                        // messages carry.
                        if (msg != string.Empty)
                        {
                            data["IMPORT_STATUS"] = "Fail";
                            data["IMPORT_MESSAGE"] = data["IMPORT_MESSAGE"] + msg;

                        }
                    }




                }
            }
            catch (Exception ex)
            {
                // Validation failures are recorded on the row; only unexpected errors, such as a
                // column missing from data or dtCode, reach the caller.
                throw ex;
            }

        }



    }
}
