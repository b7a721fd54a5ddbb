/*
 * Validates an employee master-data import table row by row and column by column, and returns a
 * text report of every problem found. Along the way it edits the table in place: it fills some
 * empty cells with defaults, sets per-row flags and messages, and may auto-insert missing codes.
 * For each cell it finds the header row that labels the column, then runs emptiness, format and
 * lookup checks against company, pay group, bank and code setup. After the loop, rows with errors
 * may be removed from the table depending on header settings and a setup flag. Missing or inactive
 * codes gathered across all rows are summarised at the end of the report.
 */
using EpayrollServiceLibrary;
using ObjectLayer;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using BO = Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using System.IO;
using System.Web.Script.Serialization;
using Amazon;
using Amazon.S3;
using Amazon.S3.Util;
using Amazon.S3.Model;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;
using System.Diagnostics.CodeAnalysis;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        #region Export Private Methods

        /// <summary>
        /// Returns the accumulated report, where an empty string means nothing was reported, and
        /// changes importData as a side effect, so callers must use the table only after this
        /// returns. importExcelHeader may be null or empty, and then messages fall back to the
        /// column position. Country is compared case-sensitively with an upper-case literal, and
        /// pheader.CUSTOMIZE_COMPANY is dereferenced with ToLower, so it must not be null.
        /// </summary>
        protected string ValidateImportEmployee(BO.PHeader pheader, DataTable importData, DataTable importExcelHeader, string Country, DbConnect DbConn)
        {
            string message = string.Empty;
            List<CATEGORY_OBJ> obj_list = new List<CATEGORY_OBJ>();
            List<CODE_OBJ> obj_list_code = new List<CODE_OBJ>();
            CATEGORY_OBJ obj_category = new CATEGORY_OBJ();
            CODE_OBJ obj_code = new CODE_OBJ();
            ERROR_OBJ obj_error = new ERROR_OBJ();
            // The returned report, which keeps growing across every row and ends with the code
            // summaries.
            string invalid_line = string.Empty;
            string import_column = string.Empty;
            string import_column_caption = string.Empty;
            string import_value = string.Empty;
            // Despite its name, this holds the trimmed EMP_NO value of the current row once that
            // column has been seen; it stays empty if the row has no employee number.
            string emp_name = string.Empty;

            Search search_obj = new Search();
            List<Search> search_obj_list = new List<Search>();
            bool has_record = false;
            // Index of the header row whose caption describes the current column; it defaults to
            // the column's own index when no header row matches.
            int caption_row_index = 0;

            try
            {
                CategoryDAL cat_dal = new CategoryDAL();
                CodeDAL code_dal = new CodeDAL();
                SQLDAL sql_dal = new SQLDAL();
                ESETUP0DAL eSetupDAL = new ESETUP0DAL();
                EmployeeDAL empDAL = new EmployeeDAL();
                // Setup values are read once before the loop rather than per row. Only the exact
                // string "1" turns this on, so an empty or missing setting leaves the NRIC format
                // check active.
                String skip_icno_num_validation = eSetupDAL.GetValueByParameterAndCategory("ePayroll", "skip_nric_alphabet", dbConn);
                // The duplicate AD id lookup below runs only when this setting is exactly "1".
                String adid_duplicate_type = eSetupDAL.GetValueByParameterAndCategory("ePayroll", "ad_id_duplicate_type", dbConn);

                // The pattern and its description are passed together to ValidateName, which
                // builds the message shown when a name fails the pattern.
                string name_reg_expr = eSetupDAL.GetValueByParameterAndCategory("ePayroll", "name_regular_expression", dbConn);
                string name_reg_expr_desc = eSetupDAL.GetDescByParameterAndCategory("ePayroll", "name_regular_expression", dbConn);

                // When this is "1", rows with errors are dropped from importData after validation,
                // unless an earlier removal branch already applies.
                string excludeErrorEmp = eSetupDAL.GetValueByParameterAndCategory("ePayroll", "exclude_error_emp", dbConn);

                // All categories and codes are loaded into memory once, so each cell check is a
                // list search rather than a query. The code list is reloaded only after a code has
                // been auto-inserted.
                obj_list = (List<CATEGORY_OBJ>)CollectionHelper.ConvertTo<CATEGORY_OBJ>(cat_dal.LoadAllCategory(DbConn));
                obj_list_code = (List<CODE_OBJ>)CollectionHelper.ConvertTo<CODE_OBJ>(code_dal.LoadAllCode(DbConn));
                // These collect missing and inactive codes across all rows, deduplicated by code
                // and category description, for the summary sections at the end of the report.
                List<CODE_OBJ> codeIncorrect = new List<CODE_OBJ>();
                List<CODE_OBJ> codeDeactive = new List<CODE_OBJ>();

                // Rows to remove are collected here and removed only after the loop, because
                // removing rows during the loop would shift the indexes that the loop uses.
                List<DataRow> importDataInvalid = new List<DataRow>();
                List<SELVONEXCustomizeTempFile> importDataFile = new List<SELVONEXCustomizeTempFile>();
                // The timestamp is set once, so every error record created in this run shares the
                // same import date. The file list holds every CSV in the folder of the header's
                // file name, and it is attached to each record.
                JsonFileStorage<SELVONEXCustomizeTempFile>.FileCreated = DateTime.Now;
                string[] fileNames = JsonFileStorage<SELVONEXCustomizeTempFile>.SetTempFilePath(Directory.GetFiles(System.IO.Path.GetDirectoryName(pheader.PHFileName), "*.csv"));
                for (var i = 0; i < importData.Rows.Count; i++)
                {
                    emp_name = string.Empty;
                    search_obj_list = new List<Search>();
                    search_obj = new Search();

                    // Per-row state. hasImportErrorFlag marks the row as failing, while
                    // importErrorMessage collects this row's messages. Some checks append a
                    // message without setting the flag.
                    bool hasImportErrorFlag = false;
                    string importErrorMessage = string.Empty;
                    bool nameFlag = true;
                    string nameErrorMessage = string.Empty;
                    bool fullNameFlag = true;
                    string fullNameErrorMessage = string.Empty;

                    // This is true only for the one interface company checked below, and only when
                    // EMP_NO is not yet in EMPLOYEE. It gates the default values filled in for new
                    // employees.
                    bool isFreshImport = false;

                    if (pheader.InterfaceCompanies == "AMPL")
                    {
                        if (importData.Columns.Contains("EMP_NO"))
                        {
                            search_obj = new Search();
                            search_obj.SearchParam = importData.Rows[i]["EMP_NO"].ToString().Trim();
                            search_obj.SearchType = "EMP_NO";
                            search_obj_list.Add(search_obj);

                            // The search list is reset right after the lookup, so the column
                            // checks below start with an empty criteria list and build their own.
                            isFreshImport = !sql_dal.HasRecord(dbConn, search_obj_list, "EMPLOYEE");

                            search_obj_list = new List<Search>();
                            search_obj = new Search();
                        }
                    }
                    // When invalid rows are to be skipped rather than rejected, each row records
                    // whether its employee is new. This requires importData to already have an
                    // IsNew column, because the DataRow indexer throws for an unknown column name.
                    if (pheader.SkipInvalidData)
                    {
                        if (importData.Columns.Contains("EMP_NO"))
                        {
                            search_obj = new Search();
                            search_obj.SearchParam = importData.Rows[i]["EMP_NO"].ToString().Trim();
                            search_obj.SearchType = "EMP_NO";
                            search_obj_list.Add(search_obj);

                            importData.Rows[i]["IsNew"] = !sql_dal.HasRecord(dbConn, search_obj_list, "EMPLOYEE");

                            search_obj_list = new List<Search>();
                            search_obj = new Search();
                        }
                    }

                    for (var j = 0; j < importData.Columns.Count; j++)
                    {
                        // For one interface company most emptiness checks are suppressed. The
                        // EMP_NO, company, pay group and bank lookups and the code validation
                        // still run.
                        bool skipImportValidation = false;
                        if (pheader.InterfaceCompanies == "Oracle")
                        {
                            skipImportValidation = true;
                        }

                        caption_row_index = j;
                        // Trimmed and upper-cased, so every comparison below is against upper-case
                        // column names, whatever case the source file used.
                        import_column = importData.Columns[j].ColumnName.ToString().Trim().ToUpper();
                        import_column_caption = importData.Columns[j].Caption.ToString().Trim().ToUpper();

                        if (pheader.InterfaceCompanies != "Oracle")
                        {
                            if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                            {
                                // Depending on the company, the column is matched against the
                                // internal or the external column name of the header table. Single
                                // quotes are doubled to escape them in the DataTable.Select
                                // filter, so O'NAME becomes 'O''NAME'. The first match wins.
                                if (pheader.InterfaceCompanies == "ITSO" || pheader.CUSTOMIZE_COMPANY == "GARLEMEX")
                                {
                                    DataRow[] tmpForGetCaptionV1 = importExcelHeader.Select("TDColumnName = '" + import_column.Replace("'", "''") + "'");
                                    if (tmpForGetCaptionV1 != null && tmpForGetCaptionV1.Length > 0) caption_row_index = importExcelHeader.Rows.IndexOf(tmpForGetCaptionV1[0]);
                                }
                                else
                                {
                                    DataRow[] tmpForGetCaptionV2 = importExcelHeader.Select("TDExternalColumnName = '" + import_column.Replace("'", "''") + "'");
                                    if (tmpForGetCaptionV2 != null && tmpForGetCaptionV2.Length > 0) caption_row_index = importExcelHeader.Rows.IndexOf(tmpForGetCaptionV2[0]);
                                }
                            }
                        }

                        #region VALIDATE EMPLOYEE
                        // An empty employee number is an error. Otherwise the value is kept in
                        // emp_name for the row heading and for the AD id check, and ValidateEmpNo
                        // returns a non-empty message when the number is rejected.
                        if (import_column == "EMP_NO")
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - employee number  cannot be empty.";
                            }
                            else
                            {
                                emp_name = importData.Rows[i][j].ToString().Trim();
                                string emp_no_message = ValidateEmpNo(emp_name);
                                if (!string.IsNullOrEmpty(emp_no_message))
                                {
                                    hasImportErrorFlag = true;
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - " + emp_no_message;
                                }
                            }
                        }

                        // Both comparisons fold case, so these two customize-company values skip
                        // the name checks in any casing.
                        if (pheader.CUSTOMIZE_COMPANY.ToLower() != "ultipro" && pheader.CUSTOMIZE_COMPANY.ToUpper() != "EVVOVIA")
                        {
                            if (import_column == "EMP_NAME")
                            {
                                // An empty EMP_NAME does not fail at once. The message is stored,
                                // overwriting any earlier one, and raised after the row only if
                                // the split name fields are empty as well.
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty && !skipImportValidation)
                                {
                                    nameFlag = true;
                                    nameErrorMessage = "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - employee name  cannot be empty.";
                                }
                                else
                                {
                                    nameFlag = false;
                                }

                                // The pattern check runs even on an empty value, and any message
                                // it returns is an immediate error, separate from the empty-name
                                // rule.
                                string empInfomationCheckMessage = ValidateName(name_reg_expr, name_reg_expr_desc, importData.Rows[i][j].ToString().Trim());
                                if (empInfomationCheckMessage != string.Empty)
                                {
                                    hasImportErrorFlag = true;
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - " + empInfomationCheckMessage;
                                }
                            }

                            // Once any of the three name parts is non-empty, fullNameFlag turns
                            // false and the remaining parts are skipped entirely, including their
                            // pattern check. For example, with columns in the order FIRSTNAME
                            // "Ann", MIDDLENAME "", SURNAME "Lee", only FIRSTNAME is checked.
                            if ((import_column == "FIRSTNAME" || import_column == "MIDDLENAME" || import_column == "SURNAME") && fullNameFlag)
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty && !skipImportValidation)
                                {
                                    fullNameErrorMessage = "\r\nLine " + (i + 1).ToString() + " - FIRSTNAME, MIDDLENAME, SURNAME Columns cannot be empty.";
                                }
                                else
                                {
                                    fullNameFlag = false;
                                }

                                string tmpValidateChineseVName = ValidateName(name_reg_expr, name_reg_expr_desc, importData.Rows[i][j].ToString().Trim());
                                if (tmpValidateChineseVName != string.Empty)
                                {
                                    hasImportErrorFlag = true;
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - " + tmpValidateChineseVName;
                                }
                            }
                        }

                        if (import_column == "COMPANY_CODE")
                        {
                            // New employees of two interface companies get a company code default,
                            // but only when CompanyToken also matches one of the two values below.
                            // Otherwise the cell stays empty and fails the emptiness check that
                            // follows.
                            if (isFreshImport && (pheader.InterfaceCompanies == "AMPL" || pheader.InterfaceCompanies == "DALTETRA") && importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                if (pheader.CompanyToken == "AMPL")
                                {
                                    importData.Rows[i][j] = "604SGD";
                                }
                                else  if (pheader.CompanyToken == "DALTETRA")
                                {
                                    importData.Rows[i][j] = "DALTETRA-C";
                                }
                                
                            }

                            // For this payroll logic an empty company code becomes the placeholder
                            // NONE, which then goes through the setup lookup like any other value.
                            if (pheader.PLogic.PLName.ToUpper().Trim() == "PEOPLESOFT IMPORT" && importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[i][j] = "NONE";
                            }

                            if (importData.Rows[i][j].ToString().Trim() == string.Empty && !skipImportValidation)
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Company code  cannot be empty.";
                            }
                            else
                            {
                                // The non-empty code is looked up in Companies_Countries together
                                // with the header's country and profile code. This relies on
                                // search_obj being the fresh object left by the previous reset.
                                if (importData.Rows[i][j].ToString().Trim() != string.Empty)
                                {
                                    search_obj.SearchType = "COMPANYCODE";
                                    search_obj.SearchParam = importData.Rows[i][j].ToString().Trim();
                                    search_obj_list.Add(search_obj);

                                    search_obj = new Search();
                                    search_obj.SearchType = "COUNTRY";
                                    search_obj.SearchParam = pheader.COUNTRY;
                                    search_obj_list.Add(search_obj);

                                    search_obj = new Search();
                                    search_obj.SearchType = "PROFILECODE";
                                    search_obj.SearchParam = pheader.PROFILE_CODE;
                                    search_obj_list.Add(search_obj);

                                    has_record = sql_dal.HasRecord(DbConn, search_obj_list, "Companies_Countries");
                                    if (!has_record)
                                    {
                                        hasImportErrorFlag = true;
                                        importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Company code not found in Company Setup.";
                                    }

                                    // Resetting both the list and the object keeps criteria from
                                    // this lookup out of the next one in the same row.
                                    search_obj_list = new List<Search>();
                                    search_obj = new Search();
                                }
                            }
                        }

                        if (import_column == "PAY_TYPE" && !skipImportValidation)
                        {
                            // New employees of one interface company get a pay type default before
                            // the emptiness check, so an empty cell no longer fails for them.
                            if (isFreshImport && pheader.InterfaceCompanies == "AMPL" && importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[i][j] = "D1"; //pay_type
                            }

                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - pay type cannot be empty.";
                            }
                        }

                        // An empty fund levy is replaced with NONE and never reported. The code
                        // validation below then checks NONE against the category that matches this
                        // column.
                        if (import_column == "FUND_LEVY" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[i][j] = "NONE";
                            }
                        }

                        if (import_column == "PAY_GROUP")
                        {
                            // The same fresh-import default pattern is used for the pay group.
                            if (isFreshImport && pheader.InterfaceCompanies == "AMPL" && importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[i][j] = "SHIFT"; //pay_group
                            }

                            if (importData.Rows[i][j].ToString().Trim() == string.Empty && !skipImportValidation)
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - pay group cannot be empty.";
                            }
                            else
                            {
                                if (importData.Rows[i][j].ToString().Trim() != string.Empty)
                                {
                                    search_obj.SearchType = "PAYGROUP";
                                    search_obj.SearchParam = importData.Rows[i][j].ToString().Trim();
                                    search_obj_list.Add(search_obj);
                                    search_obj = new Search();
                                    search_obj.SearchType = "[YEAR]";
                                    // The year criterion is the first four characters of the
                                    // header period. A period shorter than four characters makes
                                    // Substring throw, which ends the whole validation through the
                                    // catch below.
                                    search_obj.SearchParam = pheader.PERIOD.Substring(0, 4);
                                    search_obj_list.Add(search_obj);

                                    has_record = sql_dal.HasRecord(DbConn, search_obj_list, "PayGroupMaster");
                                    if (!has_record)
                                    {
                                        hasImportErrorFlag = true;
                                        importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Pay Group not found in pay group setup.";
                                    }

                                    search_obj_list = new List<Search>();
                                    search_obj = new Search();
                                }
                            }
                        }

                        // These three fields are only required to be non-empty; their format is
                        // not checked here.
                        if (import_column == "DOB" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Date of birth  cannot be empty.";
                            }
                        }

                        if (import_column == "HIRED_DATE" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Hired Date  cannot be empty.";
                            }
                        }

                        if (import_column == "SEX" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Gender  cannot be empty.";
                            }
                        }

                        // The national, race and religion codes fall back to NONE. Because the
                        // code validation below reads the cell after this change, NONE must exist
                        // in code setup for the matching category, or the row is reported as using
                        // a missing code.
                        if (import_column == "NATIONAL_CODE" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[i][j] = "NONE";
                            }
                        }

                        if (import_column == "RACE_CODE" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[i][j] = "NONE";
                            }
                        }

                        if (import_column == "RELIGION_CODE" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[i][j] = "NONE";
                            }
                        }

                        // An empty status is allowed, and a non-empty one may have at most two
                        // characters. For example, "AB" passes and "ABC" is reported.
                        if (import_column == "TERMINATION_STATUS" && !skipImportValidation)
                        {
                            if (importData.Rows[i][j].ToString().Trim() != string.Empty)
                            {
                                if (importData.Rows[i][j].ToString().Trim().Length > 2)
                                {
                                    hasImportErrorFlag = true;
                                    importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Employment Status code should not more than 2 characters.";
                                }
                            }
                        }

                        // The ID check applies only when Country is exactly "SINGAPORE". The value
                        // is upper-cased before validation and is echoed in brackets in the
                        // message.
                        if (import_column == "NEW_IC" && Country == "SINGAPORE" && !skipImportValidation)
                        {
                            string str_icNumber = importData.Rows[i][j].ToString().Trim().ToUpper();
                            string validateICWithMessage = string.Empty;
                            if (str_icNumber != string.Empty && skip_icno_num_validation != "1")
                            {
                                try
                                {
                                    // An exception from ValidateIC becomes the row's message, so
                                    // one malformed value is reported instead of aborting the
                                    // whole import.
                                    validateICWithMessage = ValidateIC(str_icNumber);
                                }
                                catch (Exception ex)
                                {
                                    validateICWithMessage = ex.Message;
                                }

                                if (validateICWithMessage != string.Empty)
                                {
                                    hasImportErrorFlag = true;
                                    importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - " + validateICWithMessage + " [" + str_icNumber + "]";
                                }
                            }

                            // The emptiness rule is separate from the format rule, so it still
                            // applies when the format check is switched off by setup. It is
                            // skipped for one customize company.
                            if (str_icNumber == string.Empty && pheader.CUSTOMIZE_COMPANY != "EVVOVIA")
                            {
                                hasImportErrorFlag = true;
                                importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - NRIC / FIN no cannot be empty";
                            }
                        }

                        if (import_column == "WIN_ID" && Country == "SINGAPORE" && !skipImportValidation)
                        {
                            string str_adID = importData.Rows[i][j].ToString().Trim().ToUpper();
                            string validateADID = string.Empty;

                            if (str_adID != string.Empty)
                            {
                                if (adid_duplicate_type == "1")
                                {
                                    // The AD id counts as a duplicate when its first matching
                                    // employee is a different employee number from this row's.
                                    // emp_name is set only once the EMP_NO column has been
                                    // processed, so if WIN_ID comes earlier in the column order,
                                    // the comparison is against an empty value.
                                    DataTable dt = empDAL.CheckAdId(str_adID, "", "", "1", dbConn);
                                    if (dt != null && dt.Rows.Count > 0)
                                    {
                                        string emp_no = dt.Rows[0]["EMP_NO"].ToString().Trim();
                                        if (emp_name.Trim() != emp_no)
                                        {
                                            hasImportErrorFlag = true;
                                            string adname = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                                            importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - " + validateADID + "Duplicate AD Id found in EmpNo:" + emp_no;
                                        }
                                    }
                                    dt = new DataTable();
                                }
                            }
                        }

                        // The bank id is optional, but a non-empty value must exist in BANKMASTER.
                        // This check runs even when the other emptiness checks are suppressed.
                        if (import_column == "BANK_ID")
                        {
                            if (importData.Rows[i][j].ToString().Trim() != string.Empty)
                            {
                                search_obj.SearchType = "BANK_ID";
                                search_obj.SearchParam = importData.Rows[i][j].ToString().Trim();
                                search_obj_list.Add(search_obj);

                                has_record = sql_dal.HasRecord(DbConn, search_obj_list, "BANKMASTER");
                                if (!has_record)
                                {
                                    hasImportErrorFlag = true;
                                    importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - Bank ID not found in Bank Setup.";
                                }

                                search_obj_list = new List<Search>();
                                search_obj = new Search();
                            }
                        }

                        // For this customize company the messages are appended without setting
                        // hasImportErrorFlag. They still reach the report and count for the
                        // removal tests that look at the message text, but they do not trigger the
                        // EMP NO heading below.
                        if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                        {
                            if (import_column == "HRS_WORK_PERYEAR")
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - number of work per week cannot be empty.";
                                }
                            }
                            if (import_column == "MARITAL_STATUS")
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - marital statuscannot be empty.";
                                }
                            }
                        }

                        // This customize company skipped the general name checks earlier, so its
                        // own required fields are enforced here, again appending messages without
                        // setting the error flag.
                        if (pheader.CUSTOMIZE_COMPANY == "EVVOVIA")
                        {
                            if (import_column == "FIRSTNAME")
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - first name cannot be empty.";
                                }
                            }
                            if (import_column == "SURNAME")
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - last name cannot be empty.";
                                }
                            }
                            if (import_column == "SEX_TITLE")
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - sex title cannot be empty.";
                                }
                            }
                            if (import_column == "CATEGORY_CODE")
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importErrorMessage += "\r\nLine: " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, import_column_caption) + "] - category code cannot be empty.";
                                }
                            }
                        }

                        if (pheader.InterfaceCompanies == "MOS")
                        {
                            string[] lstMOSCheckMandatoryFieldCodes = new[]
                            {
                                "BASE_WAGE",
                                "FCURR_CODE",
                                "IS_SEMI_MTH",
                                "DAY_WORK_PERWEEK",
                                "HRS_WORK_PERYEAR",
                                "SEX",
                                "MARITAL_STATUS",
                                "SEX_TITLE",
                                "RFUND_CODE1",
                                "DIVISION_CODE",
                                "DEPARTMENT_CODE",
                                "COST_CENTRE_CODE",
                                "CATEGORY_CODE",
                                "SECTION_CODE",
                                "OCCUPATION_CODE",
                                "JOB_GRADE_CODE",
                                "LEAVE_SCHEME",
                                "BENEFIT_SCHEME",
                                "PROBATION_PRD",
                                "CONFIRM_DUE_DATE",
                                "CONFIRM_ON_DATE",
                                "EMAIL_AC_NO",
                                "ADDR1",
                                "ADDR2",
                                "ADDR3",
                                "POSTAL_CODE",
                                "COUNTRY"
                            };

                            if (Array.Exists(lstMOSCheckMandatoryFieldCodes, element => element == import_column))
                            {
                                // The flag and the message are passed by reference so the helper
                                // can mark the row as failing and append its own message for any
                                // empty mandatory field in this list.
                                CheckIsMandatoryField(importData.Rows[i][j].ToString().Trim(), ref hasImportErrorFlag, ref importErrorMessage, i, caption_row_index, import_column);
                            }
                        }

                        if (pheader.InterfaceCompanies == "PELBENOR")
                        {
                            string[] lstPELBENORCheckMandatoryFieldCodes = new[]
                            {
                                "EDUCATION_CODE",
                                "SECTION_CODE",
                                "OCCUPATION_CODE",
                                "COST_CENTRE_CODE",
                                "DIVISION_CODE",
                                "JOB_GRADE_CODE",
                                "CATEGORY_CODE"
                            };

                            // For this interface company, empty values in these code columns
                            // become NONE instead of being reported, and then go through the code
                            // validation below.
                            if (Array.Exists(lstPELBENORCheckMandatoryFieldCodes, element => element == import_column))
                            {
                                if (importData.Rows[i][j].ToString().Trim() == string.Empty)
                                {
                                    importData.Rows[i][j] = "NONE";
                                }
                            }
                        }

                        #region VALIDATE CODES

                        obj_category = new CATEGORY_OBJ();
                        // SEX is excluded from code validation even though its emptiness is
                        // checked above.
                        if (import_column == "SEX")
                        {
                        }
                        else
                        {
                            // A column is code-validated only when some category lists its name as
                            // CODE_COMPLETE1 or CODE_COMPLETE2; a column with no such category is
                            // left alone.
                            obj_category = obj_list.Find(x => x.CODE_COMPLETE1 == import_column || x.CODE_COMPLETE2 == import_column);

                            if (obj_category != null)
                            {
                                obj_error = new ERROR_OBJ();
                                import_value = importData.Rows[i][j].ToString().Trim();

                                if (import_value != string.Empty)
                                {
                                    #region record current setup codes number
                                    // The match is exact and case-sensitive on both the category
                                    // and the value, so "abc" does not match a setup code "ABC".
                                    obj_code = obj_list_code.Find(x => x.CATEGORY == obj_category.CODE && x.CODE == import_value);

                                    CODE_OBJ codeNotFound = new CODE_OBJ();

                                    if (obj_code == null && import_value != string.Empty)
                                    {
                                        // For this interface company, unknown values in the listed
                                        // categories are silently replaced by NONE, and the
                                        // replacement is not looked up again.
                                        if (pheader.InterfaceCompanies == "MOS" && Array.Exists(new[] { "LSC", "BEN", "CLS", "CAT", "SEC" }, element => element == obj_category.CODE))
                                        {
                                            importData.Rows[i][j] = "NONE";
                                        }
                                        else if (pheader.InterfaceCompanies == "PELBENOR")
                                        {
                                            // When ValidateCode rejects the value, its message is
                                            // added without a line prefix or the error flag, and
                                            // continue moves to the next column without inserting
                                            // the code.
                                            string validcode = ValidateCode(import_value);
                                            if (!string.IsNullOrEmpty(validcode))
                                            {
                                                importErrorMessage += "\r\n" + validcode;
                                                continue;
                                            }
                                            // After the missing code is inserted, the whole code
                                            // list is reloaded, so later rows with the same value
                                            // find it and do not insert it again.
                                            AutoInsertCode(import_value, obj_category, pheader, DbConn);
                                            obj_list_code = (List<CODE_OBJ>)CollectionHelper.ConvertTo<CODE_OBJ>(code_dal.LoadAllCode(DbConn));
                                        }
                                        else
                                        {
                                            hasImportErrorFlag = true;
                                            // Here the message uses only the header position, with
                                            // no caption fallback.
                                            importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, null) + "] - " + import_column + " value in code setup not exists.";

                                            // Duplicates are suppressed by code and category
                                            // description. For example, three rows with the same
                                            // unknown value in one category add one entry.
                                            if (codeIncorrect.FindAll(x => x.CODE == import_value && x.DESC == obj_category.CODEDESC).Count == 0)
                                            {
                                                codeNotFound.CODE = import_value;
                                                codeNotFound.DESC = obj_category.CODEDESC;
                                                codeNotFound.CATEGORY = obj_category.CODE;
                                                codeIncorrect.Add(codeNotFound);
                                            }
                                        }

                                    }

                                    if (obj_code != null)
                                    {
                                        // A code that exists but is inactive is an error, and it
                                        // is collected for the separate activation summary. Only
                                        // CODE and DESC are filled, because the summary uses just
                                        // those.
                                        if (obj_code.ISACTIVE == false)
                                        {
                                            hasImportErrorFlag = true;
                                            importErrorMessage += "\r\nLine " + (i + 1).ToString() + " Column[" + GetColumnName(caption_row_index, null) + "] - " + import_column + " value in code setup not active.";

                                            if (codeDeactive.FindAll(x => x.CODE == import_value && x.DESC == obj_category.CODEDESC).Count == 0)
                                            {
                                                codeNotFound.CODE = import_value;
                                                codeNotFound.DESC = obj_category.CODEDESC;
                                                codeDeactive.Add(codeNotFound);
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }
                        #endregion
                        #endregion
                    }

                    // Both flags start true and are cleared only by a non-empty name column. An
                    // error is raised only when EMP_NAME and every one of FIRSTNAME, MIDDLENAME
                    // and SURNAME are empty or absent, so one populated name field is enough. The
                    // EMP_NAME message wins over the full-name message when both were set. The
                    // two customers that skip the name checks above skip this one too.
                    if (nameFlag && fullNameFlag && pheader.CUSTOMIZE_COMPANY != "EVVOVIA" && pheader.CUSTOMIZE_COMPANY.ToLower() != "ultipro")
                    {
                        hasImportErrorFlag = true;
                        importErrorMessage += nameErrorMessage != "" ? nameErrorMessage : fullNameErrorMessage;
                    }

                    // A row gets an EMP NO heading only when it has messages, a non-empty employee
                    // number and the error flag. A failing row without an employee number is still
                    // reported, but without a heading.
                    if (importErrorMessage != string.Empty && emp_name != string.Empty && hasImportErrorFlag)
                    {
                        invalid_line = invalid_line + "\r\n" + "EMP NO: " + emp_name;
                        if (pheader.CUSTOMIZE_COMPANY == "ZALSAZO")
                        {
                            // For this customize company, the heading is extended with the
                            // employee name stored in the database, when one exists for that
                            // number.
                            DataTable dtSefran = empDAL.GetEmployeeNameByEmpNo(emp_name, DbConn);
                            if (dtSefran.Rows.Count > 0)
                            {
                                DataRow drSefran = dtSefran.Rows[0];
                                invalid_line += " - " + drSefran["EMP_NAME"].ToString().Trim();
                            }
                        }
                        invalid_line += "\r\n---------------------";
                    }
                    // The three removal branches are exclusive, and the first one that matches
                    // decides the row. The header-name test is a case-sensitive substring match.
                    // The error-record branch also captures the employee number for saving.
                    if ((pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID") && (importErrorMessage != string.Empty || hasImportErrorFlag))
                        importDataInvalid.Add(importData.Rows[i]);
                    else if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID") && (importErrorMessage != string.Empty || hasImportErrorFlag))
                    {
                        importDataFile.Add(new SELVONEXCustomizeTempFile { ImportDate = JsonFileStorage<SELVONEXCustomizeTempFile>.FileCreated, Emp_No = emp_name, FileName = fileNames });
                        importDataInvalid.Add(importData.Rows[i]);
                    }
                    else if (excludeErrorEmp == "1" && (importErrorMessage != string.Empty || hasImportErrorFlag))
                    {
                        importDataInvalid.Add(importData.Rows[i]);
                    }
                    // This row's messages are put after an Employee Validation Line heading. When
                    // invalid rows are skipped, they are also added to the row's ValidationMessage
                    // column, which must exist in importData.
                    if (importErrorMessage != string.Empty)
                    {
                        importErrorMessage += "\r\n";
                        invalid_line = invalid_line + "\r\nEmployee Validation Line " + (i + 1).ToString();
                        if (pheader.SkipInvalidData)
                        {
                            DataRow dr = importData.Rows[i];
                            dr["ValidationMessage"] = dr["ValidationMessage"] + importErrorMessage;
                        }
                    }
                    invalid_line += importErrorMessage;
                    importErrorMessage = string.Empty;
                }
                // Rows are removed only after every row has been validated, and AcceptChanges
                // commits the removals. Line numbers in the report still refer to the original row
                // positions.
                if ((pheader.CUSTOMIZE_COMPANY == "ZALSAZO" || pheader.InterfaceCompanies == "PELBENOR") && pheader.PHName.Contains("NVALID"))
                {
                    foreach (var ivlddata in importDataInvalid) importData.Rows.Remove(ivlddata);
                    importData.AcceptChanges();
                }
                else if (pheader.InterfaceCompanies == "AMPL" && pheader.PHName.Contains("NVALID"))
                {
                    // The error employees and the import files are saved before the failing rows
                    // are dropped from the table.
                    SaveErrEmployeeAndImportFiles(importDataFile, pheader);
                    foreach (var ivlddata in importDataInvalid) importData.Rows.Remove(ivlddata);
                    importData.AcceptChanges();
                }
                else if (excludeErrorEmp == "1" && importDataInvalid.Count > 0)
                {
                    foreach (var ivlddata in importDataInvalid) importData.Rows.Remove(ivlddata);
                    importData.AcceptChanges();
                }

                if (codeIncorrect.Count > 0)
                {
                    // For one customize company, missing codes are inserted as active codes, with
                    // the description equal to the code, instead of being listed. Entries with a
                    // blank code or category are skipped.
                    if (pheader.CUSTOMIZE_COMPANY.Trim().ToUpper() == "ULTIPRO")
                    {
                        #region Auto Code
                        CodeDAL dal = new CodeDAL();
                        for (int i = 0; i < codeIncorrect.Count; i++)
                        {
                            if (codeIncorrect[i].CODE.Trim() != string.Empty && codeIncorrect[i].CATEGORY.Trim() != string.Empty)
                            {
                                BO.Code code_obj = new BO.Code();
                                code_obj.CODE = codeIncorrect[i].CODE.Trim();
                                code_obj.DESC = codeIncorrect[i].CODE.Trim();

                                code_obj.Category.Code = codeIncorrect[i].CATEGORY.Trim();

                                code_obj.CodeComplete1 = import_column;
                                code_obj.CodeComplete2 = import_column;
                                code_obj.IsActive = 1;
                                dal.Insert(code_obj, dbConn);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Keeps the first entry for each code and description pair before the
                        // missing-code list is written.
                        List<CODE_OBJ> invalidCode = codeIncorrect.GroupBy(t => new { t.CODE, t.DESC }).Select(g => g.First()).ToList<CODE_OBJ>();
                        invalid_line = invalid_line + "\r\nPlease add the following code(s) before Employee Master Data import.\r\n" + @".......................................................................";
                        for (int i = 0; i < codeIncorrect.Count; i++)
                        {
                            invalid_line += "\r\n" + invalidCode[i].CODE.PadRight(12, ' ') + " not found in code setup. Category " + invalidCode[i].DESC + ".";
                        }
                    }
                }

                if (codeDeactive.Count > 0)
                {
                    // Inactive codes are deduplicated the same way. Each code is padded to twelve
                    // characters so the list lines up; for example, "AB" gets ten trailing spaces,
                    // and longer codes are not cut.
                    List<CODE_OBJ> deactiveCode = codeDeactive.GroupBy(t => new { t.CODE, t.DESC }).Select(g => g.First()).ToList<CODE_OBJ>();
                    invalid_line = invalid_line + "\r\n\r\nPlease activate the following code(s) before Employee Master Data import.\r\n" + @"........................................................................" + "\r\n";
                    for (int i = 0; i < deactiveCode.Count; i++)
                    {
                        invalid_line += "\r\n" + deactiveCode[i].CODE.PadRight(12, ' ') + " is not active in code setup. Category " + deactiveCode[i].DESC + ".";
                    }
                }

                obj_list = null;
                obj_list_code = null;
                search_obj_list = null;
                codeIncorrect = null;
                codeDeactive = null;

                // A non-empty report gets a final line break, while an empty report stays empty so
                // callers can treat it as "no problems".
                if (invalid_line != string.Empty)
                    invalid_line += "\r\n";

                // Skipping validation only discards the text. Defaults, removed rows,
                // ValidationMessage values and auto-inserted codes from above have already been
                // applied.
                if (pheader.SkipValidation)
                {
                    invalid_line = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Any failure in a setup read, lookup or insert reaches the caller, and edits
                // already made to importData are not rolled back.
                throw ex;
            }
            return invalid_line;
        }

        #endregion
    }
}
