/*
 * Validates rows of an imported DataTable for four API imports: employee allowances, addresses,
 * miscellaneous employee data and table-reference pay items. Each method walks the rows and,
 * within each row, the columns, matching upper-cased column names. It checks for empty cells and
 * required columns, and looks up employee numbers and allowance codes through SQLDAL queries. The
 * error text for a row is collected and then written into that row's IMPORT_STATUS ("Fail") and
 * IMPORT_MESSAGE, so the table must already have both columns. The table is changed in place and
 * the caller reads results from it. Any exception is rethrown, which stops the remaining rows.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;
#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        #region  == IMPORT FUNCTION ==
        // API Import Functions
        protected String ValidateEmpAlwApiNew(PHeader pheader, ref DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            // Checks each allowance row in several ways. The employee number must exist in
            // EMPLOYEE, and the allowance code must exist in ALLOWNCE for the year of the header
            // period. IS_PCB and IS_PAY_MONTHLY must be filled once the code is known, and a
            // deduction allowance may not carry a positive amount. A failing row's text is moved
            // into the row and cleared, so the returned string carries no row messages.
            String errMessage = String.Empty;
            ERROR_OBJ errObj = new ERROR_OBJ();
            String errMsg = String.Empty;
            String colName = String.Empty;
            String newAddr = String.Empty;
            String empNo = String.Empty;
            String columnTitle = String.Empty;
            String allowanceCode = String.Empty;
            String year = String.Empty;
            double amount = 0;
            // The four column flags are declared once per call and never cleared. After a column
            // has been visited in one row, its flag stays true for every later row.
            Boolean isEmpno = false;
            Boolean isAllowanceCode = false;
            Boolean isAllowanceType = false;
            Boolean isAllowanceCycle = false;
            Search search = new Search();
            List<Search> searchList = new List<Search>();
            Boolean Ok = false;
            int colKey = 0;
            bool mapping = false;

            try
            {
                CategoryDAL categoryDAL = new CategoryDAL();
                CodeDAL codeDAL = new CodeDAL();
                SQLDAL sqlDAL = new SQLDAL();
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    // Rows already marked Fail by an earlier pass are left untouched and keep
                    // their existing message.
                    if (importData.Rows[i]["IMPORT_STATUS"].ToString() == "Fail")
                        continue;

                    // Per-row values are cleared so a code, year or amount from the previous row
                    // cannot reach this row's deduction check.
                    empNo = String.Empty;
                    allowanceCode = String.Empty;
                    year = string.Empty;
                    amount = 0;
                    bool checkDedn = false;
                    searchList = new List<Search>();
                    search = new Search();
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        colKey = j;
                        colName = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        mapping = false;
                        // For the Oracle interface all four column flags are forced true and
                        // mapping is set. The missing-column messages therefore cannot fire for
                        // it, the EMP_NO lookup is skipped, and an empty ALLOW_CODE or IS_PCB cell
                        // raises no empty-cell message.
                        if (pheader.InterfaceCompanies == "Oracle")
                        {
                            isEmpno = true;
                            isAllowanceCode = true;
                            isAllowanceType = true;
                            isAllowanceCycle = true;
                            mapping = true;
                        }
                        colKey = j;
                        colName = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        columnTitle = importData.Columns[j].Caption.ToString().Trim().ToUpper();

                        #region Validation Process

                        if (colName == "EMP_NO" && !mapping)
                        {
                            isEmpno = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errMessage += "Employee number  cannot be empty.\r\n";
                            }
                            else
                            {
                                if (pheader.InterfaceCompanies == "Oracle")
                                    continue;

                                empNo = importData.Rows[i][j].ToString().Trim();
                                search.SearchParam = empNo;
                                search.SearchType = "EMP_NO";
                                searchList.Add(search);

                                // One HasRecord query against EMPLOYEE is made per row. searchList
                                // and search are replaced after the call so the EMP_NO criterion
                                // is not carried into a later lookup in the same row.
                                Ok = sqlDAL.HasRecord(DbConn, searchList, "EMPLOYEE");
                                if (!Ok)
                                {
                                    errMessage += empNo + " - Employee number does not exist in employee table.\r\n";
                                }
                                searchList = new List<Search>();
                                search = new Search();
                            }
                        }

                        // checkDedn is reset for every row and is set once the ALLOW_CODE column
                        // of that row is found in the allowance master.
                        if (colName == "ALLOW_CODE")
                        {
                            isAllowanceCode = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty && !mapping)
                            {
                                errMessage += "Allowance code  cannot be empty.\r\n";
                            }
                            else
                            {
                                allowanceCode = importData.Rows[i][j].ToString().Trim();
                                // The year is the first four characters of pheader.PERIOD; for
                                // example, "202403" gives "2024". A PERIOD shorter than four
                                // characters makes Substring throw, which ends the whole call.
                                year = pheader.PERIOD.Substring(0, 4).ToString();
                                // An empty code reaches this point only under the Oracle mapping.
                                // The break then leaves the column loop, so columns after
                                // ALLOW_CODE are not examined for this row and checkDedn stays
                                // false.
                                if (allowanceCode == string.Empty)
                                    break;
                                search = new Search();
                                search.SearchParam = allowanceCode;
                                search.SearchType = "ALLOW_CODE";
                                searchList.Add(search);

                                search = new Search();
                                search.SearchParam = year;
                                search.SearchType = "YEAR";
                                searchList.Add(search);

                                // Code and year are sent as one query, so a code defined only for
                                // another year counts as missing.
                                Ok = sqlDAL.HasRecord(DbConn, searchList, "ALLOWNCE");
                                if (!Ok)
                                {
                                    errMessage += allowanceCode + " - Allowance code does not exist in allowance master table.";
                                }
                                else
                                    checkDedn = true;

                                searchList = new List<Search>();
                                search = new Search();
                            }
                        }


                        // checkDedn is set only when ALLOW_CODE was visited earlier in the same
                        // row. An empty IS_PCB is therefore reported only if the ALLOW_CODE column
                        // comes before it and its code was found; otherwise the empty cell is
                        // passed over. The Oracle mapping also suppresses this message.
                        if (colName == "IS_PCB")
                        {
                            isAllowanceType = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty && !mapping)
                            {
                                if (!checkDedn) continue;
                                errMessage += "IS_PCB (Allowance Type) cannot be empty.\r\n";
                            }
                        }

                        // The same column-order rule as IS_PCB applies. This empty check does not
                        // test mapping, so it also runs under the Oracle interface.
                        if (colName == "IS_PAY_MONTHLY")
                        {
                            isAllowanceCycle = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                if (!checkDedn) continue;
                                errMessage += "IS_PAY_MONTHLY (Allowance Cycle) cannot be empty.\r\n";
                            }
                        }

                        if (colName == "AMT")
                        {
                            // The amount is only read when the row's allowance code was found; it
                            // is reset for every row.
                            if (!checkDedn) continue;
                            amount = importData.Rows[i][j].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(importData.Rows[i][j]);
                        }
                        #endregion
                    }

                    // Missing-column messages are added to each affected row's own message rather
                    // than reported once for the whole import.
                    if (!isEmpno)
                        errMessage += "\r\nEmployee column [EMP_NO] is required.\r\n";
                    if (!isAllowanceCode)
                        errMessage += "\r\nAllowance column [ALLOW_CODE] is required.\r\n";
                    if (!isAllowanceType)
                        errMessage += "\r\nAllowance Type column [IS_PCB] is required.\r\n";
                    if (!isAllowanceCycle)
                        errMessage += "\r\nAllowance Cycle column [IS_PAY_MONTHLY] is required.\r\n";

                    // A zero amount skips this check, and so does an AMT column placed before
                    // ALLOW_CODE, since the amount then stays 0. The allowance is reloaded by code
                    // and year. When IS_DEDUCTION is "T", only a positive amount is rejected: -150
                    // passes and 150 fails.
                    if (amount != 0)
                    {
                        AllowanceDAL allowance = new AllowanceDAL();
                        Allowance col = new Allowance();
                        col.Code = allowanceCode;
                        col.Period.Year = year;
                        DataTable dtdeduction = allowance.LoadByCodeAndYear(col, DbConn);
                        if (dtdeduction != null && dtdeduction.Rows.Count > 0)
                        {
                            if (dtdeduction.Rows[0]["IS_DEDUCTION"].ToString().Trim() == "T" && amount > 0)
                            {
                                errMessage = errMessage + allowanceCode + " - Deduction Allowance code cannot be positive amount.\r\n";
                            }
                        }
                    }

                    // Every row with an error is marked failed and takes its own message.
                    if (errMessage != string.Empty)
                    {
                        importData.Rows[i]["IMPORT_STATUS"] = "Fail";
                        importData.Rows[i]["IMPORT_MESSAGE"] = errMessage;
                        errMessage = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in any lookup or conversion propagates to the caller. Rows handled
                // before it keep the status and message already written into importData.
                throw ex;
            }
            return errMessage;
        }

        protected void ValidateAddressApiNew(PHeader pheader, ref DataTable importData, DataTable importExcelHeader, DbConnect DbConn, string templateName)
        {
            // Validates address rows. The employee column must be filled and must match an
            // employee loaded in one batch query, and ADDRESSTYPE must be an integer from 1 to 6.
            // For the API_EmployeeDetails template, a missing ADDRESSTYPE or COUNTRY column is
            // added with defaults instead of raising an error. Rows already marked Fail are
            // examined again, and a new message replaces their old one.
            String errMessage = String.Empty;
            ERROR_OBJ errObj = new ERROR_OBJ();
            String errMsg = String.Empty;
            String colName = String.Empty;
            String newAddr = String.Empty;
            String empNo = String.Empty;
            String columnTitle = String.Empty;

            // As in the allowance check, these flags live for the whole call, so a column seen in
            // one row counts as present for all later rows.
            Boolean isEmpno = false;
            Boolean isAddressType = false;
            Search search = new Search();
            List<Search> searchList = new List<Search>();
            int colKey = 0;
            string EmployeeCol = string.Empty;
            try
            {
                SQLDAL sQLDAL = new SQLDAL();
                DataTable dtEmployee = new DataTable();
                List<string> lstEmp = new List<string>();
                // The employee column is the last of EMP_NO, EMPNO, EMPCODE and EMP_CODE found in
                // the table. With both EMP_NO and EMP_CODE present, EMP_CODE is used. The batch
                // query below needs one of the four to exist.
                if (importData.Columns.Contains("EMP_NO"))
                    EmployeeCol = "EMP_NO";
                if (importData.Columns.Contains("EMPNO"))
                    EmployeeCol = "EMPNO";
                if (importData.Columns.Contains("EMPCODE"))
                    EmployeeCol = "EMPCODE";
                if (importData.Columns.Contains("EMP_CODE"))
                    EmployeeCol = "EMP_CODE";

                // Every row's employee number is trimmed, has its single quotes doubled, and is
                // joined by ',' into one string; for numbers A1 and O'B this gives "A1','O''B". A
                // null cell adds an empty entry. Loading all employees once lets each row be
                // checked in memory instead of by one query per row.
                string allEmp = string.Join("','", importData.AsEnumerable().Select(x => (x.Field<string>(EmployeeCol) ?? string.Empty).ToString().Trim().Replace("'", "''")).ToArray());
                dtEmployee = sQLDAL.GetAllEmployees(allEmp, DbConn);
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    searchList = new List<Search>();
                    search = new Search();
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        colName = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        colKey = j;
                        #region Validation Process

                        if (colName == EmployeeCol)
                        {
                            isEmpno = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errMessage = errMessage + "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(colKey) + "] - employee number cannot be empty.";
                            }
                            else
                            {
                                empNo = importData.Rows[i][j].ToString().Trim();
                                // The match is a DataTable filter on dtEmployee's EMP_NO column.
                                // Quotes are doubled again here because the filter expression
                                // itself is delimited by single quotes.
                                DataRow[] filtered = dtEmployee.Select("EMP_NO='" + empNo.Replace("'", "''") + "'");
                                if (filtered == null || filtered.Length == 0)
                                {
                                    errMessage = errMessage + "\r\nLine: " + (i + 1).ToString() + " : " + empNo + " - employee number does not exist in employee table.";
                                }
                            }
                        }

                        // The trimmed value must parse as an integer in the range 1 to 6. For
                        // example, "3" passes, "7" gets the not-valid message, and "A" gets the
                        // numeric-input message. Both messages name empNo, which holds the number
                        // last read from the employee column and is not cleared between rows.
                        if (colName == "ADDRESSTYPE")
                        {
                            isAddressType = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errMessage = errMessage + "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(colKey) + "] - Address Type cannot be empty.";
                            }
                            else
                            {
                                int typ;
                                if (int.TryParse(importData.Rows[i][j].ToString().Trim(), out typ))
                                {
                                    if (typ < 1 || typ > 6)
                                    {
                                        errMessage = errMessage + "\r\n" + empNo + " - The address type is not valid.";
                                    }
                                }
                                else
                                {
                                    errMessage = errMessage + "\r\n" + empNo + " - Invalid address type input. Please enter a numeric value.";
                                }
                            }
                        }
                        #endregion
                    }

                    if (!isEmpno)
                    {
                        if (!isEmpno)
                            errMessage += "\r\nEmployee column [EMP_NO] is required";
                    }
                    // When no ADDRESSTYPE column was seen under the API_EmployeeDetails template,
                    // ADDRESSTYPE is added as an int with default 1 and COUNTRY as a string with
                    // default "Singapore". Because the inner loop rereads Columns.Count, later
                    // rows also visit the added ADDRESSTYPE column. Any other template gets the
                    // required-column message on each such row.
                    if (!isAddressType)
                    {
                        if (templateName == "API_EmployeeDetails")
                        {
                            if (!importData.Columns.Contains("ADDRESSTYPE"))
                            {
                                isAddressType = true;
                                DataColumn pAdd = new DataColumn("ADDRESSTYPE", typeof(int));
                                pAdd.DefaultValue = 1;
                                importData.Columns.Add(pAdd);
                            }
                            if (!importData.Columns.Contains("COUNTRY"))
                            {
                                DataColumn pCountry = new DataColumn("COUNTRY", typeof(string));
                                pCountry.DefaultValue = "Singapore";
                                importData.Columns.Add(pCountry);
                            }
                        }
                        else if (!isAddressType)
                            errMessage += "\r\nAddress type column [ADDRESSTYPE] is required";
                    }
                    // For any template, COUNTRY is added with an empty default if it is still
                    // absent. The Contains check means this happens at most once per call.
                    if (!importData.Columns.Contains("COUNTRY"))
                    {
                        DataColumn pCountry = new DataColumn("COUNTRY", typeof(string));
                        pCountry.DefaultValue = "";
                        importData.Columns.Add(pCountry);
                    }

                    // A non-empty row message ends with a line break before it is stored in the
                    // row.
                    if (errMessage != string.Empty)
                        errMessage += "\r\n";

                    // Every row with an error is marked failed, even one whose own employee cell
                    // is empty.
                    if (errMessage != string.Empty)
                    {
                        importData.Rows[i]["IMPORT_STATUS"] = "Fail";
                        importData.Rows[i]["IMPORT_MESSAGE"] = errMessage;
                        errMessage = "";
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void ValidateEmpMiscApi(PHeader pheader, ref DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            // Checks that every row has an employee number. Unless the interface, the customized
            // company or the row's IsNew value exempts it, the number must also exist in EMPLOYEE.
            // Messages name the line and a column reference looked up through the header mapping.
            // Rows already marked Fail are checked again and receive a fresh message.
            String errMessage = String.Empty;
            ERROR_OBJ errObj = new ERROR_OBJ();
            String errMsg = String.Empty;
            String colName = String.Empty;
            String empNo = String.Empty;
            Boolean isEmpno = false;

            Search search = new Search();
            List<Search> searchList = new List<Search>();
            Boolean Ok = false;
            int colKey = 0;

            try
            {

                SQLDAL sqlDAL = new SQLDAL();
                List<DataRow> resonList = new List<DataRow>();

                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    empNo = String.Empty;
                    searchList = new List<Search>();
                    search = new Search();

                    string tempErrMsg = string.Empty;
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        colKey = j;
                        colName = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();

                        // The status and message columns are written by this method itself, so
                        // they are skipped as data.
                        if (colName == "IMPORT_STATUS" || colName == "IMPORT_MESSAGE")
                            continue;

                        // When a header mapping is supplied, colKey becomes the index of the
                        // mapping row whose TDColumnName (ITSO interface) or TDExternalColumnName
                        // (other interfaces) equals the upper-cased column name. With no match it
                        // stays the table position j. colKey is used only in GetColumnName for the
                        // messages.
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            if (pheader.InterfaceCompanies == "ITSO")
                            {
                                DataRow[] foundRows = importExcelHeader.Select("TDColumnName = '" + colName.Replace("'", "''") + "'");
                                if (foundRows != null && foundRows.Length > 0)
                                    colKey = importExcelHeader.Rows.IndexOf(foundRows[0]);
                            }
                            else
                            {
                                DataRow[] foundRows = importExcelHeader.Select("TDExternalColumnName = '" + colName.Replace("'", "''") + "'");
                                if (foundRows != null && foundRows.Length > 0)
                                    colKey = importExcelHeader.Rows.IndexOf(foundRows[0]);
                            }

                        }

                        if (colName == "EMP_NO")
                        {
                            isEmpno = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                tempErrMsg = tempErrMsg + "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(colKey) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                // For the ITSO interface and the three listed CUSTOMIZE_COMPANY
                                // values, a filled employee number is accepted without a database
                                // lookup; continue moves on to the next column.
                                if (pheader.InterfaceCompanies == "ITSO")
                                    continue;

                                if (pheader.CUSTOMIZE_COMPANY == "DRANOTRO")
                                    continue;

                                if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                                    continue;

                                if (pheader.CUSTOMIZE_COMPANY == "EVVOVIA")
                                    continue;

                                bool isNew = false;
                                // When an IsNew column exists, a row whose value converts to true
                                // is treated as a new employee and skips the existence lookup.
                                // Convert.ToBoolean accepts bool values and the strings "True" or
                                // "False" in any letter case.
                                if (importData.Columns.Contains("IsNew"))
                                    isNew = Convert.ToBoolean(importData.Rows[i]["IsNew"]);

                                if (!isNew)
                                {
                                    empNo = importData.Rows[i][j].ToString().Trim();
                                    search.SearchParam = empNo;
                                    search.SearchType = "EMP_NO";
                                    searchList.Add(search);

                                    // One EMPLOYEE query is made per existing employee. search and
                                    // searchList are replaced afterwards so the next row starts
                                    // with an empty criteria list.
                                    Ok = sqlDAL.HasRecord(DbConn, searchList, "EMPLOYEE");
                                    if (!Ok)
                                    {
                                        tempErrMsg = tempErrMsg + "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(colKey) + "] - employee number does not exist in employee table.";
                                    }
                                    searchList = new List<Search>();
                                    search = new Search();
                                }
                            }
                        }
                    }

                    if (tempErrMsg != string.Empty)
                    {
                        tempErrMsg += "\r\n";
                        errMessage += "\r\nEmployee Miscellaneous Validation Line " + (i + 1).ToString();
                    }
                    errMessage += tempErrMsg;
                    tempErrMsg = string.Empty;

                    // This message is added outside the heading, so a row can fail on it alone.
                    if (!isEmpno)
                    {
                        if (!isEmpno)
                            errMessage += "\r\nEmployee column [EMP_NO] is required";
                    }

                    if (errMessage != string.Empty)
                    {
                        // Each failing row gets only its own text, because errMessage is cleared
                        // right after it is stored.
                        importData.Rows[i]["IMPORT_STATUS"] = "Fail";
                        importData.Rows[i]["IMPORT_MESSAGE"] = errMessage;
                        errMessage = "";
                    }
                }
                if (errMessage != string.Empty)
                    errMessage += "\r\n";
            }
            catch (Exception ex)
            {
                // Exceptions from the lookups or from Convert.ToBoolean propagate and stop the
                // remaining rows.
                throw ex;
            }
        }

        protected String ValidateTableRefApi(PHeader pheader, ref DataTable importData, DbConnect DbConn)
        {
            // Validates table-reference rows. EMP_NO must exist in EMPLOYEE, FIELD must be an
            // allowance code in ALLOWNCE for the header period's year, and PERIOD and CYCLE must
            // be filled. Rows already marked Fail are skipped. Results go to IMPORT_STATUS and
            // IMPORT_MESSAGE, and errMessage is cleared after each failing row.
            String errMessage = String.Empty;
            ERROR_OBJ errObj = new ERROR_OBJ();
            String errMsg = String.Empty;
            String colName = String.Empty;
            String newAddr = String.Empty;
            String empNo = String.Empty;
            String columnTitle = String.Empty;
            String allowanceCode = String.Empty;
            String period = string.Empty;
            String cycle = string.Empty;
            double amount = 0;
            Boolean isEmpno = false;
            Boolean isAllowanceCode = false;
            Boolean isCycle = false;
            Boolean isPeriod = false;
            Search search = new Search();
            List<Search> searchList = new List<Search>();
            Boolean Ok = false;
            int colKey = 0;

            try
            {
                CategoryDAL categoryDAL = new CategoryDAL();
                CodeDAL codeDAL = new CodeDAL();
                SQLDAL sqlDAL = new SQLDAL();
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    // Rows failed by an earlier pass keep their message and are not checked again.
                    if (importData.Rows[i]["IMPORT_STATUS"].ToString() == "Fail")
                        continue;

                    searchList = new List<Search>();
                    search = new Search();

                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        colKey = j;
                        colName = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        colKey = j;
                        colName = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();

                        #region Validation Process

                        if (colName == "EMP_NO")
                        {
                            isEmpno = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errMessage += "Employee number  cannot be empty.\r\n";
                            }
                            else
                            {
                                empNo = importData.Rows[i][j].ToString().Trim();
                                search.SearchParam = empNo;
                                search.SearchType = "EMP_NO";
                                searchList.Add(search);

                                // HasRecord is called with searchList as it stands, so the
                                // criteria sent depend on which columns were read before EMP_NO in
                                // this row.
                                Ok = sqlDAL.HasRecord(DbConn, searchList, "EMPLOYEE");
                                if (!Ok)
                                {
                                    errMessage += empNo + " - Employee number does not exist in employee table.\r\n";
                                }
                                searchList = new List<Search>();
                                search = new Search();
                            }
                        }

                        if (colName == "FIELD")
                        {
                            isAllowanceCode = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errMessage += "Pay Item cannot be empty.\r\n";
                            }
                            else
                            {
                                allowanceCode = importData.Rows[i][j].ToString().Trim();
                                // The year comes from the header PERIOD, not from this row's
                                // PERIOD column. A header of "202403" checks the code against 2024
                                // whatever period the row holds.
                                string allowanceYear = pheader.PERIOD.Substring(0, 4).ToString();
                                // A separate list limits this lookup to code and year, without the
                                // FIELD, Period or Cycle entries held in searchList.
                                List<Search> allowanceSearchList = new List<Search>();
                                search = new Search();
                                search.SearchParam = allowanceCode;
                                search.SearchType = "ALLOW_CODE";
                                allowanceSearchList.Add(search);

                                search = new Search();
                                search.SearchParam = allowanceYear;
                                search.SearchType = "YEAR";
                                allowanceSearchList.Add(search);

                                Ok = sqlDAL.HasRecord(DbConn, allowanceSearchList, "ALLOWNCE");
                                if (!Ok)
                                {
                                    errMessage += allowanceCode + " - Allowance code does not exist in allowance master table.";
                                }

                                search = new Search();
                                search.SearchParam = allowanceCode;
                                search.SearchType = "FIELD";
                                searchList.Add(search);
                                search = new Search();
                            }
                        }

                        if (colName == "PERIOD")
                        {
                            isPeriod = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errMessage += "Period cannot be empty.\r\n";
                            }
                            else
                            {
                                period = importData.Rows[i][j].ToString().Trim();
                                search = new Search();
                                search.SearchParam = period;
                                search.SearchType = "Period";
                                searchList.Add(search);
                            }
                        }
                        if (colName == "CYCLE")
                        {
                            isCycle = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errMessage += "Cycle cannot be empty.\r\n";
                            }
                            else
                            {
                                cycle = importData.Rows[i][j].ToString().Trim();
                                search = new Search();
                                search.SearchParam = cycle;
                                search.SearchType = "Cycle";
                                searchList.Add(search);
                            }
                        }

                        if (colName == "VALUE_EE")
                        {
                            amount = importData.Rows[i][j].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(importData.Rows[i][j]);
                        }
                        #endregion
                    }

                    // As with the allowance check, these flags are never cleared, so the messages
                    // can appear only on rows handled before the column was first visited.
                    if (!isEmpno)
                        errMessage += "\r\nEmployee column [EMP_NO] is required.\r\n";
                    if (!isAllowanceCode)
                        errMessage += "\r\nPay Item [ALLOW_CODE] is required.\r\n";
                    if (!isPeriod)
                        errMessage += "\r\nPeriod is required.\r\n";
                    if (!isCycle)
                        errMessage += "\r\nCycle is required.\r\n";

                    // The collected text is stored on this row and cleared, so messages never
                    // spill into the next row.
                    if (errMessage != string.Empty)
                    {
                        importData.Rows[i]["IMPORT_STATUS"] = "Fail";
                        importData.Rows[i]["IMPORT_MESSAGE"] = errMessage;
                        errMessage = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure propagates. Rows already handled keep what was written into
                // importData.
                throw ex;
            }
            return errMessage;
        }

        #endregion
    }
}
