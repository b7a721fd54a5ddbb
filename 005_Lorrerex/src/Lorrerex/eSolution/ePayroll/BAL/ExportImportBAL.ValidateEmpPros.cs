/*
 * Validates each row of an imported career progression table and builds one text report of the
 * problems found, which is returned to the caller. Category and code setup are loaded once into
 * memory. Each row is then walked column by column: the column's spreadsheet position is resolved
 * for messages, generic checks run on employee, company, pay group, code and date columns, client
 * rules chosen by the header's InterfaceCompanies and CUSTOMIZE_COMPANY values follow, and the
 * value is checked against code setup. Some branches change importData in place (filling defaults
 * such as NONE, removing failed rows, writing ValidationMessage), and some insert codes into the
 * database. After all rows, missing and inactive codes are summarised at the end of the report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Columns are identified by their trimmed, upper-cased ColumnName, so a column named
        /// 'emp_no ' is treated as EMP_NO. importExcelHeader may be null or empty; message
        /// positions then fall back to the data column index.
        /// </summary>
        protected string ValidateEmpProsRecord(PHeader pheader, DataTable importData, DataTable importExcelHeader, DbConnect DbConn)
        {
            // strErrMsg collects the current row's messages and is cleared for every row;
            // strErrMsg_Final is the whole report returned at the end.
            string strErrMsg = string.Empty;
            List<CATEGORY_OBJ> lstCategory = new List<CATEGORY_OBJ>();
            List<CODE_OBJ> lstCode = new List<CODE_OBJ>();
            CATEGORY_OBJ clsCat = new CATEGORY_OBJ();
            CODE_OBJ clsCode = new CODE_OBJ();
            ERROR_OBJ clsError = new ERROR_OBJ();
            string strErrMsg_Final = string.Empty;
            // strOldCode holds the last employee number looked up and lives across rows, so a run
            // of rows for the same unknown employee reports it only once.
            string strOldCode = string.Empty;
            string import_column = string.Empty;
            string import_value = string.Empty;
            string strEmpNo = string.Empty;
            string PROG_CODE = string.Empty;
            // The column-present flags are declared outside the row loop, so once any row reaches
            // a column its flag stays true for all later rows; the required-column checks at the
            // end of each row read them.
            bool EmpNoFlag = false;
            bool CodeFlag = false;
            bool ProgFlag = false;
            bool EffFlag = false;
            bool EmpTypeFlag = false;
            bool SemeFlag = false;
            // clsSearch is replaced with a new Search after each Add, so filling in the next
            // search never changes an entry already in the list.
            Search clsSearch = new Search();
            List<Search> lstSearch = new List<Search>();
            bool blnRecordFound = false;
            // ExcelHeaderIndex is the position reported in messages: the data column index by
            // default, replaced by the matching row of importExcelHeader when one is found.
            int ExcelHeaderIndex = 0;

            try
            {
                // The DAL objects are created once per call and reused for every row.
                CategoryDAL Ad = new CategoryDAL();
                CodeDAL Bd = new CodeDAL();

                SQLDAL Sd = new SQLDAL();
                EmployeeDAL Ed = new EmployeeDAL();
                ImportModuleDAL Id = new ImportModuleDAL();

                // Categories and codes are read once into lists; the per-column lookups below
                // search these lists in memory, and only a PELBENOR insert reloads the code list.
                lstCategory = CollectionHelper.ConvertTo<CATEGORY_OBJ>(Ad.LoadAllCategory(DbConn));
                lstCode = CollectionHelper.ConvertTo<CODE_OBJ>(Bd.LoadAllCode(DbConn));
                // lstCodeRequired and lstCodeRequiredColumn are only ever added to together, so
                // the same index gives a missing code and the column it came from; the ULTIPRO
                // insert relies on this.
                List<CODE_OBJ> lstCodeRequired = new List<CODE_OBJ>();
                List<string> lstCodeRequiredColumn = new List<string>();
                List<CODE_OBJ> lstCodeNotActive = new List<CODE_OBJ>();
                // Rows to drop are collected here and removed only after the loop, because
                // removing inside the index-based loop would shift later rows and one would be
                // skipped.
                List<DataRow> lstOpsInvalidDatarow = new List<DataRow>();

                for (int RecCntr = 0; RecCntr < importData.Rows.Count; RecCntr++)
                {
                    // Per-row state is reset here; the column-present flags are not.
                    strErrMsg = string.Empty;
                    strEmpNo = string.Empty;
                    PROG_CODE = string.Empty;
                    lstSearch = new List<Search>();
                    clsSearch = new Search();
                    bool OperationInvalid = false;
                    string strErrorMsg = string.Empty;
                    bool RecordExists = false;

                    // For SELVONEX, OperationInvalid is the negation of an EMP_PROS lookup on the
                    // row's employee, code, progression date and pay effective date. It stays
                    // false when any of the four columns is absent, and is read only by the
                    // company default fill below.
                    if (pheader.InterfaceCompanies == "SELVONEX")
                    {
                        if (importData.Columns.Contains("EMP_NO") &&
                            importData.Columns.Contains("CODE") &&
                            importData.Columns.Contains("PROGRESSION_DATE") &&
                            importData.Columns.Contains("PAY_EFFECTIVE_DATE"))
                        {
                            clsSearch.SearchParam = importData.Rows[RecCntr]["EMP_NO"].ToString().Trim();
                            clsSearch.SearchType = "EMP_NO";
                            lstSearch.Add(clsSearch);
                            clsSearch = new Search();

                            clsSearch.SearchParam = importData.Rows[RecCntr]["CODE"].ToString().Trim();
                            clsSearch.SearchType = "CODE";
                            lstSearch.Add(clsSearch);
                            clsSearch = new Search();

                            clsSearch.SearchParam = importData.Rows[RecCntr]["PROGRESSION_DATE"].ToString().Trim();
                            clsSearch.SearchType = "PROGRESSION_DATE";
                            lstSearch.Add(clsSearch);
                            clsSearch = new Search();

                            clsSearch.SearchParam = importData.Rows[RecCntr]["PAY_EFFECTIVE_DATE"].ToString().Trim();
                            clsSearch.SearchType = "PAY_EFFECTIVE_DATE";
                            lstSearch.Add(clsSearch);
                            clsSearch = new Search();

                            OperationInvalid = !Sd.HasRecord(dbConn, lstSearch, "EMP_PROS");

                            lstSearch = new List<Search>();
                            clsSearch = new Search();
                        }
                    }

                    // A column name can match several blocks below; every matching block runs
                    // unless a continue ends that column early for this row.
                    for (int ColumnCount = 0; ColumnCount < importData.Columns.Count; ColumnCount++)
                    {
                        ExcelHeaderIndex = ColumnCount;
                        // The column name decides which rules apply; the caption, also
                        // upper-cased, is passed as the second argument to GetColumnName for the
                        // Column[...] part of messages.
                        import_column = importData.Columns[ColumnCount].ColumnName.ToString().Trim().ToUpper();
                        strErrorMsg = importData.Columns[ColumnCount].Caption.ToString().Trim().ToUpper();

                        #region Change Index In Case Of Excel Column Change

                        // Oracle files keep the data column index as the reported position; every
                        // other interface tries to map the column through importExcelHeader when
                        // that table has rows.
                        if (pheader.InterfaceCompanies != "Oracle")
                        {
                            if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                            {
                                if (pheader.InterfaceCompanies == "ITSO" || pheader.CUSTOMIZE_COMPANY == "GARLEMEX")
                                {
                                    // ITSO and GARLEMEX match on the internal column name. A
                                    // column missing from the header map is skipped entirely, so
                                    // it gets no validation for this row.
                                    DataRow[] drImportExcelHeader = importExcelHeader.Select("TDColumnName = '" + import_column + "'");
                                    if (drImportExcelHeader != null && drImportExcelHeader.Length > 0)
                                    {
                                        // The reported position becomes the index of the first
                                        // matching header row, e.g. a match in header row 3 gives
                                        // ExcelHeaderIndex 3 even when the data column is 5.
                                        ExcelHeaderIndex = importExcelHeader.Rows.IndexOf(drImportExcelHeader[0]);
                                    }
                                    else
                                    {
                                        // Setting ProgFlag here means a PROGRESSION_DATE column
                                        // left out of the header map does not raise the
                                        // missing-column message after the loop.
                                        if (import_column == "PROGRESSION_DATE") ProgFlag = true;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Other interfaces match on TDExternalColumnName; when nothing
                                    // matches, the column is still validated and ExcelHeaderIndex
                                    // stays at the data column index.
                                    DataRow[] drImportExcelHeader = importExcelHeader.Select("TDExternalColumnName = '" + import_column + "'");

                                    if (drImportExcelHeader != null && drImportExcelHeader.Length > 0)
                                        ExcelHeaderIndex = importExcelHeader.Rows.IndexOf(drImportExcelHeader[0]);
                                }
                            }
                        }

                        #endregion

                        #region Generic

                        // A blank EMP_NO is reported for every interface; only the employee table
                        // lookup depends on the interface.
                        if (import_column == "EMP_NO")
                        {
                            EmpNoFlag = true;
                            if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                            {
                                strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                // This continue ends the whole column for the row, so strEmpNo
                                // stays empty; the FJOIN/FSTART check and the EMP NO heading in
                                // the report are then skipped for these interfaces and for headers
                                // with hasEmployeeTable set.
                                if (pheader.InterfaceCompanies == "Oracle" || pheader.InterfaceCompanies == "ITSO" || pheader.PLogic.PLName.ToString().ToUpper() == "PEOPLESOFT IMPORT" || pheader.hasEmployeeTable)
                                    continue;

                                strEmpNo = importData.Rows[RecCntr][ColumnCount].ToString().Trim();
                                clsSearch.SearchParam = strEmpNo;
                                clsSearch.SearchType = "EMP_NO";
                                lstSearch.Add(clsSearch);
                                // The search list holds only EMP_NO and is rebuilt right after the
                                // call, so a company or pay group search later in the same row
                                // starts from an empty list.
                                blnRecordFound = Sd.HasRecord(DbConn, lstSearch, "EMPLOYEE");
                                if (!blnRecordFound)
                                {
                                    // Example: rows 4 and 5 both carry E10 and E10 is not found;
                                    // row 4 gets the message, row 5 does not because strOldCode
                                    // already equals E10.
                                    if (strOldCode != strEmpNo)
                                        strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "]- Emp No [" + strEmpNo + "] not found in Employee Table.";
                                }
                                strOldCode = strEmpNo;
                                lstSearch = new List<Search>();
                                clsSearch = new Search();
                            }
                        }

                        if (import_column == "COMPANYCODE" || import_column == "COMPANY")
                        {
                            // A blank company is filled with a client default only for SELVONEX
                            // rows with no existing EMP_PROS match. This happens before the empty
                            // check, so a filled row is then looked up like any other value.
                            if (OperationInvalid && pheader.InterfaceCompanies == "SELVONEX" && importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                            {
                                if (pheader.CompanyToken == "SELVONEX")
                                    importData.Rows[RecCntr][ColumnCount] = "604SGD";
                                else if (pheader.CompanyToken == "DALTETRA")
                                    importData.Rows[RecCntr][ColumnCount] = "DALTETRA-C";
                            }

                            // PeopleSoft Import replaces a blank company with NONE, so the empty
                            // check below no longer fires for it and NONE itself goes to the
                            // Companies_Countries lookup.
                            if ((pheader.PLogic.PLName.ToUpper().Trim() == "PEOPLESOFT IMPORT") && importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[RecCntr][ColumnCount] = "NONE";
                            }

                            if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                            {
                                strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Company code  cannot be empty.";
                            }
                            else
                            {
                                // The company code is searched together with the header's COUNTRY
                                // and PROFILE_CODE, so the company is judged against the setup of
                                // the header's own country and profile.
                                clsSearch.SearchType = "COMPANYCODE";
                                clsSearch.SearchParam = importData.Rows[RecCntr][ColumnCount].ToString();
                                lstSearch.Add(clsSearch);
                                clsSearch = new Search();

                                clsSearch.SearchType = "COUNTRY";
                                clsSearch.SearchParam = pheader.COUNTRY;
                                lstSearch.Add(clsSearch);
                                clsSearch = new Search();

                                clsSearch.SearchType = "PROFILECODE";
                                clsSearch.SearchParam = pheader.PROFILE_CODE;
                                lstSearch.Add(clsSearch);

                                blnRecordFound = Sd.HasRecord(DbConn, lstSearch, "Companies_Countries");
                                if (!blnRecordFound)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Company code not found in Company Setup.";
                                }
                                lstSearch = new List<Search>();
                                clsSearch = new Search();
                            }
                        }

                        // A blank pay group is reported; a filled one is looked up in
                        // PayGroupMaster for the year taken from the header period.
                        if (import_column == "PAY_GROUP")
                        {
                            if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                            {
                                strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - pay group cannot be empty.";
                            }
                            else
                            {
                                clsSearch.SearchType = "PAYGROUP";
                                clsSearch.SearchParam = importData.Rows[RecCntr][ColumnCount].ToString();
                                lstSearch.Add(clsSearch);
                                clsSearch = new Search();

                                clsSearch.SearchType = "[YEAR]";
                                // Only the first four characters of PERIOD are used, e.g. a PERIOD
                                // of 202405 searches the year 2024.
                                clsSearch.SearchParam = pheader.PERIOD.Substring(0, 4);
                                lstSearch.Add(clsSearch);

                                blnRecordFound = Sd.HasRecord(DbConn, lstSearch, "PayGroupMaster");
                                if (!blnRecordFound)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Pay Group not found in pay group setup.";
                                }
                                lstSearch = new List<Search>();
                                clsSearch = new Search();
                            }
                        }

                        // The progression code is kept in PROG_CODE for the FJOIN/FSTART check
                        // after the column loop; whether it exists in code setup is checked
                        // further down through the progression category.
                        if (import_column == "CODE")
                        {
                            CodeFlag = true;
                            PROG_CODE = importData.Rows[RecCntr][ColumnCount].ToString().Trim();
                            if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                            {
                                strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Progression Code cannot be empty.";
                            }
                        }

                        if (import_column == "PROGRESSION_DATE")
                        {
                            ProgFlag = true;

                            // A date before 1900-01-01 is reported with the same 'cannot be empty'
                            // text as a blank one. A non-empty value goes through
                            // Convert.ToDateTime, so text it cannot parse raises an exception that
                            // ends the whole validation.
                            if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty
                                || Convert.ToDateTime(importData.Rows[RecCntr][ColumnCount]) < Convert.ToDateTime("1900-01-01")
                                )
                            {
                                strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Progression Date cannot be empty.";
                            }
                        }

                        // Same rule as PROGRESSION_DATE: a blank value or one earlier than
                        // 1900-01-01 is reported as empty.
                        if (import_column == "PAY_EFFECTIVE_DATE")
                        {
                            EffFlag = true;

                            if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty
                                ||
                                Convert.ToDateTime(importData.Rows[RecCntr][ColumnCount]) < Convert.ToDateTime("1900-01-01"))
                            {
                                strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Pay Effective Date cannot be empty.";
                            }
                        }
                        #endregion

                        #region customize

                        // Besides the blank checks here, the LORREVEX flags feed the
                        // required-column messages after the loop.
                        if (pheader.CUSTOMIZE_COMPANY == "LORREVEX")
                        {
                            if (import_column == "EMPLOYMENT_TYPE")
                            {
                                EmpTypeFlag = true;
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Employment Type cannot be empty.";
                                }
                            }

                            if (import_column == "SCHEME")
                            {
                                SemeFlag = true;
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - Scheme cannot be empty.";
                                }
                            }
                        }

                        if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                        {
                            // Old salary is only required when the row's progression code is
                            // FJOIN. This reads the CODE column by name, so a ZALSAZO file
                            // without a CODE column throws here.
                            if (import_column == "OLD_SALARY" && importData.Rows[RecCntr]["CODE"].ToString().Trim() == "FJOIN")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] -  old salary cannot be empty.";
                                }
                            }

                            // The remaining ZALSAZO columns are required on every row, whatever
                            // the progression code.
                            if (import_column == "NEW_SALARY")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - new salary cannot be empty.";
                                }
                            }


                            if (import_column == "OCCUPATION")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] -  occupation cannot be empty.";
                                }
                            }

                            // COMPANY also passes through the generic company block, so a blank
                            // ZALSAZO company normally gets both that message and this one.
                            if (import_column == "COMPANY")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - company cannot be empty.";
                                }
                            }

                            if (import_column == "JOBGRADE")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - job cannot be empty.";
                                }
                            }

                            if (import_column == "CATEGORY")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - category cannot be empty.";
                                }
                            }

                            if (import_column == "DIVISION")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - division cannot be empty.";
                                }
                            }

                            if (import_column == "COST_CENTRE")
                            {
                                if (importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                                {
                                    strErrMsg = strErrMsg + "\r\nLine: " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, strErrorMsg) + "] - cost centre cannot be empty.";
                                }
                            }
                        }

                        // MOS hands each listed column to CheckIsMandatoryField, which receives
                        // RecordExists and strErrMsg by reference and so can change both for this
                        // row.
                        if (pheader.InterfaceCompanies == "MOS")
                        {
                            if (Array.Exists(new[] { "DEPARTMENT", "CATEGORY", "OCCUPATION", "COST_CENTRE", "COMPANYCODE", "NEW_SALARY", "SECTION", "CLASSIFICATION_CODE", "DIVISION", "JOBGRADE" }, element => element == import_column))
                            {
                                CheckIsMandatoryField(importData.Rows[RecCntr][ColumnCount].ToString().Trim(), ref RecordExists, ref strErrMsg, RecCntr, ExcelHeaderIndex, import_column);
                            }
                        }

                        if (pheader.InterfaceCompanies == "SELVONEX")
                        {
                            if (import_column == "END_DATE")
                            {
                                // For SELVONEX only END_DATE goes to CheckIsMandatoryField, with
                                // the same by-reference row state.
                                CheckIsMandatoryField(importData.Rows[RecCntr][ColumnCount].ToString().Trim(), ref RecordExists, ref strErrMsg, RecCntr, ExcelHeaderIndex, import_column);
                            }
                        }

                        // PELBENOR fills a blank listed column with NONE before the code lookup
                        // below, which then reads NONE as the value; where the column has a
                        // category, a missing NONE code is auto-inserted like any other unknown
                        // value.
                        if (pheader.InterfaceCompanies == "PELBENOR")
                        {
                            if (Array.Exists(new[] { "CATEGORY", "OCCUPATION", "COST_CENTRE", "SECTION", "DIVISION", "JOBGRADE", "GRADE", "JOB_LEVEL" }, element => element == import_column) &&
                                importData.Rows[RecCntr][ColumnCount].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[RecCntr][ColumnCount] = "NONE";
                            }
                        }

                        #endregion

                        // Company columns were already checked against Companies_Countries and
                        // never go through the code setup lookup.
                        if (import_column == "COMPANYCODE" || import_column == "COMPANY")
                        {
                            continue;
                        }

                        #region check if code value cannot be found in code setup or not active
                        // The column name selects a category through CODE_COMPLETE1 or
                        // CODE_COMPLETE2; JOBGRADE and CODE are remapped to the job grade and
                        // progression categories. A column with no matching category gets no code
                        // check.
                        clsCat = new CATEGORY_OBJ();
                        clsCat = lstCategory.Find(x => x.CODE_COMPLETE1 == import_column || x.CODE_COMPLETE2 == import_column);
                        if (import_column == "JOBGRADE")
                        {
                            clsCat = lstCategory.Find(x => x.CODE_COMPLETE1 == "JOB_GRADE" || x.CODE_COMPLETE2 == "JOB_GRADE");
                        }
                        if (import_column == "CODE") clsCat = lstCategory.Find(x => x.CODE_COMPLETE1 == "PROGRESSION" || x.CODE_COMPLETE2 == "PROGRESSION_CODE");


                        if (clsCat != null)
                        {
                            clsError = new ERROR_OBJ();
                            import_value = importData.Rows[RecCntr][ColumnCount].ToString().Trim();

                            // Matching is within the selected category and ignores case, e.g.
                            // 'mgr' finds code 'MGR'.
                            clsCode = lstCode.Find(x => x.CATEGORY == clsCat.CODE && x.CODE.ToUpper() == import_value.ToUpper());

                            CODE_OBJ NewCODE = new CODE_OBJ();
                            // A blank value finds no code but is not reported here; only a
                            // non-empty unknown value goes through these branches.
                            if (clsCode == null && import_value != string.Empty)
                            {
                                // For MOS, unknown values in categories SEC and CAT are
                                // overwritten with NONE and not reported.
                                if (pheader.InterfaceCompanies == "MOS" && (clsCat.CODE == "SEC" || clsCat.CODE == "CAT"))
                                {
                                    importData.Rows[RecCntr][ColumnCount] = "NONE";
                                }
                                else if (pheader.InterfaceCompanies == "PELBENOR")
                                {
                                    // PELBENOR creates the missing code on the spot. The code list
                                    // is then reloaded so later rows with the same value find it.
                                    AutoInsertCode(import_value, clsCat, pheader, DbConn);
                                    lstCode = CollectionHelper.ConvertTo<CODE_OBJ>(Bd.LoadAllCode(DbConn));
                                }
                                else
                                {
                                    // Other interfaces report the row, set RecordExists, and
                                    // remember the code for the summary; this GetColumnName call
                                    // passes null instead of the caption.
                                    RecordExists = true;
                                    strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, null) + "] - " + import_column + " value in code setup not exists.";
                                    // A code enters the summary once per value and category
                                    // description, e.g. the same unknown grade on ten rows yields
                                    // one entry.
                                    if (lstCodeRequired.FindAll(x => x.CODE == import_value && x.DESC.ToUpper() == clsCat.CODEDESC.ToUpper()).Count == 0)
                                    {
                                        NewCODE.CODE = import_value;
                                        NewCODE.DESC = clsCat.CODEDESC;
                                        NewCODE.CATEGORY = clsCat.CODE;
                                        lstCodeRequired.Add(NewCODE);
                                        lstCodeRequiredColumn.Add(import_column);
                                    }
                                }
                            }

                            if (clsCode != null)
                            {
                                // A code that exists but is inactive is reported on each row and
                                // collected for the 'activate' summary; these entries carry no
                                // CATEGORY.
                                if (clsCode.ISACTIVE == false)
                                {
                                    RecordExists = true;
                                    strErrMsg = strErrMsg + "\r\nLine " + (RecCntr + 1).ToString() + " Column[" + this.GetColumnName(ExcelHeaderIndex, null) + "] - " + import_column + " value in code setup not active.";
                                    if (lstCodeRequired.FindAll(x => x.CODE == import_value && x.DESC.ToUpper() == clsCat.CODEDESC.ToUpper()).Count == 0)
                                    {
                                        NewCODE.CODE = import_value;
                                        NewCODE.DESC = clsCat.CODEDESC;
                                        lstCodeNotActive.Add(NewCODE);
                                    }
                                }
                            }
                        }
                        #endregion
                    }

                    #region Reject FJOIN or FSTART when the employee already has the other one
                    // Only rows whose employee number reached the employee lookup above get this
                    // check.
                    if (!string.IsNullOrEmpty(strEmpNo))
                    {
                        if ((PROG_CODE.ToUpper() == "FJOIN" || PROG_CODE.ToUpper() == "FSTART") && pheader.InterfaceCompanies != "GARLEMEX")
                        {
                            EMPPROS_KEY clsConKey = new EMPPROS_KEY();
                            clsConKey.EMP_NO = strEmpNo;
                            DataTable dt = Id.LOAD_ALL_EMP_PROS_CODE_BY_EMPNO(clsConKey, dbConn, pheader.CUSTOMIZE_COMPANY);
                            DataRow[] drEmprow = dt.Select("CODE = 'FJOIN' OR CODE = 'FSTART'");

                            if (drEmprow != null && drEmprow.Count() > 0)
                            {
                                // The row is rejected only when the employee already has FJOIN or
                                // FSTART and none of them equals the incoming code: an existing
                                // FJOIN with an incoming FSTART is an error, an incoming FJOIN
                                // again is not.
                                if (!drEmprow.Any(row => row["CODE"].ToString().Trim().ToUpper() == PROG_CODE.ToUpper()))
                                {
                                    strErrMsg = strErrMsg + "\r\nThe Progression Code " + PROG_CODE + " cannot be import as there is already have FSTART or FJOIN";
                                }
                            }
                        }
                    }
                    #endregion

                    // When PHName contains NVALID for these clients, a row with any message or
                    // with RecordExists set is queued for removal from importData.
                    if ((pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "SELVONEX" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID") && (strErrMsg != string.Empty || RecordExists))
                        lstOpsInvalidDatarow.Add(importData.Rows[RecCntr]);

                    // The EMP NO heading is written only when the row had errors and an employee
                    // number was captured; ZALSAZO appends the employee name when one is found.
                    if (strErrMsg != string.Empty && strEmpNo != string.Empty)
                    {
                        strErrMsg_Final = strErrMsg_Final + "\r\nEMP NO: " + strEmpNo;
                        if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                        {
                            DataTable dtEmpInfo = Ed.GetEmployeeNameByEmpNo(strEmpNo, DbConn);
                            if (dtEmpInfo.Rows.Count > 0)
                            {
                                DataRow dr = dtEmpInfo.Rows[0];
                                strErrMsg_Final += " - " + dr["EMP_NAME"].ToString().Trim();
                            }
                        }
                        strErrMsg_Final += "\r\n---------------------";
                    }

                    // Row messages follow a 'Career Progression Validation Line n' heading, where
                    // n is the 1-based row number.
                    if (strErrMsg != string.Empty)
                    {
                        strErrMsg = strErrMsg + "\r\n";
                        strErrMsg_Final = strErrMsg_Final + "\r\nCareer Progression Validation Line " + (RecCntr + 1).ToString();
                    }
                    strErrMsg_Final = strErrMsg_Final + strErrMsg;

                    // True when any of the four core flags is false. Because the flags persist
                    // across rows, a column that never appears adds these messages again for every
                    // row.
                    if (!(EmpNoFlag && CodeFlag != false && ProgFlag != false) | !EffFlag)
                    {
                        if (!EmpNoFlag)
                            strErrMsg_Final += "\r\nEmployee column [EMP_NO] is required";

                        if (!CodeFlag)
                            strErrMsg_Final += "\r\nProgression code column [CODE] is required";

                        if (!ProgFlag)
                            strErrMsg_Final += "\r\nProgression date column [PROGRESSION_DATE] is required";
                        if (!EffFlag)
                            strErrMsg_Final += "\r\nEffective date column [PAY_EFFECTIVE_DATE] is required";
                        // For the NVALID clients the missing-column note also goes to
                        // pheader.ERROR_MSG, once for each row that reaches here.
                        if ((pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "SELVONEX" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID"))
                        {
                            pheader.ERROR_MSG += "\r\nRequired column missing in Career Progression Table";
                        }

                    }

                    // LORREVEX adds its two extra required columns in the same way, again once per
                    // row while a column is absent.
                    if (pheader.CUSTOMIZE_COMPANY == "LORREVEX")
                    {
                        if (!(EmpTypeFlag) || !(SemeFlag))
                        {
                            if (!EmpTypeFlag)
                                strErrMsg_Final += "\r\nEmployment Type [EMPLOYMENT_TYPE] is required";
                            if (!SemeFlag)
                                strErrMsg_Final += "\r\nScheme [SCHEME] is required";
                        }
                    }

                    //Skip invalid data also for the non required field
                    if (pheader.SkipInvalidData)
                    {
                        // The row's own messages are stored in its ValidationMessage column, so
                        // importData needs that column whenever SkipInvalidData is set;
                        // pheader.ERROR_MSG is cleared on every row.
                        importData.Rows[RecCntr]["ValidationMessage"] = strErrMsg;
                        pheader.ERROR_MSG = string.Empty;
                    }

                    strErrMsg = string.Empty;
                }

                // Queued rows are removed now; AcceptChanges then commits the removals and the
                // values filled in above as the table's current state.
                if ((pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "SELVONEX" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID"))
                {
                    foreach (DataRow row in lstOpsInvalidDatarow)
                        importData.Rows.Remove(row);
                    importData.AcceptChanges();
                }

                // A trailing line break separates the row report from the code summaries.
                if (strErrMsg_Final != string.Empty) strErrMsg_Final += "\r\n";

                if (lstCodeRequired.Count > 0)
                {
                    // ULTIPRO inserts every missing code as active instead of reporting it.
                    // CodeComplete1/2 take the name of the column the code came from.
                    if (pheader.CUSTOMIZE_COMPANY.Trim().ToUpper() == "ULTIPRO")
                    {
                        // Each missing code with a non-blank code and category is inserted as
                        // active, with DESC set to the code itself and both CodeComplete fields
                        // set to the source column; none of these is added to the report.
                        CodeDAL Cd = new CodeDAL();
                        for (int LoopCntr = 0; LoopCntr < lstCodeRequired.Count; LoopCntr++)
                        {
                            if (lstCodeRequired[LoopCntr].CODE.Trim() != string.Empty
                                && lstCodeRequired[LoopCntr].CATEGORY.Trim() != string.Empty)
                            {
                                Code prog = new Code();
                                prog.CODE = lstCodeRequired[LoopCntr].CODE.Trim();
                                prog.DESC = lstCodeRequired[LoopCntr].CODE.Trim();
                                prog.Category.Code = lstCodeRequired[LoopCntr].CATEGORY.Trim();
                                prog.CodeComplete1 = lstCodeRequiredColumn[LoopCntr];
                                prog.CodeComplete2 = lstCodeRequiredColumn[LoopCntr];
                                prog.IsActive = 1;
                                Cd.Insert(prog, dbConn);
                            }
                        }
                    }
                    else
                    {
                        // Entries with the same code and description are collapsed, keeping the
                        // first of each group.
                        var Tempcode = lstCodeRequired
                        .GroupBy(t => new
                        {
                            t.CODE,
                            t.DESC,
                        }).Select(g => g.First()).ToList();

                        strErrMsg_Final = strErrMsg_Final + "\r\nPlease add the following code(s) before career data import.\r\n..............................................................";
                        // PadRight(12) aligns the lines: code ABC is written as ABC plus nine
                        // spaces, and a code longer than 12 characters is left unchanged.
                        for (int LoopCntr = 0; LoopCntr < lstCodeRequired.Count; LoopCntr++)
                            strErrMsg_Final = strErrMsg_Final + "\r\n" + Tempcode[LoopCntr].CODE.PadRight(12, ' ') + " not found in code setup. Category " + Tempcode[LoopCntr].DESC + ".";
                    }
                }
                if (lstCodeNotActive.Count > 0)
                {
                    // The inactive codes are collapsed the same way before their summary block is
                    // appended.
                    var Tempcode = lstCodeNotActive
                        .GroupBy(t => new
                        {
                            t.CODE,
                            t.DESC,
                        }).Select(g => g.First()).ToList();
                    strErrMsg_Final = strErrMsg_Final + "\r\n" +
                            "\r\n" +
                            "\r\nPlease activate the following code(s) before career data import.\r\n" +
                            "..............................................................\r\n";
                    for (int LoopCntr = 0; LoopCntr < Tempcode.Count; LoopCntr++)
                        strErrMsg_Final = strErrMsg_Final + "\r\n" + Tempcode[LoopCntr].CODE.PadRight(12, ' ') + " is not active in code setup. Category " + Tempcode[LoopCntr].DESC + ".";
                }
                // The working lists are released before the report is returned.
                lstCategory = null;
                lstCode = null;
                lstSearch = null;
                lstCodeRequired = null;
                lstCodeNotActive = null;
                // With SkipInvalidData the report is discarded; each row's messages are already in
                // its ValidationMessage column.
                if (pheader.SkipInvalidData)
                {
                    strErrMsg_Final = string.Empty;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // An empty string means nothing was reported, or SkipInvalidData was set.
            return strErrMsg_Final;
        }
    }
}
