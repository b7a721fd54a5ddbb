/*
 * Validates rows of an imported DataTable for three import types (cost-centre allocations,
 * pay-item remarks and GL setup) before the data is written. Each method builds one error string,
 * adding a line per problem, and returns it; an empty string means the rows passed. The
 * cost-centre and pay-item checks also change the caller's importData: rows whose employee number
 * is not found are deleted and AcceptChanges is called, so the caller sees a smaller table
 * afterwards. Cost-centre validation reads categories, codes and employee section data through the
 * DAL classes first, then checks each row against them in memory.
 */
#region "Namespaces"
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
#endregion
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Checks employee numbers, category codes and percentage totals in a cost-centre import,
        /// and returns the collected messages. It runs in stages: drop rows with unknown employees,
        /// scan every category column for missing or inactive codes, check that D_PERCENT totals
        /// reach 100, and report or insert the missing codes. The last stage depends on
        /// CUSTOMIZE_COMPANY: for one value it deletes the failing employees' rows and fills
        /// defaults; for the others it clears stored cost-centre rows once nothing is reported.
        /// </summary>
        protected string ValidateCostCenter(PHeader pheader, DataTable importData, DataTable importExcelHeader, Lorrerex.DbUtil.DbConnect DbConn)
        {
            string importCostCenter = string.Empty;
            List<CODE_OBJ> codes = new List<CODE_OBJ>();
            List<CATEGORY_OBJ> categories = new List<CATEGORY_OBJ>();
            CATEGORY_OBJ category = new CATEGORY_OBJ();
            CODE_OBJ code = new CODE_OBJ();
            ERROR_OBJ tmp_errorobj = new ERROR_OBJ();
            string import_key = string.Empty;
            string import_column = string.Empty;
            string import_column_caption = string.Empty;
            string import_value = string.Empty;
            string import_employee_no = string.Empty;
            string wrongemployeeno = string.Empty;
            Search tmp_search = new Search();
            List<Search> searches = new List<Search>();
            int columnCount = 0;
            string EmployeeCol = string.Empty;
            try
            {
                CategoryDAL categoryDAL = new CategoryDAL();
                CodeDAL codeDAL = new CodeDAL();
                SQLDAL sqlDAL = new SQLDAL();
                EmployeeDAL emDAL = new EmployeeDAL();
                // Categories and the codes under them are loaded once, before the row loops, so
                // each column check is a lookup in a list rather than a database call.
                categories = (List<CATEGORY_OBJ>)CollectionHelper.ConvertTo<CATEGORY_OBJ>(categoryDAL.LoadAllCategory(DbConn));
                // The argument holds two category codes joined by quote-comma-quote, the same
                // separator used for sCol below.
                codes = (List<CODE_OBJ>)CollectionHelper.ConvertTo<CODE_OBJ>(codeDAL.LoadAllCodeByCategory("CST','DEP", DbConn));
                List<string> emp_no_coll = new List<string>();
                List<CODE_OBJ> inactiveCodeList = new List<CODE_OBJ>();
                List<CODE_OBJ> activeCodeList = new List<CODE_OBJ>();
                DataTable TCost = new DataTable();
                List<DataRow> deleteRows = new List<DataRow>();
                List<DataRow> removeRows = new List<DataRow>();
                // The employee column can have any of four names. The checks run in order and the
                // last one that exists wins, so EMP_CODE takes precedence over EMPCODE, EMPCODE
                // over EMPNO, and EMPNO over EMP_NO.
                if (importData.Columns.Contains("EMP_NO"))
                    EmployeeCol = "EMP_NO";
                if (importData.Columns.Contains("EMPNO"))
                    EmployeeCol = "EMPNO";
                if (importData.Columns.Contains("EMPCODE"))
                    EmployeeCol = "EMPCODE";
                if (importData.Columns.Contains("EMP_CODE"))
                    EmployeeCol = "EMP_CODE";
                // Joins every trimmed employee number with quote-comma-quote, and null cells
                // become empty strings. For example, rows "E1" and " E2 " give E1','E2, which
                // fetches the section data for every employee in one call.
                string sCol = string.Join("','", importData.AsEnumerable().Select(x => (x.Field<string>(EmployeeCol) ?? string.Empty).Trim()).ToArray());
                TCost = emDAL.GetSectionCode(sCol, DbConn);
                // First pass: find employee numbers that have no row in TCost and remove all
                // import rows that use them.
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    import_employee_no = string.Empty;
                    searches = new List<Search>();
                    tmp_search = new Search();
                    DataRow currentRow = importData.Rows[i];
                    //this loop is to check the employee no and section code only
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        // columnCount starts as the position in importData. If a header mapping
                        // exists, it is replaced below by the position of the matching row in
                        // importExcelHeader, so error messages refer to the column as it appears
                        // in the source sheet.
                        columnCount = j;
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        import_column_caption = importData.Columns[j].Caption.ToString().Trim().ToUpper();
                        if (import_column == "AUTOID")
                        {

                        }
                        else
                        {
                            // The header remap is skipped when InterfaceCompanies equals the value
                            // tested here, or when no header table was given.
                            if (pheader.InterfaceCompanies != "Oracle" && importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                            {
                                DataRow[] row = importExcelHeader.Select("TDExternalColumnName = '" + import_column + "'");
                                if (row != null && row.Length > 0)
                                    columnCount = importExcelHeader.Rows.IndexOf(row[0]);
                            }

                            if (import_column == EmployeeCol) //employee number
                            {
                                // An empty employee cell is reported with its one-based line
                                // number, and the row stays in the table.
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importCostCenter = importCostCenter + "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(columnCount, import_column_caption) + "] - employee number  cannot be empty.";
                                }
                                else
                                {
                                    import_employee_no = importData.Rows[i][j].ToString().Trim();
                                    // An employee counts as existing only if the section data
                                    // loaded above has a row with this EMP_NO.
                                    DataRow[] tCosRow = TCost.Select("EMP_NO='" + import_employee_no + "'");
                                    if (tCosRow == null || tCosRow.Length == 0)
                                    {
                                        wrongemployeeno = wrongemployeeno + "\r\n" + import_employee_no + " - employee number does not exist in employee table.";
                                        emp_no_coll.Add(import_employee_no);
                                    }
                                }
                            }
                        }
                    }
                    // A missing employee is removed at once, along with every other row that
                    // carries the same number. Earlier rows with that number were already removed
                    // when they were first seen, so only this row and later rows are affected.
                    if (emp_no_coll.Count > 0)
                    {
                        List<string> no_coll = emp_no_coll.Distinct().ToList();
                        wrongemployeeno = string.Empty;
                        for (int l = 0; l < no_coll.Count; l++)
                        {
                            string empno = no_coll[l].ToString();
                            DataRow[] auRows = importData.Select("[" + EmployeeCol + "]='" + empno + "'");
                            if (auRows != null)
                            {
                                foreach (DataRow r in auRows)
                                {
                                    r.Delete();
                                }
                            }
                            importCostCenter = importCostCenter + "\r\n" + empno + " - employee number does not exist in employee table.";
                        }
                        // AcceptChanges removes the deleted rows from Rows, so later rows shift
                        // down. If the current row was removed, i is decremented so that the
                        // loop's i++ lands on the row that now sits at index i.
                        importData.AcceptChanges();
                        if (currentRow.RowState == DataRowState.Detached)
                            i--;
                        emp_no_coll.Clear();
                    }
                }
                // Second pass: for each remaining row, look up every column that maps to a
                // category and classify its value as missing from code setup or inactive.
                // inactiveFlag records whether this row added any new entry.
                for (int j = 0; j < importData.Rows.Count; j++)
                {
                    bool inactiveFlag = false;
                    tmp_errorobj = new ERROR_OBJ();
                    import_employee_no = importData.Rows[j][EmployeeCol].ToString().Trim();
                    foreach (DataColumn cl in importData.Columns)
                    {
                        import_column = cl.ColumnName.ToUpper().Trim();
                        import_value = importData.Rows[j][cl.ColumnName].ToString().Trim();
                        // A column is a category column when its upper-cased name equals
                        // CODE_COMPLETE1 or CODE_COMPLETE2 of a loaded category. Other columns are
                        // ignored.
                        category = categories.Find(x => x.CODE_COMPLETE1 == import_column || x.CODE_COMPLETE2 == import_column);
                        if (category != null)
                        {
                            if (import_column == "EMP_CODE" || import_column == "EMPCODE" || import_column == "EMP_NO" || import_column == "EMPNO")
                            {
                                continue;
                            }
                            // The code must belong to this category and match the cell after
                            // trimming, ignoring case.
                            code = codes.Find(x => x.CATEGORY == category.CODE && x.CODE.Trim().ToUpper() == import_value.Trim().ToUpper());
                            // For the customisation tested here, only the CST category is checked;
                            // other category columns are skipped.
                            if (pheader.CUSTOMIZE_COMPANY == "RES" && category.CODE != "CST")
                            {
                                continue;
                            }
                            // A non-empty value with no matching code goes into activeCodeList,
                            // which therefore holds codes that are missing from setup. An empty
                            // value is never reported.
                            if (code == null && import_value != string.Empty)
                            {
                                // if not exist the import it as a code
                                CODE_OBJ newCode = new CODE_OBJ();
                                // Duplicates are suppressed by comparing the code (ignoring case)
                                // together with the category description, so the same value in
                                // many rows is listed once.
                                if (activeCodeList.FindAll(x => x.CODE.Trim().ToUpper() == import_value.Trim().ToUpper() && x.DESC == category.CODEDESC).Count == 0)
                                {
                                    newCode.CODE = import_value;
                                    newCode.DESC = category.CODEDESC;
                                    newCode.CATEGORY = category.CODE;
                                    if (!activeCodeList.Contains(newCode))
                                    {
                                        activeCodeList.Add(newCode);
                                        inactiveFlag = true;
                                    }
                                }
                            }
                            if (code != null)
                            {
                                // A code that exists but has ISACTIVE false is recorded for the
                                // activation message, unless the same code and description is
                                // already in activeCodeList.
                                if (!code.ISACTIVE)
                                {
                                    if (activeCodeList.FindAll(x => x.CODE.Trim().ToUpper() == import_value.Trim().ToUpper() && x.DESC == category.CODEDESC).Count == 0)
                                    {
                                        CODE_OBJ inactiveCode = new CODE_OBJ();
                                        inactiveCode.CODE = import_value;
                                        inactiveCode.DESC = category.CODEDESC;
                                        if (!inactiveCodeList.Contains(inactiveCode))
                                        {
                                            inactiveCodeList.Add(inactiveCode);
                                            inactiveFlag = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // For this customisation, a row with any new missing or inactive code marks
                    // its employee for deletion in the final stage. No row is removed here.
                    if (pheader.CUSTOMIZE_COMPANY == "DMES" & inactiveFlag == true)
                    {
                        emp_no_coll.Add(import_employee_no);
                    }

                }
                // For this customisation, D_PERCENT is totalled per employee across all of that
                // employee's rows, regardless of period. Every row of an employee whose total is
                // not 100 is queued for removal. For example, rows of 60 and 30 give a total of
                // 90, which produces the line "E1 - Percent: 90".
                if (pheader.CUSTOMIZE_COMPANY.ToUpper() == "DMES")
                {
                    string percentMessage = "";
                    // Each row returned here is treated as one employee number, so every
                    // employee's rows are totalled once.
                    DataTable dt = MiscBAL.DistinctColumns(importData, new List<string>() { EmployeeCol }, null);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            DataRow[] auRows = importData.Select("[" + EmployeeCol + "]='" + dr[EmployeeCol].ToString() + "'");
                            if (auRows != null && auRows.Length > 0)
                            {
                                DataTable src = auRows.CopyToDataTable();
                                decimal totalpercent = 0;
                                for (int i = 0; i < src.Rows.Count; i++)
                                {
                                    // An empty D_PERCENT counts as 0. Any other value goes through
                                    // Convert.ToDecimal, so text that is not a number raises an
                                    // exception out of this method.
                                    totalpercent += src.Rows[i]["D_PERCENT"].ToString() == "" ? 0 : Convert.ToDecimal(src.Rows[i]["D_PERCENT"]);
                                }
                                if (totalpercent != 100)
                                {
                                    percentMessage = percentMessage + "\r\n" + dr[EmployeeCol].ToString().Trim() + " - Percent: " + totalpercent.ToString();
                                    for (int j = 0; j < src.Rows.Count; j++)
                                    {
                                        emp_no_coll.Add(src.Rows[j][EmployeeCol].ToString());
                                    }
                                }
                            }
                        }
                        if (percentMessage != string.Empty)
                        {
                            importCostCenter = importCostCenter + "\r\n\r\nPercent should be 100% in each period.\r\n.....................................................\r\n" + percentMessage;
                        }
                    }
                }
                else if(pheader.CUSTOMIZE_COMPANY.ToUpper() != "RES")
                {
                    string percentMessage = "";
                    DataTable dt = MiscBAL.DistinctColumns(importData, new List<string>() { EmployeeCol, "PERIOD" },null);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // The filter combines the employee and the period, so each period of
                            // an employee is checked separately.
                            DataRow[] auRows = importData.Select("[" + EmployeeCol + "]='" + dr[EmployeeCol].ToString() + "' AND PERIOD='" + dr["PERIOD"].ToString()+"'");
                            if (auRows != null && auRows.Length > 0)
                            {
                                decimal totalpercent = 0;
                                for (int i = 0; i < auRows.CopyToDataTable().Rows.Count; i++)
                                {
                                    totalpercent += auRows.CopyToDataTable().Rows[i]["D_PERCENT"].ToString() == "" ? 0 : Convert.ToDecimal(auRows.CopyToDataTable().Rows[i]["D_PERCENT"]);
                                }
                                if (totalpercent != 100)
                                {
                                    percentMessage = percentMessage + "\r\n" + dr[EmployeeCol].ToString().Trim() + " - Period: " + dr["PERIOD"].ToString() + " - Percent: " + totalpercent.ToString();
                                }
                            }
                        }
                        if (percentMessage != string.Empty)
                        {
                            importCostCenter = importCostCenter + "\r\nPercent should be 100% in each period.\r\n.....................................................\r\n" + percentMessage;
                        }
                    }
                }

                // Handles the codes that were not found in setup. For one customisation they are
                // inserted as new active codes; for all others they are listed in the returned
                // message.
                if (activeCodeList.Count > 0)
                {
                    if (pheader.CUSTOMIZE_COMPANY.Trim().ToUpper() == "ULTIPRO")
                    {
                        CodeDAL cod = new CodeDAL();
                        for (int i = 0; i < activeCodeList.Count; i++)
                        {
                            if (activeCodeList[i].CODE.Trim() != string.Empty && activeCodeList[i].CATEGORY.Trim() != string.Empty)
                            {
                                // The new code uses its own value as its description.
                                // CodeComplete1 and CodeComplete2 receive import_column, which at
                                // this point still holds the name of the last column scanned in
                                // the second pass.
                                Code c = new Code();
                                c.CODE = activeCodeList[i].CODE.Trim();
                                c.DESC = activeCodeList[i].CODE.Trim();
                                c.Category.Code = activeCodeList[i].CATEGORY.Trim();
                                c.CodeComplete1 = import_column;
                                c.CodeComplete2 = import_column;
                                c.IsActive = 1;
                                cod.Insert(c, zo);
                            }
                        }
                    }
                    else
                    {
                        // Removes duplicate code and description pairs, keeping the first
                        // occurrence of each, before the codes are listed.
                        List<CODE_OBJ> ctt = activeCodeList.GroupBy(t => new { t.CODE, t.DESC }).Select(g => g.First()).ToList();
                        importCostCenter = importCostCenter + "\r\n\r\nPlease add the following code(s) before Cost Centre data import.\r\n..............................................................\r\n";
                        for (int i = 0; i < activeCodeList.Count; i++)
                        {
                            // PadRight(12) aligns the code column in the message when codes are
                            // shorter than 12 characters.
                            importCostCenter = importCostCenter + "\r\n" + ctt[i].CODE.PadRight(12, ' ') + " not found in code setup. Category " + ctt[i].DESC + ".";
                        }
                    }
                }
                if (inactiveCodeList.Count > 0)
                {
                    // Inactive codes are removed from duplicates the same way and listed under
                    // their own heading, after any missing codes.
                    List<CODE_OBJ> istt = inactiveCodeList.GroupBy(t => new { t.CODE, t.DESC }).Select(g => g.First()).ToList();
                    importCostCenter = importCostCenter + "\r\n\r\n\r\nPlease activate the following code(s) before  Cost Centre data import.\r\n..............................................................\r\n";
                    for (int i = 0; i < istt.Count; i++)
                    {

                        importCostCenter = importCostCenter + "\r\n" + istt[i].CODE.PadRight(12, ' ') + " is not active in code setup. Category " + istt[i].DESC + ".";
                    }
                }
                codes = null;
                searches = null;
                activeCodeList = null;
                inactiveCodeList = null;

                // For this customisation, problems found with codes or percentages cause the
                // affected employees' rows to be deleted instead of blocking the import. Only
                // unknown employees and the code lists show up in the message.
                if (pheader.CUSTOMIZE_COMPANY == "DMES")
                {
                    if (emp_no_coll.Count > 0)
                    {
                        List<string> no_coll = emp_no_coll.Distinct().ToList();
                        wrongemployeeno = string.Empty;
                        for (int l = 0; l < no_coll.Count; l++)
                        {
                            string empno = no_coll[l].ToString();
                            // Every row of a queued employee is removed, across all periods,
                            // because queueing was done by employee number only.
                            DataRow[] auRows = importData.Select("[" + EmployeeCol + "]='" + empno + "'");
                            if (auRows != null)
                            {
                                foreach (DataRow r in auRows)
                                {
                                    r.Delete();
                                }
                            }
                        }
                        emp_no_coll.Clear();
                    }
                    importData.AcceptChanges();
                }
                else
                {
                    // Existing cost-centre data is cleared only when no message was gathered, so a
                    // file that fails any check removes nothing stored.
                    if (importCostCenter == string.Empty && pheader.CUSTOMIZE_COMPANY.ToUpper() != "RES")
                    {
                        if (importData != null && importData.Rows.Count > 0)
                        {
                            // One delete call is made for each distinct employee and period pair
                            // in the rows that remain.
                            DataTable distinctValues = MiscBAL.DistinctColumns(importData, new List<string>() { EmployeeCol, "PERIOD" },null);
                            var importDAL = new ImportModuleDAL();
                            if (distinctValues != null && distinctValues.Rows.Count > 0)
                            {
                                foreach (DataRow dr in distinctValues.Rows)
                                {
                                    importDAL.DeleteCostCenterByEmpNoAndSamePeriod(dr[EmployeeCol].ToString(), dr["PERIOD"].ToString(), DbConn);
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }


            if (pheader.CUSTOMIZE_COMPANY == "DMES")
            {
                // Runs after the try block and only for this customisation. By this point
                // importData has already lost the rows deleted above, so only the remaining rows
                // are updated.
                DefaultValueUpdate(importData, EmployeeCol, pheader.Xquery, pheader.PERIOD, zo);
            }
            // An empty string tells the caller the data passed. Otherwise it holds every message,
            // each starting with a line break.
            return importCostCenter;
        }
        /// <summary>
        /// Checks a pay-item remarks import that uses a fixed EMPCODE column. It verifies that each
        /// employee exists, and that each PAYCODE appears in that employee's payroll data for the
        /// header's PERIOD and CYCLE. Rows of unknown employees are removed from importData, but
        /// unlike in the cost-centre check their numbers are not added to the returned text.
        /// Payroll mismatches are gathered separately and appended under their own heading at the
        /// end.
        /// </summary>
        protected string ValidatePayItemsImportRemarks(PHeader pheader, DataTable importData, DataTable importExcelHeader, Lorrerex.DbUtil.DbConnect DbConn)
        {
            string errmsg = string.Empty;
            ERROR_OBJ errorObj = new ERROR_OBJ();
            string errMsgLine = string.Empty;
            string importKey = string.Empty;
            string import_column = string.Empty;
            string import_column_caption = string.Empty;
            string import_employee_no = string.Empty;
            string wrongemployeeno = string.Empty;
            string err_payroll_data = string.Empty;
            Search tmp_search = new Search();
            List<Search> searches = new List<Search>();
            bool result = false;
            int columnCount = 0;

            try
            {
                SQLDAL sqlDAL = new SQLDAL();
                List<string> emp_no_coll = new List<string>();
                // Builds a quote-comma-quote list of every EMPCODE, so the payroll rows for all
                // employees in the file come back in one query.
                string sCol = string.Join("','", importData.AsEnumerable().Select(x => x.Field<string>("EMPCODE").ToString().Trim()).ToArray());
                DataTable phtrx2 = sqlDAL.LoadEmptyPhTrx2(sCol, pheader.PERIOD, pheader.CYCLE, zo); //DAL
                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    import_employee_no = string.Empty;
                    searches = new List<Search>();
                    tmp_search = new Search();
                    DataRow currentRow = importData.Rows[i];
                    // import_employee_no is set only when the EMPCODE column is reached. The
                    // PAYCODE check therefore uses this row's employee only if EMPCODE comes
                    // before PAYCODE in column order; otherwise it uses an empty value.
                    for (int j = 0; j < importData.Columns.Count; j++)
                    {
                        columnCount = j;
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        import_column_caption = importData.Columns[j].Caption.ToString().Trim().ToUpper();
                        // As in the cost-centre check, columnCount is remapped to the header table
                        // position so messages refer to the source column.
                        if (pheader.InterfaceCompanies != "Oracle")
                        {
                            if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                            {
                                DataRow[] row = importExcelHeader.Select("TDExternalColumnName = '" + import_column + "'");
                                if (row != null && row.Length > 0)
                                    columnCount = importExcelHeader.Rows.IndexOf(row[0]);
                            }
                        }

                        if (import_column == "EMPCODE")
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                errmsg = errmsg + "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(columnCount, import_column_caption) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                import_employee_no = importData.Rows[i][j].ToString().Trim();
                                // Existence is checked with one HasRecord call per row, using a
                                // single EMP_NO search against the EMPLOYEE table. A fresh search
                                // list is created after each call so that searches do not pile up.
                                tmp_search.SearchParam = import_employee_no;
                                tmp_search.SearchType = "EMP_NO";
                                searches.Add(tmp_search);
                                result = sqlDAL.HasRecord(DbConn, searches, "EMPLOYEE");
                                if (!result)
                                {
                                    wrongemployeeno = wrongemployeeno + "\r\n" + import_employee_no + " - employee number does not exist in employee table.";
                                    emp_no_coll.Add(import_employee_no);
                                }
                                searches = new List<Search>();
                                tmp_search = new Search();
                            }
                        }
                        // The pay code matches if any payroll row for the employee has the same
                        // PAYCODE after trimming, ignoring case. An employee with no payroll rows
                        // at all gets "Payroll data not found" instead.
                        if (import_column == "PAYCODE")
                        {
                            DataRow[] phtrx2Rows = phtrx2.Select("EMPCODE='" + import_employee_no + "'");
                            if (phtrx2Rows != null && phtrx2Rows.Length > 0)
                            {
                                bool matchfound = false;
                                foreach (DataRow r in phtrx2Rows)
                                {
                                    if (r["PAYCODE"].ToString().ToLower().Trim() == importData.Rows[i][j].ToString().Trim().ToLower())
                                    {
                                        matchfound = true; break;
                                    }
                                }
                                if (!matchfound)
                                    err_payroll_data = err_payroll_data + "\r\nEmployee: " + import_employee_no + " - Pay Code [ " + importData.Rows[i][j].ToString().Trim().ToLower() + " ] not found.";
                            }
                            else
                            {
                                err_payroll_data = err_payroll_data + "\r\nEmployee: " + import_employee_no + " - Payroll data not found.";
                            }
                        }
                    }
                    // Deletion works as in the cost-centre check: every row with the number is
                    // removed, the table is compacted, and i steps back when the current row went
                    // away. wrongemployeeno is cleared here and never returned.
                    if (emp_no_coll.Count > 0)
                    {
                        List<string> no_coll = emp_no_coll.Distinct().ToList();
                        wrongemployeeno = string.Empty;
                        for (int l = 0; l < no_coll.Count; l++)
                        {
                            string empno = no_coll[l].ToString();
                            DataRow[] auRows = importData.Select("EMPCODE='" + empno + "'");
                            if (auRows != null)
                            {
                                foreach (DataRow r in auRows)
                                {
                                    r.Delete();
                                }
                            }
                        }
                        importData.AcceptChanges();
                        if (currentRow.RowState == DataRowState.Detached)
                            i--;
                        emp_no_coll.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Pay-code and payroll-data problems are appended after any empty-employee lines,
            // under a separate heading.
            if (err_payroll_data != string.Empty)
                errmsg = errmsg + "\r\n--------------------\r\nInvalid Payroll Data.\r\n--------------------\r\n" + err_payroll_data;
            return errmsg;
        }

        /// <summary>
        /// Validates GL setup rows without changing importData. For each row, it checks that the
        /// required fields are filled, that the debit and credit account codes are known, and that
        /// both line IDs can be loaded. Every problem adds a block to the result, so a row can
        /// contribute several messages.
        /// </summary>
        protected string ValidateGLSetupImport(PHeader pheader, DataTable importData, DataTable importExcelHeader, Lorrerex.DbUtil.DbConnect DbConn)
        {
            GLCodeDAL glc = new GLCodeDAL();
            GLLineDAL gll = new GLLineDAL();
            // One GL object is reused for both account checks in every row; its GLCODE is
            // overwritten before each call.
            GL TmpglRec = new GL();
            string errmsg = "";
            string chkRw;
            string rwData;
            foreach (DataRow r in importData.Rows)
            {
                rwData = ValidateGlSetupImportData(r);
                if(rwData != "")
                {
                    errmsg = errmsg + "\r\n--------------------\r\n" + rwData;
                }
                chkRw = "";
                TmpglRec.GLCODE = r["DR_ACCOUNT"].ToString().Trim();
                // An empty string from Check_GL_CODE is treated as an unknown account. An empty
                // DR_ACCOUNT is therefore reported twice: once as a blank field and once here.
                chkRw = glc.Check_GL_CODE(TmpglRec,zo);
                if(chkRw == "")
                {
                    errmsg = errmsg + "\r\n--------------------\r\nInvalid " + r["DR_ACCOUNT"].ToString().Trim() + " GL Account Code";
                }
                TmpglRec.GLCODE = r["CR_ACCOUNT"].ToString().Trim();
                chkRw = glc.Check_GL_CODE(TmpglRec,zo);
                if(chkRw == "")
                {
                    errmsg = errmsg + "\r\n--------------------\r\nInvalid " + r["CR_ACCOUNT"].ToString().Trim() + " GL Account Code";
                }
                // A line ID counts as invalid if loading its description throws. The loaded value
                // is not used, and any exception type gets the same message.
                try
                {
                    gll.Load_DescByID(r["DRLineID"].ToString().Trim(),zo);
                }
                catch (Exception)
                {
                    errmsg = errmsg + "\r\n--------------------\r\nInvalid " + r["DRLineID"].ToString().Trim() + " GL Line Id";
                }
                try
                {
                    gll.Load_DescByID(r["CRLineID"].ToString().Trim(),zo);
                }
                catch (Exception)
                {
                    errmsg = errmsg + "\r\n--------------------\r\nInvalid " + r["CRLineID"].ToString().Trim() + " GL Line Id";
                }
            }
            return errmsg;
        }

        /// <summary>
        /// Returns the names of the required columns that are blank in this row, followed by
        /// "Cannot Be Empty". For example, blank ALLOW_CODE and CHANGES give "ALLOW_CODE CHANGES
        /// Cannot Be Empty", and a complete row gives "".
        /// </summary>
        private string ValidateGlSetupImportData(DataRow dr)
        {
            string err = "";
            try
            {
                if (dr["ALLOW_CODE"].ToString().Trim() == "")
                    err = err + "ALLOW_CODE ";
                if (dr["CR_ACCOUNT"].ToString().Trim() == "")
                    err = err + "CR_ACCOUNT ";
                if (dr["DR_ACCOUNT"].ToString().Trim() == "")
                    err = err + "DR_ACCOUNT ";
                if (dr["DRLineID"].ToString().Trim() == "")
                    err = err + "DRLineID ";
                if (dr["CRLineID"].ToString().Trim() == "")
                    err = err + "CRLineID ";
                if (dr["CHANGES"].ToString().Trim() == "")
                    err = err + "CHANGES ";
                if (err != "")
                {
                    err = err + "Cannot Be Empty";
                }
            }
            catch (Exception ex)
            {
                // If a required column is missing from the table, the DataRow indexer throws. Its
                // message then replaces any names already collected for this row.
                err = ex.Message;
            }
            return err;
        }
    }
}
