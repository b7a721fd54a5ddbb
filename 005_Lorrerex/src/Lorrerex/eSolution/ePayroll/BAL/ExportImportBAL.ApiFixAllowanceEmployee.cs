/*
 * Imports rows sent through the API for two kinds of record: employee fixed allowances, and
 * employees together with their bank accounts. Each row carries a RECORD_STATUS of NEW, UPDATE or
 * DELETE. Both methods make two passes over the same DataTable. The first pass validates every row
 * and writes "Fail" and a message into IMPORT_STATUS and IMPORT_MESSAGE of each bad row; only when
 * no row failed does the second pass insert, update or delete against EMP_ALW or EMPLOYEE and
 * write an audit line. The employee import also checks the rows of dtBank that share an EMP_NO,
 * then hands each row that did not fail to ApiProcessBank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {

        //IN306
        #region API
        private DataTable ApiProcessImportFixAllowance(ref DataTable dt, string UserID)
        {
            // A null or empty table returns null. Any other input returns the same dt, with
            // per-row results written into it; dt itself is never reassigned, so the caller also
            // sees the changes through the table it passed in.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                AllowanceDAL dalAllow = new AllowanceDAL();
                SQLDAL dalSQL = new SQLDAL();
                EmployeeAllowanceDAL dalEmpAllow = new EmployeeAllowanceDAL();

                try
                {
                    // The three bookkeeping column names, passed with the row to every insert and
                    // update built by ConstructSqlStatementFromDataRowAndInsertUpdate.
                    string[] CaptureField = { "RECORD_STATUS", "IMPORT_STATUS", "IMPORT_MESSAGE" };

                    //Validation
                    int iValidation = 0;
                    // iValidation grows only for rows that pass every check, and it is the number
                    // quoted in each "Row number" message. isInvalid records whether any row
                    // failed, so the process pass can be skipped.
                    bool isInvalid = false;
                    foreach (DataRow dr in dt.Rows)
                    {
                        string recStatus = dr["RECORD_STATUS"].ToString().Trim().ToUpper();
                        string emp_no = dr["EMP_NO"].ToString().Trim();
                        string fixed_allowcode = dr["ALLOW_CODE"].ToString().Trim();
                        // The year comes from the clock, not from the row, so the ALLOWNCE lookup
                        // below only finds allowance codes set up for the current year.
                        string fixed_year = DateTime.Now.Year.ToString();
                        string fixed_pcb = dr["IS_PCB"].ToString().Trim();
                        string fixed_pay_monthly = dr["IS_PAY_MONTHLY"].ToString().Trim().ToUpper();
                        string fixed_curr = dr["CURR_CODE"].ToString().Trim();
                        string fixed_amt = dr["AMT"].ToString().Trim();
                        string eff_date = dr["EFFDATE"].ToString();
                        string start_date = dr["STARTDATE"].ToString();

                        string result = "";
                        // Messages accumulate in result, so one row can report several problems at
                        // once. A blank status also adds "Invalid status code." because "" is none
                        // of the three allowed values.
                        if (recStatus == "")
                            result += "Status code cannot blank.\r\n";
                        if (recStatus != "NEW" && recStatus != "UPDATE" && recStatus != "DELETE")
                            result += "Invalid status code.";
                        if (emp_no == "")
                            result = result + "Row number: " + iValidation.ToString() + "- Employee number cannot blank.";
                        if (fixed_allowcode == "")
                            result = result + "Row number: " + iValidation.ToString() + "- Allowance code cannot blank.";
                        DateTime parsedDate;
                        // An empty date is allowed and skips the check; only text that is present
                        // must parse with DateTime.TryParse, which uses the current culture.
                        if (eff_date != string.Empty && !DateTime.TryParse(eff_date, out parsedDate))
                            result = result + "Row number: " + iValidation.ToString() + "- Effective date is not a valid date.";
                        if (start_date != string.Empty && !DateTime.TryParse(start_date, out parsedDate))
                            result = result + "Row number: " + iValidation.ToString() + "- Start date is not a valid date.";
                        // These field checks apply only to NEW and UPDATE, so a DELETE row needs
                        // just a status, employee number, allowance code and parseable dates.
                        // IS_PAY_MONTHLY was upper-cased when read, so "t" passes as "T".
                        if (recStatus == "NEW" || recStatus == "UPDATE")
                        {
                            if (fixed_pcb == "")
                                result = result + "Row number: " + iValidation.ToString() + "- Is Pcb (Amount or Rate) type cannot blank.";
                            if (fixed_pay_monthly != "T" && fixed_pay_monthly != "F" && fixed_pay_monthly != "S")
                                result = result + "Row number: " + iValidation.ToString() + "- Is pay month (Pay cycle) should be T - End cycle, F - Mid Month cycle, S - Special cycle";
                            if (fixed_curr == "")
                                result = result + "Row number: " + iValidation.ToString() + "- Currency code cannot blank.";
                            // The amount is compared as text, so "0" fails while "0.00" or "00"
                            // pass this check.
                            if (fixed_amt == "" || fixed_amt == "0")
                                result = result + "Row number: " + iValidation.ToString() + "-Amount cannot blank.";
                        }
                            

                        // Any collected message marks the row failed and skips the database
                        // lookups for that row.
                        if (result != string.Empty)
                        {
                            dr["IMPORT_STATUS"] = "Fail";
                            dr["IMPORT_MESSAGE"] = result;
                            isInvalid = true;
                        }
                        else
                        {
                            List<Search> searchList = new List<Search>();
                            Search searchFilter = new Search();


                            //check employee table-----------------------
                            //---------------------------------------------------------------
                            searchList = new List<Search>();
                            searchFilter = new Search();
                            searchFilter.SearchType = "EMP_NO";
                            searchFilter.SearchParam = emp_no;
                            searchList.Add(searchFilter);
                            // emp_no cannot be empty at this point, because a blank number would
                            // already have put text into result. The filter list is built first
                            // and reused only for this EMPLOYEE lookup.
                            if (emp_no != string.Empty)
                            {
                                bool isExist = dalSQL.HasRecord(zo, searchList, "EMPLOYEE");
                                if (!isExist)
                                {
                                    dr["IMPORT_STATUS"] = "Fail";
                                    dr["IMPORT_MESSAGE"] = "Row number: " + iValidation.ToString() + "- Employee No not found in Employee Table:" + emp_no;
                                    isInvalid = true;
                                    // A lookup failure replaces the message rather than appending
                                    // to it, and continue leaves iValidation unchanged for this
                                    // row.
                                    continue;
                                }
                            }

                            //Check Allowance Table-------------------------
                            //---------------------------------------------------------------
                            if (fixed_allowcode != string.Empty && fixed_year != string.Empty)
                            {
                                searchList = new List<Search>();
                                searchFilter = new Search();
                                searchFilter.SearchType = "ALLOW_CODE";
                                searchFilter.SearchParam = fixed_allowcode;
                                searchList.Add(searchFilter);
                                searchFilter = new Search();
                                searchFilter.SearchType = "YEAR";
                                searchFilter.SearchParam = fixed_year;
                                searchList.Add(searchFilter);
                                // The two filters are combined in one HasRecord call, so the code
                                // must exist for this exact year.
                                bool isExist = dalSQL.HasRecord(zo, searchList, "ALLOWNCE");
                                if (!isExist)
                                {
                                    dr["IMPORT_STATUS"] = "Fail";
                                    dr["IMPORT_MESSAGE"] = "Row number: " + iValidation.ToString() + " -Allowance code not found in Allowance Table:" + fixed_allowcode;
                                    isInvalid = true;
                                    continue;
                                }
                            }
                            iValidation++;
                        }
                    }

                    // A single failed row stops the import before any write, so validation is
                    // all-or-nothing. Rows that passed keep whatever IMPORT_STATUS they arrived
                    // with.
                    if (isInvalid)
                        return dt; //dt will contain the error message

                    //PROCESS
                    //---------------------------------------------------------------
                    foreach (DataRow dr in dt.Rows)
                    {

                        // The values are read again exactly as in validation, so each date here is
                        // either empty or known to parse.
                        string recStatus = dr["RECORD_STATUS"].ToString().Trim().ToUpper();
                        string emp_no = dr["EMP_NO"].ToString().Trim();
                        string fixed_allowcode = dr["ALLOW_CODE"].ToString().Trim();
                        string fixed_year = DateTime.Now.Year.ToString();
                        string fixed_pcb = dr["IS_PCB"].ToString().Trim();
                        string fixed_pay_monthly = dr["IS_PAY_MONTHLY"].ToString().Trim().ToUpper();
                        string fixed_curr = dr["CURR_CODE"].ToString().Trim();
                        string fixed_amt = dr["AMT"].ToString().Trim();
                        string eff_date = dr["EFFDATE"].ToString();
                        string start_date = dr["STARTDATE"].ToString();

                        List<Search> searchList = new List<Search>();
                        Search searchFilter = new Search();

                        bool isRecordExist = false;
                        string sqlStmt = string.Empty;
                        DataColumnCollection columns = dt.Columns;

                        // Slots 0 to 3 are filled only when an EMP_ALW row already exists; for a
                        // NEW row both arrays stay all null when handed to the insert.
                        string[] keyFields = new string[5];
                        string[] keyValues = new string[5];

                        //For Fixed Allowance
                        //---------------------------------------------------------------
                        searchList = new List<Search>();
                        searchFilter = new Search();
                        searchFilter.SearchType = "ALLOW_CODE";
                        searchFilter.SearchParam = fixed_allowcode;
                        // Together with the two date filters below, this identifies one EMP_ALW
                        // row by four fields.
                        searchList.Add(searchFilter);
                        searchFilter = new Search();
                        searchFilter.SearchType = "EMP_NO";
                        searchFilter.SearchParam = emp_no;
                        searchList.Add(searchFilter);
                        searchFilter = new Search();
                        searchFilter.SearchType = "EFFDATE";
                        // An empty date becomes the literal "IS NULL" so the lookup matches rows
                        // where that column is null. Any non-empty text was already checked as a
                        // date during validation.
                        searchFilter.SearchParam = eff_date == string.Empty ? "IS NULL" : Convert.ToDateTime(eff_date).ToString("yyyy-MM-dd");
                        searchList.Add(searchFilter);
                        searchFilter = new Search();
                        searchFilter.SearchType = "STARTDATE";
                        searchFilter.SearchParam = start_date == string.Empty ? "IS NULL" : Convert.ToDateTime(start_date).ToString("yyyy-MM-dd");
                        searchList.Add(searchFilter);
                        // A match needs all four fields to agree. The same allowance code with a
                        // different start date therefore counts as a different record, which NEW
                        // can insert and UPDATE or DELETE will not find.
                        if (dalSQL.HasRecord(zo, searchList, "EMP_ALW"))
                        {
                            isRecordExist = true;
                            keyFields[0] = "EMP_NO";
                            keyValues[0] = emp_no;

                            keyFields[1] = "ALLOW_CODE";
                            keyValues[1] = fixed_allowcode;

                            keyFields[2] = "EFFDATE";
                            // Key values hold an empty date as "", not the "IS NULL" used in the
                            // lookup filter above. A parsed date is normalised to yyyy-MM-dd text.
                            // These are the values used by the update and by the four-key delete.
                            keyValues[2] = eff_date == string.Empty ? "" : Convert.ToDateTime(eff_date).ToString("yyyy-MM-dd");

                            keyFields[3] = "STARTDATE";
                            keyValues[3] = start_date == string.Empty ? "" : Convert.ToDateTime(start_date).ToString("yyyy-MM-dd");
                        }

                        // NEW requires that no match exists, while UPDATE and DELETE require one.
                        // A mismatch only marks this row failed, and the loop goes on, so the
                        // other rows are still written.
                        if (recStatus == "NEW")
                        {
                            if (isRecordExist)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Fixed allowance code already exist:" + fixed_allowcode;
                            }
                            else
                            {
                                // sqlStmt is passed by ref, and on failure its text becomes the
                                // row's message.
                                bool isSuccess = ConstructSqlStatementFromDataRowAndInsertUpdate(ref sqlStmt, columns, 'I', "EMP_ALW", keyFields, keyValues, CaptureField, dr);
                                if (!isSuccess)
                                {
                                    dr["IMPORT_STATUS"] = "Fail";
                                    dr["IMPORT_MESSAGE"] = sqlStmt;
                                }
                                else
                                {
                                    dr["IMPORT_STATUS"] = "Success";
                                    dr["IMPORT_MESSAGE"] = "INSERT - " + fixed_allowcode + "," + emp_no;
                                    // The insert audit is written only after a successful insert,
                                    // with the allowance code as the new value.
                                    InserAndDeleteAuditCaputreByLine("API", true, emp_no, "EMP_ALW", "ALLOW_CODE", "", "", fixed_allowcode, "", zo, UserID);
                                }

                            }

                        }
                        else if (recStatus == "UPDATE")
                        {
                            if (!isRecordExist)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Fixed allowance code not found:" + fixed_allowcode;
                            }
                            else
                            {
                                //capture SQL for audit and log
                                string[] fieldList = dt.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
                                // The three bookkeeping columns are removed, so only data columns
                                // go to audit capture. The row is identified there by the same
                                // four-filter searchList used for the existence check.
                                fieldList = fieldList.Where(val => val != "RECORD_STATUS").ToArray();
                                fieldList = fieldList.Where(val => val != "IMPORT_STATUS").ToArray();
                                fieldList = fieldList.Where(val => val != "IMPORT_MESSAGE").ToArray();

                                // Audit capture is called before the update is written, and its
                                // return value is not used in this method.
                                UpdateAuditCaptureByRow("API", dr, fieldList, emp_no, searchList, "EMP_ALW", "", "", "", zo, UserID);

                                //***SQL for update***
                                dr["IMPORT_STATUS"] = "Success";
                                // Success is set first and is overwritten with the returned text
                                // if the update fails.
                                dr["IMPORT_MESSAGE"] = "UPDATE - " + fixed_allowcode + "," + emp_no;


                                bool isSuccess = ConstructSqlStatementFromDataRowAndInsertUpdate(ref sqlStmt, columns, 'U', "EMP_ALW", keyFields, keyValues, CaptureField, dr);
                                if (!isSuccess)
                                {
                                    dr["IMPORT_STATUS"] = "Fail";
                                    dr["IMPORT_MESSAGE"] = sqlStmt;
                                }
                            }
                        }
                        else if (recStatus == "DELETE")
                        {
                            if (!isRecordExist)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Fixed allowance code not found:" + fixed_allowcode;
                            }
                            else
                            {
                                //***SQL for delete***
                                EmployeeAllowanceDAL dalEmpAlw = new EmployeeAllowanceDAL();
                                // Deletes by the four key values in the order EMP_NO, ALLOW_CODE,
                                // EFFDATE, STARTDATE, passing "" for an empty date. Success and
                                // the delete audit are set straight after the call.
                                dalEmpAlw.DeleteEmpAllowBy4KeyField(keyValues[0], keyValues[1], keyValues[2], keyValues[3], zo);
                                dr["IMPORT_STATUS"] = "Success";
                                // recStatus is already upper-cased, so the message reads, for
                                // example, "DELETE - A01,E100".
                                dr["IMPORT_MESSAGE"] = recStatus + " - " + fixed_allowcode + "," + emp_no;
                                InserAndDeleteAuditCaputreByLine("API", false, emp_no, "EMP_ALW", "ALLOW_CODE", "", "", fixed_allowcode, "", zo, UserID);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // Reached only after the process pass. Validation admits only the three known
            // statuses, so by now every row carries a status from one of the branches above.
            return dt;

        }

        /// <summary>
        /// Validates employee rows in dt together with their bank rows in dtBank, matched by
        /// EMP_NO, and then inserts, updates or deletes employees. Nothing is returned; the results
        /// are written into IMPORT_STATUS and IMPORT_MESSAGE of dt, and dtBank is also modified.
        /// </summary>
        private void ApiProcessImportEmployee(ref DataTable dt, ref DataTable dtBank, string UserID, DbConnect DbConn, AccessToken acc)
        {
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            else
            {
                EmployeeBAL balEmployee = new EmployeeBAL(DbConn);
                CodeDAL dalCode = new CodeDAL();
                SQLDAL dalSQL = new SQLDAL();
                ESETUP0DAL dalSetup = new ESETUP0DAL();
                EmployeeDAL dalEmp = new EmployeeDAL();
                PayGroupMasterDAL dalPaygroup = new PayGroupMasterDAL();
                EmployeeDAL clsEmp = new EmployeeDAL();
                BankDAL balBank = new BankDAL();

                // This overwrites the country on the caller's token as well. The same value
                // selects the bank master list below and is passed to ApiProcessBank.
                acc.Country = "SINGAPORE";

                // Three ePayroll setup values are read once per call: skipNricAlphabet for
                // validation and for deriving the fund number, noAutoLowerEmailAdd for address
                // updates, and epayroll_currency for bank processing.
                string skipNricAlphabet = dalSetup.GetValueByParameterAndCategory("ePayroll", "skip_nric_alphabet", zo);
                string noAutoLowerEmailAdd = dalSetup.GetValueByParameterAndCategory("ePayroll", "no_autolower_emailadd", zo);
                string epayroll_currency = dalSetup.GetValueByParameterAndCategory("ePayroll", "currency", zo);

                string pat_MAS_SEX_RAC_FND_NAT_CTY_REL_LOC_BRH = "PAT','MAS','SEX','RAC','FND','NAT','CTY','REL','LOC','BRH";
                // Codes for the ten groups named in the string and the current year's pay groups
                // are loaded once, then handed to ApiValidateImportEmployee for every row.
                DataTable dtCode = dalCode.LoadAllCode(pat_MAS_SEX_RAC_FND_NAT_CTY_REL_LOC_BRH, DbConn);
                Period pdYear = new Period();
                pdYear.Year = DateTime.Now.Year.ToString();
                DataTable dtPaygroup = dalPaygroup.LoadPayGroupByYear(pdYear, zo);

                BankMasterSetup bankSetup = new BankMasterSetup();
                bankSetup.COUNTRY = acc.Country;
                DataTable dtBankList = balBank.GetAllBankByCountryForBankSetup(bankSetup, zo);

                // These five columns are added to the caller's dtBank. If dtBank already has any
                // of these names, Add throws DuplicateNameException, so a given bank table can
                // pass through this method only once.
                dtBank.Columns.Add(new DataColumn("MULTI_CURR_FLAG", typeof(string)));
                dtBank.Columns.Add(new DataColumn("AMOUNT", typeof(decimal)));
                dtBank.Columns.Add(new DataColumn("IS_DEFAULT", typeof(string)));
                dtBank.Columns.Add(new DataColumn("IS_DELETE", typeof(string)));
                dtBank.Columns.Add(new DataColumn("CURR_CODE", typeof(string)));
                
                string[] CaptureField = { "RECORD_STATUS", "IMPORT_STATUS", "IMPORT_MESSAGE"};

                try
                {
                    //Validation
                    int iValidation = 0;
                    bool isInvalid = false;
                    foreach (DataRow dr in dt.Rows)
                    {
                        string emp_no = dr["EMP_NO"].ToString().Trim();
                        string recStatus = dr["RECORD_STATUS"].ToString().Trim().ToUpper();


                        // Status problems are reported one at a time here, unlike in the allowance
                        // import. A row with a bad status skips all further checks, including its
                        // bank rows.
                        if (recStatus == "")
                        {
                            dr["IMPORT_STATUS"] = "Fail";
                            dr["IMPORT_MESSAGE"] = "Status code cannot blank.";
                            isInvalid = true;
                        }
                        else if (recStatus != "NEW" && recStatus != "UPDATE" && recStatus != "DELETE")
                        {
                            dr["IMPORT_STATUS"] = "Fail";
                            dr["IMPORT_MESSAGE"] = "Invalid status code.";
                            isInvalid = true;
                        }
                        else
                        {
                            List<Search> searchList = new List<Search>();
                            Search searchFilter = new Search();
                            searchFilter.SearchType = "EMP_NO";
                            searchFilter.SearchParam = emp_no;
                            searchList.Add(searchFilter);

                            // Only DELETE rejects a blank employee number at this step, and its
                            // message shows the empty value. NEW and UPDATE rows go straight to
                            // ApiValidateImportEmployee.
                            if (recStatus == "DELETE" && emp_no == string.Empty)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Employee Number not found:" + emp_no;
                                isInvalid = true;
                            }
                            else
                            {
                                //Employee
                                ApiValidateImportEmployee(dt, dr, dtCode, dtPaygroup, "SINGAPORE", skipNricAlphabet, iValidation, zo);
                                // The validator reports a failure by setting IMPORT_STATUS on dr,
                                // so the status is read back here. Bank rows are checked only once
                                // the employee row itself has passed.
                                if (dr["IMPORT_STATUS"].ToString() == "Fail")
                                {
                                    isInvalid = true;
                                }
                                else
                                {
                                    // iBankCount numbers this employee's bank rows in table order.
                                    // Only the first two bank IDs are kept, for the cheque rule
                                    // below.
                                    int iBankCount = 0;
                                    string bank_id = "";
                                    string bank_id2 = "";
                                    foreach (DataRow drBank in dtBank.Rows)
                                    {
                                        if (emp_no != drBank["EMP_NO"].ToString().Trim())
                                            continue;

                                        iBankCount++;
                                        if (iBankCount == 1)
                                            bank_id = drBank["BANK_ID"].ToString().Trim();
                                        else if (iBankCount == 2)
                                            bank_id2 = drBank["BANK_ID"].ToString().Trim();

                                        string result2 = "";
                                        string bank = drBank["BANK_ID"].ToString().Trim();
                                        string branch = drBank["BANK_BRANCH"].ToString().Trim();
                                        string AC = drBank["BANK_AC_NO"].ToString().Trim();
                                        string percent = drBank["PERCENT_"].ToString().Trim();
                                        if (bank == string.Empty)
                                            result2 += "Bank ID cannot blank.";

                                        // CASH and CHEQ need no branch or account number. Their
                                        // branch is forced to "000" and written back into dtBank,
                                        // so the master lookup and later bank processing see that
                                        // value. The comparison is exact, so a lower-case "cash"
                                        // takes the other branch.
                                        if (bank == "CASH" || bank == "CHEQ")
                                        {
                                            branch = "000";
                                            drBank["BANK_BRANCH"] = branch;
                                        }
                                        else
                                        {
                                            if (branch == string.Empty)
                                                result2 += "Bank Branch cannot blank.";
                                            if (AC == string.Empty)
                                                result2 += "Bank account number cannot blank.";
                                        }


                                        // Each failing bank row overwrites dr's message, so when
                                        // several bank rows fail, only the last one's message
                                        // remains.
                                        if (result2 != string.Empty)
                                        {
                                            dr["IMPORT_STATUS"] = "Fail";
                                            dr["IMPORT_MESSAGE"] = result2;
                                            isInvalid = true;
                                        }
                                        else if (bank != string.Empty && branch != string.Empty)
                                        {

                                            // Single quotes are doubled because the values sit
                                            // inside a DataTable.Select filter string. A bank and
                                            // branch pair missing from the country's master list
                                            // fails the employee.
                                            DataRow[] foundRow = dtBankList.Select("BANK_ID='" + bank.Replace("'", "''") + "' AND BANK_BRANCH='" + branch.Replace("'", "''") + "'");
                                            if (foundRow == null || foundRow.Length == 0)
                                            {
                                                result2 = "Bank ID: " + bank + " , Bank Branch: " + branch + " not found in Bank Master Table.";
                                                dr["IMPORT_STATUS"] = "Fail";
                                                dr["IMPORT_MESSAGE"] = result2;
                                                isInvalid = true;
                                            }
                                        }

                                    }
                                    // With only one bank row, bank_id2 stays "", so this rule
                                    // fires only when the first two IDs are both CHEQ in any
                                    // letter case. For example, "cheq" with "CHEQ" fails, while
                                    // CHEQ with CASH passes.
                                    if (bank_id.ToUpper() == bank_id2.ToUpper() && bank_id.ToUpper() == "CHEQ")
                                    {
                                        dr["IMPORT_STATUS"] = "Fail";
                                        dr["IMPORT_MESSAGE"] = "Both Bank ID cannot be CHEQUE :" + emp_no;
                                        isInvalid = true;
                                    }

                                    // iValidation advances even after a bank row has failed, as
                                    // long as the employee validator passed.
                                    iValidation++;
                                }
                            }

                        }

                    }

                    // Any failed employee or bank row stops the method before any write. dt and
                    // dtBank keep the messages and any "000" branches set above.
                    if (isInvalid)
                        return; //dt will contain the error message


                    //PROCESS
                    //---------------------------------------------------------------
                    foreach (DataRow dr in dt.Rows)
                    {

                        bool isRecordExist = false;
                        string sqlStmt = string.Empty;
                        DataColumnCollection columns = dt.Columns;


                        string emp_no = dr["EMP_NO"].ToString().Trim();
                        string recStatus = dr["RECORD_STATUS"].ToString().Trim().ToUpper();


                        //For Income Tax No
                        //IN 178
                        dr["FUND_AC_NO"] = "";
                        // FUND_AC_NO is cleared for every row and refilled only when
                        // INCOME_TAX_AC_NO starts with an upper-case "S" or "T". A number starting
                        // with "S" is converted by GetFundAccNumber, while one starting with "F"
                        // leaves the field blank.
                        if (dr["INCOME_TAX_AC_NO"].ToString().Trim() != string.Empty)
                        {
                            if (dr["INCOME_TAX_AC_NO"].ToString().Trim().Substring(0, 1) == "S" || dr["INCOME_TAX_AC_NO"].ToString().Trim().Substring(0, 1) == "T")
                                dr["FUND_AC_NO"] = EmployeeBAL.GetFundAccNumber(dr["INCOME_TAX_AC_NO"].ToString().Trim(), skipNricAlphabet);
                        }

                        List<Search> searchList = new List<Search>();
                        Search searchFilter = new Search();

                        //For Employee
                        searchList = new List<Search>();
                        searchFilter = new Search();
                        searchFilter.SearchType = "EMP_NO";
                        searchFilter.SearchParam = emp_no;
                        searchList.Add(searchFilter);
                        // Existence comes from HasEmpNo returning a count above zero. The
                        // searchList built above is not used for this check; it goes to audit
                        // capture on UPDATE.
                        if (clsEmp.HasEmpNo(emp_no, DbConn) > 0)
                            isRecordExist = true;

                        string[] keyFields = new string[5];
                        string[] keyValues = new string[5];
                        // Only EMP_NO is keyed, and only for an existing employee; for NEW the key
                        // arrays stay null.
                        if (isRecordExist)
                        {
                            keyFields[0] = "EMP_NO";
                            keyValues[0] = emp_no;
                        }

                        if (recStatus == "NEW")
                        {
                            if (isRecordExist)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Employee Number already exist:" + emp_no;
                            }
                            else
                            {
                                // The insert receives null key arrays, and on failure sqlStmt
                                // carries the text shown in the row's message.
                                bool isSuccess = ConstructSqlStatementFromDataRowAndInsertUpdate(ref sqlStmt, columns, 'I', "EMPLOYEE", keyFields, keyValues, CaptureField, dr);
                                if (!isSuccess)
                                {
                                    dr["IMPORT_STATUS"] = "Fail";
                                    dr["IMPORT_MESSAGE"] = sqlStmt;
                                }
                                else
                                {
                                    dr["IMPORT_STATUS"] = "Success";
                                    dr["IMPORT_MESSAGE"] = "INSERT - " + emp_no;
                                    InserAndDeleteAuditCaputreByLine("API", true, emp_no, "EMPLOYEE", "EMP_NO", "", "", emp_no, "", zo, UserID);
                                }
                            }
                        }
                        else if (recStatus == "UPDATE")
                        {
                            if (!isRecordExist)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Employee number not found:" + emp_no;
                            }
                            else
                            {
                                //capture SQL for audit and log
                                string[] fieldList = dt.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
                                fieldList = fieldList.Where(val => val != "RECORD_STATUS").ToArray();
                                fieldList = fieldList.Where(val => val != "IMPORT_STATUS").ToArray();
                                fieldList = fieldList.Where(val => val != "IMPORT_MESSAGE").ToArray();

                                // flags carries two results from audit capture. Item1 equal to 1
                                // triggers pay group calendar regeneration, and Item2 equal to 1
                                // triggers the address update; both run only after the update
                                // succeeds.
                                Tuple<int, int> flags = UpdateAuditCaptureByRow("API", dr, fieldList, emp_no, searchList, "EMPLOYEE", "", "", "", zo, UserID);


                                //***SQL for update***
                                dr["IMPORT_STATUS"] = "Success";
                                dr["IMPORT_MESSAGE"] = "UPDATE - " + emp_no;
                                bool isSuccess = ConstructSqlStatementFromDataRowAndInsertUpdate(ref sqlStmt, columns, 'U', "EMPLOYEE", keyFields, keyValues, CaptureField, dr);
                                if (!isSuccess)
                                {
                                    dr["IMPORT_STATUS"] = "Fail";
                                    dr["IMPORT_MESSAGE"] = sqlStmt;
                                    // continue skips the bank step for this row, which the Fail
                                    // check at the end of the loop would also do.
                                    continue;
                                }
                                else
                                {
                                    if (flags.Item1 == 1)
                                    {
                                        //There is change paygroup, generate calendar
                                        string paygroupCode = dr["PAY_GROUP"].ToString().Trim();

                                        // The calendar is regenerated for the current year from
                                        // the row's PAY_GROUP, and an audit line then records the
                                        // pay group with a note.
                                        balEmployee.GenerateEmployeePayGroupDetailAndCalendar(emp_no, paygroupCode, DateTime.Now.Year.ToString(), acc);
                                        InserAndDeleteAuditCaputreByLine("API", true, emp_no, "EMPLOYEE", "PAY_PAYGROUP", "", "", paygroupCode, "Update from Import Employee. Calendar Regenerate", zo, UserID);
                                    }
                                    if (flags.Item2 == 1)
                                    {
                                        UpdateAddressFromEmployee(emp_no, noAutoLowerEmailAdd);
                                    }
                                }
                            }
                        }
                        else if (recStatus == "DELETE")
                        {
                            if (!isRecordExist)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Employee number not found:" + emp_no;
                            }
                            else
                            {
                                DataTable dtTable = new DataTable();
                                // Deletion is driven by the list of tables and columns that
                                // LoadTablesAndColumns returns. The single Employee object has its
                                // TableDetail set to each pair in turn, and DeleteEmployee is
                                // called once for each pair.
                                dtTable = balEmployee.LoadTablesAndColumns(acc);
                                if (dtTable != null && dtTable.Rows.Count > 0)
                                {
                                    Employee emp = new Employee();
                                    emp.No = emp_no;
                                    foreach (DataRow dr2 in dtTable.Rows)
                                    {
                                        emp.TableDetail.TDTableName = dr2["TABLE_NAME"].ToString().Trim();
                                        emp.TableDetail.TDColumnName = dr2["COLUMN_NAME"].ToString().Trim();

                                        clsEmp.DeleteEmployee(emp, zo);
                                    }

                                    // Category and pass deletions run only when the table list had
                                    // rows, while Success and the delete audit follow in either
                                    // case.
                                    clsEmp.DeleteCategoryESO(emp, zo);
                                    clsEmp.DeleteCategoryMEM(emp, zo);

                                    clsEmp.DeleteIntPassByID(emp.No, acc.CompanyKey, zo);
                                }
                                //***SQL***
                                dr["IMPORT_STATUS"] = "Success";
                                dr["IMPORT_MESSAGE"] = recStatus + " - " + emp_no;
                                InserAndDeleteAuditCaputreByLine("API", false, emp_no, "EMPLOYEE", "EMP_NO", "", "", emp_no, "", zo, UserID);
                            }
                        }

                        // Bank processing runs for every row not marked Fail, including DELETE
                        // rows. It uses the token's user ID and the country forced above, not the
                        // UserID argument.
                        if (dr["IMPORT_STATUS"].ToString() != "Fail")
                            ApiProcessBank(ref dtBank, dr, emp_no, recStatus, acc.User.UserID, acc.Country, epayroll_currency, zo);
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        #endregion
    }
}
