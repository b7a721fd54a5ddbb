/*
 * Checks the rows of an imported DataTable for four import types: employment, family, exchange
 * rate, and leave or benefit transactions. Each check returns a text of CRLF-separated messages.
 * Each method walks every row and every column and upper-cases the column name. It looks that name
 * up in importExcelHeader to get a header index for the messages, checks required values, and in
 * most methods looks up the employee number in the EMPLOYEE table through SQLDAL.HasRecord.
 * ValidateEmployment also checks codes against the category and code setup, may insert missing
 * codes, writes messages into a ValidationMessage column, and removes invalid rows, depending on
 * flags in PHeader.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using System.Data;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using EpayrollServiceLibrary;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.DAL;

    /// <summary>
    /// The service library class.
    /// </summary>
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>The validate 0 required.</summary>
        /// <param name="pheader">The pheader.</param>
        /// <param name="importData">The import data.</param>
        /// <param name="importExcelHeader">The import excel header.</param>
        /// <param name="DbConn">The DB conn.</param>
        /// <returns>The <see cref="string"/>.</returns>
        protected string ValidateEmployment(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string returnMessage = string.Empty;
            ERROR_OBJ err_msg = new ERROR_OBJ();
            string error_clause = string.Empty;
            List<CATEGORY_OBJ> lcat = new List<CATEGORY_OBJ>();
            List<CODE_OBJ> lcode = new List<CODE_OBJ>();
            CATEGORY_OBJ cat_obj = new CATEGORY_OBJ();
            CODE_OBJ code_obj = new CODE_OBJ();
            string import_column = string.Empty;
            string import_value = string.Empty;
            string emp_no = string.Empty;
            bool sfh_emp = false;
            bool sfh_emp_status = false;
            bool sfh_eff_date = false;
            Search searchParamValue = new Search();
            List<Search> searchParam = new List<Search>();
            bool hasrec = false;
            // Holds the header row index of the last column that matched importExcelHeader. It is
            // not reset per column, so an unmatched column is reported with the previous match's
            // index, or 0 before any match.
            int excel_col_no = 0;
            try
            {
                SQLDAL sqlDAL = new SQLDAL();
                CategoryDAL CatDAL = new CategoryDAL();
                CodeDAL CodeDAL = new CodeDAL();
                EmployeeDAL EmpDAL = new EmployeeDAL();
                // Loads every category and code once before the row loop, so the per-cell code
                // checks below are in-memory List.Find lookups rather than database calls.
                lcat = CollectionHelper.ConvertTo<CATEGORY_OBJ>(CatDAL.LoadAllCategory(DbConn));
                lcode = CollectionHelper.ConvertTo<CODE_OBJ>(CodeDAL.LoadAllCode(DbConn));
                // lInvalidCode gathers values missing from code setup and lInactiveCode gathers
                // values that exist but are inactive, both for the summary after the loop.
                // invalidRows holds rows to delete, and deletion waits until the loop ends because
                // removing rows inside the index loop would shift the later indices.
                List<CODE_OBJ> lInvalidCode = new List<CODE_OBJ>();
                List<CODE_OBJ> lInactiveCode = new List<CODE_OBJ>();
                List<DataRow> invalidRows = new List<DataRow>();
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    // Flags, emp_no and the search list are reset for each row, so required-column
                    // and employee checks apply to each row on its own.
                    sfh_emp = false;
                    sfh_emp_status = false;
                    sfh_eff_date = false;
                    emp_no = string.Empty;
                    searchParam = new List<Search>();
                    searchParamValue = new Search();
                    // deleteLn buffers this row's messages so they can be placed under the row's
                    // employee header and copied into ValidationMessage. excludeLine marks a
                    // code-setup problem on the row.
                    string deleteLn = string.Empty;
                    bool excludeLine = false;
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        // Names are trimmed and upper-cased so the comparisons below ignore case
                        // and padding in the import's column names.
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            // Single quotes are doubled so the name is a valid string literal in
                            // the DataTable.Select filter. For example, O'NO becomes 'O''NO'.
                            DataRow[] find_arr_1 = importExcelHeader.Select("TDExternalColumnName = '" + import_column.Replace("'", "''") + "'");
                            if (find_arr_1 != null && find_arr_1.Length > 0)
                                excel_col_no = importExcelHeader.Rows.IndexOf(find_arr_1[0]);
                        }
                        if (import_column == "EMP_NO")
                        {
                            sfh_emp = true;
                            // emp_no is kept for the employee header line in error_clause and as
                            // the prefix of ValidationMessage.
                            emp_no = importData.Rows[i][j].ToString().Trim();
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                deleteLn += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                // The employee existence lookup is skipped for the DRANOTRO and
                                // ZALSAZO companies, for the PEOPLESOFT IMPORT logic, and when
                                // hasEmployeeTable is set. For those cases only emptiness is
                                // checked.
                                if (pheader.CUSTOMIZE_COMPANY != "DRANOTRO"
									&& pheader.CUSTOMIZE_COMPANY != "ZALSAZO"
									&& pheader.PLogic.PLName.ToString().ToUpper() != "PEOPLESOFT IMPORT"
                                    && !pheader.hasEmployeeTable)
                                {
                                    searchParamValue.SearchParam = emp_no;
                                    searchParamValue.SearchType = "EMP_NO";
                                    searchParam.Add(searchParamValue);
                                    // Each lookup uses a one-entry search list. The list and entry
                                    // are replaced afterwards so the next lookup does not carry
                                    // this employee number.
                                    bool hasrec_1 = sqlDAL.HasRecord(DbConn, searchParam, "EMPLOYEE");
                                    if (!hasrec_1)
                                    {
                                        deleteLn += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - employee number does not exist in employee table.";
                                    }
                                    searchParam = new List<Search>();
                                    searchParamValue = new Search();
                                }
                            }
                        }
                        if (import_column == "EMPLOYMENT_STATUS")
                        {
                            sfh_emp_status = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                deleteLn += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Employment status cannot be empty.";
                            }
                            // Status codes longer than two characters after trimming are rejected.
                            // For example, "AC" passes and "ACT" gets a message.
                            if (importData.Rows[i][j].ToString().Trim() != string.Empty && importData.Rows[i][j].ToString().Trim().Length > 2)
                            {
                                deleteLn += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Employment Status code should not more than 2 characters.";
                            }
                        }
                        if (import_column == "EFFECTIVE_DATE")
                        {
                            sfh_eff_date = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                deleteLn += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Effective Date cannot be empty.";
                            }
                        }
                        // Code-setup checking applies only to the TENURE_SERV column and only for
                        // ZALSAZO. The category is the one whose CODE_COMPLETE1 or CODE_COMPLETE2
                        // equals the column name, and a column with no such category is not
                        // checked.
                        if (import_column == "TENURE_SERV" && pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                        {
                            cat_obj = new CATEGORY_OBJ();
                            cat_obj = lcat.Find(x => x.CODE_COMPLETE1 == import_column || x.CODE_COMPLETE2 == import_column);
                            if (cat_obj != null)
                            {
                                err_msg = new ERROR_OBJ();
                                import_value = importData.Rows[i][j].ToString().Trim();
                                if (import_value != string.Empty)
                                {
                                    // The code must match both the category's code and the exact
                                    // trimmed cell value. An empty cell is not checked at all.
                                    code_obj = lcode.Find(x => x.CATEGORY == cat_obj.CODE && x.CODE == import_value);
                                    CODE_OBJ cObj = new CODE_OBJ();
                                    if (code_obj == null && import_value != string.Empty)
                                    {
                                        // Setting excludeLine puts the row among the rows to
                                        // remove in the ZALSAZO NVALID case, even if later code
                                        // changes leave deleteLn empty.
                                        excludeLine = true;
                                        deleteLn += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - " + import_column + " value in code setup not exists.";
                                        // Only one entry per value and category description is
                                        // kept, so a bad value repeated on many rows is listed
                                        // once in the summary.
                                        if (lInvalidCode.FindAll(x => x.CODE == import_value && x.DESC == cat_obj.CODEDESC).Count == 0)
                                        {
                                            cObj.CODE = import_value;
                                            cObj.DESC = cat_obj.CODEDESC;
                                            cObj.CATEGORY = cat_obj.CODE;
                                            lInvalidCode.Add(cObj);
                                        }
                                    }
                                    if (code_obj != null)
                                    {
                                        // A code that exists but is inactive gets its own message
                                        // and list, so the summary can ask for activation rather
                                        // than creation.
                                        if (!code_obj.ISACTIVE)
                                        {
                                            excludeLine = true;
                                            deleteLn += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - " + import_column + " value in code setup not active.";
                                            if (lInactiveCode.FindAll(x => x.CODE == import_value && x.DESC == cat_obj.CODEDESC).Count == 0)
                                            {
                                                cObj.CODE = import_value;
                                                cObj.DESC = cat_obj.CODEDESC;
                                                lInactiveCode.Add(cObj);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                    // For ZALSAZO headers whose PHName contains "NVALID", any row with messages or
                    // a code problem is kept for removal after the loop.
                    if(pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID"))
                    {
                        if (deleteLn != string.Empty || excludeLine)
                            invalidRows.Add(importData.Rows[i]);
                    }

                    // An "EMP NO" header is written only when the row has messages and a non-empty
                    // employee number. For ZALSAZO the employee name from GetEmployeeNameByEmpNo
                    // is added when a row is found.
                    if (deleteLn != string.Empty)
                    {
                        if (emp_no != string.Empty)
                        {
                            error_clause += "\r\nEMP NO: " + emp_no;
                            if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                            {
                                DataTable emp_mas = EmpDAL.GetEmployeeNameByEmpNo(emp_no, DbConn);
                                if (emp_mas.Rows.Count > 0)
                                {
                                    DataRow dr = emp_mas.Rows[0];
                                    error_clause += " - " + dr["EMP_NAME"].ToString().Trim();
                                }
                            }
                            error_clause += "\r\n---------------------";
                        }
                    }

                    // The error text for a row is built in order: the employee header, then
                    // "Employment Validation Line n", then the buffered messages at the end of the
                    // row.
                    if (deleteLn != string.Empty)
                    {
                        deleteLn += "\r\n";
                        error_clause += "\r\nEmployment Validation Line " + (i + 1).ToString();
                    }
                    // The condition is true unless all three columns were seen. Because it runs
                    // inside the row loop, a missing column is reported once for every row. For
                    // example, three rows without EFFECTIVE_DATE give the message three times.
                    if (!(sfh_emp && sfh_emp_status != false && sfh_eff_date))
                    {
                        if (!sfh_emp)
                            error_clause += "\r\nEmployee column [EMP_NO] is required";
                        if (!sfh_emp_status)
                            error_clause += "\r\nEmployment Status column [EMPLOYMENT_STATUS] is required";
                        if (!sfh_eff_date)
                            error_clause += "\r\nEffective Date column [EFFECTIVE_DATE] is required";
                        // For the ZALSAZO NVALID case, the missing-column notice is also added to
                        // pheader.ERROR_MSG, so the caller sees it outside the returned text.
                        if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID"))
                            pheader.ERROR_MSG += "\r\nRequired column missing for Employment table";
                    }
                    if (deleteLn != string.Empty)
                    {
                        // With SkipInvalidData, the row's messages are also appended to its
                        // ValidationMessage column, prefixed by the employee number. This needs
                        // that column to exist in importData.
                        if (pheader.SkipInvalidData)
                        {
                            DataRow row = importData.Rows[i];
                            row["ValidationMessage"] = row["ValidationMessage"]?.ToString() + emp_no + " - " + deleteLn;
                        }
                    }

                    // The row buffer is added to the result and then cleared. An empty buffer adds
                    // nothing.
                    error_clause += deleteLn;
                    deleteLn = string.Empty;
                }

                // After all rows, codes missing from setup are either created (for ULTIPRO) or
                // listed in the result.
                if (lInvalidCode.Count > 0)
                {
                    // For ULTIPRO, missing codes are inserted as active codes instead of being
                    // reported. The description is set to the code value itself.
                    if (pheader.CUSTOMIZE_COMPANY.Trim().ToUpper() == "ULTIPRO")
                    {
                        CodeDAL cDAL = new CodeDAL();
                        for (int i = 0; i < lInvalidCode.Count; i++)
                        {
                            // Entries with a blank code or blank category are skipped, so no blank
                            // code is inserted.
                            if (lInvalidCode[i].CODE.Trim() != string.Empty && lInvalidCode[i].CATEGORY.Trim() != string.Empty)
                            {
                                BO.Code code = new BO.Code();
                                code.CODE = lInvalidCode[i].CODE.Trim();
                                code.DESC = lInvalidCode[i].CODE.Trim();
                                code.Category.Code = lInvalidCode[i].CATEGORY.Trim();
                                // import_column here still holds the name of the last column
                                // processed in the final row.
                                code.CodeComplete1 = import_column;
                                code.CodeComplete2 = import_column;
                                code.IsActive = 1;
                                cDAL.Insert(code, DbConn);
                            }
                        }
                    }
                    else
                    {
                        // Grouping by code and description keeps the first entry of each pair for
                        // the report.
                        List<CODE_OBJ> lInvalidCode2 = lInvalidCode.GroupBy(t => new { t.CODE, t.DESC })
                                                .Select(g => g.First())
                                                .ToList();

                        error_clause += "\r\nPlease add the following code(s) before Employment Data import.\r\n.......................................................................";
                        for (int i = 0; i < lInvalidCode.Count; i++)
                        {
                            error_clause += "\r\n" + lInvalidCode2[i].CODE.PadRight(12,' ') + " not found in code setup. Category " + lInvalidCode2[i].DESC + ".";
                        }
                    }
                }

                if (lInactiveCode.Count > 0)
                {
                    // Inactive codes are grouped the same way and listed with a request to
                    // activate them.
                    List<CODE_OBJ> lInvalidCode2 = lInactiveCode.GroupBy(t => new { t.CODE, t.DESC })
                                                .Select(g => g.First())
                                                .ToList();

                    error_clause += "\r\n\r\nPlease activate the following code(s) before Employee Master Data import.\r\n........................................................................\r\n";
                    for (int i = 0; i < lInvalidCode2.Count; i++)
                    {
                        error_clause += "\r\n" + lInvalidCode2[i].CODE.PadRight(12, ' ') + " is not active in code setup. Category " + lInvalidCode2[i].DESC + ".";
                    }
                }
                

                // The local lists are released before the row removal. invalidRows is still needed
                // below.
                lcat = null;
                lcode = null;
                searchParam = null;
                lInvalidCode = null;
                lInactiveCode = null;

                //ZALSAZO Remove Invalid Rows
                if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO" && pheader.PHName.Contains("NVALID"))
                {
                    // Rows are removed only after the loop, so the row indices used during
                    // validation stay stable. AcceptChanges then commits the pending row states of
                    // the table.
                    foreach (DataRow dr in invalidRows)                
                        importData.Rows.Remove(dr);

                    importData.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // SkipValidation clears only the returned text. Row removal, code inserts,
            // ValidationMessage and ERROR_MSG changes made above still stay in place.
            if (pheader.SkipValidation)
            {
                error_clause = string.Empty;
            }
            
            return error_clause;
        }
        /// <summary>
        /// The validate 0 required.
        /// </summary>
        /// <param name="pheader">
        /// The pheader.
        /// </param>
        /// <param name="importData">
        /// The import data.
        /// </param>
        /// <param name="importExcelHeader">
        /// The import Excel header.
        /// </param>
        /// <param name="DbConn">
        /// The DbConn.
        /// </param>
        protected string ValidateFamily(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string returnMessage = string.Empty;
            ERROR_OBJ err_msg = new ERROR_OBJ();
            string error_clause = string.Empty;
            string import_column = string.Empty;
            string import_value = string.Empty;
            string emp_no = string.Empty;
            string ic_passport_no = string.Empty;
            bool sfh_emp = false;
            bool sfh_ic = false;
            bool sfh_birth_date = false;
            Search searchParamValue = new Search();
            List<Search> searchParam = new List<Search>();
            bool hasrec = false;
            int excel_col_no = 0;
            // For CALDAVIO, family data is not validated at all and an empty result is returned.
            if (pheader.CUSTOMIZE_COMPANY == "CALDAVIO")
                return "";
            try
            {
                SQLDAL sqlDAL = new SQLDAL();
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    sfh_emp = false;
                    sfh_ic = false;
                    sfh_birth_date = false;
                    ic_passport_no = string.Empty;
                    searchParam = new List<Search>();
                    searchParamValue = new Search();
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] find_arr_1 = importExcelHeader.Select("TDExternalColumnName = '" + import_column.Replace("'", "''") + "'");
                            if (find_arr_1 != null && find_arr_1.Length > 0)
                                excel_col_no = importExcelHeader.Rows.IndexOf(find_arr_1[0]);
                        }
                        // Family rows carry the employee number in EMP_CODE rather than EMP_NO.
                        if (import_column == "EMP_CODE")
                        {
                            sfh_emp = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                // Messages go straight into error_clause here. There is no per-row
                                // buffer, no employee header and no ValidationMessage update.
                                error_clause += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                // The employee lookup runs unless the logic is PEOPLESOFT IMPORT
                                // or hasEmployeeTable is set. There is no per-company exception as
                                // in ValidateEmployment.
                                if (pheader.PLogic.PLName.ToString().ToUpper() != "PEOPLESOFT IMPORT" &&
									!pheader.hasEmployeeTable)
                                {
                                    emp_no = importData.Rows[i][j].ToString().Trim();
                                    searchParamValue.SearchParam = emp_no;
                                    searchParamValue.SearchType = "EMP_NO";
                                    searchParam.Add(searchParamValue);
                                    hasrec = sqlDAL.HasRecord(DbConn, searchParam, "EMPLOYEE");
                                    if (!hasrec)
                                    {
                                        error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - employee number does not exist in employee table.";
                                    }
                                    searchParam = new List<Search>();
                                    searchParamValue = new Search();
                                }
                            }
                        }
                        // The NRIC/ID column counts whenever it is present. Its values are checked
                        // for being non-empty only when InterfaceCompanies is not this company.
                        if (import_column == "IC_PASSPORT_NUM")
                        {
                            sfh_ic = true;
                            if (pheader.InterfaceCompanies != "CALDAVIO" && importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - NRIC/ID cannot be empty.";
                            }
                        }
                        if (import_column == "BIRTH_DATE")
                        {
                            sfh_birth_date = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Birth Date Date cannot be empty.";
                            }
                        }
                    }
                    // Missing columns are checked inside the row loop, so each missing column is
                    // reported once per row.
                    if (!sfh_emp)
                    {
                        if (!sfh_emp)
                            error_clause += "\r\nEmployee column [EMP_CODE] is required";
                    }
                    if (!sfh_ic)
                    {
                        if (!sfh_ic)
                            error_clause += "\r\nNRIC/ID column [IC_PASSPORT_NUM] is required";
                    }
                    if (!sfh_birth_date)
                    {
                        if (!sfh_birth_date)
                            error_clause += "\r\nDate of Birth column [BIRTH_DATE] is required";
                    }
                    // A blank line is added after every row once any message exists, including
                    // rows that added nothing.
                    if (error_clause != string.Empty)
                        error_clause += "\r\n";

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return error_clause;
        }
        /// <summary>
        /// The validate EX_RATE.
        /// </summary>
        /// <param name="pheader">
        /// The pheader.
        /// </param>
        /// <param name="importData">
        /// The import data.
        /// </param>
        /// <param name="importExcelHeader">
        /// The import Excel header.
        /// </param>
        protected string ValidateEXRATE(PHeader pheader, DataTable importData, DataTable importExcelHeader)
        {
            string returnMessage = string.Empty;
            ERROR_OBJ err_msg = new ERROR_OBJ();
            string error_clause = string.Empty;
            string import_column = string.Empty;
            string import_value = string.Empty;
            string emp_no = string.Empty;
            string ic_passport_no = string.Empty;
            // These flags are set in the row loop but never reset, and they are checked once after
            // all rows. An empty table with no rows therefore reports all four columns as
            // required.
            bool sfh_period = false;
            bool sfh_rate = false;
            bool sfh_curr = false;
            bool sfh_excode = false;
            int excel_col_no = 0;
            Search searchParamValue = new Search();
            List<Search> searchParam = new List<Search>();

            try
            {
                SQLDAL sqlDAL = new SQLDAL();
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    ic_passport_no = string.Empty;
                    searchParam = new List<Search>();
                    searchParamValue = new Search();
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        // The position defaults to the column's own index and is replaced by the
                        // header row index when the name matches. This differs from the other
                        // methods, which keep the previous match.
                        excel_col_no = j;
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] find_arr_1 = importExcelHeader.Select("TDExternalColumnName = '" + import_column.Replace("'", "''") + "'");
                            if (find_arr_1 != null && find_arr_1.Length > 0)
                                excel_col_no = importExcelHeader.Rows.IndexOf(find_arr_1[0]);
                        }
                        // Each of the four columns only has to be non-empty. The text in
                        // parentheses in each message names the role of the column.
                        if (import_column.Trim() == "PERIOD")
                        {
                            sfh_period = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - PERIOD(PERIOD) cannot be empty.";
                            }
                        }
                        if (import_column.Trim() == "EX_RATE")
                        {
                            sfh_rate = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - EX_RATE(RATE) cannot be empty.";
                            }
                        }
                        if (import_column.Trim() == "CURR")
                        {
                            sfh_curr = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - CURR(SOURCE) cannot be empty.";
                            }
                        }
                        if (import_column.Trim() == "EXCODE")
                        {
                            sfh_excode = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - EXCODE(TARGET) cannot be empty.";
                            }
                        }
                    }
                    // A separating newline is added after every row once any message exists.
                    if (error_clause != string.Empty)
                        error_clause += "\r\n";
                }
                // The required-column messages are added once, after the row loop, unlike the
                // per-row reports in the other methods.
                if (!sfh_period)
                {
                    error_clause += "\r\nPERIOD(PERIOD) column is required.";
                }
                if (!sfh_rate)
                {
                    error_clause += "\r\nEX_RATE(RATE) column is required.";
                }
                if (!sfh_curr)
                {
                    error_clause += "\r\nCURR(SOURCE) column is required.";
                }
                if (!sfh_excode)
                {
                    error_clause += "\r\nEXCODE(TARGET) column is required.";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return error_clause;
        }
        /// <summary>The validate leave benefit txn.</summary>
        /// <param name="pheader">The pheader.</param>
        /// <param name="importData">The import data.</param>
        /// <param name="importExcelHeader">The import excel header.</param>
        /// <param name="DbConn">The DB conn.</param>
        /// <returns>The <see cref="string"/>.</returns>
        protected string ValidateLeaveBenefit(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            string returnMessage = string.Empty;
            ERROR_OBJ err_msg = new ERROR_OBJ();
            string error_clause = string.Empty;
            string import_column = string.Empty;
            string import_value = string.Empty;
            string emp_no = string.Empty;
            string transaction_type = string.Empty;
            // These flags are not reset per row, yet they are checked at the end of each row. Once
            // a column has been seen on an earlier row, it stays counted for later rows.
            bool empno = false;
            bool leavebenefittype = false;
            bool actioncode = false;
            Search searchParamValue = new Search();
            List<Search> searchParam = new List<Search>();
            bool hasrec = false;
            int excel_col_no = 0;

            try
            {
                SQLDAL sqlDAL = new SQLDAL();
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    // transaction_type is not reset here. If the table has no TYPE column, it
                    // stays empty for every row.
                    emp_no = string.Empty;
                    searchParam = new List<Search>();
                    searchParamValue = new Search();
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        // A first pass over the columns reads TYPE before the other checks,
                        // because the ACTION_CODE, date and scheme rules depend on it whatever the
                        // column order is. The loop stops at the first TYPE column.
                        if (import_column == "TYPE")
                        {
                            transaction_type = importData.Rows[i][j].ToString().Trim();
                            break;
                        }
                    }
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] find_arr_1 = importExcelHeader.Select("TDExternalColumnName = '" + import_column.Replace("'", "''") + "'");
                            if (find_arr_1 != null && find_arr_1.Length > 0)
                                excel_col_no = importExcelHeader.Rows.IndexOf(find_arr_1[0]);
                        }
                        if (import_column == "EMP_NO")
                        {
                            empno = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                // Unlike the employment and family checks, the employee lookup
                                // here always runs for a non-empty number, with no company or
                                // logic exceptions.
                                emp_no = importData.Rows[i][j].ToString().Trim();
                                searchParamValue.SearchParam = emp_no;
                                searchParamValue.SearchType = "EMP_NO";
                                searchParam.Add(searchParamValue);
                                hasrec = sqlDAL.HasRecord(DbConn, searchParam, "EMPLOYEE");
                                if (!hasrec)
                                {
                                    error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - employee number does not exist in employee table.";
                                }
                                searchParam = new List<Search>();
                                searchParamValue = new Search();
                            }
                        }
                        if (import_column == "TYPE")
                        {
                            leavebenefittype = true;
                            if (transaction_type == string.Empty)
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Leave or Benefit type cannot be empty.";
                            }
                        }
                        if (import_column == "ACTION_CODE")
                        {
                            actioncode = true;
                            // These rules apply only when TYPE is "L". An empty code gives one
                            // message. Any other value must be exactly "C" or "N", so "c" or "X"
                            // gets the second message.
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty && transaction_type == "L")
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Action Code (C or N) cannot be empty.";
                            }
                            else if (importData.Rows[i][j].ToString().Trim() != "C" && importData.Rows[i][j].ToString().Trim() != "N" && transaction_type == "L")
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Action Code should be 'C' or 'N'.";
                            }
                        }
                        // The leave effective date is required only for type "L" rows. Its
                        // presence also sets the same actioncode flag.
                        if (import_column == "LV_EFF_DATE")
                        {
                            actioncode = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty && transaction_type == "L")
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Effective Date cannot be empty.";
                            }
                        }
                        // LEAVE_SCHEME is checked only on type "L" rows and BENEFIT_SCHEME only on
                        // type "B" rows. Other TYPE values skip both.
                        if (import_column == "LEAVE_SCHEME" && transaction_type == "L")
                        {
                            actioncode = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Leave Scheme cannot be empty.";
                            }
                        }
                        if (import_column == "BENEFIT_SCHEME" && transaction_type == "B")
                        {
                            actioncode = true;
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                error_clause += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(excel_col_no) + "] - Benefit Scheme cannot be empty.";
                            }
                        }
                    }
                    if (!empno)
                    {
                        error_clause += "\r\nEmployee column [EMP_NO] is required";
                    }
                    if (!leavebenefittype)
                    {
                        error_clause += "\r\nLeave or Benefit type is required.";
                    }
                    // actioncode is set by any one of ACTION_CODE, LV_EFF_DATE, or the scheme
                    // column that matches the row's TYPE. The message shows only when none of
                    // these has been seen on this or any earlier row.
                    if (!actioncode)
                    {
                        error_clause += "\r\nLeave Scheme effective Date is required.";
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return error_clause;
        }
    }
}
