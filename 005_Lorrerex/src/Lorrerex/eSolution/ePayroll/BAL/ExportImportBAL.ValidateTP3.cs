/*
 * Checks rows imported from a spreadsheet before they are saved, building a text of per-line error
 * messages; an empty string means nothing was found wrong. ValidateTP3 first adds fixed
 * bookkeeping columns to the TP3 table and pads each four-character PERIOD with "00", then checks
 * each row for an existing employee, required fields and non-negative amounts. ValidatBankInfo
 * checks each row's bank id and branch against the bank master for one country. ValidateEmpCld
 * checks that employees exist for the sheet's date range, can delete the rows of unknown employees
 * from the table, and then checks required columns and work codes. All three send their existence
 * lookups through SQLDAL.HasRecord or SQLDAL queries on the DbConnect passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{

    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {

        #region Validation

        /// <summary>
        /// Validate TP3 data
        /// </summary>
        /// <param name="importDataSet"></param>
        /// <param name="tableName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        protected string ValidateTP3(PHeader pheader, ref DataSet importDataSet, string tableName, string user, DataTable importExcelHeader, DbConnect DbConn)
        {
            DateTime yearM = DateTime.Now;
            string modifiedDate = string.Empty;
            ERROR_OBJ err_obj = new ERROR_OBJ();
            string Error_Msg = string.Empty;
            bool flag_error_period = false;
            // The table is changed in place: the columns added below and the rewritten PERIOD
            // values stay in importDataSet after the method returns, which is why the data set is
            // passed by ref.
            DataTable dtTb_e_TP3 = importDataSet.Tables[tableName];
            DataColumn importCol = null;

            #region Add Extra Field
            //add CYCLE
            importCol = new DataColumn("CYCLE", typeof(string));
            importCol.Caption = "VARCHAR";
            importCol.MaxLength = 1;
            dtTb_e_TP3.Columns.Add(importCol);

            //ADD TAX_TYPE
            importCol = new DataColumn("TAX_TYPE", typeof(string));
            importCol.Caption = "VARCHAR";
            importCol.MaxLength = 1;
            dtTb_e_TP3.Columns.Add(importCol);

            //add DESCRIPTION
            importCol = new DataColumn("DESCRIPTION", typeof(string));
            importCol.Caption = "VARCHAR";
            importCol.MaxLength = 40;
            dtTb_e_TP3.Columns.Add(importCol);

            //ADD STATUS
            importCol = new DataColumn("STATUS", typeof(string));
            importCol.Caption = "VARCHAR";
            importCol.MaxLength = 1;
            dtTb_e_TP3.Columns.Add(importCol);

            //ADD MODIFIED_BY
            importCol = new DataColumn("MODIFIED_BY", typeof(string));
            importCol.Caption = "VARCHAR";
            importCol.MaxLength = 8;
            dtTb_e_TP3.Columns.Add(importCol);

            //ADD MODIFIED_DATE
            importCol = new DataColumn("MODIFIED_DATE", typeof(DateTime));
            importCol.Caption = "DATETIME";
            dtTb_e_TP3.Columns.Add(importCol);

            //add REMARKS
            importCol = new DataColumn("REMARKS", typeof(string));
            importCol.Caption = "NVARCHAR";
            importCol.MaxLength = 50;
            dtTb_e_TP3.Columns.Add(importCol);
            #endregion

            foreach (DataRow dataRow in dtTb_e_TP3.Rows)
            {

                // These values are the same for every imported row; only MODIFIED_BY comes from
                // the caller.
                dataRow["CYCLE"] = "E";
                dataRow["TAX_TYPE"] = "N";
                dataRow["DESCRIPTION"] = "TP3 Record";
                dataRow["STATUS"] = "A";
                dataRow["MODIFIED_BY"] = user;
                // The timestamp is taken once before the loop, so all rows in one import share the
                // same MODIFIED_DATE.
                dataRow["MODIFIED_DATE"] = yearM.ToString("yyyy-MM-dd HH:mm:ss");
                dataRow["REMARKS"] = ":From Import TP3";

                //PERIOD
                string period = dataRow["PERIOD"].ToString();

                // A four-character period such as "1234" is stored as "123400"; anything empty or
                // of another length is left unchanged and sets the shared period error flag
                // instead.
                if (!string.IsNullOrEmpty(period) && period.Length == 4)
                {
                    dataRow["PERIOD"] = dataRow["PERIOD"].ToString() + "00";
                }
                else
                {
                    // The flag is one value for the whole table and is never cleared, so after any
                    // bad period the PERIOD check below reports every row that has a non-empty
                    // period.
                    flag_error_period = true;
                }

            }


            string importCol_Name = string.Empty;
            string codeName = string.Empty;
            string empCode = string.Empty;
            Search src = new Search();
            List<Search> seaList = new List<Search>();
            bool flg = false;

            try
            {
                //loop through each row
                CategoryDAL cDAL = new CategoryDAL();
                CodeDAL codeDAL = new CodeDAL();
                SQLDAL sqlDAL = new SQLDAL();

                List<CODE_OBJ> codeList = new List<CODE_OBJ>();
                List<CODE_OBJ> codeList1 = new List<CODE_OBJ>();

                // Each row is scanned column by column and matched by upper-cased, trimmed column
                // name, so the order of columns in the sheet does not matter.
                for (int i = 0; i < dtTb_e_TP3.Rows.Count; i++)
                {
                    empCode = string.Empty;

                    // A fresh search list is built for each row so that the EMPLOYEE lookup only
                    // carries the current employee number.
                    seaList = new List<Search>();
                    src = new Search();

                    //loop through all the column
                    for (int j = 0; j < dtTb_e_TP3.Columns.Count; j++)
                    {
                        importCol_Name = dtTb_e_TP3.Columns[j].ColumnName.ToString().Trim().ToUpper();


                        if (importCol_Name == "EMPCODE")
                        {
                            //employee Code can't be empty
                            if (dtTb_e_TP3.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                // The reported line is the row index plus 2, so the first data row
                                // (i = 0) is shown as "Line: 2".
                                Error_Msg = Error_Msg + "\r\nLine: " + (i + 2).ToString() + " Column[" + GetColumnName(j, null) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                empCode = dtTb_e_TP3.Rows[i][j].ToString().Trim();

                                src.SearchType = "EMP_NO";
                                src.SearchParam = empCode;
                                seaList.Add(src);

                                // HasRecord is asked whether EMPLOYEE has a row whose EMP_NO
                                // equals the trimmed code; a false result adds a "not found"
                                // message for this line.
                                flg = sqlDAL.HasRecord(DbConn, seaList, "EMPLOYEE");

                                if (!flg)
                                {
                                    Error_Msg = Error_Msg + "\r\nLine " + (i + 2).ToString() + " Column[" + GetColumnName(j, null) + "] - Employee number not found in EMPLOYEE table.";
                                }

                                // The list and search object are replaced after the lookup so that
                                // nothing from this row is passed to a later query.
                                seaList = new List<Search>();
                                src = new Search();
                            }
                        }

                        if (importCol_Name == "PERIOD")
                        {
                            //period can't be empty
                            if (dtTb_e_TP3.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                Error_Msg = Error_Msg + "\r\nLine: " + (i + 2).ToString() + " Column[" + GetColumnName(j, null) + "] - Period  cannot be empty.";
                            }
                            else if (flag_error_period)
                            {
                                // The PERIOD cell has already been padded by the loop above, so
                                // this branch relies only on the shared flag and not on the
                                // current cell's length.
                                Error_Msg = Error_Msg + "\r\nLine: " + (i + 2).ToString() + " Column[" + GetColumnName(j, null) + "] - Incorrect Period in Column B. It must be \"YYYY\".";
                            }
                        }

                        if (importCol_Name == "REFUND_CODE")
                        {

                            //REFUND_CODE can't be empty
                            if (dtTb_e_TP3.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                Error_Msg = Error_Msg + "\r\nLine: " + (i + 2).ToString() + " Column[" + GetColumnName(j, null) + "] - Refund code  cannot be empty.";
                            }

                        }

                        if (importCol_Name == "F_K1")
                        {
                            //check Refund Amount
                            decimal RefundAmount = 0;
                            // Text that does not parse is skipped here; F_K1 is also in the amount
                            // list below, which reports it there. For example 4000.00 passes and
                            // 4000.01 is reported.
                            if (decimal.TryParse(dtTb_e_TP3.Rows[i][j].ToString().Trim(), out RefundAmount))
                            {
                                if (RefundAmount > 4000)
                                {
                                    Error_Msg = Error_Msg + "\r\nLine: " + (i + 2).ToString() + " Column[" + GetColumnName(j, null) + "] - Amount exceeds 4000.00.";
                                }
                            }
                        }

                        // These nine columns share one message per line, labelled as columns C to
                        // K, rather than naming the failing column.
                        if (importCol_Name == "F_Y1" ||
                            importCol_Name == "F_K1" ||
                            importCol_Name == "CUR_ZAKAT_AMT" ||
                            importCol_Name == "NETT_TAX_AMT" ||
                            importCol_Name == "P02" ||
                            importCol_Name == "P04" ||
                            importCol_Name == "P05" ||
                            importCol_Name == "P06" ||
                            importCol_Name == "P07")
                        {

                            // Once a line has this message, its remaining amount columns are not
                            // checked again, so each line gets the message at most once. The space
                            // after the number keeps "Line: 1" from matching "Line: 12".
                            if (Error_Msg.Contains("Line: " + (i + 2).ToString() + " Column [C] to [K] must be at least 0.00."))
                            { continue; }
                            else
                            {
                                if (String.IsNullOrEmpty(dtTb_e_TP3.Rows[i][j].ToString().Trim()))
                                {
                                    Error_Msg = Error_Msg + "\r\nLine: " + (i + 2).ToString() + " Column [C] to [K] must be at least 0.00.";
                                }
                                else
                                {
                                    // An empty cell was handled above. Text that is not a number
                                    // is reported as a line message, as is a negative amount.
                                    decimal temp;

                                    // Parsing uses the current culture; a value such as "-0.01" or
                                    // "abc" adds the message, while "0" passes.
                                    if (!decimal.TryParse(dtTb_e_TP3.Rows[i][j].ToString(), out temp) || temp < 0)
                                    {
                                        Error_Msg = Error_Msg + "\r\nLine: " + (i + 2).ToString() + " Column [C] to [K] must be at least 0.00.";
                                    }
                                }
                            }
                        }
                    }
                    // Once any error has been recorded, a line break is added after every later
                    // row, including rows with no new errors.
                    if (Error_Msg != String.Empty) Error_Msg += "\r\n";
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Error_Msg;
        }

        /// <summary>
        /// Validate Bank Info
        /// </summary>
        /// <param name="importData"></param>
        /// <param name="importExcelHeader"></param>
        /// <param name="Country"></param>
        /// <param name="DbConn"></param>
        /// <returns></returns>
        protected string ValidatBankInfo(PHeader pheader, DataTable importData, DataTable importExcelHeader, string Country, DbConnect DbConn)
        {
            string Error_MSg = string.Empty;
            bool bankCol = false;

            // The bank check runs only when the table has rows and all three bank columns;
            // otherwise the method returns an empty string without looking at EMP_NO.
            if (importData != null && importData.Rows.Count > 0)
            {
                if (importData.Columns.Contains("BANK_AC_NO") && importData.Columns.Contains("BANK_ID") && importData.Columns.Contains("BANK_BRANCH"))
                {
                    bankCol = true;
                }
            }

            if (bankCol)
            {
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    string ba_bk = importData.Rows[i]["BANK_BRANCH"].ToString().Trim();
                    // EMP_NO is read only to label the message, but the column must exist or the
                    // indexer throws.
                    string ba_emp_no = importData.Rows[i]["EMP_NO"].ToString().Trim();
                    string ba_id = importData.Rows[i]["BANK_ID"].ToString().Trim();
                    string ba_ac_no = importData.Rows[i]["BANK_AC_NO"].ToString().Trim();
                    string strCountry = string.Empty;
                    bool breakLoop = false;

                    // Rows where any of the three bank fields is empty are not checked and never
                    // produce a bank error.
                    if (ba_id != string.Empty && ba_bk != string.Empty && ba_ac_no != string.Empty)
                    {

                        #region validating against bank master

                        Search mySearch = new Search();
                        List<Search> searchLst = new List<Search>();

                        #region Database
                        SQLDAL sqlDAL = new SQLDAL();

                        // The three conditions, bank id, branch and the caller's Country, are
                        // passed together to HasRecord on BANKMASTER, so a bank that is listed
                        // only under a different country is reported as invalid.
                        mySearch.SearchType = "BANK_ID";
                        mySearch.SearchParam = ba_id;
                        searchLst.Add(mySearch);

                        mySearch = new Search();
                        mySearch.SearchType = "BANK_BRANCH";
                        mySearch.SearchParam = ba_bk;
                        searchLst.Add(mySearch);

                        mySearch = new Search();
                        mySearch.SearchType = "COUNTRY";
                        // The bank must exist in the bank master for the given Country.
                        mySearch.SearchParam = Country;
                        searchLst.Add(mySearch);

                        bool hasRecord_BankMaster = sqlDAL.HasRecord(DbConn, searchLst, "BANKMASTER");

                        // When a match is found, continue moves on to the next row; only an
                        // unmatched row reaches the message below.
                        if (hasRecord_BankMaster) continue; else breakLoop = true;

                        searchLst = new List<Search>();
                        mySearch = new Search();
                        #endregion
                        #endregion
                    }
                    // Unlike ValidateTP3, lines here are numbered from 1, so the first data row is
                    // "Line: 1".
                    if (breakLoop)
                        Error_MSg = Error_MSg + "\r\nLine: " + (i + 1).ToString() + " Emp No: " + ba_emp_no + " : Bank Id / Bank Branch is invalid.";
                }
            }
            return Error_MSg;
        }

        /// <summary>
        /// Validate ShiftSchedule header
        /// </summary>
        /// <param name="pheader"></param>
        /// <param name="importData"></param>
        /// <param name="importExcelHeader"></param>
        /// <param name="DbConn"></param>
        /// <param name="SkipInvalidEmpNo"></param>
        /// <returns></returns>
        protected string ValidateEmpCld(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn, bool SkipInvalidEmpNo)
        {
            // Two message buffers are kept: Error_MSg holds employee-existence messages and
            // Error_Msg holds per-line field messages; they are joined at the end.
            string Error_MSg = string.Empty;
            ERROR_OBJ err_obj = new ERROR_OBJ();
            string Error_Msg = string.Empty;
            string importCol_Name = string.Empty;
            string importCol_IntVal = string.Empty;
            string custom_type = string.Empty;
            bool flag_emp_No = false;
            bool flag_date = false;
            bool flag_workCode = false;
            Search src = new Search();
            List<Search> seaList = new List<Search>();
            int trow = 0;

            try
            {

                SQLDAL sqlDAL = new SQLDAL();

                DateTime fromDate;
                // Both bounds start at the default DateTime, whose year is 1, so an empty first or
                // last DATE leaves the year at 1 and the year check below skips the employee
                // lookup.
                fromDate = new DateTime();
                DateTime toDate;
                toDate = new DateTime();

                // Each guard tests the row it converts. The range is taken from the first and last rows, so the
                // sheet is expected to be sorted by DATE. An empty table throws here.
                if (importData.Rows[0]["DATE"].ToString().Trim() != string.Empty) fromDate = Convert.ToDateTime(importData.Rows[0]["DATE"]);
                if (importData.Rows[importData.Rows.Count - 1]["DATE"].ToString().Trim() != string.Empty) toDate = Convert.ToDateTime(importData.Rows[importData.Rows.Count - 1]["DATE"]);

                DataTable EmployeeList = new DataTable();
                List<String> InvalidEmpNo = new List<string>();

                // With both dates parsed, the employees known for that range are fetched once and
                // each distinct EMP_NO in the sheet is looked up in memory, instead of one query
                // per row.
                if (fromDate.Year > 1900 && toDate.Year > 1900)
                {

                    EmployeeList = sqlDAL.GetEmpCldByDateRange(fromDate, toDate, DbConn);

                    DataView rview = new DataView(importData);
                    DataTable distinctEmpNo = rview.ToTable(true, new string[] { "EMP_NO" });

                    foreach (DataRow empRow in distinctEmpNo.Rows)
                    {
                        string EmpNo = empRow["EMP_NO"].ToString().Trim();

                        // Single quotes are doubled because the employee number is placed inside a
                        // quoted literal in the DataTable filter expression.
                        DataRow[] empNo = EmployeeList.Select("EMP_NO='" + EmpNo.Replace("'", "''") + "'");

                        if (empNo == null || empNo.Length == 0)
                        {
                            Error_MSg = Error_MSg + "\r\n" + EmpNo + " - employee number does not exist in employee table.";
                            InvalidEmpNo.Add(EmpNo);
                        }
                    }

                    // When skipping is requested, employees that were not found are not reported;
                    // their rows are removed and the existence messages collected above are
                    // cleared.
                    if (SkipInvalidEmpNo)
                    {
                        if (InvalidEmpNo.Count > 0)
                        {
                            List<string> invalidEmpNoList = InvalidEmpNo
                                                   .Distinct().ToList();

                            // Clearing here drops every existence message, so with skipping on,
                            // unknown employees cause no error text at all.
                            Error_MSg = string.Empty;

                            for (int i = 0; i < invalidEmpNoList.Count; i++)
                            {
                                string StrEmp_No = invalidEmpNoList[i].ToString();

                                DataRow[] rowarr = importData.Select("EMP_NO='" + StrEmp_No.Replace("'", "''") + "'");

                                if (rowarr != null)
                                {
                                    foreach (DataRow r in rowarr)
                                    {
                                        r.Delete();
                                    }
                                }
                            }

                            // AcceptChanges commits the deletions so the rows marked by Delete no
                            // longer appear in Rows when the field checks below index the table.
                            importData.AcceptChanges();
                            InvalidEmpNo.Clear();
                        }
                    }

                    EmployeeList = null;
                    distinctEmpNo = null;
                }
                

                //loop through each row
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    seaList = new List<Search>();
                    src = new Search();

                    //loop through all the column
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {

                        importCol_Name = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();

                        // trow is set to the index of the header row whose TDExternalColumnName
                        // matches this column and is passed to GetColumnName to label the column;
                        // if no header row matches, trow keeps its value from the previous column.
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] r = importExcelHeader.Select("TDExternalColumnName = '" + importCol_Name.Replace("'", "''") + "'");
                            if (r != null && r.Length > 0) trow = importExcelHeader.Rows.IndexOf(r[0]);
                        }

                        if (importCol_Name == "EMP_NO")
                        {
                            // The three presence flags are set while scanning the first row and
                            // are not reset, so the "column is required" messages below depend on
                            // whether the column exists at all, not on the current row.
                            flag_emp_No = true;

                            //employee no can't be empty
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                Error_Msg = Error_Msg + "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(trow, null) + "] - employee number  cannot be empty.";
                            }
                        }

                        if (importCol_Name == "DATE")
                        {
                            flag_date = true;

                            //date can't be empty
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                Error_Msg = Error_Msg + "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(trow, null) + "] - NRIC/ID cannot be empty.";
                            }
                        }

                        if (importCol_Name == "WORKCODE")
                        {
                            flag_workCode = true;

                            //work code can't be empty
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                Error_Msg = Error_Msg + "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(trow, null) + "] - Work Code cannot be empty.";
                            }
                            else
                            {
                                //check the work code
                                if (importData.Rows[i][j].ToString().Trim() != "F" && importData.Rows[i][j].ToString().Trim() != "O" && importData.Rows[i][j].ToString().Trim() != "H" && importData.Rows[i][j].ToString().Trim() != "Q")
                                {
                                    Error_Msg = Error_Msg + "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(trow, null) + "] - Invalid working code.";
                                }
                            }
                        }

                    }
                    // A missing column adds its message after every row, since the flag stays
                    // false for the whole loop.
                    if (flag_emp_No == false)
                    {
                        if (!flag_emp_No) Error_Msg += "\r\nEmployee column [EMP_NO] is required";
                    }
                    if (flag_date == false)
                    {
                        if (!flag_date) Error_Msg += "\r\nWorking date column [DATE] is required";
                    }
                    if (flag_workCode == false)
                    {
                        if (!flag_workCode) Error_Msg += "\r\nWorking code column [WORKCODE] is required";
                    }

                    if (Error_Msg != String.Empty) Error_Msg += "\r\n";

                }
                // When both kinds of message exist, the existence messages come first, then a
                // "========" divider, then the line messages; if there are no line messages, only
                // the existence messages are returned.
                if (Error_Msg != string.Empty) Error_Msg = Error_MSg + "\r\n========\r\n" + Error_Msg;
                else Error_Msg = Error_MSg;

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Error_Msg;
        }

        #endregion
    }
}
