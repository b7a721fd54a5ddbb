/*
 * Checks imported tables of employee pay items, employee allowances, employee miscellaneous
 * records and code records before they are loaded, and returns the problems found as
 * newline-separated text. Each method walks importData row by row and column by column,
 * upper-casing the column name to pick which check applies. It resolves a header index from
 * importExcelHeader for use in messages, and asks SQLDAL.HasRecord whether employees or allowance
 * codes exist. The allowance and miscellaneous checks can also change their inputs: they remove
 * failing rows, write into a ValidationMessage column, append to pheader.ERROR_MSG, or insert
 * missing allowance codes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Linq;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {

        /// <summary>
        /// Returns every row's messages in one string, because returnMsg is never cleared between
        /// rows; an empty result means no row reported anything. With zero rows the loop never
        /// runs, so the result is empty even when the EMP_NO column is absent.
        /// </summary>
        protected string ValidateEmpPayItems(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string ERROR_MSG = string.Empty;
            ERROR_OBJ obj = new ERROR_OBJ();
            string returnMsg = string.Empty;
            string import_column = string.Empty;
            string emp_no = string.Empty;
            // Set the first time an EMP_NO column is seen and never reset, so it tracks whether
            // the table has that column at all. Every row therefore gives the same answer, and a
            // table without EMP_NO gets the "required" message once per row: three rows give three
            // copies.
            bool empno = false;
            bool has_acute = false;
            Search sh = new Search();
            List<Search> searches = new List<Search>();
            bool has_record = false;
            int idx = 0;

            try
            {
                CategoryDAL cDAL = new CategoryDAL();
                CodeDAL Code_DAL = new CodeDAL();
                SQLDAL sqldal = new SQLDAL();

                for (int r_cnt = 0; r_cnt < importData.Rows.Count; r_cnt++)
                {
                    emp_no = string.Empty;
                    searches = new List<Search>();
                    sh = new Search();

                    for (int c_cnt = 0; c_cnt < importData.Columns.Count; c_cnt++)
                    {
                        // idx is what GetColumnName receives for the message. It starts as the
                        // column's position in importData and is replaced below when the header
                        // table has a matching row.
                        idx = c_cnt;
                        // Trimming and upper-casing the name makes the comparisons with "EMP_NO"
                        // and "EPF_CLASS" ignore case and surrounding spaces.
                        import_column = importData.Columns[c_cnt].ColumnName.ToString().Trim().ToUpper();

                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            // The lookup value is the upper-cased column name spliced into the
                            // filter unescaped, so a column name containing a quote makes Select
                            // throw. Select returns an empty array, never null, when nothing
                            // matches, so an import column absent from the header table leaves idx
                            // at c_cnt.
                            DataRow[] dr = importExcelHeader.Select("TDExternalColumnName = '" + import_column + "'");

                            // Only the first matching header row is used when several share the
                            // same external name.
                            if (dr != null && dr.Length > 0)
                                idx = importExcelHeader.Rows.IndexOf(dr[0]);
                        }

                        if (import_column == "EMP_NO")
                        {
                            empno = true;
                            // An empty cell is reported and skips the database lookup, so no
                            // second "does not exist" message is added for the same cell.
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                returnMsg += "\r\nLine: " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                emp_no = importData.Rows[r_cnt][c_cnt].ToString().Trim();
                                // The criterion list is rebuilt after each lookup (see the resets
                                // below), so each HasRecord call gets exactly one EMP_NO criterion
                                // for this row's value.
                                sh.SearchParam = emp_no;
                                sh.SearchType = "EMP_NO";

                                searches.Add(sh);

                                // One database round trip per non-empty employee number, so a
                                // large import makes that many queries.
                                has_record = sqldal.HasRecord(DbConn, searches, "EMPLOYEE");

                                if (!has_record)
                                {
                                    returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - employee number does not exist in employee table.";
                                }
                                searches = new List<Search>();
                                sh = new Search();
                            }
                        }
                        // EPF_CLASS is only checked for emptiness; no lookup is made, and a table
                        // without this column produces no message about it.
                        if (import_column == "EPF_CLASS")
                        {

                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - EPF Class cannot be empty.";
                            }
                        }
                    }

                    if (!empno)
                        returnMsg += "\r\nEmployee column [EMP_NO] is required";
                    // Because returnMsg carries over between rows, once any row has failed, each
                    // later row appends another line break even if it has no error. For example,
                    // an error in row 1 with rows 2 and 3 clean ends with two extra breaks.
                    if (returnMsg != string.Empty)
                        returnMsg += "\r\n";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnMsg;
        }


        /// <summary>
        /// Validates employee allowance rows and collects each row's messages in returnMsg. That
        /// text is moved into ERROR_MSG under a "Employee Allowance Validation Line n" header
        /// before the next row starts. Several interface and customized-company values change which
        /// checks run, whether missing codes are auto-inserted, and whether failing rows are
        /// removed from importData.
        /// </summary>
        protected string ValidateEmpAlw(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string ERROR_MSG = string.Empty;
            ERROR_OBJ obj = new ERROR_OBJ();
            string returnMsg = string.Empty;
            string import_column = string.Empty;
            string code = string.Empty;
            string emp_no = string.Empty;
            string year = string.Empty;
            string allow_type = string.Empty;
            // Assigned only in the AMT step and not reset per row. The sign check after the column
            // loop therefore uses the most recent value assigned, together with this row's code.
            double amt = 0;
            // These four required-column flags are declared outside the row loop and never reset.
            // Once a column has been seen, its "required" message is suppressed for the rest of
            // the call.
            bool empno = false;
            bool alw_code = false;
            bool has_pcb = false;
            bool has_paymonthly = false;
            Search sh = new Search();
            List<Search> searches = new List<Search>();
            bool has_record = false;
            int idx = 0;
            // Rows to drop are collected here and removed only after the loop. Removing them while
            // indexing by r_cnt would shift later rows down and skip the one after each removal.
            List<DataRow> rows_ToRemove = new List<DataRow>();

            try
            {
                CategoryDAL cDAL = new CategoryDAL();
                CodeDAL Code_DAL = new CodeDAL();
                SQLDAL sqldal = new SQLDAL();

                // Appends a header row with IS_PCB in its first column. This changes the caller's
                // importExcelHeader, and every call adds another such row.
                if (pheader.CUSTOMIZE_COMPANY == "GARLEMEX")
                {
                    DataRow row = importExcelHeader.NewRow();

                    row[0] = "IS_PCB";

                    importExcelHeader.Rows.Add(row);
                }

                for (int r_cnt = 0; r_cnt < importData.Rows.Count; r_cnt++)
                {
                    // isMissRequired and alwAlreadyExist are reset for each row, unlike the
                    // column-presence flags above.
                    bool isMissRequired = false;
                    bool alwAlreadyExist = false;
                    string msgMissRequired = string.Empty;
                    emp_no = string.Empty;
                    allow_type = string.Empty;
                    code = string.Empty;
                    year = string.Empty;
                    searches = new List<Search>();
                    sh = new Search();

                    for (int c_cnt = 0; c_cnt < importData.Columns.Count; c_cnt++)
                    {
                        idx = c_cnt;


                        import_column = importData.Columns[c_cnt].ColumnName.ToString().Trim().ToUpper();

                        bool isOracle = false;
                        // For this interface value, all four required-column flags are forced
                        // true, so no "required" message can appear. isOracle also turns off the
                        // EMP_NO checks and the empty-cell messages for ALLOW_CODE and IS_PCB.
                        if (pheader.InterfaceCompanies == "Oracle")
                        {
                            empno = true;
                            alw_code = true;
                            has_pcb = true;
                            has_paymonthly = true;
                            isOracle = true;
                        }

                        idx = c_cnt;

                        import_column = importData.Columns[c_cnt].ColumnName.ToString().Trim().ToUpper();

                        // The caption is passed to GetColumnName alongside idx in most of this
                        // method's messages.
                        string import_col_caption = importData.Columns[c_cnt].Caption.ToString().Trim().ToUpper();

                        if (pheader.InterfaceCompanies != "Oracle")
                        {
                            if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                            {
                                // For this customized company, a column not found by TDColumnName
                                // is skipped entirely, and none of the checks below run for it. If
                                // the skipped column is PROGRESSION_DATE, has_pcb is set, so a
                                // table without IS_PCB does not get the IS_PCB "required" message.
                                if (pheader.CUSTOMIZE_COMPANY == "GARLEMEX")
                                {
                                    var data = importExcelHeader.Select("TDColumnName = '" + import_column + "'");
                                    if (data != null && data.Length > 0)
                                    {
                                        idx = importExcelHeader.Rows.IndexOf(data[0]);
                                    }
                                    else
                                    {
                                        if (import_column == "PROGRESSION_DATE")
                                        {
                                            has_pcb = true;
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Other companies match on the external name, and an unmatched
                                    // column keeps idx at its position and is still checked.
                                    DataRow[] dr = importExcelHeader.Select("TDExternalColumnName = '" + import_column + "'");

                                    if (dr != null && dr.Length > 0)
                                        idx = importExcelHeader.Rows.IndexOf(dr[0]);
                                }
                            }
                        }

                        if (import_column == "EMP_NO" && !isOracle )
                        {
                            empno = true;
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                returnMsg += "\r\nLine: " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx, import_col_caption) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                // With no employee table, the existence lookup is skipped. The
                                // continue only bypasses the remaining steps for this EMP_NO cell,
                                // and none of them match EMP_NO.
                                if(pheader.InterfaceCompanies == "Oracle" || !pheader.hasEmployeeTable)
                                {
                                    continue;
                                }

                                emp_no = importData.Rows[r_cnt][c_cnt].ToString().Trim();
                                sh.SearchParam = emp_no;
                                sh.SearchType = "EMP_NO";

                                searches.Add(sh);

                                has_record = sqldal.HasRecord(DbConn, searches, "EMPLOYEE");

                                if (!has_record)
                                {
                                    returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx, import_col_caption) + "] - employee number does not exist in employee table.";
                                }
                                searches = new List<Search>();
                                sh = new Search();
                            }
                        }

                        // alwAlreadyExist is reset per row, so the IS_PCB, IS_PAY_MONTHLY and AMT
                        // checks below only report when the row's allowance code exists.
                        if (import_column == "ALLOW_CODE")
                        {
                            alw_code = true;
                            // On the isOracle path an empty code falls into the else branch. It
                            // then hits the break below, which ends the column loop for this row,
                            // so columns after ALLOW_CODE are not checked for it.
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty && !isOracle)
                            {
                                returnMsg += "\r\nLine: " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx, import_col_caption) + "] - allowance code  cannot be empty.";
                            }
                            else
                            {
                                code = importData.Rows[r_cnt][c_cnt].ToString().Trim();
                                // The year is the first four characters of PERIOD. A PERIOD
                                // shorter than four characters makes Substring throw, and that
                                // aborts the whole validation.
                                year = pheader.PERIOD.Substring(0, 4).ToString();
                                if (code == string.Empty)
                                    break;

                                sh = new Search();
                                sh.SearchParam = code;
                                sh.SearchType = "ALLOW_CODE";

                                searches.Add(sh);

                                sh = new Search();
                                sh.SearchParam = year;
                                sh.SearchType = "YEAR";

                                searches.Add(sh);

                                // Looks up the code and year together, so a code that exists only
                                // for another year counts as missing.
                                has_record = sqldal.HasRecord(DbConn, searches, "ALLOWNCE");

                                if (!has_record)
                                {
                                    // For this interface value, a missing code is inserted as
                                    // active for the period's year and treated as existing, and no
                                    // error is reported. The continue skips only the rest of this
                                    // ALLOW_CODE column's steps.
                                    if (pheader.InterfaceCompanies == "PELBENOR")
                                    {
                                        Allowance alwItem = new Allowance();
                                        alwItem.Code = code;
                                        alwItem.Period.Year = year;
                                        alwItem.Is_Active = "1";

                                        AutoInsertAllowanceCode(alwItem, DbConn);
                                        alwAlreadyExist = true;
                                        searches = new List<Search>();
                                        sh = new Search();
                                        continue;
                                    }
                                    returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx, import_col_caption) + "] - allowance code [" + code + "] does not exist in allowance master table.";
                                }

                                else
                                    alwAlreadyExist = true;

                                searches = new List<Search>();
                                sh = new Search();
                            }
                        }

                        // An empty IS_PCB is reported only when alwAlreadyExist is already true.
                        // That flag is set in the ALLOW_CODE step, so this check depends on
                        // ALLOW_CODE coming before IS_PCB in column order. If IS_PCB comes first,
                        // an empty cell passes silently.
                        if (import_column == "IS_PCB")
                        {
                            has_pcb = true;
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty && !isOracle)
                            {
                                if (!alwAlreadyExist)
                                    continue;
                                returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx, import_col_caption) + "] - IS_PCB (Allowance Type) cannot be empty.";
                            }
                        }

                        // Same order dependence as IS_PCB. Unlike IS_PCB, an empty cycle is also
                        // reported on the isOracle path when the code exists.
                        if (import_column == "IS_PAY_MONTHLY")
                        {
                            has_paymonthly = true;
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                if (!alwAlreadyExist)
                                    continue;
                                returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx, import_col_caption) + "] - IS_PAY_MONTHLY (Allowance Cycle) cannot be empty.";
                            }
                        }
                        if (import_column == "AMT")
                        {
                            if (!alwAlreadyExist)
                                continue;
                            amt = importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty ? 0 : System.Convert.ToDouble(importData.Rows[r_cnt][c_cnt]);
                        }

                        // For this interface value, each listed column goes to
                        // CheckIsMandatoryField. That call receives returnMsg and isMissRequired
                        // by reference, so it can add text and mark the row as missing a required
                        // value.
                        if (pheader.InterfaceCompanies == "MOS")
                        {
                            if (new string[] { "AMT", "TAMT", "CURR_CODE", "EFFDATE", "STARTDATE", "REPAYMENT_TIMES", "IS_PAY_MONTHLY" }.Any(element => element == import_column))

                            {
                                CheckIsMandatoryField(importData.Rows[r_cnt][c_cnt].ToString().Trim(), ref isMissRequired, ref returnMsg, r_cnt, idx, import_column);
                            }
                        }
                    }
                    // This interface never needs an IS_PCB column, so its flag is forced true
                    // before the required-column checks.
                    if (pheader.InterfaceCompanies == "PELBENOR")
                    {
                        has_pcb = true;
                    }
                    // These checks run once per row, so a missing column is reported on every
                    // row's message block.
                    if (!empno)
                        returnMsg += "\r\nEmployee column [EMP_NO] is required";
                    if (!alw_code)
                        returnMsg += "\r\nAllowance column [ALLOW_CODE] is required";
                    if (!has_pcb)
                        returnMsg += "\r\nAllowance Type column [IS_PCB] is required";
                    if (!has_paymonthly)
                        returnMsg += "\r\nAllowance Cycle column [IS_PAY_MONTHLY] is required";
                    if (returnMsg != string.Empty)
                        returnMsg += "\r\n";

                    // Rejects a positive amount for a code whose allowance master row has
                    // IS_DEDUCTION "T". For example, 150 on such a code is reported, while -150
                    // passes. idx here is whatever the last processed column left, not the AMT
                    // column.
                    if (amt != 0)
                    {
                        AllowanceDAL alwDAL = new AllowanceDAL();
                        Allowance alw = new Allowance();
                        alw.Code = code;
                        alw.Period.Year = year;
                        // The lookup uses dbConnect rather than the DbConn parameter.
                        DataTable dt = alwDAL.LoadByCodeAndYear(alw, dbConnect);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0]["IS_DEDUCTION"].ToString().Trim() == "T" && amt > 0)
                            {
                                returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - [" + code + "] code cannot be positive amount.";
                            }
                        }
                    }
                    // Both dates must be non-empty before they are compared. Convert.ToDateTime
                    // throws on unparseable text, and the message reads EMP_NO and ALLOW_CODE by
                    // name, which throws if either column is absent.
                    if (importData.Columns.Contains("EFFDATE") && importData.Columns.Contains("STARTDATE"))
                    {
                        if (importData.Rows[r_cnt]["EFFDATE"].ToString() != string.Empty && importData.Rows[r_cnt]["STARTDATE"].ToString() != string.Empty)
                        {
                            if (System.Convert.ToDateTime(importData.Rows[r_cnt]["EFFDATE"]) > System.Convert.ToDateTime(importData.Rows[r_cnt]["STARTDATE"]))
                                returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Emp No [" + importData.Rows[r_cnt]["EMP_NO"].ToString().Trim() + "].Effective Date cannot be after Payment Date! Allowance (" + importData.Rows[r_cnt]["ALLOW_CODE"].ToString().Trim() + ")";

                        }

                    }
                    // Checks that STARTDATE is not after ENDDATE, under the same non-empty and
                    // column-name requirements as the check above.
                    if (importData.Columns.Contains("ENDDATE") && importData.Columns.Contains("STARTDATE"))
                    {
                        if (importData.Rows[r_cnt]["ENDDATE"].ToString() != string.Empty && importData.Rows[r_cnt]["STARTDATE"].ToString() != string.Empty)
                        {
                            if (System.Convert.ToDateTime(importData.Rows[r_cnt]["STARTDATE"]) > System.Convert.ToDateTime(importData.Rows[r_cnt]["ENDDATE"]))
                                returnMsg += "\r\nLine " + (r_cnt + 1).ToString() + " Emp No [" + importData.Rows[r_cnt]["EMP_NO"].ToString().Trim() + "].Payment Date cannot be after End Date! Allowance (" + importData.Rows[r_cnt]["ALLOW_CODE"].ToString().Trim() + ")";
                        }

                    }

                    // A row is queued for removal when the header name contains "NVALID" and the
                    // row has any message or a missing mandatory value. This applies only to the
                    // two interface values named.
                    if ((pheader.InterfaceCompanies == "AMPL" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID") && (returnMsg != string.Empty || isMissRequired))
                        rows_ToRemove.Add(importData.Rows[r_cnt]);
                    // returnMsg holds only this row's text here, because it is cleared at the end
                    // of each iteration.
                    if (returnMsg != string.Empty) 
                    {
                        returnMsg += "\r\n";
                        ERROR_MSG += "\r\nEmployee Allowance Validation Line " + (r_cnt + 1).ToString();
                    }
                    // When invalid data is skipped, the row's messages are appended to its
                    // ValidationMessage column, which must exist in importData. pheader.ERROR_MSG
                    // is also cleared on every row.
                    if (pheader.SkipInvalidData)
                    {
                        DataRow row = importData.Rows[r_cnt];
                        row["ValidationMessage"] = row["ValidationMessage"]?.ToString() + returnMsg;
                        pheader.ERROR_MSG = string.Empty;
                    }
                    // The row's text is moved into the method's result and cleared so the next row
                    // starts empty.
                    ERROR_MSG += returnMsg;
                    returnMsg = string.Empty;
                }

                if ((pheader.InterfaceCompanies == "AMPL" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID"))
                {
                    // AcceptChanges after the removals commits pending edits, such as the
                    // ValidationMessage values written above, so the table holds no pending row
                    // changes afterward.
                    foreach (var row in rows_ToRemove)
                        importData.Rows.Remove(row);
                    importData.AcceptChanges();
                }
                    

                if (ERROR_MSG != string.Empty)
                    ERROR_MSG += "\r\n";
                // When skipping invalid data, the messages live in the rows and the caller gets an
                // empty string.
                if (pheader.SkipInvalidData) 
                {
                    ERROR_MSG = string.Empty;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ERROR_MSG;
        }

        /// <summary>
        /// Validates employee numbers in miscellaneous-record imports. Each row's messages are
        /// collected in returnMsgLine and added to ERROR_MSG under a "Employee Miscellaneous
        /// Validation Line n" header. For one customized company with an "NVALID" header name,
        /// failing rows are removed from importData.
        /// </summary>
        protected string ValidateEmpMisc(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string ERROR_MSG = string.Empty;
            ERROR_OBJ obj = new ERROR_OBJ();
            string returnMsg = string.Empty;
            string import_column = string.Empty;

            string emp_no = string.Empty;
            bool empno = false;

            Search sh = new Search();
            List<Search> searches = new List<Search>();
            bool has_record = false;
            int idx = 0;

            try
            {
                SQLDAL sqldal = new SQLDAL();
                // Removal is deferred until after the row loop for the same index-shifting reason
                // as in ValidateEmpAlw.
                List<DataRow> rows_ToRemove = new List<DataRow>();

                for (int r_cnt = 0; r_cnt < importData.Rows.Count; r_cnt++)
                {

                    emp_no = string.Empty;
                    searches = new List<Search>();
                    sh = new Search();

                    string returnMsgLine = string.Empty;
                    for (int c_cnt = 0; c_cnt < importData.Columns.Count; c_cnt++)
                    {
                        idx = c_cnt;
                        import_column = importData.Columns[c_cnt].ColumnName.ToString().Trim().ToUpper();

                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            // ITSO matches on TDColumnName, other interfaces on the external name;
                            // either way an unmatched column leaves idx at c_cnt.
                            if (pheader.InterfaceCompanies == "ITSO")
                            {
                                DataRow[] dr = importExcelHeader.Select("TDColumnName = '" + import_column + "'");

                                if (dr != null && dr.Length > 0)
                                    idx = importExcelHeader.Rows.IndexOf(dr[0]);
                            }
                            else
                            {
                                DataRow[] dr = importExcelHeader.Select("TDExternalColumnName = '" + import_column + "'");

                                if (dr != null && dr.Length > 0)
                                    idx = importExcelHeader.Rows.IndexOf(dr[0]);
                            }
                        }

                        if (import_column == "EMP_NO")
                        {
                            empno = true;
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                returnMsgLine += "\r\nLine: " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                // For these interface and company values, or when there is no
                                // employee table, a non-empty employee number is accepted without
                                // a lookup.
                                if (pheader.InterfaceCompanies == "ITSO" || pheader.CUSTOMIZE_COMPANY == "DRANOTRO" || pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.CUSTOMIZE_COMPANY == "EVVOVIA" || pheader.InterfaceCompanies == "PELBENOR" || (!pheader.hasEmployeeTable))
                                {
                                    continue;
                                }

                                emp_no = importData.Rows[r_cnt][c_cnt].ToString().Trim();

                                bool skip = false;
                                // When invalid data is skipped, a first lookup through dbConnect
                                // decides whether to skip. An employee missing there gets no "does
                                // not exist" message, because the second lookup below is then
                                // bypassed.
                                if ((pheader.SkipInvalidData) && (importData.Columns.Contains("EMP_NO")))
                                {
                                    sh.SearchParam = emp_no;
                                    sh.SearchType = "EMP_NO";

                                    searches.Add(sh);

                                    skip = !sqldal.HasRecord(dbConnect, searches, "EMPLOYEE");

                                    searches = new List<Search>();
                                    sh = new Search();
                                }
                                // This second lookup uses the DbConn parameter and is the only one
                                // that reports a missing employee.
                                if (!skip)
                                {
                                    sh.SearchParam = emp_no;
                                    sh.SearchType = "EMP_NO";

                                    searches.Add(sh);

                                    has_record = sqldal.HasRecord(DbConn, searches, "EMPLOYEE");

                                    if (!has_record)
                                    {
                                        returnMsgLine += "\r\nLine " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - employee number does not exist in employee table.";
                                    }
                                    searches = new List<Search>();
                                    sh = new Search();
                                }
                            }
                        }
                    }

                    // Only rows with a message are queued, and only for this customized company
                    // with an "NVALID" header name.
                    if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID") && returnMsgLine != string.Empty)
                        rows_ToRemove.Add(importData.Rows[r_cnt]);
                    if (returnMsgLine != string.Empty)
                    {
                        returnMsgLine += "\r\n";
                        ERROR_MSG += "\r\nEmployee Miscellaneous Validation Line " + (r_cnt + 1).ToString();
                    }
                    ERROR_MSG += returnMsgLine;
                    returnMsgLine = string.Empty;

                    // empno is never reset, so a table without EMP_NO adds the "required" message
                    // once per row, and also appends to pheader.ERROR_MSG once per row in the
                    // customized case.
                    if (!empno)
                    {
                        if (!empno)
                            ERROR_MSG += "\r\nEmployee column [EMP_NO] is required";
                        if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID"))
                            pheader.ERROR_MSG += "\r\nRequired column missing for Employee Miscellaneous table";
                    }
                }

                if (ERROR_MSG != string.Empty)
                    ERROR_MSG += "\r\n";

                // AcceptChanges follows the removals so importData carries no pending changes back
                // to the caller.
                if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID"))
                {
                    foreach (var row in rows_ToRemove)
                        importData.Rows.Remove(row);
                    importData.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ERROR_MSG;
        }

        /// <summary>
        /// Validates code-table imports without touching the database. It reports duplicate codes
        /// within a category, empty CODE, CATEGORY or DESC cells, ESS codes longer than two
        /// characters, and missing CODE or CATEGORY columns. It returns the accumulated text, and
        /// an empty result means nothing was reported.
        /// </summary>
        protected string ValidateCode(PHeader pheader, DataTable importData, DataTable importExcelHeader)
        {
            string ERROR_MSG = string.Empty;
            ERROR_OBJ obj = new ERROR_OBJ();
            string returnMsg = string.Empty;
            string import_column = string.Empty;
            string emp_no = string.Empty;

            bool code_header = false;
            bool cat_header = false;

            int idx = 0;
            Search sh = new Search();
            List<Search> searches = new List<Search>();

            try
            {
                SQLDAL sqldal = new SQLDAL();
                //Check Unique Constraint Fields
                CodeDAL Code_DAL = new CodeDAL();

                // The duplicate check runs only when all three columns are present.
                if ((importData.Columns.Contains("CODE")) && (importData.Columns.Contains("CATEGORY")) && (importData.Columns.Contains("DESC")))
                {
                    // Works on a copy so importData keeps its columns. The loop runs backward
                    // because removing a column shifts the indexes of those after it.
                    DataTable dtZZZ = importData.Copy();
                    for (int i = dtZZZ.Columns.Count - 1; i >= 0; i--)
                    {
                        if (dtZZZ.Columns[i].ColumnName != "CODE" && dtZZZ.Columns[i].ColumnName != "CATEGORY" 
                            && dtZZZ.Columns[i].ColumnName != "DESC")
                        {
                            dtZZZ.Columns.Remove(dtZZZ.Columns[i].ColumnName);
                        }
                    }

                    if (dtZZZ != null && dtZZZ.Rows.Count > 0)
                    {
                        // An empty category cell is read as an empty string.
                        var categories = importData.AsEnumerable().Select(x => x["CATEGORY"].ToString().Trim()).Distinct().ToArray();
                        if (categories != null && categories.Count() > 0)
                        {
                            for (int c = 0; c < categories.Count(); c++)
                            {
                                // Rows are matched on the trimmed category, the same form as the
                                // distinct list, so every category finds its rows.
                                DataTable dtByCategory = dtZZZ.AsEnumerable().Where(x => x["CATEGORY"].ToString().Trim() == categories[c]).CopyToDataTable();
                                if (dtByCategory != null && dtByCategory.Rows.Count > 0)
                                {
                                    // Duplicates are exact, case-sensitive string matches on the
                                    // untrimmed code, and empty or null codes are ignored. For
                                    // example, codes A1, A1 and B2 in category X give one
                                    // "Duplicate code found: A1" line for X. Field<string> throws
                                    // if CODE holds non-string values.
                                    var duplicatesCode = dtByCategory.AsEnumerable().Select(dr => dr.Field<string>("CODE")).Where(x => !string.IsNullOrEmpty(x)).GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                                    if (duplicatesCode!=null && duplicatesCode.Count() > 0)
                                    {
                                        for (int d = 0; d < duplicatesCode.Count; d++)
                                        {
                                            returnMsg += "\r\nDuplicate code found: " + duplicatesCode[d].ToString() + "  (Category: " + categories[c].ToString() + ")";
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                    
                for (int r_cnt = 0; r_cnt < importData.Rows.Count; r_cnt++)
                {
                    emp_no = string.Empty;
                    searches = new List<Search>();
                    sh = new Search();

                    for (int c_cnt = 0; c_cnt < importData.Columns.Count; c_cnt++)
                    {
                        // Renames the caller's columns to trimmed upper case. Only the first row's
                        // pass changes anything, since later passes find the names already
                        // normalized.
                        importData.Columns[c_cnt].ColumnName = importData.Columns[c_cnt].ColumnName.Trim().ToUpper();
                        idx = c_cnt;
                        import_column = importData.Columns[c_cnt].ColumnName.ToString().Trim().ToUpper();

                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] dr = importExcelHeader.Select("TDExternalColumnName = '" + import_column + "'");

                            if (dr != null && dr.Length > 0)
                                idx = importExcelHeader.Rows.IndexOf(dr[0]);
                        }

                        if (import_column == "CODE")
                        {
                            code_header = true;
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                returnMsg += "\r\nLine: " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - code  cannot be empty.";
                            }
                        }

                        if (import_column == "CATEGORY")
                        {
                            cat_header = true;
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                returnMsg += "\r\nLine: " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - category  cannot be empty.";
                            }
                        }

                        if (import_column == "DESC")
                        {
                            if (importData.Rows[r_cnt][c_cnt].ToString().Trim() == string.Empty)
                            {
                                returnMsg += "\r\nLine: " + (r_cnt + 1).ToString() + " Column[" + GetColumnName(idx) + "] - desciption  cannot be empty.";
                            }
                        }
                    }
                    // returnMsg is shared by all rows, so after the first failing row, every later
                    // row adds a line break.
                    if (returnMsg != string.Empty)
                        returnMsg += "\r\n";
                }

                if (importData.Columns.Contains("CATEGORY") && importData.Columns.Contains("CODE"))
                {
                    for (int d = 0; d < importData.Rows.Count; d++)
                    {
                        if (importData.Rows[d]["CATEGORY"].ToString().Trim() == "ESS")
                        {
                            // ESS codes are limited to two characters after trimming. For example,
                            // "AB" passes and "ABC" is reported.
                            if (importData.Rows[d]["CODE"].ToString().Trim() != string.Empty && importData.Rows[d]["CODE"].ToString().Trim().Length > 2)
                                returnMsg += "\r\nLine: " + (d + 1).ToString() + " Employment status code should not more than 2 characters.[" + importData.Rows[d]["CODE"].ToString().Trim() + "]";
                        }
                    }
                }

                // The header flags are set only inside the row loop, so an importData with zero
                // rows reports both columns as required even when they exist.
                if (!code_header)
                {
                    returnMsg += "\r\nCODE column is required.";
                }
                if (!cat_header)
                {
                    returnMsg += "\r\nCATEGORY column is required.";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnMsg;
        }
    }
}
