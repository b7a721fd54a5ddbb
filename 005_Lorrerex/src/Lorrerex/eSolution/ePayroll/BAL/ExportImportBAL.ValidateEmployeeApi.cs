/*
 * Validates imported employee rows and employee progression rows, in place, before they are saved.
 * Each method loads every category and code once, then walks the rows of importData that are not
 * already marked Fail, and checks each cell by its column name. The checks are empty-value tests,
 * database lookups through SQLDAL.HasRecord, and code lookups against the loaded lists. Messages
 * build up in str_err, and a failing row gets "Fail" in IMPORT_STATUS and the joined messages in
 * IMPORT_MESSAGE. The table must already have those two columns, since every row's IMPORT_STATUS
 * is read before it is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using DataAccess;
using Newtonsoft.Json;
using EpayrollServiceLibrary;
using EpayrollServiceLibrary.BAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {

        /// <summary>
        /// Checks new-employee import rows, one row at a time and one column at a time, and marks
        /// failing rows in the same table the caller passed by ref. Country only switches the
        /// Singapore IC and AD id checks. apiClientId only switches the employee-exists check. The
        /// header's InterfaceCompanies and CUSTOMIZE_COMPANY values turn groups of checks off.
        /// </summary>
        protected void ValidateImportEmployeeApiNew(PHeader pheader, ref DataTable importData, DataTable importExcelHeader, string Country, DbConnect DbConn, string apiClientId)
        {
            string log = string.Empty;
            List<CATEGORY_OBJ> list_category = new List<CATEGORY_OBJ>();
            List<CODE_OBJ> list_Code = new List<CODE_OBJ>();
            CATEGORY_OBJ category_obj = new CATEGORY_OBJ();
            CODE_OBJ code_obj = new CODE_OBJ();
            ERROR_OBJ error_obj = new ERROR_OBJ();
            string str_err = string.Empty;
            string import_column = string.Empty;
            string str_column = string.Empty;
            string import_value = string.Empty;

            string emp_no = string.Empty;
            Search search = new Search();
            List<Search> list_search = new List<Search>();
            bool temp;
            int column_count = 0;

            try
            {
                CategoryDAL category_dal = new CategoryDAL();
                CodeDAL code_dal = new CodeDAL();
                SQLDAL SQLdal = new SQLDAL();
                ESETUP0DAL eSetup_dal = new ESETUP0DAL();
                EmployeeDAL empDAL = new EmployeeDAL();

                // Both setup values are read once per call and compared only against "1". Any
                // other value, or no value, leaves NRIC checking on and AD id duplicate checking
                // off.
                string skip_icNRIC_checking = eSetup_dal.GetValueByParameterAndCategory("ePayroll", "skip_nric_alphabet", DbConn);
                string adid_duplication_control = eSetup_dal.GetValueByParameterAndCategory("ePayroll", "ad_id_duplicate_type", DbConn);

                // All categories and codes are loaded once up front, so each cell's code check is
                // an in-memory Find rather than a query per cell.
                list_category = (List<CATEGORY_OBJ>)CollectionHelper.ConvertTo<CATEGORY_OBJ>(category_dal.LoadAllCategory(DbConn));
                list_Code = (List<CODE_OBJ>)CollectionHelper.ConvertTo<CODE_OBJ>(code_dal.LoadAllCode(DbConn));
                // These two lists start empty and are only read below. A code that matches an
                // entry in them by value and category description is not reported.
                List<CODE_OBJ> toshow_code = new List<CODE_OBJ>();
                List<CODE_OBJ> toshow_code_notActive = new List<CODE_OBJ>();

                // str_err is not reset at the start of each row. It is cleared when a row with
                // errors is marked failed, so no row's errors carry into the next row.
                for (int j = 0; j < importData.Rows.Count; j++)
                {
                    // Rows that an earlier step already failed are left alone, so their existing
                    // IMPORT_MESSAGE is kept and not overwritten.
                    if (importData.Rows[j]["IMPORT_STATUS"].ToString() == "Fail")
                    {
                        continue;
                    }

                    // emp_no stays empty if the row has no usable EMP_NO. The row is still marked
                    // when it has errors.
                    emp_no = string.Empty;
                    list_search = new List<Search>();
                    search = new Search();

                    // Set by any check that finds an error in this row. It is reset for each row,
                    // unlike str_err.
                    bool errorchecking = false;

                    // issin and email both start true and are turned off when some name is
                    // supplied. The row only fails the name rule if both are still true after all
                    // columns are seen.
                    bool issin = true;
                    string sinmsg = string.Empty;

                    bool email = true;
                    string emailmsg = string.Empty;

                    for (int i = 0; i < importData.Columns.Count; i++)
                    {
                        bool noCheck = false;

                        // For Oracle interface companies, noCheck turns off the empty-value tests
                        // and the NEW_IC, WIN_ID, TERMINATION_STATUS and default-to-NONE steps.
                        // EMP_NO, PHOTOGRAPH, OLD_EMP_NO and the code checks still run, and
                        // non-empty company codes and pay groups are still looked up.
                        if (pheader.InterfaceCompanies == "Oracle")
                        {
                            noCheck = true;
                        }


                        column_count = i;
                        // Matching uses the trimmed, upper-cased ColumnName, so a column named "
                        // emp_no" is handled as EMP_NO.
                        import_column = importData.Columns[i].ColumnName.ToString().Trim().ToUpper();
                        str_column = importData.Columns[i].Caption.ToString().Trim().ToUpper();

                        if (import_column == "EMP_NO")
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                errorchecking = true;
                                str_err = str_err + "Employee number  cannot be empty.\r\n";
                            }
                            else
                            {
                                emp_no = importData.Rows[j][i].ToString().Trim();
                                // ValidateEmpNo returns an empty string for a good number and the
                                // error text otherwise. That text is appended as is.
                                string isValid = ValidateEmpNo(emp_no);
                                if (!string.IsNullOrEmpty(isValid))
                                {
                                    errorchecking = true;
                                    str_err = str_err + isValid + "\r\n";
                                }

                                // For this client, an employee number already in EMPLOYEE fails
                                // the row, so only new numbers get through.
                                if (apiClientId == "TELRIREX")
                                {
                                    search.SearchParam = emp_no;
                                    search.SearchType = "EMP_NO";
                                    list_search.Add(search);
                                    temp = SQLdal.HasRecord(DbConn, list_search, "EMPLOYEE");
                                    if (temp == true)
                                    {
                                        errorchecking = true;
                                        str_err = str_err +
                                                "Emp No [" + emp_no + "] found in Employee Table.\r\n";
                                    }

                                    // The criteria list and Search object are replaced after every
                                    // lookup, so criteria from one lookup are never sent with the
                                    // next.
                                    list_search = new List<Search>();
                                    search = new Search();
                                }
                            }
                        }


                        // The comparison is lower-cased, so "ULTIPRO" and "UltiPro" both skip the
                        // name checks.
                        if (pheader.CUSTOMIZE_COMPANY.ToLower() != "ultipro")
                        {
                            if (import_column == "EMP_NAME")
                            {
                                // A blank EMP_NAME keeps email true and records its message. A
                                // non-empty value, or any value under noCheck, clears the flag.
                                if (importData.Rows[j][i].ToString().Trim() == string.Empty && noCheck == false)
                                {
                                    email = true;
                                    emailmsg = "Employee name  cannot be empty.\r\n";
                                }
                                else
                                {
                                    email = false;
                                }
                            }

                            // Once one name part is non-empty, issin goes false and later parts
                            // are not looked at. For example, FIRSTNAME "" and MIDDLENAME "" with
                            // SURNAME "Tan" passes.
                            if ((import_column == "FIRSTNAME" || import_column == "MIDDLENAME" || import_column == "SURNAME") && issin)
                            {
                                if (importData.Rows[j][i].ToString().Trim() == string.Empty && noCheck == false)
                                {
                                    sinmsg = "FIRSTNAME, MIDDLENAME, SURNAME Columns cannot be empty.\r\n";
                                }
                                else
                                {
                                    issin = false;
                                }
                            }
                        }

                        if (import_column == "COMPANY_CODE")
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty && noCheck == false)
                            {
                                errorchecking = true;
                                str_err = str_err + "Company code  cannot be empty.\r\n";

                            }
                            else
                            {
                                // Under noCheck, an empty company code reaches this branch, and
                                // this test keeps it from being looked up.
                                if (importData.Rows[j][i].ToString().Trim() != string.Empty)
                                {
                                    search.SearchType = "COMPANYCODE";
                                    search.SearchParam = importData.Rows[j][i].ToString().Trim();
                                    list_search.Add(search);
                                    search = new Search();
                                    search.SearchType = "COUNTRY";
                                    search.SearchParam = pheader.COUNTRY;
                                    list_search.Add(search);

                                    search = new Search();
                                    search.SearchType = "PROFILECODE";
                                    search.SearchParam = pheader.PROFILE_CODE;
                                    list_search.Add(search);

                                    // The company must exist for the header's country and profile
                                    // code together, since all three criteria go into one
                                    // HasRecord call.
                                    temp = SQLdal.HasRecord(DbConn, list_search, "Companies_Countries");
                                    if (!temp)
                                    {
                                        errorchecking = true;
                                        str_err = str_err + importData.Rows[j][i].ToString().Trim() + " - Company code not found in Company Setup.\r\n";
                                    }
                                    list_search = new List<Search>();
                                    search = new Search();
                                }
                            }
                        }


                        if (import_column == "PAY_TYPE" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                errorchecking = true;
                                str_err = str_err + "Pay type cannot be empty.\r\n";

                            }
                        }

                        if (import_column == "FUND_LEVY" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                errorchecking = true;
                                str_err = str_err + "Fund levy cannot be empty.\r\n";

                            }
                        }

                        if (import_column == "PAY_GROUP")
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty && noCheck == false)
                            {
                                errorchecking = true;
                                str_err = str_err + "Pay group cannot be empty.\r\n";

                            }
                            else
                            {
                                if (importData.Rows[j][i].ToString().Trim() != string.Empty)
                                {
                                    // The pay group and the year are added as two separate
                                    // criteria.
                                    search.SearchType = "PAYGROUP";
                                    search.SearchParam = importData.Rows[j][i].ToString().Trim();
                                    list_search.Add(search);
                                    search = new Search();
                                    search.SearchType = "[YEAR]";
                                    // The year is the first four characters of the header period;
                                    // a PERIOD of "202403" gives "2024". A period shorter than
                                    // four characters makes Substring throw, which ends the whole
                                    // validation through the catch below.
                                    search.SearchParam = pheader.PERIOD.Substring(0, 4);
                                    list_search.Add(search);
                                    temp = SQLdal.HasRecord(DbConn, list_search, "PayGroupMaster");
                                    if (!temp)
                                    {
                                        errorchecking = true;
                                        str_err = str_err + importData.Rows[j][i].ToString().Trim() + " - Pay Group not found in pay group setup.\r\n";
                                    }
                                    list_search = new List<Search>();
                                    search = new Search();
                                }
                            }
                        }

                        if (import_column == "DOB" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                errorchecking = true;
                                str_err = str_err + "Date of birth  cannot be empty.\r\n";

                            }
                        }


                        if (import_column == "HIRED_DATE" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                errorchecking = true;
                                str_err = str_err + "Hired Date  cannot be empty.\r\n";

                            }
                        }

                        if (import_column == "SEX" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                errorchecking = true;
                                str_err = str_err + "Gender  cannot be empty.\r\n";

                            }
                        }

                        // The blank is replaced in the table itself, before the code check further
                        // down runs for this same cell. If the column maps to a category, "NONE"
                        // must then exist as a code in it or the row fails.
                        if (import_column == "NATIONAL_CODE" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[j][i] = "NONE";
                            }
                        }

                        if (import_column == "RACE_CODE" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[j][i] = "NONE";
                            }
                        }

                        if (import_column == "RELIGION_CODE" && (!noCheck))
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                importData.Rows[j][i] = "NONE";
                            }
                        }

                        if (import_column == "TERMINATION_STATUS" && (!noCheck))
                        {

                            if (importData.Rows[j][i].ToString().Trim() != string.Empty)
                            {
                                // Only length is checked here. "T1" passes and "ABC" fails, and
                                // the value is also code-checked below if its column maps to a
                                // category.
                                if (importData.Rows[j][i].ToString().Trim().Length > 2)
                                {
                                    errorchecking = true;
                                    str_err = str_err + "Employment Status code should not more than 2 characters.\r\n";
                                }
                            }
                        }



                        if (import_column == "NEW_IC" && Country == "SINGAPORE" && (!noCheck))
                        {
                            string import = importData.Rows[j][i].ToString().Trim().ToUpper();
                            string msg = string.Empty;
                            if (import != string.Empty)
                            {
                                // A setup value of "1" turns NRIC format checking off. A non-empty
                                // value is otherwise passed to ValidateIC, whose message is
                                // followed by the value in brackets.
                                if (skip_icNRIC_checking != "1" )
                                {
                                    msg = ValidateIC(import);
                                    if (msg != string.Empty)
                                    {
                                        errorchecking = true;
                                        str_err = str_err + msg + " [" + import + "]\r\n";
                                    }
                                }                              
                            }
                        }


                        if (import_column == "WIN_ID" && Country == "SINGAPORE" && (!noCheck))
                        {
                            string import = importData.Rows[j][i].ToString().Trim().ToUpper();
                            string msg = string.Empty;
                            if (import != string.Empty)
                            {

                                if (adid_duplication_control == "1")
                                {
                                    // Only the first matching employee is compared. A match on the
                                    // row's own employee number is allowed. emp_no is filled only
                                    // when the EMP_NO column comes earlier in column order, so if
                                    // it comes later any match is reported as a duplicate.
                                    DataTable emp = empDAL.CheckAdId(import, "", "", "1", DbConn);
                                    if (emp != null && emp.Rows.Count > 0)
                                    {
                                        string _emp = emp.Rows[0]["EMP_NO"].ToString().Trim();
                                        if (emp_no.Trim() != _emp)
                                        {
                                            errorchecking = true;
                                            string empname = emp.Rows[0]["EMP_NAME"].ToString().Trim();
                                            str_err = str_err + msg + "Duplicate AD Id found in EmpNo:" + _emp + "\r\n";
                                        }
                                    }
                                    emp = new DataTable();
                                }
                            }
                            
                        }

                        // Photograph cells must hold byte arrays. The cast throws for any other
                        // non-null type, and that ends the whole validation.
                        if (import_column == "PHOTOGRAPH" && importData.Rows[j][i] != DBNull.Value)
                        {
                            byte[] _import = (byte[])importData.Rows[j][i];
                            // Bytes are converted to megabytes. 1,048,576 bytes gives exactly 1.0
                            // and passes, while 1,572,864 bytes gives 1.5 and fails.
                            float MB = (float)_import.Length / 1024 / 1024;
                            if (MB > 1)
                            {
                                errorchecking = true;
                                str_err = str_err + "Photograph cannot be larger than size 1MB.\r\n";
                            }
                        }

                        if (import_column == "OLD_EMP_NO" && importData.Rows[j][i] != DBNull.Value)
                        {
                            // The comparison needs an employee number already read from an earlier
                            // EMP_NO column. If emp_no is empty, nothing is compared.
                            if (!string.IsNullOrEmpty(emp_no) && emp_no == importData.Rows[j][i].ToString().Trim())
                            {
                                errorchecking = true;
                                str_err = str_err + "Old employee number cannot be same as the new employee number";
                            }
                        }

                        category_obj = new CATEGORY_OBJ();
                        // SEX has already had its empty check, and continue moves to the next
                        // column so it never gets a code lookup.
                        if (import_column == "SEX")
                        {
                            continue;
                        }
                        // A column takes part in code checking only if a category lists its name
                        // in CODE_COMPLETE1 or CODE_COMPLETE2. Columns with no such category skip
                        // the block below.
                        category_obj = list_category.Find(delegate (CATEGORY_OBJ x) { return (x.CODE_COMPLETE1 == import_column || x.CODE_COMPLETE2 == import_column); });


                        if (category_obj != null)
                        {
                            error_obj = new ERROR_OBJ();
                            import_value = importData.Rows[j][i].ToString().Trim();
                            if (import_value != string.Empty)
                            {
                                // The code must belong to this category and match exactly. String
                                // == is case-sensitive, so "m" does not match a code "M".
                                code_obj = list_Code.Find(delegate (CODE_OBJ x) { return (x.CATEGORY == category_obj.CODE && x.CODE == import_value); });
                                CODE_OBJ code_obj_notActive = new CODE_OBJ();
                                if (code_obj == null && import_value != string.Empty)
                                {
                                    // An unknown code is reported unless toshow_code already holds
                                    // the same code with this category's description.
                                    if (toshow_code.FindAll(delegate (CODE_OBJ x) { return (x.CODE == import_value && x.DESC == category_obj.CODEDESC); }).Count == 0)
                                    {
                                        errorchecking = true;
                                        str_err = str_err + "Code not found found.[" + import_value + "] - Category " + category_obj.CODEDESC + ".\r\n";
                                    }

                                }

                                if (code_obj != null)
                                {
                                    // A code that exists but is inactive is reported, with the
                                    // same toshow-list exception as above.
                                    if (code_obj.ISACTIVE == false)
                                    {
                                        if (toshow_code_notActive.FindAll(delegate (CODE_OBJ x) { return (x.CODE == import_value && x.DESC == category_obj.CODEDESC); }).Count == 0)
                                        {
                                            errorchecking = true;
                                            str_err = str_err + "Code is not active in code setup.[" + import_value + "] - Category " + category_obj.CODEDESC + ".\r\n";
                                        }
                                    }
                                }

                            }
                        }

                    }
                    // The row fails when neither EMP_NAME nor any name part was supplied, and the
                    // EMP_NAME message takes priority. Under ultipro both flags stay true, but
                    // both messages are empty, so the row is still marked only if another check
                    // added text.
                    if (email && issin)
                    {
                        errorchecking = true;
                        str_err = str_err + (emailmsg == "" ? sinmsg : emailmsg);
                    }

                    // A row is marked whenever it has errors, with or without an employee number.
                    if (str_err != string.Empty && errorchecking)
                    {
                        // Only marked rows are written. Passing rows keep whatever IMPORT_STATUS
                        // and IMPORT_MESSAGE they came in with.
                        importData.Rows[j]["IMPORT_STATUS"] = "Fail";
                        importData.Rows[j]["IMPORT_MESSAGE"] = str_err;
                        str_err = "";
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Checks employee progression import rows against the employee, company, pay group and
        /// code setups, and marks failing rows in the table passed by ref. Unlike the employee
        /// import, any message in str_err marks the row; there is no separate error flag. After the
        /// rows, it adds a PERCENTAMT column when the table has none.
        /// </summary>
        protected void ValidateEmpProsApiNew(PHeader pheader, ref DataTable importData, DataTable importExcelHeader, DbConnect DbConn, string apiClientId)
        {
            string log = string.Empty;
            List<CATEGORY_OBJ> list_category = new List<CATEGORY_OBJ>();
            List<CODE_OBJ> list_Code = new List<CODE_OBJ>();
            CATEGORY_OBJ category_obj = new CATEGORY_OBJ();
            CODE_OBJ code_obj = new CODE_OBJ();
            ERROR_OBJ error_obj = new ERROR_OBJ();
            string str_err = string.Empty;
            string import_column = string.Empty;
            string str_column = string.Empty;
            string import_value = string.Empty;
            string emp_no = string.Empty;
            string PROG_CODE = string.Empty;
            string progression_date = string.Empty;
            string pay_effective_date = string.Empty;
            HashSet<string> emp_no_set = new HashSet<string>();


            // These flags are declared outside the row loop and are set whenever a column is seen,
            // whatever its value. They record whether the column exists, and once true they stay
            // true for later rows.
            bool proemp_check = false;
            bool Prog_code_check = false;
            bool ProgDate_check = false;
            bool PayEfftDate_check = false;

            bool EmployeeStatus_check = false;
            bool SchemeStatus_check = false;


            Search search = new Search();
            List<Search> list_search = new List<Search>();
            bool temp;
            int column_count = 0;
            try
            {
                CategoryDAL category_dal = new CategoryDAL();
                CodeDAL code_dal = new CodeDAL();
                SQLDAL SQLdal = new SQLDAL();
                ImportModuleDAL import_DAL = new ImportModuleDAL();

                list_category = (List<CATEGORY_OBJ>)CollectionHelper.ConvertTo<CATEGORY_OBJ>(category_dal.LoadAllCategory(DbConn));
                list_Code = (List<CODE_OBJ>)CollectionHelper.ConvertTo<CODE_OBJ>(code_dal.LoadAllCode(DbConn));
                List<CODE_OBJ> toshow_code = new List<CODE_OBJ>();
                List<CODE_OBJ> toshow_code_notActive = new List<CODE_OBJ>();

                for (int j = 0; j < importData.Rows.Count; j++)
                {
                    if (importData.Rows[j]["IMPORT_STATUS"].ToString() == "Fail")
                    {
                        continue;
                    }

                    // "Null" marks a row whose employee was not resolved. emp_no never ends up
                    // empty here, so the final marking test depends only on str_err.
                    emp_no = "Null";
                    PROG_CODE = string.Empty;
                    list_search = new List<Search>();
                    search = new Search();

                    for (int i = 0; i < importData.Columns.Count; i++)
                    {
                        column_count = i;
                        import_column = importData.Columns[i].ColumnName.ToString().Trim().ToUpper();
                        str_column = importData.Columns[i].Caption.ToString().Trim().ToUpper();

                        // The presence flag is set before the value is checked, so an empty EMP_NO
                        // still counts as the column being there.
                        if (import_column == "EMP_NO")
                        {
                            proemp_check = true;
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                str_err = str_err + "Employee number  cannot be empty.\r\n";
                            }
                            else
                            {
                                // For Oracle, continue leaves this column at once, with no
                                // employee lookup and no code check. emp_no stays "Null", so the
                                // FJOIN/FSTART check after the loop is skipped for that row.
                                if (pheader.InterfaceCompanies == "Oracle")
                                {
                                    continue;
                                }
                                else
                                {
                                    emp_no = importData.Rows[j][i].ToString().Trim();
                                    search.SearchParam = emp_no;
                                    search.SearchType = "EMP_NO";
                                    list_search.Add(search);
                                    temp = SQLdal.HasRecord(DbConn, list_search, "EMPLOYEE");
                                    if (temp == false)
                                    {
                                        // Every row for a missing employee reports it and is marked.
                                        str_err = str_err + "Emp No [" + emp_no + "] not found in Employee Table.\r\n";
                                    }

                                    list_search = new List<Search>();
                                    search = new Search();
                                }

                            }

                        }

                        // Here the column is matched as COMPANYCODE, without an underscore, unlike
                        // the employee import.
                        if (import_column == "COMPANYCODE")
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                str_err = str_err + "Company code  cannot be empty.\r\n";

                            }
                            else
                            {
                                // Company code, country and profile code are added as three
                                // separate criteria.
                                search.SearchType = "COMPANYCODE";
                                // The raw cell value, not trimmed, is used as the criterion and in
                                // the message.
                                search.SearchParam = importData.Rows[j][i].ToString();
                                list_search.Add(search);
                                search = new Search();
                                search.SearchType = "COUNTRY";
                                search.SearchParam = pheader.COUNTRY;
                                list_search.Add(search);

                                search = new Search();
                                search.SearchType = "PROFILECODE";
                                search.SearchParam = pheader.PROFILE_CODE;
                                list_search.Add(search);
                                temp = SQLdal.HasRecord(DbConn, list_search, "Companies_Countries");
                                if (!temp)
                                {
                                    str_err = str_err + importData.Rows[j][i].ToString() + " - Company code not found in Company Setup.\r\n";
                                }
                                list_search = new List<Search>();
                                search = new Search();
                            }
                        }

                        if (import_column == "PAY_GROUP")
                        {
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                            {
                                str_err = str_err + "Pay group cannot be empty.";

                            }
                            else
                            {
                                search.SearchType = "PAYGROUP";
                                search.SearchParam = importData.Rows[j][i].ToString() ;
                                list_search.Add(search);
                                search = new Search();
                                search.SearchType = "[YEAR]";
                                // As in the employee import, the year is the first four characters
                                // of PERIOD, so "202403" is looked up as "2024".
                                search.SearchParam = pheader.PERIOD.Substring(0, 4);
                                list_search.Add(search);
                                temp = SQLdal.HasRecord(DbConn, list_search, "PayGroupMaster");
                                if (!temp)
                                {
                                    str_err = str_err + importData.Rows[j][i].ToString() + "- Pay Group not found in pay group setup.\r\n";
                                }
                                list_search = new List<Search>();
                                search = new Search();
                            }
                        }


                        // The progression code is kept for the FJOIN/FSTART check after the column
                        // loop, even when it is empty.
                        if (import_column == "CODE")
                        {
                            Prog_code_check = true;
                            PROG_CODE = importData.Rows[j][i].ToString().Trim();
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty )
                            {
                                str_err = str_err + "Progression Code cannot be empty.\r\n";
                                
                            }
                        }

                        if (import_column == "PROGRESSION_DATE")
                        {
                            ProgDate_check = true;
                            progression_date = importData.Rows[j][i].ToString().Trim();
                            // A non-empty value that is not a date fails just this row.
                            // Dates before 1900-01-01 are treated as empty.
                            DateTime progDate;
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty || !DateTime.TryParse(importData.Rows[j][i].ToString().Trim(), out progDate) || progDate < Convert.ToDateTime("1900-01-01"))
                            {
                                str_err = str_err + "Progression Date cannot be empty.\r\n";
                                
                            }
                        }

                        // This uses the same rule as the progression date. An empty value, text
                        // that is not a date, or a date before 1900-01-01 all get the "cannot be
                        // empty" message.
                        if (import_column == "PAY_EFFECTIVE_DATE")
                        {
                            PayEfftDate_check = true;
                            pay_effective_date = importData.Rows[j][i].ToString().Trim();
                            DateTime effDate;
                            if (importData.Rows[j][i].ToString().Trim() == string.Empty || !DateTime.TryParse(importData.Rows[j][i].ToString().Trim(), out effDate) || effDate < Convert.ToDateTime("1900-01-01"))
                            {
                                str_err = str_err + "Pay Effective Date cannot be empty.\r\n";
                                
                            }
                        }

                        // The match is exact and case-sensitive, and it gates both the column
                        // checks here and the required-column check after the loop.
                        if (pheader.CUSTOMIZE_COMPANY == "LORREVEX")
                        {
                            if (import_column == "EMPLOYMENT_TYPE")
                            {
                                EmployeeStatus_check = true;
                                if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                                {
                                    str_err = str_err + "Employment Type cannot be empty.\r\n";
                                    
                                }
                            }

                            if (import_column == "SCHEME")
                            {
                                SchemeStatus_check = true;
                                if (importData.Rows[j][i].ToString().Trim() == string.Empty)
                                {
                                    str_err = str_err + "Scheme cannot be empty.\r\n";
                                    
                                }
                            }   
                        }
                            

                        category_obj = new CATEGORY_OBJ();
                        category_obj = list_category.Find(delegate (CATEGORY_OBJ x) { return (x.CODE_COMPLETE1 == import_column || x.CODE_COMPLETE2 == import_column); });
                        // JOBGRADE columns are checked against the category registered as
                        // JOB_GRADE, and not by their own name.
                        if (import_column == "JOBGRADE")
                        {
                            category_obj = list_category.Find(delegate (CATEGORY_OBJ x) { return (x.CODE_COMPLETE1 == "JOB_GRADE" || x.CODE_COMPLETE2 == "JOB_GRADE"); });
                        }

                        // The progression code column is checked against the category whose
                        // CODE_COMPLETE1 is PROGRESSION or whose CODE_COMPLETE2 is
                        // PROGRESSION_CODE.
                        if (import_column == "CODE")
                            category_obj = list_category.Find(delegate (CATEGORY_OBJ x) { return (x.CODE_COMPLETE1 == "PROGRESSION" || x.CODE_COMPLETE2 == "PROGRESSION_CODE"); });


                        if (category_obj != null)
                        {
                            error_obj = new ERROR_OBJ();
                            import_value = importData.Rows[j][i].ToString().Trim();
                            if (import_value != string.Empty)
                            {
                                // The code lookup works as in the employee import: an exact match
                                // within the category, unknown and inactive codes reported, and
                                // toshow-list matches excused.
                                code_obj = list_Code.Find(delegate (CODE_OBJ x) { return (x.CATEGORY == category_obj.CODE && x.CODE == import_value); });
                                CODE_OBJ code_obj_notActive = new CODE_OBJ();
                                if (code_obj == null && import_value != string.Empty)
                                {
                                    if (toshow_code.FindAll(delegate (CODE_OBJ x) { return (x.CODE == import_value && x.DESC == category_obj.CODEDESC); }).Count == 0)
                                    {
                                        str_err = str_err + "Code not found found.[" + import_value + "] - Category " + category_obj.CODEDESC + ".\r\n";
                                    }

                                }

                                if (code_obj != null)
                                {
                                    if (code_obj.ISACTIVE == false)
                                    {
                                        if (toshow_code_notActive.FindAll(delegate (CODE_OBJ x) { return (x.CODE == import_value && x.DESC == category_obj.CODEDESC); }).Count == 0)
                                        {
                                            str_err = str_err + "Code is not active in code setup.[" + import_value + "] - Category " + category_obj.CODEDESC + ".\r\n";
                                        }
                                    }
                                }

                            }
                        }

                    }

                    // An employee may have only one kind of start record. If the employee already
                    // has FSTART or FJOIN, a new row with the other of the two codes is refused.
                    if (emp_no != "Null" && (PROG_CODE.ToUpper() == "FJOIN" || PROG_CODE.ToUpper() == "FSTART"))
                    {
                        EMPPROS_KEY key4_CheckForFstart = new EMPPROS_KEY();
                        key4_CheckForFstart.EMP_NO = emp_no;
                        DataTable empPros_FJoin = import_DAL.LOAD_ALL_EMP_PROS_CODE_BY_EMPNO(key4_CheckForFstart, DbConn, pheader.CUSTOMIZE_COMPANY);
                        // The DataTable filter picks the employee's existing rows whose CODE is
                        // exactly FJOIN or FSTART.
                        DataRow[] row = empPros_FJoin.Select("CODE = 'FJOIN' OR CODE = 'FSTART'");
                        if (row != null && row.Count() > 0)
                        {
                            // For example, an employee with an FSTART row may get another FSTART,
                            // but importing FJOIN fails. A row with both codes already present
                            // lets either through.
                            if (!row.Any(row1 => row1["CODE"].ToString().Trim().ToUpper() == PROG_CODE.ToUpper()))
                            {
                                str_err = str_err + "The Progression Code " + PROG_CODE + " cannot be inserted as there is already have FSTART or FJOIN";
                            }
                        }
                    }

                    // If a required column is missing from the table, its message is added to
                    // every processed row, so every row fails.
                    if (!(proemp_check == true && Prog_code_check == true && ProgDate_check == true && PayEfftDate_check == true))
                    {
                        if (proemp_check == false)
                            str_err = str_err + "Employee column [EMP_NO] is required.\r\n";
                        if (Prog_code_check == false)
                            str_err = str_err + "\r\nProgression code column [CODE] is required.\r\n";
                        if (ProgDate_check == false)
                            str_err = str_err + "\r\nProgression date column [PROGRESSION_DATE] is required.\r\n";
                        if (PayEfftDate_check == false)
                            str_err = str_err + "\r\nEffective date column [PAY_EFFECTIVE_DATE] is required.\r\n";

                    }


                    

                    // LORREVEX imports also require EMPLOYMENT_TYPE and SCHEME columns, and a
                    // missing one fails every processed row.
                    if (pheader.CUSTOMIZE_COMPANY == "LORREVEX")
                    {
                        if (!(EmployeeStatus_check == true && SchemeStatus_check == true))
                        {
                            if (EmployeeStatus_check == false)
                                str_err = str_err + "\r\nEmployment Type [EMPLOYMENT_TYPE] is required.\r\n";
                            if (SchemeStatus_check == false)
                                str_err = str_err + "\r\nScheme [SCHEME] is required.\r\n";
                        }

                    }
                    




                    if (str_err != string.Empty && emp_no != string.Empty)
                    {
                        importData.Rows[j]["IMPORT_STATUS"] = "Fail";
                        importData.Rows[j]["IMPORT_MESSAGE"] = str_err;
                        str_err = "";
                    }
                }

                // The column is added only when absent. Its default of 100 fills the existing
                // rows, and a PERCENTAMT column the import already has is left as it came.
                if (!importData.Columns.Contains("PERCENTAMT"))
                {
                    DataColumn colPer = new DataColumn("PERCENTAMT", typeof(double));
                    colPer.DefaultValue = 100;
                    importData.Columns.Add(colPer);
                }

                // For ULTIPRO, each collected code with a non-empty code and category is inserted
                // as an active code. Its description is set to the code itself.
                if (toshow_code.Count > 0 )
                {
                    if (pheader.CUSTOMIZE_COMPANY.Trim().ToUpper() == "ULTIPRO")
                    {
                        CodeDAL code1 = new CodeDAL();

                        for (int i=0; i < toshow_code.Count; i++)
                        {
                            if (toshow_code[i].CODE.Trim() != string.Empty && toshow_code[i].CATEGORY.Trim() != string.Empty)
                            {
                                Code _code = new Code();
                                _code.CODE = toshow_code[i].CODE.Trim();
                                _code.DESC = toshow_code[i].CODE.Trim();
                                _code.Category.Code = toshow_code[i].CATEGORY.Trim();
                                // import_column still holds the name of the last column from the
                                // final loop pass, so every inserted code gets that name.
                                _code.CodeComplete1 = import_column;
                                _code.CodeComplete2 = import_column;
                                _code.IsActive = 1;
                                code1.Insert(_code, DbConn);
                            }
                    
                        } 
                    }
                }


                // The lists are released only on success. If an exception is thrown, it is
                // rethrown to the caller before these lines run.
                list_category = null;
                list_Code = null;
                list_search = null;
                toshow_code = null;
                toshow_code_notActive = null;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
