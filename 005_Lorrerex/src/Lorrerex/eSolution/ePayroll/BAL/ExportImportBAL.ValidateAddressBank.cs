/*
 * Validates imported spreadsheet rows before they are saved, with one check set for employee
 * addresses, one for employee bank accounts, and a generic check of cell values against database
 * column types. The two import validators work the same way: they pick the employee-number column,
 * load the matching employees in one query, then walk every row and column and append messages to
 * a string. An empty returned string means nothing was rejected. The bank validator then runs a
 * second pass per employee against stored bank records. That pass may remove rows from importData
 * and delete stored bank records for one customization code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc;
using System.Net.Mail;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL: BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Returns an empty string when the address import passes. Otherwise it returns the
        /// unknown-employee messages first, then a separator, then the per-line messages for empty,
        /// non-numeric or out-of-range values.
        /// </summary>
        protected string ValidateAddressImport(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string fnStr = string.Empty;
            ERROR_OBJ e1 = new ERROR_OBJ();
            string ErrorString = string.Empty;
            string ErrorString1 = string.Empty;
            string colName = string.Empty;
            string colValue = string.Empty;
            string sampleInput = string.Empty;
            string currEmpCode = string.Empty;
            bool hasEmployee = false, hasAddressType = false;

            Search s = new Search();
            List<Search> _SearchList = new List<Search>();
            int intCol = 0;

            string EmployeeCol = string.Empty;

            try
            {
                SQLDAL dalSQL = new SQLDAL();
                DataTable dtEmployee = new DataTable();
                List<string> empNoList = new List<string>();
                string empNoListSql;

                // The later checks override the earlier ones, so when several of these columns
                // exist EMP_CODE wins. When none exists, EmployeeCol stays empty and no column can
                // match it.
                if (importData.Columns.Contains("EMP_NO")) EmployeeCol = "EMP_NO";
                if (importData.Columns.Contains("EMPNO")) EmployeeCol = "EMPNO";
                if (importData.Columns.Contains("EMPCODE")) EmployeeCol = "EMPCODE";
                if (importData.Columns.Contains("EMP_CODE")) EmployeeCol = "EMP_CODE";

                // Each employee number is trimmed, its single quotes are doubled, and the numbers
                // are joined with quote-comma-quote between them; rows "A1" and "O'B" give
                // A1','O''B. Without an employee column, every row contributes an empty entry.
                empNoListSql = String.Join("','", importData.AsEnumerable().Select(x => (EmployeeCol == string.Empty ? string.Empty : x[EmployeeCol].ToString()).Trim().Replace("'", "''")).ToArray());
                dtEmployee = dalSQL.GetAllEmployees(empNoListSql, DbConn);

                for (int RowNumCtr = 0; RowNumCtr < importData.Rows.Count; RowNumCtr++)
                {
                    _SearchList = new List<Search>();
                    s = new Search();

                    for (int colNumCtr = 0; colNumCtr < importData.Columns.Count; colNumCtr++)
                    {
                        colName = importData.Columns[colNumCtr].ColumnName.ToString().Trim().ToUpper();

                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            //match the index from database (1,2,3,4...) with excel raw(0,1,2,3)
                            //start from Zero
                            DataRow[] drExcel = importExcelHeader.Select("TDExternalColumnName = '" + colName + "'");
                            // intCol becomes the position of the first header row whose
                            // TDExternalColumnName equals this column name. When there is no
                            // header table or no match, it keeps its value from the previous
                            // column, starting at 0.
                            if (drExcel != null && drExcel.Length > 0)
                                intCol = importExcelHeader.Rows.IndexOf(drExcel[0]);
                        }

                        if (colName == EmployeeCol)
                        {
                            hasEmployee = true;
                            if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                            {
                                ErrorString = ErrorString + "\r\nLine: " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, null) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                currEmpCode = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim();

                                // Matches the trimmed value exactly against EMP_NO of the
                                // employees loaded above. Unknown numbers go into ErrorString1 so
                                // they can be listed ahead of the line errors.
                                DataRow[] existingEmployees = dtEmployee.Select("EMP_NO='" + currEmpCode + "'");
                                if (existingEmployees == null || existingEmployees.Length == 0)
                                {
                                    ErrorString1 = ErrorString1 + "\r\n" + currEmpCode + " - employee number does not exist in employee table.";
                                }

                            }
                        }

                        if (colName == "ADDRESSTYPE")
                        {
                            hasAddressType = true;
                            if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                            {
                                ErrorString = ErrorString + "\r\nLine " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, null) + "] - Address Type cannot be empty.";
                            }
                            else
                            {
                                // Only whole numbers from 1 to 7 inclusive pass. "0" or "8" gives
                                // the not-valid message, and "A" gives the numeric-value message.
                                if (int.TryParse(importData.Rows[RowNumCtr][colNumCtr].ToString().Trim(), out int addressType))
                                {
                                    if (addressType < 1 || addressType > 7) 
                                    {
                                        // currEmpCode holds the last non-empty employee number
                                        // read so far. It is this row's number only when the
                                        // employee column comes before ADDRESSTYPE.
                                        ErrorString = ErrorString + "\r\n" + currEmpCode + " - The address type is not valid.";
                                    }
                                }
                                else
                                {
                                    ErrorString = ErrorString + "\r\n" + currEmpCode + " - Invalid address type input. Please enter a numeric value.";
                                }
                            }
                        }

                    }

                    // The flags are set by the first row that has the column and are never
                    // cleared. So a missing column is reported once per row, and with zero rows it
                    // is not reported at all.
                    if (!hasEmployee)
                    {
                        if (!hasEmployee) ErrorString += "\r\nEmployee column [EMP_NO] is required";
                    }
                    if (!hasAddressType)
                    {
                        if (!hasAddressType) ErrorString += "\r\nAddress type column [ADDRESSTYPE] is required";
                    }
                    // Once any error has been recorded, every later row adds another line break to
                    // the text.
                    if (ErrorString != string.Empty) ErrorString += "\r\n";
                }

                // With one unknown employee E9 and one line error, the result is "\r\nE9 -
                // ...\r\n========" followed by the line errors. With no line errors, only the
                // unknown-employee text is returned, which may be empty.
                if (ErrorString != string.Empty)
                    ErrorString = ErrorString1 + "\r\n========\r\n" + ErrorString;
                else
                    ErrorString = ErrorString1;
            }
            catch (Exception e)
            {
                throw e;
            }

            return ErrorString;
        }

        /// <summary>
        /// Returns the bank-import errors grouped under an "Employee Bank Validation Line n"
        /// heading per failing row, followed by per-employee errors from the second pass. The
        /// second pass can remove rows from importData and delete stored bank records.
        /// </summary>
        protected string ValidateEmpBank(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string fnStr = string.Empty;
            ERROR_OBJ e1 = new ERROR_OBJ();

            string ErrorString = string.Empty;
            string colName = string.Empty;
            string colValue = string.Empty;
            string sampleInput = string.Empty;
            string EMP_NO = string.Empty;
            string BANK_ID = string.Empty;
            string BANK_BRANCH = string.Empty;
            string BANK_AC_NO = string.Empty;
            decimal AMOUNT = 0;
            decimal PERCENT_ = 0;
            string IS_DEFAULT = string.Empty;
            string caption = string.Empty;
            string IS_DEFAULT_COLUMN = string.Empty;
            string EmployeeCol = string.Empty;

            bool hasEmployee = false, hasBankId = false, hasBankBranch = false, hasAccountNumber = false, hasDefaultIndicator = false;

            Search s = new Search();
            List<Search> _SearchList = new List<Search>();
            int intCol = 0;
            List<DataRow> listToBeDeleted = new List<DataRow>();

            try
            {
                var categoryDAL = new CategoryDAL();
                var codeDAL = new CodeDAL();
                var dalSQL = new SQLDAL();
                var dalEmployeeBank = new EmployeeBankDAL();

                // Same column choice as the address check: EMP_CODE wins when several variants
                // exist.
                if (importData.Columns.Contains("EMP_NO")) EmployeeCol = "EMP_NO";
                if (importData.Columns.Contains("EMPNO")) EmployeeCol = "EMPNO";
                if (importData.Columns.Contains("EMPCODE")) EmployeeCol = "EMPCODE";
                if (importData.Columns.Contains("EMP_CODE")) EmployeeCol = "EMP_CODE";

                string empNoListSql = string.Join("','", importData.AsEnumerable().Select(x => (EmployeeCol == string.Empty ? string.Empty : x[EmployeeCol].ToString()).Trim().Replace("'", "''")).ToArray());
                DataTable dtEmployee = dalSQL.GetAllEmployees(empNoListSql, DbConn);

                for (int RowNumCtr = 0; RowNumCtr < importData.Rows.Count; RowNumCtr++)
                {
                    // Per-row values are reset so nothing carries over from the previous row.
                    // IS_DEFAULT starts as "F" when the column is absent.
                    EMP_NO = string.Empty;
                    BANK_ID = string.Empty;
                    BANK_BRANCH = string.Empty;
                    BANK_AC_NO = string.Empty;
                    AMOUNT = 0;
                    PERCENT_ = 0;
                    IS_DEFAULT = "F";

                    _SearchList = new List<Search>();
                    s = new Search();

                    DataTable dtA = new DataTable();

                    // BANK_ID is read before the column loop so the branch and account checks
                    // below see the row's bank id even when those columns come before BANK_ID. The
                    // comparisons use ToLower because the loop later overwrites it with the
                    // unlowered value.
                    if (importData.Columns.Contains("BANK_ID"))
                    {
                        BANK_ID = importData.Rows[RowNumCtr]["BANK_ID"].ToString().Trim().ToLower();
                    }

                    // This flag is true exactly when the same CUSTOMIZE_COMPANY comparison further
                    // down is true.
                    bool hasCashDueCustomizeCode = false;
                    if (pheader.CUSTOMIZE_COMPANY.ToUpper().Trim() == "AMPL")
                    {
                        hasCashDueCustomizeCode = true;
                    }

                    for (int colNumCtr = 0; colNumCtr < importData.Columns.Count; colNumCtr++)
                    {
                        // By default the reported column is the column's own position, unless the
                        // header table maps the name to another index.
                        intCol = colNumCtr;
                        colName = importData.Columns[colNumCtr].ColumnName.ToString().Trim().ToUpper();
                        intCol = colNumCtr;
                        colName = importData.Columns[colNumCtr].ColumnName.ToString().Trim().ToUpper();
                        caption = importData.Columns[colNumCtr].Caption.ToString().Trim().ToUpper();

                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            //match the index from database (1,2,3,4...) with excel raw(0,1,2,3)
                            //start from Zero
                            DataRow[] drExcel = importExcelHeader.Select("TDExternalColumnName = '" + colName + "'");
                            if (drExcel != null && drExcel.Length > 0)
                                intCol = importExcelHeader.Rows.IndexOf(drExcel[0]);
                        }

                        if (colName == EmployeeCol)
                        {
                            hasEmployee = true;
                            if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                                ErrorString = ErrorString + "\r\nLine: " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, caption) + "] - employee number  cannot be empty.";
                            else
                                EMP_NO = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim();
                        }
                        // For this customization code an empty bank id is not an error and becomes
                        // "CHEQ". A branch or account column read earlier in the row already saw
                        // the empty preset value, though.
                        if (pheader.CUSTOMIZE_COMPANY.ToUpper().Trim() == "SBFM")
                        {
                            if (colName == "BANK_ID")
                            {
                                hasBankId = true;
                                if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                                    BANK_ID = "CHEQ";
                                else
                                    BANK_ID = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim();
                            }
                        }
                        else
                        {
                            if (colName == "BANK_ID")
                            {
                                hasBankId = true;
                                if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                                    ErrorString = ErrorString + "\r\nLine: " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, caption) + "] - Bank Id  cannot be empty.";
                                else
                                    BANK_ID = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim();
                            }
                        }
                        if (colName == "BANK_BRANCH")
                        {
                            // For cash and cheque ids the branch and account are not required and
                            // are not stored, but the column still counts as present.
                            if (BANK_ID.ToLower().Trim() == "cash" || BANK_ID.ToLower().Trim() == "cheq")
                                hasBankBranch = true;
                            else
                            {
                                hasBankBranch = true;
                                if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                                    ErrorString = ErrorString + "\r\nLine: " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, caption) + "] - Bank Branch  cannot be empty.";
                                else
                                    BANK_BRANCH = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim();
                            }
                        }

                        if (colName == "BANK_AC_NO")
                        {
                            if (BANK_ID.ToLower().Trim() == "cash" || BANK_ID.ToLower().Trim() == "cheq")
                                hasAccountNumber = true;
                            else
                            {
                                hasAccountNumber = true;
                                if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                                    ErrorString = ErrorString + "\r\nLine: " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, caption) + "] - Account number  cannot be empty.";
                                else
                                    BANK_AC_NO = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim();
                            }


                        }
                        // A non-empty value is accepted as it stands. It is not checked against T
                        // or F.
                        if (colName == "IS_DEFAULT")
                        {
                            hasDefaultIndicator = true;
                            if (importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty)
                            {
                                // Under this customization code an empty default is written back
                                // into importData as "T", so later readers of the table see the
                                // filled value.
                                if (hasCashDueCustomizeCode && pheader.CUSTOMIZE_COMPANY.ToUpper().Trim() == "AMPL")
                                    importData.Rows[RowNumCtr][colNumCtr] = "T";
                                else
                                    ErrorString = ErrorString + "\r\nLine: " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, caption) + "] - Default value should be T or F";
                            }
                            else
                                IS_DEFAULT = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim();
                        }

                        // An empty cell counts as 0. A non-numeric cell makes Convert.ToDecimal
                        // throw, which ends validation through the catch below.
                        if (colName == "AMOUNT")
                            AMOUNT = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(importData.Rows[RowNumCtr][colNumCtr].ToString());
                        if (colName == "PERCENT_")
                            PERCENT_ = importData.Rows[RowNumCtr][colNumCtr].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(importData.Rows[RowNumCtr][colNumCtr].ToString());
                    }

                    // Only both values being positive is rejected, so 0 with 10 passes. The column
                    // named in the message is the last one processed in the loop.
                    if (AMOUNT > 0 && PERCENT_ > 0)
                        ErrorString = ErrorString + "\r\nLine: " + (RowNumCtr + 1).ToString() + " Column[" + GetColumnName(intCol, caption) + "] - Not allow to add both amount and percent.";


                    // As in the address check, these flags are never reset. A missing column is
                    // therefore reported under every row.
                    if (!hasEmployee) ErrorString += "\r\nEmployee column [EMP_NO] is required";
                    if (!hasBankId) ErrorString += "\r\nBank ID is required";
                    if (!hasBankBranch) ErrorString += "\r\nBank Branch is required";
                    if (!hasAccountNumber) ErrorString += "\r\nBank Account is required";
                    if (!hasDefaultIndicator) ErrorString += "\r\nDefault Indicator is required (F or T)";


                    if (ErrorString != string.Empty) ErrorString += "\r\n";

                    //task AMPL annual bonus, delete it if the validation is fail.
                    if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID") && ErrorString != string.Empty)
                        listToBeDeleted.Add(importData.Rows[RowNumCtr]);


                    if (ErrorString != string.Empty)
                    {
                        ErrorString = ErrorString + "\r\n";

                        if (ErrorString != string.Empty)
                            fnStr = fnStr + "\r\nEmployee Bank Validation Line " + (RowNumCtr + 1).ToString();

                    }

                    // ErrorString is cleared after each row, so fnStr alone carries the per-row
                    // results.
                    fnStr = fnStr + ErrorString;
                    ErrorString = string.Empty;
                }

                //task AMPL annual bonus, delete it if the validation is fail.
                if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID"))
                {
                    foreach (var row in listToBeDeleted)
                        importData.Rows.Remove(row);

                    // AcceptChanges commits the removals so the table has no pending row states.
                    importData.AcceptChanges();
                }


                if (fnStr != string.Empty) fnStr = fnStr + "\r\n";

                // The second pass runs only when the first pass found nothing, or whenever
                // InterfaceCompanies matches, even if errors remain.
                if ((fnStr == string.Empty || pheader.InterfaceCompanies == "AMPL") && importData != null && importData.Rows.Count > 0)
                {
                    // The second pass works once per distinct employee value of the chosen
                    // employee column. It relies on BANK_ID, BANK_BRANCH, BANK_AC_NO, AMOUNT and
                    // PERCENT_ all being present, since indexing by a missing column name throws.
                    List<string> columnNames = new List<string>() { EmployeeCol };
                    DataTable distinctTable = MiscBAL.DistinctColumns(importData, columnNames);
                    List<string> toDeleteEmpNo = new List<string>();
                    ErrorString = string.Empty;

                    foreach (DataRow dr in distinctTable.Rows)
                    {
                        EMP_NO = dr[EmployeeCol].ToString();

                        #region check existing banking
                        _SearchList = new List<Search>();
                        s = new Search();
                        s.SearchParam = EMP_NO;
                        s.SearchType = "EMP_NO";
                        _SearchList.Add(s);
                        // Loads this employee's stored bank records into dtBank, which is only
                        // changed in memory from here on.
                        DataTable dtBank = dalSQL.HasRecordReturnDataTable(DbConn, _SearchList, "EMP_BNK");
                        #endregion

                        if (pheader.CUSTOMIZE_COMPANY.ToUpper().Trim() == "AMPL")
                        {
                            // For AMPL, existing bank records are replaced by the imported ones,
                            // so the checks below see none of them. They are deleted from the
                            // database after the checks, unless the employee is dropped.
                            dtBank.Clear();
                        }

                        #region local variable for check banking
                        string BANK_BRANCH_Columns = string.Empty;
                        string BANK_ID_Columns = string.Empty;
                        string Account_Number_Columns = string.Empty;
                        object AMOUNT_Columns = 0;
                        decimal PERCENT_Columns = 0;
                        decimal newPercent = 0;
                        #endregion
                        #region Insert/Update Banking
                        // An employee missing from the table loaded at the start gets an error and
                        // skips the update step. Its stored records still go through the checks
                        // below.
                        DataRow[] empCheck = dtEmployee.Select("EMP_NO='" + EMP_NO + "'");

                        if (empCheck == null || empCheck.Length == 0)
                        {
                            ErrorString = ErrorString + "\r\n" + EMP_NO + "- employee number does not exist in employee table.";
                        }
                        else
                        {
                            #region Update
                            // Walks every import row, and only this employee's rows update the
                            // in-memory dtBank. Nothing is written to the database here.
                            for (int RowNumCtr = 0; RowNumCtr < importData.Rows.Count; RowNumCtr++)
                            {
                                // Compares trimmed values, so " E1" and "E1" count as the same
                                // employee here.
                                if (importData.Rows[RowNumCtr][EmployeeCol].ToString().Trim() != EMP_NO.Trim())
                                    continue;
                                BANK_BRANCH_Columns = importData.Rows[RowNumCtr]["BANK_BRANCH"].ToString().Trim();
                                BANK_ID_Columns = importData.Rows[RowNumCtr]["BANK_ID"].ToString().Trim();
                                Account_Number_Columns = importData.Rows[RowNumCtr]["BANK_AC_NO"].ToString().Trim();
                                AMOUNT_Columns = importData.Rows[RowNumCtr]["AMOUNT"];
                                PERCENT_Columns = string.IsNullOrEmpty(importData.Rows[RowNumCtr]["PERCENT_"].ToString().Trim()) ? 0 : Convert.ToDecimal(importData.Rows[RowNumCtr]["PERCENT_"]);

                                // A stored record matches on bank id, branch and account, and a
                                // null stored account matches an empty imported one. Only the
                                // first match is updated.
                                string rowFilter = "EMP_NO='" + EMP_NO + "' AND BANK_ID='" + BANK_ID_Columns + "' AND BANK_BRANCH='" + BANK_BRANCH_Columns + "' AND ISNULL(BANK_AC_NO,'')='" + Account_Number_Columns + "'";
                                DataRow[] rowToUpdate = dtBank.Select(rowFilter);
                                if (rowToUpdate != null && rowToUpdate.Length > 0)
                                {
                                    // An empty imported amount becomes DBNull, which the
                                    // blank-amount count below treats as blank.
                                    if (AMOUNT_Columns.ToString() == string.Empty)
                                        rowToUpdate[0]["AMOUNT"] = DBNull.Value;
                                    else
                                        rowToUpdate[0]["AMOUNT"] = Convert.ToDecimal(AMOUNT_Columns);

                                    rowToUpdate[0]["PERCENT_"] = PERCENT_Columns;
                                }
                                else
                                    newPercent += PERCENT_Columns;
                            }
                            #endregion
                        }
                        #endregion

                        #region Validate Banking
                        int countBlank = 0;
                        PERCENT_Columns = 0;
                        foreach (DataRow row in dtBank.Rows)
                        {
                            // After the updates, the percents of the stored records are summed
                            // again from dtBank, with empty values counting as 0.
                            PERCENT_Columns += row["PERCENT_"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(row["PERCENT_"]);

                            // A DBNull amount turns into an empty string here, so it counts as
                            // blank. Import rows without a stored match are never counted.
                            if ((row["AMOUNT"] == null || row["AMOUNT"].ToString().Trim() == string.Empty))
                                countBlank += 1;

                        }

                        // Import rows of this employee that match no stored record add their
                        // percent through newPercent.
                        if (newPercent + PERCENT_Columns > 100)
                            ErrorString = ErrorString + "\r\n" + EMP_NO + "- employee number, percent amount exceed 100%";
                        // With stored records at 60 and 30, plus a new import row at 20, the total
                        // is 60 + 30 + 20 = 110 and the employee is rejected.
                        if (countBlank > 1)
                            ErrorString = ErrorString + "\r\n" + EMP_NO + "- only allow one blank input in amount";

                        // When the header name holds "NVALID", an employee with errors is dropped
                        // from the import. Otherwise, under the customization code, the stored
                        // bank records are deleted whether or not errors were found.
                        if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID") && ErrorString != string.Empty)
                            toDeleteEmpNo.Add(EMP_NO);
                        else if (pheader.CUSTOMIZE_COMPANY.ToUpper().Trim() == "AMPL")
                            dalEmployeeBank.DeleteEmpBank(EMP_NO, DbConn);

                        fnStr = fnStr + ErrorString;
                        ErrorString = string.Empty;
                        #endregion
                    }//Each Distinct Emp No Loop

                    //task AMPL annual bonus, delete it if the validation is fail.
                    var importDataListResults = importData
                                                    .AsEnumerable()
                                                    .Where(row => toDeleteEmpNo.Contains(row[EmployeeCol].ToString()))
                                                    .ToList();

                    foreach (DataRow res in importDataListResults)
                    {
                        importData.Rows.Remove(res);
                    }
                    importData.AcceptChanges();

                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return fnStr;
        }
       
        /// <summary>
        /// Checks every cell against the database type of the same-named column in tableName. It
        /// returns one message per failing cell, with one-based line and column numbers, and an
        /// empty string when all cells pass.
        /// </summary>
        public string ValidateDataTableDataTypes(DataTable dt, string tableName, DbConnect dbconn)
        {
            string ErrorString = "";
            SQLDAL sQLDAL = new SQLDAL();
            var columnNamesData = dt.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
            DataTable dtAll = sQLDAL.LoadDataTypeForColumns(columnNamesData.ToArray(), tableName.ToUpper().Trim(), dbconn);

            // ToDictionary throws if the type query returns the same column name twice. Lookups
            // are case-sensitive, so a column whose name differs only in case gets no type.
            Dictionary<string, string> columnDataTypes = dtAll.Rows.Cast<DataRow>().Select(row => new KeyValuePair<string, string>(row["COLUMN_NAME"].ToString().Trim(), row["DATA_TYPE"].ToString().Trim())).ToDictionary(t => t.Key, t => t.Value);

            foreach (DataRow row in dt.Rows)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    int rowIndex = dt.Rows.IndexOf(row);
                    int columnIndex = dt.Columns.IndexOf(column);

                    // A column with no type entry leaves dbType null, and IsCompatibleDataType
                    // then accepts any value.
                    columnDataTypes.TryGetValue(column.ColumnName, out string dbType);
                    if (!IsCompatibleDataType(row[column].ToString().Trim(), dbType))
                        ErrorString = ErrorString + "\r\nLine: " + (rowIndex + 1).ToString() + " Column " + GetColumnName(columnIndex + 1) + " [" + column.ColumnName + "] - Data type does not match with database.";
                }
            }

            return ErrorString;
        }

        /// <summary>
        /// Returns true when the text can be parsed as the named database type, or when no type or
        /// no value is given. Parsing follows the current culture.
        /// </summary>
        private static bool IsCompatibleDataType(string value, string dbType)
        {

            if (string.IsNullOrEmpty(dbType))
                return true; // No schema information, cannot validate

            // Empty cells always pass, so this check says nothing about required columns.
            if (string.IsNullOrEmpty(value))
                return true; // Check for null or empty string values


            // Type names are compared in lower case, so "INT" and "int" take the same branch.
            switch (dbType.ToLower())
            {
                case "int":
                    return int.TryParse(value, out _);

                case "decimal":
                case "numeric":
                case "money":
                case "smallmoney":
                    return decimal.TryParse(value, out _);

                case "bigint":
                    return long.TryParse(value, out _);

                case "smallint":
                    return short.TryParse(value, out _);

                // tinyint accepts 0 to 255, so "256" and "-1" fail; smallint likewise fails
                // outside -32768 to 32767.
                case "tinyint":
                    return byte.TryParse(value, out _);

                // Accepts "0", "1", or any text bool.TryParse takes, such as "True" or "false".
                case "bit":
                    return value == "0" || value == "1" || bool.TryParse(value, out _);

                case "datetime":
                    return DateTime.TryParse(value, out _);

                case "float":
                    return float.TryParse(value, out _);

                case "nchar":
                case "nvarchar":
                case "char":
                case "varchar":
                case "string":
                case "image":
                case "text":
                // Values for these types, including date, always pass without any parsing.
                case "date":
                    // Strings are generally compatible with most data types
                    return true;

                // Any other type, such as one not listed here, writes a console warning and fails
                // every non-empty value in that column.
                default:
                    Console.WriteLine($"Warning: Unsupported database data type '{dbType}'.");
                    return false;
            }
        }
    }
}
